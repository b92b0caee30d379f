/*
 * A node in a drawing that sits where up to two segments meet: at the P1 end of one segment and
 * the P2 end of the other. It keeps two parallel coordinate sets, one from the plain segments and
 * one from the Raw segments, and each set has its own centre, before-drag and dragging points.
 * Setting a centre writes the value into the segment ends and asks any attached arc node to
 * realign. The drag points start at the matching centre when they are null.
 */
namespace ArtDraw
{
    using ArtDataSet;
    using CydeDor;
    using System;

    public class DrawingNode
    {
        /// <summary>
        /// Drag positions hold whatever point they were last given. When null, the getters fill
        /// them from the matching centre on first read.
        /// </summary>
        private CydeDor.DPoint3D beforeDragPoint;
        private CydeDor.DPoint3D beforeDragPointRaw;
        private CydeDor.DPoint3D draggingPoint;
        private CydeDor.DPoint3D draggingPointRaw;
        /// <summary>
        /// Returned only when neither P1Seg nor P2Seg is set; otherwise the segment end wins over
        /// this stored value.
        /// </summary>
        private CydeDor.DPoint3D centerPoint;
        private CydeDor.DPoint3D centerPointRaw;
        private DSegment2D p1Seg;
        private DSegment2D p2Seg;
        private DSegment2D p1SegRaw;
        private DSegment2D p2SegRaw;
        public DrawingNodeArcPoint P1ArcNode;
        public int P1Index;
        public DrawingNodeArcPoint P2ArcNode;
        public int P2Index;
        public ArtDataSet.Entity ParentEntity;
        public DateTime LastSelected;

        public DrawingNode()
        {
            // Both indices start at -1; nothing in this class reads or changes them afterwards.
            this.P1Index = -1;
            this.P2Index = -1;
        }

        public DrawingNode(ArtDataSet.Entity Parent, DSegment2D SegP1, DSegment2D SegP2, DSegment2D SegP1Raw, DSegment2D SegP2Raw)
        {
            this.P1Index = -1;
            this.P2Index = -1;
            this.ParentEntity = Parent;
            this.P1Seg = SegP1;
            this.P2Seg = SegP2;
            this.P1SegRaw = SegP1Raw;
            this.P2SegRaw = SegP2Raw;
            // The segments must be assigned before these lines, because CenterPoint and
            // CenterPointRaw read from them. Each drag point starts at the node's position at
            // construction time.
            this.BeforeDragPoint = this.CenterPoint;
            this.DraggingPoint = this.CenterPoint;
            this.BeforeDragPointRaw = this.CenterPointRaw;
            this.DraggingPointRaw = this.CenterPointRaw;
        }

        public CydeDor.DPoint3D BeforeDragPoint
        {
            get
            {
                // The field stores what CenterPoint returned, and later CenterPoint writes replace
                // the segment points rather than this one, so it stays at the old position until
                // it is set again.
                if (this.beforeDragPoint == null)
                {
                    this.beforeDragPoint = this.CenterPoint;
                }
                return this.beforeDragPoint;
            }
            set
            {
                this.beforeDragPoint = value;
            }
        }

        public CydeDor.DPoint3D BeforeDragPointRaw
        {
            get
            {
                if (this.beforeDragPointRaw == null)
                {
                    this.beforeDragPointRaw = this.CenterPointRaw;
                }
                return this.beforeDragPointRaw;
            }
            set
            {
                this.beforeDragPointRaw = value;
            }
        }

        public virtual CydeDor.DPoint3D CenterPoint
        {
            get
            {
                // P1Seg takes priority, then P2Seg. With no segments, the stored field is
                // returned, or a new default point when that is null; that point is not cached, so
                // each such call returns a fresh object.
                if (this.P1Seg != null)
                {
                    return this.P1Seg.P13D;
                }
                if (this.P2Seg != null)
                {
                    return this.P2Seg.P23D;
                }
                if (this.centerPoint == null)
                {
                    return new CydeDor.DPoint3D();
                }
                return this.centerPoint;
            }
            set
            {
                // Each segment end is written only when it differs from the value, so its arc node
                // is realigned only on a real change. For example, if P1Seg's end already equals
                // the value and P2Seg's does not, only P2Seg and P2ArcNode are touched.
                if ((this.P1Seg != null) && !this.P1Seg.P13D.Equals(value))
                {
                    this.P1Seg.P13D = value;
                    if (this.P1ArcNode != null)
                    {
                        this.P1ArcNode.AlignCenterPoint();
                    }
                }
                if ((this.P2Seg != null) && !this.P2Seg.P23D.Equals(value))
                {
                    this.P2Seg.P23D = value;
                    if (this.P2ArcNode != null)
                    {
                        this.P2ArcNode.AlignCenterPoint();
                    }
                }
                // The value is kept even when segments exist, so it becomes the position if both
                // segments are later set to null.
                this.centerPoint = value;
            }
        }

        public virtual CydeDor.DPoint3D CenterPointRaw
        {
            get
            {
                // Works the same way as CenterPoint but reads only the Raw segments, so the two
                // centres can differ.
                if (this.P1SegRaw != null)
                {
                    return this.P1SegRaw.P13D;
                }
                if (this.P2SegRaw != null)
                {
                    return this.P2SegRaw.P23D;
                }
                if (this.centerPointRaw == null)
                {
                    return new CydeDor.DPoint3D();
                }
                return this.centerPointRaw;
            }
            set
            {
                // Same write-only-on-change rule as CenterPoint, but it calls the arc nodes' Raw
                // alignment instead.
                if ((this.P1SegRaw != null) && !this.P1SegRaw.P13D.Equals(value))
                {
                    this.P1SegRaw.P13D = value;
                    if (this.P1ArcNode != null)
                    {
                        this.P1ArcNode.AlignCenterPointRaw();
                    }
                }
                if ((this.P2SegRaw != null) && !this.P2SegRaw.P23D.Equals(value))
                {
                    this.P2SegRaw.P23D = value;
                    if (this.P2ArcNode != null)
                    {
                        this.P2ArcNode.AlignCenterPointRaw();
                    }
                }
                this.centerPointRaw = value;
            }
        }

        public CydeDor.DPoint3D DraggingPoint
        {
            get
            {
                // Same lazy fill as BeforeDragPoint: a null value takes the current CenterPoint on
                // first read.
                if (this.draggingPoint == null)
                {
                    this.draggingPoint = this.CenterPoint;
                }
                return this.draggingPoint;
            }
            set
            {
                this.draggingPoint = value;
            }
        }

        public CydeDor.DPoint3D DraggingPointRaw
        {
            get
            {
                if (this.draggingPointRaw == null)
                {
                    this.draggingPointRaw = this.CenterPointRaw;
                }
                return this.draggingPointRaw;
            }
            set
            {
                this.draggingPointRaw = value;
            }
        }

        /// <summary>
        /// Plain accessors. Replacing a segment here does not reset the drag points, which keep
        /// their earlier values.
        /// </summary>
        public DSegment2D P1Seg
        {
            get
            {
                return this.p1Seg;
            }
            set
            {
                this.p1Seg = value;
            }
        }

        public DSegment2D P1SegRaw
        {
            get
            {
                return this.p1SegRaw;
            }
            set
            {
                this.p1SegRaw = value;
            }
        }

        public DSegment2D P2Seg
        {
            get
            {
                return this.p2Seg;
            }
            set
            {
                this.p2Seg = value;
            }
        }

        public DSegment2D P2SegRaw
        {
            get
            {
                return this.p2SegRaw;
            }
            set
            {
                this.p2SegRaw = value;
            }
        }
    }
}
