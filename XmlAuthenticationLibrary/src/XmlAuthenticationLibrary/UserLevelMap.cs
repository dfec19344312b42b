/*
 * Two Map extension methods convert a level each way between the stored enum and UserLevel. Any
 * value other than the two administrator levels becomes User, so an unknown level is never
 * rejected.
 */
using MyAssays.PlugIns.Interfaces.Security;

namespace XmlAuthenticationLibrary
{
	/// <summary>
	/// Converts between the level stored in Users.xml and the host's UserLevel.
	/// </summary>
	internal static class UserLevelMap
	{
		public static UserLevel Map(this UsersUserLevel level)
		{
			switch (level)
			{
				case UsersUserLevel.SystemAdministrator: return UserLevel.SystemAdministrator;
				case UsersUserLevel.UserAdministrator: return UserLevel.UserAdministrator;
				default: return UserLevel.User;
			}
		}

		public static UsersUserLevel Map(this UserLevel level)
		{
			switch (level)
			{
				case UserLevel.SystemAdministrator: return UsersUserLevel.SystemAdministrator;
				case UserLevel.UserAdministrator: return UsersUserLevel.UserAdministrator;
				default: return UsersUserLevel.User;
			}
		}
	}
}
