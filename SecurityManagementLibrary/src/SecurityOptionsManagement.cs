/*
 * Reads and writes seven security options in the appSettings of a Configuration held from
 * construction. GetOptions parses the keys one at a time and records the key in progress, so
 * errors can name the failing setting. SaveOptions adds or overwrites every key and then saves the
 * configuration. Numbers are written and parsed with the invariant culture, so a saved file reads
 * back the same under any locale.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using MyAssays.PlugIns.Interfaces.Security;

namespace SecurityManagementLibrary
{
    public class SecurityOptionsManagement : ISecurityOptionsManagement
    {
        /// <summary>
        /// GetOptions and SaveOptions share these key names, so renaming one changes the stored
        /// file format and hides values saved earlier.
        /// </summary>
        private const string FailedLoginCountKey = "FailedLoginAttemptsCount";
        private const string PasswordAgingKey = "PasswordAging";
        private const string PasswordHistoryCountKey = "PasswordHistoryCount";
        private const string PasswordMinLengthKey = "PasswordMinLength";
        private const string SessionDurationKey = "SessionDuration";
        private const string EncryptPasswordKey = "EncryptPassword";
        private const string EncryptionKeyKey = "EncryptionKey";

        /// <summary>
        /// The Configuration is kept by reference; SaveOptions writes back to whatever file it was
        /// opened from.
        /// </summary>
        private readonly Configuration _settings;

        public SecurityOptionsManagement(Configuration settings)
        {
            if (settings == null) throw new ArgumentNullException("settings");

            _settings = settings;
        }

        public ISecurityOptions GetOptions()
        {
            int failedLoginCount, passwordAging, passwordHistoryCount, passwordMinLength, sessionDuration;
            bool encryptPassword;
            string encryptionKey;          

            // currentKey is updated before each read so that the catch blocks can report which
            // setting failed.
            string currentKey = "";
            try
            {
                AppSettingsSection appSettings = _settings.AppSettings;

                currentKey = FailedLoginCountKey;
                // A missing key yields a null element, and reading .Value then throws
                // NullReferenceException, which is reported below as "not present".
                failedLoginCount = Int32.Parse(appSettings.Settings[FailedLoginCountKey].Value,
                                                CultureInfo.InvariantCulture);
                currentKey = PasswordAgingKey;
                passwordAging = Int32.Parse(appSettings.Settings[PasswordAgingKey].Value,
                                                CultureInfo.InvariantCulture);
                currentKey = PasswordHistoryCountKey;
                passwordHistoryCount = Int32.Parse(appSettings.Settings[PasswordHistoryCountKey].Value,
                                                CultureInfo.InvariantCulture);
                currentKey = PasswordMinLengthKey;
                passwordMinLength = Int32.Parse(appSettings.Settings[PasswordMinLengthKey].Value,
                                                CultureInfo.InvariantCulture);
                currentKey = SessionDurationKey;
                sessionDuration = Int32.Parse(appSettings.Settings[SessionDurationKey].Value,
                                                CultureInfo.InvariantCulture);
                currentKey = EncryptPasswordKey;
                // Boolean.Parse accepts "true" or "false" in any letter case and throws
                // FormatException for anything else.
                encryptPassword = Boolean.Parse(appSettings.Settings[EncryptPasswordKey].Value);
                currentKey = EncryptionKeyKey;
                // The key is read as a raw string without parsing, so an empty value is accepted.
                encryptionKey = appSettings.Settings[EncryptionKeyKey].Value;
                
            }
            catch (NullReferenceException ex)
            {
                throw new SecurityManagerException(currentKey + " setting was not present in the app configuration", ex);
            }
            catch (FormatException ex)
            {
                throw new SecurityManagerException(currentKey + " value has unexpected format", ex);
            }
            catch (Exception ex)
            {
                // Any other exception, such as OverflowException for a number outside the Int32
                // range, is written to debug output and rethrown unchanged.
                Debug.WriteLine(ex.Message);
                throw;
            }

            return new SecurityOptions(failedLoginCount,
                                       passwordAging,
                                       passwordHistoryCount,
                                       passwordMinLength, 
                                       sessionDuration, 
                                       encryptPassword, 
                                       encryptionKey);
        }

        public void SaveOptions(ISecurityOptions securityOptions)
        {
            if (securityOptions == null) throw new ArgumentNullException("securityOptions");

            try
            {
                KeyValueConfigurationCollection settings = _settings.AppSettings.Settings;

                AddOrUpdateSetting(settings, FailedLoginCountKey,
                    securityOptions.FailedLoginAttemptsCount.ToString(CultureInfo.InvariantCulture));
                AddOrUpdateSetting(settings, PasswordAgingKey,
                    securityOptions.PasswordAging.ToString(CultureInfo.InvariantCulture));
                AddOrUpdateSetting(settings, PasswordHistoryCountKey,
                    securityOptions.PasswordHistoryCount.ToString(CultureInfo.InvariantCulture));
                AddOrUpdateSetting(settings, PasswordMinLengthKey,
                    securityOptions.PasswordMinLength.ToString(CultureInfo.InvariantCulture));
                AddOrUpdateSetting(settings, SessionDurationKey,
                    securityOptions.SessionDuration.ToString(CultureInfo.InvariantCulture));
                AddOrUpdateSetting(settings, EncryptPasswordKey,
                    securityOptions.EncryptPassword.ToString().ToLowerInvariant());
                AddOrUpdateSetting(settings, EncryptionKeyKey, securityOptions.EncryptionKey);

                // Nothing reaches the file until Save. If an earlier step throws, the in-memory
                // settings may already be partly changed but are not saved.
                _settings.Save();
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// An existing element is updated in place, so a key is never added twice; Add is used only
        /// when the key is absent.
        /// </summary>
        private void AddOrUpdateSetting(KeyValueConfigurationCollection settings, string key, string value)
        {
            KeyValueConfigurationElement element = settings[key];
            if (element == null)
            {
                settings.Add(key, value);
            }
            else
            {
                element.Value = value;
            }
        }
    }
}
