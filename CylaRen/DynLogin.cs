using System;
using System.Drawing;
using System.Windows.Forms;
using ArtMessageBox;

namespace CylaRen
{
    /// <summary>
    /// The login of the machine front end: user name and password, checked by the front end's
    /// user accounts (UserAccountControl.Login). Logging in sets the accounts' CurrentUser;
    /// Cancel leaves nobody logged in.
    /// </summary>
    public class DynLogin : Form
    {
        private readonly TextBox txtUser = new TextBox();
        private readonly TextBox txtPassword = new TextBox();
        private readonly Button btnLogin = new Button();
        private readonly Button btnCancel = new Button();

        public DynLogin()
        {
            Label lblUser = new Label() { Text = "User", Location = new Point(12, 15), AutoSize = true };
            Label lblPassword = new Label() { Text = "Password", Location = new Point(12, 55), AutoSize = true };
            this.txtUser.Name = "txtUser";
            this.txtUser.Location = new Point(100, 12);
            this.txtUser.Size = new Size(200, 20);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Location = new Point(100, 52);
            this.txtPassword.Size = new Size(200, 20);
            this.txtPassword.UseSystemPasswordChar = true;
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Text = "Login";
            this.btnLogin.Location = new Point(100, 90);
            this.btnLogin.Size = new Size(95, 40);
            this.btnLogin.Click += new EventHandler(this.btnLogin_Click);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Location = new Point(205, 90);
            this.btnCancel.Size = new Size(95, 40);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.Controls.AddRange(new Control[] { lblUser, lblPassword, this.txtUser, this.txtPassword, this.btnLogin, this.btnCancel });
            this.AcceptButton = this.btnLogin;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(320, 145);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Login";
            this.TopMost = true;
            if (FormCylaRen.I != null && FormCylaRen.I.Controller != null && FormCylaRen.I.Controller.settings.LastUserName != null)
                this.txtUser.Text = FormCylaRen.I.Controller.settings.LastUserName;
            FormCylaRen.EnableTouchKeyboard(this.Controls);
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            if (FormCylaRen.I.UAC.Login(this.txtUser.Text, this.txtPassword.Text))
            {
                if (FormCylaRen.I.Controller != null)
                    FormCylaRen.I.Controller.settings.LastUserName = this.txtUser.Text;
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                this.txtPassword.Text = string.Empty;
                MessageBoxEx.Show("The user name or the password is wrong.", "Login");
            }
        }
    }
}
