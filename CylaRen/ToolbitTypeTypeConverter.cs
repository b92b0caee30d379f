using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace CylaRen
{
    /// <summary>
    /// Shows a ToolbitType by its description ("Router V Cutter") in property grids and lists, and
    /// reads a description or member name back.
    /// </summary>
    public class ToolbitTypeTypeConverter : EnumConverter
    {
        public ToolbitTypeTypeConverter(Type type)
            : base(type)
        {
        }

        /// <summary>
        /// The member's [Description], or its name when it has none.
        /// </summary>
        public static string GetEnumDescription(Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            if (field == null)
                return value.ToString();
            DescriptionAttribute description = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return description == null ? value.ToString() : description.Description;
        }

        /// <summary>
        /// The member of enumType whose description or name is text; the enum's zero value when
        /// none is.
        /// </summary>
        public static object GetEnumValue(Type enumType, string text)
        {
            foreach (FieldInfo field in enumType.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                DescriptionAttribute description = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
                if ((description != null && description.Description == text) || field.Name == text)
                    return field.GetValue(null);
            }
            return Enum.ToObject(enumType, 0);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is Enum)
                return GetEnumDescription((Enum)value);
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
                return GetEnumValue(EnumType, (string)value);
            return base.ConvertFrom(context, culture, value);
        }
    }
}
