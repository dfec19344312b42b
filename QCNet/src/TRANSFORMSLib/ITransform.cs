/*
 * A COM transform exposing its output count, output-matrix names, output-variable count and
 * output-variable details; names and details travel as VARIANTs, so callers cast them.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TRANSFORMSLib
{
	[TypeIdentifier]
	[Guid("42A63B15-EC93-11D4-846C-0050DAE00239")]
	[ComImport]
	public interface ITransform
	{
		int NumOutputs { [DispId(8)] get; }

		object OutputMatrixNames { [return: MarshalAs(UnmanagedType.Struct)] [DispId(22)] get; [DispId(22)] [param: In] [param: MarshalAs(UnmanagedType.Struct)] set; }

		int NumOutputVariables { [DispId(40)] get; }

		object OutputVariableDetails { [return: MarshalAs(UnmanagedType.Struct)] [DispId(42)] get; }
	}
}
