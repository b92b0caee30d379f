/*
 * Turns a drawing database into serializable data and later rebuilds a target database from it.
 * The internal constructor reads the worksheet save data and wraps each entity, layer, group and
 * cut-order pair. UpdateDatabase then runs in a fixed order: sheet data, layers, an ID-to-entity
 * library that covers nested subshapes, reattached child contours, groups, links and cut order,
 * and finally the top-level entities, which get new IDs when they clash with the target. Settings
 * and warnings are not serialized, so UpdateDatabase and WarningMessages rely on the list that
 * OnDeserializing creates and on Settings assigned after loading. SimpleTextData_1_6_0 and
 * ToolPathData_1_5_1 do the same round trip for text objects and tool paths.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using ArtCAD;
using CydeDor;
using ArtCollections;
using ArtTouch;
using ArtTouch.Collections;
using SettingsData;

namespace ArtDataSet.SaveFileTypes
{
   /// <summary>
   /// Snapshot of one database in the 1.6.0 layout. Entities, groups and cut order are held as
   /// ID-based data records, so they can be stored after the source database is gone and are
   /// resolved back to objects when the snapshot is applied.
   /// </summary>
   [Serializable]
   public class SaveDatabaseFormat_1_6_0 : ISaveDatabaseFormat
   {
      /*****************************************************************************/
      #region Initialization

      internal SaveDatabaseFormat_1_6_0(ArtTSDataBase tsdb)
      {
         // The worksheet data is captured when saving. UpdateDatabase applies it again only when
         // it is present and the settings allow it.
         sheets = SettingsData.Globals.GetWorkSheetSaveData();

         // Copy entities, groups, layers etc into internal variables so that
         // they persist and can be saved (Serialized) even after the deletion
         // of the ArtTSDataBase object.
         StoreDatabase(tsdb);
      }

      /// <summary>
      /// Leaves the containers empty and sheets null, so UpdateDatabase skips the sheet step and
      /// adds nothing unless fields are filled by deserialization.
      /// </summary>
      public SaveDatabaseFormat_1_6_0()
      {
      }

      /// <summary>
      /// Copies an ArtTSDataBase so that it is compatible with serialization
      /// </summary>
      /// <param name="tsdb">The ArtTSDataBase object to copy</param>
      private void StoreDatabase(ArtTSDataBase tsdb)
      {
         // Save the entities
         Entity curEntity = null;
         // Enumerating the database yields its entities. Every wrapper gets the same links list;
         // this class never adds to that list itself and only hands it on here.
         foreach (Entity ent in tsdb)
         {
            curEntity = ent;
            EntityData_1_6_0 ed = new EntityData_1_6_0(curEntity, links);
            entities.Add(ed);
         }

         // Save the layers
         foreach (Layer lay in tsdb.LayerSetDictionary.Values)
         {
            // Layers are kept as the Layer objects themselves, not as data records. UpdateDatabase
            // therefore accepts both Layer and Layer_1_6_0 items.
            layers.Add(lay);
         }

         // Save the groups
         foreach (Group group in tsdb.Groups)
         {
            GroupData_1_4_1 gd = new GroupData_1_4_1(group);                       
            groups.Add(gd);
         }

         // Save the cut order
         foreach (KeyValuePair<Entity, int> kvp in tsdb.CutOrder)
         {
            // Cut order is stored by entity ID rather than by reference. An entity with ID 42 and
            // value 2 is saved as DictionaryEntry(42, 2) and is looked up again through the entity
            // library on load.
            cutOrder.Add(
               new DictionaryEntry(
                  kvp.Key.EntityID, kvp.Value));
         }
         
      }

      /// <summary>
      /// Constructors and field initializers do not run during deserialization, and NonSerialized
      /// fields come back null. Without this step, adding a warning during UpdateDatabase would
      /// fail.
      /// </summary>
      [OnDeserializing]
      private void OnDeserializing(StreamingContext context)
      {
         // Initialize objects that are not automatically initialized
         warnings = new List<string>();
      }

      #endregion Initialization
      /*****************************************************************************/
      #region Internal data

      // The containers for all of the stored entities
      private ArrayList entities = new ArrayList(), groups = new ArrayList(),
                        cutOrder = new ArrayList(),
                        layers = new ArrayList();

      /// <summary>
      /// OptionalField lets data saved without these fields still deserialize, leaving them null.
      /// UpdateDatabase checks both links and sheets for null.
      /// </summary>
      [OptionalField]
      private ArrayList links = new ArrayList();

      [OptionalField]
      private MaterialSetSaveData_1_5_0 sheets;

      #endregion Internal data
      /*****************************************************************************/

      public IEnumerable<string> WarningMessages
      {
         // Returns a copy so callers cannot change the internal warning list.
         get { return new List<string>(warnings); }
      }

      #region ISaveDatabaseFormat Members

      /// <summary>
      /// Not serialized, so after loading it is null unless assigned. UpdateDatabase treats null
      /// like the defaults: sheet data is applied and orphans are restored.
      /// </summary>
      SaveDatabaseSettings_1_5_0 ISaveDatabaseFormat.Settings
      {
         get { return saveSettings; }
         set { saveSettings = value; }
      }

      void ISaveDatabaseFormat.UpdateDatabase(ArtTSDataBase arttsdb)
      {
         // The sheet step runs when saved sheet data exists and settings are null or allow it. If
         // applying the sheets fails, the method returns at once, adds no warning and leaves the
         // database untouched.
         if (null != sheets &&
            (null == saveSettings || saveSettings.UpdateSheetData) &&
            !SettingsData.Globals.SetWorkSheetData(sheets))
            return;

         // Any failure below that is a serialization, cast or invalid-operation error is rewrapped
         // as InvalidOperationException; other exceptions are rethrown unchanged.
         try
         {
            // Reinitialize the layers
            bool atpLoaded = SettingsData.Globals.IsATPLoaded;
            Layer layerToAdd;
            SettingsData.ToolShopDataSet.LayerLibraryRow layersRow = null;
            foreach (object obj in layers)
            {
               // Items may be Layer_1_6_0 records, which are converted, or Layer objects, which
               // are used directly.
               layerToAdd = obj as Layer_1_6_0 != null ?
                  new Layer((Layer_1_6_0)obj) :
                  ((Layer)obj);
               // A layer whose name already exists in the target keeps the existing entry; the
               // saved layer with that name is not added to the dictionary.
               if (!arttsdb.LayerSetDictionary.ContainsKey(layerToAdd.Name))
                  arttsdb.LayerSetDictionary.Add(layerToAdd.Name, layerToAdd);

               if (atpLoaded)
               {
                  // The library row is looked up by name, material and thickness, with a null or
                  // empty material searched as "<unspecified>". For example, a layer "Cut" with
                  // material "" and thickness 0.5 is searched as ("Cut", "<unspecified>", 0.5).
                  layersRow = arttsdb.LayersLibrary.DataSetFind(
                     layerToAdd.Name, null == layerToAdd.Material ||
                     (null != layerToAdd.Material && string.Empty ==
                     layerToAdd.Material) ? "<unspecified>" :
                     layerToAdd.Material, layerToAdd.Thickness);
                  // A matching row is left as it is, so the saved layer's properties never
                  // overwrite existing library entries.
                  if (null != layersRow)
                     continue;

                  // The new row is always created as a Cutting layer, whatever the saved layer
                  // was. The material written next is the saved value itself, so a null or empty
                  // material is stored as is rather than as "<unspecified>".
                  layersRow = arttsdb.LayersLibrary.DataSetAdd(
                     new Layer(layerToAdd.Name, LayerType.Cutting));
                  layersRow.Material = layerToAdd.Material;
                  layersRow.Thickness = layerToAdd.Thickness;
                  // A null template is stored as an empty string; otherwise a fresh string with
                  // the same characters is used.
                  layersRow.ToolpathingTemplate =
                     null != layerToAdd.ToolpathingTemplate ? new
                     string(layerToAdd.ToolpathingTemplate.ToCharArray()) :
                     string.Empty;
                  layersRow.Visible = layerToAdd.Visible;
                  layersRow.Locked = layerToAdd.Locked;
                  layersRow.InvertShapes = layerToAdd.InvertShapes;
                  layersRow.Import = layerToAdd.Import;
                  layersRow.Hierarchy = layerToAdd.Hierarchy;
               }

            }

            // Create and initialize the box from which all the other entities
            // can be obtained
            List<EntityData_1_6_0> unaddedChildEntities =
               new List<EntityData_1_6_0>();
            // Maps each ID to its entity, covering top-level shapes and every nested hole, open
            // contour and component. Groups, links and cut order all resolve their IDs through
            // this map.
            Dictionary<int, Entity> entityLibrary =
               new Dictionary<int, Entity>();
            List<Entity> topLevelEntities = new List<Entity>();

            // Cycle through the entities making sure that the entities' default
            // values are set
            // Loop does does the following:
            // 1) makes sure they are unique
            // 2) makes sure every entity in the library is top-level
            Entity entity;
            // Entries flagged as orphaned are set aside until every top-level shape and its
            // subshapes are in the library, so they can find their parents in the next pass.
            foreach (EntityData_1_6_0 entityData in entities)
            {
               if (entityData.IsOrphaned())
                  unaddedChildEntities.Add(entityData);
               else
               {
                  entity = entityData.GetEntity();
                  // A second top-level entity with an ID already in the library is not restored; a
                  // warning carrying that ID is recorded instead.
                  if (entityLibrary.ContainsKey(entity.EntityID))
                     warnings.Add(m.bl(853808063) + entity.EntityID);
                  else
                  {
                     topLevelEntities.Add(entity);

                     // Add top level shape and its subshape to the library
                     entityLibrary.Add(entityData.GetEntityID(), entity);
                     ClosedShape cShape = entity as ClosedShape;
                     if (null != cShape)
                     {
                        // Dictionary.Add throws ArgumentException if a subshape ID is already
                        // present. That type is not one the catch block rewraps, so it propagates
                        // unchanged.
                        foreach (ClosedShape csHole in cShape.Holes)
                           entityLibrary.Add(csHole.EntityID, csHole);
                        foreach (OpenContour ocShape in cShape.OpenContours)
                           entityLibrary.Add(ocShape.EntityID, ocShape);
                     }
                     else
                     {
                        // A complex shape is basically a tree structure, so
                        // breadth first search is used to reconstruct it
                        IComplexShape parent = entity as IComplexShape;
                        if (null != parent)
                        {
                           // Works as a FIFO queue. The first level of components is handled
                           // inline, and every nested complex shape is queued for the loop below.
                           List<IComplexShape> below =
                              new List<IComplexShape>();
                           IComplexShape child;
                           foreach (Entity childEnt in parent.ComponentShapes)
                           {
                              entityLibrary.Add(childEnt.EntityID, childEnt);
                              if (childEnt is ClosedShape)
                              {
                                 ClosedShape closedChild = (ClosedShape)childEnt;
                                 foreach (ClosedShape csHole in
                                    closedChild.Holes)
                                    entityLibrary.Add(csHole.EntityID, csHole);
                                 foreach (OpenContour ocChild in
                                    closedChild.OpenContours)
                                    entityLibrary.Add(
                                       ocChild.EntityID, ocChild);
                              }
                              else if (childEnt is IComplexShape)
                                 below.Add(childEnt as IComplexShape);
                           }
                           // Breadth-first walk. Suppose complex shape A holds complex B and
                           // closed C: C and its holes and contours go in during the first loop, B
                           // is queued, and B's components are added here.
                           while (0 < below.Count)
                           {
                              child = below[0];
                              below.RemoveAt(0);
                              foreach (Entity childEnt in child.ComponentShapes)
                              {
                                 entityLibrary.Add(childEnt.EntityID, childEnt);
                                 if (childEnt is ClosedShape)
                                 {
                                    ClosedShape closedChild = (ClosedShape)childEnt;
                                    foreach (ClosedShape csHole in
                                       closedChild.Holes)
                                       entityLibrary.Add(
                                          csHole.EntityID, csHole);
                                    foreach (OpenContour ocChild in
                                       closedChild.OpenContours)
                                       entityLibrary.Add(
                                          ocChild.EntityID, ocChild);
                                 }
                                 else if (childEnt is IComplexShape)
                                    below.Add(childEnt as IComplexShape);
                               }
                           }
                        }
                     }
                  }
               }
            }

            // Add the child entities to their respective parents
            foreach (EntityData_1_6_0 entityData in unaddedChildEntities)
               if (entityLibrary.ContainsKey(entityData.GetParentID()))
               {
                  // The parent is cast to ClosedShape, and any child that is not a ClosedShape is
                  // cast to OpenContour. A wrong type raises InvalidCastException, which the catch
                  // block rewraps.
                  Entity child = entityData.GetEntity();
                  ClosedShape cShape = child as ClosedShape;
                  if (null == cShape)
                     ((ClosedShape)entityLibrary[
                        entityData.GetParentID()]).OpenContours.Add(
                        (OpenContour)child);
                  else
                     ((ClosedShape)entityLibrary[entityData.GetParentID()]).
                        Holes.Add(cShape);
               }
               else
                  if (null == saveSettings || saveSettings.RestoreOrphans)
                  {
                     // When the parent is missing and orphans may be restored (the default), the
                     // child becomes a top-level entity. Otherwise the InvalidOperationException
                     // below ends the whole update through the catch block.
                     Entity orphan = entityData.GetEntity();
                     entityLibrary.Add(entityData.GetEntityID(), orphan);
                     topLevelEntities.Add(orphan);
                  }
                  else
                     throw new InvalidOperationException(
                        m.bl(853807151));

            // Reconstruct the groups
            List<IList<Entity>> entityGroups = new List<IList<Entity>>();
            foreach (object grp in groups)
            {
               // GetGroup resolves member IDs through the library. Groups that end up with no
               // members are dropped.
               IList<Entity> entityGroup =
                  ((GroupData_1_4_1)grp).GetGroup(entityLibrary);
               if (entityGroup.Count > 0)
                  entityGroups.Add(entityGroup);
            }

            // Link the entities
            List<LinkData> links = new List<LinkData>();
            // Null when the saved data predates the links field.
            if (null != this.links)
               foreach (object obj in this.links)
               {
                  try
                  {
                     // Each link resolves two vertex shapes, plus optional start and end entities
                     // where -1 means none. A missing ID throws KeyNotFoundException, which skips
                     // only this link and records a warning.
                     LinkData_1_5_0 ld = (LinkData_1_5_0)obj;
                     links.Add(ld.GetLink(
                        (ClosedShape)entityLibrary[ld.GetVertex1ID()],
                        (ClosedShape)entityLibrary[ld.GetVertex2ID()],
                        -1 == ld.GetLinkStartID() ?
                           null : entityLibrary[ld.GetLinkStartID()],
                        -1 == ld.GetLinkEndID() ?
                           null : entityLibrary[ld.GetLinkEndID()]));
                  }
                  catch (System.Collections.Generic.KeyNotFoundException)
                  {
                     // Most likely linked shape objects were orphaned
                     warnings.Add(
                        m.bl(853807116));
                  }
               }

            // Reconstruct cut order
            List<KeyValuePair<Entity, int>> cutOrder =
               new List<KeyValuePair<Entity, int>>();
            // Built lazily, and only the first time a cut-order ID is missing from entityLibrary.
            Dictionary<int, Entity> uniqueEntityLibrary = null;
            foreach (DictionaryEntry entry in this.cutOrder)
            {
               int entityID = (int)entry.Key;
               if (!entityLibrary.ContainsKey(entityID))
               {
                  // Check for unique library
                  if (null == uniqueEntityLibrary)
                     uniqueEntityLibrary = CreateUniqueEntityLibrary(entityLibrary);

                  // An ID found in neither library drops that cut-order entry and records a
                  // warning.
                  if (uniqueEntityLibrary.ContainsKey(entityID))
                     cutOrder.Add(new KeyValuePair<Entity, int>(
                        uniqueEntityLibrary[entityID],
                        (int)entry.Value));
                  else
                     warnings.Add(m.bl(853807116));
               }
               else
               {
                  cutOrder.Add(new KeyValuePair<Entity, int>(
                     entityLibrary[entityID],
                     (int)entry.Value));
               }
            }
            #region Add the entities to ArtTSDataBase
            // Finally, add the entities, links, groups, and ctoolpath settings to
            // ArtTSDataBase

            foreach (Entity ent in topLevelEntities)
            {
               // Top-level entities must be unique
               if (null == ent.OutsideShape)
               {
                  // Only entities with no OutsideShape are added. Every subshape whose ID is
                  // already used in the target gets a new ID before its parent is checked.
                  ClosedShape closed = ent as ClosedShape;
                  if (null != closed)
                  {
                     foreach (ClosedShape closedHole in closed.Holes)
                        if (null != arttsdb[closedHole.EntityID])
                           closedHole.AllocateNewID();
                     foreach (OpenContour open in closed.OpenContours)
                        if (null != arttsdb[open.EntityID])
                           open.AllocateNewID();
                  }
                  else
                  {
                     IComplexShape complex = ent as IComplexShape;
                     if (null != complex)
                     {
                        // Same breadth-first walk as the load pass, here used to renumber clashing
                        // component IDs at every depth.
                        List<IComplexShape> breadthFirstSearch = new List<IComplexShape>();
                        breadthFirstSearch.Add(complex);
                        while (0 < breadthFirstSearch.Count)
                        {
                           foreach (Entity ce in breadthFirstSearch[0].ComponentShapes)
                           {
                              if (null != arttsdb[ce.EntityID])
                                 ce.AllocateNewID();
                              IComplexShape cce = ce as IComplexShape;
                              if (null != cce)
                                 breadthFirstSearch.Add(cce);
                              else
                              {
                                 ClosedShape closed2 = ce as ClosedShape;
                                 if(null != closed2)
                                 {
                                    foreach (ClosedShape closedHole in closed2.Holes)
                                       if (null != arttsdb[closedHole.EntityID])
                                          closedHole.AllocateNewID();
                                    foreach (OpenContour open in closed2.OpenContours)
                                       if (null != arttsdb[open.EntityID])
                                          open.AllocateNewID();
                                 }
                              }
                           }
                           // The front item is removed only after its components have been
                           // scanned, so items appended during the scan wait their turn.
                           breadthFirstSearch.RemoveAt(0);
                        }
                     }
                  }

                  // Renumbering is safe for groups, links and cut order because they hold entity
                  // references rather than IDs.
                  if (null != arttsdb[ent.EntityID])
                     ent.AllocateNewID();
                  arttsdb.Add(ent);
               }
            }

            // Groups and links are applied only after all entities have been added, so every
            // member they reference is already in the database.
            foreach (IList<Entity> group in entityGroups)
               arttsdb.Group(group);

            foreach (LinkData link in links)
               arttsdb.Link(link);

            // Entities keep track of the number of cpasses done per entity. If this
            // entity makes it eligible for cpasses this should be taken into account
            for (int CutOrdCnt = cutOrder.Count - 1; CutOrdCnt >= 0; CutOrdCnt--)
            {
               // Drops entries whose value has reached the entity's tool-path count. An entity
               // with 3 tool paths is dropped at value 3 and kept at value 2. The loop runs
               // backward so RemoveAt does not shift entries not yet checked.
               if (cutOrder[CutOrdCnt].Key.GetToolPaths().Count <= cutOrder[CutOrdCnt].Value)
                  cutOrder.RemoveAt(CutOrdCnt);
            }

            arttsdb.SetCutOrder(cutOrder);
            #endregion 
         }
         catch (Exception e)
         {
            // These three exception types, including the orphan error thrown above, are reported
            // as a single InvalidOperationException with the original as its inner exception.
            if (e is SerializationException ||
               e is System.InvalidOperationException ||
               e is System.InvalidCastException)
               throw new System.InvalidOperationException(
                  m.bl(853807184), e);

            throw;
         }
      }
      #endregion

      /// <summary>
      /// Rebuilds a map by walking every library entity and all of its holes, open contours and
      /// components, keyed by each entity's current EntityID. Top-level entries in entityLibrary
      /// are keyed by the saved ID from GetEntityID instead, so the two maps can differ. A repeated
      /// ID keeps the first entity and skips later ones instead of throwing.
      /// </summary>
      private static Dictionary<int, Entity> CreateUniqueEntityLibrary(
         Dictionary<int, Entity> entityLibrary)
      {
         Dictionary<int, Entity> newEntityLibrary =
            new Dictionary<int, Entity>();
         List<Entity> toAdd = new List<Entity>(entityLibrary.Values);

         while (0 < toAdd.Count)
         {
            Entity ent = toAdd[0];
            toAdd.RemoveAt(0);

            // Skipping repeats also stops subshapes already reached through another path from
            // being walked twice.
            if (newEntityLibrary.ContainsKey(ent.EntityID))
               continue;

            newEntityLibrary.Add(ent.EntityID, ent);

            // Add the subshapes
            ClosedShape cShape = ent as ClosedShape;
            if (null != cShape)
            {
               foreach (ClosedShape hole in cShape.Holes)
                  toAdd.Add(hole);
               foreach (OpenContour ocShape in cShape.OpenContours)
                  toAdd.Add(ocShape);
            }
            else
            {
               IComplexShape complex = ent as IComplexShape;
               if (null != complex)
                  toAdd.AddRange(complex.ComponentShapes);
            }
         }

         return newEntityLibrary;
      }

      #region Internal data 

      /// <summary>
      /// Saved settings to control how ISaveDatabaseObject implementer
      /// writes internal ArtTSDataBase object to data set
      /// </summary>
      [NonSerialized]
      private SaveDatabaseSettings_1_5_0 saveSettings;

      /// <summary>
      /// Warnings to display to the user after the opening of the file
      /// </summary>
      [NonSerialized]
      private List<string> warnings;

      #endregion Internal data
   }

   /// <summary>
   /// Plain holder of load options, each of which defaults to true. UpdateDatabase reads
   /// UpdateSheetData and RestoreOrphans.
   /// </summary>
   public class SaveDatabaseSettings_1_5_0
   {
      public SaveDatabaseSettings_1_5_0() { }

      public bool UpdateSheetData
      {
         get { return updateSheetData; }
         set { updateSheetData = value; }
      }
      public bool IgnoreLayerConflicts
      {
         get { return ignoreLayerConflicts; }
         set { ignoreLayerConflicts = value; }
      }
      public bool RestoreOrphans
      {
         get { return restoreOrphans; }
         set { restoreOrphans = value; }
      }
      public List<string> Warnings{get{return warnings;}}

      private bool restoreOrphans = true,
         ignoreLayerConflicts = true, updateSheetData = true;
      private List<string> warnings = new List<string>();
   }

   /// <summary>
   /// Serializable copy of a SimpleText: its letter shapes as entity data records, its text and
   /// font metrics, and its raw tool paths as ToolPathData_1_5_1 records.
   /// </summary>
   [Serializable]
   internal sealed class SimpleTextData_1_6_0
   {
      #region Initialization

      /// <summary>
      /// The same processedEntities list is passed to every letter shape and tool-path record.
      /// </summary>
      public SimpleTextData_1_6_0(SimpleText simpleText, ArrayList processedEntities)
      {
         foreach (Entity entity in simpleText.LetterShapes)
            letterShapes.Add(new EntityData_1_6_0(entity, processedEntities));
         strText = simpleText.Text;
         strFont = simpleText.FontName;
         styleID = simpleText.ArtCadStyleID;
         length = simpleText.Length;
         rotAngle = simpleText.Angle;
         obliqueAng = simpleText.ObliqueAngle;
         baselineLength = simpleText.BaselineLength;
         relativeXScale = simpleText.RelativeXScale;
         height = simpleText.Height;
         fontStyle = simpleText.FontStyle;
         baseLocation = simpleText.BaseLocation;
         foreach (ToolPath tp in simpleText.RawTextToolPaths)
            rawTextToolPaths.Add(
               new ToolPathData_1_5_1(tp, processedEntities));
      }
      public SimpleTextData_1_6_0() { }

      #endregion Initialization
      /*****************************************************************************/
      #region Internal data

      private ArrayList letterShapes = new ArrayList();
      private string strText = string.Empty, strFont = string.Empty;
      private int styleID, length;
      private double rotAngle, obliqueAng, baselineLength,
                     relativeXScale, height;
      private FontStyle fontStyle;
      private DPoint2D baseLocation;
      private ArrayList rawTextToolPaths = new ArrayList();

      #endregion Internal data
      /*****************************************************************************/

      internal SimpleText GetSimpleText()
      {
         // Rebuilds the text object. The font is set before the metrics, the metrics go through
         // the Unprotected setters, and the text is scaled to its field only after all values are
         // in place.
         SimpleText simpleText = new SimpleText();
         {
            foreach (EntityData_1_6_0 letterShape in letterShapes)
               simpleText.LetterShapes.Add(
                  letterShape.GetEntity());
            simpleText.Text = strText;
            simpleText.SetFont(strFont);
            simpleText.ArtCadStyleID = styleID;
            simpleText.Length = length;
            simpleText.Angle = rotAngle;
            simpleText.ObliqueAngle = obliqueAng;
            simpleText.SetBaseLengthUnprotected(baselineLength);
            simpleText.SetRelativeXScaleUnprotected(relativeXScale);
            simpleText.SetHeightUnprotected(height);
            simpleText.SetFontStyleUnprotected(fontStyle);
            simpleText.SetBaseLocationUnprotected(baseLocation);
            foreach (ToolPathData_1_5_1 rtp in rawTextToolPaths)
               simpleText.RawTextToolPaths.Add(
                  (LinearToolPath)rtp.GetToolPath(simpleText));
         }
         simpleText.ScaleSimpleTextToField(true);
         return simpleText;
      }
   }

   /// <summary>
   /// Serializable tool path. It holds the segment list plus either linear data or engraving data,
   /// which decides the tool path type rebuilt on load.
   /// </summary>
   [Serializable]
   internal sealed class ToolPathData_1_5_1
   {
      #region Initialization

      public ToolPathData_1_5_1(ToolPath toolpath, ArrayList processedEntities)
      {
         // The segments are copied apart from the type-specific data; GetToolPath appends them
         // after the base object is created.
         segments.AddRange(toolpath);
         LinearToolPath linearTP = toolpath as LinearToolPath;
         if (null != linearTP)
            linearToolpathData =
               new LinearToolPathData_1_5_1(linearTP, processedEntities);
         else
         {
            Engraving engraveObj = toolpath as Engraving;
            // A tool path that is neither linear nor an engraving cannot be stored and raises
            // SerializationException.
            if (null == engraveObj)
               throw new SerializationException(
                  m.bl(853808026));
            engravingData = new EngravingData_1_5_1(engraveObj);
         }
         isCleanupPass = toolpath.IsCleanupPass;
      }
      public ToolPathData_1_5_1() { }

      #endregion Initialization
      /*****************************************************************************/
      #region Internal data

      private LinearToolPathData_1_5_1 linearToolpathData;
      private EngravingData_1_5_1 engravingData;
      /// <summary>
      /// Older data without this field loads with false.
      /// </summary>
      [OptionalField]
      private bool isCleanupPass;
      private ArrayList segments = new ArrayList();

      #endregion Internal data
      /*****************************************************************************/

      public ToolPath GetToolPath(Entity entity)
      {
         // The linear record takes precedence. If neither record is present, the data is invalid
         // and SerializationException is thrown.
         ToolPath tp;
         Engraving engraving = null;
         if (null != linearToolpathData)
            tp = linearToolpathData.GetLinearToolPath(entity);
         else if (null != engravingData)
         {
            Engraving eng = engravingData.GetEngraving();
            tp = engraving = eng;
         }
         else
            throw new SerializationException(
               m.bl(853808026));

         foreach (DSegment2D seg in segments)
            tp.Add(seg);

         // An engraving that comes back with no segment types gets one Ordinary type for each
         // segment, so 4 segments give 4 Ordinary entries and the two lists stay the same length.
         if (null != engraving && 0 == engraving.SegmentTypes.Count)
            for (int cnt = 0; cnt < engraving.Count; cnt++)
               engraving.SegmentTypes.Add(SegmentType.Ordinary);

         // Restored last, after all segments have been added.
         tp.IsCleanupPass = isCleanupPass;
         return tp;
      }
   }
}
