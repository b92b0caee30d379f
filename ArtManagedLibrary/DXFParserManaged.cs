/*
 * Imports DXF drawings into an ArtTSDataBase and writes its entities back out as ASCII DXF.
 * parseDXFInput creates a DxfReader and then, on a BackgroundWorker, parses the file and calls
 * FillDataSet. FillDataSet runs DecodeEntities, which turns each entity into layer-tagged
 * segments, closed contours, or text and leader annotations, and then adds them to the data set.
 * INSERT entities go through DecodeInsert and DecodeBlock, which copy and transform block entities
 * and feed them back into DecodeEntities; blocksInExpansion stops a block from expanding inside
 * itself. FillDataSet resets the shared warning counters before each run, while GetDXFLayers and
 * WriteToDXF are static and do not use that state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using ArtMessageBox;
using ArtDataSet;
using CaldaRen;
using CaldaRen.DelegateTypes;
using CaldaRen.Dxf;
using RalbeTec;
using CydeDor;
using SettingsData;
using DataTools;
using Methods = DataTools.Methods;


namespace ArtManagedLibrary
{

    /// <summary>
    /// Holds one DxfReader, one reused BackgroundWorker and the counters the decoders update.
    /// Dispose releases the reader and the worker, and the instance can still parse again
    /// afterwards because parseDXFInput recreates both.
    /// </summary>
    public class DXFParserManaged : IDisposable
    {
        #region Fields

        /// <summary>
        /// The dictionary keys and type names below are each resolved once, at class
        /// initialization. The code compares them exactly as resolved, so only their values decide
        /// what matches, not the field names.
        /// </summary>
        private static readonly string LayerReporterKey = StringDecryptor.ResolveString(-417043786);
        private static readonly string ParseReporterKey = StringDecryptor.ResolveString(-417045245);
        private static readonly string StyleTableType = StringDecryptor.ResolveString(-417045396);

        /// <summary>
        /// Compared with == against the upper-cased entity type in DecodeEntities and DecodeBlock,
        /// so each one matches only entities whose upper-cased type equals the resolved value.
        /// </summary>
        private static readonly string EllipseEntityType = StringDecryptor.ResolveString(-417045282);
        private static readonly string MultiLeaderEntityType = StringDecryptor.ResolveString(-417045370);
        private static readonly string MLeaderEntityType = StringDecryptor.ResolveString(-417045356);
        /// <summary>
        /// Unlike the types above, this one is compared with Type.Equals on the raw entity type,
        /// without upper-casing, while skipping the records that follow an INSERT.
        /// </summary>
        private static readonly string AttribEntityType = StringDecryptor.ResolveString(-417044669);

        /// <summary>
        /// INSERT values read by DecodeEntities and DecodeInsert. When a key is absent, scale
        /// defaults to 1 and rotation, in degrees, to 0.
        /// </summary>
        private static readonly string AttributesFollowKey = StringDecryptor.ResolveString(-417045338);
        private static readonly string InsertScaleXKey = StringDecryptor.ResolveString(-417044544);
        private static readonly string InsertScaleYKey = StringDecryptor.ResolveString(-417044515);
        private static readonly string InsertScaleZKey = StringDecryptor.ResolveString(-417044498);
        private static readonly string InsertRotationKey = StringDecryptor.ResolveString(-417044485);

        /// <summary>
        /// Centre keys shared by the circle, arc and ellipse decoders and by the block transforms,
        /// which rewrite these same keys in place on block copies.
        /// </summary>
        private static readonly string CentreXKey = StringDecryptor.ResolveString(-417044915);
        private static readonly string CentreYKey = StringDecryptor.ResolveString(-417044909);
        private static readonly string CentreZKey = StringDecryptor.ResolveString(-417044895);

        /// <summary>
        /// SmoothTypeKey chooses how DecodePolyline draws a POLYLINE; ElevationKey gives the common
        /// Z of every LWPOLYLINE segment, scaled like the coordinates.
        /// </summary>
        private static readonly string SmoothTypeKey = StringDecryptor.ResolveString(-417044931);
        private static readonly string ElevationKey = StringDecryptor.ResolveString(-417044787);

        /// <summary>
        /// Direction keys of a text entity. DecodeText scales them by the unit factor, and if any
        /// of them is present, MTEXT runs follow that direction instead of using rotation 0.
        /// </summary>
        private static readonly string DirectionXKey = StringDecryptor.ResolveString(-417044814);
        private static readonly string DirectionYKey = StringDecryptor.ResolveString(-417046200);
        private static readonly string DirectionZKey = StringDecryptor.ResolveString(-417046170);

        /// <summary>
        /// MTEXT content keys are built as TextChunkPrefix + index + TextChunkSuffix for indexes 0,
        /// 1, 2 and so on, until one is missing; TextTerminator is appended after the last piece of
        /// content.
        /// </summary>
        private static readonly string TextChunkPrefix = StringDecryptor.ResolveString(-417046121);
        private static readonly string TextChunkSuffix = StringDecryptor.ResolveString(-417046099);
        private static readonly string TextTerminator = StringDecryptor.ResolveString(-417046082);
        /// <summary>
        /// Markers used while scanning MTEXT format codes. FontNameTerminator ends a font name
        /// written in the @ form of the font code, RelativeHeightMarker turns a height code into a
        /// multiplier, and FormatTerminator ends height and colour codes.
        /// </summary>
        private static readonly string FontNameTerminator = StringDecryptor.ResolveString(-417046462);
        private static readonly string RelativeHeightMarker = StringDecryptor.ResolveString(-417044083);
        private static readonly string FormatTerminator = StringDecryptor.ResolveString(-417046454);
        /// <summary>
        /// AttachmentPointKey sets the MTEXT reference point only when its value is a defined
        /// ReferenceLocation; the two alignment keys choose the reference point for single-line
        /// TEXT.
        /// </summary>
        private static readonly string AttachmentPointKey = StringDecryptor.ResolveString(-417046446);
        private static readonly string HorizontalAlignmentKey = StringDecryptor.ResolveString(-417046424);
        private static readonly string VerticalAlignmentKey = StringDecryptor.ResolveString(-417046514);

        /// <summary>
        /// Ellipse keys. DecodeEllipse reads all of them with direct casts, while
        /// TransformBlockEllipse rewrites only the ones present on a block copy.
        /// </summary>
        private static readonly string MajorAxisXKey = StringDecryptor.ResolveString(-417046326);
        private static readonly string MajorAxisYKey = StringDecryptor.ResolveString(-417046299);
        private static readonly string MajorAxisZKey = StringDecryptor.ResolveString(-417046284);
        private static readonly string StartParameterKey = StringDecryptor.ResolveString(-417046494);
        private static readonly string EndParameterKey = StringDecryptor.ResolveString(-417046471);
        private static readonly string AxisRatioKey = StringDecryptor.ResolveString(-417046393);

        /// <summary>
        /// Spline degree, read with a direct int cast and passed to
        /// BSplineSubdivision.SubdivideCurve.
        /// </summary>
        private static readonly string SplineDegreeKey = StringDecryptor.ResolveString(-417046377);

        /// <summary>
        /// GroupEnd closes the LINE, LEADER and context groups inside a multileader. HandleKey
        /// links LEADER annotations to texts and multileader styles to style tables.
        /// StyleTableNameKey gives the name of a matched style.
        /// </summary>
        private static readonly string GroupEnd = StringDecryptor.ResolveString(-417042627);
        private static readonly string HandleKey = StringDecryptor.ResolveString(-417044632);
        private static readonly string StyleTableNameKey = StringDecryptor.ResolveString(-417045641);

        /// <summary>
        /// Multiplier applied to every length read from the file, chosen in FillDataSet by
        /// Globals.DXFFileUnits; a null, empty or unlisted setting leaves the factor at 1. Angles,
        /// bulges, weights, knots and axis ratios are not scaled. With factor 25.4, a coordinate of
        /// 2 becomes 50.8.
        /// </summary>
        private static readonly Dictionary<string, double> UnitFactors = new Dictionary<string, double>
        {
            { StringDecryptor.ResolveString(-417045109), 1 },
            { StringDecryptor.ResolveString(-417045083), 10 },
            { StringDecryptor.ResolveString(-417045065), 1000 },
            { StringDecryptor.ResolveString(-417045062), 0.0000254 },
            { StringDecryptor.ResolveString(-417045420), 25.4 },
            { StringDecryptor.ResolveString(-417045413), 304.8 }
        };

        /// <summary>
        /// Handlers registered through ProgressChanged. They are attached to the worker only when
        /// parseDXFInput runs, so handlers added later wait for the next call.
        /// </summary>
        private ProgressChangedEventHandler progressChangedHandler;
        /// <summary>
        /// Reader created by the latest parseDXFInput call. The worker's DoWork delegate reads this
        /// field at the moment it runs, and DXFReader exposes it.
        /// </summary>
        private DxfReader parser;
        /// <summary>
        /// Receives the decoded geometry in FillDataSet. GetEntityProperties also reads its
        /// LayersImported filter and may set that filter to null.
        /// </summary>
        private ArtTSDataBase m_dataSet;
        /// <summary>
        /// Created by the first parseDXFInput after construction or after Dispose, then reused,
        /// keeping its DoWork and RunWorkerCompleted delegates.
        /// </summary>
        private BackgroundWorker m_BackgroundWorker;
        /// <summary>
        /// Looked up once by reflection on the parent form's runtime type in the constructor; stays
        /// null when no parent is given or no public instance method of that name exists.
        /// </summary>
        private MethodInfo showFileObjectRetrievalFailure;
        private Form mdiParent;
        /// <summary>
        /// Names of the blocks on the current INSERT expansion chain. DecodeBlock adds a name
        /// before copying that block's entities and removes it afterwards, so a block reached again
        /// through its own contents, directly or via other blocks, is skipped instead of recursing
        /// without end.
        /// </summary>
        private readonly HashSet<string> blocksInExpansion = new HashSet<string>();

        #endregion

        #region Static Methods

        /// <summary>
        /// Fills each ListFileDXF with the layers of its entities, parsing each distinct file name
        /// once and reusing the cached list for repeated names. A file whose reader or parse raises
        /// an IOException gets a message box, and its FileID is added once to invalidDxfFiles. Any
        /// other exception leaves the method. One progress reporter serves all files and is closed
        /// at the end.
        /// </summary>
        public static void GetDXFLayers(ref List<ListFileDXF> dxfFileNames, ref List<int> invalidDxfFiles)
        {
            IProgressReporter reporter = ProgressReporter.GetProgressByKey(LayerReporterKey, true);
            reporter.SetTitle("Import");
            reporter.Show(1000);

            DxfReader parser = null;
            // Layers per file name. Only successful parses are cached, so a repeated name whose
            // first parse failed is parsed again.
            Dictionary<string, List<string>> FileLayers = new Dictionary<string, List<string>>();
            foreach (ListFileDXF dxfFile in dxfFileNames)
            {
                reporter.SetDescription("Layers... " + dxfFile.FileName);
                reporter.SetProgressStyle(true);

                if (FileLayers.ContainsKey(dxfFile.FileName))
                {
                    foreach (string layer in FileLayers[dxfFile.FileName])
                        dxfFile.AddLayer(layer);
                    continue;
                }
                
                try
                {
                    // The file's PropertiesDictionary is handed to the reader together with the
                    // file name.
                    parser = new DxfReader(dxfFile.FileName, dxfFile.PropertiesDictionary);
                    if (parser != null)
                    {
                        bool parseSuccessful = true;
                        try
                        {
                            parser.ParseDxfInput(true);
                        }
                        catch (Exception ex)
                        {
                            if (ex is IOException)
                            {
                                MessageBoxEx.Show(ex.Message, "Open DXF File");
                                parseSuccessful = false;
                            }
                            else
                                throw;
                        }

                        // A failed parse marks the file invalid and skips it; no layers are added
                        // and nothing is cached for it.
                        if (parseSuccessful)
                        {
                            parser.DxfTablesOfType("ENTITIES");

                            HashSet<string> layersAdded = new HashSet<string>();
                            for (int di = 0; di < parser.DxfEntities.Count; ++di)
                            {
                                reporter.SetProgress(di, parser.DxfEntities.Count);

                                DxfEntity dxfEntity = parser.DxfEntities[di];

                                // A missing or empty Layer value falls back to
                                // Globals.DefaultLayer. Import uses the same rule in
                                // GetEntityProperties, so the names listed here match the layers
                                // assigned later.
                                string layer = dxfEntity.ContainsKey("Layer") ? dxfEntity["Layer"].ToString() : Globals.DefaultLayer;
                                if (layer.Length < 1)
                                    layer = Globals.DefaultLayer;
                                // AddLayer receives every occurrence, duplicates included; only
                                // the cached list is deduplicated, through the HashSet.
                                dxfFile.AddLayer(layer);
                                layersAdded.Add(layer);
                            }
                            FileLayers.Add(dxfFile.FileName, layersAdded.ToList());
                        }
                        else
                        {
                            if (!invalidDxfFiles.Contains(dxfFile.FileID))
                                invalidDxfFiles.Add(dxfFile.FileID);
                            continue;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Reached when the DxfReader constructor itself throws. An IOException is
                    // reported and marks the file invalid; other exceptions propagate.
                    if (ex is IOException)
                    {
                        MessageBoxEx.Show(ex.Message, "Open DXF File");
                        if (!invalidDxfFiles.Contains(dxfFile.FileID))
                            invalidDxfFiles.Add(dxfFile.FileID);
                    }
                    else
                        throw;
                }
            }

            reporter.Close();
        }

        /// <summary>
        /// Saves the shapes of the data set to an ASCII DXF file.
        /// </summary>
        public static void WriteToDXF(ArtTSDataBase m_pdataSet, string dxfFileName, bool append, double scale)
        {
            // Writes every entity of the data set; sheet splitting and scaling happen in the
            // IEnumerable overload.
            WriteToDXF(m_pdataSet.Entities, dxfFileName, append, scale);
        }

        /// <summary>
        /// Keeps the entities whose SheetNumber equals sheetNumber. WriteToDXF calls this once per
        /// sheet, so the data is enumerated once per sheet.
        /// </summary>
        public static IEnumerable<Entity> EntitiesOnSheet(IEnumerable<Entity> data, int sheetNumber)
        {
            return DelegateFunctions.Filter(data, delegate(Entity e)
            {
                return e.SheetNumber == sheetNumber;
            });
        }

        /// <summary>
        /// Saves the shapes to an ASCII DXF file.
        /// </summary>
        /// <remarks>
        /// If the workspace has multiple sheets, a separate dxf file is generated for each further sheet.
        /// </remarks>
        public static void WriteToDXF(IEnumerable<Entity> data, string dxfFileName, bool append, double scale)
        {
            // Sheets come from Globals.GetWorkSheets in order. The first listed sheet goes to
            // dxfFileName and each later one to <folder>\<name>_Sheet<number><ext>; for example,
            // sheets [1, 3] with D:\work\plan.dxf give plan.dxf and plan_Sheet3.dxf. A sheet with
            // no entities writes no file, even when it is the first. Coordinates are divided by
            // scale.
            if (dxfFileName == null)
                throw new ArgumentNullException("dxfFileName");

            List<int> workSheets = new List<int>();
            workSheets.AddRange(Globals.GetWorkSheets());

            List<Entity> dataToWrite = new List<Entity>();
            // The loop index n, not the sheet number, decides which file name is used: only n == 0
            // writes to dxfFileName itself.
            for (int n = 0; n < workSheets.Count; n++)
            {
                dataToWrite.AddRange(EntitiesOnSheet(data, workSheets[n]));
                // Only sheets with at least one entity open a file.
                if (dataToWrite.Count > 0)
                {
                    StreamWriter writer = null;
                    string messageBody = "Could not write out DXF file.";
                    string fileName = String.Empty;
                    try
                    {
                        string saveName = Path.GetFileNameWithoutExtension(dxfFileName);

                        string fileExt = Path.GetExtension(dxfFileName);
                        // Takes the folder part up to the last backslash; Substring drops that
                        // backslash, so the check adds it back. A name without a backslash makes
                        // Substring throw ArgumentOutOfRangeException, an ArgumentException, which
                        // the catch below reports. This runs for the first sheet too.
                        string saveLocation = dxfFileName.Substring(0, dxfFileName.LastIndexOf('\\'));
                        if (saveLocation[saveLocation.Length - 1] != '\\')
                            saveLocation += "\\";

                        if (n == 0)
                        {
                            fileName = dxfFileName;
                            // ASCII encoding writes any non-ASCII character as '?'. With append
                            // set, the file is extended instead of replaced.
                            writer = new StreamWriter(fileName, append, Encoding.ASCII);
                        }
                        else
                        {
                            fileName = saveLocation + saveName + "_Sheet" + workSheets[n] + fileExt;
                            writer = new StreamWriter(fileName, append, Encoding.ASCII);
                        }

                        // Only an entities section is written: these four lines open it using
                        // OldDXF constants, and no header, tables or blocks come before it.
                        writer.WriteLine(OldDXF.DXFEntity.HeaderCODE);
                        writer.WriteLine(OldDXF.DXFParser._SECTION);
                        writer.WriteLine(OldDXF.DXFParser._SECTIONCODE);
                        writer.WriteLine(OldDXF.DXFParser._ENTITIES);

                        foreach (Entity shape in dataToWrite)
                        {
                            // Each entity is written by OutputShape2, which descends into complex
                            // shapes, holes and open contours.
                            OutputShape2(writer, shape, scale);
                        }

                        // Closes the section and ends the file, again using OldDXF constants.
                        writer.WriteLine(OldDXF.DXFEntity.HeaderCODE);
                        writer.WriteLine(OldDXF.DXFEndSec.HEADERCODE);
                        writer.WriteLine(OldDXF.DXFEntity.HeaderCODE);
                        writer.WriteLine(OldDXF.DXFParser._EOF);

                        writer.Close();
                    }
                    catch (Exception ex)
                    {
                        // These I/O-related failures show a warning naming the file and then break
                        // out of the sheet loop, so no later sheet is written. Other exceptions
                        // propagate after finally has closed the writer.
                        if (ex is UnauthorizedAccessException ||
                            ex is ArgumentException ||
                            ex is DirectoryNotFoundException ||
                            ex is IOException ||
                            ex is System.Security.SecurityException)
                        {
                            Form mdi = Globals.MdiParent;
                            MessageBoxEx.Show(mdi, messageBody + Environment.NewLine +
                                                        "File: " + fileName + Environment.NewLine + Environment.NewLine +
                                                        "Check to see if another program is using the file or" + Environment.NewLine +
                                                        "folder." + Environment.NewLine +
                                                        Environment.NewLine + ex.Message,
                                                       "Save DXF File", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            break;
                        }
                        else
                            throw;
                    }
                    finally
                    {
                        // Runs after a normal Close as well; the null check and reset keep the
                        // writer from being used again.
                        if (writer != null) { writer.Close(); writer = null; }
                    }
                }
                // dataToWrite is reused for every sheet, so clearing it keeps one sheet's entities
                // from being written into the next sheet's file.
                dataToWrite.Clear();
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Stores the data set and parent form without touching any file; the reader and worker are
        /// created later, by parseDXFInput.
        /// </summary>
        public DXFParserManaged(ArtTSDataBase dataSet, Form mdiParent)
        {
            m_dataSet = dataSet;
            m_BackgroundWorker = null;

            progressChangedHandler = null;

            // The counters start at zero here and are reset again by every FillDataSet run.
            PolylineWithSplineCount = 0;
            PolylineWithSplineShowNotification = false;

            debugConnectedCounter = 0;
            debugNotConnectedCounter = 0;
            debugX = 0;
            debugY = 0;

            this.mdiParent = mdiParent;
            if (this.mdiParent != null)
                this.showFileObjectRetrievalFailure = this.mdiParent.GetType().GetMethod("showFileObjectRetrievalFailure", BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod);

            parser = null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases managed members only. The fields are set to null so that a later parseDXFInput
        /// creates a fresh reader and worker.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (parser != null)
                {
                    parser.Dispose();
                    parser = null;
                }

                if (m_BackgroundWorker != null)
                {
                    m_BackgroundWorker.Dispose();
                    m_BackgroundWorker = null;
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Reader of the most recent parseDXFInput, and while parsing runs it is the instance the
        /// worker uses. Null before the first call and after Dispose.
        /// </summary>
        public DxfReader DXFReader
        {
            get
            {
                return parser;
            }
        }

        /// <summary>
        /// Handlers are only stored here; parseDXFInput subscribes the stored delegate to the
        /// worker's ProgressChanged on each call. Removing a handler builds a new combined
        /// delegate, so it does not detach that handler from a worker it was already attached to.
        /// </summary>
        public event ProgressChangedEventHandler ProgressChanged
        {
            add
            {
                progressChangedHandler += value;
            }
            remove
            {
                progressChangedHandler -= value;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns false only when creating the DxfReader throws an IOException. Otherwise it
        /// starts the worker and returns true at once, before parsing has finished. ParseDxfInput
        /// and FillDataSet run on the worker thread, and completion, with any exception from DoWork
        /// in e.Error, arrives through ParsingCompleted. Calling again while the worker is still
        /// busy makes RunWorkerAsync throw InvalidOperationException.
        /// </summary>
        public bool parseDXFInput(string dxfFileName, IDictionary<string, string> dxfReplacements)
        {
            try
            {
                // Replaces the field that the DoWork delegate reads at run time, so a reused
                // worker parses this new reader.
                parser = new DxfReader(dxfFileName, dxfReplacements);
            }
            catch (Exception ex)
            {
                if (ex is IOException)
                {
                    MessageBoxEx.Show(ex.Message, "Open DXF File");
                    return false;
                }
                else
                    throw;
            }

            // DoWork and RunWorkerCompleted are attached only to a new worker, so repeated calls
            // do not stack these delegates. The delegates read this.parser when invoked instead of
            // holding on to one reader.
            bool newWorker = m_BackgroundWorker == null;
            if (m_BackgroundWorker == null)
                m_BackgroundWorker = new BackgroundWorker();
            if (m_BackgroundWorker != null)
            {
                m_BackgroundWorker.WorkerReportsProgress = true;
                m_BackgroundWorker.WorkerSupportsCancellation = true;
                IProgressReporter reporter = ProgressReporter.LinkToBW(ParseReporterKey, m_BackgroundWorker);
                reporter.SetTitle("Import DXF");
                reporter.SetDescription(dxfFileName);

                // On a reused worker this subscription is skipped; the delegate attached when the
                // worker was created still runs.
                if (newWorker)
                m_BackgroundWorker.DoWork +=
                    delegate(object sender, DoWorkEventArgs e)
                    {
                        // Runs on the worker thread and applies the culture from Globals there
                        // before any parsing or number formatting happens on that thread.
                        Globals.SetCulture();
                        if (parser != null)
                        {
                            bool parseSuccessful = true;
                            parser.BackgroundWorker = m_BackgroundWorker;

                            try
                            {
                                parser.ParseDxfInput();
                            }
                            catch (Exception ex)
                            {
                                if (ex is IOException)
                                {
                                    // An IOException while parsing shows a message box from the
                                    // worker thread and skips FillDataSet; e.Result then carries
                                    // false.
                                    MessageBoxEx.Show(ex.Message, "Open DXF File");
                                    parseSuccessful = false;
                                }
                                else
                                    throw;
                            }

                            if (parseSuccessful)
                            {
                                // Progress 90 marks the end of reading. FillDataSet runs between
                                // 90 and 100 without reporting anything in between.
                                m_BackgroundWorker.ReportProgress(90);
                                FillDataSet(parser);
                                m_BackgroundWorker.ReportProgress(100);
                            }

                            e.Result = parseSuccessful; // must return data for RunWorkerCompletedEventArgs
                        }
                    };
                if (newWorker)
                m_BackgroundWorker.RunWorkerCompleted +=
                    delegate(object sender, RunWorkerCompletedEventArgs e)
                    {
                        // Raised on completion only while a reader is set. The args carry a Result
                        // of true or false, or an Error when DoWork threw, for example one of
                        // FillDataSet's wrapped exceptions.
                        if (this.parser != null)
                        {
                            if (this.ParsingCompleted != null)
                            {
                                this.ParsingCompleted(this, e);
                            }
                        }
                    };

                if (progressChangedHandler != null)
                    m_BackgroundWorker.ProgressChanged += progressChangedHandler;
                // Returns at once; the work continues on a thread-pool thread.
                m_BackgroundWorker.RunWorkerAsync();
            }
            return true;
        }


        /// <summary>
        /// Invoked from RunWorkerCompleted with this instance as sender. It is a public field, not
        /// an event, so callers assign or combine delegates on it directly.
        /// </summary>
        public RunWorkerCompletedEventHandler ParsingCompleted;
        /// <summary>
        /// Counts POLYLINE entities whose smooth type is neither 0 nor 6. Those entities are
        /// skipped and the flag turns true so the caller can warn; FillDataSet resets both.
        /// </summary>
        public int PolylineWithSplineCount;
        public bool PolylineWithSplineShowNotification;

        /// <summary>
        /// Set to 0 and false at the start of FillDataSet.
        /// </summary>
        public int BlockCount;
        public bool BlockNotification;
        
        /// <summary>
        /// Each text run whose outline call throws FileNotFoundException or
        /// InvalidOperationException increments the count and sets the flag. FontErrorList keeps
        /// each distinct exception message once, and FillDataSet creates a new list for every run.
        /// </summary>
        public bool FontMissingNotification;
        public int FontMissingCount;
        public List<string> FontErrorList;

        public int debugConnectedCounter;
        public int debugNotConnectedCounter;
        public double debugX;
        public double debugY;

        /// <summary>
        /// Decodes all entities of reader into m_dataSet. It resets the counters and the block
        /// guard, picks the unit factor, decodes, and then adds loose segments as one batch, each
        /// closed contour as a ClosedShape and each annotation as an entity. IOException,
        /// SerializationException, InvalidCastException and FormatException raised while decoding
        /// are rethrown as InvalidOperationException, with the file name as message and the caught
        /// exception as inner exception; nothing is added to the data set in that case.
        /// </summary>
        public void FillDataSet(DxfReader reader)
        {
            // Cleared in case an earlier run ended with an exception while a block was still
            // marked as being expanded.
            blocksInExpansion.Clear();
            PolylineWithSplineCount = 0;
            PolylineWithSplineShowNotification = false;

            BlockCount = 0;
            BlockNotification = false;

            FontMissingCount = 0;
            FontMissingNotification = false;
            FontErrorList = new List<string>();

            // Stay null until DecodeEntities assigns them, which is why the adds below check for
            // null.
            List<KeyValuePair<DSegment2D, string>> segments = null;
            List<KeyValuePair<IList<DSegment2D>, string>> closedContourSegments = null;
            List<IComplexShape> simpleTextAndMultiLeaderAnnotations = null;
            double unitFactor = 1;

            try
            {
                // The factor stays 1 for a null, empty or unknown units setting.
                if ((Globals.DXFFileUnits != null) && (Globals.DXFFileUnits.Length > 0))
                {
                    double factor;
                    if (UnitFactors.TryGetValue(Globals.DXFFileUnits, out factor))
                        unitFactor = factor;
                    else
                        unitFactor = 1;
                }

                // Style table entries are searched by name for fonts and by handle for multileader
                // styles.
                List<DxfEntity> tableEntities = reader.DxfTablesOfType(StyleTableType);
                IList<DxfEntity> entities = reader.DxfEntities;

                // Counters are passed by ref into the decoders, which update the public fields
                // directly.
                DecodeEntities(reader,
                               out segments,
                               unitFactor,
                               tableEntities,
                               entities,
                               ref PolylineWithSplineCount,
                               ref PolylineWithSplineShowNotification,
                               out closedContourSegments,
                               out simpleTextAndMultiLeaderAnnotations);
            }
            catch (Exception ex)
            {
                // InvalidCastException can come from the direct (double) and (int) casts on entity
                // values, and FormatException from double.Parse on raw group codes. A
                // FileNotFoundException from a font lookup outside the text decoders is an
                // IOException and is wrapped too.
                if (ex is IOException || ex is System.Runtime.Serialization.SerializationException || ex is InvalidCastException || ex is FormatException)
                {
                    throw new InvalidOperationException(reader.FileName, ex);
                }
                else
                    throw;
            }

            if (segments != null)
            {
                if (segments.Count > 0)
                {
                    // Force2DImport flattens only Z1 and Z2 of each segment. Closed contours get
                    // the same treatment below, while texts keep their positions.
                    if (Globals.Force2DImport)
                    {
                        foreach (KeyValuePair<DSegment2D, string> pair in segments)
                        {
                            if (pair.Key != null)
                            {
                                if (pair.Key.Z1 != 0)
                                    pair.Key.Z1 = 0;
                                if (pair.Key.Z2 != 0)
                                    pair.Key.Z2 = 0;
                            }
                        }
                    }

                    // Loose segments go into the data set in a single call with
                    // Methods.PrecisionTolerance, each keeping its layer string.
                    m_dataSet.Add(segments, Methods.PrecisionTolerance);
                }
            }

            if (closedContourSegments != null)
            {
                foreach (KeyValuePair<IList<DSegment2D>, string> pair in closedContourSegments)
                {
                    if (Globals.Force2DImport)
                    {
                        foreach (DSegment2D segment in pair.Key)
                        {
                            if (segment != null)
                            {
                                if (segment.Z1 != 0)
                                    segment.Z1 = 0;
                                if (segment.Z2 != 0)
                                    segment.Z2 = 0;
                            }
                        }
                    }
                    // Each closed contour becomes its own ClosedShape. MergeToDefaultLayer
                    // replaces its layer with Globals.DefaultLayer.
                    ClosedShape closedContour = new ArtDataSet.ClosedShape(pair.Key);
                    closedContour.Layer = Globals.MergeToDefaultLayer ? Globals.DefaultLayer : pair.Value;
                    m_dataSet.Add(closedContour);
                }
            }

            if (simpleTextAndMultiLeaderAnnotations != null)
            {
                foreach (IComplexShape locText in simpleTextAndMultiLeaderAnnotations)
                {
                    // The cast assumes each annotation is an Entity; the decoders produce only
                    // SimpleText, MultiLeader and Leader objects.
                    Entity text = (Entity)locText;
                    if (Globals.MergeToDefaultLayer)
                        text.Layer = Globals.DefaultLayer;

                    m_dataSet.Add(text);
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Decodes entities in one forward pass, and the loop index also skips the VERTEX, ATTRIB
        /// and SEQEND records that belong to a preceding POLYLINE or INSERT. Each type goes to its
        /// own Decode method, and the results are appended to the three outputs, which are never
        /// null. TEXT and MTEXT results are also kept per entity with their handles, so that LEADER
        /// entities can claim them after the loop. DecodeBlock calls this again on transformed
        /// block copies.
        /// </summary>
        private void DecodeEntities(DxfReader reader,
                                    out List<KeyValuePair<DSegment2D, string>> segments,
                                    double unitFactor,
                                    List<DxfEntity> tableEntities,
                                    IList<DxfEntity> entities,
                                    ref int polylineWithSplineCount,
                                    ref bool polylineWithSplineShowNotification,
                                    out List<KeyValuePair<IList<DSegment2D>, string>> closedContourSegments,
                                    out List<IComplexShape> simpleTextAndMultiLeaderAnnotations)
        {
            segments = new List<KeyValuePair<DSegment2D, string>>();
            closedContourSegments = new List<KeyValuePair<IList<DSegment2D>, string>>();
            simpleTextAndMultiLeaderAnnotations = new List<IComplexShape>();
            
            // Collects all text-like results; items claimed by a leader are removed from this list
            // later.
            List<SimpleText> texts = new List<SimpleText>();
            // Parallel lists. leaderPaths, leaderLayers, leaderKinds and leaderAnnotationHandles
            // hold one entry per LEADER; leaderText and textHandles hold one entry per TEXT or
            // MTEXT entity, at matching indexes.
            List<List<DSegment2D>> leaderPaths = new List<List<DSegment2D>>();
            List<string> leaderLayers = new List<string>();
            List<string> leaderAnnotationHandles = new List<string>();
            List<int> leaderKinds = new List<int>();
            List<List<SimpleText>> leaderText = new List<List<SimpleText>>();
            List<string> textHandles = new List<string>();

            // parseCount is also advanced inside the loop body, when a POLYLINE or INSERT consumes
            // the records that follow it.
            for (int parseCount = 0; parseCount < entities.Count; ++parseCount)
            {
                DxfEntity entity = entities[parseCount];

                bool transpose;
                Vector3D transposeMatrixX;
                Vector3D transposeMatrixY;
                Vector3D transposeMatrixZ;
                string entityType;
                bool isLayerVisible;
                string layer;

                // Fills in the layer, visibility, type and extrusion basis for this entity; the
                // basis applies only when transpose comes back true.
                GetEntityProperties(entity,
                                    out transpose,
                                    out transposeMatrixX,
                                    out transposeMatrixY,
                                    out transposeMatrixZ,
                                    out entityType,
                                    out isLayerVisible,
                                    out layer);
                // Skips entities on layers not selected for import and entities of types none of
                // the branches handle. After a skipped POLYLINE or INSERT, its VERTEX, ATTRIB and
                // SEQEND records come up one by one and match no branch.
                if (!isLayerVisible || entityType == null)
                    continue;

                if (entityType == "INSERT")
                {
                    // When the attributes-follow flag is 1, the ATTRIB records that follow and
                    // their closing SEQEND are consumed here; for example, INSERT, ATTRIB, ATTRIB,
                    // SEQEND advances parseCount by 3.
                    if (entity.ContainsKey(AttributesFollowKey) && (int)entity[AttributesFollowKey] == 1)
                    {
                        while (((parseCount + 1) < entities.Count) &&
                            entities[parseCount + 1].Type.Equals(AttribEntityType))
                            parseCount = parseCount + 1;

                        if (((parseCount + 1) < entities.Count) &&
                            entities[parseCount + 1].Type.Equals("SEQEND"))
                            parseCount = parseCount + 1;
                        continue;
                    }

                    List<KeyValuePair<IList<DSegment2D>, string>> insertContours;
                    List<KeyValuePair<DSegment2D, string>> insertSegments;
                    List<IComplexShape> insertAnnotations;
                    // Block expansion shares the font and spline counters through ref, so warnings
                    // raised inside blocks count toward the same totals.
                    DecodeInsert(reader,
                                 entity,
                                 tableEntities,
                                 transpose,
                                 transposeMatrixX,
                                 transposeMatrixY,
                                 transposeMatrixZ,
                                 unitFactor,
                                 out insertContours,
                                 out insertSegments,
                                 out insertAnnotations,
                                 ref FontMissingCount,
                                 ref FontMissingNotification,
                                 FontErrorList,
                                 ref polylineWithSplineCount,
                                 ref polylineWithSplineShowNotification);
                    if (insertSegments != null)
                        segments.AddRange(insertSegments);
                    if (insertContours != null)
                        closedContourSegments.AddRange(insertContours);
                    if (insertAnnotations != null)
                        simpleTextAndMultiLeaderAnnotations.AddRange(insertAnnotations);
                }
                else if (entityType == "LINE")
                {
                    List<KeyValuePair<DSegment2D, string>> lineSegments;
                    // A LINE always yields exactly one segment; missing coordinates are 0.
                    DecodeLine(out lineSegments, unitFactor, entity, layer, transpose, transposeMatrixX, transposeMatrixY, transposeMatrixZ);
                    if (lineSegments != null)
                        segments.AddRange(lineSegments);
                }
                else if (entityType == "CIRCLE")
                {
                    List<KeyValuePair<IList<DSegment2D>, string>> circleContours;
                    // A CIRCLE always yields exactly one closed contour.
                    DecodeCircle(unitFactor, entity, layer, transpose, transposeMatrixX, transposeMatrixY, transposeMatrixZ, out circleContours);
                    if (circleContours != null)
                        closedContourSegments.AddRange(circleContours);
                }
                else if (entityType == "ARC")
                {
                    List<KeyValuePair<DSegment2D, string>> arcSegments;
                    DecodeArc(out arcSegments, unitFactor, entity, layer, transpose, transposeMatrixX, transposeMatrixY, transposeMatrixZ);
                    if (arcSegments != null)
                        segments.AddRange(arcSegments);
                }
                else if (entityType == "POLYLINE")
                {
                    // Consumes the VERTEX records after the POLYLINE plus an optional SEQEND. With
                    // fewer than two vertices the polyline is dropped, but its records stay
                    // consumed.
                    List<DxfEntity> vertices = new List<DxfEntity>();
                    while (((parseCount + 1) < entities.Count) &&
                        entities[parseCount + 1].Type.Equals("VERTEX"))
                        vertices.Add(entities[++parseCount]);

                    if (((parseCount + 1) < entities.Count) &&
                        entities[parseCount + 1].Type.Equals("SEQEND"))
                        parseCount = parseCount + 1;

                    if (vertices.Count < 2)
                        continue;

                    List<KeyValuePair<DSegment2D, string>> polylineSegments;
                    List<KeyValuePair<IList<DSegment2D>, string>> polylineContours;
                    // A closed polyline comes back as a contour and an open one as loose segments;
                    // unsupported smooth types return neither.
                    DecodePolyline(out polylineSegments,
                                   unitFactor,
                                   entity,
                                   layer,
                                   transpose,
                                   transposeMatrixX,
                                   transposeMatrixY,
                                   transposeMatrixZ,
                                   vertices,
                                   ref polylineWithSplineCount,
                                   ref polylineWithSplineShowNotification,
                                   out polylineContours);
                    if (polylineSegments != null)
                        segments.AddRange(polylineSegments);
                    if (polylineContours != null)
                        closedContourSegments.AddRange(polylineContours);
                }
                else if (entityType == "LWPOLYLINE")
                {
                    List<KeyValuePair<DSegment2D, string>> lwSegments;
                    List<KeyValuePair<IList<DSegment2D>, string>> lwContours;
                    // LWPOLYLINE keeps its vertices in raw group codes rather than in separate
                    // VERTEX records.
                    DecodeLwPolyline(out lwSegments, unitFactor, entity, layer, transpose, transposeMatrixX, transposeMatrixY, transposeMatrixZ, out lwContours);
                    if (lwSegments != null)
                        segments.AddRange(lwSegments);
                    if (lwContours != null)
                        closedContourSegments.AddRange(lwContours);
                }
                else if (entityType == "TEXT" || entityType == "MTEXT")
                {
                    List<SimpleText> decodedTexts;
                    // The extrusion basis is not passed on, so text positions stay in the entity's
                    // own coordinates.
                    DecodeText(reader,
                               unitFactor,
                               tableEntities,
                               entity,
                               layer,
                               entityType,
                               out decodedTexts,
                               ref FontMissingCount,
                               ref FontMissingNotification,
                               FontErrorList);
                    if (decodedTexts != null)
                    {
                        // Accumulate texts for possible Leader lists.
                        texts.AddRange(decodedTexts);
                        // An entry is kept even when decoding produced no runs, so the indexes of
                        // leaderText and textHandles stay aligned.
                        leaderText.Add(decodedTexts);
                        // Concatenating with string.Empty turns the handle into a string, a null
                        // value giving an empty string. Texts without a handle also get an empty
                        // string.
                        textHandles.Add(entity.ContainsKey(HandleKey) ? entity[HandleKey] + string.Empty : string.Empty);
                    }
                }
                else if (entityType == EllipseEntityType)
                {
                    List<KeyValuePair<IList<DSegment2D>, string>> ellipseContours;
                    List<KeyValuePair<DSegment2D, string>> ellipseSegments;
                    DecodeEllipse(unitFactor, entity, layer, transpose, transposeMatrixX, transposeMatrixY, transposeMatrixZ, out ellipseContours, out ellipseSegments);
                    if (ellipseSegments != null)
                        segments.AddRange(ellipseSegments);
                    if (ellipseContours != null)
                        closedContourSegments.AddRange(ellipseContours);
                }
                else if (entityType == "SPLINE")
                {
                    List<KeyValuePair<IList<DSegment2D>, string>> splineContours;
                    List<KeyValuePair<DSegment2D, string>> splineSegments;
                    DecodeSpline(unitFactor, entity, layer, transpose, transposeMatrixX, transposeMatrixY, transposeMatrixZ, out splineContours, out splineSegments);
                    if (splineSegments != null)
                        segments.AddRange(splineSegments);
                    if (splineContours != null)
                        closedContourSegments.AddRange(splineContours);
                }
                else if (entityType == "LEADER")
                {
                    List<DSegment2D> leader;
                    string annotationHandle;
                    int pathType;
                    // The path, handle and kind are used only by the cross-reference below;
                    // DecodeLeader also removes the codes it reads from entity.Unknowns.
                    DecodeLeader(unitFactor,
                                 entity,
                                 layer,
                                 transpose,
                                 transposeMatrixX,
                                 transposeMatrixY,
                                 transposeMatrixZ,
                                 out leader,
                                 out annotationHandle,
                                 out pathType);
                    // Every LEADER is recorded, even one with an empty path; only kind 0 is
                    // considered for linking below.
                    leaderPaths.Add(leader);
                    leaderLayers.Add(layer);
                    leaderKinds.Add(pathType);
                    leaderAnnotationHandles.Add(annotationHandle);
                }
                else if (entityType == MultiLeaderEntityType || entityType == MLeaderEntityType)
                {
                    List<MultiLeader> multiLeaders;
                    DecodeMultiLeader(unitFactor,
                                      entity,
                                      layer,
                                      transpose,
                                      transposeMatrixX,
                                      transposeMatrixY,
                                      transposeMatrixZ,
                                      tableEntities,
                                      out multiLeaders,
                                      ref FontMissingCount,
                                      ref FontMissingNotification,
                                      FontErrorList);
                    // Multileaders join texts, which relies on MultiLeader being a SimpleText for
                    // the cast. They are never linked to a LEADER, because only leaderText entries
                    // are removed.
                    if (multiLeaders != null)
                        texts.AddRange(multiLeaders.Cast<SimpleText>());
                }
            }

            // Cross Reference the Leader Texts
            List<Leader> ldrs = new List<Leader>();
            // Links each LEADER of kind 0 to the first TEXT or MTEXT entity whose handle equals
            // the leader's annotation handle. A match moves that text's runs onto the leader's
            // layer, wraps them together with the path in a Leader, and removes them from texts
            // and from the candidate lists, so no text is output or claimed twice. A LEADER of any
            // other kind, or without a match, produces no output, its path included. Example: a
            // LEADER of kind 0 with handle 2F and an MTEXT with handle 2F give one Leader.
            for (int n = 0; n < leaderPaths.Count; n++)
            {
                if (leaderKinds[n] != 0)
                    continue;

                int used = -1;
                for (int t = 0; t < textHandles.Count; t++)
                {
                    // A leader without an annotation handle holds an empty string here, so it
                    // matches the first text that has no handle.
                    if (textHandles[t] == leaderAnnotationHandles[n])
                    {
                        used = t;
                        break;
                    }
                }
                if (used >= 0)
                {
                    // Put the SimpleText on the same layer...
                    foreach (SimpleText txt in leaderText[used])
                    {
                        txt.Layer = leaderLayers[n];
                    }

                    List<Entity> leaderTxt =
                        leaderText[used].Cast<Entity>().ToList();

                    // The leader path becomes an OpenContour on the leader's layer, built from the
                    // DLine3D pieces DecodeLeader produced.
                    OpenContour oc = new ArtDataSet.OpenContour(leaderPaths[n]);
                    oc.Layer = leaderLayers[n];

                    Leader ldr = new Leader(leaderTxt, oc);
                    ldr.Layer = leaderLayers[n];

                    ldrs.Add(ldr);

                    foreach (SimpleText txt in leaderText[used])
                    {
                        // Removes the claimed runs from texts so they are emitted only as part of
                        // the Leader.
                        texts.Remove(txt);
                    }
                    // Removing the entry from both parallel lists keeps their indexes aligned and
                    // stops a later leader with the same handle from claiming it again.
                    leaderText.RemoveAt(used);
                    textHandles.RemoveAt(used);
                }
            }

            // Plain texts and multileaders come first, followed by the linked leaders.
            simpleTextAndMultiLeaderAnnotations.AddRange(texts.Cast<IComplexShape>());
            simpleTextAndMultiLeaderAnnotations.AddRange(ldrs.Cast<IComplexShape>());
        }

        /// <summary>
        /// Works out the layer, visibility, type and extrusion basis of one entity. entityType
        /// stays null when the layer filter rejects the entity, which is how the caller knows to
        /// skip it. transpose is true only when an extrusion other than (0,0,1) is given.
        /// </summary>
        private void GetEntityProperties(DxfEntity entity,
                                         out bool transpose,
                                         out Vector3D transposeMatrixX,
                                         out Vector3D transposeMatrixY,
                                         out Vector3D transposeMatrixZ,
                                         out string entityType,
                                         out bool isLayerVisible,
                                         out string layer)
        {
            transpose = false;
            transposeMatrixX = default(Vector3D);
            transposeMatrixY = default(Vector3D);
            transposeMatrixZ = default(Vector3D);
            entityType = null;
            isLayerVisible = true;

            layer = entity.ContainsKey("Layer") ? entity["Layer"].ToString() : Globals.DefaultLayer;
            if (layer.Length < 1)
                layer = Globals.DefaultLayer;

            // IgnoreLayersOnImport puts every entity on the default layer and also sets the data
            // set's LayersImported to null, so no layer filter applies to this or any later
            // entity.
            if (Globals.IgnoreLayersOnImport)
            {
                layer = Globals.DefaultLayer;
                m_dataSet.LayersImported = null;
            }

            // With a filter list, an entity is kept only if a row with the same name, compared
            // upper-cased, has Import set; for example, layer walls matches row WALLS.
            if (m_dataSet.LayersImported != null)
            {
                isLayerVisible = false;
                foreach (Layer row in m_dataSet.LayersImported)
                {
                    if (row.Name.ToUpper() == layer.ToUpper() && row.Import)
                    {
                        isLayerVisible = true;
                        break;
                    }
                }
                if (!isLayerVisible)
                    return;
            }

            // The extrusion is taken only when its X key exists, and Y and Z are then cast without
            // checking. (0,0,1) means the entity's axes are the world axes, so no basis is built.
            if (entity.ContainsKey("ExtrusionDirectionX"))
            {
                double extrusionX = (double)entity["ExtrusionDirectionX"];
                double extrusionY = (double)entity["ExtrusionDirectionY"];
                double extrusionZ = (double)entity["ExtrusionDirectionZ"];

                if (extrusionX != 0.0 || extrusionY != 0.0 || extrusionZ != 1.0)
                {
                    transpose = true;
                    SetTransposeMatrices(extrusionX, extrusionY, extrusionZ,
                                         out transposeMatrixX, out transposeMatrixY, out transposeMatrixZ);
                }
            }
            // Upper-cased so DecodeEntities can compare against upper-case literals. It is set
            // last, after the layer filter, which is why it stays null for rejected entities.
            entityType = entity.Type.ToUpperInvariant();
        }

        /// <summary>
        /// Reads the insertion point, per-axis scale and rotation in degrees, defaulting to 0, 1
        /// and 0, and hands them to DecodeBlock together with the entity's extrusion basis. The
        /// point stays in file units; the unit factor is applied later, when DecodeEntities decodes
        /// the transformed block copies.
        /// </summary>
        private void DecodeInsert(DxfReader reader,
                                  DxfEntity entity,
                                  List<DxfEntity> tableEntities,
                                  bool transpose,
                                  Vector3D transposeMatrixX,
                                  Vector3D transposeMatrixY,
                                  Vector3D transposeMatrixZ,
                                  double unitFactor,
                                  out List<KeyValuePair<IList<DSegment2D>, string>> closedContours,
                                  out List<KeyValuePair<DSegment2D, string>> segments,
                                  out List<IComplexShape> annotations,
                                  ref int fontMissingCount,
                                  ref bool fontMissingNotification,
                                  List<string> fontMissedText,
                                  ref int polylineWithSplineCount,
                                  ref bool polylineWithSplineShowNotification)
        {
            double translationX = 0;
            double translationY = 0;
            double translationZ = 0;
            double scaleX = 1;
            double scaleY = 1;
            double scaleZ = 1;
            double rotation = 0;

            if (entity.ContainsKey("X"))
                translationX = (double)entity["X"];
            if (entity.ContainsKey("Y"))
                translationY = (double)entity["Y"];
            if (entity.ContainsKey("Z"))
                translationZ = (double)entity["Z"];
            if (entity.ContainsKey(InsertScaleXKey))
                scaleX = (double)entity[InsertScaleXKey];
            if (entity.ContainsKey(InsertScaleYKey))
                scaleY = (double)entity[InsertScaleYKey];
            if (entity.ContainsKey(InsertScaleZKey))
                scaleZ = (double)entity[InsertScaleZKey];
            if (entity.ContainsKey(InsertRotationKey))
                rotation = (double)entity[InsertRotationKey];

            // transpose is passed on so that DecodeBlock can map everything from this block
            // through the basis once, after decoding.
            DecodeBlock(translationX,
                        translationY,
                        translationZ,
                        scaleX,
                        scaleY,
                        scaleZ,
                        unitFactor,
                        rotation,
                        transpose,
                        transposeMatrixX,
                        transposeMatrixY,
                        transposeMatrixZ,
                        entity,
                        reader,
                        tableEntities,
                        out closedContours,
                        out segments,
                        out annotations,
                        ref fontMissingCount,
                        ref fontMissingNotification,
                        fontMissedText,
                        ref polylineWithSplineCount,
                        ref polylineWithSplineShowNotification);
        }

        /// <summary>
        /// Produces one DLine3D from the two end points, each coordinate scaled by the unit factor
        /// and 0 when missing. With transpose, each point (x, y, z) becomes x·X + y·Y + z·Z over
        /// the basis vectors; with extrusion (0,0,-1), the point (2,3,0) becomes (-2,3,0).
        /// </summary>
        private static void DecodeLine(out List<KeyValuePair<DSegment2D, string>> segments,
                                       double unitFactor,
                                       DxfEntity entity,
                                       string layer,
                                       bool transpose,
                                       Vector3D transposeMatrixX,
                                       Vector3D transposeMatrixY,
                                       Vector3D transposeMatrixZ)
        {
            segments = new List<KeyValuePair<DSegment2D, string>>();

            double x1 = 0, x2 = 0, y1 = 0, y2 = 0, z1 = 0, z2 = 0;

            if (entity.ContainsKey("X1"))
            {
                x1 = (double)entity["X1"];
                x1 *= unitFactor;
            }
            if (entity.ContainsKey("X2"))
            {
                x2 = (double)entity["X2"];
                x2 *= unitFactor;
            }
            if (entity.ContainsKey("Y1"))
            {
                y1 = (double)entity["Y1"];
                y1 *= unitFactor;
            }
            if (entity.ContainsKey("Y2"))
            {
                y2 = (double)entity["Y2"];
                y2 *= unitFactor;
            }
            if (entity.ContainsKey("Z1"))
            {
                z1 = (double)entity["Z1"];
                z1 *= unitFactor;
            }
            if (entity.ContainsKey("Z2"))
            {
                z2 = (double)entity["Z2"];
                z2 *= unitFactor;
            }

            if (transpose)
            {
                Vector3D start = transposeMatrixX.Times(x1).Plus(transposeMatrixY.Times(y1)).Plus(transposeMatrixZ.Times(z1));
                Vector3D end = transposeMatrixX.Times(x2).Plus(transposeMatrixY.Times(y2)).Plus(transposeMatrixZ.Times(z2));
                x1 = start.X;
                y1 = start.Y;
                z1 = start.Z;
                x2 = end.X;
                y2 = end.Y;
                z2 = end.Z;
            }

            DLine3D dLine3D = new DLine3D(new DPoint3D(x1, y1, z1), new DPoint3D(x2, y2, z2));
            segments.Add(new KeyValuePair<DSegment2D, string>(dLine3D, layer));
        }

        /// <summary>
        /// Produces one closed contour of three arcs at the centre's Z. Missing centre values are
        /// 0, and a missing radius is 1 before scaling. With transpose, the arcs go through
        /// TransformSegments and come back as short lines unless the clean-up tolerance is 0.
        /// </summary>
        private static void DecodeCircle(double unitFactor,
                                         DxfEntity entity,
                                         string layer,
                                         bool transpose,
                                         Vector3D transposeMatrixX,
                                         Vector3D transposeMatrixY,
                                         Vector3D transposeMatrixZ,
                                         out List<KeyValuePair<IList<DSegment2D>, string>> closedContours)
        {
            closedContours = new List<KeyValuePair<IList<DSegment2D>, string>>();

            DPoint2D centre = new DPoint2D();
            double radius = 1;
            double z = 0;

            if (entity.ContainsKey(CentreXKey))
            {
                centre.X = (double)entity[CentreXKey];
                centre.X = centre.X * unitFactor;
            }
            if (entity.ContainsKey(CentreYKey))
            {
                centre.Y = (double)entity[CentreYKey];
                centre.Y = centre.Y * unitFactor;
            }
            if (entity.ContainsKey(CentreZKey))
            {
                z = (double)entity[CentreZKey];
                z *= unitFactor;
            }
            if (entity.ContainsKey("Radius"))
            {
                radius = (double)entity["Radius"];
                radius *= unitFactor;
            }

            IList<DSegment2D> contourSegments = new List<DSegment2D>();
            // These angles are already in radians. The three 120° arcs cover the full turn: 0 to
            // 2π/3, 2π/3 to −2π/3 (that is, 4π/3), and −2π/3 back to 0.
            contourSegments.Add(new DArc3D(centre, radius, 0, Math.PI * 2 / 3, true, z));
            contourSegments.Add(new DArc3D(centre, radius, Math.PI * 2 / 3, -Math.PI * 2 / 3, true, z));
            contourSegments.Add(new DArc3D(centre, radius, -Math.PI * 2 / 3, 0, true, z));

            if (transpose)
                contourSegments = TransformSegments(contourSegments, transposeMatrixX, transposeMatrixY, transposeMatrixZ);
            closedContours.Add(new KeyValuePair<IList<DSegment2D>, string>(contourSegments, layer));
        }

        /// <summary>
        /// Produces one arc from the centre, radius, and start and end angles. The angles are read
        /// in degrees and converted, so StartAngle 90 gives π/2. Lengths are unit-scaled and angles
        /// are not. With transpose, the arc is split into lines by TransformSegments before being
        /// returned as loose segments.
        /// </summary>
        private static void DecodeArc(out List<KeyValuePair<DSegment2D, string>> segments,
                                      double unitFactor,
                                      DxfEntity entity,
                                      string layer,
                                      bool transpose,
                                      Vector3D transposeMatrixX,
                                      Vector3D transposeMatrixY,
                                      Vector3D transposeMatrixZ)
        {
            segments = new List<KeyValuePair<DSegment2D, string>>();

            DPoint2D centre = new DPoint2D();
            double radius = 1;
            double z = 0;
            double startAngle = 0;
            double endAngle = Math.PI;

            if (entity.ContainsKey(CentreXKey))
            {
                centre.X = (double)entity[CentreXKey];
                centre.X = centre.X * unitFactor;
            }
            if (entity.ContainsKey(CentreYKey))
            {
                centre.Y = (double)entity[CentreYKey];
                centre.Y = centre.Y * unitFactor;
            }
            if (entity.ContainsKey(CentreZKey))
            {
                z = (double)entity[CentreZKey];
                z *= unitFactor;
            }
            if (entity.ContainsKey("Radius"))
            {
                radius = (double)entity["Radius"];
                radius *= unitFactor;
            }
            if (entity.ContainsKey("StartAngle"))
                startAngle = (double)entity["StartAngle"];
            if (entity.ContainsKey("EndAngle"))
                endAngle = (double)entity["EndAngle"];

            IList<DSegment2D> contourSegments = new List<DSegment2D>();
            contourSegments.Add(new DArc3D(centre, radius, startAngle / 180D * Math.PI, endAngle / 180D * Math.PI, true, z));

            if (transpose)
                contourSegments = TransformSegments(contourSegments, transposeMatrixX, transposeMatrixY, transposeMatrixZ);

            foreach (DSegment2D segment in contourSegments)
                segments.Add(new KeyValuePair<DSegment2D, string>(segment, layer));
        }

        /// <summary>
        /// Bit 1 of PolylineFlag marks the polyline as closed. Smooth type 0 draws straight and
        /// bulged segments, and 6 draws a cubic B-spline through the flagged control vertices. Any
        /// other value draws nothing: it leaves closedContours null, increments the spline counter
        /// and sets its notification flag.
        /// </summary>
        private static void DecodePolyline(out List<KeyValuePair<DSegment2D, string>> segments,
                                           double unitFactor,
                                           DxfEntity entity,
                                           string layer,
                                           bool transpose,
                                           Vector3D transposeMatrixX,
                                           Vector3D transposeMatrixY,
                                           Vector3D transposeMatrixZ,
                                           List<DxfEntity> vertices,
                                           ref int polylineWithSplineCount,
                                           ref bool polylineWithSplineShowNotification,
                                           out List<KeyValuePair<IList<DSegment2D>, string>> closedContours)
        {
            segments = new List<KeyValuePair<DSegment2D, string>>();

            // Masks the lowest bit, so a flag of 1, 3 or 129 all mark the polyline as closed.
            bool polyIsClosed = entity.ContainsKey("PolylineFlag") ? ((int)entity["PolylineFlag"] & 1) == 1 : false;
            int smoothType = entity.ContainsKey(SmoothTypeKey) ? (int)entity[SmoothTypeKey] : 0;

            if (smoothType == 0)
            {
                DrawPolylineSegments(segments, vertices, polyIsClosed, unitFactor, layer, transpose, transposeMatrixX, transposeMatrixY, transposeMatrixZ, out closedContours);
                return;
            }
            if (smoothType == 6)
            {
                DrawCubicSplinePolyline(segments, vertices, polyIsClosed, unitFactor, layer, transpose, transposeMatrixX, transposeMatrixY, transposeMatrixZ, out closedContours);
                return;
            }

            polylineWithSplineCount = polylineWithSplineCount + 1;
            if (!polylineWithSplineShowNotification)
                polylineWithSplineShowNotification = true;
            closedContours = null;
        }

        /// <summary>
        /// Reads vertices from raw group codes: 10 is x, 20 is y, and an optional 42 is the bulge
        /// of the vertex just read. The codes must arrive in that order; any out-of-order code, any
        /// unparsable number, or fewer than two vertices ends the method with empty outputs. A
        /// closed polyline becomes one contour, an open one loose segments.
        /// </summary>
        private static void DecodeLwPolyline(out List<KeyValuePair<DSegment2D, string>> segments,
                                             double unitFactor,
                                             DxfEntity entity,
                                             string layer,
                                             bool transpose,
                                             Vector3D transposeMatrixX,
                                             Vector3D transposeMatrixY,
                                             Vector3D transposeMatrixZ,
                                             out List<KeyValuePair<IList<DSegment2D>, string>> closedContours)
        {
            segments = new List<KeyValuePair<DSegment2D, string>>();
            closedContours = new List<KeyValuePair<IList<DSegment2D>, string>>();
            IList<DSegment2D> contourSegments = new List<DSegment2D>();

            bool polyIsClosed = entity.ContainsKey("PolylineFlag") ? ((int)entity["PolylineFlag"] & 1) == 1 : false;

            List<double> xs = new List<double>();
            List<double> ys = new List<double>();
            List<double> bulges = new List<double>();

            // Each new x first pads the previous vertex's missing bulge with 0. Example: codes 10,
            // 20, 42, 10, 20 give two x and two y values, and bulges become [b, 0] after the final
            // pad below the loop.
            foreach (KeyValuePair<int, string> unknown in entity.Unknowns)
            {
                switch (unknown.Key)
                {
                    case 10:
                        if (xs.Count != ys.Count)
                            return;
                        if (bulges.Count < xs.Count)
                            bulges.Add(0);
                        try
                        {
                            // double.Parse uses the thread's current culture, which
                            // Globals.SetCulture sets on the worker when the call comes from
                            // parseDXFInput.
                            double x = double.Parse(unknown.Value);
                            x = x * unitFactor;
                            xs.Add(x);
                        }
                        catch (FormatException)
                        {
                            return;
                        }
                        break;
                    case 20:
                        if (xs.Count != ys.Count + 1)
                            return;
                        try
                        {
                            double y = double.Parse(unknown.Value);
                            y *= unitFactor;
                            ys.Add(y);
                        }
                        catch (FormatException)
                        {
                            return;
                        }
                        break;
                    case 42:
                        if (xs.Count != bulges.Count + 1)
                            return;
                        try
                        {
                            bulges.Add(double.Parse(unknown.Value));
                        }
                        catch (FormatException)
                        {
                            return;
                        }
                        break;
                }
            }

            // The last vertex may lack a bulge code; padding it with 0 lets the count checks below
            // pass.
            if (bulges.Count + 1 == xs.Count)
                bulges.Add(0);

            if (xs.Count != ys.Count)
                return;
            if (xs.Count != bulges.Count)
                return;
            if (xs.Count < 2)
                return;

            double startX = xs[0];
            double startY = ys[0];
            double endX = startX;
            double endY = startY;
            double bulge = bulges[0];
            // Elevation is the Z of every vertex and is unit-scaled like the coordinates.
            double elevation = entity.ContainsKey(ElevationKey) ? (double)entity[ElevationKey] : 0;
            elevation *= unitFactor;

            for (int i = 1; i < xs.Count; i++)
            {
                endX = xs[i];
                endY = ys[i];
                double dx = endX - startX;
                double dy = endY - startY;
                double length = Math.Sqrt(dx * dx + dy * dy);
                // The bulge is the tangent of a quarter of the included angle, so |bulge| times
                // the chord is twice the arc's height above the chord; when that falls below
                // ArcCleanupTolerance the segment is drawn straight. Example: bulge 0.001 on a
                // chord of 10 gives 0.01.
                if (Math.Abs(bulge) * length < Globals.ArcCleanupTolerance)
                    contourSegments.Add(new DLine3D(startX, startY, elevation, endX, endY, elevation));
                else
                    contourSegments.Add(new DArc3D(new DPoint2D(startX, startY), new DPoint2D(endX, endY), bulge, elevation));
                startX = endX;
                startY = endY;
                // Each vertex's bulge shapes the segment that leaves it, so the last vertex's
                // bulge is used only by the closing segment.
                bulge = bulges[i];
            }

            // The closing segment runs from the last vertex back to the first, using the last
            // vertex's bulge.
            if (polyIsClosed)
            {
                endX = xs[0];
                endY = ys[0];
                double dx = endX - startX;
                double dy = endY - startY;
                double length = Math.Sqrt(dx * dx + dy * dy);
                if (Math.Abs(bulge) * length < Globals.ArcCleanupTolerance)
                    contourSegments.Add(new DLine3D(startX, startY, elevation, endX, endY, elevation));
                else
                    contourSegments.Add(new DArc3D(new DPoint2D(startX, startY), new DPoint2D(endX, endY), bulge, elevation));
            }

            // The transform happens before the closed/open split, so both outputs get world
            // coordinates.
            if (transpose)
                contourSegments = TransformSegments(contourSegments, transposeMatrixX, transposeMatrixY, transposeMatrixZ);

            if (polyIsClosed)
            {
                closedContours.Add(new KeyValuePair<IList<DSegment2D>, string>(contourSegments, layer));
                return;
            }

            foreach (DSegment2D segment in contourSegments)
                segments.Add(new KeyValuePair<DSegment2D, string>(segment, layer));
        }

        /// <summary>
        /// Reads position, height and direction scaled by the unit factor, and width factor,
        /// rotation and oblique angle unscaled. It then resolves the style's font and hands MTEXT
        /// to DecodeMTextContent and TEXT to DecodeSingleLineText. Each run that yields an outline
        /// becomes one SimpleText, and simpleTexts is never null.
        /// </summary>
        private static void DecodeText(DxfReader reader,
                                       double unitFactor,
                                       List<DxfEntity> tableEntities,
                                       DxfEntity entity,
                                       string layer,
                                       string entityType,
                                       out List<SimpleText> simpleTexts,
                                       ref int fontMissingCount,
                                       ref bool fontMissingNotification,
                                       List<string> fontMissedText)
        {
            simpleTexts = new List<SimpleText>();

            bool multiLineText = false;
            if (entityType.Equals("MTEXT"))
                multiLineText = true;

            double x = 0;
            double y = 0;
            double z = 0;
            double rotation = 0;
            double widthFactor = 1;
            double height = 0;
            double obliqueAngle = 0;
            double directionX = 0;
            double directionY = 0;
            double directionZ = 0;
            string style = String.Empty;
            bool hasDirection = false;

            if (entity.ContainsKey("X"))
            {
                x = (double)entity["X"];
                x *= unitFactor;
            }
            if (entity.ContainsKey("Y"))
            {
                y = (double)entity["Y"];
                y *= unitFactor;
            }
            if (entity.ContainsKey("Z"))
            {
                z = (double)entity["Z"];
                z *= unitFactor;
            }
            if (entity.ContainsKey("ScaleX"))
                widthFactor = (double)entity["ScaleX"];
            if (entity.ContainsKey("StyleName"))
                style = (string)entity["StyleName"];
            if (entity.ContainsKey("Rotation"))
                rotation = (double)entity["Rotation"];
            if (entity.ContainsKey("ObliqueAngle"))
                obliqueAngle = (double)entity["ObliqueAngle"];
            if (entity.ContainsKey("Height"))
            {
                height = (double)entity["Height"];
                height *= unitFactor;
            }
            if (entity.ContainsKey(DirectionXKey))
            {
                directionX = (double)entity[DirectionXKey];
                directionX *= unitFactor;
                hasDirection = true;
            }
            if (entity.ContainsKey(DirectionYKey))
            {
                directionY = (double)entity[DirectionYKey];
                directionY *= unitFactor;
                hasDirection = true;
            }
            if (entity.ContainsKey(DirectionZKey))
            {
                directionZ = (double)entity[DirectionZKey];
                directionZ *= unitFactor;
                hasDirection = true;
            }

            string fontDef;
            FontStyle thisFontStyle;
            // An empty style name resolves through STANDARD, so texts without a StyleName still
            // get a font definition when that style exists.
            GetStyleFont(tableEntities, style, out fontDef, out thisFontStyle);

            if (multiLineText)
            {
                // MTEXT ignores z: its runs are outlined at z 0.
                DecodeMTextContent(entity,
                                   layer,
                                   simpleTexts,
                                   ref fontMissingCount,
                                   ref fontMissingNotification,
                                   fontMissedText,
                                   x,
                                   y,
                                   rotation,
                                   widthFactor,
                                   height,
                                   obliqueAngle,
                                   directionX,
                                   directionY,
                                   hasDirection,
                                   fontDef,
                                   thisFontStyle);
                return;
            }

            DecodeSingleLineText(entity,
                                 layer,
                                 simpleTexts,
                                 ref fontMissingCount,
                                 ref fontMissingNotification,
                                 fontMissedText,
                                 x,
                                 y,
                                 z,
                                 rotation,
                                 widthFactor,
                                 height,
                                 obliqueAngle,
                                 fontDef,
                                 thisFontStyle);
        }

        /// <summary>
        /// Resolves a style name to fontDef and a FontStyle, and an empty name means STANDARD.
        /// Without a FontFile, a non-empty BigFontFile gives gbcbig.shx; otherwise STANDARD's
        /// FontFile is used. For .shx fonts, fontDef becomes the style's BigFontFile, or stays
        /// empty, and flag bits 0x1000000 and 0x2000000 add italic and bold. For other fonts
        /// fontDef is the font file, with .ttf added when it has no extension, so arial gives
        /// arial.ttf. An unknown style leaves fontDef empty and the style Regular.
        /// </summary>
        private static void GetStyleFont(List<DxfEntity> tableEntities, string style, out string fontDef, out FontStyle thisFontStyle)
        {
            if (style == null || style.Length < 1)
                style = "STANDARD";

            DxfEntity styleDef = DxfReader.GetStyleTable(tableEntities, style);
            string fontFile = string.Empty;
            fontDef = string.Empty;
            thisFontStyle = FontStyle.Regular;
            if (styleDef != null)
            {
                if (styleDef.ContainsKey("FontFile"))
                {
                    fontFile = (string)styleDef["FontFile"];
                    if (fontFile == null || fontFile.Length == 0)
                    {
                        if (styleDef.ContainsKey("BigFontFile") &&
                            ((string)styleDef["BigFontFile"]).Length > 0)
                            fontFile = "gbcbig.shx";
                    }
                }

                // The STANDARD fallback applies both when the style lacks a FontFile key and when
                // its value is empty.
                if (fontFile == null || fontFile.Length == 0)
                    fontFile = (string)DxfReader.GetStyleTable(tableEntities, "STANDARD")["FontFile"];

                string fExt = Path.GetExtension(fontFile);
                if (fExt.ToUpperInvariant() == ".SHX")
                {
                    if (styleDef.ContainsKey("BigFontFile"))
                        fontDef = (string)styleDef["BigFontFile"];

                    if (styleDef.ContainsKey("Flags"))
                    {
                        int fontFlags = (int)styleDef["Flags"];
                        if ((fontFlags & 16777216) == 16777216)
                            thisFontStyle |= FontStyle.Italic;
                        if ((fontFlags & 33554432) == 33554432)
                            thisFontStyle |= FontStyle.Bold;
                    }
                }
                else
                {
                    // Only a missing extension gets .ttf added; any other extension is kept as
                    // given.
                    if (fExt.Length < 1)
                        fontFile += ".ttf";
                    fontDef = fontFile;
                }
            }
        }

        /// <summary>
        /// Splits MTEXT content into runs at format codes and makes one SimpleText per run that
        /// yields an outline. Font codes change fontDef and reset the style to Regular; bold,
        /// italic and underline codes toggle style bits; height codes change the height; paragraph
        /// codes start a new line; colour codes are skipped. Each run starts at position, which
        /// then advances by the run's width.
        /// </summary>
        private static void DecodeMTextContent(DxfEntity entity,
                                               string layer,
                                               List<SimpleText> simpleTexts,
                                               ref int fontMissingCount,
                                               ref bool fontMissingNotification,
                                               List<string> fontMissedText,
                                               double x,
                                               double y,
                                               double rotation,
                                               double widthFactor,
                                               double height,
                                               double obliqueAngle,
                                               double directionX,
                                               double directionY,
                                               bool hasDirection,
                                               string fontDef,
                                               FontStyle thisFontStyle)
        {
            string chunk = string.Empty;
            List<DSegment2D> textOutLines = new List<DSegment2D>();
            Vector2D advanceDirection;
            Vector2D lineDirection;

            // With a direction, runs advance along it, rotation becomes its angle in degrees, and
            // lines stack along the direction turned by −90°. Without one, the rotation is 0 and
            // both vectors come from the single-argument Vector2D constructor.
            if (hasDirection)
            {
                advanceDirection = new Vector2D(directionX, directionY).Normalized();
                rotation = advanceDirection.Direction * 180 / Math.PI;
                lineDirection = new Vector2D(directionX, directionY);
                lineDirection = lineDirection.RotateNeg90().Normalized();
            }
            else
            {
                rotation = 0;
                advanceDirection = new Vector2D(0d).Normalized();
                lineDirection = new Vector2D(-Math.PI / 2);
            }

            string text = string.Empty;
            int chunkIndex = 0;
            bool inText = false;
            // Example: when the keys for indexes 0 and 1 are present, the content is chunk0 +
            // chunk1 + the Text value, because the loop appends Text at the first missing index
            // and then stops.
            while (true)
            {
                string key = TextChunkPrefix + chunkIndex.ToString() + TextChunkSuffix;
                bool hasChunk = entity.ContainsKey(key);
                if (!hasChunk)
                    key = "Text";
                if (entity.ContainsKey(key))
                    text += (string)entity[key];
                if (!hasChunk)
                    break;
                chunkIndex++;
            }
            text += TextTerminator;

            char[] chars = text.ToCharArray();
            // lineStart marks the beginning of the current line; position is where the next run
            // starts.
            Vector2D lineStart = new Vector2D(x, y);
            Vector2D position = new Vector2D(x, y);

            for (int i = 0; i < chars.Length; i++)
            {
                // Content that opens with neither a brace nor a backslash is text from its first
                // character; an opening brace starts text and is stepped over.
                if (i == 0 && chars[0] != '{' && chars[0] != '\\')
                {
                    inText = true;
                }
                else if (chars[i] == '{')
                {
                    inText = true;
                    i++;
                }

                if (chars[i] == '}')
                    inText = false;

                // Font code: the style resets to Regular, and the name runs to FontNameTerminator
                // in the @ form, or else to the next ';' or '|'. Without a terminator, the rest of
                // the content becomes fontDef and the method returns, so no further runs are
                // produced.
                if (i < chars.Length - 1 && chars[i] == '\\' && chars[i + 1] == 'f')
                {
                    thisFontStyle = FontStyle.Regular;
                    int end = -1;
                    if (i < chars.Length - 2 && chars[i + 2] == '@')
                    {
                        i += 3;
                        if (i < chars.Length)
                            end = text.IndexOf(FontNameTerminator, i);
                    }
                    else
                    {
                        i += 2;
                        if (i < chars.Length)
                            end = text.IndexOfAny(new char[] { ';', '|' }, i);
                    }

                    if (end == -1)
                    {
                        fontDef = text.Substring(i);
                        return;
                    }
                    fontDef = text.Substring(i, end - i);
                    i = end;
                }

                // |b and |i inside a font code set the bold or italic bit for 1 and clear it for
                // 0; the trailing i++ steps over the digit.
                if (i < chars.Length - 1 && chars[i] == '|' && chars[i + 1] == 'b')
                {
                    i += 2;
                    if (i < chars.Length)
                    {
                        if (chars[i] == '1')
                            thisFontStyle |= FontStyle.Bold;
                        else if (chars[i] == '0')
                            thisFontStyle &= ~FontStyle.Bold;
                    }
                    i++;
                }

                if (i < chars.Length - 1 && chars[i] == '|' && chars[i + 1] == 'i')
                {
                    i += 2;
                    if (i < chars.Length)
                    {
                        if (chars[i] == '1')
                            thisFontStyle |= FontStyle.Italic;
                        else if (chars[i] == '0')
                            thisFontStyle &= ~FontStyle.Italic;
                    }
                    i++;
                }

                // Paragraph break: the line start moves by 1.66 × height along lineDirection, and
                // the next run starts there; height 2.5 moves it by 4.15.
                if (i < chars.Length - 1 && chars[i] == '\\' && chars[i + 1] == 'P')
                {
                    lineStart = lineStart.Plus(lineDirection.Times(height * 1.66));
                    position = lineStart;
                    i += 2;
                }

                // Height code: a value ending at RelativeHeightMarker before FormatTerminator
                // multiplies the height, so 2 with factor 1.5 gives 3; a value ending at
                // FormatTerminator replaces the height. Without a terminator, the rest is parsed
                // if possible and the scan stops. In the first two cases, double.Parse can throw
                // FormatException, which FillDataSet wraps.
                if (i < chars.Length - 1 && chars[i] == '\\' && chars[i + 1] == 'H')
                {
                    i += 2;
                    string value = string.Empty;
                    int relative = text.IndexOf(RelativeHeightMarker, i);
                    int end = text.IndexOf(FormatTerminator, i);
                    if (relative != -1 && relative < end)
                    {
                        value = text.Substring(i, relative - i);
                        height *= double.Parse(value);
                    }
                    else if (end != -1)
                    {
                        value = text.Substring(i, end - i);
                        height = double.Parse(value);
                    }
                    else
                    {
                        value = text.Substring(i);
                        try
                        {
                            height = double.Parse(value);
                        }
                        catch (ArgumentException)
                        {
                        }
                        catch (FormatException)
                        {
                        }
                    }

                    if (end == -1)
                        break;
                    i = end;
                }

                // Colour codes are skipped up to FormatTerminator; a missing terminator ends the
                // method.
                if (i < chars.Length - 1 && chars[i] == '\\')
                {
                    if (chars[i + 1] == 'C' || chars[i + 1] == 'c')
                    {
                        i += 2;
                        int end = text.IndexOf(FormatTerminator, i);
                        if (end == -1)
                            return;
                        i = end;
                    }
                }

                // \L turns underline on and \l turns it off; the new style applies to the runs
                // that follow.
                if (i < chars.Length - 1 && chars[i] == '\\')
                {
                    if (chars[i + 1] == 'L' || chars[i + 1] == 'l')
                    {
                        if (chars[i + 1] == 'L')
                            thisFontStyle |= FontStyle.Underline;
                        else
                            thisFontStyle &= ~FontStyle.Underline;
                        i += 2;
                    }
                }

                if (i < chars.Length && chars[i] == '}')
                    inText = false;

                // A text run starts after a ';' that is not followed by another code, or while
                // inside text. \P, \H and underline codes step i back so the next iteration
                // handles them as format codes.
                if ((i < chars.Length - 1 && chars[i] == ';' && chars[i + 1] != '\\') || inText)
                {
                    if (chars[i] == ';')
                    {
                        inText = true;
                        i++;
                    }

                    if (i < chars.Length - 1 && chars[i] == '\\')
                    {
                        if (chars[i + 1] == 'L' || chars[i + 1] == 'l')
                        {
                            i--;
                            continue;
                        }
                    }

                    if (i < chars.Length - 1 && chars[i] == '\\' && chars[i + 1] == 'P')
                    {
                        i--;
                    }
                    else if (i < chars.Length - 1 && chars[i] == '\\' && chars[i + 1] == 'H')
                    {
                        i--;
                    }
                    else
                    {
                        // A run reaches the next backslash or brace, or the end of the content. A
                        // delimiter at the current position ends text mode instead of producing an
                        // empty run.
                        int end = text.IndexOfAny(new char[] { '\\', '}', '{' }, i);
                        if (end == -1)
                        {
                            end = chars.Length;
                        }
                        else if (end == i)
                        {
                            inText = false;
                            i--;
                            continue;
                        }

                        chunk = text.Substring(i, end - i);
                        string usedFont = string.Empty;
                        double width = 0;
                        ReferenceLocation reference = ReferenceLocation.BottomLeft;
                        // The attachment point applies only when it holds a defined
                        // ReferenceLocation value; otherwise runs are anchored bottom-left.
                        if (entity.ContainsKey(AttachmentPointKey) && Enum.IsDefined(typeof(ReferenceLocation), entity[AttachmentPointKey]))
                            reference = (ReferenceLocation)entity[AttachmentPointKey];

                        try
                        {
                            // This call passes z 0 and no width factor; usedFont and width come
                            // back from it and describe the run actually drawn.
                            textOutLines = TrueTypeFont.GetTextOutLine(chunk, fontDef, thisFontStyle, position.X, position.Y, 0, rotation, height, reference, ref usedFont, out width);
                        }
                        catch (FileNotFoundException ex)
                        {
                            // A missing font counts once per run and its message is recorded once.
                            // The run is dropped, but scanning continues.
                            fontMissingCount = fontMissingCount + 1;
                            if (!fontMissingNotification)
                                fontMissingNotification = true;
                            if (!fontMissedText.Contains(ex.Message))
                                fontMissedText.Add(ex.Message);
                            textOutLines = new List<DSegment2D>();
                        }
                        catch (InvalidOperationException ex)
                        {
                            fontMissingCount = fontMissingCount + 1;
                            if (!fontMissingNotification)
                                fontMissingNotification = true;
                            if (!fontMissedText.Contains(ex.Message))
                                fontMissedText.Add(ex.Message);
                            textOutLines = new List<DSegment2D>();
                        }

                        // Runs with an empty outline, such as a failed font lookup, add nothing
                        // and do not move the position.
                        if (textOutLines.Count > 0)
                        {
                            // A substitute font reported by the call replaces fontDef for this run
                            // and all later ones.
                            if (usedFont.Length > 0)
                                fontDef = usedFont;
                            simpleTexts.Add(new SimpleText(chunk, fontDef, thisFontStyle, layer, textOutLines, rotation, obliqueAngle, widthFactor, height, width, new DPoint2D(position.X, position.Y), reference));
                            position = position.Plus(advanceDirection.Times(width));
                        }
                        // Set to one before the delimiter so that the loop's increment lands on
                        // it.
                        i = end - 1;
                    }
                }
            }
        }

        /// <summary>
        /// Makes at most one SimpleText at (x, y, z) from the Text value, anchored by the alignment
        /// keys. Horizontal 0 or absent gives the left column, 1 or 4 the centre, 2 the right;
        /// vertical 2 and 3 choose middle and top over bottom. The centre and right columns need
        /// the vertical key; without it, and for any other horizontal value, the anchor stays
        /// BottomLeft. Example: horizontal 2 with vertical 3 gives TopRight.
        /// </summary>
        private static void DecodeSingleLineText(DxfEntity entity,
                                                 string layer,
                                                 List<SimpleText> simpleTexts,
                                                 ref int fontMissingCount,
                                                 ref bool fontMissingNotification,
                                                 List<string> fontMissedText,
                                                 double x,
                                                 double y,
                                                 double z,
                                                 double rotation,
                                                 double widthFactor,
                                                 double height,
                                                 double obliqueAngle,
                                                 string fontDef,
                                                 FontStyle thisFontStyle)
        {
            string text = string.Empty;
            List<DSegment2D> textOutLines = new List<DSegment2D>();
            ReferenceLocation reference = ReferenceLocation.BottomLeft;

            if (!entity.ContainsKey(HorizontalAlignmentKey) || (int)entity[HorizontalAlignmentKey] == 0)
            {
                if (entity.ContainsKey(VerticalAlignmentKey))
                {
                    if ((int)entity[VerticalAlignmentKey] == 2)
                        reference = ReferenceLocation.MiddleLeft;
                    else if ((int)entity[VerticalAlignmentKey] == 3)
                        reference = ReferenceLocation.TopLeft;
                    else
                        reference = ReferenceLocation.BottomLeft;
                }
            }
            else if ((int)entity[HorizontalAlignmentKey] == 1 || (int)entity[HorizontalAlignmentKey] == 4)
            {
                if (entity.ContainsKey(VerticalAlignmentKey))
                {
                    if ((int)entity[VerticalAlignmentKey] == 2)
                        reference = ReferenceLocation.MiddleCenter;
                    else if ((int)entity[VerticalAlignmentKey] == 3)
                        reference = ReferenceLocation.TopCenter;
                    else
                        reference = ReferenceLocation.BottomCenter;
                }
            }
            else if ((int)entity[HorizontalAlignmentKey] == 2 && entity.ContainsKey(VerticalAlignmentKey))
            {
                if ((int)entity[VerticalAlignmentKey] == 2)
                    reference = ReferenceLocation.MiddleRight;
                else if ((int)entity[VerticalAlignmentKey] == 3)
                    reference = ReferenceLocation.TopRight;
                else
                    reference = ReferenceLocation.BottomRight;
            }

            if (entity.ContainsKey("Text"))
                text = (string)entity["Text"];

            string usedFont = string.Empty;
            double width = 0;
            try
            {
                // Unlike the MTEXT call, this one passes z and the width factor.
                textOutLines = TrueTypeFont.GetTextOutLine(text, fontDef, thisFontStyle, x, y, z, widthFactor, rotation, height, reference, ref usedFont, out width);
            }
            catch (FileNotFoundException ex)
            {
                fontMissingCount = fontMissingCount + 1;
                if (!fontMissingNotification)
                    fontMissingNotification = true;
                if (!fontMissedText.Contains(ex.Message))
                    fontMissedText.Add(ex.Message);
                textOutLines = new List<DSegment2D>();
            }
            catch (InvalidOperationException ex)
            {
                fontMissingCount = fontMissingCount + 1;
                if (!fontMissingNotification)
                    fontMissingNotification = true;
                if (!fontMissedText.Contains(ex.Message))
                    fontMissedText.Add(ex.Message);
                textOutLines = new List<DSegment2D>();
            }

            // Font failures are counted as in DecodeMTextContent and leave an empty outline, so
            // the text is dropped.
            if (textOutLines.Count > 0)
            {
                if (usedFont.Length > 0)
                    fontDef = usedFont;
                simpleTexts.Add(new SimpleText(text, fontDef, thisFontStyle, layer, textOutLines, rotation, obliqueAngle, widthFactor, height, width, new DPoint2D(x, y), reference));
            }
        }

        /// <summary>
        /// Tessellates the ellipse from its start to its end parameter into lines and arcs through
        /// EllipseToSegments. Centre and major axis are unit-scaled, while the axis ratio and the
        /// parameters are not. When the first point lies within Methods.PrecisionTolerance of the
        /// last, the first start is snapped onto the last end and the result is one closed contour;
        /// otherwise it is loose segments.
        /// </summary>
        private static void DecodeEllipse(double unitFactor,
                                          DxfEntity entity,
                                          string layer,
                                          bool transpose,
                                          Vector3D transposeMatrixX,
                                          Vector3D transposeMatrixY,
                                          Vector3D transposeMatrixZ,
                                          out List<KeyValuePair<IList<DSegment2D>, string>> closedContours,
                                          out List<KeyValuePair<DSegment2D, string>> segments)
        {
            segments = new List<KeyValuePair<DSegment2D, string>>();
            closedContours = new List<KeyValuePair<IList<DSegment2D>, string>>();

            // Every ellipse key is read with a direct cast, so each must be present with a double
            // value.
            double startParameter = (double)entity[StartParameterKey];
            double endParameter = (double)entity[EndParameterKey];
            double centreX = (double)entity[CentreXKey];
            double centreY = (double)entity[CentreYKey];
            double centreZ = (double)entity[CentreZKey];
            centreX *= unitFactor;
            centreY *= unitFactor;
            centreZ *= unitFactor;
            double majorX = (double)entity[MajorAxisXKey];
            double majorY = (double)entity[MajorAxisYKey];
            double majorZ = (double)entity[MajorAxisZKey];
            majorX *= unitFactor;
            majorY *= unitFactor;
            majorZ *= unitFactor;
            double ratio = (double)entity[AxisRatioKey];

            if (transpose)
            {
                // With a non-identity basis, the centre and major axis are projected onto the
                // entity's axes, so tessellation happens in the entity's own plane. The pieces are
                // then mapped back through TransformSegments, which turns arcs into lines.
                if (transposeMatrixX != Vector3D.I || transposeMatrixY != Vector3D.J || transposeMatrixZ != Vector3D.K)
                {
                    Vector3D centre = new Vector3D(centreX, centreY, centreZ);
                    Vector3D majorAxis = new Vector3D(majorX, majorY, majorZ);
                    Vector3D localCentre = centre.ProjectToAxes(transposeMatrixX, transposeMatrixY, transposeMatrixZ, Vector3D.Zero);
                    Vector3D localMajorAxis = majorAxis.ProjectToAxes(transposeMatrixX, transposeMatrixY, transposeMatrixZ, Vector3D.Zero);
                    IList<DSegment2D> contour = EllipseToSegments(startParameter, endParameter, localCentre, localMajorAxis, ratio);
                    // An empty tessellation leaves both outputs empty.
                    if (contour.Count <= 0)
                        return;

                    contour = TransformSegments(contour, transposeMatrixX, transposeMatrixY, transposeMatrixZ);
                    if (contour[0].P1.IsWithinDistance(contour[contour.Count - 1].P2, Methods.PrecisionTolerance))
                    {
                        if (contour[0].P1 != contour[contour.Count - 1].P2)
                            contour[0].P1 = contour[contour.Count - 1].P2;
                        closedContours.Add(new KeyValuePair<IList<DSegment2D>, string>(contour, layer));
                        return;
                    }

                    foreach (DSegment2D segment in contour)
                        segments.Add(new KeyValuePair<DSegment2D, string>(segment, layer));
                    return;
                }
            }

            // Without a basis, the ellipse is tessellated directly in world coordinates.
            IList<DSegment2D> shape = EllipseToSegments(startParameter, endParameter, new Vector3D(centreX, centreY, centreZ), new Vector3D(majorX, majorY, majorZ), ratio);
            if (shape.Count > 0)
            {
                if (shape[0].P1.IsWithinDistance(shape[shape.Count - 1].P2, Methods.PrecisionTolerance))
                {
                    if (shape[0].P1 != shape[shape.Count - 1].P2)
                        shape[0].P1 = shape[shape.Count - 1].P2;
                    closedContours.Add(new KeyValuePair<IList<DSegment2D>, string>(shape, layer));
                    return;
                }

                foreach (DSegment2D segment in shape)
                    segments.Add(new KeyValuePair<DSegment2D, string>(segment, layer));
            }
        }

        /// <summary>
        /// Collects control points (codes 10/20/30), fit points (11/21/31), knots (40) and weights
        /// (41) from raw group codes, then subdivides the curve with BSplineSubdivision at
        /// Methods.CleanupTolerance. Coordinates are unit-scaled; knots and weights are not. Only
        /// the x and y of the control points reach the curve. The result is one closed contour when
        /// the first and last control points are exactly equal, and loose segments otherwise.
        /// </summary>
        private static void DecodeSpline(double unitFactor,
                                         DxfEntity entity,
                                         string layer,
                                         bool transpose,
                                         Vector3D transposeMatrixX,
                                         Vector3D transposeMatrixY,
                                         Vector3D transposeMatrixZ,
                                         out List<KeyValuePair<IList<DSegment2D>, string>> closedContours,
                                         out List<KeyValuePair<DSegment2D, string>> segments)
        {
            segments = new List<KeyValuePair<DSegment2D, string>>();
            closedContours = new List<KeyValuePair<IList<DSegment2D>, string>>();

            List<double> knots = new List<double>();
            List<double> weights = new List<double>();
            List<double> xs = new List<double>();
            List<double> ys = new List<double>();
            List<double> zs = new List<double>();
            List<double> fitXs = new List<double>();
            List<double> fitYs = new List<double>();
            List<double> fitZs = new List<double>();

            for (int i = 0; i < entity.Unknowns.Count; i++)
            {
                KeyValuePair<int, string> unknown = entity.Unknowns[i];
                switch (unknown.Key)
                {
                    case 10:
                        xs.Add(double.Parse(unknown.Value) * unitFactor);
                        break;
                    case 20:
                        ys.Add(double.Parse(unknown.Value) * unitFactor);
                        break;
                    case 30:
                        // A z or weight code first pads earlier control points that lack one, with
                        // 0 or 1, so that it lines up with the latest point. A weight given only
                        // for the third point gives [1, 1, w].
                        while (zs.Count < xs.Count - 1)
                            zs.Add(0);
                        zs.Add(double.Parse(unknown.Value) * unitFactor);
                        break;
                    case 11:
                        fitXs.Add(double.Parse(unknown.Value) * unitFactor);
                        break;
                    case 21:
                        fitYs.Add(double.Parse(unknown.Value) * unitFactor);
                        break;
                    case 31:
                        while (fitZs.Count < fitXs.Count - 1)
                            fitZs.Add(0);
                        fitZs.Add(double.Parse(unknown.Value) * unitFactor);
                        break;
                    case 40:
                        knots.Add(double.Parse(unknown.Value));
                        break;
                    case 41:
                        while (weights.Count < xs.Count - 1)
                            weights.Add(1);
                        weights.Add(double.Parse(unknown.Value));
                        break;
                }
            }

            // After the loop, partial weight and z lists are padded to one entry per control
            // point; lists that were never filled stay empty.
            if (weights.Count > 0 && weights.Count < xs.Count)
            {
                do
                {
                    weights.Add(1);
                } while (weights.Count < xs.Count);
            }
            if (zs.Count > 0 && zs.Count < xs.Count)
            {
                do
                {
                    zs.Add(0);
                } while (zs.Count < xs.Count);
            }

            List<Vector2D> controlPoints = new List<Vector2D>();
            // Pairs x and y by index, so ys needs at least as many entries as xs.
            for (int i = 0; i < xs.Count; i++)
                controlPoints.Add(new Vector2D(xs[i], ys[i]));

            int degree = (int)entity[SplineDegreeKey];
            IList<DSegment2D> curve = BSplineSubdivision.SubdivideCurve(degree, knots, controlPoints, weights, Methods.CleanupTolerance);
            if (transpose)
                curve = TransformSegments(curve, transposeMatrixX, transposeMatrixY, transposeMatrixZ);

            // Closure means exact equality of the first and last control points, not a tolerance
            // test.
            if (controlPoints[0].Minus(controlPoints[controlPoints.Count - 1]).Length == 0)
            {
                closedContours.Add(new KeyValuePair<IList<DSegment2D>, string>(curve, layer));
                return;
            }

            foreach (DSegment2D segment in curve)
                segments.Add(new KeyValuePair<DSegment2D, string>(segment, layer));
        }

        /// <summary>
        /// Reads a LEADER's vertices and link data from raw group codes and removes every code it
        /// consumes or lists from entity.Unknowns, so the entity itself is changed; unlisted codes
        /// stay and are skipped. Code 73 gives the kind: 3 when absent, and 0 when unparsable,
        /// since int.TryParse sets 0 on failure. Code 340 gives the annotation handle. Consecutive
        /// vertices become lines, so fewer than two vertices give an empty list.
        /// </summary>
        private static void DecodeLeader(double unitFactor,
                                         DxfEntity entity,
                                         string layer,
                                         bool transpose,
                                         Vector3D transposeMatrixX,
                                         Vector3D transposeMatrixY,
                                         Vector3D transposeMatrixZ,
                                         out List<DSegment2D> vertices,
                                         out string annotationHandle,
                                         out int annotationType)
        {
            annotationType = 3;
            annotationHandle = string.Empty;
            List<DPoint3D> points = new List<DPoint3D>();

            IList<KeyValuePair<int, string>> unknowns = entity.Unknowns;
            double x, y, z;
            int i = 0;
            // The index advances only on unlisted codes; each removal shifts the next token into
            // the current position.
            while (i < unknowns.Count)
            {
                KeyValuePair<int, string> Tokens = unknowns[i];
                switch (Tokens.Key)
                {
                    case 73:
                        int.TryParse(Tokens.Value, out annotationType);
                        unknowns.RemoveAt(i);
                        break;
                    case 340:
                        annotationHandle = Tokens.Value;
                        unknowns.RemoveAt(i);
                        break;
                    case 10:
                        // Each 10/20/30 triple is one vertex, unit-scaled and mapped through the
                        // basis when transpose is set; ReadCoordinates removes all three codes.
                        ReadCoordinates(unknowns, i, 20, 30, out x, out y, out z);
                        x *= unitFactor;
                        y *= unitFactor;
                        z *= unitFactor;
                        if (transpose)
                            points.Add(new DPoint3D(transposeMatrixX.Times(x).Plus(transposeMatrixY.Times(y)).Plus(transposeMatrixZ.Times(z))));
                        else
                            points.Add(new DPoint3D(x, y, z));
                        break;
                    // These direction vectors are read only so that their codes are removed; the
                    // values are not used.
                    case 210:
                        ReadCoordinates(unknowns, i, 220, 230, out x, out y, out z);
                        break;
                    case 211:
                        ReadCoordinates(unknowns, i, 221, 231, out x, out y, out z);
                        break;
                    case 212:
                        ReadCoordinates(unknowns, i, 222, 232, out x, out y, out z);
                        break;
                    case 213:
                        ReadCoordinates(unknowns, i, 223, 233, out x, out y, out z);
                        break;
                    case 3:
                    case 40:
                    case 41:
                    case 71:
                    case 72:
                    case 74:
                    case 75:
                    case 76:
                    case 77:
                    case 100:
                    case 330:
                        unknowns.RemoveAt(i);
                        break;
                    default:
                        i++;
                        break;
                }
            }

            vertices = new List<DSegment2D>();
            // Vertices are joined in file order, so n vertices give n − 1 lines.
            for (int n = 0; n < points.Count - 1; n++)
                vertices.Add(new DLine3D(points[n], points[n + 1]));
        }

        /// <summary>
        /// Parses a multileader from raw group codes into exactly one MultiLeader, removing the
        /// codes it handles from entity.Unknowns. Inside the CONTEXT_DATA{ group it reads the text
        /// height, rotation, contents, base point, location and style; nested LEADER{ and LINE{
        /// groups give the leader end, the dogleg and the line start. Later leaders and lines
        /// overwrite earlier values, so only one path is built.
        /// </summary>
        private static void DecodeMultiLeader(double unitFactor,
                                              DxfEntity entity,
                                              string layer,
                                              bool transpose,
                                              Vector3D transposeMatrixX,
                                              Vector3D transposeMatrixY,
                                              Vector3D transposeMatrixZ,
                                              List<DxfEntity> tableEntities,
                                              out List<MultiLeader> multiLeaders,
                                              ref int fontMissingCount,
                                              ref bool fontMissingNotification,
                                              List<string> fontMissedText)
        {
            double textHeight = 1;
            DPoint3D contentBasePoint = new DPoint3D(0, 0, 0);
            bool hasText = false;
            string textContents = string.Empty;
            string contextTextStyle = string.Empty;
            DPoint3D textLocation = new DPoint3D();
            double textRotation = 0;
            double boundaryHeight = 0;
            bool hasDogleg = false;
            DPoint3D leaderEnd = new DPoint3D(0, 0, 0);
            Vector3D doglegVector = new Vector3D(0, 0, 0);
            double doglegLength = 0;
            DPoint3D lineStart = new DPoint3D(0, 0, 0);
            string textStyle = string.Empty;
            double blockContentScale = 1;
            int textAttachment = 0;
            double x, y, z;
            int flag;

            IList<KeyValuePair<int, string>> unknowns = entity.Unknowns;
            int k = 0;
            while (k < unknowns.Count)
            {
                KeyValuePair<int, string> Tokens = unknowns[k];
                switch (Tokens.Key)
                {
                    case 300:
                        // Each group ends at a code holding GroupEnd: 301 for the context, 303 for
                        // a leader, 305 for a line. Each nested loop keeps its own index into the
                        // same list, and when a group closes, the outer index continues from
                        // there.
                        if (Tokens.Value == "CONTEXT_DATA{")
                        {
                            unknowns.RemoveAt(k);
                            int j = k;
                            bool contextDone = false;
                            while (!contextDone && j < unknowns.Count)
                            {
                                KeyValuePair<int, string> contextToken = unknowns[j];
                                switch (contextToken.Key)
                                {
                                    case 10:
                                        ReadCoordinates(unknowns, j, 20, 30, out x, out y, out z);
                                        contentBasePoint = new DPoint3D(x * unitFactor, y * unitFactor, z * unitFactor);
                                        break;
                                    case 41:
                                        // A failed TryParse sets the value to 0 before scaling.
                                        double.TryParse(contextToken.Value, out textHeight);
                                        textHeight *= unitFactor;
                                        unknowns.RemoveAt(j);
                                        break;
                                    case 42:
                                        double.TryParse(contextToken.Value, out textRotation);
                                        unknowns.RemoveAt(j);
                                        break;
                                    case 44:
                                        double.TryParse(contextToken.Value, out boundaryHeight);
                                        boundaryHeight *= unitFactor;
                                        unknowns.RemoveAt(j);
                                        break;
                                    case 290:
                                        int.TryParse(contextToken.Value, out flag);
                                        hasText = flag != 0;
                                        unknowns.RemoveAt(j);
                                        break;
                                    case 304:
                                        textContents = contextToken.Value;
                                        unknowns.RemoveAt(j);
                                        break;
                                    case 340:
                                        contextTextStyle = contextToken.Value;
                                        unknowns.RemoveAt(j);
                                        break;
                                    case 11:
                                        ReadCoordinates(unknowns, j, 21, 31, out x, out y, out z);
                                        break;
                                    case 12:
                                        ReadCoordinates(unknowns, j, 22, 32, out x, out y, out z);
                                        textLocation = new DPoint3D(x * unitFactor, y * unitFactor, z * unitFactor);
                                        break;
                                    case 13:
                                        ReadCoordinates(unknowns, j, 23, 33, out x, out y, out z);
                                        break;
                                    case 110:
                                        ReadCoordinates(unknowns, j, 120, 130, out x, out y, out z);
                                        break;
                                    case 111:
                                        ReadCoordinates(unknowns, j, 121, 131, out x, out y, out z);
                                        break;
                                    case 112:
                                        ReadCoordinates(unknowns, j, 122, 132, out x, out y, out z);
                                        break;
                                    case 40:
                                    case 43:
                                    case 45:
                                    case 90:
                                    case 91:
                                    case 92:
                                    case 140:
                                    case 141:
                                    case 142:
                                    case 143:
                                    case 145:
                                    case 170:
                                    case 171:
                                    case 172:
                                    case 173:
                                    case 174:
                                    case 175:
                                    case 176:
                                    case 177:
                                    case 291:
                                    case 292:
                                    case 293:
                                    case 294:
                                    case 295:
                                    case 296:
                                    case 297:
                                        unknowns.RemoveAt(j);
                                        break;
                                    case 302:
                                        if (contextToken.Value == "LEADER{")
                                        {
                                            unknowns.RemoveAt(j);
                                            int l = j;
                                            bool leaderDone = false;
                                            while (!leaderDone && l < unknowns.Count)
                                            {
                                                KeyValuePair<int, string> leaderToken = unknowns[l];
                                                switch (leaderToken.Key)
                                                {
                                                    case 10:
                                                        ReadCoordinates(unknowns, l, 20, 30, out x, out y, out z);
                                                        leaderEnd = new DPoint3D(x * unitFactor, y * unitFactor, z * unitFactor);
                                                        break;
                                                    case 11:
                                                        ReadCoordinates(unknowns, l, 21, 31, out x, out y, out z);
                                                        // The dogleg direction is not unit-scaled; the
                                                        // dogleg length is.
                                                        doglegVector = new Vector3D(x, y, z);
                                                        break;
                                                    case 40:
                                                        double.TryParse(leaderToken.Value, out doglegLength);
                                                        doglegLength *= unitFactor;
                                                        unknowns.RemoveAt(l);
                                                        break;
                                                    case 291:
                                                        int.TryParse(leaderToken.Value, out flag);
                                                        hasDogleg = flag != 0;
                                                        unknowns.RemoveAt(l);
                                                        break;
                                                    case 90:
                                                    case 290:
                                                        unknowns.RemoveAt(l);
                                                        break;
                                                    case 304:
                                                        if (leaderToken.Value == "LINE{")
                                                        {
                                                            unknowns.RemoveAt(l);
                                                            int m = l;
                                                            bool lineDone = false;
                                                            while (!lineDone && m < unknowns.Count)
                                                            {
                                                                KeyValuePair<int, string> lineToken = unknowns[m];
                                                                switch (lineToken.Key)
                                                                {
                                                                    case 10:
                                                                        ReadCoordinates(unknowns, m, 20, 30, out x, out y, out z);
                                                                        lineStart = new DPoint3D(x * unitFactor, y * unitFactor, z * unitFactor);
                                                                        break;
                                                                    case 91:
                                                                        unknowns.RemoveAt(m);
                                                                        break;
                                                                    case 305:
                                                                        if (lineToken.Value == GroupEnd)
                                                                        {
                                                                            unknowns.RemoveAt(m);
                                                                            lineDone = true;
                                                                        }
                                                                        else
                                                                            m++;
                                                                        break;
                                                                    default:
                                                                        m++;
                                                                        break;
                                                                }
                                                            }
                                                            l = m;
                                                        }
                                                        else
                                                            l++;
                                                        break;
                                                    case 303:
                                                        if (leaderToken.Value == GroupEnd)
                                                        {
                                                            unknowns.RemoveAt(l);
                                                            leaderDone = true;
                                                        }
                                                        else
                                                            l++;
                                                        break;
                                                    default:
                                                        l++;
                                                        break;
                                                }
                                            }
                                            j = l;
                                        }
                                        else
                                            j++;
                                        break;
                                    case 301:
                                        if (contextToken.Value == GroupEnd)
                                        {
                                            unknowns.RemoveAt(j);
                                            contextDone = true;
                                        }
                                        else
                                            j++;
                                        break;
                                    default:
                                        j++;
                                        break;
                                }
                            }
                            k = j;
                        }
                        else
                            k++;
                        break;
                    // Outside the context group, 343 is the fallback style handle, 10 the block
                    // content scale (unscaled), and 179 the text attachment.
                    case 343:
                        textStyle = Tokens.Value;
                        unknowns.RemoveAt(k);
                        break;
                    case 10:
                        double.TryParse(Tokens.Value, out blockContentScale);
                        unknowns.RemoveAt(k);
                        break;
                    case 179:
                        int.TryParse(Tokens.Value, out textAttachment);
                        unknowns.RemoveAt(k);
                        break;
                    case 20:
                    case 30:
                    case 41:
                    case 42:
                    case 43:
                    case 45:
                    case 90:
                    case 91:
                    case 92:
                    case 93:
                    case 95:
                    case 100:
                    case 170:
                    case 171:
                    case 172:
                    case 173:
                    case 174:
                    case 175:
                    case 176:
                    case 178:
                    case 290:
                    case 291:
                    case 292:
                    case 293:
                    case 294:
                    case 310:
                    case 330:
                    case 340:
                    case 341:
                        unknowns.RemoveAt(k);
                        break;
                    default:
                        k++;
                        break;
                }
            }

            string styleHandle;
            // The context's style handle takes precedence over the top-level one. The matching
            // style table entry gives the style name and its oblique angle, and an angle that is
            // not a double is ignored.
            if (contextTextStyle == null || contextTextStyle.Length == 0)
                styleHandle = textStyle;
            else
                styleHandle = contextTextStyle;

            string styleName = string.Empty;
            double styleAngle = 0;
            if (styleHandle != null)
            {
                foreach (DxfEntity table in tableEntities)
                {
                    if (table.ContainsKey(HandleKey) && styleHandle.Equals(table[HandleKey]))
                    {
                        if (table.ContainsKey(StyleTableNameKey))
                            styleName = table[StyleTableNameKey] as string;
                        if (!table.ContainsKey("ObliqueAngle"))
                            break;
                        try
                        {
                            styleAngle = (double)table["ObliqueAngle"];
                        }
                        catch (InvalidCastException)
                        {
                        }
                        break;
                    }
                }
            }

            string fontDef;
            FontStyle thisFontStyle;
            // The style is looked up again by name to get the font, so a handle without a matching
            // table entry falls back to STANDARD.
            GetStyleFont(tableEntities, styleName, out fontDef, out thisFontStyle);

            double width = 0;
            List<DSegment2D> path = new List<DSegment2D>();
            // The path runs from the line start to the leader end. A dogleg of leaderEnd + vector
            // × length is added when flagged with a positive length; end (10,5,0), vector (1,0,0)
            // and length 2.5 reach (12.5,5,0).
            path.Add(new DLine3D(lineStart, leaderEnd));
            if (hasDogleg && doglegLength > 0)
            {
                DPoint3D doglegEnd = new DPoint3D(leaderEnd.ToVector3D() + doglegVector * doglegLength);
                path.Add(new DLine3D(leaderEnd, doglegEnd));
            }

            if (hasText)
            {
                string usedFont = string.Empty;
                ReferenceLocation reference = ReferenceLocation.BottomLeft;
                // The outline is built at the content base point, with the boundary height, or
                // with the text height when the boundary height is 0. Font errors here are not
                // caught, unlike in DecodeText.
                List<DSegment2D> textOutLines = TrueTypeFont.GetTextOutLine(textContents, fontDef, thisFontStyle, contentBasePoint.X, contentBasePoint.Y, contentBasePoint.Z, styleAngle, boundaryHeight == 0 ? textHeight : boundaryHeight, reference, ref usedFont, out width);
                if (usedFont != string.Empty)
                    fontDef = usedFont;

                multiLeaders = new List<MultiLeader>();
                ReferenceLocation attachment;
                // Attachment 1 gives TopLeft, 3 gives BottomLeft, and any other value gives
                // MiddleLeft.
                switch (textAttachment)
                {
                    case 1:
                        attachment = ReferenceLocation.TopLeft;
                        break;
                    case 3:
                        attachment = ReferenceLocation.BottomLeft;
                        break;
                    default:
                        attachment = ReferenceLocation.MiddleLeft;
                        break;
                }
                // The text is placed at the context's text location, while the outline above was
                // built at the content base point.
                multiLeaders.Add(new MultiLeader(textContents, fontDef, thisFontStyle, layer, textOutLines, textRotation, 0, blockContentScale, textHeight, 0, textLocation.ToDPoint2D(), attachment, lineStart, path));
                return;
            }

            multiLeaders = new List<MultiLeader>();
            // Without text, the multileader keeps only its path and is anchored at the path's last
            // point.
            multiLeaders.Add(new MultiLeader(string.Empty, null, FontStyle.Regular, layer, new List<DSegment2D>(), 0, 0, 1, 0, 1, path[path.Count - 1].P2, ReferenceLocation.MiddleLeft, lineStart, path));
        }

        /// <summary>
        /// Reads x from unknowns[index], and y and z from the next tokens only when those carry
        /// yCode and zCode; missing or unparsable values are 0. Every token read is removed, which
        /// leaves index on the next unread token, so callers do not advance after calling it.
        /// Example: [10:1, 20:2, 40:7] with codes 20 and 30 gives (1, 2, 0) and leaves [40:7].
        /// </summary>
        private static void ReadCoordinates(IList<KeyValuePair<int, string>> unknowns, int index, int yCode, int zCode, out double x, out double y, out double z)
        {
            double.TryParse(unknowns[index].Value, out x);
            unknowns.RemoveAt(index);

            y = 0.0;
            if (index < unknowns.Count && unknowns[index].Key == yCode)
            {
                double.TryParse(unknowns[index].Value, out y);
                unknowns.RemoveAt(index);
            }

            z = 0.0;
            if (index < unknowns.Count && unknowns[index].Key == zCode)
            {
                double.TryParse(unknowns[index].Value, out z);
                unknowns.RemoveAt(index);
            }
        }

        /// <summary>
        /// Samples centre + major·cos t + minor·sin t, where minor is the major axis turned 90° and
        /// scaled by ratio, at steps fine enough for Globals.CleanUpTolerance, then merges runs of
        /// points into arcs or lines. The major axis loses its Z, so the ellipse lies in a plane
        /// parallel to XY at the centre's Z. Samples fall on whole multiples of the step, plus the
        /// exact start and end points.
        /// </summary>
        private static IList<DSegment2D> EllipseToSegments(double startParameter, double endParameter, Vector3D centre, Vector3D majorAxis, double ratio)
        {
            List<Vector3D> points = new List<Vector3D>();
            Vector2D majorAxis2D = (Vector2D)majorAxis;
            Vector3D major = (Vector3D)majorAxis2D;
            Vector3D minor = (Vector3D)majorAxis2D.Rotate90() * ratio;
            // Uses the larger semi-axis, so the step is fine enough for the most curved part of
            // the ellipse.
            double radius = ratio <= 1 ? majorAxis.Length : majorAxis.Length * ratio;
            // A chord spanning angle θ on radius r strays r·(1 − cos θ/2) from the curve, so this
            // is the largest step within tolerance. The next line rounds it down so a quarter turn
            // is a whole number of steps. Example: radius 100 and tolerance 0.01 give a step of
            // about 0.02828, then 56 steps per quarter turn and a step of about 0.02805.
            double step = 2 * Math.Acos(1 - Globals.CleanUpTolerance / radius);
            step = (Math.PI / 2) / Math.Ceiling((Math.PI / 2) / step);

            points.Add(centre + major * Math.Cos(startParameter) + minor * Math.Sin(startParameter));

            // A start above the end wraps through 0: samples run from the start to 2π, close at
            // the tip of the major axis, then continue from one step up to the end parameter.
            if (startParameter > endParameter)
            {
                double last = startParameter;
                if (2 * Math.PI - startParameter <= step)
                {
                    points.Add(centre + major);
                }
                else
                {
                    double angle = Math.Ceiling(startParameter / step) * step;
                    if (startParameter < angle)
                    {
                        points.Add(centre + major * Math.Cos(angle) + minor * Math.Sin(angle));
                        last = angle;
                    }
                    angle += step;
                    while (angle < 2 * Math.PI)
                    {
                        points.Add(centre + major * Math.Cos(angle) + minor * Math.Sin(angle));
                        last = angle;
                        angle += step;
                    }
                    if (last < 2 * Math.PI)
                    {
                        points.Add(centre + major);
                    }
                }

                last = 0;
                double wrappedAngle = step;
                while (wrappedAngle < endParameter)
                {
                    points.Add(centre + major * Math.Cos(wrappedAngle) + minor * Math.Sin(wrappedAngle));
                    last = wrappedAngle;
                    wrappedAngle += step;
                }
                if (last < endParameter)
                    points.Add(centre + major * Math.Cos(endParameter) + minor * Math.Sin(endParameter));
            }
            else if (endParameter - startParameter <= step)
            {
                points.Add(centre + major * Math.Cos(endParameter) + minor * Math.Sin(endParameter));
            }
            else
            {
                // The first sample is the first multiple of the step at or above the start; it is
                // skipped when it equals the start exactly.
                double angle = Math.Ceiling(startParameter / step) * step;
                if (startParameter < angle)
                    points.Add(centre + major * Math.Cos(angle) + minor * Math.Sin(angle));
                double last = angle;
                angle += step;
                while (angle < endParameter)
                {
                    points.Add(centre + major * Math.Cos(angle) + minor * Math.Sin(angle));
                    last = angle;
                    angle += step;
                }
                if (last < endParameter)
                    points.Add(centre + major * Math.Cos(endParameter) + minor * Math.Sin(endParameter));
            }

            if (points.Count > 0)
            {
                // Points closer than a tenth of the tolerance to their neighbour are dropped; the
                // first and last points are always kept.
                if ((points[0] - points[1]).Length < Globals.CleanUpTolerance / 10)
                    points.RemoveAt(1);
            }
            for (int i = points.Count - 2; i >= 1; i--)
            {
                if ((points[i] - points[i + 1]).Length < Globals.CleanUpTolerance / 10)
                    points.RemoveAt(i);
            }

            IList<DSegment2D> segments = new List<DSegment2D>();
            // The bulge limit is the tangent of a quarter of ArcAngleGeneralCleanupLimit; a 90°
            // limit allows bulges up to about 0.414.
            double angleLimit = Globals.ArcAngleGeneralCleanupLimit / 180 * Math.PI;
            double bulgeLimit = Math.Tan(angleLimit / 4);

            // Greedy fitting: starting from the first point, it takes as many following points as
            // possible while some bulge in the allowed ranges keeps every inner point within
            // tolerance of the arc from the first point to the candidate. That arc or a line then
            // replaces them, and fitting restarts at its end.
            while (points.Count > 1)
            {
                if (points.Count == 2)
                {
                    segments.Add(new DLine3D(points[0], points[1]));
                    break;
                }

                int count = 1;
                IList<CyclicRange> ranges = null;
                DPoint2D first = new DPoint2D(points[0].X, points[0].Y);
                List<DPoint2D> inner = new List<DPoint2D>();
                inner.Add(new DPoint2D(points[1].X, points[1].Y));
                for (int i = 2; i < points.Count; i++)
                {
                    DPoint2D candidate = new DPoint2D(points[i].X, points[i].Y);
                    IList<CyclicRange> allowed = new List<CyclicRange>();
                    allowed.Add(new CyclicRange(-bulgeLimit, bulgeLimit));
                    foreach (DPoint2D point in inner)
                    {
                        // Each inner point narrows the set of bulges; once the intersection is
                        // empty, the candidate is rejected and the run stops before it.
                        CyclicRange limits = DSegment2D.CalculateBulgeLimits(first, candidate, point, Globals.CleanUpTolerance);
                        allowed = limits.Intersect(allowed);
                    }
                    if (allowed.Count == 0)
                        break;
                    count++;
                    ranges = allowed;
                    inner.Add(candidate);
                }

                // When not even one inner point fits, a line to the next point is emitted and
                // fitting moves on by one point.
                if (count == 1 || ranges == null)
                {
                    segments.Add(new DLine3D(points[0], points[1]));
                    points.RemoveAt(0);
                }
                else
                {
                    for (int i = ranges.Count - 1; i >= 0; i--)
                    {
                        if (ranges[i].IsEmpty)
                            ranges.RemoveAt(i);
                    }
                    if (ranges.Count > 0)
                    {
                        // Prefers the first range that does not cross infinity and falls back to
                        // the first range otherwise.
                        CyclicRange range = ranges[0];
                        if (range.CrossesInfinity)
                        {
                            foreach (CyclicRange candidateRange in ranges)
                            {
                                if (!candidateRange.CrossesInfinity)
                                {
                                    range = candidateRange;
                                    break;
                                }
                            }
                        }

                        // A range crossing infinity, or one unbounded on either side, gives a
                        // straight line. A finite range gives an arc with the middle bulge of the
                        // range, at the Z of its end point.
                        if (range.CrossesInfinity)
                        {
                            if (range.Minimum <= 0 || range.Maximum >= 0)
                            {
                                segments.Add(new DLine3D(points[0], points[count]));
                                points.RemoveRange(0, count);
                            }
                            else
                            {
                                segments.Add(new DLine3D(points[0], points[1]));
                                points.RemoveAt(0);
                            }
                        }
                        else
                        {
                            if (double.IsPositiveInfinity(range.Maximum))
                            {
                                segments.Add(new DLine3D(points[0], points[count]));
                            }
                            else if (double.IsNegativeInfinity(range.Minimum))
                            {
                                if (range.Minimum <= 0)
                                    segments.Add(new DLine3D(points[0], points[count]));
                                else
                                    segments.Add(new DArc3D(first, new DPoint2D(points[count].X, points[count].Y), range.Minimum, points[count].Z));
                            }
                            else
                            {
                                segments.Add(new DArc3D(first, new DPoint2D(points[count].X, points[count].Y), (range.Maximum + range.Minimum) / 2, points[count].Z));
                            }
                            points.RemoveRange(0, count);
                        }
                    }
                }
            }
            return segments;
        }

        /// <summary>
        /// Expands one INSERT. It copies each entity of the named block and applies the insert's
        /// scale, offset and rotation about the insertion point with the TransformBlock helpers. It
        /// then decodes the copies with DecodeEntities and finally maps every result through the
        /// insert's extrusion basis when transpose is set. Copying stops decoders that rewrite or
        /// remove raw codes from altering the reader's block definition, which later INSERTs reuse.
        /// </summary>
        private void DecodeBlock(double translationX,
                                 double translationY,
                                 double translationZ,
                                 double scaleX,
                                 double scaleY,
                                 double scaleZ,
                                 double unitFactor,
                                 double rotation,
                                 bool transpose,
                                 Vector3D transposeMatrixX,
                                 Vector3D transposeMatrixY,
                                 Vector3D transposeMatrixZ,
                                 DxfEntity entity,
                                 DxfReader reader,
                                 List<DxfEntity> tableEntities,
                                 out List<KeyValuePair<IList<DSegment2D>, string>> closedContours,
                                 out List<KeyValuePair<DSegment2D, string>> segments,
                                 out List<IComplexShape> annotations,
                                 ref int fontMissingCount,
                                 ref bool fontMissingNotification,
                                 List<string> fontMissedText,
                                 ref int polylineWithSplineCount,
                                 ref bool polylineWithSplineShowNotification)
        {
            closedContours = new List<KeyValuePair<IList<DSegment2D>, string>>();
            segments = new List<KeyValuePair<DSegment2D, string>>();
            annotations = new List<IComplexShape>();

            Vector3D translationV = new Vector3D(translationX, translationY, translationZ);
            List<DxfEntity> blocks = new List<DxfEntity>();

            // An INSERT without a block name, or naming an unknown block, reaches DecodeEntities
            // with an empty list and yields empty results.
            if (entity.ContainsKey("BlockName"))
            {
                string bName = entity["BlockName"].ToString();

                // Add returns false for a block already on the expansion chain, which skips it.
                // The name is removed again after the block's entities are copied, so sibling
                // INSERTs of the same block still expand.
                if (reader.DxfBlockEntities.ContainsKey(bName) && blocksInExpansion.Add(bName))
                {
                    for (int bl = 0; bl < reader.DxfBlockEntities[bName].Count; bl++)
                    {
                        // Reset for every block entity, so a nested INSERT's offset does not carry
                        // over to the next entity.
                        double offsetX = translationX;
                        double offsetY = translationY;
                        double offsetZ = translationZ;

                        DxfEntity block = new DxfEntity();

                        foreach (KeyValuePair<string, object> kvp in reader.DxfBlockEntities[bName][bl])
                        {
                            block.Add(kvp.Key, kvp.Value);
                        }
                        block.Type = new String(reader.DxfBlockEntities[bName][bl].Type.ToCharArray());

                        // Raw group codes are copied too, since the spline, LWPOLYLINE, leader and
                        // multileader code paths read or change them.
                        foreach (KeyValuePair<int, string> unknowns in reader.DxfBlockEntities[bName][bl].Unknowns)
                        {
                            block.Unknowns.Add(new KeyValuePair<int, string>(unknowns.Key, unknowns.Value));
                        }
                        string tagValue = block.Type.ToUpperInvariant();

                        // A nested INSERT's point is scaled by this insert's scale and added to
                        // the offset, then expanded recursively with this insert's scale and
                        // rotation and with transpose off. The outer basis is applied once, by the
                        // call that received transpose. Example: insertion (10,0,0), scale 2 and
                        // nested point (1,3,0) give a nested offset of (12,6,0).
                        if (tagValue == "INSERT")
                        {
                            if (block.ContainsKey("X"))
                                offsetX += (double)block["X"] * scaleX;
                            if (block.ContainsKey("Y"))
                                offsetY += (double)block["Y"] * scaleY;
                            if (block.ContainsKey("Z"))
                                offsetZ += (double)block["Z"] * scaleZ;

                            List<KeyValuePair<IList<DSegment2D>, string>> nestedContours;
                            List<KeyValuePair<DSegment2D, string>> nestedSegments;
                            List<IComplexShape> nestedAnnotations;
                            DecodeBlock(offsetX,
                                        offsetY,
                                        offsetZ,
                                        scaleX,
                                        scaleY,
                                        scaleZ,
                                        unitFactor,
                                        rotation,
                                        false,
                                        transposeMatrixX,
                                        transposeMatrixY,
                                        transposeMatrixZ,
                                        block,
                                        reader,
                                        tableEntities,
                                        out nestedContours,
                                        out nestedSegments,
                                        out nestedAnnotations,
                                        ref fontMissingCount,
                                        ref fontMissingNotification,
                                        fontMissedText,
                                        ref polylineWithSplineCount,
                                        ref polylineWithSplineShowNotification);

                            if (nestedSegments != null)
                                segments.AddRange(nestedSegments);
                            if (nestedContours != null)
                                closedContours.AddRange(nestedContours);
                            if (nestedAnnotations != null)
                                annotations.AddRange(nestedAnnotations);
                        }
                        else if (tagValue == "SPLINE")
                        {
                            // Spline and LWPOLYLINE transforms work only in X and Y, so no Z
                            // offset or Z scale is passed to them.
                            blocks.Add(TransformBlockSpline(offsetX, offsetY, scaleX, scaleY, rotation, translationV, block));
                        }
                        else if (tagValue == "LINE")
                        {
                            blocks.Add(TransformBlockLine(offsetX, offsetY, offsetZ, scaleX, scaleY, scaleZ, rotation, translationV, block));
                        }
                        else if (tagValue == "CIRCLE")
                        {
                            blocks.Add(TransformBlockCircle(offsetX, offsetY, offsetZ, scaleX, scaleY, scaleZ, rotation, translationV, block));
                        }
                        else if (tagValue == "ARC")
                        {
                            blocks.Add(TransformBlockArc(offsetX, offsetY, offsetZ, scaleX, scaleY, scaleZ, rotation, translationV, block));
                        }
                        else if (tagValue == "POLYLINE")
                        {
                            // The POLYLINE header copy stays untransformed. Each VERTEX is copied
                            // with its X, Y and Z scaled, offset and rotated here, and the
                            // reader's own SEQEND record is appended so that DecodeEntities sees
                            // the usual record sequence.
                            blocks.Add(block);
                            while (bl + 1 < reader.DxfBlockEntities[bName].Count && reader.DxfBlockEntities[bName][bl + 1].Type.Equals("VERTEX"))
                            {
                                double vertexX = 0;
                                double vertexY = 0;
                                double vertexZ = 0;

                                DxfEntity sourceVertex = reader.DxfBlockEntities[bName][++bl];
                                DxfEntity vertex = new DxfEntity();
                                foreach (KeyValuePair<string, object> kvp in sourceVertex)
                                    vertex.Add(kvp.Key, kvp.Value);
                                vertex.Type = sourceVertex.Type;

                                if (vertex.ContainsKey("X"))
                                {
                                    vertexX = offsetX + (double)vertex["X"] * scaleX;
                                    vertex["X"] = vertexX;
                                }
                                if (vertex.ContainsKey("Y"))
                                {
                                    vertexY = offsetY + (double)vertex["Y"] * scaleY;
                                    vertex["Y"] = vertexY;
                                }
                                if (vertex.ContainsKey("Z"))
                                {
                                    vertexZ = offsetZ + (double)vertex["Z"] * scaleZ;
                                    vertex["Z"] = vertexZ;
                                }

                                // Rotation is about the Z axis through the insertion point, in
                                // degrees converted to radians. The insertion point itself would
                                // not move, so the call is skipped for it.
                                if (rotation != 0)
                                {
                                    Vector3D point = new Vector3D(vertexX, vertexY, vertexZ);

                                    if (point != translationV)
                                    {
                                        point = point.Rotate(new Vector3D(0, 0, 1).Normalized(), translationV,
                                                              rotation / 180 * Math.PI);
                                        if (vertex.ContainsKey("X"))
                                            vertex["X"] = point.X;
                                        if (vertex.ContainsKey("Y"))
                                            vertex["Y"] = point.Y;
                                        if (vertex.ContainsKey("Z"))
                                            vertex["Z"] = point.Z;
                                    }
                                }

                                blocks.Add(vertex);
                            }

                            if (((bl + 1) < reader.DxfBlockEntities[bName].Count) &&
                                reader.DxfBlockEntities[bName][bl + 1].Type.Equals("SEQEND"))
                            {
                                blocks.Add(reader.DxfBlockEntities[bName][bl + 1]);
                                bl++;
                            }
                        }
                        else if (tagValue == "LWPOLYLINE")
                        {
                            blocks.Add(TransformBlockLwPolyline(offsetX, offsetY, scaleX, scaleY, rotation, translationV, block));
                        }
                        else if (tagValue == "TEXT" || tagValue == "MTEXT")
                        {
                            blocks.Add(TransformBlockText(offsetX, offsetY, offsetZ, scaleX, scaleY, scaleZ, rotation, translationV, block));
                        }
                        else if (tagValue == EllipseEntityType)
                        {
                            blocks.Add(TransformBlockEllipse(offsetX, offsetY, offsetZ, scaleX, scaleY, scaleZ, rotation, translationV, block));
                        }
                    }
                    blocksInExpansion.Remove(bName);
                }
            }

            List<KeyValuePair<DSegment2D, string>> localSegments;
            List<KeyValuePair<IList<DSegment2D>, string>> localClosedContours;
            List<IComplexShape> localAnnotations;
            // The copies then pass through the normal decoders, which apply the unit factor and
            // each copy's own extrusion.
            DecodeEntities(reader,
                           out localSegments,
                           unitFactor,
                           tableEntities,
                           blocks,
                           ref polylineWithSplineCount,
                           ref polylineWithSplineShowNotification,
                           out localClosedContours,
                           out localAnnotations);

            if (localSegments != null)
                segments.AddRange(localSegments);
            if (localClosedContours != null)
                closedContours.AddRange(localClosedContours);
            if (localAnnotations != null)
                annotations.AddRange(localAnnotations);

            // The insert's extrusion basis maps everything decoded above: contours through
            // TransformSegments and loose segments through TransformSegment, both turning arcs
            // into lines. Texts are only moved, by the difference between their mapped and unmoved
            // base points, so they keep their orientation. Annotations that are not SimpleText
            // keep their positions.
            if (transpose)
            {
                List<KeyValuePair<IList<DSegment2D>, string>> rotateByAnglesClosedContours = new List<KeyValuePair<IList<DSegment2D>, string>>();
                foreach (KeyValuePair<IList<DSegment2D>, string> kvp in closedContours)
                {
                    rotateByAnglesClosedContours.Add(new KeyValuePair<IList<DSegment2D>, string>(TransformSegments(kvp.Key, transposeMatrixX, transposeMatrixY, transposeMatrixZ), kvp.Value));
                }
                closedContours = rotateByAnglesClosedContours;

                List<KeyValuePair<DSegment2D, string>> rotateByAnglesSegments = new List<KeyValuePair<DSegment2D, string>>();
                foreach (KeyValuePair<DSegment2D, string> segment in segments)
                {
                    List<DSegment2D> parts = TransformSegment(segment.Key, transposeMatrixX, transposeMatrixY, transposeMatrixZ);
                    foreach (DSegment2D segment1 in parts)
                        rotateByAnglesSegments.Add(new KeyValuePair<DSegment2D, string>(segment1, segment.Value));
                }
                segments = rotateByAnglesSegments;

                foreach (IComplexShape piece in annotations)
                {
                    Entity t = (Entity)piece;
                    if (t is SimpleText)
                    {
                        Vector3D tPos = ((SimpleText)t).BaseLocation.ToVector2D().ToVector3D();
                        Vector3D tPos2 = tPos.X * transposeMatrixX + tPos.Y * transposeMatrixY +
                                         tPos.Z * transposeMatrixZ;
                        t.UnsafeMove(tPos2.X - tPos.X, tPos2.Y - tPos.Y, tPos2.Z - tPos.Z);
                    }
                }
            }
        }

        /// <summary>
        /// Scales each line coordinate present, adds the offset, writes it back into the block
        /// copy, and then rotates both ends about translationV. Missing coordinates count as 0 in
        /// the rotation but are not added to the copy. Example: X1 of 1 with scaleX 2 and offset 10
        /// becomes 12.
        /// </summary>
        private DxfEntity TransformBlockLine(double translationX,
                                             double translationY,
                                             double translationZ,
                                             double scaleX,
                                             double scaleY,
                                             double scaleZ,
                                             double rotation,
                                             Vector3D translationV,
                                             DxfEntity block)
        {
            double x1 = 0, x2 = 0, y1 = 0, y2 = 0, z1 = 0, z2 = 0;

            if (block.ContainsKey("X1"))
            {
                x1 = (double)block["X1"];
                x1 *= scaleX;
                x1 += translationX;
                block["X1"] = x1;
            }
            if (block.ContainsKey("X2"))
            {
                x2 = (double)block["X2"];
                x2 *= scaleX;
                x2 += translationX;
                block["X2"] = x2;
            }
            if (block.ContainsKey("Y1"))
            {
                y1 = (double)block["Y1"];
                y1 *= scaleY;
                y1 += translationY;
                block["Y1"] = y1;
            }
            if (block.ContainsKey("Y2"))
            {
                y2 = (double)block["Y2"];
                y2 *= scaleY;
                y2 += translationY;
                block["Y2"] = y2;
            }
            if (block.ContainsKey("Z1"))
            {
                z1 = (double)block["Z1"];
                z1 *= scaleZ;
                z1 += translationZ;
                block["Z1"] = z1;
            }
            if (block.ContainsKey("Z2"))
            {
                z2 = (double)block["Z2"];
                z2 *= scaleZ;
                z2 += translationZ;
                block["Z2"] = z2;
            }

            if (rotation != 0)
            {
                Vector3D start = new Vector3D(x1, y1, z1);
                Vector3D end = new Vector3D(x2, y2, z2);
                if (start != translationV)
                {
                    start = start.Rotate(new Vector3D(0, 0, 1).Normalized(), translationV, rotation / 180 * Math.PI);
                    if (block.ContainsKey("X1"))
                        block["X1"] = start.X;
                    if (block.ContainsKey("Y1"))
                        block["Y1"] = start.Y;
                    if (block.ContainsKey("Z1"))
                        block["Z1"] = start.Z;
                }
                if (end != translationV)
                {
                    end = end.Rotate(new Vector3D(0, 0, 1).Normalized(), translationV, rotation / 180 * Math.PI);
                    if (block.ContainsKey("X2"))
                        block["X2"] = end.X;
                    if (block.ContainsKey("Y2"))
                        block["Y2"] = end.Y;
                    if (block.ContainsKey("Z2"))
                        block["Z2"] = end.Z;
                }
            }
            return block;
        }

        /// <summary>
        /// Scales and offsets the centre like a point and rotates it about the insertion point. The
        /// radius is multiplied by |scaleX| only, so the circle stays round under unequal scales;
        /// radius 2 with scaleX −3 becomes 6.
        /// </summary>
        private DxfEntity TransformBlockCircle(double translationX,
                                               double translationY,
                                               double translationZ,
                                               double scaleX,
                                               double scaleY,
                                               double scaleZ,
                                               double rotation,
                                               Vector3D translationV,
                                               DxfEntity block)
        {
            DPoint2D centre = new DPoint2D();
            double z = 0;

            if (block.ContainsKey("Radius"))
                block["Radius"] = (double)block["Radius"] * Math.Abs(scaleX);

            if (block.ContainsKey(CentreXKey))
            {
                centre.X = (double)block[CentreXKey];
                centre.X = centre.X * scaleX;
                centre.X += translationX;
                block[CentreXKey] = centre.X;
            }
            if (block.ContainsKey(CentreYKey))
            {
                centre.Y = (double)block[CentreYKey];
                centre.Y = centre.Y * scaleY;
                centre.Y += translationY;
                block[CentreYKey] = centre.Y;
            }
            if (block.ContainsKey(CentreZKey))
            {
                z = (double)block[CentreZKey];
                z *= scaleZ;
                z += translationZ;
                block[CentreZKey] = z;
            }

            if (rotation != 0)
            {
                Vector3D point = new Vector3D(centre.X, centre.Y, z);
                if (point != translationV)
                {
                    point = point.Rotate(new Vector3D(0, 0, 1).Normalized(), translationV, rotation / 180 * Math.PI);
                    if (block.ContainsKey(CentreXKey))
                        block[CentreXKey] = point.X;
                    if (block.ContainsKey(CentreYKey))
                        block[CentreYKey] = point.Y;
                    if (block.ContainsKey(CentreZKey))
                        block[CentreZKey] = point.Z;
                }
            }
            return block;
        }

        /// <summary>
        /// Works like the circle transform, and additionally adds the rotation in degrees to both
        /// angles, since DecodeArc reads them in degrees; a 90–180° arc in a block rotated 30°
        /// becomes 120–210°.
        /// </summary>
        private DxfEntity TransformBlockArc(double translationX,
                                            double translationY,
                                            double translationZ,
                                            double scaleX,
                                            double scaleY,
                                            double scaleZ,
                                            double rotation,
                                            Vector3D translationV,
                                            DxfEntity block)
        {
            DPoint2D centre = new DPoint2D();
            double z = 0;

            if (block.ContainsKey("Radius"))
                block["Radius"] = (double)block["Radius"] * Math.Abs(scaleX);
            if (rotation != 0)
            {
                if (block.ContainsKey("StartAngle"))
                    block["StartAngle"] = (double)block["StartAngle"] + rotation;
                if (block.ContainsKey("EndAngle"))
                    block["EndAngle"] = (double)block["EndAngle"] + rotation;
            }

            if (block.ContainsKey(CentreXKey))
            {
                centre.X = (double)block[CentreXKey];
                centre.X = centre.X * scaleX;
                centre.X += translationX;
                block[CentreXKey] = centre.X;
            }
            if (block.ContainsKey(CentreYKey))
            {
                centre.Y = (double)block[CentreYKey];
                centre.Y = centre.Y * scaleY;
                centre.Y += translationY;
                block[CentreYKey] = centre.Y;
            }
            if (block.ContainsKey(CentreZKey))
            {
                z = (double)block[CentreZKey];
                z *= scaleZ;
                z += translationZ;
                block[CentreZKey] = z;
            }

            if (rotation != 0)
            {
                Vector3D point = new Vector3D(centre.X, centre.Y, z);
                if (point != translationV)
                {
                    point = point.Rotate(new Vector3D(0, 0, 1).Normalized(), translationV, rotation / 180 * Math.PI);
                    if (block.ContainsKey(CentreXKey))
                        block[CentreXKey] = point.X;
                    if (block.ContainsKey(CentreYKey))
                        block[CentreYKey] = point.Y;
                    if (block.ContainsKey(CentreZKey))
                        block[CentreZKey] = point.Z;
                }
            }
            return block;
        }

        /// <summary>
        /// Rewrites control (10/20) and fit (11/21) coordinates inside the copy's raw group codes,
        /// scaled and offset, as strings formatted with the current culture so that DecodeSpline
        /// can parse them back. Once an x and a y have been collected, they are rotated together
        /// about the insertion point; this pairing assumes each x is followed by its own y. Z
        /// codes, knots and weights are left unchanged.
        /// </summary>
        private DxfEntity TransformBlockSpline(double translationX,
                                               double translationY,
                                               double scaleX,
                                               double scaleY,
                                               double rotation,
                                               Vector3D translationV,
                                               DxfEntity block)
        {
            List<KeyValuePair<int, double>> controlPoint = new List<KeyValuePair<int, double>>();
            List<KeyValuePair<int, double>> fitPoint = new List<KeyValuePair<int, double>>();

            for (int i = 0; i < block.Unknowns.Count; i++)
            {
                KeyValuePair<int, string> unknown = block.Unknowns[i];
                switch (unknown.Key)
                {
                    case 10:
                        {
                            double value = double.Parse(unknown.Value);
                            value *= scaleX;
                            value += translationX;
                            block.Unknowns[i] = new KeyValuePair<int, string>(10, value.ToString());
                            controlPoint.Add(new KeyValuePair<int, double>(i, value));
                        }
                        break;
                    case 20:
                        {
                            double value = double.Parse(unknown.Value);
                            value *= scaleY;
                            value += translationY;
                            block.Unknowns[i] = new KeyValuePair<int, string>(20, value.ToString());
                            controlPoint.Add(new KeyValuePair<int, double>(i, value));
                        }
                        break;
                    case 11:
                        {
                            double value = double.Parse(unknown.Value);
                            value *= scaleX;
                            value += translationX;
                            block.Unknowns[i] = new KeyValuePair<int, string>(11, value.ToString());
                            fitPoint.Add(new KeyValuePair<int, double>(i, value));
                        }
                        break;
                    case 21:
                        {
                            double value = double.Parse(unknown.Value);
                            value *= scaleY;
                            value += translationY;
                            block.Unknowns[i] = new KeyValuePair<int, string>(21, value.ToString());
                            fitPoint.Add(new KeyValuePair<int, double>(i, value));
                        }
                        break;
                }

                // Two entries mean one x and one y have been collected; the list is cleared after
                // each pair, even when no rotation applies.
                if (controlPoint.Count == 2)
                {
                    if (rotation != 0)
                    {
                        Vector3D point = new Vector3D(controlPoint[0].Value, controlPoint[1].Value, 0);
                        if (point != translationV)
                        {
                            point = point.Rotate(new Vector3D(0, 0, 1).Normalized(), translationV, rotation / 180 * Math.PI);
                            block.Unknowns[controlPoint[0].Key] = new KeyValuePair<int, string>(10, point.X.ToString());
                            block.Unknowns[controlPoint[1].Key] = new KeyValuePair<int, string>(20, point.Y.ToString());
                        }
                    }
                    controlPoint.Clear();
                }

                if (fitPoint.Count == 2)
                {
                    if (rotation != 0)
                    {
                        Vector3D point = new Vector3D(fitPoint[0].Value, fitPoint[1].Value, 0);
                        if (point != translationV)
                        {
                            point = point.Rotate(new Vector3D(0, 0, 1).Normalized(), translationV, rotation / 180 * Math.PI);
                            block.Unknowns[fitPoint[0].Key] = new KeyValuePair<int, string>(11, point.X.ToString());
                            block.Unknowns[fitPoint[1].Key] = new KeyValuePair<int, string>(21, point.Y.ToString());
                        }
                    }
                    fitPoint.Clear();
                }
            }
            return block;
        }

        /// <summary>
        /// Uses the same pairing approach for LWPOLYLINE vertices (codes 10/20). Bulges and
        /// elevation stay as they are.
        /// </summary>
        private DxfEntity TransformBlockLwPolyline(double translationX,
                                                   double translationY,
                                                   double scaleX,
                                                   double scaleY,
                                                   double rotation,
                                                   Vector3D translationV,
                                                   DxfEntity block)
        {
            List<KeyValuePair<int, double>> vertex = new List<KeyValuePair<int, double>>();

            for (int i = 0; i < block.Unknowns.Count; i++)
            {
                KeyValuePair<int, string> unknown = block.Unknowns[i];
                if (unknown.Key == 10)
                {
                    double value = double.Parse(unknown.Value);
                    value *= scaleX;
                    value += translationX;
                    block.Unknowns[i] = new KeyValuePair<int, string>(10, value.ToString());
                    vertex.Add(new KeyValuePair<int, double>(i, value));
                }
                else if (unknown.Key == 20)
                {
                    double value = double.Parse(unknown.Value);
                    value *= scaleY;
                    value += translationY;
                    block.Unknowns[i] = new KeyValuePair<int, string>(20, value.ToString());
                    vertex.Add(new KeyValuePair<int, double>(i, value));
                }

                if (vertex.Count == 2)
                {
                    if (rotation != 0)
                    {
                        Vector3D point = new Vector3D(vertex[0].Value, vertex[1].Value, 0);
                        if (point != translationV)
                        {
                            point = point.Rotate(new Vector3D(0, 0, 1).Normalized(), translationV, rotation / 180 * Math.PI);
                            block.Unknowns[vertex[0].Key] = new KeyValuePair<int, string>(10, point.X.ToString());
                            block.Unknowns[vertex[1].Key] = new KeyValuePair<int, string>(20, point.Y.ToString());
                        }
                    }
                    vertex.Clear();
                }
            }
            return block;
        }

        /// <summary>
        /// Moves only the text's insertion point; the text's height, rotation and width factor are
        /// left unchanged.
        /// </summary>
        private DxfEntity TransformBlockText(double translationX,
                                             double translationY,
                                             double translationZ,
                                             double scaleX,
                                             double scaleY,
                                             double scaleZ,
                                             double rotation,
                                             Vector3D translationV,
                                             DxfEntity block)
        {
            double x = 0;
            double y = 0;
            double z = 0;

            if (block.ContainsKey("X"))
            {
                x = (double)block["X"];
                x *= scaleX;
                x += translationX;
                block["X"] = x;
            }
            if (block.ContainsKey("Y"))
            {
                y = (double)block["Y"];
                y *= scaleY;
                y += translationY;
                block["Y"] = y;
            }
            if (block.ContainsKey("Z"))
            {
                z = (double)block["Z"];
                z *= scaleZ;
                z += translationZ;
                block["Z"] = z;
            }

            if (rotation != 0)
            {
                Vector3D point = new Vector3D(x, y, z);
                if (point != translationV)
                {
                    point = point.Rotate(new Vector3D(0, 0, 1).Normalized(), translationV, rotation / 180 * Math.PI);
                    if (block.ContainsKey("X"))
                        block["X"] = point.X;
                    if (block.ContainsKey("Y"))
                        block["Y"] = point.Y;
                    if (block.ContainsKey("Z"))
                        block["Z"] = point.Z;
                }
            }
            return block;
        }

        /// <summary>
        /// The centre is scaled, offset and rotated about the insertion point. The major axis is a
        /// direction, so it is scaled without the offset and rotated about the origin.
        /// </summary>
        private DxfEntity TransformBlockEllipse(double translationX,
                                                double translationY,
                                                double translationZ,
                                                double scaleX,
                                                double scaleY,
                                                double scaleZ,
                                                double rotation,
                                                Vector3D translationV,
                                                DxfEntity block)
        {
            double centreX = 0;
            double centreY = 0;
            double centreZ = 0;
            double majorX = 0;
            double majorY = 0;
            double majorZ = 0;

            if (block.ContainsKey(CentreXKey))
            {
                centreX = (double)block[CentreXKey];
                centreX *= scaleX;
                centreX += translationX;
                block[CentreXKey] = centreX;
            }
            if (block.ContainsKey(CentreYKey))
            {
                centreY = (double)block[CentreYKey];
                centreY *= scaleY;
                centreY += translationY;
                block[CentreYKey] = centreY;
            }
            if (block.ContainsKey(CentreZKey))
            {
                centreZ = (double)block[CentreZKey];
                centreZ *= scaleZ;
                centreZ += translationZ;
                block[CentreZKey] = centreZ;
            }
            if (block.ContainsKey(MajorAxisXKey))
            {
                majorX = (double)block[MajorAxisXKey];
                majorX *= scaleX;
                block[MajorAxisXKey] = majorX;
            }
            if (block.ContainsKey(MajorAxisYKey))
            {
                majorY = (double)block[MajorAxisYKey];
                majorY *= scaleY;
                block[MajorAxisYKey] = majorY;
            }
            if (block.ContainsKey(MajorAxisZKey))
            {
                majorZ = (double)block[MajorAxisZKey];
                majorZ *= scaleZ;
                block[MajorAxisZKey] = majorZ;
            }

            if (rotation != 0)
            {
                Vector3D centre = new Vector3D(centreX, centreY, centreZ);
                if (centre != translationV)
                {
                    centre = centre.Rotate(new Vector3D(0, 0, 1).Normalized(), translationV, rotation / 180 * Math.PI);
                    if (block.ContainsKey(CentreXKey))
                        block[CentreXKey] = centre.X;
                    if (block.ContainsKey(CentreYKey))
                        block[CentreYKey] = centre.Y;
                    if (block.ContainsKey(CentreZKey))
                        block[CentreZKey] = centre.Z;
                }

                Vector3D majorAxis = new Vector3D(majorX, majorY, majorZ);
                if (majorAxis != translationV)
                {
                    majorAxis = majorAxis.Rotate(new Vector3D(0, 0, 1).Normalized(), Vector3D.Zero, rotation / 180 * Math.PI);
                    if (block.ContainsKey(MajorAxisXKey))
                        block[MajorAxisXKey] = majorAxis.X;
                    if (block.ContainsKey(MajorAxisYKey))
                        block[MajorAxisYKey] = majorAxis.Y;
                    if (block.ContainsKey(MajorAxisZKey))
                        block[MajorAxisZKey] = majorAxis.Z;
                }
            }
            return block;
        }

        /// <summary>
        /// Draws a uniform cubic B-spline through the vertices whose flag has bit 16 set, evaluated
        /// at 100 parameter steps per span and joined by straight lines. Coordinates are
        /// unit-scaled, and a missing value is 0.
        /// </summary>
        private static void DrawCubicSplinePolyline(IList<KeyValuePair<DSegment2D, string>> segments,
                                                    IList<DxfEntity> vertices,
                                                    bool polyIsClosed,
                                                    double unitFactor,
                                                    string layer,
                                                    bool transpose,
                                                    Vector3D transposeMatrixX,
                                                    Vector3D transposeMatrixY,
                                                    Vector3D transposeMatrixZ,
                                                    out List<KeyValuePair<IList<DSegment2D>, string>> closedContours)
        {
            closedContours = new List<KeyValuePair<IList<DSegment2D>, string>>();
            List<Vector3D> controlPoints = new List<Vector3D>();

            foreach (DxfEntity vertex in vertices)
            {
                if (!vertex.ContainsKey("PolylineFlag"))
                    continue;

                if (((int)vertex["PolylineFlag"] & 16) > 0)
                {
                    controlPoints.Add(new Vector3D(vertex.ContainsKey("X") ? (double)vertex["X"] * unitFactor : 0,
                                                   vertex.ContainsKey("Y") ? (double)vertex["Y"] * unitFactor : 0,
                                                   vertex.ContainsKey("Z") ? (double)vertex["Z"] * unitFactor : 0));
                }
            }

            // The first and last control points are repeated three more times each, so the curve
            // starts at the first point: at t = 0 the weights are 1/6, 4/6, 1/6 and 0 over three
            // copies of it, which sum to the point itself.
            controlPoints.Add(controlPoints[controlPoints.Count - 1]);
            controlPoints.Add(controlPoints[controlPoints.Count - 1]);
            controlPoints.Add(controlPoints[controlPoints.Count - 1]);
            controlPoints.Insert(0, controlPoints[0]);
            controlPoints.Insert(0, controlPoints[0]);
            controlPoints.Insert(0, controlPoints[0]);

            List<Vector3D> curvePoints = new List<Vector3D>();
            // Span i uses control points i − 3 to i; the four basis weights sum to 1 for every t.
            for (int i = 4; i < controlPoints.Count - 1; i++)
            {
                for (int step = 0; step < 100; step++)
                {
                    double t = step / 100d;
                    double t2 = t * t;
                    double t3 = t2 * t;
                    double b0 = (-t3 + 3 * t2 - 3 * t + 1) / 6;
                    double b1 = (3 * t3 - 6 * t2 + 4) / 6;
                    double b2 = (-3 * t3 + 3 * t2 + 3 * t + 1) / 6;
                    double b3 = t3 / 6;
                    Vector3D point = controlPoints[i - 3].Times(b0)
                                         .Plus(controlPoints[i - 2].Times(b1))
                                         .Plus(controlPoints[i - 1].Times(b2))
                                         .Plus(controlPoints[i].Times(b3));
                    curvePoints.Add(point);
                }
            }

            IList<DSegment2D> contourSegments = new List<DSegment2D>();
            // Consecutive samples are joined into lines, so the curve is approximated by straight
            // pieces only.
            for (int i = 1; i < curvePoints.Count; i++)
                contourSegments.Add(new DLine3D(new DPoint3D(curvePoints[i - 1]), new DPoint3D(curvePoints[i])));

            if (transpose)
                contourSegments = TransformSegments(contourSegments, transposeMatrixX, transposeMatrixY, transposeMatrixZ);

            // The closed flag only decides which output list receives the segments; no extra
            // segment joins the ends.
            if (polyIsClosed)
            {
                closedContours.Add(new KeyValuePair<IList<DSegment2D>, string>(contourSegments, layer));
                return;
            }

            foreach (DSegment2D segment in contourSegments)
                segments.Add(new KeyValuePair<DSegment2D, string>(segment, layer));
        }

        /// <summary>
        /// Draws a POLYLINE from its VERTEX records. Each vertex's bulge shapes the segment to the
        /// next vertex, using the same straight-line test as DecodeLwPolyline, and arcs take the Z
        /// of their end vertex. A closed polyline gets a final segment back to the first vertex,
        /// using the last vertex's bulge, and becomes one contour; otherwise the segments are
        /// loose. Missing coordinates and bulges are 0.
        /// </summary>
        private static void DrawPolylineSegments(IList<KeyValuePair<DSegment2D, string>> segments,
                                                 IList<DxfEntity> vertices,
                                                 bool polyIsClosed,
                                                 double unitFactor,
                                                 string layer,
                                                 bool transpose,
                                                 Vector3D transposeMatrixX,
                                                 Vector3D transposeMatrixY,
                                                 Vector3D transposeMatrixZ,
                                                 out List<KeyValuePair<IList<DSegment2D>, string>> closedContours)
        {
            closedContours = new List<KeyValuePair<IList<DSegment2D>, string>>();
            IList<DSegment2D> contourSegments = new List<DSegment2D>();

            double startX = vertices[0].ContainsKey("X") ? (double)vertices[0]["X"] : 0;
            double startY = vertices[0].ContainsKey("Y") ? (double)vertices[0]["Y"] : 0;
            double startZ = vertices[0].ContainsKey("Z") ? (double)vertices[0]["Z"] : 0;
            double bulge = vertices[0].ContainsKey("Bulge") ? (double)vertices[0]["Bulge"] : 0;
            startX *= unitFactor;
            startY *= unitFactor;
            startZ *= unitFactor;

            // The first vertex is kept so that the closing segment can return to it.
            double firstX = startX;
            double firstY = startY;
            double firstZ = startZ;

            for (int i = 1; i < vertices.Count; i++)
            {
                double nextX = vertices[i].ContainsKey("X") ? (double)vertices[i]["X"] : 0;
                double nextY = vertices[i].ContainsKey("Y") ? (double)vertices[i]["Y"] : 0;
                double nextZ = vertices[i].ContainsKey("Z") ? (double)vertices[i]["Z"] : 0;
                nextX *= unitFactor;
                nextY *= unitFactor;
                nextZ *= unitFactor;

                double dx = nextX - startX;
                double dy = nextY - startY;
                double length = Math.Sqrt(dx * dx + dy * dy);
                if (Math.Abs(bulge) * length < Globals.ArcCleanupTolerance)
                    contourSegments.Add(new DLine3D(startX, startY, startZ, nextX, nextY, nextZ));
                else
                    contourSegments.Add(new DArc3D(new DPoint2D(startX, startY), new DPoint2D(nextX, nextY), bulge, nextZ));

                startX = nextX;
                startY = nextY;
                startZ = nextZ;
                bulge = vertices[i].ContainsKey("Bulge") ? (double)vertices[i]["Bulge"] : 0;
            }

            if (polyIsClosed)
            {
                double dx = firstX - startX;
                double dy = firstY - startY;
                double length = Math.Sqrt(dx * dx + dy * dy);
                if (Math.Abs(bulge) * length < Globals.ArcCleanupTolerance)
                    contourSegments.Add(new DLine3D(startX, startY, startZ, firstX, firstY, firstZ));
                else
                    contourSegments.Add(new DArc3D(new DPoint2D(startX, startY), new DPoint2D(firstX, firstY), bulge, firstZ));
            }

            if (transpose)
                contourSegments = TransformSegments(contourSegments, transposeMatrixX, transposeMatrixY, transposeMatrixZ);

            if (polyIsClosed)
            {
                closedContours.Add(new KeyValuePair<IList<DSegment2D>, string>(contourSegments, layer));
                return;
            }

            foreach (DSegment2D segment in contourSegments)
                segments.Add(new KeyValuePair<DSegment2D, string>(segment, layer));
        }

        /// <summary>
        /// Maps segments from the entity's axes into world coordinates and returns new segments.
        /// With a clean-up tolerance of 0, the arc step in TransformSegment would be 0 and its loop
        /// would never advance, so copies are returned without applying the basis.
        /// </summary>
        private static IList<DSegment2D> TransformSegments(IList<DSegment2D> segments, Vector3D transposeMatrixX, Vector3D transposeMatrixY, Vector3D transposeMatrixZ)
        {
            if (Globals.CleanUpTolerance == 0)
                return DSegment2D.Duplicate(segments);

            List<DSegment2D> transformed = new List<DSegment2D>();
            foreach (DSegment2D segment in segments)
            {
                List<DSegment2D> parts = TransformSegment(segment, transposeMatrixX, transposeMatrixY, transposeMatrixZ);
                transformed.AddRange(parts);
            }
            return transformed;
        }

        /// <summary>
        /// Lines are mapped point by point using all three basis vectors. A bulged arc is first
        /// split into chords, with a step from a fifth of the clean-up tolerance, stepping
        /// backwards for a negative bulge, and its exact end point is added. Only the X and Y basis
        /// vectors are used for arc points, so the arc's Z is not carried. Example: radius 10 and
        /// tolerance 0.05 give a step of about 0.0894 radians.
        /// </summary>
        private static List<DSegment2D> TransformSegment(DSegment2D segment, Vector3D transposeMatrixX, Vector3D transposeMatrixY, Vector3D transposeMatrixZ)
        {
            List<DSegment2D> transformed = new List<DSegment2D>();
            DArc2D arc = segment as DArc2D;

            if (arc != null && arc.Bulge != 0)
            {
                double step = 2 * Math.Acos(1 - Globals.CleanUpTolerance / arc.Radius / 5);
                List<double> xs = new List<double>();
                List<double> ys = new List<double>();
                double startAngle = arc.StartAngleInRadians;
                double includedAngle = arc.IncludedAngleInRadians;
                Vector2D centre = arc.Centre.ToVector2D();
                double radius = arc.Radius;
                if (arc.Bulge < 0)
                    step = -step;

                double angle = 0;
                while (Math.Abs(angle) < Math.Abs(includedAngle))
                {
                    xs.Add(centre.X + Math.Cos(startAngle + angle) * radius);
                    ys.Add(centre.Y + Math.Sin(startAngle + angle) * radius);
                    angle += step;
                }

                double endAngle = arc.EndAngleInRadians;
                double endX = centre.X + Math.Cos(endAngle) * radius;
                double endY = centre.Y + Math.Sin(endAngle) * radius;
                // The end point is added unless the last sample already equals it exactly.
                if (endX != xs[xs.Count - 1] || endY != ys[ys.Count - 1])
                {
                    xs.Add(endX);
                    ys.Add(endY);
                }

                // Each sample maps to x·X + y·Y, and neighbouring samples are joined into DLine3D
                // pieces.
                DPoint3D previous = new DPoint3D(transposeMatrixX.Times(xs[0]).Plus(transposeMatrixY.Times(ys[0])));
                for (int i = 1; i < xs.Count; i++)
                {
                    DPoint3D next = new DPoint3D(transposeMatrixX.Times(xs[i]).Plus(transposeMatrixY.Times(ys[i])));
                    transformed.Add(new DLine3D(previous, next));
                    previous = next;
                }
            }
            else
            {
                DPoint3D p1 = segment.P13D;
                DPoint3D p2 = segment.P23D;
                transformed.Add(new DLine3D(new DPoint3D(transposeMatrixX.Times(p1.X).Plus(transposeMatrixY.Times(p1.Y)).Plus(transposeMatrixZ.Times(p1.Z))),
                                            new DPoint3D(transposeMatrixX.Times(p2.X).Plus(transposeMatrixY.Times(p2.Y)).Plus(transposeMatrixZ.Times(p2.Z)))));
            }
            return transformed;
        }

        /// <summary>
        /// Complex shapes are written only through their component shapes. Other entities write
        /// their own segments, and closed shapes then write their holes and open contours,
        /// recursively.
        /// </summary>
        private static void OutputShape2(StreamWriter writer, Entity shape, double scale)
        {
            IComplexShape complexShape = shape as IComplexShape;
            if (complexShape != null)
            {
                foreach (Entity component in complexShape.ComponentShapes)
                    OutputShape2(writer, component, scale);
                return;
            }

            foreach (DSegment2D segment in shape.Segments)
            {
                OldDXF.DXFOutputType output = GetDXFOutput(segment, shape.Layer, scale);
                if (output != null)
                    writer.Write(output.getDXF());
            }

            ClosedShape closedShape = shape as ClosedShape;
            if (closedShape != null)
            {
                foreach (ClosedShape hole in closedShape.Holes)
                    OutputShape2(writer, hole, scale);
                foreach (OpenContour openContour in closedShape.OpenContours)
                    OutputShape2(writer, openContour, scale);
            }
        }

        /// <summary>
        /// Converts arcs and lines into OldDXF records with lengths divided by scale, while angles
        /// stay in degrees. Arcs with a negative included angle swap start and end so the written
        /// arc runs counter-clockwise, so a clockwise arc from 90° to 0° is written from 0° to 90°.
        /// Other segment types return null and are skipped. The arc test runs first, so any segment
        /// that is a DArc2D is written as an arc.
        /// </summary>
        private static OldDXF.DXFOutputType GetDXFOutput(DSegment2D segment, string layer, double scale)
        {
            if (segment is DArc2D)
            {
                DArc2D arc = (DArc2D)segment;
                OldDXF.DXFArc dxfArc = new OldDXF.DXFArc();
                DPoint2D centre = arc.Centre;
                dxfArc.setCentreX(centre.X / scale);
                dxfArc.setCentreY(centre.Y / scale);
                dxfArc.setCentreZ(arc.Z1 / scale);
                if (arc.IncludedAngleInDegrees > 0)
                {
                    dxfArc.setEndAngle(arc.EndAngleInDegrees);
                    dxfArc.setStartAngle(arc.StartAngleInDegrees);
                }
                else
                {
                    dxfArc.setEndAngle(arc.StartAngleInDegrees);
                    dxfArc.setStartAngle(arc.EndAngleInDegrees);
                }
                dxfArc.setRadius(arc.Radius / scale);
                if (layer != null)
                    dxfArc.setLayer(layer);
                return dxfArc;
            }

            if (segment is DLine2D)
            {
                OldDXF.DXFLine dxfLine = new OldDXF.DXFLine();
                DPoint3D p1 = segment.P13D;
                DPoint3D p2 = segment.P23D;
                dxfLine.setX1(p1.X / scale);
                dxfLine.setX2(p2.X / scale);
                dxfLine.setY1(p1.Y / scale);
                dxfLine.setY2(p2.Y / scale);
                dxfLine.setZ1(p1.Z / scale);
                dxfLine.setZ2(p2.Z / scale);
                if (layer != null)
                    dxfLine.setLayer(layer);
                return dxfLine;
            }

            return null;
        }

        /// <summary>
        /// Builds the entity's axes from its extrusion direction. X is the cross product of world Y
        /// with the extrusion when the extrusion's X and Y are both below 1/64 in magnitude, and of
        /// world Z with it otherwise; Y is extrusion × X. The extrusion is used as Z without
        /// normalizing. Example: (0,0,−1) gives X (−1,0,0) and Y (0,1,0).
        /// </summary>
        private static void SetTransposeMatrices(double extrusionX,
                                                 double extrusionY,
                                                 double extrusionZ,
                                                 out Vector3D transposeMatrixX,
                                                 out Vector3D transposeMatrixY,
                                                 out Vector3D transposeMatrixZ)
        {
            transposeMatrixZ = new Vector3D(extrusionX, extrusionY, extrusionZ);
            if (Math.Abs(extrusionX) < 1.0 / 64 && Math.Abs(extrusionY) < 1.0 / 64)
                transposeMatrixX = new Vector3D(0, 1, 0).Cross(transposeMatrixZ).Normalized();
            else
                transposeMatrixX = new Vector3D(0, 0, 1).Cross(transposeMatrixZ).Normalized();
            transposeMatrixY = transposeMatrixZ.Cross(transposeMatrixX).Normalized();
        }

        #endregion
    }
}
