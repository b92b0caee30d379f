/*
 * Writes objects to files or Base64 strings with BinaryFormatter and reads them back. The file
 * methods resolve relative paths against XmlSerialization.ToolShopDir. Before writing a file, any
 * existing copy is moved to a ".bak" file. That backup is deleted after a successful write, or
 * moved back if the write fails. The string pair mirrors each other: SerializeObj(object) yields
 * Base64 text, DeserializeString decodes it, and an empty string stands for a null object on both
 * sides.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using ArtMessageBox;

namespace CaldaRen
{
    public static class BinarySerialization
    {
        #region Обьявление констант
        #endregion
        #region Обьявление переменных
        #endregion
        #region Обьявление функций
        public static bool SerializeObj(Object Object2Serialize, string FilePath)
        {
            // A relative name such as "a.bin" becomes Path.Combine(ToolShopDir, "a.bin"); rooted
            // paths are used unchanged.
            if (!Path.IsPathRooted(FilePath)) FilePath = Path.Combine(XmlSerialization.ToolShopDir, FilePath);

            // . нужно сделать копию файла, на случай сбоя
            bool FileWasExist = false;
            bool SerialSucc = false;

            try
            {
                // Any older backup is removed first so that File.Move below does not fail on an
                // existing target.
                if (File.Exists(FilePath + ".bak")) File.Delete(FilePath + ".bak");
                if (File.Exists(FilePath))
                {
                    FileWasExist = true;
                    // Clearing a read-only attribute here keeps the later File.Delete of the
                    // backup from failing.
                    File.SetAttributes(FilePath, FileAttributes.Normal);
                    File.Move(FilePath, FilePath + ".bak");
                }
            }
            catch
            {
                // If the backup step failed while the original is still present, writing is
                // abandoned so the file is never overwritten without a copy.
                if (File.Exists(FilePath)) return false;
            }

            Stream stream = null;
            try
            {
                //Создаём поток для записи данных в файл

                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                stream = File.Create(FilePath);

                //Создани объект BinaryFormatter предназначенный для бинарной сериализации
                BinaryFormatter binaryFormatter = new BinaryFormatter();

                //Сериализация
                binaryFormatter.Serialize(stream, Object2Serialize);

                SerialSucc = true;
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
                // Only SerializationException becomes false; any other exception goes to the
                // caller. In both cases the finally block runs with SerialSucc still false and
                // restores the backup.
                return false;
            }
            finally
            {
                // The stream must be closed before the file is deleted or moved, because an open
                // handle would block those operations.
                if (stream != null) stream.Close();

                try
                {
                    //проверка на результат записи
                    if (SerialSucc)
                    {
                        if (FileWasExist) File.Delete(FilePath + ".bak");
                    }
                    else
                    {
                        // On failure the partly written file is removed, and the original takes
                        // its place again from the ".bak" copy.
                        File.Delete(FilePath);
                        if (FileWasExist) File.Move(FilePath + ".bak", FilePath);
                    }
                }
                catch { }
            }

            return true;
        }
        public static T DeserializeObj<T>(string FilePath)
        {
            if (!Path.IsPathRooted(FilePath)) FilePath = Path.Combine(XmlSerialization.ToolShopDir, FilePath);
            T ObjectForSerialize = default(T);

            // A missing file gives default(T), which is null for reference types, rather than an
            // exception.
            if (!(File.Exists(FilePath))) return ObjectForSerialize;

            Stream stream = null;
            XmlReader reader = null;
            try
            {
                //вызываем конструктор для чтения из файла
                stream = new FileStream(FilePath, FileMode.Open);

                //Вызываем конструктор
                BinaryFormatter binaryFormatter = new BinaryFormatter();

                // Десериализация
                try
                {
                    // The cast throws if the stored object is not a T. Every failure is shown in a
                    // message box and then rethrown, so the caller still sees it.
                    ObjectForSerialize = (T)binaryFormatter.Deserialize(stream);
                }
                catch (Exception e)
                {
                    MessageBoxEx.Show(e.Message);
                    throw;
                }
                stream.Close();
                if (reader != null) reader.Close();
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // This closes the stream on both the success and the error path; closing it a
                // second time after the earlier Close is harmless for a Stream.
                if (stream != null)
                {
                    stream.Close();
                    stream.Dispose();
                }
                if (reader != null) reader.Close();
            }

            return ObjectForSerialize;
        }

        public static string SerializeObj(Object Object2Serialize)
        {
            // Null gives an empty string, and DeserializeString turns an empty string back into
            // default(T).
            if (Object2Serialize == null) return string.Empty;
            try
            {
                using (MemoryStream memoryStream = new MemoryStream())
                {


                    BinaryFormatter xs = new BinaryFormatter();
                    xs.Serialize(memoryStream, Object2Serialize);
                    using (StreamReader reader = new StreamReader(memoryStream))
                    {
                        memoryStream.Position = 0;
                        // ToArray copies the whole buffer whatever Position is, and Base64 lets
                        // the bytes travel as text.
                        return Convert.ToBase64String(memoryStream.ToArray());
                    }
                }
            }
            catch { }
            // Any serialization failure also gives an empty string, so failure and null input look
            // the same to the caller.
            return string.Empty;
        }

        public static T DeserializeString<T>(string XmlString)
        {
            // There is no catch here, so invalid Base64 (FormatException) or a failed cast reaches
            // the caller.
            if (XmlString == null || XmlString == string.Empty) return default(T);

            using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(XmlString)))
            {
                BinaryFormatter xs = new BinaryFormatter();
                return (T)xs.Deserialize(stream);
            }
        }

        #endregion
        #region Обьявление Классов
        #endregion
    }
}
