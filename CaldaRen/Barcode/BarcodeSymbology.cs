/*
 * Barcode symbologies with explicit integer values; the NC and C forms of a code are listed as
 * separate members.
 */
namespace CaldaRen.Barcode
{
    public enum BarcodeSymbology
    {
        /// <summary>
        /// Zero is the default of any unset field of this type.
        /// </summary>
        Unknown = 0,
        Code39NC = 1,
        Code39C = 2,
        Code93 = 3,
        Code128 = 4,
        Code11NC = 5,
        Code11C = 6,
        CodeEan13 = 7,
        CodeEan8 = 8,
        Code25StandardNC = 9,
        Code25StandardC = 10,
        Code25InterleavedNC = 11,
        Code25InterleavedC = 12
    }
}
