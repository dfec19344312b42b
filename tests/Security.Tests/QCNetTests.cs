/*
 * Tests QualityControl report generation from assay results files. Protocol writes one
 * tab-separated results file per value, with increasing write times, plus a serialised QCConfig.
 * QualityControl then builds an xlsx report, which the helpers read back with NPOI to get the
 * included-observations table and the chart's Y axis. The tests cover marked values in
 * Levey-Jennings and CUSUM charts, and axis ranges under a comma-decimal culture. They also cover
 * a file the expression can't be evaluated on, a missing results folder, and the statistics
 * extension methods.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using AssayPlugIns.Utility.LinqExtensions;
using MASSDATALib;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using QCNet;
using Xunit;

namespace Security.Tests
{
    public class QCNetTests
    {
        /// <summary>
        /// One results file per value, oldest first; NaN stands for a file without the expression.
        /// </summary>
        private static AssayProtocol Protocol(ShippedConfig folder, string type, string format, params double[] values)
        {
            var results = Path.Combine(folder.Folder, "Results");
            Directory.CreateDirectory(results);
            for (var i = 0; i < values.Length; i++)
            {
                var file = Path.Combine(results, "plate" + i + ".ars");
                // Values are written with the invariant culture, so they always use a dot, even in
                // the de-DE test. A NaN writes a row under another name, so "Control1" can't be
                // found in that file.
                File.WriteAllText(file, double.IsNaN(values[i]) ? "1\tOther\t1\n" : "1\tControl1\t" + values[i].ToString(CultureInfo.InvariantCulture) + "\n");
                // Write times one day apart fix the order: plate0 is the oldest and the last value
                // is the newest.
                File.SetLastWriteTime(file, new DateTime(2024, 1, 1).AddDays(i));
            }

            // Limits at 2 SD on matrix 1; the worked figures in the tests below rely on these.
            var config = new QCConfig { Chart = new QCConfigChart { Type = type, Format = format, SD = 2, Expression = "Control1", Matrix = 1 } };
            var xml = new StringWriter();
            // The empty prefix-and-namespace pair stops XmlSerializer from adding the xsi and xsd
            // namespace declarations to the root.
            new XmlSerializer(typeof(QCConfig)).Serialize(xml, config, new XmlSerializerNamespaces(new[] { new System.Xml.XmlQualifiedName("", "") }));
            return new AssayProtocol { Name = "Assay", UseQC = true, ResultsDirSpec = results, QCConfig = xml.ToString() };
        }

        /// <summary>
        /// The included observations table of the slot's sheet: observation number, result and
        /// whether the row is marked.
        /// </summary>
        private static List<Tuple<int, double, bool>> IncludedObservations(string reportPath)
        {
            using (var stream = File.OpenRead(reportPath))
            {
                // The sheet "QC1" holds the slot's observations.
                var sheet = new XSSFWorkbook(stream).GetSheet("QC1");
                // The header is the last row on the sheet whose first cell is the text
                // "Observation".
                var header = Enumerable.Range(0, sheet.LastRowNum + 1).Select(sheet.GetRow)
                    .Last(r => r != null && r.GetCell(0) != null && r.GetCell(0).CellType == CellType.String && r.GetCell(0).StringCellValue == "Observation");
                // The range starts just below the header and ends at LastRowNum; the table ends at
                // the first row whose first cell is not a number.
                return Enumerable.Range(header.RowNum + 1, sheet.LastRowNum - header.RowNum).Select(sheet.GetRow)
                    .TakeWhile(r => r != null && r.GetCell(0) != null && r.GetCell(0).CellType == CellType.Numeric)
                    .Select(r => Tuple.Create((int)r.GetCell(0).NumericCellValue, r.GetCell(1).NumericCellValue,
                                              r.GetCell(1).CellStyle.FillPattern == FillPattern.SolidForeground))
                    .ToList();
            }
        }

        [Fact]
        public void LeveyJenningsReportMarksValuesOutsideTheLimits()
        {
            using (var folder = new ShippedConfig())
            {
                // Nine 10s and one 30 give a mean of 12 and a sample SD of sqrt(360/9) = 6.32. The
                // 2 SD limits are about -0.65 and 24.65, so only the tenth value, 30, falls
                // outside.
                var protocol = Protocol(folder, "Levey-Jennings", "xlsx", 10, 10, 10, 10, 10, 10, 10, 10, 10, 30);
                var qc = new QualityControl { OutputFilePath = folder["qc.out"] };
                var results = new AssayResults();

                // Besides the report, this call fills results with the values it read.
                var report = qc.CreateReportAndStoreObservations(protocol, results);

                Assert.Equal("", qc.ErrorMessage);
                Assert.Equal(folder["qc.xlsx"], report);
                // One observation per results file.
                Assert.Equal(10, qc.NumObservationsProcessed);
                var included = IncludedObservations(report);
                Assert.Equal(Enumerable.Range(1, 10), included.Select(o => o.Item1));
                Assert.Equal(new[] { 10 }, included.Where(o => o.Item3).Select(o => o.Item1));
                // The stored observations form a single list in file order, so the newest value,
                // 30, comes last.
                Assert.Equal(30.0, results.QCObservations.Single().Last());
            }
        }

        [Fact]
        public void CusumReportMarksTheDrift()
        {
            using (var folder = new ShippedConfig())
            {
                var protocol = Protocol(folder, "CUSUM", "xlsx", 10, 10, 10, 10, 10, 10, 20, 20);
                var qc = new QualityControl { OutputFilePath = folder["qc.out"] };

                // No AssayResults is passed here, so only the report is produced.
                var report = qc.CreateReportFromAssayProtocol(protocol);

                Assert.Equal("", qc.ErrorMessage);
                Assert.Equal(8, qc.NumObservationsProcessed);
                // Mean 12.5, sample SD 4.63, k = SD / 2: C+ is 5.19 after the seventh value and
                // 10.37 after the eighth, past 2 SD (9.26).
                Assert.Equal(new[] { 8 }, IncludedObservations(report).Where(o => o.Item3).Select(o => o.Item1));
            }
        }

        /// <summary>
        /// The minimum and maximum of the report chart's Y axis.
        /// </summary>
        private static double[] YAxis(string reportPath)
        {
            // Looks through the drawings on every sheet; Single requires the report to hold
            // exactly one chart.
            using (var stream = File.OpenRead(reportPath))
            {
                var book = new XSSFWorkbook(stream);
                var chart = Enumerable.Range(0, book.NumberOfSheets).Select(i => (XSSFDrawing)((XSSFSheet)book.GetSheetAt(i)).GetDrawingPatriarch())
                    .Where(d => d != null).SelectMany(d => d.GetCharts()).Single().GetCTChart();
                // The second value axis is read as the Y axis; its scaling holds explicit minimum
                // and maximum bounds.
                var scaling = chart.plotArea.valAx[1].scaling;
                return new[] { scaling.min.val, scaling.max.val };
            }
        }

        [Fact]
        public void ChartAxesHoldNegativeResultsUnderACommaCulture()
        {
            // The current culture is restored in finally, so later tests don't run under de-DE.
            var culture = CultureInfo.CurrentCulture;
            // de-DE uses a comma as the decimal separator, so the axis bounds are checked with
            // culture-dependent formatting in play.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                using (var folder = new ShippedConfig())
                {
                    // Mean -11, SD 4.47: the lowest result, -30, is the lowest line, and the highest
                    // limit line lies between -10 and 3.
                    var values = Enumerable.Repeat(-10.0, 19).Concat(new[] { -30.0 }).ToArray();
                    var report = new QualityControl { OutputFilePath = folder["qc.out"] }.CreateReportFromAssayProtocol(Protocol(folder, "Levey-Jennings", "xlsx", values));
                    var axis = YAxis(report);
                    Assert.InRange(axis[0], -31, -30.1);
                    Assert.InRange(axis[1], -10, 3);
                }
                using (var folder = new ShippedConfig())
                {
                    var report = new QualityControl { OutputFilePath = folder["qc.out"] }.CreateReportFromAssayProtocol(Protocol(folder, "CUSUM", "xlsx", 10, 10, 10, 10, 10, 10, 20, 20));
                    // C+ reaches 10.37 and the limits are +-9.26, padded by a tenth of the span.
                    var axis = YAxis(report);
                    // The span from -9.26 to 10.37 is 19.63, and a tenth of it is 1.96. That gives
                    // -9.26 - 1.96 = -11.22 and 10.37 + 1.96 = 12.33, checked to two decimal
                    // places.
                    Assert.Equal(-11.22, axis[0], 2);
                    Assert.Equal(12.33, axis[1], 2);
                }
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void FailedEvaluationIsReportedAndNotIncluded()
        {
            using (var folder = new ShippedConfig())
            {
                // The middle file lacks the expression, so that observation can't be evaluated.
                var protocol = Protocol(folder, "Levey-Jennings", "xlsx", 5, double.NaN, 7);
                var qc = new QualityControl { OutputFilePath = folder["qc.out"] };
                var results = new AssayResults();

                var report = qc.CreateReportAndStoreObservations(protocol, results);

                // All three files count as processed, even though only two give a value.
                Assert.Equal(3, qc.NumObservationsProcessed);
                Assert.Equal(new[] { 5.0, 7.0 }, results.QCObservations.Single());
                // The failed file adds nothing to the stored observations or to the included
                // table.
                Assert.Equal(new[] { 5.0, 7.0 }, IncludedObservations(report).Select(o => o.Item2));
                using (var stream = File.OpenRead(report))
                {
                    var sheet = new XSSFWorkbook(stream).GetSheet("QC1");
                    var failed = Enumerable.Range(0, sheet.LastRowNum + 1).Select(sheet.GetRow)
                        .Single(r => r != null && r.GetCell(0) != null && r.GetCell(0).CellType == CellType.String && r.GetCell(0).StringCellValue == "-");
                    Assert.Equal("Expression Control1 could not be evaluated on matrix 1", failed.GetCell(1).StringCellValue);
                    Assert.Equal("plate1", failed.GetCell(3).StringCellValue);
                }
            }
        }

        [Fact]
        public void MissingResultsFolderGivesAnErrorMessage()
        {
            using (var folder = new ShippedConfig())
            {
                var protocol = Protocol(folder, "Levey-Jennings", "xlsx", 1, 2);
                // Points the protocol at a folder that was never created.
                protocol.ResultsDirSpec = folder["none"];
                var qc = new QualityControl();

                // On this failure the report path comes back empty and ErrorMessage explains why.
                // The report extension is still read from the protocol's QC configuration.
                Assert.Equal("", qc.CreateReportFromAssayProtocol(protocol));
                Assert.StartsWith("Results folder could not be found", qc.ErrorMessage);
                Assert.Equal("xlsx", qc.GetQCReportExtension(protocol));
            }
        }

        [Fact]
        public void StatisticsOnKnownValues()
        {
            var values = new[] { 2.0, 4, 4, 4, 5, 5, 7, 9 };
            // The mean is 5 and the squared deviations sum to 32. The sample SD is sqrt(32/7) =
            // 2.13809, the population SD is sqrt(32/8) = 2, and the CV is 2.13809 / 5 * 100 =
            // 42.7618.
            Assert.Equal(2.13809, values.SampleStandardDeviation(), 5);
            Assert.Equal(2.0, values.PopulationStandardDeviation(), 10);
            Assert.Equal(42.7618, values.SamplePercentageCV(), 4);
            // With eight values the median is the mean of the middle two, 4 and 5; {3, 1, 2} sorts
            // to give 2.
            Assert.Equal(4.5, values.Median());
            Assert.Equal(2.0, new[] { 3, 1, 2 }.Median());
            // IndexesWhere returns every matching position; IndexWhere returns -1 when nothing
            // matches.
            Assert.Equal(new[] { 1, 3 }, new[] { 5, 9, 5, 9 }.IndexesWhere(x => x == 9));
            Assert.Equal(-1, new[] { 5 }.IndexWhere(x => x == 9));
        }
    }
}
