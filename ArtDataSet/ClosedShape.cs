using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CydeDor;
using ProtoBuf;
using SettingsData;

namespace ArtDataSet
{
  // Represents a graphical item composed of arcs, lines, piercepoints, and leadins.
  /// <summary>
  /// This class represents a closed shape, wot in real world is a shape of a part or what it is to be cut. This is made up of segments and tool paths which tell the machine how to cut this shape. This class represents all contours with the exception of open contours. For an open contour, use the OpenContour class. As of this version of libraries, the ClosedShape class can have parent-child relationships and ClosedShapes may have other ClosedShapes contained within it as well as open contours.
  /// </summary>
  public partial class ClosedShape : Entity
  {
    private List<ClosedShape> holes = new List<ClosedShape>();
    private List<OpenContour> openContours = new List<OpenContour>();

    /// <summary>
    /// These are the stored tool paths. closedTPs holds copies shifted by this shape's position and
    /// rotation, rebuilt by UpdateToolPaths. The same pairing applies to fills and engravings, and
    /// to threadToolPaths and threadMills.
    /// </summary>
    private IList<ClosedToolPath> closedToolPaths = new List<ClosedToolPath>();
    List<ClosedToolPath> closedTPs;

    private IList<Engraving> fillTPs = new List<Engraving>();
    IList<Engraving> engravings;

    private IList<ThreadMill> threadToolPaths = new List<ThreadMill>();
    IList<ThreadMill> threadMills;

    /// <summary>
    /// This starts true so the first bounds read always does a full recompute. cachedShift holds
    /// moves made since the last recompute that are not yet applied.
    /// </summary>
    bool cachedSegUpdateNeeded = true;
    bool cachedTPUpdateNeeded = false;
    Bounds cachedBounds = Bounds.NoBounds;
    Bounds cachedBasicBounds = Bounds.NoBounds;
    Bounds cachedNLBounds = Bounds.NoBounds;
    Vector3D cachedShift = Vector3D.Zero;
    object locker = new object(); // for thread-safe locking on the tool path lists.

    /// <summary>
    /// Default constructor creating an empty ClosedShape.
    /// </summary>
    public ClosedShape()
    {
    }

    /// <summary>
    /// This constructor is publicized for creation of a ClosedShape from a list of DSegment2D objects.
    /// </summary>
    /// <param name="segs">IList of DSegment2D ojbects that are drawing segments which make up the overall contour.</param>
    public ClosedShape(IList<DSegment2D> segs)
    {
      // A null list throws when enumerated. The segments are only stored here, and the flag below
      // makes them processed on first use.
      foreach (DSegment2D seg in segs)
      {
        RawSegments.Add(seg);
      }

      SegmentsNeedUpdate = true;
    }

    /// <summary>
    /// This constructor is for cloning from an existing ClosedShape.
    /// </summary>
    /// <param name="other">ClosedShape object that is cloned.</param>
    public ClosedShape(ClosedShape other)
      : base(other)
    {
      object property;

      foreach (CProp p in other.Properties.Values)
      {
        // A property that already exists is updated in place; only missing ones are added.
        property = PropertyGetValIfExist(p.Name, true);

        if (property != null)
        {
          Properties[p.Name].Value = p.Value; // MUST be this way to sync with CProperty
        }
        else
        {
          Properties.Add(p.Name, new CProp(p.Name, p.Value));
        }
      }

      foreach (ClosedToolPath closedToolpath in other.closedToolPaths)
      {
        this.closedToolPaths.Add(new ClosedToolPath(closedToolpath));
      }

      // after all of the tool paths are created, link up the cleanup passes.
      for (int i = other.closedToolPaths.Count - 1; i >= 0; i--)
      {
        ClosedToolPath tp = other.closedToolPaths[i];

        if (tp.CleanupPass != null)
        {
          int index = other.closedToolPaths.IndexOf((ClosedToolPath)tp.CleanupPass);

          if (index >= 0)
          {
            this.closedToolPaths[i].CleanupPass = this.closedToolPaths[index];
          }
        }
      }

      foreach (Engraving fill in other.fillTPs)
      {
        this.fillTPs.Add(new Engraving(fill));
      }

      // after all of the tool paths are created, link up the cleanup passes.
      for (int i = other.fillTPs.Count - 1; i >= 0; i--)
      {
        Engraving tp = other.fillTPs[i];

        if (tp.CleanupPass != null)
        {
          int index = other.fillTPs.IndexOf((Engraving)tp.CleanupPass);

          if (index >= 0)
          {
            this.fillTPs[i].CleanupPass = this.fillTPs[index];
          }
        }
      }

      foreach (ThreadMill threadPath in other.threadToolPaths)
      {
        this.threadToolPaths.Add(new ThreadMill(threadPath));
      }

      // after all of the tool paths are created, link up the cleanup passes.
      for (int i = other.threadToolPaths.Count - 1; i >= 0; i--)
      {
        ThreadMill tp = other.threadToolPaths[i];

        if (tp.CleanupPass != null)
        {
          int index = other.threadToolPaths.IndexOf((ThreadMill)tp.CleanupPass);

          if (index >= 0)
          {
            this.threadToolPaths[i].CleanupPass = this.threadToolPaths[index];
          }
        }
      }

      foreach (ClosedShape hole in other.holes)
      {
        // Cloned holes and open contours are re-parented to this clone, not to the shape being
        // copied.
        var cloneHole = new ClosedShape(hole);
        cloneHole.IsOutsideShape = false;
        cloneHole.OutsideShape = this;
        this.holes.Add(cloneHole);
      }

      foreach (OpenContour oc in other.openContours)
      {
        var clone = new OpenContour(oc);
        clone.IsOutsideShape = false;
        clone.OutsideShape = this;
        this.openContours.Add(clone);
      }
    }

