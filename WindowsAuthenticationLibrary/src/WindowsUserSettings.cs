using System;
using System.Collections.Generic;

using MyAssays.PlugIns.Interfaces.Security;

namespace WindowsAuthenticationLibrary
{
    /// <summary>
    /// Manages information about a user.
    /// </summary>
    public class WindowsUserSettings : IUserSettings
    {
        /// <summary>
        /// Gets and sets the user's name (i.e. the user ID).
        /// </summary>
        public string UserName { get; private set; }
        /// <summary>
        /// Gets and sets the user's full name.
        /// </summary>
        public string FullName { get; private set; }
        /// <summary>
        /// Gets and sets the user's password.
        /// </summary>
        public string Password { get; private set; }
        /// <summary>
        /// Gets and sets whether or not the user's account is active.
        /// </summary>
        public bool IsEnabled { get; private set; }
        /// <summary>
        /// Gets and sets whether or not the user's account is locked.
        /// </summary>
        public bool IsLocked { get; private set; }
        /// <summary>
        /// Gets and sets the user's group name.
        /// </summary>
        public string Group { get; private set; }
        /// <summary>
        /// Gets and sets the user's security level.
        /// </summary>
        public UserLevel Level { get; private set; }
        /// <summary>
        /// Gets and sets the time that the user's password was last changed.
        /// </summary>
        public DateTime LastPasswordChange { get; private set; }
        /// <summary>
        /// Gets the user's password history list.
        /// </summary>
        public IEnumerable<string> PasswordHistory { get; private set; }
        /// <summary>
        /// Gets and sets the user's last login time (i.e. the last time this
        /// user tried to log on) as a serialized string.
        /// </summary>
        public string LastLoginAttempt { get; private set; }

        /// <summary>
        /// Constructs the user object with the given parameters.
        /// </summary>
        /// <param name="userName">The user's name (i.e. the user ID).</param>
        /// <param name="fullName">The user's full name.</param>
        /// <param name="isEnabled">true if the user's account will be active, false otherwise.</param>
        /// <param name="isLocked">true if the user's account will be locked so no one can log on as this user, false otherwise.</param>
        /// <param name="level">The user's security level.</param>
        /// <param name="userGroup">The name of the group to which this user belongs.</param>
        /// <param name="lastLoginAttempt">The time of last login attempt.</param>
        public WindowsUserSettings(string userName, string fullName, bool isEnabled, bool isLocked, UserLevel level = UserLevel.User, string userGroup = "", string lastLoginAttempt = null)
        {
            UserName = userName;
            FullName = fullName;
            // The password is always empty: the setter is private and only this line assigns it,
            // so this object never holds a password.
            Password = "";
            IsEnabled = isEnabled;
            IsLocked = isLocked;
            // Level falls back to UserLevel.User when the caller gives none.
            Level = level;
            // Group is the empty string rather than null when no group is passed, though a caller
            // can still pass null explicitly.
            Group = userGroup;
            // LastLoginAttempt stays null when no attempt is passed, so readers must allow for
            // null; the string is stored as given and never parsed as a time.
            LastLoginAttempt = lastLoginAttempt;
        }
    }
}
