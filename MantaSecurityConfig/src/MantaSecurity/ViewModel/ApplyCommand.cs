/*
 * Two commands that pass the work to the view model. One saves the configuration and announces
 * success; the other registers the current Windows account as a user.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace MantaSecurity.ViewModel
{
    public sealed class ApplyCommand : ICommand
    {
        private readonly MantaVM _viewModel;

        public ApplyCommand(MantaVM viewModel)
        {
            _viewModel = viewModel;
        }

        /// <summary>
        /// Always enabled, and CanExecuteChanged is never raised, so bound controls never become
        /// disabled.
        /// </summary>
        public bool CanExecute(object parameter) 
        { 
            return true; 
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            // Unlike the OK button, a successful save here only shows a notice and keeps the
            // window open; failures are reported by the view model itself.
            if (_viewModel.UpdateConfiguration())
                MessageBox.Show("Configuration updated.", "Information", MessageBoxButton.OK, MessageBoxImage.Information);
        }
    }

    public sealed class SetWinLogCommand : ICommand
    {
        private readonly MantaVM _viewModel;

        public SetWinLogCommand(MantaVM viewModel)
        {
            _viewModel = viewModel;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            _viewModel.SetWinLogon();
        }
    }
}
