/*
 * Builds XML report elements for quality-control observations: a Levey-Jennings or CUSUM chart
 * plus tables of failed and included observations, which can also be saved as a Report document.
 * Input evaluations are split by IsResult, and the included ones' results feed the chart builder.
 * That builder returns indices of points outside limits, and those indices mark the matching
 * observations for yellow highlighting in the included table. The chart methods are lazy
 * iterators, so chart, highlighting and tables are produced only when the sequence is enumerated,
 * here by the XElement constructor. Table attributes use the XNamespaceExr namespace for sheet
 * placement, floating and column auto-fit.
 */
using System.Xml.Linq;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AssayPlugIns;
using AssayPlugIns.ReportElements;
using AssayPlugIns.Plugins.LeveyJennings;
using AssayPlugIns.Plugins.CusumChart;
namespace QCGraph.Utility
{
    internal class QCReportGenerator
    {
        /// <summary>
        /// Passes 3 as numSdsToShow and no sheet name, so the saved Report carries no SheetName
        /// attributes.
        /// </summary>
        internal static void CreateLeveyJenningsReportXml(string xmlFilePath, string observationDescription, IEnumerable<EvaluationResult> evaluations)
        {
            var doc = new XDocument(
                new XElement("Report", CreateLeveyJenningsChart(evaluations, 3, observationDescription)));
            doc.Save(xmlFilePath);
        }
        internal static void CreateCusumReportXml(string xmlFilePath, string observationDescription, bool targetValueIsMean, double targetValue, int sdRange, IEnumerable<EvaluationResult> evaluations)
        {
            var doc = new XDocument(
                new XElement("Report", CreateCusumChart(evaluations, targetValueIsMean, targetValue, sdRange, observationDescription)));
            doc.Save(xmlFilePath);
        }
        public static IEnumerable<XElement> CreateLeveyJenningsChart(IEnumerable<EvaluationResult> evaluations, int numSdsToShow, string observationDescription, string targetSheetName = "")
        {
            EvaluationResult[] excludedObservations;
            EvaluationResult[] includedObservations;
            SplitObservations(evaluations, out excludedObservations, out includedObservations);

            int[] indexObservationsOutsideLimits = null;
            // A chart needs at least two results; with zero or one, indexObservationsOutsideLimits
            // stays null and nothing is highlighted, but the tables are still produced.
            if (includedObservations.Length >= 2)
            {
                var results = includedObservations.Select(x => x.Result).ToArray();
                // The out indices are positions in results, which keeps the order of
                // includedObservations, so they can index that array directly later.
                yield return LeveyJenningsChart.CreateLeveyJenningsChart(numSdsToShow, observationDescription, results, out indexObservationsOutsideLimits, targetSheetName);
            }

            // Yield order sets report order: chart, then failed observations, then included
            // observations, each skipped when its input is empty.
            if (excludedObservations.Any())
            {
                yield return CreateFailedObservationsTable(excludedObservations, targetSheetName);
            }

            if (includedObservations.Any())
            {
                // Runs after the chart yield has resumed, so the indices are already filled. It
                // must come before the table is built, because XElement reads each row's Highlight
                // while it is being constructed.
                HighlightSelectedObservations(indexObservationsOutsideLimits, includedObservations);
                yield return CreateIncludedObservationsTable(includedObservations, null, targetSheetName);
            }
        }

        /// <summary>
        /// Sets Highlight to true for each listed index and never clears it, so flags already set
        /// on an observation remain; a null array does nothing.
        /// </summary>
        private static void HighlightSelectedObservations(int[] indexObservationsToHighlight, EvaluationResult[] includedObservations)
        {
            if (indexObservationsToHighlight != null)
            {
                foreach (var i in indexObservationsToHighlight)
                {
                    includedObservations[i].Highlight = true;
                }
            }
        }

        private static void SplitObservations(IEnumerable<EvaluationResult> evaluations, out EvaluationResult[] excludedObservations, out EvaluationResult[] includedObservations)
        {
            // Materializes the sequence once, reusing it when it is already an array, so both
            // filters see the same items in the same order without enumerating the source twice.
            var array = evaluations as EvaluationResult[] ?? evaluations.ToArray();
            excludedObservations = array.Where(evaluation => !evaluation.IsResult).ToArray();
            includedObservations = array.Where(evaluation => evaluation.IsResult).ToArray();
        }

