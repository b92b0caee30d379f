using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Drawing.Text;
using System.ComponentModel;

namespace ArtTouch
{
    /// <summary>
    /// FingerPreview
    /// </summary>
    public class FingerPreview : UserControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.ToolTip nToolTip1;
        private Label label1;
        
        /// <summary>
        /// required dispose function
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        #region control wrangling

        /// <summary>
        /// Method for initializing the components of the control
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.nToolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // nToolTip1
            // 
            this.nToolTip1.OwnerDraw = true;
            this.nToolTip1.Popup += new System.Windows.Forms.PopupEventHandler((sender, e) =>
            {
                using (Font font = new Font("Ariel", 34))
                {
                    e.ToolTipSize = TextRenderer.MeasureText(this.nToolTip1.GetToolTip(e.AssociatedControl), font);
                }
                if (e.ToolTipSize.Width < 53)
                    e.ToolTipSize = new Size(53, 58);

                e.ToolTipSize = new Size(e.ToolTipSize.Width, 58);
            });
            this.nToolTip1.Draw += new System.Windows.Forms.DrawToolTipEventHandler((sender, e) =>
            {
                e.Graphics.Clear(this.Parent.BackColor);
                Rectangle bounds1 = e.Bounds;
                Brush brush = new LinearGradientBrush(bounds1,
                    Color.FromArgb(188, 225, 245),
                    Color.FromArgb(122, 177, 208),
                    90f);
                e.Graphics.FillRectangle(brush, bounds1);
                using (StringFormat stringFormat = new StringFormat())
                {
                    stringFormat.Alignment = StringAlignment.Center;
                    stringFormat.LineAlignment = StringAlignment.Center;
                    stringFormat.HotkeyPrefix = HotkeyPrefix.None;
                    stringFormat.FormatFlags = StringFormatFlags.NoWrap;
                    using (Font font = new Font("Ariel", 34))
                    {
                        e.Graphics.DrawString(e.ToolTipText, font, Brushes.Black, (RectangleF)bounds1, stringFormat);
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
            this.label1.Text = "DeviceContainer";
            // 
            // FingerPreview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.label1);
            this.Name = "FingerPreview";
            this.Size = new System.Drawing.Size(90, 41);
            this.Load += new System.EventHandler(this.FingerPreview_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// FingerPreview_Load
        /// </summary>
        private void FingerPreview_Load(object sender, EventArgs e)
        {
            if (this.DesignMode)
                this.BackColor = Color.Red;
            else
                this.Visible = false;
        }

        /// <summary>
        /// Hide
        /// </summary>
		public void Hide(object sender, MouseEventArgs e)
        {
            nToolTip1.Hide((Control)sender);
        }
     
        #endregion


        #region public functions

        /// <summary>
        /// Show
        /// </summary>
        public void Show(object sender, MouseEventArgs e)
        {
            Button b = (Button)sender;
            this.button1 = b;
            Font font = new Font("Ariel", 34);
            int iWidth;
            try
            {
                iWidth = TextRenderer.MeasureText(b.Text, font).Width;
            }
            finally
            {
                ((IDisposable)font).Dispose();
            }

            if (iWidth < 53)
                iWidth = 53;

            Point location = new Point(-(iWidth + 3 - b.Width) / 2, -(b.Height * 2));
            Point point1 = location;
            point1.X += b.PointToClient(b.PointToScreen(Point.Empty)).X;
            point1.Y += b.PointToClient(b.PointToScreen(Point.Empty)).Y;
            this.nToolTip1.Show(b.Text, (IWin32Window)b, point1, 50000);
        }


        #endregion
    }
}
