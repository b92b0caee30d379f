/*
 * Edits, replays, saves and loads the entity database. The segment, sheet and layer mutators each
 * build a ChangeRecord, pass it to Record and raise FireUndoAvailable, and EnactChange replays a
 * ChangeRequest by dispatching on its type to those mutators. Several mutators switch on
 * multiple-step undo only when it is off and switch it off again at the end, so recursive calls
 * over holes, open contours and component shapes keep the caller's mode. Save serializes the whole
 * database into memory and then writes it gzip-compressed, using protobuf for .TSLR files and
 * BinaryFormatter otherwise. Load reverses this, reading the header of non-.TSLR files to choose
 * between gzip with BinaryFormatter and plain SOAP, and attaches FixSheetAssignments to
 * DataChanged so entities added on undefined worksheets are moved and a warning is collected.
 */
using System;
using System.IO;


using CydeDor;
using CaldaRen;

using ArtCollections;
using SettingsData;

using System.Collections.Generic;
using System.Diagnostics;

using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization.Formatters.Soap;

using System.Xml.Serialization;

using System.IO.Compression;

using System.Windows.Forms;
using System.Runtime.Serialization.Formatters;
using ArtMessageBox;

using ProtoBuf;
using ArtDataSet.SaveFileTypes;





namespace ArtDataSet
{
    /// <summary>
    /// This is the main class in the ArtDataSet.
    /// It holds all the Art Entities to be cut.
    /// </summary>
    public partial class ArtTSDataBase : IEnumerable<Entity>, IDisposable
    {
        #region Database Manipulation Methods (Modify Database)

        #region Change Version 1.7.0.0 - ModifySegments

        /// <summary>
        /// #NOTE - Do not use this calls without using an command line action
        ///         This WILL REMOVE any undo/redo data
        ///         Is is designed only to used with convert functions
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="newPath"></param>
        public void ModifySegments(Entity entity, IList<DSegment2D> newPath)
        {
            // Both checks run before anything is touched, so a null argument leaves the entity's
            // segments and the undo history unchanged.
            if (entity == null) { throw new ArgumentNullException("entity"); }
            if (newPath == null) { throw new ArgumentNullException("newPath"); }

            // The record is filled in stages: original segments first, then the entity and the
            // change type once the new path is in place.
            ChangeRecord cr = new ChangeRecord();

            // A copy is taken here because RawSegments is cleared and refilled in place next, so
            // the original shape survives only through this snapshot.
            cr.SetOriginalSegments(new List<DSegment2D>(entity.RawSegments));

            // Clearing and re-adding keeps the same collection instance on the entity rather than
            // replacing it; newPath items are added in their given order.
            entity.RawSegments.Clear();

            foreach (DSegment2D item in newPath)
            {
                entity.RawSegments.Add(item);
            }

            cr.SetEntity(entity);

            cr.SetType(ChangeType.ModifyShape);

            // The record is stored only after the entity holds the new path, and FireUndoAvailable
            // is raised last, after the cached segments and bounds are flagged stale.
            Record(cr);

            // Both flags mark data derived from the segments as outdated, because the raw segment
            // list was changed directly.
            entity.SegmentsNeedUpdate = true;
            entity.BoundsNeedUpdate = true;

            FireUndoAvailable(cr, false);
        }

