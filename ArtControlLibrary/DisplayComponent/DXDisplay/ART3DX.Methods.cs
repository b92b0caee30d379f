/*
 * Keeps a Direct3D view for this control. It resets the view's fields to defaults and subscribes
 * two anonymous handlers. The CompleteInitialization handler builds the fixed line buffers once a
 * device exists, and the Rendering handler draws each frame: worksheet outlines, plugin passes,
 * the shared buffer dictionary, drag overlays, positioned meshes and selection handles, then
 * presents the frame. m_meshCoords maps meshes to world positions; the mesh methods edit it and
 * the frame handler reads it. InitializeUserVariables must run before InitDevice creates the
 * device. Each call to it subscribes fresh handlers without removing earlier ones.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using CaldaRen;
using System.Collections.Generic;
using ArtControlLibrary.DisplayComponent.VertexHandlers;
using System.Collections;

using SettingsData;
using ArtDataSet;
using ArtMessageBox;

namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    public partial class ART3DX : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Moves a mesh that is already registered and ignores unknown meshes, so it never adds an
        /// entry. The field writes change the stored MeshCoord object itself, which the compiler
        /// allows only because MeshCoord is a class.
        /// </summary>
        public void SetMeshCoord(Mesh mesh, float x, float y, float z)
        {
            if (m_meshCoords.ContainsKey(mesh))
            {
                m_meshCoords[mesh].X = x;
                m_meshCoords[mesh].Y = y;
                m_meshCoords[mesh].Z = z;
            }
        }

        /// <summary>
        /// Empties the mesh table. If PrimitiveCount is zero and no overlay is set, this also
        /// closes the frame block that draws drag lines, markers and selection handles, because
        /// that block requires at least one mesh.
        /// </summary>
        public void RemoveAllMeshEntities()
        {
            m_meshCoords.Clear();
        }

        /// <summary>
        /// Removing a mesh that is not in the table does nothing. Once removed, it is no longer
        /// drawn on the next frame.
        /// </summary>
        public void RemoveMesh(Mesh mesh)
        {
            if (m_meshCoords.ContainsKey(mesh))
                m_meshCoords.Remove(mesh);
        }

        /// <summary>
        /// Initializes the member variables that are tied to a particular view.
        /// </summary>
        public void InitializeUserVariables()
        {
            // set default parameters in presentation, graphics
            Active = true;
            // Every device resource starts as null. Anything that reads these fields before the
            // device and the CompleteInitialization handler have run must cope with null.
            m_pPresentParams = null;
            m_pDevice = null;
            m_pVertexBuffer = null;
            m_pVertexBufferDragStartPoint = null;
            m_pVertexBufferDragBox = null;
            m_pVertexBufferDragLine = null;
            m_pVertexBufferScreenPolyLine = null;
            m_pVertexBufferWorkSheet = null;
            m_pVertexDecl = null;
            m_pParentForm = null;
            CurrentDevice = null;
            m_pVertexData = null;
            m_pVertexDataDragStartPoint = null;
            m_pVertexDataDragBox = null;
            m_pVertexDataDragLine = null;
            m_pVertexDataScreenPolyLine = null;
            m_pVertexDataWorkSheet = null;
            currentView = new Graphics();
            // Hardware is only the default. InitDevice overwrites it with the device type from the
            // windowed settings.
            m_DeviceType = DeviceType.Hardware;
            m_pHandler = null;
            m_PMode = false;
            // +Y is the world up direction.
            m_WorldUpVector = new Vector3(0.0f, 1.0f, 0.0f);
            m_newDrawingLoaded = false;

            // set default parameters for 3D calculations -- user control
            WireFrame = true;
            BackfaceCulling = false;
            Lighting = false;
            WorldAngleX = 0.0f;
            WorldAngleY = 0.0f;
            WorldAngleZ = 0.0f;
            WorldMatrix = Matrix.Identity;
            PrimitiveCount = 0;
            CameraPositionX = 0.0f;
            CameraPositionY = 0.0f;
            CameraPositionZ = 0.0f;
            CameraTargetX = 0.0f;
            CameraTargetY = 0.0f;
            CameraTargetZ = 0.0f;
            // The near and far clip planes are 0.001 and 10000 world units, a range ratio of ten
            // million.
            ZNearPlane = 0.001f;
            ZFarPlane = 10000.0f;
            Paused = false;
            UpdateDisplay = false;
            m_pTimeDelta = new ArtControlLibrary.DisplayComponent.DXTiming.TimerType();

            // The LayerSet of this database is handed to the plugins, the start-marker rebuild and
            // the buffer dictionary on every frame.
            m_ArtTSDataBase = new ArtTSDataBase();

            // anything in the OnInitializeDevice() method that requires Device to be
            // non-null must be invoked inside this method
            CompleteInitialization += new EventHandler(new EventHandler(delegate (object sender, EventArgs e)
            {
                // do nothing if we're not running with a Direct3D device
                if (m_pDevice == null)
                    return;

                //default font settings for the gdi overlay; Arial, 10pt, not bold/italic
                try
                {
                    // This line runs only when a Direct3D device exists, because the handler
                    // returned above without one.
                    winFont = new System.Drawing.Font("Arial", 10.0F, FontStyle.Regular);

                }
                catch (ArgumentException)
                {
                    MessageBoxEx.Show(e.ToString(), "Gdi/Gdi+ Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                //if there are open work sheets, etc within database,...open them
                if (Globals.DisplayWorkSheetCount > 0)
                {
                    // The worksheet material supplies the sheet outline as a list of points of two
                    // or three doubles. If the material is null, bounds stays null and the outline
                    // array becomes empty.
                    SettingsData.Material workSheetMaterial = Globals.GetWorkSheetMaterial();
                    IList<double[]> bounds = null;
                    if (workSheetMaterial != null)
                        bounds = workSheetMaterial.GetSheetShape();

                    // An empty array is kept when there is no outline, so the draw call later
                    // receives a zero line count instead of reading missing points.
                    if (Globals.DisplayWorkSheetCount == 0 || bounds == null)
                        vertexDataWorkSheet = new CustomVertex.PositionColored[0];
                    else
                    {
                        // Every outline point becomes one line segment of two vertices, repeated
                        // for each displayed sheet. For example, a 4-point rectangle shown on 3
                        // sheets gives 4 * 2 * 3 = 24 vertices, or 12 lines.
                        vertexDataWorkSheet = new CustomVertex.PositionColored[bounds.Count * 2 * Globals.DisplayWorkSheetCount];
                        float xStart = 0f;
                        int vertexCounter = 0;

                        for (int i = 0; i < Globals.DisplayWorkSheetCount; i++)
                        {
                            // The polygon starts at the last point, so the first segment closes
                            // the outline. With points A, B, C, D the segments are D to A, A to B,
                            // B to C, C to D.
                            double[] tempPoint = bounds[bounds.Count - 1];
                            // A point with only two values gets z = 0. The sheet's x offset is
                            // added to every point.
                            Vector3 start = new Vector3(xStart + (float)tempPoint[0], (float)tempPoint[1], tempPoint.Length > 2 ? (float)tempPoint[2] : 0);
                            for (int p = 0; p < bounds.Count; p++)
                            {
                                vertexDataWorkSheet[vertexCounter].Position = start;
                                vertexDataWorkSheet[vertexCounter++].Color = Globals.ColorMaterialBounds.ToArgb();
                                tempPoint = bounds[p];

                                Vector3 end = new Vector3(xStart + (float)tempPoint[0], (float)tempPoint[1], tempPoint.Length > 2 ? (float)tempPoint[2] : 0);
                                vertexDataWorkSheet[vertexCounter].Position = end;
                                vertexDataWorkSheet[vertexCounter++].Color = Globals.ColorMaterialBounds.ToArgb();
                                start = end;
                            }

                            // Sheets are laid side by side along X. With a width of 100 and a gap
                            // of 10, sheet i starts at x = 110 * i.
                            xStart += (float)(Globals.WorkSheetWidth) + (float)(Globals.DisplayWorkSheetGap);
                        }
                    }

                    // create vertex buffer to encapsulate display of the material model
                    ReleaseVertexBuffer(m_pVertexBufferWorkSheet);
                    // If the outline is empty, the buffer is still sized at 8 vertices per sheet.
                    // Inside this branch the sheet count is positive, so the buffer is never
                    // created with zero size.
                    m_pVertexBufferWorkSheet = new VertexBuffer(typeof(CustomVertex.PositionColored), vertexDataWorkSheet.Length > 0 ? vertexDataWorkSheet.Length : 4 * 2 * Globals.DisplayWorkSheetCount, m_pDevice,
						Usage.WriteOnly, VertexFormats.Position | VertexFormats.Diffuse, Pool.Managed);
                    // The fill handler is attached to Created and is also called directly once
                    // with null arguments. The new buffer therefore gets its first contents now,
                    // and any later recreation goes through the event.
                    m_pVertexBufferWorkSheet.Created += new EventHandler(OnCreateVertexBufferWorkSheet);

                    m_pVertexDataWorkSheet = vertexDataWorkSheet;
                    OnCreateVertexBufferWorkSheet(m_pVertexBufferWorkSheet, null);
                    // The sheet properties are derived from the same vertex array, with the
                    // PositionColored stride, after the buffer has been filled.
                    CalculateWorkSheetProperties(vertexDataWorkSheet, CustomVertex.PositionColored.StrideSize);
                    // The view is switched to the sheet plan only after the sheet geometry exists.
                    m_CurrentView.Look_WorldPlanSheet();
                }

                // create vertex buffer to encapsulate the drag line in screen space
                vertexDataDragLine = new CustomVertex.TransformedColored[2];
                // Transformed vertices are screen positions with rhw 1, so this line skips the
                // world, view and projection transforms. Both ends are red.
                vertexDataDragLine[0].Position = new Vector4(0, 1.0f, 0, 1.0f);
                vertexDataDragLine[0].Color = Color.Red.ToArgb();
                vertexDataDragLine[1].Position = new Vector4(0, 0, 0, 1.0f);
                vertexDataDragLine[1].Color = Color.Red.ToArgb();

                // The old drag-line buffer is passed to ReleaseVertexBuffer before the field is
                // replaced.
                ReleaseVertexBuffer(m_pVertexBufferDragLine);
                m_pVertexBufferDragLine = new VertexBuffer(typeof(CustomVertex.TransformedColored), 2, m_pDevice,
                    Usage.WriteOnly, VertexFormats.Transformed | VertexFormats.Diffuse, Pool.Managed);
                m_pVertexBufferDragLine.Created += new EventHandler(OnCreateVertexBufferDragLine);

                m_pVertexDataDragLine = vertexDataDragLine;
                OnCreateVertexBufferDragLine(m_pVertexBufferDragLine, null);

                // create vertex buffer to encapsulate the drag marker in screen space
                vertexDataDragStartPoint = new CustomVertex.PositionColored[10];

                //top half
                vertexDataDragStartPoint[0].Position = new Vector3(0, 1, 0);
                // Ten PositionColored vertices form the five segments that the frame draws with a
                // count of 5. Unlike the drag line and box, these pass through the world
                // transforms.
                vertexDataDragStartPoint[0].Color = Color.Red.ToArgb();
                vertexDataDragStartPoint[1].Position = new Vector3(0, 0, 0);
                vertexDataDragStartPoint[1].Color = Color.Red.ToArgb();

                vertexDataDragStartPoint[2].Position = new Vector3(0, 1, 0);
                vertexDataDragStartPoint[2].Color = Color.Red.ToArgb();
                vertexDataDragStartPoint[3].Position = new Vector3(0, 0, 0);
                vertexDataDragStartPoint[3].Color = Color.Red.ToArgb();

                vertexDataDragStartPoint[4].Position = new Vector3(0, 1, 0);
                vertexDataDragStartPoint[4].Color = Color.Red.ToArgb();
                vertexDataDragStartPoint[5].Position = new Vector3(0, 0, 0);
                vertexDataDragStartPoint[5].Color = Color.Red.ToArgb();

                vertexDataDragStartPoint[6].Position = new Vector3(0, 1, 0);
                vertexDataDragStartPoint[6].Color = Color.Red.ToArgb();
                vertexDataDragStartPoint[7].Position = new Vector3(0, 0, 0);
                vertexDataDragStartPoint[7].Color = Color.Red.ToArgb();

                vertexDataDragStartPoint[8].Position = new Vector3(0, 1, 0);
                vertexDataDragStartPoint[8].Color = Color.Red.ToArgb();
                vertexDataDragStartPoint[9].Position = new Vector3(0, 0, 0);
                vertexDataDragStartPoint[9].Color = Color.Red.ToArgb();

                ReleaseVertexBuffer(m_pVertexBufferDragStartPoint);
                m_pVertexBufferDragStartPoint = new VertexBuffer(typeof(CustomVertex.PositionColored), 10, m_pDevice,
                    Usage.WriteOnly, VertexFormats.Diffuse | VertexFormats.Position, Pool.Managed);
                m_pVertexBufferDragStartPoint.Created += new EventHandler(OnCreateVertexBufferDragStartPoint);

                m_pVertexDataDragStartPoint = vertexDataDragStartPoint;
                OnCreateVertexBufferDragStartPoint(m_pVertexBufferDragStartPoint, null);

                // create vertex buffer to encapsulate the drag box in screen space
                vertexDataDragBox = new CustomVertex.TransformedColored[8];
                // The eight vertices are the four edges of a unit square: (0,1)-(0,0),
                // (0,0)-(1,0), (1,0)-(1,1) and (1,1)-(0,1). They are drawn as 4 lines in screen
                // space.
                vertexDataDragBox[0].Position = new Vector4(0, 1, 0, 1);
                vertexDataDragBox[0].Color = Color.Red.ToArgb();
                vertexDataDragBox[1].Position = new Vector4(0, 0, 0, 1);
                vertexDataDragBox[1].Color = Color.Red.ToArgb();

                vertexDataDragBox[2].Position = new Vector4(0, 0, 0, 1);
                vertexDataDragBox[2].Color = Color.Red.ToArgb();
                vertexDataDragBox[3].Position = new Vector4(1, 0, 0, 1);
                vertexDataDragBox[3].Color = Color.Red.ToArgb();

                vertexDataDragBox[4].Position = new Vector4(1, 0, 0, 1);
                vertexDataDragBox[4].Color = Color.Red.ToArgb();
                vertexDataDragBox[5].Position = new Vector4(1, 1, 0, 1);
                vertexDataDragBox[5].Color = Color.Red.ToArgb();

                vertexDataDragBox[6].Position = new Vector4(1, 1, 0, 1);
                vertexDataDragBox[6].Color = Color.Red.ToArgb();
                vertexDataDragBox[7].Position = new Vector4(0, 1, 0, 1);
                vertexDataDragBox[7].Color = Color.Red.ToArgb();

                ReleaseVertexBuffer(m_pVertexBufferDragBox);
                m_pVertexBufferDragBox = new VertexBuffer(typeof(CustomVertex.TransformedColored), 8, m_pDevice,
                    Usage.WriteOnly, VertexFormats.Transformed | VertexFormats.Diffuse, Pool.Managed);
                m_pVertexBufferDragBox.Created += new EventHandler(OnCreateVertexBufferDragBox);

                m_pVertexDataDragBox = vertexDataDragBox;
                OnCreateVertexBufferDragBox(m_pVertexBufferDragBox, null);
            }));

            // called by OnPaintDisplay
            Rendering += new EventHandler<RenderingEventArgs>(delegate (object sender, RenderingEventArgs e)
            {
                // With no worksheets, the frame returns before clearing, so nothing is drawn and
                // nothing is presented.
                if (SettingsData.Globals.WorksheetManager.GetWorkSheets().Count == 0)
                    return;

                // The clear happens before BeginDrawingScene. If the scene cannot begin, nothing
                // else in the frame runs.
                ClearDevice(BackgroundColor);

                if (BeginDrawingScene())
                {
                    // set rendering state back to known parameters
                    EnableZBuffer(true);
                    // The device and view state are restored each frame because plugins, overlays
                    // and mesh drawing change transforms, lighting and materials.
                    SetDevice();
                    SetView();

                    // A shallow render with no selection box resets the selection readout to
                    // zeros.
                    if (e.RenderType == RenderEnum.Shallow && !DrawSelectionBox)
                        Globals.ShowSelectionInformation(0, 0, 0);

                    // The highlighted screen polyline is reread from ScreenPolyLineSegments on
                    // every frame while highlighting is on.
                    if (HighlightingSegment)
                        ReadScreenPolyLine(ScreenPolyLineSegments);

                    // The start markers are rebuilt only when they are shown and their data has
                    // been flagged as changed, so unchanged markers cost nothing per frame.
                    if (ShowStartPointMarkers && StartPointMarkersDataChanged)
                        RegenerateStartPointMarkersVB(StartPoints, Globals.WorkSheet, m_ArtTSDataBase.LayerSet);
                   
                    DrawWorkSheetWorldUse();

                    // Lighting is turned off so the diffuse vertex colours of the line buffers
                    // show unchanged.
                    m_pDevice.RenderState.Lighting = false;
                    
                    if (BeginRenderPlugin != null)
                    {
                        try
                        {
                            // slight Z translation assures rendering occurs after the drawing has been rendered
                            m_pDevice.RenderState.DepthBias = 1.0f;
                            // The plugin draws with a depth bias of 1, and the bias is set back to
                            // 0 right after the call returns normally.
                            BeginRenderPlugin(this, new RenderModuleEventArgs(m_pDevice, m_ArtTSDataBase.LayerSet.Values));
                            m_pDevice.RenderState.DepthBias = 0.0f;
                        }
                        catch
                        {
                            throw;
                        }
                    }

                    // draw the workSheet model
                    if (ShowWorkSheets && Globals.DisplayWorkSheetCount > 0)
                    {
                        // Worksheet outlines are drawn only while ShowWorkSheets is set and at
                        // least one sheet is displayed.
                        m_pDevice.SetStreamSource(0, m_pVertexBufferWorkSheet, 0);
                        m_pDevice.VertexFormat = VertexFormats.Position | VertexFormats.Diffuse;
                        try
                        {
                            // The line count is the vertex count halved, so 24 vertices give 12
                            // lines. An InvalidCallException is swallowed so the rest of the frame
                            // still draws.
                            m_pDevice.DrawPrimitives(PrimitiveType.LineList, 0, vertexDataWorkSheet.Length / 2);
                        }
                        catch (InvalidCallException)
                        {
                            // handle in rendering plugin; probably rendering a dead list
                        }
                    }

                    // hide the buffers of every work sheet, then show those of the current one
                    string key = null;
                    // The worksheet, bridge, open-contour and start-marker buffers of every sheet
                    // are hidden first. The ContainsKey checks let sheets without some of these
                    // buffers pass.
                    foreach (int workSheet in Globals.GetWorkSheets())
                    {
                        key = Globals.GetWorkSheetName(workSheet);
                        if (VertexBuffers.ContainsKey(key))
                            VertexBuffers[key].Visible = false;
                        key = Globals.GetBridgeName(workSheet);
                        if (VertexBuffers.ContainsKey(key))
                            VertexBuffers[key].Visible = false;
                        key = Globals.GetOpenContourName(workSheet);
                        if (VertexBuffers.ContainsKey(key))
                            VertexBuffers[key].Visible = false;
                        key = Globals.GetStartPointMarkerName(workSheet);
                        if (VertexBuffers.ContainsKey(key))
                            VertexBuffers[key].Visible = false;
                    }

                    if (RenderOverlay != null)
                    {
                        // World and material are saved around the overlay callback and put back
                        // afterwards. The depth buffer is then cleared to 1.0 (the flags name only
                        // the Z buffer), so later drawing is not hidden by the overlay's depth.
                        Matrix savedWorld = m_pDevice.Transform.World;
                        Microsoft.DirectX.Direct3D.Material savedMaterial = m_pDevice.Material;
                        RenderOverlay(this, null);
                        m_pDevice.RenderState.Lighting = false;
                        m_pDevice.Transform.World = savedWorld;
                        m_pDevice.Material = savedMaterial;
                        m_pDevice.Clear(ClearFlags.ZBuffer, Color.Black, 1f, 10);
                    }

                    // Unlike the hiding loop, these lookups have no ContainsKey guard, so the
                    // current sheet's worksheet, bridge and open-contour entries must already
                    // exist.
                    VertexBuffers[Globals.GetWorkSheetName(Globals.WorkSheet)].Visible = true;
                    VertexBuffers[Globals.GetBridgeName(Globals.WorkSheet)].Visible = true;
                    VertexBuffers[Globals.GetOpenContourName(Globals.WorkSheet)].Visible = true;
                    // The start-marker entry is looked up only when markers are shown, so it is
                    // needed only in that case.
                    if (ShowStartPointMarkers)
                        VertexBuffers[Globals.GetStartPointMarkerName(Globals.WorkSheet)].Visible = true;

                    // Only the buffers marked visible above are drawn, together with the current
                    // layer set.
                    VertexBuffers.Render(m_pDevice, true, m_ArtTSDataBase.LayerSet.Values);

                    // The end plugin runs after the buffer dictionary and before the drag box and
                    // mesh overlays.
                    if (EndRenderPlugin != null)
                        EndRenderPlugin(this, new RenderModuleEventArgs(m_pDevice, m_ArtTSDataBase.LayerSet.Values));

                    // draw the drag box
                    if (DrawDragBox)
                    {
                        // The drag box is drawn as 4 lines from 8 vertices, with no world
                        // transform involved.
                        m_pDevice.SetStreamSource(0, m_pVertexBufferDragBox, 0);
                        m_pDevice.VertexFormat = VertexFormats.Transformed | VertexFormats.Diffuse;
                        try
                        {
                            m_pDevice.DrawPrimitives(PrimitiveType.LineList, 0, 4);
                        }
                        catch (InvalidCallException)
                        {
                            // handle in rendering plugin; probably rendering a dead list
                        }
                    }

                    // The drag line, start marker, cut-order text and path, meshes and selection
                    // handles are drawn only inside this block. A set draw flag has no effect
                    // unless there are primitives, meshes or an overlay.
                    if (PrimitiveCount > 0 || m_meshCoords.Count > 0 || RenderOverlay != null)
                    {
                        // One material is shared by every mesh and handle below. Its diffuse
                        // colour is set before each draw.
                        Microsoft.DirectX.Direct3D.Material mat = new Microsoft.DirectX.Direct3D.Material();

                        if (DrawDragLine)
                        {
                            m_pDevice.SetStreamSource(0, m_pVertexBufferDragLine, 0);
                            m_pDevice.VertexFormat = VertexFormats.Transformed | VertexFormats.Diffuse;
                            try
                            {
                                // One line from the two drag-line vertices.
                                m_pDevice.DrawPrimitives(PrimitiveType.LineList, 0, 1);
                            }
                            catch (InvalidCallException)
                            {
                                // handle in rendering plugin; probably rendering a dead list
                            }
                        }

                        if (DrawDragStartPoint)
                        {
                            m_pDevice.SetStreamSource(0, m_pVertexBufferDragStartPoint, 0);
                            m_pDevice.VertexFormat = CustomVertex.PositionColored.Format;
                            try
                            {
                                // Five lines from the ten start-marker vertices.
                                m_pDevice.DrawPrimitives(PrimitiveType.LineList, 0, 5);
                            }
                            catch (InvalidCallException)
                            {
                                // handle in rendering plugin; probably rendering a dead list
                            }
                        }

                        // render the cut order text
                        if (ShowCutOrder)
                        {
                            try
                            {
                                // The cut-order labels are drawn inside a sprite Begin/End pair
                                // with texture sorting and alpha blending. Any exception is
                                // swallowed so the frame continues.
                                textSprite.Begin(SpriteFlags.SortTexture | SpriteFlags.AlphaBlend);
                                m_CurrentView.RenderText(m_cutOrderList, Globals.WorkSheet, m_ArtTSDataBase.LayerSet);
                                textSprite.End();
                            }
                            catch (Exception)
                            {
                                // an exception thrown here doesn't affect the gdi overlay drawing situation

                            }
                        }

                        // The cut path is drawn only once its buffer exists.
                        if (ShowCutOrderPath && m_pVertexBufferScreenPolyLine != null)
                        {
                            m_pDevice.SetStreamSource(0, m_pVertexBufferScreenPolyLine, 0);
                            m_pDevice.VertexFormat = CustomVertex.PositionColored.Format;

                            try
                            {
                                // The line count comes from the buffer size. The PositionColored
                                // stride is 16 bytes, so a 320-byte buffer holds 20 vertices,
                                // which gives 10 lines.
                                m_pDevice.DrawPrimitives(PrimitiveType.LineList, 0, m_pVertexBufferScreenPolyLine.SizeInBytes / CustomVertex.PositionColored.StrideSize / 2);
                            }
                            catch (InvalidCallException)
                            {
                                // handle in rendering plugin; probably rendering a dead list
                            }
                        }
                            
                        // Lighting is turned on so the red materials shade the meshes and handles.
                        // The frame turns it off again before ending.
                        m_pDevice.RenderState.Lighting = true;
                        if (m_meshCoords.Count > 0)
                        {
                            // Each registered mesh is drawn with a world matrix that is only a
                            // translation to its stored X, Y and Z. Only subset 0 is drawn.
                            foreach (KeyValuePair<Mesh, MeshCoord> entry in m_meshCoords)
                            {
						        mat.Diffuse = Color.Red;
                                Matrix res = Matrix.Identity;
                                Matrix translate = Matrix.Identity;
                                translate = Matrix.Translation(entry.Value.X, entry.Value.Y, entry.Value.Z);
                                res = Matrix.Multiply(res, translate);
                                m_pDevice.Transform.World = res;
                                m_pDevice.Material = mat;
                                entry.Key.DrawSubset(0);
                            }
                        }

                        if (DrawSelectionBox)
                        {
                            // One mesh is drawn per handle. The RotateZ handle is skipped unless
                            // ShowRotationHandle is set.
                            for (int z = 0; z < selMeshes.Length; z++)
                            {
                                if (z != (int)Handles.RotateZ || ShowRotationHandle)
                                {
                                    mat.Diffuse = Color.Red;
                                    Matrix desired = Matrix.Identity;
                                    Matrix rotate = Matrix.Identity;
                                    Matrix translate = Matrix.Identity;
                                    Matrix scale = Matrix.Identity;
                                    Matrix temp = Matrix.Identity;
                                    // Row-vector order applies: shift the mesh +0.5 along z,
                                    // stretch z by the selection scale, scale x and y by the line
                                    // factor, rotate, then move to the handle location.
                                    temp = Matrix.Translation(0f, 0f, 0.5f);

                                    // RotateX, YAxis and RotateZ are stretched by the X extent,
                                    // and XAxis and RotateY by the Y extent.
                                    switch (z)
                                    {
                                        case (int)Handles.RotateX:
                                        case (int)Handles.YAxis:
                                            scale = Matrix.Scaling(1, 1, m_selRectScaleX);
                                            break;
                                        case (int)Handles.XAxis:
                                        case (int)Handles.RotateY:
                                            scale = Matrix.Scaling(1, 1, m_selRectScaleY);
                                            break;
                                        case (int)Handles.RotateZ:
                                            scale = Matrix.Scaling(1, 1, m_selRectScaleX);
                                            break;
                                        default:
                                            break;
                                    }
                                    translate = Matrix.Translation(selMeshLocations[z]);
                                    // The rotations turn local +Z toward the handle's axis.
                                    // RotateX and RotateZ point along +X, YAxis along -X, XAxis
                                    // along -Y, and RotateY along +Y, matching the extents used
                                    // for stretching.
                                    switch (z)
                                    {
                                        case (int)Handles.RotateX:
                                        case (int)Handles.RotateZ:
                                            rotate = Matrix.RotationY(ART3DX.HALFPI);
                                            break;
                                        case (int)Handles.XAxis:
                                            rotate = Matrix.RotationX(ART3DX.HALFPI);
                                            break;
                                        case (int)Handles.YAxis:
                                            rotate = Matrix.RotationY(-(ART3DX.HALFPI));
                                            break;
                                        case (int)Handles.RotateY:
                                            rotate = Matrix.RotationX(-(ART3DX.HALFPI));
                                            break;
                                        default:
                                            break;
                                    }
                                    desired = Matrix.Multiply(desired, temp);
                                    desired = Matrix.Multiply(desired, scale);
                                    desired = Matrix.Multiply(desired, Matrix.Scaling(m_CurrentView.SelRectLineScaleFactor, m_CurrentView.SelRectLineScaleFactor, 1f));
                                    desired = Matrix.Multiply(desired, rotate);
                                    desired = Matrix.Multiply(desired, translate);
                                    m_pDevice.Transform.World = desired;
                                    m_pDevice.Material = mat;
                                    selMeshes[z].DrawSubset(0);
                                }
                            }
                            // The node markers are cyan, except ExtentBottom, which is yellow, and
                            // RotateCenter, which is red and drawn only with ShowRotationHandle.
                            for (int z = 0; z < selectionMeshes.Length; z++)
                            {
                                if (z != (int)SelectionHandles.RotateCenter || ShowRotationHandle)
                                {
                                    switch (z)
                                    {
                                        case (int)SelectionHandles.ExtentBottom:
                                            mat.Diffuse = Color.Yellow;
                                            break;
                                        case (int)SelectionHandles.RotateCenter:
                                            mat.Diffuse = Color.Red;
                                            break;
                                        default:
                                            mat.Diffuse = Color.Cyan;
                                            break;
                                    }

                                    // The world matrix is a uniform scale by the node factor
                                    // followed by a translation to the node's location.
                                    m_pDevice.Transform.World = Matrix.Scaling(m_CurrentView.SelRectNodeScaleFactor, m_CurrentView.SelRectNodeScaleFactor, m_CurrentView.SelRectNodeScaleFactor) * Matrix.Translation(selectionMeshLocations[z]);
                                    m_pDevice.Material = mat;
                                    selectionMeshes[z].DrawSubset(0);
                                }
                            }
                        }
                        
                    }

                    // The world matrix, a white material, the PositionColored format and unlit
                    // rendering are restored so the next frame starts from the same state.
                    m_pDevice.Transform.World = WorldMatrix;

                    Microsoft.DirectX.Direct3D.Material meshMaterial = new Microsoft.DirectX.Direct3D.Material();
                    meshMaterial.Diffuse = Color.White;
                    m_pDevice.Material = meshMaterial;
                    m_pDevice.VertexFormat = CustomVertex.PositionColored.Format;
                    m_pDevice.RenderState.Lighting = false;

                    // end with the device
                    if (EndDrawingScene())
                    {
                        PresentDrawing();
                    }
                    
                }

            });

            // The fields below are reset after the handlers are attached. The handlers read them
            // only when their events fire later.
            m_firstRendering = true;
            m_deviceLost = false;
            m_resizing = false;
            m_overlayLabels = null;
            winFont = null;
            textSprite = null;
            DrawDragStartPoint = false;
            DrawDragBox = false;
            DrawDragLine = false;
            DrawSelectionBox = false;
            m_cutOrderList = null;
            m_cutOrderLabels = null;
            ShowCutOrder = false;
            ShowStartPointMarkers = false;
            ShowCutOrderPath = false;
            ShowHighlightedPaths = false;
            ShowWorkSheets = true;
            // Both highlight indices start at -1.
            m_highlightedPathIndex = -1;
            m_highlightedSegmentIndex = -1;
            ScreenPolyLineSegments = null;
            m_screenPolyLineVertices = null;
            StartPointMarkersDataChanged = false;
            HighlightingSegment = false;
            m_dragStart = null;
            m_dragEnd = null;
            // Calling this method again replaces the mesh table with an empty one, dropping every
            // positioned mesh.
            m_meshCoords = new Dictionary<Mesh, MeshCoord>();
            // The grid and snap finder are constructed with this control, and snapping starts
            // enabled.
            m_displayGrid = new DisplayGrid(this);
            snapFinder = new SnapFinder(this);
            snapFinder.Enabled = true;
        }

        /// <summary>
        /// Entry point for a repaint. While m_suspendPainting is set, OnPaintDisplay is not called,
        /// so no Rendering pass runs.
        /// </summary>
        public void PaintDisplay(RenderingEventArgs e)
        {
            if (m_suspendPainting)
                return;

            OnPaintDisplay(e);
        }

        /// <summary>
        /// Builds the device from the windowed settings of g. Returns true on success, or false
        /// after showing a message when Direct3D throws a DirectXException; any other exception
        /// reaches the caller.
        /// </summary>
        private bool InitDevice(Graphics g)
        {
            try
            {
                // Device creation takes an array of present parameters, so the single windowed set
                // is wrapped in a one-element array and also kept in m_pPresentParams.
                PresentParameters[] pparams = new PresentParameters[1];
                pparams[0] = g.WindowedSettings.PresentParameters;

                // keep the floating point precision of the application
                CreateFlags flags = g.WindowedSettings.BehaviorFlags | CreateFlags.FpuPreserve;
                m_pPresentParams = pparams;
                // One less than the device's highest vertex index. A cap of 65535 gives 65534.
                gQMaxV = g.WindowedSettings.Capabilities.MaxVertexIndex - 1;

                // Half the primitive cap, using integer division, minus 2. A cap of 65535 gives
                // 32767 - 2 = 32765.
                gPMaxP = g.WindowedSettings.Capabilities.MaxPrimitiveCount / 2 - 2;

                // Two vertex buffer dictionaries are built from the same capabilities. Each starts
                // with a line-segment list named after sheet 1 and uses this control's Project
                // method. Both exist even if device creation then fails.
                m_bufferHandler = new VertexBufferDictionary(g.WindowedSettings.Capabilities);
                m_bufferHandler.AddNewLineSegmentList(Globals.GetWorkSheetName(1));
                m_bufferHandler.Project += Project;

                m_bufferBuilder = new VertexBufferDictionary(g.WindowedSettings.Capabilities);
                m_bufferBuilder.AddNewLineSegmentList(Globals.GetWorkSheetName(1));
                m_bufferBuilder.Project += Project;

                // The device type is stored before the device is created, so the error message can
                // report it.
                m_DeviceType = g.WindowedSettings.DeviceType;
                // The device renders into this control, using the adapter ordinal from the
                // windowed settings and flags that include FpuPreserve.
                m_pDevice = new Device((int)g.WindowedSettings.AdapterOrdinal, m_DeviceType, this,
                    flags, pparams);

                // hook the device reset event
                m_pDevice.DeviceReset += new System.EventHandler(this.OnResetDevice);
                // Success is reported only after OnResetDevice has been subscribed to DeviceReset.
                return true;
            }
            catch (DirectXException exc)
            {
                // The message lists the exception type, the failing step, the adapter description
                // and the device type.
                MessageBoxEx.Show(Globals.MdiParent, "Error Message:" + "\n\n" + exc.GetType().FullName +
                    "Failed Method:" + "\n\nCreateDevice" +
                    "\n\nDevice:" + "\n\n" + g.Adapters[(int)g.WindowedSettings.AdapterOrdinal].Description + "\n\n" + "Device type" + "\n\n" + Convert.ToString(m_DeviceType), "Error");
            }
            // Reached only when device creation threw a DirectXException.
            return false;
        }
    }
}
