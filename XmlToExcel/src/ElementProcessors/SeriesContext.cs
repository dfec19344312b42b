namespace XmlToExcel.ElementProcessors
{
	/// <summary>
	/// This class holds the series context that is used by all row and column processors, when processing
	/// a series for a scatter XY chart.
	/// </summary>
	internal class SeriesContext
	{
		/// <summary>
		/// Stores the current series X row.
		/// </summary>
		private int currentSeriesXRow=0;

		/// <summary>
		/// Stores the current series X column.
		/// </summary>
		private int currentSeriesXColumn=0;

		/// <summary>
		/// Stores the current series Y row.
		/// </summary>
		private int currentSeriesYRow=0;

		/// <summary>
		/// Stores the current series Y column.
		/// </summary>
		private int currentSeriesYColumn=0;

		/// <summary>
		/// Gets/sets the current series X row.
		/// </summary>
		internal int CurrentSeriesXRow 
		{
			// All four positions start at zero and are set by the row and column processors while
			// a series is written.
			get 
			{
				return currentSeriesXRow;
			}
			set
			{
				currentSeriesXRow=value;
			}
		}
		
		/// <summary>
		/// Gets/sets the current series X column.
		/// </summary>
		internal int CurrentSeriesXColumn 
		{
			get 
			{
				return currentSeriesXColumn;
			}
			set
			{
				currentSeriesXColumn=value;
			}
		}

		/// <summary>
		/// Gets/sets the current series Y row.
		/// </summary>
		internal int CurrentSeriesYRow 
		{
			get 
			{
				return currentSeriesYRow;
			}
			set
			{
				currentSeriesYRow=value;
			}
		}
		
		/// <summary>
		/// Gets/sets the current series Y column.
		/// </summary>
		internal int CurrentSeriesYColumn 
		{
			get 
			{
				return currentSeriesYColumn;
			}
			set
			{
				currentSeriesYColumn=value;
			}
		}
	}
}
