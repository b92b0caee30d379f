/*
 * Extends Tool with plasma cutting settings, each a plain get/set property over a private backing
 * field. The System.ComponentModel DisplayName and Description attributes give property editors
 * such as PropertyGrid the label and help text to show. The power pair is redeclared with new so
 * it can carry amp labels while its values are still stored in the base Tool.
 */
using System.ComponentModel;

namespace CylaRen.Tools
{
    public class PlasmaTorch : Tool
    {
        /// <summary>
        /// Backing fields start at 0 and the setters accept any double, negative or NaN included,
        /// so whoever uses a value must check its range.
        /// </summary>
        double iavcspeed;
        double iavcvolts;
        double iavcoff;
        double iavcminradius;
        double iavcbackup;
        double iavccreep;
        double iavcaccel;
        double iihsaccel;
        double iihsspeed;
        double iPierceHeight;
        double iCutHeight;
        double iCornerCurrent;
        /// <summary>
        /// Both gas choices use GasType, so a torch that has not been set holds that enum's zero
        /// value for each of them.
        /// </summary>
        GasType ePlasmaGas;
        GasType eShieldGas;
        double iPlasmaCutflow;
        double iPlasmaPreflow;
        double iShieldCutflow;
        double iShieldPreflow;
        double iN2MixSetPoint;
        double iGas2MixSetPoint;
        double iArcSlowRadius;
        double iArcSlowPercent;
        double iCornerDwellAngle;
        double iCornerDwellTime;

        /// <summary>
        /// Because new hides the base property instead of overriding it, code that holds the object
        /// as a Tool reaches the base property directly. Both paths read and write the same base
        /// value, so a setting made through either one is seen by the other.
        /// </summary>
        [Description("Default Amps for this tool")]
        [DisplayName("Default Amps")]
        public new double DefaultPower { get { return base.DefaultPower; } set { base.DefaultPower = value; } }

        /// <summary>
        /// Forwards the same way as DefaultPower: the value lives in the base Tool, and only its
        /// label changes here.
        /// </summary>
        [DisplayName("Maximum Amps")]
        [Description("Maximum Amps for this tool")]
        public new double MaximumPower { get { return base.MaximumPower; } set { base.MaximumPower = value; } }

        [Description("")]
        [DisplayName("AVC Speed")]
        public double AVCSpeed { get { return iavcspeed; } set { iavcspeed = value; } }

        [Description("")]
        [DisplayName("AVC Volts")]
        public double AVCVolts { get { return iavcvolts; } set { iavcvolts = value; } }

        [DisplayName("AVC Off")]
        [Description("")]
        public double AVCOff { get { return iavcoff; } set { iavcoff = value; } }

        [Description("")]
        [DisplayName("AVC Minimum Radius")]
        public double AVCMinimumRadius { get { return iavcminradius; } set { iavcminradius = value; } }

        [DisplayName("AVC Backup")]
        [Description("")]
        public double AVCBackup { get { return iavcbackup; } set { iavcbackup = value; } }

        [DisplayName("AVC Creep")]
        [Description("")]
        public double AVCCreep { get { return iavccreep; } set { iavccreep = value; } }

        [DisplayName("AVC Acceleration")]
        [Description("")]
        public double AVCAccel { get { return iavcaccel; } set { iavcaccel = value; } }

        [DisplayName("IHS Acceleration")]
        [Description("")]
        public double IHSAcceleration { get { return iihsaccel; } set { iihsaccel = value; } }

        [DisplayName("IHS Speed")]
        [Description("")]
        public double IHSSpeed { get { return iihsspeed; } set { iihsspeed = value; } }

        [DisplayName("Pierce Height")]
        [Description("")]
        public double PierceHeight { get { return iPierceHeight; } set { iPierceHeight = value; } }

        [DisplayName("Cut Height")]
        [Description("")]
        public double CutHeight { get { return iCutHeight; } set { iCutHeight = value; } }

        [DisplayName("Corner Current")]
        [Description("")]
        public double CornerCurrent { get { return iCornerCurrent; } set { iCornerCurrent = value; } }

        /// <summary>
        /// Plasma and shield gas are stored in separate fields, so setting one leaves the other
        /// unchanged.
        /// </summary>
        [Description("")]
        [DisplayName("Plasma Gas")]
        public GasType PlasmaGas { get { return ePlasmaGas; } set { ePlasmaGas = value; } }

        [Description("")]
        [DisplayName("Shield Gas")]
        public GasType ShieldGas { get { return eShieldGas; } set { eShieldGas = value; } }

        [Description("")]
        [DisplayName("Plasma Cutflow")]
        public double PlasmaCutflow { get { return iPlasmaCutflow; } set { iPlasmaCutflow = value; } }

        [Description("")]
        [DisplayName("Plasma Preflow")]
        public double PlasmaPreflow { get { return iPlasmaPreflow; } set { iPlasmaPreflow = value; } }

        [Description("")]
        [DisplayName("Shield Cutflow")]
        public double ShieldCutflow { get { return iShieldCutflow; } set { iShieldCutflow = value; } }

        [Description("")]
        [DisplayName("Shield Preflow")]
        public double ShieldPreflow { get { return iShieldPreflow; } set { iShieldPreflow = value; } }

        /// <summary>
        /// The two mix setpoints are independent values; nothing here ties them to the chosen gases
        /// or checks them against each other.
        /// </summary>
        [Description("")]
        [DisplayName("N2 Mix Setpoint")]
        public double N2MixSetPoint { get { return iN2MixSetPoint; } set { iN2MixSetPoint = value; } }

        [DisplayName("Gas 2 Mix Setpoint")]
        [Description("")]
        public double Gas2MixSetPoint { get { return iGas2MixSetPoint; } set { iGas2MixSetPoint = value; } }

        [Description("")]
        [DisplayName("Arc Slow Radius")]
        public double ArcSlowRadius { get { return iArcSlowRadius; } set { iArcSlowRadius = value; } }

        [DisplayName("Arc Slow Percent")]
        [Description("")]
        public double ArcSlowPercent { get { return iArcSlowPercent; } set { iArcSlowPercent = value; } }

        /// <summary>
        /// Dwell angle and dwell time are stored separately and not checked against each other, so
        /// one can be set without the other.
        /// </summary>
        [Description("")]
        [DisplayName("Corner Dwell Angle")]
        public double CornerDwellAngle { get { return iCornerDwellAngle; } set { iCornerDwellAngle = value; } }

        [DisplayName("Corner Dwell Time")]
        [Description("")]
        public double CornerDwellTime { get { return iCornerDwellTime; } set { iCornerDwellTime = value; } }

    }
}
