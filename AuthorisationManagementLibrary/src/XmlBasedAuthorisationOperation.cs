/*
 * Holds a single permission flag read from configuration. DeepClone returns a new instance with
 * the same id, name, description and Value, so changing the copy leaves the source untouched.
 */
using MyAssays.PlugIns.Interfaces.Security;

namespace AuthorisationManagementLibrary
{
	internal class XmlBasedAuthorisationOperation : AuthorisationOperation
	{
		public XmlBasedAuthorisationOperation(string id, string name, string description, bool value) :
			base(id, name, description, value)
		{ }

		public override AuthorisationOperation DeepClone()
		{
			return new XmlBasedAuthorisationOperation(Id, Name, Description, Value);
		}
	}
}
