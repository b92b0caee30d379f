using System;
using System.Collections.Generic;
using System.Reflection;

namespace CaldaRen
{
    /// <summary>
    /// A collection of values in an object similar to a simple struct without methods.
    /// </summary>
    public class SimpleObjectData
    {
        private Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>
        /// Constructs a simple data object that represents a given object.
        /// </summary>
        /// <param name="source">The object to represent in a simple manner.</param>
        public SimpleObjectData(object source)
        {
            if (source == null)
                throw new ArgumentNullException("source");

            // Every public property is read once here, so Values is a snapshot of that moment;
            // objects returned by getters are stored as they are, not cloned.
            PropertyInfo[] props = source.GetType().GetProperties();
            foreach (PropertyInfo prop in props)
            {
                MethodInfo getMethod = prop.GetGetMethod();
                if (getMethod == null || prop.GetIndexParameters().Length > 0)
                    continue;
                object value = getMethod.Invoke(source, null);
                values.Add(prop.Name, value);
            }
        }

        /// <summary>
        /// Gets the dictionary with key value pairs representing simple
        /// value properties. The keys are the names of the properties
        /// and the corresponding values are the values from the source
        /// object on which the properties were queried on.
        /// </summary>
        public Dictionary<string, object> Values
        {
            // This is the live dictionary, so entries changed here are what Update writes.
            get { return this.values; }
        }

        /// <summary>
        /// Updates the properties of the target object with the values.
        /// </summary>
        /// <param name="target">The target object to update with the values of this object.</param>
        /// <remarks>Property setters are invoked through reflection for each value in the 
        /// <see cref="Values"/> dictionary.</remarks>
        public void Update(object target)
        {
            System.Type targetType = target.GetType();
            foreach (var kvp in Values)
            {
                // Properties are matched by name only; a stored value must fit the target
                // property's type or Invoke throws.
                PropertyInfo targetProp = targetType.GetProperty(kvp.Key);
                MethodInfo setMethod = targetProp == null ? null : targetProp.GetSetMethod();
                // Missing properties and properties with no public setter are skipped.
                if (setMethod == null)
                    continue;
                setMethod.Invoke(target, new object[] { kvp.Value });

            }
        }
    }
}
