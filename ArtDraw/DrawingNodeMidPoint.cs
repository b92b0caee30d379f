/*
 * Represents one intermediate point of a segment, and of its raw counterpart, as a draggable node.
 * Both centre properties read and write the same index in the two point lists. A write also
 * updates the matching drag point.
 */
using ArtDataSet;
using CydeDor;

namespace ArtDraw
{
	/// <summary>
	/// 处理中点，EnumerableSegment具有MidPoints
	/// </summary>
	public class DrawingNodeMidPoint : DrawingNode
	{
		public EnumerableSegment EnumerableSegment;
		public EnumerableSegment EnumerableSegmentRaw;
		/// <summary>
		/// The same index is used for both lists, so it must be valid in each of them.
		/// </summary>
		public int MidPointIndex;

		public DrawingNodeMidPoint(ArtDataSet.Entity parent, EnumerableSegment enumerableSegmentRaw, EnumerableSegment enumerableSegment, int midPointIndex)
		{
			ParentEntity = parent;
			this.EnumerableSegment = enumerableSegment;
			this.EnumerableSegmentRaw = enumerableSegmentRaw;
			MidPointIndex = midPointIndex;
			// The drag points start at the stored points, so later moves are measured from them.
			BeforeDragPoint = CenterPoint;
			DraggingPoint = CenterPoint;
			BeforeDragPointRaw = CenterPointRaw;
			DraggingPointRaw = CenterPointRaw;
		}

		public override DPoint3D CenterPoint
		{
			get
			{
				return (EnumerableSegment.MidPoints)[MidPointIndex];
			}
			set
			{
				(EnumerableSegment.MidPoints)[MidPointIndex] = value;
				DraggingPoint = value; // 维护一个与第三点参考点同样准确的参考位置
			}
		}


		public override DPoint3D CenterPointRaw
		{
			get
			{
				return (EnumerableSegmentRaw.MidPoints)[MidPointIndex];
			}
			set
			{
				(EnumerableSegmentRaw.MidPoints)[MidPointIndex] = value;
				DraggingPointRaw = value; // 维护一个与第三点参考点同样准确的参考位置
			}
		}
	}
}
