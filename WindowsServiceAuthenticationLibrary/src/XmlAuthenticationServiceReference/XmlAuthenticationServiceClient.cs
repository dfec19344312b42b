namespace WindowsServiceAuthenticationLibrary.XmlAuthenticationServiceReference {
    using System;
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class XmlAuthenticationServiceClient : System.ServiceModel.DuplexClientBase<XmlAuthenticationService>, XmlAuthenticationService {
        
        public XmlAuthenticationServiceClient(System.ServiceModel.InstanceContext callbackInstance) : 
                base(callbackInstance) {
        }
        
        public XmlAuthenticationServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName) : 
                base(callbackInstance, endpointConfigurationName) {
        }
        
        public XmlAuthenticationServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, string remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public XmlAuthenticationServiceClient(System.ServiceModel.InstanceContext callbackInstance, string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, endpointConfigurationName, remoteAddress) {
        }
        
        public XmlAuthenticationServiceClient(System.ServiceModel.InstanceContext callbackInstance, System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(callbackInstance, binding, remoteAddress) {
        }
        
        public void RegisterClient(string windowsUserName) {
            base.Channel.RegisterClient(windowsUserName);
        }
        
        public void UnregisterClient() {
            base.Channel.UnregisterClient();
        }

        public string GetLoggedInUserName() {
            return base.Channel.GetLoggedInUserName();
        }

        public string LogInUser(string userName, string password) {
            return base.Channel.LogInUser(userName, password);
        }

        public void LogOut() {
            base.Channel.LogOut();
        }

        public void Initialise(string configPath) {
            base.Channel.Initialise(configPath);
        }
        
        public void ApplySecurityOptions(int logOutTimeOut, bool encryptPassword, string encryptionKey) {
            base.Channel.ApplySecurityOptions(logOutTimeOut, encryptPassword, encryptionKey);
        }
        
        public void ResetLogOutTimeOutTimer() {
            base.Channel.ResetLogOutTimeOutTimer();
        }
        
        public Common.WebServiceTypes.UserSettings[] GetUsers() {
            return base.Channel.GetUsers();
        }
        
        public Common.WebServiceTypes.UserSettings GetUserSettings(string userName) {
            return base.Channel.GetUserSettings(userName);
        }
        
        public bool TryGetEditingRights(System.Guid clientId) {
            return base.Channel.TryGetEditingRights(clientId);
        }

        public void CloseSession(System.Guid clientId) {
            base.Channel.CloseSession(clientId);
        }

        public void CreateUser(System.Guid clientId, Common.WebServiceTypes.UserSettings userSettings) {
            base.Channel.CreateUser(clientId, userSettings);
        }
        
        public void UpdateUser(System.Guid clientId, Common.WebServiceTypes.UserSettings userSettings) {
            base.Channel.UpdateUser(clientId, userSettings);
        }
        
        public void SetUserPassword(System.Guid clientId, string userName, string password) {
            base.Channel.SetUserPassword(clientId, userName, password);
        }
        
        public void SetUserEnabledState(System.Guid clientId, string userName, bool state) {
            base.Channel.SetUserEnabledState(clientId, userName, state);
        }
        
        public void SetUserLockedState(System.Guid clientId, string userName, bool state) {
            base.Channel.SetUserLockedState(clientId, userName, state);
        }

        public void SetUserLoginSummary(System.Guid clientId, string userName, string lastLoginAttempt) {
            base.Channel.SetUserLoginSummary(clientId, userName, lastLoginAttempt);
        }
    }
}
