/*
 * Scoped clipping for a Graphics object: each constructor narrows the current clip to its
 * intersection with a path or a region, and Dispose puts back the clip saved at construction.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace Office2007Renderer
{
	public class UseClipping : IDisposable
	{
		private Graphics g;

		private Region previousClip;
		public UseClipping(Graphics g, GraphicsPath path)
		{
			this.g = g;
			this.previousClip = g.Clip;
			// Intersecting a clone leaves the saved region unchanged, so Dispose restores the true
			// prior clip; nested scopes keep narrowing.
			Region region = this.previousClip.Clone();
			region.Intersect(path);
			this.g.Clip = region;
		}
		public UseClipping(Graphics g, Region region)
		{
			this.g = g;
			this.previousClip = g.Clip;
			Region region2 = this.previousClip.Clone();
			region2.Intersect(region);
			this.g.Clip = region2;
		}
		public void Dispose()
		{
			Graphics graphics = this.g;
			graphics.Clip = this.previousClip;
		}
	}
}
