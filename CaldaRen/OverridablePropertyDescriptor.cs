/*
 * Wraps an existing PropertyDescriptor so that its category, display name and type converter can
 * be replaced on one instance. Every other member is forwarded unchanged to the wrapped
 * descriptor: value get, set and reset, the serialization check, component and property types, and
 * the read-only flag. Each override is kept in its own field, and a null field means the inner
 * descriptor's value is used. An override can be set or cleared at any time after construction and
 * takes effect on the next read.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace CaldaRen
{
    public class OverridablePropertyDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// The wrapped descriptor. All forwarded members call through it, so it must be non-null
        /// for the wrapper to work.
        /// </summary>
        private PropertyDescriptor innerPropertyDescriptor;

        /// <summary>
        /// Null means "not overridden", so Category falls back to the inner descriptor. The same
        /// rule holds for the two fields below.
        /// </summary>
        private string overriddenCategory;
        private string overriddenDisplayName;
        private TypeConverter overriddenConverter;

        /// <summary>
        /// The base constructor takes its name and attributes from the inner descriptor. Afterwards
        /// only the three override fields make the wrapper differ from it.
        /// </summary>
        public OverridablePropertyDescriptor(PropertyDescriptor innerPropertyDescriptor)  : base(innerPropertyDescriptor)
        {
            this.innerPropertyDescriptor = innerPropertyDescriptor;
        }

        public override string Category
        {
            get
            {
                if (this.overriddenCategory != null)
                    return this.overriddenCategory;

                return this.innerPropertyDescriptor.Category;
            }
        }

        /// <summary>
        /// Passing null clears the override and restores the inner descriptor's category. The same
        /// holds for OverrideDisplayName and OverrideConverter.
        /// </summary>
        public void OverrideCategory(string newCategory)
        {
            this.overriddenCategory = newCategory;
        }

        public override string DisplayName
        {
            get
            {
                if (this.overriddenDisplayName != null)
                    return this.overriddenDisplayName;

                return this.innerPropertyDescriptor.DisplayName;
            }
        }

        public void OverrideDisplayName(string newDisplayName)
        {
            this.overriddenDisplayName = newDisplayName;
        }

        /// <summary>
        /// A replaced converter only changes how the value is shown and parsed. GetValue and
        /// SetValue still go to the inner descriptor with no conversion of their own.
        /// </summary>
        public override TypeConverter Converter
        {
            get
            {
                if (this.overriddenConverter != null)
                    return this.overriddenConverter;

                return this.innerPropertyDescriptor.Converter;
            }
        }

        public void OverrideConverter(TypeConverter newConverter)
        {
            this.overriddenConverter = newConverter;
        }

        public override bool CanResetValue(object component)
        {
            return this.innerPropertyDescriptor.CanResetValue(component);
        }

        public override Type ComponentType
        {
            get { return this.innerPropertyDescriptor.ComponentType; }
        }

        public override object GetValue(object component)
        {
            return this.innerPropertyDescriptor.GetValue(component);
        }

        public override bool IsReadOnly
        {
            get { return this.innerPropertyDescriptor.IsReadOnly; }
        }

        public override Type PropertyType
        {
            get { return this.innerPropertyDescriptor.PropertyType; }
        }

        public override void ResetValue(object component)
        {
            this.innerPropertyDescriptor.ResetValue(component);
        }

        public override void SetValue(object component, object value)
        {
            this.innerPropertyDescriptor.SetValue(component, value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return this.innerPropertyDescriptor.ShouldSerializeValue(component);
        }
    }
}
