/*
 * Base model for every parsed report element, holding its id and the placement settings that
 * ReadSharedElementProperties fills.
 */
namespace XmlToExcel.ObjectModel
{
    public class ElementInfo
    {
        private string id;
        private bool isFloated;
        /// <summary>
        /// Null or empty means the element goes to the first worksheet when the file is parsed.
        /// </summary>
        private string sheetName;
        /// <summary>
        /// Spacing defaults come from Constants and are kept when the XML omits the matching
        /// attribute.
        /// </summary>
        private int rowSpacingBefore = Constants.ELEMENTSPACINGBEFORE;
        private int rowSpacingAfter = Constants.ELEMENTSPACINGAFTER;
        private int floatObjectSpacing = Constants.FLOATOBJECTSPACING;

        public ElementInfo(string id)
        {
            // The id is fixed here, because Id has no setter.
            this.id = id;
        }

        public string Id
        {
            get { return this.id; }
        }

        public int RowSpacingBefore
        {
            get { return this.rowSpacingBefore; }
            set { this.rowSpacingBefore = value; }
        }

        public int RowSpacingAfter
        {
            get { return this.rowSpacingAfter; }
            set { this.rowSpacingAfter = value; }
        }

        public int FloatObjectSpacing
        {
            get { return this.floatObjectSpacing; }
            set { this.floatObjectSpacing = value; }
        }

        public bool IsFloated
        {
            get { return this.isFloated; }
            set { this.isFloated = value; }
        }

        public string SheetName
        {
            get { return this.sheetName; }
            set { this.sheetName = value; }
        }
    }
}
