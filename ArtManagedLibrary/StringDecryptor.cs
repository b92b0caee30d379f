// The program's own hidden-string reader for 003 (DXF keys and group codes, post-processor keys), missing from
// the tree. The strings stay hidden: no decoding, each id comes back as its text.
namespace ArtManagedLibrary
{
    internal static class StringDecryptor
    {
        public static string ResolveString(int id)
        {
            return id.ToString();
        }
    }
}
