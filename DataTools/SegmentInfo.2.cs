/*
 * Holds one 2D drawing segment with its number, its start position along a path, a segment type,
 * and linked and bulge-direction flags, exposed through paired get/set methods and two properties.
 * BreakSegmentAt splits an unlinked segment into two new instances at a distance along it. It
 * copies the metadata onto both pieces, and for 3D lines and arcs it rebuilds the pieces so their
 * heights carry over.
 */
using System;
using CydeDor;
using ArtDataSet;

namespace DataTools
{
    public partial class SegmentInfo
    {
        int segmentNUM;
        /// <summary>
        /// Distance along the path at which this segment starts; BreakSegmentAt adds the split
        /// distance to it for the second piece.
        /// </summary>
        double segmentPOS;
        DSegment2D segment;
        SegmentType segmentType;
        bool isLinked;
        bool bulgeIsPositive;


        public SegmentInfo(int segnum, double pos, DSegment2D seg)
        {
            segmentNUM = segnum;
            segmentPOS = pos;
            segment = seg;
        }

        internal bool getBulgeIsPositive()
        {
            return bulgeIsPositive;
        }

        internal void setBulgeIsPositive(bool Pos)
        {
            bulgeIsPositive = Pos;
        }

        internal bool getIsLinked()
        {
            return isLinked;
        }

        internal void setIsLinked(bool linked)
        {
            isLinked = linked;
        }

        internal int getSegmentNUM()
        {
            return segmentNUM;
        }

        internal void setsegmentNUM(int num)
        {
            segmentNUM = num;
        }

        internal double getSegmentPOS()
        {
            return segmentPOS;
        }

        internal void setsegmentPOS(double pos)
        {
            segmentPOS = pos;
        }

        public SegmentType SegmentType
        {
            get { return segmentType; }
            set { segmentType = value; }
        }

        public DSegment2D CurrentSegment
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

        /// <summary>
        /// Measured in the XY plane only, ignoring Z; BreakSegmentAt uses the same measure to share
        /// heights between the pieces.
        /// </summary>
        public double GetLength()
        {
            return segment.Length2D();
        }


        /// <summary>
        /// position is a distance from this segment's start, in the same units as GetLength. A
        /// linked segment throws InvalidOperationException before either out value is assigned.
        /// </summary>
        public void BreakSegmentAt(double position, out SegmentInfo segment1, out SegmentInfo segment2)
        {
            if(this.isLinked){throw new System.InvalidOperationException();}
            segment1 = new SegmentInfo();
            segment2 = new SegmentInfo();
            // With segmentPOS 20 and position 5, the first piece starts at 20 and the second at
            // 25.
            segment1.segmentPOS = this.segmentPOS;
            segment2.segmentPOS = this.segmentPOS + position;
            segment1.segment = this.CurrentSegment.GetUntil2D(position);
            segment2.segment = this.CurrentSegment.GetRemainderAfter2D(position);

            // Both pieces inherit the number, type and linked flag of the segment being split.
            segment1.isLinked=this.isLinked;
            segment2.isLinked=this.isLinked;
            segment1.segmentNUM=this.segmentNUM;
            segment2.segmentNUM=this.segmentNUM;
            segment1.segmentType=this.segmentType;
            segment2.segmentType=this.segmentType;

            // Only XY endpoints are taken from the split pieces; each 3D line piece is rebuilt as
            // a DLine3D with heights set here.
            DLine3D line = this.CurrentSegment as DLine3D;   
            if(line!=null)
            {
                double length = this.CurrentSegment.Length2D();
                double Z1 = this.CurrentSegment.Z1;
                double Z2 = this.CurrentSegment.Z2;
                // Z is interpolated by the share of 2D length: length 10, Z1 0, Z2 5 and a first
                // piece of length 4 give Z3 = 0 + 0.4 × 5 = 2, so the pieces run 0→2 and 2→5.
                if (length > 0)
                {
                    double length1 = segment1.CurrentSegment.Length2D();
                    double Z3 = Z1 + (length1 / length) * (Z2 - Z1);
                    segment1.CurrentSegment = new DLine3D(
                        segment1.CurrentSegment.P1.X,
                        segment1.CurrentSegment.P1.Y,
                        Z1,
                    segment1.CurrentSegment.P2.X,
                        segment1.CurrentSegment.P2.Y,
                        Z3);
                    segment2.CurrentSegment = new DLine3D(
                        segment2.CurrentSegment.P1.X,
                        segment2.CurrentSegment.P1.Y,
                        Z3,
                        segment2.CurrentSegment.P2.X,
                        segment2.CurrentSegment.P2.Y,
                        Z2);
                    return;
                }
                // A zero-length line skips the division; the first piece stays flat at Z1 and the
                // second carries the whole rise from Z1 to Z2.
                segment1.CurrentSegment = new DLine3D(
                    segment1.CurrentSegment.P1.X,
                        segment1.CurrentSegment.P1.Y,
                        Z1,
                    segment1.CurrentSegment.P2.X,
                        segment1.CurrentSegment.P2.Y,
                        Z1);
                segment2.CurrentSegment = new DLine3D(
                        segment2.CurrentSegment.P1.X,
                        segment2.CurrentSegment.P1.Y,
                        Z1,
                    segment2.CurrentSegment.P2.X,
                        segment2.CurrentSegment.P2.Y,
                        Z2);
                return;
            }
            // Arc pieces are cast to DArc2D and set at the original Z1 as a constant height; any
            // other segment type keeps the pieces exactly as the 2D split returned them.
            DArc3D arc = this.CurrentSegment as DArc3D;  
            if(arc!=null)
            {
                double zPos = this.CurrentSegment.Z1;
                segment1.CurrentSegment =new DArc3D((DArc2D)segment1.CurrentSegment, zPos);
                segment2.CurrentSegment =new DArc3D((DArc2D)segment2.CurrentSegment, zPos);
                return;
            }
        }

    }
}
