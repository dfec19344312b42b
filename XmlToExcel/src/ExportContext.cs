using System;
using System.Collections.Generic;

namespace XmlToExcel
{
	/// <summary>
	/// This class holds the export context that is used by all column and element processors.
	/// </summary>
	internal class ExportContext
	{
		/// <summary>
		/// Stores the current cell row.
		/// </summary>
		private int currentCellRow = 0;

		/// <summary>
		/// Stores the current cell column.
		/// </summary>
		private int currentCellColumn = 0;

		/// <summary>
		/// Stores the max current cell row.
		/// </summary>
		private int maxCurrentCellRow = 0;

		/// <summary>
		/// Stores the max current cell column.
		/// </summary>
		private int maxCurrentCellColumn = 0;


		/// <summary>
		/// Stores an array of the auto-fit column's indices.
		/// </summary>
		private List<int> autoFitColumns = new List<int>();

		/// <summary>
		/// Stores an array of the auto-fit row's indices.
		/// </summary>
		private List<int> autoFitRows = new List<int>();

		/// <summary>
		/// Stores the number of hidden columns from the previous table.
		/// </summary>
		private int hiddenColumnsCount = 0;
		
		/// <summary>
		/// Stores the current cell row after hiding.
		/// </summary>
		private int currentCellRowHidden = 0;

		/// <summary>
		/// Stores the max current cell row for the previous table.
		/// </summary>
		private int maxCurrentCellRowHidden = 0;

		/// <summary>
		/// The remaining layout fields track where the previous element or chart was placed so the
		/// next floated element can be positioned beside it.
		/// </summary>
		private int chartBaseRow = 0;

		private int lastVisibleObjectBaseRow = 0;

		private int lastVisibleChartObjectBaseColumn = 0;

		private int lastVisibleChartObjectWidth = 0;

		private int lastVisibleChartObjectHeight = 0;

		private FileSaveFormat fileSaveFormat;

		private int lastElementStartRow = 0;

		private int lastElementEndColumn = 0;
		/// <summary>
		/// Gets/sets the current cell row.
		/// </summary>
		internal int CurrentCellRow
		{
			get
			{
				return currentCellRow;
			}
			set
			{
				currentCellRow=value;
			}		
		}


		/// <summary>
		/// Gets/sets the current cell column.
		/// </summary>
		internal int CurrentCellColumn
		{
			get
			{
				return currentCellColumn;
			}
			set
			{
				currentCellColumn=value;
			}		
		}


		/// <summary>
		/// Gets/sets the max current cell row.
		/// </summary>
		internal int MaxCurrentCellRow
		{
			get
			{
				return maxCurrentCellRow;
			}
			set
			{
				maxCurrentCellRow=value;
			}		
		}



		/// <summary>
		/// Gets/sets the max current cell column.
		/// </summary>
		internal int MaxCurrentCellColumn
		{
			get
			{
				return maxCurrentCellColumn;
			}
			set
			{
				maxCurrentCellColumn=value;
			}		
		}

		/// <summary>
		/// Gets the array of the auto-fit column's indices.
		/// </summary>
		internal int[] AutoFitColumns
		{
			get
			{
				// Returns a copy, so changes to the returned array do not reach the context; use
				// AddAutoFitColumn to add.
				return autoFitColumns.ToArray();
			}
		}


		/// <summary>
		/// Gets the array of the auto-fit row's indices.
		/// </summary>
		internal int[] AutoFitRows
		{
			get
			{
				// Returns a copy, so changes to the returned array do not reach the context; use
				// AddAutoFitRow to add.
				return autoFitRows.ToArray();
			}
		}



		/// <summary>
		/// Gets/sets the number of hidden columns from the previous table.
		/// </summary>
		internal int HiddenColumnsCount
		{
			get
			{
				return hiddenColumnsCount;
			}
			set
			{
				hiddenColumnsCount=value;
			}		
		}

		/// <summary>
		/// Gets/sets the current cell row after hiding.
		/// </summary>
		internal int CurrentCellRowHidden
		{
			get
			{
				return currentCellRowHidden;
			}
			set
			{
				currentCellRowHidden=value;
			}		
		}


		/// <summary>
		/// Gets/sets the max current cell row for the previous table.
		/// </summary>
		internal int MaxCurrentCellRowHidden
		{
			get
			{
				return maxCurrentCellRowHidden;
			}
			set
			{
				maxCurrentCellRowHidden=value;
			}		
		}


		/// <summary>
		/// This method adds the given auto-fit column to the collection of auto-fit columns.
		/// </summary>
		/// <param name="columnIndex">The index of the column to auto-fit.</param>
		internal void AddAutoFitColumn(int columnIndex)
		{
			// Duplicate indices are ignored so each column is auto-fitted once; the linear search
			// makes each add cost grow with the list.
			if (autoFitColumns.IndexOf(columnIndex) != -1)
				return;

			autoFitColumns.Add(columnIndex);
		}


		/// <summary>
		/// This method adds the given auto-fit row to the collection of auto-fit rows.
		/// </summary>
		/// <param name="rowIndex">The index of the row to auto-fit.</param>
		internal void AddAutoFitRow(int rowIndex)
		{
			// Duplicate indices are ignored so each row is auto-fitted once.
			if (autoFitRows.IndexOf(rowIndex) != -1)
				return;

			autoFitRows.Add(rowIndex);
		}

		internal int ChartBaseRow { get => chartBaseRow; set => chartBaseRow=value; }
		
		/// <summary>
		/// Get/Set the base row of the last visibile object (element)
		/// </summary>
		internal int LastVisibleObjectBaseRow
		{
			get { return lastVisibleObjectBaseRow; }
			set { lastVisibleObjectBaseRow = value; }
		}

		/// <summary>
		/// Get/Set the base column of the last visibile chart
		/// </summary>
		internal int LastVisibleChartObjectBaseColumn
		{
			get { return lastVisibleChartObjectBaseColumn; }
			set { lastVisibleChartObjectBaseColumn = value; }
		}

		/// <summary>
		/// Get/Set the width of the last visibile chart
		/// </summary>
		internal int LastVisibleChartObjectWidth
		{
			get { return lastVisibleChartObjectWidth; }
			set { lastVisibleChartObjectWidth = value; }
		}

		/// <summary>
		/// Get/Set the height of the last visibile chart
		/// </summary>
		internal int LastVisibleChartObjectHeight
		{
			get { return lastVisibleChartObjectHeight; }
			set { lastVisibleChartObjectHeight = value; }
		}

		/// <summary>
		/// Get/Set the file save format of the file
		/// </summary>
		internal FileSaveFormat FileSaveFormat { get => fileSaveFormat; set => fileSaveFormat=value; }

		/// <summary>
		/// Get/Set the start row for the current, non-floated, cell range
		/// </summary>
		internal int LastElementStartRow { get => lastElementStartRow; set => lastElementStartRow=value; }

		/// <summary>
		/// Get/Set the end column for the current, non-floated, cell range
		/// </summary>
		internal int LastElementEndColumn { get => lastElementEndColumn; set => lastElementEndColumn=value; }

		/// <summary>
		/// Defaults to zero, like the other layout counters, until an element processor sets it.
		/// </summary>
		internal int CurrentElementSetHeight { get => currentElementSetHeight; set => currentElementSetHeight=value; }
		private int currentElementSetHeight = 0;
	}
}
