/*
 * Serializable settings object for one button. It holds a name, an owner, a position and size, two
 * integer status bits, the names of the buttons it turns on or off, the commands for turning on
 * and off, and a type. Each property only reads and writes its own backing field, with no checks
 * or side effects. The DisplayName attributes set the labels a property grid shows in place of the
 * member names.
 */
using System;
using System.ComponentModel;

namespace CylaRen
{
    /// <summary>
    /// Marks the class for runtime serialization, which stores the private backing fields directly.
    /// </summary>
    [Serializable()]
    public class AccessoryButton
    {
        /// <summary>
        /// Starts as an empty string rather than null, so a new button has a non-null name until a
        /// caller assigns null.
        /// </summary>
        private string m_Name = string.Empty;
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        private AccessoryButtonOwner m_Owner;
        public AccessoryButtonOwner Owner
        {
            get { return m_Owner; }
            set { m_Owner = value; }
        }

        /// <summary>
        /// Position and size default to 0 and are not range-checked, so negative or zero values are
        /// stored as given.
        /// </summary>
        private int m_Top;
        public int Top
        {
            get { return m_Top; }
            set { m_Top = value; }
        }

        private int m_Left;
        public int Left
        {
            get { return m_Left; }
            set { m_Left = value; }
        }
        private int m_Width;
        public int Width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        private int m_Height;
        public int Height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        private int m_OutputStatusBit;
        /// <summary>
        /// Only the label shown in a property grid changes; code still uses the property name.
        /// </summary>
        [DisplayName("Output Status Bit")]
        public int OutputStatusBit
        {
            get { return m_OutputStatusBit; }
            set { m_OutputStatusBit = value; }
        }

        private int m_TriggerStatusBit;
        [DisplayName("Trigger Status Bit")]
        public int TriggerStatusBit
        {
            get { return m_TriggerStatusBit; }
            set { m_TriggerStatusBit = value; }
        }

        /// <summary>
        /// Plain string that starts empty; this class does no lookup or validation of the value it
        /// holds.
        /// </summary>
        private string m_TurnsOnButton = string.Empty;
        [DisplayName("Turns On Button")]
        public string TurnsOnButton
        {
            get { return m_TurnsOnButton; }
            set { m_TurnsOnButton = value; }
        }

        private string m_TurnsOffButton = string.Empty;
        [DisplayName("Turns Off Button")]
        public string TurnsOffButton
        {
            get { return m_TurnsOffButton; }
            set { m_TurnsOffButton = value; }
        }

        /// <summary>
        /// Initialised from string.Empty, which relies on pstring accepting a conversion from
        /// string.
        /// </summary>
        private pstring m_TurnOnCommand = string.Empty;
        [DisplayName("Turn On Command")]
        public pstring TurnOnCommand
        {
            get { return m_TurnOnCommand; }
            set { m_TurnOnCommand = value; }
        }

        private pstring m_TurnOffCommand = string.Empty;
        [DisplayName("Turn Off Command")]
        public pstring TurnOffCommand
        {
            get { return m_TurnOffCommand; }
            set { m_TurnOffCommand = value; }
        }

        /// <summary>
        /// Has no initialiser, so a new button takes the default value of AccessoryButtonType.
        /// </summary>
        private AccessoryButtonType m_Type;
        public AccessoryButtonType Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }
    }
}
