/*
 * Contract for an output element that renders text, optionally for preview, with modal, changed
 * and enabled flags.
 */
namespace ArtManagedLibrary
{
    public interface IPPSModal
    {
	    string GetString();
	    string GetString(bool isPreview);
	    bool Modal { get; set; }
	    bool Changed { get; set; }
	    bool Enabled { get; set; }
    }
}
