/*
 * A COM configuration reader that exposes a matrix count and, through the MatrixName indexer, each
 * matrix's name by number.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MHLDLib
{
	[Guid("80194464-9F89-11D4-83EC-0050DAE00239")]
	[TypeIdentifier]
	[ComImport]
	public interface IReadConfigurationMantaUsage
	{
		int NoMatrices { [DispId(21)] get; }

		[IndexerName("MatrixName")]
		string this[[In] int lzMatrixNumber] { [return: MarshalAs(UnmanagedType.BStr)] [DispId(25)] get; }
	}
}
