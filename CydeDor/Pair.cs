using System;

namespace CydeDor {
	/// <summary>
	/// A pairing of 2 objects/values
	/// </summary>
	/// <typeparam name="T1">Type of the first object in the pair</typeparam>
	/// <typeparam name="T2">Type of the second object in the pair</typeparam>
	public class Pair<T1, T2> {
		/// <summary>
		/// Initializes the Pair
		/// </summary>
		/// <param name="value1">The value of the first object in the pair</param>
		/// <param name="value2">The value of the second object in the pair</param>
		public Pair() {
		}

		/// <summary>
		/// Initializes the Pair
		/// </summary>
		/// <param name="value1">The value of the first object in the pair</param>
		/// <param name="value2">The value of the second object in the pair</param>
		public Pair(T1 value1, T2 value2) {
			// Both values stay settable afterwards; there is no equality override, so pairs
			// compare by reference.
			Value1 = value1;
			Value2 = value2;
		}

		/// <summary>
		/// The value of the first object in the pair
		/// </summary>
		public T1 Value1 { get; set; }

		/// <summary>
		/// The value of the second object in the pair
		/// </summary>
		public T2 Value2 { get; set; }
	}
}
