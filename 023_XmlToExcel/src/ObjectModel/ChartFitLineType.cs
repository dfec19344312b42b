namespace XmlToExcel.ObjectModel
{
    /// <summary>
    /// An enumeration of the fit line types in the charts.
    /// </summary>
    public enum ChartFitLineType
    {
        /// <summary>
        /// AutoSmooth is 0, so it is the default fit line type.
        /// </summary>
        AutoSmooth,
        Calculated,
        Defined,
    }
}
