///begin file ArtDataSet/ArtTSDataBase.cs
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using CydeDor;
using System.Linq;
using CaldaRen;
using SettingsData;
using ArtCollections;
using SettingsData.Toolpathing;
namespace ArtDataSet
{
    public partial class ArtTSDataBase : IDisposable, IEnumerable<Entity>
    {
        /// <summary>
        /// Read-only view over the per-sheet entity dictionaries. The outer key is the sheet name
        /// and the inner int key maps to each entity. Callers see only the entities, never the int
        /// keys.
        /// </summary>
        private sealed class Sheets : IReadOnlyIndexedCollection<string, IEnumerable<Entity>>
        {
            private Dictionary<string, Dictionary<int, Entity>> theDictionary;

            public Sheets(Dictionary<string, Dictionary<int, Entity>> inputDictionary)
            {
                // Keeps the caller's dictionary itself, so sheets and entities added to it later
                // appear through this view.
                this.theDictionary = inputDictionary;
            }
            public IEnumerable<Entity> this[string sheetName]
            {
                // Throws KeyNotFoundException for an unknown name, and the lookup goes through the
                // dictionary's own comparer. Resolve loosely typed names through FindKeyInCapital
                // first. The result is the inner dictionary's live Values, so entities added to
                // that sheet later show up in it.
                get { return this.theDictionary[sheetName].Values; }
            }
            public int Count
            {
                get
                {
                    // Counts sheets, not the entities on them.
                    return this.theDictionary.Count;
                }
            }
            public bool ContainsKey(string sheetName)
            {
                return this.theDictionary.ContainsKey(sheetName);
            }
            /// <summary>
            /// Case-insensitive counterpart of ContainsKey. ContainsKey uses whatever comparer the
            /// wrapped dictionary was built with, and this class does not set one.
            /// </summary>
            public bool ContainsKeyInCapital(string sheetName)
            {
                bool hasSheet = false;
                foreach (KeyValuePair<string, Dictionary<int, Entity>> thePair in this.theDictionary)
                {
                    // Both sides are upper-cased with the current culture, so the match can differ
                    // between cultures for some letters. With no sheets the loop never runs and
                    // false comes back. Otherwise a null sheetName throws NullReferenceException
                    // on the first pass.
                    if (thePair.Key.ToString().ToUpper() == sheetName.ToUpper()) { hasSheet = true; break; }
                }
                return hasSheet;
            }
            /// <summary>
            /// Maps a sheet name in any letter case to the exact key held in the dictionary. It
            /// scans every sheet, so the cost grows with the sheet count.
            /// </summary>
            public string FindKeyInCapital(string sheetName)
            {
                // Stays null when no key matches, so check the result before passing it to the
                // indexer.
                string keyName = null;
                foreach (KeyValuePair<string, Dictionary<int, Entity>> thePair in this.theDictionary)
                {
                    if (thePair.Key.ToString().ToUpper() == sheetName.ToUpper())
                    {
                        // Return the key as it is stored, not as it was passed in, so the result
                        // can index the wrapped dictionary exactly. If several keys differ only in
                        // case, whichever the dictionary enumerates first wins.
                        keyName = thePair.Key.ToString();
                        break;
                    }
                }
                return keyName;
            }
            public IEnumerator<KeyValuePair<string, IEnumerable<Entity>>> GetEnumerator()
            {
                // The projection runs lazily, and each pair carries the inner dictionary's live
                // Values. Adding or removing a sheet while this is being enumerated throws
                // InvalidOperationException.
                return this.theDictionary.Select(thePair => new KeyValuePair<string, IEnumerable<Entity>>(thePair.Key, thePair.Value.Values)).GetEnumerator();
            }
            public ICollection<string> Keys
            {
                get
                {
                    // Live key collection of the wrapped dictionary, so later additions and
                    // removals show through. Add and Remove on it throw NotSupportedException.
                    return this.theDictionary.Keys;
                }
            }
        }
    }
    /// <summary>
    /// A class designed to determine properties about a change the user makes.
    /// </summary>
    public partial class ChangeRecord
    {
        #region Class Variables
        /// <summary>
        /// A record only holds state captured before one edit. Only the fields that matter to its
        /// ChangeType get set, and the rest stay at 0, false or null. A reader must therefore go by
        /// Type to decide which properties mean anything. The properties up to BridgeIndex have
        /// public setters; the rest are written only through internal Set methods, so only this
        /// assembly fills them.
        /// </summary>
        private ChangeType cType; //The type of change made (mostly to display on the screen).
        private Entity changedGroup; //The entity that was changed.
        private double previousCutDepth;
        private double previousDx;
        private double previousDy;
        private double previousDz;
        private double previousDTheta;
        private double[] previousDxs;
        private double[] previousDys;
        private double[] previousDzs;
        private double[] previousDThetas;
        private IEnumerable<ToolPath> previousToolpaths;
        private ToolPath previousToolpath;
        private IEnumerable<KeyValuePair<Entity, Int32>> previousCutOrder;
        private ToolPath changedToolpath; //the toolpath that was changed
        private int theToolpathIndex;
        private double previousStart;
        private double previousTheta;
        private double previousLength;
        private double previousOffset;
        private double previousEndHeight;
        private double previousStartHeight;
        private double previousArcCenterHeight;
        private IEnumerable<ClosedShape> previousClosedShapes;
        private IEnumerable<OpenContour> previousOpenContours;
        private Entity theChildEntity;
        private SimpleObjectData previousValues;
        private Bridge theBridge;
        private Bridge previousBridge;
        private int previousSegmentIndex;
        private double previousSegmentPosition;
        private Group theGroup;
        private Group[] previousGroups;
        private Group previousGroup;
        private int previousSheetNumber;
        private string previousLayer;
        private int previousToolpathIndex;
        private LinkData previousLinkData;
        private IList<DSegment2D> segmentData; //previous segment collection.
        private int lastBridgeIndex;
        private int lastSegmentIndex;
        private IList<ToolPath> nonCleanupPaths;
        private bool removedCleanupPath;
        private LeadinParameters leadinParameters;
        private LeadoutParameters leadoutParameters;
        private IList<int> previousPrefillIndicies;
        #endregion
        #region Properties
        //I don't make any error checking to see if these are really storing the correct values.

