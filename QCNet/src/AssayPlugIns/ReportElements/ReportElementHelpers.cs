/*
 * Small builders shared by report elements: one formats a title with optional units in
 * parentheses, the other gives a sheet-name attribute only when a name is supplied.
 */
using System.Xml.Linq;

namespace AssayPlugIns.ReportElements
{
    public static class ReportElementHelpers
    {
        public static string CreateTitleWithOptionalUnits(string title, string units, bool unitsOnNewLine = false)
        {
            // Null or empty units return the title unchanged; "Conc" with "mg/L" gives "Conc
            // (mg/L)", or "Conc\n(mg/L)" when unitsOnNewLine is set.
            if (!string.IsNullOrEmpty(units))
            {
                if (unitsOnNewLine)
                {
                    return string.Format("{0}\n({1})", title, units);
                }
                else
                {
                    return string.Format("{0} ({1})", title, units);
                }
            }

            return title;
        }

        public static XAttribute AddSheetNameIfSpecified(XNamespace xNamespaceExr, string targetSheetName)
        {
            // XElement skips null content, so callers can pass this result inline and get no
            // SheetName attribute for a null or empty name.
            return string.IsNullOrEmpty(targetSheetName) ? null : new XAttribute(xNamespaceExr + "SheetName", targetSheetName);
        }
    }
}
