/*
 * Shows a button's text in a large owner-drawn tooltip positioned above that button. Show measures
 * the text, works out a point over the button and opens the tooltip; its Popup handler then sizes
 * it, and the Draw handler paints a blue gradient with centred text. Show and Hide take
 * mouse-event signatures so they can be attached to a button's mouse events. The Draw handler
 * clears with the parent's back colour, so the control must have a Parent.
 */
using System;
using System.Windows.Forms;

namespace ArtTouch
{
    /// <summary>
    /// Invisible host for an owner-drawn tooltip that shows a button's text in large type above the
    /// button.
    /// </summary>
    public class FingerPreview : UserControl
    {
        private System.ComponentModel.IContainer components;

        public FingerPreview()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Created inside components, so it is disposed along with that container in Dispose.
        /// </summary>
        private ToolTip toolTip;
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // toolTip
            // 
            this.toolTip.OwnerDraw = true;
            this.toolTip.Popup += new System.Windows.Forms.PopupEventHandler(this.toolTip_Popup);
            this.toolTip.Draw += new System.Windows.Forms.DrawToolTipEventHandler(
                (object sender, System.Windows.Forms.DrawToolTipEventArgs e) =>
                {
                    e.Graphics.Clear(this.Parent.BackColor);

                    System.Drawing.Rectangle rectangle = e.Bounds;
                    System.Drawing.Drawing2D.LinearGradientBrush lgb =
                        new System.Drawing.Drawing2D.LinearGradientBrush(rectangle,
                                                                         System.Drawing.Color.FromArgb(188, 225, 245),
                                                                         System.Drawing.Color.FromArgb(122, 177, 208), 90,
                                                                         false);
                    e.Graphics.FillRectangle(lgb, rectangle);

                    using (var stringFormat = new System.Drawing.StringFormat())
                    {
                        stringFormat.Alignment = System.Drawing.StringAlignment.Center;
                        stringFormat.LineAlignment = System.Drawing.StringAlignment.Center;
                        stringFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
                        stringFormat.FormatFlags = System.Drawing.StringFormatFlags.NoWrap;
                        using (var font = new System.Drawing.Font("Verdana", 34))
                        {
                            e.Graphics.DrawString(
                                e.ToolTipText, font, System.Drawing.Brushes.Black, rectangle, stringFormat);
                        }
                    }
                });


            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(-3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(77, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "temp";
            // 
            // FingerPreview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.label1);
            this.Name = "FingerPreview";
            this.Size = new System.Drawing.Size(90, 41);
            this.Load += new System.EventHandler((object a, EventArgs e) =>
            {
                    if (DesignMode)
                    {
                        this.BackColor = System.Drawing.Color.Red;
                    }
                    else
                    {
                        this.Visible = false;
                    }
                });
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        /// <summary>
        /// The size is measured with the same 34-point font used to draw, then forced to 58 high
        /// and at least 53 wide.
        /// </summary>
        private void toolTip_Popup(object sender, PopupEventArgs e)
        {
            using (var font = new System.Drawing.Font("Verdana", 34))
            {
                e.ToolTipSize = System.Windows.Forms.TextRenderer.MeasureText(
           toolTip.GetToolTip(e.AssociatedControl), font);
            }
            var s = e.ToolTipSize;
            // For a measured 40x55 the tip becomes 53x58, and for 120x55 it becomes 120x58.
            if ((s.Width) < 53)
            {
                e.ToolTipSize = new System.Drawing.Size(53, 58);
            }
            else
                e.ToolTipSize = new System.Drawing.Size(s.Width, 58);
        }

        public void Hide(object sender, MouseEventArgs e)
        {
            // The sender is cast to Control, so it must be the control the tip was shown on.
            toolTip.Hide((Control)sender);
        }
        System.Windows.Forms.Button currentButton;
        private System.Windows.Forms.Label label1;

        public void Show(object sender, MouseEventArgs e)
        {
            // A sender that is not a Button makes this cast throw.
            var btn = (Button)sender;
            currentButton = btn;
            int toolwidth;
            using (var font = new System.Drawing.Font("Verdana", 34))
            {
                toolwidth = System.Windows.Forms.TextRenderer.MeasureText(btn.Text, font).Width;
             }
            // Uses the same 53 minimum as the Popup handler, so the centring matches the drawn
            // width.
            if (toolwidth < 53)
            {
                toolwidth = 53;
            }
            // Centres the tip over the button horizontally and raises it by twice the button
            // height; for a 100 wide button with 80-wide text, X is -(80+3-100)/2 = 8.
            var toolTipLocation = new System.Drawing.Point(-(toolwidth + 3 - btn.Width) / 2, -(btn.Height * 2));

            toolTipLocation.X += btn.PointToClient(btn.PointToScreen(System.Drawing.Point.Empty)).X;
            toolTipLocation.Y += btn.PointToClient(btn.PointToScreen(System.Drawing.Point.Empty)).Y;
            // The 50000 ms duration keeps the tip up until Hide is called from the release
            // handler.
            toolTip.Show(btn.Text, btn, toolTipLocation, 50000);
        }
    }
}
