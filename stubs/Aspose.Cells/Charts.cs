// Stand-in for Aspose.Cells (see Workbook.cs): XY scatter charts. The chart is kept as set and
// drawn by NPOI when the workbook is saved, from the cell ranges its series name.
using System;
using System.Collections.Generic;
using System.Drawing;
using Aspose.Cells.Drawing;
using NPOI.OpenXmlFormats.Dml;
using NPOI.OpenXmlFormats.Dml.Chart;
using NPOI.SS.UserModel.Charts;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace Aspose.Cells.Charts
{
    /// <summary>
    /// Only three scatter types exist here, and every chart is drawn as a scatter chart;
    /// Aspose.Cells defines many more chart types, such as column, line and pie.
    /// </summary>
    public enum ChartType { Scatter, ScatterConnectedByCurvesWithDataMarker, ScatterConnectedByCurvesWithoutDataMarker }

    public enum ChartMarkerType { None, Circle, Diamond, Square, Triangle }

    public enum LegendPositionType { Bottom, Left, Right, Top }

    public class ChartCollection
    {
        private readonly Worksheet _worksheet;
        private readonly List<Chart> _charts = new List<Chart>();

        internal ChartCollection(Worksheet worksheet)
        {
            _worksheet = worksheet;
        }

        /// <summary>
        /// The chart covers the cells from the upper left one up to the lower right one.
        /// </summary>
        public int Add(ChartType type, int upperLeftRow, int upperLeftColumn, int lowerRightRow, int lowerRightColumn)
        {
            _charts.Add(new Chart(type, upperLeftRow, upperLeftColumn, lowerRightRow, lowerRightColumn));
            return _charts.Count - 1;
        }

        public Chart this[int index]
        {
            get { return _charts[index]; }
        }

        internal void Render()
        {
            foreach (var chart in _charts)
            {
                chart.Render(_worksheet.Sheet);
            }
        }
    }

    public class Chart
    {
        private readonly ChartType _type;
        private readonly int[] _area;
        private bool _isRendered;

        internal Chart(ChartType type, params int[] area)
        {
            _type = type;
            _area = area;
            PlotVisibleCells = true;
            ShowLegend = true;
            Title = new Title();
            NSeries = new SeriesCollection(type);
            Legend = new Legend();
            CategoryAxis = new Axis();
            ValueAxis = new Axis();
        }

        /// <summary>
        /// False plots the cells of hidden rows and columns too.
        /// </summary>
        public bool PlotVisibleCells { get; set; }
        public Title Title { get; private set; }
        public string Name { get; set; }
        public SeriesCollection NSeries { get; private set; }
        public bool ShowLegend { get; set; }
        public Legend Legend { get; private set; }
        /// <summary>The X axis.</summary>
        public Axis CategoryAxis { get; private set; }
        /// <summary>The Y axis.</summary>
        public Axis ValueAxis { get; private set; }

        internal void Render(XSSFSheet sheet)
        {
            // This stub draws a chart at most once, so changes made after its first render are not
            // written; Aspose.Cells saves a chart as it stands at each save.
            if (_isRendered) return;
            _isRendered = true;

            var drawing = (XSSFDrawing)sheet.CreateDrawingPatriarch();
            var anchor = drawing.CreateAnchor(0, 0, 0, 0, _area[1], _area[0], _area[3], _area[2]);
            var chart = (XSSFChart)drawing.CreateChart(anchor);
            if (!String.IsNullOrEmpty(Name)) chart.GetGraphicFrame().Name = Name;
            // Only the text of the chart's own title is used here, and its Font and RotationAngle
            // are ignored; Aspose.Cells applies them.
            if (!String.IsNullOrEmpty(Title.Text)) chart.SetTitle(Title.Text);
            if (ShowLegend) chart.GetOrCreateLegend().Position = (LegendPosition)Enum.Parse(typeof(LegendPosition), Legend.Position.ToString());

            var xAxis = chart.ChartAxisFactory.CreateValueAxis(AxisPosition.Bottom);
            var yAxis = chart.ChartAxisFactory.CreateValueAxis(AxisPosition.Left);
            yAxis.Crosses = AxisCrosses.AutoZero;
            CategoryAxis.Apply(xAxis);
            ValueAxis.Apply(yAxis);

            var data = chart.ChartDataFactory.CreateScatterChartData<double, double>();
            foreach (var series in NSeries.All)
            {
                data.AddSeries(DataSources.FromNumericCellRange(sheet, CellRangeAddress.ValueOf(series.XValues)),
                               DataSources.FromNumericCellRange(sheet, CellRangeAddress.ValueOf(series.Values)))
                    .SetTitle(series.Name);
            }
            chart.Plot(data, xAxis, yAxis);
            chart.SetPlotOnlyVisibleCells(PlotVisibleCells);
            chart.SetCTDispBlanksAs(new CT_DispBlanksAs { val = ST_DispBlanksAs.gap });

            var plotArea = chart.GetCTChart().plotArea;
            var scatter = plotArea.scatterChart[0];
            scatter.scatterStyle.val = _type == ChartType.Scatter ? ST_ScatterStyle.lineMarker : ST_ScatterStyle.smoothMarker;
            for (var i = 0; i < NSeries.All.Count; i++)
            {
                NSeries.All[i].Apply(scatter.ser[i]);
            }
            CategoryAxis.ApplyTitle(plotArea.valAx[0]);
            ValueAxis.ApplyTitle(plotArea.valAx[1]);
        }

        internal static CT_SolidColorFillProperties Fill(Color color)
        {
            return new CT_SolidColorFillProperties { srgbClr = new CT_SRgbColor { val = new[] { color.R, color.G, color.B } } };
        }
    }

    public class SeriesCollection
    {
        private readonly ChartType _chartType;

        internal SeriesCollection(ChartType chartType)
        {
            _chartType = chartType;
        }

        internal readonly List<Series> All = new List<Series>();

        /// <summary>
        /// Adds a series of the Y values in the area, e.g. "$B$2:$B$9".
        /// </summary>
        public int Add(string area, bool isVertical)
        {
            // isVertical is ignored here and the whole area becomes one series. Aspose.Cells
            // splits a multi-column or multi-row area into one series per column or row.
            All.Add(new Series { Values = area, Type = _chartType });
            return All.Count - 1;
        }

        public Series this[int index]
        {
            get { return All[index]; }
        }
    }

    public class Series
    {
        public Series()
        {
            Line = new Line();
            MarkerSize = 7;
        }

        internal string Values { get; set; }
        public string XValues { get; set; }
        public string Name { get; set; }
        public ChartType Type { get; set; }
        /// <summary>The same line as Line.</summary>
        public Line Border
        {
            get { return Line; }
        }
        public Line Line { get; private set; }
        public ChartMarkerType MarkerStyle { get; set; }
        public int MarkerSize { get; set; }
        public Color MarkerBackgroundColor { get; set; }
        public Color MarkerForegroundColor { get; set; }

        private static readonly Dictionary<LineType, ST_PresetLineDashVal> Dashes = new Dictionary<LineType, ST_PresetLineDashVal>
        {
            { LineType.Dash, ST_PresetLineDashVal.dash },
            { LineType.Dot, ST_PresetLineDashVal.sysDot },
            { LineType.DashDot, ST_PresetLineDashVal.dashDot },
            { LineType.DashDotDot, ST_PresetLineDashVal.lgDashDotDot }
        };

        internal void Apply(CT_ScatterSer series)
        {
            var hasMarkers = Type != ChartType.ScatterConnectedByCurvesWithoutDataMarker;
            series.smooth = new NPOI.OpenXmlFormats.Dml.Chart.CT_Boolean { val = Type == ChartType.Scatter ? 0 : 1 };
            series.marker = new CT_Marker
            {
                symbol = new CT_MarkerStyle { val = hasMarkers ? (ST_MarkerStyle)Enum.Parse(typeof(ST_MarkerStyle), MarkerStyle.ToString().ToLowerInvariant()) : ST_MarkerStyle.none }
            };
            if (hasMarkers && MarkerStyle != ChartMarkerType.None)
            {
                series.marker.size = new CT_MarkerSize { val = (byte)Math.Max(2, Math.Min(72, MarkerSize)) };
                series.marker.spPr = new NPOI.OpenXmlFormats.Dml.Chart.CT_ShapeProperties();
                if (!MarkerBackgroundColor.IsEmpty) series.marker.spPr.solidFill = Chart.Fill(MarkerBackgroundColor);
                if (!MarkerForegroundColor.IsEmpty) series.marker.spPr.ln = new CT_LineProperties { solidFill = Chart.Fill(MarkerForegroundColor) };
            }

            var line = new CT_LineProperties();
            if (!Line.IsVisible)
            {
                line.noFill = new CT_NoFillProperties();
            }
            else
            {
                if (Line.WeightPt > 0)
                {
                    line.w = (int)Math.Round(Line.WeightPt * 12700);
                    line.wSpecified = true;
                }
                if (!Line.Color.IsEmpty) line.solidFill = Chart.Fill(Line.Color);
                ST_PresetLineDashVal dash;
                line.prstDash = new CT_PresetLineDashProperties { val = Dashes.TryGetValue(Line.Style, out dash) ? dash : ST_PresetLineDashVal.solid, valSpecified = true };
            }
            series.spPr = new NPOI.OpenXmlFormats.Dml.Chart.CT_ShapeProperties { ln = line };
        }
    }

    public class Title
    {
        public Title()
        {
            Font = new Font();
        }

        public string Text { get; set; }
        public Font Font { get; private set; }
        /// <summary>90 reads from bottom to top.</summary>
        public int RotationAngle { get; set; }
    }

    public class Legend
    {
        public LegendPositionType Position { get; set; }
    }

    public class Axis
    {
        private object _minValue;
        private object _maxValue;

        public Axis()
        {
            Title = new Title();
            IsAutomaticMinValue = true;
            IsAutomaticMaxValue = true;
        }

        public Title Title { get; private set; }
        public bool IsLogarithmic { get; set; }
        public bool IsAutomaticMinValue { get; set; }
        public bool IsAutomaticMaxValue { get; set; }

        /// <summary>Setting a value ends the automatic minimum.</summary>
        public object MinValue
        {
            get { return _minValue; }
            set
            {
                _minValue = value;
                IsAutomaticMinValue = value == null;
            }
        }

        /// <summary>Setting a value ends the automatic maximum.</summary>
        public object MaxValue
        {
            get { return _maxValue; }
            set
            {
                _maxValue = value;
                IsAutomaticMaxValue = value == null;
            }
        }

        internal void Apply(IValueAxis axis)
        {
            if (IsLogarithmic) axis.LogBase = 10;
            if (!IsAutomaticMinValue) axis.Minimum = Convert.ToDouble(MinValue);
            if (!IsAutomaticMaxValue) axis.Maximum = Convert.ToDouble(MaxValue);
        }

        internal void ApplyTitle(CT_ValAx axis)
        {
            if (String.IsNullOrEmpty(Title.Text)) return;

            var properties = new CT_TextCharacterProperties { b = Title.Font.IsBold, bSpecified = true, sz = Title.Font.Size * 100, szSpecified = true };
            if (!Title.Font.Color.IsEmpty) properties.solidFill = Chart.Fill(Title.Font.Color);
            var body = new NPOI.OpenXmlFormats.Dml.Chart.CT_TextBody { bodyPr = new CT_TextBodyProperties(), lstStyle = new CT_TextListStyle() };
            if (Title.RotationAngle != 0)
            {
                body.bodyPr.rot = -Title.RotationAngle * 60000;
                body.bodyPr.rotSpecified = true;
            }
            var paragraph = new CT_TextParagraph();
            var run = paragraph.AddNewR();
            run.t = Title.Text;
            run.rPr = properties;
            body.p = new List<CT_TextParagraph> { paragraph };
            axis.title = new CT_Title { tx = new CT_Tx { rich = body }, overlay = new NPOI.OpenXmlFormats.Dml.Chart.CT_Boolean { val = 0 } };
        }
    }
}
