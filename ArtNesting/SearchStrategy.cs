using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using SettingsData;

namespace ArtNesting
{
    /// <summary>
    /// One nesting template: how parts are placed on a sheet (gap, edge margin, grid accuracy,
    /// rotation, multi-sheet and remnant use) and the rail cut made after nesting. Every change
    /// of a value raises PropertyChanged; setting a value to what it already is raises nothing.
    /// </summary>
    [Serializable]
    public class SearchStrategy : INotifyPropertyChanged
    {
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        private double gap = 5.0;
        private double edgeMargin;
        // The grid resolution of the placement search, in drawing units; it must not be 0.
        private double accuracy = 10.0;
        private double defaultRotationIncrement;
        private bool rotateBeforeNesting;
        private bool gridPatternDetailed;
        private bool fitToBottom;
        private bool multiSheetNesting;
        private bool autoAddSheets;
        private bool useRemnantsFirst;
        private LeadinResetDirs leadinResetDirection = LeadinResetDirs.None;
        private bool hasRailCut;
        private RailCutDirection railCutDirection;
        private double partClearance;
        private double minRemnantWidth;
        private double overcutDistance;
        private ToolpathByOptions byTemplateOrLayer;
        private string railCutToolpathingStrategyName = string.Empty;
        private string railCutLayerName = string.Empty;
        private bool isAtp;

        [NonSerialized]
        private List<string> availableLayers;

        public SearchStrategy()
        {
        }

        /// <summary>
        /// Copies every setting. The copy has no PropertyChanged subscribers and no layer list.
        /// </summary>
        public SearchStrategy(SearchStrategy other)
        {
            this.gap = other.gap;
            this.edgeMargin = other.edgeMargin;
            this.accuracy = other.accuracy;
            this.defaultRotationIncrement = other.defaultRotationIncrement;
            this.rotateBeforeNesting = other.rotateBeforeNesting;
            this.gridPatternDetailed = other.gridPatternDetailed;
            this.fitToBottom = other.fitToBottom;
            this.multiSheetNesting = other.multiSheetNesting;
            this.autoAddSheets = other.autoAddSheets;
            this.useRemnantsFirst = other.useRemnantsFirst;
            this.leadinResetDirection = other.leadinResetDirection;
            this.hasRailCut = other.hasRailCut;
            this.railCutDirection = other.railCutDirection;
            this.partClearance = other.partClearance;
            this.minRemnantWidth = other.minRemnantWidth;
            this.overcutDistance = other.overcutDistance;
            this.byTemplateOrLayer = other.byTemplateOrLayer;
            this.railCutToolpathingStrategyName = other.railCutToolpathingStrategyName;
            this.railCutLayerName = other.railCutLayerName;
            this.isAtp = other.isAtp;
        }

        public SearchStrategy Clone()
        {
            return new SearchStrategy(this);
        }

        public double Gap
        {
            get { return gap; }
            set { Set(ref gap, value, "Gap"); }
        }

        public double EdgeMargin
        {
            get { return edgeMargin; }
            set { Set(ref edgeMargin, value, "EdgeMargin"); }
        }

        public double Accuracy
        {
            get { return accuracy; }
            set { Set(ref accuracy, value, "Accuracy"); }
        }

        public double DefaultRotationIncrement
        {
            get { return defaultRotationIncrement; }
            set { Set(ref defaultRotationIncrement, value, "DefaultRotationIncrement"); }
        }

        public bool RotateBeforeNesting
        {
            get { return rotateBeforeNesting; }
            set { Set(ref rotateBeforeNesting, value, "RotateBeforeNesting"); }
        }

        public bool GridPatternDetailed
        {
            get { return gridPatternDetailed; }
            set { Set(ref gridPatternDetailed, value, "GridPatternDetailed"); }
        }

        public bool FitToBottom
        {
            get { return fitToBottom; }
            set { Set(ref fitToBottom, value, "FitToBottom"); }
        }

        public bool MultiSheetNesting
        {
            get { return multiSheetNesting; }
            set { Set(ref multiSheetNesting, value, "MultiSheetNesting"); }
        }

        public bool AutoAddSheets
        {
            get { return autoAddSheets; }
            set { Set(ref autoAddSheets, value, "AutoAddSheets"); }
        }

        public bool UseRemnantsFirst
        {
            get { return useRemnantsFirst; }
            set { Set(ref useRemnantsFirst, value, "UseRemnantsFirst"); }
        }

        public LeadinResetDirs LeadinResetDirection
        {
            get { return leadinResetDirection; }
            set { Set(ref leadinResetDirection, value, "LeadinResetDirection"); }
        }

        public bool HasRailCut
        {
            get { return hasRailCut; }
            set { Set(ref hasRailCut, value, "HasRailCut"); }
        }

        public RailCutDirection RailCutDirection
        {
            get { return railCutDirection; }
            set { Set(ref railCutDirection, value, "RailCutDirection"); }
        }

        public double PartClearance
        {
            get { return partClearance; }
            set { Set(ref partClearance, value, "PartClearance"); }
        }

        public double MinRemnantWidth
        {
            get { return minRemnantWidth; }
            set { Set(ref minRemnantWidth, value, "MinRemnantWidth"); }
        }

        public double OvercutDistance
        {
            get { return overcutDistance; }
            set { Set(ref overcutDistance, value, "OvercutDistance"); }
        }

        public ToolpathByOptions ByTemplateOrLayer
        {
            get { return byTemplateOrLayer; }
            set { Set(ref byTemplateOrLayer, value, "ByTemplateOrLayer"); }
        }

        public string RailCutToolpathingStrategyName
        {
            get { return railCutToolpathingStrategyName; }
            set { Set(ref railCutToolpathingStrategyName, value, "RailCutToolpathingStrategyName"); }
        }

        public string RailCutLayerName
        {
            get { return railCutLayerName; }
            set { Set(ref railCutLayerName, value, "RailCutLayerName"); }
        }

        /// <summary>
        /// Set while the strategy is edited as a template rather than for a nest run.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public bool IsAtp
        {
            get { return isAtp; }
            set { Set(ref isAtp, value, "IsAtp"); }
        }

        /// <summary>
        /// The layer names a rail-cut layer can be chosen from. Not saved and not copied.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public List<string> AvailableLayers
        {
            get { return availableLayers; }
            set { availableLayers = value; }
        }

        /// <summary>
        /// Sets the rail-cut values in one go, raising PropertyChanged for each one that changes.
        /// </summary>
        public void SetInternalFields(RailCutDirection railCutDirection, double gap, double minRemnantWidth, double partClearance, double overcutDistance,
            ToolpathByOptions byTemplateOrLayer, string railCutToolpathingStrategyName, string railCutLayerName)
        {
            this.RailCutDirection = railCutDirection;
            this.Gap = gap;
            this.MinRemnantWidth = minRemnantWidth;
            this.PartClearance = partClearance;
            this.OvercutDistance = overcutDistance;
            this.ByTemplateOrLayer = byTemplateOrLayer;
            this.RailCutToolpathingStrategyName = railCutToolpathingStrategyName;
            this.RailCutLayerName = railCutLayerName;
        }

        private void Set<T>(ref T field, T value, string propertyName)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;
            field = value;
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Whether the lead-ins of the parts placed by a nest are reset afterwards. None leaves them
    /// as they are.
    /// </summary>
    public enum LeadinResetDirs
    {
        None
    }
}
