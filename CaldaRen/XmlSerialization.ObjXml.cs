using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using System.Reflection;
using System.Resources;

namespace CaldaRen
{
    /// <summary>
    /// Reads/Writes XmlObject from files
    /// </summary>
    public static partial class XmlSerialization
    {
        /// <summary>
        /// Base Tool Shop Installation Direcotry
        /// </summary>
        public static string ToolShopDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)
            +Path.DirectorySeparatorChar;

        /// <summary>
        /// Serializes the instance of the object to the Xml docuemnt specified
        /// </summary>
        /// <param name="Object2Serialize">Object to serialize</param>
        /// <param name="FilePath">Full Path to save</param>
        public static bool SerializeObjXml(Object Object2Serialize, string FilePath)
        {
            // Serializes with the runtime type, so a derived instance writes its own type. Pass a
            // type to the other overload to write it as a base type.
            return SerializeObjXml(Object2Serialize, FilePath, Object2Serialize.GetType());
        }

        /// <summary>
        /// Serializes the instance of the object to the Xml docuemnt specified
        /// </summary>
        /// <param name="Object2Serialize">Object to serialize</param>
        /// <param name="FilePath">Full Path to save</param>
        public static bool SerializeObjXml(Object Object2Serialize, string FilePath, Type type)
        {
            // if the path isnt rooted, root it at the curr dir
            if (!Path.IsPathRooted(FilePath))
                FilePath = Path.Combine(XmlSerialization.ToolShopDir, FilePath);

            bool bExists = false;
            bool bSuccess = false;

            // Backup step: the stale .bak is deleted, then the current file becomes the .bak.
            // An error while the original is still in place refuses the save; otherwise it goes
            // ahead without a backup.
            try
            {
                // if the file already exsits, back it up
                if (File.Exists(FilePath+".bak"))
                    File.Delete(FilePath+".bak");

                if (File.Exists(FilePath))
                {
                    bExists = true;
                    // Clearing attributes such as read-only lets the .bak be deleted later.
                    File.SetAttributes(FilePath, FileAttributes.Normal);
                    File.Move(FilePath, FilePath + ".bak");
                }
            }
            catch
            {
                if (File.Exists(FilePath)) return false;
            }

            Stream stream = null;

            try
            {
                // try creating the stream to the file we wish to serialize
                new DirectoryInfo(Path.GetDirectoryName(FilePath)).Create();
                stream = File.Create(FilePath);

                // Serialize the object to stream.

                XmlSerializer mySerializer = new XmlSerializer(type);
                mySerializer.Serialize(stream, Object2Serialize);
                bSuccess = true;
            }
            // fail silently if serializing fails because of bad data
            catch (XmlException)
            {
                // The finally block still runs here. With bSuccess false it deletes the partial
                // file and restores the .bak. Exceptions other than XmlException propagate after
                // that same restore.
                return false;
            }
            finally
            {
                if (stream != null)
                    stream.Close();

                // note, doesnt leave a bak file when successfull, indicating that it was
                // already saved once
                try
                {
                    if (bSuccess)
                    {
                        if (bExists)
                            File.Delete(FilePath + ".bak");
                    }
                    else
                    {
                        File.Delete(FilePath);

                        if (bExists)
                            File.Move(FilePath + ".bak", FilePath);
                    }
                }
                catch { }
            }

            // Only reached when serialization finished, because every failure either returns false
            // or throws.
            return true;
        }

        /// <summary>
        /// Deserializes the Xml File into T
        /// </summary>
        /// <typeparam name="T">Type of object in the xml document</typeparam>
        /// <param name="FilePath">Path to the xml document</param>
        /// <returns>instance (T) of the deserialized object we seek</returns>
        public static T DeserializeObjXml<T>(string FilePath)
        {
            // if the path isnt rooted, root it at the curr dir
            if (!Path.IsPathRooted(FilePath))
                FilePath = Path.Combine(XmlSerialization.ToolShopDir, FilePath);

            // Returned as is when no file exists, so reference types come back as null.
            T instance = default(T);

            // yeild to a backup file if one exists
            if (File.Exists(FilePath+".bak"))
                FilePath += ".bak";

            // doesnt exist?
            if (!File.Exists(FilePath))
                return instance;

            // exists, so lets deserialize T
            Stream fs = null;
            XmlReader xmlReader = null;

            try
            {
                fs = new FileStream(FilePath, FileMode.Open);
                // A null XmlResolver keeps external DTDs and entities from being fetched.
                xmlReader = new XmlTextReader(fs) { XmlResolver = null };

                // create the serializer with the default constructor - that way we follow CLSCompliance
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));

