namespace XmlToExcel.ObjectModel
{
    /// <summary>
    /// An enumeration of the different sides of the axis.
    /// </summary>
    public enum ChartAxisSide
    {
        /// <summary>
        /// Sides take implicit values 0, 1 and 2, in declaration order.
        /// </summary>
        X,
        Y,
        Z,
    }
}
