/*
 * Runs selection-based operations on an ArtTSDataBase: it rebuilds the parent/child hierarchy of
 * closed shapes by 2D containment, joins open contours and cleans arcs, and groups text labels
 * with the shapes they intersect. ArrangeHierarchy subscribes db_DataChanged while it removes
 * existing hierarchies, so entities released from them land in added_entities and are sorted too.
 * It then nests nodes with addToRightLocation, flattens the tree by depth in sortAll, and writes
 * the result back through AddChildElement and selection calls, reporting progress that the user
 * can cancel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ArtDataSet;
using CydeDor;
using CaldaRen;
using DataTools;
using Qios.DevSuite.Components;

namespace ArtTransform
{
    public class SortingTool
    {
        ArtTSDataBase db;
        public Double CleanupTolerance;
        /// <summary>
        /// A fresh list only while ArrangeHierarchy unlinks hierarchies and null otherwise, so
        /// db_DataChanged must be subscribed only during that window.
        /// </summary>
        List<Entity> added_entities;

        public SortingTool(ArtTSDataBase db)
        {
            this.db = db;
            this.CleanupTolerance = 0.001;
        }

        /// <summary>
        /// For a RemoveHierarchy record, the removed hierarchy's former holes and open contours are
        /// appended to added_entities so they join the sort; other change types are ignored.
        /// </summary>
        void db_DataChanged(object sender, DatabaseChangedEventArgs e)
        {
            Entity en;

            if (e.ChangeRecord.Type == ChangeType.RemoveHierarchy)
            {
                foreach (ClosedShape c in e.ChangeRecord.PreviousHoles)
                {
                    en = c;
                    added_entities.Add(en);
                }
                foreach (Entity c in e.ChangeRecord.PreviousOpenContours)
                {
                    added_entities.Add(c);
                }
            }
        }

        /// <summary>
        /// Returns the entities that end up as top-level nodes, or an empty list when there is no
        /// database. A cancel while sorting instead returns the whole collected selection unsorted,
        /// with the old hierarchies already removed.
        /// </summary>
        public IList<Entity> ArrangeHierarchy()
        {
            if (this.db == null) { return new List<Entity>(); }

            IProgressReporter pr = ProgressReporter.GetProgressByKey("ART_TRANSFORM_ARRANGE_HIERARCHY", true);
            pr.SetTitle("Arrange Hierarchy");
            pr.SetDescription("Arranging the objects in the Selection to a Parent/Child hierarchy.");
            pr.CancelEnabled = true;
            pr.Show(2000);

            this.added_entities = new List<Entity>();
            // The handler is attached just before the RemoveHierarchy calls and detached right
            // after, so it collects only the entities those calls release.
            db.DataChanged += new EventHandler<DatabaseChangedEventArgs>(db_DataChanged);

            List<Entity> selection = new List<Entity>(db.SelectedIndividualEntities);
            List<Group> g_selection = new List<Group>(db.SelectedGroups);
            
            pr.SetProgressText("Unlinking the existing hierarchy");
            pr.SetProgressStyle(false);
            pr.SetProgress(0, selection.Count + added_entities.Count);
            
            foreach (Entity e in selection)
            {
                if (e is ClosedShape)
                {
                    db.RemoveHierarchy((ClosedShape)e);
                }
                pr.IncrementProgress(1);
            }

            db.DataChanged -= new EventHandler<DatabaseChangedEventArgs>(db_DataChanged);
            selection.AddRange(added_entities);
            added_entities = null;
            pr.SetProgressText("Sorting the Entities");

            List<HierarchyNode> items = new List<HierarchyNode>();
            List<Entity> complex = new List<Entity>();
            foreach (Entity e in selection)
            {
                // Complex shapes skip the containment sort and are only reselected at the end.
                if (e is IComplexShape)
                {
                    complex.Add(e);
                }
                else
                {
                    HierarchyNode i = new HierarchyNode();
                    i.entity = e;
                    addToRightLocation(items, i);
                    pr.IncrementProgress(1);

                    if (pr.Canceled) { pr.Close(); return selection; } 
                }
            }

            items = sortAll(items);
            // The selection is cleared so that afterwards it holds only the top-level items, the
            // previously selected groups and the complex shapes.
            db.UnSelectAll();
            
            pr.SetProgressText("Creating the selections");
            pr.SetProgress(0, items.Count);
            
            foreach (HierarchyNode item in items)
            {
                if (item.entity is ClosedShape)
                {
                    // Only closed shapes receive their children; children of any other entity are
                    // not linked back into the database.
                    foreach (HierarchyNode child in item.children)
                    {
                        db.AddChildElement((ClosedShape)item.entity, child.entity);
                    }
                }
                db.SelectItem(item.entity);
                pr.IncrementProgress(1);
                // A cancel stops linking and selecting the remaining items, but results below
                // still lists every item.
                if (pr.Canceled) { break; }
            }

            foreach (Group g in g_selection)
            {
                db.SelectItem(g);
            }

            foreach (Entity c in complex)
            {
                db.SelectItem(c);
            }

            List<Entity> results = new List<Entity>();
            foreach (HierarchyNode i_new in items)
            {
                results.Add(i_new.entity);
            }
            
            pr.Close();
            return results;
        }

        /// <summary>
        /// Inserts new_p into the forest at parents, using IsWithinEntity2D in both argument orders
        /// to decide which node goes under which.
        /// </summary>
        void addToRightLocation(List<HierarchyNode> parents, HierarchyNode new_p)
        {
            bool to_add = false;
            // Walks backwards so that RemoveAt does not shift entries not yet visited.
            for (Int32 i = parents.Count - 1; i >= 0; --i)
            {
                HierarchyNode p = parents[i];
                if (DataTools.Methods.IsWithinEntity2D(new_p.entity, p.entity))
                {
                    // p moves under new_p and the loop goes on, so new_p can take in several
                    // existing nodes.
                    parents.RemoveAt(i);
                    addToRightLocation(new_p.children, p);
                }
                else if (DataTools.Methods.IsWithinEntity2D(p.entity, new_p.entity))
                {
                    // new_p, with any nodes it has already taken in, goes under p; it is placed at
                    // the first such match only.
                    addToRightLocation(p.children, new_p);
                    to_add = true;
                    break;
                }
            }
            if (!to_add) { parents.Add(new_p); }
        }

        /// <summary>
        /// Flattens the tree by alternating depth. For a chain A&gt;B&gt;C&gt;D, the result is [A,
        /// C] with A.children=[B] and C.children=[D], so even-depth nodes become items and
        /// odd-depth nodes remain as their children.
        /// </summary>
        List<HierarchyNode> sortAll(List<HierarchyNode> unsorted)
        {
            List<HierarchyNode> result = new List<HierarchyNode>();
            foreach (HierarchyNode p in unsorted)
            {
                result.Add(p);
                foreach (HierarchyNode child in p.children)
                {
                    result.AddRange(sortAll(child.children));
                    // Clearing keeps odd-depth nodes as leaves, because their children are now
                    // items in the result.
                    child.children.Clear();
                }
            }
            return result;
        }

        /// <summary>
        /// Joins the selected open contours, selects the joined entities that are not in a group,
        /// selects the earlier groups again, and then runs arc cleanup over whatever the selection
        /// then holds.
        /// </summary>
        public void SimpleCleanup()
        {
            List<Group> g_selection = new List<Group>(this.db.SelectedGroups);
            List<Entity> selection = new List<Entity>(this.db.SelectedIndividualEntities);
            List<OpenContour> oc_selection = new List<OpenContour>();
            foreach (Entity e in selection)
            {
                if (e is OpenContour) { oc_selection.Add((OpenContour)e); }
            }

            IList<Entity> joined = CleanupTool.OpenContourJoining(this.db, oc_selection, null);

            foreach (Entity e in joined)
            {
                if (this.db.GetContainingGroup(e) == null) { this.db.SelectItem(e); }
            }
            foreach (Group g in g_selection) { this.db.SelectItem(g); }

            selection = new List<Entity>(this.db.Selection);
            CleanupTool.ArcCleanup(this.db, selection, null);
        }

        /// <summary>
        /// Groups each qualifying text with the first selected closed shape it intersects, and
        /// selects each new group.
        /// </summary>
        public void LabelGrouping()
        {
            Entity e;
            List<ClosedShape> shapes = new List<ClosedShape>();
            List<SimpleText> texts = new List<SimpleText>();
            foreach (Entity e2 in this.db.Selection)
            {
                e = e2;
                if (e is ClosedShape)
                {
                    shapes.Add((ClosedShape)e);
                }
                else if (e is SimpleText)
                {
                    Group g = this.db.GetContainingGroup(e);
                    if (g == null) { texts.Add((SimpleText)e); }
                    else
                    {
                        // A text is skipped when its group already contains any closed shape.
                        Boolean addTxt = true;
                        foreach (Entity g_e in g.Entities)
                        {
                            if (g_e is ClosedShape)
                            {
                                addTxt = false;
                                break;
                            }
                        }
                        if (addTxt) { texts.Add((SimpleText)e); }
                    }
                }
            }
            Object o1; Object o2;
            // When either side sits in a group, that whole group is grouped rather than the single
            // entity.
            foreach (SimpleText t in texts)
            {
                foreach (ClosedShape o in shapes)
                {
                    if (DataTools.Methods.Intersects(t, o))
                    {
                        Group g = this.db.GetContainingGroup(t);
                        if(g == null) { o1 = t; } else { o1 = g; }
                        g = this.db.GetContainingGroup(o);
                        if (g == null) { o2 = o; } else { o2 = g; }
                        Group newG = this.db.Group(o1, o2);
                        db.SelectItem(newG);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Tree node that pairs an entity with the nodes nested under it; the constructor creates
        /// children, so it is never null.
        /// </summary>
        sealed class HierarchyNode
        {
            public Entity entity;
            public List<HierarchyNode> children;

            public HierarchyNode()
            {
                this.children = new List<HierarchyNode>();
            }
        }
    }
}
