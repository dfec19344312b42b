/*
 * Turns a scatter chart element from the XML input into a ScatterXYChartInfo holding its axes,
 * series, points and appearance, then renders it onto an Aspose.Cells worksheet. Each series'
 * points are written as a small X/Y table beside or below the chart, and the chart series refer to
 * those cell ranges. Placement runs through the shared ExportContext. SetContextMetaData first
 * anchors the chart and sizes the space it occupies. CreateSeriesTable and SetNextCellLocation
 * then move the row/column cursors for each series. Finally GenerateOutputElement moves the cursor
 * past the chart for the next element.
 */
using System;
using System.Xml;

using Aspose.Cells;
using Aspose.Cells.Charts;
using Aspose.Cells.Drawing;

using XmlToExcel.ObjectModel;

namespace XmlToExcel.ElementProcessors
{
    internal class ScatterXYChartElementProcessor : ChartElementProcessor
    {
        #region Member Variables

        protected const string FITLINE = "FitLine";
        protected const string AXIS = "Axis";
        protected const string TYPE = "Type";
        protected const string MIN = "Min";
        protected const string MAX = "Max";

        protected const string DATA = "Data";
        protected const string SERIES = "Series";
        protected const string NAME = "Name";
        protected const string POINT = "Point";
        protected const string X = "X";
        protected const string Y = "Y";
        protected const string Z = "Z";

        protected const string ORIENTATION = "Orientation";
        protected const string HIDDEN = "Hidden";

        protected const string APPEARANCE = "Appearance";
        protected const string MARKER = "Marker";
        protected const string MARKERSIZE = "MarkerSize";
        protected const string MARKERCOLOUR = "MarkerColour";
        protected const string LINESHOW = "LineShow";
        protected const string LINECOLOUR = "LineColour";
        protected const string LINEWIDTH = "LineWidth";
        protected const string LINEDASHTYPE = "LineDashType";

        #endregion

        #region Methods

