using System;
using System.Collections.Generic;
using System.Linq;

namespace SettingsData
{
    /// <summary>
    /// The worksheets of the job, by number, each with its material, and which one is current.
    /// Numbers start at 1; a new sheet takes the number after the highest. With no sheet left,
    /// the current number is -1.
    /// </summary>
    public class WorksheetManager
    {
        private readonly SortedDictionary<int, Material> sheets = new SortedDictionary<int, Material>();
        private int currentSheet = -1;

        /// <summary>Another sheet became current.</summary>
        public event EventHandler CurrentSheetNumberChanged;

        /// <summary>The current sheet was deleted.</summary>
        public event EventHandler CurrentWorksheetDeleted;

        /// <summary>The current sheet was given another material.</summary>
        public event EventHandler CurrentWorksheetMaterialChanged;

        /// <summary>A sheet's material or shape changed.</summary>
        public event EventHandler<SheetEventArgs> SheetPropertiesChanged;

        /// <summary>A sheet was added or deleted.</summary>
        public event EventHandler<SheetEventArgs> WorksheetAddedOrDeleted;

        /// <summary>The number of the current sheet, -1 when there is none.</summary>
        internal int CurrentSheetNumber
        {
            get { return currentSheet; }
            set
            {
                if (value == currentSheet)
                    return;
                // A sheet that is not there yet is added with the current sheet's material.
                if (value > 0 && !sheets.ContainsKey(value))
                    AddWorkSheet(value, new Material(CurrentMaterial ?? Globals.DefaultMaterial()));
                currentSheet = value;
                Raise(CurrentSheetNumberChanged);
            }
        }

        /// <summary>The current sheet's material, null with no sheet.</summary>
        public Material CurrentMaterial
        {
            get { return GetWorkSheetMaterial(currentSheet); }
        }

        public Material GetWorkSheetMaterial()
        {
            return CurrentMaterial;
        }

        /// <summary>The sheet's material, null for a number with no sheet.</summary>
        public Material GetWorkSheetMaterial(int sheetNumber)
        {
            Material material;
            sheets.TryGetValue(sheetNumber, out material);
            return material;
        }

        /// <summary>The sheets' materials in sheet order.</summary>
        public IEnumerable<Material> GetWorkSheetMaterials()
        {
            return new List<Material>(sheets.Values);
        }

        /// <summary>The sheet numbers in order.</summary>
        public ICollection<int> GetWorkSheets()
        {
            return new List<int>(sheets.Keys);
        }

        /// <summary>Adds a sheet under the given number; an existing sheet there gets the material.</summary>
        internal void AddWorkSheet(int sheetNumber, Material material)
        {
            bool added = !sheets.ContainsKey(sheetNumber);
            sheets[sheetNumber] = material;
            if (added)
                RaiseSheet(WorksheetAddedOrDeleted, sheetNumber);
            else
                SetMaterialChanged(sheetNumber);
        }

        /// <summary>Adds a sheet after the highest number and makes it current.</summary>
        internal int AddWorkSheet(Material material)
        {
            int sheetNumber = sheets.Count == 0 ? 1 : sheets.Keys.Max() + 1;
            AddWorkSheet(sheetNumber, material);
            CurrentSheetNumber = sheetNumber;
            return sheetNumber;
        }

        /// <summary>Gives a sheet another material.</summary>
        internal void SetWorkSheetMaterial(int sheetNumber, Material material)
        {
            if (!sheets.ContainsKey(sheetNumber))
            {
                AddWorkSheet(sheetNumber, material);
                return;
            }
            sheets[sheetNumber] = material;
            SetMaterialChanged(sheetNumber);
        }

        private void SetMaterialChanged(int sheetNumber)
        {
            RaiseSheet(SheetPropertiesChanged, sheetNumber);
            if (sheetNumber == currentSheet)
                Raise(CurrentWorksheetMaterialChanged);
        }

        /// <summary>
        /// Deletes a sheet. When it was the current one, the nearest remaining number becomes
        /// current (on a tie the higher), or -1 with none left.
        /// </summary>
        public void DeleteWorkSheet(int sheetNumber)
        {
            if (!sheets.Remove(sheetNumber))
                return;
            RaiseSheet(WorksheetAddedOrDeleted, sheetNumber);
            if (sheetNumber != currentSheet)
                return;
            int nearest = -1;
            int distance = int.MaxValue;
            foreach (int sheet in sheets.Keys.Reverse())
            {
                if (Math.Abs(sheet - sheetNumber) < distance)
                {
                    distance = Math.Abs(sheet - sheetNumber);
                    nearest = sheet;
                }
            }
            currentSheet = nearest;
            Raise(CurrentWorksheetDeleted);
            Raise(CurrentSheetNumberChanged);
        }

        /// <summary>Deletes every sheet; nothing is current after.</summary>
        internal void Clear()
        {
            sheets.Clear();
            currentSheet = -1;
        }

        /// <summary>
        /// The sheet whose material has this name (any case) and thickness: the given sheet if it
        /// has, else the one with the nearest number (on a tie the lower), else -1.
        /// </summary>
        public int FindClosestWorkSheetByMaterialAndThickness(string material, double thickness, int sheetNumber)
        {
            int closest = -1;
            int distance = int.MaxValue;
            foreach (KeyValuePair<int, Material> sheet in sheets)
            {
                if (string.Equals(sheet.Value.Name, material, StringComparison.OrdinalIgnoreCase)
                    && sheet.Value.Thickness == thickness
                    && Math.Abs(sheet.Key - sheetNumber) < distance)
                {
                    distance = Math.Abs(sheet.Key - sheetNumber);
                    closest = sheet.Key;
                }
            }
            return closest;
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        private void RaiseSheet(EventHandler<SheetEventArgs> handler, int sheetNumber)
        {
            if (handler != null)
                handler(this, new SheetEventArgs(sheetNumber));
        }
    }
}
