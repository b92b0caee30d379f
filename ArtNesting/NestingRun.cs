/*
 * Converts design entities (closed shapes, complex shapes and groups) into polygon groups and
 * places them inside the work-sheet material outline with a local-search nesting engine, then
 * packages the placements as a NestingResult. Each constructor fills the shared unfittedGroups
 * list and originalMap dictionary, either from scratch with move flags taken from the design
 * selection or by extending a previous result's collections. It then builds the sheet outline with
 * GetBackShape and calls RunNesting. RunNesting either runs the engine on the calling thread or
 * hooks DoWorkInThread to the BackgroundWorker and starts it. Inside NestingEngine, fixed groups
 * are registered as obstacles, and each moveable group is tried from grid-pattern start points and
 * nudged step by step until the step length drops below 1; the best zero-violation placement is
 * then committed. The static TotalShapeCount and CompletedShapeCount carry progress totals across
 * runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ArtNesting;
using ArtNesting.Properties;
using ArtDataSet;
using SettingsData;
using CydeDor;
using CaldaRen;
using DataTools;

/// <summary>
/// All work happens inside the constructors, so creating an instance collects the shapes and starts
/// nesting straight away.
/// </summary>
internal sealed class NestingRun
{
    /// <summary>
    /// Static, so a resumed run called with destroyMaterial false can compute progress against the
    /// total set by an earlier run.
    /// </summary>
    public static int TotalShapeCount;
    /// <summary>
    /// RunNesting sets it to TotalShapeCount minus the groups still waiting, and
    /// GetNumberUnplacedShapes starts its count from it.
    /// </summary>
    public static int CompletedShapeCount;
    /// <summary>
    /// Filled concurrently by the parallel AddNesting delegates; every write to it happens while
    /// originalMap is locked.
    /// </summary>
    private IList<PolygonGroup> unfittedGroups;
    private NestingEngine nestingState;
    private ArtTSDataBase designDB;
    private BackgroundWorker thread;
    private SafeDictionary<string, Layer> layersMap;
    /// <summary>
    /// Keyed by each PolygonGroup's Original. The value lists entities that are not nested
    /// themselves but follow the group, such as hidden-layer or empty members of a Group. Result
    /// building gives each of them a copy of the group's part transform.
    /// </summary>
    private IDictionary<PolygonGroup, IList<Entity>> originalMap;

    /// <summary>
    /// Resuming constructor: takes the unfitted groups and shape map from previousResult, appends
    /// the new shapes to those same collections with preMoveMaterial false, and then runs nesting
    /// again.
    /// </summary>
    public NestingRun(SettingsObject settings, NestingResult previousResult,
        IList<ClosedShape> closedShapes,
        IList<Group> groups, IList<IComplexShape> complexShapes,
        SafeDictionary<string, Layer> layersMap,
        ArtTSDataBase designDB,
        BackgroundWorker backgroundThread, bool moveMaterial, IProgressReporter progressReporter, bool destroyMaterial)
    {
        this.designDB = designDB;
        this.layersMap = layersMap;
        thread = backgroundThread;
        // Has to run before the parallel loops, because they add to the list and dictionary that
        // it assigns.
        UpdateMap(previousResult);
        // For example, 3 closed shapes, 1 complex shape and 2 groups give 6. Because
        // processedItems starts at 1, the first finished item reports 1 of 6.
        int totalItems = closedShapes.Count + complexShapes.Count + groups.Count;
        int processedItems = 1;

        // The delegate captures processedItems and totalItems. Calls with a ClosedShape argument
        // go to the static closed-shape overload of AddNesting.
        Parallel.EachParallel(closedShapes, delegate(ClosedShape closedShape)
        {
            AddNesting(settings, layersMap, unfittedGroups, originalMap, closedShape, false);
            if (progressReporter != null)
                progressReporter.SetProgressText(string.Format(Resources.MaterialUtilizationProgresBarText, processedItems++, totalItems));
        });
        // Complex shapes use the instance overload, which flattens nested components and drops
        // polygons lying inside sibling polygons.
        Parallel.EachParallel(complexShapes, delegate(IComplexShape complexShape)
        {
            AddNesting(settings, layersMap, unfittedGroups, originalMap, complexShape, false);
            progressReporter.SetProgressText(string.Format(Resources.MaterialUtilizationProgresBarText, processedItems++, totalItems));
        });

        // Groups come last. The group overload keeps hidden or unusable members in the
        // carried-entity list instead of nesting them.
        Parallel.EachParallel(groups, delegate(Group group)
        {
            AddNesting(settings, layersMap, unfittedGroups, originalMap, group, false);
            if (progressReporter != null)
                progressReporter.SetProgressText(string.Format(Resources.MaterialUtilizationProgresBarText, processedItems++, totalItems));
        });
        // The outline is built after collection and is read from the current worksheet material
        // each time.
        PolygonShape backShape = GetBackShape(settings);
        RunNesting(settings, backgroundThread, moveMaterial, progressReporter, destroyMaterial, backShape);
    }

    /// <summary>
    /// Replaced by RunNesting on the synchronous path. NestingEngine.Run then stores the
    /// NestingResult in its Result, unless the run was cancelled or returned early.
    /// </summary>
    public DoWorkEventArgs doWorkArgs = new DoWorkEventArgs(null);

    /// <summary>
    /// Fresh constructor: starts with empty collections and marks each shape moveable or fixed
    /// according to the current design selection.
    /// </summary>
    public NestingRun(SettingsObject settings, IList<ClosedShape> closedShapes,
        IList<Group> groups, IList<IComplexShape> complexShapes,
        SafeDictionary<string, Layer> layersMap,
        ArtTSDataBase designDB,
        BackgroundWorker backgroundThread, bool moveMaterial, IProgressReporter progressReporter, bool destroyMaterial)
    {
        this.designDB = designDB;
        this.layersMap = layersMap;
        thread = backgroundThread;
        // Fills unfittedGroups and originalMap. These must exist before RunNesting hands them to
        // the engine.
        CollectShapes(settings, closedShapes, groups, complexShapes, designDB, progressReporter);
        PolygonShape backShape = GetBackShape(settings);
        RunNesting(settings, backgroundThread, moveMaterial, progressReporter, destroyMaterial, backShape);
    }

    /// <summary>
    /// Assigns references only, so shapes appended afterwards land in previousResult's own
    /// collections.
    /// </summary>
    private void UpdateMap(NestingResult previousResult)
    {
        this.unfittedGroups = previousResult.UnfittedShapes;
        this.originalMap = previousResult.ShapeMap;
    }

    private void CollectShapes(SettingsObject settings, IList<ClosedShape> closedShapes,
        IList<Group> groups, IList<IComplexShape> complexShapes,
        ArtTSDataBase designDB, IProgressReporter progressReporter)
    {
        // New containers, so a collection pass never mixes with data from an earlier result.
        unfittedGroups = new List<PolygonGroup>();
        originalMap = new Dictionary<PolygonGroup, IList<Entity>>();
        int totalItems = closedShapes.Count + complexShapes.Count + groups.Count;
        int processedItems = 1;

        Parallel.EachParallel(closedShapes, delegate(ClosedShape closedShape)
        {
            // The IsSelectedForMove result becomes PolygonShape.IsMoveable. Unselected shapes are
            // still nested, but only as fixed obstacles.
            AddNesting(settings, layersMap, unfittedGroups, originalMap, closedShape, IsSelectedForMove(closedShape));
            progressReporter.SetProgressText(string.Format(Resources.MaterialUtilizationProgresBarText, processedItems++, totalItems));
        });
        Parallel.EachParallel(complexShapes, delegate(IComplexShape complexShape)
        {
            // The cast to Entity picks the single-entity overload of IsSelectedForMove rather than
            // the Group overload.
            AddNesting(settings, layersMap, unfittedGroups, originalMap, complexShape, IsSelectedForMove((Entity)complexShape));
            progressReporter.SetProgressText(string.Format(Resources.MaterialUtilizationProgresBarText, processedItems++, totalItems));
        });

        Parallel.EachParallel(groups, delegate(Group group)
        {
            AddNesting(settings, layersMap, unfittedGroups, originalMap, group, IsSelectedForMove(group));
            progressReporter.SetProgressText(string.Format(Resources.MaterialUtilizationProgresBarText, processedItems++, totalItems));
        });
    }

    /// <summary>
    /// With moveMaterial the engine runs synchronously on this thread and the result lands in
    /// doWorkArgs. Without it, the worker is started asynchronously and the result reaches the
    /// worker's completed event through DoWorkInThread. With moveMaterial and nothing to fit, no
    /// engine is created and doWorkArgs keeps a null Result.
    /// </summary>
    private void RunNesting(SettingsObject settings, BackgroundWorker backgroundWorker, bool moveMaterial, IProgressReporter progressReporter, bool destroyMaterial, PolygonShape backShape)
    {
        if (moveMaterial)
        {
            if (unfittedGroups.Count > 0)
            {
                nestingState = new NestingEngine(settings,
                                                 this.unfittedGroups, originalMap,
                                                 moveMaterial);
                nestingState.SetSegments(backShape.GetSegments());

                // destroyMaterial restarts counting from this run's group count. Otherwise the
                // completed count is the old total minus what remains: a total of 10 with 4 groups
                // left gives 6.
                if (destroyMaterial)
                {
                    TotalShapeCount = unfittedGroups.Count;
                    CompletedShapeCount = 0;
                }
                else
                    CompletedShapeCount = TotalShapeCount - unfittedGroups.Count;

                // NestingEngine.Run casts e.Argument to BackgroundWorkerSession, so the session
                // must be the event argument on both paths.
                doWorkArgs = new DoWorkEventArgs(new BackgroundWorkerSession(backgroundWorker, progressReporter.Canceled));
                nestingState.Run(backgroundWorker, doWorkArgs);
                return;
            }
        }
        else
        {
            nestingState = new NestingEngine(settings,
                    this.unfittedGroups, originalMap,
                    moveMaterial);
            nestingState.SetSegments(backShape.GetSegments());

            if (destroyMaterial)
            {
                TotalShapeCount = unfittedGroups.Count;
                CompletedShapeCount = 0;
            }
            else
                CompletedShapeCount = TotalShapeCount - unfittedGroups.Count;

            // DoWorkInThread runs on the worker thread. The result the engine writes into e.Result
            // is delivered by BackgroundWorker to its completed handlers.
            backgroundWorker.DoWork += new DoWorkEventHandler(DoWorkInThread);
            backgroundWorker.RunWorkerAsync(new BackgroundWorkerSession(backgroundWorker, progressReporter.Canceled));
        }
    }

    /// <summary>
    /// One entity counts as selected for move only if all three hold: the database accepts a Move
    /// of that entity alone, the entity is selected, and IsNestable accepts it.
    /// </summary>
    private bool IsSelectedForMove(Entity e)
    {
        if (designDB.IsSelectionValidForOperation(EntityOperationType.Move, false, string.Empty, new List<Entity>(new Entity[] { e })) && designDB.IsSelected(e))
        {
            return IsNestable(e);
        }
        return false;
    }

    /// <summary>
    /// Open contours are rejected. A closed shape passes when its width or height is nonzero, so a
    /// 0×0 point shape fails. Anything else is treated as a complex shape and passes if any of its
    /// components is itself selected for move.
    /// </summary>
    private bool IsNestable(Entity e)
    {
        if (e is OpenContour)
            return false;

        if (e as ClosedShape != null)
        {
            return ((e.Bounds.Width != 0) || (e.Bounds.Height != 0));
        }

        // Entities reaching this line are expected to implement IComplexShape; any other type
        // makes the direct cast throw InvalidCastException.
        IComplexShape cs = (IComplexShape)e;
        foreach (Entity o in cs.ComponentShapes)
        {
            if (IsSelectedForMove(o))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Group version: the whole member list must be accepted for a Move, the group itself must be
    /// selected, and at least one member must be nestable.
    /// </summary>
    private bool IsSelectedForMove(Group group)
    {
        if (!designDB.IsSelectionValidForOperation(EntityOperationType.Move, false, string.Empty, new List<Entity>(group.Entities)))
            return false;

        if ((designDB.IsSelected(group)))
        {
            // Returns at the first nestable member; members that are not nestable are just
            // skipped.
            foreach (Entity e in group)
            {
                if (!IsNestable(e))
                    continue;

                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only layers present in the dictionary are checked, and a known layer whose type is not
    /// Cutting counts as hidden. A null dictionary or an unknown layer name counts as visible.
    /// </summary>
    private static bool IsLayerHidden(SafeDictionary<string, Layer> layerDic, Entity entity)
    {
        if ((layerDic != null) && (layerDic.ContainsKey(entity.Layer)))
        {
            return ((layerDic[entity.Layer].LayerType != LayerType.Cutting));
        }
        return false;
    }

    /// <summary>
    /// Complex-shape version: flattens all closed components into polygons, drops any polygon that
    /// lies inside another, and registers the rest as one PolygonGroup whose carried-entity list is
    /// empty.
    /// </summary>
    private void AddNesting(SettingsObject settings, SafeDictionary<string, Layer> layersMap, IList<PolygonGroup> unfittedGroups, IDictionary<PolygonGroup, IList<Entity>> originalMap, IComplexShape complexShape, bool preMoveMaterial)
    {
        if (settings == null || complexShape == null)
            return;

        if (IsLayerHidden(layersMap, (Entity)complexShape))
            return;
        List<PolygonShape> sid = GetListOfComponentShapes(settings, complexShape, preMoveMaterial);
        if (sid != null)
        {
            if (sid.Count > 0)
            {
                bool removed;
                // The scan restarts after each removal because removing from sid during the nested
                // foreach would break the enumerators; it repeats until a full pass removes
                // nothing. For example, with A containing B and B containing C, one pass removes B
                // and a later pass removes C, leaving A.
                do
                {
                    removed = false;
                    foreach (PolygonShape shape in sid)
                    {
                        foreach (PolygonShape sh in sid)
                        {
                            if (shape != sh && shape.Contains(sh))
                            {
                                sid.Remove(sh);
                                removed = true;
                                break;
                            }
                        }
                        if (removed)
                            break;
                    }
                } while (removed);

                PolygonGroup pg = new PolygonGroup(sid);
                // The lock serializes updates from the parallel delegates and keeps the list and
                // the dictionary in step, so each added group has a map entry.
                lock (originalMap)
                {
                    unfittedGroups.Add(pg);
                    // Dictionary.Add throws ArgumentException if pg.Original is already a key.
                    originalMap.Add(pg.Original, new List<Entity>());
                }
            }
        }
    }

    /// <summary>
    /// Passes the complex shape's own EntityID down as originalID, so every component polygon
    /// reports back to the parent entity.
    /// </summary>
    private static List<PolygonShape> GetListOfComponentShapes(SettingsObject settings, IComplexShape complexShape, bool preMoveMaterial)
    {
        return GetListOfComponentShapes(settings, ((Entity)complexShape).EntityID, complexShape.ComponentShapes, preMoveMaterial);
    }

    /// <summary>
    /// Walks the component tree depth first. Nested complex shapes are recursed into, closed shapes
    /// become polygons, and entities that are neither are skipped.
    /// </summary>
    private static List<PolygonShape> GetListOfComponentShapes(SettingsObject settings, int originalID, IList<Entity> componentShapes, bool preMoveMaterial)
    {
        List<PolygonShape> retVal = new List<PolygonShape>();
        foreach (Entity e in componentShapes)
        {
            IComplexShape complexShape;
            ClosedShape closedShape;
            if ((complexShape = e as IComplexShape) != null)
            {
                retVal.AddRange(GetListOfComponentShapes(settings, originalID, complexShape.ComponentShapes, preMoveMaterial));
                continue;
            }

            if ((closedShape = e as ClosedShape) != null)
            {
                // isComponent true lets zero-size components past GetShape's point-shape filter.
                PolygonShape pi = GetShape(settings, closedShape, preMoveMaterial, originalID, true);
                if (pi != null)
                {
                    retVal.Add(pi);
                }
            }
        }
        return retVal;
    }

    /// <summary>
    /// Closed-shape version: the single polygon becomes a one-shape group, keyed back to the
    /// shape's own EntityID.
    /// </summary>
    private static void AddNesting(SettingsObject settings, SafeDictionary<string, Layer> layersMap, IList<PolygonGroup> unfittedGroups, IDictionary<PolygonGroup, IList<Entity>> originalMap, ClosedShape closedShape, bool preMoveMaterial)
    {
        if (settings == null || closedShape == null)
            return;

        if (IsLayerHidden(layersMap, closedShape))
            return;

        // isComponent false means a standalone 0×0 shape without closed tool paths yields null and
        // is not nested.
        PolygonShape pi = GetShape(settings, closedShape, preMoveMaterial, closedShape.EntityID, false);

        if (pi != null)
        {
            PolygonGroup pg = new PolygonGroup(pi);
            lock (originalMap)
            {
                unfittedGroups.Add(pg);
                originalMap.Add(pg.Original, new List<Entity>());
            }
        }
    }

    /// <summary>
    /// Returns null only for a standalone 0×0 shape with no closed tool paths. Otherwise the
    /// builder creates the polygon using the strategy's gap and rotation increment, and a non-null
    /// result is stamped with the move flag and the ID used to map placements back.
    /// </summary>
    private static PolygonShape GetShape(SettingsObject settings, ClosedShape closedShape, bool preMoveMaterial, int originalID, bool isComponent)
    {
        bool isPointShape = (closedShape.Bounds.Width == 0) && (closedShape.Bounds.Height == 0);
        if (isPointShape && (!isComponent && closedShape.ClosedToolPathCount() == 0))
            return null;

        PolygonShape retVal = NestingShapeBuilder.CreatePolygonForShape(closedShape, settings.Strategy.Gap, settings.Strategy.DefaultRotationIncrement);
        if (retVal != null)
        {
            retVal.IsMoveable = preMoveMaterial;
            retVal.original.OriginalID = originalID;
        }

        return retVal;
    }

    #region Get back restrictions

    /// <summary>
    /// Turns the worksheet material's vertex list into a closed ring of line segments. The ring is
    /// then offset by half the gap minus the edge margin to form the area that parts may occupy.
    /// </summary>
    private PolygonShape GetBackShape(SettingsObject settings)
    {
        Material material = Globals.GetWorkSheetMaterial();

        IList<double[]> shape = material.GetSheetShape();

        List<DSegment2D> segments = new List<DSegment2D>();
        // Starting from the last vertex closes the ring: vertices P0..P3 give P3→P0, P0→P1, P1→P2
        // and P2→P3, so there is one segment per vertex. An empty vertex list makes this index -1
        // and throws.
        double[] lastValue = shape[shape.Count - 1];
        foreach (double[] x in shape)
        {
            segments.Add(new DLine2D(lastValue[0], lastValue[1], x[0], x[1]));
            lastValue = x;
        }

        // For example, a gap of 4 and an edge margin of 5 give an offset value of 4 / 2 - 5 = -3.
        return NestingShapeBuilder.CreateSegmentPolygon(segments, settings.Strategy.Gap / 2 - settings.Strategy.EdgeMargin);
    }

    #endregion Get back restrictions

    /// <summary>
    /// Group version: sorts members into carried entities (arr), complex shapes with component
    /// polygons, and closed-shape polygons. Three pruning passes then remove polygons contained in
    /// others, and the survivors are registered as one PolygonGroup that carries arr.
    /// </summary>
    private static void AddNesting(SettingsObject settings, SafeDictionary<string, Layer> layersMap, IList<PolygonGroup> unfittedGroups, IDictionary<PolygonGroup, IList<Entity>> originalMap, Group group, bool preMoveMaterial)
    {
        if (settings == null || group == null)
            return;

        List<KeyValuePair<PolygonShape, ClosedShape>> horizontalBordersPShapes = new List<KeyValuePair<PolygonShape, ClosedShape>>();
        List<KeyValuePair<IList<PolygonShape>, Entity>> boundariesPShapes = new List<KeyValuePair<IList<PolygonShape>, Entity>>();
        List<Entity> arr = new List<Entity>();

        foreach (Entity entity in group.Entities)
        {
            // Hidden-layer members are not nested, but they stay in arr so they receive the
            // group's transform.
            if (IsLayerHidden(layersMap, entity))
            {
                arr.Add(entity);
                continue;
            }

            IComplexShape complexShape = entity as IComplexShape;
            if (complexShape != null)
            {
                IList<PolygonShape> componentPs = GetListOfComponentShapes(settings, complexShape, preMoveMaterial);
                if (componentPs == null || componentPs.Count == 0)
                {
                    //means no work to be done on this one..
                    arr.Add(entity);
                    continue;
                }

                boundariesPShapes.Add(new KeyValuePair<IList<PolygonShape>, Entity>(componentPs, entity));
                continue;
            }

            ClosedShape closedShape = entity as ClosedShape;

            if (closedShape != null)
            {
                // Uses isComponent true, so even a point-sized closed member yields a polygon
                // whenever the builder produces one.
                PolygonShape horizontalBorder = GetShape(settings, closedShape, preMoveMaterial, entity.EntityID, true);
                if (horizontalBorder != null)
                {
                    horizontalBordersPShapes.Add(new KeyValuePair<PolygonShape, ClosedShape>(horizontalBorder, closedShape));
                    continue;
                }
                arr.Add(entity);
                continue;
            }

            arr.Add(entity);
        }

        //if a horizontal border overlab a boundary border, delete it
        List<PolygonShape> psA = new List<PolygonShape>();
        // Remembers the last closed-shape polygon that swallowed a component. The next component
        // visited is tested against it first, and it is reset on the first miss and after each
        // complex shape.
        PolygonShape ps = null;
        // First pass walks both lists backwards, so RemoveAt on the current index never shifts
        // entries still to be visited. Components inside any closed-shape polygon are removed, and
        // a complex shape left with none moves to arr.
        for (int j = boundariesPShapes.Count - 1; j >= 0; j--)
        {
            var pss = boundariesPShapes[j];
            for (int k = pss.Key.Count - 1; k >= 0; k--)
            {
                var p = pss.Key[k];
                if (ps != null)
                {
                    if (ps.Contains(p))
                    {
                        pss.Key.RemoveAt(k);
                        continue;
                    }
                    ps = null;
                }

                foreach (var horizontalBordersPShape in horizontalBordersPShapes)
                {
                    if (horizontalBordersPShape.Key.Contains(p))
                    {
                        pss.Key.RemoveAt(k);
                        ps = horizontalBordersPShape.Key;
                        break;
                    }
                }
            }

            // A complex shape whose components were all covered is dropped from nesting but still
            // follows the group as a carried entity.
            if (pss.Key.Count == 0)
            {
                boundariesPShapes.RemoveAt(j);
                arr.Add(pss.Value);
            }

            ps = null;
        }

        //if a boundary border overlaps contains another boundaryborder, remove it
        while (boundariesPShapes.Count > 0)
        {
            // Second pass: each complex shape is taken off the front, and its components inside a
            // polygon of a complex shape still in the list are dropped. For example, if X comes
            // before Y and X's component lies inside Y's, X's component is dropped; when Y is
            // processed X is gone, so Y's component stays.
            var pss = boundariesPShapes[0];
            boundariesPShapes.RemoveAt(0);
            for (int k = pss.Key.Count - 1; k >= 0; k--)
            {
                var p = pss.Key[k];
                if (ps != null)
                {
                    if (ps.Contains(p))
                    {
                        pss.Key.RemoveAt(k);
                        continue;
                    }
                    ps = null;
                }

                bool removed = false;
                foreach (var boundriesPShape in boundariesPShapes)
                {
                    foreach (PolygonShape shape in boundriesPShape.Key)
                    {
                        if (shape.Contains(p))
                        {
                            pss.Key.RemoveAt(k);
                            ps = shape;
                            removed = true;
                            break;
                        }
                    }
                    if (removed)
                        break;
                }
            }

            // A complex shape left with no components goes to arr; otherwise its remaining
            // polygons join the nested set psA.
            if (pss.Key.Count == 0)
            {
                arr.Add(pss.Value);
            }
            else
            {
                psA.AddRange(pss.Key);
            }
            ps = null;
        }

        //if a horizontal border overlaps another horizontal border, remove it
        while (horizontalBordersPShapes.Count > 0)
        {
            // Third pass compares each closed-shape polygon only with the closed-shape polygons
            // after it. For example, with A before B and B containing A, A goes to arr and B to
            // psA.
            var pss = horizontalBordersPShapes[0];
            horizontalBordersPShapes.RemoveAt(0);
            bool contained = false;
            foreach (var boundriesPShape in horizontalBordersPShapes)
            {
                if (boundriesPShape.Key.Contains(pss.Key))
                {
                    contained = true;
                    break;
                }
            }
            if (!contained)
            {
                foreach (var boundriesPShape in boundariesPShapes)
                {
                    foreach (PolygonShape shape in boundriesPShape.Key)
                    {
                        if (shape.Contains(pss.Key))
                        {
                            contained = true;
                            break;
                        }
                    }
                    if (contained)
                        break;
                }
            }

            if (contained)
                arr.Add(pss.Value);
            else
                psA.Add(pss.Key);
        }

        // If nothing survived the pruning, no group is registered, and none of this group's
        // entities appear in the placement.
        if (psA.Count > 0)
        {
            PolygonGroup pg = new PolygonGroup(psA);
            lock (originalMap)
            {
                unfittedGroups.Add(pg);
                // arr becomes the carried-entity list. GetPlacedParts and GetUnfittedParts copy
                // the group's first part to each of these entities.
                originalMap.Add(pg.Original, arr);
            }
        }
    }

    /// <summary>
    /// Worker-thread entry point. The engine writes the result into e, and e.Cancel is set when
    /// cancellation is pending so that BackgroundWorker reports the run as cancelled.
    /// </summary>
    private void DoWorkInThread(object sender, DoWorkEventArgs e)
    {
        BackgroundWorkerSession arguments = (BackgroundWorkerSession)e.Argument;
        nestingState.Run(arguments.GetWorker(), e);
        if (nestingState.IsCancellationRequested())
        {
            e.Cancel = true;
        }
    }

    /// <summary>
    /// Places pending groups one at a time. For the group at the head, MoveToNextPosition proposes
    /// start points, NestingIteration improves the placement by descent, and
    /// TerminatePossibilitySearch records the best overlap-free result. Retreat then moves on to
    /// the next start or commits the group, and PlaceNextGroup starts the next group.
    /// </summary>
    private sealed class NestingEngine
    {
        private BackgroundWorker backgroundWorker;
        public SettingsObject settings;
        private IDictionary<PolygonGroup, IList<Entity>> originalMap;
        private bool preMoveMaterial;
        private bool nestingIsComplete;
        private List<DSegment2D> backRestrictions; // the path of the back, to limit the area that nestable
        private Bounds backBounds;
        /// <summary>
        /// Initialize creates one inner list and TerminatePossibilitySearch writes only to the last
        /// one. GetFinalCoordinates uses each list's index as MapKey.
        /// </summary>
        public List<List<PolygonGroup>> groupSequences;
        /// <summary>
        /// Committed groups followed by the head pending group at its current trial position, which
        /// is always the last element.
        /// </summary>
        private List<PolygonGroup> placedGroups;
        private List<PolygonGroup> pendingGroups;
        private List<PolygonGroup> unfittedGroups;
        /// <summary>
        /// Lowest zero-violation constraint recorded so far; a new placement replaces it only when
        /// it compares lower.
        /// </summary>
        private ConstraintValue? bestConstraint;
        /// <summary>
        /// Cached score of placedGroups. Null makes NestingIteration evaluate afresh, and Retreat
        /// clears it whenever a new start begins.
        /// </summary>
        private ConstraintValue? currentConstraint;
        /// <summary>
        /// Step length of the local search. It is reset to the initial accuracy at each start and
        /// halved after every iteration without improvement; the start ends once it falls below 1.
        /// </summary>
        private double maxMovingDistance;
        private bool placementFound;
        private GridPattern pattern;
        /// <summary>
        /// Yields grid corner points, each with a flag; true means the group is placed rotated by
        /// 180 degrees at that point.
        /// </summary>
        private IEnumerator<KeyValuePair<DPoint2D, bool>> patternXYEnumerator;
        /// <summary>
        /// After a point is tried, the next start retries the same point with the group turned 360
        /// degrees before the enumerator advances.
        /// </summary>
        private bool rotationPending;
        private DPoint2D previousPatternPoint;
        /// <summary>
        /// Set once the per-point enumerator runs dry and EnumerateGroup takes over. From then on,
        /// a recorded placement stops any further starts.
        /// </summary>
        private bool usesGroupEnumerator;
        private Random random = new Random();
        private WriteOnceValue<double> initialAccuracy = new WriteOnceValue<double>();

        /// <summary>
        /// Order matters: SetEnvironment must set settings before Initialize reads them, and
        /// Initialize must create pendingGroups before AddMovingGroups fills it.
        /// </summary>
        public NestingEngine(SettingsObject settings,
            IList<PolygonGroup> moveablePolygonGroups, IDictionary<PolygonGroup, IList<Entity>> originalMap,
            bool preMoveMaterial)
        {
            this.originalMap = originalMap;
            this.preMoveMaterial = preMoveMaterial;
            SetEnvironment(settings);
            Initialize();
            AddMovingGroups(moveablePolygonGroups);
        }

        /// <summary>
        /// Integer percentage of the shapes counted by GetNumberUnplacedShapes against
        /// TotalShapeCount; for example, 6 of 12 gives 50, and any remainder is truncated.
        /// </summary>
        private int GetProgress()
        {
            return GetNumberUnplacedShapes() * 100 / NestingRun.TotalShapeCount;
        }

        internal bool IsCancellationRequested()
        {
            if (backgroundWorker == null)
                return (false);
            return (backgroundWorker.CancellationPending);
        }

        /// <summary>
        /// Runs the whole nesting on the calling thread. If the session already reports a running
        /// job, it requests cancellation and returns without a result.
        /// </summary>
        public void Run(BackgroundWorker anBackgroundWorker, DoWorkEventArgs e)
        {
            BackgroundWorkerSession arguments = (BackgroundWorkerSession)e.Argument;
            backgroundWorker = anBackgroundWorker;

            if (arguments.IsRunning())
            {
                anBackgroundWorker.CancelAsync();
                return;
            }

            // Fixed groups are sorted to the front, so this loop commits them directly and
            // registers their shapes in the pattern as obstacles. If no moveable group follows,
            // Run returns without setting e.Result.
            if (pendingGroups.Count != 0)
            {
                if (!pendingGroups[0].IsMoveable)
                {
                    while (pendingGroups.Count > 0 && !pendingGroups[0].IsMoveable)
                    {
                        placedGroups.Add(pendingGroups[0]);

                        foreach (PolygonShape ps in pendingGroups[0].Shapes)
                        {
                            pattern.AddShape(ps);
                        }

                        pendingGroups.RemoveAt(0);
                    }

                    if (pendingGroups.Count == 0)
                        return;
                }

                // PlaceNextGroup gives the first moveable group its start. Each NestingIteration
                // then does one descent step until Finish sets nestingIsComplete.
                PlaceNextGroup();

                while (!nestingIsComplete && !IsCancellationRequested())
                {
                    if (anBackgroundWorker != null && anBackgroundWorker.CancellationPending)
                    {
                        return;
                    }
                    NestingIteration();
                }
            }

            // The result is built only when the run was not cancelled.
            if (e != null && !IsCancellationRequested())
            {
                NestingResult result = new NestingResult(GetFinalCoordinates(groupSequences, unfittedGroups, settings.Width, settings.Height), preMoveMaterial, settings.Strategy, placedGroups.Count);
                e.Result = result;
                // When groups are left over, the result carries them and the map so that the
                // resuming constructor can continue. The map entries for the groups already in
                // groupSequences are removed first.
                if (unfittedGroups.Count > 0)
                {
                    result.ShapeMap = originalMap;
                    result.UnfittedShapes = unfittedGroups;

                    foreach (List<PolygonGroup> sublist in groupSequences)
                    {
                        foreach (PolygonGroup polygonGroup in sublist)
                        {
                            originalMap.Remove(polygonGroup);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Merges placed parts, tagged with their sequence index as MapKey, and parked unfitted
        /// parts into one collection keyed by OriginalID. The same ID appearing twice across these
        /// makes Dictionary.Add throw.
        /// </summary>
        private ICollection<NestedPart> GetFinalCoordinates(List<List<PolygonGroup>> partialMapShapes, List<PolygonGroup> unfittedShapes, double width, double height)
        {
            Dictionary<int, NestedPart> map = new Dictionary<int, NestedPart>();

            for (int i = 0; i < partialMapShapes.Count; i++)
            {
                Dictionary<int, NestedPart> sublist = GetPlacedParts(i, partialMapShapes[i]);

                foreach (KeyValuePair<int, NestedPart> kvp in sublist)
                {
                    kvp.Value.MapKey = i;
                    map.Add(kvp.Key, kvp.Value);
                }
            }

            Dictionary<int, NestedPart> unfittedMap = GetUnfittedParts(unfittedShapes, width, height);

            foreach (KeyValuePair<int, NestedPart> kvp in unfittedMap)
            {
                map.Add(kvp.Key, kvp.Value);
            }

            return map.Values;
        }

        /// <summary>
        /// For each unfitted group, the first shape with a new ID creates a parked part. The
        /// group's carried entities then receive copies of that part, renamed to their own
        /// EntityIDs.
        /// </summary>
        private Dictionary<int, NestedPart> GetUnfittedParts(List<PolygonGroup> results, double width, double height)
        {
            Dictionary<int, NestedPart> retVal = new Dictionary<int, NestedPart>();
            Dictionary<PolygonGroup, IList<NestedPart>> groupParts = new Dictionary<PolygonGroup, IList<NestedPart>>();
            for (int i = 0; i < results.Count; i++)
            {
                PolygonGroup polygonGroup = results[i];
                foreach (PolygonShape polygonShape in polygonGroup.Shapes)
                {
                    foreach (KeyValuePair<int, NestedPart> kvp in GetUnfittedPart(polygonShape, i, width, height))
                    {
                        if (!retVal.ContainsKey(kvp.Key))
                        {
                            NestedPart resIn = kvp.Value;
                            retVal.Add(resIn.OriginalID, resIn);

                            if (!groupParts.ContainsKey(polygonGroup.Original))
                            {
                                List<NestedPart> mapList = new List<NestedPart>();
                                groupParts.Add(polygonGroup.Original, mapList);
                                // The indexer throws KeyNotFoundException if the group's Original
                                // is not a key in originalMap.
                                foreach (Entity entity in originalMap[polygonGroup.Original])
                                {
                                    NestedPart mapEntity = new NestedPart(resIn);
                                    mapEntity.OriginalID = entity.EntityID;
                                    mapList.Add(mapEntity);
                                }
                            }
                        }
                    }
                }
            }

            // Copies for carried entities are added after all real shapes, so a shape's own part
            // wins over a copy with the same ID.
            foreach (IList<NestedPart> mapList in groupParts.Values)
            {
                foreach (NestedPart mapEntity in mapList)
                {
                    if (!retVal.ContainsKey(mapEntity.OriginalID))
                    {
                        retVal.Add(mapEntity.OriginalID, mapEntity);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Parks the shape along the top edge. With index 2, width 1000, XMin 30, height 500 and
        /// YMin 20: DX = 2 * 1000 / 10 - 30 = 170 and DY = 480, which moves the lower-left corner
        /// to (200, 500). Polygons with OriginalID -1 produce no part.
        /// </summary>
        private Dictionary<int, NestedPart> GetUnfittedPart(PolygonShape polygonShape, int index, double width, double height)
        {
            Dictionary<int, NestedPart> retVal = new Dictionary<int, NestedPart>();
            if (polygonShape.original.OriginalID == -1)
                return retVal;

            NestedPart resIn = new NestedPart();
            resIn.OriginalID = polygonShape.original.OriginalID;
            Bounds bounds = polygonShape.original.GetBounds();

            resIn.DX = index * width / 10 - bounds.XMin;
            resIn.DY = height - bounds.YMin;
            resIn.DAlpha = 0;
            resIn.CentreX = 0;
            resIn.CentreY = 0;
            resIn.MapKey = 0;
            resIn.CutState = true;

            retVal.Add(resIn.OriginalID, resIn);
            return retVal;
        }

        /// <summary>
        /// Same scheme as GetUnfittedParts, but with the actual transforms found by the search and
        /// MapKey set to the sequence index i.
        /// </summary>
        private Dictionary<int, NestedPart> GetPlacedParts(int i, List<PolygonGroup> results)
        {
            Dictionary<int, NestedPart> retVal = new Dictionary<int, NestedPart>();
            Dictionary<PolygonGroup, IList<NestedPart>> groupParts = new Dictionary<PolygonGroup, IList<NestedPart>>();
            NestedPart resIn;
            foreach (PolygonGroup polygonGroup in results)
            {
                foreach (PolygonShape polygonShape in polygonGroup.Shapes)
                {
                    if (polygonShape.original.OriginalID == -1)
                        continue;

                    resIn = GetPlacedPart(i, polygonShape);

                    if (!retVal.ContainsKey(resIn.OriginalID))
                    {
                        retVal.Add(resIn.OriginalID, resIn);

                        if (!groupParts.ContainsKey(polygonGroup.Original))
                        {
                            List<NestedPart> mapList = new List<NestedPart>();
                            groupParts.Add(polygonGroup.Original, mapList);
                            foreach (Entity entity in originalMap[polygonGroup.Original])
                            {
                                NestedPart mapEntity = new NestedPart(resIn);
                                mapEntity.OriginalID = entity.EntityID;
                                mapList.Add(mapEntity);
                            }
                        }
                    }
                }
            }

            //ensuring that the items which are in the map, but not in the machine also is present on the machine.
            foreach (IList<NestedPart> mapList in groupParts.Values)
            {
                foreach (NestedPart mapEntity in mapList)
                {
                    if (!retVal.ContainsKey(mapEntity.OriginalID))
                    {
                        retVal.Add(mapEntity.OriginalID, mapEntity);
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// DAlpha is stored as half of dtheta, so a dtheta of 360 gives 180. The rotation centre is
        /// filled in only when dtheta is nonzero; otherwise it keeps NestedPart's default.
        /// </summary>
        private NestedPart GetPlacedPart(int i, PolygonShape polygonShape)
        {
            NestedPart resIn = new NestedPart();
            resIn.OriginalID = polygonShape.original.OriginalID;
            resIn.DX = polygonShape.dx;
            resIn.DY = polygonShape.dy;
            resIn.DAlpha = polygonShape.dtheta / 2d;
            if (polygonShape.dtheta != 0)
            {
                resIn.CentreX = polygonShape.Centre().X;
                resIn.CentreY = polygonShape.Centre().Y;
            }
            resIn.MapKey = i;
            resIn.IsMoveable = polygonShape.IsMoveable;
            return resIn;
        }

        /// <summary>
        /// Starts from CompletedShapeCount and adds the shape count of every group recorded in
        /// groupSequences.
        /// </summary>
        private int GetNumberUnplacedShapes()
        {
            int retVal = NestingRun.CompletedShapeCount;
            foreach (List<PolygonGroup> samplePolygonGroups in groupSequences)
            {
                foreach (PolygonGroup polygonGroup in samplePolygonGroups)
                {
                    retVal += polygonGroup.Shapes.Count;
                }
            }
            return retVal;
        }

        public bool IsFinished()
        {
            return nestingIsComplete;
        }

        public List<DSegment2D> GetSegments()
        {
            return backRestrictions;
        }

        /// <summary>
        /// The bounds are cached once, so HardViolationBack's box tests need not rescan the
        /// segments.
        /// </summary>
        public void SetSegments(List<DSegment2D> segments)
        {
            backRestrictions = segments;
            backBounds = Bounds.GetBounds(segments);
        }

        /// <summary>
        /// With RotateBeforeNesting, each moveable group is replaced by OptimizeRotation's result
        /// while fixed groups keep their orientation. The list is then sorted and appended behind
        /// any existing pending groups.
        /// </summary>
        private void AddMovingGroups(IList<PolygonGroup> movablePolygonGroups)
        {
            List<PolygonGroup> resultList = new List<PolygonGroup>();

            if (this.settings.Strategy.RotateBeforeNesting)
            {
                foreach (PolygonGroup polygonGroup in movablePolygonGroups)
                {
                    if (polygonGroup.IsMoveable)
                    {
                        resultList.Add(polygonGroup.OptimizeRotation());
                    }
                    else
                    {
                        resultList.Add(polygonGroup);
                    }
                }
            }
            else
            {
                foreach (PolygonGroup polygonGroup in movablePolygonGroups)
                {
                    resultList.Add(polygonGroup);
                }
            }

            this.SortPolygonGroups(resultList);
            pendingGroups.AddRange(resultList);
        }

        /// <summary>
        /// Sorts the polygon groups from the greatest to the smallest, fixed groups first
        /// </summary>
        /// <param name="resultList"></param>
        private void SortPolygonGroups(List<PolygonGroup> resultList)
        {
            // After the size sort, fixed groups are moved to the front. Walking backwards with
            // Insert(0) keeps their relative order: [M1, F1, M2, F2] becomes [F1, F2, M1, M2].
            PolygonGroup[] temp = resultList.ToArray();
            Array.Sort(temp, SortPg);

            resultList.Clear();
            resultList.AddRange(temp);

            List<PolygonGroup> tempList = new List<PolygonGroup>();
            for (int i = resultList.Count - 1; i >= 0; i--)
            {
                if (resultList[i].IsMoveable == false)
                {
                    tempList.Insert(0, resultList[i]);
                    resultList.RemoveAt(i);
                }
            }
            resultList.InsertRange(0, tempList);
        }

        /// <summary>
        /// Performs initial settings of the thread state.
        /// </summary>
        private void Initialize()
        {
            nestingIsComplete = false;
            placedGroups = new List<PolygonGroup>();
            pendingGroups = new List<PolygonGroup>();
            unfittedGroups = new List<PolygonGroup>();
            groupSequences = new List<List<PolygonGroup>>();
            groupSequences.Add(new List<PolygonGroup>());
            // WriteOnceValue.Set throws on a second call, so Initialize may run only once per
            // engine.
            initialAccuracy.Set(settings.Strategy.Accuracy);
            maxMovingDistance = initialAccuracy.Get();
            currentConstraint = null;
            pattern = new GridPattern(settings.Width, settings.Height, settings.Strategy.Accuracy,
                settings.Strategy.GridPatternDetailed, settings.Strategy.FitToBottom);
        }

        private void SetEnvironment(SettingsObject settings)
        {
            this.settings = new SettingsObject(settings);
        }

        /// <summary>
        /// Appends the head pending group as a placeholder; MoveToNextPosition removes it and adds
        /// the positioned copy. Resets placementFound and the enumerator state for the new group.
        /// </summary>
        private bool MoveFirst()
        {
            placedGroups.Add(pendingGroups[0]);
            placementFound = false;

            SetPatternEnumerator();

            return MoveNext();
        }

        private void SetPatternEnumerator()
        {
            rotationPending = false;
            patternXYEnumerator = null;
            usesGroupEnumerator = false;
        }

        private bool MoveNext()
        {
            return MoveToNextPosition();
        }

        /// <summary>
        /// Produces the next start for the head group and returns false when none is left. Each
        /// pattern point is tried as given, or rotated 180 degrees when flagged, then at the same
        /// point turned 360 degrees. When the point enumerator is exhausted without a recorded
        /// placement, EnumerateGroup is used instead.
        /// </summary>
        private bool MoveToNextPosition()
        {
            // Every new start begins the descent with the full initial step.
            maxMovingDistance = initialAccuracy.Get();
            if (usesGroupEnumerator && placementFound)
                return false;

            PolygonGroup samplePolygonGroup = pendingGroups[0];

            if (rotationPending)
            {
                foreach (PolygonShape polygonShape in samplePolygonGroup.Shapes)
                {
                    // A rotation of 90 divides 360 and allows the retry. A rotation of 0, or one
                    // like 7 (360 % 7 = 3), makes this return false, so no further start is
                    // offered for the group.
                    if (polygonShape.AllowableRotation == 0 || (360 % polygonShape.AllowableRotation) != 0)
                    {
                        return false;
                    }
                }
                rotationPending = false;
                placedGroups.RemoveAt(placedGroups.Count - 1);
                // The 360-degree copy replaces the last trial and is placed at the same corner
                // used for it.
                placedGroups.Add(samplePolygonGroup.RotateAboutCenter(360).MoveBoundsCornerTo(previousPatternPoint));
                return true;
            }

            if (patternXYEnumerator == null)
            {
                // Half-turn flipping is allowed only if every shape's rotation step divides 180:
                // 90 qualifies, 120 does not (180 % 120 = 60), and any shape with 0 disables it.
                bool canOnlyRotateInHalfTurns = true;

                foreach (PolygonShape polygonShape in samplePolygonGroup.Shapes)
                {
                    if (polygonShape.AllowableRotation == 0 || 180 % polygonShape.AllowableRotation != 0)
                    {
                        canOnlyRotateInHalfTurns = false;
                        break;
                    }
                }

                patternXYEnumerator = pattern.Enumerate(samplePolygonGroup.ComputeBounds(), canOnlyRotateInHalfTurns);
            }

            if (!patternXYEnumerator.MoveNext())
            {
                // Once a placement is recorded, or the group enumerator has also run dry, the
                // starts end here.
                if (placementFound || usesGroupEnumerator)
                {
                    return false;
                }

                bool canOnlyRotateInHalfTurns = true;

                foreach (PolygonShape polygonShape in samplePolygonGroup.Shapes)
                {
                    if (polygonShape.AllowableRotation == 0 || 180 % polygonShape.AllowableRotation != 0)
                    {
                        canOnlyRotateInHalfTurns = false;
                        break;
                    }
                }

                rotationPending = false;
                // Switches to the pattern's enumerator over the whole group and recurses to take
                // its first point.
                patternXYEnumerator = pattern.EnumerateGroup(samplePolygonGroup, canOnlyRotateInHalfTurns);
                usesGroupEnumerator = true;
                return MoveNext();
            }

            //move to next point
            rotationPending = true;
            // The pair carries the corner point in Key and the half-turn flag in Value.
            var current = patternXYEnumerator.Current;

            // The previous trial copy of the head group is always the last element, so it is
            // replaced here.
            placedGroups.RemoveAt(placedGroups.Count - 1);
            if (current.Value)
            {
                placedGroups.Add(samplePolygonGroup.RotateAboutCenter(180).MoveBoundsCornerTo(current.Key));
            }
            else
            {
                placedGroups.Add(samplePolygonGroup.MoveBoundsCornerTo(current.Key));
            }
            previousPatternPoint = current.Key;

            return true;
        }

        private bool TryNextPosition()
        {
            return MoveNext();
        }

        /// <summary>
        /// Builds neighbour candidates for the last group: moved down, moved left, moved diagonally
        /// by (-0.2, +0.9) times the step, and left unchanged. When the current score has a hard
        /// violation, up and right moves are added. With a step of 8: down (0, -8), left (-8, 0),
        /// diagonal (-1.6, 7.2).
        /// </summary>
        private List<List<PolygonGroup>> GenerateNeighbourPlacements(List<PolygonGroup> groups, ConstraintValue cv)
        {
            PolygonGroup lastGroup = groups[groups.Count - 1];
            double step = maxMovingDistance;
            PolygonGroup left = lastGroup.TranslateBy(-step, 0d);
            PolygonGroup down = lastGroup.TranslateBy(0d, -step);
            PolygonGroup diagonal = lastGroup.TranslateBy(-step * 0.2, step * 0.9);
            List<PolygonGroup> others = groups.GetRange(0, groups.Count - 1);

            List<List<PolygonGroup>> rVal = new List<List<PolygonGroup>>();
            rVal.Add(new List<PolygonGroup>(others));
            rVal[0].Add(down);
            rVal.Add(new List<PolygonGroup>(others));
            rVal[1].Add(left);
            rVal.Add(new List<PolygonGroup>(others));
            rVal[2].Add(diagonal);
            // Keeping the unchanged placement as a candidate lets ties with the current score
            // compete in the random choice.
            rVal.Add(new List<PolygonGroup>(groups));

            if (cv.HardViolation > 0d)
            {
                PolygonGroup right = lastGroup.TranslateBy(step, 0d);
                PolygonGroup up = lastGroup.TranslateBy(0d, step);
                rVal.Add(new List<PolygonGroup>(others));
                rVal[4].Add(up);
                rVal.Add(new List<PolygonGroup>(others));
                rVal[5].Add(right);
            }
            return rVal;
        }

        private void NestingIteration()
        {
            if (nestingIsComplete)
                return;

            // Reuses the cached score between iterations; a fresh start has a null cache and is
            // evaluated here.
            ConstraintValue localBestConstraint = currentConstraint.HasValue
                ? currentConstraint.Value
                : EvaluateConstraint(placedGroups);

            // An infinite score means the group overflows both opposite sides of the outline, so
            // the search abandons this start.
            if (double.IsPositiveInfinity(localBestConstraint.HardViolation))
            {
                TerminatePossibilitySearch();
                Retreat();
            }

            bool continueAltering = false;
            List<List<PolygonGroup>> candidates = GenerateNeighbourPlacements(placedGroups, localBestConstraint);
            var l = new List<List<PolygonGroup>>();

            // A strictly better candidate clears the tie list; an equal one joins it. Both
            // comparisons use ConstraintValue's operators.
            for (int i = 0; i < candidates.Count; i++)
            {
                List<PolygonGroup> candidate = candidates[i];
                ConstraintValue candidateConstraint = EvaluateConstraint(candidate);
                if (candidateConstraint < localBestConstraint)
                {
                    l = new List<List<PolygonGroup>> { candidate };
                    continueAltering = true;
                    localBestConstraint = candidateConstraint;
                }
                else if (candidateConstraint == localBestConstraint)
                {
                    l.Add(candidate);
                }
            }

            if (l.Count > 0)
            {
                // Picks randomly among equally scored candidates, so repeated runs can end in
                // different placements.
                int pos = random.Next(l.Count);
                placedGroups = l[pos];
            }
            currentConstraint = localBestConstraint;

            // Without improvement the step halves: from 8 it goes 4, 2, 1, 0.5, so four idle
            // iterations end the start.
            if (!continueAltering)
            {
                maxMovingDistance /= 2;
            }

            if (maxMovingDistance < 1)
            {
                TerminatePossibilitySearch();
                Retreat();
            }
        }

        /// <summary>
        /// Records the placement only when the last group has zero hard violation and beats
        /// bestConstraint. placedGroups is copied into the last sequence.
        /// </summary>
        private void TerminatePossibilitySearch()
        {
            ConstraintValue currentValue = EvaluateConstraint(placedGroups);

            if (currentValue.HardViolation == 0)
            {
                // we have obtained a complete placement of the polygon groups. We hence
                // have the best placement of these so far:
                if (!bestConstraint.HasValue || currentValue < bestConstraint.Value)
                {
                    placementFound = true;
                    groupSequences[groupSequences.Count - 1] = new List<PolygonGroup>(placedGroups);
                    bestConstraint = currentValue;
                }
            }
        }

        /// <summary>
        /// Called when a start is exhausted. It tries the next start first; otherwise it either
        /// commits the recorded placement or marks the group unfitted, and then moves on to the
        /// next group.
        /// </summary>
        private void Retreat()
        {
            currentConstraint = null;
            if (TryNextPosition())
            {
                return;
            }

            if (placementFound)
            {
                pendingGroups.RemoveAt(0);
                placedGroups = new List<PolygonGroup>(groupSequences[groupSequences.Count - 1]);
                // The committed group is the last entry of the restored sequence, and its shapes
                // become obstacles in the pattern for later groups.
                foreach (PolygonShape ps in placedGroups[placedGroups.Count - 1].Shapes)
                {
                    pattern.AddShape(ps);
                }
            }
            else
            {
                MarkUnfitted();
            }

            PlaceNextGroup();
        }

        /// <summary>
        /// Keeps calling MoveFirst, marking groups that get no start as unfitted, until one group
        /// has a start. Finish is called when none remain; otherwise progress is reported.
        /// </summary>
        private void PlaceNextGroup()
        {
            bool b = false;
            while (!b && pendingGroups.Count > 0)
            {
                b = MoveFirst();
                if (!b)
                {
                    MarkUnfitted();
                }
            }
            if (!b)
            {
                Finish();
                return;
            }

            if (this.backgroundWorker != null)
            {
                this.backgroundWorker.ReportProgress(this.GetProgress());
            }
        }

        /// <summary>
        /// Moves the head group to the unfitted list and drops its trial copy from the end of
        /// placedGroups.
        /// </summary>
        private void MarkUnfitted()
        {
            unfittedGroups.Add(pendingGroups[0]);
            pendingGroups.RemoveAt(0);
            placedGroups.RemoveAt(placedGroups.Count - 1);
        }

        private void Finish()
        {
            nestingIsComplete = true;
        }

        /// <summary>
        /// Calculates the constraint value.
        /// The constraint value costs nothing to start, but if there is a hard violation, then the value is affected
        /// </summary>
        /// <param name="currentPolygonGroup"></param>
        /// <returns></returns>
        public ConstraintValue EvaluateConstraint(List<PolygonGroup> currentPolygonGroup)
        {
            ConstraintValue totalConstraintValue = new ConstraintValue();
            totalConstraintValue.HardViolation = 0;
            totalConstraintValue.Unfitted = 0;

            // Only the last group is scored against the others. A fixed last group skips the
            // outline and overlap checks, and overlap is measured as the intersection of bounding
            // boxes: boxes [0,10]×[0,10] and [6,12]×[4,8] add (10 - 6) × (8 - 4) = 16.
            if (currentPolygonGroup[currentPolygonGroup.Count - 1].IsMoveable)
            {
                double hardViolation = HardViolationBack(currentPolygonGroup[currentPolygonGroup.Count - 1]);
                if (double.IsPositiveInfinity(hardViolation))
                {
                    totalConstraintValue.HardViolation = double.PositiveInfinity;
                    return totalConstraintValue;
                }

                totalConstraintValue.HardViolation += hardViolation;

                foreach (PolygonShape ps in currentPolygonGroup[currentPolygonGroup.Count - 1].Shapes)
                {
                    for (int index = currentPolygonGroup.Count - 2; index >= 0; index--)
                    {
                        foreach (PolygonShape otherShape in currentPolygonGroup[index].Shapes)
                        {
                            if (!ps.Overlaps(otherShape))
                                continue;

                            Bounds b = ps.GetBounds();
                            Bounds bp = otherShape.GetBounds();
                            double area = (Math.Min(b.XMax, bp.XMax) - Math.Max(b.XMin, bp.XMin)) * (Math.Min(b.YMax, bp.YMax) - Math.Max(b.YMin, bp.YMin));
                            totalConstraintValue.HardViolation += area;
                        }
                    }
                }
            }

            // Position terms are added only with zero hard violation. FitToBottom weights Y by the
            // sheet height so that lower positions win: height 500, XMax 40 and YMax 10 give 40 +
            // 5000 = 5040. Otherwise X is weighted by the width.
            foreach (PolygonShape polygonShape in currentPolygonGroup[currentPolygonGroup.Count - 1].Shapes)
            {
                if (totalConstraintValue.HardViolation == 0)
                {
                    if (settings.Strategy.FitToBottom)
                    {
                        Bounds polygonGroupNestedResultBoundary =
                                  PolygonGroup.ExtremeValuesP(currentPolygonGroup, currentPolygonGroup.Count);
                        totalConstraintValue[1] += polygonGroupNestedResultBoundary.XMax +
                                                   polygonGroupNestedResultBoundary.YMax * settings.Height;

                        totalConstraintValue[1] += polygonShape.GetBounds().XMax +
                                                   polygonShape.GetBounds().YMax * settings.Height;

                        totalConstraintValue[3] += polygonShape.DownwardsObjectiveFunction();
                    }
                    else
                    {
                        Bounds polygonGroupNestedResultBoundary =
                                   PolygonGroup.ExtremeValuesP(currentPolygonGroup, currentPolygonGroup.Count);
                        totalConstraintValue[1] += polygonGroupNestedResultBoundary.XMax * settings.Width +
                                                   polygonGroupNestedResultBoundary.YMax;

                        totalConstraintValue[1] += polygonShape.GetBounds().XMax * settings.Width +
                                                   polygonShape.GetBounds().YMax;

                        totalConstraintValue[3] += polygonShape.LeftwardsObjectiveFunction();
                    }
                }
            }

            if (totalConstraintValue.HardViolation == 0)
            {
                Bounds boundsOtherSide = PolygonGroup.ExtremeValuesP(currentPolygonGroup, currentPolygonGroup.Count);
                if (settings.Strategy.FitToBottom)
                    totalConstraintValue[4] += boundsOtherSide.XMax +
                                               boundsOtherSide.YMax * settings.Height;
                else
                    totalConstraintValue[4] += boundsOtherSide.XMax * settings.Width +
                                               boundsOtherSide.YMax;
            }

            // The unfitted term counts shapes, not groups, across the pending and unfitted lists.
            foreach (PolygonGroup polygonGroup in pendingGroups)
                totalConstraintValue.Unfitted += polygonGroup.Shapes.Count;
            foreach (PolygonGroup polygonGroup in unfittedGroups)
                totalConstraintValue.Unfitted += polygonGroup.Shapes.Count;

            return totalConstraintValue;
        }

        /// <summary>
        /// Box test against the outline bounds: each overflowing side adds its depth times the
        /// group box's other dimension. With the outline spanning X from 0 to 100 and a group
        /// spanning X from -5 to 30 with height 20, 5 × 20 = 100 is added. Overflow on both left
        /// and right, or on both top and bottom, returns infinity.
        /// </summary>
        private double HardViolationBack(PolygonGroup sampleNestingGroup)
        {
            Bounds b = sampleNestingGroup.Bounds;
            double hardViolation = 0;

            double pixelLeft = 0;
            double left = backBounds.XMin - b.XMin;
            if (left > 0)
            {
                pixelLeft = left;
                hardViolation += left * b.Height;
            }

            double pixelRight = 0;
            double right = b.XMax - backBounds.XMax;
            if (right > 0)
            {
                pixelRight = right;
                hardViolation += right * b.Height;
            }

            if (pixelLeft > 0 && pixelRight > 0)
                return double.PositiveInfinity;

            double pixelTop = 0;
            double otherSide = b.YMax - backBounds.YMax;
            if (otherSide > 0)
            {
                pixelTop = otherSide;
                hardViolation += otherSide * b.Width;
            }

            double pixelBottom = 0;
            double bottom = backBounds.YMin - b.YMin;
            if (bottom > 0)
            {
                pixelBottom = bottom;
                hardViolation += bottom * b.Width;
            }

            if (pixelTop > 0 && pixelBottom > 0)
            {
                return double.PositiveInfinity;
            }

            // With exactly four back segments the box-based overflow is returned. For any other
            // outline, the summed area of each shape lying outside the back outline is returned
            // instead.
            if (GetSegments().Count == 4)
                return hardViolation;

            // For non-rectangular outlines, this sums the absolute area of each shape lying
            // outside the outline. Here the box overflow computed above counts only through the
            // infinity checks.
            double overlapp = 0;
            foreach (PolygonShape ps in sampleNestingGroup.Shapes)
            {
                IList<DSegment2D> and = PathBoolean.DoBoolean(PathBoolean.ClipType.Difference, ps.GetSegments(), GetSegments());
                if (and != null)
                {
                    overlapp += Math.Abs(CydeDor.Methods.Area(and));
                }
            }

            return overlapp;
        }

        /// <summary>
        /// Scores a candidate group against a list using bounding-box overlap. The sheet check
        /// reads the last entry of placedGroups, and maxMovingDistanceY takes the place of the
        /// sheet size as the axis weight.
        /// </summary>
        public ConstraintValue EvaluateCandidate(List<PolygonGroup> currentPolygonGroup, PolygonGroup additionalPolygonGroup, bool fitToBottom, double maxMovingDistanceY)
        {
            ConstraintValue totalConstraintValue = new ConstraintValue();
            totalConstraintValue.HardViolation = 0;
            totalConstraintValue.Unfitted = 0;

            double hardViolation = HardViolationBack(placedGroups[placedGroups.Count - 1]);
            if (double.IsPositiveInfinity(hardViolation))
            {
                totalConstraintValue.HardViolation = double.PositiveInfinity;
                return totalConstraintValue;
            }

            totalConstraintValue.HardViolation += hardViolation;

            foreach (PolygonShape ps in additionalPolygonGroup.Shapes)
            {
                for (int index = currentPolygonGroup.Count - 1; index >= 0; index--)
                {
                    foreach (PolygonShape otherShape in currentPolygonGroup[index].Shapes)
                    {
                        if (!ps.Overlaps(otherShape))
                            continue;

                        Bounds b = ps.GetBounds();
                        Bounds bp = otherShape.GetBounds();
                        double width = Math.Min(b.XMax, bp.XMax) - Math.Max(b.XMin, bp.XMin);
                        // The negated comparison also skips NaN. Boxes that only touch (width 0)
                        // or overlap by at most 0.00001 add nothing.
                        if (!(width > 0.00001))
                            continue;

                        double height = Math.Min(b.YMax, bp.YMax) - Math.Max(b.YMin, bp.YMin);
                        if (height > 0.00001)
                        {
                            double area = width * height;
                            totalConstraintValue.HardViolation += area;
                        }
                    }
                }
            }

            foreach (PolygonShape polygonShape in additionalPolygonGroup.Shapes)
            {
                if (totalConstraintValue.HardViolation == 0)
                {
                    if (fitToBottom)
                    {
                        Bounds polygonGroupNestedResultBoundary =
                            PolygonGroup.ExtremeValuesP(currentPolygonGroup, currentPolygonGroup.Count);
                        totalConstraintValue[1] += polygonGroupNestedResultBoundary.XMax +
                                                   polygonGroupNestedResultBoundary.YMax * maxMovingDistanceY;

                        totalConstraintValue[1] += polygonShape.GetBounds().XMax +
                                                   polygonShape.GetBounds().YMax * maxMovingDistanceY;
                        totalConstraintValue[0] += polygonShape.DownwardsObjectiveFunction();
                    }
                    else
                    {
                        Bounds polygonGroupNestedResultBoundary =
                            PolygonGroup.ExtremeValuesP(currentPolygonGroup, currentPolygonGroup.Count);
                        totalConstraintValue[1] += polygonGroupNestedResultBoundary.XMax * maxMovingDistanceY +
                                                   polygonGroupNestedResultBoundary.YMax;
                        totalConstraintValue[1] += polygonShape.GetBounds().XMax * maxMovingDistanceY +
                                                   polygonShape.GetBounds().YMax;
                        totalConstraintValue[0] += polygonShape.LeftwardsObjectiveFunction();
                    }
                }
            }

            Bounds polygonBounds = additionalPolygonGroup.ComputeBounds();
            if (fitToBottom)
            {
                totalConstraintValue[4] += polygonBounds.XMax + polygonBounds.YMax * maxMovingDistanceY;
            }
            else
            {
                totalConstraintValue[4] += polygonBounds.XMax * maxMovingDistanceY + polygonBounds.YMax;
            }

            return totalConstraintValue;
        }

        /// <summary>
        /// Comparison for Array.Sort: null bounds come first, then larger width plus height. A
        /// 30×20 group (50) sorts before a 10×10 one (20).
        /// </summary>
        private static int SortPg(PolygonGroup a, PolygonGroup b)
        {
            Bounds bufferA = a.ComputeBounds();
            Bounds bufferB = b.ComputeBounds();

            if (bufferA == null)
            {
                if (bufferB == null)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }

            if (bufferB == null)
            {
                return 1;
            }

            return -(bufferA.Width + bufferA.Height).CompareTo(bufferB.Height + bufferB.Width);
        }

        /// <summary>
        /// Holds a value that may be assigned once. Get before Set returns default(T), and a second
        /// Set throws ArgumentException.
        /// </summary>
        internal sealed class WriteOnceValue<T>
        {
            private bool isSet;
            private T value;

            public T Get()
            {
                return value;
            }

            public void Set(T newValue)
            {
                if (isSet)
                {
                    throw new ArgumentException(StringTable.hc(-939638806));
                }
                isSet = true;
                value = newValue;
            }
        }
    }
}
