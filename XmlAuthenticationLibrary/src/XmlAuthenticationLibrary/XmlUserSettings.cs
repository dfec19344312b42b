/*
 * Builds an IUserSettings snapshot from a deserialized UsersUser, passing the stored password and
 * each password-history entry through a caller-supplied decryptor and converting the XML level via
 * Map.
 */
using System;
using System.Linq;
using MyAssays.PlugIns.Interfaces.Security;

namespace XmlAuthenticationLibrary
{
	internal class XmlUserSettings : IUserSettings
	{
		public string UserName { get; private set; }
		public string FullName { get; private set; }
		public string Password { get; private set; }
		public bool IsEnabled { get; private set; }
		public bool IsLocked { get; private set; }
		public string Group { get; private set; }
		public UserLevel Level { get; private set; }
		public DateTime LastPasswordChange { get; private set; }
		public System.Collections.Generic.IEnumerable<string> PasswordHistory { get; private set; }
		public string LastLoginAttempt { get; private set; }
		public bool LastLoginAttemptSuccessful { get; private set; }

		public XmlUserSettings(UsersUser user, Func<string, string> passwordDecryptor)
		{
			UserName = user.UserName;
			FullName = user.FullName;
			Password = passwordDecryptor(user.Password);
			IsEnabled = user.Enabled;
			IsLocked = user.Locked;
			Group = user.Group;
			Level = user.Level.Map();
			LastPasswordChange = user.LastPasswordChange;
			// ToArray runs the decryptor once per history entry here, so later enumerations of
			// PasswordHistory reuse the results instead of decrypting again.
			PasswordHistory = user.PasswordHistory.Select(r => passwordDecryptor(r.Password)).ToArray();
			LastLoginAttempt = user.LastLoginAttempt;
		}
	}
}
