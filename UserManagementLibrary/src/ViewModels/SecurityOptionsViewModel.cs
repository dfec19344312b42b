/*
 * Holds editable copies of security settings for binding and validates them through IDataErrorInfo
 * using the DataAnnotations attributes on each property. Four settings have an on/off flag:
 * lock-out count, password aging, session duration and encryption key. A setting whose flag is off
 * is exempt from validation and is exported as 0 or an empty key. The constructor derives the
 * lock-out, aging and session flags from their stored values, so 0 means off, and each flag setter
 * also raises change for its dependent property so bound views requery that property's error.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using GalaSoft.MvvmLight;
using MyAssays.PlugIns.Interfaces.Security;
using UserManagementLibrary.DataModels;

namespace UserManagementLibrary.ViewModels
{
	internal class SecurityOptionsViewModel : ViewModelBase, IDataErrorInfo
	{
		public bool IsLockOutEnabled
		{
			get { return _isLockOutEnabled; }
			set
			{
				if (_isLockOutEnabled == value) return;
				_isLockOutEnabled = value;
				RaisePropertyChanged("IsLockOutEnabled");
				RaisePropertyChanged("FailedLoginAttemptsCount");
			}
		}

		/// <summary>
		/// This range is checked only while lock-out is enabled; see GetIsPropertyActive.
		/// </summary>
		[Range(1, 16, ErrorMessage = "Number of unsuccessful login attempts should be between 1 and 16")]
		public int FailedLoginAttemptsCount
		{
			get { return _failedLoginAttemptsCount; }
			set
			{
				if (_failedLoginAttemptsCount == value) return;
				_failedLoginAttemptsCount = value;
				RaisePropertyChanged("FailedLoginAttemptsCount");
			}
		}

		public bool IsAgingEnabled
		{
			get { return _isAgingEnabled; }
			set
			{
				if (_isAgingEnabled == value) return;
				_isAgingEnabled = value;
				RaisePropertyChanged("IsAgingEnabled");
				RaisePropertyChanged("PasswordAging");
			}
		}

		[Range(1, int.MaxValue, ErrorMessage = "Password aging should be a positive number")]
		public int PasswordAging
		{
			get { return _passwordAging; }
			set
			{
				if (_passwordAging == value) return;
				_passwordAging = value;
				RaisePropertyChanged("PasswordAging");
			}
		}

		[Range(0, 32, ErrorMessage = "Password history count should be between 0 and 32")]
		public int PasswordHistoryCount
		{
			get { return _passwordHistoryCount; }
			set
			{
				if (_passwordHistoryCount == value) return;
				_passwordHistoryCount = value;
				RaisePropertyChanged("PasswordHistoryCount");
			}
		}

		[Range(1, 32, ErrorMessage = "Password minimum length should be between 1 and 32")]
		public int PasswordMinLength
		{
			get { return _passwordMinLength; }
			set
			{
				if (_passwordMinLength == value) return;
				_passwordMinLength = value;
				RaisePropertyChanged("PasswordMinLength");
			}
		}

		public bool IsSessionEnabled
		{
			get { return _isSessionEnabled; }
			set
			{
				if (_isSessionEnabled == value) return;
				_isSessionEnabled = value;
				RaisePropertyChanged("IsSessionEnabled");
				RaisePropertyChanged("SessionDuration");
			}
		}

		[Range(1, int.MaxValue, ErrorMessage = "Session duration should be a positive number")]
		public int SessionDuration
		{
			get { return _sessionDuration; }
			set
			{
				if (_sessionDuration == value) return;
				_sessionDuration = value;
				RaisePropertyChanged("SessionDuration");
			}
		}

		public bool EncryptPassword
		{
			get { return _encryptPassword; }
			set
			{
				if (_encryptPassword == value) return;
				_encryptPassword = value;
				RaisePropertyChanged("EncryptPassword");
				RaisePropertyChanged("EncryptionKey");
			}
		}

		[Required(AllowEmptyStrings = false, ErrorMessage = "The encryption key should be a non-empty string")]
		public string EncryptionKey
		{
			get { return _encryptionKey; }
			set
			{
				if (_encryptionKey == value) return;
				_encryptionKey = value;
				RaisePropertyChanged("EncryptionKey");
			}
		}

		public bool IsPasswordManagementAvailable { get; private set; }

		private readonly ValidationContext _validationContext;
		private bool _isLockOutEnabled;
		private int _failedLoginAttemptsCount;
		private bool _isAgingEnabled;
		private int _passwordAging;
		private int _passwordHistoryCount;
		private int _passwordMinLength;
		private bool _isSessionEnabled;
		private int _sessionDuration;
		private bool _encryptPassword;
		private string _encryptionKey;


		public SecurityOptionsViewModel(ISecurityOptions securityOptions, bool isPasswordManagementAvailable)
		{
			IsPasswordManagementAvailable = isPasswordManagementAvailable;
			// One context is reused for every property check, and the indexer sets its MemberName
			// each time.
			_validationContext = new ValidationContext(this, null, null);
			FailedLoginAttemptsCount = securityOptions.FailedLoginAttemptsCount;
			// The value is set before its flag so the flag can be derived; a stored 5 gives
			// lock-out on with 5, and a stored 0 gives it off.
			IsLockOutEnabled = FailedLoginAttemptsCount > 0;
			PasswordAging = securityOptions.PasswordAging;
			IsAgingEnabled = PasswordAging > 0;
			PasswordHistoryCount = securityOptions.PasswordHistoryCount;
			PasswordMinLength = securityOptions.PasswordMinLength;
			SessionDuration = securityOptions.SessionDuration;
			IsSessionEnabled = SessionDuration > 0;
			EncryptPassword = securityOptions.EncryptPassword;
			EncryptionKey = securityOptions.EncryptionKey;
		}

		public ISecurityOptions Export()
		{
			// Disabled settings export as 0, so lock-out off with a count of 5 exports 0 and is
			// read back as disabled.
			return new SecurityOptions(
				IsLockOutEnabled ? FailedLoginAttemptsCount : 0,
				IsSessionEnabled ? SessionDuration : 0,
				PasswordHistoryCount,
				IsAgingEnabled ? PasswordAging : 0,
				PasswordMinLength,
				EncryptPassword,
				EncryptPassword ? EncryptionKey : ""
				);
		}

		/// <summary>
		/// Returns null for inactive or unknown names; otherwise it validates the current value
		/// against that property's attributes and returns the first message. For example,
		/// PasswordMinLength 0 gives the 1 to 32 message.
		/// </summary>
		public string this[string columnName]
		{
			get
			{
				if (!GetIsPropertyActive(columnName))
				{
					return null;
				}

				var columnProperty = GetType().GetProperty(columnName);
				if (columnProperty == null) return null;
				var validationResults = new List<ValidationResult>();
				// MemberName must name the property so the Validator picks up that property's
				// attributes.
				_validationContext.MemberName = columnName;
				var value = columnProperty.GetValue(this, null);
				Validator.TryValidateProperty(value, _validationContext, validationResults);
				return validationResults.Any() ? validationResults.First().ErrorMessage : null;
			}
		}

		private bool GetIsPropertyActive(string columnName)
		{
			switch (columnName)
			{
				case "FailedLoginAttemptsCount":
					return IsLockOutEnabled;
				case "PasswordAging":
					return IsAgingEnabled;
				case "SessionDuration":
					return IsSessionEnabled;
				case "EncryptionKey":
					return EncryptPassword;
			}
			// PasswordHistoryCount, PasswordMinLength and any other name are always validated.
			return true;
		}

		/// <summary>
		/// Returns the first error in this fixed order, or null when every active setting is valid.
		/// </summary>
		public string Error
		{
			// ReSharper disable ConditionIsAlwaysTrueOrFalse
			// ReSharper disable ExpressionIsAlwaysNull
			get { return this["FailedLoginAttemptsCount"] ?? this["PasswordAging"] ?? this["PasswordHistoryCount"]
				?? this["PasswordMinLength"] ?? this["SessionDuration"] ?? this["EncryptionKey"]; }
			// ReSharper restore ConditionIsAlwaysTrueOrFalse
			// ReSharper restore ExpressionIsAlwaysNull
		}
	}
}
