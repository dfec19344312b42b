/*
 * Holds one value for a table cell, with optional back and fore colours that start as null.
 */
namespace XmlToExcel.ObjectModel
{
    public class TableCellRepInfo
    {
        private string value;
        private string backColour;
        private string foreColour;

        public TableCellRepInfo(string value)
        {
            this.Value = value;
        }

        public string Value
        {
            get { return value; }
            set { this.value = value; }
        }

        public string BackColour
        {
            get { return backColour; }
            set { backColour = value; }
        }

        public string ForeColour
        {
            get { return foreColour; }
            set { foreColour = value; }
        }

        /// <summary>
        /// Returns Value itself, so it yields null when the value is null.
        /// </summary>
        public override string ToString()
        {
            return this.Value;
        }
    }
}
