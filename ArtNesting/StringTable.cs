/// <summary>
/// The table of hidden strings the part reads by number. The strings are not in the tree and are not
/// decoded: each lookup gives the id as text (README).
/// </summary>
internal static class StringTable
{
    public static string hc(int id)
    {
        return id.ToString();
    }

    public static string Get(int id)
    {
        return id.ToString();
    }
}
