/*
 * Represents an arc's editable middle point as a draggable node, for both an arc and its raw
 * counterpart. Reading the centre returns the arc's midpoint. Setting the centre, or aligning it
 * to the current drag position, recomputes the bulge so the arc passes through that point while
 * its endpoints stay fixed.
 */
using ArtDataSet;
using CydeDor;

namespace ArtDraw
{
    public class DrawingNodeArcPoint : DrawingNode
    {
        CydeDor.DArc2D arc;

        public CydeDor.DArc2D Arc
        {
            get { return arc; } private set { arc = value; }
        }

        CydeDor.DArc2D arcRaw;

        public CydeDor.DArc2D ArcRaw
        {
            get { return arcRaw; }
            private set { arcRaw = value; }
        }
        public DrawingNodeArcPoint(ArtDataSet.Entity Parent, CydeDor.DArc2D ArcSeg, CydeDor.DArc2D ArcSegRaw)
        {
            Arc = ArcSeg;
            ArcRaw = ArcSegRaw;
            ParentEntity = Parent;
            // The drag points start at the arc midpoints, so a drag measures its offset from the
            // current shape.
            BeforeDragPoint = CenterPoint;
            DraggingPoint = CenterPoint;
            BeforeDragPointRaw = CenterPointRaw;
            DraggingPointRaw = CenterPointRaw;
        }

        public override DPoint3D CenterPoint
        {
            get { return new DPoint3D(Arc.Midpoint); }
            // Only the bulge changes, so P1 and P2 stay put and the arc bends through the given
            // point.
            set { Arc.Bulge = Get3PointBulge(Arc.P1, new DPoint2D(value), Arc.P2); }
        }


        public override DPoint3D CenterPointRaw
        {
            get
            {
                return new DPoint3D(ArcRaw.Midpoint);
            }
            set
            {
                ArcRaw.Bulge = Get3PointBulge(ArcRaw.P1, new DPoint2D(value), ArcRaw.P2);
            }
        }


        /// <summary>
        /// This applies the stored drag position rather than a value passed in.
        /// </summary>
        public void AlignCenterPoint()
        {
            Arc.Bulge = Get3PointBulge(Arc.P1, new DPoint2D(DraggingPoint), Arc.P2);
        }

        public void AlignCenterPointRaw()
        {
            ArcRaw.Bulge = Get3PointBulge(ArcRaw.P1, new DPoint2D(DraggingPointRaw), ArcRaw.P2);
        }

        // 以第二个点为参考点生成指定圆弧的凸度
        public static double Get3PointBulge(DPoint2D ArcStart, DPoint2D RefPoint, DPoint2D ArcEnd)
        {
            // The middle point is the reference, and the bulge is that of the arc through all
            // three points.
            return DArc2D.Get3PointBulge(ArcStart, RefPoint, ArcEnd);
        }



    }
}
