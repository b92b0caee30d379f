using System;
using System.Collections.Generic;

namespace CaldaRen
{
    /// <summary>
    /// Used to store values of publically writable properties of an object, disregarding its type.
    /// </summary>
    public class SimpleObjectData
    {
        private Dictionary<String, Object> propertyData = new Dictionary<String, Object>();

        /// <summary>
        /// Iterates through publically writable properties of any type, and stores their status in a different object.
        /// </summary>
        /// <param name="source">The source from which to retrieve properties and store them.</param>
        public SimpleObjectData(Object source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // Every public non-indexed property with a public getter is read, including read-only ones.
            System.Reflection.PropertyInfo[] sourceProps = source.GetType().GetProperties();

            foreach (System.Reflection.PropertyInfo info in sourceProps)
            {
                System.Reflection.MethodInfo getMethod = info.GetGetMethod();
                if (getMethod == null || info.GetIndexParameters().Length > 0)
                {
                    continue;
                }
                Object val = getMethod.Invoke(source, null);
                this.propertyData.Add(info.Name, val);
            }
        }

        /// <summary>
        /// Dictionary of all properties indexed by their name.
        /// </summary>
        public Dictionary<String, Object> Values
        {
            get { return this.propertyData; }
        }

        /// <summary>
        /// Sets the values for all properties for the object passed, if said object has publically writable properties with names matching the ones stored in the current instance of SimpleObjectData.
        /// </summary>
        /// <param name="target">The target object to be updated.</param>
        public void Update(Object target)
        {
            // The target may be of any type, because properties are matched by name only.
            Type targetType = target.GetType();

            foreach (KeyValuePair<String, Object> itm in this.Values)
            {
                // Stored names missing on the target are skipped. Target properties without a public
                // setter are skipped.
                System.Reflection.PropertyInfo targetProp = targetType.GetProperty(itm.Key);
                System.Reflection.MethodInfo targetMethod = targetProp == null ? null : targetProp.GetSetMethod();
                if (targetMethod != null)
                {
                    // The stored value must be assignable to the target property's type, or Invoke
                    // throws ArgumentException.
                    targetMethod.Invoke(target, new Object[] { itm.Value });
                }
            }
        }
    }
}
