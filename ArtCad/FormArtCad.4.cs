/*
 * Hosts a VeCAD drawing control in a form for editing the shapes selected in the data set. The
 * modify-shapes menu command copies that selection into the drawing by clearing it, re-creating
 * layers and text styles, and adding text, lines and arcs scaled to the UI unit. It then shows
 * this form modally, and the accept button passes ModifyShapes to ExportShapesToToolShop when the
 * drawing holds entities. Control events for regeneration, load/save, distance, area and prompts
 * are mirrored into the status label and progress bar, with DoEvents so they repaint during the
 * work. ExplodeShapes and IsExplodingNeeded walk the control's selection by entity type, and
 * CreateEllipse turns an ellipse into straight segments.
 */
using System;
using System.Collections.Generic;


using System.Drawing;
using System.Windows.Forms;

using ArtxmlDS = ArtDataSet.ArtTSDataBase;
using BitLib = CaldaRen.Bitwise;

namespace ArtCad
{
    public partial class FormArtCad : Form
    {
        #region Class Implementation
        /// <summary>
        /// Needs a non-empty selection. If the selection is not valid for a blend, the user must
        /// confirm before a hierarchy-removal command is sent to the MDI parent. After that the
        /// drawing file is opened, the selection is imported and the form is shown modally.
        /// </summary>
        private void modifyShapesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if ((m_pdataSet != null) && (m_pdataSet.SelectedCount > 0))
            {
                if (!m_pdataSet.IsSelectionValidForOperation(ArtDataSet.EntityOperationType.Blend))
                {
                    DialogResult result = DialogResult.Yes;

                    result = (DialogResult)ArtMessageBox.MessageBoxEx.Show("Proceeding to modify shapes will remove combined state." + Environment.NewLine + Environment.NewLine + "Are you sure you want to continue?", "ToolShop", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    // Answering No leaves the selection and its combined state untouched and opens
                    // nothing.
                    if (result == DialogResult.No) return;

                    var type = SettingsData.Globals.MdiParent.GetType();
                    // Execute is looked up by reflection on the parent's runtime type. If no
                    // public instance method of that name exists, the command is skipped silently
                    // and the import still goes ahead.
                    var method = type.GetMethod("Execute", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod);
                    if (method != null)
                        method.Invoke(SettingsData.Globals.MdiParent, new object[] { "TRANSFORM:REMOVEHIERARCHY\r\n" });
                }

                // Set before ShowDialog because acceptToolStripButton_Click passes this flag to
                // ExportShapesToToolShop.
                ModifyShapes = true;
                // The file is opened before the import, which then purges entities and deletes
                // layers from whatever the file loaded.
                VeCAD.FileOpen(SettingsData.Globals.GetFullPath("ArtCAD.vec"));
                ImportShapesFromToolShop();
                ShowDialog();
            }
            else
            {
                ArtMessageBox.MessageBoxEx.Show("No items selected!", "Modify shapes", MessageBoxButtons.OK);
            }
        }

        private void modifyToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            editToolStrip.Visible = modifyToolStripMenuItem.Checked;
        }

        private void commandToolStrip_Resize(object sender, EventArgs e)
        {
            // Keeps the control's command window filling the tool strip whenever the strip changes
            // size.
            VeCAD.CWResize(0, 0, commandToolStrip.Width, commandToolStrip.Height);
        }

        private void VeCAD_MouseMoveEvent(object sender, AxVECAD_OCXLib._DVecadEvents_MouseMoveEvent e)
        {
            // Only stores the drawing-space position. The timer is switched on at the first move
            // and stays enabled; this handler never turns it off.
            if (!mouseCoordinateUpdateTimer.Enabled) mouseCoordinateUpdateTimer.Enabled = true;
            xMousePos = e.xdwg;
            yMousePos = e.ydwg;
            zMousePos = e.zdwg;
        }

        private void VeCAD_MouseDblClk(object sender, AxVECAD_OCXLib._DVecadEvents_MouseDblClkEvent e)
        {
        }

