/*
 * Handles the mouse, drawing and colour parts of a Windows Forms control that renders with Managed
 * DirectX. HighlightStartPoint hit-tests start points against the mouse, and WndProc holds back
 * background erasing. UpdateVertexElements checks each display flag, has the matching Update
 * method rewrite a shared vertex array from the stored mouse or selection coordinates, and then
 * copies that array into its vertex buffer. CreateSelectionMeshes allocates the mesh-location
 * arrays that UpdateSelectionBox writes, so it has to run first. The remaining methods build
 * worksheet outlines and bridge segments, resize meshes, and recolour an entity's regions in the
 * registered segment lists.
 */
namespace ArtControlLibrary.DisplayComponent.DXDisplay {
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Security.Permissions;
	using System.Windows.Forms;
	using Microsoft.DirectX.Direct3D;
	using Microsoft.DirectX;
	using ArtControlLibrary.DisplayComponent.DXView;
	using ArtControlLibrary.DisplayComponent.VertexHandlers;

	using CydeDor;

	using ArtDataSet;

	using Globals = SettingsData.Globals;

	public partial class ART3DX : UserControl {
		/// <summary>
		/// Windows message id for erasing the background, intercepted in WndProc.
		/// </summary>
		const int WM_ERASEBKGND = 0x0014;

		/// <summary>
		/// Returns the start point nearest to the mouse position (X, Y), or null if none is close
		/// enough. Only points on the current worksheet whose layer exists and is visible are
		/// tested, each projected to mouse coordinates first.
		/// </summary>
		public StartPointData HighlightStartPoint(int X, int Y) {
			if (StartPoints == null)
				return null;
			// m_StartPointHighlightIndex is reset on every call, so a miss clears the highlight.
			m_StartPointHighlightIndex = -1;
			// currIndex also advances for entries filtered out by worksheet or layer, so it always
			// matches the entry's position in StartPoints.
			int currIndex = 0;
			// minDist has a meaning only once a candidate has been found; the first candidate sets
			// it in the else branch.
			float minDist = 0;
			foreach (StartPointData dt in StartPoints) {
				if (dt.WorkSheet == Globals.WorkSheet && database.LayerSet.ContainsKey(dt.Layer) && database.LayerSet[dt.Layer].Visible) {
					VectorPair vp = new VectorPair();
					vp.xreal = (float)dt.X;
					vp.yreal = (float)dt.Y;
					vp.zreal = (float)dt.Z;

					VectorPair newP = ConvertToMouseCoordinates(vp);

					MousePoint mousePt;
					mousePt.screenX = newP.xreal;
					mousePt.screenY = newP.yreal;

					float x = mousePt.screenX - X;
					float y = mousePt.screenY - Y;

					// No square root is needed because squared distances sort the same way.
					// Example: an offset of (6, 8) gives 36 + 64 = 100, which passes the radius
					// test because only values above 100 are rejected.
					float dist = (x * x) + (y * y);
					// dist is a squared pixel distance, so 100 means a 10-pixel radius. Points
					// outside it still advance currIndex so that m_StartPointHighlightIndex stays an index into
					// StartPoints.
					if (dist > 100) {
						currIndex++;
						continue;
					}
					// Example: candidates at squared distances 64 and then 25; the first is taken
					// through the else branch and the second replaces it. Because the test is
					// strict, a tie keeps the earlier point.
					if (m_StartPointHighlightIndex >= 0) {
						if (dist < minDist) {
							minDist = dist;
							m_StartPointHighlightIndex = currIndex;
						}
					} else {
						minDist = dist;
						m_StartPointHighlightIndex = currIndex;
					}
				}
				currIndex++;
			}
			// m_PreviousStartPointIndex holds the previous result; the marker data is flagged for rebuild only when the
			// highlighted point changes, not on every mouse move.
			if (m_PreviousStartPointIndex != m_StartPointHighlightIndex) {
				m_PreviousStartPointIndex = m_StartPointHighlightIndex;
				StartPointMarkersDataChanged = true;
			}
			if (m_StartPointHighlightIndex >= 0)
				return StartPoints[m_StartPointHighlightIndex];
			else
				return null;
		}

		// Background erase messages are not passed on.
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
		protected override void WndProc(ref Message m) {
			// Returning early skips base.WndProc, so the default background fill never runs and
			// the client area is painted only by the rendering code. Every other message still
			// reaches the base handler.
			switch (m.Msg) {
				case WM_ERASEBKGND:
				return;
			}

			base.WndProc(ref m);
		}