        /// <summary>
        /// A private variable to store the indicies of the prefilled items.  Used for an undo
        /// function.
        /// </summary>
        public IList<int> PreviousPrefillIndicies
        {
            get { return this.previousPrefillIndicies; }
            set { this.previousPrefillIndicies = value; }
        }
        /// <summary>
        /// A variable to store the previous leadout parameters.
        /// </summary>
        public LeadoutParameters PreviousLeadoutParameters
        {
            get { return this.leadoutParameters; }
            set { this.leadoutParameters = value; }
        }
        /// <summary>
        /// A variable to store the previous leadin parameters.
        /// </summary>
        public LeadinParameters PreviousLeadinParameters
        {
            get { return this.leadinParameters; }
            set { this.leadinParameters = value; }
        }
        /// <summary>
        /// A variable to store the non-cleanup paths.
        /// </summary>
        public IList<ToolPath> NonCleanupPaths
        {
            get { return this.nonCleanupPaths; }
            set { this.nonCleanupPaths = value; }
        }
        /// <summary>
        /// A way to see whether this change made a cleanup path instead a verb path.
        /// </summary>
        public bool WasCleanupPath
        {
            // Backed by removedCleanupPath. It stays false unless the creator sets it, so a record
            // that never touches it reads as a non-cleanup change.
            get { return this.removedCleanupPath; }
            set { this.removedCleanupPath = value; }
        }

