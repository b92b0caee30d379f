/*
 * Joins open contours on the same layer whose endpoints meet within the global cleanup tolerance,
 * turns contours that end where they start into closed shapes, and rounds entity corners after
 * removing linked tool paths. It also reorders or thins segment paths by nearest-endpoint search.
 * OpenContourJoining edits the database in two phases and consumes the list it is given.
 * RemoveSmallSegments, ExtractSegmentFromPath and OrderPath rely on FindNextSegment and
 * FindPrevSegment. These pick the segment whose start lies nearest a given end, or whose end lies
 * nearest a given start.
 */
using System;
using System.Collections.Generic;
using ArtDataSet;
using CaldaRen;
using CydeDor;

namespace DataTools
  {
  public static class CleanupTool
    {
    /// <summary>
    /// Returns the closed shapes built, any non-contour join results, and the contours left open.
    /// On cancel it returns only what was collected so far, and the unhandled contours stay in
    /// openContours. The passed list is edited in place and is empty after a full run.
    /// </summary>
    public static IList<Entity> OpenContourJoining(ArtTSDataBase database, IList<OpenContour> openContours)
      {
      IProgressReporter worker = ProgressReporter.GetProgressByKey("CleanupTool", true);
      worker.SetTitle(Localization.CleanupTool.OpenContourJoining);
      worker.SetDescription(Localization.General.Initializing_Please_Wait);
      worker.CancelEnabled = true;
      worker.Show(2000);

      double Tolerance = SettingsData.Globals.CleanUpTolerance;

      List<Entity> resultList = new List<Entity>();
      int joins = 0;
      int cleanupPasses = 0;
      int setCount = 0;

      // A pass repeats whenever the previous one changed the list size. Each join removes two
      // contours and inserts at most one, so a pass with no joins ends the loop.
      while (setCount != openContours.Count)
        {
        cleanupPasses++;
        if (worker != null) worker.SetDescription(Localization.General.Extracting_and_joining_vectors + cleanupPasses.ToString(System.Globalization.NumberFormatInfo.CurrentInfo) + "...");
        setCount = openContours.Count;
        for (int i = 0; i < openContours.Count; i++)
          {
          if (worker != null)
            {
            if (worker.Canceled) { worker.Close(); return resultList; }

            worker.SetProgressText(Localization.General.AnalyzingShape + i + Localization.General._Of_ + openContours.Count + Localization.General._Joins_ + joins + ".");

            worker.SetProgress(i, openContours.Count);
            }
          int offset = i;
          for (int j = 0; j < openContours.Count; j++)
            {
            if (worker != null)
              {
              if (worker.Canceled) { worker.Close(); return resultList; };
              }
            // Scanning starts at i itself and wraps around: with i = 3 in a list of 5 the
            // candidates are 3, 4, 0, 1, 2, and 3 is skipped by the identity test.
            int index = (offset + j) % openContours.Count;
            if (openContours[i] == openContours[index])
              continue;
            if (openContours[i].Layer != openContours[index].Layer) continue;

            Entity result = null;

            // Four endpoint pairings are tried in order. When both starts or both ends meet,
            // contour i is first reversed in the database so its matching end faces the other
            // contour. The contour whose end meets the other's start is always passed to Join
            // first.
            if (openContours[i].P2.IsWithinDistance(openContours[index].P1, Tolerance))
              result = database.Join(openContours[i], openContours[index], Tolerance);
            else if (openContours[i].P1.IsWithinDistance(openContours[index].P2, Tolerance))
              result = database.Join(openContours[index], openContours[i], Tolerance);
            else if (openContours[i].P1.IsWithinDistance(openContours[index].P1, Tolerance))
              {
              database.Reverse(openContours[i]);
              result = database.Join(openContours[i], openContours[index], Tolerance);
              }
            else if (openContours[i].P2.IsWithinDistance(openContours[index].P2, Tolerance))
              {
              database.Reverse(openContours[i]);
              result = database.Join(openContours[index], openContours[i], Tolerance);
              }

            if (result != null)
              {
              offset = index - 1;
              j = -1;
              joins++;

              // The larger index is removed first so the smaller one still points at the right
              // item; for i = 5 and index = 2, removing 5 and then 2 hits both.
              if (i > index)
                {
                openContours.RemoveAt(i);
                openContours.RemoveAt(index);
                }
              else
                {
                openContours.RemoveAt(index);
                openContours.RemoveAt(i);
                }

              // A joined contour goes back in at position i, clamped to the new count, so later
              // passes can extend it; any other result goes straight to the returned list.
              if (result is OpenContour)
                openContours.Insert(Math.Min(openContours.Count, i), (OpenContour)result);
              else
                resultList.Add(result);

              if (worker == null) break;

              if (worker.Canceled)
                {
                worker.Close();
                return resultList;
                }
              worker.SetProgressText(Localization.General.AnalyzingShape + i + Localization.General._Of_ + openContours.Count + Localization.General._Joins_ + joins + ".");
              worker.SetProgress(i, openContours.Count);
              // Only one join is made per i. The merged contour is not retried in this pass, but
              // the changed count forces another pass.
              break;
              }
            }
          }
        }

      if (worker != null)
        {
        worker.SetTitle(Localization.CleanupTool.TestShapes);
        worker.SetDescription(Localization.CleanupTool.FindingClosedShapes);
        }
      for (int i = openContours.Count - 1; i >= 0; i--)
        {
        if (worker != null)
          {
          if (worker.Canceled)
            {
            worker.Close();
            return resultList;
            }
          
          worker.SetProgressText(Localization.General.AnalyzingShape + i + Localization.General._Of_ + openContours.Count + Localization.General._Joins_ + joins + ".");
          worker.SetProgress(i, openContours.Count);
          }

        if (openContours[i].P2.IsWithinDistance(openContours[i].P1, Tolerance))
          {
          IList<DSegment2D> segments = DSegment2D.Duplicate(openContours[i].Segments);

          // The copy's last end is set to the first start so the shape closes exactly, not just
          // within tolerance.
          segments[segments.Count - 1].P23D = segments[0].P13D;

          ClosedShape ClosedShape = new ClosedShape(segments);

          ClosedShape.Layer = openContours[i].Layer;

          // Keys already present on the new shape get a fresh CProp with the same name and value;
          // other entries are added as given.
          if (openContours[i].Properties != null)
            foreach (System.Collections.Generic.KeyValuePair<string, CProp> pair in openContours[i].Properties)
              {
              if (ClosedShape.Properties.ContainsKey(pair.Key))
                ClosedShape.Properties[pair.Key] = new CProp(pair.Value.Name, pair.Value.Value);
              else
                ClosedShape.Properties.Add(pair.Key, pair.Value);
              }

          database.Delete(openContours[i]);
          database.Add(ClosedShape);
          database.SetSheetNumber(ClosedShape, openContours[i].SheetNumber);

          resultList.Add(ClosedShape);
          }
        else
          {
          resultList.Add(openContours[i]);
          }
        openContours.RemoveAt(i);
        }
      if (worker != null)
        worker.Close();
      return resultList;
      }

    /// <summary>
    /// Complex shapes are replaced by their components, closed shapes also bring their holes and
    /// open contours, and simple text is dropped. Every resulting entity then has its corners
    /// rounded with the cleanup tolerance.
    /// </summary>
    public static void ArcCleanup(ArtTSDataBase database, IList<Entity> entities)
      {
        #region Explode Complex Shapes
        List<Entity> toProcess = new List<Entity>(entities);
        List<Entity> processed = new List<Entity>();
        while (toProcess.Count > 0)
        {
          Entity entity = toProcess[0];
          toProcess.RemoveAt(0);
          
          if (!(entity is SimpleText))
          {
            IComplexShape complex = entity as IComplexShape;
            if (complex != null)
            {
              // Components go back on the queue, so nested complex shapes are opened down to their
              // parts; holes and open contours are added without further checks.
              toProcess.AddRange(complex.ComponentShapes);
              continue;
            }

            ClosedShape shape = entity as ClosedShape;
            if (shape != null)
            {
              foreach (ClosedShape hole in shape.Holes)
                processed.Add(hole);
              foreach (OpenContour open in shape.OpenContours)
                processed.Add(open);
            }

            processed.Add(entity);
          }
        }
        #endregion
        
        #region Actual Cleaning
        Dictionary<Entity, int> processedEntities;
        foreach (Entity entity in processed)
        {
          processedEntities = new Dictionary<Entity, int>();
          processedEntities.Add(entity, 0);          

          List<Entity> followingLink = new List<Entity>();
          followingLink.Add(entity);
          // Breadth-first walk over closed tool paths, following previous-link sources and
          // next-link destinations. The dictionary serves only as a visited set of keys and is
          // rebuilt per entity, so each entity's whole linked chain loses its tool paths before
          // the entity's segments are replaced.
          while (followingLink.Count > 0)
          {
            Entity currentEntity = followingLink[0];
            followingLink.RemoveAt(0);

            foreach (ToolPath toolpath in currentEntity.GetToolPaths())
            {
              ClosedToolPath closedToolpath = toolpath as ClosedToolPath;
              if (closedToolpath != null)
              {
                if (closedToolpath.PreviousLink != null)
                  if (!processedEntities.ContainsKey(closedToolpath.PreviousLink.Source))
                  {
                    processedEntities.Add(closedToolpath.PreviousLink.Source, 0);
                    followingLink.Add(closedToolpath.PreviousLink.Source);
                  }

                if (closedToolpath.NextLink != null)
                  if (!processedEntities.ContainsKey(closedToolpath.NextLink.Destination))
                  {
                    processedEntities.Add(closedToolpath.NextLink.Destination, 0);
                    followingLink.Add(closedToolpath.NextLink.Destination);
                  }
              }
            }
          }
          
          foreach (Entity currentEntity in processedEntities.Keys)
            database.RemoveToolPaths(currentEntity);

          // The last argument marks the segment list as closed, which holds only for ClosedShape
          // entities.
          IList<DSegment2D> segments = DSegment2D.RoundCorners(entity.RawSegments, SettingsData.Globals.CleanUpTolerance, entity is ClosedShape);
          database.ModifySegments(entity, segments);
        }
        #endregion
      }

    public static IList<DSegment2D> RemoveSmallSegments(IList<DSegment2D> path, double minLength)
      {
      IList<DSegment2D> result = DSegment2D.Duplicate(path);

      for (int i = 0; i < result.Count; i++)
        {
        DSegment2D seg = result[i];

        double length = CydeDor.Methods.Length2D(seg);
        if (length < minLength)
          {
          ExtractSegmentFromPath(ref result, i);
          // The list shifted left, so the same index is checked again. Earlier segments are not
          // rechecked even when a neighbour's end moved.
          i--;
          }
        }
      return result;
      }

    /// <summary>
    /// Removes the segment at index and closes the gap. The end of the segment found before it and
    /// the start of the one found after it both move onto the point given by P13D / P23D. A lone
    /// segment finds no neighbours and is simply removed.
    /// </summary>
    public static void ExtractSegmentFromPath(ref IList<DSegment2D> path, int index)
      {
      DSegment2D seg = path[index];

      DPoint3D middlePoint = seg.P13D / seg.P23D;
      int prev = FindPrevSegment(path, index, seg);
      int next = FindNextSegment(path, index, seg);

      DSegment2D prevSeg = prev == -1 ? null : path[prev];
      DSegment2D nextSeg = next == -1 ? null : path[next];

      if (prevSeg != null) prevSeg.P23D = middlePoint;
      if (nextSeg != null) nextSeg.P13D = middlePoint;

      path.RemoveAt(index);
      }

    /// <summary>
    /// Starts with the first segment, then keeps appending the remaining segment whose start is
    /// closest to the current end. No tolerance applies, so gaps do not break the chain.
    /// </summary>
    public static IList<DSegment2D> OrderPath(IList<DSegment2D> segments)
      {
      IList<DSegment2D> result = new List<DSegment2D>();
      if (segments.Count == 0) return result;

      IList<DSegment2D> noMatchList = new List<DSegment2D>(segments);
      IList<DSegment2D> remainingSegments = new List<DSegment2D>(segments);
      int i = 0;

      DSegment2D current = remainingSegments[i];
      result.Add(current);
      remainingSegments.RemoveAt(i);
      while (remainingSegments.Count > 0)
        {
        // The last removed index becomes the search start, which only decides ties.
        i = FindNextSegment(remainingSegments, i, current);
        if (i == -1)
          {
          int found = -1;
          while (found == -1 && remainingSegments.Count > 0)
            {
            i = 0;
            found = FindNextSegment(result, 0, remainingSegments[0]);
            if (found != -1)
              {
              current = remainingSegments[0];
              result.Insert(found, remainingSegments[0]);
              remainingSegments.RemoveAt(0);
              }
            else
              {
              noMatchList.Add(remainingSegments[0]);
              remainingSegments.RemoveAt(0);
              }
            }
          continue;
          }

        current = remainingSegments[i];
        result.Add(current);
        remainingSegments.RemoveAt(i);
        }

      return result;
      }

    /// <summary>
    /// Skips current by reference and scans circularly from startIndex. Strict less-than keeps the
    /// first of equal candidates. An empty path gives -1, and an exception mid-scan returns the
    /// best index found so far.
    /// </summary>
    public static int FindNextSegment(IList<DSegment2D> path, int startIndex, DSegment2D current)
      {
      double distance = double.MaxValue;
      int result = -1;
      try
        {
        int offset = 0;
        while (offset < path.Count)
          {
          int index = (startIndex + offset) % path.Count;
          if (current != path[index])
            {
            double tmp = Math.Abs(DPoint3D.Distance(current.P23D, path[index].P13D));
            if (tmp < distance)
              {
              result = index;
              distance = tmp;
              }
            }
          offset++;
          }
        }
      catch { }
      return result;
      }

    /// <summary>
    /// Compares current's start with each candidate's end while walking backwards from startIndex -
    /// 1, wrapping round to startIndex last. In a tie, the candidate just before startIndex wins.
    /// </summary>
    public static int FindPrevSegment(IList<DSegment2D> path, int startIndex, DSegment2D current)
      {
      double distance = double.MaxValue;
      int result = -1;
      int offset = path.Count - 1;
      while(offset >= 0)
        {
        int index = (startIndex + offset) % path.Count;
        if (current != path[index])
          {
          double tmp = Math.Abs(DPoint3D.Distance(current.P13D, path[index].P23D));
          if (tmp < distance)
            {
            result = index;
            distance = tmp;
            }
          }
        offset--;
        }
      return result;
      }
    }
  }