		// Updates the elements in the various vertex buffers.
		void UpdateVertexElements() {

			// Each block first recomputes its CPU-side array and then copies it into its buffer.
			// If the buffer field is null, the NullReferenceException is caught, the array stays
			// updated and the copy is simply skipped.
			if (DrawDragLine) {
				UpdateDragLine();
				try {
					m_pVertexBufferDragLine.SetData(m_dragLineVertexData, 0, LockFlags.None);
				} catch (NullReferenceException) { }
			}
			if (DrawDragStartPoint) {
				UpdateDragStartPoint();
				try {
					m_pVertexBufferDragStartPoint.SetData(m_dragStartPointVertexData, 0, LockFlags.None);
				} catch (NullReferenceException) { }
			}
			if (DrawDragBox) {
				UpdateDragBox();
				try {
					m_pVertexBufferDragBox.SetData(m_dragBoxVertexData, 0, LockFlags.None);
				} catch (NullReferenceException) { }
			}
			// The selection box has no vertex buffer; it only moves the selection mesh locations,
			// which CreateSelectionMeshes must already have allocated.
			if (DrawSelectionBox) {
				UpdateSelectionBox();
			}
			// UpdateWorkSheetVertices recreates m_pVertexBufferWorkSheet, and sets it to null when
			// there are no vertices, in which case the copy below falls into the catch.
			if (ShowWorkSheets) {
				UpdateWorkSheetVertices();
				try {
					m_pVertexBufferWorkSheet.SetData(m_workSheetVertexData, 0, LockFlags.None);
				} catch (NullReferenceException) { }
			}
			// m_pVertexScreenPolyLine may still be null when no cut order path has been built.
			if (ShowCutOrderPath && m_pVertexScreenPolyLine != null) {
				try {
					m_pVertexBufferScreenPolyLine.SetData(m_pVertexScreenPolyLine, 0, LockFlags.None);
				} catch (NullReferenceException) { }
			}
			// we see if there are start points to be shown
			if (GetStartPoints() != null && GetStartPoints().Count > 0) {
				UpdateStartPointSet(GetStartPoints(), Globals.WorkSheet, database.LayerSet);
			}
		}

		/// <summary>
		/// While the current view freezes the camera and no new drawing has been loaded, the
		/// argument is ignored and the stored zoom is returned. Otherwise the argument is stored
		/// and returned. Example: 2 is stored, the camera is frozen, and a call with 5 returns 2;
		/// once a new drawing is flagged, 5 is returned and stored.
		/// </summary>
		float GetZoom(float zoom) {
			if (m_CurrentView != null && m_CurrentView.FreezeCamera && !m_newDrawingLoaded)
				return m_FrozenZoom;
			m_FrozenZoom = zoom;
			return zoom;
		}

		/// <summary>
		/// Works like GetZoom but does not check m_newDrawingLoaded, so a frozen translation stays
		/// frozen even after a new drawing loads.
		/// </summary>
		float GetTranslation(float translation) {
			if (m_CurrentView != null && m_CurrentView.FreezeCamera)
				return m_FrozenTranslation;
			m_FrozenTranslation = translation;
			return translation;
		}

		/// <summary>
		/// Requires m_pDevice. Builds five cylinders (radius 0.5, length 1) and ten spheres (radius
		/// 0.5); their starting locations (i * 6, i, 0) hold until UpdateSelectionBox sets them
		/// from the selection rectangle.
		/// </summary>
		void CreateSelectionMeshes() {
			selMeshes = new Mesh[5];
			selMeshLocations = new Vector3[selMeshes.Length];
			for (int i = 0; i < selMeshes.Length; i++) {
				Mesh cylinder = Mesh.Cylinder(m_pDevice, 0.5f, 0.5f, 1f, 30, 18);
				// The clone has exactly the position-and-normal layout that ScaleMesh reads as
				// PositionNormal; the source cylinder is disposed once it has been copied.
				selMeshes[i] = cylinder.Clone(cylinder.Options.Value, VertexFormats.Position | VertexFormats.Normal, m_pDevice);
				cylinder.Dispose();
				selMeshLocations[i] = new Vector3(i * 6, i, 0f);
			}

			selectionMeshes = new Mesh[10];
			selectionMeshLocations = new Vector3[selectionMeshes.Length];
			selectionActiveMesh = null;
			for (int i = 0; i < selectionMeshes.Length; i++) {
				selectionMeshes[i] = Mesh.Sphere(m_pDevice, 0.5f, 18, 18);
				// The test is true only when neither the Position nor the Normal bit is set; the
				// clone then adds both and computes normals before replacing the sphere.
				if ((selectionMeshes[i].VertexFormat & (VertexFormats.Position | VertexFormats.Normal)) == 0) {
					Mesh withNormals = selectionMeshes[i].Clone(selectionMeshes[i].Options.Value, selectionMeshes[i].VertexFormat | VertexFormats.Position | VertexFormats.Normal, m_pDevice);
					withNormals.ComputeNormals();
					selectionMeshes[i].Dispose();
					selectionMeshes[i] = withNormals;
				}
				selectionMeshLocations[i] = new Vector3(i * 6, i, 0f);
			}
		}

