/*
 * Holds how a series is drawn: the marker shape, size and colour, and whether a line is shown,
 * with its colour, width and line type.
 */
namespace XmlToExcel.ObjectModel
{
    public class ChartSeriesAppearance
    {
        private ChartSeriesAppearanceMarker marker;
        /// <summary>
        /// Marker size starts at zero and both colours start null, while marker, line width and
        /// line type keep their type defaults until set.
        /// </summary>
        private uint markerSize = 0;
        /// <summary>
        /// Colours are kept as strings; HelperUtilities.GetColourFromString reads one starting with
        /// # as an HTML hex colour and any other text as a named .NET colour.
        /// </summary>
        private string markerColour = null;
        private bool lineShow = false;
        private string lineColour = null;
        private double lineWidth;
        private ChartSeriesLineType lineType;

        public ChartSeriesLineType LineType
        {
            get { return lineType; }
            set { lineType = value; }
        }

        public ChartSeriesAppearanceMarker Marker
        {
            get { return marker; }
            set { marker = value; }
        }
        public uint MarkerSize
        {
            get { return markerSize; }
            set { markerSize = value; }
        }
        public string MarkerColour
        {
            get { return markerColour; }
            set { markerColour = value; }
        }
        public bool LineShow
        {
            get { return lineShow; }
            set { lineShow = value; }
        }
        public string LineColour
        {
            get { return lineColour; }
            set { lineColour = value; }
        }
        public double LineWidth
        {
            get { return lineWidth; }
            set { lineWidth = value; }
        }
    }
}
