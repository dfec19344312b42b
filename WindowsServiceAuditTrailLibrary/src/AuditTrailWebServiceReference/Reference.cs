namespace WindowsServiceAuditTrailLibrary.AuditTrailWebServiceReference {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="AuditTrailWebServiceReference.AuditTrailWebService")]
    public interface AuditTrailWebService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/AuditTrailWebService/Initialise", ReplyAction="http://tempuri.org/AuditTrailWebService/InitialiseResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Common.Logs.LogExceptionDetails), Action="http://tempuri.org/AuditTrailWebService/InitialiseLogExceptionDetailsFault", Name="LogExceptionDetails", Namespace="http://schemas.datacontract.org/2004/07/Common.Logs")]
        void Initialise(string logFolder, string masterFileName, MyAssays.PlugIns.Interfaces.Security.LogFileInitFrequency fileInitFrequency);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/AuditTrailWebService/AddEntry", ReplyAction="http://tempuri.org/AuditTrailWebService/AddEntryResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Common.Logs.LogExceptionDetails), Action="http://tempuri.org/AuditTrailWebService/AddEntryLogExceptionDetailsFault", Name="LogExceptionDetails", Namespace="http://schemas.datacontract.org/2004/07/Common.Logs")]
        void AddEntry(string userName, string type, string xmlEntry);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/AuditTrailWebService/DeleteAll", ReplyAction="http://tempuri.org/AuditTrailWebService/DeleteAllResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Common.Logs.LogExceptionDetails), Action="http://tempuri.org/AuditTrailWebService/DeleteAllLogExceptionDetailsFault", Name="LogExceptionDetails", Namespace="http://schemas.datacontract.org/2004/07/Common.Logs")]
        void DeleteAll();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/AuditTrailWebService/ExportLogAsXml", ReplyAction="http://tempuri.org/AuditTrailWebService/ExportLogAsXmlResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(Common.Logs.LogExceptionDetails), Action="http://tempuri.org/AuditTrailWebService/ExportLogAsXmlLogExceptionDetailsFault" +
            "", Name="LogExceptionDetails", Namespace="http://schemas.datacontract.org/2004/07/Common.Logs")]
        void ExportLogAsXml(string filePath);
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class AuditTrailWebServiceClient : System.ServiceModel.ClientBase<AuditTrailWebService>, AuditTrailWebService {
        
        public AuditTrailWebServiceClient() {
        }
        
        public AuditTrailWebServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public AuditTrailWebServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AuditTrailWebServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public AuditTrailWebServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public void Initialise(string logFolder, string masterFileName, MyAssays.PlugIns.Interfaces.Security.LogFileInitFrequency fileInitFrequency) {
            base.Channel.Initialise(logFolder, masterFileName, fileInitFrequency);
        }
        
        public void AddEntry(string userName, string type, string xmlEntry) {
            base.Channel.AddEntry(userName, type, xmlEntry);
        }
        
        public void DeleteAll() {
            base.Channel.DeleteAll();
        }
        
        public void ExportLogAsXml(string filePath) {
            base.Channel.ExportLogAsXml(filePath);
        }
    }
}
