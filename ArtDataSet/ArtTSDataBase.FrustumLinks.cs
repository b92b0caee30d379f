/*
 * Handles frustum selection, linking and fill editing for the art table's entities. Frustum
 * selection turns eight corner points into four side planes and selects entities, or whole groups,
 * whose every segment lies below all four planes. Linking and delinking set the next and previous
 * links on two closed shapes' tool paths under both shapes' lock objects. They then rework
 * cutOrder, a list of (entity, tool path index) pairs in which a linked chain is listed through
 * its head, and group or ungroup the shapes. Fill edits keep cutOrder and thread mill prefill
 * indices in step with shifting tool path indices, and each edit builds a ChangeRecord and reports
 * it through both OnDataChanged overloads.
 */
namespace ArtDataSet
{
	using SettingsData;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;
	using CaldaRen;
	using CydeDor;

	/// <summary>
	/// Represents a manager for holding all data associated with an art table.
	/// </summary>
	public partial class ArtTSDataBase : IEnumerable<Entity>, IDisposable
	{
		#region Events
		// None
		#endregion // Events


		#region Methods
		private void AddSubParts(Entity e, Dictionary<int, Entity> l)
		{
			// Check for closed shapes.
			{
				ClosedShape s;
				if (null != (s = e as ClosedShape))
				{
					ClosedToolPath sp = null;
					Entity sc = null;
					foreach (ClosedToolPath tp in s.GetClosedToolPaths())
					{
						sp = tp;

						if (null != tp.PreviousLink)
						{
							sc = tp.PreviousLink.SourceRootEntity;
							if (null == sc)
								sc = tp.PreviousLink.Source;

							if (!l.ContainsKey(sc.EntityID))
							{
								l.Add(sc.EntityID, sc);
								AddSubParts(sc, l);
							}
						}
                        // sp always equals tp here, so this follows the same tool path's next
                        // link.
                        if (sp.NextLink != null)
                        {
                            var dest = sp.NextLink.DestinationRootEntity;
                            if (dest == null)
                                dest = sp.NextLink.Destination;
                            if (!l.ContainsKey(dest.EntityID))
                            {
                                l.Add(dest.EntityID, dest);
                                AddSubParts(dest, l);
                            }
                        }
					}

					// A closed shape stops here, so the complex shape branch is only reached for
					// entities that are not ClosedShape.
					return;
				}
			}

			// Check for complex shapes.
			{
				IComplexShape cs;
				if (null != (cs = e as IComplexShape))
				{
					foreach (ToolPath tp in cs.AdditionalToolpaths)
					{
						var ctp = tp as ClosedToolPath;
						if (null != ctp)
						{
							if (null != ctp.PreviousLink)
							{
								Entity pred = ctp.PreviousLink.SourceRootEntity;
								if (null == pred)
									pred = ctp.PreviousLink.Source;

								if (!l.ContainsKey(pred.EntityID))
								{
									l.Add(pred.EntityID, pred);
									AddSubParts(pred, l);
								}
							}
							if (ctp.NextLink != null)
							{
								var sc = ctp.NextLink.DestinationRootEntity;
								if (null == sc)
									sc = ctp.NextLink.Destination;

								if (!l.ContainsKey(sc.EntityID))
								{
									l.Add(sc.EntityID, sc);
									AddSubParts(sc, l);
								}
							}
						}
					}

					// Components are searched for links too, but a component is not added to l
					// unless a link leads to it.
					foreach (var component in cs.ComponentShapes)
					{
						AddSubParts(component, l);
					}
				}
			}
		}

		/// <summary>
		/// Reads a flat array of 24 values as eight x, y, z triples in the order of the next
		/// overload's parameters; an array of any other length makes the call do nothing.
		/// </summary>
		public void SelectFrustrum(double[] points, bool modifySelection, int sheetNumber)
		{
			if (points.Length == 24)
			{
				this.SelectFrustrum(
					points[0], points[1], points[2], points[3], points[4], points[5], points[6], points[7], points[8],
					points[9], points[10], points[11], points[12], points[13], points[14], points[15], points[16],
					points[17], points[18], points[19], points[20], points[21], points[22], points[23],
					modifySelection, sheetNumber);
			}
		}

