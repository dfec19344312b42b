/*
 * A COM collection of plate layouts; Item, the default member through DispId 0, takes and returns
 * VARIANTs, so callers must cast the returned object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TEMPLATESLib
{
	[Guid("F1E448C0-273E-11D4-834D-0050DAE00239")]
	[DefaultMember("Item")]
	[TypeIdentifier]
	[ComImport]
	public interface IPlateLayouts : IEnumerable
	{
		int Count { [DispId(1)] get; }

		[return: MarshalAs(UnmanagedType.Struct)]
		[DispId(0)]
		object Item([In][MarshalAs(UnmanagedType.Struct)] object ElementNo);
	}
}
