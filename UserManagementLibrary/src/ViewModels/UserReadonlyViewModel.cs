/*
 * Defines an empty view model with no state beyond ViewModelBase.
 */
using GalaSoft.MvvmLight;

namespace UserManagementLibrary.ViewModels
{
	public class UserReadonlyViewModel : ViewModelBase
	{
		public UserReadonlyViewModel()
		{
		}
	}
}