		public void SelectFrustrum(
			double ftlx, double ftly, double ftlz,
			double ftrx, double ftry, double ftrz,
			double fblx, double fbly, double fblz,
			double fbrx, double fbry, double fbrz,
			double rtlx, double rtly, double rtlz,
			double rtrx, double rtry, double rtrz,
			double rblx, double rbly, double rblz,
			double rbrx, double rbry, double rbrz,
			bool modifySelection, int sheetNumber)
		{
			// Packs each x, y, z triple into a DPoint3D, keeping the same corner order.
			this.SelectFrustrum(
				new DPoint3D(ftlx, ftly, ftlz),
				new DPoint3D(ftrx, ftry, ftrz),
				new DPoint3D(fblx, fbly, fblz),
				new DPoint3D(fbrx, fbry, fbrz),
				new DPoint3D(rtlx, rtly, rtlz),
				new DPoint3D(rtrx, rtry, rtrz),
				new DPoint3D(rblx, rbly, rblz),
				new DPoint3D(rbrx, rbry, rbrz),
				modifySelection, sheetNumber);
		}

		/// <summary>
		/// Without modifySelection the current selection is cleared first and matches are selected;
		/// with it, each match has its selection toggled instead.
		/// </summary>
		public void SelectFrustrum(
			DPoint3D ftl, DPoint3D ftr, DPoint3D fbl, DPoint3D fbr,
			DPoint3D rtl, DPoint3D rtr, DPoint3D rbl, DPoint3D rbr,
			bool modifySelection, int sheetNumber)
		{
			if (!modifySelection)
				this.UnSelectAll();

			#region Generate planes

			DPlane3D tface;
			DPlane3D rface;
			DPlane3D bface;
			DPlane3D lface;
			{
				Vector3D ftlv = ftl.ToVector3D();
				Vector3D ftrv = ftr.ToVector3D();
				Vector3D fblv = fbl.ToVector3D();
				Vector3D fbrv = fbr.ToVector3D();

				Vector3D rtlv = rtl.ToVector3D();
				Vector3D rtrv = rtr.ToVector3D();
				Vector3D rblv = rbl.ToVector3D();
				Vector3D rbrv = rbr.ToVector3D();

				// Only four side planes are built, each from two of the first four corners and one
				// of the last four, so nothing caps the region at the ends where the two sets of
				// four corners lie.
				tface = new DPlane3D(ftlv, ftrv, rtrv);
				rface = new DPlane3D(ftrv, fbrv, rbrv);
				bface = new DPlane3D(fbrv, fblv, rblv);
				lface = new DPlane3D(fblv, ftlv, rtlv);
			}

			#endregion // Generate planes

			Group containingGroup = null;
			// handledGroups makes each group be tested once: HashSet.Add returns false for a group
			// already seen and the && stops before IsWithin, so later members of that group are
			// skipped.
			HashSet<Group> handledGroups = new HashSet<Group>();
			foreach (Entity e in this.EntitiesOnSheetNumber(sheetNumber))
			{
				//resolve the group that contains this entity
				containingGroup = GetContainingGroup(e);

				//now, if there is a group that contains th entity
				if (containingGroup != null)
				{
					//then make sure the entities are added as a pair
					//if the it is a valid entity
					if (handledGroups.Add(containingGroup) &&
						IsWithin(containingGroup, tface, rface, bface, lface) &&
						IsGroupValidForOperation(containingGroup, EntityOperationType.SelectWindow, false, string.Empty))
					{
						if (modifySelection)
							ToggleSelection(containingGroup);
						else
							this.SelectItem(containingGroup);
					}
				}
					//otherwise the entity is not within a group
					//then if the entity IsWithin the bounds...
				else if (IsWithin(e, tface, rface, bface, lface)
					&& this.IsEntityValidForOperation(e, EntityOperationType.SelectWindow))
				{
					if (modifySelection)
						ToggleSelection(e);
					else
						this.SelectItem(e);
				}
			}
		}

