/*
 * Converts objects to and from XML with XmlSerializer, over files, streams and strings. Each
 * overload without a root name passes null to the overload that takes one, and a null or empty
 * root means the type's default root element; a given root name must be the same when writing and
 * when reading. The file and string forms go through the stream forms, so the reader settings and
 * namespace handling are the same on every path.
 */
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace CommonObjects
{
    public class SerializationHelper
    {
        #region Deserialization

        public static T Deserialize<T>(string filename)
        {
            return Deserialize<T>(filename, null);
        }

        /// <summary>
        /// A null, empty or missing file name gives default(T), which is null for reference types,
        /// instead of an exception; a file that exists but fails to parse still throws.
        /// </summary>
        public static T Deserialize<T>(string filename, string rootAttribute)
        {
            T result;
            if (string.IsNullOrEmpty(filename) || !File.Exists(filename))
            {
                result = default(T);
            }
            else
            {
                using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
                {
                    result = Deserialize<T>(fs, rootAttribute);
                }
            }

            return result;
        }

        public static T Deserialize<T>(Stream stream)
        {
            return Deserialize<T>(stream, null);
        }

        public static T Deserialize<T>(Stream stream, string rootAttribute)
        {
            using (XmlTextReader reader = new XmlTextReader(stream))
            {
                // Clearing the resolver stops the reader from fetching external DTDs or entities
                // while it parses.
                reader.XmlResolver = null;

                XmlSerializer serializer = null;

                if (string.IsNullOrEmpty(rootAttribute))
                {
                    serializer = new XmlSerializer(typeof(T));
                }
                else
                {
                    serializer = new XmlSerializer(typeof(T), new XmlRootAttribute(rootAttribute));
                }

                return (T)serializer.Deserialize(reader);
            }
        }

        public static T DeserializeFromString<T>(string input)
        {
            return DeserializeFromString<T>(input, null);
        }

        public static T DeserializeFromString<T>(string input, string rootAttribute)
        {
            // The string is encoded as UTF-8 and the stream is rewound to position 0; without the
            // rewind the reader would start at the end and see no data.
            System.IO.MemoryStream stream = new MemoryStream();

            byte[] arrByte = System.Text.Encoding.UTF8.GetBytes(input);
            stream.Write(arrByte, 0, arrByte.Length);

            stream.Seek(0, SeekOrigin.Begin);

            return Deserialize<T>(stream, rootAttribute);
        }

        #endregion

        #region Serialization
        public static void Serialize(string filename, object o)
        {
            Serialize(filename, o, null);
        }

        /// <summary>
        /// StreamWriter overwrites any existing file. The object must not be null, because its
        /// runtime type chooses the serializer.
        /// </summary>
        public static void Serialize(string filename, object o, string rootAttribute)
        {
            XmlSerializer serializer = null;

            if (string.IsNullOrEmpty(rootAttribute))
            {
                serializer = new XmlSerializer(o.GetType());
            }
            else
            {
                serializer = new XmlSerializer(o.GetType(), new XmlRootAttribute(rootAttribute));
            }

            using (StreamWriter writer = new StreamWriter(filename))
            {
                // Mapping the empty prefix to the empty namespace stops the default xsi and xsd
                // declarations from being written on the root element.
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                ns.Add("", "");

                serializer.Serialize(writer, o, ns);
            }
        }

        public static void Serialize(Stream stream, object o)
        {
            Serialize(stream, o, null);
        }

        public static void Serialize(Stream stream, object o, string rootAttribute)
        {
            XmlSerializer serializer = null;

            if (string.IsNullOrEmpty(rootAttribute))
            {
                serializer = new XmlSerializer(o.GetType());
            }
            else
            {
                serializer = new XmlSerializer(o.GetType(), new XmlRootAttribute(rootAttribute));
            }

            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("", "");

            serializer.Serialize(stream, o, ns);
        }

        public static string Serialize(object o)
        {
            return Serialize(o, null);
        }

        /// <summary>
        /// Writes into a memory stream and decodes the bytes as UTF-8, the encoding the serializer
        /// uses by default when it writes to a stream.
        /// </summary>
        public static string Serialize(object o, string rootAttribute)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                Serialize(ms, o, rootAttribute);
                ms.Seek(0, SeekOrigin.Begin);

                byte[] data = ms.ToArray();

                return System.Text.Encoding.UTF8.GetString(data);
            }
        }
        #endregion
    }
}
