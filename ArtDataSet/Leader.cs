/*
 * Models a leader as a composite entity made of label shapes and an optional guide line. It has no
 * toolpaths of its own. Bounds, dirty flags, layer, sheet number and raw transforms are forwarded
 * to every component listed by ComponentShapes, then to the base entity. LabelPoint and
 * TargetPoint read the two ends of the guide line.
 */
using System.Collections.Generic;
using CydeDor;

namespace ArtDataSet
{
   public class Leader : Entity, IComplexShape
   {
      /// <summary>
      /// The label list is passed straight to AddRange in ComponentShapes, so a null list makes
      /// every member that walks the components throw.
      /// </summary>
      private IList<Entity> m_labelShapes;
      private OpenContour m_leaderLine;

      public IList<Entity> LabelShapes
      {
         get { return m_labelShapes; }
         private set { m_labelShapes = value; }
      }

      public OpenContour LeaderLine
      {
         get { return m_leaderLine; }
         private set { m_leaderLine = value; }
      }

      /// <summary>
      /// A leader of these label shapes and this guide line, as the DXF import builds it.
      /// </summary>
      public Leader(IList<Entity> labelShapes, OpenContour leaderLine)
      {
         // Keeps the caller's list object itself, so shapes the caller adds to it later also
         // become components.
         LabelShapes = labelShapes;
         LeaderLine = leaderLine;
      }

      /// <summary>
      /// End point of the last guide-line segment; for segments A→B, B→C this is C. Null when there
      /// is no line or it has no segments.
      /// </summary>
      public DPoint3D LabelPoint
      {
         get
         {
            if (LeaderLine == null || LeaderLine.Segments.Count == 0)
            {
               return null;
            }
            return LeaderLine.Segments[LeaderLine.Segments.Count - 1].P23D;
         }
      }

      /// <summary>
      /// Start point of the first guide-line segment; for A→B, B→C this is A. Null in the same
      /// cases as LabelPoint.
      /// </summary>
      public DPoint3D TargetPoint
      {
         get
         {
            if (LeaderLine == null || LeaderLine.Segments.Count == 0)
            {
               return null;
            }
            return LeaderLine.Segments[0].P13D;
         }
      }

      /// <summary>
      /// Folds each component's bounds into NoBounds, so a leader with no components reports
      /// NoBounds. The other bounds properties below follow the same pattern.
      /// </summary>
      public override Bounds BasicBounds
      {
         get
         {
            Bounds bounds = Bounds.NoBounds;
            foreach (Entity shape in ((IComplexShape)this).ComponentShapes)
            {
               bounds = bounds.Combine(shape.BasicBounds);
            }
            return bounds;
         }
      }

      public override Bounds Bounds
      {
         get
         {
            Bounds bounds = Bounds.NoBounds;
            foreach (Entity shape in ((IComplexShape)this).ComponentShapes)
            {
               bounds = bounds.Combine(shape.Bounds);
            }
            return bounds;
         }
      }

      /// <summary>
      /// Marks every component before the leader itself, so the leader and its parts always share
      /// the same value of the flag.
      /// </summary>
      protected internal override bool BoundsNeedUpdate
      {
         get { return base.BoundsNeedUpdate; }
         set
         {
            foreach (Entity shape in ((IComplexShape)this).ComponentShapes)
            {
               shape.BoundsNeedUpdate = value;
            }
            base.BoundsNeedUpdate = value;
         }
      }

      public override Bounds BoundsNoLeadins
      {
         get
         {
            Bounds bounds = Bounds.NoBounds;
            foreach (Entity shape in ((IComplexShape)this).ComponentShapes)
            {
               bounds = bounds.Combine(shape.BoundsNoLeadins);
            }
            return bounds;
         }
      }

      public override Bounds FullBounds
      {
         get
         {
            Bounds bounds = Bounds.NoBounds;
            foreach (Entity shape in ((IComplexShape)this).ComponentShapes)
            {
               bounds = bounds.Combine(shape.FullBounds);
            }
            return bounds;
         }
      }

