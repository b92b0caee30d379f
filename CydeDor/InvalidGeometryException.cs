using System;

namespace CydeDor
{
	/// <summary>
	/// Thrown when a geometric computation cannot give a valid result, for example when an
	/// intersection cannot be refined.
	/// </summary>
	[Serializable]
	public class InvalidGeometryException : ApplicationException
	{
		public InvalidGeometryException()
		{
		}

		public InvalidGeometryException(string message)
			: base(message)
		{
		}

		public InvalidGeometryException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