        /// <summary>
        /// Gets the previous bridge index.
        /// </summary>
        public int PreviousIndex
        {
            // Reads lastSegmentIndex, the partner of lastBridgeIndex behind BridgeIndex. It is a
            // separate field from previousSegmentIndex behind PreviousSegmentIndex, so setting one
            // never changes the other.
            [DebuggerStepThrough]
            get { return this.lastSegmentIndex; }
            [DebuggerStepThrough]
            set { this.lastSegmentIndex = value; }
        }
        /// <summary>
        /// The index of the current bridge.
        /// </summary>
        public int BridgeIndex
        {
            // DebuggerStepThrough makes the debugger step over these accessors rather than into
            // them.
            [DebuggerStepThrough]
            get { return this.lastBridgeIndex; }
            [DebuggerStepThrough]
            set { this.lastBridgeIndex = value; }
        }
        /// <summary>
        /// Gets the previous segment data.
        /// </summary>
        public IList<DSegment2D> PreviousSegments
        {
            [DebuggerStepThrough]
            get { return this.segmentData; }
        }
        /// <summary>
        /// Sets the previous segment data.
        /// </summary>
        /// <param name="inputSegments"></param>
        [DebuggerStepThrough]
        internal void SetPreviousSegments(IList<DSegment2D> inputSegments)
        {
            // Stores the list reference it is given without copying it. If the owner later changes
            // that list, the segments this record hands back change too.
            this.segmentData = inputSegments;
        }
        /// <summary>
        /// Gets the previous linkdata.
        /// </summary>
        public LinkData LinkData
        {
            [DebuggerStepThrough]
            get { return this.previousLinkData; }
        }
        [DebuggerStepThrough]
        internal void SetPreviousLinkData(LinkData inputData)
        {
            this.previousLinkData = inputData;
        }
        /// <summary>
        /// Gets the previous toolpath.
        /// </summary>
        public int PreviousToolpathIndex
        {
            [DebuggerStepThrough]
            get { return this.previousToolpathIndex; }
        }
        /// <summary>
        /// Sets the previous toolpath.
        /// </summary>
        /// <param name="inputToolpathIndex"></param>
        [DebuggerStepThrough]
        internal void SetPreviousToolpathIndex(int inputToolpathIndex)
        {
            // Writes previousToolpathIndex, which is not the field behind ToolpathIndex. The two
            // indices are kept apart, and each must be set through its own method.
            this.previousToolpathIndex = inputToolpathIndex;
        }
        /// <summary>
        /// Gets the previous layer.
        /// </summary>
        public string PreviousLayer
        {
            [DebuggerStepThrough]
            get { return this.previousLayer; }
        }
        /// <summary>
        /// Sets the previous layer.
        /// </summary>
        /// <param name="inputLayer"></param>
        [DebuggerStepThrough]
        internal void SetPreviousLayer(string inputLayer)
        {
            this.previousLayer = inputLayer;
        }
        /// <summary>
        /// Gets the new/current group.
        /// </summary>
        public Group CurrentGroup
        {
            [DebuggerStepThrough]
            get { return this.theGroup; }
        }
        /// <summary>
        /// Sets the new/current group.
        /// </summary>
        /// <param name="inputGroup"></param>
        [DebuggerStepThrough]
        internal void SetCurrentGroup(Group inputGroup)
        {
            this.theGroup = inputGroup;
        }
        /// <summary>
        /// Gets the previous group.
        /// </summary>
        public Group PreviousGroup
        {
            [DebuggerStepThrough]
            get { return this.previousGroup; }
        }
        /// <summary>
        /// Sets the previous group.
        /// </summary>
        /// <param name="inputGroup"></param>
        [DebuggerStepThrough]
        internal void SetPreviousGroup(Group inputGroup)
        {
            this.previousGroup = inputGroup;
        }
        /// <summary>
        /// Gets the previous groups.
        /// </summary>
        public Group[] PreviousGroups
        {
            [DebuggerStepThrough]
            get { return this.previousGroups; }
        }
        /// <summary>
        /// Sets the previous groups.
        /// </summary>
        /// <param name="inputGroups"></param>
        [DebuggerStepThrough]
        internal void SetPreviousGroups(Group[] inputGroups)
        {
            this.previousGroups = inputGroups;
        }
        /// <summary>
        /// Gets the previous position on the segment.
        /// </summary>
        public double PreviousPositionOnSegment
        {
            [DebuggerStepThrough]
            get { return this.previousSegmentPosition; }
        }
        /// <summary>
        /// Set the previous position on the segment.
        /// </summary>
        /// <param name="inputSegmentPosition"></param>
        [DebuggerStepThrough]
        internal void SetPreviousPositionOnSegment(double inputSegmentPosition)
        {
            this.previousSegmentPosition = inputSegmentPosition;
        }
        /// <summary>
        /// Get the index of the segment.
        /// </summary>
        public int PreviousSegmentIndex
        {
            [DebuggerStepThrough]
            get { return this.previousSegmentIndex; }
        }
        /// <summary>
        /// Set the index of the segment.
        /// </summary>
        /// <param name="inputSegmentIndex"></param>
        [DebuggerStepThrough]
        internal void SetPreviousSegmentIndex(int inputSegmentIndex)
        {
            this.previousSegmentIndex = inputSegmentIndex;
        }
        /// <summary>
        /// Get the bridge for this index.
        /// </summary>
        public Bridge Bridge
        {
            [DebuggerStepThrough]
            get { return this.theBridge; }
        }
        /// <summary>
        /// Set the bridge for this index.
        /// </summary>
        /// <param name="inputBridge"></param>
        [DebuggerStepThrough]
        internal void SetBridge(Bridge inputBridge)
        {
            this.theBridge = inputBridge;
        }
        /// <summary>
        /// Get the previous bridge.
        /// </summary>
        public Bridge PreviousBridge
        {
            [DebuggerStepThrough]
            get { return this.previousBridge; }
        }
        /// <summary>
        /// Set the previous bridge.
        /// </summary>
        /// <param name="inputBridge"></param>
        [DebuggerStepThrough]
        internal void SetPreviousBridge(Bridge inputBridge)
        {
            this.previousBridge = inputBridge;
        }

