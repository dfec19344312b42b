/*
 * Shows the login log window modally and reports its closing through the Closed event. Close can
 * be called from another thread, because it shuts the window and any open export dialog on the
 * window's dispatcher.
 */
using System;
using MyAssays.PlugIns.Interfaces.Security;

namespace WpfLoginLogConsole
{
    public class WinWpfLogInLogConsole : ILogInLogConsole, IUserSessionConsole
    {
        private LoginLogWindow _dialog;

        public event Action<IUserSessionConsole> Closed;

        public void Display(ILogInLog logInLog, Action resetTimeOutAction)
        {
            _dialog = new LoginLogWindow(resetTimeOutAction);
            _dialog.Closed += OnClosed;
            // The log is loaded before ShowDialog, which blocks until the window closes.
            _dialog.ViewModel.Initialise(logInLog);

            _dialog.ShowDialog();
        }

        private void OnClosed(object sender, EventArgs e)
        {
            if(Closed != null)
                Closed(this);

            _dialog = null;
        }

        public void Close()
        {
            if (_dialog == null)
                return;

            _dialog.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
            {
                // Unhooking first means that a close requested here neither raises Closed nor
                // clears _dialog.
                _dialog.Closed -= OnClosed;
                _dialog.CloseDependencies();
                _dialog.Close();
            }));
        }
    }
}
