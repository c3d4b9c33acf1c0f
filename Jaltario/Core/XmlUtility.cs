using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Jaltario.Core
{
    /// <summary>
    /// Reads server responses into the XML contracts and writes contracts back to XML. Elements the
    /// contract does not know are skipped.
    /// </summary>
    public static class XmlUtility
    {
        static XmlUtility()
        {
            // Responses may declare windows-1251.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public static T XmlStr2Obj<T>(string xml)
        {
            var serializer = new XmlSerializer(typeof(T));
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, IgnoreComments = true };
            using (var stringReader = new StringReader(xml))
            using (var reader = XmlReader.Create(stringReader, settings))
            {
                return (T)serializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// Writes the object as indented XML with the utf-16 declaration and no namespace
        /// declarations on the root.
        /// </summary>
        public static string Obj2XmlStr(this object obj)
        {
            var serializer = new XmlSerializer(obj.GetType());
            var namespaces = new XmlSerializerNamespaces();
            namespaces.Add(string.Empty, string.Empty);
            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, obj, namespaces);
                return writer.ToString();
            }
        }
    }
}