		/// <summary>
		/// A group is inside only when it has at least one entity and every entity passes; the loop
		/// stops at the first failure and returns that false, so an empty group is never selected.
		/// </summary>
		public bool IsWithin(Group group, DPlane3D tface, DPlane3D rface, DPlane3D bface, DPlane3D lface)
		{
			if (group.Entities.Count > 0)
			{
				bool b = false;
				foreach (Entity e in group.Entities)
				{
					b = this.IsWithin(e, tface, rface, bface, lface);
					if (!(b))
						break;
				}

				return b;
			}

			return false;
		}

		/// <summary>
		/// An entity with no segments returns false; otherwise every segment must lie inside, and
		/// the first failure ends the check.
		/// </summary>
		public bool IsWithin(Entity entity, DPlane3D tface, DPlane3D rface, DPlane3D bface, DPlane3D lface)
		{
			if (entity.Segments.Count > 0)
			{
				for (int i = 0; i < entity.Segments.Count; i++)
				{
					if (!IsPointWithinFrustrum(entity.Segments[i], tface, rface, bface, lface))
						return false;
				}
				return true;
			}

			return false;
		}

		/// <summary>
		/// Tests a segment by sampling points: both end points of a line, and for an arc both end
		/// points plus points one degree apart between its start and end angles. DLine3D is checked
		/// before DLine2D and uses its own 3D end points, a DLine2D is placed at z 0, and an arc
		/// uses a DArc3D's Height as z or 0 otherwise. Any other segment type returns false, so an
		/// entity holding one is never frustum selected.
		/// </summary>
		private bool IsPointWithinFrustrum(DSegment2D dSegment2D, DPlane3D tface, DPlane3D rface,
			DPlane3D bface, DPlane3D lface)
		{
			if (dSegment2D is DLine3D)
			{
				return
					IsWithinFrustrum(((DLine3D)dSegment2D).P13D, tface, rface, bface, lface)
					&& IsWithinFrustrum(((DLine3D)dSegment2D).P23D, tface, rface, bface, lface);
			}
			else if (dSegment2D is DLine2D)
			{
				return
					IsWithinFrustrum(new DPoint3D(dSegment2D.P1.X, dSegment2D.P1.Y, 0), tface, rface, bface, lface)
					&& IsWithinFrustrum(new DPoint3D(dSegment2D.P2.X, dSegment2D.P2.Y, 0), tface, rface, bface, lface);
			}
			else if (dSegment2D is DArc2D)
			{
				double height = dSegment2D is DArc3D ? ((DArc3D)dSegment2D).Height : 0;
				DArc2D arc = (DArc2D)dSegment2D;

				// check end points
				if (!IsWithinFrustrum(new DPoint3D(arc.P1.X, arc.P1.Y, height), tface, rface, bface, lface) ||
					 !IsWithinFrustrum(new DPoint3D(arc.P2.X, arc.P2.Y, height), tface, rface, bface, lface))
					return false;

				// check a number of seg points along the length of the arc
				double segStart = arc.StartAngleInDegrees;
				// Sampling steps deg degrees from the start angle toward the end angle, with
				// rising angle when IncludedAngleInDegrees is positive and falling angle
				// otherwise.
				double segEnd = arc.EndAngleInDegrees;

				double deg = 1;
				DPoint2D centre = arc.Centre;
				if (arc.IncludedAngleInDegrees > 0)
				{
					// These two loops bring the start to at most the end and less than 360 below
					// it. Example: start 350, end 10 gives -10, so points are taken at -10, -9 up
					// to 9, twenty in all. When start equals end no point between the ends is
					// sampled.
					while (segStart < segEnd)
					{
						segStart += 360;
					}
					while (segStart > segEnd)
					{
						segStart -= 360;
					}

					double radius = arc.Radius;
					double a = segStart;
					while (a < segEnd)
					{
						// Degrees are turned into radians for Math.Cos and Math.Sin, placing the
						// point on the arc's circle at the arc's height.
						double x = centre.X + radius * System.Math.Cos(a * System.Math.PI / 180);
						double y = centre.Y + radius * System.Math.Sin(a * System.Math.PI / 180);

						if (!IsWithinFrustrum(new DPoint3D(x, y, height), tface, rface, bface, lface))
							return false;
						a += deg;
					}
				}
				else
				{
					// Mirror of the positive case: the start ends at or above the end and less
					// than 360 above it. Example: start 10, end 350 gives 370, so points are taken
					// at 370, 369 down to 351.
					while (segStart > segEnd)
					{
						segStart -= 360;
					}
					while (segStart < segEnd)
					{
						segStart += 360;
					}
					double radius = arc.Radius;
					double a = segStart;
					while (a > segEnd)
					{
						double x = centre.X + radius * System.Math.Cos(a * System.Math.PI / 180);
						double y = centre.Y + radius * System.Math.Sin(a * System.Math.PI / 180);


						if (!IsWithinFrustrum(new DPoint3D(x, y, height), tface, rface, bface, lface))
							return false;
						a -= deg;

					}
				}

				return true;
			}

			return false;
		}

