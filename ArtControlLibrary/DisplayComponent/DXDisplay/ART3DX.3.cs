/*
 * Builds and refreshes Direct3D line geometry for the ART3DX control and wraps the device calls
 * that draw it. Start-point markers and tool-path highlights are written as line segments into
 * named segment lists held in VertexBuffers (or ga), keyed by worksheet or highlight layer. The
 * screen polyline instead gets its own vertex buffer whose Created handler refills it from a saved
 * vertex array. The drawing wrappers are meant to run as ClearDevice, BeginDrawingScene,
 * DrawPrimitive calls, EndDrawingScene, then PresentDrawing, and they report the DirectX errors
 * they catch as false rather than throwing. A lost device during Present sets gs, which then makes
 * the reset and resize handlers back off.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

using CaldaRen;
using CaldaRen.I_O;
using CaldaRen.Extensions;
using ArtDataSet;

using ArtControlLibrary.DisplayComponent.DXView;
using ArtControlLibrary.DisplayComponent.VertexHandlers;
using ArtControlLibrary.Singletons;
using SettingsData.Toolpathing;
using SettingsData.Objects;

#endregion

namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    public partial class ART3DX : UserControl
    {
        /// <summary>
        /// Rebuilds the marker list for one worksheet from scratch. Each qualifying start point
        /// becomes a wireframe octahedron of 12 segments: a top apex at z+size and a bottom apex at
        /// z-size, four points at plus and minus size on X and Y, and the four edges joining those
        /// side points into a diamond.
        /// </summary>
        public void RegenerateStartPointMarkersVB(List<StartPointData> startpoints, int workSheet, SafeDictionary<string, Layer> systemLayers)
        {
            StartPointData sp = null;

            // The list is looked up by the worksheet's marker name and cleared first, so a null or
            // empty start-point list leaves it empty rather than stale.
            LineSegmentList startPointMarkers = VertexBuffers[SettingsData.Globals.GetStartPointMarkerName(workSheet)];
            startPointMarkers.Clear();

            LineSegment seg = null;

            if (startpoints != null)
            {
                if (startpoints.Count > 0)
                {
                    double x = 0;
                    double y = 0;
                    double z = 0;
                    // c counts only the markers actually drawn, so gd is matched against a
                    // marker's position among the visible markers of this worksheet, not its index
                    // in startpoints.
                    int c = 0;
                    
                    // Marker half-size follows the view's node scale factor: a factor of 10 gives
                    // 6 world units, and 1.5 when SmallStartPoints quarters it.
                    float size = (float)(m_CurrentView.SelRectNodeScaleFactor * 0.6);
                    if (SmallStartPoints) size /= 4;
                    Color color;

                    foreach (StartPointData l_sp in startpoints)
                    {
                        sp = l_sp;

                        if (sp.WorkSheet != workSheet)
                        {
                            continue;
                        }

                        // Points whose layer is missing from systemLayers, or whose layer is
                        // hidden, are skipped and do not advance c.
                        if (systemLayers.ContainsKey(sp.Layer) && systemLayers[sp.Layer].Visible)
                        {
                            x = sp.X;
                            y = sp.Y;
                            z = sp.Z;
                            // The marker whose drawn index equals gd is coloured light blue; every
                            // other marker is red.
                            color = (c == gd) ? Color.LightBlue : Color.Red;

                            // These four edges run from the top apex down to each side point.
                            seg = new LineSegment(VertexType.Absolute, new Vector3((float)x, (float)y, (float)z + size), new Vector3((float)x + size, (float)y, (float)z), new Vector3(), color);
                            startPointMarkers.Add(sp.Layer, seg, true);
                            seg = new LineSegment(VertexType.Absolute, new Vector3((float)x, (float)y, (float)z + size), new Vector3((float)x - size, (float)y, (float)z), new Vector3(), color);
                            startPointMarkers.Add(sp.Layer, seg, true);
                            seg = new LineSegment(VertexType.Absolute, new Vector3((float)x, (float)y, (float)z + size), new Vector3((float)x, (float)y + size, (float)z), new Vector3(), color);
                            startPointMarkers.Add(sp.Layer, seg, true);
                            seg = new LineSegment(VertexType.Absolute, new Vector3((float)x, (float)y, (float)z + size), new Vector3((float)x, (float)y - size, (float)z), new Vector3(), color);
                            startPointMarkers.Add(sp.Layer, seg, true);

                            // These four edges run from the bottom apex up to each side point.
                            seg = new LineSegment(VertexType.Absolute, new Vector3((float)x, (float)y, (float)z - size), new Vector3((float)x + size, (float)y, (float)z), new Vector3(), color);
                            startPointMarkers.Add(sp.Layer, seg, true);
                            seg = new LineSegment(VertexType.Absolute, new Vector3((float)x, (float)y, (float)z - size), new Vector3((float)x - size, (float)y, (float)z), new Vector3(), color);
                            startPointMarkers.Add(sp.Layer, seg, true);
                            seg = new LineSegment(VertexType.Absolute, new Vector3((float)x, (float)y, (float)z - size), new Vector3((float)x, (float)y + size, (float)z), new Vector3(), color);
                            startPointMarkers.Add(sp.Layer, seg, true);
                            seg = new LineSegment(VertexType.Absolute, new Vector3((float)x, (float)y, (float)z - size), new Vector3((float)x, (float)y - size, (float)z), new Vector3(), color);
                            startPointMarkers.Add(sp.Layer, seg, true);

                            // These four edges join the side points into a diamond around the
                            // start point.
                            seg = new LineSegment(VertexType.Absolute, new Vector3((float)x + size, (float)y, (float)z), new Vector3((float)x, (float)y + size, (float)z), new Vector3(), color);
                            startPointMarkers.Add(sp.Layer, seg, true);
                            seg = new LineSegment(VertexType.Absolute, new Vector3((float)x + size, (float)y, (float)z), new Vector3((float)x, (float)y - size, (float)z), new Vector3(), color);
                            startPointMarkers.Add(sp.Layer, seg, true);
                            seg = new LineSegment(VertexType.Absolute, new Vector3((float)x - size, (float)y, (float)z), new Vector3((float)x, (float)y + size, (float)z), new Vector3(), color);
                            startPointMarkers.Add(sp.Layer, seg, true);
                            seg = new LineSegment(VertexType.Absolute, new Vector3((float)x - size, (float)y, (float)z), new Vector3((float)x, (float)y - size, (float)z), new Vector3(), color);
                            startPointMarkers.Add(sp.Layer, seg, true);
                                                
                            c++;
                        }
                    }
                }
            }
                        
            // The flag is cleared on every path, including when no markers were added.
            StartPointMarkersDataChanged = false;
        }

        /// <summary>
        /// Replaces the screen polyline with a red line list built from the given points. With
        /// fewer than two points, the old buffer is released and no new one is created.
        /// </summary>
        public void ReadScreenPolyLine(List<double[]> segmentList)
        {
            // The field is nulled here because ReleaseVertexBuffer only clears its own parameter,
            // not the caller's reference.
            ReleaseVertexBuffer(m_pVertexBufferScreenPolyLine);
            m_pVertexBufferScreenPolyLine = null;

            if (gu != null)
            {
                Array.Clear(gu, 0, gu.Length);
                gu = null;
            }
            
            DrawScreenPolyLine(false);
            
            if (segmentList != null && segmentList.Count > 1)
            {
                // N points make N-1 segments of two vertices each, so every interior point is
                // stored twice. For example, 4 points give 6 vertices: p0,p1, p1,p2, p2,p3.
                gu = new CustomVertex.PositionColored[(segmentList.Count - 1) * 2];
                double[] coordinates = null;
                double px = 0;
                double py = 0;
                double pz = 0;
                int c = 0;		
            
                for (int i = 0; i < segmentList.Count - 1; i++)
                {
                    // Each coordinate array must hold at least X, Y and Z in indices 0 to 2.
                    coordinates = segmentList[i];
                    px = coordinates[0];
                    py = coordinates[1];
                    pz = coordinates[2];
                    gu[c].Position = new Vector3((float)px, (float)py, (float)pz);
                    gu[c].Color = Color.Red.ToArgb();

                    coordinates = segmentList[i+1];
                    px = coordinates[0];
                    py = coordinates[1];
                    pz = coordinates[2];
                    c++;
                    gu[c].Position = new Vector3((float)px, (float)py, (float)pz);
                    gu[c].Color = Color.Red.ToArgb();
                    c++;
                }

                ReleaseVertexBuffer(m_pVertexBufferScreenPolyLine);
                // The managed, write-only buffer is sized to the vertex array, and gu is kept in
                // m_pVertexDataScreenPolyLine so the Created handler can refill the buffer from it
                // whenever the event is raised.
                m_pVertexBufferScreenPolyLine = new VertexBuffer(typeof(CustomVertex.PositionColored), gu.Length, m_pDevice, Usage.WriteOnly, VertexFormats.Position | VertexFormats.Diffuse, Pool.Managed);
                m_pVertexBufferScreenPolyLine.Created += new System.EventHandler(this.OnCreateVertexBufferScreenPolyLine);
                m_pVertexDataScreenPolyLine = gu;
                                
                // The handler is called directly once so the new buffer is filled right away.
                OnCreateVertexBufferScreenPolyLine(m_pVertexBufferScreenPolyLine, null);
            }
        }

        /// <summary>
        /// Same thickening algorithm as the public overload below, but it records the entity and
        /// path in je and jd, works on the lists in ga, and takes the node scale factor from the
        /// caller.
        /// </summary>
        private void HighlightToolPath(Entity entity, ToolPath toolPath, float NodeScaleFactor)
        {
            if (entity == null || toolPath == null)
            {
                return;
            }

            this.je = entity;
            this.jd = toolPath;

            if (!ga.ContainsKey(Solution.TPHighlightLayer))
            {
                ga.AddNewLineSegmentList(Solution.TPHighlightLayer);
            }
            if (!ga.ContainsKey(Solution.TPNodeHighlight))
            {
                ga.AddNewLineSegmentList(Solution.TPNodeHighlight);
            }

            // l receives the path lines and n the node markers. Both are cleared, so only one tool
            // path is highlighted at a time.
            var l = ga[Solution.TPHighlightLayer];
            var n = ga[Solution.TPNodeHighlight];
            l.Clear();
            n.Clear();

            Vector3[] Averages = new Vector3[] {
                new Vector3(-0.75f * this.m_CurrentView.SelRectLineScaleFactor, 0, 0),
                new Vector3(0.75f * this.m_CurrentView.SelRectLineScaleFactor, 0, 0),
                new Vector3(0, -0.75f * this.m_CurrentView.SelRectLineScaleFactor, 0),
                new Vector3(0, 0.75f * this.m_CurrentView.SelRectLineScaleFactor, 0),
                new Vector3(-0.75f * this.m_CurrentView.SelRectLineScaleFactor, -0.75f * this.m_CurrentView.SelRectLineScaleFactor, 0),
                new Vector3(0.75f * this.m_CurrentView.SelRectLineScaleFactor, 0.75f * this.m_CurrentView.SelRectLineScaleFactor, 0),
                new Vector3(0.75f * this.m_CurrentView.SelRectLineScaleFactor, -0.75f * this.m_CurrentView.SelRectLineScaleFactor, 0),
                new Vector3(-0.75f * this.m_CurrentView.SelRectLineScaleFactor, 0.75f * this.m_CurrentView.SelRectLineScaleFactor, 0)
            };

            // Paths with fewer than 400 entries get all 8 offset copies; longer paths get only the
            // first 4, the axis-aligned shifts.
            int reapeats = toolPath.Count < 400 ? Averages.Length : Averages.Length / 2;
            var c = Color.Red;

            for (int i = 0; i < reapeats; i++)
            {
                AddLinesFromToolPath(c, c, l, n, toolPath, entity.EntityID, entity.Layer, NodeScaleFactor);   
            }

            // Each list's segments are walked in order across its sub-lists and split into
            // reapeats equal consecutive groups, and group k is moved by Averages[k]. Any
            // exception in a step is swallowed and the loop goes on.
            foreach (var kv in n)
            {
                int linescount = 0;

                foreach (var f in kv.Value.Value2)
                {
                    linescount += f.Count;
                }

                int perlist = linescount / reapeats;


                int llistinx = 0;
                int lineinx = 0;
                for (int i = 0; i < linescount; i++)
                {
                    try
                    {
                        while (lineinx >= kv.Value.Value2[llistinx].Count)
                        {
                            llistinx += 1;
                            lineinx = 0;
                        }

                        var al = kv.Value.Value2[llistinx][lineinx];
                        var av = Averages[i / perlist];

                        al.Set(al.VertexType, 
                            Vector3.Add(al.P1, av), 
                            Vector3.Add(al.P2, av), 
                            Vector3.Add(al.Ref, av),
                            al.Color);

                        lineinx += 1;
                    }
                    catch{ }
                }
            }

            foreach (var kv in l)
            {
                int linescount = 0;

                foreach (var f in kv.Value.Value2)
                {
                    linescount += f.Count;
                }

                int perlist = linescount / reapeats;


                int llistinx = 0;
                int lineinx = 0;
                for (int i = 0; i < linescount; i++)
                {
                    try
                    {
                        while (lineinx >= kv.Value.Value2[llistinx].Count)
                        {
                            llistinx += 1;
                            lineinx = 0;
                        }

                        var al = kv.Value.Value2[llistinx][lineinx];
                        var av = Averages[i / perlist];

                        al.Set(al.VertexType,
                            Vector3.Add(al.P1, av),
                            Vector3.Add(al.P2, av),
                            Vector3.Add(al.Ref, av),
                            al.Color);

                        lineinx += 1;
                    }
                    catch { }
                }
            }

            l.Visible = true;
            n.Visible = true;
        }

        /// <summary>
        /// Highlights a tool path by drawing several slightly shifted copies of it in red, so the
        /// highlight reads as a thicker line. The entity and path are stored in
        /// m_HighlightedToolPathEntity and m_HighlightedToolPath.
        /// </summary>
        public void HighlightToolPath(Entity entity, ToolPath toolPath)
        {
            if (entity == null || toolPath == null)
            {
                return;
            }

            this.m_HighlightedToolPathEntity = entity;
            this.m_HighlightedToolPath = toolPath;

            // The two highlight lists are created on first use and cleared on every call, so the
            // previous highlight is replaced rather than added to.
            if (!VertexBuffers.ContainsKey(Solution.TPHighlightLayer))
            {
                VertexBuffers.AddNewLineSegmentList(Solution.TPHighlightLayer);
            }
            if (!VertexBuffers.ContainsKey(Solution.TPNodeHighlight))
            {
                VertexBuffers.AddNewLineSegmentList(Solution.TPNodeHighlight);
            }

            var lines = VertexBuffers[Solution.TPHighlightLayer];
            var nodes = VertexBuffers[Solution.TPNodeHighlight];
            lines.Clear();
            nodes.Clear();

            // The shift is 0.75 of the view's line scale factor. The eight offsets cover left,
            // right, down, up and the four diagonals, all in the XY plane.
            float offset = 0.75f * this.m_CurrentView.SelRectLineScaleFactor;
            Vector3[] offsets = new Vector3[] {
                new Vector3(-offset, 0, 0),
                new Vector3(offset, 0, 0),
                new Vector3(0, -offset, 0),
                new Vector3(0, offset, 0),
                new Vector3(-offset, -offset, 0),
                new Vector3(offset, offset, 0),
                new Vector3(offset, -offset, 0),
                new Vector3(-offset, offset, 0)
            };

            // With 400 or more path entries only the first four, axis-aligned offsets are used,
            // which halves the number of copies.
            int repeats = toolPath.Count < 400 ? offsets.Length : offsets.Length / 2;
            var color = Color.Red;

            for (int i = 0; i < repeats; i++)
            {
                // The same path is added repeats times, so every node and line segment appears
                // repeats times before the copies are shifted apart.
                AddLinesFromToolPath(color, color, lines, nodes, toolPath, entity.EntityID, entity.Layer, m_CurrentView.SelRectNodeScaleFactor);
            }

            // Segments are counted across all sub-lists of each entry, then walked in order.
            // listIndex and segIndex track the position in the nested lists, and consecutive runs
            // of perOffset segments share one offset.
            foreach (var kv in nodes)
            {
                int total = 0;

                foreach (var list in kv.Value.Value2)
                {
                    total += list.Count;
                }

                // For example, 40 segments with 8 repeats give perOffset 5: segments 0 to 4 move
                // by offsets[0], 5 to 9 by offsets[1], and so on.
                int perOffset = total / repeats;

                int listIndex = 0;
                int segIndex = 0;
                for (int i = 0; i < total; i++)
                {
                    // Any exception in one step is swallowed, and the loop moves on to the next
                    // index.
                    try
                    {
                        // Skips over sub-lists that are used up or empty until segIndex points at
                        // a real segment.
                        while (segIndex >= kv.Value.Value2[listIndex].Count)
                        {
                            listIndex += 1;
                            segIndex = 0;
                        }

                        var segment = kv.Value.Value2[listIndex][segIndex];
                        var shift = offsets[i / perOffset];

                        // P1, P2 and Ref are all moved by the same shift, so the segment keeps its
                        // shape and only its position changes.
                        segment.Set(segment.VertexType,
                            Vector3.Add(segment.P1, shift),
                            Vector3.Add(segment.P2, shift),
                            Vector3.Add(segment.Ref, shift),
                            segment.Color);

                        segIndex += 1;
                    }
                    catch { }
                }
            }

            // Line segments get the same grouping and shifting as the node segments above.
            foreach (var kv in lines)
            {
                int total = 0;

                foreach (var list in kv.Value.Value2)
                {
                    total += list.Count;
                }

                int perOffset = total / repeats;

                int listIndex = 0;
                int segIndex = 0;
                for (int i = 0; i < total; i++)
                {
                    try
                    {
                        while (segIndex >= kv.Value.Value2[listIndex].Count)
                        {
                            listIndex += 1;
                            segIndex = 0;
                        }

                        var segment = kv.Value.Value2[listIndex][segIndex];
                        var shift = offsets[i / perOffset];

                        segment.Set(segment.VertexType,
                            Vector3.Add(segment.P1, shift),
                            Vector3.Add(segment.P2, shift),
                            Vector3.Add(segment.Ref, shift),
                            segment.Color);

                        segIndex += 1;
                    }
                    catch { }
                }
            }

            // Both lists are made visible only after every shift has been applied.
            lines.Visible = true;
            nodes.Visible = true;
        }

        /// <summary>
        /// Highlights a subset of segments by wrapping them in a new LinearToolPath that gets a
        /// copy of the parent's strategy. ParentTP must be a LinearToolPath, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public void HighlightLineSegments(Entity entitiy, ToolPath ParentTP, List<CydeDor.DSegment2D> Segments)
        {
            LinearToolPath s = new LinearToolPath(Segments);
            s.Strategy = new ToolpathingStrategy(((LinearToolPath)ParentTP).Strategy);

            HighlightToolPath(entitiy, s);
        }

        #region DEVICE RELATED STUFF

        /// <summary>
        /// Sets a public instance property of this control by name through reflection. An unknown
        /// name or a property without a public setter is silently ignored, while a value of the
        /// wrong type makes Invoke throw.
        /// </summary>
        public void SetGlobalSettings(string propName, object propValue)    
        {
            Type type = this.GetType();
            PropertyInfo prop = type.GetProperty(propName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.SetProperty);
            if (prop != null)
            {
                MethodInfo info = prop.GetSetMethod();
                if (info != null)
                {
                    object[] args = new object[1];
                    args[0] = propValue;
                    info.Invoke(this, args);
                }
            }
        }

        /// <summary>
        /// Rebuilds the device, then the camera, then the render states, in that order. Nothing is
        /// done while gs is set, as it is after PresentDrawing catches a lost device.
        /// </summary>
        public void OnDeviceReset(object sender, System.EventArgs e)
        {
            if (this.gs == true)
            {
                return;
            }

            InitializeDevice();
            setCam();
            SetupRenderStates();
        }

        public void OnDeviceLost(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Disposes it when the control raises its disposing event. A null field is skipped.
        /// </summary>
        public void OnDisposing(object sender, System.EventArgs e)
        {
            if (this.it != null)
            {
                this.it.Dispose();
            }
        }

        /// <summary>
        /// Cancels the device resize while gs is set, and also while the parent form is minimized
        /// or hidden.
        /// </summary>
        public void OnDeviceResize(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.gs == true)
            {
                e.Cancel = true;
                return;
            }

            // Ignore the resize while the parent form is minimized or hidden
            if (m_pParentForm != null)
            {
                // gp is recomputed on each resize event, so it returns to false once the form is
                // restored and visible again.
                this.gp = m_pParentForm.WindowState == System.Windows.Forms.FormWindowState.Minimized || !m_pParentForm.Visible;

                if (this.gp)
                {
                    e.Cancel = true;
                }
            }
        }

        #endregion

        #region VERTEX BUFFERS CREATION

        /// <summary>
        /// Refills a recreated vertex buffer from m_pVertexData in locked chunks of gy+1 vertices,
        /// and writes a final partial chunk for the rest. The vertex size is found by dividing the
        /// buffer's byte size by VertexCount.
        /// </summary>
        public void OnCreateVertexBuffer(object sender, System.EventArgs e)
        {
            // create a vertex buffer when vertices has been created
            if (m_pVertexData != null)
            {
                VertexBuffer buf = (VertexBuffer)sender;
                
                uint verticesCount = (uint)this.VertexCount;
                int j = 0;
                int k = 0;
                int vertexSize = (int)(buf.SizeInBytes / (long)((ulong)verticesCount));
                int sptr = 0;
                // k counts vertices since the last chunk. When it reaches gy, the gy+1 vertices
                // ending at i are written, and k restarts at -1 so the next chunk also holds gy+1
                // vertices.
                for (uint i = 0u; i < verticesCount; i += 1u)
                {
                    if (k == gy || i == verticesCount - 1u)
                    {
                        int[] j2 = new int[1];
                        if (k == gy)
                        {
                            // For example, with 10 vertices and gy 3, chunks cover vertices 0 to 3
                            // at i=3 and 4 to 7 at i=7. At i=9 the tail branch writes the 2
                            // vertices 8 and 9.
                            sptr = (int)((long)((ulong)i) - gy) * vertexSize;
                            k = -1;
                            j2[0] = gy + 1;
                            j++;
                        }
                        else if (j == 0)
                        {
                            sptr = 0;
                            j2[0] = (int)verticesCount;
                        }
                        else
                        {
                            // sptr still points at the last full chunk, so moving it by one chunk
                            // reaches the first unwritten vertex, and the rest of the vertices are
                            // locked from there.
                            sptr += (gy + 1) * vertexSize;
                            j2[0] = (int)((long)((ulong)verticesCount) - sptr / vertexSize);
                        }
                        // j2 gives the element count for the lock. srcIndex maps the locked bytes
                        // back to the same vertex index in the source array.
                        CustomVertex.PositionColored[] vertices = (CustomVertex.PositionColored[])buf.Lock(sptr, typeof(CustomVertex.PositionColored), LockFlags.None, j2);
                        int srcIndex = sptr / vertexSize;
                        CustomVertex.PositionColored[] verticesDrawn = (CustomVertex.PositionColored[])(this.m_pVertexData);
                        for (int j3 = 0; j3 < j2[0]; j3++)
                        {
                            var newpos = new Vector3(verticesDrawn[srcIndex].X, verticesDrawn[srcIndex].Y, verticesDrawn[srcIndex].Z);
                            vertices[j3].Position = newpos;
                            vertices[j3].Color = verticesDrawn[srcIndex].Color;
                            srcIndex++;
                        }
                        buf.Unlock();
                    }
                    k++;
                }
            }
		}

        /// <summary>
        /// The drag line, screen polyline, drag start point, drag box and worksheet handlers all
        /// copy their saved vertex array into the buffer from offset 0. They do nothing when that
        /// array is null.
        /// </summary>
        public void OnCreateVertexBufferDragLine(object sender, System.EventArgs e)
        {
            if (m_pVertexDataDragLine != null)
            {
                VertexBuffer buf = (VertexBuffer)sender;
                buf.SetData(m_pVertexDataDragLine, 0, LockFlags.None);
            }
        }

        public void OnCreateVertexBufferScreenPolyLine(object sender, System.EventArgs e)
        {
            if (m_pVertexDataScreenPolyLine != null)
            {
                VertexBuffer buf = (VertexBuffer)sender;
                buf.SetData(m_pVertexDataScreenPolyLine, 0, LockFlags.None);
            }
        }
        
        public void OnCreateVertexBufferDragStartPoint(object sender, System.EventArgs e)
        {
            if (this.m_pVertexDataDragStartPoint != null)
            {
                VertexBuffer buf = (VertexBuffer)sender;
                buf.SetData(this.m_pVertexDataDragStartPoint, 0, LockFlags.None);
            }
        }

        public void OnCreateVertexBufferDragBox(object sender, System.EventArgs e)
        {
            if (m_pVertexDataDragBox != null)
            {
                VertexBuffer buf = (VertexBuffer)sender;
                buf.SetData(this.m_pVertexDataDragBox, 0, LockFlags.None);
            }
        }

        public void OnCreateVertexBufferWorkSheet(object sender, System.EventArgs e)
        {
            if (this.m_pVertexDataWorkSheet != null)
            {
                VertexBuffer buf = (VertexBuffer)sender;
                buf.SetData(this.m_pVertexDataWorkSheet, 0, LockFlags.None);
            }
        }

        #endregion

        #region VERTEX BUFFER FUNCTIONS

        // release vertex buffer
        public void ReleaseVertexBuffer(VertexBuffer buf)
        {
            try
            {
                if (buf != null)
                {
                    buf.Dispose();
                    buf = null;
                }
            }
            catch (DirectXException)
            { }
        }
        
        #endregion

        #region DIRECTX DRAWING METHODS

        public bool ClearDevice(Color BackGroundColor)
        {
            // Clear the color buffer for rendering
            try
            {
                if (m_pDevice != null)
                {
                    // Clears both the colour target and the depth buffer, setting depth to 1.0,
                    // the far plane, so the next frame's depth tests start fresh. Returns false
                    // when there is no device or the clear fails.
                    this.m_pDevice.Clear(ClearFlags.Target | ClearFlags.ZBuffer, BackGroundColor, 1.0f, 0);
                    return true;
                }
            }
            catch (DirectXException)
            {
                return false;
            }

            return false;
        }
        
        /// <summary>
        /// Must come before any DrawPrimitive call in a frame, and must be paired with
        /// EndDrawingScene. A false result means there is no device or the call failed.
        /// </summary>
        public bool BeginDrawingScene()
        {
            // begin scene is required to start drawing
            try
            {
                if (m_pDevice != null)
                {
                    m_pDevice.BeginScene();
                    return true;
                }
            }
            catch (DirectXException)
            {
                return false;
            }

            return false;
        }

        public bool EndDrawingScene()
        {
            // end scene is necessary after drawing
            try
            {
                if (m_pDevice != null)
                {
                    m_pDevice.EndScene();
                    return true;
                }
            }
            catch (DirectXException)
            {
                return false;
            }

            return false;
        }
        
        /// <summary>
        /// A lost device sets gs, which makes OnDeviceReset return early and OnDeviceResize cancel.
        /// Driver errors and invalid calls only return false.
        /// </summary>
        public bool PresentDrawing()
        {
            // put the buffers to display and refreh the control
            try
            {
                m_pDevice.Present();
                return true;
            }
            catch (DeviceLostException)
            {
                this.gs = true;
                return false;
            } 
            catch (DriverInternalErrorException)
            {
                return false;
            } 
            catch (InvalidCallException)
            {
                return false;
            }
        }

        /// <summary>
        /// Draws from whatever vertex stream is currently bound on the device. Returns false when
        /// there is no device or DirectX raises an error.
        /// </summary>
        public bool DrawPrimitive(PrimitiveType primitiveType, int startVertex, int primitiveCount)
        {
            // draw primitives of predefined vertices
            try
            {
                if (m_pDevice != null)
                {
                    m_pDevice.DrawPrimitives(primitiveType, startVertex, primitiveCount);
                    return true;
                }
            }
            catch (DirectXException)
            { }

            return false;
        }

        #endregion
    }
}
