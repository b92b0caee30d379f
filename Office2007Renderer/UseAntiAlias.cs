/*
 * Switches a Graphics object to anti-aliased smoothing for the span of a using block, and Dispose
 * puts back the mode that was captured when it was built.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
namespace Office2007Renderer
{
    public class UseAntiAlias : IDisposable
    {
        private Graphics _g;
        private SmoothingMode _originalMode;
        public UseAntiAlias(Graphics g)
        {
            _g = g;
            _originalMode = _g.SmoothingMode;
            _g.SmoothingMode = SmoothingMode.AntiAlias;
        }
        public void Dispose()
		{
			_g.SmoothingMode = _originalMode;
		}
    }
}
