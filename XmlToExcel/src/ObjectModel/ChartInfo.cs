/*
 * Holds the settings common to every chart element. Its defaults apply when the XML leaves an
 * attribute out: size from Constants, a legend shown on the right, and no title.
 */
using Aspose.Cells.Charts;

namespace XmlToExcel.ObjectModel
{
    public class ChartInfo : ElementInfo
    {
        private string title;
        /// <summary>
        /// Width and Height hold whole numbers; the parser truncates fractional attribute values to
        /// fit them.
        /// </summary>
        private int width = Constants.CHARTWIDTH;
        private int height = Constants.CHARTHEIGHT;
        private bool legendShow = true;
        private ChartLegendPosition legendPosition = ChartLegendPosition.Right;
        public ChartInfo(string id)
            : base(id)
        {
        }

        public string Title
        {
            get { return this.title; }
            set { this.title = value; }
        }

        public int Width
        {
            get { return this.width; }
            set { this.width = value; }
        }

        public int Height
        {
            get { return this.height; }
            set { this.height = value; }
        }

        public bool LegendShow
        {
            get { return this.legendShow; }
            set { this.legendShow = value; }
        }
        public ChartLegendPosition LegendPosition
        {
            get { return this.legendPosition; }
            set { this.legendPosition = value; }
        }
    }
}
