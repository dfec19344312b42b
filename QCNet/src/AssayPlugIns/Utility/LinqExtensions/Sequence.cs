using System;
using System.Collections.Generic;

namespace AssayPlugIns.Utility.LinqExtensions
{
	/// <summary>
	/// LINQ extensions for sequences.
	/// </summary>
	public static class Sequence
	{
		/// <summary>
		/// Returns true is sequence is made up of an unbroken range from start value...
		/// e.g. 3,4,5,6 is a contiguous set but 3,5,6,6
		/// </summary>
		/// <param name="sequence">The sequence of integers.</param>
		/// <param name="startValue">The expected start value.</param>
		/// <returns><code>true</code> if there are no gaps in the sequence; <code>false</code> otherwise</returns>
		public static bool IsContiguous(this IEnumerable<int> sequence, int startValue = 1)
		{
			// Each value must equal the one before plus one, so order counts as well as
			// membership: 3,4,5 passes but 4,3,5 and 3,3,4 fail.
			var expectedValue = startValue;
			foreach (var value in sequence)
			{
				if (value != expectedValue)
				{
					return false;
				}
				expectedValue++;
			}
			// An empty sequence counts as contiguous.
			return true;
		}

		/// <summary>
		/// The 0-based index of the first element that matches, or -1 if none does.
		/// </summary>
		public static int IndexWhere<T>(this IEnumerable<T> source, Func<T, bool> predicate)
		{
			var index = 0;
			foreach (var item in source)
			{
				if (predicate(item)) return index;
				index++;
			}
			return -1;
		}

		/// <summary>
		/// The 0-based indexes of every element that matches, in ascending order.
		/// </summary>
		public static IEnumerable<int> IndexesWhere<T>(this IEnumerable<T> source, Func<T, bool> predicate)
		{
			var index = 0;
			foreach (var item in source)
			{
				if (predicate(item)) yield return index;
				index++;
			}
		}
	}
}
