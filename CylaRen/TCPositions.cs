/*
 * Holds the tool-changer settings for one tool: its number, a MachTCType source, preload and load
 * values for eight motors, and a command, delay and status for both engaging and disengaging. Two
 * eight-element arrays store the motor values, and the M1 to M8 properties give named access to
 * single slots, so grids and code see one value per motor while both views share the same storage.
 * The class is serializable and implements INumber by forwarding to ToolNumber, so code that
 * handles numbered items can read or set the tool number without knowing this type. ToString looks
 * up the tool's name to build a display label.
 */
using CylaRen.Tools;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CylaRen
{
    [Serializable()]
    public class TCPositions : INumber
    {
        /// <summary>
        /// Indexed by motor number minus one: slot 0 backs M1PreLoad and slot 7 backs M8PreLoad, so
        /// the array must keep at least eight elements or those accessors throw.
        /// </summary>
        [Browsable(false)]
        public double[] MPreLoad;

        /// <summary>
        /// Same layout as MPreLoad: slot 0 backs M1Load and slot 7 backs M8Load.
        /// </summary>
        [Browsable(false)]
        public double[] MLoad;

        private int toolNumber;

        private MachTCType getFrom;

        private pstring engageTCCommand;

        private double engageTCDelay;

        private string engageTCStatus;

        private pstring disengageTCCommand;

        private double disengageTCDelay;

        private string disengageTCStatus;
      
        /// <summary>
        /// Allocates both arrays as eight zeros, which every per-motor accessor depends on, and
        /// starts commands and statuses empty; assigning a string to the pstring properties
        /// compiles only through a conversion from string defined on pstring.
        /// </summary>
        public TCPositions()
        {
            MPreLoad = new double[8];
            MLoad = new double[8];
            EngageTCCommand = string.Empty;
            EngageTCStatus = string.Empty;
            DisengageTCCommand = string.Empty;
            DisengageTCStatus = string.Empty;
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the arrays and empty strings exist
        /// before the number is stored.
        /// </summary>
        public TCPositions(int toolNumber)
            : this()
        {
            ToolNumber = toolNumber;
        }

        /// <summary>
        /// The leading tab sorts ahead of letters, so an alphabetically sorted property list shows
        /// this entry first.
        /// </summary>
        [DisplayName("\tTool Number")]
        public int ToolNumber
        {
            get
            {
                return toolNumber;
            }
            set
            {
                toolNumber = value;
            }
        }

        /// <summary>
        /// Explicit interface member, reachable only through an INumber reference; both directions
        /// go through ToolNumber, so the two names always hold the same value.
        /// </summary>
        int INumber.Number
        {
            get
            {
                return ToolNumber;
            }
            set
            {
                int number = value;
                ToolNumber = number;
            }
        }

        public MachTCType GetFrom
        {
            get
            {
                return getFrom;
            }
            set
            {
                getFrom = value;
            }
        }

        /// <summary>
        /// Reads and writes element 0 directly: after M1PreLoad = 2.5, MPreLoad[0] is also 2.5.
        /// </summary>
        public double M1PreLoad
        {
            get
            {
                return MPreLoad[0];
            }
            set
            {
                MPreLoad[0] = value;
            }
        }

        public double M2PreLoad
        {
            get
            {
                return MPreLoad[1];
            }
            set
            {
                MPreLoad[1] = value;
            }
        }

        public double M3PreLoad
        {
            get
            {
                return MPreLoad[2];
            }
            set
            {
                MPreLoad[2] = value;
            }
        }

        public double M4PreLoad
        {
            get
            {
                return MPreLoad[3];
            }
            set
            {
                MPreLoad[3] = value;
            }
        }

        public double M5PreLoad
        {
            get
            {
                return MPreLoad[4];
            }
            set
            {
                MPreLoad[4] = value;
            }
        }

        public double M6PreLoad
        {
            get
            {
                return MPreLoad[5];
            }
            set
            {
                MPreLoad[5] = value;
            }
        }

        public double M7PreLoad
        {
            get
            {
                return MPreLoad[6];
            }
            set
            {
                MPreLoad[6] = value;
            }
        }

        public double M8PreLoad
        {
            get
            {
                return MPreLoad[7];
            }
            set
            {
                MPreLoad[7] = value;
            }
        }

        /// <summary>
        /// Element 0 of MLoad; M2Load through M8Load follow the same pattern up to element 7.
        /// </summary>
        public double M1Load
        {
            get
            {
                return MLoad[0];
            }
            set
            {
                MLoad[0] = value;
            }
        }

        public double M2Load
        {
            get
            {
                return MLoad[1];
            }
            set
            {
                MLoad[1] = value;
            }
        }

        public double M3Load
        {
            get
            {
                return MLoad[2];
            }
            set
            {
                MLoad[2] = value;
            }
        }

        public double M4Load
        {
            get
            {
                return MLoad[3];
            }
            set
            {
                MLoad[3] = value;
            }
        }

        public double M5Load
        {
            get
            {
                return MLoad[4];
            }
            set
            {
                MLoad[4] = value;
            }
        }

        public double M6Load
        {
            get
            {
                return MLoad[5];
            }
            set
            {
                MLoad[5] = value;
            }
        }

        public double M7Load
        {
            get
            {
                return MLoad[6];
            }
            set
            {
                MLoad[6] = value;
            }
        }

        public double M8Load
        {
            get
            {
                return MLoad[7];
            }
            set
            {
                MLoad[7] = value;
            }
        }

        /// <summary>
        /// The engage and disengage members below only store values; nothing in this class sends a
        /// command or waits out a delay.
        /// </summary>
        public pstring EngageTCCommand
        {
            get
            {
                return engageTCCommand;
            }
            set
            {
                engageTCCommand = value;
            }
        }

        public double EngageTCDelay
        {
            get
            {
                return engageTCDelay;
            }
            set
            {
                engageTCDelay = value;
            }
        }

        public string EngageTCStatus
        {
            get
            {
                return engageTCStatus;
            }
            set
            {
                engageTCStatus = value;
            }
        }

        public pstring DisengageTCCommand
        {
            get
            {
                return disengageTCCommand;
            }
            set
            {
                disengageTCCommand = value;
            }
        }

        public double DisengageTCDelay
        {
            get
            {
                return disengageTCDelay;
            }
            set
            {
                disengageTCDelay = value;
            }
        }

        public string DisengageTCStatus
        {
            get
            {
                return disengageTCStatus;
            }
            set
            {
                disengageTCStatus = value;
            }
        }

        /// <summary>
        /// Builds the label from the number followed directly by the tool name, with no separator:
        /// tool 3 named Drill gives "3Drill".
        /// </summary>
        public override string ToString()
        {
            string toolName = string.Empty;
            // Any exception from the lookup or the name read is swallowed and leaves toolName
            // empty, so the label falls back to the bare number, such as "3".
            try
            {
             
                var toolInfoItem = MachController.I.ToolChanger.GetToolByNumber(ToolNumber);
                toolName = Tool.getTSToolProperty(toolInfoItem, ToolbitProps.ToolName).ToString();
                
            }
            catch
            {
            }
            return ToolNumber.ToString() + toolName;
        }
    }
}
