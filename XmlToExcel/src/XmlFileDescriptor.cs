/*
 * Loads a report XML file, checks it against two schemas embedded in the assembly, and turns its
 * top-level elements into a FileStructureInfo grouped by worksheet. ParseXmlFile validates before
 * it parses, so an invalid file fails with ArgumentException before any element is built. Each
 * child element goes to the processor that matches its name, and the resulting model is filed
 * under its sheet.
 */
using System;
using System.Xml.Schema;
using System.IO;
using System.Reflection;
using System.Xml;

using XmlToExcel.ObjectModel;
using Aspose.Cells;
using System.Drawing.Imaging;
using XmlToExcel.ElementProcessors;

namespace XmlToExcel
{
    internal class XmlFileDescriptor
    {
        private const string GROUPTABLE = "GroupTable";
        private const string CHART = "Chart";
        private const string TEXT = "Text";

        internal FileStructureInfo ParseXmlFile(string filePath)
        {
            HelperUtilities.ValidateStringNotNullAndNotEmpty(filePath, "filePath");
            if (!File.Exists(filePath)) throw new FileNotFoundException(filePath + " was not found.");

            XmlDocument doc = new XmlDocument();
            // A null XmlResolver stops Load from fetching external DTDs or entities that the file
            // refers to.
            doc.XmlResolver = null;
            doc.Load(filePath);

            this.ValidateSchema(doc);

            FileStructureInfo result = new FileStructureInfo(filePath);
            // An unnamed default sheet is added first, so elements with no SheetName always have a
            // sheet to go to.
            result.Sheets.Add(new WorksheetInfo());

            ElementInfo elementInfo;
            WorksheetInfo worksheet;
            foreach (XmlNode childNode in doc.DocumentElement.ChildNodes)
            {
                // Children whose names are not handled, such as comment nodes, give null and are
                // skipped.
                elementInfo = this.GetElementInfo(childNode);
                if (elementInfo == null)
                    continue;

                // Don't specify the sheet
                if (string.IsNullOrEmpty(elementInfo.SheetName))
                {
                    result.Sheets[0].Elements.Add(elementInfo);
                }
                // User specified the sheet name...
                else
                {
                    // The indexer renames a lone unnamed sheet to the requested name. Example: if
                    // the first named element asks for sheet A, the default sheet becomes A and
                    // receives it. A later element with no sheet name then also lands in A through
                    // Sheets[0].
                    worksheet = result[elementInfo.SheetName];
                    if (worksheet == null)
                    {
                        // A new sheet is appended when a name is first used, so sheets follow the
                        // order in which their names first appear.
                        worksheet = new WorksheetInfo();
                        worksheet.WorksheetName = elementInfo.SheetName;
                        result.Sheets.Add(worksheet);
                    }

                    worksheet.Elements.Add(elementInfo);
                }
            }

            return result;
        }

        /// <summary>
        /// Runs the same load and schema check as ParseXmlFile without building any model.
        /// </summary>
        internal void ValidateSchema(string filePath)
        {
            HelperUtilities.ValidateStringNotNullAndNotEmpty(filePath, "filePath");
            if (!File.Exists(filePath)) throw new FileNotFoundException(filePath + " was not found.");

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(filePath);

            this.ValidateSchema(doc);
        }

        private void ValidateSchema(XmlDocument doc)
        {
            bool containsErrors = false;
            string message = "XML document didn't pass validation.";
            // The handler records each problem instead of throwing, so validation runs to the end.
            // Only the last message reported is kept, and it is thrown at the end.
            ValidationEventHandler validator = (sender, e) =>
            {
                containsErrors = true;
                message = e.Message;
            };

            // The same handler is passed to schema reading, so a problem in an embedded schema is
            // reported the same way as a problem in the document.
            doc.Schemas.Add(this.GetSchema("XmlToExcel.ReportExcelRender.xsd", validator));
            doc.Schemas.Add(this.GetSchema("XmlToExcel.ReportSchema.xsd", validator));

            doc.Validate(validator);

            if (containsErrors) throw new ArgumentException(message);
        }

        private XmlSchema GetSchema(string schemaFileName, ValidationEventHandler validator)
        {
            // Schemas are read from resources embedded in this assembly; the stream is disposed
            // once XmlSchema.Read returns.
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(schemaFileName))
            {
                return XmlSchema.Read(stream, validator);
            }
        }

        private ElementInfo GetElementInfo(XmlNode xmlNode)
        {
            ElementInfo result = null;

            // Name includes any prefix, so a prefixed element such as x:Text matches none of these
            // names and gives null.
            if (xmlNode.Name == GROUPTABLE)
            {
                result = ElementProcessorsProvider.GetGroupTableProcessor().GetElementFromXmlNode(xmlNode);
            }
            else if (xmlNode.Name == CHART)
            {
                result = ElementProcessorsProvider.GetScatterXYChartElementProcessor().GetElementFromXmlNode(xmlNode);
            }
            else if (xmlNode.Name == TEXT)
            {
                result = ElementProcessorsProvider.GetTextElementProcessor().GetElementFromXmlNode(xmlNode);
            }

            return result;
        }
    }
}
