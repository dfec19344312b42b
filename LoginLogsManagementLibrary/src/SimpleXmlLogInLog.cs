using System;
using System.IO;
using System.Xml;
using System.Globalization;
using System.Text;
using MyAssays.PlugIns.Interfaces.Security;
using Common;
using Common.Logs;


namespace LoginLogsManagementLibrary
{
    /// <summary>
    /// Provides a simple XML-based logging mechanism 
    /// implementing the <see cref="ILogInLog" /> plug-in.
    /// </summary>
    public class SimpleXmlLogInLog : SimpleXmlLogBase, ILogInLog
    {
        #region Constants

        /// <summary>
        /// These strings are written into each entry's Type attribute. Changing one makes new
        /// entries differ from entries already stored.
        /// </summary>
        private const string OperationType_LogIn = "LogIn";
        private const string OperationType_LockedOut = "AccountLockedOut";
        private const string OperationType_LogOut = "LogOut";
        private const string OperationType_LogOutTimeOut = "LogOutTimeOut";

        #endregion

        #region Variables

        /// <summary>
        /// Set only after the base initialisation returns without throwing, so a failed Initialise
        /// leaves the guarded methods refusing to run.
        /// </summary>
        private Boolean _isInitialised;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance
        /// </summary>
        public SimpleXmlLogInLog()
        { }

        #endregion

        #region Methods

        /// <summary>
        /// Sets up the plug-in instance
        /// </summary>
        /// <param name="logFolder">The path to where the log files will be stored at</param>
        /// <param name="masterFileName">The main log file name</param>
        /// <param name="fileInitFrequency">
        /// This indicates how frequently the body of the main log file will be updated.
        /// It is important to ensure that the all previously generated master log files are stored
        /// in <paramref name="logFolder"/>
        /// </param>
        /// <exception cref="ArgumentException">
        /// Occurs when any given file path is empty
        /// </exception>
        /// <exception cref="DirectoryNotFoundException">
        /// Occurs when part of the path for the main log file does not exist
        /// </exception>
        /// <exception cref="IOException">Occurs when there was problem while accessing to the main log file</exception>
        public override void Initialise( string logFolder, string masterFileName, LogFileInitFrequency fileInitFrequency )
        {
            base.Initialise( logFolder, masterFileName, fileInitFrequency );
            // Marks the instance ready only once the folder, file name and frequency have been
            // accepted by the base class.
            _isInitialised = true;
        }

        /// <summary>
        /// Logs a login attempt
        /// </summary>
        /// <param name="user">The user logged in</param>
        /// <param name="success">Indicates whether the login attempt was successful</param>
        /// <param name="description">A description for this log tag</param>
        /// <exception cref="Exception">Occurs when this object was not initialised</exception>
        public void LogLogInAttempt(Object user, Boolean success, string description = "")
        {
            // Logging is refused until Initialise has completed.
            if( !_isInitialised ) throw new Exception( "This object was not initialised" );
            AppendTag( user.ToString(), OperationType_LogIn, success, description );
        }

        /// <summary>
        /// Logs when a user account is blocked
        /// </summary>
        /// <param name="user">The user that will be locked out</param>
        /// <param name="description">A description for this log tag</param>
        public void LogUserLockedOut(Object user, string description )
        {
            AppendTag( user.ToString(), OperationType_LockedOut, false, description );
        }

        /// <summary>
        /// Logs a user sign-out
        /// </summary>
        /// <param name="user">The user that signed out</param>
        public void LogLogOut(Object user)
        {
            if( !_isInitialised ) throw new Exception( "This object was not initialised" );
            // Checked here so a missing user fails with a clear message before user.ToString() is
            // called.
            if( user == null ) throw new Exception( "The user object was not set" );
            AppendTag( user.ToString(), OperationType_LogOut, true, "" );
        }

        /// <summary>
        /// Logs a time-out sign out event
        /// </summary>
        /// <param name="user">The user that will be signed out forcedly</param>
        public void LogLogOutTimeOut(Object user)
        {
            if( !_isInitialised ) throw new Exception( "This object was not initialised" );
            AppendTag( user.ToString(), OperationType_LogOutTimeOut, true, "" );
        }

