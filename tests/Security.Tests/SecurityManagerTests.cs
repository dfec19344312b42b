/*
 * Drives SecurityManager end to end against a ShippedConfig folder. AutoLogin switches the
 * configuration to automatic XML authentication with a given password and session length, and
 * installs a ScriptedConsole so that console calls run a test action instead of opening a window.
 * After acting, each test reads the login log or audit trail through Export, or reads Users.xml
 * and the config file directly, to see what the manager saved. The tests cover login, lockout,
 * group rights, audit entries, logout and timeout events, forced password change, saved options,
 * loading plug-ins by name and Windows authentication.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Xml.Linq;
using AuditLogsManagementLibrary;
using LoginLogsManagementLibrary;
using MyAssays.PlugIns;
using MyAssays.PlugIns.Interfaces.Security;
using SecurityManagementLibrary;
using Xunit;

namespace Security.Tests
{
    public class SecurityManagerTests
    {
        /// <summary>
        /// Stands in for the WPF console: runs the test's action as the user would, then closes.
        /// </summary>
        internal class ScriptedConsole : IUserManagementConsole
        {
            /// <summary>
            /// By default the script does nothing, so showing the console just closes it again.
            /// </summary>
            public Action<ManagementConsoleConfiguration> Script = c => { };
            public IAuthorisation Authorisation;
            public Func<IEnumerable<IUserSettings>, string> UsersValidator;
            public Func<IEnumerable<AuthorisationGroup>, string> GroupsValidator;
            /// <summary>
            /// Raised by Close with this console, so listeners learn the console is gone as soon as
            /// the script has finished.
            /// </summary>
            public event Action<IUserSessionConsole> Closed;

            /// <summary>
            /// Keeps the authorisation and validators it is given, then runs the same
            /// script-and-close path as the change-password call.
            /// </summary>
            public void Display(ManagementConsoleConfiguration configuration, IAuthorisation authorisation, ILogInLog logInLog, IAuditTrail auditTrail,
                                Func<IEnumerable<IUserSettings>, string> usersValidator, Func<IEnumerable<AuthorisationGroup>, string> groupsValidator, string loggedInLastSummary)
            {
                Authorisation = authorisation;
                UsersValidator = usersValidator;
                GroupsValidator = groupsValidator;
                DisplayChangePassword(configuration, false);
            }

            /// <summary>
            /// Always reports success and ignores force; whether anything changed depends only on
            /// the script.
            /// </summary>
            public bool DisplayChangePassword(ManagementConsoleConfiguration configuration, bool force)
            {
                Script(configuration);
                Close();
                return true;
            }

            public void Close()
            {
                Closed?.Invoke(this);
            }
        }

        internal static SecurityManager AutoLogin(ShippedConfig config, string password, int sessionDuration = 30)
        {
            // The automatic XML authentication takes its user name and password from the settings
            // below instead of asking for them.
            config.SetSetting("AuthenticationClass", "XmlAuthenticationLibrary.AutoSimpleXmlAuthentication");
            config.SetSetting("AutoLoginUserName", "admin");
            config.SetSetting("AutoLoginPassword", password);
            // The timeout test shows that a value of 1 logs the user out between 50 and 80 seconds
            // after login.
            config.SetSetting("SessionDuration", sessionDuration.ToString());
            // All settings are written before Create, so the manager built here reads them.
            var manager = SecurityManagerFactory.Create("MantaSecurity.config.xml", config.Folder);
            manager.DefaultConsole = new ScriptedConsole();
            return manager;
        }

        /// <summary>
        /// Opens a new log on the same master file and exports every entry, so the test sees what
        /// the manager wrote.
        /// </summary>
        internal static List<XElement> Export(ShippedConfig config, bool loginLog)
        {
            if (loginLog)
            {
                var log = new SimpleXmlLogInLog();
                log.Initialise(config.Folder, "LoginLogMaster.xml", LogFileInitFrequency.Monthly);
                log.ExportLogAsXml(config["export.xml"]);
            }
            else
            {
                var trail = new SimplXmlAuditTrail();
                trail.Initialise(config.Folder, "AuditTrailMaster.xml", LogFileInitFrequency.Monthly);
                trail.ExportLogAsXml(config["export.xml"]);
            }
            // Elements() takes every child of the root, whatever its name, so it works for both
            // the login log and the audit trail.
            return XDocument.Load(config["export.xml"]).Root.Elements().ToList();
        }

        [Fact]
        public void LogInGivesTheUserAndWritesTheLoginLog()
        {
            using (var config = new ShippedConfig())
            using (var manager = AutoLogin(config, "admin1"))
            {
                // The automatic authentication needs no prompt, so the argument can be null.
                Assert.True(manager.LogIn(null));

                Assert.Equal("admin", manager.LoggedInUser);
                Assert.Equal("System Administrator (admin) - SystemAdministrator (Administrators)", manager.LoggedInUserDetails);
                Assert.Equal("This is your first log in.", manager.LoggedInLastSummary);
                var entry = Export(config, true).Single();
                Assert.Equal(new[] { "LogIn", "admin", "true" }, new[] { "Type", "UserName", "Success" }.Select(a => (string)entry.Attribute(a)));
                // A successful login also writes a summary of it to the user's LastLoginAttempt
                // attribute.
                Assert.StartsWith("You last logged in successfully", (string)XDocument.Load(config["Users.xml"]).Root.Element("User").Attribute("LastLoginAttempt"));
            }
        }

        [Fact]
        public void WrongPasswordIsRefusedAndRepeatedFailuresLockTheAccount()
        {
            using (var config = new ShippedConfig())
            {
                using (var manager = AutoLogin(config, "wrong"))
                {
                    // Three refusals in a row; the assertions below show that this locks the
                    // account.
                    for (var attempt = 0; attempt < 3; attempt++) Assert.False(manager.LogIn(null));
                    Assert.Null(manager.LoggedInUser);
                }
                Assert.Equal("true", (string)XDocument.Load(config["Users.xml"]).Root.Element("User").Attribute("Locked"));
                Assert.Contains(Export(config, true), e => (string)e.Attribute("Type") == "AccountLockedOut");

                using (var manager = AutoLogin(config, "admin1"))
                {
                    // The lock is saved in Users.xml, so even the right password is refused by a
                    // new manager.
                    Assert.False(manager.LogIn(null));
                }
            }
        }

        [Fact]
        public void OperationsFollowTheUsersGroup()
        {
            using (var config = new ShippedConfig())
            {
                using (var manager = AutoLogin(config, "admin1"))
                {
                    // With no one logged in, every operation is denied.
                    Assert.False(manager.CanUserPerformOperation("Security", "AuditTrail"));
                    manager.LogIn(null);
                    Assert.True(manager.CanUserPerformOperation("Security", "AuditTrail"));
                }
                var users = XDocument.Load(config["Users.xml"]);
                // Moving the user into the Users group removes the right, which shows that rights
                // come from the user's group.
                users.Root.Element("User").SetAttributeValue("Group", "Users");
                users.Save(config["Users.xml"]);
                using (var manager = AutoLogin(config, "admin1"))
                {
                    manager.LogIn(null);
                    Assert.False(manager.CanUserPerformOperation("Security", "AuditTrail"));
                }
            }
        }

        [Fact]
        public void AuditEntryReachesTheAuditTrail()
        {
            using (var config = new ShippedConfig())
            using (var manager = AutoLogin(config, "admin1"))
            {
                // An audit entry needs a logged-in user; before login the call throws.
                Assert.Throws<SecurityManagerException>(() => manager.AddAuditTrailEntryOperation("Run", "before login"));
                manager.LogIn(null);
                manager.AddAuditTrailEntryOperation("Run", "plate 1");

                var entry = Export(config, false).Single();
                // The entry's user name is taken from the logged-in user.
                Assert.Equal(new[] { "admin", "Run", "plate 1" }, new[] { "UserName", "Type", "Data1" }.Select(a => (string)entry.Attribute(a)));
            }
        }

        [Fact]
        public void LogOutRaisesUserLoggedOutAndWritesTheLog()
        {
            using (var config = new ShippedConfig())
            using (var manager = AutoLogin(config, "admin1"))
            {
                LogOutEventArgs raised = null;
                manager.UserLoggedOut += (sender, e) => raised = e;
                manager.LogIn(null);
                manager.LogOut();

                Assert.Equal(LogOutType.UserRequest, raised.Type);
                Assert.Equal("admin", raised.User);
                Assert.Null(manager.LoggedInUser);
                Assert.Equal("LogOut", (string)Export(config, true).Last().Attribute("Type"));

                // A logout while the console is open closes it, which unbinds it at once.
                raised = null;
                manager.LogIn(null);
                ((ScriptedConsole)manager.DefaultConsole).Script = c => manager.LogOut();
                manager.DisplayUserManagementConsole(null);
                Assert.Equal(LogOutType.UserRequest, raised.Type);
                Assert.Null(manager.LoggedInUser);
            }
        }

        [Fact]
        public void ExpiredPasswordIsChangedInTheConsoleGivenToLogIn()
        {
            using (var config = new ShippedConfig())
            {
                // With password aging on, the shipped account's password is treated as expired, so
                // LogIn has to go through a change-password call.
                config.SetSetting("PasswordAging", "30");
                using (var manager = AutoLogin(config, "admin1"))
                {
                    var forced = false;
                    var console = new ScriptedConsole { Script = c => forced = true };
                    // The console passed to LogIn is the one that receives that call; the script
                    // only records that it ran.
                    Assert.True(manager.LogIn(null, console));
                    Assert.True(forced);
                }
            }
        }

        [Fact]
        public void SessionTimeOutLogsTheUserOut()
        {
            using (var config = new ShippedConfig())
            using (var manager = AutoLogin(config, "admin1", sessionDuration: 1))
            using (var loggedOut = new ManualResetEventSlim())
            {
                LogOutEventArgs raised = null;
                manager.UserLoggedOut += (sender, e) => { raised = e; loggedOut.Set(); };
                manager.LogIn(null);

                // Nothing may happen in the first 50 seconds, and the logout must arrive within
                // the next 30.
                Assert.False(loggedOut.Wait(TimeSpan.FromSeconds(50)));
                Assert.True(loggedOut.Wait(TimeSpan.FromSeconds(30)));
                Assert.Equal(LogOutType.TimeOut, raised.Type);
                Assert.Null(manager.LoggedInUser);
                Assert.Equal("LogOutTimeOut", (string)Export(config, true).Last().Attribute("Type"));
            }
        }

        [Fact]
        public void ConsoleSavesOptionsWithAnAuditEntryAndEncryptsPasswords()
        {
            using (var config = new ShippedConfig())
            {
                using (var manager = AutoLogin(config, "admin1"))
                {
                    var console = (ScriptedConsole)manager.DefaultConsole;
                    // The last two arguments are what appear as EncryptPassword and EncryptionKey
                    // in the config file, as checked below.
                    console.Script = c => c.SecurityOptionsManagement.SaveOptions(new SecurityOptions(3, 0, 3, 6, 30, true, "key"));
                    manager.LogIn(null);
                    manager.DisplayUserManagementConsole(null);

                    console.Script = c => c.UserManagement.SetUserPassword("admin", "secret2");
                    // Changes the password from admin1 to secret2 through the change-password
                    // path.
                    manager.DisplayChangePassword(null, false);
                }

                var settings = XDocument.Load(config["MantaSecurity.config.xml"]).Descendants("add").ToDictionary(a => (string)a.Attribute("key"), a => (string)a.Attribute("value"));
                Assert.Equal("true", settings["EncryptPassword"]);
                Assert.Equal("key", settings["EncryptionKey"]);
                var audit = Export(config, false);
                // Exactly two audit entries, in order: the login itself adds none to the audit
                // trail.
                Assert.Equal(new[] { "SaveSecurityOptions", "SetUserPassword" }, audit.Select(e => (string)e.Attribute("Type")));
                var users = File.ReadAllText(config["Users.xml"]);
                // Neither the new nor the old password appears as plain text in Users.xml.
                Assert.DoesNotContain("secret2", users);
                Assert.DoesNotContain("admin1", users);

                using (var manager = AutoLogin(config, "secret2"))
                {
                    // A new manager still accepts the new password, so the stored form can be
                    // checked at login.
                    Assert.True(manager.LogIn(null));
                }
            }
        }

        /// <summary>
        /// The assembly and class names that the configuration tool writes for its four modes.
        /// </summary>
        [Fact]
        public void ConfiguredAuthenticationClassesLoadByName()
        {
            // CreatePlugIn takes an assembly name and a fully qualified class name.
            Assert.IsType<XmlAuthenticationLibrary.SimpleXmlAuthentication>(
                PlugInFactory.CreatePlugIn<IAuthentication>("XmlAuthenticationLibrary", "XmlAuthenticationLibrary.SimpleXmlAuthentication"));
            Assert.IsType<XmlAuthenticationLibrary.AutoSimpleXmlAuthentication>(
                PlugInFactory.CreatePlugIn<IAuthentication>("XmlAuthenticationLibrary", "XmlAuthenticationLibrary.AutoSimpleXmlAuthentication"));
            Assert.IsType<WindowsAuthenticationLibrary.WindowsAuthentication>(
                PlugInFactory.CreatePlugIn<IAuthentication>("WindowsAuthenticationLibrary", "WindowsAuthenticationLibrary.WindowsAuthentication"));
            // Found and checked as an IAuthentication; its constructor then fails in the dual HTTP
            // binding, which Mono leaves unimplemented.
            var ex = Assert.Throws<System.Reflection.TargetInvocationException>(() =>
                PlugInFactory.CreatePlugIn<IAuthentication>("WindowsServiceAuthenticationLibrary", "WindowsServiceAuthenticationLibrary.WindowsServiceXmlAuthentication"));
            Assert.Contains("WindowsServiceXmlAuthentication..ctor", ex.InnerException.StackTrace);
            // The class loads, but it doesn't implement IAuthentication, so the cast fails.
            Assert.Throws<InvalidCastException>(() => PlugInFactory.CreatePlugIn<IAuthentication>("XmlAuthenticationLibrary", "XmlAuthenticationLibrary.UserLevelMap"));
        }

        [Fact]
        public void WindowsAuthenticationLogsInAsTheCurrentAccount()
        {
            using (var config = new ShippedConfig())
            {
                config.SetSetting("AuthenticationAssembly", "WindowsAuthenticationLibrary");
                config.SetSetting("AuthenticationClass", "WindowsAuthenticationLibrary.WindowsAuthentication");
                var name = WindowsIdentity.GetCurrent().Name;
                // Drops the domain part before the backslash; with no backslash, IndexOf gives -1
                // and the whole name is kept.
                name = name.Substring(name.IndexOf('\\') + 1);
                using (var manager = SecurityManagerFactory.Create("MantaSecurity.config.xml", config.Folder))
                {
                    manager.DefaultConsole = new ScriptedConsole();
                    Assert.True(manager.LogIn(null));
                    Assert.Equal(name, manager.LoggedInUser);
                    // An account with no entry in Users.xml logs in as a UserAdministrator who is
                    // not in any group.
                    Assert.Equal(name + " (" + name + ") - UserAdministrator (Not assigned to a group)", manager.LoggedInUserDetails);
                    // Password management is not available with Windows authentication.
                    Assert.False(manager.PasswordManagement);
                }

                // The user entry that the configuration tool's "Set Windows logon" appends.
                var users = XDocument.Load(config["Users.xml"]);
                // With this entry in place, the same account's details show the
                // SystemAdministrator level it sets.
                users.Root.Add(new XElement("User", new XAttribute("UserName", name), new XAttribute("FullName", name), new XAttribute("Enabled", "true"),
                                            new XAttribute("Locked", "false"), new XAttribute("Level", "SystemAdministrator"), new XElement("PasswordHistory")));
                users.Save(config["Users.xml"]);
                using (var manager = SecurityManagerFactory.Create("MantaSecurity.config.xml", config.Folder))
                {
                    manager.DefaultConsole = new ScriptedConsole();
                    Assert.True(manager.LogIn(null));
                    Assert.Equal(name + " (" + name + ") - SystemAdministrator (Not assigned to a group)", manager.LoggedInUserDetails);
                }
            }
        }
    }
}
