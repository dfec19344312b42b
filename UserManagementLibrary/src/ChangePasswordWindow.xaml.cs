/*
 * Dialog in which a user changes their own password. The constructor takes a snapshot of the
 * stored password and the recent history from IUserManagement and reads the minimum length from
 * the security options. OK runs every field check, marks the failing fields with their error
 * borders, and calls SetUserPassword only when no check fails. Every button press and keystroke
 * calls the timeout-reset action. With force set, Cancel is hidden and the expiry notice is shown,
 * so the dialog can only end through a successful change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using UserManagementLibrary.Annotations;
using UserManagementLibrary.DataModels;
using UserManagementLibrary.Helpers;
using MyAssays.PlugIns.Interfaces.Security;

namespace UserManagementLibrary
{
	/// <summary>
	/// Interaction logic for ChangePasswordWindow.xaml
	/// </summary>
	public partial class ChangePasswordWindow
	{
		private readonly int _passwordMinLength;
		private readonly IEnumerable<string> _passwordHistory;
		private readonly string _currentPassword;
		private readonly Action _resetTimeOutAction;
		private readonly bool _force;
		private readonly IUserManagement _userManagement;
		private readonly string _userName;

		public ChangePasswordWindow(IUserManagement userManagement, string userName, ISecurityOptions securityOptions, Action resetTimeOutAction, bool force)
		{
			_userName = userName;
			_userManagement = userManagement;
			IUserSettings userSettings = userManagement.GetUserSettings(userName);
			// Fails before any UI is built if the user is unknown.
			if (userSettings == null) throw new ArgumentNullException("userName", "User does not exist");
			// Keeps the first PasswordHistoryCount-1 stored entries and adds the current password,
			// with Union dropping duplicates. Example: count 3, history [a,b,c], current d gives
			// [a,b,d]. A count of 1 or less makes Take return nothing, which leaves only the
			// current password.
			List<string> passwordHistory = new List<string>(
				userSettings.PasswordHistory.Take(securityOptions.PasswordHistoryCount - 1).Union(new[] { userSettings.Password }));
			_passwordMinLength = securityOptions.PasswordMinLength;
			_passwordHistory = passwordHistory;
			_currentPassword = userSettings.Password;
			_resetTimeOutAction = resetTimeOutAction;
			_force = force;
			// Must run before the visibility changes below, which use the named elements it
			// creates.
			InitializeComponent();
			if (force)
			{
				CancelButton.Visibility = Visibility.Collapsed;
				PasswordExpiredTextBlock.Visibility = Visibility.Visible;
			}
		}

		private void OnOKButtonClick(object sender, RoutedEventArgs e)
		{
			_resetTimeOutAction();
			string errorMessage = ValidateData();
			if (errorMessage == null)
			{
				// Setting DialogResult closes the modal dialog once the password has been stored.
				_userManagement.SetUserPassword(_userName, NewPasswordBox.Password);
				DialogResult = true;
			}
			else
			{
				ErrorTextBlock.Text = errorMessage;
				ErrorTextBlock.Visibility = Visibility.Visible;
			}
		}

		/// <summary>
		/// All four checks always run, so every error border is refreshed. Later assignments
		/// override earlier ones, so the message shown follows this priority: wrong current
		/// password, then weakness, then reuse, then confirmation mismatch.
		/// </summary>
		private string ValidateData()
		{
			string errorMessage = null;

			errorMessage = ValidateConfirmPassword();

			// Uniqueness is skipped when the strength check fails, which leaves their shared
			// NewPasswordErrorBorder visible from the strength check.
			errorMessage = ValidateNewPasswordStrength() ??
						   ValidateNewPasswordUniqueness() ??
						   errorMessage;

			errorMessage = ValidateCurrentPassword() ??
						   errorMessage;

			return errorMessage;
		}

		private string ValidateCurrentPassword()
		{
			// Plain string comparison against the password captured in the constructor, not a
			// fresh lookup.
			bool isSuccess = CurrentPasswordBox.Password == _currentPassword;

			CurrentPasswordErrorBorder.Visibility = isSuccess ? Visibility.Hidden : Visibility.Visible;

			return !isSuccess
					   ? "Your current password is not correct"
					   : null;
		}

		private string ValidateNewPasswordStrength()
		{
			// Passes the minimum length as the context's ObjectInstance, which
			// CheckPasswordStrength reads as an int.
			var result = CustomValidation.CheckPasswordStrength(
				NewPasswordBox.Password,
				new ValidationContext(_passwordMinLength, null, null));

			NewPasswordErrorBorder.Visibility = result == null ? Visibility.Hidden : Visibility.Visible;

			return result == null ? null : result.ErrorMessage;
		}

		private string ValidateNewPasswordUniqueness()
		{
			// Passes the history list as ObjectInstance, and CheckPasswordUniqueness uses it
			// without copying.
			var result = CustomValidation.CheckPasswordUniqueness(
				NewPasswordBox.Password,
				new ValidationContext(_passwordHistory, null, null));

			NewPasswordErrorBorder.Visibility = result == null ? Visibility.Hidden : Visibility.Visible;

			return result == null ? null : result.ErrorMessage;
		}

		private string ValidateConfirmPassword()
		{
			bool isSuccess = NewPasswordBox.Password == ConfirmPasswordBox.Password;

			ConfirmPasswordErrorBorder.Visibility = isSuccess ? Visibility.Hidden : Visibility.Visible;

			return !isSuccess
					? "Your new password and confirmation do not match"
					: null;
		}

		private void OnCancelButtonClick(object sender, RoutedEventArgs e)
		{
			_resetTimeOutAction();
			DialogResult = false;
		}

		/// <summary>
		/// Returns whatever is in the box, whatever the dialog result was.
		/// </summary>
		public string GetNewPassword()
		{
			return NewPasswordBox.Password;
		}

		private void PasswordBox_OnPasswordChanged(object sender, RoutedEventArgs e)
		{
			_resetTimeOutAction();
			// Hides only the message text; the error borders stay until the next OK.
			ErrorTextBlock.Visibility = Visibility.Hidden;
		}
	}
}
