using System.Diagnostics.CodeAnalysis;
using System.Windows;

using LoginManagementLibrary;

namespace Common.UI
{
    /// <summary>
    /// Interaction logic for LoginWindow.xaml
    /// </summary>
    internal partial class LoginWindow
    {
        public LoginWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns a UserCredentials with user name and password entered
        /// </summary>
        /// <returns>UserCredentials instance with entered values</returns>
        public UserCredentials GetCredentials()
        {
            // Reads the controls directly, so it still returns the entered values after ShowDialog
            // has returned. The password is passed as a plain string.
            return new UserCredentials(UserNameTextBox.Text, UserPasswordBox.Password);
        }

        private void OnOKButtonClick(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the modal window and becomes the ShowDialog return
            // value.
            DialogResult = true;
        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
