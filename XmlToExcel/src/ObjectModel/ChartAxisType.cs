namespace XmlToExcel.ObjectModel
{
    /// <summary>
    /// An enumeration of the axis types present in a chart.
    /// </summary>
    public enum ChartAxisType
    {
        /// <summary>
        /// Lin is 0, so an unset axis type is linear.
        /// </summary>
        Lin,
        Log,
    }
}
