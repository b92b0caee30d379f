/*
 * Edits automatic-processing options and the default list file for DXF import, writing each change
 * straight into SettingsData.Globals_ATP or Properties.Settings.Default and calling SaveSettings
 * at once. The constructor loads stored values into the controls while only the designer-wired
 * checkbox handlers are live. It then attaches the combo box, list-file checkbox and validation
 * handlers, so the initial selections write nothing back through them. The Toolpath checkbox gates
 * the cut-order and NC output controls, detaching their handlers while it forces them off. The
 * list-file checkbox, browse button and text validation all share the stored DefaultListFileDXF
 * path.
 */
using System;
using System.Collections.Generic;

using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ArtMessageBox;
using DalveRen.Properties;

using Object = System.Object;

namespace DalveRen {
    public class DynOtherSettings : Form
    {
        /// <summary>
        /// Template names returned by ReadNestingSettings; here they are only used to fill
        /// nestingTemplateComboBox.
        /// </summary>
        private List<string> nestingTemplates;
        /// <summary>
        /// Found lazily on the first validation of the list-file text box; while it stays null,
        /// that validation returns before checking or storing anything.
        /// </summary>
        public ErrorProvider errorProvider;
        /// <summary>
        /// Created on the first browse click and reused afterwards, so its initial directory is
        /// chosen only on that first click.
        /// </summary>
        private ArtTouch.OpenFileDialogTouch openDialog;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        public System.Windows.Forms.CheckBox outputNCCheckBox;
        public System.Windows.Forms.GroupBox atpGroupBox;
        public System.Windows.Forms.CheckBox cutOrderCheckBox;
        public System.Windows.Forms.CheckBox nestCheckBox;
        public System.Windows.Forms.CheckBox groupCheckBox;
        public System.Windows.Forms.CheckBox toolpathCheckBox;
        public System.Windows.Forms.CheckBox enableATPcheckBox;
        public ArtControlLibrary.HiddenTabControl tabControl1;
        public System.Windows.Forms.TabPage importSettingsTabPage;
        private ComboBox nestingTemplateComboBox;
        private ComboBox cutOrderModeComboBox;
        private TextBox defaultListFileDXFtextbox;
        private CheckBox useDefaultListFileDXFcheckBox;
        private Button buttonBrowseDefaultListFileDXF;
        public GroupBox ListFileGroupBox;