		/// <summary>
		/// Does nothing without a device. The font built from winFont is recreated on each call
		/// while winFont is set, but the tools font (height 12, width 6, bold) is created only
		/// once.
		/// </summary>
		void CreateFonts() {
			if (m_pDevice != null) {
				textSprite = new Sprite(m_pDevice);
				if (winFont != null)
					d3dFont = new Microsoft.DirectX.Direct3D.Font(m_pDevice, winFont);
				if (d3dToolsFont == null)
					d3dToolsFont = new Microsoft.DirectX.Direct3D.Font(m_pDevice, 12, 6, FontWeight.Bold, 1, false, CharacterSet.Ansi,
						Precision.Default, FontQuality.ClearTypeNatural, PitchAndFamily.DefaultPitch, "");
			}
		}

		/// <summary>
		/// The line runs from the start point to m_MouseEndCoordinates, whereas the drag box and
		/// the start-point marker use m_MouseCurrentCoordinates.
		/// </summary>
		void UpdateDragLine() {
			// When m3DMouseStartCoordinatesStored is set, the drag start is anchored to the world point m3DMouseStartCoordinates and re-projected
			// each update, so it follows zoom and pan.
			if (m3DMouseStartCoordinatesStored) {
				VectorPair world = new VectorPair();
				world.xreal = m3DMouseStartCoordinates.X;
				world.yreal = m3DMouseStartCoordinates.Y;
				world.zreal = m3DMouseStartCoordinates.Z;
				VectorPair screen = ConvertToMouseCoordinates(world);
				m_MouseStartCoordinates.screenX = screen.xreal;
				m_MouseStartCoordinates.screenY = screen.yreal;
			}
			UpdateDragLine(m_MouseStartCoordinates, m_MouseEndCoordinates);
		}

		void UpdateDragStartPoint() {
			UpdateDragStartPoint(m_MouseStartCoordinates, m_MouseCurrentCoordinates);
		}

		/// <summary>
		/// Like UpdateDragLine, this re-anchors the stored world start point, but it re-projects it
		/// through Project rather than ConvertToMouseCoordinates.
		/// </summary>
		void UpdateDragBox() {
			if (m3DMouseStartCoordinatesStored) {
				Vector3 projected = Project(m3DMouseStartCoordinates);
				m_MouseStartCoordinates.screenX = projected.X;
				m_MouseStartCoordinates.screenY = projected.Y;
			}
			UpdateDragBox(m_MouseStartCoordinates, m_MouseCurrentCoordinates);
		}

		void UpdateSelectionBox() {
			UpdateSelectionBox(m_ptSelectionStart, m_ptSelectionEnd);
		}

		void UpdateWorkSheetVertices() {
			RebuildWorkSheetVertices();
		}

		/// <summary>
		/// Transformed vertices use z = 0 and w = 1, so these two endpoints are drawn directly in
		/// screen pixels as one segment.
		/// </summary>
		void UpdateDragLine(MousePoint start, MousePoint end) {
			m_dragLineVertexData[0].Position = new Vector4(start.screenX, start.screenY,
				0, 1);
			m_dragLineVertexData[1].Position = new Vector4(end.screenX, end.screenY,
				0, 1);
		}

