namespace XmlToExcel.ObjectModel
{
    /// <summary>
    /// An enumeration of the different types of marker styles for points.
    /// </summary>
    public enum ChartSeriesAppearanceMarker
    {
        /// <summary>
        /// None is 0, so an unset marker means no marker is drawn.
        /// </summary>
        None,
        Circle,
        Diamond,
        Square,
        Triangle,
    }
}
