/*
 * Wraps another ISecurityOptionsManagement: reads pass straight through, and each save that
 * completes is recorded in the audit trail under the user name given at construction. The
 * constructor rejects a null worker, a null audit trail and a null or empty user name.
 */
using System;
using System.Globalization;
using System.Text;
using MyAssays.PlugIns.Interfaces.Security;

namespace SecurityManagementLibrary
{
    public class SecurityOptionsManagementProxy : ISecurityOptionsManagement
    {
        private readonly ISecurityOptionsManagement _workerInstance;
        private readonly IAuditTrail _auditTrail;
        private readonly string _userName;

        // Ctor sets dependencies, verify them for validity
        public SecurityOptionsManagementProxy(ISecurityOptionsManagement workerInstance, 
                                              IAuditTrail auditTrail, string userName)
        {
            if (workerInstance == null) throw new ArgumentNullException("workerInstance");
            if (auditTrail == null) throw new ArgumentNullException("auditTrail");
            if (string.IsNullOrEmpty(userName)) 
                throw new ArgumentException("Correct non-empty user name is required", "userName");

            _workerInstance = workerInstance;
            _auditTrail = auditTrail;
            _userName = userName;
        }

        public ISecurityOptions GetOptions()
        {
            return _workerInstance.GetOptions();
        }

        /// <summary>
        /// The audit entry is added only after the worker's save returns, so a failed save leaves
        /// no entry.
        /// </summary>
        public void SaveOptions(ISecurityOptions securityOptions)
        {
            _workerInstance.SaveOptions(securityOptions);
            
            // Log this change
            _auditTrail.AddEntry(_userName, "SaveSecurityOptions", BuildAuditTrailRecord(securityOptions));
        }

        /// <summary>
        /// Builds a record such as
        /// "FailedLoginAttemptsCount=3;PasswordAging=90;PasswordHistoryCount=5;PasswordMinLength=8;SessionDuration=30".
        /// EncryptPassword and EncryptionKey are not included.
        /// </summary>
        private string BuildAuditTrailRecord(ISecurityOptions securityOptions)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("FailedLoginAttemptsCount=" + 
                        securityOptions.FailedLoginAttemptsCount.ToString(CultureInfo.InvariantCulture) + 
                        ";");
            sb.Append("PasswordAging=" + 
                        securityOptions.PasswordAging.ToString(CultureInfo.InvariantCulture) + ";");
            sb.Append("PasswordHistoryCount=" + 
                        securityOptions.PasswordHistoryCount.ToString(CultureInfo.InvariantCulture) + ";");
            sb.Append("PasswordMinLength=" + 
                        securityOptions.PasswordMinLength.ToString(CultureInfo.InvariantCulture) + ";");
            sb.Append("SessionDuration=" + 
                        securityOptions.SessionDuration.ToString(CultureInfo.InvariantCulture));
    
            return sb.ToString();    
        }
    }
}
