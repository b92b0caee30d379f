/*
 * Collects the quantity, material and thickness for each DXF/DXT file being imported, along with
 * the automation settings that run after the import. The constructor shows the caller's file
 * dialog at once. The dialog's FileOk handler turns the chosen files, or the rows of a list file
 * read by genProcessFromList, into ListFileDXF entries, and populateTable adds one table row per
 * entry while appending it to listOfFilesToImport. The combo box handlers and the OK handler use a
 * control's table row as the index into that list, so rows and entries must stay in step. OK
 * copies the table back into the entries and rebuilds the imported layers through
 * UpdateMaterialPropertiesFromLayers. FormClosing then checks materials, templates, tools and
 * nesting, and can cancel the close; most check boxes write straight into the shared Globals and
 * Globals_ATP settings.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml;
using System.Linq;
using System.Windows.Forms;
using ArtTouch;
using ArtMessageBox;
using ArtDataSet;
using ArtManagedLibrary;
using KExcel;
using SettingsData;
using Settings = DalveRen.Properties.Settings;
using Size = System.Drawing.Size;
using MaterialLibraryRow = SettingsData.ToolShopDataSet.MaterialLibraryRow;

namespace DalveRen
{
    /// <summary>
    /// Form containing data that must be entered about a DXT/DXF during importation
    /// </summary>
    public class DynQuantityForm : Form
    {
        #region MemberVariables
        /// <summary>
        /// ArtTSDataBase we are setting imported layers for
        /// </summary>
        private ArtTSDataBase inDataBase;

        /// <summary>
        /// List of files to import quantities and special properties for from a DXT list
        /// </summary>
        private List<ListFileDXF> listOfFilesToImport;

        /// <summary>
        /// List of available nesting templates
        /// </summary>
        private List<String> nestingTemplateList;

        /// <summary>
        /// Set to true if currently updating
        /// </summary>
        private bool updating;

        /// <summary>
        /// The file dialog used to choose the files to import.
        /// </summary>
        OpenFileDialogTouch dlg;

        /// <summary>
        /// Set to true for DXT imports, false for DXF imports
        /// </summary>
        private bool fromDXT;

        /// <summary>
        /// The next row of the table to add a file to
        /// </summary>
        private int labelRow;

        /// <summary>
        /// Top of the OK and Cancel buttons while the automation settings are shown
        /// </summary>
        private int smallHeight;

        /// <summary>
        /// Full height of the form
        /// </summary>
        private int completeHeight;

        /// <summary>
        /// The result from the form
        /// </summary>
        public DialogResult openFileResult;

        /// <summary>
        /// A dictionary of ATP automation macros and their names to run after an import.
        /// </summary>
        private static Dictionary<string, string> asMacrosToRun = null;

        /// <summary>
        /// List of units
        /// </summary>
        List<UnitItem> units = new List<UnitItem>();
        #endregion

        /// <summary>
        /// Constructor for the DynQuantityForm, shows the file dialog and fills the table with the chosen files
        /// </summary>
        public DynQuantityForm(OpenFileDialogTouch dlg, List<ListFileDXF> settings, ArtTSDataBase dataset, bool import)
        {
            // The caller's list is kept by reference and populateTable appends to it, so the
            // caller sees the chosen files through its own list as well as through
            // DxfImportSettings.
            listOfFilesToImport = settings;

            fromDXT = import;

            inDataBase = dataset;

            // InitializeComponent must run before the two sizes below are read, because
            // completeHeight and smallHeight come from the designed layout and are reused by
            // enableATPCheckBox_CheckedChanged to place the buttons and resize the form.
            InitializeComponent();

            completeHeight = this.Height;
            smallHeight = okButton.Top;

            // Read here for UpdateNestingTemplate, which fills the nesting combo box during Load;
            // settingsButton_Click re-reads the list after the nesting template dialog returns.
            nestingTemplateList = SettingsData.Globals_ATP.ReadNestingSettings();

            // With automation enabled the form sizes itself to its contents, which include the
            // automation panel; otherwise it keeps a fixed height.
            if (SettingsData.Globals_ATP.EnableATP)
            {
                this.AutoSize = true;
            }
            else
            {
                this.AutoSize = false;
            }

            // The designer starts this box checked and its CheckedChanged handler is already
            // wired, so the handler runs here only when the stored setting is false, hiding the
            // automation panel and shrinking the form.
            enableATPCheckBox.Checked = SettingsData.Globals_ATP.EnableATP;

            #region #### Events & Handlers ####

            #region ##  Buttons  ##

            this.dlg = dlg;

            // Several files may be picked, but the FileOk handler accepts more than one file only
            // while filter index 2 is selected.
            this.dlg.Multiselect = true;
            
            // Get the resulting value of the OpenFileDialog
            dlg.FileOk += new CancelEventHandler((a, e) =>
            {
				// FileOk runs before the dialog closes, so setting e.Cancel below keeps the dialog
				// open for another choice instead of returning to the caller.
				OpenFileDialogTouch openFileDlg = (OpenFileDialogTouch)a;

				bool useListDXF = false;

				List<ListFileDXF> processList = new List<ListFileDXF>();

				// Filter index 4 marks the chosen files as list files, whose contents are read
				// through genProcessFromList instead of being imported directly.
				if (openFileDlg.FilterIndex == 4)
				{
					useListDXF = true;
				}
				
				// With any filter other than index 2, choosing several files shows an error naming
				// the DXT or DXF distribution type, depending on fromDXT, and keeps the dialog
				// open.
				if (openFileDlg.FilterIndex != 2 && openFileDlg.FileNames.Length > 1)
				{
					String dxtString = fromDXT ? Constants.XDXTDistribute : Constants.XDXFDistribute;

					MessageBoxEx.Show(String.Format(Constants.XOnlyOneDistributionPerList, dxtString), Constants.XImportErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.None);

					e.Cancel = true;

					return;
				}

				// Filter indices other than 2 and 4 add no rows.
				if (openFileDlg.FilterIndex == 2 || openFileDlg.FilterIndex == 4)
				{
					String[] results = openFileDlg.FileNames;

					if (useListDXF)
					{
						// On this path useListDXF is always true, so every entry built from a list
						// is created with its DXT flag set.
						processList = genProcessFromList(results, useListDXF);
					}
					else
					{
						// Files chosen directly each get one entry with quantity 1; their material
						// and thickness are filled in by the row's drop-downs.
						foreach (String file in results)
						{
							processList.Add(new ListFileDXF(file, 1));
						}
					}

					// populateTable removes the entries that the layer parser reports, builds a
					// row for each remaining entry and appends it to listOfFilesToImport,
					// continuing after any rows already shown.
					populateTable(ref processList);
				}
            });

			// Execute the OpenFileDialog
			openFileResult = dlg.ShowDialog(Form.ActiveForm);
			
			#endregion
            #endregion
        }

		#region Properties
		/// <summary>
		/// This is the returned list of Quantity data
		/// </summary>
		public List<ListFileDXF> DxfImportSettings
		{
			get
			{
				// Returns the same list instance that was passed to the constructor, now holding
				// the rows added by populateTable and any changes made in the table.
				return listOfFilesToImport;
			}
		}
		#endregion

        #region Local Functions

		#region File Handling
		/// <summary>
		/// Handles reading of file DXF lists, can read XML, Excel, and CSV formated lists
		/// </summary>
		/// <param name="files">List of files to open</param>
		/// <param name="fromDXT">Is the list originating from a DXT file?</param>
		/// <returns>List of ListFileDXF files representing the files in the given list.</returns>
		public List<ListFileDXF> genProcessFromList(String[] files, bool fromDXT)
		{
			// Entries from all list files are gathered first and then filtered in a second pass,
			// so properties are parsed and missing files culled in one place whatever the list
			// format.
			List<ListFileDXF> ret = new List<ListFileDXF>();

			foreach (String file in files)
			{
				// The list file's directory, ending in a forward slash, is put in front of any
				// file name in the list that contains neither kind of slash, so bare names refer
				// to files next to the list.
				String directory = Path.GetDirectoryName(file) + Constants.forwardslash;

				// The extension is upper-cased so the switch can match the constants whatever its
				// case; files with any other extension add nothing.
				String extension = Path.GetExtension(file).ToUpper();

				switch (extension)
				{
					case Constants.XDot.xmlExt:
					{
						XmlDocument xDoc = new XmlDocument();
						// With no resolver, loading does not fetch external resources such as DTDs
						// that the document refers to.
						xDoc.XmlResolver = null;
						xDoc.Load(file);

						// Each Layer element becomes one entry. Every child element must hold both
						// a name element and a value element, because the XmlNode indexer returns
						// null when one is missing.
						XmlNodeList layerNodes = xDoc.GetElementsByTagName(Constants.Layer);

						foreach (XmlNode layerNode in layerNodes)
						{
							ListFileDXF layerSetup = new ListFileDXF(fromDXT);

							foreach (XmlNode property in layerNode)
							{
								// The filename property sets the entry's path. Every other
								// property name is upper-cased and stored, so the parsing pass
								// below can compare it with the upper-case constants.
								if (property[Constants.XName].InnerText.ToUpper() == Constants.Filename)
								{
									layerSetup.FileName = property[Constants.XValue].InnerText;

									if (!layerSetup.FileName.Contains(Constants.forwardslash) && !layerSetup.FileName.Contains(Constants.XDot.backslash))
									{
										layerSetup.FileName = directory + layerSetup.FileName;
									}
								}
								else
								{
									layerSetup.AddProperty(property[Constants.XName].InnerText.ToUpper(), property[Constants.XValue].InnerText);
								}
							}

							ret.Add(layerSetup);
						}

						break;
					}
					case Constants.XDot.xls:
					case Constants.XDot.xlsm:
					case Constants.XDot.xlsx:
					{
						IWorkbook workbook = null;

						// Only .xlsx uses the 2007 reader; .xls and .xlsm both go through the BIFF
						// reader.
						if (extension == Constants.XDot.xlsx)
						{
							workbook = WorkbookFactory.GetExcel2007Reader(file);
						}
						else
						{
							workbook = WorkbookFactory.GetExcelBIFFReader(file);
						}

						// Only the first worksheet is read; any other sheets are ignored.
						IWorksheet worksheet = workbook.Worksheets.GetWorksheetByIndex(0);

						List<String> listings = new List<String>();

						// Search through the entries to find the first row with more than 1 cells and use it as the Key
						uint keyrows = worksheet.FirstRow;
						// Header cells are read from FirstCol until the first empty cell, each row
						// into a cleared list; the search stops once more than one key has been
						// collected, and keyrows is left on that row.
						for (keyrows = worksheet.FirstRow; keyrows <= worksheet.LastRow; keyrows++)
						{
							IRow currRow = worksheet.Rows.GetRow(keyrows);
							listings.Clear();

							for (uint cols = worksheet.FirstCol; cols <= worksheet.LastCol; cols++)
							{
								ICell currCell = currRow.GetCell(cols);

								if (currCell == null)
								{ // Immediate break out if there is no more entries in the row

									break;
								}
								else
								{
									String currValue = currCell.GetFormattedValue();

									if (String.IsNullOrEmpty(currValue))
									{ // Break out if there is no more entries in the row

										break;
									}
									else
									{
										// Header names are upper-cased so they match the
										// upper-case constants used when the values are sorted
										// into fields.
										listings.Add(currValue.ToUpper());
									}
								}
							}

							// Once enough columns are found to have data, stop
							if (listings.Count > 1)
							{
								break;
							}
						}

						// Data starts on the row after the header. For example, if row 0 holds
						// only a title and row 1 holds three names, the search stops at row 1 and
						// entries come from row 2 onward. If no row has two or more names, keyrows
						// ends past LastRow and no entries are read.
						for (uint rows = keyrows + 1; rows <= worksheet.LastRow; rows++)
						{
							// Reading stops at the first missing row or the first row whose first
							// cell is empty, so a blank row ends the list even if more data
							// follows.
							IRow currRow = worksheet.Rows.GetRow(rows);
							if (currRow == null)
							{
								break;
							}

							ICell currCell = currRow.GetCell(worksheet.FirstCol);
							if ((currCell == null) || string.IsNullOrEmpty(currCell.GetFormattedValue()))
							{
								break;
							}

							ListFileDXF layerSetup = new ListFileDXF(fromDXT);

							// Columns beyond the number of header names are ignored; cols -
							// FirstCol turns each column into an index into the header list.
							for (uint cols = worksheet.FirstCol; cols <= worksheet.LastCol && cols < listings.Count + worksheet.FirstCol; cols++)
							{
								ICell cell = currRow.GetCell(cols);
								
								if (cell != null)
								{
									String currKey = listings[(int)(cols - worksheet.FirstCol)].ToUpper();

									String currValue = cell.GetFormattedValue();

									if (currKey == Constants.Filename)
									{
										// File names from spreadsheets and CSV files are
										// upper-cased, while names from XML keep their case.
										layerSetup.FileName = currValue.ToUpper();

										if (!layerSetup.FileName.Contains(Constants.forwardslash) && !layerSetup.FileName.Contains(Constants.XDot.backslash))
										{
											layerSetup.FileName = directory + layerSetup.FileName;
										}
									}
									else
									{
										layerSetup.AddProperty(currKey, currValue);
									}
								}
							}

							ret.Add(layerSetup);
						}

						break;
					}
					case Constants.XDot.csv:
					{
						// readFile returns one list per non-empty line. The first line supplies
						// the keys and each later line is one entry, so a file with fewer than two
						// lines adds nothing.
						List<List<String>> listSheets = readFile(file);

						if (listSheets.Count >= 2)
						{
							for (int i = 1; i < listSheets.Count; i++)
							{
								List<String> listings = listSheets[i];

								ListFileDXF layerSetup = new ListFileDXF(fromDXT);

								for (int j = 0; j < listings.Count && j < listSheets[0].Count; j++)
								{
									// Values are matched to keys by position; values beyond the
									// header are ignored.
									String currKey = listSheets[0][j].ToUpper();
									String currValue = listings[j];

									if (currKey == Constants.Filename)
									{
										layerSetup.FileName = currValue.ToUpper();

										if (!layerSetup.FileName.Contains(Constants.forwardslash) && !layerSetup.FileName.Contains(Constants.XDot.backslash))
										{
											layerSetup.FileName = directory + layerSetup.FileName;
										}
									}
									else
									{
										layerSetup.AddProperty(currKey, currValue);
									}
								}

								ret.Add(layerSetup);
							}
						}
						break;
					}
				}
			}

			// The second pass turns the known properties into typed fields and keeps only entries
			// whose file can be found.
			List<ListFileDXF> validFiles = new List<ListFileDXF>();

			foreach (ListFileDXF dxf in ret)
			{
				// Property keys were upper-cased when stored, so they are compared with the
				// constants directly.
				foreach (KeyValuePair<String, String> property in dxf.Properties)
				{
					if (property.Key == Constants.XQty)
					{ // Check Quantity
						double qty;
						// The quantity is parsed as a double and truncated, so 2.9 becomes 2; text
						// that does not parse leaves the entry's quantity unchanged.
						if (Double.TryParse(property.Value, out qty))
						{
							dxf.Quantity = (int)qty;
						}
					}
					else if (property.Key == Constants.XMaterial)
					{ // Check Material
						dxf.Material = property.Value.ToUpper();
					}
					else if (property.Key == Constants.Thickness)
					{ // Check Thickness
						double thickness;
						// A thickness that does not parse leaves the entry's thickness unchanged.
						if (Double.TryParse(property.Value, out thickness))
						{
							dxf.Thickness = thickness;
						}
					}
				}

				// An entry with no file name or a missing file is dropped, unless the default list
				// file setting is on and that default file exists. In that case the entry keeps
				// its properties but points at the default file.
				if (String.IsNullOrEmpty(dxf.FileName) || !File.Exists(dxf.FileName))
				{ // Cull skipped entries
					if (!Settings.Default.UseDefaultListFileDXF || !File.Exists(Settings.Default.DefaultListFileDXF))
					{
						continue;
					}
					else
					{
						dxf.FileName = Settings.Default.DefaultListFileDXF; // Add the default
					}
				}

				validFiles.Add(dxf);
			}

			return validFiles;
		}

		/// <summary>
		/// Reads a comma separated file into a list of rows of values
		/// </summary>
		/// <param name="fileName">The file to read</param>
		/// <returns>The rows of the file, each as a list of values</returns>
		private List<List<String>> readFile(String fileName)
		{
			// Splits each non-empty line on commas outside quotes. An exception while reading is
			// shown in a message box, and the rows read up to that point are still returned.
			List<List<String>> ret = new List<List<String>>();

			try
			{
				using (StreamReader reader = new StreamReader(fileName))
				{
					String line;

					while ((line = reader.ReadLine()) != null)
					{
						// Empty lines are skipped, so they never produce an empty row or an empty
						// entry.
						if (line.Length > 0)
						{
							List<String> values = new List<String>();

							StringBuilder currValue = new StringBuilder(line.Length);

							bool inQuotes = false;

							for (int i = 0; i < line.Length; i++)
							{
								char currChar = line[i];

								if (currChar == '"')
								{
									// A quote opens or closes quoting when the value so far is
									// empty, when it ends the line, or when a comma follows it,
									// and it is not kept. Example: "a,b",c gives the values a,b
									// and c, because the inner comma falls inside quotes.
									if (currValue.Length == 0 || i + 1 >= line.Length || line[i + 1] == ',')
									{ // Opening or closing quote
										inQuotes = !inQuotes;
										continue;
									}

									// A doubled quote inside a value keeps one quote and skips the
									// other, so "" becomes "; a single quote anywhere else in a
									// value is kept as it is.
									if (line[i + 1] == '"')
									{ // Escaped quote
										i++;
									}
								}
								else if (currChar == ',' && !inQuotes)
								{
									values.Add(currValue.ToString());
									currValue = new StringBuilder(line.Length);
									continue;
								}

								currValue.Append(currChar);
							}

							// The last value has no comma after it, so it is added once the line
							// ends; a line ending in a comma therefore gets an empty last value.
							values.Add(currValue.ToString());

							ret.Add(values);
						}
					}
				}
			}
			catch (Exception ex)
			{
				MessageBoxEx.Show(ex.Message);
			}

			return ret;
		}
		#endregion

        #region Generate form sections
        /// <summary>
        /// This function populates the grid that will change the quantities of parts
        /// </summary>
		/// <param name="allListDXFs">The list of ListFileDXFs to add to the table</param>
        private void populateTable(ref List<ListFileDXF> allListDXFs)
        {
			// A null or empty list adds no rows.
			if (allListDXFs != null && allListDXFs.Count > 0)
        	{
				List<int> layerIndices = new List<int>();

				// The parser receives the list by reference and reports indices in layerIndices.
				// Each index is matched to an entry with findListFileDXF, and that entry is
				// removed before any rows are built.
				DXFParserManaged.GetDXFLayers(ref allListDXFs, ref layerIndices);

				foreach (int currIndex in layerIndices)
				{ // Remove empty layers with no users
					ListFileDXF layDXF = ListFileDXF.findListFileDXF(allListDXFs, currIndex);

					if (layDXF != null)
					{
						allListDXFs.Remove(layDXF);
					}
				}

				// Names from the material library and from the worksheet materials are merged in a
				// HashSet, so a name found in both sources appears once in every drop-down.
				HashSet<String> materialNames = new HashSet<String>();

				foreach (MaterialLibraryRow libRow in MaterialLibrary.GetRows())
				{
					if (libRow != null)
					{
						materialNames.Add(libRow.MaterialName);
					}
				}

				foreach (Material wsMat in Globals.WorksheetManager.GetWorkSheetMaterials())
				{
					if (wsMat != null)
					{
						materialNames.Add(wsMat.Name);
					}
				}

				foreach (ListFileDXF listFile in allListDXFs)
				{
					// NumericUpDown throws when Value is set outside its range, so an entry's
					// quantity must lie between 0 and 100000 here.
					NumericUpDown quantBox = new NumericUpDown();
					quantBox.Maximum = new decimal(100000);
					quantBox.Value = listFile.Quantity;
					quantBox.Dock = DockStyle.Fill;

					Label fileName = new Label();
					fileName.Text = listFile.FileName;
					// With mnemonics off, an ampersand in a path is shown as itself instead of
					// turning into an access key.
					fileName.UseMnemonic = false;
					fileName.Dock = DockStyle.Fill;
					fileName.Margin = new Padding(2);

					ComboBox matL = new ComboBox();
					matL.Dock = DockStyle.Fill;
					matL.Margin = new Padding(2);
					matL.DropDownStyle = ComboBoxStyle.DropDownList;
					// The handlers are attached before GenerateDataGridComboBoxes runs; that
					// method detaches both while it sets the first selections, so building the row
					// does not trigger them.
					matL.SelectedIndexChanged += matL_SelectedIndexChanged;

					matL.Items.Clear();
					foreach (String name in materialNames)
					{
						matL.Items.Add(name);
					}

					ComboBox thickL = new ComboBox();
					thickL.Dock = DockStyle.Fill;
					thickL.Margin = new Padding(2);
					thickL.DropDownStyle = ComboBoxStyle.DropDownList;
					thickL.SelectedIndexChanged += thickL_SelectedIndexChanged;

					GenerateDataGridComboBoxes(matL, null, thickL, null, listFile);

					// The columns are fixed: 0 holds the quantity, 1 the file name, 2 the material
					// and 3 the thickness. The combo box handlers and okButton_Click find partner
					// controls and list entries through these column and row numbers.
					imageTable.Controls.Add(quantBox, 0, labelRow);
					imageTable.SetColumnSpan(quantBox, 1);

					imageTable.Controls.Add(fileName, 1, labelRow);
					imageTable.SetRowSpan(fileName, 1);

					imageTable.Controls.Add(matL, 2, labelRow);
					imageTable.SetRowSpan(matL, 1);

					imageTable.Controls.Add(thickL, 3, labelRow);
					imageTable.SetRowSpan(thickL, 1);

					// The handlers read listOfFilesToImport[row], so each entry is appended in the
					// same order as its row is filled.
					++labelRow;

					// The shown selections are copied into the entry, so it holds what its row
					// displays even if the user never changes anything.
					listFile.Material = matL.SelectedItem.ToString();
					listFile.Thickness = ((ThicknessItem)thickL.SelectedItem).ThicknessValue;

					listOfFilesToImport.Add(listFile);
				}
			}
        }
        #endregion

        #region Combo Box handling
		/// <summary>
		/// Set up the dropdown boxes for their respective modes
		/// </summary>
		/// <param name="matCombo">The material combo box</param>
		/// <param name="materialSelectOverride">The material to select.</param>
		/// <param name="thickCombo">The thickness combo box</param>
		/// <param name="thicknessSelectOverride">The thickness string to select</param>
		/// <param name="dxfFile">The file the combo boxes belong to</param>
		private void GenerateDataGridComboBoxes(ComboBox matCombo, String materialSelectOverride, ComboBox thickCombo, ThicknessItem thicknessSelectOverride, ListFileDXF dxfFile)
		{
			// selectionFromFile records that a DXT entry supplied both a material and a thickness.
			// Those values are then added to the drop-downs further down, even when the library
			// lacks them.
			bool selectionFromFile = false;
			// For a DXT entry with no requested selection, the file's material and thickness are
			// used only as a pair. A material whose thickness is -1 is discarded, and then the
			// worksheet material and its thickness are used instead.
			if (dxfFile.IsFromDXT)
			{ // We can assume the data will be using the selection taken from the file
				if ((materialSelectOverride == null) && (thicknessSelectOverride == null))
				{
					if (dxfFile.Material.Length > 0)
					{
						materialSelectOverride = dxfFile.Material;

						if (dxfFile.Thickness != -1d)
						{
							thicknessSelectOverride = new ThicknessItem(dxfFile.Thickness);

							selectionFromFile = true;
						}
						else
						{
							materialSelectOverride = null;
							thicknessSelectOverride = null;
						}
					}
					else
					{
						materialSelectOverride = null;
						thicknessSelectOverride = null;
					}

					if ((materialSelectOverride == null) && (thicknessSelectOverride == null))
					{
						materialSelectOverride = Globals.GetWorkSheetMaterial().Name;

						thicknessSelectOverride = new ThicknessItem(Globals.GetWorkSheetMaterial().Thickness);
					}
				}
			}

			if (!dxfFile.IsFromDXT)
			{ // We should load everything from the library / worksheet instead of the DXT file data
				// A non-DXT entry returns here when the material library is empty, leaving both
				// drop-downs without a selection.
				if (MaterialLibrary.Count < 1)
				{
					return; // Can't make selections from an empty library
				}

				// With nothing requested, a non-DXT entry starts on the worksheet material and its
				// thickness.
				if ((materialSelectOverride == null) && (thicknessSelectOverride == null))
				{
					materialSelectOverride = Globals.GetWorkSheetMaterial().Name;

					thicknessSelectOverride = new ThicknessItem(Globals.GetWorkSheetMaterial().Thickness);
				}
			}

			// A material box that already has a selection, as it does when a handler calls in,
			// gets its items rebuilt from the current library and worksheet materials.
			if (matCombo.SelectedIndex != -1)
			{ // Adds potential new materials based on prior selection or entry
				HashSet<String> materialNames = new HashSet<String>();

				foreach (MaterialLibraryRow libRow in MaterialLibrary.GetRows())
				{
					if (libRow != null)
					{
						materialNames.Add(libRow.MaterialName);
					}
				}

				foreach (Material wsMat in Globals.WorksheetManager.GetWorkSheetMaterials())
				{
					if (wsMat != null)
					{
						materialNames.Add(wsMat.Name);
					}
				}

				matCombo.Items.Clear();
				foreach (String name in materialNames)
				{
					matCombo.Items.Add(name);
				}
			}

			bool useMatCombo = true;
			bool needZero = true;

			thickCombo.Items.Clear();
			// If no material was requested, the first item supplies the thickness list.
			// useMatCombo is then cleared, so the first thickness is selected below.
			if ((materialSelectOverride == null) && (matCombo.Items.Count > 0))
			{
				useMatCombo = false;
				materialSelectOverride = matCombo.Items[0].ToString();
			}

			// Each library row for the material adds one thickness, and a thickness whose text
			// FindString already finds is skipped. When no thickness was requested, the first
			// row's value is taken and needZero is cleared, which makes the first item the
			// selection below.
			foreach (MaterialLibraryRow mat in MaterialLibrary.GetRows(materialSelectOverride))
			{
				ThicknessItem thickNess = new ThicknessItem(mat.MaterialThickness);

				if (thicknessSelectOverride == null)
				{
					needZero = false;
					thicknessSelectOverride = thickNess;
				}

				if (thickCombo.FindString(thickNess.ToString()) < 0)
				{
					thickCombo.Items.Add(thickNess);
				}
			}

			// A DXT entry's own material and thickness are added when missing, so the values read
			// from the file can still be selected.
			if (dxfFile.IsFromDXT)
			{
				if (selectionFromFile)
				{
					if (!matCombo.Items.Contains(dxfFile.Material))
					{
						matCombo.Items.Add(dxfFile.Material);
					}

					ThicknessItem dxtFileThickness = new ThicknessItem(dxfFile.Thickness);

					if (thickCombo.FindString(dxtFileThickness.ToString()) < 0)
					{
						thickCombo.Items.Add(dxtFileThickness);
					}
				}
			}

			// Both handlers are detached while the selections are set, because setting
			// SelectedIndex raises SelectedIndexChanged and both handlers call back into this
			// method.
			matCombo.SelectedIndexChanged -= matL_SelectedIndexChanged;
			thickCombo.SelectedIndexChanged -= thickL_SelectedIndexChanged;

			// IndexOf gives -1 when the requested material is not among the items, which leaves
			// the material box with no selection.
			matCombo.SelectedIndex = (materialSelectOverride != null) ? matCombo.Items.IndexOf(materialSelectOverride) : ((matCombo.Items.Count > 0) ? 0 : -1);

			if (useMatCombo)
			{
				// A requested thickness is selected only when it came from the caller or the file,
				// and FindString finds it in the box. Otherwise the first thickness is selected,
				// as long as there is one.
				if (needZero && (thicknessSelectOverride != null) && (thickCombo.FindString(thicknessSelectOverride.ThicknessString) >= 0))
				{
					thickCombo.SelectedIndex = thickCombo.FindString(thicknessSelectOverride.ThicknessString);
				}
				else if (thickCombo.Items.Count > 0)
				{
					thickCombo.SelectedIndex = 0;
				}
			}
			else if (thickCombo.Items.Count > 0)
			{
				thickCombo.SelectedIndex = 0;
			}

			matCombo.SelectedIndexChanged += matL_SelectedIndexChanged;
			thickCombo.SelectedIndexChanged += thickL_SelectedIndexChanged;
		}

        /// <summary>
        /// This function handles detecting changes to variables for combo boxes, when one of the combo boxes changes, update the others and the hashtable
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">Arguments</param>
        void matL_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The thickness box sits one column to the right in the same row, and that row number
            // is also the index of the entry in listOfFilesToImport.
            ComboBox changedBox = (ComboBox)sender;

            TableLayoutPanelCellPosition cell = imageTable.GetCellPosition(changedBox);

            ComboBox otherbox = (ComboBox)imageTable.GetControlFromPosition(cell.Column + 1, cell.Row);

            String changedSelection = changedBox.SelectedItem.ToString();

			// Passing the new material with no thickness makes GenerateDataGridComboBoxes rebuild
			// the thickness list for that material and select its first entry.
			GenerateDataGridComboBoxes(changedBox, changedSelection, otherbox, null, listOfFilesToImport[cell.Row]);

			// The thickness is written back only if the box ended with a selection; a material
			// with no library rows leaves the entry's previous thickness.
			ThicknessItem otherboxItem = otherbox.SelectedItem as ThicknessItem;

			listOfFilesToImport[cell.Row].Material = changedSelection;
			if (otherboxItem != null)
			{
				listOfFilesToImport[cell.Row].Thickness = otherboxItem.ThicknessValue;
			}
        }

        /// <summary>
        /// This function handles detecting changes to variables for combo boxes, when one of the combo boxes changes, update the others and the hashtable
        /// </summary>
        /// <param name="sender">The sender object</param>
        /// <param name="e">Arguments</param>
        void thickL_SelectedIndexChanged(object sender, EventArgs e)
        {
			ComboBox changedBox = (ComboBox)sender;

			TableLayoutPanelCellPosition cell = imageTable.GetCellPosition(changedBox);

            // The material box sits one column to the left. Its current material and the newly
            // chosen thickness are passed in, so the thickness stays selected after the lists are
            // rebuilt.
            ComboBox otherbox = (ComboBox)imageTable.GetControlFromPosition(cell.Column - 1, cell.Row);

			String changedSelection = otherbox.SelectedItem.ToString();

			ThicknessItem changedBoxIt = changedBox.SelectedItem as ThicknessItem;

			GenerateDataGridComboBoxes(otherbox, changedSelection, changedBox, changedBoxIt, listOfFilesToImport[cell.Row]);

			listOfFilesToImport[cell.Row].Material = changedSelection;
			listOfFilesToImport[cell.Row].Thickness = changedBoxIt.ThicknessValue;
		}
        #endregion

        #region Events
        /// <summary>
        /// Handles the OK button: stores the table values, updates the imported layers and adds missing layers to the layer library
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            // updating tells DynQuantityForm_FormClosing to run its checks; the Cancel handler
            // clears it, so closing through Cancel skips them.
            updating = true;

            // Each control's row indexes listOfFilesToImport. Column 0 supplies the quantity,
            // column 2 the material and column 3 the thickness, and the file name labels in column
            // 1 are passed over.
            foreach (Control control in imageTable.Controls)
            {
				int rowIt = imageTable.GetRow(control);

				if (imageTable.GetRow(control) == rowIt)
				{
					if (imageTable.GetColumn(control) == 0)
					{
						if ((typeof(NumericUpDown).IsInstanceOfType(control)))
						{
							NumericUpDown changedBox = (NumericUpDown)control;

							listOfFilesToImport[rowIt].Quantity = decimal.ToInt32(changedBox.Value);
						}
					}

					if ((typeof(ComboBox).IsInstanceOfType(control)) && (imageTable.GetColumn(control) == 2))
					{
						ComboBox comboBox = (ComboBox)control;

						listOfFilesToImport[rowIt].Material = comboBox.SelectedItem.ToString();
					}

					if ((typeof(ComboBox).IsInstanceOfType(control)) && (imageTable.GetColumn(control) == 3))
					{
						ComboBox comboBox = (ComboBox)control;

						// An empty thickness box leaves the entry's thickness as it was.
						if (comboBox.SelectedItem != null)
						{
							listOfFilesToImport[rowIt].Thickness = ((ThicknessItem)comboBox.SelectedItem).ThicknessValue;
						}
					}
				}

			}

			// Layers are rebuilt from the updated entries before the library is checked, so the
			// checks below see the materials and thicknesses just read from the table.
			UpdateMaterialPropertiesFromLayers();

			if (inDataBase.LayersImported != null)
			{
				foreach (Layer layer in inDataBase.LayersImported)
				{
					if (layer.Import)
					{
						// An imported layer with no library row for its name, material and
						// thickness is added as a new imported row that copies the layer's flags
						// and template. Later imports then find it in the first lookup of
						// UpdateMaterialPropertiesFromLayers.
						SettingsData.ToolShopDataSet.LayerLibraryRow layerRow = inDataBase.LayersLibrary.DataSetFind(layer.Name, layer.Material, layer.Thickness);

						if (layerRow == null)
						{ // Add the imported layer to the layer library
							layerRow = inDataBase.LayersLibrary.DataSetAdd(new Layer(layer.Name, LayerType.Imported));
							layerRow.Material = layer.Material;
							layerRow.Thickness = layer.Thickness;
							layerRow.ToolpathingTemplate = layer.ToolpathingTemplate != null ? new String(layer.ToolpathingTemplate.ToCharArray()) : String.Empty;
							layerRow.Visible = layer.Visible;
							layerRow.Locked = layer.Locked;
							layerRow.InvertShapes = layer.InvertShapes;
							layerRow.Import = layer.Import;
							layerRow.Hierarchy = layer.Hierarchy;
						}
					}
				}
			}

			// Settings are saved before Close raises FormClosing, whose checks can still cancel
			// the close and keep the form open.
			Settings.Default.Save();
            this.Close();
        }

        /// <summary>
        /// This function handles the Cancel button, when pressed, close the form
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Clearing updating makes DynQuantityForm_FormClosing skip its checks; the button's
            // DialogResult closes the form.
            updating = false;
        }

		/// <summary>
		/// Updates the imported layers and shows the layer manager
		/// </summary>
		private void materialDefaultButton_Click(object sender, EventArgs e)
		{
			// Imported layers are rebuilt first, so the layer manager opens with the materials and
			// thicknesses currently held in listOfFilesToImport.
			UpdateMaterialPropertiesFromLayers();

			Globals.ShowLayerManager(true);
		}

		/// <summary>
		/// Shows or hides the automation settings
		/// </summary>
		private void enableATPCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			CheckBox box = (CheckBox)sender;

			// The setting is written straight to Globals_ATP, so it takes effect whether or not
			// the form is later accepted.
			Globals_ATP.EnableATP = box.Checked;

			automationPanel.Visible = box.Checked;

			ignoreLayersCheckBox.Enabled = !box.Checked;

			if (automationPanel.Visible)
			{
				// While the panel is shown, the buttons go back to their designed top and the form
				// sizes itself to its contents.
				okButton.Top = smallHeight;
				okButton.Anchor = AnchorStyles.Top;
				cancelButton.Top = smallHeight;
				cancelButton.Anchor = AnchorStyles.Top;

				this.AutoSize = true;
				this.PerformAutoScale();

				// With automation on, this always unchecks ignoring layers. Its handler then sets
				// Globals.IgnoreLayersOnImport to false and enables the Layer Manager button.
				ignoreLayersCheckBox.Checked = !box.Checked;

				return;
			}

			this.AutoSize = false;

			okButton.Anchor = AnchorStyles.None;
			cancelButton.Anchor = AnchorStyles.None;

			// While hidden, the form shrinks to 70% of its designed height and each button sits
			// half its height below componentsPanel. For example, a 23-pixel button gives 11, so
			// with the designed panel at 13 and 290 high the top is 314.
			this.Height = (int)(completeHeight * 0.7f);

			okButton.Top = componentsPanel.Top + componentsPanel.Height + (int)(okButton.Height / 2f);
			cancelButton.Top = componentsPanel.Top + componentsPanel.Height + (int)(cancelButton.Height / 2f);
		}

		private void ignoreLayersCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			CheckBox box = (CheckBox)sender;

			// Ignoring layers disables the Layer Manager button and sets the global import option
			// at once.
			materialDefaultButton.Enabled = !box.Checked;

			Globals.IgnoreLayersOnImport = box.Checked;
		}

		private void nestCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			CheckBox box = (CheckBox)sender;

			// The nesting template can only be chosen while nesting is on.
			nestingTemplateComboBox.Enabled = box.Checked;

			Globals_ATP.Nest = box.Checked;
		}

		private void cutOrderCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			CheckBox box = (CheckBox)sender;

			// The cut order mode can only be chosen while cut ordering is on.
			cutOrderComboBox.Enabled = box.Checked;

			Globals_ATP.CutOrder = box.Checked;
		}

		private void moveStartpointsCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			CheckBox box = (CheckBox)sender;

			// The start point mode can only be chosen while moving start points is on.
			moveStartPointsModeComboBox.Enabled = box.Checked;

			Globals_ATP.MoveStartPoints = box.Checked;
		}

		/// <summary>
		/// Enables the toolpath dependent settings when toolpathing is turned on
		/// </summary>
		private void toolpathCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			CheckBox box = (CheckBox)sender;

			if (box.Checked)
			{
				// Turning toolpathing on re-enables the dependent options and restores each one
				// from its stored Globals_ATP value.
				cutOrderCheckBox.Enabled = true;
				cutOrderCheckBox.Checked = Globals_ATP.CutOrder;
				cutOrderComboBox.Enabled = cutOrderCheckBox.Checked;
				cutOrderComboBox.SelectedItem = Globals_ATP.CutOrderMode;

				moveStartpointsCheckBox.Enabled = true;
				moveStartpointsCheckBox.Checked = Globals_ATP.MoveStartPoints;
				moveStartPointsModeComboBox.Enabled = moveStartpointsCheckBox.Checked;
				moveStartPointsModeComboBox.SelectedItem = Globals_ATP.MoveStartPointsMode;

				outputNCFileCheckBox.Enabled = true;
				outputNCFileCheckBox.Checked = Globals_ATP.OutputNC;
			}
			else
			{
				// Turning it off unchecks and disables the dependent options with their handlers
				// detached. The stored CutOrder, MoveStartPoints and OutputNC values therefore
				// survive and come back when toolpathing is turned on again.
				toolpathCheckBox.CheckedChanged -= toolpathCheckBox_CheckedChanged;
				nestCheckBox.CheckedChanged -= nestCheckBox_CheckedChanged;
				cutOrderCheckBox.CheckedChanged -= cutOrderCheckBox_CheckedChanged;
				moveStartpointsCheckBox.CheckedChanged -= moveStartpointsCheckBox_CheckedChanged;
				outputNCFileCheckBox.CheckedChanged -= outputNCFileCheckBox_CheckedChanged;
				moveStartPointsModeComboBox.SelectedIndexChanged -= moveStartPointsModeComboBox_SelectedIndexChanged;
				cutOrderComboBox.SelectedIndexChanged -= cutOrderComboBox_SelectedIndexChanged;
				nestingTemplateComboBox.SelectedIndexChanged -= nestingTemplateComboBox_SelectedIndexChanged;

				cutOrderCheckBox.Checked = false;
				cutOrderCheckBox.Enabled = false;
				cutOrderComboBox.Enabled = cutOrderCheckBox.Checked;
				cutOrderComboBox.SelectedItem = Globals_ATP.CutOrderMode;

				moveStartpointsCheckBox.Checked = false;
				moveStartpointsCheckBox.Enabled = false;
				moveStartPointsModeComboBox.Enabled = moveStartpointsCheckBox.Checked;
				moveStartPointsModeComboBox.SelectedItem = Globals_ATP.MoveStartPointsMode;

				outputNCFileCheckBox.Checked = false;
				outputNCFileCheckBox.Enabled = false;

				toolpathCheckBox.CheckedChanged += toolpathCheckBox_CheckedChanged;
				nestCheckBox.CheckedChanged += nestCheckBox_CheckedChanged;
				cutOrderCheckBox.CheckedChanged += cutOrderCheckBox_CheckedChanged;
				moveStartpointsCheckBox.CheckedChanged += moveStartpointsCheckBox_CheckedChanged;
				outputNCFileCheckBox.CheckedChanged += outputNCFileCheckBox_CheckedChanged;
				moveStartPointsModeComboBox.SelectedIndexChanged += moveStartPointsModeComboBox_SelectedIndexChanged;
				cutOrderComboBox.SelectedIndexChanged += cutOrderComboBox_SelectedIndexChanged;
				nestingTemplateComboBox.SelectedIndexChanged += nestingTemplateComboBox_SelectedIndexChanged;
			}

			Globals_ATP.Toolpath = box.Checked;
		}

		private void repositionCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			CheckBox box = (CheckBox)sender;

			// Written straight to Globals, so the choice takes effect at once and the Cancel
			// handler does not undo it.
			Globals.RepositionOnImport = box.Checked;
		}

		private void outputNCFileCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			CheckBox box = (CheckBox)sender;

			Globals_ATP.OutputNC = box.Checked;
		}

		private void groupCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			CheckBox box = (CheckBox)sender;

			Globals_ATP.Group = box.Checked;
		}

		private void nestingTemplateComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			ComboBox box = (ComboBox)sender;

			// The chosen name is stored at once as the nesting template checked in FormClosing and
			// used by automation.
			Globals_ATP.NestingTemplate = box.SelectedItem.ToString();
		}

		private void moveStartPointsModeComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			ComboBox box = (ComboBox)sender;

			Globals_ATP.MoveStartPointsMode = box.SelectedItem.ToString();
		}

		private void cutOrderComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			ComboBox box = (ComboBox)sender;

			Globals_ATP.CutOrderMode = box.SelectedItem.ToString();
		}

		/// <summary>
		/// Loads the settings into the controls and finds the available automation macros
		/// </summary>
		private void DynQuantityForm_Load(object sender, EventArgs e)
		{
			// The unit list is filled from every UnitType value and backs materialSelectCombo
			// below.
			foreach (UnitType unitType in Enum.GetValues(typeof(UnitType)))
			{
				units.Add(new UnitItem(unitType));
			}

			// The handlers are detached while the controls are loaded from the stored settings, so
			// loading does not write those values back. The three combo box handlers are not wired
			// in InitializeComponent and are attached only at the end of this method.
			toolpathCheckBox.CheckedChanged -= toolpathCheckBox_CheckedChanged;
			nestCheckBox.CheckedChanged -= nestCheckBox_CheckedChanged;
			cutOrderCheckBox.CheckedChanged -= cutOrderCheckBox_CheckedChanged;
			moveStartpointsCheckBox.CheckedChanged -= moveStartpointsCheckBox_CheckedChanged;
			outputNCFileCheckBox.CheckedChanged -= outputNCFileCheckBox_CheckedChanged;

			ignoreLayersCheckBox.Checked = Globals.IgnoreLayersOnImport;
			materialDefaultButton.Enabled = !Globals.IgnoreLayersOnImport;

			enableATPCheckBox.Checked = Globals_ATP.EnableATP;

			// With automation on, ignoring layers is forced off. That box's handler is still
			// attached, so Globals.IgnoreLayersOnImport also becomes false.
			if (enableATPCheckBox.Checked)
			{
				ignoreLayersCheckBox.Checked = false;
				ignoreLayersCheckBox.Enabled = false;
			}

			repositionOnImportCheckBox.Checked = Globals.RepositionOnImport;

			toolpathCheckBox.Checked = Globals_ATP.Toolpath;
			groupCheckBox.Checked = Globals_ATP.Group;
			nestCheckBox.Checked = Globals_ATP.Nest;
			nestingTemplateComboBox.Enabled = nestCheckBox.Checked;

			if (toolpathCheckBox.Checked)
			{
				cutOrderCheckBox.Enabled = true;
				cutOrderCheckBox.Checked = Globals_ATP.CutOrder;
				cutOrderComboBox.Enabled = cutOrderCheckBox.Checked;
				cutOrderComboBox.SelectedItem = Globals_ATP.CutOrderMode;

				moveStartpointsCheckBox.Enabled = true;
				moveStartpointsCheckBox.Checked = Globals_ATP.MoveStartPoints;
				moveStartPointsModeComboBox.Enabled = moveStartpointsCheckBox.Checked;
				moveStartPointsModeComboBox.SelectedItem = Globals_ATP.MoveStartPointsMode;

				outputNCFileCheckBox.Enabled = true;
				outputNCFileCheckBox.Checked = Globals_ATP.OutputNC;
			}
			else
			{
				cutOrderCheckBox.Enabled = false;
				cutOrderCheckBox.Checked = false;
				cutOrderComboBox.Enabled = cutOrderCheckBox.Checked;
				cutOrderComboBox.SelectedItem = Globals_ATP.CutOrderMode;

				moveStartpointsCheckBox.Enabled = false;
				moveStartpointsCheckBox.Checked = false;
				moveStartPointsModeComboBox.Enabled = moveStartpointsCheckBox.Checked;
				moveStartPointsModeComboBox.SelectedItem = Globals_ATP.MoveStartPointsMode;

				outputNCFileCheckBox.Enabled = false;
				outputNCFileCheckBox.Checked = false;
			}

			// The nesting combo box handler is not attached yet, so selecting the stored template
			// here does not write it back.
			UpdateNestingTemplate();

			toolpathCheckBox.CheckedChanged += toolpathCheckBox_CheckedChanged;
			nestCheckBox.CheckedChanged += nestCheckBox_CheckedChanged;
			cutOrderCheckBox.CheckedChanged += cutOrderCheckBox_CheckedChanged;
			moveStartpointsCheckBox.CheckedChanged += moveStartpointsCheckBox_CheckedChanged;
			outputNCFileCheckBox.CheckedChanged += outputNCFileCheckBox_CheckedChanged;
			moveStartPointsModeComboBox.SelectedIndexChanged += moveStartPointsModeComboBox_SelectedIndexChanged;
			cutOrderComboBox.SelectedIndexChanged += cutOrderComboBox_SelectedIndexChanged;
			nestingTemplateComboBox.SelectedIndexChanged += nestingTemplateComboBox_SelectedIndexChanged;

			// updating starts false, so the FormClosing checks run only after okButton_Click sets
			// it.
			updating = false;

			// The combo box shows each unit's DisplayText and returns its Unit member as
			// SelectedValue; FormClosing stores that value back into Globals.DXFFileUnits.
			materialSelectCombo.DataSource = units;
			materialSelectCombo.ValueMember = "Unit";
			materialSelectCombo.DisplayMember = "DisplayText";
			materialSelectCombo.SelectedValue = Globals.DXFFileUnits;

			// asMacrosToRun is static, so the macro folder is scanned only on the first Load in
			// the process. Later forms reuse what was found, and macros whose files have since
			// disappeared are skipped by the File.Exists check below.
			if (asMacrosToRun == null)
			{
				asMacrosToRun = new Dictionary<string, string>();

				String macroDirectory = Path.Combine(Globals.ToolShopDir, "Automation Macros");

				if (Directory.Exists(macroDirectory))
				{
					String[] macroFiles = Directory.GetFiles(macroDirectory, Constants.XMacroFilePattern);

					if (macroFiles.Length > 0)
					{
						// The header reader is found by reflection on the main interface and
						// invoked on the MDI parent with each macro's path; its result must be a
						// sequence of key/value pairs.
						MethodInfo readMacroHeader = Globals.MainInterface.GetMethod(Constants.XReadMacroHeaderMethod);

						foreach (String macroFile in macroFiles)
						{
							String macroName = null;
							bool isAutomationMacro = false;

							IEnumerable<KeyValuePair<string, string>> header = readMacroHeader.Invoke(Globals.MdiParent, new object[] { macroFile }) as IEnumerable<KeyValuePair<string, string>>;

							foreach (KeyValuePair<string, string> entry in header)
							{
								// Keys and values are trimmed and upper-cased for comparison, but
								// the name keeps its original case. A macro without a name entry
								// is listed under its file name without the extension.
								String key = entry.Key.Trim().ToUpper();
								String value = entry.Value.Trim().ToUpper();

								if (key == Constants.XMacroTypeKey)
								{
									if (value == Constants.XMacroTypeATP || value == Constants.XMacroTypeImport)
									{
										isAutomationMacro = true;
										continue;
									}
								}

								if (key == Constants.XMacroNameKey)
								{
									macroName = entry.Value.Trim();
								}
							}

							if (isAutomationMacro)
							{
								asMacrosToRun.Add(macroFile, macroName ?? Path.GetFileNameWithoutExtension(macroFile));
							}
						}
					}
				}
			}

			if (asMacrosToRun.Count > 0)
			{
				if (Settings.Default.MacrosToRun == null)
				{
					Settings.Default.MacrosToRun = new StringCollection();
				}

				automationMacroList.BeginUpdate();
				automationMacroList.Items.Clear();

				foreach (KeyValuePair<string, string> macro in asMacrosToRun)
				{
					if (File.Exists(macro.Key))
					{
						StringObject macroItem = new StringObject(macro.Key, macro.Value);

						// A macro starts checked when its path is in the saved MacrosToRun
						// collection, which FormClosing rewrites from the checked items.
						automationMacroList.Items.Add(macroItem, Settings.Default.MacrosToRun.Contains(macro.Key));
					}
				}

				automationMacroList.EndUpdate();

				// The macro panel stays hidden unless at least one automation macro was found.
				asMacroPanel.Visible = true;
			}
		}

		/// <summary>
		/// Checks the materials, templates, tools and nesting setup before the import is accepted
		/// </summary>
		private void DynQuantityForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// The checks run only after OK. Each failure shows a message and sets e.Cancel so the
			// form stays open, and every later check is skipped once the close has been cancelled.
			if (updating)
			{
				Dictionary<string, List<double>> checkedMaterials = new Dictionary<string, List<double>>();

				String missingMaterials = String.Empty;

				foreach (ListFileDXF listFile in listOfFilesToImport)
				{
					// Material and thickness pairs already looked up are skipped, so each missing
					// pair appears only once in the message.
					if (checkedMaterials.ContainsKey(listFile.Material) && (checkedMaterials[listFile.Material] == null || checkedMaterials[listFile.Material].Contains(listFile.Thickness)))
					{
						continue;
					}

					// The lookup is tried with the last argument true and then false, and a pair
					// counts as missing only when both attempts return no rows.
					MaterialLibraryRow[] materialRows = MaterialLibrary.FindByMaterialAndThickness(listFile.Material.ToUpper(), listFile.Thickness, true);

					if (materialRows.Length < 1)
					{
						materialRows = MaterialLibrary.FindByMaterialAndThickness(listFile.Material.ToUpper(), listFile.Thickness, false);
					}

					if (materialRows.Length < 1)
					{
						// Each missing pair adds a line with the upper-case material, the
						// separator, the thickness formatted without thousands separators, and the
						// unit postfix.
						missingMaterials = missingMaterials + listFile.Material.ToUpper() + Constants.XMaterialThicknessSeparator + Units.GetNumberString(listFile.Thickness, Globals.NumNoThousands) + Units.UnitPostfix + Environment.NewLine;
					}

					if (!checkedMaterials.ContainsKey(listFile.Material.ToUpper()))
					{
						checkedMaterials.Add(listFile.Material.ToUpper(), new List<double>());
					}

					if (!checkedMaterials[listFile.Material.ToUpper()].Contains(listFile.Thickness))
					{
						checkedMaterials[listFile.Material.ToUpper()].Add(listFile.Thickness);
					}
				}

				if (missingMaterials.Length > 0)
				{
					MessageBoxEx.Show(this, Constants.XMaterialsNotInLibrary + Environment.NewLine + missingMaterials + Environment.NewLine + Constants.XAddMaterialsToLibrary, "DXF File Setup", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

					e.Cancel = true;
				}

				// The toolpath checks need at least one imported layer that is marked for import
				// and has a template; with none, the close is cancelled with a message.
				if (!e.Cancel && enableATPCheckBox.Checked && toolpathCheckBox.Checked)
				{
					bool hasToolpathLayers = false;

					List<Layer> toolpathLayers = new List<Layer>();

					foreach (Layer layer in inDataBase.LayersImported ?? new List<Layer>())
					{
						if (layer.Import && layer.ToolpathingTemplate.Length > 0)
						{
							hasToolpathLayers = true;
							toolpathLayers.Add(layer);
						}
					}

					if (hasToolpathLayers)
					{
						List<TemplateMapItem> machiningTemplates = (List<TemplateMapItem>)AllTemplates.LoadMasterTemplates().GetMachiningTemplates();

						SortedDictionary<int, string> missingTools = new SortedDictionary<int, string>();

						List<Layer> layersWithoutTemplate = new List<Layer>();

						if (machiningTemplates != null)
						{
							foreach (Layer layer in toolpathLayers)
							{
								TemplateCategory category;

								String templateName = layer.ToolpathingTemplate;

								// A layer that uses a category's default item is resolved to the
								// material template for its material, thickness and category, when
								// one exists, before the template is looked up by name.
								if (TemplateCategories.IsDefaultItem(templateName, out category))
								{
									String materialTemplateName = String.Empty;

									String materialTemplate = inDataBase.MaterialTemplates.DatasetGetTemplateByMaterialAndThickness(layer.Material, layer.Thickness, category, out materialTemplateName);

									if (materialTemplate != null)
									{
										templateName = materialTemplate;
									}
								}

								// A layer whose template name is not among the machining templates
								// is collected once for each name, material and thickness.
								TemplateMapItem template = FindTemplate(machiningTemplates, templateName);

								if (template != null)
								{
									object toolName = null;
									MemberInfo[] members = null;
									FieldInfo infoField = null;
									SerializationInfo info = null;

									if (template.Category == TemplateCategory.MachiningStrategyTemplates || template.Category == TemplateCategory.ProfilingStrategyTemplates || template.Category == TemplateCategory.DrillingStrategyTemplates || template.Category == TemplateCategory.PocketingStrategyTemplates)
									{
										String mainToolPrefix = Constants.XMainToolPrefix;
										String prepiercingToolPrefix = Constants.XPrepiercingToolPrefix;

										SettingsData.Toolpathing.ToolpathingStrategy strategy = (SettingsData.Toolpathing.ToolpathingStrategy)template.Template;

										// The strategy's stored SerializationInfo is read by
										// reflection from a non-public field, so a tool name saved
										// with the template can be listed even when the tool
										// object is absent.
										members = strategy.GetType().GetMember(Constants.XSerializationInfoField, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
										infoField = (FieldInfo)members[0];
										info = (SerializationInfo)infoField.GetValue(strategy);

										bool hasMainTool = strategy.MainTool != null;
										// A prepiercing tool is required only when the strategy
										// uses prepiercing.
										bool hasPrepiercingTool = !strategy.HasPrePiercing || strategy.PrepiercingTool != null;

										if (!hasMainTool)
										{
											try
											{
												toolName = info.GetValue(mainToolPrefix + SettingsData.Toolpathing.ToolParameter.ToolName.Name, typeof(string));
											}
											catch (SerializationException)
											{
											}

											// missingTools is keyed by tool changer number, so
											// each number is listed once with the first name
											// recorded for it; a missing name entry raises
											// SerializationException, which is ignored.
											if (!missingTools.ContainsKey(strategy.MainToolChangerNumber))
											{
												missingTools.Add(strategy.MainToolChangerNumber, toolName != null ? toolName.ToString() : String.Empty);
											}
										}

										if (!hasPrepiercingTool)
										{
											try
											{
												toolName = info.GetValue(prepiercingToolPrefix + SettingsData.Toolpathing.ToolParameter.ToolName.Name, typeof(string));
											}
											catch (SerializationException)
											{
											}

											if (!missingTools.ContainsKey(strategy.PrepiercingToolChangerNumber))
											{
												missingTools.Add(strategy.PrepiercingToolChangerNumber, toolName != null ? toolName.ToString() : String.Empty);
											}
										}
									}
									else if (template.Category == TemplateCategory.EngravingStrategyTemplates || template.Category == TemplateCategory.VCarvingStrategyTemplates)
									{
										String engravingToolPrefix = Constants.XEngravingToolPrefix;

										SettingsData.Engraving.EngravingStrategy strategy = (SettingsData.Engraving.EngravingStrategy)template.Template;

										members = strategy.GetType().GetMember(Constants.XSerializationInfoField, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
										infoField = (FieldInfo)members[0];
										info = (SerializationInfo)infoField.GetValue(strategy);

										bool hasTool = strategy.Tool != null;

										if (!hasTool)
										{
											try
											{
												toolName = info.GetValue(engravingToolPrefix + SettingsData.Toolpathing.ToolParameter.ToolName.Name, typeof(string));
											}
											catch (SerializationException)
											{
											}

											if (!missingTools.ContainsKey(strategy.ToolChangerNumber))
											{
												missingTools.Add(strategy.ToolChangerNumber, toolName != null ? toolName.ToString() : String.Empty);
											}
										}
									}
								}
								else
								{
									Predicate<Layer> exists = new Predicate<Layer>(delegate(Layer c)
									{
										if (c.Name == layer.Name)
										{
											if (c.Material == layer.Material)
											{
												return c.Thickness == layer.Thickness;
											}
										}

										return false;
									});

									int lIndex = layersWithoutTemplate.FindIndex(exists);
									if (lIndex == -1)
									{
										layersWithoutTemplate.Add(layer);
									}
								}
							}

							// Layers without a template are reported before missing tools.
							// Answering No opens the layer manager and keeps the form open;
							// answering Yes lets the import continue and skips the tool check.
							if (layersWithoutTemplate.Count > 0)
							{
								String header = Constants.XLayersWithoutTemplate + Environment.NewLine + Constants.XLayersWithoutTemplateDetail + Environment.NewLine + Environment.NewLine;
								String layerList = String.Empty;
								String footer = Environment.NewLine + Constants.XContinueImportQuestion;

								foreach (Layer layer in layersWithoutTemplate)
								{
									layerList = layerList + layer.Name + Constants.XLayerMaterialSeparator + layer.Material + Constants.XMaterialThicknessSeparator + Units.GetString(layer.Thickness) + Units.UnitPostfix + Constants.XLayerTemplateSeparator + layer.ToolpathingTemplate + Environment.NewLine;
								}

								if (MessageBoxEx.Show(this, header + layerList + footer, "DXF File Setup", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
								{
									Globals.ShowLayerManager(true);
									e.Cancel = true;
								}
							}
							else if (missingTools.Count > 0)
							{
								// The SortedDictionary lists missing tools by ascending changer
								// number, so tools 3 and 1 are shown as 1 and then 3.
								String header = Constants.XToolsMissing + Environment.NewLine + Constants.XToolsMissingDetail + Environment.NewLine + Environment.NewLine;
								String toolList = String.Empty;
								String footer = Environment.NewLine + Constants.XAddToolsToChanger;

								foreach (KeyValuePair<int, string> tool in missingTools)
								{
									toolList = toolList + tool.Key.ToString() + Constants.XToolNumberSeparator + tool.Value + Environment.NewLine;
								}

								MessageBoxEx.Show(this, header + toolList + footer, "DXF File Setup", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
								e.Cancel = true;
							}
						}
					}
					else
					{
						MessageBoxEx.Show(this, Constants.XNoLayersToToolpath + Environment.NewLine + Constants.XNoLayersToToolpathDetail, "DXF File Setup", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						e.Cancel = true;
					}
				}

				// Every entry's material and thickness must yield a rail cut template for the
				// chosen nesting template. An ApplicationException from any entry cancels the
				// close and shows its message.
				if (!e.Cancel && enableATPCheckBox.Checked && nestCheckBox.Checked)
				{
					try
					{
						foreach (ListFileDXF listFile in listOfFilesToImport)
						{
							DataTools.StrategyMethods.GetRailCutTemplate(nestingTemplateComboBox.Text, listFile.Material, listFile.Thickness, inDataBase.LayersLibrary, inDataBase);
						}
					}
					catch (ApplicationException ex)
					{
						MessageBoxEx.Show(this, ex.Message, Constants.XNestingErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
						e.Cancel = true;
					}
				}

				if (!e.Cancel && enableATPCheckBox.Checked)
				{
					// The saved macro list is replaced by the file paths of the checked macros.
					Settings.Default.MacrosToRun = new StringCollection();

					foreach (StringObject macro in automationMacroList.CheckedItems)
					{
						Settings.Default.MacrosToRun.Add(macro.name);
					}
				}

				if (!e.Cancel)
				{
					// The chosen units are stored only when the close goes ahead.
					Globals.DXFFileUnits = (string)materialSelectCombo.SelectedValue;
				}
			}
		}
        #endregion

		#region ATP Import Handling
		/// <summary>
		/// Appends every template name to the combo box, and selects the stored template only if it
		/// is still in the list.
		/// </summary>
		void UpdateNestingTemplate()
		{
			foreach (String currTemplate in nestingTemplateList)
			{
				nestingTemplateComboBox.Items.Add(currTemplate);
			}

			if (nestingTemplateList.Contains(Globals_ATP.NestingTemplate))
			{
				nestingTemplateComboBox.SelectedItem = Globals_ATP.NestingTemplate;
			}
		}

		void UpdateMaterialPropertiesFromLayers()
		{
			ListFileDXF fileObject;
			// LayersImported is reset and rebuilt from every layer of every entry, so calling this
			// again from OK and from the Layer Manager button does not add layers twice.
			inDataBase.LayersImported = null;

			String def = String.Empty;

			foreach (ListFileDXF listFile in listOfFilesToImport)
			{
				fileObject = listFile;

				foreach (Layer layerObj in fileObject.Layers)
				{
					// Look for layer entry in the layer library
					SettingsData.ToolShopDataSet.LayerLibraryRow dataRow = inDataBase.LayersLibrary.DataSetFind(layerObj.Name, fileObject.Material, fileObject.Thickness);

					// The lookup falls back from the exact material and thickness, to the same
					// material with thickness 0, to the default layer name with thickness 0. For
					// example, a layer on material M at 3 tries M at 3, then M at 0, then the
					// default at 0.
					if (dataRow == null)
					{
						dataRow = inDataBase.LayersLibrary.DataSetFind(layerObj.Name, fileObject.Material, 0d);

						if (dataRow == null)
						{
							dataRow = inDataBase.LayersLibrary.DataSetFind(layerObj.Name, Constants.DefaultLayerName, 0d);
						}
					}

					if (dataRow != null)
					{
						layerObj.Hierarchy = dataRow.Hierarchy;
						layerObj.Import = dataRow.Import;
						layerObj.InvertShapes = dataRow.InvertShapes;
						layerObj.Locked = dataRow.Locked;
						layerObj.ToolpathingTemplate = dataRow.ToolpathingTemplate;
						layerObj.Visible = dataRow.Visible;

						// A row stored under the default name or with zero thickness takes the
						// entry's own material or thickness, so such rows act as wildcards.
						if (dataRow.Material != Constants.DefaultLayerName)
						{
							layerObj.Material = dataRow.Material;
						}
						else
						{
							layerObj.Material = fileObject.Material;
						}

						if (dataRow.Thickness != 0)
						{
							layerObj.Thickness = dataRow.Thickness;
						}
						else
						{
							layerObj.Thickness = fileObject.Thickness;
						}
					}
					else
					{ // Set new layer info
						layerObj.Material = fileObject.Material;
						layerObj.Thickness = fileObject.Thickness;
					}

					// Use the material default template if the layer has none
					if (layerObj.ToolpathingTemplate == null || layerObj.ToolpathingTemplate == String.Empty || layerObj.ToolpathingTemplate == Constants.NoTemplate)
					{
						String templateName = String.Empty;

						// When the entry's material and thickness have a machining template, the
						// layer gets the category's default item rather than that template's name;
						// FormClosing later resolves the default item back to the material's
						// template.
						def = inDataBase.MaterialTemplates.DatasetGetTemplateByMaterialAndThickness(fileObject.Material, fileObject.Thickness, TemplateCategory.MachiningStrategyTemplates, out templateName);
						if (def == null)
						{
							def = String.Empty;
						}

						if (def.Length > 0)
						{
							layerObj.ToolpathingTemplate = TemplateCategories.GetDefaultItemFromCategory(TemplateCategory.MachiningStrategyTemplates);
						}
					}

					if (inDataBase.LayersImported == null)
					{
						inDataBase.LayersImported = new List<Layer>();
					}

					// Layers with the same name, material and thickness from several files are
					// added once, keeping the first layer object and its flags.
					Predicate<Layer> exists = new Predicate<Layer>(delegate(Layer c)
					{
						if (c.Name == layerObj.Name)
						{
							if (c.Material == layerObj.Material)
							{
								return c.Thickness == layerObj.Thickness;
							}
						}

						return false;
					});

					int lIndex = inDataBase.LayersImported.FindIndex(exists);
					if (lIndex == -1)
					{
						inDataBase.LayersImported.Add(layerObj);
					}
				}
			}
		}

		/// <summary>
		/// Finds the template with the given name
		/// </summary>
		/// <param name="templates">The templates to search</param>
		/// <param name="templateName">The name of the template</param>
		/// <returns>The template found, or null</returns>
		private TemplateMapItem FindTemplate(List<TemplateMapItem> templates, String templateName)
		{
			// Returns the first template whose name matches exactly, or null when the list is null
			// or nothing matches.
			TemplateMapItem found = null;

			if (templates != null)
			{
				found = templates.Find(delegate(TemplateMapItem item)
				{
					return item.Name == templateName;
				});
			}

			return found;
		}

		#endregion

		/// <summary>
		/// Shows the file dialog again to choose files.
		/// </summary>
		private void browseFileButton_Click(object sender, EventArgs e)
		{
			DynQuantityForm parent = this;

			// The dialog's FileOk handler from the constructor adds the newly chosen files as
			// further rows after the existing ones, so the returned result is not needed here.
			DialogResult result = parent.dlg.ShowDialog(Form.ActiveForm);
		}

		private void settingsButton_Click(object sender, EventArgs e)
		{
			// If there is a current selection, apply it.
			String selectedName = nestingTemplateComboBox.SelectedItem != null ? nestingTemplateComboBox.SelectedItem.ToString() : String.Empty;

			// An empty selection becomes null before it is formatted into the template path.
			if (selectedName.Length < 1)
			{
				selectedName = null;
			}

			// Globals.Execute is invoked on the MDI parent with the formatted path. A non-null
			// result is a template name, which is selected after the template list is re-read.
			String doNestingTemplateDialogOk = (String)Globals.Execute.Invoke(Globals.MdiParent, new object[] { String.Format(Constants.XNestTemplatePath, selectedName) });

			if (doNestingTemplateDialogOk != null)
			{
				nestingTemplateList = Globals_ATP.ReadNestingSettings();

				nestingTemplateComboBox.Items.Clear();
				foreach (String currTemplate in nestingTemplateList)
				{
					nestingTemplateComboBox.Items.Add(currTemplate);
				}

				if (nestingTemplateList.Contains(doNestingTemplateDialogOk))
				{
					nestingTemplateComboBox.SelectedItem = doNestingTemplateDialogOk;
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			
			base.Dispose(disposing);
		}
		#endregion

		#region Designer Code
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox componentsPanel;
		private System.Windows.Forms.Label QTYLabel;
		private System.Windows.Forms.Label fileNameLabel;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		public System.Windows.Forms.CheckBox repositionOnImportCheckBox;
		/// <summary>
		/// Holds four controls for each file, in columns sized at 10, 56, 22 and 12 percent of the
		/// table width.
		/// </summary>
		private System.Windows.Forms.TableLayoutPanel imageTable;
		private System.Windows.Forms.Button materialDefaultButton;
		public System.Windows.Forms.CheckBox nestCheckBox;
		private System.Windows.Forms.GroupBox automationPanel;
		private System.Windows.Forms.TableLayoutPanel mergePanel;
		public System.Windows.Forms.CheckBox enableATPCheckBox;
		public System.Windows.Forms.CheckBox ignoreLayersCheckBox;
		public System.Windows.Forms.CheckBox groupCheckBox;
		public System.Windows.Forms.CheckBox toolpathCheckBox;
		public System.Windows.Forms.ComboBox nestingTemplateComboBox;
		public System.Windows.Forms.CheckBox cutOrderCheckBox;
		public System.Windows.Forms.ComboBox cutOrderComboBox;
		public System.Windows.Forms.CheckBox moveStartpointsCheckBox;
		public System.Windows.Forms.ComboBox moveStartPointsModeComboBox;
		public System.Windows.Forms.CheckBox outputNCFileCheckBox;
		private System.Windows.Forms.Label materialDefaultLabel;
		private System.Windows.Forms.Label materialUnitLabel;
		private System.Windows.Forms.Button materialDefaultInterfaceButton;
		private System.Windows.Forms.Button nestingSettingsButton;
		private System.Windows.Forms.ComboBox materialSelectCombo;
		private System.Windows.Forms.GroupBox asMacroPanel;
		private System.Windows.Forms.CheckedListBox automationMacroList;

		/// <summary>
		/// Creates and lays out the controls and wires most handlers; the handlers for the cut
		/// order, start point mode and nesting template combo boxes are attached in
		/// DynQuantityForm_Load instead.
		/// </summary>
		private void InitializeComponent()
		{
			componentsPanel = new GroupBox();
			materialSelectCombo = new System.Windows.Forms.ComboBox();
			materialDefaultInterfaceButton = new System.Windows.Forms.Button();
			materialDefaultLabel = new System.Windows.Forms.Label();
			materialUnitLabel = new System.Windows.Forms.Label();
			ignoreLayersCheckBox = new System.Windows.Forms.CheckBox();
			materialDefaultButton = new System.Windows.Forms.Button();
			enableATPCheckBox = new System.Windows.Forms.CheckBox();
			imageTable = new TableLayoutPanel();
			repositionOnImportCheckBox = new System.Windows.Forms.CheckBox();
			QTYLabel = new System.Windows.Forms.Label();
			fileNameLabel = new System.Windows.Forms.Label();
			nestingTemplateComboBox = new System.Windows.Forms.ComboBox();
			nestCheckBox = new System.Windows.Forms.CheckBox();
			okButton = new System.Windows.Forms.Button();
			cancelButton = new System.Windows.Forms.Button();
			outputNCFileCheckBox = new System.Windows.Forms.CheckBox();
			automationPanel = new GroupBox();
			mergePanel = new TableLayoutPanel();
			toolpathCheckBox = new System.Windows.Forms.CheckBox();
			groupCheckBox = new System.Windows.Forms.CheckBox();
			moveStartPointsModeComboBox = new System.Windows.Forms.ComboBox();
			moveStartpointsCheckBox = new System.Windows.Forms.CheckBox();
			cutOrderCheckBox = new System.Windows.Forms.CheckBox();
			cutOrderComboBox = new System.Windows.Forms.ComboBox();
			nestingSettingsButton = new System.Windows.Forms.Button();
			asMacroPanel = new System.Windows.Forms.GroupBox();
			automationMacroList = new System.Windows.Forms.CheckedListBox();
			componentsPanel.SuspendLayout();
			automationPanel.SuspendLayout();
			mergePanel.SuspendLayout();
			asMacroPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// componentsPanel
			// 
			componentsPanel.Controls.Add(materialSelectCombo);
			componentsPanel.Controls.Add(materialDefaultInterfaceButton);
			componentsPanel.Controls.Add(materialDefaultLabel);
			componentsPanel.Controls.Add(materialUnitLabel);
			componentsPanel.Controls.Add(ignoreLayersCheckBox);
			componentsPanel.Controls.Add(materialDefaultButton);
			componentsPanel.Controls.Add(enableATPCheckBox);
			componentsPanel.Controls.Add(imageTable);
			componentsPanel.Controls.Add(repositionOnImportCheckBox);
			componentsPanel.Controls.Add(QTYLabel);
			componentsPanel.Controls.Add(fileNameLabel);
			componentsPanel.Location = new System.Drawing.Point(13, 13);
			componentsPanel.Name = "componentsPanel";
			componentsPanel.Size = new System.Drawing.Size(798, 290);
			componentsPanel.TabIndex = 0;
			componentsPanel.TabStop = false;
			componentsPanel.Text = "DXF Files";
			// 
			// materialSelectCombo
			// 
			materialSelectCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			materialSelectCombo.FormattingEnabled = true;
			materialSelectCombo.Location = new System.Drawing.Point(321, 256);
			materialSelectCombo.Name = "materialSelectCombo";
			materialSelectCombo.Size = new System.Drawing.Size(102, 21);
			materialSelectCombo.TabIndex = 4;
			// 
			// materialDefaultInterfaceButton
			// 
			materialDefaultInterfaceButton.Location = new System.Drawing.Point(208, 256);
			materialDefaultInterfaceButton.Name = "materialDefaultInterfaceButton";
			materialDefaultInterfaceButton.Size = new System.Drawing.Size(107, 23);
			materialDefaultInterfaceButton.TabIndex = 7;
			materialDefaultInterfaceButton.Text = "Edit Materials";
			materialDefaultInterfaceButton.UseVisualStyleBackColor = true;
			materialDefaultInterfaceButton.Click += new System.EventHandler(browseFileButton_Click);
			// 
			// materialDefaultLabel
			// 
			materialDefaultLabel.AutoSize = true;
			materialDefaultLabel.Location = new System.Drawing.Point(700, 22);
			materialDefaultLabel.Name = "materialDefaultLabel";
			materialDefaultLabel.Size = new System.Drawing.Size(56, 13);
			materialDefaultLabel.TabIndex = 3;
			materialDefaultLabel.Text = "Thickness";
			// 
			// materialUnitLabel
			// 
			materialUnitLabel.AutoSize = true;
			materialUnitLabel.Location = new System.Drawing.Point(526, 22);
			materialUnitLabel.Name = "materialUnitLabel";
			materialUnitLabel.Size = new System.Drawing.Size(44, 13);
			materialUnitLabel.TabIndex = 2;
			materialUnitLabel.Text = "Material";
			// 
			// ignoreLayersCheckBox
			// 
			ignoreLayersCheckBox.AutoSize = true;
			ignoreLayersCheckBox.Location = new System.Drawing.Point(593, 261);
			ignoreLayersCheckBox.Name = "ignoreLayersCheckBox";
			ignoreLayersCheckBox.Size = new System.Drawing.Size(86, 17);
			ignoreLayersCheckBox.TabIndex = 8;
			ignoreLayersCheckBox.Text = "Ignore Layers";
			ignoreLayersCheckBox.UseVisualStyleBackColor = true;
			ignoreLayersCheckBox.CheckedChanged += new EventHandler(ignoreLayersCheckBox_CheckedChanged);
			// 
			// materialDefaultButton
			// 
			materialDefaultButton.Location = new System.Drawing.Point(684, 257);
			materialDefaultButton.Name = "materialDefaultButton";
			materialDefaultButton.Size = new System.Drawing.Size(108, 23);
			materialDefaultButton.TabIndex = 9;
			materialDefaultButton.Text = "Layer Manager";
			materialDefaultButton.UseVisualStyleBackColor = true;
			materialDefaultButton.Click += new System.EventHandler(materialDefaultButton_Click);
			// 
			// enableATPCheckBox
			// 
			enableATPCheckBox.AutoSize = true;
			enableATPCheckBox.Checked = true;
			enableATPCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			enableATPCheckBox.Location = new System.Drawing.Point(10, 260);
			enableATPCheckBox.Name = "enableATPCheckBox";
			enableATPCheckBox.Size = new System.Drawing.Size(83, 17);
			enableATPCheckBox.TabIndex = 5;
			enableATPCheckBox.Text = "Enable ATP";
			enableATPCheckBox.UseVisualStyleBackColor = true;
			enableATPCheckBox.CheckedChanged += new EventHandler(enableATPCheckBox_CheckedChanged);
			// 
			// imageTable
			// 
			imageTable.AutoScroll = true;
			imageTable.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
			imageTable.ColumnCount = 4;
			imageTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 10F));
			imageTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 56F));
			imageTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 22F));
			imageTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 12F));
			imageTable.Location = new System.Drawing.Point(9, 38);
			imageTable.Name = "imageTable";
			imageTable.RowCount = 1;
			imageTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
			imageTable.Size = new System.Drawing.Size(783, 206);
			imageTable.TabIndex = 4;
			// 
			// repositionOnImportCheckBox
			// 
			repositionOnImportCheckBox.AutoSize = true;
			repositionOnImportCheckBox.Location = new System.Drawing.Point(110, 260);
			repositionOnImportCheckBox.Name = "repositionOnImportCheckBox";
			repositionOnImportCheckBox.Size = new System.Drawing.Size(76, 17);
			repositionOnImportCheckBox.TabIndex = 6;
			repositionOnImportCheckBox.Text = "Reposition Part/s";
			repositionOnImportCheckBox.UseVisualStyleBackColor = true;
			repositionOnImportCheckBox.CheckedChanged += new EventHandler(repositionCheckBox_CheckedChanged);
			// 
			// QTYLabel
			// 
			QTYLabel.AutoSize = true;
			QTYLabel.Location = new System.Drawing.Point(90, 22);
			QTYLabel.Name = "QTYLabel";
			QTYLabel.Size = new System.Drawing.Size(52, 13);
			QTYLabel.TabIndex = 1;
			QTYLabel.Text = "Q.T.Y.";
			// 
			// fileNameLabel
			// 
			fileNameLabel.AutoSize = true;
			fileNameLabel.Location = new System.Drawing.Point(6, 22);
			fileNameLabel.Name = "fileNameLabel";
			fileNameLabel.Size = new System.Drawing.Size(26, 13);
			fileNameLabel.TabIndex = 0;
			fileNameLabel.Text = "File Name";
			// 
			// nestingTemplateComboBox
			// 
			nestingTemplateComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			nestingTemplateComboBox.FormattingEnabled = true;
			nestingTemplateComboBox.Location = new System.Drawing.Point(115, 49);
			nestingTemplateComboBox.Name = "nestingTemplateComboBox";
			nestingTemplateComboBox.Size = new System.Drawing.Size(258, 21);
			nestingTemplateComboBox.TabIndex = 3;
			// 
			// nestCheckBox
			// 
			nestCheckBox.AutoSize = true;
			nestCheckBox.Location = new System.Drawing.Point(3, 49);
			nestCheckBox.Name = "nestCheckBox";
			nestCheckBox.Size = new System.Drawing.Size(48, 17);
			nestCheckBox.TabIndex = 2;
			nestCheckBox.Text = "Nest";
			nestCheckBox.UseVisualStyleBackColor = true;
			nestCheckBox.CheckedChanged += new EventHandler(nestCheckBox_CheckedChanged);
			// 
			// okButton
			// 
			okButton.Anchor = System.Windows.Forms.AnchorStyles.Top;
			okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			okButton.Location = new System.Drawing.Point(655, 499);
			okButton.Name = "okButton";
			okButton.Size = new System.Drawing.Size(75, 23);
			okButton.TabIndex = 2;
			okButton.Text = "OK";
			okButton.UseVisualStyleBackColor = true;
			okButton.Click += new System.EventHandler(okButton_Click);
			// 
			// cancelButton
			// 
			cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Top;
			cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			cancelButton.Location = new System.Drawing.Point(736, 499);
			cancelButton.Name = "cancelButton";
			cancelButton.Size = new System.Drawing.Size(75, 23);
			cancelButton.TabIndex = 3;
			cancelButton.Text = "Cancel";
			cancelButton.UseVisualStyleBackColor = true;
			cancelButton.Click += new System.EventHandler(cancelButton_Click);
			// 
			// outputNCFileCheckBox
			// 
			outputNCFileCheckBox.AutoSize = true;
			outputNCFileCheckBox.Location = new System.Drawing.Point(3, 132);
			outputNCFileCheckBox.Name = "outputNCFileCheckBox";
			outputNCFileCheckBox.Size = new System.Drawing.Size(92, 17);
			outputNCFileCheckBox.TabIndex = 9;
			outputNCFileCheckBox.Text = "Output NC File";
			outputNCFileCheckBox.UseVisualStyleBackColor = true;
			outputNCFileCheckBox.CheckedChanged += new EventHandler(outputNCFileCheckBox_CheckedChanged);
			// 
			// automationPanel
			// 
			automationPanel.Controls.Add(asMacroPanel);
			automationPanel.Controls.Add(mergePanel);
			automationPanel.Location = new System.Drawing.Point(12, 310);
			automationPanel.Name = "automationPanel";
			automationPanel.Size = new System.Drawing.Size(799, 183);
			automationPanel.TabIndex = 1;
			automationPanel.TabStop = false;
			automationPanel.Text = "Automation";
			// 
			// mergePanel
			// 
			mergePanel.ColumnCount = 3;
			mergePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			mergePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			mergePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 407F));
			mergePanel.Controls.Add(toolpathCheckBox, 0, 3);
			mergePanel.Controls.Add(groupCheckBox, 0, 4);
			mergePanel.Controls.Add(nestCheckBox, 0, 5);
			mergePanel.Controls.Add(outputNCFileCheckBox, 0, 8);
			mergePanel.Controls.Add(moveStartPointsModeComboBox, 1, 6);
			mergePanel.Controls.Add(moveStartpointsCheckBox, 0, 6);
			mergePanel.Controls.Add(nestingTemplateComboBox, 1, 5);
			mergePanel.Controls.Add(cutOrderCheckBox, 0, 7);
			mergePanel.Controls.Add(cutOrderComboBox, 1, 7);
			mergePanel.Controls.Add(nestingSettingsButton, 2, 5);
			mergePanel.Location = new System.Drawing.Point(10, 20);
			mergePanel.Name = "mergePanel";
			mergePanel.RowCount = 9;
			mergePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			mergePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			mergePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			mergePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			mergePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			mergePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			mergePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			mergePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			mergePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			mergePanel.Size = new System.Drawing.Size(607, 153);
			mergePanel.TabIndex = 0;
			// 
			// toolpathCheckBox
			// 
			toolpathCheckBox.AutoSize = true;
			toolpathCheckBox.Location = new System.Drawing.Point(3, 3);
			toolpathCheckBox.Name = "toolpathCheckBox";
			toolpathCheckBox.Size = new System.Drawing.Size(68, 17);
			toolpathCheckBox.TabIndex = 0;
			toolpathCheckBox.Text = "Toolpath";
			toolpathCheckBox.UseVisualStyleBackColor = true;
			toolpathCheckBox.CheckedChanged += new EventHandler(toolpathCheckBox_CheckedChanged);
			// 
			// groupCheckBox
			// 
			groupCheckBox.AutoSize = true;
			groupCheckBox.Location = new System.Drawing.Point(3, 26);
			groupCheckBox.Name = "groupCheckBox";
			groupCheckBox.Size = new System.Drawing.Size(55, 17);
			groupCheckBox.TabIndex = 1;
			groupCheckBox.Text = "Group";
			groupCheckBox.UseVisualStyleBackColor = true;
			groupCheckBox.CheckedChanged += new EventHandler(groupCheckBox_CheckedChanged);
			// 
			// moveStartPointsModeComboBox
			// 
			moveStartPointsModeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			moveStartPointsModeComboBox.FormattingEnabled = true;
			moveStartPointsModeComboBox.Items.AddRange(new object[] { "All Points", "Corners Only", "Exterior Part Points", "Exterior Sheet Points", "Interior Details", "Lowest Elevation", "Shortest Move", "Random" });
			moveStartPointsModeComboBox.Location = new System.Drawing.Point(115, 78);
			moveStartPointsModeComboBox.Name = "moveStartPointsModeComboBox";
			moveStartPointsModeComboBox.Size = new System.Drawing.Size(258, 21);
			moveStartPointsModeComboBox.TabIndex = 6;
			// 
			// moveStartpointsCheckBox
			// 
			moveStartpointsCheckBox.AutoSize = true;
			moveStartpointsCheckBox.Location = new System.Drawing.Point(3, 78);
			moveStartpointsCheckBox.Name = "moveStartpointsCheckBox";
			moveStartpointsCheckBox.Size = new System.Drawing.Size(106, 17);
			moveStartpointsCheckBox.TabIndex = 5;
			moveStartpointsCheckBox.Text = "Move Startpoints";
			moveStartpointsCheckBox.UseVisualStyleBackColor = true;
			moveStartpointsCheckBox.CheckedChanged += new EventHandler(moveStartpointsCheckBox_CheckedChanged);
			// 
			// cutOrderCheckBox
			// 
			cutOrderCheckBox.AutoSize = true;
			cutOrderCheckBox.Location = new System.Drawing.Point(3, 105);
			cutOrderCheckBox.Name = "cutOrderCheckBox";
			cutOrderCheckBox.Size = new System.Drawing.Size(71, 17);
			cutOrderCheckBox.TabIndex = 7;
			cutOrderCheckBox.Text = "Cut Order";
			cutOrderCheckBox.UseVisualStyleBackColor = true;
			cutOrderCheckBox.CheckedChanged += new EventHandler(cutOrderCheckBox_CheckedChanged);
			// 
			// cutOrderComboBox
			// 
			cutOrderComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			cutOrderComboBox.FormattingEnabled = true;
			cutOrderComboBox.Items.AddRange(new object[] { "Shortest Path", "Longest Path" });
			cutOrderComboBox.Location = new System.Drawing.Point(115, 105);
			cutOrderComboBox.Name = "cutOrderComboBox";
			cutOrderComboBox.Size = new System.Drawing.Size(258, 21);
			cutOrderComboBox.TabIndex = 8;
			// 
			// nestingSettingsButton
			// 
			nestingSettingsButton.Location = new System.Drawing.Point(379, 49);
			nestingSettingsButton.Name = "nestingSettingsButton";
			nestingSettingsButton.Size = new System.Drawing.Size(140, 23);
			nestingSettingsButton.TabIndex = 4;
			nestingSettingsButton.Text = "Nesting Settings";
			nestingSettingsButton.UseVisualStyleBackColor = true;
			nestingSettingsButton.Click += new System.EventHandler(settingsButton_Click);
			// 
			// asMacroPanel
			// 
			asMacroPanel.Controls.Add(this.automationMacroList);
			asMacroPanel.Location = new System.Drawing.Point(623, 19);
			asMacroPanel.Name = "asMacroPanel";
			asMacroPanel.Size = new System.Drawing.Size(170, 154);
			asMacroPanel.TabIndex = 1;
			asMacroPanel.TabStop = false;
			asMacroPanel.Text = "Automation Macros";
			asMacroPanel.Visible = false;
			// 
			// automationMacroList
			// 
			automationMacroList.FormattingEnabled = true;
			automationMacroList.IntegralHeight = false;
			automationMacroList.Location = new System.Drawing.Point(6, 19);
			automationMacroList.Name = "automationMacroList";
			automationMacroList.Size = new System.Drawing.Size(158, 129);
			automationMacroList.TabIndex = 0;
			// 
			// DynQuantityForm
			// 
			this.AcceptButton = okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = cancelButton;
			this.ClientSize = new System.Drawing.Size(823, 532);
			this.ControlBox = false;
			this.Controls.Add(automationPanel);
			this.Controls.Add(cancelButton);
			this.Controls.Add(okButton);
			this.Controls.Add(componentsPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "GenerateFromList";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "DXF File Setup";
			this.Load += new System.EventHandler(DynQuantityForm_Load);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(DynQuantityForm_FormClosing);
			componentsPanel.ResumeLayout(false);
			componentsPanel.PerformLayout();
			automationPanel.ResumeLayout(false);
			mergePanel.ResumeLayout(false);
			mergePanel.PerformLayout();
			asMacroPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion Designer Code

		#region Nested Classes
		/// <summary>
		/// Pairs a macro file path, held in name, with the text shown in the automation macro list.
		/// ToString returns the display text, which the CheckedListBox shows, while FormClosing
		/// saves name.
		/// </summary>
		private sealed class StringObject
		{
			public String name;

			public String displayName;

			public StringObject(String theName, String dispName)
			{
				name = theName;
				displayName = dispName;
			}

			public override string ToString()
			{
				return displayName;
			}
		}
		#endregion
	}
}
