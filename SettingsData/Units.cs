using System;
using System.ComponentModel;
using System.Globalization;

namespace SettingsData
{
    /// <summary>The units a length can be shown and typed in.</summary>
    public enum UnitType
    {
        [Description("Millimeters")]
        Millimeters,
        [Description("Centimeters")]
        Centimeters,
        [Description("Meters")]
        Meters,
        [Description("Microns")]
        Microns,
        [Description("Millimicrons")]
        Millimicrons,
        [Description("Inches")]
        Inches,
        [Description("Feet")]
        Feet,
        /// <summary>Inches, as the machine output names them.</summary>
        [Description("Inches")]
        inch,
        /// <summary>Inches, shown in fractions of an inch.</summary>
        [Description("Fractional inches")]
        InchFractional
    }

    /// <summary>
    /// Lengths are kept in millimetres; the user sees and types them in Globals.UIUnits.
    /// </summary>
    public static class Units
    {
        /// <summary>How many millimetres one of the unit is.</summary>
        public static double FindUnitScale(UnitType unit)
        {
            switch (unit)
            {
                case UnitType.Centimeters: return 10.0;
                case UnitType.Meters: return 1000.0;
                case UnitType.Microns: return 0.001;
                case UnitType.Millimicrons: return 0.000001;
                case UnitType.Inches:
                case UnitType.inch:
                case UnitType.InchFractional: return 25.4;
                case UnitType.Feet: return 304.8;
                default: return 1.0;
            }
        }

        /// <summary>The short name of a unit, put after a number.</summary>
        internal static string GetPostfix(UnitType unit)
        {
            switch (unit)
            {
                case UnitType.Centimeters: return "cm";
                case UnitType.Meters: return "m";
                case UnitType.Microns: return "\u00b5m";
                case UnitType.Millimicrons: return "nm";
                case UnitType.Inches:
                case UnitType.inch:
                case UnitType.InchFractional: return "in";
                case UnitType.Feet: return "ft";
                default: return "mm";
            }
        }

        /// <summary>The short name of the user's unit.</summary>
        public static string UnitPostfix
        {
            get { return GetPostfix(Globals.UIUnits); }
        }

        /// <summary>A length in the user's unit made millimetres.</summary>
        public static double toMM(double value)
        {
            return toMM(value, Globals.UIUnits);
        }

        public static decimal toMM(decimal value)
        {
            return (decimal)toMM((double)value);
        }

        /// <summary>A number of any numeric type made millimetres, of the same type.</summary>
        public static object toMM(object value)
        {
            return Convert.ChangeType(toMM(Convert.ToDouble(value, CultureInfo.CurrentCulture)), value.GetType(), CultureInfo.CurrentCulture);
        }

        public static double toMM(double value, UnitType unit)
        {
            return value * FindUnitScale(unit);
        }

        /// <summary>A length in millimetres made the user's unit.</summary>
        public static double fromMM(double value)
        {
            return fromMM(value, Globals.UIUnits);
        }

        public static double fromMM(double value, UnitType unit)
        {
            return value / FindUnitScale(unit);
        }

        /// <summary>The format of a number with the user's decimals, trailing zeros left off.</summary>
        private static string DecimalsFormat(string integerPart)
        {
            int decimals = Math.Max(0, Globals.UIUnitsDecimals);
            return decimals == 0 ? integerPart : integerPart + "." + new string('#', decimals);
        }

        /// <summary>A length in millimetres as the user's unit shows it: "12.5".</summary>
        public static string GetString(double value)
        {
            return fromMM(value).ToString(DecimalsFormat("0"), CultureInfo.CurrentCulture);
        }

        /// <summary>A length in millimetres in the user's unit with all the decimals: "12.500".</summary>
        public static string GetFString(double value)
        {
            return fromMM(value).ToString("F" + Math.Max(0, Globals.UIUnitsDecimals), CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// A length in millimetres in the user's unit with thousands separators, in the given
        /// number format or the current one.
        /// </summary>
        public static string GetNumberString(double value, IFormatProvider format = null)
        {
            return fromMM(value).ToString(DecimalsFormat("#,0"), format ?? CultureInfo.CurrentCulture);
        }

        /// <summary>Reads a number as the user types it, in the user's unit.</summary>
        public static bool TryParse(string text, out double value)
        {
            return double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out value);
        }

        /// <summary>
        /// Reads a length as the user types it, in the user's unit, and gives millimetres; text
        /// that is not a number gives 0.
        /// </summary>
        public static double FromUnitString(string text)
        {
            double value;
            if (!TryParse(text, out value))
                return 0;
            return toMM(value);
        }
    }

    /// <summary>A unit as the unit lists show it.</summary>
    public class UnitItem
    {
        private readonly UnitType unit;

        public UnitItem(UnitType unit)
        {
            this.unit = unit;
        }

        /// <summary>The unit's short name: the value kept in Globals.DXFFileUnits.</summary>
        public string UnitPostFix
        {
            get { return Units.GetPostfix(unit); }
        }

        public string Unit
        {
            get { return UnitPostFix; }
        }

        public string UnitName
        {
            get { return unit.ToString(); }
        }

        public string DisplayText
        {
            get { return UnitName + " (" + UnitPostFix + ")"; }
        }

        public override string ToString()
        {
            return DisplayText;
        }
    }
}
