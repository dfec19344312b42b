/*
 * These tests run the console's work through SecurityManagerTests.AutoLogin and its
 * ScriptedConsole. A test sets console.Script, logs in, and calls DisplayUserManagementConsole,
 * and the script runs inside that call with the console configuration the manager builds. Script
 * must therefore be set before the display call. Values the script captures (before, staged,
 * message) are checked only after the call returns. The CSV tests instead fill a real audit trail
 * or login log in the config folder and reach each viewer's view model by reflection.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using AuditLogsManagementLibrary;
using Common.WebServiceTypes;
using LoginLogsManagementLibrary;
using MyAssays.PlugIns.Interfaces.Security;
using UserManagementLibrary.Transactions;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// The console's jobs that need no WPF: the staged user and group changes the console makes
    /// through what the security manager hands it, and the log viewers' loading and CSV export.
    /// </summary>
    public class ConsoleTests
    {
        [Fact]
        public void UserChangesAreStagedUntilCommit()
        {
            using (var config = new ShippedConfig())
            using (var manager = SecurityManagerTests.AutoLogin(config, "admin1"))
            {
                // The cast holds only because AutoLogin makes a ScriptedConsole the manager's
                // default console; otherwise it throws InvalidCastException.
                var console = (SecurityManagerTests.ScriptedConsole)manager.DefaultConsole;
                string before = null, staged = null;
                console.Script = c =>
                {
                    // The wrapper stages every change, and only CommitChanges writes them through
                    // c.UserManagement.
                    var users = new TransactionUserManagement(c.UserManagement, console.UsersValidator);
                    // This is read before any change, so it can be compared with the file as it
                    // stands once the changes are staged.
                    before = File.ReadAllText(config["Users.xml"]);
                    users.CreateUser(new UserSettings { UserName = "bob", FullName = "Bob", Password = "bobpass", IsEnabled = true, Group = "Users", Level = UserLevel.User });
                    users.UpdateUser(new UserSettings(users.GetUserSettings("admin")) { FullName = "Chief" });
                    users.SetUserEnabledState("bob", false);
                    users.SetUserPassword("bob", "bobpass2");
                    users.SetUserPassword("bob", "bobpass3");
                    // bob was created with bobpass, then given bobpass2, then bobpass3. The
                    // history therefore holds the earlier passwords newest first and leaves out
                    // the current one: bobpass2, then bobpass.
                    Assert.Equal(new[] { "bobpass2", "bobpass" }, users.GetUserSettings("bob").PasswordHistory);
                    // The file is read after every change but before the commit. Its equality with
                    // before, checked after the display, shows that staging writes nothing.
                    staged = File.ReadAllText(config["Users.xml"]);
                    // Null means the staged set passes the users validator; admin is still enabled
                    // and not locked.
                    Assert.Null(users.ValidateCollection());
                    users.CommitChanges();
                };
                manager.LogIn(null);
                manager.DisplayUserManagementConsole(null);

                Assert.Equal(before, staged);
                // Keyed by UserName, so ToDictionary would throw if the commit had written bob
                // twice.
                var stored = XDocument.Load(config["Users.xml"]).Root.Elements("User").ToDictionary(u => (string)u.Attribute("UserName"));
                Assert.Equal("Chief", (string)stored["admin"].Attribute("FullName"));
                Assert.Equal("false", (string)stored["bob"].Attribute("Enabled"));
                Assert.Equal("bobpass3", (string)stored["bob"].Attribute("Password"));
                // The stored history keeps the same newest-first order as the staged one.
                Assert.Equal(new[] { "bobpass2", "bobpass" }, stored["bob"].Element("PasswordHistory").Elements("Record").Select(r => (string)r.Attribute("Password")));
                // The audit trail gets one entry per staged call, in the order the calls were
                // made. Both password changes are recorded, even though bob was created and
                // changed before the commit.
                Assert.Equal(new[] { "CreateUser", "UpdateUser", "SetUserEnabledState", "SetUserPassword", "SetUserPassword" },
                             SecurityManagerTests.Export(config, false).Select(e => (string)e.Attribute("Type")));
            }
        }

        [Fact]
        public void UsersWithoutAnActiveSystemAdministratorAreRefused()
        {
            using (var config = new ShippedConfig())
            using (var manager = SecurityManagerTests.AutoLogin(config, "admin1"))
            {
                var console = (SecurityManagerTests.ScriptedConsole)manager.DefaultConsole;
                string message = null;
                console.Script = c =>
                {
                    var users = new TransactionUserManagement(c.UserManagement, console.UsersValidator);
                    // Locking admin leaves no active System Administrator, so validation must
                    // return the refusal message.
                    users.SetUserLockedState("admin", true);
                    message = users.ValidateCollection();
                };
                manager.LogIn(null);
                manager.DisplayUserManagementConsole(null);

                // The script never commits, so the file still shows admin unlocked. That account
                // is the first User element here.
                Assert.Equal("At least one System Administrator should be enabled and not locked.", message);
                Assert.Equal("false", (string)XDocument.Load(config["Users.xml"]).Root.Element("User").Attribute("Locked"));
            }
        }

        [Fact]
        public void NewGroupIsCommittedToTheGroupsFile()
        {
            using (var config = new ShippedConfig())
            using (var manager = SecurityManagerTests.AutoLogin(config, "admin1"))
            {
                var console = (SecurityManagerTests.ScriptedConsole)manager.DefaultConsole;
                console.Script = c =>
                {
                    // The group wrapper stages changes against the console's Authorisation and
                    // checks them with the console's GroupsValidator.
                    var groups = new TransactionGroupManagement(console.Authorisation, console.GroupsValidator);
                    var group = groups.BuildGroupTemplate();
                    group.Name = "Auditors";
                    groups.CreateAuthorisationGroup(group);
                    // Still the two shipped groups: the new group exists only in the staged set
                    // until Commit.
                    Assert.Equal(2, XDocument.Load(config["AuthorisationGroups.xml"]).Root.Elements("Group").Count());
                    Assert.Null(groups.Validate());
                    groups.Commit();
                };
                manager.LogIn(null);
                manager.DisplayUserManagementConsole(null);

                Assert.Contains("Auditors", XDocument.Load(config["AuthorisationGroups.xml"]).Root.Elements("Group").Select(g => (string)g.Attribute("Name")));
            }
        }

        /// <summary>
        /// Loads the log through the viewer's view model, as the window does, and runs its CSV
        /// export of the complete log (the window's own methods reach it through WPF).
        /// </summary>
        private static string[] ExportCsv(Assembly viewer, string viewModelName, string initialise, object log, string csvPath)
        {
            // true lets Activator use a non-public parameterless constructor.
            var viewModel = Activator.CreateInstance(viewer.GetType(viewModelName), true);
            // The initialise method's name differs between the viewers ("Initialize" and
            // "Initialise"), so the caller passes it in.
            viewModel.GetType().GetMethod(initialise).Invoke(viewModel, new[] { log });
            // ExportLogAsCsv is a private instance method, called with true and the target path. A
            // null result means the export succeeded; otherwise the result is the error text.
            var error = (string)viewModel.GetType().GetMethod("ExportLogAsCsv", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(viewModel, new object[] { true, csvPath });
            Assert.Null(error);
            return File.ReadAllLines(csvPath);
        }

        [Fact]
        public void AuditTrailViewerExportsTheLogAsCsv()
        {
            using (var config = new ShippedConfig())
            {
                var trail = new SimplXmlAuditTrail();
                trail.Initialise(config.Folder, "AuditTrailMaster.xml", LogFileInitFrequency.Monthly);
                // The data contains a comma, so the CSV must quote that field.
                trail.AddEntry("alice", "Run", "plate, 1");

                var csv = ExportCsv(typeof(WpfAuditTrailConsole.WinWpfAuditTrailConsole).Assembly,
                    "WpfAuditTrailConsole.ViewModels.AuditTrailWindowViewModel", "Initialize", trail, config["audit.csv"]);

                Assert.Equal("Date/Time,UserName,Type,Data", csv[0]);
                // The date is quoted because its own format contains a comma, e.g. a month name,
                // then "05, 2024 14:03:09". The data field "plate, 1" is quoted for the same
                // reason.
                Assert.Matches("^\"[A-Z][a-z]+ \\d\\d, \\d{4} [0-9:]{8}\",alice,Run,\"plate, 1\"$", csv[1]);
            }
        }

        [Fact]
        public void LoginLogViewerExportsTheLogAsCsv()
        {
            using (var config = new ShippedConfig())
            {
                var log = new SimpleXmlLogInLog();
                log.Initialise(config.Folder, "LoginLogMaster.xml", LogFileInitFrequency.Monthly);
                log.LogLogInAttempt("alice", false, "wrong password");

                var csv = ExportCsv(typeof(WpfLoginLogConsole.WinWpfLogInLogConsole).Assembly,
                    "WpfLoginLogConsole.ViewModels.LoginLogsWindowViewModel", "Initialise", log, config["login.csv"]);

                // Only the header's first column and the presence of the user and description in
                // the first row are checked, not the full column layout.
                Assert.StartsWith("Date/Time,", csv[0]);
                Assert.Contains("alice", csv[1]);
                Assert.Contains("wrong password", csv[1]);
            }
        }
    }
}
