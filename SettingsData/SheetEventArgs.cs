using System;

namespace SettingsData
{
    /// <summary>A change to a worksheet: which sheet, how, and whether an undo made it.</summary>
    public class SheetEventArgs : EventArgs
    {
        public SheetEventArgs(int sheetNumber, Material.ChangeType changeType, bool isUndo)
        {
            this.SheetNumber = sheetNumber;
            this.ChangeType = changeType;
            this.IsUndo = isUndo;
        }

        public SheetEventArgs(int sheetNumber)
        {
            this.SheetNumber = sheetNumber;
        }

        public int SheetNumber { get; private set; }

        public Material.ChangeType ChangeType { get; private set; }

        public bool IsUndo { get; private set; }
    }
}
