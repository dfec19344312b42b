/*
 * Keeps a folder of log files tracked by an XML master file that holds each log's name and content
 * checksum, a checksum over all names and the time the newest log was made. Initialise must run
 * first: it resolves the paths and loads the master into _logMaster, which the other methods read.
 * GetCurrentLog reloads the master and either starts a new log once the rotation period has passed
 * or verifies the last one; UpdateLogFileChecksum later records its content hash. ExportLogRoutine
 * and DeleteAll walk the same list, and any mismatch raises InconsistentLogConfigurationException.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using Common.Helpers;
using Common.Logs;
using MyAssays.PlugIns.Interfaces.Security;
using System.Threading;
using System.IO;

namespace Common
{
    public abstract class SimpleXmlLogBase
    {
        private const int AddEntryAttemptCount = 3;
        private const int AddEntryAttemptDelay = 100; //ms
        /// <summary>
        /// In-memory copy of the master; GetCurrentLog and ExportLogRoutine reload it from disk,
        /// but DeleteAll and UpdateLogFileChecksum act on whatever copy is held.
        /// </summary>
        protected LogMaster _logMaster;
        protected LogFileInitFrequency _fileInitFrequency;
        protected string _masterFilePath;
        protected string _logFolder = "";

        public virtual void Initialise(string logFolder, string masterFileName, LogFileInitFrequency fileInitFrequency)
        {
            _fileInitFrequency = fileInitFrequency;
            // A rooted master path overrides logFolder, and logs are then looked for beside the
            // master file: "D:\Audit\master.xml" puts logs in "D:\Audit".
            if (!Path.IsPathRooted(masterFileName))
            {
                _logFolder = logFolder;
                _masterFilePath = Path.GetFullPath(Path.Combine(logFolder, masterFileName));
            }
            else
            {
                _masterFilePath = Path.GetFullPath(masterFileName);
                _logFolder = Path.GetDirectoryName(_masterFilePath);
            }
            LoadMasterFile();
        }

        private void LoadMasterFile()
        {
            try
            {
                _logMaster = ConfigSerializer.Deserialize<LogMaster>(_masterFilePath);
                // A master with no entries may leave Log null; an empty array lets later code use
                // Length and LINQ without null checks.
                _logMaster.Log = _logMaster.Log ?? new LogMasterLog[0];
            }
            catch (Exception e)
            {
                throw new InconsistentLogConfigurationException("Log master file is missing or corrupted",
                                                                 _masterFilePath, e);
            }

            if (!CheckMasterChecksum())
            {
                throw new InconsistentLogConfigurationException("Master file checksum is not correct.",
                                                                 _masterFilePath);
            }
        }

        protected void ExportLogRoutine(string filePath, string rootTagName)
        {
            // Reloading first means a tampered master fails before the output file is created.
            LoadMasterFile();
            var settings = new XmlWriterSettings
            {
                Indent = true,
                Encoding = Encoding.Unicode,
                ConformanceLevel = ConformanceLevel.Document,
                CloseOutput = true,
                NewLineHandling = NewLineHandling.Entitize
            };

            // FileMode.Create truncates any existing file at this path.
            using (var fileStream = File.Open(filePath, FileMode.Create, FileAccess.Write))
            using (var xmlWriter = XmlWriter.Create(fileStream, settings))
            {
                xmlWriter.WriteStartDocument();
                xmlWriter.WriteStartElement(rootTagName);
                xmlWriter.WriteRaw(settings.NewLineChars);

                foreach (var log in _logMaster.Log)
                {
                    var logFilePath = BuildLogFilePath(log);
                    if (!File.Exists(logFilePath))
                    {
                        throw new InconsistentLogConfigurationException("Log file was not found", logFilePath);
                    }

                    using (var logFileStream = File.Open(logFilePath, FileMode.Open, FileAccess.Read))
                    using (var logReader = new StreamReader(logFileStream))
                    {
                        var logContent = logReader.ReadToEnd();
                        // One altered file aborts the whole export.
                        if (!HashOps.IsHashValid(logContent, log.Checksum))
                        {
                            throw new InconsistentLogConfigurationException("Log file is corrupted", logFilePath);
                        }

                        // Content is copied verbatim without escaping, so each log file must hold
                        // XML fragments that fit inside the root element; they appear in the order
                        // the master lists them.
                        xmlWriter.WriteRaw(logContent);
                    }
                }

                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndDocument();
            }
        }

        public virtual void DeleteAll()
        {
            // Stops at the first missing file; files already deleted stay deleted while the master
            // keeps its old list.
            foreach (var log in _logMaster.Log)
            {
                var logFilePath = BuildLogFilePath(log);
                if (!File.Exists(logFilePath))
                {
                    throw new InconsistentLogConfigurationException("Log file was not found", logFilePath);
                }

                File.Delete(logFilePath);
            }

            // An empty list with an empty checksum is the state CheckMasterChecksum accepts, and
            // the default date makes the next GetCurrentLog start a new log.
            _logMaster.Log = new LogMasterLog[0];
            _logMaster.MasterChecksum = "";
            _logMaster.NewestLogFileCreated = new DateTime();

            SaveMasterLog();
        }

        /// <summary>
        /// Runs the action up to three times, waiting 100, then 200 ms after the first two
        /// failures. If every attempt fails the last exception is thrown to the caller.
        /// </summary>
        protected void PerformUnsafeOperationWithAttempts(Action unsafeOperation)
        {
            var tryCount = AddEntryAttemptCount;
            var delay = AddEntryAttemptDelay;

            while (tryCount > 0)
            {
                try
                {
                    unsafeOperation();
                    return;
                }
                catch (Exception)
                {
                    // throw; rethrows the last attempt's exception with its original stack trace.
                    if (tryCount == 1) throw;
                    Thread.Sleep(delay);
                    delay *= 2;
                    tryCount--;
                }
            }
        }

        /// <summary>
        /// Hashes the whole file as it now is; the master checksum is left alone because it covers
        /// names only.
        /// </summary>
        protected void UpdateLogFileChecksum(LogMasterLog logMasterLog)
        {
            string fileContent;
            var logFilePath = BuildLogFilePath(logMasterLog);
            using (var logReader = new StreamReader(logFilePath))
            {
                fileContent = logReader.ReadToEnd();
            }

            // An empty file keeps an empty checksum, which ValidateLogFile accepts.
            if (string.IsNullOrEmpty(fileContent))
            {
                logMasterLog.Checksum = "";
            }
            else
            {
                logMasterLog.Checksum = HashOps.CreateStringHash(fileContent);
            }
            SaveMasterLog();
        }

        protected LogMasterLog GetCurrentLog()
        {
            LoadMasterFile();
            var result = _logMaster.Log.LastOrDefault();
            // After DeleteAll the stored date is the default, so a new log is made; if the list is
            // empty but the date is recent, ValidateLogFile receives null and throws.
            if (!IsLogUpToDate())
            {
                result = CreateNewLog();
            }
            else
            {
                // An existing log is verified before reuse, so a tampered or truncated log is not
                // appended to.
                ValidateLogFile(result);
            }
            return result;
        }

        protected string BuildLogFilePath(LogMasterLog log)
        {
            // Name N with Extension "xml" in folder "C:\Logs" gives "C:\Logs\N.xml"; the extension
            // comes from the master file.
            return Path.Combine(_logFolder, log.Name) + "." + _logMaster.Extension;
        }
        
        private void ValidateLogFile(LogMasterLog lastLogFile)
        {
            if (lastLogFile == null)
            {
                throw new InconsistentLogConfigurationException("Current log file is not recorded in master log", "");
            }

            string fileContent;
            var logFilePath = BuildLogFilePath(lastLogFile);
            // A missing file surfaces as StreamReader's FileNotFoundException, not as
            // InconsistentLogConfigurationException.
            using (var reader = new StreamReader(logFilePath))
            {
                fileContent = reader.ReadToEnd();
            }

            // A recorded checksum for a file that now has no text gets its own message ahead of
            // the generic hash check.
            if (string.IsNullOrEmpty(fileContent) && !string.IsNullOrEmpty(lastLogFile.Checksum))
            {
                throw new InconsistentLogConfigurationException(
                    "Checksum is present, but log file is empty. It might be cleared or replaced", logFilePath);
            }


            if (!HashOps.IsHashValid(fileContent, lastLogFile.Checksum))
            {
                throw new InconsistentLogConfigurationException("Log file is corrupted", logFilePath);
            }
        }

        private bool IsLogUpToDate()
        {
            // Times are UTC. Daily with the newest log made at 09:00 rolls over on the first call
            // at or after 09:00 next day; Monthly uses AddMonths, so a log made on 31 January
            // rolls over on the last day of February.
            var newestLogCreated = _logMaster.NewestLogFileCreated;

            var nextLogDate = newestLogCreated;
            // For a frequency not matched here nextLogDate equals the stored time, so every call
            // starts a new log unless the clock is behind it.
            switch (_fileInitFrequency)
            {
                case LogFileInitFrequency.Daily :
                    nextLogDate = newestLogCreated.AddDays(1);
                    break;
                case LogFileInitFrequency.Weekly:
                    nextLogDate = newestLogCreated.AddDays(7);
                    break;
                case LogFileInitFrequency.Monthly:
                    nextLogDate = newestLogCreated.AddMonths(1);
                    break;
            }
            
            return DateTime.UtcNow.CompareTo(nextLogDate) < 0;
        }

        private LogMasterLog CreateNewLog()
        {
            // Only the master record is written here, not a log file.
            var logName = Guid.NewGuid().ToString();
            var newLogFile = new LogMasterLog
            {
                Name = logName,
                Checksum = ""
            };

            // Union keeps the existing order and puts the new entry last, which GetCurrentLog's
            // LastOrDefault relies on.
            _logMaster.Log = _logMaster.Log.Union(new[] { newLogFile }).ToArray();
            _logMaster.NewestLogFileCreated = DateTime.UtcNow;
            // Recomputed because the name list changed; the new entry's content checksum stays
            // empty until UpdateLogFileChecksum runs.
            _logMaster.MasterChecksum = CalculateMasterChecksum();

            SaveMasterLog();

            return newLogFile;
        }

        private string CalculateMasterChecksum()
        {
            return HashOps.CreateStringHash(GetMasterChecksumOriginalString());
        }

        private bool CheckMasterChecksum()
        {
            var result = false;
            // An empty master must carry an empty checksum; otherwise the hash of the joined names
            // must match.
            if (_logMaster.Log.Length == 0)
            {
                result = string.IsNullOrEmpty(_logMaster.MasterChecksum);
            }
            else
            {
                var dataString = GetMasterChecksumOriginalString();
                result = HashOps.IsHashValid(dataString, _logMaster.MasterChecksum);
            }
            return result;
        }

        private string GetMasterChecksumOriginalString()
        {
            // Names are joined with no separator in master order, so adding, removing or renaming
            // entries changes the hashed string.
            return string.Join(String.Empty, _logMaster.Log.Select(l => l.Name));
        }

        private void SaveMasterLog()
        {
            try
            {
                // Serialization or I/O failures are rewrapped so callers see one exception type
                // carrying the master path.
                ConfigSerializer.Serialize(_masterFilePath, _logMaster);
            }
            catch (Exception e)
            {
                throw new InconsistentLogConfigurationException("Unable to save master log file", 
                                                                _masterFilePath, e);
            }
        }
    }
}
