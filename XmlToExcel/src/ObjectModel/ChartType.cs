namespace XmlToExcel.ObjectModel
{
    /// <summary>
    /// An enumeration of the different types of chart available.
    /// </summary>
    public enum ChartType
    {
        /// <summary>
        /// ScatterXY is the only member, so every ChartType value is ScatterXY.
        /// </summary>
        ScatterXY,
    }
}
