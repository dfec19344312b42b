/*
 * Describes one export file format: the type passed to the export action, a display name, the file
 * extension and the filter string given to the save dialog.
 */
namespace Common.UI.ViewModels
{
    public class ExportFormat
    {
        public ExportFormatType Type { get; private set; }
        public string Description { get; private set; }
        public string Extension { get; set; }
        public string FileDialogFormat { get; private set; }

        public ExportFormat(ExportFormatType type, string description, string extension, string fileDialogFormat)
        {
            Type = type;
            Description = description;
            Extension = extension;
            FileDialogFormat = fileDialogFormat;
        }

        public override string ToString()
        {
            return Description;
        }
    }
}
