using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;
using CylaRen.Tools;

namespace CylaRen
{
    /// <summary>
    /// The machine front end's helpers: XML settings files (with backups and fall-back copies),
    /// object copies for the settings editor, text helpers for the pendant and the axis and tool
    /// type names of older machine files.
    /// </summary>
    public static class Functions
    {
        #region XML files

        public static bool SerializeObjXml(object obj, string path)
        {
            return SerializeObjXml(obj, path, false);
        }

        /// <summary>
        /// Writes obj as XML to path. With createFolder the file's folder is made first. Returns
        /// false when the file could not be written.
        /// </summary>
        public static bool SerializeObjXml(object obj, string path, bool createFolder)
        {
            if (obj == null)
                return false;
            path = LocalPath(path);
            try
            {
                string folder = Path.GetDirectoryName(path);
                if (createFolder && folder != string.Empty && !Directory.Exists(folder))
                    Directory.CreateDirectory(folder);
                XmlSerializer serializer = new XmlSerializer(obj.GetType());
                using (StreamWriter writer = new StreamWriter(path, false))
                    serializer.Serialize(writer, obj);
                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("SerializeObjXml " + path + ": " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Reads a T from the XML file at path; default(T) when the file is missing or unreadable.
        /// </summary>
        public static T DeserializeObjXml<T>(string path)
        {
            path = LocalPath(path);
            if (!File.Exists(path))
                return default(T);
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                using (StreamReader reader = new StreamReader(path))
                    return (T)serializer.Deserialize(reader);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("DeserializeObjXml " + path + ": " + ex.Message);
                return default(T);
            }
        }

        /// <summary>
        /// Reads the first of the paths that holds a readable T, so a damaged file falls back to
        /// its copies. The texts name the data for the trace when none of the copies can be read;
        /// default(T) is returned then.
        /// </summary>
        public static T FailSafeDeserializing<T>(string[] paths, params string[] texts)
        {
            foreach (string path in paths)
            {
                T value = DeserializeObjXml<T>(path);
                if (value != null)
                    return value;
            }
            if (paths.Any(p => File.Exists(LocalPath(p))))
                Trace.WriteLine("FailSafeDeserializing: " + string.Join(", ", texts));
            return default(T);
        }

        /// <summary>
        /// The settings files are named with Windows separators; elsewhere they stand for the
        /// system's own.
        /// </summary>
        private static string LocalPath(string path)
        {
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }

        /// <summary>
        /// The name of a time-stamped backup beside the file: "Toolheads.xml" gives
        /// "Toolheads-2026-12-13 10.55.00.bak".
        /// </summary>
        public static string CreateBackupFileName(string path)
        {
            string stamp = DateTime.Now.ToString("yyyy-MM-dd HH.mm.ss");
            string folder = Path.GetDirectoryName(path);
            string name = Path.GetFileNameWithoutExtension(path) + "-" + stamp + ".bak";
            return string.IsNullOrEmpty(folder) ? name : Path.Combine(folder, name);
        }

        #endregion

        #region Text

        public static string Base64Encode(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        /// <summary>
        /// Text that is not valid Base64 decodes to an empty string.
        /// </summary>
        public static string Base64Decode(string text)
        {
            try
            {
                return Encoding.UTF8.GetString(Convert.FromBase64String(text));
            }
            catch (FormatException)
            {
                return string.Empty;
            }
        }

        public static string BoolToYes(bool value)
        {
            return value ? "Yes" : "No";
        }

        /// <summary>
        /// The first length characters of text.
        /// </summary>
        public static string CropString(string text, int length)
        {
            if (text == null)
                return string.Empty;
            return text.Length > length ? text.Substring(0, length) : text;
        }

        /// <summary>
        /// text filled with spaces on the right to width characters.
        /// </summary>
        public static string padWithSpaces(string text, int width)
        {
            return (text ?? string.Empty).PadRight(width);
        }

        public static bool IsNullOrEmpty(pstring text)
        {
            return ReferenceEquals(text, null) || string.IsNullOrEmpty(text.Value);
        }

        #endregion

        #region Copies for the settings editor

        /// <summary>
        /// A new object with the same settings, through an XML round trip; null when the type
        /// cannot be written as XML.
        /// </summary>
        public static object DeepCopy(object source)
        {
            if (source == null)
                return null;
            try
            {
                XmlSerializer serializer = new XmlSerializer(source.GetType());
                using (MemoryStream stream = new MemoryStream())
                {
                    serializer.Serialize(stream, source);
                    stream.Position = 0;
                    return serializer.Deserialize(stream);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Copies each public read/write property of source onto the property of the same name of
        /// target, except those marked [DontCopy(true)]. Nested settings objects are copied into
        /// the target's own object, so target keeps its instances.
        /// </summary>
        public static void RecursiveCopy(object target, object source)
        {
            if (target == null || source == null)
                return;
            foreach (PropertyInfo sp in source.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (!sp.CanRead || sp.GetIndexParameters().Length > 0)
                    continue;
                DontCopyAttribute dont = (DontCopyAttribute)Attribute.GetCustomAttribute(sp, typeof(DontCopyAttribute));
                if (dont != null && dont.DontCopy)
                    continue;
                PropertyInfo tp = target.GetType().GetProperty(sp.Name, BindingFlags.Instance | BindingFlags.Public);
                if (tp == null || !tp.CanWrite || tp.GetIndexParameters().Length > 0 || !tp.PropertyType.IsAssignableFrom(sp.PropertyType))
                    continue;
                object value = sp.GetValue(source, null);
                object current = tp.CanRead ? tp.GetValue(target, null) : null;
                if (value != null && current != null && !(value is string) && !value.GetType().IsValueType
                    && !(value is IEnumerable) && current.GetType() == value.GetType())
                    RecursiveCopy(current, value);
                else
                    tp.SetValue(target, value, null);
            }
        }

        /// <summary>
        /// The key under which dictionary holds value; null when it is not there.
        /// </summary>
        public static object GetDictionaryKey(IDictionary dictionary, object value)
        {
            foreach (DictionaryEntry entry in dictionary)
                if (Equals(entry.Value, value))
                    return entry.Key;
            return null;
        }

        /// <summary>
        /// Orders the list by Number, in place, and returns it.
        /// </summary>
        public static IList ReorderINumberList(IList list)
        {
            List<INumber> sorted = list.Cast<INumber>().OrderBy(a => a.Number).ToList();
            list.Clear();
            foreach (INumber item in sorted)
                list.Add(item);
            return list;
        }

        /// <summary>
        /// Files each entry again under its own Number, in place, and returns the dictionary.
        /// </summary>
        public static IDictionary RebuildKeysForINumberDictionary(IDictionary dictionary)
        {
            List<INumber> items = dictionary.Values.Cast<INumber>().OrderBy(a => a.Number).ToList();
            dictionary.Clear();
            foreach (INumber item in items)
                dictionary[item.Number] = item;
            return dictionary;
        }

        #endregion

        #region Machine

        /// <summary>
        /// The direction of (x, y) in radians, counter-clockwise from +X, in [0, 2π).
        /// </summary>
        public static double GETANGLE(double x, double y)
        {
            double angle = Math.Atan2(y, x);
            return angle < 0 ? angle + 2 * Math.PI : angle;
        }

        /// <summary>
        /// The axis word of a controller line: " X" for X, nothing for None.
        /// </summary>
        public static string AxisToString(AxisType axis)
        {
            return axis == AxisType.None ? string.Empty : " " + axis.ToString();
        }

        /// <summary>
        /// The axis a name stands for ("x", " Y ", "Z"); None for any other text.
        /// </summary>
        public static AxisType StringToAxis(string text)
        {
            AxisType axis;
            if (text != null && Enum.TryParse(text.Trim(), true, out axis) && Enum.IsDefined(typeof(AxisType), axis))
                return axis;
            return AxisType.None;
        }

        /// <summary>
        /// The tool type an older machine file names: the type's own name ("RouterVTool"), its
        /// description ("Router V Cutter") or the name without its "Tool"/"Torch" ending ("drill",
        /// "plasma"), ignoring case; None when nothing matches.
        /// </summary>
        public static ToolbitType ToolTypeToEnum(string name)
        {
            if (string.IsNullOrEmpty(name))
                return ToolbitType.None;
            string key = name.Replace(" ", string.Empty).ToLowerInvariant();
            foreach (ToolbitType type in Enum.GetValues(typeof(ToolbitType)))
            {
                string typeName = type.ToString().ToLowerInvariant();
                string description = ToolbitTypeTypeConverter.GetEnumDescription(type).Replace(" ", string.Empty).ToLowerInvariant();
                if (key == typeName || key == description)
                    return type;
            }
            foreach (ToolbitType type in Enum.GetValues(typeof(ToolbitType)))
            {
                string typeName = type.ToString().ToLowerInvariant();
                if (typeName.EndsWith("tool"))
                    typeName = typeName.Substring(0, typeName.Length - 4);
                else if (typeName.EndsWith("torch"))
                    typeName = typeName.Substring(0, typeName.Length - 5);
                if (type != ToolbitType.None && key == typeName)
                    return type;
            }
            return ToolbitType.None;
        }

        #endregion
    }
}
