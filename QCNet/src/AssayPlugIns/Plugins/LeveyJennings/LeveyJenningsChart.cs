using System;
using System.Xml.Linq;
using System.Linq;
using AssayPlugIns.Utility.LinqExtensions;
using AssayPlugIns.ReportElements;
using System.Collections.Generic;

namespace AssayPlugIns.Plugins.LeveyJennings
{
	/// <summary>
	/// Used to create the LJ chart.
	/// </summary>
	internal class LeveyJenningsChart
	{
		#region Properties

		/// <summary>
		/// Gets the report generator XML namespace.
		/// </summary>
		public static XNamespace XNamespaceExr
		{
			get { return exr; }
		}
		static readonly XNamespace exr = "http://www.normerex.com/ReportExcelRender";

		#endregion

		/// <summary>
		/// Creates an indexed version of a scatter xy chart that is used to produce a Levey Jennings chart.
		/// </summary>
		/// <param name="numSdsToShow">The number of standard deviations to show.</param>
		/// <param name="observationDescription">The observation description (may be <code>string.empty</code>).</param>
		/// <param name="includedObservationResults">The included observations.</param>
		/// <param name="indexObservationsToHighlight">Contains the index of the observations that lie outside the specified number of standard deviations.</param>
		/// <param name="targetSheetName">Name of the target sheet.</param>
		/// <returns>An XML element.</returns>
		public static XElement CreateLeveyJenningsChart(int numSdsToShow,
			string observationDescription, double[] includedObservationResults,
			out int[] indexObservationsToHighlight, string targetSheetName = "")
		{
			// Average throws on an empty array, so at least one result is required;
			// SampleStandardDeviation below also throws for exactly one, so two or more results
			// are needed.
			var mean = includedObservationResults.Average();

			var sd = includedObservationResults.SampleStandardDeviation();

			// The Y axis must cover the data and both limit lines, so the extremes of each go into
			// one list before the scale is chosen.
			var chartBoundaries = new List<double>();

			chartBoundaries.Add(includedObservationResults.Min());
			chartBoundaries.Add(includedObservationResults.Max());
			// These limits are the same ones used for flagging, e.g. mean 100, sd 2 and
			// numSdsToShow 2 give 96 to 104.
			var upperRange = mean + (sd * numSdsToShow);
			var lowerRange = mean - (sd * numSdsToShow);
			chartBoundaries.Add(upperRange);
			chartBoundaries.Add(lowerRange);

			// A margin of 1% of each extreme keeps the outermost point or line off the axis edge,
			// e.g. 96 to 104 becomes 95.04 to 105.04, and -104 to -96 becomes -105.04 to -95.04.
			var chartScaleMin = chartBoundaries.Min() - Math.Abs(chartBoundaries.Min()) * 0.01;
			var chartScaleMax = chartBoundaries.Max() + Math.Abs(chartBoundaries.Max()) * 0.01;

			// Results exactly on a limit are not flagged; only values strictly outside are.
			// IndexesWhere is assumed to give each flagged result's position in the array.
			indexObservationsToHighlight = includedObservationResults
				.IndexesWhere(x => x > upperRange || x < lowerRange)
				.ToArray();

			var yAxisLabel = "Result";
			// An empty or null description falls back to the "Result" label.
			if(!string.IsNullOrEmpty(observationDescription))
			{
				yAxisLabel = observationDescription;
			}

			return new XElement("Chart",
				new XAttribute("Id", "Chart"),
				ReportElementHelpers.AddSheetNameIfSpecified(XNamespaceExr, targetSheetName),
				new XAttribute("Type", "ScatterXY"),
				new XAttribute("Title", "Levey–Jennings"),
				new XAttribute("LegendPosition", "Bottom"),
				new XAttribute(XNamespaceExr + "Width", "8"),
				new XElement("Axis",
					new XAttribute("Id", "X"),
					new XAttribute("Type", "Lin"),
					new XAttribute("Title", "Observation"),
					new XAttribute("Min", "1"),
					new XAttribute("Max", includedObservationResults.Length.ToString())),
				new XElement("Axis",
					new XAttribute("Id", "Y"),
					new XAttribute("Type", "Lin"),
					new XAttribute("Title", yAxisLabel),
					// In the current culture, as the points are and as XmlToExcel reads them.
					new XAttribute("Min", chartScaleMin.ToString()),
					new XAttribute("Max", chartScaleMax.ToString())),
				new XElement("FitLine", new XAttribute("Type", "Defined")),
				new XElement("Data", CreateLeveyJenningsSeries(includedObservationResults, mean, sd, numSdsToShow)));
		}