        #endregion
        /// <summary>
        /// Deletes each non-cleanup toolpath, thread mill or fill whose CheckToolpathValidity
        /// returns false, and returns how many were removed. Open contours and closed shapes are
        /// scanned under their ToolPathLockObject. Closed shapes then recurse into their holes and
        /// open contours, and complex shapes recurse into their component shapes, adding the
        /// children's counts. Cleanup passes are never checked or removed. Any other entity type
        /// throws ArgumentException.
        /// </summary>
        public int RemoveInvalidToolpaths(Entity entity)
        {
            int removecnt = 0;
            // Records whether multiple-step undo was already on. Only when it was off does this
            // call turn it on, and turn it off again in the finally block, so nested recursive
            // calls leave the outer caller's mode alone.
            bool MultiLock = IsMultipleStepEnabled;

            if (!MultiLock)
            {
                EnableMutipleUndo();
            }

            try
            {



                #region Linear Toolpaths
                if (entity is OpenContour)
                {
                    OpenContour contour = entity as OpenContour;

                    if (contour != null)
                    {
                        int x;
                        bool lockTaken = false;
                        try
                        {
                            // The contour's toolpath lock is held for the whole scan-and-remove
                            // loop, so the count and indices stay consistent while entries are
                            // deleted.
                            System.Threading.Monitor.Enter(contour.ToolPathLockObject, ref lockTaken);

                            // Indices are walked from the last down to 0 so that removing entry x
                            // never shifts an index still to be visited. For example, with three
                            // paths where 2 and 0 are invalid, index 2 is removed first and index
                            // 0 still refers to the same path afterwards.
                            for (x = contour.LinearToolPathCount() - 1; x >= 0; x--)
                            {
                                ToolPath tp = contour.GetRawToolPath(x);

                                if (!tp.IsCleanupPass)
                                {
                                    if (!tp.CheckToolpathValidity())
                                    {
                                        // RemoveToolPath receives the entity and the raw index of
                                        // the linear toolpath, and the removal is counted toward
                                        // this branch's return value.
                                        RemoveToolPath(entity, x);
                                        removecnt++;
                                    }
                                }
                            }

                        }
                        finally
                        {
                            // The lock is released only if Enter actually acquired it. The ref
                            // lockTaken flag reports this reliably even when Enter is interrupted
                            // by an exception.
                            if (lockTaken)
                            {
                                System.Threading.Monitor.Exit(contour.ToolPathLockObject);
                            }
                        }

                        return removecnt;
                    }

                }

                #endregion

                #region Closed Toolpaths
                // ClosedShape is tested only after the OpenContour branch has returned. An entity
                // that is neither type falls to the else branch, which handles complex shapes.
                if (entity is ClosedShape)
                {
                    ClosedShape shape = entity as ClosedShape;

                    if (shape != null)
                    {
                        // count totals removals from this shape's closed toolpaths, thread mills
                        // and fills, plus whatever the recursive calls on its holes and open
                        // contours remove.
                        int count = 0;
                        int x;
                        bool lockTaken = false;
                        try
                        {
                            System.Threading.Monitor.Enter(shape.ToolPathLockObject, ref lockTaken);

                            #region ClosedContour
                            // Each of the three lists is scanned in reverse for the same
                            // index-stability reason as the linear case. Each list uses its own
                            // remove method: RemoveToolPath for closed toolpaths, RemoveThreadMill
                            // for thread mills and RemoveFill for fills.
                            for (x = shape.ClosedToolPathCount() - 1; x >= 0; x--)
                            {
                                if (!shape.GetRawToolPath(x).IsCleanupPass)
                                {
                                    if (!shape.GetRawToolPath(x).CheckToolpathValidity())
                                    {
                                        RemoveToolPath(entity, x);
                                        count++;
                                    }
                                }
                            }

                            #endregion

                            #region Thread Mills
                            for (x = shape.ThreadMillCount() - 1; x >= 0; x--)
                            {
                                ThreadMill tm = shape.GetThreadMill(x);

                                if (!tm.IsCleanupPass)
                                {
                                    if (!tm.CheckToolpathValidity())
                                    {
                                        RemoveThreadMill(shape, x);
                                        count++;
                                    }
                                }

                            }
                            #endregion

                            #region Fills
                            for (x = shape.FillCount() - 1; x >= 0; x--)
                            {

                                if (!shape.GetFill(x).IsCleanupPass)
                                {
                                    if (!shape.GetFill(x).CheckToolpathValidity())
                                    {
                                        RemoveFill(shape, x);
                                        count++;
                                    }
                                }

                            }
                            #endregion

                        }
                        finally
                        {
                            if (lockTaken)
                            {
                                System.Threading.Monitor.Exit(shape.ToolPathLockObject);
                            }
                        }



                        //Do as Child Elements.
                        //They may be deleted or not ignored
                        foreach (ClosedShape hole in shape.Holes)
                        {
                            // Children are processed after this shape's lock is released. Each
                            // recursive call takes the child's own lock, and its multiple-undo
                            // check now finds the mode already enabled.
                            count += RemoveInvalidToolpaths(hole);
                        }

                        //Do as Child Elements.
                        //They may be deleted OR NOT OR not ignored
                        foreach (OpenContour open in shape.OpenContours)
                        {
                            count += RemoveInvalidToolpaths(open);
                        }

                        return count;
                    }
                }
                #endregion

                #region Complex Shape
                else
                {
                    // Reached only for entities that are not closed shapes, since open contours
                    // have already returned. A complex shape's extra toolpaths are indexed in
                    // RawAdditionalToolpaths, and that same index is passed to RemoveToolPath.
                    IComplexShape composite = entity as IComplexShape;
                    if (composite != null)
                    {
                        int count = 0;
                        int x;
                        for (x = composite.RawAdditionalToolpaths.Count - 1; x >= 0; x--)
                        {
                            if (!composite.RawAdditionalToolpaths[x].IsCleanupPass)
                            {
                                if (!composite.RawAdditionalToolpaths[x].CheckToolpathValidity())
                                {
                                    RemoveToolPath(entity, x);
                                    count++;
                                } //if checktoolpathvallidity
                            } //if cleanupPass
                        }

                        // Component shapes go through the full method, so each one may be an open
                        // contour, a closed shape or a nested complex shape.
                        foreach (Entity childEntity in composite.ComponentShapes)
                        {
                            count += RemoveInvalidToolpaths(childEntity);
                        }

                        return count;
                    }

                    // Entities that are neither open contours, closed shapes nor complex shapes
                    // are rejected. The finally block still turns multiple-step undo back off if
                    // this call turned it on.
                    throw new ArgumentException("unsupported entity type", "entity");
                } //composite check
                #endregion Complex Shape
            }
            finally
            {
                if (!MultiLock)
                {
                    DisableMutipleUndo();
                }
            }
            return removecnt;
        }




        #region EnactChange


