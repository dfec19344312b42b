/*
 * Holds the settings of a text element: the text itself, wrapping, bold, an optional number of
 * merged columns and an optional height. It is a plain data holder built on ElementInfo with the
 * element ID.
 */
namespace XmlToExcel.ObjectModel
{
    public class TextInfo : ElementInfo
    {
        #region Member Variables
        private string text;
        private bool wrapText;
        private bool isBold;
        /// <summary>
        /// Backs MergeColumns.
        /// </summary>
        private int? mergetColumns;
        private double? height;

        #endregion

        #region Constructors
        public TextInfo(string id):base(id){}

        #endregion

        #region Properties

        public string Text
        {
            get { return text; }
            set { text = value; }
        }


        public bool WrapText
        {
            get { return wrapText; }
            set { wrapText = value; }
        }


        public bool IsBold
        {
            get { return isBold; }
            set { isBold = value; }
        }

        /// <summary>
        /// Nullable, so a missing merge count can be told apart from an explicit value.
        /// </summary>
        public int? MergeColumns
        {
            get { return mergetColumns; }
            set { mergetColumns = value; }
        }

        /// <summary>
        /// Nullable for the same reason: no height given differs from any given value.
        /// </summary>
        public double? Height
        {
            get { return height; }
            set { height = value; }
        }



        #endregion

    }
}
