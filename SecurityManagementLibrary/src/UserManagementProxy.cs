/*
 * Wraps an IUserManagement with auditing. Properties, session calls and reads are forwarded
 * unchanged. Each of the five changing calls (create, update, set password, set enabled and set
 * locked) first runs on the worker and then adds an audit entry tagged with the acting user and
 * the operation name. SetUserLoginSummary is forwarded without an entry. A worker exception skips
 * the entry.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using MyAssays.PlugIns.Interfaces.Security;

namespace SecurityManagementLibrary
{
    internal class UserManagementProxy : IUserManagement
    {
        #region Fields
        
        private readonly IUserManagement _workerInstance;
        private readonly IAuditTrail _auditTrail;
        /// <summary>
        /// The acting user written into every entry, as distinct from the userName parameters of
        /// the methods, which name the target user.
        /// </summary>
        private readonly string _userName;

        #endregion Fields

        #region Properties

        public bool PasswordManagement
        {
                   get { return _workerInstance.PasswordManagement; }
        }

        public SecurityLevels ConsoleAccess
        {
            get { return _workerInstance.ConsoleAccess; }
        }

        #endregion Properties

        #region ctor
        
        // Ctor sets dependencies, verify them for validity
        public UserManagementProxy(IUserManagement workerInstance, IAuditTrail auditTrail, string userName)
        {
            if (workerInstance == null)
            {
                throw new ArgumentNullException("workerInstance");
            }
            _workerInstance = workerInstance;

            if (auditTrail == null)
            {
                throw new ArgumentNullException("auditTrail");
            }
            _auditTrail = auditTrail;

            if (string.IsNullOrEmpty(userName))
            {
                throw new ArgumentException("Correct user name is required", "userName");
            }
            _userName = userName;
        }

        #endregion ctor

        #region IUserManagement implementations

        public void Initialise(string config)
        {
            _workerInstance.Initialise(config);
        }

        public bool TryStartEditingSession()
        {
            return _workerInstance.TryStartEditingSession();
        }

        public void CloseSession()
        {
            _workerInstance.CloseSession();
        }

        public IEnumerable<IUserSettings> GetUsers()
        {
            return _workerInstance.GetUsers();
        }

        public IUserSettings GetUserSettings(string userName)
        {
            return _workerInstance.GetUserSettings(userName);
        }

        public void CreateUser(IUserSettings settings)
        {
            // Runs before the audit entry, so a user that could not be created is never logged.
            _workerInstance.CreateUser(settings);
            
            // Log this change
            _auditTrail.AddEntry(_userName, "CreateUser", BuildAuditTrailRecord(settings));
        }

        public void UpdateUser(IUserSettings settings)
        {
            _workerInstance.UpdateUser(settings);
            
            // Log this change
            _auditTrail.AddEntry(_userName, "UpdateUser", BuildAuditTrailRecord(settings));
        }

        /// <summary>
        /// The entry records only the target user name; the password itself is never written to the
        /// audit trail.
        /// </summary>
        public void SetUserPassword(string userName, string password)
        {
            _workerInstance.SetUserPassword(userName, password);
            
            // Log this change
            _auditTrail.AddEntry(_userName, "SetUserPassword", string.Format("User {0} changed password", userName));
        }

        public void SetUserEnabledState(string userName, bool state)
        {
            _workerInstance.SetUserEnabledState(userName, state);
            
            // Log this change
            _auditTrail.AddEntry(_userName, "SetUserEnabledState", BuildAuditTrailRecord(userName, state));
        }

        public void SetUserLockedState(string userName, bool state)
        {
            _workerInstance.SetUserLockedState(userName, state);
            
            // Log this change
            _auditTrail.AddEntry(_userName, "SetUserLockedState", BuildAuditTrailRecord(userName, state));
        }

        /// <summary>
        /// The only changing call here that is not audited.
        /// </summary>
        public void SetUserLoginSummary(string userName, string message)
        {
            _workerInstance.SetUserLoginSummary(userName, message);
        }

        #endregion IUserManagement implementations

        #region Audit trail record build methods

        /// <summary>
        /// Example: "UserName=u1;FullName=;Enabled=true;Locked=false;Group=;Level=User". Null
        /// strings concatenate as empty, and the password fields are omitted.
        /// </summary>
        private string BuildAuditTrailRecord(IUserSettings settings)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("UserName=" + settings.UserName + ";");
            sb.Append("FullName=" + settings.FullName + ";");
            sb.Append("Enabled=" + 
                        settings.IsEnabled.ToString(CultureInfo.InvariantCulture).ToLowerInvariant() + ";");
            sb.Append("Locked=" + 
                        settings.IsLocked.ToString(CultureInfo.InvariantCulture).ToLowerInvariant() + ";");
            sb.Append("Group=" + settings.Group + ";");
            // The Level enum name is used as is, for example "User", not lowercased like the bool
            // values.
            sb.Append("Level=" + settings.Level.ToString());
            // skip pass history, last pass date and last login attempt

            return sb.ToString();    
        }

        /// <summary>
        /// Builds a record such as "UserName=u2;State=false". The enabled and locked calls share
        /// this format, and the operation name on the entry tells them apart.
        /// </summary>
        private string BuildAuditTrailRecord(string userName, bool state)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("UserName=" + userName + ";");
            sb.Append("State=" + state.ToString(CultureInfo.InvariantCulture).ToLowerInvariant());

            return sb.ToString();
        }

        #endregion Audit trail record build methods
    }
}
