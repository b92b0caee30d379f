/*
 * Builds the screen overlays and mouse feedback for the 3D view. It projects world points to the
 * screen, stores mouse and selection points, and finds the start point marker under the cursor. It
 * also fills the vertex arrays for the drag line, the start point marker, the drag box, the
 * selection nodes and the worksheet outline, and changes entity colours. CreateBufferData drives
 * the overlay work: each Create method calls a Fill method that writes into a shared array (gt,
 * gv, gw, gx), and CreateBufferData then copies that array into its Direct3D vertex buffer. The
 * stored drag points (hp, hr, hq) and selection points (hu, hv) are set by the Store methods and
 * read later by those Create methods.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using ArtDataSet;

using System.Drawing.Printing;
using System.Collections.Generic;

using ArtControlLibrary.DisplayComponent.VertexHandlers;
using ArtControlLibrary.DisplayComponent.DXView;
using SettingsData;

namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    /// <summary>
    /// Base class to which all of the ART controls will be derived from directly.
    /// </summary>
    public partial class ART3DX : UserControl
    {
        #region Helper Methods and Properties.

        /// <summary>
        /// Projects a 3D Vertex into transformed screen coordinates.
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public Vector3 Project(Vector3 v)
        {
            // With no device the result is a zero vector. Otherwise the point passes through the
            // world, view and projection matrices and the viewport, so X and Y come back in
            // viewport pixels and Z as depth.
            if (m_pDevice != null)
                return Vector3.Project(v, m_pDevice.Viewport, m_MatrixProjection, m_MatrixView, m_MatrixWorld);
            else
                return new Vector3();
        }

        /// <summary>
        /// Stores the 3D location of the mouse down point in world coordinates based on the passed
        /// screen MousePoint.
        /// </summary>
        public void Store3DMouseStartCoordinates(MousePoint ptMouseStart)
        {
            // ConvertMouseCoordinates turns the screen point into world units, so the anchor stays
            // on the same spot of the part when the view later changes.
            VectorPair mouseStart = ConvertMouseCoordinates(ptMouseStart);
            Vector3 v = new Vector3();
            v.X = mouseStart.xreal;
            v.Y = mouseStart.yreal;
            v.Z = mouseStart.zreal;
            
            // With hq set, CreateDragLines and CreateDragBox project hr back to the screen on
            // every rebuild and overwrite hp. The drag anchor then follows zoom and pan instead of
            // staying at a fixed pixel.
            hr = v;
            hq = true;
        }

        /// <summary>
        /// Stores the 3D location of the mouse down point in world coordinates based on the passed x and y coordinates.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void Store3DMouseStartCoordinates(float x, float y, float z)
        {
            // Unlike the MousePoint overload, these values are taken as world coordinates
            // directly, with no conversion.
            Vector3 v = new Vector3();
            v.X = x;
            v.Y = y;
            v.Z = z;

            hr = v;
            hq = true;
        }

        /// <summary>
        /// Stores the positional data for the selection start point.
        /// </summary>
        /// <param name="ptSelectionStart"></param>
        public void StoreSelectionStartCoordinates(MousePoint ptSelectionStart)
        {
            // Kept in screen units; CreateSelectionNodes later reads hu as the corner where the
            // rubber band started.
            hu = ptSelectionStart;
        }

        /// <summary>
        /// Stores the positional data for the selection end point.
        /// </summary>
        /// <param name="ptSelectionEnd"></param>
        public void StoreSelectionEndCoordinates(MousePoint ptSelectionEnd)
        {
            // Read by CreateSelectionNodes as the opposite corner of the rubber band, paired with
            // hu.
            hv = ptSelectionEnd;
        }

        /// <summary>
        /// Cycles through the start point markers and determines whether the marker will be highlighted (flashed) based on the
        /// current mouse position.
        /// </summary>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <returns>StartPointData</returns>
        public StartPointData HighlightStartPoint(int X, int Y)
        {
            // With no list, the method returns null and leaves gd and ge as they were, so the
            // changed flag is not raised.
            if (StartPoints == null)
                return null;

            // gd holds the StartPoints index of the closest marker found in this pass; -1 means
            // none is near enough.
            gd = -1;
            

            int counter = 0;
            float highlightDistance = 0.0f;
            // counter moves on for every element, filtered or not, so gd can index StartPoints
            // directly.
            foreach (StartPointData currentStartPoint in StartPoints)
            {
                // Only markers on the current worksheet whose layer exists in fy.LayerSet and is
                // visible can be highlighted.
                if ((currentStartPoint.WorkSheet == SettingsData.Globals.WorkSheet) &&
                    (fy.LayerSet.ContainsKey(currentStartPoint.Layer)) && 
                    (fy.LayerSet[currentStartPoint.Layer].Visible == true))
                {
                    VectorPair v = new VectorPair();
                    v.xreal = (float)currentStartPoint.X;
                    v.yreal = (float)currentStartPoint.Y;
                    v.zreal = (float)currentStartPoint.Z;

                    // ConvertToMouseCoordinates projects the marker's world position to screen
                    // coordinates, the same units as the passed X and Y.
                    v = ConvertToMouseCoordinates(v);

                    MousePoint destinationPoint = new MousePoint();
                    destinationPoint.screenX = v.xreal;
                    destinationPoint.screenY = v.yreal;

                    float distanceX = destinationPoint.screenX - X;
                    float distanceY = destinationPoint.screenY - Y;
                    // The squared distance is compared with 10 squared, which gives a 10 pixel hit
                    // radius without a square root. For example, mouse (100,100) and marker
                    // (105,100) give 25, so the marker is a candidate; a marker at (112,100) gives
                    // 144 and is skipped.
                    float highlightSize = (distanceX * distanceX) + (distanceY * distanceY);
                    if (highlightSize > 10.0d * 10.0d)
                    {
                        counter++;
                        continue;
                    }
                    else
                    {
                        // The first candidate is taken outright. A later one replaces it only if
                        // strictly closer, so on a tie the earlier marker in the list wins.
                        if (gd >= 0)
                        {
                            if (highlightSize < highlightDistance)
                            {
                                highlightDistance = highlightSize;
                                gd = counter;
                            }
                        }
                        else
                        {
                            highlightDistance = highlightSize;
                            gd = counter;
                        }
                    }
                }
                counter++;
            }

            // ge keeps the index from the previous call, so the markers are only flagged for a
            // rebuild when the highlighted marker actually changes.
            if (ge != gd)
            {
                ge = gd;
                StartPointMarkersDataChanged = true;
            }

            // Returns the closest visible marker within the radius, or null if none qualified.
            if (gd >= 0)
                return StartPoints[gd];
            else
                return null;
        }
        #endregion   
 
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // 0x14 is WM_ERASEBKGND; all other messages fall through to the base handler.
            if (m.Msg == 0x14)
            {
                // Ignore this windows message to prevent window flicker - maps to returning TRUE from onEraseBg in MFC
                return;
            }
            
            base.WndProc(ref m);
        }

        #region Methods

        /// <summary>
        /// Constructs the vertex data for the drag elements, the selection, the worksheets, the cut order path and the start point markers.
        /// </summary>
        private void CreateBufferData()
        {
            // The vertex arrays are filled first and then copied into the device buffers below;
            // SetData always writes from offset 0.
            if (DrawDragLine)
            {
                CreateDragLines();
            }

            //lock the data into the buffer.
            if (DrawDragLine)
            {
                try
                {
                    m_pVertexBufferDragLine.SetData(gt, 0, LockFlags.None);
                }
                catch (NullReferenceException)
                {
                    //m_pVertexBufferDragLine may not have been through it's created method yet.  Don't sweat it.
                }
            }

            // The marker is built from hp as the anchor and ht as the current point, converted to
            // world units inside FillStartPointMarkerData.
            if (DrawDragStartPoint)
            {
                CreateStartPointMarker();
                try
                {
                    m_pVertexBufferDragStartPoint.SetData(gv, 0, LockFlags.None);
                }
                catch (NullReferenceException)
                {
                    //m_pVertexBufferDragStartPoint may not have been through it's created method yet.  Don't sweat it.
                }
            }

            if (DrawDragBox)
            {
                CreateDragBox();
                try
                {
                    m_pVertexBufferDragBox.SetData(gw, 0, LockFlags.None);
                }
                catch (NullReferenceException)
                {
                    //m_pVertexBufferDragBox may not have been through it's created method yet.  Don't sweat it.
                }
            }

            // Selection nodes only update mesh positions and scale fields, so nothing is copied to
            // a vertex buffer here.
            if (DrawSelectionBox)
            {
                CreateSelectionNodes();
            }

            if (ShowWorkSheets)
            {
                // CreateWorkSheetVertexData rebuilds m_pVertexBufferWorkSheet itself and sets it
                // to null when there is nothing to draw. In that case the SetData call below
                // throws NullReferenceException, which the empty catch swallows.
                CreateWorkSheetVertexData();
                try
                {
                    m_pVertexBufferWorkSheet.SetData(gx, 0, LockFlags.None);
                }
                catch (NullReferenceException)
                {
                }
            }

            if (ShowCutOrderPath)
            {
                // gu is filled outside this method; it is only uploaded once it exists.
                if (gu != null)
                {
                    try
                    {
                        m_pVertexBufferScreenPolyLine.SetData(gu, 0, LockFlags.None);
                    }
                    catch (NullReferenceException)
                    {
                        //Don't sweat it.
                    }
                }
            }

            // Markers are refreshed whenever the list is non-empty, whatever the drag and display
            // flags say.
            if ((StartPoints != null) && (StartPoints.Count > 0))
                RefreshStartPointMarkers(StartPoints, SettingsData.Globals.WorkSheet, fy.LayerSet);
        }

        /// <summary>
        /// Establishes the scaling projection of world units to screen (transformed) units.
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        private float SetZoom(float a)
        {
            // With a frozen camera the previous factor hg is kept. The exception is right after a
            // new drawing loads, when the passed factor is taken.
            if ((m_CurrentView != null) && m_CurrentView.FreezeCamera == true && m_newDrawingLoaded == false)
            {
                //Don't recompute a new scaling factor, so the part position will be fixed on the screen, the way it is when
                //the drawing is loaded.
                return hg;
            }

            hg = a;
            return a;
        }

        /// <summary>
        /// Establishes the scaling projection of world units to screen (transformed) units.
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        private float SetZoomY(float a)
        {
            // With a frozen camera the previous factor hn is kept. The exception is right after a
            // new drawing loads, when the passed factor is taken.
            if ((m_CurrentView != null) && m_CurrentView.FreezeCamera == true && m_newDrawingLoaded == false)
            {
                //Don't recompute a new scaling factor, so the part position will be fixed on the screen, the way it is when
                //the drawing is loaded.
                return hn;
            }

            // Stored so that later calls made while the camera is frozen can return it.
            hn = a;
            return a;
        }

        /// <summary>
        /// Initializes the start point markers , selection rect nodes, and other selection indicators.
        /// </summary>
        private void InitializeDisplayObjects()
        {
            // Without a device nothing is created and the mesh arrays keep whatever they held
            // before.
            if (m_pDevice != null)
            {
                // All five entries get the same cylinder: radius 0.5 at both ends, length 1, 30
                // slices and 18 stacks.
                selMeshes = new Mesh[5];      //anchor mesh, start point mesh, end point mesh, start bridges, end bridges
                selMeshLocations = new Vector3[selMeshes.Length];

                for (int n = 0; n < selMeshes.Length; n++)
                {
                    Mesh t = Mesh.Cylinder(m_pDevice, .5f, .5f, 1.0f, 30, 18);
                    // The clone is forced to Position and Normal format, because ScaleMesh locks
                    // vertices as CustomVertex.PositionNormal. The temporary source mesh is
                    // disposed once cloned.
                    selMeshes[n] = t.Clone(t.Options.Value, VertexFormats.Position | VertexFormats.Normal, m_pDevice);
                    t.Dispose();

                    //Set location of each mesh
                    selMeshLocations[n] = new Vector3(n * 6, n, 0);
                }



                // Ten spheres of radius 0.5; selectionActiveMesh is cleared so no node counts as
                // active after a rebuild.
                selectionMeshes = new Mesh[10];
                selectionMeshLocations = new Vector3[selectionMeshes.Length];
                selectionActiveMesh = null;

                for (int n = 0; n < selectionMeshes.Length; n++)
                {
                    selectionMeshes[n] = Mesh.Sphere(m_pDevice, .5f, 18, 18);
                    // The test is true only when the format has neither the Position nor the
                    // Normal bit. In that case a clone with both bits is made, its normals are
                    // computed, and it replaces the original, which is disposed.
                    if ((selectionMeshes[n].VertexFormat & (VertexFormats.Position | VertexFormats.Normal)) == 0)
                    {
                        Mesh t = selectionMeshes[n].Clone(selectionMeshes[n].Options.Value, selectionMeshes[n].VertexFormat | VertexFormats.Position | VertexFormats.Normal, m_pDevice);
                        t.ComputeNormals();
                        selectionMeshes[n].Dispose();
                        selectionMeshes[n] = t;
                    }

                    //Set location of each mesh
                    selectionMeshLocations[n] = new Vector3(n * 6, n, 0);
                }
            }

        }

        /// <summary>
        /// Initializes the graphic font and text graphic sprite for 3DX.
        /// </summary>
        private void InitializeFont()
        {
            if (m_pDevice != null)
            {
                // A new sprite is created on each call. ho is only built when winFont is set,
                // while it is created just once, as 12 high and 6 wide bold Consolas.
                textSprite = new Sprite(m_pDevice);

                if (winFont != null)
                    ho = new Microsoft.DirectX.Direct3D.Font(m_pDevice, winFont);

                if (it == null)
                {
                    it = new Microsoft.DirectX.Direct3D.Font(m_pDevice,
                                                                   12,
                                                                   6,
                                                                   FontWeight.Bold,
                                                                   1,
                                                                   false,
                                                                   CharacterSet.Ansi,
                                                                   Precision.Default,
                                                                   FontQuality.ClearTypeNatural,
                                                                   PitchAndFamily.Default,
                                                                   "Consolas");
                }
            }
        }

        /// <summary>
        /// Creates the vertex data for the drag line.
        /// </summary>
        private void CreateDragLines()
        {
            // When a world anchor is stored, hp is recomputed from hr for the current view;
            // otherwise hp is used as last set.
            if (hq)
            {
                VectorPair v = new VectorPair();
                v.xreal = hr.X;
                v.yreal = hr.Y;
                v.zreal = hr.Z;

                VectorPair r = ConvertToMouseCoordinates(v);
                hp.screenX = r.xreal;
                hp.screenY = r.yreal;
            }

            // The line runs from hp to hs, both in screen units.
            FillDragLineData(hp, hs);
        }

        private void CreateStartPointMarker()
        {
            FillStartPointMarkerData(hp, ht);
        }

        private void CreateDragBox()
        {
            // Both branches end by calling FillDragBoxData with hp and ht. They differ only in
            // whether hp is first refreshed by projecting hr with Project.
            if (hq)
            {
                Vector3 screenCoordinates = Project(hr);
                hp.screenX = screenCoordinates.X;
                hp.screenY = screenCoordinates.Y;

                FillDragBoxData(hp, ht);
            }
            else
                FillDragBoxData(hp, ht);
        }

        private void CreateSelectionNodes()
        {
            FillSelectionNodeData(hu, hv);
        }

        private void CreateWorkSheetVertexData()
        {
            FillWorkSheetVertexData();
        }

        /// <summary>
        /// Creates the drag lines.
        /// </summary>
        /// <param name="mouseDownPosition"></param>
        /// <param name="mousePosition"></param>
        private void FillDragLineData(MousePoint mouseDownPosition, MousePoint mousePosition)
        {
            // Both endpoints keep screen coordinates with z 0 and w 1, so the line is drawn in
            // screen space rather than in world space.
            gt[0].Position = new Vector4(mouseDownPosition.screenX, mouseDownPosition.screenY, 0.0f, 1.0f);
            gt[1].Position = new Vector4(mousePosition.screenX, mousePosition.screenY, 0.0f, 1.0f);
        }

        private void FillStartPointMarkerData(MousePoint mouseDownPosition, MousePoint mousePosition)
        {
            // The marker half-size scales with the view's node scale factor; for example, a factor
            // of 10 gives 7 units. Both points are first converted into world coordinates.
            float width = m_CurrentView.SelRectNodeScaleFactor * 0.7f;
            VectorPair screenCoordinates = ConvertMouseCoordinates(mouseDownPosition);
            VectorPair mouseMovement = ConvertMouseCoordinates(mousePosition);
            // Entries 0 to 7 form four edges, one per consecutive pair, which together outline a
            // diamond around the anchor: right to top, top to left, left to bottom, bottom to
            // right.
            gv[0].Position = new Vector3(screenCoordinates.xreal + width, screenCoordinates.yreal, screenCoordinates.zreal);
            gv[1].Position = new Vector3(screenCoordinates.xreal, screenCoordinates.yreal + width, screenCoordinates.zreal);
            gv[2].Position = new Vector3(screenCoordinates.xreal, screenCoordinates.yreal + width, screenCoordinates.zreal);
            gv[3].Position = new Vector3(screenCoordinates.xreal - width, screenCoordinates.yreal, screenCoordinates.zreal);
            gv[4].Position = new Vector3(screenCoordinates.xreal - width, screenCoordinates.yreal, screenCoordinates.zreal);
            gv[5].Position = new Vector3(screenCoordinates.xreal, screenCoordinates.yreal - width, screenCoordinates.zreal);
            gv[6].Position = new Vector3(screenCoordinates.xreal, screenCoordinates.yreal - width, screenCoordinates.zreal);
            gv[7].Position = new Vector3(screenCoordinates.xreal + width, screenCoordinates.yreal, screenCoordinates.zreal);

            // Entries 8 and 9 form a line from the anchor to the current point.
            gv[8].Position = new Vector3(screenCoordinates.xreal, screenCoordinates.yreal, screenCoordinates.zreal);
            gv[9].Position = new Vector3(mouseMovement.xreal, mouseMovement.yreal, mouseMovement.zreal);
        }

        /// <summary>
        /// Creates the drag box.
        /// </summary>
        /// <param name="mouseDownPosition"></param>
        /// <param name="mousePosition"></param>
        private void FillDragBoxData(MousePoint mouseDownPosition, MousePoint mousePosition)
        {
            float x1;
            float y1;
            float x2;
            float y2;

            // The corners are ordered so that x1 <= x2 and y1 <= y2 whatever the drag direction.
            // For example, a press at (200,50) and a mouse at (100,150) give x1=100, x2=200,
            // y1=50, y2=150.
            if (mousePosition.screenX < mouseDownPosition.screenX)
            {
                x1 = mousePosition.screenX;
                x2 = mouseDownPosition.screenX;
            }
            else
            {
                x1 = mouseDownPosition.screenX;
                x2 = mousePosition.screenX;
            }

            if (mousePosition.screenY < mouseDownPosition.screenY)
            {
                y1 = mousePosition.screenY;
                y2 = mouseDownPosition.screenY;
            }
            else
            {
                y1 = mouseDownPosition.screenY;
                y2 = mousePosition.screenY;
            }
            // Eight vertices make four edges as consecutive pairs: (x1,y1)-(x1,y2),
            // (x1,y2)-(x2,y2), (x2,y2)-(x2,y1) and (x2,y1)-(x1,y1).
            gw[0].Position = new Vector4(x1, y1, 0.0f, 1.0f);
            gw[1].Position = new Vector4(x1, y2, 0.0f, 1.0f);
            gw[2].Position = new Vector4(x1, y2, 0.0f, 1.0f);
            gw[3].Position = new Vector4(x2, y2, 0.0f, 1.0f);
            gw[4].Position = new Vector4(x2, y2, 0.0f, 1.0f);
            gw[5].Position = new Vector4(x2, y1, 0.0f, 1.0f);
            gw[6].Position = new Vector4(x2, y1, 0.0f, 1.0f);
            gw[7].Position = new Vector4(x1, y1, 0.0f, 1.0f);
        }

        /// <summary>
        /// Creates the rubber band selection nodes.
        /// </summary>
        /// <param name="mouseDownPosition"></param>
        /// <param name="mousePosition"></param>
        private void FillSelectionNodeData(MousePoint mouseDownPosition, MousePoint mousePosition)
        {
            float x1;
            float y1;
            float x2;
            float y2;

            // The same ordering as FillDragBoxData keeps every node position independent of drag
            // direction.
            if (mousePosition.screenX < mouseDownPosition.screenX)
            {
                x1 = mousePosition.screenX;
                x2 = mouseDownPosition.screenX;
            }
            else
            {
                x1 = mouseDownPosition.screenX;
                x2 = mousePosition.screenX;
            }

            if (mousePosition.screenY < mouseDownPosition.screenY)
            {
                y1 = mousePosition.screenY;
                y2 = mouseDownPosition.screenY;
            }
            else
            {
                y1 = mouseDownPosition.screenY;
                y2 = mousePosition.screenY;
            }
            // The five selMeshes positions are the four corners and the centre of the box.
            selMeshLocations[0] = new Vector3(x1, y1, .0f);
            selMeshLocations[1] = new Vector3(x1, y2, .0f);
            selMeshLocations[2] = new Vector3(x2, y2, .0f);
            selMeshLocations[3] = new Vector3(x2, y1, .0f);
            selMeshLocations[4] = new Vector3((x1 + x2) / 2, (y1 + y2) / 2, .0f);

            // Entries 0 to 8 are the corners, the edge midpoints and the centre. Entry 9 sits half
            // a box width to the right of x2, at mid height; for example, x1=100 and x2=200 put it
            // at x=250.
            selectionMeshLocations[0] = new Vector3(x1, y1, 0.0f);
            selectionMeshLocations[1] = new Vector3(x1, y1 + (y2 - y1) / 2.0f, 0.0f); ;
            selectionMeshLocations[2] = new Vector3((x1 + x2) / 2, (y1 + y2) / 2, 0.0f); ;
            selectionMeshLocations[3] = new Vector3(x1, y2, 0.0f);
            selectionMeshLocations[4] = new Vector3(x1 + (x2 - x1) / 2.0f, y2, 0.0f);
            selectionMeshLocations[5] = new Vector3(x2, y2, 0.0f);
            selectionMeshLocations[6] = new Vector3(x2, y1 + (y2 - y1) / 2.0f, 0.0f);
            selectionMeshLocations[7] = new Vector3(x2, y1, 0.0f);
            selectionMeshLocations[8] = new Vector3(x1 + (x2 - x1) / 2.0f, y1, 0.0f);
            selectionMeshLocations[9] = new Vector3(x1 + (x2 - x1) * 1.5f, (y1 + y2) / 2, 0.0f);

            // The box width and height, which are zero when both points coincide.
            m_selRectScaleX = (x2 - x1);
            m_selRectScaleY = (y2 - y1);
        }

        /// <summary>
        /// Creates the work sheet vertex data.
        /// </summary>
        private void FillWorkSheetVertexData()
        {
            // Without a device, neither gx nor the buffer is touched.
            if (m_pDevice == null)
                return;

            // If no material is returned, vectors stays empty and color stays null; the fill loop
            // below then runs zero times, so color is never indexed.
            SettingsData.Material m = Globals.GetWorkSheetMaterial();

            List<double[]> vectors = new List<double[]>();
            List<Color> color = null;

            if (m != null)
            {
                if (m.HasRailCut)
                {
                    // The closed outline is expanded into a list of pairs, one per edge. For
                    // [A,B,C,A] the result is [A,A,A,B,B,C,C,A], which pairs up as (A,A), (A,B),
                    // (B,C) and (C,A). The first pair has zero length, and the list holds twice as
                    // many entries as the outline.
                    IList<double[]> v = m.GetPostRailCutShape();
                    //v should be a collection of x,y coordinate pairs, with first and last elements being the same. 
                    //see the tool paths routines.'
                    vectors.Add(v[v.Count - 1]);
                    for (int i = 0; i < v.Count - 1; i++)
                    {
                        vectors.Add(v[i]); vectors.Add(v[i]);
                    }
                    vectors.Add(v[v.Count - 1]);

                    color = new List<Color>();

                    // Colours are padded so that each vertex index has a colour.
                    while (color.Count < vectors.Count)
                    {
                        color.Add(Globals.ColorMaterialBounds);
                    }

                    // Each remnant outline is expanded the same way and coloured with a lighter
                    // shade. The while loop adds colours only for the vertices just appended, so
                    // earlier colours are kept.
                    IList<IList<double[]>> remnantVectors = m.PotentialRemnants;

                    if (remnantVectors != null)
                        foreach (IList<double[]> s in remnantVectors)
                        {
                            vectors.Add(s[s.Count - 1]);
                            for (int i = 0; i < s.Count - 1; i++)
                            { vectors.Add(s[i]); vectors.Add(s[i]); }
                            vectors.Add(s[s.Count - 1]);
                            while (color.Count < vectors.Count)
                            {
                                color.Add(System.Windows.Forms.ControlPaint.Light(Globals.ColorMaterialBounds));
                            }
                        }


                }
                else
                {
                    IList<double[]> v = m.GetSheetShape();
                    //v should be a collection of x,y coordinate pairs, with first and last elements being the same.
                    //see the tool paths routines.'
                    vectors.Add(v[v.Count - 1]);
                    for (int i = 0; i < v.Count - 1; i++)
                    {
                        vectors.Add(v[i]); vectors.Add(v[i]);
                    }
                    vectors.Add(v[v.Count - 1]);
                    color = new List<Color>();
                    foreach (double[] s in vectors)
                    {

                        color.Add(Globals.ColorMaterialBounds);
                    }
                }
            }
            // A display count of zero yields an empty array even when the material has an outline.
            if (SettingsData.Globals.DisplayWorkSheetCount == 0)
            {
                gx = new CustomVertex.PositionColored[0];
            }
            else
            {
                gx = new CustomVertex.PositionColored[vectors.Count];
                float width = 0;
                for (int i = 0; i < vectors.Count; i++)
                {
                    double[] p = vectors[i];
                    // Z comes from the third component when the point has one, otherwise it is 0.
                    Vector3 translatedV = new Vector3(width + (float)p[0], (float)p[1], p.Length > 2 ? (float)p[2] : 0);

                    gx[i].Position = translatedV;

                    gx[i].Color = color[i].ToArgb();
                }
                width += (float)SettingsData.Globals.WorkSheetWidth + (float)SettingsData.Globals.DisplayWorkSheetGap;
            }

            // The old buffer is released before it is replaced. An empty array leaves the buffer
            // null and returns before CalculateWorkSheetProperties runs.
            ReleaseVertexBuffer(m_pVertexBufferWorkSheet);
            if (gx.Length == 0)
            {
                m_pVertexBufferWorkSheet = null;
                return;
            }
            // The managed-pool, write-only buffer is sized to exactly gx.Length vertices.
            m_pVertexBufferWorkSheet = new VertexBuffer(typeof(CustomVertex.PositionColored), gx.Length, m_pDevice, 
                                                                                                                               Usage.WriteOnly, 
                                                                                                                               VertexFormats.Position | VertexFormats.Diffuse, 
                                                                                                                               Pool.Managed);
            
            m_pVertexBufferWorkSheet.Created += new EventHandler(OnCreateVertexBufferWorkSheet);

            // m_pVertexDataWorkSheet must point at gx before the handler is called directly, since
            // the handler is invoked right away rather than waiting for the Created event.
            m_pVertexDataWorkSheet = gx;
            OnCreateVertexBufferWorkSheet(m_pVertexBufferWorkSheet, null);
            // The array and the vertex stride are passed so the worksheet properties match the
            // buffer just built.
            CalculateWorkSheetProperties(gx, CustomVertex.PositionColored.StrideSize);
        }

        /// <summary>
        /// Adds the bridge marker segments of a tool path to the passed line segment list.
        /// </summary>
        private void CreatePolyLinesVertexData(LineSegmentList segs, ArtDataSet.LinearToolPath toolPath, int markerType, Color markerColor, string regionid)
        {
            // If the region has no layer, its segments are added as visible.
            Layer l = null;
            if(fy.LayerSet.ContainsKey(regionid))
                 l = fy.LayerSet[regionid];

            // The radius is the marker width divided by 20, so a width of 4 gives 0.2. The radius
            // and the angle of pi/2 are passed to ToLines with each arc.
            double radius = toolPath.GetMarkerWidth() / 20.0f;
            double angle = Math.PI / 2.0;

            foreach (CydeDor.DSegment2D s in toolPath.GetBridgeMarkers(markerType))
            {
                // Each arc marker is replaced by the line segments ToLines returns, all under the
                // same region id and colour. Any segment that is not an arc is added as a single
                // line.
                CydeDor.DArc2D c = s as CydeDor.DArc2D;
                if (c != null)
                {
                    IList<CydeDor.DLine2D> v = CydeDor.Methods.ToLines(c, radius, angle);
                    foreach (CydeDor.DLine2D r in v)
                    {
                        segs.Add(regionid, new LineSegment(r, markerColor), (l!=null?l.Visible:true));
                    }
                    continue;
                }

                //assume line
                segs.Add(regionid, new LineSegment((CydeDor.DLine2D)s, markerColor), (l != null ? l.Visible : true));
            }
        }

        private void ScaleMesh(ref Mesh someMesh, float scaleX, float scaleY, float scaleZ)
        {
            // Passing the vertex count as the rank array makes the lock return an array of that
            // length. Each position is scaled per axis, normals are left unchanged, and the unlock
            // writes the changes back.
            int[] adjacencyIn = new int[] { someMesh.NumberVertices };
            Array verts = someMesh.LockVertexBuffer(typeof(CustomVertex.PositionNormal), LockFlags.None, adjacencyIn);
            for (int i = 0; i < someMesh.NumberVertices; i++)
            {
                CustomVertex.PositionNormal v = (CustomVertex.PositionNormal)(verts.GetValue(i));

                v.X = v.X * scaleX;
                v.Y = v.Y * scaleY;
                v.Z = v.Z * scaleZ;

                verts.SetValue(v, i);
            }
            someMesh.UnlockVertexBuffer();
        }

        private void ScaleMesh(ref Mesh someMesh, float scale)
        {
            // A uniform version of the per-axis overload; the mesh must also use the
            // PositionNormal layout.
            int[] adjacencyIn = new int[] { someMesh.NumberVertices };
            Array verts = someMesh.LockVertexBuffer(typeof(CustomVertex.PositionNormal), LockFlags.None, adjacencyIn);
            for (int i = 0; i < someMesh.NumberVertices; i++)
            {
                CustomVertex.PositionNormal v = (CustomVertex.PositionNormal)(verts.GetValue(i));

                v.X = v.X * scale;
                v.Y = v.Y * scale;
                v.Z = v.Z * scale;

                verts.SetValue(v, i);
            }
            someMesh.UnlockVertexBuffer();
        }

        /// <summary>
        /// Gets the meshes bounding sphere width. Must have a PositionNormals type Vertex Buffer.
        /// </summary>
        /// <param name="mesh"></param>
        private void getMeshBoundingSphereWidth(ref Mesh someMesh, ref Vector3 ctr, ref float w)
        {
            // Locking with offset 0 and size 0 maps the whole buffer. ComputeBoundingSphere
            // returns the radius into w and the sphere centre into ctr.
            VertexBuffer vb = someMesh.VertexBuffer;

            //Lock the buffer (which will return our structs)
            GraphicsStream stream = vb.Lock(0, 0, LockFlags.None);
            w = Microsoft.DirectX.Direct3D.Geometry.ComputeBoundingSphere(
                stream,
                someMesh.NumberVertices,
                someMesh.VertexFormat,
                out ctr);

            vb.Unlock();
        }

        /// <summary>
        /// Regenerates a mesh to be sized as prescribed by givenWidth.
        /// </summary>
        /// <param name="someMesh"></param>
        private void RegenerateMesh(ref Mesh someMesh, float givenWidth, bool pointingDown)
        {
            Vector3 center = new Vector3();
            float currentMeshWidth = 0;

            this.getMeshBoundingSphereWidth(ref someMesh, ref center, ref currentMeshWidth);

            // The factor is the wanted size divided by the bounding radius. For example, a radius
            // of 0.5 and a givenWidth of 2 give 4, so the new radius is 2. A zero radius would
            // give an infinite factor.
            float scaleFactor = givenWidth / currentMeshWidth;
            this.ScaleMesh(ref someMesh, scaleFactor);
        }

        /// <summary>
        /// Change all of the entities colors.
        /// </summary>
        /// <param name="color"></param>
        public void ChangeEntityColors(Entity entity, Color color)
        {
            // A null entity throws. The line lists in fz are looked up by the worksheet name and
            // the bridge name of the entity's sheet.
            if (entity == null)
                throw new ArgumentNullException("args");

            LineSegmentList vertexbuffer = fz[Globals.GetWorkSheetName(entity.SheetNumber)];
            LineSegmentList bridgevertexbuffer = fz[Globals.GetBridgeName(entity.SheetNumber)];

            // The colour is kept on the entity as an "Entity Color" property. The entity's outline
            // region, its "_toolpath" region and its bridge region are then all recoloured.
            entity.AddPropertyValue("Entity Color", color);
            vertexbuffer.ChangeLayerRegionColor(entity.Layer, entity.EntityID + "", color);
            vertexbuffer.ChangeLayerRegionColor(entity.Layer, entity.EntityID + "_toolpath", color);
            bridgevertexbuffer.ChangeLayerRegionColor(entity.Layer, entity.EntityID + "", color);
        }

        /// <summary>
        /// Set entities color to Transparent.
        /// </summary>
        /// <param name="entity"></param>
        public void HideEntity(Entity entity)
        {
            // Routed through ChangeEntityColors, so Transparent is also stored as the entity's
            // "Entity Color" property.
            ChangeEntityColors(entity, Color.Transparent);

        }

        /// <summary>
        /// Show an entity , with its common color.
        /// </summary>
        /// <param name="entity"></param>
        public void ShowEntity(Entity entity)
        {
            // Unlike ChangeEntityColors, a null entity is ignored rather than rejected.
            if (entity == null)
                return;

            LineSegmentList vertexbuffer = fz[Globals.GetWorkSheetName(entity.SheetNumber)];
            LineSegmentList bridgevertexbuffer = fz[Globals.GetBridgeName(entity.SheetNumber)];

            // Open contours are checked first, then outside shapes, then internal ones, and each
            // case has a selected variant. A selected open contour uses the selected external
            // shape colour.
            bool issel = fy.Selection.Contains(entity);
            Color newColor = Color.Black;
            if (entity is OpenContour)
                newColor = issel ? Globals.ColorSelectedExternalShape : Globals.ColorOpenCountour;
            else if (entity.IsOutsideShape)
                newColor = issel ? Globals.ColorSelectedExternalShape : Globals.ColorExternalShape;
            else
                newColor = issel ? Globals.ColorSelectedInternalShape : Globals.ColorInternalShape;

            // The colour override is removed. The outline returns to its class colour, while the
            // tool path and bridges take the global tool path and bridge colours rather than the
            // outline colour.
            entity.RemovePropertyValue("Entity Color");
            vertexbuffer.ChangeLayerRegionColor(entity.Layer, entity.EntityID + "", newColor);
            vertexbuffer.ChangeLayerRegionColor(entity.Layer, entity.EntityID + "_toolpath", Globals.ColorToolPath);
            bridgevertexbuffer.ChangeLayerRegionColor(entity.Layer, entity.EntityID + "", Globals.ColorBridges);
        }
        #endregion
    }
}
