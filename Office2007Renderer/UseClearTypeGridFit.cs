/*
 * Switches a Graphics object to ClearType grid-fitted text for the span of a using block, then
 * Dispose restores the earlier hint.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
namespace Office2007Renderer
{
    public class UseClearTypeGridFit : IDisposable
    {
        private Graphics _g;
        private System.Drawing.Text.TextRenderingHint _originalMode;
        public UseClearTypeGridFit(Graphics g)
        {
            _g = g;
            // Read before the change so that Dispose restores the caller's own hint.
            _originalMode = _g.TextRenderingHint;
            _g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
        }
        public void Dispose()
		{
			_g.TextRenderingHint = _originalMode;
		}
    }
}
