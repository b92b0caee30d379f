using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SettingsData
{
    /// <summary>
    /// The machine's material library: the sheets in stock (material, thickness, size, quantity,
    /// remnants), read from MaterialLibrary.xml in the data folder (without one, the one beside the program).
    /// </summary>
    public static class MaterialLibrary
    {
        /// <summary>The library file, relative to the data folder.</summary>
        internal const string FileName = "MaterialLibrary.xml";

        private static ToolShopDataSet dataSet;

        /// <summary>The library's table, read from its file on first use (empty without one).</summary>
        internal static ToolShopDataSet.MaterialLibraryDataTable Table
        {
            get
            {
                if (dataSet == null)
                {
                    ToolShopDataSet loaded = new ToolShopDataSet();
                    string path = Globals.GetFullPath(FileName);
                    if (!File.Exists(path))
                        path = Path.Combine(Path.GetDirectoryName(typeof(MaterialLibrary).Assembly.Location), FileName);
                    if (File.Exists(path))
                        loaded.MaterialLibrary.ReadXml(path);
                    dataSet = loaded;
                }
                return dataSet.MaterialLibrary;
            }
        }

        /// <summary>Forgets the library read so far; the next use reads the file again.</summary>
        internal static void Reload()
        {
            dataSet = null;
        }

        public static int Count
        {
            get { return Table.Count; }
        }

        public static IEnumerable<ToolShopDataSet.MaterialLibraryRow> GetRows()
        {
            return Table.ToList();
        }

        /// <summary>The rows of one material (any case).</summary>
        public static IEnumerable<ToolShopDataSet.MaterialLibraryRow> GetRows(string material)
        {
            return Table.Where(row => string.Equals(row.MaterialName, material, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        public static ToolShopDataSet.MaterialLibraryRow FindByMaterialID(int materialID)
        {
            return Table.FindByMaterialID(materialID);
        }

        /// <summary>
        /// The rows of a material (any case): with exact, those of this thickness; otherwise all
        /// its thicknesses, the nearest first.
        /// </summary>
        public static ToolShopDataSet.MaterialLibraryRow[] FindByMaterialAndThickness(string material, double thickness, bool exact)
        {
            IEnumerable<ToolShopDataSet.MaterialLibraryRow> rows = GetRows(material);
            if (exact)
                return rows.Where(row => row.MaterialThickness == thickness).ToArray();
            return rows.OrderBy(row => Math.Abs(row.MaterialThickness - thickness)).ToArray();
        }

        /// <summary>Fills a table with a copy of the library's rows.</summary>
        public static void DatasetFill(ToolShopDataSet.MaterialLibraryDataTable table)
        {
            table.Clear();
            table.Merge(Table);
        }

        /// <summary>The material names of a table, each once (any case).</summary>
        public static List<string> DatasetDistinctMaterials(ToolShopDataSet.MaterialLibraryDataTable table)
        {
            return table.Where(row => !row.IsMaterialNameNull()).Select(row => row.MaterialName)
                .Distinct(StringComparer.OrdinalIgnoreCase).ToList();
        }

        /// <summary>The thicknesses of a table, each once: of one material, or of all with null.</summary>
        public static List<double> DatasetGetMaterialThicknesses(ToolShopDataSet.MaterialLibraryDataTable table, string material)
        {
            return table.Where(row => !row.IsMaterialThicknessNull()
                    && (material == null || string.Equals(row.MaterialName, material, StringComparison.OrdinalIgnoreCase)))
                .Select(row => row.MaterialThickness).Distinct().ToList();
        }
    }
}
