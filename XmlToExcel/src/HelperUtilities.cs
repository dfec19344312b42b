using System;
using Aspose.Cells;
using System.Drawing;
using XmlToExcel.ObjectModel;

namespace XmlToExcel
{
	/// <summary>
	/// This class provides utility functions.
	/// </summary>
	public class HelperUtilities
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		private HelperUtilities()
		{
		}
		/// <summary>
		/// This method gets the text alignment type given the GroupTableTextAlignment enum value.
		/// </summary>
		/// <param name="groupTableTextAlignment">The GroupTableTextAlignment enum value.</param>
		/// <returns>The text alignment type.</returns>
		public static TextAlignmentType GetTextAlignment(GroupTableTextAlignment groupTableTextAlignment)
		{
			// Any value other than Centre or Right, including values added to the enum later,
			// falls back to left alignment.
			switch(groupTableTextAlignment)
			{
				case GroupTableTextAlignment.Centre:
					return TextAlignmentType.Center;
				case GroupTableTextAlignment.Right:
					return TextAlignmentType.Right;
				case GroupTableTextAlignment.Left:
				default:
					return TextAlignmentType.Left;
			}
		}
		/// <summary>
		/// This method tries to parse a given input string as a double value.
		/// </summary>	
		/// <param name="value">The input string in double format.</param>
		/// <param name="doubleValue">The output double value.</param>
		/// <param name="isSpecialNumber">Indicates if the double value is infinity or NaN.</param>
		/// <returns>True if the parsing succeeds.</returns>
		public static bool TryParseNumericValue(string value, out double doubleValue, out bool isSpecialNumber)
		{
			// Output
			isSpecialNumber=false;	

			// Double.TryParse uses the current culture, so the decimal separator accepted depends
			// on the thread's culture settings.
			if (Double.TryParse(value, out doubleValue))
			{									
				// Infinity and NaN parse successfully but are flagged so callers can write them as
				// text rather than as numbers.
				if(Double.IsInfinity(doubleValue) || Double.IsNaN(doubleValue))
				{
					isSpecialNumber=true;
				}
				return true;
			}
			return false;
		}
		

		
		/// <summary>
		/// This method tries to parse a string to a double, returning null if the parsing fails.
		/// </summary>		
		public static double? TryParseNumericValue(string value)
		{
			double doubleValue;
			bool isSpecialNumber;
			// The special-number flag is dropped here, so infinity and NaN come back as ordinary
			// values rather than null.
			if (TryParseNumericValue(value, out doubleValue, out isSpecialNumber))
			{
				return doubleValue;
			}
			return null;
		}

		/// <summary>
		/// This method sets the fixed exponent number style for the target cell.
		/// </summary>
		/// <param name="targetCell">The target cell.</param>
		public static void SetExponentCellNumberStyle(Cell targetCell)
		{
			// Style number 11 is passed through to Aspose.Cells as a built-in number format index.
			SetCellNumberStyle(targetCell, 11);
		}

		/// <summary>
		/// This method sets the number style for the target cell.
		/// </summary>
		/// <param name="targetCell">The target cell.</param>
		/// <param name="numberStyle">The number style.</param>
		public static void SetCellNumberStyle(Cell targetCell, int numberStyle)
		{
			// The style is fetched, changed and set back because changing the fetched style alone
			// does not update the cell.
			Style style = targetCell.GetStyle();
			style.Number = numberStyle;
			targetCell.SetStyle(style);
		}
		/// <summary>
		/// This method validates that the given value is not null.
		/// Throws ArgumentNullException if the validations fails.
		/// </summary>
		/// <param name="value">The value that is to be validated.</param>
		/// <param name="name">The name of the value.</param>
		/// <returns>Returns the value if validation succeeds.</returns>
		public static object ValidateNotNull(object value, string name)
		{
			if(value == null)
			{
				throw new ArgumentNullException(name, name + " cannot be null.");
			}

			return value;
		}
		
		/// <summary>
		/// This method validates that the given string is not null or empty string.
		/// Throws ArgumentNullException if null or ArgmentException if empty.
		/// </summary>
		/// <param name="value">The value that is to be validated.</param>
		/// <param name="name">The name of the value.</param>
		/// <returns>Returns the value if validation succeeds.</returns>
		public static string ValidateStringNotNullAndNotEmpty(string value, string name)
		{
			// The null check must come first so that Length is never read on a null string.
			HelperUtilities.ValidateNotNull(value,name);
			
			if(value.Length == 0)
			{
				throw new ArgumentException(name + " cannot be empty string.",name);
			}

			return value;
		}
		/// <summary>
		/// This method checks whether a convert flag is set or not.
		/// </summary>
		/// <param name="convertFlags">The source flags.</param>
		/// <param name="targetFlag">The target flag to lookup.</param>
		/// <returns>True if the target flag is set.</returns>
		public static bool IsConvertFlagSet(ConvertFlags convertFlags, ConvertFlags targetFlag)
		{
			// Returns true for a targetFlag of zero, and for a combined target only when every one
			// of its bits is set.
			return (convertFlags & targetFlag) == targetFlag;
		}

