namespace XmlToExcel.ObjectModel
{
    /// <summary>
    /// An enumeration of the different types of series in a chart,
    /// (currently using scatter chart.)
    /// </summary>
    public enum ChartSeriesType
    {
        /// <summary>
        /// Members are numbered 0 to 2; casts depend on this order.
        /// </summary>
        InputPoints,
        FitLine,
        General,
    }
}
