/*
 * Draws a background grid of lines in the 3D control, but only in a plan view looking along +Z.
 * The constructor hooks the control's events: a refresh creates the buffer dictionary on first use
 * and rebuilds the lines, and each render shifts the world matrix to the grid step nearest the
 * camera, draws, then shifts back.
 */
using System;
using System.Collections.Generic;
using CaldaRen;
using ArtDataSet;
using System.Drawing;
using Microsoft.DirectX;
using ArtControlLibrary.DisplayComponent.VertexHandlers;



namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    public class DisplayGrid
    {
        /// <summary>
        /// Cells across the grid's width; recomputed from the control's aspect ratio and used by
        /// RenderGrid as the horizontal density cutoff.
        /// </summary>
        int gridExpandLimit = 50;
        /// <summary>
        /// Size and colour of the last build, letting RegenerateGrid skip unchanged rebuilds;
        /// starting at zero forces the first build.
        /// </summary>
        float OldSizeX;
        float OldSizeY;
        /// <summary>
        /// Clamped above zero so the line loops in RegenerateGrid always advance.
        /// </summary>
        float gridSizeX = Math.Max(0.001F, SettingsData.Globals.GridSizeX);
        float gridSizeY = Math.Max(0.001F, SettingsData.Globals.GridSizeY);
        Color PreviousColor;
        ART3DX m_ART3DX;
        VertexBufferDictionary Buffers;
        public DisplayGrid(ART3DX ART3Dx)
        {
            m_ART3DX = ART3Dx;
            m_ART3DX.RenderModulesBottom += new RenderModuleEventHandler(RenderGrid);
            m_ART3DX.RefreshModules += new RefreshModuleEventHandler(RegenerateGrid);
        }
        bool CanDraw
        {
            get
            {
                return SettingsData.Globals.ShowGrid;
            }
        }
        public void RenderGrid(object sender, RenderModuleEventArgs e)
        {
            // Draws only when buffers exist, the grid is enabled and the camera points almost
            // exactly along +Z.
            if (Buffers == null || !CanDraw || m_ART3DX.m_CurrentView.CameraDirection.X >= 0.001 ||
                m_ART3DX.m_CurrentView.CameraDirection.Y >= 0.001 || m_ART3DX.m_CurrentView.CameraDirection.Z <= 0.999)
                return;

            // Cells that would fit on screen; the built grid spans 50 cells vertically and
            // gridExpandLimit horizontally, so denser views are skipped.
            var vc = m_ART3DX.DisplayRectangle.Height * m_ART3DX.m_CurrentView.SelRectLineScaleFactor / SettingsData.Globals.GridSizeY;
            if (vc > 50) return;
            var hc = m_ART3DX.DisplayRectangle.Width * m_ART3DX.m_CurrentView.SelRectLineScaleFactor / SettingsData.Globals.GridSizeX;
            if (hc > gridExpandLimit) return;

            float centerX, centerY;

            // Snapping to a grid step keeps lines on world multiples while the finite grid follows
            // the camera, e.g. camera X 12.3 with step 5 gives 10.
            centerX = (float)NearestMultiple(m_ART3DX.m_CurrentView.CameraPosition.X, gridSizeX);
            centerY = (float)NearestMultiple(m_ART3DX.m_CurrentView.CameraPosition.Y, gridSizeY);
            Matrix vw = m_ART3DX.WorldMatrix;
            vw *= Matrix.Translation(centerX, centerY, 0);
            m_ART3DX.m_pDevice.Transform.World = vw;

            bool regenerate = false;

            if (gridSizeX != SettingsData.Globals.GridSizeX)
            {
                gridSizeX = Math.Max(0.0001F, SettingsData.Globals.GridSizeX);
                regenerate = true;
            }

            if (gridSizeY != SettingsData.Globals.GridSizeY)
            {
                gridSizeY = Math.Max(0.0001F, SettingsData.Globals.GridSizeY);
                regenerate = true;
            }

            if(regenerate || !Buffers.ContainsKey("Grid"))
                RegenerateGrid();

            Buffers["Grid"].Visible = true;
            Buffers.Render(m_ART3DX.m_pDevice, true, new System.Collections.Generic.List<Layer>() { });

            //Going back to the old world position
            vw *= Matrix.Translation(-centerX, -centerY, 0);
            m_ART3DX.m_pDevice.Transform.World = vw;



        }
        public static double NearestMultiple(double num, double multiple)
        {
            // Halves round up: num 7.4, multiple 2 gives floor(4.2)*2 = 8; num 7 also gives 8; a
            // zero multiple returns 0.
            if (multiple == 0)
                return 0;
            return Math.Floor((num + multiple / 2) / multiple) * multiple;
        }
        public void RegenerateGrid(object sender, RefreshModuleEventArgs e)
        {
            // The dictionary needs device caps, so it is created on the first refresh; RenderGrid
            // returns until then.
            if (Buffers == null)
            {
                Buffers = new VertexBufferDictionary(e.Device.DeviceCaps);
                if (!Buffers.ContainsKey("Grid"))
                    Buffers.AddNewLineSegmentList("Grid");
            }
            RegenerateGrid();
        }
        public void RegenerateGrid()
        {

            List<LineSegment> list = new List<LineSegment>();
            Color color = SettingsData.Globals.ColorGrid;
            // A resize alone does not pass this check, so gridExpandLimit is recomputed only when
            // size or colour changes.
            if (gridSizeX == OldSizeX && gridSizeY == OldSizeY && PreviousColor == color)
                return;
            LineSegmentList lineSegmentList = Buffers["Grid"];
            // Width scales with aspect ratio, rounded to an even count: 1000x600 gives 83, then
            // 84; 800x600 gives 66.
            gridExpandLimit = (int)(50 * ((float)m_ART3DX.DisplayRectangle.Width / m_ART3DX.DisplayRectangle.Height));
            gridExpandLimit = (int)NearestMultiple(this.gridExpandLimit, 2);
            OldSizeX = gridSizeX;
            OldSizeY = gridSizeY;
           

            PreviousColor = color;
            // Extents centre on the origin, e.g. 66 cells of size 1 give X from -33 to 33 and Y
            // from -25 to 25.
            float minX = -(gridExpandLimit * gridSizeX / 2);
            float minY = -(50 * gridSizeY / 2);
            float maxX = Math.Abs(minX);
            float maxY = Math.Abs(minY);


            // Both loops stop short of the maximum, so the top and right edges are added
            // separately below.
            for (float i = minX; i < maxX; i += gridSizeX)
            {
                LineSegment ls = new LineSegment(VertexType.Absolute,
                    new Vector3(i, minY, 0),
                    new Vector3(i, maxY, 0),
                    Vector3.Empty, color);

                list.Add(ls);
            }
            for (float i = minY; i < maxY; i += gridSizeY)
            {

                LineSegment ls = new LineSegment(VertexType.Absolute,
                    new Vector3(minX, i, 0),
                    new Vector3(maxX, i, 0),
                    Vector3.Empty, color);

                list.Add(ls);
            }
            LineSegment ls2 = new LineSegment(VertexType.Absolute,
                    new Vector3(minX, maxY, 0),
                    new Vector3(maxX, maxY, 0),
                    Vector3.Empty, color);

            list.Add(ls2);
            LineSegment ls1 = new LineSegment(VertexType.Absolute,
                    new Vector3(maxX, minY, 0),
                    new Vector3(maxX, maxY, 0),
                    Vector3.Empty, color);

            list.Add(ls1);
            // Clearing first makes the new lines replace the previous build rather than add to it.
            lineSegmentList.Clear();
            foreach(LineSegment ls in list)
            {
                lineSegmentList.Add(ls);
            }
        }
    }
}
