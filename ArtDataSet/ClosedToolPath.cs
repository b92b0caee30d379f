/*
 * Models a closed machining path with a chosen start point, optional lead-in and lead-out paths,
 * and cached bounds padded by the tool's cut width. Lead segments are built lazily: the
 * LeadinSegments and LeadoutSegments getters call UpdateLeadinLeadout, which runs CalculateLeadin.
 * CalculateLeadin dispatches by lead type to line, radial-arc or angled-path builders. Each
 * builder tries the requested size, then smaller sizes, and without IgnoreRestrictions also later
 * start positions, until CheckLeadinLeadoutSafety accepts; the lead-out is placed at the overburn
 * end position. Setters and PropertyChanged handlers only raise the BoundsNeedUpdate and
 * mLeadinLeadoutOutOfDate flags, so the work happens on the next read. Tool settings such as cut
 * width, overburn and direction are looked up on the strategy's main tool by parameter name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

using CydeDor;
using CydeDor.Optimizations;
using SettingsData.Toolpathing;
using SettingsData;

namespace ArtDataSet
{
    /// <summary>
    /// The set of points on a curve that needs to be machined for a drag-knife shape.
    /// </summary>
    public partial class ClosedToolPath : LinearToolPath
    {
        #region Constructors

        /// <summary>
        /// create an Empty <see cref="ClosedToolPath"/> with the supplied sutting shape.
        /// </summary>
        /// <param name="parentShape">The parent shape passing on the toolpath</param>
        public ClosedToolPath(ClosedShape parentShape)
        {
            // Only the parent shape is set. The start stays at segment 0, position 0, and both
            // lead parameter fields are null, so a later lead calculation produces no lead-in and
            // skips the lead-out.
            mParentShape = parentShape;
        }

        /// <summary>
        /// Create a new <see cref="ClosedToolPath"/> as a copy of the given <see cref="ClosedToolPath"/>
        /// </summary>
        /// <param name="other">The <see cref="ClosedToolPath"/> to copy</param>
        public ClosedToolPath(ClosedToolPath other)
            : base(other)
        {
            // The start position, parent shape and inner flag are copied as values. Lead segments
            // are not copied; mLeadinLeadoutOutOfDate starts true, so this instance recalculates
            // them on first read.
            mParentShape = other.mParentShape;
            mStartPositionOnSegment = other.mStartPositionOnSegment;
            mStartSegmentNumber = other.mStartSegmentNumber;

            // New parameter objects are built from other's, so the two paths never share a
            // parameter instance. They are assigned straight to the fields rather than through
            // ReplaceLeadParameters, so no PropertyChanged handler is attached to them here.
            if (other.mLeadin != null)
                mLeadin = new LeadinParameters(other.mLeadin);

            if (other.mLeadout != null)
                mLeadout = new LeadoutParameters(other.mLeadout);

            mIsInnerToolpath = other.mIsInnerToolpath;

            // This must run before the circle copy below. DetermineIsCircular may fit and cache
            // the circle on other only now, and only after that does other.mCircularCutCentre hold
            // a value to copy.
            mIsCircular = new bool?(other.DetermineIsCircular());

            if (other.mCircularCutCentre != null)
                mCircularCutCentre = new DCircle2D(other.mCircularCutCentre);
        }

        /// <summary>
        /// Create an <see cref="ClosedToolPath"/> given a collection of 
        /// </summary>
        /// <param name="segments"></param>
        /// <param name="parentShape"></param>
        /// <param name="leadinParams"></param>
        /// <param name="startSegmentNumber"></param>
        /// <param name="startPositionOnSegment"></param>
        /// <param name="isInnerToolpath"></param>
        /// <remarks>
        /// <para>
        /// Leadin and leadout are initially set to 
        /// provide imediate engrave at start position of toolpath
        /// </para>
        /// </remarks>
        public ClosedToolPath(ICollection<DSegment2D> segments,
            ClosedShape parentShape, 
            LeadinParameters leadinParams, 
            int startSegmentNumber, 
            double startPositionOnSegment,
            bool isInnerToolpath)
            : base(segments)
        {
            // No lead-out parameters are taken, so mLeadout stays null and lead-out calculation is
            // skipped until SetLeadout supplies some. The parameters object is stored as given,
            // without attaching the change handler.
            mParentShape = parentShape;
            mLeadin = leadinParams;
            mStartSegmentNumber = startSegmentNumber;
            mStartPositionOnSegment = startPositionOnSegment;
            mIsInnerToolpath = isInnerToolpath;
        }

        /// <summary>
        /// Create an <see cref="ClosedToolPath"/> given a collection of 
        /// </summary>
        /// <param name="segments"></param>
        /// <param name="parentShape"></param>
        /// <param name="leadinParams"></param>
        /// <param name="leadoutParams"></param>
        /// <param name="startSegmentNumber"></param>
        /// <param name="startPositionOnSegment"></param>
        /// <param name="isInnerToolpath"></param>
        /// <remarks>
        /// <para>
        /// Leadin and leadout are initially set to 
        /// provide imediate engrave at start position of toolpath
        /// </para>
        /// </remarks>
        public ClosedToolPath(ICollection<DSegment2D> segments,
            ClosedShape parentShape,
            LeadinParameters leadinParams,
            LeadoutParameters leadoutParams,
            int startSegmentNumber,
            double startPositionOnSegment,
            bool isInnerToolpath)
            : base(segments)
        {
            // Same as the previous constructor, but with lead-out parameters. Both parameter
            // objects are stored as given, so later edits made through the caller's references are
            // seen by this path, though they raise no invalidation.
            mParentShape = parentShape;
            mLeadin = leadinParams;
            mLeadout = leadoutParams;
            mStartSegmentNumber = startSegmentNumber;
            mStartPositionOnSegment = startPositionOnSegment;
            mIsInnerToolpath = isInnerToolpath;
        }

        #endregion

        /// <summary>
        /// Bounds.NoBounds is the sentinel meaning "not yet computed". UpdateBounds computes the
        /// unpadded-path bounds only while this field still equals it.
        /// </summary>
        private Bounds mBoundsWithoutLeadin = Bounds.NoBounds;
        private Bounds mBounds;
        private SettingsData.Toolpathing.LeadinParameters mLeadin;
        private SettingsData.Toolpathing.LeadoutParameters mLeadout;
        private int mStartSegmentNumber;
        private double mStartPositionOnSegment;
        /// <summary>
        /// Starts true so that the first read of LeadinSegments or LeadoutSegments triggers a
        /// calculation.
        /// </summary>
        private bool mLeadinLeadoutOutOfDate = true;
        private LinkData mPreviousLink;
        private LinkData mNextLink;
        private bool mIsInnerToolpath;
        /// <summary>
        /// Null means circularity has not been determined yet. Once set, by DetermineIsCircular or
        /// SetIsCircular, the value is returned without refitting.
        /// </summary>
        private bool? mIsCircular;
        /// <summary>
        /// The circle fitted to the path by DetermineIsCircular. Its Centre and Radius drive the
        /// centre-based lead shortcuts in the line and arc lead builders.
        /// </summary>
        private CydeDor.DCircle2D mCircularCutCentre;
        private IList<CydeDor.DSegment2D> mLeadinSegments;
        private IList<CydeDor.DSegment2D> mLeadoutSegments;
        /// <summary>
        /// Used in the copy constructor and in both safety checks. Lead segments that come closer
        /// than half the cut width to these segments are rejected as self-collisions.
        /// </summary>
        private ClosedShape mParentShape;

        /// <summary>
        /// Whether this toolpath is for an out-hole (typically true) or an inner cavity (typically false)
        /// </summary>
        public bool IsInnerToolpath { get { return mIsInnerToolpath; } internal set { SetIsInnerToolpath(value); } }

        /// <summary>
        /// Plain assignment. A circularity result already cached in mIsCircular is kept, so
        /// DetermineIsCircular keeps returning it after this flag changes.
        /// </summary>
        internal void SetIsInnerToolpath(bool value)
        {
            mIsInnerToolpath = value;
        }

        /// <summary>
        /// Returns the cached answer when there is one. Otherwise it fits a circle to the path,
        /// stores both the circle and the result, and returns whether a fit was found.
        /// </summary>
        internal bool DetermineIsCircular()
        {
            if (mIsCircular != null)
                return mIsCircular.Value;

            // Only inner toolpaths are ever tested for circularity; for any other path false is
            // cached straight away and no circle is fitted.
            if (!IsInnerToolpath)
            {
                mIsCircular = false;
                return false;
            }

            // Each segment contributes its start point and its midpoint. A path of 4 segments
            // therefore gives 8 sample points for the fit.
            List<CydeDor.Vector2D> points = new List<CydeDor.Vector2D>();

            foreach (CydeDor.DSegment2D seg in this)
            {
                points.Add(seg.P1.ToVector2D());
                points.Add(seg.Midpoint.ToVector2D());
            }

            // The fit uses the global toolpathing tolerance. A null result means the samples do
            // not lie on one circle within that tolerance.
            mCircularCutCentre = CydeDor.Optimizations.Enclosures.CircleApproximation(points, Globals.ToolpathingTolerance);

            mIsCircular = (mCircularCutCentre != null);

            return mIsCircular.Value;
        }

        /// <summary>
        /// Overrides the cached result directly. DetermineIsCircular returns this value without
        /// fitting, so a true value should be paired with SetCircularCutCentre, because the lead
        /// builders read the circle's Radius when circularity is true.
        /// </summary>
        internal void SetIsCircular(bool value)
        {
            this.mIsCircular = value;
        }

        /// <summary>
        /// Direct access to the fitted circle. The setter does not touch mIsCircular.
        /// </summary>
        internal CydeDor.DCircle2D GetCircularCutCentre() { return mCircularCutCentre; }
        internal void SetCircularCutCentre(CydeDor.DCircle2D centre) { mCircularCutCentre = centre; }

        /// <summary>
        /// The  bounding box of this toolpath, including lead-in and lead-out paths,
        /// plus padding for cut-width.
        /// </summary>
        public override Bounds Bounds
        {
            // Both bounds getters share the one BoundsNeedUpdate flag, and UpdateBounds refreshes
            // mBounds. Reading either property clears the flag for both.
            get
            {
                if (BoundsNeedUpdate)
                {
                    // If cut width is defined, need to pad the bounds that are returned for collision detection:
                    UpdateBounds();
                    BoundsNeedUpdate = false;
                }
                return mBounds;
            }
        }

        /// <summary>
        /// The  bounding box of this toolpath, NOT including lead-in and lead-out paths.
        /// </summary>
        public override Bounds BoundsNoLeadins
        {
            // Returns the padded bounds of the path alone. Reading it can still recalculate the
            // lead segments, because UpdateBounds reads LeadinSegments and LeadoutSegments.
            get
            {
                if (BoundsNeedUpdate)
                {
                    // If cut width is defined, need to pad the bounds that are returned for collision detection:
                    UpdateBounds();
                    BoundsNeedUpdate = false;
                }
                return mBoundsWithoutLeadin;
            }
        }

        /// <summary>
        /// Cut width is the larger of the main tool's and, when pre-piercing is on, the
        /// pre-piercing tool's CutWidth, or 0 when there is no strategy or main tool. Everything is
        /// padded by half that width.
        /// </summary>
        private void UpdateBounds()
        {
            double cutWidth = 0;
            if (this.Strategy != null)
            {
                if (this.Strategy.MainTool != null)
                {
                    object cutWidthValue = ToolParameter.GetPropertyValue(this.Strategy.MainTool, ToolParameter.CutWidth.Name, typeof(double));
                    if (cutWidthValue != null)
                        cutWidth = (double)cutWidthValue;

                    // The pre-piercing tool only counts when the strategy enables pre-piercing.
                    // Then the wider of the two tools decides the padding: main 3 and pre-pierce 5
                    // gives 5, a pad of 2.5.
                    if (this.Strategy.HasPrePiercing && this.Strategy.PrepiercingTool != null)
                    {

                        double prepierceCutWidth = 0;
                        cutWidthValue = ToolParameter.GetPropertyValue(this.Strategy.PrepiercingTool, ToolParameter.CutWidth.Name, typeof(double));
                        if (cutWidthValue != null)
                            prepierceCutWidth = (double)cutWidthValue;

                        if (prepierceCutWidth > cutWidth)
                            cutWidth = prepierceCutWidth;

                    }
                }
            }

            // The unpadded-path bounds are computed only while the field holds the NoBounds
            // sentinel. Later calls reuse the stored value, and only the lead and link part below
            // is recomputed each time.
            if (mBoundsWithoutLeadin == Bounds.NoBounds)
            {
                Bounds myBounds = Bounds.GetBounds(this);
                mBoundsWithoutLeadin = myBounds.Pad2D(cutWidth / 2);
            }

            // Reading these properties may run the full lead calculation first, when
            // mLeadinLeadoutOutOfDate is set.
            Bounds leadinBounds = Bounds.GetBounds(LeadinSegments) + Bounds.GetBounds(LeadoutSegments);

            // The path of the outgoing link counts toward this path's bounds. For that reason
            // SetNextLink subscribes OnLinkPropertyChanged, which marks the bounds for update.
            if (NextLink != null && NextLink.LinkPath != null)
            {
                leadinBounds = leadinBounds + Bounds.GetBounds(NextLink.LinkPath);
            }

            leadinBounds = leadinBounds.Pad2D(cutWidth / 2);

            // The result combines the padded path bounds with the padded lead and link bounds.
            // With cut width 4, both parts are padded by 2.
            mBounds = mBoundsWithoutLeadin + leadinBounds;
        }

        #region Calculate Leadin / Leadout 

        /// <summary>
        /// Calculate and return lead-in for this toolpath, using the current leadin and leadout parameters.
        /// Overload displays no progress or safety information.
        /// </summary>
        public IList<DSegment2D> CalculateLeadin(int startSegmentNumber, double startPositionOnSegment)
        {
            // This overload computes on local values and keeps none of the results. Start segment
            // and position are value parameters, so a start moved by the search is lost, and only
            // the lead-in list is returned.
            IList<DSegment2D> leadinSegments;
            IList<DSegment2D> leadoutSegments;
            // New parameter objects are passed by ref, so any replacement made by the builders
            // (for example a shortened Length) lands in these locals and never in mLeadin or
            // mLeadout.
            SettingsData.Toolpathing.LeadinParameters leadin = new LeadinParameters(mLeadin);
            SettingsData.Toolpathing.LeadoutParameters leadout = new LeadoutParameters(mLeadout);
            CalculateLeadin(ref leadin,
                            ref leadout,
                            ref startSegmentNumber,
                            ref startPositionOnSegment, 
                            GetLeadinToolpathingDirectionCounterClockwise(),
                            false,
                            null,
                            out leadinSegments,
                            out leadoutSegments,
                            Globals.ToolpathingTolerance);
            // The lead-out computed alongside is discarded. No shape avoidance is applied, and the
            // global tolerance is used.
            return leadinSegments;
        }

        /// <summary>
        /// Calculate the lead-in and lead-out segments
        /// </summary>
        /// <param name="leadin">The lead-in parameters to use, some parameters may be modified to ensure they apply to this toolpath</param>
        /// <param name="leadout">The lead-out parameters to use, some parameters may be modified to ensure they apply to this toolpath</param>
        /// <param name="startSegmentNumber">The segment number to start the lead-in on, this may be modified if needed</param>
        /// <param name="startPositionOnSegment">The position along the segment to start the lead-in on, this may be modified if needed</param>
        /// <param name="counterClockwise">Whether to use clockwise or counter-clockwise toolpathing at the starting position</param>
        /// <param name="avoidingOtherShapes">Whether this lead-in should avoid other shapes</param>
        /// <param name="otherShapesToAvoid">The set of other shapes to avoid, or null to avoid none</param>
        /// <param name="leadinSegments">The calculated lead-in segments</param>
        /// <param name="leadoutSegments">The calculated lead-out segments</param>
        /// <param name="tolerance">The radial tolerance to use for calculations</param>
        public void CalculateLeadin(ref LeadinParameters leadin, ref LeadoutParameters leadout, 
            ref int startSegmentNumber, ref double startPositionOnSegment, bool counterClockwise, 
            bool avoidingOtherShapes, IEnumerable<Entity> otherShapesToAvoid,
            out IList<DSegment2D> leadinSegments, out IList<DSegment2D> leadoutSegments, double tolerance)
        {
            // Each exit path must assign both out lists. Presetting the lead-out lets the finally
            // block test it for null.
            leadoutSegments = null;

            // A single zero-length segment is a point with no tangent, and without a main tool
            // there are no cut-width or lead settings to read. In both cases neither lead is
            // produced.
            if ((Count == 1 && this[0].P1 == this[0].P2) || Strategy.MainTool == null)
            {
                leadinSegments = null;
                return;
            }

            try
            {
                // A lead-in is absent when its parameters are null or of type None, when a line or
                // arc-tangent lead has zero Length, when a radial arc has zero ArcAngle, or when
                // the tool type has no HasLeadin property.
                if (leadin == null || leadin.Type == LeadinType.None
                    || ((leadin.Type == LeadinType.ArcTangent || (leadin.Type == LeadinType.LineTangent)) && leadin.Length == 0)
                    || (leadin.Type == LeadinType.ArcRadial && leadin.ArcAngle == 0)
                    || Strategy.MainTool.GetType().GetProperty(ToolParameter.HasLeadin.Name) == null
                    )
                {
                    // No leadin parameters set, no leadin to calculate:

                    leadinSegments = null;

                    int endSegmentNumber;
                    double endPositionOnSegment;
                    // The lead-out belongs at the end of cutting, which is the start point moved
                    // by the signed overburn, not at the start point itself.
                    GetEndCoordinates(startSegmentNumber, startPositionOnSegment, out endSegmentNumber, out endPositionOnSegment);

                    if (leadout != null)
                    {
                        // Calculate leadout:
                        leadoutSegments = CalculateLeadout(ref leadout, endSegmentNumber, endPositionOnSegment, counterClockwise, avoidingOtherShapes, otherShapesToAvoid, tolerance);
                    }
                    else
                    {
                        // No leadout to calculate:
                        leadoutSegments = null;
                    }

                    leadinSegments = null;
                    return;
                }

                // Calculate Leadin:
                switch(leadin.Type)
                {
                    // A straight lead-in, possibly shortened or moved along the path by the search
                    // in CalculateLineLeadin.
                    case LeadinType.LineTangent:
                        leadinSegments = CalculateLineLeadin(ref leadin, ref leadout, 
                                        ref startSegmentNumber, ref startPositionOnSegment, 
                                        counterClockwise, avoidingOtherShapes,
                                        otherShapesToAvoid, out leadoutSegments, tolerance);
                        break;
                    // A radial arc lead-in, possibly with a reduced Radius or a moved start.
                    case LeadinType.ArcRadial:
                        leadinSegments = CalculateArcLeadin(ref leadin, ref leadout, 
                                        ref startSegmentNumber, ref startPositionOnSegment, 
                                        counterClockwise, avoidingOtherShapes,
                                        otherShapesToAvoid, out leadoutSegments, tolerance);
                        break;
                    case LeadinType.ArcTangent:
                        // An arc-tangent lead at exactly 90 degrees is handled by the
                        // straight-line builder instead of the angled-path builder.
                        if (leadin.Angle == 90)
                            goto case LeadinType.LineTangent;    // Since an arc with 90 degrees of arc sweep is the same as a tangent line.
                        // The angled-path builder returns its lists through out parameters, unlike
                        // the other two builders.
                        LineArcLeadin(ref leadin, ref leadout, 
                                        ref startSegmentNumber, ref startPositionOnSegment, 
                                        counterClockwise, avoidingOtherShapes,
                                        otherShapesToAvoid , out leadinSegments, 
                                        out leadoutSegments, tolerance);
                        break;
                    default:
                        // Any other lead type reaches here. The finally block still runs before
                        // the exception leaves this method.
                        throw new InvalidOperationException("Unexpected Leadin type");
                }
            }
            finally
            {

                // Runs whenever no lead-out has been produced so far. That covers a builder that
                // found no safe lead-in (its lead-out is then null) and a thrown exception. The
                // lead-out is then built on its own, without a matching lead-in.
                if (leadoutSegments == null && leadout != null)
                { 
                    // Calculate leadout if possible:
                    if ((leadout.Type == LeadinType.ArcRadial && leadout.Radius > 0)
                        || (leadout.Type == LeadinType.ArcTangent && leadout.Length > 0)
                        || (leadout.Type == LeadinType.LineTangent && leadout.Length > 0)
                        )
                    {
                        int endSegmentNumber;
                        double endPositionOnSegment;
                        // The start values may already have been moved by the lead-in search, so
                        // the end position follows the start that was finally chosen.
                        GetEndCoordinates(startSegmentNumber, startPositionOnSegment, out endSegmentNumber, out endPositionOnSegment);

                        if (leadout != null)
                        {
                            // Calculate leadout:
                            leadoutSegments = CalculateLeadout(ref leadout, endSegmentNumber, endPositionOnSegment, counterClockwise, avoidingOtherShapes, otherShapesToAvoid, tolerance);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds an arc-tangent lead-in with SpiralPath.AngledShiftedPath. The final true argument
        /// marks a lead-in, while CalculateTangentLeadout passes false. If no safe result is found,
        /// leadinSegments ends as null and leadoutSegments as the null left by the first failed
        /// check.
        /// </summary>
        private void LineArcLeadin(ref LeadinParameters leadin, ref LeadoutParameters leadout, ref int startSegmentNumber, ref double startPositionOnSegment, bool counterClockwise, bool avoidingOtherShapes, IEnumerable<Entity> otherShapesToAvoid, out IList<DSegment2D> leadinSegments, out IList<DSegment2D> leadoutSegments, double tolerance)
        {
            // The point on the path where cutting begins. It is also passed to the angled path as
            // its anchor.
            DPoint2D startPoint = this[startSegmentNumber].GetPoint2D(startPositionOnSegment);
            // The angle setting is in degrees and is converted to radians. Reverse V-cut paths
            // mirror it by negating it, so that the lead still approaches from the correct side.
            if (IsVCutReversePath)
                leadinSegments = SpiralPath.AngledShiftedPath(this, -leadin.Angle * Math.PI / 180, startPoint, startSegmentNumber, startPositionOnSegment, leadin.Length, tolerance, counterClockwise, true);
            else
                leadinSegments = SpiralPath.AngledShiftedPath(this, leadin.Angle * Math.PI / 180, startPoint, startSegmentNumber, startPositionOnSegment, leadin.Length, tolerance, counterClockwise, true);

            // On success the lead-in and the lead-out from the check are kept as they are, and the
            // caller's parameters are left untouched.
            if (CheckLeadinLeadoutSafety(leadinSegments, ref leadout, startSegmentNumber, startPositionOnSegment, counterClockwise, avoidingOtherShapes, otherShapesToAvoid, out leadoutSegments, tolerance))
                return;

            // The cut width becomes the step size for shrinking and shifting. Widths of 1 or less
            // are replaced by a tenth of the lead length, so a length of 20 gives steps of 2.
            double cutwidth = (double)ToolParameter.GetPropertyValue(Strategy.MainTool, ToolParameter.CutWidth.Name, typeof(double));
            if (cutwidth <= 1)
                cutwidth = leadin.Length / 10.0;

            if (leadin.IgnoreRestrictions)
            {
                // Restrictions are ignored, so the start point stays fixed and only the length
                // shrinks. Length 20 with step 2 tries 18, 16 and so on down to 2. The leadin
                // parameters object is not updated to the length that was accepted.
                double radius = leadin.Length - cutwidth; // start one increment smaller than first radius we tried
                while (radius > 0)
                {
                    IList<DSegment2D> segments;

                    if (IsVCutReversePath)
                        segments = SpiralPath.AngledShiftedPath(this, -leadin.Angle * Math.PI / 180, startPoint, startSegmentNumber, startPositionOnSegment, radius, tolerance, counterClockwise, true);
                    else
                        segments = SpiralPath.AngledShiftedPath(this, leadin.Angle * Math.PI / 180, startPoint, startSegmentNumber, startPositionOnSegment, radius, tolerance, counterClockwise, true);

                    IList<DSegment2D> leadoutOut;
                    if (CheckLeadinLeadoutSafety(segments, ref leadout, startSegmentNumber, startPositionOnSegment, counterClockwise, avoidingOtherShapes, otherShapesToAvoid, out leadoutOut, tolerance))
                    {
                        leadinSegments = segments;
                        leadoutSegments = leadoutOut;
                        return;
                    }

                    radius -= cutwidth;
                }
            }
            else
            {
                // The outer loop shrinks the length and the inner loop walks the start along the
                // whole perimeter in cut-width steps. Length 20, step 2 and perimeter 100 allow up
                // to 10 × 50 tries. The first safe pair wins.
                double totalLength = Methods.Length2D(this);
                double length = leadin.Length;
                while (length > 0)
                {
                    double offset = 0;
                    while (offset < totalLength)
                    {
                        int segNum;
                        double posOnSeg;
                        // Finds the path point that lies offset units along the path from the
                        // original start. Offset 0 retries the original start at the current
                        // length.
                        ToolPath.GetNextPoint(this, startSegmentNumber, startPositionOnSegment, offset, out segNum, out posOnSeg);

                        DPoint2D startPt = this[segNum].GetPoint2D(posOnSeg);

                        IList<DSegment2D> segments = SpiralPath.AngledShiftedPath(this, (IsVCutReversePath ? -leadin.Angle : leadin.Angle) * Math.PI / 180, startPt, segNum, posOnSeg, length, tolerance, counterClockwise, true);

                        IList<DSegment2D> leadoutOut;
                        if (CheckLeadinLeadoutSafety(segments, ref leadout, segNum, posOnSeg, counterClockwise, avoidingOtherShapes, otherShapesToAvoid, out leadoutOut, tolerance))
                        {
                            leadinSegments = segments;
                            leadoutSegments = leadoutOut;
                            startSegmentNumber = segNum;
                            startPositionOnSegment = posOnSeg;
                            return;
                        }

                        // Offsets stay below the total length, so each start position around the
                        // closed path is tried once for each length.
                        offset += cutwidth;
                    }

                    length -= cutwidth;
                }
            }

            // No safe lead-in was found at any length or position; the start values are left
            // unchanged.
            leadinSegments = null;
        }

        /// <summary>
        /// Calculation of the leadin for a tangent line
        /// </summary>
        /// <param name="leadin">The lead-in parameters to calculate with</param>
        /// <param name="leadout">The lead-out parameters to calculate with</param>
        /// <param name="startSegmentNumber">The starting segment number to use or store the resulting segment</param>
        /// <param name="startPositionOnSegment">The starting position on segment to use or store the resulting position</param>
        /// <param name="counterClockwise">Whether the toolpath should be counter-clockwised or clockwise</param>
        /// <param name="avoidingOtherShapes">Whether this leadin/out should avoid other shapes</param>
        /// <param name="otherShapesToAvoid">If avoiding other shapes, the collection of shapes to avoid</param>
        /// <param name="leadoutSegments">The resulting lead-out segments</param>
        /// <param name="tolerance">The radial tolerance to use in calculations</param>
        /// <returns>The resulting lead-in segments</returns>
        private IList<DSegment2D> CalculateLineLeadin(ref LeadinParameters leadin, ref LeadoutParameters leadout, ref int startSegmentNumber, ref double startPositionOnSegment, bool counterClockwise, bool avoidingOtherShapes, IEnumerable<Entity> otherShapesToAvoid, out IList<DSegment2D> leadoutSegments, double tolerance)
        {
            // For an inner path fitted as a circle, a lead-in at least half the radius long is
            // replaced by a straight line from the circle's centre. A radius of 10 with a length
            // of 6 takes this branch, since 6 ≥ 5.
            if (DetermineIsCircular() && leadin.Length >= mCircularCutCentre.Radius / 2)
            {
                List<DSegment2D> centreSegments = new List<DSegment2D>();
                // The centre line is never passed to CheckLeadinLeadoutSafety, and the leadin
                // parameters are not changed to its real length.
                centreSegments.Add(new DLine2D(mCircularCutCentre.Centre, this[startSegmentNumber].GetPoint2D(startPositionOnSegment)));

                int endSegNum;
                double endPosOnseg;
                GetEndCoordinates(startSegmentNumber, startPositionOnSegment, out endSegNum, out endPosOnseg);
                // The lead-out is computed directly here, with shape avoidance as requested,
                // rather than through the lead-in safety check.
                leadoutSegments = CalculateLeadout(ref leadout, endSegNum, endPosOnseg, counterClockwise, avoidingOtherShapes, otherShapesToAvoid, tolerance);

                return centreSegments;
            }

            // The first attempt uses the requested length and angle at the requested start.
            DLine2D leadinPath = CreateLinearLeadin(leadin.Length, leadin.Angle, startSegmentNumber, startPositionOnSegment, counterClockwise);

            List<DSegment2D> segments = new List<DSegment2D>();
            segments.Add(leadinPath);

            if (CheckLeadinLeadoutSafety(segments, ref leadout, startSegmentNumber, startPositionOnSegment, counterClockwise, avoidingOtherShapes, otherShapesToAvoid, out leadoutSegments, tolerance))
                return segments;

            // Step size, with the same rule as in LineArcLeadin: cut widths of 1 or less become a
            // tenth of the requested length.
            double cutwidth = (double)ToolParameter.GetPropertyValue(Strategy.MainTool, ToolParameter.CutWidth.Name, typeof(double));
            if (cutwidth <= 1)
                cutwidth = leadin.Length / 10.0;

            if (leadin.IgnoreRestrictions)
            {
                // Keeps the start fixed and shortens the line one step at a time, beginning one
                // step below the length already tried.
                double length = leadin.Length - cutwidth;
                while (length > 0)
                {
                    DLine2D path = CreateLinearLeadin(length, leadin.Angle, startSegmentNumber, startPositionOnSegment, counterClockwise);
                    segments.Clear();
                    segments.Add(path);

                    if (CheckLeadinLeadoutSafety(segments, ref leadout, startSegmentNumber, startPositionOnSegment, counterClockwise, avoidingOtherShapes, otherShapesToAvoid, out leadoutSegments, tolerance))
                    {
                        // A new parameter object carries the accepted length back through the ref,
                        // so the caller's original object is not modified.
                        leadin = new LeadinParameters(leadin);
                        leadin.Length = length;
                        return segments;
                    }

                    length -= cutwidth;
                }
            }
            else
            {
                // Without IgnoreRestrictions, the start may move: for each length from the full
                // value downwards, every offset along the path is tried in cut-width steps.
                double totalLength = Methods.Length2D(this);
                double length = leadin.Length;
                while (length > 0)
                {
                    double offset = 0;
                    while (offset < totalLength)
                    {
                        int segNum;
                        double posOnSeg;
                        ToolPath.GetNextPoint(this, startSegmentNumber, startPositionOnSegment, offset, out segNum, out posOnSeg);

                        DLine2D path = CreateLinearLeadin(length, leadin.Angle, segNum, posOnSeg, counterClockwise);
                        segments.Clear();
                        segments.Add(path);

                        if (CheckLeadinLeadoutSafety(segments, ref leadout, segNum, posOnSeg, counterClockwise, avoidingOtherShapes, otherShapesToAvoid, out leadoutSegments, tolerance))
                        {
                            // Both the moved start and the shortened length are returned through
                            // the ref parameters. UpdateLeadinLeadout passes the start fields
                            // themselves.
                            startSegmentNumber = segNum;
                            startPositionOnSegment = posOnSeg;
                            leadin = new LeadinParameters(leadin);
                            leadin.Length = length;
                            return segments;
                        }

                        offset += cutwidth;
                    }

                    length -= cutwidth;
                }
            }

            // Null tells CalculateLeadin that no safe line lead-in exists. Its lead-out is then
            // null from the last failed check, so the finally block may build one on its own.
            return null;
        }

        /// <summary>
        /// Returns a line that ends at the start point and begins length units away, at
        /// angleFromPath degrees from the path tangent there. The tangent is reversed for clockwise
        /// cutting, and the angle's sign is flipped for reverse V-cut paths.
        /// </summary>
        private DLine2D CreateLinearLeadin(double length, double angleFromPath, int startSegmentNumber, double startPositionOnSegment, bool counterClockwise)
        {
            DPoint2D startPoint = this[startSegmentNumber].GetPoint2D(startPositionOnSegment);
            Vector2D startTangent = this[startSegmentNumber].TangentAt2D(startPositionOnSegment);

            double leadinAngle;
            // Reverse V-cut paths subtract the angle where normal paths add it, and the reverse,
            // which mirrors the lead to the other side of the tangent.
            if (IsVCutReversePath)
            {
                if (counterClockwise)
                {
                    leadinAngle = Math.Atan2(startTangent.Y, startTangent.X) - angleFromPath * Math.PI / 180;
                }
                else
                {
                    leadinAngle = Math.Atan2(-startTangent.Y, -startTangent.X) + angleFromPath * Math.PI / 180;
                }
            }
            else
            {
                if (counterClockwise)
                {
                    // With a tangent of (1,0) and 30 degrees, leadinAngle = atan2(0,1) + π/6 ≈
                    // 0.524 radians.
                    leadinAngle = Math.Atan2(startTangent.Y, startTangent.X) + angleFromPath * Math.PI / 180;
                }
                else
                {
                    leadinAngle = Math.Atan2(-startTangent.Y, -startTangent.X) - angleFromPath * Math.PI / 180;
                }
            }

            DLine2D leadinPath;
            Vector2D v = startPoint.ToVector2D();
            // The line runs from the offset point to the start point, so its P1 is where piercing
            // happens (StartPoint) and its P2 is on the path (ConnectionPoint).
            leadinPath = new DLine2D(new DPoint2D(v.Plus(new Vector2D(leadinAngle).Times(length))), startPoint);
            return leadinPath;
        }

        /// <summary>
        /// Builds a radial arc lead-in. It uses the same structure as CalculateLineLeadin, but it
        /// shrinks Radius rather than Length and uses the circle shortcut for large radii.
        /// </summary>
        private IList<DSegment2D> CalculateArcLeadin(ref LeadinParameters leadin, ref LeadoutParameters leadout, ref int startSegmentNumber, ref double startPositionOnSegment, bool counterClockwise, bool avoidingOtherShapes, IEnumerable<Entity> otherShapesToAvoid, out IList<DSegment2D> leadoutSegments, double tolerance)
        {
            List<DSegment2D> leadinSegments = new List<DSegment2D>();

            // For a circular inner path, a requested radius of at least half the fitted radius is
            // replaced by an arc about the circle's centre. Its direction argument is −1 for
            // counter-clockwise cutting and 1 otherwise.
            if (DetermineIsCircular() && leadin.Radius >= mCircularCutCentre.Radius / 2)
            {
                // As with the centre line, this arc is not passed through the safety check, and
                // the leadin parameters are not changed.
                leadinSegments.Add(new DArc2D(mCircularCutCentre.Centre, this[startSegmentNumber].GetPoint2D(startPositionOnSegment), counterClockwise ? -1 : 1));

                int endSegNum;
                double endPosOnseg;
                GetEndCoordinates(startSegmentNumber, startPositionOnSegment, out endSegNum, out endPosOnseg);
                leadoutSegments = CalculateLeadout(ref leadout, endSegNum, endPosOnseg, counterClockwise, avoidingOtherShapes, otherShapesToAvoid, tolerance);

                return leadinSegments;
            }

            // The first attempt uses the requested radius and sweep at the requested start.
            DArc2D leadinArc = CreateRadialArcLeadin(leadin.Radius, leadin.ArcAngle, startSegmentNumber, startPositionOnSegment, counterClockwise);

            leadinSegments.Add(leadinArc);

            if (CheckLeadinLeadoutSafety(leadinSegments, ref leadout, startSegmentNumber, startPositionOnSegment, counterClockwise, avoidingOtherShapes, otherShapesToAvoid, out leadoutSegments, tolerance))
                return leadinSegments;

            // Step size: cut widths of 1 or less become a tenth of the requested radius, so a
            // radius of 8 steps by 0.8.
            double cutwidth = (double)ToolParameter.GetPropertyValue(Strategy.MainTool, ToolParameter.CutWidth.Name, typeof(double));
            if (cutwidth <= 1)
                cutwidth = leadin.Radius / 10.0;

            if (leadin.IgnoreRestrictions)
            {
                // try again with smaller radii
                double radius = leadin.Radius - cutwidth; // start one increment smaller than first radius we tried
                while (radius > 0)
                {
                    DArc2D arc = CreateRadialArcLeadin(radius, leadin.ArcAngle, startSegmentNumber, startPositionOnSegment, counterClockwise);
                    leadinSegments.Clear();
                    leadinSegments.Add(arc);
                    if (CheckLeadinLeadoutSafety(leadinSegments, ref leadout, startSegmentNumber, startPositionOnSegment, counterClockwise, avoidingOtherShapes, otherShapesToAvoid, out leadoutSegments, tolerance))
                    {
                        leadin = new LeadinParameters(leadin);
                        leadin.Radius = radius;
                        return leadinSegments;
                    }
                    radius -= cutwidth;
                }
            }
            else
            {
                // Here the outer loop starts at the full radius, so offset 0 retries the original
                // arc once more before the start is moved along the path.
                double totalLength = Methods.Length2D(this);
                double radius = leadin.Radius;
                while (radius > 0)
                {
                    double offset = 0;
                    while (offset < totalLength)
                    {
                        int segNum;
                        double posOnSeg;
                        ToolPath.GetNextPoint(this, startSegmentNumber, startPositionOnSegment, offset, out segNum, out posOnSeg);

                        DArc2D arc = CreateRadialArcLeadin(radius, leadin.ArcAngle, segNum, posOnSeg, counterClockwise);
                        leadinSegments.Clear();
                        leadinSegments.Add(arc);
                        if (CheckLeadinLeadoutSafety(leadinSegments, ref leadout, segNum, posOnSeg, counterClockwise, avoidingOtherShapes, otherShapesToAvoid, out leadoutSegments, tolerance))
                        {
                            // The accepted radius and the moved start are returned through the ref
                            // parameters, together with the matching lead-out.
                            leadin = new LeadinParameters(leadin);
                            leadin.Radius = radius;
                            startSegmentNumber = segNum;
                            startPositionOnSegment = posOnSeg;
                            return leadinSegments;
                        }
                        offset += cutwidth;
                    }

                    radius -= cutwidth;
                }
            }

            return null;
        }

        /// <summary>
        /// The pivot lies radius units along the path normal from the start point, so the start
        /// point is on the arc's circle. The start angle, atan2 of the negated normal, points from
        /// the pivot back to that start point.
        /// </summary>
        private DArc2D CreateRadialArcLeadin(double radius, double arcAngle, int startSegmentNumber, double startPositionOnSegment, bool counterClockwise)
        {
            DPoint2D startPoint = this[startSegmentNumber].GetPoint2D(startPositionOnSegment);
            Vector2D startTangent = this[startSegmentNumber].TangentAt2D(startPositionOnSegment);
            if (IsVCutReversePath)
            {
                // Reverse V-cut paths take the normal on the other side of the tangent and use the
                // opposite sweep sign for each direction.
                Vector2D startNormal = startTangent.RotateNeg90();
                // Example: start (0,0), normal (0,1) and radius 5 give pivot (0,5) and start angle
                // atan2(−1,0) = −π/2, which points from the pivot to (0,0).
                DPoint2D pivot = new DPoint2D(startPoint.ToVector2D().Plus(startNormal.Times(radius)));
                DArc2D arc;
                if (counterClockwise)
                    arc = new DArc2D(pivot, radius, Math.Atan2(-startNormal.Y, -startNormal.X), -arcAngle * Math.PI / 180);
                else
                    arc = new DArc2D(pivot, radius, Math.Atan2(-startNormal.Y, -startNormal.X), arcAngle * Math.PI / 180);
                // Swap is applied to lead-in arcs, while CreateRadialArcLeadout builds its arcs
                // the same way without it.
                arc.Swap();
                return arc;
            }
            else
            {
                // The normal is the tangent turned by Rotate90. The sweep is positive for
                // counter-clockwise cutting and negative otherwise.
                Vector2D startNormal = startTangent.Rotate90();
                DPoint2D pivot = new DPoint2D(startPoint.ToVector2D().Plus(startNormal.Times(radius)));
                DArc2D arc;
                if (counterClockwise)
                    arc = new DArc2D(pivot, radius, Math.Atan2(-startNormal.Y, -startNormal.X), arcAngle * Math.PI / 180);
                else
                    arc = new DArc2D(pivot, radius, Math.Atan2(-startNormal.Y, -startNormal.X), -arcAngle * Math.PI / 180);
                arc.Swap();
                return arc;
            }
        }

        /// <summary>
        /// Returns true when the lead-in is acceptable and a lead-out, possibly shortened, is also
        /// acceptable; that lead-out is returned in leadoutSegments. Every false return sets
        /// leadoutSegments to null. Null or empty lead-ins skip straight to the lead-out check.
        /// </summary>
        private bool CheckLeadinLeadoutSafety(IList<DSegment2D> leadinSegments, ref LeadoutParameters leadout, int startSegmentNumber, double startPositionOnSegment, bool counterClockwise, bool avoidingOtherShapes, IEnumerable<Entity> otherShapesToAvoid, out IList<DSegment2D> leadoutSegments, double tolerance)
        {
            // Safety checks of the lead-in only apply when there are lead-in segments
            if (leadinSegments != null && leadinSegments.Count > 0)
            {
                // Read as double? so that a missing CutWidth counts as 0 instead of failing a
                // cast.
                double? mainCutWidth = (double?)ToolParameter.GetPropertyValue(Strategy.MainTool, ToolParameter.CutWidth.Name, typeof(double?));
                double cutWidth = mainCutWidth ?? 0;

                // Centre-line engraving is decided from the main tool's width before the
                // pre-piercing width is applied. A main width of 0 with a pre-piercing width of 5
                // still skips the self-collision test.
                bool centreLineEngraving = (Strategy.CentreLineEngraving || cutWidth == 0);

                if (Strategy.HasPrePiercing && Strategy.PrepiercingTool != null)
                {
                    double? prepierceCutWidth = (double?)ToolParameter.GetPropertyValue(Strategy.PrepiercingTool, ToolParameter.CutWidth.Name, typeof(double?));
                    cutWidth = Math.Max(cutWidth, prepierceCutWidth ?? 0);
                }

                // Very small widths are raised so that the thresholds below stay above zero. With
                // tolerance 0.01, a width of 0.015 gives 0.0075 ≤ 0.01, so the width becomes 0.02.
                if (cutWidth / 2 <= tolerance)
                    cutWidth = 2 * tolerance;

                // A lead-in is rejected when it comes closer to the parent shape than half the cut
                // width less the tolerance. A width of 4 with tolerance 0.01 rejects distances
                // below 1.99.
                if (!centreLineEngraving)
                {
                    // Check if this new lead-in creates any new self-collisions:
                    if (Methods.MinDistance2D(leadinSegments, mParentShape.Segments) < cutWidth / 2 - tolerance)
                    {
                        leadoutSegments = null;
                        return false;
                    }
                }

                bool? isCounterClockwise = null;
                // The check applies only when the lead-in begins off the path. That start must lie
                // outside a counter-clockwise path and inside a clockwise one, with the
                // orientation flipped for reverse V-cut paths.
                if (Methods.MinDistance2D(this, leadinSegments[0].P1) > tolerance)
                {
                    isCounterClockwise = Methods.IsPathCounterClockWise(this);
                    if (IsVCutReversePath)
                        isCounterClockwise = !isCounterClockwise;

                    // If lead-in doesn't terminate on toolpath, require that it do so on other side of toolpath
                    if (isCounterClockwise.Value == Methods.IsWithin2D(this, leadinSegments[0].P1))
                    {
                        leadoutSegments = null;
                        return false;
                    }
                }

                // The same side rule is applied to the midpoint of the first segment, which
                // catches leads whose start is on the correct side while their body crosses over.
                if (Methods.MinDistance2D(this, leadinSegments[0].Midpoint) > tolerance)
                {
                    if (isCounterClockwise == null)
                    {
                        isCounterClockwise = Methods.IsPathCounterClockWise(this);
                        if (IsVCutReversePath)
                            isCounterClockwise = !isCounterClockwise;
                    }
                    // If lead-in doesn't terminate on toolpath, require that it do so on other side of toolpath
                    if (isCounterClockwise == Methods.IsWithin2D(this, leadinSegments[0].Midpoint) && isCounterClockwise != null)
                    {
                        leadoutSegments = null;
                        return false;
                    }
                }

                // Shapes in the avoid list are expanded breadth-first: complex shapes are replaced
                // by their components until only simple shapes remain.
                if (avoidingOtherShapes && otherShapesToAvoid != null)
                {
                    Bounds leadinBounds = Bounds.GetBounds(leadinSegments);

                    // Check if this new lead-in creates any new collisions with other shapes that may be cut:
                    List<Entity> shapesToCheck = new List<Entity>(otherShapesToAvoid);
                    while (shapesToCheck.Count > 0)
                    {
                        Entity shape = shapesToCheck[0];
                        // Each shape is locked while it is removed from the list and measured.
                        lock (shape)
                        {
                            shapesToCheck.RemoveAt(0);

                            IComplexShape complex = shape as IComplexShape;
                            if (complex == null)
                            {
                                // The cheap bounds-to-bounds distance is a pre-filter. The
                                // segment-level distance is computed only when the boxes are
                                // within the threshold.
                                if (Methods.MinDistance2D(leadinBounds, shape.BasicBounds) < cutWidth / 2 - tolerance)
                                {
                                    if (Methods.MinDistance2D(leadinSegments, shape.Segments) < cutWidth / 2 - tolerance)
                                    {
                                        leadoutSegments = null;
                                        return false;
                                    }
                                }
                            }
                            else
                            {
                                shapesToCheck.AddRange(complex.ComponentShapes); // add the component shapes
                            }
                        }
                    }
                }
            }

            // this lead-in looks good, will it create a problem with the lead-out:
            int leadoutEndSegmentNumber;
            double leadoutEndPositionOnSegment;
            // The lead-out must start where cutting ends, so the end point comes from the start
            // under test plus the overburn.
            GetEndCoordinates(startSegmentNumber, startPositionOnSegment, out leadoutEndSegmentNumber, out leadoutEndPositionOnSegment);

            // Without lead-out parameters, the lead-in alone decides, and no lead-out is produced.
            if (leadout == null)
            {
                leadoutSegments = null;
                return true;
            }
            // The lead-out is computed on a new parameter object, so a shortened lead-out changes
            // the caller's parameters only when the check below passes.
            SettingsData.Toolpathing.LeadoutParameters newLeadout = new LeadoutParameters(leadout);
            leadoutSegments = CalculateLeadout(ref newLeadout, leadoutEndSegmentNumber, leadoutEndPositionOnSegment, counterClockwise, false, null, tolerance);
            // The lead-out is built without shape avoidance, but it is checked against the other
            // shapes here. An empty or null lead-out passes.
            if (CheckLeadoutSafety(leadoutSegments, avoidingOtherShapes, otherShapesToAvoid, tolerance))
            {
                leadout = newLeadout;
                return true;
            }

            // Leadout has no safe calculation
            leadoutSegments = null;
            return false;
        }

        /// <summary>
        /// Given a starting position along this closed toolpath, calculate what the corresponding ending 
        /// postion would be.
        /// </summary>
        /// <param name="startSegmentNumber"></param>
        /// <param name="startPositionOnSegment"></param>
        /// <param name="endSegmentNumber"></param>
        /// <param name="endPositionOnSegment"></param>
        public void GetEndCoordinates(int startSegmentNumber, double startPositionOnSegment, out int endSegmentNumber, out double endPositionOnSegment)
        {
            // The end lies the overburn distance past the start. The sign is flipped for
            // counter-clockwise cutting, and the signed value is handed to ToolPath.GetNextPoint
            // as its offset.
            bool counterClockwise = GetLeadinToolpathingDirectionCounterClockwise();
            double overburn = GetOverburn();
            if (counterClockwise)
                overburn = -overburn;

            // Example: an overburn of 2 with counter-clockwise cutting passes −2 as the offset.
            ToolPath.GetNextPoint(this, startSegmentNumber, startPositionOnSegment, overburn, out endSegmentNumber, out endPositionOnSegment);
        }

        /// <summary>
        /// Calculate and return the lead-out for a given set of lead-out parameters and ending location.
        /// The lead-out parameters may need to be adjusted in length (since it's hard to guarantee that 
        /// the lead-out won't collide, even with no other shapes on the board, due to self-collision).
        /// </summary>
        /// <param name="leadout">The lead-out parameters to use, which may be adjusted to a shorter safe length</param>
        /// <param name="endSegmentNumber">The end segment number</param>
        /// <param name="endPositionOnSegment">The exact position on the segment</param>
        /// <param name="counterClockwise">Whether or not to cut the lead-out in a counter-clockwise direction</param>
        /// <param name="avoidingOtherShapes">Whether or not to avoid other shapes</param>
        /// <param name="otherShapesToAvoid">The other shapes to avoid, or null if not avoiding other shapes</param>
        /// <param name="tolerance">The radial tolerance to use for calculations</param>
        /// <returns></returns>
        public IList<DSegment2D> CalculateLeadout(ref LeadoutParameters leadout, int endSegmentNumber, double endPositionOnSegment, bool counterClockwise, bool avoidingOtherShapes, IEnumerable<Entity> otherShapesToAvoid, double tolerance)
        {
            // A single zero-length segment has no end tangent, so it gets no lead-out.
            if (Count == 1 && this[0].P1 == this[0].P2)
            {
                return null;
            }

            // The same absence rules as for the lead-in, but checked against the tool's HasLeadout
            // property. Lead-out parameters use the LeadinType values.
            if (leadout.Type == LeadinType.None || ( (leadout.Type == LeadinType.ArcTangent || (leadout.Type == LeadinType.LineTangent)) && leadout.Length == 0)
                    || (leadout.Type == LeadinType.ArcRadial && leadout.ArcAngle == 0)
                    || Strategy.MainTool.GetType().GetProperty(ToolParameter.HasLeadout.Name) == null)
            {
                return null;
            }

            // Each builder may replace the ref parameters with a copy carrying a reduced Length or
            // Radius, or other adjusted values.
            switch (leadout.Type)
            {
                case LeadinType.LineTangent:
                    return CalculateLineLeadout(ref leadout, endSegmentNumber, endPositionOnSegment, counterClockwise, avoidingOtherShapes, otherShapesToAvoid, tolerance);
                case LeadinType.ArcRadial:
                    return CalculateArcLeadout(ref leadout, endSegmentNumber, endPositionOnSegment, counterClockwise, avoidingOtherShapes, otherShapesToAvoid, tolerance);
                case LeadinType.ArcTangent:
                    return CalculateTangentLeadout(ref leadout, endSegmentNumber, endPositionOnSegment, counterClockwise, avoidingOtherShapes, otherShapesToAvoid, tolerance);
                default:
                    throw new InvalidOperationException("Unexpected Leadout type");
            }
        }

        /// <summary>
        /// Builds an angled-path lead-out from the end point and shortens it step by step until it
        /// passes CheckLeadoutSafety. When nothing passes, an empty list is returned rather than
        /// null.
        /// </summary>
        private IList<DSegment2D> CalculateTangentLeadout(ref LeadoutParameters leadout,
                                                int endSegmentNumber, double endPositionOnSegment,
                                                bool counterClockwise, bool avoidingOtherShapes,
                                                IEnumerable<Entity> otherShapesToAvoid,
                                                double tolerance)
        {
            DPoint2D endPoint = this[endSegmentNumber].GetPoint2D(endPositionOnSegment);

            IList<DSegment2D> leadoutSegments;


            // The angle is converted from degrees and negated for reverse V-cut paths; the final
            // false argument marks a lead-out.
            if (IsVCutReversePath)
                leadoutSegments = SpiralPath.AngledShiftedPath(this, -leadout.Angle * Math.PI / 180, endPoint, endSegmentNumber, endPositionOnSegment, leadout.Length, tolerance, counterClockwise, false);
            else
                leadoutSegments = SpiralPath.AngledShiftedPath(this, leadout.Angle * Math.PI / 180, endPoint, endSegmentNumber, endPositionOnSegment, leadout.Length, tolerance, counterClockwise, false);

            // With IgnoreRestrictions the first path is returned unchecked.
            if (leadout.IgnoreRestrictions)
            {
                return leadoutSegments;
            }

            if (!CheckLeadoutSafety(leadoutSegments, avoidingOtherShapes, otherShapesToAvoid, tolerance))
            {
                // Offset end point of lead-out along a tangent line to get shorter lead-out segments:
                double cutwidth = (double)ToolParameter.GetPropertyValue(Strategy.MainTool, ToolParameter.CutWidth.Name, typeof(double));
                // Step size: cut widths of 1 or less become a tenth of the lead-out length.
                if (cutwidth <= 1)
                    cutwidth = leadout.Length / 10.0;

                // Starts one step below the length already tried, for example 10, 8, 6, 4, 2 for a
                // length of 12 with a step of 2.
                double length = leadout.Length - cutwidth;
                while (length > 0)
                {
                    if (IsVCutReversePath)
                        leadoutSegments = SpiralPath.AngledShiftedPath(this, -leadout.Angle * Math.PI / 180, endPoint, endSegmentNumber, endPositionOnSegment, length, tolerance, counterClockwise, false);
                    else
                        leadoutSegments = SpiralPath.AngledShiftedPath(this, leadout.Angle * Math.PI / 180, endPoint, endSegmentNumber, endPositionOnSegment, length, tolerance, counterClockwise, false);

                    if (CheckLeadoutSafety(leadoutSegments, avoidingOtherShapes, otherShapesToAvoid, tolerance))
                    {
                        leadout = new LeadoutParameters(leadout);
                        leadout.Length = length;
                        return leadoutSegments;
                    }

                    length -= cutwidth;
                }
            }
            else
            {
                return leadoutSegments;
            }

            // Providing no lead-out is better than providing one that collides:
            leadoutSegments.Clear();
            // An empty list is not null, so the finally block in CalculateLeadin does not rebuild
            // it.
            return leadoutSegments;
        }

        /// <summary>
        /// Builds a straight lead-out and shortens it until it is safe. It returns an empty list
        /// when no length is safe.
        /// </summary>
        private IList<DSegment2D> CalculateLineLeadout(ref LeadoutParameters leadout, int endSegmentNumber, double endPositionOnSegment, bool counterClockwise, bool avoidingOtherShapes, IEnumerable<Entity> otherShapesToAvoid, double tolerance)
        {
            // For a circular inner path, a lead-out at least half the radius long becomes a line
            // from the end point to the circle's centre.
            if (DetermineIsCircular() && leadout.Length >= mCircularCutCentre.Radius / 2)
            {
                List<DSegment2D> leadoutSegments = new List<DSegment2D>();
                leadoutSegments.Add(new DLine2D(this[endSegmentNumber].GetPoint2D(endPositionOnSegment), mCircularCutCentre.Centre));
                leadout = new LeadoutParameters(leadout);
                // The returned parameters report what was built: a length equal to the fitted
                // radius and an angle of 90 degrees.
                leadout.Length = mCircularCutCentre.Radius;
                leadout.Angle = 90;                
                return leadoutSegments;
            }

            DLine2D leadoutPath = CreateLinearLeadout(leadout.Length, leadout.Angle, endSegmentNumber, endPositionOnSegment, counterClockwise);

            List<DSegment2D> segments = new List<DSegment2D>();
            segments.Add(leadoutPath);

            // If the full-length lead-out is safe, it is returned as is.
            if (!CheckLeadoutSafety(segments, avoidingOtherShapes, otherShapesToAvoid, tolerance))
            {
                // Offset end point of lead-out along a tangent line to get shorter lead-out segments:
                double cutwidth = (double)ToolParameter.GetPropertyValue(Strategy.MainTool, ToolParameter.CutWidth.Name, typeof(double));
                if (cutwidth <= 1)
                    cutwidth = leadout.Length / 10.0;

                // Lengths go down in cut-width steps, starting one step below the requested
                // length.
                double length = leadout.Length - cutwidth;
                while (length > 0)
                {
                    DLine2D path = CreateLinearLeadout(length, leadout.Angle, endSegmentNumber, endPositionOnSegment, counterClockwise);
                    segments.Clear();
                    segments.Add(path);

                    if (CheckLeadoutSafety(segments, avoidingOtherShapes, otherShapesToAvoid, tolerance))
                    {
                        leadoutPath = path;
                        leadout = new LeadoutParameters(leadout);
                        leadout.Length = length;
                        return segments;
                    }

                    length -= cutwidth;
                }
            }
            else
            {
                return segments;
            }

            // Providing no lead-out is better than providing one that collides:
            segments.Clear();
            // Returns an empty list when no length is safe.
            return segments;
        }

        /// <summary>
        /// Mirrors CreateLinearLeadin: the line starts at the end point and points away from the
        /// path. The direction rules are swapped, so clockwise cutting uses the tangent as it is
        /// and counter-clockwise cutting uses the reversed tangent.
        /// </summary>
        private DLine2D CreateLinearLeadout(double length, double anglesFromLeadin, int startSegmentNumber, double startPositionOnSegment, bool counterClockwise)
        {
            DPoint2D endPoint = this[startSegmentNumber].GetPoint2D(startPositionOnSegment);
            Vector2D endTangent = this[startSegmentNumber].TangentAt2D(startPositionOnSegment);

            double leadoutAngle;
            if (IsVCutReversePath)
            {
                // Example, non-reverse and clockwise: a tangent of (0,1) and 45 degrees give
                // atan2(1,0) + π/4 = 3π/4.
                if (!counterClockwise)
                {
                    leadoutAngle = Math.Atan2(endTangent.Y, endTangent.X) - anglesFromLeadin * Math.PI / 180;
                }
                else
                {
                    leadoutAngle = Math.Atan2(-endTangent.Y, -endTangent.X) + anglesFromLeadin * Math.PI / 180;
                }
            }
            else
            {
                if (!counterClockwise)
                {
                    leadoutAngle = Math.Atan2(endTangent.Y, endTangent.X) + anglesFromLeadin * Math.PI / 180;
                }
                else
                {
                    leadoutAngle = Math.Atan2(-endTangent.Y, -endTangent.X) - anglesFromLeadin * Math.PI / 180;
                }
            }

            DLine2D leadoutPath;
            Vector2D v = endPoint.ToVector2D();
            // Unlike the lead-in line, this line runs from the path point outwards, so its P2 is
            // the EndPoint of the whole toolpath.
            leadoutPath = new DLine2D(endPoint, new DPoint2D(v.Plus(new Vector2D(leadoutAngle).Times(length))));
            return leadoutPath;
        }

        /// <summary>
        /// Builds a radial arc lead-out, with a circle shortcut for large radii. With
        /// IgnoreRestrictions the arc is returned without a safety check. Otherwise the radius is
        /// shrunk until the arc is safe, or an empty list is returned.
        /// </summary>
        private IList<DSegment2D> CalculateArcLeadout(ref LeadoutParameters leadout, int endSegmentNumber, double endPositionOnSegment, bool counterClockwise, bool avoidingOtherShapes, IEnumerable<Entity> otherShapesToAvoid, double tolerance)
        {
            // A requested radius of at least half the fitted radius gives an arc about the
            // circle's centre instead.
            if (DetermineIsCircular() && leadout.Radius >= mCircularCutCentre.Radius / 2)
            {
                List<DSegment2D> leadoutSegments = new List<DSegment2D>();
                // The direction argument is the opposite of the one used for the centre lead-in
                // arc: 1 for counter-clockwise, −1 otherwise.
                DArc2D arc = new DArc2D(mCircularCutCentre.Centre, this[endSegmentNumber].GetPoint2D(endPositionOnSegment), counterClockwise ? 1 : -1);
                leadout = new LeadoutParameters(leadout);
                leadout.Radius = arc.Radius;
                // The returned parameters report the centre arc: its actual radius and a sweep of
                // 180 degrees.
                leadout.ArcAngle = 180;
                leadoutSegments.Add(arc);
                return leadoutSegments;
            }

            DArc2D leadoutArc = CreateRadialArcLeadout(leadout.Radius, leadout.ArcAngle, endSegmentNumber, endPositionOnSegment, counterClockwise);

            List<DSegment2D> segments = new List<DSegment2D>();
            segments.Add(leadoutArc);

            if (leadout.IgnoreRestrictions)
            {
                return segments;
            }

            if (!CheckLeadoutSafety(segments, avoidingOtherShapes, otherShapesToAvoid, tolerance))
            {
                // Offset end point of lead-out along a tangent line to get shorter lead-out segments:
                double cutwidth = (double)ToolParameter.GetPropertyValue(Strategy.MainTool, ToolParameter.CutWidth.Name, typeof(double));
                if (cutwidth <= 1)
                    cutwidth = leadout.Radius / 10.0;

                double totalLength = Methods.Length2D(this);

                // This loop starts at the full radius, so the first pass repeats the arc that just
                // failed before shrinking in cut-width steps.
                double radius = leadout.Radius;
                while (radius > 0)
                {
                    DArc2D arc = CreateRadialArcLeadout(radius, leadout.ArcAngle, endSegmentNumber, endPositionOnSegment, counterClockwise);
                    segments.Clear();
                    segments.Add(arc);

                    if (CheckLeadoutSafety(segments, avoidingOtherShapes, otherShapesToAvoid, tolerance))
                    {
                        leadoutArc = arc;
                        leadout = new LeadoutParameters(leadout);
                        leadout.Radius = radius;
                        return segments;
                    }

                    radius -= cutwidth;
                }
            }
            else
            {
                return segments;
            }

            // Providing no lead-out is better than providing one that collides:
            segments.Clear();
            // Returns an empty list when no radius is safe.
            return segments;
        }

        /// <summary>
        /// Uses the same pivot construction as CreateRadialArcLeadin, with the sweep signs flipped
        /// for each direction. Without Swap, the arc starts at the path's end point.
        /// </summary>
        private DArc2D CreateRadialArcLeadout(double radius, double arcAngle, int startSegmentNumber, double startPositionOnSegment, bool counterClockwise)
        {
            DPoint2D startPoint = this[startSegmentNumber].GetPoint2D(startPositionOnSegment);
            Vector2D startTangent = this[startSegmentNumber].TangentAt2D(startPositionOnSegment);
            if (IsVCutReversePath)
            {
                Vector2D startNormal = startTangent.RotateNeg90();
                DPoint2D pivot = new DPoint2D(startPoint.ToVector2D().Plus(startNormal.Times(radius)));
                DArc2D arc;
                if (!counterClockwise)
                    arc = new DArc2D(pivot, radius, Math.Atan2(-startNormal.Y, -startNormal.X), -arcAngle * Math.PI / 180);
                else
                    arc = new DArc2D(pivot, radius, Math.Atan2(-startNormal.Y, -startNormal.X), arcAngle * Math.PI / 180);
                // Reverse V-cut paths use the opposite normal and the opposite sweep sign for each
                // direction.
                return arc;
            }
            else
            {
                Vector2D startNormal = startTangent.Rotate90();
                DPoint2D pivot = new DPoint2D(startPoint.ToVector2D().Plus(startNormal.Times(radius)));
                DArc2D arc;
                if (!counterClockwise)
                    arc = new DArc2D(pivot, radius, Math.Atan2(-startNormal.Y, -startNormal.X), arcAngle * Math.PI / 180);
                else
                    arc = new DArc2D(pivot, radius, Math.Atan2(-startNormal.Y, -startNormal.X), -arcAngle * Math.PI / 180);
                return arc;
            }
        }

        /// <summary>
        /// Returns true when there is nothing to check, or when the lead-out passes three checks:
        /// no self-collision, the correct side of the path, and clearance from other shapes.
        /// </summary>
        private bool CheckLeadoutSafety(IList<DSegment2D> leadoutSegments, bool avoidingOtherShapes, IEnumerable<Entity> otherShapesToAvoid, double tolerance)
        {
            if (leadoutSegments == null || leadoutSegments.Count == 0)
            {
                // There are no leadout segments, so no need to perform safety checks
                return true;
            }

            // Only the main tool's cut width is used here; the pre-piercing width is not
            // considered for lead-outs.
            double? mainCutWidth = (double?)ToolParameter.GetPropertyValue(Strategy.MainTool, ToolParameter.CutWidth.Name, typeof(double?));
            double cutWidth = mainCutWidth ?? 0;

            bool centreLineEngraving = (Strategy.CentreLineEngraving || cutWidth == 0);

            // Small widths are raised to twice the tolerance, as in the lead-in check.
            if (cutWidth / 2 <= tolerance)
                cutWidth = 2 * tolerance;

            if (!centreLineEngraving)
            {
                // Check if this new lead-out creates any new self-collisions:
                if (Methods.MinDistance2D(leadoutSegments, mParentShape.Segments) < cutWidth / 2 - tolerance)
                {
                    return false;
                }
            }

            bool? isCounterClockwise = null;
            // The lead-out's last point must lie outside a counter-clockwise path and inside a
            // clockwise one, flipped for reverse V-cut paths, unless it lies on the path.
            if (Methods.MinDistance2D(this, leadoutSegments[leadoutSegments.Count - 1].P2) > tolerance)
            {
                isCounterClockwise = Methods.IsPathCounterClockWise(this);
                if (IsVCutReversePath)
                {
                    isCounterClockwise = !isCounterClockwise;
                }
                // If lead-out doesn't terminate on toolpath, require that it do so on other side of toolpath
                if (isCounterClockwise.Value == Methods.IsWithin2D(this, leadoutSegments[leadoutSegments.Count - 1].P2))
                {
                    return false;
                }
            }

            // The first segment's midpoint must satisfy the same side rule, unless it lies within
            // tolerance of the path.
            if (Methods.MinDistance2D(this, leadoutSegments[0].Midpoint) > tolerance)
            {
                if (isCounterClockwise == null)
                {
                    isCounterClockwise = Methods.IsPathCounterClockWise(this);
                    if (IsVCutReversePath)
                    {
                        isCounterClockwise = !isCounterClockwise;
                    }
                }
                // If lead-out doesn't terminate on toolpath, require that it do so on other side of toolpath
                if (isCounterClockwise == Methods.IsWithin2D(this, leadoutSegments[0].Midpoint) && isCounterClockwise != null)
                {
                    return false;
                }
            }

            if (avoidingOtherShapes && otherShapesToAvoid != null)
            {
                Bounds leadoutBounds = Bounds.GetBounds(leadoutSegments);

                // Check if this new lead-out creates any new collisions with other shapes that may be cut:
                List<Entity> shapesToCheck = new List<Entity>(otherShapesToAvoid);
                // Complex shapes are expanded into their components, as in the lead-in check, but
                // without locking each shape.
                while (shapesToCheck.Count > 0)
                {
                    Entity shape = shapesToCheck[0];
                    shapesToCheck.RemoveAt(0);

                    IComplexShape complex = shape as IComplexShape;
                    if (complex == null)
                    {
                        if (Methods.MinDistance2D(leadoutBounds, shape.BasicBounds) < cutWidth / 2 - tolerance)
                        {
                            if (Methods.MinDistance2D(leadoutSegments, shape.Segments) < cutWidth / 2 - tolerance)
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        shapesToCheck.AddRange(complex.ComponentShapes); // add the component shapes
                    }
                }
            }

            // Every check passed.
            return true;
        }
        #endregion

        /// <summary>
        /// The starting segment number of this path
        /// </summary>
        public int StartSegmentNumber
        {
            get 
            {
                return mStartSegmentNumber; 
            }
            set 
            {
                // Only a real change invalidates anything. Both the bounds and the lead segments
                // depend on the start.
                if (mStartSegmentNumber != value)
                {
                    mStartSegmentNumber = value;
                    BoundsNeedUpdate = true;
                    InvalidateLeadinLeadout();
                }
            }
        }


        /// <summary>
        /// The starting position of this path on the segment indicated in StartSegmentNumber
        /// </summary>
        public double StartPositionOnSegment
        {
            get
            {
                return mStartPositionOnSegment;
            }
            set
            {
                // Same rule as StartSegmentNumber: the bounds and leads are marked stale only when
                // the value changes.
                if (mStartPositionOnSegment != value)
                {
                    mStartPositionOnSegment = value;
                    BoundsNeedUpdate = true;
                    InvalidateLeadinLeadout();
                }
            }
        }

        /// <summary>
        /// The lead-in parameters being applied to this path
        /// </summary>
        public LeadinParameters Leadin
        {
            get { return mLeadin; }
            internal set { SetLeadin(value); }
        }

        internal void SetLeadin(LeadinParameters p)
        {
            // Stores a new object built from p, or null, and moves the change handler onto it.
            // Later edits to p itself therefore do not affect this path.
            ReplaceLeadParameters(ref mLeadin, p == null ? null : new LeadinParameters(p));

            BoundsNeedUpdate = true;
            InvalidateLeadinLeadout();
        }

        /// <summary>
        /// The lead-out parameters being applied to this path
        /// </summary>
        public LeadoutParameters Leadout
        {
            get { return mLeadout; }
            internal set { SetLeadout(value); }
        }

        internal void SetLeadout(LeadoutParameters p)
        {
            ReplaceLeadParameters(ref mLeadout, p == null ? null : new LeadoutParameters(p));

            BoundsNeedUpdate = true;
            InvalidateLeadinLeadout();
        }

        /// <summary>
        /// Moves the change handler from the parameters the field holds to the given ones, which
        /// the field then holds.
        /// </summary>
        private void ReplaceLeadParameters<T>(ref T field, T value) where T : LeadinParameters
        {
            // The constraint accepts LeadoutParameters, which therefore derives from
            // LeadinParameters. The handler comes off the old object before the field changes, so
            // an object that has been replaced no longer invalidates this path.
            if (field != null)
                field.PropertyChanged -= OnLeadinLeadoutChanged;
            field = value;
            if (field != null)
                field.PropertyChanged += OnLeadinLeadoutChanged;
        }

        /// <summary>
        /// Calculated lead-in segments for the current lead-in parameters and start segment and start position
        /// </summary>
        public IList<DSegment2D> LeadinSegments
        {
            get
            {
                // Recalculates both lists together. A read of either property refreshes the other
                // too.
                if (mLeadinLeadoutOutOfDate)
                {
                    UpdateLeadinLeadout();
                }

                if (mLeadinSegments == null)
                    return null;

                // Callers receive DSegment2D.Duplicate of the cached list, not the field itself.
                return DSegment2D.Duplicate(mLeadinSegments);
            }
        }

        /// <summary>
        /// Calculated lead-out segments for the current lead-out parameters and start segment and start position
        /// </summary>
        public IList<DSegment2D> LeadoutSegments
        {
            get
            {
                if (mLeadinLeadoutOutOfDate)
                {
                    UpdateLeadinLeadout();
                }

                if (mLeadoutSegments == null)
                    return null;

                return DSegment2D.Duplicate(mLeadoutSegments);
            }
        }

        /// <summary>
        /// Marks the lead-in/lead-out as needing update
        /// </summary>
        protected void InvalidateLeadinLeadout()
        {
            // Only sets the flag. Recalculation waits until the next read of the lead segments.
            mLeadinLeadoutOutOfDate = true;
        }


        /// <summary>
        /// Runs the full calculation with the tool's direction, no shape avoidance and the global
        /// tolerance, then caches the results. If the calculation throws, the flag stays set and
        /// the next read tries again.
        /// </summary>
        private void UpdateLeadinLeadout()
        {
            IList<DSegment2D> leadin;
            IList<DSegment2D> leadout;
            // Start fields are passed by ref, so a moved start goes straight back into them. This
            // bypasses the setters, which would mark the leads out of date again. Replaced
            // parameter objects are taken over below with the change handler moved to them.
            LeadinParameters leadinParams = mLeadin;
            LeadoutParameters leadoutParams = mLeadout;
            CalculateLeadin(ref leadinParams, 
                            ref leadoutParams,
                            ref mStartSegmentNumber,
                            ref mStartPositionOnSegment, 
                            GetLeadinToolpathingDirectionCounterClockwise(),
                            false,
                            null,
                            out leadin,
                            out leadout,
                            Globals.ToolpathingTolerance);
            // Accepted calculations can return new parameter objects with shortened sizes. These
            // replace the fields, and the handler is moved onto them.
            ReplaceLeadParameters(ref mLeadin, leadinParams);
            ReplaceLeadParameters(ref mLeadout, leadoutParams);
            mLeadinSegments = leadin;
            mLeadoutSegments = leadout;
            // The flag is cleared last, after both lists are stored.
            mLeadinLeadoutOutOfDate = false;
        }

        /// <summary>
        /// The location in machining coordinates where the material should be pierced through, 
        /// typically the point prior to the lead-in line or arc corresponding to the StartPosition,
        /// but will be further to provide needed offset when using arcing leadins.
        /// </summary>
        public override DPoint3D StartPoint
        {
            get
            {
                // The pierce point is the first point of the lead-in when there is one. Reading it
                // may trigger the lead calculation.
                IList<DSegment2D> leadin = LeadinSegments;
                if (leadin != null)
                {
                    if (leadin.Count > 0)
                        return leadin[0].P13D;
                }

                // Without a lead-in, piercing happens on the path at the start position.
                return this[StartSegmentNumber].GetPoint3D(StartPositionOnSegment);
            }
        }

        /// <summary>
        /// The location in machining coordinates where the lead-out is finished, or
        /// if there is no lead-out, equivalent to the overburn position, or
        /// if no overburn, the start position.
        /// </summary>
        public override DPoint3D EndPoint
        {
            get
            {
                // The end point is the last point of the lead-out when one exists and is
                // non-empty.
                IList<DSegment2D> leadout = LeadoutSegments;
                if (leadout != null)
                {
                    if (leadout.Count > 0)
                        return leadout[leadout.Count - 1].P23D;
                }

                // A path of zero length has no position to walk along, so the end of its last
                // segment is used.
                if (Methods.Length2D(this) <= 0)
                    return this[Count - 1].P23D;

                // The overburn sign follows the cutting direction, as in GetEndCoordinates.
                double overburn = GetOverburn();
                if (GetLeadinToolpathingDirectionCounterClockwise())
                    overburn = -overburn;

                int segmentNumber = StartSegmentNumber;
                double posOnSegment = StartPositionOnSegment;


                // Walking forward: with segment lengths 10 then 5, start 8 on segment 0 and
                // overburn 4 give 12, which exceeds 10, so the end is 2 on segment 1. The index
                // wraps to 0 after the last segment.
                if (overburn > 0)
                {
                    posOnSegment += overburn;
                    double length = Methods.Length2D(this[segmentNumber]);
                    while (posOnSegment > length)
                    {
                        posOnSegment -= length;
                        ++segmentNumber;
                        if (segmentNumber == Count)
                            segmentNumber = 0;
                        length = Methods.Length2D(this[segmentNumber]);
                    }
                }
                else if (overburn < 0)
                {
                    // Walking backward: start 1 on segment 0 with overburn −3 gives −2, so the
                    // walk steps to the last segment. If that segment has length 6, the end is 4
                    // on it.
                    posOnSegment += overburn;
                    while (posOnSegment < 0)
                    {
                        --segmentNumber;
                        if (segmentNumber < 0)
                            segmentNumber = Count - 1;
                        posOnSegment = posOnSegment + Methods.Length2D(this[segmentNumber]);
                    }
                }

                return this[segmentNumber].GetPoint3D(posOnSegment);
            }
        }

        /// <summary>
        /// The location in machining coordinates where this toolpath actually connects to the next toolpath,
        /// typically corresponds to the end of the lead-in path.
        /// </summary>
        public DPoint3D ConnectionPoint
        {
            get
            {
                // The point where the lead-in meets the path, which is the P2 of its last segment.
                // Without a lead-in, it is the start position on the path.
                IList<DSegment2D> leadin = LeadinSegments;
                if (leadin != null && leadin.Count > 0)
                {
                        return leadin[leadin.Count - 1].P23D;
                }

                return this[StartSegmentNumber].GetPoint3D(StartPositionOnSegment);
            }
        }

        /// <summary>
        /// If this is not the first path in the toolpathing order, indicates where we come to this part from,
        /// including the link component segments.
        /// </summary>
        public LinkData PreviousLink
        {
            get { return mPreviousLink; }
        }

        /// <summary>
        /// Plain assignment; unlike SetNextLink, no handler is attached, since the previous link
        /// does not enter this path's bounds.
        /// </summary>
        internal void SetPreviousLink(LinkData data)
        {
            mPreviousLink = data;
        }

        /// <summary>
        /// If this is not the last path in the toolpathing order, indicates where we go to next, 
        /// including the link component segments.
        /// </summary>
        public LinkData NextLink
        {
            get { return mNextLink; }
        }

        internal void SetNextLink(LinkData linkInfo)
        {
            // The handler is moved from the old link to the new one, so only the current next link
            // can mark the bounds stale.
            if (mNextLink != null)
                mNextLink.PropertyChanged -= OnLinkPropertyChanged;

            mNextLink = linkInfo;

            if (mNextLink != null)
                mNextLink.PropertyChanged += OnLinkPropertyChanged;
        }

        private void OnLinkPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any change to the next link marks the bounds stale, because its path is part of
            // Bounds.
            BoundsNeedUpdate = true;
        }

        private void OnLeadinLeadoutChanged(object sender, PropertyChangedEventArgs e)
        {
            // Edits to the current lead parameters invalidate both the bounds and the cached lead
            // segments.
            BoundsNeedUpdate = true;

            InvalidateLeadinLeadout();
        }

        /// <summary>
        /// Get the overburn for this toolpath, including any adjustments for multiple depth passes
        /// and angled ramping.
        /// </summary>
        /// <returns></returns>
        public double GetOverburn()
        {
            // Without a main tool there is no overburn, so the end position equals the start.
            if (this.Strategy.MainTool == null)
                return 0;

            double overburn = 0;
            object tempOverburn = ToolParameter.GetPropertyValue(this.Strategy.MainTool, ToolParameter.Overburn.Name, typeof(double));
            if (tempOverburn != null)
                overburn = (double)tempOverburn;

            // Defaults apply when the tool lacks a property: 1 pass and depth 0.
            int depthPasses = 1;
            tempOverburn = ToolParameter.GetPropertyValue(this.Strategy.MainTool, ToolParameter.NumberOfPasses.Name, typeof(int));
            if (tempOverburn != null)
                depthPasses = (int)tempOverburn;

            double depth = 0;
            tempOverburn = ToolParameter.GetPropertyValue(this.Strategy.MainTool, ToolParameter.Depth.Name, typeof(double));
            if (tempOverburn != null)
                depth = (double)tempOverburn;

            // Ramping extra applies only to tools that have a Depth property.
            if (Strategy.MainTool.GetType().GetProperty(ToolParameter.Depth.Name) != null)
            { // Is for routing or drag knife, overburn requires overcut also

                // The depth used is measured from the strategy's absolute starting depth.
                depth -= Strategy.StartingDepthAbsolute;

                switch (Strategy.RampingOption)
                {
                    case RampingOptions.ConstantAngle:
                        if (depthPasses > 1)
                        {
                            // Need to also add overburn for this to enforce ramping:
                            double angle = Strategy.RampingAngle;
                            if (angle == 0.0)
                                angle = 45.0;
                            // Each pass ramps down depth/passes over a run of that depth divided
                            // by tan(angle). An overburn of 1, depth 6, 3 passes and 45 degrees
                            // give 1 + 2/1 = 3. An angle of 0 is treated as 45.
                            overburn = overburn + (depth / depthPasses) / Math.Tan(angle * Math.PI / 180);
                        }
                        break;
                    default:
                        break;
                }
            }

            // A negative overburn is clamped to the perimeter: −80 on a path 50 long becomes −50.
            if (overburn < 0)
            {
                // Limit to length of path:
                double perimeter = Methods.Length2D(this);
                overburn = Math.Max(overburn, -perimeter);
            }

            return overburn;
        }

        private bool GetLeadinToolpathingDirectionCounterClockwise()
        {
            // Clockwise is the default. The tool's ReverseDirection value, when present, selects
            // counter-clockwise.
            bool counterClockwise = false;
            if ((this.Strategy.MainTool != null))
            {
                object oReverseDirection = ToolParameter.GetPropertyValue(this.Strategy.MainTool, ToolParameter.ReverseDirection.Name, typeof(bool));
                if (oReverseDirection != null)
                    counterClockwise = (bool)oReverseDirection;
            }
            return counterClockwise;
        }
    
    }
}
