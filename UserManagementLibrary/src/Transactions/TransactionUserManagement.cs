/*
 * Stages user edits in memory and writes them to the wrapped user management only on commit. Each
 * edit changes a staged copy of the user and appends a UserAction to a log. CommitChanges replays
 * that log in order. Reset rebuilds the copies from the wrapped store and clears the log. Session
 * calls and read-only settings pass straight through.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MyAssays.PlugIns.Interfaces.Security;

namespace UserManagementLibrary.Transactions
{
  /// <summary>
  /// Wraps the real user management: reads and edits act on a staged copy of the users and reach
  /// the store only through CommitChanges, after ValidateCollection has been checked by the caller.
  /// </summary>
  public class TransactionUserManagement : IUserManagement
  {
    private readonly IUserManagement _userManagement;
    private readonly Func<IEnumerable<IUserSettings>, string> _validator;

    /// <summary>
    /// Staged copies of every user, changed immediately by each edit so reads show pending changes.
    /// </summary>
    private readonly List<StagedUser> _users = new List<StagedUser>();
    /// <summary>
    /// Pending changes in the order they were made.
    /// </summary>
    private readonly List<UserAction> _actions = new List<UserAction>();

    public TransactionUserManagement(IUserManagement userManagement, Func<IEnumerable<IUserSettings>, string> validator)
    {
      _userManagement = userManagement;
      _validator = validator;

      Reset();
    }

    public bool PasswordManagement
    {
      get { return _userManagement.PasswordManagement; }
    }

    public SecurityLevels ConsoleAccess
    {
      get { return _userManagement.ConsoleAccess; }
    }

    public void Initialise(string config)
    {
      _userManagement.Initialise(config);
      // Reloading the store discards pending changes and restages users from the new
      // configuration.
      Reset();
    }

    public bool TryStartEditingSession()
    {
      return _userManagement.TryStartEditingSession();
    }

    public void CloseSession()
    {
      _userManagement.CloseSession();
    }

    public IEnumerable<IUserSettings> GetUsers()
    {
      // A new list, but holding the same staged user objects.
      return _users.ToList();
    }

    public IUserSettings GetUserSettings(string userName)
    {
      // SingleOrDefault throws if two staged users share a name.
      return _users.SingleOrDefault(u => u.UserName == userName);
    }

    public void CreateUser(IUserSettings settings)
    {
      // Checked against staged users, so a user created earlier in the same transaction also
      // counts.
      if (GetUserSettings(settings.UserName) != null)
      {
        throw new InvalidOperationException("User with the same name already exists");
      }

      var user = new StagedUser(settings);
      _users.Add(user);
      // A second copy goes into the action, so later edits to the staged user do not alter what is
      // replayed.
      _actions.Add(UserAction.GetCreateAction(new StagedUser(user)));
    }

    public void UpdateUser(IUserSettings settings)
    {
      // GetUser throws for an unknown name, so the index is never -1.
      var index = _users.IndexOf(GetUser(settings.UserName));
      var user = new StagedUser(settings);
      _users[index] = user;
      _actions.Add(UserAction.GetUpdateAction(new StagedUser(user)));
    }

    public void SetUserPassword(string userName, string password)
    {
      var user = GetUser(userName);
      // The old password goes to the front of the history: history [b, a] with password c becomes
      // [c, b, a] when d is set.
      user.PasswordHistory = new[] { user.Password }.Concat(user.PasswordHistory).ToList();
      user.Password = password;
      user.LastPasswordChange = DateTime.UtcNow;
      // Only the name and new password are recorded; the history and change time are set on the
      // staged copy alone.
      _actions.Add(UserAction.GetSetPasswordAction(userName, password));
    }

    public void SetUserEnabledState(string userName, bool state)
    {
      GetUser(userName).IsEnabled = state;
      _actions.Add(UserAction.GetSetEnabledStateAction(userName, state));
    }

    public void SetUserLockedState(string userName, bool state)
    {
      GetUser(userName).IsLocked = state;
      _actions.Add(UserAction.GetSetLockedStateAction(userName, state));
    }

    public void SetUserLoginSummary(string userName, string lastLoginAttempt)
    {
      GetUser(userName).LastLoginAttempt = lastLoginAttempt;
      _actions.Add(UserAction.GetSetLoginSummaryAction(userName, lastLoginAttempt));
    }

    /// <summary>
    /// Runs the supplied check over the staged users; null means they may be committed.
    /// </summary>
    public string ValidateCollection()
    {
      return _validator(_users);
    }

    /// <summary>
    /// Replays the staged actions in the order they were made.
    /// </summary>
    public void CommitChanges()
    {
      // Actions are replayed in the order made, so a create precedes later edits to that user.
      foreach (var action in _actions)
      {
        action.ApplyAction(_userManagement);
      }

      // Cleared only after every action succeeds; if one throws, the log is kept, including
      // actions already applied.
      _actions.Clear();
    }

    public void Reset()
    {
      _actions.Clear();
      _users.Clear();
      _users.AddRange(_userManagement.GetUsers().Select(u => new StagedUser(u)));
    }

    private StagedUser GetUser(string userName)
    {
      var user = _users.SingleOrDefault(u => u.UserName == userName);
      if (user == null)
      {
        throw new InvalidOperationException("User does not exist");
      }
      return user;
    }

    /// <summary>
    /// A copy of a user's settings that the staged changes edit.
    /// </summary>
    private class StagedUser : IUserSettings
    {
      public StagedUser(IUserSettings settings)
      {
        UserName = settings.UserName;
        FullName = settings.FullName;
        Password = settings.Password;
        IsEnabled = settings.IsEnabled;
        IsLocked = settings.IsLocked;
        Group = settings.Group;
        Level = settings.Level;
        LastPasswordChange = settings.LastPasswordChange;
        // A null history becomes an empty list, so SetUserPassword can always concatenate.
        PasswordHistory = (settings.PasswordHistory ?? Enumerable.Empty<string>()).ToList();
        LastLoginAttempt = settings.LastLoginAttempt;
      }

      public string UserName { get; private set; }
      public string FullName { get; private set; }
      public string Password { get; set; }
      public bool IsEnabled { get; set; }
      public bool IsLocked { get; set; }
      public string Group { get; private set; }
      public UserLevel Level { get; private set; }
      public DateTime LastPasswordChange { get; set; }
      public IEnumerable<string> PasswordHistory { get; set; }
      public string LastLoginAttempt { get; set; }
    }
  }
}
