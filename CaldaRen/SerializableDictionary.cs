/*
 * Adds two persistence routes to a Dictionary. One is ISerializable storage as a count plus
 * numbered key/value pairs. The other is XML through IXmlSerializable, which writes each entry as
 * an Item element holding Key and Value elements. The key and value XML serializers are created
 * lazily and cached per instance. Both routes rebuild the dictionary by Add, so input with
 * duplicate keys throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace CaldaRen
{
    [Serializable]
    public class SerializableDictionary<TKey, TVal> : Dictionary<TKey, TVal>, IXmlSerializable, ISerializable
    {
        public SerializableDictionary()
        {
        }

        public SerializableDictionary(IDictionary<TKey, TVal> dictionary) : base(dictionary)
        {
        }

        #region ISerializable Members
        /// <summary>
        /// Restores what GetObjectData stores: "ItemCount", then entries named "Item0", "Item1" and
        /// so on. The base dictionary is built with its parameterless constructor, so it uses the
        /// default key comparer.
        /// </summary>
        protected SerializableDictionary(SerializationInfo info, StreamingContext context)
        {
            int itemCount = info.GetInt32("ItemCount");
            for (int i = 0; i < itemCount; i++)
            {
                KeyValuePair<TKey, TVal> kvp =
                    (KeyValuePair<TKey, TVal>)info.GetValue(string.Format(CultureInfo.InvariantCulture, "Item{0}", i), typeof(KeyValuePair<TKey, TVal>));
                this.Add(kvp.Key, kvp.Value);
            }
        }
		    
        private XmlSerializer keySerializer;
        private XmlSerializer valueSerializer;

        protected XmlSerializer ValueSerializer
        {
            
            get
            {
                if (valueSerializer == null)
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(TVal));
                    valueSerializer = xmlSerializer;
                }
                return valueSerializer;
            }
            
        }

        private XmlSerializer GetKeySerializer()
        {
            
            XmlSerializer xmlSerializer;

            if ((xmlSerializer = this.keySerializer) == null)
            {
                XmlSerializer xmlSerializer2 = new XmlSerializer(typeof(TKey));
                xmlSerializer = xmlSerializer2;
                this.keySerializer = xmlSerializer2;
            }
            return xmlSerializer;
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ItemCount", this.Count);
            int itemIndex = 0;

            foreach (KeyValuePair<TKey, TVal> item in this)
            {
                // Invariant culture keeps the entry names in plain digits, so they match the names
                // the deserializing constructor builds.
                info.AddValue(String.Format(CultureInfo.InvariantCulture, "Item{0}", itemIndex), item, typeof(KeyValuePair<TKey, TVal>));
                itemIndex++;
            }
        }

        #endregion

        #region IXmlSerializable Members

        /// <summary>
        /// Only the entries are written, and the enclosing element is written by the caller.
        /// Example: one entry gives an Item containing a Key with the serialized key and a Value
        /// with the serialized value.
        /// </summary>
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            foreach (KeyValuePair<TKey, TVal> item in this)
            {
                writer.WriteStartElement("Item");

                writer.WriteStartElement("Key");
                GetKeySerializer().Serialize(writer, item.Key);
                writer.WriteEndElement();

                writer.WriteStartElement("Value");
                ValueSerializer.Serialize(writer, item.Value);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            // An empty element, such as a self-closing one, holds no entries, so nothing is added.
            if (reader.IsEmptyElement)
            {
                return;
            }

            // When the reader is on the wrapping element, Read moves inside it; if it cannot read
            // from there, the input is treated as malformed.
            if (reader.NodeType != XmlNodeType.Element || reader.Read())
            {
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.ReadStartElement("Item");

                    reader.ReadStartElement("Key");
                    TKey key = (TKey)GetKeySerializer().Deserialize(reader);
                    reader.ReadEndElement();

                    reader.ReadStartElement("Value");
                    TVal value = (TVal)ValueSerializer.Deserialize(reader);
                    reader.ReadEndElement();

                    reader.ReadEndElement();
                    this.Add(key, value);
                    // MoveToContent skips whitespace and comments so the loop test sees the next
                    // Item or the closing element.
                    reader.MoveToContent();
                }
                // Consumes the wrapping end element so the reader is left just after this
                // dictionary.
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    reader.ReadEndElement();
                }
                else
                {
                    throw new XmlException("Unknown Node Type " + reader.NodeType);
                }
            }
            else
            {
                throw new XmlException("XmlSerializable Failure.");
            }
        }

        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        #endregion
    }
}