        private void VeCAD_RegenEvent(object sender, AxVECAD_OCXLib._DVecadEvents_RegenEvent e)
        {
            // START resets the bar to 0–100 and shows it, RUN copies the percentage, and END hides
            // it. e.percent must stay within 0–100, otherwise ProgressBar.Value throws. DoEvents
            // lets the label and bar repaint while the control is busy.
            switch (e.step)
            {
                case (int)VECAD_LIBRARY.RegenEvents.REGEN_START:
                    mainStatusLabel0.Text = ("Regeneration...");
                    mainStatusProgressBar.Minimum = 0;
                    mainStatusProgressBar.Maximum = 100;
                    mainStatusProgressBar.Value = 0;
                    mainStatusProgressBar.Visible = true;
                    System.Windows.Forms.Application.DoEvents();
                    break;
                case (int)VECAD_LIBRARY.RegenEvents.REGEN_RUN:
                    mainStatusProgressBar.Value = e.percent;
                    System.Windows.Forms.Application.DoEvents();
                    break;
                case (int)VECAD_LIBRARY.RegenEvents.REGEN_END:
                    mainStatusProgressBar.Visible = false;
                    System.Windows.Forms.Application.DoEvents();
                    break;
            }
        }

        private void VeCAD_LoadSave(object sender, AxVECAD_OCXLib._DVecadEvents_LoadSaveEvent e)
        {
            switch (e.step)
            {
                case (int)VECAD_LIBRARY.LoadSaveEvents.LS_START:
                    // Mode 0 is shown as loading; any other mode is shown as saving.
                    mainStatusLabel0.Text = (e.mode == 0) ? ("Loading...") : ("Saving...");
                    mainStatusProgressBar.Minimum = 0;
                    mainStatusProgressBar.Maximum = 100;
                    mainStatusProgressBar.Value = 0;
                    mainStatusProgressBar.Visible = true;
                    System.Windows.Forms.Application.DoEvents();
                    break;
                case (int)VECAD_LIBRARY.LoadSaveEvents.LS_RUN:
                    mainStatusProgressBar.Value = e.percent;
                    System.Windows.Forms.Application.DoEvents();
                    break;
                case (int)VECAD_LIBRARY.LoadSaveEvents.LS_END:
                    mainStatusProgressBar.Visible = false;
                    System.Windows.Forms.Application.DoEvents();

                    // Only a finished save adds the control's current file name to the recent
                    // list; loads do not.
                    if (e.mode == (int)VECAD_LIBRARY.LoadSaveModes.LS_SAVE)
                    {
                        string name = VeCAD.GetFileName();
                        VeCAD.RecentAdd(name);
                    }

                    break;
            }
        }

        private void VeCAD_Distance(object sender, AxVECAD_OCXLib._DVecadEvents_DistanceEvent e)
        {
            string s = "";
            // Any step not listed leaves s empty, so the label is cleared.
            switch (e.step)
            {
                case (int)VECAD_LIBRARY.DistEvents.DIST_START:
                    s = ("Measure Distance");
                    break;
                case (int)VECAD_LIBRARY.DistEvents.DIST_ACTIVE:
                case (int)VECAD_LIBRARY.DistEvents.DIST_UPDATE:
                    // For example, with x1=1, y1=2, x2=4, y2=6 and e.dist 5, the label reads
                    // "Distance: 5.000   dX=3.000  dY=4.000".
                    s = (string.Format("Distance: {0:F3}   dX={1:F3}  dY={2:F3} ", e.dist, e.x2 - e.x1, e.y2 - e.y1));
                    break;
                case (int)VECAD_LIBRARY.DistEvents.DIST_END:
                    s = ("");
                    break;
            }
            mainStatusLabel2.Text = (s);
            System.Windows.Forms.Application.DoEvents();
        }

