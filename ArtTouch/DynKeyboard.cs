using System;
using System.Drawing;
using System.Windows.Forms;

namespace ArtTouch
{
    /// <summary>
    /// On-screen keyboard. Keys type at the caret of its text box. OK returns DialogResult.OK and
    /// puts the text in Value; Cancel keeps the value the keyboard was opened with.
    /// </summary>
    public class DynKeyboard : Form
    {
        /// <summary>
        /// The value given, replaced by the typed text when OK is pressed.
        /// </summary>
        public string Value;

        private bool shift = false;
        private TextBox tbxValue;
        private Button btnEnter;

        public DynKeyboard(string value, bool isPassword)
            : this(value, isPassword, false)
        {
        }

        /// <param name="value">The text to edit.</param>
        /// <param name="isPassword">Shows the text masked.</param>
        /// <param name="multiline">Allows several lines; the Enter key then starts a new line.</param>
        public DynKeyboard(string value, bool isPassword, bool multiline)
        {
            this.Value = value ?? string.Empty;
            InitializeComponent(multiline);
            this.tbxValue.UseSystemPasswordChar = isPassword;
            this.tbxValue.Text = this.Value;
            this.tbxValue.SelectionStart = this.tbxValue.Text.Length;
        }

        public static string GetValue(string value, bool isPassword)
        {
            return GetValue(string.Empty, value, isPassword, false);
        }

        public static string GetValue(string value, bool isPassword, bool multiline)
        {
            return GetValue(string.Empty, value, isPassword, multiline);
        }

        /// <summary>
        /// Opens the keyboard titled with the prompt and returns the text entered, or the value
        /// unchanged when it is cancelled.
        /// </summary>
        public static string GetValue(string title, string value, bool isPassword, bool multiline)
        {
            using (DynKeyboard keyboard = new DynKeyboard(value, isPassword, multiline))
            {
                keyboard.Text = title;
                keyboard.ShowDialog();
                return keyboard.Value;
            }
        }

        private void key_Click(object sender, EventArgs e)
        {
            string key = ((Button)sender).Text;
            if (key.Length == 1 && char.IsLetter(key[0]))
                key = shift ? key.ToUpper() : key.ToLower();
            tbxValue.SelectedText = key;
        }

        private void btnSpace_Click(object sender, EventArgs e)
        {
            tbxValue.SelectedText = " ";
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            if (tbxValue.SelectionLength == 0 && tbxValue.SelectionStart > 0)
            {
                tbxValue.SelectionStart--;
                tbxValue.SelectionLength = 1;
            }
            tbxValue.SelectedText = string.Empty;
        }

        private void btnShift_Click(object sender, EventArgs e)
        {
            shift = !shift;
            ((Button)sender).BackColor = shift ? SystemColors.Highlight : SystemColors.Control;
        }

        private void btnEnter_Click(object sender, EventArgs e)
        {
            if (tbxValue.Multiline)
                tbxValue.SelectedText = Environment.NewLine;
            else
                btnOK_Click(sender, e);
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

        private Button AddButton(string text, int x, int y, int width, EventHandler click)
        {
            Button button = new Button();
            button.Text = text;
            button.Name = "btn" + text;
            button.Location = new Point(x, y);
            button.Size = new Size(width, 52);
            button.Click += click;
            this.Controls.Add(button);
            return button;
        }

        private void InitializeComponent(bool multiline)
        {
            this.SuspendLayout();
            this.tbxValue = new TextBox();
            this.tbxValue.Font = new Font("Microsoft Sans Serif", 16F);
            this.tbxValue.Location = new Point(10, 10);
            this.tbxValue.Multiline = multiline;
            this.tbxValue.ScrollBars = multiline ? ScrollBars.Vertical : ScrollBars.None;
            this.tbxValue.Size = new Size(636, multiline ? 90 : 32);
            this.Controls.Add(this.tbxValue);

            int top = this.tbxValue.Bottom + 10;
            string[] rows = { "1234567890-", "qwertyuiop_", "asdfghjkl.@", "zxcvbnm,/:\\" };
            for (int r = 0; r < rows.Length; r++)
                for (int c = 0; c < rows[r].Length; c++)
                    AddButton(rows[r][c].ToString(), 10 + r * 12 + c * 56, top + r * 56, 52, new EventHandler(key_Click));

            int bottom = top + rows.Length * 56;
            AddButton("Shift", 10, bottom, 100, new EventHandler(btnShift_Click)).Name = "btnShift";
            AddButton(" ", 114, bottom, 250, new EventHandler(btnSpace_Click)).Name = "btnSpace";
            AddButton("←", 368, bottom, 70, new EventHandler(btnBack_Click)).Name = "btnBack";
            this.btnEnter = AddButton("Enter", 442, bottom, 70, new EventHandler(btnEnter_Click));
            this.btnEnter.Name = "btnEnter";
            AddButton("OK", 516, bottom, 62, new EventHandler(btnOK_Click)).Name = "btnOK";
            AddButton("Cancel", 582, bottom, 72, new EventHandler(btnCancel_Click)).Name = "btnCancel";

            this.Font = new Font("Microsoft Sans Serif", 14F);
            this.ClientSize = new Size(664, bottom + 62);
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
