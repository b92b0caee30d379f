/*
 * Drives mouse editing of the selected entities on a nesting sheet and starts nesting runs. While
 * the left button drags a move or a rotation, HandleMouseMove builds a preview from duplicated
 * segments. It checks the candidate against the sheet edges and the other entities on the current
 * sheet, and remembers only the last accepted position in dragPoint or the last accepted angle in
 * dragOffset. HandleMouseUp then commits that accepted value to the database, or sends a point or
 * window selection command when no drag mode is active. The mouse handlers share
 * centerPoint3D/centerPoint2D, the drag flags and the screen polyline list that BuildCutOrderPath
 * fills. RunNesting optionally shows the sheet setup dialog, then hands the sheet's shapes to a
 * NestingRun together with a BackgroundWorker and a progress reporter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ArtDataSet;
using CaldaRen;
using ArtControlLibrary;
using System.Windows.Forms;
using System.Drawing;
using DataTools;
using ArtToolPath;
using SettingsData;
using System.ComponentModel;
using RalbeTec;
using Microsoft.DirectX;
using CydeDor;
using ArtDisplay;
using ArtSelect;
using Qios.DevSuite.Components.Ribbon;

namespace ArtNesting
{
    public partial class FormNesting : Form
    {
        /// <summary>
        /// Updates the cursor on every move, then updates the drag preview while the left button is
        /// held. It does nothing while isLoaded is true, while nesting is disabled or while the
        /// cursor is overridden. The cursor is chosen before the button check so that hovering
        /// gives feedback with no button pressed.
        /// </summary>
        private void HandleMouseMove(object sender, MouseEventArgs e)
        {
            if (isLoaded == true)
                return;

            if (!IsNestingEnabled())
                return;

            if (IsCursorOverridden() == true)
                return;

            // An armed Shift copy shows the drag cursor and sends a command to the MDI parent, but
            // only while no move, copy or rotation drag is running.
            if (isCopyArmed && armedKeyCode == (int)Keys.ShiftKey && !IsMovingSelection() && !CopySelection && !IsDragging())
            {
                displayForm.Art3D.Cursor = DragCursor;
                NestStartedMethod.Invoke(MdiParent, new object[] {
                    StringTable.hc(-939650184)});
            }
            else
            {
                // Otherwise the cursor shows which selection handle lies under the pointer:
                // SizeAll over the move node, the rotate cursor over the rotate node, and the
                // default cursor elsewhere.
                if (displayForm.Art3D.IntersectsSelectionNode((int)SelectionNode.Move, new System.Drawing.Point(e.X, e.Y)))
                    displayForm.Art3D.Cursor = System.Windows.Forms.Cursors.SizeAll;
                else
                    if (displayForm.Art3D.IntersectsSelectionNode((int)SelectionNode.Rotate, new System.Drawing.Point(e.X, e.Y)))
                    displayForm.Art3D.Cursor = rotateCursor;
                else
                    displayForm.Art3D.Cursor = System.Windows.Forms.Cursors.Default;
            }

            // Everything below applies only to left-button drags.
            if (e.Button != MouseButtons.Left)
                return;

            if (IsMovingSelection())
            {
                // No preview is drawn until the drag line has been flagged as shown.
                if (IsDragLineShown())
                {
                    if (CopySelection)
                        displayForm.Art3D.Cursor = this.copyCursor;
                    else
                        displayForm.Art3D.Cursor = System.Windows.Forms.Cursors.SizeAll;

                    // The pointer is projected onto the work plane, and the drag offset is
                    // measured from centerPoint3D.
                    Vector3 tmpLocation = displayForm.Art3D.UnProjectWorkPlane(e.Location);
                    // Holding Shift snaps the target to the polar angle increment around
                    // centerPoint3D before the offset is taken.
                    if ((ModifierKeys & Keys.Shift) != 0)
                    {
                        DPoint2D pt = DPoint2D.SnapToPolarCoordinates(new DPoint2D(centerPoint3D.X, centerPoint3D.Y), new DPoint2D(tmpLocation.X, tmpLocation.Y), SettingsData.Globals.PolarAngleIncrement);
                        tmpLocation.X = (float)pt.X;
                        tmpLocation.Y = (float)pt.Y;
                    }
                    float dx = tmpLocation.X - centerPoint3D.X;
                    float dy = tmpLocation.Y - centerPoint3D.Y;
                    // Clearing the list makes BuildCutOrderPath start a new one instead of
                    // appending to the previous frame's preview.
                    SetScreenPolylines(null);

                    // The preview moves duplicates only; the real entities are not touched until
                    // mouse up.
                    List<DSegment2D> temp = new List<DSegment2D>();
                    IList<DSegment2D> segments = this.CollectSelectedSegments();
                    foreach (DSegment2D segment in segments)
                    {
                        DSegment2D tempsegment = DSegment2D.Duplicate(segment);
                        tempsegment.Move(dx, dy, 0);
                        temp.Add((tempsegment));
                    }
                    this.BuildCutOrderPath(temp);

                    // An allowed offset is stored as dragPoint, the position that mouse up
                    // commits.
                    if (this.IsPlacementAllowed(tmpLocation - centerPoint3D))
                        dragPoint = tmpLocation;
                    else
                    {
                        // A rejected target falls back to single-axis steps from the last accepted
                        // dragPoint, so the selection can slide along an edge or obstacle. The
                        // dominant axis is tried first, then the other. Example: dragPoint (10,10)
                        // and pointer (14,11) give dx=4, dy=1. The x step is tried; if it is
                        // refused, the y step is tried. If both are refused, dragPoint stays where
                        // it was.
                        dx = tmpLocation.X - dragPoint.X;
                        dy = tmpLocation.Y - dragPoint.Y;
                        Vector3 Vab = dragPoint - centerPoint3D;
                        if (Math.Abs(dx) >= Math.Abs(dy) && this.IsPlacementAllowed(Vab + new Vector3(dx, 0, 0)))
                            dragPoint = dragPoint + new Vector3(dx, 0, 0);
                        else if (Math.Abs(dy) >= Math.Abs(dx) && this.IsPlacementAllowed(Vab + new Vector3(0, dy, 0)))
                            dragPoint = dragPoint + new Vector3(0, dy, 0);
                        else if (this.IsPlacementAllowed(Vab + new Vector3(dx, 0, 0)))
                            dragPoint = dragPoint + new Vector3(dx, 0, 0);
                        else if (this.IsPlacementAllowed(Vab + new Vector3(0, dy, 0)))
                            dragPoint = dragPoint + new Vector3(0, dy, 0);


                        // The preview is rebuilt from the clamped dragPoint, not from the raw
                        // pointer position.
                        dx = dragPoint.X - centerPoint3D.X;
                        dy = dragPoint.Y - centerPoint3D.Y;
                        temp = new List<DSegment2D>();
                        foreach (DSegment2D segment in this.CollectSelectedSegments())
                        {
                            DSegment2D tempsegment = DSegment2D.Duplicate(segment);
                            tempsegment.Move(dx, dy, 0);
                            temp.Add((tempsegment));
                        }
                        this.BuildCutOrderPath(temp);
                    }

                    // The camera is frozen so the view does not move while the preview is redrawn.
                    displayForm.Art3D.m_CurrentView.FreezeCamera = true;
                    displayForm.Art3D.ScreenPolyLineSegments = GetScreenPolylines();
                    displayForm.Art3D.ShowCutOrderPath = true;
                    displayForm.Art3D.UpdateDisplay = true;
                }
            }
            else if (IsDragging())
            {
                // The rotation drag mirrors the move drag, with an angle in radians in place of an
                // offset.
                if (IsDragLineShown())
                {
                    displayForm.Art3D.Cursor = this.rotateCursor;

                    Vector3 tmpLocation = displayForm.Art3D.UnProjectWorkPlane(e.Location);
                    // The angle comes from DPoint2D.AngleRadians applied to dragCurrentPoint,
                    // centerPoint2D and the pointer position on the work plane.
                    double curArg = DPoint2D.AngleRadians(dragCurrentPoint, centerPoint2D, new DPoint2D(tmpLocation.X, tmpLocation.Y));

                    if (IsNestingActive() == true)
                    {
                        // While nesting is active, the angle is rounded to a multiple of
                        // PolarAngleIncrement degrees. Example: with an increment of 15, 0.5 rad
                        // is about 28.65°; 28.65/15 = 1.91 rounds to 2, giving 30°, which is about
                        // 0.5236 rad.
                        int angle = (int)Math.Round(curArg * 180 / Math.PI / SettingsData.Globals.PolarAngleIncrement);
                        curArg = Math.PI * (SettingsData.Globals.PolarAngleIncrement * angle) / 180;
                    }

                    SetScreenPolylines(null);

                    List<DSegment2D> temp = new List<DSegment2D>();
                    foreach (DSegment2D segment in this.CollectSelectedSegments())
                    {
                        DSegment2D tempsegment = DSegment2D.Duplicate(segment);
                        // Shifting to the origin, rotating, then shifting back rotates each
                        // duplicate about centerPoint2D.
                        tempsegment.Move(-centerPoint2D.X, -centerPoint2D.Y, 0);
                        tempsegment.Rotate(curArg);
                        tempsegment.Move(centerPoint2D.X, centerPoint2D.Y, 0);
                        temp.Add((tempsegment));
                    }
                    this.BuildCutOrderPath(temp);

                    // An allowed angle becomes dragOffset; otherwise the preview is redrawn at the
                    // last accepted dragOffset.
                    if (this.IsRotationAllowed(curArg))
                        this.dragOffset = curArg;
                    else
                    {
                        curArg = this.dragOffset;
                        temp = new List<DSegment2D>();
                        foreach (DSegment2D segment in this.CollectSelectedSegments())
                        {
                            DSegment2D tempsegment = DSegment2D.Duplicate(segment);
                            tempsegment.Move(-centerPoint2D.X, -centerPoint2D.Y, 0);
                            tempsegment.Rotate(curArg);
                            tempsegment.Move(centerPoint2D.X, centerPoint2D.Y, 0);
                            temp.Add((tempsegment));
                        }
                        this.BuildCutOrderPath(temp);
                    }

                    displayForm.Art3D.m_CurrentView.FreezeCamera = true;
                    displayForm.Art3D.ScreenPolyLineSegments = GetScreenPolylines();
                    displayForm.Art3D.ShowCutOrderPath = true;
                    displayForm.Art3D.UpdateDisplay = true;

                }
            }
            else
            {
                // A left-button drag with neither move nor rotation active only requests a redraw.
                displayForm.Art3D.UpdateDisplay = true;
            }

        }

        /// <summary>
        /// Flattens the segments of every entity from GetEntities into one list, and returns an
        /// empty list when GetEntities is null. The segments are the entities' own objects, so
        /// callers duplicate them before moving them.
        /// </summary>
        private IList<DSegment2D> CollectSelectedSegments()
        {
            List<DSegment2D> segments = new List<DSegment2D>();
            if (this.GetEntities() == null)
                return segments;

            foreach (Entity en in this.GetEntities())
                segments.AddRange((en.Segments));
            return segments;
        }

        /// <summary>
        /// Finishes a left-button gesture by committing a move, copy or rotation, or by issuing a
        /// selection command. When the cursor is overridden, the release only clears the override.
        /// </summary>
        private void HandleMouseUp(object sender, MouseEventArgs e)
        {
            if (isLoaded == true)
                return;

            if (!IsNestingEnabled() || e.Button != MouseButtons.Left)
                return;

            if (IsCursorOverridden() == true)
            {
                SetCursorOverride(false);
                return;
            }

            string cmd = String.Empty;

            // The end point is compared with dragStart later to tell a click from a window drag.
            dragEndX = Convert.ToDouble(e.X);
            dragEndY = Convert.ToDouble(e.Y);

            // The preview is hidden on every path that reaches this point.
            displayForm.Art3D.ScreenPolyLineSegments = null;
            displayForm.Art3D.ShowCutOrderPath = false;

            if (IsMovingSelection())
            {
                if (IsDragLineShown())
                {
                    SetDragLineShown(false);

                    // A release at the centre means a zero offset, so the flags are reset and
                    // nothing is changed.
                    if (dragPoint != centerPoint3D)
                    {
                        if (CopySelection)
                        {
                            // Multiple-step undo is turned on around the change only when it was
                            // off, and turned back off afterwards, so a setting that was already
                            // on is left as it was.
                            bool isMultipleStepEnabled = dataBase.IsMultipleStepEnabled;
                            if (!isMultipleStepEnabled)
                                dataBase.EnableMutipleUndo();
                            // The copy goes to the parent as a COPY command that carries the
                            // accepted dx and dy, a zero z, and fixed trailing fields.
                            this.NestStartedMethod.Invoke(MdiParent, new object[] {
                                string.Format("COPY{0}_{1}_{2}_1_0", dragPoint.X - centerPoint3D.X, dragPoint.Y - centerPoint3D.Y, 0.0)});
                            if (!isMultipleStepEnabled)
                                dataBase.DisableMutipleUndo();
                            Execute(StringTable.hc(-939650624));
                        }
                        else
                        {
                            bool isMultipleStepEnabled = dataBase.IsMultipleStepEnabled;
                            if (!isMultipleStepEnabled)
                                dataBase.EnableMutipleUndo();
                            // The same accepted offset is applied to each selected entity.
                            foreach (Entity entity in this.GetEntities())
                                dataBase.Move(entity, dragPoint.X - centerPoint3D.X, dragPoint.Y - centerPoint3D.Y, 0.0);
                            if (!isMultipleStepEnabled)
                                dataBase.DisableMutipleUndo();
                        }
                    }
                    else
                    {
                        CopySelection = false;
                        SetMovingSelection(false);
                        displayForm.Art3D.UpdateDisplay = true;
                        return;
                    }
                }
                // The move and copy flags are cleared once the gesture has been handled.
                CopySelection = false;
                SetMovingSelection(false);
            }
            else if (IsDragging())
            {
                if (IsDragLineShown())
                {
                    SetDragLineShown(false);

                    // A dragOffset of zero means the rotation did not change, so only the flag is
                    // reset.
                    if (dragOffset != 0)
                    {
                        bool isMultipleStepEnabled = dataBase.IsMultipleStepEnabled;
                        if (!isMultipleStepEnabled)
                            dataBase.EnableMutipleUndo();
                        foreach (Entity entity in this.GetEntities())
                            dataBase.Rotate(entity, centerPoint2D.X, centerPoint2D.Y, dragOffset);
                        if (!isMultipleStepEnabled)
                            dataBase.DisableMutipleUndo();
                    }
                    else
                    {
                        SetDragging(false);
                        displayForm.Art3D.UpdateDisplay = true;
                        return;
                    }
                }
                SetDragging(false);
            }
            else
            {
                // With no move or rotation active, the gesture is a selection.
                displayForm.Art3D.m_CurrentView.FreezeCamera = true;

                // When start and end match exactly, a single-point SELECTWINDOW command is built.
                // Otherwise a window command is built from both corners.
                if (dragStartX == dragEndX && dragStartY == dragEndY)
                {
                    displayForm.Art3D.DrawDragBox = false;
                    cmd = string.Format("SELECTWINDOW *//{0}_{1}", dragStartX, dragStartY);
                }
                else
                {
                    NestStartedMethod.Invoke(MdiParent, new object[] {
                        StringTable.hc(-939649489)});
                    // The window command is formatted in two pieces: the start point and end X
                    // first, then end Y.
                    cmd = string.Format(StringTable.hc(-939649488), dragStartX, dragStartY, dragEndX);
                    cmd += string.Format(StringTable.hc(-939649434), dragEndY);
                }
                NestStartedMethod.Invoke(MdiParent, new object[] {
                    cmd});
                Execute(StringTable.hc(-939650624));

                // restore 3d view if render of 2d was slow, program became slow
                if (displayForm.Art3D.FullRefreshTime > 500.0)
                {
                    // This selection path also sets AllowDisable to false before the critical
                    // update.
                    displayForm.Art3D.AllowDisable = false;
                    displayForm.Art3D.CancelDisplayWorkerAndUpdateCritical();
                    displayForm.Art3D.m_CurrentView.FreezeCameraOffDelayed();
                }
                else
                    displayForm.Art3D.m_CurrentView.FreezeCameraOffDelayed();
                return;
            }

            // After a committed or cancelled move or rotation, the parent gets a command and the
            // camera freeze is released, immediately after a critical update when refreshes are
            // slow or with a delay otherwise.
            displayForm.Art3D.m_CurrentView.FreezeCamera = true;
            NestStartedMethod.Invoke(MdiParent, new object[] {
                StringTable.hc(-939649415)});
            if (displayForm.Art3D.FullRefreshTime > 500.0)
            {
                displayForm.Art3D.CancelDisplayWorkerAndUpdateCritical();
                displayForm.Art3D.m_CurrentView.FreezeCameraOffDelayed();
            }
            else
                displayForm.Art3D.m_CurrentView.FreezeCameraOffDelayed();
        }

        /// <summary>
        /// Appends points for the given segments to the screen polyline list, creating the list
        /// when it is null. Each segment adds its start point, intermediate arc points every 20
        /// degrees, then its end point. Example: an arc of +50° adds points at 20° and 40°, and one
        /// of −50° adds them at −20° and −40°. Arcs of 20° or less add no intermediate points.
        /// </summary>
        private void BuildCutOrderPath(IList<DSegment2D> segments)
        {
            if (GetScreenPolylines() == null)
                SetScreenPolylines(new List<double[]>());
            foreach (DSegment2D segment in segments)
            {
                DPoint3D s = segment.P13D;
                DPoint3D e = segment.P23D;

                GetScreenPolylines().Add(new double[]{
                    s.X, s.Y, s.Z});

                if (segment is DArc2D)
                {
                    double stepDegrees = 20;
                    DArc2D arc = (DArc2D)segment;
                    DPoint2D centre = arc.Centre;
                    double degrees = stepDegrees;
                    // The sign of the included angle sets the direction of the walk from the start
                    // angle; intermediate points reuse the start point's Z.
                    if (arc.IncludedAngleInRadians > 0)
                    {
                        while (degrees < arc.IncludedAngleInDegrees)
                        {
                            Vector2D direction = new Vector2D(arc.StartAngleInRadians + degrees / 180 * Math.PI);
                            Vector2D radius = direction.Times(arc.Radius);
                            Vector2D point = radius.Plus(centre.ToVector2D());
                            GetScreenPolylines().Add(new double[]{
                                point.X, point.Y, s.Z});
                            degrees += stepDegrees;
                        }
                    }
                    else
                    {
                        for (double clockwiseDegrees = -stepDegrees; clockwiseDegrees > arc.IncludedAngleInDegrees; clockwiseDegrees -= stepDegrees)
                        {
                            Vector2D direction = new Vector2D(arc.StartAngleInRadians + clockwiseDegrees / 180 * Math.PI);
                            Vector2D radius = direction.Times(arc.Radius);
                            Vector2D point = radius.Plus(centre.ToVector2D());
                            GetScreenPolylines().Add(new double[]{
                                point.X, point.Y, s.Z});
                        }
                    }
                }
                GetScreenPolylines().Add(new double[]{
                    e.X, e.Y, e.Z});
            }
        }

        /// <summary>
        /// Tests a rotation by angle about centerPoint2D on clones of the selection. It refuses the
        /// angle when a clone's bounds come closer than gap to a sheet edge, or when a clone meets
        /// an unselected entity on the current sheet. With a gap of 0 the test is intersection;
        /// with a positive gap it is distance. Example: gap 5 and width 1000 refuse an XMax of 996,
        /// because 1001 &gt; 1000.
        /// </summary>
        private bool IsRotationAllowed(double angle)
        {
            double gap = GetGapFromTextBox();
            List<Entity> source = new List<Entity>();
            List<int> selectedIds = new List<int>();
            foreach (Entity entity in this.GetEntities())
            {
                selectedIds.Add(entity.EntityID);
                // Clones take the rotation, so the real entities are not changed by the test.
                source.Add(Entity.Clone(entity));
            }
            foreach (Entity entity in source)
                entity.UnsafeRotate(centerPoint2D.X, centerPoint2D.Y, angle);
            foreach (Entity entity in source)
            {
                Bounds tmpBounds = entity.Bounds;
                if (((tmpBounds.XMax + gap > SettingsData.Globals.WorkSheetWidth) || (tmpBounds.YMax + gap > SettingsData.Globals.WorkSheetHeight)) || (tmpBounds.XMin < gap) || (tmpBounds.YMin < gap))
                    return false;
                foreach (Entity entity2 in this.dataBase.EntitiesOnSheetNumber(SettingsData.Globals.WorkSheet))
                {
                    if (!selectedIds.Contains(entity2.EntityID) && (((gap == 0.0) && DataTools.Methods.Intersects(entity, entity2)) || ((gap > 0.0) && DataTools.Methods.IsWithinDistance2D(entity, entity2, gap))))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Passes only X and Y on; Z is ignored.
        /// </summary>
        private bool IsPlacementAllowed(Vector3 offset)
        {
            return this.IsOffsetAllowed(offset.X, offset.Y);
        }

        /// <summary>
        /// Tests an offset using the same edge and gap rules as IsRotationAllowed. The edge check
        /// runs on the whole selection's bounds first, before any cloning. Example: XMin 8, dx −4
        /// and gap 5 give 4 &lt; 5, so the offset is refused.
        /// </summary>
        private bool IsOffsetAllowed(double dx, double dy)
        {
            double gap = GetGapFromTextBox();
            Bounds bounds = GetSelectionBounds();
            if ((((bounds.XMax + dx + gap) > SettingsData.Globals.WorkSheetWidth) || ((bounds.YMax + dy + gap) > SettingsData.Globals.WorkSheetHeight)) || ((bounds.XMin + dx) < gap) || ((bounds.YMin + dy) < gap))
                return false;
            List<Entity> source = new List<Entity>();
            List<int> selectedIds = new List<int>();
            foreach (Entity entity in this.GetEntities())
            {
                selectedIds.Add(entity.EntityID);
                source.Add(Entity.Clone(entity));
            }
            foreach (Entity entity in source)
                entity.UnsafeMove(dx, dy, 0.0);
            foreach (Entity entity in source)
            {
                foreach (Entity entity2 in this.dataBase.EntitiesOnSheetNumber(SettingsData.Globals.WorkSheet))
                {
                    // In copy mode the originals stay in place, so the selected entities also
                    // count as obstacles for the moved clones.
                    if (!CopySelection && selectedIds.Contains(entity2.EntityID))
                        continue;
                    if ((((gap == 0.0) && DataTools.Methods.Intersects(entity, entity2)) || ((gap > 0.0) && DataTools.Methods.IsWithinDistance2D(entity, entity2, gap))))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Validates the gap with a fresh CancelEventArgs. On failure it selects and focuses the
        /// box that raised the event, the ribbon box or the fallback box, and returns false. On
        /// success it raises OnGapInputChanged and returns true.
        /// </summary>
        private bool ValidateInput(object sender)
        {
            CancelEventArgs e = new CancelEventArgs();
            ValidateGapInput(sender, e);
            if (e.Cancel == true)
            {
                if (sender == ribbonInputBox)
                {
                    QRibbonInputBoxItem ribbonInputBox1 = ribbonInputBox;
                    ribbonInputBox1.InputBox.SelectAll();
                    ribbonInputBox1.InputBox.Focus();
                }
                else
                {
                    fallbackInputBox.SelectAll();
                    fallbackInputBox.Focus();
                }
                return false;
            }

            OnGapInputChanged(sender, EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// Starts a fresh run: new settings, no prior result, no filtering by selection.
        /// </summary>
        private void StartNesting()
        {
            RunNesting(true, null, false);
        }

        /// <summary>
        /// For a new run it clears pendingEntityIds and shows the sheet setup. If setup fails or is
        /// cancelled, it unpauses the camera and stops. Otherwise it disables the UI, records the
        /// worksheet material's name and thickness, clears addedSheets and sets nestCount to the
        /// current worksheet.
        /// </summary>
        private void RunNesting(bool createNewSettings, NestingResult settingsData, bool LDsettings)
        {
            if (createNewSettings == true)
            {
                pendingEntityIds = new List<int>();

                if (!ShowSheetSetup())
                {
                    displayForm.Art3D.m_CurrentView.PauseSmoothCamera = false;
                    return;
                }
                SettingsData.Globals.IsUIDisabled = true;
                // Pending window messages are processed before the parent form is disabled.
                System.Windows.Forms.Application.DoEvents();
                SetEnabledMethod.Invoke(SettingsData.Globals.MdiParent, new object[] {
                    false});
                lastMaterialName = SettingsData.Globals.GetWorkSheetMaterial().Name;
                lastMaterialThickness = SettingsData.Globals.GetWorkSheetMaterial().Thickness;
                this.addedSheets.Clear();
                nestCount = SettingsData.Globals.WorkSheet;
            }

            // The run settings take the current sheet size and the current strategy.
            SettingsObject settingsOject = new SettingsObject();
            settingsOject.Height = (float)SettingsData.Globals.WorkSheetHeight;
            settingsOject.Width = (float)SettingsData.Globals.WorkSheetWidth;
            settingsOject.Strategy = GetStrategyMap().CurrentStrategy;
            this.displayForm.Cursor = Cursors.WaitCursor;
            this.displayForm.Cursor = Cursors.WaitCursor;

            // The worker reports progress and supports cancellation, and completion and progress
            // are handled by this form's handlers. The worker is passed to NestingRun together
            // with the progress reporter linked to it.
            BackgroundWorker bgw = new BackgroundWorker();
            bgw.WorkerReportsProgress = true;
            bgw.WorkerSupportsCancellation = true;
            bgw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(OnWorkerCompleted);
            bgw.ProgressChanged += new ProgressChangedEventHandler(OnProgressChanged);
            IProgressReporter progressReporter = ProgressReporter.LinkToBW(StringTable.hc(-939650917), bgw, true, false);
            progressReporter.SetTitle(StringTable.hc(-939650917));
            progressReporter.Show();
            // The description text, the parent text clearing and the flag reset apply only to new
            // runs.
            if (createNewSettings == true)
            {
                progressReporter.SetDescription(StringTable.hc(-939649881));
                this.ClearTextMethod.Invoke(MdiParent, new object[] {
                    StringTable.hc(-939649383)});
                this.ResetFlagMethod.Invoke(MdiParent, new object[] {
                    true});
            }

            bool nestUnselectedOnly = false;
            // Nesting only unselected items happens only on a rerun that carries a result with a
            // non-empty NestedParts and has LDsettings set.
            if (!createNewSettings && settingsData != null && settingsData.NestedParts != null && settingsData.NestedParts.Count > 0)
                nestUnselectedOnly = LDsettings;

            if (nestUnselectedOnly == true)
            {
                List<ClosedShape> shapes;
                List<IComplexShape> complexShapes;
                List<Group> groups;
                this.CollectSheetShapes(out shapes, out complexShapes, out groups);

                // Shapes are cast to Entity so the database can check their selection state; only
                // unselected shapes, groups and complex shapes are kept.
                List<ClosedShape> shapeSubList = shapes.Where(shape => !this.dataBase.IsSelected((Entity)shape)).ToList();
                List<Group> groupSubList = groups.Where(group => !this.dataBase.IsSelected(group)).ToList();
                List<IComplexShape> complexSubList = complexShapes.Where(IsUnselectedComplexShapeItem).ToList();

                // This overload also receives the earlier result, settingsData.
                new NestingRun(settingsOject, settingsData, shapeSubList, groupSubList, complexSubList, dataBase.LayerSet, this.dataBase, bgw, false, progressReporter, createNewSettings);
                return;
            }

            List<ClosedShape> sheetShapes;
            List<IComplexShape> sheetComplexShapes;
            List<Group> sheetGroups;
            this.CollectSheetShapes(out sheetShapes, out sheetComplexShapes, out sheetGroups);
            // Otherwise every shape, group and complex shape on the sheet is nested, with no
            // earlier result.
            new NestingRun(settingsOject, sheetShapes, sheetGroups, sheetComplexShapes, dataBase.LayerSet, this.dataBase, bgw, false, progressReporter, createNewSettings);
        }

        /// <summary>
        /// Returns false, and ends the setup step of RunNesting, when thickness mismatches are not
        /// resolved. It also returns false, after activating select, when there is no database or
        /// when the strategy dialog is cancelled. The dialog is sized from the worksheet material
        /// and disposed on both exits.
        /// </summary>
        private bool ShowSheetSetup()
        {
            if (!this.ResolveThicknessMismatches())
                return false;
            this.EnableMouseEditing();
            if (this.dataBase == null)
            {
                SettingsData.Globals.ActivateSelect.Invoke(MdiParent, null);
                return false;
            }
            Application.DoEvents();
            StrategyEditorForm frm = new StrategyEditorForm(this, this.dataBase);
            frm.SetSize((float)SettingsData.Globals.GetWorkSheetMaterial().Width, (float)SettingsData.Globals.GetWorkSheetMaterial().Height);
            frm.ShowDialog(SettingsData.Globals.MdiParent);
            if (frm.DialogResult == DialogResult.Cancel)
            {
                frm.Dispose();
                SettingsData.Globals.ActivateSelect.Invoke(MdiParent, null);
                return false;
            }

            frm.Dispose();
            Application.DoEvents();
            return true;
        }
    }
}
