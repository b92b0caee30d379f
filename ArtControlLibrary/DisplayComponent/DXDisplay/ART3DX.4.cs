/*
 * Part of a WinForms user control that drives a Direct3D device. It loads a mesh with its
 * textures, draws it one material subset at a time, and gathers line segments as vertex pairs for
 * drawing as a line list. It also sets render states and converts between screen and world
 * coordinates. Nearly every call is gated on m_pDevice. Loading a mesh first runs ReleaseAll and
 * then computes bounding box and sphere data from the mesh's vertex buffer. RenderScene checks the
 * cooperative level, raises RenderingEvent and resets the device when asked. Screen points become
 * world points by casting a ray from the near plane to the far plane and intersecting it with the
 * current view's coordinate plane; ConvertToMouseCoordinates goes the other way.
 */
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX.DirectInput;
using Geometry = Microsoft.DirectX.Direct3D.Geometry;
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using CaldaRen;
using System.Threading;
using ArtDataSet;
using ArtControlLibrary.DisplayComponent.DXDisplay.Viewpoint;
namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
	public partial class ART3DX : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Loads a texture into m_pTexture, which SetOverlayTexture later binds. Returns false when
		/// there is no device yet or the loader throws a DirectXException. Any previously held
		/// m_pTexture is replaced here without being disposed.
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
		/// Binds m_pTexture to texture stage 0, so anything drawn afterwards is sampled from it.
		/// Returns false if either the device or the texture is missing.
		/// </summary>
		public bool SetOverlayTexture()
		{
			try
			{
				if (m_pDevice != null && m_pTexture != null)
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

		public void ReleaseTexture()
		{
			try
			{
				if (m_pTexture != null)
				{
					// The reference is cleared after Dispose so that SetOverlayTexture will refuse
					// to bind a disposed texture.
					m_pTexture.Dispose();
					m_pTexture = null;
				}
			}
			catch (DirectXException)
			{
			}
		}


		/// <summary>
		/// Replaces the current model with the mesh in pPath and returns true on success. A
		/// DirectXException returns false, and if it is thrown after ReleaseAll, the previous mesh
		/// and line data are already gone.
		/// </summary>
		public bool CreateMeshFromFile(string pPath)
		{
			try
			{
				if (m_pDevice != null)
				{
					// Clears the old mesh, its textures, the device vertex buffer and every line
					// list before loading.
					ReleaseAll();
					m_pMesh = Mesh.FromFile(pPath, MeshFlags.SystemMemory, m_pDevice, out m_pMeshExtendedMaterial, out m_pMeshEffectInstances);
					// Both arrays are indexed by material, and RenderMesh relies on that index
					// also being the subset number passed to DrawSubset.
					m_pMeshTextures = new Texture[m_pMeshExtendedMaterial.Length];
					m_pMeshMaterials = new Material[m_pMeshExtendedMaterial.Length];
					for (int i = 0; i < m_pMeshExtendedMaterial.Length; i++)
					{
						if (m_pMeshExtendedMaterial[i].TextureFilename != null)
						{
							// Texture names stored in the mesh file are resolved relative to the
							// mesh file's own directory. For example, "tex.bmp" with pPath
							// "C:\m\part.x" becomes "C:\m\tex.bmp".
							string path = Path.Combine(System.IO.Path.GetDirectoryName(pPath), m_pMeshExtendedMaterial[i].TextureFilename);
							m_pMeshTextures[i] = TextureLoader.FromFile(m_pDevice, path);
						}
						m_pMeshMaterials[i] = m_pMeshExtendedMaterial[i].Material3D;
						// Copying Diffuse into Ambient makes ambient light tint each subset with
						// its own diffuse colour.
						m_pMeshMaterials[i].Ambient = m_pMeshMaterials[i].Diffuse;
					}
					// CalculateWorkProperties reads the vertex buffer of m_pMesh, so it must run
					// after m_pMesh has been assigned above.
					CalculateWorkProperties(m_pMesh);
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
		/// Disposes each non-null texture and then drops the array. Materials with no texture file
		/// already hold null entries here, and those are skipped.
		/// </summary>
		public void ReleaseMeshTextures()
		{
			if (m_pMeshTextures == null)
			{
				return;
			}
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

		/// <summary>
		/// Textures go first because they belong to the mesh. Nothing happens when no mesh is
		/// loaded.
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

		/// <summary>
		/// Draws each material subset in turn, setting stage 0 texture and the device material
		/// before every DrawSubset call.
		/// </summary>
		public void RenderMesh()
		{
			int i = 0;
			try
			{
				if (m_pDevice != null && m_pMesh != null)
				{
					try
					{
						for (i = 0; i < m_pMeshMaterials.Length; i++)
						{
							if (m_pMeshTextures[i] != null)
							{
								m_pDevice.SetTexture(0, m_pMeshTextures[i]);
							}
							else
							{
								// Clearing the stage stops the previous subset's texture from
								// being applied to an untextured subset.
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
		/// Returns the angle of the vector (XDISTANCE, YDISTANCE), built from the reference angle
		/// and the signs of the two components. Trace for (1,1): atan(1) = π/4, X &gt; 0 and Y ≥ 0,
		/// so the result is π/4. For (1,-1): reference π/4, giving HALFPI - π/4 + PI_AND_HALFPI.
		/// For (-1,1): reference π/4, giving HALFPI - π/4 + HALFPI.
		/// </summary>
		public float GETANGLE(float XDISTANCE, float YDISTANCE)
		{
			float thetaangle = 0.0f;
			if (XDISTANCE == 0)
			{
				// Guards the division below. With X = 0 the else branch runs, so Y ≥ 0 returns
				// HALFPI and Y < 0 returns HALFPI + PI.
				thetaangle = HALFPI;
			}
			else
			{
				// The absolute value keeps the reference angle in [0, π/2); the quadrant is
				// applied by the branches that follow.
				thetaangle = Math.Abs((float)(Math.Atan(YDISTANCE / XDISTANCE)));
			}

			if (XDISTANCE > 0.0f)
			{
				if (YDISTANCE < 0) thetaangle = HALFPI - thetaangle + PI_AND_HALFPI;
			}
			else
			{
				if (YDISTANCE < 0) thetaangle = thetaangle + PI;
				else thetaangle = HALFPI - thetaangle + HALFPI;
			}
			return thetaangle;
		}

		/// <summary>
		/// Appends one segment as two vertices, starting at the stored current position and ending
		/// at (X, Y, Z), both in the same colour. The current position is read here but not
		/// changed. The list is created on first use.
		/// </summary>
		public void AddLineToVertexBuffer(float X, float Y, float Z, Color color)
		{
			TransformedColored a = new TransformedColored();
			TransformedColored b = new TransformedColored();

            // A zero offset leaves the coordinates unchanged. It is subtracted from Y and added to
            // X, matching screen axes where Y grows downward.
            const float offset = 0.0f;
			a.X = GetCurrentX() + offset;
			a.Y = GetCurrentY() - offset;
			a.Z = GetCurrentZ();
			a.Color = color.ToArgb();

			b.X = X + offset;
			b.Y = Y - offset;
			b.Z = Z;
			b.Color = color.ToArgb();
			if (m_VertexBuffer == null)
			{
				m_VertexBuffer = new List<TransformedColored>();
			}
			if (m_VertexBuffer != null)
			{
				m_VertexBuffer.Add(a);
				m_VertexBuffer.Add(b);
			}
		}

		/// <summary>
		/// Draws the text MSG into rectangle RCT, using COLOR and FONT.
		/// </summary>
		/// <param name="pMsg"></param>
		/// <param name="rctDest"></param>
		/// <param name="color"></param>
		/// <param name="font"></param>
		public void DrawMyText(string pMsg, Rectangle rctDest, Color color, Microsoft.DirectX.Direct3D.Font font)
		{
			if (font != null)
			{
				// textSprite is passed so the text is batched with that sprite. NoClip lets text
				// run past rctDest rather than being cut off.
				font.DrawText(textSprite, pMsg, rctDest, DrawTextFormat.NoClip, color);
			}
		}

		/// <summary>
		/// Same as the overload above but uses m_defaultFont. Nothing is drawn until that font
		/// exists.
		/// </summary>
		public void DrawMyText(string pMsg, Rectangle rctDest, Color color)
		{
			if (m_defaultFont != null)
			{
				m_defaultFont.DrawText(textSprite, pMsg, rctDest, DrawTextFormat.NoClip, color);
			}
		}

		/// <summary>
		/// Only queues the segment; nothing reaches the screen until RenderGCode draws the device
		/// vertex buffer.
		/// </summary>
		public void DrawLineTo(float X, float Y, float Z, Color color)
		{
			AddLineToVertexBuffer(X, Y, Z, color);
		}

		/// <summary>
		/// Sets the current X,Y,Z coordinates.
		/// </summary>
		/// <param name="X"></param>
		/// <param name="Y"></param>
		/// <param name="Z"></param>
		public void SetCurrentXYZ(float X, float Y, float Z)
		{
			m_CurrentX = X;
			m_CurrentY = Y;
			m_CurrentZ = Z;
		}

		public float GetCurrentX()
		{
			return m_CurrentX;
		}

		public float GetCurrentY()
		{
			return m_CurrentY;
		}

		public float GetCurrentZ()
		{
			return m_CurrentZ;
		}

		public bool IsWindowResized()
		{
			return m_WindowResized;
		}

		/// <summary>
		/// Draws the device vertex buffer as separate line segments, but only when
		/// m_VertexBufferValid is set. The vertex count comes from the m_VertexBuffer list.
		/// </summary>
		public void RenderGCode()
		{
			try
			{
				if (m_pDevice != null)
				{
					if (m_VertexBufferValid)
					{
						m_pDevice.SetStreamSource(0, m_pVertexBuffer, 0);
						m_pDevice.VertexFormat = VertexFormats.Position | VertexFormats.Diffuse;
						// Each segment contributes two vertices, so the primitive count is half
						// the list length. For example, 10 vertices give 5 lines.
						m_pDevice.DrawPrimitives(PrimitiveType.LineList, 0, m_VertexBuffer.Count / 2);
					}
				}
			}
			catch (DirectXException)
			{
			}
		}

		/// <summary>
		/// Builds a world matrix from a position and three rotation angles.
		/// </summary>
		public Matrix MakeWorldMatrix(float XPos, float YPos, float ZPos, float XRot, float YRot, float ZRot)
		{

			Matrix objWorld = Matrix.Identity;
			objWorld = Matrix.Translation(XPos, YPos, ZPos);

			Matrix TotalRotation = Matrix.Identity;
			// With all angles zero, the matrix is the plain translation.
			if (XRot != 0 || YRot != 0 || ZRot != 0)
			{
				Matrix Rotation = Matrix.RotationX(XRot);
				TotalRotation = Matrix.Multiply(TotalRotation, Rotation);
				Rotation = Matrix.RotationY(YRot);
				TotalRotation = Matrix.Multiply(TotalRotation, Rotation);
				Rotation = Matrix.RotationZ(ZRot);
				TotalRotation = Matrix.Multiply(TotalRotation, Rotation);
				// Rotations are composed X, then Y, then Z, and put before the translation, so the
				// object is rotated about its own origin before being moved to (XPos, YPos, ZPos).
				objWorld = Matrix.Multiply(TotalRotation, objWorld);
			}
			return objWorld;
		}

		public void UseBackfaceCulling(bool UseCulling)
		{
			// The flag is stored before the device check, so it is kept even when no device exists
			// yet. The same pattern is used by the three setters below.
			BackfaceCulling = UseCulling;
			try
			{
				if (m_pDevice != null)
				{
					if (UseCulling == true)
					{
						// Triangles wound counter-clockwise on screen are culled.
						m_pDevice.RenderState.CullMode = Cull.CounterClockwise;
					}
					else
					{
						m_pDevice.RenderState.CullMode = Cull.None;
					}
				}
			}
			catch (DirectXException)
			{
			}
		}

		public void ViewWireFrame(bool IsWireFrame)
		{
			WireFrame = IsWireFrame;
			try
			{
				if (m_pDevice != null)
				{
					if (IsWireFrame == true)
					{
						m_pDevice.RenderState.FillMode = FillMode.WireFrame;
					}
					else
					{
						m_pDevice.RenderState.FillMode = FillMode.Solid;
					}
				}
			}
			catch (DirectXException)
			{
			}
		}

		public void UseLighting(bool SwitchOn)
		{
			Lighting = SwitchOn;
			try
			{
				if (m_pDevice != null)
				{
					if (SwitchOn == true)
					{
						m_pDevice.RenderState.Lighting = true;
					}
					else
					{
						m_pDevice.RenderState.Lighting = false;
					}
				}
			}
			catch (DirectXException)
			{
			}
		}

		public void EnableZBuffer(bool Enable)
		{
			m_ZBufferEnabled = Enable;
			try
			{
				if (m_pDevice != null)
				{
					if (m_ZBufferEnabled == true)
					{
						m_pDevice.RenderState.ZBufferEnable = true;
					}
					else
					{
						m_pDevice.RenderState.ZBufferEnable = false;
					}
				}
			}
			catch (DirectXException)
			{
			}
		}

		/// <summary>
		/// RenderScene skips raising RenderingEvent while this flag is set.
		/// </summary>
		public void PauseRender(bool IsPause)
		{
			m_UserPaused = IsPause;
		}

		/// <summary>
		/// Exceptions from Dispose are swallowed, and in that case m_pDevice keeps its old
		/// reference.
		/// </summary>
		public void DisposeRender()
		{
			if (m_pDevice != null)
			{
				try
				{
					m_pDevice.Dispose();
					m_pDevice = null;
				}
				catch (Exception)
				{
				}
			}
		}

        /// <summary>
        /// Checks the cooperative level and renders the scene. Also resets the device
        /// if it needs resetting.
        /// </summary>
        internal void RenderScene(RenderingEventArgs args)
        {
         if(m_pDevice == null)
          {
             return;
          }
            const int D3DERR_DEVICELOST = -2005530520;
            const int D3DERR_DEVICENOTRESET = -2005530519;
            // iRes starts as the lost code and is overwritten by CheckCooperativeLevel's out
            // value. The checks at the end of the method then decide between waiting and
            // resetting.
            int iRes = D3DERR_DEVICELOST;
            bool q = false;
            //check for the cooperative level
            q = m_pDevice.CheckCooperativeLevel(out iRes);
            if (q == true)
            {
                // Only render if the user has not paused the application
                if (!(m_UserPaused))
                {

                    try
                    {
                        
                        //if a form is resized then the flag is set to true and 
                        //it will not render until the form is resized.
                        if (!(m_WindowResized || fIsRendering))
                        {
                            try
                            {
                                fIsRendering = true;
                                if (RenderingEvent != null) RenderingEvent(this, args);
                            }
                            finally
                            {

                                fIsRendering = false;
                            }
                            // A frame that completes re-arms the error dialog below.
                            m_Rendererrorthrown = 0;
                        }

                    }
                    catch (DeviceLostException) // if the device is lost double check cooperative level
                    {
                        m_pDevice.CheckCooperativeLevel(out iRes);
                    }
                    catch (DeviceNotResetException)
                    {
                        m_pDevice.CheckCooperativeLevel(out iRes);
                    }
                    catch (Direct3DXException eErr)
                    {
                        // Rendering is paused while the device is reset, and m_Rendererrorthrown
                        // limits the error dialog to the first failure in a run of failures.
                        PauseRender(true);
                        if (m_Rendererrorthrown == 0)
                            SettingsData.Globals.ShowErrorFormWithException("DirectX cannot find the input mesh for display." + Environment.NewLine + eErr.Message,"Mesh file not found", eErr);

                        // Joining the current thread on itself blocks it for 300 ms before the
                        // reset.
                        Thread.CurrentThread.Join(300);
                        m_pDevice.Reset(SetPresentationParameters());
                        m_Rendererrorthrown = m_Rendererrorthrown + 1;
                        PauseRender(false);
                        return;
                    }

                }
            }

            // While the device is lost it cannot be reset, so the thread sleeps 500 ms and the
            // next call checks again.
            if (iRes == D3DERR_DEVICELOST)
            {
                m_DeviceLost = true;
                System.Threading.Thread.Sleep(500);
                return;
            }
            // The device can be reset now, so fresh presentation parameters are applied.
            if (iRes == D3DERR_DEVICENOTRESET)
            {
                m_DeviceLost = false;
                m_pDevice.Reset(SetPresentationParameters());
            }
        }

        /// <summary>
        /// Drops the mesh, the device vertex buffer and the pending segment list, and resets
        /// PrimitiveCount. Per-worksheet lists are emptied, not removed.
        /// </summary>
        public void ReleaseAll()
        {
            string SheetName;
            PrimitiveCount = 0;
            ReleaseMesh();
            ReleaseVertexBuffer(m_pVertexBuffer);
            if (m_VertexBuffer != null) m_VertexBuffer = null;

            if (VertexBuffers != null)
            {
                // Only worksheet names known to SettingsData.Globals are cleared. A key in
                // VertexBuffers whose name is not in that list keeps its contents.
                foreach (string WorksheetName in SettingsData.Globals.GetWorkSheetNames())
                {
                    SheetName = WorksheetName;
                    if (VertexBuffers.ContainsKey(SheetName))
                    {
                        VertexBuffers[SheetName].Clear();
                    }
                }
            }
        }
        public float GetDistanceIn3D(float x1, float y1, float z1, float x2, float y2, float z2)
        {
            return this.GetDistanceIn3D(new Vector3(x1, y1, z1), new Vector3(x2, y2, z2));
        }
        /// <summary>
        /// Euclidean distance. For example, (0,0,0) to (1,2,2) gives sqrt(1+4+4) = 3.
        /// </summary>
        public float GetDistanceIn3D(Vector3 v1, Vector3 v2)
        {
            return (float)(Math.Sqrt((v2.X - v1.X) * (v2.X - v1.X) + (v2.Y - v1.Y) * (v2.Y - v1.Y) + (v2.Z - v1.Z) * (v2.Z - v1.Z)));
        }
        /// <summary>
        /// Computes the worksheet's bounding box, its midpoint and half-diagonal, and a bounding
        /// sphere from a vertex array with the given stride.
        /// </summary>
        public void CalculateWorkSheetProperties(System.Array pVertexArray, int StrideSize)
        {
            Geometry.ComputeBoundingBox(pVertexArray, StrideSize, out fSheetMin, out fSheetMax);
            float DiagonalLength = GetDistanceIn3D(fSheetMin, fSheetMax);
            // Half the box diagonal is a sphere radius around the box centre that encloses every
            // corner. For min (0,0,0) and max (2,2,1), the diagonal is 3, the radius 1.5 and the
            // centre (1,1,0.5).
            float TwiceCubeMinX = DiagonalLength / 2;
            WorkSheetBoxCentreCoordinate = new Vector3(fSheetMin.X + (fSheetMax.X - fSheetMin.X) / 2, fSheetMin.Y + (fSheetMax.Y - fSheetMin.Y) / 2, fSheetMin.Z + (fSheetMax.Z - fSheetMin.Z) / 2);
            WorkSheetBoxCentreRadius = TwiceCubeMinX;
            Vector3 temp;
            WorkSheetSphereCentreRadius = Geometry.ComputeBoundingSphere(pVertexArray, StrideSize, out temp);
            WorkSheetSphereCentreCoordinate = temp;
        }
        /// <summary>
        /// Calculates and sets the work's minimum and maximum bounding box, diagonal, center,
        /// bounding sphere center and bounding sphere radius.
        /// </summary>
        public void CalculateWorkProperties(Mesh pMesh)
        {
            VertexBuffer pVertexBuffer;
            // The buffer comes from m_pMesh while the vertex count and format come from pMesh, so
            // both are expected to be the same mesh, as they are in CreateMeshFromFile.
            pVertexBuffer = m_pMesh.VertexBuffer;
            GraphicsStream pVertexData;
            // Locking offset 0 with size 0 maps the whole buffer. It stays locked through both
            // computations until the Unlock below.
            pVertexData = pVertexBuffer.Lock(0, 0, 0);
            Geometry.ComputeBoundingBox(pVertexData, pMesh.NumberVertices, pMesh.VertexFormat, out fMin, out fMax);
            float DiagonalLength = GetDistanceIn3D(fMin, fMax);
            float TwiceCubeMinX = DiagonalLength / 2;
            WorkBoxCentreCoordinate = new Vector3(fMin.X + (fMax.X - fMin.X) / 2, fMin.Y + (fMax.Y - fMin.Y) / 2, fMin.Z + (fMax.Z - fMin.Z) / 2);
            WorkBoxCentreRadius = TwiceCubeMinX;
            Vector3 temp;
            WorkSphereCentreRadius = Geometry.ComputeBoundingSphere(pVertexData, pMesh.NumberVertices, pMesh.VertexFormat, out temp);
            WorkSphereCentreCoordinate = temp;
            pVertexBuffer.Unlock();
        }
        /// <summary>
        /// The index goes straight into selectionMeshLocations, so an out-of-range index throws
        /// from that collection.
        /// </summary>
        public CydeDor.Vector3D GetSelectionNodeLocation(int index)
        {
            Vector3 v = selectionMeshLocations[index];
            return new CydeDor.Vector3D(v.X, v.Y, v.Z);
        }
        public VectorPair ConvertMouseCoordinates(System.Drawing.Point pt)
        {
            return ConvertMouseCoordinates(new MousePoint(pt.X, pt.Y));
        }
        /// <summary>
        /// Returns the near-plane point, the far-plane point and their intersection with the
        /// current view's coordinate plane. With no device, the VectorPair is returned with its
        /// default values.
        /// </summary>
        public VectorPair ConvertMouseCoordinates(MousePoint pt)
        {
            VectorPair ecRes = new VectorPair();
            if (m_pDevice != null)
            {
                //near coordinate
                Vector3 realValue;
                // The screen point is unprojected at depth 0 and depth 1, giving the two ends of
                // the pick ray under the current world, view and projection matrices.
                Vector3 posxyz;
                posxyz.X = pt.screenX;
                posxyz.Y = pt.screenY;
                posxyz.Z = 0.0f;
                Viewport vp = m_pDevice.Viewport;
                realValue = Vector3.Unproject(posxyz, vp, m_MatrixProjection, m_MatrixView, m_MatrixWorld);
                ecRes.xnear = realValue.X;
                ecRes.ynear = realValue.Y;
                ecRes.znear = realValue.Z;
                //far coordinate
                Vector3 m_far;
                posxyz.Z = 1.0f; //this is what makes this function convert to 3d world 
                m_far = Vector3.Unproject(posxyz, vp, m_MatrixProjection, m_MatrixView, m_MatrixWorld);
                ecRes.xfar = m_far.X;
                ecRes.yfar = m_far.Y;
                ecRes.zfar = m_far.Z;

                //world
                Vector3 m_world = Plane.IntersectLine(m_CurrentView.CoordinatePlane, realValue, m_far);
                ecRes.xreal = m_world.X;
                ecRes.yreal = m_world.Y;
                ecRes.zreal = m_world.Z;
            }
            return ecRes;
        }

        /// <summary>
        /// Unprojects the point p using the current intersection plane. 
        /// The near, real and far coordinates are output.
        /// </summary>
        /// <param name="p">Input point - x and y coordinates specified.</param>
        /// <param name="near"></param>
        /// <param name="real"></param>
        /// <param name="far"></param>
        public void UnProject(System.Drawing.Point p, out Vector3 near, out Vector3 real, out Vector3 far)
        {
            Vector3 v = new Vector3((float)p.X, (float)p.Y, 0.0f);
            UnProject(v, out near, out real, out far);
        }

        /// <summary>
        /// Unprojects the Vector3 v using the current intersection plane. 
        /// The near, real and far coordinates are output.
        /// </summary>
        /// <param name="v">Input vector - x and y coordinates specified. z coordinates not used</param>
        /// <param name="near"></param>
        /// <param name="real"></param>
        /// <param name="far"></param>
        public void UnProject(Vector3 v, out Vector3 near, out Vector3 real, out Vector3 far)
        {
            if (m_pDevice != null)
            {
                // The viewport and matrices are read while holding instanceToLockOn.
                lock (instanceToLockOn)
                {
                    Viewport vp = m_pDevice.Viewport;
                    // Any incoming Z is overwritten, because only the screen X and Y are used.
                    v.Z = 0.0f;
                    near = Vector3.Unproject(v, vp, m_MatrixProjection, m_MatrixView, m_MatrixWorld);
                    v.Z = 1.0f;
                    far = Vector3.Unproject(v, vp, m_MatrixProjection, m_MatrixView, m_MatrixWorld);

                    real = Plane.IntersectLine(m_CurrentView.CoordinatePlane, near, far);

                }
             }
            else
            {
                // The out parameters must be assigned, so zero vectors stand in when there is no
                // device.
                near = Vector3.Empty;
                real = Vector3.Empty;
                far = Vector3.Empty;
            }
        }
        /// <summary>
        /// Unprojects a vector v using the input plane instead of the current intersection plane.
        /// </summary>
        /// <param name="v"></param>
        /// <param name="intersectionPlane"></param>
        /// <returns>Returns the real coordinate.</returns>
        public Vector3 UnProject(Vector3 v, Plane intersectionPlane)
        {
            if (m_pDevice != null)
            {
                Viewport vp = m_pDevice.Viewport;
                Vector3 eye, real, far;
                v.Z = 0.0f;
                eye = Vector3.Unproject(v, vp, m_MatrixProjection, m_MatrixView, m_MatrixWorld);
                v.Z = 1.0f;
                far = Vector3.Unproject(v, vp, m_MatrixProjection, m_MatrixView, m_MatrixWorld);
                return Plane.IntersectLine(intersectionPlane, eye, far);
            }
            return Vector3.Empty;
        }
        /// <summary>
        /// Calculates and returns the real coordinate of a point on the current intersection plane
        /// using the x and y coordinates of the input vector v.
        /// </summary>
        /// <param name="v">Input v. z coordinate is discarded.</param>
        /// <returns>Returns the real coordinate of the input point.</returns>
        public Vector3 UnProjectWorkPlane(Vector3 v)
        {
            Vector3 a, b, c;
            UnProject(v, out a, out b, out c);
            return b;
        }
        public Vector3 UnProjectWorkPlane(System.Drawing.Point p)
        {
            Vector3 a, b, c;
            UnProject(p, out a, out b, out c);
            return b;
        }
        /// <summary>
        /// Takes a screen coordinate v with depth and returns the corresponding 3 dimensional coordinate.
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public Vector3 UnProjectWithDepth(Vector3 v)
        {
            if (m_pDevice != null)
            {
                Viewport vp = m_pDevice.Viewport;
                return Vector3.Unproject(v, vp, m_MatrixProjection, m_MatrixView, m_MatrixWorld);
            }
            return Vector3.Empty;
        }
        /// <summary>
        /// Converts a 3d (X,Y,Z) coordinate into a 2 dimensional pair of vectors.
        /// </summary>
        public VectorPair ConvertToMouseCoordinates(VectorPair p)
        {
            Vector3 realvector = this.ConvertToMouseCoordinates(p.xreal, p.yreal, p.zreal);
            VectorPair pair = new VectorPair();
            pair.xreal = realvector.X;
            pair.yreal = realvector.Y;
            pair.zreal = realvector.Z;
            return pair;
        }
        /// <summary>
        /// Converts a 3d (X,Y,Z) coordinate into a 2 dimensional pair of vectors.
        /// </summary>
        public Vector3 ConvertToMouseCoordinatesV(Vector3 v)
        {
            return this.ConvertToMouseCoordinates(v.X, v.Y, v.Z);
        }
        /// <summary>
        /// Projects a world point to control pixels using world, view and projection. Dividing by W
        /// gives coordinates in [-1,1], which are mapped to [0,1] and scaled by the control size.
        /// </summary>
        public Vector3 ConvertToMouseCoordinates(float X, float Y, float Z)
        {
            Vector4 vResut = Vector4.Transform(new Vector4(X, Y, Z, 1.0f), m_MatrixWorld * m_MatrixView * m_MatrixProjection);
            Vector3 vCoord = new Vector3(0.0f, 0.0f, 0.0f);
            vCoord.X = (vResut.X / vResut.W * 0.5f) + 0.5f;
            // Y is flipped because screen Y grows downward. A point at (0,0) maps to the control's
            // centre, and one at (1,1) maps to (Width, 0).
            vCoord.Y = 1 - ((vResut.Y / vResut.W * 0.5f) + 0.5f);
            vCoord.X = vCoord.X * this.Size.Width;
            vCoord.Y = vCoord.Y * this.Size.Height;
            return vCoord;
        }
    }
}
