/*
 * Contract for objects that render themselves as a DXF text string.
 */
using System;

namespace ArtManagedLibrary.OldDXF
{
    [CLSCompliant(false)]
    public interface DXFOutputType
    {
        string getDXF();
    }
}