        internal override ElementInfo GetElementFromXmlNode(XmlNode xmlNode)
        {
            HelperUtilities.ValidateNotNull(xmlNode, "xmlNode");

            // The ID and Type attributes are required: a missing one is null and .Value throws,
            // and Enum.Parse throws on a name the enum lacks.
            ScatterXYChartInfo scatterXYChartInfo = new ScatterXYChartInfo(xmlNode.Attributes[ID].Value, (ObjectModel.ChartType)Enum.Parse(typeof(ObjectModel.ChartType), xmlNode.Attributes[TYPE].Value));
            ReadSharedElementProperties(xmlNode, scatterXYChartInfo);
            ReadSharedChartProperties(xmlNode, scatterXYChartInfo);

            // The FitLine child is optional; without it, FitLineType keeps whatever
            // ScatterXYChartInfo starts with, and that choice decides the chart type in
            // GenerateOutputElement.
            XmlNode fitLineNode = xmlNode.SelectSingleNode(FITLINE);
            if (fitLineNode != null)
                scatterXYChartInfo.FitLineType = (ChartFitLineType)Enum.Parse(typeof(ChartFitLineType), fitLineNode.Attributes[TYPE].Value);

            XmlNodeList axisNodes = xmlNode.SelectNodes(AXIS);
            ChartAxis chartAxis;
            // Axes are kept in document order, and later code takes ChartAxes[0] as X and
            // ChartAxes[1] as Y, so the order of the Axis elements matters, not their ID
            // attribute.
            foreach (XmlNode axisNode in axisNodes)
            {
                chartAxis = new ChartAxis();
                chartAxis.AxisSide = (ChartAxisSide)Enum.Parse(typeof(ChartAxisSide), axisNode.Attributes[ID].Value);
                chartAxis.Title = axisNode.Attributes[TITLE].Value;
                chartAxis.ChartAxisType = (ChartAxisType)Enum.Parse(typeof(ChartAxisType), axisNode.Attributes[TYPE].Value);
                // Min and Max are optional, but when present they must be numeric: a failed parse
                // gives a null double? and .Value throws InvalidOperationException.
                if (axisNode.Attributes[MIN] != null)
                    chartAxis.Min = HelperUtilities.TryParseNumericValue(axisNode.Attributes[MIN].Value).Value;
                if (axisNode.Attributes[MAX] != null)
                    chartAxis.Max = HelperUtilities.TryParseNumericValue(axisNode.Attributes[MAX].Value).Value;

                AdjustChartAxisBoundary(chartAxis);

                scatterXYChartInfo.ChartAxes.Add(chartAxis);
            }

            // Series are looked up under the Data child, so Series elements placed directly under
            // the chart node are ignored.
            XmlNodeList seriesNodes = xmlNode.SelectNodes(string.Format("{0}/{1}", DATA, SERIES));
            ChartSeries chartSeries;
            ChartSeriesPoint chartSeriesPoint;
            XmlNode seriesAppearanceNode;
            foreach (XmlNode seriesNode in seriesNodes)
            {
                chartSeries = new ChartSeries();
                chartSeries.SeriesType = (ChartSeriesType)Enum.Parse(typeof(ChartSeriesType), seriesNode.Attributes[TYPE].Value);
                // Defaults are applied before any attribute is read, so each attribute below
                // overrides only its own default and leaves the rest by series type.
                SetSeriesDefaultValues(chartSeries);

                if (seriesNode.Attributes[NAME] != null)
                    chartSeries.Name = seriesNode.Attributes[NAME].Value;
                // Orientation, Float and Hidden are read only from the EXCELNAMESPACEURI
                // namespace; the same attribute names without that namespace are ignored, and
                // bool.Parse throws on anything but true or false.
                if (seriesNode.Attributes[ORIENTATION, EXCELNAMESPACEURI] != null)
                    chartSeries.Orientation = (ChartSeriesOrientation)Enum.Parse(typeof(ChartSeriesOrientation), seriesNode.Attributes[ORIENTATION, EXCELNAMESPACEURI].Value);
                if (seriesNode.Attributes[FLOAT, EXCELNAMESPACEURI] != null)
                    chartSeries.IsFloated = bool.Parse(seriesNode.Attributes[FLOAT, EXCELNAMESPACEURI].Value);
                if (seriesNode.Attributes[HIDDEN, EXCELNAMESPACEURI] != null)
                    chartSeries.IsHidden = bool.Parse(seriesNode.Attributes[HIDDEN, EXCELNAMESPACEURI].Value);

                foreach (XmlNode pointNode in seriesNode.SelectNodes(POINT))
                {
                    chartSeriesPoint = new ChartSeriesPoint();
                    // Both X and Y are required on every Point, and a non-numeric value makes
                    // .Value throw.
                    chartSeriesPoint.X = HelperUtilities.TryParseNumericValue(pointNode.Attributes[X].Value).Value;
                    chartSeriesPoint.Y = HelperUtilities.TryParseNumericValue(pointNode.Attributes[Y].Value).Value;
                    chartSeries.SeriesPoints.Add(chartSeriesPoint);
                }

                // Appearance is optional and each attribute in it is optional; uint.Parse rejects
                // negative MarkerSize values and double.Parse reads LineWidth in the current
                // culture.
                seriesAppearanceNode = seriesNode.SelectSingleNode(APPEARANCE);
                if (seriesAppearanceNode != null)
                {
                    if (seriesAppearanceNode.Attributes[MARKER] != null)
                        chartSeries.Appearance.Marker = (ChartSeriesAppearanceMarker)Enum.Parse(typeof(ChartSeriesAppearanceMarker), seriesAppearanceNode.Attributes[MARKER].Value);
                    if (seriesAppearanceNode.Attributes[MARKERSIZE] != null)
                        chartSeries.Appearance.MarkerSize = uint.Parse(seriesAppearanceNode.Attributes[MARKERSIZE].Value);
                    if (seriesAppearanceNode.Attributes[MARKERCOLOUR] != null)
                        chartSeries.Appearance.MarkerColour = seriesAppearanceNode.Attributes[MARKERCOLOUR].Value;
                    if (seriesAppearanceNode.Attributes[LINESHOW] != null)
                        chartSeries.Appearance.LineShow = bool.Parse(seriesAppearanceNode.Attributes[LINESHOW].Value);
                    if (seriesAppearanceNode.Attributes[LINECOLOUR] != null)
                        chartSeries.Appearance.LineColour = seriesAppearanceNode.Attributes[LINECOLOUR].Value;
                    if (seriesAppearanceNode.Attributes[LINEWIDTH] != null)
                        chartSeries.Appearance.LineWidth = double.Parse(seriesAppearanceNode.Attributes[LINEWIDTH].Value);
                    if (seriesAppearanceNode.Attributes[LINEDASHTYPE] != null)
                        chartSeries.Appearance.LineType = (ChartSeriesLineType)Enum.Parse(typeof(ChartSeriesLineType), seriesAppearanceNode.Attributes[LINEDASHTYPE].Value);
                }

                scatterXYChartInfo.ChartSeries.Add(chartSeries);
            }

            return scatterXYChartInfo;
        }

        private void AdjustChartAxisBoundary(ChartAxis axis)
        {
            if (axis.ChartAxisType == ChartAxisType.Log)
            {
                if (axis.Min.HasValue)
                {
                }

                if (axis.Max.HasValue)
                {
                }
            }
        }

