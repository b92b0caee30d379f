/*
 * Displays numbers as text with exactly three decimal places and leaves every other conversion,
 * parsing included, to the double converter fetched from TypeDescriptor in each call.
 */
namespace CaldaRen.CustomTypeConverters
{
  #region using
  using System;
  using System.ComponentModel;
  using System.Collections;
  using System.Globalization;
  #endregion using
  
  /// <summary>
  /// This type converter delegates to the converter for doubles and
  /// displays values as strings with three decimal places.
  /// </summary>
  public class ThreeDigitConverter : TypeConverter
  {
      public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
      {
          // Using the double converter's answers means this converter accepts the same source
          // types as a plain double property, string included.
          return TypeDescriptor.GetConverter(typeof(double)).CanConvertFrom(context, sourceType);
      }
      public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
      {
          return TypeDescriptor.GetConverter(typeof(double)).CanConvertTo(context, destinationType);
      }
      public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
      {
          // Parsing is not rounded: "1.23456" comes back as the double 1.23456, so the value keeps
          // full precision and only the displayed text is shortened.
          return ((TypeConverter)TypeDescriptor.GetConverter(typeof(double))).ConvertFrom(context, culture, value);
      }
      public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
      {
          // The custom format rounds rather than truncates, so 1.23456 shows as "1.235" and 2.5 as
          // "2.500"; string.Format takes the decimal separator from the current culture rather
          // than the culture argument, and a null value yields an empty string.
          if (destinationType == typeof(string))
              return string.Format("{0:0.000}", value);
          // Destinations other than string go to the double converter with the culture argument
          // unchanged.
          return ((TypeConverter)TypeDescriptor.GetConverter(typeof(double))).ConvertTo(context, culture, value, destinationType);
      }
      public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
      {
          return TypeDescriptor.GetConverter(typeof(double)).CreateInstance(context, propertyValues);
      }
      public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
      {
          return TypeDescriptor.GetConverter(typeof(double)).GetCreateInstanceSupported(context);
      }
      public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
      {
          return TypeDescriptor.GetConverter(typeof(double)).GetProperties(context, value, attributes);
      }
      public override bool GetPropertiesSupported(ITypeDescriptorContext context)
      {
          return TypeDescriptor.GetConverter(typeof(double)).GetPropertiesSupported(context);
      }
      public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
      {
          return TypeDescriptor.GetConverter(typeof(double)).GetStandardValues(context);
      }
      public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
      {
          return TypeDescriptor.GetConverter(typeof(double)).GetStandardValuesExclusive(context);
      }
      public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
      {
          return TypeDescriptor.GetConverter(typeof(double)).GetStandardValuesSupported(context);
      }
      public override bool IsValid(ITypeDescriptorContext context, object value)
      {
          return TypeDescriptor.GetConverter(typeof(double)).IsValid(context, value);
      }
  }
}
