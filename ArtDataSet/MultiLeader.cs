/*
 * A text shape that also owns a list of leader line entities and a focus point. The constructor
 * builds the leaders from the leader segments with GenerateEntities, points each leader's
 * OutsideShape at this shape, and appends their raw segments after the text's own. The four bounds
 * getters share one BoundsNeedUpdate flag and rebuild all four caches together, each from the base
 * text bounds plus every leader's matching bounds. Moves, rotations and sheet changes go to the
 * leaders before the base text. Through IComplexShape it exposes letters plus leaders as
 * components and the text tool paths as extra paths.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using CaldaRen;
using CydeDor;
using SettingsData;

namespace ArtDataSet
{
  public class MultiLeader : SimpleText, IComplexShape
  {

    /// <summary>
    /// Cached results of RecalculateBounds; all four are null until the first bounds read and are
    /// always refilled together.
    /// </summary>
    private Bounds _myBounds, _myBasicBounds, _myBoundsNoLeadins, _myFullBounds;
    public MultiLeader(string text, string fontname, FontStyle fontstyle, string layername,
      List<DSegment2D> textSegments, double angle, double obliqueAngle, double xscale,
      double textheight, double baselineLength, DPoint2D baseLocation, ReferenceLocation textAlign,
      DPoint3D focusPoint, List<DSegment2D> leaderSegments) :
      base(text, fontname, fontstyle, layername, textSegments,
      angle, obliqueAngle, xscale, textheight, baselineLength, baseLocation, textAlign)
    {
      FocusPoint = focusPoint;
      // The leaders are generated with the global cleanup tolerance, and ArrangeHierarchy runs on
      // that list before ownership and segments are set below.
      LeaderLineShapes = GenerateEntities(leaderSegments, Globals.CleanUpTolerance);
      ArrangeHierarchy(LeaderLineShapes);

      Layer = layername;

      //update segments (all segments of letter and leader shapes into this.RawSegments)
      List<DSegment2D> segments = new List<DSegment2D>(RawSegments);
      foreach (Entity ent in LeaderLineShapes)
      {
        // Marks the leader as a component of this multileader, which is what ComponentShapes and
        // the move and rotate overrides rely on.
        ent.OutsideShape = this;
        foreach (DSegment2D segment in ent.RawSegments)
        {
          // Leader segments are appended after the text's segments, so RawSegments lists the
          // letters first, then each leader in LeaderLineShapes order.
          segments.Add(DSegment2D.Duplicate(segment));
        }
      }
      RawSegments = segments;

      // RawSegments was replaced wholesale, so any derived segment data must be rebuilt on next
      // use.
      SegmentsNeedUpdate = true;
    }

    public DPoint3D FocusPoint { get; set; }

    public List<Entity> LeaderLineShapes { get; set; }


    protected internal override bool ToolpathsNeedUpdate
    {
      get
      {
        return base.ToolpathsNeedUpdate;
      }
      set
      {
        // Assigning any value, including false, marks every leader as needing a tool path update.
        base.ToolpathsNeedUpdate = value;
        foreach (Entity ent in LeaderLineShapes)
        {
          ent.ToolpathsNeedUpdate = true;

        }
      }
    }

    public override Bounds Bounds
    {
      get
      {
        // Because one flag covers all four caches, clearing it here is valid only because
        // RecalculateBounds refills all four at once.
        if (BoundsNeedUpdate || _myBounds == null)
        {
          RecalculateBounds();
          BoundsNeedUpdate = false;
        }
        return _myBounds;
      }
    }

    public override Bounds BasicBounds
    {
      get
      {
        if (BoundsNeedUpdate || _myBasicBounds == null)
        {
          RecalculateBounds();
          BoundsNeedUpdate = false;
        }
        return _myBasicBounds;
      }
    }

    public override Bounds BoundsNoLeadins
    {
      get
      {
        if (BoundsNeedUpdate || _myBoundsNoLeadins == null)
        {
          RecalculateBounds();
          BoundsNeedUpdate = false;
        }
        return _myBoundsNoLeadins;
      }
    }

    public override Bounds FullBounds
    {
      get
      {
        if (BoundsNeedUpdate || _myFullBounds == null)
        {
          RecalculateBounds();
          BoundsNeedUpdate = false;
        }
        return _myFullBounds;
      }
    }

    /// <summary>
    /// Starts from the base text bounds and folds in each leader's matching bounds with the Bounds
    /// + operator; with no leaders the text bounds are returned unchanged.
    /// </summary>
    private void RecalculateBounds()
    {
      //text bounds
      _myBounds = base.Bounds;
      _myBasicBounds = base.BasicBounds;
      _myBoundsNoLeadins = base.BoundsNoLeadins;
      _myFullBounds = base.FullBounds;

      //the leader bounds
      foreach (Entity ent in LeaderLineShapes)
      {
        _myBounds += ent.Bounds;
        _myBasicBounds += ent.BasicBounds;
        _myBoundsNoLeadins += ent.BoundsNoLeadins;
        _myFullBounds += ent.FullBounds;
      }
    }

    /// <summary>
    /// Public entry point for RawMove.
    /// </summary>
    public void UnsafeMove(double dx, double dy, double dz)
    {
      RawMove(dx, dy, dz);
    }

    /// <summary>
    /// Only closed leaders marked IsOutsideShape and open contours are moved here; leaders of any
    /// other entity type are left for the base call, which runs last and handles the text.
    /// </summary>
    internal override void RawMove(double dx, double dy, double dz)
    {
      // Text Shapes are already moved
      foreach (Entity leaderShape in LeaderLineShapes)
      {
        if (leaderShape is ClosedShape)
        {
          if (leaderShape.IsOutsideShape)
            ((ClosedShape)leaderShape).RawMove(dx, dy, dz);
        }
        else if (leaderShape is OpenContour)
          ((OpenContour)leaderShape).RawMove(dx, dy, dz);
      }
      base.RawMove(dx, dy, dz);
    }

    /// <summary>
    /// Same filtering as RawMove: closed leaders only when IsOutsideShape, open contours always,
    /// then the base rotates the text.
    /// </summary>
    internal override void RawRotate(double dx, double dy, double dTheta)
    {
      // Text Shapes are already moved
      foreach (Entity leaderShape in LeaderLineShapes)
      {
        if (leaderShape is ClosedShape)
        {
          if (leaderShape.IsOutsideShape)
            ((ClosedShape)leaderShape).RawRotate(dx, dy, dTheta);
        }
        else if (leaderShape is OpenContour)
          ((OpenContour)leaderShape).RawRotate(dx, dy, dTheta);
      }
      base.RawRotate(dx, dy, dTheta);
    }


    /// <summary>
    /// Only the getter is overridden; changing the sheet goes through setSheetNumberSilently so the
    /// leaders follow.
    /// </summary>
    public override int SheetNumber
    {
      get
      {
        return base.SheetNumber;
      }
    }

    /// <summary>
    /// Keeps every leader on the same sheet as the text.
    /// </summary>
    internal override void setSheetNumberSilently(int newSheetNumber)
    {
      base.setSheetNumberSilently(newSheetNumber);
      foreach (Entity leaderShape in LeaderLineShapes)
      {
        leaderShape.setSheetNumberSilently(newSheetNumber);
      }
    }

    protected internal override void UpdateToolPaths()
    {
      // Each letter shape's tool paths are refreshed before the base update runs.
      foreach (Entity letterShape in LetterShapes)
      {
        // Don't need to lock here, because of only called with read lock
        letterShape.UpdateToolPaths();
      }
      base.UpdateToolPaths();
    }

    //
    // Extract all the RawSegments from Entity list.
    //
    private static List<DSegment2D> GetDSegment2Ds(IEnumerable<Entity> entities)
    {
      // Concatenates raw segments in entity order; returns an empty list for no entities.
      List<DSegment2D> myDSegment2Ds = new List<DSegment2D>();
      foreach (Entity entity in entities)
        myDSegment2Ds.AddRange(entity.RawSegments);
      return myDSegment2Ds;
    }

    #region IComplexShape Members

    IList<Entity> IComplexShape.ComponentShapes
    {
      get
      {
        // A new list on each read, letters first then leaders, so changing the returned list does
        // not change the shape.
        List<Entity> componentShapes = new List<Entity>();
        componentShapes.AddRange(LetterShapes);
        componentShapes.AddRange(LeaderLineShapes);
        return componentShapes;
      }
    }

    IList<ToolPath> IComplexShape.AdditionalToolpaths
    {
      get
      {
        //TextToolPaths are only on layers 95, 97, but cleanup could have put them anywhere
        List<ToolPath> toolPaths = new List<ToolPath>();
        // The foreach casts each element to LinearToolPath, so any other tool path type in
        // TextToolPaths would throw InvalidCastException.
        foreach (LinearToolPath toolPath in TextToolPaths)
        {
          toolPaths.Add(toolPath);
        }
        return toolPaths;
      }
    }

    IList<ToolPath> IComplexShape.RawAdditionalToolpaths
    {
      get
      {
        //TextToolPaths are only on layers 95, 97, but cleanup could have put them anywhere
        List<ToolPath> toolPaths = new List<ToolPath>();
        // Same as AdditionalToolpaths but reads RawTextToolPaths instead.
        foreach (LinearToolPath toolPath in RawTextToolPaths)
        {
          toolPaths.Add(toolPath);
        }
        return toolPaths;
      }
    }

    #endregion
  }
}
