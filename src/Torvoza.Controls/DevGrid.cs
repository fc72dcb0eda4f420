/*
 * DevGridControl adds nothing to GridControl. DevGridView turns two keys into row edits while the
 * view is editable: Down on the last row commits the open editor and appends a row, and Delete
 * outside cell editing removes the selected rows. Deletion first asks when ShowDeleteMessage is
 * set, then lets BeforeDeleteRow cancel, deletes from the highest handle down, and raises
 * AfterDeleteRow with the row handle that was focused beforehand.
 */
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;

namespace Torvoza.Controls
{
    public class DevGridControl : GridControl
    {
    }

    /// <summary>
    /// 单据明细表格：向下键在末行加新行，Delete 删除选中行（可先询问），删除前后通知
    /// </summary>
    public class DevGridView : GridView
    {
        public delegate bool OnBeforeDeleteRowEventHander(int rowHandle);
        public delegate bool OnAfterDeleteRowEventHander(int rowHandle);

        /// <summary>
        /// 删除选中行之前；返回 false 时不删除
        /// </summary>
        public event OnBeforeDeleteRowEventHander BeforeDeleteRow;
        public event OnAfterDeleteRowEventHander AfterDeleteRow;

        public DevGridView()
        {
            KeyDown += DevGridView_KeyDown;
        }

        /// <summary>
        /// Both keys do nothing until the owner sets AllowAddRow or AllowDeleteRow, since they
        /// start false.
        /// </summary>
        public bool AllowAddRow { get; set; }
        public bool AllowDeleteRow { get; set; }
        public bool AllowSetEditColumnColor { get; set; }
        public bool DisplayZeros { get; set; }
        public bool ShowDeleteMessage { get; set; }

        /// <summary>
        /// 加一个空行并定位到该行
        /// </summary>
        public void NewRow()
        {
            // Without a bound grid and data source there is nowhere to put the row, so nothing
            // happens.
            if (GridControl != null && GridControl.DataSource != null)
            {
                AddNewRow();
            }
        }

        private void DevGridView_KeyDown(object sender, KeyEventArgs e)
        {
            // A read-only view, or a key an earlier handler already marked handled, is left alone.
            if (!OptionsBehavior.Editable || e.Handled)
            {
                return;
            }
            // Delete while a cell editor is open stays with the editor, so it can remove text
            // there.
            if (e.KeyCode == Keys.Delete && AllowDeleteRow && !IsEditing)
            {
                e.Handled = true;
                DeleteSelectedRows();
            }
            else if (e.KeyCode == Keys.Down && AllowAddRow && FocusedRowHandle == RowCount - 1)
            {
                // Handled stops the grid's own handling of Down; PostEditor writes the open cell's
                // value to the row before the new row takes focus.
                e.Handled = true;
                PostEditor();
                NewRow();
            }
        }

        private void DeleteSelectedRows()
        {
            int[] rows = GetSelectedRows();
            if (rows.Length == 0)
            {
                return;
            }
            // The default button is No, so pressing Enter does not delete.
            if (ShowDeleteMessage && XtraMessageBox.Show("是否删除选中的行？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                return;
            }
            // Handlers get the focused row handle, not each selected handle.
            int rowHandle = FocusedRowHandle;
            // With several subscribers only the last one's return value decides whether rows are
            // deleted.
            if (BeforeDeleteRow != null && !BeforeDeleteRow(rowHandle))
            {
                return;
            }
            // Highest handle first, so a deletion does not shift handles still to be deleted; e.g.
            // selected handles 2 and 5 delete 5, then 2.
            foreach (int row in rows.OrderByDescending(handle => handle))
            {
                DeleteRow(row);
            }
            if (AfterDeleteRow != null)
            {
                AfterDeleteRow(rowHandle);
            }
        }
    }
}
