using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
namespace ArtControlLibrary
{
    public class AngleSelector: UserControl
    {
        private Rectangle bounds;
        private PointF center;
        private System.ComponentModel.IContainer components;
        private SnappingAngles snapping = SnappingAngles.FortyFive;
        public AngleSelector()
        {
            InitializeDeclaration();
            this.DoubleBuffered = true;
        }
        public SnappingAngles showEveryDegrees
        {
            get
            {
                return snapping;
            }
            set
            {
                snapping = value;
            }
        }
        private void AngleSelector_Load(object sender, EventArgs e)
        {
            UpdateGeometry();
        }
        private void UpdateGeometry()
        {
            // The inset of 2 pixels on each side keeps the 2-pixel pen outline inside the client
            // area.
            bounds = new Rectangle(0, 0, this.Width, this.Height);
            bounds.X += 2;
            bounds.Y += 2;
            bounds.Width -= 4;
            bounds.Height -= 4;
            int i = 2;
            center = new Point(bounds.Width / 2 + i, bounds.Height / 2 + i);
            this.Refresh();
        }
        private void AngleSelector_Resize(object sender, EventArgs e)
        {
            // Width drives height, keeping the control square so the circle stays round.
            this.Height = this.Width;
            UpdateGeometry();
        }
        private PointF PointOnCircle(float degrees, float radius, PointF origin)
        {
            PointF p = new PointF();
            double angle = degrees * Math.PI / 180.0;
            p.X = (float)(Math.Cos(angle)) * radius + origin.X;
            // Sine is negated because screen Y grows downward, so positive degrees turn
            // counter-clockwise as on a math plot.
            p.Y = (float)(Math.Sin(-angle)) * radius + origin.Y;
            return p;
        }
        private float AngleFromCenter(Point point, PointF origin)
        {
            double angle = 0;
            // Points on either axis through the center leave the angle at 0. Otherwise the result
            // lies in (−180, 180], for example 45 for a point equally right of and above the
            // center.
            if (point.Y < origin.Y)
            {
                if (point.X > origin.X)
                {
                    angle = (double)(point.X - origin.X) / (double)(origin.Y - point.Y);
                    angle = Math.Atan(angle);
                    angle = 90 - angle * 180 / Math.PI;
                }
                else if (point.X < origin.X)
                {
                    angle = (double)(origin.X - point.X) / (double)(origin.Y - point.Y);
                    angle = Math.Atan(-angle);
                    angle = 90 - angle * 180 / Math.PI;
                }
            }
            else if (point.Y > origin.Y)
            {
                if (point.X > origin.X)
                {
                    angle = (double)(point.X - origin.X) / (double)(point.Y - origin.Y);
                    angle = Math.Atan(-angle);
                    angle = 270 - angle * 180 / Math.PI;
                }
                else if (point.X < origin.X)
                {
                    angle = (double)(origin.X - point.X) / (double)(point.Y - origin.Y);
                    angle = Math.Atan(angle);
                    angle = 270 - angle * 180 / Math.PI;
                }
            }
            if (angle > 180)
            {
                angle -= 360;
            }
            return (float)angle;
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Pen pen = new Pen(Color.FromArgb(86, 103, 141), 2);
            SolidBrush fill = new SolidBrush(Color.FromArgb(90, 255, 255, 255));
            Rectangle centerMark = new Rectangle((int)(center.X) - 1, (int)(center.Y) - 1, 3, 3);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.DrawEllipse(pen, bounds);
            g.FillEllipse(fill, bounds);
            // The enum's integer value is read as tenths of a degree.
            float angleStep = (int)(showEveryDegrees) / 10f;
            // Spokes are drawn only when there are fewer than 50. For example, an underlying value
            // of 450 gives a 45° step and 8 spokes, while a 5° step would need 72 and shows only
            // the label.
            if (360 / angleStep < 50)
            {
                for (int i = 0; i < 360 / angleStep; i++)
                {
                    // The radius is center.X − 2, which reaches the drawn circle only because the
                    // control is square.
                    PointF p = PointOnCircle(i * angleStep, center.X - 2, center);
                    g.DrawLine(new Pen(pen.Color, 1), center, p);
                    // Lines at ±225° from the spoke direction, 4 pixels long, form the arrowhead
                    // pointing outward.
                    PointF p1 = PointOnCircle(i * angleStep + 225, 4, p);
                    g.DrawLine(new Pen(pen.Color, 1), p, p1);
                    PointF p2 = PointOnCircle(i * angleStep - 225, 4, p);
                    g.DrawLine(new Pen(pen.Color, 1), p, p2);
                }
            }
            // The label size scales with the width, for example 20 at a width of 180.
            Font font = new Font(this.Font.FontFamily, this.Width / 9, FontStyle.Regular);
            g.DrawString((angleStep).ToString() + '°', font, Brushes.Black, PointF.Empty);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
            g.FillRectangle(Brushes.Black, centerMark);
            fill.Dispose();
            pen.Dispose();
            base.OnPaint(e);
        }
        private void AngleSelector_MouseDown(object sender, MouseEventArgs e)
        {
            SnappingAngles next = SnappingAngles.Five;
            try
            {
                // First throws when no larger step exists. The catch then falls back to Five, so
                // clicks cycle from the largest step back to the smallest.
                next = Enum.GetValues(typeof(SnappingAngles)).Cast < SnappingAngles > ().First(k => k > showEveryDegrees);
            }
            catch {}
            showEveryDegrees = next;
            this.Invalidate();
        }
        private int GetAngle(Point location)
        {
            int angle = (int)AngleFromCenter(location, center);
            // An angle of 0 is reported as −1, so an exact 0° cannot be told apart from "on an
            // axis".
            if (angle != 0)
            {
                return angle;
            }
            return -1;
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
        private void InitializeDeclaration()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = b.bc(-1817828573);
            Load += new System.EventHandler(AngleSelector_Load);
            MouseDown += new System.Windows.Forms.MouseEventHandler(AngleSelector_MouseDown);
            Resize += new System.EventHandler(AngleSelector_Resize);
            this.ResumeLayout(false);
        }
    }
}
