/*
 * Immutable value type that carries the security settings behind ISecurityOptions. The constructor
 * sets every value once, and each property returns one of them unchanged. No range check or unit
 * conversion happens here, so the consumers interpret the numbers.
 */
using MyAssays.PlugIns.Interfaces.Security;

namespace UserManagementLibrary.DataModels
{
	/// <summary>
	/// Being a struct, default(SecurityOptions) yields all counts zero, EncryptPassword false and
	/// EncryptionKey null.
	/// </summary>
	internal struct SecurityOptions : ISecurityOptions
	{
		private readonly int _failedLoginAttemptsCount;
		private readonly int _sessionDuration;
		private readonly int _passwordHistoryCount;
		private readonly int _passwordAging;
		private readonly int _passwordMinLength;
		private readonly bool _encryptPassword;
		private readonly string _encryptionKey;

		/// <summary>
		/// Accepts zero or negative counts as they are. For example, ChangePasswordWindow subtracts
		/// one from PasswordHistoryCount, and with a count of 0 it keeps only the current password.
		/// </summary>
		public SecurityOptions(int failedLoginAttemptsCount, int sessionDuration, int passwordHistoryCount, int passwordAging, int passwordMinLength, bool encryptPassword, string encryptionKey)
		{
			_failedLoginAttemptsCount = failedLoginAttemptsCount;
			_sessionDuration = sessionDuration;
			_passwordHistoryCount = passwordHistoryCount;
			_passwordAging = passwordAging;
			_passwordMinLength = passwordMinLength;
			_encryptPassword = encryptPassword;
			_encryptionKey = encryptionKey;
		}

		public int FailedLoginAttemptsCount
		{
			get { return _failedLoginAttemptsCount; }
		}

		public int SessionDuration
		{
			get { return _sessionDuration; }
		}

		public int PasswordHistoryCount
		{
			get { return _passwordHistoryCount; }
		}

		public int PasswordAging
		{
			get { return _passwordAging; }
		}

		public int PasswordMinLength
		{
			get { return _passwordMinLength; }
		}

		public bool EncryptPassword
		{
			get { return _encryptPassword; }
		}

		public string EncryptionKey
		{
			get { return _encryptionKey; }
		}
	}
}
