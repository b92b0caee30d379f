namespace ArtDraw
{
    /// <summary>
    /// Reads the texts the drawing tools keep hidden by number. The texts are not decoded here:
    /// each lookup gives the number itself as text, for example "25866413".
    /// </summary>
    internal static class ResourceStrings
    {
        public static string LookupString(int id)
        {
            return id.ToString();
        }
    }
}
