/*
 * Provides a floating tool window for placing and editing single-line text entities directly in
 * the drawing view. While attached, it listens to the display's mouse, key and render events. A
 * left click picks the nearest text or starts a new one, typed keys edit a working copy of the
 * string, and the font, height, style and alignment controls change the other working fields; each
 * change rebuilds a vector outline through UpdateText. During editing the original entity and its
 * related entities are hidden, and the outline is drawn over the scene with reference markers.
 * Ending the session through SetCurrentText either commits the working fields as a new entity that
 * replaces the old one in a single undo step, or discards them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

using ArtMessageBox;
using DataTools;
using CydeDor;
using ArtDisplay;
using ArtDataSet;
using ArtControlLibrary;
using CaldaRen;
using SettingsData;

using DXDisplay = ArtControlLibrary.DisplayComponent.DXDisplay;

namespace ArtDraw
{
    public class DynTextTool : Form
    {
        /// <summary>
        /// The drawing form owns the entity database, and displayForm is its display whose Art3D
        /// control raises every event this tool handles.
        /// </summary>
        private FormDraw           drawForm;
        private FormDisplay        displayForm;
        private bool               eventsAttached;
        /// <summary>
        /// The entity being edited, or null when no edit session is active. Most handlers do
        /// nothing while it is null.
        /// </summary>
        private SimpleText         currentText;
        private Cursor             selectCursor, defaultCursor;
        /// <summary>
        /// Line segments of the working text's glyph outlines as returned by the font helper,
        /// already placed using the entity's base location, angle and x scale.
        /// </summary>
        private List<DSegment2D>   outline;
        /// <summary>
        /// The outline joined into connected polylines for drawing. It is rebuilt by UpdateText and
        /// cleared when a session ends.
        /// </summary>
        private List<List<Vector3>> renderLines;
        private string             text;
        private string             fontName;
        private FontStyle          fontStyle;
        /// <summary>
        /// Working copies of the edited entity's DX/DY/DZ offsets and height. textWidth is filled
        /// in by the outline call.
        /// </summary>
        private double             deltaX, deltaY, deltaZ, textHeight, textWidth;
        private ReferenceLocation  alignment;
        /// <summary>
        /// Keeps the timer from moving focus again on every tick; it moves between -1 and 1.
        /// </summary>
        private int                focusCounter;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer tmr;
        private ArtControlLibrary.FontComboBox fontCombo;
        private System.Windows.Forms.CheckBox boldCheckBox;
        private System.Windows.Forms.CheckBox italicCheckBox;
        private System.Windows.Forms.Label heightLabel;
        private System.Windows.Forms.NumericUpDown heightUpDown;
        private System.Windows.Forms.GroupBox fontGroupBox;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.GroupBox alignmentGroupBox;
        private System.Windows.Forms.RadioButton bottomRightRadio;
        private System.Windows.Forms.RadioButton bottomCenterRadio;
        private System.Windows.Forms.RadioButton bottomLeftRadio;
        private System.Windows.Forms.RadioButton centerRightRadio;
        private System.Windows.Forms.RadioButton centerCenterRadio;
        private System.Windows.Forms.RadioButton centerLeftRadio;
        private System.Windows.Forms.RadioButton topRightRadio;
        private System.Windows.Forms.RadioButton topCenterRadio;
        private System.Windows.Forms.RadioButton topLeftRadio;
        private System.Windows.Forms.GroupBox previewGroupBox;
        private System.Windows.Forms.Label previewLabel;

        /// <summary>
        /// The display is taken from the draw form before the designer code runs, because
        /// AttachEvents subscribes to its Art3D control straight away.
        /// </summary>
        public DynTextTool(FormDraw formDraw)
        {
            drawForm = formDraw;
            displayForm = drawForm.displayForm;
            InitializeComponent();
            ShowInTaskbar = false;
            #region Initialize Cursors
            AttachEvents();
            if (selectCursor == null)
            {
                // Each cursor is built from an in-memory image, and the stream is disposed once
                // the Cursor has been constructed.
                using (Stream str = new MemoryStream(ButtonImages.SelMouse()))
                {
                    if (str != null)
                        selectCursor = new Cursor(str);
                }
            }
            if (defaultCursor == null)
            {
                using (Stream str = new MemoryStream(ButtonImages.Default()))
                {
                    if (str != null)
                        defaultCursor = new Cursor(str);
                }
            }
            #endregion
        }
        /// <summary>
        /// The flag ensures each handler is subscribed only once, so a handler does not run twice
        /// per event.
        /// </summary>
        private void AttachEvents()
        {
            if (!eventsAttached)
            {
                eventsAttached = true;
                this.displayForm.Art3D.RefreshModules           += Art3D_RefreshModules;
                this.displayForm.Art3D.RenderModulesTop         += Art3D_RenderModulesTop;
                this.displayForm.Art3D.MouseDown                += this.Art3D_MouseDown;
                this.displayForm.Art3D.MouseMove                += this.Art3D_MouseMove;
                this.displayForm.Art3D.MouseUp                  += this.Art3D_MouseUp;
                this.displayForm.Art3D.KeyPress                 += this.Art3D_KeyPress;
            }
        }
        /// <summary>
        /// Always ends the current session afterwards, so detaching also commits any pending edits.
        /// </summary>
        private void DetachEvents()
        {
            if (eventsAttached)
            {
                eventsAttached = false;
                this.displayForm.Art3D.RefreshModules           -= Art3D_RefreshModules;
                this.displayForm.Art3D.RenderModulesTop         -= Art3D_RenderModulesTop;
                this.displayForm.Art3D.MouseDown                -= this.Art3D_MouseDown;
                this.displayForm.Art3D.MouseMove                -= this.Art3D_MouseMove;
                this.displayForm.Art3D.MouseUp                  -= this.Art3D_MouseUp;
                this.displayForm.Art3D.KeyPress                 -= this.Art3D_KeyPress;

            }
            this.SetCurrentText(null);
        }
        /// <summary>
        /// Printable characters are appended, Enter commits the session, and Backspace (char 8)
        /// drops the last character. Other control characters are ignored.
        /// </summary>
        private void Art3D_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (currentText != null)
            {
                if (!Char.IsControl(e.KeyChar))
                {
                    text += e.KeyChar;
                    this.UpdateText();
                }
                else if (e.KeyChar == '\r')
                {
                    this.SetCurrentText(null);
                }
                else if (e.KeyChar == (char)8)
                {
                    if (text.Length > 0)
                    {
                        text = text.Remove(text.Length - 1);
                    }
                    this.UpdateText();
                }
            }
        }
        /// <summary>
        /// Rebuilds the outline from the working fields. The ref argument receives the font name
        /// the helper actually used, and when that name is not empty it replaces fontName.
        /// </summary>
        private void UpdateText()
        {
            if (currentText == null) return;
            string fn = string.Empty;
            try
            { 
                outline = TrueTypeFont.GetTextOutLine(text, fontName, fontStyle, currentText.BaseLocation.X, currentText.BaseLocation.Y,
                    0.0, currentText.RelativeXScale, currentText.Angle, textHeight, alignment, ref fn, out textWidth);
            }
            catch (Exception e)
            {
                // If the chosen font fails, the error is shown and the outline is built again with
                // the fallback font name, so the preview still appears.
                MessageBoxEx.Show(e.Message);
                outline = TrueTypeFont.GetTextOutLine(text, "Arial", fontStyle, currentText.BaseLocation.X, currentText.BaseLocation.Y,
                    0.0, currentText.RelativeXScale, currentText.Angle, textHeight, alignment, ref fn, out textWidth);
            }
            if (!string.IsNullOrEmpty(fn))
                fontName = fn;
            
            // update the rendering group to show modified selected text edit
            renderLines = new List<List<Vector3>>();
            // Consecutive segments are joined while each start point lies within 0.0001 of the
            // previous end point. For example, segments A→B, B→C, D→E become the polylines [A,B,C]
            // and [D,E].
            List<Vector3> vectors = new List<Vector3>();
            for (int i = 0; i < outline.Count; i++)
            {
                DPoint3D ds = outline[i].P13D;
                DPoint3D de = outline[i].P23D;
                if (i > 0 && !outline[i - 1].P23D.IsWithinDistance(ds, 0.0001))
                {
                    renderLines.Add(vectors);
                    vectors = new List<Vector3>();
                }
                if (vectors.Count == 0)
                    vectors.Add(new Vector3((float)ds.X, (float)ds.Y, (float)ds.Z + 0.1f));
                vectors.Add(new Vector3((float)de.X, (float)de.Y, (float)de.Z + 0.1f));
            }
            if (vectors.Count > 0)
                renderLines.Add(vectors);
            // Requests a redraw so that RenderModulesTop paints the new outline.
            displayForm.Art3D.UpdateDisplayShallow();
        }
        /// <summary>
        /// Draws the preview and the alignment markers on top of the scene on every render, for as
        /// long as a session is active.
        /// </summary>
        private void Art3D_RenderModulesTop(object sender, DXDisplay.RenderModuleEventArgs e)
        {
            if (currentText != null && renderLines != null)
            {
                Line line = new Line(e.Device);
                try
                {
                    line.Antialias = true;
                    line.GlLines = true;

                    // The outline already includes the base location and angle, so only the
                    // entity's extra rotation DTheta and the working offsets are applied before
                    // view and projection.
                    Matrix xform = displayForm.Art3D.WorldMatrix *

                                    /* CURRENT PLACEMENT OF SELECTED TEXT */
                                       // Rotation
                                       Matrix.RotationZ((float)currentText.DTheta) * 

                                       // Translation
                                       Matrix.Translation((float)deltaX, (float)deltaY, (float)deltaZ) * 
                                    /* END CURRENT PLACEMENT */
                                    displayForm.Art3D.ViewMatrix * displayForm.Art3D.ProjectionMatrix;

                    line.Width = 2f;
                    line.Begin();

                    // Draw the text edit
                    foreach (List<Vector3> vts in renderLines) 
                        line.DrawTransform(vts.ToArray(), xform, 
							SettingsData.Globals.ColorSelectedExternalShape);

                    /* FINAL PLACEMENT OF SELECTED TEXT */
                    xform = displayForm.Art3D.WorldMatrix *
                                       // Platform Placement
                                       Matrix.RotationZ((float)(Math.PI / 180.0 *
                                                       currentText.Angle)) *
                                       Matrix.Translation((float)currentText.BaseLocation.X,
                                                          (float)currentText.BaseLocation.Y, 0.0f) *

                                       // Current Placement of Selected Text
                                       // Rotation
                                       Matrix.RotationZ((float)currentText.DTheta) *
                                       // Translation
                                       Matrix.Translation((float)deltaX, (float)deltaY,
                                                          (float)deltaZ) *
                                    /* END CURRENT PLACEMENT */
                        displayForm.Art3D.ViewMatrix * displayForm.Art3D.ProjectionMatrix;

                    // Horizontal Reference
                    float fHRef = 1.0f;
                    // Vertical Reference
                    float fVRef = 0.0f;

                    // The marker frame also rotates by Angle (converted from degrees to radians)
                    // and translates to the base location, because the markers are built in
                    // text-local coordinates. Enum values up to 3 put the vertical reference at -1
                    // heights, values 4 to 6 at -0.5, and higher values at 0.
                    if ((int)alignment <= 3)
                    {
                        fVRef = -1;
                    }
                    else if ((int)alignment > 3 && (int)alignment <= 6)
                    {
                        fVRef = -0.5f;
                    }
                    // Centre alignments use half the width and right alignments use zero, while
                    // other alignments keep the full width. For example, with textWidth 200 and a
                    // centre alignment the marker sits at x = 100.
                    if (alignment == ReferenceLocation.TopCenter ||
                        alignment == ReferenceLocation.CenterCenter ||
                        alignment == ReferenceLocation.BottomCenter)
                        fHRef = 0.5f;
                    else if (alignment == ReferenceLocation.TopRight ||
                             alignment == ReferenceLocation.CenterRight ||
                             alignment == ReferenceLocation.BottomRight)
                        fHRef = 0;

                    // flash the reference point
                    DateTime sgnl = System.DateTime.Now;
                    // The vertical reference stroke is drawn only in the second half of each
                    // second. Because the timer redraws repeatedly, this makes the stroke blink.
                    if (sgnl.Millisecond > 500)
                    {
                        // Runs one text height upward from the vertical reference. For example,
                        // with height 72 and a reference of -0.5, it runs from y = -36 to y = 36.
                        line.DrawTransform(new Vector3[2]
                        {
                            new Vector3((float)(textWidth * fHRef), (float)(textHeight * fVRef), 0.1f), 
                            new Vector3((float)(textWidth * fHRef), (float)(textHeight * fVRef + textHeight), 0.1f),
                        }, xform, SettingsData.Globals.ColorSelectedExternalShape);
                    }

                    // Point radius
                    float pointRad = displayForm.Art3D.m_CurrentView.SelRectLineScaleFactor * 3f;
                    // A closed diamond at the insertion point; its size is tied to the view's
                    // selection scale factor so it stays a similar size on screen. The first point
                    // is repeated to close it.
                    line.DrawTransform(new Vector3[5]
                    {
                        new Vector3(0.0f, pointRad, 0.1f),
                        new Vector3(0.0f + pointRad, 0.0f, 0.1f),
                        new Vector3(0.0f, -pointRad, 0.1f),
                        new Vector3(0.0f - pointRad, 0.0f, 0.1f),
                        new Vector3(0.0f, pointRad, 0.1f),
                    }, xform, Globals.ColorEditingNode);
                    // A half-transparent baseline one text width long, offset by the horizontal
                    // reference. With a centre alignment and width 200, it runs from -100 to 100.
                    line.DrawTransform(new Vector3[2]
                    {
                        new Vector3((float)(textWidth*(fHRef-1)), 0, 0), 
                        new Vector3((float)(textWidth*(fHRef-1) + textWidth), 0, 0),
                    }, xform,Color.FromArgb(128, SettingsData.Globals.ColorEditingNode));

                    line.End();
                }
                finally
                {
                    line.Dispose();
                }
            }
        }
        /// <summary>
        /// Ending or switching a session this way commits any pending edits.
        /// </summary>
        private void SetCurrentText(SimpleText st)
        {
            SetCurrentText(st, true);
        }
        /// <summary>
        /// subEntityChange false discards the working edits and only restores the old entity's
        /// visibility.
        /// </summary>
        private void SetCurrentText(SimpleText st, bool subEntityChange)
        {
            // Reselecting the same entity is a no-op, so it does not reload the working fields
            // from the entity.
            if (st == currentText) return;
            // Reset the current selected simple text to normal
            if (currentText != null)
            {
                drawForm.displayForm.Art3D.ShowEntity(currentText);
                // The entities the database returns for the text are hidden and shown together
                // with it.
                foreach (Entity e in drawForm.dataBase.GetEntitys(new Entity[] { currentText }).Values)
                {
                    drawForm.displayForm.Art3D.ShowEntity(e); 
                }
                // An entity is written only when at least one working field differs from the
                // stored text.
                if (subEntityChange)
                {
                    // MAKE CHANGES AND ADD ENTITY OR REMOVE TEXT EDIT
                    if (currentText.Text != text || currentText.FontName != fontName ||
                        currentText.FontStyle != fontStyle || currentText.Height != textHeight ||
                        currentText.Alignment != alignment)
                    {
                        // The undo bracket makes the add, move, replace and delete steps undo
                        // together.
                        drawForm.dataBase.EnableMutipleUndo();
                        // add the new text and group it into the entity
                        if (!string.IsNullOrEmpty(text))
                        {
                            // The replacement is created at the old base location, and then the
                            // old rotation and offsets are applied to it so that it lands where
                            // the preview was shown.
                            DPoint2D loc = new DPoint2D(currentText.BaseLocation);
                            SimpleText new_text = SimpleText.Create(text, fontName, fontStyle, currentText.Layer,
                                currentText.Angle, currentText.ObliqueAngle, currentText.RelativeXScale, textHeight, 
                                loc, alignment);
                            // Make sure the new text has the same placement as the current text plus any 
                            // changes it might have received during the session.
                            drawForm.dataBase.Add(new_text);
                            drawForm.dataBase.SetSheetNumber(new_text, currentText.SheetNumber);
                            drawForm.dataBase.Rotate(new_text, 0, 0, currentText.DTheta);
                            drawForm.dataBase.Move(new_text, currentText.DX, currentText.DY, currentText.DZ);
                            drawForm.dataBase.SelectItem(new_text);
                            drawForm.dataBase.ReplaceEntityInGroup(currentText, new Entity[] {new_text});
                        }
                        else
                        {
                            // An empty string removes the text from its group instead of replacing
                            // it.
                            drawForm.dataBase.ReplaceEntityInGroup(currentText, null);
                        }
                        drawForm.dataBase.UnSelectItem(currentText);
                        // A text started by a click in empty space was never added to the
                        // database, so it is deleted only if it is actually present.
                        if (drawForm.dataBase[currentText.EntityID] != null)
                        {
                            drawForm.dataBase.Delete(currentText);
                        }
                        drawForm.dataBase.DisableMutipleUndo();
                    }
                }
                Globals.ExecuteMdiParent("TBBE");
            }
            // With no new text, the preview state is cleared and a full display update is forced
            // so the restored entities reappear.
            if (st == null)
            {
                if (outline != null)
                    outline.Clear();
                if (renderLines != null)
                    renderLines.Clear();
                currentText = null;
                displayForm.Art3D.DataSetDataChanged = true;
                displayForm.Art3D.CancelDisplayWorkerAndUpdateCritical();
                return;
            }
            currentText = st;
            // The edited entity and its related entities are hidden so that only the preview
            // outline shows them.
            drawForm.displayForm.Art3D.HideEntity(currentText);
            foreach (Entity e in drawForm.dataBase.GetEntitys(new Entity[] { currentText }).Values)
            {
                drawForm.displayForm.Art3D.HideEntity(e); 
            }

            // Set the text parameter controls to match the current text
            text = currentText.Text;
            deltaX = currentText.DX;
            deltaY = currentText.DY;
            deltaZ = currentText.DZ;
            // A text with no font name is edited with the fallback font name.
            if (string.IsNullOrEmpty(currentText.FontName))
                fontName = "Arial";
            else
                fontName = currentText.FontName;
            textHeight = currentText.Height;
            fontStyle = currentText.FontStyle;
            alignment = currentText.Alignment;

            // Checking a radio fires its CheckedChanged handler. Because alignment is already set,
            // that handler finds no change and skips UpdateText.
            if (alignment == ReferenceLocation.TopLeft)
                topLeftRadio.Checked = true;
            else if (alignment == ReferenceLocation.TopCenter)
                topCenterRadio.Checked = true;
            else if (alignment == ReferenceLocation.TopRight)
                topRightRadio.Checked = true;
            else if (alignment == ReferenceLocation.CenterLeft)
                centerLeftRadio.Checked = true;
            else if (alignment == ReferenceLocation.CenterCenter)
                centerCenterRadio.Checked = true;
            else if (alignment == ReferenceLocation.CenterRight)
                centerRightRadio.Checked = true;
            else if (alignment == ReferenceLocation.BottomLeft)
                bottomLeftRadio.Checked = true;
            else if (alignment == ReferenceLocation.BottomCenter)
                bottomCenterRadio.Checked = true;
            else if (alignment == ReferenceLocation.BottomRight)
                bottomRightRadio.Checked = true;

            // These assignments fire the control handlers, which call UpdateText. currentText is
            // already set at this point, so they rebuild the preview.
            fontCombo.SelectedIndex = fontCombo.FindStringExact(fontName);
            // NumericUpDown throws if the height falls outside its range of 0 to 1,000,000.
            heightUpDown.Value = (decimal)currentText.Height;
            boldCheckBox.Checked = ((currentText.FontStyle & System.Drawing.FontStyle.Bold) != 0);
            italicCheckBox.Checked = ((currentText.FontStyle & System.Drawing.FontStyle.Italic) != 0);
        }
        /// <summary>
        /// Only the left button acts. With no session, a click picks or creates text; during a
        /// session, it ends the session.
        /// </summary>
        private void Art3D_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (currentText == null)
                {
                    // Converts the pixel position to drawing coordinates, and the hit test uses
                    // the view's selection tolerance on the current work sheet.
                    DXDisplay.VectorPair midCoords = displayForm.Art3D.ConvertMouseCoordinates(e.Location);
                    
                    Entity testEntity2d = drawForm.dataBase.FindNearestTo(midCoords.xreal,
                        midCoords.yreal, displayForm.Art3D.m_CurrentView.SelectionTolerance,
						SettingsData.Globals.WorkSheet);
                    if (testEntity2d is SimpleText)
                    {
                        SetCurrentText(testEntity2d as SimpleText);
                    }
                    else
                    {
                        // A click on anything other than text starts a new text: the selection is
                        // cleared and a default entity is created at the origin, layer default,
                        // angle 0, oblique 0, x scale 1, height 72, bottom-left.
                        drawForm.dataBase.UnSelectAll();
                        SimpleText new_text = SimpleText.Create("Text",
                            "Arial", System.Drawing.FontStyle.Regular,
                            drawForm.dataBase.CurrentDefaultLayer, 0, 0, 1, 72, new DPoint2D(),
							ReferenceLocation.BottomLeft);
                        drawForm.dataBase.SetSheetNumber(new_text, Globals.WorkSheet);
                        // Moving the entity stores the click point in its DX/DY/DZ offsets, which
                        // the preview and the commit then apply.
                        drawForm.dataBase.Move(new_text, midCoords.xreal,
                            midCoords.yreal, midCoords.zreal);
                        SetCurrentText(new_text);
                        // SetCurrentText loaded the placeholder string, and clearing it here makes
                        // typing start from empty.
                        text = string.Empty;
                    }
                    // The cursor is reset because MouseMove stops swapping cursors while a session
                    // is active.
                    displayForm.Art3D.Cursor = Cursors.Default;
                    UpdateText();
                }
                else
                {
                    // If there are pending changes, the user is asked to confirm: Yes commits, No
                    // discards, and Cancel keeps editing.
                    if (currentText.Text != text || currentText.FontName != fontName ||
                        currentText.FontStyle != fontStyle || currentText.Height != textHeight ||
                        currentText.Alignment != alignment)
                    {
                        // Is okay to make changes? // Yes?
                        DialogResult result = MessageBoxEx.Show(
                            "Accept changes to text object?", "Draw Text",
                            MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                        if (result == DialogResult.Yes)
                        {
                            this.SetCurrentText(null);
                        }
                        else if (result == DialogResult.No)
                        {
                            this.SetCurrentText(null, false);
                        } // else do nothing
                    }
                    else
                    {
                        // With nothing changed, the session ends without writing, and the same
                        // click is replayed so it can pick or start a text at that point.
                        SetCurrentText(null, false);
                        Art3D_MouseDown(this.currentText, e);
                    }
                }
            }
        }
        private void Art3D_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
        }
        /// <summary>
        /// Outside a session, the cursor shows whether the pointer is over a text that a click
        /// would pick.
        /// </summary>
        private void Art3D_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (currentText == null)
            {
                DXDisplay.VectorPair testCoord = displayForm.Art3D.ConvertMouseCoordinates(e.Location);
                Entity testEntity2d = drawForm.dataBase.FindNearestTo(testCoord.xreal,
                    testCoord.yreal, displayForm.Art3D.m_CurrentView.SelectionTolerance,
					SettingsData.Globals.WorkSheet);
                if (testEntity2d is SimpleText)
                {
                    displayForm.Art3D.Cursor = this.selectCursor;
                }
                else
                {
                    displayForm.Art3D.Cursor = this.defaultCursor;
                }
            }
        }
        private void Art3D_RefreshModules(object sender, DXDisplay.RefreshModuleEventArgs e) { }
        #region Form Events
        /// <summary>
        /// Each tick requests a redraw, which drives the blinking marker. The timer interval is
        /// left at the Windows Forms default of 100 ms.
        /// </summary>
        private void tmr_Tick(object sender, EventArgs e)
        {
            displayForm.Art3D.UpdateDisplayShallow();
            // Focus goes to the main window when the pointer leaves the tool and back to the tool
            // when it returns. The open font list is exempted because it can extend outside the
            // form's bounds.
            if (!Bounds.Contains(MousePosition) && !fontCombo.DroppedDown)
            {
                // The counter limits focus calls to at most two per crossing. For example, from 0,
                // leaving gives one call (counter 1), and returning gives calls at 0 and then -1,
                // after which the calls stop.
                if (focusCounter < 1)
                {
                    Globals.MdiParent.Focus();
                    focusCounter += 1;
                }
            }
            else if (focusCounter > -1)
            {
                Focus();
                focusCounter -= 1;
            }
        }
        private void fontCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            fontName = fontCombo.Text;
            UpdateText();
        }
        private void okButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }
        /// <summary>
        /// The bold bit is set or cleared without disturbing the other style bits.
        /// </summary>
        private void boldCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!boldCheckBox.Checked)
                fontStyle &= ~FontStyle.Bold;
            else
                fontStyle = fontStyle | FontStyle.Bold;
            UpdateText();
        }
        private void italicCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!italicCheckBox.Checked)
                fontStyle &= ~FontStyle.Italic;
            else
                fontStyle = fontStyle | FontStyle.Italic;
            UpdateText();
        }
        /// <summary>
        /// The up-down has no decimal places set, so heights are whole numbers.
        /// </summary>
        private void heightUpDown_ValueChanged(object sender, EventArgs e)
        {
            textHeight = (double)heightUpDown.Value;
            UpdateText();
        }
        private void alignmentRadio_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// The radios share a group box, so checking one unchecks the others. Each change fires
        /// this handler, which paints the checked radio red and the rest ControlDark.
        /// </summary>
        private void alignmentRadio_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            if (rb != null)
            {
                if (rb.Checked)
                {
                    rb.BackColor = Color.Red;
                    // Each radio's Tag holds the numeric ReferenceLocation value as a string.
                    ReferenceLocation refLoc = (ReferenceLocation)Convert.ToInt32(rb.Tag);
                    if (refLoc != alignment)
                    {
                        alignment = refLoc;
                        UpdateText();
                    }
                }
                else
                    rb.BackColor = System.Drawing.SystemColors.ControlDark;
            }
        }
        /// <summary>
        /// Closing hides the window, stops the timer and detaches. Because DetachEvents ends the
        /// session, closing commits pending edits.
        /// </summary>
        private void DynTextTool_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                this.Visible = false;
                tmr.Enabled = false;
                // The select tool is activated only when the user closes the window.
                if (e.CloseReason == CloseReason.UserClosing)
                    Globals.ActivateSelect.Invoke(Globals.MdiParent, null);
                DetachEvents();
            }
            catch (Exception ex)
            {
                Globals.ShowErrorFormWithException(ex.Message, ex.Message, ex);
            }
        }
        /// <summary>
        /// Resource-listed font files are appended by file name only, after the installed fonts.
        /// </summary>
        private void DynTextTool_Load(object sender, EventArgs e)
        {
            fontCombo.ReloadFonts();
            if (Directory.Exists(ResourceStrings.LookupString(25869933)))
            {
                string[] files = Directory.GetFiles(ResourceStrings.LookupString(25869933),
                    ResourceStrings.LookupString(25869937));
                foreach (string file in files)
                    fontCombo.Items.Add(Path.GetFileName(file));
            }
            tmr.Enabled = true;
            List<SimpleText> selectedTexts = new List<SimpleText>();
            foreach (Entity entity in drawForm.dataBase.Selection)
            {
                if (entity is SimpleText)
                    selectedTexts.Add((SimpleText)entity);
            }
            // An existing text is opened for editing only when exactly one text is selected; with
            // none or several selected, the tool waits for a click.
            if (selectedTexts.Count == 1)
                SetCurrentText(ListHelper.FirstOrDefault<SimpleText>(selectedTexts));
        }
        private void DynTextTool_HelpRequested(object sender, HelpEventArgs e)
        {
            Help.ShowHelp(this, ResourceStrings.LookupString(25866413), HelpNavigator.KeywordIndex,
                ResourceStrings.LookupString(25869893));
            // Marking the event handled stops help requests from passing on to parent windows.
            e.Handled = true;
        }
        #endregion

        /// <summary>
        /// The cursors are disposed whatever the value of disposing. The components container owns
        /// the timer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (selectCursor != null)
            {
                selectCursor.Dispose();
                selectCursor = null;
            }
            if (defaultCursor != null)
            {
                defaultCursor.Dispose();
                defaultCursor = null;
            }
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the font group, the OK button and a 3×3 grid of alignment radios at x 28/83/140
        /// and y 21/43/64. Each radio's Tag and name come from resource lookups.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tmr = new System.Windows.Forms.Timer(this.components);
            this.fontCombo = new ArtControlLibrary.FontComboBox();
            this.boldCheckBox = new System.Windows.Forms.CheckBox();
            this.italicCheckBox = new System.Windows.Forms.CheckBox();
            this.heightLabel = new System.Windows.Forms.Label();
            this.heightUpDown = new System.Windows.Forms.NumericUpDown();
            this.fontGroupBox = new System.Windows.Forms.GroupBox();
            this.okButton = new System.Windows.Forms.Button();
            this.alignmentGroupBox = new System.Windows.Forms.GroupBox();
            this.bottomRightRadio = new System.Windows.Forms.RadioButton();
            this.bottomCenterRadio = new System.Windows.Forms.RadioButton();
            this.bottomLeftRadio = new System.Windows.Forms.RadioButton();
            this.centerRightRadio = new System.Windows.Forms.RadioButton();
            this.centerCenterRadio = new System.Windows.Forms.RadioButton();
            this.centerLeftRadio = new System.Windows.Forms.RadioButton();
            this.topRightRadio = new System.Windows.Forms.RadioButton();
            this.topCenterRadio = new System.Windows.Forms.RadioButton();
            this.topLeftRadio = new System.Windows.Forms.RadioButton();
            this.previewGroupBox = new System.Windows.Forms.GroupBox();
            this.previewLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.heightUpDown)).BeginInit();
            this.fontGroupBox.SuspendLayout();
            this.alignmentGroupBox.SuspendLayout();
            this.previewGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // tmr
            // 
            this.tmr.Enabled = true;
            this.tmr.Tick += new System.EventHandler(this.tmr_Tick);
            // 
            // fontCombo
            // 
            this.fontCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.fontCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.fontCombo.DropDownWidth = 200;
            this.fontCombo.Font = new System.Drawing.Font(ResourceStrings.LookupString(25866352), 9.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fontCombo.FormattingEnabled = true;
            this.fontCombo.Location = new System.Drawing.Point(6, 19);
            this.fontCombo.MaxDropDownItems = 14;
            this.fontCombo.Name = ResourceStrings.LookupString(25869909);
            this.fontCombo.Size = new System.Drawing.Size(166, 23);
            this.fontCombo.TabIndex = 0;
            this.fontCombo.SelectedIndexChanged += new System.EventHandler(this.fontCombo_SelectedIndexChanged);
            // 
            // boldCheckBox
            // 
            this.boldCheckBox.Appearance = System.Windows.Forms.Appearance.Button;
            this.boldCheckBox.Font = new System.Drawing.Font(ResourceStrings.LookupString(25869915), 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.boldCheckBox.Location = new System.Drawing.Point(120, 48);
            this.boldCheckBox.Name = ResourceStrings.LookupString(25869873);
            this.boldCheckBox.Size = new System.Drawing.Size(23, 23);
            this.boldCheckBox.TabIndex = 2;
            this.boldCheckBox.Text = ResourceStrings.LookupString(25867082);
            this.boldCheckBox.UseVisualStyleBackColor = true;
            this.boldCheckBox.CheckedChanged += new System.EventHandler(this.boldCheckBox_CheckedChanged);
            // 
            // italicCheckBox
            // 
            this.italicCheckBox.Appearance = System.Windows.Forms.Appearance.Button;
            this.italicCheckBox.Font = new System.Drawing.Font(ResourceStrings.LookupString(25869915), 10F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.italicCheckBox.Location = new System.Drawing.Point(149, 48);
            this.italicCheckBox.Name = ResourceStrings.LookupString(25869831);
            this.italicCheckBox.Size = new System.Drawing.Size(23, 23);
            this.italicCheckBox.TabIndex = 3;
            this.italicCheckBox.Text = ResourceStrings.LookupString(25869847);
            this.italicCheckBox.UseVisualStyleBackColor = true;
            this.italicCheckBox.CheckedChanged += new System.EventHandler(this.italicCheckBox_CheckedChanged);
            // 
            // heightLabel
            // 
            this.heightLabel.AutoSize = true;
            this.heightLabel.Location = new System.Drawing.Point(69, 58);
            this.heightLabel.Name = ResourceStrings.LookupString(25867077);
            this.heightLabel.Size = new System.Drawing.Size(23, 13);
            this.heightLabel.TabIndex = 2;
            this.heightLabel.Text = ResourceStrings.LookupString(25869855);
            // 
            // heightUpDown
            // 
            this.heightUpDown.Location = new System.Drawing.Point(6, 51);
            this.heightUpDown.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.heightUpDown.Name = ResourceStrings.LookupString(25862624);
            this.heightUpDown.Size = new System.Drawing.Size(61, 20);
            this.heightUpDown.TabIndex = 1;
            this.heightUpDown.ValueChanged += new System.EventHandler(this.heightUpDown_ValueChanged);
            // 
            // fontGroupBox
            // 
            this.fontGroupBox.Controls.Add(this.fontCombo);
            this.fontGroupBox.Controls.Add(this.heightUpDown);
            this.fontGroupBox.Controls.Add(this.boldCheckBox);
            this.fontGroupBox.Controls.Add(this.heightLabel);
            this.fontGroupBox.Controls.Add(this.italicCheckBox);
            this.fontGroupBox.Location = new System.Drawing.Point(12, 12);
            this.fontGroupBox.Name = ResourceStrings.LookupString(25868895);
            this.fontGroupBox.Size = new System.Drawing.Size(178, 81);
            this.fontGroupBox.TabIndex = 0;
            this.fontGroupBox.TabStop = false;
            this.fontGroupBox.Text = ResourceStrings.LookupString(25862646);
            // 
            // okButton
            // 
            this.okButton.Location = new System.Drawing.Point(12, 189);
            this.okButton.Name = ResourceStrings.LookupString(25867200);
            this.okButton.Size = new System.Drawing.Size(178, 23);
            this.okButton.TabIndex = 2;
            this.okButton.Text = ResourceStrings.LookupString(25867222);
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // alignmentGroupBox
            // 
            this.alignmentGroupBox.Controls.Add(this.bottomRightRadio);
            this.alignmentGroupBox.Controls.Add(this.bottomCenterRadio);
            this.alignmentGroupBox.Controls.Add(this.bottomLeftRadio);
            this.alignmentGroupBox.Controls.Add(this.centerRightRadio);
            this.alignmentGroupBox.Controls.Add(this.centerCenterRadio);
            this.alignmentGroupBox.Controls.Add(this.centerLeftRadio);
            this.alignmentGroupBox.Controls.Add(this.topRightRadio);
            this.alignmentGroupBox.Controls.Add(this.topCenterRadio);
            this.alignmentGroupBox.Controls.Add(this.topLeftRadio);
            this.alignmentGroupBox.Controls.Add(this.previewGroupBox);
            this.alignmentGroupBox.ForeColor = System.Drawing.SystemColors.ControlText;
            this.alignmentGroupBox.Location = new System.Drawing.Point(12, 99);
            this.alignmentGroupBox.Name = ResourceStrings.LookupString(25870294);
            this.alignmentGroupBox.Size = new System.Drawing.Size(178, 84);
            this.alignmentGroupBox.TabIndex = 3;
            this.alignmentGroupBox.TabStop = false;
            this.alignmentGroupBox.Text = ResourceStrings.LookupString(25862649);
            // 
            // bottomRightRadio
            // 
            this.bottomRightRadio.Appearance = System.Windows.Forms.Appearance.Button;
            this.bottomRightRadio.BackColor = System.Drawing.SystemColors.ControlDark;
            this.bottomRightRadio.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this.bottomRightRadio.FlatAppearance.BorderSize = 0;
            this.bottomRightRadio.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bottomRightRadio.Location = new System.Drawing.Point(140, 64);
            this.bottomRightRadio.Name = ResourceStrings.LookupString(25870209);
            this.bottomRightRadio.Size = new System.Drawing.Size(10, 9);
            this.bottomRightRadio.TabIndex = 9;
            this.bottomRightRadio.Tag = ResourceStrings.LookupString(25862614);
            this.bottomRightRadio.UseVisualStyleBackColor = false;
            this.bottomRightRadio.CheckedChanged += new System.EventHandler(this.alignmentRadio_CheckedChanged);
            this.bottomRightRadio.Click += new System.EventHandler(this.alignmentRadio_Click);
            // 
            // bottomCenterRadio
            // 
            this.bottomCenterRadio.Appearance = System.Windows.Forms.Appearance.Button;
            this.bottomCenterRadio.BackColor = System.Drawing.SystemColors.ControlDark;
            this.bottomCenterRadio.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this.bottomCenterRadio.FlatAppearance.BorderSize = 0;
            this.bottomCenterRadio.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bottomCenterRadio.Location = new System.Drawing.Point(83, 64);
            this.bottomCenterRadio.Name = ResourceStrings.LookupString(25870224);
            this.bottomCenterRadio.Size = new System.Drawing.Size(10, 9);
            this.bottomCenterRadio.TabIndex = 8;
            this.bottomCenterRadio.Tag = ResourceStrings.LookupString(25862622);
            this.bottomCenterRadio.UseVisualStyleBackColor = false;
            this.bottomCenterRadio.CheckedChanged += new System.EventHandler(this.alignmentRadio_CheckedChanged);
            this.bottomCenterRadio.Click += new System.EventHandler(this.alignmentRadio_Click);
            // 
            // bottomLeftRadio
            // 
            this.bottomLeftRadio.Appearance = System.Windows.Forms.Appearance.Button;
            this.bottomLeftRadio.BackColor = System.Drawing.SystemColors.ControlDark;
            this.bottomLeftRadio.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this.bottomLeftRadio.FlatAppearance.BorderSize = 0;
            this.bottomLeftRadio.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.bottomLeftRadio.Location = new System.Drawing.Point(28, 64);
            this.bottomLeftRadio.Name = ResourceStrings.LookupString(25870183);
            this.bottomLeftRadio.Size = new System.Drawing.Size(10, 9);
            this.bottomLeftRadio.TabIndex = 7;
            this.bottomLeftRadio.Tag = ResourceStrings.LookupString(25862566);
            this.bottomLeftRadio.UseVisualStyleBackColor = false;
            this.bottomLeftRadio.CheckedChanged += new System.EventHandler(this.alignmentRadio_CheckedChanged);
            this.bottomLeftRadio.Click += new System.EventHandler(this.alignmentRadio_Click);
            // 
            // centerRightRadio
            // 
            this.centerRightRadio.Appearance = System.Windows.Forms.Appearance.Button;
            this.centerRightRadio.BackColor = System.Drawing.SystemColors.ControlDark;
            this.centerRightRadio.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this.centerRightRadio.FlatAppearance.BorderSize = 0;
            this.centerRightRadio.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.centerRightRadio.Location = new System.Drawing.Point(140, 43);
            this.centerRightRadio.Name = ResourceStrings.LookupString(25870198);
            this.centerRightRadio.Size = new System.Drawing.Size(10, 9);
            this.centerRightRadio.TabIndex = 6;
            this.centerRightRadio.Tag = ResourceStrings.LookupString(25862574);
            this.centerRightRadio.UseVisualStyleBackColor = false;
            this.centerRightRadio.CheckedChanged += new System.EventHandler(this.alignmentRadio_CheckedChanged);
            this.centerRightRadio.Click += new System.EventHandler(this.alignmentRadio_Click);
            // 
            // centerCenterRadio
            // 
            this.centerCenterRadio.Appearance = System.Windows.Forms.Appearance.Button;
            this.centerCenterRadio.BackColor = System.Drawing.SystemColors.ControlDark;
            this.centerCenterRadio.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this.centerCenterRadio.FlatAppearance.BorderSize = 0;
            this.centerCenterRadio.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.centerCenterRadio.Location = new System.Drawing.Point(83, 43);
            this.centerCenterRadio.Name = ResourceStrings.LookupString(25870149);
            this.centerCenterRadio.Size = new System.Drawing.Size(10, 9);
            this.centerCenterRadio.TabIndex = 5;
            this.centerCenterRadio.Tag = ResourceStrings.LookupString(25862582);
            this.centerCenterRadio.UseVisualStyleBackColor = false;
            this.centerCenterRadio.CheckedChanged += new System.EventHandler(this.alignmentRadio_CheckedChanged);
            this.centerCenterRadio.Click += new System.EventHandler(this.alignmentRadio_Click);
            // 
            // centerLeftRadio
            // 
            this.centerLeftRadio.Appearance = System.Windows.Forms.Appearance.Button;
            this.centerLeftRadio.BackColor = System.Drawing.SystemColors.ControlDark;
            this.centerLeftRadio.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this.centerLeftRadio.FlatAppearance.BorderSize = 0;
            this.centerLeftRadio.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.centerLeftRadio.Location = new System.Drawing.Point(28, 43);
            this.centerLeftRadio.Name = ResourceStrings.LookupString(25870164);
            this.centerLeftRadio.Size = new System.Drawing.Size(10, 9);
            this.centerLeftRadio.TabIndex = 4;
            this.centerLeftRadio.Tag = ResourceStrings.LookupString(25862590);
            this.centerLeftRadio.UseVisualStyleBackColor = false;
            this.centerLeftRadio.CheckedChanged += new System.EventHandler(this.alignmentRadio_CheckedChanged);
            this.centerLeftRadio.Click += new System.EventHandler(this.alignmentRadio_Click);
            // 
            // topRightRadio
            // 
            this.topRightRadio.Appearance = System.Windows.Forms.Appearance.Button;
            this.topRightRadio.BackColor = System.Drawing.SystemColors.ControlDark;
            this.topRightRadio.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this.topRightRadio.FlatAppearance.BorderSize = 0;
            this.topRightRadio.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.topRightRadio.Location = new System.Drawing.Point(140, 21);
            this.topRightRadio.Name = ResourceStrings.LookupString(25870171);
            this.topRightRadio.Size = new System.Drawing.Size(10, 9);
            this.topRightRadio.TabIndex = 3;
            this.topRightRadio.Tag = ResourceStrings.LookupString(25862534);
            this.topRightRadio.UseVisualStyleBackColor = false;
            this.topRightRadio.CheckedChanged += new System.EventHandler(this.alignmentRadio_CheckedChanged);
            this.topRightRadio.Click += new System.EventHandler(this.alignmentRadio_Click);
            // 
            // topCenterRadio
            // 
            this.topCenterRadio.Appearance = System.Windows.Forms.Appearance.Button;
            this.topCenterRadio.BackColor = System.Drawing.SystemColors.ControlDark;
            this.topCenterRadio.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this.topCenterRadio.FlatAppearance.BorderSize = 0;
            this.topCenterRadio.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.topCenterRadio.Location = new System.Drawing.Point(83, 21);
            this.topCenterRadio.Name = ResourceStrings.LookupString(25870122);
            this.topCenterRadio.Size = new System.Drawing.Size(10, 9);
            this.topCenterRadio.TabIndex = 2;
            this.topCenterRadio.Tag = ResourceStrings.LookupString(25862542);
            this.topCenterRadio.UseVisualStyleBackColor = false;
            this.topCenterRadio.CheckedChanged += new System.EventHandler(this.alignmentRadio_CheckedChanged);
            this.topCenterRadio.Click += new System.EventHandler(this.alignmentRadio_Click);
            // 
            // topLeftRadio
            // 
            this.topLeftRadio.Appearance = System.Windows.Forms.Appearance.Button;
            this.topLeftRadio.BackColor = System.Drawing.SystemColors.ControlDark;
            this.topLeftRadio.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this.topLeftRadio.FlatAppearance.BorderSize = 0;
            this.topLeftRadio.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.topLeftRadio.ForeColor = System.Drawing.SystemColors.Control;
            this.topLeftRadio.Location = new System.Drawing.Point(28, 21);
            this.topLeftRadio.Name = ResourceStrings.LookupString(25870137);
            this.topLeftRadio.Size = new System.Drawing.Size(10, 9);
            this.topLeftRadio.TabIndex = 1;
            this.topLeftRadio.Tag = ResourceStrings.LookupString(25862550);
            this.topLeftRadio.UseVisualStyleBackColor = false;
            this.topLeftRadio.CheckedChanged += new System.EventHandler(this.alignmentRadio_CheckedChanged);
            this.topLeftRadio.Click += new System.EventHandler(this.alignmentRadio_Click);
            // 
            // previewGroupBox
            // 
            this.previewGroupBox.Controls.Add(this.previewLabel);
            this.previewGroupBox.Location = new System.Drawing.Point(32, 18);
            this.previewGroupBox.Name = ResourceStrings.LookupString(25862558);
            this.previewGroupBox.Size = new System.Drawing.Size(113, 52);
            this.previewGroupBox.TabIndex = 0;
            this.previewGroupBox.TabStop = false;
            // 
            // previewLabel
            // 
            this.previewLabel.AutoSize = true;
            this.previewLabel.BackColor = System.Drawing.Color.Transparent;
            this.previewLabel.Enabled = false;
            this.previewLabel.Font = new System.Drawing.Font(ResourceStrings.LookupString(25869915), 40F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.previewLabel.ForeColor = System.Drawing.SystemColors.GrayText;
            this.previewLabel.Location = new System.Drawing.Point(-4, 0);
            this.previewLabel.Name = ResourceStrings.LookupString(25869108);
            this.previewLabel.Size = new System.Drawing.Size(122, 61);
            this.previewLabel.TabIndex = 4;
            this.previewLabel.Text = ResourceStrings.LookupString(25862510);
            // 
            // DynTextTool
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(202, 223);
            this.Controls.Add(this.alignmentGroupBox);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.fontGroupBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = ResourceStrings.LookupString(25862513);
            this.Text = ResourceStrings.LookupString(25862467);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DynTextTool_FormClosed);
            this.Load += new System.EventHandler(this.DynTextTool_Load);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DynTextTool_HelpRequested);
            ((System.ComponentModel.ISupportInitialize)(this.heightUpDown)).EndInit();
            this.fontGroupBox.ResumeLayout(false);
            this.fontGroupBox.PerformLayout();
            this.alignmentGroupBox.ResumeLayout(false);
            this.previewGroupBox.ResumeLayout(false);
            this.previewGroupBox.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
