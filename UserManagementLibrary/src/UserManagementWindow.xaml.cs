/*
 * Code-behind for a dialog window that hands its work to a view model read from DataContext: OK
 * validates and commits, Cancel closes with a false result, a grid double-click runs the modify
 * command, and closing also closes dependent windows.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace UserManagementLibrary
{
    internal partial class UserManagementWindow : Window
    {
        public ViewModels.UserManagementWindowViewModel ViewModel
        {
            // A DataContext of another type makes this cast throw.
            get { return (ViewModels.UserManagementWindowViewModel) DataContext; }
        }

        public UserManagementWindow()
        {
            InitializeComponent();
        }

        #region OK/Cancel buttons

        private void OnOKButtonClick(object sender, RoutedEventArgs e)
        {
            string errorMessage;
            if (ViewModel.ValidateAndCommit(out errorMessage))
            {
                // Setting DialogResult closes the dialog, so a failed commit leaves it open with
                // the message shown.
                DialogResult = true;
            }
            else
            {
                MessageBox.Show(errorMessage, "Error", MessageBoxButton.OK);
            }
        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        #endregion

        #region Buttons via double click

        private void Grid_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Checking CanExecute first makes a double-click do nothing while the command is
            // unavailable.
            if (ViewModel.ModifyUserCommand.CanExecute(null))
            {
                ViewModel.ModifyUserCommand.Execute(null);
            }
        }

        #endregion

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // This runs even when a Closing handler has set e.Cancel.
            ViewModel.CloseDependentWindows();
        }
    }
}
