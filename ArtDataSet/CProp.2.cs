using System;

namespace ArtDataSet
{
	/// <summary>
	/// A name / value pair.
	/// </summary>
	[Serializable]
	public class CProp
	{
		private string _name;
		private object _value;

		/// <summary>
		/// Instantiate a new <see cref="ArtDataSet.CProp"/> object.
		/// </summary>
		public CProp()
		{
			// A default instance has an empty name and a null value; nothing here rejects a null
			// name or value later.
			this._name = string.Empty;
			this._value = null;
		}

		/// <summary>
		/// Instantiate a new <see cref="ArtDataSet.CProp"/> object.
		/// </summary>
		/// <param name="name">The name of the property / setting.</param>
		/// <param name="value">The value of the property / setting.</param>
		public CProp(string name, object value)
		{
			// Both arguments are stored as given, with no null check or copy.
			_name = name;
			_value = value;
		}

		#region Public Properties

		/// <summary>
		/// Get or set the name of the property / setting.
		/// </summary>
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// Get or set the value of the property / setting.
		/// </summary>
		public object Value
		{
			get { return _value; }
			set { _value = value; }
		}

		#endregion
	}
}
