using System;
using System.Collections.Generic;
using CaldaRen;
using CydeDor;
using CaldaRen.DelegateTypes;
using ArtCollections;
namespace ArtDataSet
{
	public partial class ArtTSDataBase:IEnumerable<Entity>,IDisposable
	{
		#region LayerSet Collection Get Methods
		public IEnumerable<Entity> EntitiesVisible(IEnumerable<Entity> entityList) {
			IEnumerable<Entity> listToFilter = entityList;
			// Every entity's layer must already be in LayerSet, which AddLayerData ensures for
			// entities added here.
			return DelegateFunctions.Filter(listToFilter, (e) => LayerSet[e.Layer].Visible);
		}
		///<summary>this function gets all entities in the collection that are associated with the argument layer</summary>
		public IEnumerable<Entity> EntitiesOnLayer(IEnumerable<Entity> entityList, String layer) {
			return DelegateFunctions.Filter(entityList,  (e) => e.Layer.ToUpper() == layer.ToUpper());
		}
		///<summary>this function gets all entities in the collection that are associated with any one of the layers in
		/// the parameter set
		///</summary>
		public IEnumerable<Entity> EntitiesOnLayers(IEnumerable<Entity> entityList, params String[] layers) {
			// The caller's array is upper-cased in place. Null entries stay null and never match,
			// since Array.Find returns null only when nothing matches.
			for (int i = 0; i < layers.Length; i++) { if (layers[i] != null) layers[i] = layers[i].ToUpper(); }
			return DelegateFunctions.Filter(entityList, (e) => Array.Find(layers, (s) => s == e.Layer.ToUpper()) != null);
		}
		public IEnumerable<Entity> EntitiesOnSheetNumber(Int32 sheetNumber) {
			// The values are copied to a list, so the filter works on the registry as it was at
			// call time.
			List<Entity> list = new List<Entity>(this.entities.Values);
			return DelegateFunctions.Filter(list, (e) => e.SheetNumber == sheetNumber);
		}
		public IEnumerable<Entity> ChildEntitiesOnSheetNumber(Int32 sheetNumber) {
			List<Entity> list = new List<Entity>(this.childEntities.Values);
			return DelegateFunctions.Filter(list, (e) => e.SheetNumber == sheetNumber);
		}
		#endregion

