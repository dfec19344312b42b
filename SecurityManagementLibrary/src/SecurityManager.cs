/*
 * Coordinates log in, log out, permission checks and user-management consoles on top of pluggable
 * authentication, user management, security options, authorisation, log-in log and audit trail
 * services. LogIn runs authentication, then uses the stored user settings to reject locked
 * accounts, count consecutive failures per user name until the account is locked, enforce password
 * aging and record a last-login summary on the user record. Any log out raised by the
 * authentication layer passes through OnAuthenticationLogOut, which logs it, clears the logged-in
 * state, closes every bound console and re-raises UserLoggedOut. Each console holds a
 * user-management editing session, which is released when that console closes. After Dispose,
 * members that call ValidateObjectState throw ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Principal;
using MyAssays.PlugIns.Interfaces.Security;
using Common;

namespace SecurityManagementLibrary
{
    public partial class SecurityManager : IDisposable
    {
        private readonly IAuthentication _authentication;
        private readonly IUserManagement _userManagement;
        private readonly ISecurityOptionsManagement _securityOptionsManagement;
        private readonly IAuthorisation _authorisation;
        private readonly ILogInLog _logInLog;
        private readonly IAuditTrail _auditTrail;

        public IUserManagementConsole DefaultConsole { get; set; }

        public String ConfigFolder { get; private set; }
        /// <summary>
        /// Builds text such as "FullName (UserName) - Level (GroupName)", with "Not assigned to a
        /// group" when the group lookup returns null; throws when nobody is logged in or the
        /// logged-in user has no settings, which also happens when user management is absent,
        /// because UserManagementFunc then yields null.
        /// </summary>
        public String LoggedInUserDetails
        {
            get
            {
                if (LoggedInUser == null)
                {
                    throw new SecurityManagerException("User is not logged in");
                }
                var user = UserManagementFunc(um => um.GetUserSettings(LoggedInUser.ToString()));
                if (user == null)
                {
                    throw new SecurityManagerException("Internal application exception. Logged in user does not exist");
                }
                var group = _authorisation.GetAuthorisationGroupDetails(user.Group);
                return String.Format("{0} ({1}) - {2} ({3})", user.FullName, user.UserName, user.Level, group != null ? group.Name : "Not assigned to a group");
            }
        }

        public String LoggedInUserFullName { get; private set; }
        public String LoggedInLastSummary { get; private set; }

        /// <summary>
        /// Consoles opened by this manager that have not yet reported Closed; they are closed on
        /// log out.
        /// </summary>
        private readonly List<IUserSessionConsole> _bindedConsoles = new List<IUserSessionConsole>();
        /// <summary>
        /// Consecutive failed log-in counts keyed by the user name typed in; held only in memory,
        /// so counts start again for each new SecurityManager.
        /// </summary>
        private readonly Dictionary<object, int> _failedLoginAttempts = new Dictionary<object, int>();

        public Boolean PasswordManagement
        {
            get
            {
                return _userManagement.PasswordManagement;
            }
        }

        public string LoginWindowTitle
        {
            get { return _authentication.LoginWindowTitle; }
            set { _authentication.LoginWindowTitle = value; }
        }

        public string AuthenticationClass
        {
            get { return _authentication.GetType().FullName; }
        }

        internal SecurityManager(IAuthentication authentication, IUserManagement userManagement, ISecurityOptionsManagement securityOptionsManagement, IAuthorisation authorisation, ILogInLog logInLog, IAuditTrail auditTrail, String configFolder)
        {
            _authentication = authentication;
            _userManagement = userManagement;
            _securityOptionsManagement = securityOptionsManagement;
            // Lets log outs raised by the authentication layer itself, such as timeouts, reach
            // OnAuthenticationLogOut.
            _authentication.LoggedOut += OnAuthenticationLogOut;

            _authorisation = authorisation;
            _logInLog = logInLog;
            _auditTrail = auditTrail;

            ConfigFolder = configFolder;

            // Pushes the stored options into authentication before any log in takes place.
            ApplyCurrentSecurityOptions();
        }

        /// <summary>
        /// Disposes the authentication service if Dispose was not called; Dispose suppresses this
        /// finalizer once it has run.
        /// </summary>
        ~SecurityManager()
        {
            Dispose();
        }

        /// <summary>
        /// Gets the logged in user name.
        /// </summary>
        /// <value>The logged in user.</value>
        public Object LoggedInUser
        {
            // Validating here makes most members that read LoggedInUser fail after disposal.
            get
            {
                ValidateObjectState();
                return _loggedInUser;
            }
            private set { _loggedInUser = value; }
        }

        /// <summary>
        /// Uses DefaultConsole, so it throws ArgumentNullException if no default console was set.
        /// </summary>
        public Boolean LogIn(object ownerWindowHandle)
        {
            return LogIn(ownerWindowHandle, DefaultConsole);
        }

        /// <summary>
        /// Returns true only when authentication succeeds, the user exists and is not locked, and
        /// any required password change is completed; every other path logs the attempt (when a log
        /// exists) and returns false.
        /// </summary>
        public Boolean LogIn(object ownerWindowHandle, IUserManagementConsole userManagementConsole)
        {
            ValidateObjectState();
            if (userManagementConsole == null) throw new ArgumentNullException("userManagementConsole");
            if (_userManagement == null)
            {
                throw new SecurityManagerException("UserManagement was not initialised");
            }

            String providedUserName;
            // Null means no user name was supplied, which returns false without logging or
            // counting a failure.
            var loggedIn = LogInWithUserCheck(out providedUserName);
            if (loggedIn == null) return false;

            var userSettings = _userManagement.GetUserSettings(providedUserName);

            // Authentication accepted or rejected a name that user management does not know; no
            // failure is counted for it.
            if (userSettings == null)
            {
                UseLoginLog(log => log.LogLogInAttempt(providedUserName, false, "LogIn attempt failed"));
                return false;
            }
            
            if (userSettings.IsLocked)
            {
                if (loggedIn.Value)
                {
                    // The authentication layer accepted the credentials, so its session is ended
                    // without raising UserLoggedOut.
                    LogOutSilently();
                }

                UseLoginLog(log => log.LogLogInAttempt(providedUserName, false, "Log in failed because user is locked out"));
                RecordLastLoginSummary(userSettings.UserName, LastLoginSummaryType.Locked);
                return false;
            }
            
            var securityOptions = _securityOptionsManagement.GetOptions();

            // The count includes this attempt before CheckUserIsAvailable reads it; a success
            // resets it to zero.
            UpdateFailedLoginAttemptsCount(providedUserName, loggedIn.Value);

            if (!loggedIn.Value)
            {
                UseLoginLog(log => log.LogLogInAttempt(providedUserName, false, "LogIn attempt failed"));
                RecordLastLoginSummary(providedUserName, LastLoginSummaryType.Failed);

                // With FailedLoginAttemptsCount 3, the third consecutive failure raises the count
                // to 3, which is no longer below the limit, so the account is locked.
                if (!CheckUserIsAvailable(providedUserName, securityOptions))
                {
                    // lock the user account
                    if (_userManagement.TryStartEditingSession())
                    {
                        _userManagement.SetUserLockedState(providedUserName, true);
                        _userManagement.CloseSession();
                    }
                    UseLoginLog(log => log.LogUserLockedOut(providedUserName, String.Format("User was locked out because of {0} failed log in attempts", securityOptions.FailedLoginAttemptsCount)));
                }

                return false;
            }

            // Set before the password check so that DisplayChangePassword sees a logged-in user
            // and does not start another log in.
            LoggedInUser = _authentication.LoggedInUser;

            if (_userManagement.PasswordManagement)
            {
                // Returns false only when a forced password change is due and the console reports
                // it was not completed.
                if (!CheckPasswordAging(userManagementConsole, userSettings, securityOptions))
                {
                    UseLoginLog(log => log.LogLogInAttempt(userSettings.UserName, false, "User cancelled password change requirement so was logged out."));
                    LogOutSilently();
                    RecordLastLoginSummary(providedUserName, LastLoginSummaryType.Succeeded);
                    LoggedInUser = null;
                    return false;
                }
            }

            UseLoginLog(log => log.LogLogInAttempt(providedUserName, true, ""));
            LoggedInUserFullName = userSettings.FullName;
            // Reads the summary stored by the previous attempt before the next line overwrites it,
            // so the user sees what happened last time.
            LoggedInLastSummary = BuildLoggedInLastSummary(userSettings.LastLoginAttempt);
            RecordLastLoginSummary(providedUserName, LastLoginSummaryType.Succeeded);

            return true;
        }

        /// <summary>
        /// Detaching the handler keeps this log out out of the log-in log and stops it from closing
        /// consoles or raising UserLoggedOut.
        /// </summary>
        private void LogOutSilently()
        {
            _authentication.LoggedOut -= OnAuthenticationLogOut;
            _authentication.LogOut();
            _authentication.LoggedOut += OnAuthenticationLogOut;
        }

        /// <summary>
        /// Stores the summary text on the user record only when an editing session can be started;
        /// otherwise nothing is stored.
        /// </summary>
        private void RecordLastLoginSummary(String userName, LastLoginSummaryType type)
        {
            if (_userManagement.TryStartEditingSession())
            {
                String lastLoginAttempt = BuildLoggedInLastSummary(type);
                _userManagement.SetUserLoginSummary(userName, lastLoginAttempt);
                _userManagement.CloseSession();
            }
        }

        /// <summary>
        /// An empty or null stored summary means no earlier attempt was recorded, so the
        /// first-log-in text is shown instead.
        /// </summary>
        private String BuildLoggedInLastSummary(String lastLoginAttempt)
        {
            return String.IsNullOrEmpty(lastLoginAttempt) ? BuildLoggedInLastSummary(LastLoginSummaryType.First) : lastLoginAttempt;
        }

        private String BuildLoggedInLastSummary(LastLoginSummaryType summaryType)
        {
            // Local time as day, full month name, year and 24-hour time, formatted with the
            // invariant culture so month names do not depend on the machine's locale.
            String time = DateTime.Now.ToString("dd MMMM yyyy, HH:mm", CultureInfo.InvariantCulture);
            switch (summaryType)
            {
                case LastLoginSummaryType.First:
                    return "This is your first log in.";
                case LastLoginSummaryType.Locked:
                    return String.Format("A log in attempt was made on your locked account on {0}.", time);
                case LastLoginSummaryType.Failed:
                    return String.Format("WARNING: An unsuccessful log in attempt was made on your account on {0}.", time);
                case LastLoginSummaryType.Succeeded:
                    return String.Format("You last logged in successfully on {0}.", time);
            }
            return "";
        }

        /// <summary>
        /// Returns null when no user name was provided, true when a user is already logged in, and
        /// otherwise the authentication result.
        /// </summary>
        private bool? LogInWithUserCheck(out String providedUserName)
        {
            bool loggedIn;

            try
            {
                loggedIn = _authentication.LogIn(out providedUserName);
            }
            catch (UserAlreadyLoggedInException)
            {
                // The already logged-in user stands in as the provided name, so the rest of LogIn
                // checks that account.
                providedUserName = _authentication.LoggedInUser.ToString();
                return true;
            }

            if (String.IsNullOrEmpty(providedUserName)) return null;

            return loggedIn;
        }

        /// <summary>
        /// PasswordAging is a number of days; zero or a negative value turns the check off.
        /// </summary>
        private bool CheckPasswordAging(IUserManagementConsole userManagementConsole, IUserSettings userSettings, ISecurityOptions securityOptions)
        {
            if (userSettings != null)
            {
                var passwordAging = securityOptions.PasswordAging;
                // With PasswordAging 90 and a last change 91 days before the current UTC time, a
                // forced change dialog is shown; LastPasswordChange is compared against UtcNow.
                if (passwordAging > 0 && DateTime.UtcNow.Subtract(userSettings.LastPasswordChange).TotalDays > passwordAging)
                {
                    if (!DisplayChangePassword(null, userManagementConsole, true))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// A limit of 0 disables locking; a user with no recorded failures is always available.
        /// </summary>
        private bool CheckUserIsAvailable(String userName, ISecurityOptions securityOptions)
        {
            return securityOptions.FailedLoginAttemptsCount == 0 || !_failedLoginAttempts.ContainsKey(userName) || _failedLoginAttempts[userName] < securityOptions.FailedLoginAttemptsCount;
        }

        private void UpdateFailedLoginAttemptsCount(String userName, Boolean isSuccess)
        {
            if (isSuccess)
            {
                _failedLoginAttempts[userName] = 0;
            }
            else
            {
                if (_failedLoginAttempts.ContainsKey(userName))
                {
                    _failedLoginAttempts[userName]++;
                }
                else
                {
                    _failedLoginAttempts[userName] = 1;
                }
            }
        }

        /// <summary>
        /// Ends the session through authentication, whose LoggedOut event then runs
        /// OnAuthenticationLogOut; being already logged out is ignored.
        /// </summary>
        public void LogOut()
        {
            ValidateObjectState();
            try
            {
                _authentication.LogOut();
            }
            catch (UserNotLoggedInException)
            { }
        }

        public void ResetLogOutTimeOutTimer()
        {
            _authentication.ResetLogOutTimeOutTimer();
        }

        /// <summary>
        /// Raised after the manager has cleared its own logged-in state and closed its consoles.
        /// </summary>
        public event Action<object, LogOutEventArgs> UserLoggedOut;

        /// <summary>
        /// Timeouts and other log outs are written as different log entries; the state is then
        /// reset in a fixed order so handlers of UserLoggedOut see no logged-in user and no open
        /// consoles.
        /// </summary>
        private void OnAuthenticationLogOut(object sender, LogOutEventArgs e)
        {
            if (e.Type == LogOutType.TimeOut)
            {
                UseLoginLog(log => log.LogLogOutTimeOut(e.User));
            }
            else
            {
                UseLoginLog(log => log.LogLogOut(e.User));
            }
            LoggedInUser = null;
            LoggedInUserFullName = "";
            LoggedInLastSummary = "";
            CloseBindedConsoles();

            if (UserLoggedOut != null)
            {
                UserLoggedOut(sender, e);
            }
        }

        /// <summary>
        /// Returns false rather than throwing when nobody is logged in or the user's settings
        /// cannot be found; otherwise the decision is made by authorisation for the user's group.
        /// </summary>
        public Boolean CanUserPerformOperation(String definition, String operation)
        {
            ValidateObjectState();
            if (LoggedInUser == null)
                return false;

            var loggedInUserSettings = UserManagementFunc(um => um.GetUserSettings(LoggedInUser.ToString()));
            if (loggedInUserSettings == null)
                return false;

            return _authorisation.CanUserPerformOperation(loggedInUserSettings.Group, definition, operation);
        }

        /// <summary>
        /// The log is optional and any exception it throws is swallowed, so logging never
        /// interrupts log in or log out.
        /// </summary>
        private void UseLoginLog(Action<ILogInLog> action)
        {
            if (_logInLog != null)
            {
                try
                {
                    action(_logInLog);
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// Requires an audit trail and a logged-in user; the entry is attributed to LoggedInUser.
        /// </summary>
        public void AddAuditTrailEntryOperation(string type, string data1)
        {
            if (_auditTrail == null)
            {
                throw new SecurityManagerException("Audit trail is not implemented.");
            }
            if (LoggedInUser == null)
            {
                throw new SecurityManagerException("Only logged in users have access to user management.");
            }
            // Recording an audit entry counts as user activity for the log-out timeout.
            _authentication.ResetLogOutTimeOutTimer();

            _auditTrail.AddEntry(LoggedInUser, type, data1);
        }

        private void UserManagementAction(Action<IUserManagement> action)
        {
            if (_userManagement != null)
            {
                action(_userManagement);
            }
        }

        /// <summary>
        /// Returns defaultValue, normally null or zero, when no user management service is present
        /// instead of invoking func.
        /// </summary>
        private T UserManagementFunc<T>(Func<IUserManagement, T> func, T defaultValue = default(T))
        {
            if (_userManagement != null)
            {
                return func(_userManagement);
            }
            return defaultValue;
        }

        public void DisplayUserManagementConsole(object ownerWindowHandle)
        {
            DisplayUserManagementConsole(ownerWindowHandle, DefaultConsole);
        }

        /// <summary>
        /// Checks, in order, that user management exists, that a user is logged in, that the user's
        /// settings exist and have console permission, and that an editing session can be started;
        /// each failure throws SecurityManagerException.
        /// </summary>
        public void DisplayUserManagementConsole(object ownerWindowHandle, IUserManagementConsole console)
        {
            ValidateObjectState();
            if (_userManagement == null)
            {
                throw new SecurityManagerException("UserManagement is not implemented.");
            }
            if (LoggedInUser == null && !LogIn(console))
            {
                throw new SecurityManagerException("Only logged in administrators have access to user management.");
            }
            _authentication.ResetLogOutTimeOutTimer();

            // check user session
            var userSettings = _userManagement.GetUserSettings(LoggedInUser.ToString());
            if (userSettings == null)
            {
                throw new SecurityManagerException("Internal error. User management data is not consistent.");
            }
            if (!CheckUserPermissions(userSettings.Level))
            {
                throw new SecurityManagerException("You do not have sufficient permissions to access user management console.");
            }

            // The session stays open while the console is shown and is closed by OnConsoleClosed.
            if (!_userManagement.TryStartEditingSession())
            {
                throw new SecurityManagerException("The Management Console is already open.");
            }

            var configuration = BuildConsoleConfiguration();
            // Hooked before Display so that closing the console releases the editing session and
            // unbinds it.
            console.Closed += OnConsoleClosed;
            _bindedConsoles.Add(console);
            
            console.Display(configuration, _authorisation, _logInLog, _auditTrail, GetUserManagementValidator(), GetGroupManagementValidator(), LoggedInLastSummary);
            // Once Display returns, the options current at that time are pushed into
            // authentication.
            ApplyCurrentSecurityOptions();
        }

        private void ApplyCurrentSecurityOptions()
        {
            var currentOptions = _securityOptionsManagement.GetOptions();
            _authentication.ApplySecurityOptions(currentOptions);
        }

        /// <summary>
        /// The WindowsAdministrator flag is tested first and decides alone when set: the process's
        /// Windows account must be in the Administrators role and the level must not be User; only
        /// without that flag does SystemAdministrator allow the System and User Administrator
        /// levels.
        /// </summary>
        private Boolean CheckUserPermissions(UserLevel level)
        {
            if (_userManagement.ConsoleAccess == SecurityLevels.None) return false;
            if ((_userManagement.ConsoleAccess & SecurityLevels.WindowsAdministrator) > 0)
            {
                return CheckCurrentUserIsWindowsAdministrator() && level != UserLevel.User;
            }
            if ((_userManagement.ConsoleAccess & SecurityLevels.SystemAdministrator) > 0)
            {
                return level == UserLevel.SystemAdministrator || level == UserLevel.UserAdministrator;
            }
            return false;
        }

        /// <summary>
        /// Checks the Windows account the process runs under, not the user logged in to this
        /// manager.
        /// </summary>
        private Boolean CheckCurrentUserIsWindowsAdministrator()
        {
            var current = WindowsIdentity.GetCurrent();
            var principal = new WindowsPrincipal(current);
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        public Boolean DisplayChangePassword(object ownerWindowHandle, Boolean force)
        {
            return DisplayChangePassword(ownerWindowHandle, DefaultConsole, force);
        }

        /// <summary>
        /// Opens an editing session like the management console does and returns the console's own
        /// result; with force, LogIn treats false as a change that was not completed.
        /// </summary>
        public Boolean DisplayChangePassword(object ownerWindowHandle, IUserManagementConsole console, Boolean force)
        {
            ValidateObjectState();
            if (_userManagement == null)
            {
                throw new SecurityManagerException("UserManagement is not implemented");
            }
            if (LoggedInUser == null && !LogIn(console))
            {
                throw new SecurityManagerException("Only logged in users can change their passwords");
            }

            _authentication.ResetLogOutTimeOutTimer();

            if (!_userManagement.TryStartEditingSession())
            {
                throw new SecurityManagerException("The Management Console is already open.");
            }
            
            var configuration = BuildConsoleConfiguration();

            console.Closed += OnConsoleClosed;
            _bindedConsoles.Add(console);

            return console.DisplayChangePassword(configuration, force);
        }

        /// <summary>
        /// Null means the user list is valid; otherwise the console receives the message, which
        /// requires at least one enabled, unlocked System Administrator.
        /// </summary>
        private Func<IEnumerable<IUserSettings>, String> GetUserManagementValidator()
        {
            return users => users.Any(u => u.Level == UserLevel.SystemAdministrator && u.IsEnabled && !u.IsLocked) ? null : "At least one System Administrator should be enabled and not locked.";
        }

        /// <summary>
        /// Null means valid; an empty group list is rejected.
        /// </summary>
        private Func<IEnumerable<AuthorisationGroup>, String> GetGroupManagementValidator()
        {
            return groups => groups.Any() ? null : "At least one group should be present.";
        }

        /// <summary>
        /// Releases the editing session taken when the console was opened and unbinds the console
        /// so it is not closed again on log out.
        /// </summary>
        private void OnConsoleClosed(IUserSessionConsole console)
        {
            _userManagement.CloseSession();
            console.Closed -= OnConsoleClosed;
            _bindedConsoles.Remove(console);
        }

        /// <summary>
        /// Enumerates a copy, because a console that closes at once unbinds itself from the list.
        /// </summary>
        private void CloseBindedConsoles()
        {
            foreach (var bindedConsole in _bindedConsoles.ToList())
            {
                bindedConsole.Close();
            }
            // Also drops any console whose Close did not unbind it.
            _bindedConsoles.Clear();
        }

        /// <summary>
        /// Set once by Dispose and checked by ValidateObjectState.
        /// </summary>
        private Boolean _isDisposed;
        private Object _loggedInUser;

        /// <summary>
        /// A second call does nothing; the first disposes the authentication service and suppresses
        /// finalization.
        /// </summary>
        public void Dispose()
        {
            if (!_isDisposed)
            {
                if (_authentication != null)
                {
                    _authentication.Dispose();
                }
                _isDisposed = true;
                GC.SuppressFinalize(this);
            }
        }

        private void ValidateObjectState()
        {
            if (_isDisposed)
                throw new ObjectDisposedException("", "Cannot access a disposed object");
        }
    }
}
