/*
 * Renders the panel's Text as a barcode background image. A change to Symbology, Text or
 * MaxBarHeight redraws the image through BarcodeDrawFactory. The minimum scroll size is then set
 * to the size of the image.
 */
using CaldaRen.Barcode;
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
namespace ArtControlLibrary
{
    public class BarcodePanel : Panel
    {
        private BarcodeSymbology _symbology;
       
        /// <summary>
        /// Passed to Draw as the bar height limit; the 30 matches the DefaultValue attribute below.
        /// </summary>
        private int _maxBarHeight = 30;
       
        public BarcodePanel()
            : base()
        {
            this.BackColor = Color.White;
            this.BackgroundImageLayout = ImageLayout.Center;
            this.BorderStyle = BorderStyle.FixedSingle;
        }

        [Category("Appearance"),
        Description("Gets/sets the barcode symbology used by this control."),
        DefaultValue(BarcodeSymbology.None),
        TypeConverter(typeof(EnumConverter))]
        public BarcodeSymbology Symbology
        {
            get { return _symbology; }
            set
            {
                // Assigning the current value again skips the redraw.
                if (_symbology != value)
                {
                    _symbology = value;
                    this.UpdateBackgroundImage();
                }
            }
        }

        /// <summary>
        /// Text is made browsable so that a text change rebuilds the barcode.
        /// </summary>
        [Browsable(true)]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                if (base.Text != value)
                {
                    base.Text = value;
                    this.UpdateBackgroundImage();
                }
            }
        }

        [Category("Appearance"),
        Description("Gets/sets the maximum height of the rendered barcode bars."),
        DefaultValue(30)]
        public int MaxBarHeight
        {
            get { return _maxBarHeight; }
            set
            {
                if (_maxBarHeight != value)
                {
                    _maxBarHeight = value;
                    this.UpdateBackgroundImage();
                }
            }
        }

        private void UpdateBackgroundImage()
        {
            // No image is drawn when the symbology is None or the text is null or empty.
            if (_symbology != BarcodeSymbology.None && !String.IsNullOrEmpty(this.Text))
            {
                // Any exception from the factory or from Draw is swallowed, which leaves the panel
                // without an image rather than failing the setter.
                try
                {
                    this.BackgroundImage = BarcodeDrawFactory.GetSymbology(_symbology).Draw(this.Text, _maxBarHeight);
                }
                catch
                {
                    this.BackgroundImage = null;
                }
            }
            else
            {
                this.BackgroundImage = null;
            }

            // The scroll minimum follows the image and is zero when there is no image.
            if (this.BackgroundImage == null)
            {
                this.AutoScrollMinSize = new Size(0, 0);
            }
            else
            {
                this.AutoScrollMinSize = this.BackgroundImage.Size;
            }
        }
    }
}
