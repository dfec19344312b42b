/*
 * Wraps an IAuthorisation with a working list of groups and a queue of pending group actions.
 * Create, update and remove change the working list at once and queue an action built from a deep
 * clone or a name. Queries and Validate read only the working list, so they see uncommitted edits.
 * Commit replays the queue against the wrapped store in order, and Reset throws the queue away and
 * reloads the list from the store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using MyAssays.PlugIns.Interfaces.Security;

namespace UserManagementLibrary.Transactions
{
  public class TransactionGroupManagement : IAuthorisation
  {
    private const string EmptyStringArgumentMessage = "The given value must be a non-empty string";

    private readonly IAuthorisation _authorisation;
    /// <summary>
    /// Validate passes this the working list, uncommitted edits included.
    /// </summary>
    private readonly Func<IEnumerable<AuthorisationGroup>, string> _validator;

    private readonly List<AuthorisationGroup> _groups = new List<AuthorisationGroup>();
    private readonly List<GroupAction> _actions = new List<GroupAction>();

    public TransactionGroupManagement(IAuthorisation authorisation, Func<IEnumerable<AuthorisationGroup>, string> validator)
    {
      _authorisation = authorisation;
      _validator = validator;

      // Reset needs the wrapped store to list its groups already at construction.
      Reset();
    }

    public void Initialise(string groupsConfig, string definitionsConfig)
    {
      _authorisation.Initialise(groupsConfig, definitionsConfig);
      // Re-initialising the store makes pending actions stale, so Reset drops them and reloads.
      Reset();
    }

    public bool CanUserPerformOperation(string userGroupId, string definition, string operation)
    {
      if (string.IsNullOrEmpty(userGroupId)) throw new ArgumentException(EmptyStringArgumentMessage, "userGroupId");
      if (string.IsNullOrEmpty(definition)) throw new ArgumentException(EmptyStringArgumentMessage, "definition");
      if (string.IsNullOrEmpty(operation)) throw new ArgumentException(EmptyStringArgumentMessage, "operation");

      // A missing group, definition or operation yields false rather than an exception, but
      // SingleOrDefault throws if two entries share an Id.
      var group = _groups.SingleOrDefault(g => g.Id == userGroupId);
      if (group == null) return false;

      var def = group.Definitions.SingleOrDefault(d => d.Id == definition);
      if (def == null) return false;

      var op = def.Operations.SingleOrDefault(o => o.Id == operation);
      return op != null && op.Value;
    }

    public IEnumerable<AuthorisationGroupTitle> GetAvailableAuthorisationGroups()
    {
      // ToList takes a snapshot, so later edits do not change a sequence already returned.
      return _groups.Select(g => new AuthorisationGroupTitle(g.Id, g.Name, g.Description)).ToList();
    }

    public AuthorisationGroup GetAuthorisationGroupDetails(string groupId)
    {
      // Returns the same instance held in the working list, not a copy.
      return _groups.SingleOrDefault(g => g.Id == groupId);
    }

    public AuthorisationGroup BuildGroupTemplate()
    {
      return _authorisation.BuildGroupTemplate();
    }

    public void CreateAuthorisationGroup(AuthorisationGroup authorisationGroup)
    {
      ValidateGroup(authorisationGroup);

      _groups.Add(authorisationGroup);
      // The list keeps the caller's instance while the queued action gets a deep clone.
      _actions.Add(GroupAction.GetCreateAction(authorisationGroup.DeepClone()));
    }

    public void UpdateAuthorisationGroup(AuthorisationGroup authorisationGroup)
    {
      ValidateGroup(authorisationGroup);

      var current = _groups.SingleOrDefault(ag => ag.Id == authorisationGroup.Id);
      if (current == null)
      {
        throw new InvalidOperationException("Authorisation group does not exist");
      }

      // Replacing at the same index keeps the list order.
      int index = _groups.IndexOf(current);
      _groups[index] = authorisationGroup;
      _actions.Add(GroupAction.GetUpdateAction(authorisationGroup.DeepClone()));
    }

    public void RemoveAuthorisationGroup(string groupName)
    {
      // Lookup is by name; ValidateGroup keeps names unique, so at most one group matches.
      var current = _groups.SingleOrDefault(ag => ag.Name == groupName);
      if (current == null)
      {
        throw new InvalidOperationException("Authorisation group does not exist");
      }

      _groups.Remove(current);
      _actions.Add(GroupAction.GetRemoveAction(groupName));
    }

    public void ValidateGroup(AuthorisationGroup authorisationGroup)
    {
      if (string.IsNullOrEmpty(authorisationGroup.Name))
      {
        throw new InvalidOperationException("Group name must not be empty");
      }

      // Ignoring the same Id lets an update keep its own name, but renaming group A to group B's
      // name fails.
      var groupExists = _groups.Any(ag => ag.Name == authorisationGroup.Name && ag.Id != authorisationGroup.Id);
      if (groupExists)
      {
        throw new InvalidOperationException("Authorisation group with the same name already exists");
      }

      // The reserved-name check is a case-sensitive exact match, so "none" passes.
      if (authorisationGroup.Name == "None")
      {
        throw new InvalidOperationException("The given authorisation group name is reserved and can not be applied");
      }
    }

    public string Validate()
    {
      return _validator(_groups);
    }

    public void Commit()
    {
      // Actions run in recorded order. If one throws, those before it are already applied and the
      // queue is not cleared, so calling Commit again replays them.
      foreach (var action in _actions)
      {
        action.ApplyAction(_authorisation);
      }

      _actions.Clear();
    }

    public void Reset()
    {
      // The queue is cleared first; then each group's details are fetched by Id from the store.
      _actions.Clear();

      var groups = _authorisation
        .GetAvailableAuthorisationGroups()
        .Select(gn => _authorisation.GetAuthorisationGroupDetails(gn.Id))
        .ToList();

      _groups.Clear();
      _groups.AddRange(groups);
    }
  }
}
