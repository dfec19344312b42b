/*
 * Builds an XML chart description of a tabular CUSUM for a run of observations: an upper and a
 * lower running sum measured against a target, plus horizontal limit lines at plus and minus
 * sdRange sample standard deviations. CreateCusumChart computes the sums once, reports through the
 * out array which observations have a sum outside the limits, pads the Y axis around the sums and
 * limits, and passes the same sums to the series builders. Points are numbered from 1 to match the
 * X axis, and all numbers are written with ToString in the current culture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using AssayPlugIns.ReportElements;
using AssayPlugIns.Utility.LinqExtensions;

namespace AssayPlugIns.Plugins.CusumChart
{
    internal class CusumChart
    {
        /// <summary>
        /// Namespace for renderer-specific attributes such as Width and Hidden; it is also passed
        /// to the sheet-name helper and exposed through XNamespaceExr.
        /// </summary>
        static readonly XNamespace exr = "http://www.normerex.com/ReportExcelRender";


        /// <summary>
        /// When targetValueIsMean is true, the passed targetValue is ignored and replaced by the
        /// average, which throws on an empty array. The allowance k is half the standard deviation;
        /// for example, sd 2 with sdRange 3 gives k 1 and limits at plus and minus 6.
        /// </summary>
        public static XElement CreateCusumChart(bool targetValueIsMean, double targetValue, int sdRange,
            string observationDescription, double[] includedObservationResults, out int[] indexObservationsToHighlight,
            string targetSheetName = "")
        {
            if (targetValueIsMean)
                targetValue = includedObservationResults.Average();

            var sd = includedObservationResults.SampleStandardDeviation();
            var cusumRange = sdRange*sd;

            var k = sd/2;

            // A fir of 0 starts both sums at zero. ToArray runs the lazy iterator once, so the
            // flagging, the Y range and the series all read the same values.
            var cPlusCMinus = CalculateCPlusCMinus(includedObservationResults, targetValue, k, 0).ToArray();

            // An observation is flagged when either of its sums lies outside the band from
            // -cusumRange to cusumRange.
            indexObservationsToHighlight = cPlusCMinus.IndexesWhere(x=>x.Item1 > cusumRange || x.Item1 < -cusumRange || x.Item2 > cusumRange || x.Item2 < -cusumRange).ToArray();

            double minY, maxY;
            DetermineYRange(cPlusCMinus, cusumRange, out minY, out maxY);

            var title = "Cumulative Sum";
            // The description goes on a second line of the Y axis title, while the chart title
            // stays fixed.
            if (!String.IsNullOrEmpty(observationDescription))
                title += String.Format("\r\n[{0}]", observationDescription);

            return new XElement("Chart", new XAttribute("Id", "Chart"),
                ReportElementHelpers.AddSheetNameIfSpecified(exr, targetSheetName),
                new XAttribute("Type", "ScatterXY"), new XAttribute("Title", "CUSUM"), new XAttribute("LegendPosition", "Bottom"), 
                    new XAttribute(exr+"Width","8"),
                    new XElement("Axis",
                        new XAttribute("Id", "X"),
                        new XAttribute("Type", "Lin"),
                        new XAttribute("Title", "Observation"),
                        new XAttribute("Min", "1"), 
                        new XAttribute("Max", includedObservationResults.Length.ToString())),
                    new XElement("Axis",
                        new XAttribute("Id", "Y"), 
                        new XAttribute("Type", "Lin"), 
                        new XAttribute("Title", title), 
                        // In the current culture, as the points are and as XmlToExcel reads them.
                        new XAttribute("Min", minY.ToString()), 
                        new XAttribute("Max", maxY.ToString())),
                    new XElement("FitLine", new XAttribute("Type", "Defined")),
                    new XElement("Data", CreateCusumSeries(cPlusCMinus, cusumRange)));
        }

        /// <summary>
        /// Takes the extremes of both sums and of both limits, so the limit lines are always in
        /// view, then widens the span by 10% on each side. For example, sums from -4 to 5 with
        /// limits of plus and minus 6 give a span of 12, a padding of 1.2 and a range of -7.2 to
        /// 7.2.
        /// </summary>
        static void DetermineYRange(Tuple<double, double>[] cPlusCMinus, double cusumRange, out double minY, out double maxY)
        {
            var allValues = new List<double>();
            var cPlus = cPlusCMinus.Select(x => x.Item1).ToArray();
            var cMinus = cPlusCMinus.Select(x => x.Item2).ToArray();
            allValues.Add(cPlus.Min());
            allValues.Add(cPlus.Max());
            allValues.Add(cMinus.Min());
            allValues.Add(cMinus.Max());
            allValues.Add(cusumRange);
            allValues.Add(-cusumRange);

            minY = allValues.Min();
            maxY = allValues.Max();
            var padding = Math.Abs(maxY - minY)*0.1;
            minY = minY - padding;
            maxY = maxY + padding;
        }

        /// <summary>
        /// Each sum adds the current deviation beyond the allowance to the previous sum; C+ is
        /// clamped at zero from below and C- from above. With target 10 and k 1, x = 12 gives C+ =
        /// 1 and C- = 0; a following x = 7 gives C+ = max(0, 7-11+1) = 0 and C- = min(0, 7-9+0) =
        /// -2.
        /// </summary>
        static IEnumerable<Tuple<double, double>> CalculateCPlusCMinus(IEnumerable<double> includedObservationResults, double target, double k, double fir)
        {
            var firUpper = fir;
            var firLower = fir;
            foreach (var result in includedObservationResults)
            {

                var cPlus = Math.Max(0, result - (target + k) + firUpper);
                var cMinus = Math.Min(0, result - (target - k) + firLower);
                yield return new Tuple<double, double>(cPlus, cMinus);
                // Carries each sum forward so it becomes the starting value for the next
                // observation.
                firUpper = cPlus;
                firLower = cMinus;
            }

        }

        /// <summary>
        /// Yields the two limit lines first, then the C+ series and the C- series, each
        /// point-numbered from 1.
        /// </summary>
        static IEnumerable<XElement> CreateCusumSeries(Tuple<double, double>[] cPlusCMinus, double cusumRange)
        {
            foreach (var element in CreateCusumUpperLowerSeries(1, cPlusCMinus.Length, cusumRange, "Dash", "Red"))
                yield return element;

            var cPlus = cPlusCMinus.Select(c => c.Item1);
            var cMinus = cPlusCMinus.Select(c => c.Item2);

            yield return new XElement("Series",new XAttribute("Name", "C +"),new XAttribute("Type", "General"),new XAttribute(exr + "Hidden", true), 
                new XElement("Appearance", new XAttribute("MarkerColour", "Blue"),
                    new XAttribute("LineColour", "Blue"), new XAttribute("Marker", "Diamond")),CreateDataPoints(cPlus));

            yield return new XElement("Series", new XAttribute("Name", "C -"), new XAttribute("Type", "General"), new XAttribute(exr + "Hidden", true),
                new XElement("Appearance", new XAttribute("MarkerColour", "Green"),
                    new XAttribute("LineColour", "Green"), new XAttribute("Marker", "Diamond")), CreateDataPoints(cMinus));


        }
    
        static IEnumerable<XElement>CreateCusumUpperLowerSeries(int minX, int maxX, double cusumRange, string lineDashType, string colour)
        {
            yield return NewHorizontalLineSeries(minX, maxX, cusumRange, "Upper CUSUM", colour, lineDashType);
            yield return NewHorizontalLineSeries(minX, maxX, -cusumRange, "Lower CUSUM", colour, lineDashType);
        }

        /// <summary>
        /// A horizontal line drawn as a two-point series at the same y, with markers turned off.
        /// </summary>
        static XElement NewHorizontalLineSeries(int minX, int maxX, double y, string seriesName, string colour, string lineDashType)
        {
            return new XElement("Series", new XAttribute("Name", seriesName), new XAttribute("Type", "General"),
                                 new XAttribute(exr + "Hidden", true),
                                 new XElement("Appearance", new XAttribute("LineColour", colour), new XAttribute("LineWidth", "2.25"),
                                 new XAttribute("LineDashType", lineDashType),
                                 new XAttribute("Marker", "None")),
                                 CreateDataPointElement(minX.ToString(), y.ToString()),
                                 CreateDataPointElement(maxX.ToString(), y.ToString()));
        }

        /// <summary>
        /// X starts at 1, matching the X axis, which runs from 1 to the observation count.
        /// </summary>
        static IEnumerable<XElement> CreateDataPoints(IEnumerable<double> data)
        {
            int x = 1;
            foreach (var datum in data)
            {
                yield return CreateDataPointElement(x.ToString(), datum.ToString());
                x++;
            }
        }


        static XElement CreateDataPointElement(string x, string y)
        {
            return new XElement("Point", new XAttribute("X", x), new XAttribute("Y", y));
        }

        public static XNamespace XNamespaceExr
        {
            get { return exr; }
        }
    }
}
