namespace CydeDor
{
	/// <summary>
	/// The library's message strings (the messages of its argument checks and geometry errors).
	/// </summary>
	internal static class Resource_CydeDor
	{
		internal static string ArcCannotBeNull
		{
			get { return "Arc cannot be null."; }
		}

		internal static string CenterCannotBeNull
		{
			get { return "Center cannot be null."; }
		}

		internal static string MidPointCannotBeNull
		{
			get { return "Mid point cannot be null."; }
		}

		internal static string PointCannotBeNull
		{
			get { return "Point cannot be null."; }
		}

		internal static string UnableToRefineIntersection
		{
			get { return "Unable to refine the intersection."; }
		}
	}
}
