/*
 * Turns drawing entities and their toolpaths into per-sheet line lists for Direct3D, and sets up
 * the device's render states, light and transforms. AddEntityToVB walks an entity tree of complex
 * shapes, closed shapes with their holes and inner contours, and open contours. It opens a layer
 * region per entity and hands each toolpath to SelectToolpathChildObjectType, which draws drill
 * marks, bridges, link paths and cut segments. Both feed AddSegmentToVB, which splits composite
 * segments and chooses between straight and curved output. InitializeGraphics runs InitGraphics
 * then InitLighting, while SetTransforms recomputes the matrices through InitTransforms before
 * loading them into the device.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Windows.Forms;

using CaldaRen;
using ArtDataSet;
using SettingsData;
using SettingsData.Toolpathing;
using DataTools;

namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    public partial class ART3DX : UserControl
    {
        /// <summary>
        /// Adds one entity, and recursively its child entities, to the build line lists of its
        /// sheet. The entity's own region is opened first, so its outline segments land in it.
        /// Child calls open their own regions, and only afterwards is the parent's "Toolpath"
        /// region opened, which keeps toolpath geometry grouped apart from outlines. Any entity
        /// that is not a complex shape, open contour or closed shape ends in an ArgumentException.
        /// </summary>
        private void AddEntityToVB(ArtDataSet.Entity curEntity, bool isSelected, float scaleFactor)
        {
            if (curEntity == null) { System.Diagnostics.Debugger.Break(); }

            Color curBridgeColor = SettingsData.Globals.ColorBridges;
            
            VertexHandlers.LineSegmentList worksheetLines;
            // Each sheet needs three named lists: worksheet lines, bridges and open-contour marks.
            // They are created on the first entity of a sheet and made visible. The locals only
            // serve to set Visible; later code fetches the lists again by name.
            if (!m_BuildVertexBuffers.ContainsKey(SettingsData.Globals.GetWorkSheetName(curEntity.SheetNumber)))
            {
                worksheetLines = m_BuildVertexBuffers.AddNewLineSegmentList(SettingsData.Globals.GetWorkSheetName(curEntity.SheetNumber));
                worksheetLines.Visible = true;
            }
            VertexHandlers.LineSegmentList bridgesLines;
            if (!m_BuildVertexBuffers.ContainsKey(SettingsData.Globals.GetBridgeName(curEntity.SheetNumber)))
            {
                bridgesLines = m_BuildVertexBuffers.AddNewLineSegmentList(SettingsData.Globals.GetBridgeName(curEntity.SheetNumber));
                bridgesLines.Visible = true;
            }
            VertexHandlers.LineSegmentList contourLines;
            if (!m_BuildVertexBuffers.ContainsKey(SettingsData.Globals.GetOpenContourName(curEntity.SheetNumber)))
            {
                contourLines = m_BuildVertexBuffers.AddNewLineSegmentList(SettingsData.Globals.GetOpenContourName(curEntity.SheetNumber));
                contourLines.Visible = true;
            }



            // The colour is chosen in steps: outside versus inside shape, then the selected
            // variant, then an entity property override that wins if present.
            Color currentColor;
            //determine current drawing color:
            if (curEntity.IsOutsideShape)
            {
                currentColor = isSelected ? SettingsData.Globals.ColorSelectedExternalShape : SettingsData.Globals.ColorExternalShape;
            }
            else
            {
                currentColor = isSelected ? SettingsData.Globals.ColorSelectedInternalShape : SettingsData.Globals.ColorInternalShape;
            }
            // The override may be a Color or a string; a string goes through Color.FromName, and
            // any other type leaves the colour chosen above.
            object overrideColor = curEntity.PropertyGetValIfExist(ArtDataSet.Entity.PROPSTR_EntityDrawingColor, true);
            if (overrideColor is Color)
            {
                currentColor = (Color)overrideColor;
            }
            else if (overrideColor is string)
            {
                currentColor = Color.FromName(overrideColor.ToString());
            }

            // These lookups rely on the checks above having created any missing list for this
            // sheet.
            VertexHandlers.LineSegmentList worksheetVB = m_BuildVertexBuffers[SettingsData.Globals.GetWorkSheetName(curEntity.SheetNumber)];
            VertexHandlers.LineSegmentList bridgesVB = m_BuildVertexBuffers[SettingsData.Globals.GetBridgeName(curEntity.SheetNumber)];


            // The region key is the entity ID as text. The toolpath region for the same entity
            // appends "Toolpath" to that key, while the bridge list reuses the plain ID key.
            worksheetVB.BeginLayerRegion(curEntity.Layer, curEntity.EntityID.ToString());
            if (curEntity is ArtDataSet.IComplexShape)
            {
                //First go through all the complex shapes
                ArtDataSet.IComplexShape complexE = curEntity as ArtDataSet.IComplexShape;
                // A complex shape adds no outline segments of its own in this branch; its outline
                // comes from its component shapes, each drawn by a recursive call with the same
                // selection state.
                foreach (ArtDataSet.Entity e in complexE.ComponentShapes){
                    AddEntityToVB(e, isSelected, scaleFactor);
                }
                //mark beginning of toolpaths:
                worksheetVB.BeginLayerRegion(curEntity.Layer, curEntity.EntityID.ToString() + "Toolpath");
                bridgesVB.BeginLayerRegion(curEntity.Layer, curEntity.EntityID.ToString());
                // From here its toolpaths use the complex-shape colour, replacing any selection or
                // override colour chosen above.
                currentColor = SettingsData.Globals.ColorComplexShape;
                //the complexshape toolpath
                foreach (ToolPath path in complexE.AdditionalToolpaths)
                {
                    SelectToolpathChildObjectType(curBridgeColor, currentColor, worksheetVB, bridgesVB, path, curEntity.EntityID, curEntity.Layer,  scaleFactor);
                }
            }
            else if (typeof(ArtDataSet.OpenContour).IsInstanceOfType(curEntity))
            {
                foreach (CydeDor.DSegment2D curSegment in curEntity.Segments)
                {
                    AddSegmentToVB(worksheetVB, curSegment, currentColor, curEntity.EntityID, curEntity.Layer, scaleFactor);
                }
                // Reading Segments[0] requires the contour to have at least one segment. The first
                // point, with the first segment's Z1, is stored per sheet and per layer as the
                // position for a contour mark; the inner dictionary and list are created on first
                // use.
                CydeDor.DPoint2D zerothPoint = curEntity.Segments[0].P1;
                Vector3 contourText =  new Vector3((float)zerothPoint.X, (float)zerothPoint.Y, (float)curEntity.Segments[0].Z1);
                if (!m_BuildMeshPoints.ContainsKey(curEntity.SheetNumber)) m_BuildMeshPoints.Add(curEntity.SheetNumber, new Dictionary<string, List<Vector3>>());
                if (!m_BuildMeshPoints[curEntity.SheetNumber].ContainsKey(curEntity.Layer)) m_BuildMeshPoints[curEntity.SheetNumber].Add(curEntity.Layer, new List<Vector3>());
                m_BuildMeshPoints[curEntity.SheetNumber][curEntity.Layer].Add(contourText);
                
                //Set the toolPaths to the set color
                currentColor = SettingsData.Globals.ColorToolPath;
                //Start toolpathing
                worksheetVB.BeginLayerRegion(curEntity.Layer, curEntity.EntityID.ToString() + "Toolpath");
                bridgesVB.BeginLayerRegion(curEntity.Layer, curEntity.EntityID.ToString());

                OpenContour opencontour = (OpenContour)curEntity;
                foreach (ToolPath path in opencontour.GetToolPaths())
                {
                    SelectToolpathChildObjectType(curBridgeColor, currentColor, worksheetVB, bridgesVB, path, curEntity.EntityID, curEntity.Layer, scaleFactor);
                }
            }
            else if (typeof(ArtDataSet.ClosedShape).IsInstanceOfType(curEntity))
            {
                // The closed outline goes into the entity's own region before the holes and inner
                // contours are recursed into, so those children then open regions of their own.
                foreach (CydeDor.DSegment2D curSegment in curEntity.Segments)
                {
                    AddSegmentToVB(worksheetVB, curSegment, currentColor, curEntity.EntityID, curEntity.Layer, scaleFactor);
                }
                //First go through all the holes associated with this ClosedShape
                ArtDataSet.ClosedShape complexE = (ArtDataSet.ClosedShape)curEntity;
                // Holes and inner open contours inherit this shape's selection state, so their
                // colours follow the parent's selection.
                foreach (ArtDataSet.ClosedShape hole in complexE.Holes)
                {
                    AddEntityToVB(hole, isSelected, scaleFactor);
                }
                //Then the contours
                foreach (ArtDataSet.OpenContour opencontour in complexE.OpenContours)
                {
                    AddEntityToVB(opencontour, isSelected, scaleFactor);
                }
                //mark beginning of toolpaths:
                worksheetVB.BeginLayerRegion(curEntity.Layer, curEntity.EntityID.ToString() + "Toolpath");
                bridgesVB.BeginLayerRegion(curEntity.Layer, curEntity.EntityID.ToString());
                //All the toolpath
                currentColor = SettingsData.Globals.ColorToolPath;

                // Closed toolpaths are drawn first, then engraving fills; both share the toolpath
                // colour and go through the same drill-or-cut dispatch.
                foreach (ClosedToolPath closedToolPath in complexE.GetClosedToolPaths())
                {
                    SelectToolpathChildObjectType(curBridgeColor, currentColor, worksheetVB, bridgesVB, closedToolPath, curEntity.EntityID, curEntity.Layer, scaleFactor);
                }

                foreach (Engraving curEngraving in complexE.GetFills())
                {
                    SelectToolpathChildObjectType(curBridgeColor, currentColor, worksheetVB, bridgesVB, curEngraving, curEntity.EntityID, curEntity.Layer, scaleFactor);
                }
            }
            else
            {
                throw new ArgumentException("Unknown curEntity fed to drawEntityToDB");
            }
        }

        /// <summary>
        /// Draws one toolpath into the worksheet list, and its bridges into the bridge list. A path
        /// counts as drilling when its strategy's main tool type declares the drilling property or,
        /// failing that, when it is a single segment whose start equals its end. Drilling paths
        /// become a circle with a cross; all others become bridges, a link path and cut segments.
        /// </summary>
        private void SelectToolpathChildObjectType(Color bridgesColor,
                                                    Color color, 
                                                    VertexHandlers.LineSegmentList worksheetVB, 
                                                    VertexHandlers.LineSegmentList bridgesLineList, 
            ToolPath path, int entityID, string layer, float scaleFactor)
        {
            LinearToolPath curLinearToolPath = path as LinearToolPath;
            bool isDrillBit = false;
            try
            {
                // Detection only checks that the tool's runtime type has a property with the
                // drilling parameter's name, not its value. A missing Strategy or MainTool throws
                // NullReferenceException, which is read as not drilling.
                if (curLinearToolPath != null)
                    isDrillBit = curLinearToolPath.Strategy.MainTool.GetType().GetProperty(ToolParameter.IsDrillingTool.Name) != null;
            }
            catch (NullReferenceException)
            {
                isDrillBit = false;
            }
            if (!isDrillBit && path.Count == 1 && path[0].P1 == path[0].P2)
            {
                //our tool does not have the correct type info save, so
                //use elementary criteria for drilling toolpaths: one segment
                //only that has the same start and end point:
                isDrillBit = true;
            }
            // The Count check keeps path[0] from being read on an empty path; an empty drilling
            // path goes to the else branch instead.
            if (isDrillBit && path.Count > 0)
            {
                //draw two circles with their diameter equal to the strategy.MainTool:
                double cutWidth = 1.0;//Radius actually
                // The radius is half the tool's CutWidth, e.g. a width of 6 gives 3. Any failure,
                // including a non-linear path whose curLinearToolPath is null or a tool without
                // that parameter, falls back to a radius of 1.
                try
                {
                    cutWidth = ((double)ToolParameter.GetPropertyValue(curLinearToolPath.Strategy.MainTool,
                        ToolParameter.CutWidth.Name, typeof(double)))/2;
                }
                catch
                {
                    cutWidth = 1;
                }
                // The circle is centred on the first segment's start point. Left and right are the
                // ends of its horizontal diameter, e.g. centre (10, 5) with radius 3 gives (7, 5)
                // and (13, 5).
                double xmiddle = path[0].P1.X;
                double ymiddle = path[0].P1.Y;
                CydeDor.DPoint2D left = new CydeDor.DPoint2D(xmiddle - cutWidth, ymiddle);
                CydeDor.DPoint2D right = new CydeDor.DPoint2D(xmiddle + cutWidth, ymiddle);
                //draw two circles with this diameter
                AddSegmentToVB(worksheetVB, new CydeDor.DArc2D(left, right, 1.0), color, entityID, layer, scaleFactor);
                // The second arc joins the same two ends with the opposite bulge sign, so the pair
                // covers both halves of the circle.
                AddSegmentToVB(worksheetVB, new CydeDor.DArc2D(left, right, -1.0), color, entityID, layer, scaleFactor);
                //draw a cross over these two circles
                double rightTriSide = cutWidth / Math.Sqrt(2);

                // Dividing the radius by √2 puts the cross ends on the circle at 45°: radius 3
                // gives offsets of about 2.121, and 2.121² + 2.121² ≈ 9.
                AddSegmentToVB(worksheetVB, new CydeDor.DLine2D(xmiddle + rightTriSide, ymiddle + rightTriSide, xmiddle - rightTriSide, ymiddle - rightTriSide), color, entityID, layer, scaleFactor);
                AddSegmentToVB(worksheetVB, new CydeDor.DLine2D(xmiddle + rightTriSide, ymiddle - rightTriSide, xmiddle - rightTriSide, ymiddle + rightTriSide), color, entityID, layer, scaleFactor);
            }
            else
            {
                if (curLinearToolPath != null)
                {
                    // Bridges are added from the last index down to 0 into the bridge list, in the
                    // bridge colour and without scaleFactor.
                    for (int curBridgeIndex = curLinearToolPath.Bridges.Count - 1; curBridgeIndex >= 0; --curBridgeIndex)
                    {
                        AddBridgeToVB(bridgesLineList, curLinearToolPath, curBridgeIndex, bridgesColor, layer);
                    }
                    ClosedToolPath cltpath = path as ClosedToolPath;
                    // For a closed toolpath, the linking path to the next one is drawn in the
                    // toolpath colour, but only when both the link and its path exist.
                    if (cltpath != null && cltpath.NextLink != null && cltpath.NextLink.LinkPath != null)
                    {
                        foreach (CydeDor.DSegment2D segment in cltpath.NextLink.LinkPath)
                        {
                            AddSegmentToVB(worksheetVB, segment, color, entityID, layer, scaleFactor);
                        }
                    }
                }
                // GetToolpathData, given the worksheet thickness, returns groups of SegmentInfo;
                // entries with no CurrentSegment are skipped and the rest are drawn. This runs for
                // every non-drilling path, linear or not.
                foreach (IList<SegmentInfo> segInfoList in ControllerTools.GetToolpathData(path, SettingsData.Globals.WorkSheetThickness))
                {
                    foreach (SegmentInfo segInfo in segInfoList)
                    {
                        if (segInfo.CurrentSegment != null)
                        {
                            AddSegmentToVB(worksheetVB, segInfo.CurrentSegment, color, entityID, layer, scaleFactor);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the open-contour mark list for sheet curWS. The list is always cleared, then
        /// refilled only when OCLineSegments has an entry for that sheet. Points on layers missing
        /// from layerSet, or hidden there, are skipped. Each point is projected to the screen and
        /// outlined with Transformed segments, so the marks keep a fixed pixel size and reflect the
        /// view at the time of the call.
        /// </summary>
        private void DrawContourText(Dictionary<int, Dictionary<string, List<Vector3>>> OCLineSegments, int curWS, CaldaRen.IReadOnlyIndexedCollection<string, Layer> layerSet)
        {
            VertexHandlers.LineSegmentList glines = VertexBuffers[SettingsData.Globals.GetOpenContourName(curWS)];
            glines.Clear();
            VertexHandlers.LineSegment currentSegment = null;
            if (OCLineSegments.ContainsKey(curWS))
            {
                foreach (KeyValuePair<string, List<Vector3>> pair in OCLineSegments[curWS])
                {
                    if (!layerSet.ContainsKey(pair.Key) || !layerSet[pair.Key].Visible) continue;
                    foreach (Vector3 pos3d in pair.Value)
                    {
                        Vector3 vec = Project(pos3d);
                        // The eight segments trace a closed octagon around the projected point, at
                        // Z 0 and about four units across. It runs through (+1,+2), (+2,+1),
                        // (+2,-1), (+1,-2), (-1,-2), (-2,-1), (-2,+1) and (-1,+2), then back to
                        // the start.
                        currentSegment = new VertexHandlers.LineSegment(VertexHandlers.VertexType.Transformed, new Vector3(vec.X + 1, vec.Y + 2, 0), new Vector3(vec.X + 2, vec.Y + 1, 0), new Vector3(), SettingsData.Globals.ColorOpenCountour);
                        glines.Add(pair.Key, currentSegment, true);
                        currentSegment = new VertexHandlers.LineSegment(VertexHandlers.VertexType.Transformed, new Vector3(vec.X + 2, vec.Y + 1, 0), new Vector3(vec.X + 2, vec.Y - 1, 0), new Vector3(), SettingsData.Globals.ColorOpenCountour);
                        glines.Add(pair.Key, currentSegment, true);
                        currentSegment = new VertexHandlers.LineSegment(VertexHandlers.VertexType.Transformed, new Vector3(vec.X + 2, vec.Y - 1, 0), new Vector3(vec.X + 1, vec.Y - 2, 0), new Vector3(), SettingsData.Globals.ColorOpenCountour);
                        glines.Add(pair.Key, currentSegment, true);
                        currentSegment = new VertexHandlers.LineSegment(VertexHandlers.VertexType.Transformed, new Vector3(vec.X + 1, vec.Y - 2, 0), new Vector3(vec.X - 1, vec.Y - 2, 0), new Vector3(), SettingsData.Globals.ColorOpenCountour);
                        glines.Add(pair.Key, currentSegment, true);
                        currentSegment = new VertexHandlers.LineSegment(VertexHandlers.VertexType.Transformed, new Vector3(vec.X - 1, vec.Y - 2, 0), new Vector3(vec.X - 2, vec.Y - 1, 0), new Vector3(), SettingsData.Globals.ColorOpenCountour);
                        glines.Add(pair.Key, currentSegment, true);
                        currentSegment = new VertexHandlers.LineSegment(VertexHandlers.VertexType.Transformed, new Vector3(vec.X - 2, vec.Y - 1, 0), new Vector3(vec.X - 2, vec.Y + 1, 0), new Vector3(), SettingsData.Globals.ColorOpenCountour);
                        glines.Add(pair.Key, currentSegment, true);
                        currentSegment = new VertexHandlers.LineSegment(VertexHandlers.VertexType.Transformed, new Vector3(vec.X - 2, vec.Y + 1, 0), new Vector3(vec.X - 1, vec.Y + 2, 0), new Vector3(), SettingsData.Globals.ColorOpenCountour);
                        glines.Add(pair.Key, currentSegment, true);
                        currentSegment = new VertexHandlers.LineSegment(VertexHandlers.VertexType.Transformed, new Vector3(vec.X - 1, vec.Y + 2, 0), new Vector3(vec.X + 1, vec.Y + 2, 0), new Vector3(), SettingsData.Globals.ColorOpenCountour);
                        glines.Add(pair.Key, currentSegment, true);
                    }
                }
            }
        }

        //to manually mark segments in d3dvb from segments
        public void AddSegmentToVB(VertexHandlers.LineSegmentList glines,
            CydeDor.DSegment2D segment, Color currentColor, int entityID, string layer, float scaleFactor) 
        {
            // A composite segment is split into its parts. Every part is drawn in the colour that
            // was passed in.
            if (segment is System.Collections.Generic.IEnumerable<CydeDor.DSegment2D>)
            {
                foreach (CydeDor.DSegment2D seg in segment as System.Collections.Generic.IEnumerable<CydeDor.DSegment2D>)
                {
                    AddSegmentToVB(glines, seg, currentColor, entityID, layer, scaleFactor);
                }
                return;
            }
            //check if we have layer info for this segment
            ArtDataSet.Layer curLayer = null;
            // When the layer is unknown to the database, the segment is added as visible.
            if (database.LayerSet.ContainsKey(layer))
            {
                curLayer = database.LayerSet[layer];
            }
            CydeDor.DArc2D arc = segment as CydeDor.DArc2D;
            // An arc is drawn as a curve only when |Bulge| times its chord length exceeds 0.00037
            // × scaleFactor. With scaleFactor 1000 the limit is 0.37, so bulge 0.05 over a chord
            // of 10 (0.5) is curved, while bulge 0.1 over a chord of 2 (0.2) falls through to a
            // straight line between the ends.
            if (arc != null && (Math.Abs(arc.Bulge) * CydeDor.DPoint2D.Distance(segment.P1, segment.P2)) > 0.37 * scaleFactor * 0.001)
            {
                // Above a bulge of 0.001 the bulge form is used. A flatter arc reaches here only
                // over a long chord, e.g. bulge 0.0005 on a chord of 1000 gives 0.5 against 0.37,
                // and goes to AddArcToVB.
                if (Math.Abs(arc.Bulge) > 0.001)
                    AddBulgeToVB(glines, arc, currentColor, layer, curLayer != null ? curLayer.Visible : true);
                else
                    AddArcToVB(glines, arc, currentColor, layer, curLayer != null ? curLayer.Visible : true);

                return;
            }

            // Straight segments and flat arcs become one Absolute line from P1 at Z1 to P2 at Z2,
            // with double values narrowed to float.
            VertexHandlers.LineSegment newSegment = new VertexHandlers.LineSegment(VertexHandlers.VertexType.Absolute,
            new Microsoft.DirectX.Vector3((float)segment.P1.X, (float)segment.P1.Y, (float)segment.Z1),
            new Microsoft.DirectX.Vector3((float)segment.P2.X, (float)segment.P2.Y, (float)segment.Z2),
            new Microsoft.DirectX.Vector3(), currentColor);
            glines.Add(layer, newSegment, curLayer != null ? curLayer.Visible : true);
            return;
        }

        //D3D-Functions: ====================================================

        //Method to handle DatasetChanged Notifications
        private void DataSetEventHandler(object obj, ArtDataSet.DatabaseChangedEventArgs e)
        {
            // The event details are ignored; any change sets the flag.
            DataSetDataChanged = true; //this will cause the Graphics Display to be recreated in the next Redraw
        }


        //initial function: set render states
        private bool InitGraphics()
        {
            // Applies fill, depth, culling, lighting, shading and sampler states from the
            // control's properties. Returns false when there is no device or when DirectX throws,
            // so InitializeGraphics stops before lighting.
            try
            {
                if (m_pDevice != null)
                {
                    if (WireFrame)
                        m_pDevice.RenderState.FillMode = FillMode.WireFrame;
                    else
                        m_pDevice.RenderState.FillMode = FillMode.Solid;

                    m_pDevice.RenderState.ZBufferEnable = m_ZBufferEnabled;

                    // With BackfaceCulling on, faces wound counter-clockwise are skipped;
                    // otherwise both sides are drawn.
                    if (BackfaceCulling)
                        m_pDevice.RenderState.CullMode = Cull.CounterClockwise;
                    else
                        m_pDevice.RenderState.CullMode = Cull.None;

                    // Ambient and specular settings affect output only while Lighting is on;
                    // Gouraud shading interpolates colours across each triangle either way.
                    m_pDevice.RenderState.Lighting = this.Lighting;
                    m_pDevice.RenderState.Ambient = Color.White;
                    m_pDevice.RenderState.ShadeMode = ShadeMode.Gouraud;

                    m_pDevice.RenderState.SpecularEnable = true;

                    // Normalize normal vectors
                    m_pDevice.RenderState.NormalizeNormals = true;

                    // Turn on texture magnification and minification filtering
                    m_pDevice.SamplerState[0].MagFilter = TextureFilter.Linear;
                    m_pDevice.SamplerState[0].MinFilter = TextureFilter.Linear;

                    return true;
                }

                return false;
            }

            catch (DirectXException)
            {
                return false;
            }

        }

        //intialize lighting conditions
        private bool InitLighting()
        {
            // Sets light 0 as a white directional light pointing along +Z and enables it; Update
            // commits the changed settings to the device. InitTransforms later replaces this
            // direction with the current view's light direction.
            try
            {
                if (m_pDevice != null)
                {
                    //light source
                    m_pDevice.Lights[0].DiffuseColor = ColorValue.FromColor(Color.White);
                    m_pDevice.Lights[0].SpecularColor = ColorValue.FromColor(Color.White);
                    m_pDevice.Lights[0].Type = LightType.Directional;
                    m_pDevice.Lights[0].Direction = new Vector3(0, 0, 1);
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
        /// Recomputes the world, view and projection matrices from the control's angles, size and
        /// current view, and re-aims light 0. It reads m_pDevice without a null test, so it relies
        /// on the caller having checked the device, as SetTransforms does.
        /// </summary>
        private bool InitTransforms()
        {
            try
            {
                //worldmatrix holds user created rotation: 
                WorldMatrix = Matrix.RotationYawPitchRoll(
                        this.WorldAngleY,
                        this.WorldAngleX,
                        this.WorldAngleZ);
                
                ViewMatrix = m_CurrentView.GetViewMatrix();
                Matrix matProj;
                if (m_CurrentView.Perspective)
                {
                    // Perspective uses a 45° field of view, the control's aspect ratio and a near
                    // plane held at 1 or more; e.g. a ZNearPlane of 0.1 is raised to 1.
                    matProj =
                        Matrix.PerspectiveFovRH(
                        (float)Math.PI / 4,
                        (float)this.Width/(float)this.Height,
                        ZNearPlane < 1.0 ? 1.0f : ZNearPlane,
                        ZFarPlane);
                }
                else
                {
                    // The orthographic extent fits the work-centre diameter across the shorter
                    // side of the control and stretches the longer side by the aspect ratio. For
                    // example, 800×600 with radius 50 gives height 100 and width about 133.3, both
                    // then multiplied by CurOrthoZoomFactor. ZNearPlane is passed here unclamped.
                    float width; 
                    float height;
                    if (this.Width > this.Height)
                    {
                        height = m_CurrentView.ActiveWorkCentreRadius * 2;
                        width = height * ((float)this.Width / (float)this.Height);
                    }
                    else
                    {
                        width = m_CurrentView.ActiveWorkCentreRadius * 2;
                        height = width * ((float)this.Height / (float)this.Width);
                    }
                    matProj = Matrix.OrthoRH(width * m_CurrentView.CurOrthoZoomFactor,
                        height * m_CurrentView.CurOrthoZoomFactor,
                        ZNearPlane, ZFarPlane);
                }
                ProjectionMatrix = matProj;

                //update lighting direction depending on current view:
                m_pDevice.Lights[0].Direction = m_CurrentView.GetLightDirection();

                // The view supplies the light direction, replacing the +Z set in InitLighting;
                // Update commits it.
                m_pDevice.Lights[0].Update();
                return true;
            }
            catch (DirectXException)
            {
                return false;
            }
        }

        /// <summary>
        /// Refreshes the matrices through InitTransforms, whose result is not checked, and loads
        /// them into the device. Returns false without a device or on a DirectX exception.
        /// </summary>
        private bool SetTransforms()
        {
            try
            {
                if (m_pDevice != null)
                {                    
                    InitTransforms(); // update transformation variables for current view.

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
        /// Runs render-state setup, then lighting; the first false result stops the sequence and is
        /// returned.
        /// </summary>
        private bool InitializeGraphics()
        {
            if (!InitGraphics()) { return false; }

            if (!InitLighting()) { return false; }
            return true;
        }

        //===========================================================
    }
}
