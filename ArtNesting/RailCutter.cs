/*
 * Builds the rail cut for a nested worksheet: a straight or L-shaped open contour placed at the
 * far right and/or top of the occupied area, which splits the sheet polygon into a kept outline
 * and remnant holes. ApplyRailCut and PlanRailCut each resolve a toolpathing strategy, read its
 * main tool's cut width, measure the occupied bounds padded by half that width plus a clearance,
 * and pass everything to AutoAdjustRailCut. That method removes any existing rail cut on the sheet
 * inside a multi-step undo, asks CreateNewRailCut for segments, outline and holes, adds the
 * segments as entities, toolpaths them, and records the shapes on the worksheet material. The
 * outline helpers work on copies of the sheet polygon, clamping coordinates to a cut line and
 * pruning collinear points. The user's selection is saved before the work and restored afterwards.
 */
using System;
using System.Collections.Generic;
using CydeDor;
using ArtDataSet;
using System.Windows.Forms;
using SettingsData;
using ToolShop;
using ArtNesting;



/// <summary>
/// Its only state is the data set given to the constructor and the selection captured by
/// SaveSelection.
/// </summary>
internal sealed class RailCutter 

{
   private ArtDataSet.ArtTSDataBase mDataSet;
   /// <summary>
   /// Set by SaveSelection and read by RestoreSelection; it is null until SaveSelection first runs,
   /// so RestoreSelection only follows it, as AutoAdjustRailCut arranges with try/finally.
   /// </summary>
   private IList<Entity> mSelection;
   /// <summary>
   /// When attached, SelectionChanged fires just before the selection is captured and
   /// SelectionRestored just after it is put back, bracketing the temporary selection of the new
   /// rail cut entities.
   /// </summary>
   public EventHandler SelectionChanged, SelectionRestored;

   internal RailCutter (ArtTSDataBase dataSet) 

   {
      mDataSet = dataSet;
   }



   /// <summary>
   /// Works from the worksheet's material settings, whereas PlanRailCut takes the same values as
   /// parameters; the bool result of AutoAdjustRailCut is not passed on.
   /// </summary>
   internal void ApplyRailCut (NestingResult worksheet, int worksheetNumber, IEnumerable<Entity> entitiesPlacedOnSheet, UndoManager undoManager) 

   {
      // Returns without touching the sheet when the material has rail cutting off or the sheet has
      // no parts on it.
      if (!worksheet.MaterialThickness.HasRailCut) {
         return;
      }

      if (worksheet.PartOnSheetList.Count == 0) {
         return;
      }

      SettingsData.RailCutDirection railCutDirection = worksheet.MaterialThickness.RailCutDirection;

      // The template name is used when toolpathing BySettings and the cut layer name otherwise;
      // lookup failures throw ApplicationException from FindRailCutToolpathingStrategy and are not
      // caught here.
      SettingsData.Toolpathing.ToolpathingStrategy toolpathingStrategy = FindRailCutToolpathingStrategy(worksheetNumber, 
         worksheet.MaterialThickness.ByTemplateOrLayer,
         worksheet.MaterialThickness.ByTemplateOrLayer == SettingsData.ToolpathByOptions.BySettings ? 
         worksheet.MaterialThickness.RailCutToolpathingStrategyName : 
         worksheet.MaterialThickness.RailCutLayerName, 
         mDataSet);

      double cutWidth = 0;
      // If the tool's cut width is not a double, the width stays 0 and the padding below is only
      // the part clearance.
      object cutWidthObj = SettingsData.Toolpathing.ToolParameter.GetPropertyValue(toolpathingStrategy.MainTool, SettingsData.Toolpathing.ToolParameter.CutWidth.Name, typeof(double));
      if (cutWidthObj is double) {
         cutWidth = (double)cutWidthObj;
      }

      // Entities in entitiesPlacedOnSheet are left out of the measurement; example: cut width 6
      // and part clearance 2 extend the bounds by 5 beyond XMax and YMax.
      Bounds entityBounds = FindSheetBounds(
         worksheetNumber,
         cutWidth/2 + worksheet.MaterialThickness.PartClearance, 
         entitiesPlacedOnSheet
         );

      // The shared rail cut layer is used unless toolpathing is by cut layers, in which case the
      // rail cut goes on the configured cut layer.
      string layerName = DataSetHelper.RailCutLayerName;
      if (worksheet.MaterialThickness.ByTemplateOrLayer == SettingsData.ToolpathByOptions.ByCutLayers) {
         layerName = worksheet.MaterialThickness.RailCutLayerName;
      }

      AutoAdjustRailCut(worksheetNumber, layerName, railCutDirection, 
         entityBounds,
         worksheet.MaterialThickness.MinRemnantWidth, 
         worksheet.MaterialThickness.OvercutDistance, 
         toolpathingStrategy, undoManager);
   }


   /// <summary>
   /// Unlike ApplyRailCut it does not check whether rail cutting is enabled or whether parts exist,
   /// measures every entity on the sheet, and returns whether a new rail cut was created.
   /// </summary>
   internal bool PlanRailCut(int worksheetNumber, SettingsData.RailCutDirection railCutDirection,
      double cutClearanceDistance, double minRemnantWidth, double overcutDistance,
      ToolpathByOptions toolpathingMethod, string toolpathTemplateOrLayerName,
      ToolShop.UndoManager undoManager) 
   {
      SettingsData.Toolpathing.ToolpathingStrategy toolpathingStrategy = FindRailCutToolpathingStrategy(worksheetNumber,
         toolpathingMethod,
         toolpathTemplateOrLayerName,
         mDataSet);

      double cutWidth = 0;
      object cutWidthObj = SettingsData.Toolpathing.ToolParameter.GetPropertyValue(toolpathingStrategy.MainTool, SettingsData.Toolpathing.ToolParameter.CutWidth.Name, typeof(double));
      if (cutWidthObj is double) {
         cutWidth = (double)cutWidthObj;
      }

      Bounds entityBounds = FindSheetBounds(
         worksheetNumber,
         cutWidth/2 + cutClearanceDistance,  
         new List<Entity>()
         );

      string layerName = DataSetHelper.RailCutLayerName;
      if (toolpathingMethod == SettingsData.ToolpathByOptions.ByCutLayers) {
         layerName = toolpathTemplateOrLayerName;
      }

      return AutoAdjustRailCut(worksheetNumber, layerName, railCutDirection,
         entityBounds,
         minRemnantWidth, overcutDistance,
         toolpathingStrategy, undoManager);
   }

   /// <summary>
   /// Replaces the sheet's rail cut and returns false when CreateNewRailCut finds no room for one;
   /// the padded entityBounds decide where the cut line sits.
   /// </summary>
   private bool AutoAdjustRailCut(int worksheetNumber, string layerName, SettingsData.RailCutDirection railCutDirection,
      Bounds entityBounds,
      double minRemnantWidth, double overcutDistance,
      SettingsData.Toolpathing.ToolpathingStrategy toolpathingStrategy, ToolShop.UndoManager undoManager) 
      
