using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;

namespace SettingsData
{
    /// <summary>
    /// The worksheets of the job and their materials, through the one WorksheetManager, and the
    /// names of the display's buffers for each sheet.
    /// </summary>
    public static partial class Globals
    {
        private static readonly WorksheetManager worksheetManager = new WorksheetManager();

        public static WorksheetManager WorksheetManager
        {
            get { return worksheetManager; }
        }

        /// <summary>The number of the current sheet; setting a number with no sheet adds it.</summary>
        public static int WorkSheet
        {
            get { return worksheetManager.CurrentSheetNumber; }
            set { worksheetManager.CurrentSheetNumber = value; }
        }

        /// <summary>The sheet a new job starts with, from the settings.</summary>
        internal static Material DefaultMaterial()
        {
            Properties.Settings settings = Properties.Settings.Default;
            return new Material(-1, settings.DefaultSheetMaterial, settings.DefaultSheetThickness, settings.DefaultSheetWidth, settings.DefaultSheetHeight, false);
        }

        public static double WorkSheetWidth
        {
            get { Material m = CurrentMaterial; return m == null ? 0 : m.Width; }
        }

        public static double WorkSheetHeight
        {
            get { Material m = CurrentMaterial; return m == null ? 0 : m.Height; }
        }

        public static double WorkSheetThickness
        {
            get { Material m = CurrentMaterial; return m == null ? 0 : m.Thickness; }
        }

        public static Material CurrentMaterial
        {
            get { return worksheetManager.CurrentMaterial; }
        }

        public static Material GetWorkSheetMaterial()
        {
            return worksheetManager.GetWorkSheetMaterial();
        }

        public static Material GetWorkSheetMaterial(int sheetNumber)
        {
            return worksheetManager.GetWorkSheetMaterial(sheetNumber);
        }

        /// <summary>Gives the current sheet another material.</summary>
        public static void SetWorkSheetMaterial(Material material)
        {
            worksheetManager.SetWorkSheetMaterial(WorkSheet, material);
        }

        /// <summary>Adds a sheet of the current sheet's material and makes it current.</summary>
        public static void AddWorkSheet()
        {
            Material current = CurrentMaterial;
            AddWorkSheet(current == null ? DefaultMaterial() : new Material(current));
        }

        /// <summary>Adds a sheet of this material and makes it current.</summary>
        public static void AddWorkSheet(Material material)
        {
            worksheetManager.AddWorkSheet(material);
        }

        /// <summary>Adds a sheet under this number; the current sheet stays.</summary>
        public static void AddWorkSheet(int sheetNumber, Material material)
        {
            worksheetManager.AddWorkSheet(sheetNumber, material);
        }

        /// <summary>Deletes the current sheet.</summary>
        public static void DeleteWorkSheet()
        {
            worksheetManager.DeleteWorkSheet(WorkSheet);
        }

        public static ICollection<int> GetWorkSheets()
        {
            return worksheetManager.GetWorkSheets();
        }

        /// <summary>The next sheet's number after this one, or this one when it is the last.</summary>
        public static int GetNextWorkSheet(int sheetNumber)
        {
            foreach (int sheet in worksheetManager.GetWorkSheets())
            {
                if (sheet > sheetNumber)
                    return sheet;
            }
            return sheetNumber;
        }

        private const string WorkSheetPrefix = "WorkSheet";
        private const string BridgePrefix = "Bridges";
        private const string OpenContourPrefix = "OpenContours";
        private const string StartPointMarkerPrefix = "StartPoints";