      /// <summary>
      /// The leader owns no toolpaths, so lookups return -1 or null and the list getters return new
      /// empty lists.
      /// </summary>
      public override int GetIndexOf(ToolPath toolpath)
      {
         return -1;
      }

      public override ToolPath GetRawToolPath(int toolpathIndex)
      {
         return null;
      }

      public override IList<ToolPath> GetRawToolPaths()
      {
         return new List<ToolPath>();
      }

      public override ToolPath GetToolPath(int toolpathIndex)
      {
         return null;
      }

      public override IList<ToolPath> GetToolPaths()
      {
         return new List<ToolPath>();
      }

      /// <summary>
      /// Only the components regenerate toolpaths; the leader has none to build.
      /// </summary>
      protected internal override void UpdateToolPaths()
      {
         foreach (Entity shape in ((IComplexShape)this).ComponentShapes)
         {
            shape.UpdateToolPaths();
         }
      }

      /// <summary>
      /// Nothing to remove, because the leader holds no toolpaths.
      /// </summary>
      public override void RemoveToolPath(int toolpathIndex)
      {
      }

      public override void RemoveToolPaths()
      {
      }

      /// <summary>
      /// Setting the layer moves each component to the same layer, so the parts never end up on a
      /// different layer from the leader.
      /// </summary>
      public override string Layer
      {
         get { return base.Layer; }
         set
         {
            foreach (Entity shape in ((IComplexShape)this).ComponentShapes)
            {
               shape.Layer = value;
            }
            base.Layer = value;
         }
      }

      /// <summary>
      /// Moves the components first and then the leader's own position. RawRotate and RawScaleFrom
      /// below follow the same order.
      /// </summary>
      internal override void RawMove(double x, double y, double z)
      {
         foreach (Entity shape in ((IComplexShape)this).ComponentShapes)
         {
            shape.RawMove(x, y, z);
         }
         base.RawMove(x, y, z);
      }

      internal override void RawRotate(double x, double y, double z)
      {
         foreach (Entity shape in ((IComplexShape)this).ComponentShapes)
         {
            shape.RawRotate(x, y, z);
         }
         base.RawRotate(x, y, z);
      }

      internal override void RawScaleFrom(DPoint3D first, DPoint3D second)
      {
         foreach (Entity shape in ((IComplexShape)this).ComponentShapes)
         {
            shape.RawScaleFrom(first, second);
         }
         base.RawScaleFrom(first, second);
      }

      /// <summary>
      /// Read-only here; the sheet number changes only through setSheetNumberSilently, which also
      /// passes it to each component.
      /// </summary>
      public override int SheetNumber
      {
         get { return base.SheetNumber; }
      }

      internal override void setSheetNumberSilently(int value)
      {
            foreach (Entity shape in ((IComplexShape)this).ComponentShapes)
            {
               shape.setSheetNumberSilently(value);
            }
            base.setSheetNumberSilently(value);
      }

      protected internal override bool ToolpathsNeedUpdate
      {
         get { return base.ToolpathsNeedUpdate; }
         set
         {
            foreach (Entity shape in ((IComplexShape)this).ComponentShapes)
            {
               shape.ToolpathsNeedUpdate = value;
            }
            base.ToolpathsNeedUpdate = value;
         }
      }

      /// <summary>
      /// Builds a new list on every call: label shapes first, then the guide line if present.
      /// Changing the returned list does not change the leader.
      /// </summary>
      IList<Entity> IComplexShape.ComponentShapes
      {
         get
         {
            List<Entity> shapes = new List<Entity>();
            shapes.AddRange(LabelShapes);
            if (LeaderLine != null)
            {
               shapes.Add(LeaderLine);
            }
            return shapes;
         }
      }

      /// <summary>
      /// The leader adds no extra toolpaths, so this and the raw variant return new empty lists.
      /// </summary>
      IList<ToolPath> IComplexShape.AdditionalToolpaths
      {
         get { return new List<ToolPath>(); }
      }

      IList<ToolPath> IComplexShape.RawAdditionalToolpaths
      {
         get { return new List<ToolPath>(); }
      }
   }
}
