/*
 * Models a closed cutting path with a chosen start point (a segment index plus a distance along
 * that segment). It also builds and caches the lead-in and lead-out geometry that enter and leave
 * the cut there. The LeadinSegments and LeadoutSegments getters recompute lazily through
 * UpdateLeadinLeadout, which runs CalculateLeadin; that dispatches by lead type to arc, line or
 * spiral builders. When a requested lead fails the clearance tests in TryCalculateLeadout and
 * IsLeadoutClear, each builder shrinks it in cut-width steps and, in restricted mode, also slides
 * the start point along the path. The bounds getters pad the path, the leads and the next link's
 * path by half the widest cut width. Start-point setters, lead-parameter changes and next-link
 * changes set the two dirty flags that drive these caches.
 */
namespace ArtDataSet {
    
    
    public class ClosedToolPath : LinearToolPath {
        
        /// <summary>
        /// Lead-in settings, stored as a private copy by SetLeadin, which also subscribes to its
        /// PropertyChanged so edits invalidate the cached leads. UpdateLeadinLeadout passes this
        /// field by ref, so a builder may replace it with a shortened copy.
        /// </summary>
        private SettingsData.Toolpathing.LeadinParameters leadinParameters;

        private SettingsData.Toolpathing.LeadoutParameters leadoutParameters;
        
        /// <summary>
        /// Index into this path of the segment holding the cut's start point. The lead search can
        /// move it, because UpdateLeadinLeadout passes it by ref.
        /// </summary>
        private int startSegment;
        
        /// <summary>
        /// Distance along segment startSegment where the cut starts. EndPoint compares it directly
        /// with segment lengths, so it is a length, not a 0..1 parameter.
        /// </summary>
        private double startPosition;
        
        /// <summary>
        /// Padded bounds of the path alone. UpdateBounds fills it only while it still equals
        /// NoBounds, so after the first computation it is reused rather than rebuilt.
        /// </summary>
        private CydeDor.Bounds boundsNoLeadins = CydeDor.Bounds.NoBounds;
        
        private LinkData previousLink;
        
        private LinkData nextLink;
        
        /// <summary>
        /// Only inner toolpaths are ever tested for being circular; IsCircular returns false for
        /// all others without fitting a circle.
        /// </summary>
        private bool innerToolpath;
        
        /// <summary>
        /// Three-state cache for IsCircular: no value means not yet decided.
        /// </summary>
        private System.Nullable<bool> circular;
        
        /// <summary>
        /// Circle fitted by IsCircular. The line and arc lead builders read its centre and radius
        /// whenever IsCircular returns true.
        /// </summary>
        private CydeDor.DCircle2D approximatingCircle;
        
        /// <summary>
        /// Union of the padded path bounds, the padded lead segments and the next link's path,
        /// rebuilt by UpdateBounds.
        /// </summary>
        private CydeDor.Bounds fullBounds;
        
        /// <summary>
        /// Starts true, so the first read of LeadinSegments or LeadoutSegments computes the leads.
        /// </summary>
        private bool leadinLeadoutNeedUpdate = true;
        
        /// <summary>
        /// Cached lead-in geometry; null means no lead-in. The public getters hand out duplicates,
        /// never these lists.
        /// </summary>
        private System.Collections.Generic.IList<CydeDor.DSegment2D> leadinSegments;
        
        private System.Collections.Generic.IList<CydeDor.DSegment2D> leadoutSegments;
        
        /// <summary>
        /// Shape this path cuts; the clearance tests measure lead segments against its Segments.
        /// </summary>
        private ClosedShape parentShape;
        
        /// <summary>
        /// Segments come from the base class's default constructor; the start point defaults to
        /// segment 0 at distance 0.
        /// </summary>
        public ClosedToolPath(ClosedShape parentShape) {
            this.parentShape = parentShape;
        }

        /// <summary>
        /// Deep-copies the lead parameters when present. Links, bounds and cached lead segments are
        /// not copied, so the copy recomputes them lazily.
        /// </summary>
        public ClosedToolPath(ClosedToolPath other) : 
                base(other) {
            this.parentShape = other.parentShape;
            this.startPosition = other.startPosition;
            this.startSegment = other.startSegment;
            if ((other.leadinParameters != null)) {
                this.leadinParameters = new SettingsData.Toolpathing.LeadinParameters(other.leadinParameters);
            }
            if ((other.leadoutParameters != null)) {
                this.leadoutParameters = new SettingsData.Toolpathing.LeadoutParameters(other.leadoutParameters);
            }
            this.innerToolpath = other.innerToolpath;
            // Calling other.IsCircular() may fit and cache other's approximating circle first,
            // which is why the circle is copied after this line.
            this.circular = new System.Nullable<bool>(other.IsCircular());
            if ((other.approximatingCircle != null)) {
                this.approximatingCircle = new CydeDor.DCircle2D(other.approximatingCircle);
            }
        }

        /// <summary>
        /// Parameters are stored as given, without copying or subscribing to PropertyChanged
        /// (SetLeadin does both). Lead-out parameters stay null until SetLeadout.
        /// </summary>
        public ClosedToolPath(System.Collections.Generic.ICollection<CydeDor.DSegment2D> segments, ClosedShape parentShape, SettingsData.Toolpathing.LeadinParameters leadinParams, int startSegmentNumber, double startPositionOnSegment, bool isInnerToolpath) : 
                base(segments) {
            this.parentShape = parentShape;
            this.leadinParameters = leadinParams;
            this.startSegment = startSegmentNumber;
            this.startPosition = startPositionOnSegment;
            this.innerToolpath = isInnerToolpath;
        }
        
        /// <summary>
        /// Same as the constructor above but also stores lead-out parameters, again without copying
        /// or subscribing.
        /// </summary>
        public ClosedToolPath(System.Collections.Generic.ICollection<CydeDor.DSegment2D> segments, ClosedShape parentShape, SettingsData.Toolpathing.LeadinParameters leadinParams, SettingsData.Toolpathing.LeadoutParameters leadoutParams, int startSegmentNumber, double startPositionOnSegment, bool isInnerToolpath) : 
                base(segments) {
            this.parentShape = parentShape;
            this.leadinParameters = leadinParams;
            this.leadoutParameters = leadoutParams;
            this.startSegment = startSegmentNumber;
            this.startPosition = startPositionOnSegment;
            this.innerToolpath = isInnerToolpath;
        }
        
        internal bool IsInnerToolpath() {
            return this.innerToolpath;
        }
        
        internal void SetInnerToolpath(bool value) {
            this.innerToolpath = value;
        }
        
        /// <summary>
        /// Result is cached after the first call. For an inner path, it samples each segment's
        /// start point and midpoint (a four-segment square gives 8 points) and fits a circle within
        /// the global toolpathing tolerance. A null fit means not circular, otherwise the fitted
        /// circle is kept for the lead builders.
        /// </summary>
        internal bool IsCircular() {
            if (this.circular.HasValue) {
                return this.circular.Value;
            }
            if ((this.IsInnerToolpath() == false)) {
                this.circular = new System.Nullable<bool>(false);
                return false;
            }
            System.Collections.Generic.List<CydeDor.Vector2D> points = new System.Collections.Generic.List<CydeDor.Vector2D>();
            foreach (CydeDor.DSegment2D current in this) {
                points.Add(current.P1.ToVector2D());
                points.Add(current.Midpoint.ToVector2D());
            }
            this.approximatingCircle = CydeDor.Optimizations.Enclosures.CircleApproximation(points, SettingsData.Globals.ToolpathingTolerance);
            this.circular = new System.Nullable<bool>((this.approximatingCircle != null));
            return this.circular.Value;
        }
        
        /// <summary>
        /// Overrides the cached answer without touching approximatingCircle. Callers that set true
        /// should also set the circle, because the builders dereference it whenever IsCircular is
        /// true.
        /// </summary>
        internal void SetCircular(bool value) {
            this.circular = new System.Nullable<bool>(value);
        }
        
        internal CydeDor.DCircle2D GetApproximatingCircle() {
            return this.approximatingCircle;
        }
        
        internal void SetApproximatingCircle(CydeDor.DCircle2D value) {
            this.approximatingCircle = value;
        }
        
