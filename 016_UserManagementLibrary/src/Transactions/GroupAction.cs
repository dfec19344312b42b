using System;
using System.Collections.Generic;
using MyAssays.PlugIns.Interfaces.Security;
using UserManagementLibrary.Annotations;

namespace UserManagementLibrary.Transactions
{
  /// <summary>
  /// One staged change to an authorisation group, replayed against the real store on commit.
  /// </summary>
  internal class GroupAction
  {
    private readonly AuthorisationGroup _group;
    private readonly string _groupId;

    public GroupActionType Type { get; private set; }

    /// <summary>
    /// Create and update carry a group and no id; remove carries an id and no group.
    /// </summary>
    private GroupAction(GroupActionType type, [CanBeNull] AuthorisationGroup group, [CanBeNull] string groupId)
    {
      Type = type;
      _group = group;
      _groupId = groupId;
    }

    /// <summary>
    /// An unknown type does nothing; each case relies on the field its factory filled.
    /// </summary>
    public void ApplyAction(IAuthorisation authorisation)
    {
      switch (Type)
      {
        case GroupActionType.Create:
          authorisation.CreateAuthorisationGroup(_group);
          break;
        case GroupActionType.Update:
          authorisation.UpdateAuthorisationGroup(_group);
          break;
        case GroupActionType.Remove:
          authorisation.RemoveAuthorisationGroup(_groupId);
          break;
      }
    }

    public static GroupAction GetCreateAction(AuthorisationGroup authorisationGroup)
    {
      // Callers pass a deep clone so later edits to the live group do not alter the staged action.
      return new GroupAction(GroupActionType.Create, authorisationGroup, null);
    }

    public static GroupAction GetUpdateAction(AuthorisationGroup authorisationGroup)
    {
      return new GroupAction(GroupActionType.Update, authorisationGroup, null);
    }

    public static GroupAction GetRemoveAction(string groupId)
    {
      // The value passed is handed unchanged to RemoveAuthorisationGroup on commit.
      return new GroupAction(GroupActionType.Remove, null, groupId);
    }
  }
}