    // object getter for the locker object to aid in thread-safe locking.
    /// <summary>
    ///  The object used to lock this object in thread safety situations.
    /// </summary>
    public object ToolPathLockObject { get { return locker; } }

    // all holes contained within this shape.
    /// <summary>
    /// This is the internal list of all child ClosedShapes in this shape.
    /// </summary>
    /// <returns>Returns an IList of ClosedShape objects.</returns>
    internal IList<ClosedShape> InternalHoles()
    {
      return holes;
    }

    internal IList<OpenContour> InternalOpenContours()
    {
      return this.openContours;
    }

    // All of the tool paths that are closed shapes.
    /// <summary>
    /// This is the accessor for the internal list of tool paths that are based on closed shapes, or profile toolpaths.
    /// Note: This method must be called within a lock() block with ToolPathLockObject.
    /// </summary>
    /// <returns>Returns the internal list of ClosedToolPath objects.</returns>
    IList<ClosedToolPath> InternalClosedToolPaths()
    {
      // Note: this version does not set the toolpath needs update flag to avoid recursion.
      return this.closedToolPaths;
    }

    /// <summary>
    /// Accessor to the internal list of toolpaths that are based on closed shapes. Also updates linked lists.
    /// Note: This method must be called within a lock() block with ToolPathLockObject.
    /// </summary>
    /// <returns>Returns the internal list of ClosedToolPath objects.</returns>
    IList<ClosedToolPath> ClosedToolPaths()
    {
      // Rebuilds the shifted copies if they are stale, so the list returned reflects the current
      // DX, DY and DTheta.
      UpdateToolPaths();
      return this.closedTPs;
    }

    /// <summary>
    /// Internal routine to add a ClosedToolPath to the internal list.
    /// </summary>
    /// <param name="ctp">ClosedToolPath object to add to list.</param>
    internal void AddClosedToolPath(ClosedToolPath ctp)
    {
      lock (ToolPathLockObject)
      {
        InternalClosedToolPaths().Add(ctp);

        ToolpathsNeedUpdate = true;
      }
    }

    /// <summary>
    /// Internal routine to insert a ClosedToolPath to the internal list at a specific location.
    /// </summary>
    /// <param name="index">Integer defining the location to insert the ClosedToolPath.</param>
    /// <param name="ctp">ClosedToolPath object to insert.</param>
    internal void InsertClosedToolPath(int index, ClosedToolPath ctp)
    {
      lock (ToolPathLockObject)
      {
        InternalClosedToolPaths().Insert(index, ctp);
      }
    }

    /// <summary>
    /// Internal routine to set the cleanup pass for a ClosedToolPath object.
    /// </summary>
    /// <param name="tp">Integer index of the ClosedToolPath that has a cleanup pass.</param>
    /// <param name="cu">Integer index of the ClosedToolPath that is the defined cleanup pass.</param>
    internal void SetClosedCleanupPass(int tp, int cu)
    {
      lock (ToolPathLockObject)
      {
        InternalClosedToolPaths()[tp].CleanupPass = InternalClosedToolPaths()[cu];

        ToolpathsNeedUpdate = true;
      }
    }

    /// <summary>
    /// Internal routine to remove a ClosedToolPath from the internal list at a specific location.
    /// </summary>
    /// <param name="index">Integer defining the location to get the ClosedToolPath object from.</param>
    internal void RemoveClosedToolPath(int index)
    {
      lock (ToolPathLockObject)
      {
        InternalClosedToolPaths().RemoveAt(index);

        ToolpathsNeedUpdate = true;
      }
    }

    /// <summary>
    /// Internal routine to clear the internal list of ClosedToolPath objects.
    /// </summary>
    internal void ClearClosedToolPaths()
    {
      lock (ToolPathLockObject)
      {
        InternalClosedToolPaths().Clear();

        ToolpathsNeedUpdate = true;
      }
    }

    /// <summary>
    /// Internal routine to return a copy of the list of ClosedToolPath objects.
    /// </summary>
    /// <returns>Returns a new IList with the same toolpaths in them.</returns>
    internal List<ClosedToolPath> GetClosedextPaths()
    {
      lock (ToolPathLockObject)
      {
        return new List<ClosedToolPath>(InternalClosedToolPaths());
      }
    }

    internal ClosedToolPath GetRawClosedToolPath(int index)
    {
      lock (ToolPathLockObject)
      {
        // This returns the stored, unshifted path; GetClosedToolPath returns the shifted copy.
        var tp = InternalClosedToolPaths()[index];
        return tp;
      }
    }

