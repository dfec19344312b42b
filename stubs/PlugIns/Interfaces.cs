// Stand-in for the host's plug-in library (MyAssays.PlugIns): the security interfaces, written
// from their callers in this project, with only the members they use.
using System;
using System.Collections.Generic;

namespace MyAssays.PlugIns.Interfaces.Security
{
    public interface IAuthentication : IDisposable
    {
        string LoginWindowTitle { get; set; }
        object LoggedInUser { get; }
        event EventHandler<LogOutEventArgs> LoggedOut;
        void Initialise(string config);
        void ApplySecurityOptions(ISecurityOptions securityOptions);
        bool LogIn(out string providedUserName);
        void LogOut();
        void ResetLogOutTimeOutTimer();
    }

    public interface IUserManagement
    {
        bool PasswordManagement { get; }
        SecurityLevels ConsoleAccess { get; }
        void Initialise(string config);
        bool TryStartEditingSession();
        void CloseSession();
        IEnumerable<IUserSettings> GetUsers();
        IUserSettings GetUserSettings(string userName);
        void CreateUser(IUserSettings settings);
        void UpdateUser(IUserSettings settings);
        void SetUserPassword(string userName, string password);
        void SetUserEnabledState(string userName, bool state);
        void SetUserLockedState(string userName, bool state);
        void SetUserLoginSummary(string userName, string lastLoginAttempt);
    }

    public interface IDefaultCredentialsContainer
    {
        void Initialise(string defaultUserName, string defaultPassword);
    }

    public interface IUserSettings
    {
        string UserName { get; }
        string FullName { get; }
        string Password { get; }
        bool IsEnabled { get; }
        bool IsLocked { get; }
        string Group { get; }
        UserLevel Level { get; }
        DateTime LastPasswordChange { get; }
        IEnumerable<string> PasswordHistory { get; }
        string LastLoginAttempt { get; }
    }

    public interface ISecurityOptions
    {
        int FailedLoginAttemptsCount { get; }
        int SessionDuration { get; }
        int PasswordHistoryCount { get; }
        int PasswordAging { get; }
        int PasswordMinLength { get; }
        bool EncryptPassword { get; }
        string EncryptionKey { get; }
    }

    public interface ISecurityOptionsManagement
    {
        ISecurityOptions GetOptions();
        void SaveOptions(ISecurityOptions securityOptions);
    }

    public interface IAuthorisation
    {
        void Initialise(string groupsConfig, string definitionsConfig);
        bool CanUserPerformOperation(string userGroupId, string definition, string operation);
        IEnumerable<AuthorisationGroupTitle> GetAvailableAuthorisationGroups();
        AuthorisationGroup GetAuthorisationGroupDetails(string groupId);
        AuthorisationGroup BuildGroupTemplate();
        void CreateAuthorisationGroup(AuthorisationGroup authorisationGroup);
        void UpdateAuthorisationGroup(AuthorisationGroup authorisationGroup);
        void RemoveAuthorisationGroup(string groupName);
    }

    public interface ILogInLog
    {
        void Initialise(string logFolder, string masterFileName, LogFileInitFrequency fileInitFrequency);
        void LogLogInAttempt(object user, bool success, string description);
        void LogUserLockedOut(object user, string description);
        void LogLogOut(object user);
        void LogLogOutTimeOut(object user);
        void ExportLogAsXml(string filePath);
        void DeleteAll();
    }

    public interface IAuditTrail
    {
        void Initialise(string logFolder, string masterFileName, LogFileInitFrequency fileInitFrequency);
        void AddEntry(object user, string type, string xmlEntry);
        void ExportLogAsXml(string filePath);
        void DeleteAll();
    }

    public interface IUserSessionConsole
    {
        event Action<IUserSessionConsole> Closed;
        void Close();
    }

    public interface IUserManagementConsole : IUserSessionConsole
    {
        void Display(ManagementConsoleConfiguration configuration, IAuthorisation authorisation, ILogInLog logInLog,
                     IAuditTrail auditTrail, Func<IEnumerable<IUserSettings>, string> usersValidator,
                     Func<IEnumerable<AuthorisationGroup>, string> groupsValidator, string loggedInLastSummary);
        bool DisplayChangePassword(ManagementConsoleConfiguration configuration, bool force);
    }

    public interface IAuditTrailConsole
    {
        void Display(IAuditTrail auditTrail, Action resetTimeOutAction);
    }

    public interface ILogInLogConsole
    {
        void Display(ILogInLog logInLog, Action resetTimeOutAction);
    }
}
