/*
 * Describes one table cell: its column, colours, shape drawing settings, text wrapping and
 * rotation, and its list of TableCellRepInfo entries.
 */
using System.Collections.Generic;
using Aspose.Cells.Drawing;

namespace XmlToExcel.ObjectModel
{
    public class TableCellInfo
    {
        private TableColumnType columnType;
        /// <summary>
        /// BackColour and ForeColour start as null, and Rotate90 starts as false.
        /// </summary>
        private string backColour;
        private string foreColour;

        private TableColumnInfo columnInfo;
        private bool rotate90;

        public TableColumnInfo ColumnInfo
        {
            get { return this.columnInfo; }
            set { this.columnInfo = value; }
        }

        public bool Rotate90
        {
            get { return this.rotate90; }
            set { this.rotate90 = value; }
        }

        /// <summary>
        /// cellReps is declared further down, but field initializers run before any constructor
        /// code, so this list is never null on a new instance.
        /// </summary>
        public List<TableCellRepInfo> CellReps
        {
            get { return this.cellReps; }
        }

        /// <summary>
        /// Shape defaults are a White fill, a Black line and an Oval shape. Colours are kept as
        /// plain strings.
        /// </summary>
        private string shapeFillColour = "White";
        public string ShapeFillColour
        {
            get { return this.shapeFillColour; }
            set { this.shapeFillColour = value; }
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

        private string shapeLineColour = "Black";
        public string ShapeLineColour
        {
            get { return this.shapeLineColour; }
            set { this.shapeLineColour = value; }
        }

        /// <summary>
        /// Nullable so that an unset value can be told apart from an explicit false.
        /// </summary>
        private bool? isTextWrapped;
        public bool? IsTextWrapped
        {
            get { return this.isTextWrapped; }
            set { this.isTextWrapped = value; }
        }

        private AutoShapeType autoShapeType = AutoShapeType.Oval;
        public AutoShapeType AutoShapeType
        {
            get { return this.autoShapeType; }
            set { this.autoShapeType = value; }
        }

        private List<TableCellRepInfo> cellReps = new List<TableCellRepInfo>();
        
        public TableColumnType TableColumnType
        {
            get { return this.columnType; }
            set { this.columnType = value; }
        }
    }
}
