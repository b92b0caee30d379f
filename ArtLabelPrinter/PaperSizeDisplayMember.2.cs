/*
 * Wraps a PaperSize so list controls show its PaperName, and converts implicitly back to the same
 * wrapped PaperSize instance.
 */
using System.Drawing.Printing;

namespace ArtLabelPrinter {
    public class PaperSizeDisplayMember {
        private PaperSize myps;
        public PaperSizeDisplayMember(PaperSize ps) {
            myps = ps;
        }

        public override string ToString() {
            return myps.PaperName;
        }

        static public implicit operator PaperSize( PaperSizeDisplayMember psdm ) {
            return psdm.myps;
        }
    }
}
