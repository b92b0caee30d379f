/*
 * Converts the drawing held by the VeCAD canvas into entities in the shared dataset, and handles
 * the form's closing, view toggles and snap-mode controls. The export path runs in this order: the
 * selection is exploded into primitives, then every entity is selected. Lines, arcs and their
 * layer state are read into a segment list, and text is broken into outline segments. All of it is
 * added to the dataset while a change handler records the additions. Those records are then used
 * to assign sheet numbers and selection, and a series of string commands sent to the MDI parent
 * suspends and then refreshes the view. Closing the form can run that export, then clears the
 * canvas and saves navigator and other settings. The snap handlers keep a toolbar button and a
 * menu item in step and fold each choice into one shared snap bit mask.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using CaldaRen;
using ArtDataSet;
using ArtDisplay;
using CydeDor;
using DataTools;

using Qios.DevSuite.Components;

using SettingsData;

namespace ArtCad
{
	public partial class FormArtCad : Form
	{
        #region Private Methods
        /// <summary>
        /// Copies every canvas entity into the dataset, with coordinates scaled to millimeters.
        /// When modify is true, the previously exported ToolShop entities and layers are removed
        /// first so they are replaced rather than duplicated.
        /// </summary>
        private void ExportShapesToToolShop(bool modify)
        {
            // Sets the scale factor from the UI unit to millimeters, and every coordinate below is
            // multiplied by it. For example, with Inches a line end at x = 2 becomes 2 * 25.4 =
            // 50.8. Unknown unit types fall back to 1.0.
            switch (SettingsData.Globals.UIUnits)
            {
                case SettingsData.UnitType.Millimeters: scale = 1.0; break;
                case SettingsData.UnitType.Centimeters: scale = 10.0; break;
                case SettingsData.UnitType.Meters: scale = 1000.0; break;
                case SettingsData.UnitType.Microns: scale = 0.001; break;
                case SettingsData.UnitType.Inches: scale = 25.4; break;
                case SettingsData.UnitType.Feet: scale = 304.8; break;
                default: scale = 1.0; break;
            }

            // Explode the selections
            bool bLoop = true;
            // The text entity list is emptied before exploding so that only text found during this
            // export is converted by the text pass further down.
            artCadTextEntities.Clear();

            // Exploding repeats until IsExplodingNeeded reports nothing left to break down, so
            // nested blocks are fully reduced to primitives before they are read.
            while (bLoop)
            {
                ExplodeShapes();
                bLoop = IsExplodingNeeded();
            }

            // Selects every entity so that the SelGetFirstPtr/SelGetNextPtr walk below visits the
            // whole drawing, not just what the user had picked.
            VeCAD.SelectEntity(0, 1); // Select all

            // Display updates stay suspended until the matching SUSPENDUPDATEOFF command at the
            // end of this method, so the many adds below do not each repaint.
            _Execute.Invoke(SettingsData.Globals.MdiParent, new object[] { "VIEW:SUSPENDUPDATEON\r\n" });

            // Opens a multiple-undo span that DisableMutipleUndo closes near the end. The deletes,
            // layer changes and adds in between all happen inside it.
            m_pdataSet.EnableMutipleUndo();

            // Delete the old shapes and the new entities that are on the ToolShop layers
            // if the parts were modified.
            if (modify)
            {
                // Removes the entities produced by the earlier export before the new geometry is
                // added.
                foreach (ArtDataSet.Entity e in toolShopEntities)
				{
                    m_pdataSet.Delete(e);
				}
				// Only layers that still exist in the LayerSet are removed, so a name missing from
				// it is skipped without error.
				foreach (string layer in (this.toolShopLayers))
				{
					if (m_pdataSet.LayerSet.ContainsKey(layer))
					{
						m_pdataSet.LayerSet.Remove(layer);
					}
				}
            }

            // SaveChangeRecords is attached only while entities are being added and is detached
            // again after the adds. The changeRecords processed later therefore reflect this
            // export's additions.
            m_pdataSet.DataChanged += new EventHandler<DatabaseChangedEventArgs>(SaveChangeRecords);

            // Add the lines/arcs
            int nPtr = VeCAD.SelGetFirstPtr();
            // Each line or arc is paired with its layer name, and all of them are added to the
            // dataset in a single call after the text pass.
            int entity = 0;
            int nType = 0;
            List<KeyValuePair<DSegment2D, string>> lines = new List<KeyValuePair<DSegment2D, string>>();
            string layerName = "";
            int layerID = 0;
            int layerPtr = 0;
			// A selection pointer of 0 ends the walk, so an empty selection adds no segments.
			while (nPtr != 0)
			{
				entity = VeCAD.GetEntityByPtr(nPtr);
				
                // Add support for multi-layer
                layerID = VeCAD.EntityGetLayerID(entity);
                // A layer pointer of 0 means the layer was not found. In that case the layer step
                // is skipped and layerName keeps the value from the previous entity.
                layerPtr = VeCAD.GetLayerByID(layerID);
				
				// Fix PR: 6460 Always set the layer state for the multi-layer option
				if (layerPtr != 0)
				{
					layerName = VeCAD.LayerGetName(layerPtr);
					if (layerName != null && layerName.Length > 0)
					{
						// The lookup goes through FindKeyInCapital and the key it returns, so a
						// layer can match an existing entry whose name differs only in letter
						// case. A null result means no match was found and a new standard layer is
						// created.
						string sName = m_pdataSet.LayerSet.FindKeyInCapital(layerName);
						
						if (sName != null)
						{
							// A nonzero VeCAD flag is treated as true, which copies the canvas
							// layer's visibility and lock state onto the existing dataset layer.
							m_pdataSet.LayerSet[sName].Visible = VeCAD.LayerGetVisible(layerPtr) == 0 ? false : true;
							m_pdataSet.LayerSet[sName].Locked = VeCAD.LayerGetLock(layerPtr) == 0 ? false : true;
						}
						else
						{
							Layer ls = new Layer(layerName, LayerType.StandardLayer);
							

							m_pdataSet.LayerSet.Add(layerName, ls);
						}

					    if (SettingsData.Globals.IsATPLoaded)
					    {
                            // When ATP is loaded, the layer library is kept in step as well. The
                            // first matching row is used, or a row is added and looked up again so
                            // that its Visible and Locked flags can be set.
                            SettingsData.ToolShopDataSet.LayerLibraryRow[] lrRows = m_pdataSet.LayersLibrary.DataSetFindByLayer(layerName);
                            SettingsData.ToolShopDataSet.LayerLibraryRow lrLayer = null;
                            if (lrRows.Length > 0)
                            {
                                lrLayer = (SettingsData.ToolShopDataSet.LayerLibraryRow)lrRows[0];
                            }
                            else
                            {
                                Layer newLayer = new Layer(layerName, LayerType.StandardLayer);
                                m_pdataSet.LayersLibrary.DataSetAdd(newLayer);

                                lrRows = m_pdataSet.LayersLibrary.DataSetFindByLayer(layerName);
                                if (lrRows.Length > 0)
                                {
                                    lrLayer = (SettingsData.ToolShopDataSet.LayerLibraryRow)lrRows[0];
                                }
                            }
							
							lrLayer.Visible = VeCAD.LayerGetVisible(layerPtr) == 0 ? false : true;
							lrLayer.Locked = VeCAD.LayerGetLock(layerPtr) == 0 ? false : true;
                        }
					}
				}

                // Only lines and circular arcs are converted; any other entity type falls through
                // both cases and is ignored.
                nType = VeCAD.EntityGetType(entity);
                switch (nType)
                {
                    case VeCAD.VE_LINE: // Line
                        double x1 = 0, y1 = 0, z1 = 0;
                        double x2 = 0, y2 = 0, z2 = 0;

                        VeCAD.LineGetPoint1(entity, ref x1, ref y1, ref z1);
                        VeCAD.LineGetPoint2(entity, ref x2, ref y2, ref z2);

                        // Both endpoints keep their Z value, scaled the same way as X and Y.
                        DLine3D line
                            = new DLine3D(new DPoint3D(x1 * scale, y1 * scale, z1 * scale),
                                          new DPoint3D(x2 * scale, y2 * scale, z2 * scale));

                        // Add line
                        lines.Add(new KeyValuePair<DSegment2D, string>(line, layerName));
                        break;
                    // Only arcs of type VE_ARCCIRCLE are added, and every other arc type is
                    // dropped. VeCAD angles are in degrees and are converted to radians, so a 90
                    // degree sweep becomes 90 / 180 * π = π/2.
                    case VeCAD.VE_ARC: // Arc
                        int arcType = VeCAD.ArcGetType(entity);

                        if (arcType == VeCAD.VE_ARCCIRCLE)
                        {
                            // Arc 
                            DArc3D arc
                                = new DArc3D(new DPoint2D(VeCAD.ArcGetCenterX(entity) * scale,
                                                          VeCAD.ArcGetCenterY(entity) * scale),
                                             VeCAD.ArcGetRadius(entity) * scale,
                                             VeCAD.ArcGetStartAngle(entity) / 180.0 * Math.PI,
                                             VeCAD.ArcGetAngle(entity) / 180.0 * Math.PI,
                                             VeCAD.ArcGetCenterZ(entity) * scale);

                            // Add arc
                            lines.Add(new KeyValuePair<DSegment2D, string>(arc, layerName));
                        }
                        break;
                }

				// Moves to the next selected entity. This call must run for every entity,
				// including ones that were not converted, or the loop would not advance.
				nPtr = VeCAD.SelGetNextPtr(nPtr);
			}

			// The selection is cleared before text and geometry are added so the new dataset
			// entities do not mix with the canvas selection.
			VeCAD.SelClear();

			// Add the texts
			double x = 0, y = 0, z = 0;
			string fontFile = "";
			double angle = 0.0, oblique = 0.0, thickness = 0.0;
			FontStyle fontStyle = FontStyle.Regular;
			List<DSegment2D> outLine = new List<DSegment2D>();
			string sTemp = "";
			// Text entities start on the default layer. A text whose layer pointer is 0 keeps the
			// layer name of the previous text entity.
			layerName = SettingsData.Globals.DefaultLayer;
			// Each text entity found during exploding is handled as either single-line text
			// (VE_TEXT) or, otherwise, multi-line text.
			foreach (int textEntityID in artCadTextEntities)
			{
				// Add support for multi-layer
				layerID = VeCAD.EntityGetLayerID(textEntityID);
				layerPtr = VeCAD.GetLayerByID(layerID);
				if (layerPtr != 0)
				{
					layerName = VeCAD.LayerGetName(layerPtr);
				}

				nType = VeCAD.EntityGetType(textEntityID);

				int textStyle, textStylePtr;
				ReferenceLocation rl;
				if (nType == VeCAD.VE_TEXT)
				{
					textStyle = VeCAD.TextGetStyleID(textEntityID);
					textStylePtr = VeCAD.GetTStyleByID(textStyle);
					fontFile = VeCAD.TStyleGetFont(textStylePtr);
					// Bold, italic and underline are OR-ed into fontStyle. The style is reset to
					// Regular only after an outline has been added.
					if (VeCAD.TStyleGetBold(textStylePtr) != 0)
					{
						fontStyle = fontStyle | FontStyle.Bold;
					}
					if (VeCAD.TStyleGetItalic(textStylePtr) != 0)
					{
						fontStyle = fontStyle | FontStyle.Italic;
					}
					if (VeCAD.TStyleGetUnderline(textStylePtr) != 0)
					{
						fontStyle = fontStyle | FontStyle.Underline;
					}

					sTemp = VeCAD.TextGetText(textEntityID);
					VeCAD.TextGetPoint0(textEntityID, ref x, ref y, ref z);
					nType = VeCAD.TextGetLen(textEntityID);
					thickness = VeCAD.TextGetWidth(textEntityID);
					z = VeCAD.TextGetHeight(textEntityID);
					angle = VeCAD.TextGetAngle(textEntityID);
					oblique = VeCAD.TextGetOblique(textEntityID);
					// The total slant is the text's own oblique angle plus the oblique angle of
					// its text style.
					oblique += VeCAD.TStyleGetOblique(textStylePtr);
					int iA = VeCAD.TextGetAlign(textEntityID);
					// The VeCAD alignment code is cast directly to ReferenceLocation, so the two
					// numbering schemes must match.
					rl = (ReferenceLocation)iA;

					// Fix PR: 6791, Explode way (at least) 3x to duplicate underline and italic for ToolShop
					int lineID = 0;
					int polyid = 0;
					// The code treats the ref results as a count and a first entity ID, so the
					// pieces are fetched as polyid, polyid + 1 and so on up to polyid + lineID -
					// 1. The source text is erased once it has been exploded.
					VeCAD.EntityExplode(textEntityID, ref lineID, ref polyid);
					VeCAD.EntityErase(textEntityID, 1);

					for (int j = 0; j < lineID; j++)
					{
						// An ID that resolves to pointer 0 is skipped, so missing pieces do not
						// stop the remaining ones from being processed.
						int lptr = VeCAD.GetEntityByID(polyid+j);
						if (lptr != 0)
						{
							int llineID = 0;
							int lpolyid = 0;

							// This is the second level of exploding, using the same count and
							// first-ID pattern. Each piece is erased after it has been broken
							// down.
							VeCAD.EntityExplode(lptr, ref llineID, ref lpolyid);
							VeCAD.EntityErase(lptr, 1);

							for (int k = 0; k < llineID; k++)
							{
								int llptr = VeCAD.GetEntityByID(lpolyid + k);
								if (llptr != 0)
								{
									int lllineID = 0;
									int llpolyid = 0;

									// This is the third level of exploding. Only the lines and
									// circular arcs it produces are collected into outLine, with
									// scaling and the degree-to-radian conversion done as in the
									// selection loop.
									VeCAD.EntityExplode(llptr, ref lllineID, ref llpolyid);
									VeCAD.EntityErase(llptr, 1);

									for (int i = 0; i < lllineID; i++)
									{
		                                int lllptr = VeCAD.GetEntityByID(llpolyid + i);
		                                if (lllptr != 0)
		                                {
		                                    nType = VeCAD.EntityGetType(lllptr);
		                                    switch (nType)
		                                    {
		                                        case VeCAD.VE_LINE: // Line
		                                            double x1 = 0, y1 = 0, z1 = 0;
		                                            double x2 = 0, y2 = 0, z2 = 0;

		                                            VeCAD.LineGetPoint1(lllptr, ref x1, ref y1, ref z1);
		                                            VeCAD.LineGetPoint2(lllptr, ref x2, ref y2, ref z2);

		                                            DLine3D line
		                                                = new DLine3D(new DPoint3D(x1 * scale, y1 * scale, z1 * scale),
		                                                              new DPoint3D(x2 * scale, y2 * scale, z2 * scale));

		                                            // Add line
		                                            outLine.Add(line);
		                                            break;
		                                        case VeCAD.VE_ARC: // Arc
		                                            int arcType = VeCAD.ArcGetType(lllptr);

		                                            if (arcType == VeCAD.VE_ARCCIRCLE)
		                                            {
		                                                // Arc 
		                                                DArc3D arc
		                                                    = new DArc3D(new DPoint2D(VeCAD.ArcGetCenterX(lllptr) * scale,
		                                                                              VeCAD.ArcGetCenterY(lllptr) * scale),
		                                                                 VeCAD.ArcGetRadius(lllptr) * scale,
		                                                                 VeCAD.ArcGetStartAngle(lllptr) / 180.0 * Math.PI,
		                                                                 VeCAD.ArcGetAngle(lllptr) / 180.0 * Math.PI,
		                                                                 VeCAD.ArcGetCenterZ(lllptr) * scale);

		                                                // Add arc
		                                                outLine.Add(arc);
		                                            }
		                                            break;
		                                    }
										}
									}
								}
							}
						}
					}
				}
                else
                {
                    // Multi-line text takes its oblique angle from the style only. Its outline
                    // comes from TrueTypeFont rather than from exploding, one text line at a time.
                    textStyle = VeCAD.MTextGetStyleID(textEntityID);
                    textStylePtr = VeCAD.GetTStyleByID(textStyle);
                    fontFile = VeCAD.TStyleGetFont(textStylePtr);
                    oblique = VeCAD.TStyleGetOblique(textStylePtr);

                    string sLine;
                    sLine = VeCAD.MTextGetText(textEntityID);
                    VeCAD.MTextGetPoint(textEntityID, ref x, ref y, ref z);

                    double nAH = VeCAD.MTextGetAH(textEntityID);
                    double lineSpacing = VeCAD.MTextGetLineSpace(textEntityID);
                    nType = VeCAD.MTextGetLen(textEntityID);
                    z = VeCAD.MTextGetHeight(textEntityID);
                    angle = VeCAD.MTextGetAngle(textEntityID);
                    int iA = VeCAD.MTextGetAlign(textEntityID);
                    rl = (ReferenceLocation)iA;

                    // Append one extra wide character
                    sLine += "    ";

                    // The source string is padded with trailing spaces before this step. That
                    // keeps cText[i + 1] within range when a '\r' is the last real character, and
                    // TrimEnd removes the padding from each line again.
                    char[] cText = sLine.ToCharArray();
                    Vector2D ptText = new Vector2D(x, y);
                    Vector2D vTextDown = new Vector2D();

                    // vTextDown is the direction in which each new text line moves. At a zero
                    // angle it is the fixed vector built from -π/2. Otherwise it is the text
                    // direction rotated -90 degrees and normalized.
                    if (angle == 0.0)
                    {
                        vTextDown = new Vector2D(-Math.PI / 2);
                    }
                    else
                    {
                        vTextDown = new Vector2D(angle * Math.PI / 180.0);
                        vTextDown = vTextDown.RotateNeg90().Normalized();
                    }

                    // The index i is advanced only inside the loop: past a '\r' or '\r\n' pair,
                    // and then to the next line break or to the end of the text.
                    for (int i = 0; i < cText.Length; )
                    {
                        // Each line break moves the insertion point by line spacing plus text
                        // height. For example, with a height of 5 and a spacing of 2 the next line
                        // starts 7 units further along vTextDown, still in canvas units.
                        if (cText[i] == '\r')
                        {
                            // Skip to the next line
                            ptText = ptText.Plus(vTextDown.Times(lineSpacing + z));
                            // A '\r' followed by '\n' consumes two characters, and a bare '\r'
                            // consumes one.
                            i += cText[i + 1] == '\n' ? 2 : 1;
                        }

                        // Given a line of text, get its EndOfLine IndexOf()
                        int iEndLine = sLine.IndexOf('\r'.ToString(), i);
                        // A result of -1 means no further '\r' was found, so the rest of the
                        // string, padding included, forms the last line.
                        if (iEndLine == -1)
                        {
                            // No Endline:  use whole line
                            iEndLine = cText.Length;
                        }
                        sTemp = sLine.Substring(i, iEndLine - i);
                        sTemp = sTemp.TrimEnd(null);

                        // Lines that are empty after trimming produce no outline and no dataset
                        // entity, but the line-break advance before them still applies.
                        if (sTemp.Length > 0)
                        {
                            string sNewFont = "";
                            double newThickness = 0;
                            try
                            {
                                // GetTextOutLine builds the outline at the unscaled insertion
                                // point. A missing font file or an invalid operation shows a
                                // message, leaves the outline empty, and that line is skipped.
                                outLine = TrueTypeFont.GetTextOutLine(sTemp, fontFile, fontStyle, ptText.X, ptText.Y, 0.0, angle, z, rl, ref sNewFont, out newThickness);
                            }
                            catch (System.IO.FileNotFoundException ex)
                            {
                                System.Windows.Forms.MessageBox.Show(ex.Message + System.Environment.NewLine +
                                    string.Format("Unable to export TEXT entity to ToolShop '{0}'.", sTemp), "ToolShop");
                                outLine = new List<DSegment2D>();
                            }
                            catch (System.InvalidOperationException ex)
                            {
                                System.Windows.Forms.MessageBox.Show(ex.Message + System.Environment.NewLine +
                                    string.Format("Unable to export TEXT entity to ToolShop '{0}'.", sTemp), "ToolShop");
                                outLine = new List<DSegment2D>();
                            }

                            if (outLine.Count > 0)
                            {
                                // When the outline call reports a substitute font, that font name
                                // is used for this line and for any later lines of the same text.
                                if (sNewFont.Length > 0) fontFile = sNewFont;

                                // Each text line becomes its own SimpleText. The insertion point
                                // and height are scaled to millimeters at this step, and the
                                // thickness from the outline call is used.
                                SimpleText st = new SimpleText(sTemp, fontFile, fontStyle, layerName,
                                                               outLine,
                                                               angle, oblique, 0.0, z * scale, newThickness,
                                                               new DPoint2D(ptText.X * scale,
                                                                            ptText.Y * scale), rl);
                                m_pdataSet.Add(st);

                                // Clearing the outline here keeps the check after the branch from
                                // adding the same segments a second time.
                                outLine.Clear();
                                fontStyle = FontStyle.Regular;
                            }
                        }

                        i = iEndLine;
                    }
                }

                // textStyle was assigned in both branches, so the style ID is always set before
                // this conversion.
                uint textStyleID = (uint)textStyle;
                // For multi-line text, each outline was already added and cleared inside the line
                // loop, so this block adds the outline collected by the three levels of exploding
                // for single-line text.
                if (outLine.Count > 0)
                {
                    // The single-line text uses the width read from VeCAD as its thickness and its
                    // scaled original insertion point. It also keeps its VeCAD style ID.
                    SimpleText st = new SimpleText(sTemp, fontFile, fontStyle, layerName,
                                                   outLine,
                                                   angle, oblique, 0.0, z * scale, thickness,
                                                   new DPoint2D(x * scale, y * scale), rl);
                    st.ArtCadStyleID = (int)textStyleID;
                    m_pdataSet.Add(st);

                    outLine.Clear();
                    fontStyle = FontStyle.Regular;
				}
			}

			// Add the polylines and polygons
			if (lines.Count > 0)
			{
                // All collected lines and arcs are passed in one call together with the shared
                // precision tolerance. This happens only when at least one segment was found.
                m_pdataSet.Add(lines, DataTools.Methods.PrecisionTolerance);
				
				// Must end the SelectOnEntityAdded 
				_Execute.Invoke(SettingsData.Globals.MdiParent, new object[] {"Select:None\r\n"});
			}
			

			// Detached right after the last add, so later dataset changes made by the view
			// commands are not recorded as part of this export.
			m_pdataSet.DataChanged -= new EventHandler<DatabaseChangedEventArgs>(SaveChangeRecords);

			// Must adjust the memory entityID to match the dataset 
			if (changeRecords != null)
			{
				// Only Add records are processed, and other change types in the list are skipped.
				foreach (ArtDataSet.ChangeRecord record in (changeRecords))
				{
					if (record.Type == ArtDataSet.ChangeType.Add)
					{
						// Every added entity is placed on the current work sheet.
						m_pdataSet.SetSheetNumber(record.Entity, SettingsData.Globals.WorkSheet);

						// Each added entity's ID is passed to the parent's selection by a text
						// command, so the selection refers to the new dataset entities.
						_Execute.Invoke(SettingsData.Globals.MdiParent, new object[] 
							{"Select:ADDENTITYID " + record.Entity.EntityID + "\n"});
					}
				}
                // The records are cleared here so that a later export starts with no leftover
                // entries.
                changeRecords = null;
			}

            // The selection is refreshed, then a simple cleanup transform runs, and both happen
            // before the undo span is closed.
            _Execute.Invoke(SettingsData.Globals.MdiParent, new object[] { "Select:RefreshSelection\r\n" });

            _Execute.Invoke(SettingsData.Globals.MdiParent, new object[] { "Transform:SimpleCleanup\n" });

            // This closes the undo span opened by EnableMutipleUndo near the start of the method.
            m_pdataSet.DisableMutipleUndo();

            // Updates are resumed first, then a critical redraw and a zoom to fit all content are
            // issued.
            _Execute.Invoke(SettingsData.Globals.MdiParent, new object[] { "VIEW:SUSPENDUPDATEOFF\r\n" });
			_Execute.Invoke(SettingsData.Globals.MdiParent, new object[] { "VIEW:UPDATEDISPLAYCRITICAL\r\n" });
			_Execute.Invoke(SettingsData.Globals.MdiParent, new object[] { "VIEW:ZoomExtents\r\n" });
		}

        /// <summary>
        /// When the canvas still holds entities, the user is asked whether to accept them unless
        /// forceClose is set. Yes exports them, No discards them, and Cancel keeps the form open.
        /// </summary>
        private void FormArtCad_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            if (VeCAD.CountEntities() > 0)
            {
                if (!forceClose)
                {
                    DialogResult dr = ArtMessageBox.MessageBoxEx.Show("Do you want to accept the part(s)?", "ArtCad",
                        MessageBoxButtons.YesNoCancel);

                    if (dr == DialogResult.Yes)
                    {
                        // ModifyShapes decides whether the earlier ToolShop entities and layers
                        // are replaced or kept alongside the new ones.
                        ExportShapesToToolShop(ModifyShapes);
                    }
                    else if (dr == DialogResult.Cancel)
                    {
                        // Cancelling returns before the canvas is erased and settings are saved,
                        // so nothing is lost.
                        e.Cancel = true;
                        return;
                    }
                }

                // If nothing is selected, everything is selected so that SelErase clears the whole
                // canvas.
                if (VeCAD.SelCount() == 0)
                {
                    VeCAD.SelectEntity(0, 1); // Select all
                }
                if (VeCAD.SelCount() > 0)
                {
                    VeCAD.SelErase();
                }
            }

            // The navigator's visibility and bounds are read from VeCAD before SaveArtCadSettings
            // runs, so the saved settings hold the final state. A NAV_SHOW value of 1 means shown.
            bShowNavigator = VeCAD.NavGetParam(VeCAD.NAV_SHOW) == 1 ? true : false;

            navX = VeCAD.NavGetParam(VeCAD.NAV_X);
            navY = VeCAD.NavGetParam(VeCAD.NAV_Y);
            navWidth = VeCAD.NavGetParam(VeCAD.NAV_W);
            navHeight = VeCAD.NavGetParam(VeCAD.NAV_H);

            SaveArtCadSettings();
        }

		#endregion
		/// <summary>
		/// The object properties toolbar is shown or hidden to match the menu item's check state.
		/// </summary>
		private void objectPropertiesToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			objectPropertiesToolStrip.Visible = objectPropertiesToolStripMenuItem.Checked;

		}

		/// <summary>
		/// Checking the item shows both strips and creates the VeCAD command window inside the
		/// command strip, sized to the strip. Unchecking hides both strips and deletes that window.
		/// </summary>
		private void commandLineToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			if (commandLineToolStripMenuItem.Checked)
			{
				commandToolStrip.Visible = commandLineToolStripMenuItem.Checked;
				acceptToolStrip.Visible = commandLineToolStripMenuItem.Checked;
				// The window is parented to the strip through its handle, converted to a 32-bit
				// integer for VeCAD.
				VeCAD.CWCreate(commandToolStrip.Handle.ToInt32(), 0, 0, commandToolStrip.Width, commandToolStrip.Height);
				VeCAD.CWPutText(" ");
			}
			else
			{
				acceptToolStrip.Visible = commandLineToolStripMenuItem.Checked;
				commandToolStrip.Visible = commandLineToolStripMenuItem.Checked;
				VeCAD.CWDelete();
			}
		}

		/// <summary>
		/// The dimension toolbar's visibility follows the check state of
		/// dimensionStyleToolStripMenuItem.
		/// </summary>
		private void dimensionToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			dimensionToolStrip.Visible = dimensionStyleToolStripMenuItem.Checked;

		}

		/// <summary>
		/// Each tick compares the current mouse position with the position from the previous tick.
		/// </summary>
		private void mouseCoordinateUpdateTimer_Tick(object sender, EventArgs e)
		{
			// Stop the timer if the mouse isn't moving
			if (xMousePos == xPrevMousePos &&
				yMousePos == yPrevMousePos &&
				zMousePos == zPrevMousePos)
			{
				// An unchanged position disables the timer. The label is still updated once more
				// below.
				mouseCoordinateUpdateTimer.Enabled = false;
			}

			// The current position is stored so the next tick can tell whether the mouse moved.
			xPrevMousePos = xMousePos;
			yPrevMousePos = yMousePos;
			zPrevMousePos = zMousePos;

			// Update the mouse coordinate
			mainStatusLabel0.Text = string.Format(" {0:F3} : {1:F3} : {2:F3} ", xMousePos, yMousePos, zMousePos);
		}

		/// <summary>
		/// The tip of the day is also shown when the form is first displayed if bShowTipAtStartup
		/// is set.
		/// </summary>
		private void tipOfTheDayToolStripMenuItem_Click(object sender, EventArgs e)
		{
			OnTipOfTheDay();
		}

		/// <summary>
		/// bShowNavigator is taken from the state saved when the form last closed, so the navigator
		/// reopens only if it was showing then.
		/// </summary>
		private void FormArtCad_Shown(object sender, EventArgs e)
		{
			if (bShowTipAtStartup)
			{
				OnTipOfTheDay();
			}

	        if (bShowNavigator)
			{
				// Create the navigator
		        OnViewAview();
			}
		}

		/// <summary>
		/// The ribbon entries reuse the menu item click handlers, so both routes behave the same
		/// way.
		/// </summary>
		private void rbnModifyShapes_ItemActivated(object sender, QCompositeEventArgs e)
		{
			modifyShapesToolStripMenuItem_Click(sender, e);
		}

		private void rbnCreateShapes_ItemActivated(object sender, QCompositeEventArgs e)
		{
			createShapesToolStripMenuItem_Click(sender, e);
		}

		/// <summary>
		/// This handler is attached to both the endpoint button and its menu item. All six snap
		/// handlers below follow the same pattern with their own snap flag.
		/// </summary>
		private void endPointToolStripButton_CheckedChanged(object sender, EventArgs e)
		{
			bool bChecked = false;
			// Both subscriptions are removed before the partner control's Checked value is set,
			// which stops that change from calling this handler again.
			endPointToolStripButton.CheckedChanged -= new EventHandler(endPointToolStripButton_CheckedChanged);
			toEndpointToolStripMenuItem.CheckedChanged -= new EventHandler(endPointToolStripButton_CheckedChanged);

			// Any sender that is not a ToolStripButton is cast to ToolStripMenuItem.
			if (sender is ToolStripButton)
			{
				ToolStripButton tsb = (ToolStripButton)sender;
				bChecked = tsb.Checked;
				toEndpointToolStripMenuItem.Checked = bChecked;
			}
			else
			{
				ToolStripMenuItem tsmi = (ToolStripMenuItem)sender;
				bChecked = tsmi.Checked;
				endPointToolStripButton.Checked = bChecked;
			}

			// Both subscriptions are restored once the two controls agree.
			endPointToolStripButton.CheckedChanged += new EventHandler(endPointToolStripButton_CheckedChanged);
			toEndpointToolStripMenuItem.CheckedChanged += new EventHandler(endPointToolStripButton_CheckedChanged);

			// Set the snap mode for endpoints
			snapModeSaved = bChecked ? (snapModeSaved | VeCAD.SNAP_ENDPOINT) : (snapModeSaved & ~VeCAD.SNAP_ENDPOINT);
			// snapModeSaved is a bit mask. Checking sets only the SNAP_ENDPOINT bit and unchecking
			// clears only that bit, so other snap modes are kept. The whole mask is then sent to
			// VeCAD.
			VeCAD.SnapPutMode(snapModeSaved);
		}

		/// <summary>
		/// Keeps the midpoint button and menu item in step and toggles the SNAP_MIDDLE bit, in the
		/// same way as the endpoint handler.
		/// </summary>
		private void midPointToolStripButton_CheckedChanged(object sender, EventArgs e)
		{
			bool bChecked = false;
			midPointToolStripButton.CheckedChanged -= new EventHandler(midPointToolStripButton_CheckedChanged);
			toMidpointToolStripMenuItem.CheckedChanged -= new EventHandler(midPointToolStripButton_CheckedChanged);

			if (sender is ToolStripButton)
			{
				ToolStripButton tsb = (ToolStripButton)sender;
				bChecked = tsb.Checked;
				toMidpointToolStripMenuItem.Checked = bChecked;
			}
			else
			{
				ToolStripMenuItem tsmi = (ToolStripMenuItem)sender;
				bChecked = tsmi.Checked;
				midPointToolStripButton.Checked = bChecked;
			}

			midPointToolStripButton.CheckedChanged += new EventHandler(midPointToolStripButton_CheckedChanged);
			toMidpointToolStripMenuItem.CheckedChanged += new EventHandler(midPointToolStripButton_CheckedChanged);

			// Set the snap mode for midpoints
			snapModeSaved = bChecked ? (snapModeSaved | VeCAD.SNAP_MIDDLE) : (snapModeSaved & ~VeCAD.SNAP_MIDDLE);
			VeCAD.SnapPutMode(snapModeSaved);
		}

		/// <summary>
		/// Keeps the centre button and menu item in step and toggles the SNAP_CENTER bit in the
		/// shared mask.
		/// </summary>
		private void centreToolStripButton_CheckedChanged(object sender, EventArgs e)
		{
			bool bChecked = false;
			centreToolStripButton.CheckedChanged -= new EventHandler(centreToolStripButton_CheckedChanged);
			toCentreToolStripMenuItem.CheckedChanged -= new EventHandler(centreToolStripButton_CheckedChanged);

			if (sender is ToolStripButton)
			{
				ToolStripButton tsb = (ToolStripButton)sender;
				bChecked = tsb.Checked;
				toCentreToolStripMenuItem.Checked = bChecked;
			}
			else
			{
				ToolStripMenuItem tsmi = (ToolStripMenuItem)sender;
				bChecked = tsmi.Checked;
				centreToolStripButton.Checked = bChecked;
			}

			centreToolStripButton.CheckedChanged += new EventHandler(centreToolStripButton_CheckedChanged);
			toCentreToolStripMenuItem.CheckedChanged += new EventHandler(centreToolStripButton_CheckedChanged);

			// Set the snap mode for centers
			snapModeSaved = bChecked ? (snapModeSaved | VeCAD.SNAP_CENTER) : (snapModeSaved & ~VeCAD.SNAP_CENTER);
			VeCAD.SnapPutMode(snapModeSaved);
		}

		/// <summary>
		/// Keeps the point button and node menu item in step and toggles the SNAP_POINT bit.
		/// </summary>
		private void pointToolStripButton_CheckedChanged(object sender, EventArgs e)
		{
			bool bChecked = false;
			pointToolStripButton.CheckedChanged -= new EventHandler(pointToolStripButton_CheckedChanged);
			toNodeToolStripMenuItem.CheckedChanged -= new EventHandler(pointToolStripButton_CheckedChanged);

			if (sender is ToolStripButton)
			{
				ToolStripButton tsb = (ToolStripButton)sender;
				bChecked = tsb.Checked;
				toNodeToolStripMenuItem.Checked = bChecked;
			}
			else
			{
				ToolStripMenuItem tsmi = (ToolStripMenuItem)sender;
				bChecked = tsmi.Checked;
				pointToolStripButton.Checked = bChecked;
			}

			pointToolStripButton.CheckedChanged += new EventHandler(pointToolStripButton_CheckedChanged);
			toNodeToolStripMenuItem.CheckedChanged += new EventHandler(pointToolStripButton_CheckedChanged);

			// Set the snap mode for points
			snapModeSaved = bChecked ? (snapModeSaved | VeCAD.SNAP_POINT) : (snapModeSaved & ~VeCAD.SNAP_POINT);
			VeCAD.SnapPutMode(snapModeSaved);
		}

		/// <summary>
		/// Keeps the intersection button and menu item in step and toggles the SNAP_INTERSECTION
		/// bit.
		/// </summary>
		private void intersectionToolStripButton_CheckedChanged(object sender, EventArgs e)
		{
			bool bChecked = false;
			intersectionToolStripButton.CheckedChanged -= new EventHandler(intersectionToolStripButton_CheckedChanged);
			toIntersectionToolStripMenuItem.CheckedChanged -= new EventHandler(intersectionToolStripButton_CheckedChanged);

			if (sender is ToolStripButton)
			{
				ToolStripButton tsb = (ToolStripButton)sender;
				bChecked = tsb.Checked;
				toIntersectionToolStripMenuItem.Checked = bChecked;
			}
			else
			{
				ToolStripMenuItem tsmi = (ToolStripMenuItem)sender;
				bChecked = tsmi.Checked;
				intersectionToolStripButton.Checked = bChecked;
			}

			intersectionToolStripButton.CheckedChanged += new EventHandler(intersectionToolStripButton_CheckedChanged);
			toIntersectionToolStripMenuItem.CheckedChanged += new EventHandler(intersectionToolStripButton_CheckedChanged);

			// Set the snap mode for intersection
			snapModeSaved = bChecked ? (snapModeSaved | VeCAD.SNAP_INTERSECTION) : (snapModeSaved & ~VeCAD.SNAP_INTERSECTION);
			VeCAD.SnapPutMode(snapModeSaved);
		}

		/// <summary>
		/// Keeps the perpendicular button and menu item in step and toggles the SNAP_PERPENDICULAR
		/// bit before the mask is sent to VeCAD.
		/// </summary>
		private void perpendicularToolStripButton_CheckedChanged(object sender, EventArgs e)
		{
			bool bChecked = false;
			perpendicularToolStripButton.CheckedChanged -= new EventHandler(perpendicularToolStripButton_CheckedChanged);
			toPerpendicularToolStripMenuItem.CheckedChanged -= new EventHandler(perpendicularToolStripButton_CheckedChanged);

			if (sender is ToolStripButton)
			{
				ToolStripButton tsb = (ToolStripButton)sender;
				bChecked = tsb.Checked;
				toPerpendicularToolStripMenuItem.Checked = bChecked;
			}
			else
			{
				ToolStripMenuItem tsmi = (ToolStripMenuItem)sender;
				bChecked = tsmi.Checked;
				perpendicularToolStripButton.Checked = bChecked;
			}

			perpendicularToolStripButton.CheckedChanged += new EventHandler(perpendicularToolStripButton_CheckedChanged);
			toPerpendicularToolStripMenuItem.CheckedChanged += new EventHandler(perpendicularToolStripButton_CheckedChanged);

			// Set the snap mode for perpendicular
			snapModeSaved = bChecked ? (snapModeSaved | VeCAD.SNAP_PERPENDICULAR) : (snapModeSaved & ~VeCAD.SNAP_PERPENDICULAR);
			VeCAD.SnapPutMode(snapModeSaved);
		}
	}
}
