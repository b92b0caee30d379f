using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ArtMessageBox
{
    /// <summary>
    /// The touch message box: the message in large type and one large button per label, in the
    /// order given. ShowDialog returns the DialogResult of the label pressed, and Value holds the
    /// label itself. Closing the box without a button gives Cancel and an empty Value.
    /// </summary>
    public class DynMessageBox : Form
    {
        /// <summary>
        /// The boxes now open, the newest last.
        /// </summary>
        public static List<DynMessageBox> Instances = new List<DynMessageBox>();

        /// <summary>
        /// The label of the button pressed.
        /// </summary>
        public string Value = string.Empty;

        /// <summary>
        /// Milliseconds the buttons stay disabled after the box appears, when EnableLockOut is set,
        /// so a touch meant for the window below does not answer the box.
        /// </summary>
        public int LockoutTime = 0;
        public bool EnableLockOut = false;

        private string message;
        private string[] buttonText;
        private Label lblMessage;
        private FlowLayoutPanel pnlButtons;
        private Timer lockoutTimer;

        public DynMessageBox(string message, string[] buttons)
            : this(message, buttons, string.Empty)
        {
        }

        public DynMessageBox(string message, string[] buttons, string caption)
        {
            this.message = message;
            this.buttonText = buttons ?? new string[0];
            InitializeComponent();
            this.Text = caption;
            this.lblMessage.Text = message;
            foreach (string text in this.buttonText)
            {
                Button button = new Button();
                button.Text = text;
                button.Size = new Size(150, 60);
                button.Margin = new Padding(6);
                button.Click += new EventHandler(button_Click);
                this.pnlButtons.Controls.Add(button);
            }
            // Each row of buttons past the first (a button with its margins takes 162 by 72) adds to the panel and the window.
            int extra = (Math.Max(this.buttonText.Length, 1) - 1) / ((this.ClientSize.Width - this.pnlButtons.Padding.Horizontal) / 162) * 72;
            this.pnlButtons.Height += extra;
            this.ClientSize += new Size(0, extra);
        }

        public string Message
        {
            get { return message; }
        }

        public string[] ButtonText
        {
            get { return buttonText; }
        }

        /// <summary>
        /// Closes every open box as if it was cancelled.
        /// </summary>
        public static void killAllBoxes()
        {
            foreach (DynMessageBox box in Instances.ToArray())
            {
                if (box.InvokeRequired)
                    box.Invoke(new MethodInvoker(box.Kill));
                else
                    box.Kill();
            }
        }

        private void Kill()
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// The result a label stands for: the labels MessageBoxEx gives for the MessageBoxButtons
        /// values, or a label naming a DialogResult ("Yes", "No", "Cancel", ...). Any other label is
        /// an OK answer.
        /// </summary>
        private static DialogResult ResultOf(string text)
        {
            if (text == ab.db(1588805047)) return DialogResult.OK;
            if (text == ab.db(1588804839)) return DialogResult.Yes;
            if (text == ab.db(1588804845)) return DialogResult.No;
            if (text == ab.db(1588804820)) return DialogResult.Cancel;
            if (text == ab.db(1588804807)) return DialogResult.Retry;
            if (text == ab.db(1588804659)) return DialogResult.Abort;
            if (text == ab.db(1588804671)) return DialogResult.Ignore;

            string name = text.Replace("&", string.Empty).Trim();
            DialogResult result;
            int number;
            if (!int.TryParse(name, out number) && Enum.TryParse(name, true, out result) && result != DialogResult.None)
                return result;
            return DialogResult.OK;
        }

        private void button_Click(object sender, EventArgs e)
        {
            this.Value = ((Button)sender).Text;
            this.DialogResult = ResultOf(this.Value);
        }

        protected override void OnLoad(EventArgs e)
        {
            Instances.Add(this);
            if (EnableLockOut && LockoutTime > 0)
            {
                this.pnlButtons.Enabled = false;
                this.lockoutTimer.Interval = LockoutTime;
                this.lockoutTimer.Start();
            }
            base.OnLoad(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            this.lockoutTimer.Stop();
            Instances.Remove(this);
            base.OnFormClosed(e);
        }

        private void InitializeComponent()
        {
            this.lblMessage = new Label();
            this.pnlButtons = new FlowLayoutPanel();
            this.lockoutTimer = new Timer();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Dock = DockStyle.Fill;
            this.lblMessage.Font = new Font("Microsoft Sans Serif", 15F);
            this.lblMessage.Padding = new Padding(12);
            this.lblMessage.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // pnlButtons
            // 
            this.pnlButtons.Dock = DockStyle.Bottom;
            this.pnlButtons.FlowDirection = FlowDirection.LeftToRight;
            this.pnlButtons.Font = new Font("Microsoft Sans Serif", 14F);
            this.pnlButtons.Height = 76;
            this.pnlButtons.Padding = new Padding(6, 2, 6, 2);
            // 
            // lockoutTimer
            // 
            this.lockoutTimer.Tick += (sender, e) =>
            {
                this.lockoutTimer.Stop();
                this.pnlButtons.Enabled = true;
            };
            // 
            // DynMessageBox
            // 
            this.ClientSize = new Size(520, 240);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.pnlButtons);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
