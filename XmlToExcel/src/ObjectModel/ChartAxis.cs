/*
 * Settings for one chart axis: an optional title, the side it sits on, its axis type, and optional
 * minimum and maximum bounds.
 */
namespace XmlToExcel.ObjectModel
{
    public class ChartAxis
    {
        private string title = null;
        private ChartAxisSide side;
        private ChartAxisType type;
        /// <summary>
        /// Min and Max stay null until assigned, so an unset bound can be told apart from a bound
        /// of zero.
        /// </summary>
        double? min = null;
        double? max = null;

        public string Title { get => title; set => title = value; }
        public ChartAxisSide AxisSide { get => side; set => side = value; }
        public ChartAxisType ChartAxisType { get => type; set => type = value; }
        public double? Min { get => min; set => min = value; }
        public double? Max { get => max; set => max = value; }
    }
}
