/*
 * Carries the outcome of a check over three kinds of finding: polylines with splines, blocks, and
 * missing fonts. Each kind has a count and a flag for showing a notice, set once in the
 * constructor and exposed read-only, along with the names of the missing fonts.
 */
using System.Collections.Generic;

public class ATPResult
{
    int polylinearCount;
    bool polylinearShowNotification;

    int blockCnt;
    bool blockShowNotification;

    int missingFontCnt;
    bool missingFontShowNotification;
    List<string> fontNames = new List<string>();

    public ATPResult(
        int polysplineCount, bool showSplineMsg,
        int blockCnt, bool showBlockMsg,
        int missingFontCnt, bool showFontMsg, IList<string> missingFonts)
    {
        this.polylinearCount = polysplineCount;
        this.polylinearShowNotification = showSplineMsg;

        this.blockCnt = blockCnt;
        this.blockShowNotification = showBlockMsg;

        this.missingFontCnt = missingFontCnt;
        this.missingFontShowNotification = showFontMsg;
        // Copies the passed names into a new list, so later changes to the caller's collection do
        // not reach this object; a null argument throws here.
        this.fontNames = new List<string>(missingFonts);
    }

    public int PolylineWithSplineCount { get { return this.polylinearCount; } }
    public bool PolylineWithSplineShowNotification { get { return this.polylinearShowNotification; } }

    public int BlockCount { get { return this.blockCnt; } }
    public bool BlockNotification { get { return this.blockShowNotification; } }

    public int MissingFontCount { get { return this.missingFontCnt; } }
    public bool MissingFontNotification { get { return this.missingFontShowNotification; } }
    public List<string> MissingFontList { get { return this.fontNames; } }
}
