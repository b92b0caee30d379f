using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace CylaRen
{
    /// <summary>
    /// Edits the machine's accessories (MachController.AccessoryManager): pick one in the list,
    /// change it in the grid, add or delete; Close saves them.
    /// </summary>
    public class DynAccessoryManager : Form
    {
        private readonly ListBox listAccessories = new ListBox();
        private readonly PropertyGrid grid = new PropertyGrid();
        private readonly Button btnAdd = new Button();
        private readonly Button btnDelete = new Button();
        private readonly Button btnClose = new Button();
        private readonly AccessoryManager manager;

        public DynAccessoryManager()
        {
            this.manager = MachController.I.AccessoryManager;

            this.listAccessories.Name = "listAccessories";
            this.listAccessories.Location = new Point(12, 12);
            this.listAccessories.Size = new Size(200, 380);
            this.listAccessories.SelectedIndexChanged += (sender, e) => this.grid.SelectedObject = this.listAccessories.SelectedItem;
            this.grid.Name = "grid";
            this.grid.Location = new Point(220, 12);
            this.grid.Size = new Size(420, 380);
            this.grid.PropertyValueChanged += (sender, e) => this.Fill();
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Text = "Add";
            this.btnAdd.Location = new Point(12, 400);
            this.btnAdd.Size = new Size(95, 40);
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Text = "Delete";
            this.btnDelete.Location = new Point(117, 400);
            this.btnDelete.Size = new Size(95, 40);
            this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
            this.btnClose.Name = "btnClose";
            this.btnClose.Text = "Close";
            this.btnClose.Location = new Point(545, 400);
            this.btnClose.Size = new Size(95, 40);
            this.btnClose.Click += (sender, e) => this.Close();
            this.Controls.AddRange(new Control[] { this.listAccessories, this.grid, this.btnAdd, this.btnDelete, this.btnClose });
            this.ClientSize = new Size(652, 452);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Accessory Manager";
            this.FormClosed += (sender, e) => this.manager.SaveAccessories();
            this.Fill();
        }

        private void Fill()
        {
            object selected = this.listAccessories.SelectedItem;
            this.manager.OrderByNumber();
            this.listAccessories.Items.Clear();
            foreach (Accessory accessory in this.manager.Accessories)
                this.listAccessories.Items.Add(accessory);
            if (selected != null && this.listAccessories.Items.Contains(selected))
                this.listAccessories.SelectedItem = selected;
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            Accessory accessory = new Accessory();
            accessory.Number = this.manager.Accessories.Count == 0 ? 1 : this.manager.Accessories.Max(a => a.Number) + 1;
            accessory.Name = "Accessory " + accessory.Number;
            this.manager.Accessories.Add(accessory);
            this.Fill();
            this.listAccessories.SelectedItem = accessory;
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            Accessory accessory = this.listAccessories.SelectedItem as Accessory;
            if (accessory == null)
                return;
            this.manager.Accessories.Remove(accessory);
            this.grid.SelectedObject = null;
            this.Fill();
        }
    }
}