		private bool IsWithinFrustrum(DPoint3D p3, DPlane3D tface, DPlane3D rface, DPlane3D bface, DPlane3D lface)
		{
			// A point counts as inside only when IsBelowPlane holds for every one of the four
			// planes.
			if (tface.IsBelowPlane(p3) && rface.IsBelowPlane(p3) && bface.IsBelowPlane(p3) &&
				lface.IsBelowPlane(p3))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns the smallest FindSegmentMinX value over an entity's segments, recursing into the
		/// component shapes of a complex shape; null means no segments were found. A null component
		/// result is kept while nothing else has been found and is replaced by any later
		/// component's value.
		/// </summary>
		private static double? FindMinX(Entity e, double minX, double maxX)
		{
			IComplexShape cs = null;

			if (null != (cs = e as IComplexShape))
			{
				double? minDist = null;
				foreach (Entity s in cs.ComponentShapes)
				{
					double? temp = FindMinX(s, minX, maxX);
					if (minDist == null || (temp.HasValue && temp.Value < minDist.Value))
						minDist = temp;
				}
				return minDist;
			}
			else
			{
				return FindMinX(e.Segments, minX, maxX);
			}
		}

		/// <summary>
		/// Null for an empty list; otherwise the smallest distance over all segments.
		/// </summary>
		private static double? FindMinX(IList<DSegment2D> listOfSegments, double minX, double maxX)
		{
			double? minDist = null;
			foreach (DSegment2D s in listOfSegments)
			{
				double dist = FindSegmentMinX(s, minX, maxX);
				if (minDist == null || dist < minDist.Value)
					minDist = dist;
			}
			return minDist;
		}

		/// <summary>
		/// minX and maxX are used as the x and y of one point, and the result is
		/// Intersections.Distance from the segment to that point. Segments that are neither DLine2D
		/// nor DArc2D throw ArgumentException.
		/// </summary>
		private static double FindSegmentMinX(DSegment2D segment, double minX, double maxX)
		{
			if (segment is DLine2D)
				return CydeDor.Intersections.Distance((DLine2D)segment, new DPoint2D(minX, maxX));
			else if (segment is DArc2D)
				return CydeDor.Intersections.Distance((DArc2D)segment, new DPoint2D(minX, maxX));

			throw new ArgumentException("Unknown kind of segment!");
		}

		/// <summary>
		/// Gets the group at the specified index.
		/// </summary>
		/// <seealso cref="GetContainingGroup"/>
		public Group GetGroup(int index)
		{
			// Looks the index up as a key in groups, so an absent key gives null rather than an
			// exception.
			return this.groups.ContainsKey(index) ? this.groups[index] : null;
		}

		/// <summary>
		/// Gets the Group instance containing the provided entity.
		/// </summary>
		/// <seealso cref="GetGroup"/>
		public Group GetContainingGroup(Entity entity)
		{
			// Linear search over Groups returning the first group that contains the entity, or
			// null; SelectFrustrum calls this once per entity on the sheet.
			foreach (Group grp in this.Groups)
			{
				if (grp.Contains(entity))
					return grp;
			}

			return null;
		}

		/// <summary>
		/// Negates the entity to create a hole or not, whichever the entity was
		/// not at the time of this method call.
		/// </summary>
		public bool Negate(Entity entity)
		{
			ClosedShape cs = null;
			if ((cs = entity as ClosedShape) != null)
			{
				// A closed outside shape that still has predecessors or successors is refused and
				// false returned with nothing changed; any other entity is flipped, including a
				// linked shape that is currently a hole.
				if (cs.IsOutsideShape && (cs.GetPredecessors().Count > 0 || cs.GetSuccessors().Count > 0))
					return false;
			}

			entity.IsOutsideShape = !(entity.IsOutsideShape);

			// The record carries only the entity and change type; no output order snapshot is
			// taken.
			ChangeRecord change = new ChangeRecord();
			change.SetEntity(entity);
			change.SetChangeType(ChangeType.Negate);

			this.OnDataChanged(change);
			this.OnDataChanged(change, false);

			return true;
		}

		/// <summary>
		/// Links two shapes by the tool paths and calculated the combined path.
		/// </summary>
		public void Link(
			ClosedShape source, int sourceToolPathIndex, Entity sourceRootEntity,
			ClosedShape destination, int destinationToolpathIndex, Entity destinationRootEntity,
			IList<CydeDor.DSegment2D> path)
		{
			LinkData linkData = new LinkData();
			linkData.Source = source;
			linkData.SourceToolpathIndex = sourceToolPathIndex;
			linkData.SourceRootEntity = sourceRootEntity;
			linkData.Destination = destination;
			linkData.DestinationToolpathIndex = destinationToolpathIndex;
			linkData.DestinationRootEntity = destinationRootEntity;
			// The caller's path is copied into a new list before being stored, so later edits to
			// that list do not reach the link.
			linkData.SetPath(new List<DSegment2D>(path));

			this.Link(linkData);
		}

		/// <summary>
		/// Links two shapes by the tool paths and calculated the combined path.
		/// </summary>
		/// <remarks>
		/// Used to restore links from undo/redo operations.
		/// </remarks>
		public void Link(LinkData linkData)
		{
			this.CheckMultipleStepEnabled();

			ChangeRecord change = new ChangeRecord();
			change.SetChangeType(ChangeType.Link);
			change.SetLinkData(linkData);
			// cutOrder is copied into the record before any edit, keeping the order as it was
			// before linking.
			change.SetPreviousOutputOrder(new List<KeyValuePair<Entity, int>>(this.cutOrder));

			#region Adjust shape linking in a thread safe way

			// The source lock is taken before the destination lock, the same order DeLink uses;
			// linking a shape to itself re-enters one lock, which Monitor allows on the same
			// thread.
			lock (linkData.Source.ToolPathLockObject)
			{
				lock (linkData.Destination.ToolPathLockObject)
				{
					linkData.Source.GetToolPathAtIndex(linkData.SourceToolpathIndex).SetNextLink(linkData);
					linkData.Destination.GetToolPathAtIndex(linkData.DestinationToolpathIndex).SetPreviousLink(linkData);
					linkData.Source.ToolpathsNeedUpdate = true;
					linkData.Destination.ToolpathsNeedUpdate = true;
				}
			}
			#endregion  // Adjust shape linking in a thread safe way

			// IndexOf matches both the entity and the tool path index of each pair.
			int desitnationLoc =
				this.cutOrder.IndexOf(
					new KeyValuePair<Entity, int>(linkData.Destination, linkData.DestinationToolpathIndex));
			// Walks PreviousLink back from the source tool path to the head of its chain, the pair
			// used for the chain in cutOrder.
			ClosedShape start = linkData.Source;
			int startTPIndex = linkData.SourceToolpathIndex;
			LinkData curLink = start.GetToolPathAtIndex(startTPIndex).PreviousLink;
			while (curLink != null)
			{
				start = curLink.Source;
				startTPIndex = curLink.SourceToolpathIndex;
				curLink = start.GetToolPathAtIndex(startTPIndex).PreviousLink;
			}

			int startLocation = this.cutOrder.IndexOf(new KeyValuePair<Entity, int>(start, startTPIndex));
			// If the head is not listed, it is appended at the end and the destination's entry is
			// dropped. If the head is listed but the destination is not, cutOrder is left
			// unchanged.
			if (startLocation < 0)
			{
				//This isn't already in the ordering, so remove the desitnation
				if (desitnationLoc >= 0)
					this.cutOrder.RemoveAt(desitnationLoc);

				this.cutOrder.Add(new KeyValuePair<Entity, int>(start, startTPIndex));
			}
			else
			{
				if (desitnationLoc >= 0)
				{
					this.cutOrder.RemoveAt(desitnationLoc);
					if (startLocation < desitnationLoc)
					{
						this.cutOrder.Insert(desitnationLoc, new KeyValuePair<Entity, int>(start, startTPIndex));
						// Example: with cutOrder = [H, X, D], removing D gives [H, X], inserting H at 2
						// gives [H, X, H], and removing index 0 leaves [X, H], so the joined chain
						// takes the later of the two places. When the head comes after the
						// destination, only the destination entry is dropped.
						this.cutOrder.RemoveAt(startLocation);
					}
				}
			}

			// Grouping uses root entities where set; the four cases merge the source's and
			// destination's group or bare entity, and entities already sharing one group are left
			// as they are.
			Entity sourceEntity = linkData.SourceRootEntity ?? linkData.Source;
			Group sourceGroup = this.GetContainingGroup(sourceEntity);
			Entity destEntitiy = linkData.DestinationRootEntity ?? linkData.Destination;
			Group destGroup = this.GetContainingGroup(destEntitiy);

			if (sourceGroup == null)
			{
				if (destGroup == null)
				{
					this.Group(sourceEntity, destEntitiy);
				}
				else
				{
					this.Group(sourceEntity, destGroup);
				}
			}
			else
			{
				if (destGroup == null)
				{
					this.Group(sourceGroup, destEntitiy);
				}
				else
				{
					if (!object.ReferenceEquals(sourceGroup, destGroup))
					{
						this.Group(sourceGroup, destGroup);
					}
				}
			}

			// Reported after grouping, outside the tool path locks.
			this.OnDataChanged(change);
			this.OnDataChanged(change, false);
		}

		/// <summary>
		/// Unlinks two linked shapes.
		/// </summary>
		/// <param name="source"></param>
		/// <param name="sourceToolPathIndex"></param>
		public void DeLink(ClosedShape source, int sourceToolPathIndex)
		{
			this.CheckMultipleStepEnabled();

			ChangeRecord change = new ChangeRecord();
			change.SetChangeType(ChangeType.DeLink);
			change.SetPreviousOutputOrder(new List<KeyValuePair<Entity, int>>(this.cutOrder));

			// The tool path must already have a next link, since previousLD is used without a null
			// check; this link is what the record stores.
			LinkData previousLD = source.GetToolPathAtIndex(sourceToolPathIndex).NextLink;

			change.SetLinkData(previousLD);

			lock (source.ToolPathLockObject)
			{
				lock (previousLD.Destination.ToolPathLockObject)
				{
					Entity sourceEntity = previousLD.SourceRootEntity ?? source;
					Entity destEntity = previousLD.DestinationRootEntity ?? previousLD.Destination;

					// When source and destination share an EntityID the count stays -1 and the
					// ungroup step below is skipped; otherwise the number of links found for the
					// source entity is taken before the link is removed.
					int numLinksLeftToSourceEntity = -1; // Garrentees more link then remaining on group
					bool IsSourceSameEntity = sourceEntity.EntityID == destEntity.EntityID;
					if (!IsSourceSameEntity)
						numLinksLeftToSourceEntity = this.FindLinks(sourceEntity).Count;

					// Finds the chain head the same way Link does.
					ClosedShape start = source;
					int startTPIndex = sourceToolPathIndex;
					LinkData curLink = start.GetToolPathAtIndex(startTPIndex).PreviousLink;
					while (curLink != null)
					{
						start = curLink.Source;
						startTPIndex = curLink.SourceToolpathIndex;
						curLink = start.GetToolPathAtIndex(startTPIndex).PreviousLink;
					}

					// Inserting the destination right after the head lists the detached tail as
					// its own chain next to the one it left; if the head is not listed, nothing is
					// inserted.
					int startLoc = cutOrder.IndexOf(new KeyValuePair<Entity, int>(start, startTPIndex));

					// Insert a new start into the ordering
					if (startLoc >= 0)
					{
						//Add the destination after the start point;
						this.cutOrder.Insert(startLoc + 1,
							new KeyValuePair<Entity, int>(previousLD.Destination, previousLD.DestinationToolpathIndex));
					}

					previousLD.Destination.GetToolPathAtIndex(previousLD.DestinationToolpathIndex).SetPreviousLink(null);
					source.GetToolPathAtIndex(sourceToolPathIndex).SetNextLink(null);
					source.ToolpathsNeedUpdate = true;
					previousLD.Destination.ToolpathsNeedUpdate = true;

					//document changed.
					this.OnDataChanged(change);
					// Unlike Link, the change is reported and any ungrouping done while both tool
					// path locks are still held.
					this.OnDataChanged(change, false);

					// The group is dissolved only when the two entities are no longer linked and
					// the link count taken before unlinking equals the number of entities in the
					// source's group.
					if (!IsSourceSameEntity && !this.FindLinks(sourceEntity).ContainsKey(destEntity.EntityID))
					{
						Group grpToUngroupPostLink = this.GetContainingGroup(sourceEntity);
						if ((grpToUngroupPostLink != null) &&
							(numLinksLeftToSourceEntity == grpToUngroupPostLink.Entities.Count))
							this.Ungroup(grpToUngroupPostLink);
					}
				}
			}
		}

		/// <summary>
		/// Removes the fill from the targetting entity.
		/// </summary>
		/// <param name="cs"></param>
		/// <param name="toolpathIndex">The fill's index in its targetting entity.</param>
		public void RemoveFill(ClosedShape cs, int toolpathIndex)
		{
			if (cs == null)
				throw new ArgumentNullException("Invalid null ClosedShape instance received.");

			// Save the current mult undo state and reset it
			// to prevent this method from breaking multiple undos
			bool isMultipleUndo = this.IsMultipleStepEnabled;
			// If multiple step mode was off it is switched on for the whole removal, including a
			// recursive cleanup pass removal and thread mill updates, and the finally block
			// switches it off again even when an exception escapes; if it was already on it is
			// left alone.
			if (isMultipleUndo == false)
				this.EnableMutipleUndo();

			try
			{
				// Get this entitys lock...
				lock (cs.ToolPathLockObject)
				{
					// Valid fill indices run from 0 to FillCount() minus one; the check is made
					// inside the lock.
					if (toolpathIndex < 0 ||
						toolpathIndex >= cs.FillCount())
						throw new ArgumentOutOfRangeException("Invalid fill toolpath index received.");

					Engraving eng = cs.GetFillAtIndex(toolpathIndex);

					// The fill's cleanup pass is removed first by a recursive call, which
					// re-enters the same lock on this thread.
					if (eng.CleanupPass != null)
						this.RemoveFill(cs, cs.GetFillIndexOf((Engraving)eng.CleanupPass));

					// Indicies into the tool path array are determined
					// as closedToolPathCount + fillIndex.
					int tpIndex = toolpathIndex + cs.ClosedToolPathCount();
					// Example: with two closed tool paths, fill 1 sits at tool path index 3. A
					// fill that is itself a cleanup pass is also detached through
					// RemoveCleanUpFromShape.
					if (eng.IsCleanupPass)
					{
						// Remove the auto cleanup fill
						RemoveCleanUpFromShape(cs, tpIndex);
					}

					ChangeRecord change = new ChangeRecord();

					// The output order is snapshotted just before it is changed.
					change.SetPreviousOutputOrder(new List<KeyValuePair<Entity, int>>(this.cutOrder));

					this.RemoveFillFromOutputOrder(cs, tpIndex);
					// Prefill indices are fill indices, so this gets toolpathIndex rather than
					// tpIndex.
					this.RemovePrefillFromThreadMill(cs, toolpathIndex);

					cs.RemoveToolPath(tpIndex);

					change.SetEntity(cs);
					change.SetChangeType(ChangeType.RemoveFill);
					// The record stores the fill index and the removed Engraving along with the
					// shape.
					change.SetToolPathIndex(toolpathIndex);
					change.SetToolPath(eng);

					this.OnDataChanged(change);
					this.OnDataChanged(change, false);
				}
			}
			finally
			{
				if (isMultipleUndo == false)
					this.DisableMutipleUndo();
			}
		}

		/// <summary>
		/// Shifts prefill indices above the removed fill index down by one on each thread mill path
		/// of the shape. Example: prefill indices [0, 2, 3] with fill 1 removed become [0, 1, 2];
		/// an index equal to the removed one is kept. A thread mill with no index above the removed
		/// one is not touched and gets no change record.
		/// </summary>
		private void RemovePrefillFromThreadMill(ClosedShape cs, int removedIndex)
		{
			foreach (var tm in cs.GetAllThreadMillPaths())
			{
				bool found = false;
				foreach(var i in tm.PrefillToolpathIndicies)
				{
					if (i > removedIndex)
					{
						found = true;
						break;						
					}
				}

				if (found)
				{
					List<int> newIndicies = new List<int>();
					foreach (var ind in tm.PrefillToolpathIndicies)
					{
						if (ind > removedIndex)
						{
							newIndicies.Add(ind - 1);
						}
						else
						{
							newIndicies.Add(ind);
						}
					}

					ChangeRecord change = new ChangeRecord();
					change.SetEntity(cs);
					change.SetChangeType(ChangeType.UpdateThreadMillPrefillIndicies);
					change.SetToolPath(tm);
					// The old index list goes into the record before the new list is set, and each
					// updated thread mill is reported as its own change.
					change.PreviousPrefillIndicies = tm.PrefillToolpathIndicies;
					tm.SetPrefillToolPathIndicies(newIndicies);
					cs.ToolpathsNeedUpdate = true;

					this.OnDataChanged(change);
					this.OnDataChanged(change, false);
				}
			}
		}

		/// <summary>
		/// Adds a fill to the shape.
		/// </summary>
		/// <param name="shape"></param>
		/// <param name="fill"></param>
		/// <returns>A KeyValuePair representing the entity and the index into the entity's array of toolpaths to which the fill was added.</returns>
		public KeyValuePair<Entity, int> AddFill(ClosedShape shape, Engraving fill)
		{
			if (shape == null)
				throw new ArgumentNullException("shape cannot be null.");

			if (fill == null)
				throw new ArgumentNullException("fill cannot be null.");

			// Lock the shape's toolpath object while change happen...
			lock (shape.ToolPathLockObject)
			{
				shape.AddFill(fill);
				shape.ToolpathsNeedUpdate = true;

				// The new fill's tool path index, counting closed tool paths first: with two
				// closed tool paths and three fills after adding, it is 4.
				int fillIndex = shape.ClosedToolPathCount() + shape.FillCount() - 1;

				ChangeRecord change = new ChangeRecord();

				// Without thread mills the entry is just appended and no output order snapshot is
				// taken; with them, this shape's entries at or above the new index are shifted up
				// first, and the record keeps the order before that shift.
				if (shape.ThreadMillCount() == 0)
				{
					this.cutOrder.Add(new KeyValuePair<Entity, int>(shape, fillIndex));
				}
				else
				{
					// need to update output order...
					change.SetPreviousOutputOrder(new List<KeyValuePair<Entity, int>>(this.cutOrder));
					this.InsertFillFromOutputOrder(shape, fillIndex);
				}

				change.SetEntity(shape);
				change.SetFill(fill);
				change.SetChangeType(ChangeType.AddFill);
				
				this.OnDataChanged(change);
				this.OnDataChanged(change, false);

				// Both branches end by appending the new fill's pair, so Last() returns it.
				return this.cutOrder.Last();
			}
		}

		/// <summary>
		/// Entries are matched by EntityID and rebuilt in place by removing and inserting at the
		/// same position, since a KeyValuePair cannot be changed. Example: with new fill index 4,
		/// an entry (shape, 4) becomes (shape, 5), then (shape, 4) is appended for the fill.
		/// </summary>
		private void InsertFillFromOutputOrder(ClosedShape shape, int fillIndex)
		{
			// go through each output order and readjust the toolpath index
			// by 1 if it has an index at or above the inserted index.
			for (int i = this.cutOrder.Count - 1; i >= 0; i--)
			{
				var outputInstance = this.cutOrder[i];
				if (outputInstance.Key.EntityID == shape.EntityID)
				{
                    int index = this.cutOrder[i].Value;
					if (index >= fillIndex)
					{
                        this.cutOrder.RemoveAt(i);
						this.cutOrder.Insert(i, new KeyValuePair<Entity, int>(shape, index + 1));
					}
				}
			}

			this.cutOrder.Add(new KeyValuePair<Entity, int>(shape, fillIndex));
		}
		#endregion // Methods
	}
}
