/*
 * Holds per-motor settings and live position for a motion controller. Each Motor carries
 * component-model attributes for editing in a property grid, along with axis scaling, feed and
 * acceleration limits, homing parameters, soft limits, offset selection and public status flags.
 * Raw counts arrive through PositionCounts, which also derives the position in units by dividing
 * by Scale. UserPosition then subtracts MasterOffset, which calculateMasterOffset rebuilds from
 * MachController.I.SelectedCell. MotorConfiguration groups motors into a numbered list, and
 * HomingActiveState names the home trigger state.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System;
using System.ComponentModel;

namespace CylaRen
{
/// <summary>
/// Marked Serializable, so binary serialization copies the whole instance, including the public
/// status fields.
/// </summary>
[Serializable()]
	
	
	
	//********************************************************************
    public class Motor : INumber
    //********************************************************************
    {
		/// <summary>
		/// The status word and flags are public fields, not properties. Designers such as
		/// PropertyGrid list only properties, so these are not shown there.
		/// </summary>
		[Description("Position rolls over at this position")]
		[Category("Motor" )]
        public Int64 MotorStatus = 0;
        /// <summary>
        /// Nothing in this class sets these flags or derives them from MotorStatus, so they hold
        /// whatever the caller last assigned.
        /// </summary>
        public bool MotorActive = false;
        public bool MotorOpenLoop = false;
        public bool MotorRunningProg = false;
        public bool MotorDwell = false;
        public bool MotorStopped = false;
        public bool MotorHoming = false;
        public bool MotorAmpEnabled = false;
        public bool MotorOnLimit = false;
        public bool MotorHomeComplete = false;
        public bool MotorTriggerMove = false;
        public bool MotorI2TAmpFault = false;
        public bool MotorAmpFault = false;
        public bool MotorFatalFollow = false;
        public bool MotorWarningFollow = false;
        public bool MotorInPosition = false;
        //Motor Variables        
        
        
        
        #region General Motor Definition
        /// <summary>
        /// file wide unique motor index
        /// </summary>
        int _Number = 0;
		
		/// <summary>
		/// The leading tab in the display name sorts before any letter, so an alphabetically sorted
		/// grid lists Number first within its category.
		/// </summary>
		[Description("Motor Connection Number")]
        [Category("Motor")]
        [DisplayName("\tNumber")]
        public int Number
        {
            get { return _Number; }
            set { _Number = value; }
        }
        
        /// <summary>
        /// Defaults to true, whereas every status flag above starts false.
        /// </summary>
        bool _Active = true;

        [Description("Motor proccessed by controller")]
        [Category("Motor")]
        public bool Active
        {
            get { return _Active; }
            set { _Active = value; }
        }        
        
        
        
        
        #endregion

        //********************************************************************
        #region Axis Definition for Motor
        //********************************************************************

        int _CoordSys;
        /// <summary>
        /// Task for this motor
        /// </summary>
        [Category("Motor")]        
        [Description("Coordinate System ID for machine" )]
        public int CoordSys
        {
            get { return _CoordSys; }
            set { _CoordSys = value; }
        }        
        
            
        
        /// <summary>
        /// A new motor is a Y axis until configured otherwise.
        /// </summary>
        AxisType _AxisDefinition = AxisType.Y;
        /// <summary>
        /// Axis definition for scaling motor
        /// </summary>
        [Description("X/Y/Z/A/B/C/U/V/W")]
        [Category("Motor")]
        public AxisType AxisDefinition
        {
            get { return _AxisDefinition; }
            set { _AxisDefinition = value; }
        }

        /// <summary>
        /// Defaults to 0, and the PositionCounts setter divides by this value, so it must be set
        /// before counts are fed in.
        /// </summary>
        double _Scale;
        /// <summary>
        /// motor counts in encoder units per unit on part
        /// </summary>
        [Category("Motor")]
        [Description("Encoder counts per unit")]
        public double Scale
        {
            get { return _Scale; }
            set { _Scale = value; }
        }

        /// <summary>
        /// Nothing in this class adds AxisOffset into Position or UserPosition.
        /// </summary>
        double _AxisOffset;
        /// <summary>
        /// offset added to commmanded position
        /// </summary>
        [Description("Constant offset added to motor position (Encoder Counts)")]
        [Category("Motor")]
        public double AxisOffset
        {
            get { return _AxisOffset; }
            set { _AxisOffset = value; }
        }

        bool _AxisPrimary;
        /// <summary>
        /// true = return axis position, false = return axis error
        /// </summary>
        [Category("Motor")]
        [Description("Is the primary motor for the axis")]
        public bool AxisPrimary
        {
            get { return _AxisPrimary; }
            set { _AxisPrimary = value; }
        }

        string _DisplayAs="";

        [Category("Motor")]
        [Description("Axis display text to operator")]
        public string DisplayAs
        {
            get { return _DisplayAs; }
            set { _DisplayAs = value; }
        }
        int _DisplayPosition=0;

        [Category("Motor")]
        [Description("Index position in axis display")]
        public int DisplayPosition
        {
            get { return _DisplayPosition; }
            set { _DisplayPosition = value; }
        }
        bool _Show = false;

        [Category("Motor")]
        [Description("Motor position displayed to operator")]
        public bool Show
        {
            get { return _Show; }
            set { _Show = value; }
        }

        #endregion
        //********************************************************************
        #region Axis Profile Definition

        //********************************************************************
        double _MaximumAcceleration;

        [Description("Physical acceleration limit of motor")]
        [Category("Motor")]
        public double MaximumAcceleration
        {
            get { return _MaximumAcceleration; }
            set { _MaximumAcceleration = value; }
        }
        double _JogAcceleration;

        [Category("Motor")]
        [Description("Acceleration when manually jogging")]
        public double JogAcceleration
        {
            get { return _JogAcceleration; }
            set { _JogAcceleration = value; }
        }
        double _MaximumFeed;

        [Description("Physical maxmimum feedrate of motor")]
        [Category("Motor")]
        public double MaximumFeed
        {
            get { return _MaximumFeed; }
            set { _MaximumFeed = value; }
        }

        //********************************************************************
        double _JogFeed =30.0;

        [Description("Feedrate when manually jogging")]
        [Category("Motor")]
        public double JogFeed
        {
            get { return _JogFeed; }
            set { _JogFeed = value; }
        }

        double _HomeFeed;
        /// <summary>
        /// feedrate to home motor, if negative will search in - direction
        /// </summary>
        [Category("Motor")]
        [Description("Feed rate units/min when homing. +/- = direction")]
        public double HomeFeed
        {
            get { return _HomeFeed; }
            set { _HomeFeed = value; }
        }

        int _HomeSeq;
        /// <summary>
        /// determines order for homing. low to high
        /// </summary>
        [Description("Defines order of homing move")]
        [Category("Motor")]
        public int HomeSeq
        {
            get { return _HomeSeq; }
            set { _HomeSeq = value; }
        }

        /// <summary>
        /// The literal 0 converts implicitly to the enum, so the default trigger state is
        /// HomingActiveState.All.
        /// </summary>
        HomingActiveState _HomeActiveState = 0;

        [Description("Defines home trigger state")]
        [Category("Motor")]
        public HomingActiveState HomeActiveState
        {
            get { return _HomeActiveState; }
            set { _HomeActiveState = value; }
        }

        double _HomeOffset;
        /// <summary>
        /// Offset from trigger in units
        /// </summary>
        [Category("Motor")]
        [Description("Home offset from limit switch")]
        public double HomeOffset
        {
            get { return _HomeOffset; }
            set { _HomeOffset = value; }
        }

        /// <summary>
        /// The setters of both soft limits store any value. Nothing here checks that the minimum
        /// stays below the maximum, or clamps Position to them.
        /// </summary>
        double _MaximumPosition;
        /// <summary>
        /// Maximum position in user units. simple limit
        /// </summary>
		
		[Category("Motor")]
        [Description("Soft maximum absolute limit")]
        public double MaximumPosition
        {
            get { return _MaximumPosition; }
            set { _MaximumPosition = value; }
        }

        double _MinimumPosition;
        /// <summary>
        /// Minimum position in user units. simple limit
        /// </summary>
		[Category("Motor")]
        [Description("Soft minimum absolute limit")]
        public double MinimumPosition
        {
            get { return _MinimumPosition; }
            set { _MinimumPosition = value; }
        }
        #endregion

        //********************************************************************
        #region Offset Parameters
        //********************************************************************        
        int _OffsetNumber=0;
        /// <summary>
        /// Used in calculateMasterOffset as the index into the selected cell's Offset and Size. It
        /// must be a valid index there whenever UseCellOffset or UseMaterialOffset is true.
        /// </summary>
        [Category("Motor")]
        [Description("Selects Workcell Offset Number to apply from cell definition")]
        public int OffsetNumber
        {
            get { return _OffsetNumber; }
            set { _OffsetNumber = value; }
        }
        bool _UseMaterialOffset = false;
        [Category("Motor")]
        [Description("Set whether Material Size is included in Motor Offset")]
        public bool UseMaterialOffset
        {
            get { return _UseMaterialOffset; }
            set { _UseMaterialOffset = value; }
        }
        bool _UseToolOffset = false;
        [Category("Motor")]
        [Description("Set whether Tool Offset is included in Motor Offset")]
        public bool UseToolOffset
        {
            get { return _UseToolOffset; }
            set { _UseToolOffset = value; }
        }

        bool _UseCellOffset = false;        
        [Category("Motor")]
        [Description("Set whether Cell Origin is included in Motor Offset")]
        public bool UseCellOffset
        {
            get { return _UseCellOffset; }
            set { _UseCellOffset = value; }
        }
        #endregion
        //********************************************************************
        #region Motoring Profiles
        //********************************************************************        
        int _IdleGain = 0;
        [Category("Motor")]
        [Description("Motor power when idling")]
        public int IdleGain
        {
            get { return _IdleGain; }
            set { _IdleGain = value; }
        }
        int _ActiveGain = 0;
        [Description("Motor power when in cutting")]
        [Category("Motor")]
        public int ActiveGain
        {
            get { return _ActiveGain; }
            set { _ActiveGain = value; }
        }

        /// <summary>
        /// Only stored. The position setter here does not wrap counts or units at this value.
        /// </summary>
        double _RolloverPosition;

        [Description("Position rolls over at this position")]
        [Category("Motor")]
        public double RolloverPosition
        {
            get { return _RolloverPosition; }
            set { _RolloverPosition = value; }
        }
        #endregion

        //********************************************************************
        #region Motor Position and Motoring
        double _Position;
        /// <summary>
        /// _Position and _PositionCounts change together, and only through the PositionCounts
        /// setter, which keeps the two consistent. Position therefore has no setter of its own.
        /// </summary>
        double _PositionCounts;
        /// <summary>
        /// Public field, so callers can also assign it directly. calculateMasterOffset overwrites
        /// any such value.
        /// </summary>
        public double MasterOffset;
        /// <summary>
        /// user position in units
        /// </summary>
        [Browsable(false)]
        public double Position
        {
            get { return _Position; }
        }

        /// <summary>
        /// user position in counts
        /// </summary>
        [Browsable(false)]
        public double PositionCounts
        {
            get { return _PositionCounts; }
            set
            {
                // Doubles do not throw on division by zero. With Scale 1000, 25000 counts gives a
                // Position of 25. With Scale 0 the same counts give +Infinity, and 0 counts give
                // NaN.
                _Position = value / Scale;
                _PositionCounts = value;
            }
        }
        [Browsable(false)]
        public double UserPosition
        {
            // The value reflects MasterOffset as of its last assignment or calculateMasterOffset
            // call. With Position 25 and MasterOffset 5, it returns 20.
            get { return _Position - MasterOffset; }
        }

        #endregion


        public void calculateMasterOffset()
        {
            // Resetting to zero first means repeated calls rebuild the sum instead of adding to
            // the previous result.
            MasterOffset = 0.0;
            if (UseCellOffset)
                MasterOffset += MachController.I.SelectedCell.Offset[this.OffsetNumber];
            if (UseMaterialOffset)
                MasterOffset += MachController.I.SelectedCell.Size[this.OffsetNumber];
            if (UseToolOffset)
                MasterOffset += 0.0;//Tool Offset
        }

    }


    [Serializable]
	
	//********************************************************************
    public class MotorConfiguration : INumber
    //********************************************************************
    {
		
        
        /// <summary>
        /// A const is static, so it is not part of a serialized MotorConfiguration instance.
        /// </summary>
        public const string SettingsFileName = "PS_MotorConfiguration.xml";

        int _Number;
		[DisplayName("\tNumber")]
        public int Number
        {
            get { return _Number; }
            set { _Number = value; }
        }
		
        /// <summary>
        /// Starts as an empty list, so Motors is non-null unless the setter assigns null.
        /// </summary>
        List<Motor> _Motors = new List<Motor>();

        public List<Motor> Motors
        {
            get { return _Motors; }
            set { _Motors = value; }
        }        
    }
}

/// <summary>
/// The state of the axis limit switch when triggered
/// </summary>
public enum HomingActiveState
{
    /// <summary>
    /// The explicit values let the ints -1, 0 and 1 cast straight to these members. 0, which is
    /// All, is also the enum's default.
    /// </summary>
    Negative = -1,
    All = 0,
    Positive = 1
}