        public static IEnumerable<XElement> CreateCusumChart(IEnumerable<EvaluationResult> evaluations, bool targetValueIsMean, double targetValue, int sdRange, string observationDescription, string targetSheetName = "")
        {
            EvaluationResult[] excludedObservations;
            EvaluationResult[] includedObservations;
            SplitObservations(evaluations, out excludedObservations, out includedObservations);

            int[] indexObservationsOutsideLimits = null;
            // Same flow as the Levey-Jennings method; the CUSUM builder also takes the target
            // value, whether that value is the mean, and sdRange, and returns out-of-limit indices
            // the same way.
            if (includedObservations.Length >= 2)
            {
                var results = includedObservations.Select(x => x.Result).ToArray();
                yield return CusumChart.CreateCusumChart(targetValueIsMean, targetValue, sdRange, observationDescription, results, out indexObservationsOutsideLimits, targetSheetName);
            }

            if (excludedObservations.Any())
            {
                yield return CreateFailedObservationsTable(excludedObservations, targetSheetName);
            }

            if (includedObservations.Any())
            {
                HighlightSelectedObservations(indexObservationsOutsideLimits, includedObservations);
                yield return CreateIncludedObservationsTable(includedObservations, null, targetSheetName);
            }
        }

        public static XElement CreateIncludedObservationsTable(EvaluationResult[] includedObservations, string resultTitle = null, string targetSheetName = "")
        {
            // A null or empty resultTitle falls back to "Result" as the second column heading.
            if (string.IsNullOrEmpty(resultTitle))
            {
                resultTitle = "Result";
            }

            return new XElement(
                "GroupTable",
                    new XAttribute("Id", "IncludedObservations"),
                    ReportElementHelpers.AddSheetNameIfSpecified(XNamespaceExr, targetSheetName),
                    new XAttribute(XNamespaceExr + "Float", false),
                    new XElement(
                        "Header",
                            new XElement("Col", "Observation", new XAttribute(XNamespaceExr + "AutoFit", true)),
                            new XElement("Col", resultTitle, new XAttribute(XNamespaceExr + "AutoFit", true)),
                            new XElement("Col", "Date", new XAttribute(XNamespaceExr + "AutoFit", true)),
                            new XElement("Col", "File", new XAttribute(XNamespaceExr + "AutoFit", true))
                            ),
                    CreateRowsForIncludedObservations(includedObservations));
        }

        private static IEnumerable<XElement> CreateRowsForIncludedObservations(EvaluationResult[] includedObservations)
        {
            // Observation numbers are 1-based positions within the included set: three
            // observations give rows 1, 2 and 3, and failed observations are not counted.
            int index = 1;
            foreach (var observation in includedObservations)
            {
                // Highlighted rows get a yellow BackColour; other rows get no attribute because
                // the null is skipped.
                yield return new XElement("Row",
                        observation.Highlight ? new XAttribute("BackColour", "Yellow") : null,
                        new XElement("Col", index.ToString()),
                        new XElement("Col", observation.Result.ToString()),
                        new XElement("Col", observation.FilePathDate.ToString()),
                        new XElement("Col", Path.GetFileNameWithoutExtension(observation.FilePath)));
                index++;
            }
        }

        private static XElement CreateFailedObservationsTable(EvaluationResult[] excludedObservations, string targetSheetName = "")
        {
            return new XElement(
                "GroupTable",
                    new XAttribute("Id", "FailedObservations"),
                    ReportElementHelpers.AddSheetNameIfSpecified(XNamespaceExr, targetSheetName),
                    new XAttribute(XNamespaceExr + "Float", false),
                    new XElement(
                        "Header",
                            new XElement("Col", "Observation", new XAttribute(XNamespaceExr + "AutoFit", true)),
                            new XElement("Col", "Result", new XAttribute(XNamespaceExr + "AutoFit", true)),
                            new XElement("Col", "Date", new XAttribute(XNamespaceExr + "AutoFit", true)),
                            new XElement("Col", "File", new XAttribute(XNamespaceExr + "AutoFit", true))
                    ),
                    CreateRowsForFailedObservations(excludedObservations));
        }

        private static IEnumerable<XElement> CreateRowsForFailedObservations(EvaluationResult[] excludedObservations)
        {
            foreach (var observation in excludedObservations)
            {
                // Every failed row is yellow and shows "-" for the observation number, with the
                // evaluation error message in place of a result.
                yield return new XElement("Row",
                        new XAttribute("BackColour", "Yellow"),
                        new XElement("Col", "-"),
                        new XElement("Col", observation.EvaluationErrorMessage),
                        new XElement("Col", observation.FilePathDate.ToString()),
                        new XElement("Col", Path.GetFileNameWithoutExtension(observation.FilePath)));
            }
        }

        /// <summary>
        /// Namespace for the SheetName, Float and AutoFit attributes written by the tables in this
        /// class.
        /// </summary>
        private static readonly XNamespace exr = "http://www.normerex.com/ReportExcelRender";
        public static XNamespace XNamespaceExr { get { return exr; } }

        internal static void CreateObservationTable(string xmlFilePath, string observationDescription, EvaluationResult[] observations)
        {
            // observationDescription becomes the result column heading, and an empty one falls
            // back to "Result". No chart or failed table is written, and rows are highlighted only
            // where their Highlight flag is already set.
            var doc = new XDocument(new XElement("Report", CreateIncludedObservationsTable(observations, observationDescription)));
            doc.Save(xmlFilePath);

        }
    }
}
