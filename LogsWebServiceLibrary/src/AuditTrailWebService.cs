/*
 * Exposes an audit trail log over WCF: each operation forwards its arguments to one
 * SimplXmlAuditTrail object and runs the call through WebServiceHelper, so any exception reaches
 * the caller as a LogExceptionDetails fault rather than an untyped one. With a single service
 * instance, every client shares that one log object and its helper.
 */
#region Using Directives
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using Common.Logs;
using MyAssays.PlugIns.Interfaces.Security;
#endregion

namespace LogsWebServiceLibrary
{
    /// <summary>
    /// InstanceContextMode.Single keeps one instance for the host's lifetime, so the readonly
    /// fields below are created once, not per call or per session.
    /// </summary>
    [ServiceContract]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class AuditTrailWebService
    {
        #region Attributes

        private readonly WebServiceHelper _helper;
        private readonly AuditLogsManagementLibrary.SimplXmlAuditTrail _auditTrail;

        #endregion

        #region Constructor

        public AuditTrailWebService()
        {
            _helper = new WebServiceHelper();
            _auditTrail = new AuditLogsManagementLibrary.SimplXmlAuditTrail();
        }

        #endregion

        #region Methods

        [OperationContract(IsOneWay = false)]
        [FaultContract(typeof(LogExceptionDetails))]
        public void Initialise(string logFolder, string masterFileName, LogFileInitFrequency fileInitFrequency)
        {
            _helper.WrapWithFault(() => _auditTrail.Initialise(logFolder, masterFileName, fileInitFrequency));
        }
        
        /// <summary>
        /// Request-reply rather than one-way, so the client waits and receives any fault that
        /// WrapWithFault throws; a one-way call would drop it.
        /// </summary>
        [OperationContract(IsOneWay = false)]
        [FaultContract(typeof(LogExceptionDetails))]
        public void AddEntry(string userName, string type, string xmlEntry)
        {
            _helper.WrapWithFault(() => _auditTrail.AddEntry(userName, type, xmlEntry));
        }
        
        [OperationContract(IsOneWay = false)]
        [FaultContract(typeof(LogExceptionDetails))]
        public void DeleteAll()
        {
            _helper.WrapWithFault(() => _auditTrail.DeleteAll());
        }
        [OperationContract(IsOneWay = false)]
        [FaultContract(typeof(LogExceptionDetails))]
        public void ExportLogAsXml(string filePath)
        {
            _helper.WrapWithFault(() => _auditTrail.ExportLogAsXml(filePath));
        }

        #endregion
    }
}