   {
      Entity item = null;
      // When the caller already has multi-step undo open, this call joins it and leaves closing it
      // to the caller; otherwise it opens it here and closes it in the finally block.
      bool partOfRedo = undoManager.IsMultipleStepEnabled;
      if (!partOfRedo) {
         undoManager.EnableMutipleUndo();
      }
      // Get the rail cut for this sheet, and remove it.
      if (mDataSet.HasRailCutOnSheetNumber(worksheetNumber)) {
         // Rail cut entities are gathered into a separate list first so the sheet's entity
         // enumeration is not changed while it is being walked.
         List<Entity> originalRailCut = new List<Entity>();
         foreach (Entity i in mDataSet.EntitiesOnSheetNumber(worksheetNumber)) {
            item = i;
            if (false == item.IsRailCut) {
               continue;
            }
            originalRailCut.Add(item);
         }
         foreach (Entity railCut in originalRailCut) {
            mDataSet.Delete(railCut);
         }
         // The old rail cut is removed before a new one is attempted, so a false return leaves the
         // sheet with no rail cut at all.
         SettingsData.Globals.GetWorkSheetMaterial(worksheetNumber).RemoveRailCut();
      }

      // From here on the finally block puts the selection back, whether CreateNewRailCut throws,
      // returns null, or succeeds.
      SaveSelection();
      try {
         double toolWidth = 0;
         // Same cut width lookup as the callers; it falls back to 0 when the value is not a
         // double.
         object toolWidthObj = SettingsData.Toolpathing.ToolParameter.GetPropertyValue(toolpathingStrategy.MainTool, SettingsData.Toolpathing.ToolParameter.CutWidth.Name, typeof(double));
         if (toolWidthObj is double) {
            toolWidth = (double)toolWidthObj;
         }
         
         // Determine the correct rail cut.
         IList<IList<DSegment2D>> newRailCut;
         IList<double[]> outline;
         IList<IList<double[]>> holes;
         CreateNewRailCut(worksheetNumber,
            railCutDirection, entityBounds, minRemnantWidth,
            toolWidth, overcutDistance,         
            out newRailCut, out outline, out holes);
         // Null means the requested direction, and any fallback it took, lacked room for the
         // minimum remnant; the finally block still closes undo and restores the selection.
         if (newRailCut == null) {
            return false;
         }
         List<OpenContour> newRailCutEntities = new List<OpenContour>();
         // Each segment list becomes its own OpenContour, so UpRight yields one two-segment
         // contour while UpLeft and DownRight yield two separate contours.
         foreach (IList<DSegment2D> newRailCutSegs in newRailCut) {
            OpenContour newRailCutEntity = new OpenContour(newRailCutSegs);
            mDataSet.Add(newRailCutEntity);
            mDataSet.SetSheetNumber(newRailCutEntity, worksheetNumber);
            mDataSet.SetLayer(newRailCutEntity, layerName);
            newRailCutEntity.AddPropertyValue(ProprietaryExchangeData.PropertyKeyFieldName, ProprietaryExchangeData.PropertyKeyFieldValue);
            newRailCutEntities.Add(newRailCutEntity);
         }

         // ToolPathSelection acts on the current selection, so the selection is narrowed to just
         // the new contours before it runs.
         mDataSet.UnSelectAll();
         foreach (OpenContour newRailCutEntity in newRailCutEntities) {
            mDataSet.SelectItem(newRailCutEntity);
         }
         ArtToolPath.ToolPathingTool tpt = new ArtToolPath.ToolPathingTool(mDataSet);
         tpt.ToolPathSelection(toolpathingStrategy);

         SettingsData.Material wsm = SettingsData.Globals.GetWorkSheetMaterial(worksheetNumber);
         // The kept outline and the remnant holes are stored on the worksheet material for later
         // use.
         wsm.SetPostRailCutShape(outline, holes);
      } finally {
         if (!partOfRedo) {
            undoManager.DisableMutipleUndo();
         }
         RestoreSelection();
      }
      return true;
   }

