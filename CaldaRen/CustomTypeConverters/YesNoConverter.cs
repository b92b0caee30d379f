/*
 * Presents a bool property as the words "Yes" and "No" with a two-entry choice list. Both
 * conversion directions accept a bool or exactly one of those two words, pass null through as
 * null, and hand anything else to BooleanConverter.
 */
using System;
using System.ComponentModel;
using System.Collections;

namespace CaldaRen.CustomTypeConverters
{
	public class YesNoConverter : BooleanConverter
	{
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// The list order sets the offered order: true first, then false.
			ArrayList booleanValues = new ArrayList();
			booleanValues.Add(true);
			booleanValues.Add(false);
			return new TypeConverter.StandardValuesCollection(booleanValues);
		}

		/// <summary>
		/// True means only these two values may be chosen.
		/// </summary>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}
			if (sourceType == typeof(bool))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				return true;
			}
			if (destinationType == typeof(bool))
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}
		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			if (value == null)
			{
				return null;
			}
			else if (value.GetType() == typeof(string))
			{
				string temp = (string)value;
				// Matching is exact and case-sensitive, so "yes" or "YES" skips both cases and
				// falls through to base.ConvertFrom.
				switch (temp)
				{
					case "Yes":
						return true;
					case "No":
						return false;
				}
			}
			else if (value.GetType() == typeof(bool))
			{
				return value;
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (value == null)
			{
				return null;
			}
			else if (destinationType == typeof(string))
			{
				// Both a bool and the word already in text form are accepted, so "Yes" maps to
				// "Yes"; a bool never equals a string, so both checks are needed.
				if (value.Equals(true) || value.Equals("Yes"))
				{
					return "Yes";
				}
				else if (value.Equals(false) || value.Equals("No"))
				{
					return "No";
				}
			}
			else if (destinationType == typeof(bool))
			{
				// The same mapping aimed at bool: "No" or false gives false.
				if (value.Equals(true) || value.Equals("Yes"))
				{
					return true;
				}
				else if (value.Equals(false) || value.Equals("No"))
				{
					return false;
				}
			}
			// Values matching neither word nor bool, and other target types, end here.
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
