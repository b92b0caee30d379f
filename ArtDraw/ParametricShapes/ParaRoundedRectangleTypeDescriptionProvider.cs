/*
 * Hides or relabels ParaRoundedRectangle's corner-radius properties for each instance, for tools
 * that list properties through TypeDescriptor. GetTypeDescriptor wraps the descriptor from the
 * provider captured at construction in ICTypeDescriptor. Its GetProperties copies each property
 * into a ParametricPropertyDescriptor, drops three radii and renames TopLeftRadius while
 * MatchingCorners is true. The wrappers pass every value read, write, reset and type query to the
 * original descriptor and change only the display name.
 */
using System;
using System.ComponentModel;

namespace ArtDraw.ParametricShapes
{
    #region Custom PropertyDescriptor Class
    public class ParaRoundedRectangleTypeDescriptionProvider : TypeDescriptionProvider
    {
        private TypeDescriptionProvider _deefaultProvider;

        public ParaRoundedRectangleTypeDescriptionProvider()
        {
            _deefaultProvider = TypeDescriptor.GetProvider(typeof(ParaRoundedRectangle));
        }

        /// <summary>
        /// The cast throws InvalidCastException when instance is a non-null object of another type.
        /// </summary>
        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
        {
            // GetProperties reads MatchingCorners from this instance when there is one; without
            // one, every property passes.
            return new ICTypeDescriptor(_deefaultProvider.GetTypeDescriptor(objectType, instance), (ParaRoundedRectangle)instance);
        }

        private sealed class ICTypeDescriptor : CustomTypeDescriptor
        {
            private ParaRoundedRectangle _ots;

            public ICTypeDescriptor(ICustomTypeDescriptor typeDescriptor, ParaRoundedRectangle ots) : base(typeDescriptor)
            {
                // The base constructor has already received typeDescriptor by the time this check
                // runs.
                if (typeDescriptor == null) throw new ArgumentNullException("typeDescriptor");
                {
                    _ots = ots;
                }
            }

            public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                PropertyDescriptorCollection pdc = base.GetProperties(attributes);
                // A null array gives an empty collection, so only the properties added below are
                // returned and the base collection is left as it was.
                PropertyDescriptorCollection pdcNew = new PropertyDescriptorCollection(null);

                foreach (PropertyDescriptor pd in pdc)
                {
                    // When MatchingCorners is set, only TopLeftRadius is kept of the four corner
                    // radii and it stands for all of them; otherwise every property passes
                    // through.
                    if (_ots == null || !_ots.MatchingCorners || (pd.Name != "TopRightRadius" && pd.Name != "BottomRightRadius" && pd.Name != "BottomLeftRadius"))
                    {
                        // Every kept property is wrapped, not just the renamed one, so all of them
                        // share the same display-name lookup.
                        ParametricPropertyDescriptor pdNew = new ParametricPropertyDescriptor(pd);
                        // A null override falls back to the base display name, so the usual label
                        // returns when MatchingCorners is cleared and the properties are read
                        // again.
                        if (pd.Name == "TopLeftRadius")
                            pdNew._nameOverride = (_ots != null && _ots.MatchingCorners) ? "Corner Radius" : null;

                        pdcNew.Add(pdNew);
                    }
                }
                return pdcNew;
            }

            public override PropertyDescriptorCollection GetProperties()
            {
                // The parameterless overload goes through the same filter, so both overloads
                // return the same set.
                return GetProperties(null);
            }
        }

        public class ParametricPropertyDescriptor : PropertyDescriptor
        {
            private PropertyDescriptor _basePropertyDescriptor;
            /// <summary>
            /// Set by ICTypeDescriptor after construction; null means DisplayName uses the base
            /// display name.
            /// </summary>
            internal string _nameOverride;

            /// <summary>
            /// The base constructor copies the name and attributes, and the stored reference
            /// handles value access.
            /// </summary>
            public ParametricPropertyDescriptor(PropertyDescriptor basePropertyDescriptor) : base(basePropertyDescriptor)
            {
                _basePropertyDescriptor = basePropertyDescriptor;
            }

            /// <summary>
            /// For example, with MatchingCorners true, TopLeftRadius shows as "Corner Radius"; with
            /// an override of null it shows its base display name.
            /// </summary>
            public override string DisplayName
            {
                get
                {
                    if (_nameOverride == null)
                        return base.DisplayName;
                    return _nameOverride;
                }
            }

            public override object GetValue(object component)
            {
                return _basePropertyDescriptor.GetValue(component);
            }

            public override bool IsReadOnly
            {
                get { return _basePropertyDescriptor.IsReadOnly; }
            }

            public override string Name
            {
                get { return _basePropertyDescriptor.Name; }
            }

            public override Type PropertyType
            {
                get { return _basePropertyDescriptor.PropertyType; }
            }

            public override void ResetValue(object component)
            {
                _basePropertyDescriptor.ResetValue(component);
            }

            public override bool ShouldSerializeValue(object component)
            {
                return _basePropertyDescriptor.ShouldSerializeValue(component);
            }

            public override void SetValue(object component, Object value)
            {
                _basePropertyDescriptor.SetValue(component, value);
            }

            public override bool CanResetValue(object component)
            {
                return _basePropertyDescriptor.CanResetValue(component);
            }

            public override Type ComponentType
            {
                get { return _basePropertyDescriptor.ComponentType; }
            }
        }
        #endregion
    }
}
