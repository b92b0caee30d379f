/*
 * Shows a dialog where the user sets rail-cut parameters in a property grid, then plans the rail
 * cut on the chosen worksheet when the dialog closes after OK. A private proxy object holds every
 * parameter. It loads them from the current nesting strategy, the grid edits them, and the form's
 * public properties read and write them. A custom type descriptor shows either the layer property
 * or the strategy property, depending on whether toolpathing is by layer or by template. The proxy
 * validates the active one through IDataErrorInfo and caches the result until that property
 * changes. FormClosing runs the RailCutter task, saves the settings on success, and cancels the
 * close on failure so the user can adjust and try again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using CaldaRen;
using CaldaRen.Collections.Generic;
using CaldaRen.CustomTypeConverters;
using ArtControlLibrary;
using ArtDataSet;
using ArtMessageBox;
using SettingsData;
using SettingsData.Toolpathing;
using ToolShop;

namespace ArtNesting
{
  /// <summary>
  /// Modal rail-cut dialog. Callers read the chosen values back through the forwarding properties
  /// below.
  /// </summary>
  public class DynAddRailCut : Form
  {
    #region Declarative Region.

    /// <summary>
    /// The single store for all parameter values. The grid edits it directly, and every public
    /// property of the form reads or writes it.
    /// </summary>
    private RailCutPropertiesProxy proxy;
    private ArtTSDataBase database;
    /// <summary>
    /// Set only by the OK and Cancel handlers and read in FormClosing. Closing by any other path
    /// leaves it false, so no rail cut is planned.
    /// </summary>
    private bool isOkToCut;

    //The toolpathing task used to perform the railcut
    private RailCutter task;

    /// <summary>
    /// Runs workspace-manager commands through Execute. Its MdiParent is cast to IToolShop to
    /// supply the undo manager for planning.
    /// </summary>
    private FormNesting containingForm;
    /// <summary>
    /// Worksheet index passed to PlanRailCut. Validation in the proxy reads the material from
    /// Globals.WorkSheet instead.
    /// </summary>
    private int worksheet;

    private IContainer components;
    private Button okButton;
    private Button cancelButton;
    private TabbedPropertyGrid propertyGrid;
    private Button showToolsButton;
    private Button layerManagerButton;

    /// <summary>
    /// InitializeComponent runs first so the controls exist. Creating the proxy loads the nesting
    /// templates straight away, but the grid is only bound to the proxy in OnFormLoad.
    /// </summary>
    public DynAddRailCut(FormNesting p, ArtTSDataBase database, int workSheet)
    {
      InitializeComponent();

      this.database = database;
      this.worksheet = workSheet;
      this.isOkToCut = false;
      this.containingForm = p;

      this.proxy = new RailCutPropertiesProxy(database);

      this.task = new RailCutter(this.database);
    }

    #endregion

    /// <summary>
    /// These properties forward to the proxy, so setting them before the dialog is shown changes
    /// its initial values. The proxy setters still apply, so a negative clearance is stored as 0.
    /// </summary>
    public double PartClearance
    {
      get { return proxy.PartClearance; }
      set { proxy.PartClearance = value; }
    }

    public RailCutDirection RailCutDirection
    {
      get { return proxy.RailCutDirection; }
      set { proxy.RailCutDirection = value; }
    }

    public double MinRemnantWidth
    {
      get { return proxy.MinRemnantWidth; }
      set { proxy.MinRemnantWidth = value; }
    }

    /// <summary>
    /// Through the proxy, NaN or infinite values are ignored and the previous distance is kept.
    /// </summary>
    public double OvercutDistance
    {
      get { return proxy.OvercutDistance; }
      set { proxy.OvercutDistance = value; }
    }

    /// <summary>
    /// Assigning this clears the proxy's cached validation result, even when the same value is
    /// assigned again.
    /// </summary>
    public string RailCutToolpathingStrategyName
    {
      get { return proxy.RailCutToolpathingStrategyName; }
      set { proxy.RailCutToolpathingStrategyName = value; }
    }

    public ToolpathByOptions ByTemplateOrLayer
    {
      get { return proxy.ByTemplateOrLayer; }
      set { proxy.ByTemplateOrLayer = value; }
    }

    public string RailCutLayerName
    {
      get { return proxy.RailCutLayerName; }
      set { proxy.RailCutLayerName = value; }
    }

    #region proxy

    /// <summary>
    /// The grid asks ProxyTypeDescriptionProvider for this type's properties, so only one of the
    /// layer and strategy properties is listed at a time.
    /// </summary>
    [TypeDescriptionProvider(typeof(ProxyTypeDescriptionProvider))]
    private class RailCutPropertiesProxy : IDataErrorInfo
    {
      #region Declarative Region

      private RailCutDirection railCutDirection;
      /// <summary>
      /// Not shown in the grid. It is read in LoadSettings and written back unchanged by
      /// SaveSettings, so saving keeps the strategy's gap.
      /// </summary>
      private double nestingGap;
      private double minRemnantWidth;
      private double partClearance;
      private double overcutDistance;
      private string templateName;
      private ToolpathByOptions byTemplateOrLayer;

      /// <summary>
      /// Upper-cased layer names. LayerNameConverter offers only these as choices for
      /// RailCutLayerName.
      /// </summary>
      private EventList<String> availableLayers = new EventList<string>();
      private ArtTSDataBase database;

      #endregion

      /// <summary>
      /// The list is filled before the change handler is attached, so these initial adds never run
      /// AvailableLayers_ListContentChanged. A saved layer name missing from the list therefore
      /// stays as loaded.
      /// </summary>
      public RailCutPropertiesProxy(ArtTSDataBase database)
      {
        this.database = database;

        this.LoadSettings();

        // With this flag set, layers come from the library collection and are de-duplicated by
        // upper-cased name, so "Cut" and "CUT" give one entry "CUT". Otherwise LayerSet keys are
        // added without a duplicate check.
        if (SettingsData.Globals.IsATPLoaded)
        {
          foreach (Layer layer in this.database.LayersLibraryCollection)
          {
            if (!AvailableLayers.Contains(layer.Name.ToUpper()))
              AvailableLayers.Add(layer.Name.ToUpper());
          }
        }
        else
        {
          foreach (string s in this.database.LayerSet.Keys)
            AvailableLayers.Add(s.ToUpper());
        }

        this.AvailableLayers.ListContentChanged +=
          this.AvailableLayers_ListContentChanged;

        // Clears the cached error for whichever property is active, so the first validation query
        // computes it fresh.
        this.OnByTemplateOrLayerChanged();
      }

      [Browsable(false)]
      public EventList<string> AvailableLayers
      {
        get { return availableLayers; }
      }

      #region Browsable properties

      #region State Management - Non param

      /// <summary>
      /// No range check is done. ConvertToUnits only controls how the value is shown and parsed in
      /// the grid.
      /// </summary>
      [Browsable(true)]
      [Category("Rail-Cut")]
      [DisplayName("(b) Minimum Remaining Width")]
      [TypeConverter(typeof(SettingsData.ConvertToUnits))]
      [Description("Specify the minimum desired width for any remnant. " +
                   "This takes into account the width of the cutting tool. " +
                   "If L-Cut or T-cut are selected, this may become either " +
                   "a vertical or horizontal cut if one arm is too thin.")]
      public double MinRemnantWidth
      {
        get { return minRemnantWidth; }
        set { minRemnantWidth = value; }
      }

      [Browsable(true)]
      [TypeConverter(typeof(SettingsData.ConvertToUnits))]
      [DisplayName("(c) Railcut overcut distance")]
      [DefaultValue(0.0d)]
      [Category("Rail-Cut")]
      [Description("Specify the distance that the railcut should extend " +
                   "beyond the material. Negative values are allowed.")]
      public double OvercutDistance
      {
        get { return overcutDistance; }
        set
        {
          // NaN and infinity are dropped silently and the old value is kept. Negative distances
          // are accepted.
          if (Double.IsInfinity(value) || Double.IsNaN(value))
            return;

          overcutDistance = value;
        }
      }

      [Browsable(true)]
      [DisplayName("(a) RailCut Direction")]
      [Category("Rail-Cut")]
      [DefaultValue(RailCutDirection.VerticalCut)]
      [TypeConverter(typeof(DescriptionAttributeEnumConverter<RailCutDirection>))]
      [Description("Choose between vertical, horizontal, 'T' or 'L'-shaped finishing cuts.")]
      public RailCutDirection RailCutDirection
      {
        get { return railCutDirection; }
        set { railCutDirection = value; }
      }

      [Category("Rail-Cut")]
      [DisplayName("(d) Part Clearance")]
      [TypeConverter(typeof(SettingsData.ConvertToUnits))]
      [Description("Specify the minimum clearance required " +
                   "between the edge of the shapes and the " +
                   "side of the railcut tool.")]
      public double PartClearance
      {
        get { return partClearance; }
        set
        {
          // Negative input is clamped, so -0.5 is stored as 0.
          if (value >= 0)
            partClearance = value;
          else
            partClearance = 0;
        }
      }

      [DisplayName("(e) Choose Toolpathing Method")]
      [Category("Rail-Cut")]
      [Description("Choose whether you want to select " +
                   "the toolpathing strategy by template " +
                   "or by layer.")]
      public ToolpathByOptions ByTemplateOrLayer
      {
        get { return byTemplateOrLayer; }
        set
        {
          // Acts only on a real change. It clears the error cache for the newly active property
          // and raises PropertyChanged, which the form uses to rebind the grid and toggle the
          // tools button. Assigning the current value does nothing.
          if (value != byTemplateOrLayer)
          {
            byTemplateOrLayer = value;
            this.OnByTemplateOrLayerChanged();
            this.OnPropertyChanged("ByTemplateOrLayer");
          }
        }
      }

      [Description("Choose the Layer you want to use for " +
                   "the Rail Cut toolpath.")]
      [DisplayName("(f) Layer")]
      [Category("Rail-Cut")]
      [TypeConverter(typeof(LayerNameConverter))]
      public string RailCutLayerName
      {
        get { return railCutLayerName; }
        // Every assignment clears the cached error, including assigning the same value. The form
        // relies on this after the layer manager closes to force revalidation.
        set
        {
          railCutLayerName = value;
          this.OnRailCutLayerNameChanged();
        }
      }

      [TypeConverter(typeof(StrategyNameConverter))]
      [Category("Rail-Cut")]
      [DefaultValue("<centreline default>")]
      [DisplayName("(f) Cutting Strategy")]
      [Description("Choose the Centreline or Offset Toolpathing " +
                   "strategy you want to use for the Rail Cut. " +
                   "Offset strategies will be cut as Centreline cut.")]
      public string RailCutToolpathingStrategyName
      {
        get { return templateName; }
        // Like the layer setter, any assignment clears the cached error so the template is looked
        // up again on the next validation query.
        set
        {
          templateName = value;
          this.OnRailCutToolpathingStrategyNameChanged();
        }
      }

      #endregion


      #region Notify Property Changed

      /// <summary>
      /// Raised only from the ByTemplateOrLayer setter. No other property change notifies
      /// listeners.
      /// </summary>
      public event PropertyChangedEventHandler PropertyChanged;

      private void OnPropertyChanged(string propertyName)
      {
        if (PropertyChanged != null)
        {
          PropertyChanged(this, new
            PropertyChangedEventArgs(propertyName));
        }
      }

      #endregion

      #endregion

      #region State Management - Complex

      /// <summary>
      /// Setting err to null marks validation as stale. The indexer rebuilds it on its next query
      /// for the active property.
      /// </summary>
      private void OnRailCutLayerNameChanged()
      {
        err = null;
      }

      private void OnRailCutToolpathingStrategyNameChanged()
      {
        err = null;
      }

      /// <summary>
      /// Clears the cache for the property that the new mode makes visible and validated.
      /// </summary>
      private void OnByTemplateOrLayerChanged()
      {
        if (byTemplateOrLayer == ToolpathByOptions.ByLayer)
          this.OnRailCutLayerNameChanged();
        else
          this.OnRailCutToolpathingStrategyNameChanged();
      }

      /// <summary>
      /// Keeps railCutLayerName valid after the layer list changes. The field is written directly,
      /// bypassing the setter, so the error cache is cleared explicitly. Example: with list
      /// ["A","B"] and name "C", the name becomes "A".
      /// </summary>
      private void AvailableLayers_ListContentChanged(object sender,
        ListContentChangedEventArgs e)
      {
        // An empty list leaves no valid choice, so the name is blanked.
        if (AvailableLayers.Count == 0)
        {
          this.railCutLayerName = string.Empty;
          OnRailCutLayerNameChanged();

          return;
        }

        // An empty name takes the first layer unless the list itself contains an empty entry. A
        // null name is not caught here but by the Contains check below.
        if (RailCutLayerName == string.Empty)
        {
          if (!availableLayers.Contains(string.Empty))
            this.railCutLayerName = availableLayers[0];
          OnRailCutLayerNameChanged();

          return;
        }

        if (!availableLayers.Contains(RailCutLayerName))
        {
          this.railCutLayerName = availableLayers[0];
          OnRailCutLayerNameChanged();
        }
      }

      #endregion

      #region Load and save

      /// <summary>
      /// Static, so every proxy instance shares it. Each LoadSettings replaces it, and SaveSettings
      /// writes back into whatever set was loaded last.
      /// </summary>
      private static NestingStrategyMap nestingStrategies;

      private string railCutLayerName = string.Empty;

      /// <summary>
      /// Copies the current strategy's values into the fields without going through the setters, so
      /// clamping and change handling are skipped.
      /// </summary>
      private void LoadSettings()
      {
        nestingStrategies = AllTemplates.LoadNestingTemplates();

        this.railCutDirection = nestingStrategies.CurrentStrategy.RailCutDirection;
        this.nestingGap = nestingStrategies.CurrentStrategy.Gap;
        this.partClearance = nestingStrategies.CurrentStrategy.PartClearance;
        this.minRemnantWidth = nestingStrategies.CurrentStrategy.MinRemnantWidth;
        this.overcutDistance = nestingStrategies.CurrentStrategy.OvercutDistance;

        this.byTemplateOrLayer = nestingStrategies.CurrentStrategy.ByTemplateOrLayer;
        this.templateName = nestingStrategies.CurrentStrategy.RailCutToolpathingStrategyName;
        
        // Only in template mode is a named template checked. A missing template, or one without a
        // main tool, is replaced by the default entry. An empty name is left for OnFormLoad to
        // replace.
        if (this.byTemplateOrLayer == ToolpathByOptions.ByTemplate)
        {
          if(!string.IsNullOrEmpty(this.templateName))
          {
            ToolpathingStrategy strat =
              DataTools.StrategyMethods.FindToolpathingTemplateByName(this.templateName);

            if(strat == null || (strat != null && strat.MainTool == null))
              this.templateName = DataTools.StrategyMethods.RailCutUseDefault;
          }
        }
        
        // Loaded after the template check and not compared with the available layers here.
        this.railCutLayerName = nestingStrategies.CurrentStrategy.RailCutLayerName;
      }

      /// <summary>
      /// Called from FormClosing only after planning succeeds, so cancelled or failed attempts
      /// never overwrite the stored strategy.
      /// </summary>
      public void SaveSettings()
      {
        nestingStrategies.CurrentStrategy.SetInternalFields(this.railCutDirection,
                   this.nestingGap, this.minRemnantWidth, this.partClearance, this.overcutDistance,
                   byTemplateOrLayer, this.RailCutToolpathingStrategyName, this.railCutLayerName);

        AllTemplates.SaveNestingTemplates(nestingStrategies);
      }

      #endregion

      #region Not browsable properties.

      /// <summary>
      /// Always null, so the object as a whole never reports an error. Errors come only from the
      /// per-property indexer.
      /// </summary>
      [Browsable(false)]
      public string Error
      {
        get { return null; }
      }

      /// <summary>
      /// The builder is passed by ref so a lazily created instance reaches the caller's field.
      /// Empty messages are skipped, so err stays null when nothing is added.
      /// </summary>
      private static void AddError(ref StringBuilder sb, string message)
      {
        if (String.IsNullOrEmpty(message))
          return;
        if (sb == null)
          sb = new StringBuilder();

        sb.AppendLine(message);
      }

      /// <summary>
      /// Validation cache. Null means not yet validated, an empty builder means validated with no
      /// errors, and text means errors were found.
      /// </summary>
      private StringBuilder err;

      /// <summary>
      /// Validates only the active property: the strategy name in template mode, the layer name in
      /// layer mode. The work runs once while err is null, and later queries reuse the cached
      /// result.
      /// </summary>
      public string this[string columnName]
      {
        get
        {
          if (err == null)
          {
            if (byTemplateOrLayer == ToolpathByOptions.ByTemplate && columnName == "RailCutToolpathingStrategyName")
            {
              string tName = this.RailCutToolpathingStrategyName;
              ToolpathingStrategy tplToolpath;

              // A tab separates a template name from a category description, as
              // StrategyNameConverter adds for names found in both template sets. Example:
              // "Foo\tX" gives localName "Foo" and catName "X". Unrecognised text maps to
              // Undefined.
              if (tName.Contains("\t"))
              {
                int idx = tName.IndexOf('\t');
                string localName = tName.Substring(0, idx);
                string catName = tName.Substring(idx + 1).Trim();
                TemplateCategory cat;
                switch (catName)
                {
                  case TemplateCategories.ProductLibraryCategoryDescription:
                    cat = TemplateCategory.ProductLibraryToolpathTemplates;
                    break;
                  case TemplateCategories.PersonalCategoryDescription:
                    cat = TemplateCategory.PersonalToolpathTemplates;
                    break;
                  default:
                    cat = TemplateCategory.Undefined;
                    break;
                }
                tplToolpath = DataTools.StrategyMethods.
                  FindToolpathingTemplateByName(localName, cat);
              }
              else
                tplToolpath = DataTools.StrategyMethods.
                  FindToolpathingTemplateByName(tName);

              string baseMessage = string.Format(Phrases.UrgentMessage, tName);
              if (tplToolpath == null)
              {
                // The tool database version is fetched only to enrich the not-found message. It is
                // quoted when the command returns a string and is empty otherwise.
                object execResult = Globals.ExecuteMdiParent(Phrases.
                  GetToolDbVersionCommand);

                string s = String.Empty;
                if (execResult is string)
                  s = "'" + execResult.ToString() + "'";

                AddError(ref err, String.Format(Phrases.ToolNotFoundMessage,
                  new object[]{baseMessage, Environment.NewLine + 
                  Environment.NewLine, tName, Environment.NewLine, s}));
              }
              else if (tplToolpath.MainTool == null)
                AddError(ref err, String.Format(Phrases.ClearAreaPropertyMainToolMissing,
                  baseMessage, Environment.NewLine + Environment.NewLine, tName));

              // Stores an empty builder so later queries see "validated, no errors" and skip the
              // lookups.
              if (err == null)
                err = new StringBuilder();
            }
            else if (this.byTemplateOrLayer == ToolpathByOptions.ByLayer &&
              columnName == "RailCutLayerName")
            {
              // Layer mode: checks that the layer maps to a template, resolves default templates
              // by the worksheet material and thickness, then checks the template and its main
              // tool.
              bool layerExisted = false;
              Material mat =
                Globals.WorksheetManager.GetWorkSheetMaterial(Globals.WorkSheet);

              string baseMessage =
                string.Format(Phrases.UrgentRCMessage,
                new object[] { (this.RailCutLayerName != null && this.
                RailCutLayerName.Length > 0) ? this.RailCutLayerName.ToUpper() :
                  string.Empty});
              string specificMessage = string.Format(Phrases.UrgentMaterialMessage,
                new object[]{baseMessage, mat.Name, Units.GetNumberString(mat.Thickness, null) +
                Units.UnitPostfix});

              // An empty name means no template is tied to the layer, which gives
              // LayerNotFoundMessage. A name with layerExisted false gives LayerMissingMessage.
              string tplName = DataTools.StrategyMethods.FindToolpathingTemplateNameByLayerName(
                Globals.WorkSheet, this.RailCutLayerName, this.database.LayersLibrary, out layerExisted);

              ToolpathingStrategy tpl = null;
              if (tplName.Length > 0)
              {
                if (!layerExisted)
                  AddError(ref err, String.Format
                    (Phrases.LayerMissingMessage, specificMessage,
                    Environment.NewLine + Environment.NewLine));
                else
                {
                  TemplateCategory tplCat;
                  // A default item is replaced by the template registered for this material and
                  // thickness. A null result adds an error that includes the returned warning.
                  if (TemplateCategories.IsDefaultItem(tplName, out tplCat))
                  {
                    string warning = string.Empty;
                    string errorTemplateName = this.database.MaterialTemplates
                      .DatasetGetTemplateByMaterialAndThickness
                      (mat.Name, mat.Thickness, tplCat, out warning);

                    if (errorTemplateName != null)
                      tplName = errorTemplateName;
                    else
                      AddError(ref err, String.Format(Phrases.RailCutMaterialMessage,
                        new object[]{specificMessage, Environment.NewLine + Environment.NewLine,
                        tplName, mat.Name, Units.GetNumberString(mat.Thickness, null) + Units.UnitPostfix, warning}));
                  }

                  // The template is looked up only when nothing has failed yet, so at most one
                  // chain of messages is collected.
                  if (err == null)
                  {
                    tpl = DataTools.StrategyMethods.FindToolpathingTemplateByName(tplName);
                    if (tpl == null)
                    {
                      object execResult = Globals.ExecuteMdiParent(Phrases.GetToolDbVersionCommand);

                      string s = String.Empty;
                      if (execResult is string)
                        s = "'" + execResult.ToString() + "'";

                      AddError(ref err, String.Format(Phrases.ToolNotFoundMessage,
                        new object[] {specificMessage, Environment.NewLine + Environment.NewLine,
                        tplName, Environment.NewLine, s}));
                    }
                    else if (tpl.MainTool == null)
                      AddError(ref err, String.Format(Phrases.ClearAreaPropertyMainToolMissing, 
                        specificMessage, Environment.NewLine + Environment.NewLine, tplName));
                  }
                }
              }
              else
                AddError(ref err, String.Format(Phrases.LayerNotFoundMessage,
                  specificMessage, Environment.NewLine + Environment.NewLine, tplName));

              // Marks the layer-mode result as validated, as in the template branch.
              if (err == null)
                err = new StringBuilder();
            }
          }

          // No cache or an empty cache means no error to report.
          if ((err == null) || ((err != null) && (err.Length < 1)))
            return null;

          // Errors are reported only against the active column, so the hidden property never shows
          // a message.
          if ((this.byTemplateOrLayer == ToolpathByOptions.ByLayer && columnName == "RailCutLayerName") ||
              (this.byTemplateOrLayer == ToolpathByOptions.ByTemplate && columnName == "RailCutToolpathingStrategyName"))
              return err.ToString();

          return null;
        }
      }

      #endregion
    }

    #region Type Converters

    /// <summary>
    /// Wraps the descriptor from the provider captured at construction in one that filters
    /// properties per instance.
    /// </summary>
    private sealed class ProxyTypeDescriptionProvider : TypeDescriptionProvider
    {
      #region Declarative Region.

      private TypeDescriptionProvider parent;

      #endregion

      public ProxyTypeDescriptionProvider()
        : base()
      {
        this.parent = TypeDescriptor.GetProvider(typeof(RailCutPropertiesProxy));
      }

      /// <summary>
      /// Builds a new descriptor on each call, so the property list reflects ByTemplateOrLayer at
      /// that moment. This is why the form reassigns SelectedObject after changes.
      /// </summary>
      public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
      {
        return new ProxyCustomTypeDescriptor(this.parent.
          GetTypeDescriptor(typeof(RailCutPropertiesProxy)), 
          (RailCutPropertiesProxy)instance);
      }

      //Displays the relevant properties in the property grid.
      internal sealed class ProxyCustomTypeDescriptor : CustomTypeDescriptor
      {
        #region Declarative Region.

        private RailCutPropertiesProxy proxy;

        #endregion

        public ProxyCustomTypeDescriptor(ICustomTypeDescriptor parent, RailCutPropertiesProxy proxy)
          : base(parent)
        {
          this.proxy = proxy;
        }

        public override PropertyDescriptorCollection GetProperties()
        {
          return this.GetProperties(null);
        }

        /// <summary>
        /// Removes both name properties, then appends the one matching the current mode, so it is
        /// listed after all the others in the collection.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(Attribute[] attrs)
        {
          PropertyDescriptorCollection selected = new PropertyDescriptorCollection(null);
          PropertyDescriptor propertyLayerName = null;
          PropertyDescriptor propertyTemplateName = null;

          foreach (PropertyDescriptor property in base.GetProperties(attrs))
          {
            switch(property.Name)
            {
              case "RailCutLayerName":
                propertyLayerName = property;
                break;
              case "RailCutToolpathingStrategyName":
                propertyTemplateName = property;
                break;
              default:
                selected.Add(property);
                break;
            }
          }

          if (this.proxy.ByTemplateOrLayer == ToolpathByOptions.ByTemplate)
            selected.Add(propertyTemplateName);
          else
            selected.Add(propertyLayerName);

          return selected;
        }
      }
    }

    /// <summary>
    /// Lists the default entry, then centreline template names, then the category entry, then
    /// toolpathing template names. Exclusive values mean the user can only pick from this list.
    /// </summary>
    private sealed class StrategyNameConverter : StringConverter
    {
      public override TypeConverter.StandardValuesCollection GetStandardValues
        (ITypeDescriptorContext context)
      {
        List<string> values = new List<string>();

        values.Add(DataTools.StrategyMethods.RailCutUseDefault);

        AllTemplates at = AllTemplates.LoadMasterTemplates();

        // Example: centreline keys {A,B} and toolpathing keys {B,C} give the list default, A,
        // "B\tPersonal category", category entry, "B\tProduct Library category", C.
        HashSet<string> conflictingNames = this.GetSharedTemplateNames();

        // Holds the shared templates lock while the template dictionaries are enumerated.
        lock (AllTemplates.TemplatesLockObject)
        {
          if (at.CentrelineTemplates != null && at.CentrelineTemplates.Templates != null)
          {
            foreach (string s in at.CentrelineTemplates.Templates.Keys)
            {
              if (conflictingNames.Contains(s))
                values.Add(s + "\tPersonal category");
              else
                values.Add(s);
            }
          }

          values.Add(DataTools.StrategyMethods.AvailableToolpathCategories);
          if (at.ToolpathingTemplates != null && at.ToolpathingTemplates.Templates != null)
          {
            foreach (string s in at.ToolpathingTemplates.Templates.Keys)
            {
              if (conflictingNames.Contains(s))
                values.Add(s + "\tProduct Library category");
              else
                values.Add(s);
            }
          }
        }

        return new TypeConverter.StandardValuesCollection(values);
      }

      public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
      {
        return true;
      }

      public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
      {
        return true;
      }

      /// <summary>
      /// Loads the master templates again and returns the keys present in both the centreline and
      /// toolpathing sets.
      /// </summary>
      public HashSet<String> GetSharedTemplateNames()
      {
        AllTemplates masterCopy = AllTemplates.LoadMasterTemplates();

        lock (AllTemplates.TemplatesLockObject)
        {
          HashSet<String> shared = new HashSet<string>(masterCopy.CentrelineTemplates.Templates.Keys);
          shared.IntersectWith(masterCopy.ToolpathingTemplates.Templates.Keys);

          return shared;
        }
      }
    }

    private sealed class LayerNameConverter : StringConverter
    {
      public override TypeConverter.StandardValuesCollection 
        GetStandardValues(ITypeDescriptorContext context)
      {
        List<string> strings = new List<string>();
        // With no instance, the list is empty. Otherwise it copies the proxy's current layers, so
        // changes to the list show the next time the drop-down opens.
        if (context.Instance != null)
        {
          RailCutPropertiesProxy proxy = context.Instance as RailCutPropertiesProxy;
          if (proxy.AvailableLayers != null)
            strings.AddRange(proxy.AvailableLayers);
        }

        return new TypeConverter.StandardValuesCollection(strings);
      }

      public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
      {
        return true; // user can't enter new data
      }

      public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
      {
        return true; // user can pick from list
      }
    }

    #endregion
    #endregion

    #region Form Events

    /// <summary>
    /// Binds the grid, subscribes to proxy changes, and replaces an empty or null strategy name, or
    /// one more fixed name, with the default entry. Raising a synthetic ByTemplateOrLayer change
    /// sets the tools button state before the grid is expanded.
    /// </summary>
    private void OnFormLoad(object sender, EventArgs e)
    {
      this.propertyGrid.SelectedObject = this.proxy;
      this.proxy.PropertyChanged += this.OnProxyPropertyChanged;

      if (this.RailCutToolpathingStrategyName == null ||
          this.RailCutToolpathingStrategyName == string.Empty ||
          this.RailCutToolpathingStrategyName == StringTable.hc(-939648100))
        this.RailCutToolpathingStrategyName = DataTools.StrategyMethods.RailCutUseDefault;

      this.OnProxyPropertyChanged(this, new PropertyChangedEventArgs("ByTemplateOrLayer"));
      this.propertyGrid.SelectFirstGridItem();
      this.propertyGrid.ExpandAllGridItems();
    }

    private void OnProxyPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Reassigning SelectedObject makes the grid ask the descriptor again, so the visible layer
      // or strategy property follows the current mode.
      this.propertyGrid.SelectedObject = this.proxy;

      // The tools button opens template managers, so it is enabled only in template mode.
      if (e.PropertyName == "ByTemplateOrLayer")
        this.showToolsButton.Enabled = this.proxy.ByTemplateOrLayer == ToolpathByOptions.ByTemplate;
    }

    private void OnFormHelpRequested(object sender, HelpEventArgs e)
    {
      // Opens help at the keyword index and marks the event handled so the default help handling
      // does not also run.
      Help.ShowHelp(this, StringTable.hc(-939647696), HelpNavigator.KeywordIndex,
        StringTable.hc(-939647649));
      e.Handled = true;
    }

    #endregion

    #region Button Events

    private void OnOKButtonClick(object sender, EventArgs e)
    {
      // The flag must be set before Close, because FormClosing reads it to decide whether to plan.
      this.isOkToCut = true;
      this.Close();
    }

    private void OnCancelButtonClick(object sender, EventArgs e)
    {
      this.isOkToCut = false;
      this.Close();
    }

    /// <summary>
    /// After the manager returns, the name is assigned to itself to clear the cached error, since
    /// templates may have changed. Rebinding the grid then redraws the validation result.
    /// </summary>
    private void OnShowToolsButtonClick(object sender, EventArgs e)
    {
      string template = this.proxy.RailCutToolpathingStrategyName;
      this.Execute(template);

      this.proxy.RailCutToolpathingStrategyName = this.proxy.RailCutToolpathingStrategyName;
      this.propertyGrid.SelectedObject = this.proxy;
    }

    private void OnLayerManagerButtonClick(object sender, EventArgs e)
    {
      // As with the tools button, reassigning the layer name forces revalidation against the
      // possibly edited layers.
      SettingsData.Globals.ShowLayerManager(false);

      this.proxy.RailCutLayerName = this.proxy.RailCutLayerName;
      this.propertyGrid.SelectedObject = this.proxy;
    }

    /// <summary>
    /// Turns the selected strategy entry into a command for the containing form. The category entry
    /// opens personal templates, the default entry opens product-library templates, and
    /// tab-qualified names open that category and name. Any other name goes to a general command.
    /// FormClosing retries planning only when the result is non-null.
    /// </summary>
    private object Execute(string template)
    {
      if (template == DataTools.StrategyMethods.AvailableToolpathCategories)
      {
        return this.containingForm.Execute(Phrases.CreateWorkspaceManagerCommand + 
          TemplateCategory.PersonalToolpathTemplates.ToString() + Phrases.Close);
      }
      else if (template == DataTools.StrategyMethods.RailCutUseDefault)
      {
        return this.containingForm.Execute(Phrases.CreateWorkspaceManagerCommand + 
          TemplateCategory.ProductLibraryToolpathTemplates.ToString() + Phrases.Close);
      }
      else if(template.Contains("\t"))
      {
        int idx = template.IndexOf('\t');
        string localName = template.Substring(0, idx);
        string catName = template.Substring(idx + 1).Trim();
        TemplateCategory cat;

        switch (catName)
        {
          case TemplateCategories.ProductLibraryCategoryDescription:
            cat = TemplateCategory.ProductLibraryToolpathTemplates;
            break;
          case TemplateCategories.PersonalCategoryDescription:
            cat = TemplateCategory.PersonalToolpathTemplates;
            break;
          default:
            cat = TemplateCategory.Undefined;
            break;
        }

        return this.containingForm.Execute(Phrases.CreateWorkspaceManagerCommand +
          cat.ToString() + Phrases.ByTemplate + localName + StringTable.hc(-939647986));
      }
      return this.containingForm.Execute(StringTable.hc(-939647978) + 
        template + StringTable.hc(-939647986));
    }

    #endregion

    /// <summary>
    /// Plans the cut only after OK. It loops so a template-related failure can send the user to the
    /// template, then retry. Every failure cancels the close, keeping the dialog open.
    /// </summary>
    private void CutDialogForm_FormClosing(object sender, FormClosingEventArgs e)
    {
      if (isOkToCut)
      {
        try
        {
          bool success = false;
          bool retry;
          do
          {
            retry = false;
            try
            {
              // The layer name is passed in layer mode and the strategy name in template mode,
              // together with the main window's undo manager.
              success = this.task.PlanRailCut(this.worksheet,
                this.RailCutDirection, this.PartClearance, 
                this.MinRemnantWidth, this.OvercutDistance, 
                this.ByTemplateOrLayer, this.ByTemplateOrLayer == ToolpathByOptions.ByLayer? 
                this.RailCutLayerName : this.RailCutToolpathingStrategyName,
                ((IToolShop)this.containingForm.MdiParent).GetUndoManager());
            }
            catch (ApplicationException ex)
            {
              // Only exceptions with this prefix and the click-here text are recoverable here. All
              // others are rethrown to the outer handler.
              if (ex.Message.StartsWith(StringTable.hc(-939647922))
                && ex.Message.Contains(Phrases.ClickHereMessage))
              {
                MessageBoxEx.Show(ex.Message + Environment.NewLine + Environment.NewLine +
                Phrases.ParameterChangeMessage, Phrases.CaptionMessage, MessageBoxButtons.OK,
                MessageBoxIcon.Error);
                // Opens the template for editing. A non-null result retries planning, while null
                // cancels the close and revalidates the strategy name.
                object invokeObj = this.Execute(this.proxy.RailCutToolpathingStrategyName);
                if (invokeObj != null)
                  retry = true;
                else
                {
                  e.Cancel = true;

                  this.proxy.RailCutToolpathingStrategyName = this.proxy.RailCutToolpathingStrategyName;
                  this.propertyGrid.SelectedObject = this.proxy;
                }
              }
              else
                throw;
            }
          } while (retry);

          // Success saves settings and lets the dialog close. A false result shows a notice and
          // cancels the close, unless the close was already cancelled.
          if (success)
            this.proxy.SaveSettings();
          else if (!e.Cancel)
          {
            MessageBoxEx.Show(Phrases.NoRailCutDoneMessage + Environment.NewLine +
              Phrases.ClickBackMessage, Phrases.CaptionMessage, MessageBoxButtons.OK, MessageBoxIcon.Information);
            e.Cancel = true;
          }
        }
        catch (ApplicationException ex)
        {
          // Catches rethrown planning errors and errors from SaveSettings. Either way the message
          // is shown and the close is cancelled.
          if (ex != null &&
              ex.Message.StartsWith(StringTable.hc(-939647922)) && ex.Message.Contains(
              Phrases.ClickHereMessage))
          {
            MessageBoxEx.Show(ex.Message + Environment.NewLine +
              Environment.NewLine + Phrases.ParameterChangeMessage,
              Phrases.CaptionMessage, MessageBoxButtons.OK,
              MessageBoxIcon.Error);
            // Opens the strategy with the general command form, not through Execute's category
            // handling.
            this.containingForm.Execute(StringTable.hc(-939647978) +
              this.proxy.RailCutToolpathingStrategyName + StringTable.hc(-939647986));
            e.Cancel = true;
          }
          else
          {
            MessageBoxEx.Show(ex.Message, Phrases.CaptionMessage,
              MessageBoxButtons.OK, MessageBoxIcon.Error);
            e.Cancel = true;
          }
        }
      }
    }

    protected override void Dispose(bool disposing)
    {
      // Disposes designer components only on explicit disposal, then lets the base form release
      // its own resources.
      if (disposing && (components != null))
        components.Dispose();

      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Lays out the grid and buttons and wires the handlers. OK and Cancel are also the Accept and
    /// Cancel buttons, so Enter and Esc run the same handlers.
    /// </summary>
    private void InitializeComponent()
    {
      this.okButton = new Button();
      this.cancelButton = new Button();
      this.propertyGrid = new TabbedPropertyGrid();
      this.showToolsButton = new Button();
      this.layerManagerButton = new Button();
      this.SuspendLayout();
      // 
      // okButton
      // 
      this.okButton.Anchor = AnchorStyles.Bottom;
      this.okButton.DialogResult = DialogResult.OK;
      this.okButton.Location = new System.Drawing.Point(118, 229);
      this.okButton.Name = StringTable.hc(-939647638);
      this.okButton.Size = new System.Drawing.Size(75, 23);
      this.okButton.TabIndex = 1;
      this.okButton.Text = StringTable.hc(-939647619);
      this.okButton.UseVisualStyleBackColor = true;
      this.okButton.Click += new EventHandler(this.OnOKButtonClick);
      // 
      // cancelButton
      // 
      this.cancelButton.Anchor = AnchorStyles.Bottom;
      this.cancelButton.DialogResult = DialogResult.Cancel;
      this.cancelButton.Location = new System.Drawing.Point(199, 229);
      this.cancelButton.Name = StringTable.hc(-939647629);
      this.cancelButton.Size = new System.Drawing.Size(75, 23);
      this.cancelButton.TabIndex = 2;
      this.cancelButton.Text = StringTable.hc(-939647586);
      this.cancelButton.UseVisualStyleBackColor = true;
      this.cancelButton.Click += new EventHandler(this.OnCancelButtonClick);
      // 
      // propertyGrid
      // 
      this.propertyGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom |
        AnchorStyles.Left | AnchorStyles.Right;
      this.propertyGrid.ExpandOnTab = true;
      this.propertyGrid.Location = new System.Drawing.Point(12, 12);
      this.propertyGrid.Name = StringTable.hc(-939647600);
      this.propertyGrid.Size = new System.Drawing.Size(260, 211);
      this.propertyGrid.TabIndex = 0;
      // 
      // showToolsButton
      // 
      this.showToolsButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      this.showToolsButton.Location = new System.Drawing.Point(278, 66);
      this.showToolsButton.Name = StringTable.hc(-939647562);
      this.showToolsButton.Size = new System.Drawing.Size(102, 45);
      this.showToolsButton.TabIndex = 3;
      this.showToolsButton.Text = StringTable.hc(-939647530);
      this.showToolsButton.UseVisualStyleBackColor = true;
      this.showToolsButton.Click += new EventHandler(this.OnShowToolsButtonClick);
      // 
      // layerManagerButton
      // 
      this.layerManagerButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      this.layerManagerButton.Location = new System.Drawing.Point(278, 37);
      this.layerManagerButton.Name = StringTable.hc(-939647502);
      this.layerManagerButton.Size = new System.Drawing.Size(102, 23);
      this.layerManagerButton.TabIndex = 4;
      this.layerManagerButton.Text = StringTable.hc(-939647461);
      this.layerManagerButton.UseVisualStyleBackColor = true;
      this.layerManagerButton.Click += new EventHandler(this.OnLayerManagerButtonClick);
      // 
      // DynAddRailCut
      // 
      this.AcceptButton = this.okButton;
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = AutoScaleMode.Dpi;
      this.CancelButton = this.cancelButton;
      this.ClientSize = new System.Drawing.Size(392, 264);
      this.ControlBox = false;
      this.Controls.Add(this.layerManagerButton);
      this.Controls.Add(this.showToolsButton);
      this.Controls.Add(this.propertyGrid);
      this.Controls.Add(this.cancelButton);
      this.Controls.Add(this.okButton);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = StringTable.hc(-939647451);
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      this.StartPosition = FormStartPosition.CenterParent;
      this.Text = Phrases.CaptionMessage;
      this.FormClosing += new FormClosingEventHandler(this.CutDialogForm_FormClosing);
      this.Load += new EventHandler(this.OnFormLoad);
      this.HelpRequested += new HelpEventHandler(this.OnFormHelpRequested);
      this.ResumeLayout(false);
    }

    #endregion
  }
}
