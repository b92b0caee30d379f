/*
 * Loads textures and meshes onto the Direct3D device, draws mesh subsets and line-list toolpaths,
 * switches render states, runs the per-frame render callback with device-loss recovery, and
 * converts points between screen and world space. A mesh load first calls ReleaseAll, then fills
 * parallel material and texture arrays and computes bounding box and sphere values from the mesh's
 * vertices. Lines are gathered as start/end vertex pairs from a current pen position that callers
 * set with SetCurrentXYZ. The screen/world conversions share the device viewport and the world,
 * view and projection matrices, and usually intersect the pick ray with the current view's
 * coordinate plane.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;
using System.Threading;
using System.IO;
using Qios.DevSuite.Components;

namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    public partial class ART3DX : System.Windows.Forms.UserControl

    {
        /// <summary>
        /// Compared against the result code from CheckCooperativeLevel at the end of OnRender, to
        /// choose between waiting and resetting the device.
        /// </summary>
        private const int DeviceLostResult = -2005530520;
        private const int DeviceNotResetResult = -2005530519;

        #region Texture Loading

        /// <summary>
        /// Loads the overlay bitmap into m_pTexture. Returns false when no device exists or DirectX
        /// throws, leaving m_pTexture as it was.
        /// </summary>
        public bool CreateOverlayTexture(string pBitmapFileName)
        {
            try
            {
                if (m_pDevice != null)
                {
                    m_pTexture = TextureLoader.FromFile(m_pDevice, pBitmapFileName);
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
        /// Binds the overlay texture to texture stage 0. Both the device and a texture loaded by
        /// CreateOverlayTexture are needed; otherwise this returns false.
        /// </summary>
        public bool SetOverlayTexture()
        {
            try
            {
                if ((m_pDevice != null) && (m_pTexture != null))
                {
                    m_pDevice.SetTexture(0, m_pTexture);
                    return true;
                }
                return false;
            }
            catch (DirectXException)
            {
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Disposes the overlay texture and nulls the field, so a second call does nothing and
        /// SetOverlayTexture then returns false.
        /// </summary>
        public void ReleaseTexture()
        {
            try
            {
                if (m_pTexture != null)
                {
                    m_pTexture.Dispose();
                    m_pTexture = null;
                }
            }
            catch (DirectXException)
            {
            }
        }

        #region Mesh Loading

        /// <summary>
        /// Replaces whatever is loaded with the mesh in pPath. Each extended material gives one
        /// slot in two parallel arrays: its texture and its material. Any DirectX failure returns
        /// false, after the earlier geometry has already been released.
        /// </summary>
        public bool CreateMeshFromFile(string pPath)
        {
            try
            {
                if (m_pDevice != null)
                {
                    // Frees the previous mesh, its textures and the line vertex data before the
                    // new mesh is loaded into the same fields.
                    ReleaseAll();
                    m_pMesh = Mesh.FromFile(pPath, MeshFlags.SystemMemory, m_pDevice, out m_pMeshExtendedMaterial, out m_pMeshEffectInstances);
                    m_pMeshTextures = new Texture[m_pMeshExtendedMaterial.Length];
                    m_pMeshMaterials = new Material[m_pMeshExtendedMaterial.Length];
                    for (int i = 0; i < m_pMeshExtendedMaterial.Length; i++)
                    {
                        if (m_pMeshExtendedMaterial[i].TextureFilename != null)
                        {
                            // Texture names in the mesh file are resolved relative to the mesh
                            // file's folder; e.g. "C:\m\part.x" with "wood.bmp" loads
                            // "C:\m\wood.bmp".
                            string mPath = Path.Combine(Path.GetDirectoryName(pPath), m_pMeshExtendedMaterial[i].TextureFilename);
                            m_pMeshTextures[i] = TextureLoader.FromFile(m_pDevice, mPath);
                        }
                        m_pMeshMaterials[i] = m_pMeshExtendedMaterial[i].Material3D;

                        // Ambient is copied from diffuse so that, with lighting on, ambient light
                        // tints each subset in its own diffuse colour.
                        m_pMeshMaterials[i].Ambient = m_pMeshMaterials[i].Diffuse;
                    }
                    // Must follow the assignment to m_pMesh, because CalculateWorkProperties reads
                    // the vertex buffer from that field.
                    CalculateWorkProperties(m_pMesh); // Used to calculate world property
                    m_CurrentView.Look_WorldPlan();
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
        /// Disposes each non-null mesh texture, then drops the array. RenderMesh then meets a null
        /// array, which its NullReferenceException handler absorbs.
        /// </summary>
        public void ReleaseMeshTextures()
        {
            if (m_pMeshTextures == null)
                return;

            for (int i = 0; i < m_pMeshTextures.Length; i++)
            {
                if (m_pMeshTextures[i] != null)
                {
                    m_pMeshTextures[i].Dispose();
                    m_pMeshTextures[i] = null;
                }
            }
            m_pMeshTextures = null;
        }

        public void RenderMesh()
        {
            try
            {
                // Render states such as fill mode, culling and lighting that were set earlier stay
                // in force for every subset drawn here.
                if (m_pDevice != null && m_pMesh != null)
                {
                    try
                    {
                        // Subset i is drawn with material i and texture i. The arrays are parallel
                        // and sized from the extended materials. A subset with no texture is
                        // drawn with no texture set.
                        for (int i = 0; i < m_pMeshMaterials.Length; i++)
                        {
                            // Setting a null texture on subsets without one stops them from
                            // showing the texture left bound by the previous subset.
                            if (m_pMeshTextures[i] != null)
                            {
                                m_pDevice.SetTexture(0, m_pMeshTextures[i]);
                            }
                            else
                            {
                                m_pDevice.SetTexture(0, null);
                            }
                            m_pDevice.Material = m_pMeshMaterials[i];
                            m_pMesh.DrawSubset(i);
                        }
                    }
                    catch (NullReferenceException)
                    {
                    }
                }
            }
            catch (DirectXException)
            {
            }
        }

        /// <summary>
        /// Textures go first, so the mesh and its texture array are released together; with no mesh
        /// loaded, nothing is released.
        /// </summary>
        public void ReleaseMesh()
        {
            if (m_pMesh != null)
            {
                ReleaseMeshTextures();
                m_pMesh.Dispose();
                m_pMesh = null;
            }
        }

        #endregion

        /// <summary>
        /// Gives the angle of the vector (XDISTANCE, YDISTANCE) measured round from the positive X
        /// axis. The base angle is |atan(y/x)|, or HALFPI when x is 0, and is then shifted per
        /// quadrant. For example, (1,1) gives atan(1) unchanged; (-1,-1) gives atan(1)+PI; (-1,1)
        /// gives PI-style folding as HALFPI-atan(1)+HALFPI.
        /// </summary>
        public float GETANGLE(float XDISTANCE, float YDISTANCE)
        {
            float ANGLE = 0f;
            if (XDISTANCE == 0)
                ANGLE = HALFPI;
            else
                ANGLE = Math.Abs((float)Math.Atan(YDISTANCE / XDISTANCE));

            // Quadrant choice: x>0 with y>=0 keeps the base angle. x>0 with y<0 folds into the
            // last quadrant via PI_AND_HALFPI. x<=0 with y<0 adds PI. x<=0 with y>=0 mirrors about
            // HALFPI, so (0,1) yields HALFPI.
            if (XDISTANCE > 0)
            {
                if (YDISTANCE < 0)
                    ANGLE = HALFPI - ANGLE + PI_AND_HALFPI;
            }
            else
            if (YDISTANCE < 0)
            {
                ANGLE = ANGLE + PI;
            }
            else
            {
                ANGLE = HALFPI - ANGLE + HALFPI;
            }
            return ANGLE;
        }

        /// <summary>
        /// Line vertices kept in CPU memory in start/end pairs; RenderGCode takes its line count
        /// from this list, and ReleaseAll clears it.
        /// </summary>
        List<ColoredVertex> myVertexBuffer;
        /// <summary>
        /// Current pen position, used as the start of the next line added; only SetCurrentXYZ
        /// changes it.
        /// </summary>
        float m_CurrentX = 0;
        float m_CurrentY = 0;
        float m_CurrentZ = 0;
        bool m_WindowIsResized = false;
        bool m_writeZ = true;

        /// <summary>
        /// Appends one line segment from the current pen position to (X,Y,Z) in a single colour.
        /// The pen does not move, so a polyline needs SetCurrentXYZ(X,Y,Z) after each call. The
        /// list is created on first use.
        /// </summary>
        public void AddLineToVertexBuffer(float X, float Y, float Z, Color color)
        {
            ColoredVertex start = new ColoredVertex();
            ColoredVertex end = new ColoredVertex();
            // With offset at zero, the X and Y shifts below leave the coordinates unchanged.
            float offset = 0;

            start.X = GetCurrentX() + offset;
            start.Y = GetCurrentY() - offset;
            start.Z = GetCurrentZ();

            start.Color = color.ToArgb();

            end.X = X + offset;
            end.Y = Y - offset;
            end.Z = Z;
            end.Color = color.ToArgb();

            if (myVertexBuffer == null)
                myVertexBuffer = new List<ColoredVertex>();

            if (myVertexBuffer != null)
            {
                myVertexBuffer.Add(start);
                myVertexBuffer.Add(end);
            }
        }

        /// <summary>
        /// Draws text through textSprite with clipping off, so text can spill past rctDest. A null
        /// font draws nothing.
        /// </summary>
        public void DrawMyText(string pMsg, Rectangle rctDest, Color color, Microsoft.DirectX.Direct3D.Font font)
        {
            if (font != null)
            {
                font.DrawText(textSprite, pMsg, rctDest, DrawTextFormat.NoClip, color);
            }
        }

        /// <summary>
        /// Same as the overload above but uses m_DefaultFont; nothing is drawn while that font is
        /// null.
        /// </summary>
        public void DrawMyText(string pMsg, Rectangle rctDest, Color color)
        {
            if (m_DefaultFont != null)
            {
                m_DefaultFont.DrawText(textSprite, pMsg, rctDest, DrawTextFormat.NoClip, color);
            }
        }

        public void DrawLineTo(float X, float Y, float Z, Color color)
        {
            AddLineToVertexBuffer(X, Y, Z, color);
        }

        public void SetCurrentXYZ(float X, float Y, float Z)
        {
            m_CurrentX = X;
            m_CurrentY = Y;
            m_CurrentZ = Z;
        }

        public float GetCurrentX() { return m_CurrentX; }
        public float GetCurrentY() { return m_CurrentY; }
        public float GetCurrentZ() { return m_CurrentZ; }
        public bool IsWindowResized() { return m_WindowIsResized; }

        /// <summary>
        /// Draws the toolpath as a line list: two vertices per line, so 10 stored vertices give 5
        /// lines. The vertex data is read from m_pVertexBuffer while the count comes from
        /// myVertexBuffer, so both must hold the same vertices whenever m_GCodeReady is true.
        /// </summary>
        public void RenderGCode()
        {
            try
            {
                if (m_pDevice != null)
                {
                    if (m_GCodeReady)
                    {
                        m_pDevice.SetStreamSource(0, m_pVertexBuffer, 0);
                        m_pDevice.VertexFormat = CustomVertex.PositionColored.Format;
                        m_pDevice.DrawPrimitives(PrimitiveType.LineList, 0, myVertexBuffer.Count / 2);
                    }
                }
            }
            catch (DirectXException)
            {
            }
        }
        /// <summary>
        /// Builds a world matrix that rotates about X, then Y, then Z, then translates. With
        /// Direct3D's row-vector order, Rotation * Translation turns the object about its own
        /// origin before moving it. When all three angles are zero, the matrix is the translation
        /// alone.
        /// </summary>
        public Matrix MakeWorldMatrix(float XPos, float YPos, float ZPos, float XRot, float YRot, float ZRot)
        {
            Matrix newLocation = Matrix.Identity;
            newLocation = Matrix.Translation(XPos, YPos, ZPos);

            Matrix newRotation = Matrix.Identity;
            Matrix rotateX, rotateY, rotateZ;

            if ((XRot != 0) || (YRot != 0) || (ZRot != 0))
            {
                rotateX = Matrix.RotationX(XRot);
                newRotation = Matrix.Multiply(newRotation, rotateX);
                rotateY = Matrix.RotationY(YRot);
                newRotation = Matrix.Multiply(newRotation, rotateY);
                rotateZ = Matrix.RotationZ(ZRot);
                newRotation = Matrix.Multiply(newRotation, rotateZ);
                newLocation = Matrix.Multiply(newRotation, newLocation);
            }
            return newLocation;
        }

        /// <summary>
        /// The flag is stored even without a device. When culling is on, counter-clockwise faces
        /// are dropped, so only clockwise-wound triangles stay visible.
        /// </summary>
        public void UseBackfaceCulling(bool UseCulling)
        {
            BackfaceCulling = UseCulling;
            try
            {
                if (m_pDevice != null)
                {
                    if (UseCulling)
                        m_pDevice.RenderState.CullMode = Cull.CounterClockwise;
                    else
                        m_pDevice.RenderState.CullMode = Cull.None;
                }
            }
            catch (DirectXException)
            {
            }
        }

        /// <summary>
        /// Switches between outline and filled rasterising and stores the choice in WireFrame even
        /// when no device exists.
        /// </summary>
        public void ViewWireFrame(bool IsWireFrame)
        {
            WireFrame = IsWireFrame;
            try
            {
                if (m_pDevice != null)
                {
                    if (IsWireFrame)
                        m_pDevice.RenderState.FillMode = FillMode.WireFrame;
                    else
                        m_pDevice.RenderState.FillMode = FillMode.Solid;
                }
            }
            catch (DirectXException)
            {
            }
        }

        /// <summary>
        /// Stores the lighting choice and applies it to the device; without lighting, vertex
        /// colours are used as they are.
        /// </summary>
        public void UseLighting(bool SwitchOn)
        {
            Lighting = SwitchOn;
            try
            {
                if (m_pDevice != null)
                {
                    if (SwitchOn)
                        m_pDevice.RenderState.Lighting = true;
                    else
                        m_pDevice.RenderState.Lighting = false;
                }
            }
            catch (DirectXException)
            {
            }
        }

        /// <summary>
        /// Enable or disable z-buffer. You may want to off z-buffer to render transparent objects, 
        /// e.g. buildings, water, glass, etc...
        /// default is On
        /// </summary>
        /// <param name="Enable"></param>
        public void EnableZBuffer(bool Enable)
        {
            // m_writeZ keeps the requested state, so it is known even when the device was absent
            // at the time of the call.
            if (Enable)
                m_writeZ = true;
            else
                m_writeZ = false;
            try
            {
                if (m_pDevice != null)
                {
                    if (m_writeZ)
                        m_pDevice.RenderState.ZBufferEnable = true;
                    else
                        m_pDevice.RenderState.ZBufferEnable = false;
                }
            }
            catch (DirectXException)
            {
            }
        }

        /// <summary>
        /// OnRender skips drawing while this is true, but it still checks for device loss and
        /// resets the device.
        /// </summary>
        public void PauseRender(bool IsPause)
        {
            m_UserPaused = IsPause;
        }

        #region Render Network

        /// <summary>
        /// Runs one frame. CheckCooperativeLevel reports whether the device can draw and fills
        /// result with its status code. When drawing is possible, the frame is not paused and no
        /// resize is pending, the render callback runs. Afterwards, a lost device makes the thread
        /// wait 500 ms and marks m_Resetting; a device that needs a reset is reset with fresh
        /// present parameters.
        /// </summary>
        internal void OnRender(RenderingEventArgs e)
        {
            if (m_pDevice == null)
                return;

            int result = DeviceLostResult;
            bool shouldRender = false;

            shouldRender = m_pDevice.CheckCooperativeLevel(out result);

            if (shouldRender)
            {
                if (!m_UserPaused)
                {
                    try
                    {
                        // m_isRendering stops a nested call from re-entering the callback; the
                        // finally block clears it even when the callback throws.
                        if (!m_WindowIsResized && !m_isRendering)
                        {
                            try
                            {
                                m_isRendering = true;
                                if (renderOnceReferenceOnly != null)
                                    renderOnceReferenceOnly(this, e);
                            }
                            finally
                            {
                                m_isRendering = false;
                            }
                            // A successful frame clears the error counter, so the next Direct3DX
                            // error shows its message again.
                            m_RenderExceptionTimes = 0;
                        }
                    }
                    catch (Microsoft.DirectX.Direct3D.DeviceLostException)
                    {
                        // Refreshes result, so the lost or not-reset handling after the try block
                        // sees the device's current status.
                        m_pDevice.CheckCooperativeLevel(out result);
                    }
                    catch (Microsoft.DirectX.Direct3D.DeviceNotResetException)
                    {
                        m_pDevice.CheckCooperativeLevel(out result);
                    }
                    catch (Microsoft.DirectX.Direct3D.Direct3DXException dxE)
                    {
                        // Rendering is paused while recovering. The message box appears only for
                        // the first error in a run of failures, so repeated failures do not flood
                        // the user.
                        PauseRender(true);                        
                        if (m_RenderExceptionTimes == 0)
                        {
                            SettingsData.Globals.ShowErrorFormWithException(Language.LM.str("Art3DX_OnRender_D3DXErrorMessage") + Environment.NewLine + dxE.Message, Language.LM.str("Art3DX_OnRender_D3DXErrorTitle"), dxE);
                        }                        
                        // Joining the current thread on itself blocks for the 300 ms timeout
                        // before the device is reset.
                        Thread.CurrentThread.Join(300);
                        m_pDevice.Reset(CreatePresentParams());
                        m_RenderExceptionTimes += 1;
                        PauseRender(false);
                        // Returns early, so the lost/not-reset checks below are skipped for this
                        // frame.
                        return;
                    }
                }
            }

            if (result == DeviceLostResult)
            {
                m_Resetting = true;
                Thread.Sleep(500);                
            }
            else
                if (result == DeviceNotResetResult)
                {
                    m_Resetting = false;                    
                    m_pDevice.Reset(CreatePresentParams());                    
                }
        }

        #endregion

        /// <summary>
        /// Clears the loaded geometry: the mesh with its textures, the GPU line buffer, the CPU
        /// line list, and the per-worksheet vertex lists. PrimitiveCount is zeroed first.
        /// </summary>
        public void ReleaseAll()
        {
            PrimitiveCount = 0;
            ReleaseMesh();
            ReleaseVertexBuffer(m_pVertexBuffer);
            if (myVertexBuffer != null)
                myVertexBuffer = null;

            if (VertexBuffers != null)
            {
                // Only worksheet names present as keys are cleared; the lists stay in the
                // dictionary, emptied rather than removed.
                var keys = SettingsData.Globals.GetWorkSheetNames();
                string key = null;
                foreach (string k in keys)
                {
                    key = k;
                    if (VertexBuffers.ContainsKey(key))
                        VertexBuffers[key].Clear();
                }
            }
        }

        #region Get Vertex/Plane

        public float GetDistanceIn3D(float x1, float y1, float z1, float x2, float y2, float z2)
        {
            Vector3 v1 = new Vector3(x1, y1, z1);
            Vector3 v2 = new Vector3(x2, y2, z2);
            return GetDistanceIn3D(v1, v2);
        }

        /// <summary>
        /// Euclidean distance; e.g. (0,0,0) to (3,4,0) gives sqrt(9+16+0) = 5.
        /// </summary>
        public float GetDistanceIn3D(Vector3 v1, Vector3 v2)
        {
            return (float)Math.Sqrt((v2.X - v1.X) * (v2.X - v1.X) + (v2.Y - v1.Y) * (v2.Y - v1.Y) + (v2.Z - v1.Z) * (v2.Z - v1.Z));
        }

        /// <summary>
        /// Computes the axis-aligned box of the worksheet vertices, its centre, and half its
        /// diagonal as a radius, plus a separate bounding sphere. For a box from (0,0,0) to
        /// (2,2,1), the diagonal is 3, the radius 1.5 and the centre (1,1,0.5). The sphere values
        /// usually differ from the box values.
        /// </summary>
        public void CalculateWorkSheetProperties(System.Array pVertexArray, int StrideSize)
        {
            Geometry.ComputeBoundingBox(pVertexArray, StrideSize, out m_WorkSheetBoxMin, out m_WorkSheetBoxMax);
            float distance = GetDistanceIn3D(m_WorkSheetBoxMin, m_WorkSheetBoxMax);

            float BoxRadius = distance / 2.0f;

            WorkSheetBoxCentreCoordinate = new Vector3(m_WorkSheetBoxMin.X + (m_WorkSheetBoxMax.X - m_WorkSheetBoxMin.X) / 2.0f, m_WorkSheetBoxMin.Y + (m_WorkSheetBoxMax.Y - m_WorkSheetBoxMin.Y) / 2.0f, m_WorkSheetBoxMin.Z + (m_WorkSheetBoxMax.Z - m_WorkSheetBoxMin.Z) / 2.0f);
            WorkSheetBoxCentreRadius = BoxRadius;

            Vector3 sphereCentre;
            WorkSheetSphereCentreRadius = Geometry.ComputeBoundingSphere(pVertexArray, StrideSize, out sphereCentre);
            WorkSheetSphereCentreCoordinate = sphereCentre;
        }

        /// <summary>
        /// Same calculation for the loaded mesh. The vertex buffer is locked whole (offset and size
        /// 0) while both the box and the sphere are computed from the raw stream, then unlocked.
        /// </summary>
        public void CalculateWorkProperties(Mesh pMesh)
        {
            VertexBuffer vb = m_pMesh.VertexBuffer;
            GraphicsStream gs = vb.Lock(0, 0, 0);
            Geometry.ComputeBoundingBox(gs, pMesh.NumberVertices, pMesh.VertexFormat, out m_BoxMin, out m_BoxMax);
            float distance = GetDistanceIn3D(m_BoxMin, m_BoxMax);

            float BoxRadius = distance / 2.0f;

            WorkBoxCentreCoordinate = new Vector3(m_BoxMin.X + (m_BoxMax.X - m_BoxMin.X) / 2.0f, m_BoxMin.Y + (m_BoxMax.Y - m_BoxMin.Y) / 2.0f, m_BoxMin.Z + (m_BoxMax.Z - m_BoxMin.Z) / 2.0f);
            WorkBoxCentreRadius = BoxRadius;

            Vector3 sphereCentre;
            WorkSphereCentreRadius = Geometry.ComputeBoundingSphere(gs, pMesh.NumberVertices, pMesh.VertexFormat, out sphereCentre);
            WorkSphereCentreCoordinate = sphereCentre;

            vb.Unlock();
        }

        /// <summary>
        /// Converts the stored selection location at index into the CydeDor vector type. An index
        /// outside the list throws.
        /// </summary>
        public CydeDor.Vector3D GetSelectionNodeLocation(int index)
        {
            Vector3 v3d = selectionMeshLocations[index];
            return new CydeDor.Vector3D(v3d.X, v3d.Y, v3d.Z);
        }

        public VectorPair ConvertMouseCoordinates(Point pt)
        {
            return ConvertMouseCoordinates(new MousePoint(pt.X, pt.Y));
        }

        /// <summary>
        /// Turns a screen point into a pick ray and a point on the work plane. Unprojecting at
        /// depth 0 gives the near-plane point and depth 1 the far-plane point. The ray between them
        /// is intersected with the current view's coordinate plane to give the "real" coordinates.
        /// Unlike UnProject, this reads the matrices without taking dxLock.
        /// </summary>
        public VectorPair ConvertMouseCoordinates(MousePoint pt)
        {
            
            Vector3 vNear;
            vNear.X = (float)pt.screenX;
            vNear.Y = (float)pt.screenY;

            Vector3 vReal;
            Vector3 vFar;
            VectorPair vPair = new VectorPair();

            var viewPort = m_pDevice.Viewport;
            vNear.Z = 0.0f;
            vReal = Vector3.Unproject(vNear, viewPort, m_MatrixProjection, m_MatrixView, m_MatrixWorld);
            vPair.xnear = vReal.X;
            vPair.ynear = vReal.Y;
            vPair.znear = vReal.Z;
            vNear.Z = 1.0f;
            vFar = Vector3.Unproject(vNear, viewPort, m_MatrixProjection, m_MatrixView, m_MatrixWorld);
            vPair.xfar = vFar.X;
            vPair.yfar = vFar.Y;
            vPair.zfar = vFar.Z;

            Vector3 vIntersection = Plane.IntersectLine(m_CurrentView.CoordinatePlane, vReal, vFar);
            vPair.xreal = vIntersection.X;
            vPair.yreal = vIntersection.Y;
            vPair.zreal = vIntersection.Z;

            return vPair;
        }

        public void UnProject(System.Drawing.Point p, out Vector3 near, out Vector3 real, out Vector3 far)
        {
            Vector3 v = new Vector3((float)p.X, (float)p.Y, 0);
            UnProject(v, out near, out real, out far);
        }

        /// <summary>
        /// Reads the viewport and matrices while dxLock is held, so other code taking the same lock
        /// cannot change them between the two unprojections. Any Z in v is overwritten.
        /// </summary>
        public void UnProject(Vector3 v, out Vector3 near, out Vector3 real, out Vector3 far)
        {
            object viewPort;
            System.Threading.Monitor.Enter(dxLock);
            try
            {
                viewPort = m_pDevice.Viewport;
                v.Z = 0.0f;
                near = Vector3.Unproject(v, viewPort, m_MatrixProjection, m_MatrixView, m_MatrixWorld);
                v.Z = 1.0f;
                far = Vector3.Unproject(v, viewPort, m_MatrixProjection, m_MatrixView, m_MatrixWorld);
                real = Plane.IntersectLine(m_CurrentView.CoordinatePlane, near, far);
            }
            finally
            {
                System.Threading.Monitor.Exit(dxLock);
            }
            return;
        }

        /// <summary>
        /// Like UnProject but intersects with a caller-given plane. The input Z is replaced by 0
        /// and 1, so only X and Y matter.
        /// </summary>
        public Vector3 UnProject(Vector3 v, Plane intersectionPlane)
        {
            Vector3 near, far, real;
            var viewPort = m_pDevice.Viewport;
            v.Z = 0.0f;
            near = Vector3.Unproject(v, viewPort, m_MatrixProjection, m_MatrixView, m_MatrixWorld);
            v.Z = 1.0f;
            far = Vector3.Unproject(v, viewPort, m_MatrixProjection, m_MatrixView, m_MatrixWorld);
            real = Plane.IntersectLine(intersectionPlane, near, far);
            return real;
        }
        public Vector3 UnProjectWorkPlane(Vector3 v)
        {
            Vector3 near, far, real;
            UnProject(v, out near, out real, out far);
            return real;
        }
        public Vector3 UnProjectWorkPlane(System.Drawing.Point p)
        {
            Vector3 near, far, real;
            UnProject(p, out near, out real, out far);
            return real;
        }
        /// <summary>
        /// Keeps v.Z as the depth: 0 maps to the near plane and 1 to the far plane.
        /// </summary>
        public Vector3 UnProjectWithDepth(Vector3 v) // reverse Project
        {
            var viewPort = m_pDevice.Viewport;
            return Vector3.Unproject(v, viewPort, m_MatrixProjection, m_MatrixView, m_MatrixWorld);
        }

        #endregion

        public VectorPair ConvertToMouseCoordinates(VectorPair p)
        {
            Vector3 mouse_position = ConvertToMouseCoordinates(p.xreal, p.yreal, p.zreal);
            VectorPair vPair = new VectorPair();
            vPair.xreal = mouse_position.X;
            vPair.yreal = mouse_position.Y;
            vPair.zreal = mouse_position.Z;
            return vPair;
        }

        public Vector3 ConvertToMouseCoordinatesV(Vector3 v)
        {
            return ConvertToMouseCoordinates(v.X, v.Y, v.Z);
        }

        /// <summary>
        /// Projects a world point to control pixels. The point goes through world*view*projection
        /// into clip space (despite the variable name), is divided by W into -1..1, is mapped to
        /// 0..1, and Y is flipped so the top is 0. For example, on an 800x600 control, clip-space
        /// centre (0,0) becomes (400,300). The returned Z is always 0.
        /// </summary>
        public Vector3 ConvertToMouseCoordinates(float X, float Y, float Z)
        {
            Vector4 worldspace_position = Vector4.Transform(new Vector4(X, Y, Z, 1.0f), m_MatrixWorld * m_MatrixView * m_MatrixProjection);

            Vector3 mouse_position = new Vector3(0, 0, 0);
            mouse_position.X = worldspace_position.X / worldspace_position.W * 0.5f + 0.5f;
            mouse_position.Y = 1 - (worldspace_position.Y / worldspace_position.W * 0.5f + 0.5f);
            // Scales by the control's own size, not the viewport as Project does, so the two agree
            // only when the viewport fills the control.
            mouse_position.X = mouse_position.X * this.Size.Width;
            mouse_position.Y = mouse_position.Y * this.Size.Height;

            return mouse_position;
        }
        /// <summary>
        /// Projects with the device viewport and keeps depth in Z, unlike
        /// ConvertToMouseCoordinates.
        /// </summary>
        public Vector3 Project(Vector3 v)
        {
            Vector3 loc = v;
            var viewPort = m_pDevice.Viewport;
            return Vector3.Project(loc, viewPort, this.m_MatrixProjection, m_MatrixView, m_MatrixWorld);
        }

        /// <summary>
        /// Stores where the mouse press meets the work plane, not the near-plane point, and sets
        /// the flag that marks the start point as valid.
        /// </summary>
        public void Store3DMouseStartCoordinates(MousePoint ptMouseStart)
        {
            VectorPair m3dStartLocation = ConvertMouseCoordinates(ptMouseStart);
            m3DMouseStartCoordinates.X = m3dStartLocation.xreal;
            m3DMouseStartCoordinates.Y = m3dStartLocation.yreal;
            m3DMouseStartCoordinates.Z = m3dStartLocation.zreal;
            m3DMouseStartCoordinatesStored = true;
        }

        public void Store3DMouseStartCoordinates(float x, float y, float z)
        {
            m3DMouseStartCoordinates.X = x;
            m3DMouseStartCoordinates.Y = y;
            m3DMouseStartCoordinates.Z = z;
            m3DMouseStartCoordinatesStored = true;
        }

        /// <summary>
        /// Only the raw screen point is kept; conversion to world space is left to whoever reads
        /// the selection bounds.
        /// </summary>
        public void StoreSelectionStartCoordinates(MousePoint ptSelectionStart)
        {
            m_ptSelectionStart = ptSelectionStart;
        }

        public void StoreSelectionEndCoordinates(MousePoint ptSelectionEnd)
        {
            m_ptSelectionEnd = ptSelectionEnd;
        }
    }
}
