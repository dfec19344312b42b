/*
 * Reads and writes the authentication entries in an XML configuration file and adds the current
 * Windows account to a user list file, exposing both to the dialog through bindable properties and
 * commands. On construction it loads the appSettings entries into four mode flags, the credentials
 * and an enabled flag. UpdateConfiguration later rewrites those same entries from the properties.
 * Both files are opened by relative path, so they are resolved against the process working
 * directory. Every public operation catches its own exceptions and shows the message in a box
 * instead of throwing.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using System.IO;
using System.Security.Principal;

namespace MantaSecurity.ViewModel
{
    public class MantaVM : INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Hold the raw loaded values; GetConfiguration records them, but saving never reads them
        /// back.
        /// </summary>
        private string AuthenticationAssembly = "";
        private string AuthenticationClass = "";

        private const string MantaSecurityConfigXml = @"MantaSecurity.config.xml";

        #endregion

        #region Properties

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copies the delegate to a local first, so a handler removed between the null check and
        /// the call cannot cause a null dereference.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Set to true only after a recognised authentication class is read; it stays false when
        /// the files are missing or the class is unknown.
        /// </summary>
        private bool _IsAppEnable;
        public bool IsAppEnable
        {
            get { return _IsAppEnable; }
            set
            {
                _IsAppEnable = value;
                OnPropertyChanged("IsAppEnable");
            }
        }

        /// <summary>
        /// This class only ever sets the four mode flags to true. UpdateConfiguration uses the
        /// first true one in this order: IsWindowService, IsPerApplication, IsWindowAuth,
        /// IsAutomated.
        /// </summary>
        private bool _IsWindowService;
        public bool IsWindowService
        {
            get { return _IsWindowService; }
            set
            {
                _IsWindowService = value;
                OnPropertyChanged("IsWindowService");
            }
        }

        private bool _IsPerApplication;
        public bool IsPerApplication
        {
            get { return _IsPerApplication; }
            set
            {
                _IsPerApplication = value;
                OnPropertyChanged("IsPerApplication");
            }
        }

        private bool _IsWindowAuth;
        public bool IsWindowAuth
        {
            get { return _IsWindowAuth; }
            set
            {
                _IsWindowAuth = value;
                OnPropertyChanged("IsWindowAuth");
            }
        }

        private bool _IsAutomated;
        public bool IsAutomated
        {
            get { return _IsAutomated; }
            set
            {
                _IsAutomated = value;
                OnPropertyChanged("IsAutomated");
            }
        }

        /// <summary>
        /// Starts as an empty string so the Trim call in UpdateConfiguration does not meet null
        /// unless a binding assigns null.
        /// </summary>
        private string _Username = "";
        public string Username
        {
            get { return _Username; }
            set
            {
                _Username = value;
                OnPropertyChanged("Username");
            }
        }

        private string _Password = "";
        public string Password
        {
            get { return _Password; }
            set
            {
                _Password = value;
                OnPropertyChanged("Password");
            }
        }

        #endregion

        /// <summary>
        /// Configuration is read only when a main window exists and both MantaSecurity.config.xml
        /// and Users.xml are present; otherwise every property keeps its default value.
        /// </summary>
        public MantaVM()
        {
            try
            {
                if (App.Current.MainWindow != null)
                    if (File.Exists(MantaSecurityConfigXml) && File.Exists("Users.xml"))
                        GetConfiguration();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #region Commands

        public ICommand Apply
        {
            // Each read returns a new command instance; the commands hold no state apart from this
            // view model.
            get { return new ApplyCommand(this); }
        }

        public ICommand SetWinLog
        {
            get { return new SetWinLogCommand(this); }
        }

        #endregion Commands

        /// <summary>
        /// Returns true after saving. Returns false after a validation failure or an I/O or XML
        /// error, either of which is shown to the user.
        /// </summary>
        public bool UpdateConfiguration()
        {
            try
            {
                // Blank or whitespace-only credentials block saving only in automated mode; the
                // other modes ignore them.
                if (IsAutomated)
                    if (Username.Trim() == "" || Password.Trim() == "")
                    {
                        MessageBox.Show("Please enter credentials.", "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                        return (false);
                    }
                
                XDocument doc = XDocument.Load(MantaSecurityConfigXml);
                // Throws, and is caught below, if the configuration or appSettings element is
                // missing; an entry without a key or value attribute also throws.
                var appSettings = from a in doc.Element("configuration").Element("appSettings").Elements("add") select a;
                string key = ""; string value = "";
                foreach (var settings in appSettings)
                {
                    key = settings.Attribute("key").Value;
                    value = settings.Attribute("value").Value;

                    // Only these four keys are changed; every other appSettings entry is saved
                    // unchanged.
                    if (key == "AuthenticationAssembly" || key == "AuthenticationClass" ||
                        key == "AutoLoginUserName" || key == "AutoLoginPassword")
                    {
                        // If no flag is set, the assembly and class keep their current values,
                        // while the credential keys are still cleared.
                        if (IsWindowService)
                        {
                            if (key == "AuthenticationAssembly")
                                settings.Attribute("value").Value = "WindowsServiceAuthenticationLibrary";
                            if (key == "AuthenticationClass")
                                settings.Attribute("value").Value = "WindowsServiceAuthenticationLibrary.WindowsServiceXmlAuthentication";

                        }
                        else if (IsPerApplication)
                        {
                            if (key == "AuthenticationAssembly")
                                settings.Attribute("value").Value = "XmlAuthenticationLibrary";
                            if (key == "AuthenticationClass")
                                settings.Attribute("value").Value = "XmlAuthenticationLibrary.SimpleXmlAuthentication";

                        }
                        else if (IsWindowAuth)
                        {
                            if (key == "AuthenticationAssembly")
                                settings.Attribute("value").Value = "WindowsAuthenticationLibrary";
                            if (key == "AuthenticationClass")
                                settings.Attribute("value").Value = "WindowsAuthenticationLibrary.WindowsAuthentication";

                        }
                        else if (IsAutomated)
                        {
                            if (key == "AuthenticationAssembly")
                                settings.Attribute("value").Value = "XmlAuthenticationLibrary";
                            if (key == "AuthenticationClass")
                                settings.Attribute("value").Value = "XmlAuthenticationLibrary.AutoSimpleXmlAuthentication";
                        }

                        // Credentials are written only in automated mode. For example, with
                        // IsWindowAuth set, AutoLoginUserName and AutoLoginPassword are saved as
                        // empty strings.
                        if (key == "AutoLoginUserName") settings.Attribute("value").Value = (IsAutomated ? Username : "");
                        else if (key == "AutoLoginPassword") settings.Attribute("value").Value = (IsAutomated ? Password : "");
                    }
                }
                // Overwrites the same file in place, after all entries have been updated in
                // memory.
                doc.Save(MantaSecurityConfigXml);

                return (true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return (false);
            }
        }

        /// <summary>
        /// Maps the stored authentication class back to one mode flag and loads the saved
        /// credentials; the assembly name has no effect on the flags.
        /// </summary>
        private void GetConfiguration()
        {
            try
            {
                XDocument doc = XDocument.Load(MantaSecurityConfigXml);
                var appSettings = from a in doc.Element("configuration").Element("appSettings").Elements("add") select a;
                string key = ""; string value = "";
                foreach (var settings in appSettings)
                {
                    key = settings.Attribute("key").Value;
                    value = settings.Attribute("value").Value;

                    if (key == "AuthenticationAssembly")
                        AuthenticationAssembly = value;
                    else if (key == "AuthenticationClass")
                    {
                        AuthenticationClass = value;
                        // Class names must match exactly, including case.
                        switch (value)
                        {
                            case "XmlAuthenticationLibrary.SimpleXmlAuthentication":
                                IsPerApplication = true; break;

                            case "WindowsServiceAuthenticationLibrary.WindowsServiceXmlAuthentication":
                                IsWindowService = true; break;

                            case "WindowsAuthenticationLibrary.WindowsAuthentication":
                                IsWindowAuth = true; break;

                            case "XmlAuthenticationLibrary.AutoSimpleXmlAuthentication":
                                IsAutomated = true; break;

                            default:
                                // An unrecognised class stops reading here, so later entries are
                                // skipped and IsAppEnable stays false.
                                MessageBox.Show("Please check the XML file.");
                                return;
                        }
                    }
                    else if (key == "AutoLoginUserName")
                    {
                        Username = value;
                    }
                    else if (key == "AutoLoginPassword")
                    {
                        Password = value;
                    }
                }
                // Enables the app if any mode flag was set during the loop.
                if (IsAutomated || IsWindowAuth || IsPerApplication || IsWindowService) IsAppEnable = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Adds the signed-in Windows account to Users.xml as an enabled, unlocked
        /// SystemAdministrator, unless a user with that name is already listed.
        /// </summary>
        public void SetWinLogon()
        {
            try
            {
                WindowsIdentity wi = WindowsIdentity.GetCurrent();
                string username = wi.Name.Substring(wi.Name.IndexOf("\\") + 1);

                XDocument doc = XDocument.Load("Users.xml");
                var users = from u in doc.Element("Users").Elements("User") select u;
                foreach (var user in users)
                {
                    // The match is exact and case-sensitive; a User element without a UserName
                    // attribute throws, and the catch block reports it.
                    if (user.Attribute("UserName").Value == username)
                    {
                        MessageBox.Show("User with this name already configured.", "Information", MessageBoxButton.OK, MessageBoxImage.Information);
                        return;
                    }
                }

                // FullName repeats the account name and PasswordHistory starts empty; no password
                // is stored for the new user.
                XElement xUser = new XElement("User");
                xUser.Add(new XAttribute("UserName", username));
                xUser.Add(new XAttribute("FullName", username));
                xUser.Add(new XAttribute("Enabled", "true"));
                xUser.Add(new XAttribute("Locked", "false"));
                xUser.Add(new XAttribute("Level", "SystemAdministrator"));
                
                XElement passHistory = new XElement("PasswordHistory");
                xUser.Add(passHistory);

                // Throws if the root element is not Users; the file is rewritten only after the
                // new element has been appended.
                doc.Element("Users").Add(xUser);
                doc.Save("Users.xml");
                MessageBox.Show("User configured.");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
