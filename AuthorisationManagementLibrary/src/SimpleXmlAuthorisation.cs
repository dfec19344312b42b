/*
 * Answers permission checks and edits authorisation groups kept in configuration files. Initialise
 * loads the groups and the definitions through ConfigSerializer and remembers the groups path.
 * CanUserPerformOperation walks from group to definition to operation and denies access when any
 * level is missing. Create, update and remove change the in-memory group array, then write the
 * whole groups object back to that same path, so Initialise must run first. Groups are converted
 * against the loaded definitions whenever they pass between the stored form and the
 * AuthorisationGroup form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Helpers;
using MyAssays.PlugIns.Interfaces.Security;

namespace AuthorisationManagementLibrary
{
	public class SimpleXmlAuthorisation : IAuthorisation
	{
		private const string EmptyStringArgumentMessage = "The given value must be a non-empty string";

		/// <summary>
		/// Set only by Initialise. Only CanUserPerformOperation checks it; the other public methods
		/// use the fields as they stand.
		/// </summary>
		private bool _isInitialized;

		private AuthorisationGroups _authorisationGroups = new AuthorisationGroups();
		private AuthorisationDefinitions _authorisationDefinitions;
		private string _authorisationGroupsFilePath;

		public SimpleXmlAuthorisation() { }

		public void Initialise(string groupsConfig, string definitionsConfig)
		{
			// Kept so that SaveChanges writes edits back to the same file the groups were read
			// from.
			_authorisationGroupsFilePath = groupsConfig;
			_authorisationGroups = ConfigSerializer.Deserialize<AuthorisationGroups>(_authorisationGroupsFilePath);
			_authorisationDefinitions = ConfigSerializer.Deserialize<AuthorisationDefinitions>(definitionsConfig);

			_isInitialized = true;
		}

		public bool CanUserPerformOperation(string userGroupId, string definition, string operation)
		{
			if (!_isInitialized) throw new Exception("This object was not initialized");
			if (string.IsNullOrEmpty(userGroupId)) throw new ArgumentException(EmptyStringArgumentMessage, "userGroupId");
			if (string.IsNullOrEmpty(definition)) throw new ArgumentException(EmptyStringArgumentMessage, "definition");
			if (string.IsNullOrEmpty(operation)) throw new ArgumentException(EmptyStringArgumentMessage, "operation");

			// SingleOrDefault throws if two entries share an Id, so ids must be unique at each
			// level. Anything missing means denied: an unknown operation id, for example, returns
			// false rather than throwing.
			var userGroup = _authorisationGroups.Group.SingleOrDefault(g => g.Id == userGroupId);
			if (userGroup == null) return false;

			var groupDefinition = userGroup.Definition.SingleOrDefault(d => d.Id == definition);
			if (groupDefinition == null) return false;

			var groupDefinitionOperation = groupDefinition.Operation.SingleOrDefault(o => o.Id == operation);
			return (groupDefinitionOperation != null) && groupDefinitionOperation.Value;
		}

		public IEnumerable<AuthorisationGroupTitle> GetAvailableAuthorisationGroups()
		{
			return _authorisationGroups.Group.Select(ag => new AuthorisationGroupTitle(ag.Id, ag.Name, ag.Description)).ToList();
		}

		public AuthorisationGroup GetAuthorisationGroupDetails(string groupId)
		{
			var authorisationGroup = _authorisationGroups.Group.SingleOrDefault(g => g.Id == groupId);
			if (authorisationGroup == null) return null;

			return authorisationGroup.Convert(_authorisationDefinitions);
		}

		public AuthorisationGroup BuildGroupTemplate()
		{
			// A fresh GUID id keeps the template from clashing with stored groups. The template is
			// neither added to the groups nor saved.
			return new AuthorisationGroupsGroup { Id = Guid.NewGuid().ToString() }.Convert(_authorisationDefinitions);
		}

		public void CreateAuthorisationGroup(AuthorisationGroup authorisationGroup)
		{
			ValidateGroup(authorisationGroup);

			var convertedAuthorisationGroup = authorisationGroup.Convert(_authorisationDefinitions);

			// Builds a new array rather than growing the old one, and the file is rewritten
			// straight after.
			_authorisationGroups.Group = _authorisationGroups.Group.Union(new[] { convertedAuthorisationGroup }).ToArray();

			SaveChanges();
		}

		public void UpdateAuthorisationGroup(AuthorisationGroup authorisationGroup)
		{
			var storedAuthorisationGroup = _authorisationGroups.Group.SingleOrDefault(ag => ag.Id == authorisationGroup.Id);
			if (storedAuthorisationGroup == null)
			{
				throw new InvalidOperationException("Authorisation group does not exist");
			}

			ValidateGroup(authorisationGroup);

			// IndexOf matches the stored instance found above, so the replacement lands in the
			// same slot and group order is kept.
			var authorisationGroupIndex = Array.IndexOf(_authorisationGroups.Group, storedAuthorisationGroup);
			_authorisationGroups.Group[authorisationGroupIndex] = authorisationGroup.Convert(_authorisationDefinitions);

			SaveChanges();
		}

		/// <summary>
		/// Unlike update, removal finds the group by Name, and SingleOrDefault throws if two groups
		/// share that name.
		/// </summary>
		public void RemoveAuthorisationGroup(string groupName)
		{
			var availableAuthorisationGroups = _authorisationGroups.Group.ToList();
			var authorisationGroup = availableAuthorisationGroups.SingleOrDefault(ag => ag.Name == groupName);
			if (authorisationGroup == null)
			{
				throw new InvalidOperationException("Authorisation group does not exist");
			}

			availableAuthorisationGroups.Remove(authorisationGroup);

			_authorisationGroups.Group = availableAuthorisationGroups.ToArray();

			SaveChanges();
		}

		private void ValidateGroup(AuthorisationGroup authorisationGroup)
		{
			if (string.IsNullOrEmpty(authorisationGroup.Name))
			{
				throw new InvalidOperationException("Group name must not be empty");
			}

			// Excluding the group's own Id lets an update keep its current name, while a create,
			// or a rename onto another group's name, is rejected.
			var isNameTaken = _authorisationGroups.Group.Any(ag => ag.Name == authorisationGroup.Name && ag.Id != authorisationGroup.Id);
			if (isNameTaken)
			{
				throw new InvalidOperationException("Authorisation group with the same name already exists");
			}

			// The comparison is case-sensitive, so a name such as "none" passes this check.
			if (authorisationGroup.Name == "None")
			{
				throw new InvalidOperationException("The given authorisation group name is reserved and can not be applied");
			}
		}

		private void SaveChanges()
		{
			// Writes the whole groups object, not just the changed group.
			ConfigSerializer.Serialize(_authorisationGroupsFilePath, _authorisationGroups);
		}
	}
}
