/*
 * A COM manager that holds a configured object and a template, both passed as settable IDispatch
 * references that callers cast to the interfaces they need.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TRANSFORMSLib
{
	[TypeIdentifier]
	[Guid("30EE204E-EE18-11D4-846E-0050DAE00239")]
	[ComImport]
	public interface ITransformManager
	{
		object Configured { [DispId(4)] [return: MarshalAs(UnmanagedType.IDispatch)] get; [DispId(4)] [param: In] [param: MarshalAs(UnmanagedType.IDispatch)] set; }

		object Template { [DispId(6)] [return: MarshalAs(UnmanagedType.IDispatch)] get; [DispId(6)] [param: In] [param: MarshalAs(UnmanagedType.IDispatch)] set; }
	}
}
