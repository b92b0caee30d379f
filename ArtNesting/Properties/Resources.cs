using System.Drawing;

namespace ArtNesting.Properties
{
    /// <summary>
    /// The part's resources; the .resx is not in the tree. The progress text is written from its use
    /// ("1 of N"); the images are blank placeholders (README).
    /// </summary>
    internal static class Resources
    {
        internal static string MaterialUtilizationProgresBarText
        {
            get { return "{0} of {1}"; }
        }
    }
}
