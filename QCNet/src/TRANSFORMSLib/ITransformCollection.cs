/*
 * A COM collection of transforms with a count and an enumerator, usable in a foreach loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TRANSFORMSLib
{
	[TypeIdentifier]
	[DefaultMember("Item")]
	[ComImport]
	[Guid("563ADD49-F76D-11D4-847B-0050DAE00239")]
	public interface ITransformCollection : IEnumerable
	{
		int Count { [DispId(1)] get; }

		/// <summary>
		/// DispId -4 marks the COM enumerator, and the custom marshaler wraps its IEnumVARIANT as a
		/// .NET IEnumerator.
		/// </summary>
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[DispId(-4)]
		IEnumerator GetEnumerator();
	}
}
