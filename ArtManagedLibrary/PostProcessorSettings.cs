/*
 * Holds a CNC post processor's output configuration and turns template blocks that contain
 * angle-bracket tokens into G-code text. Settings come from XML .tspost files, from line-based
 * .tst files that are parsed into section dictionaries and mapped onto fields by ImportSettings,
 * or from a DeepClone round trip. FromFile and DeepClone finish by calling AllocateModals, which
 * builds the modal trackers for position, arc, feed, spindle and G-code. During output, callers
 * push state through SetNextXYZ, the SetFeedrate methods, SetToolParameters, SetCurrentMaterial
 * and similar methods, then call ConvertBlockKeysToValues. That method resolves tokens from the
 * modals, from the lazily built ReplacementList and from reflected tool properties, and
 * ResetTempVariables restores a fresh per-export state.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Linq;
using System.Globalization;
using System.Reflection;
using CaldaRen;
using SettingsData;
using SettingsData.Toolpathing;
using CydeDor;

namespace ArtManagedLibrary {
  /// <summary>
  /// Serialized with XmlSerializer, so only public read/write fields and properties without
  /// XmlIgnore reach the .tspost file. Runtime state such as the modals, the current tool and the
  /// current material is rebuilt rather than saved.
  /// </summary>
  [Serializable]
  public class PostProcessorSettings {

    #region Global Variables

    private const string saveFileExt = ".tspost";
    /// <summary>
    /// Backing store for ReplacementList. It stays null until first access, GenerateReplacementList
    /// or ResetTempVariables. Because it is private, XmlSerializer does not write it, and a loaded
    /// or cloned copy rebuilds it on demand.
    /// </summary>
    Dictionary<string, string> _ReplacementList;

    /// <summary>
    /// Path the settings were loaded from. Save writes back to it, and SaveToFile may rewrite it to
    /// a .tspost path.
    /// </summary>
    public string OpenedFileName;

    /// <summary>
    /// Raw section → name → value map read from a .tst file. Values are strings, or string arrays
    /// for multi-line blocks; only FromRhinoFile fills it.
    /// </summary>
    [NonSerialized, XmlIgnore]
    public Dictionary<string, Dictionary<string, object>> readSettings;

    #region General Options

    public string OutputFileExt = ".nc";

    /// <summary>
    /// Published as &lt;READ_START_CHAR&gt; and &lt;READ_STOP_CHAR&gt; in the replacement list.
    /// </summary>
    public string FileStartReadChar = string.Empty, FileStopReadChar = string.Empty;

    public bool UseSeqnc = false;
    public string SeqncPrefix = "N";
    /// <summary>
    /// SeqncStartVal seeds [SEQNC_CURRENT_VAL] in the replacement list.
    /// </summary>
    public int SeqncIncrement = 1,
                  SeqncStartVal = 1,
                  SeqncNumDigits = 4;
    public bool SeqncShowLeadingZ = false;

    /// <summary>
    /// Excluded from serialization, so it is back at its initial value after a load or a clone.
    /// </summary>
    [NonSerialized, XmlIgnore]
    public int SeqncCurrently = 0;

    /// <summary>
    /// Exposed through UseAbsolute so that XmlSerializer writes it. GCodeMode picks AbsoluteGCode
    /// when it is true and IncrementalGCode when it is false.
    /// </summary>
    bool _UseAbsolute = true;
    public string AbsoluteGCode = "G90",
                  IncrementalGCode = "G91";

    public PPToolSequenceEvents ToolSeqEvents = new PPToolSequenceEvents();

    /// <summary>
    /// Selects ImperialGCode for [GCODE_UNITS] and makes mmToOutput and OutputTomm convert through
    /// the inch unit type.
    /// </summary>
    public bool UseImperial = false;
    public string ImperialGCode = "G20",
                  MetricGCode = "G21";

    /// <summary>
    /// ModalGCode is copied into the G-code modal when AllocateModals runs, so changing it later
    /// takes effect only after the modals are reallocated.
    /// </summary>
    public bool ModalGCode = true,
                ModalCoordinate = false,
                ModalFeedrate = true,
                ModalSpindleSpeed = true;

    /// <summary>
    /// Chooses the Delimiter text: a space, a tab, BlockDelimiterDefined for UserDef, or an empty
    /// string for anything else.
    /// </summary>
    public BlockDelimiterEnum BlockDelimiterIndex;
    public string BlockDelimiterDefined = string.Empty;
    public string BlockEndChar = string.Empty;
    public bool BlockOutputPlusSign = false;

    public bool UseComnt = true;
    public string ComntStartChar = "(", ComntEndChar = ")";
    public bool ComntUseSequence = false;

    #endregion
    #region Motion Options

    /// <summary>
    /// Motion blocks hold templates whose tokens are resolved by ConvertBlockKeysToValues.
    /// </summary>
    public string GCLinear = "G01",
                  LinearBlock = "X[X_POSITION] Y[Y_POSITION] Z[Z_POSITION]";

    public string GCRapid = "G00",
                  RapidBlock = "X[X_POSITION] Y[Y_POSITION] Z[Z_POSITION]";

    /// <summary>
    /// Read by AllocateModals. IJK disables the R modal, R disables the I, J and K modals, and any
    /// other value leaves all of them enabled. Changing it needs the modals reallocated.
    /// </summary>
    public ArcOutputFormat ArcFormat = 0;
    public PlaneType ArcSwitchPlanes = 0;
    public bool ArcModal = false,
                ArcDoesOutput = true;
    public bool ArcSignedRad = false;
    public ArcCenterType ArcCenterIJK = 0;
    public string ArcI = "I[I_RELATIVE_MIN]",
                  ArcJ = "J[J_RELATIVE_MIN]",
                  ArcK = "K[K_RELATIVE_MIN]",
                  ArcR = "R[R_RADIUS_MIN]";
    public string GCArcCW = "G02",
                  GCArcCCW = "G03",
                  GCArcPlaneXY = "G17",
                  GCArcPlaneZX = "G18",
                  GCArcPlaneYZ = "G19",
                  ArcBlockXY = "X[X_POSITION] Y[Y_POSITION] [ARC] [F]",
                  ArcBlockZX = "X[X_POSITION] Y[Y_POSITION] [ARC] [F]",
                  ArcBlockYZ = "X[X_POSITION] Y[Y_POSITION] [ARC] [F]";

    public bool ArcLimitAngle = true;
    public float ArcMaxAngle = 180;

    public bool HelixDoesOutput = false;
    public string GCHelixArcCW = "G02",
                  GCHelixArcCCW = "G03",
                  HelixBlockXY = "X[X_POSITION] Y[Y_POSITION] [ARC] [F]",
                  HelixBlockZX = "X[X_POSITION] Y[Y_POSITION] [ARC] [F]",
                  HelixBlockYZ = "X[X_POSITION] Y[Y_POSITION] [ARC] [F]";
    public string GCSpiralArcCW = "G02",
                  GCSpiralArcCCW = "G03",
                  SpiralBlockXY = "X[X_POSITION] Y[Y_POSITION] [ARC] [F]",
                  SpiralBlockZX = "X[X_POSITION] Y[Y_POSITION] [ARC] [F]",
                  SpiralBlockYZ = "X[X_POSITION] Y[Y_POSITION] [ARC] [F]";

    /// <summary>
    /// Scale factors and offsets are published as text under [MOTION_SCALE_FACTOR_*] and
    /// [MOTION_OFFSET_*]. RecalculateOffsets also adds the offsets to the origin shift given to the
    /// position and arc modals.
    /// </summary>
    public float MotionScaleFactorX = 1,
                 MotionScaleFactorY = 1,
                 MotionScaleFactorZ = 1;

    public bool MotionCoordTrailingZ = false;
    public int MotionCoordMaxDecimal = 4;

    public float OffsetX = 0,
                 OffsetY = 0,
                 OffsetZ = 0;

    /// <summary>
    /// When CutThroughLimited is set, RecalculateOffsets gives next Z and arc K a minimum of minus
    /// (material thickness + CutThroughMax). For example, 18 thick with 0.5 gives -18.5.
    /// </summary>
    public bool CutThroughLimited = false;
    public float CutThroughMax = 0.0f;

    /// <summary>
    /// Picks which corner or centre of the material getOffsetFromOrigin moves to zero.
    /// </summary>
    public CoordinateOrigin CoordinateOrigin = 0;

    #endregion
    #region Spindle & Feed Options

    public string SpindleCode = "M03";
    public string SpindleCWRotation = "M3",
                  SpindleCCRotation = "M04",
                  SpindleOffCode = "M05",
                  SpindleBlock = "S[TOOL_SPINDLE_SPEED]";

    /// <summary>
    /// SpindleRPMMin seeds [MIN_SPINDLE_SPEED] in the replacement list.
    /// </summary>
    public int SpindleRPMMin = 0,
               SpindleRPMMax = 24000;

    public float SpindleRPMScale = 1.0f;
    public float SpindleConstSfceSpeed = 0.0f;
    public float SpindleConstRotSpeed = 0.0f;

    public int SpindleRPMMaxDecimals = 0;
    public bool SpindleRPMShowTrailingZ = false;

    public string FeedCode = "F";
    public string FeedUnitsMin = "G94",
                  FeedUnitsRev = "G95",
                  FeedBlock = "[F]";

    /// <summary>
    /// FeedMin is the feedrate that ResetTempVariables applies to both the Z and the XY feed modes.
    /// </summary>
    public float FeedMax = 24000;
    public float FeedMin = 1;
    public float FeedScale = 1.0f;
    public float FeedZScale = 1.0f;

    public int FeedMaxDecimals = 0;
    public bool FeedTrailingZ = false;

    public float FeedAngScale = 1.0f;
    public bool FeedAngTrailingZ = false;
    public int FeedAngDecimals = 3;

    public bool FeedPlaceAfterMotCode = false;

    #endregion
    #region Variables

    /// <summary>
    /// Each entry with a non-null Name becomes a &lt;Name&gt; key in the replacement list and
    /// overrides a built-in key with the same text.
    /// </summary>
    public List<PostProcessorVariable> GlobalVariableDefinitions = new List<PostProcessorVariable>();

    #endregion
    #region Program Start & Stop

    public string ProgramStartBlock = string.Empty;
    public string ProgramEndBlock = string.Empty;

    #endregion
    #region Tools

    /// <summary>
    /// When true, SetTNumber pads tool numbers to two digits.
    /// </summary>
    public bool TC2DigitFormat = true;
    public string TCFirstToolMacro = "M06 T[TOOL_NUMBER]";
    public string TCMacro = "M06 T[TOOL_NUMBER]";

    public string TCCutterCompLeft = string.Empty, TCCutterCompRight = string.Empty, TCCutterCompOff = string.Empty;

    #endregion
    #region Axes

    public string AxisX = "X",
                  AxisY = "Y",
                  AxisZ = "Z",
                  AxisA = "A",
                  AxisB = "B",
                  AxisC = "C",
                  AxisCWRot = "CW",
                  AxisCCRot = string.Empty;

    public float AxisAngleScale = 1.0f;
    public int AxisAngleDecimals = 1;
    public bool AxisAngleTrailingZ = false;

    public string AxisBlock = "[AXIS_SELECTION]",
                  AxisRapidBlock = "[AXIS_SELECTION]";

    #endregion
    #region Incremental File Options

    /// <summary>
    /// NextFilename builds IncFilePrefix + the counter padded to IncFileLeadingZ digits +
    /// IncFilePostfix.
    /// </summary>
    public string IncFilePrefix = string.Empty,
                IncFilePostfix = string.Empty;

    public bool IncFileEnabled = false;
    public bool IncFileEndEnabled = false;

    public int IncFileIncrementBy = 1,
               IncFileStart = 1,
               IncFileEnd = 999,
               IncFileLeadingZ = 3;

    /// <summary>
    /// Backing field for IncFileCurrent, whose setter wraps values above IncFileEnd.
    /// </summary>
    int _IncFileCurrent = 0;

    #endregion

    /// <summary>
    /// Last non-empty path given to CurrentFilename.
    /// </summary>
    public string LastFilename;

    /// <summary>
    /// Maps a normalised tool property name to its real name. SetToolParameters rebuilds it, and
    /// &lt;SP_...&gt; tokens look up through it.
    /// </summary>
    [NonSerialized, XmlIgnore]
    IDictionary<string, string> ReplaceKeyMatchToValue = new Dictionary<string, string>();
    /// <summary>
    /// Keys already reported as missing, so each unmatched &lt;SP_...&gt; token shows its message
    /// only once.
    /// </summary>
    HashSet<string> ReplaceKeyMatchToValueErrors = new HashSet<string>();

    /// <summary>
    /// Modal trackers created by AllocateModals. They are null on a bare instance until
    /// AllocateModals or ResetTempVariables runs, and the Set methods and ConvertBlockKeysToValues
    /// dereference them.
    /// </summary>
    [NonSerialized, XmlIgnore]
    ModalNumber mdlNextX,
                mdlNextY,
                mdlNextZ,
                mdlLastX,
                mdlLastY,
                mdlLastZ,
                mdlArcI,
                mdlArcJ,
                mdlArcK,
                mdlArcR, // arc radius
                mdlArcB; // arc rotation

    [NonSerialized, XmlIgnore]
    ModalString mdlArcPlane; // Arc Plane GCode

    /// <summary>
    /// Public so callers can read the motion G-code state. It is also what inline OMIT_LINE markers
    /// are replaced with.
    /// </summary>
    [NonSerialized, XmlIgnore]
    public ModalString mdlGCode;

    [NonSerialized, XmlIgnore]
    ModalNumber mdlSpindle, // Current Spindle Speed
                mdlFeedrate; // Current Feedrate

    /// <summary>
    /// Set by SetCurrentMaterial and read by RecalculateOffsets, which needs it to be non-null.
    /// </summary>
    [NonSerialized, XmlIgnore]
    SettingsData.Material currentMaterial;

    /// <summary>
    /// Any tool object. Its properties are read by reflection for &lt;SP_...&gt; and &lt;OP_...&gt;
    /// tokens.
    /// </summary>
    [NonSerialized, XmlIgnore]
    object currentTool;

    /// <summary>
    /// Shared by all instances and built on first use by ConvertOldToken.
    /// </summary>
    private static Dictionary<string, string> OldCodeConversionDictionary;

    #endregion

    #region Properties

    #region Misc. Properties

    [XmlIgnore]
    public Dictionary<string, string> ReplacementList {
      get {
        // Built on first read. Settings loaded from XML, where the private backing field isn't
        // saved, therefore regenerate the list from their current field values.
        if (_ReplacementList == null)
          _ReplacementList = GenerateReplacementList();

        return _ReplacementList;
      }
    }

    public bool UseAbsolute {
      get { return _UseAbsolute; }
      set { _UseAbsolute = value; }
    }

    /// <summary>
    /// Wraps instead of clamping: with IncFileStart 1 and IncFileEnd 999, assigning 1000 stores 1.
    /// Values below IncFileStart are kept as given.
    /// </summary>
    public int IncFileCurrent {
      get { return _IncFileCurrent; }
      set {
        if (value > IncFileEnd)
          value = IncFileStart;

        _IncFileCurrent = value;
      }
    }

    #endregion

    #endregion

    /// <summary>
    /// Leaves the modals null. FromFile, DeepClone and ResetTempVariables call AllocateModals, so a
    /// new instance needs one of those before the Set methods or block conversion are used.
    /// </summary>
    public PostProcessorSettings() {
    }
    
    /// <summary>
    /// This function erases the settings created by the post processor.  It should only be used when exporting the nc file
    /// to reset these variables to their defaults.
    /// </summary>
    public void ResetTempVariables() {
      // Any instance field carrying a DefaultValueAttribute is reset to that attribute's value.
      // Members without the attribute keep their values.
      FieldInfo[] Fields = typeof(PostProcessorSettings).GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
      object[] DefaultVal;

      foreach (FieldInfo fld in Fields) {
        DefaultVal = fld.GetCustomAttributes(typeof(System.ComponentModel.DefaultValueAttribute), false);
        if (DefaultVal.Length > 0) {
          fld.SetValue(this, ((System.ComponentModel.DefaultValueAttribute)DefaultVal[0]).Value);
        }
      }

      PropertyInfo[] Properties = typeof(PostProcessorSettings).GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

      // Properties get the same treatment, and setters with rules of their own, such as the wrap
      // in IncFileCurrent, still apply them.
      foreach (PropertyInfo prop in Properties) {
        DefaultVal = prop.GetCustomAttributes(typeof(System.ComponentModel.DefaultValueAttribute), false);
        if (DefaultVal.Length > 0) {
          prop.SetValue(this, ((System.ComponentModel.DefaultValueAttribute)DefaultVal[0]).Value, null);
        }
      }

      // Rebuilt after the defaults so the list reflects the current settings and drops tool
      // numbers, material and nest values left from the last export.
      this._ReplacementList = GenerateReplacementList();

      // The setter ignores empty text, so the file name tokens stay at the "Output" and "Program"
      // defaults of the fresh list.
      CurrentFilename = string.Empty;

      // The modals are recreated before they are seeded. The G-code starts at the linear code and
      // positions and arc values start at zero. The feed modal ends in XY mode at FeedMin because
      // the XY call comes last.
      AllocateModals();
      SetGCode(GCLinear);
      SetPrevXYZ(0, 0, 0);
      SetNextXYZ(0, 0, 0);
      SetNextIJKRB(0, 0, 0, 0, 0);
      SetFeedrateZ(FeedMin);
      SetFeedrateXY(FeedMin);
    }

    /// <summary>
    /// Creates the modal trackers that ConvertBlockKeysToValues reads and the Set methods write.
    /// ArcFormat and ModalGCode are read at call time, so later changes to them need another call.
    /// </summary>
    void AllocateModals() {
      mdlNextX = new ModalNumber(this, ModalNumberType.MotionX);
      mdlNextY = new ModalNumber(this, ModalNumberType.MotionY);
      mdlNextZ = new ModalNumber(this, ModalNumberType.MotionZ);

      mdlLastX = new ModalNumber(this, ModalNumberType.MotionX);
      mdlLastY = new ModalNumber(this, ModalNumberType.MotionY);
      mdlLastZ = new ModalNumber(this, ModalNumberType.MotionZ);

      // Links each next-position modal to its matching last-position modal.
      mdlNextX.ShareLastOutput(mdlLastX, true);
      mdlNextY.ShareLastOutput(mdlLastY, true);
      mdlNextZ.ShareLastOutput(mdlLastZ, true);

      mdlArcI = new ModalNumber(this, ModalNumberType.ArcI);
      mdlArcJ = new ModalNumber(this, ModalNumberType.ArcJ);
      mdlArcK = new ModalNumber(this, ModalNumberType.ArcK);
      mdlArcR = new ModalNumber(this, ModalNumberType.ArcR);
      mdlArcB = new ModalNumber(this, ModalNumberType.ArcB);

      // The arc centre modals get the last-position modals as their reference.
      mdlArcI.relativeReference = mdlLastX;
      mdlArcJ.relativeReference = mdlLastY;
      mdlArcK.relativeReference = mdlLastZ;

      if (this.ArcFormat == ArcOutputFormat.IJK)
        mdlArcR.Enabled = false;
      else if (this.ArcFormat == ArcOutputFormat.R) {
        mdlArcI.Enabled = false;
        mdlArcJ.Enabled = false;
        mdlArcK.Enabled = false;
      }

      mdlSpindle = new ModalNumber(this, ModalNumberType.Spindle);
      // These keys match the replacement list entries "TOOL_SPINDLE_SPEED" and "[FEED_BLOCK]",
      // whose values hold SpindleBlock and FeedBlock.
      mdlSpindle.DictionaryKey = "TOOL_SPINDLE_SPEED";
      mdlFeedrate = new ModalNumber(this, ModalNumberType.Feedrate);
      mdlFeedrate.DictionaryKey = "[FEED_BLOCK]";
      mdlArcPlane = new ModalString(this);
      // The arc plane starts at the XY plane code.
      mdlArcPlane.SetNextValue(GCArcPlaneXY);
      mdlArcPlane.Modal = true;
      mdlGCode = new ModalString(this);
      mdlGCode.UpdateLastOnOutput = true;
      mdlGCode.Modal = ModalGCode;
      mdlGCode.Enabled = true;
    }

    #region Static Methods

    /// <summary>
    /// Load a file generated from either the TSPost or Rhino (.tst) serializations
    /// </summary>
    /// <param name="PostProcessorFile"></param>
    /// <returns></returns>
    public static PostProcessorSettings FromFile(string PostProcessorFile) {
      // The extension test is case-insensitive, and only .tspost and .tst are handled.
      if (!File.Exists(PostProcessorFile))
        throw new FileNotFoundException("No such file exists.");

      PostProcessorSettings settings = null;

      if (Path.GetExtension(PostProcessorFile).ToLower() == ".tspost") {
        // XML deserialization fills the public members. The replacement list is regenerated lazily
        // on first access.
        settings = XmlSerialization.DeserializeObjXml<PostProcessorSettings>(PostProcessorFile);
      }
      else if (Path.GetExtension(PostProcessorFile).ToLower() == ".tst") {
        settings = FromRhinoFile(PostProcessorFile);
      }

      // Both load paths end here, so the modals exist and reflect the loaded ArcFormat and
      // ModalGCode.
      settings.AllocateModals();
      settings.OpenedFileName = PostProcessorFile;

      return settings;
    }

    /// <summary>
    /// Load a Rhino post processor .tst file and import the proper variables
    /// </summary>
    /// <param name="RhinoFile"></param>
    /// <returns></returns>
    public static PostProcessorSettings FromRhinoFile(string RhinoFile) {
      // Each non-blank line that does not start with '#' has the form "Section_Name)value", and
      // the text up to the first underscore is the section. For example, "Motion Options_Maximum #
      // Decimals)4" gives section "Motion Options", name "Maximum # Decimals" and value "4".
      string[] lines = File.ReadAllLines(RhinoFile);
      string key;
      object value;
      PostProcessorSettings p = new PostProcessorSettings();

      p.OpenedFileName = RhinoFile;
      p.readSettings = new Dictionary<string, Dictionary<string, object>>();


      for (int i = 0; i < lines.Length; i++) {
        string line = lines[i];

        if (line.StartsWith("#") || line == string.Empty)
          continue;

        int underscoreIndex = line.IndexOf('_');
        key = line.Substring(0, underscoreIndex);
        value = line.Substring(underscoreIndex + 1);
        line = (string)value;

        value = string.Empty;
        // A name that ends in "(" with no ")" opens a multi-line block. The following lines,
        // skipping blank ones, are collected until a line reads exactly "Section_Name)", and the
        // value becomes a string array.
        if (line.EndsWith("(") && !line.Contains(")")) {
          line = line.Remove(line.LastIndexOf("("));

          List<string> subLine = new List<string>();
          // Advances the outer index too, so the outer loop resumes after the closing line.
          for (++i; i < lines.Length; i++) {
            string blockLine = lines[i];
            if (blockLine == key + "_" + line + ")") break;
            if (blockLine == string.Empty) continue;
            subLine.Add(blockLine);
          }

          value = subLine.ToArray();
        }
        else {
          // Splits at every ")". The text before the first one becomes the name, and the text
          // between the first and any second one becomes the value.
          string[] subLine = Regex.Split(line, Regex.Escape(")"));
          line = subLine[0];
          value = subLine[1] ?? string.Empty;
        }

        // Sections are created on first use. A repeated name within one section makes
        // Dictionary.Add throw.
        if (!p.readSettings.ContainsKey(key))
          p.readSettings.Add(key, new Dictionary<string, object>());

        p.readSettings[key].Add(line, value);
      }

      // Maps the parsed sections onto fields; FromFile then allocates the modals.
      p.ImportSettings(p.readSettings);

      return p;
    }

    #endregion

    /// <summary>
    /// This function looks for the variables from the serialize functions and does the proper pull on the variables
    /// </summary>
    /// <param name="Settings"></param>
    public void ImportSettings(Dictionary<string, Dictionary<string, object>> Settings) {
      // Every section and every key is optional. A missing one leaves its field at the current
      // value, which for a new instance is the field initializer.
      Dictionary<string, object> lib = null;

      #region General Options

      if (Settings.ContainsKey("General Options")) {
        lib = Settings["General Options"];

        GetValue(ref OutputFileExt, "Output File Extension", lib);
        GetValue(ref FileStartReadChar, "Read Start Character", lib);
        GetValue(ref FileStopReadChar, "Stop Read Character", lib);
        GetValue(ref FileStopReadChar, "Stop Read Character", lib);

        GetBool(ref UseSeqnc, "Use Block Sequence Numbers", lib);

        GetValue(ref SeqncPrefix, "Sequence Number Prefix", lib);
        GetInt(ref SeqncIncrement, "Sequence Number Increment By", lib);
        GetInt(ref SeqncStartVal, "Sequence Number Start Value", lib);
        GetBool(ref SeqncShowLeadingZ, "Sequence Number Show Leading 0s", lib);
        GetInt(ref SeqncNumDigits, "Sequence Number # of Digits", lib);

        // GetBoolAnd stores the negation. "true" here therefore selects incremental coordinates,
        // and "true" for the metric/imperial key below selects metric.
        GetBoolAnd(ref _UseAbsolute, "Use Absolute vs. Incremental", lib);

        GetValue(ref AbsoluteGCode, "Absolute Coordinates G Code", lib);
        GetValue(ref IncrementalGCode, "Incremental Coordinates G Code", lib);

        GetBoolAnd(ref UseImperial, "Use Metric vs. Imperial", lib);

        GetValue(ref ImperialGCode, "Imperial Units G Code", lib);
        GetValue(ref MetricGCode, "Metric Units G Code", lib);

        GetBool(ref ModalGCode, "Modal G Codes", lib);
        GetBool(ref ModalCoordinate, "Modal Coordinate Output", lib);
        GetBool(ref ModalFeedrate, "Modal Feedrate Output", lib);
        GetBool(ref ModalSpindleSpeed, "Modal Spindle Speed Output", lib);

        // Enum values arrive as their integer values; see GetEnum for text that won't parse.
        GetEnum<BlockDelimiterEnum>(ref BlockDelimiterIndex, "Block Delimiter Index", lib);
        GetValue(ref BlockDelimiterDefined, "Block Delimiter Defined", lib);
        GetValue(ref BlockEndChar, "Block End Character", lib);
        GetBool(ref BlockOutputPlusSign, "Block Output Plus Sign", lib);

        GetBool(ref UseComnt, "Use Comments", lib);
        GetValue(ref ComntStartChar, "Comment Start Character", lib);
        GetValue(ref ComntEndChar, "Comment End Character", lib);
        GetBool(ref ComntUseSequence, "Comment Use Seqence Number", lib);

        GetValue(ref AxisX, "Axis X Text", lib);
        GetValue(ref AxisY, "Axis Y Text", lib);
        GetValue(ref AxisZ, "Axis Z Text", lib);
      }

      #endregion
      #region Motion Options

      if (Settings.ContainsKey("Motion Options")) {
        lib = Settings["Motion Options"];

        GetValue(ref GCLinear, "Linear Interpolation G Code", lib);
        GetValue(ref GCRapid, "Rapid Traversal G Code", lib);
        GetFloat(ref MotionScaleFactorX, "Motion Scale Factor X", lib);
        GetFloat(ref MotionScaleFactorY, "Motion Scale Factor Y", lib);
        GetFloat(ref MotionScaleFactorZ, "Motion Scale Factor Z", lib);
        GetValue(ref LinearBlock, "Linear Block", lib);
        GetValue(ref RapidBlock, "Rapid Block", lib);

        GetInt(ref MotionCoordMaxDecimal, "Maximum # Decimals", lib);
        GetBool(ref MotionCoordTrailingZ, "Trailing 0s After Decimal", lib);
      }

      if (Settings.ContainsKey("ARC Options")) {
        lib = Settings["ARC Options"];

        GetValue(ref GCArcCW, "ARC CW G Code", lib);
        GetValue(ref GCArcCCW, "ARC CCW G Code", lib);
        GetValue(ref GCArcPlaneXY, "ARC In XY Plane G Code", lib);
        GetValue(ref GCArcPlaneYZ, "ARC In YZ Plane G Code", lib);
        GetValue(ref GCArcPlaneZX, "ARC In ZX Plane G Code", lib);
        GetValue(ref ArcBlockXY, "ARC In XY Plane Block", lib);
        GetValue(ref ArcBlockZX, "ARC In ZX Plane Block", lib);
        GetValue(ref ArcBlockYZ, "ARC In YZ Plane Block", lib);

        GetEnum<ArcCenterType>(ref ArcCenterIJK, "Arc Center With Rapid and Feed Motions", lib);
        GetBool(ref ArcModal, "Arc Center With Rapid and Feed Motions", lib);
        GetBool(ref ArcModal, "Modal", lib);
        GetEnum<ArcOutputFormat>(ref ArcFormat, "Output ARCs As", lib);
        GetBool(ref ArcSignedRad, "Signed Radius", lib);
        GetEnum<PlaneType>(ref ArcSwitchPlanes, "Switch Planes ARC Radii", lib);
        GetBool(ref ArcLimitAngle, "Limit ARC Ranges", lib);
        GetFloat(ref ArcMaxAngle, "Maximum ARC Range Allowed", lib);

        GetValue(ref ArcI, "I (Arc I) Coordinate Opener", lib);
        GetValue(ref ArcJ, "J (Arc J) Coordinate Opener", lib);
        GetValue(ref ArcK, "K (Arc K) Coordinate Opener", lib);
        GetValue(ref ArcR, "R (Radius) Coordinate Opener", lib);
      }

      if (Settings.ContainsKey("Helix ARCs")) {
        lib = Settings["Helix ARCs"];

        GetValue(ref GCHelixArcCW, "Helix ARC CW G Code", lib);
        GetValue(ref GCHelixArcCCW, "Helix ARC CCW G Code", lib);
        GetValue(ref GCSpiralArcCW, "Helix ARC CW G Code", lib);
        GetValue(ref GCSpiralArcCCW, "Helix ARC CCW G Code", lib);
        GetValue(ref HelixBlockXY, "Helix ARC In XY Plane Block", lib);
        GetValue(ref HelixBlockZX, "Helix ARC In ZX Plane Block", lib);
        GetValue(ref HelixBlockYZ, "Helix ARC In YZ Plane Block", lib);
        GetValue(ref SpiralBlockXY, "Helix Spiral ARC In XY Plane Block", lib);
        GetValue(ref SpiralBlockZX, "Helix Spiral ARC In ZX Plane Block", lib);
        GetValue(ref SpiralBlockYZ, "Helix Spiral ARC In YZ Plane Block", lib);
      }

      if (Settings.ContainsKey("Axes")) {
        lib = Settings["Axes"];

        GetValue(ref AxisCWRot, "CW Rotation Text", lib);
        GetValue(ref AxisCCRot, "CC Rotation Text", lib);
        GetValue(ref AxisA, "Axis A Text (X-Axis Rotation)", lib);
        GetValue(ref AxisB, "Axis B Text (Y-Axis Rotation)", lib);
        GetValue(ref AxisC, "Axis C Text (Z-Axis Rotation)", lib);
        GetFloat(ref AxisAngleScale, "Value Scale Factor", lib);
        GetBool(ref AxisAngleTrailingZ, "Trailing Zeroes", lib);
        GetInt(ref AxisAngleDecimals, "Maximum # Decimals", lib);
        GetValue(ref AxisBlock, "Linear Block", lib);
        GetValue(ref AxisRapidBlock, "Rapid Block", lib);
      }

      #endregion
      #region Spindle & Feed Options

      if (Settings.ContainsKey("Spindle Controls")) {
        lib = Settings["Spindle Controls"];

        GetValue(ref SpindleCode, "Spindle On G-Code", lib);
        GetValue(ref SpindleCWRotation, "Spindle CW Rotation", lib);
        GetValue(ref SpindleCCRotation, "Spindle CC Rotation", lib);
        GetValue(ref SpindleOffCode, "Spindle Off G-Code", lib);
        GetInt(ref SpindleRPMMax, "Max RPM", lib);
        GetInt(ref SpindleRPMMin, "Min RPM", lib);
        GetFloat(ref SpindleRPMScale, "Value Scale Factor", lib);
        GetInt(ref SpindleRPMMaxDecimals, "Maximum # Decimals", lib);
        GetValue(ref SpindleBlock, "Spindle Block", lib);
        GetBool(ref SpindleRPMShowTrailingZ, "Show Trailing 0s", lib);
        GetFloat(ref SpindleConstSfceSpeed, "CSS Surface Speed (S)", lib);
        GetFloat(ref SpindleConstRotSpeed, "CSS Max. Rot. Speed (W)", lib);
      }
      
      if (Settings.ContainsKey("Feed Options")) {
        lib = Settings["Feed Options"];
        
        GetValue(ref FeedCode, "Spindle On G-Code", lib);
        GetFloat(ref FeedMax, "Max RPM", lib);
        GetFloat(ref FeedMin, "Min RPM", lib);
        GetFloat(ref FeedScale, "Value Scale Factor", lib);
        GetInt(ref FeedMaxDecimals, "Maximum # Decimals", lib);
        GetBool(ref FeedTrailingZ, "Trailing Zeroes", lib);
        GetValue(ref FeedBlock, "Spindle Block", lib);
        GetBool(ref FeedPlaceAfterMotCode, "Include Feedrate With Motion G Code", lib);
        GetFloat(ref FeedAngScale, "Rotation Feedrate Scale", lib);
        GetBool(ref FeedAngTrailingZ, "Rotation Feedrate Trailing Zeroes", lib);
        GetInt(ref FeedAngDecimals, "Rotation Feedrate Decimals", lib);
        GetFloat(ref FeedZScale, "Plunge Feed Z Scale Factor (0-100%)", lib);
        GetValue(ref FeedUnitsMin, "Feed Units/Min.", lib);
        GetValue(ref FeedUnitsRev, "Feed Units/Rev.", lib);
      }

      #endregion
      #region Program Start & Stop

      // A section that lacks the key keeps the existing block text.
      if (Settings.ContainsKey("Start Of Program")) {
        GetValue(ref ProgramStartBlock, "Program Start Block", Settings["Start Of Program"]);
      }

      if (Settings.ContainsKey("Cease Of Program")) {
        GetValue(ref ProgramEndBlock, "Program Start Block", Settings["Cease Of Program"]);
      }

      #endregion
      #region Tools

      if (Settings.ContainsKey("Tools")) {
        lib = Settings["Tools"];

        GetBool(ref TC2DigitFormat, "Two Digit Format", lib);
        GetValue(ref TCFirstToolMacro, "First Tool Change Macro", lib);
        GetValue(ref TCMacro, "Tool Change Macro", lib);
        GetValue(ref TCCutterCompLeft, "Tool Radius Left", lib);
        GetValue(ref TCCutterCompRight, "Tool Radius Right", lib);
        GetValue(ref TCCutterCompOff, "Tool Radius Off", lib);
      }

      #endregion
    }

    /// <summary>
    /// Copies a value only when the key exists. String arrays from multi-line blocks are joined
    /// with "\n", other values use ToString, and the result then passes through ConvertOldToken.
    /// </summary>
    void GetValue(ref string val, string key, Dictionary<string, object> Settings) {
      if (Settings.ContainsKey(key)) {
        object value = Settings[key];

        if (value is string[])
          val = string.Join("\n", (string[])value);
        else
          val = value.ToString();

        val = ConvertOldToken(val.ToString());
      }
    }

    /// <summary>
    /// Rewrites old angle-bracket markup only when the text contains both '&lt;' and '&gt;'. Any
    /// other text is returned unchanged.
    /// </summary>
    string ConvertOldToken(string val) {
      if (val.Contains("<") && val.Contains(">")) {
        if (OldCodeConversionDictionary == null) {
          OldCodeConversionDictionary = new Dictionary<string, string>() {
            { "[", "[MIN_SPINDLE_SPEED]" },
            { "<POSITION>", "[X_POSITION][Y_POSITION][Z_POSITION]" },
            { "<LINE>", "[GCODE_MODE]" },
            { "<F>", "[GCODE_UNITS]" },
            { "<ARC>", "[ARC]" },
            { "<COMNT>", "[COMNT]" }
          };
        }

        // The entries are applied one after another in enumeration order, so the output of one
        // replacement can be matched by a later one.
        foreach (string key in OldCodeConversionDictionary.Keys)
          val = val.Replace(key, OldCodeConversionDictionary[key]);

        // Text that starts with "MOD" loses its first 21 characters.
        if (val.StartsWith("MOD")) val = val.Remove(0, 21);
        // The two characters before a colon at the very end become a bracketed token, e.g. "X1
        // G0:" becomes "X1 [G0]".
        val = Regex.Replace(val, @"(..):$", "[$1]");
      }

      return val;
    }

    /// <summary>
    /// Parses through double in the current culture and truncates toward zero, so "3.7" gives 3 and
    /// "-3.7" gives -3. Text that won't parse leaves the field unchanged.
    /// </summary>
    void GetInt(ref int val, string key, Dictionary<string, object> Settings) {
      double tVal = 0;
      if (Settings.ContainsKey(key))
        if (double.TryParse(Settings[key].ToString(), out tVal))
          val = (int)tVal;
    }

    /// <summary>
    /// float.TryParse always writes its out argument, so a present key whose text fails to parse
    /// sets the field to 0 instead of keeping it.
    /// </summary>
    void GetFloat(ref float val, string key, Dictionary<string, object> Settings) {
      if (Settings.ContainsKey(key))
        float.TryParse(Settings[key].ToString(), out val);
    }

    /// <summary>
    /// The text must be the enum's integer value. Text that fails to parse gives the enum value 0.
    /// </summary>
    void GetEnum<T>(ref T val, string key, Dictionary<string, object> Settings) {
      if (Settings.ContainsKey(key)) {
        int _val = 0;
        int.TryParse(Settings[key].ToString(), out _val);
        val = (T)Enum.ToObject(typeof(T), _val);
      }
    }

    /// <summary>
    /// Missing keys keep the field. Present keys go through ParseBool, so any unrecognised text
    /// sets false.
    /// </summary>
    void GetBool(ref bool val, string key, Dictionary<string, object> Settings) {
      if (Settings.ContainsKey(key))
        val = this.ParseBool(Settings[key].ToString());
    }

    /// <summary>
    /// Same as GetBool but stores the inverse, so "yes" gives false and "no" gives true.
    /// </summary>
    void GetBoolAnd(ref bool val, string key, Dictionary<string, object> Settings) {
      if (Settings.ContainsKey(key))
        val = !this.ParseBool(Settings[key].ToString());
    }

    /// <summary>
    /// Ignores case and surrounding whitespace: "Checked", " TRUE ", "1", "on" and "yes" give true.
    /// Everything else, including empty text, gives false.
    /// </summary>
    bool ParseBool(string val) {
      val = val.ToLower().Trim();

      if (val == "checked" ||
          val == "true" ||
          val == "1" ||
          val == "on" ||
          val == "yes")
        return true;

      return false;
    }

    /// <summary>
    /// This function saves the current object to an xml file that can be serialized when it is open.
    /// </summary>
    public void Save() {
      // The field is passed by reference, so an OpenedFileName without the .tspost extension is
      // replaced by the rewritten path.
      SaveToFile(ref OpenedFileName);
    }

    /// <summary>
    /// This function saves the current object to an xml file that can be serialized at a specified path.
    /// </summary>
    public void SaveToFile(ref string FilePath) {
      // A null path throws before anything is written. Any other path not ending in .tspost is
      // renamed, so a path ending in mill.txt is saved as mill.tspost in the same directory,
      // joined with a backslash, and the caller's variable receives that path.
      if (FilePath == null) throw new NullReferenceException("Path can't be null");

      if (Path.GetExtension(FilePath).ToLower() != ".tspost")
        FilePath = Path.GetDirectoryName(FilePath) + "\\" + Path.GetFileNameWithoutExtension(FilePath) + ".tspost";

      XmlSerialization.SerializeObjXml(this, FilePath);
    }
    
    /// <summary>
    /// With IsStart, AddInString is inserted before the first CR or LF, or appended when there is
    /// no line break, e.g. "G90\nG21" with "X" gives "G90X\nG21". Otherwise it becomes a new first
    /// line followed by "\n".
    /// </summary>
    string AddNL(string Original, string AddInString, bool IsStart) {
      char[] chars = { '\r', '\n' };
      if (IsStart) {
        int index = Original.IndexOfAny(chars);
        if (index < 0)
          Original += AddInString;
        else
          Original = Original.Insert(index, AddInString);
      }
      else
        Original = AddInString + "\n" + Original;

      return Original;
    }

    #region Block Generation Functions

    /// <summary>
    /// Non-committing form: modal values are rendered, but their Changed flags are left as they
    /// are.
    /// </summary>
    public string ConvertBlockKeysToValues(string CodeBlock) {
      return ConvertBlockKeysToValues(CodeBlock, false);
    }

    /// <summary>
    /// Resolves every &lt;...&gt; token in a block. Multi-line input is converted line by line.
    /// Each token becomes a modal value, a fixed literal, a replacement-list entry, a tool property
    /// or an output-option mode, and the result is scanned again until no token remains.
    /// </summary>
    public string ConvertBlockKeysToValues(string CodeBlock, bool commitModals) {
      // Stored in a field because ReplaceWithModal, called from the match evaluator, reads it from
      // there instead of taking a parameter.
      _ConvertBlockKeysCommitModals = commitModals;

      if (CodeBlock.Contains('\r') || CodeBlock.Contains('\n')) {
        string s = string.Empty, sBlock;
        // RemoveEmptyEntries drops blank lines, and "\r\n" counts as a single break. The converted
        // lines are joined with Environment.NewLine.
        foreach (var sBlock_Full in CodeBlock.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)) {
          sBlock = sBlock_Full;

          if (s != string.Empty) s += System.Environment.NewLine;
          s += ConvertBlockKeysToValues(sBlock, commitModals);
        }
        return s;
      }

      // Collapses runs of the delimiter to one, so with a space delimiter "G01   X" becomes "G01
      // X".
      if (BlockDelimiterIndex != BlockDelimiterEnum.None) {
        var Delim = Delimiter;
        CodeBlock = Regex.Replace(CodeBlock,
          "(" + Regex.Escape(Delimiter) + ")+", Delim,
          RegexOptions.IgnoreCase | RegexOptions.Singleline);
      }

      // The pattern matches '<', the text after it and the next '>'.
      var replace = Regex.Replace(CodeBlock,
                                  @"<([^>]*)>",
                                  new MatchEvaluator(
                                      delegate(Match m) {
                                        if (m == null) return string.Empty;

                                        // For the token "<X_POSITION:6>" (length 14), the last ':'
                                        // is at index 11, so "6" is read as the digit count and
                                        // ":6" is removed, leaving "<X_POSITION>". Text after the
                                        // colon that isn't an integer is removed the same way but
                                        // sets no digit count.
                                        var token = m.Value ?? string.Empty; // <X_POSITION:6>
                                        System.Nullable<int> digits = null;

                                        int digitIndex = token.LastIndexOf(':');
                                        if (digitIndex != -1) {
                                          string sDigits = token.Substring(digitIndex + 1, token.Length - digitIndex - 2);
                                          int iDigits;
                                          if (int.TryParse(sDigits, out iDigits))
                                            digits = iDigits;
                                          token = token.Remove(digitIndex, token.Length - digitIndex - 1); // Kill ":6"
                                        }

                                        string key = token.Trim('<', '>');

                                        // Keys in this switch return directly, so any digit suffix
                                        // on them is ignored. Position, arc, feed and spindle keys
                                        // go through ReplaceWithModal and honour commit mode,
                                        // while the *_POS keys call GetString directly and bypass
                                        // the commit flag.
                                        switch (key) {
                                          #region Keys

                                          // OMIT_LINE is returned as a marker and resolved only
                                          // after all tokens are replaced.
                                          case "OMIT_LINE":
                                            return "OMIT_LINE";
                                          case "#":
                                            return "ARC";
                                          case "X_POSITION":
                                            return ReplaceWithModal(mdlNextX);
                                          case "Y_POSITION":
                                            return ReplaceWithModal(mdlNextY);
                                          case "Z_POSITION":
                                            return ReplaceWithModal(mdlNextZ);

                                          case "I_RELATIVE_MIN":
                                            return ReplaceWithModal(mdlArcI);
                                          case "J_RELATIVE_MIN":
                                            return ReplaceWithModal(mdlArcJ);
                                          case "K_RELATIVE_MIN":
                                            return ReplaceWithModal(mdlArcK);
                                          case "R_RADIUS_MIN":
                                            return ReplaceWithModal(mdlArcR);
                                          case "BRAD_RELATIVE_MIN":
                                            return ReplaceWithModal(mdlArcB);

                                          case "X_OUT_RELATIVE_MIN":
                                            return ReplaceWithModal(mdlLastX);
                                          case "Y_OUT_RELATIVE_MIN":
                                            return ReplaceWithModal(mdlLastY);
                                          case "Z_OUT_RELATIVE_MIN":
                                            return ReplaceWithModal(mdlLastZ);
                                          case "[F]":
                                            return mdlFeedrate.GetString(true, true, false, false);
                                          case "[FEED_BLOCK]":
                                            return ReplaceWithModal(mdlFeedrate);
                                          case "TOOL_SPINDLE_SPEED":
                                            return ReplaceWithModal(mdlSpindle);

                                          case "[MIN_SPINDLE_SPEED]":
                                            return mdlSpindle.GetString(true, true, false, false);
                                          case "F_POS":
                                            return mdlNextX.GetString(true, true, true, true);
                                          case "NC_POS":
                                            return mdlNextY.GetString(true, true, true, true);
                                          case "NT_POS":
                                            return mdlNextZ.GetString(true, true, true, true);

                                          case "NI_POS":
                                            return mdlArcI.GetString(true, true, true, true);
                                          case "NJ_POS":
                                            return mdlArcJ.GetString(true, true, true, true);
                                          case "NK_POS":
                                            return mdlArcK.GetString(true, true, true, true);
                                          case "NR_POS":
                                            return mdlArcR.GetString(true, true, true, true);

                                          case "N_POS":
                                            return mdlLastX.GetString(true, true, true, true);
                                          case "Nc_POS":
                                            return mdlLastY.GetString(true, true, true, true);
                                          case "Nt_POS":
                                            return mdlLastZ.GetString(true, true, true, true);

                                          #endregion
                                        }

                                        // Tokens not handled above fall through to the lookups
                                        // below, which use the full bracketed token, such as
                                        // "<TOOL_NUMBER>".
                                        var val = default(string);

                                        if (ReplacementList.ContainsKey(token))
                                          val = ReplacementList[token];
                                        else if (token.StartsWith("<SP_")) {
                                          // "<SP_DIAMETER>" yields "DIAMETER" because the
                                          // four-character prefix and the closing '>' are cut. The
                                          // name is matched through the normalised property map,
                                          // then read case-insensitively on the current tool and
                                          // formatted in the invariant culture.
                                          string sp_key = token.Substring(4, token.Length - 4 - 1);

                                          if (ReplaceKeyMatchToValue.ContainsKey(sp_key)) {
                                            PropertyInfo pi = currentTool.GetType().GetProperty(ReplaceKeyMatchToValue[sp_key], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase);
                                            if (pi != null)
                                              val = Convert.ToString(pi.GetValue(currentTool, null), CultureInfo.InvariantCulture);
                                            else {
                                              // A missing property is reported in a message box
                                              // once per key, and the token then renders empty.
                                              if (!ReplaceKeyMatchToValueErrors.Contains(sp_key)) {
                                                ArtMessageBox.MessageBoxEx.Show("Sorry, no matching parameters exist for <SP_" + sp_key + ">");
                                                ReplaceKeyMatchToValueErrors.Add(sp_key);
                                              }
                                            }
                                          }
                                        }
                                        else if (token.StartsWith("<OP_")) {
                                          // Same slicing as for SP_. A mode is found only when a
                                          // tool is set and its output option modes contain that
                                          // name.
                                          string opt_key = token.Substring(4, token.Length - 4 - 1);
                                          if (currentTool != null) {
                                            OutputOptionsModeList l = OutputOption.GetToolOutputOptionModes(currentTool);
                                            if (l != null) {
                                              OutputOptionsMode mode = l.Find(opt_key);
                                              if (mode != null) val = mode.Mode;
                                            }
                                          }
                                        }
                                        else if (token.StartsWith("<|")) {
                                          return string.Empty;
                                        }

                                        // A numeric value with a digit suffix is reformatted with
                                        // exactly that many decimals, e.g. "12.3456" with ":2"
                                        // gives "12.35". Non-numeric text is returned as it is,
                                        // and tokens that resolve to nothing become empty.
                                        if (val != null) {
                                          double val_tmp;
                                          if (digits != null && double.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out val_tmp))
                                            return val_tmp.ToString("F" + digits.Value, CultureInfo.InvariantCulture);
                                          else
                                            return val;
                                        }

                                        return string.Empty;
                                      }));

      // more replacements to perform until we have parsed out all the tokens
      if (Regex.IsMatch(replace, @"<([^>]*)>")) {
        replace = ConvertBlockKeysToValues(replace, commitModals);
      }

      // Collapses delimiter runs left behind by empty tokens. With an empty delimiter the pattern
      // matches only empty text and the string is unchanged.
      replace = Regex.Replace(replace, "(" + Regex.Escape(Delimiter) + ")+", Delimiter);

      // A line that holds only the marker is dropped entirely. Otherwise each marker becomes the
      // G-code modal's output.
      if (replace.Trim() == "OMIT_LINE") return string.Empty;

      replace = replace.Replace("OMIT_LINE", ReplaceWithModal(mdlGCode));

      return replace;
    }

    /// <summary>
    /// Commit flag for the conversion in progress, set at the top of each ConvertBlockKeysToValues
    /// call.
    /// </summary>
    bool _ConvertBlockKeysCommitModals;

    /// <summary>
    /// The code converts custom tags in a block to actual values based on the current toolpath's state
    /// </summary>
    /// <param name="CodeBlock"></param>
    /// <returns></returns>
    public string ConvertBlockKeysToValuesOld(string CodeBlock) {
      if (BlockDelimiterIndex != BlockDelimiterEnum.None) {
        var Delim = Delimiter;
        CodeBlock = Regex.Replace(CodeBlock,
          "(" + Regex.Escape(Delimiter) + ")+", Delim,
          RegexOptions.IgnoreCase | RegexOptions.Singleline);
      }

      var _CodeBlock = CodeBlock;
      // Makes at most three passes. Each pass replaces the named modal needles, handles OMIT_LINE,
      // then applies every ReplacementList key as plain text. It stops early when a pass changes
      // nothing or no '<' and '>' pair remains.
      for (int cnt = 0; cnt < 3; cnt++) {
        if (!_CodeBlock.Contains("<") || !_CodeBlock.Contains(">"))
          break;

        var line = _CodeBlock;
        var lineChanged = false;

        // A needle followed by '#' that has no new value is removed together with the '#'.
        // Otherwise a remaining '#' is later turned into the delimiter by the "#" list entry.
        lineChanged |= ReplaceWithModalOld("X_POSITION", ref line, mdlNextX);
        lineChanged |= ReplaceWithModalOld("Y_POSITION", ref line, mdlNextY);
        lineChanged |= ReplaceWithModalOld("Z_POSITION", ref line, mdlNextZ);
        lineChanged |= ReplaceWithModalOld("X_OUT_RELATIVE_MIN", ref line, mdlLastX);
        lineChanged |= ReplaceWithModalOld("Y_OUT_RELATIVE_MIN", ref line, mdlLastY);
        lineChanged |= ReplaceWithModalOld("Z_OUT_RELATIVE_MIN", ref line, mdlLastZ);
        lineChanged |= ReplaceWithModalOld("I_RELATIVE_MIN", ref line, mdlArcI);
        lineChanged |= ReplaceWithModalOld("J_RELATIVE_MIN", ref line, mdlArcJ);
        lineChanged |= ReplaceWithModalOld("K_RELATIVE_MIN", ref line, mdlArcK);
        lineChanged |= ReplaceWithModalOld("R_RADIUS_MIN", ref line, mdlArcR);
        lineChanged |= ReplaceWithModalOld("BRAD_RELATIVE_MIN", ref line, mdlArcB);
        lineChanged |= ReplaceWithModalOld("[MIN_SPINDLE_SPEED]", ref line, mdlSpindle);
        lineChanged |= ReplaceWithModalOld("[F]", ref line, mdlFeedrate);
        lineChanged |= ReplaceWithModalOld("[PLANEGCODE]", ref line, mdlArcPlane);

        if (line.Trim() == "OMIT_LINE")
          return string.Empty;

        if (line.Contains("OMIT_LINE"))
          ReplaceWithModalOld("OMIT_LINE", ref line, mdlGCode);

        // replace multiple omits
        while (line.Contains(mdlGCode.Next + "\n"))
          line = line.Replace(mdlGCode.Next + "\n", string.Empty);

        while (line.EndsWith(mdlGCode.Next)) // replace last omit
          line = line.Substring(0, line.LastIndexOf(mdlGCode.Next)).Trim();

        // A block reduced to nothing is dropped.
        if (line == string.Empty)
          return string.Empty;
        
        foreach (var key in ReplacementList.Keys)
          line = line.Replace(key, ReplacementList[key]);

        if (line == _CodeBlock) {
          _CodeBlock = line;
          break;
        }

        _CodeBlock = line;
      }

      // The two chained replacements collapse runs of up to four delimiters to one.
      if (this.Delimiter != string.Empty) {
        _CodeBlock = _CodeBlock.Replace(Delimiter + Delimiter, Delimiter).Replace(Delimiter + Delimiter, Delimiter);
      }

      return _CodeBlock;
    }
    
    /// <summary>
    /// In commit mode a modal is written only when it has changed and is enabled, and its Changed
    /// flag is cleared either way, so later blocks omit unchanged values. Outside commit mode any
    /// enabled modal is written and Changed is left alone. Disabled modals give an empty string.
    /// </summary>
    public string ReplaceWithModal(IPPSModal modal) {
      string o = string.Empty;

      if (this._ConvertBlockKeysCommitModals) {
        if (modal.Changed && modal.Enabled) { // Replace it with modal value
          o = modal.GetString();
        }

        modal.Changed = false;
      }
      else {
        if (modal.Enabled)
          o = modal.GetString(true);
      }

      return o;
    }

    /// <summary>
    /// Returns true when the needle was present. An enabled, changed modal replaces every
    /// occurrence; otherwise the occurrences are deleted, together with a trailing '#' when that
    /// form is present. Changed is cleared whenever the needle was found.
    /// </summary>
    public bool ReplaceWithModalOld(string needle, ref string haystack, IPPSModal modal) {
      if (haystack == string.Empty) return false;

      if (haystack.Contains(needle)) {
        if (modal.Changed && modal.Enabled) {// Replace it with modal value
          haystack = haystack.Replace(needle, modal.GetString());
        }
        else if (haystack.Contains(needle + "#")) {// Omit
          haystack = haystack.Replace(needle + "#", string.Empty);
        }
        else { // Mark for deletion
          haystack = haystack.Replace(needle, string.Empty);
        }

        modal.Changed = false;
        return true;
      }

      return false;
    }
    #endregion
    #region Machine Controls

    /// <summary>
    /// Set the current tool number and tool length offset
    /// </summary>
    /// <param name="ToolNumber"></param>
    public void SetTNumber(int ToolNumber) {
      // "00" pads to two digits (5 → "05") and "0" does not (5 → "5"). Numbers above 99 print in
      // full either way.
      if (this.TC2DigitFormat) {
        this.ReplacementList["<TOOL_NUMBER>"] = ToolNumber.ToString("00");
      }
      else {
        this.ReplacementList["<TOOL_NUMBER>"] = ToolNumber.ToString("0");
      }
    }

    /// <summary>
    /// Set the current GCode (i.e. command used, such as 'G00') and set its modal value
    /// </summary>
    /// <param name="GCode"></param>
    public void SetGCode(string GCode) {
      // The value goes to the G-code modal, which ReplaceWithModal later writes in place of
      // OMIT_LINE markers.
      this.mdlGCode.SetNextValue(GCode);
    }

    /// <summary>
    /// Set the current spindle speed and set its modal value
    /// </summary>
    /// <param name="speed"></param>
    /// <param name="alreadyScaled"></param>
    public void SetSpindleSpeed(double speed, bool alreadyScaled) {
      // Only a different value is pushed, so repeating the current speed leaves the modal
      // untouched.
      if (this.mdlSpindle.Next != speed)
        this.mdlSpindle.SetNextValue(speed, alreadyScaled);
    }

    /// <summary>
    /// Set the current feedrate and set its modal value
    /// </summary>
    /// <param name="feedrate"></param>
    public void SetFeedrateXY(double feedrate) {
      this.SetFeedrateXY(feedrate, false);
    }

    /// <summary>
    /// Set the current feedrate with a ratio and set its modal value
    /// </summary>
    /// <param name="feedrate"></param>
    /// <param name="alreadyScaled"></param>
    public void SetFeedrateXY(double feedrate, bool alreadyScaled) {
      // Also pushes when the modal is in Z mode, so switching from plunge feed to XY feed sends
      // the value again even when the number is equal.
      if (this.mdlFeedrate.Next != feedrate || this.mdlFeedrate.CoordType == ModalNumberType.FeedrateZ) {
        this.mdlFeedrate.SetModalType(ModalNumberType.Feedrate);
        this.mdlFeedrate.SetNextValue(feedrate, alreadyScaled);
      }
    }

    /// <summary>
    /// Set the current z-axis feed rate and set its modal value
    /// </summary>
    /// <param name="feedrate"></param>
    public void SetFeedrateZ(double feedrate) {
      this.SetFeedrateZ(feedrate, false);
    }

    /// <summary>
    /// Set the current z-axis feed rate and set its modal value
    /// </summary>
    /// <param name="feedrate"></param>
    /// <param name="alreadyScaled"></param>
    public void SetFeedrateZ(double feedrate, bool alreadyScaled) {
      // Mirror of SetFeedrateXY: a switch out of XY mode forces the value through in Z mode.
      if (this.mdlFeedrate.Next != feedrate || this.mdlFeedrate.CoordType == ModalNumberType.Feedrate) {
        this.mdlFeedrate.SetModalType(ModalNumberType.FeedrateZ);
        this.mdlFeedrate.SetNextValue(feedrate, alreadyScaled);
      }
    }

    /// <summary>
    /// Set the current position values to the given positions
    /// </summary>
    /// <param name="XYZ"></param>
    public void SetPrevXYZ(DPoint3D XYZ) {
      SetPrevXYZ(XYZ.X, XYZ.Y, XYZ.Z);
    }

    /// <summary>
    /// Set the current position values to the last position values
    /// </summary>
    public void SetPrevXYZ() {
      // All arguments are null, so the last position becomes the current next position.
      SetPrevXYZ(null, null, null, false);
    }

    /// <summary>
    /// Set the current position values to the last position values
    /// </summary>
    /// <param name="X"></param>
    /// <param name="Y"></param>
    /// <param name="Z"></param>
    public void SetPrevXYZ(double? X, double? Y, double? Z) {
      SetPrevXYZ(X, Y, Z, false);
    }

    /// <summary>
    /// Set the current position values to the last position values
    /// </summary>
    /// <param name="X"></param>
    /// <param name="Y"></param>
    /// <param name="Z"></param>
    public void SetPrevXYZ(double? X, double? Y, double? Z, bool alreadyScaled) {
      // Nulls are replaced by the next-position values only in unscaled calls. With alreadyScaled,
      // a null goes to the modal as given.
      if (!alreadyScaled) {
        if (!X.HasValue)
          X = this.mdlNextX.Next;

        if (!Y.HasValue)
          Y = this.mdlNextY.Next;

        if (!Z.HasValue)
          Z = this.mdlNextZ.Next;
      }

      // The arc I, J and K modals use these last-position modals as their reference.
      this.mdlLastX.SetNextValue(X, alreadyScaled);
      this.mdlLastY.SetNextValue(Y, alreadyScaled);
      this.mdlLastZ.SetNextValue(Z, alreadyScaled);
    }

    /// <summary>
    /// Set the next position values to the given positions
    /// </summary>
    /// <param name="XYZ"></param>
    public void SetNextXYZ(DPoint3D XYZ) {
      SetNextXYZ(XYZ.X, XYZ.Y, XYZ.Z, false);
    }

    /// <summary>
    /// Set the next position values to the given positions
    /// </summary>
    /// <param name="X"></param>
    /// <param name="Y"></param>
    /// <param name="Z"></param>
    public void SetNextXYZ(double? X, double? Y, double? Z) {
      SetNextXYZ(X, Y, Z, false);
    }

    /// <summary>
    /// Set the next position values to the given positions
    /// </summary>
    /// <param name="X"></param>
    /// <param name="Y"></param>
    /// <param name="Z"></param>
    public void SetNextXYZ(double? X, double? Y, double? Z, bool alreadyScaled) {
      // Nulls are passed straight to the modals.
      this.mdlNextX.SetNextValue(X, alreadyScaled);
      this.mdlNextY.SetNextValue(Y, alreadyScaled);
      this.mdlNextZ.SetNextValue(Z, alreadyScaled);
    }

    /// <summary>
    /// Set the next arc values to the values given
    /// </summary>
    /// <param name="I">The Relative I-axis from the arc's center</param>
    /// <param name="J">The Relative J-axis from the arc's center</param>
    /// <param name="K">The Relative K-axis from the arc's center</param>
    /// <param name="R">The arc's radius</param>
    /// <param name="B">The direction of rotation (+/-)</param>
    public void SetNextIJKRB(double? I, double? J, double? K, double? R, double? B) {
      this.SetNextIJKRB(I, J, K, R, B, false);
    }

    /// <summary>
    /// Set the next arc values to the values given
    /// </summary>
    /// <param name="I">The Relative I-axis from the arc's center</param>
    /// <param name="J">The Relative J-axis from the arc's center</param>
    /// <param name="K">The Relative K-axis from the arc's center</param>
    /// <param name="R">The arc's radius</param>
    /// <param name="B">The direction of rotation (+/-)</param>
    public void SetNextIJKRB(double? I, double? J, double? K, double? R, double? B, bool alreadyScaled) {
      // All five arc modals are set, including the ones AllocateModals disabled for the chosen
      // ArcFormat.
      this.mdlArcI.SetNextValue(I, alreadyScaled);
      this.mdlArcJ.SetNextValue(J, alreadyScaled);
      this.mdlArcK.SetNextValue(K, alreadyScaled);
      this.mdlArcR.SetNextValue(R, alreadyScaled);
      this.mdlArcB.SetNextValue(B, alreadyScaled);
    }
    #endregion
    #region Setup Environment

    /// <summary>
    /// Publishes the material's name, thickness, width and height, converted to output units and
    /// formatted with the motion decimals, then recomputes the origin offsets. The material must
    /// not be null.
    /// </summary>
    public void SetCurrentMaterial(Material Material) {
      this.currentMaterial = Material;
      this.ReplacementList["<MATERIAL_NAME>"] = Material.Name;
      this.ReplacementList["<MATERIAL_THICK>"] = ValToString(mmToOutput(Material.Thickness), this.MotionCoordTrailingZ, this.MotionCoordMaxDecimal);
      this.ReplacementList["<MATERIAL_WIDTH>"] = ValToString(mmToOutput(Material.Width), this.MotionCoordTrailingZ, this.MotionCoordMaxDecimal);
      this.ReplacementList["<MATERIAL_HEIGHT>"] = ValToString(mmToOutput(Material.Height), this.MotionCoordTrailingZ, this.MotionCoordMaxDecimal);
      this.RecalculateOffsets();
    }

    public void SetToolParameters(object ToolObject) {
      this.currentTool = ToolObject;
      // Replaced rather than cleared, so <SP_...> lookups see only the new tool.
      this.ReplaceKeyMatchToValue = new Dictionary<string, string>();

      PropertyInfo[] propertyInfos = this.currentTool.GetType().GetProperties();
      foreach (PropertyInfo pi in propertyInfos) {
        string key = pi.Name;
        if (key != null) {
          // Upper-cases the name, turns spaces into underscores and drops a trailing parenthesised
          // part, e.g. "ToolDiameter" becomes "TOOLDIAMETER". Two names that normalise to the same
          // key make Add throw.
          key = key.ToUpper().Replace(' ', '_');
          key = Regex.Replace(key, @"\(.*\)$", string.Empty);
          this.ReplaceKeyMatchToValue.Add(key, pi.Name);
        }
      }

      // Enabled spindle speed based on tool parameters if parameter exists
      object o = ToolParameter.GetPropertyValue(this.currentTool, ToolParameter.SpindleSpeed.Name, typeof(double));
      // The spindle modal is enabled only when the lookup returns a double. Otherwise it is
      // disabled and spindle tokens render empty.
      if (o != null && o is double) {
        this.mdlSpindle.Enabled = true;
        this.SetSpindleSpeed((double)o, false);
      }
      else
        this.mdlSpindle.Enabled = false;
    }

    public void SetNestBounds(Bounds bounds) {
      // A null bounds leaves the nest entries at their previous values.
      if (bounds != null) {
        this.ReplacementList["<NEST_WIDTH>"] = ValToString(mmToOutput(bounds.Width), this.MotionCoordTrailingZ, this.MotionCoordMaxDecimal);
        this.ReplacementList["<NEST_HEIGHT>"] = ValToString(mmToOutput(bounds.Height), this.MotionCoordTrailingZ, this.MotionCoordMaxDecimal);
        this.ReplacementList["<NEST_X_MAX>"] = ValToString(mmToOutput(bounds.XMax), this.MotionCoordTrailingZ, this.MotionCoordMaxDecimal);
        this.ReplacementList["<NEST_X_MIN>"] = ValToString(mmToOutput(bounds.XMin), this.MotionCoordTrailingZ, this.MotionCoordMaxDecimal);
        this.ReplacementList["<NEST_Y_MAX>"] = ValToString(mmToOutput(bounds.YMax), this.MotionCoordTrailingZ, this.MotionCoordMaxDecimal);
        this.ReplacementList["<NEST_Y_MIN>"] = ValToString(mmToOutput(bounds.YMin), this.MotionCoordTrailingZ, this.MotionCoordMaxDecimal);
      }
    }

    /// <summary>
    /// Each axis of the next, last and arc-centre modals gets the same origin shift plus user
    /// offset. For example, CenterTop on a 1000 x 500 sheet with OffsetX 5 gives X -495 and Y -250.
    /// </summary>
    void RecalculateOffsets() {
      // Set offset to the proper selection
      DPoint3D offset = getOffsetFromOrigin(this.CoordinateOrigin, this.currentMaterial);

      this.mdlNextX.Offset = offset.X + this.OffsetX;
      this.mdlNextY.Offset = offset.Y + this.OffsetY;
      this.mdlNextZ.Offset = offset.Z + this.OffsetZ;

      this.mdlArcI.Offset = offset.X + this.OffsetX;
      this.mdlArcJ.Offset = offset.Y + this.OffsetY;
      this.mdlArcK.Offset = offset.Z + this.OffsetZ;

      this.mdlLastX.Offset = offset.X + this.OffsetX;
      this.mdlLastY.Offset = offset.Y + this.OffsetY;
      this.mdlLastZ.Offset = offset.Z + this.OffsetZ;

      if (this.CutThroughLimited) {
        this.mdlNextZ.Min = -(this.currentMaterial.Thickness + this.CutThroughMax);
        this.mdlArcK.Min = -(this.currentMaterial.Thickness + this.CutThroughMax);
      }
    }

    /// <summary>
    /// The shift moves the chosen point of the material to zero. North origins subtract the full
    /// height, East origins subtract the full width, centres subtract half of each, and Bottom
    /// origins add the thickness in Z. SWTop and any unlisted value give DPoint3D.Empty.
    /// </summary>
    DPoint3D getOffsetFromOrigin(CoordinateOrigin origin, Material Material) {
      switch (origin) {
        default:
          return DPoint3D.Empty;
        case CoordinateOrigin.CenterBottom:
          return new DPoint3D(-Material.Width / 2.0, -Material.Height / 2.0, Material.Thickness);
        case CoordinateOrigin.CenterTop:
          return new DPoint3D(-Material.Width / 2.0, -Material.Height / 2.0, 0);
        case CoordinateOrigin.NEBottom:
          return new DPoint3D(-Material.Width, -Material.Height, Material.Thickness);
        case CoordinateOrigin.NETop:
          return new DPoint3D(-Material.Width, -Material.Height, 0);
        case CoordinateOrigin.NWBottom:
          return new DPoint3D(0, -Material.Height, Material.Thickness);
        case CoordinateOrigin.NWTop:
          return new DPoint3D(0, -Material.Height, 0);
        case CoordinateOrigin.SEBottom:
          return new DPoint3D(-Material.Width, 0, Material.Thickness);
        case CoordinateOrigin.SETop:
          return new DPoint3D(-Material.Width, 0, 0);
        case CoordinateOrigin.SWBottom:
          return new DPoint3D(0, 0, Material.Thickness);
        case CoordinateOrigin.SWTop:
          return DPoint3D.Empty;
      }
    }
    #endregion

    /// <summary>
    /// The plus sign also goes on zero. Trailing zeros: 1.5 with 3 decimals gives "1.500" when
    /// shown and "1.5" when not. Zero or negative decimals round to a whole number. The decimal
    /// separator is always a dot (invariant culture), whatever the user's culture, as a controller
    /// reads it.
    /// </summary>
    public string ValToString(double val, bool showTrailingZ, int decimalPlaces) {
      // The plus sign is added only when BlockOutputPlusSign is set.
      string RadNeg = string.Empty;

      if (this.BlockOutputPlusSign)
        if (val >= 0)
          RadNeg = "+";

      if (decimalPlaces > 0) {
        if (showTrailingZ)
          return RadNeg + val.ToString("0." + new string('0', decimalPlaces), CultureInfo.InvariantCulture);
        else
          return RadNeg + val.ToString("0." + new string('#', decimalPlaces), CultureInfo.InvariantCulture);
      }

      return RadNeg + val.ToString("0", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// This code generates a dictionary that is used in replacing tokens with output strings.
    /// </summary>
    /// <returns></returns>
    public Dictionary<string, string> GenerateReplacementList() {
      // Builds a fresh dictionary from the current settings, stores it as the live list, then
      // layers the global variables on top. Keys come in three styles: bare names, [BRACKETED] and
      // <ANGLED>. ConvertBlockKeysToValues looks up whole <...> tokens, while
      // ConvertBlockKeysToValuesOld replaces any key as plain text.
      PostProcessorSettings settings = this;
      Dictionary<string, string> ret = new Dictionary<string, string>();
      #region Basic Replacements

      // Add throws on a repeated key, so each key may appear only once in this list.
      ret.Add("OMIT_LINE", string.Empty);

      ret.Add("X_POSITION", AxisX + "0");
      ret.Add("Y_POSITION", AxisY + "0");
      ret.Add("Z_POSITION", AxisZ + "0");

      ret.Add("I_RELATIVE_MIN", ArcI + "0");
      ret.Add("J_RELATIVE_MIN", ArcJ + "0");
      ret.Add("K_RELATIVE_MIN", ArcK + "0");
      ret.Add("R_RADIUS_MIN", ArcR + "0");

      ret.Add("BRAD_RELATIVE_MIN", "0");
      ret.Add("X_OUT_RELATIVE_MIN", "0");
      ret.Add("Y_OUT_RELATIVE_MIN", "0");
      ret.Add("Z_OUT_RELATIVE_MIN", "0");
      ret.Add("F_POS", "0");
      ret.Add("NC_POS", "0");
      ret.Add("NT_POS", "0");
      ret.Add("NI_POS", "0");
      ret.Add("NJ_POS", "0");
      ret.Add("NK_POS", "0");
      ret.Add("NR_POS", "0");
      ret.Add("N_POS", "0");
      ret.Add("Nc_POS", "0");
      ret.Add("Nt_POS", "0");

      ret.Add("[MOTION_SCALE_FACTOR_X]", this.MotionScaleFactorX.ToString(CultureInfo.InvariantCulture));
      ret.Add("[MOTION_SCALE_FACTOR_Y]", this.MotionScaleFactorY.ToString(CultureInfo.InvariantCulture));
      ret.Add("[MOTION_SCALE_FACTOR_Z]", this.MotionScaleFactorZ.ToString(CultureInfo.InvariantCulture));
      ret.Add("[MOTION_OFFSET_X]", this.OffsetX.ToString(CultureInfo.InvariantCulture));
      ret.Add("[MOTION_OFFSET_Y]", this.OffsetY.ToString(CultureInfo.InvariantCulture));
      ret.Add("[MOTION_OFFSET_Z]", this.OffsetZ.ToString(CultureInfo.InvariantCulture));

      ret.Add("[FEED_CODE]", this.FeedCode);
      ret.Add("[F]", "0");
      ret.Add("[FEED_BLOCK]", this.FeedBlock);
      ret.Add("<TOOL_NUMBER>", "0");

      ret.Add("[GCODE_UNITS]", this.GCodeUnits);
      ret.Add("[METRIC_GCODE]", this.MetricGCode);
      ret.Add("[IMPERIAL_GCODE]", this.ImperialGCode);
      ret.Add("[GCODE_MODE]", this.GCodeMode);
      ret.Add("[ABS_GCODE]", this.AbsoluteGCode);
      ret.Add("[INCR_GCODE]", this.IncrementalGCode);

      ret.Add("[TOOL_CHANGE]", this.TCMacro);
      ret.Add("[TOOL_CHANGE_FIRST]", this.TCFirstToolMacro);

      // Several values are templates, such as SpindleBlock or TCMacro, whose own tokens are
      // resolved when a block is converted.
      ret.Add("TOOL_SPINDLE_SPEED", this.SpindleBlock);
      ret.Add("[SPINDLE_CODE]", this.SpindleCode);
      ret.Add("[MIN_SPINDLE_SPEED]", this.SpindleRPMMin.ToString());

      ret.Add("[LINEAR_BLOCK]", this.LinearBlock);
      ret.Add("[ARC_BLOCK]", this.ArcBlockXY);
      ret.Add("[RAPID_BLOCK]", this.RapidBlock);

      ret.Add("[SEQNC_PREFIX]", this.SeqncPrefix);
      ret.Add("[SEQNC_CURRENT_VAL]", this.SeqncStartVal.ToString());

      ret.Add("#", this.Delimiter);
      ret.Add("[PLANEGCODE]", this.GCArcPlaneXY); // default to XY Plane

      ret.Add("<X_RELATIVE_MIN_NOMOD>", "0");
      ret.Add("<NC_POS_NOMOD>", "0");
      ret.Add("<NT_POS_NOMOD>", "[Z_OUT_RELATIVE_MIN_NOMOD]");

      ret.Add("<NI_POS_NOMOD>", "[I_OUT_RELATIVE_MIN_NOMOD]");
      ret.Add("<NJ_POS_NOMOD>", "0");
      ret.Add("<NK_POS_NOMOD>", "0");
      ret.Add("<NR_POS_NOMOD>", "0");

      ret.Add("<NB_POS_NOMOD>", "0");

      ret.Add("<RESERVED_1>", "0");
      ret.Add("<RESERVED_2>", "0");
      ret.Add("<RESERVED_3>", "0");
      ret.Add("<RESERVED_4>", "0");
      ret.Add("<RESERVED_5>", "0");

      ret.Add("<MATERIAL_NAME>", string.Empty);
      ret.Add("<MATERIAL_THICK>", "0");
      ret.Add("<MATERIAL_WIDTH>", "0");
      ret.Add("<MATERIAL_HEIGHT>", "0");
      ret.Add("<NEST_WIDTH>", "0");
      ret.Add("<NEST_HEIGHT>", "0");
      ret.Add("<NEST_X_MAX>", "0");
      ret.Add("<NEST_X_MIN>", "0");
      ret.Add("<NEST_Y_MAX>", "0");
      ret.Add("<NEST_Y_MIN>", "0");

      ret.Add("<PROGRAM_FILENAME>", "Output");
      ret.Add("<PGM_NAME>", "Program" + OutputFileExt);
      ret.Add("<PGM_NAME_NO_EXT>", "Program");
      ret.Add("<COMNT_START_CHAR>", ComntStartChar);
      ret.Add("<COMNT_END_CHAR>", ComntEndChar);
      ret.Add("<READ_START_CHAR>", FileStartReadChar);
      ret.Add("<READ_STOP_CHAR>", FileStopReadChar);


      // Tacking on time class-----------
      ret.Add("<DATETIME:DAY>", DateTime.Now.Day.ToString());
      // Date and time values are captured when the list is generated, each through its own
      // DateTime.Now read.
      ret.Add("<DATETIME:MONTH>", DateTime.Now.Month.ToString());
      ret.Add("<DATETIME:YEAR>", DateTime.Now.Year.ToString());
      ret.Add("<DATETIME:HOUR>", DateTime.Now.Hour.ToString());
      ret.Add("<DATETIME:MINUTE>", DateTime.Now.Minute.ToString());
      ret.Add("<DATETIME:SECOND>", DateTime.Now.Second.ToString());
      ret.Add("<DATETIME:DAYWEEK>", DateTime.Now.DayOfWeek.ToString());
      // Ordinal suffix of the day: 1, 21 and 31 give "st", 2 and 22 give "nd", 3 and 23 give "rd",
      // and 11 to 13 and all other days give "th".
      ret.Add("<DATETIME:DAYSUFFIX>", DateTime.Now.Day == 1 ||
                                   DateTime.Now.Day == 31 ||
                                   DateTime.Now.Day == 21 ? "st" :
                                   DateTime.Now.Day == 2 ||
                                   DateTime.Now.Day == 22 ? "nd" :
                                   DateTime.Now.Day == 3 ||
                                   DateTime.Now.Day == 23 ? "rd" :
                                   DateTime.Now.Day == 11 ||
                                   DateTime.Now.Day == 12 ||
                                   DateTime.Now.Day == 13 ? "th" :
                                   DateTime.Now.Day % 10 == 1 ? "st" :
                                   DateTime.Now.Day % 10 == 2 ? "nd" :
                                   DateTime.Now.Day % 10 == 3 ? "rd" :
                                   "th");
      // The "G" format follows the current culture.
      ret.Add("<DATETIME:SHORT>", DateTime.Now.ToString("G"));
      #endregion

      // Assigned before the merge so that a variable can overwrite a built-in entry; a variable
      // named MATERIAL_NAME replaces "<MATERIAL_NAME>".
      settings._ReplacementList = ret;

      foreach (PostProcessorVariable var in this.GlobalVariableDefinitions) {
        if (var.Name != null) {
          var key = "<" + var.Name + ">";
          if (_ReplacementList.ContainsKey(key))
            _ReplacementList[key] = var.Value;
          else
            _ReplacementList.Add(key, var.Value);
        }
      }

      return _ReplacementList;
    }

    public string GCodeUnits {
      get { return UseImperial ? ImperialGCode : MetricGCode; }
    }

    public string GCodeMode {
      get { return !UseAbsolute ? IncrementalGCode : AbsoluteGCode; }
    }

    /// <summary>
    /// Block delimiter
    /// </summary>
    public string Delimiter {
      // An empty result leaves the delimiter-collapsing steps in both converters with nothing to
      // change.
      get {
        if (BlockDelimiterIndex == BlockDelimiterEnum.Space)
          return " ";
        else if (BlockDelimiterIndex == BlockDelimiterEnum.Tabs)
          return "\t";
        else if (BlockDelimiterIndex == BlockDelimiterEnum.UserDef)
          return BlockDelimiterDefined;
        else
          return string.Empty;
      }
    }

    [XmlIgnore]
    public string CurrentFilename {
      get {
        // Joins the directory and file name, e.g. "Output", the separator and "Program.nc" with
        // the defaults.
        return ReplacementList["<PROGRAM_FILENAME>"] + Path.DirectorySeparatorChar + ReplacementList["<PGM_NAME>"];
      }
      set
      {
        // Empty text is ignored. Any exception from the Path calls is swallowed, which can leave
        // the entries partly updated.
        if (value != string.Empty) {
          try {
            LastFilename = value;
            ReplacementList["<PROGRAM_FILENAME>"] = Path.GetDirectoryName(value);
            ReplacementList["<PGM_NAME>"] = Path.GetFileName(value);
            ReplacementList["<PGM_NAME_NO_EXT>"] = Path.GetFileNameWithoutExtension(value);
          }
          catch {
          }
        }
      }
    }

    public string NextFilename() {
      return NextFilename(0);
    }

    public string NextFilename(int Offset) {
      // Returns null when incremental numbering is disabled.
      if (IncFileEnabled) {
        // Negative results clamp to 0. Past IncFileEnd the counter wraps: with start 1, end 999
        // and current 999, offset 1 gives 1000, then min(999, 1000 - 999 + 1) = 2. With prefix "P"
        // and 3 leading zeros that yields "P002".
        int nextInc = Math.Max(0, IncFileCurrent + Offset);
        if (nextInc > IncFileEnd)
          nextInc = Math.Min(IncFileEnd, nextInc - IncFileEnd + IncFileStart);

        return IncFilePrefix +
               nextInc.ToString(new string('0', IncFileLeadingZ)) +
               IncFilePostfix;
      }
      else
        return null;

    }
            
    /// <summary>
    /// Output stays in millimetres unless UseImperial is set, in which case Units converts to the
    /// inch unit type. OutputTomm is the inverse.
    /// </summary>
    public double mmToOutput(double mm) {
      if (this.UseImperial)
        return Units.fromMM(mm, UnitType.InchFractional);
      else
        return mm;
    }

    public double OutputTomm(double units) {
      if (this.UseImperial)
        return Units.toMM(units, UnitType.InchFractional);
      else
        return units;
    }

    /// <summary>
    /// Copies through an XmlSerializer round trip in memory, so only serialized members carry over.
    /// The copy gets fresh modals and rebuilds its replacement list on first access, while the
    /// tool, the material and readSettings stay unset.
    /// </summary>
    public PostProcessorSettings DeepClone() {
      if (!typeof(PostProcessorSettings).IsSerializable) {
        throw new ArgumentException("The type must be serializable.", "source");
      }
      
      XmlSerializer serializer = new XmlSerializer(typeof(PostProcessorSettings));
      using (Stream stream = new MemoryStream()) {
        serializer.Serialize(stream, this);
        stream.Seek(0, SeekOrigin.Begin);

        var copy = (PostProcessorSettings)serializer.Deserialize(stream);
        copy.AllocateModals();
        return copy;
      }
    }
  }
}
