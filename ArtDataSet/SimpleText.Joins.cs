using System;
using System.Collections.Generic;
using System.Drawing;
using CydeDor;

namespace ArtDataSet
{
    /// <summary>The setters the text reader (SimpleTextData_1_6_0) fills a loaded text with.</summary>
    public partial class SimpleText
    {
        internal void InitFontName(string fontname) { PopulateFontName(fontname); }
        internal void InitFontStyle(FontStyle fontstyle) { PopulateFontStyle(fontstyle); }
        internal void InitRelativeXScale(double rxscale) { SetRelativeXScale(rxscale); }
        internal void InitHeight(double h) { SetHeight(h); }
        internal void InitBaselineLength(double baselineLength) { SetBaselineLength(baselineLength); }
        internal void InitBaseLocation(DPoint2D baseLocation) { PopulateBaseLocation(baseLocation); }

        /// <summary>
        /// Once its letters are in place, a loaded text is made whole: the letters point at the
        /// text again, and its segments and tool paths are worked out afresh.
        /// </summary>
        internal void InitIsEntitySound(bool sound)
        {
            if (!sound)
                return;
            foreach (Entity shape in LetterShapes)
                shape.ParentShape = this;
            SegmentsNeedUpdate = true;
            ToolpathsNeedUpdate = true;
        }

        /// <summary>After a text tool path is taken away, the text's tool paths are rebuilt.</summary>
        internal void ZeroOrigin(bool update) { SetTextToolPathNeedsUpdate(update); }
    }
}
