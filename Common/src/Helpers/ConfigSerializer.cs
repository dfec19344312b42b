using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Common.Helpers
{
    /// <summary>
    /// Reads and writes configuration and log files with XmlSerializer, and writes rows as CSV.
    /// </summary>
    public static class ConfigSerializer
    {
        /// <summary>
        /// The reader takes the encoding from the file itself, so the UTF-16 log exports load too.
        /// </summary>
        public static T Deserialize<T>(string filePath)
        {
            using (var reader = XmlReader.Create(filePath))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }

        public static void Serialize<T>(string filePath, T obj)
        {
            using (var writer = XmlWriter.Create(filePath, new XmlWriterSettings { Indent = true }))
            {
                new XmlSerializer(typeof(T)).Serialize(writer, obj);
            }
        }

        /// <summary>
        /// One column per public property, headed by its [Description] text where it has one, else
        /// by its name.
        /// </summary>
        public static void SerializeAsCsv<T>(string filePath, IEnumerable<T> items)
        {
            var properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            using (var writer = new StreamWriter(filePath, false, Encoding.UTF8))
            {
                writer.WriteLine(string.Join(",", properties.Select(p =>
                {
                    var description = p.GetCustomAttribute<DescriptionAttribute>();
                    return QuoteCsv(description != null ? description.Description : p.Name);
                })));
                foreach (var item in items)
                {
                    writer.WriteLine(string.Join(",", properties.Select(p => QuoteCsv(Convert.ToString(p.GetValue(item, null))))));
                }
            }
        }

        private static string QuoteCsv(string value)
        {
            if (value == null) return "";
            return value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? value : "\"" + value.Replace("\"", "\"\"") + "\"";
        }
    }
}
