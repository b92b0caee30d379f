/*
 * Snap angles named in words; each value is ten times the number named.
 */
namespace ArtControlLibrary
{
    public enum SnappingAngles : int
    {
        Five = 50,
        Ten = 100,
        Fifteen = 150,
        Eighteen = 180,
        TwentyTwoPointFive = 225,
        Thirty = 300,
        FortyFive = 450,
        Ninety = 900,
    }
}
