/*
 * Shows the add and modify user dialogs over a UserViewModel and returns it on OK or null on
 * cancel. All shown windows are kept in a static list so CloseOpenedInstances can close them. Any
 * user input calls the supplied action to reset the logout timer. OK closes the dialog only when
 * the view model reports no error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using MyAssays.PlugIns.Interfaces.Security;
using UserManagementLibrary.Transactions;
using UserManagementLibrary.ViewModels;

namespace UserManagementLibrary
{
	/// <summary>
	/// The add and modify user dialog. Every instance shown is tracked so that the end of the
	/// session can close them all.
	/// </summary>
	public partial class UserDetailsWindow
	{
		/// <summary>
		/// Static, so it spans every dialog in the process.
		/// </summary>
		private static readonly List<UserDetailsWindow> OpenedInstances = new List<UserDetailsWindow>();
		private readonly Action _resetTimeOutAction;

		private UserDetailsWindow(UserViewModel user, Action resetTimeOutAction)
		{
			_resetTimeOutAction = resetTimeOutAction;
			InitializeComponent();
			DataContext = user;
			// PasswordBox.Password cannot be bound, so it is set here and read back in
			// OnPasswordChanged.
			UserPasswordBox.Password = user.Password;
		}

		private UserViewModel ViewModel
		{
			get { return (UserViewModel)DataContext; }
		}

		/// <summary>
		/// Null when the dialog is cancelled.
		/// </summary>
		public static UserViewModel ShowAddUserDialog(ISecurityOptions securityOptions, bool passwordManagement, List<string> usedNames,
			TransactionGroupManagement groupManagement, Action resetTimeOutAction, bool isEditorSystemAdministrator)
		{
			var user = new UserViewModel(securityOptions, passwordManagement, usedNames, groupManagement, isEditorSystemAdministrator);
			return ShowDialog(new UserDetailsWindow(user, resetTimeOutAction) { Title = "Add User" });
		}

		/// <summary>
		/// Edits a copy of the user, returned on OK; the user name stays as it is.
		/// </summary>
		public static UserViewModel ShowModifyUserDialog(ISecurityOptions securityOptions, bool passwordManagement, UserViewModel user,
			TransactionGroupManagement groupManagement, Action resetTimeOutAction, bool isEditorSystemAdministrator)
		{
			// A copy, so the caller's user is unchanged when the dialog is cancelled.
			var copy = new UserViewModel(securityOptions, passwordManagement, user, groupManagement, isEditorSystemAdministrator);
			var window = new UserDetailsWindow(copy, resetTimeOutAction) { Title = "Modify User" };
			window.UserNameTextBox.IsEnabled = false;
			return ShowDialog(window);
		}

		public static void CloseOpenedInstances()
		{
			// Iterates a copy because each Close raises Closed, which removes the window from the
			// list.
			foreach (var window in OpenedInstances.ToList())
			{
				window.Close();
			}
		}

		private static UserViewModel ShowDialog(UserDetailsWindow window)
		{
			OpenedInstances.Add(window);
			window.Closed += (sender, e) => OpenedInstances.Remove(window);
			// ShowDialog returns a nullable bool; false or null both give null.
			return window.ShowDialog().GetValueOrDefault() ? window.ViewModel : null;
		}

		private void OnPasswordChanged(object sender, RoutedEventArgs e)
		{
			// Keeps the view model's password in step with the box.
			ViewModel.Password = UserPasswordBox.Password;
		}

		private void OnUserInput(object sender, InputEventArgs e)
		{
			// Every input counts as activity.
			_resetTimeOutAction();
		}

		private void OnOKButtonClick(object sender, RoutedEventArgs e)
		{
			// A null error means the user is valid; otherwise the dialog stays open and shows the
			// message.
			var error = ViewModel.Error;
			if (error == null)
			{
				DialogResult = true;
			}
			else
			{
				ErrorTextBlock.Text = error;
			}
		}

		private void OnCancelButtonClick(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
		}
	}
}
