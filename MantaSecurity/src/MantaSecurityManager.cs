using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows; // So that we can catch and display filenotfoundexceptions and friends. 
using SecurityManagementLibrary;
using MyAssays.PlugIns.Interfaces.Security;
using UserManagementLibrary;

namespace MantaSecurity
{
    /// <summary>
    /// The GUID is the class identity COM clients are registered against. With AutoDual, the class
    /// interface layout follows the order of the public members, so reordering or inserting members
    /// changes it for early-bound callers.
    /// </summary>
    [Guid("9BD169B2-E20B-40a5-A32F-3C021F58CED8")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [ComSourceInterfaces(typeof(MantaSecurityManagerEvents))]
    public class MantaSecurityManager
    {
        private const string _mantaSecurityConfigXmlFileName = "MantaSecurity.config.xml";
        private SecurityManager _securityManager;
        private bool _isDisposed = false;

        /// <summary>
        /// Default constructor which loads the MantaSecurity.config.xml file from the security folder, or from our working directory (HACK!!!!).
        /// </summary>
        public MantaSecurityManager()
        {
            // This runs before anything else. Because the test is strictly greater, the cutoff day
            // itself still works, and from the next day construction throws before any security
            // manager exists.
            DateTime expiryDate = new DateTime(2014, 1, 1);
            if (DateTime.Today > expiryDate)
            {
                MessageBox.Show("This preview software has now expired.  Please contact Example Software Ltd. (support@vendor.example) for an update. ", "Expired", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                throw new InvalidOperationException();
            }

            // Any failure below is shown in a message box and then rethrown, so no object is left
            // without a security manager.
            try
            {
                // This returns null when the ProgID is not registered, which selects the
                // working-directory branch, where securityDirectory stays null.
                Type mantaPathsType = Type.GetTypeFromProgID("MAdmin.MantaPaths");
                string securityDirectory = null;
                string configFile;

                string windowTitle = "Log In";
                if (mantaPathsType != null)
                {
                    /// Manta up and running. Find out where our configuration XML file is. 
                    dynamic mantaPaths = Activator.CreateInstance(mantaPathsType);
                    // InstalledDir comes from a late-bound COM object, so this call is resolved at
                    // run time.
                    securityDirectory = Path.Combine(mantaPaths.InstalledDir, "Security");
                    if (!Directory.Exists(securityDirectory))
                    {
                        throw new DirectoryNotFoundException(string.Format("Security data folder not found at {0}.", securityDirectory));
                    }

                    /// Combine config file to MantaPaths path. 
                    configFile = Path.Combine(securityDirectory, _mantaSecurityConfigXmlFileName);

                    /// Find out the localized window title. 
                    Type mantaPreferencesType = Type.GetTypeFromProgID("MAdmin.MantaPreferences");
                    if (mantaPreferencesType != null)
                    {
                        // For example, a ProductName of "X" gives "Log In to X".
                        dynamic mantaPreferences = Activator.CreateInstance(mantaPreferencesType);
                        windowTitle = windowTitle + " to " + mantaPreferences.ProductName;
                    }
                }
                else
                {
                    /// This is suspicious and needs to be handled. Presumably we are launched debug mode on a developer box. 
                    configFile = _mantaSecurityConfigXmlFileName;
                }

                // Checking here lets the message name the full path that was looked up.
                if (!File.Exists(configFile))
                {
                    throw new FileNotFoundException(string.Format("Security configuration file not found at {0}.", configFile));
                }

                /// Do our thing. 
                _securityManager = SecurityManagerFactory.Create(_mantaSecurityConfigXmlFileName, securityDirectory);
                _securityManager.LoginWindowTitle = windowTitle; 
                _securityManager.DefaultConsole = new WpfUserManagementConsole();
                // Subscribed last, after setup has succeeded. Dispose removes this handler before
                // disposing the security manager.
                _securityManager.UserLoggedOut += _securityManager_UserLoggedOut;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "MantaSecurity Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                /// De-initialize what was set up before the failure.
                if (_securityManager != null)
                {
                    _securityManager.Dispose();
                }
                throw;
            }
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~MantaSecurityManager()
        {
            // Dispose does not suppress finalization, so _isDisposed keeps this second call from
            // disposing again.
            Dispose();
        }

        /// <summary>
        /// Public dispose method.
        /// </summary>
        public void Dispose()
        {
            // The flag is set even when there was nothing to dispose, so later calls do nothing.
            if (!_isDisposed && _securityManager != null)
            {
                try
                {
                    _securityManager.UserLoggedOut -= _securityManager_UserLoggedOut;
                    _securityManager.Dispose();
                }
                catch (Exception ex)
                {
                    // Failures while disposing are shown, not thrown.
                    MessageBox.Show(ex.Message);
                }
            }
            _isDisposed = true;
        }

        /// <summary>
        /// The event of log out.
        /// </summary>
        public event UserLoggedOutDelegate UserLoggedOut;

        /// <summary>
        /// Gets the type of authentication the MntaSecurity uses.
        /// </summary>
        public string GetAuthenticationClass()
        {
            return _securityManager.AuthenticationClass;
        }

        /// <summary>
        /// Debug stuff: a helper which writes things to a log file for diagnostics. This might work from VBA depending on how the Interlop goes.
        /// </summary>
        /// <param name="msg">Message to be written.</param>
        /// <param name="path">Log file location.</param>
        private void WriteToFile(string msg, string path)
        {
            // Each call replaces the file, so it only ever holds the last message.
            if (File.Exists(path))
            {
                File.Delete(path);
            }

            using (StreamWriter sw = File.CreateText(path))
            {
                sw.WriteLine(msg);
            }
        }

        /// <summary>
        /// The action on user log out.
        /// </summary>
        private void _securityManager_UserLoggedOut(object sender, LogOutEventArgs e)
        {
            try
            {
                // The event is raised only when a sink is attached. Exceptions from handlers are
                // swallowed, so they never reach the security manager.
                if (this.UserLoggedOut != null)
                {
                    // The logout type is passed as an int so COM clients receive a plain number.
                    this.UserLoggedOut((string)e.User, Convert.ToInt32(e.Type));
                }
            }
            catch { }
        }

        /// <summary>
        /// Show the MantaSecurity log in window.
        /// </summary>
        public bool LogIn(object parent)
        {
            return _securityManager.LogIn(parent);
        }

        /// <summary>
        /// Whether if the password management is on or off.
        /// </summary>
        public bool GetPasswordManagement()
        {
            return _securityManager.PasswordManagement;
        }

        /// <summary>
        /// Records the Audit Trail entry
        /// </summary>
        public void AddAuditTrailEntryOperation(string type, string description)
        {
            _securityManager.AddAuditTrailEntryOperation(type, description);
        }

        /// <summary>
        /// Log the current user out of the security manager. 
        /// </summary>
        public void LogOut()
        {
            _securityManager.LogOut();
        }

        /// <summary>
        /// Accessors to user being logged in. 
        /// </summary>
        public string GetLoggedInUserName()
        {
            // This yields null whenever LoggedInUser is not a string.
            return _securityManager.LoggedInUser as string;
        }

        public string GetLoggedInUserDetails()
        {
            return _securityManager.LoggedInUserDetails;
        }

        public string GetLoggedInUserFullName()
        {
            return _securityManager.LoggedInUserFullName;
        }

        public string GetLoggedInLastSummary()
        {
            return _securityManager.LoggedInLastSummary;
        }

        /// <summary>
        /// Display the management console.
        /// </summary>
        public void DisplayUserManagementConsole(object parent)
        {
            _securityManager.DisplayUserManagementConsole(parent);
        }

        /// <summary>
        /// Public change password method.
        /// </summary>
        public void ChangePassword(object parent)
        {
            _securityManager.DisplayChangePassword(parent, false);
        }

        /// <summary>
        /// Public CanPerformoperation method.
        /// </summary>
        public bool CanPerformOperation(string definition, string operation)
        {
            try
            {
                // Every permission check counts as activity and restarts the logout timeout before
                // the check runs. Any exception from either call yields false.
                _securityManager.ResetLogOutTimeOutTimer();
                return _securityManager.CanUserPerformOperation(definition, operation);
            }
            catch (Exception)
            {
                // Assume all failure is due to inability to perform the operation, or to lack of authentication. 
                return false;
            }
        }

        /// <summary>
        /// Expose the ResetLogOUtTimeOutTimer method.
        /// </summary>
        public void ResetLogOutTimeOutTimer()
        {
            _securityManager.ResetLogOutTimeOutTimer();
        }

        public void ShowWindow(object parent)
        {
        }
    }

    /// <summary>
    /// The interface for MantaSecurity class.
    /// </summary>
    [Guid("14BC6B3C-59F2-4772-A792-E2A9DF0CBBFB")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface MantaSecurityManagerEvents
    {
        /// <summary>
        /// The parameters match UserLoggedOutDelegate. IDispatch sinks are called by this member's
        /// name.
        /// </summary>
        void UserLoggedOut(string username, int logoutType);
    }

    /// <summary>
    /// Custom delegate.
    /// </summary>
    public delegate void UserLoggedOutDelegate(string username, int logoutType);
}
