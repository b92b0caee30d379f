/*
 * Supplies list and toolbar pieces for a Windows Forms interface: a template list entry that
 * caches layer, material and thickness from the strategy it wraps and filters lists on them; a
 * tool strip button with icon and image switching and press-and-hold auto-repeat; a tool strip
 * check box; and a combo box of installed font families. TemplateMapItemWithStyle reads its cached
 * values once, in its constructors. GetCustomFilter then matches those values against the layer,
 * material, thickness and name the caller supplies. ToolStripButtonEx sends every image source
 * through UpdateImage and each ordinary click through a chain of veto handlers, while its timer
 * raises repeat clicks between mouse down and mouse up.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

using ArtMessageBox;
using ArtCollections;
using CaldaRen;

using Qios.DevSuite.Components;

using SettingsData;
using SettingsData.Toolpathing;
using SettingsData.Engraving;

namespace ArtControlLibrary
{
    /// <summary>
    /// List entry that wraps a template, carries an optional display style and keeps a copy of the
    /// strategy's layer, material and thickness so filters can compare them without casting again.
    /// An entry built with a null template counts as a category heading.
    /// </summary>
    public class TemplateMapItemWithStyle : TemplateMapItemDisplay, ICustomFilter, IItemCustomStyle
    {
        ItemCustomStyle _style = null;
        string _layerName = String.Empty;
        string _materialName = String.Empty;
        double _materialThickness;
        /// <summary>
        /// True only when the entry was built with a null template; such entries always pass the
        /// custom filter.
        /// </summary>
        bool _isCategoryItem = false;

        public TemplateMapItemWithStyle() : base()
        {
            _style = null;
        }

        /// <summary>
        /// Copies the style reference but reads layer, material and thickness again from the other
        /// entry's template rather than copying its cached fields. The wrapped template must be a
        /// TemplateMapItem whose Template is the strategy type that matches the category, or the
        /// casts throw InvalidCastException. Categories outside both groups keep empty strings and
        /// zero.
        /// </summary>
        public TemplateMapItemWithStyle(TemplateMapItemWithStyle other)
            : base(other)
        {
            _style = other._style;
            if (other.Template != null)
            {
                _layerName = String.Empty;
                _materialName = String.Empty;
                _materialThickness = 0;

                // These toolpath-like categories are all read as a ToolpathingStrategy.
                if (other.Category == TemplateCategoryDisplay.ToolpathStrategy ||
                    other.Category == TemplateCategoryDisplay.LeadInOut ||
                    other.Category == TemplateCategoryDisplay.TagPoints ||
                    other.Category == TemplateCategoryDisplay.Hyperlink ||
                    other.Category == TemplateCategoryDisplay.TabPoints
                    )
                {
                    ToolpathingStrategy tool = (ToolpathingStrategy)((TemplateMapItem)other.Template).Template;
                    if (tool != null)
                    {
                        if (tool.LayerName != null) _layerName = tool.LayerName;
                        if (tool.MaterialName != null) _materialName = tool.MaterialName;
                        // Thickness stays 0 when the strategy gives none, and the filter reads an
                        // entry thickness of 0 as matching any thickness.
                        if (tool.MaterialThickness != null)
                        {
                            _materialThickness = (double)tool.MaterialThickness;
                        }
                    }
                }
                else if (other.Category == TemplateCategoryDisplay.EngraveStrategy || other.Category == TemplateCategoryDisplay.Font)
                {
                    EngravingStrategy eng = (EngravingStrategy)((TemplateMapItem)other.Template).Template;
                    if (eng != null)
                    {
                        if (eng.LayerName != null) _layerName = eng.LayerName;
                        if (eng.MaterialName != null) _materialName = eng.MaterialName;
                        if (eng.MaterialThickness != null)
                        {
                            _materialThickness = (double)eng.MaterialThickness;
                        }
                    }
                }
                
            }
            else
            {
                // No template means a category heading, so the cached values stay empty and zero.
                this._isCategoryItem = true;
            }
        }

        public TemplateMapItemWithStyle(ItemCustomStyle style) : base()
        {
            _style = style;
        }

        /// <summary>
        /// Same extraction as the copy constructor, taking the strategy from Template.Template
        /// through a TemplateMapItem cast.
        /// </summary>
        public TemplateMapItemWithStyle(TemplateMapItemDisplay Template, string Name, string CategorizedName, TemplateCategoryDisplay Category, ItemCustomStyle style)
            : base(Template, Name, CategorizedName, Category)
        {
            _style = style;
            if (Template != null)
            {
                _layerName = String.Empty;
                _materialName = String.Empty;
                _materialThickness = 0;
                
                if (Category == TemplateCategoryDisplay.ToolpathStrategy ||
                    Category == TemplateCategoryDisplay.LeadInOut ||
                    Category == TemplateCategoryDisplay.TagPoints ||
                    Category == TemplateCategoryDisplay.Hyperlink ||
                       Category == TemplateCategoryDisplay.TabPoints
                    )
                {
                    ToolpathingStrategy tool = (ToolpathingStrategy)((TemplateMapItem)Template.Template).Template;
                    if (tool != null)
                    {
                        if (tool.LayerName != null) _layerName = tool.LayerName;
                        if (tool.MaterialName != null) _materialName = tool.MaterialName;
                        if (tool.MaterialThickness != null)
                        {
                            _materialThickness = (double)tool.MaterialThickness;
                        }
                    }
                }
                else if (Category == TemplateCategoryDisplay.EngraveStrategy || Category == TemplateCategoryDisplay.Font)
                {
                    EngravingStrategy eng = (EngravingStrategy)((TemplateMapItem)Template.Template).Template;
                    if (eng != null)
                    {
                        if (eng.LayerName != null) _layerName = eng.LayerName;
                        if (eng.MaterialName != null) _materialName = eng.MaterialName;
                        if (eng.MaterialThickness != null)
                        {
                            _materialThickness = (double)eng.MaterialThickness;
                        }
                    }
                }
                
            }
            else
            {
                this._isCategoryItem = true;
            }
        }

        /// <summary>
        /// Variant for a raw TemplateMapItem and the TemplateCategory enum; the strategy is cast
        /// straight from Template.Template, with no display wrapper to go through.
        /// </summary>
        public TemplateMapItemWithStyle(TemplateMapItem Template, string Name, string CategorizedName, TemplateCategory Category, ItemCustomStyle style)
            : base(Template, Name, CategorizedName, Category)
        {
            _style = style;
            if (Template != null)
            {
                _layerName = String.Empty;
                _materialName = String.Empty;
                _materialThickness = 0;
                
                if (Category == TemplateCategory.ToolpathStrategy ||
                    Category == TemplateCategory.LeadInOut ||
                    Category == TemplateCategory.TagPoints ||
                    Category == TemplateCategory.Hyperlink ||
                       Category == TemplateCategory.TabPoints
                    )
                {
                    ToolpathingStrategy tool = (ToolpathingStrategy)Template.Template;
                    if (tool != null)
                    {
                        if (tool.LayerName != null) _layerName = tool.LayerName;
                        if (tool.MaterialName != null) _materialName = tool.MaterialName;
                        if (tool.MaterialThickness != null)
                        {
                            _materialThickness = (double)tool.MaterialThickness;
                        }
                    }
                }
                else if (Category == TemplateCategory.EngraveStrategy || Category == TemplateCategory.Font)
                {
                    EngravingStrategy eng = (EngravingStrategy)Template.Template;
                    if (eng != null)
                    {
                        if (eng.LayerName != null) _layerName = eng.LayerName;
                        if (eng.MaterialName != null) _materialName = eng.MaterialName;
                        if (eng.MaterialThickness != null)
                        {
                            _materialThickness = (double)eng.MaterialThickness;
                        }
                    }
                }
            
            }
            else
            {
                this._isCategoryItem = true;
            }
        }

        /// <summary>
        /// Declared with new, so a reference typed as the base class does not reach these getters
        /// or their cached values.
        /// </summary>
        public new string LayerName { get { return this._layerName; } }
        public new string MaterialName { get { return this._materialName; } }
        public new double MaterialThickness { get { return this._materialThickness; } }
        public new bool IsCategoryEntry { get { return this._isCategoryItem; } }


        /// <summary>
        /// Explicit implementation: the style is reachable only through an IItemCustomStyle
        /// reference, and it is null when no style was given.
        /// </summary>
        ItemCustomStyle IItemCustomStyle.GetItemStyle()
        {
            return this._style;
        }

        //used for custom display filters
        static Func<TemplateMapItemWithStyle, bool> IsStartsWithA()
        {
            // Passes category headings and any entry whose category value is below 10, whatever
            // the filter arguments are.
            return (p => p.IsCategoryEntry || (int)(p.Category) < 10);
        }
        /// <summary>
        /// Match for the remaining entries. An entry passes when its layer is empty or equals
        /// layername, and its material fits, and its thickness fits. Material fits when matName is
        /// empty and the entry has a material, or when matName is set and the entry's material
        /// equals it or is empty. Thickness fits when matThickness is 0, or the entry's thickness
        /// is equal or 0. Because &amp;&amp; binds before ||, an entry whose Name equals name
        /// passes on its own. Example: with "Cut", "MDF" and 6, an entry on "Cut" with material ""
        /// and thickness 0 passes.
        /// </summary>
        static Func<TemplateMapItemWithStyle, bool> ContainsC(string layername, string matName, double matThickness, string name)
        {
            return (p => !(p.IsCategoryEntry || (int)(p.Category) < 10) && (p.LayerName == String.Empty || p.LayerName == layername) && ((matName == String.Empty && p.MaterialName.Length > 0 || matName != String.Empty && (p.MaterialName == matName || p.MaterialName == String.Empty)) && (matThickness == 0 || (matThickness != 0 && (p.MaterialThickness == matThickness || p.MaterialThickness == 0)))) || p.Name == name);
        }

        /// <summary>
        /// Needs exactly four parameters: layer name, material name, thickness as a boxed double,
        /// and name. Any other boxed type fails the unboxing cast with InvalidCastException, and a
        /// null element throws NullReferenceException at ToString; both happen at call time. The
        /// returned query is deferred, so the predicates run when it is enumerated.
        /// </summary>
        public static IQueryable<TemplateMapItemWithStyle> GetCustomFilter(List<TemplateMapItemWithStyle> unfilteredList, object[] parameters)
        {
            if (parameters == null || parameters.Length != 4)
            {
                throw new ArgumentException("TemplateMapItemWithStyle.GetCustomFilter:Missing Parameter - unable to complete filter");
            }

            // after the above has passed, get on with the query
            IQueryable<TemplateMapItemWithStyle> items = unfilteredList.AsQueryable();

            items = items.Where(
                PredicateBuilder.Or<TemplateMapItemWithStyle>(IsStartsWithA(),
                ContainsC(parameters[0].ToString(), parameters[1].ToString(), (double)parameters[2], parameters[3].ToString()))).AsQueryable<TemplateMapItemWithStyle>();

            return items;
            
        }
    }

    /// <summary>
    /// Tool strip button that builds its displayed image from optional small and large icons or
    /// images, lets listeners veto clicks, and can repeat clicks while the left button is held.
    /// </summary>
    public class ToolStripButtonEx : ToolStripButton
    {
        /// <summary>
        /// Shared allow-everything handler that starts every instance's veto chain.
        /// </summary>
        static CheckClickAllowedEventHandler defaultChecKLock;

        /// <summary>
        /// Veto chain called by OnClick. A multicast delegate returns the result of its last
        /// handler, so the handler added most recently decides.
        /// </summary>
        CheckClickAllowedEventHandler checkLock;
        
        Icon _iconSmall,  _iconLarge;
        Image _imageSmall, _imageLarge;
        
        bool _useLargeImage;

        // Autorepeat / auto-decay
        private Size _iconSize = Size.Empty;
        /// <summary>
        /// Created lazily by AutoTimer; drives the repeat clicks.
        /// </summary>
        private Timer _timer;
        /// <summary>
        /// Count of repeat clicks in the current hold; reset on mouse up or when a tick finds the
        /// left button released.
        /// </summary>
        public int FiredClicks;
        private bool _autoRepeat = false;
        [DefaultValue(400)]
        private int _interval = 400;
        private int _delay = 2000;
        /// <summary>
        /// Multiplier applied to the timer interval after each repeat click; 1.0 keeps the rate
        /// steady.
        /// </summary>
        private float _decay = 1.0f;
        /// <summary>
        /// Time of the last mouse down; repeats begin once AutoRepeatDelay milliseconds have passed
        /// since then.
        /// </summary>
        private DateTime _timerStart;

        #region Properties

        static bool alwaysA(object a, EventArgs e)
        {
            return true;
        }
        
        public ToolStripButtonEx()
        {
            // The first button constructed creates the static handler, and later buttons reuse it.
            if (defaultChecKLock == null) defaultChecKLock = new CheckClickAllowedEventHandler(alwaysA);
            this.checkLock = defaultChecKLock;
            _iconSize = System.Drawing.Size.Empty; // Defer size defaulting until render time.
            this.AutoRepeatDecay = 1.0f;
        }

        /// <summary>
        /// Rebuilds the image on every visibility change so the shown source matches the current
        /// settings.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            UpdateImage();
            base.OnVisibleChanged(e);
        }

        #region Events

        public event QCompositeEventHandler ClickRibbon;
        public event CheckClickAllowedEventHandler CheckClickAllowed
        {
            // Lock-free add: reads the chain, builds the combined delegate and swaps it in only if
            // no other thread changed the field in the meantime; otherwise it retries.
            add
            {
                CheckClickAllowedEventHandler prevHandler;
                CheckClickAllowedEventHandler currentGetHandler;
                do
                {
                    prevHandler = checkLock;
                    CheckClickAllowedEventHandler newHandler = (CheckClickAllowedEventHandler)System.Delegate.Combine(prevHandler, value);
                    currentGetHandler = System.Threading.Interlocked.CompareExchange<CheckClickAllowedEventHandler>(ref checkLock, newHandler, prevHandler);
                }
                while (currentGetHandler != prevHandler);
            }
            // Same retry loop for removal. Removing a handler that was never added leaves the
            // chain unchanged.
            remove
            {
                CheckClickAllowedEventHandler prevHandler;
                CheckClickAllowedEventHandler currentGetHandler;
                do
                {
                    prevHandler = checkLock;
                    CheckClickAllowedEventHandler newHandler = (CheckClickAllowedEventHandler)System.Delegate.Remove(prevHandler, value);
                    currentGetHandler = System.Threading.Interlocked.CompareExchange<CheckClickAllowedEventHandler>(ref checkLock, newHandler, prevHandler);
                }
                while (currentGetHandler != prevHandler);
            }
        }

        #endregion

        [DefaultValue(false)]
        public bool UseLargeImage
        {
            get
            {
                return _useLargeImage;
            }
            set
            {
                _useLargeImage = value;
                UpdateImage();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Builds the image lazily when none is set but a source exists, for example after
            // Image was set to null.
            if (base.Image == null && (_iconLarge != null || _imageLarge != null || _iconSmall != null || _imageSmall != null)) UpdateImage();

            base.OnPaint(e);
        }

        /// <summary>
        /// Picks the displayed image. With UseLargeImage set and a large source present, a large
        /// icon wins over a large image. Otherwise the order is small icon, small image, large
        /// icon, large image, then null. Example: with only ImageSmall and IconLarge set, false
        /// shows ImageSmall and true shows the rendered IconLarge.
        /// </summary>
        public void UpdateImage()
        {
            Image oldImage = base.Image;

            if (_useLargeImage && (_imageLarge != null || _iconLarge != null))
            {
                if (_iconLarge != null) base.Image = ExtractIcon(_iconLarge);
                else if (_imageLarge != null) base.Image = _imageLarge;
                else if (_iconSmall != null) base.Image = ExtractIcon(_iconSmall);
                else if (_imageSmall != null) base.Image = _imageSmall;
                else base.Image = null;
            }
            else
            {
                if (_iconSmall != null) base.Image = ExtractIcon(_iconSmall);
                else if (_imageSmall != null) base.Image = _imageSmall;
                else if (_iconLarge != null) base.Image = ExtractIcon(_iconLarge);
                else if (_imageLarge != null) base.Image = _imageLarge;
                else base.Image = null;
            }

            // Each icon render makes a new Bitmap, so an icon source always causes a repaint,
            // while a plain image repaints only when the reference changes.
            if (base.Image != oldImage) this.Invalidate();
        }

        /// <summary>
        /// Renders the icon into a new Bitmap of IconSize, or 32 by 32 when IconSize is empty.
        /// Icon(icon, size) selects the icon's closest stored size, which is then scaled
        /// bicubically to fill the bitmap.
        /// </summary>
        private Bitmap ExtractIcon(Icon icon)
        {
            Size size = this._iconSize;
            if (size.IsEmpty) size = new Size(32, 32);
            Bitmap bm = new Bitmap(size.Width, size.Height);
            using (Graphics g = Graphics.FromImage(bm))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                Icon i = new Icon(icon, size);
                g.DrawImage(i.ToBitmap(), new Rectangle(Point.Empty, size));
            }
            return bm;
        }

        /// <summary>
        /// Hidden from the designer and not serialized, since the shown image comes from the icon
        /// and image properties and their setters rebuild it.
        /// </summary>
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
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

        public Size IconSize
        {
            get { return this._iconSize; }
            set
            {
                this._iconSize = value;
                // Only icons are rendered at IconSize and plain images are shown as they are, so
                // the refresh is skipped when no icon is set.
                if (this._iconSmall != null || this._iconLarge != null) this.UpdateImage();
            }
        }

        [Localizable(true)]
        [DefaultValue(null)]
        public Icon IconLarge
        {
            get { return this._iconLarge; }
            set
            {
                this._iconLarge = value;
                UpdateImage();
            }
        }

		[TypeConverterAttribute(typeof(System.Drawing.ImageConverter))]
		[EditorAttribute("System.Drawing.Design.ImageEditor, System.Drawing.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
		[Localizable(true)]
		[DefaultValue(null)]
        public Icon IconSmall
        {
            get { return this._iconSmall; }
            set
            {
                this._iconSmall = value;
                UpdateImage();
            }
        }
        
        [DefaultValue(null)]
        public Image ImageLarge
        {
            get { return this._imageLarge; }
            set
            {
                this._imageLarge = value;
                UpdateImage();
            }
        }

        [DefaultValue(null)]
        public Image ImageSmall
        {
            get { return this._imageSmall; }
            set
            {
                this._imageSmall = value;
                UpdateImage();
            }
        }
        #endregion

        /// <summary>
        /// Returns the repeat timer, creating it on first use. On each tick, if the left button is
        /// no longer down, the count resets and the timer stops. Once AutoRepeatDelay has passed
        /// since mouse down, the tick raises ClickRibbon and a click carrying the repeat count.
        /// Repeat clicks call base OnClick directly, so the CheckClickAllowed chain is not
        /// consulted.
        /// </summary>
        private Timer AutoTimer()
        {
            if (_timer == null)
            {
                _timer = new Timer();
                _timer.Interval = 10000; // Nice, safe, long value.  Remember it is the timeout not the repeat interval.
                _timer.Enabled = false;
                _timer.Tick += (sender, e) =>
                {
                    if (System.Windows.Forms.Control.MouseButtons != System.Windows.Forms.MouseButtons.Left)
                    {
                        FiredClicks = 0;
                        AutoTimer().Enabled = false;
                    }
                    if ((DateTime.Now - this._timerStart).TotalMilliseconds > this.AutoRepeatDelay)
                    {
                        FiredClicks++;
                        // The next interval is the current one times AutoRepeatDecay, never below
                        // a tenth of AutoRepeatInterval, truncated to int. Example: 400 with decay
                        // 0.8 gives 320, 256, 204 and so on, down to 40.
                        _timer.Interval = (int) Math.Max(AutoRepeatInterval * 0.1f, _timer.Interval * AutoRepeatDecay);
                        if (this.ClickRibbon != null) this.ClickRibbon(this, null);
                        base.OnClick(new AutoRepeatArgs(FiredClicks));
                    }
                };
            }
            return _timer;
        }

        /// <summary>
        /// True only while the timer runs and the delay since mouse down has passed. Reading it
        /// creates the timer if none exists yet.
        /// </summary>
        public bool FiringClicks { get { return AutoTimer().Enabled ? (DateTime.Now - this._timerStart).TotalMilliseconds > this.AutoRepeatDelay : false; } }

        #region More properties

        [DefaultValue(false)]
        [Description("A click event will be fired at an interval whilst the button is held down")]
        public bool AutoRepeat
        {
            get { return this._autoRepeat; }
            set { this._autoRepeat = value; }
        }

        [Description("Initial repeat interval for the timer in milliseconds")]
        [DefaultValue(400)]
        public int AutoRepeatInterval
        {
            get { return this._interval; }
            set
            {
                // Zero only stops a running timer; the stored interval keeps its previous value.
                if(value == 0)
                {
                    AutoTimer().Enabled = false;
                    return;
                }
                if(value != 0) 
                {
                    _interval = value;
                    AutoTimer().Interval = value;
                }
            }
        }

        [Description("Initial delay before auto-repeat is fired in milliseconds")]
        [DefaultValue(2000)]
        public int AutoRepeatDelay
        {
            get { return this._delay; }
            set { this._delay = value; }
        }

        [Description("Each interval is multiplied by the decay value either increasing or decreasing speed")]
        [DefaultValue(1.0f)]
        public float AutoRepeatDecay
        {
            get { return this._decay; }
            set { this._decay = value; }
        }

        #endregion

        /// <summary>
        /// Starts a hold by recording the time and enabling the timer only when AutoRepeat is set.
        /// Resetting the interval to AutoRepeatInterval undoes any decay left from an earlier hold.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            Image = Image;
            if (this.AutoRepeatInterval == 0) 
                AutoTimer().Enabled = false;
            else
            {
                this._timerStart = DateTime.Now;
                AutoTimer().Enabled = this.AutoRepeat;
                AutoTimer().Interval = this.AutoRepeatInterval;
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// ClickRibbon is raised before the veto check, so it fires even for refused clicks. Base
        /// OnClick, and with it the Click handlers, runs only when the chain returns true.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            if (this.ClickRibbon != null) this.ClickRibbon(this, null);
            if (this.checkLock(this, e))
            {
                base.OnClick(e);
            }
        }

        /// <summary>
        /// Ends the hold by clearing the repeat count and stopping the timer.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            FiredClicks = 0;
            AutoTimer().Enabled = false;
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Leaving the button does not stop repeating; the timer stops at its next tick once the
        /// left button is up.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
        }
    }


    /// <summary>
    /// Puts a standard CheckBox on a tool strip. The constructor supplies that control, so the cast
    /// in each Checked accessor holds.
    /// </summary>
    public class ToolStripCheckBox : ToolStripControlHost
    {
        public ToolStripCheckBox() : base(new CheckBox()) { }

        public bool Checked
        {
            get { return ((CheckBox)Control).Checked; }
            set { ((CheckBox)Control).Checked = value; }
        }
    }


    public class ToolStripFontComboBox : ToolStripComboBox
    {

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Owner-draw handler. The edit portion uses the supplied font, and each list item is drawn
        /// in its own family at 14 pixels, preferring regular, then bold, then italic. If none of
        /// those is available, it falls back to the control's font name at 14 points bold. A family
        /// that cannot be created shows its error in a message box, and drawing errors are ignored.
        /// </summary>
        void ComboFonts_DrawItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index >= 0)
            {
                String text = this.Items[e.Index].ToString();
                Font font = new Font(e.Font.Name, 14, FontStyle.Bold);
                if ((e.State & DrawItemState.ComboBoxEdit) != 0)
                {
                    font = e.Font;
                }
                else
                {
                    try
                    {
                        FontFamily fontFamily = new FontFamily(text);
                        if (fontFamily.IsStyleAvailable(FontStyle.Regular))
                        {
                            font = new Font(fontFamily.Name, 14, FontStyle.Regular, GraphicsUnit.Pixel);
                        }
                        else if (fontFamily.IsStyleAvailable(FontStyle.Bold))
                        {
                            font = new Font(fontFamily.Name, 14, FontStyle.Bold, GraphicsUnit.Pixel);
                        }
                        else if (fontFamily.IsStyleAvailable(FontStyle.Italic))
                        {
                            font = new Font(fontFamily.Name, 14, FontStyle.Italic, GraphicsUnit.Pixel);
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBoxEx.Show(ex.Message);

                    }
                }

                try
                {
                    e.DrawBackground();
                    e.DrawFocusRectangle();
                    e.Graphics.DrawString(text, font, new SolidBrush(e.ForeColor), e.Bounds.X, e.Bounds.Y);
                }
                catch { }
            }
        }

        /// <summary>
        /// Replaces all items with the names of the installed font families.
        /// </summary>
        public void ReloadFonts()
        {
            this.Items.Clear();

            foreach (FontFamily fontFamily in FontFamily.Families)
            {
                this.Items.Add(fontFamily.Name);
            }

        }


        /// <summary>
        /// Disposes the component container when present, then the base combo box.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }


}