        /// <summary>
        /// Enacts the change requested by the client.
        /// Can also be used for redo changes when the request
        /// type is cast as a ChangeRecord.
        /// </summary>
        /// <param name="cr"></param>
        public void EnactChange(ChangeRequest cr)
        {
            #region Argument Check
            // Only the request itself is checked here; checks on the individual fields happen
            // inside the cases below.
            if (cr == null)
            {
                throw new ArgumentNullException("cr");
            }
            #endregion


            // Dispatches on cr.Type to the matching mutator, passing only the request fields that
            // type uses. Several cases test the entity's runtime type with as and throw
            // ArgumentException naming cr. DeleteChildElement, DeLink and Link use direct casts
            // instead, which throw InvalidCastException on a mismatched entity.
            switch (cr.Type)
            {
                case ChangeType.Add:
                    Add(cr.Entity);
                    break;
                case ChangeType.AddBridge:
                    AddBridge(cr.Entity, cr.ToolpathIndex, cr.Bridge);
                    break;
                case ChangeType.AddChildElement:
                    ClosedShape cs1 = cr.Entity as ClosedShape;
                    if (cs1 == null)
                    {
                        throw new ArgumentException("entity is not a ClosedShape", "cr");
                    }

                    AddChildElement(cs1, cr.ChildEntity);
                    break;
                case ChangeType.AddFill:
                    ClosedShape cs2 = cr.Entity as ClosedShape;
                    if (cs2 == null)
                    {
                        throw new ArgumentException("invalid entity", "cr");
                    }

                    Engraving newFill = cr.ToolPath as Engraving;
                    if (newFill == null)
                    {
                        throw new ArgumentException("invalid toolpath", "cr");
                    }

                    AddFill(cs2, newFill);
                    break;
                case ChangeType.AddToolPath:
                    // AddToolPath depends on the target. A ClosedShape needs a ClosedToolPath;
                    // otherwise the entity must be an OpenContour, and the toolpath is cast
                    // directly to LinearToolPath.
                    ClosedShape cs = cr.Entity as ClosedShape;
                    if (cs != null)
                    {
                        ClosedToolPath closedPath = cr.ToolPath as ClosedToolPath;
                        if (closedPath == null)
                        {
                            throw new ArgumentException("invalid toolpath", "cr");
                        }

                        AddToolPath(closedPath, cs);
                        // Leaving the switch here means the open-contour path below runs only when
                        // the entity is not a ClosedShape.
                        break;
                    }

                    OpenContour openContour = cr.Entity as OpenContour;
                    if (openContour == null)
                    {
                        throw new ArgumentException("invalid entity", "cr");
                    }
                    AddToolPath((LinearToolPath)cr.ToolPath, openContour);
                    break;
                case ChangeType.ChangeCutOrder:
                    // ChangeCutOrder replaces the cut order of the given sheet, whereas
                    // AppendToCutOrder takes no sheet number.
                    SetNewCutOrder(cr.CutOrder, cr.SheetNumber);

                    break;
                case ChangeType.AppendToCutOrder:
                    AppendToCutOrder(cr.CutOrder);

                    break;
                case ChangeType.ChangeSheetNumber:
                    SetSheetNumber(cr.Entity, cr.SheetNumber);
                    break;

                case ChangeType.Clear:
                    Clear();
                    break;

                case ChangeType.Delete:
                    Delete(cr.Entity);
                    break;

                case ChangeType.DeleteChildElement:
                    DeleteChildElement((ClosedShape)cr.Entity, cr.ChildEntity);
                    break;

                case ChangeType.DeLink:
                    DeLink((ClosedShape)cr.Entity, cr.ToolpathIndex);
                    break;

                case ChangeType.Group:
                    // Group receives one mixed list, entities first and then groups. AddRange
                    // throws ArgumentNullException if either Entities or Groups is null.
                    List<object> items = new List<object>();
                    items.AddRange(cr.Entities);
                    items.AddRange(cr.Groups);
                    Group(items);
                    break;

                case ChangeType.Join:
                    {
                        if (cr.Entities == null)
                        {
                            throw new ArgumentException("null is not a valid argument");
                        }

                        // Every entity is checked to be an OpenContour before any join runs, so
                        // one bad element rejects the whole request with no partial joins.
                        OpenContour[] contours = new OpenContour[cr.Entities.Length];

                        for (int x = 0; x < cr.Entities.Length; x++)
                        {
                            contours[x] = cr.Entities[x] as OpenContour;

                            if (contours[x] == null)
                            {
                                throw new ArgumentException("entity is not an OpenContour", "cr");
                            }
                        }

                        for (int x = 0; x < contours.Length - 1; x++)
                        {
                            if (contours[x] == null)
                            {
                                throw new ArgumentException("unexpected null element", "cr");
                            }
                            // Joins are chained left to right: each result overwrites the next
                            // slot and becomes the left operand of the following pass. With
                            // contours A, B and C, pass 0 stores Join(A, B) in slot 1 and pass 1
                            // stores Join(that, C) in slot 2. The null check at the top of each
                            // pass catches a previous Join result that was not an OpenContour. A
                            // single-entity request performs no join.
                            contours[x + 1] = Join(contours[x], contours[x + 1], cr.Tolerance) as OpenContour;
                        }

                    }
                    break;

                case ChangeType.LayerChange:
                    SetLayer(cr.Entity, cr.Layer);
                    break;

                case ChangeType.Link:
                    // Both endpoints are cast directly to ClosedShape, and the third and sixth
                    // arguments are passed as null.
                    Link((ClosedShape)cr.Entity, cr.ToolpathIndex, null, (ClosedShape)cr.Destination, cr.DestinationToolpathIndex, null, cr.Path);
                    break;

                case ChangeType.Move:
                    Move(cr.Entity, cr.DX, cr.DY, cr.DZ);
                    break;

                case ChangeType.Negate:
                    Negate(cr.Entity);
                    break;


                case ChangeType.RemoveBridge:
                    RemoveBridge(cr.Entity, cr.ToolpathIndex, cr.BridgeIndex);
                    break;

                case ChangeType.RemoveFill:
                    {
                        ClosedShape shape = cr.Entity as ClosedShape;

                        if (shape == null)
                        {
                            throw new ArgumentException("invalid entity", "cr");
                        }

                        RemoveFill(shape, cr.ToolpathIndex);
                        break;
                    }
                case ChangeType.RemoveThreadMill:
                    {
                        ClosedShape shape = cr.Entity as ClosedShape;

                        if (shape == null)
                        {
                            throw new ArgumentException("invalid entity", "cr");
                        }

                        RemoveThreadMill(shape, cr.ToolpathIndex);
                        break;
                    }

                case ChangeType.RemoveHierarchy:
                    {
                        ClosedShape shape = cr.Entity as ClosedShape;

                        if (shape == null)
                        {
                            throw new ArgumentException("invalid entity", "cr");
                        }

                        RemoveHierarchy(shape);
                        break;
                    }
                case ChangeType.RemoveToolPath:
                    RemoveToolPath(cr.Entity, cr.ToolpathIndex);
                    break;

                case ChangeType.RemoveToolPaths:
                    // When replaying this change type, RemoveToolPaths is always called with true.
                    RemoveToolPaths(cr.Entity, true);
                    break;

                case ChangeType.ReplaceLeadin:
                    {
                        ClosedShape closedShape = cr.Entity as ClosedShape;
                        if (closedShape == null)
                        {
                            throw new ArgumentException("invalid entity", "cr");
                        }
                        ReplaceLeadin(closedShape, cr.ToolpathIndex, cr.SegmentIndex, cr.PositionOnSegment, cr.LeadinParameters, cr.LeadoutParameters);
                        break;
                    }
                case ChangeType.Reverse:
                    {
                        OpenContour contour = cr.Entity as OpenContour;
                        if (contour == null)
                        {
                            throw new ArgumentException("invalid entity", "cr");
                        }

                        Reverse(contour);

                        break;
                    }
                case ChangeType.Rotate:
                    Rotate(cr.Entity, cr.CentreX, cr.CentreY, cr.Radians);
                    break;

                case ChangeType.Ungroup:
                    Ungroup(cr.Group);
                    break;

                case ChangeType.ModifyShape:
                    // ModifyShape replays through ModifySegments with cr.Path as the new segment
                    // list, so it records a fresh change and raises FireUndoAvailable, just as a
                    // direct call would.
                    this.ModifySegments(cr.Entity, cr.Path);
                    break;

                // These types, and any value not listed, cannot be replayed and are rejected. The
                // explicit labels all share the default branch.
                case ChangeType.None:
                case ChangeType.SelectionChanged:
                case ChangeType.AddBridgeLink:
                case ChangeType.RemoveBridgeLink:
                case ChangeType.AddThreadMill:
                case ChangeType.AddCleanupToolpath:
                case ChangeType.DecrementCleanupBridgeIndex:
                case ChangeType.RemoveCleanupLinks:
                default:
                    throw new ArgumentException(
                        "cannot redo change since the change type is unrecognized", "cr");

            }

        }

