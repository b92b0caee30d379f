/*
 * Turns data-set entities into coloured line segments held in named per-sheet LineSegmentLists,
 * and sets up the Direct3D device states, transforms, resizing and teardown for the ART3DX
 * control. AddShapeToVB picks a colour and branches on the entity type, calling itself for
 * components, holes and sub-contours. It passes plain geometry to AddSegmentToVB and toolpaths to
 * AddToolpathSegmentToVB, which also ends in AddSegmentToVB. Open-contour start points gathered in
 * that pass are kept in m_AllOpenContourStartPts and later drawn as screen-space markers by
 * CreateOpenProfileMarkers. Device setup runs InitGraphics (render states, then light states), and
 * SetTransforms copies the matrices that SetViewports computes onto the device.
 */
#region Using

using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
// DirectX namespaces
using Microsoft.DirectX;
using System.Reflection;
using Direct3D = Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.Direct3D;
using ArtControlLibrary.DisplayComponent.VertexHandlers;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using Microsoft.Win32;
using Graphics = System.Drawing.Graphics;

using CaldaRen;
using ArtDataSet;
using CydeDor;
using SettingsData;
using Qios.DevSuite.Components;
    #endregion

namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    public partial class ART3DX : System.Windows.Forms.UserControl
    {

        #region my dev methods
        /// <summary>
        /// Adds one entity's outline and toolpaths to the current sheet's lists, calling itself for
        /// nested shapes; isSelected and scaleFactor are passed unchanged to every nested call.
        /// </summary>
        private void AddShapeToVB(ArtDataSet.Entity ent, bool isSelected, float scaleFactor)
        {
            // Debugger.Break only pauses when a debugger is attached; it does not return, so the
            // lines below still read ent.
            if (ent == null)
            {
                Debugger.Break();
            }

            Color bridgeColor = Globals.ColorBridges;
            Color currentColor;


            // Each sheet uses three lists keyed by name (worksheet, bridge, open contour), created
            // visible the first time that sheet is seen; the indexers below and in
            // CreateOpenProfileMarkers rely on them existing.
            if (!VertexBuffers.ContainsKey(Globals.GetWorkSheetName(ent.SheetNumber)))
            {
                LineSegmentList VB = VertexBuffers.AddNewLineSegmentList(Globals.GetWorkSheetName(ent.SheetNumber));
                VB.Visible = true;
            }

            if (!VertexBuffers.ContainsKey(Globals.GetBridgeName(ent.SheetNumber)))
            {
                LineSegmentList VB = VertexBuffers.AddNewLineSegmentList(Globals.GetBridgeName(ent.SheetNumber));
                VB.Visible = true;
            }

            if (!VertexBuffers.ContainsKey(Globals.GetOpenContourName(ent.SheetNumber)))
            {
                LineSegmentList VB = VertexBuffers.AddNewLineSegmentList(Globals.GetOpenContourName(ent.SheetNumber));
                VB.Visible = true;
            }
          
            if (ent.IsOutsideShape)
            {
                // Outside shapes and holes or inner shapes get separate colour pairs, each with
                // its own selected variant.
                currentColor = (isSelected) ? Globals.ColorSelectedExternalShape : Globals.ColorExternalShape;
            }
            else
            {
                currentColor = (isSelected) ? Globals.ColorSelectedInternalShape : Globals.ColorInternalShape;
            }

            // A CustomShapeColor property, when present, replaces the chosen colour even for a
            // selected shape; a Color value is used as is and a string goes through
            // Color.FromName, so "Red" gives Color.Red.
            object colorPropVal = ent.PropertyGetValIfExist("CustomShapeColor", true);

            if (colorPropVal is Color)
            {
                currentColor = (Color)colorPropVal;
            }
            else if (colorPropVal is string)
            {
                currentColor = Color.FromName(colorPropVal.ToString());
            }

            LineSegmentList glines = VertexBuffers[Globals.GetWorkSheetName(ent.SheetNumber)];
            LineSegmentList bridgeGlines = VertexBuffers[Globals.GetBridgeName(ent.SheetNumber)];//bridges are stored as holding the same layer name
            // The outline region is keyed by layer and entity ID; toolpath regions below use the
            // same ID with cToolpathTag appended, so outline and toolpath segments of one entity
            // get different keys.
            glines.BeginLayerRegion(ent.Layer, ent.EntityID.ToString());

            // For a complex shape the components are drawn first, each opening its own region, and
            // only then is this entity's toolpath region opened for its additional toolpaths.
            if (ent is IComplexShape)
            {
                IComplexShape cShape = ent as IComplexShape;

                foreach (ArtDataSet.Entity compEnt in cShape.ComponentShapes)
                {
                    AddShapeToVB(compEnt, isSelected, scaleFactor);
                }

                // EntityID + cToolpathTag concatenates the number and the tag, giving the same key
                // form as ToString() + cToolpathTag in the open-contour branch.
                glines.BeginLayerRegion(ent.Layer, ent.EntityID + cToolpathTag);
                // The bridge list region uses the plain entity ID, the same key as the outline
                // region on the worksheet list.
                bridgeGlines.BeginLayerRegion(ent.Layer, ent.EntityID.ToString()); //create regions for additional toolpaths/bridges so that when regions of toolpaths are cleared, bridges also go

                currentColor = Globals.ColorComplexShape;

                foreach (ToolPath additionalSegment in cShape.AdditionalToolpaths)
                {
                    AddToolpathSegmentToVB(bridgeColor, currentColor, glines, bridgeGlines, additionalSegment, ent.EntityID, ent.Layer, scaleFactor);
                }
            }
            else if (typeof(OpenContour).IsInstanceOfType(ent))
            {
                // An open contour with no segments returns here, before any start point is
                // recorded or any toolpath region is opened.
                List<CydeDor.DSegment2D> shapeSegments = new List<CydeDor.DSegment2D>(ent.Segments);

                if (shapeSegments.Count == 0)
                {
                    return;
                }

                foreach (CydeDor.DSegment2D seg in shapeSegments)
                {
                    AddSegmentToVB(glines, seg, currentColor, ent.EntityID, ent.Layer, scaleFactor);
                }

                //'---- Highlight first point of open contour
                CydeDor.DPoint2D p = shapeSegments[0].P1;
                // The start marker position is the first segment's P1, with that segment's Z1 as
                // depth.
                Vector3 OpenProfileStartPt = new Vector3((float)p.X, (float)p.Y, (float)shapeSegments[0].Z1);

                // Start points are stored per sheet, then per layer name, and both levels are
                // created on demand; points are only appended here.
                if (m_AllOpenContourStartPts.ContainsKey(ent.SheetNumber) == false)
                {
                    this.m_AllOpenContourStartPts.Add(ent.SheetNumber, new Dictionary<string, List<Vector3>>());
                }

                if (m_AllOpenContourStartPts[ent.SheetNumber].ContainsKey(ent.Layer) == false)
                {
                    this.m_AllOpenContourStartPts[ent.SheetNumber].Add(ent.Layer, new List<Vector3>());
                }

                this.m_AllOpenContourStartPts[ent.SheetNumber][ent.Layer].Add(OpenProfileStartPt);

                currentColor = Globals.ColorToolPath;
                // Open-contour toolpaths are drawn in the toolpath colour, replacing the shape
                // colour used for the outline above.
                glines.BeginLayerRegion(ent.Layer, ent.EntityID.ToString() + cToolpathTag);
                bridgeGlines.BeginLayerRegion(ent.Layer, ent.EntityID.ToString());

                foreach (ToolPath segment in ((OpenContour)ent).GetLinearToolPaths())
                {
                    AddToolpathSegmentToVB(bridgeColor, currentColor, glines, bridgeGlines, segment, ent.EntityID, ent.Layer, scaleFactor);
                }
            }
            else if (typeof(ClosedShape).IsInstanceOfType(ent))
            {
                // Outline segments are added before the recursive calls for holes and open
                // sub-contours, so they land in this entity's region before those calls open their
                // own regions.
                List<CydeDor.DSegment2D> shapeSegments = new List<CydeDor.DSegment2D>(ent.Segments);

                foreach (CydeDor.DSegment2D seg in shapeSegments)
                {
                    AddSegmentToVB(glines, seg, currentColor, ent.EntityID, ent.Layer, scaleFactor);
                }

                ClosedShape shape = (ClosedShape)ent;

                foreach (ArtDataSet.ClosedShape hole in shape.Holes)
                {
                    AddShapeToVB(hole, isSelected, scaleFactor);
                }

                foreach (ArtDataSet.OpenContour osub in shape.OpenContours)
                {
                    AddShapeToVB(osub, isSelected, scaleFactor);
                }

                // Because holes and sub-contours have opened regions of their own, this entity's
                // toolpath region is begun only after them.
                glines.BeginLayerRegion(ent.Layer, ent.EntityID + cToolpathTag);
                bridgeGlines.BeginLayerRegion(ent.Layer, ent.EntityID.ToString()); //create regions for additional toolpaths/bridges so that when regions of toolpaths are cleared, bridges also go

                currentColor = Globals.ColorToolPath;

                // Closed toolpaths, fills and thread mills are all drawn the same way through
                // AddToolpathSegmentToVB, in that order.
                foreach (ArtDataSet.ClosedToolPath closedTP in shape.GetClosedToolPaths())
                {
                    AddToolpathSegmentToVB(bridgeColor, currentColor, glines, bridgeGlines, closedTP, ent.EntityID, ent.Layer, scaleFactor);
                }

                foreach (ArtDataSet.Engraving fill in shape.GetFills())
                {
                    AddToolpathSegmentToVB(bridgeColor, currentColor, glines, bridgeGlines, fill, ent.EntityID, ent.Layer, scaleFactor);
                }

                foreach (ArtDataSet.ThreadMill threadMill in shape.GetThreadMills())
                {
                    AddToolpathSegmentToVB(bridgeColor, currentColor, glines, bridgeGlines, threadMill, ent.EntityID, ent.Layer, scaleFactor);
                }
            }
            else
            {
                // Any other entity type throws, after the outline region for it has already been
                // begun.
                throw new ArgumentException("shape is of unexpected type");
            }
        }

        /// <summary>
        /// Draws one toolpath either as a drill marker or as its bridges, its link path to the next
        /// closed toolpath, and its machine segments from ControllerTools.
        /// </summary>
        private void AddToolpathSegmentToVB(
            Color bridgeColor,
            Color currentColor,
            LineSegmentList glines,
            LineSegmentList bridgeGlines,
            ArtDataSet.ToolPath segment, 
            int entityID,
            string layer,
            float scaleFactor)
        {
            ArtDataSet.LinearToolPath linearToolPath = segment as ArtDataSet.LinearToolPath;
            // A ToolPath is used directly as its list of 2D segments.
            List<CydeDor.DSegment2D> pathSegments = segment;
            bool isDrillPoint = false;

            try
            {
                // Drill detection checks only whether the tool's type has a property named after
                // IsDrillingTool, not what that property holds; a null Strategy or MainTool leads
                // to the catch below and counts as not a drill.
                if (linearToolPath != null)
                {
                    isDrillPoint = linearToolPath.Strategy.MainTool.GetType().GetProperty(SettingsData.Toolpathing.ToolParameter.IsDrillingTool.Name) != null;
                }
            }
            catch (NullReferenceException)
            {
                isDrillPoint = false;
            }

            // If that check fails, a path of exactly one zero-length segment is still treated as a
            // drill point.
            if (!isDrillPoint && pathSegments.Count == 1 && pathSegments[0].P1 == pathSegments[0].P2)
            {
                isDrillPoint = true;
            }

            //drill points are shown as a circle of the tool's size with a cross
            if (isDrillPoint && pathSegments.Count > 0)
            {
                // The marker radius is half the tool's cut width, so a cut width of 6 gives radius
                // 3; with no cut width, or any exception (including a non-linear toolpath with no
                // tool), it stays 1.0.
                double radius = 1.0;

                try
                {
                    object cutWidth = SettingsData.Toolpathing.ToolParameter.GetPropertyValue(linearToolPath.Strategy.MainTool, SettingsData.Toolpathing.ToolParameter.CutWidth.Name, typeof(double));

                    if (cutWidth != null)
                    {
                        radius = (double)cutWidth / 2.0;
                    }
                }
                catch
                {
                    radius = 1.0;
                }

                double centreX = pathSegments[0].P1.X;
                double centreY = pathSegments[0].P1.Y;
                CydeDor.DPoint2D left = new CydeDor.DPoint2D(centreX - radius, centreY);
                CydeDor.DPoint2D right = new CydeDor.DPoint2D(centreX + radius, centreY);

                // Two arcs between the same left and right points with opposite bulge signs lie on
                // either side of the horizontal diameter and together draw the circle.
                AddSegmentToVB(glines, new CydeDor.DArc2D(left, right, 1.0), currentColor, entityID, layer, scaleFactor);
                AddSegmentToVB(glines, new CydeDor.DArc2D(left, right, -1.0), currentColor, entityID, layer, scaleFactor);

                // Dividing by √2 puts the cross ends on the circle at 45°: radius 3 gives an
                // offset of about 2.121, and √(2.121² + 2.121²) ≈ 3.
                double crossOffset = radius / Math.Sqrt(2.0);
                AddSegmentToVB(glines, new CydeDor.DLine2D(centreX + crossOffset, centreY + crossOffset, centreX - crossOffset, centreY - crossOffset), currentColor, entityID, layer, scaleFactor);
                AddSegmentToVB(glines, new CydeDor.DLine2D(centreX + crossOffset, centreY - crossOffset, centreX - crossOffset, centreY + crossOffset), currentColor, entityID, layer, scaleFactor);
                // A drill point shows only its marker; its bridges, link path and controller data
                // are not drawn.
                return;
            }

            if (linearToolPath != null)
            {
                // Each bridge index is passed to ShowBridge with the bridge list and bridge
                // colour, counting down from the last index.
                for (int i = linearToolPath.Bridges.Count - 1; i >= 0; i--)
                {
                    ShowBridge(bridgeGlines, linearToolPath, i, bridgeColor, layer);
                }

                ClosedToolPath currentClosedTP = segment as ClosedToolPath;

                // Only a closed toolpath whose NextLink and LinkPath are both set draws its link
                // path, in the toolpath colour on the worksheet list.
                if (currentClosedTP != null && currentClosedTP.NextLink != null && currentClosedTP.NextLink.LinkPath != null)
                {
                    foreach (CydeDor.DSegment2D seg in currentClosedTP.NextLink.LinkPath)
                    {
                        AddSegmentToVB(glines, seg, currentColor, entityID, layer, scaleFactor);
                    }
                }
            }

            // GetToolpathData takes the worksheet thickness and returns rows of SegmentInfo; rows
            // whose CurrentSegment is null are skipped.
            foreach (IList<DataTools.SegmentInfo> segmentListRow in DataTools.ControllerTools.GetToolpathData(segment, Globals.WorkSheetThickness))
            {
                foreach (DataTools.SegmentInfo row in segmentListRow)
                {
                    //Show the toolpath
                    if (row.CurrentSegment != null)
                    {
                        AddSegmentToVB(glines, row.CurrentSegment, currentColor, entityID, layer, scaleFactor);
                    }
                }
            }
        }


        /// <summary>
        /// Rebuilds the open-contour marker list for sheet id: the list is cleared first, then a
        /// small octagon is added around the projected start point of each open contour on a
        /// visible layer.
        /// </summary>
        private void CreateOpenProfileMarkers(
            Dictionary<int, Dictionary<string, List<Vector3>>> AllOpenContourStartPts,
            int id,
            SafeDictionary<string, ArtDataSet.Layer> LayerSet) //this method doesn't scale these things
        {
            LineSegmentList glines = VertexBuffers[Globals.GetOpenContourName(id)];

            glines.Clear();

            LineSegment line = null;

            // A sheet with no recorded start points is left with an empty marker list.
            if (AllOpenContourStartPts.ContainsKey(id))
            {
                Color blue = Globals.ColorOpenCountour;

                foreach (KeyValuePair<string, List<Vector3>> OpenContourStartPts in AllOpenContourStartPts[id])
                {
                    //skip layers that don't exist
                    if (!LayerSet.ContainsKey(OpenContourStartPts.Key))
                    {
                        // Layers missing from LayerSet are skipped, and layers that are not
                        // visible are skipped rather than added hidden.
                        continue;
                    }

                    if (LayerSet[OpenContourStartPts.Key].Visible == true)
                    {
                        foreach (Vector3 StartPt in OpenContourStartPts.Value)
                        {
                            // Project maps the world point to screen coordinates and the lines use
                            // Transformed vertices, so the marker keeps the same pixel size at any
                            // zoom.
                            Vector3 start = Project(StartPt);
                            // The eight edges run through (1,2), (2,1), (2,−1), (1,−2), (−1,−2),
                            // (−2,−1), (−2,1), (−1,2) around the projected point and back to the
                            // first, an octagon 4 units across.
                            line = new LineSegment(VertexType.Transformed, new Vector3(start.X + 1, start.Y + 2, 0), new Vector3(start.X + 2, start.Y + 1, 0), new Vector3(), blue);
                            glines.Add(OpenContourStartPts.Key.ToString(), line, true);

                            line = new LineSegment(VertexType.Transformed, new Vector3(start.X + 2, start.Y + 1, 0), new Vector3(start.X + 2, start.Y - 1, 0), new Vector3(), blue);
                            glines.Add(OpenContourStartPts.Key.ToString(), line, true);

                            line = new LineSegment(VertexType.Transformed, new Vector3(start.X + 2, start.Y - 1, 0), new Vector3(start.X + 1, start.Y - 2, 0), new Vector3(), blue);
                            glines.Add(OpenContourStartPts.Key.ToString(), line, true);

                            line = new LineSegment(VertexType.Transformed, new Vector3(start.X + 1, start.Y - 2, 0), new Vector3(start.X - 1, start.Y - 2, 0), new Vector3(), blue);
                            glines.Add(OpenContourStartPts.Key.ToString(), line, true);

                            line = new LineSegment(VertexType.Transformed, new Vector3(start.X - 1, start.Y - 2, 0), new Vector3(start.X - 2, start.Y - 1, 0), new Vector3(), blue);
                            glines.Add(OpenContourStartPts.Key.ToString(), line, true);

                            line = new LineSegment(VertexType.Transformed, new Vector3(start.X - 2, start.Y - 1, 0), new Vector3(start.X - 2, start.Y + 1, 0), new Vector3(), blue);
                            glines.Add(OpenContourStartPts.Key.ToString(), line, true);

                            line = new LineSegment(VertexType.Transformed, new Vector3(start.X - 2, start.Y + 1, 0), new Vector3(start.X - 1, start.Y + 2, 0), new Vector3(), blue);
                            glines.Add(OpenContourStartPts.Key.ToString(), line, true);

                            line = new LineSegment(VertexType.Transformed, new Vector3(start.X - 1, start.Y + 2, 0), new Vector3(start.X + 1, start.Y + 2, 0), new Vector3(), blue);
                            glines.Add(OpenContourStartPts.Key.ToString(), line, true);

                        }//for
                    }//Display open contours
                }//for
            }//if
        }

        /// <summary>
        /// Pieces of a polysegment are drawn in the colour passed in.
        /// </summary>
        public void AddSegmentToVB(LineSegmentList glines, CydeDor.DSegment2D segment, Color currentColor, int entityID, string layer, float scaleFactor)
        {
            // A segment that also enumerates segments is split, and each piece is drawn in the
            // same colour and on the same layer.
            if (segment is IEnumerable<CydeDor.DSegment2D>) //this is a polysegment
            {
                foreach (CydeDor.DSegment2D segmentPiece in (IEnumerable<CydeDor.DSegment2D>)segment)
                {
                    AddSegmentToVB(glines, segmentPiece, currentColor, entityID, layer, scaleFactor);
                }

                return;
            }

            // A layer name not found in LayerSet leaves LayerData null, and the segment is then
            // added as visible.
            Layer LayerData = null;

            if (LayerSet.LayerSet.ContainsKey(layer))
            {
                LayerData = LayerSet.LayerSet[layer];
            }

            CydeDor.DArc2D arc = segment as CydeDor.DArc2D;

            // Arcs that bow too little are drawn as a straight chord: with scaleFactor 1 the limit
            // is 0.00037, so an arc with chord 1 and bulge 0.0001 (product 0.0001) becomes a line,
            // while chord 10 with the same bulge (0.001) stays an arc.
            if (arc != null && Math.Abs(arc.Bulge)*CydeDor.DPoint2D.Distance(segment.P1, segment.P2) > 0.37*scaleFactor*0.001)
            {
                // Arcs above the limit take AddArcSegmentToVB when |bulge| exceeds 0.001 and
                // AddArcSegmentToVBWithDXF otherwise; chord 10 with bulge 0.0001 takes the second
                // path.
                if (Math.Abs(arc.Bulge) > 0.001)
                {
                    AddArcSegmentToVB(glines, arc, currentColor, layer, LayerData != null ? LayerData.Visible : true);
                }
                else
                {
                    AddArcSegmentToVBWithDXF(glines, arc, currentColor, layer, LayerData != null ? LayerData.Visible : true);
                }
            }
            else
            {
                // Straight segments keep their own start and end depths Z1 and Z2 and use Absolute
                // vertices, unlike the screen-space markers.
                LineSegment lineSegment = new LineSegment(VertexType.Absolute, new Vector3((float)segment.P1.X, (float)segment.P1.Y, (float)segment.Z1), new Vector3((float)segment.P2.X, (float)segment.P2.Y, (float)segment.Z2), new Vector3(), currentColor);
                glines.Add(layer, lineSegment, LayerData != null ? LayerData.Visible : true);
            }
        }

        #endregion

        #region ART3DX Events

        /// <summary>
        /// called after entity datachanged
        /// </summary>
        private void EntityDataChanged(object sender, DatabaseChangedEventArgs e)
        {
            // Only sets the flag; no redraw is started here.
            DataSetDataChanged = true;
        }
        #endregion

        #region My Dev (other)

        /// <summary>
        /// This function initializes all the rendering device states.  
        /// It is called once at startup and each time after the device is reset..
        /// </summary>
        /// <returns></returns>
        bool SetRenderStates()
        {
            try
            {
                if (m_pDevice != null)
                {
                    // With isWireFraming_During_Perspective set, depth testing is off in
                    // perspective mode and on in ortho; without it depth testing is always on.
                    m_pDevice.RenderState.ZBufferEnable = isWireFraming_During_Perspective ? !isInPerspectiveMode : true;

                    if (BackfaceCulling)
                    {
                        // Back-face culling drops counter-clockwise triangles; otherwise nothing
                        // is culled.
                        m_pDevice.RenderState.CullMode = Cull.CounterClockwise;
                    }
                    else
                    {
                        m_pDevice.RenderState.CullMode = Cull.None;
                    }

                    if ( WireFrame )
                    {
                        m_pDevice.RenderState.FillMode = FillMode.WireFrame;
                    }
                    else
                    {
                        m_pDevice.RenderState.FillMode = FillMode.Solid;
                    }

                    // Set rendering state
                    m_pDevice.RenderState.Lighting      = Lighting;
                    // White ambient, Gouraud shading, specular highlights and renormalised normals
                    // apply to all lit geometry.
                    m_pDevice.RenderState.Ambient       = System.Drawing.Color.White;
                    m_pDevice.RenderState.ShadeMode     = Microsoft.DirectX.Direct3D.ShadeMode.Gouraud;
                    m_pDevice.RenderState.SpecularEnable = true;
                    m_pDevice.RenderState.NormalizeNormals = true;

                    // Set texture state
                    m_pDevice.SamplerState[0].MagFilter = Microsoft.DirectX.Direct3D.TextureFilter.Linear;
                    // Linear magnification and minification filtering is set for texture stage 0
                    // only.
                    m_pDevice.SamplerState[0].MinFilter = Microsoft.DirectX.Direct3D.TextureFilter.Linear;

                    // Returns false when there is no device or Direct3D throws, and true once
                    // every state is set.
                    return true;
                }

                return false;
            }
            catch (DirectXException)
            {
                return false;
            }
        }
        /// <summary>
        /// This function sets up the render states buffer with the values that we want to use.  
        /// </summary>
        /// <returns></returns>
        bool SetLightStates()
        {
            try
            {
                if (m_pDevice != null)
                {
                    // Turn on the light
                    m_pDevice.Lights[0].DiffuseColor = ColorValue.FromColor(System.Drawing.Color.White);
                    // Light 0 is a white directional light along +Z; SetViewports later replaces
                    // its direction with the current view's light direction.
                    m_pDevice.Lights[0].SpecularColor = ColorValue.FromColor(System.Drawing.Color.White);

                    m_pDevice.Lights[0].Type = LightType.Directional;

                    m_pDevice.Lights[0].Direction = new Vector3(0.0f, 0.0f, 1.0f);
                    m_pDevice.Lights[0].Enabled = true;

                    m_pDevice.Lights[0].Update();
                    return true;
                }

                return false;
            }
            catch (DirectXException)
            {
                return false;
            }
        }
        /// <summary>
        /// Init the world, view, and projection matrices
        /// </summary>
        /// <returns></returns>
        bool SetViewports()
        {
            try
            {
                // Computes the world, view and projection matrices into fields without applying
                // them to the device; it uses m_pDevice without a null check, so callers check it
                // first, as SetTransforms does.
                Matrix tempMatrix;

                //WorldMatrix
                WorldMatrix = Matrix.RotationYawPitchRoll(WorldAngleY, WorldAngleX, WorldAngleZ);

                // setup view matrix
                ViewMatrix = m_CurrentView.GetViewMatrix();
                float xScaleFactor;
                float yScaleFactor;

                // setup projection matrix
                if (m_CurrentView.Perspective)
                {
                    // Perspective uses a 45° field of view and the control's aspect ratio, with
                    // the near plane raised to at least 1, so a ZNearPlane of 0.1 is used as 1.
                    tempMatrix = Matrix.PerspectiveFovRH((float)(Math.PI / 4.0), this.Width / (float)this.Height, (ZNearPlane < 1 ? 1 : ZNearPlane), ZFarPlane);
                }
                else //ortho
                {

                    // In ortho the shorter side spans the work-centre diameter and the longer side
                    // grows by the aspect ratio: an 800×400 control with radius 50 gives 200×100,
                    // and a zoom factor of 0.5 makes the view volume 100×50.
                    if (this.Width > this.Height)
                    {
                        yScaleFactor = m_CurrentView.ActiveWorkCentreRadius * 2.0f;
                        xScaleFactor = yScaleFactor * (this.Width / (float)this.Height);
                    }
                    else //height > width
                    {
                        xScaleFactor = m_CurrentView.ActiveWorkCentreRadius * 2.0f;
                        yScaleFactor = xScaleFactor * (this.Height / (float)this.Width);
                    }

                    tempMatrix = Matrix.OrthoRH(xScaleFactor * m_CurrentView.CurOrthoZoomFactor, yScaleFactor * m_CurrentView.CurOrthoZoomFactor, ZNearPlane, ZFarPlane);
                }

                ProjectionMatrix = tempMatrix;
                // The light direction follows the current view each time the matrices are rebuilt.
                m_pDevice.Lights[0].Direction = m_CurrentView.GetLightDirection();
                m_pDevice.Lights[0].Update();

                return true;
            }
            catch (DirectXException)
            {
                // On a DirectXException the matrix fields may already be partly updated when false
                // is returned.
                return false;
            }
        }
        /// <summary>
        /// This function sets up the view and projection matrix.
        /// </summary>
        /// <returns></returns>
        bool SetTransforms()
        {
            try
            {
                if (m_pDevice != null)
                {
                    //setViewports sets the WorldMatrix, ViewMatrix, ProjectionMatrix vars
                    SetViewports();
                    m_pDevice.Transform.World = WorldMatrix;
                    m_pDevice.Transform.View = ViewMatrix;
                    m_pDevice.Transform.Projection = ProjectionMatrix;

                    return true;
                }

                return false;
            }
            catch (DirectXException)
            {
                return false;
            }
        }
        /// <summary>
        /// sets up the render and light states of the device
        /// </summary>
        /// <returns></returns>
        private bool InitGraphics()
        {
            // Render states are set before light states, and the first failure stops setup with
            // false.
            if (!SetRenderStates())
            {
                return false;
            }
            if(!SetLightStates())
            {
                return false;
            }

            return true;
        }
        #endregion


        #region MY WINDOWS GENERATED STUFF

        /// <summary>
        /// Wires the control's Paint and Resize events and sets DPI-based scaling at 96 dpi.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ART3DX
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96.0F, 96.0F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "ART3DX";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.ART3DX_Paint);
            this.Resize += new System.EventHandler(this.ART3DX_Resize);
            this.ResumeLayout(false);
        }


        /// <summary>
        /// Fonts, the sprite, the snap finder, the view and all vertex buffers are released before
        /// the device itself; each field is nulled, so a second call skips it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (winFont != null)
            {
                winFont.Dispose();
                winFont = null;
            }
            if (textSprite != null)
            {
                textSprite.Dispose();
                textSprite = null;
            }
            if (largeWinFont != null)
            {
                largeWinFont.Dispose();
                largeWinFont = null;
            }
            if (miniWinFont != null)
            {
                miniWinFont.Dispose();
                miniWinFont = null;
            }
            if (snapFinder != null)
            {
                snapFinder.Dispose();
                snapFinder = null;
            }
            if (m_CurrentView != null)
            {
                m_CurrentView.Dispose();
                m_CurrentView = null;
            }
            ReleaseVertexBuffer(m_pVertexBufferDragBox);
            ReleaseVertexBuffer(m_pVertexBufferDragStartPoint);
            ReleaseVertexBuffer(m_pVertexBufferDragLine);
            ReleaseVertexBuffer(m_pVertexBufferWorkSheet);
            ReleaseVertexBuffer(m_pVertexBufferScreenPolyLine);
            ReleaseAll();
            if (m_pDevice != null)
            {
                m_pDevice.Dispose();
                m_pDevice = null;
            }

			// Only the components container depends on disposing; the Direct3D resources above are
			// released on both paths.
			if (disposing && components != null) 
			{
				components.Dispose();
			}
            
            base.Dispose(disposing);
        }

        /// <summary>
        /// ON FORM CLOSING
        /// </summary>
        private void ART3DX_OnClosing(object sender, FormClosingEventArgs e)
        {
        }

        #endregion MY WINDOWS GENERATED STUFF

        #region EGALACTIC STUFF
        /// <summary>
        /// ON PAINT
        /// </summary>
        private void ART3DX_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // While suspendRedraw is set, painting is skipped entirely.
            if (suspendRedraw)
            {
                return;
            }
            PaintDisplay(new RenderingEventArgs());
        }

        /// <summary>
        /// update the viewport and the view to the new size of the control
        /// </summary>
        private void ART3DX_Resize(object sender, System.EventArgs e)
        {
            if (suspendRedraw)
            {
                return;
            }

            // The new viewport keeps the old origin and depth range and takes the control's
            // current size; the viewport change, the new transforms and the view's resize notice
            // all happen under LockObj.
            if (m_pDevice != null && m_CurrentView != null)
            {
                lock (LockObj) 
                {
                    Viewport vp = m_pDevice.Viewport;
                    Viewport newVp = new Viewport();
                    newVp.X = vp.X;
                    newVp.Y = vp.Y;
                    newVp.MinZ = vp.MinZ;
                    newVp.MaxZ = vp.MaxZ;
                    newVp.Height = this.Height;
                    newVp.Width = this.Width;

                    m_pDevice.Viewport = newVp;
                    // SetTransforms recomputes the projection, so the aspect ratio and ortho
                    // extents match the new size.
                    SetTransforms();
                    m_CurrentView.ViewWasResized();
                }                
            }

            // A shallow repaint follows every resize not suppressed by suspendRedraw, even when
            // there is no device or view yet.
            PaintDisplay(new RenderingEventArgs(true, RenderEnum.Shallow));
        }
        #endregion

        #region Help Dialog Helper Methods

        //console commands for the help dialog
        static void SELECT_PLUGIN_SLOT() { SettingsData.Globals.Execute.Invoke(SettingsData.Globals.MdiParent, new object[] { "SELECT_PLUGIN_SLOT" }); }

        /// <summary>
        /// Like SELECT_PLUGIN_SLOT above, invokes the Execute method held in SettingsData.Globals
        /// on the MDI parent, passing the command name as its only argument.
        /// </summary>
        static void ART3DX_HELP() { SettingsData.Globals.Execute.Invoke(SettingsData.Globals.MdiParent, new object[] { "ART3DX_HELP" }); }

        #endregion

    }
}
