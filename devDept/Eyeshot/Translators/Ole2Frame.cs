/*
 * Builds a picture entity on the given plane and size, filled with a generated placeholder image
 * and drawn unlit.
 */
using System;

namespace devDept.Eyeshot.Translators
{
	[Serializable]
	public class Ole2Frame : Entities.Picture
	{
		#region Constructors

		public Ole2Frame(Geometry.Plane plane, double width, double height)
			: base(plane, width, height, null, false)
		{
			// The base constructor gets a null image, so the placeholder is created and assigned
			// here afterwards.
			Image = (System.Drawing.Image) createImage();
			Lighted = false;
		}

		protected Ole2Frame(Ole2Frame another) : base(another) { }


		#endregion

		#region Methods

		System.Drawing.Bitmap createImage()
		{
			int size = 256;

			var img = new System.Drawing.Bitmap(size, size, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

			using (var gfx = System.Drawing.Graphics.FromImage(img))
			using (var font = new System.Drawing.Font("Arial", 10, System.Drawing.FontStyle.Regular))
			{
				var rect = new System.Drawing.Rectangle(0, 0, size, size);
				// Centering on both axes puts the label in the middle of the 256 by 256 square.
				var sf = new System.Drawing.StringFormat {Alignment = System.Drawing.StringAlignment.Center, LineAlignment = System.Drawing.StringAlignment.Center};
				gfx.FillRectangle(System.Drawing.Brushes.White, rect);
				gfx.DrawString("OLE II", font, System.Drawing.Brushes.Black, rect, sf);
			}

			return img;
		}

		public override object Clone()
		{
			// Clone keeps the Ole2Frame type by going through the protected copy constructor.
			return new Ole2Frame(this);
		}

		#endregion

	}
}