    /// <summary>
    /// Public routine that returns the list of all closed profile tool paths.
    /// </summary>
    /// <returns>Returns an IList of ClosedToolPath objects that are based on closed shape geometry.</returns>
    public IList<ClosedToolPath> GetClosedToolPaths()
    {
      lock (ToolPathLockObject)
      {
        // Callers get a copy, so a later rebuild or edit does not change a list they already hold.
        return new List<ClosedToolPath>(ClosedToolPaths());
      }
    }

    /// <summary>
    /// Public routine to access a closed profile toolpath by a specified index.
    /// </summary>
    /// <param name="index">integer index to the specific closed profile toolpath.</param>
    /// <returns>Returns a ClosedToolPath that is based on closed shape geometry.</returns>
    public ClosedToolPath GetClosedToolPath(int index)
    {
      lock (ToolPathLockObject)
      {
        ClosedToolPath cp = ClosedToolPaths()[index];
        return cp;
      }
    }

    /// <summary>
    /// Public routine that returns an integer index for a supplied ClosedToolPath in this shape.
    /// </summary>
    /// <param name="closedToolpath">ClosedToolPath that is to have its index returned.</param>
    /// <returns>Returns the index of the supplied ClosedToolPath. Returns -1 if not found.</returns>
    public int GetClosedToolPathIndexOf(ClosedToolPath closedToolpath)
    {
      int index;

      lock (ToolPathLockObject)
      {
        index = InternalClosedToolPaths().IndexOf(closedToolpath);

        if (index >= 0) return index; // NOTE: may not work because InternalClosedToolPaths has no linked items, only ClosedToolPaths.

        // The raw and shifted lists line up by position, so a match in either list gives the same
        // index.
        index = ClosedToolPaths().IndexOf(closedToolpath);
        if (index >= 0) return index;

        return -1;
      }
    }

    /// <summary>
    /// Public routine that returns the number of ClosedToolPath objects found within this shape.
    /// </summary>
    /// <returns>Returns the number of ClosedToolPath objects.</returns>
    public int ClosedToolPathCount()
    {
      lock (ToolPathLockObject)
      {
        // This counts the stored list. After a rebuild the shifted list always has the same count.
        return InternalClosedToolPaths().Count;
      }
    }

    IList<Engraving> InternalFills()
    {
      return this.fillTPs;
    }

    IList<Engraving> Fills()
    {
      UpdateToolPaths();
      return this.engravings;
    }

    /// <summary>
    /// Internal routine to add a Fill/Engraving to the internal list.
    /// </summary>
    /// <param name="ctp">Fill, or Engraving to add to the list.</param>
    internal void AddFill(Engraving ctp)
    {
      lock (ToolPathLockObject)
      {
        InternalFills().Add(ctp);

        ToolpathsNeedUpdate = true;
      }
    }

    /// <summary>
    /// Internal routine to insert a Fill/Engraving to the internal list at a specific location.
    /// </summary>
    /// <param name="index">Integer defining the location to insert the Fill/Engraving.</param>
    /// <param name="ctp">Fill/Engraving object to insert.</param>
    internal void InsertFill(int index, Engraving ctp)
    {
      lock (ToolPathLockObject)
      {
        InternalFills().Insert(index, ctp);
      }
    }

    /// <summary>
    /// Internal routine to set the cleanup pass for a Fill/Engraving object.
    /// </summary>
    /// <param name="tp">Integer index of the Fill/Engraving that has a cleanup pass.</param>
    /// <param name="cu">Integer index of the Fill/Engraving that is the defined cleanup pass.</param>
    internal void SetFillCleanupPass(int tp, int cu)
    {
      lock (ToolPathLockObject)
      {
        InternalFills()[tp].CleanupPass = InternalFills()[cu];
        // The target is also flagged as a cleanup pass. ClearFillCleanupPass must get the same cu
        // so that the flag is cleared on the right fill.
        InternalFills()[cu].IsCleanupPass = true;
        ToolpathsNeedUpdate = true;
      }
    }

    /// <summary>
    /// Internal routine to clear the cleanup pass of a Fill/Engraving object.
    /// </summary>
    /// <param name="tp">Integer index of the Fill/Engraving that has a cleanup pass.</param>
    /// <param name="cu">Integer index of the Fill/Engraving that was the cleanup pass.</param>
    internal void ClearFillCleanupPass(int tp, int cu)
    {
      lock (ToolPathLockObject)
      {
        InternalFills()[tp].CleanupPass = null;
        InternalFills()[cu].IsCleanupPass = false;
        ToolpathsNeedUpdate = true;
      }
    }

    /// <summary>
    /// Internal routine to remove a Fill/Engraving from the internal list at a specific location.
    /// </summary>
    /// <param name="index">integer index to location of Fill/Engraving to remove from the list.</param>
    internal void RemoveFill(int index)
    {
      lock (ToolPathLockObject)
      {
        InternalFills().RemoveAt(index);

        ToolpathsNeedUpdate = true;
      }
    }

    /// <summary>
    /// Internal routine to clear the internal list of Fill/Engravings.
    /// </summary>
    internal void ClearFills()
    {
      lock (ToolPathLockObject)
      {
        InternalFills().Clear();

        ToolpathsNeedUpdate = true;
      }
    }

    /// <summary>
    /// Internal routine to return a copy of the list of Fill/Engravings.
    /// </summary>
    /// <returns>Returns a new IList with the same toolpaths in them.</returns>
    internal List<Engraving> GetFillextPaths()
    {
      lock (ToolPathLockObject)
      {
        return new List<Engraving>(InternalFills());
      }
    }

