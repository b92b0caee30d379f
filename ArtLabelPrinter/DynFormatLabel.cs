/*
 * Hosts a layout designer in which labels for data fields, static text boxes, images and barcode
 * pictures are placed, dragged, resized and styled on the panel1 surface, whose pixel size follows
 * the chosen paper size. The constructor reads the layout file into layoutDataSet, and
 * SetupControls turns each row of its controls table into a control. Before every WriteXml,
 * generateSettingsLogic turns the surface back into rows. Eight Button handles share the surface
 * with the layout controls: UpdateSelectedControlBox places them around selectedControl, and the
 * *_Control_Moved handlers resize through them. Every edit sets dirtyFlag, and PrintMode chooses
 * the settings that GetPSett and SetPSett use.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Windows.Forms;
using CaldaRen;
using CaldaRen.Barcode;
using ArtDataSet;
using SettingsData;

namespace ArtLabelPrinter
{
    /// <summary>
    /// Form for creating or editing layout file
    /// </summary>
    /// <remarks>
    /// form may also be used to edit the layout file that contains nest report configuration
    /// </remarks>
    public partial class DynFormatLabel : Form
    {
        #region private & public fields

        // names of the sizing handles drawn around the selected control
        private static readonly string SELECT_WINDOW_DRAW_TOP_LEFT = StringTable.bv(-1867314628);
        /// <summary>
        /// Each name is a key into panel1.Controls. AddControlArea creates a handle only when its
        /// key is missing, and the positioning, visibility and stacking code looks the handles up
        /// by these keys, so the eight values must stay distinct.
        /// </summary>
        private static readonly string SELECT_WINDOW_DRAW_TOP_MIDDLE = StringTable.bv(-1867314478);
        private static readonly string SELECT_WINDOW_DRAW_TOP_RIGHT = StringTable.bv(-1867314468);
        private static readonly string SELECT_WINDOW_DRAW_MIDDLE_LEFT = StringTable.bv(-1867314445);
        private static readonly string SELECT_WINDOW_DRAW_MIDDLE_RIGHT = StringTable.bv(-1867314558);
        private static readonly string SELECT_WINDOW_DRAW_BOTTOM_LEFT = StringTable.bv(-1867314542);
        private static readonly string SELECT_WINDOW_DRAW_BOTTOM_MIDDLE = StringTable.bv(-1867314521);
        private static readonly string SELECT_WINDOW_DRAW_BOTTOM_RIGHT = StringTable.bv(-1867314508);

        /// <summary>
        /// Window message id that WndProc watches so the print dialog's caption can be replaced
        /// once, when opening that dialog changes this form's activation.
        /// </summary>
        private const int WM_ACTIVATE = 0x0006;

        /// <summary>
        /// Shared print dialog. DynFormatLabel_Load replaces this instance, and the printer, paper
        /// size, source and orientation chosen in it are copied into printSettings.
        /// </summary>
        private PrintDialog pd = new PrintDialog();

        /// <summary>
        /// Passed to DynSelectFields, so the field lists offered by AddField and AddBarcode come
        /// from this database.
        /// </summary>
        private ArtTSDataBase tsDataBase;

        // mode of operation
        private PrintMode printMode;

        /// <summary>
        /// Caption that WndProc writes into the dialog being activated while dialogTitlePending is
        /// true.
        /// </summary>
        private string dialogTitle = string.Empty;
        /// <summary>
        /// Set by every edit to the surface and cleared after a successful save or open. The open
        /// and close handlers ask to save only while it is true.
        /// </summary>
        private bool dirtyFlag = false;
        /// <summary>
        /// Path shown in the window title. Save As and Open copy it into printSettings after a
        /// successful write or read.
        /// </summary>
        private string layoutFileName = string.Empty;

        /// <summary>
        /// Mode name built by MakeWindowTitle. It is reused as the caption of message boxes and
        /// inside the file type filters of the open and save dialogs.
        /// </summary>
        private string layoutTitle = string.Empty;

        /// <summary>
        /// Printing settings of the current mode from GetPSett: layout file path, printer, paper
        /// size, source, orientation and last barcode type. They are written back through SetPSett
        /// whenever one of them changes.
        /// </summary>
        private PrintingSettings printSettings;

        /// <summary>
        /// One-shot flag. It is set just before the printer dialog is shown and cleared by WndProc
        /// once the caption has been written.
        /// </summary>
        private bool dialogTitlePending = false;

        /// <summary>
        /// Mouse position recorded on mouse down, in the coordinates of the pressed control or
        /// sizing handle. The move handlers take the drag distance as the current mouse position
        /// minus this point.
        /// </summary>
        public Point pnt = new Point(0, 0);
        /// <summary>
        /// Width divided by height of the selected control; for example, 200 by 100 gives 2. The
        /// corner handles use it to keep the shape while resizing, and the edge handles recompute
        /// it after changing one side.
        /// </summary>
        public float ratio = 1.0F;
        /// <summary>
        /// Control whose handles are shown and on which the toolbar, delete and resize actions
        /// work; it is null when nothing is selected.
        /// </summary>
        public Control selectedControl = null;

        #endregion

        /// <summary>
        /// Constructor for the dynamic format designer
        /// </summary>
        /// <param name="DataSet">current trackshop database</param>
        /// <param name="DesignMode">mode of this form instance</param>
        public DynFormatLabel(ArtTSDataBase DataSet, PrintMode DesignMode)
        {
            // printMode decides the window title, the settings object returned by GetPSett and the
            // field lists of DynSelectFields, so it is stored before any of these run.
            tsDataBase = DataSet;
            printMode = DesignMode;

            // Creates layoutDataSet with its two empty tables, along with every control.
            // Everything below uses them, so this must run first.
            InitializeComponent();

            // initialize file path
            ResetFileInfo(string.Empty);

            // ensure that default directory exists
            if (!Directory.Exists(Globals.DesignerTemplatesDir))
            {
                // The templates folder is the fallback location for a missing template and the
                // starting folder of several file dialogs.
                Directory.CreateDirectory(Globals.DesignerTemplatesDir);
            }

            // GetPSett returns the settings of the current mode; in PrintMode.Production it builds
            // a new object from Globals.
            printSettings = GetPSett();
            // Paper sizes are in hundredths of an inch and also become the pixel size of the
            // surface. A missing size, or one above 4000, is therefore replaced by a 500 by 500
            // custom size, a 5 inch square.
            if (printSettings.PrintSize == null || printSettings.PrintSize.Width > 4000 || printSettings.PrintSize.Height > 4000)
            {
                printSettings.PrintSize = new PaperSize("Custom", 500, 500);
            }
            if (printSettings != null)
            {
                FormArtLabelPrinter.SanitiseAndUpdateSettings();
            }

            try
            {
                // compose the file path from the printing settings
                string templatefile = string.Empty;
                // The layout file path comes from the mode's settings. A relative path is resolved
                // against the current working directory by Path.GetFullPath.
                templatefile = printSettings.LayoutFilePath;
                if (!Path.IsPathRooted(templatefile))
                {
                    templatefile = Path.GetFullPath(templatefile);
                }
                // When the file is missing, the user can switch to a file of the same name in the
                // templates folder. That path is stored in the settings, and the empty tables are
                // written there so the ReadXml below has a file to read. Answering No closes the
                // form.
                if (!File.Exists(templatefile))
                {
                    // offer to use a file of the same name in the default directory
                    if (ArtMessageBox.MessageBoxEx.Show("The template specified does not exist." +
                        Environment.NewLine + "Use default layout file instead?\n(" + Path.GetFileName(templatefile) + ")",
                        "Template File Missing", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        // Only the file name survives; for example, a stored path of
                        // D:\old\labels.xml becomes labels.xml inside
                        // Globals.DesignerTemplatesDir, and the WriteXml that follows writes to
                        // that file.
                        templatefile = Path.Combine(Globals.DesignerTemplatesDir, Path.GetFileName(templatefile));
                        printSettings.SetLayoutFilePath(templatefile);

                        // create a default template
                        layoutDataSet.WriteXml(templatefile);
                    }
                    else
                    {
                        Close();
                        return;
                    }
                }
                // The title and layoutFileName now show the file that is actually read.
                ResetFileInfo(templatefile);

                // ReadXml adds the saved rows to the designer-defined tables. The catch below
                // rethrows any failure, so an unreadable template stops construction.
                layoutDataSet.ReadXml(templatefile);
            }
            catch (Exception)
            {
                throw;
            }

            // construction of shapes and details tree view
            InitTreeView();

            // Builds one control per saved row, pushes the stored printer settings into the dialog
            // and refreshes the tree.
            SetupControls();

            // Adds the eight sizing handles after the layout controls. Its closing call to
            // UpdateSelectedControlBox(false) leaves them hidden.
            AddControlArea();
        }

        /// <summary>
        /// flag indicates whether document has unsaved changes to design layout
        /// </summary>
        private bool IsDirty()
        {
            return dirtyFlag;
        }

        /// <summary>
        /// Setter for dirty flag
        /// </summary>
        /// <param name="v"></param>
        private void SetDirtyFlag(bool v)
        {
            dirtyFlag = v;
        }

        /// <summary>
        /// accessor for layout file path
        /// </summary>
        /// <returns></returns>
        private string GetLayoutFileName()
        {
            return layoutFileName;
        }

        /// <summary>
        /// internal setter for layout file path, also updates the title bar
        /// </summary>
        /// <param name="path"></param>
        private void ResetFileInfo(string path)
        {
            // set the file path
            layoutFileName = path;

            // build window title
            MakeWindowTitle(printMode);
        }

        /// <summary>
        /// Generate window title using parameter
        /// </summary>
        /// <param name="DesignMode"></param>
        private void MakeWindowTitle(PrintMode DesignMode)
        {
            // Cleared first, so a mode not listed below ends up with an empty mode name.
            layoutTitle = string.Empty;

            if (DesignMode == PrintMode.Production)
            {
                layoutTitle = "Piece Stock Layout File";
            }
            else if (DesignMode == PrintMode.Scrap)
            {
                layoutTitle = "Shape Remnant Layout File";
            }
            else if (DesignMode == PrintMode.Parts)
            {
                layoutTitle = "Parts Layout File";
            }
            else if (DesignMode == PrintMode.Sheet)
            {
                layoutTitle = "Sheet Stock Layout File";
            }
            else if (DesignMode == PrintMode.Nest)
            {
                layoutTitle = "Nest Report Template File";
            }

            // For example, in Parts mode with the file C:\lbl\a.xml the caption is "Parts Layout
            // File - [C:\lbl\a.xml]". With no file, only the mode name is shown.
            if (GetLayoutFileName().Length > 0)
            {
                Text = layoutTitle + " - [" + GetLayoutFileName() + "]";
            }
            else
            {
                Text = layoutTitle;
            }
        }

        /// <summary>
        /// Gets the printing settings used by the current mode
        /// </summary>
        /// <returns></returns>
        public PrintingSettings GetPSett()
        {
            // Parts, Nest, Sheet and Scrap each return their own object from the application
            // settings, Production builds one from Globals, and any other mode returns null.
            if (printMode == PrintMode.Parts)
            {
                return Properties.Settings.Default.PartsPrintingSettings;
            }
            else if (printMode == PrintMode.Nest)
            {
                return Properties.Settings.Default.NestLblPrintingSettings;
            }
            else if (printMode == PrintMode.Sheet)
            {
                return Properties.Settings.Default.SheetPrintingSettings;
            }
            else if (printMode == PrintMode.Scrap)
            {
                return Properties.Settings.Default.RemnantPrintingSettings;
            }
            else if (printMode == PrintMode.Production)
            {
                // Production settings are kept in Globals, so a new object is assembled from them
                // on each call.
                PrintingSettings layout = new PrintingSettings();

                // If SetLayoutFilePath rejects the stored path with ArgumentException, the path is
                // reset to default.aspx in the templates folder and stored back into Globals.
                try
                {
                    layout.SetLayoutFilePath(Globals.NstRptSaveFile);
                }
                catch (ArgumentException)
                {
                    Globals.NstRptSaveFile = System.IO.Path.Combine(Globals.DesignerTemplatesDir, "default.aspx");
                    layout.SetLayoutFilePath(Globals.NstRptSaveFile);
                }

                layout.PrintLandscape = Globals.NstRptLandScape;
                // The extension feeds the file type filters of the open and save dialogs.
                layout.LayoutFileExtension = "aspx";

                layout.PrinterName = Globals.NstRptPrinterName;
                layout.PrintSize = Globals.NstRptPrintSize;
                layout.PrintSource = Globals.NstRptPrintSource;

                return layout;
            }

            return null;
        }

        /// <summary>
        /// Stores the printing settings used by the current mode
        /// </summary>
        /// <returns></returns>
        public void SetPSett(PrintingSettings p)
        {
            // Mirror of GetPSett. The four settings-backed modes store the object in the
            // application settings, which callers then persist with Settings.Default.Save;
            // Production copies the values into Globals.
            if (printMode == PrintMode.Parts)
            {
                Properties.Settings.Default.PartsPrintingSettings = p;

                return;
            }
            else if (printMode == PrintMode.Nest)
            {
                Properties.Settings.Default.NestLblPrintingSettings = p;

                return;
            }
            else if (printMode == PrintMode.Sheet)
            {
                Properties.Settings.Default.SheetPrintingSettings = p;

                return;
            }
            else if (printMode == PrintMode.Scrap)
            {
                Properties.Settings.Default.RemnantPrintingSettings = p;

                return;
            }
            else if (printMode == PrintMode.Production)
            {
                // An empty or missing path is replaced by default.aspx in the templates folder
                // before the values are copied.
                if (p.LayoutFilePath == null || p.LayoutFilePath.Length == 0)
                {
                    p.SetLayoutFilePath(Path.Combine(Globals.DesignerTemplatesDir, "default.aspx"));
                }
                Globals.NstRptSaveFile = p.LayoutFilePath;
                Globals.NstRptLandScape = p.PrintLandscape;
                Globals.NstRptPrinterName = p.PrinterName;
                Globals.NstRptPrintSize = p.PrintSize;
                Globals.NstRptPrintSource = p.PrintSource;
                // Production persists its Globals here directly; for the other modes the caller
                // saves the settings file.
                Globals.SaveToolShopProperties();
            }
        }

        /// <summary>
        /// Begin populating the intial controls
        /// </summary>
        private void InitTreeView()
        {
            // Rebuilds the three category roots. AddDetailsToShapeTreeView and
            // UpdateSelectedControlBox find a control's category by these keys, so the keys must
            // match exactly.
            treeView1.Nodes.Clear();
            treeView1.Nodes.Add("Shape Detail", "Shape Detail");
            treeView1.Nodes.Add("StaticText", "StaticText");
            treeView1.Nodes.Add("Images", "Images");
        }

        /// <summary>
        /// Execution of the Designer form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DynFormatLabel_Load(object sender, EventArgs e)
        {
            // Load local fonts into font control
            loadFonts();

            // A new dialog replaces the field instance. When no printer is stored yet, printer
            // setup runs first so that the values copied below come from the user's choice.
            pd = new PrintDialog();
            if (printSettings.PrinterName == string.Empty)
            {
                setupPrinterToolStripMenuItem_Click(toolPrinterSetup, new EventArgs());
            }

            // set parameterised values for print dialog
            pd.PrinterSettings.DefaultPageSettings.PaperSize = printSettings.PrintSize;
            pd.PrinterSettings.DefaultPageSettings.Landscape = printSettings.PrintLandscape;
            pd.PrinterSettings.PrinterName = printSettings.PrinterName;
            pd.PrinterSettings.DefaultPageSettings.PaperSource = printSettings.PrintSource;

            // Fills the paper size list for the stored printer. Selecting the stored size there
            // raises toolPrintSize_SelectedIndexChanged, which applies and saves it.
            EnumeratePaperSizes();

            // update landscape control to match saved printing settings
            toolPrintLandscape.Checked = printSettings.PrintLandscape;

            // Set the paper size of the design surface
            setPrintPaperSize(printSettings.PrintSize);

            // hide tools that do not apply to the current mode
            if (printMode == PrintMode.Production || printMode == PrintMode.Nest)
            {
                // The hidden buttons are the ones tagged Block Orientation, Part shape image and
                // sheet shape image, together with the drawing menu; the Nest Image tool stays
                // available.
                toolFontReset.Visible = false;
                toolSelectFields.Visible = false;
                insertDrawingMenuItem.Visible = false;
                toolStripButtonImage.Visible = false;
            }
            else if (printMode == PrintMode.Parts)
            {
                // Parts mode keeps every image tool except the sheet shape image.
                toolStripButtonImage.Visible = false;
            }
            else if (printMode == PrintMode.Scrap)
            {
                // Scrap and Sheet modes hide the part shape, compass and nest image tools and keep
                // the sheet shape image.
                toolSelectFields.Visible = false;
                toolFontReset.Visible = false;
                toolStripButton17.Visible = false;
            }
            else if (printMode == PrintMode.Sheet)
            {
                toolSelectFields.Visible = false;
                toolFontReset.Visible = false;
                toolStripButton17.Visible = false;
            }

            // Entering or leaving the scroll panel, like any control on the surface, restores the
            // scroll position so that a focus change does not make the view jump.
            scrollPanel.Enter += new EventHandler(AutoScroll_ResetEventHandler);
            scrollPanel.Leave += new EventHandler(AutoScroll_ResetEventHandler);
        }

        /// <summary>
        /// Execution on close of the application
        /// Check if document needs to save prior to closing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DynFormatLabel_Closing(object sender, FormClosingEventArgs e)
        {
            // Only unsaved changes prompt. Yes saves and lets the form close, No closes without
            // saving, and Cancel keeps the form open.
            if (IsDirty())
            {
                DialogResult res = ArtMessageBox.MessageBoxEx.Show(
                    string.Format("Do you want to save the changes to the layout file " + "'{0}'\nfor future use?", printSettings.LayoutFilePath),
                        this.layoutTitle, MessageBoxButtons.YesNoCancel
                    );

                if (res == System.Windows.Forms.DialogResult.Yes)
                {
                    // A path whose upper-cased full form contains WINDOWS, PROGRAM FILES,
                    // PROGRAMDATA, BIN\DEBUG or BIN\RELEASE is refused. The check runs only for a
                    // file that already exists, and refusing cancels the close so the edits stay
                    // on screen.
                    if (File.Exists(printSettings.LayoutFilePath))
                    {
                        if (Path.GetFullPath(printSettings.LayoutFilePath).ToUpper().Contains("WINDOWS") ||
                            Path.GetFullPath(printSettings.LayoutFilePath).ToUpper().Contains("PROGRAM FILES") ||
                            Path.GetFullPath(printSettings.LayoutFilePath).ToUpper().Contains("PROGRAMDATA") ||
                            Path.GetFullPath(printSettings.LayoutFilePath).ToUpper().Contains(@"BIN\DEBUG") ||
                            Path.GetFullPath(printSettings.LayoutFilePath).ToUpper().Contains(@"BIN\RELEASE")
                        )
                        {
                            ArtMessageBox.MessageBoxEx.Show(
                                string.Format("You cannot save the changes to file {0} .  " +
                                "You cannot write to files in the Windows or the Program Files folder.",
                                printSettings.LayoutFilePath) + Environment.NewLine + "Use the Save As option from the File menu to save this layout elsewhere on your PC",
                                this.layoutTitle, MessageBoxButtons.OK);
                            e.Cancel = true;
                            return;
                        }
                    }

                    // generateSettingsLogic must run first because the surface, not the table,
                    // holds the current layout. A failed write also cancels closing.
                    try
                    {
                        // save the run time settings
                        generateSettingsLogic();

                        // Write to layout configuration file
                        layoutDataSet.WriteXml(printSettings.LayoutFilePath);
                    }
                    catch (Exception ex2)
                    {
                        ArtMessageBox.MessageBoxEx.Show(
                            string.Format("You cannot save the changes to file {0} " +
                            ".  Error received was ", printSettings.LayoutFilePath) + Environment.NewLine + Environment.NewLine + ex2.Message,
                            this.layoutTitle, MessageBoxButtons.OK);
                        e.Cancel = true;
                        return;
                    }

                    // The settings are stored and the settings file saved only after a successful
                    // write.
                    SetPSett(printSettings);
                    Properties.Settings.Default.Save();
                    return;
                }
                else if (res == System.Windows.Forms.DialogResult.Cancel)
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// copy the designed controls into the layout data table
        /// </summary>
        private void generateSettingsLogic()
        {
            Type type;
            Type t1;

            // Deselecting first restores the back color that Control_Selected sets to LightGray as
            // a highlight, so the highlight is not saved as the control's color.
            ResetSelectedControl();

            // The table is rebuilt from scratch on every save, with one row per surface control in
            // the order of panel1.Controls.
            layoutDataSet.Tables["DynFormatLabel_Controls"].Clear();
            foreach (Control c in this.panel1.Controls)
            {
                // the sizing handles are buttons and are not part of the layout
                t1 = typeof(Button);
                type = c.GetType();
                // Exact type match: the sizing handles are the only Buttons added to the surface.
                if (t1.Equals(type))
                {
                    continue;
                }
                // Rows.Add with an empty array creates a row of default values. Columns not set
                // below, such as the image data of a non-picture control, stay DBNull.
                DataRow row = layoutDataSet.Tables["DynFormatLabel_Controls"].Rows.Add(new object[0]);
                row[StringTable.bv(-1867314386)] = c.Name;
                row[StringTable.bv(-1867314379)] = c.Visible;
                row[StringTable.bv(-1867314233)] = c.Font.Name;
                row[StringTable.bv(-1867314217)] = c.Font.Bold;
                row[StringTable.bv(-1867314201)] = c.Font.Italic;
                row[StringTable.bv(-1867314187)] = c.Font.SizeInPoints;
                row[StringTable.bv(-1867314299)] = c.Font.Underline;
                row[StringTable.bv(-1867314274)] = c.Left;
                row[StringTable.bv(-1867314266)] = c.Top;
                row[StringTable.bv(-1867314258)] = c.Width;
                row[StringTable.bv(-1867314246)] = c.Height;
                row[StringTable.bv(-1867314617)] = c.Text;
                // Every control placed by this form gets a LabelItemInfo tag, so the cast holds
                // for all non-handle controls. Its label text is what AddControl later receives as
                // CtlData.
                row[StringTable.bv(-1867314606)] = ((LabelItemInfo)c.Tag).GetLabelText();
                // The full type name, for example System.Windows.Forms.Label, is what AddControl
                // switches on when the layout is read back.
                row[StringTable.bv(-1867314599)] = type.ToString();
                // Colors are stored as their ARGB integer and restored with Color.FromArgb.
                row[StringTable.bv(-1867314588)] = c.ForeColor.ToArgb();
                row[StringTable.bv(-1867314572)] = c.BackColor.ToArgb();

                // export text align change for Label
                if (c is Label)
                {
                    // Alignment is stored as the enum name, for example TopLeft for a Label or
                    // Center for a TextBox, and parsed back with Enum.Parse.
                    row[StringTable.bv(-1867314684)] = ((Label)c).TextAlign.ToString();
                }

                // text align for text box
                else if (c is TextBox)
                {
                    row[StringTable.bv(-1867314684)] = ((TextBox)c).TextAlign.ToString();
                }

                // Images are stored as PNG bytes in the row so the layout file carries them. For
                // plain images, AddControl reads these bytes before falling back to a file path.
                if (c is PictureBox && ((PictureBox)c).Image != null)
                {
                    using (MemoryStream stream = new MemoryStream())
                    {
                        using (BufferedStream bufStream = new BufferedStream(stream))
                        {
                            ((PictureBox)c).Image.Save(bufStream, ImageFormat.Png);
                        }
                        // Disposing the BufferedStream flushes the encoded image into the memory
                        // stream, and ToArray still returns the bytes after the MemoryStream is
                        // closed.
                        row[StringTable.bv(-1867314668)] = stream.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Reload the fonts available in the font control
        /// </summary>
        private void loadFonts()
        {
            this.FontComboBox.ReloadFonts();
        }

        /// <summary>
        /// Adds additional details to tree view
        /// some times called after loading / updating controls
        /// </summary>
        private void AddDetailsToShapeTreeView()
        {
            // BeginUpdate and EndUpdate keep the tree from redrawing while it is cleared and
            // refilled.
            treeView1.BeginUpdate();

            // format result
            InitTreeView();

            Type t1 = typeof(Label);
            Type t2 = typeof(TextBox);
            Type t3 = typeof(PictureBox);
            Type t;

            // populate tree view from components on section
            foreach (Control c in panel1.Controls)
            {
                // Exact type checks keep the sizing Buttons out of the tree. Each node's key is
                // the control's window handle as text, which treeView1_NodeMouseClick parses back
                // to find the control.
                t = c.GetType();
                if (t.Equals(t1))
                {
                    treeView1.Nodes["Shape Detail"].Nodes.Add(c.Handle.ToString(), c.Text);
                }
                if (t.Equals(t2))
                {
                    treeView1.Nodes["StaticText"].Nodes.Add(c.Handle.ToString(), c.Text);
                }
                if (t.Equals(t3))
                {
                    // Picture nodes are titled with the string form of their tag, since pictures
                    // have no text.
                    treeView1.Nodes["Images"].Nodes.Add(c.Handle.ToString(), c.Tag.ToString());
                }
            }

            // sorting afterwards means nodes remain in their key categories which is more useful
            treeView1.Sort();
            treeView1.EndUpdate();
        }

        /// <summary>
        /// Create the controls stored in the layout data table
        /// </summary>
        private void SetupControls()
        {
            // Each saved row becomes a control through AddControl. Its helpers add the control to
            // panel1, and panel1_ControlAdded then wires its mouse and key handlers.
            foreach (DataRow row in this.layoutDataSet.Tables["DynFormatLabel_Controls"].Rows)
            {
                Control control = AddControl(row[StringTable.bv(-1867314599)].ToString(), row[StringTable.bv(-1867314386)].ToString(),
                    row[StringTable.bv(-1867314617)].ToString(), row[StringTable.bv(-1867314606)].ToString(), row);

                // set the active control
                selectedControl = control;
                // A row with an unknown type, or a label with blank text, produces no control and
                // is skipped. selectedControl ends the loop holding the last row's control, or
                // null.
                if (control == null)
                {
                    continue;
                }

                // set visibility
                selectedControl.Visible = System.Convert.ToBoolean(row[StringTable.bv(-1867314379)].ToString());

                // Set the font
                FontStyle f = FontStyle.Regular;
                // Each style flag is read separately, so a missing or non-boolean value drops only
                // that style instead of stopping the load.
                try
                {
                    if (Convert.ToBoolean(row[StringTable.bv(-1867314217)]))
                    {
                        f = f | FontStyle.Bold;
                    }
                }
                catch
                {
                }
                try
                {
                    if (Convert.ToBoolean(row[StringTable.bv(-1867314201)]))
                    {
                        f = f | FontStyle.Italic;
                    }
                }
                catch
                {
                }
                try
                {
                    if (Convert.ToBoolean(row[StringTable.bv(-1867314299)]))
                    {
                        f = f | FontStyle.Underline;
                    }
                }
                catch
                {
                }
                try
                {
                    // If building the font throws, for example on an empty or non-numeric size,
                    // the control keeps its default font.
                    selectedControl.Font = new Font(row[StringTable.bv(-1867314233)].ToString(), Convert.ToSingle(row[StringTable.bv(-1867314187)].ToString()),
                        f, selectedControl.Font.Unit);
                }
                catch
                {
                }

                // Set the location
                selectedControl.Left = Convert.ToInt16(row[StringTable.bv(-1867314274)]);
                // Convert.ToInt16 rounds a stored float to the nearest whole number, with ties to
                // even, so 12.5 becomes 12. A value outside -32768 to 32767 throws and is not
                // caught here.
                selectedControl.Top = Convert.ToInt16(row[StringTable.bv(-1867314266)]);
                selectedControl.Width = Convert.ToInt16(row[StringTable.bv(-1867314258)]);
                selectedControl.Height = Convert.ToInt16(row[StringTable.bv(-1867314246)]);

                // set the expected color
                try
                {
                    // A missing or unreadable color leaves the control's default color.
                    selectedControl.ForeColor = Color.FromArgb(Convert.ToInt32(row[StringTable.bv(-1867314656)]));
                }
                catch
                {
                }

                try
                {
                    selectedControl.BackColor = Color.FromArgb(Convert.ToInt32(row[StringTable.bv(-1867314572)]));
                }
                catch
                {
                }

                // Set the alignment
                try
                {
                    // Labels store a ContentAlignment name and text boxes a HorizontalAlignment
                    // name. A name that fails to parse keeps the default alignment.
                    if (selectedControl is Label)
                    {
                        ((Label)selectedControl).TextAlign = (ContentAlignment)Enum.Parse(typeof(ContentAlignment), row[StringTable.bv(-1867314684)].ToString());
                    }
                    else if (selectedControl is TextBox)
                    {
                        ((TextBox)selectedControl).TextAlign = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), row[StringTable.bv(-1867314684)].ToString());
                    }
                }
                catch
                {
                }
            }

            // Set the printer
            if (printSettings.PrinterName != null && printSettings.PrinterName != string.Empty)
            {
                // After the controls are built, the stored printer, paper size, source and
                // orientation are pushed into the print dialog's settings.
                pd.PrinterSettings.PrinterName = printSettings.PrinterName;
            }

            // Set the Paper Sizing
            if (printSettings.PrintSize != null)
            {
                pd.PrinterSettings.DefaultPageSettings.PaperSize = printSettings.PrintSize;
            }
            if (printSettings.PrintSource != null)
            {
                pd.PrinterSettings.DefaultPageSettings.PaperSource = printSettings.PrintSource;
            }

            // Set the Print Orientation
            pd.PrinterSettings.DefaultPageSettings.Landscape = printSettings.PrintLandscape;

            AddDetailsToShapeTreeView();
            // Focus goes to the surface, so no layout control starts out focused.
            this.panel1.Select();
        }

        /// <summary>
        /// Hilight the selected control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Control_Selected(object sender, MouseEventArgs e)
        {
            // Reset the existing selected control
            ResetSelectedControl();

            // Hilight the selected control
            Control ctrl = sender as Control;
            // treeView1_NodeMouseClick also calls this, with a synthetic left click at 0,0; a null
            // sender does nothing.
            if (ctrl != null)
            {
                this.selectedControl = ctrl;

                ctrl.Select();

                // set the initial cursor type
                ctrl.Cursor = Cursors.SizeAll;
                // Aspect ratio used by the corner handles; for example, 150 by 50 gives 3.
                ratio = ((float)ctrl.Width / (float)ctrl.Height);

                UpdateSelectedControlBox(true);

                // reset the bringtofront for the control
                ResetControlBringToFrontOrder();

                // Initialize the menus and toolbar
                Type type = sender.GetType();
                Type type1 = typeof(Label);
                Type type2 = typeof(TextBox);
                // Only labels and text boxes enable the text tools; pictures disable them. As
                // elsewhere, the match is on the exact type.
                if (type.Equals(type1) | type.Equals(type2))
                {
                    // The color button's back color acts as a swatch of the control's text color.
                    toolBackColor.BackColor = Color.FromArgb(ctrl.ForeColor.ToArgb());
                    sizeComboBox.Text = Convert.ToString(ctrl.Font.SizeInPoints);
                    // Each group of toolbar handlers is detached while its buttons are set to the
                    // control's values. This keeps the selection from running FontComboBox_Changed
                    // or FontFormatting_CheckedChanged and marking the layout dirty.
                    UnreferenceFontEvents();
                    FontComboBox.Text = ctrl.Font.Name;
                    ReferenceFontEvents();
                    UnreferenceStyleEvents();
                    toolBold.Checked = ctrl.Font.Bold;
                    toolItalic.Checked = ctrl.Font.Italic;
                    toolUnderline.Checked = ctrl.Font.Underline;
                    ReferenceStyleEvents();
                    UnreferenceAlignmentEvents();
                    if (ctrl is Label)
                    {
                        // Only the three top alignments map to buttons, so any other
                        // ContentAlignment leaves all three unchecked.
                        toolAlignLeft.Checked = (((Label)ctrl).TextAlign == ContentAlignment.TopLeft);
                        toolAlignCenter.Checked = (((Label)ctrl).TextAlign == ContentAlignment.TopCenter);
                        toolAlignRight.Checked = (((Label)ctrl).TextAlign == ContentAlignment.TopRight);
                    }
                    else if (ctrl is TextBox)
                    {
                        toolAlignLeft.Checked = (((TextBox)ctrl).TextAlign == HorizontalAlignment.Left);
                        toolAlignCenter.Checked = (((TextBox)ctrl).TextAlign == HorizontalAlignment.Center);
                        toolAlignRight.Checked = (((TextBox)ctrl).TextAlign == HorizontalAlignment.Right);
                    }
                    ReferenceAlignmentEvents();

                    // set display color
                    try
                    {
                        // LightGray marks the selection; ResetSelectedControl later sets the back
                        // color back to the surface color.
                        ctrl.BackColor = Color.LightGray;
                    }
                    catch
                    {
                    }
                    // enable control settings
                    toolBackColor.Enabled = true;
                    FontComboBox.Enabled = true;
                    sizeComboBox.Enabled = true;
                    toolUnderline.Enabled = true;
                    toolItalic.Enabled = true;
                    toolBold.Enabled = true;
                    toolAlignLeft.Enabled = true;
                    toolAlignCenter.Enabled = true;
                    toolAlignRight.Enabled = true;
                }
                else
                {
                    toolBackColor.Enabled = false;
                    FontComboBox.Enabled = false;
                    sizeComboBox.Enabled = false;
                    toolUnderline.Enabled = false;
                    toolItalic.Enabled = false;
                    toolBold.Enabled = false;
                    toolAlignLeft.Enabled = false;
                    toolAlignCenter.Enabled = false;
                    toolAlignRight.Enabled = false;
                }

                // reference the mouse event is to reset our reference point for movement calculations
                pnt.X = e.X;
                pnt.Y = e.Y;

                // make controls active
                UpdateSelectedControlBox(true);
            }
        }

        /// <summary>
        /// Attach the selection, movement and delete handlers to controls added to the layout
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void panel1_ControlAdded(Object sender, ControlEventArgs e)
        {
            Type type = typeof(Label);
            Type type1 = typeof(TextBox);
            Type type2 = typeof(PictureBox);
            Type type3;

            type3 = e.Control.GetType();
            // Every added control, handles included, gets the delete key and scroll restore
            // handlers.
            e.Control.KeyUp += new KeyEventHandler(Control_DeleteKeyPress);

            e.Control.Enter += new EventHandler(AutoScroll_ResetEventHandler);
            e.Control.Leave += new EventHandler(AutoScroll_ResetEventHandler);

            // conditional program for label, textbox, picturebox
            if (type3.Equals(type))
            {
                // Labels, text boxes and pictures get select, drag and drop handlers. The handles
                // are Buttons, so they keep only the resize handlers set in AddControlArea.
                e.Control.MouseDown += new MouseEventHandler(Control_Selected);
                e.Control.MouseMove += new MouseEventHandler(Control_Moved);
                e.Control.MouseUp += new MouseEventHandler(Control_MouseUp);
                return;
            }
            if (type3.Equals(type1))
            {
                e.Control.MouseDown += new MouseEventHandler(Control_Selected);
                e.Control.MouseMove += new MouseEventHandler(Control_Moved);
                e.Control.MouseUp += new MouseEventHandler(Control_MouseUp);
                return;
            }
            if (type3.Equals(type2))
            {
                e.Control.MouseDown += new MouseEventHandler(Control_Selected);
                e.Control.MouseMove += new MouseEventHandler(Control_Moved);
                e.Control.MouseUp += new MouseEventHandler(Control_MouseUp);
            }
        }

        /// <summary>
        /// Position control on mouse up - If out of bounds move control to within bounds
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Control_MouseUp(Object sender, MouseEventArgs e)
        {
            // After any drop, every control on the surface, handles included, is pulled back so
            // that at least half of it lies inside. For example, on a 473 wide surface a 60 wide
            // control with Left 450 is moved to 443.
            foreach (Control c in panel1.Controls)
            {
                // keep at least half of the control inside on the right
                if (c.Left > panel1.Width - (c.Width / 2))
                {
                    c.Left = panel1.Width - (c.Width / 2);
                }

                // keep at least half of the control inside on the left
                if (c.Right < c.Width / 2)
                {
                    // Right below half the width means Left is below minus half the width; for
                    // example, a 60 wide control at Left -40 has Right 20, which is under 30, so
                    // Left becomes -30.
                    c.Left = -(c.Width / 2);
                }

                // keep at least half of the control inside at the top
                if (c.Bottom < c.Height / 2)
                {
                    c.Top = -(c.Height / 2);
                }

                // keep at least half of the control inside at the bottom
                if (c.Top > panel1.Height - (c.Height / 2))
                {
                    c.Top = panel1.Height - (c.Height / 2);
                }
            }

            panel1.Refresh();
        }

        /// <summary>
        /// Move the control being dragged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Control_Moved(Object sender, MouseEventArgs e)
        {
            Control ctrl = sender as Control;
            if (ctrl != null && e.Button == MouseButtons.Left)
            {
                selectedControl = ctrl;
                // Control_Selected sets the SizeAll cursor and ResetSelectedControl sets Hand, so
                // the move runs only for a control that has been selected.
                if (ctrl.Cursor == Cursors.SizeAll)
                {
                    try
                    {
                        // e is in the control's own coordinates, which move with the control, so
                        // adding e minus pnt keeps the grab point under the pointer.
                        Point loc = new Point(ctrl.Left + (e.X - pnt.X), ctrl.Top + (e.Y - pnt.Y));
                        // Integer division snaps to a 5 pixel grid and truncates toward zero: 113
                        // becomes 110, and -7 becomes -5.
                        loc.X = System.Convert.ToInt32(loc.X / 5) * 5;
                        loc.Y = System.Convert.ToInt32(loc.Y / 5) * 5;

                        // keep at least half of the control on the surface
                        if (loc.X < -(ctrl.Width / 2))
                        {
                            // For example, a 40 by 20 control may go as far as -20 on the left and
                            // -10 at the top. On a 473 by 334 surface it may go as far as 453 and
                            // 324.
                            loc.X = -(ctrl.Width / 2);
                        }

                        if (loc.Y < -(ctrl.Height / 2))
                        {
                            loc.Y = -(ctrl.Height / 2);
                        }

                        if (loc.X > panel1.Width - (ctrl.Width / 2))
                        {
                            loc.X = panel1.Width - (ctrl.Width / 2);
                        }

                        if (loc.Y > panel1.Height - (ctrl.Height / 2))
                        {
                            loc.Y = panel1.Height - (ctrl.Height / 2);
                        }

                        // The layout is marked dirty only when the snapped position really
                        // changes, so movement within one grid step does not count as an edit.
                        if (ctrl.Location != loc)
                        {
                            SetDirtyFlag(true);
                        }
                        ctrl.Location = loc;

                        UpdateSelectedControlBox(true);
                        panel1.Refresh();
                    }
                    catch
                    {
                    }
                }
            }
        }
        
        /// <summary>
        /// Resets the bringtofront order for the selected control
        /// using a set order
        /// </summary>
        private void ResetControlBringToFrontOrder()
        {
            // BringToFront puts each control on top. After this sequence the selected control is
            // topmost, with the eight handles beneath it and above every other control. A missing
            // handle or a null selection throws, the catch swallows it, and the remaining steps
            // are skipped.
            try
            {
                panel1.Controls[SELECT_WINDOW_DRAW_TOP_LEFT].BringToFront();
                panel1.Controls[SELECT_WINDOW_DRAW_TOP_MIDDLE].BringToFront();
                panel1.Controls[SELECT_WINDOW_DRAW_TOP_RIGHT].BringToFront();
                panel1.Controls[SELECT_WINDOW_DRAW_MIDDLE_LEFT].BringToFront();
                panel1.Controls[SELECT_WINDOW_DRAW_MIDDLE_RIGHT].BringToFront();
                panel1.Controls[SELECT_WINDOW_DRAW_BOTTOM_LEFT].BringToFront();
                panel1.Controls[SELECT_WINDOW_DRAW_BOTTOM_MIDDLE].BringToFront();
                panel1.Controls[SELECT_WINDOW_DRAW_BOTTOM_RIGHT].BringToFront();
                selectedControl.BringToFront();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Clear the controls and load the initial control layout
        /// Note that this has no affect on the print size or landscape options currently set
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void newToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Reset the Rows in the Dataset
            layoutDataSet.Tables["DynFormatLabel_Controls"].Rows.Clear();

            // Remove list of controls
            while (panel1.Controls.Count > 0)
            {
                // Taking index 0 until the collection is empty clears it safely while it shrinks.
                // The sizing handles are removed and disposed as well.
                Control c = panel1.Controls[0];
                panel1.Controls.Remove(c);
                c.Dispose();
            }

            // Initialize movement controls
            AddControlArea();
            // UpdateSelectedControlBox indexes the handles by name, so AddControlArea must
            // recreate them before this call. The dirty flag and layout file path are left as they
            // were.
            UpdateSelectedControlBox(false);

            // Update the Tree View
            InitTreeView();
        }
        
        /// <summary>
        /// Add an image chosen from a file
        /// </summary>
        private void AddImageFromFile()
        {
            OpenFileDialog ofd = new OpenFileDialog();

            ofd.InitialDirectory = Globals.DesignerTemplatesDir;
            // The first entry filters common image types; the second lets any file be chosen.
            ofd.Filter = "Image Files|*.bmp;*.gif;*.jpg;*.jpeg;*.png;*.tif;*.tiff|All Files (*.*)|*.*";
            ofd.FilterIndex = 0;
            ofd.Multiselect = false;
            ofd.RestoreDirectory = true;

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                // The layout is marked dirty once the dialog is confirmed, even if the file then
                // turns out to be missing.
                SetDirtyFlag(true);
                if (File.Exists(ofd.FileName))
                {
                    AddArtPictureBox(ofd.FileName);
                    AddDetailsToShapeTreeView();
                }
            }
        }

        /// <summary>
        /// Add a new picturebox
        /// </summary>
        /// <param name="path">path of the image file</param>
        /// <returns>control added</returns>
        private PictureBox AddArtPictureBox(string path)
        {
            PictureBox ctrl = new PictureBox();
            // Reading Handle creates the window handle. Its text becomes the control's name and
            // later its tree view key.
            ctrl.Name = ctrl.Handle.ToString();
            // Image.FromFile keeps the file open while the image exists, and an unreadable image
            // throws to the caller.
            ctrl.Image = Image.FromFile(path);
            ctrl.Tag = new LabelItemInfo(ctrl.Name, LabelItemType.Image);
            // StretchImage fills the control with the picture; the built-in placeholder images use
            // Zoom to keep their proportions.
            ctrl.SizeMode = PictureBoxSizeMode.StretchImage;
            ctrl.Visible = true;
            ctrl.BorderStyle = BorderStyle.FixedSingle;
            panel1.Controls.Add(ctrl);
            ctrl.BringToFront();

            // return the control
            return ctrl;
        }

        /// <summary>
        /// Add a new picturebox for the Part Shape to the Panel
        /// </summary>
        /// <returns></returns>
        private PictureBox AddImagePart()
        {
            PictureBox ctrl = new PictureBox();
            ctrl.Name = ctrl.Handle.ToString();
            ctrl.Image = CompassImages.dx();
            // AddControl matches this tag text when the layout is read back, so the placeholder is
            // recreated from the tag rather than from the saved bytes.
            ctrl.Tag = new LabelItemInfo("Part shape image", LabelItemType.PartShape);
            ctrl.SizeMode = PictureBoxSizeMode.Zoom;
            ctrl.Visible = true;
            ctrl.BorderStyle = BorderStyle.FixedSingle;
            panel1.Controls.Add(ctrl);
            ctrl.BringToFront();

            // return the control
            return ctrl;
        }

        /// <summary>
        /// Add a new picturebox for the nest image to the Panel
        /// </summary>
        /// <returns></returns>
        private PictureBox AddImageNest()
        {
            PictureBox ctrl = new PictureBox();
            ctrl.Name = ctrl.Handle.ToString();
            ctrl.Image = CompassImages.dv();
            ctrl.Tag = new LabelItemInfo("Nest Image", LabelItemType.Nest);
            ctrl.SizeMode = PictureBoxSizeMode.Zoom;
            ctrl.Visible = true;
            ctrl.BorderStyle = BorderStyle.FixedSingle;
            panel1.Controls.Add(ctrl);
            ctrl.BringToFront();

            // return the control
            return ctrl;
        }

        /// <summary>
        /// Add a new picturebox for the compass image to the Panel
        /// </summary>
        /// <returns></returns>
        private PictureBox AddImageNestDifferentParameters()
        {
            PictureBox ctrl = new PictureBox();
            ctrl.Name = ctrl.Handle.ToString();

            // check setting for compass style
            if (Properties.Settings.Default.useSimpleCompass)
            {
                // Which of the two compass images is shown depends on the useSimpleCompass setting
                // at the moment the control is made.
                ctrl.Image = CompassImages.eg();
            }
            else
            {
                ctrl.Image = CompassImages.dl();
            }

            ctrl.Tag = new LabelItemInfo("Block Orientation", LabelItemType.Compass);
            ctrl.SizeMode = PictureBoxSizeMode.Zoom;
            ctrl.Visible = true;
            ctrl.BorderStyle = BorderStyle.FixedSingle;
            panel1.Controls.Add(ctrl);
            ctrl.BringToFront();

            // return the control
            return ctrl;
        }

        /// <summary>
        /// Add a new picturebox for the sheet image to the Panel
        /// </summary>
        /// <returns></returns>
        private PictureBox AddImageSheet()
        {
            PictureBox ctrl = new PictureBox();
            ctrl.Name = ctrl.Handle.ToString();
            ctrl.Image = CompassImages.ee();
            ctrl.Tag = new LabelItemInfo("sheet shape image", LabelItemType.SheetShape);
            ctrl.SizeMode = PictureBoxSizeMode.Zoom;
            ctrl.Visible = true;
            ctrl.BorderStyle = BorderStyle.FixedSingle;
            panel1.Controls.Add(ctrl);
            ctrl.BringToFront();

            // return the control
            return ctrl;
        }

        /// <summary>
        /// Add new static text to the Control Layout
        /// </summary>
        private TextBox AddTextBox(string str)
        {
            TextBox ctrl = new TextBox();
            // The name is the window handle as text, the same scheme the picture helpers use.
            ctrl.Name = ctrl.Handle.ToString();
            ctrl.Text = str;
            ctrl.BorderStyle = BorderStyle.None;
            // Multiline lets the box hold several lines and be resized in height.
            ctrl.Multiline = true;
            ctrl.SelectedText = string.Empty;
            // Static text carries an empty label text, so its saved item text is empty and
            // AddControl rebuilds it from the saved text instead.
            ctrl.Tag = new LabelItemInfo(string.Empty, LabelItemType.Text);
            panel1.Controls.Add(ctrl);
            ctrl.BringToFront();

            // return the control
            return ctrl;
        }

        /// <summary>
        /// Execution of General Tool Strip menu items
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsGeneralItemClicked(object sender, EventArgs e)
        {
            // Every item of toolStrip1 is a ToolStripButton, so the cast in the loop holds. The
            // clicked button is checked and all the others unchecked, which makes the strip act as
            // a radio group.
            foreach (ToolStripButton ctrl in toolStrip1.Items)
            {
                // find the matching stripbutton just clicked
                if (ctrl == sender)
                {
                    // set the state to checked
                    ctrl.CheckState = CheckState.Checked;

                    // Determine the key name in order to add controls
                    string strKeyName = ctrl.Tag.ToString();

                    // The keys compared here are the tags given to the buttons in
                    // InitializeComponent. This one matches toolStaticText, the next toolAddField,
                    // then toolAddImage, and later toolBarcode; toolArrow and the two hidden extra
                    // buttons match none.
                    if (strKeyName == StringTable.bv(-1867314617))
                    {
                        AddControlFromFile();
                        // Adding is a one-shot action, so the tool is unchecked again and the
                        // arrow tool is selected once more.
                        ctrl.CheckState = CheckState.Unchecked;

                        // return to previous selected
                        toolArrow.CheckState = CheckState.Checked;
                        SetDirtyFlag(true);
                    }
                    else if (strKeyName == StringTable.bv(-1867316210))
                    {
                        // AddField, AddImageFromFile and AddBarcode mark the layout dirty
                        // themselves only when the user confirms their dialogs, so no flag is set
                        // in these branches.
                        AddField();
                        ctrl.CheckState = CheckState.Unchecked;

                        // return to previous selected
                        toolArrow.CheckState = CheckState.Checked;
                    }
                    else if (strKeyName == StringTable.bv(-1867314668))
                    {
                        AddImageFromFile();
                        ctrl.CheckState = CheckState.Unchecked;

                        // return to previous selected
                        toolArrow.CheckState = CheckState.Checked;
                    }
                    else if (strKeyName == "Part shape image")
                    {
                        AddImagePart();
                        ctrl.CheckState = CheckState.Unchecked;

                        // return to previous selected
                        toolArrow.CheckState = CheckState.Checked;
                        SetDirtyFlag(true);
                    }
                    else if (strKeyName == "Nest Image")
                    {
                        AddImageNest();
                        ctrl.CheckState = CheckState.Unchecked;

                        // return to previous selected
                        toolArrow.CheckState = CheckState.Checked;
                        SetDirtyFlag(true);
                    }
                    else if (strKeyName == "Block Orientation")
                    {
                        AddImageNestDifferentParameters();
                        ctrl.CheckState = CheckState.Unchecked;

                        // return to previous selected
                        toolArrow.CheckState = CheckState.Checked;
                        SetDirtyFlag(true);
                    }
                    else if (strKeyName == StringTable.bv(-1867316198))
                    {
                        AddBarcode();
                        ctrl.CheckState = CheckState.Unchecked;

                        // return to previous selected
                        toolArrow.CheckState = CheckState.Checked;
                    }
                    else if (strKeyName == "sheet shape image")
                    {
                        AddImageSheet();
                        ctrl.CheckState = CheckState.Unchecked;

                        // return to previous selected
                        toolArrow.CheckState = CheckState.Checked;
                        SetDirtyFlag(true);
                    }

                    // ensure tree view updates
                    AddDetailsToShapeTreeView();
                }
                else
                {
                    ctrl.CheckState = CheckState.Unchecked;
                }
            }
        }

        /// <summary>
        /// Show the field selector and add a label for each selected field
        /// </summary>
        private List<Label> AddField()
        {
            List<Label> properties = new List<Label>();

            // DynSelectFields gets the database and the mode, so it lists the fields of this
            // layout type.
            DynSelectFields p = new DynSelectFields(tsDataBase, printMode);

            // if the property is selected, import it
            if (p.ShowDialog(this) != DialogResult.Cancel)
            {
                // Set as modified
                SetDirtyFlag(true);

                // iterate selections and add controls
                foreach (string field in p.SelectedItems)
                {
                    // Adds one label per selected field; AddLabelField skips blank names.
                    AddLabelField(field);
                }
                AddDetailsToShapeTreeView();
            }
            return properties;
        }

        /// <summary>
        /// Add the specified Print Object to the control layout panel
        /// </summary>
        /// <param name="str">Variable to add to label control</param>
        /// <returns></returns>
        private Label AddLabelField(string str)
        {
            // trim whitespace just in case
            str = str.Trim();

            // don't bother adding if empty
            if (str == string.Empty)
            {
                // Returning null lets SetupControls skip a saved label whose text is blank.
                return null;
            }

            Label ctrl = new Label();
            ctrl.Name = ctrl.Handle.ToString();
            ctrl.Text = str;
            // The tag keeps the field name, which generateSettingsLogic saves as the item text.
            ctrl.Tag = new LabelItemInfo(str, LabelItemType.Field);
            ctrl.AutoSize = true;
            ctrl.Visible = true;
            ctrl.TextAlign = ContentAlignment.TopLeft;
            panel1.Controls.Add(ctrl);
            return ctrl;
        }

        /// <summary>
        /// Callback if a control is added
        /// </summary>
        /// <param name="ControlType">ControlType</param>
        /// <param name="CtlName">Control Name</param>
        /// <param name="CtlText">Control Text</param>
        /// <param name="CtlData">Control Data</param>
        public delegate void AddControlCallback(string ControlType, string CtlName, string CtlText, string CtlData);

        /// <summary>
        /// Add a specific set of control types to the Control Layout and return its corresponding control
        /// </summary>
        /// <param name="ControlType"></param>
        /// <param name="CtlName"></param>
        /// <param name="CtlText"></param>
        /// <param name="CtlData"></param>
        /// <param name="row">Control row</param>
        /// <returns></returns>
        public Control AddControl(string ControlType, string CtlName, string CtlText, string CtlData, DataRow row)
        {
            Control activectrl = null;
            // ControlType is the full type name written by generateSettingsLogic. Any other name
            // returns null.
            switch (ControlType)
            {
                // picturebox controls
                case "System.Windows.Forms.PictureBox":
                    PictureBox ctrl = null;
                    // Placeholder images are recognised by their tag text and rebuilt with fresh
                    // built-in images rather than from stored bytes.
                    if (CtlData == "Part shape image")
                    {
                        ctrl = AddImagePart();
                    }
                    else if (CtlData == "Nest Image")
                    {
                        ctrl = AddImageNest();
                    }
                    else if (CtlData == "Block Orientation")
                    {
                        ctrl = AddImageNestDifferentParameters();
                    }
                    else if (CtlData.ToLower().StartsWith("barcode"))
                    {
                        // Barcode item text has the form Barcode-Symbology-Data. Splitting into at
                        // most 3 parts keeps hyphens inside the data, so Barcode-Code128B-AB-12
                        // gives Code128B and AB-12.
                        string[] parameters = CtlData.Split(new char[] { '-' }, 3);
                        BarcodeSymbology sym = BarcodeSymbology.EAN13;
                        try
                        {
                            // Enum.Parse ignores case here; an unknown name leaves EAN13.
                            sym = (BarcodeSymbology)Enum.Parse(typeof(BarcodeSymbology), parameters[1], true);
                        }
                        catch { }
                        ctrl = AddImageBarcode(parameters[2], sym);
                    }
                    else if (CtlData == "sheet shape image")
                    {
                        ctrl = AddImageSheet();
                    }
                    else
                    {
                        // For plain images the saved PNG bytes are tried first, then CtlData as a
                        // file path. If both fail, the picture stays empty but is still placed.
                        ctrl = new PictureBox();
                        try
                        {
                            // Try to get from the stored image
                            using (MemoryStream mem = new MemoryStream((Byte[])row[StringTable.bv(-1867314668)]))
                            {
                                using (BufferedStream buf = new BufferedStream(mem))
                                {
                                    using (Image img = Image.FromStream(mem))
                                    {
                                        // Copying into a new Bitmap lets the stream be disposed,
                                        // since an image made by Image.FromStream needs its stream
                                        // for its whole lifetime.
                                        ctrl.Image = new Bitmap(img);
                                    }
                                }
                            }
                        }
                        catch
                        {
                            // Try to get from file
                            try
                            {
                                ctrl.Image = Image.FromFile(CtlData);
                            }
                            catch
                            {
                            }
                        }
                        ctrl.Tag = new LabelItemInfo(CtlData, LabelItemType.Image);
                        ctrl.Visible = true;
                        panel1.Controls.Add(ctrl);

                        // ensure any added controls appear in the correct stacking order on the layout
                        ctrl.BringToFront();
                    }
                    if (ctrl != null)
                    {
                        // Only the plain image branch leaves the default Normal mode, and those
                        // pictures get StretchImage; the built-in placeholders keep Zoom.
                        if (ctrl.SizeMode == PictureBoxSizeMode.Normal)
                        {
                            ctrl.SizeMode = PictureBoxSizeMode.StretchImage;
                        }

                        // Reading Handle creates the window handle if needed, giving the picture
                        // the same kind of name the other helpers use.
                        ctrl.Name = ctrl.Handle.ToString();
                        ctrl.BorderStyle = BorderStyle.FixedSingle;

                        // Return the created control
                        activectrl = ctrl;
                    }
                    break;
                case "System.Windows.Forms.TextBox":
                    // Text boxes are rebuilt from their saved text, and labels too, because a
                    // label's text is its field name.
                    activectrl = AddTextBox(CtlText);
                    break;
                case "System.Windows.Forms.Label":
                    activectrl = AddLabelField(CtlText);
                    break;
                default:
                    activectrl = null;
                    break;
            } // switch

            return activectrl;
        }

        /// <summary>
        /// draws the barcode data over a barcode image
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Control_Painted(object sender, PaintEventArgs e)
        {
            // draw a text label on the image
            string txt = ((Control)sender).Tag.ToString().Split(new char[] { '-' })[2];

            // settings
            StringFormat stringFormat = new StringFormat(StringFormatFlags.NoClip);
            // The third dash-separated piece of the tag string, the data part, is drawn centred
            // over the barcode preview.
            stringFormat.LineAlignment = StringAlignment.Center;
            stringFormat.Alignment = StringAlignment.Center;
            Font f = new Font(StringTable.bv(-1867316123), 10f);

            // painting
            RectangleF layoutArea = e.Graphics.VisibleClipBounds;
            SizeF clip = layoutArea.Size;
            SizeF stringSize = e.Graphics.MeasureString(txt, f, e.Graphics.VisibleClipBounds.Size, stringFormat);
            // The backing rectangle is centred on the visible area. For example, a 200 by 80 area
            // and a 60 by 16 text give a rectangle at 70,32; alpha 200 lets the barcode show
            // faintly beneath it.
            e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(200, Color.Black)), clip.Width / 2 - stringSize.Width / 2, clip.Height / 2 - stringSize.Height / 2, stringSize.Width, stringSize.Height);
            e.Graphics.DrawString(txt, f, Brushes.White, e.Graphics.VisibleClipBounds, stringFormat);
        }

        /// <summary>
        /// add a new static text box to the layout
        /// </summary>
        /// <returns></returns>
        private TextBox AddControlFromFile()
        {
            // Adds a text box with a fixed starting text, which the user then edits in place.
            TextBox txt = AddTextBox("STOCK DESC");
            AddDetailsToShapeTreeView();
            return txt;
        }

        /// <summary>
        /// Select fields and a barcode type, then add a barcode image for each field
        /// </summary>
        private void AddBarcode()
        {
            // The field list comes from this designer's mode.
            DynSelectFields p = new DynSelectFields(tsDataBase, printMode);

            // if the property is selected, import it
            if (p.ShowDialog() == DialogResult.OK)
            {
                // get a default setting
                BarcodeSymbology s = (this.printSettings != null) ? this.printSettings.LastBarcodeType : BarcodeSymbology.Code128B;

                // The symbology picker opens on the last type used, or on Code128B when there are
                // no settings.
                DynBarcodeSelector b = new DynBarcodeSelector(s);
                if (b.ShowDialog(this) == DialogResult.OK)
                {
                    // Set as modified
                    SetDirtyFlag(true);

                    //Store the last barcode type
                    if (this.printSettings != null)
                    {
                        // The choice is kept in printSettings and is persisted the next time the
                        // settings are saved.
                        this.printSettings.LastBarcodeType = b.Result;
                    }

                    Image img;
                    try
                    {
                        // One preview image is drawn from a fixed sample value, or taken from the
                        // built-in fallback if drawing throws, and is shared by every barcode
                        // added in this pass.
                        img = BarcodeDrawFactory.GetSymbology(b.Result).Draw("AY123456789B", 80);
                    }
                    catch
                    {
                        img = CompassImages.dh();
                    }

                    // add this property finally
                    foreach (string field in p.SelectedItems)
                    {
                        // Each selected field gets its own picture, whose tag records the
                        // symbology and the field.
                        AddImageBarcode(field, b.Result, img);
                    }
                    AddDetailsToShapeTreeView();
                }
            }
        }

        /// <summary>
        /// Insert a barcode with a supplied data value
        /// </summary>
        /// <remarks>The data value that has been supplied is not validated to confirm that it is correct for the barcode type</remarks>
        /// <param name="str">the barcode data, e.g. '915449'</param>
        /// <param name="s">the barcode symbology</param>
        /// <returns></returns>
        private PictureBox AddImageBarcode(string str, BarcodeSymbology s)
        {
            Image img = null;
            try
            {
                // Draws the same kind of preview as AddBarcode; this overload serves barcodes
                // rebuilt from a saved layout.
                img = BarcodeDrawFactory.GetSymbology(s).Draw("AY123456789B", 80);
            }
            catch
            {
                img = CompassImages.dh();
            }

            return AddImageBarcode(str, s, img);
        }

        /// <summary>
        /// Add barcode with supplied image + symbology + data
        /// </summary>
        /// <param name="str"></param>
        /// <param name="s"></param>
        /// <param name="bmp"></param>
        /// <returns></returns>
        private PictureBox AddImageBarcode(string str, BarcodeSymbology s, Image bmp)
        {
            // description of the barcode property
            string barcodePropertyDesc = string.Format("{0}-{1}-{2}", "Barcode", Enum.GetName(typeof(BarcodeSymbology), s), str);

            // For example, symbology Code128B and field PartNo give the tag text
            // Barcode-Code128B-PartNo, which AddControl parses on load and Control_Painted draws.
            PictureBox ctrl = new PictureBox();

            // draws the barcode data over the image
            ctrl.Paint += new PaintEventHandler(Control_Painted);

            ctrl.Name = ctrl.Handle.ToString();

            ctrl.Image = bmp;

            ctrl.Tag = new LabelItemInfo(barcodePropertyDesc, LabelItemType.Barcode);
            ctrl.SizeMode = PictureBoxSizeMode.Zoom;
            ctrl.Visible = true;
            ctrl.BorderStyle = BorderStyle.FixedSingle;
            panel1.Controls.Add(ctrl);
            ctrl.BringToFront();

            // return the control
            return ctrl;
        }

        /// <summary>
        /// Execution of the Save File Menu item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Saves over the current layout path. The protected folder check applies only to an
            // existing file; for a new path, any WriteXml error is shown by the catch below.
            if (File.Exists(printSettings.LayoutFilePath))
            {
                if (Path.GetFullPath(printSettings.LayoutFilePath).ToUpper().Contains("WINDOWS") ||
                    Path.GetFullPath(printSettings.LayoutFilePath).ToUpper().Contains("PROGRAM FILES") ||
                    Path.GetFullPath(printSettings.LayoutFilePath).ToUpper().Contains("PROGRAMDATA") ||
                    Path.GetFullPath(printSettings.LayoutFilePath).ToUpper().Contains(@"BIN\DEBUG") ||
                    Path.GetFullPath(printSettings.LayoutFilePath).ToUpper().Contains(@"BIN\RELEASE")
                    )
                {
                    ArtMessageBox.MessageBoxEx.Show(
                        string.Format("You cannot save the changes to file {0} .  " +
                        "You cannot write to files in the Windows or the Program Files folder.",
                        printSettings.LayoutFilePath) + Environment.NewLine + "Please type a different file name",
                        this.layoutTitle, MessageBoxButtons.OK);
                    return;
                }
            }

            try
            {
                generateSettingsLogic();

                // Write to layout configuration file
                layoutDataSet.WriteXml(printSettings.LayoutFilePath);
            }
            catch (Exception ex2)
            {
                ArtMessageBox.MessageBoxEx.Show(
                    string.Format("You cannot save the changes to file {0} " +
                    ".  Error received was ", printSettings.LayoutFilePath) + Environment.NewLine + Environment.NewLine + ex2.Message,
                    this.layoutTitle, MessageBoxButtons.OK);
                return;
            }

            // The settings are stored and the flag cleared only after the write succeeds.
            SetPSett(printSettings);
            Properties.Settings.Default.Save();
            SetDirtyFlag(false);
        }

        /// <summary>
        /// Execution of the Save As File Menu item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void saveFileMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            // Any failure while setting the folder just leaves the dialog's default folder.
            try
            {
                sfd.InitialDirectory = Globals.DesignerTemplatesDir;
            }
            catch { }
            sfd.FileName = Path.GetFileName(printSettings.LayoutFilePath);
            // For example, in Production mode, with the title Piece Stock Layout File and
            // extension aspx, the filter reads: Piece Stock Layout File Layout Files
            // (*.aspx)|*.aspx|All Files (*.*)|*.*
            sfd.Filter = string.Format("{0} Layout Files (*.{1})|*.{1}|All Files (*.*)|*.*", this.layoutTitle, printSettings.LayoutFileExtension);
            sfd.FilterIndex = 0;
            // The built-in overwrite prompt is off because the FileOk handler below asks its own
            // question and also refuses protected folders.
            sfd.OverwritePrompt = false;
            sfd.RestoreDirectory = true;
            sfd.FileOk += delegate (Object sender1, System.ComponentModel.CancelEventArgs e1)
            {
                SaveFileDialog dlg = (SaveFileDialog)sender1;
                if (File.Exists(dlg.FileName))
                {
                    if (Path.GetFullPath(dlg.FileName).ToUpper().Contains("WINDOWS") ||
                        Path.GetFullPath(dlg.FileName).ToUpper().Contains("PROGRAM FILES") ||
                        Path.GetFullPath(dlg.FileName).ToUpper().Contains("PROGRAMDATA") ||
                        Path.GetFullPath(dlg.FileName).ToUpper().Contains(@"BIN\DEBUG") ||
                        Path.GetFullPath(dlg.FileName).ToUpper().Contains(@"BIN\RELEASE")
                        )
                    {
                        ArtMessageBox.MessageBoxEx.Show(
                            string.Format("You cannot save the changes to file {0} .  " +
                            "You cannot write to files in the Windows or the Program Files folder.", dlg.FileName) + Environment.NewLine + "Please type a different file name",
                            dlg.Title, MessageBoxButtons.OKCancel);
                        // Setting Cancel in FileOk keeps the save dialog open so that another name
                        // can be typed.
                        e1.Cancel = true;
                        return;
                    }

                    DialogResult res1 = ArtMessageBox.MessageBoxEx.Show(
                        string.Format("A file called '{0}' already exists.\nDo you " +
                        "want to overwrite it?", dlg.FileName) + Environment.NewLine + "After clicking OK you will be asked whether to use it to replace the layout file currently being used.",
                            dlg.Title, MessageBoxButtons.OKCancel);
                    if (res1 == DialogResult.Cancel)
                    {
                        e1.Cancel = true;
                    }
                }
            };
            sfd.Title = StringTable.bv(-1867316053);
            if (sfd.ShowDialog() == DialogResult.OK)
            {
                bool saveFail = false;
                try
                {
                    generateSettingsLogic();

                    // Write to layout configuration file
                    layoutDataSet.WriteXml(sfd.FileName);
                }
                catch (Exception ex2)
                {
                    ArtMessageBox.MessageBoxEx.Show(
                        string.Format("You cannot save the changes to file {0} " +
                        ".  Error received was ", sfd.FileName) + Environment.NewLine + ex2.Message,
                        sfd.Title, MessageBoxButtons.OK);
                    saveFail = true;
                }
                if (!saveFail)
                {
                    // Only a successful write switches the title and the mode's settings to the
                    // new file.
                    ResetFileInfo(sfd.FileName);
                    printSettings.SetLayoutFilePath(GetLayoutFileName());
                    SetPSett(printSettings);
                    Properties.Settings.Default.Save();
                    SetDirtyFlag(false);
                }
            }
        }

        /// <summary>
        /// Execution of the Open File Menu item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void openFileMenuItem_Click(object sender, EventArgs e)
        {
            // Serves twice as a failure flag: first for the save prompt, then for the read.
            bool dataChanged = false;
            DialogResult res;

            // Save changes if modified
            if (IsDirty())
            {
                res = ArtMessageBox.MessageBoxEx.Show(
                string.Format("Do you want to save the changes to the layout file " + "'{0}'\nfor future use?", printSettings.LayoutFilePath),
                    this.layoutTitle, MessageBoxButtons.YesNoCancel
                );

                // Same save path as closing. Yes saves and continues to the open dialog; a refused
                // folder or a failed write aborts the open; Cancel aborts; No opens without
                // saving.
                if (res == System.Windows.Forms.DialogResult.Yes)
                {
                    if (File.Exists(printSettings.LayoutFilePath))
                    {
                        if (Path.GetFullPath(printSettings.LayoutFilePath).ToUpper().Contains("WINDOWS") ||
                            Path.GetFullPath(printSettings.LayoutFilePath).ToUpper().Contains("PROGRAM FILES") ||
                            Path.GetFullPath(printSettings.LayoutFilePath).ToUpper().Contains("PROGRAMDATA") ||
                            Path.GetFullPath(printSettings.LayoutFilePath).ToUpper().Contains(@"BIN\DEBUG") ||
                            Path.GetFullPath(printSettings.LayoutFilePath).ToUpper().Contains(@"BIN\RELEASE")
                            )
                        {
                            ArtMessageBox.MessageBoxEx.Show(
                                string.Format("You cannot save the changes to file {0}" +
                                " .  You cannot write to files in the Windows or the Program Files folder.",
                                printSettings.LayoutFilePath) + Environment.NewLine + "Please type a different file name",
                                this.layoutTitle, MessageBoxButtons.OK);
                            return;
                        }
                    }

                    try
                    {
                        // save the run time settings
                        generateSettingsLogic();

                        // Write to layout configuration file
                        layoutDataSet.WriteXml(printSettings.LayoutFilePath);
                    }
                    catch (Exception ex2)
                    {
                        ArtMessageBox.MessageBoxEx.Show(
                            string.Format("You cannot save the changes to file {0}" +
                            " .  Error received was ", printSettings.LayoutFilePath) + Environment.NewLine + Environment.NewLine + ex2.Message,
                            this.layoutTitle, MessageBoxButtons.OK);
                        dataChanged = true;
                    }
                    if (dataChanged)
                    {
                        return;
                    }

                    SetPSett(printSettings);
                    Properties.Settings.Default.Save();
                    SetDirtyFlag(false);
                }
                else if (res == System.Windows.Forms.DialogResult.Cancel)
                {
                    return;
                }
            }

            // get file name from Properties
            string strGlFileName = printSettings.LayoutFilePath;

            // Ensure layout file path setting conforms to file type filter
            string strFilter = string.Format("{0} " + "Layout Files (*.{1})|*.{1}|All "
            +"Files (*.*)|*.*", this.layoutTitle, printSettings.LayoutFileExtension);
            OpenFileDialog ofd;
            ofd = new OpenFileDialog();

            // start in the directory of the current layout file
            try
            {
                // The dialog starts in the folder of the current layout; an invalid stored path
                // leaves the default folder.
                ofd.InitialDirectory = Path.GetDirectoryName(Path.GetFullPath(strGlFileName));
            }
            catch
            {
            }
            ofd.Filter = strFilter;
            ofd.FilterIndex = 0;
            ofd.Multiselect = false;
            ofd.RestoreDirectory = true;
            ofd.Title = StringTable.bv(-1867315400);
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                // AcceptChanges comes first, so that RejectChanges in the catch can restore
                // exactly the rows cleared next if the new file cannot be read.
                layoutDataSet.AcceptChanges();

                // Reset the Rows in the Dataset
                layoutDataSet.Tables["DynFormatLabel_Controls"].Rows.Clear();
                dataChanged = false;
                try
                {
                    // Read in the file contents
                    layoutDataSet.ReadXml(ofd.FileName);
                }
                catch (Exception ex2)
                {
                    dataChanged = true;
                    layoutDataSet.RejectChanges();
                    ArtMessageBox.MessageBoxEx.Show(
                        string.Format(StringTable.bv(-1867315257), ofd.FileName) + Environment.NewLine + Environment.NewLine + ex2.Message,
                        ofd.Title, MessageBoxButtons.OK);
                }
                if (!dataChanged)
                {
                    // On success the surface is rebuilt. All controls, handles included, are
                    // disposed, the handles are recreated, and SetupControls builds the new rows.
                    // The second AddControlArea then finds every handle present and only hides
                    // them again.
                    ResetFileInfo(ofd.FileName);
                    printSettings.SetLayoutFilePath(GetLayoutFileName());

                    // Reset the control layout
                    while (panel1.Controls.Count > 0)
                    {
                        Control c = panel1.Controls[0];
                        panel1.Controls.Remove(c);
                        c.Dispose();
                    }

                    AddControlArea();
                    UpdateSelectedControlBox(false);
                    InitTreeView();
                    SetupControls();
                    loadFonts();
                    AddControlArea();

                    SetPSett(printSettings);
                    Properties.Settings.Default.Save();
                    SetDirtyFlag(false);
                }
            }
        }

        /// <summary>
        /// Execution of the Exit File Menu item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void exitFileMenuItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #region Edit Control Methods

        /// <summary>
        /// Delete a control using the Delete Key
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Control_DeleteKeyPress(Object sender, KeyEventArgs e)
        {
            // This handler is attached to the form and to every surface control, so Delete removes
            // the selection wherever focus is. The IsDisposed check skips a control that is
            // already gone.
            if (selectedControl != null)
            {
                if (!selectedControl.IsDisposed && e.KeyCode == Keys.Delete)
                {
                    SetDirtyFlag(true);

                    // The control is removed before it is disposed. ResetSelectedControl then
                    // hides the handles, clears selectedControl and rebuilds the tree without the
                    // removed control.
                    panel1.Controls.Remove(selectedControl);
                    selectedControl.Dispose();

                    ResetSelectedControl();
                }
            }
        }

        /// <summary>
        /// Delete the selected control using the delete tool
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolDelete_Click(object sender, EventArgs e)
        {
            // Performs the same removal as the Delete key, from the toolbar button.
            if (selectedControl == null)
            {
                return;
            }

            SetDirtyFlag(true);

            panel1.Controls.Remove(selectedControl);
            selectedControl.Dispose();

            ResetSelectedControl();
        }

        /// <summary>
        /// Store the reference point when a sizing handle is pressed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Sizing_MouseDown(Object sender, MouseEventArgs e)
        {
            // Records the handle's own coordinates. Each handle is moved to the control's new edge
            // after every step, so the next MouseMove delta, e minus pnt, is the distance dragged
            // since then.
            pnt = e.Location;
        }

        /// <summary>
        /// Set the font of the selected control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FontComboBox_Changed(object sender, EventArgs e)
        {
            // check for selected control object, where nothing was initially selected
            if (selectedControl != null)
            {
                try
                {
                    // Compares against the family name, so an unchanged name neither rebuilds the
                    // font nor marks the layout dirty. Size, style and unit are carried over.
                    if (selectedControl.Font.FontFamily.Name != FontComboBox.Text)
                    {
                        SetDirtyFlag(true);
                        selectedControl.Font = new Font(FontComboBox.Text, selectedControl.Font.SizeInPoints, selectedControl.Font.Style, selectedControl.Font.Unit);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Set the font size of the selected control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SizeComboBox_Changed(object sender, EventArgs e)
        {
            // check for selected control object, where nothing was initially selected
            if (selectedControl != null)
            {
                try
                {
                    // The box text must parse as a whole number for the comparison; for example,
                    // 12 against a 10 point font gives a new 12 point font. Text such as 10.5, or
                    // an empty box, throws inside the try and leaves the font unchanged.
                    if (selectedControl.Font.SizeInPoints != Convert.ToInt16(sizeComboBox.Text))
                    {
                        SetDirtyFlag(true);
                        selectedControl.Font = new Font(selectedControl.Font.FontFamily.Name, Convert.ToSingle(sizeComboBox.Text), selectedControl.Font.Style, selectedControl.Font.Unit);
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Set the color for the selected control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ColorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // check for selected control object, where nothing was initially selected
            if (selectedControl != null)
            {
                // With AllowFullOpen and AnyColor off, the dialog offers only its basic palette.
                // The chosen color becomes the text color and the toolbar swatch.
                colorDialog.AllowFullOpen = false;
                colorDialog.AnyColor = false;
                colorDialog.SolidColorOnly = false;
                colorDialog.ShowHelp = true;
                if (colorDialog.ShowDialog() == DialogResult.OK)
                {
                    SetDirtyFlag(true);
                    selectedControl.ForeColor = colorDialog.Color;
                    toolBackColor.BackColor = selectedControl.ForeColor;
                }
            }
        }

        /// <summary>
        /// Set the font formatting of the selected control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FontFormatting_CheckedChanged(object sender, EventArgs e)
        {
            // only one alignment button may be checked at a time
            ToolStripButton sender1 = (sender as ToolStripButton);
            // sender is a ToolStripButton in every wiring shown in InitializeComponent and the
            // Reference methods.
            if (sender1.Checked)
            { 
                // When a checked button's name starts with this prefix, the other two alignment
                // buttons are cleared. Their handlers are detached meanwhile, so those changes do
                // not call back into this method.
                if (sender1.Name.ToLower().StartsWith("_tallignment"))
                {
                    UnreferenceAlignmentEvents();
                    if (toolAlignLeft != sender)
                    {
                        toolAlignLeft.Checked = false;
                    }
                    if (toolAlignCenter != sender)
                    {
                        toolAlignCenter.Checked = false;
                    }
                    if (toolAlignRight != sender)
                    {
                        toolAlignRight.Checked = false;
                    }
                    ReferenceAlignmentEvents();
                }
            }

            // Check for selected control object, where nothing was initially selected
            if (selectedControl != null)
            {                
                // The style is rebuilt from all three toggles, not only the one clicked, so the
                // font always matches the toolbar.
                FontStyle style = FontStyle.Regular;

                // Toggle individual styles as selected
                if (toolBold.Checked)
                {
                    style |= FontStyle.Bold;
                }
                if (toolItalic.Checked)
                {
                    style |= FontStyle.Italic;
                }
                if (toolUnderline.Checked)
                {
                    style |= FontStyle.Underline;
                }

                // set the merged styles together
                if (style != selectedControl.Font.Style)
                {
                    SetDirtyFlag(true);
                    selectedControl.Font = new Font(selectedControl.Font.Name, selectedControl.Font.SizeInPoints, style, selectedControl.Font.Unit);
                }

                // set the alignment
                if (selectedControl is Label)
                {
                    // Right wins over Center, and Left is the default when neither is checked;
                    // with Center and Right both checked, a label becomes TopRight.
                    ContentAlignment t1 = ContentAlignment.TopLeft;
                    if (toolAlignRight.Checked) { t1 = ContentAlignment.TopRight; }
                    else if (toolAlignCenter.Checked) { t1 = ContentAlignment.TopCenter; }

                    if (((Label)selectedControl).TextAlign != t1)
                    {
                        SetDirtyFlag(true);
                    }
                    ((Label)selectedControl).TextAlign = t1;
                }
                else if (selectedControl is TextBox)
                {
                    HorizontalAlignment t2 = HorizontalAlignment.Left;
                    if (toolAlignRight.Checked) { t2 = HorizontalAlignment.Right; }
                    else if (toolAlignCenter.Checked) { t2 = HorizontalAlignment.Center; }

                    if (((TextBox)selectedControl).TextAlign != t2)
                    {
                        SetDirtyFlag(true);
                    }
                    ((TextBox)selectedControl).TextAlign = t2;
                }
            }
        }

        /// <summary>
        /// Unreference events attached to the FontComboBox
        /// </summary>
        private void UnreferenceFontEvents()
        {
            // A new delegate for the same target and method compares equal to the attached one, so
            // it detaches that one. The SelectedIndexChanged subscription stays attached.
            FontComboBox.TextChanged -= new EventHandler(FontComboBox_Changed);
        }

        /// <summary>
        /// Reference events attached to the FontComboBox
        /// </summary>
        private void ReferenceFontEvents()
        {
            FontComboBox.TextChanged += new EventHandler(FontComboBox_Changed);
        }

        /// <summary>
        /// Unreference events attached to the underline, italics, and bold toolstrip buttons 
        /// </summary>
        private void UnreferenceStyleEvents()
        {
            // Used as a pair with ReferenceStyleEvents around code that sets Checked. Without it,
            // each assignment would call FontFormatting_CheckedChanged.
            toolItalic.CheckedChanged -= new EventHandler(FontFormatting_CheckedChanged);
            toolUnderline.CheckedChanged -= new EventHandler(FontFormatting_CheckedChanged);
            toolBold.CheckedChanged -= new EventHandler(FontFormatting_CheckedChanged);
        }

        /// <summary>
        /// Reference events attached to the underline, italics, and bold toolstrip buttons 
        /// </summary>
        private void ReferenceStyleEvents()
        {
            toolItalic.CheckedChanged += new EventHandler(FontFormatting_CheckedChanged);
            toolUnderline.CheckedChanged += new EventHandler(FontFormatting_CheckedChanged);
            toolBold.CheckedChanged += new EventHandler(FontFormatting_CheckedChanged);
        }

        /// <summary>
        /// Unreference events attached to the alignment toolstrip buttons 
        /// </summary>
        private void UnreferenceAlignmentEvents()
        {
            // Used as a pair with ReferenceAlignmentEvents around code that sets the alignment
            // buttons, for the same reason.
            toolAlignLeft.CheckedChanged -= new EventHandler(FontFormatting_CheckedChanged);
            toolAlignCenter.CheckedChanged -= new EventHandler(FontFormatting_CheckedChanged);
            toolAlignRight.CheckedChanged -= new EventHandler(FontFormatting_CheckedChanged);
        }

        /// <summary>
        /// Reference events attached to the alignment toolstrip buttons 
        /// </summary>
        private void ReferenceAlignmentEvents()
        {
            toolAlignLeft.CheckedChanged += new EventHandler(FontFormatting_CheckedChanged);
            toolAlignCenter.CheckedChanged += new EventHandler(FontFormatting_CheckedChanged);
            toolAlignRight.CheckedChanged += new EventHandler(FontFormatting_CheckedChanged);
        }

        #endregion

        #region Sizable panel (Selection Control) methods

        /// <summary>
        /// Add the sizing handles to the layout surface
        /// </summary>
        private void AddControlArea()
        {
            // Each handle is created only when its name is missing, so repeated calls are
            // harmless. All eight are 7 by 7 black Buttons, hidden until a control is selected.
            if (!panel1.Controls.ContainsKey(SELECT_WINDOW_DRAW_TOP_LEFT))
            {                
                Button btnLeftTop = new Button();
                btnLeftTop.Width = 7;
                btnLeftTop.Height = 7;
                btnLeftTop.FlatStyle = FlatStyle.Flat;
                btnLeftTop.BackColor = Color.Black;
                btnLeftTop.Name = SELECT_WINDOW_DRAW_TOP_LEFT;
                btnLeftTop.Cursor = Cursors.SizeNWSE;
                // MouseDown stores the grab point and MouseMove resizes selectedControl.
                // UpdateSelectedControlBox then moves the handle itself.
                btnLeftTop.MouseDown += new MouseEventHandler(Sizing_MouseDown);
                btnLeftTop.MouseMove += new MouseEventHandler(LeftTop_Control_Moved);
                btnLeftTop.Visible = false;
                panel1.Controls.Add(btnLeftTop);
            }
            if (!panel1.Controls.ContainsKey(SELECT_WINDOW_DRAW_TOP_MIDDLE))
            {                
                Button btnCenterTop = new Button();
                btnCenterTop.Width = 7;
                btnCenterTop.Height = 7;
                btnCenterTop.FlatStyle = FlatStyle.Flat;
                btnCenterTop.BackColor = Color.Black;
                btnCenterTop.Name = SELECT_WINDOW_DRAW_TOP_MIDDLE;
                btnCenterTop.Cursor = Cursors.SizeNS;
                btnCenterTop.MouseDown += new MouseEventHandler(Sizing_MouseDown);
                btnCenterTop.MouseMove += new MouseEventHandler(CenterTop_Control_Moved);
                btnCenterTop.Visible = false;
                panel1.Controls.Add(btnCenterTop);
            }
            if (!panel1.Controls.ContainsKey(SELECT_WINDOW_DRAW_TOP_RIGHT))
            {
                Button btnRightTop = new Button();
                btnRightTop.Width = 7;
                btnRightTop.Height = 7;
                btnRightTop.FlatStyle = FlatStyle.Flat;
                btnRightTop.BackColor = Color.Black;
                btnRightTop.Name = SELECT_WINDOW_DRAW_TOP_RIGHT;
                btnRightTop.Cursor = Cursors.SizeNESW;
                btnRightTop.MouseDown += new MouseEventHandler(Sizing_MouseDown);
                btnRightTop.MouseMove += new MouseEventHandler(RightTop_Control_Moved);
                btnRightTop.Visible = false;
                panel1.Controls.Add(btnRightTop);
            }
            if (!panel1.Controls.ContainsKey(SELECT_WINDOW_DRAW_MIDDLE_LEFT))
            {
                Button btnLeftCenter = new Button();
                btnLeftCenter.Width = 7;
                btnLeftCenter.Height = 7;
                btnLeftCenter.FlatStyle = FlatStyle.Flat;
                btnLeftCenter.BackColor = Color.Black;
                btnLeftCenter.Name = SELECT_WINDOW_DRAW_MIDDLE_LEFT;
                btnLeftCenter.Cursor = Cursors.SizeWE;
                btnLeftCenter.MouseDown += new MouseEventHandler(Sizing_MouseDown);
                btnLeftCenter.MouseMove += new MouseEventHandler(LeftCenter_Control_Moved);
                btnLeftCenter.Visible = false;
                panel1.Controls.Add(btnLeftCenter);
            }
            if (!panel1.Controls.ContainsKey(SELECT_WINDOW_DRAW_MIDDLE_RIGHT))
            {
                Button btnRightCenter = new Button();
                btnRightCenter.Width = 7;
                btnRightCenter.Height = 7;
                btnRightCenter.FlatStyle = FlatStyle.Flat;
                btnRightCenter.BackColor = Color.Black;
                btnRightCenter.Name = SELECT_WINDOW_DRAW_MIDDLE_RIGHT;
                btnRightCenter.Cursor = Cursors.SizeWE;
                btnRightCenter.MouseDown += new MouseEventHandler(Sizing_MouseDown);
                btnRightCenter.MouseMove += new MouseEventHandler(RightCenter_Control_Moved);
                btnRightCenter.Visible = false;
                panel1.Controls.Add(btnRightCenter);
            }
            if (!panel1.Controls.ContainsKey(SELECT_WINDOW_DRAW_BOTTOM_LEFT))
            {
                Button btnLeftBottom = new Button();
                btnLeftBottom.Width = 7;
                btnLeftBottom.Height = 7;
                btnLeftBottom.FlatStyle = FlatStyle.Flat;
                btnLeftBottom.BackColor = Color.Black;
                btnLeftBottom.Name = SELECT_WINDOW_DRAW_BOTTOM_LEFT;
                btnLeftBottom.Cursor = Cursors.SizeNESW;
                btnLeftBottom.MouseDown += new MouseEventHandler(Sizing_MouseDown);
                btnLeftBottom.MouseMove += new MouseEventHandler(LeftBottom_Control_Moved);
                btnLeftBottom.Visible = false;
                panel1.Controls.Add(btnLeftBottom);
            }
            if (!panel1.Controls.ContainsKey(SELECT_WINDOW_DRAW_BOTTOM_MIDDLE))
            {
                Button btnCenterBottom = new Button();
                btnCenterBottom.Width = 7;
                btnCenterBottom.Height = 7;
                btnCenterBottom.FlatStyle = FlatStyle.Flat;
                btnCenterBottom.BackColor = Color.Black;
                btnCenterBottom.Name = SELECT_WINDOW_DRAW_BOTTOM_MIDDLE;
                btnCenterBottom.Cursor = Cursors.SizeNS;
                btnCenterBottom.MouseDown += new MouseEventHandler(Sizing_MouseDown);
                btnCenterBottom.MouseMove += new MouseEventHandler(CenterBottom_Control_Moved);
                btnCenterBottom.Visible = false;
                panel1.Controls.Add(btnCenterBottom);
            }
            if (!panel1.Controls.ContainsKey(SELECT_WINDOW_DRAW_BOTTOM_RIGHT))
            {
                Button btnRightBottom = new Button();
                btnRightBottom.Width = 7;
                btnRightBottom.Height = 7;
                btnRightBottom.FlatStyle = FlatStyle.Flat;
                btnRightBottom.BackColor = Color.Black;
                btnRightBottom.Name = SELECT_WINDOW_DRAW_BOTTOM_RIGHT;
                btnRightBottom.Cursor = Cursors.SizeNWSE;
                btnRightBottom.MouseDown += new MouseEventHandler(Sizing_MouseDown);
                btnRightBottom.MouseMove += new MouseEventHandler(RightBottom_Control_Moved);
                btnRightBottom.Visible = false;
                panel1.Controls.Add(btnRightBottom);
            }
            // Positions the handles around any current selection and hides them.
            UpdateSelectedControlBox(false);
        }

        /// <summary>
        /// Limit a new control size to the minimum size and to the layout surface
        /// </summary>
        /// <param name="size">Size</param>
        /// <returns></returns>
        private Size ResizeControl(Size size)
        {
            // Sizes are raised to at least 20 and cut to the surface size less 10. On a 473 by 334
            // surface, for example, 5 by 500 becomes 20 by 324.
            size.Width = Math.Max(20, size.Width);
            size.Height = Math.Max(20, size.Height);

            // don't let the control be resized outside the panel
            if (size.Width > panel1.Width - 10)
            {
                size.Width = panel1.Width - 10;
            }
            if (size.Height > panel1.Height - 10)
            {
                size.Height = panel1.Height - 10;
            }
            return size;
        }

        /// <summary>
        /// Left Top handle moved
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LeftTop_Control_Moved(Object sender, MouseEventArgs e)
        {
            Control ctrl = this.selectedControl;
            if (e.Button == MouseButtons.Left && ctrl != null)
            {
                SetDirtyFlag(true);

                Point loc = ctrl.Location;
                Size size = ctrl.Size;
                // A wide control (ratio above 1) follows the horizontal drag, and a tall or square
                // one follows the vertical drag. The other side is derived from ratio, so the
                // corner keeps the proportions.
                if (ratio > 1)
                {
                    // For example, 200 by 100 (ratio 2) dragged 10 left gives width 210 and height
                    // 105, with Left 10 less and Top 5 less, so the bottom-right corner stays put.
                    loc.X = ctrl.Left - (pnt.X - e.X);
                    size.Width = ctrl.Width + (pnt.X - e.X);
                    // Convert.ToInt16 rounds the float quotient to the nearest whole number, with
                    // ties to even.
                    size.Height = (int)Convert.ToInt16(size.Width / ratio);
                    size.Width = Math.Max(20, size.Width);
                    size.Height = Math.Max(20, size.Height);
                    loc.Y = ctrl.Top - (size.Height - ctrl.Height);
                }
                else
                {
                    loc.Y = ctrl.Top - (pnt.Y - e.Y);
                    size.Height = ctrl.Height + (pnt.Y - e.Y);
                    size.Width = (int)Convert.ToInt16(size.Height * ratio);
                    size.Width = Math.Max(20, size.Width);
                    size.Height = Math.Max(20, size.Height);
                    loc.X = ctrl.Left - (size.Width - ctrl.Width);
                }
                size = ResizeControl(size);
                ctrl.Location = loc;
                ctrl.Size = size;
                UpdateSelectedControlBox(true);
            }
        }

        /// <summary>
        /// Left Center handle moved
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LeftCenter_Control_Moved(Object sender, MouseEventArgs e)
        {
            Control ctrl = this.selectedControl;
            if (e.Button == MouseButtons.Left && ctrl != null)
            {
                SetDirtyFlag(true);
                
                Point loc = ctrl.Location;
                Size size = ctrl.Size;
                // Left edge: Left follows the drag and the width grows by the same amount, keeping
                // the right edge fixed. Dragging 15 left turns Left 100, width 80 into Left 85,
                // width 95.
                loc.X = ctrl.Left - (pnt.X - e.X);
                size.Width = ctrl.Width + (pnt.X - e.X);
                size = ResizeControl(size);
                ctrl.Location = loc;
                ctrl.Size = size;
                // Edge handles change one side only, so the ratio is recomputed for later corner
                // drags.
                ratio = ((float)ctrl.Width / (float)ctrl.Height);
                UpdateSelectedControlBox(true);
            }
        }

        /// <summary>
        /// Left Bottom handle moved
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LeftBottom_Control_Moved(Object sender, MouseEventArgs e)
        {
            Control ctrl = this.selectedControl;
            if (e.Button == MouseButtons.Left && ctrl != null)
            {
                SetDirtyFlag(true);
                
                Point loc = ctrl.Location;
                Size size = ctrl.Size;                
                Size prevsize = ctrl.Size;
                int w = prevsize.Width;
                // Width-driven when the shape and ratio agree, that is, tall with ratio below 1 or
                // wide with ratio above 1; otherwise height-driven. The top edge stays fixed in
                // both cases.
                if ((w < prevsize.Height))
                {
                    if (ratio < 1)
                    {
                        // Width-driven: Left follows the drag, the width grows by it, and the
                        // height is the width divided by ratio, so the top-right corner stays put.
                        loc.X = ctrl.Left - (pnt.X - e.X);
                        size.Width = ctrl.Width + (pnt.X - e.X);
                        size.Width = Math.Max(20, size.Width);
                        size.Height = Math.Max(20, size.Height);
                        size.Height = (int)Convert.ToInt16(size.Width / ratio);
                    }
                    else
                    {
                        // Height-driven: dragging down adds to the height, the width follows from
                        // ratio, and Left moves left by the width gained, keeping the right edge
                        // fixed.
                        size.Height = ctrl.Height - (pnt.Y - e.Y);
                        size.Width = (int)Convert.ToInt16(size.Height * ratio);
                        size.Width = Math.Max(20, size.Width);
                        size.Height = Math.Max(20, size.Height);
                        loc.X = ctrl.Left - (size.Width - ctrl.Width);
                    }
                }
                else
                {
                    if (ratio > 1)
                    {
                        loc.X = ctrl.Left - (pnt.X - e.X);
                        size.Width = ctrl.Width + (pnt.X - e.X);
                        size.Width = Math.Max(20, size.Width);
                        size.Height = Math.Max(20, size.Height);
                        size.Height = (int)Convert.ToInt16(size.Width / ratio);
                    }
                    else
                    {
                        // For example, a 100 by 100 control (ratio 1) lands here; dragged 20 down,
                        // it becomes 120 by 120 with Left 20 less.
                        size.Height = ctrl.Height - (pnt.Y - e.Y);
                        size.Width = (int)Convert.ToInt16(size.Height * ratio);
                        size.Width = Math.Max(20, size.Width);
                        size.Height = Math.Max(20, size.Height);
                        loc.X = ctrl.Left - (size.Width - ctrl.Width);
                    }
                }                
                size = ResizeControl(size);
                ctrl.Location = loc;
                ctrl.Size = size;
                UpdateSelectedControlBox(true);
            }
        }

        /// <summary>
        /// Right Center handle moved
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RightCenter_Control_Moved(Object sender, MouseEventArgs e)
        {
            Control ctrl = this.selectedControl;
            if (e.Button == MouseButtons.Left && ctrl != null)
            {
                SetDirtyFlag(true);
                
                Point loc = ctrl.Location;
                Size size = ctrl.Size;
                // Right edge: the width changes by the drag and Left is unchanged, so dragging 12
                // right adds 12 to the width.
                size.Width = ctrl.Width - (pnt.X - e.X);
                size = ResizeControl(size);
                ctrl.Location = loc;
                ctrl.Size = size;
                ratio = ((float)ctrl.Width / (float)ctrl.Height);
                UpdateSelectedControlBox(true);
            }
        }

        /// <summary>
        /// Right Bottom handle moved
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RightBottom_Control_Moved(Object sender, MouseEventArgs e)
        {
            Control ctrl = selectedControl;
            if (e.Button == MouseButtons.Left && ctrl != null)
            {
                SetDirtyFlag(true);
                
                Point loc = ctrl.Location;
                Size size = ctrl.Size;
                Size prevsize = ctrl.Size;
                int w = prevsize.Width;
                // Chooses the driving side as LeftBottom does, but here the top-left corner stays
                // fixed, so only the size changes.
                if ((w < prevsize.Height))
                {
                    if (ratio < 1)
                    {
                        size.Width = ctrl.Width - (pnt.X - e.X);
                        // For example, 60 by 120 (ratio 0.5) dragged 10 right gives width 70 and
                        // height 140.
                        size.Height = (int)Convert.ToInt16(size.Width / ratio);
                    }
                    else
                    {
                        loc.Y = ctrl.Top;
                        size.Height = ctrl.Height - (pnt.Y - e.Y);
                        size.Width = (int)Convert.ToInt16(size.Height * ratio);
                        size.Width = Math.Max(20, size.Width);
                        size.Height = Math.Max(20, size.Height);
                        loc.X = ctrl.Left;
                    }
                }
                else
                {
                    if (ratio > 1)
                    {
                        size.Width = ctrl.Width - (pnt.X - e.X);
                        size.Height = (int)Convert.ToInt16(size.Width / ratio);
                    }
                    else
                    {
                        loc.Y = ctrl.Top;
                        size.Height = ctrl.Height - (pnt.Y - e.Y);
                        size.Width = (int)Convert.ToInt16(size.Height * ratio);
                        size.Width = Math.Max(20, size.Width);
                        size.Height = Math.Max(20, size.Height);
                        loc.X = ctrl.Left;
                    }
                }                
                size = ResizeControl(size);
                ctrl.Location = loc;
                ctrl.Size = size;
                UpdateSelectedControlBox(true);
            }
        }

        /// <summary>
        /// Center Bottom handle moved
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CenterBottom_Control_Moved(Object sender, MouseEventArgs e)
        {
            Control ctrl = selectedControl;
            if (e.Button == MouseButtons.Left && ctrl != null)
            {
                // set the dirtiness flag
                SetDirtyFlag(true);
                
                Point loc = ctrl.Location;
                Size size = ctrl.Size;

                // modify height
                size.Height = ctrl.Height - (pnt.Y - e.Y);
                // Bottom edge: only the height changes, by the vertical drag, and Location is
                // written back unchanged.
                ctrl.Location = loc;
                size = ResizeControl(size);
                ctrl.Size = size;
                ratio = ((float)ctrl.Width / (float)ctrl.Height);
                UpdateSelectedControlBox(true);
            }
        }

        /// <summary>
        /// Right Top handle moved
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RightTop_Control_Moved(Object sender, MouseEventArgs e)
        {
            Control ctrl = this.selectedControl;
            if (e.Button == MouseButtons.Left && ctrl != null)
            {
                SetDirtyFlag(true);
                
                Point loc = ctrl.Location;
                Size size = ctrl.Size;
                // Wide controls follow the horizontal drag and keep the bottom edge by raising Top
                // by the height gained. Others follow the vertical drag, with Top moving with the
                // pointer and the width taken from ratio. Left is never changed, so the left edge
                // stays fixed.
                if (ratio > 1)
                {
                    size.Width = ctrl.Width - (pnt.X - e.X);
                    size.Height = (int)Convert.ToInt16(size.Width / ratio);
                    size.Width = Math.Max(20, size.Width);
                    size.Height = Math.Max(20, size.Height);
                    loc.Y = ctrl.Top - (size.Height - ctrl.Height);
                }
                else
                {
                    loc.Y = ctrl.Top - (pnt.Y - e.Y);
                    size.Height = ctrl.Height + (pnt.Y - e.Y);
                    size.Width = (int)Convert.ToInt16(size.Height * ratio);
                }                
                size = ResizeControl(size);
                ctrl.Location = loc;
                ctrl.Size = size;
                UpdateSelectedControlBox(true);
            }
        }

        /// <summary>
        /// Center Top handle moved
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CenterTop_Control_Moved(Object sender, MouseEventArgs e)
        {
            Control ctrl = this.selectedControl;
            if (e.Button == MouseButtons.Left & ctrl != null)
            {
                SetDirtyFlag(true);
                
                Point loc = ctrl.Location;
                Size size = ctrl.Size;
                // Top edge: Top follows the drag and the height grows by the same amount, keeping
                // the bottom edge fixed. Dragging 8 up turns Top 50, height 30 into Top 42, height
                // 38.
                loc.Y = ctrl.Top - (pnt.Y - e.Y);
                size.Height = ctrl.Height + (pnt.Y - e.Y);
                size = ResizeControl(size);
                ctrl.Location = loc;
                ctrl.Size = size;
                ratio = ((float)ctrl.Width / (float)ctrl.Height);
                UpdateSelectedControlBox(true);
            }
        }

        /// <summary>
        /// Resets the selected control if a new control is selected
        /// </summary>
        private void ResetSelectedControl()
        {
            if (selectedControl != null)
            {
                // The Hand cursor stops Control_Moved, which acts only on the SizeAll cursor, from
                // dragging this control until it is selected again.
                selectedControl.Cursor = Cursors.Hand;

                // set back to color of surface
                try
                {
                    // Undoes the LightGray highlight; if setting the color throws, the catch
                    // leaves the control as it is.
                    selectedControl.BackColor = panel1.BackColor;
                }
                catch
                {
                }

                // The handles are hidden before the reference is cleared, and the tree is rebuilt
                // so it matches the current surface.
                UpdateSelectedControlBox(false);
                selectedControl = null;

                // update the tree view
                AddDetailsToShapeTreeView();
            }
        }

        /// <summary>
        /// Update the tree view selection, the handle positions and the handle visibility
        /// </summary>
        /// <param name="mode"></param>
        private void UpdateSelectedControlBox(bool mode)
        {
            // Exact type checks pick the tree category. The node is found by the handle text that
            // AddDetailsToShapeTreeView used as its key.
            if (selectedControl != null && !selectedControl.IsDisposed)
            {
                // If Labels are being moved
                if (selectedControl.GetType() == typeof(Label))
                {
                    treeView1.SelectedNode = treeView1.Nodes["Shape Detail"].Nodes[selectedControl.Handle.ToString()];
                    if (treeView1.SelectedNode != null)
                    {
                        treeView1.SelectedNode.Checked = true;
                    }
                }
                // if static text is being moved
                else if (selectedControl.GetType() == typeof(TextBox))
                {
                    treeView1.SelectedNode = treeView1.Nodes["StaticText"].Nodes[selectedControl.Handle.ToString()];
                    if (treeView1.SelectedNode != null)
                    {
                        treeView1.SelectedNode.Checked = true;
                    }
                }
                // if an image file is being moved
                else if (selectedControl.GetType() == typeof(PictureBox) && !selectedControl.IsDisposed)
                {
                    treeView1.SelectedNode = treeView1.Nodes["Images"].Nodes[selectedControl.Handle.ToString()];
                    if (treeView1.SelectedNode != null)
                    {
                        treeView1.SelectedNode.Checked = true;
                    }
                }

                Control ctrl = selectedControl;
                // Missing handles are recreated, since the positioning below indexes them by name.
                if (panel1.Controls[SELECT_WINDOW_DRAW_TOP_LEFT] == null)
                {
                    AddControlArea();
                }

                // position the handles around the control
                int w = panel1.Controls[SELECT_WINDOW_DRAW_TOP_LEFT].Width;
                // The handles sit just outside the control on a 7 pixel ring. A control at 100,50
                // sized 60 by 20 gets corners at 93,43, 160,43, 93,70 and 160,70, with edge
                // midpoints at x 126 and y 56.
                panel1.Controls[SELECT_WINDOW_DRAW_TOP_LEFT].Location = new Point(ctrl.Left - w, ctrl.Top - w);
                panel1.Controls[SELECT_WINDOW_DRAW_TOP_MIDDLE].Location = new Point(ctrl.Left + (ctrl.Width - w) / 2, panel1.Controls[SELECT_WINDOW_DRAW_TOP_LEFT].Top);
                panel1.Controls[SELECT_WINDOW_DRAW_TOP_RIGHT].Location = new Point(ctrl.Left + ctrl.Width, panel1.Controls[SELECT_WINDOW_DRAW_TOP_MIDDLE].Top);
                panel1.Controls[SELECT_WINDOW_DRAW_MIDDLE_LEFT].Location = new Point(panel1.Controls[SELECT_WINDOW_DRAW_TOP_LEFT].Left, ctrl.Top + (ctrl.Height - w) / 2);
                panel1.Controls[SELECT_WINDOW_DRAW_MIDDLE_RIGHT].Location = new Point(panel1.Controls[SELECT_WINDOW_DRAW_TOP_RIGHT].Left, panel1.Controls[SELECT_WINDOW_DRAW_MIDDLE_LEFT].Top);
                panel1.Controls[SELECT_WINDOW_DRAW_BOTTOM_LEFT].Location = new Point(panel1.Controls[SELECT_WINDOW_DRAW_MIDDLE_LEFT].Left, ctrl.Top + ctrl.Height);
                panel1.Controls[SELECT_WINDOW_DRAW_BOTTOM_MIDDLE].Location = new Point(panel1.Controls[SELECT_WINDOW_DRAW_TOP_MIDDLE].Left, panel1.Controls[SELECT_WINDOW_DRAW_BOTTOM_LEFT].Top);
                panel1.Controls[SELECT_WINDOW_DRAW_BOTTOM_RIGHT].Location = new Point(panel1.Controls[SELECT_WINDOW_DRAW_MIDDLE_RIGHT].Left, panel1.Controls[SELECT_WINDOW_DRAW_BOTTOM_MIDDLE].Top);
            }

            // Set the visibility of the movement controls
            panel1.Controls[SELECT_WINDOW_DRAW_BOTTOM_MIDDLE].Visible = mode;
            // Visibility follows mode even with no selection, which is how the handles get hidden.
            // The handles must exist at this point, or the indexing throws.
            panel1.Controls[SELECT_WINDOW_DRAW_BOTTOM_LEFT].Visible = mode;
            panel1.Controls[SELECT_WINDOW_DRAW_BOTTOM_RIGHT].Visible = mode;
            panel1.Controls[SELECT_WINDOW_DRAW_MIDDLE_LEFT].Visible = mode;
            panel1.Controls[SELECT_WINDOW_DRAW_MIDDLE_RIGHT].Visible = mode;
            panel1.Controls[SELECT_WINDOW_DRAW_TOP_LEFT].Visible = mode;
            panel1.Controls[SELECT_WINDOW_DRAW_TOP_MIDDLE].Visible = mode;
            panel1.Controls[SELECT_WINDOW_DRAW_TOP_RIGHT].Visible = mode;

            // Refresh the picture box
            panel1.Invalidate();
        }

        #endregion

        /// <summary>
        /// Restore the scroll position of the layout panel after focus changes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AutoScroll_ResetEventHandler(Object sender, EventArgs e)
        {
            // AutoScrollPosition reads back as negative offsets. The value taken now is reapplied
            // through BeginInvoke after the focus change finishes, undoing the scroll WinForms
            // performs to bring a focused control into view.
            Point pos = scrollPanel.AutoScrollPosition;
            AutoScrollPositionDelegate d = new AutoScrollPositionDelegate(SetAutoScrollPosition);
            object[] p = new object[]
            {
                scrollPanel,
                pos
            };
            this.BeginInvoke(d, p);
        }

        /// <summary>
        /// Delegate called when using the AutoScrollPosition method
        /// </summary>
        /// <param name="ctrl">The bound control</param>
        /// <param name="p">The new autoScrollPosition</param>
        public delegate void AutoScrollPositionDelegate(System.Windows.Forms.ScrollableControl ctrl, System.Drawing.Point p);

        /// <summary>
        /// Set the autoscroll position of the control
        /// </summary>
        /// <param name="ctrl">The bound control</param>
        /// <param name="p">The new autoScrollPosition</param>
        private void SetAutoScrollPosition(System.Windows.Forms.ScrollableControl ctrl, System.Drawing.Point p)
        {
            // convert the pair to positive
            p.X = Math.Abs(p.X);
            // The getter reports negative offsets but the setter takes positive ones, so -120,-40
            // is set as 120,40.
            p.Y = Math.Abs(p.Y);
            ctrl.AutoScrollPosition = p;
        }

        /// <summary>
        /// Deselect the current control when the layout surface is clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void panel1_MouseDown(Object sender, MouseEventArgs e)
        {
            // Clicking empty surface clears the selection and moves focus to the surface.
            ResetSelectedControl();
            panel1.Select();
        }

        /// <summary>
        /// Select the layout control that belongs to the clicked tree node
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeView1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            int handle;
            // Category roots have non-numeric keys and are ignored. A control node's key is a
            // window handle number, which is mapped back with Control.FromHandle and selected as
            // if clicked at 0,0.
            if (e.Node.Name != string.Empty && int.TryParse(e.Node.Name, out handle))
            {
                ResetSelectedControl();
                Control ctrl = Control.FromHandle(new IntPtr(handle));
                Control_Selected(ctrl, new MouseEventArgs(MouseButtons.Left, 0, 0, 0, 0));
            }
        }

        /// <summary>
        /// Sets the title of the printer dialog when it is first activated
        /// </summary>
        /// <param name="m">Message to process</param>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message m)
        {
            // WM_ACTIVATE arrives when opening the modal print dialog deactivates this form, and
            // its lParam then carries the handle of the window being activated. Its caption is
            // replaced once.
            if (dialogTitlePending && m.Msg == WM_ACTIVATE)
            {
                dialogTitlePending = false;

                Win32.SetWindowText((int)m.LParam, dialogTitle);
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// Prompt the user with regards to the printer settings
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void setupPrinterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Lock to the current selected size
            if (toolPrintSize.SelectedItem != null)
            {
                // The dialog opens on the paper size picked in the toolbar list, converted back
                // from its display wrapper.
                pd.PrinterSettings.DefaultPageSettings.PaperSize = (PaperSize)(PaperSizeDisplayMember)(toolPrintSize.SelectedItem);
            }

            // With UseEXDialog off, the dialog shows the Help button that raises HelpRequest.
            pd.UseEXDialog = false;
            pd.ShowHelp = true;
            pd.HelpRequest += new EventHandler(Help_Request);

            // Arms the one-shot caption change in WndProc.
            dialogTitle = "Page Setup";
            dialogTitlePending = true;

            // Display the printer dialog
            if (pd.ShowDialog(this) == DialogResult.OK)
            {
                // update settings from the selection
                printSettings.PrintLandscape = pd.PrinterSettings.DefaultPageSettings.Landscape;
                toolPrintLandscape.Checked = printSettings.PrintLandscape;
                printSettings.PrinterName = pd.PrinterSettings.PrinterName;
                printSettings.PrintSource = pd.PrinterSettings.DefaultPageSettings.PaperSource;

                // Applying the chosen size also resizes the surface, and then everything is
                // persisted.
                setPrintPaperSize(pd.PrinterSettings.DefaultPageSettings.PaperSize);

                SetPSett(printSettings);
                Properties.Settings.Default.Save();                
            }
            // The list is refilled even after Cancel, so it always matches the printer now stored.
            EnumeratePaperSizes();
        }

        /// <summary>
        /// Show help dialog for page setup dialog
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Help_Request(Object sender, EventArgs e)
        {
            System.Windows.Forms.Help.ShowHelp(this, "ArtLabelPrinter.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "knowledge_link=kiosk_printer_setup");
        }

        /// <summary>
        /// Enumerate all the known paper sizes of the selected printer
        /// </summary>
        private void EnumeratePaperSizes()
        {   
            // clear selection
            toolPrintSize.Items.Clear();

            // A fresh PrinterSettings for the stored printer supplies the sizes, and the previous
            // list is cleared first.
            PrinterSettings pS = new PrinterSettings();
            pS.PrinterName = printSettings.PrinterName;

            // enumerate all paper sizes
            foreach (PaperSize pSize in pS.PaperSizes)
            {
                // sanity check
                if (!Enum.IsDefined(pSize.Kind.GetType(), pSize.Kind))
                {
                    // Sizes whose Kind is not a defined PaperKind value are skipped.
                    continue;
                }

                // only sizes within sensible bounds
                if (pSize.Width > 10 && pSize.Height > 10 && pSize.Width <= 4000 && pSize.Height <= 4000)
                {
                    // Only sizes over 10 and up to 4000 hundredths of an inch on both sides are
                    // listed, the same upper bound the constructor enforces.
                    PaperSizeDisplayMember p = new PaperSizeDisplayMember(pSize);
                    toolPrintSize.Items.Add(p);

                    // select the size currently in use
                    if (printSettings.PrintSize.PaperName == pSize.PaperName && printSettings.PrintSize.Width == pSize.Width && printSettings.PrintSize.Height == pSize.Height)
                    {
                        // A match needs equal name, width and height, and printSettings.PrintSize
                        // must not be null here. Selecting it raises
                        // toolPrintSize_SelectedIndexChanged, which applies and saves the size
                        // again.
                        toolPrintSize.SelectedItem = p;
                    }
                }
            }
        }

        /// <summary>
        /// set the paper size
        /// </summary>
        /// <param name="pSize"></param>
        private void setPrintPaperSize(PaperSize pSize)
        {
            // set the incoming paper size
            this.printSettings.PrintSize = pSize;

            // update settings immediately
            if (printSettings.PrintLandscape)
            {
                // update landscape
                this.panel1.Width = pSize.Height;
                // Paper sizes in hundredths of an inch map one to one to surface pixels, so a 400
                // by 600 size becomes a 600 by 400 surface in landscape.
                this.panel1.Height = pSize.Width;
            }
            else
            {
                // update portrait
                this.panel1.Width = pSize.Width;
                this.panel1.Height = pSize.Height;
            }
        }

        /// <summary>
        /// Switch between landscape and portrait printing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolPrintLandscape_Click(Object sender, EventArgs e)
        {
            // Reapplying the stored size swaps the surface's width and height. The setting is then
            // persisted and pushed to the print dialog.
            printSettings.PrintLandscape = toolPrintLandscape.Checked;
            this.setPrintPaperSize(printSettings.PrintSize);
            SetPSett(printSettings);
            Properties.Settings.Default.Save();

            pd.PrinterSettings.DefaultPageSettings.Landscape = printSettings.PrintLandscape;
        }

        /// <summary>
        /// Apply the paper size chosen in the tool strip
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolPrintSize_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Items are PaperSizeDisplayMember wrappers, and the check skips anything else, such
            // as a cleared selection.
            if (toolPrintSize.SelectedItem is PaperSizeDisplayMember)
            {
                setPrintPaperSize((PaperSize)(PaperSizeDisplayMember)toolPrintSize.SelectedItem);
                SetPSett(printSettings);
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Visit help files
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DynFormatLabel_HelpRequested(object sender, HelpEventArgs e)
        {
            // Each mode opens its own keyword in the help file. Scrap mode opens nothing, yet the
            // event is marked handled in every mode.
            if (this.printMode == PrintMode.Production)
            {
                Help.ShowHelp(this, "ArtLabelPrinter.chm", HelpNavigator.KeywordIndex, "knowledge_link=quickcut_nesting_report_designer");
            }
            else if (this.printMode == PrintMode.Parts)
            {
                Help.ShowHelp(this, "ArtLabelPrinter.chm", HelpNavigator.KeywordIndex, "knowledge_link=pieceshop_job_management");
            }
            else if (this.printMode == PrintMode.Nest)
            {
                Help.ShowHelp(this, "ArtLabelPrinter.chm", HelpNavigator.KeywordIndex, "knowledge_link=quickcut_nesting_cutlist_file_design_configuration");
            }
            else if (this.printMode == PrintMode.Sheet)
            {
                Help.ShowHelp(this, "ArtLabelPrinter.chm", HelpNavigator.KeywordIndex, "knowledge_link=sheetshop_quickcut_sheet_stock_label_layout");
            }
            e.Handled = true;
        }

        /// <summary>
        /// Show Print settings dialog
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void advancedPrintSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Parts mode passes a command name to the main window through Globals.Execute; the
            // other modes open DynNestReportSettings modally.
            if (printMode == PrintMode.Parts)
            {
                Globals.Execute.Invoke(Globals.MdiParent, new object[] { "ManagePrinters" });
            }
            else
            {
                DynNestReportSettings nrs = new DynNestReportSettings();
                nrs.ShowDialog();
            }
        }

        /// <summary>
        /// Run the main window command of this menu item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void insertDrawingMenuItem_Click(object sender, EventArgs e)
        {
            // Forwards a command to the main window through the same Globals.Execute call.
            Globals.Execute.Invoke(Globals.MdiParent, new object[] { StringTable.bv(-1867315306) });
        }
    }
}