		/// <summary>
		/// Converts both screen points back to world space and needs m_CurrentView to be set.
		/// Vertices 0 to 7 form four segments in a diamond around the start, and vertices 8 and 9
		/// form the line to the current point. Example: marker size 1 at start (10, 10) gives
		/// (11,10)-(10,11), (10,11)-(9,10), (9,10)-(10,9) and (10,9)-(11,10).
		/// </summary>
		private void UpdateDragStartPoint(MousePoint start, MousePoint end) {
			float markerSize = m_CurrentView.SelRectNodeScaleFactor * 0.7f;
			VectorPair dstart = ConvertMouseCoordinates(start);
			VectorPair dend = ConvertMouseCoordinates(end);

			m_dragStartPointVertexData[0].Position = new Vector3(dstart.xreal + markerSize, dstart.yreal, dstart.zreal);
			m_dragStartPointVertexData[1].Position = new Vector3(dstart.xreal, dstart.yreal + markerSize, dstart.zreal);
			m_dragStartPointVertexData[2].Position = new Vector3(dstart.xreal, dstart.yreal + markerSize, dstart.zreal);
			m_dragStartPointVertexData[3].Position = new Vector3(dstart.xreal - markerSize, dstart.yreal, dstart.zreal);
			m_dragStartPointVertexData[4].Position = new Vector3(dstart.xreal - markerSize, dstart.yreal, dstart.zreal);
			m_dragStartPointVertexData[5].Position = new Vector3(dstart.xreal, dstart.yreal - markerSize, dstart.zreal);
			m_dragStartPointVertexData[6].Position = new Vector3(dstart.xreal, dstart.yreal - markerSize, dstart.zreal);
			m_dragStartPointVertexData[7].Position = new Vector3(dstart.xreal + markerSize, dstart.yreal, dstart.zreal);

			m_dragStartPointVertexData[8].Position = new Vector3(dstart.xreal, dstart.yreal, dstart.zreal);
			m_dragStartPointVertexData[9].Position = new Vector3(dend.xreal, dend.yreal, dend.zreal);
		}

		/// <summary>
		/// The corners are normalised so that dragging in any direction gives the same rectangle.
		/// Example: start (50, 20) and end (10, 40) give min (10, 20) and max (50, 40). Each of the
		/// four edges is a separate pair of vertices, so the shared corners are repeated.
		/// </summary>
		void UpdateDragBox(MousePoint start, MousePoint end) {
			float minx, miny;
			float maxx, maxy;
			if (end.screenX < start.screenX) {
				minx = end.screenX;
				maxx = start.screenX;
			} else {
				minx = start.screenX;
				maxx = end.screenX;
			}
			if (end.screenY < start.screenY) {
				miny = end.screenY;
				maxy = start.screenY;
			} else {
				miny = start.screenY;
				maxy = end.screenY;
			}

			m_dragBoxVertexData[0].Position = new Vector4(minx, miny, 0, 1);
			m_dragBoxVertexData[1].Position = new Vector4(minx, maxy, 0, 1);

			m_dragBoxVertexData[2].Position = new Vector4(minx, maxy, 0, 1);
			m_dragBoxVertexData[3].Position = new Vector4(maxx, maxy, 0, 1);

			m_dragBoxVertexData[4].Position = new Vector4(maxx, maxy, 0, 1);
			m_dragBoxVertexData[5].Position = new Vector4(maxx, miny, 0, 1);

			m_dragBoxVertexData[6].Position = new Vector4(maxx, miny, 0, 1);
			m_dragBoxVertexData[7].Position = new Vector4(minx, miny, 0, 1);
		}

