/*
 * Chooses the export scope: the current selection, the current sheet, or every sheet.
 */
namespace ArtManagedLibrary
{
    public enum ExportModeEnum
    {
        Selection,
        CurrentSheet,
        AllSheets
    }
}
