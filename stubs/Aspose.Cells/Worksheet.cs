// Stand-in for Aspose.Cells (see Workbook.cs): sheets, cells, rows and columns over NPOI.
using System;
using System.Collections.Generic;
using Aspose.Cells.Charts;
using Aspose.Cells.Drawing;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace Aspose.Cells
{
    public class Worksheet
    {
        internal readonly Workbook Workbook;
        internal readonly XSSFSheet Sheet;
        internal readonly Dictionary<Tuple<int, int>, Style> Styles = new Dictionary<Tuple<int, int>, Style>();

        internal Worksheet(Workbook workbook, XSSFSheet sheet)
        {
            Workbook = workbook;
            Sheet = sheet;
            Cells = new Cells(this);
            Charts = new ChartCollection(this);
            Shapes = new ShapeCollection(this);
        }

        public string Name
        {
            get { return Sheet.SheetName; }
            set { Workbook.Book.SetSheetName(Workbook.Book.GetSheetIndex(Sheet), value); }
        }

        public Cells Cells { get; private set; }
        public ChartCollection Charts { get; private set; }
        public ShapeCollection Shapes { get; private set; }

        public void AutoFitColumn(int columnIndex)
        {
            Sheet.AutoSizeColumn(columnIndex);
        }

        /// <summary>
        /// Drops the row's set height, so the row takes the height its content needs.
        /// </summary>
        public void AutoFitRow(int rowIndex)
        {
            var row = Sheet.GetRow(rowIndex);
            if (row != null) row.Height = -1;
        }

        internal IRow GetRow(int rowIndex)
        {
            return Sheet.GetRow(rowIndex) ?? Sheet.CreateRow(rowIndex);
        }
    }

    public class Cells
    {
        private readonly Worksheet _worksheet;

        internal Cells(Worksheet worksheet)
        {
            _worksheet = worksheet;
            Columns = new ColumnCollection(worksheet);
            Rows = new RowCollection(worksheet);
        }

        public Cell this[int row, int column]
        {
            get { return new Cell(_worksheet, row, column); }
        }

        /// <summary>In characters.</summary>
        public double StandardWidth
        {
            get { return _worksheet.Sheet.DefaultColumnWidth; }
            set { _worksheet.Sheet.DefaultColumnWidth = value; }
        }

        /// <summary>In points.</summary>
        public double StandardHeight
        {
            get { return _worksheet.Sheet.DefaultRowHeightInPoints; }
            set { _worksheet.Sheet.DefaultRowHeightInPoints = (float)value; }
        }

        public ColumnCollection Columns { get; private set; }
        public RowCollection Rows { get; private set; }

        /// <summary>
        /// A single cell is left as it is.
        /// </summary>
        public void Merge(int firstRow, int firstColumn, int totalRows, int totalColumns)
        {
            if (totalRows * totalColumns < 2) return;
            _worksheet.Sheet.AddMergedRegion(new CellRangeAddress(firstRow, firstRow + totalRows - 1, firstColumn, firstColumn + totalColumns - 1));
        }
    }

    public class ColumnCollection
    {
        private readonly Worksheet _worksheet;

        internal ColumnCollection(Worksheet worksheet)
        {
            _worksheet = worksheet;
        }

        public Column this[int index]
        {
            get { return new Column(_worksheet, index); }
        }
    }

    public class Column
    {
        private readonly Worksheet _worksheet;
        private readonly int _index;

        internal Column(Worksheet worksheet, int index)
        {
            _worksheet = worksheet;
            _index = index;
        }

        /// <summary>In characters; 0 hides the column.</summary>
        public double Width
        {
            get { return _worksheet.Sheet.IsColumnHidden(_index) ? 0 : _worksheet.Sheet.GetColumnWidth(_index) / 256.0; }
            set
            {
                _worksheet.Sheet.SetColumnHidden(_index, value == 0);
                if (value > 0) _worksheet.Sheet.SetColumnWidth(_index, (int)Math.Round(value * 256));
            }
        }
    }

    public class RowCollection
    {
        private readonly Worksheet _worksheet;

        internal RowCollection(Worksheet worksheet)
        {
            _worksheet = worksheet;
        }

        public Row this[int index]
        {
            get { return new Row(_worksheet.GetRow(index)); }
        }
    }

    public class Row
    {
        private readonly IRow _row;

        internal Row(IRow row)
        {
            _row = row;
        }

        /// <summary>In points; 0 hides the row.</summary>
        public double Height
        {
            get { return _row.ZeroHeight ? 0 : _row.HeightInPoints; }
            set
            {
                _row.ZeroHeight = value == 0;
                if (value > 0) _row.HeightInPoints = (float)value;
            }
        }
    }

    public class Cell
    {
        internal Cell(Worksheet worksheet, int row, int column)
        {
            Worksheet = worksheet;
            Row = row;
            Column = column;
        }

        public Worksheet Worksheet { get; private set; }
        public int Row { get; private set; }
        public int Column { get; private set; }

        private ICell GetCell()
        {
            var row = Worksheet.GetRow(Row);
            return row.GetCell(Column) ?? row.CreateCell(Column);
        }

        /// <summary>
        /// Text stays text, even when it reads as a number.
        /// </summary>
        public void PutValue(string value)
        {
            GetCell().SetCellValue(value);
        }

        public void PutValue(double value)
        {
            GetCell().SetCellValue(value);
        }

        public void PutValue(object value)
        {
            // Only a double becomes a number in this stub, and any other value, such as an int, a
            // bool or a DateTime, is written as its ToString text, whereas Aspose.Cells stores
            // those as numbers, booleans and dates.
            if (value is double)
                PutValue((double)value);
            else if (value == null)
                GetCell().SetBlank();
            else
                PutValue(value.ToString());
        }

        /// <summary>
        /// A copy: the cell changes only when it is given back through SetStyle.
        /// </summary>
        public Style GetStyle()
        {
            Style style;
            return Worksheet.Styles.TryGetValue(Tuple.Create(Row, Column), out style) ? style.Clone() : new Style();
        }

        public void SetStyle(Style style)
        {
            Worksheet.Styles[Tuple.Create(Row, Column)] = style.Clone();
            GetCell().CellStyle = Worksheet.Workbook.GetCellStyle(style);
        }
    }
}