        private void VeCAD_Area(object sender, AxVECAD_OCXLib._DVecadEvents_AreaEvent e)
        {
            string s = "";
            switch (e.step)
            {
                case (int)VECAD_LIBRARY.AreaEvents.AREA_START:
                    s = ("Measure Area");
                    break;
                case (int)VECAD_LIBRARY.AreaEvents.AREA_UPDATE:
                    s = (string.Format("Area: Last: {0:F3}  Total: {1:F3}         ", e.areaLast, e.areaTotal));
                    break;
                // No text is set for this step, so the label is cleared rather than left at the
                // last area.
                case (int)VECAD_LIBRARY.AreaEvents.AREA_UPDATE2:
                    break;
                case (int)VECAD_LIBRARY.AreaEvents.AREA_END:
                    s = ("");
                    break;
            }
            mainStatusLabel2.Text = (s);
            System.Windows.Forms.Application.DoEvents();
        }

        private void VeCAD_Prompt(object sender, AxVECAD_OCXLib._DVecadEvents_PromptEvent e)
        {
            mainStatusLabel2.Text = (e.text);
            System.Windows.Forms.Application.DoEvents();
        }

        private void VeCAD_SelPage(object sender, AxVECAD_OCXLib._DVecadEvents_SelPageEvent e)
        {
            // Remembers the page the control reports as selected.
            pageName = string.Copy(e.pageName);
        }

        private void acceptToolStripButton_Click(object sender, EventArgs e)
        {
            // An empty drawing skips the export, but the form still closes.
            if (VeCAD.CountEntities() > 0)
            {
                ExportShapesToToolShop(ModifyShapes);
            }

            // forceClose is set before Close on both the accept and the exit paths.
            forceClose = true;
            this.Close();
        }

        private void exitToolStripButton_Click(object sender, EventArgs e)
        {
            forceClose = true;
            this.Close();
        }

