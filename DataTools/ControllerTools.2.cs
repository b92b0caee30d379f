/*
 * Turns a tool path into lists of connected cutting segments. Engravings are split wherever a
 * segment does not start near the previous end. A linear tool path whose strategy is reconstructed
 * becomes one sequence. Any other linear path is split into jagd paths with evenly stepped depths,
 * adjusted for reversed bridges, continuous spiral and a trailing overshoot, then cut into
 * sequences at moves.
 */
using System;
using ArtDataSet;
using CydeDor;
using System.Collections.Generic;
using SettingsData;
using SettingsData.Toolpathing;

namespace DataTools
  {
  public static class ControllerTools
    {
    public static IList<IList<SegmentInfo>> GetToolpathData(ToolPath toolpath, double materialThickness)
      {
      #region Dispose of Engraving Type
      Engraving engr = toolpath as Engraving;
      if (engr != null)
        return GetEngravingData(engr);
      #endregion

      LinearToolPath tpath = toolpath as LinearToolPath;
      if (tpath == null) throw new InvalidOperationException("Toolpathing error - The toolpath being calculated is not LinearToolPath and it is not supported by the toolpathing.");   

      #region Optimized Reconstruct

      // All segments go into one sequence as Normal, numbered from 0, with no depth handling.
      if (tpath.Strategy.IsReconstructed)
        {
        IList<IList<SegmentInfo>> reconstructed = new List<IList<SegmentInfo>>();
        IList<SegmentInfo> current = new List<SegmentInfo>();
        reconstructed.Add(current);

        int index = 0;

        foreach (DSegment2D seg in tpath)
          {
          SegmentInfo info = new SegmentInfo(index, 0, seg);
          info.SegmentType = SegmentType.Normal;
          current.Add(info);
          index++;
          }

          return reconstructed;
        }
      #endregion

      List<SegmentInfo> path = Methods.GetNormalizedOrderedPath(tpath);
      if (path.Count == 0) return new List<IList<SegmentInfo>>();

      List<SegmentInfo>[] jagdPaths = Methods.GetJagdPaths(path, tpath.Strategy, tpath is ClosedToolPath, tpath.IsCleanupPass);

      double totalDepth = 0;
      double tolerance = SettingsData.Globals.DefaultTravellingHeight;
      bool continuousSpiral = false;

      object tmpObj = ToolParameter.GetPropertyValue(tpath.Strategy.MainTool, ToolParameter.Depth.Name, typeof(double));
      if (tmpObj != null) totalDepth = (double)tmpObj;

      // The cleanup thickness comes off the main depth only when the cleanup pass is enabled,
      // present on this path and thinner than the depth. For example, a depth of 10 with thickness
      // 1 gives 9.
      if (tpath.Strategy.CleanupPassParameters != null && 
          tpath.Strategy.CleanupPassParameters.HasCleanupPass &&
          tpath.CleanupPass != null &&
          tpath.Strategy.CleanupPassParameters.CleanupPassThickness < totalDepth)
        {
        totalDepth -= tpath.Strategy.CleanupPassParameters.CleanupPassThickness;
        }

      tmpObj = ToolParameter.GetPropertyValue(tpath.Strategy.MainTool, ToolParameter.ContinuousSpiral.Name, typeof(bool));
      if (tmpObj != null) continuousSpiral = (bool)tmpObj;

      bool reverseClosed = false;
      if (tpath is ClosedToolPath)
        {
        tmpObj = ToolParameter.GetPropertyValue(tpath.Strategy.MainTool, ToolParameter.ReverseDirection.Name, typeof(bool));
        if (tmpObj != null) reverseClosed = (bool)tmpObj;
        }
      List<Bridge> bridges = tpath.Bridges;
      // Each bridge is walked forward to the segment where it ends, wrapping past the last
      // segment, and then mirrored. For segments of 10, 10, 10 and a bridge on segment 0 at 8 with
      // length 5, it ends 3 into segment 1. That gives segment 3 - 1 - 1 = 1 with start 10 - 0 - 3
      // = 7.
      if (reverseClosed)
        {
        bridges = new List<Bridge>();
        foreach (Bridge b in tpath.Bridges)
          {
          int segIndex = b.Segment;
          double pos = b.StartPosition;
          double length = b.Length;
          double segLength = CydeDor.Methods.Length2D(tpath[segIndex]);

          while (length > (segLength - pos))
            {
            length -= (segLength - pos);
            pos = 0;
            segIndex++;
            if (segIndex == tpath.Count)
              segIndex = 0;

            segLength = CydeDor.Methods.Length2D(tpath[segIndex]);
            }

          Bridge newBridge = new Bridge();
          newBridge.StartPosition = segLength - pos - length;
          newBridge.Segment = tpath.Count - segIndex - 1;
          newBridge.Slope = b.Slope;
          newBridge.Length = b.Length;
          newBridge.Is2D = b.Is2D;
          newBridge.Height = b.Height;
          bridges.Add(newBridge);
          }
          }

      double cutwidth = 0d;
      tmpObj = ToolParameter.GetPropertyValue(tpath.Strategy.MainTool, ToolParameter.CutWidth.Name, typeof(double));
      if (tmpObj != null) cutwidth = (double)tmpObj;

      for (int i = 0; i < jagdPaths.Length; i++)
        {
        // Depths step evenly down: 3 paths with totalDepth 6 give -2, -4 and -6.
        double depth = -(double)(i + 1) / (double)jagdPaths.Length * totalDepth;
        jagdPaths[i] = Methods.ToDirectedSegments(jagdPaths[i], tpath, bridges, tolerance, depth, materialThickness, cutwidth);
        }
      
      // A later path that does not start at the height where the previous one ended gets an
      // InsertREmpty segment. Its offset is that end height minus the path's depth, for example -2
      // - (-4) = 2.
      if (continuousSpiral && jagdPaths.Length > 1 && tpath is ClosedToolPath)
        {        
        for (int i = 1; i < jagdPaths.Length; i++)
          {
          double depth = -(double)(i + 1) / (double)jagdPaths.Length * totalDepth;
          double z = jagdPaths[i - 1][jagdPaths[i - 1].Count - 1].CurrentSegment.Z2;
          if (jagdPaths[i][0].CurrentSegment.Z1 != z)
            {
            double offset = z - depth;
            Methods.InsertREmpty(jagdPaths[i], offset, depth, z, depth, 0, false);
            }
          }
        }

      List<SegmentInfo> lastPath = jagdPaths[jagdPaths.Length - 1];
      int segIndex2 = lastPath.Count - 1;
      while (segIndex2 > 0 && lastPath[segIndex2].SegmentType != SegmentType.Empty)
        segIndex2--;
      
      #region Offset Fill Recalc for Linear cutting width
      // A negative empty length is an overshoot l. That empty segment is removed and earlier non-R
      // segments are dropped while l covers them. The next segment, if not R, is then shortened by
      // what remains.
      if (segIndex2 >= 1 && lastPath[segIndex2].CurrentSegmentEmptyLength() < 0)
        {
        double l = -lastPath[segIndex2].CurrentSegmentEmptyLength();

        lastPath.RemoveAt(segIndex2);
        segIndex2--;
        double seglength = CydeDor.Methods.Length2D(lastPath[segIndex2].CurrentSegment);

        while (segIndex2 >= 0 && lastPath[segIndex2].SegmentType != SegmentType.R && l >= seglength)
          {
          l -= seglength;
          lastPath.RemoveAt(segIndex2);
          segIndex2--;
          if (segIndex2 >= 0)
            seglength = CydeDor.Methods.Length2D(lastPath[segIndex2].CurrentSegment);
          }
        if (segIndex2 >= 0 && lastPath[segIndex2].SegmentType != SegmentType.R && l >= 0)
          {
          double newlength = seglength - l;

          double z1 = lastPath[segIndex2].CurrentSegment.Z1;
          double z2 = lastPath[segIndex2].CurrentSegment.Z2;
          // With seglength 10, l 4, z1 0 and z2 -5, newlength is 6 and zmid is -3.
          double zmid = z1 + ((z2 - z1) * newlength / seglength);

          lastPath[segIndex2].CurrentSegment = CydeDor.Methods.GetUntil2D(lastPath[segIndex2].CurrentSegment, seglength - l);
          Methods.UpdateLine2DAfterCut(lastPath, ref segIndex2, z1, zmid, false);
          }
        }
      #endregion

      List<IList<SegmentInfo>> result = new List<IList<SegmentInfo>>();
      List<SegmentInfo> currentInfo = new List<SegmentInfo>();

      // Sequences break at every move and, unless the spiral is continuous, between jagd paths.
      // Empty segments are dropped without a break, and no empty sequence is added.
      for (int i = 0; i < jagdPaths.Length; i++)
        {
        if (i > 0 && !continuousSpiral && currentInfo.Count > 0)
          {
          result.Add(currentInfo);
          currentInfo = new List<SegmentInfo>();
          }
        foreach (SegmentInfo seg in jagdPaths[i])
          {
          if (seg.IsMove())
            {
            if (currentInfo.Count > 0)
              {
              result.Add(currentInfo);
              currentInfo = new List<SegmentInfo>();
              }
            }
          else
            {
            if (!seg.IsEmpty())
              currentInfo.Add(seg);
            }
          }
        }
      if (currentInfo.Count > 0)
        result.Add(currentInfo);

      return result;
      }

    /// <summary>
    /// A new sequence starts whenever a segment begins farther than the toolpathing tolerance from
    /// the previous end. Segment types come from SegmentTypes when present and are Normal
    /// otherwise. An empty engraving gives an empty list.
    /// </summary>
    private static IList<IList<SegmentInfo>> GetEngravingData(Engraving engr)
      {
      List<IList<SegmentInfo>> result = new List<IList<SegmentInfo>>();
      DPoint2D cPoint = null;
      List<SegmentInfo> sequence = null;

      for (int i = 0; i < engr.Count; i++)
        {
        DSegment2D seg = engr[i];
        SegmentType sType = engr.SegmentTypes == null ? SegmentType.Normal : (SegmentType)engr.SegmentTypes[i];

        if (cPoint == null ||
            !cPoint.IsWithinDistance(seg.P1, SettingsData.Globals.ToolpathingTolerance))
          {
          if (sequence != null)
            result.Add(sequence);
          sequence = new List<SegmentInfo>();
          }

        SegmentInfo info = new SegmentInfo(i, 0, seg);
        info.SegmentType = sType;
        sequence.Add(info);
        cPoint = seg.P2;
        }
      if (sequence != null)
        result.Add(sequence);

      return result;
      }
    }
  }
