/*
 * Represents a cutting path made of 2D segments, together with a toolpathing strategy, a list of
 * bridges and a V-cut reverse flag. Bounds are padded by half the larger cut width of the main
 * tool and the prepiercing tool. A bridge is placed by a start segment, a distance along that
 * segment and a length. GetBridgeInfo finds where a bridge starts and ends, and GetBridgeMarkers
 * builds the path pieces the bridge covers and offsets them by the marker width. Marker results
 * are cached per bridge index in non-serialized lists that Set_BridgeNeedsUpdate invalidates and
 * OnBridgeRemoved keeps aligned with Bridges.
 */
using System;
using System.Collections.Generic;
using CydeDor;
using SettingsData;
using SettingsData.Toolpathing;

namespace ArtDataSet
{
   public class LinearToolPath : ToolPath
   {
      private ToolpathingStrategy m_strategy;
      private List<Bridge> m_bridges = new List<Bridge>();
      private bool m_isVCutReversePass;
      private Bounds m_bounds;
      /// <summary>
      /// Per-bridge dirty flags, not serialized. A missing entry counts as needing an update, so
      /// after deserialization every bridge is rebuilt.
      /// </summary>
      [NonSerialized]
      private List<bool> m_bridgeNeedsUpdate;
      /// <summary>
      /// Cached marker segments, kept index-aligned with Bridges.
      /// </summary>
      [NonSerialized]
      private List<IList<DSegment2D>> m_bridgeMarkers;

      public LinearToolPath()
      {
      }

      /// <summary>
      /// Duplicates each segment, but adds the same Bridge objects to the new list. Changes to a
      /// bridge, such as GetBridgeMarkers clamping its Length, are therefore seen by both paths.
      /// </summary>
      public LinearToolPath(LinearToolPath other)
      {
         m_strategy = new ToolpathingStrategy(other.m_strategy);
         foreach (DSegment2D seg in other)
         {
            Add(DSegment2D.Duplicate(seg));
         }
         foreach (Bridge bridge in other.Bridges)
         {
            this.Bridges.Add(bridge);
         }
         IsCleanupPass = other.IsCleanupPass;
         IsVCutReversePath = other.IsVCutReversePath;
      }

      public LinearToolPath(IEnumerable<DSegment2D> segments)
         : base(segments)
      {
      }

      public bool IsVCutReversePath
      {
         get { return m_isVCutReversePass; }
         set { m_isVCutReversePass = value; }
      }

      public List<Bridge> Bridges
      {
         get { return m_bridges; }
         set { m_bridges = value; }
      }

      public ToolpathingStrategy Strategy
      {
         get { return m_strategy; }
         set { m_strategy = value; }
      }

      public override Bounds Bounds
      {
         get
         {
            // Cached in m_bounds until BoundsNeedUpdate is set again. Example: main tool cut width
            // 6 and prepiercing tool width 8 give cutExt 8, so the base bounds are padded by 4 on
            // each side.
            if (BoundsNeedUpdate)
            {
               double cutExt = 0.0;
               if (m_strategy != null)
               {
                  if (m_strategy.MainTool != null)
                  {
                     object cutWidthObj = ToolParameter.GetPropertyValue(m_strategy.MainTool, ToolParameter.CutWidth.Name, typeof(double));
                     if (cutWidthObj != null)
                     {
                        cutExt = (double)cutWidthObj;
                     }
                     if (m_strategy.HasPrePiercing && m_strategy.PrepiercingTool != null)
                     {
                        double cr2 = 0.0;
                        cutWidthObj = ToolParameter.GetPropertyValue(m_strategy.PrepiercingTool, ToolParameter.CutWidth.Name, typeof(double));
                        if (cutWidthObj != null)
                        {
                           cr2 = (double)cutWidthObj;
                        }
                        if (cr2 > cutExt)
                        {
                           cutExt = cr2;
                        }
                     }
                  }
               }

               m_bounds = base.Bounds.Pad2D(cutExt / 2.0);
               BoundsNeedUpdate = false;
            }
            return m_bounds;
         }
      }
      /// <summary>
      /// The padded Bounds are used as-is; no separate lead-in exclusion is done here.
      /// </summary>
      public override Bounds BoundsNoLeadins
      {
         get { return Bounds; }
      }

      public bool IsDrillToolpath
      {
         get
         {
            // Only checks that the main tool's type has a property with the drilling-tool name;
            // the value of that property is not read.
            if (Strategy != null &&
                Strategy.MainTool != null &&
                (Strategy.MainTool.GetType().GetProperty(ToolParameter.IsDrillingTool.Name) != null))
            {
               return true;
            }

            // Otherwise a single zero-length segment (P1 equals P2) also counts as a drill hit.
            return Count == 1 && this[0].P1 == this[0].P2;
         }
      }

      public bool IsNormalToolpath
      {
         get { return !IsDrillToolpath; }
      }

