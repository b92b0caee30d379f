/*
 * Reads DXF drawings into the ArtTSDataBase data set and writes data-set entities back out as DXF
 * text. GetDXFLayers lists the layers of each input file. parseDXFInput builds a DxfReader and
 * then, on a BackgroundWorker, runs ParseDxfInput and FillDataSet before raising ParsingCompleted.
 * FillDataSet walks reader.DxfEntities. It scales by the file units and maps extruded entities
 * through computeNewVectors and computeRotatedPolyElements. It expands INSERT blocks through
 * computeDXFInsert and its Compute*Insert helpers, which append transformed copies to the same
 * entity list for the loop to reach later. WriteToDXF writes one file per work sheet through
 * OutputShapeToDXF and GetDXFOutputType.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using System.Runtime.Serialization;
using ArtTouch;
using ArtMessageBox;
using ArtManagedLibrary.OldDXF;
using CydeDor;
using ArtDataSet;
using CaldaRen;
using CaldaRen.Dxf;
using CaldaRen.DelegateTypes;
using DataTools;
using SettingsData;
using System.Linq;

namespace ArtManagedLibrary
{
  /// <summary>
  /// Holds one reader and one worker at a time, so each parseDXFInput call replaces the previous
  /// reader and worker. The public counters and flags describe the last FillDataSet run and are
  /// reset at its start.
  /// </summary>
  public class DXFParserManaged
  {
    /// <summary>
    /// Backing store for the ProgressChanged event. It is attached to a worker only when
    /// parseDXFInput creates that worker, so handlers added afterwards miss a parse already
    /// running.
    /// </summary>
    private System.ComponentModel.ProgressChangedEventHandler m_user_ProgressChanged;
    /// <summary>
    /// Counts POLYLINE entities whose flag 70 is neither 0 nor 6; FillDataSet skips those entities
    /// instead of drawing them.
    /// </summary>
    public int PolylineWithSplineCount;
    public bool PolylineWithSplineShowNotification;
    public int BlockCount;
    public bool BlockNotification;
    /// <summary>
    /// Set, together with FontMissingCount, when a text outline cannot be built because the font
    /// lookup threw FileNotFoundException or InvalidOperationException.
    /// </summary>
    public bool FontMissingNotification;
    public int FontMissingCount;
    /// <summary>
    /// Distinct exception messages from failed font lookups, rebuilt as a new list at each
    /// FillDataSet call.
    /// </summary>
    public List<string> FontErrorList;
    /// <summary>
    /// Invoked from the worker's RunWorkerCompleted with that event's arguments; their Result is
    /// the bool set in DoWork, and an exception thrown inside DoWork arrives in their Error
    /// property.
    /// </summary>
    public System.ComponentModel.RunWorkerCompletedEventHandler ParsingCompleted;
    public int debugConnectedCounter;
    public int debugNotConnectedCounter;
    public double debugX;
    public double debugY;

    /// <summary>
    /// Reader built by parseDXFInput and consumed on the worker thread; RunWorkerCompleted checks
    /// it for null before raising ParsingCompleted.
    /// </summary>
    private CaldaRen.Dxf.DxfReader m_preader;
    private ArtDataSet.ArtTSDataBase m_pdataSet;
    private BackgroundWorker m_backgroundWorker;
    private System.Reflection.MethodInfo m_showInStatusBarMethod;
    private System.Windows.Forms.Form m_pmdiParent;
    /// <summary>
    /// Names of blocks whose expansion is in progress in computeDXFInsert; a block that inserts
    /// itself, directly or through other blocks, is not expanded a second time inside itself.
    /// </summary>
    private readonly HashSet<string> m_blocksBeingInserted = new HashSet<string>();

    /// <summary>
    /// Create an instance of this class.
    /// </summary>
    /// <param name="mdiParent">The form that implements launchers for various routines.</param>
    public DXFParserManaged(ArtDataSet.ArtTSDataBase dataSet, Form mdiParent)
    {
      this.m_pdataSet = dataSet;
      this.m_backgroundWorker = null;
      this.m_user_ProgressChanged = null;
      this.PolylineWithSplineCount = 0;
      this.PolylineWithSplineShowNotification = false;
      this.debugConnectedCounter = 0;
      this.debugNotConnectedCounter = 0;
      this.debugX = 0;
      this.debugY = 0;

      this.m_pmdiParent = mdiParent;

      // Looked up by reflection on the parent form's runtime type; the result is null when that
      // type has no public instance method of this name.
      this.m_showInStatusBarMethod = this.m_pmdiParent.GetType().GetMethod("ShowInStatusBar",
	System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod);

      this.m_preader = null;
    }
    /// <summary>
    /// This method gets the DXF layers contained in a DXF file.  It invalidates also
    /// the DXF files that don't exist or break down due to various errors.
    /// 
    /// Undefined DXF layers will get the DefaultLayer name.
    /// 
    /// </summary>
    /// <param name="dxfFileNames"></param>
    /// <param name="invalidDxfFiles"></param>
    public static void GetDXFLayers(ref List<ListFileDXF> dxfFileNames, ref List<int> invalidDxfFiles)
    {
      // Progress window keyed by name; SetProgress below reports the entity index within the
      // current file, so the bar restarts for every file.
      IProgressReporter progress = ProgressReporter.GetProgressByKey("GetDXFLayers", true);

      progress.SetTitle("Get DXF File Layers");
      progress.Show(1000);

      CaldaRen.Dxf.DxfReader DxfReader = null;
      //  Stores layers for each successfully read DXF file.
      Dictionary<string, List<string>> FileLayersDictionary = new Dictionary<string, List<string>>();
      foreach (ListFileDXF ldxf in dxfFileNames)
      {
	progress.SetDescription("Check " + ldxf.FileName + " for layers");
	progress.SetProgressStyle(true);
	// A repeated file name copies the cached layers into this entry; files that failed to load are
	// never cached, so a repeated bad file is read and reported again.
	if (FileLayersDictionary.ContainsKey(ldxf.FileName))
	{
	  foreach (string LayerName in FileLayersDictionary[ldxf.FileName])
	    ldxf.AddLayer(LayerName);
	  continue;
	}
	try
	{
	  DxfReader = new CaldaRen.Dxf.DxfReader(ldxf.FileName, ldxf.PropertiesDictionary);

	  if (null != DxfReader)
	  {
	    bool LoadSuccessful = true;
	    try
	    {
	      // Only IOException is treated as a load failure that marks the file invalid; any other
	      // exception propagates out of GetDXFLayers.
	      DxfReader.ParseDxfInput(true);
	    }
	    catch (Exception e)
	    {
	      if (!(e is System.IO.IOException))
		throw;
	      ArtMessageBox.MessageBoxEx.Show(e.Message, "Error in Loading File");
	      LoadSuccessful = false;
	    }
	    if (LoadSuccessful)
	    {
	      DxfReader.DxfTablesOfType("LAYER");
	      HashSet<string> FileLayersSet = new HashSet<string>();
	      // Every entity contributes its layer to the ListFileDXF entry, possibly many times; the
	      // HashSet keeps only distinct names for the cache.
	      for (int i = 0; i < DxfReader.DxfEntities.Count; i++)
	      {
		progress.SetProgress(i, DxfReader.DxfEntities.Count);

		CaldaRen.Dxf.DxfEntity entity = DxfReader.DxfEntities[i];
		// Group code 8 carries the layer name; a missing or empty name becomes
		// Globals.DefaultLayer, matching the rule used by FillDataSet.
		String layerName = entity.ContainsKey("8") ? entity["8"].ToString() : Globals.DefaultLayer;
		if (layerName.Length < 1)
		  layerName = Globals.DefaultLayer;
		ldxf.AddLayer(layerName);
		FileLayersSet.Add(layerName);
	      }
	      FileLayersDictionary.Add(ldxf.FileName, FileLayersSet.ToList());
	    }
	    else
	    {
	      // invalidDxfFiles receives each FileID at most once, even when the same file fails under
	      // several entries.
	      if (!invalidDxfFiles.Contains(ldxf.FileID))
		invalidDxfFiles.Add(ldxf.FileID);
	      continue;
	    }
	  }
	}
	catch (Exception e)
	{
	  if (!(e is System.IO.IOException))
	    throw;
	  ArtMessageBox.MessageBoxEx.Show(e.Message, "Error in Loading File");
	  if (!invalidDxfFiles.Contains(ldxf.FileID))
	    invalidDxfFiles.Add(ldxf.FileID);
	}
      }
      progress.Close();
    }
    /// <summary>
    /// Parses SE DXF output format
    /// </summary>
    /// <param name='dxfFileName'>The Name of the DXFInput file to be parsed.</param>
    /// <param name='dxfReplacements'>The DXF layers to be used, indexed by file name</param>
    public bool parseDXFInput(string dxfFileName, IDictionary<string, string> dxfReplacements)
    {
      // The reader is built synchronously, so an unreadable file is reported here and the method
      // returns false before any worker exists.
      try
      {
	this.m_preader = new CaldaRen.Dxf.DxfReader(dxfFileName, dxfReplacements);
      }
      catch (Exception e)
      {
	if (e is System.IO.IOException)
	{
	  ArtMessageBox.MessageBoxEx.Show(e.Message, "Error in Loading File");
	  return false;
	}
	throw;
      }
      // A true return value only means the background parse was started; whether parsing succeeded
      // is delivered later as the bool in the ParsingCompleted arguments' Result.
      this.m_backgroundWorker = new BackgroundWorker();
      if (null != this.m_backgroundWorker)
      {
	this.m_backgroundWorker.WorkerReportsProgress = true;
	// Links the progress window to this worker, so ReportProgress calls from the reader and from
	// the 90 and 100 steps below drive it.
	IProgressReporter progress = ProgressReporter.LinkToBW("ParseDXFInputTask", this.m_backgroundWorker);

	progress.SetTitle("Reading DXF File");
	progress.SetDescription(dxfFileName);
	this.m_backgroundWorker.DoWork += new DoWorkEventHandler(
		(h, r) =>
		{
		  // Culture is per thread, and the worker thread does the number parsing and formatting in
		  // ParseDxfInput and FillDataSet, so the application culture is set here first.
		  SettingsData.Globals.SetCulture();
		  if (null != this.m_preader)
		  {
		    bool CompleteSuccessfully = true;
		    // The reader is handed this worker before parsing begins.
		    this.m_preader.BackgroundWorker = this.m_backgroundWorker;
		    try
		    {
		      this.m_preader.ParseDxfInput();
		    }
		    catch (Exception e)
		    {
		      if (!(e is System.IO.IOException))
			throw;
		      ArtMessageBox.MessageBoxEx.Show(e.Message, "Error in Loading File");
		      CompleteSuccessfully = false;
		    }

		    // FillDataSet runs only after a successful parse; an IOException leaves the data set
		    // untouched and yields Result false.
		    if (CompleteSuccessfully)
		    {
		      // Progress jumps to 90 before the data set is filled and to 100 after it.
		      this.m_backgroundWorker.ReportProgress(90);
		      FillDataSet(this.m_preader);
		      this.m_backgroundWorker.ReportProgress(100);
		    }
		    r.Result = CompleteSuccessfully;
		  }
		}
	       );
	this.m_backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
		(h, r) =>
		{
		  // ParsingCompleted is raised after every run, successful or not, unless the reader is
		  // null; subscribers must read Result and Error themselves.
		  if (null != this.m_preader)
		  {
		    if (null != this.ParsingCompleted)
		      this.ParsingCompleted(this, r);
		  }
		}
	       );
	// Only handlers registered before this point are attached to the new worker.
	if (null != this.m_user_ProgressChanged)
	  this.m_backgroundWorker.ProgressChanged += this.m_user_ProgressChanged;
	this.m_backgroundWorker.RunWorkerAsync();
      }
      return true;
    }
    /// <summary>
    /// The DXF file writer
    /// </summary>
    /// <param name='m_pdataSet'>The data set</param>
    /// <param name='dxfFileName'>The path to the DXF file</param>
    /// <param name='append'>Append (true) or overwrite (false)?</param>
    /// <param name='scale'>Scale conversion from SolidEdge units to output units</param>
    public static void WriteToDXF(ArtTSDataBase m_pdataSet, string dxfFileName, bool append, double scale)
    {
      // Writes every entity of the data set; splitting by sheet happens in the overload below.
      WriteToDXF(m_pdataSet.Entities, dxfFileName, append, scale);
    }
    /// <summary>
    /// The entities that lie on the given sheet.
    /// </summary>
    /// <param name="data"></param>
    /// <param name="sheetNumber"></param>
    public static IEnumerable<Entity> EntitiesOnSheet(IEnumerable<Entity> data, int sheetNumber)
    {
      // Lazy filter: the sheet comparison runs when the result is enumerated, which WriteToDXF
      // does at once through AddRange.
      return DelegateFunctions.Filter(data, e => e.SheetNumber == sheetNumber);
    }
    /// <summary>
    /// The DXF file writer
    /// </summary>
    /// <param name='data'>The entities to write</param>
    /// <param name='dxfFileName'>The path to the DXF file</param>
    /// <param name='append'>Append (true) or overwrite (false)?</param>
    /// <param name='scale'>Scale conversion from SolidEdge units to output units</param>
    public static void WriteToDXF(IEnumerable<Entity> data, string dxfFileName, bool append, double scale)
    {
      if (dxfFileName == null)
	throw new ArgumentNullException("dxfFileName");

      // Sheets come from the global settings, not from the entities, so entities on a sheet that
      // is not listed there are not written.
      List<int> WorkSheets = new List<int>();
      WorkSheets.AddRange(Globals.GetWorkSheets());

      List<Entity> entities = new List<Entity>();

      // create separate files for each sheet
      for (int j = 0; j < WorkSheets.Count; j++)
      {
	// The list is cleared after each sheet, so it only ever holds the current sheet's entities; a
	// sheet with none produces no file.
	entities.AddRange(EntitiesOnSheet(data, WorkSheets[j]));
	if (entities.Count > 0)
	{
	  StreamWriter output = null;
	  String message = "Directory not found or access denied for the following output:";
	  String fileName = string.Empty;
	  try
	  {
	    String fileNameNoSheet = Path.GetFileNameWithoutExtension(dxfFileName);
	    String fileExtension = Path.GetExtension(dxfFileName);
	    // Takes everything before the last backslash; a name without one makes LastIndexOf return
	    // -1, and Substring then throws ArgumentOutOfRangeException, which the catch below handles
	    // as an ArgumentException.
	    String path = dxfFileName.Substring(0, dxfFileName.LastIndexOf('\\'));
	    // The path normally lacks the trailing backslash because the cut stops just before it, so
	    // one is added here.
	    if (path[path.Length - 1] != '\\')
	      path += @"\";

	    // The first listed sheet uses the given name. Later sheets go into a folder named after
	    // the file: for C:\out\part.dxf and sheet 3 the name becomes C:\out\part\JSSheet3.dxf.
	    if (j == 0)
	    {
	      fileName = dxfFileName;
	      // Written as ASCII, so any character outside that range cannot be stored as itself;
	      // append true adds to an existing file instead of replacing it.
	      output = new StreamWriter(fileName, append, System.Text.Encoding.ASCII);
	    }
	    else
	    {
	      fileName = path + fileNameNoSheet + @"\JSSheet" + WorkSheets[j] + fileExtension;
	      output = new StreamWriter(fileName, append, System.Text.Encoding.ASCII);
	    }

	    // Frame of the output: a section start naming ENTITIES, then each entity's records, then
	    // the end-of-section and end-of-file markers, all taken from the shared DXF constants.
	    output.WriteLine(DXFEntity.HeaderCODE);
	    output.WriteLine(DXFParser._SECTION);
	    output.WriteLine(DXFParser._SECTIONCODE);
	    output.WriteLine(DXFParser._ENTITIES);
	    foreach (var dataSetShape in entities)
	      OutputShapeToDXF(output, dataSetShape, scale);
	    output.WriteLine(DXFEntity.HeaderCODE);
	    output.WriteLine(DXFEndSec.HEADERCODE);
	    output.WriteLine(DXFEntity.HeaderCODE);
	    output.WriteLine(DXFParser._EOF);
	    output.Close();
	  }
	  catch (Exception e)
	  {
	    // File-system and permission failures show a warning naming the file; any other exception
	    // type propagates to the caller.
	    if (e is UnauthorizedAccessException || e is ArgumentException ||
		e is System.IO.DirectoryNotFoundException || e is System.IO.IOException ||
		e is System.Security.SecurityException)
	    {
	      MessageBoxEx.Show(SettingsData.Globals.MdiParent, message + Environment.NewLine + "\"" + fileName + "\"" + Environment.NewLine + Environment.NewLine + e.Message, "DXF Output Aborted", MessageBoxButtons.OK, MessageBoxIcon.Warning);
	      // After the first failed sheet the loop stops, so no further sheets are written.
	      break;
	    }
	    throw;
	  }
	  finally
	  {
	    // Closes the writer when an exception interrupts writing; after a normal write the writer
	    // has already been closed above.
	    if (null != output)
	    {
	      output.Close(); output = null;
	    }
	  }
	}
	entities.Clear();
      }
    }
    /// <summary>
    /// Delegate declared for progress.
    /// </summary>
    public event System.ComponentModel.ProgressChangedEventHandler ProgressChanged
    {
      // Subscribing only stores the handler; it is attached to a worker when parseDXFInput next
      // creates one.
      add
      {
	this.m_user_ProgressChanged += value;
      }
      remove
      {
	this.m_user_ProgressChanged -= value;
      }
    }
    /// <summary>
    /// A method which will be called after the file is read.  The m_pdataSet will be filled with data from the file.
    /// </summary>
    /// <param name="reader"></param>
    public void FillDataSet(DxfReader reader)
    {
      // State from any earlier run is cleared, including the block-recursion guard, so counters
      // and flags describe this file only.
      this.PolylineWithSplineCount = 0;
      this.PolylineWithSplineShowNotification = false;
      this.BlockCount = 0;
      this.BlockNotification = false;
      this.FontMissingCount = 0;
      this.FontMissingNotification = false;
      this.FontErrorList = new List<string>();
      this.m_blocksBeingInserted.Clear();

      // Open segments from every entity are collected with their layer names and handed to the
      // data set in a single Add call after the loop.
      List<KeyValuePair<DSegment2D, string>> PointElements = new List<KeyValuePair<DSegment2D, string>>();

      // Every coordinate and length read below is multiplied by this factor; angles, bulges and
      // ratios are not. Unknown or empty unit names leave it at 1. Example: with "INCH" a coordinate
      // of 2 becomes 50.8.
      double factor = 1.0;
      try
      {
	// Unit names are matched exactly and case-sensitively; a name in any other spelling falls into
	// the default case and keeps the factor at 1.
	if (Globals.DXFFileUnits != null && Globals.DXFFileUnits.Length > 0)
	{
	  switch (Globals.DXFFileUnits)
	  {
	    case "UNITLESS":
	      factor = 1.0;
	      break;
	    case "INCH":
	      factor = 25.4;
	      break;
	    case "FOOT":
	      factor = 304.8;
	      break;
	    case "MICRON":
	      factor = 0.001;
	      break;
	    case "MM":
	      factor = 1.0;
	      break;
	    case "YARD":
	      factor = 914.4;
	      break;
	    default:
	      factor = 1.0;
	      break;
	  }
	}

	// The STYLE table is fetched once and reused for every TEXT and MTEXT entity.
	List<CaldaRen.Dxf.DxfEntity> dxfstyletable = reader.DxfTablesOfType("STYLE");
	// Count is read on every pass because INSERT expansion appends block entities to this same
	// list; the loop therefore also processes those appended entities, with their own layer,
	// extrusion and unit factor.
	for (int i = 0; i < reader.DxfEntities.Count; i++)
	{
	  Predicate<Layer> findLayersImportedByName = null;

	  CaldaRen.Dxf.DxfEntity entity = reader.DxfEntities[i];
	  string layerName = entity.ContainsKey("8") ? entity["8"].ToString() : Globals.DefaultLayer;
	  if (layerName.Length < 1)
	    layerName = Globals.DefaultLayer;


	  // With the ignore option every entity goes to the default layer, and the data set's layer
	  // filter is cleared for good, so later runs also skip the filter.
	  if (Globals.IgnoreLayersOnImport)
	  {
	    layerName = Globals.DefaultLayer;
	    m_pdataSet.LayersImported = null;
	  }

	  // An entity is skipped only when its layer is listed and that entry's Import is false;
	  // layers that are not listed are imported.
	  if (m_pdataSet.LayersImported != null)
	  {
	    if (findLayersImportedByName == null)
	      findLayersImportedByName = l => l.Name == layerName;
	    Predicate<Layer> finder = findLayersImportedByName;
	    int layerIndex = m_pdataSet.LayersImported.FindIndex(finder);
	    if (layerIndex != -1)
	      if (false == m_pdataSet.LayersImported[layerIndex].Import)
		continue;
	  }

	  CydeDor.Vector3D newExtrusion = new CydeDor.Vector3D();
	  CydeDor.Vector3D AV = new CydeDor.Vector3D();
	  CydeDor.Vector3D BV = new CydeDor.Vector3D();
	  bool IsRotated = false;
	  // Group codes 210, 220 and 230 give the extrusion direction; anything other than (0,0,1)
	  // switches this entity to the mapped coordinate path.
	  if (entity.ContainsKey("210"))
	  {
	    double x1, y1, z1;
	    x1 = (double)entity["210"];
	    y1 = (double)entity["220"];
	    z1 = (double)entity["230"];
	    if (x1 != 0.0 || y1 != 0.0 || z1 != 1.0)
	    {
	      IsRotated = true;
	      computeNewVectors(x1, y1, z1, out AV, out BV, out newExtrusion);
	    }
	  }

	  switch (entity.Type.ToUpperInvariant())
	  {
	    case "INSERT":
	      {
		// An INSERT with flag 66 equal to 1 is not expanded: its following ATTRIB entities and
		// closing SEQEND are stepped over by advancing i, and the entity itself adds nothing.
		if (entity.ContainsKey("66") && (int)entity["66"] == 1)
		{
		  while (i + 1 < reader.DxfEntities.Count && reader.DxfEntities[i + 1].Type.Equals("ATTRIB"))
		    ++i;
		  if (i + 1 < reader.DxfEntities.Count && reader.DxfEntities[i + 1].Type.Equals("SEQEND"))
		    ++i;
		  break;
		}

		List<CaldaRen.Dxf.DxfEntity> blockEntities = new List<CaldaRen.Dxf.DxfEntity>();
		double insertX = 0;
		double insertY = 0;
		double insertZ = 0;
		double xscale = 1;
		double yscale = 1;
		double zscale = 1;
		double rotation = 0;

		// Defaults are the origin, unit scales and zero rotation in degrees. The unit factor is
		// not applied here; it reaches the copies when the loop processes them later.
		if (entity.ContainsKey("10"))
		  insertX = (double)entity["10"];
		if (entity.ContainsKey("20"))
		  insertY = (double)entity["20"];
		if (entity.ContainsKey("30"))
		  insertZ = (double)entity["30"];
		if (entity.ContainsKey("41"))
		  xscale = (double)entity["41"];
		if (entity.ContainsKey("42"))
		  yscale = (double)entity["42"];
		if (entity.ContainsKey("43"))
		  zscale = (double)entity["43"];
		if (entity.ContainsKey("50"))
		  rotation = (double)entity["50"];

		// The last argument is the insertion point as a vector, about which the copies are
		// rotated.
		blockEntities.AddRange(computeDXFInsert(insertX, insertY, insertZ, xscale, yscale, zscale, rotation, new CydeDor.Vector3D(insertX, insertY, insertZ), entity, reader));
		if (blockEntities.Count <= 0)
		  break;
		// Copies go to the end of the entity list rather than into the data set, so they are
		// handled by this same switch on later passes.
		foreach (CaldaRen.Dxf.DxfEntity blockEntity in blockEntities)
		  reader.DxfEntities.Add(blockEntity);
	      }
	      break;
	    case "LINE":
	      {
		double X1 = 0;
		double Y1 = 0;
		double Z1 = 0;
		double Z2 = 0;
		double X2 = 0;
		double Y2 = 0;

		if (entity.ContainsKey("10"))
		  X1 = (double)entity["10"];
		// The factor is applied even when the key is missing, leaving a missing coordinate at 0.
		X1 *= factor;
		if (entity.ContainsKey("20"))
		  Y1 = (double)entity["20"];
		Y1 *= factor;
		if (entity.ContainsKey("30"))
		  Z1 = (double)entity["30"];
		Z1 *= factor;
		if (entity.ContainsKey("11"))
		  X2 = (double)entity["11"];
		X2 *= factor;
		if (entity.ContainsKey("21"))
		  Y2 = (double)entity["21"];
		Y2 *= factor;
		if (entity.ContainsKey("31"))
		  Z2 = (double)entity["31"];
		Z2 *= factor;

		// Maps object coordinates to world coordinates as X·AV + Y·BV + Z·N, using the axes built
		// by computeNewVectors for this entity's extrusion.
		if (IsRotated)
		{
		  Vector3D P1V = AV.Times(X1).Plus(BV.Times(Y1)).Plus(newExtrusion.Times(Z1));

		  Vector3D P2V = AV.Times(X2).Plus(BV.Times(Y2)).Plus(newExtrusion.Times(Z2));

		  X1 = P1V.X;
		  Y1 = P1V.Y;
		  Z1 = P1V.Z;
		  X2 = P2V.X;
		  Y2 = P2V.Y;
		  Z2 = P2V.Z;
		}

		DLine3D element;

		// With forced 2D import both ends are placed at z 0, whatever the extrusion gave.
		if (Globals.Force2DImport)
		  element = new DLine3D(new DPoint3D(X1, Y1, 0), new DPoint3D(X2, Y2, 0));
		else
		  element = new DLine3D(new DPoint3D(X1, Y1, Z1), new DPoint3D(X2, Y2, Z2));
		PointElements.Add(new KeyValuePair<DSegment2D, string>(element, layerName));
	      }
	      break;
	    case "CIRCLE":
	      {
		DPoint2D center = new DPoint2D();
		// A CIRCLE with no radius key gets radius 1, before the unit factor.
		double radius = 1.0;
		double elevation = 0.0;

		if (entity.ContainsKey("10"))
		  center.X = (double)entity["10"];
		center.X = center.X * factor;
		if (entity.ContainsKey("20"))
		  center.Y = (double)entity["20"];
		center.Y = center.Y * factor;
		if (entity.ContainsKey("30"))
		  elevation = (double)entity["30"];
		elevation *= factor;
		if (entity.ContainsKey("40"))
		  radius = (double)entity["40"];
		radius *= factor;

		IList<DSegment2D> dArcs = new List<DSegment2D>();
		// The circle is split into three 120-degree arcs, from 0 to 2π/3, from 2π/3 to -2π/3 and
		// from -2π/3 back to 0, which together close one turn.
		dArcs.Add(new DArc3D(center, radius, 0, 2 * Math.PI / 3, true, elevation));
		dArcs.Add(new DArc3D(center, radius, 2 * Math.PI / 3, -2 * Math.PI / 3, true, elevation));
		dArcs.Add(new DArc3D(center, radius, -2 * Math.PI / 3, 0, true, elevation));
		// For an extruded circle computeRotatedPolyElements turns the arcs into mapped chords, so
		// the closed shape then consists of straight lines.
		if (IsRotated)
		  dArcs = computeRotatedPolyElements(dArcs, AV, BV, newExtrusion);

		if (Globals.Force2DImport)
		{
		  foreach (var _dArc in dArcs)
		  {
		    _dArc.Z1 = 0;
		    _dArc.Z2 = 0;
		  }
		}

		ClosedShape shape = new ClosedShape(dArcs);
		shape.Layer = layerName;
		this.m_pdataSet.Add(shape);
	      }
	      break;
	    case "ARC":
	      {
		DPoint2D center = new DPoint2D();
		double radius = 1.0;
		double elevation = 0.0;
		double startAngle = 0;
		double endAngle = Math.PI;

		if (entity.ContainsKey("10"))
		  center.X = (double)entity["10"];
		center.X = center.X * factor;
		if (entity.ContainsKey("20"))
		  center.Y = (double)entity["20"];
		center.Y = center.Y * factor;
		// Elevation is read only without forced 2D import; otherwise it stays 0.
		if (!Globals.Force2DImport)
		{
		  if (entity.ContainsKey("30"))
		    elevation = (double)entity["30"];
		  elevation *= factor;
		}
		if (entity.ContainsKey("40"))
		  radius = (double)entity["40"];
		radius *= factor;
		if (entity.ContainsKey("50"))
		  startAngle = (double)entity["50"];
		if (entity.ContainsKey("51"))
		  endAngle = (double)entity["51"];

		IList<DSegment2D> dArcs = new List<DSegment2D>();
		// DXF angles are stored in degrees and converted here; for example 90 becomes π/2.
		dArcs.Add(new DArc3D(center, radius, startAngle / 180 * Math.PI, endAngle / 180 * Math.PI, true, elevation));
		if (IsRotated)
		  dArcs = computeRotatedPolyElements(dArcs, AV, BV, newExtrusion);

		if (Globals.Force2DImport)
		{
		  foreach (var dArc in dArcs)
		  {
		    dArc.Z1 = 0;
		    dArc.Z2 = 0;
		  }
		}

		// A single arc stays open and goes to the pooled segments instead of becoming a shape.
		foreach (DSegment2D dArc in dArcs)
		{
		  PointElements.Add(new KeyValuePair<DSegment2D, string>(dArc, layerName));
		}
	      }
	      break;
	    case "POLYLINE":
	      {
		bool closedShape = false;
		// Bit 1 of flag 70 marks a closed polyline.
		if (entity.ContainsKey("70") && ((int)entity["70"] & 1) == 1)
		  closedShape = true;

		int flags70 = entity.ContainsKey("70") ? (int)entity["70"] : 0;


		List<CaldaRen.Dxf.DxfEntity> tempVertices = new List<CaldaRen.Dxf.DxfEntity>();
		// Consumes the VERTEX entities that follow and then one SEQEND, advancing the outer index
		// i so the loop does not meet them again.
		while (i + 1 < reader.DxfEntities.Count && reader.DxfEntities[i + 1].Type.Equals("VERTEX"))
		{
		  tempVertices.Add(reader.DxfEntities[++i]);
		}
		if (i + 1 < reader.DxfEntities.Count && reader.DxfEntities[i + 1].Type.Equals("SEQEND"))
		  ++i;

		// Polylines with fewer than two vertices are dropped; their vertices have still been
		// consumed.
		if (tempVertices.Count < 2)
		  break;

		// The whole flag value is compared, not single bits: 0 is drawn as straight and bulged
		// segments, 6 as a spline, and any other value is only counted.
		switch (flags70)
		{
		  case 0:
		    DrawStandardPolyLine(PointElements, tempVertices, closedShape, factor, layerName, IsRotated, AV, BV, newExtrusion);
		    break;
		  case 6:
		    XSPLINEDrawEntity(PointElements, tempVertices, closedShape, factor, layerName, IsRotated, AV, BV, newExtrusion);
		    break;
		  default:
		    this.PolylineWithSplineCount++;
		    if (!this.PolylineWithSplineShowNotification)
		      this.PolylineWithSplineShowNotification = true;
		    break;
		}
	      }
	      break;
	    case "LWPOLYLINE":
	      {
		IList<DSegment2D> dArcs = new List<DSegment2D>();
		// Unlike POLYLINE, an LWPOLYLINE keeps its vertices inside its own Unknowns list as
		// ordered group-code pairs.
		bool closedShape = (entity.ContainsKey("70") && ((int)entity["70"] & 1) == 1) ? true : false;

		List<double> X = new List<double>();
		List<double> Y = new List<double>();
		List<double> Bulge = new List<double>();
		bool invalidVertices = false;
		// Each 10 starts a vertex, its 20 must come next, and an optional 42 bulge follows.
		// Example sequence 10,20,10,20,42: at the second 10 a 0 bulge is padded for the first
		// vertex, and the 42 then supplies the second vertex's bulge.
		foreach (var unk in entity.Unknowns)
		{
		  switch (unk.Key)
		  {
		    case 10:
		      // A 10 arriving before the previous vertex has its 20 marks the whole entity
		      // invalid.
		      if (X.Count != Y.Count)
		      {
			invalidVertices = true;
			break;
		      }
		      if (Bulge.Count < X.Count)
			Bulge.Add(0);
		      try
		      {
			double tempX = double.Parse(unk.Value);
			tempX *= factor;
			X.Add(tempX);
		      }
		      catch (System.FormatException)
		      {
			invalidVertices = true;
		      }
		      break;
		    case 20:
		      if (X.Count != Y.Count + 1)
		      {
			invalidVertices = true;
			break;
		      }
		      try
		      {
			double Yrel = double.Parse(unk.Value);
			Yrel *= factor;
			Y.Add(Yrel);
		      }
		      catch (System.FormatException)
		      {
			invalidVertices = true;
		      }
		      break;
		    case 42:
		      if (X.Count != Bulge.Count + 1)
		      {
			invalidVertices = true;
			break;
		      }
		      try
		      {
			Bulge.Add(double.Parse(unk.Value));
		      }
		      catch (System.FormatException)
		      {
			invalidVertices = true;
		      }
		      break;
		  }
		  // One bad value abandons the entity, so no partial outline is produced.
		  if (invalidVertices)
		    break;
		}
		if (invalidVertices)
		  break;

		// The last vertex gets a bulge of 0 when it had no 42 of its own.
		if ((Bulge.Count + 1) == X.Count)
		  Bulge.Add(0);

		// All three lists must have equal lengths and hold at least two vertices, otherwise the
		// entity is dropped.
		if (X.Count != Y.Count || X.Count != Bulge.Count || X.Count < 2)
		  break;

		double prevPointX = X[0];
		double prevPointY = Y[0];

		double tempX1 = prevPointX;
		double tempY1 = prevPointY;
		double tempBulge = Bulge[0];
		// Group 38 is the polyline's elevation; every segment is placed at that z.
		double elevation = entity.ContainsKey("38") ? (double)entity["38"] : 0;
		elevation *= factor;

		for (int i1 = 1; i1 < X.Count; i1++)
		{
		  tempX1 = X[i1];
		  tempY1 = Y[i1];
		  double rx = tempX1 - prevPointX;
		  double ry = tempY1 - prevPointY;
		  double length = Math.Sqrt((rx * rx) + (ry * ry));
		  // A bulge is the bulge of the vertex the segment leaves. A bulge times chord length
		  // below the tolerance yields a straight line: bulge 0.001 over a chord of 10 gives 0.01,
		  // a line whenever the tolerance exceeds 0.01.
		  if (Math.Abs(tempBulge) * length < Globals.ArcCleanupTolerance)
		    dArcs.Add(new DLine3D(prevPointX, prevPointY, elevation, tempX1, tempY1, elevation));
		  else
		    dArcs.Add(new DArc3D(new DPoint2D(prevPointX, prevPointY), new DPoint2D(tempX1, tempY1), tempBulge, elevation));

		  prevPointX = tempX1;
		  prevPointY = tempY1;
		  tempBulge = Bulge[i1];
		}

		// A closed outline gets a final segment from the last vertex back to the first, using the
		// last vertex's bulge.
		if (closedShape)
		{
		  tempX1 = X[0];
		  tempY1 = Y[0];
		  double rx = tempX1 - prevPointX;
		  double ry = tempY1 - prevPointY;
		  double length = Math.Sqrt((rx * rx) + (ry * ry));

		  if (Math.Abs(tempBulge) * length < Globals.ArcCleanupTolerance)
		    dArcs.Add(new DLine3D(prevPointX, prevPointY, elevation, tempX1, tempY1, elevation));
		  else
		    dArcs.Add(new DArc3D(new DPoint2D(prevPointX, prevPointY), new DPoint2D(tempX1, tempY1), tempBulge, elevation));

		}

		if (IsRotated)
		  dArcs = computeRotatedPolyElements(dArcs, AV, BV, newExtrusion);

		if (Globals.Force2DImport)
		{
		  foreach (var dArc in dArcs)
		  {
		    dArc.Z1 = 0;
		    dArc.Z2 = 0;
		  }
		}

		// Closed outlines become one shape at once; open ones join the pooled segments that are
		// added after the loop.
		if (closedShape)
		{
		  ClosedShape shape = new ClosedShape(dArcs);
		  shape.Layer = layerName;
		  this.m_pdataSet.Add(shape);
		}
		else
		{
		  foreach (DSegment2D dArc in dArcs)
		  {
		    PointElements.Add(new KeyValuePair<DSegment2D, string>((DSegment2D)dArc, layerName));
		  }
		}
	      }
	      break;
	    case "TEXT":
	    case "MTEXT":
	      {
		bool mtextmode = false;
		if (entity.Type.ToUpperInvariant().Equals("MTEXT"))
		  mtextmode = true;

		double X = 0;
		double Y = 0;
		double Z = 0;
		double rotDegrees = 0;
		double width = 1.0;
		double Height = 0;
		double vertslant = 0;
		double dirX = 0;
		double dirY = 0;
		double dirZ = 0;
		string Value = string.Empty;
		// The style name comes from group 7 and selects the font through the STYLE table below.
		string styleName = string.Empty;
		string fontName = string.Empty;
		string fileName = string.Empty;
		FontStyle style = FontStyle.Regular;
		List<CydeDor.DSegment2D> dArcs = new List<CydeDor.DSegment2D>();
		bool hasDirection = false;

		if (entity.ContainsKey("10"))
		{
		  X = (double)entity["10"];
		  X *= factor;
		}
		if (entity.ContainsKey("20"))
		{
		  Y = (double)entity["20"];
		  Y *= factor;
		}
		if (entity.ContainsKey("30"))
		{
		  Z = (double)entity["30"];
		  Z *= factor;
		}
		if (entity.ContainsKey("41"))
		  width = (double)entity["41"];
		if (entity.ContainsKey("7"))
		  styleName = (string)entity["7"];
		if (entity.ContainsKey("50"))
		  rotDegrees = (double)entity["50"];
		if (entity.ContainsKey("51"))
		  vertslant = (double)entity["51"];
		if (entity.ContainsKey("40"))
		{
		  Height = (double)entity["40"];
		  Height *= factor;
		}
		// Any of groups 11, 21 or 31 counts as a direction; for MTEXT that direction replaces
		// group 50 as the rotation.
		if (entity.ContainsKey("11"))
		{
		  dirX = (double)entity["11"];
		  dirX *= factor;
		  hasDirection = true;
		}
		if (entity.ContainsKey("21"))
		{
		  dirY = (double)entity["21"];
		  dirY *= factor;
		  hasDirection = true;
		}
		if (entity.ContainsKey("31"))
		{
		  dirZ = (double)entity["31"];
		  dirZ *= factor;
		  hasDirection = true;
		}

		// A text without a style name uses the STANDARD style.
		if (styleName.Length < 1)
		  styleName = "STANDARD";
		DxfEntity style_table = reader.GetStyleTable(dxfstyletable, styleName);
		if (null != style_table)
		{
		  // Group 3 of the style names the font file. When it is empty but group 4 has a name,
		  // Arial is used.
		  if (style_table.ContainsKey("3"))
		  {
		    fontName = (string)(style_table["3"]);
		    if (null == fontName || 0 == fontName.Length)
		    {
		      if (style_table.ContainsKey("4") && ((string)(style_table["4"])).Length > 0)
			fontName = "Arial";
		    }
		  }

		  // A still-empty font name falls back to the font of the STANDARD style.
		  if (null == fontName || 0 == fontName.Length)
		    fontName = (string)(reader.GetStyleTable(dxfstyletable, "STANDARD")["3"]);

		  string fontExt = Path.GetExtension(fontName);
		  // TrueType styles take the file name from group 4 and italic and bold from bits of group
		  // 71; any other font without an extension gets .shx added and is used as the file name
		  // directly.
		  if (fontExt.ToUpperInvariant() == ".TTF")
		  {
		    if (style_table.ContainsKey("4"))
		      fileName = (string)(style_table["4"]);
		    if (style_table.ContainsKey("71"))
		    {
		      int flags = (int)(style_table["71"]);
		      if ((flags & 0x1000000) == 0x1000000)
			style |= FontStyle.Italic;
		      if ((flags & 0x2000000) == 0x2000000)
			style |= FontStyle.Bold;
		    }
		  }
		  else
		  {
		    if (fontExt.Length < 1)
		      fontName += ".shx";
		    fileName = fontName;
		  }
		}
		// MTEXT is split into runs at inline format codes. Each run is outlined separately at a
		// pen position that moves along the text direction.
		if (mtextmode)
		{
		  Vector2D directionalVector, normalVector;

		  // With a direction vector the rotation follows that vector, and normalVector, used to
		  // step to the next line on \P, is derived from the same vector; without one the rotation
		  // is 0.
		  if (hasDirection)
		  {
		    CydeDor.Vector2D dirV = new CydeDor.Vector2D(dirX, dirY);
		    directionalVector = dirV.Normalized();
		    rotDegrees = directionalVector.Direction * 180 / Math.PI;
		    var loc_norm = new CydeDor.Vector2D(dirX, dirY);
		    loc_norm = loc_norm.RotateNeg90();
		    normalVector = loc_norm.Normalized();
		  }
		  else
		  {
		    rotDegrees = 0;
		    var dirV = new Vector2D(0);
		    directionalVector = dirV.Normalized();
		    normalVector = new CydeDor.Vector2D(-Math.PI / 2);
		  }

		  string totalTextChunk = string.Empty;
		  int k = 0;
		  bool NoSupport = false;
		  // Joins the values of successive numbered keys, and once a numbered key is missing
		  // appends the value under key "3" if present, then stops.
		  while (true)
		  {
		    string keyString = "3" + k + "';";
		    bool stillMore = entity.ContainsKey(keyString);
		    if (!stillMore)
		      keyString = "3";
		    if (entity.ContainsKey(keyString))
		      totalTextChunk += (string)entity[keyString];
		    if (!stillMore)
		      break;
		    ++k;
		  }
		  totalTextChunk += "1";
		  char[] textChars = totalTextChunk.ToCharArray();


		  var location = new CydeDor.Vector2D(X, Y);
		  var penLocation = new CydeDor.Vector2D(X, Y);

		  for (int j = 0; j < textChars.Length; j++)
		  {
		    // Text that does not begin with '{' or '\' is treated as a plain run from the first
		    // character.
		    if (j == 0 && textChars[0] != '{' && textChars[0] != '\\')
		    {
		      // No Support
		      NoSupport = true;
		    }

		    else if (textChars[j] == '{')
		    {
		      // NoSupport start
		      NoSupport = false;
		    }
		    if (textChars[j] == '}')
		    {
		      // NoSupport end
		      NoSupport = false;
		    }
		    // A \f code sets the font file name and resets the style to regular. The @ form reads
		    // up to "|||", the plain form up to ';' or '|'; without a terminator the rest of the
		    // text becomes the file name and parsing ends.
		    if (j < (textChars.Length - 1) && textChars[j] == '\\'
				 && textChars[j + 1] == 'f')
		    {
		      style = FontStyle.Regular;
		      int a = -1;
		      if (j < textChars.Length - 2 && textChars[j + 2] == '@')
		      {
			j = j + 3;
			if (j < textChars.Length)
			{
			  a = totalTextChunk.IndexOf("|||", j);
			}
		      }
		      else
		      {
			j = j + 2;
			if (j < textChars.Length)
			{
			  a = totalTextChunk.IndexOfAny(new char[] { ';', '|' }, j);
			}
		      }
		      if (a == -1)
		      {
			fileName = totalTextChunk.Substring(j);
			break;
		      }
		      else
		      {
			fileName = totalTextChunk.Substring(j, a - j);
			j = a;
		      }
		    }
		    // |b1 and |i1 switch bold or italic on, |b0 and |i0 switch them off; any other digit
		    // leaves the style unchanged.
		    if (j < (textChars.Length - 1) && textChars[j] == '|'
				 && textChars[j + 1] == 'b')
		    {
		      j = j + 2;
		      if (j < textChars.Length)
		      {
			if (textChars[j] == '1')
			  style |= FontStyle.Bold;
			else if (textChars[j] == '0')
			  style &= ~(FontStyle.Bold);
		      }
		      j++;
		    }
		    if (j < (textChars.Length - 1) && textChars[j] == '|'
				 && textChars[j + 1] == 'i')
		    {
		      j = j + 2;
		      if (j < textChars.Length)
		      {
			if (textChars[j] == '1')
			  style |= FontStyle.Italic;
			else if (textChars[j] == '0')
			  style &= ~(FontStyle.Italic);
		      }
		      j++;
		    }

		    // \P starts a new line: the line origin moves by 1.66 times the text height along
		    // normalVector, and the pen returns to that origin.
		    if (j < (textChars.Length - 1) && textChars[j] == '\\'
				 && textChars[j + 1] == 'P')
		    {
		      location = location.Plus(normalVector.Times(Height * 1.66));
		      penLocation = location;
		      j = j + 2;
		    }
		    if (j < (textChars.Length - 1) && textChars[j] == '\\'
		      && textChars[j + 1] == 'H')
		    {
		      j += 2;
		      string textHeightChunk = string.Empty;
		      int heightEndIndex1 = totalTextChunk.IndexOf('x', j);
		      int heightEndIndex2 = totalTextChunk.IndexOf(';', j);
		      // A value ending in 'x' before the ';' scales the height, otherwise the value
		      // replaces it. Example: \H2.5x; multiplies the height by 2.5, while \H3; sets it to
		      // 3.
		      if (heightEndIndex1 != -1 && heightEndIndex1 < heightEndIndex2)
		      {
			textHeightChunk = totalTextChunk.Substring(j, heightEndIndex1 - j);
			Height *= double.Parse(textHeightChunk);
		      }
		      else if (heightEndIndex2 != -1)
		      {
			textHeightChunk = totalTextChunk.Substring(j, heightEndIndex2 - j);
			Height = double.Parse(textHeightChunk);
		      }
		      else
		      {
			textHeightChunk = totalTextChunk.Substring(j);
			try
			{
			  Height = double.Parse(textHeightChunk);
			}
			catch (ArgumentException)
			{

			}
			catch (FormatException)
			{

			}
		      }

		      // Without a closing ';' the rest of the text is not parsed, so nothing after it is
		      // drawn.
		      if (heightEndIndex2 == -1)
			break;
		      j = heightEndIndex2;
		    }

		    if (j < (textChars.Length - 1) && textChars[j] == '\\')
		    {
		      // Colour codes carry no geometry and are skipped up to their ';'.
		      if (textChars[j + 1] == 'C' || textChars[j + 1] == 'c')
		      {
			j += 2;
			int colorEndIndex = totalTextChunk.IndexOf(';', j);
			if (colorEndIndex == -1)
			  break;
			j = colorEndIndex;
		      }
		    }

		    if (j < (textChars.Length - 1) && textChars[j] == '\\')
		    {
		      // \L switches underline on and \l switches it off for the runs that follow.
		      if (textChars[j + 1] == 'L' || textChars[j + 1] == 'l')
		      {
			// Toggle Underline	
			if (textChars[j + 1] == 'L')
			  style |= FontStyle.Underline;
			else
			  style &= ~(FontStyle.Underline);
			j += 2;
		      }
		    }


		    if (j < textChars.Length && textChars[j] == '}')
		      NoSupport = false;

		    // A run starts after a ';' that is not followed by another code, or anywhere while in
		    // plain-text mode.
		    if ((j < (textChars.Length - 1) && textChars[j] == ';'
			 && textChars[j + 1] != '\\') || NoSupport)
		    {
		      if (textChars[j] == ';')
		      {
			NoSupport = true;
			j++;
		      }
		      //Underline Command
		      if (j < (textChars.Length - 1) && textChars[j] == '\\')
		      {
			if (textChars[j + 1] == 'L' || textChars[j + 1] == 'l')
			{
			  // Stepping back one character lets the loop's j++ land on the '\' again, so the next
			  // pass handles the code there.
			  j--;
			  continue;
			}
		      }

		      //Newline Command
		      if (j < (textChars.Length - 1) && textChars[j] == '\\'
				   && textChars[j + 1] == 'P')
		      {
			j--;
		      }

		      //Height Command
		      else if (j < (textChars.Length - 1) && textChars[j] == '\\'
			 && textChars[j + 1] == 'H')
		      {
			j--;
		      }
		      else
		      {
			char[] delimiters = new char[]{'\\', '}', '{'};
			// A run ends at the next '\', '{' or '}', or at the end of the text.
			int newChunkEnd = totalTextChunk.IndexOfAny(delimiters, j);
			if (newChunkEnd == -1)
			  newChunkEnd = textChars.Length;
			else if (newChunkEnd == j)
			{
			  NoSupport = false;
			  j--; continue;
			}
			Value = totalTextChunk.Substring(j, newChunkEnd - j);
			double advanceWidthMM = 0;

			List<DSegment2D> tempSegments = new List<DSegment2D>();
			// Cleared because GetTextOutLine writes back, through the ref argument, the font it
			// actually used; a non-empty result later replaces fileName.
			fontName = string.Empty;
			advanceWidthMM = 0;
			ReferenceLocation justification = ReferenceLocation.BottomLeft;
			// Group 71 gives the justification only when its value is a defined ReferenceLocation;
			// otherwise the run is placed bottom-left.
			if (entity.ContainsKey("71") && Enum.IsDefined(typeof(ReferenceLocation), entity["71"]))
			  justification = (ReferenceLocation)entity["71"];
			try
			{
			  tempSegments = CaldaRen.TrueTypeFont.GetTextOutLine(Value, fileName, style, penLocation.X, penLocation.Y, 0,
				rotDegrees /* rotation, degrees */,
				Height /* vertical height, mm */,
				justification, ref fontName, out advanceWidthMM);
			}
			catch (System.IO.FileNotFoundException e)
			{
			  this.FontMissingCount += 1;
			  if (!this.FontMissingNotification)
			    this.FontMissingNotification = true;

			  if (!FontErrorList.Contains(e.Message))
			    FontErrorList.Add(e.Message);
			  tempSegments = new List<DSegment2D>();
			}
			catch (System.InvalidOperationException e)
			{
			  this.FontMissingCount += 1;
			  if (!this.FontMissingNotification)
			    this.FontMissingNotification = true;
			  if (!FontErrorList.Contains(e.Message))
			    FontErrorList.Add(e.Message);
			  tempSegments = new List<DSegment2D>();
			}
			if (tempSegments.Count > 0)
			{
			  if (fontName.Length > 0)
			    fileName = fontName;

			  SimpleText textShape = new SimpleText(Value, fileName, style, layerName, tempSegments, rotDegrees, vertslant, width,
				 Height, advanceWidthMM, new DPoint2D(penLocation.X, penLocation.Y), justification);
			  m_pdataSet.Add(textShape);
			  // The pen moves along the text direction by the run's advance width, so the next run
			  // starts where this one ended.
			  penLocation = penLocation.Plus(directionalVector.Times(advanceWidthMM));
			}
			// Setting j just before the delimiter lets the loop's increment land on it for the
			// next pass.
			j = newChunkEnd - 1;
		      }

		    }
		  }

		  // MTEXT is finished here; continue moves on to the next entity, so the TEXT code below
		  // does not run for it.
		  continue;
		}
		//END MTEXT
		ReferenceLocation location2 = ReferenceLocation.BottomLeft;
		// Group 72 chooses left (0 or missing), centre (1 or 4) or right (2); group 73 then
		// chooses middle (2), top (3) or bottom. Example: 72 = 2 and 73 = 3 gives TopRight.
		// Without group 73, and for other 72 values, the text stays BottomLeft.
		if (!entity.ContainsKey("72") || ((int)entity["72"]) == 0)
		{
		  if (entity.ContainsKey("73"))
		  {
		    if (((int)entity["73"]) == 2)
		      location2 = ReferenceLocation.MiddleLeft;
		    else if (((int)entity["73"]) == 3)
		      location2 = ReferenceLocation.TopLeft;
		    else
		      location2 = ReferenceLocation.BottomLeft;
		  }
		}
		else if (((int)entity["72"]) == 1 || ((int)entity["72"]) == 4)
		{
		  if (entity.ContainsKey("73"))
		  {
		    if (((int)entity["73"]) == 2)
		      location2 = ReferenceLocation.MiddleCenter;
		    else if (((int)entity["73"]) == 3)
		      location2 = ReferenceLocation.TopCenter;
		    else
		      location2 = ReferenceLocation.BottomCenter;
		  }
		}
		else if (((int)entity["72"]) == 2)
		{
		  if (entity.ContainsKey("73"))
		  {
		    if (((int)entity["73"]) == 2)
		      location2 = ReferenceLocation.MiddleRight;
		    else if (((int)entity["73"]) == 3)
		      location2 = ReferenceLocation.TopRight;
		    else
		      location2 = ReferenceLocation.BottomRight;
		  }
		}
		// The string is read from key 2; without that key Value stays empty.
		if (entity.ContainsKey("2"))
		  Value = (string)entity["2"];
		string actualFontName = string.Empty;
		double br_mm = 0;
		try
		{
		  // Unlike the MTEXT call, this one passes the z coordinate and the width factor, and the
		  // text is placed at its insertion point.
		  dArcs = CaldaRen.TrueTypeFont.GetTextOutLine(Value, fileName, style, X, Y, Z, width, rotDegrees, Height, location2, ref actualFontName, out br_mm);
		}
		catch (System.IO.FileNotFoundException e)
		{
		  this.FontMissingCount += 1;
		  if (!this.FontMissingNotification)
		    this.FontMissingNotification = true;
		  if (!FontErrorList.Contains(e.Message))
		    FontErrorList.Add(e.Message);
		  dArcs = new List<DSegment2D>();
		}
		catch (System.InvalidOperationException e)
		{
		  this.FontMissingCount += 1;
		  if (!this.FontMissingNotification)
		    this.FontMissingNotification = true;
		  if (!FontErrorList.Contains(e.Message))
		    FontErrorList.Add(e.Message);
		  dArcs = new List<DSegment2D>();
		}

		if (dArcs.Count > 0)
		{
		  if (actualFontName.Length > 0)
		    fileName = actualFontName;
		  SimpleText shape = new SimpleText(Value, fileName, style, layerName, dArcs, rotDegrees, vertslant, width, Height, br_mm, new DPoint2D(X, Y), location2);
		  m_pdataSet.Add(shape);
		}
	      }
	      break;
	    case "ELLIPSE":
	      {
		IList<DSegment2D> dArcs = new List<DSegment2D>();
		// These keys are cast directly, with no defaults, so the code expects centre, major axis,
		// ratio and both parameters to be present.
		double startParameter = (double)entity["41"];
		double endParameter = (double)entity["42"];
		double X = (double)entity["10"];
		double Y = (double)entity["20"];
		double Z = (double)entity["30"];
		X *= factor;
		Y *= factor;
		Z *= factor;
		double majorX = (double)entity["11"];
		double majorY = (double)entity["21"];
		double majorZ = (double)entity["31"];
		majorX *= factor;
		majorY *= factor;
		majorZ *= factor;
		double ratio = (double)entity["40"];
		// The major-axis endpoint is relative to the centre; its angle in the XY plane orients the
		// ellipse, and the minor radius is the major radius times the ratio.
		double axisAngle = Math.Atan2(majorY, majorX);
		double cosAxis = Math.Cos(axisAngle);
		double sinAxis = Math.Sin(axisAngle);
		double majorRadius = Math.Sqrt(majorX * majorX + majorY * majorY + majorZ * majorZ);
		double minorRadius = majorRadius * ratio;
		double maxRadius = Math.Max(majorRadius, minorRadius);
		// Chord angle for which a circle of the larger radius deviates from its chords by a tenth
		// of the cleanup tolerance. Example: radius 100 and tolerance 0.1 give 2·acos(0.9999) ≈
		// 0.02828; π/2 divided by that is 55.5, rounded up to 56, so the step becomes π/112.
		double step = 2 * Math.Acos(1 - Globals.CleanUpTolerance / maxRadius / 10);
		// Rounding the step so a quarter turn holds a whole number of steps puts grid points
		// exactly on multiples of π/2.
		step = Math.PI / 2 / Math.Ceiling(Math.PI / 2 / step);

		// Point at a parameter angle on the ellipse, rotated by the axis angle and kept at the
		// centre's z.
		Func<double, DPoint3D> pointAt = angle => new DPoint3D(
		  X + majorRadius * Math.Cos(angle) * cosAxis - minorRadius * Math.Sin(angle) * sinAxis,
		  Y + majorRadius * Math.Cos(angle) * sinAxis + minorRadius * Math.Sin(angle) * cosAxis,
		  Z);

		DPoint3D current = pointAt(startParameter);
		double parameter;
		// A start parameter above the end one means the arc passes through parameter zero, so the
		// chords run up to 2π and then go on from the first grid point after zero up to the end
		// parameter.
		if (startParameter > endParameter)
		{
		  // When the start lies within one step of 2π, one chord jumps straight to the point at
		  // parameter 0.
		  if (2 * Math.PI - startParameter <= step)
		  {
		    dArcs.Add(new DLine3D(current, pointAt(0)));
		    current = dArcs[0].P23D;
		  }
		  else
		  {
		    parameter = Math.Ceiling(startParameter / step) * step;
		    if (startParameter < parameter)
		    {
		      dArcs.Add(new DLine3D(current, pointAt(parameter)));
		      current = dArcs[0].P23D;
		    }
		    parameter += step;
		    while (parameter < 2 * Math.PI)
		    {
		      DPoint3D next = pointAt(parameter);
		      dArcs.Add(new DLine3D(current, next));
		      current = next;
		      parameter += step;
		    }
		  }
		  parameter = step;
		  while (parameter < endParameter)
		  {
		    DPoint3D next = pointAt(parameter);
		    dArcs.Add(new DLine3D(current, next));
		    current = next;
		    parameter += step;
		  }
		  if (parameter > endParameter)
		    dArcs.Add(new DLine3D(current, pointAt(endParameter)));
		}
		else
		{
		  // A span of at most one step becomes a single chord. Longer spans get a chord to the
		  // next grid point, grid-to-grid chords, and a final chord to the exact end parameter.
		  if (endParameter - startParameter <= step)
		  {
		    dArcs.Add(new DLine3D(current, pointAt(endParameter)));
		  }
		  else
		  {
		    parameter = Math.Ceiling(startParameter / step) * step;
		    if (startParameter < parameter)
		    {
		      DPoint3D next = pointAt(parameter);
		      dArcs.Add(new DLine3D(current, next));
		      current = next;
		    }
		    parameter += step;
		    while (parameter < endParameter)
		    {
		      DPoint3D next = pointAt(parameter);
		      dArcs.Add(new DLine3D(current, next));
		      current = next;
		      parameter += step;
		    }
		    if (parameter > endParameter)
		      dArcs.Add(new DLine3D(current, pointAt(endParameter)));
		  }
		}

		if (dArcs.Count <= 0)
		  break;

		if (IsRotated)
		  dArcs = computeRotatedPolyElements(dArcs, AV, BV, newExtrusion);

		if (Globals.Force2DImport)
		{
		  foreach (var dArc in dArcs)
		  {
		    dArc.Z1 = 0;
		    dArc.Z2 = 0;
		  }
		}

		// If the first chord's start is within PrecisionTolerance of the last chord's end, a
		// closed shape is made (for example a full ellipse from 0 to 2π); otherwise an open
		// contour.
		if (dArcs[0].P1.IsWithinDistance(dArcs[dArcs.Count - 1].P2, Methods.PrecisionTolerance))
		{
		  ClosedShape shape = new ClosedShape(dArcs);
		  shape.Layer = layerName;
		  this.m_pdataSet.Add(shape);
		}
		else
		{
		  OpenContour contour = new OpenContour();
		  foreach (DSegment2D segment in dArcs)
		  {
		    contour.RawSegments.Add(segment);
		  }
		  contour.Layer = layerName;
		  this.m_pdataSet.Add(contour);
		}
	      }
	      break;
	    case "HATCH":
	      {
		List<double> knots = new List<double>();
		List<double> X = new List<double>();
		List<double> Y = new List<double>();
		List<double> Z = new List<double>();
		List<double> weights = new List<double>();
		List<double> fitX = new List<double>();
		List<double> fitY = new List<double>();
		List<double> fitZ = new List<double>();

		// Group pairs are sorted into lists: 10/20 control points, 11/21 fit points, 40 knots, 41
		// weights and 30/31 z values, with coordinates scaled by the unit factor.
		for (int z = 0; z < entity.Unknowns.Count; z++)
		{
		  string value = entity.Unknowns[z].Value;
		  switch (entity.Unknowns[z].Key)
		  {
		    case 10:
		      X.Add(double.Parse(value) * factor);
		      break;
		    case 11:
		      fitX.Add(double.Parse(value) * factor);
		      break;
		    case 20:
		      Y.Add(double.Parse(value) * factor);
		      break;
		    case 21:
		      fitY.Add(double.Parse(value) * factor);
		      break;
		    case 40:
		      knots.Add(double.Parse(value));
		      break;
		    case 41:
		      // Pads with weight 1 so each weight lines up with the latest control point. Example:
		      // three 10 codes followed by one 41 give weights 1, 1 and then the parsed value.
		      while (weights.Count < X.Count - 1)
			weights.Add(1);
		      weights.Add(double.Parse(value));
		      break;
		    case 30:
		      while (Z.Count < X.Count - 1)
			Z.Add(0);
		      Z.Add(double.Parse(value) * factor);
		      break;
		    case 31:
		      while (fitZ.Count < fitX.Count - 1)
			fitZ.Add(0);
		      fitZ.Add(double.Parse(value) * factor);
		      break;
		    default:
		      break;
		  }

		}
		// Missing trailing weights and z values are padded with 1 and 0 up to the control-point
		// count, but only when at least one was given.
		if (weights.Count > 0 && weights.Count < X.Count)
		{
		  do
		  {
		    weights.Add(1);
		  } while (weights.Count < X.Count);
		}
		if (Z.Count > 0 && Z.Count < X.Count)
		{
		  do
		  {
		    Z.Add(0);
		  } while (Z.Count < X.Count);
		}
		List<CydeDor.Vector2D> vectors = new List<CydeDor.Vector2D>();
		for (int n = 0; n < X.Count; n++)
		{
		  vectors.Add(new CydeDor.Vector2D(X[n], Y[n]));
		}
		// Group 75 is cast directly and passed, with knots, control points and weights, to the
		// B-spline subdivision.
		int Flags = (int)entity["75"];
		List<CydeDor.DSegment2D> Element = BSplineCurves.BuildSubdivision(Flags, knots, vectors, weights, Methods.CleanupTolerance);

		var shortElement = vectors[0];
		shortElement = shortElement.Minus(vectors[vectors.Count - 1]);
		// The result counts as closed only when the first and last control points coincide
		// exactly; any offset, however small, makes an open contour.
		if (shortElement.Length == 0)
		{
		  ClosedShape shape = new ClosedShape(Element);
		  shape.Layer = layerName;
		  this.m_pdataSet.Add(shape);
		}
		else
		{
		  OpenContour contour = new OpenContour();
		  foreach (DSegment2D segment in Element)
		  {
		    contour.RawSegments.Add(segment);
		  }
		  contour.Layer = layerName;
		  this.m_pdataSet.Add(contour);
		}
	      }
	      break;
	  }
	}
      }
      catch (Exception e)
      {
	// I/O, serialization, cast and format errors are wrapped in an InvalidOperationException whose
	// message is the file name and whose inner exception is the original; other exceptions
	// propagate unchanged. Either way the pooled segments are not added.
	if (!(e is IOException) && !(e is System.Runtime.Serialization.SerializationException) && !(e is System.InvalidCastException) && !(e is System.FormatException))
	  throw;
	throw new System.InvalidOperationException(reader.FileName, e);
      }

      // Pooled open segments from lines, arcs and open polylines go to the data set in one call,
      // with PrecisionTolerance passed along.
      if (PointElements.Count > 0)
	this.m_pdataSet.Add(PointElements, Methods.PrecisionTolerance);
    }
    /// <summary>
    /// Returns transformed copies of a block's entities for one INSERT, scaled then offset by the
    /// given base point and rotated about insertionPoint. Unknown blocks, blocks already being
    /// expanded and inserts without a group 2 name yield an empty list.
    /// </summary>
    private List<DxfEntity> computeDXFInsert(double X, double Y, double Z, double xscale, double yscale, double zscale, double rotation, CydeDor.Vector3D insertionPoint, DxfEntity source, DxfReader reader)
    {
      List<DxfEntity> dxfElements = new List<DxfEntity>();
      if (source.ContainsKey("2"))
      {
	string blockname = source["2"].ToString();
	double nX = 0;
	double nY = 0;
	double nZ = 0;
	if (reader.DxfBlockEntities.ContainsKey(blockname) && !this.m_blocksBeingInserted.Contains(blockname))
	{
	  // The block is marked before its entities are visited so that a nested INSERT of the same
	  // block returns an empty list instead of recursing.
	  this.m_blocksBeingInserted.Add(blockname);
	  for (int i = 0; i < reader.DxfBlockEntities[blockname].Count; i++)
	  {
	    // Each entity starts again from the insert's base point; only a nested INSERT changes the
	    // offset.
	    nX = X;
	    nY = Y;
	    nZ = Z;
	    // A fresh DxfEntity receives the keyed values, the type and the Unknowns, so the helpers
	    // below change the copy and not the block definition.
	    DxfEntity dxfEntity = new DxfEntity();
	    foreach (var item in reader.DxfBlockEntities[blockname][i])
	    {
	      dxfEntity.Add(item.Key, item.Value);
	    }
	    dxfEntity.Type = new string(reader.DxfBlockEntities[blockname][i].Type.ToCharArray());

	    foreach (var data in reader.DxfBlockEntities[blockname][i].Unknowns)
	    {
	      dxfEntity.Unknowns.Add(new KeyValuePair<int, string>(data.Key, data.Value));
	    }
	    string type = dxfEntity.Type.ToUpperInvariant();
	    switch (type)
	    {
	      case "INSERT":
		// A nested insert is offset by its own position, scaled by the outer scales, and reuses
		// the outer scales, rotation and insertion point. Example: outer base (10,0), scale 2,
		// nested position (3,1) give a nested base of (16,2).
		if (dxfEntity.ContainsKey("10"))
		  nX += ((double)dxfEntity["10"] * xscale);
		if (dxfEntity.ContainsKey("20"))
		  nY += ((double)dxfEntity["20"] * yscale);
		if (dxfEntity.ContainsKey("30"))
		  nZ += ((double)dxfEntity["30"] * zscale);
		dxfElements.AddRange(computeDXFInsert(nX, nY, nZ, xscale, yscale, zscale, rotation, insertionPoint, dxfEntity, reader));
		break;
	      case "HATCH":
		dxfElements.Add(ComputeHatchInsert(nX, nY, xscale, yscale, rotation, insertionPoint, dxfEntity));
		break;
	      case "LINE":
		dxfElements.Add(ComputeLineInsert(nX, nY, nZ, xscale, yscale, zscale, rotation, insertionPoint, dxfEntity));
		break;
	      case "CIRCLE":
		dxfElements.Add(ComputeCircleInsert(nX, nY, nZ, xscale, yscale, zscale, rotation, insertionPoint, dxfEntity));
		break;
	      case "ARC":
		dxfElements.Add(ComputeArcInsert(nX, nY, nZ, xscale, yscale, zscale, rotation, insertionPoint, dxfEntity));
		break;
	      // The POLYLINE header is passed on as copied, followed by its VERTEX entities, each
	      // scaled, offset and rotated, and then its SEQEND; i advances past them so they are not
	      // visited again.
	      case "POLYLINE":
		dxfElements.Add(dxfEntity);
		while (i + 1 < reader.DxfBlockEntities[blockname].Count && reader.DxfBlockEntities[blockname][i + 1].Type.Equals("VERTEX"))
		{
		  double x = 0;
		  double y = 0;
		  double z = 0;
		  DxfEntity blockVertex = reader.DxfBlockEntities[blockname][++i];
		  DxfEntity tempP = new DxfEntity();
		  foreach (var item in blockVertex)
		    tempP.Add(item.Key, item.Value);
		  tempP.Type = blockVertex.Type;
		  foreach (var data in blockVertex.Unknowns)
		    tempP.Unknowns.Add(data);
		  if (tempP.ContainsKey("10"))
		  {
		    x = (double)tempP["10"] * xscale;
		    x = x + nX;
		    tempP["10"] = x;
		  }
		  if (tempP.ContainsKey("20"))
		  {
		    y = (double)tempP["20"] * yscale;
		    y = y + nY;
		    tempP["20"] = y;
		  }
		  if (tempP.ContainsKey("30"))
		  {
		    z = (double)tempP["30"] * zscale;
		    z = z + nZ;
		    tempP["30"] = z;
		  }
		  if (rotation != 0)
		  {
		    CydeDor.Vector3D Vect = new CydeDor.Vector3D(x, y, z);
		    if (Vect != insertionPoint)
		    {
		      Vect = Vect.Rotate(new CydeDor.Vector3D(0, 0, 1).Normalized(), insertionPoint, rotation / 180 * Math.PI);
		      if (tempP.ContainsKey("10"))
			tempP["10"] = Vect.X;
		      if (tempP.ContainsKey("20"))
			tempP["20"] = Vect.Y;
		      if (tempP.ContainsKey("30"))
			tempP["30"] = Vect.Z;
		    }
		  }
		  dxfElements.Add(tempP);
		}
		if (i + 1 < reader.DxfBlockEntities[blockname].Count && reader.DxfBlockEntities[blockname][i + 1].Type.Equals("SEQEND"))
		{
		  // The SEQEND is added from the block definition itself, not as a copy.
		  dxfElements.Add(reader.DxfBlockEntities[blockname][i + 1]);
		  i++;
		}
		break;
	      case "LWPOLYLINE":
		dxfElements.Add(ComputeLWPolyLineInsert(nX, nY, nZ, xscale, yscale, rotation, insertionPoint, dxfEntity));
		break;
	      case "TEXT":
	      case "MTEXT":
		dxfElements.Add(ComputeTextInsert(nX, nY, nZ, xscale, yscale, zscale, rotation, insertionPoint, dxfEntity));
		break;
	      case "POINT":
		dxfElements.Add(ComputePointInsert(nX, nY, nZ, xscale, yscale, zscale, rotation, insertionPoint, dxfEntity));
		break;
	      // Other entity types, ELLIPSE included, are not carried into the expanded block.
	      default:
		break;
	    }
	  }
	  // Removing the mark after expansion lets later, separate inserts of the same block expand
	  // again.
	  this.m_blocksBeingInserted.Remove(blockname);
	}
      }
      return dxfElements;
    }
    /// <summary>
    /// Changes the given copy in place. Each coordinate is multiplied by its scale and then offset,
    /// for example x 1 with xscale 2 and base 10 becomes 12; then both ends are rotated about
    /// insertionPoint around the Z axis.
    /// </summary>
    private DxfEntity ComputeLineInsert(double X, double Y, double Z, double xscale, double yscale, double zscale, double rotation, CydeDor.Vector3D insertionPoint, DxfEntity source)
    {
      double x1 = 0;
      double x2 = 0;
      double y1 = 0;
      double y2 = 0;
      double z1 = 0;
      double z2 = 0;
      if (source.ContainsKey("10"))
      {
	x1 = (double)source["10"];
	x1 = x1 * xscale;
	x1 = x1 + X;
	source["10"] = x1;
      }
      if (source.ContainsKey("11"))
      {
	x2 = (double)source["11"];
	x2 = x2 * xscale;
	x2 = x2 + X;
	source["11"] = x2;
      }
      if (source.ContainsKey("20"))
      {
	y1 = (double)source["20"];
	y1 = y1 * yscale;
	y1 = y1 + Y;
	source["20"] = y1;
      }
      if (source.ContainsKey("21"))
      {
	y2 = (double)source["21"];
	y2 = y2 * yscale;
	y2 = y2 + Y;
	source["21"] = y2;
      }
      if (source.ContainsKey("30"))
      {
	z1 = (double)source["30"];
	z1 = z1 * zscale;
	z1 = z1 + Z;
	source["30"] = z1;
      }
      if (source.ContainsKey("31"))
      {
	z2 = (double)source["31"];
	z2 = z2 * zscale;
	z2 = z2 + Z;
	source["31"] = z2;
      }
      if (rotation != 0)
      {
	CydeDor.Vector3D start = new CydeDor.Vector3D(x1, y1, z1);
	CydeDor.Vector3D end = new CydeDor.Vector3D(x2, y2, z2);
	// A point equal to the insertion point is skipped because rotating about that point leaves it
	// where it is.
	if (start != insertionPoint)
	{
	  start = start.Rotate(new CydeDor.Vector3D(0, 0, 1).Normalized(), insertionPoint, rotation / 180 * Math.PI);
	  if (source.ContainsKey("10"))
	    source["10"] = start.X;
	  if (source.ContainsKey("20"))
	    source["20"] = start.Y;
	  if (source.ContainsKey("30"))
	    source["30"] = start.Z;
	}
	if (end != insertionPoint)
	{
	  end = end.Rotate(new CydeDor.Vector3D(0, 0, 1).Normalized(), insertionPoint, rotation / 180 * Math.PI);
	  if (source.ContainsKey("11"))
	    source["11"] = end.X;
	  if (source.ContainsKey("21"))
	    source["21"] = end.Y;
	  if (source.ContainsKey("31"))
	    source["31"] = end.Z;
	}
      }
      return source;
    }
    /// <summary>
    /// Hatch coordinates live in Unknowns as strings, so each value is parsed, transformed and
    /// stored back as text; a value is paired with the code that follows it, and each completed x/y
    /// pair of control (10/20) or fit (11/21) points is rotated at z 0.
    /// </summary>
    private DxfEntity ComputeHatchInsert(double X, double Y, double xscale, double yscale, double rotation, CydeDor.Vector3D insertionPoint, DxfEntity source)
    {
      List<KeyValuePair<int, double>> controlPoint = new List<KeyValuePair<int, double>>();
      List<KeyValuePair<int, double>> fitPoint = new List<KeyValuePair<int, double>>();
      for (int i = 0; i < source.Unknowns.Count; i++)
      {
	switch (source.Unknowns[i].Key)
	{
	  case 10:
	    {
	      double xLoc = double.Parse(source.Unknowns[i].Value);
	      xLoc = xLoc * xscale;
	      xLoc = xLoc + X;
	      // ToString and the later double.Parse both use the current thread culture, so the
	      // written text reads back as the same number.
	      source.Unknowns[i] = new KeyValuePair<int, string>(10, xLoc.ToString());
	      controlPoint.Add(new KeyValuePair<int, double>(i, xLoc));
	    }
	    break;
	  case 11:
	    {
	      double xLoc = double.Parse(source.Unknowns[i].Value);
	      xLoc = xLoc * xscale;
	      xLoc = xLoc + X;
	      source.Unknowns[i] = new KeyValuePair<int, string>(11, xLoc.ToString());
	      fitPoint.Add(new KeyValuePair<int, double>(i, xLoc));
	    }
	    break;
	  case 20:
	    {
	      double yLoc = double.Parse(source.Unknowns[i].Value);
	      yLoc = yLoc * yscale;
	      yLoc = yLoc + Y;
	      source.Unknowns[i] = new KeyValuePair<int, string>(20, yLoc.ToString());
	      controlPoint.Add(new KeyValuePair<int, double>(i, yLoc));
	    }
	    break;
	  case 21:
	    {
	      double yLoc = double.Parse(source.Unknowns[i].Value);
	      yLoc = yLoc * yscale;
	      yLoc = yLoc + Y;
	      source.Unknowns[i] = new KeyValuePair<int, string>(21, yLoc.ToString());
	      fitPoint.Add(new KeyValuePair<int, double>(i, yLoc));
	    }
	    break;
	}
	// Once an x and a y have been gathered their entries are rewritten in place by their list
	// indexes, and the pair buffer is cleared for the next point.
	if (controlPoint.Count == 2)
	{
	  if (rotation != 0)
	  {
	    CydeDor.Vector3D Vect = new CydeDor.Vector3D(controlPoint[0].Value, controlPoint[1].Value, 0);
	    if (Vect != insertionPoint)
	    {
	      Vect = Vect.Rotate(new CydeDor.Vector3D(0, 0, 1).Normalized(), insertionPoint, rotation / 180 * Math.PI);
	      source.Unknowns[controlPoint[0].Key] = new KeyValuePair<int, string>(10, Vect.X.ToString());
	      source.Unknowns[controlPoint[1].Key] = new KeyValuePair<int, string>(20, Vect.Y.ToString());
	    }
	  }
	  controlPoint.Clear();
	}
	if (fitPoint.Count == 2)
	{
	  if (rotation != 0)
	  {
	    CydeDor.Vector3D Vect = new CydeDor.Vector3D(fitPoint[0].Value, fitPoint[1].Value, 0);
	    if (Vect != insertionPoint)
	    {
	      Vect = Vect.Rotate(new CydeDor.Vector3D(0, 0, 1).Normalized(), insertionPoint, rotation / 180 * Math.PI);
	      source.Unknowns[fitPoint[0].Key] = new KeyValuePair<int, string>(11, Vect.X.ToString());
	      source.Unknowns[fitPoint[1].Key] = new KeyValuePair<int, string>(21, Vect.Y.ToString());
	    }
	  }
	  fitPoint.Clear();
	}
      }
      return source;
    }
    /// <summary>
    /// Same pair-wise rewrite as the hatch helper, but only for 10/20 vertices; the Z and zscale
    /// arguments and any 42 bulges are left as they are.
    /// </summary>
    private DxfEntity ComputeLWPolyLineInsert(double X, double Y, double Z, double xscale, double yscale, double rotation, CydeDor.Vector3D insertionPoint, DxfEntity source)
    {
      List<KeyValuePair<int, double>> point = new List<KeyValuePair<int, double>>();
      for (int i = 0; i < source.Unknowns.Count; i++)
      {
	switch (source.Unknowns[i].Key)
	{
	  case 10:
	    {
	      double xLoc = double.Parse(source.Unknowns[i].Value);
	      xLoc = xLoc * xscale;
	      xLoc = xLoc + X;
	      source.Unknowns[i] = new KeyValuePair<int, string>(10, xLoc.ToString());
	      point.Add(new KeyValuePair<int, double>(i, xLoc));
	    }
	    break;
	  case 20:
	    {
	      double yLoc = double.Parse(source.Unknowns[i].Value);
	      yLoc = yLoc * yscale;
	      yLoc = yLoc + Y;
	      source.Unknowns[i] = new KeyValuePair<int, string>(20, yLoc.ToString());
	      point.Add(new KeyValuePair<int, double>(i, yLoc));
	    }
	    break;
	}
	if (point.Count == 2)
	{
	  if (rotation != 0)
	  {
	    CydeDor.Vector3D Vect = new CydeDor.Vector3D(point[0].Value, point[1].Value, 0);
	    if (Vect != insertionPoint)
	    {
	      Vect = Vect.Rotate(new CydeDor.Vector3D(0, 0, 1).Normalized(), insertionPoint, rotation / 180 * Math.PI);
	      source.Unknowns[point[0].Key] = new KeyValuePair<int, string>(10, Vect.X.ToString());
	      source.Unknowns[point[1].Key] = new KeyValuePair<int, string>(20, Vect.Y.ToString());
	    }
	  }
	  point.Clear();
	}
      }
      return source;
    }
    private DxfEntity ComputeCircleInsert(double X, double Y, double Z, double xscale, double yscale, double zscale, double rotation, CydeDor.Vector3D insertionPoint, DxfEntity source)
    {
      // The radius scales by the absolute x scale only, so a mirrored insert keeps a positive
      // radius and an unequal y scale does not make an ellipse.
      if (source.ContainsKey("40"))
	source["40"] = (double)source["40"] * Math.Abs(xscale);
      if (source.ContainsKey("10"))
      {
	double xLoc = (double)source["10"];
	xLoc = xLoc * xscale;
	xLoc = xLoc + X;
	source["10"] = xLoc;
      }
      if (source.ContainsKey("20"))
      {
	double yLoc = (double)source["20"];
	yLoc = yLoc * yscale;
	yLoc = yLoc + Y;
	source["20"] = yLoc;
      }
      if (source.ContainsKey("30"))
      {
	double zLoc = (double)source["30"];
	zLoc = zLoc * zscale;
	zLoc = zLoc + Z;
	source["30"] = zLoc;
      }
      // Rotation reads keys 10, 20 and 30 directly and then moves the centre about the insertion
      // point.
      if (rotation != 0)
      {
	CydeDor.Vector3D Vect = new CydeDor.Vector3D((double)source["10"], (double)source["20"], (double)source["30"]);
	if (Vect != insertionPoint)
	{
	  Vect = Vect.Rotate(new CydeDor.Vector3D(0, 0, 1).Normalized(), insertionPoint, rotation / 180 * Math.PI);

	  if (source.ContainsKey("10"))
	    source["10"] = Vect.X;
	  if (source.ContainsKey("20"))
	    source["20"] = Vect.Y;
	  if (source.ContainsKey("30"))
	    source["30"] = Vect.Z;
	}
      }
      return source;
    }
    private DxfEntity ComputeArcInsert(double X, double Y, double Z, double xscale, double yscale, double zscale, double rotation, CydeDor.Vector3D insertionPoint, DxfEntity source)
    {
      if (source.ContainsKey("40"))
	source["40"] = (double)source["40"] * Math.Abs(xscale);
      // Start and end angles are shifted by the insert rotation in degrees, for example 0 to 90
      // with rotation 30 becomes 30 to 120; FillDataSet converts them to radians later.
      if (rotation != 0)
      {
	if (source.ContainsKey("50"))
	  source["50"] = (double)source["50"] + rotation;
	if (source.ContainsKey("51"))
	  source["51"] = (double)source["51"] + rotation;
      }
      if (source.ContainsKey("10"))
      {
	double xLoc = (double)source["10"];
	xLoc = xLoc * xscale;
	xLoc = xLoc + X;
	source["10"] = xLoc;
      }
      if (source.ContainsKey("20"))
      {
	double yLoc = (double)source["20"];
	yLoc = yLoc * yscale;
	yLoc = yLoc + Y;
	source["20"] = yLoc;
      }
      if (source.ContainsKey("30"))
      {
	double zLoc = (double)source["30"];
	zLoc = zLoc * zscale;
	zLoc = zLoc + Z;
	source["30"] = zLoc;
      }
      if (rotation != 0)
      {
	CydeDor.Vector3D Vect = new CydeDor.Vector3D((double)source["10"], (double)source["20"], (double)source["30"]);
	if (Vect != insertionPoint)
	{
	  Vect = Vect.Rotate(new CydeDor.Vector3D(0, 0, 1).Normalized(), insertionPoint, rotation / 180 * Math.PI);

	  if (source.ContainsKey("10"))
	    source["10"] = Vect.X;
	  if (source.ContainsKey("20"))
	    source["20"] = Vect.Y;
	  if (source.ContainsKey("30"))
	    source["30"] = Vect.Z;
	}
      }
      return source;
    }
    /// <summary>
    /// Only the insertion point moves; the local named Height holds the key 30 z value, and the
    /// text's own height, rotation and direction keys are not changed.
    /// </summary>
    private DxfEntity ComputeTextInsert(double X, double Y, double Z, double xscale, double yscale, double zscale, double rotation, CydeDor.Vector3D insertionPoint, DxfEntity source)
    {
      DPoint2D Location = new DPoint2D();
      double Height = 0;

      if (source.ContainsKey("10"))
      {
	Location.X = (double)source["10"];
	Location.X = Location.X * xscale;
	Location.X = Location.X + X;
	source["10"] = Location.X;
      }
      if (source.ContainsKey("20"))
      {
	Location.Y = (double)source["20"];
	Location.Y = Location.Y * yscale;
	Location.Y = Location.Y + Y;
	source["20"] = Location.Y;
      }
      if (source.ContainsKey("30"))
      {
	Height = (double)source["30"];
	Height = Height * zscale;
	Height = Height + Z;
	source["30"] = Height;
      }
      if (rotation != 0 )
      {
	Vector3D locationNew = new Vector3D(Location.X, Location.Y, Height);
	if (locationNew != insertionPoint)
	{
	  locationNew = locationNew.Rotate(new Vector3D(0, 0, 1).Normalized(), insertionPoint, rotation / 180 * Math.PI);
	  if (source.ContainsKey("10"))
	    source["10"] = locationNew.X;
	  if (source.ContainsKey("20"))
	    source["20"] = locationNew.Y;
	  if (source.ContainsKey("30"))
	    source["30"] = locationNew.Z;
	}
      }
      return source;
    }
    private DxfEntity ComputePointInsert(double X, double Y, double Z, double xscale, double yscale, double zscale, double rotation, CydeDor.Vector3D insertionPoint, DxfEntity source)
    {
      double LocationX = 0;
      double LocationY = 0;
      double LocationZ = 0;
      double axisX = 0;
      double axisY = 0;
      double axisZ = 0;
      if (source.ContainsKey("10"))
      {
	LocationX = (double)source["10"];
	LocationX = LocationX * xscale;
	LocationX = LocationX + X;
	source["10"] = LocationX;
      }
      if (source.ContainsKey("20"))
      {
	LocationY = (double)source["20"];
	LocationY = LocationY * yscale;
	LocationY = LocationY + Y;
	source["20"] = LocationY;
      }
      if (source.ContainsKey("30"))
      {
	LocationZ = (double)source["30"];
	LocationZ = LocationZ * zscale;
	LocationZ = LocationZ + Z;
	source["30"] = LocationZ;
      }
      if (source.ContainsKey("11"))
      {
	axisX = (double)source["11"];
	axisX *= xscale;
	source["11"] = axisX;
      }
      if (source.ContainsKey("21"))
      {
	axisY = (double)source["21"];
	axisY *= yscale;
	source["21"] = axisY;
      }
      if (source.ContainsKey("31"))
      {
	axisZ = (double)source["31"];
	axisZ *= zscale;
	source["31"] = axisZ;
      }
      // The location is rotated about the insertion point, while the 11/21/31 values are only
      // scaled and are rotated about the origin, since they are treated as a direction.
      if (rotation != 0)
      {
	CydeDor.Vector3D locationNew = new CydeDor.Vector3D(LocationX, LocationY, LocationZ);
	if (locationNew != insertionPoint)
	{
	  locationNew = locationNew.Rotate(new CydeDor.Vector3D(0, 0, 1).Normalized(), insertionPoint, rotation / 180 * Math.PI);
	  if (source.ContainsKey("10"))
	    source["10"] = locationNew.X;
	  if (source.ContainsKey("20"))
	    source["20"] = locationNew.Y;
	  if (source.ContainsKey("30"))
	    source["30"] = locationNew.Z;
	}
	CydeDor.Vector3D axisNew = new CydeDor.Vector3D(axisX, axisY, axisZ);
	if (axisNew != insertionPoint)
	{
	  axisNew = axisNew.Rotate(new CydeDor.Vector3D(0, 0, 1).Normalized(), CydeDor.Vector3D.Zero, rotation / 180 * Math.PI);
	  if (source.ContainsKey("11"))
	    source["11"] = axisNew.X;
	  if (source.ContainsKey("21"))
	    source["21"] = axisNew.Y;
	  if (source.ContainsKey("31"))
	    source["31"] = axisNew.Z;
	}
      }
      return source;
    }
    /// <summary>
    /// Builds a uniform cubic B-spline from the vertices whose flag 70 has bit 16 set; vertices
    /// without a 70 key or that bit are ignored.
    /// </summary>
    private void XSPLINEDrawEntity(IList<KeyValuePair<DSegment2D, string>> PointElements, IList<DxfEntity> tempVertices, bool closedShape, double factor, string layerName, bool IsRotated, CydeDor.Vector3D AV, CydeDor.Vector3D BV, CydeDor.Vector3D CV)
    {
      DxfEntity vertex;
      List<CydeDor.Vector3D> LineVertices = new List<CydeDor.Vector3D>();
      for (int j = 0; j < tempVertices.Count; j++)
      {
	vertex = tempVertices[j];
	if (!vertex.ContainsKey("70"))
	  continue;
	if ((((int)vertex["70"] & 16) > 0))
	{
	  LineVertices.Add(new CydeDor.Vector3D((vertex.ContainsKey("10")) ? (double)vertex["10"] * factor : 0.0, (vertex.ContainsKey("20")) ? (double)vertex["20"] * factor : 0.0, (vertex.ContainsKey("30")) ? (double)vertex["30"] * factor : 0.0));
	}
      }
      // The last point is repeated three more times and the first point three more times, so four
      // equal points at each end pull the curve onto the first and last control points.
      LineVertices.Add(LineVertices[LineVertices.Count - 1]);
      LineVertices.Add(LineVertices[LineVertices.Count - 1]);
      LineVertices.Add(LineVertices[LineVertices.Count - 1]);
      LineVertices.Insert(0, LineVertices[0]);
      LineVertices.Insert(0, LineVertices[0]);
      LineVertices.Insert(0, LineVertices[0]);

      List<CydeDor.Vector3D> splineVertices = new List<CydeDor.Vector3D>();
      // Each span is sampled 100 times, for t from 0.00 to 0.99, with the cubic B-spline basis
      // weights, which sum to 1; at t 0 they are 1/6, 4/6, 1/6 and 0.
      for (int i = 4; i < LineVertices.Count - 1; i++)
      {
	for (int t100 = 0; t100 < 100; t100++)
	{
	  double t = t100 / 100.0;
	  double tSquared = t * t;
	  double tCubed = tSquared * t;
	  CydeDor.Vector3D splineVertex = ((LineVertices[i - 3].Times((-tCubed + 3 * tSquared - 3 * t + 1) / 6.0).Plus(LineVertices[i - 2].Times((3 * tCubed - 6 * tSquared + 4) / 6.0))).Plus(LineVertices[i - 1].Times((-3 * tCubed + 3 * tSquared + 3 * t + 1) / 6.0))).Plus(LineVertices[i].Times(tCubed / 6.0));
	  splineVertices.Add(splineVertex);
	}
      }

      IList<CydeDor.DSegment2D> Element = new List<CydeDor.DSegment2D>();
      // Consecutive samples are joined by straight lines, so the curve reaches the data set as a
      // chain of line segments.
      for (int k = 1; k < splineVertices.Count; k++)
      {
	Element.Add(new CydeDor.DLine3D(new CydeDor.DPoint3D(splineVertices[k - 1]), new CydeDor.DPoint3D(splineVertices[k])));
      }

      if (IsRotated)
	Element = computeRotatedPolyElements(Element, AV, BV, CV);

      if (Globals.Force2DImport)
      {
	foreach (var _Element in Element)
	{
	  _Element.Z1 = 0;
	  _Element.Z2 = 0;
	}
      }

      // A closed flag produces an open contour here, not a closed shape; otherwise the lines join
      // the pooled segments.
      if (closedShape)
      {
	OpenContour Contour = new OpenContour(Element);
	Contour.Layer = layerName;
	this.m_pdataSet.Add(Contour);
      }
      else
      {
	foreach (DSegment2D segment in Element)
	{
	  PointElements.Add(new KeyValuePair<DSegment2D, string>((DSegment2D)segment, layerName));
	}
      }
    }
    private void DrawStandardPolyLine(IList<KeyValuePair<DSegment2D, string>> PointElements, IList<DxfEntity> tempVertices, bool closedShape, double factor, string layerName, bool IsRotated, CydeDor.Vector3D AV, CydeDor.Vector3D BV, CydeDor.Vector3D CV)
    {
      IList<DSegment2D> Element = new List<DSegment2D>();
      // Missing coordinates read as 0. Each segment takes its bulge from key 42 of the vertex it
      // leaves, and every coordinate is multiplied by the unit factor.
      double X1 = (tempVertices[0].ContainsKey("10")) ? (double)tempVertices[0]["10"] : 0.0;
      double Y1 = (tempVertices[0].ContainsKey("20")) ? (double)tempVertices[0]["20"] : 0.0;
      double Z1 = (tempVertices[0].ContainsKey("30")) ? (double)tempVertices[0]["30"] : 0.0;
      double Bulge = (tempVertices[0].ContainsKey("42")) ? (double)tempVertices[0]["42"] : 0.0;
      X1 = X1 * factor;
      Y1 = Y1 * factor;
      Z1 = Z1 * factor;
      double X0 = X1;
      double Y0 = Y1;
      double Z0 = Z1;
      double X2 = X1;
      double Y2 = Y1;
      double Z2 = Z1;
      for (int i1 = 1; i1 < tempVertices.Count; i1++)
      {
	X2 = (tempVertices[i1].ContainsKey("10")) ? (double)tempVertices[i1]["10"] : 0.0;
	Y2 = (tempVertices[i1].ContainsKey("20")) ? (double)tempVertices[i1]["20"] : 0.0;
	Z2 = (tempVertices[i1].ContainsKey("30")) ? (double)tempVertices[i1]["30"] : 0.0;
	X2 = X2 * factor;
	Y2 = Y2 * factor;
	Z2 = Z2 * factor;
	double X2Distance = X2 - X1;
	double Y2Distance = Y2 - Y1;
	double LengthOfLine = Math.Sqrt(X2Distance * X2Distance + Y2Distance * Y2Distance);

	// A bulge times chord length below the arc tolerance yields a straight line that keeps both z
	// values; otherwise an arc is placed at the end vertex's z.
	if (Math.Abs(Bulge) * LengthOfLine < Globals.ArcCleanupTolerance)
	  Element.Add(new DLine3D(X1, Y1, Z1, X2, Y2, Z2));
	else
	  Element.Add(new DArc3D(new CydeDor.DPoint2D(X1, Y1), new CydeDor.DPoint2D(X2, Y2), Bulge, Z2));

	X1 = X2;
	Y1 = Y2;
	Z1 = Z2;
	Bulge = (tempVertices[i1].ContainsKey("42")) ? (double)tempVertices[i1]["42"] : 0.0;
      }
      // The closing segment returns to the first vertex using the last vertex's bulge.
      if (closedShape)
      {
	double X2Distance = X0 - X1;
	double Y2Distance = Y0 - Y1;
	double LengthOfLine = Math.Sqrt(X2Distance * X2Distance + Y2Distance * Y2Distance);

	if (Math.Abs(Bulge) * LengthOfLine < Globals.ArcCleanupTolerance)
	  Element.Add(new DLine3D(X1, Y1, Z1, X0, Y0, Z0));
	else
	  Element.Add(new DArc3D(new CydeDor.DPoint2D(X1, Y1), new CydeDor.DPoint2D(X0, Y0), Bulge, Z0));
      }

      if (IsRotated)
	Element = computeRotatedPolyElements(Element, AV, BV, CV);

      if (Globals.Force2DImport)
      {
	foreach (var _Element in Element)
	{
	  _Element.Z1 = 0;
	  _Element.Z2 = 0;
	}
      }

      if (closedShape)
      {
	ClosedShape shape = new ClosedShape(Element);
	shape.Layer = layerName;
	this.m_pdataSet.Add(shape);
      }
      else
      {
	foreach (DSegment2D segment in Element)
	{
	  PointElements.Add(new KeyValuePair<DSegment2D, string>(segment, layerName));
	}
      }
    }
    /// <summary>
    /// Maps segments from object to world coordinates. With CleanUpTolerance 0 it returns
    /// duplicates without mapping; otherwise every segment comes back as straight lines.
    /// </summary>
    private IList<DSegment2D> computeRotatedPolyElements(IList<DSegment2D> dArcs, CydeDor.Vector3D AV, CydeDor.Vector3D BV, CydeDor.Vector3D CV)
    {
      if (Globals.CleanUpTolerance == 0)
	return DSegment2D.Duplicate(dArcs);
      else
      {
	var dArcsArrayList = new List<DSegment2D>();

	foreach (var segment in dArcs)
	{
	  DArc2D a = segment as DArc2D;
	  if (a != null)
	  {
	    // Chord angle for which the arc deviates from its chords by a fifth of the cleanup
	    // tolerance; the angle walks from the start in the arc's own direction.
	    double step = 2 * Math.Acos(1 - Globals.CleanUpTolerance / a.Radius / 5.0);
	    List<double> list = new List<double>();
	    List<double> list2 = new List<double>();
	    var startAngle = a.StartAngleInRadians;
	    double includedAngleInRadians = a.IncludedAngleInRadians;
	    var v = a.Centre.ToVector2D();
	    double radius = a.Radius;
	    for (double angle = 0.0; angle < Math.Abs(includedAngleInRadians); angle += step)
	    {
	      list.Add(v.X + (Math.Cos(startAngle + Math.Sign(includedAngleInRadians) * angle) * radius));
	      list2.Add(v.Y + (Math.Sin(startAngle + Math.Sign(includedAngleInRadians) * angle) * radius));
	    }

	    var endAngle = a.EndAngleInRadians;
	    var endX = v.X + (Math.Cos(endAngle) * radius);
	    var endY = v.Y + (Math.Sin(endAngle) * radius);
	    // The exact end point is appended unless the last sampled point already equals it.
	    if (endX != list[list.Count - 1] || endY != list2[list2.Count - 1])
	    {
	      list.Add(endX);
	      list2.Add(endY);
	    }

	    // Arc points are mapped as x·AV + y·BV only, without a z term.
	    Vector3D vector = AV.Times(list[0]);
	    var p1 = new DPoint3D(vector.Plus(BV.Times(list2[0])));
	    for (int i = 1; i < list.Count; i++)
	    {
	      Vector3D vector2 = AV.Times(list[i]);
	      var item = new DPoint3D(vector2.Plus(BV.Times(list2[i])));
	      dArcsArrayList.Add(new DLine3D(p1, item));
	      p1 = item;
	    }
	  }
	  else
	  {
	    DPoint3D start = segment.P13D;
	    DPoint3D end = segment.P23D;
	    // Line ends are mapped as x·AV + y·BV + z·CV, the same mapping FillDataSet uses for LINE
	    // entities.
	    Vector3D p11 = AV.Times(start.X).Plus(BV.Times(start.Y)).Plus(CV.Times(start.Z));
	    Vector3D p21 = AV.Times(end.X).Plus(BV.Times(end.Y)).Plus(CV.Times(end.Z));
	    dArcsArrayList.Add(new DLine3D(new DPoint3D(p11), new DPoint3D(p21)));
	  }
	}
	return dArcsArrayList;
      }
    }
    /// <summary>
    /// Delivers an instance of an OldDXF type, either DXFArc or DXFLine, from a Dsegment.
    /// </summary>
    /// <param name="shape">The segment</param>
    /// <param name="layer">The DXF layer to assign, or null</param>
    /// <param name="scale">Factor by which to adjust (divide) the lengths based on the current drawing scale</param>
    /// <returns>DXFArc, DXFLine, or null.</returns>
    private static DXFOutputType GetDXFOutputType(DSegment2D shape, string layer, double scale)
    {
      // Arcs are written counterclockwise: when the included angle is not positive the start and
      // end angles are swapped, while the centre and radius are divided by the scale.
      if (shape is DArc2D)
      {
	DArc2D d = (DArc2D)shape;
	var dxfElement = new DXFArc();
	DPoint2D points = d.Centre;
	dxfElement.setCentreX(points.X / scale);
	dxfElement.setCentreY(points.Y / scale);
	dxfElement.setCentreZ(d.Z1 / scale);
	if (d.IncludedAngleInDegrees > 0)
	{
	  dxfElement.setEndAngle(d.EndAngleInDegrees);
	  dxfElement.setStartAngle(d.StartAngleInDegrees);
	}
	else
	{
	  dxfElement.setEndAngle(d.StartAngleInDegrees);
	  dxfElement.setStartAngle(d.EndAngleInDegrees);
	}
	dxfElement.setRadius(d.Radius / scale);
	if (layer != null)
	  dxfElement.setLayer(layer);
	return dxfElement;
      }
      // Lines keep all three coordinates, each divided by the scale; segment types that are
      // neither arc nor line return null and are skipped by the caller.
      if (shape is DLine2D)
      {
	var dxfElement = new DXFLine();
	DPoint3D p1 = shape.P13D;
	DPoint3D p2 = shape.P23D;

	dxfElement.setX1(p1.X / scale);
	dxfElement.setX2(p2.X / scale);
	dxfElement.setY1(p1.Y / scale);
	dxfElement.setY2(p2.Y / scale);
	dxfElement.setZ1(p1.Z / scale);
	dxfElement.setZ2(p2.Z / scale);

	if (layer != null)
	  dxfElement.setLayer(layer);

	return dxfElement;
      }

      return (null);
    }
    /// <summary>
    /// Builds the X and Y axes for an extrusion direction N. When |x| and |y| are both below
    /// 0.015625 the world Y axis is crossed with N, otherwise the world Z axis. Example: N =
    /// (0,0,-1) gives AV = (-1,0,0) and BV = (0,1,0), so (x,y,z) maps to (-x,y,-z).
    /// </summary>
    private static void computeNewVectors(double xC, double yC, double zC, out Vector3D AV, out Vector3D BV, out Vector3D newExtrusion)
    {
      // N is kept as given, not normalized, so z values mapped through it are also scaled by its
      // length.
      newExtrusion = new Vector3D(xC, yC, zC);

      if (Math.Abs(xC) < 0.015625 && Math.Abs(yC) < 0.015625)
	AV = new Vector3D(0, 1, 0).Cross(newExtrusion).Normalized();
      else
	AV = new Vector3D(0, 0, 1).Cross(newExtrusion).Normalized();

      BV = newExtrusion.Cross(AV).Normalized();
    }
    /// <summary>
    /// Recursive writer: a complex shape writes each of its components; any other shape writes its
    /// own segments on its own layer, and a closed shape then also writes its holes and open
    /// contours.
    /// </summary>
    private static void OutputShapeToDXF(StreamWriter output, ArtDataSet.Entity shape, double scale)
    {
      var complexShape = shape as IComplexShape;
      ArtDataSet.Entity shape1;
      ArtDataSet.ClosedShape closedShape;
      if (complexShape != null)
      {
	foreach (var comp in complexShape.ComponentShapes)
	{
	  shape1 = comp;
	  OutputShapeToDXF(output, shape1, scale);
	}
      }
      else
      {
	foreach (var comp in shape.Segments)
	{
	  OldDXF.DXFOutputType dxfType = GetDXFOutputType(comp, shape.Layer, scale);
	  if (dxfType != null)
	    output.Write(dxfType.getDXF());
	}
	closedShape = shape as ArtDataSet.ClosedShape;
	if (null != closedShape)
	{
	  foreach (var h in closedShape.Holes)
	  {
	    OutputShapeToDXF(output, h, scale);
	  }
	  foreach (var t in closedShape.OpenContours)
	  {
	    OutputShapeToDXF(output, t, scale);
	  }
	}
      }
    }
  }
}