        /// <summary>
        /// Gets the previous values.
        /// </summary>
        public SimpleObjectData PreviousValues
        {
            [DebuggerStepThrough]
            get { return this.previousValues; }
        }
        /// <summary>
        /// Sets the previous values.
        /// </summary>
        /// <param name="inputPreviousValues"></param>
        [DebuggerStepThrough]
        internal void SetPreviousValues(SimpleObjectData inputPreviousValues)
        {
            this.previousValues = inputPreviousValues;
        }
        /// <summary>
        /// Gets the child entity for this change.
        /// </summary>
        public Entity ChildEntity
        {
            [DebuggerStepThrough]
            get { return this.theChildEntity; }
        }
        /// <summary>
        /// Sets the child entity for this change.
        /// </summary>
        /// <param name="inputChild"></param>
        [DebuggerStepThrough]
        internal void SetChildEntity(Entity inputChild)
        {
            this.theChildEntity = inputChild;
        }
        /// <summary>
        /// Gets the previous hole data.
        /// </summary>
        public IEnumerable<ClosedShape> PreviousHoles
        {
            [DebuggerStepThrough]
            get { return this.previousClosedShapes; }
        }
        /// <summary>
        /// Sets the previous holes.
        /// </summary>
        /// <param name="inputHoles"></param>
        [DebuggerStepThrough]
        internal void SetPreviousHoles(IEnumerable<ClosedShape> inputHoles)
        {
            // The sequence is kept as given. Closed shapes added to or removed from its source
            // afterwards change what this record returns.
            this.previousClosedShapes = inputHoles;
        }
        /// <summary>
        /// Gets the previous open contour data.
        /// </summary>
        public IEnumerable<OpenContour> PreviousOpenContours
        {
            [DebuggerStepThrough]
            get { return this.previousOpenContours; }
        }
        /// <summary>
        /// Sets the previous open contours.
        /// </summary>
        /// <param name="inputOpenContours"></param>
        [DebuggerStepThrough]
        internal void SetPreviousOpenContours(IEnumerable<OpenContour> inputOpenContours)
        {
            this.previousOpenContours = inputOpenContours;
        }
        /// <summary>
        /// Gets the previous cut order.
        /// </summary>
        public IEnumerable<KeyValuePair<Entity, Int32>> PreviousCutOrder
        {
            [DebuggerStepThrough]
            get { return this.previousCutOrder; }
        }
        /// <summary>
        /// Sets the previous cut order.
        /// </summary>
        /// <param name="inputCutOrder"></param>
        [DebuggerStepThrough]
        internal void SetPreviousCutOrder(IEnumerable<KeyValuePair<Entity, Int32>> inputCutOrder)
        {
            // Kept as an IEnumerable. If a lazy query is passed in, it is evaluated each time it
            // is read, not at the moment it is stored. Materialize it before storing if the cut
            // order must be frozen.
            this.previousCutOrder = inputCutOrder;
        }

