using System;
using System.ComponentModel;

namespace CaldaRen
{
    public class DepthPerPassPropertyDescriptor : NestedFieldPropertyDescriptor
    {
        /// <summary>
        /// A property grid shows this setting with its members as expandable child rows.
        /// </summary>
        public override TypeConverter Converter
        {
            get
            {
                return new ExpandableObjectConverter();
            }
        }
    }
}
