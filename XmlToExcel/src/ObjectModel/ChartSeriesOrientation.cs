namespace XmlToExcel.ObjectModel
{
    /// <summary>
    /// An enumeration of the the orientation of each series in the chart.
    /// </summary>
    public enum ChartSeriesOrientation
    {
        /// <summary>
        /// Horizontal is 0, so it is the default series orientation.
        /// </summary>
        Horizontal,
        Vertical,
    }
}