   /// <summary>
   /// Chooses the layout for the requested direction, falling back between directions when room is
   /// short; on success newRailCut, outline and holes are filled, otherwise newRailCut and outline
   /// are null.
   /// </summary>
   private void CreateNewRailCut(int worksheetNumber, SettingsData.RailCutDirection railCutDirection, Bounds entityBounds,
      double minRemnantWidth, double cutWidth, double overcutDistance,
      out IList<IList<DSegment2D>> newRailCut, 
      out IList<double[]> outline, out IList<IList<double[]>> holes) 
   {
      // Get dimensions and locations to check.
      SettingsData.Material mat = SettingsData.Globals.GetWorkSheetMaterial(worksheetNumber);
      // Blank extents are the largest x and y over the sheet vertices; since both start at 0,
      // negative coordinates never lower them.
      IList<double[]> matShape = mat.GetSheetShape();
      double blankWidth = 0;
      double blankLength = 0;
      foreach (double[] p in matShape) {
         if (p[0] > blankWidth) {
            blankWidth = p[0];
         }
         if (p[1] > blankLength) {
            blankLength = p[1];
         }
      }
      // width is the free strip right of the padded bounds and depth the free strip above them.
      double width = blankWidth - entityBounds.XMax;
      double depth = blankLength - entityBounds.YMax;

      // The kerf is centred on the cut line, so the remnant must also absorb half the cut width;
      // example: cut width 8 and minimum remnant 100 require 104.
      minRemnantWidth += cutWidth / 2;

      newRailCut = null;
      // The outline is clipped at line − tol and the holes start at line + tol, leaving the kerf
      // between them.
      double tol = cutWidth / 2;
      IList<IList<double[]>> outlineShapes = null;
      holes = null;
      switch (railCutDirection) {
      case SettingsData.RailCutDirection.Right:
         // Example: blank 1200 wide, padded XMax 900, cut width 8, minimum remnant 100 gives width
         // 300 ≥ 104, so the outline is clipped at 896, the hole starts at 904 and the cut runs at
         // x = 900.
         if (width > 0) {
            if (width >= minRemnantWidth) {
               // Only remove from the right.
               double x = entityBounds.XMax;
               outlineShapes = CreateLeftOutline(matShape, x - tol);

               holes = CreateRightOutline(matShape, x + tol);

               newRailCut = new List<IList<DSegment2D>>();
               newRailCut.Add(CreateRightSegments(outlineShapes, holes, x, tol, overcutDistance));
            }
         }
         break;

      case SettingsData.RailCutDirection.Up:
         // Mirror of the Right case on the y axis, using depth and YMax.
         if (depth > 0) { 
            if (depth >= minRemnantWidth) {
               // Only remove from the top.
               double y = entityBounds.YMax;
               outlineShapes = CreateLowerOutline(matShape, y - tol);

               holes = CreateUpperOutline(matShape, y + tol);

               newRailCut = new List<IList<DSegment2D>>();
               newRailCut.Add(CreateUpSegments(outlineShapes, holes, y, tol, overcutDistance));
            }
         } 
         break;

      case SettingsData.RailCutDirection.UpRight:
         // Needs room on both sides; otherwise it falls back to Up when width is short (Up still
         // checks depth) and to Right when only depth is short, leaving newRailCut null if the
         // fallback also fails.
         if (width > 0 && width >= minRemnantWidth && depth > 0 && depth >= minRemnantWidth) {
            double maxy = entityBounds.YMax;
            double maxx = entityBounds.XMax;
            outlineShapes = CreateLowerLeftOutline(matShape, maxx - tol, maxy - tol);
            // The hole is the part of the sheet outside the lower-left box, built by
            // CreateUpperRightHole, which can return an empty list or null.
            holes = CreateUpperRightHole(matShape, maxx + tol, maxy + tol);

            newRailCut = new List<IList<DSegment2D>>();
            // The segments are placed on the padded bounds lines themselves, without the tol
            // offset.
            newRailCut.Add(CreateUpRightSegments(outlineShapes, holes, maxx, maxy, overcutDistance));
         } else if (width <= 0 || width < minRemnantWidth) {
            goto case SettingsData.RailCutDirection.Up;
         } else {
            goto case SettingsData.RailCutDirection.Right;
         }
         break;

      case SettingsData.RailCutDirection.UpLeft:
         if (width > 0 && width >= minRemnantWidth && depth > 0 && depth >= minRemnantWidth) {
            double maxy = entityBounds.YMax;
            double maxx = entityBounds.XMax;
            outlineShapes = CreateLowerLeftOutline(matShape, maxx - tol, maxy - tol);
            // Holes are the full-height strip right of maxx + tol plus the block above maxy + tol
            // within the left part; the cut is a horizontal line across the left part and a
            // full-height vertical line.
            holes = CreateRightOutline(matShape, maxx + tol);
            foreach (IList<double[]> shape in CreateLeftOutline(matShape, maxx - tol)) {
               foreach (IList<double[]> shape2 in CreateUpperOutline(shape, maxy + tol)) {
                  holes.Add(shape2);
               }
            }

            List<IList<DSegment2D>> segments = new List<IList<DSegment2D>>();
            newRailCut = segments;
            segments.AddRange(CreateLeftUpSegments(outlineShapes, holes, maxx, maxy, tol, overcutDistance));
         } else if (width <= 0 || width < minRemnantWidth) {
            goto case SettingsData.RailCutDirection.Up;
         } else {
            goto case SettingsData.RailCutDirection.Right;
         }
         break;

      case SettingsData.RailCutDirection.DownRight:
         if (width > 0 && width >= minRemnantWidth && depth > 0 && depth >= minRemnantWidth) {
            double maxy = entityBounds.YMax;
            double maxx = entityBounds.XMax;
            outlineShapes = CreateLowerLeftOutline(matShape, maxx - tol, maxy - tol);
            // Holes are the full-width strip above maxy + tol plus the block right of maxx + tol
            // below maxy − tol; the cut is a vertical line up to maxy and a full-width horizontal
            // line.
            holes = CreateUpperOutline(matShape, maxy + tol);
            foreach (IList<double[]> shape in CreateRightOutline(matShape, maxx + tol)) {
               foreach (IList<double[]> shape2 in CreateLowerOutline(shape, maxy - tol)) {
                  holes.Add(shape2);
               }
            }

            List<IList<DSegment2D>> segments = new List<IList<DSegment2D>>();
            newRailCut = segments;
            segments.AddRange(CreateRightDownSegments(outlineShapes, holes, maxx, maxy, tol, overcutDistance));
         } else if (width <= 0 || width < minRemnantWidth) {
            goto case SettingsData.RailCutDirection.Up;
         } else {
            goto case SettingsData.RailCutDirection.Right;
         }
         break;

      case SettingsData.RailCutDirection.DownLeft:
         if (width > 0 && width >= minRemnantWidth && depth > 0 && depth >= minRemnantWidth) {
            double maxy = entityBounds.YMax;
            double maxx = entityBounds.XMax;

            // Builds the same hole set as the UpLeft case, only to measure it.
            IList<IList<double[]>> lowerRightHole = CreateRightOutline(matShape, maxx + tol);
            foreach (IList<double[]> shape in CreateLeftOutline(matShape, maxx - tol)) {
               foreach (IList<double[]> shape2 in CreateUpperOutline(shape, maxy + tol)) {
                  lowerRightHole.Add(shape2);
               }
            }
            double maxRightHeight = double.NegativeInfinity;
            foreach (IList<double[]> hole in lowerRightHole) {
               double height = FindShapeHeight(hole);
               if (height > maxRightHeight) {
                  maxRightHeight = height;
               }
            }

            // Builds the same hole set as the DownRight case, only to measure it.
            IList<IList<double[]>> lowerLeftHole = CreateUpperOutline(matShape, maxy + tol);
            foreach (IList<double[]> shape in CreateRightOutline(matShape, maxx + tol)) {
               foreach (IList<double[]> shape2 in CreateLowerOutline(shape, maxy - tol)) {
                  lowerLeftHole.Add(shape2);
               }
            }
            double maxLeftHeight = double.NegativeInfinity;
            foreach (IList<double[]> hole in lowerLeftHole) {
               double height = FindShapeHeight(hole);
               if (height > maxLeftHeight) {
                  maxLeftHeight = height;
               }
            }


            // Compares the largest FindShapeHeight value of each hole set: DownRight is used when
            // its set's largest value is greater, UpLeft otherwise, including ties; the chosen
            // case then rebuilds its own shapes.
            if (maxRightHeight < maxLeftHeight) {
               goto case SettingsData.RailCutDirection.DownRight;
            } else {
               goto case SettingsData.RailCutDirection.UpLeft;
            }
         } else if (width <= 0 || width < minRemnantWidth) {
            goto case SettingsData.RailCutDirection.Up;
         } else {
            goto case SettingsData.RailCutDirection.Right;
         }

         // Any other direction value throws ArgumentException.
         default:
            throw new ArgumentException("RailCutDirection."+railCutDirection.ToString()+" not implemented", "railCutDirection");
      }

      if (newRailCut != null) {
         // Only the first outline shape is returned; outlineShapes is always assigned in the same
         // branch that sets newRailCut.
         outline = outlineShapes[0];
      } else {
         outline = null;
      }
   }

   /// <summary>
   /// Closes the polygon by starting with the edge from the last vertex to the first, then returns
   /// DSegment2D.Area of those edges.
   /// </summary>
   private double FindShapeHeight(IList<double[]> mat) 
   {
      List<DSegment2D> segs = new List<DSegment2D>();
      double[] first = mat[mat.Count - 1];
      foreach (double[] p in mat) {
         segs.Add(new DLine2D(first[0], first[1], p[0], p[1]));
         first = p;
      }
      return DSegment2D.Area(segs);
   }


