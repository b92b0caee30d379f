/*
 * Links one DSegment2D to the nodes before and after it, acting as an edge between Node2D objects;
 * every reference is freely settable and may be null.
 */
namespace DataTools
{
	using CydeDor;

	public class PathSegment2D
	{
		private DSegment2D segment;

		private Node2D previousNode;

		private Node2D nextNode;

		//Properties
		public DSegment2D Segment
		{
			get
			{
				return segment;
			}
			set
			{
				segment = value;
			}
		}

		public Node2D PreviousNode
		{
			get
			{
				return previousNode;
			}
			// Setting this does not add the segment to the node's OutgoingPathSegments; callers
			// keep both sides consistent.
			set
			{
				previousNode = value;
			}
		}

		public Node2D NextNode
		{
			get
			{
				return nextNode;
			}
			set
			{
				nextNode = value;
			}
		}

		//Methods
		public override string ToString()
		{
			return string.Concat("Segment ", segment, " points to ");
		}
	}
}
