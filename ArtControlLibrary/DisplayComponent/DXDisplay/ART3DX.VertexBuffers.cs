using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.Collections.Concurrent;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;
using CydeDor;
using CaldaRen;
using System.Collections.Generic;
using SettingsData;
using SettingsData.Toolpathing;
using ArtControlLibrary.DisplayComponent.VertexHandlers;
using ArtDataSet;

namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    public partial class ART3DX : UserControl
    {
        /**
         * This method regenerates the start point markers based on what is in the workSheet.
         * 
         * The method should be called each time a new DXF part is loaded. It can also be 
         * called when an existing DXF part is edited and the 'Pos' value of the part has been
         * changed. 
         */
        public void RegenerateStartPointMarkersVB(List<StartPointData> startpoints, int workSheet, SafeDictionary<string, ArtDataSet.Layer> systemLayers)
        {
            // Clear the vertex buffer for the start point markers
            LineSegmentList startPointMarkersVB = VertexBuffers[Globals.GetStartPointMarkerName(workSheet)];
            // The buffer is cleared even when the list turns out to be null or empty, so old
            // markers never remain on screen.
            startPointMarkersVB.Clear();

            LineSegment ls = null;

            if (startpoints == null)
            {
                // The changed flag is reset on every exit path, so the markers are not regenerated
                // again until new data arrives.
                StartPointMarkersDataChanged = false;
                return;
            }

            if (startpoints.Count == 0)
            {
                StartPointMarkersDataChanged = false;
                return;
            }

            // Will hold start point xyz
            double x = 0, y = 0, z = 0;

            // Startpoint to highlight with a different color
            int startPointIndex = 0;

            // changes the size of the marker if in "Small" mode
            float markerScale = (float)(m_CurrentView.SelRectNodeScaleFactor * 0.6);
            // In small mode the marker is a quarter size. For example, a node scale factor of 10
            // gives 6, or 1.5 when small.
            if (SmallStartPoints)
                markerScale = markerScale / 4f;

            foreach (StartPointData sp in startpoints)
            {
                // Markers belonging to other worksheets are skipped; the buffer holds this
                // worksheet's markers only.
                if (sp.WorkSheet != workSheet)
                    continue;

                // if the layer is visible, draw it
                if (systemLayers.ContainsKey(sp.Layer) && systemLayers[sp.Layer].Visible)
                {
                    x = sp.X;
                    y = sp.Y;
                    z = sp.Z;

                    // The entry whose running index equals m_StartPointHighlightIndex is drawn light blue and the others
                    // red. The index counts only visible markers on this worksheet, so hidden ones
                    // do not shift it.
                    Color c = (startPointIndex == m_StartPointHighlightIndex) ? Color.LightBlue : Color.Red;

                    // X over Point
                    ls = new LineSegment(VertexType.Absolute, 
                        new Vector3((float)x, (float)y, (float)z + markerScale),
                        new Vector3((float)x + markerScale, (float)y, (float)z),
                        new Vector3(), // not used
                        c);
                    // Together the twelve segments outline an octahedron around the point. Four
                    // run from the top apex, four from the bottom apex, and four form the equator
                    // diamond.
                    startPointMarkersVB.Add(sp.Layer, ls, true);

                    ls = new LineSegment(VertexType.Absolute, 
                        new Vector3((float)x, (float)y, (float)z + markerScale),
                       new Vector3((float)x - markerScale, (float)y, (float)z),
                       new Vector3(), // not used
                        c);
                    startPointMarkersVB.Add(sp.Layer, ls, true);

                    ls = new LineSegment(VertexType.Absolute, 
                        new Vector3((float)x, (float)y, (float)z + markerScale),
                       new Vector3((float)x, (float)y + markerScale, (float)z),
                       new Vector3(), // not used
                        c);
                    startPointMarkersVB.Add(sp.Layer, ls, true);

                    ls = new LineSegment(VertexType.Absolute, 
                        new Vector3((float)x, (float)y, (float)z + markerScale),
                       new Vector3((float)x, (float)y - markerScale, (float)z),
                       new Vector3(), // not used
                        c);
                    startPointMarkersVB.Add(sp.Layer, ls, true);

                    ls = new LineSegment(VertexType.Absolute, 
                        new Vector3((float)x, (float)y, (float)z - markerScale),
                       new Vector3((float)x + markerScale, (float)y, (float)z),
                       new Vector3(), // not used
                        c);
                    startPointMarkersVB.Add(sp.Layer, ls, true);

                    ls = new LineSegment(VertexType.Absolute, 
                        new Vector3((float)x, (float)y, (float)z - markerScale),
                       new Vector3((float)x - markerScale, (float)y, (float)z),
                       new Vector3(), // not used
                        c);
                    startPointMarkersVB.Add(sp.Layer, ls, true);

                    ls = new LineSegment(VertexType.Absolute, 
                        new Vector3((float)x, (float)y, (float)z - markerScale),
                       new Vector3((float)x, (float)y + markerScale, (float)z),
                       new Vector3(), // not used
                        c);
                    startPointMarkersVB.Add(sp.Layer, ls, true);

                    ls = new LineSegment(VertexType.Absolute, 
                        new Vector3((float)x, (float)y, (float)z - markerScale),
                       new Vector3((float)x, (float)y - markerScale, (float)z),
                       new Vector3(), // not used
                        c);
                    startPointMarkersVB.Add(sp.Layer, ls, true);

                    ls = new LineSegment(VertexType.Absolute,
                        new Vector3((float)x + markerScale, (float)y, (float)z),
                       new Vector3((float)x, (float)y + markerScale, (float)z),
                       new Vector3(), // not used
                        c);
                    startPointMarkersVB.Add(sp.Layer, ls, true);

                    ls = new LineSegment(VertexType.Absolute, 
                        new Vector3((float)x + markerScale, (float)y, (float)z),
                       new Vector3((float)x, (float)y - markerScale, (float)z),
                       new Vector3(), // not used
                        c);
                    startPointMarkersVB.Add(sp.Layer, ls, true);

                    ls = new LineSegment(VertexType.Absolute, 
                        new Vector3((float)x - markerScale, (float)y, (float)z),
                       new Vector3((float)x, (float)y + markerScale, (float)z),
                       new Vector3(), // not used
                        c);
                    startPointMarkersVB.Add(sp.Layer, ls, true);

                    ls = new LineSegment(VertexType.Absolute, 
                        new Vector3((float)x - markerScale, (float)y, (float)z),
                       new Vector3((float)x, (float)y - markerScale, (float)z),
                       new Vector3(), // not used
                        c);
                    startPointMarkersVB.Add(sp.Layer, ls, true);

                    // The index increases only for markers that were drawn, so m_StartPointHighlightIndex refers to the
                    // visible markers.
                    startPointIndex++;
                }
            }

            StartPointMarkersDataChanged = false;
        }              

        /**
         * Reads a set of data that represents the polygon drawn on the screen and 
         * turns it into a DirectX vertex buffer so that it can be drawn as a polyline. 
         * 
         * @param segmentList: list of segments to turn into a polyline
         */
        public void ReadScreenPolyLine(List<double[]> segmentList)
        {
            this.ReleaseVertexBuffer(this.m_pVertexBufferScreenPolyLine);
            this.m_pVertexBufferScreenPolyLine = null;

            if (this.m_pVertexScreenPolyLine != null)
            {
                Array.Clear(this.m_pVertexScreenPolyLine, 0, this.m_pVertexScreenPolyLine.Length);
                this.m_pVertexScreenPolyLine = null;
            }

            // Turn off showing the ScreenPolyLine for now
            SetScreenPolyLineSegmentsChanged(false);

            if ((segmentList != null) && (segmentList.Count > 1))
            {
                // create an array of two vertices for each of the segmentList.Count - 1
                // segments because a segment needs two points to be drawn in a LineList
                this.m_pVertexScreenPolyLine = new CustomVertex.PositionColored[(segmentList.Count - 1) * 2];

                double[] d = null;
                double x = 0.0;
                double y = 0.0;
                double z = 0.0;
                int vertexIndex = 0;

                for (int i = 0; i < (segmentList.Count - 1); ++i)
                {
                    d = segmentList[i];

                    x = d[0];
                    y = d[1];
                    z = d[2];

                    this.m_pVertexScreenPolyLine[vertexIndex].Position = new Vector3((float)x, (float)y, (float)z);
                    this.m_pVertexScreenPolyLine[vertexIndex].Color = Color.Red.ToArgb();

                    d = segmentList[i + 1];

                    x = d[0];
                    y = d[1];
                    z = d[2];

                    ++vertexIndex;
                    this.m_pVertexScreenPolyLine[vertexIndex].Position = new Vector3((float)x, (float)y, (float)z);
                    this.m_pVertexScreenPolyLine[vertexIndex].Color = Color.Red.ToArgb();

                    ++vertexIndex;
                }
                // The buffer is released again before reallocation, even though it was already
                // released and set to null above.
                this.ReleaseVertexBuffer(this.m_pVertexBufferScreenPolyLine);
                
                this.m_pVertexBufferScreenPolyLine = new VertexBuffer(typeof(CustomVertex.PositionColored), this.m_pVertexScreenPolyLine.Length, m_pDevice, Usage.WriteOnly, CustomVertex.PositionColored.Format, Pool.Managed);

                // Managed-pool buffers may be recreated, so the Created handler refills them from
                // m_pVertexDataScreenPolyLine. The data field must therefore stay set.
                this.m_pVertexBufferScreenPolyLine.Created += OnCreateVertexBufferScreenPolyLine;
                this.m_pVertexDataScreenPolyLine = this.m_pVertexScreenPolyLine;

                // The handler is called directly once so the new buffer is filled immediately.
                this.OnCreateVertexBufferScreenPolyLine(this.m_pVertexBufferScreenPolyLine, null);
            }
        }

        /**
         * Takes an entity and its associated tool path (line segments) and overlays the
         * segments on the actual toolpath in the WorkSheet to highlight it.  Prepares the
         * line segments to be viewed and makes them visible.
         */
        private void HighlightToolPathScaled(ArtDataSet.Entity entity, ArtDataSet.ToolPath toolPath, float lineScaleFactor)
        {
            if ((entity == null) || (toolPath == null))
            {
                return;
            }

            this.m_HighlightedToolPathEntitySave = entity;
            this.m_HighlightedToolPathSave = toolPath;

            // Create the hashmaps If they do not exist
            if (!m_BuildVertexBuffers.ContainsKey("ArtStdHighlightPath0"))
            {
                m_BuildVertexBuffers.AddNewLineSegmentList("ArtStdHighlightPath0");
            }

            if (!m_BuildVertexBuffers.ContainsKey("ArtStdHighlightPath1"))
            {
                m_BuildVertexBuffers.AddNewLineSegmentList("ArtStdHighlightPath1");
            }

            // clear overlay toolpath buffer
            LineSegmentList path0 = m_BuildVertexBuffers["ArtStdHighlightPath0"];
            LineSegmentList path1 = m_BuildVertexBuffers["ArtStdHighlightPath1"];
            path0.Clear();
            path1.Clear();

            Vector3[] vector3 = new Vector3[] {
                new Vector3(-0.75f * m_CurrentView.SelRectLineScaleFactor, 0, 0),
                new Vector3(0.75f * m_CurrentView.SelRectLineScaleFactor, 0, 0),
                new Vector3(0, -0.75f * m_CurrentView.SelRectLineScaleFactor, 0), 
                new Vector3(0, 0.75f * m_CurrentView.SelRectLineScaleFactor, 0), 
                new Vector3(-0.75f * m_CurrentView.SelRectLineScaleFactor,
                    -0.75f * m_CurrentView.SelRectLineScaleFactor, 0), 
                new Vector3(0.75f * m_CurrentView.SelRectLineScaleFactor,
                    0.75f * m_CurrentView.SelRectLineScaleFactor, 0), 
                new Vector3(0.75f * m_CurrentView.SelRectLineScaleFactor,
                    -0.75f * m_CurrentView.SelRectLineScaleFactor, 0), 
                new Vector3(-0.75f * m_CurrentView.SelRectLineScaleFactor,
                    0.75f * m_CurrentView.SelRectLineScaleFactor, 0) 
            };

            // Long paths (400 or more segments) get 4 offset copies instead of 8, which limits the
            // number of segments added.
            int copyCount = (toolPath.Count < 400) ? 8 : 4;
            Color red = Color.Red;

            // SelectToolpathChildObjectType is called copyCount times so that each offset group has its own copy of the path
            // segments to move.
            for (int i = 0; i < copyCount; i++)
            {
                SelectToolpathChildObjectType(red, red, path0, path1, toolPath, entity.EntityID, entity.Layer,
                    lineScaleFactor);
            }

            foreach (Pair<bool, List<List<LineSegment>>> pair2 in path1.Values)
            {
                int segmentCount = 0;
                foreach (List<LineSegment> list in pair2.Value2)
                {
                    segmentCount += list.Count;
                }
                // The segments are split into copyCount equal groups, and each group gets one of the
                // offsets from vector3. When the total is not a multiple of copyCount, the remainder
                // makes j / segmentsPerOffset reach copyCount, and that index is rejected by the empty catch.
                int segmentsPerOffset = segmentCount / copyCount;
                int listIndex = 0;
                int segmentIndex = 0;
                for (int j = 0; j < segmentCount; j++)
                {
                    try
                    {
                        // Moves to the next inner list once the current one has been consumed.
                        while (segmentIndex >= pair2.Value2[listIndex].Count)
                        {
                            listIndex++;
                            segmentIndex = 0;
                        }
                        LineSegment segment = pair2.Value2[listIndex][segmentIndex];
                        // Each group is shifted by one offset. The offsets are ±0.75 ×
                        // SelRectLineScaleFactor along X, along Y and along both diagonals, which
                        // thickens the highlighted path.
                        Vector3 vector2 = vector3[j / segmentsPerOffset];
                        segment.Set(segment.VertexType, Vector3.Add(segment.P1, vector2),
                            Vector3.Add(segment.P2, vector2), Vector3.Add(segment.Ref, vector2), segment.Color);
                        segmentIndex++;
                    }
                    catch
                    {
                    }
                }
            }

            foreach (Pair<bool, List<List<LineSegment>>> pair3 in path0.Values)
            {
                int segmentCount = 0;
                foreach (List<LineSegment> list2 in pair3.Value2)
                {
                    segmentCount += list2.Count;
                }
                int segmentsPerOffset = segmentCount / copyCount;
                int listIndex = 0;
                int segmentIndex = 0;
                for (int k = 0; k < segmentCount; k++)
                {
                    try
                    {
                        while (segmentIndex >= pair3.Value2[listIndex].Count)
                        {
                            listIndex++;
                            segmentIndex = 0;
                        }
                        LineSegment segment2 = pair3.Value2[listIndex][segmentIndex];
                        Vector3 vector4 = vector3[k / segmentsPerOffset];
                        segment2.Set(segment2.VertexType, Vector3.Add(segment2.P1, vector4),
                            Vector3.Add(segment2.P2, vector4), Vector3.Add(segment2.Ref, vector4), segment2.Color);
                        segmentIndex++;
                    }
                    catch
                    {
                    }
                }
            }
            path0.Visible = true;
            path1.Visible = true;
        }

        /**
         * Takes an entity and its associated tool path and overlays offset copies of the
         * path segments on the WorkSheet to highlight it.
         */
        public void HighlightToolPath(Entity entity, ToolPath toolPath)
        {
            if ((entity == null) || (toolPath == null))
            {
                return;
            }

            // Set values for the highlighted toolpath and entity
            this.m_HighlightedToolPathEntity = entity;
            this.m_HighlightedToolPath = toolPath;

            // Create the hashmaps If they do not exist
            if (!VertexBuffers.ContainsKey("ArtStdHighlightPath0"))
            {
                VertexBuffers.AddNewLineSegmentList("ArtStdHighlightPath0");
            }

            if (!VertexBuffers.ContainsKey("ArtStdHighlightPath1"))
            {
                VertexBuffers.AddNewLineSegmentList("ArtStdHighlightPath1");
            }

            LineSegmentList path0 = VertexBuffers["ArtStdHighlightPath0"];
            LineSegmentList path1 = VertexBuffers["ArtStdHighlightPath1"];
            path0.Clear();
            path1.Clear();

            Vector3[] vector3 = new Vector3[] { 
                new Vector3(-0.75f * m_CurrentView.SelRectLineScaleFactor, 0, 0), 
                new Vector3(0.75f * m_CurrentView.SelRectLineScaleFactor, 0, 0), 
                new Vector3(0, -0.75f * m_CurrentView.SelRectLineScaleFactor, 0), 
                new Vector3(0, 0.75f * m_CurrentView.SelRectLineScaleFactor, 0), 
                new Vector3(-0.75f * m_CurrentView.SelRectLineScaleFactor, 
                    -0.75f * m_CurrentView.SelRectLineScaleFactor, 0), 
                new Vector3(0.75f * m_CurrentView.SelRectLineScaleFactor, 
                    0.75f * m_CurrentView.SelRectLineScaleFactor, 0), 
                new Vector3(0.75f * m_CurrentView.SelRectLineScaleFactor, 
                    -0.75f * m_CurrentView.SelRectLineScaleFactor, 0), 
                new Vector3(-0.75f * m_CurrentView.SelRectLineScaleFactor, 
                    0.75f * m_CurrentView.SelRectLineScaleFactor, 0) 
            };

            int copyCount = 0;

            // Toolpath entities with only a few points (belonging to straight lines, etc.) are
            // rendered with 8 crosses at their start and end; toolpath entities with many
            // points (belonging to circles, arcs, splines, etc.) are rendered with 4 crosses
            // at their start and end.
            copyCount = (toolPath.Count < 400) ? 8 : 4;

            System.Drawing.Color pathColor = System.Drawing.Color.Red;
            for (int i = 0; i < copyCount; i++)
            {
                // Unlike the scaled variant, the node scale factor of the current view is passed
                // here, not a caller-supplied factor.
                SelectToolpathChildObjectType(pathColor, pathColor, path0, path1, toolPath, entity.EntityID, entity.Layer,
                    m_CurrentView.SelRectNodeScaleFactor);
            }

            foreach (Pair<bool, List<List<LineSegment>>> pair2 in path1.Values)
            {
                int segmentCount = 0;
                foreach (List<LineSegment> list in pair2.Value2)
                {
                    segmentCount += list.Count;
                }
                
                // The same grouping as in HighlightToolPathScaled applies. segmentsPerOffset segments share one
                // offset, and a remainder or a zero group size is swallowed by the catch.
                int segmentsPerOffset = segmentCount / copyCount;
                int listIndex = 0;
                int segmentIndex = 0;

                for (int j = 0; j < segmentCount; j++)
                {
                    try
                    {
                        // Moves to the next inner list once the current one has been consumed.
                        while (segmentIndex >= pair2.Value2[listIndex].Count)
                        {
                            listIndex++;
                            segmentIndex = 0;
                        }
                        LineSegment segment = pair2.Value2[listIndex][segmentIndex];
                        Vector3 vector2 = vector3[j / segmentsPerOffset];
                        segment.Set(segment.VertexType, Vector3.Add(segment.P1, vector2),
                            Vector3.Add(segment.P2, vector2), Vector3.Add(segment.Ref, vector2), segment.Color);
                        segmentIndex++;
                    }
                    catch
                    {
                    }
                }
            }

            foreach (Pair<bool, List<List<LineSegment>>> pair3 in path0.Values)
            {
                int segmentCount = 0;
                foreach (List<LineSegment> list2 in pair3.Value2)
                {
                    segmentCount += list2.Count;
                }
                int segmentsPerOffset = segmentCount / copyCount;
                int listIndex = 0;
                int segmentIndex = 0;
                for (int k = 0; k < segmentCount; k++)
                {
                    try
                    {
                        while (segmentIndex >= pair3.Value2[listIndex].Count)
                        {
                            listIndex++;
                            segmentIndex = 0;
                        }
                        LineSegment segment2 = pair3.Value2[listIndex][segmentIndex];
                        Vector3 vector4 = vector3[k / segmentsPerOffset];
                        segment2.Set(segment2.VertexType, Vector3.Add(segment2.P1, vector4),
                            Vector3.Add(segment2.P2, vector4), Vector3.Add(segment2.Ref, vector4), segment2.Color);
                        segmentIndex++;
                    }
                    catch
                    {
                    }
                }
            }

            // Both overlay lists are made visible only after all of their segments have been
            // offset.
            path0.Visible = true;
            path1.Visible = true;
        }

        /**
         * Highlights a series of line segments that are part of a tool path but is not actually a tool path.
         */
        public void HighlightLineSegments(Entity entitiy, ToolPath ParentTP, List<DSegment2D> Segments)
        {
            ToolPath c = new LinearToolPath(Segments);
            ((LinearToolPath)c).Strategy = new ToolpathingStrategy(((LinearToolPath)ParentTP).Strategy);
            this.HighlightToolPath(entitiy, c);
        }

        public void SetGlobalSettings(string propName, object propValue)
        {
            Type type = GetType();
            // Only public instance properties with a public setter are set. Unknown names are
            // ignored without error.
            System.Reflection.PropertyInfo setProp = type.GetProperty(propName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.SetProperty);

            if (setProp != null)
            {
                System.Reflection.MethodInfo v = setProp.GetSetMethod();

                if (v != null)
                {
                    object[] o = new object[1];

                    o[0] = propValue;
                    v.Invoke(this, o);
                }
            }
        }

        public void OnDeviceReset(object sender, EventArgs e)
        {
            // While m_DeviceIsLost, set by a lost device in PresentDrawing, is true, no reset work is done.
            if (this.m_DeviceIsLost)
            {
                return;
            }

            bool loaded = InitializeGraphics();

            SetTransforms();
            InitGraphics();
        }

        public void OnDeviceLost(object sender, EventArgs e)
        {
        }

        public void OnDisposing(object sender, EventArgs e)
        {
            if (this.d3dToolsFont != null)
            {
                this.d3dToolsFont.Dispose();
            }
        }

        public void OnDeviceResize(object sender, CancelEventArgs e)
        {
            // The resize is cancelled while the device is lost, and also when the parent form is
            // minimized or hidden, which sets m_ParentFormHidden.
            if (this.m_DeviceIsLost)
            {
                e.Cancel = true;
                return;
            }

            if (this.m_pParentForm != null)
            {
                this.m_ParentFormHidden = (this.m_pParentForm.WindowState == FormWindowState.Minimized) || 
                    (this.m_pParentForm.Visible != true);

                if (this.m_ParentFormHidden)
                {
                    e.Cancel = true;
                }
            }
        }

        /**
         * When a VBuffer is created, ensure that the contents of m_pVertexData are pushed onto that buffer.
         */
        public void OnCreateVertexBuffer(object sender, EventArgs e)
        {
            if (m_pVertexData != null)
            {
                VertexBuffer buffer = (VertexBuffer)sender;
                uint vertexCount = (uint)this.VertexCount;
                
                int fullChunks = 0;
                int chunkCounter = 0;
                // Bytes per vertex, taken from the buffer's total size divided by the vertex
                // count. With 1000 vertices in a 16000-byte buffer this is 16. A vertex count of
                // zero makes this divide by zero.
                int vertexSize = (int)(buffer.SizeInBytes / ((long)vertexCount));

                int byteOffset = 0;
                for (uint i = 0; i < vertexCount; i++)
                {
                    // The data is copied in chunks of m_MaxVertexIndex + 1 vertices. A chunk is flushed when the
                    // per-chunk counter reaches m_MaxVertexIndex or when the last vertex is reached, so no
                    // single lock spans the whole buffer.
                    if ((chunkCounter == this.m_MaxVertexIndex) || (i == (vertexCount - 1)))
                    {
                        int[] lockCount = new int[1];
                        if (chunkCounter == this.m_MaxVertexIndex)
                        {
                            // Byte offset for a full chunk: the index of its first vertex times
                            // the vertex size, so byteOffset is divided by vertexSize below to get the index.
                            byteOffset = (int)((((long)i) - this.m_MaxVertexIndex) * vertexSize);
                            // Set to -1 so that the chunkCounter++ at the end of the loop brings the
                            // counter back to 0 for the next chunk.
                            chunkCounter = -1;
                            lockCount[0] = this.m_MaxVertexIndex + 1;
                            fullChunks++;
                        }
                        else if (fullChunks == 0)
                        {
                            // No full chunk was flushed, so the whole buffer is filled in one lock
                            // starting at offset zero.
                            byteOffset = 0;
                            lockCount[0] = (int)vertexCount;
                        }
                        else
                        {
                            // This is the tail after one or more full chunks. The offset moves one
                            // chunk further in bytes, and the remaining count is the vertices left
                            // after that offset. With m_MaxVertexIndex = 99, vertexSize = 16 and 1000 vertices, the
                            // offset grows by 1600 bytes.
                            byteOffset += ((m_MaxVertexIndex + 1) * vertexSize);
                            lockCount[0] =(int) ((long)vertexCount - (byteOffset / vertexSize));
                        }

                        CustomVertex.PositionColored[] vertexData = (CustomVertex.PositionColored[])buffer.Lock(byteOffset,
                            typeof(CustomVertex.PositionColored), LockFlags.None,
                            lockCount);
                        
                        // Converts the byte offset back into an index into m_pVertexData, so the
                        // source data and the locked range stay aligned.
                        int sourceIndex = byteOffset / vertexSize;
                        
                        CustomVertex.PositionColored[] vectorData = 
                            (CustomVertex.PositionColored[])this.m_pVertexData;

                        for (int j = 0; j < lockCount[0]; j++)
                        {
                            vertexData[j].Position = new Vector3(vectorData[sourceIndex].X, vectorData[sourceIndex].Y,
                                vectorData[sourceIndex].Z);
                            vertexData[j].Color = vectorData[sourceIndex].Color;
                            sourceIndex++;
                        }
                        // The buffer must be unlocked before the next Lock call or before any draw
                        // that uses it.
                        buffer.Unlock();
                    }
                    chunkCounter++;
                }
            }
        }

        public void OnCreateVertexBufferDragLine(object sender, EventArgs e)
        {
            if (this.m_pVertexDataDragLine != null)
            {
                VertexBuffer buffer = (VertexBuffer)sender;
                buffer.SetData(m_pVertexDataDragLine, 0, LockFlags.None);
            }
        }

        public void OnCreateVertexBufferScreenPolyLine(object sender, EventArgs e)
        {
            if (this.m_pVertexDataScreenPolyLine != null)
            {
                VertexBuffer buffer = (VertexBuffer)sender;
                buffer.SetData(m_pVertexDataScreenPolyLine, 0, LockFlags.None);
            }
        }

        public void OnCreateVertexBufferDragStartPoint(object sender, EventArgs e)
        {
            if (this.m_pVertexDataDragStartPoint != null)
            {
                VertexBuffer buffer = (VertexBuffer)sender;
                buffer.SetData(m_pVertexDataDragStartPoint, 0, LockFlags.None);
            }
        }

        public void OnCreateVertexBufferDragBox(object sender, EventArgs e)
        {
            if (this.m_pVertexDataDragBox != null)
            {
                VertexBuffer buffer = (VertexBuffer)sender;
                buffer.SetData(m_pVertexDataDragBox, 0, LockFlags.None);
                
            }
        }

        public void OnCreateVertexBufferWorkSheet(object sender, EventArgs e)
        {
            if (this.m_pVertexDataWorkSheet != null)
            {
                VertexBuffer buffer = (VertexBuffer)sender;
                buffer.SetData(m_pVertexDataWorkSheet, 0, LockFlags.None);
              
            }
        }

        public void ReleaseVertexBuffer(VertexBuffer buf)
        {
            try
            {
                if (buf != null)
                {
                    buf.Dispose();
                    // This only clears the local copy; the caller's field still holds the disposed
                    // buffer and must be nulled by the caller.
                    buf = null;
                }

            }
            catch (DirectXException)
            {
                
            }
        }

        // Bool Functions

        public bool ClearDevice(Color BackGroundColor)
        {
            try
            {
                if (this.m_pDevice != null)
                {

                    // The depth buffer is cleared to 1.0, the far plane, so any geometry drawn in
                    // front passes the depth test.
                    m_pDevice.Clear( ClearFlags.Target | ClearFlags.ZBuffer, // using Target and ZBuffer
                        BackGroundColor,                        // Backcolor is passed in
                        1.0f,                                   // ZBuffer Depth
                        0) ;                                    // Stencil

                    return true;
                }
                return false;
            }
            catch (DirectXException)
            {
                
                return false;
            }
        }

        public bool BeginDrawingScene()
        {
            try
            {
                if (this.m_pDevice != null)
                {
                    m_pDevice.BeginScene();
                    return true;
                }
                return false;
            }
            catch (DirectXException)
            {

                return false;
            }
        }

        public bool EndDrawingScene()
        {
            try
            {
                if (this.m_pDevice != null)
                {
                    this.m_pDevice.EndScene();
                    return true;
                }
                return false;
            }
            catch (DirectXException)
            {

                return false;
            }
        }

        public bool PresentDrawing()
        {
            try
            {
                // This has no null check on the device, unlike the other helpers; a null device
                // throws a non-DirectX exception.
                this.m_pDevice.Present();
                return true;
            }
            catch (DeviceLostException)
            {
                // The lost state is recorded so that reset and resize handling can back off until
                // recovery.
                this.m_DeviceIsLost = true;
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

        public bool DrawPrimitive(PrimitiveType primitiveType, int startVertex, int primitiveCount)
        {
            try
            {
                if (this.m_pDevice != null)
                {
                    m_pDevice.DrawPrimitives(primitiveType, startVertex, primitiveCount);
                    return true;
                }
            }
            catch (DirectXException)
            {

            }
            return false;
        }
    }
}
