/*
 * Lists the export formats, XML and CSV.
 */
namespace Common.UI.ViewModels
{
    public enum ExportFormatType
    {
        Xml,
        Csv
    }
}
