/*
 * Maps values of T to display strings supplied by a subclass, so an editor shows and accepts those
 * strings instead of raw member names. Each conversion asks GetCustomisedDescriptionCollection
 * again with the current context, and anything not found in the returned dictionary falls back to
 * EnumConverter for typeof(T).
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace CaldaRen.CustomTypeConverters
{
	public abstract class DescriptiveEnumConverter<T> : EnumConverter
	{
		/// <summary>
		/// Subclasses supply the value-to-text table, and it is requested again on every call, so
		/// it may differ per context; its keys, in dictionary order, become the list of offered
		/// values.
		/// </summary>
		public abstract Dictionary<T, string> GetCustomisedDescriptionCollection(ITypeDescriptorContext context);

		private Dictionary<T, string> dictionaryTtoS
		= new Dictionary<T, string>();
		private Dictionary<string, T> dictionarySToT =
			new Dictionary<string, T>();

		/// <summary>
		/// Passing typeof(T) lets the base fallbacks parse and format T's own member names.
		/// </summary>
		public DescriptiveEnumConverter()
			: base(typeof(T))
		{
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			Dictionary<T, string> descriptionDictionary = GetCustomisedDescriptionCollection(context);
			List<T> values = new List<T>();

			foreach (T value in descriptionDictionary.Keys)
			{
				values.Add(value);
			}

			return new StandardValuesCollection(values);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			string temp = value as string;

			if (temp != null)
			{
				Dictionary<T, string> descriptionDictionary = GetCustomisedDescriptionCollection(context);

				if (descriptionDictionary != null)
				{
					// The reverse lookup is a linear scan using exact, case-sensitive equality; if
					// two keys share a description, the first in enumeration order wins, and a raw
					// member name passes on to EnumConverter.
					foreach (var item in descriptionDictionary)
					{
						if (item.Value == temp)
						{
							return item.Key;
						}
					}
				}
			}

			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			try
			{
				// A value that is not a T throws here; the catch below swallows it so the base
				// converter handles that value instead.
				T enumValue = (T)value;

				if (enumValue != null)
				{
					Dictionary<T, string> descriptionDictionary = GetCustomisedDescriptionCollection(context);

					if (descriptionDictionary != null)
					{
						if (descriptionDictionary.ContainsKey(enumValue))
						{
							return descriptionDictionary[enumValue];
						}
					}
				}
			}
			catch (InvalidCastException)
			{
			}

			// Also reached when the value has no entry or the dictionary is null; the base then
			// produces the member name.
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (typeof(string).IsAssignableFrom(sourceType))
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

			return base.CanConvertTo(context, destinationType);
		}

		/// <summary>
		/// True restricts the choice to the listed values, so free text cannot be typed in.
		/// </summary>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
	}
}
