/*
 * Renders one frame of the 3D display and builds the device-side geometry that frame draws from.
 * OnRender clears the device, opens a scene and applies pending updates. It then draws in a fixed
 * order: loaded shapes from subscribers, the worksheet outline, the named vertex buffers with only
 * the current worksheet's buffers made visible again, handle objects, screen-space drag aids,
 * cut-order text and path, and lit meshes for coordinate markers and the selection frame; it then
 * restores world transform and material and presents. OnCreateDevice fills the worksheet, drag
 * line, drag start point and drag box buffers that OnRender binds. Paint and Resize both request a
 * deep repaint, and Dispose releases fonts, sprite, buffers and device.
 */
using CaldaRen;
using CaldaRen.Collections.Generic;
using ArtControlLibrary;
using CydeDor;
using ArtMessageBox;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ArtDataSet;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using ArtControlLibrary.DisplayComponent;
using Width = CaldaRen.Width;

namespace ArtControlLibrary.DisplayComponent.DXDisplay {
  public partial class ART3DX : UserControl {
    void OnRender(object src, RenderingEventArgs e) {
      // With no worksheets the method returns before clearing, so no scene is begun or presented
      // for this call.
      if (SettingsData.Globals.WorksheetManager.GetWorkSheets().Count == 0)
        return;
      ClearDevice(BackgroundColor);
      // Everything below, including the present, runs only when the scene could be begun.
      if (BeginDrawingScene()) {
        EnableZBuffer(true);
        ApplyPendingUpdates();
        DrawBackground();
        // On a shallow render with no selection box, the selection information is reset to zeros.
        if (e.RenderType == RenderEnum.Shallow && !DrawSelectionBox)
          SettingsData.Globals.ShowSelectionInformation(0d, 0d, 0d);
        // The polyline and start-point buffers are rebuilt only when their change flags are set,
        // so frames without changes reuse the existing vertex data.
        if (ScreenPolyLineDataChanged)
          ReadScreenPolyLine(ScreenPolyLineSegments);
        if (ShowStartPointMarkers && StartPointMarkersDataChanged)
          RegenerateStartPointMarkersVB(StartPoints, SettingsData.Globals.WorkSheet, this.database.LayerSet);

        //settup render
        RenderStep1Setup();
        // Lighting stays off for the vertex-coloured line geometry and is switched on only before
        // the mesh draws further down.
        m_pDevice.RenderState.Lighting = false;

        // draw loaded shapes
        if (RenderLoadedShapes != null) {
          try {
            // A depth bias of 1 is active only while subscribers draw loaded shapes, and it is put
            // back to 0 before any other geometry is drawn.
            m_pDevice.RenderState.DepthBias = 1;
            RenderLoadedShapes(this, new RenderModuleEventArgs(m_pDevice, this.database.LayerSetDictionary.Values));
            m_pDevice.RenderState.DepthBias = 0;
          }
          catch {
            throw;
          }
        }

        // draw worksheet
        if (ShowWorkSheets && SettingsData.Globals.DisplayWorkSheetCount > 0) {
          m_pDevice.SetStreamSource(0, m_pVertexBufferWorkSheet, 0);
          m_pDevice.VertexFormat = VertexFormats.Diffuse | VertexFormats.Position;
          try {
            // A line list takes two vertices per line, so the vertex count is halved; with
            // table.Count * 2 vertices per sheet, a four-point sheet shape over two sheets gives
            // 16 vertices and 8 lines. An InvalidCallException is swallowed so the rest of the
            // frame still draws.
            m_pDevice.DrawPrimitives(PrimitiveType.LineList, 0, m_workSheetVertexData.Length / 2);
          }
          catch (Microsoft.DirectX.Direct3D.InvalidCallException) {
          }
        }

        // hide work sheet operations
        string vbname = null;
        // Every worksheet's outline, bridge, open-contour and start-point buffers are hidden here,
        // and only the current worksheet's are made visible again after chippings are drawn. Each
        // lookup is guarded by ContainsKey, so worksheets without a given buffer are passed over.
        foreach (int i in SettingsData.Globals.GetWorkSheets()) {
          vbname = SettingsData.Globals.GetWorkSheetName(i);
          if (VertexBuffers.ContainsKey(vbname))
            VertexBuffers[vbname].Visible = false;

          vbname = SettingsData.Globals.GetBridgeName(i);
          if (VertexBuffers.ContainsKey(vbname))
            VertexBuffers[vbname].Visible = false;

          vbname = SettingsData.Globals.GetOpenContourName(i);
          if (VertexBuffers.ContainsKey(vbname))
            VertexBuffers[vbname].Visible = false;

          vbname = SettingsData.Globals.GetStartPointMarkerName(i);
          if (VertexBuffers.ContainsKey(vbname))
            VertexBuffers[vbname].Visible = false;
        }


        // draw chippings
        if (RenderChippings != null) {
          // World transform and material are saved because the chippings handler may change them;
          // both are restored after it returns, and lighting is forced back off.
          Matrix oldWorld = this.m_pDevice.Transform.World;
          Material oldMaterial = this.m_pDevice.Material;
          RenderChippings(this, null);
          m_pDevice.RenderState.Lighting = false;
          m_pDevice.Transform.World = oldWorld;
          m_pDevice.Material = oldMaterial;
          // Only the depth buffer is cleared, so geometry drawn after the chippings is
          // depth-tested against a fresh buffer; with ZBuffer as the only flag, the colour and
          // stencil arguments are not used.
          m_pDevice.Clear(ClearFlags.ZBuffer, Color.Black, 1.0f, 10);
        }

        //unhide
        VertexBuffers[SettingsData.Globals.GetWorkSheetName(SettingsData.Globals.WorkSheet)].Visible = true;
        VertexBuffers[SettingsData.Globals.GetBridgeName(SettingsData.Globals.WorkSheet)].Visible = true;
        VertexBuffers[SettingsData.Globals.GetOpenContourName(SettingsData.Globals.WorkSheet)].Visible = true;
        // The start-point marker buffer of the current worksheet is made visible only while
        // markers are shown.
        if (ShowStartPointMarkers)
          VertexBuffers[SettingsData.Globals.GetStartPointMarkerName(SettingsData.Globals.WorkSheet)].Visible = true;

        
        VertexBuffers.Render(m_pDevice, true, this.database.LayerSetDictionary.Values);

        // draw handle objects
        if (RenderHandleObjects != null) {
          RenderHandleObjects(this, new RenderModuleEventArgs(m_pDevice, this.database.LayerSetDictionary.Values));
        }

        // Drag box
        if (DrawDragBox) {
          // The drag box uses pretransformed (PositionRhw) screen-space vertices; its 8 vertices
          // give 4 lines.
          m_pDevice.SetStreamSource(0, m_pVertexBufferDragBox, 0);
          m_pDevice.VertexFormat = VertexFormats.Diffuse | VertexFormats.PositionRhw;
          try {
            m_pDevice.DrawPrimitives(PrimitiveType.LineList, 0, 4);
          }
          catch (Microsoft.DirectX.Direct3D.InvalidCallException) {
          }
        }

        // Draw 3D Objects
        if (PrimitiveCount > 0 || mMeshCoordPairs.Count > 0 || RenderChippings != null) {
          // One material is shared by all mesh draws below, and its diffuse colour is set again
          // before each draw.
          Material material = new Material();
          
          // Render drag line
          if (DrawDragLine) {
            m_pDevice.SetStreamSource(0, m_pVertexBufferDragLine, 0);
            m_pDevice.VertexFormat = VertexFormats.Diffuse | VertexFormats.PositionRhw;
            try {
              // Two screen-space vertices make the single drag line.
              m_pDevice.DrawPrimitives(PrimitiveType.LineList, 0, 1);
            } catch (Microsoft.DirectX.Direct3D.InvalidCallException) {
            }
          }
          // Render Drag Start Point
          if (DrawDragStartPoint) {
            m_pDevice.SetStreamSource(0, m_pVertexBufferDragStartPoint, 0);
            m_pDevice.VertexFormat = VertexFormats.Position | VertexFormats.Diffuse;
            try {
              // Ten vertices make five lines for the start point marker.
              m_pDevice.DrawPrimitives(PrimitiveType.LineList, 0, 5);
            } catch (Microsoft.DirectX.Direct3D.InvalidCallException) {
            }
          }

          // draw cut order text
          if (ShowCutOrder) {
            try {
              // Text is drawn between sprite Begin and End; any exception here is swallowed so the
              // frame continues.
              this.textSprite.Begin(SpriteFlags.AlphaBlend | SpriteFlags.SortTexture);
              m_CurrentView.RenderText(m_cutOrderList, SettingsData.Globals.WorkSheet, this.database.LayerSet);
              this.textSprite.End();
            }
            catch ( Exception ) {
              // pass exception as we do not want to stop execuation
            }
          }
        
          // Draw Polyline marked from cut order
          if (ShowCutOrderPath && m_pVertexBufferScreenPolyLine != null) {
            m_pDevice.SetStreamSource(0, m_pVertexBufferScreenPolyLine, 0);
            m_pDevice.VertexFormat = VertexFormats.Diffuse | VertexFormats.Position;
            try {
              // The line count comes from the buffer size: bytes divided by the 16-byte
              // PositionColored stride gives vertices, and halving gives lines, for example 960
              // bytes is 60 vertices and 30 lines.
              m_pDevice.DrawPrimitives(PrimitiveType.LineList, 0, m_pVertexBufferScreenPolyLine.SizeInBytes / CustomVertex.PositionColored.StrideSize / 2);
            } catch (Microsoft.DirectX.Direct3D.InvalidCallException) {
            }
          }

          // Lighting is switched on so the material's diffuse colour takes effect on the meshes
          // drawn next.
          m_pDevice.RenderState.Lighting = true;

          // render mesh coords
          if (mMeshCoordPairs.Count > 0) {
            // Each mesh is drawn at its coordinate by a pure translation, since multiplying by
            // identity changes nothing; a coordinate of (10, 5, 0) puts the mesh origin at (10, 5,
            // 0).
            foreach (KeyValuePair<Mesh, MeshCoord> kv in mMeshCoordPairs) {
              material.Diffuse = Color.Red;
              Matrix _mesh_world = Matrix.Identity;
              Matrix _mesh_translation = Matrix.Identity;

              _mesh_translation = Matrix.Translation(kv.Value.X, kv.Value.Y, kv.Value.Z);
              _mesh_world = Matrix.Multiply(_mesh_world, _mesh_translation);
              m_pDevice.Transform.World = _mesh_world;
              
              m_pDevice.Material = material;
              kv.Key.DrawSubset(0);
            }
          }
          // render selection mesh if selection pen enabled
          if (DrawSelectionBox) {
            // Meshes 0 to 3 are always drawn, and mesh 4 only when the rotation handle is shown.
            // Each is shifted 0.5 along local Z, stretched along Z by the X scale (0, 2, 4) or Y
            // scale (1, 3), scaled in X and Y by the line scale factor, turned a quarter turn, and
            // moved to its location.
            for (int i = 0; i < selMeshes.Length; i++) {
              if (i == 4 && !ShowRotationHandle) { continue; }
              material.Diffuse = Color.Red;
              Matrix _m_rotation = Matrix.Identity;
              Matrix _m_scaling = Matrix.Identity;
              Matrix _m_translation = Matrix.Identity;
              Matrix _m_z_translation = Matrix.Identity;
              Matrix _m_z_rotation = Matrix.Identity;


              // _m_z_rotation holds a Z scaling, not a rotation. Shifting by 0.5 before stretching
              // moves local z = 0.5 to z = 1, so with m_selRectScaleX of 20 that point ends at z =
              // 20.
              _m_z_translation = Matrix.Translation(0, 0, 0.5f);
              switch (i) {
                case 0:
                case 2:
                  _m_z_rotation = Matrix.Scaling(1, 1, m_selRectScaleX);
                  break;
                case 1:
                case 3:
                  _m_z_rotation = Matrix.Scaling(1, 1, m_selRectScaleY);
                  break;
                case 4:
                  _m_z_rotation = Matrix.Scaling(1, 1, m_selRectScaleX);
                  break;
              }


              _m_translation = Matrix.Translation(selMeshLocations[i]);
              switch (i) {
                case 0:
                case 4:
                  // Meshes 0 and 4 turn about +Y and mesh 2 about -Y, which lays the stretched Z
                  // axis along X; meshes 1 and 3 turn about X, laying it along Y.
                  _m_rotation = Matrix.RotationY(HALFPI);
                  break;
                case 1:
                  _m_rotation = Matrix.RotationX(HALFPI);
                  break;
                case 2:
                  _m_rotation = Matrix.RotationY(-HALFPI);
                  break;
                case 3:
                  _m_rotation = Matrix.RotationX(-HALFPI);
                  break;
              }

              // Direct3D matrices act on row vectors, so the leftmost factor applies first:
              // offset, stretch, line thickness, rotation, then translation.
              _m_scaling = Matrix.Multiply(_m_scaling, _m_z_translation);
              _m_scaling = Matrix.Multiply(_m_scaling, _m_z_rotation);
              _m_scaling = Matrix.Multiply(_m_scaling, Matrix.Scaling(m_CurrentView.SelRectLineScaleFactor, m_CurrentView.SelRectLineScaleFactor, 1));

              _m_scaling = Matrix.Multiply(_m_scaling, _m_rotation);
              _m_scaling = Matrix.Multiply(_m_scaling, _m_translation);

              m_pDevice.Transform.World = _m_scaling;

              m_pDevice.Material = material;

              selMeshes[i].DrawSubset(0);
            }
            // Mesh 9 is skipped unless the rotation handle is shown. It is drawn red, mesh 2
            // yellow and all others cyan.
            for (int i = 0; i < selectionMeshes.Length; i++) {
              if (i == 9 && !ShowRotationHandle) { continue; }

              switch (i) {
                case 0:
                case 1:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                  material.Diffuse = Color.Cyan;
                  break;
                case 2:
                  material.Diffuse = Color.Yellow;
                  break;
                case 9:
                  material.Diffuse = Color.Red;
                  break;
              }

              // Uniform scaling is applied before translation, so the scale factor changes mesh
              // size without moving its location.
              m_pDevice.Transform.World = (Matrix.Scaling(m_CurrentView.SelRectNodeScaleFactor, m_CurrentView.SelRectNodeScaleFactor, m_CurrentView.SelRectNodeScaleFactor) * Matrix.Translation(selectionMeshLocations[i]));
              
              m_pDevice.Material = material;
              
              selectionMeshes[i].DrawSubset(0);
            }
          }
        }

        // The mesh draws leave the world transform set to the last mesh's matrix, so it is
        // restored to the view's world matrix.
        m_pDevice.Transform.World = WorldMatrix;
        
        // reset materail
        {
          // Material, vertex format and lighting are reset to white, position-and-colour and off,
          // so later drawing starts from a known device state.
          Material oMaterial = new Material();
          oMaterial.Diffuse = Color.White;
          m_pDevice.Material = oMaterial;
          m_pDevice.VertexFormat = VertexFormats.Diffuse | VertexFormats.Position;
          m_pDevice.RenderState.Lighting = false;
        }

        // The frame is presented only when the scene ends without failure.
        if (EndDrawingScene()) {
          PresentDrawing();
        }
      }
    }
 

