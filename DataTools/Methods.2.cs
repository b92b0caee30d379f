/*
 * Answers 2D geometry questions about entities (crossing, containment, distance, clearance for a
 * move) and turns toolpaths into lists of 3D output segments, one list per cutting column.
 * Hit-testing methods walk entity trees to find the nearest toolpath, bridge or link within a
 * tolerance of a picked point. Output generation runs in a fixed order: LinearToolPathSegments
 * builds a SegmentInfo list for one toolpath, ColumnsOfToolpathSegments copies it once per pass at
 * that pass's depth, CutSegmentInfoColumn lifts bridge spans, and ToolPathColumnsAsOutput splits
 * the columns into segment lists that GetToolpathOutputData stitches along link chains. Tool
 * settings are read by parameter name from the strategy's tools, with defaults when a value is
 * absent. Static state is limited to tolerances, the arc-splitting accuracy and a lazily built
 * bridge comparer.
 */
using System;
using System.Collections.Generic;

using SettingsData;
using SettingsData.Toolpathing;
using ArtDataSet;
using CydeDor;

namespace DataTools
{
    /// <summary>
    /// Every member is static, and several methods that take lists change them in place, so callers
    /// pass copies when they still need the original contents.
    /// </summary>
    public static class Methods
    {
        /// <summary>
        /// Comparer that sorts bridges by segment and then start position; DeleteDuplicateBridges
        /// creates it on first use and reuses it afterwards.
        /// </summary>
        private static Comparison<Bridge> bridgeComparison;
        /// <summary>
        /// Distance below which DeleteSegmentAndJoinUp treats two end points as the same point;
        /// public and writable, so a change affects every later call.
        /// </summary>
        public static double PrecisionTolerance = 0.00001;
        public static double CleanupTolerance = 0.001;
        /// <summary>
        /// Backing field for SpiralAccuracy, handed to ToLines when InsertToEndColumn breaks an arc
        /// whose height changes into straight pieces.
        /// </summary>
        private static double spiralAccuracy = 0.001;

        /// <summary>
        /// Tests the point against the shape's Segments; IsWithinRawShape2D makes the same test
        /// against RawSegments instead.
        /// </summary>
        public static bool IsWithin2D(ClosedShape closedShape, double x, double y)
        {
            return CydeDor.Methods.IsWithin2D(closedShape.Segments, x, y);
        }

        /// <summary>
        /// Dispatches on the runtime types of both entities to the typed overloads. A complex shape
        /// on either side is expanded into its components, and the answer is true as soon as one
        /// component pair intersects, so nesting is handled by recursion. Null arguments throw
        /// ArgumentNullException and any other entity type throws ArgumentException naming the
        /// type. entity1 is resolved first: a complex entity2 is expanded only once entity1 is
        /// known to be an open contour or a closed shape.
        /// </summary>
        public static bool Intersects(Entity entity1, Entity entity2)
        {
            if (entity1 == null)
                throw new ArgumentNullException("entity1");
            if (entity2 == null)
                throw new ArgumentNullException("entity2");

            OpenContour oc1 = entity1 as OpenContour;
            if (oc1 != null)
            {
                OpenContour oc2 = entity2 as OpenContour;
                if (oc2 != null)
                    return Intersects(oc1, oc2);

                ClosedShape cs = entity2 as ClosedShape;
                if (cs != null)
                    return Intersects(oc1, cs);

                // Each component goes back through this dispatcher, so components that are
                // themselves complex are expanded further.
                IComplexShape ics = entity2 as IComplexShape;
                if (ics == null)
                    throw new ArgumentException("unknown entity type!" + entity2.GetType().Name, "entity2");
                foreach (Entity component in ics.ComponentShapes)
                {
                    if (Intersects(oc1, component))
                        return true;
                }
                return false;
            }
            else
            {
                ClosedShape cs1 = entity1 as ClosedShape;
                if (cs1 != null)
                {
                    OpenContour oc2 = entity2 as OpenContour;
                    if (oc2 != null)
                        return Intersects(cs1, oc2);

                    ClosedShape cs2 = entity2 as ClosedShape;
                    if (cs2 != null)
                        return Intersects(cs1, cs2);

                    IComplexShape ics = entity2 as IComplexShape;
                    if (ics == null)
                        throw new ArgumentException("unknown entity type!" + entity2.GetType().Name, "entity2");
                    foreach (Entity component in ics.ComponentShapes)
                    {
                        if (Intersects(cs1, component))
                            return true;
                    }
                    return false;
                }

                // A complex first entity is expanded against the untouched second entity; the
                // recursive call then works out entity2's type.
                IComplexShape ics1 = entity1 as IComplexShape;
                if (ics1 != null)
                {
                    foreach (Entity component1 in ics1.ComponentShapes)
                    {
                        if (Intersects(component1, entity2))
                            return true;
                    }
                    return false;
                }

                // Reached only by first entities that are neither open contours, closed shapes nor
                // complex shapes.
                throw new ArgumentException("unknown entity type!" + entity1.GetType().Name, "entity1");
            }
        }