   /// <summary>
   /// An edge (last, p) counts when its y range overlaps the band y ± (cutTolerance +
   /// ToolpathingTolerance); the lowest and highest x over those edges give the line's extent
   /// across the material.
   /// </summary>
   private IList<DSegment2D> CreateUpSegments(IList<IList<double[]>> outline, IList<IList<double[]>> holes, double y, double cutTolerance, double overcutNeg) 
   {
      double tmp;
      List<IList<double[]>> outline2 = new List<IList<double[]>>(outline);
      outline2.AddRange(holes);
      double minx = double.PositiveInfinity;
      double maxx = double.NegativeInfinity;
      foreach (IList<double[]> shape in outline2) {
         double[] last = shape[shape.Count - 1];
         foreach (double[] p in shape) {
            if ((p[1] <= y+cutTolerance+Globals.ToolpathingTolerance && last[1] >= y-cutTolerance-Globals.ToolpathingTolerance) ||
               (last[1] <= y+cutTolerance+Globals.ToolpathingTolerance && p[1] >= y-cutTolerance-Globals.ToolpathingTolerance)) 
            {
               tmp = Math.Max(p[0], last[0]);
               if (tmp > maxx) {
                  maxx = tmp;
               }
               tmp = Math.Min(p[0], last[0]);
               if (tmp < minx) {
                  minx = tmp;
               }
            }
            last = p;
         }
      }

      // A negative overcut shortens both ends but is capped at half the length so the line shrinks
      // to its midpoint instead of reversing; example: 0..1000 with −600 is capped at −500, giving
      // 500..500, while +5 gives −5..1005.
      if (overcutNeg < 0 && (-overcutNeg * 2) > (maxx - minx)) {
         overcutNeg = -(maxx - minx) / 2;
      }

      minx -= overcutNeg;
      maxx += overcutNeg;

      List<DSegment2D> retVal = new List<DSegment2D>();
      retVal.Add(new DLine2D(minx, y, maxx, y));
      return retVal;
   }

   /// <summary>
   /// Vertical counterpart of CreateUpSegments: edges overlapping the band around x set the line's
   /// y extent, and the overcut rule is the same.
   /// </summary>
   private IList<DSegment2D> CreateRightSegments(IList<IList<double[]>> outline, IList<IList<double[]>> holes, double x, double cutTolerance, double overcutNeg) 
   {
      double tmp;
      List<IList<double[]>> outline2 = new List<IList<double[]>>(outline);
      outline2.AddRange(holes);
      double miny = double.PositiveInfinity;
      double maxy = double.NegativeInfinity;
      foreach (IList<double[]> shape in outline2) {
         double[] last = shape[shape.Count - 1];
         foreach (double[] p in shape) {
            if ((p[0] <= x + cutTolerance + Globals.ToolpathingTolerance && last[0] >= x - cutTolerance - Globals.ToolpathingTolerance) ||
               (last[0] <= x + cutTolerance + Globals.ToolpathingTolerance && p[0] >= x - cutTolerance - Globals.ToolpathingTolerance)) {
               tmp = Math.Max(p[1], last[1]);
               if (tmp > maxy) {
                  maxy = tmp;
               }
               tmp = Math.Min(p[1], last[1]);
               if (tmp < miny) {
                  miny = tmp;
               }
            }
            last = p;
         }
      }

      if (overcutNeg < 0 && (-overcutNeg * 2) > (maxy - miny)) {
         overcutNeg = -(maxy - miny) / 2;
      }

      miny -= overcutNeg;
      maxy += overcutNeg;

      List<DSegment2D> retVal = new List<DSegment2D>();
      retVal.Add(new DLine2D(x, miny, x, maxy));
      return retVal;
   }

   /// <summary>
   /// Builds one L path from (minx, maxy) to the corner (maxx, maxy) and down to (maxx, miny); each
   /// free end starts at the larger of the lowest outline coordinate and the lowest hole coordinate
   /// on that axis.
   /// </summary>
   private IList<DSegment2D> CreateUpRightSegments(IList<IList<double[]>> outline, IList<IList<double[]>> holes, double maxx, double maxy, double overcutNeg) 
   {
      double outlineMinx = double.PositiveInfinity;
      double outlineMiny = double.PositiveInfinity;
      foreach (IList<double[]> shape in outline) {
         foreach (double[] p in shape) {
            if (p[0] < outlineMinx) {
               outlineMinx = p[0];
            }
            if (p[1] < outlineMiny) {
               outlineMiny = p[1];
            }
         }
      }
      double holeMinx = double.PositiveInfinity;
      double holeMiny = double.PositiveInfinity;
      foreach (IList<double[]> shape in holes) {
         foreach (double[] p in shape) {
            if (p[0] < holeMinx) {
               holeMinx = p[0];
            }
            if (p[1] < holeMiny) {
               holeMiny = p[1];
            }
         }
      }
      double minx = Math.Max(outlineMinx, holeMinx);
      double miny = Math.Max(outlineMiny, holeMiny);

      double overcutX = overcutNeg;
      double overcutY = overcutNeg;
      // Only the free end of each leg moves, so a negative overcut is capped at the full leg
      // length while the corner stays fixed; example: leg 40 long with −50 becomes −40, so the leg
      // collapses to zero length.
      if (overcutNeg < 0) {
         if (-overcutNeg > maxx - minx) {
            overcutX = -(maxx - minx);
         }
         if (-overcutNeg > maxy - miny) {
            overcutY = -(maxy - miny);
         }
      }
      minx -= overcutX;
      miny -= overcutY;

      List<DSegment2D> retVal = new List<DSegment2D>();
      // A leg of zero or negative length is skipped, but the vertical leg is kept when the
      // horizontal one was dropped, so at least one segment is always returned.
      if (minx < maxx) {
         retVal.Add(new DLine2D(minx, maxy, maxx, maxy));
      }
      if (retVal.Count == 0 || miny < maxy) {
         retVal.Add(new DLine2D(maxx, maxy, maxx, miny));
      }
      return retVal;
   }

