namespace XmlToExcel.ObjectModel
{
    /// <summary>
    /// An enumeration of the legend positions in a chart.
    /// </summary>
    public enum ChartLegendPosition
    {
        /// <summary>
        /// Positions take implicit values 0 to 3; reordering changes stored integers.
        /// </summary>
        Left,
        Right,
        Top,
        Bottom,
    }
}