        /// <summary>
        /// Sets per-type appearance defaults. FitLine series are hidden by default, so their tables
        /// go to the hidden area, and their marker is left as ChartSeries sets it. Series types
        /// other than these three are left untouched.
        /// </summary>
        private void SetSeriesDefaultValues(ChartSeries series)
        {
            if (series.SeriesType == ChartSeriesType.InputPoints)
            {
                series.Appearance.Marker = ChartSeriesAppearanceMarker.Circle;
                series.Appearance.MarkerSize = 5;
                series.Appearance.MarkerColour = "Red";
                series.Appearance.LineShow = false;
                series.Appearance.LineType = ChartSeriesLineType.None;
            }
            else if (series.SeriesType == ChartSeriesType.FitLine)
            {
                series.Appearance.LineShow = true;
                series.Appearance.LineColour = "Black";
                series.Appearance.LineWidth = 2.25;
                series.Appearance.LineType = ChartSeriesLineType.Solid;
                series.IsHidden = true;
            }
            else if (series.SeriesType == ChartSeriesType.General)
            {
                series.Appearance.Marker = ChartSeriesAppearanceMarker.Circle;
                series.Appearance.MarkerSize = 5;
                series.Appearance.MarkerColour = "Red";
                series.Appearance.LineShow = true;
                series.Appearance.LineColour = "Black";
                series.Appearance.LineWidth = 2.25;
                series.Appearance.LineType = ChartSeriesLineType.Solid;
            }
        }

        internal override void GenerateOutputElement(Worksheet worksheet, ExportContext exportContext, ElementInfo elementInfo)
        {
            HelperUtilities.ValidateNotNull(worksheet, "worksheet");
            HelperUtilities.ValidateNotNull(exportContext, "exportContext");
            HelperUtilities.ValidateNotNull(elementInfo, "elementInfo");

            // Throws InvalidCastException if the element was not produced by GetElementFromXmlNode
            // of this processor.
            ScatterXYChartInfo chartInfo = (ScatterXYChartInfo)elementInfo;

            /// Need to run it at least once before
            /// determing any position on the sheet
            SetContextMetaData(chartInfo, exportContext);

            // Without a fit line, every series is drawn as curves with markers. With one, the
            // chart is plain Scatter and only the FitLine series is switched below to a curve
            // without markers.
            Aspose.Cells.Charts.ChartType chartType = chartInfo.FitLineType == ChartFitLineType.None ? Aspose.Cells.Charts.ChartType.ScatterConnectedByCurvesWithDataMarker : Aspose.Cells.Charts.ChartType.Scatter;

            /// Add chart
            int chartIndex = worksheet.Charts.Add(chartType,
                exportContext.ChartBaseRow, exportContext.LastElementEndColumn,
                exportContext.ChartBaseRow + chartInfo.Height, exportContext.LastElementEndColumn + chartInfo.Width);
            // The chart was anchored from ChartBaseRow and LastElementEndColumn, spanning Height
            // rows and Width columns; for example, base row 5, end column 0, Height 18 and Width
            // 10 give rows 5 to 23 and columns 0 to 10.
            Chart currentChart = worksheet.Charts[chartIndex];
            // Lets the chart plot cells even when their rows or columns are hidden, which matters
            // for tables of hidden series.
            currentChart.PlotVisibleCells = false;
            currentChart.Title.Text = chartInfo.Title;
            currentChart.Name = chartInfo.Id;

            int currentXYSeriesNumberIndex;
            Series currentSeries;
            foreach (ChartSeries chartSeries in chartInfo.ChartSeries)
            {
                /// Create table for the current series
                CreateSeriesTable(worksheet, exportContext, chartInfo, chartSeries);

                // CreateSeriesTable must run first because it writes the cells and fills the
                // SeriesBoundary start and end cells these ranges come from; the second argument
                // tells Aspose whether the values run down a column.
                currentXYSeriesNumberIndex = currentChart.NSeries.Add(chartSeries.SeriesBoundary.SeriesYRange, chartSeries.Orientation == ChartSeriesOrientation.Vertical);
                currentSeries = currentChart.NSeries[currentXYSeriesNumberIndex];
                currentSeries.XValues = chartSeries.SeriesBoundary.SeriesXRange;
                currentSeries.Name = chartSeries.Name;

                /// Specify series type
                if (chartSeries.SeriesType == ChartSeriesType.InputPoints)
                {
                    // do nothing as the type is already set
                }
                else if (chartSeries.SeriesType == ChartSeriesType.FitLine)
                {
                    // InputPoints and General series keep the chart-level type chosen above; only
                    // FitLine series are overridden.
                    currentSeries.Type = Aspose.Cells.Charts.ChartType.ScatterConnectedByCurvesWithoutDataMarker;
                }

                /// Configure the chart series appearance
                if (chartSeries.Appearance.LineType != ChartSeriesLineType.None)
                {
                    // Maps by enum name, so every ChartSeriesLineType name other than None must
                    // also exist in Aspose's LineType or Enum.Parse throws.
                    currentSeries.Border.Style = (Aspose.Cells.Drawing.LineType)Enum.Parse(typeof(LineType), chartSeries.Appearance.LineType.ToString());
                }
                // The marker style is always set by name, None included; size and colour follow
                // only when a marker is drawn, with the same colour used for fill and outline.
                currentSeries.MarkerStyle = (ChartMarkerType)Enum.Parse(typeof(ChartMarkerType), chartSeries.Appearance.Marker.ToString());

                if (chartSeries.Appearance.Marker != ChartSeriesAppearanceMarker.None)
                {
                    currentSeries.MarkerSize = (int)chartSeries.Appearance.MarkerSize;
                    currentSeries.MarkerBackgroundColor = HelperUtilities.GetColourFromString(chartSeries.Appearance.MarkerColour);
                    currentSeries.MarkerForegroundColor = HelperUtilities.GetColourFromString(chartSeries.Appearance.MarkerColour);
                }

                // Line visibility is always set, but weight and colour are applied only for shown
                // lines, so a hidden line keeps Aspose's defaults.
                currentSeries.Line.IsVisible = chartSeries.Appearance.LineShow;
                if (chartSeries.Appearance.LineShow)
                {
                    currentSeries.Line.WeightPt = chartSeries.Appearance.LineWidth;
                    currentSeries.Line.Color = HelperUtilities.GetColourFromString(chartSeries.Appearance.LineColour);
                }
            }

            /// Configure chart legend and axes
            ConfigureChartLegend(currentChart, chartInfo);
            ConfigureChartAxes(currentChart, chartInfo, exportContext);

            /// Update export context bookmarking
            exportContext.CurrentCellRow = exportContext.MaxCurrentCellRow;
            // The next element starts after the chart's widest column span plus one spacer column,
            // and CurrentCellRow has just been returned to the lowest row reached by the chart or
            // its tables.
            exportContext.LastElementEndColumn += HelperUtilities.GetMaxColumnForChart(chartInfo) + 1;
            exportContext.CurrentCellColumn = exportContext.LastElementEndColumn;


            // Counts the rows from the chart's start row to that lowest row and only ever raises
            // CurrentElementSetHeight, so the tallest element in the current set wins; start row 5
            // and MaxCurrentCellRow 23 give 18.
            int elementSetHeight = exportContext.CurrentCellRow - exportContext.LastElementStartRow;
            if (elementSetHeight > exportContext.CurrentElementSetHeight)
                exportContext.CurrentElementSetHeight = elementSetHeight;
        }