   /// <summary>
   /// Measures the y extent of edges crossing the band around x and the x extent of edges crossing
   /// the band around y, then returns the vertical and horizontal cuts as two separate lists.
   /// </summary>
   private IEnumerable<IList<DSegment2D>> CreateRightDownSegments(IList<IList<double[]>> outline, IList<IList<double[]>> holes, double x, double y, double cutTolerance, double overcutNeg) 
   {
      double tmp;
      List<IList<double[]>> outline2 = new List<IList<double[]>>(outline);
      outline2.AddRange(holes);
      double minx = double.PositiveInfinity;
      double maxx = double.NegativeInfinity;
      double miny = double.PositiveInfinity;
      double maxy = double.NegativeInfinity;
      foreach (IList<double[]> shape in outline2) {
         double[] last = shape[shape.Count - 1];
         foreach (double[] p in shape) {
            if ((p[0] <= x + cutTolerance + Globals.ToolpathingTolerance && last[0] >= x - cutTolerance - Globals.ToolpathingTolerance) ||
               (last[0] <= x + cutTolerance + Globals.ToolpathingTolerance && p[0] >= x - cutTolerance - Globals.ToolpathingTolerance)) {
               tmp = Math.Max(p[1], last[1]);
               if (tmp > maxy) {
                  maxy = tmp;
               }
               tmp = Math.Min(p[1], last[1]);
               if (tmp < miny) {
                  miny = tmp;
               }
            }
            if ((p[1] <= y + cutTolerance + Globals.ToolpathingTolerance && last[1] >= y - cutTolerance - Globals.ToolpathingTolerance) ||
               (last[1] <= y + cutTolerance + Globals.ToolpathingTolerance && p[1] >= y - cutTolerance - Globals.ToolpathingTolerance)) {
               tmp = Math.Max(p[0], last[0]);
               if (tmp > maxx) {
                  maxx = tmp;
               }
               tmp = Math.Min(p[0], last[0]);
               if (tmp < minx) {
                  minx = tmp;
               }
            }
            last = p;
         }
      }

      double overcutX = overcutNeg;
      double overcutY = overcutNeg;
      // The horizontal line moves at both ends, so its overcut is capped at half its length; the
      // vertical line runs only from miny up to y, so its overcut is capped at y − miny.
      if (-overcutNeg > ((maxx - minx) / 2)) {
         overcutX = -(maxx - minx) / 2;
      }
      if (-overcutNeg > (y - miny)) {
         overcutY = -(y - miny);
      }
      minx -= overcutX;
      maxx += overcutX;
      miny -= overcutY;
      maxy += overcutY;

      List<IList<DSegment2D>> retVal = new List<IList<DSegment2D>>();
      retVal.Add(new List<DSegment2D>());
      // The vertical cut ends exactly at y, where it meets the horizontal cut.
      retVal[0].Add(new DLine2D(x, miny, x, y));
      retVal.Add(new List<DSegment2D>());
      retVal[1].Add(new DLine2D(minx, y, maxx, y));
      return retVal;
   }
   
   /// <summary>
   /// Same measuring as CreateRightDownSegments, but the horizontal cut runs from minx only to x
   /// while the vertical cut spans its full measured height.
   /// </summary>
   private IEnumerable<IList<DSegment2D>> CreateLeftUpSegments(IList<IList<double[]>> outline, IList<IList<double[]>> holes, double x, double y, double cutTolerance, double overcutNeg) 
   {
      double tmp;
      List<IList<double[]>> outline2 = new List<IList<double[]>>(outline);
      outline2.AddRange(holes);
      double minx = double.PositiveInfinity;
      double maxx = double.NegativeInfinity;
      double miny = double.PositiveInfinity;
      double maxy = double.NegativeInfinity;
      foreach (IList<double[]> shape in outline2) {
         double[] last = shape[shape.Count - 1];
         foreach (double[] p in shape) {
            if ((p[0] <= x + cutTolerance + Globals.ToolpathingTolerance && last[0] >= x - cutTolerance - Globals.ToolpathingTolerance) ||
               (last[0] <= x + cutTolerance + Globals.ToolpathingTolerance && p[0] >= x - cutTolerance - Globals.ToolpathingTolerance)) {
               tmp = Math.Max(p[1], last[1]);
               if (tmp > maxy) {
                  maxy = tmp;
               }
               tmp = Math.Min(p[1], last[1]);
               if (tmp < miny) {
                  miny = tmp;
               }
            }
            if ((p[1] <= y + cutTolerance + Globals.ToolpathingTolerance && last[1] >= y - cutTolerance - Globals.ToolpathingTolerance) ||
               (last[1] <= y + cutTolerance + Globals.ToolpathingTolerance && p[1] >= y - cutTolerance - Globals.ToolpathingTolerance)) {
               tmp = Math.Max(p[0], last[0]);
               if (tmp > maxx) {
                  maxx = tmp;
               }
               tmp = Math.Min(p[0], last[0]);
               if (tmp < minx) {
                  minx = tmp;
               }
            }
            last = p;
         }
      }

      double overcutX = overcutNeg;
      double overcutY = overcutNeg;
      // Only the left end of the horizontal line moves, so its cap is x − minx; the vertical line
      // moves at both ends, so its cap is half its length.
      if (-overcutNeg > (x - minx)) {
         overcutX = -(x - minx);
      }
      if (-overcutNeg > ((maxy - miny) / 2)) {
         overcutY = -(maxy - miny) / 2;
      }
      minx -= overcutX;
      miny -= overcutY;
      maxy += overcutY;

      List<IList<DSegment2D>> retVal = new List<IList<DSegment2D>>();
      retVal.Add(new List<DSegment2D>());
      retVal[0].Add(new DLine2D(minx, y, x, y));
      retVal.Add(new List<DSegment2D>());
      retVal[1].Add(new DLine2D(x, miny, x, maxy));
      return retVal;
   }

   #region Outline stuff