		/// <summary>
		/// Creates the levey jennings series.
		/// </summary>
		/// <param name="evaluations">The evaluations.</param>
		/// <param name="mean">The mean.</param>
		/// <param name="sd">The sd.</param>
		/// <param name="numSdsToShow">The num sds to show.</param>
		/// <returns>A sequence of <see cref="XElement"/>.</returns>
		private static IEnumerable<XElement> CreateLeveyJenningsSeries(
			double[] evaluations, double mean, double sd, int numSdsToShow)
		{
			// The data series comes first, and its points are numbered from 1 so they line up with
			// the X axis that runs from 1 to the result count.
			yield return new XElement("Series",
				new XAttribute("Name", "Data"),
				new XAttribute("Type", "General"),
				new XAttribute(XNamespaceExr + "Hidden", true),
				new XElement("Appearance", new XAttribute("MarkerColour", "Blue"), new XAttribute("LineColour", "Blue"), new XAttribute("Marker", "Diamond")),
				CreateInputDataPoints(evaluations)
				);

			// Every horizontal line spans the same range as the X axis, from the first observation
			// to the last.
			const int minX = 1;
			var maxX = evaluations.Length;

			yield return NewHorizontalLineSeries(minX, maxX, mean, "Mean", "Black", "Solid");

			// Each level adds a +n and a -n pair, with a dash style per level; values above 3 draw
			// no more than three pairs, and 0 or less draws only the mean.
			if (numSdsToShow >= 1)
			{
				foreach (var element in CreateLeveyJenningsSdSeries(minX, maxX, mean, sd, 1, "Dot"))
				{
					yield return element;
				}
			}

			if (numSdsToShow >= 2)
			{
				foreach (var element in CreateLeveyJenningsSdSeries(minX, maxX, mean, sd, 2, "Dash"))
				{
					yield return element;
				}
			}

			if (numSdsToShow >= 3)
			{
				foreach (var element in CreateLeveyJenningsSdSeries(minX, maxX, mean, sd, 3, "DashDot"))
				{
					yield return element;
				}
			}
		}

		/// <summary>
		/// Creates the levey jennings sd series.
		/// </summary>
		/// <param name="minX">The min X value to show.</param>
		/// <param name="maxX">The max X value to show.</param>
		/// <param name="mean">The mean.</param>
		/// <param name="sd">The sd.</param>
		/// <param name="factor">The factor.</param>
		/// <param name="lineDashType">The line dash type.</param>
		/// <returns>A sequence of <see cref="XElement"/>.</returns>
		private static IEnumerable<XElement> CreateLeveyJenningsSdSeries(int minX, int maxX,
			double mean, double sd, int factor, string lineDashType)
		{
			// The label shows the multiple with a sign, e.g. factor 2 gives "+2 * SD" and "-2 *
			// SD".
			yield return NewHorizontalLineSeries(minX, maxX, mean + (factor * sd), string.Format("+{0} * SD", factor), "Red", lineDashType);
			yield return NewHorizontalLineSeries(minX, maxX, mean - (factor * sd), string.Format("-{0} * SD", factor), "Red", lineDashType);
		}

		/// <summary>
		/// Creates the horizontal line series.
		/// </summary>
		/// <param name="minX">The min X.</param>
		/// <param name="maxX">The max X.</param>
		/// <param name="y">The y.</param>
		/// <param name="seriesName">Name of the series.</param>
		/// <param name="colour">The colour.</param>
		/// <param name="lineDashType">Type of the line dash.</param>
		/// <returns>An XML element.</returns>
		private static XElement NewHorizontalLineSeries(int minX,
			int maxX, double y, string seriesName, string colour, string lineDashType)
		{
			// Two points, one at each end of the X range with the same Y, make the line
			// horizontal; the marker is off so only the line shows.
			return new XElement("Series",
				new XAttribute("Name", seriesName),
				new XAttribute("Type", "General"),
				new XAttribute(XNamespaceExr + "Hidden", true),
				new XElement("Appearance", new XAttribute("LineColour", colour), new XAttribute("LineWidth", "2.25"), new XAttribute("LineDashType", lineDashType), new XAttribute("Marker", "None")),
				CreateDataPointElement(minX.ToString(), y.ToString()),
				CreateDataPointElement(maxX.ToString(), y.ToString()));
		}
		/// <summary>
		/// Creates the input data points.
		/// </summary>
		/// <param name="observations">The observations.</param>
		/// <returns>A sequence of <see cref="XElement"/>.</returns>
		private static IEnumerable<XElement> CreateInputDataPoints(IEnumerable<double> observations)
		{
			int observationIndex = 1;
			foreach (var observation in observations)
			{
				// Values are formatted with the current culture.
				yield return CreateDataPointElement(
					observationIndex.ToString(), observation.ToString());

				observationIndex++;
			}
		}

		/// <summary>
		/// Creates a new <code>Element</code>.
		/// </summary>
		/// <param name="x">The x value.</param>
		/// <param name="y">The y value.</param>
		private static XElement CreateDataPointElement(string x, string y)
		{
			return new XElement("Point", new XAttribute("X", x), new XAttribute("Y", y));
		}
	}
}
