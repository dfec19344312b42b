using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Security.Principal;
using System.Diagnostics;
using Common.Helpers;
using LoginManagementLibrary;
using Common;
using Common.UI.Helpers;
using MyAssays.PlugIns.Interfaces.Security;
using WindowsServiceAuthenticationLibrary.XmlAuthenticationServiceReference;
using Common.WebServiceTypes;

namespace WindowsServiceAuthenticationLibrary {
    /// <summary>
    /// Callbacks run on a WCF thread, not the UI thread, and may arrive while an outgoing call is
    /// still waiting. This avoids deadlocks when the service calls OnLoggedOut in the middle of a
    /// request.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class WindowsServiceXmlAuthentication : IAuthentication, IDisposable, IUserManagement, XmlAuthenticationServiceCallback {
        #region Member variables
        private readonly XmlAuthenticationServiceClient _proxy;
        private readonly ExceptionHelper _exceptionHelper;
        private bool _isLoggedIn;
        #endregion
        // constructor
        public WindowsServiceXmlAuthentication() {
            // The dual HTTP binding carries the service's callbacks. Windows credentials let the
            // service identify the calling account.
            WSDualHttpBinding binding = new WSDualHttpBinding(WSDualHttpSecurityMode.Message);
            binding.Security.Message.ClientCredentialType = MessageCredentialType.Windows;
            // Quotas are raised to the maximum so large replies, such as the full user list, are
            // not rejected by the default limits.
            binding.MaxBufferPoolSize = Int32.MaxValue;
            binding.MaxReceivedMessageSize = Int32.MaxValue;
            binding.UseDefaultWebProxy = true;
            binding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
            binding.ReaderQuotas.MaxBytesPerRead = Int32.MaxValue;
            binding.ReaderQuotas.MaxDepth = Int32.MaxValue;
            binding.ReaderQuotas.MaxNameTableCharCount = Int32.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
            // NB For client side you need to check that
            //  the expire timeout on IIS (app pool advanced settings - process model - idle timeout)
            //  is greater than:
            //      open timeout, close timeout, send timeout and receive timeout
            //  otherwise an invalid operation will expire the application pool and start
            //  a new one.
            binding.OpenTimeout = TimeSpan.FromMinutes(1);
            binding.CloseTimeout = TimeSpan.FromMinutes(1);
            binding.SendTimeout = TimeSpan.FromMinutes(1);
            binding.ReceiveTimeout = TimeSpan.FromMinutes(1);

            // This instance is the callback target, so the service's logout notifications reach
            // OnLoggedOut here.
            _proxy = new XmlAuthenticationServiceClient(new InstanceContext(this), binding,
                new EndpointAddress("http://localhost:8734/Design_Time_Addresses/AuthenticationWebService/XmlAuthenticationService/"));

            // register client
            _proxy.RegisterClient(GetCurrentWindowsUser());

            // FaultException<T> derives from FaultException, so the typed check must come before
            // the plain one. Otherwise the typed details would never be unpacked.
            _exceptionHelper = new ExceptionHelper(exc => {
                if (exc is EndpointNotFoundException)
                    throw new InvalidOperationException("Service is not running or is not accessible", exc);
                if (exc is FaultException<AuthenticationExceptionDetails>)
                    throw UnpackException(exc as FaultException<AuthenticationExceptionDetails>);
                if (exc is FaultException)
                    throw new InvalidOperationException("Service operation failed", exc);
                
                throw exc;
            });
        }
        // finalizer - release lock on service
        ~WindowsServiceXmlAuthentication() {
            Dispose();
        }
        #region helper methods
        /// <summary>
        /// converts fault exception to proper exception
        /// </summary>
        /// <param name="faultException"></param>
        /// <returns></returns>
        private Exception UnpackException(FaultException<AuthenticationExceptionDetails> faultException) {
            // Known fault types become the matching local exceptions. Any other type keeps only
            // the service's message.
            switch (faultException.Detail.Type)
	        {
                case ExceptionType.NotInitialised:
                    return new ObjectNotInitialisedException();
                case ExceptionType.UserAlreadyLoggedIn:
                    return new UserAlreadyLoggedInException();
                case ExceptionType.UserNotLoggedIn:
                    return new UserNotLoggedInException();
                default:
                    return new Exception(faultException.Detail.Message);
	        }
        }
        #endregion
        #region IAuthentication Members
        // title for login window
        private string _loginWinTitle;
        public string LoginWindowTitle {
            get { return _loginWinTitle; }
            set { _loginWinTitle = value; }
        }
        /// <summary>
        /// initialises authentication
        /// </summary>
        /// <param name="config"></param>
        public void Initialise(string config) {
            _exceptionHelper.Wrap(() => _proxy.Initialise(config));
        }
        /// <summary>
        /// gets all users
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IUserSettings> GetUsers() {
            return _exceptionHelper.Wrap(() => _proxy.GetUsers(), default(UserSettings[]));
        }
        /// <summary>
        /// returns user settings for specific user name
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public IUserSettings GetUserSettings(string userName) {
            return _exceptionHelper.Wrap(() => _proxy.GetUserSettings(userName), default(UserSettings));
        }
        /// <summary>
        /// adds a user
        /// </summary>
        /// <param name="settings"></param>
        public void CreateUser(IUserSettings settings) {
            // The service contract takes the concrete UserSettings type, so the interface is
            // copied into one.
            UserSettings userSettings = new UserSettings(settings);
            _exceptionHelper.Wrap(() => _proxy.CreateUser(_clientId, userSettings));
        }
        /// <summary>
        /// updates a user
        /// </summary>
        /// <param name="settings"></param>
        public void UpdateUser(IUserSettings settings) {
            UserSettings userSettings = new UserSettings(settings);
            _exceptionHelper.Wrap(() => _proxy.UpdateUser(_clientId, userSettings));
        }
        /// <summary>
        /// sets a user's password
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        public void SetUserPassword(string userName, string password) {
            _exceptionHelper.Wrap(() => _proxy.SetUserPassword(_clientId, userName, password));
        }
        /// <summary>
        /// sets a user's enabled state
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="state"></param>
        public void SetUserEnabledState(string userName, bool state) {
            _exceptionHelper.Wrap(() => _proxy.SetUserEnabledState(_clientId, userName, state));
        }
        /// <summary>
        /// sets a user's locked state
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="state"></param>
        public void SetUserLockedState(string userName, bool state) {
            _exceptionHelper.Wrap(() => _proxy.SetUserLockedState(_clientId, userName, state));
        }
        /// <summary>
        /// sets login summary for user
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="lastLoginAttempt"></param>
        public void SetUserLoginSummary(string userName, string lastLoginAttempt) {
            _exceptionHelper.Wrap(() => _proxy.SetUserLoginSummary(_clientId, userName, lastLoginAttempt));
        }
        /// <summary>
		/// flags whether the authentication plugin allows password management
		/// </summary>
		public bool PasswordManagement {
            get { return true; }
        }
        /// <summary>
		/// flags whether authentication plugin allows console access
		/// </summary>
		public SecurityLevels ConsoleAccess {
            get { return SecurityLevels.None; }
        }
        