        #endregion EnactChange

        #endregion Methods

        #region Properties

        #region AllLayers

        /// <summary>
        /// A enumerable sequence of all the Entities in the database
        /// </summary>
        IEnumerator<Entity> IEnumerable<Entity>.GetEnumerator()
        {

            // Yields the values of the entities store directly; the entities are not copied into a
            // separate list first.
            return entities.Values.GetEnumerator();
        }



        #endregion



        #region IEnumerable Members

        /// <summary>
        /// Returns a standard non-generic enumerator for the database.
        /// </summary>
        /// <returns>An IEnumerator.</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // Delegates to the generic enumerator through an explicit cast, because both
            // GetEnumerator methods are explicit interface implementations and cannot be called by
            // name on this.
            return ((IEnumerable<Entity>)this).GetEnumerator();

        }

        #endregion

        #region SetSheetNumber

        /// <summary>
        /// Sets the sheet number of the entity.
        /// </summary>
        /// <param name="newSheetNumber">The new sheet number to assign to the specified entity.</param>
        /// <param name="entity">The entity whose sheet number is to be changed.</param>
        public void SetSheetNumber(Entity entity, int newSheetNumber)
        {
            //don't bother if the two are equal
            if (entity.SheetNumber == newSheetNumber)
            {
                // Returning early means no ChangeRecord is made and no undo notification is raised
                // when the sheet is already set.
                return;
            }

            bool MultiLock = IsMultipleStepEnabled;

            if (!MultiLock)
            {
                EnableMutipleUndo();
            }

            ChangeRecord cr = new ChangeRecord();

            cr.SetEntity(entity);

            // The original sheet number is captured before the assignment below, so the record
            // holds the value being replaced.
            cr.SetOriginalSheetNumber(entity.SheetNumber);

            cr.SetType(ChangeType.ChangeSheetNumber);
            entity.SheetNumber = newSheetNumber;

            // The entity already carries the new sheet when the record is stored.
            // FixSheetAssignments calls this method while loading, so these reassignments are
            // recorded too.
            Record(cr);
            FireUndoAvailable(cr, false);

            if (!MultiLock)
            {
                DisableMutipleUndo();
            }
        }

