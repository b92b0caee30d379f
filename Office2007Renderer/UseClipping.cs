/*
 * Narrows a Graphics clip for the span of a using block, to a path or a region, and Dispose
 * restores the clip saved at construction.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
namespace Office2007Renderer
{
    public class UseClipping : IDisposable
    {
        public UseClipping(Graphics g, GraphicsPath path)
		{
			this.g_ = g;
			this.originalRegion_ = g.Clip;
			// Intersecting a clone leaves originalRegion_ intact for Dispose, and the new clip
			// covers only the overlap of the old clip and the path.
			Region region = this.originalRegion_.Clone();
			region.Intersect(path);
			this.g_.Clip = region;
		}

		public UseClipping(Graphics g, Region region)
		{
			this.g_ = g;
			this.originalRegion_ = g.Clip;
			Region region2 = this.originalRegion_.Clone();
			region2.Intersect(region);
			this.g_.Clip = region2;
		}

		public void Dispose()
		{
			this.g_.Clip = this.originalRegion_;
		}

		private Graphics g_;

		private Region originalRegion_;
    }
}
