/*
 * Describes one chart series: its data points, name, type, orientation, floated and hidden flags,
 * and the appearance and boundary objects created along with each series.
 */
using System.Collections.Generic;

namespace XmlToExcel.ObjectModel
{
    public class ChartSeries
    {
        /// <summary>
        /// The point list is created once and has no setter, so callers add points to this same
        /// list in place.
        /// </summary>
        private List<ChartSeriesPoint> seriesPoints = new List<ChartSeriesPoint>();
		private ChartSeriesAppearance appearance = new ChartSeriesAppearance();
        private ChartSeriesType seriesType = ChartSeriesType.General;
		private ChartSeriesOrientation orientation = ChartSeriesOrientation.Vertical;
        /// <summary>
        /// Series start floated and visible; GetMaxColumnForChart skips hidden series and places
        /// each floated one to the right of the previous series.
        /// </summary>
        private bool isFloated = true;
        private bool isHidden = false;
        private string name;
        /// <summary>
        /// Boundary and appearance have getters only, so their settings are changed on the returned
        /// objects rather than by replacing them.
        /// </summary>
        private ChartSeriesBoundary seriesBoundary = new ChartSeriesBoundary();


        public List<ChartSeriesPoint> SeriesPoints
        {
            get
            {
                return seriesPoints;
            }
        }
		public string Name { get => name; set => name = value; }
		public ChartSeriesType SeriesType { get => seriesType; set => seriesType = value; }
		public ChartSeriesOrientation Orientation { get => orientation; set => orientation = value; }
		public bool IsFloated { get => isFloated; set => isFloated = value; }
		public bool IsHidden { get => isHidden; set => isHidden = value; }
		public ChartSeriesBoundary SeriesBoundary { get => seriesBoundary; }
		public ChartSeriesAppearance Appearance { get => appearance; }
	}
}
