/*
 * Orders two objects of type T by the value of one named property, read through reflection on each
 * object's runtime type, for ascending or descending sorts. Compare fetches both values, then
 * hands them to the comparison routine that matches the direction fixed at construction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace CaldaRen
{
    /// <summary>
    /// Used to compare properties in a collection using LINQ. Janky method; do not use unless you have to.
    /// </summary>
    public class PropertyComparer<T> : IComparer<T>
    {
        /// <summary>
        /// Only the descriptor's Name is used; the value is looked up again on the runtime type of
        /// each object being compared.
        /// </summary>
        private PropertyDescriptor _property;
        private ListSortDirection _direction;

        public PropertyComparer(PropertyDescriptor property, ListSortDirection direction)
        {
            _property = property;
            _direction = direction;
        }

        public int Compare(T xWord, T yWord)
        {
            Object xValue = this.GetValue(xWord, _property.Name);
            Object yValue = this.GetValue(yWord, _property.Name);

            if (_direction == ListSortDirection.Ascending)
            {
                return CompareAscending(xValue, yValue);
            }
            else
            {
                return CompareDescending(xValue, yValue);
            }
        }

        public bool Equals(T xWord, T yWord)
        {
            return xWord.Equals(yWord);
        }

        public int GetHashCode(T obj)
        {
            return obj.GetHashCode();
        }

        /// <summary>
        /// Tries three rules in order: IComparable.CompareTo on the first value, then object
        /// equality giving 0, then a culture-sensitive String.Compare of the Convert.ToString forms
        /// of both values. Only the first value's type decides whether the first branch is taken.
        /// Example: two values of a type without IComparable whose strings are "b" and "a" give a
        /// positive result.
        /// </summary>
        private int CompareAscending(Object xValue, Object yValue)
        {
            int result;

            if (xValue is IComparable) //can ComparerTo
            {
                result = ((IComparable)xValue).CompareTo(yValue);
            }
            else if (Object.Equals(xValue, yValue)) //stock Equals
            {
                result = 0;
            }
            else //stock unequal fallback
            {
                result = String.Compare(Convert.ToString(xValue), Convert.ToString(yValue));
            }

            return result;
        }

        private int CompareDescending(Object xValue, Object yValue)
        {
            int result;

            if (xValue is IComparable) //can ComparerTo
            {
                // Negating the ascending result reverses the order, and equal values still give 0.
                result = ((IComparable)xValue).CompareTo(yValue) * (-1);
            }
            else if (Object.Equals(xValue, yValue)) //stock Equals
            {
                result = 0;
            }
            else //stock result
            {
                result = String.Compare(Convert.ToString(xValue), Convert.ToString(yValue)) * (-1);
            }

            return result;
        }

        private object GetValue(T xValue, string propertyName)
        {
            System.Reflection.PropertyInfo propertyInfo = xValue.GetType().GetProperty(propertyName);
            return propertyInfo.GetValue(xValue, null);
        }
    }
}
