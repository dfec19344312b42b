#pragma warning disable 1591

namespace WindowsServiceAuthenticationLibrary.XmlAuthenticationServiceReference {
    /// <summary>
    /// Represents the XmlAuthenticationService.
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="XmlAuthenticationServiceReference.XmlAuthenticationService", CallbackContract=typeof(XmlAuthenticationServiceCallback), SessionMode=System.ServiceModel.SessionMode.Required)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface XmlAuthenticationService {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/XmlAuthenticationService/RegisterClient")]
        void RegisterClient(string windowsUserName);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/XmlAuthenticationService/UnregisterClient")]
        void UnregisterClient();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/XmlAuthenticationService/GetLoggedInUserName", ReplyAction="http://tempuri.org/XmlAuthenticationService/GetLoggedInUserNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Common.WebServiceTypes.AuthenticationExceptionDetails), Action="http://tempuri.org/XmlAuthenticationService/GetLoggedInUserNameAuthenticationExceptionDetailsFault", Name="AuthenticationExceptionDetails", Namespace="http://schemas.datacontract.org/2004/07/Common.WebServiceTypes")]
        string GetLoggedInUserName();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/XmlAuthenticationService/LogInUser", ReplyAction="http://tempuri.org/XmlAuthenticationService/LogInUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Common.WebServiceTypes.AuthenticationExceptionDetails), Action="http://tempuri.org/XmlAuthenticationService/LogInUserAuthenticationExceptionDetailsFa" +
            "ult", Name="AuthenticationExceptionDetails", Namespace="http://schemas.datacontract.org/2004/07/Common.WebServiceTypes")]
        string LogInUser(string userName, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/XmlAuthenticationService/LogOut", ReplyAction="http://tempuri.org/XmlAuthenticationService/LogOutResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Common.WebServiceTypes.AuthenticationExceptionDetails), Action="http://tempuri.org/XmlAuthenticationService/LogOutAuthenticationExceptionDetailsF" +
            "ault", Name="AuthenticationExceptionDetails", Namespace="http://schemas.datacontract.org/2004/07/Common.WebServiceTypes")]
        void LogOut();
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/XmlAuthenticationService/Initialise")]
        void Initialise(string configPath);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/XmlAuthenticationService/ApplySecurityOptions")]
        void ApplySecurityOptions(int logOutTimeOut, bool encryptPassword, string encryptionKey);
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/XmlAuthenticationService/ResetLogOutTimeOutTimer")]
        void ResetLogOutTimeOutTimer();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/XmlAuthenticationService/GetUsers", ReplyAction="http://tempuri.org/XmlAuthenticationService/GetUsersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Common.WebServiceTypes.AuthenticationExceptionDetails), Action="http://tempuri.org/XmlAuthenticationService/GetUsersAuthenticationExceptionDetailsF" +
            "ault", Name="AuthenticationExceptionDetails", Namespace="http://schemas.datacontract.org/2004/07/Common.WebServiceTypes")]
        Common.WebServiceTypes.UserSettings[] GetUsers();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/XmlAuthenticationService/GetUserSettings", ReplyAction="http://tempuri.org/XmlAuthenticationService/GetUserSettingsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Common.WebServiceTypes.AuthenticationExceptionDetails), Action="http://tempuri.org/XmlAuthenticationService/GetUserSettingsAuthenticationExceptio" +
            "nDetailsFault", Name="AuthenticationExceptionDetails", Namespace="http://schemas.datacontract.org/2004/07/Common.WebServiceTypes")]
        Common.WebServiceTypes.UserSettings GetUserSettings(string userName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/XmlAuthenticationService/TryGetEditingRights", ReplyAction="http://tempuri.org/XmlAuthenticationService/TryGetEditingRightsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Common.WebServiceTypes.AuthenticationExceptionDetails), Action="http://tempuri.org/XmlAuthenticationService/TryGetEditingRightsAuthenticationEx" +
            "ceptionDetailsFault", Name="AuthenticationExceptionDetails", Namespace="http://schemas.datacontract.org/2004/07/Common.WebServiceTypes")]
        bool TryGetEditingRights(System.Guid clientId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/XmlAuthenticationService/CloseSession", ReplyAction="http://tempuri.org/XmlAuthenticationService/CloseSessionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Common.WebServiceTypes.AuthenticationExceptionDetails), Action="http://tempuri.org/XmlAuthenticationService/CloseSessionAuthenticationExceptio" +
            "nDetailsFault", Name="AuthenticationExceptionDetails", Namespace="http://schemas.datacontract.org/2004/07/Common.WebServiceTypes")]
        void CloseSession(System.Guid clientId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/XmlAuthenticationService/CreateUser", ReplyAction="http://tempuri.org/XmlAuthenticationService/CreateUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Common.WebServiceTypes.AuthenticationExceptionDetails), Action="http://tempuri.org/XmlAuthenticationService/CreateUserAuthenticationExceptionD" +
            "etailsFault", Name="AuthenticationExceptionDetails", Namespace="http://schemas.datacontract.org/2004/07/Common.WebServiceTypes")]
        void CreateUser(System.Guid clientId, Common.WebServiceTypes.UserSettings userSettings);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/XmlAuthenticationService/UpdateUser", ReplyAction="http://tempuri.org/XmlAuthenticationService/UpdateUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Common.WebServiceTypes.AuthenticationExceptionDetails), Action="http://tempuri.org/XmlAuthenticationService/UpdateUserAuthenticationExceptionD" +
            "etailsFault", Name="AuthenticationExceptionDetails", Namespace="http://schemas.datacontract.org/2004/07/Common.WebServiceTypes")]
        void UpdateUser(System.Guid clientId, Common.WebServiceTypes.UserSettings userSettings);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/XmlAuthenticationService/SetUserPassword", ReplyAction="http://tempuri.org/XmlAuthenticationService/SetUserPasswordResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Common.WebServiceTypes.AuthenticationExceptionDetails), Action="http://tempuri.org/XmlAuthenticationService/SetUserPasswordAuthenticationExcepti" +
            "onDetailsFault", Name="AuthenticationExceptionDetails", Namespace="http://schemas.datacontract.org/2004/07/Common.WebServiceTypes")]
        void SetUserPassword(System.Guid clientId, string userName, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/XmlAuthenticationService/SetUserEnabledState", ReplyAction="http://tempuri.org/XmlAuthenticationService/SetUserEnabledStateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Common.WebServiceTypes.AuthenticationExceptionDetails), Action="http://tempuri.org/XmlAuthenticationService/SetUserEnabledStateAuthenticationEx" +
            "ceptionDetailsFault", Name="AuthenticationExceptionDetails", Namespace="http://schemas.datacontract.org/2004/07/Common.WebServiceTypes")]
        void SetUserEnabledState(System.Guid clientId, string userName, bool state);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/XmlAuthenticationService/SetUserLockedState", ReplyAction="http://tempuri.org/XmlAuthenticationService/SetUserLockedStateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Common.WebServiceTypes.AuthenticationExceptionDetails), Action="http://tempuri.org/XmlAuthenticationService/SetUserLockedStateAuthenticationE" +
            "xceptionDetailsFault", Name="AuthenticationExceptionDetails", Namespace="http://schemas.datacontract.org/2004/07/Common.WebServiceTypes")]
        void SetUserLockedState(System.Guid clientId, string userName, bool state);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/XmlAuthenticationService/SetUserLoginSummary", ReplyAction="http://tempuri.org/XmlAuthenticationService/SetUserLoginSummaryResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Common.WebServiceTypes.AuthenticationExceptionDetails), Action="http://tempuri.org/XmlAuthenticationService/SetUserLoginSummaryAuthentication" +
            "ExceptionDetailsFault", Name="AuthenticationExceptionDetails", Namespace="http://schemas.datacontract.org/2004/07/Common.WebServiceTypes")]
        void SetUserLoginSummary(System.Guid clientId, string userName, string lastLoginAttempt);
    }
    
    /// <summary>
    /// Represents the callback interface for when the client receieves a
    /// message from the WCF service.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface XmlAuthenticationServiceCallback {
        
        [System.ServiceModel.OperationContractAttribute(IsOneWay=true, Action="http://tempuri.org/XmlAuthenticationService/OnLoggedOut")]
        void OnLoggedOut(string userName, MyAssays.PlugIns.Interfaces.Security.LogOutType logOutType);
    }
}

#pragma warning restore 1591
