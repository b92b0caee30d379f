/*
 * Holds a shape's geometry as segments in a local frame, plus an offset (DX, DY, DZ) and a
 * rotation (DTheta), and builds the placed copies only when something has changed. Dirty flags
 * chain together: moving or reshaping marks the segments stale, which marks toolpaths and bounds
 * stale, and the Segments and Bounds getters rebuild from those flags. A static counter shared by
 * every instance hands out entity IDs. The static Generate path splits a stream of segment/layer
 * pairs into connected runs and makes a closed or open entity from each run. A string-keyed
 * property bag and cancellable layer-change events sit alongside the geometry.
 */
using System;
using CaldaRen.DelegateTypes;
using CaldaRen.ExceptionDefinitions;
using CydeDor;
using SettingsData.Engraving;
using SettingsData.ServerConnections;
using SettingsData.SettingTables;
using SettingsData.Toolpathing;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace ArtDataSet
{
	public abstract class Entity
	{
        private ClosedShape _OutsideShape;
        /// <summary>
        /// Next ID to hand out; it is shared across all entities and is raised by SetEntityID and
        /// CheckForMaxIDNeedsUpdate so that it stays above any ID assigned from outside.
        /// </summary>
        private static int MaxEntityID = 0;
		private int _EntityID;
		private int _SheetNumber;

        /// <summary>
        /// Toolpath storage belongs to subclasses; the base only tracks when toolpaths are stale,
        /// through ToolpathsNeedUpdate.
        /// </summary>
        public abstract void RemoveToolPaths();
        public abstract void RemoveToolPath(int toolpathIndex);
        public abstract ToolPath GetToolPath(int toolpathIndex);
        public abstract ToolPath GetRawToolPath(int toolpathIndex);
        protected internal abstract void UpdateToolPaths();
        public abstract IList<ToolPath> GetToolPaths();
        public abstract IList<ToolPath> GetRawToolPaths();
        public abstract int GetIndexOf(ToolPath toolpath);

		protected Entity()
		{
			// Post-increment: if the counter is 5, this entity gets ID 5 and the counter becomes
			// 6.
			_EntityID = MaxEntityID++;
            InitProperties();
		}

        /// <summary>
        /// Copy constructor: the copy gets a fresh ID and copies of the segments, properties,
        /// offsets, sheet and layer. It does not copy the registered parent shape, the cached
        /// bounds or any toolpaths.
        /// </summary>
        protected Entity(Entity other)
		{
            _EntityID = MaxEntityID++;
            InitProperties();
			this.IsOutsideShape = other.IsOutsideShape;
			_Segments = new List<DSegment2D>();
			if (other != null)
			{
				foreach (DSegment2D ds in other._Segments)
				{
					_Segments.Add(DSegment2D.Duplicate(ds));
				}

                object o = null;
                foreach (CProp cp in other._Properties.Values)
                {
                    // The returnNull flag makes a missing key come back as null rather than
                    // string.Empty. A key whose value here is non-null, such as the three from
                    // InitProperties (whose values are String.Empty), is overwritten in place;
                    // otherwise a new CProp is added.
                    o = this.PropertyGetValIfExist(cp.Name, true);
                    if (o != null)
                    {
                        this._Properties[cp.Name].Value = cp.Value;
                    }
                    else
                    {
                        this._Properties.Add(cp.Name, new CProp(cp.Name, cp.Value));
                    }
                }
                // Fields are assigned directly rather than through the DX/DY/DZ/DTheta setters;
                // the SegmentsNeedUpdate assignment below marks the derived data stale instead.
                _DX = other._DX;
                _DY = other._DY;
                _DZ = other._DZ;
                _DTheta = other._DTheta;
                _SheetNumber = other._SheetNumber;
                _Layer = other._Layer;
            }
			// Forces the first Segments or Bounds read on the copy to rebuild from the copied
			// local segments.
			this.SegmentsNeedUpdate = true;
        }

        /// <summary>
        /// Every entity starts with these three keys set to String.Empty, so lookups of them hit
        /// the stored value instead of the missing-key path.
        /// </summary>
        void InitProperties()
        {
            _Properties.Add("RailCut", new CProp("RailCut", String.Empty));
            _Properties.Add("RailCutData", new CProp("RailCutData", String.Empty));
            _Properties.Add("RailCutID", new CProp("RailCutID", String.Empty));
        }

        /// <summary>
        /// Upsert: an existing key keeps its CProp object and only its Value is replaced.
        /// </summary>
        public void AddPropertyValue(String property, object value)
        {
            if (this._Properties.ContainsKey(property))
            {
                this._Properties[property].Value = value;
                return;
            }
            _Properties.Add(property, new CProp(property, value));
        }

        public void RemovePropertyValue(String property)
        {
            if (this._Properties.ContainsKey(property))
            {
                this._Properties.Remove(property);
            }
        }

        Dictionary<System.String, CProp> _Properties = new Dictionary<string, CProp>();

        /// <summary>
        /// Replacing the dictionary drops the keys added by InitProperties unless the new
        /// dictionary contains them.
        /// </summary>
        public Dictionary<string, CProp> Properties
        {
            get { return _Properties; }
            set { _Properties = value; }
        }

        /// <summary>
        /// The value of a present key is returned even when that value is null; a missing key gives
        /// string.Empty, or null when returnNull is true.
        /// </summary>
        public object PropertyGetValIfExist(string Key, bool returnNull)
        {
            if (this._Properties.ContainsKey(Key)) 
            {
                return this._Properties[Key].Value;
            }
            if (!returnNull)
            {
                return string.Empty;
            }
            else
            {
                return null;
            }
        }

        public object PropertyGetValIfExist(string Key)
        {
            return PropertyGetValIfExist(Key, false);
        }

		/// <summary>
		/// Geometry in the entity's own frame, before rotation by DTheta and translation by
		/// DX/DY/DZ; the Segments getter derives the placed copies from it.
		/// </summary>
		private IList<DSegment2D> _Segments = new List<DSegment2D>();
	
		private bool _SegmentsNeedUpdate = true;
        /// <summary>
        /// Setting true also marks toolpaths and bounds stale, because both are derived from the
        /// segments. Setting false clears only this flag.
        /// </summary>
        protected internal bool SegmentsNeedUpdate
		{
            get { return _SegmentsNeedUpdate; }
			set
			{
				if(value)
				{
					_ToolpathsNeedUpdate = true;
					_BoundsNeedUpdate = true;
				}
				_SegmentsNeedUpdate = value;
			}
		}

		private bool _BoundsNeedUpdate = true;
		protected internal virtual bool BoundsNeedUpdate
		{
			get { return _BoundsNeedUpdate; }
			set{_BoundsNeedUpdate = value;}
		}

        /// <summary>
        /// Does nothing while toolpaths are flagged for regeneration. Otherwise it removes the
        /// bridge from the existing toolpath, which must be a LinearToolPath or the cast throws.
        /// </summary>
        protected internal virtual void OnBridgeRemoved(int toolpathIndex,int bridgeIndex)
        {
            if (!this.ToolpathsNeedUpdate)
            {
                LinearToolPath tp = (LinearToolPath)this.GetToolPath(toolpathIndex);
                tp.Bridges.RemoveAt(bridgeIndex);
                tp.OnBridgeRemoved(bridgeIndex);
            }
        }

        /// <summary>
        /// Unlike OnBridgeRemoved, this runs even when toolpaths are stale, so GetToolPath must be
        /// able to return a LinearToolPath for the index.
        /// </summary>
        protected internal virtual void OnBridgeChanged(int toolpathIndex,  int bridgeIndex)
        {
            LinearToolPath tp = (LinearToolPath)this.GetToolPath(toolpathIndex);
            tp.Set_BridgeNeedsUpdate(bridgeIndex);
        }

		/// <summary>Method not to be used by user, it can invalidate the entity.
		/// Moves the entity by the input distance.</summary>
		internal virtual void PrivateMove_Unsafe(double dx,double dy,double dz)
		{
			DX +=dx;
			DY +=dy;
			DZ +=dz;
			BoundsNeedUpdate = true;
		}

        /// <summary>Method not to be used by user, it can invalidate the entity.
		/// This entity will be rotated by the input radians about the input point. Positive
		/// angle is counter clockwise, negative is clockwise.
		/// NOTE: Rotation does not occur until the entity is regenerated.</summary>
		/// <param name="radians">Radians to rotate by.</param>
        internal virtual void PrivateRotate_Unsafe(double centreX, double centreY, double radians)
		{
			// Rotates the entity's origin about the centre with the standard 2D rotation. For
			// example, DX=2, DY=0 about (0,0) by π/2 gives DX≈0, DY=2 and adds π/2 to DTheta; the
			// segments themselves are rotated only when Segments next rebuilds.
			double x = this.DX - centreX;
			double y = this.DY - centreY;
			this.DX = x * System.Math.Cos(radians) - y * System.Math.Sin(radians) + centreX;
			this.DY = x * System.Math.Sin(radians) + y * System.Math.Cos(radians) + centreY;
			this.DTheta += radians;
			BoundsNeedUpdate = true;
		}

        public void UnsafeMove(double dx, double dy, double dz)
        {
            PrivateMove_Unsafe(dx, dy, dz);
        }

        public void UnsafeRotate(double centreX, double centreY, double radians)
        {
            PrivateRotate_Unsafe(centreX, centreY, radians);
        }

        /// <summary>
        /// Sets the absolute placement instead of adding to it; each setter marks segments, and so
        /// bounds and toolpaths, stale.
        /// </summary>
        internal virtual void PrivateMoveTo(double x,double y,double z, double theta)
        {
            DX = x;
            DY = y;
            DZ = z;
            DTheta = theta;
        }

        internal virtual void PrivateResize(DPoint3D anchorPoint, DPoint3D scale)
        {
            // Scaling is applied to the placed segments; the loop then moves and un-rotates them,
            // the inverse of the Segments getter's rotate-then-move, to bring them back into the
            // local frame.
            IList<DSegment2D> segs = DSegment2D.ScaleFrom(Segments, anchorPoint, scale);
            foreach (DSegment2D segment in segs)//move to zero-ed
            {
                segment.Move(-this.DX, -this.DY, -this.DZ);
                segment.Rotate(-this.DTheta);
            }

            //Lets polylines scale; shapes with arcs are left as they are.
            if(Math.Abs(scale.X) != 1 || Math.Abs(scale.Y) != 1 || Math.Abs(scale.Z) != 1)
            {   
                // Only a true resize with no DArc2D segments gets corners rounded. For example,
                // scale (2,2,1) triggers it, while a mirror (-1,1,1) does not, because the
                // absolute values are compared with 1.
                bool noArcs = true;
                foreach(DSegment2D seg in segs)
                {
                    if (seg is DArc2D)
                        noArcs = false;
                    if(!noArcs)
                        break;
                }
                if(noArcs)
                    segs = DSegment2D.RoundCorners(segs,0.004,false);
            }
           
            // Stores the new local geometry and marks it stale before the bounds are refreshed
            // below.
            PrivateSetSegments(segs);

            BoundsNeedUpdate = true;
            SegmentsNeedUpdate = true;
            // Reading Bounds here rebuilds the segments and recomputes the cached bounds at once,
            // rather than waiting for the next caller.
            _Bounds = Bounds;
        }

		/// <summary>
		/// Setting true also marks bounds stale, because bounds may include toolpath extents in
		/// subclasses that override them.
		/// </summary>
		protected internal virtual bool ToolpathsNeedUpdate
		{
			get {return _ToolpathsNeedUpdate;}
			set
			{
				_ToolpathsNeedUpdate = value;
				if(value) BoundsNeedUpdate = true;
			}
		}


		/// <summary>The ToolpathNeedUpdate boolean describes whether or not
		/// the Toolpath needs to be regenerated. The toolpath will need to
		/// be regenerated if any part of the geometry or toolpathing settings
		/// have been changed.</summary>
		private bool _ToolpathsNeedUpdate = true;

        /// <summary>
        /// Same effect as the constructor's post-increment: the entity takes the current counter
        /// value and the counter moves up by one.
        /// </summary>
        protected internal void AllocateNewID()
        {
            int old_id = MaxEntityID;
            MaxEntityID = old_id + 1;
            _EntityID = old_id;
        }

        /// <summary>
        /// Keeps the counter ahead of an ID that was set elsewhere. For example, if the entity has
        /// ID 10 and the counter is 3, the counter becomes 11.
        /// </summary>
        internal static void CheckForMaxIDNeedsUpdate(Entity ent)
        {
            if (ent._EntityID >= MaxEntityID)
                MaxEntityID = ent._EntityID + 1;
        }

		/// <summary>Describes whether or not this entity is present inside or
		/// outside a closed shape.</summary>
		private bool _IsOutsideShape = true;
        public bool IsOutsideShape
		{
			get { return _IsOutsideShape; }
            set { _IsOutsideShape = value; }
		}

        /// <summary>
        /// True when the entity carries "AutoGeneratedFromRailCut", the key the rail cutter marks
        /// its cuts with; the "RailCut" key InitProperties adds to every entity does not count.
        /// </summary>
        public bool IsRailCut
        {
            get 
            {
                if (this.Properties != null)
                    return this.Properties.ContainsKey("AutoGeneratedFromRailCut");
                return false;
            }
        }

        /// <summary>
        /// Null until RegisterParentShape is called; the copy constructor does not carry it over.
        /// </summary>
        public ClosedShape OutsideShape
        {
            get { return _OutsideShape; }
        }

        internal void RegisterParentShape(ClosedShape shape)
        {
            _OutsideShape = shape;
        }

        /// <summary>
        /// Read-only from outside; only PrivateSetSheetNumber changes it.
        /// </summary>
        public virtual int SheetNumber
        {
            get { return _SheetNumber; }
        }

        internal virtual void PrivateSetSheetNumber(int sheet_number)
        {
            _SheetNumber = sheet_number;
        }

		private double _DX;
		/// <summary>The absolute X coordinate of this entity.</summary>
		public virtual double DX
		{
			get{return _DX;}
			// Through SegmentsNeedUpdate, any placement change marks segments, toolpaths and
			// bounds stale. The same pattern repeats for DY, DZ and DTheta.
			protected set
			{
				SegmentsNeedUpdate = true;
				_ToolpathsNeedUpdate = true;
				_DX = value;
			}
		}

        private double _DY;
		/// <summary>The absolute Y coordinate of this entity.</summary>
		public virtual double DY
		{
			get{return _DY;}
			protected set
			{
				SegmentsNeedUpdate = true;
				_ToolpathsNeedUpdate = true;
				_DY = value;
			}
		}

        private double _DZ;
        public virtual double DZ
        {
            get { return _DZ; }
            protected set
            {
                SegmentsNeedUpdate = true;
                _ToolpathsNeedUpdate = true;
                _DZ = value;
            }
        }

        private double _DTheta = 0;
		/// <summary>The angle in radians that this entity is rotated by.</summary>
		public virtual double DTheta
		{
			get{return _DTheta;}
			protected set
			{
				SegmentsNeedUpdate = true;
				_ToolpathsNeedUpdate = true;
				_DTheta = value;
			}
		}

		private Bounds _Bounds = null;
		public virtual Bounds Bounds
		{
			get
			{
				// The cache is rebuilt from Segments only when flagged; reading Segments may
				// itself rebuild the placed segments first.
				if (BoundsNeedUpdate)
				{
					_Bounds = Bounds.GetBounds(Segments);
					BoundsNeedUpdate = false;
				}
				// A new Bounds object is returned on each call, so callers cannot alter the cached
				// value.
				return new Bounds(_Bounds);
			}
		}

        /// <summary>The bounds of the entity's segments. This basically represents
        /// the boundary of the part.</summary>
        public virtual Bounds BasicBounds
        {
            // Recomputed on every call with no caching, unlike Bounds.
            get
            {
                return Bounds.GetBounds(Segments);
            }
        }

        /// <summary>This bounds includes everything outside the boundary
        /// of the part, such as leadins and bridging on a contour, and etching
        /// distance on a closed shape. It does include entity run in and run off.</summary>
        public virtual Bounds BoundsNoLeadins
        {
            // The base class has no leadins or bridges, so both this and FullBounds fall back to
            // BasicBounds; subclasses may override them.
            get { return this.BasicBounds; }
        }

        /// <summary>This bounds includes literally everything that will be done to part,
        /// such as inside and outside leadins,bridging etc.</summary>
        public virtual Bounds FullBounds
        {
            get
            {
                return this.BasicBounds;
            }
        }

		/// <summary>Each entity has a unique entity id. This value will remain constant
		/// for the entity.</summary>
		public int EntityID
		{
			get {return _EntityID;}
		}

		/// <summary>
		/// Raises the shared counter past the assigned ID so the next new entity does not reuse it.
		/// </summary>
		internal void SetEntityID(int ID)
		{
			_EntityID =  ID;
			//update the static next id
			if (MaxEntityID <= _EntityID)
				MaxEntityID = _EntityID  +1;
		}

        /// <summary>
        /// Instance lock guarding the rebuild and return of the placed segment cache in Segments.
        /// </summary>
        object obj = new object();
        /// <summary>
        /// Cache of placed segments, valid while SegmentsNeedUpdate is false.
        /// </summary>
        private List<DSegment2D> _Segments_proc = null;

		public IList<DSegment2D> Segments
		{
			get
			{
                // The rebuild replaces the cache and clears the flag together under the lock, so
                // two readers do not both rebuild into the same list.
                lock (obj)
                {
                    if (SegmentsNeedUpdate)
                    {
                        _Segments_proc = new List<DSegment2D>(_Segments.Count);
                        foreach (DSegment2D seg in _Segments)
                        {
                            DSegment2D dv;

                            // An `is` test also matches subclasses, so each branch picks a copy
                            // constructor by the segment's type. Composite segments that enumerate
                            // child segments are copied through a constructor taking the segment
                            // itself, found by reflection.
                            if (seg is IEnumerable<DSegment2D>)
                            {
                                dv = (DSegment2D)Activator.CreateInstance(seg.GetType(), new object[] { seg });
                            }
                            else if (seg is DLine3D)
                            {
                                dv = new DLine3D(seg);
                            }
                            else if (seg is DLine2D)
                            {
                                dv = new DLine2D((DLine2D)seg);
                            }
                            else if (seg is DArc3D)
                            {
                                dv = new DArc3D((DArc3D)seg);
                            }
                            else if (seg is DArc2D)
                            {
                                dv = new DArc2D((DArc2D)seg);
                            }
                            else
                            {
                                // Any segment type not listed here stops the rebuild with an
                                // exception, leaving the flag set.
                                throw new InvalidCastException();
                            }
                            // Rotate first, then move, so DTheta turns the shape in its own frame
                            // before it is placed at DX/DY/DZ.
                            dv.Rotate(DTheta);
                            dv.Move(DX, DY, DZ);
                            _Segments_proc.Add(dv);
                        }
                        SegmentsNeedUpdate = false;
                    }
                    // The cached list itself is returned; changes a caller makes to it persist
                    // until the next rebuild replaces it.
                    return _Segments_proc;
                }
			}
		}

        /// <summary>
        /// Expresses the geometry in another frame placed at (dx, dy, dz) and rotated by dtheta.
        /// The offset difference is rotated by -dtheta and the angle becomes DTheta - dtheta. For
        /// example, DX=10, DY=0, DTheta=0 against dtheta=π/2 gives an offset of (0, -10) and an
        /// angle of -π/2.
        /// </summary>
        public IList<DSegment2D> GetRelativeRawSegments(double dx, double dy, double dz, double dtheta)
        {
            double curX = this.DX - dx;
            double curY = this.DY - dy;
            double curZ = this.DZ - dz;
            double newX = curX * Math.Cos(-dtheta) - curY * Math.Sin(-dtheta);
            curY = curX * Math.Sin(-dtheta) + curY * Math.Cos(-dtheta);
            curX = newX;
            double curAngle = this.DTheta - dtheta;
            List<DSegment2D> segList = new List<DSegment2D>();
            DSegment2D dv = null;
            // Works from the local segments and builds a new list each call, with no cache and no
            // lock.
            foreach (DSegment2D seg in _Segments)
            {
                if (seg is IEnumerable<DSegment2D>)
                {
                    dv = (DSegment2D)Activator.CreateInstance(seg.GetType(), new object[] { seg });
                }
                else if (seg is DLine3D)
                {
                    dv = new DLine3D(seg);
                }
                else if (seg is DLine2D)
                {
                    dv = new DLine2D((DLine2D)seg);
                }
                else if (seg is DArc3D)
                {
                    dv = new DArc3D((DArc3D)seg);
                }
                else if (seg is DArc2D)
                {
                    dv = new DArc2D((DArc2D)seg);
                }
                else
                {
                    throw new InvalidCastException();
                }
                dv.Rotate(curAngle);
                dv.Move(curX, curY, curZ);
                segList.Add(dv);
            }
            return segList;
        }

        /// <summary>
        /// The local-frame list itself; editing it does not set SegmentsNeedUpdate, so the placed
        /// copies and bounds stay as they were until something else marks them stale.
        /// </summary>
        public virtual IList<DSegment2D> RawSegments
        {
            get { return _Segments; }
        }

        internal virtual void PrivateSetSegments(IList<DSegment2D> segments)
        {
            this.SegmentsNeedUpdate = true;
            this._Segments = DSegment2D.Duplicate(segments);
        }

		/// <summary>
		/// The hash follows EntityID; equality is not overridden here, so it stays reference
		/// equality.
		/// </summary>
		public override int GetHashCode()
		{
			return EntityID.GetHashCode();
		}

		/// <summary>
		/// Tags every segment with the empty layer, so runs split only where segments fail to
		/// connect.
		/// </summary>
		public List<Entity> GenerateEntities(IList<DSegment2D> list, double tolerance)
		{
			List<Entity> entityList = new List<Entity>();
			IList<DSegment2D> theList = list;
			foreach (Entity e in Generate(new List<KeyValuePair<DSegment2D, string>>(DelegateFunctions.Map(theList, delegate(DSegment2D seg) { return new KeyValuePair<DSegment2D, string>(seg, String.Empty); })), tolerance))
			{
				entityList.Add(e);
			}
			return entityList;
		}

        /// <summary>
        /// Input order matters: a pair joins the current run only if it has the same layer as the
        /// run's last pair and its start lies within tolerance of that pair's end.
        /// </summary>
        public static IList<Entity> Generate(IList<KeyValuePair<DSegment2D, string>> list, double tolerance)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
                    
            }
            if (list.Count == 0)
            {
                throw new ArgumentException("must have at least one pair", "list");
            }

            //sort out overlapping layers
            List<List<KeyValuePair<DSegment2D, string>>> setOfLists = new List<List<KeyValuePair<DSegment2D, string>>>();
            List<KeyValuePair<DSegment2D, string>> layerList = new List<KeyValuePair<DSegment2D, string>>();
            foreach ( KeyValuePair<DSegment2D, string> pair in list )
            {
                if (layerList.Count == 0)
                {
                    //add the current segment if the layer list is empty
                    layerList.Add(pair);
                    continue;
                }
                // For example, with tolerance 0.01, A (0,0→1,0,"L1"), B (1,0→1,1,"L1") and C
                // (5,5→6,5,"L1") give runs [A,B] and [C]. A layer change also starts a new run
                // even when the segments touch.
                bool removeLayer = layerList[layerList.Count - 1].Value == pair.Value;
                if (removeLayer && pair.Key.P13D.IsWithinDistance(layerList[layerList.Count - 1].Key.P23D, tolerance))
                {
                    //add the current segment if the layers are the same and it connects
                    layerList.Add(pair);
                    continue;
                }

                // The finished run is stored and a new one starts with the pair that did not fit.
                setOfLists.Add(layerList);
                layerList = new List<KeyValuePair<DSegment2D, string>>();
                layerList.Add(pair);
            }

            // Flushes the last run, which the loop never stores itself.
            if (layerList.Count > 0)
            {
                setOfLists.Add(layerList);
            }

            foreach (List<KeyValuePair<DSegment2D, string>> segList in setOfLists)
            {
				if (segList.Count > 0)
				{
					IList<DSegment2D> segments = new List<DSegment2D>();
					foreach (KeyValuePair<DSegment2D, string> pair in segList)
					{
						segments.Add(pair.Key);
					}
					// Corners are rounded as a closed loop only when the run's first start meets
					// its last end within tolerance.
					segments = DSegment2D.RoundCorners(segments, tolerance, segments[0].P13D.IsWithinDistance(segments[segments.Count - 1].P23D, tolerance));
					KeyValuePair<DSegment2D, string> pair1 = segList[0];
					string layer = pair1.Value;
					// The run is refilled with the rounded segments, all tagged with the first
					// pair's layer, since rounding can change the segment count.
					segList.Clear();
					foreach(DSegment2D seg in segments)
					{
						segList.Add(new KeyValuePair<DSegment2D, string>(seg, layer));
					}
				}
            }
            //sort out open/closed shapes
            List<Entity> entityList = new List<Entity>();
            foreach (List<KeyValuePair<DSegment2D, string>> segList in setOfLists)
            {
				if (segList.Count > 0)
				{
					// Each run becomes one entity, and its layer is set afterwards through the
					// Layer property, which raises the layer events.
					entityList.Add(CreateEntityFromSegments(new List<DSegment2D>(DelegateFunctions.Map(segList, delegate(KeyValuePair<DSegment2D, string> pair) { return pair.Key; })), tolerance));
					entityList[entityList.Count - 1].Layer = segList[0].Value;
				}
            }
            return entityList;
        }


        /// <summary>
        /// Whether the entity is closed is decided from the segments as given, before degenerate
        /// segments are removed. For example, [(0,0→0,0), (0,0→1,0)] is open, because (0,0) is not
        /// near (1,0).
        /// </summary>
        internal static Entity CreateEntityFromSegments(IList<DSegment2D> segments, double tolerance)
        {
            Entity entity;
            if (segments[0].P13D.IsWithinDistance(segments[segments.Count-1].P23D, tolerance))
            {
                entity = new ClosedShape();
            }
            else
            {
                entity = new OpenContour();
            }
            // Drops segments whose start and end compare equal with the != operator.
            IList<DSegment2D> noDegenerates = new List<DSegment2D>(DelegateFunctions.Filter(segments, delegate(DSegment2D segment) { return segment.P13D != segment.P23D; }));
            if (noDegenerates.Count == 0)
            {
                // If every segment is degenerate, the caller's list is trimmed in place to its
                // last segment so the entity still has one.
                while (segments.Count > 1)
                {
                    segments.RemoveAt(0);
                }
            }
            else
            {
                segments = noDegenerates;
            }
            IList<DSegment2D> converted = segments;
            // An arc with zero bulge is straight, so it is stored as a line between the same end
            // points.
            foreach (DSegment2D segment in DelegateFunctions.Map(converted, delegate(DSegment2D seg) { return seg is DArc2D && ((DArc2D)seg).Bulge == 0 ? new DLine3D(seg.P13D, seg.P23D) : seg; }))
            {
                entity._Segments.Add(segment);
            }
            if (entity._Segments.Count == 0)
            {
                return null;
            }
            // The private flags are set directly, bypassing the setters; _ToolpathsNeedUpdate
            // already starts true on a new entity.
            entity._BoundsNeedUpdate = true;
            entity._SegmentsNeedUpdate = true;
            return entity;
        }

		/// <summary>
		/// Uses reflection to call a public constructor whose single parameter is exactly the
		/// runtime type, normally a subclass copy constructor. Returns null when no such
		/// constructor exists. The clone gets a new ID.
		/// </summary>
		public static Entity Clone(Entity original)
		{
			Type type = original.GetType();
			Type[] cons_types = { type };
			ConstructorInfo ci = type.GetConstructor(cons_types);
			if (ci != null)
			{
				object[] cons_args = { original };
				return (Entity)ci.Invoke(cons_args);
			}
			return null;
		}

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _Layer = string.Empty;
        public virtual string Layer
        {
            [DebuggerStepThrough]
            get { return _Layer; }
            set
            {
                // OnLayerChanging returns true when a handler cancels; in that case the layer
                // keeps its old value and LayerChanged is not raised. Setting the same value still
                // raises both events.
                if (!OnLayerChanging(value))
                {
                    _Layer = value;
                    OnLayerChanged();
                }
            }
        }

        private event EventHandler _LayerChanged;
        public event EventHandler LayerChanged
        {
            // Synchronized on an instance method locks the entity itself, so adds and removes from
            // several threads do not lose handlers.
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add

            {
                _LayerChanged += value;
            }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]

            remove
            {
                _LayerChanged -= value;
            }
        }
        private void OnLayerChanged()
        {
            if (_LayerChanged != null)
            {
                _LayerChanged(this, EventArgs.Empty);
            }
        }


        private event EventHandler<ValueChangingEventArgs<string>> _LayerChanging;
        public event EventHandler<ValueChangingEventArgs<string>> LayerChanging
        {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add

            {
                _LayerChanging += value;
            }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]

            remove
            {
                _LayerChanging -= value;
            }
        }
        /// <summary>
        /// Every handler receives the same args object, so the Cancel value written last wins.
        /// </summary>
        private bool OnLayerChanging(String newValue) // Not the layer object, only the string.
        {
            if (_LayerChanging != null)
            {
                ValueChangingEventArgs<string> args = new ValueChangingEventArgs<string>();
                args.Cancel = false;
                args.Value = newValue;
                _LayerChanging(this, args);
                return args.Cancel;
            }
            return false;
        }

		/// <summary>
		/// Duplicates the segment, then rotates and moves it in the same order as the Segments
		/// getter, so toolpaths transform the same way as the geometry.
		/// </summary>
		protected static DSegment2D UpdatedSegment(DSegment2D segment, double dx, double dy, double dz, double dtheta)
		{
			DSegment2D newSegment = DSegment2D.Duplicate(segment);
			newSegment.Rotate(dtheta);
			newSegment.Move(dx, dy, dz);
			return newSegment;
		}

		/// <summary>
		/// Builds a new linear toolpath from transformed copies of tp's segments. The strategy is
		/// copied, while the bridge entries are appended from tp's list and the two pass flags are
		/// carried over unchanged.
		/// </summary>
		protected static LinearToolPath UpdatedOpenToolPath(LinearToolPath tp, double dx, double dy, double dz, double dtheta)
		{
			LinearToolPath newTp = new LinearToolPath();
			newTp.Strategy = new ToolpathingStrategy(tp.Strategy);
			foreach (DSegment2D  seg in tp)
			{
				DSegment2D newSeg = UpdatedSegment(seg, dx, dy, dz, dtheta);
				newTp.Add(newSeg);
			}
			newTp.Bridges.AddRange(tp.Bridges);
			newTp.IsCleanupPass = tp.IsCleanupPass;
            newTp.IsVCutReversePath = tp.IsVCutReversePath;
			return newTp;
		}

        /// <summary>
        /// Strategy, leadin and leadout are copied only when present. The start segment number and
        /// position are carried over as they are, because the segments are transformed one for one
        /// and keep their order.
        /// </summary>
        protected static ClosedToolPath UpdatedClosedToolPath(ClosedToolPath tp, ClosedShape parentShape, double dx, double dy, double dz, double dtheta)
        {
            ClosedToolPath newTp = new ClosedToolPath(parentShape);
            if (tp.Strategy != null)
            {
                newTp.Strategy = new ToolpathingStrategy(tp.Strategy);
            }
            if (tp.Leadin != null)
            {
                newTp.Leadin = new LeadinParameters(tp.Leadin);
            }
            if (tp.Leadout != null)
            {
                newTp.Leadout = new LeadoutParameters(tp.Leadout);
            }
            newTp.StartSegmentNumber = tp.StartSegmentNumber;
            newTp.StartPositionOnSegment = tp.StartPositionOnSegment;
            foreach (DSegment2D seg in tp)
            {
                DSegment2D newSeg = UpdatedSegment(seg, dx, dy, dz, dtheta);
                newTp.Add(newSeg);
            }

            // The V-cut data is passed from tp to the new toolpath through its getter and setter,
            // not transformed.
            newTp.SetVCutData(tp.GetVCutData());

			newTp.Bridges.AddRange(tp.Bridges);
            // NextLink is the same object as on tp, so replacing its link segments with
            // transformed ones changes them for tp as well. PreviousLink is assigned as it is,
            // without transforming.
            newTp.NextLink = tp.NextLink;
            if (newTp.NextLink != null)
            {
                newTp.NextLink.SetLinkSegments(new List<DSegment2D>(DelegateFunctions.Map(newTp.NextLink.GetLinkSegments(), delegate(DSegment2D seg)
                {
                    DSegment2D newSeg = UpdatedSegment(seg, dx, dy, dz, dtheta);
                    return newSeg;
                })));
            }
            newTp.PreviousLink = tp.PreviousLink;

            newTp.IsCleanupPass = tp.IsCleanupPass;

            newTp.IsVCutReversePath = tp.IsVCutReversePath;
            return newTp;
        }

        /// <summary>
        /// Same pattern for engraving: the strategy and segment-type list are copied when present,
        /// and the segments are transformed one by one.
        /// </summary>
        protected static Engraving UpdatedEngraving(Engraving engraving, double dx, double dy, double dz, double dtheta)
        {
            Engraving newEngraving = new Engraving();
            if(engraving.Strategy != null)
            {
                newEngraving.Strategy = new EngravingStrategy(engraving.Strategy);
            }
            if(engraving.SegmentTypes != null)
            {
                newEngraving.SegmentTypes = new List<SegmentType>(engraving.SegmentTypes);
            }
            foreach(DSegment2D seg in engraving)
            {
                DSegment2D newSeg = UpdatedSegment(seg, dx, dy, dz, dtheta);
                newEngraving.Add(newSeg);
            }
            newEngraving.IsCleanupPass = engraving.IsCleanupPass;
            return newEngraving;
        }

        /// <summary>
        /// The base accepts every operation type and ignores showMsg and msgCaption; subclasses can
        /// override it to refuse.
        /// </summary>
        public virtual bool IsValidForOperation(EntityOperationType opType, bool showMsg, string msgCaption)
        {
            return true;
        }

        public override string ToString()
        {
            return "Entity: " + EntityID;
        }
	}
}