        /// <summary>
        /// Shares the BoundsNeedUpdate flag with BoundsNoLeadins; whichever getter runs first
        /// rebuilds both values and clears the flag.
        /// </summary>
        public override CydeDor.Bounds Bounds {
            get {
                if (this.BoundsNeedUpdate) {
                    this.UpdateBounds();
                    this.BoundsNeedUpdate = false;
                }
                return this.fullBounds;
            }
        }
        
        public override CydeDor.Bounds BoundsNoLeadins {
            get {
                if (this.BoundsNeedUpdate) {
                    this.UpdateBounds();
                    this.BoundsNeedUpdate = false;
                }
                return this.boundsNoLeadins;
            }
        }
        
        /// <summary>
        /// Computes the padding as the widest cut width among the main tool and, when pre-piercing
        /// is enabled, the pre-piercing tool. A missing value counts as 0. Example: main 2.0 and
        /// pre-pierce 3.0 give 3.0, so every box is grown by 1.5. Reading LeadinSegments and
        /// LeadoutSegments here can trigger a full lead recomputation.
        /// </summary>
        private void UpdateBounds() {
            double num = 0;
            if ((this.Strategy != null)) {
                if ((this.Strategy.MainTool != null)) {
                    object propertyValue = SettingsData.Toolpathing.ToolParameter.GetPropertyValue(this.Strategy.MainTool, SettingsData.Toolpathing.ToolParameter.CutWidth.Name, typeof(double));
                    if ((propertyValue != null)) {
                        num = ((double)(propertyValue));
                    }
                    if ((this.Strategy.HasPrePiercing 
                                && (this.Strategy.PrepiercingTool != null))) {
                        double num2 = 0;
                        propertyValue = SettingsData.Toolpathing.ToolParameter.GetPropertyValue(this.Strategy.PrepiercingTool, SettingsData.Toolpathing.ToolParameter.CutWidth.Name, typeof(double));
                        if ((propertyValue != null)) {
                            num2 = ((double)(propertyValue));
                        }
                        if ((num2 > num)) {
                            num = num2;
                        }
                    }
                }
            }
            // Only the first call computes the lead-free bounds; later calls keep the stored value
            // even when the path data changed.
            if ((this.boundsNoLeadins == CydeDor.Bounds.NoBounds)) {
                this.boundsNoLeadins = CydeDor.Bounds.GetBounds(this).Pad2D((num / 2));
            }
            CydeDor.Bounds bounds = (CydeDor.Bounds.GetBounds(this.LeadinSegments) 
                        + CydeDor.Bounds.GetBounds(this.LeadoutSegments));
            // The next link's travel path counts toward this path's bounds, which is why
            // SetNextLink subscribes to the link's PropertyChanged.
            if (((this.NextLink != null) 
                        && (this.NextLink.LinkPath != null))) {
                bounds = (bounds + CydeDor.Bounds.GetBounds(this.NextLink.LinkPath));
            }
            bounds = bounds.Pad2D((num / 2));
            this.fullBounds = (this.boundsNoLeadins + bounds);
        }
        
        /// <summary>
        /// Works on copies of the stored parameters, and the start arguments are locals passed by
        /// ref. So any shrinking or sliding done by the search leaves this object's state
        /// untouched. The direction comes from the tool's ReverseDirection setting, and only the
        /// lead-in is returned.
        /// </summary>
        public System.Collections.Generic.IList<CydeDor.DSegment2D> CalculateLeadin(int startSegmentNumber, double startPositionOnSegment) {
            System.Collections.Generic.IList<CydeDor.DSegment2D> list;
            System.Collections.Generic.IList<CydeDor.DSegment2D> list2;
            SettingsData.Toolpathing.LeadinParameters leadinParameters = new SettingsData.Toolpathing.LeadinParameters(this.leadinParameters);
            SettingsData.Toolpathing.LeadoutParameters leadoutParameters = new SettingsData.Toolpathing.LeadoutParameters(this.leadoutParameters);
            this.CalculateLeadin(ref leadinParameters, ref leadoutParameters, ref startSegmentNumber, ref startPositionOnSegment, this.IsReverseDirection(), false, null, out list, out list2, SettingsData.Globals.ToolpathingTolerance);
            return list;
        }
        
        /// <summary>
        /// Entry point for both leads. Builders may write back a shortened leadin or leadout and a
        /// moved start point through the ref arguments. A path that is a single zero-length
        /// segment, or a strategy with no main tool, gets neither lead.
        /// </summary>
        public void CalculateLeadin(ref SettingsData.Toolpathing.LeadinParameters leadin, ref SettingsData.Toolpathing.LeadoutParameters leadout, ref int startSegmentNumber, ref double startPositionOnSegment, bool counterClockwise, bool avoidingOtherShapes, System.Collections.Generic.IEnumerable<Entity> otherShapesToAvoid, out System.Collections.Generic.IList<CydeDor.DSegment2D> leadinSegments, out System.Collections.Generic.IList<CydeDor.DSegment2D> leadoutSegments, double tolerance) {
            if ((((this.Count == 1) 
                        && (this[0].P1 == this[0].P2)) 
                        || (this.Strategy.MainTool == null))) {
                leadinSegments = null;
                leadoutSegments = null;
            }
            else {
                // Lead-in counts as disabled when it is missing, of type None, a line or spiral of
                // zero length, or an arc of zero angle. It is also disabled when the main tool's
                // runtime type has no HasLeadin property (checked by reflection). In that case
                // only the lead-out is built, from the start point shifted by the overburn.
                if (((leadin == null) || (leadin.Type == SettingsData.Toolpathing.LeadinType.None) 
                            || ((((leadin.Type == SettingsData.Toolpathing.LeadinType.Line) 
                            || (leadin.Type == SettingsData.Toolpathing.LeadinType.Spiral)) 
                            && (leadin.Length == 0)) 
                            || (((leadin.Type == SettingsData.Toolpathing.LeadinType.Arc) 
                            && (leadin.ArcAngle == 0)) 
                            || (this.Strategy.MainTool.GetType().GetProperty(SettingsData.Toolpathing.ToolParameter.HasLeadin.Name) == null))))) {
                    leadinSegments = null;
                    int num;
                    double num2;
                    this.GetEndCoordinates(startSegmentNumber, startPositionOnSegment, out num, out num2);
                    if ((leadout != null)) {
                        leadoutSegments = this.CalculateLeadout(ref leadout, num, num2, counterClockwise, avoidingOtherShapes, otherShapesToAvoid, tolerance);
                    }
                    else {
                        leadoutSegments = null;
                    }
                    leadinSegments = null;
                    return;
                }
                // Each builder also produces the lead-out, because the lead-out's clearance is
                // part of accepting a lead-in candidate.
                switch (leadin.Type) {
                    case SettingsData.Toolpathing.LeadinType.Arc:
                        leadinSegments = this.CalculateArcLeadin(ref leadin, ref leadout, ref startSegmentNumber, ref startPositionOnSegment, counterClockwise, avoidingOtherShapes, otherShapesToAvoid, out leadoutSegments, tolerance);
                        break;
                    case SettingsData.Toolpathing.LeadinType.Line:
                        leadinSegments = this.CalculateLineLeadin(ref leadin, ref leadout, ref startSegmentNumber, ref startPositionOnSegment, counterClockwise, avoidingOtherShapes, otherShapesToAvoid, out leadoutSegments, tolerance);
                        break;
                    case SettingsData.Toolpathing.LeadinType.Spiral:
                        this.CalculateSpiralLeadin(ref leadin, ref leadout, ref startSegmentNumber, ref startPositionOnSegment, counterClockwise, avoidingOtherShapes, otherShapesToAvoid, out leadinSegments, out leadoutSegments, tolerance);
                        break;
                    default:
                        throw new System.InvalidOperationException(m.bl(853808606));
                }
            }
        }
        