        private void objectSnaptbToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            snapToolStrip.Visible = objectSnaptbToolStripMenuItem.Checked;
        }

        /// <summary>
        /// Rebuilds the drawing from m_pdataSet.Selection. It fills toolShopEntities with every
        /// selected entity and toolShopLayers with each distinct layer name. Text entities become
        /// VeCAD text with a matching text style. Other entities contribute their line and arc
        /// segments. Segments of any other type are dropped.
        /// </summary>
        private void ImportShapesFromToolShop()
        {
            // Every coordinate, radius and text height written below is multiplied by this unit
            // scale.
            scale = SettingsData.Units.FindUnitScale(SettingsData.Globals.UIUnits);

            // Both lists are rebuilt on each import, so they describe only the latest selection.
            toolShopEntities.Clear();
            toolShopLayers.Clear();

            // try to clear everything
            VeCAD.Purge(1);
            // Walks the layer chain and deletes each layer; the purge that follows clears whatever
            // remains.
            int ptr = VeCAD.GetFirstLayer();
            while (ptr != 0)
            {
                VeCAD.DeleteLayer(ptr);
                ptr = VeCAD.GetNextLayer(ptr);
            }
            VeCAD.Purge(3);
            VeCAD.Execute((short)VECAD_LIBRARY.KnownCommands.CMD_VIEW_ZOOM_ALL);

            string layer = "";
            int layerid = 0;

            foreach (ArtDataSet.Entity entity in m_pdataSet.Selection)
            {
                // A null or empty layer name falls back to the default layer, which is also the
                // name recorded in toolShopLayers.
                layer = entity.Layer != null && entity.Layer.Length > 0 ? entity.Layer : SettingsData.Globals.DefaultLayer;
                ptr = VeCAD.GetLayerByName(layer);
                // A layer is created only the first time its name is met, white and continuous.
                // Lock and visibility are copied only when the data set's layer table has that
                // name; otherwise the new layer keeps the control's defaults.
                if (ptr == 0)
                {
                    ptr = VeCAD.AddLayer(layer, (int)VECAD_LIBRARY.EnumColor.COL_WHITE, 0, (int)VECAD_LIBRARY.EnumLineType.LT__CONTINUOUS);
                    if (m_pdataSet.LayerSet.ContainsKey(layer))
                    {
                        VeCAD.LayerPutLock(ptr, m_pdataSet.LayerSet[layer].Locked ? 1 : 0);
                        VeCAD.LayerPutVisible(ptr, m_pdataSet.LayerSet[layer].Visible ? 1 : 0);
                    }
                }
                layerid = VeCAD.LayerGetID(ptr);

                if (typeof(ArtDataSet.SimpleText).IsInstanceOfType(entity))
                {
                    bool bold = false, italic = false, underline = false;
                    string s = "";
                    ArtDataSet.SimpleText txt = (ArtDataSet.SimpleText)entity;

                    string fontname = txt.FontName;

                    // Each style flag sets its bool and appends a letter. For example, Bold|Italic
                    // on font "Arial" gives s "BI" and fontname "Arial BI", which names the .vcf
                    // file and the style.
                    if ((txt.FontStyle & FontStyle.Bold) == FontStyle.Bold)
                    {
                        bold = true;
                        s += "B";
                    }

                    if ((txt.FontStyle & FontStyle.Italic) == FontStyle.Italic)
                    {
                        italic = true;
                        s += "I";
                    }

                    if ((txt.FontStyle & FontStyle.Underline) == FontStyle.Underline)
                    {
                        underline = true;
                        s += "U";
                    }
                    
                    if (s.Length > 0)
                        fontname += " " + s;

                    // The text is placed at its scaled base point with z fixed at 0; angle, height
                    // and layer are applied to the returned id.
                    int id = VeCAD.AddText(txt.Text, txt.BaseLocation.X * scale, txt.BaseLocation.Y * scale, (double)0);
                    VeCAD.TextPutAngle(id, txt.Angle);
                    VeCAD.TextPutHeight(id, (double)txt.Height * scale);
                    VeCAD.EntityPutLayerID(id, layerid);

                    // if tstyle rule does not exist create it, otherwise update
                    if (txt.ArtCadStyleID != 0 && (VeCAD.GetTStyleByID(txt.ArtCadStyleID) != 0))
                    {
                        // An existing style with the entity's stored ID is updated in place and
                        // reused, so no font conversion runs on this path.
                        int styleptr = VeCAD.GetTStyleByID(txt.ArtCadStyleID);
                        VeCAD.TStylePutBold(styleptr, bold ? 1 : 0);
                        VeCAD.TStylePutItalic(styleptr, italic ? 1 : 0);
                        VeCAD.TStylePutUnderline(styleptr, underline ? 1 : 0);
                        VeCAD.TStylePutHeight(styleptr, (double)txt.Height);
                        VeCAD.TStylePutFont(styleptr, fontname + ".vcf");
                        VeCAD.TStylePutTTFName(styleptr, ((ArtDataSet.SimpleText)entity).FontName);
                        VeCAD.TStylePutOblique(styleptr, txt.ObliqueAngle);
                        VeCAD.TextPutStyleID(id, (int)txt.ArtCadStyleID);
                    }
                    else
                    {
                        // Otherwise the TrueType font is converted to a .vcf named after fontname.
                        // If the conversion reports failure, the text keeps no style from this
                        // code. The style is found by name or added, then updated and assigned by
                        // its own ID.
                        if (Convert.ToBoolean(VeCAD.SaveTTF2VCF(((ArtDataSet.SimpleText)entity).FontName, Convert.ToSByte(bold), Convert.ToSByte(italic), Convert.ToSByte(underline), fontname)))
                        {
                            ptr = VeCAD.GetTStyleByName(fontname);
                            if (ptr == 0)
                            {
                                ptr = VeCAD.AddTStyle(fontname, fontname + ".vcf");
                            }

                            if (ptr != 0)
                            {
                                VeCAD.TStylePutBold(ptr, bold ? 1 : 0);
                                VeCAD.TStylePutItalic(ptr, italic ? 1 : 0);
                                VeCAD.TStylePutUnderline(ptr, underline ? 1 : 0);
                                VeCAD.TStylePutHeight(ptr, (double)txt.Height);
                                VeCAD.TStylePutOblique(ptr, ((ArtDataSet.SimpleText)entity).ObliqueAngle);
                                VeCAD.TStylePutFont(ptr, fontname + ".vcf");
                                VeCAD.TStylePutTTFName(ptr, ((ArtDataSet.SimpleText)entity).FontName);
                                VeCAD.TextPutStyleID(id, VeCAD.TStyleGetID(ptr));
                            }
                        }
                    }
                }
                else
                {
                    int id = 0;
                    // Only line and arc segments are copied. Line Z values come from Z1 and Z2,
                    // while an arc uses Z1 at its centre.
                    foreach (CydeDor.DSegment2D seg in entity.Segments)
                    {
                        if ((seg is CydeDor.DLine2D) || seg is CydeDor.DLine3D)
                        {
                            CydeDor.DLine2D line = (CydeDor.DLine2D)seg;
                            id = VeCAD.AddLine(line.P1.X * scale, line.P1.Y * scale, line.Z1 * scale, line.P2.X * scale, line.P2.Y * scale, line.Z2 * scale);
                            VeCAD.EntityPutLayerID(id, layerid);
                        }
                        else if (seg is CydeDor.DArc2D || seg is CydeDor.DArc3D)
                        {
                            CydeDor.DArc2D arc = (CydeDor.DArc2D)seg;
                            // The arc is given by its centre, radius, start angle and included
                            // angle in degrees; only the distances are scaled.
                            id = VeCAD.AddArc(arc.Centre.X * scale, arc.Centre.Y * scale, arc.Z1 * scale, arc.Radius * scale, arc.StartAngleInDegrees, arc.IncludedAngleInDegrees);
                            VeCAD.EntityPutLayerID(id, layerid);
                        }
                    }
                }

                // Every selected entity is recorded, including text whose style could not be
                // created, and each layer name is added once.
                toolShopEntities.Add(entity);
                if (!toolShopLayers.Contains(layer))
                    toolShopLayers.Add(layer);
            }
            // Refreshes the view and zooms to fit the imported geometry.
            VeCAD.Update();
            VeCAD.Execute((short)VECAD_LIBRARY.KnownCommands.CMD_VIEW_ZOOM_ALL);
        }

        /// <summary>
        /// Walks the selection made by SelectEntity(0, 1). Lines and standard arcs are left alone.
        /// Polyline IDs are added once to artCadTextEntities, and every other entity is queued.
        /// Each queued entity is then selected alone, exploded and erased.
        /// </summary>
        private void ExplodeShapes()
        {
            VeCAD.SelectEntity(0, 1);

            int ptr = VeCAD.SelGetFirstPtr();
            int id = 0, type = 0;

            // IDs are collected first because the explode loop clears and changes the selection
            // that this walk iterates over.
            List<int> explodable = new List<int>();

            while (ptr != 0)
            {
                id = VeCAD.GetEntityByPtr(ptr);
                type = VeCAD.EntityGetType(id);
                if (type == VECAD_LIBRARY.EntType.ENT_LINE)
                {
                    ptr = VeCAD.SelGetNextPtr(ptr);
                    continue;
                }
                
                if (type == VECAD_LIBRARY.EntType.ENT_ARC)
                {
                    // A non-standard arc falls through to the queue, while a standard arc is
                    // skipped.
                    if (VeCAD.ArcGetType(id) == VECAD_LIBRARY.ArcTypes.ARC_STD)
                    {
                        ptr = VeCAD.SelGetNextPtr(ptr);
                        continue;
                    }
                }
                else if (type == VECAD_LIBRARY.EntType.ENT_PLINE || type == VECAD_LIBRARY.EntType.ENT_3DPLINE)
                {
                    if (!artCadTextEntities.Contains(id))
                        artCadTextEntities.Add(id);
                    
                    ptr = VeCAD.SelGetNextPtr(ptr);
                    continue;
                }

                explodable.Add(id);
                ptr = VeCAD.SelGetNextPtr(ptr);
            }

            // Selecting only this entity means SelExplode acts on it alone. The original is erased
            // afterward so just its exploded pieces remain.
            foreach (int e in explodable)
            {
                VeCAD.SelClear();
                VeCAD.SelectEntity(e, 1);
                VeCAD.SelExplode();
                VeCAD.EntityErase(e, 1);
            }
        }

        /// <summary>
        /// Walks the same selection and returns true at the first BTEXT, ellipse, rectangle, donut,
        /// polygon, note or non-standard arc. Lines, polylines and any other types do not make it
        /// true, and an empty selection returns false.
        /// </summary>
        private bool IsExplodingNeeded()
        {
            VeCAD.SelectEntity(0, 1);

            int ptr = VeCAD.SelGetFirstPtr();
            int id = 0, type = 0;

            while (ptr != 0)
            {
                id = VeCAD.GetEntityByPtr(ptr);
                type = VeCAD.EntityGetType(id);
                // VecAD LINE is created from 2DLINE segment
                if (type == VECAD_LIBRARY.EntType.ENT_BTEXT)
                {
                    return true;
                }
                else if (type == VECAD_LIBRARY.EntType.ENT_ARC)
                {
                    if (VeCAD.ArcGetType(id) != VECAD_LIBRARY.ArcTypes.ARC_STD)
                    {
                        return true;
                    }
                }
                else if (type == VECAD_LIBRARY.EntType.ENT_PLINE || type == VECAD_LIBRARY.EntType.ENT_3DPLINE)
                {
                    // need to filter out Readout text (which is pline)
                    ptr = VeCAD.SelGetNextPtr(ptr);
                    continue;
                }
                else if (type == VECAD_LIBRARY.EntType.ENT_ELLIPSE)
                {
                    return true;
                }
                else if (type == VECAD_LIBRARY.EntType.ENT_RECT)
                {
                    return true;
                }
                else if (type == VECAD_LIBRARY.EntType.ENT_DONUT)
                {
                    return true;
                }
                else if (type == VECAD_LIBRARY.EntType.ENT_POLY)
                {
                    return true;
                }
                else if (type == VECAD_LIBRARY.EntType.ENT_NOTE)
                {
                    return true;
                }

                ptr = VeCAD.SelGetNextPtr(ptr);
            }

            return false;
        }

        /// <summary>
        /// Adds a temporary ellipse from the given drawing-unit values, explodes it and erases the
        /// ellipse. Each resulting polyline is read as 3D lines between consecutive vertices. For
        /// example, one polyline with 4 vertices yields 3 lines. Because first is reset for each
        /// polyline, no line ever joins the end of one polyline to the start of the next.
        /// </summary>
        public List<CydeDor.DSegment2D> CreateEllipse(double x, double y, double z, double Rh, double Rv, double Angle)
        {
            int step = 0;
            List<CydeDor.DSegment2D> points = new List<CydeDor.DSegment2D>();
            double xx = 0, yy = 0, zz = 0, xxnext = 0, yynext = 0, zznext = 0;

            int ptr = VeCAD.AddEllipse(x, y, z, Rh, Rv, Angle);
            int id = 0;

            int EntityCounter = 0;
            int AddressOfFirstEntity = 0;

            // EntityExplode reports how many entities it produced and the ID of the first; the
            // loop reads them as consecutive IDs.
            VeCAD.EntityExplode(ptr, out EntityCounter, out AddressOfFirstEntity);
            VeCAD.EntityErase(ptr, 1);

            for (int i = 0; i < EntityCounter; i++)
            {
                id = VeCAD.GetEntityByID(AddressOfFirstEntity + i);
                // An ID that does not resolve to an entity is skipped and adds no segments.
                if (id != 0)
                {
                    int pts = VeCAD.PlineGetNumVers(id);
                    bool first = true;

                    for (int ep = 0; ep < pts; ep++)
                    {
                        VeCAD.PlineGetVer(id, ep, ref xxnext, ref yynext, ref zznext);

                        step++;

                        if (first)
                        {
                            first = false;
                        }
                        else
                        {
                            // Uses the previous vertex held in xx, yy, zz and the vertex just read
                            // as the line's two ends.
                            points.Add(new CydeDor.DLine3D(xx, yy, zz, xxnext, yynext, zznext));
                        }

                        xx = xxnext;
                        yy = yynext;
                        zz = zznext;
                    }
                }
            }

            return points;
        }
        #endregion
    }
}
