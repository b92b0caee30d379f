/*
 * Block delimiter choice, serialized by XmlSerializer as the digits "0" to "3" rather than member
 * names.
 */
using System;
using System.Xml.Serialization;

namespace ArtManagedLibrary
{
    [Serializable]
    public enum BlockDelimiterEnum
    {
        [XmlEnum("0")]
            None,
        [XmlEnum("1")]
            Space,
        [XmlEnum("2")]
            Tabs,
        [XmlEnum("3")]
            UserDef
    }
}
