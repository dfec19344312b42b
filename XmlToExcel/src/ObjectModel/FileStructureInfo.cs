using System.Collections.Generic;

using XmlToExcel.ObjectModel;
using Aspose.Cells;

namespace XmlToExcel.ObjectModel
{
    /// <summary>
    /// The parsed document: its source path and the worksheets to create, in order.
    /// </summary>
    public class FileStructureInfo
    {          
        private string filePath;
        private List<WorksheetInfo> sheets = new List<WorksheetInfo>();

        public FileStructureInfo(string filePath)
        {
            this.filePath = filePath;
        }

        /// <summary>
        /// Gets the worksheet with the specified name, or the first worksheet
        /// if the file structure contains only one worksheet.
        /// </summary>
        /// <param name="sheetName">The name of the worksheet.</param>
        public WorksheetInfo this[string sheetName]
        {
            get
            {
                // Support the old Render format
                if (sheets.Count == 1 && sheets[0].WorksheetName == null)
                    sheets[0].WorksheetName = sheetName;

                foreach (var item in sheets)
                    if (item.WorksheetName == sheetName)
                        return item;

                // Null when no sheet has that name; callers create and add the sheet themselves.
                return null;
            }
        }

        public string FilePath
        {
            get { return this.filePath; }
        }

        /// <summary>
        /// Gets a list of <see cref="XmlToExcel.ObjectModel.WorksheetInfo"/> objects that
        /// represent the individual worksheets to be generated.
        /// </summary>
        /// <remarks>The worksheets are compiled in the order they are added to the collection.</remarks>
        public List<WorksheetInfo> Sheets
        {
            get { return this.sheets; }
        }
    }
}
