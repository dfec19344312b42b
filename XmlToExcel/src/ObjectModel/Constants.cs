/*
 * Holds the fixed spacing, chart size and hidden-area values shared across the exporter.
 */
using System.Drawing;

namespace XmlToExcel.ObjectModel
{
    public class Constants
    {
        #region Member Variables

        public const int ELEMENTSPACINGBEFORE = 0;
        public const int ELEMENTSPACINGAFTER = 2;
        public const int CHARTWIDTH = 10;
        public const int CHARTHEIGHT = 18;
        public const int FLOATOBJECTSPACING = 1;
        public const double HIDDENCOLUMNWIDTH = 0;
        public const double HIDDENROWHEIGHT = 0;

        /// <summary>
        /// A static field, since Color cannot be const; SetCellFormatting applies it to the text of
        /// hidden series tables.
        /// </summary>
        public static Color HIDDENTABLEFONTCOLOR = Color.Black;

        #endregion
    }
}
