/*
 * Returns the first array element, or the type's default when the array is empty; a null array
 * throws.
 */
using System;

internal static class ArrayHelper
{
	internal static T FirstOrDefault<T>(T[] items)
	{
		checked
		{
			if (items == null)
			{
				throw new ArgumentNullException();
			}
			if (items.Length != 0)
			{
				return items[0];
			}
			return default(T);
		}
	}
}
