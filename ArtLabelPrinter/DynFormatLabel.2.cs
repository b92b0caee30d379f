/*
 * Runs a layout designer in which labels, text boxes and picture boxes are placed, dragged and
 * resized on the pPanel canvas, then saved to and loaded from XML through the ControlData table of
 * ds. Save rebuilds one row per canvas control before ds.WriteXml, and ClearFormAddDefaults turns
 * rows read by ds.ReadXml back into controls through AddControl. The PrintMode given to the
 * constructor chooses which PrintingSettings object GetPSett and SetPSett read and write, the
 * window caption, and which toolbox buttons stay visible. Selection, dragging and resizing share
 * four pieces of form state: selectedControl, the mouse anchor pnt, the width-to-height ratio, and
 * the unsaved-changes flag. The eight resize buttons created by CreateControlHandles must already
 * be on the canvas before ShowControlHandles runs with nothing selected, because that method looks
 * them up by name without checking.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.Security.Permissions;
using ArtDataSet;
using CaldaRen;
using CaldaRen.Barcode;
using ArtMessageBox;
using ArtLabelPrinter.Properties;
using SettingsData;

namespace ArtLabelPrinter
{
    /// <summary>
    /// Has tool and menu strips and has a panel object for design
    /// </summary>
    public partial class DynFormatLabel : Form
    {
        #region Variable Declarations & Constructor

        /// <summary>
        /// Set once in the constructor. It picks the settings source in GetPSett and SetPSett, the
        /// caption in SetTitleByMode and the visible tools in Load, and it is passed on to
        /// DynSelectFields.
        /// </summary>
        private PrintMode mintMode;
        /// <summary>
        /// Settings for the current mode. Paper size, landscape, printer, paper source and last
        /// barcode choice are written into it and then persisted through SetPSett followed by
        /// Settings.Default.Save().
        /// </summary>
        private PrintingSettings mpsett;
        /// <summary>
        /// Path shown in the caption. SetTitle sets it, and the Open and Save As handlers pass it
        /// to mpsett.SetLayoutFilePath through FilepathOpenFrom right after calling SetTitle.
        /// </summary>
        private string mstrOpenFrom = string.Empty;
        /// <summary>
        /// Display name for the mode. It is also the caption of the save prompts and the first word
        /// of the file dialog filter. It stays empty when the mode matches none of the five cases
        /// in SetTitleByMode.
        /// </summary>
        private string mstrFieldName = string.Empty;
        /// <summary>
        /// Load replaces this with a fresh dialog. Its PrinterSettings then carry the printer name,
        /// paper size, paper source and orientation for the rest of the session.
        /// </summary>
        private PrintDialog gobjPrintDialog = new PrintDialog();

        /// <summary>
        /// The order matters here. The mode must be stored before SetTitle and GetPSett read it,
        /// and InitializeComponent must create ds before the layout file is read into it. The three
        /// calls at the end then turn the loaded rows into controls.
        /// </summary>
        public DynFormatLabel(ArtDataSet.ArtTSDataBase DataSet, PrintMode DesignMode)
        {
            mds = DataSet;
            mintMode = DesignMode;
            // Creates ds, its two tables and every toolbar item. All later steps in the
            // constructor depend on these objects.
            InitializeComponent();
            SetTitle(string.Empty);
            // The templates folder must exist, because the missing-file fallback below writes into
            // it and the Save As dialog starts there.
            if (!Directory.Exists(Globals.DesignerTemplatesDir))
            {
                Directory.CreateDirectory(Globals.DesignerTemplatesDir);
            }
            mpsett = GetPSett();
            // A missing paper size, or one with a side above 4000, is replaced by a 500 by 500
            // size. The same 4000 bound is used when SetDefaultPrinterSizeCombo filters printer
            // paper sizes.
            if (mpsett.PrintSize == null || mpsett.PrintSize.Width > 4000 || mpsett.PrintSize.Height > 4000)
            {
                mpsett.PrintSize = new PaperSize("Envelope #10", 500, 500);
            }
            if (mpsett != null)
            {
                FormArtLabelPrinter.SanitiseAndUpdateSettings();
            }

            try
            {

                string tempOpenFrom = string.Empty;
                tempOpenFrom = mpsett.LayoutFilePath;
                // A relative stored path is resolved against the process's current directory
                // before the existence check.
                if (!Path.IsPathRooted(tempOpenFrom))
                {
                    tempOpenFrom = Path.GetFullPath(tempOpenFrom);
                }
                if (!File.Exists(tempOpenFrom))
                {
                    // On Yes, only the file name is kept and it is moved into the templates
                    // folder.
                    if (MessageBoxEx.Show("File not found!" + System.Environment.NewLine + " Use Default File '" + System.IO.Path.GetFileName(tempOpenFrom) + "'?", "Screen File Not Found", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        tempOpenFrom = System.IO.Path.Combine(Globals.DesignerTemplatesDir, System.IO.Path.GetFileName(tempOpenFrom));
                        mpsett.SetLayoutFilePath(tempOpenFrom);
                        // At this point ds holds only its designer schema and no rows. Writing it
                        // creates a valid empty layout file that the ReadXml below can load.
                        ds.WriteXml(tempOpenFrom);
                    }
                    else
                    {
                        // Declining ends construction before the tree, the controls and the resize
                        // buttons are built.
                        Close();
                        return;
                    }
                }
                SetTitle(tempOpenFrom);
                // Fills ControlData from the file. Rows become controls only when
                // ClearFormAddDefaults runs below.
                ds.ReadXml(tempOpenFrom);
            }
            catch (Exception)
            {
                throw;
            }

            // SetFormatForType adds the three root tree nodes, and ClearFormAddDefaults adds the
            // controls. CreateControlHandles comes last, and because selectedControl still points
            // at the last restored control, its closing ShowControlHandles(false) positions the
            // hidden buttons around that control.
            SetFormatForType();
            ClearFormAddDefaults();
            CreateControlHandles();
        }
        #region cleanup and form close
        /// <summary>
        /// components holds imageList1. The canvas controls are owned through the form's control
        /// tree.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Yes runs the same protected-folder check and write as the Save menu. A protected match
        /// or a failed write cancels the close. No closes without writing, and Cancel keeps the
        /// form open.
        /// </summary>
        private void DynFormatLabel_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (HasUnsavedChanges)
            {
                DialogResult result = MessageBoxEx.Show(string.Format(Resources.ConfirmOverwritePreferences, mpsett.LayoutFilePath), mstrFieldName, MessageBoxButtons.YesNoCancel);
                if (result == DialogResult.Yes)
                {
                    if (File.Exists(mpsett.LayoutFilePath))
                    {
                        // Upper-cases the full path and tests it against five fixed folder-name
                        // fragments. The non-short-circuit | evaluates all five, and the check
                        // applies only when the file already exists.
                        if (System.IO.Path.GetFullPath(mpsett.LayoutFilePath).ToUpper().Contains("MAINTENANCE") | System.IO.Path.GetFullPath(mpsett.LayoutFilePath).ToUpper().Contains("ARTHRMDEL") | System.IO.Path.GetFullPath(mpsett.LayoutFilePath).ToUpper().Contains("ARTPSC") | System.IO.Path.GetFullPath(mpsett.LayoutFilePath).ToUpper().Contains("ART VALRIVIA") | System.IO.Path.GetFullPath(mpsett.LayoutFilePath).ToUpper().Contains("ALPHARET"))
                        {
                            MessageBoxEx.Show(string.Format(Resources.CannotOverwritePreferences, mpsett.LayoutFilePath) + Environment.NewLine + Resources.UseSaveAsPreferences, mstrFieldName, MessageBoxButtons.OK);
                            e.Cancel = true;
                            return;
                        }
                    }
                    try
                    {
                        // Save rebuilds ControlData from the canvas and clears the selection
                        // first, so the written XML matches what is on screen.
                        Save();
                        ds.WriteXml(mpsett.LayoutFilePath);
                    }
                    catch (Exception ex)
                    {
                        MessageBoxEx.Show(string.Format(Resources.CannotOverwritePreferences, mpsett.LayoutFilePath) + Environment.NewLine + Environment.NewLine + ex.Message, mstrFieldName, MessageBoxButtons.OK);
                        e.Cancel = true;
                        return;
                    }
                    // Only a successful write reaches this point, so settings are persisted only
                    // together with the layout.
                    SetPSett(mpsett);
                    Settings.Default.Save();
                    return;
                }
                if (result == DialogResult.Cancel)
                {
                    e.Cancel = true;
                }
            }
        }
        #endregion
        #endregion
        #region Save Function
        /// <summary>
        /// Set by every editing path. It is cleared after a successful save or open, and the Open
        /// handler and FormClosing read it to decide whether to prompt.
        /// </summary>
        private bool HasUnsavedChanges
        {
            get { return mblnHasUnsavedChanges; }
        }
        private void SetHasUnsavedChanges(bool value)
        {
            mblnHasUnsavedChanges = value;
        }

        private string FilepathOpenFrom
        {
            get { return mstrOpenFrom; }
        }

        /// <summary>
        /// Stores the path and then rebuilds the caption, so the caption always reflects the last
        /// path passed in.
        /// </summary>
        private void SetTitle(string value)
        {
            mstrOpenFrom = value;
            SetTitleByMode(mintMode);
        }

        /// <summary>
        /// For example, NestPartLabel with path labels.xml gives "Nest Part Label - [labels.xml]",
        /// and an empty path gives just "Nest Part Label".
        /// </summary>
        private void SetTitleByMode(PrintMode mode)
        {
            mstrFieldName = string.Empty;

            if (mode == PrintMode.ArtMasterNest)
            {
                mstrFieldName = "Nest Report";
            }
            else if (mode == PrintMode.NestPartLabel)
            {
                mstrFieldName = "Nest Part Label";
            }
            else if (mode == PrintMode.TagPartLabel)
            {

                mstrFieldName = "Parts-List Part Label";
            }
            else if (mode == PrintMode.RemnantLabel)
            {

                mstrFieldName = "Remnant Label";
            }
            else if (mode == PrintMode.SheetStockLabel)
            {

                mstrFieldName = "Sheet Stock Label";
            }
            if (FilepathOpenFrom.Length > 0)
            {
                this.Text = mstrFieldName + " - [" + FilepathOpenFrom + "]";
            }
            else
            {
                this.Text = mstrFieldName;
            }
        }

        /// <summary>
        /// The four label modes each read their own property of Settings.Default. ArtMasterNest
        /// instead builds a new object from the Globals nest-report fields on every call, and any
        /// other mode yields null.
        /// </summary>
        public PrintingSettings GetPSett()
        {
            if (mintMode == PrintMode.TagPartLabel)
            {
                return Settings.Default.PartsPrintingSettings;
            }
            else if (mintMode == PrintMode.NestPartLabel)
            {
                return Settings.Default.NestLblPrintingSettings;
            }
            else if (mintMode == PrintMode.SheetStockLabel)
            {
                return Settings.Default.SheetPrintingSettings;
            }
            else if (mintMode == PrintMode.RemnantLabel)
            {
                return Settings.Default.RemnantPrintingSettings;
            }
            else if (mintMode == PrintMode.ArtMasterNest)
            {
                PrintingSettings setting = new PrintingSettings();
                try
                {
                    // If the stored nest report path makes SetLayoutFilePath throw
                    // ArgumentException, the default nest file in the templates folder replaces
                    // it, both in Globals and in the setting.
                    setting.SetLayoutFilePath(Globals.NstRptSaveFile);

                }
                catch (ArgumentException)
                {
                    Globals.NstRptSaveFile = System.IO.Path.Combine(Globals.DesignerTemplatesDir, Resources.DefaultFileName_Nest);
                    setting.SetLayoutFilePath(Globals.NstRptSaveFile);
                }
                setting.PrintLandscape = Globals.NstRptLandScape;
                setting.LayoutFileExtension = "xml";
                setting.PrinterName = Globals.NstRptPrinterName;
                setting.PrintSize = Globals.NstRptPrintSize;
                setting.PrintSource = Globals.NstRptPrintSource;
                return setting;
            }
            return null;
        }

        /// <summary>
        /// Mirrors GetPSett. Label modes store the object back into Settings.Default, and the
        /// caller saves afterwards. The nest report mode copies the fields into Globals and
        /// persists them through SaveToolShopProperties.
        /// </summary>
        public void SetPSett(PrintingSettings p)
        {
            if (mintMode == PrintMode.TagPartLabel)
            {
                Settings.Default.PartsPrintingSettings = p;
                return;
            }
            if (mintMode == PrintMode.NestPartLabel)
            {
                Settings.Default.NestLblPrintingSettings = p;
                return;
            }
            if (mintMode == PrintMode.SheetStockLabel)
            {
                Settings.Default.SheetPrintingSettings = p;
                return;
            }
            if (mintMode == PrintMode.RemnantLabel)
            {
                Settings.Default.RemnantPrintingSettings = p;
                return;
            }
            if (mintMode == PrintMode.ArtMasterNest)
            {
                // An empty or null layout path is defaulted before copying, so
                // Globals.NstRptSaveFile never receives an empty value from here.
                if (p.LayoutFilePath == null || p.LayoutFilePath.Length == 0)
                    p.SetLayoutFilePath(System.IO.Path.Combine(Globals.DesignerTemplatesDir, Resources.DefaultFileName_Nest));
                Globals.NstRptSaveFile = p.LayoutFilePath;
                Globals.NstRptLandScape = p.PrintLandscape;
                Globals.NstRptPrinterName = p.PrinterName;
                Globals.NstRptPrintSize = p.PrintSize;
                Globals.NstRptPrintSource = p.PrintSource;
                Globals.SaveToolShopProperties();
            }
        }

        #endregion
        #region Selecting Type of Label
        /// <summary>
        /// Each root node uses the same resource text as both key and label. FillTreeView and
        /// ShowControlHandles look the roots up by that key, so these texts must stay unique.
        /// </summary>
        private void SetFormatForType()
        {
            // nodes
            tvFields.Nodes.Clear();
            tvFields.Nodes.Add(Resources.Fields_Text_Data, Resources.Fields_Text_Data);
            tvFields.Nodes.Add(Resources.Fields_Text_Text, Resources.Fields_Text_Text);
            tvFields.Nodes.Add(Resources.Fields_Text_Image, Resources.Fields_Text_Image);
        }

        /// <summary>
        /// Fonts are loaded first so the font combo has entries to show. If no printer name is
        /// stored, the printer dialog opens before the stored settings are copied into
        /// gobjPrintDialog and the canvas is sized.
        /// </summary>
        private void FormArtLabelPrinter_Load(object sender, System.EventArgs e)
        {
            ReloadFonts();
            gobjPrintDialog = new PrintDialog();
            // Only an exactly empty string triggers the dialog. A null printer name is not matched
            // here.
            if (mpsett.PrinterName == string.Empty)
            {
                tbPrint_Click(tbPrint, new System.EventArgs());
            }
            gobjPrintDialog.PrinterSettings.DefaultPageSettings.PaperSize = mpsett.PrintSize;
            gobjPrintDialog.PrinterSettings.DefaultPageSettings.Landscape = mpsett.PrintLandscape;
            gobjPrintDialog.PrinterSettings.PrinterName = mpsett.PrinterName;
            gobjPrintDialog.PrinterSettings.DefaultPageSettings.PaperSource = mpsett.PrintSource;
            // Setting SelectedItem inside the combo fill raises cmbPaperSize_SelectedIndexChanged.
            // That resizes the canvas and persists the settings before the explicit SetDown_pPanel
            // below.
            SetDefaultPrinterSizeCombo();
            chkLandscape.Checked = mpsett.PrintLandscape;
            SetDown_pPanel(mpsett.PrintSize);

            // Both nest modes hide compass, part shape, sheet stock and the Report Manager menu.
            // Part labels hide sheet stock, while remnant and sheet-stock labels hide shape, nest
            // and compass. Text, data, picture and barcode tools remain in every mode.
            if (mintMode == PrintMode.ArtMasterNest || mintMode == PrintMode.NestPartLabel)
            {
                tbCompass.Visible = false;
                tbShape.Visible = false;
                rToolStripMenuItem.Visible = false;
                tbSheetStock.Visible = false;
            }
            else if (mintMode == PrintMode.TagPartLabel)
            {
                tbSheetStock.Visible = false;
            }
            else if (mintMode == PrintMode.RemnantLabel)
            {
                tbShape.Visible = false;
                tbNest.Visible = false;
                tbCompass.Visible = false;
            }
            else if (mintMode == PrintMode.SheetStockLabel)
            {
                tbShape.Visible = false;
                tbNest.Visible = false;
                tbCompass.Visible = false;
            }
            // assign events for leave/enter main window.
            pnlForeground.Enter += new System.EventHandler(pPanel_Focus);
            // Focus entering or leaving the scrolling panel is routed to pPanel_Focus. Each canvas
            // control gets the same wiring in PaintEventCtrl_ControlAdded.
            pnlForeground.Leave += new System.EventHandler(pPanel_Focus);
        }

        #region Page Setup BLOCK

        /// <summary>
        /// Stores the size in mpsett and sizes the canvas with one pixel per PaperSize unit. For
        /// example, 400 by 600 gives a 400-wide, 600-tall canvas in portrait and 600 by 400 in
        /// landscape.
        /// </summary>
        private void SetDown_pPanel(PaperSize pSize)
        {
            mpsett.PrintSize = pSize;
            if (mpsett.PrintLandscape)
            {
                pPanel.Width = pSize.Height;
                pPanel.Height = pSize.Width;
            }
            else
            {
                pPanel.Width = pSize.Width;
                pPanel.Height = pSize.Height;
            }
        }

        /// <summary>
        /// Lists the paper sizes of the stored printer, read through a new PrinterSettings. It
        /// selects the entry whose name, width and height all equal mpsett.PrintSize, and if none
        /// matches, nothing is selected.
        /// </summary>
        private void SetDefaultPrinterSizeCombo()
        {
            cmbPaperSize.Items.Clear();
            PaperSizeDisplayMember PSDM;
            PrinterSettings ps = new PrinterSettings();
            ps.PrinterName = mpsett.PrinterName;
            PaperSize itemPaperSize;
            foreach (PaperSize itemPaperSize_loopVariable in ps.PaperSizes)
            {
                itemPaperSize = itemPaperSize_loopVariable;
                // Skips sizes whose Kind value is not a named member of its enum type.
                if (!Enum.IsDefined(itemPaperSize.Kind.GetType(), itemPaperSize.Kind))
                {
                    continue;
                }
                // Keeps only sizes with both sides above 10 and at most 4000. For example, 850 by
                // 1100 is listed, 5 by 5 is dropped and 4500 by 1000 is dropped.
                if (itemPaperSize.Width > 10 & itemPaperSize.Height > 10 && (itemPaperSize.Width <= 4000 && itemPaperSize.Height <= 4000))
                {
                    PSDM = new PaperSizeDisplayMember(itemPaperSize);
                    cmbPaperSize.Items.Add(PSDM);

                    if (mpsett.PrintSize.PaperName == itemPaperSize.PaperName && mpsett.PrintSize.Width == itemPaperSize.Width && mpsett.PrintSize.Height == itemPaperSize.Height)
                    {
                        cmbPaperSize.SelectedItem = PSDM;
                    }
                }
            }
        }

        /// <summary>
        /// Ignores anything in the combo that is not a PaperSizeDisplayMember. A valid choice
        /// resizes the canvas and is persisted immediately.
        /// </summary>
        private void cmbPaperSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cmbPaperSize.SelectedItem is PaperSizeDisplayMember)
            {
                SetDown_pPanel((PaperSize)(PaperSizeDisplayMember)cmbPaperSize.SelectedItem);
                SetPSett(mpsett);
                Settings.Default.Save();
            }
        }

        #endregion

        #endregion

        void ReloadFonts()
        {
            tsValueFontList.ReloadFonts();
        }

        #region Clear Form & Add Defaults
        /// <summary>
        /// Rebuilds the tree from scratch. Each canvas control whose exact type is Label, TextBox
        /// or PictureBox gets a child node under the matching root, keyed by its window handle as a
        /// string. The resize Buttons and any subclasses are not listed.
        /// </summary>
        private void FillTreeView()
        {
            tvFields.BeginUpdate();
            SetFormatForType();
            Type tLabel = typeof(Label);
            Type tTextbox = typeof(TextBox);
            Type tPicture = typeof(PictureBox);
            Type t = null;
            foreach (Control c in pPanel.Controls)
            {
                t = c.GetType();
                if (t.Equals(tLabel))
                {
                    // The handle-string key is what lets treeView2_NodeMouseClick map a clicked
                    // node back to its control through Control.FromHandle.
                    tvFields.Nodes[Resources.Fields_Text_Data].Nodes.Add(c.Handle.ToString(), c.Text);
                }
                if (t.Equals(tTextbox))
                {
                    tvFields.Nodes[Resources.Fields_Text_Text].Nodes.Add(c.Handle.ToString(), c.Text);
                }
                if (t.Equals(tPicture))
                {
                    // Picture nodes are labelled with the Tag's string form, because picture boxes
                    // have no visible text.
                    tvFields.Nodes[Resources.Fields_Text_Image].Nodes.Add(c.Handle.ToString(), c.Tag.ToString());
                }
            }
            tvFields.Sort();
            tvFields.EndUpdate();
        }
        /// <summary>
        /// Recreates one control per ControlData row through AddControl, then applies the stored
        /// visibility, font, bounds, colours and alignment. Existing canvas controls are not
        /// removed, so callers clear the canvas first. Afterwards it copies the printer settings
        /// into gobjPrintDialog and rebuilds the tree.
        /// </summary>
        private void ClearFormAddDefaults()
        {
            Control curLabel;
            foreach (DataRow cR in ds.Tables["ControlData"].Rows)
            {
                curLabel = AddControl(cR["ctlType"].ToString(), cR["ctlName"].ToString(), cR["text"].ToString(), cR["itemTag"].ToString(), cR);
                // Reassigned for every row, so after the loop it refers to the last restored
                // control, or to null when the last row's type was not recognised.
                selectedControl = curLabel;
                if (curLabel == null)
                {
                    continue;
                }
                // Visibility and the four bounds are converted outside any try, so every row must
                // carry parseable values for them. Each optional property below has its own try,
                // and a bad value there leaves the control's default in place.
                curLabel.Visible = System.Convert.ToBoolean(cR["visible"].ToString());
                // Style bits are OR-ed together. For example, bold and underline both true gives
                // Bold | Underline.
                FontStyle style = FontStyle.Regular;
                try
                {
                    if (System.Convert.ToBoolean(cR["fontBold"])) { style |= FontStyle.Bold; }
                }
                catch { }
                try
                {
                    if (System.Convert.ToBoolean(cR["fontItalic"])) { style |= FontStyle.Italic; }
                }
                catch { }
                try
                {
                    if (System.Convert.ToBoolean(cR["fontUnderline"])) { style |= FontStyle.Underline; }
                }
                catch { }
                try
                {
                    // Keeps the control's current GraphicsUnit. If the name or size cannot be
                    // used, the default font stays.
                    curLabel.Font = new Font(cR["fontName"].ToString(), System.Convert.ToSingle(cR["fontSize"].ToString()), style, curLabel.Font.Unit);
                }
                catch { }
                // Stored floats are rounded to Int16. For example, 12.5 becomes 12 and 13.5
                // becomes 14 under round-half-to-even, and values outside -32768 to 32767 throw.
                curLabel.Left = System.Convert.ToInt16(cR["left"]);
                curLabel.Top = System.Convert.ToInt16(cR["top"]);
                curLabel.Width = System.Convert.ToInt16(cR["width"]);
                curLabel.Height = System.Convert.ToInt16(cR["height"]);
                try
                {
                    // Colours are stored as ToArgb integers in a float column. The name lookup
                    // falls back to a case-insensitive column match, so "ForeColor" finds the
                    // foreColor column.
                    curLabel.ForeColor = Color.FromArgb(Convert.ToInt32(cR["ForeColor"]));
                }
                catch
                { }
                try
                {
                    curLabel.BackColor = Color.FromArgb(Convert.ToInt32(cR["backColor"]));
                }
                catch
                { }
                try
                {
                    // The alignment text is an enum member name written by Save. Labels hold
                    // ContentAlignment names such as TopCenter, and text boxes hold
                    // HorizontalAlignment names such as Center.
                    if (curLabel is Label)
                    {
                        ((Label)curLabel).TextAlign = (ContentAlignment)Enum.Parse(typeof(ContentAlignment), cR["align"].ToString());
                    }
                    else if (curLabel is TextBox)
                    {
                        ((TextBox)curLabel).TextAlign = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), cR["align"].ToString());
                    }
                }
                catch
                { }


            }
            // Printer name, paper size and source are copied only when present. Orientation is
            // always copied.
            if (mpsett.PrinterName != null && mpsett.PrinterName != string.Empty)
            {
                gobjPrintDialog.PrinterSettings.PrinterName = mpsett.PrinterName;

            }
            if (mpsett.PrintSize != null)
            {
                gobjPrintDialog.PrinterSettings.DefaultPageSettings.PaperSize = mpsett.PrintSize;

            }
            if (mpsett.PrintSource != null)
            {
                gobjPrintDialog.PrinterSettings.DefaultPageSettings.PaperSource = mpsett.PrintSource;

            }
            gobjPrintDialog.PrinterSettings.DefaultPageSettings.Landscape = mpsett.PrintLandscape;

            SetPrintingSizesTopLeft();
            FillTreeView();
            // Moves focus to the canvas so key events start from it.
            pPanel.Select();
        }
        private void SetPrintingSizesTopLeft()
        {
        }


        #endregion

        #region Scroll Function
        /// <summary>
        /// Attached to the MouseUp of each canvas Label, TextBox and PictureBox. It pulls every
        /// control back so at least half of it stays on the canvas. For example, on a 400-wide
        /// canvas a 100-wide control at Left 380 moves to 350, and one whose Right is below 50 goes
        /// to Left -50.
        /// </summary>
        private void pPanel_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            foreach (Control c in pPanel.Controls)
            {
                if (c.Left > (pPanel.Width - c.Width / 2))
                {
                    c.Left = (pPanel.Width - c.Width / 2);
                }
                if (c.Right < (c.Width / 2))
                {
                    c.Left = (-(c.Width / 2));
                }
                if (c.Bottom < (c.Height / 2))
                {
                    c.Top = (-(c.Height / 2));
                }
                if (c.Top > (pPanel.Height - c.Height / 2))
                {
                    c.Top = (pPanel.Height - c.Height / 2);
                }
            }
            pPanel.Refresh();
        }
        #endregion

        #region Selecting a Control
        /// <summary>
        /// Selecting a control first clears the previous selection, then records the sender as
        /// selectedControl. It sets the SizeAll cursor that ctl_MouseMove uses as its drag marker,
        /// captures the aspect ratio for corner resizing, and shows the resize buttons. It then
        /// syncs the text toolbar to the control and stores the mouse anchor.
        /// </summary>
        private void ctl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            ClearControlHandles();

            Control c = sender as Control;
            if (c != null)
            {
                selectedControl = c;
                c.Select();
                c.Cursor = System.Windows.Forms.Cursors.SizeAll;
                // For example, a 200 by 50 control gives ratio 4. The corner handles use this
                // value to keep proportions.
                ratio = System.Convert.ToSingle(c.Width) / System.Convert.ToSingle(c.Height);
                ShowControlHandles(true);
                BringHandlesToFront();
                Type senderType = sender.GetType();
                Type labelType = typeof(System.Windows.Forms.Label);
                Type textBoxType = typeof(System.Windows.Forms.TextBox);
                Size cpy = c.Size;
                c.Size = cpy;

                if ((senderType.Equals(labelType) | senderType.Equals(textBoxType)))
                {
                    tscbForeColor.BackColor = System.Drawing.Color.FromArgb(c.ForeColor.ToArgb());
                    // The size combo's TextChanged handler is not detached here. It only rebuilds
                    // the font when the parsed whole-number size differs from the control's.
                    tscbFontSize.Text = System.Convert.ToString(c.Font.SizeInPoints);
                    // Detaching the handlers while the toolbar is filled keeps the programmatic
                    // updates from being applied back to the control as edits. Each off call is
                    // paired with an on call so every handler stays subscribed exactly once.
                    ToggleFontChangeEvents(false);
                    tsValueFontList.Text = c.Font.Name;
                    ToggleFontChangeEvents(true);
                    ToggleFontStyleEvents(false);
                    tbBold.Checked = c.Font.Bold;
                    tbItalic.Checked = c.Font.Italic;
                    tbUnderLine.Checked = c.Font.Underline;
                    ToggleFontStyleEvents(true);
                    ToggleAlignmentEvents(false);
                    // Only the three Top alignments map to a button, so any other label alignment
                    // leaves all three unchecked.
                    if (c is Label)
                    {
                        tbLeft.Checked = ((Label)c).TextAlign == ContentAlignment.TopLeft;
                        tbCenter.Checked = ((Label)c).TextAlign == ContentAlignment.TopCenter;
                        tbRight.Checked = ((Label)c).TextAlign == ContentAlignment.TopRight;
                    }
                    else if (c is TextBox)
                    {
                        tbLeft.Checked = ((TextBox)c).TextAlign == HorizontalAlignment.Left;
                        tbCenter.Checked = ((TextBox)c).TextAlign == HorizontalAlignment.Center;
                        tbRight.Checked = ((TextBox)c).TextAlign == HorizontalAlignment.Right;
                    }
                    ToggleAlignmentEvents(true);
                    try
                    {
                        // Light grey marks the selection. ClearControlHandles resets it to the
                        // canvas colour, so a selected control's own back colour is replaced.
                        c.BackColor = System.Drawing.Color.LightGray;
                    }
                    catch
                    { }
                    tscbForeColor.Enabled = true;
                    tsValueFontList.Enabled = true;
                    tscbFontSize.Enabled = true;
                    tbUnderLine.Enabled = true;
                    tbItalic.Enabled = true;
                    tbBold.Enabled = true;
                    tbLeft.Enabled = true;
                    tbCenter.Enabled = true;
                    tbRight.Enabled = true;
                }
                else
                {
                    // Picture boxes have no text, so the font, colour and alignment tools are
                    // disabled for them.
                    tscbForeColor.Enabled = false;
                    tsValueFontList.Enabled = false;
                    tscbFontSize.Enabled = false;
                    tbUnderLine.Enabled = false;
                    tbItalic.Enabled = false;
                    tbBold.Enabled = false;
                    tbLeft.Enabled = false;
                    tbCenter.Enabled = false;
                    tbRight.Enabled = false;
                }
                // The anchor is in the control's own coordinates. ctl_MouseMove subtracts it from
                // later positions to get the drag offset.
                pnt.X = e.X;
                pnt.Y = e.Y;
                ShowControlHandles(true);
            }
        }

        /// <summary>
        /// Removing with a new delegate of the same target and method drops one matching
        /// subscription. An unbalanced pair would leave the handler attached twice or not at all.
        /// </summary>
        private void ToggleFontChangeEvents(bool on)
        {
            if (on) {
                this.tsValueFontList.TextChanged += new System.EventHandler(tsValueFontList_SelectedIndexChanged);
            }
            else
            {
                this.tsValueFontList.TextChanged -= new System.EventHandler(tsValueFontList_SelectedIndexChanged);
            }
        }
        private void ToggleFontStyleEvents(bool on)
        {
            if (on) {
                this.tbItalic.CheckedChanged += new System.EventHandler(SelectedControl_ChangeFontStyle);
                this.tbUnderLine.CheckedChanged += new System.EventHandler(SelectedControl_ChangeFontStyle);
                this.tbBold.CheckedChanged += new System.EventHandler(SelectedControl_ChangeFontStyle);
            }
            else
            {
                this.tbItalic.CheckedChanged -= new System.EventHandler(SelectedControl_ChangeFontStyle);
                this.tbUnderLine.CheckedChanged -= new System.EventHandler(SelectedControl_ChangeFontStyle);
                this.tbBold.CheckedChanged -= new System.EventHandler(SelectedControl_ChangeFontStyle);
            }
        }
        private void ToggleAlignmentEvents(bool on)
        {
            if (on) {
                this.tbLeft.CheckedChanged += new System.EventHandler(SelectedControl_ChangeFontStyle);
                this.tbCenter.CheckedChanged += new System.EventHandler(SelectedControl_ChangeFontStyle);
                this.tbRight.CheckedChanged += new System.EventHandler(SelectedControl_ChangeFontStyle);
            }
            else
            {
                this.tbLeft.CheckedChanged -= new System.EventHandler(SelectedControl_ChangeFontStyle);
                this.tbCenter.CheckedChanged -= new System.EventHandler(SelectedControl_ChangeFontStyle);
                this.tbRight.CheckedChanged -= new System.EventHandler(SelectedControl_ChangeFontStyle);
            }
        }
        /// <summary>
        /// Dragging happens only while the left button is held and the cursor is SizeAll. The new
        /// position is the old one plus the mouse offset, snapped to a 5-pixel grid and clamped so
        /// half the control stays on the canvas.
        /// </summary>
        private void ctl_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {

            Control c = sender as Control;
            if (c != null)
            {
                if ((e.Button == System.Windows.Forms.MouseButtons.Left))
                {
                    selectedControl = c;
                    if (c.Cursor == Cursors.SizeAll)
                    {
                        try
                        {
                            Point loc = new Point(c.Left + e.X - pnt.X, c.Top + e.Y - pnt.Y);
                            // Integer division truncates toward zero. For example, Left 100 with
                            // e.X 37 and pnt.X 10 gives 127 and then 125, while -7 snaps to -5.
                            loc.X = Convert.ToInt32(loc.X / 5) * 5;
                            loc.Y = Convert.ToInt32(loc.Y / 5) * 5;
                            if (loc.X < -(c.Width / 2))
                            {
                                loc.X = -(c.Width / 2);
                            }
                            if (loc.Y < -(c.Height / 2))
                            {
                                loc.Y = -(c.Height / 2);
                            }
                            if (loc.X > pPanel.Width - c.Width / 2)
                            {
                                loc.X = pPanel.Width - c.Width / 2;
                            }
                            if (loc.Y > pPanel.Height - c.Height / 2)
                            {
                                loc.Y = pPanel.Height - c.Height / 2;
                            }
                            // The dirty flag is set only when the snapped position actually
                            // changes, so small mouse jitter within a grid cell does not mark the
                            // layout.
                            if (c.Location != loc)
                            {
                                SetHasUnsavedChanges(true);
                            }
                            c.Location = loc;
                            ShowControlHandles(true);
                            pPanel.Refresh();
                        }
                        catch
                        { }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when there is no selection. Otherwise it restores the Hand cursor, which
        /// stops dragging, and resets the back colour. ShowControlHandles(false) runs while the old
        /// control is still selected so its tree node and buttons are updated, and only then is the
        /// selection cleared and the tree rebuilt.
        /// </summary>
        private void ClearControlHandles()
        {
            if (selectedControl != null)
            {
                this.selectedControl.Cursor = Cursors.Hand;
                try
                {
                    selectedControl.BackColor = pPanel.BackColor;
                }
                catch
                { }
                ShowControlHandles(false);
                selectedControl = null;
                FillTreeView();
            }
        }
        #endregion

        #region Change Font or Color

        /// <summary>
        /// The combo text is parsed as an integer for the comparison and as a float for the new
        /// font. For example, "12" on a 9-point label gives a 12-point font in the same family,
        /// style and unit. Parse failures are ignored.
        /// </summary>
        private void cmbFontSize_TextChanged(object sender, System.EventArgs e)
        {
            if (selectedControl != null)
            {
                try
                {
                    if ((selectedControl.Font.SizeInPoints != System.Convert.ToInt16((tscbFontSize.Text))))
                    {
                        SetHasUnsavedChanges(true);
                        selectedControl.Font = new Font(selectedControl.Font.FontFamily.Name, System.Convert.ToSingle(tscbFontSize.Text), selectedControl.Font.Style, selectedControl.Font.Unit);
                    }
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Backing field for HasUnsavedChanges.
        /// </summary>
        bool mblnHasUnsavedChanges = false;
        /// <summary>
        /// Designer wiring calls this for both SelectedIndexChanged and TextChanged. It rebuilds
        /// the font only when the family name differs, keeping size, style and unit.
        /// </summary>
        private void tsValueFontList_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (selectedControl != null)
            {
                try
                {
                    if ((selectedControl.Font.FontFamily.Name != tsValueFontList.Text))
                    {
                        SetHasUnsavedChanges(true);
                        selectedControl.Font = new Font(tsValueFontList.Text, selectedControl.Font.SizeInPoints, selectedControl.Font.Style, selectedControl.Font.Unit);
                    }
                }
                catch
                { }
            }

        }

        /// <summary>
        /// Shared by the bold, italic, underline and three alignment buttons. It rebuilds the whole
        /// font style from the three style toggles and the alignment from the alignment toggles, so
        /// the toolbar state rather than the clicked button decides the result.
        /// </summary>
        private void SelectedControl_ChangeFontStyle(object sender, System.EventArgs e)
        {
            ToolStripButton b = sender as ToolStripButton;
            if (b.Checked)
            {
                if ((b.Name.ToLower().StartsWith("font")))
                {
                    ToggleAlignmentEvents(false);
                    if (tbLeft != sender) { tbLeft.Checked = false; }
                    if (tbCenter != sender) { tbCenter.Checked = false; }
                    if (tbRight != sender) { tbRight.Checked = false; }
                    ToggleAlignmentEvents(true);
                }
            }
            if (selectedControl != null)
            {
                FontStyle fStyle = FontStyle.Regular;
                if (tbBold.Checked) { fStyle |= FontStyle.Bold; }
                if (tbItalic.Checked) { fStyle |= FontStyle.Italic; }
                if (tbUnderLine.Checked) { fStyle |= FontStyle.Underline; }
                // The font is replaced only when the style actually changes, which keeps the dirty
                // flag accurate.
                if (fStyle != selectedControl.Font.Style)
                {
                    SetHasUnsavedChanges(true);
                    selectedControl.Font = new Font(selectedControl.Font.Name, selectedControl.Font.SizeInPoints, fStyle, selectedControl.Font.Unit);
                }
                if (selectedControl is Label)
                {
                    ContentAlignment align = ContentAlignment.TopLeft;
                    // Right takes precedence over center, and left is the fallback. For example,
                    // center and right both checked gives TopRight.
                    if (tbRight.Checked) { align = ContentAlignment.TopRight; }
                    else if (tbCenter.Checked) { align = ContentAlignment.TopCenter; }
                    if (((Label)selectedControl).TextAlign != align)
                    {
                        SetHasUnsavedChanges(true);
                    }
                    ((Label)selectedControl).TextAlign = align;
                }
                else if (selectedControl is TextBox)
                {
                    HorizontalAlignment align = HorizontalAlignment.Left;
                    if (tbRight.Checked) { align = HorizontalAlignment.Right; }
                    else if (tbCenter.Checked) { align = HorizontalAlignment.Center; }
                    if (((TextBox)selectedControl).TextAlign != align)
                    {
                        SetHasUnsavedChanges(true);
                    }
                    ((TextBox)selectedControl).TextAlign = align;
                }
            }

        }
        #endregion

        #region Save Layout

        /// <summary>
        /// Clearing the selection first removes the light-grey marking and hides the resize
        /// buttons. The table is then emptied and refilled with one row per canvas control,
        /// skipping Buttons, which are the resize buttons.
        /// </summary>
        private void Save()
        {
            ClearControlHandles();
            ds.Tables["ControlData"].Clear();
            foreach (Control c in pPanel.Controls)
            {
                if (c.GetType().Equals(typeof(System.Windows.Forms.Button)))
                {
                    continue;
                }
                // An empty value array creates a row with default column values, which are filled
                // in one by one below.
                DataRow cR = ds.Tables["ControlData"].Rows.Add(new object[] { });
                cR["ctlName"] = c.Name;
                cR["visible"] = c.Visible;
                cR["fontName"] = c.Font.Name;
                cR["fontBold"] = c.Font.Bold;
                cR["fontItalic"] = c.Font.Italic;
                cR["fontSize"] = c.Font.SizeInPoints;
                cR["fontUnderline"] = c.Font.Underline;
                cR["left"] = c.Left;
                cR["top"] = c.Top;
                cR["width"] = c.Width;
                cR["height"] = c.Height;
                cR["text"] = c.Text;
                // Every saved control must carry a LabelItemInfo tag, because the cast is not
                // checked. AddControl later receives this text as CtlData to pick the kind of
                // picture box.
                cR["itemTag"] = ((LabelItemInfo)c.Tag).GetText();
                // The full type name, such as System.Windows.Forms.Label, is the key that
                // AddControl's switch matches on load.
                cR["ctlType"] = c.GetType().ToString();
                cR["foreColor"] = c.ForeColor.ToArgb();
                cR["backColor"] = c.BackColor.ToArgb();
                if (c is Label)
                {
                    cR["align"] = ((Label)c).TextAlign.ToString();
                }
                else if (c is TextBox)
                {
                    cR["align"] = ((TextBox)c).TextAlign.ToString();
                }
                if (c is PictureBox && ((PictureBox)c).Image != null)
                {
                    // The image is written as PNG through a buffer. Disposing the buffer flushes
                    // it into memStream, and ToArray still returns the bytes after the stream is
                    // closed.
                    using (System.IO.MemoryStream memStream = new System.IO.MemoryStream())
                    {
                        using (System.IO.BufferedStream buffStr = new System.IO.BufferedStream(memStream))
                        {
                            ((PictureBox)c).Image.Save(buffStr, System.Drawing.Imaging.ImageFormat.Png);
                        }

                        cR["picData"] = memStream.ToArray();
                    }
                }
            }
            SetPrintingSizesTopLeft();
        }
        #endregion

        #region Add Controls
        public delegate void AddControlCallback(string ControlType, string CtlName, string CtlText, string CtlData);
        /// <summary>
        /// Dispatches on the saved type name. For picture boxes, CtlData picks a part shape, nest,
        /// compass, barcode (any case of the prefix), sheet stock, or a plain image. An
        /// unrecognised type name returns null, and ClearFormAddDefaults skips that row.
        /// </summary>
        public Control AddControl(string ControlType, string CtlName, string CtlText, string CtlData, DataRow row)
        {
            PictureBox curControl;
            Control control = null;

            switch (ControlType)
            {
                case "System.Windows.Forms.PictureBox":
                    curControl = null;
                    if (CtlData == "CutShape")
                    {
                        curControl = AddPartCsPictureBox();
                    }
                    else if (CtlData == "Nest")
                    {
                        curControl = AddNestPictureBox();
                    }
                    else if (CtlData == "Compass")
                    {
                        curControl = AddCompassPictureBox();
                    }
                    else if (CtlData.ToLower().StartsWith("barcode"))
                    {
                        // The tag has the form Barcode-symbology-field and is split into at most
                        // three parts, so a field name containing '-' stays whole. For example,
                        // "Barcode-X-Part-No" gives "Barcode", "X" and "Part-No".
                        string[] spChar = CtlData.Split(new char[] { '-' }, 3);
                        BarcodeSymbology symbol = default(BarcodeSymbology);
                        try
                        {
                            // A symbology name that does not parse leaves the enum's default
                            // value.
                            symbol = (BarcodeSymbology)Enum.Parse(typeof(BarcodeSymbology), spChar[1], true);
                        }
                        catch
                        { }
                        curControl = AddBarCodePictureBox(spChar[2], symbol);
                    }
                    else if (CtlData == "SheetStock")
                    {
                        curControl = AddSheetStockPictureBox();
                    }
                    else
                    {
                        // A plain image is rebuilt from the stored PNG bytes first. The Bitmap
                        // copy lets the image outlive the disposed stream. If the bytes are
                        // missing or unreadable, CtlData is tried as a file path, and if both fail
                        // the box stays empty.
                        curControl = new PictureBox();

                        try
                        {
                            using (System.IO.MemoryStream memStream = new System.IO.MemoryStream((byte[])row["picData"]))
                            {
                                using (System.IO.BufferedStream buffStr = new System.IO.BufferedStream(memStream))
                                {
                                    using (Image streamImage = Image.FromStream(memStream))
                                    {
                                        curControl.Image = new Bitmap(streamImage);
                                    }
                                }

                            }
                        }
                        catch
                        {
                            try
                            {
                                curControl.Image = Image.FromFile(CtlData);
                            }
                            catch
                            { }
                        }
                        curControl.Tag = new LabelItemInfo(CtlData, LabelItemType.Image);
                        curControl.Visible = true;
                        pPanel.Controls.Add(curControl);
                        curControl.BringToFront();
                    }
                    if (curControl != null)
                    {
                        // Plain images are stretched to fill the box. Boxes from the helper
                        // methods already use Zoom and keep it.
                        if ((curControl.SizeMode == PictureBoxSizeMode.Normal))
                        {
                            curControl.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
                        }
                        // The name is the new window handle, so a restored control gets a fresh
                        // name rather than the ctlName from the file.
                        curControl.Name = curControl.Handle.ToString();
                        curControl.BorderStyle = BorderStyle.FixedSingle;
                        control = curControl;
                    }
                    break;
                case "System.Windows.Forms.TextBox":
                    control = AddTextBox(CtlText);
                    break;
                case "System.Windows.Forms.Label":
                    control = AddLabel(CtlText);
                    break;
                default:
                    control = null;
                    break;
            }
            return control;
        }

        /// <summary>
        /// Overlays the field name on a barcode sample. It takes the third '-'-separated part of
        /// the Tag's string form and draws it in white Arial 10, centred over a black box with
        /// alpha 200 sized to the measured text.
        /// </summary>
        private void ctlLabel_Paint(object sender, PaintEventArgs e)
        {
            string str = ((Control)sender).Tag.ToString().Split(new char[] { '-' })[2];
            StringFormat strFmt = new StringFormat(StringFormatFlags.NoClip);
            strFmt.LineAlignment = StringAlignment.Center;
            strFmt.Alignment = StringAlignment.Center;
            Font font = new Font("Arial", 10);
            RectangleF rectangleF = e.Graphics.VisibleClipBounds;
            SizeF size = rectangleF.Size;
            SizeF size2 = e.Graphics.MeasureString(str, font, e.Graphics.VisibleClipBounds.Size, strFmt);
            // The box is centred on the clip area, at x = clipWidth/2 − textWidth/2 and likewise
            // for y.
            e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(200, Color.Black)), size.Width / 2f - size2.Width / 2f, size.Height / 2f - size2.Height / 2f, size2.Width, size2.Height);
            e.Graphics.DrawString(str, font, Brushes.White, e.Graphics.VisibleClipBounds, strFmt);
        }

        /// <summary>
        /// Runs for every control added to the canvas, including the resize Buttons. All of them
        /// get Delete-key, resize and focus handlers. Only exact Label, TextBox and PictureBox
        /// types get the select, drag and clamp mouse handlers, because the Buttons are wired in
        /// CreateControlHandles.
        /// </summary>
        private void PaintEventCtrl_ControlAdded(object sender, ControlEventArgs e)
        {
            Type labelType = typeof(Label);
            Type textBoxType = typeof(TextBox);
            Type pictureBoxType = typeof(PictureBox);
            Control newControl = e.Control;
            Type controlType = newControl.GetType();
            newControl.KeyUp += new System.Windows.Forms.KeyEventHandler(pPanel_KeyUp); //add key event
            newControl.Resize += new EventHandler(ctl_Resize);

            newControl.Enter += new System.EventHandler(pPanel_Focus);
            newControl.Leave += new System.EventHandler(pPanel_Focus);
            if (controlType.Equals(labelType))
            {
                newControl.MouseDown += new System.Windows.Forms.MouseEventHandler(ctl_MouseDown);
                newControl.MouseMove += new System.Windows.Forms.MouseEventHandler(ctl_MouseMove);
                newControl.MouseUp += new System.Windows.Forms.MouseEventHandler(pPanel_MouseUp);
            }
            else if (controlType.Equals(textBoxType))
            {
                newControl.MouseDown += new System.Windows.Forms.MouseEventHandler(ctl_MouseDown);
                newControl.MouseMove += new System.Windows.Forms.MouseEventHandler(ctl_MouseMove);
                newControl.MouseUp += new System.Windows.Forms.MouseEventHandler(pPanel_MouseUp);
            }
            else if (controlType.Equals(pictureBoxType))
            {
                newControl.MouseDown += new System.Windows.Forms.MouseEventHandler(ctl_MouseDown);
                newControl.MouseMove += new System.Windows.Forms.MouseEventHandler(ctl_MouseMove);
                newControl.MouseUp += new System.Windows.Forms.MouseEventHandler(pPanel_MouseUp);
            }
        }

        /// <summary>
        /// The toolbox version adds an empty text box and refreshes the tree. The restore path
        /// calls the overload directly and leaves the tree to ClearFormAddDefaults.
        /// </summary>
        private TextBox AddTextBox()
        {
            TextBox curTxtBox;
            curTxtBox = AddTextBox("");
            FillTreeView();
            return curTxtBox;
        }
        /// <summary>
        /// Borderless multiline text box whose tag text is empty, so the saved itemTag is empty and
        /// the content travels in the text column.
        /// </summary>
        private TextBox AddTextBox(string CtlText)
        {

            TextBox ctlTextBox = new TextBox();
            // Reading Handle creates the window, giving each control a distinct name string.
            ctlTextBox.Name = ctlTextBox.Handle.ToString();
            ctlTextBox.Text = CtlText;
            ctlTextBox.BorderStyle = BorderStyle.None;
            ctlTextBox.Multiline = true;
            ctlTextBox.SelectedText = string.Empty;
            ctlTextBox.Tag = new LabelItemInfo(string.Empty, LabelItemType.Text);

            pPanel.Controls.Add(ctlTextBox);
            ctlTextBox.BringToFront();
            return ctlTextBox;
        }

        /// <summary>
        /// Marks the layout dirty, removes and disposes the selected control, then clears the
        /// selection and rebuilds the tree so the deleted node disappears.
        /// </summary>
        private void DeleteControl(object sender, EventArgs e)
        {
            if (selectedControl != null)
            {
                SetHasUnsavedChanges(true);
                this.pPanel.Controls.Remove(selectedControl);
                selectedControl.Dispose();
                ClearControlHandles();
            }
        }
        /// <summary>
        /// Makes the toolbox behave like radio buttons. The clicked button is checked and the
        /// others unchecked, and after each insertion the clicked tool is unchecked again and
        /// Pointer rechecked. Data, picture and barcode set the dirty flag themselves only when
        /// their dialogs are confirmed, and Pointer has no action.
        /// </summary>
        private void tbNewItem_Click(object sender, System.EventArgs e)
        {
            foreach (ToolStripButton tb in tlSecondary.Items)
            {
                if (tb == sender)
                {
                    tb.CheckState = CheckState.Checked;
                    string comType;
                    comType = tb.Tag.ToString();
                    switch (comType)
                    {
                        case "text":
                            AddTextBox();
                            tb.CheckState = CheckState.Unchecked;
                            tbPointer.CheckState = CheckState.Checked;
                            SetHasUnsavedChanges(true);
                            break;
                        case "Data":
                            AddFields();
                            tb.CheckState = CheckState.Unchecked;
                            tbPointer.CheckState = CheckState.Checked;
                            break;
                        case "picData":
                            LoadImage();
                            tb.CheckState = CheckState.Unchecked;
                            tbPointer.CheckState = CheckState.Checked;
                            break;
                        case "CutShape":
                            AddPartCsPictureBox();
                            tb.CheckState = CheckState.Unchecked;
                            tbPointer.CheckState = CheckState.Checked;
                            SetHasUnsavedChanges(true);
                            break;
                        case "Nest":
                            AddNestPictureBox();
                            tb.CheckState = CheckState.Unchecked;
                            tbPointer.CheckState = CheckState.Checked;
                            SetHasUnsavedChanges(true);
                            break;
                        case "Compass":
                            AddCompassPictureBox();
                            tb.CheckState = CheckState.Unchecked;
                            tbPointer.CheckState = CheckState.Checked;
                            SetHasUnsavedChanges(true);
                            break;
                        case "Barcode":
                            AddBarcode();
                            tb.CheckState = CheckState.Unchecked;
                            tbPointer.CheckState = CheckState.Checked;
                            break;
                        case "SheetStock":
                            AddSheetStockPictureBox();
                            tb.CheckState = CheckState.Unchecked;
                            tbPointer.CheckState = CheckState.Checked;
                            SetHasUnsavedChanges(true);
                            break;
                    }

                    FillTreeView();
                }
                else
                {
                    tb.CheckState = CheckState.Unchecked;
                }
            }

        }

        /// <summary>
        /// The simple or scribe compass image is chosen by Settings.Default.useSimpleCompass. Zoom
        /// keeps the image's proportions at any box size.
        /// </summary>
        PictureBox AddCompassPictureBox()
        {
            PictureBox curControl = new PictureBox();
            curControl.Name = curControl.Handle.ToString();
            if (Settings.Default.useSimpleCompass) {
                curControl.Image = ImageResources.Icon_Compass();
            } else {
                curControl.Image = ImageResources.Icon_ScribeCompass();
            }
            curControl.Tag = new LabelItemInfo("Compass", LabelItemType.Compass);
            curControl.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            curControl.Visible = true;
            curControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            pPanel.Controls.Add(curControl);
            curControl.BringToFront();
            return curControl;
        }

        /// <summary>
        /// Adds the sheet-stock placeholder picture with a SheetShape tag.
        /// </summary>
        PictureBox AddSheetStockPictureBox()
        {
            PictureBox curControl = new PictureBox();
            curControl.Name = curControl.Handle.ToString();
            curControl.Image = ImageResources.Sheet_Stock();
            curControl.Tag = new LabelItemInfo("SheetStock", LabelItemType.SheetShape);
            curControl.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            curControl.Visible = true;
            curControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            pPanel.Controls.Add(curControl);
            curControl.BringToFront();
            return curControl;
        }

        /// <summary>
        /// Runs two dialogs: field selection, then symbology, which starts at the last choice
        /// stored in mpsett. One sample image is drawn and shared by one new picture box per
        /// selected field. Cancelling either dialog adds nothing.
        /// </summary>
        void AddBarcode()
        {
            DynSelectFields fieldSel;
            fieldSel = new DynSelectFields(mds, mintMode);
            if (fieldSel.ShowDialog() == DialogResult.OK)
            {
                BarcodeSymbology lastChoice = (mpsett != null) ? mpsett.LastBarcodeType : BarcodeSymbology._1D_Code2Of5Industrial;
                DynBarcodeSelector dbs = new DynBarcodeSelector(lastChoice);
                if (dbs.ShowDialog(this) == DialogResult.OK)
                {
                    SetHasUnsavedChanges(true);
                    if (mpsett != null)
                    {
                        mpsett.LastBarcodeType = dbs.Result;
                    }
                    Image image;
                    try
                    {
                        // A fixed sample value at height 80 only previews the symbology. If
                        // drawing fails, the noImage placeholder is used instead.
                        image = BarcodeDrawFactory.GetSymbology(dbs.Result).Draw("012345678905", 80);
                    }
                    catch
                    {
                        image = ImageResources.noImage();
                    }
                    foreach (string selectedField in fieldSel.SelectedItems)
                    {
                        PictureBox pb = AddBarCodePictureBox(selectedField, dbs.Result, image);
                    }
                    FillTreeView();
                }
            }

        }

        /// <summary>
        /// Restore path. It draws the sample for the saved symbology, then uses the same builder as
        /// the toolbox path.
        /// </summary>
        PictureBox AddBarCodePictureBox(string CtlData, BarcodeSymbology symbol)
        {
            Image barCode;
            try
            {
                barCode = BarcodeDrawFactory.GetSymbology(symbol).Draw("012345678905", 80);
            }
            catch
            {
                barCode = ImageResources.noImage();
            }
            return AddBarCodePictureBox(CtlData, symbol, barCode);
        }
        PictureBox AddBarCodePictureBox(string CtlData, BarcodeSymbology symbol, Image barCode)
        {
            // Produces the Barcode-symbology-field text that AddControl splits on load and
            // ctlLabel_Paint reads to show the field name.
            string picTag = string.Format("Barcode-{0}-{1}", System.Enum.GetName(typeof(BarcodeSymbology), symbol), CtlData);
            PictureBox curControl = new PictureBox();
            curControl.Name = curControl.Handle.ToString();
            curControl.Paint += new System.Windows.Forms.PaintEventHandler(ctlLabel_Paint);
            curControl.Image = barCode;
            curControl.Tag =  new LabelItemInfo(picTag, LabelItemType.Barcode);
            curControl.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            curControl.Visible = true;
            curControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            pPanel.Controls.Add(curControl);
            curControl.BringToFront();
            return curControl;
        }

        /// <summary>
        /// Any result other than Cancel is accepted. One label is added per selected field, and
        /// blank names are skipped by AddLabel.
        /// </summary>
        List<Label> AddFields()
        {
            List<Label> labels = new List<Label>();
            DynSelectFields fieldSel;
            fieldSel = new DynSelectFields(mds, mintMode);
            if (fieldSel.ShowDialog(this) != DialogResult.Cancel)
            {
                SetHasUnsavedChanges(true);
                foreach (string selectedField in fieldSel.SelectedItems)
                {
                    AddLabel(selectedField);
                }
                FillTreeView();
            }
            return labels;
        }
        /// <summary>
        /// Names are trimmed. A blank name adds nothing and returns null, which
        /// ClearFormAddDefaults treats as a skipped row.
        /// </summary>
        Label AddLabel(string value)
        {
            value = value.Trim();
            if (value != string.Empty)
            {
                Label curLabel = new Label();
                curLabel.Name = curLabel.Handle.ToString();
                curLabel.Text = value;
                curLabel.Tag = new LabelItemInfo(value, LabelItemType.Field);
                // AutoSize makes the label fit its text. ClearFormAddDefaults still sets the saved
                // width and height after creation.
                curLabel.AutoSize = true;
                curLabel.Visible = true;
                curLabel.TextAlign = ContentAlignment.TopLeft;
                pPanel.Controls.Add(curLabel);
                return curLabel;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The tag holds the control's handle name instead of the file path. The pixels reach the
        /// saved layout as PNG bytes written by Save.
        /// </summary>
        private PictureBox AddPictureBox(string file)
        {
            PictureBox curControl = new PictureBox();
            curControl.Name = curControl.Handle.ToString();
            curControl.Image = Image.FromFile(file);
            curControl.Tag = new LabelItemInfo(curControl.Name, LabelItemType.Image);
            curControl.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            curControl.Visible = true;
            curControl.BorderStyle = BorderStyle.FixedSingle;
            pPanel.Controls.Add(curControl);
            curControl.BringToFront();
            return curControl;
        }
        /// <summary>
        /// Part-shape placeholder, tagged "CutShape" so AddControl recreates the same kind of box
        /// on load.
        /// </summary>
        PictureBox AddPartCsPictureBox()
        {
            PictureBox curControl = new PictureBox();
            curControl.Name = curControl.Handle.ToString();
            curControl.Image = ImageResources.Icon_Part_w_Outline();
            curControl.Tag = new LabelItemInfo("CutShape", LabelItemType.PartShape);
            curControl.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            curControl.Visible = true;
            curControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            pPanel.Controls.Add(curControl);
            curControl.BringToFront();
            return curControl;
        }

        /// <summary>
        /// Nest placeholder, tagged "Nest" for the same round trip through AddControl.
        /// </summary>
        PictureBox AddNestPictureBox()
        {
            PictureBox curControl = new PictureBox();
            curControl.Name = curControl.Handle.ToString();
            curControl.Image = ImageResources.Sheet_Part();
            curControl.Tag = new LabelItemInfo("Nest", LabelItemType.Nest);
            curControl.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            curControl.Visible = true;
            curControl.BorderStyle = BorderStyle.FixedSingle;
            pPanel.Controls.Add(curControl);
            curControl.BringToFront();
            return curControl;
        }

        #endregion

        #region Load Image
        /// <summary>
        /// The dirty flag is set on OK before the existence check, and a picture box is added only
        /// when the chosen file exists.
        /// </summary>
        private void LoadImage()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.InitialDirectory = Globals.DesignerTemplatesDir;
            dialog.Filter = "image files (*.jpg;*.bmp;*.gif;*.tif;*.png)|*.jpg;*.bmp;*.gif;*.tif;*.png|All files (*.*)|*.*";
            dialog.FilterIndex = 0;
            dialog.Multiselect = false;
            dialog.RestoreDirectory = true;

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                SetHasUnsavedChanges(true);
                if (File.Exists(dialog.FileName))
                {
                    AddPictureBox(dialog.FileName);
                    FillTreeView();
                }
            }
        }
        #endregion

        #region Improve Mouse Management during Drag
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // tbPrint_Click arms this one-shot. The next message with number 0x06 sets the caption
            // of the window whose handle is in LParam to gstrPrintingMessage and then disarms.
            if (gblnAllowPrintingNext && m.Msg == 0x06)
            {
                gblnAllowPrintingNext = false;
                CaldaRen.Win32.SetWindowText((int)m.LParam, gstrPrintingMessage);
            }
            base.WndProc(ref m);
        }
        #endregion

        /// <summary>
        /// Preloads the paper size chosen in the combo and shows the printer dialog. OK copies
        /// orientation, printer, source and paper size into mpsett, resizes the canvas and
        /// persists. The combo is refilled either way, since the printer and its paper list may
        /// have changed.
        /// </summary>
        private void tbPrint_Click(object sender, System.EventArgs e)
        {

            if (cmbPaperSize.SelectedItem != null && cmbPaperSize.SelectedItem is PaperSizeDisplayMember)
            {
                gobjPrintDialog.PrinterSettings.DefaultPageSettings.PaperSize = (PaperSize)(PaperSizeDisplayMember)cmbPaperSize.SelectedItem;
            }

            // gstrPrintingMessage and gblnAllowPrintingNext are set just before the dialog opens
            // so WndProc can act on it.
            gobjPrintDialog.UseEXDialog = false;
            gstrPrintingMessage = "Printing...";
            gblnAllowPrintingNext = true;
            if (gobjPrintDialog.ShowDialog(this) == DialogResult.OK)
            {
                mpsett.PrintLandscape = gobjPrintDialog.PrinterSettings.DefaultPageSettings.Landscape;
                chkLandscape.Checked = mpsett.PrintLandscape;
                mpsett.PrinterName = gobjPrintDialog.PrinterSettings.PrinterName;
                mpsett.PrintSource = gobjPrintDialog.PrinterSettings.DefaultPageSettings.PaperSource;

                SetDown_pPanel(gobjPrintDialog.PrinterSettings.DefaultPageSettings.PaperSize);

                SetPSett(mpsett);
                Settings.Default.Save();
            }

            SetDefaultPrinterSizeCombo();
        }
        void pPanel_Paint(object sender, PaintEventArgs e)
        {
        }

        private void mnuMain_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
        }

        /// <summary>
        /// The New command empties the layout table and removes and disposes every canvas control,
        /// including the resize buttons. It then recreates the buttons hidden and resets the tree.
        /// The title and the dirty flag are left unchanged.
        /// </summary>
        private void GetLayoutMNI_Click(object sender, System.EventArgs e)
        {
            ds.Tables["ControlData"].Rows.Clear();
            // Always takes index 0 because each removal shrinks the collection. A foreach over it
            // would fail once the collection changed.
            while (pPanel.Controls.Count > 0)
            {
                Control ctrl = pPanel.Controls[0];
                pPanel.Controls.Remove(ctrl);
                ctrl.Dispose();
            }
            CreateControlHandles();
            ShowControlHandles(false);
            SetFormatForType();
        }

        /// <summary>
        /// Part labels open the label settings through the MDI parent's command. Every other mode
        /// opens the nest report settings form modally.
        /// </summary>
        private void reportSettingsToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            if (mintMode == PrintMode.TagPartLabel)
            {
                Globals.Execute.Invoke(Globals.MdiParent, new object[] { "mnuLabelSettings" });
                return;
            }
            DynNestReportSettings settingsForm = new DynNestReportSettings();
            settingsForm.ShowDialog();
        }

        private void treeView2_AfterSelect(object sender, TreeViewEventArgs e)
        {
        }

        /// <summary>
        /// Only child nodes carry numeric handle keys, and root keys fail TryParse and are ignored.
        /// The matching control is selected by a simulated left click at 0,0, so it goes through
        /// the same path as clicking it and pnt becomes 0,0.
        /// </summary>
        private void treeView2_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            int handle;
            if (e.Node.Name.ToString() != string.Empty && int.TryParse(e.Node.Name, out handle))
            {
                ClearControlHandles();
                IntPtr ptr = new IntPtr(handle);
                Control ctrl = Control.FromHandle(ptr);
                MouseEventArgs args = new MouseEventArgs(MouseButtons.Left, 0, 0, 0, 0);
                ctl_MouseDown(ctrl, args);
            }
        }

        #region Editor Bound Events

        /// <summary>
        /// Wired to the form and to every canvas control. Delete removes the selected control
        /// unless it has already been disposed.
        /// </summary>
        private void pPanel_KeyUp(object sender, KeyEventArgs e)
        {
            if (selectedControl != null)
            {
                if (!selectedControl.IsDisposed)
                {
                    if ((e.KeyCode == Keys.Delete))
                    {
                        SetHasUnsavedChanges(true);
                        pPanel.Controls.Remove(selectedControl);
                        selectedControl.Dispose();
                        ClearControlHandles();
                    }
                }
            }
        }

        private void pPanel_Focus(object sender, System.EventArgs e)
        {
            Point pos = this.pnlForeground.AutoScrollPosition;
            AutoScrollPositionDelegate callback = delegate(ScrollableControl ctrl, Point p)
            {
                p.X = Math.Abs(p.X);
                p.Y = Math.Abs(p.Y);
            };
            BeginInvoke(callback, new object[] { this.pnlForeground, pos });
        }

        public delegate void AutoScrollPositionDelegate(ScrollableControl ctrl, Point p);

        private void ctl_Resize(object sender, EventArgs e)
        {
        }

        void pPanel_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.ClearControlHandles();
            this.pPanel.Select();
        }

        /// <summary>
        /// Enforces at least 20 pixels per side and at most the canvas size minus 10. For example,
        /// on a 400 by 300 canvas a request of 450 by 10 becomes 390 by 20.
        /// </summary>
        private Size ConstrainSize(Size s)
        {
            s.Width = System.Math.Max(20, s.Width);
            s.Height = System.Math.Max(20, s.Height);
            int txtWidth = s.Width;
            if (txtWidth > pPanel.Width - 10)
            {
                s.Width = pPanel.Width - 10;
            }
            int txtHeight = s.Height;
            if (txtHeight > pPanel.Height - 10)
            {
                s.Height = pPanel.Height - 10;
            }
            return s;
        }

        #endregion

        #region Clear Handles

        /// <summary>
        /// Adds the eight 7-pixel black resize buttons hTL through hBR, each only if a control with
        /// that name is missing, so repeated calls add none twice. Each MouseDown records pnt, and
        /// each MouseMove resizes selectedControl.
        /// </summary>
        private void CreateControlHandles()
        {
            #region Top-Left Handle
            if (!this.pPanel.Controls.ContainsKey("hTL"))
            {

                Button hTopLeft = new System.Windows.Forms.Button();
                hTopLeft.Width = 7;
                hTopLeft.Height = 7;
                hTopLeft.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                hTopLeft.BackColor = System.Drawing.Color.Black;
                hTopLeft.Name = "hTL";
                hTopLeft.Cursor = Cursors.SizeNWSE;
                // After each resize step ShowControlHandles moves the button with the edge, so pnt
                // − e is the movement since the last step.
                hTopLeft.MouseDown += new System.Windows.Forms.MouseEventHandler(picHandle_MouseDown);
                hTopLeft.MouseMove += new System.Windows.Forms.MouseEventHandler(picHandleTL_MouseMove);

                hTopLeft.Visible = false;
                this.pPanel.Controls.Add(hTopLeft);
            }
            #endregion
            #region Top Handle
            if (!this.pPanel.Controls.ContainsKey("hT"))
            {

                Button hTop = new System.Windows.Forms.Button();
                hTop.Width = 7;
                hTop.Height = 7;
                hTop.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                hTop.BackColor = System.Drawing.Color.Black;
                hTop.Name = "hT";
                hTop.Cursor = Cursors.SizeNS;
                hTop.MouseDown += new System.Windows.Forms.MouseEventHandler(picHandle_MouseDown);
                hTop.MouseMove += new System.Windows.Forms.MouseEventHandler(picHandleT_MouseMove);
                hTop.Visible = false;
                this.pPanel.Controls.Add(hTop);
            }
            #endregion
            #region Top-Right Handle
            if (!this.pPanel.Controls.ContainsKey("hTR"))
            {

                Button hTopRight = new System.Windows.Forms.Button();
                hTopRight.Width = 7;
                hTopRight.Height = 7;
                hTopRight.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                hTopRight.BackColor = System.Drawing.Color.Black;
                hTopRight.Name = "hTR";
                hTopRight.Cursor = Cursors.SizeNESW;
                hTopRight.MouseDown += new System.Windows.Forms.MouseEventHandler(picHandle_MouseDown);
                // When the control is wider than tall (ratio above 1), width follows X and height
                // follows from ratio, and top moves up so the bottom stays put. Otherwise height
                // follows Y and width follows from ratio. For example, 200 by 100 dragged 10 right
                // gives 210 by 105 with top 5 higher.
                hTopRight.MouseMove += new System.Windows.Forms.MouseEventHandler(delegate(object sender, MouseEventArgs e)
                {
                            Control ctl = this.selectedControl;
                            if (e.Button == System.Windows.Forms.MouseButtons.Left & ctl != null)
                            {
                                SetHasUnsavedChanges(true);
                        Point loc = ctl.Location;
                        Size size = ctl.Size;
                        if (ratio > 1)
                                {
                                    size.Width = ctl.Width - (pnt.X - e.X);
                            // Convert.ToInt16 rounds the float quotient to the nearest whole
                            // pixel.
                            size.Height = (int)System.Convert.ToInt16((size.Width / ratio));
                            size.Width = System.Math.Max(20, size.Width);
                            size.Height = System.Math.Max(20, size.Height);
                            loc.Y = ctl.Top - (size.Height - ctl.Height);
                        }
                                else
                                {
                                    loc.Y = ctl.Top - (pnt.Y - e.Y);
                            size.Height = ctl.Height + (pnt.Y - e.Y);
                                    size.Width = (int)System.Convert.ToInt16((size.Height * ratio));
                                }
                                size = ConstrainSize(size);
                        ctl.Location = loc;
                        ctl.Size = size;
                                ShowControlHandles(true);
                            }

                        }
                )
                ;
                hTopRight.Visible = false;
                this.pPanel.Controls.Add(hTopRight);
            }
            #endregion
            #region Left Handle
            if (!this.pPanel.Controls.ContainsKey("hL"))
            {

                Button hLeft = new System.Windows.Forms.Button();
                hLeft.Width = 7;
                hLeft.Height = 7;
                hLeft.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                hLeft.BackColor = System.Drawing.Color.Black;
                hLeft.Name = "hL";
                hLeft.Cursor = Cursors.SizeWE;
                hLeft.MouseDown += new System.Windows.Forms.MouseEventHandler(picHandle_MouseDown);
                // Moving left by d widens by d and shifts Left by d, so the right edge stays
                // fixed. The ratio is recomputed because this edge resizes freely.
                hLeft.MouseMove += new System.Windows.Forms.MouseEventHandler(delegate(object sender, MouseEventArgs e)
                {

                    Control ctl = this.selectedControl;
                    if (e.Button == System.Windows.Forms.MouseButtons.Left & ctl != null)
                    {
                        SetHasUnsavedChanges(true);
                        Point loc = ctl.Location;
                        Size size = ctl.Size;
                        loc.X = ctl.Left - (pnt.X - e.X);
                        size.Width = ctl.Width + (pnt.X - e.X);
                        size = ConstrainSize(size);
                        ctl.Location = loc;
                        ctl.Size = size;
                        ratio = System.Convert.ToSingle(ctl.Width) / System.Convert.ToSingle(ctl.Height);
                        ShowControlHandles(true);
                    }
                }
                )
                ;
                hLeft.Visible = false;
                this.pPanel.Controls.Add(hLeft);
            }
            #endregion
            #region Right Handle
            if (!this.pPanel.Controls.ContainsKey("hR"))
            {

                Button hRight = new System.Windows.Forms.Button();
                hRight.Width = 7;
                hRight.Height = 7;
                hRight.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                hRight.BackColor = System.Drawing.Color.Black;
                hRight.Name = "hR";
                hRight.Cursor = Cursors.SizeWE;
                hRight.MouseDown += new System.Windows.Forms.MouseEventHandler(picHandle_MouseDown);
                // Only the width changes, so the left edge stays fixed, and the new ratio is
                // stored for later corner drags.
                hRight.MouseMove += new System.Windows.Forms.MouseEventHandler(delegate(object sender, MouseEventArgs e)
                {
                            Control ctl = this.selectedControl;
                            if (e.Button == System.Windows.Forms.MouseButtons.Left & ctl != null)
                            {
                                SetHasUnsavedChanges(true);
                        Point loc = ctl.Location;
                        Size size = ctl.Size;
                        size.Width = ctl.Width - (pnt.X - e.X);

                                size = ConstrainSize(size);

                        ctl.Location = loc;
                        ctl.Size = size;
                        ratio = System.Convert.ToSingle(ctl.Width) / System.Convert.ToSingle(ctl.Height);
                                ShowControlHandles(true);
                            }

                        }
                )
                ;
                hRight.Visible = false;
                this.pPanel.Controls.Add(hRight);
            }
            #endregion
            #region BottomLeft Handle
            if (!this.pPanel.Controls.ContainsKey("hBL"))
            {

                Button hBottomLeft = new System.Windows.Forms.Button();
                hBottomLeft.Width = 7;
                hBottomLeft.Height = 7;
                hBottomLeft.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                hBottomLeft.BackColor = System.Drawing.Color.Black;
                hBottomLeft.Name = "hBL";
                hBottomLeft.Cursor = Cursors.SizeNESW;
                hBottomLeft.MouseDown += new System.Windows.Forms.MouseEventHandler(picHandle_MouseDown);
                // The branch depends on the control's current shape and on ratio. One path follows
                // X and derives height, the other follows Y and derives width while shifting Left
                // so the right edge stays fixed. Both paths keep the stored ratio.
                hBottomLeft.MouseMove += new System.Windows.Forms.MouseEventHandler(delegate(object sender, MouseEventArgs e)
                {

                            Control ctl = this.selectedControl;
                            if (e.Button == System.Windows.Forms.MouseButtons.Left & ctl != null)
                            {
                                SetHasUnsavedChanges(true);
                        Point loc = ctl.Location;
                        Size size = ctl.Size;
                        if (ctl.Width < ctl.Height)
                                {
                                    if (ratio < 1)
                                    {
                                        loc.X = ctl.Left - (pnt.X - e.X);
                                size.Width = ctl.Width + (pnt.X - e.X);
                                size.Width = System.Math.Max(20, size.Width);
                                size.Height = System.Math.Max(20, size.Height);
                                size.Height = (int)System.Convert.ToInt16((size.Width / ratio));
                                    }
                                    else
                                    {
                                size.Height = ctl.Height - (pnt.Y - e.Y);
                                        size.Width = (int)System.Convert.ToInt16((size.Height * ratio));
                                size.Width = System.Math.Max(20, size.Width);
                                size.Height = System.Math.Max(20, size.Height);
                                        loc.X = ctl.Left - (size.Width - ctl.Width);
                                    }
                                }
                                else
                                {
                                    if (ratio > 1)
                                    {
                                        loc.X = ctl.Left - (pnt.X - e.X);
                                size.Width = ctl.Width + (pnt.X - e.X);
                                size.Width = System.Math.Max(20, size.Width);
                                size.Height = System.Math.Max(20, size.Height);
                                size.Height = (int)System.Convert.ToInt16((size.Width / ratio));
                                    }
                                    else
                                    {
                                size.Height = ctl.Height - (pnt.Y - e.Y);
                                        size.Width = (int)System.Convert.ToInt16((size.Height * ratio));
                                size.Width = System.Math.Max(20, size.Width);
                                size.Height = System.Math.Max(20, size.Height);
                                        loc.X = ctl.Left - (size.Width - ctl.Width);
                                    }
                                }
                                size = ConstrainSize(size);
                        ctl.Location = loc;
                        ctl.Size = size;
                                ShowControlHandles(true);
                            }

                        }
                )
                ;
                hBottomLeft.Visible = false;
                this.pPanel.Controls.Add(hBottomLeft);
            }
            #endregion
            #region Bottom Handle
            if (!this.pPanel.Controls.ContainsKey("hB"))
            {

                Button hBottom = new System.Windows.Forms.Button();
                hBottom.Width = 7;
                hBottom.Height = 7;
                hBottom.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                hBottom.BackColor = System.Drawing.Color.Black;
                hBottom.Name = "hB";
                hBottom.Cursor = Cursors.SizeNS;
                hBottom.MouseDown += new System.Windows.Forms.MouseEventHandler(picHandle_MouseDown);
                // Only the height changes, from the vertical offset, and the ratio is refreshed
                // afterwards.
                hBottom.MouseMove += new System.Windows.Forms.MouseEventHandler(delegate(object sender, MouseEventArgs e)
                {
                            Control ctl = this.selectedControl;
                            if (e.Button == System.Windows.Forms.MouseButtons.Left & ctl != null)
                            {
                                SetHasUnsavedChanges(true);
                        Point loc = ctl.Location;
                        Size size = ctl.Size;
                        size.Height = ctl.Height - (pnt.Y - e.Y);
                        ctl.Location = loc;
                                size = ConstrainSize(size);
                        ctl.Size = size;
                        ratio = System.Convert.ToSingle(ctl.Width) / System.Convert.ToSingle(ctl.Height);
                                ShowControlHandles(true);
                            }

                        }
                )
                ;
                hBottom.Visible = false;
                this.pPanel.Controls.Add(hBottom);
            }
            #endregion
            #region BottomRight Handle
            if (!this.pPanel.Controls.ContainsKey("hBR"))
            {

                Button hBottomRight = new System.Windows.Forms.Button();
                hBottomRight.Width = 7;
                hBottomRight.Height = 7;
                hBottomRight.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                hBottomRight.BackColor = System.Drawing.Color.Black;
                hBottomRight.Name = "hBR";
                hBottomRight.Cursor = Cursors.SizeNWSE;
                hBottomRight.MouseDown += new System.Windows.Forms.MouseEventHandler(picHandle_MouseDown);
                // Keeps the top-left corner fixed and preserves ratio. Width follows X when the
                // proportions favour width, otherwise height follows Y. For example, 100 by 200 at
                // ratio 0.5 dragged 10 right becomes 110 by 220.
                hBottomRight.MouseMove += new System.Windows.Forms.MouseEventHandler(delegate(object sender, MouseEventArgs e)
                            {
                                Control ctl = this.selectedControl;
                                if (e.Button == System.Windows.Forms.MouseButtons.Left & ctl != null)
                                {
                                    SetHasUnsavedChanges(true);
                            Point loc = ctl.Location;
                            Size size = ctl.Size;
                            if (ctl.Width < ctl.Height)
                                    {
                                        if (ratio < 1)
                                        {
                                    size.Width = ctl.Width - (pnt.X - e.X);
                                    size.Height = (int)System.Convert.ToInt16((size.Width / ratio));
                                        }
                                        else
                                        {
                                    loc.Y = ctl.Top;
                                    size.Height = ctl.Height - (pnt.Y - e.Y);
                                    size.Width = (int)System.Convert.ToInt16((size.Height * ratio));
                                    size.Width = System.Math.Max(20, size.Width);
                                    size.Height = System.Math.Max(20, size.Height);
                                    loc.X = ctl.Left;
                                        }
                                    }
                                    else
                                    {
                                        if (ratio > 1)
                                        {
                                    size.Width = ctl.Width - (pnt.X - e.X);
                                    size.Height = (int)System.Convert.ToInt16((size.Width / ratio));
                                        }
                                        else
                                        {
                                    loc.Y = ctl.Top;
                                    size.Height = ctl.Height - (pnt.Y - e.Y);
                                    size.Width = (int)System.Convert.ToInt16((size.Height * ratio));
                                    size.Width = System.Math.Max(20, size.Width);
                                    size.Height = System.Math.Max(20, size.Height);
                                    loc.X = ctl.Left;
                                        }
                                    }
                                    size = ConstrainSize(size);
                            ctl.Location = loc;
                            ctl.Size = size;
                                    ShowControlHandles(true);
                                }

                            }
                )
                ;
                hBottomRight.Visible = false;
                this.pPanel.Controls.Add(hBottomRight);
            }
            #endregion
            // Hides the new buttons. With a live selection it also positions them around that
            // control.
            ShowControlHandles(false);
        }


        /// <summary>
        /// With a live selection, it selects and checks the matching tree node and positions the
        /// buttons around the control. It then shows or hides all eight regardless of selection,
        /// which is why the buttons must exist beforehand.
        /// </summary>
        private void ShowControlHandles(bool show)
        {
            if (selectedControl != null && !selectedControl.IsDisposed)
            {

                Type t = selectedControl.GetType();
                Type tLabel = typeof(Label);
                Type tTextbox = typeof(TextBox);
                Type tPicture = typeof(PictureBox);
                IntPtr ptr;
                if (t == tLabel)
                {
                    tvFields.SelectedNode = tvFields.Nodes[Resources.Fields_Text_Data].Nodes[selectedControl.Handle.ToString()];
                    if (tvFields.SelectedNode != null)
                        tvFields.SelectedNode.Checked = true;
                }
                else if (t == tTextbox)
                {
                    tvFields.SelectedNode = tvFields.Nodes[Resources.Fields_Text_Text].Nodes[selectedControl.Handle.ToString()];
                    if (tvFields.SelectedNode != null)
                        tvFields.SelectedNode.Checked = true;
                }
                else if (t == tPicture && !selectedControl.IsDisposed)
                {
                  ptr = selectedControl.Handle;
                    tvFields.SelectedNode = tvFields.Nodes[Resources.Fields_Text_Image].Nodes[ptr.ToString()];
                    if (tvFields.SelectedNode != null)
                        tvFields.SelectedNode.Checked = true;
                }
                Control c = this.selectedControl;
                if (this.pPanel.Controls["hTL"] == null)
                {
                    CreateControlHandles();
                }

                int wid = this.pPanel.Controls["hTL"].Width;
                // Corner buttons sit one button width outside the control, and edge buttons are
                // centred. For example, a control at 100,50 of size 80 by 40 puts hTL at 93,43, hT
                // at 136,43, hR at 180,66 and hBR at 180,90.
                this.pPanel.Controls["hTL"].Location = new System.Drawing.Point(c.Left - wid, c.Top - wid);

                this.pPanel.Controls["hT"].Location = new System.Drawing.Point(c.Left + (c.Width - wid) / 2, this.pPanel.Controls["hTL"].Top);
                this.pPanel.Controls["hTR"].Location = new System.Drawing.Point(c.Left + c.Width, this.pPanel.Controls["hT"].Top);

                this.pPanel.Controls["hL"].Location = new System.Drawing.Point(this.pPanel.Controls["hTL"].Left, c.Top + (c.Height - wid) / 2);
                this.pPanel.Controls["hR"].Location = new System.Drawing.Point(this.pPanel.Controls["hTR"].Left, this.pPanel.Controls["hL"].Top);

                this.pPanel.Controls["hBL"].Location = new System.Drawing.Point(this.pPanel.Controls["hL"].Left, c.Top + c.Height);
                this.pPanel.Controls["hB"].Location = new System.Drawing.Point(this.pPanel.Controls["hT"].Left, this.pPanel.Controls["hBL"].Top);
                this.pPanel.Controls["hBR"].Location = new System.Drawing.Point(this.pPanel.Controls["hR"].Left, this.pPanel.Controls["hB"].Top);
            }

            this.pPanel.Controls["hB"].Visible = show;
            this.pPanel.Controls["hBL"].Visible = show;
            this.pPanel.Controls["hBR"].Visible = show;
            this.pPanel.Controls["hL"].Visible = show;
            this.pPanel.Controls["hR"].Visible = show;
            this.pPanel.Controls["hTL"].Visible = show;
            this.pPanel.Controls["hT"].Visible = show;
            this.pPanel.Controls["hTR"].Visible = show;

            // Repaints the canvas so moved or hidden buttons leave no trace.
            this.pPanel.Invalidate();
        }

        /// <summary>
        /// Raises the buttons above other controls and then the selection above them. The buttons
        /// lie outside its bounds, so none is covered. Failures such as no selection are ignored.
        /// </summary>
        private void BringHandlesToFront()
        {
            try
            {
                this.pPanel.Controls["hTL"].BringToFront();
                this.pPanel.Controls["hT"].BringToFront();
                this.pPanel.Controls["hTR"].BringToFront();
                this.pPanel.Controls["hL"].BringToFront();
                this.pPanel.Controls["hR"].BringToFront();
                this.pPanel.Controls["hBL"].BringToFront();
                this.pPanel.Controls["hB"].BringToFront();
                this.pPanel.Controls["hBR"].BringToFront();
                selectedControl.BringToFront();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Records the press point in the button's own coordinates. The MouseMove handlers measure
        /// resize offsets against it.
        /// </summary>
        private void picHandle_MouseDown(object sender, MouseEventArgs e)
        {
            this.pnt = e.Location;
        }
        #endregion

        #region Resize Handles
        /// <summary>
        /// Keeps the bottom-right corner fixed while preserving ratio. For example, 200 by 100 at
        /// ratio 2 dragged 10 left gives 210 by 105, with Left and Top each moved back by the
        /// growth.
        /// </summary>
        private void picHandleTL_MouseMove(object sender, MouseEventArgs e)
        {
            Control ctl = this.selectedControl;
            if (e.Button == System.Windows.Forms.MouseButtons.Left & ctl != null)
            {
                SetHasUnsavedChanges(true);
                Point loc = ctl.Location;
                Size size = ctl.Size;
                if (ratio > 1)
                {
                    loc.X = ctl.Left - (pnt.X - e.X);
                    size.Width = ctl.Width + (pnt.X - e.X);
                    size.Height = (int)System.Convert.ToInt16((size.Width / ratio));
                    size.Width = System.Math.Max(20, size.Width);
                    size.Height = System.Math.Max(20, size.Height);
                    loc.Y = ctl.Top - (size.Height - ctl.Height);
                }
                else
                {
                    loc.Y = ctl.Top - (pnt.Y - e.Y);
                    size.Height = ctl.Height + (pnt.Y - e.Y);
                    size.Width = (int)System.Convert.ToInt16((size.Height * ratio));
                    size.Width = System.Math.Max(20, size.Width);
                    size.Height = System.Math.Max(20, size.Height);
                    loc.X = ctl.Left - (size.Width - ctl.Width);
                }
                size = ConstrainSize(size);
                ctl.Location = loc;
                ctl.Size = size;
                ShowControlHandles(true);
            }
        }

        /// <summary>
        /// Moving up by d grows the height by d and raises Top by d, so the bottom stays fixed. The
        /// ratio is then refreshed.
        /// </summary>
        private void picHandleT_MouseMove(object sender, MouseEventArgs e)
        {
            Control ctl = this.selectedControl;
            if (e.Button == System.Windows.Forms.MouseButtons.Left & ctl != null)
            {
                SetHasUnsavedChanges(true);
                Point loc = ctl.Location;
                Size size = ctl.Size;
                loc.Y = ctl.Top - (pnt.Y - e.Y);
                size.Height = ctl.Height + (pnt.Y - e.Y);
                size = ConstrainSize(size);
                ctl.Location = loc;
                ctl.Size = size;
                ratio = System.Convert.ToSingle(ctl.Width) / System.Convert.ToSingle(ctl.Height);
                ShowControlHandles(true);
            }
        }

        #endregion
    }
}
