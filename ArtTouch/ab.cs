/// <summary>
/// Reader of the strings the code hides behind ab.db(n) (MessageBoxEx's button labels and caption,
/// DriveListBox's font name). They are not decoded: each id comes back as its own text.
/// </summary>
internal static class ab
{
    internal static string db(int n)
    {
        return n.ToString();
    }
}
