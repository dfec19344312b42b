using MyAssays.PlugIns.Interfaces.Security;

namespace SecurityManagementLibrary
{
    public partial class SecurityManager
    {
        /// <summary>
        /// What a console needs from this session. With an audit trail, user and option changes
        /// made in the console are audited under the logged-in user.
        /// </summary>
        private ManagementConsoleConfiguration BuildConsoleConfiguration()
        {
            var userName = LoggedInUser.ToString();
            return new ManagementConsoleConfiguration
            {
                UserName = userName,
                ResetTimeOutAction = ResetLogOutTimeOutTimer,
                UserManagement = _auditTrail != null
                    ? new UserManagementProxy(_userManagement, _auditTrail, userName)
                    : _userManagement,
                SecurityOptionsManagement = _auditTrail != null
                    ? new SecurityOptionsManagementProxy(_securityOptionsManagement, _auditTrail, userName)
                    : _securityOptionsManagement
            };
        }
    }
}
