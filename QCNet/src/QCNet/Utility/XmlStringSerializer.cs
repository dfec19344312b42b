using System;
using System.IO;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Xsl;
using System.Xml.XPath;

namespace QCNet.Utility
{
    /// <summary>
    /// Serialization methods for Strings
    /// </summary>
    internal static class XmlStringSerializer
    {
        /// <summary>
        /// Serializes a given object to string according to an XML schema.
        /// </summary>
        /// <param name="type">Type used for creating an instance of the System.Xml.Serialization.XmlSerializer
        /// class used to serialize the object.
        /// </param>
        /// <param name="obj">Object to be serialized to string.</param>
        /// <returns>Serialized object.</returns>
        public static string SerializeString(Type type, Object obj)
        {
            // StringWriter keeps its buffer after Close, so ToString still returns the serialized
            // text.
            using (var sw = new StringWriter())
            {
                //Create the Serializer based on the type of the class we were passed
                var xSerializer = new XmlSerializer(type);
                //Serialize the object which writes to the TextWriter
                xSerializer.Serialize(sw, obj);

                //Close the Writer
                sw.Close();
                return sw.ToString();
            }
        }
        /// <summary>
        /// Serializes a given object to string according to an XML schema.
        /// </summary>
        /// <param name="type">Type used for creating an instance of the System.Xml.Serialization.XmlSerializer
        /// class used to serialize the object.
        /// </param>
        /// <param name="obj">Object to be serialized to string.</param>
        /// <returns>Serialized object.</returns>
        /// <remarks>In order to avoid serializing the namespace, we need to make sure that the 
        /// default namespace and any associated prefixes are not serialized. To do this, 
        /// pass an XmlSerializerNamespaces object, which contains a single XmlQualifiedName 
        /// with an empty namespace and an empty string, to one of the Serialize methods.
        /// </remarks>
        public static string SerializeStringNoNamespace(Type type, Object obj)
        {
            using (var sw = new StringWriter())
            {
                //Create our own namespaces for the output
                //Add an empty namespace and empty value
                var ns = new XmlSerializerNamespaces();
                // Mapping the empty prefix to the empty namespace stops the serializer from
                // writing its default xsi and xsd namespace declarations on the root element.
                ns.Add("", "");

                //Create the Serializer based on the type of the class we were passed
                var xSerializer = new XmlSerializer(type);
                //Serialize the object which writes to the TextWriter
                xSerializer.Serialize(sw, obj, ns);

                //Close the Writer
                sw.Close();
                return sw.ToString();
            }
        }

        /// <summary>
        /// De-serializes an XML string
        /// </summary>
        /// <param name="s">String representing an XML document.</param>
        /// <param name="type">Type used for creating an instance of the System.Xml.Serialization.XmlSerializer
        /// class used to de-serialize the object.
        /// </param>
        /// <returns>De-serialized object.</returns>
        public static object DeserializeString(string s, Type type)
        {
            // An empty string is rejected with the same exception as null, since there is no XML
            // to read.
            if (string.IsNullOrEmpty(s))
            {
                throw new ArgumentNullException("s");
            }

            using (var sr = new StringReader(s))
            {
                //Create the Serializer based on the type of the class we were passed
                var xSerializer = new XmlSerializer(type);

                //Deserialize the xml - this method reads from the reader
                //and converts it to an object.
                var retVal = xSerializer.Deserialize(sr);
                // Only checked in debug builds. In release builds a null result is returned to the
                // caller unchanged.
                Debug.Assert(retVal != null);

                sr.Close();
                return retVal;
            }
        }
    }
}
