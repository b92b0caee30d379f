/*
 * Sets up a Direct3D device for the control, builds line-segment vertex data for the drawing in
 * the background and swaps that data into the live buffers, and tests a cursor ray against
 * selection meshes. Create3DDevice tries a hardware device and then a reference device through
 * CreateThisDevice, hooks the device and parent-form events, and creates the view. DisplayData
 * starts m_BW with the view's scale factor. BuildVertexData(object, DoWorkEventArgs) fills
 * m_BuildVertexBuffers, m_CutOrderSave and m_BuildMeshPoints, and CompleteBuildDataProcessing
 * moves them into VertexBuffers, recomputes the work box and sphere, and replays display requests
 * that were queued. The flags m_SwappingBuffers, m_UpdateDisplayWorkerRunning and
 * m_updateDisplayCritical are shared between these steps and decide when a swap may run and when
 * the UI is re-enabled.
 */
namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
   using CaldaRen.DelegateTypes;
   using CaldaRen.StringUtils;
   using ArtControlLibrary.DisplayComponent.DXDisplay;
   using ArtControlLibrary.DisplayComponent.DXTiming;
   using ArtControlLibrary.DisplayComponent.DXView;
   using ArtControlLibrary.DisplayComponent.VertexHandlers;
   using ArtDataSet;
   using CydeDor;
   using ArtMessageBox;
   using Microsoft.DirectX;
   using Microsoft.DirectX.Direct3D;
   using SettingsData;
   using System;
   using System.Collections.Generic;
   using System.ComponentModel;
   using System.Diagnostics;
   using System.Drawing;
   using System.Threading;
   using System.Windows.Forms;

   public partial class ART3DX : System.Windows.Forms.UserControl
    {
        #region Device Creation

        // Create the 3DX device
        private Boolean CreateThisDevice(Graphics pGraphicsInfos)
        {
            // Reads the presentation parameters, capabilities and device type from the windowed
            // settings of pGraphicsInfos, then builds the Device on form_Control. Only a
            // DirectXException is caught: it shows a message and returns false. The fields set
            // before the Device constructor keep the new settings even when the constructor fails.
            try
            {
                //*****************Initializing of presentation params**********
                PresentParameters[] presentParams = new PresentParameters[1];
                presentParams[0] = pGraphicsInfos.WindowedSettings.PresentParameters;
                m_pPresentParams = presentParams;
                // Create flags for the device
                CreateFlags createFlags = pGraphicsInfos.WindowedSettings.BehaviorFlags | CreateFlags.FpuPreserve;
                m_MaxVertexIndex = pGraphicsInfos.WindowedSettings.Capabilities.MaxVertexIndex;
                // Uses half the reported primitive limit minus two as the batch size. For example,
                // a MaxPrimitiveCount of 1000 gives 1000 / 2 - 2 = 498 primitives per batch.
                m_MaxPrimitivesPerBatch = (int)(pGraphicsInfos.WindowedSettings.Capabilities.MaxPrimitiveCount / 2) - 2;
                // Both dictionaries are sized from the same device capabilities. They are replaced
                // on every call, so a second attempt with the reference device starts from empty
                // dictionaries.
                m_VertexBuffers = new VertexBufferDictionary(pGraphicsInfos.WindowedSettings.Capabilities);
                // Both dictionaries start with a list for worksheet 1 and use the same projection
                // handler. m_BuildVertexBuffers is the one the background build writes into.
                m_VertexBuffers.AddNewLineSegmentList(Globals.GetWorkSheetName(1));
                m_VertexBuffers.Project += new ProjectionTransformation(Project);
                // Keeping a separate build dictionary lets the background build write line data
                // while VertexBuffers is still being drawn. The two only meet during the swap in
                // CompleteBuildDataProcessing.
                m_BuildVertexBuffers = new VertexBufferDictionary(pGraphicsInfos.WindowedSettings.Capabilities);
                m_BuildVertexBuffers.AddNewLineSegmentList(Globals.GetWorkSheetName(1));
                m_BuildVertexBuffers.Project += new ProjectionTransformation(Project);
                // Stored before the Device constructor so the catch block can report which device
                // type failed.
                m_DeviceType = pGraphicsInfos.WindowedSettings.DeviceType;
                // FpuPreserve is added to the behaviour flags. Without it, Direct3D lowers the
                // calling thread's floating-point precision, which would affect double arithmetic
                // such as the Bounds calculations.
                m_pDevice = new Device(pGraphicsInfos.WindowedSettings.AdapterOrdinal,
                   m_DeviceType,
                   form_Control,
                   createFlags,
                   presentParams
                   );
                return true;
            }
            catch (DirectXException directXException)
            {

                // The adapter description is looked up with the same ordinal that was used to
                // create the device, so the message names the adapter that failed.
                MessageBoxEx.Show(Globals.MdiParent, "Cannot Create Device \n" + directXException.GetType().FullName 
                    + System.Environment.NewLine 
                    + System.Environment.NewLine 
                    + "Adapter Description:" + pGraphicsInfos.Adapters[pGraphicsInfos.WindowedSettings.AdapterOrdinal].Description
                    + System.Environment.NewLine
                    + "Device : " + Convert.ToString(m_DeviceType), "Cannot Create Device");
                // Returning false rather than rethrowing lets Create3DDevice retry with the
                // reference device.
                return false;
            }

        }

        /// <summary>
        /// The order matters here: create a device, hook the device events, run Init3DX, hook the
        /// parent form, create the view, then raise m_DeviceCreated. Any failure returns false
        /// before the later steps run, so no form events are hooked and no view exists.
        /// </summary>
        public Boolean Create3DDevice(Control pTargetControl)
        {
            
            // Set pointer to the primary rendering window
            form_Control = pTargetControl;
            // The target control must already sit on a form, because the FindForm result is used
            // directly on the next line.
            m_pParentForm = form_Control.FindForm();
            // For an MDI child, form_ParentForm points at the MDI parent. For any other form it is
            // the form itself.
            form_ParentForm = m_pParentForm.IsMdiChild ? m_pParentForm.MdiParent : m_pParentForm;
            // Initialize Graphics subsystem using the specified options
            m_pGraphics.Initialize(true, DeviceType.Hardware, form_Control);
            if (!CreateThisDevice(m_pGraphics))
            {
                MessageBoxEx.Show(Globals.MdiParent, "Trying to use REF device -- slow.", "Create Device");
                // Initialize is run again with DeviceType.Reference so the windowed settings
                // describe the reference device before the second CreateThisDevice call reads
                // them.
                m_pGraphics.Initialize(true, DeviceType.Reference, form_Control);
                if (!CreateThisDevice(m_pGraphics))
                {
                    MessageBoxEx.Show(Globals.MdiParent, "Cannot create device -- launch aborted."
                        + Environment.NewLine + "Please contact the ART Team.", "Create Device");
                    // When both attempts fail, no device events are hooked, Init3DX is not run and
                    // no view is created.
                    return false;
                }
            }

            // Hook the device reset event.
            m_pDevice.DeviceReset += OnDeviceReset;
            // Hook the device lost event.
            m_pDevice.DeviceLost += OnDeviceLost;
            // hook the device resized event
            m_pDevice.DeviceResizing += OnDeviceResize;
            // Hook the disposing event.
            m_pDevice.Disposing += OnDisposing;
            // Initialize scenegraph
            if (!Init3DX()) return false;
            // Hook the parent form's activated event.
            m_pParentForm.Activated += OnMasterFormActivated;
            // Hook the parent form's deactivated event.
            m_pParentForm.Deactivate += OnMasterFormDeactivated;
            // Hook the parent form's closing event
            m_pParentForm.FormClosing += delegate(Object sender, FormClosingEventArgs e)
            {
            };
            // Create and initialis the current view - based on the
            // options that we have previously determined
            m_CurrentView = new ARTView(this, form_Control, m_pTimeDelta);
            if (m_CurrentView == null) return false;
            // The camera starts at the position held in the CameraPositionX/Y/Z properties.
            m_CurrentView.CameraPosition = new Vector3(CameraPositionX, CameraPositionY, CameraPositionZ);
            // Raised with null event arguments, and only after the view exists, so subscribers can
            // use m_CurrentView.
            if (m_DeviceCreated != null) m_DeviceCreated(this, null);

            return true;
        }
        #endregion
        #region Selection
        /// <summary>
        /// Builds a pick ray by unprojecting the cursor at depth 0 and depth 1 through the current
        /// projection, view and world matrices. The direction is far minus near. The ray origin is
        /// shifted so it is relative to the node's location, and both origin and direction are
        /// scaled by 1 / (2 * SelRectNodeScaleFactor) before the mesh's own Intersect test is
        /// applied. The node must be a valid index into both selectionMeshLocations and
        /// selectionMeshes.
        /// </summary>
        public bool IntersectsSelectionNode(int node, Point ptCursor)
        {
           // The viewport is read from the device on every call, so the test follows the current
           // window size.
           Viewport viewport = m_pDevice.Viewport;
           Vector3 pos3D = new Vector3(ptCursor.X, ptCursor.Y, 0);
           // Convert a position into model space
           Vector3 posNear = Vector3.Unproject(pos3D, viewport, m_MatrixProjection, m_MatrixView, m_MatrixWorld);
           // Depth 1 maps to the far plane, so the two unprojected points span the whole view
           // depth under the cursor.
           pos3D.Z = 1;
           Vector3 posFar = Vector3.Unproject(pos3D, viewport, m_MatrixProjection, m_MatrixView, m_MatrixWorld);
           Vector3 dir3D = Vector3.Subtract(posFar, posNear);
           // Because selection mesh nodes have been scaled up/down based on view and
           // therefore need to be adjusted
           Vector3 centre3D = Vector3.Subtract(posNear, selectionMeshLocations[node]);
           // 1 / f / 2 equals 1 / (2f). A scale factor of 0.5 leaves the vectors unchanged, and a
           // factor of 2 shrinks them to a quarter. This maps the ray into the mesh's unscaled
           // local space.
           centre3D = Vector3.Multiply(centre3D, 1 / m_CurrentView.SelRectNodeScaleFactor / 2);
           dir3D = Vector3.Multiply(dir3D, 1 / m_CurrentView.SelRectNodeScaleFactor / 2);
           return selectionMeshes[node].Intersect(centre3D, dir3D);
        }
        #endregion

        #region Redraw Logic

        #region Change of Data
        /// <summary>
        /// Returns true only when the current worksheet has an entry in VertexBuffers and that
        /// entry either has no values or every value holds fewer than 300000 segments in total. A
        /// missing worksheet entry returns false.
        /// </summary>
        public bool IsItOKToRefreshData()
        {
           bool bOK = false;
           string worksheet = Globals.GetWorkSheetName(Globals.WorkSheet);
           if (VertexBuffers.ContainsKey(worksheet))
           {
              if (VertexBuffers[worksheet].Values.Count > 0)
              {
                  // Each value's Value2 is a list of segment lists. The count is summed over the
                  // inner lists of one value and restarted for the next value, so the limit
                  // applies per value, not across the whole worksheet.
                  foreach (Pair<bool, List<List<LineSegment>>> lineSegment in VertexBuffers[worksheet].Values)
                  {
                      int iCount = 0;

                      foreach (List<LineSegment> lines in lineSegment.Value2)
                      {
                          iCount += lines.Count;
                      }

                      if (iCount < 300000)
                      {
                          bOK = true;
                      }
                      else
                      {
                          // One value at or over the limit ends the loop with false, whatever
                          // order the values come in. For example, totals of 1000 and 400000 give
                          // false.
                          bOK = false;
                          break;
                      }
                  }
              }
              else
              {
                 bOK = true;
              }
           }
           return bOK;
        }

        /// <summary>
        /// Populates dictionary of vertex buffers.  Each buffer holds set of line segments.
        /// </summary>
        private void BuildVertexData()
        {
           // Makes sure the current worksheet has its four named lists in VertexBuffers:
           // worksheet, bridge, open contour and start-point marker. Lists that already exist are
           // kept as they are.
           if (!VertexBuffers.ContainsKey(Globals.GetWorkSheetName(Globals.WorkSheet)))
              VertexBuffers.AddNewLineSegmentList(Globals.GetWorkSheetName(Globals.WorkSheet));
           if (!VertexBuffers.ContainsKey(Globals.GetBridgeName(Globals.WorkSheet)))
              VertexBuffers.AddNewLineSegmentList(Globals.GetBridgeName(Globals.WorkSheet));
           if (!VertexBuffers.ContainsKey(Globals.GetOpenContourName(Globals.WorkSheet)))
              VertexBuffers.AddNewLineSegmentList(Globals.GetOpenContourName(Globals.WorkSheet));
           if (!VertexBuffers.ContainsKey(Globals.GetStartPointMarkerName(Globals.WorkSheet)))
              VertexBuffers.AddNewLineSegmentList(Globals.GetStartPointMarkerName(Globals.WorkSheet));
        }

        /// <summary>
        /// Background worker body. The argument must be a boxed float. Line data for every entity,
        /// the cut order markers and the highlighted paths are written to m_BuildVertexBuffers, m_CutOrderSave and m_BuildMeshPoints, which the
        /// completion handler later copies onto the UI side.
        /// </summary>
        private void BuildVertexData(object a, DoWorkEventArgs e)
        {
           Entity entity;

           // The cast unboxes, so the argument must be boxed as exactly a float. DisplayData
           // passes m_CurrentView.SelRectNodeScaleFactor here.
           float maxToleranceToifferDistance = (float)e.Argument;
           // m_CapturedModelState and e.Result start out with null bounds, so a build that is cancelled early or has
           // no entities still reports a result.
           m_CapturedModelState = new ModelBoundsState((Bounds)null, true, maxToleranceToifferDistance);
           e.Result = new ModelBoundsState((Bounds)null);
           e.Cancel = false;

           // Cancellation is checked before starting, for each entity, after the entity loop, for
           // each cut-order entry and before the highlight step. Each check sets e.Cancel and
           // stops, leaving the build collections partly filled.
           if (!m_BW.CancellationPending)
           {
              // Build vertex buffers
              m_BuildVertexBuffers.Clear();

              // Fresh collections are allocated on each run rather than cleared. The copies made
              // in the completion handler are separate objects anyway.
              m_CutOrderSave = new List<CutOrderData>();

              m_BuildMeshPoints = new Dictionary<int, Dictionary<string, List<Vector3>>>();
              // With an empty database, the build buffers stay empty and both model states keep
              // null bounds.
              if (database.Count > 0)
              {
                 Bounds extent = null;
                 foreach (Entity elt in database.Entities)
                 {
                    entity = elt;
                    // We check the flag every loop to see if it's OK to abort processing.
                    if (m_BW.CancellationPending)
                    {
                       e.Cancel = true;
                       return;
                    }
                    // Line data is generated for every entity, selected or not. Only selected
                    // entities contribute to the extent below.
                    GeneratePrimitivePathDataForDX(entity, database.IsSelected(entity), maxToleranceToifferDistance);
                    if (database.IsSelected(entity))
                    {
                       // The extent starts from the first selected entity's Bounds. If those
                       // Bounds are null, extent stays null and the next selected entity starts it
                       // again. Null Bounds are never combined.
                       if (extent == null)
                       {
                          extent = entity.Bounds;
                       }
                       else
                       {
                          Bounds b = entity.Bounds;
                          if (b != null) extent = extent.Combine(b);
                       }
                    }
                 }
                 // The two states differ only in the flag: false for e.Result, which the
                 // completion handler reads, and true for m_CapturedModelState.
                 e.Result = new ModelBoundsState(extent, false, maxToleranceToifferDistance);
                 m_CapturedModelState = new ModelBoundsState(extent, true, maxToleranceToifferDistance);

                 if (m_BW.CancellationPending)
                 {
                    e.Cancel = true;
                    return;
                 }

                 // Build the cut order data we need to render
                 int iCutOrder = 1;
                 foreach (System.Collections.Generic.KeyValuePair<Entity, int> entry in database.CutOrder)
                 {
                    // We check the flag every loop to see if it's OK to abort processing.
                    if (m_BW.CancellationPending)
                    {
                       e.Cancel = true;
                       return;
                    }
                    if (entry.Key.SheetNumber == Globals.WorkSheet)
                    {
                       // The dictionary value is passed to GetToolPath to select which tool path
                       // of the entity supplies the start point.
                       ToolPath toolPath = entry.Key.GetToolPath(entry.Value);
                       DPoint3D start = toolPath.StartPoint;
                       if (start != null)
                       {
                          CutOrderData co = new CutOrderData();
                          co.X = start.X;
                          co.Y = start.Y;
                          co.Z = start.Z;
                          co.CutOrderIndex = iCutOrder++;
                          // Every marker gets the same colour, Globals.ColorExternalShape.
                          co.TextColour = Globals.ColorExternalShape;
                          co.WorkSheet = entry.Key.SheetNumber;
                          co.Layer = entry.Key.Layer;
                          m_CutOrderSave.Add(co);
                       }
                    }
                 }

                 if (ShowHighlightedPaths)
                 {
                    if (m_BW.CancellationPending)
                    {
                       e.Cancel = true;
                       return;
                    }
                    // The highlighted entity and path are snapshotted into the Save fields. This
                    // run uses the snapshot even if the live fields change during the build, and
                    // the completion handler copies the snapshot back.
                    m_HighlightedToolPathEntitySave = m_HighlightedToolPathEntity;
                    m_HighlightedToolPathSave = m_HighlightedToolPath;
                    GenerateHighlightedToolPathDataForDX(m_HighlightedToolPathEntitySave, m_HighlightedToolPathSave, maxToleranceToifferDistance);
                    return;
                 }
              }
           }
           else
           {
              e.Cancel = true;
           }
        }

        /// <summary>
        /// Runs after the build ends. On an error it only clears the running flag and, for a
        /// critical update, re-enables the UI, leaving VertexBuffers as it was. On success it swaps
        /// in the new data, and on cancellation it only replays pending requests.
        /// </summary>
        private void CompleteBuildDataProcessing(object a, RunWorkerCompletedEventArgs e)
        {
           if (e.Error != null)
           {
              m_UpdateDisplayWorkerRunning = false;
              if (m_updateDisplayCritical)
              {
                 m_updateDisplayCritical = false;
                 EnableUI();
              }
              return;
           }
           if (!e.Cancelled)
           {
              Stopwatch st = new Stopwatch();
              st.Start();
              // Waits up to about 1000 ms, in 10 ms steps, for an earlier consumer pass to clear
              // m_SwappingBuffers. If it is still set after that, this completion is dropped without touching the
              // buffers, so the newly built data is lost until another build runs.
              while (m_SwappingBuffers && st.ElapsedMilliseconds <= 1000)
              {
                 // Blocks the current thread for about 10 ms per step while an earlier swap still
                 // holds m_SwappingBuffers.
                 System.Threading.Thread.CurrentThread.Join(10);
              }
              if (st.ElapsedMilliseconds >= 1000)
              {
                 return;
              }
              try
              {
                 // privent model from producing until consumer has completed task
                 m_SwappingBuffers = true;
                 // capture bounding box of the model
                 ModelBoundsState b = (ModelBoundsState)e.Result;
                 // m_UserPaused stays true for the length of the swap and is cleared again after
                 // the refresh handlers run.
                 m_UserPaused = true;
                 ReleaseAll();
                 string worksheet;
                 int minSheet = 0;
                 // Starts from the configured sheet numbers combined with Math.Max. It is then
                 // raised by any sheet number found in the existing VertexBuffers keys, so lists
                 // for sheets that are no longer configured are still reached by the loop below.
                 int maxSheet = DelegateFunctions.Collapse(SettingsData.Globals.GetWorkSheets(), (first, second) => Math.Max(first, second), 1);
                 foreach (string str in VertexBuffers.Keys)
                 {
                    int sheet;
                    if (Globals.TryGetWorkSheetNumber(str, out sheet))
                    {
                       maxSheet = Math.Max(maxSheet, sheet);
                    }
                 }

                 // For example, with configured sheets {1, 2} and a leftover key for sheet 4, the
                 // loop runs 0 to 4. The lists for sheets 0, 3 and 4 are removed, and those for
                 // sheets 1 and 2 are cleared.
                 for (int i = minSheet; i <= maxSheet; ++i)
                 {
                    // A configured sheet keeps its worksheet, bridge and open contour lists,
                    // emptied, and its start-point marker list is not touched. A sheet that is not
                    // configured loses all four lists.
                    if (SettingsData.Globals.GetWorkSheets().Contains(i))
                    {
                       worksheet = SettingsData.Globals.GetWorkSheetName(i);
                       if (VertexBuffers.ContainsKey(worksheet))
                          VertexBuffers[worksheet].Clear();
                       worksheet = SettingsData.Globals.GetBridgeName(i);
                       if (VertexBuffers.ContainsKey(worksheet))
                          VertexBuffers[worksheet].Clear();
                       worksheet = SettingsData.Globals.GetOpenContourName(i);
                       if (VertexBuffers.ContainsKey(worksheet))
                          VertexBuffers[worksheet].Clear();
                    }
                    else
                    {
                       worksheet = SettingsData.Globals.GetWorkSheetName(i);
                       VertexBuffers.Remove(worksheet);
                       worksheet = SettingsData.Globals.GetBridgeName(i);
                       VertexBuffers.Remove(worksheet);
                       worksheet = SettingsData.Globals.GetOpenContourName(i);
                       VertexBuffers.Remove(worksheet);
                       worksheet = Globals.GetStartPointMarkerName(i);
                       VertexBuffers.Remove(worksheet);
                    }
                 }
                    m_cutOrderList = new List<CutOrderData>(m_CutOrderSave);
                 // The Dictionary copy constructor copies the outer map only. The inner
                 // dictionaries are the same objects as in m_BuildMeshPoints.
                 mesh_pointsDictionary = new Dictionary<int, Dictionary<string, List<Vector3>>>(m_BuildMeshPoints);
                 // With an empty database, only the cleared lists, the copied cut order and mesh
                 // points, and zero selection sizes remain.
                 if (database.Count > 0)
                 {

                    // The buffers built in the background (m_BuildVertexBuffers) replace the matching entries in
                    // VertexBuffers. Each list is re-parented to VertexBuffers through the
                    // LineSegmentList constructor.
                    foreach (KeyValuePair<string, LineSegmentList> elt in m_BuildVertexBuffers)
                    {
                    if (VertexBuffers.ContainsKey(elt.Key))
                       {
                           VertexBuffers.Remove(elt);
                       }
                       VertexBuffers.Add(elt.Key, new LineSegmentList(VertexBuffers, elt.Value));
                    }
                        // compute the bounding box around the object only, exclude selection 
                        // meshes from bounding box.....
                        Bounds BBox = ((ModelBoundsState)e.Result).CopyWithSizeExpand();
                        if (BBox != null)
                        {
                            // Passes the absolute extent on each axis. For example, XMin -5 and
                            // XMax 15 gives a width of 20.
                            Globals.ShowSelectionInformation(Math.Abs(BBox.XMax - BBox.XMin), Math.Abs(BBox.YMax - BBox.YMin), Math.Abs(BBox.ZMax - BBox.ZMin));
                        }
                        else
                        {
                            Globals.ShowSelectionInformation(0, 0, 0);
                        }
                        m_cutOrderList = new List<CutOrderData>(m_CutOrderSave);
                    // The indexer needs the current worksheet's list to be present in
                    // VertexBuffers at this point.
                    LineSegmentList workSheetSegments = VertexBuffers[Globals.GetWorkSheetName(Globals.WorkSheet)];
                    // The bounds and view are only updated when there are worksheet segments or
                    // selection meshes. Otherwise PrimitiveCount becomes 0 and the work box and
                    // sphere fields keep their earlier values.
                    if (workSheetSegments.Count > 0 || m_MeshCoordinates.Count > 0)
                    {
                       if (workSheetSegments.Count > 0)
                       {
                          PrimitiveCount = workSheetSegments.Count;
                          float boxRadius;
                          // The work box, its centre and radius, and the bounding sphere all come
                          // from the current worksheet's segments. m_WorkBoxValid is then set.
                          workSheetSegments.ComputeBoundingBox(out m_WorkBoxMin, out m_WorkBoxMax, out m_workBoxCentreCoordinate, out boxRadius);
                          WorkBoxCentreRadius = boxRadius;
                          workSheetSegments.ComputeBoundingSphere(out m_workSphereCentreCoordinate, out m_workSphereCentreRadius);
                          m_WorkBoxValid = true;
                       }
                       // The selection meshes are turned into temporary red segments in a hidden
                       // "__SELECTION__" list. That list is used only to compute a box and sphere,
                       // and is removed again below. If the worksheet list was empty, the work box
                       // and sphere they are combined with are the values already held in those
                       // fields.
                       if (m_MeshCoordinates.Count > 0)
                       {
                          Vector3 centre = new Vector3();
                          float radius = 0;

                          if (!VertexBuffers.ContainsKey("__SELECTION__"))
                          {
                             LineSegmentList lines2 = VertexBuffers.AddNewLineSegmentList("__SELECTION__");
                             lines2.Visible = false;
                          }
                          LineSegmentList selectionSegments = VertexBuffers["__SELECTION__"];

                          foreach (KeyValuePair<Mesh, MeshCoord> entry in m_MeshCoordinates)
                          {
                             // The single element is the vertex count, which LockVertexBuffer uses
                             // as the length of the returned array.
                             int[] adj = new int[1];      // needs reinitialising each time
                             adj[0] = entry.Key.NumberVertices;
                             Array vertices = entry.Key.LockVertexBuffer(typeof(CustomVertex.PositionNormal), LockFlags.None, adj);
                             for (int i = 0; i < entry.Key.NumberVertices; i++)
                             {
                                CustomVertex.PositionNormal v1 = (CustomVertex.PositionNormal)vertices.GetValue(i);
                                // The extra increment makes each loop pass consume two vertices,
                                // so vertices 0-1, 2-3 and so on become one segment each.
                                i++;
                                CustomVertex.PositionNormal v2 =
                                    (CustomVertex.PositionNormal)vertices.GetValue(i);
                                selectionSegments.Add(new LineSegment(VertexType.Absolute, 
                                    new Vector3(v1.X, v1.Y, v1.Z), new Vector3(v2.X, v2.Y, v2.Z), new Vector3(), System.Drawing.Color.Red));
                             }
                             // Each mesh is unlocked as soon as its vertices have been copied.
                             entry.Key.UnlockVertexBuffer();
                          }

                          Vector3 minSelection, maxSelection, centreSelection;
                          float radiusSelection;
                          selectionSegments.ComputeBoundingBox(out minSelection,
                             out maxSelection,
                             out centreSelection,
                             out radiusSelection);
                          selectionSegments.ComputeBoundingSphere(out centre, out radius);
                          // convert into Bounds and add up with the rest of the Bounds
                          Bounds bSelection = new Bounds(minSelection.X, minSelection.Y, minSelection.Z,
                                 maxSelection.X, maxSelection.Y, maxSelection.Z);
                          // remove the selection data
                          VertexBuffers["__SELECTION__"].Clear();
                          VertexBuffers.Remove("__SELECTION__");

                          // Combined bounding box (model box + selection box)
                          Bounds bCurentModelView = new Bounds(m_WorkBoxMin.X, m_WorkBoxMin.Y,
                                 m_WorkBoxMin.Z, m_WorkBoxMax.X,
                                 m_WorkBoxMax.Y, m_WorkBoxMax.Z);
                          // combine model extents view with selection view
                          Bounds bCombined = bCurentModelView.Combine(bSelection);
                          // assing values back to model points
                          m_WorkBoxMin.X = (float)bCombined.XMin;
                          m_WorkBoxMin.Y = (float)bCombined.YMin;
                          m_WorkBoxMin.Z = (float)bCombined.ZMin;
                          m_WorkBoxMax.X = (float)bCombined.XMax;
                          m_WorkBoxMax.Y = (float)bCombined.YMax;
                          m_WorkBoxMax.Z = (float)bCombined.ZMax;

                          // Compute model view centre
                          WorkBoxCentreCoordinate = new Vector3((float)bCombined.XMin
                                  + (float)((bCombined.XMax - bCombined.XMin) / 2),
                                  (float)bCombined.YMin
                                  + (float)((bCombined.YMax - bCombined.YMin) / 2),
                                  (float)bCombined.ZMin
                                  + (float)((bCombined.ZMax - bCombined.ZMin) / 2));

                          // compute model radius
                          WorkBoxCentreRadius = GetDistanceIn3D((float)bCombined.XMin, (float)bCombined.YMin,
                                  (float)bCombined.ZMin, (float)bCombined.XMax,
                                  (float)bCombined.YMax, (float)bCombined.ZMax) / 2;

                          // Combined bounding sphere (model sphere + selection sphere)
                          Vector3 dir_old_new = WorkSphereCentreCoordinate - centre;
                          Vector3 dir_unit = Vector3.Normalize(dir_old_new);
                          Vector3 max_old = WorkSphereCentreCoordinate + dir_unit * WorkSphereCentreRadius;
                          Vector3 min_new = centre - dir_unit * radius;
                          Vector3 mid_sphere = (min_new + max_old) * 0.5f;
                          float l_isolated = GetDistanceIn3D((WorkSphereCentreCoordinate), (centre)) + WorkSphereCentreRadius + radius;
                          // The diameter is never allowed below the larger of the two spheres' own
                          // diameters.
                          if (l_isolated < WorkSphereCentreRadius * 2 || l_isolated < radius * 2) l_isolated = Math.Max(WorkSphereCentreRadius * 2, radius * 2);

                          WorkSphereCentreCoordinate = mid_sphere;
                          WorkSphereCentreRadius = l_isolated / 2;
                       }
                       // Called only after the work box and sphere have been recomputed for this
                       // pass.
                       m_CurrentView.Look_NotDefined();
                    }
                    else
                    {
                       PrimitiveCount = 0;
                    }
                    // The highlight lists are rebuilt from the build buffers, and the highlighted
                    // entity and path are restored from the snapshot taken by the build.
                    if (ShowHighlightedPaths)
                    {

                       // remove top layer
                       if (VertexBuffers.ContainsKey("__HIGHLIGHTED__"))
                       {
                          VertexBuffers.Remove("__HIGHLIGHTED__");
                       }
                       if (VertexBuffers.ContainsKey("__HIGHLIGHTED_OFFSET__"))
                       {
                          VertexBuffers.Remove("__HIGHLIGHTED_OFFSET__");
                       }
                       foreach (KeyValuePair<string, LineSegmentList> elt in m_BuildVertexBuffers)
                       {
                          if (elt.Key == ("__HIGHLIGHTED__") || elt.Key == ("__HIGHLIGHTED_OFFSET__"))
                             VertexBuffers.Add(elt.Key, new LineSegmentList(VertexBuffers, elt.Value));
                       }
                       m_HighlightedToolPathEntity = m_HighlightedToolPathEntitySave;
                       m_HighlightedToolPath = m_HighlightedToolPathSave;
                    }
                 }
                 else
                 {
                    Globals.ShowSelectionInformation(0, 0, 0);
                 }

                 // The UI is re-enabled only once the build finishes with the model state not
                 // captured. The timestamp m_TimeEnd is taken at that point, marking the end of a
                 // critical update.
                 if (!b.IsModelStateCaptured() && m_updateDisplayCritical)
                 {
                    m_TimeEnd = DateTime.Now;
                 }

                 // Refresh handlers receive the device and the layer sets while m_SwappingBuffers
                 // is still set. If a handler throws, the steps below are skipped, but the finally
                 // block still clears m_SwappingBuffers.
                 if (m_RefreshModules != null)
                 {
                    try
                    {
                       m_RefreshModules(this, new RefreshModuleEventArgs(m_pDevice, database.LayerSetDictionary.Values));
                    }
                    catch
                    {
                       throw;
                    }
                 }
                 m_SwappingBuffers = false;
                 m_UserPaused = false;
                 if (!b.IsModelStateCaptured() && m_updateDisplayCritical)
                 {
                    m_updateDisplayCritical = false;
                    EnableUI();
                 }
                 // These flags are cleared before the replay below, so the replayed calls see the
                 // worker marked idle.
                 DataSetDataChanged = false;
                 m_UpdateDisplayWorkerRunning = false;
                 if (!b.IsModelStateCaptured())
                 {
                    // Requests that arrived during the build are replayed here. m_cancelDisplayAndUpdateCritical is checked
                    // first, so a pending critical update runs before a plain repaint. Only the
                    // plain repaint path signals the producer to continue.
                    if (m_cancelDisplayAndUpdateCritical)
                    {
                       m_cancelDisplayAndUpdateCritical = false;
                       UpdateDisplayCritical();
                    }
                    else if (m_cancelDisplayAndUpdateNormal)
                    {
                       m_cancelDisplayAndUpdateNormal = false;
                       // Uses the scale factor held in the finished build's state, not the view's
                       // current value.
                       PaintDisplay(new RenderingEventArgs(true, RenderEnum.Shallow, b.GetScaleFactor()));
                       UpdateDisplay = false;
                    }
                    else
                    {
                       PaintDisplay(new RenderingEventArgs(true, RenderEnum.Shallow, b.GetScaleFactor()));
                       UpdateDisplay = false;
                       // The producer is only signalled when its count is above zero, and only on
                       // this plain repaint path.
                       if (SettingsData.Globals.Producer.Count > 0)
                       {
                          SettingsData.Globals.Producer.Signal();
                       }
                    }
                 }
              }
              finally
              {
                 // Clears the swap flag on every exit from the try block, including exceptions
                 // from the refresh handlers, so a later completion does not wait out the full
                 // timeout.
                 m_SwappingBuffers = false;
              }
           }
           // case: computation was cancelled due producer receiving communication from the consumer 
           // that adjustment was made to the model parameters or producer was cancelled before it 
           // completed producing specific states of the model
           else if (e.Cancelled)
           {
              // A cancelled build leaves VertexBuffers untouched, so the previous data stays on
              // screen. Only the pending requests are replayed, and when neither flag is set
              // nothing is redrawn.
              DataSetDataChanged = false;
              m_UpdateDisplayWorkerRunning = false;


              if (m_cancelDisplayAndUpdateCritical)
              {
                 m_cancelDisplayAndUpdateCritical = false;
                 UpdateDisplayCritical();
              }
              else if (m_cancelDisplayAndUpdateNormal)
              {
                 m_cancelDisplayAndUpdateNormal = false;
                 // Unlike the success path, the scale factor comes from the view because the
                 // cancelled build's result is not used.
                 PaintDisplay(new RenderingEventArgs(true, RenderEnum.Shallow, m_CurrentView.SelRectNodeScaleFactor));
                 UpdateDisplay = false;
                 if (SettingsData.Globals.Producer.Count > 0)
                 {
                    SettingsData.Globals.Producer.Signal();
                 }
              }

           }

        }
        #endregion

        #region User State Control
        public void DisableUI()
        {
           // Only sets the shared Globals.IsUIDisabled flag. EnableUI clears it again after a
           // critical update finishes or fails.
           Globals.IsUIDisabled = true;
        }

        public void EnableUI()
        {
           Globals.IsUIDisabled = false;
        }
        #endregion

        /// <summary>
        /// For a critical update, the start time is recorded and the UI is disabled before the
        /// build starts. RunWorkerAsync throws InvalidOperationException if m_BW is still busy, so
        /// this must only be called when no build is running.
        /// </summary>
        internal void DisplayData()
        {
           if (m_updateDisplayCritical)
           {
              m_TimeStart = DateTime.Now;
              DisableUI();
           }
           m_BW.RunWorkerAsync(m_CurrentView.SelRectNodeScaleFactor);
        }
        #endregion
    }
}
