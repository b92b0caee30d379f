/*
 * Runs a modal dialog for choosing, saving and deleting named nesting strategies and for editing
 * the current one in a property grid. Init builds an upper-case layer list and loads the stored
 * strategy map. The combo box lists the map's names, and picking one copies that strategy into the
 * map's current strategy, whose property changes rebuild the grid's SettingsObject. In template
 * mode the OK button is hidden and Cancel can turn into a Close that also saves. A close with
 * okClicked set checks rail cut templates, saves the map and window size, then raises the static
 * saved event.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ArtDataSet;
using DataTools;
using System.ComponentModel;
using System.Drawing;
using ArtMessageBox;
using SettingsData;
using ArtDataSetMethods;
using ArtControlLibrary;
using ArtNesting;

/// <summary>
/// This class encapsulates a dialog which the user uses to create, load, save, and delete
/// nesting strategies.
/// </summary>
internal sealed class StrategyEditorForm : Form
{
    #region [StrategyChanged event]

    /// <summary>
    /// Shared by every instance. It is changed only through the compare-and-swap loops below and is
    /// raised at the end of a saving close.
    /// </summary>
    private static EventHandler m_StrategyChanged;

    /// <summary>
    /// Subscribe to this event which is fired after the strategy list is saved. The
    /// intent is to allow observers in noncodebehind code to observer the
    /// strategy list.
    /// </summary>
    public static void AddSavedHandler(EventHandler eh)
    {
        //Current Runtime delegates are immutable plus event access must be threadsafe.
        EventHandler tmpDelegate = m_StrategyChanged;
        EventHandler prevDelegate;
        // CompareExchange stores the combined delegate only if the field still holds prevDelegate;
        // otherwise it returns the newer value and the loop retries with it, so a handler added by
        // another thread at the same moment is not lost.
        do
        {
            prevDelegate = tmpDelegate;
            EventHandler newDelegate = prevDelegate + eh;
            tmpDelegate = System.Threading.Interlocked.CompareExchange(ref m_StrategyChanged, newDelegate, prevDelegate);
        } while (tmpDelegate != prevDelegate);
    }

    public static void RemoveSavedHandler(EventHandler eh)
    {
        //Current Runtime delegates are immutable plus event access must be threadsafe.
        EventHandler tmpDelegate = m_StrategyChanged;
        EventHandler prevDelegate;
        // Same retry loop as AddSavedHandler; removing a handler that was never added leaves the
        // invocation list unchanged.
        do
        {
            prevDelegate = tmpDelegate;
            EventHandler newDelegate = prevDelegate - eh;
            tmpDelegate = System.Threading.Interlocked.CompareExchange(ref m_StrategyChanged, newDelegate, prevDelegate);
        } while (tmpDelegate != prevDelegate);
    }
    #endregion

    #region [Constructors]
    private FormNesting formNesting;
    /// <summary>
    /// height and width are copied into each SettingsObject that the grid shows, and are changed by
    /// ApplySettings and SetSize.
    /// </summary>
    private float height;
    private float width;
    private ArtTSDataBase _ArtTSDataBase;
    /// <summary>
    /// True when the dialog was opened with NestingDialogType.EditTemplates.
    /// </summary>
    private bool IsAtp;
    private string selectedStrategy;
    private NestingStrategyMap m_StrategyMap;
    /// <summary>
    /// Set by OK, or by Cancel while it reads Close in template mode; Main_FormClosing saves only
    /// when this is true.
    /// </summary>
    private bool okClicked;
    private System.ComponentModel.IContainer components = null;
    private Button OkButton;
    private Button m_CancelButton;
    private TabbedPropertyGrid MainPropertyGrid;
    private Button m_SaveButton;
    private ComboBox arrangementSelecter;
    private Button m_ArrangementDeleteButton;
    /// <summary>
    /// Upper-case layer names, handed to each current strategy as AvailableLayers.
    /// </summary>
    private List<string> m_StrategyList = new List<string>();

    public StrategyEditorForm(FormNesting mainForm, ArtTSDataBase layersData)
    {
        // InitializeComponent must run first, because Init ends in LoadTemplates, which fills the
        // combo box that InitializeComponent creates.
        this.InitializeComponent();
        this.Init(mainForm, layersData, NestingDialogType.Normal, null);
    }

    /// <summary>
    /// This constructor should be called in the case that the user is wants to edit templates
    /// and there is not a currently selected template. The selectedTemplate is used to set the
    /// starting value. 
    /// </summary>
    public StrategyEditorForm(FormNesting mainForm, ArtTSDataBase layersData, NestingDialogType type, string selectedTemplate)
    {
        this.InitializeComponent();
        this.Init(mainForm, layersData, type, selectedTemplate);
    }
    #endregion

    #region [Public Methods]

    public bool IsEditingTemplates()
    {
        return IsAtp;
    }

    public string GetTemplateName()
    {
        return selectedStrategy;
    }

    /// <summary>
    /// Throws ArgumentException in template mode when no template name is given. In the IsATPLoaded
    /// branch, names are upper-cased and duplicates skipped, so 'Cut' and 'CUT' give one entry; the
    /// other branch adds each upper-cased key without that check.
    /// </summary>
    private void Init(FormNesting mainForm, ArtTSDataBase layersData, NestingDialogType type, string selectedTemplate)
    {
        this.formNesting = mainForm;
        this._ArtTSDataBase = layersData;
        this.IsAtp = type == NestingDialogType.EditTemplates;
        if (this.IsAtp && selectedTemplate == null) throw new ArgumentException("If you want to edit templates you must pass in a valid selectedTemplate", "selectedTemplate");
        this.selectedStrategy = selectedTemplate;

        this.Size = ArtNesting.Properties.Settings.Default.SizeSetting;

        if (SettingsData.Globals.IsATPLoaded)
        {
            foreach (Layer l in this._ArtTSDataBase.LayersLibraryCollection)
            {
                if (!this.m_StrategyList.Contains(l.Name.ToUpper()))
                {
                    this.m_StrategyList.Add(l.Name.ToUpper());
                }
            }
        }
        else
        {
            foreach (string str in layersData.LayerSet.Keys)
            {
                m_StrategyList.Add(str.ToUpper());
            }
        }

        this.LoadTemplates();
    }

    public SettingsObject GetSettings()
    {
        return this.BuildSettingsObject().Clone();
    }

    /// <summary>
    /// Built anew on every grid refresh from the current width, height and strategy. IsAtp is set
    /// on the strategy stored in the object to match the dialog's mode.
    /// </summary>
    private SettingsObject BuildSettingsObject()
    {
        SettingsObject so = new SettingsObject();

        so.Width = this.width;
        so.Height = this.height;
        so.Strategy = this.m_StrategyMap.CurrentStrategy;
        so.Strategy.IsAtp = this.IsAtp;

        return so;
    }

    /// <summary>
    /// The strategy is replaced with a clone only when resetPropertyGridStrategy is true; the grid
    /// is rebuilt either way.
    /// </summary>
    public void ApplySettings(SettingsObject value, bool resetPropertyGridStrategy)
    {
        this.height = value.Height;
        this.width = value.Width;

        if (resetPropertyGridStrategy)
            SetStrategy(value.Strategy.Clone());

        PropertyGrid_Refresh();
    }

    public void SetSize(float width, float height)
    {
        this.width = width;
        this.height = height;
    }

    public SearchStrategy CloneStrategy()
    {
        return this.m_StrategyMap.CurrentStrategy.Clone();
    }

    /// <summary>
    /// Unsubscribing from the old strategy first keeps its later changes from refreshing this grid.
    /// The stored value is value.Clone() rather than value itself, so the handler and
    /// AvailableLayers must be attached to that new object.
    /// </summary>
    public void SetStrategy(SearchStrategy value)
    {
        this.m_StrategyMap.CurrentStrategy.PropertyChanged -= SortMainWindowWhenBeginModified;
        this.m_StrategyMap.CurrentStrategy = value.Clone();
        this.m_StrategyMap.CurrentStrategy.PropertyChanged += SortMainWindowWhenBeginModified;
        this.m_StrategyMap.CurrentStrategy.AvailableLayers = m_StrategyList;
        PropertyGrid_Refresh();
    }

    private NestingStrategyMap MainPropertyGrid_SetSavedStrategies
    {
        get
        {
            return m_StrategyMap;
        }
    }
    #endregion

    #region [Private Functions]
    private void LoadTemplates()
    {
        // Items are added in map order, but the combo box is Sorted, so the user sees them
        // alphabetically.
        this.m_StrategyMap = SettingsData.AllTemplates.LoadNestingTemplates();

        this.m_StrategyMap.CurrentStrategy.PropertyChanged += SortMainWindowWhenBeginModified;
        this.m_StrategyMap.CurrentStrategy.AvailableLayers = m_StrategyList;

        foreach (string key in this.MainPropertyGrid_SetSavedStrategies.Strategies.Keys)
        {
            this.arrangementSelecter.Items.Add(key);
        }
    }

    /// <summary>
    /// Also fires when code sets SelectedIndex to -1, which only disables the delete button. With a
    /// selection, the stored strategy is copied through the SearchStrategy constructor and then
    /// cloned again by SetStrategy, so the map entry itself never becomes the current strategy.
    /// </summary>
    private void m_ArrangementList_SelectedIndexChanged(object sender, EventArgs e)
    {
        this.m_ArrangementDeleteButton.Enabled = this.m_ArrangementDeleteButton.Enabled = this.arrangementSelecter.SelectedIndex >= 0;

        if (this.m_ArrangementDeleteButton.Enabled)
        {
            this.SetStrategy(new SearchStrategy(this.MainPropertyGrid_SetSavedStrategies.Strategies[(string)this.arrangementSelecter.SelectedItem]));
        }
    }

    /// <summary>
    /// The Delete key acts like the delete button, but only when a name is selected.
    /// </summary>
    private void m_ArrangementList_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.Delete && this.arrangementSelecter.SelectedIndex >= 0)
        {
            this.ArrangementNameBox_Delete();
        }
    }

    /// <summary>
    /// Removal changes only the in-memory map and combo box, which are written out only by a close
    /// that saves. In template mode, Cancel becomes Close so that such a close saves.
    /// </summary>
    private void ArrangementNameBox_Delete()
    {
        DeleteConfirmDialog yn = new DeleteConfirmDialog(this.arrangementSelecter.Text);
        yn.ShowDialog();
        if (yn.DialogResult == DialogResult.Yes)
        {
            this.MainPropertyGrid_SetSavedStrategies.Strategies.Remove((string)this.arrangementSelecter.SelectedItem);
            this.arrangementSelecter.Items.RemoveAt(this.arrangementSelecter.SelectedIndex);
            this.arrangementSelecter.SelectedIndex = -1;

            if (this.IsEditingTemplates())
                this.m_CancelButton.Text = "Close";
        }
        yn.Dispose();
    }

    /// <summary>
    /// okClicked must be set before Close, because Main_FormClosing reads it to decide whether to
    /// save.
    /// </summary>
    private void OkButton_Click(object sender, EventArgs e)
    {
        this.okClicked = true;
        this.Close();
    }

    /// <summary>
    /// Cancel reads Close only after a save or delete in template mode, and then closing saves like
    /// OK; otherwise closing discards changes.
    /// </summary>
    private void CancelButton_Click(object sender, EventArgs e)
    {
        if (this.IsEditingTemplates() && this.m_CancelButton.Text == "Close")
            this.okClicked = true;
        else
            this.okClicked = false;
        this.Close();
    }

    private void DeleteButton_Click(object sender, EventArgs e)
    {
        this.ArrangementNameBox_Delete();
    }

    /// <summary>
    /// Wired to the form's Load event in InitializeComponent, so it runs before the dialog first
    /// appears. Selecting the passed template fires SelectedIndexChanged, which loads that template
    /// into the grid; a name not in the list leaves the selection empty. Hiding OK in template mode
    /// leaves Cancel or Close as the way out.
    /// </summary>
    private void Main_Shown(object sender, System.EventArgs e)
    {
        this.PropertyGrid_Refresh();

        if (this.IsEditingTemplates())
        {
            //Don't allow any changes if we're editing template mode. In order to
            //select a different template the user should close our and reopen.
            if (this.arrangementSelecter.Items.Contains(this.selectedStrategy))
                this.arrangementSelecter.SelectedItem = this.selectedStrategy;

            this.Text = "Standard Templates";
        }
        else
        {
            this.Text = "Enter Templates";
        }
        this.OkButton.Visible = !this.IsEditingTemplates();

        this.formNesting.GetDisplayForm().Cursor = Cursors.Default;

        this.MainPropertyGrid.SelectFirstGridItem();
    }

    /// <summary>
    /// In normal mode an edit means the grid no longer matches a saved name, so the selection is
    /// cleared, which also disables the delete button through SelectedIndexChanged.
    /// </summary>
    private void Main_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
    {
        //Don't allow any changes if we're editing template mode. This way the entire program
        //can't accidentally be left in a state where templates are being edited.
        if (this.IsEditingTemplates()) return;

        this.arrangementSelecter.SelectedIndex = -1;

    }

    /// <summary>
    /// The picker is filled with every current name and, in template mode, with the selected
    /// template. A picked existing name is overwritten with a clone of the current strategy. A new
    /// confirmed name is added to the map and the combo box and then selected, which reloads the
    /// grid from the stored clone.
    /// </summary>
    private void SavedStrategiesButton_Click(object sender, EventArgs e)
    {
        if (this.IsEditingTemplates() && this.arrangementSelecter.SelectedItem != null)
            this.selectedStrategy = this.arrangementSelecter.SelectedItem.ToString();

        ItemPickerForm nameBox = new ItemPickerForm(this.IsEditingTemplates() ? this.selectedStrategy : null);
        foreach (object s in this.arrangementSelecter.Items)
            nameBox.GetItems().Add(s);

        nameBox.ShowDialog();
        if (nameBox.DialogResult == DialogResult.OK)
        {
            string newName = nameBox.GetSelectedText();
            if (nameBox.HasSelection())
            {
                this.MainPropertyGrid_SetSavedStrategies.Strategies[newName] = this.CloneStrategy();
            }
            else if (nameBox.IsConfirmed())
            {
                this.MainPropertyGrid_SetSavedStrategies.Strategies.Add(newName, this.CloneStrategy());
                this.arrangementSelecter.Items.Add(newName);
                //Keep track of the selectedStrategy when in template mode, that way we can save to the new template
                //whenever the OK button is clicked. That way if there are no changes to the template selected it still
                //can save
                if (this.IsEditingTemplates())
                    this.selectedStrategy = newName;

                this.arrangementSelecter.SelectedItem = newName;
            }

            if (this.IsEditingTemplates())
            {
                this.m_CancelButton.Text = "Close";
            }
        }
        nameBox.Dispose();
    }

    /// <summary>
    /// Does nothing unless okClicked is set. In template mode, the combo box text (or null when
    /// nothing is selected) becomes the selected template, and an existing entry of that name takes
    /// a clone of the current strategy. This map change stays in memory even if the rail cut check
    /// below cancels the close.
    /// </summary>
    private void Main_FormClosing(object sender, FormClosingEventArgs e)
    {
        if (!this.okClicked)
            return;
        //if in template mode and the selected template mode then update the templates
        //in our set with the new values.
        if (this.IsEditingTemplates())
        {
            if (this.arrangementSelecter.Text.Length > 0)
            {
                if (this.arrangementSelecter.Text != this.selectedStrategy)
                    this.selectedStrategy = this.arrangementSelecter.Text;
            }
            else
                this.selectedStrategy = null;

            if (this.selectedStrategy != null && this.m_StrategyMap.Strategies.ContainsKey(this.selectedStrategy))
                this.m_StrategyMap.Strategies[this.selectedStrategy] = this.CloneStrategy();
        }

        //Make sure that a rail cut template exists for every material and thickness before saving
        if (this.m_StrategyMap.CurrentStrategy.HasRailCut)
        {
            // Collects each distinct material and thickness pair among the selected entities.
            // Material comes from a non-empty MATERIAL property, otherwise from the entity's
            // sheet. For example, MATERIAL 'Steel' on an 'Oak' sheet with no THICKNESS yields
            // ('Steel', 0.0), while THICKNESS 'abc' yields the sheet thickness.
            Dictionary<string, List<double>> materialToThickness = new Dictionary<string, List<double>>();
            foreach (Entity ent in this._ArtTSDataBase.Selection)
            {
                string material = string.Empty;
                double thickness = 0.0;
                // With no property bag, both values come from the entity's sheet material.
                if (ent.Properties == null)
                {
                    material = Globals.GetWorkSheetMaterial(ent.SheetNumber).Name;
                    thickness = Globals.GetWorkSheetMaterial(ent.SheetNumber).Thickness;
                }
                else
                {
                    if (ent.Properties.ContainsKey(PropertyMethods.MATERIAL) && (string)ent.Properties[PropertyMethods.MATERIAL].Value != string.Empty)
                    {
                        material = (string)ent.Properties[PropertyMethods.MATERIAL].Value;
                        if (ent.Properties.ContainsKey(PropertyMethods.THICKNESS))
                        {
                            try
                            {
                                thickness = double.Parse((string)ent.Properties[PropertyMethods.THICKNESS].Value);
                            }
                            catch (Exception exc)
                            {
                                if (exc is ArgumentException || exc is FormatException || exc is OverflowException)
                                {
                                    thickness = Globals.GetWorkSheetMaterial(ent.SheetNumber).Thickness;
                                }
                                else
                                {
                                    throw;
                                }
                            }
                        }
                        else
                        {
                            // Without a THICKNESS property, the sheet thickness is used only when
                            // the MATERIAL matches the sheet's material name; a differing material
                            // gets 0.0.
                            if (material == Globals.GetWorkSheetMaterial(ent.SheetNumber).Name)
                            {
                                thickness = Globals.GetWorkSheetMaterial(ent.SheetNumber).Thickness;
                            }
                            else
                            {
                                thickness = 0.0;
                            }
                        }
                    }
                    else
                    {
                        material = Globals.GetWorkSheetMaterial(ent.SheetNumber).Name;
                        if (ent.Properties.ContainsKey(PropertyMethods.THICKNESS))
                        {
                            try
                            {
                                thickness = double.Parse((string)ent.Properties[PropertyMethods.THICKNESS].Value);
                            }
                            catch (Exception exc)
                            {
                                // Only parse failures fall back to the sheet thickness:
                                // ArgumentException covers a null string, FormatException bad text
                                // and OverflowException a value out of double range. Anything
                                // else, such as a Value that is not a string, is rethrown.
                                if (exc is ArgumentException || exc is FormatException || exc is OverflowException)
                                {
                                    thickness = Globals.GetWorkSheetMaterial(ent.SheetNumber).Thickness;
                                }
                                else
                                {
                                    throw;
                                }
                            }
                        }
                        else
                        {
                            thickness = Globals.GetWorkSheetMaterial(ent.SheetNumber).Thickness;
                        }
                    }
                }
                if (!materialToThickness.ContainsKey(material))
                    materialToThickness.Add(material, new List<double>());
                // Thicknesses are compared exactly, so 1.0 and 1.0000001 are kept as two entries.
                if (!materialToThickness[material].Contains(thickness))
                    materialToThickness[material].Add(thickness);
            }
            foreach (string materialname in materialToThickness.Keys)
            {
                foreach (double t in materialToThickness[materialname])
                {
                    try
                    {
                        // Called only for its check, and the returned template is not used. The
                        // first ApplicationException is shown as a warning, cancels the close and
                        // clears okClicked, so nothing is saved and the dialog stays open.
                        StrategyMethods.GetRailCutTemplate(this.m_StrategyMap.CurrentStrategy, materialname, t, _ArtTSDataBase.LayersLibrary, _ArtTSDataBase);
                    }
                    catch (ApplicationException exc)
                    {
                        MessageBoxEx.Show(this, exc.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        e.Cancel = true;
                        this.okClicked = false;
                        return;
                    }
                }
            }
        }

        //Save the nesting strategies.
        SettingsData.AllTemplates.SaveNestingTemplates(MainPropertyGrid_SetSavedStrategies);

        // Detaches the grid refresh from the current strategy because the dialog is closing.
        this.m_StrategyMap.CurrentStrategy.PropertyChanged -= SortMainWindowWhenBeginModified;

        ArtNesting.Properties.Settings.Default.SizeSetting = this.Size;
        ArtNesting.Properties.Settings.Default.Save();

        // Observers are told only after the templates and window size have been saved.
        if (m_StrategyChanged != null)
            m_StrategyChanged(this, new System.EventArgs());

    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void OnHelpRequested(object sender, HelpEventArgs e)
    {
        // Handled is set so that the help request is not passed on after the help page opens.
        Help.ShowHelp(this, ArtNesting.Properties.Settings.Default.HelpPageLocation, HelpNavigator.KeywordIndex, "TDB_NestingWindow");
        e.Handled = true;
    }

    /// <summary>
    /// Any change to the current strategy rebuilds the grid's object, so the shown values follow
    /// it.
    /// </summary>
    private void SortMainWindowWhenBeginModified(object sender, PropertyChangedEventArgs e)
    {
        this.PropertyGrid_Refresh();
    }

    private void PropertyGrid_Refresh()
    {
        // Assigning a new SettingsObject each time makes the grid re-read every property.
        this.MainPropertyGrid.SelectedObject = this.BuildSettingsObject();
    }

    /// <summary>
    /// Enter and Esc map to OK and Cancel through AcceptButton and CancelButton, and with
    /// ControlBox off these buttons are the way to close. Load goes to Main_Shown and FormClosing
    /// to Main_FormClosing, and the delete button starts disabled until a name is selected.
    /// </summary>
    private void InitializeComponent()
    {
        this.OkButton = new Button();
        this.m_CancelButton = new Button();
        this.MainPropertyGrid = new TabbedPropertyGrid();
        this.m_SaveButton = new Button();
        this.arrangementSelecter = new ComboBox();
        this.m_ArrangementDeleteButton = new Button();
        this.SuspendLayout();
        // 
        // OkButton
        // 
        this.OkButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.OkButton.DialogResult = DialogResult.OK;
        this.OkButton.Location = new Point(426, 199);
        this.OkButton.Name = "OkButton";
        this.OkButton.Size = new Size(100, 22);
        this.OkButton.TabIndex = 4;
        this.OkButton.Text = AppImageAssets.jl();
        this.OkButton.UseVisualStyleBackColor = true;
        this.OkButton.Click += new EventHandler(this.OkButton_Click);
        // 
        // m_CancelButton
        // 
        this.m_CancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.m_CancelButton.DialogResult = DialogResult.Cancel;
        this.m_CancelButton.Location = new Point(426, 229);
        this.m_CancelButton.Name = "m_CancelButton";
        this.m_CancelButton.Size = new Size(100, 22);
        this.m_CancelButton.TabIndex = 5;
        this.m_CancelButton.Text = AppImageAssets.ib();
        this.m_CancelButton.UseVisualStyleBackColor = true;
        this.m_CancelButton.Click += new EventHandler(this.CancelButton_Click);
        // 
        // MainPropertyGrid
        // 
        this.MainPropertyGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        this.MainPropertyGrid.ExpandOnTab = true;
        this.MainPropertyGrid.Location = new Point(13, 42);
        this.MainPropertyGrid.Name = "MainPropertyGrid";
        this.MainPropertyGrid.Size = new Size(368, 209);
        this.MainPropertyGrid.TabIndex = 1;
        this.MainPropertyGrid.ToolbarVisible = false;
        this.MainPropertyGrid.PropertyValueChanged += new PropertyValueChangedEventHandler(this.Main_PropertyValueChanged);
        // 
        // m_SaveButton
        // 
        this.m_SaveButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this.m_SaveButton.Location = new Point(426, 12);
        this.m_SaveButton.Name = "m_SaveButton";
        this.m_SaveButton.Size = new Size(100, 22);
        this.m_SaveButton.TabIndex = 2;
        this.m_SaveButton.Text = AppImageAssets.jv();
        this.m_SaveButton.UseVisualStyleBackColor = true;
        this.m_SaveButton.Click += new EventHandler(this.SavedStrategiesButton_Click);
        // 
        // arrangementSelecter
        // 
        this.arrangementSelecter.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        this.arrangementSelecter.DropDownStyle = ComboBoxStyle.DropDownList;
        this.arrangementSelecter.FormattingEnabled = true;
        this.arrangementSelecter.Location = new Point(13, 12);
        this.arrangementSelecter.Name = "arrangementSelecter";
        this.arrangementSelecter.Size = new Size(368, 21);
        this.arrangementSelecter.Sorted = true;
        this.arrangementSelecter.TabIndex = 0;
        this.arrangementSelecter.SelectedIndexChanged += new EventHandler(this.m_ArrangementList_SelectedIndexChanged);
        this.arrangementSelecter.KeyDown += new KeyEventHandler(this.m_ArrangementList_KeyDown);
        // 
        // m_ArrangementDeleteButton
        // 
        this.m_ArrangementDeleteButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        this.m_ArrangementDeleteButton.Enabled = false;
        this.m_ArrangementDeleteButton.Location = new Point(426, 42);
        this.m_ArrangementDeleteButton.Name = "m_ArrangementDeleteButton";
        this.m_ArrangementDeleteButton.Size = new Size(100, 22);
        this.m_ArrangementDeleteButton.TabIndex = 3;
        this.m_ArrangementDeleteButton.Text = AppImageAssets.ii();
        this.m_ArrangementDeleteButton.UseVisualStyleBackColor = true;
        this.m_ArrangementDeleteButton.Click += new EventHandler(this.DeleteButton_Click);
        // 
        // StrategyEditorForm
        // 
        this.AcceptButton = this.OkButton;
        this.AutoScaleDimensions = new SizeF(96F, 96F);
        this.AutoScaleMode = AutoScaleMode.Dpi;
        this.CancelButton = this.m_CancelButton;
        this.ClientSize = new Size(538, 262);
        this.ControlBox = false;
        this.Controls.Add(this.m_ArrangementDeleteButton);
        this.Controls.Add(this.arrangementSelecter);
        this.Controls.Add(this.m_SaveButton);
        this.Controls.Add(this.MainPropertyGrid);
        this.Controls.Add(this.m_CancelButton);
        this.Controls.Add(this.OkButton);
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "StrategyEditorForm";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = FormStartPosition.CenterParent;
        this.Text = "Enter Templates";
        this.FormClosing += new FormClosingEventHandler(this.Main_FormClosing);
        this.Load += new EventHandler(this.Main_Shown);
        this.HelpRequested += new HelpEventHandler(this.OnHelpRequested);
        this.ResumeLayout(false);
    }
    #endregion
}
