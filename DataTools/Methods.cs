/*
 * Static helpers for 2D shapes and toolpaths. They cover intersection, containment and distance
 * tests, and nearest-point searches for lead-ins, bridges, toolpaths and links. They also parse
 * command lines, collect tool numbers and turn toolpaths into height-aware output segments. Output
 * runs from GetToolpathOutputData through toolPathNotDrilling into GetNormalToolpathSegmentInfos,
 * which builds base SegmentInfo entries, copies them into one level per depth, and cuts bridges
 * into each level through liftTools, cutBridge and cutBridgeInOverburn. Those steps edit
 * List<SegmentInfo> levels in place, so helpers take indices by ref or return the next index, and
 * callers must continue from the updated value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using ArtDataSet;
using CydeDor;
using SettingsData;
using SettingsData.Toolpathing;

namespace DataTools {
    public static class Methods {
        /// <summary>
        /// Backing value for SpiralAccuracy. setHeights passes it as the accuracy argument to
        /// CydeDor.Methods.ToLines when it breaks an arc whose two heights differ into lines.
        /// </summary>
        private static double spiralAccuracy = 0.001;

        /// <summary>
        /// General high precision tolerance value. Default 0.00001.
        /// </summary>
        public static double PrecisionTolerance = 0.00001;

        /// <summary>
        /// Cleanup tolerance. Default 0.001
        /// </summary>
        public static double CleanupTolerance = 0.001;

        /// <summary>
        /// Returns whether the specified point is within the given shape, limited to a 2D plane.
        /// </summary>
        /// <param name="closedShape"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static bool IsWithin2D(ClosedShape closedShape, double x, double y) {
            // Tests against Segments; IsWithinRawShape2D is the same call made over RawSegments
            // instead.
            return CydeDor.Methods.IsWithin2D(closedShape.Segments, x, y);
        }

        /// <summary>
        /// Returns whether the two entities intersect each other in 2D.
        /// </summary>
        /// <param name="entity1"></param>
        /// <param name="entity2"></param>
        /// <returns></returns>
        public static bool Intersects(Entity entity1, Entity entity2) {
            // Dispatches on the runtime types of both entities. OpenContour and ClosedShape pairs
            // go to the typed overloads. An IComplexShape on either side is split into its
            // ComponentShapes and retried recursively, and the first component that intersects
            // returns true. A null argument throws ArgumentNullException, and any other entity
            // type throws ArgumentException naming that type. For example, a complex shape of two
            // closed shapes tested against an open contour makes up to two recursive calls, each
            // ending in Intersects(ClosedShape, OpenContour).
            if (entity1 == null) {
                throw new ArgumentNullException("entity1");
            }
            if (entity2 == null) {
                throw new ArgumentNullException("entity2");
            }
            if (entity1 is OpenContour) {
                OpenContour openContour1 = entity1 as OpenContour;
                if (openContour1 != null) {
                    OpenContour openContour2 = entity2 as OpenContour;
                    if (openContour2 != null) {
                        return Intersects(openContour1, openContour2);
                    }
                    ClosedShape closedShape = entity2 as ClosedShape;
                    if (closedShape != null) {
                        return Intersects(openContour1, closedShape);
                    }
                    // A complex second shape is tested component by component; an empty
                    // ComponentShapes collection yields false.
                    IComplexShape complexShape = entity2 as IComplexShape;
                    if (complexShape == null) {
                        throw new ArgumentException("Unknown type of second shape: " + entity2.GetType().Name, "entity2");
                    }
                    foreach (Entity entity in complexShape.ComponentShapes) {
                        if (Intersects(openContour1, entity)) {
                            return true;
                        }
                    }
                    return false;
                }
            } else {
                ClosedShape closedShape1 = entity1 as ClosedShape;
                if (closedShape1 != null) {
                    OpenContour openContour = entity2 as OpenContour;
                    if (openContour != null) {
                        return Intersects(closedShape1, openContour);
                    }
                    ClosedShape closedShape2 = entity2 as ClosedShape;
                    if (closedShape2 != null) {
                        return Intersects(closedShape1, closedShape2);
                    }
                    IComplexShape complexShape = entity2 as IComplexShape;
                    if (complexShape == null) {
                        throw new ArgumentException("Unknown type of second shape: " + entity2.GetType().Name, "entity2");
                    }
                    foreach (Entity entity in complexShape.ComponentShapes) {
                        if (Intersects(closedShape1, entity)) {
                            return true;
                        }
                    }
                    return false;
                }
                // Reached only when entity1 is neither an OpenContour nor a ClosedShape. entity2
                // is passed on unchanged, so if it is complex too it is split on the recursive
                // call.
                IComplexShape complexShape1 = entity1 as IComplexShape;
                if (complexShape1 != null) {
                    foreach (Entity entity in complexShape1.ComponentShapes) {
                        if (Intersects(entity, entity2)) {
                            return true;
                        }
                    }
                    return false;
                }
            }
            // Control only falls through to here when entity1 matches none of the three handled
            // types.
            throw new ArgumentException("Unknown type of first shape: " + entity1.GetType().Name, "entity1");
        }

        /// <summary>
        /// Returns whether the two shapes intersect each other in 2D.
        /// </summary>
        /// <param name="shape1"></param>
        /// <param name="shape2"></param>
        /// <returns></returns>
        public static bool Intersects(ClosedShape shape1, ClosedShape shape2) {
            // A bounding-box rejection runs first, so shapes whose Bounds do not overlap in 2D
            // never reach the per-segment loops.
            Bounds bounds1 = shape1.Bounds;
            Bounds bounds2 = shape2.Bounds;
            if (!bounds1.Intersects2D(bounds2)) {
                return false;
            }
            // Containment is tested both ways before any crossing test. One shape lying wholly
            // inside the other has no crossing segments yet still counts as intersecting, and
            // testing the P1 of each segment catches that case.
            foreach (DSegment2D segment1 in shape1.Segments) {
                if (IsWithin2D(shape2, segment1.P1.X, segment1.P1.Y)) {
                    return true;
                }
            }
            foreach (DSegment2D segment2 in shape2.Segments) {
                if (IsWithin2D(shape1, segment2.P1.X, segment2.P1.Y)) {
                    return true;
                }
            }
            // Every segment pair is tried last, which costs one CydeDor.Intersections.Intersect
            // call per pair: shapes of 40 and 50 segments can need up to 2000 calls. Any non-empty
            // result list counts as an intersection.
            foreach (DSegment2D segment1 in shape1.Segments) {
                foreach (DSegment2D segment2 in shape2.Segments) {
                    if (CydeDor.Intersections.Intersect(segment1, segment2).Count > 0) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns whether the two Segment2D lists intersect (with any vector) in 2D, without indexes
        /// </summary>
        /// <param name="shape1"></param>
        /// <param name="shape2"></param>
        /// <returns></returns>
        public static bool Intersects(IList<DSegment2D> shape1, IList<DSegment2D> shape2) {
            // Same three-stage test as the ClosedShape overload, but on bare segment lists: there
            // is no bounding-box rejection, and points are passed as DPoint2D values. Two empty
            // lists return false.
            foreach (DSegment2D segment in shape1) {
                if (CydeDor.Methods.IsWithin2D(shape2, segment.P1)) {
                    return true;
                }
            }
            foreach (DSegment2D segment in shape2) {
                if (CydeDor.Methods.IsWithin2D(shape1, segment.P1)) {
                    return true;
                }
            }
            foreach (DSegment2D segment1 in shape1) {
                foreach (DSegment2D segment2 in shape2) {
                    if (CydeDor.Intersections.Intersect(segment1, segment2).Count > 0) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns whether the open contour intersects with the closed shape in 2D.
        /// </summary>
        /// <param name="cs"></param>
        /// <param name="oc"></param>
        /// <returns></returns>
        public static bool Intersects(ClosedShape cs, OpenContour oc) {
            // Only the argument order changes; the overload taking the open contour first does the
            // work.
            return Intersects(oc, cs);
        }

        /// <summary>
        /// Returns whether the open contour intersects with the closed shape in 2D.
        /// </summary>
        /// <param name="oc"></param>
        /// <param name="cs"></param>
        /// <returns></returns>
        public static bool Intersects(OpenContour oc, ClosedShape cs) {
            // An open contour encloses no area, so containment is tested in one direction only.
            // Any P1 of the contour inside cs makes them intersect, which covers a contour lying
            // entirely within the shape without crossing it.
            Bounds bounds1 = oc.Bounds;
            Bounds bounds2 = cs.Bounds;
            if (!bounds1.Intersects2D(bounds2)) {
                return false;
            }
            foreach (DSegment2D segment1 in oc.Segments) {
                if (IsWithin2D(cs, segment1.P1.X, segment1.P1.Y)) {
                    return true;
                }
            }
            foreach (DSegment2D segment1 in oc.Segments) {
                foreach (DSegment2D segment2 in cs.Segments) {
                    if (CydeDor.Intersections.Intersect(segment1, segment2).Count > 0) {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Returns whether the two OpenContours intersect with each other in 2D.
        /// </summary>
        /// <param name="oc1"></param>
        /// <param name="oc2"></param>
        /// <returns></returns>
        public static bool Intersects(OpenContour oc1, OpenContour oc2) {
            // Neither contour encloses area, so after the bounds check only segment crossings can
            // make them intersect.
            Bounds bounds1 = oc1.Bounds;
            Bounds bounds2 = oc2.Bounds;
            if (!bounds1.Intersects2D(bounds2)) {
                return false;
            }
            foreach (DSegment2D segment1 in oc1.Segments) {
                foreach (DSegment2D segment2 in oc2.Segments) {
                    if (CydeDor.Intersections.Intersect(segment1, segment2).Count > 0) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns whether the point is within the closed shape in 2D, without factoring in holes and connecting shapes.
        /// </summary>
        /// <param name="closedShape"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static bool IsWithinRawShape2D(ClosedShape closedShape, double x, double y) {
            // Differs from IsWithin2D only in testing RawSegments instead of Segments.
            return CydeDor.Methods.IsWithin2D(closedShape.RawSegments, x, y);
        }
        /// <summary>
        /// Returns whether the smaller entity lies within the bigger entity. An OpenContour bigger entity always returns false.
        /// </summary>
        /// <param name="bigger">The bigger entity.</param>
        /// <param name="smaller">The smaller entity (the ClosedShape-ness is irrelevant here).</param>
        /// <returns>true if the smaller entity is within the bigger entity, false otherwise.</returns>
        public static bool IsWithinEntity2D(Entity bigger, Entity smaller) {
            // An OpenContour container is rejected at once. The bounds test then rejects boxes
            // that do not even touch; boxes sharing an edge still pass. Any other bigger entity
            // that is not a ClosedShape fails at the cast below with InvalidCastException.
            if (bigger is OpenContour) {
                return false;
            }
            Bounds bounds1 = bigger.Bounds;
            Bounds bounds2 = smaller.Bounds;
            if (bounds1.XMax < bounds2.XMin || bounds1.XMin > bounds2.XMax || bounds1.YMax < bounds2.YMin ||
                bounds1.YMin > bounds2.YMax) {
                return false;
            }
            ClosedShape c = (ClosedShape)bigger;
            // For an open smaller entity, one segment with P1, P2 or Midpoint inside is enough, so
            // a contour that only partly enters the shape returns true. An open contour with no
            // segments returns false.
            if (smaller is OpenContour) {
                foreach (DSegment2D segment in smaller.Segments) {
                    if (IsWithin2D(c, segment.P1.X, segment.P1.Y) || IsWithin2D(c, segment.P2.X, segment.P2.Y) || IsWithin2D(c, segment.Midpoint.X, segment.Midpoint.Y)) {
                        return true;
                    }
                }
                return false;
            } else {
                // For a closed smaller entity, every segment's P1, P2 and Midpoint must lie
                // inside. A closed entity with no segments passes vacuously and returns true.
                foreach (DSegment2D segment in smaller.Segments) {
                    if (!(IsWithin2D(c, segment.P1.X, segment.P1.Y) && IsWithin2D(c, segment.P2.X, segment.P2.Y) && IsWithin2D(c, segment.Midpoint.X, segment.Midpoint.Y))) {
                        return false;
                    }
                }
                return true;
            }
        }
        /// <summary>
        /// Returns whether the smaller entity lies within the bigger entity, but returns false if the smaller shape crosses a segment of the bigger entity. An OpenContour bigger entity always returns false.
        /// </summary>
        /// <param name="bigger">The bigger entity.</param>
        /// <param name="smaller">The smaller entity (the ClosedShape-ness is irrelevant here).</param>
        /// <returns>true if the smaller entity is within the bigger entity, false otherwise.</returns>
        public static bool IsWithinEntity2DFast(Entity bigger, Entity smaller) {
            // Applies the same two rejections as IsWithinEntity2D but samples far less: one point
            // for an open contour, or one vertex plus an area comparison for a closed shape.
            if (bigger is OpenContour) {
                return false;
            }
            Bounds bounds1 = bigger.Bounds;
            Bounds bounds2 = smaller.Bounds;
            if (bounds1.XMax < bounds2.XMin || bounds1.XMin > bounds2.XMax || bounds1.YMax < bounds2.YMin ||
                bounds1.YMin > bounds2.YMax) {
                return false;
            }
            ClosedShape c = (ClosedShape)bigger;
            if (smaller is OpenContour) {
                // The single sample is the point halfway along the contour's total 2D length, e.g.
                // 5 units in for a contour 10 long.
                double point1 = 0.5 * CydeDor.Methods.Length2D(smaller.Segments);
                DPoint2D point2 = CydeDor.Methods.GetPoint2D(smaller.Segments, point1);
                return IsWithin2D(c, point2.X, point2.Y);
            } else {
                // A closed smaller shape counts as inside when its first vertex is inside and its
                // absolute area is strictly less than the bigger shape's. Areas 4 and 9 with the
                // first vertex inside give true; equal areas give false. A shape with no segments
                // returns false here, unlike in IsWithinEntity2D.
                if (smaller.Segments.Count == 0) {
                    return false;
                }
                DPoint2D first = smaller.Segments[0].P1;
                if (!IsWithin2D(c, first.X, first.Y)) {
                    return false;
                }
                return Math.Abs(DSegment2D.Area(smaller.Segments)) < Math.Abs(DSegment2D.Area(bigger.Segments));
            }
        }
        /// <summary>
        /// Finds the point on the toolpath nearest to (x,y) and calculates the leadin and leadout starting there.
        /// </summary>
        /// <param name="tp"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="preserveLength"></param>
        /// <param name="avoidingOtherShapes"></param>
        /// <param name="otherShapesToAvoid"></param>
        /// <param name="leadinData"></param>
        /// <param name="leadoutData"></param>
        /// <param name="startSegmentNumber"></param>
        /// <param name="startPositionOnSegment"></param>
        /// <param name="leadinSegments"></param>
        /// <param name="leadoutSegments"></param>
        /// <param name="tolerance"></param>
        public static void FindNearestLeadin(ClosedToolPath tp, double x, double y, bool preserveLength, bool avoidingOtherShapes, IEnumerable<Entity> otherShapesToAvoid,
            out LeadinParameters leadinData, out LeadoutParameters leadoutData, out int startSegmentNumber, out double startPositionOnSegment, out IList<DSegment2D> leadinSegments, out IList<DSegment2D> leadoutSegments, double tolerance) {
            // Overload without a BackgroundWorker; it passes null, so the scan cannot be
            // cancelled.
            FindNearestLeadin(tp, x, y, preserveLength, avoidingOtherShapes, otherShapesToAvoid, out leadinData, out leadoutData, out startSegmentNumber, out startPositionOnSegment, out leadinSegments, out leadoutSegments, tolerance, null);
        }
        /// <summary>
        /// Finds the point on the toolpath nearest to (x,y) and calculates the leadin and leadout starting there.
        /// </summary>
        /// <param name="tp"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="preserveLength"></param>
        /// <param name="avoidingOtherShapes"></param>
        /// <param name="otherShapesToAvoid"></param>
        /// <param name="leadinData"></param>
        /// <param name="leadoutData"></param>
        /// <param name="startSegmentNumber"></param>
        /// <param name="startPositionOnSegment"></param>
        /// <param name="leadinSegments"></param>
        /// <param name="leadoutSegments"></param>
        /// <param name="tolerance"></param>
        /// <param name="wrkr"></param>
        public static void FindNearestLeadin(ClosedToolPath tp, double x, double y, bool preserveLength, bool avoidingOtherShapes, IEnumerable<Entity> otherShapesToAvoid,
          out LeadinParameters leadinData, out LeadoutParameters leadoutData, out int startSegmentNumber, out double startPositionOnSegment, out IList<DSegment2D> leadinSegments, out IList<DSegment2D> leadoutSegments, double tolerance, BackgroundWorker wrkr) {
            // Scans every segment of tp for the point nearest (x, y). The comparison is strict, so
            // on ties the earliest segment is kept. The segment's index, the position reported by
            // FindNearestPoint2D and the point itself are recorded.
            DSegment2D nearestSegment = null;
            startSegmentNumber = 0;
            startPositionOnSegment = 0;
            DPoint2D nearestPoint = null;
            double nearestDistance = double.PositiveInfinity;
            int sn = 0;
            foreach (DSegment2D seg in tp) {
                // On cancellation every out parameter is assigned before returning, as C#
                // requires. The caller then gets nulls and zeros and must check leadinData and
                // leadinSegments for null.
                if (wrkr != null && wrkr.CancellationPending) {
                    startSegmentNumber = 0;
                    startPositionOnSegment = 0;
                    nearestPoint = null;
                    nearestDistance = double.PositiveInfinity;
                    leadinData = null;
                    leadoutData = null;
                    leadinSegments = null;
                    leadoutSegments = null;
                    return;
                }
                nearestSegment = seg;
                double d;
                double pos;
                DPoint2D np = CydeDor.Methods.FindNearestPoint2D(nearestSegment, x, y, out d, out pos);
                if (d < nearestDistance) {
                    nearestDistance = d;
                    startSegmentNumber = sn;
                    startPositionOnSegment = pos;
                    nearestPoint = np;
                }
                ++sn;
            }
            // Lead-in and lead-out parameters come from the LeadinParameters and LeadoutParameters
            // constructors applied to the strategy's settings. A null setting stays null and
            // reaches CalculateLeadin as null.
            leadinData = tp.Strategy.Leadin == null ? null : new LeadinParameters(tp.Strategy.Leadin);
            leadoutData = tp.Strategy.Leadout == null ? null : new LeadoutParameters(tp.Strategy.Leadout);
            // Without preserveLength the lead-in is sized from the click. A Circular lead-in takes
            // the distance from (x, y) to the nearest path point as its Radius, and any other type
            // takes it as its Length. A click 3 units off the path gives a radius of 3.
            if (leadinData != null && !preserveLength) {
                if (leadinData.Type == LeadinType.Circular) {
                    leadinData.Radius = nearestDistance;
                } else {
                    leadinData.Length = nearestDistance;
                }
            } else if (leadinData != null) {
                if (leadinData.Type == LeadinType.Circular) {
                    leadinData.Radius = tp.Strategy.Leadin.Radius;
                } else {
                    leadinData.Length = tp.Strategy.Leadin.Length;
                }
            }
            bool reverse = false;
            // ReverseDirection defaults to false when the main tool has no such parameter; the
            // unchecked cast expects the stored value to be a bool.
            object value = ToolParameter.GetPropertyValue(tp.Strategy.MainTool, ToolParameter.ReverseDirection.Name, typeof(bool));
            if(value != null) {
                reverse = (bool)value;
            }
            // CalculateLeadin receives the start segment and position by ref and can change them.
            // The values returned to the caller are the ones it leaves, not necessarily the
            // nearest point found above.
            tp.CalculateLeadin(ref leadinData, ref leadoutData, ref startSegmentNumber, ref startPositionOnSegment, reverse, avoidingOtherShapes,
                otherShapesToAvoid, out leadinSegments, out leadoutSegments, tolerance);
            // When no lead-in geometry comes back, the caller gets a one-entry list holding a
            // zero-length DLine2D from the nearest point to itself, rather than null.
            if (leadinSegments == null) {
                leadinSegments = new List<DSegment2D>();
                leadinSegments.Add(new DLine2D(nearestPoint, nearestPoint));
            }
        }

        /// <summary>
        /// Takes an input commandline, splits it into module, command and parameters, then assigns them to out variables for use.
        /// </summary>
        /// <param name="commandLine"></param>
        /// <param name="module"></param>
        /// <param name="command"></param>
        /// <param name="parameters"></param>
        public static void ProcessCommand(string commandLine, out string module, out string command,
            out string[] parameters) {
            // Parses text of the form "module: command p1, p2, ...". Text before the first colon
            // is the module, or null when there is no colon. Text up to the first whitespace is
            // the command, and the rest is split on commas with each piece trimmed. Trace: "cam:
            // Move 1, 2 ,3" gives module "cam", command "Move" and parameters "1", "2", "3". A
            // null commandLine throws at Trim.
            commandLine = commandLine.Trim();
            int i, firstWhiteSpace = -1;
            int firstColon = commandLine.IndexOf(':');
            if (firstColon < 0) {
                module = null;
            } else {
                module = commandLine.Substring(0, firstColon).Trim();
                commandLine = commandLine.Substring(firstColon + 1).Trim();
            }
            for (i = 0; i < commandLine.Length; ++i) {
                if (char.IsWhiteSpace(commandLine[i])) {
                    firstWhiteSpace = i;
                    break;
                }
            }
            // No whitespace after the command means no parameters, and an empty array is returned
            // rather than null. An empty input gives an empty command.
            if (firstWhiteSpace < 0) {
                command = commandLine;
                parameters = new string[0];
                return;
            }
            command = commandLine.Substring(0, firstWhiteSpace);
            commandLine = commandLine.Substring(firstWhiteSpace + 1).Trim();
            int firstComma = commandLine.IndexOf(',');
            List<string> paramList = new List<string>();
            // Each comma ends one parameter, so consecutive or trailing commas yield empty
            // strings: "Go a,,b," gives "a", "", "b", "". The final piece needs no Trim because
            // commandLine is trimmed after every cut.
            while (firstComma >= 0) {
                paramList.Add(commandLine.Substring(0, firstComma).Trim());
                commandLine = commandLine.Substring(firstComma + 1).Trim();
                firstComma = commandLine.IndexOf(',');
            }
            paramList.Add(commandLine);
            parameters = paramList.ToArray();
        }

        /// <summary>
        /// Returns the shortest distance between two entities in 2D.
        /// </summary>
        /// <param name="entity1">The first entity.</param>
        /// <param name="entity2">The second entity.</param>
        /// <returns>The distance between the two entities.</returns>
        public static double MinDistance2D(Entity entity1, Entity entity2) {
            // Checks every segment pair, but computes a pair's exact distance only when the
            // distance between their Bounds is below the best found so far. Returns positive
            // infinity when either entity has no segments.
            double best = double.PositiveInfinity;
            foreach (DSegment2D s1 in entity1.Segments) {
                Bounds s1Bounds = s1.Bounds;
                foreach (DSegment2D s2 in entity2.Segments) {
                    Bounds s2Bounds = s2.Bounds;
                    if (CydeDor.Methods.MinDistance2D(s1Bounds, s2Bounds) < best) {
                        best = Math.Min(best, CydeDor.Methods.MinDistance2D(s1, s2));
                    }
                }
            }
            return best;
        }
        /// <summary>
        /// Returns true when some part of entity1 comes strictly closer than distance to entity2.
        /// Entity bounds further apart than distance are rejected at once. Complex shapes on either
        /// side are split into components and tested recursively, entity1 first. Otherwise the
        /// first segment pair whose bounds distance and exact distance are both below distance ends
        /// the search, so segments exactly distance apart give false.
        /// </summary>
        public static bool IsWithinDistance2D(Entity entity1, Entity entity2, double distance) {
            if (CydeDor.Methods.MinDistance2D(entity1.Bounds, entity2.Bounds) > distance) {
                return false;
            }
            IComplexShape cs1;
            if ((cs1 = entity1 as IComplexShape) != null) {
                foreach (Entity cs2 in cs1.ComponentShapes) {
                    if (IsWithinDistance2D(cs2, entity2, distance)) {
                        return true;
                    }
                }
                return false;
            } else if ((cs1 = entity2 as IComplexShape) != null) {
                foreach (Entity cs2 in cs1.ComponentShapes) {
                    if (IsWithinDistance2D(entity1, cs2, distance)) {
                        return true;
                    }
                }
                return false;
            }
            foreach (DSegment2D s1 in entity1.Segments) {
                Bounds s1Bounds = s1.Bounds;
                foreach (DSegment2D s2 in entity2.Segments) {
                    Bounds s2Bounds = s2.Bounds;
                    if (CydeDor.Methods.MinDistance2D(s1Bounds, s2Bounds) < distance &&
                        CydeDor.Methods.MinDistance2D(s1, s2) < distance) {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Returns the shortest distance between an entity and a two-dimensional point.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="point">The point.</param>
        /// <returns>The distance between the entity and the point.</returns>
        public static double MinDistance2D(Entity entity, DPoint2D point) {
            // A segment whose Bounds is not nearer than the current best is skipped. Writing the
            // test as !(a < best) also skips it when the bounds distance is NaN. An entity without
            // segments gives positive infinity.
            double best = double.PositiveInfinity;
            foreach (DSegment2D segment in entity.Segments) {
                Bounds b = segment.Bounds;
                if (!(CydeDor.Methods.MinDistance2D(b, point) < best)) {
                    continue;
                }
                best = Math.Min(best, CydeDor.Methods.MinDistance2D(segment, point));
            }
            return best;
        }
        /// <summary>
        /// Returns the shortest distance between an entity and a segment
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="segment"></param>
        /// <returns></returns>
        public static double MinDistance2D(Entity entity, DSegment2D segment) {
            // Delegates to CydeDor with the entity's whole segment list, without the bounds
            // pruning the other overloads use.
            return CydeDor.Methods.MinDistance2D(entity.Segments, segment);
        }

        /// <summary>
        /// Given a direction, calculates how far an entity can be moved before coming into contact with another entity.
        /// </summary>
        /// <param name="shape">The entity in motion.</param>
        /// <param name="direction">The direction in which the first entity is moving.</param>
        /// <param name="barrier">The entity with which to check potential collision.</param>
        /// <param name="minGap">The minimum gap allowed between the entities.</param>
        /// <returns>The maximum translation allowed without causing a collision.</returns>
        public static double HowFarCanIMoveIn2DDirection(ClosedShape shape, Vector2D direction, ClosedShape barrier,
            double minGap) {
            // The result is the smallest allowed travel over all segment pairs, as given by
            // CydeDor.Methods.HowFarCanIMoveIn2DDirection. A pair whose Bounds are further apart
            // than best plus minGap is skipped; while best is still infinite, no pair is skipped.
            // If either shape has no segments, or every pair returns infinity, positive infinity
            // is returned.
            double best = double.PositiveInfinity;
            foreach (DSegment2D s1 in shape.Segments) {
                Bounds s1Bounds = s1.Bounds;
                foreach (DSegment2D s2 in barrier.Segments) {
                    Bounds s2Bounds = s2.Bounds;
                    if (CydeDor.Methods.MinDistance2D(s1Bounds, s2Bounds) > best + minGap) {
                        continue;
                    }
                    best = Math.Min(best, CydeDor.Methods.HowFarCanIMoveIn2DDirection(s1, direction, s2, minGap));
                }
            }
            return best;
        }

        /// <summary>
        /// Returns the child bridge of 'e' whose line is closest to (x,y), and null if no bridge is within the tolerance of the point.
        /// </summary>
        /// <param name="e"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="tolerance"></param>
        /// <param name="includeCleanupPaths"></param>
        /// <param name="toolPathIndex"></param>
        /// <param name="segmentIndex"></param>
        /// <param name="position"></param>
        /// <param name="location"></param>
        /// <param name="bridgeIndex"></param>
        /// <returns></returns>
        public static Bridge FindNearestBridge(Entity e, double x, double y, double tolerance, bool includeCleanupPaths,
            out int toolPathIndex, out int segmentIndex, out double position, out DPoint2D location,
            out int bridgeIndex) {
            // Overload without a BackgroundWorker; it passes null, so the search cannot be
            // cancelled.
            return FindNearestBridge(e, x, y, tolerance, includeCleanupPaths, out toolPathIndex, out segmentIndex,
                out position, out location, out bridgeIndex, null);
        }

        /// <summary>
        /// Returns the child bridge of 'e' whose line is closest to (x,y), and null if no bridge is within the tolerance of the point.
        /// </summary>
        /// <param name="e"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="tolerance"></param>
        /// <param name="includeCleanupPaths"></param>
        /// <param name="toolPathIndex"></param>
        /// <param name="segmentIndex"></param>
        /// <param name="position"></param>
        /// <param name="location"></param>
        /// <param name="bridgeIndex"></param>
        /// <param name="wrkr"></param>
        /// <returns></returns>
        public static Bridge FindNearestBridge(Entity e, double x, double y, double tolerance, bool includeCleanupPaths,
            out int toolPathIndex, out int segmentIndex, out double position, out DPoint2D location,
            out int bridgeIndex, BackgroundWorker wrkr) {
            ClosedShape cs;
            LinearToolPath tpTemp;
            IList<LinearToolPath> linearToolpaths;
            // Collects the entity's toolpaths as LinearToolPaths. A ClosedShape contributes its
            // closed toolpaths and an IComplexShape its AdditionalToolpaths. Additional toolpaths
            // that are not LinearToolPath stay in the list as null, so indices keep matching.
            // Anything else is cast to OpenContour, which throws InvalidCastException for other
            // types. toolPathIndex indexes this list.
            if ((cs = e as ClosedShape) != null) {
                linearToolpaths = new List<LinearToolPath>();
                foreach (ClosedToolPath tempToolpaths in cs.GetClosedToolPaths()) {
                    tpTemp = tempToolpaths;
                    linearToolpaths.Add(tpTemp);
                }
            } else {
                IComplexShape cc = e as IComplexShape;
                if (cc == null) {
                    OpenContour oc = (OpenContour)e;
                    linearToolpaths = oc.GetLinearToolPaths();
                } else {
                    linearToolpaths = new List<LinearToolPath>();
                    foreach (ToolPath tPath in cc.AdditionalToolpaths) {
                        tpTemp = tPath as LinearToolPath;
                        linearToolpaths.Add(tpTemp);
                    }
                }
            }
            // All out values get their not-found state before the cancellation check, so an early
            // return leaves them valid.
            double nearestDistance = double.PositiveInfinity;
            location = null;
            segmentIndex = -1;
            toolPathIndex = -1;
            position = double.NaN;
            bridgeIndex = -1;
            if (wrkr != null && wrkr.CancellationPending) {
                return null;
            }
            // Finds the nearest segment over all non-null toolpaths, skipping cleanup passes
            // unless includeCleanupPaths is set; ties keep the first segment found.
            for (int i = 0; i < linearToolpaths.Count; ++i) {
                if (linearToolpaths[i] == null) {
                    continue;
                }
                if (linearToolpaths[i].IsCleanupPass && !includeCleanupPaths) {
                    continue;
                }
                for (int j = 0; j < linearToolpaths[i].Count; ++j) {
                    double d;
                    double pos;
                    DPoint2D loc = CydeDor.Methods.FindNearestPoint2D(linearToolpaths[i][j], x, y, out d, out pos);
                    if (d < nearestDistance) {
                        nearestDistance = d;
                        location = loc;
                        toolPathIndex = i;
                        segmentIndex = j;
                    }
                }
            }
            // A point beyond tolerance, or an entity with no segments (distance stays infinite),
            // returns null with the not-found outputs; bridgeIndex is already -1.
            if (nearestDistance > tolerance || (wrkr != null && wrkr.CancellationPending)) {
                segmentIndex = -1;
                toolPathIndex = -1;
                position = double.NaN;
                location = null;
                return null;
            }
            // position is recomputed as a length along the segment from P1. For a DLine2D it is
            // the straight distance from P1 to the found location. Otherwise the segment is cast
            // to DArc2D, and the length is that of a sub-arc with the same centre and direction
            // from P1 to the location. Any other segment type throws InvalidCastException.
            double positionAlongSegment;
            if (linearToolpaths[toolPathIndex][segmentIndex] is DLine2D) {
                Vector2D loc = location.ToVector2D();
                positionAlongSegment = loc.Minus(linearToolpaths[toolPathIndex][segmentIndex].P1.ToVector2D()).Length;
            } else {
                DArc2D a = (DArc2D)linearToolpaths[toolPathIndex][segmentIndex];
                positionAlongSegment =
                    CydeDor.Methods.Length2D(new DArc2D(a.Centre, a.P1, location, a.IncludedAngleInRadians > 0));
            }
            position = positionAlongSegment;
            bridgeIndex = -1;
            // bridgeIndex is incremented for every bridge visited, so when a bridge is returned it
            // holds that bridge's index in Bridges.
            foreach (Bridge b in linearToolpaths[toolPathIndex].Bridges) {
                if (wrkr != null && wrkr.CancellationPending) {
                    location = null;
                    segmentIndex = -1;
                    toolPathIndex = -1;
                    position = double.NaN;
                    bridgeIndex = -1;
                    return null;
                }
                ++bridgeIndex;
                // Bridge on the clicked segment: it matches when its span from StartPosition to
                // StartPosition + Length, widened by tolerance, holds the click position. Start 2,
                // length 3 and tolerance 0.1 accept positions from 1.9 to 5.1.
                if (b.Segment == segmentIndex) {
                    if (b.StartPosition <= positionAlongSegment + tolerance) {
                        if (b.StartPosition + b.Length >= positionAlongSegment - tolerance) {
                            return b;
                        }
                    } else {
                        // A bridge starting later on the same segment can still cover the click
                        // when the toolpath's StartPoint == EndPoint holds and the bridge runs all
                        // the way round. The walk subtracts each following segment's length until
                        // it returns to this segment or the remainder drops below -tolerance.
                        if (linearToolpaths[toolPathIndex].StartPoint == linearToolpaths[toolPathIndex].EndPoint) {
                            // This is the part of the bridge past the end of its own segment: a
                            // bridge of length 7 starting 8 into a segment 10 long leaves 5.
                            double bridgeEndPosition = b.Length - (CydeDor.Methods.Length2D(linearToolpaths[toolPathIndex][segmentIndex]) - b.StartPosition);
                            int sn1 = segmentIndex + 1;
                            if (sn1 == linearToolpaths[toolPathIndex].Count) {
                                sn1 = 0;
                            }
                            while (true) {
                                if (sn1 == segmentIndex) {
                                    if (bridgeEndPosition + tolerance >= positionAlongSegment) {
                                        return b;
                                    }
                                    break;
                                }
                                bridgeEndPosition -= CydeDor.Methods.Length2D(linearToolpaths[toolPathIndex][sn1]);
                                ++sn1;
                                if (sn1 == linearToolpaths[toolPathIndex].Count) {
                                    sn1 = 0;
                                }
                                if (!(bridgeEndPosition + tolerance < 0)) {
                                    continue;
                                }
                                break;
                            }
                        }
                    }
                } else {
                    // Bridge starting on another segment. Its part past the end of its own segment
                    // is reduced by each following segment's length, wrapping from the last
                    // segment to index 0, until the clicked segment is reached. It matches if what
                    // is left, plus tolerance, reaches the click position. With segments 10 long
                    // and a bridge at segment 0, start 8, length 7, the remaining 5 covers segment
                    // 1 positions up to 5.1. For segment 2 the remainder becomes -5 and the walk
                    // stops.
                    double bridgeEndPosition = b.Length - (CydeDor.Methods.Length2D(linearToolpaths[toolPathIndex][b.Segment]) - b.StartPosition);
                    int sn = b.Segment + 1;
                    if (sn == linearToolpaths[toolPathIndex].Count) {
                        sn = 0;
                    }
                    while (true) {
                        if (sn == segmentIndex) {
                            if (bridgeEndPosition + tolerance >= positionAlongSegment) {
                                return b;
                            }
                            break;
                        }
                        bridgeEndPosition -= CydeDor.Methods.Length2D(linearToolpaths[toolPathIndex][sn]);
                        ++sn;
                        if (sn == linearToolpaths[toolPathIndex].Count) {
                            sn = 0;
                        }
                        if (!(bridgeEndPosition + tolerance < 0)) {
                            continue;
                        }
                        break;
                    }
                }
            }
            // No bridge covers the click. Null is returned, but the toolpath, segment, position
            // and location outputs still describe the nearest point. bridgeIndex is left at the
            // index of the last bridge checked, or -1 when there were none.
            return null;
        }

        /// <summary>
        /// Searches the bridges to find the one that is closest to (x,y), and gives information about it. If none found within tolerance,
        /// toolPathIndex, segmentIndex and position are returned as -1, -1, and -1, location is returned as null, and null is returned. The segment
        /// it is on will also be returned. NOTE: Currently only supports one level down, i.e. shapes with multiple layers of entities to check all children of.
        /// </summary>
        /// <param name="entities"></param>
        /// <param name="HiddenLayers"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="tolerance">How far from (x,y) to be considered 'touching' a bridge</param>
        /// <param name="includeCleanupPaths"></param>
        /// <param name="toolPathIndex"></param>
        /// <param name="segmentIndex"></param>
        /// <param name="position"></param>
        /// <param name="location"></param>
        /// <param name="entity"></param>
        /// <param name="bridgeIndex"></param>
        /// <returns></returns>
        public static Bridge FindBridge(IEnumerable<Entity> entities, IList<string> HiddenLayers, double x, double y, double tolerance, bool includeCleanupPaths, out int toolPathIndex,
            out int segmentIndex, out double position, out DPoint2D location, out Entity entity, out int bridgeIndex) {
            // Forwards with no BackgroundWorker.
            return FindBridge(entities, HiddenLayers, x, y, tolerance, includeCleanupPaths, out toolPathIndex, out segmentIndex, out position, out location, out entity, out bridgeIndex, null);
        }
        /// <summary>
        /// Searches the bridges to find the one that is closest to (x,y), and gives information about it. If none found within tolerance,
        /// toolPathIndex, segmentIndex and position are returned as -1, -1, and -1, location is returned as null, and null is returned. The segment
        /// it is on will also be returned. NOTE: Currently only supports one level down, i.e. shapes with multiple layers of entities to check all children of.
        /// </summary>
        /// <param name="entities"></param>
        /// <param name="HiddenLayers"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="tolerance">How far from (x,y) to be considered 'touching' a bridge</param>
        /// <param name="includeCleanupPaths"></param>
        /// <param name="toolPathIndex"></param>
        /// <param name="segmentIndex"></param>
        /// <param name="position"></param>
        /// <param name="location"></param>
        /// <param name="entity"></param>
        /// <param name="bridgeIndex"></param>
        /// <param name="wrkr"></param>
        /// <returns></returns>
        public static Bridge FindBridge(IEnumerable<Entity> entities, IList<string> HiddenLayers, double x, double y, double tolerance, bool includeCleanupPaths, out int toolPathIndex,
            out int segmentIndex, out double position, out DPoint2D location, out Entity entity, out int bridgeIndex, BackgroundWorker wrkr) {
            // The LinkedList works as a stack. Entities are taken from the front, and the visible
            // components of a complex shape are pushed onto the front, so they are searched next,
            // in reverse ComponentShapes order, before the remaining top-level entities. The
            // complex shape's own AdditionalToolpaths are searched in the same pass, before its
            // components.
            var stack = new LinkedList<Entity>(entities);
            while (stack.Count > 0) {
                Entity e = stack.First.Value;
                stack.RemoveFirst();
                IComplexShape cxShape = e as IComplexShape;
                if (cxShape != null) {
                    foreach (var shape in cxShape.ComponentShapes) {
                        Entity cShape = shape;
                        if (HiddenLayers != null && HiddenLayers.Contains(cShape.Layer)) {
                            continue;
                        }
                        stack.AddFirst(cShape);
                    }
                }
                // For a closed shape, its visible holes and then its visible open contours are
                // searched before the shape's own toolpaths.
                ClosedShape cs = e as ClosedShape;
                if (cs != null) {
                    #region holes
                    foreach (var hole in cs.Holes) {
                        ClosedShape hole2 = hole;
                        if (HiddenLayers != null && HiddenLayers.Contains(hole2.Layer)) {
                            continue;
                        }
                        // The nested calls get no BackgroundWorker; cancellation is only checked
                        // between them.
                        Bridge b = FindNearestBridge(hole2, x, y, tolerance, includeCleanupPaths, out toolPathIndex, out segmentIndex, out position, out location, out bridgeIndex);
                        if (wrkr != null && wrkr.CancellationPending) {
                            toolPathIndex = -1;
                            segmentIndex = -1;
                            position = -1;
                            location = null;
                            entity = null;
                            bridgeIndex = -1;
                            return null;
                        }
                        // A toolPathIndex of 0 or more means a toolpath lay within tolerance. That
                        // ends the whole search even when the returned bridge is null, so the
                        // first entity near the point wins, not the nearest bridge across all
                        // entities.
                        if (toolPathIndex < 0) {
                            continue;
                        }
                        entity = hole2;
                        return b;
                    }
                    #endregion
                    #region openContours
                    foreach (var oc in cs.OpenContours) {
                        if (HiddenLayers != null && HiddenLayers.Contains(oc.Layer)) {
                            continue;
                        }
                        Bridge b = FindNearestBridge(oc, x, y, tolerance, includeCleanupPaths, out toolPathIndex, out segmentIndex, out position, out location, out bridgeIndex);
                        if (wrkr != null && wrkr.CancellationPending) {
                            toolPathIndex = -1;
                            segmentIndex = -1;
                            position = -1;
                            location = null;
                            entity = null;
                            bridgeIndex = -1;
                            return null;
                        }
                        if (toolPathIndex < 0) {
                            continue;
                        }
                        entity = oc;
                        return b;
                    }
                    #endregion
                }
                // The entity's own layer is checked only here, after its holes and open contours
                // have been searched.
                if (HiddenLayers != null && HiddenLayers.Contains(e.Layer)) {
                    continue;
                }
                Bridge bOuter = FindNearestBridge(e, x, y, tolerance, includeCleanupPaths, out toolPathIndex, out segmentIndex, out position, out location, out bridgeIndex);
                if (wrkr != null && wrkr.CancellationPending) {
                    toolPathIndex = -1;
                    segmentIndex = -1;
                    position = -1;
                    location = null;
                    entity = null;
                    bridgeIndex = -1;
                    return null;
                }
                if (toolPathIndex < 0) {
                    continue;
                }
                entity = e;
                return bOuter;
            }
            // Nothing within tolerance: position is reported as -1 here, whereas FindNearestBridge
            // reports NaN.
            toolPathIndex = -1;
            segmentIndex = -1;
            position = -1;
            location = null;
            entity = null;
            bridgeIndex = -1;
            return null;
        }

        /// <summary>
        /// Searches the toolpaths to find the one that is closest to (x,y), and gives information about it. If none found within tolerance, -1 is returned.
        /// The shape it is in will also be returned.
        /// </summary>
        /// <param name="entities"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="tolerance"></param>
        /// <param name="includeCleanupPaths"></param>
        /// <param name="distance"></param>
        /// <param name="entity"></param>
        /// <returns></returns>
        public static int FindToolPath(IEnumerable<Entity> entities, double x, double y, double tolerance,
            bool includeCleanupPaths, out double distance, out Entity entity) {
            // Keeps the entity whose nearest toolpath segment is closest, and the first entity is
            // always taken as the starting candidate. FindNearestToolPath reports the distance
            // even beyond tolerance, so the chosen entity is the nearest overall, and the index is
            // -1 when that one is out of tolerance. An empty sequence gives -1, distance -1 and a
            // null entity.
            int bestIndex = -1;
            distance = -1;
            entity = null;
            foreach (Entity e in entities) {
                var dist = 0.0;
                int index = FindNearestToolPath(e, x, y, tolerance, includeCleanupPaths, out dist);
                if (entity == null || dist < distance) {
                    entity = e;
                    bestIndex = index;
                    distance = dist;
                }
            }
            return bestIndex;
        }

        /// <summary>
        /// Searches the toolpaths to find the one that is closest to (x,y). If none found within tolerance,
        /// -1 is returned, otherwise the index is returned.
        /// </summary>
        /// <param name="e"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="tolerance"></param>
        /// <param name="includeCleanupPaths"></param>
        /// <param name="tpdistance"></param>
        /// <returns></returns>
        public static int FindNearestToolPath(Entity e, double x, double y, double tolerance,
            bool includeCleanupPaths, out double tpdistance) {
            ClosedShape cs;
            IList<LinearToolPath> linearToolpaths;
            // Collects toolpaths the same way as FindNearestBridge, with the same null entries for
            // non-linear additional toolpaths and the same InvalidCastException for unhandled
            // entity types.
            if ((cs = e as ClosedShape) != null) {
                linearToolpaths = cs.GetClosedToolPaths().Cast<LinearToolPath>().ToList();
            } else {
                var cc = e as IComplexShape;
                if (cc == null) {
                    OpenContour oc = (OpenContour)e;
                    linearToolpaths = oc.GetLinearToolPaths();
                } else {
                    linearToolpaths = new List<LinearToolPath>();
                    foreach (ToolPath tPath in cc.AdditionalToolpaths) {
                        linearToolpaths.Add(tPath as LinearToolPath);
                    }
                }
            }
            int toolPathIndex = -1;
            double nearestDistance = double.PositiveInfinity;
            // Only the distance from FindNearestPoint2D is used here, and on ties the first
            // toolpath is kept.
            for (int i = 0; i < linearToolpaths.Count; ++i) {
                if (linearToolpaths[i] == null) {
                    continue;
                }
                if (linearToolpaths[i].IsCleanupPass && !includeCleanupPaths) {
                    continue;
                }
                for (int j = 0; j < linearToolpaths[i].Count; ++j) {
                    double d;
                    double pos;
                    CydeDor.Methods.FindNearestPoint2D(linearToolpaths[i][j], x, y, out d, out pos);
                    if (d < nearestDistance) {
                        nearestDistance = d;
                        toolPathIndex = i;
                    }
                }
            }
            // tpdistance is set before the tolerance check, so callers get the real distance even
            // with a -1 result; with no segments it is positive infinity.
            tpdistance = nearestDistance;
            if (nearestDistance > tolerance) {
                return -1;
            }
            return toolPathIndex;
        }

        /// <summary>
        /// Returns the location of a given ToolPath at a given position along a segment.
        /// </summary>
        /// <param name="toolPath"></param>
        /// <param name="segmentIndex"></param>
        /// <param name="lengthAlongSegment"></param>
        /// <returns></returns>
        public static DPoint2D GetPointOnToolPath(ToolPath toolPath, int segmentIndex, double lengthAlongSegment) {
            // Delegates to CydeDor.Methods.GetPoint2D on one segment, so the length is measured
            // within that segment only.
            return CydeDor.Methods.GetPoint2D(toolPath[segmentIndex], lengthAlongSegment);
        }

        /// <summary>
        /// Returns the next location of a given ToolPath given a starting position and a distance inputted. Passing in a negative length will travel backwards.
        /// </summary>
        /// <param name="toolPath"></param>
        /// <param name="startIndex"></param>
        /// <param name="startDisplacement"></param>
        /// <param name="inputLength"></param>
        /// <param name="endIndex"></param>
        /// <param name="endDisplacement"></param>
        /// <returns></returns>
        public static DPoint2D GetNextPoint(ToolPath toolPath, int startIndex, double startDisplacement,
            double inputLength, out int endIndex, out double endDisplacement) {
            // Thin wrapper over ToolPath.GetNextPoint. orderBridgesTwoBridges uses it to step
            // along a toolpath by a signed length.
            return ToolPath.GetNextPoint(toolPath, startIndex, startDisplacement, inputLength, out endIndex,
                out endDisplacement);
        }

        /// <summary>
        /// Given a selection, returns the bounds of that selection as a combination of the bounds of the entities within.
        /// </summary>
        /// <param name="selection"></param>
        /// <returns></returns>
        public static Bounds GetBounds(IList<Entity> selection) {
            // Returns null for an empty selection. The first entity's Bounds goes through the
            // Bounds constructor, and each later one is folded in with Combine, whose result
            // replaces b.
            Bounds b = null;
            foreach (Entity e in selection) {
                if (b != null) {
                    b = b.Combine(e.Bounds);
                    continue;
                }
                b = new Bounds(e.Bounds);
            }
            return b;
        }

        /// <summary>
        /// Taking a LinearToolPath, returns a List of 3d segments that describe the prepiercing data.
        /// </summary>
        /// <param name="toolPath"></param>
        /// <returns></returns>
        public static IList<DSegment2D> GetPrePiercingData(LinearToolPath toolPath) {
            // Reads Depth, RedrawHeight and NumberOfPasses from the prepiercing tool. Because of
            // the "is" checks, each keeps its default (0, 0 and 1) when the value is missing or of
            // another type.
            double depth = 0;
            double redrawHeight = 0;
            int numPasses = 1;
            object value =
                ToolParameter.GetPropertyValue(toolPath.Strategy.PrepiercingTool, ToolParameter.Depth.Name,
                    typeof(double));
            if (value is double) {
                depth = (double)value;
            }
            value = ToolParameter.GetPropertyValue(toolPath.Strategy.PrepiercingTool, ToolParameter.RedrawHeight.Name,
                typeof(double));
            if (value is double) {
                redrawHeight = (double)value;
            }
            value = ToolParameter.GetPropertyValue(toolPath.Strategy.PrepiercingTool, ToolParameter.NumberOfPasses.Name,
                typeof(int));
            if (value is int) {
                numPasses = (int)value;
            }
            DPoint3D point = toolPath.StartPoint;
            return GetPrePiercingData(depth, redrawHeight, numPasses, point);
        }

        private static IList<DSegment2D> GetPrePiercingData(double depth, double redrawHeight, int numPasses,
            DPoint3D point) {
            // Builds DLine3D moves that keep the point's X and Y at both ends. It goes from Z 1
            // down to 0, then one step per pass dividing depth evenly, then a move up by
            // redrawHeight and back down after each pass but the last, and finally from -depth up
            // to 1. With depth 6, redrawHeight 2 and 3 passes: 1→0, 0→-2, -2→0, 0→-2, -2→-4,
            // -4→-2, -2→-4, -4→-6, -6→1. With numPasses 0 only the first and last moves are made.
            List<DSegment2D> ret = new List<DSegment2D>();
            ret.Add(new DLine3D(point.X, point.Y, 1, point.X, point.Y, 0));
            for (int i = 0; i < numPasses; ++i) {
                ret.Add(new DLine3D(point.X, point.Y, -i * depth / numPasses, point.X,
                    point.Y, -(i + 1) * depth / numPasses));
                // There is no redraw after the final pass, and none at all when redrawHeight is
                // zero or negative.
                if (i < numPasses - 1 && redrawHeight > 0) {
                    double z = -(i + 1) * depth / numPasses;
                    ret.Add(new DLine3D(point.X, point.Y, z, point.X, point.Y, z + redrawHeight));
                    ret.Add(new DLine3D(point.X, point.Y, z + redrawHeight, point.X, point.Y, z));
                }
            }
            ret.Add(new DLine3D(point.X, point.Y, -depth, point.X,
                point.Y, 1));
            return ret;
        }

        /// <summary>
        /// Given a ToolPath, returns a list of lists of 2D segments that describe the toolpath to be converted to normal NCFile commands.
        /// </summary>
        /// <param name="toolPath"></param>
        /// <param name="materialThickness"></param>
        /// <returns></returns>
        public static IList<IList<DSegment2D>> GetToolpathOutputData(ToolPath toolPath, double materialThickness) {
            // Chooses one of three outputs. A LinearToolPath with a reconstructed strategy comes
            // back as one group built by DSegment2D.Duplicate. A drilling case goes to
            // toolPathIsDrilling: either the main tool's type has an IsDrillingTool property, or
            // the path is one segment whose StartPoint equals its EndPoint. Everything else goes
            // through toolPathNotDrilling, and closed paths then follow their NextLink chain.
            LinearToolPath ltp = null;
            if ((ltp = toolPath as LinearToolPath) != null && ltp.Strategy != null &&
                ltp.Strategy.IsReconstructed) {
                List<IList<DSegment2D>> output = new List<IList<DSegment2D>>();
                output.Add(DSegment2D.Duplicate(toolPath));
                return output;
            }
            // The drilling check reflects on the tool's runtime type, so only the presence of the
            // property matters, not its value.
            if (ltp != null && (ltp.Strategy.MainTool.GetType().GetProperty(ToolParameter.IsDrillingTool.Name) != null ||
                (ltp.Count == 1 && ltp.StartPoint == ltp.EndPoint))) {
                return toolPathIsDrilling(ltp);
            }
            var output2 = new List<IList<DSegment2D>>();
            output2.AddRange(toolPathNotDrilling(toolPath, materialThickness));
            // Linked closed toolpaths are appended to this output. For each link, the link path is
            // attached to the end of the current last group at the destination's starting height.
            // The destination's first group is appended to that same group, so no lift separates
            // them, and its later groups become new groups. The loop follows NextLink from each
            // destination until one has none.
            ClosedToolPath ctp = toolPath as ClosedToolPath;
            if (ctp != null) {
                LinkData linkData = ctp.NextLink;
                while (linkData != null) {
                    ctp = linkData.Destination.GetClosedToolPath(linkData.DestinationToolpathIndex);
                    DSegment2D[] desired =
                      new List<DSegment2D>(linkData.LinkPath).ToArray();
                    IList<IList<DSegment2D>> otherOutput = toolPathNotDrilling(ctp, materialThickness);
                    IList<DSegment2D> prevSegments = output2[output2.Count - 1];
                    // startDepth is the last Z2 of the group the link joins. endDepth is the first
                    // Z1 of the destination's output, or 0 when the destination produced no
                    // groups.
                    double startDepth = prevSegments[prevSegments.Count - 1].Z2;
                    double endDepth = otherOutput.Count > 0 ? otherOutput[0][0].Z1 : 0;
                    foreach (DSegment2D link in setLinkEdges(desired, startDepth, endDepth)) {
                        prevSegments.Add(link);
                    }
                    if (otherOutput.Count > 0) {
                        foreach (DSegment2D seg in otherOutput[0]) {
                            prevSegments.Add(seg);
                        }
                    }
                    for (int i = 1; i < otherOutput.Count; ++i) {
                        output2.Add(otherOutput[i]);
                    }
                    linkData = ctp.NextLink;
                }
            }
            return output2;
        }

        /// <summary>
        /// Returns the link path flat at endDepth. When startDepth and endDepth differ, it is
        /// preceded by a DLine3D at the first segment's P1 going from startDepth to endDepth. Arcs
        /// become DArc3D at endDepth and every other segment becomes a flat DLine3D. For example,
        /// startDepth -6 and endDepth -2 add a move from -6 up to -2 before the link.
        /// </summary>
        private static IList<DSegment2D> setLinkEdges(DSegment2D[] desired, double startDepth, double endDepth) {
            List<DSegment2D> firstAndLast = new List<DSegment2D>();
            if (startDepth != endDepth) {
                firstAndLast.Add(new DLine3D(desired[0].P1.X, desired[0].P1.Y, startDepth,
                    desired[0].P1.X, desired[0].P1.Y, endDepth));
            }
            foreach (DSegment2D seg in desired) {
                DArc2D arc = seg as DArc2D;
                if (arc != null) {
                    firstAndLast.Add(new DArc3D(arc, endDepth));
                } else {
                    firstAndLast.Add(new DLine3D(seg.P1.X, seg.P1.Y, endDepth,
                        seg.P2.X, seg.P2.Y, endDepth));
                }
            }
            return firstAndLast;
        }

        /// <summary>
        /// Engravings become a single group through dataToConv. LinearToolPaths go through
        /// GetNormalToolpathSegmentInfos, and each SegmentInfo group is reduced to its segments.
        /// Any other ToolPath type throws InvalidOperationException.
        /// </summary>
        private static IList<IList<DSegment2D>> toolPathNotDrilling(ToolPath e, double materialThickness) {
            Engraving eng;
            if ((eng = e as Engraving) != null) {
                IList<DSegment2D> engraveRes = dataToConv(eng);
                var engraveResContainer = new List<IList<DSegment2D>>();
                engraveResContainer.Add(engraveRes);
                return engraveResContainer;
            }
            LinearToolPath tp = e as LinearToolPath;
            if (tp == null) {
                throw new InvalidOperationException("GetToolpathOutputData must only be called on Engravings or LinearToolPaths");
            }
            List<IList<SegmentInfo>> segInfos = GetNormalToolpathSegmentInfos(tp, materialThickness);
            List<IList<DSegment2D>> res = new List<IList<DSegment2D>>();
            foreach (var list in segInfos) {
                res.Add(segInfosToDataToConv(list));
            }
            return res;
        }

        /// <summary>
        /// Turns a LinearToolPath into groups of SegmentInfo, each group one run cut without a
        /// lift. The steps are: base entries, one copy per depth level, bridge ordering and
        /// remapping for reversed paths, and per-level heights with bridges cut in. Then come ramp
        /// fix-ups between levels, trimming of a negative overburn on the final level, and
        /// splitting at lifts and level boundaries.
        /// </summary>
        public static List<IList<SegmentInfo>> GetNormalToolpathSegmentInfos(LinearToolPath toolPath, double materialThickness) {
            // A reconstructed strategy skips all depth processing. Every segment becomes a Normal
            // entry with its running index and StartPoint 0, all in one group.
            if (toolPath.Strategy.IsReconstructed) {
                var resReconstrutedRes = new List<IList<SegmentInfo>>();
                var frontList = new List<SegmentInfo>();
                resReconstrutedRes.Add(frontList);
                DSegment2D recSeg = null;
                var recIndex = 0;
                foreach (var segment in toolPath) {
                    recSeg = segment; var recIndexNow = recIndex; var recIndexNext = recIndex + 1;
                    recIndex = recIndexNext;
                    SegmentInfo recSegInfo = new SegmentInfo(recIndexNow, 0, recSeg);
                    recSegInfo.SegmentType = SegmentType.Normal;
                    frontList.Add(recSegInfo);
                }
                return resReconstrutedRes;
            }
            List<SegmentInfo> normContList = getBaseSegmentInfos(toolPath);
            // No base entries (for instance, a closed path whose lone lead-in entry was cleared)
            // means nothing to cut and an empty result.
            if (normContList.Count == 0) {
                return new List<IList<SegmentInfo>>();
            }
            bool calcLevelFinal = true;
            // calcLevelFinal is true, which under MaximumDepthPerPass adds one extra level that
            // stays flat at full depth.
            List<SegmentInfo>[] levelOutput = addToolAndCleanUpResults(normContList, toolPath, toolPath.Strategy,
                toolPath is ClosedToolPath, toolPath.IsCleanupPass, calcLevelFinal);
            double toolDepth = 0;
            double travellingHeight = Globals.DefaultTravellingHeight;
            // toolDepth is the main tool's Depth, or 0 without one; the unchecked cast expects a
            // double.
            object value = ToolParameter.GetPropertyValue(toolPath.Strategy.MainTool, ToolParameter.Depth.Name,
                typeof(double));
            if (value != null) {
                toolDepth = (double)value;
            }
            // With a cleanup pass configured and present, the main passes stop short of full depth
            // by its thickness, but only when the thickness is less than the depth. Depth 6 and
            // thickness 0.5 give 5.5, while thickness 7 leaves 6.
            if (toolPath.Strategy.CleanupPassParameters != null && toolPath.Strategy.CleanupPassParameters.HasCleanupPass && toolPath.CleanupPass != null) {
                if (toolPath.Strategy.CleanupPassParameters.CleanupPassThickness < toolDepth) {
                    toolDepth -= toolPath.Strategy.CleanupPassParameters.CleanupPassThickness;
                }
            }
            // depthCh records, by reflection, whether the main tool's type has a Depth property at
            // all. It gates the linear ramp fix-up and the per-level group split below.
            bool depthCh = toolPath.Strategy.MainTool.GetType().GetProperty(ToolParameter.Depth.Name) !=
                   null;
            bool reverse = false;
            // Only closed toolpaths honour ReverseDirection here, matching getBaseSegmentInfos.
            if (toolPath is ClosedToolPath) {
                value = ToolParameter.GetPropertyValue(toolPath.Strategy.MainTool, ToolParameter.ReverseDirection.Name,
                typeof(bool));
                if (value != null) {
                    reverse = (bool)value;
                }
            }
            // Bridges are handled in a new list, so reordering and remapping leave the toolpath's
            // own Bridges collection in its order.
            List<Bridge> bridgesDupOrder = new List<Bridge>(toolPath.Bridges);
            orderBridges(bridgesDupOrder, toolPath, toolPath is ClosedToolPath); // changes bridgesDupOrder
            // Bridges are positioned against the forward path, so for a reversed cut each one is
            // remapped. The walk finds the segment holding the bridge's far end, mirrors that
            // segment's index to Count - s - 1, and measures the start from the segment's other
            // end. With four segments 10 long and a bridge at segment 1, start 8, length 5: 5
            // exceeds the 2 left on segment 1, so 3 falls on segment 2. The new bridge gets
            // Segment 1 and StartPosition 7.
            if (reverse) {
                List<Bridge> newBridges = new List<Bridge>();
                foreach (var bridge in bridgesDupOrder) {
                    int sNowHelp = bridge.Segment;
                    var nextBridge = bridge.StartPosition;
                    var newLength = bridge.Length;
                    var Lengthssss = CydeDor.Methods.Length2D(toolPath[sNowHelp]);
                    while (newLength > Lengthssss - nextBridge) {
                        newLength -= Lengthssss - nextBridge;
                        nextBridge = 0;
                        ++sNowHelp;
                        if (sNowHelp == toolPath.Count) {
                            sNowHelp = 0;
                        }
                        Lengthssss = CydeDor.Methods.Length2D(toolPath[sNowHelp]);
                    }
                    Bridge newBridge = new Bridge();
                    newBridge.StartPosition = Lengthssss - nextBridge - newLength;
                    newBridge.Segment = toolPath.Count - sNowHelp - 1;
                    newBridge.Slope = bridge.Slope;
                    newBridge.Length = bridge.Length;
                    newBridge.Is2D = bridge.Is2D;
                    newBridge.Height = bridge.Height;
                    newBridges.Add(newBridge);
                }
                bridgesDupOrder = newBridges;
            }
            // cutWidth defaults to 0 without a CutWidth parameter; liftTools uses it to widen
            // every bridge.
            double cutWidth = 0;
            value = ToolParameter.GetPropertyValue(toolPath.Strategy.MainTool, ToolParameter.CutWidth.Name,
                typeof(double));
            if (value != null) {
                cutWidth = (double)value;
            }
            // Levels are spread from the strategy's StartingDepthAbsolute down to toolDepth.
            double currentHeightCached = toolPath.Strategy.StartingDepthAbsolute;
            IList<DSegment2D> currInOrder;
            // For a reversed path, bridges are measured against the list built by
            // DSegment2D.Duplicate and DSegment2D.Swap, in the same order the remapped bridges
            // use.
            if (reverse) {
                currInOrder = DSegment2D.Duplicate(toolPath);
                DSegment2D.Swap(currInOrder);
            } else {
                currInOrder = toolPath;
            }
            // Each level's height is where bridges on that level are cut from. For
            // MaximumDepthPerPass on a tool with Depth, the levels before the last step evenly
            // from -start by (toolDepth - start)/(levels - 1), and the last sits at -toolDepth.
            // Otherwise level i sits (i + 1)/levels of the way down. Start 0, toolDepth 6 and four
            // levels under MaximumDepthPerPass give -2, -4, -6 and -6.
            for (int i = 0; i < levelOutput.Length; ++i) {
                double currHeight;
                if (calcLevelFinal && toolPath.Strategy.RampingOption == RampingOptions.MaximumDepthPerPass && toolPath.Strategy.MainTool.GetType().GetProperty(ToolParameter.Depth.Name) != null) {
                    if (i != levelOutput.Length - 1) {
                        currHeight = -currentHeightCached - (double)(i + 1) / (levelOutput.Length - 1) * (toolDepth - currentHeightCached);
                    } else {
                        currHeight = -toolDepth;
                    }
                } else
                    currHeight = -currentHeightCached - (double)(i + 1) / levelOutput.Length * (toolDepth - currentHeightCached);
                // liftTools returns a new list for the level, with each ordered bridge cut in at
                // currHeight.
                levelOutput[i] = liftTools(levelOutput[i], currInOrder, bridgesDupOrder, travellingHeight, currHeight, materialThickness, 
                    cutWidth, toolPath is ClosedToolPath);
            }
            // Linear ramping on a closed path with several levels. Where a level does not start at
            // the height the previous level ended, its start is ramped down from that height over
            // (prevHeight - currHeight) / tan(RampingAngle). Going from -2 to -4 at 45 degrees
            // gives a ramp about 2 long. The heights never drop below a segment's existing Z.
            if (depthCh && toolPath.Strategy.RampingOption == RampingOptions.LinearRamping && levelOutput.Length > 1
                && toolPath is ClosedToolPath) {
                for (int i = 1; i < levelOutput.Length; ++i) {
                    double currHeight = -((i + 1) / (double)levelOutput.Length) * toolDepth;
                    double prevHeight = levelOutput[i - 1][levelOutput[i - 1].Count - 1].CurrentSegment.Z2;
                    if (levelOutput[i][0].CurrentSegment.Z1 == prevHeight) {
                        continue;
                    }
                    double rampingLength = (prevHeight - currHeight) / Math.Tan(toolPath.Strategy.RampingAngle / 180 * Math.PI);
                    toolpathAdaptiveDepth(levelOutput[i], rampingLength, currHeight, prevHeight, currHeight,
                        0, false);
                }
            }
            // Overburn trimming looks only at the last level and its last Overburn entry; an entry
            // at index 0 is not considered.
            List<SegmentInfo> lastLevel = levelOutput[levelOutput.Length - 1];
            int index = lastLevel.Count - 1;
            while (index > 0 && lastLevel[index].SegmentType != SegmentType.Overburn) {
                --index;
            }
            #region overburn
            // A negative StartPoint marks a negative overburn. The marker is removed and that much
            // length is taken off the end of the cut: whole segments go first, stopping at
            // lead-ins, then the next one is cut with GetUntil2D and its end height interpolated.
            // With overburn 3 and final segments 2 and 4 long, the 2-long one is removed, leaving
            // 1. The 4-long one is then cut to 3, ending three quarters of the way from Z1 to Z2.
            if (index >= 1 && lastLevel[index].StartPoint < 0) {
                double overburn = -lastLevel[index].StartPoint;
                lastLevel.RemoveAt(index);
                --index;
                double lastLength = CydeDor.Methods.Length2D(lastLevel[index].CurrentSegment);
                while (index >= 0 && lastLevel[index].SegmentType != SegmentType.LeadIn &&
                    overburn >= lastLength) {
                    lastLevel.RemoveAt(index);
                    overburn -= lastLength;
                    --index;
                    if (index >= 0) {
                        lastLength = CydeDor.Methods.Length2D(lastLevel[index].CurrentSegment);
                    }
                }
                if (index >= 0 && lastLevel[index].SegmentType != SegmentType.LeadIn && overburn >= 0) {
                    double cutOffPosition = lastLength - overburn;
                    double cutOffStartHeight = lastLevel[index].CurrentSegment.Z1;
                    double cutOffEndHeight = lastLevel[index].CurrentSegment.Z2;
                    double ch = cutOffStartHeight + (cutOffEndHeight - cutOffStartHeight) * cutOffPosition /
                        lastLength;
                    lastLevel[index].CurrentSegment = CydeDor.Methods.GetUntil2D(lastLevel[index].CurrentSegment,
                        lastLength - overburn);
                    setHeights(lastLevel, ref index, cutOffStartHeight, ch, false);
                }
            }
            #endregion
            // Final grouping. A new group starts at each level boundary when the tool has Depth
            // and ramping is not MinimumXYPath, and at every lift entry. Lift and travel entries
            // are left out, so each group is one continuous cut.
            List<IList<SegmentInfo>> resResult = new List<IList<SegmentInfo>>();
            List<SegmentInfo> curr = new List<SegmentInfo>();
            for (int i = 0; i < levelOutput.Length; ++i) {
                if (i > 0) {
                    if (depthCh && toolPath.Strategy.RampingOption != RampingOptions.MinimumXYPath && curr.Count > 0) {
                        resResult.Add(curr);
                        curr = new List<SegmentInfo>();
                    }
                }
                foreach (var si in levelOutput[i]) {
                    if (si.IsLift) {
                        if (curr.Count > 0) {
                            resResult.Add(curr);
                            curr = new List<SegmentInfo>();
                        }
                    } else if (!si.IsTravel) {
                        curr.Add(si);
                    }
                }
            }
            if (curr.Count > 0) {
                resResult.Add(curr);
            }
            return resResult;
        }

        /// <summary>
        /// Merges overlapping 2D bridges until no pair changes. Scanning from the end, the first
        /// mergeable pair (i, j) with j &lt; i is replaced by the merged bridge at j, and the scan
        /// starts over. Removing index i before j keeps j valid. Bridges that are not 2D are left
        /// as they are.
        /// </summary>
        private static void orderBridges(List<Bridge> e, LinearToolPath toolPath, bool isClosedTP) {
            bool changed;
            do {
                changed = false;
                for (int i = e.Count - 1; i > 0 && !changed; --i) {
                    if (!e[i].Is2D) {
                        continue;
                    }
                    for (int j = i - 1; j >= 0; --j) {
                        if (!e[j].Is2D) {
                            continue;
                        }
                        Bridge k = orderBridgesTwoBridges(e[i], e[j], toolPath, isClosedTP);
                        if (k == null) {
                            continue;
                        }
                        e.RemoveAt(i);
                        e.RemoveAt(j);
                        e.Insert(j, k);
                        changed = true;
                        break;
                    }
                }
            } while (changed);
        }
        private static Bridge orderBridgesTwoBridges(Bridge bridge1, Bridge bridge2, LinearToolPath toolPath, bool isClosedTP) {
            // Widens each bridge by half the main tool's cut width on both sides. The start moves
            // back by half, and the end lies Length plus half beyond the start, stepped with
            // GetNextPoint so segment boundaries are crossed. If bridge2's widened start lies in
            // bridge1's widened span, bridge1 is returned when it also covers bridge2's widened
            // end; otherwise a copy is lengthened to where bridge2 ends. The same is then tried
            // the other way round, and null means no overlap.
            double cutWidth = 0.0;
            if (toolPath.Strategy != null && toolPath.Strategy.MainTool != null) {
                object value = ToolParameter.GetPropertyValue(toolPath.Strategy.MainTool, ToolParameter.CutWidth.Name, typeof(double));
                if (value != null) {
                    cutWidth = (double)value;
                }
            }
            double halfCutWidth = cutWidth / 2;
            int bridge1PositiveSegment;
            double bridge1PositivePosition;
            GetNextPoint(toolPath, bridge1.Segment, bridge1.StartPosition, -halfCutWidth, out bridge1PositiveSegment, out bridge1PositivePosition);
            int bridge1NegativeSegment;
            double bridge1NegativePosition;
            GetNextPoint(toolPath, bridge1.Segment, bridge1.StartPosition, bridge1.Length + halfCutWidth, out bridge1NegativeSegment, out bridge1NegativePosition);
            int bridge2PositiveSegment;
            double bridge2PositivePosition;
            GetNextPoint(toolPath, bridge2.Segment, bridge2.StartPosition, -halfCutWidth, out bridge2PositiveSegment, out bridge2PositivePosition);
            int bridge2NegativeSegment;
            double bridge2NegativePosition;
            GetNextPoint(toolPath, bridge2.Segment, bridge2.StartPosition, bridge2.Length + halfCutWidth, out bridge2NegativeSegment, out bridge2NegativePosition);
            if (isSegAndDistApproximatelyInOrder(bridge1PositiveSegment, bridge1PositivePosition, bridge1NegativeSegment, bridge1NegativePosition,
                    bridge2PositiveSegment, bridge2PositivePosition, isClosedTP)) {
                if (isSegAndDistApproximatelyInOrder(bridge1PositiveSegment, bridge1PositivePosition, bridge1NegativeSegment, bridge1NegativePosition,
                        bridge2NegativeSegment, bridge2NegativePosition, isClosedTP)) {
                    return bridge1;
                } else {
                    Bridge newBridge = new Bridge(bridge1);
                    int segment;
                    double position;
                    GetNextPoint(toolPath, bridge2.Segment, bridge2.StartPosition, bridge2.Length, out segment, out position);
                    // The new length runs from bridge1's own start to bridge2's unwidened end.
                    // Bridge1 at segment 0 position 2 and bridge2 ending at segment 0 position 9
                    // give length 7.
                    newBridge.Length = distanceBetween(bridge1.Segment, bridge1.StartPosition, segment, position, toolPath);
                    return newBridge;
                }
            }
            if (isSegAndDistApproximatelyInOrder(bridge2PositiveSegment, bridge2PositivePosition, bridge2NegativeSegment, bridge2NegativePosition, 
                    bridge1PositiveSegment, bridge1PositivePosition, isClosedTP)) {
                if (isSegAndDistApproximatelyInOrder(bridge2PositiveSegment, bridge2PositivePosition, bridge2NegativeSegment, bridge2NegativePosition, 
                    bridge1NegativeSegment, bridge1NegativePosition, isClosedTP)) {
                    return bridge2;
                }
                Bridge newBridge = new Bridge(bridge2);
                int segment;
                double position;
                GetNextPoint(toolPath, bridge1.Segment, bridge1.StartPosition, bridge1.Length, out segment, out position);
                newBridge.Length = distanceBetween(bridge2.Segment, bridge2.StartPosition, segment, position, toolPath);
                return newBridge;
            }
            return null;
        }
        /// <summary>
        /// Forward distance along the path from one (segment, position) to another, wrapping from
        /// the last segment to index 0. On one segment it is the difference, or the whole path
        /// length minus the backward gap when the end lies behind the start. With three segments 10
        /// long: (0, 2) to (0, 7) is 5, (0, 7) to (0, 2) is 25, and (0, 8) to (2, 3) is 2 + 10 + 3
        /// = 15.
        /// </summary>
        private static double distanceBetween(int bridgeAStart, double bridgeAStartPosition, int bridgeAEnd, double bridgeAEndPosition, IList<DSegment2D> toolPath) {
            double ret = 0;
            if (bridgeAStart == bridgeAEnd) {
                if (bridgeAStartPosition <= bridgeAEndPosition) {
                    return bridgeAEndPosition - bridgeAStartPosition;
                } else {
                    return CydeDor.Methods.Length2D(toolPath) - (bridgeAStartPosition - bridgeAEndPosition);
                }
            }
            ret = CydeDor.Methods.Length2D(toolPath[bridgeAStart]) - bridgeAStartPosition;
            ++bridgeAStart;
            if (bridgeAStart == toolPath.Count) {
                bridgeAStart = 0;
            }
            while (bridgeAStart != bridgeAEnd) {
                ret += CydeDor.Methods.Length2D(toolPath[bridgeAStart]);
                ++bridgeAStart;
                if (bridgeAStart == toolPath.Count) {
                    bridgeAStart = 0;
                }
            }
            ret += bridgeAEndPosition;
            return ret;
        }
        /// <summary>
        /// Returns whether a given point lies between a start and an end position along the toolpath, wrapping around on closed toolpaths.
        /// </summary>
        /// <param name="routingSegment"></param>
        /// <param name="routingPosition"></param>
        /// <param name="bridgeEndSegment"></param>
        /// <param name="bridgeEndPosition"></param>
        /// <param name="otherPositiveSegment"></param>
        /// <param name="otherPositivePosition"></param>
        /// <param name="isClosedTP"></param>
        /// <returns></returns>
        private static bool isSegAndDistApproximatelyInOrder(int routingSegment, double routingPosition, int bridgeEndSegment, double bridgeEndPosition, 
            int otherPositiveSegment, double otherPositivePosition, bool isClosedTP) {
            // Open path: plain lexicographic order on (segment, position), inclusive at both ends.
            // The span from (1, 5) to (3, 0) holds (2, 9) but not (3, 1).
            if (!isClosedTP) {
                if (otherPositiveSegment < routingSegment || otherPositiveSegment == routingSegment && otherPositivePosition < routingPosition) {
                    return false;
                }
                if (otherPositiveSegment > bridgeEndSegment || otherPositiveSegment == bridgeEndSegment && otherPositivePosition > bridgeEndPosition) {
                    return false;
                }
                return true;
            }
            // Closed path: the span may wrap past the last segment. A point at or after the start
            // is inside if it comes before the end, or if the end wraps behind the start. A point
            // before the start is inside only if the span wraps and the point is not past the end.
            // For example, the span from (3, 5) to (1, 2) holds (0, 4), because end segment 1 lies
            // behind the start and after the point's segment.
            if (otherPositiveSegment > routingSegment || otherPositiveSegment == routingSegment && otherPositivePosition >= routingPosition) {
                if (otherPositiveSegment < bridgeEndSegment) {
                    return true;
                }
                if (otherPositiveSegment == bridgeEndSegment) {
                    return otherPositivePosition <= bridgeEndPosition;
                }
                if (bridgeEndSegment >= routingSegment) {
                    return bridgeEndSegment == routingSegment && bridgeEndPosition < routingPosition;
                }
                return true;
            }
            if (bridgeEndSegment > routingSegment || bridgeEndSegment == routingSegment && bridgeEndPosition >= routingPosition) {
                return false;
            }
            if (bridgeEndSegment <= otherPositiveSegment) {
                return bridgeEndSegment == otherPositiveSegment && bridgeEndPosition >= otherPositivePosition;
            }
            return true;
        }

        /// <summary>
        /// Given an input engraving, returns a list of segments that will describe this engraving in final output.
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private static IList<DSegment2D> dataToConv(Engraving e) {
            // Wraps the engraving in moves at its start and end points' X and Y. First a DLine3D
            // from DefaultPlungeStartHeight down to the start Z when that Z is lower, then every
            // segment passed through DSegment2D.Duplicate, then a move from the end Z back up. The
            // engraving is enumerated through a cast to List<DSegment2D>.
            List<DSegment2D> result = new List<DSegment2D>();
            DPoint3D startPoint = e.StartPoint;
            if (startPoint.Z < Globals.DefaultPlungeStartHeight) {
                result.Add(new DLine3D(startPoint.X, startPoint.Y, Globals.DefaultPlungeStartHeight, startPoint.X, startPoint.Y, startPoint.Z));
            }
            foreach (DSegment2D seg in (List<DSegment2D>)e) {
                result.Add(DSegment2D.Duplicate(seg));
            }
            DPoint3D endPoint = e.EndPoint;
            if (endPoint.Z < Globals.DefaultPlungeStartHeight) {
                result.Add(new DLine3D(endPoint.X, endPoint.Y, endPoint.Z, endPoint.X, endPoint.Y, Globals.DefaultPlungeStartHeight));
            }
            return result;
        }

        private static IList<IList<DSegment2D>> toolPathIsDrilling(LinearToolPath toolPath) {
            // Same hole cycle as the public GetPrePiercingData, but the settings come from the
            // main tool. A missing RedrawHeight falls back to Globals.DefaultRedrawHeight instead
            // of 0. The result is one group at the toolpath's StartPoint.
            List<IList<DSegment2D>> e = new List<IList<DSegment2D>>();
            double depth = 0;
            double redrawHeight = 0;
            int numPasses = 1;
            object value =
                ToolParameter.GetPropertyValue(toolPath.Strategy.MainTool, ToolParameter.Depth.Name, typeof(double));
            if (value is double) {
                depth = (double)value;
            }
            value = ToolParameter.GetPropertyValue(toolPath.Strategy.MainTool, ToolParameter.RedrawHeight.Name,
                typeof(double));
            if (value is double) {
                redrawHeight = (double)value;
            } else {
                redrawHeight = Globals.DefaultRedrawHeight;
            }
            value = ToolParameter.GetPropertyValue(toolPath.Strategy.MainTool, ToolParameter.NumberOfPasses.Name,
                typeof(int));
            if (value is int) {
                numPasses = (int)value;
            }
            e.Add(GetPrePiercingData(depth, redrawHeight, numPasses, toolPath.StartPoint));
            return e;
        }

        /// <summary>
        /// Takes in a list of SegmentInfo and returns the 2D segments of those within it.
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private static List<DSegment2D> segInfosToDataToConv(IList<SegmentInfo> e) {
            // Entries with a null segment, such as a negative-overburn marker, are dropped.
            List<DSegment2D> final = new List<DSegment2D>();
            foreach (var x in e) {
                if (x.CurrentSegment != null) {
                    final.Add(x.CurrentSegment);
                }
            }
            return final;
        }

        /// <summary>
        /// Given a LinearToolpath, returns a list of SegmentInfos based on its segments that can be used to generate final results. Leadin, leadout and overburn handled.
        /// </summary>
        /// <param name="toolPath"></param>
        /// <returns></returns>
        internal static List<SegmentInfo> getBaseSegmentInfos(LinearToolPath toolPath) {
            // Builds the flat entry list for one pass. A closed path gives lead-in entries, the
            // loop starting at StartSegmentNumber and StartPositionOnSegment, overburn entries,
            // then lead-out entries. An open path gives each segment with its index. Short, flat
            // arcs are turned into lines at the end.
            List<SegmentInfo> res = new List<SegmentInfo>();
            ClosedToolPath ctp;
            if ((ctp = toolPath as ClosedToolPath) != null) {
                bool toInverse = false;
                object value = ToolParameter.GetPropertyValue(toolPath.Strategy.MainTool,
                    ToolParameter.ReverseDirection.Name, typeof(bool));
                if (value != null) {
                    toInverse = (bool)value;
                }
                IList<DSegment2D> disLeadin = ctp.LeadinSegments;
                if (disLeadin != null) {
                    // With prepiercing, the lead-in goes through GetRemainderAfter2D with the
                    // PrepierceOffset. This happens only when the lead-in has length and the
                    // offset is positive.
                    if (disLeadin.Count > 0 && (toolPath.Strategy.HasPrePiercing) && (toolPath.Strategy.PrepiercingTool != null) &&
                    CydeDor.Methods.Length2D(disLeadin) > 0) {
                        double overburnValue = 0.0;
                        object value4 = ToolParameter.GetPropertyValue(toolPath.Strategy.PrepiercingTool,
                            ToolParameter.PrepierceOffset.Name, typeof(double));
                        if (value4 != null) {
                            overburnValue = (double)value4;
                        }
                        if (overburnValue > 0.0) {
                            disLeadin = CydeDor.Methods.GetRemainderAfter2D(disLeadin, overburnValue);
                        }
                    }
                }
                // Without lead-in segments, a LeadIn entry with a null segment is added so that
                // index 0 is always a LeadIn. It is filled in, or the list cleared, at the end.
                if (disLeadin != null && disLeadin.Count != 0) {
                    foreach (var seg in disLeadin) {
                        SegmentInfo si = new SegmentInfo();
                        si.CurrentSegment = seg;
                        si.SegmentType = SegmentType.LeadIn;
                        res.Add(si);
                    }
                } else {
                    SegmentInfo overburnezClear = new SegmentInfo();
                    overburnezClear.CurrentSegment = null;
                    overburnezClear.SegmentType = SegmentType.LeadIn;
                    res.Add(overburnezClear);
                }
                // Reversed cut: the loop is listed backwards from the start position, each piece
                // passed through Swap, and SegmentIndex mirrored to Count - i - 1 to match the
                // remapped bridges. With 4 segments and start segment 2 at position 3, the order
                // is: the part of segment 2 before 3 (index 1), segments 1, 0 and 3 (indices 2, 3,
                // 0), then the rest of segment 2 (index 1).
                if (toInverse) {
                    DSegment2D curr = ctp[ctp.StartSegmentNumber];
                    double currPos = ctp.StartPositionOnSegment;
                    double segLength = CydeDor.Methods.Length2D(curr);
                    if (currPos > 0) {
                        DSegment2D additionalSegInfo = CydeDor.Methods.GetUntil2D(curr, currPos);
                        additionalSegInfo.Swap();
                        // Its StartPoint is the segment length minus currPos, because in the
                        // mirrored segment this piece begins that far from the start.
                        res.Add(new SegmentInfo(ctp.Count - ctp.StartSegmentNumber - 1, CydeDor.Methods.Length2D(curr) - currPos, additionalSegInfo));
                    }
                    for (int i = ctp.StartSegmentNumber - 1; i >= 0; --i) {
                        DSegment2D b4npMainPath = DSegment2D.Duplicate(toolPath[i]);
                        b4npMainPath.Swap();
                        res.Add(new SegmentInfo(ctp.Count - i - 1, 0, b4npMainPath));
                    }
                    for (int i = ctp.Count - 1; i > ctp.StartSegmentNumber; --i) {
                        DSegment2D b4npOwnPath = DSegment2D.Duplicate(toolPath[i]);
                        b4npOwnPath.Swap();
                        res.Add(new SegmentInfo(ctp.Count - i - 1, 0, b4npOwnPath));
                    }
                    if (currPos < segLength) {
                        DSegment2D endOfCurrPath = CydeDor.Methods.GetRemainderAfter2D(curr, currPos);
                        endOfCurrPath.Swap();
                        res.Add(new SegmentInfo(ctp.Count - ctp.StartSegmentNumber - 1, 0, endOfCurrPath));
                    }
                } else {
                    // Forward cut: the rest of the start segment from StartPositionOnSegment, the
                    // segments after it, those before it, then the part of the start segment
                    // before that position, so the loop closes where it began. Four segments
                    // starting at segment 2 position 3 give segment 2 from 3, then segments 3, 0
                    // and 1, then segment 2 up to 3. Zero-length pieces at either end are left
                    // out.
                    DSegment2D currOfCurrentPath = ctp[ctp.StartSegmentNumber];
                    double currPosOfCurrPath = ctp.StartPositionOnSegment;
                    double segLengthOfCurrPath = CydeDor.Methods.Length2D(currOfCurrentPath);
                    if (segLengthOfCurrPath > currPosOfCurrPath) {
                        res.Add(new SegmentInfo(ctp.StartSegmentNumber, currPosOfCurrPath, CydeDor.Methods.GetRemainderAfter2D(currOfCurrentPath, currPosOfCurrPath)));
                    }
                    for (int i = ctp.StartSegmentNumber + 1; i < toolPath.Count; ++i) {
                        res.Add(new SegmentInfo(i, 0, toolPath[i]));
                    }
                    for (int i = 0; i < ctp.StartSegmentNumber; ++i) {
                        res.Add(new SegmentInfo(i, 0, toolPath[i]));
                    }
                    if (currPosOfCurrPath > 0) {
                        res.Add(new SegmentInfo(ctp.StartSegmentNumber, 0, CydeDor.Methods.GetUntil2D(currOfCurrentPath, currPosOfCurrPath)));
                    }
                }
                // Positive overburn repeats the start of the cut. Whole entries after the lead-ins
                // are copied as Overburn until the remaining length is shorter than the next
                // entry, which is then cut with GetUntil2D. Overburn 5 over entries 3 and 4 long
                // copies the first whole and the first 2 of the second. An overburn longer than
                // the path throws InvalidOperationException.
                double overburn = ctp.GetOverburn();
                if (overburn > 0) {
                    double left = overburn;
                    int index = 0;
                    while (res[index].SegmentType == SegmentType.LeadIn) {
                        ++index;
                    }
                    double lengthW = CydeDor.Methods.Length2D(res[index].CurrentSegment);
                    while (left >= lengthW) {
                        SegmentInfo x = new SegmentInfo(res[index].SegmentIndex, res[index].StartPoint,
                            DSegment2D.Duplicate(res[index].CurrentSegment));
                        x.SegmentType = SegmentType.Overburn;
                        res.Add(x);
                        ++index;
                        left -= lengthW;
                        if (left > 0 && index >= res.Count) {
                            throw new InvalidOperationException("The size of the toolpath is smaller than the amount of overburn to be cut. Cannot proceed.");
                        }
                        lengthW = CydeDor.Methods.Length2D(res[index].CurrentSegment);
                    }
                    if (left > 0) {
                        SegmentInfo x = new SegmentInfo(res[index].SegmentIndex, res[index].StartPoint,
                            CydeDor.Methods.GetUntil2D(res[index].CurrentSegment, left));
                        x.SegmentType = SegmentType.Overburn;
                        res.Add(x);
                    }
                } else if (overburn < 0) {
                    res.Add(new SegmentInfo(ctp.StartSegmentNumber, overburn, null));
                    res[res.Count - 1].SegmentType = SegmentType.Overburn;
                }
                // Lead-out segments come last, as LeadOut entries.
                IList<DSegment2D> leadout = ctp.LeadoutSegments;
                if (leadout != null && leadout.Count > 0) {
                    foreach (var seg in leadout) {
                        SegmentInfo si = new SegmentInfo();
                        si.CurrentSegment = seg;
                        si.SegmentType = SegmentType.LeadOut;
                        res.Add(si);
                    }
                }
                // The null lead-in entry becomes a zero-length DLine2D at the next entry's P1.
                // When nothing followed it, the whole list is emptied.
                if (res[0].CurrentSegment == null) {
                    if (res.Count > 1) {
                        res[0].CurrentSegment = new DLine2D(res[1].CurrentSegment.P1, res[1].CurrentSegment.P1);
                    } else {
                        res.Clear();
                    }
                }
            } else {
                // Open paths get no lead-in, lead-out or overburn here; each segment keeps its own
                // index. The cast requires the toolpath to be a List<DSegment2D>.
                int index = 0;
                foreach (var seg in (List<DSegment2D>)toolPath) {
                    res.Add(new SegmentInfo(index++, 0, seg));
                }
            }
            // An arc whose chord, and chord times |Bulge|, are both under
            // Globals.OutputArcThreshold is replaced by a DLine2D between the same points.
            foreach (var si in res) {
                DArc2D arc = si.CurrentSegment as DArc2D;
                if (arc != null) {
                    double length = DPoint2D.Distance(arc.P1, arc.P2);
                    if (length < Globals.OutputArcThreshold && length * Math.Abs(arc.Bulge) < Globals.OutputArcThreshold) {
                        si.CurrentSegment = new DLine2D(arc.P1, arc.P2);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Builds the levels of a toolpath at its different depths, including leadins, leadouts and ramping. Returns one list of SegmentInfos per depth.
        /// </summary>
        /// <param name="normalContour"></param>
        /// <param name="toolPath"></param>
        /// <param name="strategy"></param>
        /// <param name="isClosedTP"></param>
        /// <param name="cleanup"></param>
        /// <param name="calculateLevelFinal"></param>
        /// <returns></returns>
        internal static List<SegmentInfo>[] addToolAndCleanUpResults(List<SegmentInfo> normalContour, IList<DSegment2D> toolPath,
            ToolpathingStrategy strategy, bool isClosedTP, bool cleanup, bool calculateLevelFinal) {
            // Works out how many levels to cut and at which heights, builds each with
            // levelAtDepth, then adds lead-in, lead-out and ramps by ramping option.
            // NumberOfPasses and Depth come from the main tool, with defaults 1 and 0. For a pass
            // that is not itself a cleanup, Depth is reduced by the cleanup thickness when that is
            // smaller. The option held in rampingStorage can switch from LinearRamping to
            // MaximumDepthPerPass.
            int levelCalcCache = 1;
            double levelCache = 0;
            bool rampLeadinValue = false;
            bool checkDepthCh = strategy.MainTool.GetType().GetProperty(ToolParameter.Depth.Name) !=
                   null;
            RampingOptions rampingStorage = strategy.RampingOption;
            object value =
               ToolParameter.GetPropertyValue(strategy.MainTool, ToolParameter.NumberOfPasses.Name,
               typeof(int));
            if (value != null) {
                levelCalcCache = (int)value;
            }
            value =
               ToolParameter.GetPropertyValue(strategy.MainTool, ToolParameter.Depth.Name,
               typeof(double));
            if (value != null) {
                levelCache = (double)value;
            }
            if (strategy.CleanupPassParameters != null && strategy.CleanupPassParameters.HasCleanupPass && !cleanup && strategy.CleanupPassParameters.CleanupPassThickness < levelCache) {
                levelCache -= strategy.CleanupPassParameters.CleanupPassThickness;
            }
            value = ToolParameter.GetPropertyValue(strategy.MainTool, ToolParameter.RampLeadin.Name,
                typeof(bool));
            if (value != null) {
                rampLeadinValue = (bool)value;
            }
            double startingDepthAugValue = strategy.StartingDepthAbsolute;
            // If the tool type has no Depth property, the ramping option is not consulted and the
            // pass count is used as it is.
            if (checkDepthCh) {
                switch (rampingStorage) {
                    case RampingOptions.MinimumXYPath:
                    break;
                    case RampingOptions.LinearRamping:
                    // LinearRamping checks whether one pass fits in a ramp. totalLength is the
                    // path length times tan(RampingAngle). When the depth per pass reaches it, the
                    // option becomes MaximumDepthPerPass with depth / totalLength levels (at least
                    // 1), plus the final level. Path length 10 at 45 degrees gives about 10; depth
                    // 30 over 2 passes is 15 per pass, so 3 levels plus 1 are used. A zero angle
                    // is replaced by 45 and written back to the strategy.
                    double fullLength = CydeDor.Methods.Length2D(toolPath);
                    double fillAngle = strategy.RampingAngle;
                    if (fillAngle == 0) {
                        fillAngle = 45;
                        strategy.RampingAngle = 45;
                    }
                    double totalLength = fullLength * Math.Tan(fillAngle / 180 * Math.PI);
                    double depthPerPass = levelCache / levelCalcCache;
                    if (depthPerPass >= totalLength) {
                        rampingStorage = RampingOptions.MaximumDepthPerPass;
                        levelCalcCache = Math.Max((int)(levelCache / totalLength), 1);
                        if (calculateLevelFinal) {
                            ++levelCalcCache;
                        }
                    }
                    break;
                    // MaximumDepthPerPass gets one extra level when calculateLevelFinal is set,
                    // cut flat at full depth.
                    case RampingOptions.MaximumDepthPerPass:
                    if (calculateLevelFinal) {
                        ++levelCalcCache;
                    }
                    break;
                    default:
                    throw new InvalidOperationException("RampingOption of unknown type:" + rampingStorage);
                }
            }
            List<SegmentInfo>[] output = new List<SegmentInfo>[levelCalcCache];
            double previousHeight = 0;
            // With calculateLevelFinal and MaximumDepthPerPass, levels step evenly to full depth
            // over all but the last, which repeats full depth. Otherwise level i sits at -start -
            // (i + 1)/levels × (depth - start). Depth 6, start 0 and three levels give -2, -4 and
            // -6.
            for (int i = 0; i < levelCalcCache; ++i) {
                double currentHeight;
                if (calculateLevelFinal && rampingStorage == RampingOptions.MaximumDepthPerPass) {
                    if (i < levelCalcCache - 1) {
                        currentHeight = -(double)(i + 1) / (levelCalcCache - 1) * levelCache;
                    } else {
                        currentHeight = -levelCache;
                    }
                } else {
                    currentHeight = -startingDepthAugValue - (double)(i + 1) / levelCalcCache * (levelCache - startingDepthAugValue);
                }
                output[i] = levelAtDepth(normalContour, currentHeight);
                // Only closed paths get lead-ins, lead-outs and ramps; open paths keep flat
                // levels.
                if (isClosedTP) {
                    switch (rampingStorage) {
                        // MinimumXYPath: every level gets its own lead-in and lead-out.
                        case RampingOptions.MinimumXYPath:
                        addLeadin(output[i], normalContour, currentHeight, rampLeadinValue);
                        addLeadout(output[i], normalContour, currentHeight);
                        break;
                        // LinearRamping: the first level gets the lead-in and the last the
                        // lead-out. Every other level starts with a ramp from the previous height
                        // over |height change| / tan(RampingAngle), so a step of 2 at 45 degrees
                        // ramps over about 2.
                        case RampingOptions.LinearRamping:
                        if (i == output.Length - 1) {
                            addLeadout(output[i], normalContour, currentHeight);
                        }
                        if (i == 0) {
                            addLeadin(output[i], normalContour, currentHeight, rampLeadinValue);
                        } else {
                            double rampLength = Math.Abs(currentHeight - previousHeight) / Math.Tan(strategy.RampingAngle * Math.PI / 180);
                            int rampStart = 0;
                            rampLevel(output[i], rampLength, previousHeight, currentHeight, ref rampStart);
                        }
                        break;
                        // MaximumDepthPerPass: the first level's lead-in is added at height 0.
                        // Every level except the final flat one is ramped from the previous height
                        // over the full path length, starting at index 0.
                        case RampingOptions.MaximumDepthPerPass:
                        if (i == output.Length - 1) {
                            addLeadout(output[i], normalContour, currentHeight);
                        }
                        if (i == 0) {
                            addLeadin(output[i], normalContour, 0, rampLeadinValue);
                        }
                        if (!calculateLevelFinal || i != output.Length - 1) {
                            double passLength = CydeDor.Methods.Length2D(toolPath);
                            int passStart = 0;
                            rampLevel(output[i], passLength, previousHeight, currentHeight, ref passStart);
                        }
                        break;
                        default:
                        throw new InvalidOperationException("RampingOption of unknown type:" + rampingStorage);
                    }
                }
                previousHeight = currentHeight;
            }
            return output;
        }

        /// <summary>
        /// Copies only the Normal entries into new SegmentInfo objects and makes each flat at
        /// depth; lead-ins, lead-outs and overburn are added later. With both heights equal, arcs
        /// stay single DArc3D entries.
        /// </summary>
        private static List<SegmentInfo> levelAtDepth(List<SegmentInfo> normalContour, double depth) {
            List<SegmentInfo> level = new List<SegmentInfo>();
            foreach (var si in normalContour) {
                if (si.SegmentType != SegmentType.Normal) {
                    continue;
                }
                level.Add(new SegmentInfo(si.SegmentIndex, si.StartPoint, si.CurrentSegment));
                int index = level.Count - 1;
                setHeights(level, ref index, depth, depth, false);
            }
            return level;
        }

        private static void addLeadin(List<SegmentInfo> level, List<SegmentInfo> normalContour, double depth, bool rampLeadin) {
            // Ramped lead-in: the leading LeadIn entries descend from
            // Globals.DefaultPlungeStartHeight to depth. Each takes a share of the drop in
            // proportion to its length, and the last ends exactly at depth. With lead-ins 2 and 6
            // long, start height 1 and depth -7, the first goes from 1 to -1 and the second from
            // -1 to -7.
            if (rampLeadin) {
                double leadinLength = 0;
                List<SegmentInfo> leadins = new List<SegmentInfo>();
                foreach (var si in normalContour) {
                    if (si.SegmentType != SegmentType.LeadIn) {
                        break;
                    }
                    leadinLength += CydeDor.Methods.Length2D(si.CurrentSegment);
                    leadins.Add(si);
                }
                if (leadins.Count == 0) {
                    return;
                }
                if (leadins.Count == 1) {
                    SegmentInfo single = new SegmentInfo();
                    single.StartPoint = leadins[0].StartPoint;
                    single.SegmentIndex = leadins[0].SegmentIndex;
                    single.SegmentType = SegmentType.LeadIn;
                    single.CurrentSegment = leadins[0].CurrentSegment;
                    level.Insert(0, single);
                    int singleIndex = 0;
                    setHeights(level, ref singleIndex, Globals.DefaultPlungeStartHeight, depth, false);
                    return;
                }
                SegmentInfo lastLeadin = leadins[leadins.Count - 1];
                leadins.RemoveAt(leadins.Count - 1);
                int index = 0;
                double height = Globals.DefaultPlungeStartHeight;
                foreach (var leadin in leadins) {
                    SegmentInfo si = new SegmentInfo();
                    si.StartPoint = leadin.StartPoint;
                    si.SegmentIndex = leadin.SegmentIndex;
                    si.SegmentType = SegmentType.LeadIn;
                    si.CurrentSegment = leadin.CurrentSegment;
                    level.Insert(index, si);
                    double nextHeight = height + CydeDor.Methods.Length2D(si.CurrentSegment) / leadinLength * (depth - Globals.DefaultPlungeStartHeight);
                    // setHeights can split an arc into several entries and moves index to the last
                    // of them, so the next lead-in is inserted after it.
                    setHeights(level, ref index, height, nextHeight, false);
                    height = nextHeight;
                    ++index;
                }
                SegmentInfo last = new SegmentInfo();
                last.StartPoint = lastLeadin.StartPoint;
                last.SegmentIndex = lastLeadin.SegmentIndex;
                last.SegmentType = SegmentType.LeadIn;
                last.CurrentSegment = lastLeadin.CurrentSegment;
                level.Insert(index, last);
                setHeights(level, ref index, height, depth, false);
                return;
            }
            // Flat lead-in: the LeadIn entries are inserted at depth. When depth is below
            // DefaultPlungeStartHeight, a DLine3D at the first entry's P1 from that height down to
            // depth is put in front.
            if (normalContour.Count == 0) {
                return;
            }
            int source = 0;
            int target = 0;
            while (source < normalContour.Count && normalContour[source].SegmentType == SegmentType.LeadIn) {
                SegmentInfo si = new SegmentInfo();
                si.StartPoint = normalContour[source].StartPoint;
                si.SegmentIndex = normalContour[source].SegmentIndex;
                si.SegmentType = SegmentType.LeadIn;
                si.CurrentSegment = normalContour[source].CurrentSegment;
                level.Insert(target, si);
                setHeights(level, ref target, depth, depth, false);
                ++source;
                ++target;
            }
            if (depth < Globals.DefaultPlungeStartHeight) {
                SegmentInfo plunge = new SegmentInfo();
                plunge.StartPoint = normalContour[0].StartPoint;
                plunge.SegmentIndex = normalContour[0].SegmentIndex;
                plunge.SegmentType = SegmentType.LeadIn;
                DPoint2D p1 = normalContour[0].CurrentSegment.P1;
                plunge.CurrentSegment = new DLine3D(p1.X, p1.Y, Globals.DefaultPlungeStartHeight, p1.X, p1.Y, depth);
                level.Insert(0, plunge);
            }
        }

        /// <summary>
        /// Appends copies of the LeadOut and Overburn entries, flat at depth and in their original
        /// order, only when the contour starts with a LeadIn entry. A negative-overburn marker with
        /// a null segment is copied without heights.
        /// </summary>
        private static void addLeadout(List<SegmentInfo> level, List<SegmentInfo> normalContour, double depth) {
            foreach (var si in normalContour) {
                if (si.SegmentType != SegmentType.LeadOut && si.SegmentType != SegmentType.Overburn) {
                    continue;
                }
                if (normalContour[0].SegmentType != SegmentType.LeadIn) {
                    continue;
                }
                SegmentInfo copy = new SegmentInfo();
                copy.StartPoint = si.StartPoint;
                copy.SegmentIndex = si.SegmentIndex;
                copy.SegmentType = si.SegmentType;
                copy.CurrentSegment = si.CurrentSegment;
                level.Add(copy);
                int index = level.Count - 1;
                if (si.CurrentSegment != null) {
                    setHeights(level, ref index, depth, depth, false);
                }
            }
        }

        /// <summary>
        /// Copies a level and adds the material bridges of the toolpath to it.
        /// </summary>
        /// <param name="normalContour"></param>
        /// <param name="toolpath"></param>
        /// <param name="bridges"></param>
        /// <param name="travellingHeight"></param>
        /// <param name="doneDepth"></param>
        /// <param name="materialThickness"></param>
        /// <param name="customCutWidth"></param>
        /// <param name="isClosedTP"></param>
        /// <returns></returns>
        internal static List<SegmentInfo> liftTools(List<SegmentInfo> normalContour,
            IList<DSegment2D> toolpath, List<Bridge> bridges, double? travellingHeight,
            double doneDepth, double materialThickness, double customCutWidth, bool isClosedTP) {
            // The result holds the same SegmentInfo objects as the input level. Property changes
            // made through them are seen through both lists, while inserts and removals affect
            // only the result.
            List<SegmentInfo> result = new List<SegmentInfo>();
            foreach (var si in normalContour) {
                result.Add(si);
            }
            foreach (var bridge in bridges) {
                createBridgeOnLevel(bridge, result, toolpath, doneDepth, travellingHeight, materialThickness,
                    customCutWidth, isClosedTP);
            }
            return result;
        }

        /// <summary>
        /// Adds a material bridge (a part that isn't to be cut) into the given level.
        /// </summary>
        /// <param name="aBridge"></param>
        /// <param name="level"></param>
        /// <param name="toolPath"></param>
        /// <param name="z2"></param>
        /// <param name="travellingHeight"></param>
        /// <param name="materialThickness"></param>
        /// <param name="customCutWidth"></param>
        /// <param name="isClosedTP"></param>
        private static void createBridgeOnLevel(Bridge aBridge, List<SegmentInfo> level,
            IList<DSegment2D> toolPath, double z2, double? travellingHeight, double materialThickness, 
            double customCutWidth, bool isClosedTP) {
            // computeBridge, or computeOpenBridge for open paths, works out where the bridge's cut
            // starts, its total length, its ramp lengths and the height it rises to. cutBridge
            // applies that to the main entries and cutBridgeInOverburn to the overburn and
            // lead-out. A bridge flagged to skip changes nothing.
            bool skip;
            double sliver;
            double bridgeLength;
            int currentSegment;
            double currentPosition;
            double rampUpLength;
            double rampDownStart;
            double? overhang = null;
            if (isClosedTP) {
                computeBridge(aBridge, toolPath, z2, travellingHeight, materialThickness, customCutWidth, out skip, out sliver,
                    out bridgeLength, out currentSegment, out currentPosition, out rampUpLength, out rampDownStart);
            } else {
                computeOpenBridge(aBridge, toolPath, z2, travellingHeight, materialThickness, customCutWidth, out skip, out sliver,
                    out bridgeLength, out currentSegment, out currentPosition, out rampUpLength, out rampDownStart, out overhang);
            }
            if (skip) {
                return;
            }
            cutBridge(aBridge, level, toolPath, z2, sliver, bridgeLength, currentSegment, currentPosition, rampUpLength, rampDownStart, overhang);
            cutBridgeInOverburn(aBridge, level, toolPath, z2, sliver, bridgeLength, currentSegment, currentPosition, rampUpLength, rampDownStart);
        }

        private static void computeOpenBridge(Bridge aBridge, IList<DSegment2D> toolPath, double z2, double? travellingHeight,
            double materialThickness, double customCutWidth, out bool skip, out double sliver, out double bridgeLength,
            out int currentSegment, out double currentPosition, out double rampUpLength, out double rampDownStart, out double? overhang) {
            computeBridge(aBridge, toolPath, z2, travellingHeight, materialThickness, customCutWidth, out skip, out sliver,
                out bridgeLength, out currentSegment, out currentPosition, out rampUpLength, out rampDownStart);
            // On an open path, stepping back by half the cut width can wrap to the far end, which
            // shows as a start after the bridge's own. The length from there to the path end is
            // the overhang. A 2D bridge has the overhang taken off bridgeLength and its start
            // moved to (0, 0); a 3D bridge reports it so cutBridge can begin partway up the ramp.
            // An overhang within Globals.ToolpathingTolerance just moves the start to (0, 0).
            overhang = null;
            if (skip) {
                return;
            }
            if (currentSegment > aBridge.Segment || aBridge.Segment == currentSegment && currentPosition > aBridge.StartPosition) {
                double overhangLength = 0;
                double segmentLength = CydeDor.Methods.Length2D(toolPath[currentSegment]);
                if (segmentLength > currentPosition) {
                    overhangLength += segmentLength - currentPosition;
                }
                for (int i = currentSegment + 1; i < toolPath.Count; ++i) {
                    overhangLength += CydeDor.Methods.Length2D(toolPath[i]);
                }
                if (overhangLength > Globals.ToolpathingTolerance) {
                    if (aBridge.Is2D) {
                        bridgeLength = bridgeLength - overhangLength;
                        currentSegment = 0;
                        currentPosition = 0;
                        return;
                    }
                    overhang = overhangLength;
                    return;
                }
                currentSegment = 0;
                currentPosition = 0;
            }
        }

        private static void computeBridge(Bridge aBridge, IList<DSegment2D> toolPath, double z2, double? travellingHeight,
            double materialThickness, double customCutWidth, out bool skip, out double sliver, out double bridgeLength,
            out int currentSegment, out double currentPosition, out double rampUpLength, out double rampDownStart) {
            // sliver is the height the tool rises to over the bridge: the travelling height for a
            // 2D bridge, or Height minus materialThickness for a 3D one. A 3D bridge is skipped
            // when that is not above z2. Height 3, thickness 5 and z2 -6 give sliver -2.
            bridgeLength = 0;
            currentSegment = 0;
            currentPosition = 0;
            rampUpLength = 0;
            rampDownStart = 0;
            skip = false;
            sliver = travellingHeight.GetValueOrDefault(Globals.DefaultTravellingHeight);
            double bridgeHeight = aBridge.Height;
            if (!aBridge.Is2D) {
                sliver = bridgeHeight - materialThickness;
                if (sliver <= z2) {
                    skip = true;
                    return;
                }
            }
            double cutWidth = customCutWidth;
            // Below the bottom of the material, a 3D bridge's sloped sides widen the cut by 2 ×
            // (-materialThickness - z2) / Slope. Thickness 5, z2 -6 and Slope 2 add 1.
            if (!aBridge.Is2D && z2 < -materialThickness) {
                cutWidth += 2 * (-materialThickness - z2) / aBridge.Slope;
            }
            double halfCutWidth = cutWidth / 2;
            double fromStartOfBridgeToStartOfCuty = halfCutWidth;
            currentSegment = aBridge.Segment;
            currentPosition = aBridge.StartPosition;
            // The cut starts half a cut width before the bridge. If that stays on the same segment
            // it is a subtraction; otherwise the walk steps back through earlier segments,
            // wrapping from 0 to the last. Start 1 on segment 2 with cut width 4 leaves 1 after
            // segment 2, so with segment 1 being 10 long the cut starts at segment 1 position 9. A
            // leftover within ToolpathingTolerance is dropped and the start set to position 0 of
            // the current segment.
            if (currentPosition >= cutWidth / 2) {
                currentPosition = currentPosition - cutWidth / 2;
            } else {
                double remainingPart = fromStartOfBridgeToStartOfCuty - currentPosition;
                while (remainingPart > 0) {
                    if (remainingPart <= Globals.ToolpathingTolerance) {
                        fromStartOfBridgeToStartOfCuty -= remainingPart;
                        currentPosition = 0;
                        break;
                    }
                    if (currentSegment == 0) {
                        currentSegment = toolPath.Count - 1;
                    } else {
                        currentSegment = currentSegment - 1;
                    }
                    double segmentLength = CydeDor.Methods.Length2D(toolPath[currentSegment]);
                    if (segmentLength >= remainingPart) {
                        currentPosition = segmentLength - remainingPart;
                        break;
                    }
                    remainingPart -= segmentLength;
                }
            }
            // bridgeLength spans the distance actually stepped back, the bridge itself, and half a
            // cut width past it: 2 + 5 + 2 = 9 for length 5 and cut width 4.
            bridgeLength = fromStartOfBridgeToStartOfCuty + aBridge.Length + halfCutWidth;
            // 3D bridges rise and fall at Slope, each ramp being (sliver - z2) / Slope long. If
            // two ramps do not fit, they meet in the middle and sliver is lowered to the height
            // reached there. With z2 -6, sliver -2 and Slope 2, ramps are 2 long: over a length of
            // 10, rampUpLength is 2 and rampDownStart 8. Over a length of 3, both are 1.5 and
            // sliver becomes -3.
            if (!aBridge.Is2D) {
                double rampLength = (sliver - z2) / aBridge.Slope;
                if (rampLength * 2 > bridgeLength) {
                    rampUpLength = rampDownStart = bridgeLength / 2;
                    sliver = rampUpLength * aBridge.Slope + z2;
                    if (sliver <= z2) {
                        skip = true;
                        return;
                    }
                } else {
                    rampUpLength = rampLength;
                    rampDownStart = bridgeLength - rampLength;
                }
            }
        }

        private static void cutBridge(Bridge aBridge, List<SegmentInfo> level, IList<DSegment2D> toolPath, double z2, double sliver,
            double bridgeLength, int currentSegment, double currentPosition, double rampUpLength, double rampDownStart, double? overhang) {
            // First finds the level entry where the bridge starts, skipping lead-ins. With an
            // overhang this search is skipped, and the cut starts at the first entry after the
            // lead-ins.
            int segment2 = 0;
            while (level[segment2].SegmentType == SegmentType.LeadIn) {
                ++segment2;
            }
            if (!overhang.HasValue) {
                int segment = segment2;
                // Looks for an entry on currentSegment whose range from StartPoint to StartPoint
                // plus its length holds currentPosition.
                while (segment2 < level.Count && (level[segment2].SegmentIndex != currentSegment || currentPosition < level[segment2].StartPoint ||
                    level[segment2].StartPoint + CydeDor.Methods.Length2D(level[segment2].CurrentSegment) < currentPosition)) {
                    ++segment2;
                }
                double currentPosition2;
                double bridgeLengthyInScope;
                if (segment2 < level.Count) {
                    currentPosition2 = currentPosition - level[segment2].StartPoint;
                    bridgeLengthyInScope = CydeDor.Methods.Length2D(level[segment2].CurrentSegment);
                } else {
                    // No entry holds the position, so the nearest candidate on the previous, same
                    // or next toolpath segment is chosen by the distance worked out for each case.
                    // If there is no candidate, the cut starts at the first entry after the
                    // lead-ins.
                    int segment3 = -1;
                    double currentPosition3 = 0;
                    var distance = double.PositiveInfinity;
                    int segment1 = currentSegment - 1;
                    if (segment1 < 0) {
                        segment1 = toolPath.Count - 1;
                    }
                    int segment4 = currentSegment + 1;
                    if (segment4 == toolPath.Count) {
                        segment4 = 0;
                    }
                    for (segment2 = segment; segment2 < level.Count; ++segment2) {
                        if (level[segment2].SegmentIndex == segment1) {
                            var segmentLength = CydeDor.Methods.Length2D(toolPath[segment1]);
                            double length2 = CydeDor.Methods.Length2D(level[segment2].CurrentSegment);
                            double possibleDistance = segmentLength - (length2 + level[segment2].StartPoint) + currentPosition;
                            possibleDistance = Math.Abs(possibleDistance);
                            if (possibleDistance < distance) {
                                currentPosition3 = length2 + level[segment2].StartPoint;
                                segment3 = segment2;
                                distance = possibleDistance;
                            }
                        } else if (level[segment2].SegmentIndex == currentSegment) {
                            if (level[segment2].StartPoint > currentPosition) {
                                double value = level[segment2].StartPoint - currentPosition;
                                if (value < distance) {
                                    currentPosition3 = level[segment2].StartPoint;
                                    segment3 = segment2;
                                    distance = value;
                                }
                            } else {
                                double length3 = CydeDor.Methods.Length2D(level[segment2].CurrentSegment);
                                double possibleDistance = currentPosition - (length3 + level[segment2].StartPoint);
                                possibleDistance = Math.Abs(possibleDistance);
                                if (possibleDistance < distance) {
                                    currentPosition3 = length3 + level[segment2].StartPoint;
                                    segment3 = segment2;
                                    distance = possibleDistance;
                                }
                            }
                        } else if (level[segment2].SegmentIndex == segment4) {
                            var segmentLength = CydeDor.Methods.Length2D(toolPath[currentSegment]);
                            double newDistance = segmentLength - currentPosition + level[segment2].StartPoint;
                            if (newDistance < distance) {
                                currentPosition3 = level[segment2].StartPoint;
                                segment3 = segment2;
                                distance = newDistance;
                            }
                        }
                    }
                    if (segment3 >= 0) {
                        segment2 = segment3;
                        currentPosition2 = currentPosition3 - level[segment2].StartPoint;
                        bridgeLengthyInScope = CydeDor.Methods.Length2D(level[segment3].CurrentSegment);
                    } else {
                        segment2 = segment;
                        currentPosition2 = 0;
                        bridgeLengthyInScope = CydeDor.Methods.Length2D(level[segment].CurrentSegment);
                    }
                }
                // Strictly inside the entry: split there and start with the second piece.
                // Otherwise, when the offset is not positive or equals the entry's length, cutting
                // starts at the next entry. If that is past the list or is an Overburn or LeadOut
                // entry, cutting goes back to the first entry after the lead-ins, so a closed loop
                // carries on from its beginning.
                if (bridgeLengthyInScope > currentPosition2 && currentPosition2 > 0) {
                    SplitSegmentAt(level, segment2, currentPosition2);
                    ++segment2;
                } else if (bridgeLengthyInScope >= currentPosition2) {
                    ++segment2;
                    if (segment2 >= level.Count || level[segment2].SegmentType == SegmentType.Overburn || 
                        level[segment2].SegmentType == SegmentType.LeadOut) {
                        segment2 = segment;
                    }
                }
            }
            // A 2D bridge is cut as travel: lifts to sliver are inserted around the span, the
            // covered entries are marked IsTravel, and a final lift goes back to z2.
            if (aBridge.Is2D) {
                toolpathAdaptiveDepth(level, bridgeLength, z2, sliver, sliver, segment2, true);
                return;
            }
            // A 3D bridge is raised in three stages: a ramp up from z2 to sliver, a plateau at
            // sliver, and a ramp down to z2. Each stage continues from the index the previous one
            // returned.
            if (!overhang.HasValue) {
                segment2 = toolpathAdaptiveDepth(level, rampUpLength, z2, z2, sliver, segment2, false);
            } else if (overhang.Value < rampUpLength) {
                double length = rampUpLength - overhang.Value;
                double ratio = overhang.Value / rampUpLength;
                double currentHei = ratio * sliver + (1 - ratio) * z2;
                segment2 = toolpathAdaptiveDepth(level, length, z2, currentHei, sliver, segment2, false);
            }
            if (rampDownStart > rampUpLength) {
                if (!overhang.HasValue || overhang.Value <= rampUpLength) {
                    segment2 = toolpathAdaptiveDepth(level, rampDownStart - rampUpLength, z2, sliver, sliver, segment2, false);
                } else {
                    segment2 = toolpathAdaptiveDepth(level, rampDownStart - overhang.Value, z2, sliver, sliver, segment2, false);
                }
            }
            toolpathAdaptiveDepth(level, bridgeLength - rampDownStart, z2, sliver, z2, segment2, false);
        }

        private static void cutBridgeInOverburn(Bridge aBridge, List<SegmentInfo> level, IList<DSegment2D> toolPath, double z2, double sliver,
            double bridgeLength, int currentSegment, double currentPosition, double rampUpLength, double rampDownStart) {
            // Handles the bridge where the overburn passes over it a second time, then keeps the
            // lead-out from starting lower than where the cut ended. Overburn entries sit just
            // before the lead-outs; a negative StartPoint there marks a negative overburn instead.
            bool negativeOverburn = false;
            int index = level.Count - 1;
            while (index >= 0 && level[index].SegmentType == SegmentType.LeadOut) {
                --index;
            }
            if (index >= 0 && level[index].SegmentType == SegmentType.Overburn) {
                if (level[index].StartPoint < 0) {
                    negativeOverburn = true;
                } else {
                    // Moves back to the first Overburn entry, then forward to the one on
                    // currentSegment that holds currentPosition.
                    while (index > 0 && level[index - 1].SegmentType == SegmentType.Overburn) {
                        --index;
                    }
                    while (index < level.Count && level[index].SegmentType == SegmentType.Overburn && (level[index].CurrentSegment == null ||
                        level[index].SegmentIndex != currentSegment || currentPosition < level[index].StartPoint ||
                        index < level.Count - 1 && level[index + 1].SegmentIndex == currentSegment && level[index + 1].StartPoint > currentPosition)) {
                        ++index;
                    }
                    if (index == level.Count - 1 || index < level.Count - 1 && level[index + 1].SegmentType != SegmentType.Overburn) {
                        if (level[index].StartPoint + CydeDor.Methods.Length2D(level[index].CurrentSegment) <= currentPosition) {
                            ++index;
                        }
                    }
                    // The overburn entry is split where the bridge starts. A 2D bridge removes
                    // everything from there to the end of the level, lead-outs included. A 3D
                    // bridge is ramped up, held and ramped down over the overburn entries, each
                    // stage only while an entry that is not a LeadOut remains.
                    if (index < level.Count && level[index].SegmentType == SegmentType.Overburn) {
                        double segmentLength = CydeDor.Methods.Length2D(level[index].CurrentSegment);
                        double splitPosition = currentPosition - level[index].StartPoint;
                        bool cut = true;
                        if (segmentLength > splitPosition && splitPosition > 0) {
                            SplitSegmentAt(level, index, splitPosition);
                            ++index;
                        } else if (segmentLength >= splitPosition) {
                            ++index;
                            if (index >= level.Count || level[index].SegmentType == SegmentType.LeadOut) {
                                cut = false;
                            }
                        }
                        if (cut) {
                            if (aBridge.Is2D) {
                                while (index < level.Count) {
                                    level.RemoveAt(index);
                                }
                            } else {
                                index = overburnAdaptiveDepth(level, rampUpLength, z2, z2, sliver, index);
                                if (index < level.Count && level[index].SegmentType != SegmentType.LeadOut) {
                                    if (rampDownStart > rampUpLength) {
                                        index = overburnAdaptiveDepth(level, rampDownStart - rampUpLength, z2, sliver, sliver, index);
                                    }
                                    if (index < level.Count && level[index].SegmentType != SegmentType.LeadOut) {
                                        index = overburnAdaptiveDepth(level, bridgeLength - rampDownStart, z2, sliver, z2, index);
                                    }
                                }
                            }
                        }
                    }
                    // Next, the bridge's start in the main part is found: a Bridge entry that is
                    // not travel, on currentSegment, at exactly currentPosition. The lengths from
                    // there are summed to see whether the bridge runs past the main entries into
                    // the overburn.
                    index = 0;
                    while (index < level.Count && level[index].SegmentType != SegmentType.Overburn && level[index].SegmentType != SegmentType.LeadOut &&
                        (level[index].SegmentType != SegmentType.Bridge || level[index].IsTravel || level[index].SegmentIndex != currentSegment ||
                        level[index].StartPoint != currentPosition)) {
                        ++index;
                    }
                    if (index < level.Count && level[index].SegmentType != SegmentType.Overburn && level[index].SegmentType != SegmentType.LeadOut) {
                        double remaining = bridgeLength;
                        for (; index < level.Count && level[index].SegmentType != SegmentType.Overburn &&
                            level[index].SegmentType != SegmentType.LeadOut && remaining > 0; ++index) {
                            if (level[index].CurrentSegment != null) {
                                remaining -= CydeDor.Methods.Length2D(level[index].CurrentSegment);
                            }
                        }
                        // The leftover length belongs at the start of the overburn, continuing the
                        // bridge's profile where the main part stopped. Take bridgeLength 10,
                        // rampUpLength 2 and rampDownStart 8. A leftover of 1 ramps down from
                        // halfway between z2 and sliver. A leftover of 5 holds sliver for 3, then
                        // ramps down over 2. A leftover of 9 ramps up for 1 from halfway, holds
                        // for 6, then ramps down over 2.
                        if (remaining > 0) {
                            double rampDownLength = bridgeLength - rampDownStart;
                            if (remaining <= rampDownLength) {
                                double startHeight;
                                if (remaining == rampDownLength) {
                                    startHeight = sliver;
                                } else {
                                    startHeight = z2 + remaining / rampDownLength * (sliver - z2);
                                }
                                index = overburnAdaptiveDepth(level, remaining, z2, startHeight, z2, index);
                            } else {
                                double plateauEnd = bridgeLength - rampUpLength;
                                if (remaining <= plateauEnd) {
                                    index = overburnAdaptiveDepth(level, remaining - rampDownLength, z2, sliver, sliver, index);
                                    if (index < level.Count && level[index].SegmentType != SegmentType.LeadOut) {
                                        index = overburnAdaptiveDepth(level, rampDownLength, z2, sliver, z2, index);
                                    }
                                } else {
                                    double startHeight;
                                    if (remaining == bridgeLength) {
                                        startHeight = z2;
                                    } else {
                                        startHeight = sliver + (remaining - plateauEnd) / rampUpLength * (z2 - sliver);
                                    }
                                    index = overburnAdaptiveDepth(level, remaining - plateauEnd, z2, startHeight, sliver, index);
                                    if (index < level.Count && level[index].SegmentType != SegmentType.LeadOut) {
                                        if (rampUpLength < rampDownStart) {
                                            index = overburnAdaptiveDepth(level, rampDownStart - rampUpLength, z2, sliver, sliver, index);
                                        }
                                        if (index < level.Count && level[index].SegmentType != SegmentType.LeadOut) {
                                            index = overburnAdaptiveDepth(level, rampDownLength, z2, sliver, z2, index);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Lead-out height: with no lead-out entries nothing more is done. Otherwise doneDepth,
            // the height where the cut ends, is found, and liftToEnd raises every lead-out entry
            // to at least that height.
            index = level.Count;
            while (index > 0 && level[index - 1].SegmentType == SegmentType.LeadOut) {
                --index;
            }
            if (index == level.Count) {
                return;
            }
            int leadoutIndex = index;
            double doneDepth = 0;
            // Negative overburn: the cut ends -StartPoint before the end of the entries. The walk
            // goes back over that length and takes the height there, interpolating inside the
            // segment it lands in with Length3D and GetUntil3D.
            if (negativeOverburn) {
                --index;
                if (index < 0) {
                    return;
                }
                double remaining = -level[index].StartPoint;
                DSegment2D lastSegment = null;
                --index;
                for (; remaining > 0 && index >= 0; --index) {
                    if (level[index].CurrentSegment == null || level[index].IsTravel) {
                        continue;
                    }
                    lastSegment = level[index].CurrentSegment;
                    double length = CydeDor.Methods.Length2D(lastSegment);
                    if (length < remaining - Globals.ToolpathingTolerance) {
                        remaining -= length;
                        continue;
                    }
                    if (length == 0) {
                        doneDepth = lastSegment.Z1;
                    } else if (remaining < length) {
                        double ratioZ = CydeDor.Methods.Length3D(lastSegment) / length;
                        doneDepth = CydeDor.Methods.GetUntil3D(lastSegment, (length - remaining) * ratioZ).Z2;
                    } else {
                        doneDepth = lastSegment.Z1;
                    }
                    remaining = 0;
                    break;
                }
                if (remaining > 0) {
                    if (lastSegment == null) {
                        return;
                    }
                    doneDepth = lastSegment.Z1;
                }
            } else {
                // Otherwise doneDepth is the Z2 of the last entry before the lead-outs that has a
                // segment and is neither travel nor a lift.
                --index;
                while ((index >= 0 && level[index].CurrentSegment == null) || level[index].IsTravel || level[index].IsLift) {
                    --index;
                }
                if (index < 0) {
                    return;
                }
                doneDepth = level[index].CurrentSegment.Z2;
            }
            liftToEnd(level, z2, doneDepth, leadoutIndex);
        }

        /// <summary>
        /// Reshapes remainCut of length from segment2 onward, moving from currentHeight toward
        /// targetHeight without ever lowering an entry. With travel, the span is wrapped in lifts
        /// and marked as travel. If the span runs past the main entries, it carries on from the
        /// start of the level, after any lead-ins. Returns the index after the span.
        /// </summary>
        internal static int toolpathAdaptiveDepth(List<SegmentInfo> level, double remainCut, double endHeight, double currentHeight,
            double targetHeight, int segment2, bool travel) {
            if (travel) {
                // insertLift puts a lift after entry segment2 - 1, or raises one already there,
                // and the index then moves past it.
                insertLift(segment2 - 1, level, currentHeight);
                ++segment2;
            }
            adaptUntilEnd(level, ref currentHeight, targetHeight, ref segment2, ref remainCut, travel);
            // Leftover length means the span wraps past the main entries. For travel, a lift is
            // placed after the lead-ins; otherwise the lead-ins are raised flat to the current
            // height. Either way the work continues from the first entry after them.
            if (remainCut > 0) {
                segment2 = 0;
                if (level[0].SegmentType == SegmentType.LeadIn) {
                    if (travel) {
                        while (level[segment2].SegmentType == SegmentType.LeadIn) {
                            ++segment2;
                        }
                        insertLift(segment2 - 1, level, currentHeight);
                        ++segment2;
                    } else {
                        while (level[segment2].SegmentType == SegmentType.LeadIn) {
                            raiseSegment(level, ref segment2, currentHeight, currentHeight, false);
                            ++segment2;
                        }
                    }
                }
                adaptUntilEnd(level, ref currentHeight, targetHeight, ref segment2, ref remainCut, travel);
            }
            if (travel) {
                insertLift(segment2 - 1, level, endHeight);
                ++segment2;
            }
            return segment2;
        }

        /// <summary>
        /// Applies the same height shaping as adaptUntilEnd, but only over consecutive Overburn
        /// entries. Returns the first index it did not reach.
        /// </summary>
        internal static int overburnAdaptiveDepth(List<SegmentInfo> level, double remaining, double z2, double currentHeight,
            double targetHeight, int index) {
            for (; remaining > 0 && index < level.Count && level[index].SegmentType == SegmentType.Overburn; ++index) {
                adaptSegment(level, ref currentHeight, targetHeight, ref index, ref remaining, false);
            }
            return index;
        }

        /// <summary>
        /// With remaining infinite and equal current and target heights, adaptSegment never splits
        /// and only raises, so every entry from index to the end ends up at least at height.
        /// </summary>
        internal static int liftToEnd(List<SegmentInfo> level, double z2, double height, int index) {
            double remaining = double.PositiveInfinity;
            for (; index < level.Count; ++index) {
                adaptSegment(level, ref height, height, ref index, ref remaining, false);
            }
            return index;
        }

        /// <summary>
        /// Sets heights directly, without the never-lower rule, along length from index,
        /// interpolating linearly from fromHeight to toHeight and splitting the entry where length
        /// runs out. From 0 to -4 over 8 with entries 3, 3 and 5 long: -1.5, then -3, then the
        /// 5-long entry is split at 2 and its first piece ends at -4. index is left after the last
        /// entry set.
        /// </summary>
        private static void rampLevel(List<SegmentInfo> level, double length, double fromHeight, double toHeight, ref int index) {
            while (length > 0 && index < level.Count) {
                double segmentLength = CydeDor.Methods.Length2D(level[index].CurrentSegment);
                double startHeight = fromHeight;
                if (segmentLength > length) {
                    SplitSegmentAt(level, index, length);
                    segmentLength = length;
                }
                if (fromHeight != toHeight) {
                    fromHeight = (toHeight - fromHeight) / length * segmentLength + fromHeight;
                }
                setHeights(level, ref index, startHeight, fromHeight, false);
                length -= segmentLength;
                index = index + 1;
            }
        }

        /// <summary>
        /// Applies adaptSegment entry by entry until the length is used up, the list ends, or a
        /// LeadOut or Overburn entry is reached; index is left after the last adapted entry.
        /// </summary>
        private static void adaptUntilEnd(List<SegmentInfo> level, ref double currentHeight, double targetHeight, ref int index,
            ref double remaining, bool travel) {
            while (remaining > 0 && index < level.Count && level[index].SegmentType != SegmentType.LeadOut &&
                level[index].SegmentType != SegmentType.Overburn) {
                adaptSegment(level, ref currentHeight, targetHeight, ref index, ref remaining, travel);
                index = index + 1;
            }
        }

        private static void adaptSegment(List<SegmentInfo> level, ref double currentHeight, double targetHeight, ref int index,
            ref double remaining, bool travel) {
            // Splits the entry when it is longer than what remains, then moves currentHeight
            // toward targetHeight in proportion, snapping to the target on the entry that uses up
            // the rest. From -6 to -2 with 4 remaining, a 1-long entry ends at -5 and a following
            // 3-long entry ends at -2. raiseSegment keeps the higher of these and the entry's
            // existing heights.
            double length = CydeDor.Methods.Length2D(level[index].CurrentSegment);
            double startHeight = currentHeight;
            if (length > remaining) {
                SplitSegmentAt(level, index, remaining);
                length = remaining;
            }
            if (length >= remaining) {
                currentHeight = targetHeight;
            } else if (currentHeight != targetHeight) {
                currentHeight = (targetHeight - currentHeight) / remaining * length + currentHeight;
            }
            raiseSegment(level, ref index, startHeight, currentHeight, travel);
            remaining = remaining - length;
        }

        public static IList<DSegment2D> DeleteSegmentAndJoinUp(IList<DSegment2D> segments, int segmentIndex) {
            // Removes one segment in place and returns the same list. When the removed segment's
            // P2 meets the next segment's P1 within PrecisionTolerance, the next segment's P1 is
            // set to the removed P1, closing the gap; the segment after the last is the first. A
            // list with fewer than 2 segments comes back unchanged.
            if (segments == null) {
                throw new NullReferenceException();
            }
            if (segmentIndex < 0 || segmentIndex >= segments.Count) {
                throw new IndexOutOfRangeException();
            }
            if (segments.Count < 2) {
                return segments;
            }
            DSegment2D removed = segments[segmentIndex];
            DSegment2D next = segments[(segmentIndex + 1) % segments.Count];
            segments.RemoveAt(segmentIndex);
            if (Math.Abs(DPoint2D.Distance(removed.P2, next.P1)) < PrecisionTolerance) {
                next.P1 = removed.P1;
            }
            return segments;
        }

        public static void SplitSegmentAt(List<SegmentInfo> segmentList, int currentIndex, double position) {
            SegmentInfo first, second;
            // Replaces the entry with the two pieces from BreakSegmentAt. Later entries shift up
            // by one, and callers holding indices must allow for that.
            segmentList[currentIndex].BreakSegmentAt(position, out first, out second);
            segmentList.RemoveAt(currentIndex);
            segmentList.Insert(currentIndex, first);
            segmentList.Insert(currentIndex + 1, second);
        }

        public static KeyValuePair<DSegment2D, DSegment2D> SplitSegmentAt(DSegment2D segment, double position) {
            SegmentInfo first, second;
            // Wraps the segment in a temporary SegmentInfo, with index 0 and start 0, only to
            // reuse BreakSegmentAt. The 3D and percent variants below do the same with
            // BreakSegmentAt3D and BreakSegmentAtPercent.
            SegmentInfo info = new SegmentInfo(0, 0, segment);
            info.BreakSegmentAt(position, out first, out second);
            return new KeyValuePair<DSegment2D, DSegment2D>(first.CurrentSegment, second.CurrentSegment);
        }

        public static KeyValuePair<DSegment2D, DSegment2D> SplitSegmentAt3D(DSegment2D segment, double position) {
            SegmentInfo first, second;
            SegmentInfo info = new SegmentInfo(0, 0, segment);
            info.BreakSegmentAt3D(position, out first, out second);
            return new KeyValuePair<DSegment2D, DSegment2D>(first.CurrentSegment, second.CurrentSegment);
        }

        public static KeyValuePair<DSegment2D, DSegment2D> SplitSegmentAt3DPercent(DSegment2D segment, double percent) {
            SegmentInfo first, second;
            SegmentInfo info = new SegmentInfo(0, 0, segment);
            info.BreakSegmentAtPercent(percent, out first, out second, true);
            return new KeyValuePair<DSegment2D, DSegment2D>(first.CurrentSegment, second.CurrentSegment);
        }

        public static DArc2D ConvertSegToArc2D(DSegment2D seg) {
            // Builds a DArc2D from P1, P2 and 0, then carries Z1 and Z2 over from seg.
            DArc2D arc = new DArc2D(seg.P1, seg.P2, 0);
            arc.Z1 = seg.Z1;
            arc.Z2 = seg.Z2;
            return arc;
        }

        public static DLine2D ConvertSegToLine2D(DSegment2D seg) {
            DLine2D line = new DLine2D(seg.P1, seg.P2);
            line.Z1 = seg.Z1;
            line.Z2 = seg.Z2;
            return line;
        }

        public static DArc3D ConvertSegToArc3D(DSegment2D seg) {
            // Built from P1, P2, 0.001 and P23D.Z; Z1 and Z2 are then set from seg.
            DArc3D arc = new DArc3D(seg.P1, seg.P2, 0.001, seg.P23D.Z);
            arc.Z1 = seg.Z1;
            arc.Z2 = seg.Z2;
            return arc;
        }

        public static DLine3D ConvertSegToLine3D(DSegment2D seg) {
            // Built from P13D and P23D; Z1 and Z2 are then also set explicitly from seg.
            DLine3D line = new DLine3D(seg.P13D, seg.P23D);
            line.Z1 = seg.Z1;
            line.Z2 = seg.Z2;
            return line;
        }

        public static IList<DPoint3D> ConvertSegmentsToPoints(IList<DSegment2D> segments, double scaleFactor) {
            // Joins the point lists of all segments, dropping each segment's last point because
            // the next segment's first point would repeat it. The last segment's final point is
            // dropped as well.
            List<DPoint3D> points = new List<DPoint3D>();
            foreach (DSegment2D segment in segments) {
                IList<DPoint3D> segmentPoints = ConvertSegmentToPoints(segment, scaleFactor);
                if (segmentPoints.Count > 0) {
                    segmentPoints.RemoveAt(segmentPoints.Count - 1);
                }
                points.AddRange(segmentPoints);
            }
            return points;
        }

        public static IList<DPoint3D> ConvertSegmentToPoints(DSegment2D segment, double scaleFactor) {
            List<DPoint3D> points = new List<DPoint3D>();
            // A segment that is also an IEnumerable<DSegment2D> is expanded recursively, its
            // parts' points appended one after another. An arc is sampled when |Bulge| times its
            // chord exceeds 0.37 × scaleFactor × 0.001. ConvertArcToPoints handles it when |Bulge|
            // is above 0.001, and ConvertArcToSmallBulgePoints otherwise. Every other segment
            // gives its two end points with Z1 and Z2.
            IEnumerable<DSegment2D> compound = segment as IEnumerable<DSegment2D>;
            if (compound != null) {
                foreach (DSegment2D part in compound) {
                    points.AddRange(ConvertSegmentToPoints(part, scaleFactor));
                }
                return points;
            }
            DArc2D arc = segment as DArc2D;
            if (arc != null && Math.Abs(arc.Bulge) * DPoint2D.Distance(segment.P1, segment.P2) > 0.37 * scaleFactor * 0.001) {
                if (Math.Abs(arc.Bulge) > 0.001) {
                    return ConvertArcToPoints(arc, scaleFactor);
                }
                return ConvertArcToSmallBulgePoints(arc, scaleFactor);
            }
            points.Add(new DPoint3D(segment.P1.X, segment.P1.Y, segment.Z1));
            points.Add(new DPoint3D(segment.P2.X, segment.P2.Y, segment.Z2));
            return points;
        }

        public static IList<DPoint3D> ConvertArcToPoints(DArc2D arc, double scaleFactor) {
            return arc.ConvertToPoints(scaleFactor);
        }

        public static IList<DPoint3D> ConvertArcToSmallBulgePoints(DArc2D arc, double scaleFactor) {
            // The point count is (int)sqrt(chord / scaleFactor × |Bulge| × 10), at least 3. Chord
            // 1000, scaleFactor 1 and Bulge 0.0009 give sqrt(9) = 3. The sampled points all get Z
            // 0.
            int pointCount = (int)Math.Sqrt(DPoint2D.Distance(arc.P1, arc.P2) / scaleFactor * Math.Abs(arc.Bulge) * 10);
            if (pointCount < 3) {
                pointCount = 3;
            }
            List<DPoint3D> points = new List<DPoint3D>();
            IList<Vector2D> plot = DArc2D.SmallBulgePlotLowAccuracy(arc, pointCount);
            foreach (Vector2D vector in plot) {
                points.Add(new DPoint3D(vector.X, vector.Y, 0));
            }
            return points;
        }

        /// <summary>
        /// Shared static setting read by setHeights; a change applies to every later call in the
        /// process.
        /// </summary>
        public static double SpiralAccuracy {
            [DebuggerStepThrough]
            get {
                return spiralAccuracy;
            }
            [DebuggerStepThrough]
            set {
                spiralAccuracy = value;
            }
        }

        private static void raiseSegment(List<SegmentInfo> level, ref int index, double z1, double z2, bool travel) {
            // Marks a Normal entry as Bridge and sets each end to the higher of its existing and
            // requested heights, so a bridge never lowers the cut. Existing -6 to -6 with a
            // request of -5 to -2 gives -5 to -2, while a request of -7 to -7 keeps -6 to -6.
            if (level[index].SegmentType == SegmentType.Normal) {
                level[index].SegmentType = SegmentType.Bridge;
            }
            DSegment2D segment = level[index].CurrentSegment;
            double newZ1 = Math.Max(segment.Z1, z1);
            double newZ2 = Math.Max(segment.Z2, z2);
            setHeights(level, ref index, newZ1, newZ2, travel);
        }

        internal static void setHeights(List<SegmentInfo> level, ref int index, double z1, double z2, bool travel) {
            // Rewrites the entry with heights z1 and z2. A line becomes a DLine3D, and an arc with
            // equal heights a DArc3D. An arc with different heights is broken into lines by
            // CydeDor.Methods.ToLines using SpiralAccuracy. The extra pieces are inserted after
            // the entry with heights shared out by length, the last ending at z2, and index moves
            // to the last piece. With travel, every piece is flagged IsTravel.
            DSegment2D segment = level[index].CurrentSegment;
            DArc2D arc = segment as DArc2D;
            int firstIndex = index;
            if (arc == null) {
                level[index].CurrentSegment = new DLine3D(segment.P1.X, segment.P1.Y, z1, segment.P2.X, segment.P2.Y, z2);
            } else if (z1 == z2) {
                level[index].CurrentSegment = new DArc3D(arc, z1);
            } else {
                IList<DLine2D> lines = CydeDor.Methods.ToLines(arc, SpiralAccuracy, Math.PI / 2);
                if (lines.Count == 1) {
                    level[index].CurrentSegment = new DLine3D(lines[0].P1.X, lines[0].P1.Y, z1, lines[0].P2.X, lines[0].P2.Y, z2);
                } else {
                    // Slope is the height change per unit of arc length: a drop of 2 over an arc 8
                    // long gives -0.25, so a piece 2 long drops 0.5.
                    double slope = (z2 - z1) / CydeDor.Methods.Length2D(arc);
                    double height = z1;
                    for (int i = 0; i < lines.Count; ++i) {
                        double lineLength = CydeDor.Methods.Length2D(lines[i]);
                        double nextHeight = i == lines.Count - 1 ? z2 : height + slope * lineLength;
                        if (i > 0) {
                            SegmentInfo si = new SegmentInfo();
                            // Each new piece's StartPoint is the previous piece's StartPoint plus
                            // this piece's line length.
                            si.StartPoint = level[index].StartPoint + lineLength;
                            si.SegmentIndex = level[index].SegmentIndex;
                            si.IsLift = false;
                            si.SegmentType = level[index].SegmentType;
                            index = index + 1;
                            level.Insert(index, si);
                        }
                        level[index].CurrentSegment = new DLine3D(lines[i].P1.X, lines[i].P1.Y, height, lines[i].P2.X, lines[i].P2.Y, nextHeight);
                        height = nextHeight;
                    }
                }
            }
            if (travel) {
                for (int i = firstIndex; i <= index; ++i) {
                    level[i].IsTravel = true;
                }
            }
        }

        private static void insertLift(int index, List<SegmentInfo> level, double height) {
            // An index of -1 means there is no entry before the span, and nothing is inserted.
            // Otherwise a lift entry follows the entry: a DLine3D at its P2 from its Z2 to height,
            // with StartPoint at the entry's end. Its type is Bridge for Normal or Bridge entries,
            // and the entry's own type otherwise. When a lift is already there, its end is raised
            // to height if that is higher.
            if (index == -1) {
                return;
            }
            if (index < 0) {
                throw new ArgumentOutOfRangeException("currentSegment");
            }
            if (index == level.Count - 1 || !level[index + 1].IsLift) {
                SegmentInfo newSegment = new SegmentInfo();
                newSegment.StartPoint = level[index].StartPoint + CydeDor.Methods.Length2D(level[index].CurrentSegment);
                newSegment.IsLift = true;
                newSegment.SegmentIndex = level[index].SegmentIndex;
                var valueOfType = level[index].SegmentType;
                if (valueOfType == SegmentType.Normal || valueOfType == SegmentType.Bridge) {
                    newSegment.SegmentType = SegmentType.Bridge;
                } else {
                    newSegment.SegmentType = level[index].SegmentType;
                }
                DSegment2D curr = level[index].CurrentSegment;
                var newHeightPt = curr.Z2;
                var actx = curr.P2.X;
                var acty = curr.P2.Y;
                newSegment.CurrentSegment = new DLine3D(actx, acty, newHeightPt, actx, acty, height);
                level.Insert(index + 1, newSegment);
                return;
            }
            DSegment2D currFront = level[index + 1].CurrentSegment;
            DPoint3D p2CurrFront = currFront.P23D;
            double z2Guard = Math.Max(height, p2CurrFront.Z);
            level[index + 1].CurrentSegment = new DLine3D(currFront.P13D, new DPoint3D(p2CurrFront.X, p2CurrFront.Y, z2Guard));
        }

        public static int PositionComparer(int segment1, double position1, int segment2, double position2) {
            // Orders (segment, position) pairs by segment first: (2, 5) against (2, 7.5) gives -1,
            // and (3, 0) against (2, 9) gives 1.
            int check = segment1.CompareTo(segment2);
            if (check == 0) {
                return position1.CompareTo(position2);
            }
            return check;
        }
        public static double DistanceBetween(int segment1, double position1, int segment2, double position2, ToolPath toolPath) {
            // Public wrapper over CydeDor.Methods.DistanceBetween; orderBridgesTwoBridges uses the
            // private distanceBetween instead.
            return CydeDor.Methods.DistanceBetween(segment1, position1, segment2, position2, toolPath);
        }
        public static void EndPoint(LinearToolPath toolPath, Bridge bridge, out int segment,
            out double startPoint) {
            // Finds where a bridge ends: start position plus length, carried across following
            // segments with wrapping. The test uses <=, so an end exactly at a segment's end is
            // reported as position 0 of the next segment. With segments 10 long and a bridge at
            // segment 0, start 8, length 5, the result is segment 1, position 3.
            int increment = bridge.Segment;
            double cumsp = bridge.StartPosition + bridge.Length;
            double pip = CydeDor.Methods.Length2D(toolPath[increment]);
            while (pip <= cumsp)
            {
                cumsp -= pip;
                ++increment;
                if (increment == toolPath.Count)
                {
                    increment = 0;
                }
                pip = CydeDor.Methods.Length2D(toolPath[increment]);
            }
            startPoint = cumsp;
            segment = increment;
        }

        /// <summary>
        /// Returns the link nearest to (x,y) within the tolerance, or null if there is none.
        /// </summary>
        /// <param name="entities"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="tolerance"></param>
        /// <returns></returns>
        public static LinkData FindLinkData(IEnumerable<Entity> entities, double x, double y, double tolerance) {
            // Complex shapes are replaced by their components, inserted at the front so the search
            // goes depth first. For every closed toolpath of every ClosedShape, the distance from
            // (x, y) to its NextLink's LinkPath is measured. The nearest link within tolerance
            // wins, ties keep the first found, and other entity types are ignored.
            DPoint2D p = new DPoint2D(x, y);
            LinkData retVal = null;
            double retDistance = double.PositiveInfinity;

            List<Entity> lstEntities = new List<Entity>(entities);

            while (lstEntities.Count > 0) {
                Entity entity = lstEntities[0];
                lstEntities.RemoveAt(0);

                var complexShape = entity as IComplexShape;
                if (complexShape != null) {
                    lstEntities.InsertRange(0, complexShape.ComponentShapes);
                    continue;
                }

                var closedShape = entity as ClosedShape;
                if (closedShape == null) {
                    continue;
                }
                foreach (ClosedToolPath tp in closedShape.GetClosedToolPaths()) {
                    if (tp.NextLink == null) {
                        continue;
                    }
                    double dist = CydeDor.Methods.MinDistance2D(tp.NextLink.LinkPath, p);
                    if (dist > tolerance || (retVal != null && dist >= retDistance)) {
                        continue;
                    }
                    retDistance = dist;
                    retVal = tp.NextLink;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns the tool numbers (including prepiercing tools) used by the given entities and their children. The list passed in is emptied.
        /// </summary>
        /// <param name="Entities"></param>
        /// <returns></returns>
        public static List<int> GetToolNumbersInEntitites(List<Entity> Entities) {
            // Works through the list as a queue, removing each entity and appending holes, open
            // contours and components to the end, so the caller's list is empty afterwards. Tool
            // numbers are collected once each, in order of first appearance. They come from main
            // tools, prepiercing tools when HasPrePiercing is set, engraving fill tools and thread
            // mill main tools.
            List<int> toolNumbers = new List<int>();
            while (Entities.Count > 0) {
                Entity entity = Entities[0];
                Entities.RemoveAt(0);

                if (entity is OpenContour) {
                    foreach (LinearToolPath toolPath in ((OpenContour)entity).GetLinearToolPaths()) {
                        int mainToolNumber = toolPath.Strategy.MainToolChangerNumber;
                        if (!toolNumbers.Contains(mainToolNumber)) {
                            toolNumbers.Add(mainToolNumber);
                        }
                        int prepiercerNumber = toolPath.Strategy.PrepiercingToolChangerNumber;
                        if (toolPath.Strategy.HasPrePiercing && !toolNumbers.Contains(prepiercerNumber)) {
                            toolNumbers.Add(prepiercerNumber);
                        }
                    }
                } else if (entity is ClosedShape) {
                    ClosedShape cs = (ClosedShape)entity;
                    foreach (OpenContour oc in cs.OpenContours) {
                        Entities.Add(oc);
                    }
                    foreach (ClosedShape hole in cs.Holes) {
                        Entities.Add(hole);
                    }
                    foreach (ClosedToolPath toolPath in cs.GetClosedToolPaths()) {
                        int mainToolNumber = toolPath.Strategy.MainToolChangerNumber;
                        if (!toolNumbers.Contains(mainToolNumber)) {
                            toolNumbers.Add(mainToolNumber);
                        }
                        int prepiercerNumber = toolPath.Strategy.PrepiercingToolChangerNumber;
                        if (toolPath.Strategy.HasPrePiercing && !toolNumbers.Contains(prepiercerNumber)) {
                            toolNumbers.Add(prepiercerNumber);
                        }
                    }
                    foreach (Engraving engrave in cs.GetFills()) {
                        int engraveTool = engrave.Strategy.ToolChangerNumber;
                        if (!toolNumbers.Contains(engraveTool)) {
                            toolNumbers.Add(engraveTool);
                        }
                    }
                    foreach (ThreadMill threadMill in cs.GetThreadMills()) {
                        int mainTool = threadMill.Strategy.MainToolChangerNumber;
                        if (!toolNumbers.Contains(mainTool)) {
                            toolNumbers.Add(mainTool);
                        }
                    }
                } else if (entity is IComplexShape) {
                    IComplexShape cs = (IComplexShape)entity;
                    foreach (ToolPath toolPath in cs.AdditionalToolpaths) {
                        if (toolPath is LinearToolPath) {
                            LinearToolPath ltp = (LinearToolPath)toolPath;
                            int mainToolNumber = ltp.Strategy.MainToolChangerNumber;
                            if (!toolNumbers.Contains(mainToolNumber)) {
                                toolNumbers.Add(mainToolNumber);
                            }
                            int prepiercerNumber = ltp.Strategy.PrepiercingToolChangerNumber;
                            if (ltp.Strategy.HasPrePiercing && !toolNumbers.Contains(prepiercerNumber)) {
                                toolNumbers.Add(prepiercerNumber);
                            }
                        } else if (toolPath is Engraving) {
                            int engraveTool = ((Engraving)toolPath).Strategy.ToolChangerNumber;
                            if (!toolNumbers.Contains(engraveTool)) {
                                toolNumbers.Add(engraveTool);
                            }
                        }
                    }
                    foreach (Entity e in cs.ComponentShapes) {
                        Entities.Add(e);
                    }
                }
            }
            return toolNumbers;
        }

        /// <summary>
        /// Collects the entities to remove by a list of tool numbers (and their prepiercing tools, should they exist).
        /// If KeepMatching is true, it returns entities with tool numbers not in toolNumDict. Otherwise, it returns entites
        /// with tool numbers in toolNumDict. The list passed in is emptied.
        /// </summary>
        /// <param name="Entities"></param>
        /// <param name="toolNumDict"></param>
        /// <param name="KeepMatching"></param>
        /// <returns></returns>
        public static IList<Entity> RemoveEntitiesByToolNumbers(IList<Entity> Entities, IList<int> toolNumDict,
            bool KeepMatching) {
            // Consumes the list as a queue, as GetToolNumbersInEntitites does, checking each
            // toolpath, fill and thread mill against toolNumDict. An entity is added once for
            // every item that meets the rule, so it can appear more than once. With KeepMatching
            // true, a toolpath adds its entity when its main tool is not listed, or when it has an
            // unlisted prepiercing tool. Main 3 with list {3, 5} and prepiercer 7 adds it.
            IList<Entity> toDiscard = new List<Entity>();
            while (Entities.Count > 0) {
                Entity entity = Entities[0];
                Entities.RemoveAt(0);

                // For open contours, the continue statements only move on to the contour's next
                // toolpath.
                if (entity is OpenContour) {
                    foreach (LinearToolPath toolPath in ((OpenContour)entity).GetLinearToolPaths()) {
                        int mainToolNumber = toolPath.Strategy.MainToolChangerNumber;
                        if (!toolNumDict.Contains(mainToolNumber)) {
                            if (KeepMatching) {
                                toDiscard.Add(entity);
                                continue;
                            }
                        } else if (!KeepMatching) {
                            toDiscard.Add(entity);
                            continue;
                        }

                        int prepiercerNumber = toolPath.Strategy.PrepiercingToolChangerNumber;
                        if (!toolPath.Strategy.HasPrePiercing || toolNumDict.Contains(prepiercerNumber)) {
                            if (!KeepMatching) {
                                toDiscard.Add(entity);
                            }
                            continue;
                        }

                        if (KeepMatching) {
                            toDiscard.Add(entity);
                        }
                    }
                } else if (entity is ClosedShape) {
                    // A closed shape's open contours and holes are queued to be checked as
                    // entities of their own; its closed toolpaths, fills and thread mills are
                    // checked against the shape itself.
                    ClosedShape cs = (ClosedShape)entity;
                    foreach (OpenContour oc in cs.OpenContours) {
                        Entities.Add(oc);
                    }
                    foreach (ClosedShape hole in cs.Holes) {
                        Entities.Add(hole);
                    }
                    foreach (ClosedToolPath toolPath in cs.GetClosedToolPaths()) {
                        int mainToolNumber = toolPath.Strategy.MainToolChangerNumber;
                        if (!toolNumDict.Contains(mainToolNumber)) {
                            if (KeepMatching) {
                                toDiscard.Add(entity);
                                continue;
                            }
                        } else if (!KeepMatching) {
                            toDiscard.Add(entity);
                            continue;
                        }
                        var prepiercerNumber = toolPath.Strategy.PrepiercingToolChangerNumber;
                        if (toolPath.Strategy.HasPrePiercing && !toolNumDict.Contains(prepiercerNumber)) {
                            if (KeepMatching) {
                                toDiscard.Add(entity);
                            }
                        } else if (!KeepMatching) {
                            toDiscard.Add(entity);
                        }
                    }
                    foreach (Engraving engrave in cs.GetFills()) {
                        int engraveTool = engrave.Strategy.ToolChangerNumber;
                        if (!toolNumDict.Contains(engraveTool)) {
                            if (KeepMatching) {
                                toDiscard.Add(entity);
                            }
                        } else if (!KeepMatching) {
                            toDiscard.Add(entity);
                        }
                    }
                    foreach (var threadMill in cs.GetThreadMills()) {
                        var mainTool = threadMill.Strategy.MainToolChangerNumber;
                        if (!toolNumDict.Contains(mainTool)) {
                            if (KeepMatching) {
                                toDiscard.Add(entity);
                            }
                        } else if (!KeepMatching) {
                            toDiscard.Add(entity);
                        }
                    }
                } else if (entity is IComplexShape) {
                    // Complex shapes check their AdditionalToolpaths, LinearToolPaths and
                    // Engravings only, and queue their components.
                    IComplexShape cs = (IComplexShape)entity;
                    foreach (ToolPath toolPath in cs.AdditionalToolpaths) {
                        if (toolPath is LinearToolPath) {
                            LinearToolPath ltp = (LinearToolPath)toolPath;
                            int mainToolNumber = ltp.Strategy.MainToolChangerNumber;
                            if (!toolNumDict.Contains(mainToolNumber)) {
                                if (KeepMatching) {
                                    toDiscard.Add(entity);
                                    continue;
                                }
                            } else if (!KeepMatching) {
                                toDiscard.Add(entity);
                                continue;
                            }

                            var prepiercerNumber = ltp.Strategy.PrepiercingToolChangerNumber;
                            if (ltp.Strategy.HasPrePiercing && !toolNumDict.Contains(prepiercerNumber)) {
                                if (KeepMatching) {
                                    toDiscard.Add(entity);
                                }
                            } else if (!KeepMatching) {
                                toDiscard.Add(entity);
                            }
                        } else if (toolPath is Engraving) {
                            int engraveTool = ((Engraving)toolPath).Strategy.ToolChangerNumber;
                            if (!toolNumDict.Contains(engraveTool)) {
                                if (KeepMatching) {
                                    toDiscard.Add(entity);
                                }
                            } else if (!KeepMatching) {
                                toDiscard.Add(entity);
                            }
                        }
                    }
                    foreach (Entity e in cs.ComponentShapes) {
                        Entities.Add(e);
                    }
                }
            }
            return toDiscard;
        }
    }
}
