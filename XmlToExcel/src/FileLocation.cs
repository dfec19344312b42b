namespace XmlToExcel
{
    /// <summary>
    /// An enumeration of file locations.
    /// </summary>
    public enum FileLocation
    {
        /// <summary>
        /// Local is 0, so it is the default for an unset FileLocation.
        /// </summary>
        Local,
        Online,
    }
}
