/*
 * Base for table elements; adds nothing to ElementInfo beyond its constructor.
 */
using Aspose.Cells;

namespace XmlToExcel.ObjectModel
{
    public class TableInfo : ElementInfo
    {
        public TableInfo(string id) : base(id)
        {            
        }
    }
}