        /// <summary>
        /// Spiral lead-in: the path's own geometry is offset by the lead angle (converted from
        /// degrees to radians) through SpiralPath.AngledShiftedPath. The final argument is true
        /// here and false in CalculateSpiralLeadout. The requested length is tried first.
        /// </summary>
        private void CalculateSpiralLeadin(ref SettingsData.Toolpathing.LeadinParameters leadin, ref SettingsData.Toolpathing.LeadoutParameters leadout, ref int startSegmentNumber, ref double startPositionOnSegment, bool counterClockwise, bool avoidingOtherShapes, System.Collections.Generic.IEnumerable<Entity> otherShapesToAvoid, out System.Collections.Generic.IList<CydeDor.DSegment2D> segments, out System.Collections.Generic.IList<CydeDor.DSegment2D> leadoutSegments, double tolerance) {
            CydeDor.DPoint2D point = CydeDor.Methods.GetPoint2D(this[startSegmentNumber], startPositionOnSegment);
            segments = CydeDor.SpiralPath.AngledShiftedPath(this, ((leadin.Angle / 180) 
                            * System.Math.PI), 
                        point, startSegmentNumber, startPositionOnSegment, leadin.Length, tolerance, counterClockwise, 
                        true);
            if (this.TryCalculateLeadout(segments, ref leadout, startSegmentNumber, startPositionOnSegment, counterClockwise, avoidingOtherShapes, otherShapesToAvoid, out leadoutSegments, tolerance)) {
                return;
            }
            // Fallback search. The step is the main tool's cut width, or a tenth of the lead
            // length when the width is zero or negative.
            segments = null;
            object propertyValue = SettingsData.Toolpathing.ToolParameter.GetPropertyValue(this.Strategy.MainTool, SettingsData.Toolpathing.ToolParameter.CutWidth.Name, typeof(double));
            double num = ((double)(propertyValue));
            if ((num <= 0)) {
                num = (leadin.Length / 10);
            }
            // With restrictions ignored, only the length shrinks, and the start point stays fixed.
            // Example: length 10 and width 3 try 7, 4, then 1; if none passes, segments stays
            // null.
            if (leadin.IgnoreRestrictions) {
                System.Collections.Generic.IList<CydeDor.DSegment2D> segments2;
                System.Collections.Generic.IList<CydeDor.DSegment2D> leadoutSegments2;
                for (
                double num2 = (leadin.Length - num); (num2 > 0); 
                num2 = (num2 - num)) {
                    segments2 = CydeDor.SpiralPath.AngledShiftedPath(this, ((leadin.Angle / 180) 
                                    * System.Math.PI), 
                                point, startSegmentNumber, startPositionOnSegment, num2, tolerance, counterClockwise, 
                                true);
                    if (this.TryCalculateLeadout(segments2, ref leadout, startSegmentNumber, startPositionOnSegment, counterClockwise, avoidingOtherShapes, otherShapesToAvoid, out leadoutSegments2, tolerance)) {
                        segments = segments2;
                        leadoutSegments = leadoutSegments2;
                        break;
                    }
                }
            }
            else {
                // Restricted search: for each length from the full value down in steps of the
                // width, it walks candidate start points from offset 0 to the path's total length
                // in the same steps. The first passing pair wins and moves the start point through
                // the ref arguments.
                double length2D = CydeDor.Methods.Length2D(this);
                double d = leadin.Length;
                while ((d > 0)) {
                    double num3 = 0;
                    for (
                    ; (num3 < length2D); 
                    num3 = (num3 + num)) {
                        int num4;
                        double num5;
                        ToolPath.GetNextPoint(this, startSegmentNumber, startPositionOnSegment, num3, out num4, out num5);
                        CydeDor.DPoint2D point2 = CydeDor.Methods.GetPoint2D(this[num4], num5);
                        System.Collections.Generic.IList<CydeDor.DSegment2D> segments3 = CydeDor.SpiralPath.AngledShiftedPath(this, ((leadin.Angle / 180) 
                                        * System.Math.PI), 
                                    point2, num4, num5, d, tolerance, counterClockwise, 
                                    true);
                        System.Collections.Generic.IList<CydeDor.DSegment2D> list;
                        if (this.TryCalculateLeadout(segments3, ref leadout, num4, num5, counterClockwise, avoidingOtherShapes, otherShapesToAvoid, out list, tolerance)) {
                            segments = segments3;
                            startSegmentNumber = num4;
                            startPositionOnSegment = num5;
                            leadoutSegments = list;
                            return;
                        }
                    }
                    d = (d - num);
                }
            }
        }
        
        /// <summary>
        /// Line lead-in. On a circular path whose requested length is at least half the fitted
        /// radius, the lead-in becomes a line from the circle centre to the start point. For
        /// example, radius 10 and length 6 (6 &gt;= 5) take this shortcut, and the lead-out is then
        /// built without the clearance test.
        /// </summary>
        private System.Collections.Generic.IList<CydeDor.DSegment2D> CalculateLineLeadin(ref SettingsData.Toolpathing.LeadinParameters leadin, ref SettingsData.Toolpathing.LeadoutParameters leadout, ref int startSegmentNumber, ref double startPositionOnSegment, bool counterClockwise, bool avoidingOtherShapes, System.Collections.Generic.IEnumerable<Entity> otherShapesToAvoid, out System.Collections.Generic.IList<CydeDor.DSegment2D> leadoutSegments, double tolerance) {
            System.Collections.Generic.List<CydeDor.DSegment2D> list;
            if ((this.IsCircular() && (leadin.Length >= (this.approximatingCircle.Radius / 2)))) {
                list = new System.Collections.Generic.List<CydeDor.DSegment2D>();
                list.Add(new CydeDor.DLine2D(this.approximatingCircle.Centre, CydeDor.Methods.GetPoint2D(this[startSegmentNumber], startPositionOnSegment)));
                int num;
                double num2;
                this.GetEndCoordinates(startSegmentNumber, startPositionOnSegment, out num, out num2);
                leadoutSegments = this.CalculateLeadout(ref leadout, num, num2, counterClockwise, avoidingOtherShapes, otherShapesToAvoid, tolerance);
                return list;
            }
            // The full-length line at the requested angle is tried first, with the start point
            // unchanged.
            CydeDor.DLine2D dLine2D = this.CreateLeadinLine(leadin.Length, leadin.Angle, startSegmentNumber, startPositionOnSegment, counterClockwise);
            list = new System.Collections.Generic.List<CydeDor.DSegment2D>();
            list.Add(dLine2D);
            if (this.TryCalculateLeadout(list, ref leadout, startSegmentNumber, startPositionOnSegment, counterClockwise, avoidingOtherShapes, otherShapesToAvoid, out leadoutSegments, tolerance)) {
                return list;
            }
            // Fallback step is the cut width, or a tenth of the lead length when the width is at
            // most 1 (the arc and spiral builders use at most 0). Example: length 8 and width 2
            // try 6, 4, then 2.
            if (leadin.IgnoreRestrictions) {
                object propertyValue = SettingsData.Toolpathing.ToolParameter.GetPropertyValue(this.Strategy.MainTool, SettingsData.Toolpathing.ToolParameter.CutWidth.Name, typeof(double));
                double num3 = ((double)(propertyValue));
                if ((num3 <= 1)) {
                    num3 = (leadin.Length / 10);
                }
                double length2D = CydeDor.Methods.Length2D(this);
                double num4 = (leadin.Length - num3);
                while ((num4 > 0)) {
                    dLine2D = this.CreateLeadinLine(num4, leadin.Angle, startSegmentNumber, startPositionOnSegment, counterClockwise);
                    list.Clear();
                    list.Add(dLine2D);
                    if (this.TryCalculateLeadout(list, ref leadout, startSegmentNumber, startPositionOnSegment, counterClockwise, avoidingOtherShapes, otherShapesToAvoid, out leadoutSegments, tolerance)) {
                        // The shortened length goes into a fresh copy, so the parameter object the
                        // caller passed in is not mutated; only the caller's variable now points
                        // at the copy.
                        leadin = new SettingsData.Toolpathing.LeadinParameters(leadin);
                        leadin.Length = num4;
                        return list;
                    }
                    num4 = (num4 - num3);
                }
                // Null tells the caller that no lead-in fitted; the lead-out out argument holds
                // whatever the last failed attempt left (null).
                return null;
            }
            object obj = SettingsData.Toolpathing.ToolParameter.GetPropertyValue(this.Strategy.MainTool, SettingsData.Toolpathing.ToolParameter.CutWidth.Name, typeof(double));
            double num5 = ((double)(obj));
            if ((num5 <= 1)) {
                num5 = (leadin.Length / 10);
            }
            double length2D2 = CydeDor.Methods.Length2D(this);
            double d = leadin.Length;
            // Restricted mode: the outer loop shrinks the length, while the inner loop slides the
            // start point along the path using GetNextPoint offsets from the original start.
            while ((d > 0)) {
                double num6 = 0;
                for (
                ; (num6 < length2D2); 
                num6 = (num6 + num5)) {
                    int num7;
                    double num8;
                    ToolPath.GetNextPoint(this, startSegmentNumber, startPositionOnSegment, num6, out num7, out num8);
                    CydeDor.DLine2D dLine2D2 = this.CreateLeadinLine(d, leadin.Angle, num7, num8, counterClockwise);
                    list.Clear();
                    list.Add(dLine2D2);
                    if (this.TryCalculateLeadout(list, ref leadout, num7, num8, counterClockwise, avoidingOtherShapes, otherShapesToAvoid, out leadoutSegments, tolerance)) {
                        dLine2D = dLine2D2;
                        startSegmentNumber = num7;
                        startPositionOnSegment = num8;
                        leadin = new SettingsData.Toolpathing.LeadinParameters(leadin);
                        leadin.Length = d;
                        return list;
                    }
                }
                d = (d - num5);
            }
            return null;
        }
        
