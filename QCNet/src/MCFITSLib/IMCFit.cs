/*
 * A read-only COM curve-fit object with a name, its coefficients by index, and its goodness-of-fit
 * measures by index.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MCFITSLib
{
	[Guid("125DF631-BE23-4448-AA5F-341D85B135E1")]
	[TypeIdentifier]
	[ComImport]
	public interface IMCFit
	{
		int NumCoeffs { [DispId(11)] get; }

		[IndexerName("CoeffName")]
		string this[[In] int lCoeffNum] { [return: MarshalAs(UnmanagedType.BStr)] [DispId(15)] get; }

		/// <summary>
		/// This COM indexed property getter is declared as a method because C# allows a type only
		/// one indexer.
		/// </summary>
		[return: MarshalAs(UnmanagedType.BStr)]
		[DispId(49)]
		[SpecialName]
		string get_GoodnessOfFitDesc([In] int lNum);

		string Name { [return: MarshalAs(UnmanagedType.BStr)] [DispId(1)] get; }

		int NumMeasuresOfGoodnessOfFit { [DispId(4)] get; }
	}
}