        public DynOtherSettings()
        {
            this.InitializeComponent();

            // Read settings Nesting
            nestingTemplates = SettingsData.Globals_ATP.ReadNestingSettings();
            foreach (string item in nestingTemplates)
            {
                this.nestingTemplateComboBox.Items.Add(item);
            }

            // Select them according to default settings...
            this.enableATPcheckBox.Checked = SettingsData.Globals_ATP.EnableATP;
            // Setting Toolpath runs toolpathCheckBox_CheckedChanged when the value differs from
            // the designer's unchecked state, which already fills the cut-order controls; the if
            // below repeats that work and adds a Greedy fallback for the mode.
            this.toolpathCheckBox.Checked = SettingsData.Globals_ATP.Toolpath;
            this.groupCheckBox.Checked = SettingsData.Globals_ATP.Group;
            this.nestCheckBox.Checked = SettingsData.Globals_ATP.Nest;
            // The nesting combo box handler is not attached yet, so this selection writes nothing
            // back to NestingTemplate.
            this.nestingTemplateComboBox.SelectedItem = SettingsData.Globals_ATP.NestingTemplate;
            if (this.toolpathCheckBox.Checked) {
                this.cutOrderCheckBox.Enabled = true;
                // cutOrderCheckBox's handler is wired by the designer, so this assignment writes
                // the same CutOrder value back and saves.
                this.cutOrderCheckBox.Checked = SettingsData.Globals_ATP.CutOrder;
                this.cutOrderModeComboBox.Enabled = this.cutOrderCheckBox.Checked;
                // An empty CutOrderMode falls back to Greedy, the first designer item; the mode
                // combo box handler is still detached, so the fallback is not stored.
                this.cutOrderModeComboBox.SelectedItem = (SettingsData.Globals_ATP.CutOrderMode.Length > 0) ? SettingsData.Globals_ATP.CutOrderMode : "Greedy";
                this.outputNCCheckBox.Enabled = true;
                this.outputNCCheckBox.Checked = SettingsData.Globals_ATP.OutputNC;
            }
            else {
                // Detaching these handlers keeps the forced "unchecked" state below from writing
                // false into CutOrder and OutputNC through them. The copy after this if/else runs
                // only while Toolpath is on.
                cutOrderCheckBox.CheckedChanged -= new System.EventHandler(this.cutOrderCheckBox_CheckedChanged);
                outputNCCheckBox.CheckedChanged -= new System.EventHandler(this.outputNCCheckBox_CheckedChanged);
                cutOrderCheckBox.Enabled = false;
                cutOrderCheckBox.Checked = false;
                cutOrderModeComboBox.Enabled = this.cutOrderCheckBox.Checked;
                cutOrderModeComboBox.SelectedItem = (SettingsData.Globals_ATP.CutOrderMode.Length > 0) ? SettingsData.Globals_ATP.CutOrderMode : "Greedy";
                outputNCCheckBox.Enabled = false;
                outputNCCheckBox.Checked = false;
                this.cutOrderCheckBox.CheckedChanged += new System.EventHandler(this.cutOrderCheckBox_CheckedChanged);
                this.outputNCCheckBox.CheckedChanged += new System.EventHandler(this.outputNCCheckBox_CheckedChanged);
            }

            // Force actualize static settings
            if (this.toolpathCheckBox.Checked) {
                // With Toolpath on, the boxes already hold the stored values, so this writes them
                // back unchanged; with Toolpath off, CutOrder and OutputNC keep their stored
                // values for when Toolpath is turned on again.
                SettingsData.Globals_ATP.CutOrder = this.cutOrderCheckBox.Checked;
                SettingsData.Globals_ATP.OutputNC = this.outputNCCheckBox.Checked;
            }

            // Select them according to default settings...
            this.useDefaultListFileDXFcheckBox.Checked = DalveRen.Properties.Settings.Default.UseDefaultListFileDXF;
            this.defaultListFileDXFtextbox.Text = DalveRen.Properties.Settings.Default.DefaultListFileDXF;

            this.SaveSettings();

            // Attached only now, after every initial value is in place, so loading the form does
            // not run these four handlers.
            this.cutOrderModeComboBox.SelectedIndexChanged += new System.EventHandler(this.cutOrderModeComboBox_SelectedIndexChanged);
            this.nestingTemplateComboBox.SelectedIndexChanged += new System.EventHandler(this.nestingTemplateComboBox_SelectedIndexChanged);
            this.useDefaultListFileDXFcheckBox.CheckedChanged += new System.EventHandler(this.useDefaultListFileDXFcheckBox_CheckedChanged);
            this.defaultListFileDXFtextbox.Validating += new System.ComponentModel.CancelEventHandler(defaultListFileDXFtextbox_Validating);
        }

        #region FORM EVENTHANDLER

        /// <summary>
        /// Persists only Properties.Settings.Default; the handlers call it right after storing a
        /// value, so there is no separate apply step.
        /// </summary>
        private void SaveSettings()
        {
            Properties.Settings.Default.Save();
        }

        private void enableATPcheckBox_CheckedChanged(object sender, EventArgs e)
        {
            System.Windows.Forms.CheckBox checkbox = (System.Windows.Forms.CheckBox)sender;

            // Disabling the group box disables every ATP option control inside it at once, without
            // changing their checked states or stored values.
            this.atpGroupBox.Enabled = checkbox.Checked;

            SettingsData.Globals_ATP.EnableATP = checkbox.Checked;

            this.SaveSettings();
        }

        private void toolpathCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            System.Windows.Forms.CheckBox checkbox = (System.Windows.Forms.CheckBox)sender;

            SettingsData.Globals_ATP.Toolpath = checkbox.Checked;

