/*
 * Immutable holder of seven security option values exposed through ISecurityOptions; the private
 * setters fix every value at construction.
 */
using MyAssays.PlugIns.Interfaces.Security;

namespace SecurityManagementLibrary
{
    public class SecurityOptions : ISecurityOptions
    {
        public int FailedLoginAttemptsCount { get; private set; }

        public int PasswordAging { get; private set; }

        public int PasswordHistoryCount { get; private set; }

        public int PasswordMinLength { get; private set; }

        public bool EncryptPassword { get; private set; }

        public string EncryptionKey { get; private set; }

        public int SessionDuration { get; private set; }

        /// <summary>
        /// The parameter order differs from the property order: sessionDuration comes before
        /// encryptPassword and encryptionKey. Callers must match positions, since the types alone
        /// do not catch a swap between the int parameters.
        /// </summary>
        public SecurityOptions(int failedLoginCount, int passwordAging, int passwordHistoryCount,
                               int passwordMinLength, int sessionDuration, bool encryptPassword,
                               string encryptionKey)
        {
            SessionDuration = sessionDuration;
            EncryptPassword = encryptPassword;
            EncryptionKey = encryptionKey;
            PasswordMinLength = passwordMinLength;
            PasswordHistoryCount = passwordHistoryCount;
            PasswordAging = passwordAging;
            FailedLoginAttemptsCount = failedLoginCount;
        }
    }
}