   /// <summary>
   /// Returns the part of workingMat lying outside the box x &lt; minx, y &lt; miny, as a list of
   /// loops; the list is empty when nothing lies outside, and null when the shape collapses.
   /// </summary>
   private IList<IList<double[]>> CreateUpperRightHole(IList<double[]> workingMat, double minx, double miny) 
   {
      bool hasHole = false;
      foreach (double[] p in workingMat) {
         // If every vertex lies inside the box, there is no hole and an empty list is returned.
         if (p[0] > minx || p[1] > miny) {
            hasHole = true;
            break;
         }
      }
      if (!hasHole) {
         return new List<IList<double[]>>();
      }

      List<double[]> tmp = new List<double[]>();
      foreach (double[] p in workingMat) {
         // Cloning each point keeps the edits below from changing the arrays in workingMat.
         tmp.Add((double[])p.Clone());
      }

      int index;
      bool fromRight;
      // Each pass takes one inner corner lying inside the box and pushes it out to the box edge or
      // to its neighbours' coordinates, then prunes; the loop ends when FindInnerCorner finds no
      // more.
      while (FindInnerCorner(tmp, minx, miny, out index, out fromRight)) {
         double[] point = tmp[index];
         int prevIndex = index - 1;
         if (prevIndex < 0) {
            prevIndex = tmp.Count - 1;
         }
         double[] prev = tmp[prevIndex];
         int nextIndex = index + 1;
         if (nextIndex == tmp.Count) {
            nextIndex = 0;
         }
         double[] next = tmp[nextIndex];

         if (fromRight) {
            // When both neighbours already sit inside the box on the moving axes, the corner is
            // swapped to their coordinates with no new point; otherwise the out-of-box coordinate
            // becomes minx or miny and a point is inserted to keep every edge axis-aligned.
            if (next[1] <= miny && prev[0] <= minx) {
               point[0] = prev[0];
               point[1] = next[1];
            } else if (next[1] <= miny) {
               point[0] = minx;
               point[1] = next[1];
               tmp.Insert(index, new double[] { minx, prev[1] });
            } else if (prev[0] <= minx) {
               point[0] = prev[0];
               point[1] = miny;
               tmp.Insert(index + 1, new double[] { next[0], miny });
            } else {
               point[0] = minx;
               point[1] = miny;
               // Inserting at index + 1 before index keeps the first insertion from shifting the
               // position used by the second.
               tmp.Insert(index + 1, new double[] { next[0], miny });
               tmp.Insert(index, new double[] { minx, prev[1] });
            }
         } else if (prev[1] <= miny && next[0] <= minx) {
            point[0] = next[0];
            point[1] = prev[1];
         } else if (prev[1] <= miny) {
            point[0] = minx;
            point[1] = prev[1];
            tmp.Insert(index + 1, new double[] { minx, next[1] });
         } else if (next[0] <= minx) {
            point[0] = next[0];
            point[1] = miny;
            tmp.Insert(index, new double[] { prev[0], miny });
         } else {
            point[0] = minx;
            point[1] = miny;
            tmp.Insert(index + 1, new double[] { minx, next[1] });
            tmp.Insert(index, new double[] { prev[0], miny });
         }

         int countBefore;
         int countAfter = tmp.Count;
         // The two pruning passes repeat until the point count stops changing, since removing a
         // point on one axis can leave a new collinear run on the other.
         do {
            countBefore = countAfter;
            RemoveRedundantBoxPoints2(tmp);
            RemoveRedundantBoxPoints(tmp);
            countAfter = tmp.Count;
         } while (countBefore != countAfter);

         // Fewer than three points means the hole collapsed, and null is returned to the caller.
         if (tmp.Count < 3) {
            return null;
         }
      }

      List<IList<double[]>> retVal = new List<IList<double[]>>();
      retVal.Add(tmp);
      SplitTouchingShapes(retVal);
      return retVal;
   }

   /// <summary>
   /// Splits any loop that revisits a vertex into separate loops, then trims collinear points, and
   /// puts the results back into the same list.
   /// </summary>
   private void SplitTouchingShapes(List<IList<double[]>> shapes) 
   {
      List<IList<double[]>> finished = new List<IList<double[]>>();
      while (shapes.Count > 0) {
         IList<double[]> shape = shapes[0];
         shapes.RemoveAt(0);
         Dictionary<string, int> visited = new Dictionary<string, int>();
         bool split = false;
         for (int i = 0; i < shape.Count; i++) {
            // Vertices match only when their text forms are equal, so only exactly equal
            // coordinates count as touching.
            string key = string.Concat(shape[i][0], ";", shape[i][1]);
            if (visited.ContainsKey(key)) {
               int first = visited[key];
               List<double[]> part1 = new List<double[]>();
               // part1 walks from the repeat at i forward, wrapping around, up to first, and part2
               // walks from first up to i; example: [A,B,C,A,D,E] splits into [A,D,E] and [A,B,C],
               // and both go back on the queue for further splitting.
               for (int j = i; j != first; j = (j + 1) % shape.Count) {
                  part1.Add(shape[j]);
               }
               shapes.Add(part1);
               List<double[]> part2 = new List<double[]>();
               for (int j = first; j != i; j = (j + 1) % shape.Count) {
                  part2.Add(shape[j]);
               }
               shapes.Add(part2);
               split = true;
               break;
            }
            visited.Add(key, i);
         }
         if (!split) {
            finished.Add(shape);
         }
      }

      // Shapes with two or fewer points are dropped; otherwise one collinear middle point is
      // removed per pass, including across the wrap-around.
      for (int i = finished.Count - 1; i >= 0; i--) {
         IList<double[]> shape = finished[i];
         if (shape.Count <= 2) {
            finished.RemoveAt(i);
            continue;
         }
         bool removed = false;
         for (int j = 0; j < shape.Count - 2; j++) {
            if ((shape[j][0] == shape[j + 1][0] && shape[j][0] == shape[j + 2][0]) ||
               (shape[j][1] == shape[j + 1][1] && shape[j][1] == shape[j + 2][1])) {
               shape.RemoveAt(j + 1);
               removed = true;
               break;
            }
         }
         if (!removed) {
            int last = shape.Count - 1;
            if ((shape[0][0] == shape[last][0] && shape[0][0] == shape[last - 1][0]) ||
               (shape[0][1] == shape[last][1] && shape[0][1] == shape[last - 1][1])) {
               shape.RemoveAt(last);
               removed = true;
            } else if ((shape[0][0] == shape[last][0] && shape[0][0] == shape[1][0]) ||
               (shape[0][1] == shape[last][1] && shape[0][1] == shape[1][1])) {
               shape.RemoveAt(0);
               removed = true;
            }
         }
         if (removed) {
            // Check the same shape again.
            i++;
         }
      }
      // shapes is empty at this point because the while loop drained it.
      shapes.AddRange(finished);
   }

   /// <summary>
   /// Finds the first vertex strictly inside the box whose previous neighbour lies straight above
   /// and next straight to its right (fromRight false), or previous straight to its right and next
   /// straight above (fromRight true); on false, index ends at shape.Count.
   /// </summary>
   private bool FindInnerCorner(IList<double[]> shape, double minx, double miny, out int index, out bool fromRight) 
   {
      double[] last = shape[shape.Count - 1];
      fromRight = false;
      for (index = 0; index < shape.Count; index++) {
         double[] p = shape[index];
         if (p[0] < minx && p[1] < miny) {
            int nextIndex = index + 1;
            if (nextIndex == shape.Count) {
               nextIndex = 0;
            }
            double[] next = shape[nextIndex];
            if (last[0] == p[0] && last[1] > p[1]) {
               if (next[1] == p[1] && next[0] > p[0]) {
                  fromRight = false;
                  return true;
               }
            } else if (last[0] > p[0] && last[1] == p[1]) {
               if (next[1] > p[1] && next[0] == p[0]) {
                  fromRight = true;
                  return true;
               }
            }
         }
         last = p;
      }
      return false;
   }

   /// <summary>
   /// Clips to the left of maxx, then clips each resulting shape below maxy; null pieces are
   /// skipped, so the result may be empty but is never null.
   /// </summary>
   private IList<IList<double[]>> CreateLowerLeftOutline(IList<double[]> workingMat, double maxx, double maxy) 
   {
      List<IList<double[]>> retVal = new List<IList<double[]>>();
      IList<IList<double[]>> outline = CreateLeftOutline(workingMat, maxx);
      if (outline != null) {
         foreach (IList<double[]> holeInt in outline) {
            IList<IList<double[]>> hole = CreateLowerOutline(holeInt, maxy);
            if (hole != null) {
               retVal.AddRange(hole);
            }
         }
      }
      return retVal;
   }

