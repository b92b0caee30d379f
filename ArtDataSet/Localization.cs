namespace ArtDataSet
{
    /// <summary>
    /// Lookup of the user-interface texts by their IDS_ key. The program has no text table, so a
    /// key reads as itself, or as the default text the caller gives.
    /// </summary>
    internal static class Localization
    {
        internal static string GetString(string key)
        {
            return key;
        }

        internal static string GetStringEx(string key, string defaultText)
        {
            return defaultText ?? key;
        }
    }
}
