/*
 * Implements IAuditTrail by forwarding each call to a remote audit trail service through the
 * generated client. Before sending, it turns the user object into its string form and a possibly
 * relative export path into a full path. Each call goes through the exception helper's Wrap, whose
 * handler, set in the constructor, turns connection failures and service faults into local
 * exceptions. The client and helper are built once in the constructor and reused by every call.
 */
using System;
using System.IO;
using System.ServiceModel;
using Common.Helpers;
using Common.Logs;
using MyAssays.PlugIns.Interfaces.Security;
using WindowsServiceAuditTrailLibrary.AuditTrailWebServiceReference;

namespace WindowsServiceAuditTrailLibrary {
    public class WindowsServiceAuditTrail : IAuditTrail {
        #region private members

        private readonly ExceptionHelper _exceptionHelper;
        private readonly AuditTrailWebServiceClient _proxy;

        #endregion

        #region constructor

        public WindowsServiceAuditTrail() {
            // Buffer, message and reader-quota limits are raised to their maximum so large entries
            // or exports are not rejected for size, and every timeout is one minute.
            var binding = new BasicHttpBinding {
                MaxBufferPoolSize = int.MaxValue,
                MaxReceivedMessageSize = int.MaxValue,
                UseDefaultWebProxy = true,
                ReaderQuotas = {
                    MaxArrayLength = Int32.MaxValue,
                    MaxBytesPerRead = Int32.MaxValue,
                    MaxDepth = Int32.MaxValue,
                    MaxNameTableCharCount = Int32.MaxValue,
                    MaxStringContentLength = Int32.MaxValue,
                },
                OpenTimeout = TimeSpan.FromMinutes(1.00),
                CloseTimeout = TimeSpan.FromMinutes(1.00),
                SendTimeout = TimeSpan.FromMinutes(1.00),
                ReceiveTimeout = TimeSpan.FromMinutes(1.00),
            };
            // The address is fixed in code, so the target endpoint cannot be changed through
            // configuration.
            _proxy = new AuditTrailWebServiceClient(binding,
                new EndpointAddress("http://localhost:8844/Design_Time_Addresses/LogsWebServiceLibrary/AuditTrailWebService/"));
            // Every branch throws. An unreachable endpoint becomes InvalidOperationException, a
            // typed fault is unpacked, any other fault becomes InvalidOperationException, and
            // anything else is rethrown. The typed-fault test must come before the plain
            // FaultException test, since FaultException<T> derives from FaultException and would
            // otherwise take the general branch.
            _exceptionHelper = new ExceptionHelper(exc => {
                if (exc is EndpointNotFoundException) {
                    throw new InvalidOperationException(
                        "Service is not running or is not accessible", exc);
                }
                if (exc is FaultException<LogExceptionDetails>) {
                    throw UnpackException(exc as FaultException<LogExceptionDetails>);
                }
                if (exc is FaultException) {
                    throw new InvalidOperationException("Service operation failed", exc);
                }
                throw exc;
            });
        }

        #endregion

        #region private methods

        private Exception UnpackException(FaultException<LogExceptionDetails> faultException) {
            // Only InconsistentConfiguration gets its own exception type with the file path; other
            // types become a plain Exception carrying just the message.
            switch (faultException.Detail.Type) {
                case LogExceptionType.InconsistentConfiguration:
                    return new InconsistentLogConfigurationException(
                        faultException.Detail.Message, faultException.Detail.FilePath, null);
            }
            return new Exception(faultException.Detail.Message);
        }

        #endregion

        #region IAuditTrail implementation

        public void Initialise(string logFolder, string masterFileName, 
            LogFileInitFrequency fileInitFrequency) {
            _exceptionHelper.Wrap(() => _proxy.Initialise(
                logFolder, masterFileName, fileInitFrequency));
        }

        public void AddEntry(object user, string type, string xmlEntry) {
            // The service receives user.ToString(), so a null user is rejected here before any
            // call is made.
            if (user == null) {
                throw new ArgumentNullException("user");
            }
            _exceptionHelper.Wrap(() => _proxy.AddEntry(user.ToString(), type, xmlEntry));
        }

        public void ExportLogAsXml(string filePath) {
            _exceptionHelper.Wrap(() => {
                // The path is resolved against this process's current directory, so the service
                // receives an absolute path.
                filePath = Path.GetFullPath(filePath);
                _proxy.ExportLogAsXml(filePath);
            });
        }

        public void DeleteAll() {
            _exceptionHelper.Wrap(() => _proxy.DeleteAll());
        }

        #endregion
    }
}