        /// <summary>
        /// Prepares the cursor before any cell is placed. The chart's top row becomes ChartBaseRow
        /// and LastElementStartRow, and MaxCurrentCellRow first assumes the chart's height. The
        /// chart itself is then recorded as the last visible object, at column offset 0 with the
        /// chart's width. Its height is raised to the tallest of the leading floated tables, so
        /// non-floated tables placed later go below both the chart and those tables.
        /// </summary>
        private void SetContextMetaData(ScatterXYChartInfo chartInfo, ExportContext exportContext)
        {
            /// be able to gracefully handle where 
            /// the user doesn't select a series to display
            exportContext.ChartBaseRow = exportContext.CurrentCellRow;
            exportContext.CurrentCellColumn = exportContext.LastElementEndColumn;
            exportContext.LastElementStartRow = exportContext.CurrentCellRow;
            exportContext.MaxCurrentCellRow = exportContext.CurrentCellRow + chartInfo.Height;


            // Scans series from the first: hidden ones are skipped, the scan stops at the first
            // visible non-floated series, and visible floated ones may raise the occupied height.
            int baseRowOccupiedRowCount = chartInfo.Height;
            for (int currentChartSeriesIndex = 0; currentChartSeriesIndex < chartInfo.ChartSeries.Count; currentChartSeriesIndex++)
            {
                ChartSeries currentSeries = chartInfo.ChartSeries[currentChartSeriesIndex];

                if (chartInfo.ChartSeries[currentChartSeriesIndex].IsHidden)
                {
                    continue;
                }
                if (!currentSeries.IsFloated)
                {
                    break;
                }

                // A horizontal table takes two rows (X and Y); a vertical one takes a header row
                // plus one row per point, so 25 points need 26 rows, which beats a chart height of
                // 18.
                int occupies;
                if (currentSeries.Orientation == ChartSeriesOrientation.Horizontal)
                    occupies = 2;
                else
                    occupies = currentSeries.SeriesPoints.Count + 1;

                if (occupies > baseRowOccupiedRowCount) baseRowOccupiedRowCount = occupies;
            }

            exportContext.LastVisibleObjectBaseRow = exportContext.CurrentCellRow;
            exportContext.LastVisibleChartObjectBaseColumn = 0;
            exportContext.LastVisibleChartObjectWidth = chartInfo.Width;
            exportContext.LastVisibleChartObjectHeight = baseRowOccupiedRowCount;
        }

