/*
 * Exposes a login log over WCF: every operation passes its arguments unchanged to one
 * SimpleXmlLogInLog object, wrapped by WebServiceHelper so that failures come back as
 * LogExceptionDetails faults naming the kind of error. Because the host keeps a single instance,
 * all clients write through the same log object, and whatever Initialise sets up on it is what
 * later calls from any client act on.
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
    /// IncludeExceptionDetailInFaults adds server exception details only to exceptions that escape
    /// without a fault contract; the declared LogExceptionDetails faults are sent as built.
    /// </summary>
    [ServiceContract]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, IncludeExceptionDetailInFaults = true)]
    public class LoginLogWebService
    {
        #region Attributes

        private readonly WebServiceHelper _helper;
        private readonly LoginLogsManagementLibrary.SimpleXmlLogInLog _logInLog;

        #endregion

        #region Constructor

        /// <summary>
        /// Runs once, when the host builds its single instance; an exception from either
        /// constructor here happens outside WrapWithFault and is not turned into a
        /// LogExceptionDetails fault.
        /// </summary>
        public LoginLogWebService()
        {
            _helper = new WebServiceHelper();
            _logInLog = new LoginLogsManagementLibrary.SimpleXmlLogInLog();
        }

        #endregion

        #region Methods

        [OperationContract(IsOneWay = false)]
        [FaultContract(typeof(LogExceptionDetails))]
        public void Initialise(string logFolder, string masterFileName, LogFileInitFrequency fileInitFrequency)
        {
            _helper.WrapWithFault(() => _logInLog.Initialise(logFolder, masterFileName, fileInitFrequency));
        }
        
        [OperationContract(IsOneWay = false)]
        [FaultContract(typeof(LogExceptionDetails))]
        public void LogLogInAttempt(string userName, bool success, string description)
        {
            _helper.WrapWithFault(() => _logInLog.LogLogInAttempt(userName, success, description));
        }
        
        [OperationContract(IsOneWay = false)]
        [FaultContract(typeof(LogExceptionDetails))]
        public void LogLogOut(string userName)
        {
            _helper.WrapWithFault(() => _logInLog.LogLogOut(userName));
        }
        
        [OperationContract(IsOneWay = false)]
        [FaultContract(typeof(LogExceptionDetails))]
        public void LogLogOutTimeOut(string userName)
        {
            // Kept separate from LogLogOut so that a timed-out session can be told apart from a
            // user logging out, although both take only the user name.
            _helper.WrapWithFault(() => _logInLog.LogLogOutTimeOut(userName));
        }
        
        [OperationContract(IsOneWay = false)]
        [FaultContract(typeof(LogExceptionDetails))]
        public void LogUserLockedOut(string userName, string description)
        {
            _helper.WrapWithFault(() => _logInLog.LogUserLockedOut(userName, description));
        }
        
        [OperationContract(IsOneWay = false)]
        [FaultContract(typeof(LogExceptionDetails))]
        public void ExportLogAsXml(string filePath)
        {
            _helper.WrapWithFault(() => _logInLog.ExportLogAsXml(filePath));
        }
        
        /// <summary>
        /// Request-reply, so the client learns whether the delete threw before it goes on.
        /// </summary>
        [OperationContract(IsOneWay = false)]
        [FaultContract(typeof(LogExceptionDetails))]
        public void DeleteAll()
        {
            _helper.WrapWithFault(() => _logInLog.DeleteAll());
        }

        #endregion
    }
}
