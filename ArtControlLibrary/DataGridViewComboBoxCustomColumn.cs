using System.Windows.Forms;

namespace ArtControlLibrary
{
    /// <summary>
    /// Combo box column whose cells edit through DataGridViewComboBoxCustomEditingControl, which
    /// draws each entry in the style the entry gives (IItemCustomStyle).
    /// </summary>
    public class DataGridViewComboBoxCustomColumn : DataGridViewComboBoxColumn
    {
        public DataGridViewComboBoxCustomColumn()
        {
            this.CellTemplate = new DataGridViewComboBoxCustomCell();
        }
    }
}