   /// <summary>
   /// Raises every y below cutToleranceHeight up to it, flattening the lower part onto that line,
   /// and merges the run this creates; returns null if fewer than three points remain.
   /// </summary>
   private IList<IList<double[]>> CreateUpperOutline(IList<double[]> workingMat, double cutToleranceHeight) 
   {           
      List<double[]> tmp = new List<double[]>();
      foreach (double[] p in workingMat) {
         tmp.Add((double[])p.Clone());
      }

      foreach (double[] point in tmp) {
         if (point[1] < cutToleranceHeight) {
            point[1] = cutToleranceHeight;
         }
      }

      RemoveRedundantBoxPoints2(tmp);

      if (tmp.Count < 3) {
         return null;
      }

      IList<IList<double[]>> holes = new List<IList<double[]>>();
      holes.Add(tmp);
      return holes;
   }

   /// <summary>
   /// Raises every x left of cutToleranceWidth up to it, keeping the part to the right; returns
   /// null if fewer than three points remain.
   /// </summary>
   private IList<IList<double[]>> CreateRightOutline(IList<double[]> workingMat, double cutToleranceWidth) 
   {
      List<double[]> tmp = new List<double[]>();
      foreach (double[] p in workingMat) {
         tmp.Add((double[])p.Clone());
      }

      foreach (double[] point in tmp) {
         if (point[0] < cutToleranceWidth) {
            point[0] = cutToleranceWidth;
         }
      }

      RemoveRedundantBoxPoints(tmp);

      if (tmp.Count < 3) {
         return null;
      }

      IList<IList<double[]>> ret = new List<IList<double[]>>();
      ret.Add(tmp);
      return ret;
   }  

   /// <summary>
   /// Lowers every x beyond cutToleranceWidth down to it, keeping the part to the left; returns
   /// null if fewer than three points remain.
   /// </summary>
   private IList<IList<double[]>> CreateLeftOutline(IList<double[]> workingMat, double cutToleranceWidth) 
   {
      List<double[]> tmp = new List<double[]>();
      foreach (double[] p in workingMat) {
         tmp.Add((double[])p.Clone());
      }

      foreach (double[] point in tmp) {
         if (point[0] > cutToleranceWidth) {
            point[0] = cutToleranceWidth;
         }
      }

      RemoveRedundantBoxPoints(tmp);

      if (tmp.Count < 3) {
         return null;
      }

      IList<IList<double[]>> ret = new List<IList<double[]>>();
      ret.Add(tmp);
      return ret;
   }

   /// <summary>
   /// Lowers every y above cutToleranceHeight down to it, keeping the part below; returns null if
   /// fewer than three points remain.
   /// </summary>
   private IList<IList<double[]>> CreateLowerOutline(IList<double[]> workingMat, double cutToleranceHeight) 
   {
      List<double[]> tmp = new List<double[]>();
      foreach (double[] p in workingMat) {
         tmp.Add((double[])p.Clone());
      }

      foreach (double[] point in tmp) {
         if (point[1] > cutToleranceHeight) {
            point[1] = cutToleranceHeight;
         }
      }

      RemoveRedundantBoxPoints2(tmp);


      if (tmp.Count < 3) {
         return null;
      }

      IList<IList<double[]>> ret = new List<IList<double[]>>();
      ret.Add(tmp);
      return ret;
   }

   /// <summary>
   /// Removes the middle point of any three consecutive points sharing the same x, using exact
   /// equality, which holds for points clamped to the same value; walking backward keeps removals
   /// from skipping indices.
   /// </summary>
   private static void RemoveRedundantBoxPoints(List<double[]> tmp) 
   {
      //Iterate backward
      for (int i = tmp.Count-2; i >= 1; i--) {
         if (tmp[i][0] == tmp[i + 1][0] && tmp[i][0] == tmp[i - 1][0]) {
            tmp.RemoveAt(i);
         }
         continue;
      }

      // The two checks after the loop cover runs that wrap from the last point to the first.
      if (tmp.Count >= 3 && tmp[tmp.Count - 2][0] == tmp[tmp.Count - 1][0] && tmp[tmp.Count - 1][0] == tmp[0][0]) {
         tmp.RemoveAt(tmp.Count - 1);
      }
      if (tmp.Count >= 3 && tmp[0][0] == tmp[1][0] && tmp[tmp.Count - 1][0] == tmp[0][0]) {
         tmp.RemoveAt(0);
      }
   }

   /// <summary>
   /// Same pruning as RemoveRedundantBoxPoints, but for points sharing the same y.
   /// </summary>
   private static void RemoveRedundantBoxPoints2(IList<double[]> tmp) 
   {
      //Iterate backward
      for (int i = tmp.Count - 2; i >= 1; i--) {
         if (tmp[i][1] == tmp[i + 1][1] && tmp[i][1] == tmp[i - 1][1]) {
            tmp.RemoveAt(i);
         }
         continue;
      }

      if (tmp.Count >= 3 && tmp[tmp.Count - 2][1] == tmp[tmp.Count - 1][1] && tmp[tmp.Count - 1][1] == tmp[0][1]) {
         tmp.RemoveAt(tmp.Count - 1);
      }
      if (tmp.Count >= 3 && tmp[0][1] == tmp[1][1] && tmp[tmp.Count - 1][1] == tmp[0][1]) {
         tmp.RemoveAt(0);
      }
   }

   /// <summary>
   /// Sums BasicBounds over the sheet's entities, skipping those in exception and any single
   /// zero-length segment that has no toolpaths and is not in a group.
   /// </summary>
   private Bounds FindSheetBounds(int worksheetNumber, double cutClearanceDistance, IEnumerable<Entity> exception) {
      HashSet<Entity> exceptionHS = new HashSet<Entity>(exception);
      Bounds retVal = Bounds.NoBounds;
      foreach (Entity item in mDataSet.EntitiesOnSheetNumber(worksheetNumber)) {
         if (item.Segments.Count == 1 && item.Segments[0].P13D == item.Segments[0].P23D && item.GetToolPaths().Count == 0 && mDataSet.GetContainingGroup(item) == null) {
            continue;
         }
         if (!exceptionHS.Contains(item)) {
            retVal = retVal + item.BasicBounds;
         }
      }
      // Extends only the maximum corner by cutClearanceDistance in X and Y, leaving Z unchanged;
      // example: XMax 900 and YMax 600 with 5 become 905 and 605.
      retVal = retVal + new Bounds(retVal.XMax, retVal.YMax, retVal.ZMax, retVal.XMax + cutClearanceDistance, retVal.YMax + cutClearanceDistance, retVal.ZMax);
      return retVal;
   }
   #endregion
   #region find toolpathing strategy