        #endregion

        #region LayerChange Method
        /// <summary>
        /// Sets the layer of the entity.
        /// </summary>
        /// <param name="layerName">Layer name in string data type</param>
        /// <param name="entity">Entity object</param>
        public void SetLayer(Entity entity, string layerName)
        {

            // Multiple-step undo stays on across the whole recursion over child shapes, so a
            // parent and all its children are switched under the same mode.
            bool MultiLock = IsMultipleStepEnabled;

            if (!MultiLock)
            {
                EnableMutipleUndo();
            }



            // Only a real change records anything, but the recursion into children below runs
            // either way. Children still on another layer are therefore moved even when the parent
            // already has layerName.
            if (layerName != entity.Layer)
            {
                // A name missing from LayerSet is created on the spot. Its LayerType comes from
                // the entity's current layer if that layer is known, otherwise LayerType.None. The
                // first matching Layers Library row, if any, then overrides the hierarchy, import,
                // invert, lock, template and visibility settings.
                if (LayerSet.ContainsKey(layerName) == false)
                {
                    Layer newLayer;

                    if (LayerSet.ContainsKey(entity.Layer))
                    {
                        newLayer = new Layer(layerName, LayerSet[entity.Layer].LayerType);
                    }
                    else
                    {
                        newLayer = new Layer(layerName, LayerType.None);
                    }



                    ToolShopDataSet.LayerLibraryRow[] libs = LayersLibrary.DataSetFindByLayer(layerName);


                    if (libs.Length > 0)
                    {
                        newLayer.Hierarchy = libs[0].Hierarchy;

                        newLayer.Import = libs[0].Import;

                        newLayer.InvertShapes = libs[0].InvertShapes;

                        newLayer.Locked = libs[0].Locked;

                        newLayer.ToolpathingTemplate = libs[0].ToolpathingTemplate;

                        newLayer.Visible = libs[0].Visible;
                    }

                    // The new layer is added to LayerSet before the record is created; only the
                    // entity's previous layer name goes into the ChangeRecord.
                    LayerSet.Add(layerName, newLayer);
                }


                ChangeRecord cr = new ChangeRecord();
                // The original layer name is saved before entity.Layer is overwritten, giving the
                // record the value to restore.
                cr.SetOriginalLayerValue(entity.Layer);


                // The entity is taken out of its old layer bucket, if that bucket exists, and
                // added to the new one, which is created on demand. This keeps EntitiesByLayer in
                // step with entity.Layer.
                if (EntitiesByLayer.ContainsKey(entity.Layer))
                {
                    EntitiesByLayer[entity.Layer].Remove(entity.EntityID);
                }

                entity.Layer = layerName;

                if (EntitiesByLayer.ContainsKey(layerName) == false)
                {
                    EntitiesByLayer.Add(layerName, new SafeDictionary<int, Entity>());
                }

                EntitiesByLayer[layerName].Add(entity.EntityID, entity);

                cr.SetEntity(entity);

                cr.SetType(ChangeType.LayerChange);

                Record(cr);

                FireUndoAvailable(cr, false);
            }

            // Complex shapes pass the layer to their component shapes; otherwise, closed shapes
            // pass it to their holes and open contours. Each child goes through this same method,
            // so its own children are reached as well.
            IComplexShape complex = entity as IComplexShape;

            if (complex != null)
            {
                foreach (Entity e in complex.ComponentShapes)
                {
                    this.SetLayer(e, layerName);
                }
            }
            else
            {
                ClosedShape shape = entity as ClosedShape;

                if (shape != null)
                {
                    foreach (ClosedShape innerShape in shape.Holes)
                    {
                        SetLayer(innerShape, layerName);
                    }

                    foreach (OpenContour innerShape in shape.OpenContours)
                    {
                        SetLayer(innerShape, layerName);
                    }
                }

            }

            if (!MultiLock)
            {
                DisableMutipleUndo();
            }
        }
        #endregion


        /// <summary>
        /// Fills MaterialTemplates and the layers library. When Globals.IsATPLoaded is true, they
        /// are read from TemplateSettings.mtfx and LayerSettings.lyfx, resolved by
        /// Globals.GetFullPath; otherwise parameterless instances are used.
        /// </summary>
        public void ReadSavedDataCollections()
        {


            if (Globals.IsATPLoaded)
            {
                this.MaterialTemplates =
                    new MaterialTemplates(MaterialTemplate.ReadSettings(Globals.GetFullPath(@"TemplateSettings.mtfx")));



                Set_LayersLibrary(new SafeLayersLibrary(this, Layer.ReadLayerSettings(Globals.GetFullPath("LayerSettings.lyfx"))));

            }
            else
            {
                this.MaterialTemplates = new MaterialTemplates();
                Set_LayersLibrary(new SafeLayersLibrary(this));
            }
        }