            // Turning Toolpath on restores the cut-order and NC boxes from their stored values;
            // setting Checked fires their handlers, which write the same values back and save.
            if (checkbox.Checked) {
                this.cutOrderCheckBox.Enabled = true;
                this.cutOrderCheckBox.Checked = SettingsData.Globals_ATP.CutOrder;
                this.cutOrderModeComboBox.Enabled = this.cutOrderCheckBox.Checked;
                // No Greedy fallback is applied here; the mode combo box handler is attached, so a
                // changed selection is stored as CutOrderMode.
                this.cutOrderModeComboBox.SelectedItem = SettingsData.Globals_ATP.CutOrderMode;
                this.outputNCCheckBox.Enabled = true;
                this.outputNCCheckBox.Checked = SettingsData.Globals_ATP.OutputNC;
            }
            else {
                // Same detach-and-force-off pattern as the constructor, also detaching the mode
                // combo box so reselecting the stored mode writes nothing; CutOrder, OutputNC and
                // CutOrderMode therefore survive a Toolpath off-and-on cycle.
                cutOrderCheckBox.CheckedChanged -= new System.EventHandler(this.cutOrderCheckBox_CheckedChanged);
                outputNCCheckBox.CheckedChanged -= new System.EventHandler(this.outputNCCheckBox_CheckedChanged);
                cutOrderModeComboBox.SelectedIndexChanged -= new System.EventHandler(this.cutOrderModeComboBox_SelectedIndexChanged);
                cutOrderCheckBox.Enabled = false;
                cutOrderCheckBox.Checked = false;
                cutOrderModeComboBox.Enabled = this.cutOrderCheckBox.Checked;
                cutOrderModeComboBox.SelectedItem = SettingsData.Globals_ATP.CutOrderMode;
                outputNCCheckBox.Enabled = false;
                outputNCCheckBox.Checked = false;
                this.cutOrderCheckBox.CheckedChanged += new System.EventHandler(this.cutOrderCheckBox_CheckedChanged);
                this.outputNCCheckBox.CheckedChanged += new System.EventHandler(this.outputNCCheckBox_CheckedChanged);
                cutOrderModeComboBox.SelectedIndexChanged += new System.EventHandler(this.cutOrderModeComboBox_SelectedIndexChanged);
            }

            this.SaveSettings();
        }

        private void groupCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            System.Windows.Forms.CheckBox checkbox = (System.Windows.Forms.CheckBox)sender;
            SettingsData.Globals_ATP.Group = checkbox.Checked;

