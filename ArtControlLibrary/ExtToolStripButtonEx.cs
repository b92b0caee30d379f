/*
 * A ToolStrip button that picks its shown Image from separate small and large icons or images, and
 * that can repeat its click while the left mouse button is held. Every image setter and each
 * visibility change runs UpdateImage, and painting runs it again while Image is empty. A press
 * records its time and, when AutoRepeat is set, starts a lazily built timer. Once AutoRepeatDelay
 * has passed, each tick raises ClickRibbon and the base click, with the interval scaled by
 * AutoRepeatDecay. A normal click raises ClickRibbon and then reaches the base button only if
 * CheckClickAllowed returns true.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using Qios.DevSuite.Components;

namespace ArtControlLibrary
{
    /// <summary>
    /// Returning false stops ToolStripButtonEx.OnClick from passing the click on to the base
    /// button.
    /// </summary>
    public delegate bool CheckClickAllowedEventHandler(object sender, System.EventArgs e);

    public class ToolStripButtonEx : ToolStripButton
    {
        private Icon _iconSmall;
        private Icon _iconLarge;
        private Image _imageSmall;
        private Image _imageLarge;
        private bool _useLarge;

        /// <summary>
        /// Setting any of the four image sources reruns UpdateImage, so Image follows at once.
        /// </summary>
        [DefaultValue(null)]
        [Localizable(true)]
        [TypeConverter(typeof(ImageConverter))]
        [Editor("System.Drawing.Design.ImageEditor, System.Drawing.Design, Version=2.0.0.0, " +
            "Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
        public Icon IconSmall
        {
            get
            {
                return _iconSmall;
            }
            set
            {
                _iconSmall = value;
                UpdateImage();
            }
        }

        [DefaultValue(null)]
        [Localizable(true)]
        public Icon IconLarge
        {
            get
            {
                return _iconLarge;
            }
            set
            {
                _iconLarge = value;
                UpdateImage();
            }
        }

        [DefaultValue(null)]
        public Image ImageSmall
        {
            get
            {
                return _imageSmall;
            }
            set
            {
                _imageSmall = value;
                UpdateImage();
            }
        }

        [DefaultValue(null)]
        public Image ImageLarge
        {
            get
            {
                return _imageLarge;
            }
            set 
            {
                _imageLarge = value;
                UpdateImage();
            }
        }

        /// <summary>
        /// Hidden from designer serialization because UpdateImage sets Image at runtime from the
        /// four source properties.
        /// </summary>
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(true)]
        public override Image Image
        {
            get
            {
                return base.Image;
            }
            set
            {
                base.Image = value;
            }
        }

        public bool UseLargeImage
        {
            get
            {
                return _useLarge;
            }
            set
            {
                _useLarge = value;
                UpdateImage();
            }
        }

        public ToolStripButtonEx()
        {
            // The field is static, so one always-true delegate is made once and shared by every
            // button. Subscribing it keeps CheckClickAllowed non-null, so OnClick can invoke the
            // event without a null check.
            if (m_checkClickAllowed == null)
            {
                m_checkClickAllowed = delegate(object sender, EventArgs e)
                {
                    return true;
                };
            }
            // Custom routed event handler delegate 
            CheckClickAllowed += m_checkClickAllowed;

            // A decay of 1 keeps the repeat interval steady, and repeating starts only after the
            // button has been held for 2000 ms.
            AutoRepeatDecay = 1;
            AutoRepeatDelay = 2000;
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            UpdateImage();
            
            base.OnVisibleChanged(e);
        }
               
        protected override void OnPaint(PaintEventArgs e)
        {
            // Fills Image for a button that is painted before any source has produced an image.
            if (Image == null)
            {
                UpdateImage();
            }
            base.OnPaint(e);
        }

        public void UpdateImage()
        {
            // Large mode applies only when a large icon or large image exists; otherwise the else
            // branch prefers small sources. Within either size the icon wins over the image, and
            // each call converts the icon to a new bitmap.
            if (UseLargeImage && (ImageLarge != null || _iconLarge != null))
            {
                if (_iconLarge != null)
                {
                    Image = _iconLarge.ToBitmap();
                    return;
                }
                else if (ImageLarge != null)
                {
                    Image = ImageLarge;
                    return;
                }
                else if (_iconSmall != null)
                {
                    Image = _iconSmall.ToBitmap();
                    return;
                }
                else if(_imageSmall != null)
                {
                    Image = _imageSmall;
                    return;
                }

            }
            else
            {
                //Use small icon when UseLarge is false
                if (_iconSmall != null)
                {
                    Image = _iconSmall.ToBitmap();
                    return;
                }
                else if(_imageSmall != null)
                {
                    Image = _imageSmall;
                    return;
                }
                else if (_iconLarge != null)
                {
                    Image = _iconLarge.ToBitmap();
                    return;
                }
                else
                {
                    // With no source set this assigns null, so OnPaint calls UpdateImage again on
                    // every paint.
                    Image = ImageLarge;
                    return;
                }
            }
        }

        /// <summary>
        /// Backing field, filled on the first access to the Timer property.
        /// </summary>
        Timer m_autoRepeatTimer;
        private Timer Timer
        {
            get
            {
                // Built disabled with a 10000 ms interval; OnMouseDown sets the real interval and
                // enables it.
                if (m_autoRepeatTimer == null)
                {
                    m_autoRepeatTimer = new Timer();
                    m_autoRepeatTimer.Interval = 10000;
                    m_autoRepeatTimer.Enabled = false;
                    m_autoRepeatTimer.Tick += delegate(object sender, EventArgs e)
                    {
                        // A left button released outside OnMouseUp still ends the repeat here. The
                        // delay check below runs on the same tick, so one more click can still
                        // fire.
                        if (Control.MouseButtons != MouseButtons.Left)
                        {
                            FiredClicks = 0;
                            Timer.Enabled = false;
                        }
                        // lastRepeat is set only in OnMouseDown, so once the delay has passed,
                        // every tick fires a click.
                        if ((DateTime.Now - lastRepeat).TotalMilliseconds > AutoRepeatDelay)
                        {
                            FiredClicks++;
                            // Each repeat multiplies the interval by AutoRepeatDecay, with a floor
                            // of a tenth of AutoRepeatInterval. For example, 400 ms with a decay
                            // of 0.5 gives 200, 100 and 50, then stays at 40.
                            m_autoRepeatTimer.Interval = (int)Math.Max(AutoRepeatInterval * 0.1f, m_autoRepeatTimer.Interval * AutoRepeatDecay);
                            if (ClickRibbon != null)
                            {
                                ClickRibbon(this, null);
                            }
                            // Calls base.OnClick directly with the repeat count, so repeated
                            // clicks skip this class's OnClick and its CheckClickAllowed test.
                            base.OnClick(new AutoRepeatArgs(FiredClicks));
                        }
                    };
                }
                return m_autoRepeatTimer;
            }
        }

        /// <summary>
        /// True only while the timer runs and the press has outlasted AutoRepeatDelay, which is the
        /// time during which repeat clicks fire.
        /// </summary>
        public bool FiringClicks
        {
            get
            {
                if (Timer.Enabled)
                {
                    return (DateTime.Now - lastRepeat).TotalMilliseconds > AutoRepeatDelay;
                }
                return false;
            }
        }

        /// <summary>
        /// Number of repeat clicks in the current hold; reset to zero on mouse up or when the tick
        /// finds the left button released.
        /// </summary>
        public int FiredClicks;
        /// <summary>
        /// Time of the latest mouse-down; AutoRepeatDelay is measured from it.
        /// </summary>
        DateTime lastRepeat; 

        [DefaultValue(400)]
        private int autoRepeatInterval = 400;

        [Description("A click event will be fired at an interval whilst the button is held down")]
        [DefaultValue(false)]
        public bool AutoRepeat { get; set; }

        [DefaultValue(400)]
        [Description("Initial repeat interval for the timer in milliseconds")]
        public int AutoRepeatInterval
        {
            get { return autoRepeatInterval; }
            set
            {
                // Zero only stops the timer; the stored interval keeps its previous value.
                if (value == 0)
                {
                    value = 1; Timer.Enabled = false;
                    return;
                }
                if (value != 0)
                {
                    // Any other value is stored and also applied to the timer, which is created
                    // here if it does not exist yet.
                    autoRepeatInterval = value;
                    Timer.Interval = value;
                }
            }
        }

        [DefaultValue(2000)]
        [Description("Initial delay before auto-repeat is fired in milliseconds")]
        public int AutoRepeatDelay { get; set; }

        [DefaultValue(1.0f)]
        [Description("Each interval is multiplied by the decay value either increasing or decreasing speed")]
        public float AutoRepeatDecay { get; set; }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            this.Image = this.Image;
            // Each press resets the timer interval from AutoRepeatInterval, undoing the decay from
            // the last hold. The timer runs only when AutoRepeat is set.
            if (AutoRepeatInterval == 0)
            {
                Timer.Enabled = false;
            }
            else
            {
                this.lastRepeat = DateTime.Now;
                Timer.Enabled = AutoRepeat;
                Timer.Interval = AutoRepeatInterval;
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Raised with null event args before every click, including each auto-repeated one.
        /// </summary>
        public event QCompositeEventHandler ClickRibbon;

        static CheckClickAllowedEventHandler m_checkClickAllowed;

        public event CheckClickAllowedEventHandler CheckClickAllowed;

        protected override void OnClick(EventArgs e)
        {
            if (ClickRibbon != null)
            {
                ClickRibbon(this, null);
            }
            // A multicast delegate call returns only the last handler's result, so a false from an
            // earlier handler is overridden by a later true.
            bool closedWindow = CheckClickAllowed(this, e);

            if (closedWindow)
            {
                base.OnClick(e);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Ends any repeat sequence, so the next hold counts from zero again.
            FiredClicks = 0;
            Timer.Enabled = false;
            base.OnMouseUp(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
        }
    }
}