    internal Engraving GetRawFill(int index)
    {
      lock (ToolPathLockObject)
      {
        // This returns the stored, unshifted fill; GetFill returns the shifted copy.
        var tp = InternalFills()[index];
        return tp;
      }
    }

    /// <summary>
    /// Public routine that returns the list of all ClosedShape based fill tool paths toolpaths.
    /// </summary>
    /// <returns>Returns an IList of Engraving objects that are the fill toolpaths.</returns>
    public IList<Engraving> GetFills()
    {
      lock (ToolPathLockObject)
      {
        return new List<Engraving>(Fills());
      }
    }

    /// <summary>
    /// Public routine to access a fill toolpath by a specified index.
    /// </summary>
    /// <param name="index">integer index to the specific fill toolpath.</param>
    /// <returns>Returns an Engraving that is a fill, based on closed shape geometry.</returns>
    public Engraving GetFill(int index)
    {
      lock (ToolPathLockObject)
      {
        Engraving fill = Fills()[index];
        return fill;
      }
    }

    /// <summary>
    /// Public routine that returns an integer index for a supplied Engraving fill in this shape.
    /// </summary>
    /// <param name="fill">Engraving fill that is to have its index returned.</param>
    /// <returns>Returns the index of the supplied Engraving fill. Returns -1 if not found.</returns>
    public int GetFillIndexOf(Engraving fill)
    {
      int index;

      lock (ToolPathLockObject)
      {
        index = InternalFills().IndexOf(fill);

        if (index >= 0) return index; // NOTE: may not work because InternalFills has no linked items, only Fills.

        index = Fills().IndexOf(fill);
        if (index >= 0) return index;

        return -1;
      }
    }

    /// <summary>
    /// Public routine that returns the number of Engraving/fills objects found within this shape.
    /// </summary>
    /// <returns>Returns the number of Engraving/fill objects.</returns>
    public int FillCount()
    {
      lock (ToolPathLockObject)
      {
        return InternalFills().Count;
      }
    }


    /// <summary>
    /// Internal accessor for the List of threadMill tool paths.
    /// </summary>
    /// <returns>IList of threadMill tool paths.</returns>
    IList<ThreadMill> InternalThreadMills()
    {
      return this.threadToolPaths;
    }

    IList<ThreadMill> ThreadMills()
    {
      UpdateToolPaths();
      return this.threadMills;
    }

    /// <summary>
    /// Internal routine to add a ThreadMill to the internal list.
    /// </summary>
    /// <param name="ctp">ThreadMill to add to the list.</param>
    internal void AddThreadMill(ThreadMill ctp)
    {
      lock (ToolPathLockObject)
      {
        InternalThreadMills().Add(ctp);

        ToolpathsNeedUpdate = true;
      }
    }

    /// <summary>
    /// Internal routine to insert a ThreadMill to the internal list at a specific location.
    /// </summary>
    /// <param name="index">Integer defining the location to insert the ThreadMill.</param>
    /// <param name="ctp">ThreadMill object to insert.</param>
    internal void InsertThreadMill(int index, ThreadMill ctp)
    {
      lock (ToolPathLockObject)
      {
        InternalThreadMills().Insert(index, ctp);
      }
    }

    /// <summary>
    /// Internal routine to set the cleanup pass for a ThreadMill object.
    /// </summary>
    /// <param name="tp">Integer index of the ThreadMill that has a cleanup pass.</param>
    /// <param name="cu">Integer index of the ThreadMill that is the defined cleanup pass.</param>
    internal void SetThreadMillCleanupPass(int tp, int cu)
    {
      lock (ToolPathLockObject)
      {
        InternalThreadMills()[tp].CleanupPass = InternalThreadMills()[cu];

        ToolpathsNeedUpdate = true;
      }
    }

    /// <summary>
    /// Internal routine to remove a ThreadMill from the internal list at a specific location.
    /// </summary>
    /// <param name="index">integer index to location of ThreadMill to remove from the list.</param>
    internal void RemoveThreadMill(int index)
    {
      lock (ToolPathLockObject)
      {
        InternalThreadMills().RemoveAt(index);

        ToolpathsNeedUpdate = true;
      }
    }

    /// <summary>
    /// Internal routine to clear the internal list of ThreadMills.
    /// </summary>
    internal void ClearThreadMills()
    {
      lock (ToolPathLockObject)
      {
        InternalThreadMills().Clear();

        ToolpathsNeedUpdate = true;
      }
    }

    /// <summary>
    /// Internal routine to return a copy of the list of ThreadMills.
    /// </summary>
    /// <returns>Returns a new IList with the same toolpaths in them.</returns>
    internal IList<ThreadMill> GetThreadMillextPaths()
    {
      lock (ToolPathLockObject)
      {
        return new List<ThreadMill>(InternalThreadMills());
      }
    }

    internal ThreadMill GetRawThreadMill(int index)
    {
      lock (ToolPathLockObject)
      {
        // This returns the stored, unshifted thread mill; GetThreadMill returns the shifted copy.
        var tp = InternalThreadMills()[index];
        return tp;
      }
    }

