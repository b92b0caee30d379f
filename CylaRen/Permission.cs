using System;
using System.Xml.Serialization;
using System.ComponentModel;

namespace CylaRen
{
    /// <summary>
    /// Structure for security permissions.  Applications in the secure space 
    /// can have their functions distributed via a function which contains 
    /// relevant permissions for use as an implementation of a permission based
    /// users/groups security model
    /// </summary>
    [Serializable]
    public class Permission
    {
        private int _TimeCreated;
        private string _FunctionName;
        private int _AccessLevel;

        public Permission()
        {
        }

        public Permission(string functionname, int accessLevel)
        {
            // Seconds 0 to 59 give a TimeCreated of 22 to 140.
            _TimeCreated = ((DateTime.Now).Second + 11) * 2;
            FunctionName = functionname;
            AccessLevel = accessLevel;
        }

        [Browsable(false)]
        public int TimeCreated
        {
            get { return _TimeCreated; }
            set { _TimeCreated = value; }
        }

        [DisplayName("Function Name")]
        public string FunctionName
        {
            get { return _FunctionName; }
            set { _FunctionName = value; }
        }

        /// <summary>
        /// Not written to XML; AccessLevelHashed carries the level instead.
        /// </summary>
        [XmlIgnore]
        [DisplayName("Access Level")]
        public int AccessLevel
        {
            get { return AccessLevelHashed & 255; }
            // Only levels 0 to 255 read back unchanged, because the getter keeps the low 8 bits.
            // Example: TimeCreated 30 and level 5 store 5 | 30720 = 30725, which reads back as 5.
            set { AccessLevelHashed = value | (TimeCreated << 10); }
        }

        [Browsable(false)]
        public int AccessLevelHashed
        {
            get { return _AccessLevel; }
            set { _AccessLevel = value; }
        }
    }
}
