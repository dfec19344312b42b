/*
 * Converts report XML into workbooks and PDF, then reads the results back with NPOI to check what
 * the converter produced. Report is one sample with a merged heading, a table with a coloured row
 * and a scatter chart whose series data is hidden on its own sheet. The tests write it, or a
 * variant, into a ShippedConfig folder and inspect the output file. Sheet, cell and chart checks
 * use the XSSF object model, and one chart detail is read straight from the package XML.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using NPOI.OpenXmlFormats.Dml.Chart;
using NPOI.XSSF.UserModel;
using XmlToExcel;
using Xunit;

namespace Security.Tests
{
    public class XmlToExcelTests
    {
        /// <summary>
        /// The exr attributes drive the Excel layout. SheetName starts the named sheet,
        /// MergeColumns widens the heading and Hidden hides a series' data columns.
        /// </summary>
        private const string Report = @"<Report xmlns:exr=""http://www.normerex.com/ReportExcelRender"">
  <Text Id=""Heading"" Bold=""true"" exr:MergeColumns=""3"" exr:SheetName=""Results"">QC report</Text>
  <GroupTable Id=""Results"" exr:Float=""false"">
    <Header><Col exr:AutoFit=""true"">Observation</Col><Col exr:AutoFit=""true"">Result</Col></Header>
    <Row><Col>1</Col><Col>2.5</Col></Row>
    <Row BackColour=""Yellow""><Col>2</Col><Col>n/a</Col></Row>
  </GroupTable>
  <Chart Id=""Chart"" Type=""ScatterXY"" Title=""Levey-Jennings"" LegendPosition=""Bottom"" exr:Width=""8"" exr:SheetName=""Charts"">
    <Axis Id=""X"" Type=""Lin"" Title=""Observation"" Min=""0"" Max=""3"" />
    <Axis Id=""Y"" Type=""Log"" Title=""Result"" Min=""1"" Max=""100"" />
    <FitLine Type=""Defined"" />
    <Data>
      <Series Name=""Data"" Type=""General"" exr:Hidden=""true"">
        <Appearance Marker=""Diamond"" MarkerColour=""Blue"" LineColour=""Blue"" />
        <Point X=""1"" Y=""10"" /><Point X=""2"" Y=""20"" /><Point X=""3"" Y=""15"" />
      </Series>
      <Series Name=""Mean"" Type=""General"" exr:Hidden=""true"">
        <Appearance Marker=""None"" LineColour=""Green"" LineWidth=""2.25"" LineDashType=""Dash"" />
        <Point X=""1"" Y=""15"" /><Point X=""3"" Y=""15"" />
      </Series>
    </Data>
  </Chart>
</Report>";

        /// <summary>
        /// Each call overwrites report.xml, so a second call replaces the first report; the method
        /// returns the file's path.
        /// </summary>
        private static string WriteReport(ShippedConfig folder, string content = Report)
        {
            File.WriteAllText(folder["report.xml"], content);
            return folder["report.xml"];
        }

        [Fact]
        public void ReportConvertsToAWorkbookWithTablesAndChart()
        {
            using (var folder = new ShippedConfig())
            {
                XmlToExcelManager.Convert(WriteReport(folder), folder["report.xlsx"], FileSaveFormat.Xlsx);

                using (var stream = File.OpenRead(folder["report.xlsx"]))
                {
                    var book = new XSSFWorkbook(stream);
                    // The heading names the Results sheet and the chart names Charts, so the
                    // workbook holds exactly these two sheets in report order.
                    Assert.Equal(new[] { "Results", "Charts" }, Enumerable.Range(0, book.NumberOfSheets).Select(i => book.GetSheetName(i)));

                    var sheet = book.GetSheetAt(0);
                    Assert.Equal("QC report", sheet.GetRow(0).GetCell(0).StringCellValue);
                    // A MergeColumns value of 3 spreads the heading over A1:C1.
                    Assert.Equal("A1:C1", sheet.GetMergedRegion(0).FormatAsString());
                    var header = sheet.GetRow(3);
                    Assert.Equal(new[] { "Observation", "Result" }, new[] { header.GetCell(0).StringCellValue, header.GetCell(1).StringCellValue });
                    // Text that is a number becomes a numeric cell, while n/a stays a string.
                    Assert.Equal(2.5, sheet.GetRow(4).GetCell(1).NumericCellValue);
                    Assert.Equal("n/a", sheet.GetRow(5).GetCell(1).StringCellValue);
                    // BackColour Yellow on the row fills its cells with RGB 255, 255, 0.
                    Assert.Equal(new byte[] { 255, 255, 0 }, ((XSSFColor)sheet.GetRow(5).GetCell(1).CellStyle.FillForegroundColorColor).RGB);

                    var chartSheet = (XSSFSheet)book.GetSheet("Charts");
                    var chart = ((XSSFDrawing)chartSheet.GetDrawingPatriarch()).GetCharts().Single().GetCTChart();
                    // Zero means that cells in hidden columns are still plotted, which the hidden
                    // series data needs.
                    Assert.Equal(0, chart.plotVisOnly.val);
                    var series = chart.plotArea.scatterChart[0].ser;
                    Assert.Equal("Charts!$I$2:$I$4", series[0].xVal.numRef.f);
                    Assert.Equal("Charts!$J$2:$J$4", series[0].yVal.numRef.f);
                    Assert.Equal(ST_MarkerStyle.diamond, series[0].marker.symbol.val);
                    Assert.Equal(ST_MarkerStyle.none, series[1].marker.symbol.val);
                    // Line widths are in EMUs at 12700 per point, so a LineWidth of 2.25 times
                    // 12700 gives 28575.
                    Assert.Equal(28575, series[1].spPr.ln.w);
                    // Row index 2 is sheet row 3, which holds the second point, whose Y is 20.
                    // Column index 9 is J, which exr:Hidden has hidden.
                    Assert.Equal(20.0, chartSheet.GetRow(2).GetCell(9).NumericCellValue);
                    Assert.True(chartSheet.IsColumnHidden(9));

                    var axes = chart.plotArea.valAx;
                    // The X axis comes first: its Max of 3 is kept, and because it is Lin it has
                    // no log base. The Log Y axis gets base 10.
                    Assert.Equal(3.0, axes[0].scaling.max.val);
                    Assert.Null(axes[0].scaling.logBase);
                    Assert.Equal(10.0, axes[1].scaling.logBase.val);
                    Assert.Equal("Result", axes[1].title.tx.rich.p[0].r[0].t);
                }
                using (var package = ZipFile.OpenRead(folder["report.xlsx"]))
                using (var chart = new StreamReader(package.GetEntry("xl/charts/chart1.xml").Open()))
                {
                    // The X axis Min of 0 is checked as text in the chart part's raw XML.
                    Assert.Contains("<c:min val=\"0\"/>", chart.ReadToEnd());
                }
            }
        }

        [Fact]
        public void ChartBesideATableKeepsItsFloatingSeriesTablesBesideIt()
        {
            using (var folder = new ShippedConfig())
            {
                XmlToExcelManager.Convert(WriteReport(folder, @"<Report xmlns:exr=""http://www.normerex.com/ReportExcelRender"">
  <GroupTable Id=""Plates"">
    <Header><Col>Plate</Col><Col>Status</Col></Header>
    <Row><Col>1</Col><Col><Shape Type=""Oval"" /></Col></Row>
  </GroupTable>
  <Chart Id=""Chart"" Type=""ScatterXY"" exr:Width=""8"" exr:Float=""true"">
    <Axis Id=""X"" Type=""Lin"" Title=""X"" /><Axis Id=""Y"" Type=""Lin"" Title=""Y"" />
    <Data>
      <Series Name=""First"" Type=""General"" exr:Float=""true""><Point X=""1"" Y=""2"" /></Series>
      <Series Name=""Second"" Type=""General"" exr:Float=""true""><Point X=""3"" Y=""4"" /></Series>
    </Data>
  </Chart>
</Report>"), folder["report.xlsx"], FileSaveFormat.Xlsx);

                using (var stream = File.OpenRead(folder["report.xlsx"]))
                {
                    var drawing = (XSSFDrawing)((XSSFSheet)new XSSFWorkbook(stream).GetSheetAt(0)).GetDrawingPatriarch();
                    // The Oval shape in the Status cell becomes the drawing's only simple shape.
                    Assert.Single(drawing.GetShapes().OfType<XSSFSimpleShape>());
                    // The chart starts at column D, beside the table; each series table follows
                    // the chart or the table before it with a blank column between.
                    var series = drawing.GetCharts().Single().GetCTChart().plotArea.scatterChart[0].ser;
                    // The chart is 8 columns wide, from D to K. L stays blank, First fills M and
                    // N, O stays blank and Second starts at P. Each one-point series sits on row
                    // 2.
                    Assert.Equal(new[] { "Sheet1!$M$2", "Sheet1!$P$2" }, series.Select(s => s.xVal.numRef.f));
                }
            }
        }

        [Fact]
        public void ValidationRefusesAnUnknownElement()
        {
            using (var folder = new ShippedConfig())
            {
                // The unchanged sample must pass first, so the failure below can only come from
                // the edit.
                XmlToExcelManager.ValidateSchema(WriteReport(folder));
                // Swapping FitLine for Trend leaves everything else as it was, so the refusal
                // comes from the unknown element alone.
                var path = WriteReport(folder, Report.Replace("<FitLine Type=\"Defined\" />", "<Trend Type=\"Defined\" />"));
                Assert.Throws<ArgumentException>(() => XmlToExcelManager.ValidateSchema(path));
            }
        }

        [Fact]
        public void ReportConvertsToPdf()
        {
            using (var folder = new ShippedConfig())
            {
                XmlToExcelManager.Convert(WriteReport(folder), folder["report.pdf"], FileSaveFormat.Pdf);
                // A PDF file begins with the %PDF signature, read here as the first four
                // characters of the file.
                Assert.Equal("%PDF", File.ReadAllText(folder["report.pdf"]).Substring(0, 4));
            }
        }
    }
}
