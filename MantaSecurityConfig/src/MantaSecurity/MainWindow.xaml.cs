/*
 * Hosts the configuration dialog. It takes the view model created by the window resources, copies
 * the password between the PasswordBox and that model by hand, and closes only when saving
 * succeeds.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MantaSecurity.ViewModel;

namespace MantaSecurity
{
    public partial class MainWindow : Window
    {
        private MantaVM _MantaVM;

        public MainWindow()
        {
            InitializeComponent();
            // The XAML resource creates this instance, so the bindings and this code-behind work
            // on the same state.
            _MantaVM = (MantaVM)Resources["MantaVM"];
            txtPass.KeyUp += new KeyEventHandler(txtPass_KeyUp);
            txtPass.Loaded += new RoutedEventHandler(txtPass_Loaded);
        }

        /// <summary>
        /// PasswordBox.Password is not a dependency property, so the stored value is copied in once
        /// on load and copied back on each key release.
        /// </summary>
        void txtPass_Loaded(object sender, RoutedEventArgs e)
        {
            this.txtPass.Password = _MantaVM.Password;
        }

        void txtPass_KeyUp(object sender, KeyEventArgs e)
        {
            _MantaVM.Password = txtPass.Password;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // A failed save leaves the dialog open, because UpdateConfiguration has already
            // reported the error to the user.
            if (_MantaVM.UpdateConfiguration())
                Close();
        }
    }
}
