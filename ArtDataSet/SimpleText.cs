/*
 * Represents a piece of text as a drawing entity made of letter outlines and, separately, a list
 * of linear text toolpaths. The factory Create asks TrueTypeFont.GetTextOutLine for outline
 * segments. The constructor turns those segments into ClosedShape and OpenContour entities and
 * nests them with ArrangeHierarchy, which uses bounding-box and winding-angle tests. Transform and
 * sheet-number calls pass on to the letter shapes and then to the base entity. The raw text
 * toolpaths are kept untransformed, and the placed copies are rebuilt from them on demand using
 * DX, DY and DTheta. Bounds are cached, and one CalculateBounds pass fills all four cached values
 * together.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using CaldaRen;
using CydeDor;
using SettingsData;

namespace ArtDataSet {
	public partial class SimpleText : Entity, IComplexShape{
		private int mArtCadStyleID;
		private int mnLength = 0;
		private double mdAngle;
		private double mdObliqueAngle;
		private double mdXScale;
		private double mdHeight;
		/// <summary>
		/// Width of the generated baseline, as reported by the outline generator; Create(text,
		/// other) subtracts it from the base X.
		/// </summary>
		private double mdBaselineLength;

		/// <summary>
		/// Cached results of CalculateBounds; null means not yet computed. Any one of the four
		/// Bounds getters refills all four.
		/// </summary>
		private Bounds mBounds = null;
    private Bounds mBasicBounds = null;
		private Bounds mBoundsNoLeadins = null;
		private Bounds mFullBounds = null;
		private FontStyle mFontStyle;

		/// <summary>
		/// Anchor point of the text; the constructors store a copy, and RawScaleFrom replaces it
		/// with a scaled point.
		/// </summary>
		private DPoint2D mBaseLocation = null;
		private ReferenceLocation mTextAlign;
		private bool mbTextToolPathNeedsUpdate = false;

		/// <summary>
		/// Top-level letter shapes only; after ArrangeHierarchy, holes and open contours inside a
		/// letter are attached to their outer ClosedShape rather than listed here.
		/// </summary>
		private List<Entity> mStrcEntityList = new List<Entity>();
		private string mstrText = String.Empty;
		private string mstrFontName = String.Empty;
		/// <summary>
		/// Untransformed text toolpaths; mlnTextToolpaths holds one placed copy of each, in the
		/// same order, built by UpdateTextToolpaths.
		/// </summary>
		private IList<LinearToolPath> mlnDXFTextToolpaths = new List<LinearToolPath>();
		private IList<LinearToolPath> mlnTextToolpaths = new List<LinearToolPath>();

		public SimpleText()
					: base(){	}

		/// <summary>
		/// Deep-copies only the ClosedShape and OpenContour entries of other's shapes; entries of
		/// any other type are not carried over. Placed toolpaths are not copied; setting
		/// ToolpathsNeedUpdate at the end makes them rebuild from the copied raw list.
		/// </summary>
		public SimpleText(SimpleText other) : base(other){
			foreach(Entity Shape in other.Shapes){
				if(Shape is ClosedShape){
					ClosedShape cs = new ClosedShape((ClosedShape)Shape);
					mStrcEntityList.Add(cs);
				} else if(Shape is OpenContour){
					mStrcEntityList.Add(new OpenContour((OpenContour)Shape));
				}
			}

			foreach(LinearToolPath dxfpath in other.mlnDXFTextToolpaths){
				mlnDXFTextToolpaths.Add(new LinearToolPath(dxfpath));
			}
			object propVal = null;
			// Merges properties by name: a name that already has a value here is overwritten with
			// other's value, and any other name gets a new CProp.
			foreach(CProp prop in other.Properties.Values){
				propVal = PropertyGetValIfExist(prop.Name, true);
				if(propVal != null){
					Properties[prop.Name].Value = prop.Value;
				} else {
					Properties.Add(prop.Name, new CProp(prop.Name, prop.Value));
				}
			}
			mstrText = other.mstrText;
			mstrFontName = other.mstrFontName;
			mFontStyle = other.mFontStyle;
			mdAngle = other.mdAngle;
			mdObliqueAngle = other.mdObliqueAngle;
      mdXScale = other.mdXScale;
      mdHeight = other.mdHeight;
			mTextAlign = other.mTextAlign;
			mdBaselineLength = other.mdBaselineLength;
			mBaseLocation = new DPoint2D(other.mBaseLocation);
			ToolpathsNeedUpdate = true;
		}
    public SimpleText(string text, string fontname, FontStyle fontstyle, string layername,
				List<DSegment2D> textSegments, double angle, double obliqueAngle, double xscale, double textheight, double baselineLength, DPoint2D baseLocation, ReferenceLocation textAlign)
      : base() {
			mstrText = text;
			mstrFontName = fontname;
			mFontStyle = fontstyle;
			mdAngle = angle;
			mdObliqueAngle = obliqueAngle;
			mdXScale = xscale;
			mdHeight = textheight;
			mTextAlign = textAlign;
			base.Layer = layername;
			mdBaselineLength = baselineLength;
			mBaseLocation = new DPoint2D(baseLocation);
			// A null or empty segment list yields no letter shapes, so raw segments below also end
			// up empty.
			if(textSegments == null || textSegments.Count <= 0){
				mStrcEntityList = new List<Entity>();
			} else {
				// GenerateEntities builds flat shapes within Globals.CleanUpTolerance, and
				// ArrangeHierarchy then shrinks the list to top-level shapes with their holes
				// attached.
				mStrcEntityList = GenerateEntities(textSegments, Globals.CleanUpTolerance);
				ArrangeHierarchy(mStrcEntityList);
			}

			// Assigning through the overridden Layer property, unlike base.Layer above, also
			// pushes the layer to each shape and to its direct holes and open contours.
			Layer = layername;
			// The text's own raw segments are duplicates of every top-level shape's raw segments,
			// so later edits to those segment objects do not affect the shapes.
			List<DSegment2D> rsegs = new List<DSegment2D>();
			foreach(Entity shape in mStrcEntityList) {
				shape.ParentShape = this;
				foreach(DSegment2D seg in shape.RawSegments) {
					rsegs.Add(DSegment2D.Duplicate(seg));
				}
			}
			SetRawSegments(rsegs);
      SegmentsNeedUpdate = true;
    }
		/// <summary>
		/// Setting Text only stores the string; the outline shapes and segments are not
		/// regenerated.
		/// </summary>
		public string Text {
			get { return this.mstrText; }
			set { mstrText = value; }
		}
		public string FontName {
			get { return this.mstrFontName; }
		}
		internal void PopulateFontName(string fontname) {
			mstrFontName = fontname;
		}
		public FontStyle FontStyle {
			get { return this.mFontStyle; }
		}
		internal void PopulateFontStyle(FontStyle fontstyle) {
			mFontStyle = fontstyle;
		}
		public double Angle {
			get { return this.mdAngle; }
			set { mdAngle = value; }
		}
		public double ObliqueAngle {
			get { return this.mdObliqueAngle; }
			set { mdObliqueAngle = value; }
		}
		public double RelativeXScale {
			get { return this.mdXScale; }
		}
		internal void SetRelativeXScale(double rxscale) {
			mdXScale = rxscale;
		}
    public double Height {
      get { return this.mdHeight; }
    }
    internal void SetHeight(double h) {
      mdHeight = h;
    }
    public double BaselineLength {
			get { return this.mdBaselineLength; }
		}

		internal void SetBaselineLength(double baselineLength) {
			mdBaselineLength = baselineLength;
		}
		public int ArtCadStyleID {
			get { return this.mArtCadStyleID; }
			set { mArtCadStyleID = value; }
		}
		public int Length {
			get { return this.mnLength; }
			set { mnLength = value; }
		}
		public DPoint2D BaseLocation {
			get { return this.mBaseLocation; }
		}
		/// <summary>
		/// Stores the given point object itself, whereas the constructors copy it.
		/// </summary>
		internal void PopulateBaseLocation(DPoint2D baseLocation) {
			mBaseLocation = baseLocation;
		}

    public ReferenceLocation Alignment {
			get { return this.mTextAlign; }
		}
		internal void PopulateTextAlign(ReferenceLocation textalign) {
			mTextAlign = textalign;
		}
		public bool TextToolPathNeedsUpdate {
			get { return this.mbTextToolPathNeedsUpdate; }
		}
		internal void SetTextToolPathNeedsUpdate(bool update) {
			mbTextToolPathNeedsUpdate = update;
		}
    /// <summary>
    /// Walks the shape tree breadth-first with a work list. It descends into the holes of closed
    /// shapes and the ComponentShapes of nested complex shapes, and stops at the first closed shape
    /// with a fill. An empty tree gives false.
    /// </summary>
    public bool HasEngravings {
      get {
        List<Entity> shapes = new List<Entity>(this.Shapes);
        while(shapes.Count > 0) {
          Entity shape = shapes[0];
          shapes.RemoveAt(0);
          ClosedShape cs = shape as ClosedShape;
          if(cs != null) {
            if(cs.FillCount() > 0)
              return true;
            if(cs.Holes.Count > 0)
              shapes.AddRange(cs.Holes.Cast<Entity>());
            continue;
          }
          IComplexShape childshape = shape as IComplexShape;
          if(childshape != null) {
            shapes.AddRange(childshape.ComponentShapes);
          }
        }
        return false;
      }
    }
    /// <summary>
    /// Same breadth-first walk as HasEngravings, but tests ThreadMillCount instead of FillCount.
    /// </summary>
    public bool HasThreadMills {
      get {
        List<Entity> shapes = new List<Entity>(this.Shapes);
        while(shapes.Count > 0) {
          Entity shape = shapes[0];
          shapes.RemoveAt(0);

          ClosedShape cs = shape as ClosedShape;
          if(cs != null) {
            if(cs.ThreadMillCount() > 0)
              return true;
            if(cs.Holes.Count > 0)
              shapes.AddRange(cs.Holes.Cast<Entity>());
            continue;
          }
          IComplexShape childshape = shape as IComplexShape;
          if(childshape != null) {
            shapes.AddRange(childshape.ComponentShapes);
          }
        }
        return false;
      }
    }
    /// <summary>
    /// Looks only at top-level shapes; holes inside them are not examined.
    /// </summary>
    public bool HasClosedShapes {
			get {
        foreach(Entity shape in this.Shapes) {
          ClosedShape cs = shape as ClosedShape;
          if(cs != null)
            return true;
        }
        return false;
      }
		}
		/// <summary>
		/// Besides the base flag, this also sets the flag for rebuilding placed text toolpaths, and
		/// marks every letter shape as needing a toolpath update.
		/// </summary>
		protected internal override bool ToolpathsNeedUpdate {
			get { return base.ToolpathsNeedUpdate; }
			set {
				base.ToolpathsNeedUpdate = value;
				mbTextToolPathNeedsUpdate = value;
				foreach(Entity childshape in LetterShapes) {
					childshape.ToolpathsNeedUpdate = true;
				}
			}
		}
		/// <summary>
		/// Returns the live list, so changes made by callers, such as the Clear in RemoveToolPaths,
		/// alter this entity.
		/// </summary>
		public IList<LinearToolPath> RawTextToolPaths {
			get {
				return mlnDXFTextToolpaths;
			}
		}
		/// <summary>
		/// Rebuilds the placed paths when flagged and returns a fresh copy of the list. Nothing
		/// here or in UpdateTextToolpaths clears the flag, so each read rebuilds while it stays
		/// set.
		/// </summary>
		public IList<LinearToolPath> TextToolPaths {
			get {
				if(mbTextToolPathNeedsUpdate) {
					UpdateTextToolpaths();
				}
				if(mlnTextToolpaths != null) {
					return new List<LinearToolPath>(mlnTextToolpaths);
				}
				return new List<LinearToolPath>();
			}
		}
    /// <summary>
    /// Returns the live list of top-level letter shapes, not a copy.
    /// </summary>
    public IList<Entity> LetterShapes {
			get {
        return mStrcEntityList;
			}
		}
    public override double DX {
      get { return base.DX; }
    }
    public override double DY {
      get { return base.DY; }
    }
    public override double DZ {
      get { return base.DZ; }
    }
		public override double DTheta {
			get { return base.DTheta; }
		}
    public IList<ToolPath> RawToolPaths {
      get {
        return GetRawToolPaths();
      }
    }
    public IList<ToolPath> ToolPaths {
      get {
        return GetToolPaths();
      }
    }
    /// <summary>
    /// The index is checked against the raw count; the placed list has one entry per raw path after
    /// a rebuild, so the same index selects its placed counterpart.
    /// </summary>
    public override ToolPath GetToolPath(int toolpathIndex) {
      if(toolpathIndex < 0 || toolpathIndex >= RawTextToolPaths.Count) {
        throw new ArgumentOutOfRangeException("Invalid Toolpath Index Specified");
      }
      return ToolPaths[toolpathIndex];
    }
    public override ToolPath GetRawToolPath(int toolpathIndex) {
      if(toolpathIndex < 0 || toolpathIndex >= RawTextToolPaths.Count) {
        throw new ArgumentOutOfRangeException("Invalid Toolpath Index Specified");
      }
      return RawToolPaths[toolpathIndex];
    }
    /// <summary>
    /// Clears the raw text paths, flags the placed list for rebuild, and asks each letter shape to
    /// drop its own toolpaths.
    /// </summary>
    public override void RemoveToolPaths() {
      RawTextToolPaths.Clear();
      SetTextToolPathNeedsUpdate(true);
      foreach(Entity childShape in LetterShapes) {
        childShape.RemoveToolPaths();
      }
    }
    /// <summary>
    /// Indices run first over the text toolpaths and then over each letter shape's raw toolpaths in
    /// list order. Example: with 2 text paths and shapes holding 3 and 4 paths, index 5 becomes 3,
    /// passes the first shape (3 is not less than 3), becomes 0, and removes the second shape's
    /// first path. An index past all of them throws.
    /// </summary>
    public override void RemoveToolPath(int toolpathIndex) {
      if(toolpathIndex < 0) {
        throw new ArgumentOutOfRangeException("Invalid Toolpath Index Specified");
      }
      if(mlnDXFTextToolpaths.Count > toolpathIndex) {
        mlnDXFTextToolpaths.RemoveAt(toolpathIndex);
        SetTextToolPathNeedsUpdate(true);
        return;
      }
      toolpathIndex -= mlnDXFTextToolpaths.Count;
      foreach(Entity childEntity in mStrcEntityList) {
        int count = childEntity.GetRawToolPaths().Count;
        if(count > toolpathIndex) {
          childEntity.RemoveToolPath(toolpathIndex);
          return;
        }
        toolpathIndex -= count;
      }
      throw new ArgumentOutOfRangeException("Invalid Toolpath Index Specified");
    }
    /// <summary>
    /// Each of the four Bounds getters refills every cached bound and clears BoundsNeedUpdate, so a
    /// later call to another getter reuses that result.
    /// </summary>
    public override Bounds Bounds {
      get {
        if(BoundsNeedUpdate || mBounds == null) {
      
          CalculateBounds();
          BoundsNeedUpdate = false;
        }
			  return mBounds;
		  }
	  }
    public override Bounds BasicBounds {
      get {
        if(BoundsNeedUpdate || mBasicBounds == null) {
          CalculateBounds();
          BoundsNeedUpdate = false;
        }
        return mBasicBounds;
      }
    }
    public override Bounds BoundsNoLeadins {
      get {
        if(BoundsNeedUpdate || mBoundsNoLeadins == null) {
          CalculateBounds();
          BoundsNeedUpdate = false;
        }
        return mBoundsNoLeadins;
      }
    }
    public override Bounds FullBounds {
      get {
        if(BoundsNeedUpdate || mFullBounds == null) {
          CalculateBounds();
          BoundsNeedUpdate = false;
        }
        return mFullBounds;
      }
    }
    /// <summary>
    /// Starts each bound at Bounds.NoBounds and unions in every top-level shape's bounds. The
    /// placed text toolpaths are then added to all bounds except BasicBounds, which reflects the
    /// shapes alone. Reading TextToolPaths here may trigger a rebuild of the placed paths.
    /// </summary>
    private void CalculateBounds() {
      mBounds = Bounds.NoBounds;
			mBasicBounds = Bounds.NoBounds;
      mBoundsNoLeadins = Bounds.NoBounds;
      mFullBounds = Bounds.NoBounds;
      foreach(Entity childShape in Shapes) {
        mBounds += childShape.Bounds;
				mBasicBounds += childShape.BasicBounds;
        mBoundsNoLeadins += childShape.BoundsNoLeadins;
        mFullBounds += childShape.FullBounds;
      }
      foreach(ToolPath toolpath in TextToolPaths) {
        mBounds += toolpath.Bounds;
        mBoundsNoLeadins += toolpath.BoundsNoLeadins;
        mFullBounds += toolpath.Bounds;
      }
    }
    /// <summary>
    /// Exposes RawMove publicly with nothing else done around it.
    /// </summary>
    public void UnsafeMove(double dx, double dy, double dz) {
      this.RawMove(dx, dy, dz);
    }
		/// <summary>
		/// The base location is scaled in 2D using only the X and Y factors, then every letter
		/// shape is scaled, and finally the base entity.
		/// </summary>
		internal override void RawScaleFrom(DPoint3D refPt, DPoint3D scale) {
			mBaseLocation = mBaseLocation.ScaleFrom(refPt.ToDPoint2D(), scale.X, scale.Y);
			foreach(Entity shape in GetChildShapes()) {
				shape.RawScaleFrom(refPt, scale);
			}
			base.RawScaleFrom(refPt, scale);
		}
    /// <summary>
    /// Among top-level closed shapes, only those flagged as outside shapes are moved here; open
    /// contours are always moved. The base entity moves last.
    /// </summary>
    internal override void RawMove(double dx, double dy, double dz) {
			foreach(Entity shape in Shapes) {
        if(shape is ClosedShape){
          if(shape.IsOutsideShape)
            ((ClosedShape)shape).RawMove(dx, dy, dz);
        }else if(shape is OpenContour){
          ((OpenContour)shape).RawMove(dx, dy, dz);
        }
			}
			base.RawMove(dx, dy, dz);
		}
		/// <summary>
		/// Follows the same selection of shapes as RawMove, rotating about the given centre by the
		/// given angle.
		/// </summary>
		internal override void RawRotate(double rCenterX, double rCenterY, double rDeltaTheta) {
			foreach(Entity shape in Shapes) {
				if(shape is ClosedShape) {
					if (shape.IsOutsideShape)
						((ClosedShape) shape).RawRotate(rCenterX,rCenterY,rDeltaTheta);
				} else if(shape is OpenContour) {
					((OpenContour)shape).RawRotate(rCenterX,rCenterY,rDeltaTheta);
				}
			}
			base.RawRotate(rCenterX,rCenterY,rDeltaTheta);
		}
    public override int SheetNumber {
      get { return base.SheetNumber; }
    }
    /// <summary>
    /// Sets the sheet number on this entity and on each letter shape.
    /// </summary>
    internal override void setSheetNumberSilently(int SheetNumber) {
			base.setSheetNumberSilently(SheetNumber);

			foreach(Entity labelToolpath in LetterShapes) {
				labelToolpath.setSheetNumberSilently(SheetNumber);
			}
		}

    /// <summary>
    /// Contains only this entity's text toolpaths; the letter shapes' toolpaths are not included.
    /// </summary>
    public override IList<ToolPath> GetRawToolPaths() {
			List<ToolPath> toolpaths = new List<ToolPath>();
			foreach(LinearToolPath toolpath in mlnDXFTextToolpaths) {
				toolpaths.Add(toolpath);
			}
			return toolpaths;
		}
		public override IList<ToolPath> GetToolPaths() {
			List<ToolPath> toolpaths = new List<ToolPath>();
			foreach(LinearToolPath toolpath in TextToolPaths) {
				toolpaths.Add(toolpath);
			}
			return toolpaths;
		}
    /// <summary>
    /// Non-linear toolpaths give -1. A path found in the raw list returns its raw index; otherwise
    /// its position in the placed list is returned, or -1 if it is absent there too.
    /// </summary>
    public override int GetIndexOf(ToolPath toolpath) {
      LinearToolPath ltp = toolpath as LinearToolPath;
      if(ltp == null) {
        return -1;
      }
      int result = mlnDXFTextToolpaths.IndexOf(ltp);
      if(result >= 0) {
        return result;
      }
      return TextToolPaths.IndexOf(ltp);
    }


		/// <summary>
		/// Rebuilds the placed text paths first, then each letter shape's toolpaths.
		/// </summary>
		protected internal override void UpdateToolPaths() {
			UpdateTextToolpaths();
			foreach(Entity childShape in LetterShapes) {
				childShape.UpdateToolPaths();
			}
		}

		/// <summary>
		/// Builds new text in other's style. The base X is moved left by other's baseline length;
		/// for example, base (10,5) with length 4 generates at (6,5). The result then takes other's
		/// sheet number and is rotated about the origin before it is moved by other's offsets.
		/// Reversing the rotate and move would rotate the offset too.
		/// </summary>
		public static SimpleText Create(string text, SimpleText other){
			DPoint2D baseLocation = new DPoint2D(other.BaseLocation);
			baseLocation.X -= other.BaselineLength;
			SimpleText result = Create(text, other.FontName, other.FontStyle, other.Layer, other.Angle, other.ObliqueAngle, other.RelativeXScale, other.Height, baseLocation, other.Alignment);
      result.setSheetNumberSilently(other.SheetNumber);
			result.RawRotate(0,0,other.DTheta);
			result.RawMove(other.DX,other.DY,other.DZ);
			return result;
		}

    /// <summary>
    /// Outline segments and the baseline length come from GetTextOutLine at the base point with Z
    /// of 0. The requested font name, not the one passed back by reference, is stored on the new
    /// text.
    /// </summary>
    public static SimpleText Create(string text, string fontname, FontStyle fontstyle, string layername, 
                    double angle, double obliqueAngle, double xscale, double textheight, DPoint2D baseLocation, ReferenceLocation textAlign) {
			string fontnameResult = String.Empty;
			DPoint2D baseLocationCopy = new DPoint2D();
			double baselineLength;
			List<DSegment2D> textSegments = TrueTypeFont.GetTextOutLine(text, fontname, fontstyle, baseLocation.X, baseLocation.Y, 0, xscale, angle, textheight, textAlign, ref fontnameResult, out baselineLength);
      SimpleText newText = new SimpleText(text,fontname,fontstyle,layername,textSegments,angle,obliqueAngle,xscale,textheight,baselineLength,baseLocation,textAlign);
      return newText;
		}
    /// <summary>
    /// Builds a containment tree of all shapes and flattens it so that even depths become top-level
    /// shapes and odd depths become their holes or open contours. Each direct inner shape is then
    /// joined to its outer ClosedShape. For example, an outer ring with an inner ring ends up as
    /// one shape with one hole; an island inside that hole becomes a separate top-level shape.
    /// </summary>
    protected static void ArrangeHierarchy(List<Entity> originalList) {
      List<Entity> inputList = new List<Entity>(originalList);
      List<LetterBlock> blocks = new List<LetterBlock>();
      foreach(Entity entity in inputList) {
        LetterBlock outerBlock = new LetterBlock();
        outerBlock.Shape = entity;
        AddToBlockList(blocks, outerBlock);
      }
      blocks = CommitHierarchy(blocks);
      foreach(LetterBlock block in blocks) {
        if(block.Shape is ClosedShape) {
          foreach(LetterBlock innerBlock in block.InnerBlocks) {
            JoinOuterInner((ClosedShape)block.Shape, innerBlock.Shape);
          }
        }
      }
      originalList.Clear();
      foreach(LetterBlock block in blocks) {
        originalList.Add(block.Shape);
      }
    }

    /// <summary>
    /// Scans existing blocks from the end so RemoveAt does not skip entries. Any existing block
    /// lying inside the new one is removed and nested under it recursively. If the new block lies
    /// inside an existing one, it is nested there and the scan stops. A block that is not nested
    /// anywhere is appended.
    /// </summary>
    private static void AddToBlockList(List<LetterBlock> blockList, LetterBlock block) {
      bool placed = false;
      for(int i = blockList.Count - 1; i >= 0; i--) {
        LetterBlock listBlock = blockList[i];
        if(IsOutside(block.Shape, listBlock.Shape)) {
          blockList.RemoveAt(i);
          AddToBlockList(block.InnerBlocks, listBlock);
        }else if(IsOutside(listBlock.Shape,block.Shape)) {
          AddToBlockList(listBlock.InnerBlocks, block);
          placed = true;
          break;
        }
      }
      if(!placed) {
        blockList.Add(block);
      }
    }

    /// <summary>
    /// Open contours never contain anything, and disjoint bounding boxes rule out containment
    /// early. For a closed outer shape, an inner open contour counts as inside if any segment
    /// endpoint or midpoint is inside. An inner closed shape counts only if all of those points are
    /// inside.
    /// </summary>
    private static bool IsOutside(Entity outer, Entity inner) {
      if(outer is OpenContour)
        return false;
      Bounds outerbounds = outer.Bounds;
      Bounds innerbounds = inner.Bounds;
      if(outerbounds.XMax < innerbounds.XMin || outerbounds.XMin > innerbounds.XMax ||
        outerbounds.YMax < innerbounds.YMin || outerbounds.YMin > innerbounds.YMax)
        return false;

      ClosedShape OuterCS = (ClosedShape)outer;

      if(inner is OpenContour) {
        foreach(DSegment2D seg in inner.Segments) {
          if(IsPointInside(OuterCS, seg.P1.X, seg.P1.Y) ||
            IsPointInside(OuterCS, seg.P2.X, seg.P2.Y) ||
            IsPointInside(OuterCS, seg.Midpoint.X, seg.Midpoint.Y))
            return true;
        }
        return false;
      }
      foreach(DSegment2D seg in inner.Segments) {
        if(!IsPointInside(OuterCS, seg.P1.X, seg.P1.Y) ||
          !IsPointInside(OuterCS, seg.P2.X, seg.P2.Y) ||
          !IsPointInside(OuterCS, seg.Midpoint.X, seg.Midpoint.Y))
          return false;
      }
      return true;
    }

    /// <summary>
    /// Sums the signed angle each segment sweeps as seen from the point, in degrees. Inside, the
    /// sum is near plus or minus 360; outside, it is near 0, so 180 in either direction is the
    /// cut-off. Example: four sides of a square around the point each give 90, for a total of 360,
    /// so the point is inside.
    /// </summary>
    private static bool IsPointInside(ClosedShape contour, double x, double y) {
      double theta = 0;
      foreach(DSegment2D seg in contour.Segments) {
        theta += GetSegmentAngle(seg, x, y);
      }
      return theta > 180 || theta < -180;
    }

    /// <summary>
    /// For a line, angles above pi are shifted down by 2 pi, so 270 degrees counts as -90. Arcs are
    /// copied before Swap so the contour is unchanged, and negative arcs are measured in the
    /// positive direction with the sign restored afterwards. A sweep of at least pi from a point
    /// outside the arc's circle is shifted down by 2 pi. Any other segment type throws.
    /// </summary>
    private static double GetSegmentAngle(DSegment2D seg, double x, double y) {
      if(seg is DLine2D) {
        double theta = DPoint2D.AngleRadians(seg.P1, new DPoint2D(x, y), seg.P2);
        if(theta > Math.PI)
          theta -= 2 * Math.PI;
        return theta * 180 / Math.PI;
      }
      if(seg is DArc2D) {
        DArc2D arc = new DArc2D((DArc2D)seg);
        bool swap = (arc.IncludedAngleInRadians < 0);
        if(swap)
          arc.Swap();
        DPoint2D c = arc.Centre;
        double radius = arc.Radius;
        double dx = c.X - x;
        double dy = c.Y - y;
        double theta = DPoint2D.AngleRadians(arc.P1, new DPoint2D(x, y), arc.P2);
        if(dx * dx + dy * dy > radius * radius && theta >= Math.PI) {
          theta -= 2 * Math.PI;
        }
        if(swap)
          theta = -theta;
        return theta * 180 / Math.PI;
      }
      throw new ArgumentException("Unexpected segment type");
    }

    /// <summary>
    /// For each block, its direct inner blocks stay attached while their own inner blocks are
    /// flattened recursively and then cleared. This produces the alternating outer and hole levels
    /// used by ArrangeHierarchy.
    /// </summary>
    private static List<LetterBlock> CommitHierarchy(List<LetterBlock> currentStructure) {
      List<LetterBlock> flatList = new List<LetterBlock>();
      foreach(LetterBlock block in currentStructure) {
        flatList.Add(block);
        foreach(LetterBlock innerBlock in block.InnerBlocks) {
          flatList.AddRange(CommitHierarchy(innerBlock.InnerBlocks));
          innerBlock.InnerBlocks.Clear();
        }
      }
      return flatList;
    }

    /// <summary>
    /// Marks a non-outside parent as an outside shape. An outside child is flipped to non-outside
    /// unless it is a ClosedShape that already has holes or open contours. The child is then
    /// attached as a hole if it is closed, otherwise as an open contour.
    /// </summary>
    private static void JoinOuterInner(ClosedShape parentEntity, Entity childShape) {
      if(parentEntity == null)
        throw new ArgumentNullException("parentEntity must not be null");
      if(childShape == null)
        throw new ArgumentNullException("childShape must not be null");

      if(!parentEntity.IsOutsideShape) {
        ClosedShape cs = parentEntity;
        if(cs == null || !cs.IsOutsideShape || (cs.Holes.Count <= 0 && cs.OpenContours.Count <= 0)) {
          parentEntity.IsOutsideShape = !parentEntity.IsOutsideShape;
        }
      }

      if(childShape.IsOutsideShape) {
        ClosedShape cs = childShape as ClosedShape;
        if(cs != null && cs.IsOutsideShape && (cs.Holes.Count > 0 || cs.OpenContours.Count > 0)) {
          //do nothing
        } else {
          childShape.IsOutsideShape = !childShape.IsOutsideShape;
        }
      }

      ClosedShape csTmp = childShape as ClosedShape;
      if(csTmp != null)
        parentEntity.Holes.Add(csTmp);
      else
        parentEntity.OpenContours.Add((OpenContour)childShape);
      childShape.ParentShape = parentEntity;
    }

		/// <summary>
		/// Produces exactly one placed path per raw path, in the same order, offset by DX and DY
		/// with Z offset 0 and rotated by DTheta; this keeps indices aligned between the two lists.
		/// </summary>
		private void UpdateTextToolpaths() {
			mlnTextToolpaths.Clear();
			foreach(LinearToolPath originalToolPath in mlnDXFTextToolpaths){
				mlnTextToolpaths.Add(UpdatedOpenToolPath(originalToolPath,DX,DY,0,DTheta));
			}
		}
		/// <summary>
		/// Enumerates the live list lazily, so changing mStrcEntityList while a caller is iterating
		/// throws from the list enumerator.
		/// </summary>
		public IEnumerable<Entity> Shapes {
			get {
        foreach(Entity shape in mStrcEntityList) {
					yield return shape;
				}
			}
		}
    /// <summary>
    /// The layer is pushed one level down only: to top-level shapes and to the holes and open
    /// contours attached directly to them.
    /// </summary>
    public override string Layer {
      get { return base.Layer; }
			set {
        base.Layer = value;
				foreach(Entity shape in Shapes) {
					shape.Layer = value;
					ClosedShape cs = shape as ClosedShape;
					if(cs != null) {
						foreach(ClosedShape hole in cs.Holes) {
							hole.Layer = value;
						}
						foreach(OpenContour open in cs.OpenContours) {
							open.Layer = value;
						}
					}
				}
			}
		}
    IList<Entity> IComplexShape.ComponentShapes {
      get { return LetterShapes; }
    }
    /// <summary>
    /// Returns the placed text toolpaths as a new list; RawAdditionalToolpaths below does the same
    /// for the untransformed ones.
    /// </summary>
    IList<ToolPath> IComplexShape.AdditionalToolpaths {
      get {
        List<ToolPath> toolpaths = new List<ToolPath>();
        foreach(LinearToolPath toolpath in TextToolPaths) {
          toolpaths.Add(toolpath);
        }
        return toolpaths;
      }
    }
    IList<ToolPath> IComplexShape.RawAdditionalToolpaths {
      get {
        List<ToolPath> toolpaths = new List<ToolPath>();
        foreach(LinearToolPath toolpath in RawTextToolPaths) {
          toolpaths.Add(toolpath);
        }
        return toolpaths;
      }
    }

    /// <summary>
    /// Returns a copy of the top-level letter list, so callers can modify it without affecting this
    /// entity.
    /// </summary>
    public override List<Entity> GetChildShapes() {
      return new List<Entity>(LetterShapes);
    }
  }
}
