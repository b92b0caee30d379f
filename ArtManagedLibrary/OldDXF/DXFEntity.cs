/*
 * Holds the common properties of one DXF drawing entity, each as a value plus a flag that records
 * whether it was ever set, and turns them into DXF group code and value line pairs. Setters store
 * the value, raise the flag and mark the cached text stale. getDXF then rebuilds the text by
 * joining every per-property getter in a fixed order, and subclasses add their own pairs through
 * getExtendedDXF. Properties that were never set add nothing to the output, and subclasses must
 * supply Bounds, the box the entity covers.
 */
using System;

namespace ArtManagedLibrary.OldDXF
{
    /// <summary>
    /// This is a tool for generating DXF for single entities
    /// </summary>
    [CLSCompliant(false)]
    public abstract partial class DXFEntity : DXFOutputType
    {
        /// <summary>
        /// Group codes written before each value: every DXF getter below emits its code on one line
        /// and the value on the next. These fields are public and writable. A change to one shows
        /// up only once the cached text is rebuilt, and only the setters clear dxfFresh.
        /// </summary>
        public static String ScaleCODE = "48";
        public static String LinetypeNameCODE = "6";
        public static String ElevationCODE = "38";
        public static String ThicknessCODE = "39";
        public static String ColorCODE = "62";
        public static String SpaceTypeCODE = "67";
        public static String ExtrusionXCODE = "210";
        public static String ExtrusionYCODE = "220";
        public static String ExtrusionZCODE = "230";
        /// <summary>
        /// Code 0 introduces the entity type name, which is why getDXF puts the header pair first.
        /// </summary>
        public static String HeaderCODE = "0";
        public static String HandleCODE = "5";
        public static String LayerCODE = "8";

        /// <summary>
        /// A new entity starts with every property unset and no cached text, so its output holds
        /// only what is set afterwards.
        /// </summary>
        public DXFEntity()
        {
            clear();
        }

        /// <summary>
        /// Each subclass reports the box its geometry covers, and DXFLineMesh combines these boxes
        /// across its entities.
        /// </summary>
        public abstract CydeDor.Bounds Bounds
        {
            get;
        }

        /// <summary>
        /// Drops every set flag and the cached text but leaves the stored values in place. Those
        /// values are then ignored, because each DXF getter checks only its flag. dxf ends up null,
        /// and dxfFresh false makes the next getDXF rebuild it.
        /// </summary>
        private void clear()
        {
            this.scale = false;
            this.linetypeName = false;
            this.elevation = false;
            this.thickness = false;
            this.color = false;
            this.spaceType = false;
            this.extrusionX = false;
            this.extrusionY = false;
            this.extrusionZ = false;
            this.handle = false;
            this.header = false;
            this.layer = false;
            dxfFresh = false;
            dxf = String.Empty;
            dxf = null;
        }

        #region Input

        /// <summary>
        /// Scale of the entity
        /// </summary>
        private bool scale = false;
        private double scaleval;
        /// <summary>
        /// Until setScale runs, hasScale is false and getScale returns 0, the double default; the
        /// other has/get pairs behave the same way, with null for strings.
        /// </summary>
        public bool hasScale()
        {
            return scale;
        }
        public double getScale()
        {
            return scaleval;
        }
        /// <summary>
        /// Every setter follows this pattern: store the value, raise its flag so the matching DXF
        /// getter emits it, and clear dxfFresh so getDXF rebuilds instead of returning stale text.
        /// </summary>
        public void setScale(double val)
        {
            scale = true;
            scaleval = val;
            dxfFresh = false;
        }

        /// <summary>
        /// The name of the line type that will be drawn
        /// </summary>
        private bool linetypeName = false;
        private String linetypeNameval;
        public bool hasLinetypeName()
        {
            return linetypeName;
        }
        public String getLinetypeName()
        {
            return linetypeNameval;
        }
        /// <summary>
        /// A null name still counts as set, so getLinetypeNameDXF writes code 6 followed by an
        /// empty value line, because concatenating null adds no text.
        /// </summary>
        public void setLinetypeName(String val)
        {
            linetypeName = true;
            linetypeNameval = val;
            dxfFresh = false;
        }

        /// <summary>
        /// How high above the base plane that the entity is placed
        /// </summary>
        private bool elevation = false;
        private double elevationval;
        public bool hasElevation()
        {
            return elevation;
        }
        public double getElevation()
        {
            return elevationval;
        }
        public void setElevation(double val)
        {
            elevation = true;
            elevationval = val;
            dxfFresh = false;
        }

