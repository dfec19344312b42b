/*
 * Immutable user record implementing IUserSettings, with private setters. The second constructor
 * copies an existing IUserSettings through the first one.
 */
using System;
using System.Collections.Generic;
using MyAssays.PlugIns.Interfaces.Security;

namespace SecurityManagementLibrary
{
    public class UserSettings : IUserSettings
    {
        public string UserName { get; private set; }

        public string FullName { get; private set; }

        public string Password { get; private set; }

        public bool IsEnabled { get; private set; }

        public bool IsLocked { get; private set; }

        public string Group { get; private set; }

        public UserLevel Level { get; private set; }

        public DateTime LastPasswordChange { get; private set; }

        public IEnumerable<string> PasswordHistory { get; private set; }

        public string LastLoginAttempt { get; private set; }

        /// <summary>
        /// If omitted, level is User, group is the empty string and lastLoginAttempt is null.
        /// </summary>
        public UserSettings(string userName, string fullName, string password, 
                            DateTime lastPasswordChange, IEnumerable<string> passwordHistory,
                            bool isEnabled, bool isLocked, UserLevel level = UserLevel.User, 
                            string userGroup = "", string lastLoginAttempt = null)
        {
            UserName = userName;
            FullName = fullName;
            Password = password;
            LastPasswordChange = lastPasswordChange;
            // The history is copied into a new list, and a null history becomes an empty one. A
            // lazily evaluated sequence is enumerated here, once, and later changes to the
            // caller's collection do not show.
            PasswordHistory = new List<string>(passwordHistory ?? new string[0]);
            IsEnabled = isEnabled;
            IsLocked = isLocked;
            Level = level;
            Group = userGroup;
            LastLoginAttempt = lastLoginAttempt;
        }

        /// <summary>
        /// Copies every field, including the password and a fresh copy of the history. original
        /// must be non-null because it is dereferenced at once.
        /// </summary>
        public UserSettings(IUserSettings original)
            : this(original.UserName, original.FullName, original.Password,
                    original.LastPasswordChange, original.PasswordHistory,
                    original.IsEnabled, original.IsLocked, original.Level, 
                    original.Group, original.LastLoginAttempt)
        {
        }
    }
}
