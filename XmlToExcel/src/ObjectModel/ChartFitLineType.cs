namespace XmlToExcel.ObjectModel
{
    /// <summary>
    /// An enumeration of the fit line types in the charts.
    /// </summary>
    public enum ChartFitLineType
    {
        /// <summary>
        /// None is 0: a chart without a FitLine element keeps it.
        /// </summary>
        None,
        AutoSmooth,
        Calculated,
        Defined,
    }
}
