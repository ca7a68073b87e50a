/*
 * Chooses whether a grid's last visible column stretches to fill the spare width or keeps the
 * width of its content.
 */
using System.Windows.Forms;

namespace CalraRio.Utilities
{
    public static class ControlsUtilities
    {
        public static void SetColumnsWidth(DataGridView dataGridView)
        {
            if (dataGridView != null)
            {
                // Sizing every column to its cells first makes the widths summed below reflect the
                // content.
                dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;

                DataGridViewColumn lastColumn = dataGridView.Columns.GetLastColumn(DataGridViewElementStates.Visible, DataGridViewElementStates.None);
                if (lastColumn != null)
                {
                    // Uses the last column's preferred width rather than its current one, which an
                    // earlier Fill may have stretched.
                    int num = lastColumn.GetPreferredWidth(DataGridViewAutoSizeColumnMode.AllCells, true);
                    foreach (DataGridViewColumn dataGridViewColumn in dataGridView.Columns)
                    {
                        if (dataGridViewColumn.Visible && dataGridViewColumn != lastColumn)
                        {
                            num += dataGridViewColumn.Width;
                        }
                    }
                    if (dataGridView.RowHeadersVisible)
                    {
                        num += dataGridView.RowHeadersWidth;
                    }
                    // Example: other visible columns 100 and 150, last prefers 80, row headers 40,
                    // total 370; a 500-wide grid sets Fill, a 350-wide grid sets AllCells.
                    if (num < dataGridView.Width)
                    {
                        // The checks skip assigning a mode the column already has.
                        if (lastColumn.AutoSizeMode != DataGridViewAutoSizeColumnMode.Fill)
                        {
                            lastColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                        }
                    }
                    else if (lastColumn.AutoSizeMode != DataGridViewAutoSizeColumnMode.AllCells)
                    {
                        lastColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                    }
                }
            }
        }
    }
}
