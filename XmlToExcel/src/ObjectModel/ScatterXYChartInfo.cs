using System.Collections.Generic;
using Aspose.Cells.Charts;

namespace XmlToExcel.ObjectModel
{
    /// <summary>
    /// Scatter XY chart with its series and axes. Both lists are read-only references filled by the
    /// processor.
    /// </summary>
    public class ScatterXYChartInfo : ChartInfo
    {
        private ChartType chartType;
        private ChartFitLineType fitLineType;

        private ChartSeriesList chartSeries = new ChartSeriesList();
        private List<ChartAxis> chartAxes = new List<ChartAxis>();

        public ScatterXYChartInfo(string id, ChartType chartType)
            : base(id)
        {
            this.ChartType = chartType;
        }

        public ChartType ChartType
        {
            get { return chartType; }
            set { chartType = value; }
        }

        public ChartFitLineType FitLineType
        {
            get { return fitLineType; }
            set { fitLineType = value; }
        }

        public ChartSeriesList ChartSeries
        {
            get { return this.chartSeries; }
        }
        public List<ChartAxis> ChartAxes
        {
            get { return this.chartAxes; }
        }
    }

    /// <summary>
    /// Series list that can also be looked up by series type.
    /// </summary>
    public class ChartSeriesList : List<ChartSeries>
    {
        /// <summary>
        /// Gets the series of a particular type. If two series of the same type are
        /// present, then the first is returned.
        /// </summary>
        /// <param name="seriesType">The type of series to get.</param>
        /// <returns>The chart series of the specified type.</returns>
        public ChartSeries this[ChartSeriesType seriesType]
        {
            get
            {
                foreach (var item in this)
                    if (item.SeriesType == seriesType)
                        return item;

                return null;
            }
        }
    }
}
