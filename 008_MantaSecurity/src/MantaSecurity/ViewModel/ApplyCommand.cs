using System;
using System.Windows;
using System.Windows.Input;

namespace MantaSecurity.ViewModel
{
    public sealed class ApplyCommand : ICommand
    {
        private MantaVM _view = new MantaVM();

        public ApplyCommand(MantaVM view)
        {
            _view = view;
        }

        public bool CanExecute(object parameter) 
        { 
            return true; 
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            if (_view.UpdateConfiguration())
                MessageBox.Show("Configuration updated.", "Information", MessageBoxButton.OK, MessageBoxImage.Information);
        }
    }

    public sealed class SetWinLogCommand : ICommand
    {
        private MantaVM _view = new MantaVM();

        public SetWinLogCommand(MantaVM view)
        {
            _view = view;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            _view.SetWinLogon();
        }
    }
}
