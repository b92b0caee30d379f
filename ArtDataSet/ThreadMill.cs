/*
 * Builds, stores and transforms a thread-milling toolpath that spirals a cutter around a circle
 * between two depths. GenerateThreadMill has ThreadMillCalculation read the tool's thread settings
 * and produce one or more passes. Each pass is a main spiral of 3D line segments plus an optional
 * leadin and leadout, and the passes are wrapped together with the strategies and circle they came
 * from. A ThreadMill instance exposes those passes and derives its start and end points, path
 * length and two cached bounding boxes from them. The boxes are rebuilt lazily whenever
 * BoundsNeedUpdate is set, and MoveAndRotate and the copy constructor build separate instances
 * from an existing one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CydeDor;
using SettingsData;
using SettingsData.Engraving;
using SettingsData.Toolpathing;

namespace ArtDataSet
{
    public partial class ThreadMill : ToolPath
    {
        /// <summary>
        /// Integer indices kept alongside the path. GenerateThreadMill sets this to an empty list
        /// when none are given, and both the copy constructor and MoveAndRotate duplicate the list
        /// rather than share it.
        /// </summary>
        IList<int> preFillToolpathIndicies;
        /// <summary>
        /// Cached box around every segment of every pass, leadins and leadouts included. It is only
        /// current while BoundsNeedUpdate is false.
        /// </summary>
        private Bounds m_Bounds;
        /// <summary>
        /// Cached box around the main spiral segments only, filled by the same UpdateBounds call as
        /// m_Bounds.
        /// </summary>
        private Bounds m_BoundsStock;

        /// <summary>
        /// Represents the series of segements which form a thread mill path on a
        /// circle.
        /// </summary>
        IList<ThreadMillPass> segments;

        /// <summary>
        /// Circle the thread is cut around. Its centre is the spiral's axis, and its radius is the
        /// nominal thread radius from which the cutter-centre radii are offset.
        /// </summary>
        private DCircle2D baseCircle;
        private ToolpathingStrategy strategy;
        private EngravingStrategy prefillStrategy;

        /// <summary>
        /// Copies another thread mill by duplicating its circle, each pass, the main strategy and
        /// the index list, so editing the copy's passes leaves the source's passes untouched.
        /// </summary>
        public ThreadMill(ThreadMill other)
        {
            this.baseCircle = new DCircle2D(other.baseCircle);
            this.IsCleanupPass = other.IsCleanupPass;

            this.segments = new List<ThreadMillPass>();
            foreach (ThreadMillPass pass in other.segments)
            {
                this.segments.Add(new ThreadMillPass(pass));
            }

            // The prefill strategy is optional. When the source has none, the copy keeps null
            // instead of calling the copy constructor.
            if (other.prefillStrategy != null)
            {
                this.prefillStrategy = new EngravingStrategy(other.prefillStrategy);
            }

            preFillToolpathIndicies = new List<int>(other.preFillToolpathIndicies);
            this.strategy = new ToolpathingStrategy(other.strategy);
        }

        /// <summary>
        /// Returns the live pass list, not a copy.
        /// </summary>
        public IList<ThreadMillPass> Passes
        {
            get
            {
                return segments;
            }
        }

        public IList<int> PrefillToolpathIndicies
        {
            get
            {
                return preFillToolpathIndicies;
            }
        }

        /// <summary>
        /// Stores the given list by reference, so later changes to that list show through
        /// PrefillToolpathIndicies.
        /// </summary>
        internal void setPrefillToolpathIndicies(IList<int> indicies)
        {
            this.preFillToolpathIndicies = indicies;
        }

        public ToolpathingStrategy Strategy
        {
            get
            {
                return this.strategy;
            }
        }

        public EngravingStrategy PrefillStrategy
        {
            get
            {
                return this.prefillStrategy;
            }
        }

        public DCircle2D BaseCircle
        {
            get
            {
                return baseCircle;
            }
        }

        /// <summary>
        /// Gets the bounds 
        /// </summary>
        public override Bounds Bounds
        {
            get
            {
                // Bounds are computed lazily. The first read after BoundsNeedUpdate becomes true
                // rebuilds both cached boxes, and later reads return the cached value.
                if (BoundsNeedUpdate)
                    UpdateBounds();

                return m_Bounds;
            }
        }


        /// <summary>
        /// Overridden only to forward to the base flag. UpdateBounds clears it and MoveAndRotate
        /// sets it.
        /// </summary>
        protected internal override bool BoundsNeedUpdate
        {
            get
            {
                return base.BoundsNeedUpdate;
            }
            set
            {
                bool needUpdate = value;
                base.BoundsNeedUpdate = needUpdate;
            }
        }

        /// <summary>
        /// Gets the bounds without the leadins.
        /// </summary>
        public override Bounds BoundsNoLeadins
        {
            get
            {
                if (BoundsNeedUpdate)
                    UpdateBounds();

                return m_BoundsStock;
            }
        }

        /// <summary>
        /// Walks every pass once and grows two boxes together: the full box takes main path, leadin
        /// and leadout segments, and the stock box takes only main path segments. Both start at
        /// Bounds.NoBounds, so an empty pass list leaves both boxes at NoBounds.
        /// </summary>
        private void UpdateBounds()
        {
            Bounds b = Bounds.NoBounds;
            Bounds cutBounds = Bounds.NoBounds;
            foreach (var pass in segments)
            {

                foreach (var seg in pass.MainPath)
                {
                    b += seg.Bounds;
                    cutBounds += seg.Bounds;
                }

                foreach (var seg in pass.Leadin)
                {
                    b += seg.Bounds;
                }

                foreach (var seg in pass.Leadout)
                {
                    b += seg.Bounds;
                }
            }

            m_Bounds = b;
            m_BoundsStock = cutBounds;
            // Cleared last, so the flag only reports the caches as current after both boxes have
            // been written.
            BoundsNeedUpdate = false;
        }

        /// <summary>
        /// Finds the last point the tool visits. Passes are scanned from last to first; within a
        /// pass the leadout is tried first, then the main path, then the leadin, and the first
        /// non-empty list gives its final segment's end point. Returns null when there are no
        /// passes or every list is empty or null.
        /// </summary>
        public override DPoint3D EndPoint
        {
            get
            {
                if (segments == null)
                    return null;

                for (int i = segments.Count - 1; i >= 0; i--)
                {
                    var pass = segments[i];
                    if (pass.Leadout != null)
                    {
                        if (pass.Leadout.Count > 0)
                            return pass.Leadout.Last().P23D;
                    }

                    if (pass.MainPath != null && pass.MainPath.Count > 0)
                    {
                        return pass.MainPath.Last().P23D;
                    }

                    if (pass.Leadin != null && pass.Leadin.Count > 0)
                        return pass.Leadin.Last().P23D;
                }

                return null;
            }
        }

        /// <summary>
        /// Sums the lengths of every pass's leadin, main path and leadout in turn, skipping any
        /// list that is null. An empty pass list gives 0.
        /// </summary>
        public override double Length2D
        {
            get
            {
                double len = 0;
                foreach (var pass in segments)
                {
                    if (pass.Leadin != null)
                        len += CydeDor.Methods.Length2D(pass.Leadin);

                    if (pass.MainPath != null)
                        len += CydeDor.Methods.Length2D(pass.MainPath);

                    if (pass.Leadout != null)
                        len += CydeDor.Methods.Length2D(pass.Leadout);
                }

                return len;
            }
        }

        /// <summary>
        /// Represents the point the toolpath should start.
        /// It's the first point of the first pass, so possibly the leadin.
        /// </summary>
        public override DPoint3D StartPoint
        {
            get
            {
                if (segments == null)
                    return null;

                // Mirror of EndPoint. Passes are scanned from first to last; within a pass the
                // leadin is tried first, then the main path, then the leadout. The first non-empty
                // list gives its first segment's start point, or null is returned if no such list
                // exists.
                for (int i = 0; i < segments.Count; i++)
                {
                    var pass = segments[i];
                    if (pass.Leadin != null)
                    {
                        if (pass.Leadin.Count > 0)
                            return pass.Leadin[0].P13D;
                    }

                    if (pass.MainPath != null && pass.MainPath.Count > 0)
                    {
                        return pass.MainPath[0].P13D;
                    }

                    if (pass.Leadout != null && pass.Leadout.Count > 0)
                        return pass.Leadout[0].P13D;
                }

                return null;
            }
        }

        /// <summary>
        /// Builds a thread mill for one circle, or returns null when the calculation yields no
        /// passes or the first pass has an empty main path. This happens, for example, when the
        /// finish depth is not deeper than the start depth, or when a roughing run has a pass count
        /// below one. The circle, strategies and pass list are stored as given, not copied.
        /// </summary>
        public static ThreadMill GenerateThreadMill(ToolpathingStrategy mainStrategy,
                EngravingStrategy prefillStrategy,
                DCircle2D baseCircle, bool isCleanupPass,
                IList<int> prefillToolpathIndicies = null)
        {

            var passes = ThreadMillCalculation.GetSpiralThreadMillPath(mainStrategy, baseCircle, isCleanupPass);
            // sanity check. ... make sure the generationg function actually passed back a solution.
            if (passes.Count == 0 || passes[0].MainPath.Count == 0)
            {
                return null;
            }

            ThreadMill solution = new ThreadMill();

            // A null argument becomes an empty list, so a generated mill starts with a non-null
            // index list.
            if (prefillToolpathIndicies != null)
                solution.preFillToolpathIndicies = prefillToolpathIndicies;
            else
                solution.preFillToolpathIndicies = new List<int>();

            solution.baseCircle = baseCircle;
            solution.segments = passes;
            solution.strategy = mainStrategy;
            solution.prefillStrategy = prefillStrategy;

            return solution;
        }

        /// <summary>
        /// Caller-supplied mapping from one segment to its moved and rotated image. MoveAndRotate
        /// calls it for every segment and once more to place the circle centre.
        /// </summary>
        public delegate DSegment2D SegmentTranform(DSegment2D segment, double dx, double dy, double dz, double dtheta);
        /// <summary>
        /// Returns a new thread mill whose segments are the images of the original's under
        /// UpdatedSegment with the given offsets and angle. The original is left unchanged, and the
        /// strategies and indices are copied.
        /// </summary>
        public static ThreadMill MoveAndRotate(ThreadMill originalThreadMill, double dx, double dy, double dz, double dtheta, SegmentTranform UpdatedSegment)
        {
            ThreadMill rv = new ThreadMill();

            var centerVector = originalThreadMill.baseCircle.Centre.ToVector2D();
            var radius = originalThreadMill.baseCircle.Radius;
            // The circle centre is moved by transforming a horizontal diameter, whose endpoints
            // are the centre plus and minus the radius along X, and then taking the new midpoint.
            // For a move plus rotation, that midpoint is the transformed centre. For example,
            // centre (5,0) with radius 2 gives the line (7,0)-(3,0); a 90 degree rotation about
            // the origin would give (0,7)-(0,3), with midpoint (0,5). The radius is kept
            // unchanged.
            var horzLine = new DLine2D(centerVector + Vector2D.I * radius, centerVector - Vector2D.I * radius);
            rv.baseCircle = new DCircle2D(UpdatedSegment(horzLine, dx, dy, dz, dtheta).Midpoint, radius);

            // The new instance has no cached bounds yet, so this flag forces UpdateBounds on first
            // access.
            rv.BoundsNeedUpdate = true;
            rv.IsCleanupPass = originalThreadMill.IsCleanupPass;
            rv.segments = new List<ThreadMillPass>();

            foreach (var templatePass in originalThreadMill.segments)
            {
                ThreadMillPass pmill = new ThreadMillPass();
                // Each list is mapped segment by segment into a new list. A null list in the
                // template stays null in the result.
                if (templatePass.Leadin != null) pmill.Leadin = templatePass.Leadin.Select(x => UpdatedSegment(x, dx, dy, dz, dtheta)).ToList();
                if (templatePass.Leadout != null) pmill.Leadout = templatePass.Leadout.Select(x => UpdatedSegment(x, dx, dy, dz, dtheta)).ToList();
                if (templatePass.MainPath != null) pmill.MainPath = templatePass.MainPath.Select(x => UpdatedSegment(x, dx, dy, dz, dtheta)).ToList();
                rv.segments.Add(pmill);
            }

            if (originalThreadMill.prefillStrategy != null)
            {
                rv.prefillStrategy = new EngravingStrategy(originalThreadMill.prefillStrategy);
            }

            // The index list and main strategy are copied, not shared, so the moved mill can be
            // edited on its own.
            rv.preFillToolpathIndicies = new List<int>(originalThreadMill.preFillToolpathIndicies);
            rv.strategy = new ToolpathingStrategy(originalThreadMill.strategy);
            return rv;
        }

        #region ThreadMillCalculation
        /// <summary>
        /// This class provides the functionality to calculate the threadmill paths,
        /// including their leadins and leadouts.
        /// </summary>
        public static class ThreadMillCalculation
        {
            /// <summary>
            /// Reads the thread geometry from the main tool's parameters. It returns either a
            /// single cleanup pass at the full cut-in or a series of roughing passes with growing
            /// cut-in. An empty list means the depth settings were rejected.
            /// </summary>
            public static IList<ThreadMillPass> GetSpiralThreadMillPath(ToolpathingStrategy strategy, DCircle2D circleApproximation, bool isCleanupPass)
            {
                List<ThreadMillPass> returnPasses = new List<ThreadMillPass>();

                var threadPathCenter = circleApproximation.Centre.ToVector2D();
                var threadRadius = circleApproximation.Radius;

                // Cutter diameter, taken from CutWidth. Every cutter-centre radius below is the
                // thread radius offset by half of it.
                var diameter = (double)ToolParameter.GetPropertyValue(strategy.MainTool, ToolParameter.CutWidth.Name, typeof(double));
                var pitch = (double)ToolParameter.GetPropertyValue(strategy.MainTool, ToolParameter.ThreadPitch.Name, typeof(double));

                bool topToBottom = (bool)ToolParameter.GetPropertyValue(strategy.MainTool, ToolParameter.TopToBottom.Name, typeof(bool));
                bool cutInside = !(bool)ToolParameter.GetPropertyValue(strategy.MainTool, ToolParameter.CutOutsideMill.Name, typeof(bool));
                bool hasRightHandThread = (bool)ToolParameter.GetPropertyValue(strategy.MainTool, ToolParameter.HasRightHandThread.Name, typeof(bool));
                double threadCutInBottom = (double)ToolParameter.GetPropertyValue(strategy.MainTool, ToolParameter.ThreadCutInDepthAtTop.Name, typeof(double));
                double threadCutInTop = (double)ToolParameter.GetPropertyValue(strategy.MainTool, ToolParameter.ThreadCutInDepthAtBottom.Name, typeof(double));

                // Without a taper, the two cut-in values are made equal, so each pass keeps one
                // radius all the way along its spiral.
                if (!(bool)ToolParameter.GetPropertyValue(strategy.MainTool, ToolParameter.ThreadHasTaper.Name, typeof(bool)))
                {
                    threadCutInTop = threadCutInBottom;
                }

                // the depth at which the threads will start at, normalized so depth is in the negative direction.
                double threadBeginInZ = -(double)ToolParameter.GetPropertyValue(strategy.MainTool, ToolParameter.StartDepth.Name, typeof(double));

                // the depth at which the threads will end at, normalized so depth is in the negative direciton.
                double threadEndInZ = -(double)ToolParameter.GetPropertyValue(strategy.MainTool, ToolParameter.FinishDepth.Name, typeof(double));

                // Depths are negated, so a larger finish depth gives a lower Z. StartDepth 2 and
                // FinishDepth 10 give -2 and -10 and pass this check, while equal depths or a
                // shallower finish give an empty list.
                if (threadEndInZ >= threadBeginInZ) // invalid solution
                {
                    return new List<ThreadMillPass>();
                }

                // Read as a double. The loop below runs for every whole number from 1 up to this
                // value, so 3.5 gives three passes and anything below 1 gives none.
                double threadCount = (double)ToolParameter.GetPropertyValue(strategy.MainTool, ToolParameter.NumberOfPasses.Name, typeof(double));

                bool hasCleanupPass = strategy.CleanupPassParameters.HasCleanupPass;
                double thicknessOfCleanupPass = strategy.CleanupPassParameters.CleanupPassThickness;

                // With cleanup disabled, the roughing passes reach the full cut-in instead of
                // stopping short by the cleanup thickness.
                if (!hasCleanupPass)
                {
                    thicknessOfCleanupPass = 0;
                }

                // A cleanup pass is a single spiral at the full cut-in values, independent of the
                // pass count and cleanup thickness.
                if (isCleanupPass)
                {
                    ThreadMillPass cleanupPass = CalcSpriallingPass(strategy.Leadin, strategy.Leadout, threadPathCenter, pitch, topToBottom, cutInside, hasRightHandThread, diameter,
                                                                    threadBeginInZ, threadEndInZ, threadRadius, threadCutInBottom, threadCutInTop);
                    returnPasses.Add(cleanupPass);
                }
                else
                {
                    for (int i = 1; i <= threadCount; i++)
                    {
                        // Cut-in grows linearly with the pass number and stops short of the full
                        // value by the cleanup thickness. A cut-in of 1.0, cleanup thickness 0.2
                        // and 4 passes give 0.2, 0.4, 0.6 and 0.8, leaving the last 0.2 for the
                        // cleanup pass.
                        var ctop = (threadCutInBottom - thicknessOfCleanupPass) / threadCount * i;
                        var cbottom = (threadCutInTop - thicknessOfCleanupPass) / threadCount * i;

                        ThreadMillPass pass = CalcSpriallingPass(strategy.Leadin, strategy.Leadout, threadPathCenter, pitch, topToBottom, cutInside, hasRightHandThread, diameter,
                                                                    threadBeginInZ, threadEndInZ, threadRadius, ctop, cbottom);
                        returnPasses.Add(pass);
                    }
                }

                return returnPasses;
            }

            /// <summary>
            /// Travels along a spiral around the thread center that represents the cutter's path to mill a thread
            /// from the start depth to the end depth, then adds the leadin and leadout.
            /// </summary>
            /// <param name="pitch">Thread pitch.</param>
            /// <param name="threadPathCenter">The center of the cirle the threaad will travel on.</param>
            /// <param name="threadCutInTop">The radial cut-in depth at the start of a top to bottom pass.</param>
            /// <param name="threadCutInBottom">The radial cut-in depth at the end of a top to bottom pass.</param>
            /// <param name="threadBeginInZ">The depth at which the thread starts, in the negative Z Direction</param>
            /// <param name="threadEndInZ">The depth at which the thread ends, in the negative Z Direction</param>
            private static ThreadMillPass CalcSpriallingPass(LeadinParameters leadin, LeadoutParameters leadout,
                                                            Vector2D threadPathCenter, double pitch, bool topToBottom,
                                                            bool cutInside, bool hasRightHandThread, double diameter,
                                                            double threadBeginInZ, double threadEndInZ,
                                                            double threadRadius, double threadCutInTop, double threadCutInBottom)
            {
                // number of turns needed to travel between the start and end depth.
                var threadCutInDistance = (threadBeginInZ - threadEndInZ) / pitch;

                // Segments per full turn, chosen once from the widest cutter-centre radius of this
                // pass so every chord of the spiral stays within the toolpathing tolerance.
                int threadGearTeethCount = threadGearTeeth(threadRadius, threadCutInTop, threadCutInBottom, diameter, cutInside, Globals.ToolpathingTolerance);

                double twoPiOverToothCount;
                double startRadius;
                double endRadius;

                // Both branches arrange the values so the spiral starts at threadBeginInZ with
                // startRadius and ends at threadEndInZ with endRadius. Going down, pitch is
                // negated so each turn lowers Z. Inside threads put the cutter centre at the
                // thread radius minus half the diameter plus the cut-in; outside threads put it at
                // the thread radius plus half the diameter minus the cut-in. Either way, more
                // cut-in moves the cutter further into the material.
                if (topToBottom)
                {
                    pitch = -pitch;

                    if (cutInside)
                    {
                        startRadius = threadRadius - diameter / 2 + threadCutInTop;
                        endRadius = threadRadius - diameter / 2 + threadCutInBottom;
                    }
                    else
                    {
                        startRadius = threadRadius + diameter / 2 - threadCutInTop;
                        endRadius = threadRadius + diameter / 2 - threadCutInBottom;
                    }
                }
                else
                {
                    // When cutting upward, the depths are swapped so the spiral begins at the
                    // deeper Z and climbs with a positive pitch, and the two cut-in values are
                    // used in the opposite order to match.
                    var swap = threadEndInZ;
                    threadEndInZ = threadBeginInZ;
                    threadBeginInZ = swap;

                    if (cutInside)
                    {
                        startRadius = threadRadius - diameter / 2 + threadCutInBottom;
                        endRadius = threadRadius - diameter / 2 + threadCutInTop;
                    }
                    else
                    {
                        startRadius = threadRadius + diameter / 2 - threadCutInBottom;
                        endRadius = threadRadius + diameter / 2 - threadCutInTop;
                    }
                }

                // Whole turns are cut in the first loop and the leftover fraction in the second.
                // For example, depths -2 and -10 with pitch 1.5 give 5.333 turns: five whole turns
                // and a third of a turn.
                int wholePasses = (int)Math.Floor(threadCutInDistance);
                twoPiOverToothCount = (2 * Math.PI) / threadGearTeethCount; // Number of segments to create a thread
                // The angular step is negative when the thread hand and the cutting direction
                // agree, that is a right-hand thread cut top to bottom or a left-hand thread cut
                // bottom to top. The same flag later picks the leadin and leadout orientation.
                var cutAway = hasRightHandThread == topToBottom;

                if (cutAway)
                    twoPiOverToothCount = -twoPiOverToothCount;
                // Both values are signed. Top to bottom gives a negative height matching the
                // negated pitch, so interpolating the radius by depth fraction works in either
                // direction.
                var totalHeight = threadEndInZ - threadBeginInZ;
                var radiusChange = endRadius - startRadius;
                // This equals radiusChange scaled by pitch over totalHeight, because
                // threadCutInDistance is the height divided by the pitch in both directions.
                var radiusChangePerTurn = radiusChange / threadCutInDistance;

                ThreadMillPass returnPass = new ThreadMillPass();
                returnPass.MainPath = new List<DSegment2D>();

                // Each whole turn starts and ends directly below the centre in Y, at angle -π/2.
                // The first turn starts at startRadius and threadBeginInZ.
                DPoint3D tempPoint = new DPoint3D(threadPathCenter.X, threadPathCenter.Y - startRadius, threadBeginInZ);
                DPoint3D tempPoint2;

                var radius = startRadius;
                var depth = threadBeginInZ;
                // Each whole turn adds threadGearTeethCount segments: teeth minus one interpolated
                // points, plus a closing point back at -π/2.
                for (int j = 0; j < wholePasses; j++)
                {
                    var arr = new List<DSegment2D>();
                    for (int i = 1; i < threadGearTeethCount; i++)
                    {
                        tempPoint2 = tempPoint;
                        // Fraction of the current turn. Radius and Z advance linearly with it,
                        // which turns the circle into a helix that also widens or narrows when
                        // tapered.
                        var divided__ = ((double)i / threadGearTeethCount);
                        var small_radius_t = (radius + divided__ * radiusChangePerTurn);
                        var heighta = depth + divided__ * pitch;
                        // The angle is counted from -π/2, so i = 0 would coincide with the turn's
                        // start point. i stops one short of the tooth count because the closing
                        // point is added after the loop.
                        var dir = new Vector2D(i * twoPiOverToothCount - Math.PI / 2).Times(small_radius_t) + threadPathCenter;

                        tempPoint = new DPoint3D(dir.X, dir.Y, heighta);

                        arr.Add(new DLine3D(tempPoint2, tempPoint));
                    }
                    // Turn-end Z and radius are recomputed from the turn number rather than
                    // accumulated. Top to bottom with pitch -1.5, total height -8 and begin -2:
                    // after the first turn depth is -1.5, the radius fraction is -1.5 / -8 =
                    // 0.1875, and adding the begin depth makes the absolute depth -3.5.
                    depth = (j + 1) * pitch;

                    radius = depth / totalHeight * radiusChange + startRadius;
                    depth += threadBeginInZ;

                    tempPoint2 = tempPoint;
                    tempPoint = new DPoint3D(threadPathCenter.X, threadPathCenter.Y - radius, depth);
                    arr.Add(new DLine3D(tempPoint2, tempPoint));

                    returnPass.MainPath.AddRange(arr);
                }

                // cut the remaining partial turn.
                var amountLeft = threadCutInDistance - wholePasses;
                // Segment count for the partial turn, keeping about the same angular spacing as a
                // whole turn. 71 segments per turn with a third of a turn left gives ceil(23.67) =
                // 24.
                var roundsLeft = (int)Math.Ceiling(threadGearTeethCount * amountLeft);

                // The step spreads the leftover angle evenly over roundsLeft segments.
                twoPiOverToothCount = ((2 * Math.PI) * amountLeft) / roundsLeft; // Number of segments to create a thread

                if (cutAway)
                    twoPiOverToothCount = -twoPiOverToothCount;
                for (int i = 1; i < roundsLeft; i++)
                {
                    tempPoint2 = tempPoint;
                    // Fraction of a full turn reached so far, used the same way as in the
                    // whole-turn loop.
                    var divided__ = ((double)i / roundsLeft) * amountLeft;
                    var small_radius_t = (radius + divided__ * radiusChangePerTurn);
                    var heighta = depth + divided__ * pitch;
                    var dir = new Vector2D(i * twoPiOverToothCount - Math.PI / 2).Times(small_radius_t) + threadPathCenter;

                    tempPoint = new DPoint3D(dir.X, dir.Y, heighta);

                    returnPass.MainPath.Add(new DLine3D(tempPoint2, tempPoint));

                }
                // The last point is placed directly at endRadius and threadEndInZ at the final
                // angle, so the spiral ends at the requested depth and cut-in. When fewer than one
                // turn is needed, the whole spiral comes from this partial section.
                tempPoint2 = tempPoint;
                if (cutAway)
                {
                    var end = new Vector2D(-Math.PI * 2 * amountLeft - Math.PI / 2).Times(endRadius) + threadPathCenter;
                    tempPoint = new DPoint3D(end.X, end.Y, threadEndInZ);
                }
                else
                {
                    var end = new Vector2D(Math.PI * 2 * amountLeft - Math.PI / 2).Times(endRadius) + threadPathCenter;
                    tempPoint = new DPoint3D(end.X, end.Y, threadEndInZ);
                }
                returnPass.MainPath.Add(new DLine3D(tempPoint2, tempPoint));

                // Leadin and leadout are attached only after the main path exists, because they
                // are anchored to its first and last points. After the swap above, threadBeginInZ
                // and threadEndInZ are the actual start and end Z of the spiral.
                CalculateLeadIn(leadin, leadout, threadPathCenter, cutInside, threadBeginInZ, threadEndInZ, cutAway, returnPass);

                return returnPass;
            }

            /// <summary>
            /// This function finishes up the work for CalcSpriallingPass and deals with the leadins/leadouts for the spiral cut.
            /// </summary>
            /// <param name="leadin">The leadin settings.</param>
            /// <param name="leadout">The leadout settings.</param>
            /// <param name="threadPathCenter">The center of the thread.</param>
            /// <param name="cutInside">Whether the thread is cut on the inside.</param>
            /// <param name="startDepth">The depth of the leadin.</param>
            /// <param name="endDepth">The depth of the leadout.</param>
            /// <param name="cutAway">Whether the spiral runs in the negative direction.</param>
            /// <param name="returnPass">The pass that receives the leadin and leadout.</param>
            private static void CalculateLeadIn(LeadinParameters leadin, LeadoutParameters leadout,
                                                Vector2D threadPathCenter, bool cutInside, double startDepth,
                                                double endDepth, bool cutAway, ThreadMillPass returnPass)
            {
                // The spiral's first point, directly below the centre in Y. Every leadin shape is
                // placed relative to it and held at startDepth.
                var threadStart = returnPass.MainPath[0].P1.ToVector2D();
                returnPass.Leadin = new List<DSegment2D>();

                switch (leadin.Type)
                {
                    // Arc leadin. The arc centre is offset along Y from the thread start, towards
                    // the thread centre for inside threads and away from it for outside threads,
                    // and the start angle points from that arc centre back to the thread start.
                    // The sweep sign depends on cutAway and flips between inside and outside
                    // threads, and Swap is applied to each arc before it is added.
                    case LeadinType.Arc:
                        {
                            if (cutInside)
                            {
                                if (cutAway)
                                {
                                    // Inside threads: threadStart lies below the thread centre, so
                                    // adding J moves the arc centre towards it, and angle -π/2
                                    // from this arc centre lands exactly on threadStart.
                                    var center = threadStart + Vector2D.J * leadin.Radius;
                                    var leadinArc = new DArc3D(new DPoint2D(center), leadin.Radius, -(Math.PI / 2), Physics.Degrees2Radians * leadin.ArcAngle, startDepth);
                                    leadinArc.Swap();
                                    returnPass.Leadin.Add(leadinArc);
                                }
                                else
                                {
                                    var center = threadStart + Vector2D.J * leadin.Radius;
                                    var leadinArc = new DArc3D(new DPoint2D(center), leadin.Radius, -(Math.PI / 2), Physics.Degrees2Radians * -leadin.ArcAngle, startDepth);
                                    leadinArc.Swap();
                                    returnPass.Leadin.Add(leadinArc);
                                }
                            }
                            else
                            {
                                if (cutAway)
                                {
                                    // Outside threads: the arc centre lies further below, away
                                    // from the thread, and angle π/2 from it lands on threadStart.
                                    var center = threadStart - Vector2D.J * leadin.Radius;
                                    var leadinArc = new DArc3D(new DPoint2D(center), leadin.Radius, (Math.PI / 2), Physics.Degrees2Radians * -leadin.ArcAngle, startDepth);
                                    leadinArc.Swap();
                                    returnPass.Leadin.Add(leadinArc);
                                }
                                else
                                {
                                    var center = threadStart - Vector2D.J * leadin.Radius;
                                    var leadinArc = new DArc3D(new DPoint2D(center), leadin.Radius, (Math.PI / 2), Physics.Degrees2Radians * leadin.ArcAngle, startDepth);
                                    leadinArc.Swap();
                                    returnPass.Leadin.Add(leadinArc);
                                }
                            }
                            break;
                        }
                    // With no leadin the list stays empty, and StartPoint then skips it.
                    case LeadinType.None:
                        break;
                    // Any other type gives a straight line at startDepth from a point
                    // leadin.Length away to threadStart. For inside threads the angle in degrees
                    // is used as is when cutAway holds, or as 180 minus it otherwise. The outside
                    // cases mirror these directions across the X axis. For example, angle 0 inside
                    // with cutAway puts the start point leadin.Length along +X.
                    default:
                        {
                            if (cutInside)
                            {
                                if (cutAway)
                                {
                                    var startpoint = threadStart + new Vector2D(Math.PI * leadin.Angle / 180) * leadin.Length;
                                    DLine3D bottomLine = new DLine3D(startpoint.X, startpoint.Y, startDepth, threadStart.X, threadStart.Y, startDepth);
                                    returnPass.Leadin.Add(bottomLine);
                                }
                                else
                                {
                                    var startpoint = threadStart + new Vector2D(Math.PI * (1 - leadin.Angle / 180)) * leadin.Length;
                                    DLine3D bottomLine = new DLine3D(startpoint.X, startpoint.Y, startDepth, threadStart.X, threadStart.Y, startDepth);
                                    returnPass.Leadin.Add(bottomLine);
                                }
                            }
                            else
                            {
                                if (cutAway)
                                {
                                    var startpoint = threadStart + new Vector2D(-Math.PI * leadin.Angle / 180) * leadin.Length;
                                    DLine3D topLine = new DLine3D(startpoint.X, startpoint.Y, startDepth, threadStart.X, threadStart.Y, startDepth);
                                    returnPass.Leadin.Add(topLine);
                                }
                                else
                                {
                                    var startpoint = threadStart + new Vector2D(-Math.PI * (1 - leadin.Angle / 180)) * leadin.Length;
                                    DLine3D topLine = new DLine3D(startpoint.X, startpoint.Y, startDepth, threadStart.X, threadStart.Y, startDepth);
                                    returnPass.Leadin.Add(topLine);
                                }
                            }
                            break;
                        }
                }


                // Calculate the leadout for this pass.
                returnPass.Leadout = new List<DSegment2D>();
                // The leadout is anchored at the spiral's last point. Direction is the unit vector
                // from there towards the thread centre, and its angle orients every leadout shape.
                var Pos1 = returnPass.MainPath.Last().P2.ToVector2D();
                var Diff = (threadPathCenter - Pos1);
                var Direction = Diff.Normalized();
                var vectorDirection = Direction.Direction;

                switch (leadout.Type)
                {
                    // Arc leadout. Inside threads put the arc centre towards the thread centre and
                    // start at angle π + vectorDirection, which points from that centre back to
                    // Pos1. Outside threads put the centre away and start at vectorDirection.
                    // Either way the arc is built beginning at the spiral end, no Swap is applied
                    // here unlike the leadin, and the sweep sign again depends on cutAway.
                    case LeadinType.Arc:
                        if (cutInside)
                        {
                            if (cutAway)
                            {
                                var center = Pos1 + Direction * leadout.Radius;
                                var leadoutArc = new DArc3D(new DPoint2D(center), leadout.Radius, Math.PI + vectorDirection, Physics.Degrees2Radians * -leadout.ArcAngle, endDepth);
                                returnPass.Leadout.Add(leadoutArc);
                            }
                            else
                            {
                                var center = Pos1 + Direction * leadout.Radius;
                                var leadoutArc = new DArc3D(new DPoint2D(center), leadout.Radius, Math.PI + vectorDirection, Physics.Degrees2Radians * leadout.ArcAngle, endDepth);
                                returnPass.Leadout.Add(leadoutArc);
                            }
                        }
                        else
                        {
                            if (cutAway)
                            {

                                var center = Pos1 - Direction * leadout.Radius;
                                var leadoutArc = new DArc3D(new DPoint2D(center), leadout.Radius, vectorDirection, Physics.Degrees2Radians * leadout.ArcAngle, endDepth);
                                returnPass.Leadout.Add(leadoutArc);
                            }
                            else
                            {
                                var center = Pos1 - Direction * leadout.Radius;
                                var leadoutArc = new DArc3D(new DPoint2D(center), leadout.Radius, vectorDirection, Physics.Degrees2Radians * -leadout.ArcAngle, endDepth);
                                returnPass.Leadout.Add(leadoutArc);
                            }
                        }
                        break;
                    case LeadinType.None:
                        break;
                    // Straight leadout from Pos1 at endDepth. Direction is turned 90 degrees
                    // towards the tangent, one way or the other depending on cutAway, and then
                    // tilted by leadout.Angle degrees, with the tilt sign flipped between inside
                    // and outside threads.
                    default:
                        if (cutInside)
                        {
                            if (cutAway)
                            {
                                var startpoint = Pos1 + Direction.Rotate90().Rotate(-leadout.Angle / 180 * Math.PI) * leadout.Length;
                                DLine3D bottomLine = new DLine3D(Pos1.X, Pos1.Y, endDepth, startpoint.X, startpoint.Y, endDepth);
                                returnPass.Leadout.Add(bottomLine);
                            }
                            else
                            {
                                var startpoint = Pos1 + Direction.RotateNeg90().Rotate(leadout.Angle / 180 * Math.PI) * leadout.Length;
                                DLine3D bottomLine = new DLine3D(Pos1.X, Pos1.Y, endDepth, startpoint.X, startpoint.Y, endDepth);
                                returnPass.Leadout.Add(bottomLine);
                            }
                        }
                        else
                        {
                            if (cutAway)
                            {
                                var startpoint = Pos1 + Direction.Rotate90().Rotate(leadout.Angle / 180 * Math.PI) * leadout.Length;
                                DLine3D topLine = new DLine3D(Pos1.X, Pos1.Y, endDepth, startpoint.X, startpoint.Y, endDepth);
                                returnPass.Leadout.Add(topLine);
                            }
                            else
                            {
                                var startpoint = Pos1 + Direction.RotateNeg90().Rotate(-leadout.Angle / 180 * Math.PI) * leadout.Length;
                                DLine3D topLine = new DLine3D(Pos1.X, Pos1.Y, endDepth, startpoint.X, startpoint.Y, endDepth);
                                returnPass.Leadout.Add(topLine);
                            }
                        }
                        break;
                }
            }

            /// <summary>
            /// Calculates the number of segments per turn needed for the spiral cut
            /// to stay within the given deviation.
            /// </summary>
            /// <param name="threadRadius">The radius of the thread.</param>
            /// <param name="threadCutInTop">The radial cut-in depth at one end of the thread.</param>
            /// <param name="threadCutInBottom">The radial cut-in depth at the other end of the thread.</param>
            /// <param name="diameter">The cutter diameter.</param>
            /// <param name="cutInside">Whether the thread is cut on the inside.</param>
            /// <param name="maximumDeviation">The allowed chord deviation.</param>
            /// <returns>The number of segments per turn.</returns>
            private static int threadGearTeeth(double threadRadius, double threadCutInTop,
                        double threadCutInBottom, double diameter,
                        bool cutInside, double maximumDeviation)
            {

                // Largest cutter-centre radius of the pass, the one that needs the most segments.
                // Inside threads grow outward with cut-in, so the larger cut-in counts; outside
                // threads shrink inward, so the smaller one counts.
                double radius;

                if (cutInside)
                    radius = threadRadius - diameter / 2 + Math.Max(threadCutInBottom, threadCutInTop);
                else
                    radius = threadRadius + diameter / 2 - Math.Min(threadCutInBottom, threadCutInTop);

                // A chord spanning angle θ on radius r deviates from the arc by r(1 - cos(θ/2)).
                // Keeping that within the tolerance needs at least π / acos(1 - tolerance / r)
                // segments, rounded up. Radius 10 and tolerance 0.01 give acos(0.999) ≈ 0.0447,
                // and π / 0.0447 ≈ 70.3, so 71.
                return (int)Math.Ceiling(Math.PI / Math.Acos(1 - (maximumDeviation / (radius))));
            }
        }

        #endregion ThreadMillCalculation
        public partial class ThreadMillPass
        {

            /// <summary>
            /// Each non-null list is duplicated through DSegment2D.Duplicate into a new list, and a
            /// null list stays null.
            /// </summary>
            public ThreadMillPass(ThreadMillPass other)
            {
                if (other.Leadin != null)
                    this.Leadin = new List<DSegment2D>(DSegment2D.Duplicate(other.Leadin));

                if (other.Leadout != null)
                    this.Leadout = new List<DSegment2D>(DSegment2D.Duplicate(other.Leadout));

                if (other.MainPath != null)
                    this.MainPath = new List<DSegment2D>(DSegment2D.Duplicate(other.MainPath));
            }

            /// <summary>
            /// Any of the three lists may be null or empty. StartPoint, EndPoint and Length2D treat
            /// a null list as absent.
            /// </summary>
            List<DSegment2D> leadin;
            public List<DSegment2D> Leadin
            {
                get
                {
                    return leadin;
                }

                set
                {
                    leadin = value;
                }
            }

            List<DSegment2D> leadout;
            public List<DSegment2D> Leadout
            {
                get
                {
                    return leadout;
                }

                set
                {
                    leadout = value;
                }
            }

            List<DSegment2D> mainpath;
            public List<DSegment2D> MainPath
            {
                get
                {
                    return mainpath;
                }

                set
                {
                    mainpath = value;
                }
            }
        }
    }
}
