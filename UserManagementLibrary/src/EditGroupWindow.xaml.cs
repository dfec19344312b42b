/*
 * Modal dialog that wraps EditGroupControl for one group. The caller supplies a timeout-reset
 * action and a validator, and both are required. Every button press and every edit in the control
 * resets the timer. OK runs the validator on the bound GroupViewModel and closes the dialog only
 * when the result is null or empty.
 */
using System;
using System.Windows;
using UserManagementLibrary.Annotations;
using UserManagementLibrary.ViewModels;

namespace UserManagementLibrary
{
	/// <summary>
	/// Interaction logic for EditGroupWindow.xaml
	/// </summary>
	public partial class EditGroupWindow
	{
		private readonly System.Action _resetTimeOutTimerAction;
		private readonly Func<GroupViewModel, string> _validator;

		public EditGroupWindow([NotNull] Action resetTimeOutTimerAction, [NotNull] Func<GroupViewModel, string> validator)
		{
			if (resetTimeOutTimerAction == null) throw new ArgumentNullException("resetTimeOutTimerAction");
			if (validator == null) throw new ArgumentNullException("validator");
			_resetTimeOutTimerAction = resetTimeOutTimerAction;
			_validator = validator;
			InitializeComponent();
			// Subscribes the caller's action directly, so each edit in the control resets the
			// timer.
			EditControl.UserAction += resetTimeOutTimerAction;
		}

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			_resetTimeOutTimerAction.Invoke();
			DialogResult = false;
		}

		private void OKButton_Click(object sender, RoutedEventArgs e)
		{
			_resetTimeOutTimerAction.Invoke();
			// The direct cast throws if the DataContext is another type; a null DataContext
			// reaches the validator as null.
			GroupViewModel model = (GroupViewModel)this.DataContext;
			string validationResult = _validator(model);
			if (!string.IsNullOrEmpty(validationResult))
			{
				// The dialog stays open so the user can correct the input.
				MessageBox.Show(validationResult, "Validation Error", MessageBoxButton.OK);
			}
			else
			{
				DialogResult = true;
			}
		}
	}
}
