/*
 * Builds a spur gear outline as a closed ring of straight lines centred on the origin. It then
 * moves the outline to the requested reference point and adds the shape's X, Y and Z. The tooth
 * setters raise hasChanged only when the value actually differs, so the base class's cached
 * GetShape result is rebuilt only after a real change. Setting Width also sets Height, so
 * ConvertRef and Bounds, which scale by both, see a square that matches the circle.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using CaldaRen;
using CaldaRen.Json;
using CaldaRen.UITypeEditing;
using CaldaRen.UITypeEditing.PropertyEditing;
using ArtDataSet;
using CydeDor;

namespace ArtDraw.ParametricShapes
{
    /// <summary>
    /// A parametric Spur Gear.
    /// </summary>
    public class ParaGear : ParametricShape
    {
        private int _NumberOfTeeth;
        private double _TipPercentage;
        private double _ToothHeight;

        /// <summary>
        /// The diameter of the Gear.
        /// </summary>
        [DisplayName("Diameter")]
        public override double Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                base.Width = value;
                base.Height = value;
            }
        }
        /// <summary>
        /// Hidden in this shape.
        /// </summary>
        [Browsable(false)]
        public override double Height
        {
            get
            {
                return base.Height;
            }
            // GenerateSegments reads only Width for the radius, so setting Height alone does not
            // resize the teeth. It only changes the offset that ConvertRef and Bounds apply.
            set
            {
                base.Height = value;
            }
        }
        /// <summary>
        /// The number of teeth on the gear.
        /// </summary>
        [Minimum(1)]
        public int NumberOfTeeth
        {
            get
            {
                return _NumberOfTeeth;
            }
            set
            {
                if (_NumberOfTeeth != value)
                {
                    hasChanged = true;
                }
                _NumberOfTeeth = value;
            }
        }
        /// <summary>
        /// The percentage of the tooth that is tip.
        /// </summary>
        [Minimum(0)]
        public double TipPercentage
        {
            get
            {
                return _TipPercentage;
            }
            set
            {
                if (_TipPercentage != value)
                {
                    hasChanged = true;
                }
                _TipPercentage = value;
            }
        }
        /// <summary>
        /// The height of the teeth.
        /// </summary>
        public double ToothHeight
        {
            get
            {
                return _ToothHeight;
            }
            set
            {
                if (_ToothHeight != value)
                {
                    hasChanged = true;
                }
                _ToothHeight = value;
            }
        }
        /// <summary>
        /// Generates the list of segment that represent the parametric shape.
        /// </summary>
        /// <param name="targetRef">The refernce.</param>
        /// <returns>The list of segments that represent the shape.</returns>
        internal override List<DSegment2D> GenerateSegments(ReferenceLocation targetRef)
        {
            List<DPoint3D> verticies = new List<DPoint3D>();

            double circumfrence = Math.PI * 2;
            // Each tooth gets an equal slice of the circle; ten teeth give 36 degrees each. With
            // zero teeth the division yields infinity, the loop below never runs and no segments
            // are made.
            double angle = circumfrence / NumberOfTeeth;
            double tipPercentage = TipPercentage / 100;
            // Each slice holds an outer tip and an inner flat of tipAngle each, plus two flanks of
            // toothAngle each. With 36 degrees and TipPercentage 50, tipAngle is 9 degrees and
            // toothAngle is (36 - 18) / 2 = 9.
            double tipAngle = (angle / 2) * tipPercentage;
            double toothAngle = (angle - tipAngle * 2) / 2;
            double radius = Width / 2;
            //
            // Build the list of verticies
            //
            for (int i = NumberOfTeeth - 1; i >= 0; i--)
            {
                // Within each slice, points go from the highest angle to the lowest, and the
                // negated sine mirrors them across the X axis. With no tip, only two points per
                // tooth remain, one on the inner radius and one on the outer, giving a zigzag
                // edge.
                if (tipAngle > 0)
                {
                    verticies.Add(new DPoint3D(radius * (float)Math.Cos(angle * i + toothAngle * 2 + tipAngle),
                                                -radius * (float)Math.Sin(angle * i + toothAngle * 2 + tipAngle),
                                                0));
                    verticies.Add(new DPoint3D((radius - ToothHeight) * (float)Math.Cos(angle * i + toothAngle + tipAngle),
                                                -(radius - ToothHeight) * (float)Math.Sin(angle * i + toothAngle + tipAngle),
                                                0));
                }
                verticies.Add(new DPoint3D((radius - ToothHeight) * (float)Math.Cos(angle * i + toothAngle),
                                            -(radius - ToothHeight) * (float)Math.Sin(angle * i + toothAngle),
                                            0));
                verticies.Add(new DPoint3D(radius * (float)Math.Cos(angle * i),
                                            -radius * (float)Math.Sin(angle * i),
                                            0));

            }
            List<DSegment2D> segments = new List<DSegment2D>();
            for (int i = 0; i < verticies.Count; i++)
            {
                // The modulo links the last vertex back to the first and closes the outline. A
                // gear with tips gets four lines per tooth.
                DLine3D newLine = new DLine3D(verticies[i], verticies[(i + 1) % verticies.Count]);
                segments.Add(newLine);
            }
            // The vertices are centred on the origin, so they are converted from CC to the target
            // reference before the shape's position is added.
            segments = OffsetSegments(ConvertRef(segments,ReferenceLocation.CC,targetRef));


            return segments;
        }
    }
}