        /// <summary>
        /// Builds a line that ends on the path point, so the cut continues straight from it. The
        /// direction is the path tangent turned by theta degrees; when the flag is false, it is the
        /// reversed tangent turned the other way. Example: tangent (1,0), theta 90 and flag true
        /// give the angle pi/2.
        /// </summary>
        private CydeDor.DLine2D CreateLeadinLine(double length, double theta, int segmentNumber, double positionOnSegment, bool outsideCut) {
            CydeDor.DPoint2D dPoint2D = CydeDor.Methods.GetPoint2D(this[segmentNumber], positionOnSegment);
            CydeDor.Vector2D vector2D = CydeDor.Methods.TangentAt2D(this[segmentNumber], positionOnSegment);
            double num;
            if (outsideCut) {
                num = (System.Math.Atan2(vector2D.Y, vector2D.X) + ((theta / 180) * System.Math.PI));
            }
            else {
                num = (System.Math.Atan2(-vector2D.Y, -vector2D.X) 
                            - ((theta / 180) * System.Math.PI));
            }
            // The far end is the path point moved by length along the chosen angle, and it becomes
            // the line's first point.
            return new CydeDor.DLine2D(new CydeDor.DPoint2D(dPoint2D.ToVector2D().Plus(new CydeDor.Vector2D(num).Times(length))), dPoint2D);
        }
        
        /// <summary>
        /// Arc lead-in, laid out like the line builder: a circular shortcut first, then the
        /// requested radius, then shrinking and sliding. Here the radius is what shrinks, while the
        /// arc angle stays as requested.
        /// </summary>
        private System.Collections.Generic.IList<CydeDor.DSegment2D> CalculateArcLeadin(ref SettingsData.Toolpathing.LeadinParameters leadin, ref SettingsData.Toolpathing.LeadoutParameters leadout, ref int startSegmentNumber, ref double startPositionOnSegment, bool counterClockwise, bool avoidingOtherShapes, System.Collections.Generic.IEnumerable<Entity> otherShapesToAvoid, out System.Collections.Generic.IList<CydeDor.DSegment2D> leadoutSegments, double tolerance) {
            System.Collections.Generic.List<CydeDor.DSegment2D> list = new System.Collections.Generic.List<CydeDor.DSegment2D>();
            if (this.IsCircular()) {
                // When the requested radius is at least half the fitted circle's radius (for
                // example, 5 against 8), the lead-in is an arc built from the circle centre and
                // the start point. Its sign argument is -1 for counterclockwise and +1 otherwise,
                // and the lead-out is built without the clearance test.
                if ((leadin.Radius >= (this.approximatingCircle.Radius / 2))) {
                    list.Add(new CydeDor.DArc2D(this.approximatingCircle.Centre, CydeDor.Methods.GetPoint2D(this[startSegmentNumber], startPositionOnSegment), ((double)((counterClockwise ? -1 : 1)))));
                    int num;
                    double num2;
                    this.GetEndCoordinates(startSegmentNumber, startPositionOnSegment, out num, out num2);
                    leadoutSegments = this.CalculateLeadout(ref leadout, num, num2, counterClockwise, avoidingOtherShapes, otherShapesToAvoid, tolerance);
                    return list;
                }
            }
            CydeDor.DArc2D dArc2D = this.CreateLeadinArc(leadin.Radius, leadin.ArcAngle, startSegmentNumber, startPositionOnSegment, counterClockwise);
            list.Add(dArc2D);
            if (this.TryCalculateLeadout(list, ref leadout, startSegmentNumber, startPositionOnSegment, counterClockwise, avoidingOtherShapes, otherShapesToAvoid, out leadoutSegments, tolerance)) {
                return list;
            }
            object propertyValue = SettingsData.Toolpathing.ToolParameter.GetPropertyValue(this.Strategy.MainTool, SettingsData.Toolpathing.ToolParameter.CutWidth.Name, typeof(double));
            // When the cut width is zero or less, the step is a tenth of the requested radius.
            double num3 = ((double)(propertyValue));
            if ((num3 <= 0)) {
                num3 = (leadin.Radius / 10);
            }
            // Shrinks the radius only, keeping the start point fixed. The accepted radius is
            // written into a new parameter copy.
            if (leadin.IgnoreRestrictions) {
                double num4 = (leadin.Radius - num3);
                while ((num4 > 0)) {
                    CydeDor.DArc2D dArc2D2 = this.CreateLeadinArc(num4, leadin.ArcAngle, startSegmentNumber, startPositionOnSegment, counterClockwise);
                    list.Clear();
                    list.Add(dArc2D2);
                    if (this.TryCalculateLeadout(list, ref leadout, startSegmentNumber, startPositionOnSegment, counterClockwise, avoidingOtherShapes, otherShapesToAvoid, out leadoutSegments, tolerance)) {
                        leadin = new SettingsData.Toolpathing.LeadinParameters(leadin);
                        leadin.Radius = num4;
                        return list;
                    }
                    num4 = (num4 - num3);
                }
            }
            else {
                // Slides the start point along the whole path for each radius before reducing the
                // radius by one step. The first passing pair also updates the start point.
                double length2D = CydeDor.Methods.Length2D(this);
                double d = leadin.Radius;
                while ((d > 0)) {
                    double num5 = 0;
                    for (
                    ; (num5 < length2D); 
                    num5 = (num5 + num3)) {
                        int num6;
                        double num7;
                        ToolPath.GetNextPoint(this, startSegmentNumber, startPositionOnSegment, num5, out num6, out num7);
                        CydeDor.DArc2D dArc2D2 = this.CreateLeadinArc(d, leadin.ArcAngle, num6, num7, counterClockwise);
                        list.Clear();
                        list.Add(dArc2D2);
                        if (this.TryCalculateLeadout(list, ref leadout, num6, num7, counterClockwise, avoidingOtherShapes, otherShapesToAvoid, out leadoutSegments, tolerance)) {
                            leadin = new SettingsData.Toolpathing.LeadinParameters(leadin);
                            leadin.Radius = d;
                            startSegmentNumber = num6;
                            startPositionOnSegment = num7;
                            return list;
                        }
                    }
                    d = (d - num3);
                }
            }
            return null;
        }
        
        /// <summary>
        /// The centre sits one radius from the path point along the tangent turned 90 degrees. The
        /// start angle, taken from the reversed normal, points from the centre back to the path
        /// point. Span is converted from degrees to radians, and its sign follows the flag.
        /// </summary>
        private CydeDor.DArc2D CreateLeadinArc(double radius, double span, int segmentNumber, double positionOnSegment, bool outsideCut) {
            CydeDor.DPoint2D dPoint2D = CydeDor.Methods.GetPoint2D(this[segmentNumber], positionOnSegment);
            CydeDor.Vector2D vector2D = CydeDor.Methods.TangentAt2D(this[segmentNumber], positionOnSegment);
            CydeDor.Vector2D vector2D2 = vector2D.Rotate90();
            CydeDor.DPoint2D centre = new CydeDor.DPoint2D(dPoint2D.ToVector2D().Plus(vector2D2.Times(radius)));
            CydeDor.DArc2D result;
            if (outsideCut) {
                result = new CydeDor.DArc2D(centre, radius, 
                            System.Math.Atan2(-vector2D2.Y, -vector2D2.X), 
                            ((span / 180) * System.Math.PI));
            }
            else {
                result = new CydeDor.DArc2D(centre, radius, 
                            System.Math.Atan2(-vector2D2.Y, 
                                -vector2D2.X), 
                            (-(span) / 180 * System.Math.PI));
            }
            // Swap is applied only to lead-in arcs, not in CreateLeadoutArc. It flips the arc
            // built from the path point, so the lead-in's orientation runs opposite to a lead-out
            // arc built the same way.
            result.Swap();
            return result;
        }
        
