/*
 * Keeps the list of Accessory settings, loads it from and saves it to an XML file, looks
 * accessories up by name or number, and sorts them. On a job event it runs, for each enabled
 * accessory, the command string set for that event and that accessory's current mode.
 * AccessoryModes holds the four per-mode command strings. AccessoryNameDescriptor wraps each
 * property of an instance in an AccessoryNamer. For properties labelled "Accessory #n", that
 * wrapper shows the names of the accessories that MachController.I.AccessoryManager has assigned
 * to number n.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.ComponentModel;
using Communication;

namespace CylaRen
{
    public class AccessoryManager
    {
        public const string SettingsFileName = "PS_Accessories.xml";

        /// <summary>
        /// Collection of accessory configurations
        /// </summary>
        public List<Accessory> Accessories = new List<Accessory>();

        /// <summary>
        /// Leaves the list empty and reads no file.
        /// </summary>
        public AccessoryManager()
        {
        }

        /// <summary>
        /// With true, replaces the list with the contents of the settings file, and falls back to
        /// an empty list when deserialisation yields null, so the other methods can always iterate.
        /// With false it behaves like the parameterless constructor.
        /// </summary>
        public AccessoryManager(bool serialize)
        {
            if (serialize == false)
                return;

            Accessories = Functions.DeserializeObjXml<List<Accessory>>(SettingsFileName);

            if (Accessories == null)
                Accessories = new List<Accessory>();
        }

        /// <summary>
        /// Save accessories to xml file
        /// </summary>
        public void SaveAccessories()
        {
            bool success = Functions.SerializeObjXml(this.Accessories, SettingsFileName);
        }

        /// <summary>
        /// Save a backup of the accessories to an xml file
        /// </summary>
        public void BackupAccessories()
        {
            // Writes to a name derived from SettingsFileName by Functions.CreateBackupFileName, so
            // the main settings file is left unchanged.
            bool success = Functions.SerializeObjXml(this.Accessories, Functions.CreateBackupFileName(SettingsFileName));
        }

        /// <summary>
        /// Return accessory by it's name
        /// </summary>
        public Accessory GetAccessoryByName(string Name)
        {
            // Exact, case-sensitive match; if two accessories share a name the earlier one in list
            // order wins, and null is returned when none matches.
            return Accessories.FirstOrDefault(x => x.Name == Name);
        }

        /// <summary>
        /// Trigger an accessory event
        /// </summary>
        public void triggerEvent(JobEvent EventType)
        {
            // Visits accessories in list order, skips disabled ones, and parses at most one
            // command per accessory per call.
            foreach (Accessory accessory in Accessories)
            {
                if (!accessory.Enabled)
                    continue;

                object val = null;

                // Enum.GetName returns null for an undefined value; GetProperty(null) then throws,
                // and the catch below absorbs it.
                string JobEventName = Enum.GetName(typeof(JobEvent), EventType);
                string ModeName = Enum.GetName(typeof(AccessoryMode), accessory.Mode);

                try
                {
                    // Reflection pairs the names: for an event named E and Mode Auto, this reads
                    // accessory.E as an AccessoryModes, then modes.Auto. Property names must match
                    // the enum names exactly.
                    AccessoryModes modes = (AccessoryModes)accessory.GetType().GetProperty(JobEventName).GetValue(accessory, null);
                    // Convert.ToString turns a null mode entry into an empty string, so an unset
                    // mode runs nothing.
                    val = Convert.ToString(modes.GetType().GetProperty(ModeName).GetValue(modes, null));
                }
                catch
                {
                }
                
                // val stays null if any lookup or cast above threw, and is empty for an unset
                // entry; in both cases this accessory is skipped.
                if (val is string && ((string)val) != string.Empty)
                {
                    // Exceptions thrown by Parser.Parse are not caught here and end the loop for
                    // the remaining accessories.
                    Parser.Parse((string)val);
                }
            }
        }

        /// <summary>
        /// Get a list of accessories assigned to an accessory number
        /// </summary>
        public List<Accessory> GetAccessoriesByNumber(int AccessoryNumber)
        {
            // Returns an empty list, never null, when no accessory has that number.
            return Accessories.FindAll(x => x.Number == AccessoryNumber).ToList();
        }

        /// <summary>
        /// Order by number
        /// </summary>
        public void OrderByNumber()
        {
            // List.Sort is not stable, so accessories sharing a Number may swap their relative
            // order.
            Accessories.Sort((a, b) => a.Number.CompareTo(b.Number));
        }
    }

    /// <summary>
    /// ExpandableObjectConverter shows On, Off, Auto and Manual as child rows in a property grid;
    /// ToString supplies the collapsed text.
    /// </summary>
    [Serializable()]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class AccessoryModes
    {
        public override string ToString()
        {
            return "Modes";
        }

        /// <summary>
        /// All four entries start null, which triggerEvent treats as no command for that mode.
        /// </summary>
        private pstring m_On = null;
        public pstring On
        {
            get { return m_On; }
            set { m_On = value; }
        }

        private pstring m_Off = null;
        public pstring Off
        {
            get { return m_Off; }
            set { m_Off = value; }
        }

        private pstring m_Auto = null;
        public pstring Auto
        {
            get { return m_Auto; }
            set { m_Auto = value; }
        }

        private pstring m_Manual = null;
        public pstring Manual
        {
            get { return m_Manual; }
            set { m_Manual = value; }
        }
    }

    /// <summary>
    /// Calls to TypeDescriptor pass true for noCustomTypeDesc so they read the class's own metadata
    /// instead of calling back into this descriptor.
    /// </summary>
    public class AccessoryNameDescriptor : ICustomTypeDescriptor
    {
        /// <summary>
        /// Filled by whichever GetProperties overload runs first, then returned by both overloads
        /// without applying later attribute filters.
        /// </summary>
        private PropertyDescriptorCollection orig;

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }
        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }
        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }
        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }
        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }
        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }
        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }
        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }
        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            if (orig == null)
            {
                PropertyDescriptorCollection origProps = TypeDescriptor.GetProperties(this, attributes, true);
                orig = new PropertyDescriptorCollection(null);

                foreach (PropertyDescriptor d in origProps)
                {
                    orig.Add(new AccessoryNamer(d));
                }
            }

            return orig;
        }
        public PropertyDescriptorCollection GetProperties()
        {
            if (orig == null)
            {
                PropertyDescriptorCollection origProps = TypeDescriptor.GetProperties(this, true);
                orig = new PropertyDescriptorCollection(null);

                foreach (PropertyDescriptor d in origProps)
                {
                    orig.Add(new AccessoryNamer(d));
                }
            }

            return orig;
        }
        /// <summary>
        /// Descriptors therefore read and write values on this instance.
        /// </summary>
        public Object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }
    }

    public class AccessoryNamer : PropertyDescriptor
    {
        private PropertyDescriptor prop;

        /// <summary>
        /// The base constructor copies the name and attributes; prop is kept so every member can
        /// forward to it.
        /// </summary>
        public AccessoryNamer(PropertyDescriptor basePropertyDescriptor) : base( basePropertyDescriptor)
        {
            prop = basePropertyDescriptor;
        }

        public override string DisplayName
        {
            get
            {
                // Example: "Accessory #3" with no accessories numbered 3 gives "#3". With matches
                // it gives "3 (" followed by each name and ", ", then commas are trimmed from the
                // ends.
                if (prop.DisplayName.StartsWith("Accessory #"))
                {
                    System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(@"#(\d+)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    System.Text.RegularExpressions.Match m = r.Match(prop.DisplayName);

                    if (m.Success)
                    {
                        // Reads the global MachController.I on each request, so labels follow
                        // current numbering; int.Parse throws OverflowException on a digit run too
                        // long for an int.
                        List<Accessory> Accessories = MachController.I.AccessoryManager.GetAccessoriesByNumber(int.Parse(m.Groups[1].Value));

                        string s = string.Empty;

                        foreach (Accessory a in Accessories)
                            s += a.Name + ", ";

                        if (s == string.Empty)
                            s = "#" + m.Groups[1].Value;
                        else
                            s = m.Groups[1].Value + " (" + s;

                        return s.Trim(new char[] { ',' });
                    }
                }

                // Properties whose label does not match keep the base display name.
                return base.DisplayName;
            }
        }

        /// <summary>
        /// This and the remaining overrides forward to the wrapped descriptor; only DisplayName
        /// differs.
        /// </summary>
        public override object GetValue(object component)
        {
            return this.prop.GetValue(component);
        }
        public override bool IsReadOnly
        {
            get { return prop.IsReadOnly; }
        }
        public override string Name
        {
            get { return prop.Name; }
        }
        public override Type PropertyType
        {
            get { return prop.PropertyType; }
        }
        public override void ResetValue(object component)
        {
            prop.ResetValue(component);
        }
        public override bool ShouldSerializeValue(object component)
        {
            return prop.ShouldSerializeValue(component);
        }
        public override void SetValue(object component, object value)
        {
            prop.SetValue(component, value);
        }
        public override bool CanResetValue(object component)
        {
            return prop.CanResetValue(component);
        }
        public override Type ComponentType
        {
            get { return prop.ComponentType; }
        }
    }
}
