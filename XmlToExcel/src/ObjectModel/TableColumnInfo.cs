/*
 * Describes a table column's layout: width, merging, border, offset, header and body text
 * alignment, autofit and cell count.
 */
namespace XmlToExcel.ObjectModel
{
    public class TableColumnInfo
    {
        /// <summary>
        /// CellCount starts at 1, and the constructor also sets MergeColumns to 1. Offset starts at
        /// 0 and Autofit at false.
        /// </summary>
        private int cellCount = 1;
        
        /// <summary>
        /// Null means no width was given, which is distinct from a width of 0.
        /// </summary>
        private double? columnWidth;
        private int mergeColumns;
        /// <summary>
        /// BorderType starts at the enum's zero value until it is set.
        /// </summary>
        private Aspose.Cells.BorderType borderType;
        private int offset;
        private GroupTableTextAlignment headerTextAlignment;
        private GroupTableTextAlignment bodyTextAlignment;
        private bool autofit;

        public TableColumnInfo()
        {
            // Both alignments default to Left; they go through the properties, which only store
            // the values.
            this.HeaderTextAlignment = GroupTableTextAlignment.Left;
            this.BodyTextAlignment = GroupTableTextAlignment.Left;
            this.MergeColumns = 1;
        }

        public int MergeColumns
        {
            get { return this.mergeColumns; }
            set { this.mergeColumns = value; }
        }

        public Aspose.Cells.BorderType BorderType
        {
            get { return this.borderType; }
            set { this.borderType = value; }
        }

        public int Offset
        {
            get { return this.offset; }
            set { this.offset = value; }
        }

        public GroupTableTextAlignment HeaderTextAlignment
        {
            get { return this.headerTextAlignment; }
            set { this.headerTextAlignment = value; }
        }

        public GroupTableTextAlignment BodyTextAlignment
        {
            get { return this.bodyTextAlignment; }
            set { this.bodyTextAlignment = value; }
        }
        
        public bool Autofit
        {
            get { return this.autofit; }
            set { this.autofit = value; }
        }

        public int CellCount
        {
            get { return this.cellCount; }
            set { this.cellCount = value; }
        }

        public double? ColumnWidth
        {
            get { return this.columnWidth; }
            set { this.columnWidth = value; }
        }
    }
}