		/// <summary>
		/// The cylinders go to the four corners and the centre. The spheres go to the corners, the
		/// edge midpoints and the centre, and sphere 9 sits beyond the maxx edge. Example: minx 0
		/// and maxx 100 put sphere 9 at x = 150. The width and height are kept in m_selRectScaleX
		/// and m_selRectScaleY.
		/// </summary>
		void UpdateSelectionBox(MousePoint start, MousePoint end) {
			float minx, miny;
			float maxx, maxy;
			if (end.screenX < start.screenX) {
				minx = end.screenX;
				maxx = start.screenX;
			} else {
				minx = start.screenX;
				maxx = end.screenX;
			}
			if (end.screenY < start.screenY) {
				miny = end.screenY;
				maxy = start.screenY;
			} else {
				miny = start.screenY;
				maxy = end.screenY;
			}

			selMeshLocations[0] = new Vector3(minx, miny, 0.0f);
			selMeshLocations[1] = new Vector3(minx, maxy, 0.0f);
			selMeshLocations[2] = new Vector3(maxx, maxy, 0.0f);
			selMeshLocations[3] = new Vector3(maxx, miny, 0.0f);
			selMeshLocations[4] = new Vector3((minx + maxx) / 2.0f, (miny + maxy) / 2.0f, 0.0f);

			selectionMeshLocations[0] = new Vector3(minx, miny, 0.0f);
			selectionMeshLocations[1] = new Vector3(minx, miny + (maxy - miny) / 2.0f, 0.0f);
			selectionMeshLocations[2] = new Vector3((minx + maxx) / 2.0f, (miny + maxy) / 2.0f, 0.0f);
			selectionMeshLocations[3] = new Vector3(minx, maxy, 0.0f);
			selectionMeshLocations[4] = new Vector3(minx + (maxx - minx) / 2.0f, maxy, 0.0f);
			selectionMeshLocations[5] = new Vector3(maxx, maxy, 0.0f);
			selectionMeshLocations[6] = new Vector3(maxx, miny + (maxy - miny) / 2.0f, 0.0f);
			selectionMeshLocations[7] = new Vector3(maxx, miny, 0.0f);
			selectionMeshLocations[8] = new Vector3(minx + (maxx - minx) / 2.0f, miny, 0.0f);
			selectionMeshLocations[9] = new Vector3(minx + ((maxx - minx) * 1.5f), (miny + maxy) / 2.0f, 0.0f);

			m_selRectScaleX = maxx - minx;
			m_selRectScaleY = maxy - miny;
		}

		/// <summary>
		/// Updates the data in the structures used to display worksheets
		/// </summary>
		void RebuildWorkSheetVertices() {
			// Each closed outline becomes vertex pairs: the last point, then every other point
			// twice, then the last point again. Example: A, B, C becomes C, A, A, B, B, C, that is
			// segments C-A, A-B and B-C, or 2n vertices for n points.
			SettingsData.Material m = Globals.GetWorkSheetMaterial();
			List<double[]> shape = new List<double[]>();
			List<Color> color = null;
			if (m != null) {
				if (m.HasRailCut) {
					IList<double[]> current = m.GetPostRailCutShape();
					shape.Add(current[current.Count - 1]);
					for (int j = 0; j < (current.Count - 1); j++) {
						shape.Add(current[j]);
						shape.Add(current[j]);
					}
					shape.Add(current[current.Count - 1]);
					color = new List<Color>();
					while (color.Count < shape.Count) {
						color.Add(Globals.ColorMaterialBounds);
					}
					// The remnant outlines are appended after the material outline. The colour
					// list already covers the material entries, so the loop that follows gives the
					// lighter colour only to the remnant vertices.
					IList<IList<double[]>> remnants = m.PotentialRemnants;
					if (remnants != null) {
						foreach (IList<double[]> currentRemnant in remnants) {
							shape.Add(currentRemnant[currentRemnant.Count - 1]);
							for (int j = 0; j < (currentRemnant.Count - 1); j++) {
								shape.Add(currentRemnant[j]);
								shape.Add(currentRemnant[j]);
							}
							shape.Add(currentRemnant[currentRemnant.Count - 1]);
						}
					}
					while (color.Count < shape.Count) {
						color.Add(ControlPaint.Light(Globals.ColorMaterialBounds));
					}
				} else {
					IList<double[]> sheetShape = m.GetSheetShape();
					shape.Add(sheetShape[sheetShape.Count - 1]);
					for (int j = 0; j < (sheetShape.Count - 1); j++) {
						shape.Add(sheetShape[j]);
						shape.Add(sheetShape[j]);
					}
					shape.Add(sheetShape[sheetShape.Count - 1]);
					color = new List<Color>();
					foreach (double[] p in shape) {
						color.Add(Globals.ColorMaterialBounds);
					}
				}
			}
			// With no worksheets displayed, an empty array is used, and no vertex buffer is
			// created for it.
			if (Globals.DisplayWorkSheetCount == 0) {
				m_workSheetVertexData = new CustomVertex.PositionColored[0]; // Sets all the vertices to 0.
			} else {
				m_workSheetVertexData = new CustomVertex.PositionColored[shape.Count]; // For all worksheets.
					float width = 0.0f;
					int j;
						for (j = 0; j < shape.Count; j++) {
							double[] o = shape[j];
							// Two-value points get z = 0; a third coordinate is used when present.
							Vector3 v = new Vector3(width + (float)o[0], (float)o[1], (o.Length > 2 ? (float)o[2] : 0));
							m_workSheetVertexData[j].Position = v;
							m_workSheetVertexData[j].Color = color[j].ToArgb();
						}
					width += (float)Globals.WorkSheetWidth + (float)Globals.DisplayWorkSheetGap;
			}
			// The worksheets are then put in the VertexBuffer.
			ReleaseVertexBuffer(m_pVertexBufferWorkSheet);
			if (m_workSheetVertexData.Length == 0) {
				m_pVertexBufferWorkSheet = null;
				return;
			}

			m_pVertexBufferWorkSheet = new VertexBuffer(typeof(CustomVertex.PositionColored),
				m_workSheetVertexData.Length, m_pDevice, Usage.WriteOnly, VertexFormats.Position | VertexFormats.Diffuse, Pool.Managed);
			// m_pVertexDataWorkSheet is assigned before the Created handler is called directly, so
			// the handler sees this rebuild's data without waiting for the event.
			m_pVertexBufferWorkSheet.Created += new EventHandler(OnCreateVertexBufferWorkSheet);
			m_pVertexDataWorkSheet = m_workSheetVertexData;
			OnCreateVertexBufferWorkSheet(m_pVertexBufferWorkSheet, null);
			// This will allow shapes other than rectangles to be used for worksheets.
			CalculateWorkSheetProperties(m_workSheetVertexData, CustomVertex.PositionColored.StrideSize);
		}

