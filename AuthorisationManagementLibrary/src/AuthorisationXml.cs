/*
 * Maps the groups file and the definitions file to XML classes and converts between these and the
 * group objects. Loading builds each group over the definitions file, filling in flags from the
 * groups file; saving stores one flag per defined operation. The definitions file is the master
 * list in both directions.
 */
using System.Linq;
using System.Xml.Serialization;
using MyAssays.PlugIns.Interfaces.Security;

namespace AuthorisationManagementLibrary
{
	/// <summary>
	/// The groups file: each group stores the allow flag of the operations it was given.
	/// </summary>
	[XmlRoot("AuthorisationGroups")]
	public class AuthorisationGroups
	{
		/// <summary>
		/// Starts as an empty array rather than null.
		/// </summary>
		[XmlElement("Group")]
		public AuthorisationGroupsGroup[] Group = new AuthorisationGroupsGroup[0];
	}

	public class AuthorisationGroupsGroup
	{
		[XmlAttribute] public string Id;
		[XmlAttribute] public string Name;
		[XmlAttribute] public string Description;

		[XmlElement("Definition")]
		public AuthorisationGroupsGroupDefinition[] Definition = new AuthorisationGroupsGroupDefinition[0];

		/// <summary>
		/// Builds the group over every defined operation; one the group does not store is false.
		/// </summary>
		public AuthorisationGroup Convert(AuthorisationDefinitions definitions)
		{
			// Walks the definitions, not the stored data, so stored entries absent from the
			// definitions are dropped.
			return new XmlBasedAuthorisationGroup(Id, Name, Description, definitions.Definition.Select(d =>
			{
				var stored = Definition.FirstOrDefault(gd => gd.Id == d.Id);
				return new XmlBasedAuthorisationDefinition(d.Id, d.Name, d.Operation.Select(o =>
				{
					// A definition or operation the group never stored comes out false: an
					// operation added to the definitions after the group was saved is not allowed
					// until it is set.
					var storedOperation = stored == null ? null : stored.Operation.FirstOrDefault(so => so.Id == o.Id);
					return new XmlBasedAuthorisationOperation(o.Id, o.Name, o.Description, storedOperation != null && storedOperation.Value);
				}));
			}));
		}
	}

	public class AuthorisationGroupsGroupDefinition
	{
		[XmlAttribute] public string Id;

		[XmlElement("Operation")]
		public AuthorisationGroupsGroupDefinitionOperation[] Operation = new AuthorisationGroupsGroupDefinitionOperation[0];
	}

	public class AuthorisationGroupsGroupDefinitionOperation
	{
		[XmlAttribute] public string Id;
		/// <summary>
		/// Written as an XML attribute holding true or false.
		/// </summary>
		[XmlAttribute] public bool Value;
	}

	/// <summary>
	/// The definitions file: every definition and operation a group can be given.
	/// </summary>
	[XmlRoot("AuthorisationDefinitions")]
	public class AuthorisationDefinitions
	{
		[XmlElement("Definition")]
		public AuthorisationDefinitionsDefinition[] Definition = new AuthorisationDefinitionsDefinition[0];
	}

	public class AuthorisationDefinitionsDefinition
	{
		[XmlAttribute] public string Id;
		[XmlAttribute] public string Name;

		[XmlElement("Operation")]
		public AuthorisationDefinitionsDefinitionOperation[] Operation = new AuthorisationDefinitionsDefinitionOperation[0];
	}

	public class AuthorisationDefinitionsDefinitionOperation
	{
		[XmlAttribute] public string Id;
		[XmlAttribute] public string Name;
		[XmlAttribute] public string Description;
	}

	internal static class AuthorisationGroupExtensions
	{
		/// <summary>
		/// Stores the group's flag for every defined operation.
		/// </summary>
		public static AuthorisationGroupsGroup Convert(this AuthorisationGroup group, AuthorisationDefinitions definitions)
		{
			// Flattens the group to definition id, operation id and flag, so each defined
			// operation can be looked up by its id pair.
			var operations = group.Definitions.SelectMany(d => d.Operations.Select(o => new { Definition = d.Id, o.Id, o.Value })).ToList();
			return new AuthorisationGroupsGroup
			{
				Id = group.Id,
				Name = group.Name,
				Description = group.Description,
				Definition = definitions.Definition.Select(d => new AuthorisationGroupsGroupDefinition
				{
					Id = d.Id,
					Operation = d.Operation.Select(o => new AuthorisationGroupsGroupDefinitionOperation
					{
						Id = o.Id,
						Value = operations.Any(go => go.Definition == d.Id && go.Id == o.Id && go.Value)
					}).ToArray()
				}).ToArray()
			};
		}
	}
}
