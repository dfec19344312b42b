/*
 * One data point of a series, with X, Y and Z coordinates as doubles that are zero until set.
 */
namespace XmlToExcel.ObjectModel
{
    public class ChartSeriesPoint
    {
        private double x;
        private double y;
        private double z;
        public double X { get => x; set => x = value; }
        public double Y { get => y; set => y = value; }
        public double Z { get => z; set => z = value; }
    }
}
