/*
 * Holds the 3D display control's rendering, view and input state as runtime-only properties, and
 * provides the public entry points that decide how a redraw happens. Setting UpdateDisplay to
 * true, calling UpdateDisplayTraditional or calling UpdateDisplayCritical all refresh presentation
 * parameters first. Each then either rebuilds the drawing list, when DataSetDataChanged is set and
 * no worker is running, or falls back to a shallow repaint through PaintDisplay. The flags
 * m_UpdateDisplayWorkerRunning and m_updateDisplayCritical are shared by these paths and by the
 * cancel methods, so a rebuild is not started twice and cancel requests are ignored during a
 * critical update. InitializeUserVariables must run first, because it creates the database, the
 * mesh dictionary and the render event subscriptions that the other members read.
 */
namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    #region Using directives

    using System;
    using System.ComponentModel;
    using System.Collections;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using System.Security.Permissions;
    using Microsoft.DirectX;
    using Microsoft.DirectX.Direct3D;
    using ArtControlLibrary.DisplayComponent.DXTiming;
    using System.Collections.Generic;
    using Qios.DevSuite.Components;
    using ArtDataSet;
    using System.Diagnostics.CodeAnalysis;
    using CydeDor;
    using System.Security;
    using SettingsData;

    #endregion

    /// <summary>
    /// Description for ART3DX.
    /// </summary>
    public partial class ART3DX : UserControl
    {
        #region Display Graphics Properties

        /// <summary>
        /// EditorBrowsable(Never), Browsable(false) and hidden serialization keep this runtime
        /// value out of IntelliSense, the property grid and designer-generated code; the same
        /// attribute set recurs on most properties below.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PrimitiveType VertexPrimitiveType
        {
            get { return m_VertexPrimitiveType; }
            set { m_VertexPrimitiveType = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public VertexFormats VertexFormat
        {
            get { return m_VertexFormat; }
            set { m_VertexFormat = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int PrimitiveCount
        {
            get { return m_PrimitiveCount; }
            set { m_PrimitiveCount = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int VertexCount
        {
            get { return m_VertexCount; }
            set { m_VertexCount = value; }
        }

        #region Last checked

        /// <summary>
        /// Setting false only stores the flag; setting true chooses between a data rebuild, a
        /// signal to the shared producer and a direct shallow repaint.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool UpdateDisplay
        {
            get { return m_updateDisplay; }
            set 
            {
                // The flag is stored before any checks, so it stays true when SuspendDisplayUpdate
                // blocks the work below.
                m_updateDisplay = value;
                if (value)
                {
                    if (!SuspendDisplayUpdate)
                    {
                        UpdatePresentationParameters();

                        // The rebuild path needs changed data and no rebuild already in progress;
                        // otherwise the request falls through to the cheaper branches.
                        if (DataSetDataChanged && !m_UpdateDisplayWorkerRunning)
                        {
                            // The running flag is set before the worker starts, so a second set of
                            // UpdateDisplay during the rebuild takes the else branch instead of
                            // starting another worker.
                            m_UpdateDisplayWorkerRunning = true;
                            this.SetDrawingListForRender();
                            this.StartUpdateDisplayWorker();
                        }
                        else
                        {
                            // While the producer holds pending items it is signalled instead of
                            // repainting here.
                            if (SettingsData.Globals.Producer.Count > 0)
                            {
                                SettingsData.Globals.Producer.Signal();
                            }
                            else if (!m_UpdateDisplayWorkerRunning)
                            {
                                // The request is consumed before painting, so the flag reads false
                                // after a direct shallow repaint; with a worker running nothing
                                // happens and the flag stays true.
                                m_updateDisplay = false;
                                this.PaintDisplay(new RenderingEventArgs(true, RenderEnum.Shallow, m_CurrentView.SelRectNodeScaleFactor));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Centre of the work sphere in world coordinates
        /// </summary>
        [Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
         EditorBrowsable(EditorBrowsableState.Never)]
        public Vector3 WorkSphereCentreCoordinate
        {
            get { return m_workSphereCentreCoordinate; }
            set { m_workSphereCentreCoordinate = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public float WorkSphereCentreRadius
        {
            get { return m_workSphereCentreRadius; }
            set { m_workSphereCentreRadius = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Vector3 WorkBoxCentreCoordinate
        {
            get { return m_workBoxCentreCoordinate; }
            set { m_workBoxCentreCoordinate = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Vector3 WorkSheetSphereCentreCoordinate
        {
            get { return m_workSheetSphereCentreCoordinate; }
            set { m_workSheetSphereCentreCoordinate = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public float WorkSheetSphereCentreRadius
        {
            get { return m_workSheetSphereCentreRadius; }
            set { m_workSheetSphereCentreRadius = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Vector3 WorkSheetBoxCentreCoordinate
        {
            get { return m_workSheetBoxCentreCoordinate; }
            set { m_workSheetBoxCentreCoordinate = value; }
        }

        /// <summary>
        /// World transformational matrix
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Matrix WorldMatrix
        {
            get { return m_MatrixWorld; }
            set { m_MatrixWorld = value; }
        }

        /// <summary>
        /// The camera view matrix
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Matrix ViewMatrix
        {
            get { return m_MatrixView; }
            set { m_MatrixView = value; }
        }

        /// <summary>
        /// The projection matrix
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Matrix ProjectionMatrix
        {
            get { return m_MatrixProjection; }
            set { m_MatrixProjection = value; }
        }

        /// <summary>
        /// Both the getter and the setter pass through AdjustWorkBoxExtent, so the value read back
        /// is AdjustWorkBoxExtent applied to the already adjusted stored extent.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public float WorkBoxCentreRadius
        {
            get { return AdjustWorkBoxExtent(m_workExtentsBoxExtent); }
            set { m_workExtentsBoxExtent = AdjustWorkBoxExtent(value); }
        }

        /// <summary>
        /// Same double adjustment as WorkBoxCentreRadius, using AdjustWorkSheetBoxExtent on the
        /// sheet extent.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public float WorkSheetBoxCentreRadius
        {
            get { return AdjustWorkSheetBoxExtent(m_workSheetExtentsBoxExtent); }
            set { m_workSheetExtentsBoxExtent = AdjustWorkSheetBoxExtent(value); }
        }

        #endregion

        #region 2d mouse events

        [Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MousePoint MouseStartCoordinates
        {
            get { return m_MouseStartCoordinates; }
            // Assigning a start point also clears m_MouseNewDown, marking the pending press as
            // handled.
            set
            {
                m_MouseStartCoordinates = value;
                m_MouseNewDown = false;
            }
        }

        [Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MousePoint MouseCurrentCoordinates
        {
            get { return m_MouseCurrentCoordinates; }
            set { m_MouseCurrentCoordinates = value; }
        }
        
        [Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MousePoint MouseEndCoordinates
        {
            get { return m_MouseEndCoordinates; }
            set { m_MouseEndCoordinates = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DrawDragLine
        {
            get { return m_DrawDragLine; }
            set { m_DrawDragLine = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DrawDragStartPoint
        {
            get { return m_DrawDragStartPoint; }
            set { m_DrawDragStartPoint = value; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DrawDragBox
        {
            get { return m_DrawDragBox; }
            set { m_DrawDragBox = value;  }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DrawSelectionBox
        {
            get { return m_DrawSelectionBox; }
            set { m_DrawSelectionBox = value;  }
        }

        #endregion

        /// <summary>
        /// The data set has changed
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
         Bindable(false),
         Description("Start points changed.")]
        [Category("Cutting")]
        public bool StartPointMarkersDataChanged
        {
            // A plain store; unlike UpdateDisplay, changing this does not trigger any repaint.
            get { return m_StartPointMarkersDataChanged; }
            set
            {
                m_StartPointMarkersDataChanged = value;
            }
        }

        /// <summary>
        /// The data set has changed
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
         Bindable(false)]
        public bool DataSetDataChanged
        {
            // Read by UpdateDisplay and UpdateDisplayTraditional to choose the rebuild path;
            // nothing in this file sets it back to false.
            get { return m_DataSetDataChanged; }
            set { m_DataSetDataChanged = value; }
        }

        /// <summary>
        /// Show the rotation handle at all times
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
         Bindable(false)]
        public bool ShowRotationHandle
        {
            get { return m_ShowRotationHandle; }
            set { m_ShowRotationHandle = value;  }
        }

        [
            EditorBrowsable(EditorBrowsableState.Never),
            Browsable(false),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
            Bindable(false),
            Category("Render"),
            Description("Start-point highlight index"),
        ]
        public int StartPointHighlightIndex
        {
            get { return m_StartPointHighlightIndex; }
            set { m_StartPointHighlightIndex = value;  }
        }

        [
            EditorBrowsable(EditorBrowsableState.Never),
            Browsable(false),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
            Bindable(false),
            Category("Render"),
            Description("Refresh time")
        ]
        public double FullRefreshTime
        {
            // Milliseconds between m_TimeStart and m_TimeEnd, which UpdateDisplayTraditional
            // stamps around its rebuild; with start at 1.000 s and end at 1.250 s this returns
            // 250.
            get { return (m_TimeEnd - m_TimeStart).TotalMilliseconds; }
        }

        [
            EditorBrowsable(EditorBrowsableState.Never),
            Browsable(false),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
            Bindable(false),
            Category("Render"),
            Description("Allow disabling of 3D display")
        ]
        public bool AllowDisable
        {
            get { return m_allowDisable; }
            set { m_allowDisable = value; }
        }

        /// <summary>
        /// The top left coordinate of the camera view frustum.
        /// </summary>
        [
            Browsable(false),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
            Bindable(false),
            EditorBrowsable(EditorBrowsableState.Never),
            Category("View"),
            Description("Top left corner of view frustum.")
        ]
        public MousePoint FrustumStart
        {
            get
            {
                // Integer division extends the area a third past the top left edge: a 900 by 600
                // control gives (-300, -200), and a width of 100 gives -33 because the division
                // truncates.
                return new MousePoint(-this.Width / 3, -this.Height / 3);
            }
        }

        /// <summary>
        /// The bottom right coordinate of the camera view frustum.
        /// </summary>
        [
            Browsable(false),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
            Bindable(false),
            EditorBrowsable(EditorBrowsableState.Never),
            Category("View"),
            Description("Bottom right corner of view frustum.")
        ]
        public MousePoint FrustumEnd
        {
            get
            {
                // The mirror of FrustumStart: a 900 by 600 control gives (1200, 800), so the area
                // is the control enlarged by a third on each side.
                return new MousePoint(this.Width + this.Width / 3, this.Height + this.Height / 3);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Paints the drawing
        /// </summary>
        public void UpdateDisplayShallow()
        {
            // Unlike the other update methods, this neither checks SuspendDisplayUpdate nor looks
            // at DataSetDataChanged; it always repaints shallowly.
            this.UpdatePresentationParameters();
            this.PaintDisplay(new RenderingEventArgs(true, RenderEnum.Shallow, m_CurrentView.SelRectNodeScaleFactor));
        }

        /// <summary>
        /// Checks if the display needs updating, and if so it calls the update method.
        /// </summary>
        public void UpdateDisplayTraditional()
        {
            // Synchronous version of the UpdateDisplay setter: the rebuild runs on the calling
            // thread by invoking the worker's work and completion handlers directly.
            if (!SuspendDisplayUpdate)
            {
                this.UpdatePresentationParameters();

                // The scale factor is read once, so the rebuild and the repaint that follows use
                // the same value even if the view changes meanwhile.
                float scaleNodeCircleAdornment = m_CurrentView.SelRectNodeScaleFactor;

                if (DataSetDataChanged && !m_UpdateDisplayWorkerRunning)
                {
                    this.m_TimeStart = System.DateTime.Now;
                    // Marking the update critical makes all three cancel methods do nothing while
                    // the rebuild below runs.
                    this.m_updateDisplayCritical = true;
                    this.m_UpdateDisplayWorkerRunning = true;

                    this.SetDrawingListForRender();
                    // The DoWorkEventArgs carries the scale factor as its argument, as a
                    // background run would receive it.
                    this.DoUpdateDisplayWork(this, new DoWorkEventArgs(scaleNodeCircleAdornment));
                    // The completion handler gets m_DrawingList as the result, with no error and
                    // cancelled false, as after a successful background run.
                    this.UpdateDisplayWorkerCompleted(this, new RunWorkerCompletedEventArgs(m_DrawingList, null, false));

                    // Only the critical flag and the end time are reset here;
                    // m_UpdateDisplayWorkerRunning is not reset in this method.
                    this.m_updateDisplayCritical = false;
                    this.m_TimeEnd = System.DateTime.Now;
                    this.PaintDisplay(new RenderingEventArgs(true, RenderEnum.Shallow, scaleNodeCircleAdornment));
                }
                else
                {
                    this.PaintDisplay(new RenderingEventArgs(true, RenderEnum.Shallow, scaleNodeCircleAdornment));
                }
            }
        }

        /// <summary>
        /// Define an enumarable collection of all the Entities within the view frustum
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Entity> AllEntitiesInCameraView()
        {
            // An iterator: nothing below runs until the result is enumerated, and the drawing list
            // and database are read at that time.
            foreach (KeyValuePair<int, IEnumerable<Entity>> kvp in m_DrawingList.Entities)
            {
                // With a single drawing list entry the sheet visibility and group checks are
                // skipped, so every Normal entity in the window is returned.
                if (this.DrawingList.Count == 1)
                {
                    foreach (Entity entity in kvp.Value.ToList<Entity>())
                    {
                        if (entity.DisplayData.DisplayState == DisplayStateEnum.Normal)
                        {
                            // The index is the entity's position in the whole sheet sequence,
                            // counting entities of every display state; IndexOf returns the first
                            // match, so a repeated entity always gets its first position.
                            int index = kvp.Value.ToList<Entity>().IndexOf(entity);
                            // Keeps only the current split window [f*i, f*i+f) with f =
                            // m_SplitFrequency and i = m_RenderSplitIndex; for f = 100 and i = 2
                            // that is indices 200 to 299.
                            if (index >= this.m_SplitFrequency * this.m_RenderSplitIndex && index < this.m_SplitFrequency * this.m_RenderSplitIndex + this.m_SplitFrequency)
                            {
                                yield return entity;
                            }
                        }
                    }
                }
                else
                {
                    // A sheet is skipped when its group list contains -1 or the sheet is not
                    // visible; the database is fetched and cast separately for each test.
                    if (!((ArtTSDataBase)this.GetDataBase()).GetGroupList(kvp.Key).Contains(-1) &&
                        ((ArtTSDataBase)this.GetDataBase()).GetGroupSheetIsVisible(kvp.Key))
                    {
                        foreach (Entity entity in kvp.Value.ToList<Entity>())
                        {
                            if (entity.DisplayData.DisplayState == DisplayStateEnum.Normal)
                            {
                                int index = kvp.Value.ToList<Entity>().IndexOf(entity);
                                if (index >= this.m_SplitFrequency * this.m_RenderSplitIndex && index < this.m_SplitFrequency * this.m_RenderSplitIndex + this.m_SplitFrequency)
                                {
                                    yield return entity;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same visibility test as AllEntitiesInCameraView but without the split window, so every
        /// Normal entity of the given sheet is returned; the lookup runs only when the result is
        /// enumerated.
        /// </summary>
        public IEnumerable<Entity> SheetEntitiesInCameraView(int sheetNo)
        {
            if (((ArtTSDataBase)this.GetDataBase()).GetGroupSheetIsVisible(sheetNo) &&
                !((ArtTSDataBase)this.GetDataBase()).GetGroupList(sheetNo).Contains(-1))
            {
                // Naming the Entity type in the from clause makes the query cast each element to
                // Entity before the state filter.
                var items = from Entity entities
                            in m_DrawingList.Entities[sheetNo]
                            where entities.DisplayData.DisplayState == DisplayStateEnum.Normal
                            select entities;

                foreach (Entity entity in items)
                {
                    yield return entity;
                }
            }
        }

        /// <summary>
        /// Cancels all display worker.
        /// </summary>
        public void CancelDisplayWorker()
        {
            // Requests are ignored while a critical update runs, so that work always finishes.
            if (!m_updateDisplayCritical)
            {
                if (m_updateDisplayBackgroundWorker.IsBusy)
                {
                    // CancelAsync only sets the worker's cancellation request; the work stops only
                    // where it checks CancellationPending.
                    m_updateDisplayBackgroundWorker.CancelAsync();
                }
            }
        }

        /// <summary>
        /// Cancels all display worker and update normal
        /// </summary>
        public void CancelDisplayWorkerAndUpdateNormal()
        {
            if (!m_updateDisplayCritical)
            {
                if (m_updateDisplayBackgroundWorker.IsBusy)
                {
                    // The follow-up request is recorded before cancelling, so it is already set
                    // when the cancellation is processed.
                    m_cancelDisplayAndUpdateNormal = true;
                    m_updateDisplayBackgroundWorker.CancelAsync();
                }
                else
                {
                    // With no worker busy there is nothing to cancel, so a normal update starts at
                    // once through the UpdateDisplay setter.
                    this.UpdateDisplay = true;
                }
            }
        }

        /// <summary>
        /// Cancels all workers and update critical
        /// </summary>
        public void CancelDisplayWorkerAndUpdateCritical()
        {
            if (!m_updateDisplayCritical)
            {
                if (m_updateDisplayBackgroundWorker.IsBusy)
                {
                    // As in CancelDisplayWorkerAndUpdateNormal, the flag is set before CancelAsync
                    // so the critical follow-up is recorded first.
                    m_cancelDisplayAndUpdateCritical = true;
                    m_updateDisplayBackgroundWorker.CancelAsync();
                }
                else
                {
                    this.UpdateDisplayCritical();
                }
            }
        }

        /// <summary>
        /// The order matters: DataSetDataChanged and the critical flag must be set before the
        /// UpdateDisplay setter runs, so that the setter takes the rebuild path when no worker is
        /// running and display updates are not suspended; nothing in this method clears the
        /// critical flag.
        /// </summary>
        public void UpdateDisplayCritical()
        {
            DataSetDataChanged = true;
            m_updateDisplayCritical = true;
            UpdateDisplay = true;
        }

        #region Public Properties

        public void SetDataBase(ArtTSDataBase db)
        {
            // A null database is ignored, leaving the current one and its event subscription in
            // place.
            if (!(db == null))
            {
                m_ArtTSDataBase = db;

                // m_newDataBaseLoaded starts true in InitializeUserVariables, so the first call
                // after initialization clears both flags and each later call marks a new drawing
                // as loaded.
                if (m_newDataBaseLoaded)
                {
                    m_newDataBaseLoaded = false;
                    m_newDrawingLoaded = false;
                }
                else
                {
                    m_newDrawingLoaded = true;
                }

                AddDisplayDataSetChangedEventHandler();
            }
        }


        public void AddDisplayDataSetChangedEventHandler()
        {
            // Removing before adding leaves exactly one subscription of this handler however often
            // it is called, because removing a handler that is not subscribed does nothing.
            this.m_ArtTSDataBase.DataChanged -= this.Runtime_DataSetChanged;
            this.m_ArtTSDataBase.DataChanged += this.Runtime_DataSetChanged;
        }

        public void RemoveDisplayDataSetChangedEventHandler()
        {
            this.m_ArtTSDataBase.DataChanged -= this.Runtime_DataSetChanged;
        }

        public ArtTSDataBase GetDataBase()
        {
            // Returns the field as it is, so the result is null only when no database was ever
            // assigned.
            if (m_ArtTSDataBase != null)
            {
                return m_ArtTSDataBase;
            }
            return null;
        }

        #endregion

        /// <summary>
        /// Gets the dictionary of mesh entities.
        /// </summary>
        public Dictionary<Mesh, MeshCoord> GetMeshEntities()
        {
            if (m_MeshEntities != null)
            {
                return m_MeshEntities;
            }
            return null;
        }

        /// <summary>
        /// Add a mesh to the dictionary of Mesh entities
        /// </summary>
        /// <param name="mesh">The mesh which represents the shape of the model.</param>
        /// <param name="coord">Containing x, y &amp; z coordinates representing the model position in the drawing.</param>
        public void AddMeshEntity(Mesh mesh, MeshCoord coord)
        {
            // Dictionary.Add throws ArgumentException when the mesh is already a key; use
            // SetMeshCoord to move an existing mesh.
            m_MeshEntities.Add(mesh, coord);
        }

        /// <summary>
        /// Set/Change a dictionary entry mesh coordinates
        /// </summary>
        /// <param name="mesh">The mesh of the dictionary entry whose coordinates will be changed</param>
        /// <param name="x">New x coordinate</param>
        /// <param name="y">New y coordinate</param>
        /// <param name="z">New z coordinate</param>
        public void SetMeshCoord(Mesh mesh, float x, float y, float z)
        {
            // An unknown mesh is ignored rather than added.
            if (m_MeshEntities.ContainsKey(mesh))
            {
                // Assigning a member through the indexer compiles only if MeshCoord is a class, so
                // these writes change the stored object in place.
                m_MeshEntities[mesh].X = x;
                m_MeshEntities[mesh].Y = y;
                m_MeshEntities[mesh].Z = z;
            }
        }

        /// <summary>
        /// Remove all meshes from the display
        /// </summary>
        public void RemoveAllMeshEntities()
        {
            m_MeshEntities.Clear();
        }

        /// <summary>
        /// Remove mesh from display
        /// </summary>
        public void RemoveMesh(Mesh mesh)
        {
            // A mesh that is not present is ignored.
            if (m_MeshEntities.ContainsKey(mesh))
            {
                m_MeshEntities.Remove(mesh);
            }
        }

        #endregion

        #region Initialize Member Variables

        /// <summary>
        /// Initialize the members variables private and public.
        /// </summary>
        public void InitializeUserVariables()
        {
            // Starting with this flag true makes the first SetDataBase call clear the new-drawing
            // flag instead of setting it.
            m_newDataBaseLoaded = true;
            m_pPresentParams = null;
            this.m_pDevice = null;
            m_pVertexBuffer = null;
            m_pVertexBufferDragStartPoint = null;
            m_pVertexBufferDragBox = null;
            m_pVertexBufferDragLine = null;
            m_pVertexBufferScreenPolyLine = null;
            m_pVertexBufferWorkSheet = null;
            m_TimeStopWatch = null;
            m_pParentForm = null;
            m_Timer = null;
            m_pVertexData = null;
            m_pVertexDataDragStartPoint = null;
            m_pVertexDataDragBox = null;
            m_pVertexDataDragLine = null;
            m_pVertexDataScreenPolyLine = null;
            m_pVertexDataWorkSheet = null;
            m_pGraphics = new Graphics();

            m_DeviceType = DeviceType.Hardware;
            m_pDevSettingsDlg = null;
            m_bShowStatistics = false;

            // D3D transform matrices
            m_WorldUpVector = new Vector3(0.0f, 1.0f, 0.0f);

            m_newDrawingLoaded = false;

            // Defaults are wireframe rendering with backface culling and lighting off.
            WireFrame = true;
            BackfaceCulling = false;
            Lighting = false;

            // Initialize the world matrix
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
            // The near and far planes give a far to near ratio of 10,000,000, which limits depth
            // buffer precision for distant geometry.
            ZNearPlane = 0.001f;
            ZFarPlane = 10000.0f;

            Paused = false;
            // Going through the setter with false only stores the flag, so no repaint is attempted
            // before the device exists.
            UpdateDisplay = false;

            // Timers
            m_pTimeDelta = new TimerType();

            // This default database is not subscribed to DataChanged here; the subscription is
            // made only through SetDataBase or AddDisplayDataSetChangedEventHandler.
            m_ArtTSDataBase = new ArtTSDataBase();

            // Each call adds another subscription to both events, so this method should run only
            // once per control.
            this.BeforeRender += new EventHandler(Local_BeforeRender);

            this.Render += new EventHandler<RenderingEventArgs>(Local_Render);

            m_FirstSelection = true;
            m_SameGroup = false;
            m_MultipleSelection = false;

            m_DisplayFont = null;
            winFont = null;
            textSprite = null;
            DrawDragStartPoint = false;
            DrawDragBox = false;
            DrawDragLine = false;
            DrawSelectionBox = false;

            m_cutOrderList = null;
            m_CamPath = null;

            this.ShowCutOrder = false;
            this.ShowStartPointMarkers = false;
            this.ShowCutOrderPath = false;
            this.ShowHighlightedPaths = false;
            this.ShowWorkSheets = true;

            // -1 lies below every list index, so no start point or split matches until a real
            // index is assigned.
            m_StartPointHighlightIndex = -1;
            m_SplitHighlightIndex = -1;

            ScreenPolyLineSegments = null;
            m_Bounds = null;

            StartPointMarkersDataChanged = false;

            SetShowWorkExtents(false);

            m_needBoundingBoxUpdate = null;
            m_needSheetBoundingBoxUpdate = null;

            // The mesh methods above use this dictionary without null checks, so they depend on
            // this line having run.
            m_MeshEntities = new Dictionary<Mesh, MeshCoord>();

            m_DisplayGrid = new DisplayGrid(this);

            // The snap finder is created and enabled immediately, so snapping is on by default.
            snapFinder = new SnapFinder(this);
            snapFinder.Enabled = true;
        }

        #endregion

        #region Render Method

        /// <summary>
        /// Paints the drawing
        /// </summary>
        public void PaintDisplay(RenderingEventArgs e)
        {
            // Every repaint path in this file ends here, forwarding the arguments unchanged to
            // OnRender.
            this.OnRender(e);
        }
        #endregion
    }
}
