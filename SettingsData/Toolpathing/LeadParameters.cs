using System;
using System.ComponentModel;
using ProtoBuf;

namespace SettingsData.Toolpathing
{
    /// <summary>The shape of a lead-in or lead-out.</summary>
    public enum LeadinType
    {
        None,
        Line,
        Arc,
        Spiral,
        Circular,
        ArcRadial,
        ArcTangent,
        LineTangent
    }

    /// <summary>
    /// How a toolpath is entered: the shape, its length and radius, its angle to the path and the
    /// angle the arc sweeps (degrees). Every change is reported through PropertyChanged.
    /// </summary>
    [Serializable]
    [ProtoContract]
    [ProtoInclude(10, typeof(LeadoutParameters))]
    public class LeadinParameters : INotifyPropertyChanged
    {
        [ProtoMember(1)] private LeadinType type = LeadinType.None;
        [ProtoMember(2)] private double length;
        [ProtoMember(3)] private double radius;
        [ProtoMember(4)] private double angle;
        [ProtoMember(5)] private double arcAngle;
        [ProtoMember(6)] private bool ignoreRestrictions;

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public LeadinParameters()
        {
        }

        /// <summary>A copy of the values; the copy has no listeners of its own.</summary>
        public LeadinParameters(LeadinParameters other)
        {
            this.type = other.type;
            this.length = other.length;
            this.radius = other.radius;
            this.angle = other.angle;
            this.arcAngle = other.arcAngle;
            this.ignoreRestrictions = other.ignoreRestrictions;
        }

        public LeadinType Type
        {
            get { return type; }
            set { if (type != value) { type = value; OnPropertyChanged("Type"); } }
        }

        public double Length
        {
            get { return length; }
            set { if (length != value) { length = value; OnPropertyChanged("Length"); } }
        }

        public double Radius
        {
            get { return radius; }
            set { if (radius != value) { radius = value; OnPropertyChanged("Radius"); } }
        }

        /// <summary>The angle to the path, in degrees.</summary>
        public double Angle
        {
            get { return angle; }
            set { if (angle != value) { angle = value; OnPropertyChanged("Angle"); } }
        }

        /// <summary>The angle an arc sweeps, in degrees.</summary>
        public double ArcAngle
        {
            get { return arcAngle; }
            set { if (arcAngle != value) { arcAngle = value; OnPropertyChanged("ArcAngle"); } }
        }

        /// <summary>Keep the start where it is and only shrink the lead when it does not fit.</summary>
        public bool IgnoreRestrictions
        {
            get { return ignoreRestrictions; }
            set { if (ignoreRestrictions != value) { ignoreRestrictions = value; OnPropertyChanged("IgnoreRestrictions"); } }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>How a toolpath is left: the same values as a lead-in.</summary>
    [Serializable]
    [ProtoContract]
    public class LeadoutParameters : LeadinParameters
    {
        public LeadoutParameters()
        {
        }

        public LeadoutParameters(LeadoutParameters other)
            : base(other)
        {
        }
    }

    /// <summary>A last, thin pass that cleans up the bottom of the cut.</summary>
    [Serializable]
    public class CleanupPassParameters
    {
        public CleanupPassParameters()
        {
        }

        public CleanupPassParameters(CleanupPassParameters other)
        {
            this.HasCleanupPass = other.HasCleanupPass;
            this.CleanupPassThickness = other.CleanupPassThickness;
        }

        public bool HasCleanupPass { get; set; }

        /// <summary>How much of the depth the cleanup pass takes.</summary>
        public double CleanupPassThickness { get; set; }
    }

    /// <summary>Where the tool runs on an open contour.</summary>
    public enum ToolpathOffset
    {
        Middle,
        Pathline
    }

    /// <summary>How the tool goes down through the passes.</summary>
    public enum RampingOptions
    {
        MinimumXYPath,
        ConstantAngle,
        LinearRamping,
        MaximumDepthPerPass
    }
}
