using System;
using System.ComponentModel;
using System.Globalization;

namespace SettingsData
{
    /// <summary>A thickness as the thickness lists show it.</summary>
    public class ThicknessItem
    {
        private readonly double thickness;

        public ThicknessItem(double thickness)
        {
            this.thickness = thickness;
        }

        /// <summary>The thickness in millimetres.</summary>
        public double ThicknessValue
        {
            get { return thickness; }
        }

        /// <summary>The thickness in the user's unit.</summary>
        public string ThicknessString
        {
            get { return Units.GetNumberString(thickness); }
        }

        public override string ToString()
        {
            return ThicknessString;
        }
    }

    /// <summary>A material name as the material lists show it.</summary>
    public class MaterialItem
    {
        private readonly string material;

        public MaterialItem(string material)
        {
            this.material = material;
        }

        public string MaterialValue
        {
            get { return material; }
        }

        public override string ToString()
        {
            return material;
        }
    }

    /// <summary>
    /// Shows a length kept in millimetres in the user's unit in the property grids, and reads
    /// what the user types back into millimetres.
    /// </summary>
    public class ConvertToUnits : DoubleConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is double)
                return Units.GetString((double)value);
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text != null)
            {
                double number;
                if (!Units.TryParse(text, out number))
                    throw new FormatException(text + " is not a length.");
                return Units.toMM(number);
            }
            return base.ConvertFrom(context, culture, value);
        }
    }

    /// <summary>The machine's configuration.</summary>
    public static class MachineConfiguration
    {
        /// <summary>Raised when a machine has been installed.</summary>
        public static event EventHandler MachineInstalled;

        /// <summary>Raises MachineInstalled: the machine's settings are ready.</summary>
        public static void OnMachineInstalled()
        {
            EventHandler handler = MachineInstalled;
            if (handler != null)
                handler(null, EventArgs.Empty);
        }
    }
}
