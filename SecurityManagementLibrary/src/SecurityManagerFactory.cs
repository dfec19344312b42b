/*
 * Builds a SecurityManager from application configuration. The simple overloads choose a
 * Configuration, either the running executable's own config or a named file. A private Create
 * reads the appSettings keys into plug-in addresses, config paths and log settings, and turns any
 * failure into a SecurityManagerException. The public full Create then instantiates each plug-in
 * through PlugInFactory and initialises it, resolving relative paths against one config folder. It
 * creates the login log and audit trail first, then authentication, then authorisation, and hands
 * all of them to the SecurityManager constructor.
 */
using System;
using System.Configuration;
using System.IO;
using MyAssays.PlugIns;
using MyAssays.PlugIns.Interfaces.Security;

namespace SecurityManagementLibrary
{
    public static class SecurityManagerFactory
    {
        #region Simple overloads

        /// <summary>
        /// A null folder means the folder later comes from the ConfigFileFolder app setting.
        /// </summary>
        public static SecurityManager Create()
        {
            return Create(null);
        }

        /// <summary>
        /// Opens the running executable's own config. A null folder falls back to the
        /// ConfigFileFolder setting; an empty string is kept and later becomes the current
        /// directory.
        /// </summary>
        public static SecurityManager Create(string configFileFolder)
        {
            return Create(
                ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None),
                configFileFolder);
        }

        public static SecurityManager Create(string configFileName, string configFileFolder)
        {
            string path;
            // With no folder the file name is resolved against the current directory. Otherwise it
            // is combined with the folder, and Path.Combine returns the file name unchanged when
            // that name is already rooted.
            if (string.IsNullOrEmpty(configFileFolder))
            {
                path = Path.GetFullPath(configFileName);
            }
            else
            {
                path = Path.Combine(configFileFolder, configFileName);
            }

            // The mapped file is opened as if it were an exe config, so its appSettings section is
            // read the same way as in the overload above.
            ExeConfigurationFileMap map = new ExeConfigurationFileMap { ExeConfigFilename = path };
            Configuration config = ConfigurationManager.OpenMappedExeConfiguration(
                map, 
                ConfigurationUserLevel.None);

            // Passing the non-empty folder on makes it override any ConfigFileFolder value inside
            // the file.
            return Create(config, configFileFolder);
        }

        #endregion Simple overloads


        #region Full creators

        /// <summary>
        /// A missing key throws NullReferenceException naming the key. An empty value is returned
        /// as is. Inside the private Create this exception is caught and rewrapped as "Invalid
        /// settings file (No value specified for X)".
        /// </summary>
        private static string GetSettingValue(this AppSettingsSection appSettings, string name)
        {
            KeyValueConfigurationElement pair = appSettings.Settings[name];
            if (pair == null)
            {
                throw new NullReferenceException(String.Format("No value specified for {0}", name));
            }
            
            return pair.Value;
        }

        private static SecurityManager Create(Configuration configuration, string configFileFolder)
        {
            if (configuration == null) throw new ArgumentNullException("configuration");

            ModuleAddress authenticationAddress;
            string authenticationConfig;

            string autoLoginUserName = null;
            string autoLoginPassword = null;

            ModuleAddress authorisationAddress;
            string authorisationGroupsConfig;
            string authorisationDefinitionsConfig;

            ISecurityOptionsManagement securityOptionsManagement;

            ModuleAddress loginLogAddress;
            string loginLogXmlFilePath;
            LogFileInitFrequency loginLogFileInitFrequency;

            ModuleAddress auditTrailAddress;
            string auditTrailXmlFilePath;
            LogFileInitFrequency auditTrailFileInitFrequency;

            string globalConfigFolder;

            try
            {
                // The constructor only stores the configuration, so option values are neither read
                // nor validated here; their errors surface later from GetOptions.
                securityOptionsManagement = new SecurityOptionsManagement(configuration);

                AppSettingsSection appSettings = configuration.AppSettings;

                authenticationAddress = new ModuleAddress(
                    appSettings.GetSettingValue("AuthenticationAssembly"),
                    appSettings.GetSettingValue("AuthenticationClass"));
                authenticationConfig = appSettings.GetSettingValue("AuthenticationConfig");

                // The auto-login keys are optional and stay null when absent, unlike the required
                // keys read through GetSettingValue.
                if (appSettings.Settings["AutoLoginUserName"] != null)
                    autoLoginUserName = appSettings.Settings["AutoLoginUserName"].Value;

                if (appSettings.Settings["AutoLoginPassword"] != null)
                    autoLoginPassword = appSettings.Settings["AutoLoginPassword"].Value;

                authorisationAddress = new ModuleAddress(
                    appSettings.GetSettingValue("AuthorisationAssembly"),
                    appSettings.GetSettingValue("AuthorisationClass"));
                authorisationGroupsConfig = appSettings.GetSettingValue("AuthorisationGroupsConfig");
                authorisationDefinitionsConfig = appSettings.GetSettingValue("AuthorisationDefinitionsConfig");

                loginLogAddress = new ModuleAddress(
                    appSettings.GetSettingValue("LogInLogAssembly"),
                    appSettings.GetSettingValue("LogInLogClass"));
                loginLogXmlFilePath = appSettings.GetSettingValue("LogInLogXmlFilePath");
                // Enum.Parse matches member names case-sensitively, or numeric strings; an unknown
                // name throws ArgumentException, which the catch below rewraps.
                loginLogFileInitFrequency = (LogFileInitFrequency)Enum.Parse(
                    typeof(LogFileInitFrequency),
                    appSettings.GetSettingValue("LoginLogFileInitFrequency"));

                auditTrailAddress = new ModuleAddress(
                    appSettings.GetSettingValue("AuditTrailAssembly"),
                    appSettings.GetSettingValue("AuditTrailClass"));
                auditTrailXmlFilePath = appSettings.GetSettingValue("AuditTrailXmlFilePath");
                auditTrailFileInitFrequency = (LogFileInitFrequency)Enum.Parse(
                    typeof(LogFileInitFrequency),
                    appSettings.GetSettingValue("AuditTrailFileInitFrequency"));

                // A non-null folder argument wins, and ConfigFileFolder is required only when the
                // argument is null.
                globalConfigFolder = configFileFolder ?? appSettings.GetSettingValue("ConfigFileFolder");
            }
            catch (Exception ex)
            {
                // Every failure, including missing keys and bad enum names, is reduced to this one
                // exception type. Only the original message is kept; the inner exception is not
                // attached.
                throw new SecurityManagerException(String.Format("Invalid settings file ({0})", ex.Message));
            }

            return Create(
                authenticationAddress,
                authenticationConfig,
                autoLoginUserName,
                autoLoginPassword,
                securityOptionsManagement,
                authorisationAddress,
                authorisationGroupsConfig,
                authorisationDefinitionsConfig,
                loginLogAddress,
                loginLogXmlFilePath,
                loginLogFileInitFrequency,
                auditTrailAddress,
                auditTrailXmlFilePath,
                auditTrailFileInitFrequency,
                globalConfigFolder);
        }