        /// <summary>
        /// Accepts a lead-in candidate only when it clears the shape and any shapes to avoid, and a
        /// clear lead-out can also be built. A null or empty candidate skips the lead-in tests and
        /// goes straight to the lead-out. Output is written through ref leadout and leadoutSegments
        /// only on success.
        /// </summary>
        private bool TryCalculateLeadout(System.Collections.Generic.IList<CydeDor.DSegment2D> segments, ref SettingsData.Toolpathing.LeadoutParameters leadout, int startSegmentNumber, double startPositionOnSegment, bool counterClockwise, bool avoidingOtherShapes, System.Collections.Generic.IEnumerable<Entity> otherShapesToAvoid, out System.Collections.Generic.IList<CydeDor.DSegment2D> leadoutSegments, double tolerance) {
            if (((segments != null) 
                        && (0 != segments.Count))) {
                // Clearance width is the wider of the main tool's and, when pre-piercing is on,
                // the pre-piercing tool's cut width; a missing value counts as 0.
                double num = 0;
                object propertyValue = SettingsData.Toolpathing.ToolParameter.GetPropertyValue(this.Strategy.MainTool, SettingsData.Toolpathing.ToolParameter.CutWidth.Name, typeof(System.Nullable<double>));
                if ((propertyValue != null)) {
                    num = ((double)(propertyValue));
                }
                if (this.Strategy.HasPrePiercing) {
                    double num2 = 0;
                    propertyValue = SettingsData.Toolpathing.ToolParameter.GetPropertyValue(this.Strategy.PrepiercingTool, SettingsData.Toolpathing.ToolParameter.CutWidth.Name, typeof(System.Nullable<double>));
                    if ((propertyValue != null)) {
                        num2 = ((double)(propertyValue));
                    }
                    num = System.Math.Max(num, num2);
                }
                // The distance tests run only when half the width exceeds the tolerance. Example:
                // width 0.1 and tolerance 0.01 require a gap of at least 0.04.
                if ((num / 2) > tolerance) {
                    if ((CydeDor.Methods.MinDistance2D(segments, this.parentShape.Segments) 
                                < ((num / 2) 
                                - tolerance))) {
                        leadoutSegments = null;
                        return false;
                    }
                    // A first point lying off the path by more than the tolerance must be outside
                    // a counterclockwise path or inside a clockwise one; equal flags mean it is on
                    // the wrong side.
                    if ((CydeDor.Methods.MinDistance2D(this, segments[0].P1) 
                                > tolerance)) {
                        bool flag = CydeDor.Methods.IsPathCounterClockWise(this);
                        if ((flag == CydeDor.Methods.IsWithin2D(this, segments[0].P1))) {
                            leadoutSegments = null;
                            return false;
                        }
                    }
                    if (avoidingOtherShapes) {
                        if ((otherShapesToAvoid != null)) {
                            // Bounds give a cheap distance test before the full segment distance.
                            // Complex shapes are replaced by their components on a worklist, so
                            // nested shapes are flattened.
                            CydeDor.Bounds bounds = CydeDor.Bounds.GetBounds(segments);
                            System.Collections.Generic.List<Entity> list = new System.Collections.Generic.List<Entity>(otherShapesToAvoid);
                            while ((0 < list.Count)) {
                                Entity entity = list[0];
                                // Each entity is locked while it is examined, and the finally
                                // block releases the lock even when the method returns false from
                                // inside.
                                System.Threading.Monitor.Enter(entity);
                                try {
                                    list.RemoveAt(0);
                                    IComplexShape complexShape = (entity as IComplexShape);
                                    if ((complexShape == null)) {
                                        if (((CydeDor.Methods.MinDistance2D(bounds, entity.BasicBounds) < ((num / 2) 
                                                        - tolerance)) 
                                                    && (CydeDor.Methods.MinDistance2D(segments, entity.Segments) 
                                                    < ((num / 2) 
                                                    - tolerance)))) {
                                            leadoutSegments = null;
                                            return false;
                                        }
                                    }
                                    else {
                                        list.AddRange(complexShape.ComponentShapes);
                                    }
                                }
                                finally {
                                    System.Threading.Monitor.Exit(entity);
                                }
                            }
                        }
                    }
                }
            }
            // The lead-out starts where the cut ends, which is the start point shifted by the
            // overburn.
            int num3;
            double num4;
            this.GetEndCoordinates(startSegmentNumber, startPositionOnSegment, out num3, out num4);
            SettingsData.Toolpathing.LeadoutParameters leadoutParameters = new SettingsData.Toolpathing.LeadoutParameters(leadout);
            System.Collections.Generic.IList<CydeDor.DSegment2D> list2;
            // The lead-out is built with avoidance turned off, on a copy of the parameters.
            // Avoidance is then applied once, as requested, by IsLeadoutClear, and the copy is
            // adopted only if it passes.
            list2 = this.CalculateLeadout(ref leadoutParameters, num3, num4, counterClockwise, false, null, tolerance);
            if (this.IsLeadoutClear(list2, avoidingOtherShapes, otherShapesToAvoid, tolerance)) {
                leadout = leadoutParameters;
                leadoutSegments = list2;
                return true;
            }
            leadoutSegments = null;
            return false;
        }
        
        /// <summary>
        /// Shifts the start point by the overburn length, backwards when the tool runs in reverse.
        /// Example: overburn 2 with reverse set moves the end 2 units before the start.
        /// </summary>
        public void GetEndCoordinates(int startSegmentNumber, double startPositionOnSegment, out int endSegmentNumber, out double endPositionOnSegment) {
            bool cCW = this.IsReverseDirection();
            double num = this.GetOverburnLength();
            if (cCW) {
                num = -(num);
            }
            ToolPath.GetNextPoint(this, startSegmentNumber, startPositionOnSegment, num, out endSegmentNumber, out endPositionOnSegment);
        }
        
        /// <summary>
        /// Lead-out counterpart of the lead-in dispatch. It returns null for a single zero-length
        /// segment, a disabled lead-out, or a main tool type without a HasLeadout property.
        /// Lead-out types use the same LeadinType values.
        /// </summary>
        public System.Collections.Generic.IList<CydeDor.DSegment2D> CalculateLeadout(ref SettingsData.Toolpathing.LeadoutParameters leadout, int endSegmentNumber, double endPositionOnSegment, bool counterClockwise, bool avoidingOtherShapes, System.Collections.Generic.IEnumerable<Entity> otherShapesToAvoid, double tolerance) {
            if (((this.Count == 1) 
                        && (this[0].P1 == this[0].P2))) {
                return null;
            }
            if (((leadout.Type == SettingsData.Toolpathing.LeadinType.None) 
                        || ((((leadout.Type == SettingsData.Toolpathing.LeadinType.Line) 
                        || (leadout.Type == SettingsData.Toolpathing.LeadinType.Spiral)) 
                        && (leadout.Length == 0)) 
                        || (((leadout.Type == SettingsData.Toolpathing.LeadinType.Arc) 
                        && (leadout.ArcAngle == 0)) 
                        || (this.Strategy.MainTool.GetType().GetProperty(SettingsData.Toolpathing.ToolParameter.HasLeadout.Name) == null))))) {
                return null;
            }
            switch (leadout.Type) {
                case SettingsData.Toolpathing.LeadinType.Arc:
                    return this.CalculateArcLeadout(ref leadout, endSegmentNumber, endPositionOnSegment, counterClockwise, avoidingOtherShapes, otherShapesToAvoid, tolerance);
                case SettingsData.Toolpathing.LeadinType.Line:
                    return this.CalculateLineLeadout(ref leadout, endSegmentNumber, endPositionOnSegment, counterClockwise, avoidingOtherShapes, otherShapesToAvoid, tolerance);
                case SettingsData.Toolpathing.LeadinType.Spiral:
                    return this.CalculateSpiralLeadout(ref leadout, endSegmentNumber, endPositionOnSegment, counterClockwise, avoidingOtherShapes, otherShapesToAvoid, tolerance);
                default:
                    throw new System.InvalidOperationException(m.bl(853808443));
            }
        }
        
