/*
 * Base record for one pendant menu entry, kept as public string fields that XmlSerializer writes
 * and reads; each key has a Down and an Up string, beside Identity and two LCD texts.
 */
using System;
using System.Xml.Serialization;

namespace CylaRen
{
    /// <summary>
    /// XmlInclude lets the serializer write and read PendantCategory and PendantItem objects held
    /// in lists typed as PendantMenuItem.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(PendantCategory))]
    [XmlInclude(typeof(PendantItem))]
    public class PendantMenuItem
    {
        /// <summary>
        /// Left out of XML because child and parent would refer to each other;
        /// PendantCategory.reloadParents restores it after reading.
        /// </summary>
        [XmlIgnore]
        public PendantMenuItem Parent = null;


        public string Identity = string.Empty;
        /// <summary>
        /// Only OkDown, CancelDown, YPosDown and YNegDown start with non-empty defaults; every
        /// other key string starts empty.
        /// </summary>
        public string OkDown = "\nMP\n8\n12\n9\n6\n9\n5\n3\n128\n0\n2\n0\n1\n0\n0\n66\nG0\n";
        public string OkUp = string.Empty;
        public string CancelDown = "\nMP\n8\n12\n9\n6\n0\n5\n3\n128\n1\n0\n0\n4\n0\n0\n10\nG0\n";
        public string CancelUp = string.Empty;
        public string StopDown = string.Empty;
        public string StopUp = string.Empty;
        public string GoDown = string.Empty;
        public string GoUp = string.Empty;
        public string XPosDown = string.Empty; 
        public string XPosUp = string.Empty;
        public string XNegDown = string.Empty;
        public string XNegUp = string.Empty;
        public string YPosDown = "\nMP\n8\n12\n9\n6\n011\n5\n3\n128\n10\n1\n64\n255\n64\n0\n19\nG0\n";
        public string YPosUp = string.Empty;
        public string YNegDown = "\nMP\n8\n12\n9\n6\n99\n5\n3\n128\n80\n1\n192\n255\n192\n255\n90\nG0\n";
        public string YNegUp = string.Empty;
        public string ZPosDown = string.Empty;
        public string ZPosUp = string.Empty;
        public string ZNegDown = string.Empty;
        public string ZNegUp = string.Empty;
        public string Shortcut1Down = string.Empty;
        public string Shortcut1Up = string.Empty;
        public string Shortcut2Down = string.Empty;
        public string Shortcut2Up = string.Empty;
        public string Shortcut3Down = string.Empty;
        public string Shortcut3Up = string.Empty;
        public string LCD7 = string.Empty;
        public string LCD8 = string.Empty;
    }
}