    /// <summary>
    /// Public routine that returns the list of all ClosedShape based thread mill toolpaths.
    /// </summary>
    /// <returns>Returns an IList of ThreadMill objects.</returns>
    public IList<ThreadMill> GetThreadMills()
    {
      lock (ToolPathLockObject)
      {
        return new List<ThreadMill>(ThreadMills());
      }
    }

    /// <summary>
    /// Public routine to access a thread mill toolpath by a specified index.
    /// </summary>
    /// <param name="index">integer index to the specific thread mill toolpath.</param>
    /// <returns>Returns a ThreadMill based on closed shape geometry.</returns>
    public ThreadMill GetThreadMill(int index)
    {
      lock (ToolPathLockObject)
      {
        ThreadMill mill = ThreadMills()[index];
        return mill;
      }
    }

    /// <summary>
    /// Public routine that returns an integer index for a supplied ThreadMill in this shape.
    /// </summary>
    /// <param name="thread">ThreadMill that is to have its index returned.</param>
    /// <returns>Returns the index of the supplied ThreadMill. Returns -1 if not found.</returns>
    public int GetThreadMillIndexOf(ThreadMill thread)
    {
      int index;

      lock (ToolPathLockObject)
      {
        index = InternalThreadMills().IndexOf(thread);

        if (index >= 0) return index; // NOTE: may not work because InternalThreadMills has no linked items, only ThreadMills.

        index = ThreadMills().IndexOf(thread);
        if (index >= 0) return index;

        return -1;
      }
    }

    /// <summary>
    /// Public routine that returns the number of ThreadMill/ThreadMills objects found within this shape.
    /// </summary>
    /// <returns>Returns the number of ThreadMill/ThreadMills objects.</returns>
    public int ThreadMillCount()
    {
      lock (ToolPathLockObject)
      {
        return InternalThreadMills().Count;
      }
    }

    /// <summary>
    /// Property accessor to read all holes, wot in real world is shapes contianed within another shape (must be closed).
    /// </summary>
    public IList<ClosedShape> Holes
    {
      get
      {
        // A shape that is not an outside shape reports no holes. The returned list is then a fresh
        // empty one, so anything added to it is lost.
        if (IsOutsideShape == false) return new List<ClosedShape>();

        return InternalHoles();
      }
    }

    /// <summary>
    ///  Gets a list of child shapes of this shape.
    /// </summary>
    /// <returns>Returns a list of child shapes.</returns>
    public override List<Entity> GetChildShapes()
    {
      // For a shape that is not an outside shape, this yields only its open contours, because
      // Holes is then empty.
      var childs = new List<Entity>(Holes);
      childs.AddRange(OpenContours);
      return childs;
    }

    /// <summary>
    /// Updates all tool paths (ClosedToolPath, Engraving, and ThreadMill) to ensure contours, shifting and leadins are being done correctly.
    /// </summary>
    protected internal override void UpdateToolPaths() // "friend" access
    {
      if (ToolpathsNeedUpdate == false) return;

      lock (ToolPathLockObject)
      {
        // The flag is cleared before the rebuild starts, so a call that comes back in during the
        // rebuild returns at once instead of rebuilding again.
        ToolpathsNeedUpdate = false;

        if (closedTPs == null) this.closedTPs = new List<ClosedToolPath>();

        this.closedTPs.Clear();

        ClosedToolPath newTP = null;

        foreach (ClosedToolPath tp in new List<ClosedToolPath>(this.closedToolPaths))
        {
          // Z is passed as 0, so the shifted copies follow only the X, Y and angle of this shape.
          newTP = UpdatedClosedToolPath(tp, this, DX, DY, 0, DTheta);
          this.closedTPs.Add(newTP);
        }

        // The derived list was filled in raw-list order, so derived index i matches raw index i.
        // Cleanup links are remapped by position so that each shifted path points at the shifted
        // cleanup pass, not at the raw one.
        for (int i = 0; i < this.closedToolPaths.Count; i++)
        {
          if (this.closedToolPaths[i].CleanupPass != null)
          {
            int index = this.closedToolPaths.IndexOf((ClosedToolPath)this.closedToolPaths[i].CleanupPass);
            if (index >= 0) this.closedTPs[i].CleanupPass = this.closedTPs[index];
          }
        }

        this.engravings = new List<Engraving>();
        Engraving newFill;

        // for each fill toolpath
        foreach (Engraving fill in this.fillTPs)
        {
          // update its tool paths.
          newFill = UpdatedEngraving(fill, DX, DY, 0, DTheta);
          this.engravings.Add(newFill);
        }

        for (int i = 0; i < this.fillTPs.Count; i++)
        {
          if (this.fillTPs[i].CleanupPass != null)
          {
            int index = this.fillTPs.IndexOf((Engraving)this.fillTPs[i].CleanupPass);
            if (index >= 0) this.engravings[i].CleanupPass = this.engravings[index];
          }
        }

        this.threadMills = new List<ThreadMill>();
        foreach (ThreadMill threadTP in this.threadToolPaths)
        {
          ThreadMill newThread = UpdatedEngraving(threadTP, DX, DY, 0, DTheta);
          this.threadMills.Add(newThread);
        }

        for (int i = 0; i < this.threadToolPaths.Count; i++)
        {
          if (this.threadToolPaths[i].CleanupPass != null)
          {
            int index = this.threadToolPaths.IndexOf((ThreadMill)this.threadToolPaths[i].CleanupPass);
            if (index >= 0) this.threadMills[i].CleanupPass = this.threadMills[index];
          }
        }
      }
    }