        /// <summary>
        /// Closed shapes intersect when their outlines cross or when one lies wholly inside the
        /// other. The bounding-box test rejects far-apart pairs cheaply; the two vertex loops catch
        /// containment without any crossing, such as a small square inside a large one; the final
        /// pairwise loop, costing n times m segment tests, catches crossings.
        /// </summary>
        public static bool Intersects(ClosedShape shape1, ClosedShape shape2)
        {
            Bounds b1 = shape1.Bounds;
            Bounds b2 = shape2.Bounds;

            if (!b1.Intersects2D(b2))
                return false;

            // Only each segment's start point is tested; when the segments form a closed loop
            // every vertex is the start of some segment.
            foreach (DSegment2D seg1 in shape1.Segments)
            {
                if (IsWithin2D(shape2, seg1.P1.X, seg1.P1.Y))
                    return true;
            }

            foreach (DSegment2D seg2 in shape2.Segments)
            {
                if (IsWithin2D(shape1, seg2.P1.X, seg2.P1.Y))
                    return true;
            }

            // Any non-empty intersection list counts, so outlines touching at a single point are
            // treated as intersecting.
            foreach (DSegment2D seg1 in shape1.Segments)
            {
                foreach (DSegment2D seg2 in shape2.Segments)
                {
                    if (CydeDor.Intersections.Intersect(seg1, seg2).Count > 0)
                        return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Same three-stage test as the closed-shape overload but on bare segment lists, with no
        /// bounding-box rejection before the point tests.
        /// </summary>
        public static bool Intersects(IList<DSegment2D> shape1, IList<DSegment2D> shape2)
        {
            foreach (DSegment2D seg1 in shape1)
            {
                if (CydeDor.Methods.IsWithin2D(shape2, seg1.P1))
                    return true;
            }

            foreach (DSegment2D seg2 in shape2)
            {
                if (CydeDor.Methods.IsWithin2D(shape1, seg2.P1))
                    return true;
            }

            foreach (DSegment2D seg1 in shape1)
            {
                foreach (DSegment2D seg2 in shape2)
                {
                    if (CydeDor.Intersections.Intersect(seg1, seg2).Count > 0)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Argument order doesn't matter; the open/closed case is handled by the overload below.
        /// </summary>
        public static bool Intersects(ClosedShape cs, OpenContour oc)
        {
            return Intersects(oc, cs);
        }

        /// <summary>
        /// An open contour meets a closed shape if one of its points lies inside the shape or its
        /// segments cross the outline; the reverse containment test of the closed-closed case is
        /// left out because an open contour encloses no area.
        /// </summary>
        public static bool Intersects(OpenContour oc, ClosedShape cs)
        {
             Bounds b1 = oc.Bounds;
             Bounds b2 = cs.Bounds;

             if (!b1.Intersects2D(b2))
                 return false;

             foreach (DSegment2D seg1 in oc.Segments)
             {
                 if (IsWithin2D(cs, seg1.P1.X, seg1.P1.Y))
                     return true;
             }

             // Covers contours that pass across the shape without any of their segments starting
             // inside it.
             foreach (DSegment2D seg1 in oc.Segments)
             {
                 foreach (DSegment2D seg2 in cs.Segments)
                 {
                     if (CydeDor.Intersections.Intersect(seg1, seg2).Count > 0)
                         return true;
                 }
             }
             return false;
        }

        /// <summary>
        /// Two open contours can't contain one another, so only bounding boxes and then pairwise
        /// segment crossings are checked.
        /// </summary>
        public static bool Intersects(OpenContour oc1, OpenContour oc2)
        {
            Bounds b1 = oc1.Bounds;
            Bounds b2 = oc2.Bounds;

            if (!b1.Intersects2D(b2))
                return false;

            foreach (DSegment2D seg1 in oc1.Segments)
            {
                foreach (DSegment2D seg2 in oc2.Segments)
                {
                    if (CydeDor.Intersections.Intersect(seg1, seg2).Count > 0)
                        return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Uses RawSegments rather than Segments, so the answer can differ from IsWithin2D when the
        /// two segment lists differ.
        /// </summary>
        public static bool IsWithinRawShape2D(ClosedShape closedShape, double x, double y)
        {
            return CydeDor.Methods.IsWithin2D(closedShape.RawSegments, x, y);
        }
        
        /// <summary>
        /// Answers whether e2 lies inside e1. An open e1 can't contain anything, and disjoint
        /// bounding boxes rule containment out early. e1 is then cast to ClosedShape, so any other
        /// type that isn't an open contour throws InvalidCastException. For an open e2 the test is
        /// lenient: one segment with its start, end or midpoint inside is enough. For a closed e2
        /// it is strict: every segment must have all three points inside, and a closed e2 with no
        /// segments counts as inside.
        /// </summary>
        public static bool IsWithinEntity2D(Entity e1, Entity e2)
        {
            if (e1 is OpenContour)
                return false;

            Bounds bb1 = e1.Bounds;
            Bounds bb2 = e2.Bounds;

            // Boxes that only touch along an edge still pass, because every comparison is strict.
            if (bb1.XMax < bb2.XMin || bb1.XMin > bb2.XMax || bb1.YMax < bb2.YMin || bb1.YMin > bb2.YMax)
                return false;

            ClosedShape cs1 = (ClosedShape)e1;
            if (e2 is OpenContour)
            {
                foreach (DSegment2D seg in e2.Segments)
                {
                    if (IsWithin2D(cs1, seg.P1.X, seg.P1.Y) || IsWithin2D(cs1, seg.P2.X, seg.P2.Y) || IsWithin2D(cs1, seg.Midpoint.X, seg.Midpoint.Y))
                        return true;
                }
                return false;
            }

            // Sampling the midpoint as well as the ends catches a segment whose ends are inside
            // but whose middle, for example the bulge of an arc, is outside.
            foreach (DSegment2D seg in e2.Segments)
            {
                if (!IsWithin2D(cs1, seg.P1.X, seg.P1.Y) || !IsWithin2D(cs1, seg.P2.X, seg.P2.Y) || !IsWithin2D(cs1, seg.Midpoint.X, seg.Midpoint.Y))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Cheaper approximation of IsWithinEntity2D that samples one point of e2. An open e2
        /// counts as inside when the point halfway along its length is inside e1. A closed e2 must
        /// have its first start point inside and a smaller absolute area than e1; an area of 40
        /// against 100 passes, while 120 against 100 fails even with the start point inside. Unlike
        /// IsWithinEntity2D, a closed e2 without segments is reported as not inside.
        /// </summary>
        public static bool IsWithinEntity2DFast(Entity e1, Entity e2)
        {
            if (e1 is OpenContour)
                return false;

            Bounds bb1 = e1.Bounds;
            Bounds bb2 = e2.Bounds;

            if (bb1.XMax < bb2.XMin || bb1.XMin > bb2.XMax || bb1.YMax < bb2.YMin || bb1.YMin > bb2.YMax)
                return false;

            ClosedShape cs1 = (ClosedShape)e1;
            if (e2 is OpenContour)
            {
                // Half the total 2D length, so GetPoint2D returns the point at the middle of the
                // contour's run rather than the middle of its bounding box.
                double len = 0.5 * CydeDor.Methods.Length2D(e2.Segments);
                //middlepoint
                DPoint2D point = CydeDor.Methods.GetPoint2D(e2.Segments, len);
                return IsWithin2D(cs1, point.X, point.Y);
            }

            if (e2.Segments.Count == 0)
                return false;

            //start point
            DPoint2D point2 = e2.Segments[0].P1;
            // Taking absolute values makes the area comparison independent of the winding
            // direction of either loop.
            if (!IsWithin2D(cs1, point2.X, point2.Y))
                return false;

            //Area
            return Math.Abs(DSegment2D.Area(e2.Segments)) < Math.Abs(DSegment2D.Area(e1.Segments));
        }

        /// <summary>
        /// Chooses where a closed toolpath starts from a picked point (x, y) and builds lead-in and
        /// lead-out data for it. The start is the nearest point on any segment of the path, and the
        /// lead-in and lead-out parameters are new objects made from the strategy's settings. When
        /// preserveLength is false the lead-in radius or length is replaced by the distance from
        /// the pick to the path, so the lead-in reaches back to the pick. CalculateLeadin then
        /// builds the segments and can move the start segment and position through its ref
        /// parameters.
        /// </summary>
        public static void FindNearestLeadin(ClosedToolPath tp, double x, double y, bool preserveLength, bool avoidingOtherShapes, IEnumerable<Entity> otherShapesToAvoid, out LeadinParameters leadinData, out LeadoutParameters leadoutData, out int startSegmentNumber, out double startPositionOnSegment, out IList<DSegment2D> leadinSegments, out IList<DSegment2D> leadoutSegments, double tolerance)
        {
            startSegmentNumber = 0;
            startPositionOnSegment = 0;
            DPoint2D location = null;

            double distance = double.PositiveInfinity;

            int i = 0;
            double dist, position;
            DPoint2D loc;
            // The toolpath is walked as a plain segment list; ties keep the earlier segment
            // because the comparison is strict. If the path has no segments, the start stays at
            // segment 0, position 0, and location stays null.
            foreach (DSegment2D segment in (List<DSegment2D>)tp)
            {
                loc = CydeDor.Methods.FindNearestPoint2D(segment, x, y, out dist, out position);
                if (dist < distance)
                {
                    distance = dist;
                    startSegmentNumber = i;
                    startPositionOnSegment = position;
                    location = loc;
                }
                i++;
            }

            leadinData = tp.Strategy.Leadin == null ? null : new LeadinParameters(tp.Strategy.Leadin);
            leadoutData = tp.Strategy.Leadout == null ? null : new LeadoutParameters(tp.Strategy.Leadout);

            // Example: a pick 3.5 units from the path gives an arc lead-in of radius 3.5, or a
            // straight lead-in of length 3.5.
            if (leadinData != null && !preserveLength)
            {
                if (leadinData.Type == LeadinType.Arc)
                    leadinData.Radius = distance;
                else
                    leadinData.Length = distance;
            }
            else if (leadinData != null)
            {
                // With preserveLength the strategy's own radius or length is written back
                // explicitly.
                if (leadinData.Type == LeadinType.Arc)
                    leadinData.Radius = tp.Strategy.Leadin.Radius;
                else
                    leadinData.Length = tp.Strategy.Leadin.Length;
            }

            {
                bool reverse = false;
                {
                    // A missing ReverseDirection value leaves the direction forward; the flag
                    // tells CalculateLeadin which way the path will be cut.
                    object temp = ToolParameter.GetPropertyValue(tp.Strategy.MainTool, ToolParameter.ReverseDirection.Name, typeof(bool));
                    if (temp != null)
                        reverse = (bool)temp;
                }

                tp.CalculateLeadin(ref leadinData, ref leadoutData, ref startSegmentNumber, ref startPositionOnSegment, reverse, avoidingOtherShapes, otherShapesToAvoid, out leadinSegments, out leadoutSegments, tolerance);

                // When CalculateLeadin produces no lead-in, a zero-length line at the nearest
                // point stands in for it, so callers still get a start location.
                if (leadinSegments == null)
                {
                    leadinSegments = new List<DSegment2D>();
                    leadinSegments.Add(new DLine2D(location, location));
                }
            }
        }

        /// <summary>
        /// Splits a text command of the form 'module: command p1, p2, ...'. Example: ' cut: move 1,
        /// 2 ,3 ' trims to 'cut: move 1, 2 ,3'; the first colon gives module 'cut' and leaves 'move
        /// 1, 2 ,3'; the first whitespace gives command 'move'; the comma loop yields '1', '2' and
        /// '3'. Without a colon module is null, and with no whitespace after the command the
        /// parameter array is empty. A null commandLine throws NullReferenceException from Trim.
        /// </summary>
        public static void ProcessCommand(string commandLine, out string module, out string command, out string[] parameters)
        {
            commandLine = commandLine.Trim();

            // Only the first colon separates the module, so later colons stay part of the command
            // or parameters.
            int colonIndex = commandLine.IndexOf(':');
            if (colonIndex < 0)
            {
                module = null;
            }
            else
            {
                module = commandLine.Substring(0, colonIndex).Trim();
                commandLine = commandLine.Substring(colonIndex + 1).Trim();
            }

            int spaceIndex = -1;
            // Any whitespace character, a tab included, ends the command name, not only a space.
            for (int i = 0; i < commandLine.Length; i++)
            {
                if (char.IsWhiteSpace(commandLine[i]))
                {
                    spaceIndex = i;
                    break;
                }
            }

            if (spaceIndex < 0)
            {
                command = commandLine;
                parameters = new string[0];
                return;
            }

            command = commandLine.Substring(0, spaceIndex);
            commandLine = commandLine.Substring(spaceIndex + 1).Trim();

            // Parameters are split on every comma and trimmed; empty items, such as the middle one
            // in 'a,,b', are kept as empty strings.
            int commaPosition = commandLine.IndexOf(',');
            List<string> list = new List<string>();

            while (commaPosition >= 0)
            {
                list.Add(commandLine.Substring(0, commaPosition).Trim());
                commandLine = commandLine.Substring(commaPosition + 1).Trim();
                commaPosition = commandLine.IndexOf(',');
            }
            list.Add(commandLine);

            parameters = list.ToArray();
        }

        /// <summary>
        /// Smallest 2D distance between any segment of entity1 and any segment of entity2, or
        /// positive infinity when either has no segments. Box-to-box distance is a lower bound on
        /// segment distance, so a pair whose boxes are no closer than the best distance so far
        /// can't improve it and is skipped without the exact calculation.
        /// </summary>
        public static double MinDistance2D(Entity entity1, Entity entity2)
        {
            DSegment2D seg1 = null;
            double distance = double.PositiveInfinity;
            foreach (DSegment2D segment in entity1.Segments)
            {
                seg1 = segment;
                Bounds b1 = seg1.Bounds;
                foreach (DSegment2D seg2 in entity2.Segments)
                {
                    Bounds b2 = seg2.Bounds;
                    if (CydeDor.Methods.MinDistance2D(b1, b2) < distance)
                        distance = Math.Min(distance, CydeDor.Methods.MinDistance2D(seg1, seg2));
                }
            }
            return distance;
        }
        
        /// <summary>
        /// Returns as soon as one pair of leaf segments is closer than distance, without working
        /// out the true minimum. Overall bounds further apart than distance reject at once; complex
        /// shapes are expanded, entity1 before entity2, with each child recursing through this
        /// method.
        /// </summary>
        public static bool IsWithinDistance2D(Entity entity1, Entity entity2, double distance)
        {
            if (CydeDor.Methods.MinDistance2D(entity1.Bounds, entity2.Bounds) > distance)
                return false;

            IComplexShape ics1 = entity1 as IComplexShape;
            if (ics1!= null)
            {
                foreach (Entity child in ics1.ComponentShapes)
                {
                    if (IsWithinDistance2D(child, entity2, distance))
                        return true;
                }
                return false;
            }

            IComplexShape ics2 = entity2 as IComplexShape;
            if (ics2 != null)
            {
                foreach (Entity child in ics2.ComponentShapes)
                {
                    if (IsWithinDistance2D(entity1, child, distance))
                        return true;
                }
                return false;
            }

            // Leaf pairs use a strict '<', so segments exactly distance apart don't count, while
            // the bounds check above rejects only when the gap is strictly greater.
            foreach (DSegment2D seg1 in entity1.Segments)
            {
                Bounds b1 = seg1.Bounds;
                foreach (DSegment2D seg2 in entity2.Segments)
                {
                    Bounds b2 = seg2.Bounds;
                    if (CydeDor.Methods.MinDistance2D(b1, b2) < distance && CydeDor.Methods.MinDistance2D(seg1, seg2) < distance)
                        return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Same pruning as the entity-entity overload: a segment's exact distance to the point is
        /// computed only when its box is closer than the best distance so far. Returns positive
        /// infinity for an entity with no segments.
        /// </summary>
        public static double MinDistance2D(Entity entity, DPoint2D point)
        {
            DSegment2D seg = null;
            double distance = double.PositiveInfinity;
            foreach (DSegment2D segment in entity.Segments)
            {
                seg = segment;
                Bounds bound = seg.Bounds;
                if (CydeDor.Methods.MinDistance2D(bound, point) < distance)
                    distance = Math.Min(distance, CydeDor.Methods.MinDistance2D(seg, point));
            }
            return distance;
        }

        /// <summary>
        /// Defers to the library routine on the entity's segment list.
        /// </summary>
        public static double MinDistance2D(Entity entity, DSegment2D segment)
        {
            IList<DSegment2D> segments = entity.Segments;
            return CydeDor.Methods.MinDistance2D(segments, segment);
        }

        /// <summary>
        /// How far shape can travel along direction before coming within minGap of barrier, taken
        /// as the smallest per-segment library result over all segment pairs. Positive infinity
        /// means no pair limits the move, which is also the result for empty segment lists.
        /// </summary>
        public static double HowFarCanIMoveIn2DDirection(ClosedShape shape, Vector2D direction, ClosedShape barrier, double minGap)
        {
            DSegment2D seg1 = null;
            double distance = double.PositiveInfinity;
            foreach (DSegment2D segment in shape.Segments)
            {
                seg1 = segment;
                Bounds b1 = seg1.Bounds;
                foreach (DSegment2D seg2 in barrier.Segments)
                {
                    Bounds b2 = seg2.Bounds;
                    // A pair is evaluated only if its boxes are within the current limit plus
                    // minGap; the first pair always passes because the limit starts at infinity.
                    if (CydeDor.Methods.MinDistance2D(b1, b2) <= distance + minGap)
                        distance = Math.Min(distance, CydeDor.Methods.HowFarCanIMoveIn2DDirection(seg1, direction, seg2, minGap));
                }
            }
            return distance;
        }
        
        /// <summary>
        /// Finds the toolpath segment of e nearest to (x, y) and the bridge, if any, covering that
        /// spot. Toolpaths come from ToolPaths for a closed shape, AdditionalToolpaths for a
        /// complex shape, and otherwise from a cast to OpenContour, which throws
        /// InvalidCastException for any other type. If the nearest segment is beyond tolerance the
        /// out values are reset and null returned; otherwise the position along the segment is
        /// measured and each bridge of that toolpath is checked in order. A toolPathIndex of 0 or
        /// more with a null result means a toolpath was hit but no bridge covers the spot.
        /// </summary>
        public static SettingsData.Bridge FindNearestBridge(Entity e, double x, double y, double tolerance, bool includeCleanupPaths, out int toolPathIndex, out int segmentIndex, out double position, out DPoint2D location, out int bridgeIndex)
        {
            IList<LinearToolPath> p = null;
            
            ClosedShape cs = e as ClosedShape;

            if (cs != null)
            {
                p = new List<LinearToolPath>();
                foreach (LinearToolPath item in cs.ToolPaths)
                {
                    p.Add(item);
                }
            }
            else
            {
                IComplexShape ics = e as IComplexShape;
                if (ics == null)
                {
                    OpenContour oc = (OpenContour)e;
                    p = oc.ToolPaths;
                }
                else
                {
                    p = new List<LinearToolPath>();
                    // The 'as' cast turns additional toolpaths that are not LinearToolPath into
                    // null entries, which the search loop below skips.
                    foreach (ToolPath lp in ics.AdditionalToolpaths)
                        p.Add(lp as LinearToolPath);
                }
            }


            double minDistance = double.PositiveInfinity;
            location = null;
            segmentIndex = -1;
            toolPathIndex = -1;
            position = double.NaN;
            bridgeIndex = -1;

            for (int i = 0; i < p.Count; i++)
            {
                if (p[i] == null)
                    continue;

                // Cleanup passes are left out unless includeCleanupPaths is set.
                if (p[i].IsCleanupPass && !includeCleanupPaths)
                    continue;

                for (int j = 0; j < p[i].Count; j++)
                {
                    double distance;
                    double po;
                    DPoint2D loc = CydeDor.Methods.FindNearestPoint2D(p[i][j], x, y, out distance, out po);
                    if (distance < minDistance)
                    {
                        minDistance = distance;
                        location = loc;
                        toolPathIndex = i;
                        segmentIndex = j;
                    }
                }
            }

            // Also covers a toolpath list that is empty or wholly skipped, since minDistance is
            // then still infinite.
            if (minDistance > tolerance)
            {
                segmentIndex = -1;
                toolPathIndex = -1;
                position = double.NaN;
                location = null;
                return null;
            }

            // Position is the length from the segment's start to the nearest point. Example: a
            // line from (0,0) to (10,0) and a pick at (4,1) give location (4,0) and position 4.
            if (p[toolPathIndex][segmentIndex] is DLine2D)
            {
                Vector2D disp = location.ToVector2D();
                position = disp.Minus(p[toolPathIndex][segmentIndex].P1.ToVector2D()).Length;
            }
            else
            {
                // For an arc, a new arc from the same start to the hit point, with the same centre
                // and turning direction, is built and its length taken.
                DArc2D arc = (DArc2D)p[toolPathIndex][segmentIndex];
                position = CydeDor.Methods.Length2D(new DArc2D(arc.Centre, arc.P1, location, arc.IncludedAngleInRadians > 0));
            }

            // bridgeIndex is advanced before each bridge is examined, so a returned bridge's index
            // in Bridges is reported; with no match it ends at Bridges.Count - 1.
            bridgeIndex = -1;
            foreach (SettingsData.Bridge bridge in p[toolPathIndex].Bridges)
            {
                bridgeIndex++;

                // A bridge starting on the hit segment covers the position when it begins no later
                // than position + tolerance and ends no earlier than position - tolerance.
                // Example: start 2, length 3 and tolerance 0.1 match positions from 1.9 to 5.1.
                if (bridge.Segment == segmentIndex)
                {
                    if (bridge.StartPosition <= position + tolerance)
                    {
                        if (bridge.StartPosition + bridge.Length >= position - tolerance)
                            return bridge;
                        continue;
                    }

                    // A bridge starting later on the hit segment can only reach the hit position
                    // by running past the segment end, round a closed path whose start and end
                    // points compare equal, and back onto this segment.
                    if (p[toolPathIndex].StartPoint == p[toolPathIndex].EndPoint)
                    {
                        // testPosition is how much of the bridge remains after the end of its own
                        // segment; each following segment's length is taken off until the walk
                        // comes back to the hit segment or the bridge runs out.
                        double testPosition = bridge.Length - (CydeDor.Methods.Length2D(p[toolPathIndex][segmentIndex]) - bridge.StartPosition);

                        int testSegment = segmentIndex;
                        ++testSegment;

                        if (testSegment == p[toolPathIndex].Count)
                            testSegment = 0;

                        while (testPosition + tolerance >= 0)
                        {
                            if (testSegment == segmentIndex)
                            {
                                if (testPosition + tolerance >= position)
                                    return bridge;
                                break;
                            }

                            testPosition -= CydeDor.Methods.Length2D(p[toolPathIndex][testSegment]);
                            ++testSegment;

                            if (testSegment == p[toolPathIndex].Count)
                                testSegment = 0;
                        }
                    }
                    continue;
                }

                // A bridge starting on another segment is walked forward from its own segment in
                // the same way. Example: a bridge at 8 on segment 2 of length 10 with length 5 has
                // 5 - (10 - 8) = 3 left, so if segment 3 was hit it matches positions up to 3 +
                // tolerance.
                double testPosition2 = bridge.Length - (CydeDor.Methods.Length2D(p[toolPathIndex][bridge.Segment]) - bridge.StartPosition);
                int testSegment2 = bridge.Segment;
                ++testSegment2;
                if (testSegment2 == p[toolPathIndex].Count)
                    testSegment2 = 0;

                // The walk wraps from the last segment to segment 0 whether or not the path is
                // closed, and stops once the remaining length falls below -tolerance.
                while (testPosition2 + tolerance >= 0)
                {
                    if (testSegment2 == segmentIndex)
                    {
                        if (testPosition2 + tolerance >= position)
                            return bridge;
                        break;
                    }

                    testPosition2 -= CydeDor.Methods.Length2D(p[toolPathIndex][testSegment2]);
                    ++testSegment2;

                    if (testSegment2 == p[toolPathIndex].Count)
                        testSegment2 = 0;
                }
            }

            return null;
        }
        
        /// <summary>
        /// Searches an entity tree for the first entity with a toolpath within tolerance of (x, y)
        /// and returns that entity's nearest bridge, or null. The LinkedList is used as a stack, so
        /// complex shapes are searched depth first. For a closed shape, its holes and then its open
        /// contours are searched before the shape itself. Entities on HiddenLayers are skipped, but
        /// an entity's own layer is checked after its holes and contours, so those are searched
        /// even when only the parent's layer is hidden. The first toolpath hit ends the search even
        /// when no bridge is found there.
        /// </summary>
        public static SettingsData.Bridge FindBridge(IEnumerable<Entity> entities, IList<string> HiddenLayers, double x, double y, double tolerance, bool includeCleanupPaths, out int toolPathIndex, out int segmentIndex, out double position, out DPoint2D location, out Entity entity, out int bridgeIndex)
        {
            LinkedList<Entity> es = new LinkedList<Entity>(entities);
            while (es.Count > 0)
            {
                Entity e = es.First.Value;
                es.RemoveFirst();

                IComplexShape ics = e as IComplexShape;
                if (ics != null)
                {
                    foreach (Entity ee in ics.ComponentShapes)
                    {
                        if (HiddenLayers != null && HiddenLayers.Contains(ee.Layer))
                            continue;

                        // AddFirst puts children at the front, so they are processed before the
                        // complex shape's siblings, last child first.
                        es.AddFirst(ee);
                    }
                }

                ClosedShape cs = e as ClosedShape;
                if (!object.ReferenceEquals(cs, null))
                {
                    foreach (ClosedShape hole in cs.Holes)
                    {
                        if (HiddenLayers != null && HiddenLayers.Contains(hole.Layer))
                            continue;

                        SettingsData.Bridge ff = FindNearestBridge(hole, x, y, tolerance, includeCleanupPaths, out toolPathIndex, out segmentIndex, out position, out location, out bridgeIndex);
                        if (toolPathIndex >= 0)
                        {
                            entity = hole;
                            return ff;
                        }
                    }
                    foreach (OpenContour curve in cs.OpenContours)
                    {
                        if (HiddenLayers != null && HiddenLayers.Contains(curve.Layer))
                            continue;

                        SettingsData.Bridge ff = FindNearestBridge(curve, x, y, tolerance, includeCleanupPaths, out toolPathIndex, out segmentIndex, out position, out location, out bridgeIndex);
                        if (toolPathIndex >= 0)
                        {
                            entity = curve;
                            return ff;
                        }
                    }
                }

                if (HiddenLayers != null && HiddenLayers.Contains(e.Layer))
                    continue;

                // A complex shape reaches this call in the same iteration that queued its
                // children, so its own AdditionalToolpaths are tried before any child.
                SettingsData.Bridge bb = FindNearestBridge(e, x, y, tolerance, includeCleanupPaths, out toolPathIndex, out segmentIndex, out position, out location, out bridgeIndex);
                if (toolPathIndex >= 0)
                {
                    entity = e;
                    return bb;
                }
            }

            // With nothing found, position is -1 here, whereas FindNearestBridge reports NaN.
            toolPathIndex = -1;
            segmentIndex = -1;
            position = -1;
            location = null;
            entity = null;
            bridgeIndex = -1;
            return null;
        }

        /// <summary>
        /// Checks only the given top-level entities, without descending into children, and picks
        /// the one whose nearest toolpath is closest. The first entity is always accepted because
        /// entity starts null; later ones replace it only when strictly closer. The returned index
        /// comes from FindNearestToolPath and is -1 when even the closest entity is outside
        /// tolerance, while distance and entity are still set. An empty sequence gives -1, distance
        /// -1 and a null entity.
        /// </summary>
        public static int FindToolPath(IEnumerable<Entity> entities, double x, double y, double tolerance, bool includeCleanupPaths, out double distance, out Entity entity)
        {
            Entity e = null;
            int result = -1;
            distance = -1;
            entity = null;

            foreach (Entity item in entities)
            {
                e = item;
                double d = 0;
                int f = FindNearestToolPath(e, x, y, tolerance, includeCleanupPaths, out d);
                if (entity != null && d >= distance) continue;
                entity = e;
                result = f;
                distance = d;
            }

            return result;
        }

        /// <summary>
        /// Gathers toolpaths the same way as FindNearestBridge and returns the index of the one
        /// holding the nearest segment, or -1 when that segment is further than tolerance.
        /// tpdistance is the nearest distance whether or not it is within tolerance, and is
        /// infinite when there are no usable toolpaths.
        /// </summary>
        public static int FindNearestToolPath(Entity e, double x, double y, double tolerance, bool includeCleanupPaths, out double tpdistance)
        {
            ClosedShape cs = e as ClosedShape;
            int toolPathIndex = -1;

            IList<LinearToolPath> p;
            if (cs != null)
            {
                p = new List<LinearToolPath>();
                foreach (LinearToolPath item in cs.ToolPaths)
                {
                    p.Add(item);
                }
            }
            else
            {
                IComplexShape ics = e as IComplexShape;
                if (ics == null)
                {
                    OpenContour oc = (OpenContour)e;
                    p = oc.ToolPaths;
                }
                else
                {
                    p = new List<LinearToolPath>();
                    foreach (ToolPath item in ics.AdditionalToolpaths)
                        p.Add(item as LinearToolPath);
                }
            }

            double minDistance = double.PositiveInfinity;
            for (int i = 0; i < p.Count; i++)
            {
                if (p[i] == null)
                    continue;

                if (p[i].IsCleanupPass && !includeCleanupPaths)
                    continue;

                for (int j = 0; j < p[i].Count; j++)
                {
                    double candDistance;
                    double position;
                    CydeDor.Methods.FindNearestPoint2D(p[i][j], x, y, out candDistance, out position);
                    if (candDistance < minDistance)
                    {
                        minDistance = candDistance;
                        toolPathIndex = i;
                    }
                }
            }

            tpdistance = minDistance;

            if (minDistance > tolerance)
                return -1;

            return toolPathIndex;
        }

        /// <summary>
        /// Indexes the toolpath as a segment list and measures lengthAlongSegment from the chosen
        /// segment's start.
        /// </summary>
        public static DPoint2D GetPointOnToolPath(ToolPath toolPath, int segmentIndex, double lengthAlongSegment)
        {
            return ((List<DSegment2D>)toolPath)[segmentIndex].GetPoint2D(lengthAlongSegment);
        }

        /// <summary>
        /// Thin wrapper over ToolPath.GetNextPoint; MergeBridges uses it to find where a bridge
        /// ends.
        /// </summary>
        public static DPoint2D GetNextPoint(ToolPath toolPath, int startIndex, double startDisplacement, double inputLength, out int endIndex, out double endDisplacement)
        {
            return ToolPath.GetNextPoint(toolPath, startIndex, startDisplacement, inputLength, out endIndex, out endDisplacement);
        }

        /// <summary>
        /// Union of the entities' bounding boxes, or null for an empty selection.
        /// </summary>
        public static Bounds GetBounds(IList<Entity> selection)
        {
            Bounds result = null;
            foreach (Entity e in selection)
            {
                if (result != null)
                {
                    result = result.Combine(e.Bounds);
                    continue;
                }

                // The first box seeds a new Bounds; later boxes are merged into the running result
                // through Combine.
                result = new Bounds(e.Bounds);
            }

            return result;
        }

        /// <summary>
        /// Prepiercing cycle at the toolpath's start point. Depth, redraw height and pass count
        /// come from the prepiercing tool; each is used only if the stored value has the expected
        /// type, otherwise the defaults 0, 0 and 1 apply.
        /// </summary>
        public static IList<DSegment2D> GetPrePiercingData(LinearToolPath toolPath)
        {
            double depth = 0;
            {
                object temp = ToolParameter.GetPropertyValue(toolPath.Strategy.PrepiercingTool, ToolParameter.Depth.Name, typeof(double));
                if (temp is double)
                    depth = (double)temp;
            }

            double redrawHeight = 0;
            {
                object temp = ToolParameter.GetPropertyValue(toolPath.Strategy.PrepiercingTool, ToolParameter.RedrawHeight.Name, typeof(double));
                if (temp is double)
                    redrawHeight = (double)temp;
            }

            int numPasses = 1;
            {
                object temp = ToolParameter.GetPropertyValue(toolPath.Strategy.PrepiercingTool, ToolParameter.NumberOfPasses.Name, typeof(int));
                if (temp is int)
                    numPasses = (int)temp;
            }

            DPoint3D startPoint = toolPath.StartPoint;
            return GetPrePiercingData(depth, redrawHeight, numPasses, startPoint);
        }

        /// <summary>
        /// Builds a vertical peck cycle at one XY position as 3D lines: down from z = 1 to 0,
        /// numPasses equal steps down to -depth, then back up to 1. Between steps, when
        /// redrawHeight is positive, the tool rises by redrawHeight and returns. Example: depth 6,
        /// three passes and redraw 2 give 1 to 0, 0 to -2, -2 to 0, 0 to -2, -2 to -4, -4 to -2, -2
        /// to -4, -4 to -6 and -6 to 1.
        /// </summary>
        private static IList<DSegment2D> GetPrePiercingData(double depth, double redrawHeight, int numPasses, DPoint3D startPoint)
        {
            List<DSegment2D> result = new List<DSegment2D>();
            result.Add(new DLine3D(startPoint.X, startPoint.Y, 1, startPoint.X, startPoint.Y, 0));

            for (int i = 0; i < numPasses; ++i)
            {
                result.Add(new DLine3D(startPoint.X, startPoint.Y, -i * depth / numPasses, startPoint.X, startPoint.Y, -(i + 1) * depth / numPasses));
                if (i < numPasses - 1)
                {
                    if (redrawHeight > 0)
                    {
                        double z1 = -(i + 1) * depth / numPasses;
                        // Capping the rise at 1 - z1 keeps the retract top z1 + z2 at or below 1,
                        // the height the cycle starts and ends at.
                        double z2 = Math.Min(redrawHeight, 1 - z1);
                        result.Add(new DLine3D(startPoint.X, startPoint.Y, z1, startPoint.X, startPoint.Y, z1 + z2));
                        result.Add(new DLine3D(startPoint.X, startPoint.Y, z1 + z2, startPoint.X, startPoint.Y, z1));
                    }
                }
            }

            result.Add(new DLine3D(startPoint.X, startPoint.Y, -depth, startPoint.X, startPoint.Y, 1));
            return result;
        }

        /// <summary>
        /// Produces the output segment lists for a toolpath and for each toolpath chained after it
        /// by links. A reconstructed strategy is output as one duplicated list, and a drilling case
        /// becomes a peck cycle. Otherwise the toolpath's columns are computed and, for a
        /// ClosedToolPath, each NextLink is followed: the link path is stroked onto the end of the
        /// last list so far, the destination's first column is appended to that same list, and its
        /// other columns become new lists.
        /// </summary>
        public static IList<IList<DSegment2D>> GetToolpathOutputData(ToolPath toolPath, double materialThickness)
        {
            LinearToolPath linearToolPath = toolPath as LinearToolPath;
            if (linearToolPath != null && linearToolPath.Strategy != null && linearToolPath.Strategy.IsReconstructed)
            {
                List<IList<DSegment2D>> output = new List<IList<DSegment2D>>();
                output.Add(DSegment2D.Duplicate(toolPath));
                return output;
            }

            if (linearToolPath != null)
            {
                // Drilling is chosen when the main tool's type has a property with the
                // IsDrillingTool name, whatever its value, or when the path is a single segment
                // whose start and end points compare equal.
                if (linearToolPath.Strategy.MainTool.GetType().GetProperty(ToolParameter.IsDrillingTool.Name) != null ||
                    (linearToolPath.Count == 1 && linearToolPath.StartPoint == linearToolPath.EndPoint))
                {
                    return LinearToolPathAsDrilling(linearToolPath);
                }
            }

            List<IList<DSegment2D>> result = new List<IList<DSegment2D>>();

            result.AddRange(ToolPathColumnsAsOutput(toolPath, materialThickness));

            ClosedToolPath currentTp = toolPath as ClosedToolPath;
            // Continues while links exist; a toolpath with no NextLink ends the chain.
            while (currentTp != null)
            {
                LinkData link = currentTp.NextLink;
                if (link == null)
                    break;

                currentTp = link.Destination.ToolPaths[link.DestinationToolpathIndex];

                DSegment2D[] linkPath = new List<DSegment2D>(link.LinkPath).ToArray();
                IList<IList<DSegment2D>> columns = ToolPathColumnsAsOutput(currentTp, materialThickness);

                IList<DSegment2D> lastSegmentsSoFar = result[result.Count - 1];

                // prev is the height where output currently ends and next is where the
                // destination's first column starts, or 0 when it has no columns; strokeLinkPath
                // adds the vertical move between them.
                double prev = lastSegmentsSoFar[lastSegmentsSoFar.Count - 1].Z2;

                double next = columns.Count > 0 ? columns[0][0].Z1 : 0;

                foreach (DSegment2D seg in strokeLinkPath(linkPath, prev, next))
                    lastSegmentsSoFar.Add(seg);

                if (columns.Count > 0)
                {
                    foreach (DSegment2D seg in columns[0])
                        lastSegmentsSoFar.Add(seg);
                }

                // Only the first destination column is joined to the link; later columns stay
                // separate lists.
                for (int i = 1; i < columns.Count; ++i)
                    result.Add(columns[i]);
            }

            return result;
        }

        /// <summary>
        /// Turns a 2D link path into 3D moves at endDepth. When the depths differ, a vertical line
        /// at the link's first point goes from startDepth to endDepth first; startDepth -2 and
        /// endDepth 1 give a rise of 3 before the link. Arcs become DArc3D at endDepth and other
        /// segments become flat DLine3D lines.
        /// </summary>
        private static IList<DSegment2D> strokeLinkPath(DSegment2D[] linkPath, double startDepth, double endDepth)
        {
            List<DSegment2D> result = new List<DSegment2D>();
            if (startDepth != endDepth)
                result.Add(new DLine3D(linkPath[0].P1.X, linkPath[0].P1.Y, startDepth, linkPath[0].P1.X, linkPath[0].P1.Y, endDepth));

            foreach (DSegment2D seg in linkPath)
            {
                if (seg is DArc2D)
                    result.Add(new DArc3D((DArc2D)seg, endDepth));
                else
                    result.Add(new DLine3D(seg.P1.X, seg.P1.Y, endDepth, seg.P2.X, seg.P2.Y, endDepth));
            }
            
            return result;
        }
        
        /// <summary>
        /// Builds the output segment lists for one toolpath. An engraving is passed through as one
        /// list. A LinearToolPath goes through LinearToolPathSegments and
        /// ColumnsOfToolpathSegments, then each column is cut around bridges at its pass depth,
        /// spiral passes are joined by ramps, a negative overburn trims the end of the last column,
        /// and the columns are split into separate lists. Any other toolpath type throws
        /// InvalidOperationException.
        /// </summary>
        private static IList<IList<DSegment2D>> ToolPathColumnsAsOutput(ToolPath toolPath, double materialThickness)
        {
            Engraving engraving = toolPath as Engraving;
            if (engraving != null)
            {
                IList<DSegment2D> engravingSegments = EngravingAsOutput(engraving);
                List<IList<DSegment2D>> engravingResult = new List<IList<DSegment2D>>();
                engravingResult.Add(engravingSegments);
                return engravingResult;
            }

            LinearToolPath linearToolPath = toolPath as LinearToolPath;
            if (linearToolPath == null)
                throw new InvalidOperationException("cannot process toolpath of type");

            List<SegmentInfo> segmentInfos = LinearToolPathSegments(linearToolPath);
            // A toolpath yielding no segment entries produces no output lists.
            if (segmentInfos.Count == 0)
                return new List<IList<DSegment2D>>();

            List<SegmentInfo>[] columns = ColumnsOfToolpathSegments(segmentInfos, linearToolPath.Strategy, linearToolPath is ClosedToolPath, linearToolPath.IsCleanupPass);

            double depth = 0;
            double travHeight = SettingsData.Globals.DefaultTravellingHeight;
            bool spiral = false;

            {
                object temp = ToolParameter.GetPropertyValue(linearToolPath.Strategy.MainTool, ToolParameter.Depth.Name, typeof(double));
                if (temp != null)
                    depth = (double)temp;
            }

            // When a cleanup pass will take the last layer, main passes stop short by its
            // thickness: depth 10 with cleanup thickness 2 cuts main passes down to 8. A thickness
            // equal to or above the depth leaves the depth alone.
            if (linearToolPath.Strategy.CleanupPassParameters != null && linearToolPath.Strategy.CleanupPassParameters.HasCleanupPass && linearToolPath.CleanupPass != null && linearToolPath.Strategy.CleanupPassParameters.CleanupPassThickness < depth)
            {
                depth = depth - linearToolPath.Strategy.CleanupPassParameters.CleanupPassThickness;
            }

            {
                object temp = ToolParameter.GetPropertyValue(linearToolPath.Strategy.MainTool, ToolParameter.ContinuousSpiral.Name, typeof(bool));
                if (temp != null)
                    spiral = (bool)temp;
            }

            bool reverseOrder = false;
            if (linearToolPath is ClosedToolPath)
            {
                object temp = ToolParameter.GetPropertyValue(linearToolPath.Strategy.MainTool, ToolParameter.ReverseDirection.Name, typeof(bool));
                if (temp != null)
                    reverseOrder = (bool)temp;
            }

            List<Bridge> bridges = linearToolPath.Bridges;
            // Overlapping 2D bridges are merged first, so later steps see each overlap once.
            RemoveSubsumedBridges(bridges, linearToolPath, linearToolPath is ClosedToolPath);

            // Cutting in reverse means bridges are restated in reversed coordinates: each bridge's
            // end is found by walking forward, its segment becomes Count - segment - 1, and its
            // start becomes that segment's length minus the end offset. Example: four segments of
            // length 10 and a bridge at 7 on segment 1 with length 5 ends at 2 on segment 2, so
            // the reversed bridge is at 10 - 0 - 2 = 8 on segment 1.
            if (reverseOrder)
            {
                bridges = new List<Bridge>();
                foreach (Bridge b in linearToolPath.Bridges)
                {
                    int segment = b.Segment;
                    double start = b.StartPosition;
                    double len = b.Length;
                    double segLen = CydeDor.Methods.Length2D((DSegment2D)linearToolPath[segment]);
                    // Strict '>' keeps a bridge that ends exactly at its segment's end on that
                    // segment, giving a reversed start of 0.
                    while (len > segLen - start)
                    {
                        len -= segLen - start;
                        start = 0;
                        ++segment;
                        if (segment == linearToolPath.Count)
                            segment = 0;

                        segLen = CydeDor.Methods.Length2D((DSegment2D)linearToolPath[segment]);
                    }

                    Bridge bridge = new Bridge();
                    bridge.StartPosition = segLen - start - len;
                    bridge.Segment = linearToolPath.Count - segment - 1;
                    bridge.Slope = b.Slope;
                    bridge.Length = b.Length;
                    bridge.Is2D = b.Is2D;
                    bridge.Height = b.Height;
                    bridges.Add(bridge);
                }
            }

            {
                double cutWidth = 0;
                {
                    object temp = ToolParameter.GetPropertyValue(linearToolPath.Strategy.MainTool, ToolParameter.CutWidth.Name, typeof(double));
                    if (temp != null)
                        cutWidth = (double)temp;
                }

                for (int i = 0; i < columns.Length; ++i)
                {
                    // Column i is cut at (i + 1)/n of the depth below zero; depth 9 with three
                    // columns gives -3, -6 and -9.
                    double step = -(double)(i + 1) / columns.Length * depth;
                    columns[i] = CutSegmentInfoColumn(columns[i], linearToolPath, bridges, travHeight, step, materialThickness, cutWidth);
                }

                // With a continuous spiral on a closed path, each pass after the first should
                // begin where the previous one ended; when its first segment starts at another
                // height, the start of the column is ramped from the previous end down to this
                // pass's depth over a path length equal to the height drop, for example from -3 to
                // -6 over 3 units.
                if (spiral)
                {
                    if (columns.Length > 1 && linearToolPath is ClosedToolPath)
                    {
                        for (int i = 1; i < columns.Length; ++i)
                        {
                            double step = -(double)(i + 1) / columns.Length * depth;
                            double prevEnd = columns[i - 1][columns[i - 1].Count - 1].CurrentSegment.Z2;
                            if (columns[i][0].CurrentSegment.Z1 != prevEnd)
                            {
                                double diff = prevEnd - step;
                                ApplyHeightChangeOnSegmentInfoColumn(columns[i], diff, step, prevEnd, step, 0, false);
                            }
                        }
                    }
                }

                // Searches back for the last Overburn entry; the loop stops at index 0, so lastPos
                // is 0 both when the first entry is an Overburn and when none exists.
                List<SegmentInfo> lastColumn = columns[columns.Length - 1];
                int lastPos = lastColumn.Count - 1;
                while (lastPos > 0 && lastColumn[lastPos].SegmentType != SegmentType.Overburn)
                {
                    lastPos--;
                }

                // An Overburn entry with a negative hc() means the last column finishes short: the
                // entry is removed and the magnitude of hc() is cut back from the end. Whole
                // segments are removed while the remainder covers them, stopping at entrance
                // segments, and the last kept segment is shortened. Example: a remainder of 3 with
                // trailing segments of 2 and 5 removes the 2 and shortens the 5 to 4.
                if (lastPos >= 1 && lastColumn[lastPos].hc() < 0)
                {
                    double diff = -lastColumn[lastPos].hc();
                    lastColumn.RemoveAt(lastPos);
                    lastPos--;
                    double len = CydeDor.Methods.Length2D(lastColumn[lastPos].CurrentSegment);
                    while (lastPos >= 0 && lastColumn[lastPos].SegmentType != SegmentType.Entrance && diff >= len)
                    {
                        lastColumn.RemoveAt(lastPos);
                        diff -= len;

                        lastPos--;
                        len = CydeDor.Methods.Length2D(lastColumn[lastPos].CurrentSegment);
                    }
                    if (lastPos >= 0 && lastColumn[lastPos].SegmentType != SegmentType.Entrance && diff >= 0)
                    {
                        double len1 = len - diff;
                        double h1 = lastColumn[lastPos].CurrentSegment.Z1;
                        double h2 = lastColumn[lastPos].CurrentSegment.Z2;
                        // The new end height is interpolated along the original segment, so a
                        // segment from -2 to -7 cut to 4 of its 5 units ends at -6.
                        double wchipHeight = h1 + (h2 - h1) * len1 / len;
                        lastColumn[lastPos].CurrentSegment = CydeDor.Methods.GetUntil2D(lastColumn[lastPos].CurrentSegment, len - diff);
                        InsertToEndColumn(lastColumn, ref lastPos, h1, wchipHeight, false);
                    }
                }

                // Columns are split into output lists: without a spiral each pass starts a new
                // list, with a spiral the passes run on in one list. Within a column, an entry
                // whose gy() is true closes the current list and is not output itself, and entries
                // whose gw() is true are left out.
                List<List<SegmentInfo>> result1 = new List<List<SegmentInfo>>();
                List<SegmentInfo> currentColumn = new List<SegmentInfo>();

                for (int i = 0; i < columns.Length; ++i)
                {
                    if (i > 0 && !spiral)
                    {
                        if (currentColumn.Count > 0)
                        {
                            result1.Add(currentColumn);
                            currentColumn = new List<SegmentInfo>();
                        }
                    }
                    foreach (SegmentInfo info in columns[i])
                    {
                        if (info.gy())
                        {
                            if (currentColumn.Count > 0)
                            {
                                result1.Add(currentColumn);
                                currentColumn = new List<SegmentInfo>();
                            }
                        }
                        else if (!info.gw())
                        {
                            currentColumn.Add(info);
                        }
                    }
                }

                if (currentColumn.Count > 0)
                    result1.Add(currentColumn);

                // Each list is converted by OutputColumnOfSegmentInfo, which throws on a leftover
                // negative overburn entry.
                List<IList<DSegment2D>> result = new List<IList<DSegment2D>>();
                foreach (List<SegmentInfo> columnA in result1)
                    result.Add(OutputColumnOfSegmentInfo(columnA));
                return result;
            }
        }

        /// <summary>
        /// Repeatedly looks for a pair of 2D bridges that MergeBridges can join, replaces the pair
        /// with the merged bridge at the earlier index, and starts the scan again until a full pass
        /// merges nothing. Bridges that are not 2D are left as they are. The list passed in is
        /// changed in place.
        /// </summary>
        private static void RemoveSubsumedBridges(List<Bridge> bridges, ToolPath toolPath, bool closed)
        {
            bool merged = true;
            while (merged)
            {
                merged = false;
                for (int i = bridges.Count - 1; i > 0 && !merged; --i)
                {
                    if (!bridges[i].Is2D)
                        continue;

                    for (int j = i - 1; j >= 0; --j)
                    {
                        if (!bridges[j].Is2D)
                            continue;

                        Bridge combined = MergeBridges(bridges[i], bridges[j], toolPath, closed);
                        if (combined != null)
                        {
                            // Removing the higher index i first keeps index j valid for the second
                            // removal.
                            bridges.RemoveAt(i);
                            bridges.RemoveAt(j);
                            bridges.Insert(j, combined);
                            merged = true;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Joins two bridges when the start of one lies within the other. If the other's end is
        /// also inside, the containing bridge is returned as it is; otherwise a copy of it is
        /// stretched to reach the other's end. Example: a first bridge at 1 on segment 0 with
        /// length 4 contains a second starting at 3; if the second ends 7 from the first's start,
        /// the result is the first bridge with length 7. Null means neither start lies in the other
        /// bridge.
        /// </summary>
        private static Bridge MergeBridges(Bridge first, Bridge second, ToolPath toolPath, bool closed)
        {
            if (IsWithinBridge(first, second.Segment, second.StartPosition, toolPath, closed))
            {
                int endSegment;
                double endPosition;
                GetNextPoint(toolPath, second.Segment, second.StartPosition, second.Length, out endSegment, out endPosition);
                if (IsWithinBridge(first, endSegment, endPosition, toolPath, closed))
                    return first;

                Bridge result = new Bridge(first);
                result.Length = LengthAlong(first.Segment, first.StartPosition, endSegment, endPosition, toolPath);
                return result;
            }

            if (IsWithinBridge(second, first.Segment, first.StartPosition, toolPath, closed))
            {
                int endSegment;
                double endPosition;
                GetNextPoint(toolPath, first.Segment, first.StartPosition, first.Length, out endSegment, out endPosition);
                if (IsWithinBridge(second, endSegment, endPosition, toolPath, closed))
                    return second;

                Bridge result = new Bridge(second);
                result.Length = LengthAlong(second.Segment, second.StartPosition, endSegment, endPosition, toolPath);
                return result;
            }

            return null;
        }

        /// <summary>
        /// Forward path length from one (segment, position) pair to another, wrapping past the last
        /// segment to the first. On the same segment, an end before the start means a full loop
        /// minus the gap. Example with three segments of length 10: (0, 8) to (0, 2) is 30 - 6 =
        /// 24, and (2, 4) to (0, 3) is 6 + 3 = 9.
        /// </summary>
        private static double LengthAlong(int startSegment, double startPosition, int endSegment, double endPosition, IList<DSegment2D> segments)
        {
            if (startSegment == endSegment)
            {
                if (startPosition <= endPosition)
                    return endPosition - startPosition;

                return CydeDor.Methods.Length2D(segments) - (startPosition - endPosition);
            }

            double length = CydeDor.Methods.Length2D(segments[startSegment]) - startPosition;
            ++startSegment;
            if (startSegment == segments.Count)
                startSegment = 0;

            while (startSegment != endSegment)
            {
                length += CydeDor.Methods.Length2D(segments[startSegment]);
                ++startSegment;
                if (startSegment == segments.Count)
                    startSegment = 0;
            }

            length += endPosition;
            return length;
        }

        /// <summary>
        /// On an open path a point before the bridge's start can't be in the bridge, since its
        /// forward length would wrap round; on a closed path the wrapped length is compared
        /// directly. The comparison is inclusive, so the bridge's end point counts as inside.
        /// </summary>
        private static bool IsWithinBridge(Bridge bridge, int segment, double position, IList<DSegment2D> segments, bool closed)
        {
            if (!closed)
            {
                if (segment < bridge.Segment)
                    return false;

                if (segment == bridge.Segment && position < bridge.StartPosition)
                    return false;
            }

            return LengthAlong(bridge.Segment, bridge.StartPosition, segment, position, segments) <= bridge.Length;
        }

        /// <summary>
        /// Engraving output keeps its own segments, duplicated so the toolpath is not changed,
        /// wrapped in vertical moves from height 0 to the start Z and from the end Z back to 0;
        /// both moves are added only when the start point's Z is nonzero.
        /// </summary>
        private static IList<DSegment2D> EngravingAsOutput(Engraving engraving)
        {
            List<DSegment2D> result = new List<DSegment2D>();
            DPoint3D startPoint = engraving.StartPoint;
            if (startPoint.Z != 0)
                result.Add(new DLine3D(startPoint.X, startPoint.Y, 0, startPoint.X, startPoint.Y, startPoint.Z));

            foreach (DSegment2D seg in (List<DSegment2D>)engraving)
                result.Add(DSegment2D.Duplicate(seg));

            DPoint3D endPoint = engraving.EndPoint;
            if (startPoint.Z != 0)
                result.Add(new DLine3D(endPoint.X, endPoint.Y, endPoint.Z, endPoint.X, endPoint.Y, 0));

            return result;
        }

        /// <summary>
        /// Drilling reuses the prepiercing cycle with the main tool's settings. Without a redraw
        /// height it defaults to depth + 1, which after the cap in GetPrePiercingData makes every
        /// intermediate retract go all the way up to z = 1.
        /// </summary>
        private static IList<IList<DSegment2D>> LinearToolPathAsDrilling(LinearToolPath toolPath)
        {
            List<IList<DSegment2D>> result = new List<IList<DSegment2D>>();

            double depth = 0;
            double redrawHeight = 0;
            int numPasses = 1;

            object temp = ToolParameter.GetPropertyValue(toolPath.Strategy.MainTool, ToolParameter.Depth.Name, typeof(double));
            if (temp is double)
                depth = (double)temp;

            temp = ToolParameter.GetPropertyValue(toolPath.Strategy.MainTool, ToolParameter.RedrawHeight.Name, typeof(double));
            if (temp is double)
                redrawHeight = (double)temp;
            else
                redrawHeight = depth + 1;

            temp = ToolParameter.GetPropertyValue(toolPath.Strategy.MainTool, ToolParameter.NumberOfPasses.Name, typeof(int));
            if (temp is int)
                numPasses = (int)temp;

            result.Add(GetPrePiercingData(depth, redrawHeight, numPasses, toolPath.StartPoint));
            return result;
        }

        /// <summary>
        /// Flattens a column to its current segments. An Overburn entry with a negative hc() still
        /// present throws, because ToolPathColumnsAsOutput resolves such entries on the last column
        /// beforehand.
        /// </summary>
        private static List<DSegment2D> OutputColumnOfSegmentInfo(List<SegmentInfo> column)
        {
            List<DSegment2D> result = new List<DSegment2D>();

            foreach (SegmentInfo info in column)
            {
                if (info.SegmentType == SegmentType.Overburn && info.hc() < 0)
                    throw new Exception("attempt to output bad segment!");

                result.Add(info.CurrentSegment);
            }

            return result;
        }

        /// <summary>
        /// Turns one toolpath into an ordered SegmentInfo list tagged Entrance, main trajectory,
        /// Overburn and Exit. For a closed path it holds the lead-in, the loop from the start
        /// position in the tool's direction, any overburn past the start, and the lead-out; an open
        /// path gives one entry per segment, numbered from 0. Finally, arcs whose chord and chord
        /// times bulge are both below OutputArcThreshold are replaced by straight lines.
        /// </summary>
        internal static List<SegmentInfo> LinearToolPathSegments(LinearToolPath linearToolPath)
        {
            List<SegmentInfo> result = new List<SegmentInfo>();
            ClosedToolPath closedToolPath = linearToolPath as ClosedToolPath;
            if (closedToolPath != null)
            {
                bool breakStart = false;
                object t1 = ToolParameter.GetPropertyValue(linearToolPath.Strategy.MainTool, ToolParameter.ReverseDirection.Name, typeof(bool));

                if (t1 != null)
                    breakStart = (bool)t1;

                // With prepiercing, the first PrepierceOffset of a non-empty lead-in is removed,
                // so cutting starts that far along the lead-in.
                IList<DSegment2D> leadin = closedToolPath.LeadinSegments;
                if (leadin != null && leadin.Count > 0)
                {
                    if (linearToolPath.Strategy.HasPrePiercing && linearToolPath.Strategy.PrepiercingTool != null)
                    {
                        if (CydeDor.Methods.Length2D(leadin) > 0)
                        {
                            double prepierceOffset = 0;
                            {
                                object temp = ToolParameter.GetPropertyValue(linearToolPath.Strategy.PrepiercingTool, ToolParameter.PrepierceOffset.Name, typeof(double));
                                if (temp != null)
                                    prepierceOffset = (double)temp;
                            }

                            if (prepierceOffset > 0)
                            {
                                leadin = CydeDor.Methods.GetRemainderAfter2D(leadin, prepierceOffset);
                            }
                        }
                    }
                }

                if (leadin != null && leadin.Count > 0)
                {
                    foreach (DSegment2D seg in leadin)
                    {
                        SegmentInfo segi = new SegmentInfo();
                        segi.CurrentSegment = seg;
                        segi.SegmentType = SegmentType.Entrance;
                        result.Add(segi);
                    }
                }
                else
                {
                    SegmentInfo segi = new SegmentInfo(); //have to put something here so that the link works... a zero length line at the entry point
                    segi.CurrentSegment = null;
                    segi.SegmentType = SegmentType.Entrance;
                    result.Add(segi);                    
                }

                // Reverse direction walks the loop backwards from the start point: the part of the
                // start segment before the start position, earlier segments down to 0, the
                // segments after the start segment from the last backwards, and finally the rest
                // of the start segment. Each piece is swapped and numbered Count - i - 1. Example:
                // four segments and a start at 3 on segment 2 of length 10 give pieces numbered 1,
                // 2, 3, 0 and 1 again, the first with 7 = 10 - 3 as its second argument.
                if (breakStart)
                {
                    DSegment2D seg1 = closedToolPath[closedToolPath.StartSegmentNumber];
                    double pos = closedToolPath.StartPositionOnSegment;
                    double len = CydeDor.Methods.Length2D(seg1);
                    if (pos > 0)
                    {
                        DSegment2D segA = CydeDor.Methods.GetUntil2D(seg1, pos);
                        segA.Swap();
                        result.Add(new SegmentInfo(linearToolPath.Count - closedToolPath.StartSegmentNumber - 1, CydeDor.Methods.Length2D(seg1) - pos, segA));
                    }

                    for (int i = closedToolPath.StartSegmentNumber - 1; i >= 0; --i)
                    {
                        DSegment2D seg = DSegment2D.Duplicate(linearToolPath[i]);
                        seg.Swap();
                        result.Add(new SegmentInfo(linearToolPath.Count - i - 1, 0, seg));
                    }

                    for (int i = closedToolPath.Count - 1; i > closedToolPath.StartSegmentNumber; --i)
                    {
                        DSegment2D seg = DSegment2D.Duplicate(linearToolPath[i]);
                        seg.Swap();
                        result.Add(new SegmentInfo(linearToolPath.Count - i - 1, 0, seg));
                    }

                    if (pos < len)
                    {
                        DSegment2D segA = CydeDor.Methods.GetRemainderAfter2D(seg1, pos);
                        segA.Swap();
                        result.Add(new SegmentInfo(linearToolPath.Count - closedToolPath.StartSegmentNumber - 1, 0, segA));
                    }
                }
                else
                {
                    // Forward direction: the rest of the start segment from the start position,
                    // the following segments, the segments before it from 0 onward, and finally
                    // the start segment up to the start position; pieces keep their own segment
                    // numbers.
                    DSegment2D seg1 = closedToolPath[closedToolPath.StartSegmentNumber];
                    double pos = closedToolPath.StartPositionOnSegment;
                    double len = CydeDor.Methods.Length2D(seg1);
                    if (len > pos)
                    {
                        result.Add(new SegmentInfo(closedToolPath.StartSegmentNumber, pos, CydeDor.Methods.GetRemainderAfter2D(seg1, pos)));
                    }

                    for (int i = closedToolPath.StartSegmentNumber + 1; i < linearToolPath.Count; ++i)
                    {
                        result.Add(new SegmentInfo(i, 0, linearToolPath[i]));
                    }

                    for (int i = 0; i < closedToolPath.StartSegmentNumber; ++i)
                    {
                        result.Add(new SegmentInfo(i, 0, linearToolPath[i]));
                    }

                    if (pos > 0)
                    {
                        result.Add(new SegmentInfo(closedToolPath.StartSegmentNumber, 0, CydeDor.Methods.GetUntil2D(seg1, pos)));
                    }
                }

                // Overburn cuts on past the start point. For a multi-pass continuous spiral one
                // pass depth is added: overburn 2, depth 9 and three passes give 2 + 3 = 5.
                double overburn = 0;

                {
                    object temp = ToolParameter.GetPropertyValue(linearToolPath.Strategy.MainTool, ToolParameter.Overburn.Name, typeof(double));
                    if (temp != null)
                        overburn = (double)temp;
                }

                int numPasses = 1;

                {
                    object temp = ToolParameter.GetPropertyValue(linearToolPath.Strategy.MainTool, ToolParameter.NumberOfPasses.Name, typeof(int));
                    // Pass counts below 1 are raised to 1 here.
                    if (temp != null)
                        numPasses = Math.Max(1, (int)temp);
                }

                double depth = 0;

                {
                    object temp = ToolParameter.GetPropertyValue(linearToolPath.Strategy.MainTool, ToolParameter.Depth.Name, typeof(double));
                    if (temp != null)
                        depth = (double)temp;
                }

                bool spiral = false;

                {
                    object temp = ToolParameter.GetPropertyValue(linearToolPath.Strategy.MainTool, ToolParameter.ContinuousSpiral.Name, typeof(bool));
                    if (temp != null)
                        spiral = (bool)temp;
                }

                if (spiral && numPasses > 1)
                    overburn = overburn + depth / numPasses;

                // A positive overburn duplicates main segments from the first one after the
                // lead-in onward until the length is used up, ending with a partial piece.
                // Example: segments of length 4 and overburn 5 add a full copy of the first and
                // the first 1 unit of the second.
                if (overburn > 0)
                {
                    double toBurn = overburn;

                    int ii = 0;

                    while (result[ii].SegmentType == SegmentType.Entrance)
                        ii++;

                    double len = CydeDor.Methods.Length2D(result[ii].CurrentSegment);
                    while (toBurn >= len)
                    {
                        SegmentInfo info = new SegmentInfo(result[ii].ha(), result[ii].hc(), DSegment2D.Duplicate(result[ii].CurrentSegment));
                        info.SegmentType = SegmentType.Overburn;
                        result.Add(info);
                        ii++;
                        toBurn -= len;
                        if (toBurn > 0 && ii >= result.Count)
                            throw new InvalidOperationException("you cannot overburn 360 degrees!");

                        len = CydeDor.Methods.Length2D(result[ii].CurrentSegment);
                    }

                    if (toBurn > 0)
                    {
                        SegmentInfo info2 = new SegmentInfo(result[ii].ha(), result[ii].hc(), CydeDor.Methods.GetUntil2D(result[ii].CurrentSegment, toBurn));
                        info2.SegmentType = SegmentType.Overburn;
                        result.Add(info2);
                    }
                }
                else if (overburn < 0)
                {
                    // A negative overburn leaves a segment-less Overburn entry built from that
                    // negative value; ToolPathColumnsAsOutput later trims the end of the last
                    // column by its magnitude.
                    result.Add(new SegmentInfo(closedToolPath.StartSegmentNumber, overburn, null));
                    result[result.Count - 1].SegmentType = SegmentType.Overburn;
                }

                IList<DSegment2D> leadout = closedToolPath.LeadoutSegments;
                if (leadout != null && leadout.Count > 0)
                {
                    foreach (DSegment2D seg in leadout)
                    {
                        SegmentInfo segi = new SegmentInfo();
                        segi.CurrentSegment = seg;
                        segi.SegmentType = SegmentType.Exit;
                        result.Add(segi);
                    }
                }

                // The placeholder entrance gets a zero-length line at the next entry's start
                // point; if nothing else was added, the list is emptied.
                if (result[0].CurrentSegment == null)
                {
                    if (result.Count > 1)
                        result[0].CurrentSegment = new DLine2D(result[1].CurrentSegment.P1, result[1].CurrentSegment.P1);
                    else
                        result.Clear();
                }
            }
            else
            {
                // Open paths get no lead-in, overburn or lead-out; entries are numbered in path
                // order.
                int i = 0;
                foreach (DSegment2D seg in (List<DSegment2D>)linearToolPath)
                {
                    result.Add(new SegmentInfo(i++, 0, seg));
                }
            }

            foreach (SegmentInfo segi in result)
            {
                DArc2D arc = segi.CurrentSegment as DArc2D;
                if (arc != null)
                {
                    double chord = DPoint2D.Distance(arc.P1, arc.P2);
                    if (chord < SettingsData.Globals.OutputArcThreshold && chord * Math.Abs(arc.Bulge) < SettingsData.Globals.OutputArcThreshold)
                        segi.CurrentSegment = new DLine2D(arc.P1, arc.P2);
                }
            }

            return result;
        }

        /// <summary>
        /// Copies a segment list once per pass, each copy flattened to its pass depth, and adds
        /// lead-in and exit entries as the settings require. One pass with zero depth returns the
        /// input list itself as the only column. For closed paths with several passes and a
        /// continuous spiral, only the first pass gets the lead-in, only the last gets exit and
        /// overburn entries, and each later pass starts with a ramp from the previous pass depth.
        /// Without a spiral each closed pass gets both; open paths get plain copies.
        /// </summary>
        internal static List<SegmentInfo>[] ColumnsOfToolpathSegments(List<SegmentInfo> info, ToolpathingStrategy toolpathingStrategy, bool closed, bool isCleanup)
        {
            int numPasses = 1;
            double depth = 0;
            bool rampLeadin = false;
            bool spiral = false;

            {
                object temp = ToolParameter.GetPropertyValue(toolpathingStrategy.MainTool, ToolParameter.NumberOfPasses.Name, typeof(int));
                if (temp != null)
                    numPasses = (int)temp;
            }

            {
                object temp = ToolParameter.GetPropertyValue(toolpathingStrategy.MainTool, ToolParameter.Depth.Name, typeof(double));
                if (temp != null)
                    depth = (double)temp;
            }


            // Cleanup-pass thickness is taken off the depth only for the main passes, not for the
            // cleanup path itself.
            if (toolpathingStrategy.CleanupPassParameters != null && toolpathingStrategy.CleanupPassParameters.HasCleanupPass && !isCleanup)
            {
                if (toolpathingStrategy.CleanupPassParameters.CleanupPassThickness < depth)
                    depth = depth - toolpathingStrategy.CleanupPassParameters.CleanupPassThickness;
            }

            {
                object temp = ToolParameter.GetPropertyValue(toolpathingStrategy.MainTool, ToolParameter.RampLeadin.Name, typeof(bool));
                if (temp != null)
                    rampLeadin = (bool)temp;
            }

            {
                object temp = ToolParameter.GetPropertyValue(toolpathingStrategy.MainTool, ToolParameter.ContinuousSpiral.Name, typeof(bool));
                if (temp != null)
                    spiral = (bool)temp;
            }

            if (numPasses == 1)
            {
                if (depth == 0) // skip
                    return new List<SegmentInfo>[] { info };

                List<SegmentInfo>[] result = new List<SegmentInfo>[1];
                double step = -depth;
                result[0] = DuplicateColumnsForPasses(info, step);
                ApplyRampLeadin(result[0], info, step, rampLeadin);
                ApplyEntanceExitSegments(result[0], info, step);
                return result;
            }
            else
            {
                List<SegmentInfo>[] result = new List<SegmentInfo>[numPasses];
                for (int i = 0; i < numPasses; ++i)
                {
                    double step = -(double)(i + 1) / numPasses * depth;
                    result[i] = DuplicateColumnsForPasses(info, step);
                    if (closed)
                    {
                        if (spiral)
                        {
                            if (i == result.Length - 1)
                                ApplyEntanceExitSegments(result[i], info, step);

                            if (i == 0)
                                ApplyRampLeadin(result[i], info, step, rampLeadin);
                            else
                            {
                                // Example: depth 9 in three passes; pass 1 ramps from -3 to -6
                                // over the first 3 units of its path.
                                double prevStep = -(double)(i) / numPasses * depth;
                                double len1 = Math.Abs(step - prevStep);
                                int firstHalfway = 0;
                                OperateOnLinearPart(result[i], len1, prevStep, step, ref firstHalfway);
                            }
                        }
                        else
                        {
                            ApplyRampLeadin(result[i], info, step, rampLeadin);
                            ApplyEntanceExitSegments(result[i], info, step);
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Keeps only MainTrajectory entries and gives each a new SegmentInfo whose segment
        /// InsertToEndColumn then replaces with a flat 3D version at step; the input entries keep
        /// their own segments.
        /// </summary>
        private static List<SegmentInfo> DuplicateColumnsForPasses(List<SegmentInfo> info, double step)
        {
            List<SegmentInfo> result = new List<SegmentInfo>();
            {
                foreach (SegmentInfo pp in info)
                {
                    if (pp.SegmentType != SegmentType.MainTrajectory)
                        continue;

                    SegmentInfo pp2 = new SegmentInfo(pp.ha(), pp.hc(), pp.CurrentSegment);
                    result.Add(pp2);

                    int last = result.Count - 1;
                    InsertToEndColumn(result, ref last, step, step, false);
                }
            }

            return result;
        }

        /// <summary>
        /// Puts copies of the Entrance entries at the front of the column. With rampLeadin the
        /// lead-in descends from 0 to maxDepth in proportion to each entrance segment's length, and
        /// the last one ends exactly on maxDepth. Example: entrances of length 2 and 6 with
        /// maxDepth -4 go from 0 to -1 and from -1 to -4. Without ramping each entrance is flat at
        /// maxDepth.
        /// </summary>
        private static void ApplyRampLeadin(List<SegmentInfo> result, List<SegmentInfo> info, double maxDepth, bool rampLeadin)
        {
            if (rampLeadin)
            {
                double l = 0;
                List<SegmentInfo> lis = new List<SegmentInfo>();
                foreach (SegmentInfo si in info)
                {
                    if (si.SegmentType != SegmentType.Entrance)
                        continue;
                    double l2 = l + CydeDor.Methods.Length2D(si.CurrentSegment);
                    lis.Add(si);
                    l = l2;
                }

                if (lis.Count == 0)
                    return;

                // A single entrance segment takes the whole descent by itself.
                if (lis.Count == 1)
                {
                    SegmentInfo re = new SegmentInfo();
                    re.hd(lis[0].hc());
                    re.hb(lis[0].ha());
                    re.SegmentType = SegmentType.Entrance;
                    re.CurrentSegment = lis[0].CurrentSegment;

                    result.Insert(0, re);
                    int rr = 0;
                    InsertToEndColumn(result, ref rr, 0, maxDepth, false);
                    return;
                }

                // The last entrance is held back and given maxDepth as its end height directly, so
                // the ramp finishes exactly there.
                SegmentInfo mid = lis[lis.Count - 1];
                lis.RemoveAt(lis.Count - 1);

                int currentInd2 = 0;
                double prev = 0;

                foreach (SegmentInfo si in lis)
                {
                    SegmentInfo v = new SegmentInfo();
                    v.hd(si.hc());
                    v.hb(si.ha());
                    v.SegmentType = SegmentType.Entrance;
                    v.CurrentSegment = si.CurrentSegment;

                    result.Insert(currentInd2, v);

                    double next = prev + CydeDor.Methods.Length2D(v.CurrentSegment) / l * maxDepth;
                    InsertToEndColumn(result, ref currentInd2, prev, next, false);
                    prev = next;
                    ++currentInd2;
                }

                SegmentInfo wp = new SegmentInfo();
                wp.hd(mid.hc());
                wp.hb(mid.ha());
                wp.SegmentType = SegmentType.Entrance;
                wp.CurrentSegment = mid.CurrentSegment;
                result.Insert(currentInd2, wp);
                InsertToEndColumn(result, ref currentInd2, prev, maxDepth, false);
            }
            else
            {
                // The loop has no bounds check, so info must hold an entry after its Entrance
                // entries.
                int currentInd1 = 0;
                int currentInd2 = 0;
                {
                    while (info[currentInd1].SegmentType == SegmentType.Entrance)
                    {
                        SegmentInfo i = new SegmentInfo();
                        i.hd(info[currentInd1].hc());
                        i.hb(info[currentInd1].ha());
                        i.SegmentType = SegmentType.Entrance;
                        i.CurrentSegment = info[currentInd1].CurrentSegment;

                        result.Insert(currentInd2, i);

                        InsertToEndColumn(result, ref currentInd2, maxDepth, maxDepth, false);
                        ++currentInd1;
                        ++currentInd2;
                    }
                }
            }
        }

        /// <summary>
        /// Appends copies of the Exit and Overburn entries, flattened to maxDepth, but only when
        /// info starts with an Entrance, which is the case for closed paths. A segment-less
        /// negative overburn entry is copied without a segment.
        /// </summary>
        private static void ApplyEntanceExitSegments(List<SegmentInfo> result, List<SegmentInfo> info, double maxDepth)
        {
            foreach (SegmentInfo si in info)
            {
                switch (si.SegmentType)
                {
                    case SegmentType.Exit:
                    case SegmentType.Overburn:
                        if (info[0].SegmentType == SegmentType.Entrance)
                        {
                            SegmentInfo si3 = new SegmentInfo();
                            si3.hd(si.hc());
                            si3.hb(si.ha());
                            si3.SegmentType = si.SegmentType;
                            si3.CurrentSegment = si.CurrentSegment;

                            result.Add(si3);

                            int last = result.Count - 1;

                            if (si.CurrentSegment != null)
                            {
                                InsertToEndColumn(result, ref last, maxDepth, maxDepth, false);
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// The new list holds the same SegmentInfo objects as input, and bridges are applied in
        /// list order, each splitting and changing entries in place. A null travellingHeight falls
        /// back to the global default inside ApplyBridge, and c is the starting overlap added to
        /// each bridge.
        /// </summary>
        internal static List<SegmentInfo> CutSegmentInfoColumn(List<SegmentInfo> input, List<DSegment2D> bottomShape, List<Bridge> bridges, double? travellingHeight, double nextLayer, double materialThickness, double c)
        {
            List<SegmentInfo> result = new List<SegmentInfo>();

            foreach (SegmentInfo si in input)
            {
                result.Add(si);
            }

            foreach (Bridge bridge in bridges)
            {
                ApplyBridge(bridge, result, bottomShape, nextLayer, travellingHeight, materialThickness, c);
            }

            return result;
        }

        /// <summary>
        /// Raises the column over one bridge at pass depth nextLayer. A 2D bridge lifts the cut to
        /// the travelling height over the bridge length plus overlap. Otherwise the bridge top is
        /// height - materialThickness and the cut ramps up at the bridge slope, runs flat and ramps
        /// down, the span starting half the overlap before the bridge. A 3D bridge whose top is not
        /// above the current pass changes nothing.
        /// </summary>
        private static void ApplyBridge(Bridge bridge, List<SegmentInfo> column, List<DSegment2D> bottomShape, double nextLayer, double? trav, double materialThickness, double c)
        {
            double travellingHeight = trav == null ? SettingsData.Globals.DefaultTravellingHeight : (double)trav;

            double height = bridge.Height;

            double bridgingTo = travellingHeight;
            double overlap = c;

            if (!bridge.Is2D)
            {
                bridgingTo = height - materialThickness;

                if (bridgingTo <= nextLayer)
                    return;

                // Below the material bottom the overlap grows by the extra ramp length on both
                // sides. Example: thickness 5, pass at -7, slope 2 and c = 1 give 1 + 2 * 2 / 2 =
                // 3.
                if (nextLayer < -materialThickness)
                {
                    overlap = overlap + 2 * (-materialThickness - nextLayer) / bridge.Slope;
                }
            }
            double length = bridge.Length + overlap;

            int stSegment = bridge.Segment;
            double stPosition = bridge.StartPosition;
            if (stPosition >= overlap / 2)
            {
                stPosition -= overlap / 2;
            }
            else
            {
                // A start less than half the overlap into its segment moves back over earlier
                // segments, wrapping from segment 0 to the last. Example: start 0.5 with overlap 3
                // goes 1 unit back into the previous segment.
                double toGo = overlap / 2 - stPosition;
                while (toGo > 0)
                {
                    if (stSegment == 0)
                        stSegment = bottomShape.Count - 1;
                    else
                        --stSegment;

                    double len = CydeDor.Methods.Length2D(bottomShape[stSegment]);
                    if (len >= toGo)
                    {
                        stPosition = len - toGo;
                        break;
                    }

                    toGo -= len;
                }
            }

            double slopeLength = 0;
            double flatLength = 0;

            // fd is the ramp length needed to climb to the bridge top. Example: pass -6, top -2
            // and slope 2 give 2, so a span of 10 rises over 2, runs flat for 6 and falls over 2.
            // If two ramps don't fit, as with a span of 3, each ramp takes half and the top is
            // lowered to 1.5 * 2 - 6 = -3.
            if (!bridge.Is2D)
            {
                double fd = (bridgingTo - nextLayer) / bridge.Slope;
                if (fd * 2 > length)
                {
                    slopeLength = flatLength = length / 2;
                    bridgingTo = slopeLength * bridge.Slope + nextLayer;
                    if (bridgingTo <= nextLayer)
                        return;
                }
                else
                {
                    slopeLength = fd;
                    flatLength = length - fd;
                }
            }

            // Entrance entries are skipped, so the bridge is placed only on entries after the
            // lead-in.
            int posIndex = 0;
            while (column[posIndex].SegmentType == SegmentType.Entrance)
            {
                posIndex++;
            }

            int goodPosIndex = posIndex;

            // Looks for the entry whose ha() equals stSegment and whose range from hc() to hc()
            // plus its length contains stPosition.
            while (posIndex < column.Count && (column[posIndex].ha() != stSegment || !(stPosition >= column[posIndex].hc() && column[posIndex].hc() + CydeDor.Methods.Length2D(column[posIndex].CurrentSegment) >= stPosition)))
                ++posIndex;

            double liPosition;
            double liLen;

            if (posIndex < column.Count)
            {
                liPosition = stPosition - column[posIndex].hc();
                liLen = CydeDor.Methods.Length2D(column[posIndex].CurrentSegment);
            }
            else
            {
                // When no entry contains the start, the entry with the nearest end or start on the
                // previous, same or next segment is used instead, and failing that the first entry
                // after the lead-in from its beginning.
                int o = -1;
                double endOfO = 0;
                double distance = double.PositiveInfinity;
                int prevSegNum = stSegment - 1;
                if (prevSegNum < 0)
                    prevSegNum = bottomShape.Count - 1;

                int nextSegNum = stSegment + 1;
                if (nextSegNum == bottomShape.Count)
                    nextSegNum = 0;

                posIndex = goodPosIndex;
                while (posIndex < column.Count)
                {
                    if (column[posIndex].ha() == prevSegNum)
                    {
                        double bS = CydeDor.Methods.Length2D(bottomShape[prevSegNum]);
                        double cL = CydeDor.Methods.Length2D(column[posIndex].CurrentSegment);
                        double candDist = bS - (cL + column[posIndex].hc()) + stPosition;
                        candDist = Math.Abs(candDist);
                        if (candDist < distance)
                        {
                            endOfO = cL + column[posIndex].hc();
                            o = posIndex;
                            distance = candDist;
                        }
                    }
                    else if (column[posIndex].ha() == stSegment)
                    {
                        if (column[posIndex].hc() > stPosition)
                        {
                            double candDist = column[posIndex].hc() - stPosition;
                            if (candDist < distance)
                            {
                                endOfO = column[posIndex].hc();
                                o = posIndex;
                                distance = candDist;
                            }
                        }
                        else
                        {
                            double cL = CydeDor.Methods.Length2D(column[posIndex].CurrentSegment);
                            double candDist = stPosition - (cL + column[posIndex].hc());
                            candDist = Math.Abs(candDist);
                            if (candDist < distance)
                            {
                                endOfO = cL + column[posIndex].hc();
                                o = posIndex;
                                distance = candDist;
                            }
                        }
                    }
                    else if (column[posIndex].ha() == nextSegNum)
                    {
                        double bS = CydeDor.Methods.Length2D(bottomShape[stSegment]);
                        double candDist = bS - stPosition + column[posIndex].hc();
                        if (candDist < distance)
                        {
                            endOfO = column[posIndex].hc();
                            o = posIndex;
                            distance = candDist;
                        }
                    }

                    ++posIndex;
                }

                if (o >= 0)
                {
                    posIndex = o;
                    liPosition = endOfO - column[posIndex].hc();
                    liLen = CydeDor.Methods.Length2D(column[o].CurrentSegment);
                }
                else
                {
                    posIndex = goodPosIndex;
                    liPosition = 0;
                    liLen = CydeDor.Methods.Length2D(column[goodPosIndex].CurrentSegment);
                }
            }

            // Splitting only inside the entry makes the height change begin exactly at the bridge
            // start; a start at either end needs no split.
            if (liLen > liPosition && liPosition > 0)
            {
                SplitSegmentAt(column, posIndex, liPosition);
                ++posIndex;
            }

            // 2D bridges use a single span that ApplyHeightChangeOnSegmentInfoColumn brackets with
            // vertical moves; 3D bridges use three spans chained through the returned index: rise,
            // flat top, fall. The flat call is skipped when the flat part adds nothing beyond the
            // rise, as in the triangular case.
            if (bridge.Is2D)
            {
                ApplyHeightChangeOnSegmentInfoColumn(column, length, nextLayer, bridgingTo, bridgingTo, posIndex, true);
            }
            else
            {
                posIndex = ApplyHeightChangeOnSegmentInfoColumn(column, slopeLength, nextLayer, nextLayer, bridgingTo, posIndex, false);
                if (flatLength > slopeLength)
                    posIndex = ApplyHeightChangeOnSegmentInfoColumn(column, flatLength - slopeLength, nextLayer, bridgingTo, bridgingTo, posIndex, false);
                posIndex = ApplyHeightChangeOnSegmentInfoColumn(column, length - flatLength, nextLayer, bridgingTo, nextLayer, posIndex, false);
            }
        }

        /// <summary>
        /// Changes heights along length units of the column from index startPoint, going linearly
        /// from atStart to std, and returns the index just past the changed span so calls can be
        /// chained. Main entries are handled up to the first Exit or Overburn entry, then overburn
        /// and exit entries, and if length is left over the span wraps to the top of the column.
        /// With ignoreEntance, vertical moves are inserted before the span, up to atStart, and
        /// after it, back to beforeStart.
        /// </summary>
        internal static int ApplyHeightChangeOnSegmentInfoColumn(List<SegmentInfo> info, double length, double beforeStart, double atStart, double std, int startPoint, bool ignoreEntance)
        {
            // len keeps the requested length, which the overburn case below compares against after
            // length has been partly used.
            double len = length;
            if (ignoreEntance)
            {
                InsertOverburnSegmentWithNewHeight(startPoint - 1, info, atStart);
                startPoint++;
            }

            OperateOnTrailingInfo(info, ref atStart, std, ref startPoint, ref length, ignoreEntance);

            if (length > 0)
            {
                if (startPoint < info.Count)
                {
                    double remaining = length;
                    if (info[startPoint].SegmentType == SegmentType.Overburn)
                    {
                        // For the segment-less entry with a negative hc(), the remaining length
                        // plus the cut-back is compared with the original request to decide
                        // whether the span runs into the trimmed end.
                        if (info[startPoint].hc() < 0)
                        {
                            if (remaining - info[startPoint].hc() > len)
                            {
                                if (ignoreEntance)
                                {
                                    remaining = 0;
                                }
                                else
                                {
                                    // Finds the height a distance back from the trimmed end by
                                    // walking back over earlier entries and interpolating; a
                                    // segment of length 4 from -6 to -2 with 1 unit to go back
                                    // gives 3/4 * 4 - 6 = -3.
                                    double back = -info[startPoint].hc();
                                    remaining -= back;
                                    int index = startPoint - 1;
                                    double segLen = CydeDor.Methods.Length2D(info[index].CurrentSegment);
                                    while (segLen < back)
                                    {
                                        back -= segLen;
                                        index--;
                                        segLen = CydeDor.Methods.Length2D(info[index].CurrentSegment);
                                    }

                                    double height;
                                    if (segLen > back)
                                    {
                                        double z1 = info[index].CurrentSegment.Z1;
                                        double z2 = info[index].CurrentSegment.Z2;
                                        height = (segLen - back) / segLen * (z2 - z1) + z1;
                                    }
                                    else
                                    {
                                        height = info[index].CurrentSegment.Z1;
                                    }

                                    OperateOnSpecificInfo(SegmentType.Exit, info, ref height, std, ref startPoint, ref remaining, ignoreEntance);
                                    remaining = 0;
                                }
                            }
                            else
                            {
                                remaining -= info[startPoint].hc();
                            }
                        }
                        else
                        {
                            OperateOnSpecificInfo(SegmentType.Overburn, info, ref atStart, std, ref startPoint, ref remaining, ignoreEntance);
                        }
                    }

                    if (startPoint < info.Count && remaining > 0)
                        OperateOnSpecificInfo(SegmentType.Exit, info, ref atStart, std, ref startPoint, ref length, ignoreEntance);
                }

                // The span wraps: processing restarts at the top of the column, where Entrance
                // entries are either raised to atStart or passed over with a vertical move after
                // them.
                startPoint = 0;
                if (info[0].SegmentType == SegmentType.Entrance)
                {
                    if (ignoreEntance)
                    {
                        while (info[startPoint].SegmentType == SegmentType.Entrance)
                            startPoint++;

                        InsertOverburnSegmentWithNewHeight(startPoint - 1, info, atStart);
                        startPoint++;
                    }
                    else
                    {
                        while (info[startPoint].SegmentType == SegmentType.Entrance)
                        {
                            MoveToNextHigh(info, ref startPoint, atStart, atStart, false);
                            startPoint++;
                        }
                    }
                }

                OperateOnTrailingInfo(info, ref atStart, std, ref startPoint, ref length, ignoreEntance);
            }

            if (ignoreEntance)
            {
                InsertOverburnSegmentWithNewHeight(startPoint - 1, info, beforeStart);
                startPoint++;
            }

            return startPoint;
        }

        /// <summary>
        /// Ramps a column linearly from atStart to std over len units, splitting the entry where
        /// the ramp ends. Each step interpolates against the remaining length, so the last piece
        /// lands exactly on std. Example: len 3 from -3 to -6 over segments of 2 and 5: the first
        /// goes from -3 to -5, the second is split after 1 unit and goes from -5 to -6.
        /// </summary>
        private static void OperateOnLinearPart(List<SegmentInfo> info, double len, double atStart, double std, ref int startPoint)
        {
            while (len > 0 && startPoint < info.Count)
            {
                double segLen = CydeDor.Methods.Length2D(info[startPoint].CurrentSegment);
                double curRemHeight = atStart;
                if (segLen > len)
                {
                    SplitSegmentAt(info, startPoint, len);
                    segLen = len;
                }

                if (atStart != std)
                    atStart = (std - atStart) / len * segLen + atStart;

                InsertToEndColumn(info, ref startPoint, curRemHeight, atStart, false);

                len -= segLen;
                ++startPoint;
            }
        }

        /// <summary>
        /// Steps through entries until the length runs out, the column ends, or an Exit or Overburn
        /// entry is reached.
        /// </summary>
        private static void OperateOnTrailingInfo(List<SegmentInfo> info, ref double atStart, double std, ref int startPoint, ref double len, bool ignoreEntance)
        {
            while (len > 0 && startPoint < info.Count && (info[startPoint].SegmentType != SegmentType.Exit && info[startPoint].SegmentType != SegmentType.Overburn))
            {
                OperateOnOneSegment(info, ref atStart, std, ref startPoint, ref len, ignoreEntance);
                ++startPoint;
            }
        }

        /// <summary>
        /// Same loop, but only while entries are of the given type.
        /// </summary>
        private static void OperateOnSpecificInfo(SegmentType atype, List<SegmentInfo> info, ref double atStart, double std, ref int startPoint, ref double len, bool ignoreEntance)
        {
            while (len > 0 && startPoint < info.Count && info[startPoint].SegmentType == atype)
            {
                OperateOnOneSegment(info, ref atStart, std, ref startPoint, ref len, ignoreEntance);
                ++startPoint;
            }
        }

        /// <summary>
        /// Like one step of OperateOnLinearPart, except that MoveToNextHigh never lowers existing
        /// heights and retags main entries as cleanup.
        /// </summary>
        private static void OperateOnOneSegment(List<SegmentInfo> info, ref double atStart, double std, ref int startPoint, ref double len, bool ignoreEntance)
        {
            double segLen = CydeDor.Methods.Length2D(info[startPoint].CurrentSegment);
            double curRemHeight = atStart;
            if (segLen > len)
            {
                SplitSegmentAt(info, startPoint, len);
                segLen = len;
            }

            if (atStart != std)
                atStart = (std - atStart) / len * segLen + atStart;

            MoveToNextHigh(info, ref startPoint, curRemHeight, atStart, ignoreEntance);

            len -= segLen;
        }

        /// <summary>
        /// Removes one segment and, when its end meets the following segment's start within
        /// PrecisionTolerance, moves that start back to the removed segment's start so the path
        /// stays connected; the segment after the last is the first. Lists with fewer than two
        /// segments are returned untouched. The list is changed in place and also returned.
        /// Example: deleting (0,0)-(1,0) before (1,0)-(2,0) leaves (0,0)-(2,0).
        /// </summary>
        public static IList<DSegment2D> DeleteSegmentAndJoinUp(IList<DSegment2D> segments, int segmentIndex)
        {
            if (segments == null)
                throw new NullReferenceException("segments");

            if (segmentIndex < 0 || segmentIndex >= segments.Count)
                throw new IndexOutOfRangeException("segmentIndex");

            if (segments.Count < 2)
                return segments;

            DSegment2D prev = segments[segmentIndex];
            DSegment2D next = segments[(segmentIndex + 1) % segments.Count];

            segments.RemoveAt(segmentIndex);

            if (Math.Abs(DPoint2D.Distance(prev.P2, next.P1)) < PrecisionTolerance)
            {
                next.P1 = prev.P1;
            }

            return segments;
        }

        /// <summary>
        /// Replaces the entry at currentIndex with the two halves from BreakSegmentAt, so later
        /// indices shift up by one.
        /// </summary>
        public static void SplitSegmentAt(List<SegmentInfo> segmentList, int currentIndex, double position)
        {
            segmentList[currentIndex].BreakSegmentAt(position, out var segmentInfo, out var info2);
            segmentList.RemoveAt(currentIndex);
            segmentList.Insert(currentIndex, segmentInfo);
            segmentList.Insert(currentIndex + 1, info2);
        }

        /// <summary>
        /// A temporary SegmentInfo with 0 and 0 for its other constructor arguments lets
        /// BreakSegmentAt work on a bare segment.
        /// </summary>
        public static KeyValuePair<DSegment2D, DSegment2D> SplitSegmentAt(DSegment2D segment, double position)
        {
            new SegmentInfo(0, 0, segment)
                .BreakSegmentAt(position, out var segmentInfo, out var info2);
            return new KeyValuePair<DSegment2D, DSegment2D>(segmentInfo.CurrentSegment, info2.CurrentSegment);
        }

        /// <summary>
        /// Builds an arc between the same end points with a third constructor argument of 0 and
        /// copies the heights, as the other ConvertSeg methods do.
        /// </summary>
        public static DArc2D ConvertSegToArc2D(DSegment2D seg)
        {
            return new DArc2D(seg.P1, seg.P2, 0)
            {
                Z1 = seg.Z1,
                Z2 = seg.Z2
            };
        }

        public static DLine2D ConvertSegToLine2D(DSegment2D seg)
        {
            return new DLine2D(seg.P1, seg.P2)
            {
                Z1 = seg.Z1,
                Z2 = seg.Z2
            };
        }

        /// <summary>
        /// Passes 0.001 and the segment's end Z as extra constructor arguments before copying Z1
        /// and Z2.
        /// </summary>
        public static DArc3D ConvertSegToArc3D(DSegment2D seg)
        {
            return new DArc3D(seg.P1, seg.P2, 0.001, seg.P23D.Z)
            {
                Z1 = seg.Z1,
                Z2 = seg.Z2
            };
        }

        public static DLine3D ConvertSegToLine3D(DSegment2D seg)
        {
            return new DLine3D(seg.P13D, seg.P23D)
            {
                Z1 = seg.Z1,
                Z2 = seg.Z2
            };
        }

        /// <summary>
        /// Settable at run time; InsertToEndColumn reads it for each arc whose height changes.
        /// </summary>
        public static double SpiralAccuracy
        {
            get => spiralAccuracy;
            set => spiralAccuracy = value;
        }

        /// <summary>
        /// Raises a segment to the requested heights without lowering it: each end takes the higher
        /// of its current Z and the request, so an end at -6 asked for -2 goes to -2 while one at
        /// -1 stays. A MainTrajectory entry is retagged CleanupTrajectory.
        /// </summary>
        private static void MoveToNextHigh(List<SegmentInfo> column, ref int currentIndex, double start, double cut, bool ignore)
        {
            if (column[currentIndex].SegmentType == SegmentType.MainTrajectory)
                column[currentIndex].SegmentType = SegmentType.CleanupTrajectory;

            DSegment2D seg = column[currentIndex].CurrentSegment;

            double z1 = Math.Max(seg.Z1, start);
            double z2 = Math.Max(seg.Z2, cut);

            InsertToEndColumn(column, ref currentIndex, z1, z2, ignore);
        }

        /// <summary>
        /// Rewrites the entry at currentIndex in 3D from height start to height cut. A line becomes
        /// one DLine3D, and an arc at constant height becomes a DArc3D. A sloped arc is broken into
        /// lines by ToLines at SpiralAccuracy, heights falling or rising linearly with length, and
        /// the extra pieces are inserted after it; currentIndex ends on the last piece, so callers
        /// continue past them. Example: an arc split into three lines of 2 from 0 to -3 gets
        /// heights 0, -1, -2 and -3.
        /// </summary>
        internal static void InsertToEndColumn(List<SegmentInfo> column, ref int currentIndex, double start, double cut, bool ignore)
        {
            CydeDor.DArc2D asArc = null;
            DSegment2D seg = column[currentIndex].CurrentSegment;
            asArc = seg as DArc2D;

            int oldi = currentIndex;

            if (asArc != null)
            {
                if (start == cut)
                    column[currentIndex].CurrentSegment = new DArc3D(asArc, start);
                else
                {
                    IList<DLine2D> newparts = CydeDor.Methods.ToLines(asArc, SpiralAccuracy, Math.PI / 2);
                    if (newparts.Count == 1)
                        column[currentIndex].CurrentSegment = new DLine3D(newparts[0].P1.X, newparts[0].P1.Y, start, newparts[0].P2.X, newparts[0].P2.Y, cut);
                    else
                    {
                        double totalAngle = cut - start;
                        double height = totalAngle / CydeDor.Methods.Length2D(asArc);
                        double prevZ = start;
                        for (int j = 0; j < newparts.Count; ++j)
                        {
                            DLine2D part = newparts[j];
                            double l = CydeDor.Methods.Length2D(part);
                            // The last piece is set to cut exactly, so the arc ends at cut
                            // whatever the piece lengths add up to.
                            double nextZ = j == newparts.Count - 1 ? cut : prevZ + height * l;
                            if (j > 0)
                            {
                                SegmentInfo partInfo = new SegmentInfo();
                                partInfo.hd(column[currentIndex].hc() + l);
                                partInfo.hb(column[currentIndex].ha());
                                partInfo.gz(false);
                                partInfo.SegmentType = column[currentIndex].SegmentType;

                                column.Insert(++currentIndex, partInfo);
                            }
                            column[currentIndex].CurrentSegment = new DLine3D(part.P1.X, part.P1.Y, prevZ, part.P2.X, part.P2.Y, nextZ);
                            prevZ = nextZ;
                        }
                    }
                }
            }
            else
                column[currentIndex].CurrentSegment = new DLine3D(seg.P1.X, seg.P1.Y, start, seg.P2.X, seg.P2.Y, cut);

            // With ignore, gx(true) is set on every piece written for this entry, inserted ones
            // included.
            if (ignore)
            {
                for (int j = oldi; j <= currentIndex; ++j)
                    column[j].gx(true);
            }
        }

        /// <summary>
        /// Adds a vertical move at the end of entry currentIndex, from its end height up to
        /// newHeight or the next segment's start height, whichever is higher. If the next entry
        /// already has gy() true, its top is raised to at least newHeight instead of inserting
        /// another move. New moves are tagged CleanupTrajectory after main or cleanup entries,
        /// otherwise with the entry's own type.
        /// </summary>
        private static void InsertOverburnSegmentWithNewHeight(int currentIndex, List<SegmentInfo> column, double newHeight)
        {
            // Index -1 comes from a span starting at the top of the column, where nothing precedes
            // it.
            if (currentIndex == -1)
                return; //nothing else to do

            if (currentIndex < 0)
                throw new ArgumentOutOfRangeException("currentIndex");

            if (currentIndex == column.Count - 1 || !column[currentIndex + 1].gy())
            {
                SegmentInfo info = new SegmentInfo();
                info.hd(column[currentIndex].hc() + CydeDor.Methods.Length2D(column[currentIndex].CurrentSegment));
                info.gz(true); //do not cleanup
                info.hb(column[currentIndex].ha());
                if (column[currentIndex].SegmentType == SegmentType.MainTrajectory || column[currentIndex].SegmentType == SegmentType.CleanupTrajectory)
                    info.SegmentType = SegmentType.CleanupTrajectory;
                else
                    info.SegmentType = column[currentIndex].SegmentType;

                DSegment2D seg = column[currentIndex].CurrentSegment;

                double noww = seg.Z2;
                double nextt = newHeight;
                int next = currentIndex + 1;
                while (next < column.Count)
                {
                    if (column[next].CurrentSegment != null)
                    {
                        nextt = Math.Max(newHeight, column[next].CurrentSegment.Z1);
                        break;
                    }

                    ++next;
                }

                double x2 = seg.P2.X;
                double y2 = seg.P2.Y;

                info.CurrentSegment = new DLine3D(x2, y2, noww, x2, y2, nextt);
                column.Insert(currentIndex + 1, info);
            }
            else
            {
                DSegment2D next = column[currentIndex + 1].CurrentSegment;
                DPoint3D end = next.P23D;
                double z = Math.Max(newHeight, end.Z);
                column[currentIndex + 1].CurrentSegment = new DLine3D(next.P13D, new DPoint3D(end.X, end.Y, z));
            }
        }

        /// <summary>
        /// Starts at the first entry whose ha() equals the bridge's segment, after a leading
        /// Entrance, and subtracts entry lengths from the bridge end measured from that entry's
        /// hc(); true when the column runs out before the bridge end is reached.
        /// </summary>
        private static bool IsSubsumed(Bridge b, List<SegmentInfo> column)
        {
            int index = (column[0].SegmentType == SegmentType.Entrance ? 1 : 0);
            while (column[index].ha() != b.Segment)
                ++index;

            double toGo = b.StartPosition + b.Length - column[index].hc();
            while (toGo > 0 && index < column.Count)
            {
                toGo -= CydeDor.Methods.Length2D(column[index++].CurrentSegment);
            }

            return toGo > 0;
        }

        /// <summary>
        /// Sorts the toolpath's bridges by segment and start, then lets each bridge absorb the
        /// following bridges, taken cyclically, while its end reaches or passes their start. The
        /// merged bridge keeps the earlier start and the longer of its own length and the absorbed
        /// bridge's reach. Absorbed slots are nulled and the rest returned in sorted order; the
        /// toolpath's own list is not reordered because a copied array is sorted.
        /// </summary>
        private static List<Bridge> DeleteDuplicateBridges(LinearToolPath tpath)
        {
            Bridge[] bridges = tpath.Bridges.ToArray();
            if (bridgeComparison == null)
                bridgeComparison = new Comparison<Bridge>(CompareBridges);
            Array.Sort(bridges, bridgeComparison);

            for (int i = 0; i < bridges.Length; ++i)
            {
                if (bridges[i] == null)
                    continue;

                int ni = i + 1;
                if (ni == bridges.Length)
                    ni = 0;

                while (ni != i && (bridges[ni] == null))
                {
                    ++ni;
                    if (ni == bridges.Length)
                        ni = 0;
                }

                // Example: a bridge at (1, 2) of length 5 on segments of length 10 ends at (1, 7),
                // which compares at or after a bridge starting at (1, 6), so that bridge is
                // absorbed.
                while (i != ni && BridgeSupremacy(bridges[i], bridges[ni], tpath))
                {
                    Bridge b = new Bridge();
                    b.Segment = bridges[i].Segment;
                    b.StartPosition = bridges[i].StartPosition;
                    b.Length = Math.Max(bridges[i].Length, bridges[ni].Length + DistanceBetween(b.Segment, b.StartPosition, bridges[ni].Segment, bridges[ni].StartPosition, tpath));

                    bridges[i] = b;
                    bridges[ni] = null;

                    ++ni;
                    if (ni == bridges.Length)
                        ni = 0;

                    while (ni != i && (bridges[ni] == null))
                    {
                        ++ni;
                        if (ni == bridges.Length)
                            ni = 0;
                    }
                }
            }

            List<Bridge> result = new List<Bridge>();
            for (int i = 0; i < bridges.Length; ++i)
            {
                if (bridges[i] != null)
                    result.Add(bridges[i]);
            }
            return result;
        }

        /// <summary>
        /// True when b1 ends at or after b2's start, compared by segment and then position. An end
        /// that wraps past the last segment gets a low segment number and so compares before later
        /// starts.
        /// </summary>
        private static bool BridgeSupremacy(Bridge b1, Bridge b2, LinearToolPath tpath)
        {
            int seg1;
            double pos1;
            EndPoint(tpath, b1, out seg1, out pos1);
            int res = PositionComparer(seg1, pos1, b2.Segment, b2.StartPosition);

            return res >= 0;
        }

        /// <summary>
        /// Orders positions by segment number first and position within the segment second, so (2,
        /// 9) sorts before (3, 0).
        /// </summary>
        public static int PositionComparer(int segment1, double position1, int segment2, double position2)
        {
            int res = segment1.CompareTo(segment2);
            if (res != 0)
                return res;

            return position1.CompareTo(position2);
        }

        public static double DistanceBetween(int segment1, double position1, int segment2, double position2, ToolPath toolPath)
        {
            return CydeDor.Methods.DistanceBetween(segment1, position1, segment2, position2, toolPath);
        }

        /// <summary>
        /// Walks forward from the bridge start by its length, wrapping to segment 0. Because of
        /// '&lt;=', an end exactly at a segment's end is reported as position 0 on the next
        /// segment: segments of length 10 and a bridge at (1, 8) of length 2 give (2, 0).
        /// </summary>
        public static void EndPoint(LinearToolPath toolPath, Bridge bridge, out int segment, out double startPoint)
        {
            int seg = bridge.Segment;
            double sPoint = bridge.StartPosition + bridge.Length;
            double len = CydeDor.Methods.Length2D(toolPath[seg]);
            while (len <= sPoint)
            {
                sPoint -= len;
                seg++;
                if (seg == toolPath.Count)
                    seg = 0;

                len = CydeDor.Methods.Length2D(toolPath[seg]);
            }

            startPoint = sPoint;
            segment = seg;
        }

        /// <summary>
        /// Finds the link, among NextLink values of closed-shape toolpaths, whose path passes
        /// nearest to (x, y) within tolerance, inclusive; ties keep the first found. Complex shapes
        /// are expanded at the front of the list, but holes and open contours of closed shapes are
        /// not searched.
        /// </summary>
        public static LinkData FindLinkData(IEnumerable<Entity> entities, double x, double y, double tolerance)
        {
            DPoint2D point = new DPoint2D(x, y);
            LinkData result = null;
            double distance = double.PositiveInfinity;

            List<Entity> es = new List<Entity>(entities);
            while (es.Count > 0)
            {
                Entity e = es[0];
                es.RemoveAt(0);

                IComplexShape ics = e as IComplexShape;
                if (ics != null)
                {
                    es.InsertRange(0, ics.ComponentShapes);
                    continue;
                }

                ClosedShape cs = e as ClosedShape;
                if (cs == null)
                    continue;

                foreach (ClosedToolPath tp in cs.ToolPaths)
                {
                    if (tp.NextLink != null)
                    {
                        double d = CydeDor.Methods.MinDistance2D(tp.NextLink.LinkPath, point);
                        if (d <= tolerance && (result == null || d < distance))
                        {
                            distance = d;
                            result = tp.NextLink;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Collects the distinct tool changer numbers used in an entity tree: each toolpath's main
        /// tool, its prepiercing tool when prepiercing is on, and each engraving's tool, in the
        /// order found. Children are appended to the end of the list, so the tree is walked breadth
        /// first. The list passed in is consumed and is empty on return.
        /// </summary>
        public static List<int> GetToolNumbersInEntitites(List<Entity> Entities)
        {
            List<int> Keep = new List<int>();
            while (Entities.Count > 0)
            {
                Entity entity = Entities[0];
                Entities.RemoveAt(0);

                if (entity is OpenContour)
                {
                    foreach (LinearToolPath cTP in ((OpenContour)entity).ToolPaths)
                    {
                        int TMC = cTP.Strategy.MainToolChangerNumber;
                        if (!Keep.Contains(TMC))
                            Keep.Add(TMC);

                        int TPC = cTP.Strategy.PrepiercingToolChangerNumber;
                        // Prepiercing numbers count only when prepiercing is enabled.
                        if (!cTP.Strategy.HasPrePiercing || Keep.Contains(TPC))
                            continue;
                        if (!Keep.Contains(TPC))
                            Keep.Add(TPC);
                    }
                }
                else if (entity is ClosedShape)
                {
                    ClosedShape CS = (ClosedShape)entity;
                    foreach (OpenContour cOffsetOC in CS.OpenContours)
                        Entities.Add(cOffsetOC);

                    foreach (ClosedShape cChildHole in CS.Holes)
                        Entities.Add(cChildHole);

                    foreach (ClosedToolPath cCP in CS.ToolPaths)
                    {
                        int tMCN = cCP.Strategy.MainToolChangerNumber;
                        if (!Keep.Contains(tMCN))
                            Keep.Add(tMCN);

                        int tPCN = cCP.Strategy.PrepiercingToolChangerNumber;
                        if (!cCP.Strategy.HasPrePiercing || Keep.Contains(tPCN))
                            continue;
                        if (!Keep.Contains(tPCN))
                            Keep.Add(tPCN);
                    }

                    foreach (Engraving en in CS.Engravings)
                    {
                        int tCN = en.Strategy.ToolChangerNumber;
                        if (!Keep.Contains(tCN))
                            Keep.Add(tCN);
                    }
                }
                else if (entity is IComplexShape)
                {
                    IComplexShape icompShape = (IComplexShape)entity;
                    foreach (ToolPath tp in icompShape.AdditionalToolpaths)
                    {
                        if (tp is LinearToolPath)
                        {
                            LinearToolPath LTP = (LinearToolPath)tp;
                            int TMC = LTP.Strategy.MainToolChangerNumber;
                            if (!Keep.Contains(TMC))
                                Keep.Add(TMC);

                            int TPC = LTP.Strategy.PrepiercingToolChangerNumber;
                            if (LTP.Strategy.HasPrePiercing && !Keep.Contains(TPC))
                                Keep.Add(TPC);
                        }
                        else if (tp is Engraving)
                        {
                            int TC = ((Engraving)tp).Strategy.ToolChangerNumber;
                            if (!Keep.Contains(TC))
                                Keep.Add(TC);
                        }
                    }

                    foreach (Entity temp in icompShape.ComponentShapes)
                        Entities.Add(temp);
                }
            }

            return Keep;
        }

        /// <summary>
        /// Walks an entity tree breadth first, consuming the passed list as
        /// GetToolNumbersInEntitites does. With KeepMatching true, an entity is collected for a
        /// toolpath whose main number, or enabled prepiercing number, is missing from toolNumDict,
        /// and for an engraving whose number is missing. With false, a toolpath collects it unless
        /// its main number is missing and it has an enabled prepiercing number that is missing too,
        /// and an engraving collects it when its number is listed. Closed and complex shapes are
        /// judged on their own toolpaths, while their children are queued and judged separately.
        /// </summary>
        public static IList<Entity> RemoveEntitiesByToolNumbers(IList<Entity> Entities, IList<int> toolNumDict, bool KeepMatching)
        {
            IList<Entity> Keep = new List<Entity>(); //List of entities to keep
            while (Entities.Count > 0)
            {
                Entity entity = Entities[0];
                Entities.RemoveAt(0);

                if (entity is OpenContour)
                {
                    foreach (LinearToolPath cTP in ((OpenContour)entity).ToolPaths)
                    {
                        int TMC = cTP.Strategy.MainToolChangerNumber;
                        // Once the main tool number decides, the prepiercing check is skipped for
                        // this toolpath.
                        if (!toolNumDict.Contains(TMC))
                        {
                            if (KeepMatching)
                            {
                                Keep.Add(entity);
                                continue;
                            }
                        }
                        else if (!KeepMatching)
                        {
                            Keep.Add(entity);
                            continue;
                        }

                        int TPC = cTP.Strategy.PrepiercingToolChangerNumber;
                        if (cTP.Strategy.HasPrePiercing && !toolNumDict.Contains(TPC))
                        {
                            if (KeepMatching)
                                Keep.Add(entity);
                        }
                        else if (!KeepMatching)
                            Keep.Add(entity);
                    }
                }
                else if (entity is ClosedShape)
                {
                    ClosedShape CS = (ClosedShape)entity;
                    foreach (OpenContour cOffsetOC in CS.OpenContours)
                        Entities.Add(cOffsetOC);

                    foreach (ClosedShape cChildHole in CS.Holes)
                        Entities.Add(cChildHole);

                    foreach (ClosedToolPath cCP in CS.ToolPaths)
                    {
                        int tMCN = cCP.Strategy.MainToolChangerNumber;
                        if (!toolNumDict.Contains(tMCN))
                        {
                            if (KeepMatching)
                            {
                                Keep.Add(entity);
                                continue;
                            }
                        }
                        else if (!KeepMatching)
                        {
                            Keep.Add(entity);
                            continue;
                        }

                        int tPCN = cCP.Strategy.PrepiercingToolChangerNumber;
                        if (cCP.Strategy.HasPrePiercing && !toolNumDict.Contains(tPCN))
                        {
                            if (KeepMatching)
                                Keep.Add(entity);
                        }
                        else if (!KeepMatching)
                            Keep.Add(entity);
                    }

                    foreach (Engraving en in CS.Engravings)
                    {
                        int tCN = en.Strategy.ToolChangerNumber;
                        if (!toolNumDict.Contains(tCN))
                        {
                            if (KeepMatching)
                                Keep.Add(entity);
                            continue;
                        }
                        if (!KeepMatching)
                            Keep.Add(entity);
                    }
                }
                else if (entity is IComplexShape)
                {
                    IComplexShape icompShape = (IComplexShape)entity;
                    foreach (ToolPath tp in icompShape.AdditionalToolpaths)
                    {
                        if (tp is LinearToolPath)
                        {
                            LinearToolPath LTP = (LinearToolPath)tp;
                            int TMC = LTP.Strategy.MainToolChangerNumber;
                            if (!toolNumDict.Contains(TMC))
                            {
                                if (KeepMatching)
                                {
                                    Keep.Add(entity);
                                    continue;
                                }
                            }
                            else if (!KeepMatching)
                            {
                                Keep.Add(entity);
                                continue;
                            }

                            int TPC = LTP.Strategy.PrepiercingToolChangerNumber;
                            if (LTP.Strategy.HasPrePiercing && !toolNumDict.Contains(TPC))
                            {
                                if (KeepMatching)
                                    Keep.Add(entity);
                            }
                            else if (!KeepMatching)
                                Keep.Add(entity);
                        }
                        else if (tp is Engraving)
                        {
                            int TC = ((Engraving)tp).Strategy.ToolChangerNumber;
                            if (!toolNumDict.Contains(TC))
                            {
                                if (KeepMatching)
                                    Keep.Add(entity);
                                continue;
                            }
                            if (!KeepMatching)
                                Keep.Add(entity);
                        }
                    }

                    foreach (Entity temp in icompShape.ComponentShapes)
                        Entities.Add(temp);
                }
            }

            return Keep;
        }

        /// <summary>
        /// Sort key for DeleteDuplicateBridges: segment first, then start position.
        /// </summary>
        private static int CompareBridges(Bridge b1, Bridge b2)
        {
            int t = b1.Segment.CompareTo(b2.Segment);
            if (t != 0)
                return t;

            return b1.StartPosition.CompareTo(b2.StartPosition);
        }
    }
}
