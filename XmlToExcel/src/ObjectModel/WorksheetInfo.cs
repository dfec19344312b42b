#region Using Directives

using System.Collections.Generic;

#endregion

namespace XmlToExcel.ObjectModel
{
	/// <summary>
	/// This class holds the information about a worksheet element.
	/// </summary>
	public class WorksheetInfo
	{
		/// <summary>
		/// Holds the collection of the worksheet's elements.
		/// </summary>
		private List<ElementInfo> elements = new List<ElementInfo>();

		/// <summary>
		/// Holds the name of the worksheet.
		/// </summary>
		private string worksheetName;

		/// <summary>
		/// Gets/sets the name of the worksheet.
		/// </summary>
		public string WorksheetName
		{
			get
			{
				return worksheetName;
			}
			set
			{
				worksheetName=value;
			}
		}

		/// <summary>
		/// Gets the collection of the worksheet's elements.
		/// </summary>
		public List<ElementInfo> Elements
		{
			// The live list is returned, so callers add elements to it directly, and element order
			// is the order used for layout.
			get
			{
				return elements;
			}
		}


	}
}