        #region LayersLibrary
        /// <summary>
        /// The collection of <see cref="Layer"/>(s) already known to the System. 
        /// </summary>
        public SafeLayersLibrary LayersLibrary
        {
            get { return this._safeLayers; }
        }

        /// <summary>
        /// The setter is private, so the library can be replaced only from inside the class, as
        /// ReadSavedDataCollections does.
        /// </summary>
        private void Set_LayersLibrary(SafeLayersLibrary value)
        {
            this._safeLayers = value;
        }


        #endregion

        #region MaterialTemplates
        /// <summary>
        /// The collection of <see cref="MaterialTemplate"/>(s) already known to the System. 
        /// </summary>
        public MaterialTemplates MaterialTemplates
        {
            get { return this.materialTemplates; }
            set
            {
                materialTemplates = value;
            }
        }


        #endregion

        #region CurrentDefaultLayer

        public string CurrentDefaultLayer
        {
            // A null field falls back to Globals.DefaultLayer, so the getter never returns null
            // unless that global itself is null.
            get
            {
                //keep local since this value may change simultaneously with the call.
                string returnValue = this.currentDefaultLayer;

                //don't allow a null value
                if (returnValue == null)
                {
                    returnValue = Globals.DefaultLayer;
                }

                return returnValue;
            }

            set
            {
                // Null may be stored here; it is replaced by the default only when the value is
                // read.
                this.currentDefaultLayer = value;
            }
        }
        #endregion

        #region LayersLibraryCollection
        /// <summary>
        /// A <see cref="Layer"/> collection representing the Layers Library
        /// </summary>
        public ICollection<Layer> LayersLibraryCollection
        {
            // Queried from the library on every get, so the result reflects the library's state at
            // that moment.
            get { return this.LayersLibrary.DataSetGetLayers(); }
        }


        #endregion

        #region LayersImported
        /// <summary>
        /// Gets/Sets the Imported Layers <see cref="Layer"/> collection representing 
        /// the layers which belonged to the last imported file
        /// </summary>
        public List<Layer> LayersImported
        {
            get { return this.layersImported; }
            set { this.layersImported = value; }
        }


        #endregion

        #region LayerSet

        /// <summary>
        /// The set of Layers in the database
        /// </summary>
        public SafeDictionary<string, Layer> LayerSet
        {
            // DebuggerStepThrough makes the debugger step over this getter.
            [DebuggerStepThrough]
            get { return this._layerSet; }
        }


        #endregion

        #region EntitiesByLayer

        /// <summary>
        /// Maps each layer name to the entities on that layer, keyed by EntityID; SetLayer moves
        /// entries between these buckets.
        /// </summary>
        public SafeDictionary<string, SafeDictionary<int, Entity>> EntitiesByLayer
        {
            [DebuggerStepThrough]
            get { return this._entitiesByLayer; }
        }

        #endregion

        #endregion

        #region Database Manipulation Methods (File Utilities)

        #region Save

