using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace CaldaRen
{
    /// <summary>
    /// XmlSerialization femain class.
    /// </summary>
    public static partial class XmlSerialization
    {
        /// <summary>
        /// Serializes an object.
        /// </summary>
        /// <param name="objectToBeSerialized">The object to serialize.</param>
        /// <param name="FilePath"><see cref="string"/></param>
        public static void SerializeObj(object objectToBeSerialized, string FilePath)
        {
            //若路径不是绝对路径，则修改为绝对路径
            if (!Path.IsPathRooted(FilePath))
                FilePath = Path.Combine(XmlSerialization.ToolShopDir, FilePath);

            bool renamed = false;
            bool successful = false;
            try
            {
                if (File.Exists(FilePath + ".bak"))
                    File.Delete(FilePath + ".bak");
                if (File.Exists(FilePath))
                {
                    renamed = true;
                    //If we fail here, it means the user has opened the file.
                    //We just let the exception fly from here.
                    File.SetAttributes(FilePath, FileAttributes.Normal);
                    File.Move(FilePath, FilePath + ".bak");
                }
            }
            catch (Exception ex)
            {
                ADOX.StrInfo = FilePath;
                ADOX.TraceException(ex);
                throw;
            }

            Stream stream = null;
            try
            {
                var directoryName = Path.GetDirectoryName(FilePath);
                if (!Directory.Exists(directoryName))
                {
                    Directory.CreateDirectory(directoryName ?? throw new NullReferenceException(directoryName));
                }

                stream = File.Create(FilePath);
                // Serialize the object
                var x = new XmlSerializer(objectToBeSerialized.GetType());
                x.Serialize(stream, objectToBeSerialized);
                successful = true;
            }
            catch (Exception ex)
            {
                ADOX.StrInfo = FilePath;
                ADOX.TraceException(ex);
                throw;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
                try
                {
                    if (successful)
                    {
                        if (renamed)
                            File.Delete(FilePath + ".bak");
                    }
                    else
                    {
                        if (File.Exists(FilePath))
                        {
                            File.Delete(FilePath);
                            if (renamed)
                                File.Move(FilePath + ".bak", FilePath);
                        }
                    }
                }
                catch (Exception ex)
                {
                    ADOX.StrInfo = FilePath;
                    ADOX.TraceException(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Deserializes an Xml file into a object of your specified Type.
        /// </summary>
        /// <typeparam name="T">Kind of object you expect to receive from serialized file.</typeparam>
        /// <param name="FilePath">File to use file to load.</param>
        /// <returns>A instance of selected Type.</returns>
        public static T DeserializeObj<T>(string FilePath)
        {
            if (!Path.IsPathRooted(FilePath))
                FilePath = Path.Combine(XmlSerialization.ToolShopDir, FilePath);
            T returnObject = default;
            if (!File.Exists(FilePath))
                return returnObject;

            System.IO.Stream _MyFileStream = null;
            XmlReader _SerilizaXMLReader = null;

            try
            {
                _MyFileStream = new FileStream(FilePath, System.IO.FileMode.Open);
                var ser = new XmlSerializer(typeof(T));

                var settings = new XmlReaderSettings
                {
                    CheckCharacters = false
                };

                _SerilizaXMLReader = XmlReader.Create(_MyFileStream, settings);
                try
                {
                    returnObject = (T)ser.Deserialize(_SerilizaXMLReader);
                }
                catch (Exception ex)
                {
                    ADOX.StrInfo = FilePath;
                    ADOX.TraceException(ex);
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                ADOX.StrInfo = FilePath;
                ADOX.TraceException(ex);
                throw;
            }
            finally
            {
                if (_SerilizaXMLReader != null)
                {
                    _SerilizaXMLReader.Close();
                    _SerilizaXMLReader.Dispose();
                }
                if (_MyFileStream != null)
                {
                    _MyFileStream.Close();
                    _MyFileStream.Dispose();
                }
            }
            return returnObject;
        }

        /// <summary>
        /// Serializes an object to a string.
        /// </summary>
        /// <param name="objectToBeSerialized"><see cref="object"/></param>
        /// <returns>The serialized string, or an empty string if serialization failed</returns>
        public static string SerializeObj(object objectToBeSerialized)
        {
            if (objectToBeSerialized == null)
            {
                return string.Empty;
            }
            try
            {
                using (var stream = new MemoryStream())
                {
                    // Serialize the object
                    var x = new XmlSerializer(objectToBeSerialized.GetType());
                    var ns = new XmlSerializerNamespaces();
                    ns.Add("", "");
                    x.Serialize(stream, objectToBeSerialized, ns);
                    using (var streamReader = new StreamReader(stream))
                    {
                        stream.Position = 0;
                        return streamReader.ReadToEnd();
                    }
                }
            }
            catch (Exception ex)
            {
                ADOX.TraceException(ex);
            }
            return string.Empty;
        }

        /// <summary>
        ///     Deserializes an Xml string into a object of your specified Type.
        /// </summary>
        /// <typeparam name="T">Kind of object you expect to receive from serialized file.</typeparam>
        /// <param name="XmlString">Xml string.</param>
        /// <returns>A instance of selected Type.</returns>
        public static T DeserializeString<T>(string XmlString)
        {
            if (XmlString == null || XmlString == string.Empty)
                return default;
            using (var msOut = new MemoryStream(Encoding.UTF8.GetBytes(XmlString)))
            {
                var ser = new XmlSerializer(typeof(T));
                return (T)ser.Deserialize(msOut);
            }
        }


    }
}