        /// <summary>
        /// Gets the previous cutdepth.
        /// </summary>
        internal double PreviousCutDepth
        {
            // This getter and those for the arc-center, end and start heights and for start,
            // theta, length and offset are internal. Unlike the position deltas, they can only be
            // read inside this assembly.
            [DebuggerStepThrough]
            get { return this.previousCutDepth; }
        }
        /// <summary>
        /// Sets the previous cutdepth.
        /// </summary>
        /// <param name="inputCutDepth"></param>
        [DebuggerStepThrough]
        internal void SetPreviousCutDepth(double inputCutDepth)
        {
            this.previousCutDepth = inputCutDepth;
        }
        /// <summary>
        /// Gets the previous height at the beginning of the arc center..
        /// </summary>
        internal double PreviousArcCenterHeight
        {
            [DebuggerStepThrough]
            get { return this.previousArcCenterHeight; }
        }
        /// <summary>
        /// Sets the previous height at the begirning of the arc center.
        /// </summary>
        /// <param name="inputArcCenterHeight"></param>
        [DebuggerStepThrough]
        internal void SetPreviousArcCenterHeight(double inputArcCenterHeight)
        {
            this.previousArcCenterHeight = inputArcCenterHeight;
        }
        /// <summary>
        /// Gets the previous height at the end of the toolpath.
        /// </summary>
        internal double PreviousEndHeight
        {
            [DebuggerStepThrough]
            get { return this.previousEndHeight; }
        }
        /// <summary>
        /// Sets the previous depth at the end of the toolpath.
        /// </summary>
        /// <param name="inputEndHeight"></param>
        [DebuggerStepThrough]
        internal void SetPreviousEndHeight(double inputEndHeight)
        {
            this.previousEndHeight = inputEndHeight;
        }
        /// <summary>
        /// Gets the previous start.
        /// </summary>
        internal double PreviousStart
        {
            [DebuggerStepThrough]
            get { return this.previousStart; }
        }
        /// <summary>
        /// Sets the previous start.
        /// </summary>
        /// <param name="inputStart"></param>
        [DebuggerStepThrough]
        internal void SetPreviousStart(double inputStart)
        {
            this.previousStart = inputStart;
        }
        /// <summary>
        /// Gets the previous theta.
        /// </summary>
        internal double PreviousTheta
        {
            [DebuggerStepThrough]
            get { return this.previousTheta; }
        }
        /// <summary>
        /// Sets the previous theta.
        /// </summary>
        /// <param name="inputTheta"></param>
        [DebuggerStepThrough]
        internal void SetPreviousTheta(double inputTheta)
        {
            this.previousTheta = inputTheta;
        }
        /// <summary>
        /// Gets the previous length.
        /// </summary>
        internal double PreviousLength
        {
            [DebuggerStepThrough]
            get { return this.previousLength; }
        }
        /// <summary>
        /// Sets the previous length.
        /// </summary>
        /// <param name="inputLength"></param>
        [DebuggerStepThrough]
        internal void SetPreviousLength(double inputLength)
        {
            this.previousLength = inputLength;
        }
        /// <summary>
        /// Gets the previous offset.
        /// </summary>
        internal double PreviousOffset
        {
            [DebuggerStepThrough]
            get { return this.previousOffset; }
        }
        /// <summary>
        /// Sets the previous offset.
        /// </summary>
        /// <param name="inputOffset"></param>
        [DebuggerStepThrough]
        internal void SetPreviousOffset(double inputOffset)
        {
            this.previousOffset = inputOffset;
        }
        /// <summary>
        /// Gets the previous height at the start of the toolpath.
        /// </summary>
        internal double PreviousStartHeight
        {
            [DebuggerStepThrough]
            get { return this.previousStartHeight; }
        }
        /// <summary>
        /// Sets the previous height at the start of the toolpath.
        /// </summary>
        /// <param name="inputStartHeight"></param>
        [DebuggerStepThrough]
        internal void SetPreviousStartHeight(double inputStartHeight)
        {
            this.previousStartHeight = inputStartHeight;
        }
        /// <summary>
        /// Gets the toolpath changed in this record.
        /// </summary>
        public ToolPath ToolPath
        {
            [DebuggerStepThrough]
            get { return this.changedToolpath; }
        }
        /// <summary>
        /// Sets the toolpath changed in this record.
        /// </summary>
        /// <param name="inputToolpath"></param>
        [DebuggerStepThrough]
        internal void SetToolPath(ToolPath inputToolpath)
        {
            this.changedToolpath = inputToolpath;
        }
        /// <summary>
        /// Gets the index of the toolpath changed in this record.
        /// </summary>
        public int ToolpathIndex
        {
            [DebuggerStepThrough]
            get { return this.theToolpathIndex; }
        }
        /// <summary>
        /// Sets the index of the toolpath changed in this record.
        /// </summary>
        /// <param name="inputToolpathIndex"></param>
        [DebuggerStepThrough]
        internal void SetToolpathIndex(int inputToolpathIndex)
        {
            this.theToolpathIndex = inputToolpathIndex;
        }
        /// <summary>
        /// Gets the previous change in X.
        /// </summary>
        public double PreviousDX
        {
            [DebuggerStepThrough]
            get { return this.previousDx; }
        }
        /// <summary>
        /// Sets the previous change in X.
        /// </summary>
        /// <param name="inputDx"></param>
        [DebuggerStepThrough]
        internal void SetPreviousDX(double inputDx)
        {
            this.previousDx = inputDx;
        }
        /// <summary>
        /// Gets the previous change in Y.
        /// </summary>
        public double PreviousDY
        {
            [DebuggerStepThrough]
            get { return this.previousDy; }
        }
        /// <summary>
        /// Sets the previous change in Y.
        /// </summary>
        /// <param name="inputDy"></param>
        [DebuggerStepThrough]
        internal void SetPreviousDY(double inputDy)
        {
            this.previousDy = inputDy;
        }
        /// <summary>
        /// Gets the previous change in Z.
        /// </summary>
        public double PreviousDZ
        {
            [DebuggerStepThrough]
            get { return this.previousDz; }
        }
        /// <summary>
        /// Sets the previous change in Z.
        /// </summary>
        /// <param name="inputDz"></param>
        [DebuggerStepThrough]
        internal void SetPreviousDZ(double inputDz)
        {
            this.previousDz = inputDz;
        }
        /// <summary>
        /// Gets the previous change in Theta.
        /// </summary>
        public double PreviousDTheta
        {
            [DebuggerStepThrough]
            get { return this.previousDTheta; }
        }
        /// <summary>
        /// Sets the previous change in Theta.
        /// </summary>
        /// <param name="inputDTheta"></param>
        [DebuggerStepThrough]
        internal void SetPreviousDTheta(double inputDTheta)
        {
            this.previousDTheta = inputDTheta;
        }
        /// <summary>
        /// Gets the previous changes in X.
        /// </summary>
        public double[] PreviousDXs
        {
            [DebuggerStepThrough]
            get { return this.previousDxs; }
        }
        /// <summary>
        /// Sets the previous changes in X.
        /// </summary>
        /// <param name="inputDxs"></param>
        [DebuggerStepThrough]
        internal void SetPreviousDXs(double[] inputDxs)
        {
            // The array is stored by reference. Writing into the caller's array afterwards changes
            // the values this record returns.
            this.previousDxs = inputDxs;
        }
        /// <summary>
        /// Gets the previous changes in Y.
        /// </summary>
        public double[] PreviousDYs
        {
            [DebuggerStepThrough]
            get { return this.previousDys; }
        }
        /// <summary>
        /// Sets the previous changes in Y.
        /// </summary>
        /// <param name="inputDys"></param>
        [DebuggerStepThrough]
        internal void SetPreviousDYs(double[] inputDys)
        {
            this.previousDys = inputDys;
        }
        /// <summary>
        /// Gets the previous changes in Z.
        /// </summary>
        public double[] PreviousDZs
        {
            [DebuggerStepThrough]
            get { return this.previousDzs; }
        }
        /// <summary>
        /// Sets the previous changes in Z.
        /// </summary>
        /// <param name="inputDzs"></param>
        [DebuggerStepThrough]
        internal void SetPreviousDZs(double[] inputDzs)
        {
            this.previousDzs = inputDzs;
        }
        /// <summary>
        /// Gets the previous changes in Theta.
        /// </summary>
        public double[] PreviousDThetas
        {
            [DebuggerStepThrough]
            get { return this.previousDThetas; }
        }
        /// <summary>
        /// Sets the previous changes in Theta.
        /// </summary>
        /// <param name="inputDThetas"></param>
        [DebuggerStepThrough]
        internal void SetPreviousDThetas(double[] inputDThetas)
        {
            this.previousDThetas = inputDThetas;
        }
        /// <summary>
        /// Gets the previous toolpath.
        /// </summary>
        public IEnumerable<ToolPath> PreviousToolPaths
        {
            [DebuggerStepThrough]
            get { return this.previousToolpaths; }
        }
        /// <summary>
        /// Sets the previous toolpath.
        /// </summary>
        /// <param name="inputPreviousToolpaths"></param>
        [DebuggerStepThrough]
        internal void SetPreviousToolpaths(IEnumerable<ToolPath> inputPreviousToolpaths)
        {
            // Same rule as the cut order: a lazy sequence passed here is evaluated when read, so
            // later changes to its source show up at undo time.
            this.previousToolpaths = inputPreviousToolpaths;
        }
        /// <summary>
        /// Get the previous changed toolpath.
        /// </summary>
        public ToolPath PreviousToolPath
        {
            [DebuggerStepThrough]
            get { return this.previousToolpath; }
        }
        /// <summary>
        /// Sets the previous changed toolpath.
        /// </summary>
        /// <param name="inputToolpath"></param>
        [DebuggerStepThrough]
        internal void SetPreviousToolpath(ToolPath inputToolpath)
        {
            this.previousToolpath = inputToolpath;
        }
        /// <summary>
        /// Gets the ChangeType of the record.
        /// </summary>
        public ChangeType Type
        {
            [DebuggerStepThrough]
            get { return this.cType; }
        }
        /// <summary>
        /// Sets the ChangeType of the record.
        /// </summary>
        /// <param name="inputType"></param>
        [DebuggerStepThrough]
        internal void SetType(ChangeType inputType)
        {
            // Until this is called, Type holds the default, zero value of ChangeType.
            this.cType = inputType;
        }
        /// <summary>
        /// Gets the entity changed/modified in this record.
        /// </summary>
        public Entity Entity
        {
            [DebuggerStepThrough]
            get { return this.changedGroup; }
        }
        /// <summary>
        /// Sets the entity changed/modified in this record.
        /// </summary>
        /// <param name="inputEntity"></param>
        [DebuggerStepThrough]
        internal void SetEntity(Entity inputEntity)
        {
            // changedGroup holds any Entity, not only groups, and the Entity property reads it.
            this.changedGroup = inputEntity;
        }
        /// <summary>
        /// Gets the previous entities/groups changed in the record.
        /// </summary>
        public Entity[] PreviousEntities
        {
            [DebuggerStepThrough]
            get { return this.previousEntGroups; }
        }
        /// <summary>
        /// Sets the previous entities/groups in the record.
        /// </summary>
        /// <param name="inputEntityArray"></param>
        [DebuggerStepThrough]
        internal void SetPreviousEntities(Entity[] inputEntityArray)
        {
            this.previousEntGroups = inputEntityArray;
        }
        /// <summary>
        /// Declared after its accessors. Placement has no effect in C#, and like the other fields
        /// it stays null until SetPreviousEntities runs.
        /// </summary>
        private Entity[] previousEntGroups; //our previous entities/groups
        /// <summary>
        /// Gets the previous sheet number.
        /// </summary>
        public int PreviousSheetNumber
        {
            [DebuggerStepThrough]
            get { return this.previousSheetNumber; }
        }
        /// <summary>
        /// Sets the previous sheet number.
        /// </summary>
        /// <param name="inputSheetNumber"></param>
        [DebuggerStepThrough]
        internal void SetPreviousSheetNumber(int inputSheetNumber)
        {
            this.previousSheetNumber = inputSheetNumber;
        }
        #endregion
    }
}
///end file ArtDataSet/ArtTSDataBase.cs
