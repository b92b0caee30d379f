/*
 * Categories for classifying a CNC program command, with fixed numeric values from 0 to 9.
 */
namespace ArtManagedLibrary
{
    public enum CNCCommandTypeEnum
    {
        None = 0,
        Comment = 1,
        GCode = 2,
        MCode = 3,
        FCode = 4,
        GeneralCode = 5,
        MaterialSetting = 6,
        ThicknessSetting = 7,
        SheetSizeSetting = 8,
        InvalidCommand = 9,
    }
}
