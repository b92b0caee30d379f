/*
 * Holds one toolhead's settings (power limit, release, grab, on and off commands with their
 * delays, and the tool-in status name) and performs tool release and grab by parsing those
 * commands and waiting through the shared MachController. Saving and loading go through
 * reflection. GetObjectData writes public properties under their names, and the serialization
 * constructor reads each entry back into the property of the same name. CurrentTool lives only in
 * memory.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using CylaRen.Tools;

namespace CylaRen
{
    [Serializable]
    public class Toolhead: INumber, ISerializable
    {
        public const string SettingsFileName = "PS_Toolheads.xml";
        /// <summary>
        /// Not saved. Only the parameterless constructor gives it the placeholder tool 0, so a
        /// deserialized instance starts without it.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        public Tool CurrentTool;
        private int number;
        private int maximumPower;
        private pstring releaseToolCommand;
        private double releaseToolDelay;
        private pstring grabToolCommand;
        private double grabToolDelay;
        private pstring turnOnCommand;
        private pstring turnOffCommand;
        /// <summary>
        /// Name of the machine status that IsToolIn checks through CheckAStatus.
        /// </summary>
        private string toolIn;
        /// <summary>
        /// Tool number 0 marks the empty placeholder. ToolChanger.MachTC skips its put-back prompt
        /// when the current tool is 0.
        /// </summary>
        public Toolhead()
        {
            this.CurrentTool = new Tool();
            this.CurrentTool.Name = DecompileLiterals.GetString_1(GetType(), 1048764);
            this.CurrentTool.ToolNumber = 0;
            this.CurrentTool.TotalLength = 0.0;
        }
        /// <summary>
        /// Called by the formatter instead of the parameterless constructor, so the placeholder
        /// tool is not created here. Fields with no matching entry keep their default values.
        /// </summary>
        public Toolhead(SerializationInfo info, StreamingContext context)
        {
            // GetType returns the runtime type, so public properties declared on a subclass can
            // also be matched.
            Type type = base.GetType();
            foreach (SerializationEntry current in info)
            {
                string propertyName = current.Name;
                // Names starting with '<' are reduced to capture group 1 of the pattern before the
                // property lookup.
                if (propertyName[0] == '<')
                {
                    propertyName = Regex.Match(propertyName, DecompileLiterals.GetString_1(GetType(), 1048890)).Groups[1].Value;
                }
                // A name with no matching property is skipped. A value that fails to set is
                // ignored, so one bad entry does not stop the load.
                try
                {
                    // GetProperty matches a public property by exact, case-sensitive name. A type
                    // mismatch in SetValue throws and is swallowed by the empty catch below.
                    PropertyInfo property = type.GetProperty(propertyName);
                    if (property != null)
                    {
                        property.SetValue(this, current.Value, null);
                    }
                }
                catch
                {
                }
            }
        }
        FormCylaRen MyMain
        {
            get { return FormCylaRen.I; }
        }
        MachController MyMachController
        {
            get { return MachController.I; }
        }
        [DisplayName("\tNumber")]
        public int Number
        {
            get
            {
                return this.number;
            }
            set
            {
                this.number = value;
            }
        }
        public int MaximumPower
        {
            get
            {
                return this.maximumPower;
            }
            set
            {
                this.maximumPower = value;
            }
        }
        public pstring ReleaseToolCommand
        {
            get
            {
                return this.releaseToolCommand;
            }
            set
            {
                this.releaseToolCommand = value;
            }
        }
        public double ReleaseToolDelay
        {
            get
            {
                return this.releaseToolDelay;
            }
            set
            {
                this.releaseToolDelay = value;
            }
        }
        public pstring GrabToolCommand
        {
            get
            {
                return this.grabToolCommand;
            }
            set
            {
                this.grabToolCommand = value;
            }
        }
        public double GrabToolDelay
        {
            get
            {
                return this.grabToolDelay;
            }
            set
            {
                this.grabToolDelay = value;
            }
        }
        public pstring TurnOnCommand
        {
            get
            {
                return this.turnOnCommand;
            }
            set
            {
                this.turnOnCommand = value;
            }
        }
        public pstring TurnOffCommand
        {
            get
            {
                return this.turnOffCommand;
            }
            set
            {
                this.turnOffCommand = value;
            }
        }
        public string ToolIn
        {
            get
            {
                return this.toolIn;
            }
            set
            {
                this.toolIn = value;
            }
        }
        public bool ReleaseTool()
        {
            // An empty command means the head needs no release step, so it counts as success.
            if (Functions.IsNullOrEmpty(ReleaseToolCommand))
            {
                return true;
            }
            // The release command is parsed before the wait, so the delay gives the head time to
            // act on it.
            object cmd = Parser.Parse(ReleaseToolCommand);
            MyMachController.Wait(ReleaseToolDelay, true);
            // If aborted during the delay, the tool is grabbed again so it is not left released,
            // and false is returned.
            if (MyMachController.abort)
            {
                GrabTool();
                return false ;
            }
            return true;
        }
        public bool GrabTool()
        {
            // An empty command counts as success. This method never returns false.
            if (Functions.IsNullOrEmpty(GrabToolCommand))
            {
                return true;
            }
            object grabCmd = Parser.Parse(GrabToolCommand);
            // There is no abort check after this wait. This matters because ReleaseTool calls
            // GrabTool on abort, and without a check there the grab cannot abort again.
            MyMachController.Wait(GrabToolDelay, true);
            return true;
        }
        public void TurnOn()
        {
        }
        public void TurnOff()
        {
        }
        public void SetPower(int Power)
        {
        }
        /// <summary>
        /// Checks the status named by ToolIn against DesiredState.
        /// </summary>
        public bool IsToolIn(bool? DesiredState)
        {
            // ToolChanger.MachTC passes null and treats false as the tool being out. That result
            // leads to the prompt asking whether to put the tool back.
            return MyMachController.CheckAStatus(ToolIn, DesiredState);
        }
        [SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The runtime type is used here too, so the constructor above finds the same property
            // set when it loads the data back.
            Type type = base.GetType();
            PropertyInfo[] properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            for (int i = 0; i < properties.Length; i++)
            {
                PropertyInfo property = properties[i];
                if (property.CanWrite && property.CanRead && property.GetType().IsSerializable)
                {
                    // Values are keyed by plain property name. The constructor uses that key with
                    // GetProperty, so renaming a property leaves its saved value unread on the
                    // next load.
                    info.AddValue(property.Name, property.GetValue(this, null));
                }
            }
        }
    }
}
