using LoginManagementLibrary;
using MyAssays.PlugIns.Interfaces.Security;

namespace XmlAuthenticationLibrary
{
	/// <summary>
	/// Logs in with the default credentials, when they are set, without showing any dialog.
	/// </summary>
	public class AutoSimpleXmlAuthentication : SimpleXmlAuthentication, IDefaultCredentialsContainer
	{
		public string DefaultUserName { get; set; }

		public string DefaultPassword { get; set; }

		public void Initialise(string defaultUserName, string defaultPassword)
		{
			DefaultUserName = defaultUserName;
			DefaultPassword = defaultPassword;
		}

		protected override UserCredentials? GetCredentials()
		{
			return string.IsNullOrEmpty(DefaultUserName)
				? base.GetCredentials()
				: new UserCredentials(DefaultUserName, DefaultPassword);
		}
	}
}