        /// <summary>
        /// Writes one series' header and point cells, records their first and last cells in
        /// SeriesBoundary, and moves the export cursors on for the next series or element. Floated
        /// series go to the right of the last visible table or chart, and non-floated ones go below
        /// it. Hidden series go to a separate column area that starts at row 0.
        /// </summary>
        private void CreateSeriesTable(Worksheet worksheet, ExportContext exportContext, ScatterXYChartInfo chartInfo, ChartSeries series)
        {
            exportContext.CurrentCellColumn = exportContext.LastElementEndColumn;

            // For a chart at column 0 with width 10, the first floated table starts at column 0 +
            // 0 + 10 + 1 = 11. A non-floated table after an occupied height of 26 from row 0
            // starts at row 27.
            if (series.IsFloated)
            {
                exportContext.CurrentCellRow = exportContext.LastVisibleObjectBaseRow;
                exportContext.CurrentCellColumn = exportContext.LastElementEndColumn + exportContext.LastVisibleChartObjectBaseColumn
                                                + exportContext.LastVisibleChartObjectWidth + 1/*floating elements */;
            }
            else
            {
                exportContext.CurrentCellRow = exportContext.LastVisibleObjectBaseRow + exportContext.LastVisibleChartObjectHeight + 1;
                exportContext.CurrentCellColumn = exportContext.LastElementEndColumn;
            }

            /// Only visible series should updat the last visible chart object width and height
            if (!series.IsHidden)
            {
                exportContext.LastVisibleObjectBaseRow = exportContext.CurrentCellRow;
                // Kept relative to the element's start column, as the floating placement above
                // adds it to LastElementEndColumn.
                exportContext.LastVisibleChartObjectBaseColumn = exportContext.CurrentCellColumn - exportContext.LastElementEndColumn;

                // A horizontal table is one header column plus one column per point across two
                // rows; a vertical one is two columns down one header row plus one row per point.
                if (series.Orientation == ChartSeriesOrientation.Horizontal)
                {
                    exportContext.LastVisibleChartObjectWidth = series.SeriesPoints.Count + 1;
                    exportContext.LastVisibleChartObjectHeight = 2;
                }
                else
                {
                    exportContext.LastVisibleChartObjectWidth = 2;
                    exportContext.LastVisibleChartObjectHeight = series.SeriesPoints.Count + 1;
                }
            }

            SeriesContext seriesContext = new SeriesContext();
            // The first call gives the header cells; the call after the titles moves on to the
            // first data cell.
            SetNextCellLocation(chartInfo, series, exportContext, seriesContext);

            /// -- render series header row(axis titles)
            Cell currentCell;

            /// x axis title
            currentCell = worksheet.Cells[seriesContext.CurrentSeriesXRow, seriesContext.CurrentSeriesXColumn];
            // The header cells hold the X and Y axis titles, so a chart with fewer than two axes
            // fails here.
            SetCellContent(currentCell, chartInfo.ChartAxes[0].Title);
            SetCellFormatting(currentCell, true, series.Orientation, !series.IsHidden);

            /// y axis title
            currentCell = worksheet.Cells[seriesContext.CurrentSeriesYRow, seriesContext.CurrentSeriesYColumn];
            SetCellContent(currentCell, chartInfo.ChartAxes[1].Title);
            SetCellFormatting(currentCell, true, series.Orientation, !series.IsHidden);
            // The start boundary is recorded only after this step, so the header row or column is
            // left out of the plotted range.
            SetNextCellLocation(chartInfo, series, exportContext, seriesContext);

            /// -- render points
            series.SeriesBoundary.SeriesXStartCellColumn = seriesContext.CurrentSeriesXColumn;
            series.SeriesBoundary.SeriesXStartCellRow = seriesContext.CurrentSeriesXRow;
            series.SeriesBoundary.SeriesYStartCellColumn = seriesContext.CurrentSeriesYColumn;
            series.SeriesBoundary.SeriesYStartCellRow = seriesContext.CurrentSeriesYRow;

            foreach (ChartSeriesPoint point in series.SeriesPoints)
            {
                /// x value
                currentCell = worksheet.Cells[seriesContext.CurrentSeriesXRow, seriesContext.CurrentSeriesXColumn];
                SetCellContent(currentCell, point.X.ToString());
                SetCellFormatting(currentCell, false, series.Orientation, !series.IsHidden);

                /// y value
                currentCell = worksheet.Cells[seriesContext.CurrentSeriesYRow, seriesContext.CurrentSeriesYColumn];
                SetCellContent(currentCell, point.Y.ToString());
                SetCellFormatting(currentCell, false, series.Orientation, !series.IsHidden);

                /// compute next values for points location
                if (point != series.SeriesPoints[series.SeriesPoints.Count - 1])
                    SetNextCellLocation(chartInfo, series, exportContext, seriesContext);
            }

            // The loop does not advance after the last point, so the context still holds the last
            // point's cells. With no points, both start and end refer to the empty cell pair after
            // the header.
            series.SeriesBoundary.SeriesXEndCellColumn = seriesContext.CurrentSeriesXColumn;
            series.SeriesBoundary.SeriesXEndCellRow = seriesContext.CurrentSeriesXRow;
            series.SeriesBoundary.SeriesYEndCellColumn = seriesContext.CurrentSeriesYColumn;
            series.SeriesBoundary.SeriesYEndCellRow = seriesContext.CurrentSeriesYRow;

            TableColumnInfo columnInfo;
            // Only visible tables get a closing border on their last data cells: bottom for a
            // vertical table, right for a horizontal one.
            if (!series.IsHidden)
            {
                if (series.Orientation == ChartSeriesOrientation.Vertical)
                {
                    columnInfo = new TableColumnInfo();
                    columnInfo.BorderType = BorderType.BottomBorder;
                    SetCellBorder(worksheet.Cells[series.SeriesBoundary.SeriesXEndCellRow
                    , series.SeriesBoundary.SeriesXEndCellColumn], columnInfo);
                    SetCellBorder(worksheet.Cells[series.SeriesBoundary.SeriesYEndCellRow
                    , series.SeriesBoundary.SeriesYEndCellColumn], columnInfo);
                }
                else
                {
                    columnInfo = new TableColumnInfo();
                    columnInfo.BorderType = BorderType.RightBorder;
                    SetCellBorder(worksheet.Cells[series.SeriesBoundary.SeriesXEndCellRow
              , series.SeriesBoundary.SeriesXEndCellColumn], columnInfo);
                    SetCellBorder(worksheet.Cells[series.SeriesBoundary.SeriesYEndCellRow
                    , series.SeriesBoundary.SeriesYEndCellColumn], columnInfo);
                }
            }

            /// update export context bookmarking
            if (series.IsHidden)
                exportContext.CurrentCellRowHidden += 1;

            // Vertical tables already moved CurrentCellRow one row per cell pair inside
            // SetNextCellLocation, but horizontal ones leave it alone there, so their two rows are
            // added here.
            if (series.Orientation == ChartSeriesOrientation.Horizontal)
                exportContext.CurrentCellRow += 2;

            // MaxCurrentCellRow keeps the lowest row any table reached, and GenerateOutputElement
            // later moves the cursor there.
            if (exportContext.CurrentCellRow > exportContext.MaxCurrentCellRow)
                exportContext.MaxCurrentCellRow = exportContext.CurrentCellRow;

            /// hidden columns should not effect the current cell
            if (series.IsHidden)
            {
                // Each hidden series uses two columns, so the next one shifts right by two. With
                // MaxCurrentCellColumn 30, the first hidden series uses columns 31 and 32 and the
                // next uses 33 and 34. Its row counter has just had one row added, its peak is
                // kept in MaxCurrentCellRowHidden, and it is then reset so the next hidden series
                // starts again at row 0.
                exportContext.HiddenColumnsCount += 2;

                if (exportContext.CurrentCellRowHidden > exportContext.MaxCurrentCellRowHidden)
                    exportContext.MaxCurrentCellRowHidden = exportContext.CurrentCellRowHidden;

                /// set current Row Hidden to row after skip rows
                exportContext.CurrentCellRowHidden = 0;
            }
        }

