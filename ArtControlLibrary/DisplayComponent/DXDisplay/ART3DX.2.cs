/*
 * Sets up the Direct3D device for this display control and rebuilds the per-worksheet line-segment
 * buffers in a background pass. Create3DDevice tries a hardware device, then a reference device.
 * It then hooks device and form events and creates the ARTView whose SelRectNodeScaleFactor drives
 * both picking and the background pass. RunDataSetWorker starts the pass. OnBackgroundDoWork walks
 * the current worksheet's entities to fill ga, jc and gi and to build the combined selection
 * bounds. OnBackgroundRunWorkerCompleted then clears or removes stale worksheet buffers, installs
 * the new ones, recomputes the work box and sphere, and starts a repaint or a pending update.
 * IntersectsSelectionNode turns the cursor into a ray to pick selection rectangle nodes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using CaldaRen.DelegateTypes;
using ArtControlLibrary.DisplayComponent.DXTiming;
using ArtControlLibrary.DisplayComponent.DXView;
using ArtControlLibrary.DisplayComponent.VertexHandlers;
using ArtDataSet;
using CydeDor;
using ArtMessageBox;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using SettingsData;

namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    public partial class ART3DX : UserControl
    {
        #region Create3DDevice
        /// <description>Creates Direct3D Device. The application addresses the video card and tells it what it wants to do through
        /// the Device object. </description>
        public Boolean Create3DDevice(Control pTargetControl)
        {
            // The target control and its form are captured first because both the device setup and
            // the event hookups below use them. For an MDI child form gk is assigned the MDI
            // parent, otherwise the form itself.
            gj = pTargetControl;
            m_pParentForm = gj.FindForm();
            gk = m_pParentForm.IsMdiChild ? m_pParentForm.MdiParent : m_pParentForm;

            // A hardware device is tried first. If the graphics settings cannot be applied, the
            // user is warned and a reference device is tried on the same control. Only when both
            // fail does the method return false, before any device or form handler has been
            // attached.
            gg.Initialize(true, DeviceType.Hardware, gj);
            if (!TryApplyGraphicsSettings(gg))
            {
                MessageBoxEx.Show(Globals.MdiParent, "Your 3D display card is unable to open a HARDWARE DEVICE.  The 3D display will try to use a SOFTWARE DEVICE. 3D rendering may be a little bit slower, and system performance may be affected.", "Device fell back to software");
                gg.Initialize(true, DeviceType.Reference, gj);
                if (!TryApplyGraphicsSettings(gg))
                {
                    MessageBoxEx.Show(Globals.MdiParent, "The 3D display card installed in your system is not supported by the Art CADD MicroVector software." + Environment.NewLine + "См. поддерживаемые манипуляторы в руководстве Art CADD MicroVector.", "Device fell back to software");
                    return false;
                }
            }

            // Reset, lost, resizing and disposing handlers are attached only once a device has
            // been set up successfully, and before TryInitializeDevice runs. If
            // TryInitializeDevice fails, the method returns false with these handlers still
            // attached but without the form handlers or a view.
            this.m_pDevice.DeviceReset += new EventHandler(this.OnDeviceReset);
            this.m_pDevice.DeviceLost += new EventHandler(this.OnDeviceLost);
            this.m_pDevice.DeviceResizing += new CancelEventHandler(this.OnDeviceResize);
            this.m_pDevice.Disposing += new EventHandler(OnDisposing);
            if (!TryInitializeDevice()) return false;

            // Device object keeps track of the state and setup. 
            // It allows to render 3D scene, create/modify different things etc.
            m_pParentForm.Activated += delegate(Object a, EventArgs e)
            {
            };
            m_pParentForm.Deactivate += delegate(Object a, EventArgs e)
            {
            };

            // OnClosing is tied to the parent form's FormClosing, not to this control.
            m_pParentForm.FormClosing += new FormClosingEventHandler(this.OnClosing);

            // The view is built from this control, the target control and m_pTimeDelta. Its camera
            // then starts at the CameraPositionX, CameraPositionY and CameraPositionZ values.
            m_CurrentView = new ARTView(this, gj, m_pTimeDelta);
            if (m_CurrentView == null) return false;

            m_CurrentView.CameraPosition = new Vector3(CameraPositionX, CameraPositionY, CameraPositionZ);

            // ix is invoked only when it is not null and only after the view and camera are set,
            // with this control as sender and a null second argument.
            if (ix != null)
                ix(this, null);

            return true;
        }
        #endregion

        #region Model-ART3DX.DoubleClick
        /// <description>
        ///   <para>
        ///     Method to find selected selection node that was selected by clicking on a selection rectangle
        ///     or a corner of a selection rectangle
        ///   </para>
        /// </description>
        public Boolean IntersectsSelectionNode(Int32 node, Point ptCursor)
        {
            // Picking ray: the cursor point is unprojected at depth 0 and at depth 1 through the
            // current viewport and the projection, view and world matrices. The far point minus
            // the near point gives the ray direction.
            Viewport kView = m_pDevice.Viewport;
            Vector3 nearSource = new Vector3(ptCursor.X, ptCursor.Y, 0);
            Vector3 vNear = Vector3.Unproject(nearSource, kView, m_MatrixProjection, m_MatrixView, m_MatrixWorld);

            Vector3 farSource = new Vector3(ptCursor.X, ptCursor.Y, 1);
            Vector3 vFar = Vector3.Unproject(farSource, kView, m_MatrixProjection, m_MatrixView, m_MatrixWorld);
            Vector3 vDir = Vector3.Subtract(vFar, vNear);
            // The ray is moved into the node mesh's own space. Subtracting the node location
            // centres it on the mesh, and both vectors are scaled by (1 / SelRectNodeScaleFactor)
            // / 2. For example, a factor of 0.5 multiplies them by 1, and 0.25 multiplies them by
            // 2.
            Vector3 vPos = Vector3.Subtract(vNear, selectionMeshLocations[node]);
            vPos = Vector3.Multiply(vPos, (1 / m_CurrentView.SelRectNodeScaleFactor) / 2);
            vDir = Vector3.Multiply(vDir, (1 / m_CurrentView.SelRectNodeScaleFactor) / 2);

            // node must be a valid index into both selectionMeshes and selectionMeshLocations. The
            // result is true when the transformed ray hits that mesh.
            return (selectionMeshes[node].Intersect(vPos, vDir));
        }
        #endregion

        /// <summary>
        /// Decides whether the current worksheet's buffers may be refilled. It returns false when
        /// the worksheet has no entry in VertexBuffers. It returns true when the entry has no
        /// values. Otherwise it returns true only if every value stays under 300,000 segments.
        /// </summary>
        public Boolean IsItOKToRefreshData()
        {
            Boolean okToRefill = false;
            var ws = Globals.GetWorkSheetName(Globals.WorkSheet);

            if (VertexBuffers.ContainsKey(ws))
            {
                if (VertexBuffers[ws].Values.Count > 0)
                {
                    foreach (var item in VertexBuffers[ws].Values)
                    {
                        // Segments are summed over all inner lists of one value. For example,
                        // lists of 200,000 and 150,000 give 350,000, so the result is false and
                        // the loop stops at that value.
                        var numberOfSegments = 0;

                        foreach (var lineSegmentList in item.Value2)
                        {
                            numberOfSegments += lineSegmentList.Count;
                        }

                        if (numberOfSegments < 300000)
                        {
                            //we have enough resources to allow refresh of vbo
                            okToRefill = true;
                        }
                        else
                        {
                            okToRefill = false;
                            break;
                        }
                    }
                }
                else
                {
                    okToRefill = true;
                }
            }
            return okToRefill;
        }

        /// <summary>
        /// Makes sure the current worksheet has its main, bridge, open contour and start point
        /// marker lists. Empty lists are added only where a key is missing, so repeated calls never
        /// duplicate entries.
        /// </summary>
        private void SetupEmptyListStructure()
        {
            if (!VertexBuffers.ContainsKey(Globals.GetWorkSheetName(Globals.WorkSheet)))
            {
                VertexBuffers.AddNewLineSegmentList(Globals.GetWorkSheetName(Globals.WorkSheet));
            }

            // WorkingArea Bridges
            if (!VertexBuffers.ContainsKey(Globals.GetBridgeName(Globals.WorkSheet)))
            {
                VertexBuffers.AddNewLineSegmentList(Globals.GetBridgeName(Globals.WorkSheet));
            }
            // WorkingArea OpenContours
            if (!VertexBuffers.ContainsKey(Globals.GetOpenContourName(Globals.WorkSheet)))
            {
                VertexBuffers.AddNewLineSegmentList(Globals.GetOpenContourName(Globals.WorkSheet));
            }
            // WorkingArea Start Point Markers
            if (!VertexBuffers.ContainsKey(Globals.GetStartPointMarkerName(Globals.WorkSheet)))
            {
                VertexBuffers.AddNewLineSegmentList(Globals.GetStartPointMarkerName(Globals.WorkSheet));
            }
        }

        #region BackgroundWorker FROM DataSet functions
        /// <description>
        /// Process the work asynchronously
        /// </description>
        #region Model-ART3DX.BackgroundWorker
        private void OnBackgroundDoWork(Object sender, DoWorkEventArgs e)
        {
            Entity workingEntity;
            // The argument is the Single passed by RunDataSetWorker, which is
            // SelRectNodeScaleFactor. It is handed to every tool path call and stored in each
            // bounding volume built here. Any other argument type makes this cast throw.
            var refreshPercentage = (Single)e.Argument;

            //Inject new arguments into event-handling alter-ego
            im = new AxisAlignedBoundingVolume(null, true, refreshPercentage);

            //Start off with a null result - that will mean we didn't calculate anything
            e.Result = new AxisAlignedBoundingVolume(null);
            // Every cancellation check below sets e.Cancel and returns at once. The completed
            // handler reads e.Result only when the run was not cancelled.
            e.Cancel = false;

            //If the task has not been cancelled yet
            //proceed with the work.
            if (!ih.CancellationPending && !iv)
            {
                // ga, jc and gi are reset before any entity is processed, so they hold only this
                // pass's output. The completed handler later copies jc and gi and moves ga's
                // entries into VertexBuffers.
                ga.Clear();
                jc = new List<CutOrderData>();
                gi = new Dictionary<Int32, Dictionary<String, List<Vector3>>>();

                // With no entities nothing is built, and e.Result keeps the bounding volume built
                // from null.
                if (fy.Count > 0)
                {
                    Bounds totalSelectionBound = null;
                    // Only entities on the current worksheet are visited. Each one gets its tool
                    // path built with its own selection state. The first selected entity's Bounds
                    // starts totalSelectionBound. Later selected entities are merged in only when
                    // their Bounds is not null.
                    foreach (var entity in fy.EntitiesOnSheetNumber(Globals.WorkSheet))
                    {
                        workingEntity = entity;
                        //If the task has been cancelled stop the work
                        if (ih.CancellationPending || iv)
                        {
                            e.Cancel = true;
                            return;
                        }
                        kcAddToolPath(workingEntity, fy.IsSelected(workingEntity), refreshPercentage);
                        if (fy.IsSelected(workingEntity))
                        {
                            if (totalSelectionBound == null)
                                totalSelectionBound = workingEntity.Bounds;
                            else
                            {
                                var bound = workingEntity.Bounds;
                                if (bound != null)
                                    totalSelectionBound = totalSelectionBound.Combine(bound);
                            }
                        }
                    }
                    // e.Result receives the merged selection bounds with false. im is replaced by
                    // the same bounds with true only after the whole entity loop has finished.
                    e.Result = new AxisAlignedBoundingVolume(totalSelectionBound, false, refreshPercentage);
                    im = new AxisAlignedBoundingVolume(totalSelectionBound, true, refreshPercentage);

                    if (ih.CancellationPending || iv)
                    {
                        e.Cancel = true;
                        return;
                    }

                    // Add CutOrderData to the list
                    Int32 i = 1;
                    // CutOrder is copied into a new list first, so the loop enumerates a snapshot
                    // rather than fy.CutOrder itself.
                    foreach (KeyValuePair<Entity, Int32> kvp in new List<KeyValuePair<Entity, Int32>>(fy.CutOrder))
                    {
                        //If the task has been cancelled stop the work
                        if (ih.CancellationPending || iv)
                        {
                            e.Cancel = true;
                            return;
                        }

                        // Only entries on the current worksheet whose tool path has a start point
                        // become labels. Because i counts only those entries, the labels are
                        // numbered 1, 2, 3 and so on without gaps when others are skipped.
                        if (kvp.Key.SheetNumber == Globals.WorkSheet)
                        {
                            ToolPath toolPath = kvp.Key.GetToolPath(kvp.Value);
                            DPoint3D startPoint = toolPath.StartPoint;

                            if (startPoint != null)
                            {
                                CutOrderData cutOrderData = new CutOrderData
                                                                {
                                                                    X = startPoint.X,
                                                                    Y = startPoint.Y,
                                                                    Z = startPoint.Z,
                                                                    CutOrderIndex = i++,
                                                                    IsCleanupPass = toolPath.IsCleanupPass
                                                                };

                                // Cleanup passes take the internal shape colour and all other
                                // passes take the external shape colour.
                                if (cutOrderData.IsCleanupPass)
                                {
                                    cutOrderData.TextColour = Globals.ColorInternalShape;
                                }
                                else
                                {
                                    cutOrderData.TextColour = Globals.ColorExternalShape;
                                }
                                cutOrderData.WorkSheet = kvp.Key.SheetNumber;
                                cutOrderData.Layer = kvp.Key.Layer;
                                jc.Add(cutOrderData);
                            }
                        }
                    }

                    if (ShowHighlightedPaths)
                    {
                        //If the task has been cancelled stop the work
                        if (ih.CancellationPending || iv)
                        {
                            e.Cancel = true;
                            return;
                        }

                        // The highlighted entity and tool path are captured into je and jd here.
                        // The completed handler writes them back into the m_ fields after
                        // installing the highlighted buffers.
                        je = m_HighlightedToolPathEntity;
                        jd = m_HighlightedToolPath;
                        kcAddHighlightedToolPath(je, jd, refreshPercentage);
                    }
                }
            }
            else
            {
                e.Cancel = true;
            }
        }
        #endregion

        #region Model-ART3DX.GoBackgroundWorker
        /// <summary>
        /// Handles the end of the background pass. After an error it clears ii and, for a critical
        /// update, re-enables the UI. A run that was not cancelled installs the new buffers and
        /// bounds, then repaints or starts a pending update. A cancelled run only clears flags and
        /// may start a pending update.
        /// </summary>
        private void OnBackgroundRunWorkerCompleted(Object sender, RunWorkerCompletedEventArgs e)
        {
            String nextOne;

            //An error was raised while working
            if (e.Error != null)
            {
                ii = false;
                if (m_updateDisplayCritical)
                {
                    m_updateDisplayCritical = false;
                    EnableUI();
                }
                return;
            }
            if (!e.Cancelled)
            {
                //Check to see if there is anything to draw
                var eventResult = (AxisAlignedBoundingVolume)e.Result;

                // When GetBool is false, the handler waits in 10 ms steps, up to about one second,
                // for ij to become false. If the second elapses or iv is set, this result is
                // dropped and nothing is installed.
                if (!eventResult.GetBool())
                {
                    var wait = new Stopwatch();
                    wait.Start();

                    while (ij && wait.ElapsedMilliseconds <= 1000)
                    {
                        Thread.CurrentThread.Join(10);
                    }

                    if (wait.ElapsedMilliseconds >= 1000 || iv) return;
                }

                //There is no need to put this everywhere
                try
                {
                    // ij and m_UserPaused are set while the buffers are rebuilt. The finally block
                    // resets ij on every exit, including the early returns taken whenever iv is
                    // set.
                    ij = true;
                    m_UserPaused = true;

                    this.ReleaseAll();

                    var deletedWorksheetCounter = 0;
                    // The upper worksheet number starts from the largest value in
                    // Globals.GetWorkSheets(), with 1 as the seed. It is raised by any worksheet
                    // number parsed from an existing VertexBuffers key. For example, worksheets
                    // {1, 2} plus a key for worksheet 4 give 4.
                    var maxWorkingSheet = DelegateFunctions.Collapse<Int32, Int32>(Globals.GetWorkSheets(), Math.Max, 1);

                    var varWorkSheets = VertexBuffers.Keys;
                    foreach (var worksheet in varWorkSheets)
                    {
                        if (iv) return;

                        Int32 wsIdx;
                        if (Globals.TryGetWorkSheetNumber(worksheet, out wsIdx))
                            maxWorkingSheet = Math.Max(maxWorkingSheet, wsIdx);
                    }

                    // Every number from 0 to that maximum is visited. Worksheets that still exist
                    // keep their main, bridge and open contour lists but emptied, and their start
                    // point markers are left alone. Numbers not in the worksheet set lose all four
                    // lists. In the example, 1 and 2 are cleared while 0, 3 and 4 are removed.
                    while (deletedWorksheetCounter <= maxWorkingSheet)
                    {
                        if (iv) return;

                        if (Globals.GetWorkSheets().Contains(deletedWorksheetCounter))
                        {
                            nextOne = Globals.GetWorkSheetName(deletedWorksheetCounter);
                            if (VertexBuffers.ContainsKey(nextOne)) VertexBuffers[nextOne].Clear();
                            nextOne = Globals.GetBridgeName(deletedWorksheetCounter);
                            if (VertexBuffers.ContainsKey(nextOne)) VertexBuffers[nextOne].Clear();
                            nextOne = Globals.GetOpenContourName(deletedWorksheetCounter);
                            if (VertexBuffers.ContainsKey(nextOne)) VertexBuffers[nextOne].Clear();
                        }
                        else
                        {
                            nextOne = Globals.GetWorkSheetName(deletedWorksheetCounter);
                            VertexBuffers.Remove(nextOne);

                            nextOne = Globals.GetBridgeName(deletedWorksheetCounter);
                            VertexBuffers.Remove(nextOne);

                            nextOne = Globals.GetOpenContourName(deletedWorksheetCounter);
                            VertexBuffers.Remove(nextOne);

                            nextOne = Globals.GetStartPointMarkerName(deletedWorksheetCounter);
                            VertexBuffers.Remove(nextOne);
                        }
                        deletedWorksheetCounter += 1;
                    }

                    // jc and gi are copied into new collections for m_cutOrderList and gh.
                    m_cutOrderList = new List<CutOrderData>(jc);
                    gh = new Dictionary<Int32, Dictionary<String, List<Vector3>>>(gi);
                    if (iv) return;

                    // Each buffer built in ga is added to VertexBuffers under its key, wrapped in
                    // a new LineSegmentList tied to VertexBuffers.
                    if (fy.Count > 0)
                    {
                        // Copy created vertex buffers
                        foreach (var kvp in ga)
                        {
                            if (iv) return;

                            if (VertexBuffers.ContainsKey(kvp.Key))
                                VertexBuffers.Remove(kvp);
                            VertexBuffers.Add(kvp.Key, new LineSegmentList(VertexBuffers, kvp.Value));
                        }

                        // The shown selection size is the absolute extent of the merged selection
                        // bounds along each axis; for example, XMin 10 and XMax 35 give 25. With
                        // no selected entity the bounds are null and zeros are shown.
                        var boundingVolume = ((AxisAlignedBoundingVolume)e.Result).GetValue();
                        if (boundingVolume != null)
                            Globals.ShowSelectionInformation(Math.Abs(boundingVolume.XMax - boundingVolume.XMin),           // max X value of toolpath
                                                      Math.Abs(boundingVolume.YMax - boundingVolume.YMin),           // max Y value of toolpath
                                                      Math.Abs(boundingVolume.ZMax - boundingVolume.ZMin));           // max Z value of toolpath
                        else
                            Globals.ShowSelectionInformation(0, 0, 0);

                        m_cutOrderList = new List<CutOrderData>(jc);

                        // Create a representation of the workbench to cut on
                        var workingSheetLineSegmentList = VertexBuffers[Globals.GetWorkSheetName(Globals.WorkSheet)];
                        if (iv) return;
                        // The work box and sphere are recomputed only when the current worksheet
                        // has segments or ig has entries. Otherwise PrimitiveCount becomes 0 and
                        // the view is not touched.
                        if (workingSheetLineSegmentList.Count > 0 || ig.Count > 0)
                        {
                            if (workingSheetLineSegmentList.Count > 0)
                            {
                                Single xyzLen;
                                // PrimitiveCount is the current worksheet's segment count. The
                                // bounding box fills ha, hb, he and xyzLen, and xyzLen becomes
                                // WorkBoxCentreRadius. The bounding sphere fills hc and hd, and gr
                                // is set true.
                                PrimitiveCount = workingSheetLineSegmentList.Count;

                                workingSheetLineSegmentList.ComputeBoundingBox(out ha, out hb, out he, out xyzLen);
                                // The longest vector is needed for the work box - it is used in the workbox creation method - ART3DX.CreateCornerLineSegments()
                                WorkBoxCentreRadius = xyzLen;

                                workingSheetLineSegmentList.ComputeBoundingSphere(out hc, out hd);
                                gr = true;
                            }

                            if (iv) return;
                            if (ig.Count > 0)
                            {
                                // Each key in ig has its vertex buffer locked, read and unlocked.
                                // Its geometry is copied into a hidden temporary list only to
                                // measure it. That list is removed again once its box and sphere
                                // are known.
                                var meshCenterCoordinates = new Vector3();
                                // Determines the radius of the work sphere
                                var meshRadius = 0.0f;

                                // The Limit and Artwork switches need to... be automatically added to the workbench when a drawing is opened.
                                if (!VertexBuffers.ContainsKey(Globals.MetalMaterialsString))
                                {
                                    var limitArtoworkSwitches = VertexBuffers.AddNewLineSegmentList(Globals.MetalMaterialsString);
                                    limitArtoworkSwitches.Visible = false;
                                }
                                var limitArtworkSwitchesLineSegmentList = VertexBuffers[Globals.MetalMaterialsString];

                                // Draw the Limit and Artwork Switches
                                foreach (var kvp in ig)
                                {
                                    if (iv) return;
                                    Int32[] adj = { kvp.Key.NumberVertices };
                                    Array verts = kvp.Key.LockVertexBuffer(typeof(CustomVertex.PositionNormal), LockFlags.None, adj);

                                    // The index advances twice per pass, so vertices 0 and 1, then
                                    // 2 and 3, and so on, each become one red absolute segment.
                                    for (Int32 i = 0; i < kvp.Key.NumberVertices; i++)
                                    {
                                        var w1 = (CustomVertex.PositionNormal)verts.GetValue(i);
                                        i++;
                                        var w2 = (CustomVertex.PositionNormal)verts.GetValue(i);

                                        limitArtworkSwitchesLineSegmentList.Add(new LineSegment(VertexType.Absolute, new Vector3(w1.X, w1.Y, w1.Z), new Vector3(w2.X, w2.Y, w2.Z), new Vector3(), Color.Red));
                                    }
                                    kvp.Key.UnlockVertexBuffer();
                                }

                                // Combine the worksheet geometry and the switch geometry for the worksheet bounding sphere and box.
                                Vector3 switchMinVect, switchMaxVect, switchOrigin;
                                Single switchLength;
                                // The switch box and sphere are taken before the temporary list is
                                // cleared and removed, because both are needed to enlarge the work
                                // bounds below.
                                limitArtworkSwitchesLineSegmentList.ComputeBoundingBox(out switchMinVect, out switchMaxVect, out switchOrigin, out switchLength);
                                limitArtworkSwitchesLineSegmentList.ComputeBoundingSphere(out meshCenterCoordinates, out meshRadius);
                                var switchBounds = new Bounds(switchMinVect.X, switchMinVect.Y, switchMinVect.Z, switchMaxVect.X, switchMaxVect.Y, switchMaxVect.Z);

                                // Remove the switch linesegment list from the VBO because they are not going to be rendered as lines.  We use the meshCoordList for the selection rectangles.
                                VertexBuffers[Globals.MetalMaterialsString].Clear();
                                VertexBuffers.Remove(Globals.MetalMaterialsString);

                                // Combine work geometry and switch geometry to recalculate the work box and work sphere.

                                var bounds = new Bounds(ha.X, ha.Y, ha.Z, hb.X, hb.Y, hb.Z);
                                // The switch box is merged into the box held in ha and hb, and the
                                // merged minimum and maximum are written back into ha and hb.
                                var combinedBox = bounds.Combine(switchBounds);

                                ha.X = (Single)combinedBox.XMin;
                                ha.Y = (Single)combinedBox.YMin;
                                ha.Z = (Single)combinedBox.ZMin;

                                hb.X = (Single)combinedBox.XMax;
                                hb.Y = (Single)combinedBox.YMax;
                                hb.Z = (Single)combinedBox.ZMax;

                                // Calculate the work box from combined bounding geometry
                                WorkBoxCentreCoordinate = new Vector3((Single)combinedBox.XMin + (Single)((combinedBox.XMax - combinedBox.XMin) / 2),
                                                                        (Single)combinedBox.YMin + (Single)((combinedBox.YMax - combinedBox.YMin) / 2),
                                                                        (Single)combinedBox.ZMin + (Single)((combinedBox.ZMax - combinedBox.ZMin) / 2));

                                // The work box centre set just above is the midpoint of the merged
                                // box; for example, (0,0,0) to (6,8,2) gives (3,4,1). Its radius
                                // is half of GetDistanceIn3D between the minimum and maximum
                                // corners.
                                WorkBoxCentreRadius = GetDistanceIn3D((Single)combinedBox.XMin, (Single)combinedBox.YMin, (Single)combinedBox.ZMin, (Single)combinedBox.XMax, (Single)combinedBox.YMax, (Single)combinedBox.ZMax) / 2;

                                // Recalculate the work sphere from combined bounding geometry
                                var workCircleQuad = WorkSphereCentreCoordinate - meshCenterCoordinates;
                                // The direction runs from the switch sphere centre towards the
                                // work sphere centre. The far surface points of both spheres along
                                // it are averaged for the new centre. The length is the centre
                                // distance plus both radii. For example, work (10,0,0) radius 2
                                // and switch origin radius 1 give points 12 and -1, centre 5.5 and
                                // length 13.
                                var direction = Vector3.Normalize(workCircleQuad);
                                var workC1CircumferenceVect = WorkSphereCentreCoordinate + (direction * WorkSphereCentreRadius);
                                var switchC1CircumferenceVect = meshCenterCoordinates - (direction * meshRadius);
                                var combinedSphereCentreCoordinate = (switchC1CircumferenceVect + workC1CircumferenceVect) * 0.5f;
                                var combinedSphereLength = GetDistanceIn3D(WorkSphereCentreCoordinate, meshCenterCoordinates) + WorkSphereCentreRadius + meshRadius;

                                // confirm that the combinedSphereLength is at least as big as the work geometry or 
                                // the switch and associated gauge blocks m_meshRadius...or the work sphere is too small to include the whole object
                                if ((combinedSphereLength < WorkSphereCentreRadius * 2) || (combinedSphereLength < meshRadius * 2))
                                {
                                    // When one sphere lies inside the other the summed length can
                                    // fall below a diameter. For example, distance 0 with radii 5
                                    // and 1 gives 6, so it is raised to the larger diameter, 10.
                                    combinedSphereLength = Math.Max(WorkSphereCentreRadius * 2, meshRadius * 2);
                                }

                                WorkSphereCentreCoordinate = combinedSphereCentreCoordinate;

                                // Divide by 2 because it is the radius
                                WorkSphereCentreRadius = combinedSphereLength / 2;
                            }

                            if (iv) return;
                            // Look_NotDefined is called on the view only after the work box and
                            // sphere are final.
                            m_CurrentView.Look_NotDefined();
                        }
                        else
                        {
                            PrimitiveCount = 0;
                        }

                        if (iv) return;
                        // With highlighted paths shown, the highlighted and drill point entries
                        // are replaced by the ones built in ga. Then the entity and path captured
                        // during the pass are restored.
                        if (ShowHighlightedPaths)
                        {
                            if (VertexBuffers.ContainsKey(Globals.HighlightedToolpath)) VertexBuffers.Remove(Globals.HighlightedToolpath);
                            if (VertexBuffers.ContainsKey(Globals.DrillPointToolPath)) VertexBuffers.Remove(Globals.DrillPointToolPath);
                            foreach (var kvp in ga)
                            {
                                if (iv) return;
                                if ((kvp.Key == Globals.HighlightedToolpath) || (kvp.Key == Globals.DrillPointToolPath))
                                    VertexBuffers.Add(kvp.Key, new LineSegmentList(VertexBuffers, kvp.Value));
                            }
                            m_HighlightedToolPathEntity = je;
                            m_HighlightedToolPath = jd;
                        }
                    }
                    else
                    {
                        Globals.ShowSelectionInformation(0, 0, 0);
                    }

                    // ip is stamped only for a critical update whose result has GetBool false. io
                    // was stamped when that update started in RunDataSetWorker.
                    if (!eventResult.GetBool())
                    {
                        if (m_updateDisplayCritical) ip = DateTime.Now;
                    }

                    if (iv) return;
                    if (jb != null)
                    {
                        try
                        {
                            // jb receives the device and the layer set values only after the new
                            // buffers are in place.
                            jb(this, new RefreshModuleEventArgs(m_pDevice, fy.LayerSet.Values));
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    }
                    ij = false;
                    m_UserPaused = false;
                    if (iv) return;

                    if (!eventResult.GetBool())
                    {
                        if (m_updateDisplayCritical)
                        {
                            m_updateDisplayCritical = false;
                            EnableUI();
                        }
                    }

                    // DataSetDataChanged and ii are cleared before any follow-up update is started
                    // below.
                    DataSetDataChanged = false;
                    ii = false;
                    if (iv) return;

                    // Follow-up order: a pending ik runs UpdateDisplayCritical. Otherwise a
                    // pending il repaints. Otherwise a repaint happens and Globals.Producer is
                    // signalled when its count is above zero. Each branch clears its own flag
                    // before acting.
                    if (!eventResult.GetBool())
                    {
                        if (ik)
                        {
                            ik = false;
                            UpdateDisplayCritical();
                        }
                        else if (il)
                        {
                            il = false;
                            PaintDisplay(new RenderingEventArgs(true, RenderEnum.Shallow, eventResult.GetMaxValue()));
                            UpdateDisplay = false;
                        }
                        else
                        {
                            PaintDisplay(new RenderingEventArgs(true, RenderEnum.Shallow, eventResult.GetMaxValue()));
                            UpdateDisplay = false;
                            if (Globals.Producer.Count > 0)
                            {
                                Globals.Producer.Signal();
                            }
                        }
                    }
                }
                finally
                {
                    ij = false;
                }
                return;
            }

            // A cancelled run installs nothing and reads no result. It clears the flags and runs a
            // pending ik or il. The il branch repaints with SelRectNodeScaleFactor as the value
            // and signals Globals.Producer when its count is above zero.
            if (e.Cancelled)
            {
                DataSetDataChanged = false;
                ii = false;
                if (iv) return;
                if (ik)
                {
                    ik = false;
                    UpdateDisplayCritical();
                }
                else if (il)
                {
                    il = false;

                    PaintDisplay(new RenderingEventArgs(true, RenderEnum.Shallow, m_CurrentView.SelRectNodeScaleFactor));
                    UpdateDisplay = false;

                    if (Globals.Producer.Count > 0)
                    {
                        Globals.Producer.Signal();
                    }
                }
            }
        }
        #endregion

        #region Model-ART3DX.DisableUI
        /// <description>Set the UI to disabled so the user can do no other operation.</description>
        public void DisableUI()
        {
            // RunDataSetWorker calls this when starting a critical update.
            Globals.IsUIDisabled = true;
        }
        #endregion

        #region Model-ART3DX.EnableUI
        /// <description>Set the UI to being enabled so the user can do operations where the button is shown as active.</description>
        public void EnableUI()
        {
            // Called by the completed handler when a critical update ends or fails, after
            // m_updateDisplayCritical has been cleared.
            Globals.IsUIDisabled = false;
        }
        #endregion
        #endregion

        #region OTHER double clicked functions

        /// <summary>
        /// For a critical update, io is stamped and the UI disabled before the pass starts.
        /// SelRectNodeScaleFactor is passed as the argument that OnBackgroundDoWork casts to
        /// Single.
        /// </summary>
        internal void RunDataSetWorker()
        {
            //Start the dataset background worker to do calculations

            if (m_updateDisplayCritical) io = DateTime.Now;
            if (m_updateDisplayCritical) DisableUI();
            ih.RunWorkerAsync(m_CurrentView.SelRectNodeScaleFactor);
        }
        #endregion
    }
}
