/*
 * Reads the attributes that every chart element shares into a ChartInfo, for the concrete chart
 * processors that derive from this class.
 */
using System;
using System.Xml;

namespace XmlToExcel.ElementProcessors
{
    internal abstract class ChartElementProcessor : BaseElementProcessor
    {
        //This is simply an abstract class designed to contain similar code for all chart processors.
        protected const string TITLE = "Title";
        private const string WIDTH = "Width";
        private const string HEIGHT = "Height";
        private const string LEGENDPOSITION = "LegendPosition";
        private const string LEGENDSHOW = "LegendShow";

        /// <summary>
        /// Missing attributes leave ChartInfo's defaults in place. Title, LegendShow and
        /// LegendPosition are matched by unqualified name. Width and Height are looked up in the
        /// report namespace and cast to int.
        /// </summary>
        protected void ReadSharedChartProperties(XmlNode xmlNode, ObjectModel.ChartInfo chartInfo)
        {
            HelperUtilities.ValidateNotNull(xmlNode, "xmlNode");
            HelperUtilities.ValidateNotNull(chartInfo, "chartInfo");
            
            if (xmlNode.Attributes[TITLE] != null)
            {
                chartInfo.Title = xmlNode.Attributes[TITLE].Value;
            }

            if (xmlNode.Attributes[WIDTH, EXCELNAMESPACEURI] != null)
            {
                chartInfo.Width = (int)HelperUtilities.TryParseNumericValue(xmlNode.Attributes[WIDTH, EXCELNAMESPACEURI].Value).Value;
            }

            if (xmlNode.Attributes[HEIGHT, EXCELNAMESPACEURI] != null)
            {
                chartInfo.Height = (int)HelperUtilities.TryParseNumericValue(xmlNode.Attributes[HEIGHT, EXCELNAMESPACEURI].Value).Value;
            }

            if (xmlNode.Attributes[LEGENDSHOW] != null)
                chartInfo.LegendShow = bool.Parse(xmlNode.Attributes[LEGENDSHOW].Value);

            // Enum.Parse here is case-sensitive and throws ArgumentException for a name that
            // ChartLegendPosition does not define; it also accepts a numeric string.
            if (xmlNode.Attributes[LEGENDPOSITION] != null)
                chartInfo.LegendPosition = (XmlToExcel.ObjectModel.ChartLegendPosition)Enum.Parse(typeof(XmlToExcel.ObjectModel.ChartLegendPosition), xmlNode.Attributes[LEGENDPOSITION].Value);
        }
    }
}
