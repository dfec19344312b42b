/*
 * An enumerable COM plate layout whose indexer and get_DetailLowestGroupNumOfType method both take
 * a well-type index and return integer group data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TEMPLATESLib
{
	[Guid("F1E448B9-273E-11D4-834D-0050DAE00239")]
	[TypeIdentifier]
	[ComImport]
	public interface IPlateLayout : IEnumerable
	{
		[IndexerName("DetailGroupsOfWellType")]
		int this[[In] int lWellTypeIndex] { [DispId(13)] get; }

		[SpecialName]
		[DispId(14)]
		int get_DetailLowestGroupNumOfType([In] int lWellTypeIndex);
	}
}
