/*
 * Describes one transform output variable through a read-write short name and description, both
 * passed as BSTR strings and reached by DispIds 1 and 2.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TRANSFORMSLib
{
	[Guid("F7AEBB71-502F-11D5-84D3-0050DAE00239")]
	[TypeIdentifier]
	[ComImport]
	public interface ITransformOutputVariableDetail
	{
		string Description { [return: MarshalAs(UnmanagedType.BStr)] [DispId(2)] get; [DispId(2)] [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }

		string ShortName { [return: MarshalAs(UnmanagedType.BStr)] [DispId(1)] get; [DispId(1)] [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }
	}
}
