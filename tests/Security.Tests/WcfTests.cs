/*
 * Checks the logging clients against their services, which are hosted over basic HTTP inside the
 * test process, and checks the authentication service as a plain object. Each hosted test opens
 * its service, runs the client against a ShippedConfig folder and closes the host in finally. That
 * releases the port even when an assertion fails. Client calls reach a service only while its host
 * is open, which is why the down-service test opens none.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Xml.Linq;
using AuthenticationWebService;
using Common.Logs;
using Common.WebServiceTypes;
using LogsWebServiceLibrary;
using MyAssays.PlugIns.Interfaces.Security;
using WindowsServiceAuditTrailLibrary;
using WindowsServiceLoginLogLibrary;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// The log services hosted as the Windows service hosts them, on the addresses their clients
    /// use, and the authentication service's class in-process (Mono cannot open its dual binding).
    /// </summary>
    public class WcfTests
    {
        /// <summary>
        /// The service class itself is used as the contract type, so it must carry the service
        /// contract. Open starts listening before the host is returned.
        /// </summary>
        private static ServiceHost Host<TService>(string address)
        {
            var host = new ServiceHost(typeof(TService));
            host.AddServiceEndpoint(typeof(TService), new BasicHttpBinding(), address);
            host.Open();
            return host;
        }

        [Fact]
        public void AuditTrailServiceWritesExportsAndRefusesAnAlteredLog()
        {
            using (var config = new ShippedConfig())
            {
                var host = Host<AuditTrailWebService>("http://localhost:8844/Design_Time_Addresses/LogsWebServiceLibrary/AuditTrailWebService/");
                try
                {
                    var trail = new WindowsServiceAuditTrail();
                    trail.Initialise(config.Folder, "AuditTrailMaster.xml", LogFileInitFrequency.Daily);
                    trail.AddEntry("admin", "Run", "plate 1");
                    trail.ExportLogAsXml(config["export.xml"]);
                    Assert.Equal("plate 1", (string)XDocument.Load(config["export.xml"]).Root.Element("Entry").Attribute("Data1"));

                    // Picks the one log file named by a GUID, since the copied config files have
                    // other names. Single fails if logging created no such file or several.
                    var logFile = Directory.GetFiles(config.Folder).Single(f => Guid.TryParse(Path.GetFileNameWithoutExtension(f), out _));
                    // Appending an element changes the file outside the log's control, so the next
                    // export detects the inconsistency and names this file.
                    File.AppendAllText(logFile, "<Entry />");
                    var ex = Assert.Throws<InconsistentLogConfigurationException>(() => trail.ExportLogAsXml(config["export.xml"]));
                    // Both paths go through GetFullPath, so a relative or differently formed path
                    // still compares equal.
                    Assert.Equal(Path.GetFullPath(logFile), Path.GetFullPath(ex.FilePath));
                }
                finally
                {
                    host.Close();
                }
            }
        }

        [Fact]
        public void LoginLogServiceRecordsEachKindOfEntry()
        {
            using (var config = new ShippedConfig())
            {
                var host = Host<LoginLogWebService>("http://localhost:8845/Design_Time_Addresses/LogsWebServiceLibrary/LoginLogWebService/");
                try
                {
                    var log = new WindowsServiceLoginLog();
                    log.Initialise(config.Folder, "LoginLogMaster.xml", LogFileInitFrequency.Daily);
                    log.LogLogInAttempt("admin", true, "");
                    log.LogUserLockedOut("bob", "locked");
                    log.LogLogOut("admin");
                    log.LogLogOutTimeOut("carol");
                    log.ExportLogAsXml(config["export.xml"]);

                    // Entry types come back in the order the calls were made, and the lock-out
                    // call is recorded as AccountLockedOut.
                    Assert.Equal(new[] { "LogIn", "AccountLockedOut", "LogOut", "LogOutTimeOut" },
                                 XDocument.Load(config["export.xml"]).Root.Elements().Select(e => (string)e.Attribute("Type")));
                }
                finally
                {
                    host.Close();
                }
            }
        }

        [Fact]
        public void CallWithTheServiceDownIsReported()
        {
            // No host is listening and Initialise is never called, so the call cannot reach the
            // service.
            var ex = Assert.Throws<InvalidOperationException>(() => new WindowsServiceLoginLog().LogLogOut("admin"));
            Assert.Equal("Service is not running or is not accessible", ex.Message);
        }

        [Fact]
        public void AuthenticationServiceLogsInListsUsersAndGuardsEdits()
        {
            using (var config = new ShippedConfig())
            {
                var service = new XmlAuthenticationService();
                service.Initialise(config["Users.xml"]);

                // LogInUser returns a message on failure and null on success. The shipped
                // Users.xml holds exactly one user, admin.
                Assert.Equal("UserName or password do not match", service.LogInUser("admin", "wrong"));
                Assert.Null(service.LogInUser("admin", "admin1"));
                Assert.Equal("admin", service.GetLoggedInUserName());
                Assert.Equal(new[] { "admin" }, service.GetUsers().Select(u => u.UserName));

                // Edits need a session opened through TryGetEditingRights, and an id that has no
                // session is refused with this fault.
                var fault = Assert.Throws<FaultException<AuthenticationExceptionDetails>>(() =>
                    service.SetUserEnabledState(Guid.NewGuid(), "admin", false));
                Assert.Equal("You must start the editing session to perform this operation", fault.Detail.Message);

                var editor = Guid.NewGuid();
                // The first caller gets the editing rights, and a second id is refused while those
                // rights are held.
                Assert.True(service.TryGetEditingRights(editor));
                Assert.False(service.TryGetEditingRights(Guid.NewGuid()));
                fault = Assert.Throws<FaultException<AuthenticationExceptionDetails>>(() => service.CloseSession(Guid.NewGuid()));
                Assert.Equal("You must start the editing session to perform this operation", fault.Detail.Message);
                // This succeeds because editor holds the rights, and the summary becomes the
                // user's LastLoginAttempt.
                service.SetUserLoginSummary(editor, "admin", "edited");
                Assert.Equal("edited", service.GetUserSettings("admin").LastLoginAttempt);
            }
        }
    }
}
