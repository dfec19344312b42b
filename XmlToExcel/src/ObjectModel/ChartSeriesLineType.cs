namespace XmlToExcel.ObjectModel
{
    /// <summary>
    /// An enumeration of the different line types for series.
    /// </summary>
    public enum ChartSeriesLineType
    {
        Solid,
        Dash,
        Dot,
        DashDot,
        DashDotDot,
        /// <summary>
        /// Value 5 is skipped; MediumGray is 7 and LightGray is 8.
        /// </summary>
        DarkGray = 6,
        MediumGray,
        LightGray,
        /// <summary>
        /// None is -1, outside the run of the other values.
        /// </summary>
        None = -1,
    }
}
