/*
 * Records one pending change to an authorisation group so it can be replayed later against an
 * IAuthorisation. Each of the three static factories fixes the action type and fills in the group
 * or the name, whichever that type needs. ApplyAction then picks the matching IAuthorisation call
 * from Type.
 */
using System;
using System.Collections.Generic;
using MyAssays.PlugIns.Interfaces.Security;
using UserManagementLibrary.Annotations;

namespace UserManagementLibrary.Transactions
{
  internal class GroupAction
  {
    /// <summary>
    /// When built by TransactionGroupManagement, this holds a deep clone, so later edits to the
    /// caller's object do not change what gets replayed.
    /// </summary>
    private readonly AuthorisationGroup _group;
    private readonly string _groupName;

    public GroupActionType Type { get; private set; }

    /// <summary>
    /// Create and update carry a group and no name; remove carries a name and no group.
    /// </summary>
    private GroupAction(GroupActionType type, [CanBeNull] AuthorisationGroup group, [CanBeNull] string groupName)
    {
      Type = type;
      _group = group;
      _groupName = groupName;
    }

    public void ApplyAction(IAuthorisation authorisation)
    {
      // A Type outside the three cases does nothing.
      switch (Type)
      {
        case GroupActionType.Create:
          authorisation.CreateAuthorisationGroup(_group);
          break;
        case GroupActionType.Update:
          authorisation.UpdateAuthorisationGroup(_group);
          break;
        case GroupActionType.Remove:
          // Removal is keyed by group name, not Id, so _group is null here.
          authorisation.RemoveAuthorisationGroup(_groupName);
          break;
      }
    }

    public static GroupAction GetCreateAction(AuthorisationGroup authorisationGroup)
    {
      return new GroupAction(GroupActionType.Create, authorisationGroup, null);
    }

    public static GroupAction GetUpdateAction(AuthorisationGroup authorisationGroup)
    {
      return new GroupAction(GroupActionType.Update, authorisationGroup, null);
    }

    public static GroupAction GetRemoveAction(string groupName)
    {
      return new GroupAction(GroupActionType.Remove, null, groupName);
    }
  }
}
