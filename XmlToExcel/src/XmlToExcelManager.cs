using System;
using System.Linq;
using System.IO;
using System.Xml.Schema;

using XmlToExcel.ElementProcessors;
using XmlToExcel.ObjectModel;

namespace XmlToExcel
{
    /// <summary>
    /// Provides functionality to convert
    /// a ReportXmlFormat document to
    /// an Excel document.
    /// </summary>
    public class XmlToExcelManager
    {
        /// <summary>
        /// Both helpers are created lazily on first use and then shared by every static call, so
        /// any state they keep lasts across conversions.
        /// </summary>
        private static XmlFileDescriptor fileDescriptor;
        private static ExcelGenerator excelGenerator;

        /// <summary>
        /// Private so the class is used only through its static members.
        /// </summary>
        private XmlToExcelManager()
        {
        }

        internal static XmlFileDescriptor FileDescriptor
        {
            get
            {
                if (fileDescriptor == null)
                    fileDescriptor = new XmlFileDescriptor();

                return fileDescriptor;
            }
        }

        internal static ExcelGenerator ExcelGenerator
        {
            get
            {
                if (excelGenerator == null)
                    excelGenerator = new ExcelGenerator();

                return excelGenerator;
            }
        }

        #region Methods

        /// <summary>
        /// Validates that the XML document at the specified path conforms to 
        /// the schema.
        /// </summary>
        /// <param name="filePath">The full path to an XML document.</param>
        public static void ValidateSchema(string filePath)
        {
            // Fails early with a clear message before the document is loaded a second time by the
            // descriptor.
            HelperUtilities.ValidateStringNotNullAndNotEmpty(filePath, "filePath");
            if (!File.Exists(filePath)) 
                throw new FileNotFoundException(filePath + " was not found.");

            FileDescriptor.ValidateSchema(filePath);
        }

        /// <summary>
        /// Loads an XML document and converts it to a Excel document.
        /// </summary>
        /// <param name="xmlFilePath">The full path to an XML document containing
        /// XmlToExcel elements.</param>
        /// <param name="outputFilePath">The full path where the resulting Excel
        /// document should be generated.</param>
        public static void Convert(string xmlFilePath, string outputFilePath, FileSaveFormat saveFormat)
        {
            HelperUtilities.ValidateStringNotNullAndNotEmpty(xmlFilePath, "xmlFilePath");
            if (!File.Exists(xmlFilePath))
                throw new FileNotFoundException(xmlFilePath + " was not found.");

            // The parameter name reported on failure is "excelFilePath", not "outputFilePath".
            HelperUtilities.ValidateStringNotNullAndNotEmpty(outputFilePath, "excelFilePath");

            FileStructureInfo fileStructure = FileDescriptor.ParseXmlFile(xmlFilePath);
            ExcelGenerator.GenerateExcelFile(fileStructure, outputFilePath, saveFormat);
        }

        /// <summary>
        /// Only parses the XML file at the specified path and produces the
        /// corresponding <see cref="XmlToExcel.ObjectModel.FileStructureInfo"/> object.
        /// </summary>
        /// <param name="xmlFilePath">The full path to an XML document with XmlToExcel
        /// report XML.</param>
        /// <returns>The corresponding <see cref="XmlToExcel.ObjectModel.FileStructureInfo"/>
        /// object that contains all the parsed objects from the document.</returns>
        public static FileStructureInfo ParseXmlFile(string xmlFilePath)
        {
            return FileDescriptor.ParseXmlFile(xmlFilePath);
        }

        /// <summary>
        /// Adds the necessary extension to the specified file name so that
        /// its extension is compatible with <paramref name="saveFormat"/>.
        /// </summary>
        /// <param name="fileName">The file name that the extension should be added to.</param>
        /// <param name="saveFormat">A file save format.</param>
        /// <returns>The completed file name with the necessary extension.</returns>
        public static string AddExtensionToFileName(string fileName, FileSaveFormat saveFormat)
        {
            HelperUtilities.ValidateStringNotNullAndNotEmpty(fileName, "fileName");

            string saveFormatString = GetExtensionFromSaveFormat(saveFormat);

            return string.Format("{0}.{1}", Path.GetFileNameWithoutExtension(fileName), saveFormatString);
        }

        /// <summary>
        /// Gets the default extension for the specified <paramref name="saveFormat"/>.
        /// </summary>
        /// <param name="saveFormat">A file save format.</param>
        /// <returns>The corresponding file extension for <paramref name="saveFormat"/>.</returns>
        public static string GetExtensionFromSaveFormat(FileSaveFormat saveFormat)
        {
            string saveFormatString;

            switch (saveFormat)
            {
                case FileSaveFormat.CSV:
                    saveFormatString = "csv";
                    break;
                case FileSaveFormat.Excel97To2003:
                    saveFormatString = "xls";
                    break;
                case FileSaveFormat.Html:
                case FileSaveFormat.Html_ShapesAsText:
                    saveFormatString = "html";
                    break;
                case FileSaveFormat.ODS:
                    saveFormatString = "ods";
                    break;
                case FileSaveFormat.Pdf:
                    saveFormatString = "pdf";
                    break;
                case FileSaveFormat.SpreadsheetML:
                    saveFormatString = "xml";
                    break;
                case FileSaveFormat.TabDelimited:
                    saveFormatString = "txt";
                    break;
                case FileSaveFormat.TIFF:
                    saveFormatString = "tiff";
                    break;
                case FileSaveFormat.Xlsb:
                    saveFormatString = "xlsb";
                    break;
                case FileSaveFormat.Xlsm:
                    saveFormatString = "xlsm";
                    break;
                case FileSaveFormat.Xlsx:
                    saveFormatString = "xlsx";
                    break;
                case FileSaveFormat.Xltm:
                    saveFormatString = "xltm";
                    break;
                case FileSaveFormat.Xltx:
                    saveFormatString = "xltx";
                    break;
                case FileSaveFormat.XPS:
                    saveFormatString = "xps";
                    break;
                // Unknown and any value not listed fall back to "xlsx", so this never throws.
                case FileSaveFormat.Unknown:
                default:
                    saveFormatString = "xlsx";
                    break;
            }

            return saveFormatString;
        }

        #endregion
    }
}
