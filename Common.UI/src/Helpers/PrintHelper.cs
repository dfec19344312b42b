/*
 * Prints a DataGrid by copying its column headers and bound cell values into a FlowDocument table,
 * then sending that document's paginator to the print dialog. Column widths are rescaled from the
 * grid's on-screen widths so the table fits a fixed page column width, and the document is built
 * only after the user confirms the dialog.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

namespace Common.UI.Helpers
{
    /// <summary>
    /// DataGrid printing helper class
    /// </summary>
    public static class PrintHelper
    {
        private const double FlowDocumentWidth = 780.0;
        private const double CellSpacing = 4.0;

        public static void Print(Func<FlowDocument> documentProvider, string description)
        {
            var dialog = new PrintDialog { UserPageRangeEnabled = false };
            // The provider runs only when the user presses Print, so cancelling never builds the
            // document.
            if (dialog.ShowDialog().GetValueOrDefault())
            {
                var paginator = ((IDocumentPaginatorSource)documentProvider()).DocumentPaginator;
                dialog.PrintDocument(paginator, description);
            }
        }

        public static void Print(DataGrid dataGrid, string description)
        {
            Print(() => BuildDocumentForPrinting(dataGrid), description);
        }

        private static FlowDocument BuildDocumentForPrinting(DataGrid dataGrid)
        {
            var table = new Table();
            table.CellSpacing = CellSpacing;

            // Ratio of the grid's total width to the page width, counting spacing between cells
            // but not at the outer edges. Example: columns of 100 and 200 give (108 + 208 - 8) /
            // 780 ≈ 0.395, so the table columns get about 253 and 506.
            var widthDivisor = (dataGrid.Columns.Sum(c => c.ActualWidth + 2 * CellSpacing) - 2 * CellSpacing) / FlowDocumentWidth;
            foreach (var column in dataGrid.Columns) table.Columns.Add(new TableColumn { Width = new GridLength(column.ActualWidth / widthDivisor) });

            var headerGroup = GetHeaderGroup(dataGrid);
            var contentGroup = GetContentGroup(dataGrid);

            table.RowGroups.Add(headerGroup);
            table.RowGroups.Add(contentGroup);

            return new FlowDocument(table) { ColumnWidth = FlowDocumentWidth, IsColumnWidthFlexible = false };
        }

        private static TableRowGroup GetContentGroup(DataGrid dataGrid)
        {
            var contentGroup = new TableRowGroup();

            foreach (var item in dataGrid.ItemsSource)
            {
                var contentRow = new TableRow();

                for (int i = 0; i < dataGrid.Columns.Count; i++)
                {
                    var column = (DataGridBoundColumn)dataGrid.Columns[i];
                    // A column without a plain Binding gets no cell in the row.
                    if (!(column.Binding is Binding)) continue;

                    var path = ((Binding)column.Binding).Path;
                    var value = "";
                    // Reads the bound property by reflection using only the binding's path text.
                    // If the property is missing or returns null, the exception is swallowed and
                    // the cell prints as empty text.
                    try
                    {
                        value = item.GetType().GetProperty(path.Path).GetValue(item, null).ToString();
                    }
                    catch { }
                    var tableCell = new TableCell(new Paragraph(new Run(value)));
                    contentRow.Cells.Add(tableCell);
                }

                contentGroup.Rows.Add(contentRow);
            }

            return contentGroup;
        }

        private static TableRowGroup GetHeaderGroup(DataGrid dataGrid)
        {
            // Weight 700 is bold, and the header text is set larger than the body cells.
            var headerGroup = new TableRowGroup { FontWeight = FontWeight.FromOpenTypeWeight(700), FontSize = 16.0 };
            var headerRow = new TableRow();

            foreach (var column in dataGrid.Columns)
            {
                var run = new Run(column.Header.ToString());
                headerRow.Cells.Add(new TableCell(new Paragraph(run)));
            }

            headerGroup.Rows.Add(headerRow);
            return headerGroup;
        }
    }
}
