/*
 * Implements ILogInLog by forwarding each call to a login-log web service over HTTP at a fixed
 * localhost endpoint. The constructor builds the binding, the single proxy and an exception
 * translator. Each public method runs its proxy call inside _exceptionHelper.Wrap, and the helper
 * is built with that translator, so WCF faults reach callers as client-side exceptions.
 */
using System;
using System.ServiceModel;
using Common.Helpers;
using Common.Logs;
using MyAssays.PlugIns.Interfaces.Security;
using WindowsServiceLoginLogLibrary.LoginLogWebServiceReference;

namespace WindowsServiceLoginLogLibrary
{
    public class WindowsServiceLoginLog : ILogInLog
    {
        readonly ExceptionHelper _exceptionHelper;
        /// <summary>
        /// Created once in the constructor and shared by every method.
        /// </summary>
        readonly LoginLogWebServiceClient _proxy;

        public WindowsServiceLoginLog()
        {
            #region Create a binding

            // Buffer, message and reader quotas are all raised to Int32.MaxValue, so large
            // messages are not rejected by the default binding limits.
            var binding = new BasicHttpBinding
                {
                    MaxBufferPoolSize = Int32.MaxValue,
                    MaxReceivedMessageSize = Int32.MaxValue,
                    UseDefaultWebProxy = true
                };
            //  Increase quotas significantly
            binding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
            binding.ReaderQuotas.MaxBytesPerRead = Int32.MaxValue;
            binding.ReaderQuotas.MaxDepth = Int32.MaxValue;
            binding.ReaderQuotas.MaxNameTableCharCount = Int32.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
            //  Set the timeouts
            binding.OpenTimeout = TimeSpan.FromMinutes(1);
            binding.CloseTimeout = TimeSpan.FromMinutes(1);
            binding.SendTimeout = TimeSpan.FromMinutes(1);
            binding.ReceiveTimeout = TimeSpan.FromMinutes(1);

            #endregion

            _proxy = new LoginLogWebServiceClient(binding, new EndpointAddress("http://localhost:8845/Design_Time_Addresses/LogsWebServiceLibrary/LoginLogWebService/"));

            // The order of checks matters: FaultException<LogExceptionDetails> derives from
            // FaultException, so it must be tested first or its typed detail would be lost. An
            // unreachable service and an untyped fault both become InvalidOperationException, and
            // anything else is rethrown.
            Action<Exception> toClientException = exc =>
                {
                    if (exc is EndpointNotFoundException)
                    {
                        throw new InvalidOperationException("Service is not running or is not accessible", exc);
                    }
                    if (exc is FaultException<LogExceptionDetails>)
                    {
                        throw UnpackException(exc as FaultException<LogExceptionDetails>);
                    }
                    if (exc is FaultException)
                    {
                        throw new InvalidOperationException("Service operation failed", exc);
                    }

                    throw exc;
                };
            _exceptionHelper = new ExceptionHelper(toClientException);
        }

        /// <summary>
        /// Only InconsistentConfiguration maps to a specific exception that carries the file path.
        /// Every other detail type becomes a plain Exception holding just the message.
        /// </summary>
        Exception UnpackException(FaultException<LogExceptionDetails> faultException)
        {
            switch (faultException.Detail.Type)
            {
                case LogExceptionType.InconsistentConfiguration:
                    return new InconsistentLogConfigurationException(faultException.Detail.Message, faultException.Detail.FilePath, null);
            }

            return new Exception(faultException.Detail.Message);
        }

        public void Initialise(string logFolder, string masterFileName, LogFileInitFrequency fileInitFrequency)
        {
            _exceptionHelper.Wrap(() => _proxy.Initialise(logFolder, masterFileName, fileInitFrequency));
        }

        public void LogLogInAttempt(object user, bool success, string description)
        {
            // Null is rejected before Wrap, so this ArgumentNullException is thrown directly. The
            // service receives the user as its ToString() text.
            if (user == null) throw new ArgumentNullException("user");

            _exceptionHelper.Wrap(() => _proxy.LogLogInAttempt(user.ToString(), success, description));
        }

        public void LogUserLockedOut(object user, string description)
        {
            if (user == null) throw new ArgumentNullException("user");

            _exceptionHelper.Wrap(() => _proxy.LogUserLockedOut(user.ToString(), description));
        }

        public void LogLogOut(object user)
        {
            if (user == null) throw new ArgumentNullException("user");

            _exceptionHelper.Wrap(() => _proxy.LogLogOut(user.ToString()));
        }

        public void LogLogOutTimeOut(object user)
        {
            if (user == null) throw new ArgumentNullException("user");

            _exceptionHelper.Wrap(() => _proxy.LogLogOutTimeOut(user.ToString()));
        }

        public void ExportLogAsXml(string filePath)
        {
            _exceptionHelper.Wrap(() =>
                {
                    // The path is resolved on the client because the service runs in another
                    // process, whose current directory may differ from this one.
                    filePath = System.IO.Path.GetFullPath(filePath);
                    _proxy.ExportLogAsXml(filePath);
                });
        }

        public void DeleteAll()
        {
            _exceptionHelper.Wrap(() => _proxy.DeleteAll());
        }
    }
}
