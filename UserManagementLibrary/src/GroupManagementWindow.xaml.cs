/*
 * Window for managing groups, driven by a GroupManagementWindowViewModel set as its DataContext.
 * Cancel resets the view model, OK validates and commits through it, and a double-click runs its
 * EditCommand. Any close also tells the view model to close its open dialogs.
 */
using System.Windows;
using System.Windows.Input;
using UserManagementLibrary.ViewModels;

namespace UserManagementLibrary
{
	/// <summary>
	/// Interaction logic for GroupManagementWindow.xaml
	/// </summary>
	public partial class GroupManagementWindow
	{
		public GroupManagementWindowViewModel ViewModel
		{
			get
			{
				// The cast throws if the DataContext is another type and returns null if none is
				// set.
				return (GroupManagementWindowViewModel)DataContext;

			}
		}

		public GroupManagementWindow()
		{
			InitializeComponent();
			// Closing fires on every close path, including setting DialogResult, so the child
			// dialogs are always asked to close.
			Closing += (sender, args) => ViewModel.CloseDialogs();
		}

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			ViewModel.Reset();
			DialogResult = false;
		}

		private void OKButton_Click(object sender, RoutedEventArgs e)
		{
			// A non-null message keeps the window open.
			string validationResult = ViewModel.ValidateAndCommit();
			if (validationResult != null)
			{
				MessageBox.Show(validationResult, "Validation Error", MessageBoxButton.OK);
			}
			else
			{
				DialogResult = true;
			}
		}

		private void GroupListItem_DoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Checking CanExecute first means a double-click does nothing when editing is
			// unavailable.
			if (ViewModel.EditCommand.CanExecute(null))
			{
				ViewModel.EditCommand.Execute(null);
			}
		}
	}
}