		/// <summary>This version of the add routine will simply extract all the closed paths out of a set of unmerged
		/// line vertices
		/// </summary>
		/// <param name="list">the list of segments (with their layers) to add </param>
		/// <param name="tolerance">the minimum distance between disconnected segments to treat as connected</param>
		/// <returns>a list of the Entity objects created</returns>
		public IList<Entity> Add(IList<KeyValuePair<DSegment2D, String>> list, double tolerance) {
			IList<Entity> retList = new List<Entity>();
			// RemoveDuplicates rewrites the caller's list in place, so the list must be writable.
			if (SettingsData.Globals.CleanUpOnImport) RemoveDuplicates(list);
			// Layers keep their first-seen order, so entities are created in import order.
			OrderedDictionary<String, List<DSegment2D>> segmentsByLayer = new OrderedDictionary<String, List<DSegment2D>>();
			foreach (KeyValuePair<DSegment2D, String> pair in list) {
				if (!segmentsByLayer.ContainsKey(pair.Value)) {
					segmentsByLayer.Add(pair.Value, new List<DSegment2D>());
				}
				segmentsByLayer[pair.Value].Add(pair.Key);
			}
			foreach (KeyValuePair<String, List<DSegment2D>> layerPair in segmentsByLayer) {
				List<DSegment2D> remaining = layerPair.Value;
				while (remaining.Count > 0) {
					List<DSegment2D> perim = new List<DSegment2D>();
					perim.Add(remaining[0]);
					remaining.RemoveAt(0);
					DPoint2D endPoint = perim[0].P2;
					// Only the next segment in list order is tried. A segment that connects but
					// sits later in the list starts a perimeter of its own, so the input order
					// decides which shapes come out.
					while (remaining.Count > 0 && endPoint.IsWithinDistance(remaining[0].P1, tolerance)) {
						perim.Add(remaining[0]);
						endPoint = remaining[0].P2;
						remaining.RemoveAt(0);
					}
					// MakeNew may return null. Those segments are consumed but no entity is made
					// from them.
					Entity newEntity = Entity.MakeNew(perim, tolerance);
					if (newEntity != null) {
						// Segments are chained only within their source layer, even when every
						// result is moved to the default layer.
						newEntity.Layer = SettingsData.Globals.MergeToDefaultLayer ? SettingsData.Globals.DefaultLayer : layerPair.Key;
						Add(newEntity);
						retList.Add(newEntity);
					}
				}
			}
			return retList;
		}
		///<summary>This method will try to remove duplicate entries in a list of string/segment pairs due to the polyline bizarreness with the duplicate first and last vertices</summary>
		private static void RemoveDuplicates(IList<KeyValuePair<DSegment2D, String>> list) {
			//use a hashtable for a more efficient lookup
			//first build an ad hoc hash structure which maps 3D points to hash sets of 3D points
			//so, given a map of Layer -> P1 -> Hash(P2).
			Dictionary<String, Dictionary<DPoint3D, HashSet<DPoint3D>>> traceMap = new Dictionary<String, Dictionary<DPoint3D, HashSet<DPoint3D>>>();
			//representing the already found Arcs
			//Layer --> P1 --> P2 --> bulge{}
			Dictionary<String, Dictionary<DPoint3D, Dictionary<DPoint3D, HashSet<Double>>>> arcMap = new Dictionary<string, Dictionary<DPoint3D, Dictionary<DPoint3D, HashSet<double>>>>();
			List<KeyValuePair<DSegment2D, String>> parsingList = new List<KeyValuePair<DSegment2D, String>>();
			foreach (KeyValuePair<DSegment2D, String> segPair in list) {
				DArc2D ncArc = segPair.Key as DArc2D;
				if (ncArc != null) {
					#region ArcParsing
					if (arcMap.ContainsKey(segPair.Value)) {
						Dictionary<DPoint3D, Dictionary<DPoint3D, HashSet<Double>>> layerMap = arcMap[segPair.Value];
						DPoint3D xP1 = ncArc.P13D;
						if (layerMap.ContainsKey(xP1)) {
							Dictionary<DPoint3D, HashSet<Double>> xMap = layerMap[xP1];
							DPoint3D xP2 = ncArc.P23D;
							if (xMap.ContainsKey(xP2)) {
								HashSet<Double> N = xMap[xP2];
								Double r = ncArc.Bulge;
								// An arc counts as a duplicate only when layer, P1, P2 and bulge
								// are all equal. Bulge is compared as an exact double.
								if (!N.Contains(r)) {
									N.Add(r);
									parsingList.Add(segPair);
								}
							} else {
								HashSet<Double> N = new HashSet<Double>();
								N.Add(ncArc.Bulge);
								xMap.Add(xP2, N);
								parsingList.Add(segPair);
							}
						} else {
							Dictionary<DPoint3D, HashSet<Double>> xMap = new Dictionary<DPoint3D,HashSet<Double>>();
							HashSet<Double> N = new HashSet<Double>();
							N.Add(ncArc.Bulge);
							xMap.Add(ncArc.P23D, N);
							layerMap.Add(xP1, xMap);
							parsingList.Add(segPair);
						}
					} else {
						Dictionary<DPoint3D, Dictionary<DPoint3D, HashSet<Double>>> layerMap = new Dictionary<DPoint3D, Dictionary<DPoint3D, HashSet<double>>>();
						Dictionary<DPoint3D, HashSet<Double>> xMap = new Dictionary<DPoint3D,HashSet<Double>>();
						HashSet<Double> N = new HashSet<Double>();
						N.Add(ncArc.Bulge);
						xMap.Add(ncArc.P23D, N);
						layerMap.Add(ncArc.P13D, xMap);
						arcMap.Add(segPair.Value, layerMap);
						parsingList.Add(segPair);
					}
					#endregion
				} else {
					#region LineParsing
					if (traceMap.ContainsKey(segPair.Value)) {
						Dictionary<DPoint3D, HashSet<DPoint3D>> layerMap = traceMap[segPair.Value];
						if (layerMap.ContainsKey(segPair.Key.P13D)) {
							HashSet<DPoint3D> hash = layerMap[segPair.Key.P13D];
							// A line counts as a duplicate only on the same layer with the same P1
							// and P2 in the same direction. A reversed copy is kept.
							if (hash.Contains(segPair.Key.P23D)) continue;
							hash.Add(segPair.Key.P23D);
							parsingList.Add(segPair);
						} else {
							HashSet<DPoint3D> hash = new HashSet<DPoint3D>();
							hash.Add(segPair.Key.P23D);
							layerMap.Add(segPair.Key.P13D, hash);
							parsingList.Add(segPair);
						}
					} else {
						Dictionary<DPoint3D, HashSet<DPoint3D>> layerMap = new Dictionary<DPoint3D, HashSet<DPoint3D>>();
						HashSet<DPoint3D> hash = new HashSet<DPoint3D>();
						hash.Add(segPair.Key.P23D);
						layerMap.Add(segPair.Key.P13D, hash);
						traceMap.Add(segPair.Value, layerMap);
						parsingList.Add(segPair);
					}
					#endregion
				}
			}
			// Only first occurrences survive, in their original order.
			list.Clear();
			foreach (KeyValuePair<DSegment2D, String> pair in parsingList) {
				list.Add(pair);
			}
		}
		/// <summary>In general use this version of the add routine</summary>
		public IList<Entity> Add(IList<DSegment2D> list, double tolerance) {
			IList<Entity> entityList = Entity.Generate(list, tolerance);
			foreach (Entity t in entityList) {
				Add(t);
			}
			return entityList;
		}
		/// <summary>This is the entry point (other than when reading the file at the beginning) into the list.</summary>
		public void Add(Entity entity) {
            Add(entity, null);
		}
		//adds a shape to the internal entity registry.
		public void Add(Entity entity, IList<KeyValuePair<Entity, int>> additionalCutOrder) {
			if (entity == null) throw new ArgumentNullException("entity");
			if (!entities.ContainsKey(entity.EntityID)) {
				// An empty layer is replaced before AddLayerData, which keys on e.Layer.
				if (entity.Layer == null || entity.Layer == String.Empty) {
					entity.Layer = CurrentDefaultLayer;
				}
				entities.Add(entity.EntityID, entity);
				AddLayerData(entity);
				ChangeRecord change = new ChangeRecord();	//because a registry change involvers the registry, the
				//cutting order list, the discovery dictionary AND the reverse registry, it's involves two registry change records
				//and has a special type (since the tool path ops involve only one registry)
				ClosedShape cShape = entity as ClosedShape;
				#region Handling ClosedShape Children
				if (cShape != null) {
					foreach (OpenContour openContour in cShape.OpenContours) {
						OpenContour contour = openContour;
						//We ensure that there are no duplicate entity contour IDs by allocating a new one if necessary
						while (childEntities.ContainsKey(contour.EntityID)) {
							contour.AllocateNewID();
						}
						AddLayerData(contour);
						childEntities.Add(contour.EntityID, contour);
					}
					foreach (ClosedShape hole in cShape.Holes) {
						ClosedShape holeContour = hole;
						while (childEntities.ContainsKey(holeContour.EntityID)) {
							holeContour.AllocateNewID();
						}
						AddLayerData(holeContour);
						childEntities.Add(holeContour.EntityID, holeContour);
					}
				}
				#endregion
				#region Handling SimpleText
				SimpleText sText = entity as SimpleText;
				if (sText != null) {
					// Only the letters' open contours and holes enter childEntities. The letter shapes
					// themselves do not.
					foreach (Entity e in sText.LetterShapes) {
						ClosedShape tShape = e as ClosedShape;
						if (tShape != null) {
							#region open contours
							foreach (OpenContour oc in tShape.OpenContours) {
								while (childEntities.ContainsKey(oc.EntityID)) {
									oc.AllocateNewID();
								}
								AddLayerData(oc);
								childEntities.Add(oc.EntityID, oc);
							}
							#endregion
							#region holes
							foreach (ClosedShape hole in tShape.Holes) {
								while (childEntities.ContainsKey(hole.EntityID)) {
									hole.AllocateNewID();
								}
								AddLayerData(hole);
								childEntities.Add(hole.EntityID, hole); 
							}
							#endregion
						}
					}
				}
				#endregion
				Entity.RenameFillAndThreadingPaths(entity);
				change.ChangeType = ChangeType.Add;
				change.AddEntity(entity);
				// The change is recorded before cutting positions are assigned.
				RecordChange(change);
				RecordRegistryChange(change, false);
                IList<KeyValuePair<Entity, int>> addToolPathPairs;
                // A caller-supplied cut order is used as given, and no pairs are derived from the
                // entity.
                if (additionalCutOrder == null) {
                    addToolPathPairs = GetToolPathPairs(entity);
                } else {
                    addToolPathPairs = additionalCutOrder;
                }
                AssignCuttingPositions(addToolPathPairs);
				return;
			}
			throw new ArgumentException("The entity is already in the dictionary and can't be added twice!", "entity");
		}

