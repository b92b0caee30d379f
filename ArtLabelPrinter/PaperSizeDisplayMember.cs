/*
 * Wraps a PaperSize so list controls show its PaperName, and the implicit conversion returns the
 * wrapped PaperSize when a selected item is read back.
 */
using System.Drawing.Printing;

namespace ArtLabelPrinter
{
    public class PaperSizeDisplayMember
    {
        PaperSize m_PaperSize;

        public PaperSizeDisplayMember(PaperSize ps)
        {
            m_PaperSize = ps;
        }

        public override string ToString()
        {
            return m_PaperSize.PaperName;
        }

        public static implicit operator PaperSize(PaperSizeDisplayMember psdm)
        {
            return psdm.m_PaperSize;
        }
    }
}
