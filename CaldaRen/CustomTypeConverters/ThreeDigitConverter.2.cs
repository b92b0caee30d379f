/*
 * Shows a double property with exactly three decimals, while otherwise behaving like the standard
 * Double converter. Only ConvertTo with a string destination is done here. Every other member
 * fetches the Double converter through TypeDescriptor.GetConverter on each call and forwards its
 * arguments unchanged. As a result, parsing text back still keeps every digit the user typed.
 */
using System;
using System.Collections;
using System.Globalization;
using System.ComponentModel;

namespace CaldaRen.CustomTypeConverters
{
	/// <summary>
	/// Converter for three digits after the decimal point.
	/// </summary>
	public class ThreeDigitConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return TypeDescriptor.GetConverter(typeof(System.Double)).
				CanConvertFrom(context, sourceType);
		}
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return TypeDescriptor.GetConverter(typeof(System.Double)).
				CanConvertTo(context, destinationType);
		}
		/// <summary>
		/// Parsing is left to the Double converter, so typing "1.23456" stores 1.23456; the
		/// rounding below affects only the displayed text.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return TypeDescriptor.GetConverter(typeof(System.Double)).ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				// The custom format rounds and pads to three places using the current culture's
				// separator, e.g. 2.5 becomes "2.500" and 1.23456 becomes "1.235"; a null value
				// yields an empty string.
				return string.Format("{0:0.000}", value);
			}
			else
			{
				// Non-string targets get the Double converter's normal result, which is not
				// rounded.
				return TypeDescriptor.GetConverter(typeof(System.Double)).
					ConvertTo(context, culture, value, destinationType);
			}
		}
		public override object CreateInstance(ITypeDescriptorContext context,
			IDictionary propertyValues)
		{

			return TypeDescriptor.GetConverter(typeof(System.Double)).
				CreateInstance(context, propertyValues);
		}
		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return TypeDescriptor.GetConverter(typeof(System.Double)).
				GetCreateInstanceSupported(context);
		}
		public override PropertyDescriptorCollection GetProperties(
			ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			return TypeDescriptor.GetConverter(typeof(System.Double)).
				GetProperties(context, value, attributes);
		}
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return TypeDescriptor.GetConverter(typeof(System.Double)).
				GetPropertiesSupported(context);
		}
		/// <summary>
		/// Standard-value behaviour is forwarded too, so the list, exclusivity and support flags
		/// match a plain double property.
		/// </summary>
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return TypeDescriptor.GetConverter(typeof(System.Double)).
				GetStandardValues(context);
		}
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return TypeDescriptor.GetConverter(typeof(System.Double)).
				GetStandardValuesExclusive(context);
		}
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return TypeDescriptor.GetConverter(typeof(System.Double)).
				GetStandardValuesSupported(context);
		}
		public override bool IsValid(ITypeDescriptorContext context, object value)
		{
			return TypeDescriptor.GetConverter(typeof(System.Double)).
				IsValid(context, value);
		}
	}
}
