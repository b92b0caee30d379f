namespace DalveRen
{
    /// <summary>The command parameters FormDalveRen.Execute answers with the current file extension.</summary>
    internal static class CommandStrings
    {
        internal const string _ATP = "ATP";
        internal const string _DXF = "DXF";
        internal const string _KEYB1 = "KEYB1";
    }
}