        /// <summary>The key of the display's buffer of a sheet's shapes.</summary>
        public static string GetWorkSheetName(int sheetNumber)
        {
            return WorkSheetPrefix + sheetNumber.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>The buffer keys of all sheets, in order.</summary>
        public static IEnumerable<string> GetWorkSheetNames()
        {
            return worksheetManager.GetWorkSheets().Select(GetWorkSheetName).ToList();
        }

        /// <summary>Reads the sheet number out of a sheet's buffer key; other keys give false.</summary>
        public static bool TryGetWorkSheetNumber(string name, out int sheetNumber)
        {
            sheetNumber = 0;
            if (name == null || !name.StartsWith(WorkSheetPrefix, StringComparison.Ordinal))
                return false;
            return int.TryParse(name.Substring(WorkSheetPrefix.Length), NumberStyles.Integer, CultureInfo.InvariantCulture, out sheetNumber);
        }

        public static string GetBridgeName(int sheetNumber)
        {
            return BridgePrefix + sheetNumber.ToString(CultureInfo.InvariantCulture);
        }

        public static string GetOpenContourName(int sheetNumber)
        {
            return OpenContourPrefix + sheetNumber.ToString(CultureInfo.InvariantCulture);
        }

        public static string GetStartPointMarkerName(int sheetNumber)
        {
            return StartPointMarkerPrefix + sheetNumber.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>What stands between the sheet number and its material in the sheet lists.</summary>
        public const string SheetMaterialSeparator = " - ";

        /// <summary>"3 - MDF 18mm": the number, then the material, as the sheet lists show it.</summary>
        public static string GetWorkSheetNameWithMaterialInfo(int sheetNumber)
        {
            Material material = GetWorkSheetMaterial(sheetNumber);
            string text = sheetNumber.ToString(CultureInfo.InvariantCulture);
            if (material != null)
                text += SheetMaterialSeparator + material.ToString();
            return text;
        }

        public static IEnumerable<string> GetWorkSheetNamesWithMaterialInfo()
        {
            return worksheetManager.GetWorkSheets().Select(GetWorkSheetNameWithMaterialInfo).ToList();
        }

        /// <summary>Each sheet's number with its text for the sheet lists.</summary>
        public static IEnumerable<KeyValuePair<int, string>> GetWorkSheetEntries()
        {
            return worksheetManager.GetWorkSheets().Select(n => new KeyValuePair<int, string>(n, GetWorkSheetNameWithMaterialInfo(n))).ToList();
        }

        /// <summary>The sheets' materials in a print range: all sheets, or the current one.</summary>
        public static IEnumerable<Material> GetMaterials(PrintRange range)
        {
            if (range == PrintRange.CurrentPage || range == PrintRange.Selection)
            {
                Material current = CurrentMaterial;
                return current == null ? new List<Material>() : new List<Material> { current };
            }
            return worksheetManager.GetWorkSheetMaterials();
        }

        /// <summary>The remnant sheets among the materials of a print range.</summary>
        public static IEnumerable<Material> GetMaterialRemnants(PrintRange range)
        {
            return GetMaterials(range).Where(m => m.IsRemnant).ToList();
        }

        /// <summary>The library ids of the materials of a print range.</summary>
        public static List<int> GetMaterialIDs(PrintRange range)
        {
            return GetMaterialIDs(GetMaterials(range));
        }

        /// <summary>The library ids of these materials.</summary>
        public static List<int> GetMaterialIDs(IEnumerable<Material> materials)
        {
            return materials.Select(m => m.Id).ToList();
        }

        /// <summary>
        /// The next library sheet for nesting after this material: the same material and
        /// thickness, in stock, not in the excluded ids, the smallest that is not smaller than this
        /// one; else the largest smaller one; else null.
        /// </summary>
        public static ToolShopDataSet.MaterialLibraryRow FindNextMaterialLibraryRow(Material material, List<int> excludedIds)
        {
            ToolShopDataSet.MaterialLibraryRow best = null;
            double size = material.GetSheetSize();
            foreach (ToolShopDataSet.MaterialLibraryRow row in MaterialLibrary.FindByMaterialAndThickness(material.Name, material.Thickness, true))
            {
                if (excludedIds != null && excludedIds.Contains(row.MaterialID))
                    continue;
                if (!row.IsQuantityNull() && row.Quantity < 1)
                    continue;
                double rowSize = row.MaterialWidth * row.MaterialHeight;
                if (best == null)
                {
                    best = row;
                    continue;
                }
                double bestSize = best.MaterialWidth * best.MaterialHeight;
                bool rowFits = rowSize >= size, bestFits = bestSize >= size;
                if ((rowFits && (!bestFits || rowSize < bestSize)) || (!rowFits && !bestFits && rowSize > bestSize))
                    best = row;
            }
            return best;
        }

        /// <summary>The sheets of the job as they are saved in a job file.</summary>
        public static MaterialSetSaveData_1_5_0 GetWorkSheetSaveData()
        {
            return new MaterialSetSaveData_1_5_0(worksheetManager);
        }

        public static MaterialSetSaveData_1_5_0_Proto GetWorkSheetSaveDataProto()
        {
            return new MaterialSetSaveData_1_5_0_Proto(GetWorkSheetSaveData());
        }

        /// <summary>
        /// Puts back the sheets of a job file. Data with no sheet is rejected (false) and the
        /// sheets stay as they were.
        /// </summary>
        public static bool SetWorkSheetData(MaterialSetSaveData_1_5_0 data)
        {
            if (data == null || data.Sheets == null || data.Sheets.Count == 0)
                return false;
            worksheetManager.Clear();
            foreach (KeyValuePair<int, Material> sheet in data.Sheets)
                worksheetManager.AddWorkSheet(sheet.Key, sheet.Value);
            WorkSheet = data.Sheets.ContainsKey(data.CurrentSheet) ? data.CurrentSheet : data.Sheets.Keys.Min();
            return true;
        }

        public static bool SetWorkSheetData(MaterialSetSaveData_1_5_0_Proto data)
        {
            return data != null && SetWorkSheetData(data.ToSaveData());
        }
    }
}
