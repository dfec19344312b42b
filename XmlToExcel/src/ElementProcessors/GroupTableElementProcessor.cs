/*
 * Reads a group table element from XML into a GroupTableInfo model, then writes that model into an
 * Aspose.Cells worksheet. Parsing builds the columns first, from the header row or else the first
 * data row, because every cell parsed afterwards is bound to a column by position. A cell can hold
 * several Rep values, which spread across sheet columns when RepOrientation is Horizontal or down
 * sheet rows when it is Vertical. Output shares cursor state through ExportContext:
 * LastElementEndColumn is the table's left edge, CurrentCellRow and CurrentCellColumn move as rows
 * are written, and SetTableProperties runs last to size columns, close the table and move the left
 * edge past it for the next element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using XmlToExcel.ObjectModel;
using Aspose.Cells;
using System.Drawing;
using Aspose.Cells.Drawing;

namespace XmlToExcel.ElementProcessors
{
    internal class GroupTableElementProcessor : BaseElementProcessor
    {
        #region Constants
        //Xml file constants
        private const string HEADER = "Header";
        private const string COLUMN = "Col";
        /// <summary>
        /// Each Rep element inside a cell holds one value of a replicated cell; the Rep count sets
        /// how many sheet columns or rows that cell fills.
        /// </summary>
        private const string COLUMNTREPLICATE = "Rep";
        private const string ROW = "Row";
		
        //Table row constants
        private const string BACKCOLOUR = "BackColour";
        private const string FORECOLOUR = "ForeColour";

        //Table attributes constants
        private const string COLUMNWIDTH = "ColumnWidth";
        /// <summary>
        /// Width and AutoFit are read in the Excel namespace, while the alignment and border
        /// attributes below are read with no namespace.
        /// </summary>
        private const string COLUMNAUTOFIT = "AutoFit";
        private const string BORDERRIGHT = "BorderRight";
        private const string BORDERLEFT = "BorderLeft";
        private const string ALIGNMENTHEADER = "AlignmentHeader";
        private const string ALIGNMENTBODY = "AlignmentBody";

        //Shape attributes constants
        private const string SHAPE = "Shape";
        /// <summary>
        /// Read from the Shape element and parsed by name into Aspose's AutoShapeType.
        /// </summary>
        private const string SHAPETYPE = "Type";
        private const string SHAPEFILLCOLOUR = "FillColour";
        private const string SHAPELINECOLOUR = "LineColour";

        //Sets up how spacing between data sets is shown
        private const string GROUPSEPARATORSTYLE = "GroupSeparatorStyle";
        /// <summary>
        /// Parsed by name into GroupTableRepOrientation; it decides whether reps run across sheet
        /// columns or down sheet rows.
        /// </summary>
        private const string REPORIENTATION = "RepOrientation";

        //Rotates the cell 90 degrees
		protected const string ROTATE90 = "Rotate90";
		#endregion

        /// <summary>
        /// Builds the whole table model: shared and table-level properties, then columns, then the
        /// optional header and the data rows, each row bound to the columns already built.
        /// </summary>
        internal override ElementInfo GetElementFromXmlNode(XmlNode xmlNode)
        {
            HelperUtilities.ValidateNotNull(xmlNode, nameof(xmlNode));

            // The ID attribute is required, since its Value is read without a null check. Table
            // properties are read before columns because the column pass rejects MergeColumns with
            // a Horizontal orientation, and columns must exist before rows because cells are bound
            // to table.Columns by index.
            GroupTableInfo groupTable = new GroupTableInfo(xmlNode.Attributes[ID].Value);
            ReadSharedElementProperties(xmlNode, groupTable);
            
            //Gets properties
            ReadGroupTableProperties(xmlNode, groupTable);

            //Gets table columns
            groupTable.Columns.AddRange(GetTableColumnInfoFromXmlNode(xmlNode, groupTable));

            //Gets table Rows
            TableRowInfo headerRow = null;
            List<TableRowInfo> tableRowInfoList = new List<TableRowInfo>();

            // Only the first Header child is used; further Header elements are ignored.
            XmlNode xmlHeaderNode = xmlNode.SelectSingleNode(HEADER);
            //Sets header if exists
            if (xmlHeaderNode != null)
            {
                // The header is parsed like a data row and then given header styling, so a
                // vertical header row still gets a RowSpan from its rep counts, though output
                // renders it as one sheet row.
                headerRow = GetTableRowFromXmlNode(groupTable, xmlHeaderNode);


                //Gets custom row height if available
                if (xmlHeaderNode.Attributes[ROWHEIGHT, EXCELNAMESPACEURI] != null)
                    headerRow.Height = HelperUtilities.TryParseNumericValue(xmlHeaderNode.Attributes[ROWHEIGHT, EXCELNAMESPACEURI].Value);

                // Header styling is fixed here: bold, wrapped text and top and bottom borders,
                // whatever the XML says.
                headerRow.IsBold = true;
                headerRow.IsHeader = true;
                headerRow.IsTextWrapped = true;
                headerRow.BorderType = BorderType.BottomBorder | BorderType.TopBorder;
            }

            XmlNodeList xmlRowList = xmlNode.SelectNodes(ROW);
            foreach (XmlNode xmlRow in xmlRowList)
            {
                tableRowInfoList.Add(GetTableRowFromXmlNode(groupTable, xmlRow));
            }
            // Without a header, the first data row takes the top border so the table still has an
            // upper edge; with a header, the header supplies it.
            if (tableRowInfoList.Count > 0)
            {
                if(xmlHeaderNode==null)
                    tableRowInfoList[0].BorderType |= BorderType.TopBorder;
            }

            // HeaderRow stays null when no Header element exists, and output then starts directly
            // with the data rows.
            groupTable.HeaderRow = headerRow;
            groupTable.Rows.AddRange(tableRowInfoList);
            return groupTable;
        }

        //Especially made to set group table properties
        private void ReadGroupTableProperties(XmlNode xmlNode, GroupTableInfo element)
        {
            //Get group table seperator if exists
            if (xmlNode.Attributes[GROUPSEPARATORSTYLE] != null)
                element.LineStyle = (GroupTableLineStyle)Enum.Parse(typeof(GroupTableLineStyle), xmlNode.Attributes[GROUPSEPARATORSTYLE].Value);

            //Get group table orientation
            if (xmlNode.Attributes[REPORIENTATION] != null)
                element.RepOrientation = (GroupTableRepOrientation)Enum.Parse(typeof(GroupTableRepOrientation), xmlNode.Attributes[REPORIENTATION].Value);
        }

        /// <summary>
        /// Creates one TableColumnInfo per column and fills its width, autofit, alignment, merge
        /// and border settings from the header cells, then its CellCount and Offset from the Rep
        /// counts of all data rows.
        /// </summary>
        private List<TableColumnInfo> GetTableColumnInfoFromXmlNode(XmlNode xmlNode, GroupTableInfo element)
        {
            List<TableColumnInfo> tableColumnList = new List<TableColumnInfo>();
            int columnCount = 0;

            //Get column count
            //We know that both header row and all data rows have the same number of columns
            XmlNode headerNode = xmlNode.SelectSingleNode(HEADER);
            XmlNode rowNode;
            // The column count comes from the header's child count, or from the first Row when
            // there is no header; later rows are assumed to have no more children than this.
            if (headerNode != null)
            {
                columnCount = headerNode.ChildNodes.Count;
            }
            else
            {
                rowNode = xmlNode.SelectSingleNode(ROW);
                if (rowNode != null)
                    columnCount = rowNode.ChildNodes.Count;
            }

            // With neither a header nor any row, the table has no columns and the row parsing that
            // follows has nothing to bind to.
            if (columnCount == 0)
                return tableColumnList;

            for (int i = 0; i < columnCount; i++)
            {
                TableColumnInfo tableColumnInfo = new TableColumnInfo();
                tableColumnList.Add(tableColumnInfo);
            }

            //Get column info
            if (headerNode != null)
            {
                for (int i = 0; i < headerNode.ChildNodes.Count; i++)
                {
                    // Header cells carry the per-column settings; a width given on a data cell
                    // below replaces the header width because that pass runs later.
                    if (headerNode.ChildNodes[i].Attributes[COLUMNWIDTH, EXCELNAMESPACEURI] != null)
                    {
                        tableColumnList[i].ColumnWidth = HelperUtilities.TryParseNumericValue(headerNode.ChildNodes[i].Attributes[COLUMNWIDTH, EXCELNAMESPACEURI].Value);
                    }

                    if (headerNode.ChildNodes[i].Attributes[COLUMNAUTOFIT, EXCELNAMESPACEURI] != null)
                    {
                        tableColumnList[i].Autofit = bool.Parse(headerNode.ChildNodes[i].Attributes[COLUMNAUTOFIT, EXCELNAMESPACEURI].Value);
                    }

                    if (headerNode.ChildNodes[i].Attributes[ALIGNMENTHEADER] != null)
                        tableColumnList[i].HeaderTextAlignment = (GroupTableTextAlignment)Enum.Parse(typeof(GroupTableTextAlignment), headerNode.ChildNodes[i].Attributes[ALIGNMENTHEADER].Value);
                    if (headerNode.ChildNodes[i].Attributes[ALIGNMENTBODY] != null)
                        tableColumnList[i].BodyTextAlignment = (GroupTableTextAlignment)Enum.Parse(typeof(GroupTableTextAlignment), headerNode.ChildNodes[i].Attributes[ALIGNMENTBODY].Value);


                    // MergeColumns is how many sheet columns the column takes; it is refused for
                    // Horizontal tables, where reps already decide the column's width in sheet
                    // columns.
                    if (headerNode.ChildNodes[i].Attributes[MERGECOLUMNS, EXCELNAMESPACEURI] != null)
                    {
                        tableColumnList[i].MergeColumns = int.Parse(headerNode.ChildNodes[i].Attributes[MERGECOLUMNS, EXCELNAMESPACEURI].Value);

                        //Merge is not supported with horizontal orientation
                        if (tableColumnList[i].MergeColumns > 1 && element.RepOrientation == GroupTableRepOrientation.Horizontal)
                            throw new NotSupportedException("MergeColumns cannot be used with RepOrientation Horizontal.");
                    }

                    // Left and right borders default to on and are turned off only by an explicit
                    // "false".
                    bool borderLeft = true;
                    if (headerNode.ChildNodes[i].Attributes[BORDERLEFT] != null)
                        borderLeft = Boolean.Parse(headerNode.ChildNodes[i].Attributes[BORDERLEFT].Value);
                    if (borderLeft)
                        tableColumnList[i].BorderType |= BorderType.LeftBorder;

                    bool borderRight = true;
                    if (headerNode.ChildNodes[i].Attributes[BORDERRIGHT] != null)
                        borderRight = Boolean.Parse(headerNode.ChildNodes[i].Attributes[BORDERRIGHT].Value);
                    if (borderRight)
                        tableColumnList[i].BorderType |= BorderType.RightBorder;
                }

                //Check borders
                for (int x = 0; x < tableColumnList.Count - 1; x++)
                {
                    // When column x has no right border, the next column is ANDed down to its
                    // RightBorder flag alone, dropping its left border so the shared edge is not
                    // drawn from either side. Example: col0 Left, col1 Left|Right becomes col1
                    // Right.
                    if (!tableColumnList[x].BorderType.HasFlag(BorderType.RightBorder))
                        tableColumnList[x + 1].BorderType &= BorderType.RightBorder;
                    // Likewise, when the next column has no left border, column x keeps only its
                    // LeftBorder flag, so neither side draws the shared line.
                    if (!tableColumnList[x + 1].BorderType.HasFlag(BorderType.LeftBorder))
                        tableColumnList[x].BorderType &= BorderType.LeftBorder;
                }
            }

            // Every data row is scanned so each column's CellCount ends up as the largest Rep
            // count seen in that column across all rows; a cell with no Rep counts as 1.
            XmlNodeList dataRowList = xmlNode.SelectNodes(ROW);
            foreach (XmlNode dataRow in dataRowList)
            {
                for (int i = 0; i < dataRow.ChildNodes.Count; i++)
                {
                    // A width on a data cell overrides the header width, and the last data row
                    // that sets one wins.
                    if (dataRow.ChildNodes[i].Attributes[COLUMNWIDTH, EXCELNAMESPACEURI] != null)
                    {
                        tableColumnList[i].ColumnWidth = HelperUtilities.TryParseNumericValue(dataRow.ChildNodes[i].Attributes[COLUMNWIDTH, EXCELNAMESPACEURI].Value);
                    }

                    //Get replication for cell count
                    int cellCount = 1;
                    // Rep children are counted even when empty, so three empty Rep elements still
                    // mean three slots.
                    XmlNodeList xmlCellRepList = dataRow.ChildNodes[i].SelectNodes(COLUMNTREPLICATE);
                    if (xmlCellRepList != null && xmlCellRepList.Count > 0)
                        cellCount = xmlCellRepList.Count;

                    //Sets max cell count
                    if (cellCount > tableColumnList[i].CellCount)
                    {
                        tableColumnList[i].CellCount = cellCount;
                    }
                }
            }


            //Offset
            int offset = 0;
            // Offset is the running sum of CellCount, giving each column's first position within
            // the table. Example: CellCounts 1, 3, 2 give Offsets 0, 1, 4.
            foreach (TableColumnInfo col in tableColumnList)
            {
                col.Offset = offset;
                offset += col.CellCount;
            }
            return tableColumnList;
        }

        /// <summary>
        /// Builds one row model: one cell per child node, bound to the column at the same index,
        /// plus row colours and, for Vertical tables, the number of sheet rows the row takes.
        /// </summary>
        private TableRowInfo GetTableRowFromXmlNode(GroupTableInfo table, XmlNode xmlRow)
        {
            TableRowInfo tableRowInfo = new TableRowInfo(null, null, null);

            //Adds each column to a row
            for (int i = 0; i < xmlRow.ChildNodes.Count; i++)
            {
                var cell = GetTableCellFromXmlNode(xmlRow.ChildNodes[i]);
                // Binding by index requires the row to have no more children than there are
                // columns, otherwise the lookup throws.
                cell.ColumnInfo = table.Columns[i];
                tableRowInfo.TableCells.Add(cell);
            }

            //Set Background colour if exists
            if (xmlRow.Attributes[BACKCOLOUR] != null)
                tableRowInfo.BackColour = xmlRow.Attributes[BACKCOLOUR].Value;


            //Set ForeColour if exists
            if (xmlRow.Attributes[FORECOLOUR] != null)
                tableRowInfo.ForeColour = xmlRow.Attributes[FORECOLOUR].Value;


            // In Vertical mode a row takes as many sheet rows as its cell with the most reps;
            // shape cells have no reps and never raise it. Horizontal rows always take one sheet
            // row.
            int rowSpan = 1;
            if (table.RepOrientation == GroupTableRepOrientation.Vertical)
            {
                foreach (TableCellInfo cell in tableRowInfo.TableCells)
                {
                    if (cell.CellReps.Count > rowSpan)
                        rowSpan = cell.CellReps.Count;
                }
            }

            tableRowInfo.RowSpan = rowSpan;
            return tableRowInfo;
        }

        /// <summary>
        /// Turns one cell element into either a shape cell or a text cell with one or more rep
        /// values, then reads the rotation and cell-level colours common to both.
        /// </summary>
        private TableCellInfo GetTableCellFromXmlNode(XmlNode xmlCell)
        {
            TableCellInfo tableCellInfo = new TableCellInfo();
            
            //If node holds a shape
            XmlNode shapeNode = xmlCell.SelectSingleNode(SHAPE);
            // A Shape child makes the cell a shape cell, and any text and Rep children are then
            // ignored, leaving CellReps empty.
            if (shapeNode != null)
            {
                tableCellInfo.TableColumnType = TableColumnType.Shape;

                //AutoShapeType
                if(shapeNode.Attributes[SHAPETYPE]!=null)
                    tableCellInfo.AutoShapeType = (AutoShapeType)Enum.Parse(typeof(AutoShapeType), shapeNode.Attributes[SHAPETYPE].Value);

                //FillColour
                if (shapeNode.Attributes[SHAPEFILLCOLOUR] != null)
                    tableCellInfo.ShapeFillColour = shapeNode.Attributes[SHAPEFILLCOLOUR].Value;

                //LineColour
                if (shapeNode.Attributes[SHAPELINECOLOUR] != null)
                    tableCellInfo.ShapeLineColour = shapeNode.Attributes[SHAPELINECOLOUR].Value;
            }
            else
            {
                tableCellInfo.TableColumnType = TableColumnType.Text;

                XmlNodeList xmlReps = xmlCell.SelectNodes(COLUMNTREPLICATE);
                // Without Rep children the whole inner text of the cell becomes the single value,
                // so every text cell has at least one rep.
                if (xmlReps == null || xmlReps.Count == 0)
                {
                    tableCellInfo.CellReps.Add(new TableCellRepInfo(xmlCell.InnerText));
                }
                else
                {
                    // Rep colours are kept per rep and applied only to that rep's sheet cell
                    // during output.
                    foreach (XmlNode rep in xmlReps)
                    {
                        var cellRep = new TableCellRepInfo(rep.InnerText);

                        //Set Background colour if exists
                        if (rep.Attributes[BACKCOLOUR] != null)
                            cellRep.BackColour = rep.Attributes[BACKCOLOUR].Value;

                        //Set ForeColour if exists
                        if (rep.Attributes[FORECOLOUR] != null)
                            cellRep.ForeColour = rep.Attributes[FORECOLOUR].Value;

                        tableCellInfo.CellReps.Add(cellRep);
                    }
                }
            }


            //Gets rotation value
            if (xmlCell.Attributes[ROTATE90, EXCELNAMESPACEURI] != null)
                tableCellInfo.Rotate90 = bool.Parse(xmlCell.Attributes[ROTATE90, EXCELNAMESPACEURI].Value);
				
			//Set Background colour if exists
            if (xmlCell.Attributes[BACKCOLOUR] != null)
                tableCellInfo.BackColour = xmlCell.Attributes[BACKCOLOUR].Value;

            //Set ForeColour if exists
            if (xmlCell.Attributes[FORECOLOUR] != null)
                tableCellInfo.ForeColour = xmlCell.Attributes[FORECOLOUR].Value;

            return tableCellInfo;
        }

        /// <summary>
        /// Writes the table starting at the current row and at LastElementEndColumn, which acts as
        /// the table's left edge for every row.
        /// </summary>
        internal override void GenerateOutputElement(Worksheet worksheet, ExportContext exportContext, ElementInfo elementInfo)
        {
            HelperUtilities.ValidateNotNull(worksheet, nameof(worksheet));
            HelperUtilities.ValidateNotNull(exportContext, nameof(exportContext));
            HelperUtilities.ValidateNotNull(elementInfo, nameof(elementInfo));

            exportContext.CurrentCellColumn = exportContext.LastElementEndColumn;
            // The start row is kept so SetTableProperties can work out how many rows the table
            // used.
            exportContext.LastElementStartRow = exportContext.CurrentCellRow;

            GroupTableInfo tableInfo = (GroupTableInfo)elementInfo;

            //Add header row
            if (tableInfo.HeaderRow != null)
            {
                //Sets custom row height
                if (tableInfo.HeaderRow.Height.HasValue)
                    worksheet.Cells.Rows[exportContext.CurrentCellRow].Height = tableInfo.HeaderRow.Height.Value;

                // A custom header height is applied to the current row before GenerateTableRow
                // moves the row cursor past it.
                GenerateTableRow(worksheet, exportContext, tableInfo.HeaderRow, tableInfo);
            }

            // Each GenerateTableRow call advances CurrentCellRow, so AddSeparatorBorder then
            // underlines the last sheet row of the group just written.
            foreach (TableRowInfo tableRowInfo in tableInfo.Rows)
            {
                GenerateTableRow(worksheet, exportContext, tableRowInfo, tableInfo);

                //Adds a separator if vertical and enabled
                if (tableInfo.RepOrientation == GroupTableRepOrientation.Vertical) AddSeparatorBorder(worksheet, exportContext, tableInfo);
            }

            // Must run after all rows, since it relies on CurrentCellRow being one past the
            // table's last row.
            SetTableProperties(worksheet, exportContext, tableInfo);
        }

        /// <summary>
        /// Draws the group separator line under the row just written, across the table's full width
        /// in sheet columns.
        /// </summary>
        private void AddSeparatorBorder(Worksheet worksheet, ExportContext exportContext, GroupTableInfo tableInfo)
        {
            if (tableInfo.LineStyle == GroupTableLineStyle.None)
                return;

            // Any style other than None or Dotted gives a thin line.
            CellBorderType lineStyle = CellBorderType.Thin;
            if (tableInfo.LineStyle == GroupTableLineStyle.Dotted)
                lineStyle = CellBorderType.Dotted;

            int colCellCount;
            // Moves CurrentCellColumn to the table's right edge by summing each column's sheet
            // width: CellCount when Horizontal, otherwise MergeColumns when above 1, else 1.
            // Example: MergeColumns 1 and 3 give four sheet columns.
            foreach (TableColumnInfo col in tableInfo.Columns)
            {
                colCellCount = 1;
                if (tableInfo.RepOrientation == GroupTableRepOrientation.Horizontal)
                    colCellCount = col.CellCount;
                else if (col.MergeColumns > 1)
                    colCellCount = col.MergeColumns;
                exportContext.CurrentCellColumn += colCellCount;
            }

            //Add border at bottom for newly created row
            for (int i = exportContext.LastElementEndColumn; i < exportContext.CurrentCellColumn; i++)
            {
                // CurrentCellRow is already one past the group, so minus one targets its last
                // sheet row.
                Cell cell = worksheet.Cells[exportContext.CurrentCellRow - 1, i];
                Style style = cell.GetStyle();

                style.Borders[BorderType.BottomBorder].LineStyle = lineStyle;
                cell.SetStyle(style);
            }

            // The column cursor returns to the table's left edge for the next row.
            exportContext.CurrentCellColumn = exportContext.LastElementEndColumn;
        }

        /// <summary>
        /// Finishes the table: registers autofit columns, sets widths, draws the closing bottom
        /// border and moves the element cursors past the table.
        /// </summary>
        private void SetTableProperties(Worksheet worksheet, ExportContext exportContext, GroupTableInfo tableInfo)
        {
            exportContext.CurrentCellColumn = exportContext.LastElementEndColumn;

            int colCellCount;
            foreach (TableColumnInfo colInfo in tableInfo.Columns)
            {
                //Mark column for autofit if needed
                if (colInfo.Autofit && colInfo.MergeColumns == 1)
                {
                    // Autofit is skipped for merged columns; when Horizontal, each of the column's
                    // CellCount sheet columns is registered.
                    if(tableInfo.RepOrientation == GroupTableRepOrientation.Horizontal)
                    {
                        for (int i = 0; i < colInfo.CellCount; i++)
                        {
                            exportContext.AddAutoFitColumn(exportContext.CurrentCellColumn + i);
                        }
                    }
                    else
                    {
                        exportContext.AddAutoFitColumn(exportContext.CurrentCellColumn);
                    }
                }

                //Sets column cell count
                colCellCount = 1;
                // Sheet width per column matches AddSeparatorBorder, so both walk the same
                // columns.
                if (tableInfo.RepOrientation == GroupTableRepOrientation.Horizontal)
                    colCellCount = colInfo.CellCount;
                else if (colInfo.MergeColumns > 1)
                    colCellCount = colInfo.MergeColumns;

                //Sets width of columns if not merged
                if (colInfo.ColumnWidth.HasValue && colInfo.MergeColumns == 1)
                {
                    // A width is likewise applied to every rep column when Horizontal, and to only
                    // the first sheet column when Vertical.
                    if (tableInfo.RepOrientation == GroupTableRepOrientation.Horizontal)
                    {
                        for (int i = 0; i < colInfo.CellCount; i++)
                        {
                            worksheet.Cells.Columns[exportContext.CurrentCellColumn + i].Width = colInfo.ColumnWidth.Value;
                        }
                    }
                    else
                    {
                        worksheet.Cells.Columns[exportContext.CurrentCellColumn].Width = colInfo.ColumnWidth.Value;
                    }
                }

                exportContext.CurrentCellColumn += colCellCount;
            }

            //Add border at bottom for newly created row
            for (int i = exportContext.LastElementEndColumn; i < exportContext.CurrentCellColumn; i++)
            {
                // The last row gets a thin bottom border; in Vertical mode this replaces a dotted
                // separator already drawn on that row.
                Cell cell = worksheet.Cells[exportContext.CurrentCellRow - 1, i];
                Style style = cell.GetStyle();

                style.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
                cell.SetStyle(style);
            }

            // The next element in the set will start at the column right after this table.
            exportContext.LastElementEndColumn = exportContext.CurrentCellColumn;

            // The set height keeps the tallest element, so the next set can start below all of
            // them. Example: start row 4 and end row 10 give a height of 6.
            int rowDiff = exportContext.CurrentCellRow - exportContext.LastElementStartRow;
            if (rowDiff > exportContext.CurrentElementSetHeight)
                exportContext.CurrentElementSetHeight = rowDiff;

            exportContext.CurrentCellColumn = exportContext.LastElementEndColumn;
        }

        /// <summary>
        /// Writes one row model at the row cursor, cell by cell from the table's left edge, then
        /// moves down by the row's sheet height and back to the left edge.
        /// </summary>
        private void GenerateTableRow(Worksheet worksheet, ExportContext exportContext, TableRowInfo tableRowInfo, GroupTableInfo tableInfo)
        {
            // Only Vertical data rows take more than one sheet row; headers and Horizontal rows
            // take one.
            int rowDelta = 1;
            if (tableInfo.RepOrientation == GroupTableRepOrientation.Vertical && !tableRowInfo.IsHeader)
                rowDelta = GetRowSpan(tableRowInfo);

            foreach (TableCellInfo tableCell in tableRowInfo.TableCells)
            {
                // Columns whose CellCount is 1 never hold more than one rep, so the cell is
                // written once and may be merged across MergeColumns or down the row span.
                if (tableCell.ColumnInfo.CellCount == 1)
                {
                    Cell currentCell = worksheet.Cells[exportContext.CurrentCellRow, exportContext.CurrentCellColumn];
                    // The first rep's colours are copied onto the cell itself and stay there, so
                    // they also apply to any cells styled for a merge below.
                    if (tableCell.CellReps.Count > 0 && !String.IsNullOrEmpty(tableCell.CellReps[0].BackColour))
                        tableCell.BackColour = tableCell.CellReps[0].BackColour;
                    if (tableCell.CellReps.Count > 0 && !String.IsNullOrEmpty(tableCell.CellReps[0].ForeColour))
                        tableCell.ForeColour = tableCell.CellReps[0].ForeColour;

                    SetCellStyle(currentCell, tableCell, tableRowInfo, tableInfo, true, exportContext);
                    SetCellBorder(currentCell, tableCell, tableInfo, tableRowInfo, exportContext);

                    // Text cells write their single rep's value; shape cells draw or write a
                    // shape.
                    if (tableCell.TableColumnType == TableColumnType.Text)
                        SetCellContent(currentCell, tableCell.CellReps[0].Value);
                    else
                        SetCellContent(currentCell, tableCell, exportContext);

                    int colWidthDiff = 1;

                    //Merge if needed for header for both orientations
                    if (tableRowInfo.IsHeader && tableCell.ColumnInfo.MergeColumns > 1)
                    {
                        // Every cell in the merge range gets the style and borders before merging,
                        // so the merged block shows them across its full width.
                        for (int i = 1; i < tableCell.ColumnInfo.MergeColumns; i++)
                        {
                            Cell cl = worksheet.Cells[exportContext.CurrentCellRow, exportContext.CurrentCellColumn + i];
                            SetCellStyle(cl, tableCell, tableRowInfo,tableInfo, true, exportContext);
                        }
                        worksheet.Cells.Merge(currentCell.Row, currentCell.Column, 1, tableCell.ColumnInfo.MergeColumns);
                        colWidthDiff = tableCell.ColumnInfo.MergeColumns;
                    }
                    else if (tableInfo.RepOrientation == GroupTableRepOrientation.Vertical && tableRowInfo.RowSpan > 1 && !tableRowInfo.IsHeader)
                    {
                        // In a Vertical row spanning several sheet rows, a single-value cell is
                        // merged down the whole span (and across MergeColumns) so it lines up with
                        // multi-rep cells beside it. Example: RowSpan 3 and MergeColumns 2 merge a
                        // 3×2 block.
                        for (int i = 1; i < tableRowInfo.RowSpan; i++)
                        {
                            Cell cl = worksheet.Cells[exportContext.CurrentCellRow + i, exportContext.CurrentCellColumn];
                            SetCellStyle(cl, tableCell, tableRowInfo,tableInfo, true, exportContext);
                        }
                        int mergeColCount = tableCell.ColumnInfo.MergeColumns;
                        for (int i = 1; i < tableCell.ColumnInfo.MergeColumns; i++)
                        {
                            Cell cl = worksheet.Cells[exportContext.CurrentCellRow, exportContext.CurrentCellColumn + i];
                            SetCellStyle(cl, tableCell, tableRowInfo, tableInfo, true, exportContext);
                        }
                        worksheet.Cells.Merge(currentCell.Row, currentCell.Column, tableRowInfo.RowSpan, mergeColCount);
                        colWidthDiff = mergeColCount;
                    }

                    // Without a merge the cursor moves one sheet column.
                    exportContext.CurrentCellColumn += colWidthDiff;
                }
                else
                {
                    // Header cells of a replicated column hold one label that spans the rep
                    // columns when Horizontal, or the merged columns when Vertical.
                    if (tableRowInfo.IsHeader)
                    {
                        Cell currentCell = worksheet.Cells[exportContext.CurrentCellRow, exportContext.CurrentCellColumn];
                        int i = 1;
                        if (tableInfo.RepOrientation == GroupTableRepOrientation.Horizontal)
                        {
                            for (i = 0; i < tableCell.ColumnInfo.CellCount; i++)
                            {
                                Cell cl = worksheet.Cells[exportContext.CurrentCellRow, exportContext.CurrentCellColumn + i];
                                SetCellStyle(cl, tableCell, tableRowInfo, tableInfo, true, exportContext);
                            }
                            worksheet.Cells.Merge(currentCell.Row, currentCell.Column, 1, tableCell.ColumnInfo.CellCount);
                            i = tableCell.ColumnInfo.CellCount;
                        }
                        else if (tableCell.ColumnInfo.MergeColumns > 1)
                        {
                            for (i = 0; i < tableCell.ColumnInfo.MergeColumns; i++)
                            {
                                Cell cl = worksheet.Cells[exportContext.CurrentCellRow, exportContext.CurrentCellColumn + i];
                                SetCellStyle(cl, tableCell, tableRowInfo, tableInfo, true, exportContext);
                            }
                            worksheet.Cells.Merge(currentCell.Row, currentCell.Column, 1, tableCell.ColumnInfo.MergeColumns);
                            i = tableCell.ColumnInfo.MergeColumns;
                        }
                        else
                        {
                            SetCellStyle(currentCell, tableCell, tableRowInfo, tableInfo, true, exportContext);
                        }

                        SetCellContent(currentCell, tableCell.CellReps[0].Value);

                        // i is the number of sheet columns consumed: CellCount, MergeColumns or 1.
                        exportContext.CurrentCellColumn += i;
                    }
                    else
                    {
                        int diff = 0;

                        // Horizontal rows write one sheet column per rep slot across the column's
                        // CellCount; Vertical rows write one sheet row per slot across the row
                        // span.
                        int repeated = tableCell.ColumnInfo.CellCount;
                        if (tableInfo.RepOrientation == GroupTableRepOrientation.Vertical)
                            repeated = tableRowInfo.RowSpan;

                        for (int j = 0; j < repeated; j++)
                        {
                            string value = String.Empty;
                            // Slots beyond this cell's own reps are written as empty strings
                            // without rep colours. Example: CellCount 3 with 2 reps leaves the
                            // third slot blank.
                            if (j < tableCell.CellReps.Count)
                                value = tableCell.CellReps[j].Value;

                            string oldBackColour;
                            string oldForeColour;
                            string backColour = null;
                            string foreColour = null;
                            if (j < tableCell.CellReps.Count)
                            {
                                backColour = tableCell.CellReps[j].BackColour;
                                foreColour = tableCell.CellReps[j].ForeColour;
                            }
                            else
                            {
                                backColour = null;
                                foreColour = null;
                            }
                            Cell currentCell = worksheet.Cells[exportContext.CurrentCellRow + diff, exportContext.CurrentCellColumn];
                            SetCellContent(currentCell, value);

                            // Rep colours override the cell's colours only while this slot is
                            // styled, and the originals are restored afterwards so the next slot
                            // starts from the cell's own colours.
                            oldBackColour = tableCell.BackColour;
                            oldForeColour = tableCell.ForeColour;
                            if (backColour != null)
                                tableCell.BackColour = backColour;
                            if (foreColour != null)
                                tableCell.ForeColour = foreColour;

                            SetCellStyle(currentCell, tableCell, tableRowInfo, tableInfo, true, exportContext);
                            // Each slot can be merged across MergeColumns within its own sheet
                            // row; this only happens in Vertical tables, since Horizontal ones
                            // reject MergeColumns.
                            if (tableCell.ColumnInfo.MergeColumns > 1)
                            {
                                for (int pos = 1; pos < tableCell.ColumnInfo.MergeColumns; pos++)
                                {
                                    Cell cl = worksheet.Cells[exportContext.CurrentCellRow + diff, exportContext.CurrentCellColumn + pos];
                                    SetCellStyle(cl, tableCell, tableRowInfo, tableInfo, true, exportContext);
                                }
                                worksheet.Cells.Merge(currentCell.Row, currentCell.Column, 1, tableCell.ColumnInfo.MergeColumns);
                            }

                            tableCell.BackColour = oldBackColour;
                            tableCell.ForeColour = oldForeColour;

                            // Horizontal slots step right one column; Vertical slots step down one
                            // row and keep the column.
                            if (tableInfo.RepOrientation == GroupTableRepOrientation.Horizontal)
                                exportContext.CurrentCellColumn += 1;
                            else
                                diff++;
                        }
                        // After a Vertical column's slots, the cursor moves right past its
                        // MergeColumns.
                        if (tableInfo.RepOrientation == GroupTableRepOrientation.Vertical)
                            exportContext.CurrentCellColumn += tableCell.ColumnInfo.MergeColumns;
                    }
                }
            }

            // Moves to the first sheet row after this row and back to the table's left edge.
            exportContext.CurrentCellRow += rowDelta;
            exportContext.CurrentCellColumn = exportContext.LastElementEndColumn;
        }

        /// <summary>
        /// Returns the largest rep count among the row's cells, at least 1, recomputed from the
        /// cells rather than read from RowSpan.
        /// </summary>
        private int GetRowSpan(TableRowInfo tableRowInfo)
        {
            int rowSpan = 1;
            foreach (TableCellInfo tableCell in tableRowInfo.TableCells)
            {
                if (tableCell.CellReps.Count > rowSpan)
                    rowSpan = tableCell.CellReps.Count;
            }
            return rowSpan;
        }

        private void SetCellContent(Cell currentCell, string cellValue)
        {
            if (cellValue != null)
            {
                bool isSpecialNumber;
                double numValue;

                // Text that parses as a number is stored as a number, and infinity or NaN as an
                // empty string. A null value leaves the cell untouched.
                if (HelperUtilities.TryParseNumericValue(cellValue, out numValue, out isSpecialNumber) && !isSpecialNumber)
                    currentCell.PutValue(numValue);
                else if (isSpecialNumber)
                    currentCell.PutValue(String.Empty);
                else
                    currentCell.PutValue(cellValue);
            }
        }

        /// <summary>
        /// Renders a shape cell either as a coloured text character, for the shapes-as-text HTML
        /// format, or as a floating AutoShape placed over the cell.
        /// </summary>
        private void SetCellContent(Cell currentCell, TableCellInfo cell, ExportContext exportContext)
        {
            if (exportContext.FileSaveFormat == FileSaveFormat.Html_ShapesAsText)
            {
                string charValue = String.Empty;
                // Only Oval has a character; any other shape type writes an empty string.
                switch (cell.AutoShapeType)
                {
                    case AutoShapeType.Oval:
                        charValue = char.ConvertFromUtf32(0x25CF);
                        break;
                }
                currentCell.PutValue(charValue);
                var cellStyle = currentCell.GetStyle();
                // In text form the fill colour becomes the font colour, and the line colour is not
                // used.
                if (cell.ShapeFillColour != null)
                    cellStyle.Font.Color = Color.FromName(cell.ShapeFillColour);
                currentCell.SetStyle(cellStyle);
            }
            else
            {
                // The shape is anchored at the cell's row and column with an offset of 2 and a
                // size of 16 by 16.
                Shape currentShape = currentCell.Worksheet.Shapes.AddAutoShape(cell.AutoShapeType, currentCell.Row, 2, currentCell.Column, 2, 16, 16);
                // A colour left out keeps the shape's default.
                if (cell.ShapeFillColour != null)
                    currentShape.FillFormat.ForeColor = Color.FromName(cell.ShapeFillColour);
                if (cell.ShapeLineColour != null)
                    currentShape.LineFormat.ForeColor = Color.FromName(cell.ShapeLineColour);
                // Free floating keeps the shape from moving or resizing with the cells beneath it.
                currentShape.Placement = PlacementType.FreeFloating;
                // Three spaces give the cell a value while the shape sits on top of it.
                currentCell.PutValue("   ");
            }
        }

        /// <summary>
        /// Builds the cell style in layers: row colours and wrapping first, then cell colours and
        /// wrapping, which override them, then rotation, which overrides alignment and wrapping;
        /// borders are added afterwards when requested.
        /// </summary>
        private void SetCellStyle(Cell cell, TableCellInfo cellInfo,TableRowInfo rowInfo, GroupTableInfo tableInfo, bool setCellBorder, ExportContext exportContext)
        {
            Style cellStyle = cell.GetStyle();
            // A solid pattern makes ForegroundColor show as the cell fill.
            cellStyle.Pattern = BackgroundType.Solid;

            //Sets FontSettings
            cellStyle.Font.IsBold = rowInfo.IsBold;
            cellStyle.VerticalAlignment = TextAlignmentType.Top;

            //Row backcolour
            if (rowInfo.BackColour != null)
                cellStyle.ForegroundColor = Color.FromName(rowInfo.BackColour);

            //Row forecolour
            if(rowInfo.ForeColour!=null)
                cellStyle.Font.Color = Color.FromName(rowInfo.ForeColour);


            //Set text alignment for header
            if (rowInfo.IsHeader)
                cellStyle.HorizontalAlignment = HelperUtilities.GetTextAlignment(cellInfo.ColumnInfo.HeaderTextAlignment);
            else
                cellStyle.HorizontalAlignment = HelperUtilities.GetTextAlignment(cellInfo.ColumnInfo.BodyTextAlignment);

            // A null wrap setting leaves the cell's existing wrap setting unchanged.
            if (rowInfo.IsTextWrapped != null)
                cellStyle.IsTextWrapped = rowInfo.IsTextWrapped.Value;



            //Cell backcolour
            if (cellInfo.BackColour != null)
                cellStyle.ForegroundColor = Color.FromName(cellInfo.BackColour);

            //Cell forecolour
            if (cellInfo.ForeColour != null)
                cellStyle.Font.Color = Color.FromName(cellInfo.ForeColour);

            if (cellInfo.IsTextWrapped != null)
                cellStyle.IsTextWrapped = cellInfo.IsTextWrapped.Value;



            //Sets rotation if needed
            if (cellInfo.Rotate90)
            {
                // Rotated text is bottom-aligned, centred and unwrapped whatever the column
                // alignment says, and its row is queued for autofit so the vertical text fits.
                cellStyle.RotationAngle = 90;
                cellStyle.VerticalAlignment = TextAlignmentType.Bottom;
                cellStyle.HorizontalAlignment = TextAlignmentType.Center;
                cellStyle.IsTextWrapped = false;

                exportContext.AddAutoFitRow(cell.Row);
            }

            cell.SetStyle(cellStyle);

            // Borders are applied after SetStyle because SetCellBorder reads the cell's current
            // style back.
            if (setCellBorder)
                SetCellBorder(cell, cellInfo, tableInfo, rowInfo, exportContext);
        }

        /// <summary>
        /// Adds thin borders from the row's flags and then the column's flags; it only adds lines
        /// and never clears borders already on the cell.
        /// </summary>
        private void SetCellBorder(Cell cell, TableCellInfo cellInfo, GroupTableInfo tableInfo, TableRowInfo rowInfo, ExportContext exportContext)
        {
            Style cellStyle = cell.GetStyle();


            //Set ROW border
            if (rowInfo.BorderType.HasFlag(BorderType.BottomBorder))
                cellStyle.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
            if (rowInfo.BorderType.HasFlag(BorderType.TopBorder))
                cellStyle.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;
            if (rowInfo.BorderType.HasFlag(BorderType.RightBorder))
                cellStyle.Borders[BorderType.RightBorder].LineStyle = CellBorderType.Thin;
            if (rowInfo.BorderType.HasFlag(BorderType.LeftBorder))
                cellStyle.Borders[BorderType.LeftBorder].LineStyle = CellBorderType.Thin;


            //Set COLUMN border
            if (cellInfo.ColumnInfo.BorderType.HasFlag(BorderType.BottomBorder))
                cellStyle.Borders[BorderType.BottomBorder].LineStyle = CellBorderType.Thin;
            if (cellInfo.ColumnInfo.BorderType.HasFlag(BorderType.TopBorder))
                cellStyle.Borders[BorderType.TopBorder].LineStyle = CellBorderType.Thin;

            // When horizontal, a repeated column draws its right border only on its last sheet
            // column and its left border only on its first, so the inner rep cells share no lines.
            // Offset counts from the table's first column, where the rows start.
            int tableColumn = cell.Column - exportContext.LastElementEndColumn;
            if (cellInfo.ColumnInfo.BorderType.HasFlag(BorderType.RightBorder))
            {
                // Example: a column with Offset 1 and CellCount 3 covers table columns 1 to 3, so
                // its right border goes only on column 3 and its left border only on column 1.
                if (cellInfo.ColumnInfo.CellCount == 1 || tableColumn == cellInfo.ColumnInfo.Offset + cellInfo.ColumnInfo.CellCount - 1 || tableInfo.RepOrientation == GroupTableRepOrientation.Vertical)
                    cellStyle.Borders[BorderType.RightBorder].LineStyle = CellBorderType.Thin;
            }
            if (cellInfo.ColumnInfo.BorderType.HasFlag(BorderType.LeftBorder))
            {
                if (cellInfo.ColumnInfo.CellCount == 1 || tableColumn == cellInfo.ColumnInfo.Offset || tableInfo.RepOrientation == GroupTableRepOrientation.Vertical)
                    cellStyle.Borders[BorderType.LeftBorder].LineStyle = CellBorderType.Thin;
            }

            cell.SetStyle(cellStyle);
        }
    }
}
