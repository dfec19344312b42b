/*
 * Holds one user's account record as a data contract that implements IUserSettings: identity,
 * password, enabled and locked flags, group, level, last password change, password history and
 * last login attempt. Instances are either built empty and filled through setters, or copied from
 * any IUserSettings through the copy constructor. The copy snapshots the password history into an
 * array, while the other members are assigned directly from the source.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using MyAssays.PlugIns.Interfaces.Security;

namespace Common.WebServiceTypes
{
    [DataContract]
    public class UserSettings : IUserSettings
    {
        private string _userName;
        private string _fullName;
        private string _password;
        private bool _isEnabled;
        private bool _isLocked;
        private string _group;
        private UserLevel _level;
        private System.DateTime _lastPasswordChange;
        private IEnumerable<string> _passwordHistory;
        private string _lastLoginAttempt;

        /// <summary>
        /// Leaves every field at its default: null strings and history, false flags, default level
        /// and DateTime.MinValue for the password change time.
        /// </summary>
        public UserSettings() { }
        /// <summary>
        /// A null original throws on the first member read, because nothing is checked before it is
        /// used.
        /// </summary>
        public UserSettings(IUserSettings original)
        {
            UserName = original.UserName;
            FullName = original.FullName;
            Password = original.Password;
            IsEnabled = original.IsEnabled;
            IsLocked = original.IsLocked;
            Group = original.Group;
            Level = original.Level;
            LastPasswordChange = original.LastPasswordChange;
            // Materializing with ToArray detaches the copy from the source sequence, so later
            // changes to a lazy or mutable source do not show here. A null history stays null
            // instead of becoming empty.
            PasswordHistory = original.PasswordHistory == null 
                ? null : original.PasswordHistory.ToArray();
            LastLoginAttempt = original.LastLoginAttempt;
        }

        #region IUserSettings Members

        [DataMember]
        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }

        [DataMember]
        public string FullName
        {
            get { return _fullName; }
            set { _fullName = value; }
        }

        [DataMember]
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        [DataMember]
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { _isEnabled = value; }
        }

        [DataMember]
        public bool IsLocked
        {
            get { return _isLocked; }
            set { _isLocked = value; }
        }

        [DataMember]
        public string Group
        {
            get { return _group; }
            set { _group = value; }
        }

        [DataMember]
        public UserLevel Level
        {
            get { return _level; }
            set { _level = value; }
        }

        [DataMember]
        public System.DateTime LastPasswordChange
        {
            get { return _lastPasswordChange; }
            set { _lastPasswordChange = value; }
        }
        
        /// <summary>
        /// The setter stores whatever sequence is given, including lazy queries, without copying
        /// it.
        /// </summary>
        [DataMember]
        public IEnumerable<string> PasswordHistory
        {
            get { return _passwordHistory; }
            set { _passwordHistory = value; }
        }

        [DataMember]
        public string LastLoginAttempt
        {
            get { return _lastLoginAttempt; }
            // Only this class can assign the value, as the copy constructor does. Outside callers
            // can read it but not set it.
            private set { _lastLoginAttempt = value; }
        }
        #endregion
    }
}
