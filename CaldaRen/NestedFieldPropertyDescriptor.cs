/*
 * Exposes a property of one fixed inner object as if it were a property of an outer type, for
 * example so that it can be shown in a property grid. Reads, writes, resets and serialization
 * queries all go to the inner object captured at construction, and the component argument is never
 * used to reach the data. The display name and the type converter can be replaced after
 * construction. Values that do not match the property type are converted before being written.
 */
using System;
using System.ComponentModel;

namespace CaldaRen
{
	/// <summary>
	/// It provides a wrapper around the original object's properties, exposing a property
	/// of an inner object as a property of the outer type.
	/// </summary>
	public class NestedFieldPropertyDescriptor : PropertyDescriptor
	{
		private PropertyDescriptor originalDescriptor;
		private Type outerType;
		/// <summary>
		/// This is the object actually read and written; every override routes to it.
		/// </summary>
		private object innerValue;
		private TypeConverter outerTypeConverter;
		private string displayName;

		public NestedFieldPropertyDescriptor(Type outerType, object innerValue, PropertyDescriptor innerPropertyDescriptor) : base(innerPropertyDescriptor)
		{
			originalDescriptor = innerPropertyDescriptor;
			this.outerType = outerType;
			this.innerValue = innerValue;
			// The name is copied so that SetDisplayName can replace it without changing the
			// wrapped descriptor.
			displayName = base.DisplayName;
		}

		public PropertyDescriptor OriginalDescriptor { get { return originalDescriptor; } set { originalDescriptor = value; } }

		public Type OuterType { get { return outerType; } }
		public TypeConverter OuterTypeConverter { get { return outerTypeConverter; } set { outerTypeConverter = value; } }

		public override Type ComponentType { get { return outerType; } }
		public override Type PropertyType { get { return originalDescriptor.PropertyType; } }
		/// <summary>
		/// A converter assigned through OuterTypeConverter takes precedence over the inherited one.
		/// </summary>
		public override TypeConverter Converter { get { if (outerTypeConverter != null) return outerTypeConverter; else return base.Converter; } }

		public override String DisplayName { get { return displayName; } }
		public void SetDisplayName(String value) { displayName = value; }

		public override void SetValue(object component, object value)
		{
			// A value assignable to the property type is passed straight through; any other
			// non-null value is converted first.
			if (value != null && !originalDescriptor.PropertyType.IsAssignableFrom(value.GetType()))
			{
				// The first TypeConverterAttribute found on the inner property is used, and its
				// converter is created from the type name.
				foreach (Attribute attrib in originalDescriptor.Attributes)
				{
					if (attrib is TypeConverterAttribute)
					{
						TypeConverterAttribute converterAttrib = (TypeConverterAttribute) attrib;
						if (converterAttrib != null)
						{
							TypeConverter SliConverter = (TypeConverter) Activator.CreateInstance(Type.GetType(converterAttrib.ConverterTypeName));
							originalDescriptor.SetValue(innerValue, SliConverter.ConvertFrom(value));
							return;
						}
					}
				}
				// With no converter attribute, the default converter for the property type is
				// used, e.g. "5" becomes 5 for an int property.
				originalDescriptor.SetValue(innerValue, TypeDescriptor.GetConverter(originalDescriptor.PropertyType).ConvertFrom(value));
			}
			else
			{
				try
				{
					originalDescriptor.SetValue(innerValue, value);
				}
				catch (NullReferenceException)
				{
					// If the write throws NullReferenceException, the inner property is reset
					// instead.
					ResetValue(component);
				}
			}
		}

		public override object GetValue(object component)
		{
			return originalDescriptor.GetValue(innerValue);
		}

		protected override object GetInvocationTarget(Type type, object instance)
		{
			// Base-class machinery therefore acts on the inner object rather than the outer
			// component.
			return innerValue;
		}

		public override bool IsReadOnly 
		{
			get 
			{
                return originalDescriptor.IsReadOnly;
			}
		}

		public override bool CanResetValue(object component)
		{
			return originalDescriptor.CanResetValue(innerValue);
		}

		public override void ResetValue(object component)
		{
			originalDescriptor.ResetValue(innerValue);
		}

		public override bool ShouldSerializeValue(object component) 
		{
			return originalDescriptor.ShouldSerializeValue(innerValue);
		}
	}
}