        /// <summary>
        /// Returns the next X/Y cell pair in seriesContext and moves the matching cursor forward
        /// one step. Hidden series use a fixed column pair past MaxCurrentCellColumn and the hidden
        /// row counter. Horizontal tables put X and Y in adjacent rows and advance the column;
        /// vertical tables put them in adjacent columns and advance the row.
        /// </summary>
        private void SetNextCellLocation(ScatterXYChartInfo chartInfo, ChartSeries series, ExportContext exportContext, SeriesContext seriesContext)
        {
            if (series.IsHidden)
            {
                seriesContext.CurrentSeriesXColumn = exportContext.MaxCurrentCellColumn + exportContext.HiddenColumnsCount + 1;
                seriesContext.CurrentSeriesYColumn = exportContext.MaxCurrentCellColumn + exportContext.HiddenColumnsCount + 2;
                seriesContext.CurrentSeriesXRow = exportContext.CurrentCellRowHidden;
                seriesContext.CurrentSeriesYRow = exportContext.CurrentCellRowHidden;

                exportContext.CurrentCellRowHidden += 1;
            }
            else if (series.Orientation == ChartSeriesOrientation.Horizontal)
            {
                seriesContext.CurrentSeriesXRow = exportContext.CurrentCellRow;
                seriesContext.CurrentSeriesYRow = exportContext.CurrentCellRow + 1;

                seriesContext.CurrentSeriesXColumn = exportContext.CurrentCellColumn;
                seriesContext.CurrentSeriesYColumn = exportContext.CurrentCellColumn;

                exportContext.CurrentCellColumn += 1;
            }
            else
            {
                seriesContext.CurrentSeriesXColumn = exportContext.CurrentCellColumn;
                seriesContext.CurrentSeriesYColumn = exportContext.CurrentCellColumn + 1;

                seriesContext.CurrentSeriesXRow = exportContext.CurrentCellRow;
                seriesContext.CurrentSeriesYRow = exportContext.CurrentCellRow;

                exportContext.CurrentCellRow += 1;
            }
        }

