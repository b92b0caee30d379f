/*
 * Geometry cleanup routines for contours held in an ArtTSDataBase, each reporting to a cancelable
 * progress reporter that is attached to a parent when one is given. OpenContourJoining repeatedly
 * merges same-layer open contours whose endpoints lie within the global cleanup tolerance, then
 * turns contours whose ends meet into closed shapes. ArcCleanup flattens entities into single
 * shapes, strips tool paths from each shape and every shape linked to it, and rounds its corners.
 * The segment-list helpers work together: RemoveSmallSegments uses ExtractSegmentFromPath, which
 * finds neighbours through FindPrevSegment and FindNextSegment, and OrderPath chains segments with
 * FindNextSegment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SettingsData;
using CydeDor;
using ArtDataSet;
using CaldaRen;

namespace DataTools
{
    public static class CleanupTool
    {
        /// <summary>
        /// Mutates the caller's list: joined pairs are replaced in place and, unless canceled,
        /// every remaining contour is removed in the final pass, so the list ends empty. The result
        /// holds joins that did not yield an open contour, new closed shapes and contours left
        /// open; on cancel it holds only what was collected so far.
        /// </summary>
        public static IList<ArtDataSet.Entity> OpenContourJoining(ArtTSDataBase database, IList<ArtDataSet.OpenContour> openContours, CaldaRen.IProgressReporter prParent = null)
        {
            CaldaRen.IProgressReporter pr = CaldaRen.ProgressReporter.GetProgressByKey("CleanupTool_OpenContourJoining", true);
            pr.SetTitle("Cleanup_JoiningOpenContoursShort");
            pr.SetDescription("Cleanup_JoiningOpenCOntoursLong");
            pr.CancelEnabled = true;
            // With a parent the reporter is shown as its sub-progress; otherwise it is shown
            // directly.
            if (prParent != null)
                prParent.AttachSubProgressR(pr);
            else
                pr.Show(2000);

            double tol = SettingsData.Globals.CleanUpTolerance;
            List<Entity> retVal = new List<Entity>();

            int total = 0;
            int changed = 0;
            int count = 0;
            // Passes repeat until one leaves the count unchanged, meaning no join happened;
            // changed records the count at the start of each pass. Each join removes two contours
            // and inserts at most one, so the loop ends.
            while (changed != openContours.Count)
            {
                count++;
                
                if (pr != null)
                    pr.SetDescription("Cleanup_JoiningOpenContoursLoop1" + count + "Cleanup_JoiningOpenContoursLoop2");
                changed = openContours.Count;

                for (int i = 0; i < openContours.Count; i++)
                {
                    if (pr != null)
                    {
                        if (pr.Canceled)
                        {
                            pr.Close();
                            return retVal;
                        }
                        pr.SetProgressText("Cleanup_JoiningOpenContoursInside1" + i + "Cleanup_JoiningOpenContoursInside2"
                             + openContours.Count + "Cleanup_JoiningOpenContoursInside3" + total + "Cleanup_JoiningOpenContoursInside4");
                        pr.SetProgress(i, openContours.Count);
                    }

                    int idx = i;
                    // Scans the other contours circularly from idx; j = 0 gives k = i, which the
                    // reference check skips.
                    for (int j = 0; j < openContours.Count; j++)
                    {
                        if (pr != null && pr.Canceled)
                        {
                            pr.Close();
                            return retVal;
                        }
                        int k = (idx + j) % openContours.Count;
                        // Only distinct contours on the same layer are joined. The four cases test
                        // i's end against k's start, i's start against k's end, both starts, then
                        // both ends; in the last two i is reversed first and the join order
                        // matches the first and second case.
                        if (openContours[i] != openContours[k] && openContours[i].Layer == openContours[k].Layer)
                        {
                            Entity res = null;
                            if (openContours[i].P2.IsWithinDistance(openContours[k].P1, tol))
                            {
                                res = database.Join(openContours[i], openContours[k], tol);
                            }
                            else if (openContours[i].P1.IsWithinDistance(openContours[k].P2, tol))
                            {
                                res = database.Join(openContours[k], openContours[i], tol);
                            }
                            else if (openContours[i].P1.IsWithinDistance(openContours[k].P1, tol))
                            {
                                database.Reverse(openContours[i]);
                                res = database.Join(openContours[i], openContours[k], tol);
                            }
                            else if (openContours[i].P2.IsWithinDistance(openContours[k].P2, tol))
                            {
                                database.Reverse(openContours[i]);
                                res = database.Join(openContours[k], openContours[i], tol);
                            }
                            // A null result means no join, and the scan goes on with the next k.
                            if (res != null)
                            {
                                idx = k - 1;
                                j = -1;
                                total++;
                                // The higher index is removed first so the lower one still points
                                // at the right contour; e.g. i = 2, k = 5 removes 5, then 2.
                                if (i > k)
                                {
                                    openContours.RemoveAt(i);
                                    openContours.RemoveAt(k);
                                }
                                else
                                {
                                    openContours.RemoveAt(k);
                                    openContours.RemoveAt(i);
                                }
                                // An open-contour result takes i's slot, clamped to the shortened
                                // list's end, and is met again on later passes; any other result
                                // goes straight to the output.
                                if (res is ArtDataSet.OpenContour)
                                    openContours.Insert(Math.Min(openContours.Count, i), (ArtDataSet.OpenContour)res);
                                else
                                    retVal.Add(res);
                                if (pr != null)
                                {
                                    if (pr.Canceled)
                                    {
                                        pr.Close();
                                        return retVal;
                                    }
                                    pr.SetProgressText("Cleanup_JoiningOpenContoursInside1" + i + "Cleanup_JoiningOpenContoursInside2"
                                        + openContours.Count + "Cleanup_JoiningOpenContoursInside3" + total + "Cleanup_JoiningOpenContoursInside4");
                                    pr.SetProgress(i, openContours.Count);
                                }
                                // After a join the scan for i stops and the loop moves on to the
                                // next index.
                                break;
                            }
                        }
                    }
                }
            }

            if (pr != null)
                pr.SetDescription("Cleanup_JoiningOpenContoursLoop3");
            // Walks backwards so the RemoveAt(i) closing each step does not shift contours not yet
            // visited.
            for (int i = openContours.Count - 1; i >= 0; i--)
            {
                if (pr != null)
                {
                    if (pr.Canceled)
                    {
                        pr.Close();
                        return retVal;
                    }
                    pr.SetProgressText("Cleanup_JoiningOpenContoursInside1" + i + "Cleanup_JoiningOpenContoursInside2"
                        + openContours.Count + "Cleanup_JoiningOpenContoursInside3" + total + "Cleanup_JoiningOpenContoursInside4");
                    pr.SetProgress(i, openContours.Count);
                }
                // A contour whose end lies within tol of its start becomes a closed shape made
                // from copied segments; the copy's last end is set to the first start so the gap
                // is closed exactly.
                if (openContours[i].P2.IsWithinDistance(openContours[i].P1, tol))
                {
                    IList<DSegment2D> segs = DSegment2D.Duplicate(openContours[i].Segments);
                    segs[segs.Count - 1].P23D = segs[0].P13D;
                    ClosedShape cs = new ArtDataSet.ClosedShape(segs);
                    cs.Layer = openContours[i].Layer;
                    if (openContours[i].Properties != null)
                    {
                        // A key the new shape already has gets a new CProp with the same name and
                        // value; a new key gets the original CProp object.
                        foreach (KeyValuePair<string, CProp> kvp in openContours[i].Properties)
                        {
                            if (cs.Properties.ContainsKey(kvp.Key))
                                cs.Properties[kvp.Key] = new CProp(kvp.Value.Name, kvp.Value.Value);
                            else
                                cs.Properties.Add(kvp.Key, kvp.Value);
                        }
                    }
                    // The closed shape replaces the open contour in the database and keeps its
                    // sheet number.
                    database.Delete(openContours[i]);
                    database.Add(cs);
                    database.SetSheetNumber(cs, openContours[i].SheetNumber);
                    retVal.Add(cs);
                }
                else
                {
                    retVal.Add(openContours[i]);
                }
                openContours.RemoveAt(i);
            }
            if (pr != null)
                pr.Close();
            return retVal;
        }

        /// <summary>
        /// Rounds the corners of every shape found in entities and writes the new segments back to
        /// the database; on cancel the loop stops and shapes not yet reached keep their segments.
        /// </summary>
        public static void ArcCleanup(ArtDataSet.ArtTSDataBase database, IList<ArtDataSet.Entity> entities, CaldaRen.IProgressReporter prParent = null)
        {
            CaldaRen.IProgressReporter pr = CaldaRen.ProgressReporter.GetProgressByKey("CleanupTool_ArcCleanup", true);
            pr.SetTitle("Cleanup_JoiningOpenContoursShort");
            pr.SetDescription("Cleanup_ArcCleanupLong");
            pr.CancelEnabled = true;

            if (prParent != null)
                prParent.AttachSubProgressR(pr);
            else
                pr.Show(2000);


            List<Entity> deps = new List<Entity>(entities);
            List<Entity> ents = new List<Entity>();
            // Flattens the input breadth-first: text is skipped, complex shapes are replaced by
            // their components, and a closed shape adds its holes and open contours before itself.
            // Holes and open contours are not expanded further.
            while (deps.Count > 0)
            {
                Entity curr = deps[0];
                deps.RemoveAt(0);

                if (curr is SimpleText)
                    continue;
                else if (curr is IComplexShape)
                {
                    deps.AddRange(((IComplexShape)curr).ComponentShapes);
                    continue;
                }
                else if (curr is ClosedShape)
                {
                    foreach (Entity e in ((ClosedShape)curr).Holes)
                        ents.Add(e);
                    foreach (Entity e in ((ClosedShape)curr).OpenContours)
                        ents.Add(e);
                }
                ents.Add(curr);
            }

            pr.SetProgressStyle(false);
            pr.SetProgress(0, ents.Count);
            foreach (Entity ene in ents)
            {
                pr.IncrementProgress(1);
                if (pr.Canceled)
                    break;

                // Breadth-first walk over closed tool path links from ene: each previous link's
                // source and next link's destination is queued once, with accum's keys acting as
                // the visited set so chains and cycles end. Every entity found loses its tool
                // paths before ene's geometry changes.
                Dictionary<Entity, int> accum = new Dictionary<Entity, int>();
                accum.Add(ene, 0);
                List<Entity> temp = new List<Entity>();
                temp.Add(ene);
                while (temp.Count > 0)
                {
                    Entity e = temp[0];
                    temp.RemoveAt(0);
                    foreach (ToolPath tp in e.GetToolPaths())
                    {
                        ClosedToolPath ctp = tp as ClosedToolPath;
                        if (ctp != null)
                        {
                            if (ctp.PreviousLink != null && !accum.ContainsKey(ctp.PreviousLink.Source))
                            {
                                accum.Add(ctp.PreviousLink.Source, 0);
                                temp.Add(ctp.PreviousLink.Source);
                            }
                            if (ctp.NextLink != null && !accum.ContainsKey(ctp.NextLink.Destination))
                            {
                                accum.Add(ctp.NextLink.Destination, 0);
                                temp.Add(ctp.NextLink.Destination);
                            }
                        }
                    }
                }

                foreach (Entity e in accum.Keys)
                    database.RemoveToolPaths(e, true);

                // The path is rounded as closed only for closed shapes.
                IList<DSegment2D> segments = DSegment2D.RoundCorners(ene.RawSegments, SettingsData.Globals.CleanUpTolerance, ene is ClosedShape);
                database.ModifySegments(ene, segments);
            }
            pr.Close();
        }

        /// <summary>
        /// Works on a duplicate, leaving path unchanged. Each segment shorter than minLength is
        /// removed and its neighbours meet at its midpoint; e.g. lengths 5, 0.1, 5 with minLength 1
        /// leave two segments joined where the short one's middle was.
        /// </summary>
        public static IList<CydeDor.DSegment2D> RemoveSmallSegments(IList<DSegment2D> path, double minLength)
        {
            IList<DSegment2D> segments = DSegment2D.Duplicate(path);
            for (int i = 0; i < segments.Count; i++)
            {
                DSegment2D s = segments[i];
                double len = CydeDor.Methods.Length2D(s);
                if (len < minLength)
                {
                    ExtractSegmentFromPath(ref segments, i);
                    // Stepping back re-checks the segment that moved into slot i.
                    i--;
                }
            }
            return segments;
        }

        /// <summary>
        /// Removes path[index] and moves onto its midpoint the end of the segment whose end lies
        /// nearest its start and the start of the segment whose start lies nearest its end, keeping
        /// neighbours connected. Neighbours are picked by distance, not list position; with none,
        /// as in a one-segment path, the segment is just removed.
        /// </summary>
        public static void ExtractSegmentFromPath(ref IList<DSegment2D> path, int index)
        {
            DSegment2D off = path[index];
            DPoint3D mid = (off.P13D + off.P23D) / 2;

            int prev = FindPrevSegment(path, index, off);
            int next = FindNextSegment(path, index, off);

            DSegment2D pre = prev == -1 ? null : path[prev];
            DSegment2D post = next == -1 ? null : path[next];
            if (pre != null)
                pre.P23D = mid;
            if (post != null)
                post.P13D = mid;
            path.RemoveAt(index);
        }

        /// <summary>
        /// Starts with the first segment and keeps appending the remaining segment whose start lies
        /// nearest the last one's end, with no distance limit. The input list is not changed, but
        /// the segment objects are shared with it.
        /// </summary>
        public static IList<DSegment2D> OrderPath(IList<DSegment2D> segments)
        {
            IList<DSegment2D> newPath = new List<DSegment2D>();
            if (segments.Count == 0)
                return newPath;

            IList<DSegment2D> extra = new List<DSegment2D>(segments);
            IList<DSegment2D> temp = new List<DSegment2D>(segments);
            int index = 0;
            DSegment2D prev = temp[index];
            newPath.Add(prev);
            temp.RemoveAt(index);
            while (temp.Count > 0)
            {
                index = FindNextSegment(temp, index, prev);
                // When no next segment is found, each remaining segment is instead inserted before
                // the segment in newPath whose start lies nearest its end.
                if (index == -1)
                {
                    int where = -1;
                    while (where == -1 && temp.Count > 0)
                    {
                        index = 0;
                        where = FindNextSegment(newPath, 0, temp[0]);
                        if (where != -1)
                        {
                            prev = temp[0];
                            newPath.Insert(where, temp[0]);
                            temp.RemoveAt(0);
                        }
                        else
                        {
                            extra.Add(temp[0]);
                            temp.RemoveAt(0);
                        }
                    }
                }
                else
                {
                    prev = temp[index];
                    newPath.Add(prev);
                    temp.RemoveAt(index);
                }
            }

            return newPath;
        }

        /// <summary>
        /// Returns the index of the entry, skipping those equal to current, whose start lies
        /// nearest current's end, or -1 when there is none. The search runs circularly from
        /// startIndex, and on a tie the first one met wins.
        /// </summary>
        public static int FindNextSegment(IList<DSegment2D> path, int startIndex, DSegment2D current)
        {
            int len = path.Count;
            double dist = double.MaxValue;
            int index = -1;
            try
            {
                for (int i = 0; i < len; i++)
                {
                    int pos = (startIndex + i) % path.Count;
                    if (current != path[pos])
                    {
                        double d = Math.Abs(DPoint3D.Distance(current.P23D, path[pos].P13D));
                        if (d < dist)
                        {
                            index = pos;
                            dist = d;
                        }
                    }
                }
            }
            catch { }
            return index;
        }

        /// <summary>
        /// Returns the index of the entry whose end lies nearest current's start, or -1 if none.
        /// Positions are visited from startIndex + Count - 1 down to startIndex, modulo Count, so
        /// on a tie the first one met in that order wins.
        /// </summary>
        public static int FindPrevSegment(IList<DSegment2D> path, int startIndex, DSegment2D current)
        {
            double dist = double.MaxValue;
            int index = -1;
            for (int i = path.Count - 1; i >= 0; i--)
            {
                int pos = (startIndex + i) % path.Count;
                if (current != path[pos])
                {
                    double d = Math.Abs(DPoint3D.Distance(current.P13D, path[pos].P23D));
                    if (d < dist)
                    {
                        index = pos;
                        dist = d;
                    }
                }
            }
            return index;
        }
    }
}