        /// <summary>
        /// Spiral lead-out from the end point. The result is returned unchecked when restrictions
        /// are ignored or when the full length is clear; otherwise the length shrinks by the cut
        /// width.
        /// </summary>
        private System.Collections.Generic.IList<CydeDor.DSegment2D> CalculateSpiralLeadout(ref SettingsData.Toolpathing.LeadoutParameters leadout, int endSegmentNumber, double endPositionOnSegment, bool outsideCut, bool avoidingOtherShapes, System.Collections.Generic.IEnumerable<Entity> otherShapesToAvoid, double tolerance) {
            CydeDor.DPoint2D point = CydeDor.Methods.GetPoint2D(this[endSegmentNumber], endPositionOnSegment);
            System.Collections.Generic.IList<CydeDor.DSegment2D> list;
            list = CydeDor.SpiralPath.AngledShiftedPath(this, ((leadout.Angle / 180) 
                            * System.Math.PI), 
                        point, endSegmentNumber, endPositionOnSegment, leadout.Length, tolerance, outsideCut, 
                        false);
            if (leadout.IgnoreRestrictions) {
                return list;
            }
            if (!(this.IsLeadoutClear(list, avoidingOtherShapes, otherShapesToAvoid, tolerance))) {
                object propertyValue = SettingsData.Toolpathing.ToolParameter.GetPropertyValue(this.Strategy.MainTool, SettingsData.Toolpathing.ToolParameter.CutWidth.Name, typeof(double));
                double num = ((double)(propertyValue));
                double num2 = (leadout.Length - num);
                while ((num2 > 0)) {
                    list = CydeDor.SpiralPath.AngledShiftedPath(this, ((leadout.Angle / 180) 
                                    * System.Math.PI), 
                                point, endSegmentNumber, endPositionOnSegment, num2, tolerance, outsideCut, 
                                false);
                    if (this.IsLeadoutClear(list, avoidingOtherShapes, otherShapesToAvoid, tolerance)) {
                        leadout = new SettingsData.Toolpathing.LeadoutParameters(leadout);
                        leadout.Length = num2;
                        return list;
                    }
                    num2 = (num2 - num);
                }
            }
            else {
                return list;
            }
            // When no length passes, an emptied list is returned rather than null; IsLeadoutClear
            // treats an empty list as clear.
            list.Clear();
            return list;
        }
        
        /// <summary>
        /// Line lead-out. On a circular path, when the length is at least half the fitted radius, a
        /// line from the end point to the centre is used. The stored parameters are rewritten on a
        /// copy, with the length set to the radius and the angle to 90.
        /// </summary>
        private System.Collections.Generic.IList<CydeDor.DSegment2D> CalculateLineLeadout(ref SettingsData.Toolpathing.LeadoutParameters leadout, int endSegmentNumber, double endPositionOnSegment, bool outsideCut, bool avoidingOtherShapes, System.Collections.Generic.IEnumerable<Entity> otherShapesToAvoid, double tolerance) {
            if ((this.IsCircular() 
                        && (leadout.Length >= (this.approximatingCircle.Radius / 2)))) {
                System.Collections.Generic.List<CydeDor.DSegment2D> list;
                list = new System.Collections.Generic.List<CydeDor.DSegment2D>();
                list.Add(new CydeDor.DLine2D(CydeDor.Methods.GetPoint2D(this[endSegmentNumber], endPositionOnSegment), this.approximatingCircle.Centre));
                leadout = new SettingsData.Toolpathing.LeadoutParameters(leadout);
                leadout.Length = this.approximatingCircle.Radius;
                leadout.Angle = 90;
                return list;
            }
            CydeDor.DLine2D dLine2D = this.CreateLeadoutLine(leadout.Length, leadout.Angle, endSegmentNumber, endPositionOnSegment, outsideCut);
            System.Collections.Generic.List<CydeDor.DSegment2D> list2 = new System.Collections.Generic.List<CydeDor.DSegment2D>();
            list2.Add(dLine2D);
            // When the full-length line is blocked, shorter lines are tried in steps of the cut
            // width; if none is clear, the list comes back empty.
            if (!(this.IsLeadoutClear(list2, avoidingOtherShapes, otherShapesToAvoid, tolerance))) {
                object propertyValue = SettingsData.Toolpathing.ToolParameter.GetPropertyValue(this.Strategy.MainTool, SettingsData.Toolpathing.ToolParameter.CutWidth.Name, typeof(double));
                double num = ((double)(propertyValue));
                double num2 = (leadout.Length - num);
                while ((num2 > 0)) {
                    dLine2D = this.CreateLeadoutLine(num2, leadout.Angle, endSegmentNumber, endPositionOnSegment, outsideCut);
                    list2.Clear();
                    list2.Add(dLine2D);
                    if (this.IsLeadoutClear(list2, avoidingOtherShapes, otherShapesToAvoid, tolerance)) {
                        leadout = new SettingsData.Toolpathing.LeadoutParameters(leadout);
                        leadout.Length = num2;
                        return list2;
                    }
                    num2 = (num2 - num);
                }
            }
            else {
                return list2;
            }
            list2.Clear();
            return list2;
        }
        
        /// <summary>
        /// The angle rule mirrors CreateLeadinLine with the flag inverted. The line starts on the
        /// path point and runs outward by length.
        /// </summary>
        private CydeDor.DLine2D CreateLeadoutLine(double length, double theta, int segmentNumber, double positionOnSegment, bool outsideCut) {
            CydeDor.DPoint2D dPoint2D = CydeDor.Methods.GetPoint2D(this[segmentNumber], positionOnSegment);
            CydeDor.Vector2D vector2D = CydeDor.Methods.TangentAt2D(this[segmentNumber], positionOnSegment);
            double num;
            if (!(outsideCut)) {
                num = (System.Math.Atan2(vector2D.Y, vector2D.X) + ((theta / 180) * System.Math.PI));
            }
            else {
                num = (System.Math.Atan2(-vector2D.Y, -vector2D.X) 
                            - ((theta / 180) * System.Math.PI));
            }
            CydeDor.DPoint2D point2D = dPoint2D;
            CydeDor.DPoint2D p = new CydeDor.DPoint2D(dPoint2D.ToVector2D().Plus(new CydeDor.Vector2D(num).Times(length)));
            return new CydeDor.DLine2D(point2D, p);
        }
        
        /// <summary>
        /// Arc lead-out. The circular shortcut builds an arc from the centre through the end point
        /// and records that arc's radius with a 180-degree span in a parameter copy.
        /// </summary>
        private System.Collections.Generic.IList<CydeDor.DSegment2D> CalculateArcLeadout(ref SettingsData.Toolpathing.LeadoutParameters leadout, int endSegmentNumber, double endPositionOnSegment, bool outsideCut, bool avoidingOtherShapes, System.Collections.Generic.IEnumerable<Entity> otherShapesToAvoid, double tolerance) {
            if ((this.IsCircular() && (leadout.Radius 
                        >= (this.approximatingCircle.Radius / 2)))) {
                System.Collections.Generic.List<CydeDor.DSegment2D> list;
                list = new System.Collections.Generic.List<CydeDor.DSegment2D>();
                CydeDor.DArc2D dArc2D = new CydeDor.DArc2D(this.approximatingCircle.Centre, CydeDor.Methods.GetPoint2D(this[endSegmentNumber], endPositionOnSegment), ((double)((outsideCut ? 1 : -1))));
                leadout = new SettingsData.Toolpathing.LeadoutParameters(leadout);
                leadout.Radius = dArc2D.Radius;
                leadout.ArcAngle = 180;
                list.Add(dArc2D);
                return list;
            }
            CydeDor.DArc2D dArc2D2 = this.CreateLeadoutArc(leadout.Radius, leadout.ArcAngle, endSegmentNumber, endPositionOnSegment, outsideCut);
            System.Collections.Generic.List<CydeDor.DSegment2D> list2 = new System.Collections.Generic.List<CydeDor.DSegment2D>();
            list2.Add(dArc2D2);
            // Ignoring restrictions returns the requested arc without any clearance test.
            if (leadout.IgnoreRestrictions) {
                return list2;
            }
            // Blocked arcs are retried from the full radius downward in steps of the cut width,
            // keeping the arc angle; an emptied list signals failure.
            if (!(this.IsLeadoutClear(list2, avoidingOtherShapes, otherShapesToAvoid, tolerance))) {
                object propertyValue = SettingsData.Toolpathing.ToolParameter.GetPropertyValue(this.Strategy.MainTool, SettingsData.Toolpathing.ToolParameter.CutWidth.Name, typeof(double));
                double num = ((double)(propertyValue));
                double length2D = CydeDor.Methods.Length2D(this);
                double d = leadout.Radius;
                while ((d > 0)) {
                    CydeDor.DArc2D dArc2D3 = this.CreateLeadoutArc(d, leadout.ArcAngle, endSegmentNumber, endPositionOnSegment, outsideCut);
                    list2.Clear();
                    list2.Add(dArc2D3);
                    if (this.IsLeadoutClear(list2, avoidingOtherShapes, otherShapesToAvoid, tolerance)) {
                        dArc2D2 = dArc2D3;
                        leadout = new SettingsData.Toolpathing.LeadoutParameters(leadout);
                        leadout.Radius = d;
                        return list2;
                    }
                    d = (d - num);
                }
            }
            else {
                return list2;
            }
            list2.Clear();
            return list2;
        }
        
