/*
 * A settings dialog that shows automatic toolpathing options and a default list file, and writes
 * each change at once to Globals_ATP or Properties.Settings.Default, then saves. The constructor
 * loads stored values into the controls. It wires the combo box and list-file handlers only after
 * that load, so setting their initial values stores nothing. The check box handlers are wired in
 * InitializeComponent, so they already run during the load and write back the values just read.
 * While Toolpath is off, the cut-order, start-point and NC controls are cleared and disabled.
 * Their handlers are detached during that reset, so the stored values survive it and are restored
 * when Toolpath is turned back on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.IO;

using SettingsData;
using ArtTouch;
using ArtControlLibrary;
using ArtMessageBox;

namespace DalveRen
{
    /// <summary>
    /// Each handler saves after its own change, so the stored settings always match the last
    /// control the user changed.
    /// </summary>
    public class DynOtherSettings : Form
    {
        #region fields
        /// <summary>
        /// Filled lazily by the first validation of the list file text box, and then reused;
        /// because it is public, it can also be assigned from outside before validation runs.
        /// </summary>
        public ErrorProvider errorProvider;
        /// <summary>
        /// Created on the first browse and kept, so the initial directory is worked out only once
        /// and later browses reuse this instance.
        /// </summary>
        OpenFileDialogTouch openDialog;
        
        /// <summary>
        /// Read once here and used only to fill the template combo box.
        /// </summary>
        List<string> nestingTemplates;
        #endregion

        public DynOtherSettings()
        {
            InitializeComponent();

            // Each template name becomes one combo box item, so the stored NestingTemplate is only
            // shown if it matches one of these strings.
            nestingTemplates = Globals_ATP.ReadNestingSettings();
            foreach (string nestingTemplate in nestingTemplates)
                nestingTemplateComboBox.Items.Add(nestingTemplate);

            // The designer makes this box checked, so the handler runs only when EnableATP is
            // false. It then disables atpGroupBox and saves; when EnableATP is true, the group box
            // keeps its enabled default.
            enableATPcheckBox.Checked = Globals_ATP.EnableATP;
            // When Toolpath is true, this raises toolpathCheckBox_CheckedChanged, which fills the
            // dependent controls before the branch below sets them again.
            toolpathCheckBox.Checked = Globals_ATP.Toolpath;
            groupCheckBox.Checked = Globals_ATP.Group;
            nestCheckBox.Checked = Globals_ATP.Nest;
            nestingTemplateComboBox.SelectedItem = Globals_ATP.NestingTemplate;
           
           
            if (toolpathCheckBox.Checked)
            {
                cutOrderCheckBox.Enabled = true;
                // cutOrderCheckBox_CheckedChanged is already wired, so a change here writes the
                // same value back to Globals_ATP.CutOrder and saves.
                cutOrderCheckBox.Checked = Globals_ATP.CutOrder;
                cutOrderModeComboBox.Enabled = cutOrderCheckBox.Checked;
                // An empty stored mode falls back to SEQUENTIAL; for example, CutOrderMode ""
                // shows SEQUENTIAL. Its SelectedIndexChanged handler is not wired yet, so the
                // fallback is displayed but not stored.
                cutOrderModeComboBox.SelectedItem = (Globals_ATP.CutOrderMode.Length > 0) ?
                    Globals_ATP.CutOrderMode : Commands.CutOrderMode.SEQUENTIAL;

                moveStartpointsCheckBox.Enabled = true;
                moveStartpointsCheckBox.Checked = Globals_ATP.MoveStartPoints;
                moveStartPointsDirectionComboBox.Enabled = moveStartpointsCheckBox.Checked;
                // The fallback here is CLOSESTPART, which is one of the items in the direction
                // list.
                moveStartPointsDirectionComboBox.SelectedItem = (Globals_ATP.MoveStartPointsMode.Length > 0) ?
                    Globals_ATP.MoveStartPointsMode : Commands.CutOrderMode.CLOSESTPART;

                outputNCCheckBox.Enabled = true;
                outputNCCheckBox.Checked = Globals_ATP.OutputNC;
            }
            else
            {
                // These handlers are detached before the boxes are forced to false, so the stored
                // CutOrder, MoveStartPoints and OutputNC values are not overwritten with false.
                cutOrderCheckBox.CheckedChanged -= new EventHandler(cutOrderCheckBox_CheckedChanged);
                moveStartpointsCheckBox.CheckedChanged -= new EventHandler(moveStartpointsCheckBox_CheckedChanged);
                outputNCCheckBox.CheckedChanged -= new EventHandler(outputNCCheckBox_CheckedChanged);

                cutOrderCheckBox.Enabled = false;
                cutOrderCheckBox.Checked = false;
                cutOrderModeComboBox.Enabled = cutOrderCheckBox.Checked;
                cutOrderModeComboBox.SelectedItem = (Globals_ATP.CutOrderMode.Length > 0) ?
                    Globals_ATP.CutOrderMode : Commands.CutOrderMode.SEQUENTIAL;

                moveStartpointsCheckBox.Enabled = false;
                moveStartpointsCheckBox.Checked = false;
                moveStartPointsDirectionComboBox.Enabled = moveStartpointsCheckBox.Checked;
                moveStartPointsDirectionComboBox.SelectedItem = (Globals_ATP.MoveStartPointsMode.Length > 0) ?
                    Globals_ATP.MoveStartPointsMode : Commands.CutOrderMode.CLOSESTPART;

                outputNCCheckBox.Enabled = false;
                outputNCCheckBox.Checked = false;

                // Reattached so user changes are stored again once Toolpath enables these boxes.
                cutOrderCheckBox.CheckedChanged += new EventHandler(cutOrderCheckBox_CheckedChanged);
                moveStartpointsCheckBox.CheckedChanged += new EventHandler(moveStartpointsCheckBox_CheckedChanged);
                outputNCCheckBox.CheckedChanged += new EventHandler(outputNCCheckBox_CheckedChanged);
            }

            // This copies the displayed state back into Globals_ATP only while Toolpath is on, so
            // the stored values are kept while Toolpath is off.
            if (toolpathCheckBox.Checked)
            {
                Globals_ATP.CutOrder = cutOrderCheckBox.Checked;
                Globals_ATP.MoveStartPoints = moveStartpointsCheckBox.Checked;
                Globals_ATP.OutputNC = outputNCCheckBox.Checked;
            }

            // The handler for this box is wired only at the end of the constructor, so loading a
            // checked value does not open the browse dialog.
            useDefaultListFileDXFcheckBox.Checked = Properties.Settings.Default.UseDefaultListFileDXF;
            defaultListFileDXFtextbox.Text = Properties.Settings.Default.DefaultListFileDXF;


            // Persists whatever the check box handlers wrote while the values were loaded.
            SaveSettings();

            // These handlers are wired last, so the values set above are only displayed and are
            // not stored again.
            moveStartPointsDirectionComboBox.SelectedIndexChanged += new EventHandler(moveStartPointsDirectionComboBox_SelectedIndexChanged);
            cutOrderModeComboBox.SelectedIndexChanged += new EventHandler(cutOrderModeComboBox_SelectedIndexChanged);
            nestingTemplateComboBox.SelectedIndexChanged += new EventHandler(nestingTemplateComboBox_SelectedIndexChanged);
            useDefaultListFileDXFcheckBox.CheckedChanged += new EventHandler(useDefaultListFileDXFcheckBox_CheckedChanged);
            defaultListFileDXFtextbox.Validating += new CancelEventHandler(defaultListFileDXFtextbox_Validating);
        }

        /// <summary>
        /// Every handler in this form ends here, so each single change is persisted at once.
        /// </summary>
        private void SaveSettings()
        {
            Properties.Settings.Default.Save();
        }

        #region Checkbox events
        private void enableATPcheckBox_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = (CheckBox)sender;
            // Enabling or disabling the group box turns all toolpathing controls on or off
            // together.
            atpGroupBox.Enabled = cb.Checked;

            Globals_ATP.EnableATP = cb.Checked;
            SaveSettings();
        }
        private void toolpathCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = (CheckBox)sender;
            Globals_ATP.Toolpath = cb.Checked;
            // Turning Toolpath on restores the boxes from Globals_ATP. Their handlers are
            // attached, so each restore stores the same value again. Unlike the constructor, an
            // empty mode string has no fallback here.
            if (cb.Checked)
            {
                cutOrderCheckBox.Enabled = true;
                cutOrderCheckBox.Checked = Globals_ATP.CutOrder;
                cutOrderModeComboBox.Enabled = cutOrderCheckBox.Checked;
                cutOrderModeComboBox.SelectedItem = Globals_ATP.CutOrderMode;
                

                moveStartpointsCheckBox.Enabled = true;
                moveStartpointsCheckBox.Checked = Globals_ATP.MoveStartPoints;
                moveStartPointsDirectionComboBox.Enabled = moveStartpointsCheckBox.Checked;
                moveStartPointsDirectionComboBox.SelectedItem = Globals_ATP.MoveStartPointsMode;

                outputNCCheckBox.Enabled = true;
                outputNCCheckBox.Checked = Globals_ATP.OutputNC;
            }
            else
            {
                
                // All five dependent handlers are detached during the reset. For example, with
                // CutOrder stored as true, the box shows false while Toolpath is off, and CutOrder
                // stays true. Removal with a new delegate works because delegates for the same
                // method and target compare equal.
                cutOrderCheckBox.CheckedChanged -= new EventHandler(cutOrderCheckBox_CheckedChanged);
                moveStartpointsCheckBox.CheckedChanged -= new EventHandler(moveStartpointsCheckBox_CheckedChanged);
                outputNCCheckBox.CheckedChanged -= new EventHandler(outputNCCheckBox_CheckedChanged);
                moveStartPointsDirectionComboBox.SelectedIndexChanged -= new EventHandler(moveStartPointsDirectionComboBox_SelectedIndexChanged);
                cutOrderModeComboBox.SelectedIndexChanged -= new EventHandler(cutOrderModeComboBox_SelectedIndexChanged);

                cutOrderCheckBox.Enabled = false;
                cutOrderCheckBox.Checked = false;
                cutOrderModeComboBox.Enabled = cutOrderCheckBox.Checked;
                // The combos keep showing the stored modes, disabled, and their stores are
                // suppressed because their handlers are detached.
                cutOrderModeComboBox.SelectedItem = Globals_ATP.CutOrderMode;
                
                moveStartpointsCheckBox.Enabled = false;
                moveStartpointsCheckBox.Checked = false;
                moveStartPointsDirectionComboBox.Enabled = moveStartpointsCheckBox.Checked;
                moveStartPointsDirectionComboBox.SelectedItem = Globals_ATP.MoveStartPointsMode;

                outputNCCheckBox.Enabled = false;
                outputNCCheckBox.Checked = false;


                // Reattached in the same order as removed, so each handler stays attached exactly
                // once.
                cutOrderCheckBox.CheckedChanged += new EventHandler(cutOrderCheckBox_CheckedChanged);
                moveStartpointsCheckBox.CheckedChanged += new EventHandler(moveStartpointsCheckBox_CheckedChanged);
                outputNCCheckBox.CheckedChanged += new EventHandler(outputNCCheckBox_CheckedChanged);
                moveStartPointsDirectionComboBox.SelectedIndexChanged += new EventHandler(moveStartPointsDirectionComboBox_SelectedIndexChanged);
                cutOrderModeComboBox.SelectedIndexChanged += new EventHandler(cutOrderModeComboBox_SelectedIndexChanged);
            }
            SaveSettings();
        }
        private void groupCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = (CheckBox)sender;
            Globals_ATP.Group = cb.Checked;
            SaveSettings();
        }
        private void nestCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = (CheckBox)sender;
            Globals_ATP.Nest = cb.Checked;
            SaveSettings();
        }
        private void cutOrderCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = (CheckBox)sender;
            Globals_ATP.CutOrder = cb.Checked;
            SaveSettings();
        }
        private void moveStartpointsCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = (CheckBox)sender;
            Globals_ATP.MoveStartPoints = cb.Checked;
            SaveSettings();
        }
        private void outputNCCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = (CheckBox)sender;
            Globals_ATP.OutputNC = cb.Checked;
            SaveSettings();
        }
        #endregion

        #region Combobox events
        private void nestingTemplateComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            // With DropDownList style, the selection is one of the loaded template names, and its
            // text is stored as the template.
            Globals_ATP.NestingTemplate = cb.SelectedItem.ToString();
            SaveSettings();
        }

        private void cutOrderModeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            Globals_ATP.CutOrderMode = cb.SelectedItem.ToString();
            SaveSettings();
        }

        private void moveStartPointsDirectionComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cb = (ComboBox)sender;
            Globals_ATP.MoveStartPointsMode = cb.SelectedItem.ToString();
            SaveSettings();
        }
        #endregion


        #region Event region
        private void buttonBrowseDefaultListFileDXF_Click(object sender, EventArgs e)
        {
            if (openDialog == null)
            {
                openDialog = new OpenFileDialogTouch();

                // The folder of the current path is used only if that file still exists. Otherwise
                // the folder of the active drawing is asked for, and a non-string reply leaves the
                // default directory.
                if (File.Exists(defaultListFileDXFtextbox.Text))
                {
                    openDialog.InitialDirectory = Path.GetDirectoryName(defaultListFileDXFtextbox.Text);
                }
                else
                {
                    string initdir = Globals.ExecuteMdiParent("GetFolderOfActiveDrawing") as string;
                    if (initdir != null)
                        openDialog.InitialDirectory = initdir;
                }
            }

            openDialog.RestoreDirectory = true;
            openDialog.CheckFileExists = true;
            openDialog.CheckPathExists = true;
            openDialog.Filter = Globals.ImportListFilterDXF;

            if ((openDialog.ShowDialog() == DialogResult.OK))
			{
				if (File.Exists(openDialog.FileName))
				
				{
					// Upper-casing makes the check case-insensitive. For example, "part.ncd" gives
					// ".NCD" and is accepted, while "part.txt" gives ".TXT" and is rejected.
					string ext = Path.GetExtension(openDialog.FileName).ToUpper();
					if (ext==".DXF" || ext==".NCD")
					{                    
						// Setting Text from code does not raise Validating, so the chosen path is
						// written to settings directly on the next line.
						defaultListFileDXFtextbox.Text = openDialog.FileName;
						// Text typed into the box is stored when it is validated.
						Properties.Settings.Default.DefaultListFileDXF = openDialog.FileName;
						SaveSettings();
					}
					else
					{
						MessageBoxEx.Show("Wrong file type selected",
						"Selection Error",
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
				else
				{
					// Reached when the chosen file no longer exists by the time the dialog
					// returns.
					MessageBoxEx.Show("You must select a DXF or NC file",
						"You must select a DXF or NC file",
						MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
            }
        }
 
        private void defaultListFileDXFtextbox_Validating(object sender, CancelEventArgs e)
        {
            // The provider is looked up through the private "components" field of the text box's
            // container and cached in errorProvider, so the reflection runs only until one is
            // found.
            if (errorProvider == null)
            {
                var container = defaultListFileDXFtextbox.GetContainerControl();

                FieldInfo fieldInfo = container.GetType().GetField("components", BindingFlags.Instance | BindingFlags.NonPublic);
                if (fieldInfo != null)
                {
                    var fieldValue = fieldInfo.GetValue(container) as IContainer;

                    if (fieldValue != null)
                    {
                        foreach (var component in fieldValue.Components)
                        {
                            if (component is ErrorProvider)
                            {
                                errorProvider = component as ErrorProvider;

                                break;
                            }
                        }
                    }
                }

                // With no provider found, validation stops here, so the typed path is neither
                // checked nor stored, and the next validation searches again.
                if (errorProvider == null)
                    return;
            }

            // An empty path is accepted, clears any error and is stored like an existing one; only
            // a non-empty path that does not exist on disk is flagged. The error does not cancel
            // focus change, since e.Cancel is never set.
            if (defaultListFileDXFtextbox.Text != string.Empty && !File.Exists(defaultListFileDXFtextbox.Text))
            {
                // The message appears beside the text box, and the previous stored path stays in
                // settings.
                errorProvider.SetError(defaultListFileDXFtextbox, " Please select a valid DXF or NC file, or uncheck the 'Use Default List File' checkbox. ");
            }
            else
            {
                // Passing null clears any message shown earlier.
                errorProvider.SetError(defaultListFileDXFtextbox, null);
                Properties.Settings.Default.DefaultListFileDXF = defaultListFileDXFtextbox.Text;
                SaveSettings();
            }
        }

        private void useDefaultListFileDXFcheckBox_CheckedChanged(object sender, EventArgs e)
        {
            bool bUse = useDefaultListFileDXFcheckBox.Checked;

            if (bUse)
            {
                // The stored path is checked rather than the text box, so an unsaved path typed
                // into the box does not count.
                if (!File.Exists(Properties.Settings.Default.DefaultListFileDXF))
                {
                    // Opens the same browse dialog as the button, which stores the path only for
                    // an existing .DXF or .NCD file.
                    buttonBrowseDefaultListFileDXF_Click(buttonBrowseDefaultListFileDXF, EventArgs.Empty);
                }

                if (!File.Exists(Properties.Settings.Default.DefaultListFileDXF))
                {
                    // Still no file, for example after Cancel, so the box is unchecked. This
                    // re-enters the handler with bUse false, which disables the controls and
                    // stores false. The return then keeps this outer call from storing true.
                    useDefaultListFileDXFcheckBox.Checked = false;
                    return;
                }
            }

            // The text box and browse button are usable only while automatic import is on.
            defaultListFileDXFtextbox.Enabled = bUse;
            buttonBrowseDefaultListFileDXF.Enabled = bUse;
            Properties.Settings.Default.UseDefaultListFileDXF = bUse;
            SaveSettings();
        }


        #endregion

        #region InitializeComponet
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only when the form is disposed from code and the container
            // exists.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The check box CheckedChanged handlers are wired here, so they are already live when the
        /// constructor sets initial values. The Cancel button does not cause validation, so
        /// clicking it does not run the list file check.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControl1 = new HiddenTabControl();
            this.importSettingsTabPage = new TabPage();
            this.ListFileGroupBox = new GroupBox();
            this.defaultListFileDXFtextbox = new TextBox();
            this.useDefaultListFileDXFcheckBox = new CheckBox();
            this.buttonBrowseDefaultListFileDXF = new Button();
            this.atpGroupBox = new GroupBox();
            this.moveStartPointsDirectionComboBox = new System.Windows.Forms.ComboBox();
            this.cutOrderModeComboBox = new System.Windows.Forms.ComboBox();
            this.nestingTemplateComboBox = new System.Windows.Forms.ComboBox();
            this.outputNCCheckBox = new CheckBox();
            this.moveStartpointsCheckBox = new CheckBox();
            this.cutOrderCheckBox = new CheckBox();
            this.nestCheckBox = new CheckBox();
            this.groupCheckBox = new CheckBox();
            this.toolpathCheckBox = new CheckBox();
            this.enableATPcheckBox = new CheckBox();
            this.buttonCancel = new Button();
            this.buttonOK = new Button();
            this.tabControl1.SuspendLayout();
            this.importSettingsTabPage.SuspendLayout();
            this.ListFileGroupBox.SuspendLayout();
            this.atpGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            this.tabControl1.Controls.Add(this.importSettingsTabPage);
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.ShowTabHeaders = false;
            this.tabControl1.Size = new System.Drawing.Size(678, 327);
            this.tabControl1.TabIndex = 0;
            // 
            // importSettingsTabPage
            // 
            this.importSettingsTabPage.Controls.Add(this.ListFileGroupBox);
            this.importSettingsTabPage.Controls.Add(this.atpGroupBox);
            this.importSettingsTabPage.Controls.Add(this.enableATPcheckBox);
            this.importSettingsTabPage.Location = new System.Drawing.Point(4, 4);
            this.importSettingsTabPage.Name = "importSettingsTabPage";
            this.importSettingsTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.importSettingsTabPage.Size = new System.Drawing.Size(670, 301);
            this.importSettingsTabPage.TabIndex = 0;
            this.importSettingsTabPage.Text = "Import Settings";
            this.importSettingsTabPage.UseVisualStyleBackColor = true;
            // 
            // ListFileGroupBox
            // 
            this.ListFileGroupBox.Controls.Add(this.defaultListFileDXFtextbox);
            this.ListFileGroupBox.Controls.Add(this.useDefaultListFileDXFcheckBox);
            this.ListFileGroupBox.Controls.Add(this.buttonBrowseDefaultListFileDXF);
            this.ListFileGroupBox.Location = new System.Drawing.Point(232, 213);
            this.ListFileGroupBox.Name = "ListFileGroupBox";
            this.ListFileGroupBox.Size = new System.Drawing.Size(219, 80);
            this.ListFileGroupBox.TabIndex = 8;
            this.ListFileGroupBox.TabStop = false;
            this.ListFileGroupBox.Text = "Default List File";
            // 
            // defaultListFileDXFtextbox
            // 
            this.defaultListFileDXFtextbox.Location = new System.Drawing.Point(6, 42);
            this.defaultListFileDXFtextbox.Name = "defaultListFileDXFtextbox";
            this.defaultListFileDXFtextbox.Size = new System.Drawing.Size(131, 20);
            this.defaultListFileDXFtextbox.TabIndex = 3;
            // 
            // useDefaultListFileDXFcheckBox
            // 
            this.useDefaultListFileDXFcheckBox.AutoSize = true;
            this.useDefaultListFileDXFcheckBox.Location = new System.Drawing.Point(6, 19);
            this.useDefaultListFileDXFcheckBox.Name = "useDefaultListFileDXFcheckBox";
            this.useDefaultListFileDXFcheckBox.Size = new System.Drawing.Size(184, 17);
            this.useDefaultListFileDXFcheckBox.TabIndex = 2;
            this.useDefaultListFileDXFcheckBox.Text = "Automatically import this List File";
            this.useDefaultListFileDXFcheckBox.UseVisualStyleBackColor = true;
            // 
            // buttonBrowseDefaultListFileDXF
            // 
            this.buttonBrowseDefaultListFileDXF.Location = new System.Drawing.Point(143, 40);
            this.buttonBrowseDefaultListFileDXF.Name = "buttonBrowseDefaultListFileDXF";
            this.buttonBrowseDefaultListFileDXF.Size = new System.Drawing.Size(24, 23);
            this.buttonBrowseDefaultListFileDXF.TabIndex = 1;
            this.buttonBrowseDefaultListFileDXF.Text = "...";
            this.buttonBrowseDefaultListFileDXF.UseVisualStyleBackColor = true;
            this.buttonBrowseDefaultListFileDXF.Click += new EventHandler(this.buttonBrowseDefaultListFileDXF_Click);
            // 
            // atpGroupBox
            // 
            this.atpGroupBox.Controls.Add(this.moveStartPointsDirectionComboBox);
            this.atpGroupBox.Controls.Add(this.cutOrderModeComboBox);
            this.atpGroupBox.Controls.Add(this.nestingTemplateComboBox);
            this.atpGroupBox.Controls.Add(this.outputNCCheckBox);
            this.atpGroupBox.Controls.Add(this.moveStartpointsCheckBox);
            this.atpGroupBox.Controls.Add(this.cutOrderCheckBox);
            this.atpGroupBox.Controls.Add(this.nestCheckBox);
            this.atpGroupBox.Controls.Add(this.groupCheckBox);
            this.atpGroupBox.Controls.Add(this.toolpathCheckBox);
            this.atpGroupBox.Location = new System.Drawing.Point(232, 40);
            this.atpGroupBox.Name = "atpGroupBox";
            this.atpGroupBox.Size = new System.Drawing.Size(219, 167);
            this.atpGroupBox.TabIndex = 6;
            this.atpGroupBox.TabStop = false;
            this.atpGroupBox.Text = "Automatic Toolpathing Settings";
            // 
            // moveStartPointsDirectionComboBox
            // 
            this.moveStartPointsDirectionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.moveStartPointsDirectionComboBox.FormattingEnabled = true;
            this.moveStartPointsDirectionComboBox.Items.AddRange(new object[] {
            Commands.CutOrderMode.TOPFIRST,
            Commands.CutOrderMode.RIGHTFIRST,
            Commands.CutOrderMode.LEFTFIRST,
            Commands.CutOrderMode.BOTTOMFIRST,
            Commands.CutOrderMode.CLOCKWISE,
            Commands.CutOrderMode.CLOSESTPART,
            Commands.CutOrderMode.COUNTERCLOCKWISE,
            Commands.CutOrderMode.SEQUENTIAL});
            this.moveStartPointsDirectionComboBox.Location = new System.Drawing.Point(117, 115);
            this.moveStartPointsDirectionComboBox.Name = "moveStartPointsDirectionComboBox";
            this.moveStartPointsDirectionComboBox.Size = new System.Drawing.Size(96, 21);
            this.moveStartPointsDirectionComboBox.TabIndex = 8;
            // 
            // cutOrderModeComboBox
            // 
            this.cutOrderModeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cutOrderModeComboBox.FormattingEnabled = true;
            this.cutOrderModeComboBox.Items.AddRange(new object[] {
            Commands.CutOrderMode.SEQUENTIAL,
            Commands.CutOrderMode.CLOSESTPART});
            this.cutOrderModeComboBox.Location = new System.Drawing.Point(81, 89);
            this.cutOrderModeComboBox.Name = "cutOrderModeComboBox";
            this.cutOrderModeComboBox.Size = new System.Drawing.Size(132, 21);
            this.cutOrderModeComboBox.TabIndex = 7;
            // 
            // nestingTemplateComboBox
            // 
            this.nestingTemplateComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.nestingTemplateComboBox.FormattingEnabled = true;
            this.nestingTemplateComboBox.Location = new System.Drawing.Point(81, 63);
            this.nestingTemplateComboBox.Name = "nestingTemplateComboBox";
            this.nestingTemplateComboBox.Size = new System.Drawing.Size(132, 21);
            this.nestingTemplateComboBox.TabIndex = 6;
            // 
            // outputNCCheckBox
            // 
            this.outputNCCheckBox.AutoSize = true;
            this.outputNCCheckBox.Location = new System.Drawing.Point(6, 139);
            this.outputNCCheckBox.Name = "outputNCCheckBox";
            this.outputNCCheckBox.Size = new System.Drawing.Size(76, 17);
            this.outputNCCheckBox.TabIndex = 5;
            this.outputNCCheckBox.Text = "Output NC";
            this.outputNCCheckBox.UseVisualStyleBackColor = true;
            this.outputNCCheckBox.CheckedChanged += new System.EventHandler(this.outputNCCheckBox_CheckedChanged);
            // 
            // moveStartpointsCheckBox
            // 
            this.moveStartpointsCheckBox.AutoSize = true;
            this.moveStartpointsCheckBox.Location = new System.Drawing.Point(6, 115);
            this.moveStartpointsCheckBox.Name = "moveStartpointsCheckBox";
            this.moveStartpointsCheckBox.Size = new System.Drawing.Size(104, 17);
            this.moveStartpointsCheckBox.TabIndex = 4;
            this.moveStartpointsCheckBox.Text = "Move Start Points";
            this.moveStartpointsCheckBox.UseVisualStyleBackColor = true;
            this.moveStartpointsCheckBox.CheckedChanged += new System.EventHandler(this.moveStartpointsCheckBox_CheckedChanged);
            // 
            // cutOrderCheckBox
            // 
            this.cutOrderCheckBox.AutoSize = true;
            this.cutOrderCheckBox.Location = new System.Drawing.Point(6, 91);
            this.cutOrderCheckBox.Name = "cutOrderCheckBox";
            this.cutOrderCheckBox.Size = new System.Drawing.Size(69, 17);
            this.cutOrderCheckBox.TabIndex = 3;
            this.cutOrderCheckBox.Text = "Cut Order";
            this.cutOrderCheckBox.UseVisualStyleBackColor = true;
            this.cutOrderCheckBox.CheckedChanged += new System.EventHandler(this.cutOrderCheckBox_CheckedChanged);
            // 
            // nestCheckBox
            // 
            this.nestCheckBox.AutoSize = true;
            this.nestCheckBox.Location = new System.Drawing.Point(6, 67);
            this.nestCheckBox.Name = "nestCheckBox";
            this.nestCheckBox.Size = new System.Drawing.Size(48, 17);
            this.nestCheckBox.TabIndex = 2;
            this.nestCheckBox.Text = "Nest";
            this.nestCheckBox.UseVisualStyleBackColor = true;
            this.nestCheckBox.CheckedChanged += new System.EventHandler(this.nestCheckBox_CheckedChanged);
            // 
            // groupCheckBox
            // 
            this.groupCheckBox.AutoSize = true;
            this.groupCheckBox.Location = new System.Drawing.Point(6, 43);
            this.groupCheckBox.Name = "groupCheckBox";
            this.groupCheckBox.Size = new System.Drawing.Size(55, 17);
            this.groupCheckBox.TabIndex = 1;
            this.groupCheckBox.Text = "Group";
            this.groupCheckBox.UseVisualStyleBackColor = true;
            this.groupCheckBox.CheckedChanged += new System.EventHandler(this.groupCheckBox_CheckedChanged);
            // 
            // toolpathCheckBox
            // 
            this.toolpathCheckBox.AutoSize = true;
            this.toolpathCheckBox.Location = new System.Drawing.Point(6, 19);
            this.toolpathCheckBox.Name = "toolpathCheckBox";
            this.toolpathCheckBox.Size = new System.Drawing.Size(68, 17);
            this.toolpathCheckBox.TabIndex = 0;
            this.toolpathCheckBox.Text = "Toolpath";
            this.toolpathCheckBox.UseVisualStyleBackColor = true;
            this.toolpathCheckBox.CheckedChanged += new System.EventHandler(this.toolpathCheckBox_CheckedChanged);
            // 
            // enableATPcheckBox
            // 
            this.enableATPcheckBox.AutoSize = true;
            this.enableATPcheckBox.Checked = true;
            this.enableATPcheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.enableATPcheckBox.Location = new System.Drawing.Point(238, 17);
            this.enableATPcheckBox.Name = "enableATPcheckBox";
            this.enableATPcheckBox.Size = new System.Drawing.Size(83, 17);
            this.enableATPcheckBox.TabIndex = 5;
            this.enableATPcheckBox.Text = "Enable ATP";
            this.enableATPcheckBox.UseVisualStyleBackColor = true;
            this.enableATPcheckBox.CheckedChanged += new System.EventHandler(this.enableATPcheckBox_CheckedChanged);
            // 
            // buttonCancel
            // 
            this.buttonCancel.CausesValidation = false;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(343, 333);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(80, 22);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(257, 333);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(80, 22);
            this.buttonOK.TabIndex = 3;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // DynOtherSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(681, 367);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "DynOtherSettings";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Dynamic Settings";
            this.tabControl1.ResumeLayout(false);
            this.importSettingsTabPage.ResumeLayout(false);
            this.importSettingsTabPage.PerformLayout();
            this.ListFileGroupBox.ResumeLayout(false);
            this.ListFileGroupBox.PerformLayout();
            this.atpGroupBox.ResumeLayout(false);
            this.atpGroupBox.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.ComponentModel.IContainer components;
        private Button buttonCancel;
        private Button buttonOK;
        public CheckBox outputNCCheckBox;
        public GroupBox atpGroupBox;
        public CheckBox moveStartpointsCheckBox;
        public CheckBox cutOrderCheckBox;
        public CheckBox nestCheckBox;
        public CheckBox groupCheckBox;
        public CheckBox toolpathCheckBox;
        public CheckBox enableATPcheckBox;
        /// <summary>
        /// Holds the single import settings page, with its tab headers hidden.
        /// </summary>
        public HiddenTabControl tabControl1;
        public TabPage importSettingsTabPage;
        private System.Windows.Forms.ComboBox nestingTemplateComboBox;
        private System.Windows.Forms.ComboBox moveStartPointsDirectionComboBox;
        private System.Windows.Forms.ComboBox cutOrderModeComboBox;
        /// <summary>
        /// Its enabled state and the browse button's are set only by the use-default check box
        /// handler.
        /// </summary>
        private TextBox defaultListFileDXFtextbox;
        private CheckBox useDefaultListFileDXFcheckBox;
        private Button buttonBrowseDefaultListFileDXF;
        public GroupBox ListFileGroupBox;
        #endregion
    }
}
