namespace WindowsServiceLoginLogLibrary.LoginLogWebServiceReference {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="LoginLogWebServiceReference.LoginLogWebService")]
    public interface LoginLogWebService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/LoginLogWebService/Initialise", ReplyAction="http://tempuri.org/LoginLogWebService/InitialiseResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Common.Logs.LogExceptionDetails), Action="http://tempuri.org/LoginLogWebService/InitialiseLogExceptionDetailsFault", Name="LogExceptionDetails", Namespace="http://schemas.datacontract.org/2004/07/Common.Logs")]
        void Initialise(string logFolder, string masterFileName, MyAssays.PlugIns.Interfaces.Security.LogFileInitFrequency fileInitFrequency);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/LoginLogWebService/LogLogInAttempt", ReplyAction="http://tempuri.org/LoginLogWebService/LogLogInAttemptResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Common.Logs.LogExceptionDetails), Action="http://tempuri.org/LoginLogWebService/LogLogInAttemptLogExceptionDetailsFault", Name="LogExceptionDetails", Namespace="http://schemas.datacontract.org/2004/07/Common.Logs")]
        void LogLogInAttempt(string userName, bool success, string description);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/LoginLogWebService/LogLogOut", ReplyAction="http://tempuri.org/LoginLogWebService/LogLogOutResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Common.Logs.LogExceptionDetails), Action="http://tempuri.org/LoginLogWebService/LogLogOutLogExceptionDetailsFault", Name="LogExceptionDetails", Namespace="http://schemas.datacontract.org/2004/07/Common.Logs")]
        void LogLogOut(string userName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/LoginLogWebService/LogLogOutTimeOut", ReplyAction="http://tempuri.org/LoginLogWebService/LogLogOutTimeOutResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Common.Logs.LogExceptionDetails), Action="http://tempuri.org/LoginLogWebService/LogLogOutTimeOutLogExceptionDetailsFault", Name="LogExceptionDetails", Namespace="http://schemas.datacontract.org/2004/07/Common.Logs")]
        void LogLogOutTimeOut(string userName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/LoginLogWebService/LogUserLockedOut", ReplyAction="http://tempuri.org/LoginLogWebService/LogUserLockedOutResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Common.Logs.LogExceptionDetails), Action="http://tempuri.org/LoginLogWebService/LogUserLockedOutLogExceptionDetailsFault", Name="LogExceptionDetails", Namespace="http://schemas.datacontract.org/2004/07/Common.Logs")]
        void LogUserLockedOut(string userName, string description);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/LoginLogWebService/ExportLogAsXml", ReplyAction="http://tempuri.org/LoginLogWebService/ExportLogAsXmlResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Common.Logs.LogExceptionDetails), Action="http://tempuri.org/LoginLogWebService/ExportLogAsXmlLogExceptionDetailsFault", Name="LogExceptionDetails", Namespace="http://schemas.datacontract.org/2004/07/Common.Logs")]
        void ExportLogAsXml(string filePath);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/LoginLogWebService/DeleteAll", ReplyAction="http://tempuri.org/LoginLogWebService/DeleteAllResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Common.Logs.LogExceptionDetails), Action="http://tempuri.org/LoginLogWebService/DeleteAllLogExceptionDetailsFault", Name="LogExceptionDetails", Namespace="http://schemas.datacontract.org/2004/07/Common.Logs")]
        void DeleteAll();
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class LoginLogWebServiceClient : System.ServiceModel.ClientBase<LoginLogWebService>, LoginLogWebService {
        
        public LoginLogWebServiceClient() {
        }
        
        public LoginLogWebServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public LoginLogWebServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public LoginLogWebServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public LoginLogWebServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public void Initialise(string logFolder, string masterFileName, MyAssays.PlugIns.Interfaces.Security.LogFileInitFrequency fileInitFrequency) {
            base.Channel.Initialise(logFolder, masterFileName, fileInitFrequency);
        }
        
        public void LogLogInAttempt(string userName, bool success, string description) {
            base.Channel.LogLogInAttempt(userName, success, description);
        }
        
        public void LogLogOut(string userName) {
            base.Channel.LogLogOut(userName);
        }
        
        public void LogLogOutTimeOut(string userName) {
            base.Channel.LogLogOutTimeOut(userName);
        }
        
        public void LogUserLockedOut(string userName, string description) {
            base.Channel.LogUserLockedOut(userName, description);
        }
        
        public void ExportLogAsXml(string filePath) {
            base.Channel.ExportLogAsXml(filePath);
        }
        
        public void DeleteAll() {
            base.Channel.DeleteAll();
        }
    }
}