        /// <summary>
        /// Uses the same centre and start angle as CreateLeadinArc, with the span sign flipped by
        /// the flag and no Swap, so the arc begins at the path point.
        /// </summary>
        private CydeDor.DArc2D CreateLeadoutArc(double radius, double span, int segmentNumber, double positionOnSegment, bool outsideCut) {
            CydeDor.DPoint2D dPoint2D = CydeDor.Methods.GetPoint2D(this[segmentNumber], positionOnSegment);
            CydeDor.Vector2D vector2D = CydeDor.Methods.TangentAt2D(this[segmentNumber], positionOnSegment);
            CydeDor.Vector2D vector2D2 = vector2D.Rotate90();
            CydeDor.DPoint2D point = new CydeDor.DPoint2D(dPoint2D.ToVector2D().Plus(vector2D2.Times(radius)));
            CydeDor.DArc2D result;
            if (!(outsideCut)) {
                result = new CydeDor.DArc2D(point, radius, 
                            System.Math.Atan2(-vector2D2.Y, -vector2D2.X), 
                            ((span / 180) * System.Math.PI));
            }
            else {
                result = new CydeDor.DArc2D(point, radius, 
                            System.Math.Atan2(-vector2D2.Y, 
                                -vector2D2.X), 
                            (-(span) / 180 * System.Math.PI));
            }
            return result;
        }
        
        /// <summary>
        /// Applies the lead-in tests to a lead-out. The checks are: distance to the parent shape,
        /// the side of its final point (the last segment's P2), and, if asked, distance to other
        /// shapes. It uses only the main tool's width, without pre-piercing or locking; null or
        /// empty input counts as clear.
        /// </summary>
        private bool IsLeadoutClear(System.Collections.Generic.IList<CydeDor.DSegment2D> segments, bool avoidingOtherShapes, System.Collections.Generic.IEnumerable<Entity> otherShapesToAvoid, double tolerance) {
            if (((segments == null) 
                        || (0 >= segments.Count))) {
                return true;
            }
            double num = 0;
            object propertyValue = SettingsData.Toolpathing.ToolParameter.GetPropertyValue(this.Strategy.MainTool, SettingsData.Toolpathing.ToolParameter.CutWidth.Name, typeof(System.Nullable<double>));
            if ((propertyValue != null)) {
                num = ((double)(propertyValue));
            }
            if ((((num / 2) > tolerance) 
                        && (CydeDor.Methods.MinDistance2D(segments, this.parentShape.Segments) < ((num / 2) 
                        - tolerance)))) {
                return false;
            }
            if ((CydeDor.Methods.MinDistance2D(this, segments[(segments.Count - 1)].P2) 
                        > tolerance)) {
                bool flag = CydeDor.Methods.IsPathCounterClockWise(this);
                if ((flag == CydeDor.Methods.IsWithin2D(this, segments[(segments.Count - 1)].P2))) {
                    return false;
                }
            }
            if (avoidingOtherShapes) {
                if ((otherShapesToAvoid != null)) {
                    CydeDor.Bounds bounds = CydeDor.Bounds.GetBounds(segments);
                    System.Collections.Generic.List<Entity> list = new System.Collections.Generic.List<Entity>(otherShapesToAvoid);
                    while ((0 < list.Count)) {
                        Entity entity = list[0];
                        list.RemoveAt(0);
                        IComplexShape complexShape = (entity as IComplexShape);
                        if ((complexShape == null)) {
                            if (((CydeDor.Methods.MinDistance2D(bounds, entity.BasicBounds) < ((num / 2) 
                                            - tolerance)) 
                                        && (CydeDor.Methods.MinDistance2D(segments, entity.Segments) 
                                        < ((num / 2) 
                                        - tolerance)))) {
                                return false;
                            }
                        }
                        else {
                            list.AddRange(complexShape.ComponentShapes);
                        }
                    }
                }
            }
            return true;
        }
        
        /// <summary>
        /// Setting a different value marks bounds and leads dirty; an equal value changes nothing.
        /// UpdateLeadinLeadout writes the field directly by ref, bypassing this setter.
        /// </summary>
        public int StartSegmentNumber {
            get {
                return this.startSegment;
            }
            set {
                if ((this.startSegment != value)) {
                    this.startSegment = value;
                    this.BoundsNeedUpdate = true;
                    this.InvalidateLeadinLeadout();
                }
            }
        }
        
        public double StartPositionOnSegment {
            get {
                return this.startPosition;
            }
            set {
                if ((this.startPosition != value)) {
                    this.startPosition = value;
                    this.BoundsNeedUpdate = true;
                    this.InvalidateLeadinLeadout();
                }
            }
        }
        
        /// <summary>
        /// Returns the stored object itself, so edits to it raise PropertyChanged and invalidate
        /// the cached leads.
        /// </summary>
        public SettingsData.Toolpathing.LeadinParameters Leadin {
            get {
                return this.leadinParameters;
            }
        }
        
