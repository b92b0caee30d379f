using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace ArtControlLibrary
{
    /// <summary>
    /// Owner-drawn combo editor for grid cells. It paints the closed box itself, formats double
    /// items, and takes per-item colour and font from items implementing an interface named
    /// Itemcolors.
    /// </summary>
    public class DataGridViewComboBoxCustomEditingControl : DataGridViewComboBoxEditingControl
    {
        /// <summary>
        /// True on NT 5.1 and on every later version, not only that one release.
        /// </summary>
        private bool _is_xp_os;
        /// <summary>
        /// Set by the mouse overrides and read only by OnPaint to pick the button look.
        /// </summary>
        private ComboBoxState _state = ComboBoxState.Normal;

        public DataGridViewComboBoxCustomEditingControl()
            : base()
        {
            // it seems strange but an impossible usercontrol step we have to clear the paint in wm
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            // make it work! damnit...
            this.SetStyle(ControlStyles.UserPaint, true);
            // determine if it is windows xp
            _is_xp_os = Environment.OSVersion.Version >=new Version(5, 1) && Environment.OSVersion.Platform == PlatformID.Win32NT;
            // set the drop down style
            this.DropDownStyle = ComboBoxStyle.DropDownList;
            // set owner drawn mode
            this.DrawMode = DrawMode.OwnerDrawFixed;
            // add drawItem handler
            base.DrawItem += new DrawItemEventHandler(DataGridViewComboBoxCustomEditingControl_DrawItem);
            // set background to white
            DropDown += delegate(object s, EventArgs e)
            {
                ((DataGridViewComboBoxEditingControl)s).BackColor = Color.White;
            };
            // set background to white
            GotFocus += delegate(object s, EventArgs e)
            {
                ((DataGridViewComboBoxEditingControl)s).BackColor = Color.White;
            };
            // set background to white
            LostFocus += new EventHandler(DataGridViewComboBoxCustomEditingControl_LostFocus);
        }

        /// <summary>
        /// Together with the DropDown and GotFocus handlers, this forces a white background on
        /// opening and on every focus change, whatever the cell style set.
        /// </summary>
        void DataGridViewComboBoxCustomEditingControl_LostFocus(object s, EventArgs e)
        {
            ((DataGridViewComboBoxEditingControl)s).BackColor = Color.White;
        }

        /// <summary>
        /// List rows get a background and the item text. The edit portion only gets the focus
        /// rectangle, since OnPaint draws the closed box.
        /// </summary>
        protected void DataGridViewComboBoxCustomEditingControl_DrawItem(object sender, DrawItemEventArgs e)
        {
            // skip the edit portion
            if ((e.State & DrawItemState.ComboBoxEdit) == 0)
            {
                // unfortunately the use of the VisualStyleRenderer class require strong callings to unmanaged code
                // so now I've got three choices: 1)leave it, 2)unmanaged code or 3)ad code in seporate method 
                // and let it return true or false if succeded (and do fall-back)
                // I'll go with option 1 and highlight it with a method and recommending not to use it yourself.
                if (VisualStyleRenderer.IsSupported)
                {
                    // backgroundcolour
                    Color bcolor;
                    // set secondary color
                    Color scolor = e.BackColor;
                    // set primary color
                    bcolor = e.BackColor;
                    // create transparent mask
                    e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(0, (int)bcolor.R, (int)bcolor.G, (int)scolor.B)), e.Bounds);
                    // render the opaque background colour
                    e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(255, (int)e.BackColor.R, (int)e.BackColor.G, (int)e.BackColor.B)), e.Bounds);
                }
                else
                {
                    e.DrawBackground();
                }

                // draw item
                DrawItem(e.Graphics, e.Bounds, e.Index);            
            }

            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Shared by list rows and the closed box. Index -1 (nothing selected) or an empty list
        /// draws nothing.
        /// </summary>
        private void DrawItem(Graphics g, Rectangle bounds, int index)
        {
            // check if indexable and selected
            if (index == -1 || Items.Count == 0)
            {
                return;
            }
            object item = Items[index];
            string itemname = item.ToString();
            // Exact type test: only a boxed double is formatted, so float or decimal items show
            // their ToString text. Zero shows blank; otherwise 1234.5 with no FormatString gives
            // 1,234.50 in a culture with comma grouping.
            if (item.GetType() == typeof(double))
            {
                double short_value = (double)item;
                if (short_value != 0)
                {
                    if (this.FormatString == null || this.FormatString==string.Empty)
                    {
                        itemname = string.Format("{0:N2}", short_value);

                    }
                    else
                    {
                        itemname = short_value.ToString(this.FormatString);
                    }
                }
                else
                {
                    itemname = "";
                }
            }
            // foreground and font
            Color foreColour = ForeColor;
            Font font = Font;
            // implement the 'itemcolors' property on readONLY basis
            Type itemcolors = item.GetType().GetInterface("IItemCustomStyle");
            // The interface is found by its name. The method's result must be an ItemCustomStyle
            // or the cast throws, and a null result keeps the control's ForeColor and Font.
            if (itemcolors != null)
            {
                // retrieve method pointer
                System.Reflection.MethodInfo getItemcolors = itemcolors.GetMethod("GetItemStyle", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.InvokeMethod);
                // succes to retrieve it
                if (getItemcolors != null)
                {
                    // invoke the method and retrieve the Itemcolors object returned
                    ItemCustomStyle _colors = (ItemCustomStyle)getItemcolors.Invoke(item, new object[] { });
                    // if not null set the new values
                    if (_colors != null)
                    {
                        foreColour = _colors.ForeColour;
                        font = _colors.Font;
                    }
                }
            }
            // create brush
            SolidBrush brush = new SolidBrush(foreColour);
            // draw the string
            g.DrawString(itemname, font, brush, bounds);
            // free memory directly
            brush.Dispose();
        }

        /// <summary>
        /// Downward triangle 3px in from each side of the button and 4px tall around its middle. A
        /// 17x20 button at the origin gives (3,8), (14,8) and (8,12).
        /// </summary>
        private void DrawArrow(Graphics g, Rectangle buttonBounds)
        {
            Point[] arrow = new Point[3];
            // 0,0-0.5 aspect off yto make it point more downward
            int y_factor = 2;
            // calculate the points with a 3px margin
            Point arrowTopLeft = new Point(buttonBounds.X + 3, buttonBounds.Y + buttonBounds.Height / 2 - y_factor);
            Point arrowTopRight = new Point(buttonBounds.X + buttonBounds.Width - 3, buttonBounds.Y + buttonBounds.Height / 2 - y_factor);
            Point arrowBottom = new Point(buttonBounds.X + (buttonBounds.Width) / 2, buttonBounds.Y + buttonBounds.Height / 2 + y_factor);
            arrow[0] = arrowTopLeft;
            arrow[1] = arrowTopRight;
            arrow[2] = arrowBottom;
            // create sapec
            g.FillPolygon(new SolidBrush(SystemColors.ControlText), arrow);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // manage disable event and determine button pressed co
            if (!Enabled)
            {
                _state = ComboBoxState.Disabled;
            }

            Rectangle cb_rect = ClientRectangle;
            // The styled path paints the whole client area as a push button, then the arrow in a
            // right-hand strip of scrollbar width less 2px each side. For example, client width
            // 120 and scrollbar 17 give x 105, width 13.
            if (_is_xp_os && VisualStyleRenderer.IsSupported)
            {
                PushButtonState butt_state = PushButtonState.Normal;
                if (_state == ComboBoxState.Disabled)
                {
                    butt_state = PushButtonState.Disabled;
                }
                else if (_state == ComboBoxState.Hot)
                {
                    butt_state = PushButtonState.Hot;
                }
                else if (_state == ComboBoxState.Pressed)
                {
                    butt_state = PushButtonState.Pressed;
                }
                // draw the button
                ButtonRenderer.DrawButton(e.Graphics, cb_rect, butt_state);


                // prepare the rectangle for the drop down arrow
                cb_rect = new Rectangle(
                cb_rect.Right - SystemInformation.VerticalScrollBarWidth + 2,
                ClientRectangle.Top,
                SystemInformation.VerticalScrollBarWidth - 4,
                ClientRectangle.Height);
                DrawArrow(e.Graphics, cb_rect);
            }
            else
            {
                if (ComboBoxRenderer.IsSupported)
                {
                    // draw the text box
                    ComboBoxRenderer.DrawTextBox(e.Graphics, cb_rect, _state);
                }
                // prepare for the drop down button
                cb_rect = ClientRectangle;
                cb_rect = new Rectangle(
                    cb_rect.Right - SystemInformation.VerticalScrollBarWidth,
                    ClientRectangle.Top,
                    SystemInformation.VerticalScrollBarWidth,
                    ClientRectangle.Height);
                if (ComboBoxRenderer.IsSupported)
                {
                    ComboBoxRenderer.DrawDropDownButton(e.Graphics, cb_rect, _state);
                }
                else
                {
                    // draw button
                    ControlPaint.DrawComboButton(e.Graphics, cb_rect, Enabled ? ButtonState.Normal : ButtonState.Inactive);
                }
            }
            // prepare rectangle for draw item
            cb_rect = ClientRectangle;
            // The text area is the client rectangle 2px in at top and bottom, then moved down 1px:
            // height 21 gives y 3, height 17.
            cb_rect.Inflate(0, -2);
            cb_rect.Offset(0, 1);
            DrawItem(e.Graphics, cb_rect, this.SelectedIndex);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            _state = ComboBoxState.Pressed;
            Invalidate();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            _state = ComboBoxState.Hot;
            Invalidate();
        }


        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _state = ComboBoxState.Normal;
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // A release returns the state to Normal, not Hot, even with the pointer still over the
            // control.
            OnMouseLeave(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
   {
            base.OnMouseMove(e);
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {             
                // Dragging out with the left button down drops a pressed look back to Normal.
                // Moving back in does not restore it.
                if (!this.ClientRectangle.Contains(e.Location))
                {
                    if (_state == ComboBoxState.Pressed)
                    {                        
                        OnMouseLeave(e);
                    }
                }
            }
        }
    }
}
