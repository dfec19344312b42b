/*
 * Appends audit entries as XML fragments to the current log file and exports or deletes the logs,
 * leaving file choice, checksums, export and deletion to SimpleXmlLogBase. Initialise must run
 * first, since every other public method throws until it has.
 */
#region

using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using Common;
using Common.Logs;
using MyAssays.PlugIns.Interfaces.Security;

#endregion

namespace AuditLogsManagementLibrary
{
    public class SimplXmlAuditTrail : SimpleXmlLogBase, IAuditTrail
    {
        private bool _isInitialised;

        public SimplXmlAuditTrail()
        {
        }

        public override void Initialise(string logFolder, string masterFileName, LogFileInitFrequency fileInitFrequency)
        {
            base.Initialise(logFolder, masterFileName, fileInitFrequency);
            // Set only after the base call returns, so a failing base.Initialise leaves the object
            // unusable.
            _isInitialised = true;
        }

        public void AddEntry(object userName, string type, string xmlEntry)
        {
            // The initialisation check sits inside the lambda, so it runs under
            // PerformUnsafeOperationWithAttempts along with the write.
            PerformUnsafeOperationWithAttempts(() => AddEntryUnsafe(userName, type, xmlEntry));
        }

        private void AddEntryUnsafe(object userName, string type, string xmlEntry)
        {
            if (!_isInitialised) throw new Exception("The object was not initialised");

            // Fragment conformance without a declaration lets each call add a bare Entry element
            // to a file that has no single root.
            var settings = new XmlWriterSettings
            {
                Encoding = Encoding.Unicode,
                OmitXmlDeclaration = true,
                ConformanceLevel = ConformanceLevel.Fragment
            };

            LogMasterLog newLog = GetCurrentLog();
            string filePath = BuildLogFilePath(newLog);
            // OpenOrCreate plus the seek to the end makes this an append; without the seek,
            // writing would start at byte zero.
            using (FileStream fs = File.Open(filePath, FileMode.OpenOrCreate, FileAccess.ReadWrite))
            using (XmlWriter writer = XmlWriter.Create(fs, settings))
            {
                // Write xml entry
                fs.Seek(0, SeekOrigin.End);
                writer.WriteStartElement("Entry");
                // Date and time come from one clock reading, so they always agree.
                var now = DateTime.Now;
                writer.WriteAttributeString("Date", now.ToString("yyyy-MM-dd")); //Date
                // Invariant "T" gives 24-hour time, e.g. 14:05:09.
                writer.WriteAttributeString("Time", now.ToString("T", CultureInfo.InvariantCulture)); //Time
                writer.WriteAttributeString("UserName", userName.ToString()); //UserName
                writer.WriteAttributeString("Type", type); //Type
                // The writer escapes xmlEntry, so "<a/>" is stored as "&lt;a/&gt;".
                writer.WriteAttributeString("Data1", xmlEntry); //Data1
                writer.WriteEndElement();
                writer.WriteString(settings.NewLineChars);
                writer.Flush();
            }
            // Runs after the stream is closed, so the checksum covers the newly written entry.
            UpdateLogFileChecksum(newLog);
        }

        public void ExportLogAsXml(string filePath)
        {
            if (!_isInitialised) throw new Exception("The object was not initialised");
            try
            {
                ExportLogRoutine(filePath, "AuditTrail");
            }
            catch (InconsistentLogConfigurationException){
                throw;
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Export operation failed", ex);
            }
            
        }

        public override void DeleteAll()
        {
            if (!_isInitialised) throw new Exception("The object was not initialised");
            base.DeleteAll();
        }
    }
}