        /// <summary>
        /// Configures the output chart's legend
        /// </summary>
        /// <param name="chart">The excel chart</param>
        /// <param name="chartInfo">The chart info</param>
        private void ConfigureChartLegend(Chart chart, ScatterXYChartInfo chartInfo)
        {
            chart.ShowLegend = chartInfo.LegendShow;
            // Converts by enum name, so each LegendPosition value must have a LegendPositionType
            // member of the same name or Enum.Parse throws.
            chart.Legend.Position = (LegendPositionType)Enum.Parse(typeof(LegendPositionType), chartInfo.LegendPosition.ToString());
        }

        /// <summary>
        /// Configures the output chart's axes
        /// </summary>
        /// <param name="chart">The excel chart</param>
        /// <param name="chartInfo">The chart info</param>
        private void ConfigureChartAxes(Chart chart, ScatterXYChartInfo chartInfo, ExportContext exportContext)
        {
            /// The current element must have only two axis
            ChartAxis chartAxisX = chartInfo.ChartAxes[0];
            // The rounding changes the ChartAxis objects held in chartInfo and happens before
            // their values are copied to the chart below.
            AdjustAxisMinMaxValues(chartAxisX, exportContext);

            ChartAxis chartAxisY = chartInfo.ChartAxes[1];
            AdjustAxisMinMaxValues(chartAxisY, exportContext);

            /// X Axis
            chart.CategoryAxis.Title.Text = chartAxisX.Title;
            chart.CategoryAxis.Title.Font.Color = System.Drawing.Color.Black;
            chart.CategoryAxis.Title.Font.IsBold = true;
            chart.CategoryAxis.Title.Font.Size = 10;

            // On a scatter chart the category axis carries the X values, so the first axis drives
            // it.
            chart.CategoryAxis.IsLogarithmic = chartAxisX.ChartAxisType == ChartAxisType.Log;

            if (chartAxisX.Min.HasValue)
            {
                // Bounds are applied only when given in the XML; otherwise the chart keeps the
                // range Aspose chooses.
                chart.CategoryAxis.IsAutomaticMinValue = true;
                chart.CategoryAxis.MinValue = chartAxisX.Min.Value;
            }

            if (chartAxisX.Max.HasValue)
            {
                chart.CategoryAxis.IsAutomaticMaxValue = true;
                chart.CategoryAxis.MaxValue = chartAxisX.Max.Value;
            }

            /// Y axis
            chart.ValueAxis.Title.Text = chartAxisY.Title;
            chart.ValueAxis.Title.Font.Color = System.Drawing.Color.Black;
            chart.ValueAxis.Title.Font.IsBold = true;
            chart.ValueAxis.Title.Font.Size = 10;
            // Rotates the Y title 90 degrees.
            chart.ValueAxis.Title.RotationAngle = 90;

            chart.ValueAxis.IsLogarithmic = chartAxisY.ChartAxisType == ChartAxisType.Log;

            if (chartAxisY.Min.HasValue)
            {
                chart.ValueAxis.IsAutomaticMinValue = true;
                chart.ValueAxis.MinValue = chartAxisY.Min;
            }

            if (chartAxisY.Max.HasValue)
            {
                chart.ValueAxis.IsAutomaticMaxValue = true;
                chart.ValueAxis.MaxValue = chartAxisY.Max;
            }


        }

