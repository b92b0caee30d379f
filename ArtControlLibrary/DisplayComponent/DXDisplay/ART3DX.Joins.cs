using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ArtControlLibrary.DisplayComponent.VertexHandlers;
using ArtDataSet;
using CydeDor;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    /// <summary>
    /// The fields, small methods and events the built ART3DX files (Fields, Properties, DataBuild,
    /// VertexBuffers, RenderAndProjection, DirectX, EntityLines, SceneDrawing) use but no file declares. Where one member stands under several names (the files
    /// come from different builds), the other names are forwards onto one store, so every file
    /// reads and writes the same state (rename map in the README).
    /// </summary>
    public partial class ART3DX
    {
        /// <summary>A segment of the cut-order path (ART3DX.Fields.cs keeps a list of them, unused).</summary>
        private class CutOrderSegment
        {
        }

        #region The database

        private ArtTSDataBase m_ArtTSDataBase { get { return database; } set { database = value; } }

        /// <summary>The database's change event: the next update rebuilds the display data.</summary>
        private void Runtime_DataSetChanged(object sender, DatabaseChangedEventArgs e)
        {
            DataSetEventHandler(sender, e);
        }

        #endregion

        #region Device, target control, vertex buffers

        private Graphics m_pGraphics;
        private object m_pDevSettingsDlg;
        private bool m_bShowStatistics;
        private int m_MaxVertexIndex;
        /// <summary>Set while the device is lost (PresentDrawing); no reset or resize work runs then.</summary>
        private bool m_DeviceIsLost;
        /// <summary>Set while the parent form is minimized or hidden.</summary>
        private bool m_ParentFormHidden;
        private int m_MaxPrimitivesPerBatch;
        private bool m_ZBufferEnabled = true;

        /// <summary>The line lists the background build writes; the completion moves them into VertexBuffers.</summary>
        private VertexBufferDictionary m_BuildVertexBuffers;

        /// <summary>Raised once the device, its view and its buffers are made.</summary>
        private EventHandler m_DeviceCreated;

        private object dxLock = new object();
        private bool m_Resetting;
        private bool m_isRendering { get { return m_IsRendering; } set { m_IsRendering = value; } }
        private int m_RenderExceptionTimes;
        private bool m_GCodeReady;

        /// <summary>
        /// Makes the device's objects once it exists: selection handles, and (after the view is
        /// made, through it) the worksheet and drag buffers, the fonts and the render states.
        /// </summary>
        private bool Init3DX()
        {
            CreateSelectionMeshes();
            this.Resize += ART3DX_Resize;
            // The constructor subscribed to the global worksheet manager and started the snap
            // search; once the control and its device are disposed, a sheet change must not ask it
            // to redraw, the search stops, and so does the view's smooth-camera timer.
            this.Disposed += (s, e) =>
            {
                SettingsData.Globals.WorksheetManager.SheetPropertiesChanged -= _SheetManagerEvent;
                snapFinder.Enabled = false;
                if (m_CurrentView != null)
                    m_CurrentView.Dispose();
            };
            m_DeviceCreated += OnCreateDevice;
            m_DeviceCreated += (s, e) => { CreateFonts(); InitializeGraphics(); SetTransforms(); };
            return true;
        }


        /// <summary>The present parameters for the control's current size.</summary>
        private PresentParameters[] CreatePresentParams()
        {
            UpdatePresentationParameters();
            return m_pPresentParams;
        }

        /// <summary>Keeps the back buffer the size of the control.</summary>
        private void UpdatePresentationParameters()
        {
            if (m_pPresentParams != null && m_pPresentParams.Length > 0 && m_pPresentParams[0] != null)
            {
                m_pPresentParams[0].BackBufferWidth = this.ClientSize.Width;
                m_pPresentParams[0].BackBufferHeight = this.ClientSize.Height;
            }
        }

        /// <summary>
        /// Releases the device (FormDisplay's DISPOSE command). From ART3DX.4.cs.
        /// </summary>
        public void DisposeRender()
        {
            if (m_pDevice != null)
            {
                try
                {
                    m_pDevice.Dispose();
                    // The field is nulled only if Dispose does not throw.
                    m_pDevice = null;
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Updates the viewport and the view to the new size of the control (from ART3DX_1.0.cs),
        /// so picking and projection follow a resize.
        /// </summary>
        private void ART3DX_Resize(object sender, System.EventArgs e)
        {
            if (m_pDevice != null && m_CurrentView != null)
            {
                lock (dxLock)
                {
                    Viewport vp = m_pDevice.Viewport;
                    // Origin and depth range are kept; only the size follows the control.
                    Viewport newVp = new Viewport();
                    newVp.X = vp.X;
                    newVp.Y = vp.Y;
                    newVp.MinZ = vp.MinZ;
                    newVp.MaxZ = vp.MaxZ;
                    newVp.Height = this.Height;
                    newVp.Width = this.Width;

                    m_pDevice.Viewport = newVp;
                    SetTransforms();
                    m_CurrentView.ViewWasResized();
                }
            }
        }

        private void OnMasterFormActivated(object sender, EventArgs e)
        {
            PaintDisplay(new RenderingEventArgs(true, RenderEnum.Shallow));
        }

        private void OnMasterFormDeactivated(object sender, EventArgs e)
        {
        }

        #endregion

        #region Background build of the display data

        private BackgroundWorker m_updateDisplayBackgroundWorker { get { return m_BW; } }

        private bool m_UpdateDisplayWorkerRunning;
        /// <summary>Set while the completion swaps the built buffers in.</summary>
        private bool m_SwappingBuffers;
        private bool m_cancelDisplayAndUpdateCritical;
        private bool m_cancelDisplayAndUpdateNormal;
        private ModelBoundsState m_CapturedModelState;
        private DateTime m_TimeStart;
        private DateTime m_TimeEnd;
        private Stopwatch m_TimeStopWatch;
        private System.Windows.Forms.Timer m_Timer;

        private Dictionary<int, Dictionary<string, List<Vector3>>> m_BuildMeshPoints;

        /// <summary>The last build's result, for the synchronous update.</summary>
        private object m_LastBuildResult;

        private void StartUpdateDisplayWorker() { DisplayData(); }
        private void BW_DoWork(object sender, DoWorkEventArgs e) { BuildVertexData(sender, e); }
        private void BW_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) { CompleteBuildDataProcessing(sender, e); }

        private void DoUpdateDisplayWork(object sender, DoWorkEventArgs e)
        {
            BuildVertexData(sender, e);
            m_LastBuildResult = e.Result;
        }

        /// <summary>
        /// Completes a synchronous build with the result its DoUpdateDisplayWork produced.
        /// </summary>
        private void UpdateDisplayWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            CompleteBuildDataProcessing(sender, new RunWorkerCompletedEventArgs(m_LastBuildResult, e.Error, e.Cancelled));
        }

        private void GeneratePrimitivePathDataForDX(Entity entity, bool isSelected, float scaleFactor)
        {
            AddEntityToVB(entity, isSelected, scaleFactor);
        }

        private void GenerateHighlightedToolPathDataForDX(Entity entity, ToolPath toolPath, float scaleFactor)
        {
            HighlightToolPathScaled(entity, toolPath, scaleFactor);
        }

        /// <summary>
        /// The worker stops at its next check, and no update is replayed after it
        /// (FormDisplay's ABORTWORK).
        /// </summary>
        public void AbortDisplayWorker()
        {
            m_cancelDisplayAndUpdateCritical = false;
            m_cancelDisplayAndUpdateNormal = false;
            if (m_BW != null && m_BW.IsBusy)
                m_BW.CancelAsync();
        }

        /// <summary>True while the display data is being built (FormDisplay's UIBUSINESS).</summary>
        public bool IsDisplayBusy
        {
            get { return m_UpdateDisplayWorkerRunning || m_SwappingBuffers || (m_BW != null && m_BW.IsBusy); }
        }

        #endregion

        #region Drawing list

        /// <summary>The entities to draw, by worksheet.</summary>
        private class DrawingListData
        {
            public Dictionary<int, IEnumerable<Entity>> Entities = new Dictionary<int, IEnumerable<Entity>>();

            public int Count
            {
                get { return Entities.Count; }
            }
        }

        private DrawingListData m_DrawingList = new DrawingListData();
        private int m_SplitFrequency = int.MaxValue;
        private int m_RenderSplitIndex;
        private int m_SplitHighlightIndex;

        private DrawingListData DrawingList
        {
            get { return m_DrawingList; }
        }

        /// <summary>Groups the database's entities by worksheet for the coming build; every sheet has a list.</summary>
        private void SetDrawingListForRender()
        {
            DrawingListData list = new DrawingListData();
            foreach (int sheet in SettingsData.Globals.GetWorkSheets())
                list.Entities[sheet] = new List<Entity>();
            if (database != null)
            {
                foreach (IGrouping<int, Entity> sheet in database.Entities.GroupBy(e => e.SheetNumber))
                    list.Entities[sheet.Key] = sheet.ToList();
            }
            m_DrawingList = list;
        }

        #endregion

        #region Work box, sphere and sheet extents

        private Vector3 m_WorkBoxMin;
        private Vector3 m_WorkBoxMax;
        private Vector3 m_workBoxCentreCoordinate;
        private Vector3 m_workSphereCentreCoordinate;
        private float m_workSphereCentreRadius;
        private bool m_WorkBoxValid;
        private Vector3 m_BoxMin;
        private Vector3 m_BoxMax;
        private Vector3 m_WorkSheetBoxMin;
        private Vector3 m_WorkSheetBoxMax;
        private Vector3 m_workSheetSphereCentreCoordinate;
        private float m_workSheetSphereCentreRadius;
        private Vector3 m_workSheetBoxCentreCoordinate;
        private float m_workExtentsBoxExtent;
        private float m_workSheetExtentsBoxExtent;
        private bool? m_needBoundingBoxUpdate;
        private bool? m_needSheetBoundingBoxUpdate;
        private Bounds m_Bounds;
        private object m_CamPath;
        private bool m_ShowWorkExtents;

        private void SetShowWorkExtents(bool show)
        {
            m_ShowWorkExtents = show;
        }

        /// <summary>An empty box has no extent to frame; it is framed as a unit box.</summary>
        private float AdjustWorkBoxExtent(float extent)
        {
            return extent > 0 ? extent : 1f;
        }

        private float AdjustWorkSheetBoxExtent(float extent)
        {
            return extent > 0 ? extent : 1f;
        }

        #endregion

        #region Mouse, drag and selection

        private MousePoint m_MouseStartCoordinates;
        private MousePoint m_MouseEndCoordinates;
        private MousePoint m_MouseCurrentCoordinates;
        private MousePoint m_ptSelectionStart;
        private MousePoint m_ptSelectionEnd;
        private bool m_MouseNewDown;
        private Vector3 m3DMouseStartCoordinates;
        private bool m3DMouseStartCoordinatesStored;
        private bool m_DrawDragLine;
        private bool m_DrawDragStartPoint;
        private bool m_DrawDragBox;
        private bool m_DrawSelectionBox;
        private bool m_ShowRotationHandle;
        private bool m_FirstSelection;
        private bool m_SameGroup;
        private bool m_MultipleSelection;
        private bool m_allowDisable = true;
        private bool m_DataSetDataChanged;
        private bool m_StartPointMarkersDataChanged;
        private bool m_newDataBaseLoaded;
        private float m_FrozenZoom;
        private float m_FrozenTranslation;

        private CustomVertex.TransformedColored[] m_dragLineVertexData;
        private CustomVertex.PositionColored[] m_dragStartPointVertexData;
        private CustomVertex.TransformedColored[] m_dragBoxVertexData;
        private CustomVertex.PositionColored[] m_workSheetVertexData;

        #endregion

        #region Start points and screen polyline

        private int m_StartPointHighlightIndex = -1;

        private List<StartPointData> GetStartPoints()
        {
            return StartPoints;
        }

        /// <summary>Rebuilds the start-point markers when they changed and are shown.</summary>
        private void UpdateStartPointSet(List<StartPointData> startPoints, int workSheet, CaldaRen.SafeDictionary<string, Layer> layers)
        {
            if (ShowStartPointMarkers && StartPointMarkersDataChanged)
                RegenerateStartPointMarkersVB(startPoints, workSheet, layers);
        }

        private bool ScreenPolyLineDataChanged { get { return GetScreenPolyLineSegmentsChanged(); } }

        #endregion

        #region Fonts

        private static readonly string TOOLS_FONT = System.Drawing.FontFamily.GenericSansSerif.Name;
        private Microsoft.DirectX.Direct3D.Font d3dFont;
        private Microsoft.DirectX.Direct3D.Font d3dToolsFont;
        private Microsoft.DirectX.Direct3D.Font m_DefaultFont { get { return d3dFont; } }
        private Microsoft.DirectX.Direct3D.Font m_DisplayFont { get { return d3dFont; } set { d3dFont = value; } }

        #endregion

        #region Frame

        private Dictionary<Mesh, MeshCoord> m_MeshEntities { get { return m_MeshCoordinates; } set { m_MeshCoordinates = value; } }
        private Dictionary<Mesh, MeshCoord> mMeshCoordPairs { get { return m_MeshCoordinates; } }

        private RenderModuleEventHandler RenderLoadedShapes { get { return m_RenderModulesBottom; } }
        private RenderModuleEventHandler RenderHandleObjects { get { return m_RenderModulesTop; } }
        private EventHandler RenderChippings { get { return m_ControllerDraw; } }

        public event EventHandler BeforeRender;
        public event EventHandler<RenderingEventArgs> Render;

        /// <summary>One frame: the view matrices first, then the drawing.</summary>
        private EventHandler<RenderingEventArgs> renderOnceReferenceOnly
        {
            get
            {
                return (s, e) =>
                {
                    EventHandler before = BeforeRender;
                    if (before != null)
                        before(s, e);
                    EventHandler<RenderingEventArgs> render = Render;
                    if (render != null)
                        render(s, e);
                    EventHandler<RenderingEventArgs> observers = m_FrameObserver;
                    if (observers != null)
                        observers(s, e);
                };
            }
        }

        /// <summary>Before a frame: the current sheet's line lists exist, and the view matrices are current.</summary>
        private void Local_BeforeRender(object sender, EventArgs e)
        {
            BuildVertexData();
            SetTransforms();
        }
        private void Local_Render(object sender, RenderingEventArgs e) { OnRender(sender, e); }

        private void ApplyPendingUpdates() { UpdateVertexElements(); }
        private void RenderStep1Setup() { InitGraphics(); SetTransforms(); }
        private void DrawBackground() { RenderMesh(); }

        /// <summary>
        /// While the UI is disabled the control is shown greyed: a translucent wash over the last
        /// frame.
        /// </summary>
        private void DrawRectangle(object sender, PaintEventArgs e)
        {
            if (!this.Enabled)
            {
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(96, SystemColors.Control)))
                    e.Graphics.FillRectangle(brush, this.ClientRectangle);
            }
        }

        private void ShowCutOrderOnTask()
        {
            ShowCutOrderOnInternal();
            UpdateDisplay = true;
        }

        private void ShowCutOrderOffTask()
        {
            ShowCutOrderOffInternal();
            UpdateDisplay = true;
        }

        private void _SheetManagerEvent(object sender, SettingsData.SheetEventArgs e)
        {
            OnSheetChanged(sender, e);
        }

        #endregion

        #region Arcs and bridges into line lists

        /// <summary>An arc drawn as short lines (at most 0.001 off the arc, 10 degrees each).</summary>
        private void AddBulgeToVB(LineSegmentList glines, DArc2D arc, Color color, string layer, bool visible)
        {
            foreach (DLine2D line in CydeDor.Methods.ToLines(arc, 0.001, Math.PI / 18.0))
                glines.Add(layer, ToLineSegment(line, arc.Z1, arc.Z2, color), visible);
        }

        /// <summary>A nearly flat arc: a few lines suffice (at most 0.001 off the arc, 45 degrees each).</summary>
        private void AddArcToVB(LineSegmentList glines, DArc2D arc, Color color, string layer, bool visible)
        {
            foreach (DLine2D line in CydeDor.Methods.ToLines(arc, 0.001, Math.PI / 4.0))
                glines.Add(layer, ToLineSegment(line, arc.Z1, arc.Z2, color), visible);
        }

        /// <summary>The bridge markers of a tool path (ART3DX.DirectX.cs's MakeLineSegmentSet).</summary>
        private void AddBridgeToVB(LineSegmentList segs, LinearToolPath toolPath, int bridgeIndex, Color color, string layer)
        {
            MakeLineSegmentSet(segs, toolPath, bridgeIndex, color, layer);
        }

        private static LineSegment ToLineSegment(DSegment2D line, double z1, double z2, Color color)
        {
            return new LineSegment(VertexType.Absolute,
                new Vector3((float)line.P1.X, (float)line.P1.Y, (float)z1),
                new Vector3((float)line.P2.X, (float)line.P2.Y, (float)z2),
                new Vector3(), color);
        }

        #endregion
    }
}
