/*
 * Turns the drawing in the VeCAD control into ArtDataSet entities and layers for ToolShop, and
 * handles closing the form, toolbar toggles, the mouse-coordinate readout and object snap.
 * ExportShapesToToolShop runs in a fixed order. It first explodes the shapes until no more
 * exploding is needed. It then walks the selection and collects lines and arcs, and outlines the
 * queued text entities into SimpleText objects. Finally it adds everything to m_pdataSet and sends
 * refresh and cleanup commands to the MDI parent. FormArtCad_FormClosing can start that export,
 * and it stores the navigator geometry that FormArtCad_Shown later reads back through
 * bShowNavigator. Each snap handler keeps one toolbar button and one menu item in step and writes
 * the combined bitmask in snapModeSaved to the control.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Qios.DevSuite.Components;
using AxVECAD_OCXLib;
using CaldaRen;
using ArtDataSet;
using CydeDor;


namespace ArtCad
{
	public partial class FormArtCad : Form
	{
		#region ToolShop Support
		/// <summary>
		/// When modify is true, the entities and layers listed in toolShopEntities and
		/// toolShopLayers are removed from the dataset before the new geometry is added, so the
		/// export replaces them.
		/// </summary>
		private void ExportShapesToToolShop(bool modify)
		{
			// Every exported coordinate, radius and text height is multiplied by this factor. For
			// example, with a scale of 25.4 a line end at (1, 2, 0) is stored as (25.4, 50.8, 0).
			scale = SettingsData.Units.FindUnitScale(SettingsData.Globals.UIUnits);

			bool isExplodingNeeded = true;
			// The text queue is emptied before exploding, and it is read later in the text section
			// of this method. Nothing in this method adds to it directly.
			this.artCadTextEntities.Clear();
			// Exploding repeats until IsExplodingNeeded reports false, so entities nested several
			// levels deep are reduced before the walk below.
			do
			{
				ExplodeShapes();
				isExplodingNeeded = IsExplodingNeeded();

			} while (isExplodingNeeded);
			
			VeCAD.SelectEntity(0, 1);
			// Display updates stay suspended until VIEW:SUSPENDUPDATEOFF at the end of the method,
			// so the screen is not redrawn for each added entity.
			_Execute.Invoke(SettingsData.Globals.MdiParent, new object[] { "VIEW:SUSPENDUPDATEON\r\n" });

			// Multiple undo is enabled here and disabled near the end, so it brackets every
			// dataset change this export makes.
			this.m_pdataSet.EnableMutipleUndo();

			if (modify == true)
			{
				foreach (Entity en in this.toolShopEntities)
					this.m_pdataSet.Delete(en);

				foreach (string layerName in this.toolShopLayers)
				{
					if (this.m_pdataSet.LayerSetDictionary.ContainsKey(layerName) == true)
						this.m_pdataSet.LayerSetDictionary.Remove(layerName);
				}
			}

			// The handler is attached only after the old ToolShop entities are deleted, so those
			// deletions are not reported to SaveChangeRecords. It is detached again once all adds
			// are done.
			this.m_pdataSet.DataChanged += new EventHandler<ArtDataSet.DatabaseChangedEventArgs>(this.SaveChangeRecords);

			int entityPtr, vcEntity;
			int entityType;
			int entityLayerId;
			entityPtr = VeCAD.SelGetFirstPtr();
			vcEntity = 0;
			entityType = 0;
			List<KeyValuePair<DSegment2D, String>> segmentList =
				new List<KeyValuePair<DSegment2D, String>>();

			// layerName1 is reassigned only when a layer pointer is found. An entity whose layer
			// lookup returns 0 is therefore tagged with the previous entity's layer name, or with
			// an empty string if it is the first.
			String layerName1 = "";
			int layerPtr1 = 0;


			while (entityPtr != 0)
			{
				vcEntity = VeCAD.GetEntityByPtr(entityPtr);
				entityLayerId = VeCAD.EntityGetLayerID(vcEntity);
				layerPtr1 = VeCAD.GetLayerByID(entityLayerId);
				if (layerPtr1 != 0)
				{
					layerName1 = VeCAD.LayerGetName(layerPtr1);
					
					if (layerName1 != null && layerName1.Length > 0)
					{
						// An existing dataset layer takes the CAD layer's visible and locked
						// flags, where any nonzero value counts as true. A layer that is not yet
						// known is added as a Cutting layer.
						if (m_pdataSet.LayerSetDictionary.ContainsKey(layerName1))
						{
							ArtDataSet.Layer layer = m_pdataSet.LayerSetDictionary[layerName1];
							layer.Visible = (VeCAD.LayerGetVisible(layerPtr1) == 0)? false : true;
							layer.Locked = (VeCAD.LayerGetLock(layerPtr1) == 0) ? false : true;
						}
						else
						{
							ArtDataSet.Layer layerToAdd = new ArtDataSet.Layer(
								layerName1, ArtDataSet.LayerType.Cutting);
							m_pdataSet.LayerSetDictionary.Add(layerName1, layerToAdd);
						}


						// With the ATP library loaded, the matching layer-library row is also
						// found, or created and searched for again, and it receives the same
						// visible and locked flags.
						if (SettingsData.Globals.IsATPLoaded == true)
						{
							SettingsData.ToolShopDataSet.LayerLibraryRow[] layers =
								this.m_pdataSet.LayersLibrary.DataSetFindByLayer(layerName1);

							SettingsData.ToolShopDataSet.LayerLibraryRow mLayer = null;
							if (layers.Length > 0)
							{
								mLayer = layers[0];
							}
							else
							{
								ArtDataSet.Layer layerToAdd = new ArtDataSet.Layer(
									layerName1, ArtDataSet.LayerType.Cutting);

								this.m_pdataSet.LayersLibrary.DataSetAdd(layerToAdd);
								layers = this.m_pdataSet.LayersLibrary.DataSetFindByLayer(layerName1);
								if (layers.Length > 0)
								{
									mLayer = layers[0];
								}
							}

							mLayer.Visible = (VeCAD.LayerGetVisible(layerPtr1) == 0) ? false : true;
							mLayer.Locked = (VeCAD.LayerGetLock(layerPtr1) == 0) ? false : true;
						}
					}
				}

				entityType = VeCAD.EntityGetType(vcEntity);
				// Only lines and plain arcs (CAD_ARC) are collected, each paired with its layer
				// name. Other entity types in the selection are skipped.
				switch (entityType)
				{
					case CadApi.CAD_ENT_LINE: // line
						{
							double x1 = 0, y1 = 0, z1 = 0;
							double x2 = 0, y2 = 0, z2 = 0;
							VeCAD.LineGetPoint1(vcEntity, ref x1, ref y1, ref z1);
							VeCAD.LineGetPoint2(vcEntity, ref x2, ref y2, ref z2);

							DLine3D l = new DLine3D(
								new DPoint3D((x1 * scale), (y1 * scale), (z1 * scale)),
								new DPoint3D((x2 * scale), (y2 * scale), (z2 * scale)));

							segmentList.Add(new KeyValuePair<DSegment2D, string>(
								l, layerName1));
							break;
						}
					case CadApi.CAD_ENT_ARC: // arc
						{
							int arcType = VeCAD.ArcGetType(vcEntity);
							if (arcType == CadApi.CAD_ARC)
							{
								// Angles come from the control in degrees and are converted to
								// radians, so a 90 degree sweep becomes π/2 ≈ 1.5708. The centre,
								// radius and Z are scaled like line points.
								DArc3D a = new DArc3D(
									new DPoint2D((VeCAD.ArcGetCenterX(vcEntity) * scale),
									(VeCAD.ArcGetCenterY(vcEntity) * scale)),
									VeCAD.ArcGetRadius(vcEntity) * scale,
									VeCAD.ArcGetStartAngle(vcEntity) / 180.0 * Math.PI,
									VeCAD.ArcGetAngle(vcEntity) / 180.0 * Math.PI,
									VeCAD.ArcGetCenterZ(vcEntity) * scale);

								segmentList.Add(new KeyValuePair<DSegment2D, string>(
									a, layerName1));
							}
							break;
						}
				}


				entityPtr = VeCAD.SelGetNextPtr(entityPtr);

			}//end while()

			// The selection is cleared once the walk ends.
			VeCAD.SelClear();


			// Text handling.
			double textX = 0.0;
			double textY = 0.0;
			double textZ = 0.0;
			double textHeight = 0.0;
			String strText;
			String textFont = "";
			double textAngle = 0.0;
			double textOblique = 0.0;
			double textWidth = 0.0;
			int textStyle = 0;
			int textStyleID = 0;
			CaldaRen.ReferenceLocation refAlign;
			FontStyle newFontStyle = FontStyle.Regular;
			strText = "";
			List<DSegment2D> segmentText = new List<DSegment2D>();

			// Text layer names start from the default layer and carry over between entities in the
			// same way as for shapes when a layer pointer is 0.
			layerName1 = SettingsData.Globals.DefaultLayer;
			foreach (int artCadTextEntity in this.artCadTextEntities)
			{
				int layer = VeCAD.EntityGetLayerID(artCadTextEntity);
				int layerPtr = VeCAD.GetLayerByID(layer);
				if (layerPtr != 0)
				{
					layerName1 = VeCAD.LayerGetName(layerPtr);
				}

				entityType = VeCAD.EntityGetType(artCadTextEntity);
				// Single-line TEXT is reduced to lines and arcs by exploding three times. Each
				// EntityExplode call returns a count and the first new entity ID, and the new
				// pieces are read as firstID + 0 through firstID + count − 1. Each exploded parent
				// is erased so that only the pieces remain.
				if (entityType == CadApi.CAD_ENT_TEXT) // text
				{
					int tStylePtr = 0;

					textStyleID = VeCAD.TextGetStyleID(artCadTextEntity);
					tStylePtr = VeCAD.GetTStyleByID(textStyleID);
					textFont = VeCAD.TStyleGetFont(tStylePtr);
					// Bold, italic and underline flags from the text style are ORed into
					// newFontStyle. The style is reset to Regular only after a SimpleText has been
					// added.
					if (VeCAD.TStyleGetBold(tStylePtr) != 0)
					{
						newFontStyle |= FontStyle.Bold;
					}
					if (VeCAD.TStyleGetItalic(tStylePtr) != 0)
					{
						newFontStyle |= FontStyle.Italic;
					}
					if (VeCAD.TStyleGetUnderline(tStylePtr) != 0)
					{
						newFontStyle |= FontStyle.Underline;
					}
					strText = VeCAD.TextGetText(artCadTextEntity);
					VeCAD.TextGetPoint0(artCadTextEntity, ref textX, ref textY, ref textZ);
					textStyle = VeCAD.TextGetLen(artCadTextEntity);
					textWidth = VeCAD.TextGetWidth(artCadTextEntity);
					textHeight = VeCAD.TextGetHeight(artCadTextEntity);
					textAngle = VeCAD.TextGetAngle(artCadTextEntity);
					textOblique = VeCAD.TextGetOblique(artCadTextEntity);
					// The entity's own oblique angle and its text style's oblique angle are added
					// together.
					textOblique = textOblique + VeCAD.TStyleGetOblique(tStylePtr);
					int align = VeCAD.TextGetAlign(artCadTextEntity);
					refAlign = (CaldaRen.ReferenceLocation)align;

					int circleArcLinePtr = 0;
					int largestPtr = 0;
					VeCAD.EntityExplode(artCadTextEntity, ref circleArcLinePtr, ref largestPtr);
					VeCAD.EntityErase(artCadTextEntity, 1);

					int segmentsPtr = 0;
					int counter = 0;
					while (counter < circleArcLinePtr)
					{
						segmentsPtr = VeCAD.GetEntityByID(largestPtr + counter);
						if (segmentsPtr != 0)
						{
							int largestPtr2 = 0;
							int smallestPtr = 0;
							VeCAD.EntityExplode(segmentsPtr, ref largestPtr2, ref smallestPtr);
							VeCAD.EntityErase(segmentsPtr, 1);

							int partPtr = 0;
							int partCounter = 0;
							while (partCounter < largestPtr2)
							{
								partPtr = VeCAD.GetEntityByID(smallestPtr + partCounter);
								if (partPtr != 0)
								{
									int partCount = 0;
									int firstPartID = 0;
									VeCAD.EntityExplode(partPtr, ref partCount, ref firstPartID);
									VeCAD.EntityErase(partPtr, 1);

									int segmentPtr = 0;
									int segmentCounter = 0;
									while (segmentCounter < partCount)
									{
										segmentPtr = VeCAD.GetEntityByID(firstPartID + segmentCounter);
										if (segmentPtr != 0)
										{

											entityType = VeCAD.EntityGetType(segmentPtr);
											switch (entityType)
											{
												case CadApi.CAD_ENT_LINE: // line
													{
														double x1 = 0, y1 = 0, z1 = 0;
														double x2 = 0, y2 = 0, z2 = 0;
														VeCAD.LineGetPoint1(segmentPtr, ref x1, ref y1, ref z1);
														VeCAD.LineGetPoint2(segmentPtr, ref x2, ref y2, ref z2);

														DLine3D l = new DLine3D(
															new DPoint3D((x1 * scale), (y1 * scale), (z1 * scale)),
															new DPoint3D((x2 * scale), (y2 * scale), (z2 * scale)));

														segmentText.Add(l);
														break;
													}
												case CadApi.CAD_ENT_ARC: // arc
													{
														int arcType = VeCAD.ArcGetType(segmentPtr);
														if (arcType == CadApi.CAD_ARC)
														{
															DArc3D a = new DArc3D(
																new DPoint2D((double)(VeCAD.ArcGetCenterX(segmentPtr) * scale),
																(double)(VeCAD.ArcGetCenterY(segmentPtr) * scale)),
																(double)VeCAD.ArcGetRadius(segmentPtr) * scale,
																VeCAD.ArcGetStartAngle(segmentPtr) / 180.0 * Math.PI,
																VeCAD.ArcGetAngle(segmentPtr) / 180.0 * Math.PI,
																(double)VeCAD.ArcGetCenterZ(segmentPtr) * scale);

															segmentText.Add(a);
														}
														break;
													}
											}
										}
										segmentCounter++;
									}
								}
								partCounter++;
							}
						}
						counter++;
					}
				}
				else
				{
					// Any queued entity that is not TEXT is read through the MText accessors. It
					// is then outlined line by line with TrueTypeFont instead of being exploded.
					textStyleID = VeCAD.MTextGetStyleID(artCadTextEntity);
					int mTextStylePtr = VeCAD.GetTStyleByID(textStyleID);
					textFont = VeCAD.TStyleGetFont(mTextStylePtr);
					textOblique = VeCAD.TStyleGetOblique(mTextStylePtr);
					string mText = VeCAD.MTextGetText(artCadTextEntity);
					VeCAD.MTextGetPoint(artCadTextEntity, ref textX, ref textY, ref textZ);
					double angleX = VeCAD.MTextGetAH(artCadTextEntity);
					double lineSpace = VeCAD.MTextGetLineSpace(artCadTextEntity);
					textStyle = VeCAD.MTextGetLen(artCadTextEntity);
					textHeight = VeCAD.MTextGetHeight(artCadTextEntity);
					textAngle = VeCAD.MTextGetAngle(artCadTextEntity);
					int align = VeCAD.MTextGetAlign(artCadTextEntity);
					refAlign = (CaldaRen.ReferenceLocation)align;



					// The four padding spaces make sure charText[index + 1] exists when the
					// original text ends in '\r'. They are removed again by TrimEnd before a line
					// is outlined.
					mText = mText + "    ";
					char[] charText = mText.ToCharArray();
					Vector2D start = new Vector2D(textX, textY);
					Vector2D perp = new Vector2D();
					// perp is the direction in which each following line moves. At angle 0 it is
					// built from −π/2. Otherwise it is the baseline direction from textAngle (in
					// degrees, converted to radians), rotated by −90 degrees and normalized.
					if (textAngle == 0.0)
					{
						perp = new Vector2D((-Math.PI / 2.0));
					}
					else
					{
						perp = new Vector2D(((textAngle * Math.PI) / 180.0));
						perp = perp.RotateNeg90().Normalized();
					}

					int index = 0;
					while (index < charText.Length)
					{
						// A '\r' moves the start point one line over by lineSpace + textHeight;
						// for example, 1.0 + 2.5 moves it 3.5 along perp. A following '\n' is
						// skipped as well, so both CRLF and a lone CR end a line.
						if (charText[index] == '\r')
						{
							start = start.Plus(perp.Times(lineSpace + textHeight));
							index += charText[index + 1] == '\n' ? 2 : 1;
						}

						// Each line runs from index up to the next '\r', or to the end of the
						// padded text, and has its trailing whitespace trimmed. Lines left empty
						// are not outlined.
						int last = mText.IndexOf('\r'.ToString(), index);
						if (last == -1)
						{
							last = charText.Length;
						}

						strText = mText.Substring(index, last - index)
							.TrimEnd(null);


						if (strText.Length > 0)
						{
							string newFont = "";
							double tsPoint = 0d;
							try
							{
								// The outline is built from the unscaled start point, while the
								// SimpleText stores the start point and height multiplied by
								// scale. A missing font file or an invalid operation shows a
								// message and leaves that line with no segments.
								segmentText = TrueTypeFont.GetTextOutLine(strText, textFont, newFontStyle,
									start.X, start.Y, 0, textAngle,
									textHeight, refAlign, ref newFont, out tsPoint);
							}
							catch (System.IO.FileNotFoundException fnfex)
							{
								System.Windows.Forms.MessageBox.Show(fnfex.Message
									+ System.Environment.NewLine + String.Format(
									"Unable to export TEXT entity to ToolShop '{0}'.", strText),
									"ToolShop");
								segmentText = new List<DSegment2D>();
							}
							catch (System.InvalidOperationException ioex)
							{
								System.Windows.Forms.MessageBox.Show(ioex.Message
									+ System.Environment.NewLine + String.Format(
									"Unable to export TEXT entity to ToolShop '{0}'.", strText),
									"ToolShop");
								segmentText = new List<DSegment2D>();
							}

							if (segmentText.Count > 0)
							{
								// When the font routine reports a substitute font through newFont,
								// that name is stored in place of the style's font.
								if (newFont.Length > 0) textFont = newFont;
								SimpleText lineSimpleText =
								new SimpleText(
								strText, textFont, newFontStyle, layerName1,
								segmentText, textAngle, textOblique, 0.0,
								textHeight * scale, tsPoint,
								new DPoint2D((double)(start.X * scale), (double)(start.Y * scale)), refAlign);


								// Each MText line becomes its own SimpleText, and segmentText is
								// cleared after it is added.
								this.m_pdataSet.Add(lineSimpleText);
								segmentText.Clear();
								newFontStyle = FontStyle.Regular;
							}

						}
						// These two steps leave index equal to last, so the next pass starts on
						// the '\r' that ended this line, or stops at the end of the text.
						index = last - 1;
						index++;
					}
				}

				uint CADStyleID = (uint)textStyleID; // ArtCAD text style
				// The MText branch has already added its lines and cleared the list by this point,
				// so this block takes the outline gathered from a single-line TEXT entity. That
				// outline also records the ArtCAD text style ID.
				if (segmentText.Count > 0)
				{
					SimpleText mSimpleText =
					new SimpleText(
					strText, textFont, newFontStyle, layerName1,
					segmentText, textAngle, textOblique, 0.0,
					textHeight * scale, textWidth,
					new DPoint2D((double)(textX * scale), (double)(textY * scale)), refAlign);

					mSimpleText.ArtCadStyleID = (int) CADStyleID;
					

					this.m_pdataSet.Add(mSimpleText);
					segmentText.Clear();
					newFontStyle = FontStyle.Regular;
				}
				
			}//end foreach

			// All collected lines and arcs are added in one call with the shared precision
			// tolerance. The Select:None command is sent only when there were segments to add.
			if (segmentList.Count > 0)
			{
				m_pdataSet.Add(segmentList, DataTools.Methods.PrecisionTolerance);

				_Execute.Invoke(SettingsData.Globals.MdiParent, new object[] { "Select:None\r\n" });
			}


			this.m_pdataSet.DataChanged -= new EventHandler<ArtDataSet.DatabaseChangedEventArgs>(this.SaveChangeRecords);
			

			// Each Add record is placed on the current worksheet and added to the MDI parent's
			// selection by entity ID. Other change types are ignored, and the list is set to null
			// afterwards.
			if (changeRecords != null)
			{
				foreach (ArtDataSet.ChangeRecord change in changeRecords)
				{
					// Don't bother with Modify...
					if (change.Type == ArtDataSet.ChangeType.Add)
					{
						m_pdataSet.SetSheetNumber(change.Entity, SettingsData.Globals.WorkSheet);
						
						_Execute.Invoke(SettingsData.Globals.MdiParent, new object[] { "Select:ADDENTITYID " + change.Entity.EntityID + "\n" });
					}
				}

				this.changeRecords = null;
			}

			// These commands are sent in order: refresh the selection, run a simple cleanup, close
			// the undo bracket, resume display updates, force a critical redraw, then zoom to the
			// extents.
			_Execute.Invoke(SettingsData.Globals.MdiParent, new object[] { "Select:REFRESH\r\n" });
			_Execute.Invoke(SettingsData.Globals.MdiParent, new object[] { "Transform:SimpleCleanup\n" });
			
			this.m_pdataSet.DisableMutipleUndo();

			_Execute.Invoke(SettingsData.Globals.MdiParent, new object[] { "VIEW:SUSPENDUPDATEOFF\r\n" });
			_Execute.Invoke(SettingsData.Globals.MdiParent, new object[] { "VIEW:UPDATEDISPLAYCRITICAL\r\n" });
			_Execute.Invoke(SettingsData.Globals.MdiParent, new object[] { "VIEW:ZoomExtents\r\n" });
		}
		#endregion

		/// <summary>
		/// When the drawing has entities and forceClose is false, the user is asked whether to
		/// accept the parts. Yes runs the export, No skips it, and Cancel keeps the form open
		/// without saving settings. In every other case the remaining entities are selected and
		/// erased.
		/// </summary>
		private void FormArtCad_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (VeCAD.CountEntities() > 0)
			{
				if (forceClose == false)
				{
					DialogResult drResult = ArtMessageBox.MessageBoxEx.Show(
					"Do you want to accept the part(s)?",
					"ArtCad", MessageBoxButtons.YesNoCancel);
					if (drResult == DialogResult.Yes)
					{
						ExportShapesToToolShop(ModifyShapes);
					}
					else if (drResult == DialogResult.Cancel)
					{
						e.Cancel = true;
						return;
					}
				}

				// When nothing is selected, SelectEntity is called so that the SelErase call that
				// follows has entities to act on.
				if (VeCAD.SelCount() == 0)
				{
					VeCAD.SelectEntity(0, 1);
				}

				if (VeCAD.SelCount() > 0)
				{
					VeCAD.SelErase();
				}
			}

			// The navigator's presence and its left, top, width and height are stored before
			// SaveArtCadSettings runs. FormArtCad_Shown reopens the navigator when bShowNavigator
			// is set.
			this.bShowNavigator = (VeCAD.NavGetParam(CadApi.CAD_NAV_EXIST) == 1) ? true : false;
			this.navX = VeCAD.NavGetParam(CadApi.CAD_NAV_LEFT);
			this.navY = VeCAD.NavGetParam(CadApi.CAD_NAV_TOP);
			this.navWidth = VeCAD.NavGetParam(CadApi.CAD_NAV_WIDTH);
			this.navHeight = VeCAD.NavGetParam(CadApi.CAD_NAV_HEIGHT);

			SaveArtCadSettings();
		}

		private void objectPropertiesToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			objectPropertiesToolStrip.Visible = objectPropertiesToolStripMenuItem.Checked;	
		}

		/// <summary>
		/// Checking the item shows both strips and creates the command window inside
		/// commandToolStrip at that strip's current size. Unchecking hides both strips and deletes
		/// the command window.
		/// </summary>
		private void commandLineToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			if (commandLineToolStripMenuItem.Checked == true)
			{
				this.commandToolStrip.Visible = commandLineToolStripMenuItem.Checked;
				this.acceptToolStrip.Visible = commandLineToolStripMenuItem.Checked;
				VeCAD.CWCreate(this.commandToolStrip.Handle.ToInt32(), 0, 0,
					this.commandToolStrip.Width, this.commandToolStrip.Height);

				VeCAD.CWPutText(" ");

			}
			else
			{
				this.acceptToolStrip.Visible = commandLineToolStripMenuItem.Checked;
				this.commandToolStrip.Visible = commandLineToolStripMenuItem.Checked;
				VeCAD.CWDelete();
			}
		}

		private void dimensionToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			this.dimensionToolStrip.Visible = this.dimensionStyleToolStripMenuItem.Checked;
		}

		/// <summary>
		/// The timer turns itself off once the position has not changed since the previous tick,
		/// but the label is still written on that last tick. Values show three decimals, so 12.5
		/// appears as 12.500.
		/// </summary>
		private void mouseCoordinateUpdateTimer_Tick(object sender, EventArgs e)
		{
			if ( (xMousePos == xPrevMousePos
				&& yMousePos == yPrevMousePos
				&& zMousePos == zPrevMousePos) == true)
			{
				this.mouseCoordinateUpdateTimer.Enabled = false;
			}

			xPrevMousePos = xMousePos;
			yPrevMousePos = yMousePos;
			zPrevMousePos = zMousePos;


			// Update the status bar with the mouse position.
			this.mainStatusLabel0.Text = String.Format(" {0:F3} : {1:F3} : {2:F3} ", xMousePos, yMousePos, zMousePos);
		}

		private void tipOfTheDayToolStripMenuItem_Click(object sender, EventArgs e)
		{
			OnTipOfTheDay();
		}

		private void FormArtCad_Shown(object sender, EventArgs e)
		{
			if (true == bShowTipAtStartup)
			{
				OnTipOfTheDay();
			}

			if (bShowNavigator == true)
			{
				OnViewAview();
			}
		}

		/// <summary>
		/// The ribbon items forward to the matching menu click handlers, so both paths run the same
		/// code.
		/// </summary>
		private void rbnModifyShapes_ItemActivated(object sender, QCompositeEventArgs e)
		{
			modifyShapesToolStripMenuItem_Click(sender, e);
		}

		private void rbnCreateShapes_ItemActivated(object sender, QCompositeEventArgs e)
		{
			createShapesToolStripMenuItem_Click(sender, e);
		}

		#region OSNAP: Object Snap
		
		/// <summary>
		/// Both handlers are detached while the twin control's Checked is set, which stops the
		/// change from calling this method again; they are reattached afterwards. Unchecking clears
		/// only the endpoint bit of snapModeSaved and checking sets it, so the other snap modes
		/// keep their state. The snap handlers that follow use the same pattern for their own bits.
		/// </summary>
		private void endPointToolStripButton_CheckedChanged(object sender, EventArgs e)
		{
			ToolStripButton tsb = null;
			ToolStripMenuItem tsm = null;
			bool bChecked = false;

			this.endPointToolStripButton.CheckedChanged -= new System.EventHandler(this.endPointToolStripButton_CheckedChanged);
			this.toEndpointToolStripMenuItem.CheckedChanged -= new System.EventHandler(this.endPointToolStripButton_CheckedChanged);


			if (sender is ToolStripButton)
			{
				tsb = (ToolStripButton)sender;
				bChecked = tsb.Checked;
				toEndpointToolStripMenuItem.Checked = bChecked;
			}
			else
			{
				tsm = (ToolStripMenuItem)sender;
				bChecked = tsm.Checked;
				endPointToolStripButton.Checked = bChecked;
			}

			this.endPointToolStripButton.CheckedChanged += new System.EventHandler(this.endPointToolStripButton_CheckedChanged);
			this.toEndpointToolStripMenuItem.CheckedChanged += new System.EventHandler(this.endPointToolStripButton_CheckedChanged);

			// Only the endpoint bit changes. For example, if the endpoint and centre bits are set
			// and the endpoint is unchecked, only the centre bit stays set, and the full mask is
			// then sent to the control.
			snapModeSaved = (bChecked == false) 
				? (snapModeSaved &= ~CadApi.CAD_SNAP_ENDPOINT)
				: (snapModeSaved | CadApi.CAD_SNAP_ENDPOINT);

			VeCAD.SnapPutMode(snapModeSaved);
		}

		private void midPointToolStripButton_CheckedChanged(object sender, EventArgs e)
		{
			ToolStripButton tsb = null;
			ToolStripMenuItem tsm = null;
			bool bChecked = false;

			this.midPointToolStripButton.CheckedChanged -= new System.EventHandler(this.midPointToolStripButton_CheckedChanged);
			this.toMidpointToolStripMenuItem.CheckedChanged -= new System.EventHandler(this.midPointToolStripButton_CheckedChanged);


			if (sender is ToolStripButton)
			{
				tsb = (ToolStripButton)sender;
				bChecked = tsb.Checked;
				toMidpointToolStripMenuItem.Checked = bChecked;
			}
			else
			{
				tsm = (ToolStripMenuItem)sender;
				bChecked = tsm.Checked;
				midPointToolStripButton.Checked = bChecked;
			}

			this.midPointToolStripButton.CheckedChanged += new System.EventHandler(this.midPointToolStripButton_CheckedChanged);
			this.toMidpointToolStripMenuItem.CheckedChanged += new System.EventHandler(this.midPointToolStripButton_CheckedChanged);

			snapModeSaved = (bChecked == false)
				? (snapModeSaved &= ~CadApi.CAD_SNAP_MIDPOINT)
				: (snapModeSaved | CadApi.CAD_SNAP_MIDPOINT);

			VeCAD.SnapPutMode(snapModeSaved);
		}

		private void centreToolStripButton_CheckedChanged(object sender, EventArgs e)
		{
			ToolStripButton tsb = null;
			ToolStripMenuItem tsm = null;
			bool bChecked = false;

			this.centreToolStripButton.CheckedChanged -= new System.EventHandler(this.centreToolStripButton_CheckedChanged);
			this.toCentreToolStripMenuItem.CheckedChanged -= new System.EventHandler(this.centreToolStripButton_CheckedChanged);


			if (sender is ToolStripButton)
			{
				tsb = (ToolStripButton)sender;
				bChecked = tsb.Checked;
				toCentreToolStripMenuItem.Checked = bChecked;
			}
			else
			{
				tsm = (ToolStripMenuItem)sender;
				bChecked = tsm.Checked;
				centreToolStripButton.Checked = bChecked;
			}

			this.centreToolStripButton.CheckedChanged += new System.EventHandler(this.centreToolStripButton_CheckedChanged);
			this.toCentreToolStripMenuItem.CheckedChanged += new System.EventHandler(this.centreToolStripButton_CheckedChanged);

			snapModeSaved = (bChecked == false)
				? (snapModeSaved &= ~CadApi.CAD_SNAP_CENTER)
				: (snapModeSaved | CadApi.CAD_SNAP_CENTER);

			VeCAD.SnapPutMode(snapModeSaved);
		}

		private void pointToolStripButton_CheckedChanged(object sender, EventArgs e)
		{
			ToolStripButton tsb = null;
			ToolStripMenuItem tsm = null;
			bool bChecked = false;

			this.pointToolStripButton.CheckedChanged -= new System.EventHandler(this.pointToolStripButton_CheckedChanged);
			this.toNodeToolStripMenuItem.CheckedChanged -= new System.EventHandler(this.pointToolStripButton_CheckedChanged);


			if (sender is ToolStripButton)
			{
				tsb = (ToolStripButton)sender;
				bChecked = tsb.Checked;
				toNodeToolStripMenuItem.Checked = bChecked;
			}
			else
			{
				tsm = (ToolStripMenuItem)sender;
				bChecked = tsm.Checked;
				pointToolStripButton.Checked = bChecked;
			}

			this.pointToolStripButton.CheckedChanged += new System.EventHandler(this.pointToolStripButton_CheckedChanged);
			this.toNodeToolStripMenuItem.CheckedChanged += new System.EventHandler(this.pointToolStripButton_CheckedChanged);

			snapModeSaved = (bChecked == false)
				? (snapModeSaved &= ~CadApi.CAD_SNAP_NODE)
				: (snapModeSaved | CadApi.CAD_SNAP_NODE);

			VeCAD.SnapPutMode(snapModeSaved);
		}

		private void intersectionToolStripButton_CheckedChanged(object sender, EventArgs e)
		{
			ToolStripButton tsb = null;
			ToolStripMenuItem tsm = null;
			bool bChecked = false;

			this.intersectionToolStripButton.CheckedChanged -= new System.EventHandler(this.intersectionToolStripButton_CheckedChanged);
			this.toIntersectionToolStripMenuItem.CheckedChanged -= new System.EventHandler(this.intersectionToolStripButton_CheckedChanged);


			if (sender is ToolStripButton)
			{
				tsb = (ToolStripButton)sender;
				bChecked = tsb.Checked;
				toIntersectionToolStripMenuItem.Checked = bChecked;
			}
			else
			{
				tsm = (ToolStripMenuItem)sender;
				bChecked = tsm.Checked;
				intersectionToolStripButton.Checked = bChecked;
			}

			this.intersectionToolStripButton.CheckedChanged += new System.EventHandler(this.intersectionToolStripButton_CheckedChanged);
			this.toIntersectionToolStripMenuItem.CheckedChanged += new System.EventHandler(this.intersectionToolStripButton_CheckedChanged);

			snapModeSaved = (bChecked == false)
				? (snapModeSaved &= ~CadApi.CAD_SNAP_INTER)
				: (snapModeSaved | CadApi.CAD_SNAP_INTER);

			VeCAD.SnapPutMode(snapModeSaved);
		}

		private void perpendicularToolStripButton_CheckedChanged(object sender, EventArgs e)
		{
			ToolStripButton tsb = null;
			ToolStripMenuItem tsm = null;
			bool bChecked = false;

			this.perpendicularToolStripButton.CheckedChanged -= new System.EventHandler(this.perpendicularToolStripButton_CheckedChanged);
			this.toPerpendicularToolStripMenuItem.CheckedChanged -= new System.EventHandler(this.perpendicularToolStripButton_CheckedChanged);


			if (sender is ToolStripButton)
			{
				tsb = (ToolStripButton)sender;
				bChecked = tsb.Checked;
				toPerpendicularToolStripMenuItem.Checked = bChecked;
			}
			else
			{
				tsm = (ToolStripMenuItem)sender;
				bChecked = tsm.Checked;
				perpendicularToolStripButton.Checked = bChecked;
			}

			this.perpendicularToolStripButton.CheckedChanged += new System.EventHandler(this.perpendicularToolStripButton_CheckedChanged);
			this.toPerpendicularToolStripMenuItem.CheckedChanged += new System.EventHandler(this.perpendicularToolStripButton_CheckedChanged);

			snapModeSaved = (bChecked == false)
				? (snapModeSaved &= ~CadApi.CAD_SNAP_PERPEND)
				: (snapModeSaved | CadApi.CAD_SNAP_PERPEND);

			VeCAD.SnapPutMode(snapModeSaved);
		} 
		#endregion // OSNAP

	}
}
