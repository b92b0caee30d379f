/*
 * Holds the settings of a post processor that turns toolpath moves into G-code text blocks. It
 * loads them from an XML .tspost file or imports them from a line-based .vpp file, and saves them
 * back as .tspost. Block templates contain %KEY% tokens, and ConvertBlockKeysToValues replaces
 * each one either with the output of a modal value object (positions, arc centres, feedrate,
 * spindle, G code) or with an entry of a lazily built replacement dictionary, converting again
 * while tokens remain. Callers push state in through the Set methods (next and previous XYZ, arc
 * values, feedrate, spindle, tool number, material, nest bounds, file name) before converting each
 * block. The modal objects are not serialized, so CreateModals must run after every load or clone
 * before any Set or convert call; FromFile, DeepClone and ResetTempVariables all call it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.ComponentModel;
using System.Reflection;
using System.Globalization;
using CaldaRen;
using System.Xml.Serialization;
using CydeDor;
using SettingsData;

namespace ArtManagedLibrary
{
    /// <summary>
    /// Marked [Serializable] so DeepClone can copy it with DataContractSerializer, which then
    /// copies every instance field, private ones included, except those marked [NonSerialized].
    /// [XmlIgnore] marks the same runtime-only members for XML serialization.
    /// </summary>
    [Serializable()]
    public class PostProcessorSettings
    {
        #region Variables
        const string saveFileExt = ".tspost";
        /// <summary>
        /// Cache of token-to-text pairs. It stays null until ReplacementList is first read, then
        /// holds what GenerateReplacementList built, and the Set methods write into it by key.
        /// </summary>
        private Dictionary<string, string> _ReplacementList = null;

        /// <summary>
        /// Path the settings were loaded from. Save writes back to it, and SaveToFile may rewrite
        /// it to a .tspost path through its ref parameter.
        /// </summary>
        public string OpenedFileName;
        /// <summary>
        /// Raw sections parsed from a .vpp file, keyed by section name and then by setting key.
        /// Values are strings, or string arrays for list entries. Only FromRhinoFile fills it, and
        /// it is kept out of serialization.
        /// </summary>
        [NonSerialized()]
        [XmlIgnore()]
        public Dictionary<string, Dictionary<string, object>> readSettings;

        public string OutputFileExt = ".ncc";
        public bool UseSeqnc = false;
        public string SeqncPrefix = "N";
        public int SeqncIncrement = 1;
        public int SeqncStartVal = 1;
        public bool SeqncShowLeadingZ = false;
        public int SeqncNumDigits = 4;
        /// <summary>
        /// Runtime counter kept out of serialization, so a loaded or cloned instance starts it at
        /// 0.
        /// </summary>
        [NonSerialized()]
        [XmlIgnore()]
        public int SeqncCurrently = 0;
        public PPToolSequenceEvents ToolSeqEvents = new PPToolSequenceEvents();

        /// <summary>
        /// Backing field for UseAbsolute. It is kept as a field so ImportSettings can pass it by
        /// ref, which C# does not allow for a property.
        /// </summary>
        private bool _UseAbsolute = true;
        public bool ComntUseSequence = false;
        public bool UseComnt = true;
        public string ComntStartChar = "<";
        public string ComntEndChar = ">";

        public string AbsoluteGCode = "G90";
        public string IncrementalGCode = "G91";
        public bool UseImperial = false;
        public string ImperialGCode = "G20";
        public string MetricGCode = "G21";
        /// <summary>
        /// Chooses the separator returned by Delimiter. When it is the enum's zero value,
        /// ConvertBlockKeysToValues skips inserting the delimiter before IF, THEN and ELSE.
        /// </summary>
        public BlockDelimiterEnum BlockDelimiterIndex;
        public string BlockDelimiterDefined = string.Empty;
        public string BlockEndChar = string.Empty;
        /// <summary>
        /// CreateModals copies this into mdlGCode.Modal, so a change made afterwards only counts
        /// once CreateModals runs again.
        /// </summary>
        public bool ModalGCode = true;
        public bool ModalCoordinate = false;
        public bool ModalFeedrate = true;
        public bool ModalSpindleSpeed = true;
        public bool BlockOutputPlusSign = false;

        public string GCLinear = "G01";
        public string LinearBlock = "%T% %X% %Y% %Z% %F%";
        public string GCRapid = "G00";
        public string RapidBlock = "%T% %X% %Y% %Z%";

        public bool ArcDoesOutput = true;
        /// <summary>
        /// CreateModals reads this to disable the R modal (IJK) or the I, J and K modals (R); any
        /// other value leaves all five arc modals enabled. A later change needs CreateModals to run
        /// again.
        /// </summary>
        public ArcOutputFormat ArcFormat;
        public PlaneType ArcSwitchPlanes;
        public string ArcI = "I";
        public string ArcJ = "J";
        public string ArcK = "K";
        public string ArcR = "R";
        public bool ArcModal = false;
        public bool ArcSignedRad = false;
        public string GCArcCW = "G02";
        public string GCArcCCW = "G03";
        public string GCArcPlaneXY = "G17";
        public string GCArcPlaneZX = "G18";
        public string GCArcPlaneYZ = "G19";
        public string ArcBlockXY = "%T% %I% %J% %F%";
        public string ArcBlockZX = "%T% %I% %J% %F%";
        public string ArcBlockYZ = "%T% %I% %J% %F%";
        public bool ArcLimitAngle = true;
        public float ArcMaxAngle = 180;
        public ArcCenterType ArcCenterIJK;

        public string GCHelixArcCW = "G02";
        public string GCHelixArcCCW = "G03";
        public string HelixBlockXY = "%T% %X% %Y% %Z% %I% %J% %F%";
        public string HelixBlockZX = "%T% %X% %Y% %Z% %I% %J% %F%";
        public string HelixBlockYZ = "%T% %X% %Y% %Z% %I% %J% %F%";

        public string GCSpiralArcCW = "G02";
        public string GCSpiralArcCCW = "G03";
        public string SpiralBlockXY = "%T% %X% %Y% %Z% %I% %J% %F%";
        public string SpiralBlockZX = "%T% %X% %Y% %Z% %I% %J% %F%";
        public string SpiralBlockYZ = "%T% %X% %Y% %Z% %I% %J% %F%";

        public float MotionScaleFactorX = 1f;
        public float MotionScaleFactorY = 1f;
        public float MotionScaleFactorZ = 1f;
        public int MotionCoordMaxDecimal = 4;
        public bool MotionCoordTrailingZ = false;
        public bool HelixDoesOutput;

        public float OffsetX;
        public float OffsetY;
        public float OffsetZ;
        public bool CutThroughLimited;
        public float CutThroughMax;
        public CoordinateOrigin CoordinateOrigin;

        public string SpindleCode = "M3";
        public string SpindleCWRotation = "M3";
        public string SpindleCCRotation = "M4";
        public string SpindleOffCode = "M5";
        public int SpindleRPMMax = 24000;
        public int SpindleRPMMin;
        public float SpindleRPMScale = 1;
        public string SpindleBlock = "%T% %O% %S%";
        public bool SpindleRPMShowTrailingZ = false;
        public int SpindleRPMMaxDecimals = 0;

        public float SpindleConstSfceSpeed;
        public float SpindleConstRotSpeed;

        public string FeedCode = "F";
        public string FeedUnitsMin = "per min";
        public string FeedUnitsRev = "per rev";
        public float FeedMax = 24000;
        public float FeedMin = 1;
        public float FeedScale = 1;
        public float FeedZScale = 1;
        public string FeedBlock = "%T% %F%";
        public int FeedMaxDecimals;
        public bool FeedTrailingZ = false;
        public bool FeedAngTrailingZ = false;
        public bool FeedPlaceAfterMotCode = false;
        public float FeedAngScale = 1;
        public int FeedAngDecimals = 3;
               
        /// <summary>
        /// Named user values. GenerateReplacementList adds each one as %Name%, overriding a
        /// built-in token of the same name.
        /// </summary>
        public List<PostProcessorVariable> GlobalVariableDefinitions = new List<PostProcessorVariable>();

        public string ProgramStartBlock = string.Empty;
        public string ProgramEndBlock = string.Empty;

        public bool TC2DigitFormat = true;
        public string TCFirstToolMacro = "M6";
        public string TCMacro = "M6";
        public string TCCutterCompLeft = string.Empty;
        public string TCCutterCompRight = string.Empty;
        public string TCCutterCompOff = string.Empty;

        public string AxisX = "A1";
        public string AxisY = "A2";
        public string AxisZ = "A3";
        public string AxisA = "B1";
        public string AxisB = "B2";
        public string AxisC = "B3";
        public string AxisCWRot = "C1";
        public string AxisCCRot = "";
        public float AxisAngleScale = 1;
        public int AxisAngleDecimals = 1;
        public bool AxisAngleTrailingZ = false;
        public string AxisBlock = "%X% %Y% %Z% %A% %B% %C%";
        public string AxisRapidBlock = "%X% %Y% %Z% %A% %B% %C%";

        public string IncFilePrefix = "";
        public string IncFilePostfix = "";
        public int IncFileIncrementBy = 1;
        public int IncFileStart = 1;
        public int IncFileEnd = 999;
        public int IncFileLeadingZ = 3;
        public bool IncFileEnabled = false;
        public bool IncFileEndEnabled = false;
        /// <summary>
        /// Backing field for IncFileCurrent, whose setter wraps values above IncFileEnd.
        /// </summary>
        private int _IncFileCurrent;
        /// <summary>
        /// The CurrentFilename setter sets this to the last non-empty value assigned, even when
        /// splitting that path fails.
        /// </summary>
        public string LastFilename;

        public string FileStartReadChar = "";
        public string FileStopReadChar = "";

        /// <summary>
        /// Modals for the next and previous XYZ positions, arc words, feedrate, spindle and arc
        /// plane. They are not serialized, so they are null after construction, XML loading or
        /// DeepClone until CreateModals builds them.
        /// </summary>
        [NonSerialized()]
        [XmlIgnore()]
        private ModalNumber mdlNextX;
        [NonSerialized()]
        [XmlIgnore()]
        private ModalNumber mdlNextY;
        [NonSerialized()]
        [XmlIgnore()]
        private ModalNumber mdlNextZ;
        [NonSerialized()]
        [XmlIgnore()]
        private ModalNumber mdlPrevX;
        [NonSerialized()]
        [XmlIgnore()]
        private ModalNumber mdlPrevY;
        [NonSerialized()]
        [XmlIgnore()]
        private ModalNumber mdlPrevZ;
        [NonSerialized()]
        [XmlIgnore()]
        private ModalNumber mdlArcI;
        [NonSerialized()]
        [XmlIgnore()]
        private ModalNumber mdlArcJ;
        [NonSerialized()]
        [XmlIgnore()]
        private ModalNumber mdlArcK;
        [NonSerialized()]
        [XmlIgnore()]
        private ModalNumber mdlArcR;
        [NonSerialized()]
        [XmlIgnore()]
        private ModalNumber mdlArcB;
        [NonSerialized()]
        [XmlIgnore()]
        private ModalNumber mdlFeedrate;
        [NonSerialized()]
        [XmlIgnore()]
        private ModalNumber mdlSpindle;
        [NonSerialized()]
        [XmlIgnore()]
        private ModalString mdlArcPlane;
        /// <summary>
        /// Holds the motion G code that replaces %MODALSTART%. Unlike the other modals it is
        /// public, and like them it is not serialized.
        /// </summary>
        [NonSerialized()]
        [XmlIgnore()]
        public ModalString mdlGCode;
        [NonSerialized()]
        [XmlIgnore()]
        private SettingsData.Material currentMaterial;
        /// <summary>
        /// Tool object given to SetToolParameters. CheckCodeToValue reads its properties and output
        /// options by reflection.
        /// </summary>
        [NonSerialized()]
        [XmlIgnore()]
        private object toolObject = null;
        /// <summary>
        /// Maps normalized upper-case property names to the tool's real property names. It is null
        /// until SetToolParameters runs.
        /// </summary>
        [NonSerialized()]
        [XmlIgnore()]
        private IDictionary<string, string> toolPropertyNames = null;

        /// <summary>
        /// Shared by all instances and built on first use by ConvertBlockKeys. It maps older token
        /// names to current ones.
        /// </summary>
        static Dictionary<string, string> OldCodeConversionDictionary;
        #endregion

        /// <summary>
        /// Token table used by block conversion. The first read builds it and later reads return
        /// the same dictionary, so writes through the indexer persist until it is regenerated.
        /// </summary>
        [XmlIgnore()]
        public Dictionary<string, string> ReplacementList
        {
            get { if (this._ReplacementList == null) { this._ReplacementList = GenerateReplacementList(); } return this._ReplacementList; }
        }
        public bool UseAbsolute
        {
            get { return this._UseAbsolute; }
            set { this._UseAbsolute = value; }
        }
        public int IncFileCurrent
        {
            get { return this._IncFileCurrent; }
            // Any value above IncFileEnd is replaced by IncFileStart: with start 1 and end 999,
            // assigning 1000 stores 1. Values below IncFileStart, negatives included, are stored
            // as given.
            set { if (value > this.IncFileEnd) { value = this.IncFileStart; } this._IncFileCurrent = value; }
        }

        #region Methods
        public PostProcessorSettings()
        {
        }

        /// <summary>
        /// Prepares the instance for a new output run. It restores members that carry a
        /// DefaultValueAttribute, regenerates the token table, rebuilds all modals, and seeds them
        /// with the linear G code, zero positions and arc values, and FeedMin as feedrate. Call it
        /// after the settings are final, since the token table and modals copy setting values at
        /// this point.
        /// </summary>
        public void ResetTempVariables()
        {
            // Instance fields of every visibility are scanned, but only those carrying a
            // DefaultValueAttribute are assigned. A member without one keeps its current value.
            FieldInfo[] variables = typeof(PostProcessorSettings).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            foreach (FieldInfo var in variables)
            {
                // the temp properties being reset here are not serialized here so use the default value stored with them
                object[] defVal = var.GetCustomAttributes(typeof(DefaultValueAttribute), false);
                if (defVal.Length > 0)
                {
                    var.SetValue(this, ((DefaultValueAttribute)defVal[0]).Value);
                }
            }

            // Properties get the same treatment. Each one carrying a DefaultValueAttribute must
            // have a setter for SetValue to succeed.
            PropertyInfo[] properties = typeof(PostProcessorSettings).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            foreach (PropertyInfo prop in properties)
            {
                // the temp properties being reset here are not serialized here so use the default value stored with them
                object[] defVal = prop.GetCustomAttributes(typeof(DefaultValueAttribute), false);
                if (defVal.Length > 0)
                {
                    prop.SetValue(this, ((DefaultValueAttribute)defVal[0]).Value, null);
                }
            }

            // Regenerated rather than kept, so file-name, material and nest tokens written by
            // earlier runs return to their defaults and real-time tokens take the current clock.
            this._ReplacementList = this.GenerateReplacementList();
            // The CurrentFilename setter ignores an empty string, so this assignment changes
            // nothing. The file-name tokens keep the defaults just generated.
            this.CurrentFilename = string.Empty;

            // Modals must be rebuilt before the Set calls below, which work on them.
            this.CreateModals();
            this.SetGCode(this.GCLinear);
            this.SetPrevXYZ(0, 0, 0);
            this.SetNextXYZ(0, 0, 0);
            this.SetNextIJKRB(0, 0, 0, 0, 0);
            // Z is set first, then XY. SetFeedrateXY sees the modal typed FeedrateZ and switches
            // it back to Feedrate even though the value is the same, so the run starts in XY feed
            // mode.
            this.SetFeedrateZ(this.FeedMin);
            this.SetFeedrateXY(this.FeedMin);
        }
        /// <summary>
        /// Builds fresh modal objects from the current settings, discarding any pending or
        /// last-output values. FromFile, DeepClone and ResetTempVariables call it because the
        /// modals are not serialized.
        /// </summary>
        private void CreateModals()
        {
            this.mdlNextX = new ModalNumber(this, ModalNumberType.MotionX);
            this.mdlNextY = new ModalNumber(this, ModalNumberType.MotionY);
            this.mdlNextZ = new ModalNumber(this, ModalNumberType.MotionZ);
            this.mdlPrevX = new ModalNumber(this, ModalNumberType.MotionX);
            this.mdlPrevY = new ModalNumber(this, ModalNumberType.MotionY);
            this.mdlPrevZ = new ModalNumber(this, ModalNumberType.MotionZ);
            // Each next-position modal is linked through ShareLastOutput to the previous-position
            // modal of the same axis.
            this.mdlNextX.ShareLastOutput(this.mdlPrevX, true);
            this.mdlNextY.ShareLastOutput(this.mdlPrevY, true);
            this.mdlNextZ.ShareLastOutput(this.mdlPrevZ, true);

            // Arc modals
            this.mdlArcI = new ModalNumber(this, ModalNumberType.ArcI);
            this.mdlArcJ = new ModalNumber(this, ModalNumberType.ArcJ);
            this.mdlArcK = new ModalNumber(this, ModalNumberType.ArcK);
            this.mdlArcR = new ModalNumber(this, ModalNumberType.ArcR);
            this.mdlArcB = new ModalNumber(this, ModalNumberType.ArcB);
            // The arc centre modals I, J and K take the previous X, Y and Z modals as their
            // relativeReference.
            this.mdlArcI.relativeReference = this.mdlPrevX;
            this.mdlArcJ.relativeReference = this.mdlPrevY;
            this.mdlArcK.relativeReference = this.mdlPrevZ;
            if (this.ArcFormat == ArcOutputFormat.IJK)
            {
                this.mdlArcR.Enabled = false;
            }
            else if (this.ArcFormat == ArcOutputFormat.R)
            {
                this.mdlArcI.Enabled = false;
                this.mdlArcJ.Enabled = false;
                this.mdlArcK.Enabled = false;
            }

            // DictionaryKey is set to the same tokens that CheckCodeToValue routes to these two
            // modals through ReplaceWithModal.
            this.mdlSpindle = new ModalNumber(this, ModalNumberType.Spindle);
            this.mdlSpindle.DictionaryKey = "%S0%";
            this.mdlFeedrate = new ModalNumber(this, ModalNumberType.Feedrate);
            this.mdlFeedrate.DictionaryKey = "%F0%";
            // The arc plane starts at the XY plane G code and is always modal.
            this.mdlArcPlane = new ModalString(this);
            this.mdlArcPlane.SetNextValue(this.GCArcPlaneXY);
            this.mdlArcPlane.Modal = true;
            // Only the G-code modal has UpdateLastOnOutput set, and its Modal flag follows
            // ModalGCode.
            this.mdlGCode = new ModalString(this);
            this.mdlGCode.UpdateLastOnOutput = true;
            this.mdlGCode.Modal = this.ModalGCode;
            this.mdlGCode.Enabled = true;
        }
        /// <summary>
        /// Loads settings according to the extension, compared case-insensitively: .tspost through
        /// XML deserialization, .vpp through FromRhinoFile. A missing file throws
        /// FileNotFoundException. After loading, the modals are built and OpenedFileName records
        /// the path, so Save writes back there.
        /// </summary>
        public static PostProcessorSettings FromFile(string PostProcessorFile)
        {
            if (!File.Exists(PostProcessorFile)) { throw new FileNotFoundException("File not found.  Unable to build the Post Processor Settings."); }
            PostProcessorSettings ret = null;

            if (Path.GetExtension(PostProcessorFile).ToLower() == ".tspost")   // XML file
            {
                ret = XmlSerialization.DeserializeObjXml<PostProcessorSettings>(PostProcessorFile);
            }
            else if (Path.GetExtension(PostProcessorFile).ToLower() == ".vpp")   // Rhino file
            {
                ret = PostProcessorSettings.FromRhinoFile(PostProcessorFile);
            }
            // Required after either load path. Neither deserialization nor FromRhinoFile creates
            // the modals, and the Set and convert methods use them.
            ret.CreateModals();
            ret.OpenedFileName = PostProcessorFile;

            return ret;
        }

        #region  ########### OLD vbc: Import settings from an Rhino file

        /// <summary>
        /// Parses the .vpp text format into readSettings and then applies it with ImportSettings.
        /// Each line is section_key-value-text, or section_key-List followed by value lines and a
        /// closing section('key') line. For example, Feed Settings_Gcode-value-F gives section Feed
        /// Settings, key Gcode and value F. Settings absent from the file keep the field
        /// initializers, and no modals are created here.
        /// </summary>
        public static PostProcessorSettings FromRhinoFile(string RhinoFile)
        {
            var lines = File.ReadAllLines(RhinoFile);

            PostProcessorSettings PPS = new PostProcessorSettings();
            PPS.OpenedFileName = RhinoFile;
            PPS.readSettings = new Dictionary<string, Dictionary<string, object>>();

            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];

                // File header lines and blank lines carry no setting.
                if (line.StartsWith("####File:   ")) { continue; }
                if (line == string.Empty) { continue; }

                // The section name ends at the first underscore, so later underscores stay in the
                // key, as in ProgramZero_UseIncrement_Value. A line with no underscore makes
                // IndexOf return -1, and Substring then throws ArgumentOutOfRangeException.
                int cut = line.IndexOf('_');
                string desc = line.Substring(0, cut);
                line = line.Substring(cut + 1);
                string key = line;

                object value = string.Empty;
                // A key ending in -List starts a multi-line value, unless the line also contains
                // -value-, which makes it an ordinary single value.
                if (line.EndsWith("-List") && !line.Contains("-value-"))
                {
                    key = line.Remove(line.LastIndexOf("-List"));
                    List<string> values = new List<string>();
                    // The loop below consumes lines up to the closing section('key') line. When it
                    // breaks, i rests on that line and the outer loop's increment steps past it.
                    // Without a closing line, every remaining line becomes part of the list.
                    i += 1;
                    for (; i < lines.Length; i++)
                    {
                        string lineVal = lines[i];
                        if (lineVal == desc + "('" + key + "')") { break; }
                        if (lineVal == string.Empty) { continue; }
                        values.Add(lineVal);
                    }
                    // Stored as string[]; ImportString joins such arrays with CRLF.
                    value = values.ToArray();
                }
                else
                {
                    // Only the text between the first and second -value- is kept. A line without
                    // -value- leaves split with one element, and split[1] throws
                    // IndexOutOfRangeException.
                    string[] split = System.Text.RegularExpressions.Regex.Split(line, "-value-");
                    key = split[0];
                    value = split[1];
                }

                // A section is created the first time it appears. A key repeated within one
                // section makes Dictionary.Add throw ArgumentException.
                if (!PPS.readSettings.ContainsKey(desc))
                {
                    PPS.readSettings.Add(desc, new Dictionary<string, object>());
                }
                PPS.readSettings[desc].Add(key, value);
            }
            PPS.ImportSettings(PPS.readSettings);

            return PPS;
        }
        /// <summary>
        /// Copies known keys from each recognised section into the fields; absent sections or keys
        /// leave fields unchanged. Each Import helper converts the raw value, so a malformed number
        /// follows that helper's rule. When two keys feed one field, the one imported last decides.
        /// </summary>
        public void ImportSettings(Dictionary<string, Dictionary<string, object>> Settings)
        {
            Dictionary<string, object> tempSettings = null;

            if (Settings.ContainsKey("File Settings"))
            {
                tempSettings = Settings["File Settings"];
                ImportString(ref this.OutputFileExt, "Extension", tempSettings);
                ImportString(ref this.FileStartReadChar, "FileInStartChar", tempSettings);
                ImportString(ref this.FileStopReadChar, "FileInEndChar", tempSettings);
                ImportString(ref this.FileStopReadChar, "FileInEndChar", tempSettings);
                ImportBool(ref this.UseSeqnc, "UseSeqNumbers", tempSettings);
                ImportString(ref this.SeqncPrefix, "SeqNumPrefix", tempSettings);
                ImportInt(ref this.SeqncIncrement, "SeqNumIncBy", tempSettings);
                ImportInt(ref this.SeqncStartVal, "SeqNumStart", tempSettings);
                ImportBool(ref this.SeqncShowLeadingZ, "SeqNumLeadZ", tempSettings);
                ImportInt(ref this.SeqncNumDigits, "SeqNumDigits", tempSettings);
                // The file states the incremental choice, so the flag is inverted: a true value
                // there makes _UseAbsolute false.
                ImportBoolFromFalse(ref this._UseAbsolute, "ProgramZero_UseIncrement_Value", tempSettings);
                ImportString(ref this.AbsoluteGCode, "AbsoluteProgramZero", tempSettings);
                ImportString(ref this.IncrementalGCode, "IncrementalProgramZero", tempSettings);
                // Inverted the same way: a true metric flag makes UseImperial false.
                ImportBoolFromFalse(ref this.UseImperial, "Units_UseMetric_Value", tempSettings);
                ImportString(ref this.ImperialGCode, "ImperialUnitGcode", tempSettings);
                ImportString(ref this.MetricGCode, "MetricUnitGcode", tempSettings);
                ImportBool(ref this.ModalGCode, "Block_UseModalGcode", tempSettings);
                ImportBool(ref this.ModalCoordinate, "Block_UseModalXYZ", tempSettings);
                ImportBool(ref this.ModalFeedrate, "Block_UseModalFeedrate", tempSettings);
                ImportBool(ref this.ModalSpindleSpeed, "Block_UseModalSpindleSpeed", tempSettings);
                // Stored as an integer index and cast to the enum without a range check.
                ImportEnum(ref this.BlockDelimiterIndex, "Block_Delimiter_ListIndex", tempSettings);
                ImportString(ref this.BlockDelimiterDefined, "Block_Delimiter_Value", tempSettings);
                ImportString(ref this.BlockEndChar, "Block_EndChar", tempSettings);
                ImportBool(ref this.BlockOutputPlusSign, "Block_OutputPlusSign", tempSettings);
                ImportBool(ref this.UseComnt, "Comnt_Use", tempSettings);
                ImportString(ref this.ComntStartChar, "Comnt_StartChar", tempSettings);
                ImportString(ref this.ComntEndChar, "Comnt_EndChar", tempSettings);
                ImportBool(ref this.ComntUseSequence, "Comnt_UseSeqNum", tempSettings);
                ImportString(ref this.AxisX, "AxisX", tempSettings);
                ImportString(ref this.AxisY, "AxisY", tempSettings);
                ImportString(ref this.AxisZ, "AxisZ", tempSettings);
            }
            if (Settings.ContainsKey("Modal Motion Settings"))
            {
                tempSettings = Settings["Modal Motion Settings"];
                ImportString(ref this.GCLinear, "Line_GCLinear", tempSettings);
                ImportString(ref this.GCRapid, "Line_GCRapid", tempSettings);
                ImportFloat(ref this.MotionScaleFactorX, "ScaleFactorX", tempSettings);
                ImportFloat(ref this.MotionScaleFactorY, "ScaleFactorY", tempSettings);
                ImportFloat(ref this.MotionScaleFactorZ, "ScaleFactorZ", tempSettings);
                ImportString(ref this.LinearBlock, "Line_Block", tempSettings);
                ImportString(ref this.RapidBlock, "Line_BlockRapid", tempSettings);
                ImportInt(ref this.MotionCoordMaxDecimal, "OutputValueMaxDecimal", tempSettings);
                ImportBool(ref this.MotionCoordTrailingZ, "CoordOutShowTrailingZ", tempSettings);
            }
            if (Settings.ContainsKey("Circular Motion Settings"))
            {
                tempSettings = Settings["Circular Motion Settings"];
                ImportString(ref this.GCArcCW, "ArcGCwise", tempSettings);
                ImportString(ref this.GCArcCCW, "ArcGCcwise", tempSettings);
                ImportString(ref this.GCArcPlaneXY, "Arc_GCPlaneXY", tempSettings);
                ImportString(ref this.GCArcPlaneYZ, "Arc_GCPlaneYZ", tempSettings);
                ImportString(ref this.GCArcPlaneZX, "Arc_GCPlaneZX", tempSettings);
                ImportString(ref this.ArcBlockXY, "Arc_BlockXY", tempSettings);
                ImportString(ref this.ArcBlockZX, "Arc_BlockZX", tempSettings);
                ImportString(ref this.ArcBlockYZ, "Arc_BlockYZ", tempSettings);
                // Arc_ModalIJK is read both as an enum index into ArcCenterIJK and as a flag into
                // ArcModal. Arc_ModalR is applied next, so when it is present it decides ArcModal.
                ImportEnum(ref this.ArcCenterIJK, "Arc_ModalIJK", tempSettings);
                ImportBool(ref this.ArcModal, "Arc_ModalIJK", tempSettings);
                ImportBool(ref this.ArcModal, "Arc_ModalR", tempSettings);
                ImportEnum<ArcOutputFormat>(ref this.ArcFormat, "Arc_FormatType", tempSettings);
                ImportBool(ref this.ArcSignedRad, "Arc_SignedRadiusR", tempSettings);
                ImportEnum<PlaneType>(ref this.ArcSwitchPlanes, "Arc_SwitchPlanes", tempSettings);
                ImportBool(ref this.ArcLimitAngle, "Arc_Limit180to360", tempSettings);
                ImportFloat(ref this.ArcMaxAngle, "Arc_LimitMaxArcAngle", tempSettings);
                ImportString(ref this.ArcI, "Arc_IwordInc", tempSettings);
                ImportString(ref this.ArcJ, "Arc_JwordInc", tempSettings);
                ImportString(ref this.ArcK, "Arc_KwordInc", tempSettings);
                ImportString(ref this.ArcR, "Arc_RwordInc", tempSettings);
            }
            if (Settings.ContainsKey("Helix Motion Settings"))
            {
                tempSettings = Settings["Helix Motion Settings"];
                // The helix and spiral fields read the same Spi_ keys, so both motion types
                // receive identical G codes and blocks from a .vpp file.
                ImportString(ref this.GCHelixArcCW, "Spi_GcodeCW", tempSettings);
                ImportString(ref this.GCHelixArcCCW, "Spi_GcodeCCW", tempSettings);
                ImportString(ref this.GCSpiralArcCW, "Spi_GcodeCW", tempSettings);
                ImportString(ref this.GCSpiralArcCCW, "Spi_GcodeCCW", tempSettings);
                ImportString(ref this.HelixBlockXY, "Spi_BlockXY", tempSettings);
                ImportString(ref this.HelixBlockZX, "Spi_BlockZX", tempSettings);
                ImportString(ref this.HelixBlockYZ, "Spi_BlockYZ", tempSettings);
                ImportString(ref this.SpiralBlockXY, "Spi_BlockXY", tempSettings);
                ImportString(ref this.SpiralBlockZX, "Spi_BlockZX", tempSettings);
                ImportString(ref this.SpiralBlockYZ, "Spi_BlockYZ", tempSettings);
            }
            if (Settings.ContainsKey("Axis Rotation Settings"))
            {
                tempSettings = Settings["Axis Rotation Settings"];
                ImportString(ref this.AxisCWRot, "GcodeCW", tempSettings);
                ImportString(ref this.AxisCCRot, "GcodeCCW", tempSettings);
                ImportString(ref this.AxisA, "XRotationWord", tempSettings);
                ImportString(ref this.AxisB, "YRotationWord", tempSettings);
                ImportString(ref this.AxisC, "ZRotationWord", tempSettings);
                ImportFloat(ref this.AxisAngleScale, "ScaleFactorValue", tempSettings);
                ImportBool(ref this.AxisAngleTrailingZ, "OutputValueTrailingZ", tempSettings);
                ImportInt(ref this.AxisAngleDecimals, "OutputValueMaxDecimal", tempSettings);
                ImportString(ref this.AxisBlock, "Line_Block", tempSettings);
                ImportString(ref this.AxisRapidBlock, "Line_BlockRapid", tempSettings);
            }
            if (Settings.ContainsKey("Spindle/Head Settings"))
            {
                tempSettings = Settings["Spindle/Head Settings"];
                ImportString(ref this.SpindleCode, "Gcode", tempSettings);
                ImportString(ref this.SpindleCWRotation, "GcodeCW", tempSettings);
                ImportString(ref this.SpindleCCRotation, "GcodeCCW", tempSettings);
                ImportString(ref this.SpindleOffCode, "GcodeOff", tempSettings);
                ImportInt(ref this.SpindleRPMMax, "RPMMaximum", tempSettings);
                ImportInt(ref this.SpindleRPMMin, "RPMMinimum", tempSettings);
                ImportFloat(ref this.SpindleRPMScale, "ScaleFactorValue", tempSettings);
                ImportInt(ref this.SpindleRPMMaxDecimals, "OutputValueMaxDecimal", tempSettings);
                ImportString(ref this.SpindleBlock, "Block", tempSettings);
                ImportBool(ref this.SpindleRPMShowTrailingZ, "OutputValueTrailingZ", tempSettings);
                ImportFloat(ref this.SpindleConstSfceSpeed, "ConstantSSValue", tempSettings);
                ImportFloat(ref this.SpindleConstRotSpeed, "ConstantRSValue", tempSettings);
            }
            if (Settings.ContainsKey("Feed Settings"))
            {
                tempSettings = Settings["Feed Settings"];
                ImportString(ref this.FeedCode, "Gcode", tempSettings);
                ImportFloat(ref this.FeedMax, "RPMMaximum", tempSettings);
                ImportFloat(ref this.FeedMin, "RPMMinimum", tempSettings);
                ImportFloat(ref this.FeedScale, "ScaleFactorValue", tempSettings);
                ImportInt(ref this.FeedMaxDecimals, "OutputValueMaxDecimal", tempSettings);
                ImportBool(ref this.FeedTrailingZ, "OutputValueTrailingZ", tempSettings);
                ImportString(ref this.FeedBlock, "Block", tempSettings);
                ImportBool(ref this.FeedPlaceAfterMotCode, "PlaceFeedRateAfterMotionCode", tempSettings);
                ImportFloat(ref this.FeedAngScale, "AngScaleFactorValue", tempSettings);
                ImportBool(ref this.FeedAngTrailingZ, "AngOutputValueTrailingZ", tempSettings);
                ImportInt(ref this.FeedAngDecimals, "AngOutputValueMaxDecimal", tempSettings);
                ImportFloat(ref this.FeedZScale, "ScaleFactorValueZ", tempSettings);
                ImportString(ref this.FeedUnitsMin, "UnitsPerMinute", tempSettings);
                ImportString(ref this.FeedUnitsRev, "UnitsPerRotation", tempSettings);
            }
            // Program start and end each hold one Block key, which may be a list that ImportString
            // joins with CRLF.
            if (Settings.ContainsKey("Program Start"))
            {
                ImportString(ref this.ProgramStartBlock, "Block", Settings["Program Start"]);
            }
            if (Settings.ContainsKey("Program End"))
            {
                ImportString(ref this.ProgramEndBlock, "Block", Settings["Program End"]);
            }
            if (Settings.ContainsKey("Tool Change Settings"))
            {
                tempSettings = Settings["Tool Change Settings"];
                ImportBool(ref this.TC2DigitFormat, "TwoDigitFormat", tempSettings);
                ImportString(ref this.TCFirstToolMacro, "MacroFirstTool", tempSettings);
                ImportString(ref this.TCMacro, "Macro", tempSettings);
                ImportString(ref this.TCCutterCompLeft, "Cutter_Comp_Left", tempSettings);
                ImportString(ref this.TCCutterCompRight, "Cutter_Comp_Right", tempSettings);
                ImportString(ref this.TCCutterCompOff, "Cutter_Comp_Off", tempSettings);
            }
        }
        /// <summary>
        /// Sets prop only when the key exists. A string[] value becomes one CRLF-separated string
        /// and anything else uses ToString. The result then goes through ConvertBlockKeys to rename
        /// older tokens.
        /// </summary>
        private static void ImportString(ref string prop, string key, Dictionary<string, object> settingsSection)
        {
            if (settingsSection.ContainsKey(key))
            {
                object tempVal = settingsSection[key];
                if (tempVal is string[])
                {
                    prop = string.Join("\r\n", (string[])tempVal);
                }
                else
                {
                    prop = tempVal.ToString();
                }
                prop = ConvertBlockKeys(prop.ToString());
            }
        }
        private static string ConvertBlockKeys(string text)
        {
            // Text lacking either a % or a + is returned untouched. Only text with both is renamed
            // and stripped; for example, %INDX%+1 becomes %N%+1.
            if (!text.Contains("%") || !text.Contains("+")) { return text; }
            // Built once and kept in a static field shared by every instance.
            if (OldCodeConversionDictionary == null)
            {
                Dictionary<string, string> conversionDict = new Dictionary<string, string>();
                conversionDict.Add("%INDX%", "%N%");
                conversionDict.Add("%MX%", "%DX%");
                conversionDict.Add("%MY%", "%DY%");
                conversionDict.Add("%MZ%", "%DZ%");
                conversionDict.Add("%RC%", "%COUNT%");
                conversionDict.Add("%FILE%", "%P%");
                OldCodeConversionDictionary = conversionDict;
            }
            foreach (string key in OldCodeConversionDictionary.Keys)
            {
                text = text.Replace(key, OldCodeConversionDictionary[key]);
            }

            if (text.StartsWith("IF %N%"))
            {
                text = text.Remove(0, 21);  // remove description and macro code references
            }
            // Strips a trailing THEN sys(...) ELSE sys(...) clause of exactly this shape when it
            // ends the text.
            text = Regex.Replace(text, @" THEN sys\(90054\*[0-9]+\)? ELSE sys\(90054\*[0-9]+\)?$", string.Empty);
            return text;
        }

        /// <summary>
        /// Parses with double.TryParse in the current culture and truncates toward zero, so 3.7
        /// gives 3 and -2.5 gives -2. Unparseable text leaves prop unchanged.
        /// </summary>
        private static void ImportInt(ref int prop, string key, Dictionary<string, object> settingsSection)
        {
            double val = 0;
            if (settingsSection.ContainsKey(key))
            {
                if (double.TryParse(settingsSection[key].ToString(), out val))
                {
                    prop = (int)val;
                }
            }
        }
        /// <summary>
        /// float.TryParse writes its out argument even when parsing fails. A present but
        /// unparseable value therefore sets prop to 0, unlike ImportInt, which keeps the old value.
        /// </summary>
        private static void ImportFloat(ref float prop, string key, Dictionary<string, object> settingsSection)
        {
            if (settingsSection.ContainsKey(key))
            {
                float.TryParse(settingsSection[key].ToString(), out prop);
            }
        }
        /// <summary>
        /// int.TryParse leaves 0 on failure, so a present but unparseable value, or one with
        /// decimals such as 1.0, selects the enum's zero member. Enum.ToObject does not check the
        /// value, so an out-of-range integer yields an undefined enum value.
        /// </summary>
        private static void ImportEnum<T>(ref T prop, string key, Dictionary<string, object> settingsSection)
        {
            if (settingsSection.ContainsKey(key))
            {
                int val = 0;
                int.TryParse(settingsSection[key].ToString(), out val);
                prop = (T)Enum.ToObject(typeof(T), val);
            }
        }
        /// <summary>
        /// A present key always overwrites prop. Any word StringToBool does not accept, an empty
        /// string included, gives false.
        /// </summary>
        private static void ImportBool(ref bool prop, string key, Dictionary<string, object> settingsSection)
        {
            if (settingsSection.ContainsKey(key))
            {
                prop = StringToBool(settingsSection[key].ToString());
            }
        }
        /// <summary>
        /// Like ImportBool but stores the negation, for keys whose meaning is the opposite of the
        /// field.
        /// </summary>
        private static void ImportBoolFromFalse(ref bool prop, string key, Dictionary<string, object> settingsSection)
        {
            if (settingsSection.ContainsKey(key))
            {
                prop = !StringToBool(settingsSection[key].ToString());
            }
        }
        /// <summary>
        /// Case-insensitive after trimming: " Yes " and "ON" give true, while "no", "0" and any
        /// other text give false.
        /// </summary>
        private static bool StringToBool(string str)
        {
            str = str.ToLower().Trim();
            if (str == "yes" || str == "true" || str == "use" || str == "on" || str == "1")
            {
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Saves to OpenedFileName. Because it is passed by ref, a non-.tspost path is replaced
        /// there by the .tspost path actually written, so settings opened from a .vpp file then
        /// point at their .tspost copy. A null OpenedFileName throws.
        /// </summary>
        public void Save()
        {
            this.SaveToFile(ref this.OpenedFileName);
        }
        public void SaveToFile(ref string FilePath)
        {
            if (FilePath == null) { throw new NullReferenceException("Invalid file path specified."); }
            // Any other extension is swapped for .tspost in the same directory, so dir\mill.vpp
            // becomes dir\mill.tspost.
            if (Path.GetExtension(FilePath).ToLower() != ".tspost")
            {
                FilePath = Path.GetDirectoryName(FilePath) + @"\" + Path.GetFileNameWithoutExtension(FilePath) + ".tspost";
            }
            XmlSerialization.SerializeObjXml(this, FilePath);
        }

        /// <summary>
        /// Preview conversion: modal tokens show their values without clearing the modals' Changed
        /// flags.
        /// </summary>
        public string ConvertBlockKeysToValues(string CodeBlock)
        {
            return this.ConvertBlockKeysToValues(CodeBlock, false);
        }
        /// <summary>
        /// Commit mode of the conversion in progress. ReplaceWithModal reads it, because the regex
        /// callback that reaches ReplaceWithModal has no parameter to carry it.
        /// </summary>
        bool _ConvertBlockKeysCommitModals;
        /// <summary>
        /// Turns a block template into output text. Multi-line input is split and converted line by
        /// line. Otherwise tokens are replaced through CheckCodeToValue, the result is converted
        /// again while tokens remain, runs of blanks collapse to the delimiter, and %MODALSTART%
        /// becomes the G-code modal's output. With commitModals true, modal tokens emit only
        /// changed values and consume the change; with false, nothing is consumed.
        /// </summary>
        public string ConvertBlockKeysToValues(string CodeBlock, bool commitModals)
        {
            this._ConvertBlockKeysCommitModals = commitModals;
            if (CodeBlock.Contains('\r') || CodeBlock.Contains('\n'))
            {
                string ret = string.Empty;
                // The split drops empty lines. A converted line that comes out empty still adds a
                // newline when it follows earlier output, but not when it comes first.
                var lines = CodeBlock.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < lines.Length; i++)
                {
                    string line = lines[i];
                    if (ret != string.Empty)
                    {
                        ret += Environment.NewLine;
                    }
                    ret += this.ConvertBlockKeysToValues(line, commitModals);
                }
                return ret;
            }

            // With a delimiter set, a space before IF, or the first of two spaces before THEN or
            // ELSE, becomes the delimiter. Matching ignores case.
            if (this.BlockDelimiterIndex != 0)
            {
                string delim = this.Delimiter;
                CodeBlock = Regex.Replace(CodeBlock, @" (?=IF| THEN| ELSE)", "" + delim, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            }

            // A token is % followed by letters, digits, dots, hyphens or backslashes and a closing
            // %. Any other character, such as an underscore or colon, stops a match and is left as
            // text.
            string newOut = Regex.Replace(CodeBlock, @"%[a-zA-Z0-9\\\.-]+\%", new MatchEvaluator(CheckCodeToValue));
            // A replacement may itself hold tokens: %BL1% yields LinearBlock, whose %T%, %X% and
            // other tokens this second pass resolves. %MODALSTART% and %BREAK% are removed before
            // the test because CheckCodeToValue returns them unchanged, and leaving them in would
            // recurse without end.
            if (Regex.IsMatch(newOut.Replace("%MODALSTART%", string.Empty).Replace("%BREAK%", string.Empty), @"%[a-zA-Z0-9\\\.-]+\%"))
            {
                newOut = this.ConvertBlockKeysToValues(newOut, commitModals);   // denest keys
            }
            // Tokens that resolve to nothing leave gaps. Two or more spaces or tabs collapse to
            // one delimiter, or vanish when the delimiter is empty; with a space delimiter, G01 X5
            // Y2 becomes G01 X5 Y2. Single spaces are kept.
            newOut = Regex.Replace(newOut, @"[ \t]{2,}", this.Delimiter);
            // A block left with only its marker produced no words, so it yields no line at all
            // rather than a bare G code.
            if (newOut.Trim() == "%MODALSTART%") { return string.Empty; }

            // Done last, so the G-code modal is only evaluated once the rest of the block is known
            // to be non-empty.
            newOut = newOut.Replace("%MODALSTART%", this.ReplaceWithModal(mdlGCode));

            return newOut;
        }
        /// <summary>
        /// Regex callback that resolves one token. Fixed tokens map to modal objects; anything else
        /// is looked up in ReplacementList, then in the tool's properties or output options. An
        /// unknown token returns an empty string and so disappears from the block.
        /// </summary>
        string CheckCodeToValue(Match m)
        {
            string tag = m.Value;
            switch (tag)
            {
                // Returned unchanged so later steps can still see the markers.
                case "%MODALSTART%": return "%MODALSTART%";
                case "%BREAK%": return "%BREAK%";
                // %OX%, %OY% and %OZ% read the next-position modals, while %X%, %Y% and %Z% read
                // the previous-position ones. All of them go through ReplaceWithModal and so
                // honour the commit mode.
                case "%OX%": return this.ReplaceWithModal(mdlNextX);
                case "%OY%": return this.ReplaceWithModal(mdlNextY);
                case "%OZ%": return this.ReplaceWithModal(mdlNextZ);
                case "%I%": return this.ReplaceWithModal(mdlArcI);
                case "%J%": return this.ReplaceWithModal(mdlArcJ);
                case "%K%": return this.ReplaceWithModal(mdlArcK);
                case "%R%": return this.ReplaceWithModal(mdlArcR);
                case "%B%": return this.ReplaceWithModal(mdlArcB);
                case "%X%": return this.ReplaceWithModal(mdlPrevX);
                case "%Y%": return this.ReplaceWithModal(mdlPrevY);
                case "%Z%": return this.ReplaceWithModal(mdlPrevZ);
                // %F% and %S% call GetString directly, bypassing Enabled, Changed and the commit
                // mode, while %F0% and %S0% go through ReplaceWithModal.
                case "%F%": return mdlFeedrate.GetString(true, true, false, false);
                case "%F0%": return this.ReplaceWithModal(mdlFeedrate);
                case "%S0%": return this.ReplaceWithModal(mdlSpindle);
                case "%S%": return this.mdlSpindle.GetString(true, true, false, false);
                // The %D..% tokens also call GetString directly with all four flags set, so they
                // never consume a change. %DB%, %DE% and %DD% read the previous X, Y and Z modals.
                case "%DX%": return mdlNextX.GetString(true, true, true, true);
                case "%DY%": return mdlNextY.GetString(true, true, true, true);
                case "%DZ%": return mdlNextZ.GetString(true, true, true, true);
                case "%DI%": return mdlArcI.GetString(true, true, true, true);
                case "%DJ%": return mdlArcJ.GetString(true, true, true, true);
                case "%DK%": return mdlArcK.GetString(true, true, true, true);
                case "%DR%": return mdlArcR.GetString(true, true, true, true);
                case "%DB%": return mdlPrevX.GetString(true, true, true, true);
                case "%DE%": return mdlPrevY.GetString(true, true, true, true);
                case "%DD%": return mdlPrevZ.GetString(true, true, true, true);
            }

            // Tokens the switch does not handle are looked up here, including file-name, material,
            // nest, real-time and global-variable entries.
            if (this.ReplacementList.ContainsKey(m.Value))
            {
                return this.ReplacementList[m.Value];
            }
            // These branches need SetToolParameters to have run first; before that,
            // toolPropertyNames and toolObject are null.
            if (m.Value.StartsWith("%ToolPropertyValue:"))
            {
                string prop = m.Value.Substring(3, m.Value.Length - 3 - 1);
                if (this.toolPropertyNames.ContainsKey(prop))
                {
                    return (this.toolObject.GetType().GetProperty(toolPropertyNames[prop]).GetValue(this.toolObject, null)).ToString();
                }
            }
            else if (m.Value.StartsWith("%ToolOutputOption:"))
            {
                string opt = m.Value.Substring(3, m.Value.Length - 3 - 1);
                OutputOptionsModeList obj = OutputOption.GetToolOutputOptionModes(this.toolObject);
                if (obj != null)
                {
                    OutputOptionsMode optm = obj.Find(opt);
                    if (optm != null)
                    {
                        return optm.Mode;
                    }
                }
            }
            else if (m.Value.StartsWith(@"%\r\n"))
            {
                return string.Empty;
            }
            return string.Empty;
        }
        /// <summary>
        /// Alternative conversion that works by plain string replacement. It makes up to three
        /// passes, each of which commits the modal tokens it finds, drops bare G codes and then
        /// applies ReplacementList, and it stops early when a pass changes nothing.
        /// </summary>
        public string ConvertBlockKeysToValuesOld(string CodeBlock)
        {
            if (this.BlockDelimiterIndex != 0)
            {
                string delim = this.Delimiter;
                CodeBlock = System.Text.RegularExpressions.Regex.Replace(CodeBlock, @" (?=IF| THEN| ELSE)", "" + delim, System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Singleline);
            }
            string Output = CodeBlock;
            for (int i = 0; i < 3; i++)
            {
                // Text lacking either % or + leaves the loop at once, skipping all token
                // replacement.
                if (!Output.Contains("%") || !Output.Contains("+"))
                {
                    break;
                }

                string newOut = Output;   // Temporary, test string

                // Replace modals and increments
                bool anyFound = false;
                // Each call clears the modal's Changed flag when its token is present, so
                // converting twice with the same modal state emits the values only the first time.
                anyFound |= ReplaceWithModalOld("%OX%", ref newOut, this.mdlNextX);
                anyFound |= ReplaceWithModalOld("%OY%", ref newOut, this.mdlNextY);
                anyFound |= ReplaceWithModalOld("%OZ%", ref newOut, this.mdlNextZ);
                anyFound |= ReplaceWithModalOld("%X%", ref newOut, this.mdlPrevX);
                anyFound |= ReplaceWithModalOld("%Y%", ref newOut, this.mdlPrevY);
                anyFound |= ReplaceWithModalOld("%Z%", ref newOut, this.mdlPrevZ);
                anyFound |= ReplaceWithModalOld("%I%", ref newOut, this.mdlArcI);
                anyFound |= ReplaceWithModalOld("%J%", ref newOut, this.mdlArcJ);
                anyFound |= ReplaceWithModalOld("%K%", ref newOut, this.mdlArcK);
                anyFound |= ReplaceWithModalOld("%R%", ref newOut, this.mdlArcR);
                anyFound |= ReplaceWithModalOld("%B%", ref newOut, this.mdlArcB);
                anyFound |= ReplaceWithModalOld("%S%", ref newOut, this.mdlSpindle);
                anyFound |= ReplaceWithModalOld("%F%", ref newOut, this.mdlFeedrate);
                anyFound |= ReplaceWithModalOld("%APLANEXY%", ref newOut, this.mdlArcPlane);
                if (newOut.Trim() == "%MODALSTART%")
                {
                    return string.Empty;
                }
                if (newOut.Contains("%MODALSTART%"))
                {
                    this.ReplaceWithModalOld("%MODALSTART%", ref newOut, this.mdlGCode);
                }
                // Removes the pending G code wherever CRLF directly follows it, then from the end
                // of the text, so a line holding nothing but that code disappears.
                while (newOut.Contains(this.mdlGCode.Next + "\r\n"))
                {
                    newOut = newOut.Replace(this.mdlGCode.Next + "\r\n", string.Empty);
                }
                while (newOut.EndsWith(this.mdlGCode.Next))
                {
                    newOut = newOut.Substring(0, newOut.LastIndexOf(this.mdlGCode.Next)).Trim();
                }
                if (newOut == string.Empty) { return string.Empty; }

                foreach (string repKey in this.ReplacementList.Keys)
                {
                    newOut = newOut.Replace(repKey, this.ReplacementList[repKey]);
                }

                // A pass that changes nothing ends the loop. Otherwise at most three passes run,
                // so tokens nested deeper than that stay in the text.
                if (newOut == Output)
                {
                    Output = newOut;
                    break;  // No more to replace
                }
                Output = newOut;
            }
            // Collapses doubled delimiters twice. With a space delimiter, runs of up to four
            // spaces end as one: four become two, then one.
            if (this.Delimiter != string.Empty)
            {
                Output = Output.Replace(this.Delimiter + this.Delimiter, this.Delimiter).Replace(this.Delimiter + this.Delimiter, this.Delimiter);
            }
            return Output;
        }

        /// <summary>
        /// In commit mode, emits the modal's value only when it is enabled and changed, and clears
        /// Changed in every case, so the next block omits an unchanged value. In preview mode, an
        /// enabled modal always shows GetString(true) and Changed is left alone. A disabled modal
        /// gives an empty string either way.
        /// </summary>
        public string ReplaceWithModal(IPPSModal modal)
        {
            string add = string.Empty;
            if (this._ConvertBlockKeysCommitModals)
            {
                if (modal.Changed && modal.Enabled)
                {
                    add = modal.GetString();
                }
                // Cleared even for a disabled modal, so a change made while it was disabled is not
                // emitted once it is enabled again.
                modal.Changed = false;
            }
            else if (modal.Enabled)
            {
                add = modal.GetString(true);
            }
            return add;
        }
        /// <summary>
        /// Replaces every occurrence of needle with the modal's output when the modal is changed
        /// and enabled; otherwise removes it. Returns whether needle was present, and only then is
        /// Changed cleared.
        /// </summary>
        public bool ReplaceWithModalOld(string needle, ref string haystack, IPPSModal modal)
        {
            if (haystack == string.Empty) { return false; }
            if (haystack.Contains(needle))
            {
                if (modal.Changed && modal.Enabled)
                {
                    haystack = haystack.Replace(needle, modal.GetString());
                }
                else
                {
                    // When the [dec] form occurs, only those occurrences are removed; a bare
                    // needle elsewhere in the text stays.
                    if (haystack.Contains(needle + "[dec]"))
                    {
                        haystack = haystack.Replace(needle + "[dec]", string.Empty);
                    }
                    else
                    {
                        haystack = haystack.Replace(needle, string.Empty);
                    }
                }
                modal.Changed = false;
                return true;
            }
            return false;
        }
        

        /// <summary>
        /// Writes %T% straight into the token table. With TC2DigitFormat, 5 becomes 05 and 123
        /// stays 123; otherwise 5 stays 5.
        /// </summary>
        public void SetTNumber(int ToolNumber)
        {
            if (this.TC2DigitFormat)
            {
                this.ReplacementList["%T%"] = ToolNumber.ToString("00");
            }
            else
            {
                this.ReplacementList["%T%"] = ToolNumber.ToString("0");
            }
        }

        public void SetGCode(string GCode)
        {
            this.mdlGCode.SetNextValue(GCode);
        }
        /// <summary>
        /// SetNextValue is called only when the speed differs from the modal's pending value, so
        /// repeating the same speed leaves the modal as it was.
        /// </summary>
        public void SetSpindleSpeed(double speed, bool alreadyScaled)
        {
            if (this.mdlSpindle.Next != speed)
            {
                this.mdlSpindle.SetNextValue(speed, alreadyScaled);
            }
        }
        public void SetFeedrateXY(double feedrate)
        {
            this.SetFeedrateXY(feedrate, false);
        }
        /// <summary>
        /// Also reapplies the value when the modal is typed FeedrateZ, so switching from Z to XY
        /// feed takes effect even at the same number.
        /// </summary>
        public void SetFeedrateXY(double feedrate, bool alreadyScaled)
        {
            if (this.mdlFeedrate.Next != feedrate || this.mdlFeedrate.CoordType == ModalNumberType.FeedrateZ)
            {
                this.mdlFeedrate.SetModalType(ModalNumberType.Feedrate);
                this.mdlFeedrate.SetNextValue(feedrate, alreadyScaled);
            }
        }
        public void SetFeedrateZ(double feedrate)
        {
            this.SetFeedrateZ(feedrate, false);
        }
        public void SetFeedrateZ(double feedrate, bool alreadyScaled)
        {
            if (this.mdlFeedrate.Next != feedrate || this.mdlFeedrate.CoordType == ModalNumberType.Feedrate)
            {
                this.mdlFeedrate.SetModalType(ModalNumberType.FeedrateZ);
                this.mdlFeedrate.SetNextValue(feedrate, alreadyScaled);
            }
        }

        public void SetPrevXYZ(DPoint3D XYZ)
        {
            this.SetPrevXYZ(XYZ.X, XYZ.Y, XYZ.Z);
        }
        /// <summary>
        /// Copies the pending next position into the previous-position modals, since every null is
        /// replaced by the matching next value.
        /// </summary>
        public void SetPrevXYZ()
        {
            this.SetPrevXYZ(null, null, null);
        }
        public void SetPrevXYZ(double? X, double? Y, double? Z)
        {
            this.SetPrevXYZ(X, Y, Z, false);
        }
        /// <summary>
        /// Nulls are filled from the next-position modals only when alreadyScaled is false. With
        /// alreadyScaled true, they are passed to SetNextValue as nulls.
        /// </summary>
        public void SetPrevXYZ(double? X, double? Y, double? Z, bool alreadyScaled)
        {
            if (!alreadyScaled)
            {
                if (!X.HasValue)
                {
                    X = this.mdlNextX.Next;
                }
                if (!Y.HasValue)
                {
                    Y = this.mdlNextY.Next;
                }
                if (!Z.HasValue)
                {
                    Z = this.mdlNextZ.Next;
                }
            }
            this.mdlPrevX.SetNextValue(X, alreadyScaled);
            this.mdlPrevY.SetNextValue(Y, alreadyScaled);
            this.mdlPrevZ.SetNextValue(Z, alreadyScaled);
        }
        public void SetNextXYZ(DPoint3D XYZ)
        {
            this.SetNextXYZ(XYZ.X, XYZ.Y, XYZ.Z);
        }
        public void SetNextXYZ(double? X, double? Y, double? Z)
        {
            this.SetNextXYZ(X, Y, Z, false);
        }
        /// <summary>
        /// Sets the pending next position; a null passes through to SetNextValue unchanged.
        /// </summary>
        public void SetNextXYZ(double? X, double? Y, double? Z, bool alreadyScaled)
        {
            this.mdlNextX.SetNextValue(X, alreadyScaled);
            this.mdlNextY.SetNextValue(Y, alreadyScaled);
            this.mdlNextZ.SetNextValue(Z, alreadyScaled);
        }
        public void SetNextIJKRB(double? I, double? J, double? K, double? R, double? B)
        {
            this.SetNextIJKRB(I, J, K, R, B, false);
        }
        /// <summary>
        /// Sets all five arc modals at once; the five-argument overload passes alreadyScaled as
        /// false.
        /// </summary>
        public void SetNextIJKRB(double? I, double? J, double? K, double? R, double? B, bool alreadyScaled)
        {
            this.mdlArcI.SetNextValue(I, alreadyScaled);
            this.mdlArcJ.SetNextValue(J, alreadyScaled);
            this.mdlArcK.SetNextValue(K, alreadyScaled);
            this.mdlArcR.SetNextValue(R, alreadyScaled);
            this.mdlArcB.SetNextValue(B, alreadyScaled);
        }
       
        /// <summary>
        /// Publishes the material's name and sizes as %CURMAT.*% tokens, converted by mmToOutput
        /// and formatted like motion coordinates, then recomputes the origin offsets from the
        /// material. Material must not be null. With metric output, 4 decimals and no trailing
        /// zeros, a thickness of 18.25 becomes 18.25 and 18 becomes 18.
        /// </summary>
        public void SetCurrentMaterial(Material Material)
        {
            this.currentMaterial = Material;
            this.ReplacementList["%CURMAT.Name%"] = Material.Name;
            this.ReplacementList["%CURMAT.Thickness%"] = this.ValToString(this.mmToOutput(Material.Thickness), this.MotionCoordTrailingZ, this.MotionCoordMaxDecimal);
            this.ReplacementList["%CURMAT.Width%"] = this.ValToString(this.mmToOutput(Material.Width), this.MotionCoordTrailingZ, this.MotionCoordMaxDecimal);
            this.ReplacementList["%CURMAT.Height%"] = this.ValToString(this.mmToOutput(Material.Height), this.MotionCoordTrailingZ, this.MotionCoordMaxDecimal);

            // Must follow the assignment above, because SetModalOrigin reads currentMaterial.
            this.SetModalOrigin();
        }
        /// <summary>
        /// Indexes the tool's public properties under normalized names, then sets or disables the
        /// spindle from the tool's spindle-speed parameter. Normalization upper-cases the name,
        /// turns spaces into underscores and drops anything outside A-Z, 0-9 and underscore, so
        /// FeedRate2 is stored as FEEDRATE2. Two properties that normalize to the same name make
        /// Add throw.
        /// </summary>
        public void SetToolParameters(object ToolObject)
        {
            this.toolObject = ToolObject;
            // A new map is made on each call, so properties of an earlier tool do not linger.
            this.toolPropertyNames = new Dictionary<string, string>();
            PropertyInfo[] props = this.toolObject.GetType().GetProperties();
            foreach (PropertyInfo prop in props)
            {
                string upper = prop.Name;
                if (upper != null)
                {
                    upper = upper.ToUpper().Replace(' ', '_');
                    upper = Regex.Replace(upper, @"[^A-Z0-9_]", string.Empty);
                    this.toolPropertyNames.Add(upper, prop.Name);
                }
            }

            // Set spindle speed from tool property
            object rpm = SettingsData.Toolpathing.ToolParameter.GetPropertyValue(this.toolObject, SettingsData.Toolpathing.ToolParameter.SpindleSpeed.Name, typeof(double));
            // Only a double value turns the spindle modal on. A missing or differently typed value
            // disables it, and %S0% then outputs nothing.
            if (rpm != null && rpm is double)
            {
                this.mdlSpindle.Enabled = true;
                this.SetSpindleSpeed((double)rpm, false);
            }
            else
            {
                this.mdlSpindle.Enabled = false;
            }
        }
        public void SetNestBounds(Bounds bounds)
        {
            // A null bounds is ignored, and the %NST.*% tokens keep their previous values.
            if (bounds != null)
            {
                this.ReplacementList["%NST.Width%"] = this.ValToString(this.mmToOutput(bounds.Width), this.MotionCoordTrailingZ, this.MotionCoordMaxDecimal);
                this.ReplacementList["%NST.Height%"] = this.ValToString(this.mmToOutput(bounds.Height), this.MotionCoordTrailingZ, this.MotionCoordMaxDecimal);
                this.ReplacementList["%NST.MaxX%"] = this.ValToString(this.mmToOutput(bounds.XMax), this.MotionCoordTrailingZ, this.MotionCoordMaxDecimal);
                this.ReplacementList["%NST.MaxY%"] = this.ValToString(this.mmToOutput(bounds.YMax), this.MotionCoordTrailingZ, this.MotionCoordMaxDecimal);
                this.ReplacementList["%NST.MinX%"] = this.ValToString(this.mmToOutput(bounds.XMin), this.MotionCoordTrailingZ, this.MotionCoordMaxDecimal);
                this.ReplacementList["%NST.MinY%"] = this.ValToString(this.mmToOutput(bounds.YMin), this.MotionCoordTrailingZ, this.MotionCoordMaxDecimal);
            }
        }

        /// <summary>
        /// Offsets every position and arc-centre modal by the corner chosen with CoordinateOrigin
        /// plus the user offsets. With CenterTop, a 1000 by 600 sheet and OffsetX 5, the X offset
        /// is -500 + 5 = -495. currentMaterial must be set first.
        /// </summary>
        private void SetModalOrigin()
        {
            DPoint3D minPt = GetModalStartPt(this.CoordinateOrigin, this.currentMaterial);
            this.mdlNextX.Offset = minPt.X + this.OffsetX;
            this.mdlNextY.Offset = minPt.Y + this.OffsetY;
            this.mdlNextZ.Offset = minPt.Z + this.OffsetZ;
            this.mdlArcI.Offset = minPt.X + this.OffsetX;
            this.mdlArcJ.Offset = minPt.Y + this.OffsetY;
            this.mdlArcK.Offset = minPt.Z + this.OffsetZ;
            this.mdlPrevX.Offset = minPt.X + this.OffsetX;
            this.mdlPrevY.Offset = minPt.Y + this.OffsetY;
            this.mdlPrevZ.Offset = minPt.Z + this.OffsetZ;

            // Sets Min of the Z and K modals to minus the material thickness plus the allowed
            // cut-through: a thickness of 18 with CutThroughMax 0.5 gives -18.5.
            if (this.CutThroughLimited)
            {
                this.mdlNextZ.Min = -(this.currentMaterial.Thickness + this.CutThroughMax);
                this.mdlArcK.Min = -(this.currentMaterial.Thickness + this.CutThroughMax);
            }
        }
        /// <summary>
        /// Returns the shift for the chosen origin corner. X and Y are minus the full or half width
        /// and height, and Z is the thickness for Bottom variants and 0 for Top variants. SWTop and
        /// any unlisted value give DPoint3D.Empty.
        /// </summary>
        private DPoint3D GetModalStartPt(CoordinateOrigin origin, SettingsData.Material mat)
        {
            switch (origin)
            {
                case CoordinateOrigin.CenterBottom:
                    return new DPoint3D(-mat.Width / 2, -mat.Height / 2, mat.Thickness);
                case CoordinateOrigin.CenterTop:
                    return new DPoint3D(-mat.Width / 2, -mat.Height / 2, 0);
                case CoordinateOrigin.NEBottom:
                    return new DPoint3D(-mat.Width, -mat.Height, mat.Thickness);
                case CoordinateOrigin.NETop:
                    return new DPoint3D(-mat.Width, -mat.Height, 0);
                case CoordinateOrigin.NWBottom:
                    return new DPoint3D(0, -mat.Height, mat.Thickness);
                case CoordinateOrigin.NWTop:
                    return new DPoint3D(0, -mat.Height, 0);
                case CoordinateOrigin.SEBottom:
                    return new DPoint3D(-mat.Width, 0, mat.Thickness);
                case CoordinateOrigin.SETop:
                    return new DPoint3D(-mat.Width, 0, 0);
                case CoordinateOrigin.SWBottom:
                    return new DPoint3D(0, 0, mat.Thickness);
                case CoordinateOrigin.SWTop:
                    return DPoint3D.Empty;
                default:
                    return DPoint3D.Empty;
            }
        }
        /// <summary>
        /// The plus sign is added for zero too. Formatting uses the invariant culture, so the decimal
        /// separator is a dot whatever the user's culture. With 3 places, 1.5 gives "1.500" with
        /// trailing zeros or "1.5" without, and 2.0 gives "2". Zero or negative decimalPlaces rounds
        /// to a whole number.
        /// </summary>
        public string ValToString(double val, bool showTrailingZ, int decimalPlaces)
        {
            string output = string.Empty;
            if (this.BlockOutputPlusSign)
            {
                if (val >= 0)
                {
                    output = "+";
                }
            }
            if (decimalPlaces > 0)
            {
                if (showTrailingZ)
                {
                    return output + val.ToString("0." + new string('0', decimalPlaces), CultureInfo.InvariantCulture);
                }
                else
                {
                    // The format rounds at the last kept place: 1.23456 with 4 places gives
                    // 1.2346.
                    return output + val.ToString("0." + new string('#', decimalPlaces), CultureInfo.InvariantCulture);
                }
            }
            else
            {
                return output + val.ToString("0", CultureInfo.InvariantCulture);
            }
        }
        /// <summary>
        /// Builds the default token table from the current settings and stores it as the cache
        /// before returning it, so calling it directly also resets ReplacementList. Values are
        /// copied now: changing FeedCode or SpindleBlock later has no effect until the table is
        /// regenerated. Global variables are applied last and override entries of the same name.
        /// </summary>
        public Dictionary<string, string> GenerateReplacementList()
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // %MODALSTART% maps to an empty string here; the conversion keeps the marker itself
            // and resolves it through the G-code modal.
            dic.Add("%MODALSTART%", string.Empty);

            // Defaults are the axis or arc word followed by 0, so with the default AxisX, %OX%
            // gives A10.
            dic.Add("%OX%", this.AxisX + "0");
            dic.Add("%OY%", this.AxisY + "0");
            dic.Add("%OZ%", this.AxisZ + "0");
            dic.Add("%I%", this.ArcI + "0");
            dic.Add("%J%", this.ArcJ + "0");
            dic.Add("%K%", this.ArcK + "0");
            dic.Add("%R%", this.ArcR + "0");
            dic.Add("%B%", "0");
            dic.Add("%X%", "0");
            dic.Add("%Y%", "0");
            dic.Add("%Z%", "0");
            dic.Add("%DX%", "0");
            dic.Add("%DY%", "0");
            dic.Add("%DZ%", "0");
            dic.Add("%DI%", "0");
            dic.Add("%DJ%", "0");
            dic.Add("%DK%", "0");
            dic.Add("%DR%", "0");
            dic.Add("%DB%", "0");
            dic.Add("%DE%", "0");
            dic.Add("%DD%", "0");
            // Numbers use the invariant culture, so the decimal separator is always a dot.
            dic.Add("%SF%", this.MotionScaleFactorX.ToString(CultureInfo.InvariantCulture));
            dic.Add("%SFY%", this.MotionScaleFactorY.ToString(CultureInfo.InvariantCulture));
            dic.Add("%SFZ%", this.MotionScaleFactorZ.ToString(CultureInfo.InvariantCulture));
            dic.Add("%OFX%", this.OffsetX.ToString(CultureInfo.InvariantCulture));
            dic.Add("%OFY%", this.OffsetY.ToString(CultureInfo.InvariantCulture));
            dic.Add("%OFZ%", this.OffsetZ.ToString(CultureInfo.InvariantCulture));
            dic.Add("%FTN%", this.FeedCode);
            dic.Add("%F%", "0");
            // %F0%, %S0% and %BL1% to %BL3% map to block templates that contain tokens of their
            // own.
            dic.Add("%F0%", this.FeedBlock);
            dic.Add("%T%", "0");
            // %G2% and %G3% take the chosen unit and distance-mode codes through GCodeUnits and
            // GCodeMode when the table is built.
            dic.Add("%G2%", this.GCodeUnits);
            dic.Add("%G0SYS%", this.MetricGCode);
            dic.Add("%G1SYS%", this.ImperialGCode);
            dic.Add("%G3%", this.GCodeMode);
            dic.Add("%G1%", this.AbsoluteGCode);
            dic.Add("%G2R%", this.IncrementalGCode);
            dic.Add("%TCB%", this.TCMacro);
            dic.Add("%TCBF%", this.TCFirstToolMacro);
            dic.Add("%S0%", this.SpindleBlock);
            dic.Add("%S1%", this.SpindleCode);
            dic.Add("%S%", this.SpindleRPMMin.ToString());
            dic.Add("%BL1%", this.LinearBlock);
            dic.Add("%BL2%", this.ArcBlockXY);
            dic.Add("%BL3%", this.RapidBlock);
            dic.Add("%N%", this.SeqncPrefix);
            dic.Add("%NA%", this.SeqncStartVal.ToString());
            dic.Add("%G0%", this.Delimiter);
            dic.Add("%APLANEXY%", this.GCArcPlaneXY);
            dic.Add("%OMAXA%", "0");
            dic.Add("%OMAXB%", "0");
            dic.Add("%OMAXC%", "[dec]");
            dic.Add("%OMINA%", "[dec]");
            dic.Add("%OMINB%", "0");
            dic.Add("%OMINC%", "0");
            dic.Add("%ANGX%", "0");
            dic.Add("%ANGY%", "0");
            dic.Add("%ANGZ%", "0");
            dic.Add("%NST.Name%", "0");
            dic.Add("%NST.Scanlines%", "0");
            dic.Add("%NST.MaxZ%", "0");
            dic.Add("%NST.MinZ%", "0");
            // Material settings
            dic.Add("%CURMAT.Name%", string.Empty);
            dic.Add("%CURMAT.Thickness%", "0");
            dic.Add("%CURMAT.Width%", "0");
            dic.Add("%CURMAT.Height%", "0");
            // Nest settings
            dic.Add("%NST.Width%", "0");
            dic.Add("%NST.Height%", "0");
            dic.Add("%NST.MaxX%", "0");
            dic.Add("%NST.MaxY%", "0");
            dic.Add("%NST.MinX%", "0");
            dic.Add("%NST.MinY%", "0");
            // File names
            dic.Add("%pD%", "Output");
            dic.Add("%pWE%", "Program" + this.OutputFileExt);
            dic.Add("%pNI%", "Program");
            // misc
            dic.Add("%COM.START%", this.ComntStartChar);
            dic.Add("%COM.END%", this.ComntEndChar);
            // file reading chars
            dic.Add("%FIR.START%", this.FileStartReadChar);
            dic.Add("%FIR.STOP%", this.FileStopReadChar);

            // Real time values
            dic.Add("%RT.DAY%", DateTime.Now.Day.ToString());
            dic.Add("%RT.MONTH%", DateTime.Now.Month.ToString());
            dic.Add("%RT.YEAR%", DateTime.Now.Year.ToString());
            dic.Add("%RT.HOUR%", DateTime.Now.Hour.ToString());
            dic.Add("%RT.MIN%", DateTime.Now.Minute.ToString());
            dic.Add("%RT.SEC%", DateTime.Now.Second.ToString());
            dic.Add("%RT.DAYOFWEEK%", DateTime.Now.DayOfWeek.ToString());
            // English ordinal suffix: 11, 12 and 13 give th; otherwise the last digit decides, so
            // 1 and 21 give st, 22 gives nd, 23 gives rd and 24 gives th.
            dic.Add("%RT.DAYENDING%", DateTime.Now.Day == 11 ? "th" : (DateTime.Now.Day == 12 ? "th" : (DateTime.Now.Day == 13 ? "th" : (DateTime.Now.Day % 10 == 1 ? "st" : (DateTime.Now.Day % 10 == 2 ? "nd" : (DateTime.Now.Day % 10 == 3 ? "rd" : "th"))))));
            // Two-digit day, full month name and four-digit year, with the month name taken from
            // the current culture.
            dic.Add("%RT.TODAY%", DateTime.Now.ToString("dd MMMM yyyy"));

            // Assigned before the globals are applied, so they are written into the cached table
            // itself.
            this._ReplacementList = dic;

            foreach (PostProcessorVariable postVar in this.GlobalVariableDefinitions)
            {
                if (postVar.Name != null)
                {
                    string nm = "%" + postVar.Name + "%";
                    // A global whose %Name% matches a built-in token replaces it. A variable named
                    // T, for example, overrides %T% until SetTNumber writes it.
                    if (_ReplacementList.ContainsKey(nm))
                    {
                        _ReplacementList[nm] = postVar.Value;
                    }
                    else
                    {
                        _ReplacementList.Add(nm, postVar.Value);
                    }
                }
            }

            return _ReplacementList;
        }
        public string GCodeUnits
        {
            get
            {
                if (!this.UseImperial)
                {
                    return this.MetricGCode;
                }
                return this.ImperialGCode;
            }
        }
        public string GCodeMode
        {
            get
            {
                if (!UseAbsolute)
                {
                    return this.IncrementalGCode;
                }
                return this.AbsoluteGCode;
            }
        }
        /// <summary>
        /// Separator between block words: a space, a tab, the user-defined string, or empty for any
        /// other enum value.
        /// </summary>
        public string Delimiter
        {
            get
            {
                if (this.BlockDelimiterIndex == BlockDelimiterEnum.Space)
                {
                    return " ";
                }
                else if (this.BlockDelimiterIndex == BlockDelimiterEnum.Tabs)
                {
                    return "	";
                }
                else if (this.BlockDelimiterIndex == BlockDelimiterEnum.UserDef)
                {
                    return this.BlockDelimiterDefined;
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// The getter joins the %pD% and %pWE% tokens with the platform separator, giving Output
        /// and Program plus OutputFileExt before any file name is set. The setter ignores an empty
        /// string and otherwise updates the directory, file-name and name-without-extension tokens.
        /// </summary>
        [XmlIgnore()]
        public string CurrentFilename
        {
            get { return this.ReplacementList["%pD%"] + Path.DirectorySeparatorChar + this.ReplacementList["%pWE%"]; }
            set
            {
                if (value != string.Empty)
                {
                    try
                    {
                        // Set before the Path calls, so it keeps the new value even if one of them
                        // throws and the exception is swallowed below, leaving the tokens partly
                        // updated.
                        this.LastFilename = value;
                        this.ReplacementList["%pD%"] = Path.GetDirectoryName(value);
                        this.ReplacementList["%pWE%"] = Path.GetFileName(value);
                        this.ReplacementList["%pNI%"] = Path.GetFileNameWithoutExtension(value);
                    }
                    catch { }
                }
            }
        }
        public string NextFilename()
        {
            return this.NextFilename(0);
        }
        /// <summary>
        /// Builds prefix, zero-padded counter and postfix from IncFileCurrent plus Offset without
        /// changing IncFileCurrent. Returns null when IncFileEnabled is false.
        /// </summary>
        public string NextFilename(int Offset)
        {
            if (this.IncFileEnabled)
            {
                // A negative sum is clamped to 0.
                int cur = Math.Max(0, this.IncFileCurrent + Offset);
                if (cur > IncFileEnd)
                {
                    // Wraps past IncFileEnd, counting on from IncFileStart and capped at
                    // IncFileEnd: with start 1, end 999, current 998 and offset 3, 1001 becomes
                    // 1001 - 999 + 1 = 3.
                    cur = Math.Min(IncFileEnd, cur - IncFileEnd + IncFileStart);
                }
                // IncFileLeadingZ sets the minimum digit count, so 3 gives 003 for a counter of 3.
                // With 0 the format string is empty and the number prints without padding.
                return this.IncFilePrefix + cur.ToString(new string('0', this.IncFileLeadingZ)) + this.IncFilePostfix;
            }
            else
            {
                return null;
            }
        }
        
        /// <summary>
        /// Returns mm unchanged for metric output; imperial output goes through Units.fromMM with
        /// inches.
        /// </summary>
        public double mmToOutput(double mm)
        {
            if (this.UseImperial)
            {
                return Units.fromMM(mm, SettingsData.UnitType.inch);
            }
            return mm;
        }
        public double OutputTomm(double units)
        {
            if (this.UseImperial)
            {
                return Units.toMM(units, UnitType.inch);
            }
            return units;
        }

        /// <summary>
        /// Copies the object through an in-memory DataContractSerializer round trip. For this
        /// [Serializable] type that copies every field except those marked [NonSerialized], so the
        /// copy's modals, readSettings, material and tool references are null, while the cached
        /// token table comes across with its current entries. CreateModals then rebuilds the
        /// modals; the static conversion dictionary is shared rather than copied.
        /// </summary>
        public PostProcessorSettings DeepClone()
        {
            if (!typeof(PostProcessorSettings).IsSerializable)
                throw new ArgumentException("The type must be serializable.", "source");

            System.Runtime.Serialization.DataContractSerializer serializer = new System.Runtime.Serialization.DataContractSerializer(typeof(PostProcessorSettings));
            Stream stream = new MemoryStream();
            using (stream)
            {
                serializer.WriteObject(stream, this);
                // Rewinds the stream so ReadObject starts at the data just written.
                stream.Seek(0, SeekOrigin.Begin);
                PostProcessorSettings returnVal = (PostProcessorSettings)serializer.ReadObject(stream);
                returnVal.CreateModals();
                return returnVal;
            }
        }
        #endregion
    }
}
