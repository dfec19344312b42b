/*
 * Backs the user management window: after Initialise receives the user and group transactions, the
 * security options source, an optional login log and audit trail, the current user name and a
 * timeout-reset callback, it fills an observable list of UserViewModel rows. It also exposes
 * commands that open dialogs for adding, modifying, enabling or disabling users, and for groups,
 * security options, the audit trail and the login log. Each user edit goes through the user
 * transaction first and changes the row list only when the wrapped call reports success. The
 * SelectedUserRowIndex setter and the user commands throw until Initialise has completed. Most
 * actions invoke the reset callback or pass it on to the window they open.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using MyAssays.PlugIns.Interfaces.Security;
using UserManagementLibrary.Transactions;
using WpfAuditTrailConsole;
using WpfLoginLogConsole;
using Common.Helpers;


namespace UserManagementLibrary.ViewModels
{
    internal class UserManagementWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// Set only as the last step of Initialise, so it stays false if any argument check there
        /// throws; ValidateObjectState tests it.
        /// </summary>
        private bool _isInitialised;
        /// <summary>
        /// Null until Initialise; called on selection change and at the start of most commands, and
        /// handed to every child window and console.
        /// </summary>
        private Action _resetTimeOutAction;
        private readonly ExceptionHelper _exceptionHelper;
        private readonly WinWpfAuditTrailConsole _auditTrailConsole = new WinWpfAuditTrailConsole();
		private readonly WinWpfLogInLogConsole _logInLogConsole = new WinWpfLogInLogConsole();

        private TransactionUserManagement _userManagement;
        private TransactionGroupManagement _groupManagement;
        private ILogInLog _logInLog;
        private IAuditTrail _auditTrail;
        private IUserSettings _currentUserSettings;

        /// <summary>
        /// Rows exposed through Users and indexed by SelectedUserRowIndex; filled in Initialise and
        /// changed afterwards only by the add, modify and enable/disable commands.
        /// </summary>
        private readonly ObservableCollection<UserViewModel> _users = new ObservableCollection<UserViewModel>();

        private SecurityOptionsWindow _securityOptionsWindow;
        private GroupManagementWindow _groupManagementWindow;

        /// <summary>
        /// -1 means no row is selected; IsUserSelected also treats any index at or past the end of
        /// _users as no selection.
        /// </summary>
        private int _selectedUserRowIndex = -1;
        private string _lastLoginAttemptDetails;
        /// <summary>
        /// The default matches the no-selection case; the SelectedUserRowIndex setter switches it
        /// to Enable only when the chosen row is disabled.
        /// </summary>
        private string _enableDisableButtonLabel = "Disable";
        private ISecurityOptionsManagement _securityOptionsManagement;
        private bool _isUserSystemAdministrator;

        public IEnumerable<UserViewModel> Users
        { 
            get
            {
               return _users;
            }
        }

        public int SelectedUserRowIndex
        {
            get { return _selectedUserRowIndex; }
            set
            {
                // Throws before Initialise, so a binding that writes the index earlier fails;
                // Initialise therefore writes the backing field directly.
                ValidateObjectState();
                if (_selectedUserRowIndex != value)
                {
                    _selectedUserRowIndex = value;
                    // IsUserSelected is evaluated first, so _users[value] is never read for -1 or
                    // an out-of-range index; for example, selecting row 2 whose user is disabled
                    // gives Enable, and deselecting gives Disable.
                    EnableDisableButtonLabel = IsUserSelected() && !_users[value].IsEnabled ? "Enable" : "Disable";
                    RaisePropertyChanged(() => SelectedUserRowIndex);
                    // Modify and enable/disable can run only with a row selected, so their buttons
                    // must re-query CanExecute after every selection change.
                    ModifyUserCommand.RaiseCanExecuteChanged();
                    EnableDisableUserCommand.RaiseCanExecuteChanged();
                    _resetTimeOutAction();
                }
            }
        }

        public string LastLoginAttemptDetails
        {
            get { return _lastLoginAttemptDetails; }
            set
            {
                if (_lastLoginAttemptDetails != value)
                {
                    _lastLoginAttemptDetails = value;
                    RaisePropertyChanged(() => LastLoginAttemptDetails);
                }
            }
        }

        public string EnableDisableButtonLabel
        {
            get { return _enableDisableButtonLabel; }
            private set
            {
                if (_enableDisableButtonLabel != value)
                {
                    _enableDisableButtonLabel = value;
                    RaisePropertyChanged(() => EnableDisableButtonLabel);
                }
            }
        }
        public bool IsUserSystemAdministrator
        {
            get { return _isUserSystemAdministrator; }
            set
            {
                if (_isUserSystemAdministrator != value)
                {
                    _isUserSystemAdministrator = value;
                    RaisePropertyChanged(() => IsUserSystemAdministrator);
                }
            }
        }

        #region Commands
        public RelayCommand OpenSecurityOptionsCommand { get; private set; }
        public RelayCommand OpenGroupManagementCommand { get; private set; }
        public RelayCommand AddUserCommand { get; private set; }
        public RelayCommand ModifyUserCommand { get; private set; }
        public RelayCommand EnableDisableUserCommand { get; private set; }
        public RelayCommand OpenAuditTrailCommand { get; private set; }
        public RelayCommand OpenLoginLogCommand { get; private set; }

        #endregion

        /// <summary>
        /// Every failure passed through the helper is shown in a message box with the exception
        /// text. The audit trail and login log commands stay disabled until Initialise supplies
        /// non-null sources.
        /// </summary>
        public UserManagementWindowViewModel()
        {
            _exceptionHelper = new ExceptionHelper(exc => MessageBox.Show(exc.Message, "Error"));

            AddUserCommand = new RelayCommand(AddUserCommandExecute);
            ModifyUserCommand = new RelayCommand(ModifyUserCommandExecute, IsUserSelected);
            EnableDisableUserCommand = new RelayCommand(EnableDisableUserCommandExecute, IsUserSelected);

            OpenSecurityOptionsCommand = new RelayCommand(OpenSecurityOptionsCommandExecute);
            OpenGroupManagementCommand = new RelayCommand(OpenGroupManagementCommandExecute);
            OpenAuditTrailCommand = new RelayCommand(OpenAuditTrailCommandExecute, () => _auditTrail != null);
            OpenLoginLogCommand = new RelayCommand(OpenLoginLogCommandExecute, () => _logInLog != null);
        }

        private void OpenLoginLogCommandExecute()
        {
            // Checked again because Execute can be called directly without consulting CanExecute.
            if (_logInLog != null )
            {
                _exceptionHelper.Wrap(() => _logInLogConsole.Display(_logInLog, _resetTimeOutAction));
            }
        }

        private void OpenAuditTrailCommandExecute()
        {
            if (_auditTrail != null)
            {
                _exceptionHelper.Wrap(() => _auditTrailConsole.Display(_auditTrail, _resetTimeOutAction));
            }
        }

        private void OpenGroupManagementCommandExecute()
        {
            _resetTimeOutAction();
             // A fresh view model over the shared group transaction is built each time; the window
             // reference is kept so CloseDependentWindows can close it while it is showing.
             _groupManagementWindow = new GroupManagementWindow { DataContext = new GroupManagementWindowViewModel(_groupManagement, _resetTimeOutAction) };
            _groupManagementWindow.ShowDialog();
        }

        private void OpenSecurityOptionsCommandExecute()
        {
            bool passwordManagement = _userManagement.PasswordManagement;
            _securityOptionsWindow = new SecurityOptionsWindow(_resetTimeOutAction);
            SecurityOptionsViewModel viewModel = new SecurityOptionsViewModel(_securityOptionsManagement.GetOptions(), passwordManagement);
            _securityOptionsWindow.DataContext = viewModel;
            // ShowDialog returns null or false when the dialog is cancelled or closed;
            // GetValueOrDefault turns both into false, so the options are exported and saved only
            // on a true result.
            if (_securityOptionsWindow.ShowDialog().GetValueOrDefault())
            {
                ISecurityOptions securityOptions = viewModel.Export();
                _exceptionHelper.Wrap(() => _securityOptionsManagement.SaveOptions(securityOptions));
            }
            // Cleared once the modal dialog has returned, so CloseDependentWindows does not act on
            // this finished window.
            _securityOptionsWindow = null;
        }

        private void AddUserCommandExecute()
        {
            ValidateObjectState();
            _resetTimeOutAction();
        ISecurityOptions securityOptions = _securityOptionsManagement.GetOptions();
            // Passes the names of all current rows along with the options, the group transaction
            // and the admin flag; a null result means the dialog produced no user, and nothing
            // changes.
            UserViewModel user = UserDetailsWindow.ShowAddUserDialog(securityOptions, _userManagement.PasswordManagement, _users.Select(u => u.UserName).ToList(), _groupManagement, _resetTimeOutAction, IsUserSystemAdministrator);
			if (user == null) return;
            bool success;
            // The row is added only when Wrap reports success through its out flag.
            _exceptionHelper.Wrap(() => _userManagement.CreateUser(user), out success);
            if (success)
            {
                _users.Add(user);
            }
        }

        private void ModifyUserCommandExecute()
        {
            ValidateObjectState();
            _resetTimeOutAction();
            ISecurityOptions securityOptions = _securityOptionsManagement.GetOptions();
            // Works on the selected row and returns an edited user or null; when the command is
            // invoked from the UI, its CanExecute keeps the index in range.
            UserViewModel user = UserDetailsWindow.ShowModifyUserDialog(securityOptions, _userManagement.PasswordManagement, _users[SelectedUserRowIndex], _groupManagement, _resetTimeOutAction, IsUserSystemAdministrator);
            if (user == null) return;
            bool success;
            _exceptionHelper.Wrap(() => _userManagement.UpdateUser(user), out success);
            if (success)
            {
                // The index is saved before the row is replaced and written back afterwards, so
                // the selection points at the same slot once the collection raises its replace
                // notification.
                int index = SelectedUserRowIndex;
                _users[SelectedUserRowIndex] = user;
                SelectedUserRowIndex = index;
            }
        }

        private void EnableDisableUserCommandExecute()
        {
            ValidateObjectState();
            _resetTimeOutAction();
            UserViewModel user = _users[SelectedUserRowIndex];
            bool success;
            // The inverse of the row's current IsEnabled is sent to the transaction before the row
            // itself is touched.
            _exceptionHelper.Wrap(() => _userManagement.SetUserEnabledState(user.UserName, !user.IsEnabled), out success);
            if (success)
            {
                // The local flag flips only after success; the same instance is then assigned back
                // into its slot to raise a replace notification, and the index is restored as in
                // the modify command.
                user.IsEnabled = !user.IsEnabled;
                int index = SelectedUserRowIndex;
                _users[SelectedUserRowIndex] = user;
                SelectedUserRowIndex = index;
            }
        }

        private bool IsUserSelected() { return SelectedUserRowIndex > -1 && SelectedUserRowIndex < _users.Count; }

        private void ValidateObjectState()
        {
            if (!_isInitialised)
            {
                throw new InvalidOperationException("This object was not initialised yet");
            }
        }

        /// <summary>
        /// Must run before any selection change or user command. Arguments are checked in order and
        /// each is stored as soon as it passes, so a later failure leaves earlier fields set while
        /// _isInitialised stays false. logInLog and auditTrail may be null, which keeps their
        /// commands disabled.
        /// </summary>
        public void Initialise(TransactionUserManagement userManagement, TransactionGroupManagement groupManagement, ISecurityOptionsManagement securityOptionsManagement, ILogInLog logInLog, IAuditTrail auditTrail, string userName, string loggedInLastSummary, Action resetTimeOutAction)
        {
            if (userManagement == null)
            {
                throw new ArgumentNullException("userManagement");
            }
            _userManagement = userManagement;
            if (groupManagement == null)
            {
                throw new ArgumentNullException("groupManagement");
            }
            _groupManagement = groupManagement;
            if (securityOptionsManagement == null)
            {
                throw new ArgumentNullException("securityOptionsManagement");
            }
            _securityOptionsManagement = securityOptionsManagement;

            _logInLog = logInLog;
            OpenLoginLogCommand.RaiseCanExecuteChanged();

            _auditTrail = auditTrail;
            OpenAuditTrailCommand.RaiseCanExecuteChanged();

            if (resetTimeOutAction == null)
            {
                throw new ArgumentNullException("resetTimeOutAction");
            }
            _resetTimeOutAction = resetTimeOutAction;

            // userName must resolve to existing settings; its Level sets
            // IsUserSystemAdministrator, which is passed into every row and dialog.
            IUserSettings currentUserSettings = _userManagement.GetUserSettings(userName);
            if (currentUserSettings == null)
            {
                throw new ArgumentException("The given user does not exist.");
            }
            _currentUserSettings = currentUserSettings;

            IsUserSystemAdministrator = _currentUserSettings.Level == UserLevel.SystemAdministrator;
            // The options are read once and shared by every row built below; calling Initialise
            // again rebuilds the list from scratch.
            ISecurityOptions securityOptions = _securityOptionsManagement.GetOptions();
            _users.Clear();
            foreach (var u in _userManagement.GetUsers())
            {
                var user = new UserViewModel(securityOptions, _userManagement.PasswordManagement, u, _groupManagement, IsUserSystemAdministrator);
                _users.Add(user);
            }
            // Written to the field rather than the property, because the setter would throw while
            // _isInitialised is still false.
            _selectedUserRowIndex = -1;
            RaisePropertyChanged(() => SelectedUserRowIndex);

            LastLoginAttemptDetails = loggedInLastSummary;
            _isInitialised = true;
        }

        /// <summary>
        /// ValidateCollection returns null when the collection is acceptable; any other value is
        /// returned as the message and nothing is committed. Exceptions from either call become a
        /// false result with a prefixed message instead of propagating.
        /// </summary>
        public bool ValidateAndCommit(out string errorMessage)
        {
            try
            {
                errorMessage = _userManagement.ValidateCollection();
                if (errorMessage != null)
                {
                    return false;
                }
                _userManagement.CommitChanges();
                return true;
            }
            catch (Exception exc)
            {
                errorMessage = "Unable to commit changes. " + exc.Message;
                return false;
            }
        }

        /// <summary>
        /// Closes the user details dialogs, the options and group windows only while they are still
        /// loaded, and then both consoles.
        /// </summary>
        public void CloseDependentWindows()
        {
            UserDetailsWindow.CloseOpenedInstances();
            if (_securityOptionsWindow != null && _securityOptionsWindow.IsLoaded)
            {
                _securityOptionsWindow.Close();
            }
            if (_groupManagementWindow != null && _groupManagementWindow.IsLoaded)
            {
                _groupManagementWindow.Close();
            }
           _auditTrailConsole.Close();
            _logInLogConsole.Close();
        }
    }
}