   /// <summary>
   /// Passes the data set's layers library to the static overload.
   /// </summary>
   private SettingsData.Toolpathing.ToolpathingStrategy FindRailCutToolpathingStrategy (int worksheetNumber, 
      SettingsData.ToolpathByOptions toolpathingMethod, string toolpathTemplateOrLayerName,
      ArtDataSet.ArtTSDataBase dataSet) 
   {
      return RailCutter.FindRailCutToolpathingStrategy(worksheetNumber, toolpathingMethod, toolpathTemplateOrLayerName, dataSet.LayersLibrary, dataSet);
   }

   /// <summary>
   /// Creates the strategy to be used for rail cutting.  Note that if the strategy has no tool, this method will throw an unspecified exception.
   /// </summary>
   internal static SettingsData.Toolpathing.ToolpathingStrategy FindRailCutToolpathingStrategy (
      int worksheetNumber, 
      SettingsData.ToolpathByOptions toolpathingMethod,
      string toolpathTemplateOrLayerName, 
      ArtDataSet.SafeLayersLibrary layersLibrary, 
      ArtDataSet.ArtTSDataBase dataSet) 
   {
      // Every failure path throws ApplicationException with a message built from errorBody and
      // name, and a successful result always has a MainTool.
      SettingsData.Toolpathing.ToolpathingStrategy train;

      string name = string.Empty;
      string errorBody = string.Empty;
      if (toolpathingMethod == SettingsData.ToolpathByOptions.BySettings) {
         train = DataTools.StrategyMethods.FindToolpathingTemplateByName(toolpathTemplateOrLayerName);
         name = toolpathTemplateOrLayerName;
            
         errorBody = string.Format(Text.RailCutters.ErrorPostfix, name);
         if (train == null) {
            // When the MDI parent delegate returns a string, it is added as an extra line in the
            // message.
            object errorDialogParent = Globals.ExecuteMdiParent(Text.Menu.ExecuteErrorDialogParentDelegate);
            string errorDialogParentMessage = string.Empty;
            if (errorDialogParent is string) {
               errorDialogParentMessage = Environment.NewLine + errorDialogParent.ToString() + Environment.NewLine;
            }
            // This could be the template that was deleted.
            throw new ApplicationException(string.Format(Text.RailCutters.ErrorTemplateNotFound, errorBody, Environment.NewLine + Environment.NewLine, name,
               Environment.NewLine, errorDialogParentMessage));
         }
      } else {
         if (toolpathTemplateOrLayerName == null) {
            // Use centerline engraving.
            name = Text.Toolpathing.NameForCentrelineEngraving;
            // A null layer name selects the current strategy of the centreline templates.
            train = AllTemplates.LoadCentrelineTemplates().CurrentStrategy;
            errorBody = string.Format(Text.RailCutters.ErrorPostfix, name);
         } else {
            SettingsData.Material mat = SettingsData.Globals.WorksheetManager.GetWorkSheetMaterial(worksheetNumber);
            string cutLayersString = string.Format(Text.Menu.CutLayersName, toolpathTemplateOrLayerName != null && toolpathTemplateOrLayerName.Length > 0 ? toolpathTemplateOrLayerName.ToUpper() : string.Empty);
            errorBody = string.Format(Text.RailCutters.ErrorLayerThickness, cutLayersString, mat.Name, SettingsData.Units.GetNumberString(mat.Thickness) + SettingsData.Units.UnitPostfix);

            bool ignored = false;
            // An empty name throws ErrorTemplateNameNotFound below; a non-empty name with ignored
            // false throws ErrorLayerNotFound.
            name = DataTools.StrategyMethods.FindToolpathingTemplateNameByLayerName(worksheetNumber, toolpathTemplateOrLayerName, layersLibrary, out ignored);
            if (name.Length > 0) {
               if (ignored == false) {
                  throw new ApplicationException(string.Format(Text.RailCutters.ErrorLayerNotFound, errorBody, Environment.NewLine + Environment.NewLine));
               }
               SettingsData.TemplateCategory templateCategory;
               // A default category name is replaced with the template chosen for the material's
               // name and thickness; if none is found the error includes the returned log.
               if (SettingsData.TemplateCategories.IsDefaultItem(name, out templateCategory)) {
                  string log = string.Empty;
                  string trueTemplateNameByMaterial = dataSet.MaterialTemplates.DatasetGetTemplateByMaterialAndThickness(mat.Name, mat.Thickness, templateCategory, out log);
                  if (trueTemplateNameByMaterial != null) {
                     name = trueTemplateNameByMaterial;
                  } else {
                     throw new ApplicationException(string.Format(
                        Text.RailCutters.ErrorThicknessOutOfRange, 
                        errorBody, Environment.NewLine + Environment.NewLine, 
                        name, mat.Name, SettingsData.Units.GetNumberString(mat.Thickness) + SettingsData.Units.UnitPostfix, log));
                  }
               }
               train = DataTools.StrategyMethods.FindToolpathingTemplateByName(name);
               if (train == null) {
                  object errorDialogParent = Globals.ExecuteMdiParent(Text.Menu.ExecuteErrorDialogParentDelegate);
                  string errorDialogParentMessage = string.Empty;
                  if (errorDialogParent is string) {
                     errorDialogParentMessage = Environment.NewLine + errorDialogParent.ToString() + Environment.NewLine;
                  }

                  // This could be the template that was deleted.
                  throw new ApplicationException(string.Format(Text.RailCutters.ErrorTemplateNotFound, errorBody, Environment.NewLine + Environment.NewLine, name,
                     Environment.NewLine, errorDialogParentMessage));
               }
            } else {
               throw new ApplicationException(string.Format(Text.RailCutters.ErrorTemplateNameNotFound, errorBody, Environment.NewLine + Environment.NewLine, name));
            }
         }
      }
      // A new strategy is built from the one found, and the flag changes below are made on that
      // instance.
      train = new SettingsData.Toolpathing.ToolpathingStrategy(train);

      // Unless the strategy is already centreline engraving or text toolpathing, it is switched to
      // centreline engraving.
      if (!train.CentreLineEngraving && !train.TextToolPathing) {
         train.CentreLineEngraving = true;
      }

      if (train.MainTool == null) {
         // The rest of our code assumes we have a tool.
         throw new ApplicationException(string.Format(Text.RailCutters.ToolNotFound, errorBody, Environment.NewLine + Environment.NewLine, name));
      }

      return train;
   }
   #endregion
   /// <summary>
   /// Clears the temporary selection, reselects the entities saved by SaveSelection, then raises
   /// SelectionRestored.
   /// </summary>
   private void RestoreSelection () 
   {
      mDataSet.UnSelectAll();
      mDataSet.SelectItems(mSelection);
      if (SelectionRestored != null) {
         SelectionRestored(this, new EventArgs());
      }
   }

   /// <summary>
   /// Raises SelectionChanged before reading mDataSet.Selection into mSelection.
   /// </summary>
   private void SaveSelection () 
   {
      if (SelectionChanged != null) {
         SelectionChanged(this, new EventArgs());
      }
      mSelection = mDataSet.Selection;
   }
}