    void OnCreateDevice(object src, EventArgs e) {
      // Nothing is built without a device, so OnRender would then find none of these buffers
      // created here.
      if (m_pDevice != null) {
        try {
          // A font that cannot be created is reported in a message box, and device setup
          // continues.
          this.winFont = new System.Drawing.Font(TOOLS_FONT, 10f, FontStyle.Regular);
        }
        catch (ArgumentException ex) {
          MessageBoxEx.Show(ex.ToString(), @"Invalid Font", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        // Set Workcell
        if (SettingsData.Globals.DisplayWorkSheetCount > 0) {
          SettingsData.Material mat = SettingsData.Globals.GetWorkSheetMaterial();
          IList<double[]> table = null;
          if (mat != null)
            table = mat.GetSheetShape();
          // With no material there is no sheet shape, so no outline vertices are built.
          if (table == null || SettingsData.Globals.DisplayWorkSheetCount == 0)
            m_workSheetVertexData = new CustomVertex.PositionColored[0];
          else {
            // Each table point adds one segment from the previous point, two vertices per point
            // per sheet; a four-point shape over three sheets needs 24 vertices.
            m_workSheetVertexData = new CustomVertex.PositionColored[table.Count * 2 * SettingsData.Globals.DisplayWorkSheetCount];
            float leftXOffset = 0.0f;
            int vdIndex = 0;
            for (int j = 0; j < SettingsData.Globals.DisplayWorkSheetCount; j++) {
              // Starting from the last table entry makes the first segment close the outline back
              // to the first point.
              double[] prev = table[table.Count - 1];
              // The third entry, when present, gives Z; two-entry points lie at Z = 0.
              Vector3 last = new Vector3(leftXOffset + (float)prev[0], (float)prev[1], (prev.Length > 2) ? (float)prev[2] : 0.0f);
              for (int i = 0; i < table.Count;  i++) {
                m_workSheetVertexData[vdIndex].Position = last;
                m_workSheetVertexData[vdIndex++].Color = SettingsData.Globals.ColorMaterialBounds.ToArgb();
                double[] current = table[i];
                Vector3 newPos = new Vector3(leftXOffset + (float)current[0], (float)current[1], (current.Length > 2) ? (float)current[2] : 0.0f);
                m_workSheetVertexData[vdIndex].Position = newPos;
                m_workSheetVertexData[vdIndex++].Color = SettingsData.Globals.ColorMaterialBounds.ToArgb();
                last = newPos;
              }
              // Sheets are laid side by side: with width 1000 and gap 50, the offsets are 0, 1050
              // and 2100.
              leftXOffset += (float)SettingsData.Globals.WorkSheetWidth + (float)SettingsData.Globals.DisplayWorkSheetGap;
            }
          }
          // The previous buffer is released before the field is replaced with the new one.
          ReleaseVertexBuffer(m_pVertexBufferWorkSheet);
          // The buffer holds at least 8 vertices per sheet, and more when the data array
          // (table.Count * 2 per sheet) needs it.
          m_pVertexBufferWorkSheet = new VertexBuffer(typeof (CustomVertex.PositionColored), Math.Max(m_workSheetVertexData.Length, 8 * SettingsData.Globals.DisplayWorkSheetCount), this.m_pDevice, Usage.WriteOnly, VertexFormats.Diffuse | VertexFormats.Position, Pool.Managed);
          // The Created handler is subscribed so the buffer is filled again if it is recreated,
          // and it is called once directly to fill it now.
          m_pVertexBufferWorkSheet.Created += OnCreateVertexBufferWorkSheet;
          // The data array is stored before the first fill call, and the same order is repeated
          // for each buffer below.
          m_pVertexDataWorkSheet = m_workSheetVertexData;
          OnCreateVertexBufferWorkSheet(m_pVertexBufferWorkSheet, null);
          // calculate world sheet properties
          CalculateWorkSheetProperties(m_workSheetVertexData, CustomVertex.PositionColored.StrideSize);
          // make the workshet
          m_CurrentView.Look_WorldPlanSheet();
        }

        // Set Drag Line
        // create some vertexs
        m_dragLineVertexData = new CustomVertex.TransformedColored[2];
        // mark them as red
        m_dragLineVertexData[0].Position = new Vector4(0f, 1f, 0f, 1.0f);
        // Drag line vertices are pretransformed with rhw 1, and these positions are placeholders
        // for a red segment from (0, 1) to (0, 0).
        m_dragLineVertexData[0].Color = Color.Red.ToArgb();
        m_dragLineVertexData[1].Position = new Vector4(0f, 0f, 0f, 1.0f);
        m_dragLineVertexData[1].Color = Color.Red.ToArgb();
        ReleaseVertexBuffer(m_pVertexBufferDragLine);
        // call when vertex buffer is created
        m_pVertexBufferDragLine = new VertexBuffer(typeof(CustomVertex.TransformedColored), 2, this.m_pDevice, Usage.WriteOnly, VertexFormats.Diffuse | VertexFormats.PositionRhw, Pool.Managed);
        m_pVertexBufferDragLine.Created += OnCreateVertexBufferDragLine;
        m_pVertexDataDragLine = m_dragLineVertexData;
        OnCreateVertexBufferDragLine(m_pVertexBufferDragLine, null);

        // Set Drag Start Point
        m_dragStartPointVertexData = new CustomVertex.PositionColored[10];
        // All ten vertices repeat the same segment from (0, 1, 0) to (0, 0, 0), giving five
        // identical red lines to start with.
        m_dragStartPointVertexData[0].Position = new Vector3( 0, 1, 0);
        m_dragStartPointVertexData[0].Color = Color.Red.ToArgb();
        m_dragStartPointVertexData[1].Position = new Vector3(0, 0, 0);
        m_dragStartPointVertexData[1].Color = Color.Red.ToArgb();
        m_dragStartPointVertexData[2].Position = new Vector3(0, 1, 0);
        m_dragStartPointVertexData[2].Color = Color.Red.ToArgb();
        m_dragStartPointVertexData[3].Position = new Vector3(0, 0, 0);
        m_dragStartPointVertexData[3].Color = Color.Red.ToArgb();
        m_dragStartPointVertexData[4].Position = new Vector3(0, 1, 0);
        m_dragStartPointVertexData[4].Color = Color.Red.ToArgb();
        m_dragStartPointVertexData[5].Position = new Vector3(0, 0, 0);
        m_dragStartPointVertexData[5].Color = Color.Red.ToArgb();
        m_dragStartPointVertexData[6].Position = new Vector3(0, 1, 0);
        m_dragStartPointVertexData[6].Color = Color.Red.ToArgb();
        m_dragStartPointVertexData[7].Position = new Vector3(0, 0, 0);
        m_dragStartPointVertexData[7].Color = Color.Red.ToArgb();
        m_dragStartPointVertexData[8].Position = new Vector3(0, 1, 0);
        m_dragStartPointVertexData[8].Color = Color.Red.ToArgb();
        m_dragStartPointVertexData[9].Position = new Vector3(0, 0, 0);
        m_dragStartPointVertexData[9].Color = Color.Red.ToArgb();
        ReleaseVertexBuffer(m_pVertexBufferDragStartPoint);

        m_pVertexBufferDragStartPoint = new VertexBuffer(typeof(CustomVertex.PositionColored), 10, this.m_pDevice, Usage.WriteOnly, VertexFormats.Diffuse | VertexFormats.Position, Pool.Managed);
        m_pVertexBufferDragStartPoint.Created += OnCreateVertexBufferDragStartPoint;
        m_pVertexDataDragStartPoint = m_dragStartPointVertexData;
        OnCreateVertexBufferDragStartPoint(m_pVertexBufferDragStartPoint, null);

        // Extents line box
        m_dragBoxVertexData = new CustomVertex.TransformedColored[8];
        //red line
        m_dragBoxVertexData[0].Position = new Vector4(0f, 1f, 0f, 1.0f);
        // The eight vertices trace the unit square (0,1), (0,0), (1,0), (1,1) back to (0,1); each
        // corner appears twice because a line list needs separate endpoints for every line.
        m_dragBoxVertexData[0].Color = Color.Red.ToArgb();
        m_dragBoxVertexData[1].Position = new Vector4(0f, 0f, 0f, 1.0f);
        m_dragBoxVertexData[1].Color = Color.Red.ToArgb();
        //red line
        m_dragBoxVertexData[2].Position = new Vector4(0f, 0f, 0f, 1.0f);
        m_dragBoxVertexData[2].Color = Color.Red.ToArgb();
        m_dragBoxVertexData[3].Position = new Vector4(1f, 0f, 0f, 1.0f);
        m_dragBoxVertexData[3].Color = Color.Red.ToArgb();
        //red line
        m_dragBoxVertexData[4].Position = new Vector4(1f, 0f, 0f, 1.0f);
        m_dragBoxVertexData[4].Color = Color.Red.ToArgb();
        m_dragBoxVertexData[5].Position = new Vector4(1f, 1f, 0f, 1.0f);
        m_dragBoxVertexData[5].Color = Color.Red.ToArgb();
        //red line
        m_dragBoxVertexData[6].Position = new Vector4(1f, 1f, 0f, 1.0f);
        m_dragBoxVertexData[6].Color = Color.Red.ToArgb();
        m_dragBoxVertexData[7].Position = new Vector4(0f, 1f, 0f, 1.0f);
        m_dragBoxVertexData[7].Color = Color.Red.ToArgb();

        ReleaseVertexBuffer(m_pVertexBufferDragBox);
        // call when vertex buffer is created
        m_pVertexBufferDragBox = new VertexBuffer(typeof(CustomVertex.TransformedColored), 8, this.m_pDevice, Usage.WriteOnly, VertexFormats.Diffuse | VertexFormats.PositionRhw, Pool.Managed);
        m_pVertexBufferDragBox.Created += OnCreateVertexBufferDragBox;
        m_pVertexDataDragBox = m_dragBoxVertexData;
        OnCreateVertexBufferDragBox(m_pVertexBufferDragBox, null);

      }
    }

    void ART3DX_Paint(object src, PaintEventArgs e) {
      // Every paint asks for a deep render.
      PaintDisplay(new RenderingEventArgs(true, RenderEnum.Deep, null));
    }

    protected override void Dispose(bool disposing) {
      // Fonts, sprite, vertex buffers and device are released whatever the disposing flag is, and
      // each field is set to null so a second call passes over it. Buffers and ReleaseAll come
      // before the device is disposed, and components are disposed only when disposing is true.
      if (winFont != null) {
        winFont.Dispose();
        winFont = null;
      }
      if (textSprite != null) {
        textSprite.Dispose();
        textSprite = null;
      }
      if (d3dFont != null) {
        d3dFont.Dispose();
        d3dFont = null;
      }
      if (d3dToolsFont != null) {
        d3dToolsFont.Dispose();
        d3dToolsFont = null;
      }
      ReleaseVertexBuffer(m_pVertexBufferDragBox);
      ReleaseVertexBuffer(m_pVertexBufferDragStartPoint);
      ReleaseVertexBuffer(m_pVertexBufferDragLine);
      ReleaseVertexBuffer(m_pVertexBufferWorkSheet);
      ReleaseVertexBuffer(m_pVertexBufferScreenPolyLine);
      ReleaseAll();
      if (m_pDevice != null) {
        m_pDevice.Dispose();
        m_pDevice = null;
      }
      if (disposing && components != null) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Paint and Resize both request the same deep repaint.
    /// </summary>
    private void InitializeComponent() {
      this.SuspendLayout();
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.Name = "UNREADABLE_NAME";
      this.Paint += new System.Windows.Forms.PaintEventHandler(this.ART3DX_Paint);
      this.Resize += (sender, args) => PaintDisplay(new RenderingEventArgs(true, RenderEnum.Deep, null));
      this.ResumeLayout(false);
    }

    private static void ExecuteMdiCommand1() {
      // The Execute method is taken from settings and invoked on the MDI parent form with a single
      // command string as its argument.
      MethodInfo execute = SettingsData.Globals.Execute;
      Form mdiParent = SettingsData.Globals.MdiParent;
      execute.Invoke(mdiParent, new object[] { "UNREADABLE_COMMAND_1" });
    }

    private static void ExecuteMdiCommand2() {
      // Same call pattern as the method above, with its own command string.
      MethodInfo execute = SettingsData.Globals.Execute;
      Form mdiParent = SettingsData.Globals.MdiParent;
      execute.Invoke(mdiParent, new object[] { "UNREADABLE_COMMAND_2" });
    }

    void OnSheetChanged(object src, SettingsData.SheetEventArgs e) {
      // Only the UpdateDisplay flag is set here, so no redraw is started by this handler itself.
      UpdateDisplay = true;
    }
  }
}
