using System;
using System.Windows.Forms;

namespace ArtControlLibrary
{
    /// <summary>
    /// Grid that can show rows grouped: in the columns RowsToGroup names, a value equal to the one
    /// in the row above is left blank, so each group's value shows once, on its first row.
    /// </summary>
    public class GroupDataGridView : DataGridView
    {
        private bool groupedView = false;
        private int[] rowsToGroup = new int[0];

        public bool GroupedView
        {
            get { return groupedView; }
            set
            {
                groupedView = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Indices of the columns whose repeated values are blanked in the grouped view.
        /// </summary>
        public int[] RowsToGroup
        {
            get { return rowsToGroup; }
            set
            {
                rowsToGroup = value ?? new int[0];
                this.Invalidate();
            }
        }

        /// <summary>
        /// True when the cell repeats the value of the cell above it in a grouped column.
        /// </summary>
        public bool IsRepeatedInGroup(int columnIndex, int rowIndex)
        {
            if (!groupedView || rowIndex < 1 || columnIndex < 0 || Array.IndexOf(rowsToGroup, columnIndex) < 0)
            {
                return false;
            }
            object value = this[columnIndex, rowIndex].Value;
            object above = this[columnIndex, rowIndex - 1].Value;
            return value != null && value.Equals(above);
        }

        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            base.OnCellFormatting(e);
            if (e.RowIndex >= 0 && IsRepeatedInGroup(e.ColumnIndex, e.RowIndex))
            {
                e.Value = String.Empty;
                e.FormattingApplied = true;
            }
        }
    }
}
