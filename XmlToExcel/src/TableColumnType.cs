namespace XmlToExcel
{
    /// <summary>
    /// An enumeration of table column types.
    /// </summary>
    public enum TableColumnType
    {
        /// <summary>
        /// Text is 0, so an unset column type is Text.
        /// </summary>
        Text,
        Shape,
    }
}
