/*
 * Property descriptor that keeps everything from its NestedFieldPropertyDescriptor base but
 * reports an ExpandableObjectConverter, so a property grid can expand the value into its own
 * properties.
 */
using System;
using System.ComponentModel;

namespace CaldaRen
{
    public class DepthPerPassPropertyDescriptor : NestedFieldPropertyDescriptor
    {
        public DepthPerPassPropertyDescriptor(Type outerType, object innerValue, PropertyDescriptor innerPropertyDescriptor)
            : base(outerType, innerValue, innerPropertyDescriptor)
        {
        }

        public override TypeConverter Converter
        {
            get
            {
                // A new converter instance is created on every read.
                return new ExpandableObjectConverter();
            }
        }
    }
}
