using System.IO;
using System.Xml.Serialization;

namespace Selvonex.Core.Xml
{
    /// <summary>
    /// Writes objects to files with the XmlSerializer.
    /// </summary>
    public static class XmlSerializerFactory
    {
        /// <summary>
        /// Serializes the item to the file, replacing what it held.
        /// </summary>
        public static void Save<T>(string file, T item)
        {
            using (var writer = new StreamWriter(file, false))
            {
                new XmlSerializer(typeof(T)).Serialize(writer, item);
            }
        }
    }
}
