/*
 * Builds the property list that a TypeDescriptor-based view, such as a property grid, shows for a
 * ParaRoundedRectangle, based on that shape's state. The provider saves the type's existing
 * provider once. GetTypeDescriptor wraps that provider's descriptor together with the instance.
 * The wrapper's GetProperties hides three properties while MatchingCorners is true, renames one
 * other, and wraps each property it keeps in ParametricPropertyDescriptor. That class passes every
 * value operation back to the original descriptor.
 */
using System;
using System.ComponentModel;

namespace CydeDor.ParametricShapes
{
    /* This class enhances sub-properties of the parametric shape in the property grid.
     * References:
       http://blogs.msdn.com/b/csharpfaq/archive/2004/09/08/226659.aspx
     */
    public class ParaRoundedRectangleTypeDescriptionProvider : TypeDescriptionProvider
    {
        // Parent type description provider
        private TypeDescriptionProvider parentProvider;

        // Constructor
        public ParaRoundedRectangleTypeDescriptionProvider()
        {
            // The provider is looked up once, for ParaRoundedRectangle, whatever objectType later
            // calls pass in.
            parentProvider = TypeDescriptor.GetProvider(typeof(ParaRoundedRectangle));
        }

        // Get the type descriptor
        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
        {
            // A null instance casts to a null shape, and then every property is kept unrenamed. An
            // instance of any other type makes the cast throw InvalidCastException.
            return new RoundedRectangleTypeDescriptor(parentProvider.GetTypeDescriptor(objectType, instance), (ParaRoundedRectangle)instance);
        }




        // Type descriptor
        private sealed class RoundedRectangleTypeDescriptor : CustomTypeDescriptor
        {
            // The described shape
            private ParaRoundedRectangle shape;
            // Constructor
            // <param name="parent">The parent descriptor.</param>
            public RoundedRectangleTypeDescriptor(ICustomTypeDescriptor parent, ParaRoundedRectangle instance)
                : base(parent)
            {
                // The base constructor has already run with parent, so this check only turns a
                // null parent into an ArgumentNullException.
                if (parent == null)
                    throw new ArgumentNullException(a.aw(154709044));
                shape = instance;
            }
            // Get the properties
            // <param name="attributes">Attributes for filtering</param>
            // <returns>Returns the properties</returns>
            public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                // The inherited list comes from the parent descriptor, already filtered by
                // attributes.
                PropertyDescriptorCollection properties = base.GetProperties(attributes);
                PropertyDescriptorCollection result = new PropertyDescriptorCollection(null);
                foreach (PropertyDescriptor property in properties)
                {
                    // A property is kept if there is no shape, if the corners are not matching, or
                    // if its name is none of the three compared names. So with MatchingCorners
                    // true, exactly those three are left out.
                    if (shape == null || !shape.MatchingCorners || (property.Name != a.aw(154709029))  && (property.Name != a.aw(154709068))  && (property.Name != a.aw(154709108))) 
                    {
                        ParametricPropertyDescriptor descriptor = new ParametricPropertyDescriptor(property);
                        // Only this one property gets a replacement name, and only while the
                        // corners match. Otherwise null is assigned, so DisplayName falls back to
                        // the base name.
                        if (property.Name == a.aw(154709089))
                            descriptor.displayName = (shape != null && shape.MatchingCorners)? a.aw(154708877) : null;
                        result.Add((PropertyDescriptor)descriptor);
                    }
                }
                return result;
            }

            // Get the properties
            // <returns>Returns the properties</returns>
            public override PropertyDescriptorCollection GetProperties()
            {
                // Passing null asks the parent for its properties without attribute filtering.
                return GetProperties(null);
            }
        }




        // Parametric property descriptor class
        public class ParametricPropertyDescriptor : PropertyDescriptor
        {
            // The base property descriptor
            private PropertyDescriptor baseDescriptor;
            // Display name, set by the type descriptor above; null keeps the base descriptor's
            internal string displayName;
            // Constructor
            // <param name="basePropertyDescriptor">The base property descriptor.</param>
            public ParametricPropertyDescriptor(PropertyDescriptor basePropertyDescriptor)
                : base(basePropertyDescriptor)
            {
                // The wrapped descriptor is kept so that the overrides below reach the real
                // property, not the copy made by the base constructor.
                baseDescriptor = basePropertyDescriptor;
            }
            // Get the Display name
            public override string DisplayName
            {
                get
                {
                    // A null field means no override, so the inherited name from the copied
                    // descriptor is shown.
                    return (displayName != null) ? displayName : base.DisplayName;
                }
            }

            // Base method
            public override object GetValue(object component)
            {
                // Reads, writes, resets and serialization checks all go to the same wrapped
                // descriptor, so the shape sees the same changes as it would without the wrapper.
                return baseDescriptor.GetValue(component);
            }

            // Base method
            public override bool IsReadOnly
            {
                get { return baseDescriptor.IsReadOnly; }
            }

            // Base method
            public override string Name
            {
                get { return baseDescriptor.Name; }
            }
            
            // Base method
            public override Type PropertyType
            {
                get { return baseDescriptor.PropertyType; }
            }

            // Base method
            public override void ResetValue(object component)
            {
                baseDescriptor.ResetValue(component);
            }

            // Base method
            public override bool ShouldSerializeValue(object component)
            {
                return baseDescriptor.ShouldSerializeValue(component);
            }

            // Base method
            public override void SetValue(object component, object value)
            {
                baseDescriptor.SetValue(component, value);
            }

            // Base method
            public override bool CanResetValue(object component)
            {
                return baseDescriptor.CanResetValue(component);
            }

            // Base method
            public override Type ComponentType
            {
                get
                {
                    return baseDescriptor.ComponentType;
                }
            }
        }
    }
}