        /// <summary>
        /// Set once per instance, before the constructor body runs. The service uses it to tie
        /// editing rights and user changes to this client, so TryStartEditingSession and
        /// CloseSession must send the same id.
        /// </summary>
        private readonly Guid _clientId = Guid.NewGuid();
        /// <summary>
        /// tries to start an editing session
        /// </summary>
        public bool TryStartEditingSession() {
            return _exceptionHelper.Wrap(() => _proxy.TryGetEditingRights(_clientId), false);
        }
        /// <summary>
        /// closes editing session
        /// </summary>
        public void CloseSession() {
            _exceptionHelper.Wrap(() => _proxy.CloseSession(_clientId));
        }
        /// <summary>
        /// applies security options
        /// </summary>
        /// <param name="securityOptions"></param>
        public void ApplySecurityOptions(ISecurityOptions securityOptions) {
            _exceptionHelper.Wrap(() => _proxy.ApplySecurityOptions(securityOptions.SessionDuration, securityOptions.EncryptPassword, securityOptions.EncryptionKey));
        }
        /// <summary>
        /// logs in
        /// </summary>
        /// <param name="providedUserName"></param>
        /// <returns></returns>
        public bool LogIn(out string providedUserName) {
            providedUserName = null;
            try {
                // load from single sign on
                if (LoggedInUser != null) {
                    providedUserName = LoggedInUser as string;
                    // Reusing the existing session counts as activity, so the idle logout timer
                    // restarts.
                    _proxy.ResetLogOutTimeOutTimer();
                    _isLoggedIn = true;
                    Trace.WriteLine("Login - auto");
                } else {
                    // get user credentials
                    providedUserName = "";
                    UserCredentials? credentials = LogInHelper.GetUserCredentials(LoginWindowTitle);
                    if (credentials == null)
                        return false;
                    // Kept so OnLoggedOut can name the user when the service supplies no name.
                    _cachedUserName = providedUserName = credentials.Value.UserName;
                    // try login
                    string loginError = _exceptionHelper.Wrap(() => _proxy.LogInUser(credentials.Value.UserName, credentials.Value.Password), default(string));
                    // The service returns null when the login succeeds. Any returned string counts
                    // as a failed login.
                    _isLoggedIn = (loginError == null);
                    Trace.WriteLine("Login - manual: " + _isLoggedIn);
                }
                return _isLoggedIn;
            } catch (Exception ex) {
                Trace.WriteLine(ex.Message);
                return false;
            }
        }
        private string GetCurrentWindowsUser() {
            // get user name
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            return identity.Name;
        }
        /// <summary>
        /// logs out
        /// </summary>
        public void LogOut() {
            _exceptionHelper.Wrap(_proxy.LogOut);
        }
        /// <summary>
        /// current loggedin user (if any)
        /// </summary>
        public object LoggedInUser {
            get { return _exceptionHelper.Wrap(() => _proxy.GetLoggedInUserName(), default(String)); }
        }
        /// <summary>
        /// resets timeout
        /// </summary>
        public void ResetLogOutTimeOutTimer() {
            _exceptionHelper.Wrap(_proxy.ResetLogOutTimeOutTimer);
        }
        /// <summary>
        /// raised when user is logged out
        /// </summary>
        public event EventHandler<LogOutEventArgs> LoggedOut;
        /// <summary>
        /// raises loggedout event with cached user name if none supplied, and resets internal variables
        /// </summary>
        /// <param name="userName"></param>
        public void OnLoggedOut(string userName, LogOutType type) {
            // Concurrent callbacks run one at a time, so the check below sees the state the
            // previous one left.
            lock (_logOutLock) {
                // Ignores logout notices while this instance is not logged in, so repeated notices
                // raise the event only once.
                if (!_isLoggedIn) return;
            
                // For example, a callback with "" or null reports the cached name of the last manual
                // login.
                string loggedOutName = string.IsNullOrEmpty(userName) ? _cachedUserName : userName;
                // Handlers run before the state is cleared.
                if (LoggedOut != null) LoggedOut(this, new LogOutEventArgs(loggedOutName, type));
                _cachedUserName = null;
                _isLoggedIn = false;
            }
        }
        private readonly object _logOutLock = new object();
        #endregion
        #region IDisposable Members
        bool _isDisposed;

        public void Dispose() {
            if (!_isDisposed) {
                // Unregistering is only attempted on an open channel, which is then closed. A
                // closed or faulted channel would throw here, including when called from the
                // finalizer, so it is aborted instead.
                if (_proxy.State == CommunicationState.Opened) {
                    _proxy.UnregisterClient();
                    _proxy.Close();
                } else
                    _proxy.Abort();

                // Set only after unregistering, so if UnregisterClient throws, the flag stays
                // false.
                _isDisposed = true;
            }
            // Stops the finalizer from running Dispose a second time.
            GC.SuppressFinalize(this);
        }
        #endregion
        #region caching
        private string _cachedUserName = null;
        #endregion
    }
}
