using System;

namespace ArtManagedLibrary.OldDXF
{
    // The constructor every entity writer calls with its entity type name, missing from DXFEntity.cs.
    public abstract partial class DXFEntity
    {
        /// <summary>
        /// Every optional value starts unset, and the entity type name is written after code 0.
        /// </summary>
        public DXFEntity(String header)
        {
            clear();
            setHeader(header);
        }
    }
}
