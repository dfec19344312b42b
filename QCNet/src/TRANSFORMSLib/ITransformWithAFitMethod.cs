/*
 * An IUnknown-based COM interface exposing a read-write fit method object; calls bind by vtable
 * slot in member order, not by DispId.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TRANSFORMSLib
{
	[TypeIdentifier]
	[Guid("13FE282D-7902-4641-93E2-12D84D03961C")]
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface ITransformWithAFitMethod
	{
		object FitMethod {
			[DispId(2)] [return: MarshalAs(UnmanagedType.IUnknown)] get; [DispId(2)] [param: In] [param: MarshalAs(UnmanagedType.IUnknown)] set;
		}
	}
}