		public Boolean ContainsKey(Int32 entityID) {
			return entities.ContainsKey(entityID);
		}
		private static List<KeyValuePair<Entity, int>> GetToolPathPairs(Entity e) {
			List<KeyValuePair<Entity, Int32>> addPaths = new List<KeyValuePair<Entity, int>>();
			ClosedShape cShape = e as ClosedShape;
			if (cShape != null) {
				foreach (OpenContour contour in cShape.OpenContours) {
					for (Int32 i = 0; i < contour.LinearToolPathCount(); i++) {
						addPaths.Add(new KeyValuePair<Entity, int>(contour, i));
					}
				}
				// Holes take their pairs before the outer shape, so a hole is cut before its
				// boundary. Open contours come before both.
				foreach (ClosedShape hole in cShape.Holes) {
					Int32 holeClosedPaths = hole.ClosedToolPathCount();
					Int32 holeFillPaths = hole.FillCount();
					for (Int32 i = 0; i < holeFillPaths; i++) {
						addPaths.Add(new KeyValuePair<Entity, int>(hole, i + holeClosedPaths));
					}
					for (Int32 i = 0; i < holeClosedPaths; i++) {
						addPaths.Add(new KeyValuePair<Entity, int>(hole, i));
					}
					Int32 holeNontraditionalPathBegin = holeClosedPaths + holeFillPaths;
					Int32 holeNontraditionalPaths = hole.ThreadMillCount();

					for (Int32 i = 0; i < holeNontraditionalPaths; i++) {
						addPaths.Add(new KeyValuePair<Entity, int>(hole, i + holeNontraditionalPathBegin));
					}

				}
				Int32 fillCount = cShape.ClosedToolPathCount();
				Int32 holeCount = cShape.FillCount();
				for (Int32 i = 0; i < holeCount; i++) {
					addPaths.Add(new KeyValuePair<Entity, int>(cShape, i + fillCount));
				}
				for (Int32 i = 0; i < fillCount; i++) {
					addPaths.Add(new KeyValuePair<Entity, int>(cShape, i));
				}

				Int32 nontraditionalPathBegin = fillCount + holeCount;
				Int32 nontraditionalPaths = cShape.ThreadMillCount();
				for (Int32 i = 0; i < nontraditionalPaths; i++) {
					addPaths.Add(new KeyValuePair<Entity, int>(cShape, i + nontraditionalPathBegin));
				}
			} else {
				OpenContour oContour = e as OpenContour;
				if (oContour != null) {
					for (Int32 i = 0; i < oContour.LinearToolPathCount(); i++) {
						addPaths.Add(new KeyValuePair<Entity, int>(oContour, i));
					}
				} else {
					IComplexShape cShapeRef = e as IComplexShape;
					if (cShapeRef != null) {
						// Component pairs come first, recursively. The shape's own additional
						// toolpaths follow, indexed from 0.
						foreach (Entity contained in cShapeRef.ComponentShapes) {
							addPaths.AddRange(GetToolPathPairs(contained));
						}
						for (Int32 i = 0; i < cShapeRef.RawAdditionalToolpaths.Count; i++) {
							addPaths.Add(new KeyValuePair<Entity, int>(e, i));
						}
					}
				}
			}
			return addPaths;
		}
		///<summary>Goes through all the Entities and tries to match them to a layerData
		/// Reason why we don't just pass in a layer data collection is that this routine is
		/// used to match entities to layerData AFTER the entityRegistry (which holds the Entities 
		/// in question -- the layerData collection will be a member of ArtTSDataBase).
		///</summary>
		public void RefreshAllLayerData() {
			// Both maps are rebuilt from scratch. Layer settings come back from the layer library,
			// not from the previous LayerSet.
			LayerSet.Clear();
			EntitiesByLayer.Clear();
			foreach (Entity e in Entities) {
				AddLayerData(e);
				ClosedShape cShape = e as ClosedShape;
				if (cShape != null) {
					foreach (ClosedShape hole in cShape.Holes) {
						AddLayerData(hole);
					}
					foreach (OpenContour contour in cShape.OpenContours) {
						AddLayerData(contour);
					}
				}
			}
		}
		//Checks for a layer in the layer set.  If it does not exist, adds it.  Assigns the entity 
		//to that layer (whether it was newly added or not).
		private void AddLayerData(Entity e) {
			// A layer is built only the first time its name is seen. Settings come from the first
			// matching library row; with no match the Layer defaults stand.
			if (!LayerSet.ContainsKey(e.Layer)) {
				Layer l = new Layer(e.Layer, LayerType.Cutting);
				SettingsData.ToolShopDataSet.LayerLibraryRow[] row =
					LayersLibrary.DataSetFindByLayer(e.Layer);
				if(row.Length > 0){
					l.Visible = row[0].Visible;
					l.Locked = row[0].Locked;
					l.Hierarchy = row[0].Hierarchy;
					l.InvertShapes = row[0].InvertShapes;
					l.ToolpathingTemplate = new String(row[0].ToolpathingTemplate.ToCharArray());
				}
				LayerSet.Add(e.Layer, l);
			}
			if (!EntitiesByLayer.ContainsKey(e.Layer)) {
				EntitiesByLayer.Add(e.Layer, new SafeDictionary<Int32, Entity>());
			}
			// EntitiesByLayer keys on the exact layer string, while the lookups above compare in
			// upper case.
			EntitiesByLayer[e.Layer].Add(e.EntityID, e);
		}
		/// <summary>If the entity is a part of a group (contained) this method will ungroup the group
		/// and add back all the items minus the argument entity.</summary>
		public void RemoveFromContainingGroup(Entity entity) {
			if (entity == null) throw new ArgumentNullException("entity");
			ClosedShape asClosedShape = entity as ClosedShape;
			if (asClosedShape != null) {
				foreach (ClosedToolPath path in asClosedShape.GetClosedToolPaths()) {
					// Linked toolpaths are checked before ungrouping, so a refusal leaves the
					// group intact.
					if (path.PreviousLink != null || path.NextLink != null) throw new InvalidOperationException("Can't modify a link while it is still enlinked");
				}
			}
			Group containingGroup = GetContainingGroup(entity);
			if (containingGroup != null) {
				IList<Entity> unGrouped = UngroupIgnoreLinks(containingGroup);
				// The group is rebuilt from every member except the entity, which is left
				// standalone.
				Group(DelegateFunctions.Filter(unGrouped, (e) => e != entity));
			}
		}
		//Records a change in the actions log and erases the entity all at once.  Should only 
		//be undone using the log.  The entity here has to be previously 
		//added to the entity collection.
		public void Delete(Entity entity) {
			if (entity == null) throw new ArgumentNullException("entity");
			// Grouped entities must leave their group first. DeleteSelection does this by
			// ungrouping.
			if (GetContainingGroup(entity) != null) throw new ArgumentException("Can't delete a child element selectively (use DeleteChildElement instead)", "entity");
			RemoveToolPaths(entity, true);
			if (entities.ContainsKey(entity.EntityID)) {
				RemoveLayerData(entity);
				ChangeRecord change = new ChangeRecord();
				change.ChangeType = ChangeType.Delete;
				change.AddEntity(entity);
				RecordChange(change);
				RecordRegistryChange(change, false);
			} else {
				throw new ArgumentException("The entity does not appear to be a member of this database", "entity");
			}
		}
		public void DeleteChildElement(ClosedShape parentEntity, Entity childEntity) {
			if (parentEntity == null) throw new ArgumentNullException("parentEntity");
			if (childEntity == null) throw new ArgumentNullException("childEntity");
			if (GetContainingGroup(parentEntity) != null) throw new ArgumentException("Can't delete a child element selectively (use DeleteChildElement instead)", "parentEntity");
			OpenContour openContour = childEntity as OpenContour;
			ClosedShape closedContour;
			if (openContour != null) {
				closedContour = null;
			} else {
				closedContour = childEntity as ClosedShape;
			}
			int index = -1;
			if (openContour != null) {
				for (int i = 0; i < parentEntity.OpenContours.Count; i++) {
					// Children are matched by EntityID, not by reference.
					if (parentEntity.OpenContours[i].EntityID == childEntity.EntityID) {
						index = i;
						break;
					}
				}
			} else if (closedContour != null) {
				for (int i = 0; i < parentEntity.Holes.Count; i++) {
					if (parentEntity.Holes[i].EntityID == childEntity.EntityID) {
						index = i;
						break;
					}
				}
			} else {
				throw new ArgumentException("A type incompatible with DeleteChildElement occured but was treated improperly",
					"childEntity");
			}
			if (index < 0) throw new ArgumentException("Can't delete a child entity selectively out of a group of standalone entities", "childEntity");
			RemoveToolPaths(childEntity, true);
			// The child leaves childEntities before the parent's list. PreviousIndex keeps its position so
			// undo can reinsert it in the same slot.
			childEntities.Remove(childEntity.EntityID);
			if (openContour != null) {
				parentEntity.OpenContours.RemoveAt(index);
			} else {
				parentEntity.Holes.RemoveAt(index);
			}
			ChangeRecord change = new ChangeRecord();
			change.ChangeType = ChangeType.DeleteChildElement;
			change.AddEntity(parentEntity);
			change.AddChangedEntity(childEntity);
			change.PreviousIndex = index;
			RecordChange(change);
			RecordRegistryChange(change, false);
		}
		/// <summary>This method will remove the target from its containing group and add back
		/// the replacement shapes</summary>
		public void ReplaceEntityInGroup(Entity target, params Entity[] replacements) {
			Group containingGroup = GetContainingGroup(target);
			if (containingGroup != null) {
				// When the target is in no group, nothing changes and the replacements are not
				// added anywhere.
				IList<Object> containedItemList = Ungroup(containingGroup);
				containedItemList.Remove(target);
				foreach (Entity replacement in replacements) {
					containedItemList.Add(replacement);
				}
				Group(containedItemList);
			}
		}
		//removes an entity from the internal entity registry
		private void RemoveLayerData(Entity e) {
			if (selectedIndividualEntities.ContainsKey(e.EntityID)) {
				selectedIndividualEntities.Remove(e.EntityID);
			}
			if (entities.ContainsKey(e.EntityID)) {
				entities.Remove(e.EntityID);
			}
			// The layer itself stays in LayerSet even when its last entity is removed.
			if (EntitiesByLayer.ContainsKey(e.Layer)) {
				SafeDictionary<Int32, Entity> nonLayerData = EntitiesByLayer[e.Layer];
				if (nonLayerData.ContainsKey(e.EntityID)) {
					nonLayerData.Remove(e.EntityID);
				}
			}
			if (childEntities.ContainsKey(e.EntityID)) {
				childEntities.Remove(e.EntityID);
			}
			ClosedShape closedEntity = e as ClosedShape;
			if (closedEntity != null) {
				foreach (OpenContour contour in closedEntity.OpenContours) {
					RemoveLayerData(contour);
				}
				foreach (ClosedShape hole in closedEntity.Holes) {
					RemoveLayerData(hole);
				}
				// A closed shape returns here, so it is never also walked as an IComplexShape.
				return;
			}
			IComplexShape componentEntity = e as IComplexShape;
			if (componentEntity != null) {
				foreach (Entity subEntity in componentEntity.ComponentShapes) {
					RemoveLayerData(subEntity);
				}
			}
		}
		public void DeleteSelection() {
			CheckMultipleStepEnabled();
			List<Entity> selectedEntities = new List<Entity>(SelectedIndividualEntities);
			List<Group> selectedGroups = new List<Group>(SelectedGroups);
			foreach (Group g in selectedGroups) {
				// Selected groups are ungrouped first, so their members pass Delete's group check.
				selectedEntities.AddRange(UngroupIgnoreLinks(g));
			}
			foreach (Entity e in selectedEntities) {
				Delete(e);
			}
		}
		public void AddToolPath(LinearToolPath toolPath, OpenContour contour) {
			if (contour == null) throw new ArgumentNullException("contour");
			contour.AddRawLinearToolPath(toolPath);
			contour.ToolpathsNeedUpdate = true;
			// A new linear path gets the highest index and goes to the end of the cut order.
			cutOrder.Add(new KeyValuePair<Entity, int>(contour, contour.LinearToolPathCount() - 1));
			ChangeRecord change = new ChangeRecord();
			change.AddEntity(contour);
			change.AddToolPath(toolPath);
			change.ChangeType = ChangeType.AddToolPath;
			RecordChange(change);
			RecordRegistryChange(change, false);
		}
		public void AddToolPath(ClosedToolPath toolPath, ClosedShape shape) {
			if (shape == null) throw new ArgumentNullException("shape");
			shape.AddRawClosedToolPath(toolPath);
			shape.ToolpathsNeedUpdate = true;
			ChangeRecord change = new ChangeRecord();
			// Fill and thread mill indices start at ClosedToolPathCount, so adding a closed path
			// moves them up by one. With C=2, F=1 the fill path was index 2; after the add the new
			// closed path is 2 and the fill is 3. The old cut order is saved in the change before
			// PlaceToolPath runs.
			if ((shape.FillCount() != 0) || (shape.ThreadMillCount() != 0)) {
				change.SetCutOrder(new List<KeyValuePair<Entity, Int32>>(cutOrder));
				Int32 newPos = shape.ClosedToolPathCount() - 1;
				PlaceToolPath(shape, newPos);
			} else {
				// With no fill or thread mill paths the new index is the highest one, so appending
				// it to the cut order is enough.
				cutOrder.Add(new KeyValuePair<Entity, int>(shape, shape.ClosedToolPathCount() - 1));
			}
			change.AddEntity(shape);
			change.AddToolPath(toolPath);
			change.ChangeType = ChangeType.AddToolPath;
			RecordChange(change);
			RecordRegistryChange(change, false);
		}
		public void AddTextToolpath(LinearToolPath toolPath, SimpleText textObject) {
			if (textObject == null) throw new ArgumentNullException("textObject");
			textObject.RawTextToolPaths.Add(toolPath);
			textObject.ToolpathsNeedUpdate = true;
			cutOrder.Add(new KeyValuePair<Entity, Int32>(textObject, textObject.RawTextToolPaths.Count - 1));
			ChangeRecord change = new ChangeRecord();
			change.AddEntity(textObject);
			change.AddToolPath(toolPath);
			change.ChangeType = ChangeType.AddToolPath;
			RecordChange(change);
			RecordRegistryChange(change, false);
		}

	}
}
