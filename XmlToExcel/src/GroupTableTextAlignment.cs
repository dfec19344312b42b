namespace XmlToExcel
{
    /// <summary>
    /// An enumeration for group table text alignment.
    /// </summary>
    public enum GroupTableTextAlignment
    {
        /// <summary>
        /// Left is 0, so it is the default for unset alignment.
        /// </summary>
        Left,
        Centre,
        Right,
    }
}