		/// <summary>
		/// Adds the bridge markers of one nozzle to list under layerName. Arcs are split into lines
		/// using the marker width divided by 20 and a curve value of pi/2; other markers are cast
		/// to DLine2D. When the layer is unknown, the segments are added as visible.
		/// </summary>
		void MakeLineSegmentSet(LineSegmentList list, LinearToolPath current, int nozzle, System.Drawing.Color color, string layerName) {
			Layer currentLayer = null;
			if (database.LayerSet.ContainsKey(layerName))
				currentLayer = database.LayerSet[layerName];
			double width = (double)current.GetMarkerWidth() / 20.0;
			double curve = Math.PI/2;

			foreach (DSegment2D b in current.GetBridgeMarkers(nozzle)) {
				DArc2D arc = b as DArc2D;
				if (arc != null) {
					IList<DLine2D> buffer = arc.ToLines(width, curve);
					foreach (DLine2D lin in buffer) {
						list.Add(layerName, new VertexHandlers.LineSegment(lin, color), currentLayer != null ? currentLayer.Visible : true);
					}
				} else {
					list.Add(layerName, new VertexHandlers.LineSegment((DLine2D)b, color), currentLayer != null ? currentLayer.Visible : true);
				}
			}
		}

		/// <summary>
		/// The mesh must use the PositionNormal layout, as the cloned selection meshes do. GetValue
		/// returns a boxed copy of each struct, so every scaled vertex has to be written back with
		/// SetValue before the buffer is unlocked.
		/// </summary>
		void ScaleMesh(ref Mesh theMesh, float aXScaleFactor, float aYScaleFactor, float aZScaleFactor) {
			int[] numVertices = new int[1];
			numVertices[0] = theMesh.NumberVertices;
			// Lock the vertex buffer, to obtain the 
			// positions of the vertices
			Array aVertices = theMesh.LockVertexBuffer(typeof(CustomVertex.PositionNormal), 0, numVertices);
			for (int i = 0; i < theMesh.NumberVertices; i++) {
				CustomVertex.PositionNormal aVertex = (CustomVertex.PositionNormal)aVertices.GetValue(i);
				aVertex.X = aVertex.X * aXScaleFactor;
				aVertex.Y = aVertex.Y * aYScaleFactor;
				aVertex.Z = aVertex.Z * aZScaleFactor;
				aVertices.SetValue(aVertex, i);
			}

			theMesh.UnlockVertexBuffer();
		}

