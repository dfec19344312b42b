namespace XmlToExcel.ObjectModel
{
    /// <summary>
    /// An enumeration of the different orientations of the repetition tables in a group table.
    /// </summary>
    public enum GroupTableRepOrientation
    {
        /// <summary>
        /// Horizontal is 0, so it is the default repetition orientation.
        /// </summary>
        Horizontal,
        Vertical,
    }
}
