/// <summary>
/// Reader of the strings the obfuscator hid behind numbers (AngleSelector's control name, the
/// display's buffer keys). The table itself is not in the source, so nothing is decoded: the id
/// comes back as its text, for example "-1817828573".
/// </summary>
internal static class b
{
    public static string bc(int id)
    {
        return id.ToString();
    }
}
