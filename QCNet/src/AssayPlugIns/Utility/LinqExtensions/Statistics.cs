using System;
using System.Collections.Generic;
using System.Linq;

namespace AssayPlugIns.Utility.LinqExtensions
{
	/// <summary>
	/// Statistics extensions.
	/// </summary>
	public static class Statistics
	{
		#region Variance

		/// <summary>
		/// Calculates the sample variance of a collection of doubles.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <returns>The sample variance.</returns>
		public static double SampleVariance(this IEnumerable<double> source)
		{
			if (source == null)
			{
				throw new ArgumentNullException();
			}
			var count = source.Count();
			// One item would divide by zero (n - 1). An empty source is not caught here; it fails
			// in Average.
			if (count == 1)
			{
				throw new ArgumentException("Cannot find SampleVariance of 1 item");
			}
			var mean = source.Average();
			// Dividing by n - 1 gives the sample (Bessel-corrected) variance, e.g. 2, 4, 6 have
			// mean 4, squared deviations summing to 8, and variance 8 / 2 = 4.
			return source.Aggregate(0.0, (subtotal, item) => subtotal + (item - mean) * (item - mean), totalSum => totalSum / (count - 1));
		}

		/// <summary>
		/// Calculates the population variance of a collection of doubles.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <returns>The population variance.</returns>
		public static double PopulationVariance(this IEnumerable<double> source)
		{
			if (source == null)
			{
				throw new ArgumentNullException();
			}
			// The source is enumerated several times, so a lazy sequence is evaluated again on
			// each pass.
			var mean = source.Average();
			// Dividing by n gives the population variance, e.g. 2, 4, 6 give 8 / 3.
			return source.Aggregate(0.0, (subtotal, item) => subtotal + (item - mean) * (item - mean), totalSum => totalSum / source.Count());
		}

		#endregion

		#region Standard Deviation

		/// <summary>
		/// Sample standard deviation of a collection of doubles.
		/// </summary>
		/// <param name="source">Collection of doubles to standard deviate.</param>
		/// <returns>The sample standard deviation.</returns>
		public static double SampleStandardDeviation(this IEnumerable<double> source)
		{
			double variance = SampleVariance(source);

			return Math.Sqrt(variance);
		}

		/// <summary>
		/// Discover the sample standard deviation of doubles selected from a generic collection
		/// </summary>
		/// <typeparam name="T">the type of the generic collection values</typeparam>
		/// <param name="source">the generic collection that contains values to standard deviate</param>
		/// <param name="selector">selects the values to standard deviate from the generic</param>
		/// <returns>The sample standard deviation of the selected values</returns>
		public static double SampleStandardDeviation<T>(this IEnumerable<T> source, Func<T, double> selector)
		{
			return SampleStandardDeviation(source.Select(selector));
		}

		/// <summary>
		/// Population standard deviation of a collection of doubles.
		/// </summary>
		/// <param name="source">Collection of doubles to standard deviate.</param>
		/// <returns>The population standard deviation.</returns>
		public static double PopulationStandardDeviation(this IEnumerable<double> source)
		{
			double variance = PopulationVariance(source);

			return Math.Sqrt(variance);
		}

		/// <summary>
		/// Discover the population standard deviation of doubles selected from a generic collection
		/// </summary>
		/// <typeparam name="T">the type of the generic collection values</typeparam>
		/// <param name="source">the generic collection that contains values to standard deviate</param>
		/// <param name="selector">selects the values to standard deviate from the generic</param>
		/// <returns>The population standard deviation of the specific values.</returns>
		public static double PopulationStandardDeviation<T>(this IEnumerable<T> source, Func<T, double> selector)
		{
			return PopulationStandardDeviation(source.Select(selector));
		}

		/// <summary>
		/// Sample percentage CV of doubles.
		/// </summary>
		/// <param name="source">Collection of doubles to standard deviate.</param>
		/// <returns>The standard deviation %CV.</returns>
		public static double SamplePercentageCV(this IEnumerable<double> source)
		{
			double mean = source.Average();
			// A zero mean returns 0 instead of dividing by zero, e.g. -1, 1 report a CV of 0
			// although they vary.
			if (mean == 0.0)
			{
				return 0.0;
			}
			double sd = SampleStandardDeviation(source);

			// The CV is the SD as a percentage of the mean, e.g. sd 2 and mean 100 give 2.
			return (100 * sd / mean);
		}

		/// <summary>
		/// Sample standard error of doubles.
		/// </summary>
		/// <param name="source">Collection of doubles to standard deviate.</param>
		/// <returns>The standard error.</returns>
		public static double SampleStandardError(this IEnumerable<double> source)
		{
			int count = source.Count();
			// Fewer than two values return 0 instead of throwing, as the sample SD would.
			if (count < 2)
			{
				return 0.0;
			}
			double sd = SampleStandardDeviation(source);

			// Standard error is sd / sqrt(n), e.g. sd 4 and n 4 give 2.
			return sd / Math.Sqrt(count);
		}

		#endregion

		/// <summary>
		/// Find the median - average of 2 middle values if even number of elements - in source.
		/// </summary>
		/// <typeparam name="T">Type of the source elements.</typeparam>
		/// <param name="source">The source.</param>
		/// <returns>The median value</returns>
		public static double Median<T>(this IEnumerable<T> source) where T : struct
		{
			// Reusing an existing array avoids a copy and keeps later passes from running a lazy
			// source again.
			T[] array = source as T[] ?? source.ToArray();
			int count = array.Count();
			if (count == 0)
			{
				throw new ArgumentException();
			}
			var sortedArray = array.OrderBy(n => n);
			// For an odd count the middle index is the median; for an even count it is the upper
			// of the two middle values, e.g. count 4 gives index 2, averaged with index 1.
			int middleIndex = count / 2;
			var middleValue = Convert.ToDouble(sortedArray.ElementAt(middleIndex));
			if (count % 2 == 0)
				return (Convert.ToDouble(sortedArray.ElementAt(middleIndex - 1)) +
					   middleValue) / 2;
			else
				return middleValue;
		}
	}
}
