using System.Collections;
using System.Windows.Forms;
using SettingsData;

namespace ArtNesting
{
    /// <summary>
    /// Asks whether to delete the named strategy template: Yes or No.
    /// </summary>
    public class DeleteConfirmDialog : Form
    {
        public DeleteConfirmDialog(string name)
        {
            this.Text = name;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            Label label = new Label();
            label.Text = name + "?";
            label.Dock = DockStyle.Top;
            Button yes = new Button();
            yes.Text = "Yes";
            yes.DialogResult = DialogResult.Yes;
            yes.Dock = DockStyle.Left;
            Button no = new Button();
            no.Text = "No";
            no.DialogResult = DialogResult.No;
            no.Dock = DockStyle.Right;
            this.Controls.Add(label);
            this.Controls.Add(yes);
            this.Controls.Add(no);
            this.AcceptButton = yes;
            this.CancelButton = no;
        }
    }

    /// <summary>
    /// Picks a name from a list or takes a new one typed in.
    /// </summary>
    public class ItemPickerForm : Form
    {
        private readonly ComboBox box = new ComboBox();

        public ItemPickerForm(string selected)
        {
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            box.Dock = DockStyle.Top;
            box.Text = selected ?? string.Empty;
            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            ok.Dock = DockStyle.Left;
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            cancel.Dock = DockStyle.Right;
            this.Controls.Add(box);
            this.Controls.Add(ok);
            this.Controls.Add(cancel);
            this.AcceptButton = ok;
            this.CancelButton = cancel;
        }

        public IList GetItems()
        {
            return box.Items;
        }

        public string GetSelectedText()
        {
            return box.Text;
        }

        /// <summary>
        /// True when the name is one of the listed items (it will be overwritten).
        /// </summary>
        public bool HasSelection()
        {
            return box.Items.Contains(box.Text);
        }

        /// <summary>
        /// True when OK was pressed on a new, non-empty name.
        /// </summary>
        public bool IsConfirmed()
        {
            return this.DialogResult == DialogResult.OK && box.Text.Trim().Length > 0 && !HasSelection();
        }
    }

    /// <summary>
    /// Chooses the material of the current worksheet from the material library.
    /// </summary>
    public class FormSelectMaterial : Form
    {
        private readonly ListBox list = new ListBox();

        public FormSelectMaterial(bool forCurrentSheet)
        {
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            list.Dock = DockStyle.Fill;
            foreach (ToolShopDataSet.MaterialLibraryRow row in MaterialLibrary.GetRows())
                list.Items.Add(new Material(row));
            Button ok = new Button();
            ok.Text = "OK";
            ok.Dock = DockStyle.Bottom;
            ok.Click += delegate
            {
                if (list.SelectedItem != null)
                {
                    Globals.SetWorkSheetMaterial((Material)list.SelectedItem);
                    this.DialogResult = DialogResult.OK;
                }
            };
            this.Controls.Add(list);
            this.Controls.Add(ok);
        }
    }
}
