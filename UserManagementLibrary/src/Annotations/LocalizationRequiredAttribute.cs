/*
 * Declares attributes that only mark code elements, such as nullability, format-string parameters,
 * property-changed raisers, contract annotations and required base types. Each one stores its
 * constructor arguments in read-only properties and has no behaviour of its own. Other files apply
 * NotNull to constructor parameters and NotifyPropertyChangedInvocator to the method that raises
 * PropertyChanged.
 */
using System;

namespace UserManagementLibrary.Annotations
{
	/// <summary>
	/// Indicates that marked element should be localized or not
	/// </summary>
	[AttributeUsage(AttributeTargets.All, Inherited = true, AllowMultiple = false)]
	public sealed class LocalizationRequiredAttribute : Attribute
	{
		/// <summary>
		/// Chains to the bool constructor with true, so a bare [LocalizationRequired] means
		/// localization is required.
		/// </summary>
		public LocalizationRequiredAttribute() : this(true)
		{}

		public LocalizationRequiredAttribute(bool required)
	{
		// Set only here; the private setter keeps the value fixed after construction.
		Required = required;
	}

		[UsedImplicitly]
		public bool Required { get; private set; }

		/// <summary>
		/// Equality depends on Required alone: null or an object of another type gives false, and
		/// any two instances with the same flag are equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			LocalizationRequiredAttribute attribute = obj as LocalizationRequiredAttribute;
			return attribute != null && attribute.Required == Required;
		}

		public override int GetHashCode()
		{
			// Delegates to Attribute's own hash implementation instead of hashing Required
			// directly.
			return base.GetHashCode();
		}
	}

	/// <summary>
	/// Indicates that string literal is meant to be formatted
	/// </summary>
	[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
	public sealed class StringFormatMethodAttribute : Attribute
	{
		/// <summary>
		/// The name is stored as given, without any check that such a parameter exists on the
		/// marked method.
		/// </summary>
		public StringFormatMethodAttribute(string formatParameterName)
		{
			FormatParameterName = formatParameterName;
		}

		[UsedImplicitly]
		public string FormatParameterName { get; private set; }
	}

	/// <summary>
	/// Indicates that parameter is an invoker delegate 
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter, Inherited = true, AllowMultiple = false)]
	public sealed class InvokerParameterNameAttribute : Attribute
	{
	}

	/// <summary>
	/// Indicates that method raises PropertyChanged event
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
	public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
	{
		public NotifyPropertyChangedInvocatorAttribute()
		{
		}

		/// <summary>
		/// Stores the name as given; the parameterless constructor above leaves ParameterName null.
		/// </summary>
		public NotifyPropertyChangedInvocatorAttribute(string parameterName)
		{
			ParameterName = parameterName;
		}

		[UsedImplicitly]
		public string ParameterName { get; private set; }
	}

	/// <summary>
	/// Allows to specify, where the attribute is applied
	/// </summary>
	[AttributeUsage(
		AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter |
		AttributeTargets.Delegate,
		Inherited = true,
		AllowMultiple = false)]
	public sealed class CanBeNullAttribute : Attribute
	{
	}

	/// <summary>
	/// Allows to specify, where the attribute is applied
	/// </summary>
	[AttributeUsage(
		AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter |
		AttributeTargets.Delegate,
		Inherited = true,
		AllowMultiple = false)]
	public sealed class NotNullAttribute : Attribute
	{
	}

	/// <summary>
	/// Describes contract annotation attribute
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
	public sealed class ContractAnnotationAttribute : Attribute
	{
		/// <summary>
		/// Chains with forceFullStates set to false.
		/// </summary>
		public ContractAnnotationAttribute([NotNull] string fdt) : this(fdt, false)
		{ }

		/// <summary>
		/// NotNull here is only an annotation; fdt is stored without a null check.
		/// </summary>
		public ContractAnnotationAttribute([NotNull] string fdt, bool forceFullStates)
		{
			FDT = fdt;
			ForceFullStates = forceFullStates;
		}

		public string FDT { get; private set; }

		public bool ForceFullStates { get; private set; }
	}

	/// <summary>
	/// Indicates that entity cannot have equality operator applied
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Struct, Inherited = true, AllowMultiple = false)]
	public sealed class CannotApplyEqualityOperatorAttribute : Attribute
	{
	}

	/// <summary>
	/// Indicates that class is base type (class, struct or interface) requirement to annotated one
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
	[BaseTypeRequired(typeof(Attribute))]
	public sealed class BaseTypeRequiredAttribute : Attribute
	{
		/// <summary>
		/// Wraps the single type in a one-element array. AllowMultiple is true, so several base
		/// types are expressed by applying the attribute several times.
		/// </summary>
		public BaseTypeRequiredAttribute(Type baseType)
	{
		BaseTypes = new[] { baseType };
	}

		public Type[] BaseTypes { get; private set; }
	}
}
