/*
 * Scoped setting switches for a Graphics object: each constructor saves the current value and
 * applies anti-aliased smoothing or ClearType grid-fit text, and Dispose writes the saved value
 * back. Inside a using block the setting is restored even if drawing throws.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace Office2007Renderer
{
	public class UseAntiAlias : IDisposable
	{
		private Graphics g;

		private SmoothingMode previousSmoothingMode;
		public UseAntiAlias(Graphics g)
		{
			this.g = g;
			this.previousSmoothingMode = this.g.SmoothingMode;
			this.g.SmoothingMode = SmoothingMode.AntiAlias;
		}
		public void Dispose()
		{
			// Writes back the saved mode unconditionally, so any change made inside the scope is
			// lost; nested scopes must end in reverse order to leave the original mode.
			this.g.SmoothingMode = this.previousSmoothingMode;
		}
	}
	public class UseClearTypeGridFit : IDisposable
	{
		private Graphics graphics;

		private System.Drawing.Text.TextRenderingHint previousTextRenderingHint;
		public UseClearTypeGridFit(Graphics g)
		{
			this.graphics = g;
			this.previousTextRenderingHint = this.graphics.TextRenderingHint;
			this.graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
		}
		public void Dispose()
		{
			// Restores the hint saved at construction, overriding any change made while the scope
			// was open.
			System.Drawing.Graphics graphics = this.graphics;
			graphics.TextRenderingHint = previousTextRenderingHint;
		}
	}
}
