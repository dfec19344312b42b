/*
 * Records the zero-based start and end cells of a series' X and Y data and turns them into
 * absolute A1-style references. Each cell getter adds one to the row and the column, names the
 * column with HelperUtilities.GetExcelColumnName, and puts a dollar sign before both parts. The
 * range getters join a start cell and an end cell with a colon.
 */
namespace XmlToExcel.ObjectModel
{
    public class ChartSeriesBoundary
    {
        /// <summary>
        /// All eight coordinates are zero-based and default to zero, which renders as $A$1.
        /// </summary>
        private int seriesXStartCellRow;
        private int seriesXStartCellColumn;
        private int seriesXEndCellRow;
        private int seriesXEndCellColumn;
        private int seriesYStartCellRow;
        private int seriesYStartCellColumn;
        private int seriesYEndCellRow; 
        private int seriesYEndCellColumn;

        public int SeriesXStartCellRow { get => seriesXStartCellRow; set => seriesXStartCellRow = value; }
        public int SeriesXStartCellColumn { get => seriesXStartCellColumn; set => seriesXStartCellColumn = value; }
        public int SeriesXEndCellRow { get => seriesXEndCellRow; set => seriesXEndCellRow = value; }
        public int SeriesXEndCellColumn { get => seriesXEndCellColumn; set => seriesXEndCellColumn = value; }
        public int SeriesYStartCellRow { get => seriesYStartCellRow; set => seriesYStartCellRow = value; }
        public int SeriesYStartCellColumn { get => seriesYStartCellColumn; set => seriesYStartCellColumn = value; }
        public int SeriesYEndCellRow { get => seriesYEndCellRow; set => seriesYEndCellRow = value; }
        public int SeriesYEndCellColumn { get => seriesYEndCellColumn; set => seriesYEndCellColumn = value; }

        /// <summary>
        /// Example: column 27 and row 4 give column number 28, which GetExcelColumnName turns into
        /// AB, so the result is $AB$5.
        /// </summary>
        public string SeriesXStartCell
        {
            get
            {
                return string.Format("${0}${1}", HelperUtilities.GetExcelColumnName(SeriesXStartCellColumn + 1), SeriesXStartCellRow + 1);
            }
        }

        public string SeriesYStartCell
        {
            get
            {
                return string.Format("${0}${1}", HelperUtilities.GetExcelColumnName(SeriesYStartCellColumn + 1), SeriesYStartCellRow + 1);
            }
        }

        public string SeriesXEndCell
        {
            get
            {
                return string.Format("${0}${1}", HelperUtilities.GetExcelColumnName(SeriesXEndCellColumn + 1), SeriesXEndCellRow + 1);
            }
        }

        public string SeriesYEndCell
        {
            get
            {
                return string.Format("${0}${1}", HelperUtilities.GetExcelColumnName(SeriesYEndCellColumn + 1), SeriesYEndCellRow + 1);
            }
        }

        /// <summary>
        /// Example: an X start of row 2, column 0 and an X end of row 11, column 0 give $A$3:$A$12.
        /// </summary>
        public string SeriesXRange
        {
            get
            {
                return string.Format("{0}:{1}", this.SeriesXStartCell, this.SeriesXEndCell);
            }
        }

        /// <summary>
        /// Built the same way from the Y cells, so the X and Y ranges may lie in different rows or
        /// columns.
        /// </summary>
        public string SeriesYRange
        {
            get
            {
                return string.Format("{0}:{1}", this.SeriesYStartCell, this.SeriesYEndCell);
            }
        }
    }
}
