/*
 * Turns drawing entities and the worksheet outline into PolygonShape vertex lists for nesting.
 * Entity shapes are flattened into ClosedShape leaves, offset by a toolpathing strategy through
 * SegmentPathHandler, and converted into polygons; among a shape's routes, the one that contains
 * the others becomes the outer polygon and the rest become its children. Strategies are built at
 * runtime with reflection; those from GetOrCreateStrategy are cached per cut width in the shared
 * strategies dictionary. Separately, the sheet outline is scanned for stretches that leave the
 * edges of its bounding rectangle, and each stretch is closed along the sheet edge into a polygon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using CydeDor;
using ArtNesting;
using ArtToolPath;
using ArtDataSet;
using SettingsData;
using SettingsData.Toolpathing;

static class NestingShapeBuilder
{
    /// <summary>
    /// Finds the largest x and y of the sheet outline and splits it into runs that leave the
    /// rectangle from the origin to (maxX, maxY). Each run is closed along the sheet edge according
    /// to the outline's winding and returned with zero bulges. The edge test compares against 0, so
    /// the sheet is expected to have its lower-left corner at the origin.
    /// </summary>
    public static IList<PolygonShape> GetSheetPolygons()
    {
        List<PolygonShape> worksheetHoles = new List<PolygonShape>();
        Material workSheetMaterial = Globals.GetWorkSheetMaterial();
        // Start at negative infinity so that the first point always sets both maxima.
        double maxX = Double.NegativeInfinity;
        double maxY = Double.NegativeInfinity;
        IList<double[]> sheetShape = workSheetMaterial.GetSheetShape();
        foreach (double[] point in sheetShape)
        {
            if (point[0] > maxX)
                maxX = point[0];
            if (point[1] > maxY)
                maxY = point[1];
        }
        // Each run starts and ends on the rectangle's edges and holds the points between them that
        // are off those edges.
        List<List<double[]>> rawHoles = WorksheetTracingMethods(sheetShape, maxX, maxY);
        // The winding decides which corners are added to close a run, so that the closing edge
        // follows the sheet's own boundary direction.
        if (IsClockwise(sheetShape))
        {
            for (int i = rawHoles.Count - 1; i >= 0; i--)
            {
                rawHoles[i] = FaceTowardInside(rawHoles[i], maxX, maxY);
            }
        }
        else
        {
            for (int j = rawHoles.Count - 1; j >= 0; j--)
            {
                rawHoles[j] = FaceTowardOutside(rawHoles[j], maxX, maxY);
            }
        }
        foreach (var hole in rawHoles)
        {
            double[] x_points = new double[hole.Count];
            double[] y_points = new double[x_points.Length];
            double[] bulges = new double[x_points.Length];
            
            for (int i = 0; i < x_points.Length; i++)
            {
                x_points[i] = hole[i][0];
                y_points[i] = hole[i][1];
                // The sheet is treated as straight segments only, so every vertex gets a zero
                // bulge.
                bulges[i] = 0.0;
            }
            
            PolygonShape ps = new PolygonShape(x_points,y_points, bulges, x_points.Length);
            worksheetHoles.Add(ps);
        }
        return worksheetHoles;
    }

    /// <summary>
    /// Works on a copy of the outline as a circular list. First it rotates the list so that the
    /// edge point just passed is followed by an off-edge point. It then walks once around,
    /// collecting each stretch of the form edge point, off-edge points, edge point. Example: in a
    /// 10 by 10 square (0,0),(10,0),(10,10),(6,10),(6,8),(4,8),(4,10),(0,10), the single run is
    /// (6,10),(6,8),(4,8),(4,10). If every point lies on the edges, the result is empty.
    /// </summary>
    static private List<List<double[]>> WorksheetTracingMethods( IList<double[]> points, double maxX, double maxY)
    {
        // The points are cloned so that rotating and removing entries never changes the material's
        // own outline.
        List<double[]> sheetShape = new List<double[]>();
        foreach (double[] point in points)
        {
            sheetShape.Add((double[])point.Clone());
        }
        points = sheetShape;
        // This brings an edge point to the front, so the following search starts from a known
        // on-edge position.
        while (!IsWorksheetPoint(points[0], maxX, maxY))
        {
            double[] pt = points[0];
            points.RemoveAt(0);
            points.Add(pt);
        }
        int count = 0;
        double[] rotatedPoint;
        do
        {
            rotatedPoint = points[0];
            points.RemoveAt(0);
            points.Add(rotatedPoint);
        } while (++count < points.Count && !(IsWorksheetPoint(rotatedPoint, maxX, maxY) && !IsWorksheetPoint(points[0], maxX, maxY)));
        // A full pass without such a transition means nothing dents the rectangle, so there are no
        // runs.
        if (count == points.Count)
            return new List<List<double[]>>();
        // This is the edge point just before the first off-edge point, and it becomes the opening
        // vertex of the first run.
        double[] currentPoint = (double[])rotatedPoint.Clone();
        List<List<double[]>> wholes = new List<List<double[]>>();
        List<double[]> currentWorksheetList = null;
        while (points.Count > 0)
        {
            // A run opens only when the next point is off the edges. Consecutive edge points are
            // consumed without being recorded.
            if (currentWorksheetList == null && !IsWorksheetPoint(points[0], maxX, maxY))
            {
                currentWorksheetList = new List<double[]>();
                currentWorksheetList.Add(currentPoint);
            }
            currentPoint = (double[])points[0].Clone();
            points.RemoveAt(0);
            if (currentWorksheetList != null)
            {
                currentWorksheetList.Add(currentPoint);
                // Reaching the end of the list closes the run with whatever points it holds.
                if (points.Count == 0)
                {
                    wholes.Add(currentWorksheetList);
                    currentWorksheetList = null;
                }
                else if (IsWorksheetPoint(points[0], maxX, maxY))
                {
                    // The edge point that ends the run is added as the closing vertex and then
                    // consumed, so it never opens the next run.
                    currentWorksheetList.Add((double[])points[0].Clone());
                    wholes.Add(currentWorksheetList);
                    currentWorksheetList = null;
                    currentPoint = points[0];
                    points.RemoveAt(0);
                }
            }
        }
        return wholes;
    }

    private static bool IsWorksheetPoint(double[] point, double maxX, double maxY)
    {
        // The check uses exact equality, so only points lying exactly on x=0, y=0, x=maxX or
        // y=maxY count as edge points.
        if (point[0] == 0 || point[1] == 0 || point[0] == maxX || point[1] == maxY)
            return true;
        return false;
    }
    
    /// <summary>
    /// Used for counter-clockwise sheets. It returns a copy of the run with sheet corners appended
    /// so that, when the polygon closes from the last point back to the first, it goes around the
    /// sheet boundary between the two edges the run touches. Runs that start and end on the same
    /// edge get no corners. An uninitialised double[2] is the (0,0) corner.
    /// </summary>
    private static List<double[]> FaceTowardOutside(List<double[]> points, double maxX, double maxY)
    {
        List<double[]> path = new List<double[]>();
        foreach (double[] point in points){
            path.Add((double[])point.Clone());
        }
        points = path;
        double[] first = points[0];
        double[] last = points[points.Count - 1];
        // The run starts on the left edge. If it ends on the bottom edge, it closes through (0,0);
        // if it ends on the right edge, it closes through (maxX,0) and then (0,0).
        if (first[0] == 0 && first[1] != 0)
        {
            if (last[0] != 0)
            {
                if (last[1] == 0)
                {
                    path.Add(new double[2]);
                }
                else if (last[0] == maxX)
                {
                    path.Add(new double[] { maxX, 0 });
                    path.Add(new double[2]);
                }
            }
        }
        else if (first[1] == 0 && first[0] != maxX)
        {
            if (last[1] != 0 && last[0] == maxX)
            {
                path.Add(new double[] { maxX, 0 });
            }
        }
        else if (first[0] == maxX && first[1] != maxY)
        {
            if (last[0] != maxX && last[1] == maxY)
            {
                path.Add(new double[] { maxX, maxY });
            }
        }
        else if (first[1] == maxY && first[0] != 0 && last[1] != maxY)
        {
            if (last[0] == 0)
            {
                path.Add(new double[] { 0, maxY });
            }
            else if (last[1] == 0)
            {
                path.Add(new double[2]);
                path.Add(new double[] { 0, maxY });
            }
            else if (last[0] == maxX)
            {
                path.Add(new double[] { maxX, 0 });
                path.Add(new double[2]);
                path.Add(new double[] { 0, maxY });
            }
        }
        return path;
    }
    
    /// <summary>
    /// Mirror of FaceTowardOutside for clockwise sheets. Corners are appended in the opposite
    /// direction around the rectangle so that the closing edge still follows the sheet boundary
    /// from the run's last point back to its first.
    /// </summary>
    private static List<double[]> FaceTowardInside(List<double[]> points, double maxX, double maxY)
    {
        List<double[]> path = new List<double[]>();
        foreach (double[] point in points){
            path.Add((double[])point.Clone());
        }
        points = path;
        double[] first = points[0];
        double[] last = points[points.Count - 1];
        if (first[1] == maxY && first[0] != maxX)
        {
            if (last[1] != maxY && last[0] == maxX)
            {
                path.Add(new double[] { maxX, maxY });
            }
        }
        else if (first[0] == maxX && first[1] != 0)
        {
            // The run starts on the right edge. It closes through (maxX,0) when it ends on the
            // bottom edge, and through more corners when it ends on the left or top edge.
            if (last[0] != maxX)
            {
                if (last[1] == 0)
                {
                    path.Add(new double[] { maxX, 0 });
                }
                else if (last[0] == 0)
                {
                    path.Add(new double[2]);
                    path.Add(new double[] { maxX, 0 });
                }
                else if (last[1] == maxY)
                {
                    path.Add(new double[] { 0, maxY });
                    path.Add(new double[2]);
                    path.Add(new double[] { maxX, 0 });
                }
            }
        }
        else if (first[1] == 0 && first[0] != 0)
        {
            if (last[1] != 0)
            {
                if (last[0] == 0)
                {
                    path.Add(new double[2]);
                }
                else if (last[1] == maxY)
                {
                    path.Add(new double[] { 0, maxY });
                    path.Add(new double[2]);
                }
            }
        }
        else if (first[0] == 0 && first[1] != maxY && last[0] != 0 && last[1] == maxY)
        {
            path.Add(new double[] { 0, maxY });
        }
        return path;
    }

    /// <summary>
    /// Converts the raw coordinate pairs to Vector2D and delegates the winding test to
    /// DSegment2D.IsClockwise.
    /// </summary>
    private static bool IsClockwise(IList<double[]> points)
    {
        List<Vector2D> vertices = new List<Vector2D>();
        foreach (double[] point in points)
        {
            vertices.Add(new Vector2D(point[0], point[1]));
        }
        return DSegment2D.IsClockwise(vertices);
    }
    
    /// <summary>
    /// Produces one polygon per closed leaf shape of the entity. mdFinishOfCut is used directly as
    /// the rail offset for the strategy, and offset is passed on to the rotation lookup. Shapes
    /// with no segments are skipped, as are shapes that produce no polygon or an empty one.
    /// </summary>
    internal static IList<PolygonShape> BuildEntityPolygons(Entity e, double mdFinishOfCut, double offset)
    {
        List<ClosedShape> shapes = GetClosedShapeList(e);
        List<PolygonShape> polygons = new List<PolygonShape>();
        
        foreach (ClosedShape s in shapes)
        {
            if (s.Segments.Count == 0)
                continue;
            ClosedShape newShape = s;
            // A shape whose bounds have zero width and height is a single point. It is replaced by
            // a square with side ToolpathingTolerance, drawn up, right, down and back from that
            // point, so that it has an outline to offset.
            if (s.Bounds.Width == 0 && s.Bounds.Height == 0)
            {
                Vector2D firstPoint = s.Segments[0].P1.ToVector2D() ;
                newShape = new ClosedShape(new List<DSegment2D>(new DSegment2D[]{
                    new DLine2D(firstPoint, firstPoint + new Vector2D(0, Globals.ToolpathingTolerance)),
                    new DLine2D(firstPoint + new Vector2D(0, Globals.ToolpathingTolerance), firstPoint + new Vector2D(Globals.ToolpathingTolerance,Globals.ToolpathingTolerance)),
                    new DLine2D(firstPoint + new Vector2D(Globals.ToolpathingTolerance,Globals.ToolpathingTolerance), firstPoint + new Vector2D(Globals.ToolpathingTolerance, 0)),
                    new DLine2D(firstPoint + new Vector2D(Globals.ToolpathingTolerance, 0), firstPoint)
                }));
            }
            PolygonShape ps =   CreatePolygonForShape(newShape, mdFinishOfCut, offset);
            if (ps != null && ps.NPoints > 0)
                polygons.Add(ps);
        }
        
        return polygons;
    }
    
    /// <summary>
    /// Builds one outer polygon per leaf shape and, when cutOutsDefineHoles is set, attaches each
    /// of the shape's holes as children. The rail offset is 0 when mdFinishOfCut is not larger than
    /// offset, and their sum otherwise. For example, finish 0.1 with offset 0.2 gives 0, while
    /// finish 0.5 with offset 0.2 gives 0.7.
    /// </summary>
    internal static IList<PolygonShape> BuildPolygonsWithHoles(Entity e, double mdFinishOfCut, double offset, bool cutOutsDefineHoles)
    {
        List<ClosedShape> shapes = GetClosedShapeList(e);
        List<PolygonShape> polygons = new List<PolygonShape>();
        
        foreach (ClosedShape s in shapes)
        {
            IList<PolygonShape> tempPolygons = BuildShapePolygons(s, mdFinishOfCut <= offset ? 0 : mdFinishOfCut + offset, offset);
            if (tempPolygons == null || tempPolygons.Count == 0) continue;
            // Only the first polygon is kept. For an outside shape, BuildShapePolygons returns at
            // most one polygon, with its inner routes already attached as children.
            PolygonShape polygon = tempPolygons[0];
            if (polygon != null && polygon.NPoints > 2)
            {
                polygons.Add(polygon);
                // A shape's outer polygon is always added. This flag only decides whether its
                // holes become children, and only holes with at least three points are kept.
                if (cutOutsDefineHoles)
                {
                    foreach (ClosedShape hole in s.Holes)
                    {
                        IList<PolygonShape> holes = BuildShapePolygons(hole, mdFinishOfCut <= offset ? 0 : mdFinishOfCut + offset, offset);
                        if (holes != null && holes.Count > 0)
                        {
                            foreach (PolygonShape holePolygon in holes)
                            {
                                if (holePolygon.NPoints > 2)
                                {
                                    polygon.children.Add(holePolygon);
                                }
                            }
                        }
                    }
                }
            }
        }
        
        return polygons;
    }
    
    /// <summary>
    /// Flattens an entity recursively. A ClosedShape yields itself. An IComplexShape yields the
    /// leaves of all its component shapes in order. Any other entity yields an empty list.
    /// </summary>
    private static List<ClosedShape> GetClosedShapeList(Entity e)
    {
        ClosedShape closedShape = e as ClosedShape;
        if (closedShape != null)
        {
            List<ClosedShape> list = new List<ClosedShape>();
            list.Add(closedShape);
            return list;
        }
        IComplexShape complexShape = e as IComplexShape;
        if (complexShape != null)
        {
            List<ClosedShape> list = new List<ClosedShape>();
            foreach (Entity child in complexShape.ComponentShapes)
            {
                list.AddRange(GetClosedShapeList(child));
            }
            return list;
        }
        return new List<ClosedShape>();
    }
    
    /// <summary>
    /// Offsets one shape with the cached strategy for railOffset and returns the route polygon that
    /// contains the others, tagged with the shape's entity ID and allowed rotation. It returns null
    /// when the path has no routes. Holes are offset with the same strategy.
    /// </summary>
    internal static PolygonShape CreatePolygonForShape(ClosedShape shape, double railOffset, double polygonOffset)
    {
        ToolpathingStrategy strategy = GetOrCreateStrategy(railOffset);
        IList<IList<Bridge>> bridges;
        SegmentPath path;
        ClosedShape pathShape;
        // A shape that is not flagged as outside, or that has no OutsideShape, is offset from a
        // new ClosedShape flagged as outside. This leaves the caller's shape flag unchanged.
        if (!shape.IsOutsideShape || shape.OutsideShape == null)
        {
            if (shape.Bounds.Width == 0 && shape.Bounds.Height == 0)
            {
                Vector2D firstPoint = shape.Segments[0].P1.ToVector2D() ;
                pathShape = new ClosedShape(new List<DSegment2D>(new DSegment2D[]{
                    new DLine2D(firstPoint, firstPoint + new Vector2D(0, Globals.ToolpathingTolerance)),
                    new DLine2D(firstPoint + new Vector2D(0, Globals.ToolpathingTolerance), firstPoint + new Vector2D(Globals.ToolpathingTolerance,Globals.ToolpathingTolerance)),
                    new DLine2D(firstPoint + new Vector2D(Globals.ToolpathingTolerance,Globals.ToolpathingTolerance), firstPoint + new Vector2D(Globals.ToolpathingTolerance, 0)),
                    new DLine2D(firstPoint + new Vector2D(Globals.ToolpathingTolerance, 0), firstPoint)
                }));
            }
            else
            {
                pathShape = new ClosedShape(shape);
            }
            pathShape.IsOutsideShape = true;
            path = SegmentPathHandler.CreateTransformedPath2(strategy, Globals.ToolpathingTolerance, pathShape, out bridges);
        }
        else
        {
            if (shape.Bounds.Width == 0 && shape.Bounds.Height == 0)
            {
                Vector2D firstPoint = shape.Segments[0].P1.ToVector2D() ;
                pathShape = new ClosedShape(new List<DSegment2D>(new DSegment2D[]{
                    new DLine2D(firstPoint, firstPoint + new Vector2D(0,  Globals.ToolpathingTolerance)),
                    new DLine2D(firstPoint + new Vector2D(0,  Globals.ToolpathingTolerance), firstPoint + new Vector2D( Globals.ToolpathingTolerance, Globals.ToolpathingTolerance)),
                    new DLine2D(firstPoint + new Vector2D( Globals.ToolpathingTolerance, Globals.ToolpathingTolerance), firstPoint + new Vector2D( Globals.ToolpathingTolerance, 0)),
                    new DLine2D(firstPoint + new Vector2D( Globals.ToolpathingTolerance, 0), firstPoint)
                }));
            }
            else
            {
                // A shape that is already outside, with a known OutsideShape, is offset as it is.
                pathShape = shape;
            }
            path = SegmentPathHandler.CreateTransformedPath2(strategy,  Globals.ToolpathingTolerance, pathShape, out bridges);
        }
        List<PolygonShape> table = new List<PolygonShape>();
        PolygonShape returnVal = null;
        if (path != null && path.Routes != null)
        {
            foreach (List<DSegment2D> route in path.Routes)
            {
                PolygonShape temp = ToPolygon(route, true, Globals.ToolpathingTolerance);
                if (returnVal == null)
                    returnVal = temp;
                else
                {
                    // A later route replaces the current choice only if it contains it. The route
                    // that is not chosen is put in table.
                    if (temp.Contains(returnVal))
                    {
                        table.Add(returnVal);
                        returnVal = temp;
                    }
                    else
                    {
                        table.Add(temp);
                    }
                }
            }
        }
        if (returnVal == null)
            return null;
        // The ID comes from the input shape, even when a tolerance square was offset in its place.
        returnVal.OriginalID = shape.EntityID;
        // polygonOffset is used as the default when the shape has no usable Rotation property.
        returnVal.AllowableRotation = GetRotationSegmentCount(shape, polygonOffset);
        foreach (ClosedShape hole in shape.Holes)
        {
            SegmentPath holePath = SegmentPathHandler.CreateTransformedPath2(strategy, Globals.ToolpathingTolerance, hole , out bridges);
            foreach (List<DSegment2D> route in holePath.Routes)
            {
                table.Add(ToPolygon(route, false, Globals.ToolpathingTolerance));
            }
        }
        return returnVal;
    }
    
    /// <summary>
    /// Offsets an arbitrary segment list with a new, uncached strategy. A positive railOffset marks
    /// the list as an outside shape, and zero or a negative value marks it as inside. Offsetting
    /// uses a fixed tolerance of 0.01. The result is the route polygon that contains the earlier
    /// ones, or null when there are no routes.
    /// </summary>
    internal static PolygonShape CreateSegmentPolygon(IList<DSegment2D> path, double railOffset)
    {
        // This strategy has sharp corners and a cut width of twice the absolute railOffset, so
        // -0.3 gives 0.6.
        ToolpathingStrategy strategy = getToolpathingStrategy(railOffset);
        IList<IList<Bridge>> bridges;
        SegmentPath route;
        if (railOffset > 0)
        {
            ClosedShape closedPath = new ClosedShape(path);
            closedPath.IsOutsideShape = true;
            route = SegmentPathHandler.CreateTransformedPath2(strategy, 0.01, closedPath, out bridges);
        }
        else
        {
            ClosedShape closedPath = new ClosedShape(path);
            closedPath.IsOutsideShape = false;
            route = SegmentPathHandler.CreateTransformedPath2(strategy, 0.01, closedPath, out bridges);
        }
        PolygonShape outerPolygon = null;
        if (route != null && route.Routes != null)
        {
            foreach (List<DSegment2D> dsegs2D in route.Routes)
            {
                PolygonShape tempPolygon = ToPolygon(dsegs2D, false, Globals.ToolpathingTolerance);
                // The first route is always taken. After that, a route replaces the current one
                // only if it contains it.
                if (outerPolygon == null || tempPolygon.Contains(outerPolygon))
                {
                    outerPolygon = tempPolygon;
                }
            }
        }
        if (outerPolygon == null)
            return null;
        return outerPolygon;
    }
    
    /// <summary>
    /// Dispatches on whether the shape is an outside shape. Outside shapes give a list of at most
    /// one polygon, with the other routes as children. Inside shapes give every route polygon that
    /// has at least three points.
    /// </summary>
    internal static IList<PolygonShape> BuildShapePolygons(ClosedShape shape, double railOffset, double polygonOffset)
    {
        // With a default of 1 and no Rotation property, this works out to 2.
        int maxSegAngle = GetRotationSegmentCount(shape, 1);
        if (shape.IsOutsideShape)
        {
            List<PolygonShape> childPolygons;
            PolygonShape ret = CreateExternalPolygon(shape, railOffset, polygonOffset, out childPolygons, maxSegAngle);
            List<PolygonShape> retList = new List<PolygonShape>();
            if (ret != null)
            {
                retList.Add(ret);
                ret.children.AddRange(childPolygons);
            }
            return retList;
        }
        else
        {
            return CreateInternalPolygon(shape, railOffset, polygonOffset, maxSegAngle);
        }
    }
    
    /// <summary>
    /// Offsets an outside shape and keeps the route polygon that contains the others. Every route
    /// that is not chosen goes into holes. Polygons are flattened with polygonOffset as the
    /// approximation tolerance and are stamped with the rotation count and entity ID.
    /// </summary>
    private static PolygonShape CreateExternalPolygon(ClosedShape shape, double railOffset, double polygonOffset, out List<PolygonShape> holes, int maxSegAngle)
    {
        holes = new List<PolygonShape>();
        ToolpathingStrategy strategy = GetOrCreateStrategy(railOffset);
        ClosedShape pathShape = shape;
        // A point-sized shape is replaced by a tolerance square, which is then given the original
        // shape's outside flag.
        if (shape.Bounds.Width == 0 && shape.Bounds.Height == 0)
        {
            Vector2D firstPoint = shape.Segments[0].P1.ToVector2D() ;
            pathShape = new ClosedShape(new List<DSegment2D>(new DSegment2D[]{
                new DLine2D(firstPoint, firstPoint + new Vector2D(0,  Globals.ToolpathingTolerance)),
                new DLine2D(firstPoint + new Vector2D(0,  Globals.ToolpathingTolerance), firstPoint + new Vector2D( Globals.ToolpathingTolerance, Globals.ToolpathingTolerance)),
                new DLine2D(firstPoint + new Vector2D( Globals.ToolpathingTolerance, Globals.ToolpathingTolerance), firstPoint + new Vector2D( Globals.ToolpathingTolerance, 0)),
                new DLine2D(firstPoint + new Vector2D( Globals.ToolpathingTolerance, 0), firstPoint)
            }));
        }
        pathShape.IsOutsideShape = shape.IsOutsideShape;
        IList<IList<Bridge>> bridges;
        SegmentPath path = SegmentPathHandler.CreateTransformedPath2(strategy, Globals.ToolpathingTolerance, pathShape, out bridges);
        PolygonShape largestPolygon = null;
        if (path != null && path.Routes != null)
        {
            foreach (List<DSegment2D> route in path.Routes)
            {
                PolygonShape ps = ToPolygon(route, true, polygonOffset);
                ps.AllowableRotation = maxSegAngle;
                ps.OriginalID = shape.EntityID;
                if (largestPolygon == null)
                    largestPolygon = ps;
                else
                {
                    // When a new route encloses the current largest, the old largest moves to
                    // holes and the new route takes its place.
                    if (ps.Contains(largestPolygon))
                    {
                        holes.Add(largestPolygon);
                        largestPolygon = ps;
                    }
                    else
                    {
                        holes.Add(ps);
                    }
                }
            }
        }
        if (largestPolygon == null)
            return null;
        return largestPolygon;
    }
    
    /// <summary>
    /// Offsets an inside shape with tolerance 0.01 and returns each route as its own polygon,
    /// keeping only those with at least three vertices.
    /// </summary>
    private static IList<PolygonShape> CreateInternalPolygon(ClosedShape shape, double railOffset, double polygonOffset, int maxSegAngle)
    {
        ToolpathingStrategy strategy = GetOrCreateStrategy(railOffset);
        IList<IList<Bridge>> bridges;
        SegmentPath path = SegmentPathHandler.CreateTransformedPath2(strategy, 0.01, shape, out bridges);
        List<PolygonShape> retList = new List<PolygonShape>();
        if (path != null)
        {
            if (path.Routes != null)
            {
                foreach (List<DSegment2D> route in path.Routes)
                {
                    PolygonShape polygon = ToPolygon(route, false, polygonOffset);
                    polygon.OriginalID = shape.EntityID;
                    polygon.AllowableRotation = maxSegAngle;
                    if (polygon != null && polygon.NPoints > 2)
                        retList.Add(polygon);
                }
            }
        }
        return retList;
    }
    
    
    /// <summary>
    /// Reads the shape's Rotation property, or defaultValue when the property is absent or empty,
    /// and doubles it. The value is parsed first as an int and then as a double rounded to the
    /// nearest int. If both parses fail, the result is 2. Only doubled values in the accepted set
    /// below are kept, and anything else becomes 1. For example, "45" gives 90 and is kept, "22.5"
    /// gives 45 and is kept, and "7" gives 14, which becomes 1.
    /// </summary>
    private static int GetRotationSegmentCount(ClosedShape shape, double defaultValue)
    {
        // The default is formatted with the current culture, and it is parsed back below with the
        // same culture.
        string value = defaultValue.ToString();
        if (shape.Properties != null)
        {
            if (shape.Properties.ContainsKey("Rotation") && shape.Properties["Rotation"].Value.ToString().Length > 0)
                value = (string)shape.Properties["Rotation"].Value;
        }
        int result = 2;
        try
        {
            try
            {
                result = int.Parse(value) * 2;
            }
            catch (Exception e)
            {
                if (e is ArgumentNullException || e is FormatException || e is OverflowException)
                {
                    // Reached when the text is not an integer or is too large for int. Rounding
                    // uses Math.Round's default midpoint handling, so 0.25 doubled to 0.5 becomes
                    // 0. The checked cast turns an out-of-range value into an OverflowException.
                    double d = double.Parse(value) * 2;
                    result = checked((int)Math.Round(d));
                }
                else
                    throw;
            }
        }
        catch (Exception ex)
        {
            // Parse failures from the double route, including overflow in the checked cast, fall
            // back to 2. Any other exception is rethrown.
            if (ex is ArgumentNullException || ex is FormatException || ex is OverflowException)
                result = 2;
            else
                throw;
        }
        // Values outside this set are replaced with 1.
        switch (result)
        {
            case 48:
            case 45:
            case 40:
            case 36:
            case 30:
            case 24:
            case 20:
            case 18:
            case 16:
            case 12:
            case 10:
            case 8:
            case 6:
            case 4:
            case 2:
            case 0:
            case 90:
            case 80:
            case 72:
            case 60:
            case 180:
            case 360:
            case 240:
            case 144:
            case 120:
                break;
            default:
                result = 1;
                break;
        }
        
        return result;
    }
    
    ///<summary>
    ///Convert a list of DSegment2Ds to a PolygonShape structure, keeping the bulges of arcs.
    ///</summary>
    ///<param name="path">The list of 2D segments</param>
    ///<returns>A polygon shape equivalent to the list of segments</returns>
    private static PolygonShape ToPolygon(IList<DSegment2D> path)
    {
        // Each segment contributes only its end point P2, so vertex i is where segment i ends.
        List<double> x_points = new List<double>();
        List<double> y_points = new List<double>();
        List<double> bulges = new List<double>();
        foreach (DSegment2D seg in path)
        {
            if (seg is DLine2D)
            {
                x_points.Add(seg.P2.X);
                y_points.Add(seg.P2.Y);
                bulges.Add(0.0);
            }
            else
            {
                DArc2D arc = (DArc2D)seg;
                x_points.Add(arc.P2.X);
                y_points.Add(arc.P2.Y);
                bulges.Add(arc.Bulge);
            }
        }
        // Rotating the bulges left by one gives vertex i the bulge of segment i+1, which is the
        // edge that leaves that vertex. The list must contain at least one segment.
        bulges.Add(bulges[0]);
        bulges.RemoveAt(0);
        int pathLength = x_points.Count;
        double[] newX_Pts = x_points.ToArray();
        double[] newY_Pts = y_points.ToArray();
        double[] newBulges = bulges.ToArray();
        return new PolygonShape(newX_Pts, newY_Pts, newBulges, pathLength);
    }
    
    ///<summary>
    ///Approximate a sequence of 2D segments into a polygon.  Polygon is not returned with bulges.
    ///</summary>
    ///<param name="path">The sequence of 2D segments.</param>
    ///<param name="isOutsideShape">Whether the path is an outside shape; does not change the result.</param>
    ///<param name="offset">The offset applied to the path that determines accuracy of curve approximation.</param>
    ///<returns>A polygon representing the 2D segments</returns>
    private static PolygonShape ToPolygon(IList<DSegment2D> path, bool isOutsideShape, double offset)
    {
        List<double> x_points = new List<double>();
        List<double> y_points = new List<double>();
        List<double> bulges = new List<double>();
        // Methods.ToLines splits the path into straight lines using offset and an angle of π/4.
        // Only each line's end point is kept, so all bulges are zero.
        foreach (DLine2D line in Methods.ToLines(path, offset, Math.PI / 4))
        {
            x_points.Add(line.P2.X);
            y_points.Add(line.P2.Y);
            bulges.Add(0.0);
        }
        int pathLength = x_points.Count;
        double[] newX_Pts = x_points.ToArray();
        double[] newY_Pts = y_points.ToArray();
        double[] newBulges = bulges.ToArray();
        return new PolygonShape(newX_Pts, newY_Pts, newBulges, pathLength);
    }


    /// <summary>
    /// Strategy cache keyed by the exact double cut width. It is shared by all callers and filled
    /// only through GetOrCreateStrategy.
    /// </summary>
    static Dictionary<double, ToolpathingStrategy> strategies = new Dictionary<double, ToolpathingStrategy>();
    
    /// <summary>
    /// Builds a new strategy on every call, without caching. Its tool has sharp corners, a
    /// MaxCornerLength of 2, and a cut width of twice the absolute argument. ToolNumber is declared
    /// on the tool but is left unset.
    /// </summary>
    private static ToolpathingStrategy getToolpathingStrategy(double cutWidth)
    {
        ToolpathingStrategy strategy = new ToolpathingStrategy();
        strategy.HasPrePiercing = false;
        
        List<ToolParameter> pp = new List<ToolParameter>();
        pp.Add(new ToolParameter(ToolParameter.ToolName));
        pp.Add(new ToolParameter(ToolParameter.ToolNumber));
        pp.Add(new ToolParameter(ToolParameter.CutWidth));
        pp.Add(new ToolParameter(ToolParameter.SharpCorners));
        
        pp.Add(new ToolParameter(ToolParameter.MaxCornerLength));
        // The tool's type is generated at runtime from the parameter list, so its properties can
        // only be set by reflection, using the parameter names.
        Type toolType = ToolTypeBuilder.GenerateToolType(pp, 1);
        strategy.MainTool = Activator.CreateInstance(toolType);
        MethodInfo sourceMethod = toolType.GetProperty(ToolParameter.ToolName.Name).GetSetMethod();
        sourceMethod.Invoke(strategy.MainTool, new object[] { "tempClosedShapeToolPath" });
        sourceMethod = toolType.GetProperty(ToolParameter.CutWidth.Name).GetSetMethod();
        sourceMethod.Invoke(strategy.MainTool, new object[] { System.Math.Abs(cutWidth * 2) });
        sourceMethod = toolType.GetProperty(ToolParameter.SharpCorners.Name).GetSetMethod();
        sourceMethod.Invoke(strategy.MainTool, new object[] { true });
        sourceMethod = toolType.GetProperty(ToolParameter.MaxCornerLength.Name).GetSetMethod();
        sourceMethod.Invoke(strategy.MainTool, new object[] { 2 });
        return strategy;
    }
    
    ///<summary>
    ///Gets the ToolpathingStrategy for the desired cutwidth, creating and caching it on first use.
    ///</summary>
    ///<param name="cutWidth">The cutwidth of the ToolpathingStrategy to be returned by this method</param>
    ///<returns>A strategy without sharp corners, in the specified dimension.</returns>
    public static ToolpathingStrategy GetOrCreateStrategy(double cutWidth)
    {
        ToolpathingStrategy toolpathList;
        // Holding the lock makes the check and the insert a single step, so two threads cannot
        // both add the same cut width, which would make Dictionary.Add throw.
        lock("removefrompast")
        {
            if (strategies.ContainsKey(cutWidth))
            {
                toolpathList = strategies[cutWidth];
            }
            else
            {
                toolpathList = getToolpathingStrategy2(cutWidth);
                strategies.Add(cutWidth, toolpathList);
            }
        }
        return toolpathList;
    }
    
    /// <summary>
    /// Builds the cached form of strategy. The cut width is used exactly as given, without doubling
    /// or taking the absolute value. Sharp corners are turned off, and no MaxCornerLength is
    /// declared.
    /// </summary>
    private static ToolpathingStrategy getToolpathingStrategy2(double cutWidth)
    {
        ToolpathingStrategy strategy = new ToolpathingStrategy();
        strategy.HasPrePiercing = false;
        
        List<ToolParameter> pp = new List<ToolParameter>();
        pp.Add(new ToolParameter(ToolParameter.ToolName));
        pp.Add(new ToolParameter(ToolParameter.ToolNumber));
        pp.Add(new ToolParameter(ToolParameter.CutWidth));
        pp.Add(new ToolParameter(ToolParameter.SharpCorners));
        Type toolType = ToolTypeBuilder.GenerateToolType(pp, 1);
        strategy.MainTool = Activator.CreateInstance(toolType);
        MethodInfo sourceMethod = toolType.GetProperty(ToolParameter.ToolName.Name).GetSetMethod();
        sourceMethod.Invoke(strategy.MainTool, new object[] { "tempClosedShapeToolPath" });
        sourceMethod = toolType.GetProperty(ToolParameter.CutWidth.Name).GetSetMethod();
        sourceMethod.Invoke(strategy.MainTool, new object[] {  cutWidth});
        sourceMethod = toolType.GetProperty(ToolParameter.SharpCorners.Name).GetSetMethod();
        sourceMethod.Invoke(strategy.MainTool, new object[] { false});
        
        return strategy;
    }
}