        /// <summary>
        /// How thick the entity is
        /// </summary>
        private bool thickness = false;
        private double thicknessval;
        public bool hasThickness()
        {
            return thickness;
        }
        public double getThickness()
        {
            return thicknessval;
        }
        public void setThickness(double val)
        {
            thickness = true;
            thicknessval = val;
            dxfFresh = false;
        }

        /// <summary>
        /// The color of the entity by index
        /// </summary>
        private bool color = false;
        private int colorval;
        public bool hasColor()
        {
            return color;
        }
        public int getColor()
        {
            return colorval;
        }
        /// <summary>
        /// Any int is stored as given; no range check is made here.
        /// </summary>
        public void setColor(int val)
        {
            color = true;
            colorval = val;
            dxfFresh = false;
        }

        /// <summary>
        /// What space the entity should be placed in: 0 is model space (top), 1 is paper space (layouts)
        /// </summary>
        private bool spaceType = false;
        private int spaceTypeval;
        public bool hasSpaceType()
        {
            return spaceType;
        }
        public int getSpaceType()
        {
            return spaceTypeval;
        }
        /// <summary>
        /// Any int is stored; the 0 and 1 in the summary above are not enforced by this setter.
        /// </summary>
        public void setSpaceType(int val)
        {
            spaceType = true;
            spaceTypeval = val;
            dxfFresh = false;
        }

        /// <summary>
        /// The direction of extrusion
        /// </summary>
        private bool extrusionX = false;
        private double extrusionXval;
        public bool hasExtrusionX()
        {
            return extrusionX;
        }
        public double getExtrusionX()
        {
            return extrusionXval;
        }
        /// <summary>
        /// The three extrusion components are set and emitted independently, so setting only X
        /// writes just the 210 pair.
        /// </summary>
        public void setExtrusionX(double val)
        {
            extrusionX = true;
            extrusionXval = val;
            dxfFresh = false;
        }

        private bool extrusionY = false;
        private double extrusionYval;
        public bool hasExtrusionY()
        {
            return extrusionY;
        }
        public double getExtrusionY()
        {
            return extrusionYval;
        }
        public void setExtrusionY(double val)
        {
            extrusionY = true;
            extrusionYval = val;
            dxfFresh = false;
        }

        private bool extrusionZ = false;
        private double extrusionZval;
        public bool hasExtrusionZ()
        {
            return extrusionZ;
        }
        public double getExtrusionZ()
        {
            return extrusionZval;
        }
        public void setExtrusionZ(double val)
        {
            extrusionZ = true;
            extrusionZval = val;
            dxfFresh = false;
        }

        private bool handle = false;
        private String handleval;
        public bool hasHandle()
        {
            return handle;
        }
        public String getHandle()
        {
            return handleval;
        }
        /// <summary>
        /// The handle string is written exactly as given, with no formatting, and getDXF places it
        /// right after the header pair.
        /// </summary>
        public void setHandle(String val)
        {
            handle = true;
            handleval = val;
            dxfFresh = false;
        }

        /// <summary>
        /// This is the text that describes what kind of DXFEntity this is: e.g. LINE or TEXT
        /// </summary>
        private bool header = false;
        private String headerval;
        public bool hasHeader()
        {
            return header;
        }
        public String getHeader()
        {
            return headerval;
        }
        /// <summary>
        /// An entity with no header still produces its other pairs, just without the leading 0
        /// pair.
        /// </summary>
        public void setHeader( String val)
        {
            header = true;
            headerval = val;
            dxfFresh = false;
        }

        /// <summary>
        /// The name of the layer where this entity should be placed
        /// </summary>
        private bool layer = false;
        private String layerval;
        public bool hasLayer()
        {
            return layer;
        }
        public String getLayer()
        {
            return layerval;
        }
        public void setLayer(String val)
        {
            layer = true;
            layerval = val;
            dxfFresh = false;
        }

        #endregion

        #region Output

