using System;

internal static class ArrayHelper
{
	/// <summary>
	/// Throws on a null array; returns default(T) for an empty one.
	/// </summary>
	internal static T FirstOrDefault<T>(T[] items)
	{
		checked
		{
			if (items == null)
			{
				throw new ArgumentNullException();
			}
			T[] array = items;
			if (array.Length != 0)
			{
				T[] array2 = items;
				return array2[0];
			}
			return default(T);
		}
	}
}
