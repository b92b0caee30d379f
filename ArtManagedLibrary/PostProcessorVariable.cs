/*
 * Named string value for the post-processor, written by XmlSerializer as Name and Value XML
 * attributes.
 */
using System;

namespace ArtManagedLibrary
{
    [Serializable]
    public class PostProcessorVariable
    {
        [System.Xml.Serialization.XmlAttribute]
        public string Name { get { return n; } set { n = value;  } }
        [System.Xml.Serialization.XmlAttribute]
        public string Value { get { return v; } set { v = value; } }

        string n;
        string v;
    }
}
