using System.IO;
using System.Xml.Serialization;

namespace RENMETO.NE.Util.XML
{
    /// <summary>
    /// Reads and writes an object of type T as an XML document file.
    /// </summary>
    public static class ObjectXMLSerializer<T> where T : class
    {
        public static T Load(string path)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (FileStream stream = File.OpenRead(path))
            {
                return (T)serializer.Deserialize(stream);
            }
        }

        /// <summary>
        /// Replaces the whole file.
        /// </summary>
        public static void Save(T obj, string path)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            using (FileStream stream = File.Create(path))
            {
                serializer.Serialize(stream, obj);
            }
        }
    }
}