    /// <summary>
    /// Friend access method to update all internal geometry-containing objects with new X shift values.
    /// </summary>
    /// <param name="dx">Double new X absolute position to shift to.</param>
    /// <param name="dy">Double new Y absolute position to shift to.</param>
    /// <param name="dz">Double new Z absolute position to shift to.</param>
    /// <param name="dtheta">Double new angular absolute position to shift to.</param>
    internal override void RawTranslate(double dx, double dy, double dz, double dtheta) // friend access
    {
      // This compare must run before the base call, because DX, DY, DZ and DTheta still hold the
      // old values here. A change of angle forces a full bounds recompute. A pure move only adds
      // the difference to the pending shift, so the cached bounds can be moved instead of rebuilt.
      // For example, DX 10 to 15 and DY 0 to -2 add (5, -2, 0).
      if (dtheta != DTheta)
      {
        cachedSegUpdateNeeded = true;
      }
      else if (dx != DX || dy != DY || dz != DZ)
      {
        cachedTPUpdateNeeded = true;
        cachedShift += new Vector3D(dx - DX, dy - DY, dz - DZ);
      }

      // sets position for any shapes contained within this shape also.
      base.RawTranslate(dx, dy, dz, dtheta);
    }

    /// <summary>
    /// Public property accessor that returns the list of OpenContours in this shape.
    /// </summary>
    public IList<OpenContour> OpenContours
    {
      get
      {
        return InternalOpenContours();
      }
    }

    /// <summary>
    /// Public override method that removes all toolpaths in this shape.
    /// </summary>
    public override void RemoveToolPaths()
    {
      lock (ToolPathLockObject)
      {
        InternalClosedToolPaths().Clear();
        InternalFills().Clear();
        InternalThreadMills().Clear();

        ToolpathsNeedUpdate = true;
      }
    }

    /// <summary>
    /// Public override method to remove a specific toolpath by its index.
    /// </summary>
    /// <param name="toolpathIndex">Integer index to a specific toolpath to be removed.</param>
    public override void RemoveToolPath(int toolpathIndex)
    {
      lock (ToolPathLockObject)
      {
        // An index at or past the total count throws here, before any list is touched.
        if (toolpathIndex >= ClosedToolPathCount() + FillCount() + ThreadMillCount())
        {
          throw new ArgumentOutOfRangeException("Toolpath index is out of range.");
        }

        // The combined index counts closed paths first, then fills, then thread mills. With 2
        // closed paths, 3 fills and 1 thread mill, index 4 removes fill 2, index 5 removes thread
        // mill 0, and index 6 throws.
        if (toolpathIndex >= ClosedToolPathCount() + FillCount())
        {
          RemoveThreadMill(toolpathIndex - ClosedToolPathCount() - FillCount());
        }
        else if (toolpathIndex >= ClosedToolPathCount())
        {
          RemoveFill(toolpathIndex - ClosedToolPathCount());
        }
        else
        {
          RemoveClosedToolPath(toolpathIndex);
        }

        ToolpathsNeedUpdate = true;
      }
    }

    /// <summary>
    /// Public override method that returns a specific toolpath by its index.
    /// </summary>
    /// <param name="toolpathIndex">Integer index to the toolpath to return.</param>
    /// <returns>Returns a ToolPath object by its index.</returns>
    public override ToolPath GetToolPath(int toolpathIndex)
    {
      lock (ToolPathLockObject)
      {
        // This uses the same combined index as RemoveToolPath, but returns the shifted copies.
        if (toolpathIndex < ClosedToolPathCount())
        {
          ToolPath toolpath = ClosedToolPaths()[toolpathIndex];

          return toolpath;
        }

        toolpathIndex -= ClosedToolPathCount();

        if (toolpathIndex < FillCount())
        {
          return Fills()[toolpathIndex];
        }

        toolpathIndex -= FillCount();

        if (toolpathIndex < ThreadMillCount())
        {
          return ThreadMills()[toolpathIndex];
        }
      }

      // This is reached only when the index is past the total of all three lists.
      throw new ArgumentOutOfRangeException("Toolpath index is out of range.");
    }
    public override ToolPath GetRawToolPath(int toolpathIndex)
    {
      lock (ToolPathLockObject)
      {
        // This uses the same combined index as GetToolPath, but returns the stored, unshifted
        // paths.
        if (toolpathIndex < ClosedToolPathCount())
        {
          ToolPath toolpath = InternalClosedToolPaths()[toolpathIndex];

          return toolpath;
        }

        toolpathIndex -= ClosedToolPathCount();

        if (toolpathIndex < FillCount())
        {
          return InternalFills()[toolpathIndex];
        }

        toolpathIndex -= FillCount();

        if (toolpathIndex < ThreadMillCount())
        {
          return InternalThreadMills()[toolpathIndex];
        }
      }

      throw new ArgumentOutOfRangeException("Toolpath index is out of range.");
    }

