using System;
using System.Text;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using System.Xml.Serialization;

namespace CaldaRen
{
    /// <summary>
    /// BinarySerialization femain class.
    /// </summary>
    public static class BinarySerialization
    {
        /// <summary>
        /// Serializes an object.
        /// </summary>
        /// <param name="Object2Serialize"><see cref="object"/></param>
        /// <param name="FilePath"><see cref="string"/></param>
        /// <returns>True if serialized succesfuly</returns>
        public static bool SerializeObj(object Object2Serialize, string FilePath)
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
                    File.SetAttributes(FilePath, FileAttributes.Normal);
                    File.Move(FilePath, FilePath + ".bak");
                }
            }
            catch
            {
                if (File.Exists(FilePath))
                    return false;
            }
            Stream stream = null;
            try
            {
                var directoryName = Path.GetDirectoryName(FilePath);
                Directory.CreateDirectory(directoryName);

                stream = File.Create(FilePath);
                var serializer = new BinaryFormatter();
                serializer.Serialize(stream, Object2Serialize);
                successful = true;
            }
            catch (SerializationException)
            {
                return false;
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
                        File.Delete(FilePath);
                        if (renamed)
                            File.Move(FilePath + ".bak", FilePath);
                    }
                }
                catch
                { }
            }
            return true;
        }

        /// <summary>
        /// Deserializes a binary file into a object of your specified Type.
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
                var ser = new BinaryFormatter();

                try
                {
                    returnObject = (T)ser.Deserialize(_MyFileStream);
                }
                catch (Exception)
                {
                    throw;
                }

                _MyFileStream.Close();
                if (_SerilizaXMLReader != null)
                    _SerilizaXMLReader.Close();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                if (_MyFileStream != null)
                {
                    _MyFileStream.Close();
                    _MyFileStream.Dispose();
                }
                if (_SerilizaXMLReader != null)
                    _SerilizaXMLReader.Close();
            }
            return returnObject;
        }

        /// <summary>
        /// Serializes an object to a string.
        /// </summary>
        /// <param name="Object2Serialize"><see cref="object"/></param>
        /// <returns>The serialized string, or an empty string if serialization failed</returns>
        public static string SerializeObj(object Object2Serialize)
        {
            if (Object2Serialize == null)
            {
                return string.Empty;
            }
            try
            {
                using (var memoryStream = new MemoryStream())
                {
                    var binaryFormatter = new BinaryFormatter();
                    binaryFormatter.Serialize(memoryStream, Object2Serialize);
                    return Convert.ToBase64String(memoryStream.ToArray());
                }
            }
            catch
            {
            }
            return string.Empty;
        }

        /// <summary>
        ///     Deserializes a string into a object of your specified Type.
        /// </summary>
        /// <typeparam name="T">Kind of object you expect to receive from serialized file.</typeparam>
        /// <param name="XmlString">Serialized string.</param>
        /// <returns>A instance of selected Type.</returns>
        public static T DeserializeString<T>(string XmlString)
        {
            if (XmlString == null || XmlString == string.Empty)
                return default;
            using (var msOut = new MemoryStream(Convert.FromBase64String(XmlString)))
            {
                var ser = new BinaryFormatter();
                return (T)ser.Deserialize(msOut);
            }
        }
    }
}
