/*
 * Static checks in the (value, ValidationContext) to ValidationResult shape that data-annotation
 * custom validation uses. Each check takes its extra input from context.ObjectInstance. That input
 * is either a plain value, such as an int minimum length or a string sequence history as
 * ChangePasswordWindow passes it, or a UserViewModel to read the value from. Success is
 * ValidationResult.Success, which is null, and callers test for null. A value that is not a
 * string, or an instance of the wrong kind, throws ArgumentException instead of producing a failed
 * result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using UserManagementLibrary.ViewModels;

namespace UserManagementLibrary.Helpers
{
	public static class CustomValidation
	{
		public static ValidationResult CheckUserNameUniqueness(object value, ValidationContext context)
		{
			// A null value also fails this type test and throws.
			if (!(value is string))
			{
				throw new ArgumentException("Argument of other type (string) was expected", "value");
			}

			string userName = (string)value;
			UserViewModel vm = context.ObjectInstance as UserViewModel;
			if (vm == null)
			{
				throw new ArgumentException("Context object instance is missing or incorrect");
			}
			// InvariantCulture comparison is case-sensitive, so "Bob" does not clash with "bob".
			return vm.UsedNames.Any(name => StringComparer.InvariantCulture.Equals(name, userName))
				? new ValidationResult("This user name is already in use. Please provide a unique user name.")
				: ValidationResult.Success;
		}

		public static ValidationResult CheckPasswordStrength(object value, ValidationContext context)
		{
			if (!(value is string))
			{
				throw new ArgumentException("Argument of other type (string) was expected", "value");
			}
			string password = (string)value;
			int minLength;
			// A boxed int takes precedence over a view model. Example: with a minimum of 8,
			// "secret1" has length 7 and fails with a message naming 8.
			if (context.ObjectInstance is int)
			{
				minLength = (int)context.ObjectInstance;
			}
			else
			{
				UserViewModel vm = context.ObjectInstance as UserViewModel;
				if (vm == null)
				{
					throw new ArgumentException("Context object instance is missing or incorrect");
				}
				minLength = vm.SecurityOptions.PasswordMinLength;
			}
			// Length counts UTF-16 characters, and a minimum of zero or less accepts any string,
			// including an empty one.
			return password.Length >= minLength
				? ValidationResult.Success
				: new ValidationResult(string.Format("Password is too weak. Minimum allowed length is {0} characters", minLength));
		}

		public static ValidationResult CheckPasswordUniqueness(object value, ValidationContext context)
		{
			if (!(value is string))
			{
				throw new ArgumentException("Argument of other type (string) was expected", "value");
			}
			string password = (string)value;
			IList<string> passwordHistory;
			// An existing IList is used as it is, while any other string sequence is copied to a
			// list first.
			if (context.ObjectInstance is IEnumerable<string>)
			{
				passwordHistory = context.ObjectInstance is IList<string>
									  ? (IList<string>)context.ObjectInstance
									  : ((IEnumerable<string>)context.ObjectInstance).ToList();
			}
			else
			{
				UserViewModel vm = context.ObjectInstance as UserViewModel;
				if (vm == null)
				{
					throw new ArgumentException("Context object instance is missing or incorrect");
				}
				passwordHistory = vm.PasswordHistory.ToList();
			}
			// Contains uses default string equality, which is exact and case-sensitive, against
			// every entry in the history.
			return passwordHistory.Contains(password)
				? new ValidationResult("The new password cannot be applied because it has already been used. Please provide a new password that has not been used previously.")
				: ValidationResult.Success;
		}
	}
}
