/*
 * Represents a fixed 2D location joined to lists of path segments that arrive at and leave it. The
 * node never fills these lists itself; callers add segments through the exposed list properties.
 */
namespace DataTools
{
	using CydeDor;
	using System;
	using System.Collections.Generic;

	public class Node2D
	{
		private DPoint2D location;

		/// <summary>
		/// Returned directly by IncomingPathSegments, so callers edit it in place; it starts empty
		/// and is never null.
		/// </summary>
		private IList<PathSegment2D> incomingSegments = new List<PathSegment2D>();

		private IList<PathSegment2D> outgoingSegments = new List<PathSegment2D>();

		// Constructors
		internal Node2D(DPoint2D point)
		{
			// Since Location has no setter, this check keeps it non-null for the node's lifetime.
			if (point == null)
			{
				throw new ArgumentNullException("point");
			}
			location = point;
		}

		// Properties
		public DPoint2D Location
		{
			get
			{
				return location;
			}
		}

		public IList<PathSegment2D> IncomingPathSegments
		{
			get
			{
				return incomingSegments;
			}
		}

		public IList<PathSegment2D> OutgoingPathSegments
		{
			get
			{
				return outgoingSegments;
			}
		}

		//Methods
		public override string ToString()
		{
			object[] arguments = new object[] { "Node2D: Location ", location, " Incoming Segments ", incomingSegments.Count, " Outgoing Segments ", outgoingSegments.Count, " points to " };
			return string.Concat(arguments);
		}
	}
}
