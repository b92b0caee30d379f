/// <summary>
/// Reads the strings that CaldaRen keeps hidden by id. The table behind them is not in the tree
/// and nothing here decodes: each id comes back as its own text, e.g. "-17851936".
/// </summary>
static class ResourceStringDecoder
{
    public static string DecodeString(int id)
    {
        return id.ToString();
    }
}
