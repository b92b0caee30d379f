/*
 * Finds, on a background polling loop, the point of the drawing near the mouse that a snap should
 * lock onto, and draws a small marker there in the Direct3D view. A one-shot timer starts the
 * BackgroundWorker, and its DoWork gathers candidate segments around the mouse. It then tests
 * grid, intersection, edge, end, arc centre, midpoint, tangent and perpendicular points through
 * CheckNearest and publishes the winner into public fields. The worker's completion handler
 * re-arms the timer, so each pass schedules the next. RenderSnaps, subscribed to the display's
 * RenderModulesBottom event, reads those fields and the chosen symbol and draws the marker.
 */
namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    using ArtDataSet;
    using CydeDor;
    using Microsoft.DirectX;
    using Microsoft.DirectX.Direct3D;
    using SettingsData;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// Owns one polling chain per ART3DX. Setting Enabled starts it, and each pass runs timer, then
    /// TimerProc, then bw_DoWork, then the completion handler, which arms a new timer.
    /// </summary>
    public class SnapFinder
    {
        /// <summary>
        /// Unit-sized vertex lists for each marker shape, built on first use and shared by all
        /// instances. RenderSnaps scales them to screen size and moves them to the snap point.
        /// </summary>
        private static List<Microsoft.DirectX.Vector3[]> gridSymbol;
        private static Microsoft.DirectX.Vector3[] midPointSymbol;
        private static Microsoft.DirectX.Vector3[] arcCenterSymbol;
        private static Microsoft.DirectX.Vector3[] endPointSymbol;
        private static Microsoft.DirectX.Vector3[] intersectionSymbol;
        private static Microsoft.DirectX.Vector3[] edgeSymbol;
        private static Microsoft.DirectX.Vector3[] perpendicularSymbol;
        private static List<Microsoft.DirectX.Vector3[]> tangentSymbol;
        private bool _Enabled;
        /// <summary>
        /// RenderSnaps and ShouldSnapToThis both require this; the search itself still runs when it
        /// is false.
        /// </summary>
        public bool Visible;
        private ArtTSDataBase m_DataBase;
        private ART3DX m_ART3Dx;
        /// <summary>
        /// Holds either a Vector3[] or a List&lt;Vector3[]&gt; (grid and tangent markers), or null
        /// when nothing was found; RenderSnaps branches on which type it holds.
        /// </summary>
        private object toRender;
        private Line m_Line;
        private BackgroundWorker bw;
        /// <summary>
        /// One-shot timer whose period is -1, so it fires once; the completion handler disposes it
        /// and creates a new one for every pass.
        /// </summary>
        private System.Threading.Timer timer;
        /// <summary>
        /// Reference points such as a line's start, used only by the tangent and perpendicular
        /// snaps; null or empty turns both of those off.
        /// </summary>
        public DPoint3D[] RelativeSnapPositions;
        public SnapTypes snapType;
        public Entity nearestEntity;
        public IList<DSegment2D> nearestSegments;
        public DSegment2D nearestSegment;
        /// <summary>
        /// Scratch results of the running pass; CheckNearest updates them as candidates are tried,
        /// and they are copied to the public fields only once all tests are done.
        /// </summary>
        public SnapTypes tmpsnapType;
        public DPoint3D tmpnearestPoint;
        public double tmpnearestDistance;
        public DSegment2D tmpnearestSegment;
        /// <summary>
        /// True when the mouse moved less than the threshold in bw_DoWork since the previous pass;
        /// ShouldSnapToThis needs it.
        /// </summary>
        private bool showCrossHairs;
        /// <summary>
        /// Mouse position in world coordinates seen by the last pass; CheckNearest measures every
        /// candidate from it, and an unchanged value makes a pass skip the search.
        /// </summary>
        private DPoint2D lastMousePoint;
        /// <summary>
        /// Milliseconds between passes while snapping is active; a pass that finds snapping paused
        /// asks for 500 instead.
        /// </summary>
        public int Interval = 100;
        /// <summary>
        /// Marker range as a multiple of SelRectLineScaleFactor; 0 draws the marker at any
        /// distance.
        /// </summary>
        public int MinimumShowDistance = 15;
        /// <summary>
        /// Starts at MaxValue in every coordinate so that before the first search there is no
        /// usable snap point.
        /// </summary>
        public DPoint2D nearestPoint = new DPoint2D(double.MaxValue, double.MaxValue);
        public DPoint3D nearestPoint3D = new DPoint3D(double.MaxValue, double.MaxValue, double.MaxValue);
        public double nearestDistance = double.MaxValue;
        /// <summary>
        /// Extra entities searched beside those on the work sheet; an entity also found there just
        /// reuses its dictionary entry.
        /// </summary>
        public IList<Entity> AdditionalEntitiesToSearch = new List<Entity>();
        /// <summary>
        /// Each list is added as its own dictionary key, so the same list object given twice makes
        /// Dictionary.Add throw, and the empty catch in bw_DoWork then ends that pass without
        /// publishing anything.
        /// </summary>
        public IList<IList<DSegment2D>> AdditionalSegmentsToSearch = new List<IList<DSegment2D>>();

        /// <summary>
        /// Only wires the events and the worker; polling starts when Enabled is set to true.
        /// </summary>
        public SnapFinder(ART3DX ART3Dx)
        {
            if (ART3Dx == null)
            {
                throw new NullReferenceException("ART 3DX is not initialized.");
            }
            m_ART3Dx = ART3Dx;
            this.m_DataBase = m_ART3Dx.GetDataBase();
            // Markers are drawn in the display's bottom render stage, and refresh events reach
            // RegenerateSnaps.
            m_ART3Dx.RenderModulesBottom += new RenderModuleEventHandler(this.RenderSnaps);
            m_ART3Dx.RefreshModules += new RefreshModuleEventHandler(this.RegenerateSnaps);
            this.bw = new BackgroundWorker();
            this.bw.WorkerSupportsCancellation = true;
            // Keeps the loop going: unless the worker was cancelled or Enabled was cleared, a
            // fresh one-shot timer starts the next pass after the delay the pass returned.
            this.bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler((a, e) =>
            {
                if (!this.bw.CancellationPending && this.Enabled)
                {
                    int dueTime = this.Interval;
                    // bw_DoWork stores either Interval or 500 in Result; a pass that never set
                    // Result falls back to Interval.
                    if (e.Result is int)
                    {
                        dueTime = (int)e.Result;
                    }
                    // The old timer is disposed first, so at most one timer from this chain is
                    // pending.
                    if (this.timer != null)
                    {
                        this.timer.Dispose();
                        this.timer = null;
                    }
                    this.timer = new System.Threading.Timer(new TimerCallback(this.TimerProc), null, dueTime, -1);
                }
            });
            this.bw.DoWork += new DoWorkEventHandler(this.bw_DoWork);
            this.Visible = true;
        }

        /// <summary>
        /// True starts a pass at once if none is running; false cancels a running pass. A timer
        /// already armed still fires once, but after that pass the completion handler sees Enabled
        /// false and stops the chain.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return this._Enabled;
            }
            set
            {
                this._Enabled = value;
                if (value)
                {
                    if (!this.bw.IsBusy)
                    {
                        this.bw.RunWorkerAsync();
                    }
                }
                else if (this.bw.IsBusy)
                {
                    this.bw.CancelAsync();
                }
            }
        }

        /// <summary>
        /// Returns null when no reference points are set, otherwise the first one.
        /// </summary>
        public DPoint3D FirstRelativeSnapPosition
        {
            get
            {
                if ((this.RelativeSnapPositions == null) || (this.RelativeSnapPositions.Length < 1))
                {
                    return null;
                }
                return this.RelativeSnapPositions[0];
            }
        }

        /// <summary>
        /// Called with no arguments this stores an empty array, which also turns the tangent and
        /// perpendicular snaps off.
        /// </summary>
        public void SetRelativeSnapPositions(params DPoint3D[] pt)
        {
            this.RelativeSnapPositions = pt;
        }

        /// <summary>
        /// A snap is taken only when the marker is shown, the mouse was not moving fast, and the
        /// nearest candidate lies within SelRectNodeScaleFactor of it.
        /// </summary>
        public bool ShouldSnapToThis
        {
            get
            {
                return ((this.Visible && Globals.SnapsEnabled) && (this.showCrossHairs && (this.nearestDistance < this.m_ART3Dx.m_CurrentView.SelRectNodeScaleFactor)));
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. The main form must still be alive, since a pass that finds
        /// a snap Invokes onto it, and a pass already running is not started twice.
        /// </summary>
        private void TimerProc(object argh)
        {
            if (!Globals.MdiParent.IsDisposed && Globals.MdiParent.IsHandleCreated && !this.bw.IsBusy)
            {
                this.bw.RunWorkerAsync();
            }
        }

        /// <summary>
        /// One search pass. The order of the tests matters only in that a later candidate replaces
        /// an earlier one just when it is strictly closer, so ties go to the earlier test.
        /// </summary>
        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Set first, so the completion handler still gets the normal delay when the pass
                // returns early or throws.
                e.Result = this.Interval;
                // While there is no view, snapping is off, display updates are suspended or the
                // data set is changing, the pass does nothing and the next one is put off to 500
                // ms.
                if ((m_ART3Dx.m_CurrentView == null) || !Globals.SnapsEnabled || m_ART3Dx.SuspendDisplayUpdate || m_ART3Dx.DataSetDataChanged)
                {
                    e.Result = 500;
                    return;
                }
                // Fetched again on every pass, so a database swapped in on the display is picked
                // up.
                this.m_DataBase = m_ART3Dx.GetDataBase();
                // Starts from no snap at infinite distance, so the first candidate that is tested
                // always wins until a closer one comes.
                this.tmpsnapType = SnapTypes.None;
                this.tmpnearestPoint = new DPoint3D(double.MaxValue, double.MaxValue, double.MaxValue);
                this.tmpnearestDistance = double.MaxValue;
                Entity tmpnearestEntity = null;
                IList<DSegment2D> list = null;
                DPoint2D second = new DPoint2D(Globals.MouseWorldXCoordinate, (float)Globals.MouseWorldYCoordinate);
                // On the very first pass the jump is zero.
                if (this.lastMousePoint == null)
                {
                    this.lastMousePoint = second;
                }
                // Mouse jump since the last pass scaled by the view factor, for example a 0.5 unit
                // move with a factor of 100 gives 50, which is not under 40, so crosshairs are off
                // and ShouldSnapToThis is false.
                float scaledJump = (float)CydeDor.DPoint2D.Distance(this.lastMousePoint, second) * m_ART3Dx.m_CurrentView.SelRectLineScaleFactor;
                this.showCrossHairs = scaledJump < 40f;
                // When the mouse has not moved, the search is skipped and the previous result
                // stays published.
                if (this.lastMousePoint != second)
                {
                    // Must be set before any CheckNearest call, because CheckNearest measures from
                    // lastMousePoint.
                    this.lastMousePoint = second;
                    // The grid candidate comes from DisplayGrid.NearestMultiple applied to each
                    // coordinate with that axis's grid size.
                    if (Globals.SnapToGrid)
                    {
                        DPoint2D tmp = new DPoint2D();
                        tmp.X = DisplayGrid.NearestMultiple(second.X, (double)Globals.GridSizeX);
                        tmp.Y = DisplayGrid.NearestMultiple(second.Y, (double)Globals.GridSizeY);
                        if (this.CheckNearest((DPoint3D)tmp))
                        {
                            this.tmpsnapType = SnapTypes.Grid;
                        }
                    }
                    // Search radius passed to FindNearestTwo is 100 times the view's selection
                    // tolerance.
                    double searchDistance = m_ART3Dx.m_CurrentView.SelectionTolerance * 100f;
                    // Keys are entities or, for extra segment lists, the list itself;
                    // FindNearestTwo returns keys from this dictionary.
                    Dictionary<object, IList<DSegment2D>> searchSegments = new Dictionary<object, IList<DSegment2D>>();
                    List<Entity> list2 = new List<Entity>(m_ART3Dx.SheetEntitiesInCameraView(Globals.WorkSheet));
                    list2.AddRange(this.m_DataBase.ChildEntitiesOnSheetNumber(Globals.WorkSheet));
                    list2.AddRange(this.AdditionalEntitiesToSearch);
                    foreach (Entity entity2 in list2)
                    {
                        // An entity that is both in the camera view and a child entity, or appears
                        // again in the additional list, just overwrites its own entry.
                        searchSegments[entity2] = entity2.Segments;
                    }
                    // Extra lists have no entity, so a snap on one leaves nearestEntity null.
                    foreach (IList<DSegment2D> segments in this.AdditionalSegmentsToSearch)
                    {
                        searchSegments.Add(segments, segments);
                    }
                    // Element 0 is the closest key and element 1 the second closest; either may be
                    // null.
                    object[] nearestKeys = this.m_DataBase.FindNearestTwo(second.X, second.Y, searchDistance, Globals.WorkSheet, searchSegments);
                    // Without a closest key, only the grid candidate can win this pass.
                    if ((nearestKeys[0] != null) && searchSegments.ContainsKey(nearestKeys[0]))
                    {
                        list = searchSegments[nearestKeys[0]];
                        tmpnearestEntity = nearestKeys[0] as Entity;
                        // A key that is not an Entity, that is an extra segment list, gives a null
                        // entity.
                        if ((tmpnearestEntity == null) || ((object)tmpnearestEntity.GetType() == typeof(IList<DSegment2D>)))
                        {
                            tmpnearestEntity = null;
                        }
                        // Intersection points are taken only between the two nearest keys' segment
                        // lists.
                        if ((Globals.SnapToIntersection && (nearestKeys[1] != null)) && (nearestKeys[0] != null))
                        {
                            IEnumerable<DPoint2D> intersections = Intersections.Intersect(searchSegments[nearestKeys[0]], searchSegments[nearestKeys[1]]);
                            foreach (DPoint2D intersection in intersections)
                            {
                                if (this.CheckNearest((DPoint3D)intersection))
                                {
                                    this.tmpsnapType = SnapTypes.Intersection;
                                }
                            }
                        }
                        int index = 0;
                        double d = 0.0;
                        // Gives the index of the nearest segment in the list and a position d
                        // along it, which GetPoint3D turns into the edge point.
                        CydeDor.Methods.FindNearestPoint2D(list, second, out index, out d);
                        DPoint3D edgePoint = CydeDor.Methods.GetPoint3D(list[index], d);
                        this.tmpnearestSegment = list[index];
                        if (Globals.SnapToEdge && this.CheckNearest(edgePoint))
                        {
                            this.tmpsnapType = SnapTypes.Edge;
                        }
                        // Both ends are tried; the closer one keeps the point.
                        if (Globals.SnapToEndPoint)
                        {
                            if (this.CheckNearest(this.tmpnearestSegment.P13D))
                            {
                                this.tmpsnapType = SnapTypes.EndPoint;
                            }
                            if (this.CheckNearest(this.tmpnearestSegment.P23D))
                            {
                                this.tmpsnapType = SnapTypes.EndPoint;
                            }
                        }
                        if (Globals.SnapToArcCentre)
                        {
                            DArc2D darc = this.tmpnearestSegment as DArc2D;
                            // Centre height is the mean of the arc's two end heights.
                            if ((darc != null) && this.CheckNearest(new DPoint3D(darc.Centre, (darc.Z1 + darc.Z2) / 2.0)))
                            {
                                this.tmpsnapType = SnapTypes.ArcCenter;
                            }
                        }
                        if (Globals.SnapToMidpoint && this.CheckNearest(new DPoint3D(this.tmpnearestSegment.Midpoint, (this.tmpnearestSegment.Z1 + this.tmpnearestSegment.Z2) / 2.0)))
                        {
                            this.tmpsnapType = SnapTypes.MidPoint;
                        }
                        // Tangent points are tried only when the nearest segment is an arc and
                        // there is a reference point.
                        if (((Globals.SnapToTangent && this.RelativeSnapPositions != null) && (this.RelativeSnapPositions.Length > 0)) && (this.tmpnearestSegment as DArc2D != null))
                        {
                            DArc2D arc2 = (DArc2D)this.tmpnearestSegment;
                            foreach (DPoint3D relativePosition in this.RelativeSnapPositions)
                            {
                                // Vector from the reference point P to the centre C; val is the
                                // distance and centreAngle is its direction.
                                DPoint2D toCentre = arc2.Centre - relativePosition.ToDPoint2D();
                                double val = toCentre.ToVector2D().Length;
                                double centreAngle = Math.Atan2(toCentre.Y, toCentre.X);
                                // The tangent point sits where the angle at C between CP and CT is
                                // acos(r/val), which equals pi/2 minus asin(r/val). If P lies
                                // inside the circle, r/val exceeds 1 and Math.Asin returns NaN.
                                double halfAngle = Math.Asin(arc2.Radius / val);
                                // Example: C=(0,0), r=1, P=(-2,0) gives centreAngle 0 and
                                // halfAngle pi/6. The angles are 2pi/3 and -2pi/3, so the points
                                // are (-0.5, 0.866) and (-0.5, -0.866), and both have CT
                                // perpendicular to PT.
                                double tangentAngle1 = centreAngle + halfAngle + 1.5707963267948966;
                                double tangentAngle2 = centreAngle - (halfAngle + 1.5707963267948966);
                                DPoint2D ptTangent1 = arc2.Centre + new DPoint2D(Math.Cos(tangentAngle1) * arc2.Radius, Math.Sin(tangentAngle1) * arc2.Radius);
                                DPoint2D ptTangent2 = arc2.Centre + new DPoint2D(Math.Cos(tangentAngle2) * arc2.Radius, Math.Sin(tangentAngle2) * arc2.Radius);
                                double tangentDistance1 = 0.0;
                                double tangentDistance2 = 0.0;
                                // val is reused here as the position output; only the distance
                                // from the arc matters.
                                CydeDor.Methods.FindNearestPoint2D(arc2, ptTangent1, out tangentDistance1, out val);
                                CydeDor.Methods.FindNearestPoint2D(arc2, ptTangent2, out tangentDistance2, out val);
                                // A tangent point on the full circle counts only if it lies within
                                // 0.001 of the arc itself, so points off the arc's sweep are
                                // dropped.
                                if ((tangentDistance1 < 0.001f) && this.CheckNearest((DPoint3D)ptTangent1))
                                {
                                    this.tmpsnapType = SnapTypes.Tangent;
                                }
                                if ((tangentDistance2 < 0.001f) && this.CheckNearest((DPoint3D)ptTangent2))
                                {
                                    this.tmpsnapType = SnapTypes.Tangent;
                                }
                            }
                        }
                        if ((Globals.SnapToPerpendicular && (this.RelativeSnapPositions != null)) && (this.RelativeSnapPositions.Length > 0))
                        {
                            foreach (DPoint3D relativePosition in this.RelativeSnapPositions)
                            {
                                double distance;
                                double position;
                                // Foot of the nearest point on the segment from each reference
                                // point.
                                DPoint2D footPoint = CydeDor.Methods.FindNearestPoint2D(this.tmpnearestSegment, relativePosition.ToDPoint2D(), out distance, out position);
                                // A foot point equal to the segment's first end point is not
                                // offered as a perpendicular snap.
                                if ((footPoint != this.tmpnearestSegment.P1) && (this.nearestPoint != this.tmpnearestSegment.P2) && this.CheckNearest((DPoint3D)footPoint))
                                {
                                    this.tmpsnapType = SnapTypes.Perpendicular;
                                }
                            }
                        }
                    }
                    // Builds the marker for the winning snap type the first time that type is
                    // found; only that one type is checked, so each shape is created lazily.
                    if ((endPointSymbol == null) && (this.tmpsnapType == SnapTypes.EndPoint))
                    {
                        // Closed square from (-1,-1) to (1,1).
                        endPointSymbol = new Microsoft.DirectX.Vector3[] { new Microsoft.DirectX.Vector3(-1f, -1f, 0f), new Microsoft.DirectX.Vector3(1f, -1f, 0f), new Microsoft.DirectX.Vector3(1f, 1f, 0f), new Microsoft.DirectX.Vector3(-1f, 1f, 0f), new Microsoft.DirectX.Vector3(-1f, -1f, 0f) };
                    }
                    else if ((midPointSymbol == null) && (this.tmpsnapType == SnapTypes.MidPoint))
                    {
                        // Closed triangle.
                        midPointSymbol = new Microsoft.DirectX.Vector3[] { new Microsoft.DirectX.Vector3(0f, 1f, 0f), new Microsoft.DirectX.Vector3(1f, -0.75f, 0f), new Microsoft.DirectX.Vector3(-1f, -0.75f, 0f), new Microsoft.DirectX.Vector3(0f, 1f, 0f) };
                    }
                    else if ((edgeSymbol == null) && (this.tmpsnapType == SnapTypes.Edge))
                    {
                        // Closed bow-tie shape.
                        edgeSymbol = new Microsoft.DirectX.Vector3[] { new Microsoft.DirectX.Vector3(-1f, -1.5f, 0f), new Microsoft.DirectX.Vector3(1f, -1.5f, 0f), new Microsoft.DirectX.Vector3(-1f, 1.5f, 0f), new Microsoft.DirectX.Vector3(1f, 1.5f, 0f), new Microsoft.DirectX.Vector3(-1f, -1.5f, 0f) };
                    }
                    else if ((intersectionSymbol == null) && (this.tmpsnapType == SnapTypes.Intersection))
                    {
                        // Cross drawn as one polyline through the centre.
                        intersectionSymbol = new Microsoft.DirectX.Vector3[] { new Microsoft.DirectX.Vector3(-1f, -1f, 0f), new Microsoft.DirectX.Vector3(1f, 1f, 0f), new Microsoft.DirectX.Vector3(0f, 0f, 0f), new Microsoft.DirectX.Vector3(1f, -1f, 0f), new Microsoft.DirectX.Vector3(-1f, 1f, 0f) };
                    }
                    else if ((arcCenterSymbol == null) && (this.tmpsnapType == SnapTypes.ArcCenter))
                    {
                        // With 10 points the step is 2pi/9, so point 9 lands back on point 0 and
                        // the polyline is a closed nine-sided circle.
                        int length = 10;
                        arcCenterSymbol = new Microsoft.DirectX.Vector3[length];
                        for (int i = 0; i < length; i++)
                        {
                            float f = 6.2831855f / ((float)(length - 1)) * i;
                            arcCenterSymbol[i] = new Microsoft.DirectX.Vector3((float)Math.Sin((double)f), (float)Math.Cos((double)f), 0f);
                        }
                    }
                    else if ((gridSymbol == null) && (this.tmpsnapType == SnapTypes.Grid))
                    {
                        // Four corner brackets of the square from -1 to 1, drawn as separate
                        // polylines.
                        Microsoft.DirectX.Vector3[] vectorArray3 = new Microsoft.DirectX.Vector3[] { new Microsoft.DirectX.Vector3(-1f, 0.5f, 0f), new Microsoft.DirectX.Vector3(-1f, 1f, 0f), new Microsoft.DirectX.Vector3(-0.5f, 1f, 0f) };
                        Microsoft.DirectX.Vector3[] vectorArray4 = new Microsoft.DirectX.Vector3[] { new Microsoft.DirectX.Vector3(0.5f, 1f, 0f), new Microsoft.DirectX.Vector3(1f, 1f, 0f), new Microsoft.DirectX.Vector3(1f, 0.5f, 0f) };
                        Microsoft.DirectX.Vector3[] vectorArray5 = new Microsoft.DirectX.Vector3[] { new Microsoft.DirectX.Vector3(1f, -0.5f, 0f), new Microsoft.DirectX.Vector3(1f, -1f, 0f), new Microsoft.DirectX.Vector3(0.5f, -1f, 0f) };
                        Microsoft.DirectX.Vector3[] vectorArray6 = new Microsoft.DirectX.Vector3[] { new Microsoft.DirectX.Vector3(-0.5f, -1f, 0f), new Microsoft.DirectX.Vector3(-1f, -1f, 0f), new Microsoft.DirectX.Vector3(-1f, -0.5f, 0f) };
                        List<Microsoft.DirectX.Vector3[]> corners = new List<Microsoft.DirectX.Vector3[]>();
                        corners.Add(vectorArray3);
                        corners.Add(vectorArray4);
                        corners.Add(vectorArray5);
                        corners.Add(vectorArray6);
                        gridSymbol = corners;
                    }
                    else if ((tangentSymbol == null) && (this.tmpsnapType == SnapTypes.Tangent))
                    {
                        // Same unit circle as the arc centre marker.
                        int length = 10;
                        Microsoft.DirectX.Vector3[] circle = new Microsoft.DirectX.Vector3[length];
                        for (int k = 0; k < length; k++)
                        {
                            float h = 6.2831855f / ((float)(length - 1)) * k;
                            circle[k] = new Microsoft.DirectX.Vector3((float)Math.Sin((double)h), (float)Math.Cos((double)h), 0f);
                        }
                        // Horizontal line at y=1 that touches the top of the circle.
                        Microsoft.DirectX.Vector3[] vectorArray8 = new Microsoft.DirectX.Vector3[] { new Microsoft.DirectX.Vector3(-1.5f, 1f, 0f), new Microsoft.DirectX.Vector3(1.5f, 1f, 0f) };
                        tangentSymbol = new List<Microsoft.DirectX.Vector3[]>();
                        tangentSymbol.Add(circle);
                        tangentSymbol.Add(vectorArray8);
                    }
                    else if ((perpendicularSymbol == null) && (this.tmpsnapType == SnapTypes.Perpendicular))
                    {
                        perpendicularSymbol = new Microsoft.DirectX.Vector3[] { new Microsoft.DirectX.Vector3(-0.75f, 1.5f, 0f), new Microsoft.DirectX.Vector3(-0.75f, -0.75f, 0f), new Microsoft.DirectX.Vector3(1.5f, -0.75f, 0f), new Microsoft.DirectX.Vector3(0.75f, -0.75f, 0f), new Microsoft.DirectX.Vector3(0.75f, 0.75f, 0f), new Microsoft.DirectX.Vector3(-0.75f, 0.75f, 0f) };
                    }
                    // Reset so that a pass with no snap leaves nothing for RenderSnaps to draw.
                    this.toRender = null;
                    if (this.tmpsnapType == SnapTypes.ArcCenter)
                    {
                        this.toRender = arcCenterSymbol;
                    }
                    else if (this.tmpsnapType == SnapTypes.Edge)
                    {
                        this.toRender = edgeSymbol;
                    }
                    else if (this.tmpsnapType == SnapTypes.EndPoint)
                    {
                        this.toRender = endPointSymbol;
                    }
                    else if (this.tmpsnapType == SnapTypes.Grid)
                    {
                        this.toRender = gridSymbol;
                    }
                    else if (this.tmpsnapType == SnapTypes.Intersection)
                    {
                        this.toRender = intersectionSymbol;
                    }
                    else if (this.tmpsnapType == SnapTypes.MidPoint)
                    {
                        this.toRender = midPointSymbol;
                    }
                    else if (this.tmpsnapType == SnapTypes.Perpendicular)
                    {
                        this.toRender = perpendicularSymbol;
                    }
                    else if (this.tmpsnapType == SnapTypes.Tangent)
                    {
                        this.toRender = tangentSymbol;
                    }
                    // Publishes the pass's results into the fields that RenderSnaps,
                    // ShouldSnapToThis and other callers read.
                    this.snapType = this.tmpsnapType;
                    this.nearestDistance = this.tmpnearestDistance;
                    this.nearestPoint = this.tmpnearestPoint.ToDPoint2D();
                    this.nearestPoint3D = this.tmpnearestPoint;
                    this.nearestEntity = tmpnearestEntity;
                    this.nearestSegments = list;
                    // Only when something was found is the UI thread asked to redraw. Invoke
                    // blocks this worker until the UI thread runs MarkDisplayForUpdate.
                    if ((this.tmpsnapType != SnapTypes.None) && !Globals.MdiParent.IsDisposed)
                    {
                        this.RequestDisplayUpdate();
                    }
                }
                // Stored on every pass, also when the mouse did not move.
                this.lastMousePoint = second;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Blocks the calling thread for the given milliseconds; the attribute makes the debugger
        /// step over it.
        /// </summary>
        [DebuggerStepThrough]
        private void delay(int interval)
        {
            Thread.Sleep(interval);
        }

        private void RequestDisplayUpdate()
        {
            // Invoke blocks until MarkDisplayForUpdate has run on the main form's thread.
            Globals.MdiParent.Invoke(new MethodInvoker(this.MarkDisplayForUpdate));
        }

        /// <summary>
        /// Accepts a candidate only if it is strictly closer, in X and Y, to lastMousePoint than
        /// the best so far. Heights are ignored, and the 3D point is kept for drawing.
        /// </summary>
        private bool CheckNearest(DPoint3D CandidatePoint)
        {
            double distance = CydeDor.DPoint2D.Distance(this.lastMousePoint, (DPoint2D)CandidatePoint);
            if (distance < this.tmpnearestDistance)
            {
                this.tmpnearestPoint = CandidatePoint;
                this.tmpnearestDistance = distance;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Attached to RefreshModules but does nothing, so a display refresh keeps the last
        /// published result.
        /// </summary>
        public void RegenerateSnaps(object sender, RefreshModuleEventArgs e)
        {
        }

        /// <summary>
        /// Draws the marker for the last published snap, scaled with the view.
        /// </summary>
        public void RenderSnaps(object sender, RenderModuleEventArgs e)
        {
            // Example: with MinimumShowDistance 15 and SelRectLineScaleFactor 0.2, the marker
            // shows only when the snap point is within 3 units. Before the first snap,
            // nearestDistance is MaxValue, so nothing is drawn.
            if ((this.Visible && Globals.SnapsEnabled) && ((this.MinimumShowDistance == 0) || (this.nearestDistance <= (this.MinimumShowDistance * m_ART3Dx.m_CurrentView.SelRectLineScaleFactor))))
            {
                // Marker half-size is five view line units, so its size on screen stays the same
                // while zooming.
                float markerSize = m_ART3Dx.m_CurrentView.SelRectLineScaleFactor * 5f;
                // The Line is created on first draw from the display's device, with width 2.
                if (this.m_Line == null)
                {
                    this.m_Line = new Line(m_ART3Dx.m_pDevice);
                    this.m_Line.Width = 2f;
                }
                Microsoft.DirectX.Matrix matrix = Microsoft.DirectX.Matrix.Scaling(markerSize, markerSize, markerSize);
                // With Managed DirectX row vectors, each vertex passes through the world matrix,
                // the marker scaling and the move to the snap point, then the view and projection
                // matrices.
                matrix = (m_ART3Dx.WorldMatrix * matrix) * Microsoft.DirectX.Matrix.Translation((float)this.nearestPoint3D.X, (float)this.nearestPoint3D.Y, (float)this.nearestPoint3D.Z);
                matrix = (matrix * m_ART3Dx.ViewMatrix) * m_ART3Dx.ProjectionMatrix;
                System.Drawing.Color colorSnapPoints = Globals.ColorSnapPoints;
                // Single-polyline markers are drawn in one call, while grid and tangent markers
                // draw each of their polylines in turn.
                if (this.toRender is Microsoft.DirectX.Vector3[])
                {
                    this.m_Line.DrawTransform((Microsoft.DirectX.Vector3[])this.toRender, matrix, colorSnapPoints);
                }
                else if (this.toRender is List<Microsoft.DirectX.Vector3[]>)
                {
                    foreach (Microsoft.DirectX.Vector3[] vectorArray in (List<Microsoft.DirectX.Vector3[]>)this.toRender)
                    {
                        this.m_Line.DrawTransform(vectorArray, matrix, colorSnapPoints);
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread through Invoke and only raises the display's redraw flag.
        /// </summary>
        private void MarkDisplayForUpdate()
        {
            this.m_ART3Dx.UpdateDisplay = true;
        }

        /// <summary>
        /// Kind of the winning snap; it chooses the marker shape.
        /// </summary>
        public enum SnapTypes
        {
            /// <summary>
            /// Nothing was found; no marker is chosen.
            /// </summary>
            None,
            Grid,
            MidPoint,
            EndPoint,
            ArcCenter,
            Intersection,
            Edge,
            Perpendicular,
            Tangent
        }
    }
}
