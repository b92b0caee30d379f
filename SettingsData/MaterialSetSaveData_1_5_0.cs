using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ProtoBuf;

namespace SettingsData
{
    /// <summary>
    /// The worksheets of a job as a job file keeps them (format 1.5.0): each sheet's number and
    /// material, and the current sheet.
    /// </summary>
    [Serializable]
    public class MaterialSetSaveData_1_5_0
    {
        // The formatters keep the sheets as two arrays: SOAP reads a generic dictionary back with empty values.
        [NonSerialized]
        private SortedDictionary<int, Material> sheets = new SortedDictionary<int, Material>();
        private int[] sheetNumbers;
        private Material[] sheetMaterials;
        private int currentSheet;

        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            sheetNumbers = new int[sheets.Count];
            sheetMaterials = new Material[sheets.Count];
            sheets.Keys.CopyTo(sheetNumbers, 0);
            sheets.Values.CopyTo(sheetMaterials, 0);
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            sheets = new SortedDictionary<int, Material>();
            for (int i = 0; sheetNumbers != null && i < sheetNumbers.Length; i++)
                sheets.Add(sheetNumbers[i], sheetMaterials[i]);
        }

        public MaterialSetSaveData_1_5_0()
        {
        }

        internal MaterialSetSaveData_1_5_0(WorksheetManager manager)
        {
            foreach (int sheet in manager.GetWorkSheets())
                sheets.Add(sheet, manager.GetWorkSheetMaterial(sheet));
            currentSheet = manager.CurrentSheetNumber;
        }

        internal SortedDictionary<int, Material> Sheets
        {
            get { return sheets; }
        }

        internal int CurrentSheet
        {
            get { return currentSheet; }
            set { currentSheet = value; }
        }
    }

    /// <summary>The same worksheets as protobuf-net writes them in the 1.6.0 job files.</summary>
    [Serializable]
    [ProtoContract]
    public class MaterialSetSaveData_1_5_0_Proto
    {
        [ProtoMember(1)]
        private List<SheetData> sheets = new List<SheetData>();

        [ProtoMember(2)]
        private int currentSheet;

        public MaterialSetSaveData_1_5_0_Proto()
        {
        }

        internal MaterialSetSaveData_1_5_0_Proto(MaterialSetSaveData_1_5_0 data)
        {
            foreach (KeyValuePair<int, Material> sheet in data.Sheets)
                sheets.Add(new SheetData(sheet.Key, sheet.Value));
            currentSheet = data.CurrentSheet;
        }

        internal MaterialSetSaveData_1_5_0 ToSaveData()
        {
            MaterialSetSaveData_1_5_0 data = new MaterialSetSaveData_1_5_0();
            foreach (SheetData sheet in sheets)
                data.Sheets[sheet.Number] = sheet.ToMaterial();
            data.CurrentSheet = currentSheet;
            return data;
        }

        /// <summary>One sheet: its number and its material's fields.</summary>
        [Serializable]
        [ProtoContract]
        public class SheetData
        {
            [ProtoMember(1)] public int Number;
            [ProtoMember(2)] public int Id;
            [ProtoMember(3)] public string Name;
            [ProtoMember(4)] public double Thickness;
            [ProtoMember(5)] public double Width;
            [ProtoMember(6)] public double Height;
            [ProtoMember(7)] public bool IsRemnant;

            public SheetData()
            {
            }

            internal SheetData(int number, Material material)
            {
                Number = number;
                Id = material.Id;
                Name = material.Name;
                Thickness = material.Thickness;
                Width = material.Width;
                Height = material.Height;
                IsRemnant = material.IsRemnant;
            }

            internal Material ToMaterial()
            {
                return new Material(Id, Name ?? string.Empty, Thickness, Width, Height, IsRemnant);
            }
        }
    }
}
