/*
 * Presents a property of an inner object as if it belonged to an outer type, for use wherever
 * PropertyDescriptors are consumed. Every read, write, reset and serialization query goes to the
 * wrapped descriptor, with the stored inner object as target and the passed component ignored.
 * Values not already of the property type are converted before writing. The converter and display
 * name can be overridden after construction.
 */
using System;
using System.ComponentModel;

namespace CaldaRen
{
    public class NestedFieldPropertyDescriptor : PropertyDescriptor
    {
        PropertyDescriptor originalDescriptor;
        Type outerType;
        /// <summary>
        /// The object whose property is actually read and written; each override passes it instead
        /// of the component argument.
        /// </summary>
        object innerValue;
        TypeConverter outerTypeConverter;
        string displayName;

        public NestedFieldPropertyDescriptor(Type outerType, object innerValue,
            PropertyDescriptor innerPropertyDescriptor)
            : base(innerPropertyDescriptor)
        {
            this.originalDescriptor = innerPropertyDescriptor;
            this.outerType = outerType;
            this.innerValue = innerValue;
            // Captured once from the base, so replacing OriginalDescriptor later leaves the name
            // unchanged; only SetDisplayName alters it.
            displayName = base.DisplayName;
        }

        /// <summary>
        /// Swapping this changes PropertyType, IsReadOnly and value access, but not the name and
        /// attributes the base copied at construction.
        /// </summary>
        public PropertyDescriptor OriginalDescriptor
        {
            get
            {
                return this.originalDescriptor;
            }
            set
            {
                this.originalDescriptor = value;
            }
        }

        public Type OuterType
        {
            get
            {
                return this.outerType;
            }
        }

        public TypeConverter OuterTypeConverter
        {
            get
            {
                return this.outerTypeConverter;
            }
            set
            {
                this.outerTypeConverter = value;
            }
        }

        /// <summary>
        /// Reports the outer type even though values live on innerValue.
        /// </summary>
        public override Type ComponentType
        {
            get
            {
                return this.outerType;
            }
        }

        public override Type PropertyType
        {
            get
            {
                return this.originalDescriptor.PropertyType;
            }
        }

        public override TypeConverter Converter
        {
            get
            {
                // A converter assigned through OuterTypeConverter takes precedence over the one
                // the base derives.
                if (this.outerTypeConverter != null)
                    return this.outerTypeConverter;
                return base.Converter;
            }
        }

        public override string DisplayName
        {
            get
            {
                return displayName;
            }
        }

        public void SetDisplayName(string value)
        {
            displayName = value;
        }

        public override void SetValue(object component, object value)
        {
            // Only null or a value assignable to the property's type is stored as is; a value
            // of any other type goes through conversion below.
            if ((value == null) || originalDescriptor.PropertyType.IsInstanceOfType(value))
            {
                // A NullReferenceException from the wrapped setter is not propagated; the inner
                // property is reset to its default instead.
                try
                {
                    originalDescriptor.SetValue(innerValue, value);
                }
                catch (NullReferenceException)
                {
                    ResetValue(component);
                }
            }
            else
            {
                // The first TypeConverterAttribute found wins; the converter type it names is
                // instantiated on every call and converts the value.
                foreach (Attribute attribute in originalDescriptor.Attributes)
                {
                    TypeConverterAttribute typeConverterAttribute = attribute
                        as TypeConverterAttribute;
                    if (typeConverterAttribute != null)
                    {
                        originalDescriptor.SetValue(innerValue,
                            ((TypeConverter)(Activator.CreateInstance(
                            Type.GetType(typeConverterAttribute.ConverterTypeName))))
                            .ConvertFrom(value));
                        // Returning here skips the default-converter fallback below.
                        return;
                    }
                }
                // Without such an attribute, the default converter for the property type is used,
                // e.g. the string "5" becomes 5 for an Int32 property.
                originalDescriptor.SetValue(innerValue, TypeDescriptor.GetConverter(
                    originalDescriptor.PropertyType).ConvertFrom(value));
            }
        }

        public override object GetValue(object component)
        {
            object value = originalDescriptor.GetValue(innerValue);
            return value;
        }

        /// <summary>
        /// Redirecting the invocation target makes base machinery act on the inner object, not the
        /// outer component.
        /// </summary>
        protected override object GetInvocationTarget(Type type, object instance)
        {
            return this.innerValue;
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
            return this.originalDescriptor.CanResetValue(this.innerValue);
        }

        public override void ResetValue(object component)
        {
            this.originalDescriptor.ResetValue(this.innerValue);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return this.originalDescriptor.ShouldSerializeValue(this.innerValue);
        }
    }
}
