/*
 * Exercises the XML audit trail and the login log. Each test initialises a log from a master file
 * in a ShippedConfig folder, writes entries, and exports them to a single XML document that LINQ
 * to XML reads back. Other tests check that an altered log file or master file is refused with
 * InconsistentLogConfigurationException, which carries the offending file's path. One test checks
 * that DeleteAll clears earlier entries while logging carries on afterwards.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using AuditLogsManagementLibrary;
using Common.Logs;
using LoginLogsManagementLibrary;
using MyAssays.PlugIns.Interfaces.Security;
using Xunit;

namespace Security.Tests
{
    public class LogTests
    {
        [Fact]
        public void AuditTrailAddsEntriesAndExportsThemInOneDocument()
        {
            using (var config = new ShippedConfig())
            {
                var trail = new SimplXmlAuditTrail();
                trail.Initialise(config.Folder, "AuditTrailMaster.xml", LogFileInitFrequency.Daily);
                trail.AddEntry("alice", "Login", "first");
                // The "<" checks that markup characters in entry data come back intact as an
                // attribute value and don't break the exported document.
                trail.AddEntry("bob", "Change", "a < b");

                trail.ExportLogAsXml(config["export.xml"]);

                var entries = XDocument.Load(config["export.xml"]).Root.Elements("Entry").ToList();
                // The export keeps the order in which entries were added, one Entry element each.
                Assert.Equal(new[] { "alice", "bob" }, entries.Select(e => (string)e.Attribute("UserName")));
                Assert.Equal("a < b", (string)entries[1].Attribute("Data1"));
            }
        }

        [Fact]
        public void AlteredLogFileIsRefusedOnExportNamingTheFile()
        {
            using (var config = new ShippedConfig())
            {
                var trail = new SimplXmlAuditTrail();
                trail.Initialise(config.Folder, "AuditTrailMaster.xml", LogFileInitFrequency.Daily);
                trail.AddEntry("alice", "Login", "first");
                // The log file is the only XML file in the folder whose name parses as a GUID,
                // which tells it apart from the master file.
                var logFile = Directory.GetFiles(config.Folder, "*.xml").Single(f => System.Guid.TryParse(Path.GetFileNameWithoutExtension(f), out _));
                // The appended text changes the log file after it was written, so export must
                // throw instead of including it.
                File.AppendAllText(logFile, "<Entry UserName=\"mallory\" />");

                var ex = Assert.Throws<InconsistentLogConfigurationException>(() => trail.ExportLogAsXml(config["export.xml"]));
                // Both paths go through Path.GetFullPath, so the test compares which file is
                // named, not how its path is written.
                Assert.Equal(Path.GetFullPath(logFile), Path.GetFullPath(ex.FilePath));
            }
        }

        [Fact]
        public void MasterFileWithAlteredListIsRefused()
        {
            using (var config = new ShippedConfig())
            {
                // A master file written by hand, with empty checksums, lists a log; Initialise
                // must reject it and report the master path exactly as it was passed in.
                File.WriteAllText(config["AuditTrailMaster.xml"], "<LogMaster Extension=\"xml\" MasterChecksum=\"\"><Log Name=\"x\" Checksum=\"\" /></LogMaster>");
                var ex = Assert.Throws<InconsistentLogConfigurationException>(() =>
                    new SimplXmlAuditTrail().Initialise(config.Folder, "AuditTrailMaster.xml", LogFileInitFrequency.Daily));
                Assert.Equal(config["AuditTrailMaster.xml"], ex.FilePath);
            }
        }

        [Fact]
        public void LoginLogRecordsEachKindOfEntry()
        {
            using (var config = new ShippedConfig())
            {
                var log = new SimpleXmlLogInLog();
                log.Initialise(config.Folder, "LoginLogMaster.xml", LogFileInitFrequency.Weekly);
                log.LogLogInAttempt("alice", false, "wrong password");
                log.LogUserLockedOut("alice", "locked");
                log.LogLogOut("bob");
                log.LogLogOutTimeOut("carol");

                log.ExportLogAsXml(config["export.xml"]);

                var operations = XDocument.Load(config["export.xml"]).Root.Elements("Operation").ToList();
                // Each logging call produces one Operation element of its own type, in call order.
                Assert.Equal(new[] { "LogIn", "AccountLockedOut", "LogOut", "LogOutTimeOut" }, operations.Select(o => (string)o.Attribute("Type")));
                // A failed login and a lockout are recorded as unsuccessful; both kinds of logout
                // are recorded as successful.
                Assert.Equal(new[] { "false", "false", "true", "true" }, operations.Select(o => (string)o.Attribute("Success")));
            }
        }

        [Fact]
        public void DeleteAllEmptiesTheLog()
        {
            using (var config = new ShippedConfig())
            {
                var log = new SimpleXmlLogInLog();
                log.Initialise(config.Folder, "LoginLogMaster.xml", LogFileInitFrequency.Monthly);
                log.LogLogOut("bob");
                // DeleteAll clears the earlier entry, and the log stays usable for the entry
                // written after it.
                log.DeleteAll();
                log.LogLogOut("carol");

                log.ExportLogAsXml(config["export.xml"]);

                // Only the entry written after DeleteAll is left in the export.
                Assert.Equal(new[] { "carol" }, XDocument.Load(config["export.xml"]).Root.Elements().Select(o => (string)o.Attribute("UserName")));
            }
        }
    }
}
