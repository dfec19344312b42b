using System;
using System.Windows.Threading;
using MyAssays.PlugIns.Interfaces.Security;

namespace WpfAuditTrailConsole
{
    /// <summary>
    /// Audit trail console that shows the audit trail log in a modal WPF window.
    /// </summary>
    public class WinWpfAuditTrailConsole : IAuditTrailConsole, IUserSessionConsole
    {
        private AuditTrailWindow _dialog;
        
        /// <summary>
        /// Clears the reference so that Close after the window has closed does nothing.
        /// </summary>
        void OnDialogClosed(object sender, EventArgs e)
        {
            if (Closed != null) Closed(this);
            _dialog = null;
        }

        public void Display(IAuditTrail auditTrail, Action resetTimeOutAction)
        {
            if (auditTrail == null) throw new ArgumentNullException("auditTrail");
            if (resetTimeOutAction == null) throw new ArgumentNullException("resetTimeOutAction");

            _dialog = new AuditTrailWindow(resetTimeOutAction);
            _dialog.Closed += OnDialogClosed;
            _dialog.ViewModel.Initialize(auditTrail);
            // Blocks until the window closes, so Close must be called from another thread or a
            // nested dispatcher loop.
            _dialog.ShowDialog();
        }

        public void Close()
        {
            if (_dialog == null)
                return;

            // Marshalled to the window's dispatcher because Close may be called from another
            // thread; the handler is detached first so the Closed event is not raised for a close
            // that was requested. The window is captured, as OnDialogClosed may clear the field
            // before the callback runs.
            var dialog = _dialog;
            dialog.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new Action(delegate
                {
                    dialog.Closed -= OnDialogClosed;
                    dialog.CloseDependencies();
                    dialog.Close();
                }));
        }
        
        public event Action<IUserSessionConsole> Closed;
    }
}
