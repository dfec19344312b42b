/*
 * Holds an authorisation definition read from configuration. DeepClone copies the id and name and
 * calls DeepClone on each operation, so the copy gets its own operation objects.
 */
using System.Collections.Generic;
using System.Linq;
using MyAssays.PlugIns.Interfaces.Security;

namespace AuthorisationManagementLibrary
{
	internal class XmlBasedAuthorisationDefinition : AuthorisationDefinition
	{
		public XmlBasedAuthorisationDefinition(string id, string name, IEnumerable<AuthorisationOperation> operations) :
			base(id, name, operations)
		{ }

		public override AuthorisationDefinition DeepClone()
		{
			return new XmlBasedAuthorisationDefinition(Id, Name, Operations.Select(o => o.DeepClone()));
		}
	}
}
