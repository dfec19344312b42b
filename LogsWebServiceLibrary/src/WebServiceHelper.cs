/*
 * Turns any exception thrown by a log operation into a typed LogExceptionDetails fault, so WCF
 * clients can tell a configuration conflict from other errors.
 */
#region Using Directive
using System;
using System.ServiceModel;
using Common.Logs;
#endregion

namespace LogsWebServiceLibrary
{
    public class WebServiceHelper
    {
        #region Methods

        public void WrapWithFault(Action action)
        {
            try
            {
                action.Invoke();
            }
            catch (InconsistentLogConfigurationException ex)
            {
                // Only this case carries FilePath; the specific catch has to come before the
                // general one, or the compiler rejects it.
                throw new FaultException<LogExceptionDetails>(new LogExceptionDetails() { Type = LogExceptionType.InconsistentConfiguration, FilePath = ex.FilePath, Message = ex.Message });
            }
            catch (Exception ex)
            {
                throw new FaultException<LogExceptionDetails>(new LogExceptionDetails() { Type = LogExceptionType.Undefined, Message = ex.Message });
            }
        }

        #endregion
    }
}
