using System.Diagnostics.CodeAnalysis;

namespace Common.UI.Helpers
{
    public static class LogInHelper
    {
        /// <summary>
        /// Displays a login dialog to get user name and password. 
        /// </summary>
        /// <param name="dialogTitle">An optional title to be assigned as the dialog title.</param>
        /// <returns>Entered login credentials in the form of a UserCredentials object, if the login was successful.
        /// NULL, if the user cancels out of the dialog.</returns>
        public static LoginManagementLibrary.UserCredentials? GetUserCredentials(string dialogTitle = null)
        {
            var dlg = new LoginWindow();
            // A null or empty title keeps the "Login" title from the XAML.
            if (!string.IsNullOrEmpty(dialogTitle))
            {
                dlg.Title = dialogTitle;
            }
            bool? result = dlg.ShowDialog();
            // ShowDialog returns false or null for Cancel, Escape or closing the window; only OK
            // sets true and yields credentials.
            if (result != true) return null;

            return dlg.GetCredentials();
        }
    }
}