        /// <summary>
        /// The login log and audit trail are optional: a null address skips that plug-in and null
        /// is passed to SecurityManager. Authentication, authorisation and the options manager are
        /// always required.
        /// </summary>
        public static SecurityManager Create(ModuleAddress authenticationAddress, string authenticationConfig, 
                        string autoUserName, string autoPassword,
                        ISecurityOptionsManagement securityOptionsManagement,
                        ModuleAddress authorisationAddress, string authorisationGroupsConfig, string authorisationDefinitionsConfig,
                        ModuleAddress? loginLogAddress = null, string loginLogFilePath = null,
                        LogFileInitFrequency loginLogFileInitFrequency = default(LogFileInitFrequency),
                        ModuleAddress? auditTrailAddress = null, string auditTrailFilePath = null,
                        LogFileInitFrequency auditTrailFileInitFrequency = default(LogFileInitFrequency), string configFolder = null)
        {
            // Normalises the folder used by everything below. For example, a blank value gives the
            // current directory, and "cfg" with current directory C:\app gives C:\app\cfg.
            configFolder = string.IsNullOrWhiteSpace(configFolder) ?
                                   Directory.GetCurrentDirectory() : Path.GetFullPath(configFolder);

            // Create log in log
            ILogInLog loginLog = null;
            // The log file path is passed unresolved together with the folder, leaving the
            // combination to the plug-in, unlike the authentication and authorisation configs.
            if (loginLogAddress != null)
            {
                loginLog = PlugInFactory.CreatePlugIn<ILogInLog>(
                    loginLogAddress.Value.AssemblyName,
                    loginLogAddress.Value.ClassName);
                loginLog.Initialise(configFolder, loginLogFilePath, loginLogFileInitFrequency);
            }

            // Create audit trail
            IAuditTrail auditTrail = null;
            if (auditTrailAddress != null)
            {
                auditTrail = PlugInFactory.CreatePlugIn<IAuditTrail>(
                    auditTrailAddress.Value.AssemblyName,
                    auditTrailAddress.Value.ClassName);
                auditTrail.Initialise(configFolder, auditTrailFilePath, auditTrailFileInitFrequency);
            }

            // Create & initialise authentication
            if (securityOptionsManagement is null)
            {
                throw new ArgumentNullException(nameof(securityOptionsManagement));
            }

            IAuthentication authentication = PlugInFactory.CreatePlugIn<IAuthentication>(
                authenticationAddress.AssemblyName,
                authenticationAddress.ClassName);
            // Relative authentication config paths are resolved against the normalised folder by
            // GetCompletePath.
            authentication.Initialise(GetCompletePath(authenticationConfig, configFolder));
            // Only plug-ins implementing IDefaultCredentialsContainer receive the auto-login
            // credentials, which may be null when the settings were absent.
            if (authentication is IDefaultCredentialsContainer)
            {
                (authentication as IDefaultCredentialsContainer).Initialise(autoUserName, autoPassword);
            }

            // See if authentication supports password management
            IUserManagement userManagement = authentication as IUserManagement;

            // Create & initialise authorisation
            IAuthorisation authorisation = PlugInFactory.CreatePlugIn<IAuthorisation>(
                authorisationAddress.AssemblyName,
                authorisationAddress.ClassName);
            // Both authorisation configs are resolved against the same folder as the
            // authentication config.
            authorisation.Initialise(
                GetCompletePath(authorisationGroupsConfig, configFolder),
                GetCompletePath(authorisationDefinitionsConfig, configFolder));

            // userManagement is null when the authentication plug-in does not implement
            // IUserManagement.
            return new SecurityManager(authentication, userManagement,
                                       securityOptionsManagement,
                                       authorisation, loginLog, auditTrail, configFolder);
        }

        /// <summary>
        /// Non-empty relative paths are combined with the folder; rooted or empty paths come back
        /// unchanged. For example, "groups.xml" with C:\app\cfg gives C:\app\cfg\groups.xml, and
        /// D:\x.xml stays D:\x.xml.
        /// </summary>
        private static string GetCompletePath(string originalPath, string configFolder)
        {
            string completePath = originalPath;
            if (!string.IsNullOrEmpty(originalPath) &&
                !Path.IsPathRooted(originalPath) &&
                !string.IsNullOrEmpty(configFolder))
            {
                completePath = Path.Combine(configFolder, originalPath);
            }

            return completePath;
        }

        #endregion Full creators
    }
}
