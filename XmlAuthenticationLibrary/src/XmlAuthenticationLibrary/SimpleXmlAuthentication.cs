/*
 * Loads the users file into one Users object, checks logins against it and edits it in place,
 * writing the whole object back to the same path after each change through ChangeUsers. Initialise
 * must run before any member that reads or changes users, or ValidateState throws. One lock,
 * _sync, guards the user list, the signed-in user, the options and the timer. The timer's Elapsed
 * handler runs on a thread-pool thread and ends the session through the same EndSession as LogOut.
 * Encrypt and Decrypt read the current options on every call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Timers;
using Common.Helpers;
using Common.UI.Helpers;
using LoginManagementLibrary;
using MyAssays.PlugIns.Interfaces.Security;

namespace XmlAuthenticationLibrary
{
	/// <summary>
	/// Signs users in against Users.xml and manages them there; every change is saved to the file.
	/// A session ends by LogOut or when SessionDuration minutes pass without a timer reset.
	/// </summary>
	public class SimpleXmlAuthentication : IAuthentication, IUserManagement
	{
		private readonly object _sync = new object();
		/// <summary>
		/// Fires once per Start; RestartLogOutTimer stops and starts it, so the timeout counts from
		/// the last restart.
		/// </summary>
		private readonly Timer _logOutTimer = new Timer { AutoReset = false };
		private string _usersFilePath;
		private Users _users;
		private bool _isEditingSessionOpened;
		/// <summary>
		/// False until the first ApplySecurityOptions, which therefore takes the file as already
		/// matching its options.
		/// </summary>
		private bool _areOptionsApplied;
		/// <summary>
		/// Minutes; zero or less, as before any options are applied, never starts the timer.
		/// </summary>
		private int _sessionDuration;
		private bool _encryptPassword;
		private string _encryptionKey;

		public SimpleXmlAuthentication()
		{
			_logOutTimer.Elapsed += OnLogOutTimerElapsed;
		}

		public string LoginWindowTitle { get; set; }

		public object LoggedInUser { get; protected set; }

		public event EventHandler<LogOutEventArgs> LoggedOut;

		public virtual bool PasswordManagement
		{
			get { return true; }
		}

		public virtual SecurityLevels ConsoleAccess
		{
			get { return SecurityLevels.SystemAdministrator; }
		}

		public void Initialise(string config)
		{
			// The same string is the path that Save writes back to.
			_users = ConfigSerializer.Deserialize<Users>(config);
			_usersFilePath = config;
		}

		protected void ValidateState()
		{
			if (_users == null) throw new ObjectNotInitialisedException();
		}

		/// <summary>
		/// The first options describe the file as it is; later ones that change the encryption
		/// rewrite every stored password.
		/// </summary>
		public void ApplySecurityOptions(ISecurityOptions securityOptions)
		{
			ValidateState();
			lock (_sync)
			{
				// Example: with encryption on under key A, new options with key B or with
				// encryption off count as a change; a new key while encryption stays off does not,
				// since nothing stored depends on it.
				var isEncryptionChanged = _areOptionsApplied &&
					(_encryptPassword != securityOptions.EncryptPassword || (_encryptPassword && _encryptionKey != securityOptions.EncryptionKey));
				// Decryption must finish here, with the old fields, before the assignments below;
				// ToList forces that, since a deferred Select would decrypt with the new key.
				var plainPasswords = isEncryptionChanged
					? _users.User.Select(u => new { User = u, Password = Decrypt(u.Password), History = u.PasswordHistory.Select(r => Decrypt(r.Password)).ToList() }).ToList()
					: null;

				_areOptionsApplied = true;
				_sessionDuration = securityOptions.SessionDuration;
				_encryptPassword = securityOptions.EncryptPassword;
				_encryptionKey = securityOptions.EncryptionKey;

				if (isEncryptionChanged)
				{
					foreach (var user in plainPasswords)
					{
						user.User.Password = Encrypt(user.Password);
						user.User.PasswordHistory = user.History.Select(p => new UsersUserRecord { Password = Encrypt(p) }).ToArray();
					}
					Save();
				}
				RestartLogOutTimer();
			}
		}

		public virtual bool LogIn(out string providedUserName)
		{
			ValidateState();
			if (LoggedInUser != null) throw new UserAlreadyLoggedInException();

			providedUserName = null;
			// The dialog runs before _sync is taken, so the timer and other callers are not held
			// while it waits.
			var credentials = GetCredentials();
			if (credentials == null) return false;

			providedUserName = credentials.Value.UserName;
			lock (_sync)
			{
				var user = FindUser(providedUserName);
				// Names match exactly and case-sensitively. Decrypt gives an empty string for an
				// empty stored password, and a null typed password becomes empty too, so an
				// account with no password accepts an empty entry.
				if (user == null || !user.Enabled || Decrypt(user.Password) != (credentials.Value.Password ?? "")) return false;

				LoggedInUser = user.UserName;
				RestartLogOutTimer();
			}
			return true;
		}

		/// <summary>
		/// Asks the user in the login dialog; null when it is cancelled.
		/// </summary>
		protected virtual UserCredentials? GetCredentials()
		{
			return LogInHelper.GetUserCredentials(LoginWindowTitle);
		}

		public virtual void LogOut()
		{
			EndSession(LogOutType.UserRequest);
		}

		public void ResetLogOutTimeOutTimer()
		{
			lock (_sync)
			{
				RestartLogOutTimer();
			}
		}

		/// <summary>
		/// LogOut can run between the timer firing and this call; EndSession then finds no user and
		/// throws, and that exception is dropped here.
		/// </summary>
		private void OnLogOutTimerElapsed(object sender, ElapsedEventArgs e)
		{
			try
			{
				EndSession(LogOutType.TimeOut);
			}
			catch (UserNotLoggedInException)
			{ }
		}

		private void EndSession(LogOutType type)
		{
			object user;
			lock (_sync)
			{
				user = LoggedInUser;
				if (user == null) throw new UserNotLoggedInException();
				LoggedInUser = null;
				_logOutTimer.Stop();
			}
			// The event is raised after the lock is released, so handlers don't block other
			// threads; the local copy guards against a handler being removed meanwhile.
			var handler = LoggedOut;
			if (handler != null) handler(this, new LogOutEventArgs(user, type));
		}

		/// <summary>
		/// Callers hold _sync. Example: a SessionDuration of 15 gives an Interval of 900000 ms.
		/// </summary>
		private void RestartLogOutTimer()
		{
			_logOutTimer.Stop();
			if (LoggedInUser != null && _sessionDuration > 0)
			{
				_logOutTimer.Interval = TimeSpan.FromMinutes(_sessionDuration).TotalMilliseconds;
				_logOutTimer.Start();
			}
		}

		#region IUserManagement

		public bool TryStartEditingSession()
		{
			lock (_sync)
			{
				// Test and set happen under one lock, so only one caller gets true until
				// CloseSession.
				if (_isEditingSessionOpened) return false;
				_isEditingSessionOpened = true;
				return true;
			}
		}

		public void CloseSession()
		{
			lock (_sync)
			{
				_isEditingSessionOpened = false;
			}
		}

		public IEnumerable<IUserSettings> GetUsers()
		{
			ValidateState();
			lock (_sync)
			{
				return _users.User.Select(u => (IUserSettings)new XmlUserSettings(u, Decrypt)).ToList();
			}
		}

		/// <summary>
		/// Null for an unknown user name.
		/// </summary>
		public virtual IUserSettings GetUserSettings(string userName)
		{
			ValidateState();
			lock (_sync)
			{
				var user = FindUser(userName);
				return user == null ? null : new XmlUserSettings(user, Decrypt);
			}
		}

		public void CreateUser(IUserSettings settings)
		{
			ChangeUsers(() =>
			{
				if (FindUser(settings.UserName) != null)
					throw new InvalidOperationException(String.Format("User {0} already exists", settings.UserName));
				_users.User = _users.User.Concat(new[] { ToStoredUser(settings) }).ToArray();
			});
		}

		public void UpdateUser(IUserSettings settings)
		{
			// GetUser throws for an unknown name, and the record keeps its place in the array.
			// ToStoredUser encrypts the settings' password and history, so these must be plain
			// text.
			ChangeUsers(() => _users.User[Array.IndexOf(_users.User, GetUser(settings.UserName))] = ToStoredUser(settings));
		}

		/// <summary>
		/// The old password goes first into the history, which is not trimmed here.
		/// </summary>
		public void SetUserPassword(string userName, string password)
		{
			ChangeUsers(() =>
			{
				var user = GetUser(userName);
				// The replaced value is copied as stored, already encrypted. Example: history [h1,
				// h2] with current password p becomes [p, h1, h2].
				user.PasswordHistory = new[] { new UsersUserRecord { Password = user.Password } }.Concat(user.PasswordHistory).ToArray();
				user.Password = Encrypt(password);
				user.LastPasswordChange = DateTime.UtcNow;
			});
		}

		public void SetUserEnabledState(string userName, bool state)
		{
			ChangeUsers(() => GetUser(userName).Enabled = state);
		}

		public void SetUserLockedState(string userName, bool state)
		{
			ChangeUsers(() => GetUser(userName).Locked = state);
		}

		/// <summary>
		/// A user signed in from outside the file, as WindowsAuthentication allows, has no record
		/// to keep the summary in.
		/// </summary>
		public void SetUserLoginSummary(string userName, string lastLoginAttempt)
		{
			ChangeUsers(() =>
			{
				var user = FindUser(userName);
				if (user != null) user.LastLoginAttempt = lastLoginAttempt;
			});
		}

		#endregion

		/// <summary>
		/// Each change and its Save run under one lock. A change that throws skips Save; if Save
		/// throws, the in-memory change stays while the file keeps its old content.
		/// </summary>
		private void ChangeUsers(Action change)
		{
			ValidateState();
			lock (_sync)
			{
				change();
				Save();
			}
		}

		private UsersUser FindUser(string userName)
		{
			return _users.User.FirstOrDefault(u => u.UserName == userName);
		}

		private UsersUser GetUser(string userName)
		{
			var user = FindUser(userName);
			if (user == null) throw new InvalidOperationException(String.Format("User {0} does not exist", userName));
			return user;
		}

		private UsersUser ToStoredUser(IUserSettings settings)
		{
			return new UsersUser
			{
				UserName = settings.UserName,
				FullName = settings.FullName,
				Password = Encrypt(settings.Password),
				Enabled = settings.IsEnabled,
				Locked = settings.IsLocked,
				Group = settings.Group,
				Level = settings.Level.Map(),
				LastPasswordChange = settings.LastPasswordChange,
				LastLoginAttempt = settings.LastLoginAttempt,
				PasswordHistory = (settings.PasswordHistory ?? new string[0]).Select(p => new UsersUserRecord { Password = Encrypt(p) }).ToArray()
			};
		}

		private void Save()
		{
			ConfigSerializer.Serialize(_usersFilePath, _users);
		}

		/// <summary>
		/// AES with the SHA-256 of EncryptionKey as key; the random IV goes before the cipher text,
		/// all in Base64.
		/// </summary>
		private string Encrypt(string password)
		{
			// Null and empty values are stored unchanged, and Decrypt reads them back as an empty
			// string.
			if (!_encryptPassword || string.IsNullOrEmpty(password)) return password;
			using (var aes = CreateAes())
			using (var encryptor = aes.CreateEncryptor())
			{
				var plain = Encoding.UTF8.GetBytes(password);
				// Aes.Create gives a random IV and, by default, CBC with PKCS7 padding. Example: a
				// 5-byte password pads to 16 cipher bytes after a 16-byte IV, so 32 bytes become
				// 44 Base64 characters.
				return Convert.ToBase64String(aes.IV.Concat(encryptor.TransformFinalBlock(plain, 0, plain.Length)).ToArray());
			}
		}

		private string Decrypt(string stored)
		{
			if (string.IsNullOrEmpty(stored)) return "";
			if (!_encryptPassword) return stored;
			using (var aes = CreateAes())
			{
				var data = Convert.FromBase64String(stored);
				// BlockSize is 128 bits, so the first 16 bytes are the IV written by Encrypt and
				// the rest is cipher text.
				aes.IV = data.Take(aes.BlockSize / 8).ToArray();
				using (var decryptor = aes.CreateDecryptor())
				{
					var cipher = data.Skip(aes.BlockSize / 8).ToArray();
					return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
				}
			}
		}

		private Aes CreateAes()
		{
			var aes = Aes.Create();
			using (var sha = SHA256.Create())
			{
				// SHA-256 gives 32 bytes, so the key is always 256 bits whatever the length of
				// EncryptionKey.
				aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(_encryptionKey ?? ""));
			}
			return aes;
		}

		public void Dispose()
		{
			_logOutTimer.Dispose();
		}
	}
}