        /// <summary>
        /// True while dxf matches the current property values. Every setter shown, here and in
        /// DXFLine, sets it to false, and getDXF sets it back to true after rebuilding.
        /// </summary>
        protected bool dxfFresh = false;
        /// <summary>
        /// Last text built by getDXF; null until the first build.
        /// </summary>
        protected String dxf;
        /// <summary>
        /// Each of these getters returns a group code line and then a value line, each ending with
        /// Environment.NewLine, or an empty string when the value is unset. For example,
        /// setColor(3) makes getColorDXF return "62", newline, "3", newline. Doubles are turned
        /// into text with the invariant culture's number format.
        /// </summary>
        public String getScaleDXF()
        {
            if (scale == false)
                return String.Empty;
            // For example, 1.5 is written as 1.5 whatever the machine's locale, so the decimal
            // separator never becomes a comma.
            return ScaleCODE + System.Environment.NewLine + scaleval.ToString(System.Globalization.CultureInfo.InvariantCulture) + System.Environment.NewLine;
        }
        public String getLinetypeNameDXF()
        {
            if (linetypeName == false)
                return String.Empty;
            return LinetypeNameCODE + System.Environment.NewLine + linetypeNameval + System.Environment.NewLine;
        }
        public String getElevationDXF()
        {
            if (elevation == false)
                return String.Empty;
            return ElevationCODE + System.Environment.NewLine + elevationval.ToString(System.Globalization.CultureInfo.InvariantCulture) + System.Environment.NewLine;
        }
        public String getThicknessDXF()
        {
            if (thickness == false)
                return String.Empty;
            return ThicknessCODE + System.Environment.NewLine + thicknessval.ToString(System.Globalization.CultureInfo.InvariantCulture) + System.Environment.NewLine;
        }
        public String getColorDXF()
        {
            if (color == false)
                return String.Empty;
            // The int is joined by plain string concatenation, not with the invariant culture that
            // the double getters pass.
            return ColorCODE + System.Environment.NewLine + colorval + System.Environment.NewLine;
        }
        public String getSpaceTypeDXF()
        {
            if (spaceType == false)
                return String.Empty;
            return SpaceTypeCODE + System.Environment.NewLine + spaceTypeval + System.Environment.NewLine;
        }
        public String getExtrusionXDXF()
        {
            if (extrusionX == false)
                return String.Empty;
            return ExtrusionXCODE + System.Environment.NewLine + extrusionXval.ToString(System.Globalization.CultureInfo.InvariantCulture) + System.Environment.NewLine;
        }
        public String getExtrusionYDXF()
        {
            if (extrusionY == false)
                return String.Empty;
            return ExtrusionYCODE + System.Environment.NewLine + extrusionYval.ToString(System.Globalization.CultureInfo.InvariantCulture) + System.Environment.NewLine;
        }
        public String getExtrusionZDXF()
        {
            if (extrusionZ == false)
                return String.Empty;
            return ExtrusionZCODE + System.Environment.NewLine + extrusionZval.ToString(System.Globalization.CultureInfo.InvariantCulture) + System.Environment.NewLine;
        }
        public String getHandleDXF()
        {
            if (handle == false)
                return String.Empty;
            return HandleCODE + System.Environment.NewLine + handleval + System.Environment.NewLine;
        }

        public String getHeaderDXF()
        {
            if (header == false)
                return String.Empty;
            return HeaderCODE + System.Environment.NewLine + headerval + System.Environment.NewLine;
        }
        public String getLayerDXF()
        {
            if (layer == false)
                return String.Empty;
            return LayerCODE + System.Environment.NewLine + layerval + System.Environment.NewLine;
        }

        /// <summary>
        /// Subclasses override this to add their own pairs, which getDXF inserts after the
        /// extrusion pairs and before the scale pair; the base adds nothing.
        /// </summary>
        protected virtual String getExtendedDXF()
        {
            return String.Empty;
        }

        public String getDXF()
        {
            if( dxfFresh == false )
            {
                // The order is fixed: header, handle, layer, linetype, elevation, thickness,
                // color, space, extrusion X/Y/Z, subclass pairs, then scale. Reordering the terms
                // here reorders the pairs in the output.
                dxf = getHeaderDXF() + getHandleDXF() + getLayerDXF() + getLinetypeNameDXF() + getElevationDXF() + getThicknessDXF() + getColorDXF() + getSpaceTypeDXF() + getExtrusionXDXF() + getExtrusionYDXF() + getExtrusionZDXF() + getExtendedDXF() + getScaleDXF();
                dxfFresh = true;
            }
            return dxf;
        }

        #endregion
    }
}
