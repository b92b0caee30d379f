/*
 * Lets a Dictionary be saved and restored in two ways: runtime serialization writes an ItemCount
 * followed by one KeyValuePair per entry, and XML serialization writes each entry as an Item
 * element holding Key and Value children. The protected constructor and ReadXml rebuild entries
 * with Add, so they only accept the layout that GetObjectData and WriteXml produce. Key and value
 * XmlSerializers are created on first use and cached in fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace CaldaRen
{
    /// <summary>
    /// Represents a serializable dictionary but instead
    /// of class derived from IDictionary.
    /// </summary>
    [Serializable]
    public class SerializableDictionary<TKey, TVal>
                        : Dictionary<TKey, TVal>, IXmlSerializable, ISerializable
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public SerializableDictionary()
        {
        }

        /// <summary>
        /// Costructor to support ISerializable interface
        /// </summary>
        protected SerializableDictionary(SerializationInfo info, StreamingContext context)
        {
            // Entries are looked up by generated names; with ItemCount 2 the loop reads "Item0"
            // and then "Item1". The invariant culture keeps these names identical on every
            // machine.
            int itemCount = info.GetInt32("ItemCount");
            for (int i = 0; i < itemCount; i++)
            {
                KeyValuePair<TKey, TVal> kvp = (KeyValuePair<TKey, TVal>)info.GetValue(
                        string.Format(CultureInfo.InvariantCulture, "Item{0}", i),
                        typeof(KeyValuePair<TKey, TVal>));
                // Dictionary.Add throws if a key appears twice in the stream.
                Add(kvp.Key, kvp.Value);
            }
        }
        /// <summary>
        /// XmlSerilizer for the values (keys are loaded and saved one by one with built-in serializer)
        /// </summary>
        protected XmlSerializer ValueSerializer
        {
            get
            {
                // Created only once per instance and reused for every value after that.
                if (valueSerializer == null)
                    valueSerializer = new XmlSerializer(typeof(TVal));

                return valueSerializer;
            }
        }

        private XmlSerializer GetKeySerializer()
        {
            if (keySerializer == null)
                keySerializer = new XmlSerializer(typeof(TKey));

            return keySerializer;
        }


        /// <summary>
        /// The count is written first so that the deserializing constructor knows how many ItemN
        /// names to read. itemIdx supplies the index that foreach does not give.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ItemCount", Count);
            int itemIdx = 0;
            foreach (KeyValuePair<TKey, TVal> kvp in this)
            {
                info.AddValue(string.Format(CultureInfo.InvariantCulture, "Item{0}", itemIdx), kvp,
                        typeof(KeyValuePair<TKey, TVal>));
                itemIdx++;
            }
        }
        /// <summary>
        /// Only the inner Item elements are written here; the enclosing element is written by the
        /// caller.
        /// </summary>
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            foreach (KeyValuePair<TKey, TVal> kvp in this)
            {
                writer.WriteStartElement("Item");

                writer.WriteStartElement("Key");
                GetKeySerializer().Serialize(writer, kvp.Key);
                writer.WriteEndElement();

                writer.WriteStartElement("Value");
                ValueSerializer.Serialize(writer, kvp.Value);
                writer.WriteEndElement();
                writer.WriteEndElement();

            }
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            // An empty container such as a self-closing element has no items and no end tag, so
            // there is nothing to read.
            if (reader.IsEmptyElement)
            {
                return;
            }

            // Move past container
            if (reader.NodeType == XmlNodeType.Element && !reader.Read())
            {
                throw new XmlException("Error in Deserialization of Dictionary");
            }

            // Stops at the container's end tag. MoveToContent at the bottom of the loop skips
            // whitespace, so this check sees either the next Item or that end tag.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement("Item");

                reader.ReadStartElement("Key");
                TKey k = (TKey)GetKeySerializer().Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadStartElement("Value");
                TVal v = (TVal)ValueSerializer.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadEndElement();

                this.Add(k, v);

                reader.MoveToContent();
            }

            // read closing tag
            if (reader.NodeType != XmlNodeType.EndElement)
            {
                throw new XmlException("Error in Deserialization of Dictionary");
            }
            else
            {
                // Consumes the container's closing tag so the reader is left just past the
                // dictionary.
                reader.ReadEndElement();
            }
        }

        XmlSchema IXmlSerializable.GetSchema()
        {
            return (null);
        }

        private XmlSerializer keySerializer;
        private XmlSerializer valueSerializer;
    }
}