      /// <summary>
      /// The tangent outputs are always 0. A segment that is not a line is cast to DArc2D, so any
      /// other segment type throws.
      /// </summary>
      public void GetBridgeInfo(Bridge bridge, out DPoint2D startPoint, out double startTangentRadians, out DPoint2D endPoint, out double endTangentRadians)
      {
         startTangentRadians = 0;
         endTangentRadians = 0;

         DSegment2D bridgeSeg = this[bridge.Segment];
         DLine2D line2d = bridgeSeg as DLine2D;
         if (line2d != null)
         {
            Vector2D v = line2d.Displacement;
            Vector2D n = v.Normalized();
            // On a line, the start point is the line's position plus its unit direction times
            // StartPosition.
            Vector2D remainder = n.Times(bridge.StartPosition);
            startPoint = new DPoint2D(remainder.Plus(line2d.Position));
         }
         else
         {
            DArc2D arc2d = (DArc2D)bridgeSeg;
            // On an arc, the distance becomes an angle: StartPosition 5 on radius 10 gives 0.5 rad
            // from the start angle. The angle is negated when the included angle is negative, so
            // it follows the arc's direction.
            double relativeAngle = bridge.StartPosition / arc2d.Radius;
            if (arc2d.IncludedAngleInRadians < 0)
            {
               relativeAngle = -relativeAngle;
            }
            Vector2D centre = arc2d.Centre.ToVector2D();
            startPoint = new DPoint2D(centre.Plus(new Vector2D(arc2d.StartAngleInRadians + relativeAngle).Times(arc2d.Radius)));
         }

         // Subtracts whole segment lengths until the remainder fits, wrapping to segment 0.
         // Example: segment lengths 10 and 20 with a bridge on segment 0, start 8 and length 5
         // give 13, which leaves 3 along segment 1.
         double length = bridge.StartPosition + bridge.Length;
         int index = bridge.Segment;
         while (length > Methods.Length2D(bridgeSeg))
         {
            length -= Methods.Length2D(bridgeSeg);
            ++index;
            if (index == Count)
            {
               index = 0;
            }
            bridgeSeg = this[index];
         }

         line2d = bridgeSeg as DLine2D;
         if (line2d != null)
         {
            Vector2D v = line2d.Displacement;
            Vector2D n = v.Normalized();
            Vector2D remainder = n.Times(length);
            endPoint = new DPoint2D(remainder.Plus(line2d.Position));
         }
         else
         {
            DArc2D arc2d = (DArc2D)bridgeSeg;
            double relativeAngle = length / arc2d.Radius;
            if (arc2d.IncludedAngleInRadians < 0)
            {
               relativeAngle = -relativeAngle;
            }
            Vector2D centre = arc2d.Centre.ToVector2D();
            endPoint = new DPoint2D(centre.Plus(new Vector2D(arc2d.StartAngleInRadians + relativeAngle).Times(arc2d.Radius)));
         }
      }

      public IList<DSegment2D> GetBridgeMarkers(int bridgeIndex)
      {
         // Returns a copy of the cache when the flag is clear. Otherwise it rebuilds the markers,
         // which also clamps the bridge's Length to the path length. That clamp changes the Bridge
         // object itself.
         if (!Get_BridgeNeedsUpdate(bridgeIndex))
         {
            return GetCachedBridgeMarkers(bridgeIndex);
         }
         double cutWidth = GetMarkerWidth();
         List<DSegment2D> rawBridge = new List<DSegment2D>();

         Bridge bridge = Bridges[bridgeIndex];
         if (bridge.Length > this.Length2D)
         {
            bridge.Length = this.Length2D;
         }
         int index = bridge.Segment;
         DSegment2D seg = this[index];
         double length = bridge.Length + bridge.StartPosition;
         double segLen = Methods.Length2D(seg);
         DPoint2D startPoint;
         DPoint2D endPoint;
         double startAngle;
         double endAngle;
         GetBridgeInfo(bridge, out startPoint, out startAngle, out endPoint, out endAngle);
         // Collects the covered pieces: the start point to the end of the first segment, then
         // whole later segments, then a final piece ending at endPoint.
         while (length > segLen)
         {
            if (typeof(DArc2D).IsInstanceOfType(seg))
            {
               DArc2D arc = (DArc2D)seg;
               rawBridge.Add(new DArc2D(arc.Centre, startPoint, seg.P2, arc.IncludedAngleInRadians > 0));
            }
            else
            {
               rawBridge.Add(new DLine2D(startPoint, seg.P2));
            }
            length -= segLen;
            ++index;
            if (index == Count)
            {
               // A closed path wraps to segment 0. An open path stops at its last segment, and
               // zeroing length skips the final piece.
               if (this is ClosedToolPath)
               {
                  index = 0;
               }
               else
               {
                  length = 0;
                  break;
               }
            }
            seg = this[index];
            segLen = Methods.Length2D(seg);
            // Each piece after the first begins at its own segment's start.
            startPoint = seg.P1;
         }
         if (length > 0)
         {
            if (typeof(DArc2D).IsInstanceOfType(seg))
            {
               DArc2D arc = (DArc2D)seg;
               rawBridge.Add(new DArc2D(arc.Centre, startPoint, endPoint, arc.IncludedAngleInRadians > 0));
            }
            else
            {
               rawBridge.Add(new DLine2D(startPoint, endPoint));
            }
         }
         List<DSegment2D> retval = new List<DSegment2D>();
         // Offsets the covered pieces twice with the marker width, once with Inside and once with
         // None, and concatenates the routes from both.
         foreach (IList<DSegment2D> list in ArtToolPath.SegmentPath.CreatePathWorker3(
            cutWidth, null, false, true, ArtToolPath.PathOffset.Inside, .01, rawBridge, true, true).Routes)
         {
            retval.AddRange(list);
         }
         foreach (IList<DSegment2D> list in ArtToolPath.SegmentPath.CreatePathWorker3(
            cutWidth, null, false, true, ArtToolPath.PathOffset.None, .01, rawBridge, true, true).Routes)
         {
            retval.AddRange(list);
         }
         // The cache stores a duplicate and GetCachedBridgeMarkers returns another, so callers who
         // edit the result do not alter the cache.
         CacheBridgeMarkers(bridgeIndex, retval);
         Set_bridgeNeedsUpdate(bridgeIndex, false);
         return retval;
      }