        /// <summary>
        /// Appends a log tag representing an operation
        /// </summary>
        /// <param name="userName">The user name (required)</param>
        /// <param name="type">The type of the operation</param>
        /// <param name="isSuccess">Is the operation successful?</param>
        /// <param name="description">
        /// A description for this log tag. A value of <see langword="null" />
        /// will be replaced with an empty string.
        /// </param>
        private void AppendTag( string userName, string type, Boolean isSuccess, string description = "" )
        {
            // The write runs through PerformUnsafeOperationWithAttempts as a lambda, with the
            // arguments captured in the closure.
            PerformUnsafeOperationWithAttempts( () => AppendTagUnsafe( userName, type, isSuccess, description ) );
        }

        /// <summary>
        /// Appends a log tag representing an operation
        /// </summary>
        /// <param name="userName">The user name (required)</param>
        /// <param name="type">The type of the operation</param>
        /// <param name="isSuccess">Is the operation successful?</param>
        /// <param name="description">
        /// A description for this log tag. A value of <see langword="null" />
        /// will be replaced with an empty string.
        /// </param>
        private void AppendTagUnsafe( string userName, string type, Boolean isSuccess, string description = "" )
        {
            // Fragment conformance with no XML declaration lets each call append one bare
            // Operation element to a file that already holds earlier entries, without adding a
            // second declaration or needing a single root element. Encoding.Unicode writes UTF-16,
            // so every append to a file must use this same encoding.
            XmlWriterSettings settings = new XmlWriterSettings
            {
                Encoding = Encoding.Unicode,
                OmitXmlDeclaration = true,
                ConformanceLevel = ConformanceLevel.Fragment
            };

            LogMasterLog currentLog = GetCurrentLog();
            var logFilePath = BuildLogFilePath(currentLog);
            // FileMode.Append creates the file if it is missing and always writes at its end. The
            // stream is closed by the using block before the checksum below is updated, so the
            // checksum is taken over the finished file.
            using (FileStream logFileStream = File.Open( logFilePath, FileMode.Append, FileAccess.Write))
            using (var logger = XmlWriter.Create(logFileStream, settings))
            {
                logger.WriteStartElement("Operation");
                // Date and time come from one clock reading, so they always agree.
                var now = DateTime.Now;
                logger.WriteAttributeString("Date", now.ToString("yyyy-MM-dd"));
                // The invariant "T" pattern gives a 24-hour time such as 14:05:09, so the value
                // does not depend on the machine's culture.
                logger.WriteAttributeString("Time",
                                            now.ToString("T",
                                                                  DateTimeFormatInfo.InvariantInfo));
                logger.WriteAttributeString("Type", type);
                logger.WriteAttributeString("UserName", userName);
                // Boolean.ToString gives "True" or "False", and lowering it stores "true" or
                // "false".
                logger.WriteAttributeString("Success",
                                            isSuccess.ToString(
                                                CultureInfo.
                                                    InvariantCulture).
                                                ToLowerInvariant());
                // A null description is stored as an empty attribute instead of failing the write.
                logger.WriteAttributeString("Description", description ?? "");
                logger.WriteEndElement();
                // Ends each entry with the settings' newline so every appended element starts on
                // its own line.
                logger.WriteString(settings.NewLineChars);
                // Pushes the buffered element into the file stream before the writer and stream
                // are disposed.
                logger.Flush();
            }
            // Update the hash value
            UpdateLogFileChecksum(currentLog);
        }

        /// <summary>
        /// Appends the stored log files in a single and unified XML file
        /// </summary>
        /// <param name="filePath">The path of the XML file that will be created</param>
        public void ExportLogAsXml( string filePath )
        {
            if( !_isInitialised ) throw new Exception( "The object was not initialised" );
            try
            {
                ExportLogRoutine( filePath, "LoginLog" );
            }
            catch (InconsistentLogConfigurationException)
            {
                // Configuration errors are rethrown unchanged so callers can catch this type
                // directly.
                throw;
            }
            catch(Exception ex)
            {
                // Any other failure is wrapped, and the original error is kept as the inner
                // exception.
                throw new InvalidOperationException("Export operation failed", ex);
            }
        }

        /// <summary>
        /// Deletes the stored logs only after this instance has been initialised.
        /// </summary>
        public override void DeleteAll()
        {
            if( !_isInitialised ) throw new Exception( "The object was not initialised" );
            base.DeleteAll();
        }

        #endregion
    }
}