		/// <summary>
		/// This method gets the name of the excel column in which the cell with the given
		/// column number resides.
		/// </summary>
		/// <param name="columnNumber">The column number.</param>
		/// <returns>The column name.</returns>
		public static string GetExcelColumnName(int columnNumber)
		{
			// Converts a 1-based column number to bijective base-26 letters, for example 1 gives
			// "A", 26 gives "Z", 27 gives "AA" and 703 gives "AAA".
			int dividend = columnNumber;
			string columnName = String.Empty;
			int modular;

			// Zero or a negative number gives an empty string.
			while (dividend > 0)
			{
				// Subtracting one before the modulo maps 26 to 'Z' instead of wrapping to zero,
				// since there is no zero digit.
				modular = (dividend - 1) % 26;
				columnName = Convert.ToChar(65 + modular).ToString() + columnName;
				dividend = (dividend - modular) / 26;
			}
			return columnName;
		}

		/// <summary>
		/// A value beginning with '#' is parsed as HTML hex; anything else is looked up as a named
		/// colour. An unknown name gives a colour that is not a known colour and is not an error. A
		/// null value throws.
		/// </summary>
		public static Color GetColourFromString(string colorString)
		{
			//Hex Colour
			if (colorString.StartsWith("#"))
				return ColorTranslator.FromHtml(colorString);

			//Otherwise assume it's a predefined .NET colour
			return Color.FromName(colorString);
		}

		/// <summary>
		/// Table width is the sum of the cell counts of all its columns.
		/// </summary>
		public static int GetMaxColumnForTable(GroupTableInfo table)
		{
			int maxColumn = 0;

			foreach (TableColumnInfo column in table.Columns)
			{
				maxColumn += column.CellCount;
			}

			return maxColumn;
		}

		/// <summary>
		/// Estimates the rightmost column used by the chart and its visible series data, starting
		/// from the chart width less one.
		/// </summary>
		public static int GetMaxColumnForChart(ScatterXYChartInfo chart)
		{
			int maxColumn = chart.Width - 1;
			int tempChartWidth;
			int tempCurrentColumn = 0;
			int tempCurrentBaseColumn = chart.Width - 1;

			foreach (ChartSeries series in chart.ChartSeries)
			{
				if (series.IsHidden)
					continue;
				
				// Could be more accurate but what's 2 columns anyway...
				if (series.Orientation == ChartSeriesOrientation.Horizontal)
					tempChartWidth = series.SeriesPoints.Count;
				else
					tempChartWidth = 2;

				// If the series is not floated then it will always be on row 0
				// therefore dependant on the length of the series
				if (series.IsFloated)
					tempCurrentColumn = tempCurrentBaseColumn + 1 + tempChartWidth;
				else
					tempCurrentColumn = tempChartWidth;

				// Each floated series is laid out to the right of the previous visible series, so
				// the base moves on even when this series is not the widest.
				tempCurrentBaseColumn = tempCurrentColumn;
				
				if (tempCurrentColumn > maxColumn)
					maxColumn = tempCurrentColumn;
			}

			return maxColumn;
		}

		/// <summary>
		/// Estimates the widest column extent of the sheet; floated elements add to the running
		/// width of the row, and a non-floated element starts again from zero.
		/// </summary>
		public static int GetMaxColumn(WorksheetInfo sheet)
		{
			int maxColumn = 0;
			int tempCurrent = 0;

			foreach (ElementInfo element in sheet.Elements)
			{
				if (!element.IsFloated)
					tempCurrent = 0;
				else
					tempCurrent += element.FloatObjectSpacing;

				// Element types other than table, chart and text add only their float spacing.
				if (element is GroupTableInfo groupTable)
				{
					tempCurrent += HelperUtilities.GetMaxColumnForTable(groupTable);
				}
				else if (element is ScatterXYChartInfo chart)
				{
					tempCurrent += HelperUtilities.GetMaxColumnForChart(chart);
				}
				else if (element is TextInfo)
				{
					tempCurrent += 1;
				}

				if (tempCurrent > maxColumn)
					maxColumn = tempCurrent;
			}

			return maxColumn;
		}
	}
}
