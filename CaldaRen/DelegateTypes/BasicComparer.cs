/*
 * Wraps a Comparison<T> delegate as a Comparer<T>, so it can be passed wherever a comparer object
 * is expected.
 */
using System;
using System.Collections.Generic;

namespace CaldaRen.DelegateTypes
{
	public class BasicComparer<T> : Comparer<T>
	{
		private Comparison<T> _comparison;

		public BasicComparer(Comparison<T> comparison)
		{
			// Rejects null at construction, so Compare can call the delegate without checking it.
			if (comparison == null)
			{
				throw new ArgumentNullException("comparison");
			}
			_comparison = comparison;
		}
		public override int Compare(T x, T y)
		{
			return _comparison(x, y);
		}
	}
}