      /// <summary>
      /// Strategy must be non-null. A missing or non-double cut width, or any width below 1, gives
      /// 1.
      /// </summary>
      public double GetMarkerWidth()
      {
         double cutWidth = 0;
         object cutWidthValue = ToolParameter.GetPropertyValue(Strategy.MainTool, ToolParameter.CutWidth.Name, typeof(double));
         if (cutWidthValue is double)
         {
            cutWidth = (double)cutWidthValue;
         }
         if (cutWidth < 1)
         {
            cutWidth = 1;
         }
         return cutWidth;
      }

      /// <summary>
      /// Deletes the entries at this index so the cache entries of later bridges shift down with
      /// Bridges.
      /// </summary>
      protected internal void OnBridgeRemoved(int bridgeIndex)
      {
         RemoveBridgeMarkersAtIndex(bridgeIndex);
      }
      private void RemoveBridgeMarkersAtIndex(int bridgeIndex)
      {
         if (m_bridgeNeedsUpdate != null && bridgeIndex < m_bridgeNeedsUpdate.Count)
            m_bridgeNeedsUpdate.RemoveAt(bridgeIndex);
         if (m_bridgeMarkers != null && bridgeIndex < m_bridgeMarkers.Count)
            m_bridgeMarkers.RemoveAt(bridgeIndex);
      }

      protected internal bool Get_BridgeNeedsUpdate(int bridgeIndex)
      {
         // No list, or an index past its end, means the bridge still needs markers.
         if (m_bridgeNeedsUpdate == null || m_bridgeNeedsUpdate.Count <= bridgeIndex)
            return true;
         return m_bridgeNeedsUpdate[bridgeIndex];
      }
      protected internal void Set_BridgeNeedsUpdate(int bridgeIndex)
      {
         Set_bridgeNeedsUpdate(bridgeIndex, true);
      }

      /// <summary>
      /// Setting true only touches existing entries and empties their cached markers; absent
      /// entries already read as dirty. Setting false pads the list with true, so other bridges
      /// stay dirty.
      /// </summary>
      private void Set_bridgeNeedsUpdate(int bridgeIndex, bool needsUpdate)
      {
         if (needsUpdate)
         {
            if (m_bridgeNeedsUpdate != null && m_bridgeNeedsUpdate.Count > bridgeIndex)
            {
               m_bridgeNeedsUpdate[bridgeIndex] = true;
               if (m_bridgeMarkers != null && m_bridgeMarkers.Count > bridgeIndex && m_bridgeMarkers[bridgeIndex] != null)
               {
                  m_bridgeMarkers[bridgeIndex].Clear();
               }
            }
         }
         else
         {
            if (m_bridgeNeedsUpdate == null)
               m_bridgeNeedsUpdate = new List<bool>();
            while (m_bridgeNeedsUpdate.Count <= bridgeIndex)
               m_bridgeNeedsUpdate.Add(true);
            m_bridgeNeedsUpdate[bridgeIndex] = false;
         }
      }

      private IList<DSegment2D> GetCachedBridgeMarkers(int bridgeIndex)
      {
         // Expects an entry at this index; it is reached only after CacheBridgeMarkers has filled
         // it and the flag has been cleared.
         return DSegment2D.Duplicate(m_bridgeMarkers[bridgeIndex]);
      }
      private void CacheBridgeMarkers(int bridgeIndex, IList<DSegment2D> list)
      {
         if (m_bridgeMarkers == null)
            m_bridgeMarkers = new List<IList<DSegment2D>>();
         // Pads the list with nulls so that the index exists.
         while (m_bridgeMarkers.Count <= bridgeIndex)
            m_bridgeMarkers.Add(null);
         m_bridgeMarkers[bridgeIndex] = DSegment2D.Duplicate(list);
      }
   }
}