        /// <summary>
        /// Changes only logarithmic axes, and only when saving in the Excel 97-2003 format, by
        /// rounding Min down and Max up to powers of ten. For example, Min 0.035 gives Log10 of
        /// about -1.46, floored to -2, so Min becomes 0.01. Max 450 gives about 2.65, raised to 3,
        /// so Max becomes 1000. A Min of 0 becomes 0, and a negative Min becomes NaN.
        /// </summary>
        public void AdjustAxisMinMaxValues(ChartAxis axis, ExportContext exportContext)
        {
            if (exportContext.FileSaveFormat != FileSaveFormat.Excel97To2003)
                return;

            /// floor the min value
            if (axis.ChartAxisType == ChartAxisType.Log && axis.Min.HasValue)
            {
                axis.Min = Math.Pow(10, Math.Floor(Math.Log10(axis.Min.Value)));
            }


            /// ceiling the max value
            if (axis.ChartAxisType == ChartAxisType.Log && axis.Max.HasValue)
            {
                axis.Max = Math.Pow(10, Math.Ceiling(Math.Log10(axis.Max.Value)));
            }
        }

        /// <summary>
        /// Sets the format for a cell
        /// </summary>
        /// <param name="currentCell">The cell to apply custom formatting</param>
        /// <param name="isHeader">Is the cell which will be formatted a series header</param>
        private void SetCellFormatting(Cell currentCell, bool isHeader, ChartSeriesOrientation orientation, bool isVisible)
        {
            // Works on a copy of the style that only takes effect through SetStyle at the end.
            // Visible headers get bold, wrapped text and all four borders. Every visible cell also
            // gets the side borders along the table's direction: left and right for a vertical
            // table, top and bottom for a horizontal one. Cells of hidden series get no borders
            // and take HIDDENTABLEFONTCOLOR.
            Style cellStyle = currentCell.GetStyle();
            if (isHeader)
            {
                cellStyle.IsTextWrapped = true;
                cellStyle.Font.IsBold = true;

                if (isVisible)
                {
                    cellStyle.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                    cellStyle.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                    cellStyle.Borders[BorderType.RightBorder].LineStyle = CellBorderType.Thin;
                    cellStyle.Borders[BorderType.LeftBorder].LineStyle = CellBorderType.Thin;
                }
            }

            if (isVisible)
            {
                if (orientation == ChartSeriesOrientation.Vertical)
                {
                    cellStyle.Borders[BorderType.RightBorder].LineStyle = CellBorderType.Thin;
                    cellStyle.Borders[BorderType.LeftBorder].LineStyle = CellBorderType.Thin;
                }
                else
                {
                    cellStyle.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
                    cellStyle.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                }
            }
            else
            {
                cellStyle.Font.Color = Constants.HIDDENTABLEFONTCOLOR;
            }

            currentCell.SetStyle(cellStyle);
        }

        /// <summary>
        /// Sets the value for a cell
        /// </summary>
        /// <param name="currentCell">The cell which value will be modified</param>
        /// <param name="cellValue">The cell value</param>
        private void SetCellContent(Cell currentCell, string cellValue)
        {
            // A null value leaves the cell as it was. Text that parses as a number is stored as a
            // number so the chart can plot it: "2.5" becomes 2.5, and "Time (s)" stays text.
            if (cellValue != null)
            {
                double? parsedCellValue = HelperUtilities.TryParseNumericValue(cellValue);

                if (parsedCellValue.HasValue)
                    currentCell.PutValue(parsedCellValue);
                else
                    currentCell.PutValue(cellValue);
            }
        }

        /// <summary>
        /// Applies the borders requested by the column info to a cell
        /// </summary>
        /// <param name="cell">The cell to apply the borders to</param>
        /// <param name="columnInfo">The column info holding the border type</param>
        private void SetCellBorder(Cell cell, TableColumnInfo columnInfo)
        {
            // Adds a thin border for each of the four border flags set in BorderType and keeps any
            // borders the cell already has.
            Style cellStyle = cell.GetStyle();

            if (EnumExt.HasFlag(columnInfo.BorderType, BorderType.TopBorder))
                cellStyle.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
            if (EnumExt.HasFlag(columnInfo.BorderType, BorderType.BottomBorder))
                cellStyle.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
            if (EnumExt.HasFlag(columnInfo.BorderType, BorderType.LeftBorder))
                cellStyle.Borders[BorderType.LeftBorder].LineStyle = CellBorderType.Thin;
            if (EnumExt.HasFlag(columnInfo.BorderType, BorderType.RightBorder))
                cellStyle.Borders[BorderType.RightBorder].LineStyle = CellBorderType.Thin;

            cell.SetStyle(cellStyle);
        }

        #endregion
    }
}
