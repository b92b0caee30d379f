using System;
using System.Collections.Generic;

namespace CaldaRen.Dxf
{
    /// <summary>
    /// What a standard DXF header variable means, looked up by its name ("$EXTMIN").
    /// </summary>
    public class DXFStandardVariableDescription
    {
        private static readonly Dictionary<string, DXFStandardVariableDescription> byName =
            new Dictionary<string, DXFStandardVariableDescription>(StringComparer.OrdinalIgnoreCase);

        static DXFStandardVariableDescription()
        {
            Add("$ACADVER", "The AutoCAD drawing database version number");
            Add("$ACADMAINTVER", "Maintenance version number");
            Add("$DWGCODEPAGE", "Drawing code page");
            Add("$INSBASE", "Insertion base set by BASE command (in WCS)");
            Add("$EXTMIN", "X, Y, and Z drawing extents lower-left corner (in WCS)");
            Add("$EXTMAX", "X, Y, and Z drawing extents upper-right corner (in WCS)");
            Add("$LIMMIN", "XY drawing limits lower-left corner (in WCS)");
            Add("$LIMMAX", "XY drawing limits upper-right corner (in WCS)");
            Add("$ORTHOMODE", "Ortho mode on if nonzero");
            Add("$REGENMODE", "REGENAUTO mode on if nonzero");
            Add("$FILLMODE", "Fill mode on if nonzero");
            Add("$QTEXTMODE", "Quick Text mode on if nonzero");
            Add("$MIRRTEXT", "Mirror text if nonzero");
            Add("$LTSCALE", "Global linetype scale");
            Add("$ATTMODE", "Attribute visibility");
            Add("$TEXTSIZE", "Default text height");
            Add("$TRACEWID", "Default trace width");
            Add("$TEXTSTYLE", "Current text style name");
            Add("$CLAYER", "Current layer name");
            Add("$CELTYPE", "Entity linetype name, or BYBLOCK or BYLAYER");
            Add("$CECOLOR", "Current entity color number");
            Add("$CELTSCALE", "Current entity linetype scale");
            Add("$DIMSCALE", "Overall dimensioning scale factor");
            Add("$DIMASZ", "Dimensioning arrow size");
            Add("$DIMTXT", "Dimensioning text height");
            Add("$LUNITS", "Units format for coordinates and distances");
            Add("$LUPREC", "Units precision for coordinates and distances");
            Add("$AUNITS", "Units format for angles");
            Add("$AUPREC", "Units precision for angles");
            Add("$MENU", "Name of menu file");
            Add("$ELEVATION", "Current elevation set by ELEV command");
            Add("$THICKNESS", "Current thickness set by ELEV command");
            Add("$ANGBASE", "Angle 0 direction");
            Add("$ANGDIR", "1 = Clockwise angles, 0 = Counterclockwise angles");
            Add("$PDMODE", "Point display mode");
            Add("$PDSIZE", "Point display size");
            Add("$PLINEWID", "Default polyline width");
            Add("$HANDSEED", "Next available handle");
            Add("$UCSORG", "Origin of current UCS (in WCS)");
            Add("$UCSXDIR", "Direction of the current UCS X axis (in WCS)");
            Add("$UCSYDIR", "Direction of the current UCS Y axis (in WCS)");
            Add("$INSUNITS", "Default drawing units for AutoCAD DesignCenter blocks");
            Add("$MEASUREMENT", "Sets drawing units: 0 = English, 1 = Metric");
            Add("$TDCREATE", "Local date/time of drawing creation");
            Add("$TDUPDATE", "Local date/time of last drawing update");
        }

        private static void Add(string name, string description)
        {
            byName.Add(name, new DXFStandardVariableDescription(name, description));
        }

        private DXFStandardVariableDescription(string name, string description)
        {
            Name = name;
            Description = description;
        }

        public string Name { get; private set; }

        public string Description { get; private set; }

        /// <summary>
        /// The description of the variable, or null for a name that is not a standard one.
        /// </summary>
        public static DXFStandardVariableDescription ByName(string name)
        {
            DXFStandardVariableDescription description;
            if (name != null && byName.TryGetValue(name, out description))
                return description;
            return null;
        }
    }
}
