/*
 * Copies the selected data-set entities into the VeCAD drawing control for editing, and turns the
 * control's progress, measure and prompt events into status-bar updates. The modify-shapes menu
 * handler first removes hierarchy if the user agrees, then opens a template drawing, rebuilds
 * layers, lines, arcs and text through ImportShapesFromToolShop and shows the form modally. The
 * accept button hands the drawing to ExportShapesToToolShop only when it holds entities.
 * IsExplodingNeeded and ExplodeShapes walk the drawing's selection list to find and break apart
 * entities other than lines, plain arcs and text. CreateEllipse turns an ellipse into a list of
 * straight 3D segments.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using ArtCad.Properties;

using CaldaRen;

using ArtDataSet;

using ArtDisplay;

using CydeDor;

using ArtMessageBox;
using Microsoft.Win32;
using SettingsData;

namespace ArtCad
{
    public partial class FormArtCad : Form
    {
        /// <summary>
        /// Does nothing but show a message unless the data set exists and has at least one selected
        /// entity.
        /// </summary>
        private void modifyShapesToolStripMenuItem_Click(object sender, EventArgs e)
        {

            if (m_pdataSet != null && m_pdataSet.SelectedCount > 0)
            {
                // If the selection can't be edited with its hierarchy, the user must confirm;
                // answering No returns before any state changes. The parent's public instance
                // Execute method is found by reflection on its runtime type and given a command
                // string; if no such method exists, the hierarchy removal is skipped without
                // notice.
                if (!m_pdataSet.IsSelectionValidForOperation(EntityOperationType.ModifyShapesWithHierarchy))
                {
                    if (ArtMessageBox.MessageBoxEx.Show("Proceeding to modify shapes will remove hierarchy." + Environment.NewLine + Environment.NewLine +
                        "Are you sure you want to continue?", "ToolShop", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return;


                    Type artKaddType = Globals.MdiParent.GetType();
                    var executeMethod = artKaddType.GetMethod("Execute", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod);
                    if (executeMethod != null)
                    {
                        executeMethod.Invoke(Globals.MdiParent, new object[] { "TRANSFORM:REMOVEHIERARCHY\r\n" });
                    }

                }

                // The flag is read again on accept, where it is passed to ExportShapesToToolShop.
                ModifyShapes = true;

                // The template is opened before the import, which then purges it and deletes its
                // layers, so the drawing starts from the template's settings.
                VeCAD.FileOpen(Globals.GetFullPath("ArtCAD.vec"));
                ImportShapesFromToolShop();

                // Blocks until the accept or exit button closes the form.
                this.ShowDialog();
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
            // Keeps the control's command window the same size as the strip that hosts it.
            VeCAD.CWResize(0, 0, commandToolStrip.Width, commandToolStrip.Height);
        }

        private void VeCAD_MouseMoveEvent(object sender, AxVECAD_OCXLib._DVecadEvents_MouseMoveEvent e)
        {
            // Only stores the latest drawing coordinates; the timer is switched on at the first
            // move and left running.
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
            // Step 0 starts the progress bar, step 1 reports a percent and step 2 hides it.
            // DoEvents after each change lets the status bar repaint while the control is still
            // busy. e.percent must stay within 0..100, since ProgressBar.Value throws outside
            // Minimum..Maximum.
            switch (e.step)
            {
                case 0:
                    mainStatusLabel0.Text = "Regeneration...";
                    mainStatusProgressBar.Minimum = 0;
                    mainStatusProgressBar.Maximum = 100;
                    mainStatusProgressBar.Value = 0;
                    mainStatusProgressBar.Visible = true;
                    Application.DoEvents();
                    break;
                case 1:
                    mainStatusProgressBar.Value = e.percent;
                    Application.DoEvents();
                    break;
                case 2:
                    mainStatusProgressBar.Visible = false;
                    Application.DoEvents();
                    break;
            }

        }

        private void VeCAD_LoadSave(object sender, AxVECAD_OCXLib._DVecadEvents_LoadSaveEvent e)
        {
            switch (e.step)
            {
                case 0:
                    // Mode 0 means loading; any other mode is shown as saving.
                    mainStatusLabel0.Text = e.mode == 0 ? "Loading..." : "Saving...";
                    mainStatusProgressBar.Minimum = 0;
                    mainStatusProgressBar.Maximum = 100;
                    mainStatusProgressBar.Value = 0;
                    mainStatusProgressBar.Visible = true;
                    Application.DoEvents();
                    break;
                case 1:
                    mainStatusProgressBar.Value = e.percent;
                    Application.DoEvents();
                    break;
                case 2:
                    mainStatusProgressBar.Visible = false;
                    Application.DoEvents();

                    // Only a finished save adds the file name to the recent list; loads are not
                    // added.
                    if (e.mode == 1)
                    {
                        string fn = VeCAD.GetFileName();
                        VeCAD.RecentAdd(fn);
                    }

                    break;
            }

        }

        private void VeCAD_Distance(object sender, AxVECAD_OCXLib._DVecadEvents_DistanceEvent e)
        {
            string text = "";
            // Steps 1 and 2 show distance and deltas to three decimals; for points (0,0) and (3,4)
            // with a reported distance of 5, the label reads "Distance: 5.000 dX=3.000 dY=4.000".
            // Step 3 and any unlisted step write the empty string.
            switch (e.step)
            {
                case 0:
                    text = "Measure Distance";
                    break;
                case 1:
                case 2:
                    text = String.Format("Distance: {0:F3}   dX={1:F3}  dY={2:F3} ", e.dist, (e.x2 - e.x1), (e.y2 - e.y1));
                    break;
                case 3:
                    text = "";
                    break;
            }
            mainStatusLabel2.Text = text;
            Application.DoEvents();
        }

        private void VeCAD_Area(object sender, AxVECAD_OCXLib._DVecadEvents_AreaEvent e)
        {
            string text = "";
            // Step 2 has no assignment, so like step 3 it writes the empty initial text and clears
            // the label.
            switch (e.step)
            {
                case 0:
                    text = "Measure Area";
                    break;
                case 1:
                    text = String.Format("Area: Last: {0:F3}  Total: {1:F3}         ", e.areaLast, e.areaTotal);
                    break;
                case 2:
                    break;
                case 3:
                    text = "";
                    break;
            }
            mainStatusLabel2.Text = text;
            Application.DoEvents();
        }

        private void VeCAD_Prompt(object sender, AxVECAD_OCXLib._DVecadEvents_PromptEvent e)
        {
            mainStatusLabel2.Text = e.text;
            Application.DoEvents();
        }

        private void VeCAD_SelPage(object sender, AxVECAD_OCXLib._DVecadEvents_SelPageEvent e)
        {
            // Stores a copy of the page name the control reports.
            pageName = String.Copy(e.pageName);
        }

        private void acceptToolStripButton_Click(object sender, EventArgs e)
        {
            // An empty drawing closes the form without exporting anything.
            if (VeCAD.CountEntities() > 0)
            {
                ExportShapesToToolShop(ModifyShapes);
            }
            forceClose = true;
            Close();
        }

        private void exitToolStripButton_Click(object sender, EventArgs e)
        {
            forceClose = true;
            Close();
        }

        private void objectSnaptbToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            snapToolStrip.Visible = objectSnaptbToolStripMenuItem.Checked;
        }

        private void ImportShapesFromToolShop()
        {
            // Every coordinate, radius and text height sent to the control below is multiplied by
            // this unit scale.
            scale = Units.FindUnitScale(Globals.UIUnits);

            // Both lists are rebuilt from scratch so they describe only this import.
            toolShopEntities.Clear();
            toolShopLayers.Clear();

            VeCAD.Purge(1);
            // Existing layers are deleted one by one, then a second purge and zoom run before any
            // entity is added.
            int ptrLayer = VeCAD.GetFirstLayer();
            while (ptrLayer != 0)
            {
                VeCAD.DeleteLayer(ptrLayer);
                ptrLayer = VeCAD.GetNextLayer(ptrLayer);
            }

            VeCAD.Purge(3);
            VeCAD.Execute(CadApi.CAD_CMD_ZOOM_EXT);

            string layerName = "";
            int layerID = 0;
            foreach (Entity entity in m_pdataSet.Selection)
            {
                // A null or empty layer name maps to the default layer, so each entity lands on a
                // named layer.
                layerName = entity.Layer != null && entity.Layer.Length > 0 ? entity.Layer : Globals.DefaultLayer;
                ptrLayer = VeCAD.GetLayerByName(layerName);
                // A layer is created the first time an entity uses it. Lock and visibility are
                // copied from the data set's LayerSet when it has an entry for that name;
                // otherwise the values passed to AddLayer stay.
                if (ptrLayer == 0)
                {
                    ptrLayer = VeCAD.AddLayer(layerName, 7, 0, -3);
                    if (m_pdataSet.LayerSet.ContainsKey(layerName))
                    {
                        VeCAD.LayerPutLock(ptrLayer, m_pdataSet.LayerSet[layerName].Locked ? 1 : 0);
                        VeCAD.LayerPutVisible(ptrLayer, m_pdataSet.LayerSet[layerName].Visible ? 1 : 0);
                    }
                }
                layerID = VeCAD.LayerGetID(ptrLayer);
                if (typeof(SimpleText).IsInstanceOfType(entity))
                {
                    bool b = false, i = false, u = false;
                    String postfix = "";
                    SimpleText textEntity = (SimpleText)entity;
                    String ttfName = textEntity.FontName;
                    {
                        // The suffix is built in the fixed order B, I, U; a bold italic "Arial"
                        // gives ttfName "Arial BI" and the font file "Arial BI.vcf".
                        if ((textEntity.FontStyle & FontStyle.Bold) == FontStyle.Bold)
                        {
                            b = true;
                            postfix += "B";
                        }

                        if ((textEntity.FontStyle & FontStyle.Italic) == FontStyle.Italic)
                        {
                            i = true;
                            postfix += "I";
                        }

                        if ((textEntity.FontStyle & FontStyle.Underline) == FontStyle.Underline)
                        {
                            u = true;
                            postfix += "U";
                        }

                        if (postfix.Length > 0)
                        {
                            ttfName = ttfName + " " + postfix;
                        }
                    }

                    // The text is added at the scaled base point, then gets its angle, scaled
                    // height and layer.
                    int textID = VeCAD.AddText(textEntity.Text, textEntity.BaseLocation.X * scale, textEntity.BaseLocation.Y * scale, 0);
                    VeCAD.TextPutAngle(textID, textEntity.Angle);
                    VeCAD.TextPutHeight(textID, textEntity.Height * scale);
                    VeCAD.EntityPutLayerID(textID, layerID);
                    // A stored style ID that still exists in the drawing is reused, and its flags,
                    // height, font and oblique angle are overwritten from the entity.
                    if (textEntity.ArtCadStyleID != 0 && VeCAD.GetTStyleByID(textEntity.ArtCadStyleID) != 0)
                    {
                        int tstyleID = VeCAD.GetTStyleByID(textEntity.ArtCadStyleID);
                        VeCAD.TStylePutBold(tstyleID, b ? 1 : 0);
                        VeCAD.TStylePutItalic(tstyleID, i ? 1 : 0);
                        VeCAD.TStylePutUnderline(tstyleID, u ? 1 : 0);
                        VeCAD.TStylePutHeight(tstyleID, textEntity.Height);
                        VeCAD.TStylePutFont(tstyleID, ttfName + ".vcf");
                        VeCAD.TStylePutTTFName(tstyleID, textEntity.FontName);
                        VeCAD.TStylePutOblique(tstyleID, textEntity.ObliqueAngle);

                        VeCAD.TextPutStyleID(textID, textEntity.ArtCadStyleID);
                    }
                    else
                    {
                        // Otherwise the TrueType font is converted to a VCF file named after
                        // ttfName, and a style of that name is found or added. If the conversion
                        // fails, the text keeps whatever style it was created with.
                        if (VeCAD.SaveTTF2VCF(textEntity.FontName, b, i, u, ttfName) == true)
                        {
                            int tsID = VeCAD.GetTStyleByName(ttfName);
                            if (tsID == 0)
                            {
                                tsID = VeCAD.AddTStyle(ttfName, ttfName + ".vcf");
                            }
                            if (tsID != 0)
                            {
                                VeCAD.TStylePutBold(tsID, b ? 1 : 0);
                                VeCAD.TStylePutItalic(tsID, i ? 1 : 0);
                                VeCAD.TStylePutUnderline(tsID, u ? 1 : 0);
                                VeCAD.TStylePutHeight(tsID, textEntity.Height);
                                VeCAD.TStylePutOblique(tsID, textEntity.ObliqueAngle);
                                VeCAD.TStylePutFont(tsID, ttfName + ".vcf");
                                VeCAD.TStylePutTTFName(tsID, textEntity.FontName);

                                // tsID is a style handle, while TextPutStyleID takes a style ID,
                                // so the ID is read back with TStyleGetID.
                                VeCAD.TextPutStyleID(textID, VeCAD.TStyleGetID(tsID));
                            }
                        }
                    }

                }
                else
                {
                    int shapeID = 0;
                    // Each line segment becomes a line with scaled ends and Z values. Each arc
                    // becomes an arc with a scaled centre and radius, plus start and included
                    // angles in degrees. Any other segment type is skipped.
                    foreach (DSegment2D seg in entity.Segments)
                    {
                        if (typeof(DLine2D).IsInstanceOfType(seg) || typeof(DLine3D).IsInstanceOfType(seg))
                        {
                            DLine2D line = (DLine2D)seg;
                            shapeID = VeCAD.AddLine(line.P1.X * scale, line.P1.Y * scale, line.Z1 * scale, line.P2.X * scale, line.P2.Y * scale, line.Z2 * scale);
                            VeCAD.EntityPutLayerID(shapeID, layerID);
                        }
                        else
                        {
                            if (typeof(DArc2D).IsInstanceOfType(seg) || typeof(DArc3D).IsInstanceOfType(seg))
                            {
                                DArc2D arc = (DArc2D)seg;
                                shapeID = VeCAD.AddArc(arc.Centre.X * scale, arc.Centre.Y * scale, arc.Z1 * scale, arc.Radius * scale, arc.StartAngleInDegrees, arc.IncludedAngleInDegrees);
                                VeCAD.EntityPutLayerID(shapeID, layerID);
                            }
                        }

                    }


                }
                // Every selected entity is recorded, including text and entities whose segments
                // produced nothing.
                toolShopEntities.Add(entity);

                if (!toolShopLayers.Contains(layerName))
                {
                    toolShopLayers.Add(layerName);
                }

            }

            VeCAD.Update();

            // Zooming after Update fits the view to the geometry just added.
            VeCAD.Execute(CadApi.CAD_CMD_ZOOM_EXT);
        }

        private void ExplodeShapes()
        {
            // The selection list is walked from SelGetFirstPtr until a zero pointer.
            VeCAD.SelectEntity(0, 1);
            int ptr = VeCAD.SelGetFirstPtr();

            int id = 0;
            int type = 0;

            // IDs are collected first and exploded only after the walk, because exploding clears
            // and changes the selection being walked.
            List<int> IDs = new List<int>();

            while (ptr != 0)
            {
                id = VeCAD.GetEntityByPtr(ptr);
                type = VeCAD.EntityGetType(id);
                if (type == CadApi.CAD_ENT_LINE)
                {
                    ptr = VeCAD.SelGetNextPtr(ptr);
                    continue;
                }
                if (type == CadApi.CAD_ENT_ARC)
                {
                    // Only arcs of type CAD_ARC are kept; any other arc type falls through and is
                    // exploded.
                    if (VeCAD.ArcGetType(id) == CadApi.CAD_ARC)
                    {
                        ptr = VeCAD.SelGetNextPtr(ptr);
                        continue;
                    }
                }
                else
                {
                    if (type == CadApi.CAD_ENT_TEXT || type == CadApi.CAD_ENT_MTEXT)
                    {

                        // Text and multiline text are kept whole, and each ID is recorded once in
                        // artCadTextEntities.
                        if (!artCadTextEntities.Contains(id)) artCadTextEntities.Add(id);
                        ptr = VeCAD.SelGetNextPtr(ptr);
                        continue;
                    }
                }
                IDs.Add(id);
                ptr = VeCAD.SelGetNextPtr(ptr);

            }
            // Each entity is selected alone and exploded, then the original is erased so only its
            // pieces remain.
            foreach (int entityID in IDs)
            {
                VeCAD.SelClear();
                VeCAD.SelectEntity(entityID, 1);
                VeCAD.SelExplode();
                VeCAD.EntityErase(entityID, 1);
            }

        }

        /// <summary>
        /// Returns true at the first polyline, non-plain arc, shape, dimension, hatch, multiline or
        /// rectangle. Lines, text and any other type keep the scan going, and an empty walk returns
        /// false.
        /// </summary>
        private bool IsExplodingNeeded()
        {
            VeCAD.SelectEntity(0, 1);
            int ptr = VeCAD.SelGetFirstPtr();

            int id = 0;
            int type = 0;
            while (ptr != 0)
            {
                id = VeCAD.GetEntityByPtr(ptr);
                type = VeCAD.EntityGetType(id);
                if (type == CadApi.CAD_ENT_POLYLINE)
                {
                    return true;
                }
                if (type == CadApi.CAD_ENT_ARC)
                {
                    if (VeCAD.ArcGetType(id) != CadApi.CAD_ARC)
                    {
                        return true;
                    }
                }
                else
                {
                    if (type == CadApi.CAD_ENT_TEXT || type == CadApi.CAD_ENT_MTEXT)
                    {
                        ptr = VeCAD.SelGetNextPtr(ptr);
                        continue;
                    }
                    else if (type == CadApi.CAD_ENT_SHAPE)
                    {
                        return true;
                    }
                    else if (type == CadApi.CAD_ENT_DIM)
                    {
                        return true;
                    }
                    else if (type == CadApi.CAD_ENT_HATCH)
                    {
                        return true;
                    }
                    else if (type == CadApi.CAD_ENT_MLINE)
                    {
                        return true;
                    }
                    else if (type == CadApi.CAD_ENT_RECT)
                    {
                        return true;
                    }

                }
                ptr = VeCAD.SelGetNextPtr(ptr);

            }

            return false;

        }
        /// <summary>
        /// A temporary ellipse is added, exploded and erased. The vertices of each resulting
        /// polyline are then joined into DLine3D segments in order.
        /// </summary>
        public List<DSegment2D> CreateEllipse(double x, double y, double z, double Rh, double Rv, double Angle)
        {

            int index = 0;
            List<DSegment2D> segments = new List<DSegment2D>();

            double x1 = 0.0, y1 = 0.0, z1 = 0.0;
            double x2 = 0.0, y2 = 0.0, z2 = 0.0;


            int ellipse = VeCAD.AddEllipse(x, y, z, Rh, Rv, Angle);
            int pl = 0;

            int explodedNo = 0;
            int plinesNo = 0;
            VeCAD.EntityExplode(ellipse, ref explodedNo, ref plinesNo);
            VeCAD.EntityErase(ellipse, 1);

            for (int ei = 0; ei < explodedNo; ei++)
            {
                // The exploded entities are looked up as consecutive IDs starting at plinesNo, and
                // any ID that yields no entity is skipped.
                pl = VeCAD.GetEntityByID(plinesNo + ei);
                if (pl == 0)
                {
                    continue;
                }
                int verts = VeCAD.PlineGetNumVers(pl);
                // Per polyline, the first vertex only seeds the start point, so n vertices give
                // n-1 segments (5 give 4). No segment joins the end of one polyline to the start
                // of the next.
                bool firstOne = true;
                index = 0;

                for (int ii = 0; ii < verts; ii++)
                {
                    VeCAD.PlineGetVer(pl, index, ref x2, ref y2, ref z2);
                    index++;
                    if (firstOne)
                    {
                        firstOne = false;
                        x1 = x2;
                        y1 = y2;
                        z1 = z2;
                        continue;
                    }
                    segments.Add(new DLine3D(x1, y1, z1, x2, y2, z2));
                    x1 = x2;
                    y1 = y2;
                    z1 = z2;

                }

            }
            return segments;

        }


    }
}
