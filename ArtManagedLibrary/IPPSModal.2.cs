namespace ArtManagedLibrary
{
    public interface IPPSModal
    {
        string GetString();
        
        /// <summary>
        /// A preview call leaves Modal unchanged, so the preview does not alter the real output.
        /// </summary>
        string GetString(bool isPreview);

        /// <summary>
        /// When Modal is true, only output if the value is changed. If isPreview is sent, don't set Modal to false
        /// </summary>
        bool Modal { get; set; }


        /// <summary>
        /// With Modal set, output happens only when Changed is true.
        /// </summary>
        bool Changed { get; set; }

        bool Enabled { get; set; }
    }
}
