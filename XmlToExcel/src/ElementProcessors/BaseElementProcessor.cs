/*
 * Turns report XML elements into model objects and later writes them onto a worksheet. Each
 * processor pairs GetElementFromXmlNode, which builds an ElementInfo from a node during parsing,
 * with GenerateOutputElement, which places that object on a Worksheet. ReadSharedElementProperties
 * fills the spacing, float and sheet fields common to all elements. The text processor moves a row
 * and column cursor kept in the ExportContext passed to every call, so where each element lands
 * depends on the calls made before it.
 */
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using Aspose.Cells;
using XmlToExcel.ObjectModel;

namespace XmlToExcel.ElementProcessors
{
    internal abstract class BaseElementProcessor
    {
        //A group of attributes used by every XML element type.
        protected const string ID = "Id";
        protected const string ROWSPACINGBEFORE = "RowSpacingBefore";
        protected const string ROWSPACINGAFTER = "RowSpacingAfter";

        //A group of attributes used by any element that contains only one 2D object (like a row of text or an image).
        protected const string ROWHEIGHT = "RowHeight"; // Applies only to an element containing 1 row (i.e. Text or Image)
        protected const string FLOAT = "Float";
        protected const string FLOATSPACING = "FloatSpacing";
        protected const string SHEETNAME = "SheetName";
        protected const string MERGECOLUMNS = "MergeColumns";

        //This used for schema validation.
        protected const string EXCELNAMESPACEURI = "http://www.normerex.com/ReportExcelRender";

        /// <summary>
        /// Called while parsing; builds the model object for one XML element.
        /// </summary>
        internal abstract ElementInfo GetElementFromXmlNode(XmlNode xmlNode);

        /// <summary>
        /// Called during output; writes an element parsed earlier onto the worksheet and updates
        /// the cursor held in exportContext.
        /// </summary>
        internal abstract void GenerateOutputElement(Worksheet worksheet, ExportContext exportContext, ElementInfo elementInfo);

        /// <summary>
        /// Reads XML attributes defined in <see cref="XmlToExcel.ObjectModel.ElementInfo"/> from 
        /// <paramref name="xmlNode"/> and stores them in <paramref name="elementInfo"/>.
        /// </summary>
        protected void ReadSharedElementProperties(XmlNode xmlNode, ElementInfo elementInfo)
        {
            HelperUtilities.ValidateNotNull(xmlNode, "xmlNode");
            HelperUtilities.ValidateNotNull(elementInfo, "elementInfo");

            // Each attribute is optional; when it is absent the field keeps the default set by
            // ElementInfo. Numeric values are cast to int, so a fractional value such as 2.7
            // becomes 2.
            if (xmlNode.Attributes[ROWSPACINGBEFORE, EXCELNAMESPACEURI] != null)
            {
                elementInfo.RowSpacingBefore = (int)HelperUtilities.TryParseNumericValue(xmlNode.Attributes[ROWSPACINGBEFORE, EXCELNAMESPACEURI].Value).Value;
            }

            if (xmlNode.Attributes[ROWSPACINGAFTER, EXCELNAMESPACEURI] != null)
            {
                elementInfo.RowSpacingAfter = (int)HelperUtilities.TryParseNumericValue(xmlNode.Attributes[ROWSPACINGAFTER, EXCELNAMESPACEURI].Value).Value;
            }

            if (xmlNode.Attributes[FLOAT, EXCELNAMESPACEURI] != null)
            {
                // bool.Parse accepts only true or false, in any letter case, and throws
                // FormatException for anything else.
                elementInfo.IsFloated = bool.Parse(xmlNode.Attributes[FLOAT, EXCELNAMESPACEURI].Value);
            }

            if (xmlNode.Attributes[FLOATSPACING, EXCELNAMESPACEURI] != null)
            {
                elementInfo.FloatObjectSpacing = (int)HelperUtilities.TryParseNumericValue(xmlNode.Attributes[FLOATSPACING, EXCELNAMESPACEURI].Value).Value;
            }

            if (xmlNode.Attributes[SHEETNAME, EXCELNAMESPACEURI] != null)
            {
                // An empty string here acts like no sheet name when the file is parsed, so the
                // element goes to the first worksheet.
                elementInfo.SheetName = xmlNode.Attributes[SHEETNAME, EXCELNAMESPACEURI].Value;
            }
        }
    }

