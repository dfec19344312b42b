/*
 * Models a grouped table: an optional header row, the body rows and the column definitions, plus
 * line style and orientation settings.
 */
using System.Collections.Generic;

namespace XmlToExcel.ObjectModel
{
    public class GroupTableInfo : TableInfo
    {
        private TableRowInfo headerRow;
        /// <summary>
        /// LineStyle and RepOrientation start at their enums' zero value until they are set.
        /// </summary>
        private GroupTableLineStyle lineStyle;
        private GroupTableRepOrientation repOrientation;

        /// <summary>
        /// The lists are created with each instance and exposed without setters, so callers fill
        /// them by adding to the returned list.
        /// </summary>
        private List<TableRowInfo> rows = new List<TableRowInfo>();
        private List<TableColumnInfo> columns = new List<TableColumnInfo>();
        public GroupTableInfo(string id) : base(id)
        {
        }

        public GroupTableLineStyle LineStyle
        {
            get { return this.lineStyle; }
            set { this.lineStyle = value; }
        }

        public GroupTableRepOrientation RepOrientation
        {
            get { return this.repOrientation; }
            set { this.repOrientation = value; }
        }        

        /// <summary>
        /// HeaderRow is null until it is assigned.
        /// </summary>
        public TableRowInfo HeaderRow
        {
            get { return this.headerRow; }
            set { this.headerRow = value; }
        }

        public List<TableRowInfo> Rows
        {
            get { return this.rows; }
        }

        /// <summary>
        /// Contains all the headers while removes information like cell numbers and alignment.
        /// </summary>
        public List<TableColumnInfo> Columns
        {
            get { return this.columns; }
        }
    }
}
