namespace XmlToExcel
{
    /// <summary>
    /// An enumeration of operation outcomes.
    /// </summary>
    public enum XmlToExcelOperationResult
    {
        /// <summary>
        /// Success is 0, so a default-initialised result reads as Success.
        /// </summary>
        Success,
        Failed,
    }
}