                // hmmm, why would we deserialize something we cant deserialize? I cant really
                // think of a case where this would be 'valid', however - if that case where to ever occur
                // we will fail silently, and pass back a null T
                if (xmlSerializer.CanDeserialize(xmlReader))
                {
                    // presume we were given the right type
                    try
                    {
                        // Errors are shown to the user and rethrown. When CanDeserialize fails, a
                        // message is shown and default(T) is returned.
                        instance = (T)xmlSerializer.Deserialize(xmlReader);
                    }
                    catch (System.Exception ex)
                    {
                        ArtMessageBox.MessageBoxEx.Show(ex.Message);
                        throw;
                    }
                }
                else
                    ArtMessageBox.MessageBoxEx.Show("Error loading "+FilePath);

                fs.Close();
                xmlReader.Close();

            }
            catch (System.Exception)
            {
                throw;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
                if (xmlReader != null)
                    xmlReader.Close();
            }

            return instance;
        }

        /// <summary>
        /// Serializes the Object to an Xml Stream
        /// </summary>
        /// <param name="Object2Serialize">Object to serialize</param>
        public static String SerializeObjXml(Object Object2Serialize)
        {
            // Serialize the object
            XmlSerializer x = new XmlSerializer(Object2Serialize.GetType());

            // create the output stream 
            using (StringWriter sw = new StringWriter())
            {
                // StringWriter is UTF-16, so the XML declaration in the result names utf-16.
                x.Serialize(sw, Object2Serialize);
                return sw.ToString();
            }
        }

        /// <summary>
        /// Deserializes the Xml String into T
        /// </summary>
        /// <typeparam name="T">Type of xml string</typeparam>
        /// <param name="XmlString">Xml</param>
        public static T DeserializeXmlString<T>(String XmlString)
        {
            using (var sr = new StringReader(XmlString))
            {
                var xs = new XmlSerializer(typeof(T));
                return (T)xs.Deserialize(sr);
            }
        }

        /// <summary>
        /// Lazy: the file is opened on the first MoveNext and closed when enumeration ends or is
        /// disposed. Only the leading run of lines starting with beginMarker is read, and the first
        /// other line, blank included, stops it.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, string>> GetStartComments(string filename, string beginMarker,string endMarker )
        {
            using (var sr = new System.IO.StreamReader(filename))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    if (line.StartsWith(beginMarker))
                    {
                        
                        // Only the first colon splits key from value, so a value may contain
                        // colons.
                        int colonIndex = line.IndexOf(':');
                        // Example with beginMarker "//", empty endMarker and the line
                        // "//Mode:Fast": colonIndex 6, endIndex 11, key taken from 2 to 6, value
                        // from 7 to 11.
                        int endIndex = String.IsNullOrEmpty(endMarker)? line.Length:line.LastIndexOf(endMarker);
                        // A missing end marker (-1), or one found at or before the end of
                        // beginMarker, pushes the end beyond the line length.
                        if (endIndex <= 0 || endIndex <= beginMarker.Length)
                            endIndex = line.Length + 1;
                        if (colonIndex >= 0)
                        {
                            string key = line.Slice( beginMarker.Length, colonIndex);
                            string value = line.Slice( colonIndex + 1, endIndex);
                            yield return new KeyValuePair<string, string>(key, value);
                        }
                        else
                        {
                            string key = line.Slice( beginMarker.Length, endIndex);
                            yield return new KeyValuePair<string, string>(key, null);
                        }
                        continue;
                    }
                    break;
                }
            }
        }

    }
}
