/*
 * An open path entity that keeps its tool paths in two parallel lists: raw paths added by callers,
 * and an updated list rebuilt from them by applying the shape's DX, DY and DTheta through
 * Entity.UpdatedOpenToolPath. Every mutator changes the raw list under the shared lock and sets
 * ToolpathsNeedUpdate, while every read of the updated list goes through _ToolPathMemory, which
 * rebuilds it first when that flag is set. The rebuild keeps order and count, so one index names
 * the same path in both lists, and cleanup-pass links are remapped by index. Bounds combine
 * segment bounds with the updated tool paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CydeDor;

namespace ArtDataSet
{
  public partial class OpenContour : Entity
  {

    /// <summary>
    /// Index i here and in the updated list refers to the same path after every rebuild.
    /// </summary>
    private List<LinearToolPath> _rawToolPathMemory = new List<LinearToolPath>();  // Raw tool path
    private List<LinearToolPath> _rawToolPathUpdatedMemory = new List<LinearToolPath>();   // Tool path with ports added, etc.
    /// <summary>
    /// Guards both tool path lists; ToolPathLockObject exposes it so callers can hold it across
    /// several calls.
    /// </summary>
    private object _toolPathLock = new object();
	
    #region ctors
    public OpenContour() : base()
    {

    }

    /// <summary>
    /// Tool paths are copied with the LinearToolPath copy constructor, then cleanup links are
    /// re-pointed by index to the copies. Example: if the other contour's path 2 uses path 0 as
    /// CleanupPass, the new path 2 gets the new path 0.
    /// </summary>
    public OpenContour(OpenContour other) : base(other)
    {
      // Tool Paths
      foreach (LinearToolPath ltp in other._rawToolPathMemory)
      {
        _rawToolPathMemory.Add(new LinearToolPath(ltp));
      }

      // Cleanup pass associations
      for (int toolPathIndex = other._rawToolPathMemory.Count - 1; toolPathIndex >= 0; toolPathIndex--)
      {
        LinearToolPath otherLtp = other._rawToolPathMemory[toolPathIndex];
        if (otherLtp.CleanupPass != null)
        {
          int otherToolPathIndex = other._rawToolPathMemory.IndexOf((LinearToolPath)otherLtp.CleanupPass);
          // A cleanup pass that is not in the other contour's list is not re-pointed.
          if (otherToolPathIndex >= 0)
            _rawToolPathMemory[toolPathIndex].CleanupPass = _rawToolPathMemory[otherToolPathIndex];
        }
      }

      // Properties
      object val = null;
      // Each property of the other contour overwrites a same-named existing property or is added
      // as a new CProp.
      foreach (CProp prop in other.Properties.Values)
      {
        val = PropertyGetValIfExist(prop.Name, true);
        if (val != null)
          Properties[prop.Name].Value = prop.Value;
        else
          Properties.Add(prop.Name, new CProp(prop.Name, prop.Value));
      }
    }

    /// <summary>
    /// The given segments are added to RawSegments as they are, and the segment flag is set so
    /// derived segment data is rebuilt.
    /// </summary>
    public OpenContour(IList<DSegment2D> segments)
    {
      foreach (DSegment2D segment in segments)
      {
        RawSegments.Add(segment);
      }
      SegmentsNeedUpdate = true;
    }

    #endregion ctors

    #region ToolPath Defs
    public object ToolPathLockObject { get { return _toolPathLock; } }
    private List<LinearToolPath> _RawToolPathMemory { [System.Diagnostics.DebuggerStepThrough] get { return _rawToolPathMemory; } }
    /// <summary>
    /// Reading this property runs UpdateToolPaths first, so the updated list always matches the raw
    /// list at the moment of reading.
    /// </summary>
    private IList<LinearToolPath> _ToolPathMemory { get { UpdateToolPaths(); return _rawToolPathUpdatedMemory; } }
    public void AddRawLinearToolPath(LinearToolPath linearToolPath)
    {
      lock (ToolPathLockObject)
      {
        _RawToolPathMemory.Add(linearToolPath);
        ToolpathsNeedUpdate = true;
      }
    }

    internal void _InsertLinearToolPath(int insertionIndex, LinearToolPath ltp)
    {
      lock (ToolPathLockObject)
      {
        _RawToolPathMemory.Insert(insertionIndex, ltp);
        ToolpathsNeedUpdate = true;
      }
    }
    /// <summary>
    /// Both indices are raw indices; UpdateToolPaths later mirrors the link onto the updated
    /// copies.
    /// </summary>
    internal void _AssociateToolPathAsCleanupPass(int toolpathIndex, int cleanupPassIndex)
    {
      lock (ToolPathLockObject)
      {
        this._RawToolPathMemory[toolpathIndex].CleanupPass = this._RawToolPathMemory[cleanupPassIndex];
        ToolpathsNeedUpdate = true;
      }
    }

    internal void _RemoveLinearToolPathAt(int toolpathIndex)
    {
      lock (ToolPathLockObject)
      {
        _RawToolPathMemory.RemoveAt(toolpathIndex);
        ToolpathsNeedUpdate = true;
      }
    }

    internal void _ClearLinearToolPaths()
    {
      lock (ToolPathLockObject)
      {
        _RawToolPathMemory.Clear();
        ToolpathsNeedUpdate = true;
      }
    }

    internal List<LinearToolPath> _GetRawToolPathCopy()
    {
      lock (ToolPathLockObject)
      {
        // A new list holding the same LinearToolPath objects, so adding to or removing from it
        // does not change the contour.
        List<LinearToolPath> copy = new List<LinearToolPath>(_RawToolPathMemory);
        return copy;
      }
    }

    internal LinearToolPath _GetRawLinearToolPath(int toolpathIndex)
    {
      lock (ToolPathLockObject)
      {
        LinearToolPath ltp = _RawToolPathMemory[toolpathIndex];
        return ltp;
      }
    }

    /// <summary>
    /// C# locks are re-entrant, so the nested lock inside UpdateToolPaths on the same object does
    /// not block this thread.
    /// </summary>
    public override IList<ToolPath> GetToolPaths()
    {

      List<ToolPath> ToolPathsCopy = new List<ToolPath>();
      lock (ToolPathLockObject)
      {
        ToolPathsCopy.AddRange(_ToolPathMemory.Cast<ToolPath>());
      }

      return ToolPathsCopy;
    }
    public override IList<ToolPath> GetRawToolPaths()
    {
      List<ToolPath> linearToolPaths = new List<ToolPath>();
      // Returns the raw, unoffset paths in insertion order.
      foreach (LinearToolPath ltp in _RawToolPathMemory)
        linearToolPaths.Add(ltp);
      return linearToolPaths;
    }
    protected internal override void UpdateToolPaths()
    {
      if (!ToolpathsNeedUpdate)
        return;
      lock (ToolPathLockObject)
      {
        // The flag is cleared at the start, so a change made after the rebuild sets it again and
        // triggers another rebuild.
        ToolpathsNeedUpdate = false;
        if (_rawToolPathUpdatedMemory == null)
          _rawToolPathUpdatedMemory = new List<LinearToolPath>();
        _rawToolPathUpdatedMemory.Clear();

        // The raw list is rebuilt into the updated list in the same order, each path offset by DX,
        // DY and DTheta.
        foreach (LinearToolPath ltp in new List<LinearToolPath>(_rawToolPathMemory))
        {
          LinearToolPath newToolPath = Entity.UpdatedOpenToolPath(ltp, DX, DY, 0.0, DTheta);
          _rawToolPathUpdatedMemory.Add(newToolPath);
        }

        for (int index = 0; index < _rawToolPathMemory.Count; index++)
        {
          if (_rawToolPathMemory[index].CleanupPass != null)
          {
            // Links are resolved by index. Example: raw [A, B] with B.CleanupPass = A gives
            // updated[1].CleanupPass = updated[0].
            _rawToolPathUpdatedMemory[index].CleanupPass = _rawToolPathUpdatedMemory[_rawToolPathMemory.IndexOf((LinearToolPath)_rawToolPathMemory[index].CleanupPass)];
          }
        }
      }
    }

    #endregion ToolPath Defs

    #region Endpoints
    /// <summary>
    /// Start of the first segment; P2 is the end of the last, so both need at least one segment.
    /// </summary>
    public DPoint3D P1 { get { return Segments[0].P13D; } }
    public DPoint3D P2 { get { return Segments[Segments.Count - 1].P23D; } }

    #endregion Endpoints

    #region bounds

    /// <summary>
    /// Recomputed on every read, with no cache; the tool path bounds come from the updated list, so
    /// this read can trigger a tool path rebuild.
    /// </summary>
    public override Bounds Bounds
    {
      get
      {
        Bounds myBounds = Bounds.GetBounds(Segments);
        foreach (ToolPath toolPath in GetToolPaths())
        {
          myBounds = myBounds.Combine(toolPath.Bounds);
        }
        return myBounds;
      }
    }

    /// <summary>
    /// Tool paths are not added here, unlike Bounds and BoundsNoLeadins.
    /// </summary>
    public override Bounds BasicBounds { get { return base.BasicBounds; } }

    /// <summary>
    /// Like Bounds, but adds each tool path's BoundsNoLeadins instead of its full bounds.
    /// </summary>
    public override Bounds BoundsNoLeadins
    {
      get
      {
        Bounds myBounds = Bounds.GetBounds(Segments);
        foreach (ToolPath toolPath in GetToolPaths())
        {
          myBounds += toolPath.BoundsNoLeadins;
        }
        return myBounds;
      }
    }

    /// <summary>
    /// For an open contour, full bounds are the same as Bounds.
    /// </summary>
    public override Bounds FullBounds { get { return Bounds; } }

    #endregion bounds

    internal void _ReverseSegments()
    {
      // RawSegments is changed in place, so the segment flag must be set for Segments, P1 and P2
      // to follow.
      DSegment2D.Swap(RawSegments);
      SegmentsNeedUpdate = true;
    }

    public override void RemoveToolPaths()
    {
      lock (ToolPathLockObject)
      {
        _rawToolPathMemory.Clear();
        ToolpathsNeedUpdate = true;
      }
    }

    public override void RemoveToolPath(int toolpathIndex)
    {
      lock (ToolPathLockObject)
      {
        // The count comes from the raw list; its indices match the updated list.
        if (toolpathIndex >= LinearToolPathCount())
          throw new ArgumentOutOfRangeException(NSPC_EYE_DoNotUse.___string(0xEBD40363));
        _RemoveLinearToolPathAt(toolpathIndex);
        ToolpathsNeedUpdate = true;
      }
    }

    public override ToolPath GetToolPath(int toolpathIndex)
    {
      lock (ToolPathLockObject)
      {
        if (toolpathIndex < LinearToolPathCount())
        {
          // The index was checked against the raw count but is read from the updated list; this
          // works because a rebuild keeps both counts equal.
          LinearToolPath ltp = _ToolPathMemory[toolpathIndex];
          return ltp;
        }

        throw new ArgumentOutOfRangeException(NSPC_EYE_DoNotUse.___string(0xEBD40363));
      }
    }


    public override ToolPath GetRawToolPath(int toolpathIndex)
    {
      lock (ToolPathLockObject)
      {
        if (toolpathIndex < LinearToolPathCount())
        {
          LinearToolPath ltp = _RawToolPathMemory[toolpathIndex];
          return ltp;
        }

        throw new ArgumentOutOfRangeException(NSPC_EYE_DoNotUse.___string(0xEBD40363));
      }
    }

    public override int GetIndexOf(ToolPath toolpath)
    {
      lock (ToolPathLockObject)
      {
        // Only linear tool paths can belong to an open contour, so any other type gives -1.
        LinearToolPath ltp = toolpath as LinearToolPath;
        if (ltp == null)
          return -1;
        return GetLinearToolPathIndexOf(ltp);
      }
    }
    #region LinearToolPaths
    public IList<LinearToolPath> GetLinearToolPaths()
    {
      lock (ToolPathLockObject)
      {
        List<LinearToolPath> linearToolPaths = new List<LinearToolPath>(_ToolPathMemory);
        return linearToolPaths;
      }
    }
    public LinearToolPath GetLinearToolPath(int index)
    {
      lock (ToolPathLockObject)
      {
        LinearToolPath ltp = _ToolPathMemory[index];
        return ltp;
      }
    }

    public int GetLinearToolPathIndexOf(LinearToolPath linearToolpath)
    {
      lock (ToolPathLockObject)
      {
        // The raw list is searched first and then the updated list; both share indices, so either
        // match is a valid index.
        int ind = _RawToolPathMemory.IndexOf(linearToolpath);
        if (ind >= 0)
          return ind;
        ind = _ToolPathMemory.IndexOf(linearToolpath);
        if (ind >= 0)
          return ind;
        return -1;
      }
    }

    public int LinearToolPathCount()
    {
      lock (ToolPathLockObject)
      {
        int count = _RawToolPathMemory.Count;
        return count;
      }
    }
    #endregion LinearToolPaths

    public static ClosedShape ConvertToClosedShape(OpenContour oc)
    {
      // The new closed shape takes the segments, outside flag, layer, owner, properties and sheet,
      // but no tool paths; all three update flags are set so it recomputes everything on first
      // use.
      ClosedShape cs = new ClosedShape(oc.Segments);
      cs.IsOutsideShape = oc.IsOutsideShape;
      cs.Layer = oc.Layer;
      cs.OutsideShape = oc.OutsideShape;
      cs.Properties = oc.Properties;
      cs.setSheetNumberSilently(oc.SheetNumber);
      cs.SegmentsNeedUpdate = true;
      cs.ToolpathsNeedUpdate = true;
      cs.BoundsNeedUpdate = true;
      return cs;
    }
  }
}
