/*
 * Records one staged user change and replays it on a given user management. Private construction
 * with one factory per change type fixes which fields each action fills. ApplyAction picks the
 * matching call from Type.
 */
using MyAssays.PlugIns.Interfaces.Security;

namespace UserManagementLibrary.Transactions
{
  /// <summary>
  /// One staged change to a user, replayed against the real user management on commit.
  /// </summary>
  internal class UserAction
  {
    /// <summary>
    /// Each action uses only its own fields: a user for create and update, a name with text or a
    /// flag for the setters.
    /// </summary>
    private readonly IUserSettings _user;
    private readonly string _userName;
    private readonly string _text;
    private readonly bool _state;

    public UserActionType Type { get; private set; }

    private UserAction(UserActionType type, IUserSettings user, string userName, string text, bool state)
    {
      Type = type;
      _user = user;
      _userName = userName;
      _text = text;
      _state = state;
    }

    public void ApplyAction(IUserManagement userManagement)
    {
      // A type with no case applies nothing.
      switch (Type)
      {
        case UserActionType.Create:
          userManagement.CreateUser(_user);
          break;
        case UserActionType.Update:
          userManagement.UpdateUser(_user);
          break;
        case UserActionType.SetPassword:
          userManagement.SetUserPassword(_userName, _text);
          break;
        case UserActionType.SetEnabledState:
          userManagement.SetUserEnabledState(_userName, _state);
          break;
        case UserActionType.SetLockedState:
          userManagement.SetUserLockedState(_userName, _state);
          break;
        case UserActionType.SetLoginSummary:
          userManagement.SetUserLoginSummary(_userName, _text);
          break;
      }
    }

    /// <summary>
    /// Callers pass a snapshot so later edits to the live user do not alter the staged action.
    /// </summary>
    public static UserAction GetCreateAction(IUserSettings user)
    {
      // The name is taken from the user object itself.
      return new UserAction(UserActionType.Create, user, user.UserName, null, false);
    }

    public static UserAction GetUpdateAction(IUserSettings user)
    {
      return new UserAction(UserActionType.Update, user, user.UserName, null, false);
    }

    public static UserAction GetSetPasswordAction(string userName, string password)
    {
      // The password travels in the shared text field, as the login summary does.
      return new UserAction(UserActionType.SetPassword, null, userName, password, false);
    }

    public static UserAction GetSetEnabledStateAction(string userName, bool state)
    {
      return new UserAction(UserActionType.SetEnabledState, null, userName, null, state);
    }

    public static UserAction GetSetLockedStateAction(string userName, bool state)
    {
      return new UserAction(UserActionType.SetLockedState, null, userName, null, state);
    }

    public static UserAction GetSetLoginSummaryAction(string userName, string lastLoginAttempt)
    {
      return new UserAction(UserActionType.SetLoginSummary, null, userName, lastLoginAttempt, false);
    }
  }
}