        /// <summary>
        /// Writes the database to filename as a gzip stream. The extension is compared
        /// case-insensitively: .TSLR files hold a protobuf SaveDatabaseFormat_1_6_0_Proto, and any
        /// other extension holds a BinaryFormatter SaveDatabaseFormat_1_6_0. Serialization always
        /// goes to memory first, and the file is opened with FileMode.Create only afterwards.
        /// </summary>
        public void Save(string filename)
        {
            string fileExtension;

            System.IO.FileStream saveStream = null;
            System.IO.MemoryStream memSaveStream = null;
            GZipStream gzCompressionStream = null;

            try
            {
                fileExtension = System.IO.Path.GetExtension(filename);

                memSaveStream = new System.IO.MemoryStream();

                BinaryFormatter serializer = new BinaryFormatter();

                if (fileExtension.ToUpper() != ".TSLR")
                {
                    ArtDataSet.SaveFileTypes.SaveDatabaseFormat_1_6_0 BinarySaveFile = new ArtDataSet.SaveFileTypes.SaveDatabaseFormat_1_6_0(this);

                    bool success = true; //make this false if an out of memory exception is thrown.

                    // Only an OutOfMemoryException from serialization sets the success flag to
                    // false. In that case no file is created or truncated, and the user is told
                    // instead.
                    try
                    {
                        serializer.Serialize(memSaveStream, BinarySaveFile);
                    }
                    catch (OutOfMemoryException)
                    {
                        success = false;
                    }

                    if (success)
                    {
                        // The whole serialized buffer is copied into one array before compression,
                        // so the memory stream's contents and this copy are held in memory at the
                        // same time.
                        byte[] byteStream = new byte[memSaveStream.Length];

                        memSaveStream.Position = 0;

                        memSaveStream.Read(byteStream, 0, byteStream.Length);

                        saveStream = new System.IO.FileStream(filename, FileMode.Create);

                        // leaveOpen is true, so closing the gzip stream does not close the file
                        // stream. The finally block closes gzip first, so the compressed trailer
                        // is written before the file is closed.
                        gzCompressionStream = new GZipStream(saveStream, CompressionMode.Compress, true);

                        gzCompressionStream.Write(byteStream, 0, byteStream.Length);

                    }
                    else
                    {
                        // The message is the only outcome; the method then returns normally
                        // without writing a file.
                        MessageBoxEx.Show("There is not enough memory to save", "Save Failed", MessageBoxButtons.OK);
                    }
                }
                else
                {
                    ArtDataSet.SaveFileTypes.SaveDatabaseFormat_1_6_0_Proto BinarySaveFile =
                        new ArtDataSet.SaveFileTypes.SaveDatabaseFormat_1_6_0_Proto(this);

                    // Protobuf exceptions are not caught here; they reach the outer catch and are
                    // wrapped there.
                    Serializer.Serialize(memSaveStream, BinarySaveFile);

                    saveStream = new System.IO.FileStream(filename, FileMode.Create);

                    byte[] byteStream = new byte[memSaveStream.Length];

                    memSaveStream.Position = 0;
                    memSaveStream.Read(byteStream, 0, byteStream.Length);

                    gzCompressionStream = new GZipStream(saveStream, CompressionMode.Compress, true);
                    gzCompressionStream.Write(byteStream, 0, byteStream.Length);
                }

            }
            catch (Exception ex)
            {
                // Out-of-memory errors from anywhere in the try, such as the buffer copy, are
                // reported to the user. The listed serialization-related types, including
                // ProtoException, are wrapped in a SerializationException with the original as the
                // inner exception. Anything else propagates unchanged.
                if (ex is OutOfMemoryException)
                {
                    MessageBoxEx.Show("There is not enough memory to save", "Save Failed", MessageBoxButtons.OK);
                }
                else if (
                           ex is SerializationException ||
                           ex is System.InvalidCastException ||
                           ex is ProtoBuf.ProtoException ||
                           ex is System.InvalidOperationException ||
                           ex is System.ArgumentException
                        )
                {
                    throw new SerializationException("Save Failed. See inner exception.", ex);
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                // Each stream is closed and disposed only if it was created; streams never opened
                // are still null and are skipped.
                if (gzCompressionStream != null)
                {
                    gzCompressionStream.Close();
                    gzCompressionStream.Dispose();
                }


                if (saveStream != null)
                {
                    saveStream.Close();
                    saveStream.Dispose();
                }

                if (memSaveStream != null)
                {
                    memSaveStream.Close();
                    memSaveStream.Dispose();
                }
            }
        }

        #endregion

        #region Load



        /// <summary>
        /// Loads with no settings, which also means any load warnings are not handed back to the
        /// caller.
        /// </summary>
        public void Load(string filename)
        {
            Load(filename, null);
        }




        /// <summary>
        /// Loads database file
        /// </summary>
        /// <param name="filename">relative path of the save file</param>
        /// <param name="settings">Settings for oversize using older save files</param>
        public void Load(string filename, SaveDatabaseSettings_1_5_0 settings)
        {
            // A fresh warning list is created for each load. FixSheetAssignments appends to it,
            // and it is cleared and dropped at the end.
            loadWarnings = new List<string>();

            // FileMode.Open requires the file to exist. The buffered wrapper lets the header bytes
            // be read and the position reset with Seek.
            using (FileStream inStream = new FileStream(filename, FileMode.Open))
            {
                using (BufferedStream buffStream = new BufferedStream(inStream))
                {
                    string fileExtension = Path.GetExtension(filename);

                    object loaded = null;

                    // Globals.ListMissingTools is switched on for the load and reset after the
                    // database has been updated.
                    Globals.ListMissingTools = true;

                    if (fileExtension.ToUpper() == ".TSLR")
                    {

                        using (GZipStream buffStream2 = new GZipStream(buffStream, CompressionMode.Decompress, true))
                        {
                            // .TSLR files skip the header check and are always decompressed and
                            // read as protobuf.
                            loaded = Serializer.Deserialize<ArtDataSet.SaveFileTypes.SaveDatabaseFormat_1_6_0_Proto>(buffStream2);
                        }

                    }
                    else
                    {
                        //To determine which deserializer to use need to check the first three magic bytes
                        //of the stream


                        //Deserialize the object in the file to an object
                        byte[] resultArray = new byte[3];

                        // Read may return fewer than three bytes on a very short file. The array
                        // starts zeroed, so such a file does not match the gzip header.
                        buffStream.Read(resultArray, 0, 3);

                        //Need to reset file stream after reading magic bytes
                        buffStream.Seek(0, SeekOrigin.Begin);

                        // These are the first bytes of a gzip stream: its two identification bytes
                        // and the deflate method. A match means a compressed BinaryFormatter file;
                        // anything else is read as uncompressed SOAP.
                        if (resultArray[0] == 0x1F && resultArray[1] == 0x8B && resultArray[2] == 0x08)
                        {
                            using (GZipStream buffStream2 = new GZipStream(buffStream, CompressionMode.Decompress, true))
                            {
                                BinaryFormatter serializer = new BinaryFormatter();

                                // Both formatters use GenericArtSerializationBinder to resolve the
                                // type names stored in the file.
                                serializer.Binder = new GenericArtSerializationBinder();

                                loaded = serializer.Deserialize(buffStream2);
                            }
                        }
                        else
                        {
                            SoapFormatter serializer = new SoapFormatter();

                            serializer.Binder = new GenericArtSerializationBinder();

                            loaded = serializer.Deserialize(buffStream);

                        }
                    }




                    // Every format must produce an ISaveDatabaseFormat; anything else, including a
                    // null result, is rejected as not a database file.
                    ISaveDatabaseFormat saveObject = loaded as ISaveDatabaseFormat;

                    if (saveObject == null)
                    {
                        throw new InvalidOperationException(
                            "The file selected is not ArtDataBase save file or it has been corrupted.  File Loading could not be completed.");

                    }

                    // Settings is assigned even when null, and before UpdateDatabase, which is
                    // where the loaded object writes its contents into this database.
                    saveObject.Settings = settings;

                    //need to subscribe the fixSheetAssignments method because on add
                    //the entity's sheet number may not exist, so we use the fixSheetAssignments
                    //to fix those mistakes.
                    DataChanged += FixSheetAssignments;

                    //update the database using the serialized object.
                    saveObject.UpdateDatabase(this);

                    //unsubscribe the event handler.
                    DataChanged -= FixSheetAssignments;



                    // Warnings are returned only through settings; with null settings they are
                    // discarded when the list is cleared below.
                    if (settings != null)
                    {
                        settings.Warnings.AddRange(loadWarnings);
                    }

                    Globals.ListMissingTools = false;
                }
            }

            loadWarnings.Clear();
            loadWarnings = null;
        }

        #endregion Load

        #region FixSheetAssignments
        /// <summary>
        /// Changes the sheet assignment for entities in sheets that no longer exist.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <remarks>
        /// This method is specifically designed for use with deserializationobjects.
        /// The deserializing object must subscribe this method to the DataChanged event
        /// prior to any loading, and should unsubscribe the method that once all loading
        /// is completed.  At the very least the deserializing object can unsubscribe at
        /// the completion of the deserializing process.
        /// </remarks>
        private void FixSheetAssignments(object sender, DatabaseChangedEventArgs e)
        {
            // Only Add records are examined; other change types pass through untouched.
            if (e.ChangeRecord.Type == ChangeType.Add)
            {
                ICollection<int> sheets = Globals.GetWorkSheets();

                //the sheet isn't in the list?
                if (sheets.Contains(e.ChangeRecord.Entity.SheetNumber) == false)
                {
                    //save the old one
                    int oldSheet = e.ChangeRecord.Entity.SheetNumber;

                    //get the first sheet in the sheets list
                    IEnumerator<int> enumerator = sheets.GetEnumerator();

                    // The entity goes to the first sheet the collection enumerates. For example,
                    // with sheets {1, 2} and an entity on sheet 5, the entity is moved to sheet 1
                    // and a warning naming sheets 5 and 1 is stored.
                    enumerator.MoveNext();

                    //This will fire the change sheet number change routine which requires that
                    //the CutOrder not be changed.
                    SetSheetNumber(e.ChangeRecord.Entity, enumerator.Current);

                    // The list is created if missing, so an Add raised outside Load while this
                    // handler is attached still records its warning.
                    if (loadWarnings == null)
                    {
                        loadWarnings = new List<string>();
                    }

                    loadWarnings.Add(string.Format("WorkSheet {0} is not defined.  The entity has been placed on WorkSheet {1} instead.", oldSheet, enumerator.Current));

                }



            }
        }
        #endregion


        #endregion

        #region Layer Methods

        #region AllLayers
        /// <summary>
        /// Determines whether the Visible Property of the Layer associated with the entity is true.
        /// </summary>
        /// <param name="e">The entity whose visibility of the layer is to be determined.</param>
        /// <returns>true if visible; false if invisible.</returns>
        private bool IsVisible(Entity e)
        {
            // An entity whose layer is not in LayerSet counts as invisible.
            return this.LayerSet.ContainsKey(e.Layer) ? this.LayerSet[e.Layer].Visible : false;
        }



        /// <summary>
        /// Returns its argument unchanged.
        /// </summary>
        private static int AppendIndex(int i)
        {
            return i;
        }

        /// <summary>
        /// Builds the message for a layer name that already exists, using the entity's layer name.
        /// </summary>
        private static string GetKeyupMessage(Entity e)
        {
            const string output = "A Layer named \"{0}\" already exists in this system.";

            return string.Format(output, e.Layer);
        }

        /// <summary>
        /// Builds the message for when an undo in progress prevents recreating the entity's deleted
        /// layer, using that layer's name.
        /// </summary>
        private static string GetOppMessage(Entity e)
        {
            const string output =
                "The Undo operation is in progress and therefore a new Layer cannot be created to replace the deleted one named \"{0}\"";

            return string.Format(output, e.Layer);
        }


        #endregion AllLayers
        #endregion Working With Layers




    }
}