		/// <summary>
		/// Uniform variant of the three-factor ScaleMesh, with the same layout requirement and
		/// write-back.
		/// </summary>
		void ScaleMesh(ref Mesh theMesh, float aScaleFactor) {
			int[] numVertices = new int[1];
			numVertices[0] = theMesh.NumberVertices;
			// Lock the vertex buffer, to obtain the 
			// positions of the vertices
			Array aVertices = theMesh.LockVertexBuffer(typeof(CustomVertex.PositionNormal), 0, numVertices);
			for (int i = 0; i < theMesh.NumberVertices; i++) {
				CustomVertex.PositionNormal aVertex = (CustomVertex.PositionNormal)aVertices.GetValue(i);
				aVertex.X = aVertex.X * aScaleFactor;
				aVertex.Y = aVertex.Y * aScaleFactor;
				aVertex.Z = aVertex.Z * aScaleFactor;
				aVertices.SetValue(aVertex, i);
			}

			theMesh.UnlockVertexBuffer();
		}

		/// <summary>
		/// Locking with offset 0 and size 0 maps the whole vertex buffer so the sphere covers every
		/// vertex; the buffer is unlocked once the radius and centre are returned.
		/// </summary>
		void ComputeBoundingSphere(ref Mesh theMesh, ref Vector3 oCenter, ref float oRadius) {
			VertexBuffer vertexBuffer = theMesh.VertexBuffer;

			GraphicsStream vertexData = vertexBuffer.Lock(0, 0, LockFlags.None);

			oRadius = Geometry.ComputeBoundingSphere(vertexData, theMesh.NumberVertices, theMesh.VertexFormat, out oCenter);

			vertexBuffer.Unlock();
		}

		/// <summary>
		/// Scales the mesh uniformly so its bounding radius becomes aSize. Example: a radius of 0.5
		/// and aSize 2 give a factor of 4.
		/// </summary>
		void SetMeshSize(ref Mesh theMesh, float aSize, bool onlyXY) {
			Vector3 oCenter = Vector3.Empty;
			float oRadius = 0.0f;

			ComputeBoundingSphere(ref theMesh, ref oCenter, ref oRadius);

			float size = (float)aSize / oRadius;

			ScaleMesh(ref theMesh, size);

		}



		/// <summary>
		/// Changes the display color of an entity
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="color"></param>
		public void ChangeEntityColors(Entity entity, Color color) {
			if (entity == null)
				throw new ArgumentNullException("entity");
			LineSegmentList registeredLineSegments = m_VertexBuffers[Globals.GetWorkSheetName(entity.SheetNumber)];
			LineSegmentList registeredBridgeSegments = m_VertexBuffers[Globals.GetBridgeName(entity.SheetNumber)];
			entity.AddPropertyValue("FrozenColor_PS", color);
			registeredLineSegments.ChangeLayerRegionColor(entity.Layer, entity.EntityID + "", color);
			registeredLineSegments.ChangeLayerRegionColor(entity.Layer, entity.EntityID + "_TP", color);
			registeredBridgeSegments.ChangeLayerRegionColor(entity.Layer, entity.EntityID + "", color);
		}

		/// <summary>
		/// Hides entity by making it transparent
		/// </summary>
		/// <param name="entity"></param>
		public void HideEntity(Entity entity) {
			// Goes through ChangeEntityColors, so Transparent is also stored as the entity's
			// frozen colour.
			ChangeEntityColors(entity, Color.Transparent);
		}

		/// <summary>
		/// Reverts color to non selected color
		/// </summary>
		/// <param name="entity"></param>
		public void ShowEntity(Entity entity) {
			if (entity == null)
				return;
			LineSegmentList registeredLineSegments = m_VertexBuffers[Globals.GetWorkSheetName(entity.SheetNumber)];
			LineSegmentList registeredBridgeSegments = m_VertexBuffers[Globals.GetBridgeName(entity.SheetNumber)];
			bool isSelected = database.Selection.Contains(entity);
			Color color = Color.Black;
			if (entity is OpenContour) {
				color = isSelected ? Globals.ColorSelectedExternalShape : Globals.ColorOpenCountour;
			} else if (entity.IsOutsideShape) {
				color = isSelected ? Globals.ColorSelectedExternalShape : Globals.ColorExternalShape;
			} else {
				color = isSelected ? Globals.ColorSelectedInternalShape : Globals.ColorInternalShape;
			}
			entity.RemovePropertyValue("FrozenColor_PS");
			registeredLineSegments.ChangeLayerRegionColor(entity.Layer, entity.EntityID + "", color);
			registeredLineSegments.ChangeLayerRegionColor(entity.Layer, entity.EntityID + "_TP", Globals.ColorToolPath);
			registeredBridgeSegments.ChangeLayerRegionColor(entity.Layer, entity.EntityID + "", Globals.ColorBridges);
		}
	}
}
