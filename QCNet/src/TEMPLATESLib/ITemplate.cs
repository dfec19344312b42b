/*
 * A COM template with well-type codes; selected well types and the well-types manager can be read
 * and set, while plate layouts to read come back as IDispatch.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TEMPLATESLib
{
	/// <summary>
	/// These codes cross the COM boundary as plain integers, so the listed values must stay fixed.
	/// </summary>
	[TypeIdentifier("7c6cdc67-1d0e-11d4-833b-0050dae00239", "TEMPLATESLib.DAZ_IWELLTYPE")]
	public enum DAZ_IWELLTYPE : int
	{
		DAZ_IWELLTYPE_UNUSED = 0,
		DAZ_IWELLTYPE_STANDARD = 1,
		DAZ_IWELLTYPE_CONTROL = 2,
		DAZ_IWELLTYPE_BLANK = 3,
		DAZ_IWELLTYPE_UNKNOWN = 4,
		DAZ_IWELLTYPE_SPIKE = 5,
		DAZ_IWELLTYPE_USER = 6
	}

	[Guid("7C6CDC73-1D0E-11D4-833B-0050DAE00239")]
	[TypeIdentifier]
	[ComImport]
	public interface ITemplate
	{
		object SelectedWellTypes { [return: MarshalAs(UnmanagedType.Struct)] [DispId(14)] get; [DispId(14)] [param: In] [param: MarshalAs(UnmanagedType.Struct)] set; }

		object PlateLayoutsToRead { [return: MarshalAs(UnmanagedType.IDispatch)] [DispId(40)] get; }

		object WellTypesManager { [return: MarshalAs(UnmanagedType.IUnknown)] [DispId(46)] get; [DispId(46)] [param: In] [param: MarshalAs(UnmanagedType.IUnknown)] set; }
	}
}
