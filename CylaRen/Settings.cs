/*
 * Holds the application's saved configuration as public properties: serial ports and baud rates
 * for the controller, the pendant and four text outputs, work-area sizes, ADC/DAC calibration and
 * file-browsing defaults. The Description, Category and DisplayName attributes give each property
 * its label and grouping in UI that reads component-model metadata. Every constructed instance
 * becomes the static I, so the most recently created Settings is the shared one. Deserialize()
 * loads an instance from SaveFile through Functions.DeserializeObjXml. Save() writes the current
 * instance back to that same file through Functions.SerializeObjXml.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;
using System.IO;
using System.ComponentModel;
using ArtControls;

namespace CylaRen
{
    [Serializable()]
    public class Settings
    {
        /// <summary>
        /// A bare file name with no directory part. ExeDir is not prepended anywhere in this class,
        /// so where the file lands depends on how the Functions helpers resolve a relative path.
        /// </summary>
        public const string SaveFile = "PS_Settings.xml";
        /// <summary>
        /// Null until the first Settings is constructed. After that it always points at the newest
        /// instance, because the constructor overwrites it.
        /// </summary>
        public static Settings I = null;

        public Settings()
        {
            I = this;
            // Only ControllerType is given a non-null start here. The other string properties stay
            // null until a loaded file or a caller sets them.
            ControllerType = string.Empty;
        }
        /// <summary>
        /// A single shared instance, so callers drawing values in quick succession use one sequence
        /// instead of building new Random objects with similar seeds.
        /// </summary>
        public static Random rnd = new Random();
        public static string ExePath = Assembly.GetExecutingAssembly().Location;
        /// <summary>
        /// Ends with a separator so a file name can be appended by plain concatenation. For
        /// example, an assembly at C:\App\CylaRen.exe gives C:\App\.
        /// </summary>
        public static string ExeDir = Path.GetDirectoryName(ExePath) + Path.DirectorySeparatorChar;
        #region Controller Settings
        [Description("Type Of Controller Used"), Category("General"), DisplayName("Controller Type")]
        public string ControllerType { get; set; }
        /// <summary>
        /// DefaultValue only records metadata and does not assign anything. A fresh instance has
        /// ControllerPort 0, not 1, until a value is loaded or set. The same holds for every
        /// DefaultValue in this class.
        /// </summary>
        [DefaultValue(1), Description("Com Port of the Controller"), Category("General"), DisplayName("Controller Com Port")]
        public int ControllerPort { get; set; }
        [DefaultValue(57600), Description("Com Port Baud Rate of Controller"), Category("General"), DisplayName("Controller Baud Rate")]
        public int ControllerBaud { get; set; }
        [DefaultValue(3), Description("Com Port of Pendant"), Category("General"), DisplayName("Pendant Com Port")]
        public int PendantPort { get; set; }
        [DefaultValue(9600), Description("Com Port Baud Rate of Pendant"), Category("General"), DisplayName("Pendant Baud Rate")]
        public int PendantBaud { get; set; }
        [Description("Version of the Pendant"), Category("General"), DisplayName("Pendant Version")]
        public int PendantVer { get; set; }
        [Description("Work area X Dimension"), Category("General"), DisplayName("Table X Dimension")]
        public int TableXDimension { get; set; }
        [Description("Work area Y Dimension"), Category("General"), DisplayName("Table Y Dimension")]
        public int TableYDimension { get; set; }
        [Description("Work area Z Dimension"), Category("General"), DisplayName("Table Z Dimension")]
        public int TableZDimension { get; set; }
        [Description("Corner smoothing setting for motion control"), Category("General"), DisplayName("Corner Smoothing")]
        public int CornerSmoothing { get; set; }
        [Description("Traversing height for Z Axis"), Category("General"), DisplayName("Z Lift Height")]
        public double ZLiftHeight { get; set; }
        [Description("Currently selected work cell"), Category("General")]
        public int ActiveWorkcell { get; set; }
        [DefaultValue("C:"), Description("Default drive to open"), Category("General")]
        public string Drive { get; set; }
        [DefaultValue("C:\\"), Description("Default path to navigate"), Category("General")]
        public string DefaultPath { get; set; }
        [DefaultValue("CNC Files (*.cnc)|*.cnc"), Description("File open pattern"), Category("General")]
        public string OpenPattern { get; set; }
        /// <summary>
        /// Described only as a size. No unit or limit is enforced here, so any int, including zero
        /// or a negative value, is accepted.
        /// </summary>
        [DefaultValue(300), Description("Buffer Size"), Category("General")]
        public int BufferSize { get; set; }
        [DefaultValue(900), Description("Rotary Size"), Category("General")]
        public int RotarySize { get; set; }
        [DefaultValue(1000), Description("M Variable Size"), Category("General")]
        public int MVarSize { get; set; }
        [DefaultValue(false), Description("True/False Rotary Tool Changer"), Category("General")]
        public bool HasRotaryChanger { get; set; }
        [DefaultValue(false), Description("Cycle to next cell on job finish"), Category("General")]
        public bool AutoCellCycle { get; set; }
        [Description("Offset for ADC1"), Category("General"), DisplayName("ADC1 Offset")]
        public int ADC1Offset { get; set; }
        [Description("Scale for ADC1"), Category("General"), DisplayName("ADC1 Scale")]
        public int ADC1Scale { get; set; }
        [Description("Offset for ADC2"), Category("General"), DisplayName("ADC2 Offset")]
        public int ADC2Offset { get; set; }
        [Description("Scale for ADC2"), Category("General"), DisplayName("ADC2 Scale")]
        public int ADC2Scale { get; set; }
        [Description("Offset for DAC1"), Category("General"), DisplayName("DAC1 Offset")]
        public int DAC1Offset { get; set; }
        [Description("Scale for DAC1"), Category("General"), DisplayName("DAC1 Scale")]
        public int DAC1Scale { get; set; }
        [Description("Com Port for Text1"), Category("General"), DisplayName("Text1 Com Port")]
        public int Text1Port { get; set; }
        [Description("Baudrate for Text1"), Category("General"), DisplayName("Text1 Baudrate")]
        [DefaultValue(9600)]
        public int Text1Baud { get; set; }
        /// <summary>
        /// Holds text for the start of each Text1 transmission. Nothing in this class applies it,
        /// and it may be null on a new instance.
        /// </summary>
        [Description("String appended to beginning of all transmissions for Text1"), Category("General"), DisplayName("Text1 Prefix")]
        public string Text1Prefix { get; set; }
        [Description("String appended to end of all transmissions for Text1"), Category("General"), DisplayName("Text1 Suffix")]
        public string Text1Suffix { get; set; }
        [Description("Com Port for Text2"), Category("General"), DisplayName("Text2 Com Port")]
        public int Text2Port { get; set; }
        [Description("Baudrate for Text2"), Category("General"), DisplayName("Text2 Baudrate")]
        [DefaultValue(9600)]
        public int Text2Baud { get; set; }
        [Description("String appended to beginning of all transmissions for Text2"), Category("General"), DisplayName("Text2 Prefix")]
        public string Text2Prefix { get; set; }
        [Description("String appended to end of all transmissions for Text2"), Category("General"), DisplayName("Text2 Suffix")]
        public string Text2Suffix { get; set; }
        [Description("Com Port for Text3"), Category("General"), DisplayName("Text3 Com Port")]
        public int Text3Port { get; set; }
        [Description("Baudrate for Text3"), Category("General"), DisplayName("Text3 Baudrate")]
        [DefaultValue(9600)]
        public int Text3Baud { get; set; }
        [Description("String appended to beginning of all transmissions for Text3"), Category("General"), DisplayName("Text3 Prefix")]
        public string Text3Prefix { get; set; }
        [Description("String appended to end of all transmissions for Text3"), Category("General"), DisplayName("Text3 Suffix")]
        public string Text3Suffix { get; set; }
        [Description("Com Port for Text4"), Category("General"), DisplayName("Text4 Com Port")]
        public int Text4Port { get; set; }
        [Description("Baudrate for Text4"), Category("General"), DisplayName("Text4 Baudrate")]
        [DefaultValue(9600)]
        public int Text4Baud { get; set; }
        [Description("String appended to beginning of all transmissions for Text4"), Category("General"), DisplayName("Text4 Prefix")]
        public string Text4Prefix { get; set; }
        [Description("String appended to end of all transmissions for Text4"), Category("General"), DisplayName("Text4 Suffix")]
        public string Text4Suffix { get; set; }
        /// <summary>
        /// Its DisplayName and Description say different things. The property itself is just a
        /// stored flag.
        /// </summary>
        [Description("Search for 3D Path when resuming"), Category("General"), DisplayName("Park Point Auto Reset"), DefaultValue(false)]
        public bool ParkPointAutoReset { get; set; }
        [Description("Controls feedrate mode for ramp moves"), Category("General"), DisplayName("Feedrate Scale Mode")]
        public int FeedScaleMode { get; set; }
        /// <summary>
        /// A default of "" is only metadata. A new instance holds null until loaded or assigned.
        /// </summary>
        [Description("The Username of the person who last logged in."), Category("General"), DefaultValue("")]
        public string LastUserName { get; set; }

        #endregion

        #region Serializing and Deserializing
        /// <summary>
        /// Writes to the fixed SaveFile name. Save() goes through this overload.
        /// </summary>
        public static void Serialize(Settings SettingsToSerialize)
        {
            Serialize(SettingsToSerialize, SaveFile);
        }
        public static void Serialize(Settings SettingsToSerialize, string FilePath)
        {
            // The helper's bool outcome is stored only in a local, and the method returns void.
            // Callers therefore cannot tell from this call whether the write succeeded.
            bool result = Functions.SerializeObjXml(SettingsToSerialize, FilePath);
        }
        /// <summary>
        /// Private, so outside code can load only through the parameterless overload and always
        /// reads SaveFile. The other overload of Serialize, by contrast, can write to any path.
        /// </summary>
        private static Settings Deserialize(string FilePath)
        {
            return Functions.DeserializeObjXml<Settings>(FilePath);
        }
        public static Settings Deserialize()
        {
            return Deserialize(SaveFile);
        }
        /// <summary>
        /// Persists this instance, not necessarily I, to SaveFile. Calling it on an older instance
        /// overwrites the file with that instance's values.
        /// </summary>
        public void Save()
        {
            Serialize(this);
        }
        #endregion
    }
}
