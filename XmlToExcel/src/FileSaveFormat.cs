/*
 * Names the formats a file can be saved in, each with a fixed number that leaves gaps in the
 * sequence.
 */
namespace XmlToExcel
{
    /// <summary>
    /// An enumeration of file save formats.
    /// </summary>
    public enum FileSaveFormat
    {
        /// <summary>
        /// Auto is 0, so an unassigned field of this type holds Auto.
        /// </summary>
        Auto = 0,
        CSV = 1,
        Excel97To2003 = 5,
        Xlsx = 6,
        Xlsm = 7,
        Xltx = 8,
        Xltm = 9,
        TabDelimited = 11,
        Html = 12,
        Pdf = 13,
        ODS = 14,
        SpreadsheetML = 15,
        Xlsb = 16,
        XPS = 20,
        TIFF = 21,
        Unknown = 255,
        Html_ShapesAsText = 256
    }
}
