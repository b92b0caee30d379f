/*
 * Slides the selected entities of the current worksheet left, right, up or down until they reach
 * the sheet edge or meet an unselected entity, then moves them in the database. A Collect method
 * must run first. CollectEntities and the two ...BandShapes methods fill the polygon lists read by
 * the Nest methods, and the two ...BandSegments methods fill the route link outline lists read by
 * the Nudge methods. Each move is worked out on translated geometry: jump or step toward the edge,
 * measure the overlap with the unselected shapes, and back off until the overlap is gone or within
 * tolerance. Database moves happen only at the end, and are skipped if the result leaves the
 * sheet.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using ArtDataSet;
using CaldaRen;
using CydeDor;
using ArtNesting;
using SettingsData;
using PolygonIntersectionNetworkHandler = ArtNesting.PolygonIntersectionNetworkHandler;
using Path = System.Collections.Generic.List<CydeDor.DSegment2D>;

/// <summary>
/// Holds four lists and a DataChanged subscription that lasts until Dispose. Nothing in this class
/// clears the lists, so each Collect call appends to whatever earlier calls gathered, and a new
/// instance is the way to start from empty.
/// </summary>
internal sealed class SheetNester : IDisposable
{
    /// <summary>
    /// Border size given to shape building and to the toolpathing strategy. The band collectors
    /// also widen the selection band by half of it on each side. GetSpacing returns it unchanged.
    /// </summary>
    private double _borderSize;
    /// <summary>
    /// Supplies the worksheet entities and their selection state, receives the Move calls that
    /// apply each final offset, and raises the DataChanged event the constructor subscribes to.
    /// </summary>
    private ArtTSDataBase _databaseHandler;
    /// <summary>
    /// Defaults to 0.00001; GetTolerance and SetTolerance read and replace it.
    /// </summary>
    private double _tolerance = 0.00001;

    /// <summary>
    /// Polygons of unselected entities, plus the sheet's own polygons stored under a null key. The
    /// Nest methods only test collisions against these entries and never move their keys.
    /// </summary>
    private List<KeyValuePair<Entity, IList<PolygonShape>>> _unselectedEntitiesAndPolygons
        = new List<KeyValuePair<Entity, IList<PolygonShape>>>();
    /// <summary>
    /// Polygons of each selected entity. The keys are the entities the Nest methods move at the
    /// end; the values are flattened by SelectedPolygons for the collision tests.
    /// </summary>
    private List<KeyValuePair<Entity, IList<PolygonShape>>> _selectedEntitiesAndPolygons
        = new List<KeyValuePair<Entity, IList<PolygonShape>>>();
    /// <summary>
    /// Route link outlines of unselected entities, used by the Nudge methods. Each
    /// Collect...Segments call ends this list with a null-keyed entry that holds the sheet
    /// polygons' segments.
    /// </summary>
    private List<KeyValuePair<Entity, IList<IList<DSegment2D>>>> _unselectedEntitiesAndRouteLinkOutlines
        = new List<KeyValuePair<Entity, IList<IList<DSegment2D>>>>();
    /// <summary>
    /// Route link outlines of each selected entity, filled by the Collect...Segments methods. The
    /// keys receive the Move calls at the end of each Nudge method.
    /// </summary>
    private List<KeyValuePair<Entity, IList<IList<DSegment2D>>>> _selectedEntitiesAndRouteLinkOutlines
        = new List<KeyValuePair<Entity, IList<IList<DSegment2D>>>>();

    /// <summary>
    /// Subscribes at once, so the instance must be disposed through IDisposable to remove the
    /// handler. A null databaseHandler throws NullReferenceException on the subscription line.
    /// </summary>
    public SheetNester(ArtTSDataBase databaseHandler, double borderSize)
    {
        _borderSize = borderSize;
        _databaseHandler = databaseHandler;
        _databaseHandler.DataChanged += DatabaseHandlerDataChanged;
    }

    /// <summary>
    /// Returns the border size given to the constructor.
    /// </summary>
    public double GetSpacing()
    {
        return _borderSize;
    }

    public double GetTolerance()
    {
        return _tolerance;
    }

    public void SetTolerance(double tolerance)
    {
        _tolerance = tolerance;
    }

    #region Nesting algorithm helper functions
    /// <summary>
    /// Builds a new flat list on every read, in collection order. Each Nest method reads it once
    /// and wraps the result in a PolygonGroup.
    /// </summary>
    private List<PolygonShape> SelectedPolygons
    {
        get
        {
            var polygons = new List<PolygonShape>();

            foreach (var keyValuePair in _selectedEntitiesAndPolygons)
            {
                polygons.AddRange(keyValuePair.Value);
            }

            return polygons;
        }
    }

    /// <summary>
    /// Same flattening for the unselected entries, so the sheet polygons are included whenever a
    /// Collect method added them.
    /// </summary>
    private List<PolygonShape> UnselectedPolygons
    {
        get
        {
            var polygons = new List<PolygonShape>();

            foreach (var keyValuePair in _unselectedEntitiesAndPolygons)
            {
                polygons.AddRange(keyValuePair.Value);
            }

            return polygons;
        }
    }
    #endregion

    /// <summary>
    /// Toolpaths selected entities to work out the polygons, then uses the border size to
    /// inflate them. All unselected entities are also polygonized and the sheet's own polygons
    /// are added to the unselected list as one entry.
    /// </summary>
    public void CollectEntities()
    {
        // Every entity on Globals.WorkSheet is sorted by its selection state and polygonized.
        // Unlike the band variants, all unselected entities are kept wherever they lie, which
        // costs a polygon build for each one.
        var selectedEntities = new List<Entity>(_databaseHandler.EntitiesOnSheetNumber(Globals.WorkSheet));

        foreach (var entity in selectedEntities)
        {
            if (_databaseHandler.IsSelected(entity))
            {
                _selectedEntitiesAndPolygons.Add(new KeyValuePair<Entity, IList<PolygonShape>>(
                    entity, GetPolygons(entity)));
            }
            else
            {
                _unselectedEntitiesAndPolygons.Add(new KeyValuePair<Entity, IList<PolygonShape>>(
                    entity, GetPolygons(entity)));
            }
        }

        // The sheet polygons go in as one entry under a null key. When the builder returns none,
        // the entry is skipped, so the unselected list can have no sheet entry at all.
        var polygonList = NestingShapeBuilder.GetSheetPolygons();

        if (polygonList.Count > 0)
        {
            _unselectedEntitiesAndPolygons.Add(new KeyValuePair<Entity, IList<PolygonShape>>(
                null, polygonList));
        }
    }

    /// <summary>
    /// Toolpaths selected entities to work out the polygons, then uses the border size to
    /// inflate them. Unselected entities that overlap the vertical band of the selection are
    /// also polygonized and added to the unselected list, as are the sheet's own polygons.
    /// </summary>
    public void CollectYBandShapes()
    {
        // Selected entities are polygonized right away. Unselected ones are only held back here,
        // because the band that decides which of them count is known only after every selected
        // polygon exists.
        var selectedEntities = new List<Entity>(_databaseHandler.EntitiesOnSheetNumber(Globals.WorkSheet));
        var neighbouringUnselectedEntities = new List<Entity>();

        foreach (var entity in selectedEntities)
        {
            if (_databaseHandler.IsSelected(entity))
            {
                _selectedEntitiesAndPolygons.Add(new KeyValuePair<Entity, IList<PolygonShape>>(
                    entity, GetPolygons(entity)));
            }
            else
            {
                neighbouringUnselectedEntities.Add(entity);
            }
        }

        // Starting from the opposite infinities lets the first polygon replace both values. With
        // no selected polygons they stay infinite, the band stays empty, and no unselected entity
        // passes the overlap test.
        var yMin = double.PositiveInfinity;
        var yMax = double.NegativeInfinity;

        foreach (var keyValuePair in _selectedEntitiesAndPolygons)
        {
            foreach (var polygon in keyValuePair.Value)
            {
                if (polygon.GetBounds().YMax > yMax)
                {
                    yMax = polygon.GetBounds().YMax;
                }

                if (polygon.GetBounds().YMin < yMin)
                {
                    yMin = polygon.GetBounds().YMin;
                }
            }
        }

        // Widens by half the border on each side. For example, selected polygons spanning y 100 to
        // 200 with a border of 10 give a band from 95 to 205.
        yMax += _borderSize / 2;
        yMin -= _borderSize / 2;

        foreach (var entity in neighbouringUnselectedEntities)
        {
            // The comparisons are strict. With the band 95 to 205, an entity spanning 50 to 96 is
            // taken and one starting exactly at 205 is not. A horizontal move leaves the
            // selection's Y range unchanged, so entities outside the band are left out without
            // being polygonized.
            if (entity.Bounds.YMax > yMin && entity.Bounds.YMin < yMax)
            {
                _unselectedEntitiesAndPolygons.Add(new KeyValuePair<Entity, IList<PolygonShape>>(
                    entity, GetPolygons(entity)));
            }
        }

        // The sheet polygons are added exactly as in CollectEntities: one null-keyed entry, and
        // only when the builder returns any.
        var polygonList = NestingShapeBuilder.GetSheetPolygons();

        if (polygonList.Count > 0)
        {
            _unselectedEntitiesAndPolygons.Add(new KeyValuePair<Entity, IList<PolygonShape>>(
                null, polygonList));
        }
    }

    /// <summary>
    /// Toolpaths selected entities to work out the polygons, then uses the border size to
    /// inflate them. Unselected entities that overlap the horizontal band of the selection are
    /// also polygonized and added to the unselected list, as are the sheet's own polygons.
    /// </summary>
    public void CollectXBandShapes()
    {
        // Same split as CollectYBandShapes: selected entities are polygonized now, and unselected
        // ones wait for the band.
        var selectedEntities = new List<Entity>(_databaseHandler.EntitiesOnSheetNumber(Globals.WorkSheet));
        var neighbouringUnselectedEntities = new List<Entity>();

        foreach (var entity in selectedEntities)
        {
            if (_databaseHandler.IsSelected(entity))
            {
                _selectedEntitiesAndPolygons.Add(new KeyValuePair<Entity, IList<PolygonShape>>(
                    entity, GetPolygons(entity)));
            }
            else
            {
                neighbouringUnselectedEntities.Add(entity);
            }
        }

        // Same scheme on the X axis. A vertical move keeps the selection's X range, so only
        // entities sharing that widened range are gathered.
        var xMin = double.PositiveInfinity;
        var xMax = double.NegativeInfinity;

        foreach (var keyValuePair in _selectedEntitiesAndPolygons)
        {
            foreach (var polygon in keyValuePair.Value)
            {
                if (polygon.GetBounds().XMax > xMax)
                {
                    xMax = polygon.GetBounds().XMax;
                }

                if (polygon.GetBounds().XMin < xMin)
                {
                    xMin = polygon.GetBounds().XMin;
                }
            }
        }

        // Half-border widening, e.g. polygons spanning x 300 to 420 with a border of 6 give a band
        // from 297 to 423.
        xMax += _borderSize / 2;
        xMin -= _borderSize / 2;

        foreach (var entity in neighbouringUnselectedEntities)
        {
            // An entity qualifies only when its X span overlaps the band strictly; touching either
            // end does not count.
            if (entity.Bounds.XMax > xMin && entity.Bounds.XMin < xMax)
            {
                _unselectedEntitiesAndPolygons.Add(new KeyValuePair<Entity, IList<PolygonShape>>(
                    entity, GetPolygons(entity)));
            }
        }

        // The sheet polygons again go in as a single null-keyed entry, only when there are any.
        var polygonList = NestingShapeBuilder.GetSheetPolygons();

        if (polygonList.Count > 0)
        {
            _unselectedEntitiesAndPolygons.Add(new KeyValuePair<Entity, IList<PolygonShape>>(
                null, polygonList));
        }
    }

    /// <summary>
    /// This function returns a list of polygons for the given entity that has been toolpathed
    /// with the current border size.
    /// </summary>
    /// <param name="entity"></param>
    /// <returns></returns>
    private IList<PolygonShape> GetPolygons(Entity entity)
    {
        // Every polygon collector goes through this method. All polygons, selected or not, are
        // therefore built with the same border size and Globals.ToolpathingTolerance, and the
        // final true argument is passed for every entity.
        return NestingShapeBuilder.BuildPolygonsWithHoles(
            entity,
            _borderSize,
            Globals.ToolpathingTolerance,
            true);
    }

    /// <summary>
    /// Since this relates to the ribbon bar button events, a change of this type to the
    /// data base while nesting raises an exception.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    void DatabaseHandlerDataChanged(object sender, DatabaseChangedEventArgs e)
    {
        // Only ChangeSheetColour records are rejected; every other change type returns with no
        // effect. The handler runs inside the database's event raise, so the
        // InvalidOperationException surfaces in whatever code made that change.
        if (e.ChangeRecord.Type == ChangeType.ChangeSheetColour)
            throw new System.InvalidOperationException($"This class is intentially specific to the ribbon bar events of the nesting algorithm, therefore this class should only be called when the data base is empty.{Environment.NewLine}[Bug#XC0013B]");
    }

    /// <summary>
    /// Synchronous form: with a null worker, every cancellation check below is skipped.
    /// </summary>
    internal void NestLeft()
    {
        NestLeftAsync(null);
    }

    internal void NestLeftAsync(BackgroundWorker bw)
    {
        // Overlaps smaller than this end the search. The right-edge test also lets shapes pass the
        // sheet width by less than this amount.
        double nestDistance = Globals.ToolpathingTolerance;

        // This list of toolpathed polygon shapes of the currently selected entities.
        var polygonGroup1 = new PolygonGroup(SelectedPolygons);
        // The unmoved group that every move is measured from.
        var polygonGroup = polygonGroup1;
        // This list of toolpathed polygon shapes of unselected entities.
        var polygonGroup2 = new PolygonGroup(UnselectedPolygons);

        // With no selected polygons there is nothing to move, so the method returns before any
        // intersection work.
        if (polygonGroup1.Shapes.Count == 0) return;

        // Until the final loop nothing has been moved, so an early return leaves the database
        // untouched.
        if (bw != null && bw.CancellationPending == true) return;

        // This will store the total amount we move each selected entity by.
        var totalX = 0d;

        // Finds the leftmost XMin of all selected polygons; the first move puts that point exactly
        // at x = 0.
        var originX = double.PositiveInfinity;

        foreach (var polygonShape in polygonGroup1.Shapes)
        {
            if (polygonShape.GetBounds().XMin < originX)
            {
                originX = polygonShape.GetBounds().XMin;
            }
        }

        // When the selection already sits at 0, nothing is translated and totalX stays 0.
        // Otherwise, e.g. originX 120 gives totalX -120.
        if (originX != 0)
        {
            totalX = -originX;

            // Each translation starts from the unmoved polygonGroup with the running total, so
            // offsets never stack onto an already moved group.
            polygonGroup1 = polygonGroup.TranslateBy(totalX, 0);
        }

        // The intersection shapes returned here are what GetOverlapDistance measures along
        // Vector2D.I. The worker is passed on as well.
        var intersections = PolygonIntersectionNetworkHandler.Intersect(polygonGroup2.Shapes,
            polygonGroup1.Shapes, Globals.ToolpathingTolerance, bw);
        if (bw != null && bw.CancellationPending) return;

        // If the selected polygons intersect with non selected polygons we will need to
        // move them back to the right and calculate them again.
        while (intersections.Count > 0)
        {
            if (bw != null && bw.CancellationPending) return;

            // Each pass takes the widest overlap among all intersection shapes, so a single step
            // clears the worst collision. For example, with totalX at -120, an overlap of 20 makes
            // it -100, moving the selection 20 units right of the edge.
            var nestPolygonOverlapDistance = 0d;

            foreach (var intersection in intersections)
            {
                var overlapDistance = GetOverlapDistance(intersection, Vector2D.I);
                if (overlapDistance > nestPolygonOverlapDistance)
                {
                    nestPolygonOverlapDistance = overlapDistance;
                }
            }

            // An overlap below the tolerance is accepted as contact, and the loop ends even though
            // intersections remain.
            if (nestPolygonOverlapDistance < nestDistance)
            {
                break;
            }

            // Store the total amount we have moved the piece by.
            totalX += nestPolygonOverlapDistance;

            // Translates the original group by the new total, then intersects again, until no
            // intersection is left or the overlap is small enough.
            polygonGroup1 = polygonGroup.TranslateBy(totalX, 0);

            intersections = PolygonIntersectionNetworkHandler.Intersect(polygonGroup2.Shapes,
                polygonGroup1.Shapes, Globals.ToolpathingTolerance);
        }

        // Check if the selected polygons are going off the worksheet to the right.
        foreach (var polygonShape in polygonGroup1.Shapes)
        {
            if (bw != null && bw.CancellationPending == true) return;

            // Moving back to the right can push the selection past the sheet width. In that case
            // the method returns and no entity moves. Because the limit is width plus tolerance, a
            // smaller overshoot is allowed.
            if (polygonShape.GetBounds().XMax >= Globals.WorkSheetWidth + nestDistance)
            {
                return;
            }
        }

        foreach (var keyValuePair in _selectedEntitiesAndPolygons)
        {
            // Only allow cancel between entities so that they dont get nudged if the
            // user presses cancel mid way though.
            if (bw != null && bw.CancellationPending == true) return;

            Entity key = keyValuePair.Key;
            // Every selected entity gets the same offset, so their layout relative to each other
            // is kept. The null-keyed sheet entry exists only in the unselected list, so Move
            // never receives a null key.
            _databaseHandler.Move(key, totalX, 0, 0);
        }
    }

    /// <summary>
    /// Synchronous form with no worker, so cancellation is never checked.
    /// </summary>
    internal void NestRight()
    {
        NestRightAsync(null);
    }

    /// <summary>
    /// Mirror of NestLeftAsync, working from the right edge of the sheet.
    /// </summary>
    internal void NestRightAsync(BackgroundWorker bw)
    {
        double nestDistance = Globals.ToolpathingTolerance;

        // This list of toolpathed polygon shapes of the currently selected entities.
        var polygonGroup1 = new PolygonGroup(SelectedPolygons);
        // The unmoved group that every move is measured from.
        var polygonGroup = polygonGroup1;
        // This list of toolpathed polygon shapes of unselected entities.
        var polygonGroup2 = new PolygonGroup(UnselectedPolygons);

        // Nothing selected means nothing to move.
        if (polygonGroup1.Shapes.Count == 0) return;

        if (bw != null && bw.CancellationPending == true) return;

        // This will store the total amount we move each selected entity by.
        var totalX = 0d;

        // The rightmost XMax is aligned with Globals.WorkSheetWidth. For example, XMax 80 on a
        // width of 2440 gives totalX 2360.
        var originX = double.NegativeInfinity;

        foreach (var polygonShape in polygonGroup1.Shapes)
        {
            if (polygonShape.GetBounds().XMax > originX)
            {
                originX = polygonShape.GetBounds().XMax;
            }
        }

        // When the selection already touches the right edge, the group stays unmoved and totalX
        // stays 0.
        if (originX != Globals.WorkSheetWidth)
        {
            totalX = Globals.WorkSheetWidth - originX;

            polygonGroup1 = polygonGroup.TranslateBy(totalX, 0);
        }

        // The first intersection test is made at the jumped position, against the unselected
        // polygons.
        var intersections = PolygonIntersectionNetworkHandler.Intersect(polygonGroup2.Shapes,
            polygonGroup1.Shapes, Globals.ToolpathingTolerance, bw);
        if (bw != null && bw.CancellationPending == true) return;

        // If the selected polygons intersect with non selected polygons we will need to
        // move them back to the left and calculate them again.
        while (intersections.Count > 0)
        {
            if (bw != null && bw.CancellationPending == true) return;

            var nestPolygonOverlapDistance = 0d;

            foreach (var intersection in intersections)
            {
                // Overlaps are still measured along Vector2D.I, because the movement is
                // horizontal.
                var overlapDistance = GetOverlapDistance(intersection, Vector2D.I);
                if (overlapDistance > nestPolygonOverlapDistance)
                {
                    nestPolygonOverlapDistance = overlapDistance;
                }
            }

            // An overlap below the tolerance counts as contact and stops the back-off.
            if (nestPolygonOverlapDistance < nestDistance)
            {
                break;
            }

            // Overlaps push the selection back to the left, so they are subtracted. For example,
            // 2360 with an overlap of 15 becomes 2345.
            totalX -= nestPolygonOverlapDistance;

            polygonGroup1 = polygonGroup.TranslateBy(totalX, 0);

            intersections = PolygonIntersectionNetworkHandler.Intersect(polygonGroup2.Shapes,
                polygonGroup1.Shapes, Globals.ToolpathingTolerance, bw);
        }

        // Check if the selected polygons are going off the worksheet to the left.
        foreach (var polygonShape in polygonGroup1.Shapes)
        {
            if (bw != null && bw.CancellationPending == true) return;

            // The left-edge test fails when any XMin lies at or below minus the tolerance; then
            // nothing moves.
            if (polygonShape.GetBounds().XMin <= -nestDistance)
            {
                return;
            }
        }

        // If we don't return here then we can move the entities over.
        foreach (var keyValuePair in _selectedEntitiesAndPolygons)
        {
            // Only allow cancel between entities so that they dont get nudged if the
            // user presses cancel mid way though.
            if (bw != null && bw.CancellationPending == true) return;

            Entity key = keyValuePair.Key;

            // Only X changes; the Y and Z offsets are zero.
            _databaseHandler.Move(key, totalX, 0, 0);
        }
    }

    /// <summary>
    /// Synchronous form with no worker.
    /// </summary>
    internal void NestTop()
    {
        NestTopAsync(null);
    }

    internal void NestTopAsync(BackgroundWorker bw)
    {
        // Vertical counterpart of NestRightAsync: the same tolerance stop and edge slack, applied
        // along Y.
        double nestDistance = Globals.ToolpathingTolerance;

        var polygonGroup1 = new PolygonGroup(SelectedPolygons);
        var polygonGroup = polygonGroup1;
        var polygonGroup2 = new PolygonGroup(UnselectedPolygons);

        // No selected polygons, no move.
        if (polygonGroup1.Shapes.Count == 0) return;

        if (bw != null && bw.CancellationPending == true) return;

        var totalY = 0d;

        // The topmost YMax is sent to Globals.WorkSheetHeight. For example, YMax 500 on a height
        // of 1220 gives totalY 720.
        var originY = double.NegativeInfinity;

        foreach (var polygonShape in polygonGroup1.Shapes)
        {
            if (polygonShape.GetBounds().YMax > originY)
            {
                originY = polygonShape.GetBounds().YMax;
            }
        }

        // A selection already at the top keeps totalY at 0 and is not translated.
        if (originY != Globals.WorkSheetHeight)
        {
            totalY = Globals.WorkSheetHeight - originY;

            polygonGroup1 = polygonGroup.TranslateBy(0, totalY);
        }

        // Collisions at the top position are tested against the unselected polygons, including any
        // sheet polygons.
        var intersections = PolygonIntersectionNetworkHandler.Intersect(polygonGroup2.Shapes,
            polygonGroup1.Shapes, Globals.ToolpathingTolerance, bw);
        if (bw != null && bw.CancellationPending == true) return;

        // If the selected polygons intersect with non selected polygons we will need to
        // move them down and calculate them again.
        while (intersections.Count > 0)
        {
            if (bw != null && bw.CancellationPending == true) return;

            var nestPolygonOverlapDistance = 0d;

            foreach (var intersection in intersections)
            {
                // The movement is vertical, so overlaps are measured along Vector2D.J.
                var overlapDistance = GetOverlapDistance(intersection, Vector2D.J);
                if (overlapDistance > nestPolygonOverlapDistance)
                {
                    nestPolygonOverlapDistance = overlapDistance;
                }
            }

            // A sub-tolerance overlap is treated as contact and ends the loop.
            if (nestPolygonOverlapDistance < nestDistance)
            {
                break;
            }

            // Overlaps move the group back down, so they are subtracted from totalY.
            totalY -= nestPolygonOverlapDistance;

            polygonGroup1 = polygonGroup.TranslateBy(0, totalY);

            intersections = PolygonIntersectionNetworkHandler.Intersect(polygonGroup2.Shapes,
                polygonGroup1.Shapes, Globals.ToolpathingTolerance, bw);
        }

        // Check if the selected polygons are going off the board, to the bottom.
        foreach (var polygonShape in polygonGroup1.Shapes)
        {
            if (bw != null && bw.CancellationPending == true) return;

            // Any YMin at or below minus the tolerance means the selection would leave the bottom;
            // then nothing moves.
            if (polygonShape.GetBounds().YMin <= -nestDistance)
            {
                return;
            }
        }

        foreach (var keyValuePair in _selectedEntitiesAndPolygons)
        {
            if (bw != null && bw.CancellationPending == true) return;

            Entity key = keyValuePair.Key;

            // Only the Y offset is applied to each selected entity.
            _databaseHandler.Move(key, 0, totalY, 0);
        }
    }

    /// <summary>
    /// Synchronous form with no worker.
    /// </summary>
    internal void NestBottom()
    {
        NestBottomAsync(null);
    }

    internal void NestBottomAsync(BackgroundWorker bw)
    {
        // Mirror of NestTopAsync, working from the bottom edge.
        double nestDistance = Globals.ToolpathingTolerance;

        var polygonGroup1 = new PolygonGroup(SelectedPolygons);
        var polygonGroup = polygonGroup1;
        var polygonGroup2 = new PolygonGroup(UnselectedPolygons);

        // No selected polygons, no move.
        if (polygonGroup1.Shapes.Count == 0) return;

        if (bw != null && bw.CancellationPending == true) return;

        var totalY = 0d;

        // The lowest YMin is sent to y = 0. For example, YMin 35 gives totalY -35.
        var originY = double.PositiveInfinity;

        foreach (var polygonShape in polygonGroup1.Shapes)
        {
            if (polygonShape.GetBounds().YMin < originY)
            {
                originY = polygonShape.GetBounds().YMin;
            }
        }

        // A selection already resting on y = 0 is left untranslated.
        if (originY != 0)
        {
            totalY = -originY;

            polygonGroup1 = polygonGroup.TranslateBy(0, totalY);
        }

        // The first collision test is made at the bottom position.
        var intersections = PolygonIntersectionNetworkHandler.Intersect(polygonGroup2.Shapes,
            polygonGroup1.Shapes, Globals.ToolpathingTolerance, bw);
        if (bw != null && bw.CancellationPending == true) return;

        // If the selected polygons intersect with non selected polygons we will need to
        // move them up and calculate them again.
        while (intersections.Count > 0)
        {
            if (bw != null && bw.CancellationPending == true) return;

            var nestPolygonOverlapDistance = 0d;

            foreach (var intersection in intersections)
            {
                // Overlaps are measured along Vector2D.J, matching the vertical movement.
                var overlapDistance = GetOverlapDistance(intersection, Vector2D.J);
                if (overlapDistance > nestPolygonOverlapDistance)
                {
                    nestPolygonOverlapDistance = overlapDistance;
                }
            }

            // Overlaps below the tolerance end the back-off.
            if (nestPolygonOverlapDistance < nestDistance)
            {
                break;
            }

            // Adding moves the group back up; e.g. -35 with an overlap of 12 becomes -23.
            totalY += nestPolygonOverlapDistance;

            polygonGroup1 = polygonGroup.TranslateBy(0, totalY);

            intersections = PolygonIntersectionNetworkHandler.Intersect(polygonGroup2.Shapes,
                polygonGroup1.Shapes, Globals.ToolpathingTolerance, bw);
        }

        // Check if the selected polygons are going off the board, to the top.
        foreach (var polygonShape in polygonGroup1.Shapes)
        {
            if (bw != null && bw.CancellationPending == true) return;

            // Any YMax at or past the height plus the tolerance aborts the move.
            if (polygonShape.GetBounds().YMax >= Globals.WorkSheetHeight + nestDistance)
            {
                return;
            }
        }

        foreach (var keyValuePair in _selectedEntitiesAndPolygons)
        {
            if (bw != null && bw.CancellationPending == true) return;

            Entity key = keyValuePair.Key;

            // Each selected entity is moved by the same vertical offset.
            _databaseHandler.Move(key, 0, totalY, 0);
        }
    }

    /// <summary>
    /// Serves the Nest methods by delegating to PolygonShape.MaxDeviationFromAxis. The
    /// route-segment overload further down serves the Nudge methods.
    /// </summary>
    private double GetOverlapDistance(PolygonShape shape, Vector2D direction)
    {
        return shape.MaxDeviationFromAxis(direction);
    }

    /// <summary>
    /// Toolpaths selected entities to work out the route border shapes. All unselected entities
    /// that overlap the vertical band of the selection are also toolpathed and added to the
    /// unselected route link outlines, together with the outlines of the sheet's own polygons.
    /// </summary>
    public void CollectYBandSegments()
    {
        // Route link version of CollectYBandShapes. Selected entities get their outlines now;
        // unselected ones wait for the band.
        var selectedEntities = new List<Entity>(_databaseHandler.EntitiesOnSheetNumber(Globals.WorkSheet));
        var neighbouringUnselectedEntities = new List<Entity>();

        foreach (var entity in selectedEntities)
        {
            if (_databaseHandler.IsSelected(entity))
            {
                _selectedEntitiesAndRouteLinkOutlines.Add(
                    new KeyValuePair<Entity, IList<IList<DSegment2D>>>(entity, GetRouteLinkOutlines(entity)));
            }
            else
            {
                neighbouringUnselectedEntities.Add(entity);
            }
        }

        // Union of the bounds of every selected outline. The band is then taken from its Y range.
        var bounds = Bounds.NoBounds;

        foreach (var keyValuePair in _selectedEntitiesAndRouteLinkOutlines)
        {
            foreach (var segmentRoute in keyValuePair.Value)
            {
                bounds += Bounds.GetBounds(segmentRoute);
            }
        }

        // Same half-border widening as the polygon version, e.g. outlines spanning 40 to 90 with a
        // border of 4 give a band from 38 to 92.
        var yMax = bounds.YMax + _borderSize / 2;
        var yMin = bounds.YMin - _borderSize / 2;

        foreach (var entity in neighbouringUnselectedEntities)
        {
            // Strict overlap test, so an entity that only touches the band is left out.
            if (entity.Bounds.YMax > yMin && entity.Bounds.YMin < yMax)
            {
                _unselectedEntitiesAndRouteLinkOutlines.Add(new KeyValuePair<Entity, IList<IList<DSegment2D>>>(
                    entity, GetRouteLinkOutlines(entity)));
            }
        }

        // Unlike the polygon collectors, the null-keyed sheet entry is always added, even when it
        // holds no outlines.
        var sheetOutlines = new KeyValuePair<Entity, IList<IList<DSegment2D>>>(null, new List<IList<DSegment2D>>());

        foreach (var polygonShape in NestingShapeBuilder.GetSheetPolygons())
        {
            // The cast needs the object returned by GetSegments to implement IList<DSegment2D>;
            // otherwise an InvalidCastException is thrown.
            sheetOutlines.Value.Add((IList<DSegment2D>)polygonShape.GetSegments());
        }

        _unselectedEntitiesAndRouteLinkOutlines.Add(sheetOutlines);
    }

    /// <summary>
    /// Toolpaths selected entities to work out the route border shapes. All unselected entities
    /// that overlap the horizontal band of the selection are also toolpathed and added to the
    /// unselected route link outlines, together with the outlines of the sheet's own polygons.
    /// </summary>
    public void CollectXBandSegments()
    {
        // X-axis counterpart of CollectYBandSegments, suited to vertical nudges, which keep the
        // selection's X range.
        var selectedEntities = new List<Entity>(_databaseHandler.EntitiesOnSheetNumber(Globals.WorkSheet));
        var neighbouringUnselectedEntities = new List<Entity>();

        foreach (var entity in selectedEntities)
        {
            if (_databaseHandler.IsSelected(entity))
            {
                _selectedEntitiesAndRouteLinkOutlines.Add(
                    new KeyValuePair<Entity, IList<IList<DSegment2D>>>(entity, GetRouteLinkOutlines(entity)));
            }
            else
            {
                neighbouringUnselectedEntities.Add(entity);
            }
        }

        // The band comes from the X range of the united bounds of the selected outlines.
        var bounds = Bounds.NoBounds;

        foreach (var keyValuePair in _selectedEntitiesAndRouteLinkOutlines)
        {
            foreach (var segmentRoute in keyValuePair.Value)
            {
                bounds += Bounds.GetBounds(segmentRoute);
            }
        }

        // Half the border on each side, as in the other band collectors.
        var xMax = bounds.XMax + _borderSize / 2;
        var xMin = bounds.XMin - _borderSize / 2;

        foreach (var entity in neighbouringUnselectedEntities)
        {
            // Only entities whose X span strictly overlaps the band are toolpathed.
            if (entity.Bounds.XMax > xMin && entity.Bounds.XMin < xMax)
            {
                _unselectedEntitiesAndRouteLinkOutlines.Add(new KeyValuePair<Entity, IList<IList<DSegment2D>>>(
                    entity, GetRouteLinkOutlines(entity)));
            }
        }

        // The sheet outlines are always appended as one null-keyed entry.
        var sheetOutlines = new KeyValuePair<Entity, IList<IList<DSegment2D>>>(null, new List<IList<DSegment2D>>());

        foreach (var polygonShape in NestingShapeBuilder.GetSheetPolygons())
        {
            // Same cast rule as in CollectYBandSegments.
            sheetOutlines.Value.Add((IList<DSegment2D>)polygonShape.GetSegments());
        }

        _unselectedEntitiesAndRouteLinkOutlines.Add(sheetOutlines);
    }

    // Route link outlines are the actual route tips of the toolpath and must be used
    // instead of the boudnaries because the rounfing of the corners needs to also be accounted
    // for.
    private IList<IList<DSegment2D>> GetRouteLinkOutlines(Entity entity)
    {
        // Closed shapes give at most one outline each, and complex shapes recurse into their
        // components. Any other entity yields an empty list and so takes no part in nudging.
        var routeLinkOutlines = new List<IList<DSegment2D>>();
        if (entity is ClosedShape closedShape)
        {
            // The strategy is fetched for the border size, so every outline is built with the same
            // offset settings.
            var toolpathingStrategy = NestingShapeBuilder.GetOrCreateStrategy(_borderSize);

            // A shape with zero width and height has no area to toolpath, so it is replaced by a
            // square of side Globals.ToolpathingTolerance whose lower left corner is the start of
            // the first segment. With a tolerance of 0.01, a point at (5, 5) becomes the square
            // from (5, 5) to (5.01, 5.01). This step reads Segments[0], so the shape needs at
            // least one segment.
            if (entity.Bounds.Width == 0 && entity.Bounds.Height == 0)
            {
                var reference = entity.Segments[0].P1.ToVector2D();

                closedShape = new ClosedShape(new List<DSegment2D>(new DSegment2D[]
                {
                    new DLine2D(reference, reference + new Vector2D(0, Globals.ToolpathingTolerance)),
                    new DLine2D(reference + new Vector2D(0, Globals.ToolpathingTolerance),
                        reference +
                        new Vector2D(Globals.ToolpathingTolerance, Globals.ToolpathingTolerance)),
                    new DLine2D(reference +
                                new Vector2D(Globals.ToolpathingTolerance, Globals.ToolpathingTolerance),
                        reference + new Vector2D(Globals.ToolpathingTolerance, 0)),
                    new DLine2D(reference + new Vector2D(Globals.ToolpathingTolerance, 0), reference)
                }));
            }

            // The bridges output is discarded; only the routes of the returned path are used.
            var segmentPath = ArtToolPath.SegmentPathHandler.CreateTransformedPath2(toolpathingStrategy,
                Globals.ToolpathingTolerance, closedShape, out IList<IList<Bridge>> _);

            Path lSettingRouteLinkOutline = null;

            if (segmentPath != null && segmentPath.Routes != null)
            {
                // Take the route that encloses the others, since the route links
                // need to be the larger one.
                foreach (var routeLinkOutline in segmentPath.Routes)
                {
                    // The candidate is replaced whenever IsWithin2D holds for the new route and
                    // the candidate's first point, so a later route around the current one takes
                    // over. new Path builds a separate list, though its segments are the same
                    // objects.
                    if (lSettingRouteLinkOutline == null || Methods.IsWithin2D(routeLinkOutline, lSettingRouteLinkOutline[0].P1))
                    {
                        lSettingRouteLinkOutline = new Path(routeLinkOutline);
                    }
                }
                routeLinkOutlines.Add(lSettingRouteLinkOutline);
            }
        }
        else
        {
            if (entity is IComplexShape complexShape)
            {
                foreach (var component in complexShape.ComponentShapes)
                {
                    // Each component's outlines are added in component order, so a complex entity
                    // can own several outlines.
                    routeLinkOutlines.AddRange(GetRouteLinkOutlines(component));
                }
            }
        }

        return routeLinkOutlines;
    }

    /// <summary>
    /// Flattens every selected entry into one list, in collection order; each Nudge method calls it
    /// once.
    /// </summary>
    private List<IList<DSegment2D>> GetSelectedRouteLinkOutlines()
    {
        var routeLinkOutlines3 = new List<IList<DSegment2D>>();

        foreach (var keyValuePair in _selectedEntitiesAndRouteLinkOutlines)
        {
            routeLinkOutlines3.AddRange(keyValuePair.Value);
        }

        return routeLinkOutlines3;
    }

    /// <summary>
    /// Same flattening for the unselected entries, including the null-keyed sheet outlines.
    /// </summary>
    private List<IList<DSegment2D>> GetUnselectedRouteLinkOutlines()
    {
        var routeLinkOutlines3 = new List<IList<DSegment2D>>();

        foreach (var keyValuePair in _unselectedEntitiesAndRouteLinkOutlines)
        {
            routeLinkOutlines3.AddRange(keyValuePair.Value);
        }

        return routeLinkOutlines3;
    }

    /// <summary>
    /// Synchronous single step of Globals.NudgeDistance with no cancellation checks.
    /// </summary>
    internal void NudgeLeft()
    {
        NudgeLeftAsync(null, false);
    }

    internal void NudgeLeftAsync(BackgroundWorker bw, bool doLoop)
    {
        // Added as a gap on every back-off step, and used as slack on the right-edge test.
        double nestDistance = Globals.ToolpathingTolerance;

        IList<IList<DSegment2D>> routeLinkOutlines = GetSelectedRouteLinkOutlines();
        IList<IList<DSegment2D>> movedRouteLinkOutlines = routeLinkOutlines;
        IList<IList<DSegment2D>> comparisonRouteLinkOutlines = GetUnselectedRouteLinkOutlines();

        // No selected outlines means nothing to move.
        if (routeLinkOutlines.Count == 0) return;

        if (bw != null && bw.CancellationPending == true) return;

        // Union of the selected outline bounds. ccmin then tracks where its left edge would be
        // after the steps taken so far.
        Bounds largestRouteLinkOutlineBounds = Bounds.NoBounds;

        foreach (var outline in routeLinkOutlines)
        {
            largestRouteLinkOutlineBounds += Bounds.GetBounds(outline);
        }

        double ccmin = largestRouteLinkOutlineBounds.XMin;

        // This will store the total amount we move each selected entity by.
        double totalx = 0d;
        double moveamount;

        // Stores the furthest distance we've had to move in order to get off intersections.
        double largestOverLap;
        double dx;
        IList<IList<DSegment2D>> selected;
        List<IList<DSegment2D>> intersections;

        // With doLoop, the step starts at 1 and doubles after each collision-free step; otherwise
        // a single step of the nudge distance is taken. The cast truncates, e.g. a NudgeDistance
        // of 2.7 gives steps of 2.
        int bucketsize = doLoop ? 1 : (int)Globals.NudgeDistance;

        do
        {
            // A step that would reach or cross x = 0 is cut so the left edge lands exactly there.
            // For example, ccmin 50 with doLoop takes steps of 1, 2, 4, 8 and 16 (leaving ccmin at
            // 19), then a clipped 19, ending at totalx -50.
            if (ccmin <= bucketsize)
            {
                moveamount = -ccmin;
                ccmin = 0d;
            }
            else
            {
                moveamount = -bucketsize;
                ccmin -= bucketsize;
            }

            totalx += moveamount;

            // The original outlines are shifted by the whole total every time, never by the last
            // step alone.
            movedRouteLinkOutlines = GetTransformedCopyOfArray(routeLinkOutlines, new Vector2D(totalx, 0d));

            // Every moved outline is intersected with every comparison outline, the sheet entry
            // included. Empty pieces are dropped, so only real overlap regions are kept.
            intersections = new List<IList<DSegment2D>>();

            foreach (var roS in movedRouteLinkOutlines)
            {
                foreach (var roC in comparisonRouteLinkOutlines)
                {
                    selected = DataTools.PathBoolean.DoBoolean(DataTools.PathBoolean.ClipType.Intersection, roS, roC, new List<IList<DSegment2D>>(), new List<IList<DSegment2D>>());
                    if (selected != null && selected.Count > 0)
                    {
                        foreach (var intersection in selected)
                        {
                            if (intersection.Count > 0) intersections.Add(intersection);
                        }
                    }
                }
            }

            // Looping continues only while the left edge is still above 0 and the step was free of
            // collisions. A collision or reaching the edge ends the advance, and without doLoop
            // the first pass always ends it.
            if (doLoop)
            {
                bucketsize *= 2;
                if (ccmin > 0 && (intersections == null || intersections.Count == 0)) continue;
            }

            break;
        } while (true);

        if (bw != null && bw.CancellationPending == true) return;

        // Push the outlines back off the intersections until none remain.
        while (intersections.Count > 0)
        {
            if (bw != null && bw.CancellationPending == true) return;

            // Each pass moves right by the widest overlap plus the tolerance, so even a zero
            // measurement advances by the tolerance. For example, totalx -50 with an overlap of 6
            // and a tolerance of 0.01 becomes -43.99.
            largestOverLap = 0d;
            foreach (var routeLinkOutline in intersections)
            {
                dx = GetOverlapDistance(routeLinkOutline, Vector2D.I, Globals.ToolpathingTolerance);
                if (dx > largestOverLap) largestOverLap = dx;
            }

            totalx += largestOverLap + nestDistance;

            // Fresh intersections are collected at the backed-off position for the next pass,
            // until none remain.
            movedRouteLinkOutlines = GetTransformedCopyOfArray(routeLinkOutlines, new Vector2D(totalx, 0d));
            intersections = new List<IList<DSegment2D>>();

            foreach (var roS in movedRouteLinkOutlines)
            {
                foreach (var roC in comparisonRouteLinkOutlines)
                {
                    selected = DataTools.PathBoolean.DoBoolean(DataTools.PathBoolean.ClipType.Intersection, roS, roC, new List<IList<DSegment2D>>(), new List<IList<DSegment2D>>());
                    if (selected != null && selected.Count > 0)
                    {
                        foreach (var intersection in selected)
                        {
                            if (intersection.Count > 0) intersections.Add(intersection);
                        }
                    }
                }
            }
        }

        // Backing off can carry the outlines past the right edge; if any outline does, the method
        // returns and no entity moves.
        foreach (var targetOutline in movedRouteLinkOutlines)
        {
            if (bw != null && bw.CancellationPending == true) return;

            // Check if the outlines go off the board, to the right.
            if (Bounds.GetBounds(targetOutline).XMax >= Globals.WorkSheetWidth + nestDistance)
            {
                return;
            }
        }

        foreach (var keyValuePair in _selectedEntitiesAndRouteLinkOutlines)
        {
            if (bw != null && bw.CancellationPending == true) return;

            Entity key = keyValuePair.Key;
            // All selected entities share the final offset. The sheet entry lives only in the
            // unselected list, so no null key reaches Move.
            _databaseHandler.Move(key, totalx, 0, 0);
        }
    }

    /// <summary>
    /// Synchronous single step toward the right edge with no cancellation checks.
    /// </summary>
    internal void NudgeRight()
    {
        NudgeRightAsync(null, false);
    }

    internal void NudgeRightAsync(BackgroundWorker bw, bool doLoop)
    {
        // Same tolerance role as in NudgeLeftAsync, mirrored.
        double nestDistance = Globals.ToolpathingTolerance;

        IList<IList<DSegment2D>> routeLinkOutlines = GetSelectedRouteLinkOutlines();
        IList<IList<DSegment2D>> movedRouteLinkOutlines = routeLinkOutlines;
        IList<IList<DSegment2D>> comparisonRouteLinkOutlines = GetUnselectedRouteLinkOutlines();

        // No selected outlines, no move.
        if (routeLinkOutlines.Count == 0) return;

        if (bw != null && bw.CancellationPending == true) return;

        Bounds largestRouteLinkOutlineBounds = Bounds.NoBounds;

        foreach (var outline in routeLinkOutlines)
        {
            largestRouteLinkOutlineBounds += Bounds.GetBounds(outline);
        }

        // Mirror of NudgeLeftAsync: ccmax tracks the right edge of the united selected bounds
        // against Globals.WorkSheetWidth.
        double ccmax = largestRouteLinkOutlineBounds.XMax;

        // This will store the total amount we move each selected entity by.
        double totalx = 0d;
        double moveamount;

        // Stores the furthest distance we've had to move in order to get off intersections.
        double largestOverLap;
        double dx;
        IList<IList<DSegment2D>> selected;
        List<IList<DSegment2D>> intersections;

        // Same doubling or single-step rule as NudgeLeftAsync.
        int bucketsize = doLoop ? 1 : (int)Globals.NudgeDistance;

        do
        {
            // A step that would reach or cross the width is clipped so the right edge lands on it.
            // For example, ccmax 95 with a width of 100 and a step of 10 moves by 5, and ccmax
            // becomes 100.
            if (ccmax + bucketsize >= Globals.WorkSheetWidth)
            {
                moveamount = Globals.WorkSheetWidth - ccmax;
                ccmax = Globals.WorkSheetWidth;
            }
            else
            {
                moveamount = bucketsize;
                ccmax += bucketsize;
            }
            totalx += moveamount;

            // The collected outlines are shifted by the full running total.
            movedRouteLinkOutlines = GetTransformedCopyOfArray(routeLinkOutlines, new Vector2D(totalx, 0d));

            intersections = new List<IList<DSegment2D>>();

            // Same pairwise intersection of moved and comparison outlines, with empty pieces
            // discarded.
            foreach (var roS in movedRouteLinkOutlines)
            {
                foreach (var roC in comparisonRouteLinkOutlines)
                {
                    selected = DataTools.PathBoolean.DoBoolean(DataTools.PathBoolean.ClipType.Intersection, roS, roC, new List<IList<DSegment2D>>(), new List<IList<DSegment2D>>());
                    if (selected != null && selected.Count > 0)
                    {
                        foreach (var intersection in selected)
                        {
                            if (intersection.Count > 0) intersections.Add(intersection);
                        }
                    }
                }
            }

            // With doLoop, advancing continues while the edge is short of the width and no
            // intersection appeared.
            if (doLoop)
            {
                bucketsize *= 2;
                if (ccmax < Globals.WorkSheetWidth && (intersections == null || intersections.Count == 0)) continue;
            }

            break;
        } while (true);

        if (bw != null && bw.CancellationPending == true) return;

        // Pull the outlines back off the intersections until none remain.
        while (intersections.Count > 0)
        {
            if (bw != null && bw.CancellationPending == true) return;

            // Each pass pulls back by the widest overlap plus the tolerance.
            largestOverLap = 0d;
            foreach (var routeLinkOutline in intersections)
            {
                dx = GetOverlapDistance(routeLinkOutline, Vector2D.I, Globals.ToolpathingTolerance);
                if (dx > largestOverLap) largestOverLap = dx;
            }

            // Subtracting moves the outlines back to the left; e.g. 5 with an overlap of 3 and a
            // tolerance of 0.01 gives 1.99.
            totalx -= largestOverLap + nestDistance;

            movedRouteLinkOutlines = GetTransformedCopyOfArray(routeLinkOutlines, new Vector2D(totalx, 0d));
            intersections = new List<IList<DSegment2D>>();

            foreach (var roS in movedRouteLinkOutlines)
            {
                foreach (var roC in comparisonRouteLinkOutlines)
                {
                    selected = DataTools.PathBoolean.DoBoolean(DataTools.PathBoolean.ClipType.Intersection, roS, roC, new List<IList<DSegment2D>>(), new List<IList<DSegment2D>>());
                    if (selected != null && selected.Count > 0)
                    {
                        foreach (var intersection in selected)
                        {
                            if (intersection.Count > 0) intersections.Add(intersection);
                        }
                    }
                }
            }
        }

        // A back-off can pass the left edge, which stops the nudge with nothing moved.
        foreach (var targetOutline in movedRouteLinkOutlines)
        {
            if (bw != null && bw.CancellationPending == true) return;

            // Check if the outlines go off the board, to the left.
            if (Bounds.GetBounds(targetOutline).XMin <= -nestDistance)
            {
                return;
            }
        }

        foreach (var keyValuePair in _selectedEntitiesAndRouteLinkOutlines)
        {
            if (bw != null && bw.CancellationPending == true) return;

            Entity key = keyValuePair.Key;
            // The final X offset is applied to every selected entity.
            _databaseHandler.Move(key, totalx, 0, 0);
        }
    }

    /// <summary>
    /// Synchronous single step upward with no cancellation checks.
    /// </summary>
    internal void NudgeUp()
    {
        NudgeUpAsync(null, false);
    }

    internal void NudgeUpAsync(BackgroundWorker bw, bool doLoop)
    {
        // Tolerance gap and edge slack, as in the horizontal nudges.
        double nestDistance = Globals.ToolpathingTolerance;

        IList<IList<DSegment2D>> routeLinkOutlines = GetSelectedRouteLinkOutlines();
        IList<IList<DSegment2D>> movedRouteLinkOutlines = routeLinkOutlines;
        IList<IList<DSegment2D>> comparisonRouteLinkOutlines = GetUnselectedRouteLinkOutlines();

        // No selected outlines, no move.
        if (routeLinkOutlines.Count == 0) return;

        if (bw != null && bw.CancellationPending == true) return;

        Bounds largestRouteLinkOutlineBounds = Bounds.NoBounds;

        foreach (var outline in routeLinkOutlines)
        {
            largestRouteLinkOutlineBounds += Bounds.GetBounds(outline);
        }

        // Vertical mirror of NudgeRightAsync. Here totalx holds the Y offset and is applied as (0,
        // totalx).
        double ccmax = largestRouteLinkOutlineBounds.YMax;

        // This will store the total amount we move each selected entity by.
        double totalx = 0d;
        double moveamount;

        double largestOverLap;
        double dy;
        IList<IList<DSegment2D>> selected;
        List<IList<DSegment2D>> intersections;

        // Same stepping rule: doubling from 1 with doLoop, otherwise one truncated NudgeDistance.
        int bucketsize = doLoop ? 1 : (int)Globals.NudgeDistance;

        do
        {
            // A step reaching the height is clipped so the top edge lands on
            // Globals.WorkSheetHeight.
            if (ccmax + bucketsize >= Globals.WorkSheetHeight)
            {
                moveamount = Globals.WorkSheetHeight - ccmax;
                ccmax = Globals.WorkSheetHeight;
            }
            else
            {
                moveamount = bucketsize;
                ccmax += bucketsize;
            }
            totalx += moveamount;

            // Only the Y component of the offset is set.
            movedRouteLinkOutlines = GetTransformedCopyOfArray(routeLinkOutlines, new Vector2D(0, totalx));

            intersections = new List<IList<DSegment2D>>();

            foreach (var roS in movedRouteLinkOutlines)
            {
                foreach (var roC in comparisonRouteLinkOutlines)
                {
                    selected = DataTools.PathBoolean.DoBoolean(DataTools.PathBoolean.ClipType.Intersection, roS, roC, new List<IList<DSegment2D>>(), new List<IList<DSegment2D>>());
                    if (selected != null && selected.Count > 0)
                    {
                        foreach (var intersection in selected)
                        {
                            if (intersection.Count > 0) intersections.Add(intersection);
                        }
                    }
                }
            }

            // Looping continues while below the height and free of intersections.
            if (doLoop)
            {
                bucketsize *= 2;
                if (ccmax < Globals.WorkSheetHeight && (intersections == null || intersections.Count == 0)) continue;
            }

            break;
        } while (true);

        if (bw != null && bw.CancellationPending == true) return;

        // Pull the outlines back down off the intersections until none remain.
        while (intersections.Count > 0)
        {
            if (bw != null && bw.CancellationPending == true) return;

            largestOverLap = 0d;
            foreach (var routeLinkOutline in intersections)
            {
                // The movement is vertical, so overlaps are measured along Vector2D.J.
                dy = GetOverlapDistance(routeLinkOutline, Vector2D.J, Globals.ToolpathingTolerance);
                if (dy > largestOverLap) largestOverLap = dy;
            }

            // Subtracting pulls the outlines back down by the overlap plus the tolerance.
            totalx -= largestOverLap + nestDistance;

            movedRouteLinkOutlines = GetTransformedCopyOfArray(routeLinkOutlines, new Vector2D(0, totalx));
            intersections = new List<IList<DSegment2D>>();

            foreach (var roS in movedRouteLinkOutlines)
            {
                foreach (var roC in comparisonRouteLinkOutlines)
                {
                    selected = DataTools.PathBoolean.DoBoolean(DataTools.PathBoolean.ClipType.Intersection, roS, roC, new List<IList<DSegment2D>>(), new List<IList<DSegment2D>>());
                    if (selected != null && selected.Count > 0)
                    {
                        foreach (var intersection in selected)
                        {
                            if (intersection.Count > 0) intersections.Add(intersection);
                        }
                    }
                }
            }
        }

        // Outlines pushed below y = 0 by more than the tolerance cancel the move.
        foreach (var targetOutline in movedRouteLinkOutlines)
        {
            if (bw != null && bw.CancellationPending == true) return;

            // Check if the outlines go off the board, to the bottom.
            if (Bounds.GetBounds(targetOutline).YMin <= -nestDistance)
            {
                return;
            }
        }

        foreach (var keyValuePair in _selectedEntitiesAndRouteLinkOutlines)
        {
            if (bw != null && bw.CancellationPending == true) return;

            Entity key = keyValuePair.Key;
            // totalx is passed as the Y offset.
            _databaseHandler.Move(key, 0, totalx, 0);
        }
    }

    /// <summary>
    /// Synchronous single step downward with no cancellation checks.
    /// </summary>
    internal void NudgeDown()
    {
        NudgeDownAsync(null, false);
    }

    internal void NudgeDownAsync(BackgroundWorker bw, bool doLoop)
    {
        // Same tolerance role as in the other nudges.
        double nestDistance = Globals.ToolpathingTolerance;

        IList<IList<DSegment2D>> routeLinkOutlines = GetSelectedRouteLinkOutlines();
        IList<IList<DSegment2D>> movedRouteLinkOutlines = routeLinkOutlines;
        IList<IList<DSegment2D>> comparisonRouteLinkOutlines = GetUnselectedRouteLinkOutlines();

        // No selected outlines, no move.
        if (routeLinkOutlines.Count == 0) return;

        if (bw != null && bw.CancellationPending == true) return;

        Bounds largestRouteLinkOutlineBounds = Bounds.NoBounds;

        foreach (var outline in routeLinkOutlines)
        {
            largestRouteLinkOutlineBounds += Bounds.GetBounds(outline);
        }

        // ccmin tracks the bottom edge of the united selected bounds, heading toward y = 0.
        double ccmin = largestRouteLinkOutlineBounds.YMin;

        // This will store the total amount we move each selected entity by.
        double totalx = 0d;
        double moveamount;

        double largestOverLap;
        double dy;
        IList<IList<DSegment2D>> selected;
        List<IList<DSegment2D>> intersections;

        int bucketsize = doLoop ? 1 : (int)Globals.NudgeDistance;

        do
        {
            // Clipped at y = 0 as NudgeLeftAsync clips at x = 0; e.g. YMin 7 with a step of 10
            // moves by -7.
            if (ccmin <= bucketsize)
            {
                moveamount = -ccmin;
                ccmin = 0d;
            }
            else
            {
                moveamount = -bucketsize;
                ccmin -= bucketsize;
            }

            totalx += moveamount;

            // Y-only offset, always taken from the original outlines.
            movedRouteLinkOutlines = GetTransformedCopyOfArray(routeLinkOutlines, new Vector2D(0, totalx));

            intersections = new List<IList<DSegment2D>>();

            foreach (var roS in movedRouteLinkOutlines)
            {
                foreach (var roC in comparisonRouteLinkOutlines)
                {
                    selected = DataTools.PathBoolean.DoBoolean(DataTools.PathBoolean.ClipType.Intersection, roS, roC, new List<IList<DSegment2D>>(), new List<IList<DSegment2D>>());
                    if (selected != null && selected.Count > 0)
                    {
                        foreach (var intersection in selected)
                        {
                            if (intersection.Count > 0) intersections.Add(intersection);
                        }
                    }
                }
            }

            // With doLoop, descending continues while above 0 and free of intersections.
            if (doLoop)
            {
                bucketsize *= 2;
                if (ccmin > 0 && (intersections == null || intersections.Count == 0)) continue;
            }

            break;
        } while (true);

        if (bw != null && bw.CancellationPending == true) return;

        // Push the outlines back up off the intersections until none remain.
        while (intersections.Count > 0)
        {
            if (bw != null && bw.CancellationPending == true) return;

            largestOverLap = 0d;
            foreach (var routeLinkOutline in intersections)
            {
                // Vertical overlaps are measured along Vector2D.J.
                dy = GetOverlapDistance(routeLinkOutline, Vector2D.J, Globals.ToolpathingTolerance);
                if (dy > largestOverLap) largestOverLap = dy;
            }

            // Adding moves the outlines back up by the overlap plus the tolerance.
            totalx += largestOverLap + nestDistance;

            movedRouteLinkOutlines = GetTransformedCopyOfArray(routeLinkOutlines, new Vector2D(0, totalx));
            intersections = new List<IList<DSegment2D>>();

            foreach (var roS in movedRouteLinkOutlines)
            {
                foreach (var roC in comparisonRouteLinkOutlines)
                {
                    selected = DataTools.PathBoolean.DoBoolean(DataTools.PathBoolean.ClipType.Intersection, roS, roC, new List<IList<DSegment2D>>(), new List<IList<DSegment2D>>());
                    if (selected != null && selected.Count > 0)
                    {
                        foreach (var intersection in selected)
                        {
                            if (intersection.Count > 0) intersections.Add(intersection);
                        }
                    }
                }
            }
        }

        // A back-off past the top edge plus the tolerance cancels the move.
        foreach (var targetOutline in movedRouteLinkOutlines)
        {
            if (bw != null && bw.CancellationPending == true) return;

            // Check if the outlines go off the board, to the top.
            if (Bounds.GetBounds(targetOutline).YMax >= Globals.WorkSheetHeight + nestDistance)
            {
                return;
            }
        }

        foreach (var keyValuePair in _selectedEntitiesAndRouteLinkOutlines)
        {
            if (bw != null && bw.CancellationPending == true) return;

            Entity key = keyValuePair.Key;
            // totalx is applied to Y only.
            _databaseHandler.Move(key, 0, totalx, 0);
        }
    }

    /// <summary>
    /// Each outline passes through DSegment2D.Duplicate before its segments are moved by offset
    /// with a zero Z. Callers always pass the collected outlines and the full running total, never
    /// an earlier result.
    /// </summary>
    private IList<IList<DSegment2D>> GetTransformedCopyOfArray(IList<IList<DSegment2D>> routeLinkOutlines, Vector2D offset)
    {
        IList<DSegment2D> routeLinkOutline;
        var newRouteLinkOutlines = new List<IList<DSegment2D>>();
        foreach (var segmentRoute in routeLinkOutlines)
        {
            routeLinkOutline = DSegment2D.Duplicate(segmentRoute);
            // 0f is passed as the Z offset, so the outlines stay in their plane.
            foreach (DSegment2D line in routeLinkOutline) line.Move(offset.X, offset.Y, 0f);
            newRouteLinkOutlines.Add(routeLinkOutline);
        }

        return newRouteLinkOutlines;
    }

    /// <summary>
    /// Measures an overlap piece for the Nudge back-off loops. It queries pairs of its segments
    /// along the axis perpendicular to direction and keeps the largest distance found along
    /// direction.
    /// </summary>
    private double GetOverlapDistance(IList<DSegment2D> route, Vector2D direction, double tolerance)
    {
        DArc2D arc;

        // Every segment becomes a DArc2D, so one set of arc calls serves both kinds. A straight
        // segment is rebuilt from its end points with a bulge of 0.
        var lines = new List<DArc2D>();

        // Combine arcs and lines into arcs.
        foreach (DSegment2D segment in route)
        {
            arc = segment as DArc2D;

            if (arc != null)
            {
                lines.Add(arc);
            }
            else
            {
                lines.Add(new DArc2D(segment.P1, segment.P2, 0));
            }
        }

        // The search axis is perpendicular to direction, e.g. Vector2D.I gives a vertical axis;
        // distances are then taken with a dot product along direction.
        var axis = direction.Rotate90().Normalized();

        var overlap = 0d;

        // Each unordered pair is visited once, because index2 starts after index1, and each
        // segment of the pair is queried from the other's start point. A route of n segments gives
        // n(n-1)/2 pairs, e.g. 10 segments give 45.
        for (var index1 = 0; index1 < lines.Count; index1++)
        {
            var line1 = lines[index1];
            var line1P1 = line1.P1.ToVector2D();

            for (var index2 = index1 + 1; index2 < lines.Count; index2++)
            {

                var line2 = lines[index2];
                var line2P1 = line2.P1.ToVector2D();

                // tolerance / 1E8 is passed on as the query tolerance, e.g. 0.01 becomes 1E-10.
                var linePoints = line2.FindCrossCoordinatesFromAPointOnAnArbitraryAxis
                    (line1P1, axis, tolerance / 1E8);

                foreach (var linePoint in linePoints)
                {
                    // Only the absolute component along direction counts, so it does not matter
                    // which side the point lies on.
                    var overlapDist = Math.Abs(direction.Dot(linePoint - line1P1));
                    if (overlapDist > overlap)
                    {
                        overlap = overlapDist;
                    }
                }

                var linePoints2 = line1.FindCrossCoordinatesFromAPointOnAnArbitraryAxis
                    (line2P1, axis, tolerance / 1E8);

                foreach (var linePoint in linePoints2)
                {
                    var overlapDist = Math.Abs(direction.Dot(linePoint - line2P1));
                    if (overlapDist > overlap)
                    {
                        overlap = overlapDist;
                    }
                }

                // Do arc intersection test.
                if (line1.Bulge != 0 || line2.Bulge != 0)
                {
                    // Extra points are added only when at least one segment is curved. The segment
                    // with the larger absolute bulge sets which radius scales the other's
                    // CentreDividedByRadius.
                    if (Math.Abs(line1.Bulge) > Math.Abs(line2.Bulge))
                    {
                        var d1 = line1.Radius;
                        var d2 = line2.Radius;
                        // c1 and c2 combine the two centres using the radius ratio d1 / d2. When
                        // the radii are equal, 1 - d1 / d2 is zero, c2 comes out not finite, and
                        // its IsFinite check skips it.
                        var c1 = (line1.Centre.ToVector2D() + d1 * line2.CentreDividedByRadius) / (1 + d1 / d2);

                        if (c1.IsFinite)
                        {
                            var linePoints3 = line1.FindCrossCoordinatesFromAPointOnAnArbitraryAxis
                                (c1, axis, tolerance / 1E8);
                            // A point counts only when both segments return cross coordinates for
                            // the same constructed point; every pairing of the two sets is then
                            // measured along direction.
                            if (linePoints3.Count > 0)
                            {
                                var linePoints4 = line2.FindCrossCoordinatesFromAPointOnAnArbitraryAxis
                                    (c1, axis, tolerance / 1E8);
                                if (linePoints4.Count > 0)
                                {
                                    foreach (var linePoint3 in linePoints3)
                                    {
                                        foreach (var linePoint4 in linePoints4)
                                        {
                                            var overlapDist = Math.Abs(direction.Dot(linePoint3 - linePoint4));
                                            if (overlapDist > overlap)
                                            {
                                                overlap = overlapDist;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Second constructed point, using the difference form; it is skipped
                        // whenever it is not finite.
                        var c2 = (line1.Centre.ToVector2D() - d1 * line2.CentreDividedByRadius) / (1 - d1 / d2);
                        if (c2.IsFinite)
                        {
                            var linePoints3 = line1.FindCrossCoordinatesFromAPointOnAnArbitraryAxis
                                (c2, axis, tolerance / 1E8);
                            if (linePoints3.Count > 0)
                            {
                                var linePoints4 = line2.FindCrossCoordinatesFromAPointOnAnArbitraryAxis
                                    (c2, axis, tolerance / 1E8);
                                if (linePoints4.Count > 0)
                                {
                                    foreach (var linePoint3 in linePoints3)
                                    {
                                        foreach (var linePoint4 in linePoints4)
                                        {
                                            var overlapDist = Math.Abs(direction.Dot(linePoint3 - linePoint4));
                                            if (overlapDist > overlap)
                                            {
                                                overlap = overlapDist;
                                            }
                                        }
                                    }
                                }
                            }
                        }


                    }
                    else
                    {
                        var d1 = line1.Radius;
                        var d2 = line2.Radius;
                        // Same construction with the radius roles swapped, used when line2 has the
                        // larger or an equal absolute bulge.
                        var c1 = (line2.Centre.ToVector2D() + d2 * line1.CentreDividedByRadius) / (1 + d2 / d1);

                        if (c1.IsFinite)
                        {
                            var linePoints3 = line1.FindCrossCoordinatesFromAPointOnAnArbitraryAxis
                                (c1, axis, tolerance / 1E8);
                            if (linePoints3.Count > 0)
                            {
                                var linePoints4 = line2.FindCrossCoordinatesFromAPointOnAnArbitraryAxis
                                    (c1, axis, tolerance / 1E8);
                                if (linePoints4.Count > 0)
                                {
                                    foreach (var linePoint3 in linePoints3)
                                    {
                                        foreach (var linePoint4 in linePoints4)
                                        {
                                            var overlapDist = Math.Abs(direction.Dot(linePoint3 - linePoint4));
                                            if (overlapDist > overlap)
                                            {
                                                overlap = overlapDist;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Difference form with swapped roles; equal radii again make it not
                        // finite, so it is skipped.
                        var c2 = (line2.Centre.ToVector2D() - d2 * line1.CentreDividedByRadius) / (1 - d2 / d1);
                        if (c2.IsFinite)
                        {
                            var linePoints3 = line1.FindCrossCoordinatesFromAPointOnAnArbitraryAxis
                                (c2, axis, tolerance / 1E8);
                            if (linePoints3.Count > 0)
                            {
                                var linePoints4 = line2.FindCrossCoordinatesFromAPointOnAnArbitraryAxis
                                    (c2, axis, tolerance / 1E8);
                                if (linePoints4.Count > 0)
                                {
                                    foreach (var linePoint3 in linePoints3)
                                    {
                                        foreach (var linePoint4 in linePoints4)
                                        {
                                            var overlapDist = Math.Abs(direction.Dot(linePoint3 - linePoint4));
                                            if (overlapDist > overlap)
                                            {
                                                overlap = overlapDist;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        // The largest distance found, or 0 when no query returned a point; the back-off loops
        // still turn a 0 into a tolerance-sized step.
        return overlap;
    }

    #region IDisposable Members

    /// <summary>
    /// Explicit implementation, so it is reached only through IDisposable, e.g. a using statement.
    /// Removing the handler stops DataChanged from calling this instance and from keeping it
    /// reachable through the event.
    /// </summary>
    void IDisposable.Dispose()
    {
        _databaseHandler.DataChanged -= DatabaseHandlerDataChanged;
    }

    #endregion
}
