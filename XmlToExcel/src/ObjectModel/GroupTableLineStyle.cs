namespace XmlToExcel.ObjectModel
{
    /// <summary>
    /// An enumeration of the different type of line that can be applied to the group tables.
    /// </summary>
    public enum GroupTableLineStyle
    {
        /// <summary>
        /// None is 0, so an unset line style draws no line.
        /// </summary>
        None, 
        Solid, 
        Dotted,
    }
}
