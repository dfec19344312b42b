/*
 * Holds an authorisation group read from configuration. DeepClone copies the id, name and
 * description and calls DeepClone on every definition, so the clone does not share definition
 * objects with the source.
 */
using System.Collections.Generic;
using System.Linq;
using MyAssays.PlugIns.Interfaces.Security;

namespace AuthorisationManagementLibrary
{
	internal class XmlBasedAuthorisationGroup : AuthorisationGroup
	{

		public XmlBasedAuthorisationGroup(string id, string name, string description, IEnumerable<AuthorisationDefinition> definitions) :
			base (id, name, description, definitions)
		{ }

		public override AuthorisationGroup DeepClone()
		{
			return new XmlBasedAuthorisationGroup(Id, Name, Description, Definitions.Select(d => d.DeepClone()));
		}
	}
}
