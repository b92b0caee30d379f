namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    /// <summary>
    /// The display's text lookup (Language.LM.str(key)). No translation table is in the tree, so
    /// a text is its key.
    /// </summary>
    internal class Language
    {
        private static readonly Language s_LM = new Language();

        public static Language LM
        {
            get { return s_LM; }
        }

        public string str(string key)
        {
            return key;
        }
    }
}
