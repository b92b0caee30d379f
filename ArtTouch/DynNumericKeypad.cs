using System;
using System.Drawing;
using System.Windows.Forms;

namespace ArtTouch
{
    /// <summary>
    /// On-screen number pad. The value shown first is replaced by the first key pressed, later keys
    /// are added to it. OK returns DialogResult.OK and puts the text in Value; Cancel keeps the
    /// value the pad was opened with.
    /// </summary>
    public class DynNumericKeypad : Form
    {
        /// <summary>
        /// The value given, replaced by the typed text when OK is pressed.
        /// </summary>
        public string Value;

        private bool doubleAllowed = true;
        private bool fresh = true;
        private TextBox tbxValue;
        private Button btnPoint;

        public DynNumericKeypad(string value, string title)
        {
            this.Value = value ?? string.Empty;
            InitializeComponent();
            this.Text = title;
            this.tbxValue.Text = this.Value;
        }

        public DynNumericKeypad(int value, string title)
            : this(value.ToString(), title)
        {
        }

        /// <summary>
        /// False hides the decimal point, for whole numbers.
        /// </summary>
        public bool DoubleAllowed
        {
            get { return doubleAllowed; }
            set
            {
                doubleAllowed = value;
                btnPoint.Enabled = value;
            }
        }

        /// <summary>
        /// Opens the pad on a whole number and returns the text entered, or the number unchanged
        /// when the pad is cancelled.
        /// </summary>
        public static string GetNewValue(int value, string title)
        {
            using (DynNumericKeypad pad = new DynNumericKeypad(value, title))
            {
                pad.DoubleAllowed = false;
                pad.ShowDialog();
                return pad.Value;
            }
        }

        private void key_Click(object sender, EventArgs e)
        {
            string key = ((Button)sender).Text;
            string text = fresh ? string.Empty : tbxValue.Text;
            fresh = false;

            if (key == "-")
                text = text.StartsWith("-") ? text.Substring(1) : "-" + text;
            else if (key == ".")
            {
                // The point is typed as the culture's decimal separator, so Convert.ToDouble reads it.
                string point = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
                if (text.IndexOf(point) < 0)
                    text += (text.Length == 0 || text == "-") ? "0" + point : point;
            }
            else
                text += key;
            tbxValue.Text = text;
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            fresh = false;
            if (tbxValue.Text.Length > 0)
                tbxValue.Text = tbxValue.Text.Substring(0, tbxValue.Text.Length - 1);
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            fresh = false;
            tbxValue.Text = string.Empty;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.Value = tbxValue.Text;
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private Button AddButton(string text, int column, int row, EventHandler click)
        {
            Button button = new Button();
            button.Text = text;
            button.Name = "btn" + text;
            button.Location = new Point(10 + column * 76, 62 + row * 62);
            button.Size = new Size(70, 56);
            button.Click += click;
            this.Controls.Add(button);
            return button;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.tbxValue = new TextBox();
            this.tbxValue.Font = new Font("Microsoft Sans Serif", 20F);
            this.tbxValue.Location = new Point(10, 10);
            this.tbxValue.Size = new Size(298, 38);
            this.tbxValue.TextAlign = HorizontalAlignment.Right;
            this.Controls.Add(this.tbxValue);

            string[] keys = { "7", "8", "9", "4", "5", "6", "1", "2", "3", "-", "0", "." };
            for (int i = 0; i < keys.Length; i++)
            {
                Button button = AddButton(keys[i], i % 3, i / 3, new EventHandler(key_Click));
                if (keys[i] == ".")
                    this.btnPoint = button;
            }
            AddButton("←", 3, 0, new EventHandler(btnBack_Click)).Name = "btnBack";
            AddButton("C", 3, 1, new EventHandler(btnClear_Click)).Name = "btnClear";
            AddButton("OK", 3, 2, new EventHandler(btnOK_Click)).Name = "btnOK";
            AddButton("Cancel", 3, 3, new EventHandler(btnCancel_Click)).Name = "btnCancel";

            this.Font = new Font("Microsoft Sans Serif", 16F);
            this.ClientSize = new Size(318, 314);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
