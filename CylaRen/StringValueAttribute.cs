/*
 * Custom attribute that carries one read-only string, set once through its constructor and read
 * back through Value.
 */
using System;
namespace CylaRen
{
    public class StringValueAttribute : Attribute
    {
        private string stringValue;

        public StringValueAttribute(string value)
        {
            stringValue = value;
        }

        public string Value
        {
            get
            {
                return stringValue;
            }
        }
    }
}
