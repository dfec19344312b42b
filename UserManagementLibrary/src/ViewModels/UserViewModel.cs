/*
 * Holds the editable state of one user account, raises a change notification from each setter that
 * actually changes its value, and reports data-annotation validation messages through
 * IDataErrorInfo. The first constructor prepares a blank user: it loads the authorisation groups
 * from the IAuthorisation service with a "None" entry at index 0, selects that index and builds
 * the level list according to whether the editor is a system administrator. The second constructor
 * chains to the first and then copies an existing IUserSettings over those defaults. Choosing a
 * group by index fetches its details and rebuilds AuthorisationGroup. The indexer produces
 * per-property messages, and Error asks it for UserName, FullName and then Password.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using GalaSoft.MvvmLight;
using MyAssays.PlugIns.Interfaces.Security;
using UserManagementLibrary.Helpers;

namespace UserManagementLibrary.ViewModels
{
    public class UserViewModel : ViewModelBase, IUserSettings, IDataErrorInfo
    {
        /// <summary>
        /// Created once and reused for every property check; the indexer sets MemberName before
        /// each validation call.
        /// </summary>
        private readonly ValidationContext _validationContext;

        /// <summary>
        /// The second constructor always passes an empty sequence here.
        /// </summary>
        internal readonly IEnumerable<string> UsedNames;
        internal readonly ISecurityOptions SecurityOptions;
        /// <summary>
        /// When false, Password is neither copied from existing settings nor validated.
        /// </summary>
        private readonly bool _passwordManagement;

        private readonly IAuthorisation _groupManagement;

        private string _userName = "";
        /// <summary>
        /// The pattern allows only letters, digits, hyphens and spaces, so "Lab User-1" passes and
        /// "user_1" fails.
        /// </summary>
        [CustomValidation(typeof(CustomValidation), "CheckUserNameUniqueness")]
        [Required(ErrorMessage = "User Name is required.")]
        [RegularExpression("^[a-zA-Z0-9\\- ]+$",
        ErrorMessage = "User name can only contain alphanumeric characters, spaces and dashes. Any other characters are not permitted.")]
        public string UserName
        {
            get { return _userName; }
            set
            {
                if (_userName == value) return;
                _userName = value;
                RaisePropertyChanged("UserName");
            }
        }

        private string _fullName = "";
        [Required(ErrorMessage = "Full Name is required.")]
        [RegularExpression("^[a-zA-Z0-9\\- ]+$",
         ErrorMessage = "User`s full name can only contain alphanumeric characters, spaces and dashes. Any other characters are not permitted.")]
        public string FullName
        {
            get { return _fullName; }
            set
            {
                if (_fullName == value) return;
                _fullName = value;
                RaisePropertyChanged("FullName");
            }
        }

        private string _password = "";
        /// <summary>
        /// These attributes are evaluated only when password management is on, because the indexer
        /// returns null for Password otherwise.
        /// </summary>
        [CustomValidation(typeof(CustomValidation), "CheckPasswordStrength")]
        [CustomValidation(typeof(CustomValidation), "CheckPasswordUniqueness")]
        [Required(ErrorMessage = "Password is required.")]
        public string Password
        {
            get { return _password; }
            set
            {
                if (_password == value) return;
                _password = value;
                RaisePropertyChanged("Password");
            }
        }

        private bool _isEditorSystemAdministrator;
        private bool _isLocked;
        public bool IsLocked
        {
            get
            {
                return _isLocked;
            }
            set
            {
                if (_isLocked == value) return;
                _isLocked = value;
                RaisePropertyChanged("IsLocked");
            }
        }

        private bool _isEnabled;
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                if (_isEnabled == value) return;
                _isEnabled = value;
                RaisePropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// Filled once by InitialiseGroups; list positions are the indexes used by SelectedGroupId.
        /// </summary>
        private readonly List<AuthorisationGroupTitle> _groups = new List<AuthorisationGroupTitle>();
        public IEnumerable<AuthorisationGroupTitle> Groups
        {
            get
            {
                return _groups;
            }
        }

        
        /// <summary>
        /// An index into Groups rather than a group Id; -1 means nothing selected yet.
        /// </summary>
        private int _selectedGroupId = -1;
        public int SelectedGroupId
        {
            get
            {
                return _selectedGroupId;
            }
            set
            {
                if (_selectedGroupId == value) return;
                _selectedGroupId = value;
                // An out-of-range index is still stored and announced, but Group and
                // AuthorisationGroup keep their previous values.
                if (value > -1 && value < _groups.Count)
                {
                    var g = _groups[value];
                    var detailedGroup = _groupManagement.GetAuthorisationGroupDetails(g.Id);
                    // With no details from the service, a template group is built and given the
                    // title's name and description, and Group becomes the literal "None".
                    if (detailedGroup == null)
                    {
                        Group = "None";
                        AuthorisationGroup = new GroupViewModel(_groupManagement.BuildGroupTemplate());
                        AuthorisationGroup.Name = g.Name;
                        AuthorisationGroup.Description = g.Description;
                    }
                    else
                    {
                        // Group holds the group's Id string, not its index.
                        Group = g.Id;
                        AuthorisationGroup = new GroupViewModel(detailedGroup);
                    }
                }
                RaisePropertyChanged("SelectedGroupId");
            }
        }

        private string _group = "";
        public string Group
        {
            get
            {
                return _group;
            }
            set
            {
                if (_group == value) return;
                _group = value;
                RaisePropertyChanged("Group");
            }
        }

        private GroupViewModel _authorisationGroup;
        public GroupViewModel AuthorisationGroup
        {
            get
            {
                return _authorisationGroup;
            }
            private set
            {
                if (_authorisationGroup == value) return;
                _authorisationGroup = value;
                RaisePropertyChanged("AuthorisationGroup");
            }
        }

        /// <summary>
        /// Replaced in the constructor, so this initial empty collection is never used.
        /// </summary>
        private readonly ObservableCollection<UserLevel> _availableLevels = new ObservableCollection<UserLevel>();
        public IEnumerable<UserLevel> AvailableLevels
        {
            get
            {
                return _availableLevels;
            }
        }

        public int SelectedLevelIndex
        {
            // Returns -1 when Level is not in the available list.
            get { return _availableLevels.IndexOf(Level); }
            set
            {
                // Out-of-range indexes are ignored and Level keeps its value.
                if (value > -1 && value < _availableLevels.Count)
                {
                    Level = _availableLevels[value];
                }
            }
        }

        private UserLevel _level = UserLevel.User;
        public UserLevel Level
        {
            get
            {
                return _level;
            }
            set
            {
                if (_level == value)
                {
                    return;
                }
                _level = value;
                RaisePropertyChanged("Level");
                // SelectedLevelIndex is derived from Level, so its bindings must be told too.
                RaisePropertyChanged("SelectedLevelIndex");
            }
        }

        /// <summary>
        /// Becomes false only when a non-system-administrator opens an existing system
        /// administrator.
        /// </summary>
        private bool _isLevelEnabled = true;
        public bool IsLevelEnabled
        {
            get
            {
                return _isLevelEnabled;
            }
            private set
            {
                if (_isLevelEnabled == value) return;
                _isLevelEnabled = value;
                RaisePropertyChanged("IsLevelEnabled");
            }
        }

        public DateTime LastPasswordChange
        {
            get;
            private set;
        }

        public IEnumerable<string> PasswordHistory
        {
            get;
            private set;
        }

        public string LastLoginAttempt
        {
            get;
            private set;
        }

        public bool LastLoginAttemptSuccessful
        {
            get;
            private set;
        }

        public bool PasswordManagement
        {
            get
            {
                return _passwordManagement;
            }
        }

        public UserViewModel(ISecurityOptions securityOptions, bool passwordManagement, IEnumerable<string> usedNames, IAuthorisation groupManagement, bool isEditorSystemAdministrator)
        {
            _groupManagement = groupManagement;
            SecurityOptions = securityOptions;
            _passwordManagement = passwordManagement;
            _isEditorSystemAdministrator = isEditorSystemAdministrator;
            UsedNames = usedNames;
            // The context wraps this instance; services and items are not supplied.
            _validationContext = new ValidationContext(this, null, null);
            // Reassigning the readonly field is allowed here; SystemAdministrator is offered only
            // to a system-administrator editor.
            _availableLevels = new ObservableCollection<UserLevel>() {UserLevel.User, UserLevel.UserAdministrator};
            if (isEditorSystemAdministrator)
            {
                _availableLevels.Add(UserLevel.SystemAdministrator);
            }
            
            // Groups must be loaded first: with an empty list, index 0 would be out of range and
            // no AuthorisationGroup would be built.
            InitialiseGroups();
            // The field starts at -1, so assigning 0 gets past the equality guard and builds the
            // view model for the "None" entry.
            SelectedGroupId = 0;
            IsEnabled = true;
            PasswordHistory = Enumerable.Empty<string>();//empty list
            LastPasswordChange = DateTime.UtcNow;
            LastLoginAttempt = null;
            LastLoginAttemptSuccessful = false;
        }

        private void InitialiseGroups()
        {
            // Both branches leave "None" first, so a service returning [A, B] gives [None, A, B]
            // and an empty one gives [None].
            _groups.AddRange(_groupManagement.GetAvailableAuthorisationGroups());
            var noneGroup = new AuthorisationGroupTitle("None", "None", "User cannot perform any restricted operation");
            if (_groups.Any())
            {
                _groups.Insert(0, noneGroup);
            }
            else
            {
                _groups.Add(noneGroup);
            }
        }

        /// <summary>
        /// Uses an empty name list, then overwrites the defaults set by the chained constructor.
        /// </summary>
        public UserViewModel(ISecurityOptions securityOptions, bool passwordManagement, IUserSettings userSettings, IAuthorisation groupManagement, bool isEditorSystemAdministrator)
            : this(securityOptions, passwordManagement, Enumerable.Empty<string>(), groupManagement, isEditorSystemAdministrator)
        {
            UserName = userSettings.UserName;
            FullName = userSettings.FullName;
            IsLocked = userSettings.IsLocked;
            IsEnabled = userSettings.IsEnabled;
            // If no group Id matches, 0 is returned; that equals the index the chained constructor
            // already chose, so the setter returns early and the "None" view model stays.
            SelectedGroupId = GetSelectedGroupIdOrDefault(userSettings);
            // The editor's list lacks SystemAdministrator, so it is appended to let
            // SelectedLevelIndex find the level, and the choice is locked.
            if (userSettings.Level == UserLevel.SystemAdministrator && !isEditorSystemAdministrator)
            {
                IsLevelEnabled = false;
                _availableLevels.Add(UserLevel.SystemAdministrator);
            }
            // Set after the list is adjusted so that SelectedLevelIndex resolves to a valid index.
            Level = userSettings.Level;
            if (passwordManagement)
            {
                Password = userSettings.Password;
                // Keeps at most PasswordHistoryCount - 1 entries; a count of 5 copies the first 4,
                // and a count of 1 or less gives an empty list.
                PasswordHistory = new List<string>(userSettings.PasswordHistory.Take(securityOptions.PasswordHistoryCount - 1));
                LastPasswordChange = userSettings.LastPasswordChange;
            }
            // Copied whether or not password management is on; LastLoginAttemptSuccessful is not
            // copied and stays false.
            LastLoginAttempt = userSettings.LastLoginAttempt;
        }

        private int GetSelectedGroupIdOrDefault(IUserSettings userSettings)
        {
            // SingleOrDefault throws if two groups share the Id.
            var groupProfile = _groups.SingleOrDefault(g => g.Id == userSettings.Group);
            return groupProfile != null ? _groups.IndexOf(groupProfile) : 0;
        }

        public string this[string columnName]
        {
            get
            {
                // Reflection lookup by name; an unknown name yields no message instead of an
                // error.
                var property = GetType().GetProperty(columnName);
                if (property == null) return null;
                if (!_passwordManagement && columnName == "Password") return null;

                var errors = new List<ValidationResult>();
                _validationContext.MemberName = columnName;
                // Every validation attribute on the property runs, but only the first resulting
                // message is returned.
                Validator.TryValidateProperty(property.GetValue(this, null),
                _validationContext, errors);

                return errors.Any() ? errors.First().ErrorMessage : null;
            }
        }

        public string Error
        {
            get
            {
                // Returns the first failing message in that order, or null when every checked
                // property is valid.
                return this["UserName"] ?? this["FullName"] ?? (_passwordManagement ? this["Password"] : null);
            }
        }

    }
}