    /// <summary>
    /// Public override method that returns the index of a specific toolpath.
    /// </summary>
    /// <param name="toolpath">Toolpath that this method searches through this shape for, and returns its index in this shape.</param>
    /// <returns>Returns and integer index for the supplied ToolPath.</returns>
    public override int GetIndexOf(ToolPath toolpath)
    {
      lock (ToolPathLockObject)
      {
        ClosedToolPath closedTP = toolpath as ClosedToolPath;

        if (closedTP != null)
        {
          return GetClosedToolPathIndexOf(closedTP);
        }

        Engraving fill = toolpath as Engraving;

        if (fill != null)
        {
          int index = GetFillIndexOf(fill);

          if (index >= 0)
          {
            // Fill indexes are offset by the number of closed paths, so the result fits the
            // combined index used by GetToolPath.
            return ClosedToolPathCount() + index;
          }

          return -1;
        }

        ThreadMill threadMill = toolpath as ThreadMill;

        if (threadMill != null)
        {
          int index = GetThreadMillIndexOf(threadMill);

          if (index >= 0)
          {
            // Thread mill indexes are offset by the closed-path count plus the fill count.
            return ClosedToolPathCount() + FillCount() + index;
          }
        }

        return -1;
      }
    }

    /// <summary>
    /// Public override property to get the real world X-axis shift.
    /// </summary>
    public override double DX
    {
      get
      {
        return base.DX;
      }
    }

    /// <summary>
    /// Public override property to get the real world Y-axis shift.
    /// </summary>
    public override double DY
    {
      get
      {
        return base.DY;
      }
    }

    /// <summary>
    /// Public override method to get the real world Z-axis shift.
    /// </summary>
    public override double DZ
    {
      get
      {
        return base.DZ;
      }
    }

    /// <summary>
    /// Public override property to get the real world angular shift.
    /// </summary>
    public override double DTheta
    {
      get
      {
        return base.DTheta;
      }
    }

    /// <summary>
    /// Public override method returning a Boolean flag if the bounds of this shape needs to be updated.
    /// </summary>
    protected internal override bool BoundsNeedUpdate
    {
      get
      {
        return cachedSegUpdateNeeded || cachedTPUpdateNeeded;
      }
      // The value assigned is ignored. Any assignment, even false, forces a full recompute on the
      // next bounds read.
      set
      {
        cachedSegUpdateNeeded = true;
      }
    }

    /// <summary>
    /// Public override property to get/set the layer that this shape exists on.
    /// </summary>
    public override string Layer
    {
      get
      {
        return base.Layer;
      }
      set
      {
        base.Layer = value;
      }
    }

    /// <summary>
    /// Friend access rotates the geometry of this shape, and all child holes shapes, and shifts the Open Contours.
    /// </summary>
    /// <param name="dx">X shift value to shift the geometry by.</param>
    /// <param name="dy">Y shift value to shift the geometry by.</param>
    /// <param name="dtheta">Angular shift value to shift the geometry by.</param>
    internal override void RawMove(double dx, double dy, double dtheta) // friend access
    {
      lock (PropertyLock)
      {
        base.RawMove(dx, dy, dtheta);

        // Holes and open contours get the same transform as the outline, so they keep their place
        // relative to it.
        foreach (ClosedShape h in Holes)
        {
          h.RawMove(dx, dy, dtheta);
        }

        foreach (OpenContour open in OpenContours)
        {
          open.RawMove(dx, dy, dtheta);
        }

        cachedShift += new Vector3D(dx, dy, dtheta);
        cachedTPUpdateNeeded = true;
      }
    }

    /// <summary>
    /// Friend access method that flips the geometry, both in appearance and direction on the cutting machine.
    /// </summary>
    /// <param name="dx">Double value representing the center of the X-mirror line.</param>
    /// <param name="dy">Double value representing the center of the Y-mirror line.</param>
    /// <param name="dtheta">Double value representing the angle of the mirror line.</param>
    internal override void RawRotate(double dx, double dy, double dtheta) // friend access
    {
      lock (PropertyLock)
      {
        base.RawRotate(dx, dy, dtheta);

        // Children are mirrored about the same line so they stay inside the flipped outline.
        foreach (ClosedShape h in Holes)
        {
          h.RawRotate(dx, dy, dtheta);
        }

        foreach (OpenContour open in OpenContours)
        {
          open.RawRotate(dx, dy, dtheta);
        }

        // Mirrored extents cannot be obtained by shifting the old ones, so a full recompute is
        // forced.
        cachedSegUpdateNeeded = true;
      }
    }

    /// <summary>
    /// Public override method to get the sheet number that this shape exists on.
    /// </summary>
    public override int SheetNumber
    {
      get
      {
        return base.SheetNumber;
      }
    }

    /// <summary>
    /// Friend access method to set the sheet number of this shape.
    /// </summary>
    /// <param name="sheetNumber">Integer value representing the sheet that this shape is on.</param>
    [System.Runtime.CompilerServices.SpecialName]
    internal override void setSheetNumberSilently(int sheetNumber) // friend access
    {
      base.setSheetNumberSilently(sheetNumber);

      // Children are given the sheet number as read back from this shape after the base set, so
      // they always end up on the same sheet as their parent.
      foreach (ClosedShape h in Holes)
      {
        h.setSheetNumberSilently(this.SheetNumber);
      }

      foreach (OpenContour open in OpenContours)
      {
        open.setSheetNumberSilently(this.SheetNumber);
      }
    }

