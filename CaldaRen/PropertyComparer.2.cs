/*
 * Orders objects of T by one property that a PropertyDescriptor names, in the chosen direction.
 * Compare reads both values by reflection and compares them in ascending order, then flips the
 * sign for descending order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace CaldaRen
{
    public class PropertyComparer<T> : IComparer<T>
    {
        private PropertyDescriptor _property;
        private ListSortDirection _direction;

        public PropertyComparer(PropertyDescriptor property, ListSortDirection direction)
        {
            _property = property;
            _direction = direction;
        }

        #region IComparer<T>

        /// <summary>
        /// In ascending order a null value sorts first: null against null gives 0, and null against
        /// a value gives -1. A non-null IComparable value decides through its own CompareTo. Other
        /// values tie when Equals holds, and otherwise their ToString texts are compared.
        /// </summary>
        public int Compare(T xWord, T yWord)
        {
            // Get property values
            object xValue = GetPropertyValue(xWord, _property.Name);
            object yValue = GetPropertyValue(yWord, _property.Name);

            // Determine sort order
            if (_direction == ListSortDirection.Ascending)
            {
                return CompareAscending(xValue, yValue);
            }
            else
            {
                return CompareDescending(xValue, yValue);
            }
        }

        /// <summary>
        /// Equals and GetHashCode defer to T's own methods and are not called by Compare.
        /// </summary>
        public bool Equals(T xWord, T yWord)
        {
            return xWord.Equals(yWord);
        }

        public int GetHashCode(T obj)
        {
            return obj.GetHashCode();
        }

        #endregion

        // Compare two property values of any type
        private int CompareAscending(object xValue, object yValue)
        {
            int result;

            if (xValue == null)
            {
                result = yValue == null ? 0 : -1;
            }
            else if (xValue is IComparable)
            {
                result = ((IComparable)xValue).CompareTo(yValue);
            }
            else if (xValue.Equals(yValue))
            {
                result = 0;
            }
            else
            {
                result = xValue.ToString().CompareTo(yValue == null ? null : yValue.ToString());
            }

            return result;
        }

        private int CompareDescending(object xValue, object yValue)
        {
            // Negating reverses the order: 3 against 5 is negative ascending and positive
            // descending.
            return -CompareAscending(xValue, yValue);
        }

        // Get the value of the specified property
        private object GetPropertyValue(T value, string property)
        {
            // The property is looked up on each object's runtime type, not on T, so a derived
            // type's public property with that name is the one read.
            PropertyInfo propertyInfo = value.GetType().GetProperty(property);
            return propertyInfo.GetValue(value, null);
        }
    }
}