    /// <summary>
    /// Handles Text elements: one cell of text that can be merged across columns and given a row
    /// height, wrapping and bold.
    /// </summary>
    internal class TextElementProcessor : BaseElementProcessor
    {
        protected const string WRAPTEXT = "WrapText";
        protected const string BOLD = "Bold";

        internal override ElementInfo GetElementFromXmlNode(System.Xml.XmlNode xmlNode)
        {
            HelperUtilities.ValidateNotNull(xmlNode, "xmlNode");
            // The Id attribute is read without a namespace and must be present, because its Value
            // is taken directly. Shared properties are read before the text-specific ones.
            TextInfo textInfo = new TextInfo(xmlNode.Attributes[BaseElementProcessor.ID].Value);
            this.ReadSharedElementProperties(xmlNode, textInfo);

            // InnerXml keeps child markup, so content such as a<b>c</b> is stored with its tags as
            // literal text.
            textInfo.Text = xmlNode.InnerXml;

            if (xmlNode.Attributes[ROWHEIGHT, EXCELNAMESPACEURI] != null)
                textInfo.Height = HelperUtilities.TryParseNumericValue(xmlNode.Attributes[ROWHEIGHT, EXCELNAMESPACEURI].Value);

            if (xmlNode.Attributes[MERGECOLUMNS, EXCELNAMESPACEURI] != null)
                textInfo.MergeColumns = (int)HelperUtilities.TryParseNumericValue(xmlNode.Attributes[MERGECOLUMNS, EXCELNAMESPACEURI].Value).Value;

            if (xmlNode.Attributes[WRAPTEXT, EXCELNAMESPACEURI] != null)
                textInfo.WrapText = bool.Parse(xmlNode.Attributes[WRAPTEXT, EXCELNAMESPACEURI].Value);

            // Bold is matched by unqualified name, unlike WrapText and the other
            // namespace-qualified attributes above.
            if (xmlNode.Attributes[BOLD] != null)
                textInfo.IsBold = bool.Parse(xmlNode.Attributes[BOLD].Value);

            return textInfo;
        }

        internal override void GenerateOutputElement(Aspose.Cells.Worksheet worksheet, ExportContext exportContext, ElementInfo elementInfo)
        {
            HelperUtilities.ValidateNotNull(worksheet, "worksheet");
            HelperUtilities.ValidateNotNull(exportContext, "exportContext");
            HelperUtilities.ValidateNotNull(elementInfo, "elementInfo");

            TextInfo textInfo = (TextInfo)elementInfo;

            exportContext.LastElementStartRow = exportContext.CurrentCellRow;

            // The text goes on the current row, in the column where the previous element ended.
            // Example: with CurrentCellRow 5, LastElementEndColumn 2 and MergeColumns 3, the text
            // lands in cell (5,2) and cells (5,2) to (5,4) are merged. Afterwards CurrentCellRow
            // is 6 and LastElementEndColumn is 5.
            exportContext.CurrentCellColumn = exportContext.LastElementEndColumn;

            Cell cell = worksheet.Cells[exportContext.CurrentCellRow, exportContext.CurrentCellColumn];
            cell.PutValue(textInfo.Text);

            if (textInfo.Height.HasValue)
                worksheet.Cells.Rows[exportContext.CurrentCellRow].Height = textInfo.Height.Value;

            // Merge takes the first row, first column, row count and column count, so this spans
            // one row and MergeColumns columns starting at the text cell.
            if (textInfo.MergeColumns.HasValue)
                worksheet.Cells.Merge(exportContext.CurrentCellRow, exportContext.CurrentCellColumn, 1, textInfo.MergeColumns.Value);

            // GetStyle returns a copy, so these changes reach the cell only through the SetStyle
            // call below.
            Style style = cell.GetStyle();

            // Both flags are written every time, which replaces any wrap or bold setting already
            // on the cell.
            style.IsTextWrapped = textInfo.WrapText;
            style.Font.IsBold = textInfo.IsBold;

            cell.SetStyle(style);

            // Now tell the exportContext to advance to the next row in preparation for the next element
            exportContext.CurrentCellRow += 1;

            // This only raises a zero height to one row; a larger height set earlier is kept.
            if (exportContext.CurrentElementSetHeight == 0) exportContext.CurrentElementSetHeight = 1;

            // Moves the column cursor past the cells just used, so the next element starts right
            // after them. That is one column, or MergeColumns when the cell was merged.
            if (textInfo.MergeColumns.HasValue)
                exportContext.LastElementEndColumn += textInfo.MergeColumns.Value;
            else
                exportContext.LastElementEndColumn += 1;
        }
    }
}