    /// <summary>
    /// Public override method to get the contour Bounds of this shape.
    /// </summary>
    public override Bounds Bounds
    {
      get
      {
        UpdateCachedBounds();

        return this.cachedBounds;
      }
    }

    /// <summary>
    /// Public override method to get the bounds of the contour of this shape with no toolpaths.
    /// </summary>
    public override Bounds BasicBounds
    {
      get
      {
        UpdateCachedBounds();

        return this.cachedBasicBounds;
      }
    }

    /// <summary>
    /// Public override method to get the bounds of this shape without leadins.
    /// </summary>
    public override Bounds BoundsNoLeadins
    {
      get
      {
        UpdateCachedBounds();

        return this.cachedNLBounds;
      }
    }

    /// <summary>
    /// Public override method to get the bounds of this shape with toolpaths.
    /// </summary>
    public override Bounds FullBounds
    {
      get
      {
        // Bounds already includes the tool paths, so FullBounds is the same value.
        return this.Bounds;
      }
    }
    
    // updates the cached (saved off) bounds for the contour and tool paths of this shape.
    void UpdateCachedBounds()
    {
      // if the shape has changed
      if (cachedSegUpdateNeeded)
      {
        // update the bounds

        Bounds boundsTotal = Bounds.GetBounds(this.Segments);

        Bounds boundsNoLB = boundsTotal;

        Bounds boundsTPs = boundsTotal;

        // Each loop walks a copy, so a change to the list during the loop cannot break the
        // enumeration.
        foreach (ClosedShape sh in new List<ClosedShape>(Holes))
        {
          boundsTotal += sh.FullBounds;

          boundsNoLB += sh.BasicBounds;

          boundsTPs += sh.BoundsNoLeadins;
        }

        foreach (OpenContour oc in new List<OpenContour>(OpenContours))
        {
          boundsTotal += oc.FullBounds;

          boundsNoLB += oc.BasicBounds;

          boundsTPs += oc.BoundsNoLeadins;
        }

        // Reading the tool paths here may rebuild the shifted copies first, so the bounds reflect
        // the current position.
        foreach (ToolPath tp in new List<ToolPath>(GetToolPaths()))
        {
          boundsTotal += tp.Bounds;

          boundsTPs += tp.BoundsNoLeadins;
        }

        this.cachedBounds = boundsTotal;
        this.cachedBasicBounds = boundsNoLB;
        this.cachedNLBounds = boundsTPs;

        // reset the needs update flags.
        cachedSegUpdateNeeded = false;
        cachedTPUpdateNeeded = false;
        // The fresh bounds already include every move made so far, so any pending shift is dropped
        // rather than applied a second time.
        cachedShift = Vector3D.Zero;
      }
      else if (cachedTPUpdateNeeded) // if the shape segs haven't changed but the shift has
      {
        // if segments haven't changed but only the shift then shift the bounds and just update
        // the tool path bounds

        this.cachedBounds = this.cachedBounds.Shift(cachedShift);
        this.cachedBasicBounds = this.cachedBasicBounds.Shift(cachedShift);
        this.cachedNLBounds = this.cachedNLBounds.Shift(cachedShift);

        cachedTPUpdateNeeded = false;
        cachedShift = Vector3D.Zero;
      }
    }

    /// <summary>
    /// Public override method to get a list of all toolpaths in this shape.
    /// </summary>
    /// <returns>Returns a full list of all toolpaths (Closed, Fill, ThreadMill) in this shape.</returns>
    public override IList<ToolPath> GetToolPaths()
    {
      // Shifted copies are returned in combined-index order: closed paths, then fills, then thread
      // mills.
      lock (ToolPathLockObject)
      {
        List<ToolPath> toolpaths = new List<ToolPath>();

        toolpaths.AddRange(ClosedToolPaths().Cast<ToolPath>());
        toolpaths.AddRange(Fills().Cast<ToolPath>());
        toolpaths.AddRange(ThreadMills().Cast<ToolPath>());

        return toolpaths;
      }
    }
    public override IList<ToolPath> GetRawToolPaths()
    {
      lock (ToolPathLockObject)
      {
        List<ToolPath> toolpaths = new List<ToolPath>();

        // This uses the same order as GetToolPaths, but with the stored, unshifted paths.
        toolpaths.AddRange(InternalClosedToolPaths().Cast<ToolPath>());
        toolpaths.AddRange(InternalFills().Cast<ToolPath>());
        toolpaths.AddRange(InternalThreadMills().Cast<ToolPath>());

        return toolpaths;
      }
    }

    public static OpenContour ConvertToOpenContour(ClosedShape cs)
    {
      // Only the segments and the attributes below are carried over. This shape's tool paths,
      // holes and open contours are not carried over.
      OpenContour oc = new OpenContour(cs.Segments);
      oc.IsOutsideShape = cs.IsOutsideShape;
      oc.Layer = cs.Layer;
      oc.OutsideShape = cs.OutsideShape;
      oc.Properties = cs.Properties;
      oc.setSheetNumberSilently(cs.SheetNumber);

      // All three flags are raised so that the new contour builds its segments, tool paths and
      // bounds on first use.
      oc.SegmentsNeedUpdate = true;
      oc.ToolpathsNeedUpdate = true;
      oc.BoundsNeedUpdate = true;

      return oc;
    }
  }
}
