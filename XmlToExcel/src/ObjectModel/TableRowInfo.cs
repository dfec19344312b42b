/*
 * Describes one table row: its colours, border, bold and header flags, optional height and
 * wrapping, and the cells it holds in list order.
 */
using System.Collections.Generic;

namespace XmlToExcel.ObjectModel
{
    public class TableRowInfo
    {
        private int rowSpan;
        private Aspose.Cells.BorderType borderType;
        private bool isBold;
        private string backColour;
        private string foreColour;
        private bool isHeader;
        private double? height;
        private bool? isTextWrapped;

        private List<TableCellInfo> tableColumns = new List<TableCellInfo>();
        #region Constructors

        /// <summary>
        /// Colours come from the caller and RowSpan starts at 1. The flags start as false,
        /// BorderType at its zero value, and Height and IsTextWrapped as null.
        /// </summary>
        public TableRowInfo(FileStructureInfo root, string backColour, string foreColour)
        {
            this.BackColour = backColour;
            this.ForeColour = foreColour;
            this.RowSpan = 1;
        }
        #endregion

        public int RowSpan
        {
            get { return this.rowSpan; }
            set { this.rowSpan = value; }
        }

        public Aspose.Cells.BorderType BorderType
        {
            get { return this.borderType; }
            set { this.borderType = value; }
        }

        public bool IsBold
        {
            get { return this.isBold; }
            set { this.isBold = value; }
        }

        public string BackColour
        {
            get { return this.backColour; }
            set { this.backColour = value; }
        }

        public string ForeColour
        {
            get { return this.foreColour; }
            set { this.foreColour = value; }
        }

        public bool IsHeader
        {
            get { return this.isHeader; }
            set { this.isHeader = value; }
        }

        /// <summary>
        /// Null means no height was given for the row.
        /// </summary>
        public double? Height
        {
            get { return this.height; }
            set { this.height = value; }
        }

        /// <summary>
        /// Null leaves wrapping unspecified, which is separate from an explicit false.
        /// </summary>
        public bool? IsTextWrapped
        {
            get { return this.isTextWrapped; }
            set { this.isTextWrapped = value; }
        }

        /// <summary>
        /// The list is created with the row and has no setter, so cells are added to it directly.
        /// </summary>
        public List<TableCellInfo> TableCells
        {
            get { return this.tableColumns; }
        }
    }
}