            this.SaveSettings();
        }

        private void nestCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            System.Windows.Forms.CheckBox checkbox = (System.Windows.Forms.CheckBox)sender;
            SettingsData.Globals_ATP.Nest = checkbox.Checked;

            this.SaveSettings();
        }

        /// <summary>
        /// Also runs when code sets Checked, as the Toolpath handler does, unless the handler has
        /// been detached first.
        /// </summary>
        private void cutOrderCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            System.Windows.Forms.CheckBox checkbox = (System.Windows.Forms.CheckBox)sender;

            SettingsData.Globals_ATP.CutOrder = checkbox.Checked;

            this.SaveSettings();
        }

        private void outputNCCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            System.Windows.Forms.CheckBox checkbox = (System.Windows.Forms.CheckBox)sender;

            SettingsData.Globals_ATP.OutputNC = checkbox.Checked;

            this.SaveSettings();
        }

        private void nestingTemplateComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            System.Windows.Forms.ComboBox b_box = (System.Windows.Forms.ComboBox)sender;

            // The DropDownList style limits the text to the template names loaded in the
            // constructor.
            SettingsData.Globals_ATP.NestingTemplate = b_box.SelectedItem.ToString();

            this.SaveSettings();
        }

        private void cutOrderModeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            System.Windows.Forms.ComboBox b_box = (System.Windows.Forms.ComboBox)sender;

            // Stores either Greedy or Proximity, the two items the designer adds.
            SettingsData.Globals_ATP.CutOrderMode = b_box.SelectedItem.ToString();

            this.SaveSettings();
        }

        private void moveStartPointsDirectionComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            System.Windows.Forms.ComboBox b_box = (System.Windows.Forms.ComboBox)sender;

            // Writes MoveStartPointsMode from the selected item's text and saves, in the same way
            // as the other combo box handlers.
            SettingsData.Globals_ATP.MoveStartPointsMode = b_box.SelectedItem.ToString();

            this.SaveSettings();
        }


        #endregion

        #region FORM CONTROLS
        
        #region DEFAULT LIST DXF FILE

        private void buttonBrowseDefaultListFileDXF_Click(object sender, EventArgs e)
        {
            // The initial directory is picked only when the dialog is first created: the folder of
            // the current text box path if that file exists, otherwise the string the MDI parent
            // returns for the initial-directory request; a null result leaves the dialog's
            // default.
            if (this.openDialog == null)
            {
                this.openDialog = new ArtTouch.OpenFileDialogTouch();
                if (File.Exists(this.defaultListFileDXFtextbox.Text))
                {
                    this.openDialog.InitialDirectory = System.IO.Path.GetDirectoryName(this.defaultListFileDXFtextbox.Text);
                }
                else
                {
                    string initialDirectory = SettingsData.Globals.ExecuteMdiParent(@"ExecuteMdiFileDialogGetInitialDirectory") as string;
                    if (initialDirectory != null)
                    {
                        this.openDialog.InitialDirectory = initialDirectory;
                    }
                }
            }
            this.openDialog.RestoreDirectory = true;
            this.openDialog.CheckFileExists = true;
            this.openDialog.CheckPathExists = true;

            // Two filter entries, a layers-list pattern and an Excel pattern; the extension check
            // below still accepts only .XLS and .XLSX.
            this.openDialog.Filter = @"Layers List (LLF *.LLF) | *.LLF; | Archivos de Excel|*.XLS;*.XLSX;";

            DialogResult result = this.openDialog.ShowDialog();

            if (result == DialogResult.OK)
            {
                // Checked again after the dialog returns, since the file can disappear between
                // selection and this point.
                if (File.Exists(this.openDialog.FileName))
                {
                    // Upper-casing makes the test case-insensitive: book.xlsx gives .XLSX and is
                    // accepted, while any other extension shows the ext_02 message and leaves the
                    // setting unchanged.
                    string extension = System.IO.Path.GetExtension(this.openDialog.FileName).ToUpper();
                    if (extension == ".XLS" || extension == ".XLSX")
                    {
                        // Only this branch changes the stored path; a cancelled dialog changes
                        // nothing.
                        this.defaultListFileDXFtextbox.Text = this.openDialog.FileName;
                        Properties.Settings.Default.DefaultListFileDXF = this.openDialog.FileName;
                        this.SaveSettings();
                    }
                    else
                    {
                        MessageBoxEx.Show(Resources.ext_02, Resources.att_02, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
                else
                {
                    // MessageBox que no existeix l'arxiu.
                    MessageBoxEx.Show(Resources.pth_02, Resources.pth_02, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }

        private void defaultListFileDXFtextbox_Validating(object sender, CancelEventArgs e)
        {
            // Looks for an ErrorProvider among the components of the text box's container control,
            // reading that control's non-public components field by reflection; the first match is
            // cached in errorProvider.
            if (this.errorProvider == null)
            {
                IContainerControl formCtrl = defaultListFileDXFtextbox.GetContainerControl();
                FieldInfo fieldInfo = formCtrl.GetType().GetField(@"components", BindingFlags.Instance | BindingFlags.NonPublic);
                if (fieldInfo != null)
                {
                    object formComponentsContainer = fieldInfo.GetValue(formCtrl);
                    IContainer componentsContainer = formComponentsContainer as IContainer;
                    if (componentsContainer != null)
                    {
                        foreach (Object component in componentsContainer.Components)
                        {
                            if (component is ErrorProvider)
                            {
                                this.errorProvider = component as ErrorProvider;
                                break;
                            }
                        }
                    }
                }
                // Without an ErrorProvider there is nowhere to show the error, so the text is
                // neither checked nor stored.
                if (this.errorProvider == null)
                {
                    return;
                }
            }

            // An empty path counts as valid. Validation only shows or clears the error; it never
            // sets e.Cancel, so focus can still leave. Typed text that is valid is stored in
            // DefaultListFileDXF, as the browse button stores its file.
            if (defaultListFileDXFtextbox.Text != string.Empty && !File.Exists(defaultListFileDXFtextbox.Text))
            {
                this.errorProvider.SetError(defaultListFileDXFtextbox, Resources.pth_02);
            }
            else
            {
                this.errorProvider.SetError(defaultListFileDXFtextbox, null);
                Properties.Settings.Default.DefaultListFileDXF = this.defaultListFileDXFtextbox.Text;
                this.SaveSettings();
            }
        }       

        private void useDefaultListFileDXFcheckBox_CheckedChanged(object sender, EventArgs e)
        {
            bool resultBool = this.useDefaultListFileDXFcheckBox.Checked;
            if (resultBool)
            {
                // An empty or missing stored path opens the browse dialog first, so checking the
                // box asks for a file whenever none exists on disk.
                if (!File.Exists(DalveRen.Properties.Settings.Default.DefaultListFileDXF))
                {
                    this.buttonBrowseDefaultListFileDXF_Click(this.buttonBrowseDefaultListFileDXF, EventArgs.Empty);
                }
                // Still missing means no acceptable file was picked; unchecking re-enters this
                // handler with false, which disables the text box and button, stores false and
                // saves, so the outer call just returns.
                if (!File.Exists(DalveRen.Properties.Settings.Default.DefaultListFileDXF))
                {
                    this.useDefaultListFileDXFcheckBox.Checked = false;
                    return;
                }
            }
            // The path can be edited or browsed only while the default list file is in use.
            this.defaultListFileDXFtextbox.Enabled = resultBool;
            this.buttonBrowseDefaultListFileDXF.Enabled = resultBool;
            DalveRen.Properties.Settings.Default.UseDefaultListFileDXF = resultBool;
            this.SaveSettings();
        }

        #endregion

        #endregion

        #region FORM INITIALIZATION
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is not assigned by InitializeComponent, so it can be null here.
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
        /// Designer layout. Only the checkbox CheckedChanged handlers and the browse Click are
        /// wired here; the rest wait until the constructor has loaded values. buttonCancel has
        /// CausesValidation off, so it can close the form without validating the path text box, and
        /// since changes are stored as they are made, neither button applies or undoes anything.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControl1 = new ArtControlLibrary.HiddenTabControl();
            this.importSettingsTabPage = new System.Windows.Forms.TabPage();
            this.ListFileGroupBox = new System.Windows.Forms.GroupBox();
            this.defaultListFileDXFtextbox = new System.Windows.Forms.TextBox();
            this.useDefaultListFileDXFcheckBox = new System.Windows.Forms.CheckBox();
            this.buttonBrowseDefaultListFileDXF = new System.Windows.Forms.Button();
            this.atpGroupBox = new System.Windows.Forms.GroupBox();
            this.cutOrderModeComboBox = new System.Windows.Forms.ComboBox();
            this.nestingTemplateComboBox = new System.Windows.Forms.ComboBox();
            this.outputNCCheckBox = new System.Windows.Forms.CheckBox();
            this.cutOrderCheckBox = new System.Windows.Forms.CheckBox();
            this.nestCheckBox = new System.Windows.Forms.CheckBox();
            this.groupCheckBox = new System.Windows.Forms.CheckBox();
            this.toolpathCheckBox = new System.Windows.Forms.CheckBox();
            this.enableATPcheckBox = new System.Windows.Forms.CheckBox();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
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
            this.importSettingsTabPage.Text = "Importació DXF";
            this.importSettingsTabPage.UseVisualStyleBackColor = true;
            // 
            // ListFileGroupBox
            // 
            this.ListFileGroupBox.Controls.Add(this.defaultListFileDXFtextbox);
            this.ListFileGroupBox.Controls.Add(this.useDefaultListFileDXFcheckBox);
            this.ListFileGroupBox.Controls.Add(this.buttonBrowseDefaultListFileDXF);
            this.ListFileGroupBox.Location = new System.Drawing.Point(232, 189);
            this.ListFileGroupBox.Name = "ListFileGroupBox";
            this.ListFileGroupBox.Size = new System.Drawing.Size(219, 80);
            this.ListFileGroupBox.TabIndex = 8;
            this.ListFileGroupBox.TabStop = false;
            this.ListFileGroupBox.Text = "TXT/XLS LL-file";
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
            this.useDefaultListFileDXFcheckBox.Text = "Utilitzar per a tots els treballs DXF";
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
            this.buttonBrowseDefaultListFileDXF.Click += new System.EventHandler(this.buttonBrowseDefaultListFileDXF_Click);
            // 
            // atpGroupBox
            // 
            this.atpGroupBox.Controls.Add(this.cutOrderModeComboBox);
            this.atpGroupBox.Controls.Add(this.nestingTemplateComboBox);
            this.atpGroupBox.Controls.Add(this.outputNCCheckBox);
            this.atpGroupBox.Controls.Add(this.cutOrderCheckBox);
            this.atpGroupBox.Controls.Add(this.nestCheckBox);
            this.atpGroupBox.Controls.Add(this.groupCheckBox);
            this.atpGroupBox.Controls.Add(this.toolpathCheckBox);
            this.atpGroupBox.Location = new System.Drawing.Point(232, 40);
            this.atpGroupBox.Name = "atpGroupBox";
            this.atpGroupBox.Size = new System.Drawing.Size(219, 143);
            this.atpGroupBox.TabIndex = 6;
            this.atpGroupBox.TabStop = false;
            this.atpGroupBox.Text = "Automatització de processos:";
            // 
            // cutOrderModeComboBox
            // 
            this.cutOrderModeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cutOrderModeComboBox.FormattingEnabled = true;
            this.cutOrderModeComboBox.Items.AddRange(new object[] {
            "Greedy",
            "Proximity"});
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
            this.outputNCCheckBox.Location = new System.Drawing.Point(6, 116);
            this.outputNCCheckBox.Name = "outputNCCheckBox";
            this.outputNCCheckBox.Size = new System.Drawing.Size(76, 17);
            this.outputNCCheckBox.TabIndex = 5;
            this.outputNCCheckBox.Text = "Generar NC";
            this.outputNCCheckBox.UseVisualStyleBackColor = true;
            this.outputNCCheckBox.CheckedChanged += new System.EventHandler(this.outputNCCheckBox_CheckedChanged);
            // 
            // cutOrderCheckBox
            // 
            this.cutOrderCheckBox.AutoSize = true;
            this.cutOrderCheckBox.Location = new System.Drawing.Point(6, 91);
            this.cutOrderCheckBox.Name = "cutOrderCheckBox";
            this.cutOrderCheckBox.Size = new System.Drawing.Size(69, 17);
            this.cutOrderCheckBox.TabIndex = 3;
            this.cutOrderCheckBox.Text = "Ordenar:";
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
            this.nestCheckBox.Text = "Niat:";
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
            this.enableATPcheckBox.Text = "Automàtic";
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
            this.buttonCancel.Text = "Cancel·lar";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            this.buttonOK.Location = new System.Drawing.Point(257, 333);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(80, 22);
            this.buttonOK.TabIndex = 3;
            this.buttonOK.Text = "Acceptar";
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
            this.Text = "Configuració: Altres";
            this.tabControl1.ResumeLayout(false);
            this.importSettingsTabPage.ResumeLayout(false);
            this.importSettingsTabPage.PerformLayout();
            this.ListFileGroupBox.ResumeLayout(false);
            this.ListFileGroupBox.PerformLayout();
            this.atpGroupBox.ResumeLayout(false);
            this.atpGroupBox.PerformLayout();
            this.ResumeLayout(false);
        }       
        
        #endregion

    }
}