        /// <summary>
        /// Detaches from the old parameters, stores a copy of the new ones and listens to that
        /// copy. Later edits to the caller's original object therefore do not reach this path.
        /// </summary>
        internal void SetLeadin(SettingsData.Toolpathing.LeadinParameters value) {
            if ((this.leadinParameters != null)) {
                this.leadinParameters.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.OnLeadParametersPropertyChanged);
            }
            this.leadinParameters = (value == null ? null : new SettingsData.Toolpathing.LeadinParameters(value));
            if ((this.leadinParameters != null)) {
                this.leadinParameters.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.OnLeadParametersPropertyChanged);
            }
            this.InvalidateLeadinLeadout();
        }
        
        public SettingsData.Toolpathing.LeadoutParameters Leadout {
            get {
                return this.leadoutParameters;
            }
        }
        
        internal void SetLeadout(SettingsData.Toolpathing.LeadoutParameters value) {
            if ((this.leadoutParameters != null)) {
                this.leadoutParameters.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.OnLeadParametersPropertyChanged);
            }
            this.leadoutParameters = (value == null ? null : new SettingsData.Toolpathing.LeadoutParameters(value));
            if ((this.leadoutParameters != null)) {
                this.leadoutParameters.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.OnLeadParametersPropertyChanged);
            }
            this.InvalidateLeadinLeadout();
        }
        
        /// <summary>
        /// Recomputes when dirty, then returns a duplicate so callers cannot alter the cache; null
        /// means no lead-in.
        /// </summary>
        public System.Collections.Generic.IList<CydeDor.DSegment2D> LeadinSegments {
            get {
                if (this.leadinLeadoutNeedUpdate) {
                    this.UpdateLeadinLeadout();
                }
                if ((this.leadinSegments == null)) {
                    return null;
                }
                return CydeDor.DSegment2D.Duplicate(this.leadinSegments);
            }
        }
        
        public System.Collections.Generic.IList<CydeDor.DSegment2D> LeadoutSegments {
            get {
                if (this.leadinLeadoutNeedUpdate) {
                    this.UpdateLeadinLeadout();
                }
                if ((this.leadoutSegments == null)) {
                    return null;
                }
                return CydeDor.DSegment2D.Duplicate(this.leadoutSegments);
            }
        }
        
        /// <summary>
        /// Only flags the leads; bounds have their own BoundsNeedUpdate flag, which callers must
        /// set separately.
        /// </summary>
        protected void InvalidateLeadinLeadout() {
            this.leadinLeadoutNeedUpdate = true;
        }
        
        /// <summary>
        /// Passes the fields by ref, so a shortened lead length or a moved start point found by the
        /// search becomes this path's own state. Other shapes are not avoided here.
        /// </summary>
        private void UpdateLeadinLeadout() {
            System.Collections.Generic.IList<CydeDor.DSegment2D> list;
            System.Collections.Generic.IList<CydeDor.DSegment2D> list2;
            this.CalculateLeadin(ref this.leadinParameters, ref this.leadoutParameters, ref this.startSegment, ref this.startPosition, this.IsReverseDirection(), false, null, out list, out list2, SettingsData.Globals.ToolpathingTolerance);
            this.leadinSegments = list;
            this.leadoutSegments = list2;
            this.leadinLeadoutNeedUpdate = false;
        }
        
        /// <summary>
        /// The machine starts at the first point of the lead-in when there is one, otherwise at the
        /// start point on the path.
        /// </summary>
        public override CydeDor.DPoint3D StartPoint {
            get {
                System.Collections.Generic.IList<CydeDor.DSegment2D> leadinSegments = this.LeadinSegments;
                if ((leadinSegments != null)) {
                    if ((0 < leadinSegments.Count)) {
                        return leadinSegments[0].P13D;
                    }
                }
                return CydeDor.Methods.GetPoint3D(this[this.StartSegmentNumber], this.StartPositionOnSegment);
            }
        }
        
        /// <summary>
        /// Ends at the last point of the lead-out when there is one, or at the last segment's end
        /// when the path has no length. Otherwise it walks the overburn from the start point,
        /// wrapping past either end of the segment list.
        /// </summary>
        public override CydeDor.DPoint3D EndPoint {
            get {
                System.Collections.Generic.IList<CydeDor.DSegment2D> leadoutSegments = this.LeadoutSegments;
                if ((leadoutSegments != null)) {
                    if ((leadoutSegments.Count > 0)) {
                        return leadoutSegments[(leadoutSegments.Count - 1)].P23D;
                    }
                }
                if ((CydeDor.Methods.Length2D(this) <= 0)) {
                    return this[(this.Count - 1)].P23D;
                }
                double num = this.GetOverburnLength();
                if (this.IsReverseDirection()) {
                    num = -(num);
                }
                int i = this.StartSegmentNumber;
                double num2 = this.StartPositionOnSegment;
                // Forward walk example: segment lengths 5, 5, 5, start at segment 2 position 4,
                // overburn 3. The position becomes 7, which exceeds 5, so it becomes 2 on index 3,
                // which wraps to segment 0.
                if ((0 < num)) {
                    num2 = (num2 + num);
                    double d = CydeDor.Methods.Length2D(this[i]);
                    while ((num2 > d)) {
                        num2 = (num2 - d);
                        i++;
                        if ((this.Count == i)) {
                            i = 0;
                        }
                        d = CydeDor.Methods.Length2D(this[i]);
                    }
                }
                else {
                    // Reverse walk example: start at segment 0 position 1, overburn -3. The
                    // position becomes -2, the index wraps to the last segment 2, and the position
                    // becomes -2 + 5 = 3.
                    if ((num < 0)) {
                        num2 = (num2 + num);
                        while ((num2 < 0)) {
                            if ((0 == i)) {
                                i = this.Count;
                            }
                            i--;
                            num2 = (num2 + CydeDor.Methods.Length2D(this[i]));
                        }
                    }
                }
                return CydeDor.Methods.GetPoint3D(this[i], num2);
            }
        }
        
        /// <summary>
        /// Point where the lead-in joins the path, which is its last point; without a lead-in, the
        /// start point on the path.
        /// </summary>
        public CydeDor.DPoint3D ConnectionPoint {
            get {
                System.Collections.Generic.IList<CydeDor.DSegment2D> leadinSegments = this.LeadinSegments;
                if (((leadinSegments != null) 
                            && (0 < leadinSegments.Count))) {
                    return leadinSegments[(leadinSegments.Count - 1)].P23D;
                }
                return CydeDor.Methods.GetPoint3D(this[this.StartSegmentNumber], this.StartPositionOnSegment);
            }
        }
        
        /// <summary>
        /// The previous link is only stored; unlike NextLink, its changes do not affect bounds.
        /// </summary>
        public LinkData PreviousLink {
            get {
                return this.previousLink;
            }
        }
        
        internal void SetPreviousLink(LinkData value) {
            this.previousLink = value;
        }
        
        public LinkData NextLink {
            get {
                return this.nextLink;
            }
        }
        
        /// <summary>
        /// Moves the PropertyChanged subscription to the new link, because the next link's path is
        /// part of fullBounds.
        /// </summary>
        internal void SetNextLink(LinkData value) {
            if ((this.nextLink != null)) {
                this.nextLink.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.OnNextLinkPropertyChanged);
            }
            this.nextLink = value;
            if ((this.nextLink != null)) {
                this.nextLink.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.OnNextLinkPropertyChanged);
            }
        }
        
        private void OnNextLinkPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            this.BoundsNeedUpdate = true;
        }
        
        /// <summary>
        /// Lead settings change both the lead geometry and the bounds that include it, so both
        /// flags are set.
        /// </summary>
        private void OnLeadParametersPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            this.BoundsNeedUpdate = true;
            this.InvalidateLeadinLeadout();
        }
        
        /// <summary>
        /// Overburn from the main tool, plus one pass's depth share for a continuous spiral with
        /// more than one pass. Missing settings default to 0 overburn, 1 pass, 0 depth and false.
        /// Example: overburn 1, depth 6 and 3 passes give 1 + 6/3 = 3.
        /// </summary>
        private double GetOverburnLength() {
            double num = 0;
            object propertyValue = SettingsData.Toolpathing.ToolParameter.GetPropertyValue(this.Strategy.MainTool, SettingsData.Toolpathing.ToolParameter.Overburn.Name, typeof(double));
            if ((propertyValue != null)) {
                num = ((double)(propertyValue));
            }
            int num2 = 1;
            propertyValue = SettingsData.Toolpathing.ToolParameter.GetPropertyValue(this.Strategy.MainTool, SettingsData.Toolpathing.ToolParameter.NumberOfPasses.Name, typeof(int));
            if ((propertyValue != null)) {
                num2 = ((int)(propertyValue));
            }
            double num3 = 0;
            propertyValue = SettingsData.Toolpathing.ToolParameter.GetPropertyValue(this.Strategy.MainTool, SettingsData.Toolpathing.ToolParameter.Depth.Name, typeof(double));
            if ((propertyValue != null)) {
                num3 = ((double)(propertyValue));
            }
            bool flag = false;
            propertyValue = SettingsData.Toolpathing.ToolParameter.GetPropertyValue(this.Strategy.MainTool, SettingsData.Toolpathing.ToolParameter.ContinuousSpiral.Name, typeof(bool));
            if ((propertyValue != null)) {
                flag = ((bool)(propertyValue));
            }
            if ((flag 
                        && (1 < num2))) {
                num = (num + (num3 / num2));
            }
            return num;
        }
        
        /// <summary>
        /// False when there is no main tool or it has no ReverseDirection setting; callers pass
        /// this as the counterClockwise flag.
        /// </summary>
        private bool IsReverseDirection() {
            bool result = false;
            if ((this.Strategy.MainTool != null)) {
                object propertyValue = SettingsData.Toolpathing.ToolParameter.GetPropertyValue(this.Strategy.MainTool, SettingsData.Toolpathing.ToolParameter.ReverseDirection.Name, typeof(bool));
                if ((propertyValue != null)) {
                    result = ((bool)(propertyValue));
                }
            }
            return result;
        }
    }
}
