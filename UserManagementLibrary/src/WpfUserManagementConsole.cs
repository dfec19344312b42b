/*
 * Shows the user management and change password windows as modal dialogs, records each shown
 * window, and raises Closed once the last recorded window has closed. Close asks every recorded
 * window to close through its dispatcher, and each close removes that window from the list.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using MyAssays.PlugIns.Interfaces.Security;
using UserManagementLibrary.Transactions;
using WpfAuditTrailConsole;

namespace UserManagementLibrary
{
    public class WpfUserManagementConsole : IUserManagementConsole, IUserSessionConsole
    {
        public WpfUserManagementConsole() {}

        public void Display(ManagementConsoleConfiguration configuration, IAuthorisation authorisation, ILogInLog logInLog, IAuditTrail auditTrail, Func<IEnumerable<IUserSettings>, string> usersValidator, Func<IEnumerable<AuthorisationGroup>, string> groupsValidator, string loggedInLastSummary)
        {
            var window = new UserManagementWindow();
            var userTransaction = new TransactionUserManagement(configuration.UserManagement, usersValidator);
            var groupTransaction = new TransactionGroupManagement(authorisation, groupsValidator);
            window.ViewModel.Initialise(userTransaction, groupTransaction, configuration.SecurityOptionsManagement, logInLog, auditTrail, configuration.UserName, loggedInLastSummary, configuration.ResetTimeOutAction);
			// Registered before ShowDialog, because ShowDialog blocks until the window closes.
			RegisterWindow(window);
            window.ShowDialog();
        }

        public bool DisplayChangePassword(ManagementConsoleConfiguration configuration, bool force)
        {
            ISecurityOptions securityOptions = configuration.SecurityOptionsManagement.GetOptions();
            var window = new ChangePasswordWindow(configuration.UserManagement, configuration.UserName, securityOptions, configuration.ResetTimeOutAction, force);
			RegisterWindow(window);
            // A null or false dialog result counts as false.
            return window.ShowDialog().GetValueOrDefault();
        }

        public void Close()
    {
            foreach (Window window in _openedWindows)
            {
                // Queued rather than called directly: closing synchronously would run
                // OnWindowClosed and remove the window from _openedWindows while this loop is
                // still enumerating it.
                window.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(window.Close));
            }
            // Not cleared here: each queued close runs OnWindowClosed, which removes its window,
            // so Closed is raised once, after the last one.
        }

         private readonly List<Window> _openedWindows = new List<Window>();

        private void RegisterWindow(Window window)
        {
            window.Closed += OnWindowClosed;
            _openedWindows.Add(window);
        }

        private void OnWindowClosed(object sender, EventArgs e)
        {
            _openedWindows.Remove((Window)sender);
            
            // Closed fires each time the list becomes empty, so a window shown later raises it
            // again when that window closes.
            if (_openedWindows.Count == 0)
            {
                RaiseClosed();
            }
        }

        private Action<IUserSessionConsole> _closed;

        public event Action<IUserSessionConsole> Closed
        {
            // Lock-free subscription: the combined delegate is stored only if _closed still equals
            // the snapshot it was built from; otherwise the loop retries with the newer value.
            add { Action<IUserSessionConsole> handler; do { handler = _closed; } while (Interlocked.CompareExchange(ref _closed, handler + value, handler) != handler); }
            remove { Action<IUserSessionConsole> handler; do { handler = _closed; } while (Interlocked.CompareExchange(ref _closed, handler - value, handler) != handler); }
        }

        private void RaiseClosed()
        {
            // Copied to a local so a concurrent unsubscribe between the null check and the call
            // cannot leave a null delegate to invoke.
            var handler = _closed;
            if (handler != null)
            {
                handler(this);
            }
        }
    }
}
