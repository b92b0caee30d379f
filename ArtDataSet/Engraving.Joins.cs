using System;
using System.Collections.Generic;

namespace ArtDataSet
{
    /// <summary>The names under which entities and the save-file readers set a fill's segment types.</summary>
    public partial class Engraving
    {
        internal void setSegmentTypes(IList<SegmentType> segmentTypes) { SetSegmentTypes(segmentTypes); }
        internal void setSegmentTypesSilently(IList<SegmentType> segmentTypes) { SetSegmentTypes(segmentTypes); }
    }
}
