/*
 * Static helpers the bill forms use on DataTables, header controls and grid views: pick checked
 * rows, test for rows, check required header fields, switch editors between read-only and
 * editable, wrap a table in a DataSet, copy row values, and set grid and button-edit behaviour.
 * ValidatControls depends on Validator.ItemAddStar having registered the required controls first;
 * until then no control counts as required and the check always passes.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Grid;
using Torvoza.Controls;
using Torvoza.Core;

namespace Torvoza.Common
{
    public static class GenericCommon
    {
        /// <summary>
        /// 勾选的行（field 列为真）；还没有列表时得到空表
        /// </summary>
        public static DataTable GetDataTableSelectData(DataTable table, string field)
        {
            // A null table gives an empty table with no columns rather than null, so callers can
            // read Rows.Count directly.
            if (table == null)
            {
                return new DataTable();
            }
            // Clone copies only the schema, so imported rows fit it; without the field column the
            // result keeps the columns but has no rows.
            DataTable result = table.Clone();
            if (table.Columns.Contains(field))
            {
                // Select() leaves out deleted rows, whose values could not be read.
                foreach (DataRow dr in table.Select())
                {
                    // ImportRow keeps each row's values and its row state.
                    if (ConvertService.ConvertToBool(dr[field]))
                    {
                        result.ImportRow(dr);
                    }
                }
            }
            return result;
        }

        public static bool IsHasRow(DataTable table)
        {
            return table != null && table.Rows.Count > 0;
        }

        /// <summary>
        /// 必填的表头控件须有值，否则提示并定位到该控件
        /// </summary>
        public static bool ValidatControls(Control.ControlCollection controls)
        {
            // Only the direct children passed in are checked, not controls inside nested panels;
            // the first empty required control ends the check.
            foreach (Control control in controls)
            {
                string caption;
                if (!Validator.IsRequiredControl(control, out caption))
                {
                    continue;
                }
                // The value is read by control kind: a SelectControl's Value is tested first, then
                // a DevExpress editor's EditValue, else the plain Text.
                object value = control is SelectControl ? ((SelectControl)control).Value : control is BaseEdit ? ((BaseEdit)control).EditValue : control.Text;
                // Whitespace-only input counts as empty, e.g. "  " trims to "".
                if (ConvertService.ConvertToString(value).Trim() == "")
                {
                    BusinessCommon.ShowMessage(string.Format(LanguageManager.GetLanguage("Common", "NotAllowEmpty", "{0}不能为空！"), caption), "");
                    control.Focus();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 编辑时表头控件可输入，浏览时只读；except 中的控件不动
        /// </summary>
        public static void SetControlStatus(Control.ControlCollection controls, bool edit, Control[] except)
        {
            foreach (Control control in controls)
            {
                // Controls that are not DevExpress editors, such as labels, are left alone; except
                // must not be null, so pass an empty array when nothing is excluded.
                if (control is BaseEdit && !except.Contains(control))
                {
                    ((BaseEdit)control).Properties.ReadOnly = !edit;
                }
            }
        }

        public static DataSet GetDataTableDataSet(DataTable table)
        {
            DataSet dataSet = new DataSet();
            // A DataTable can belong to only one DataSet, so a table already in one is copied; a
            // free table is added itself, and later changes to it show in the returned set.
            dataSet.Tables.Add(table.DataSet == null ? table : table.Copy());
            return dataSet;
        }

        public static void CopyDataRow(DataRow target, DataRow source)
        {
            foreach (DataColumn column in target.Table.Columns)
            {
                // Read-only and expression columns cannot be assigned, and columns missing from
                // source keep their current values; columns are matched by name, so the two tables
                // may order them differently.
                if (!column.ReadOnly && column.Expression == "" && source.Table.Columns.Contains(column.ColumnName))
                {
                    target[column] = source[column.ColumnName];
                }
            }
        }

        public static bool GridViewIsCellModified(GridView view)
        {
            // True while the open cell editor holds a changed value that has not yet been posted
            // to the row.
            return view.EditingValueModified;
        }

        public static void SetBillGridView(GridView view)
        {
            // No grouping, sorting or column menu, so rows stay in data order; the footer row is
            // shown.
            view.OptionsView.ShowGroupPanel = false;
            view.OptionsView.ShowFooter = true;
            view.OptionsCustomization.AllowGroup = false;
            view.OptionsCustomization.AllowSort = false;
            view.OptionsMenu.EnableColumnMenu = false;
        }

        public static void SetButtonEditReadOnly(ButtonEdit edit, bool readOnly)
        {
            edit.Properties.ReadOnly = readOnly;
            // Buttons are enabled only while the editor is editable, matching its ReadOnly state.
            foreach (EditorButton button in edit.Properties.Buttons)
            {
                button.Enabled = !readOnly;
            }
        }

        public static void DataTableDeleteAllRows(DataTable table)
        {
            // Select() returns an array, so deleting inside the loop does not disturb it; rows
            // added since the last AcceptChanges vanish at once, the others remain marked Deleted.
            foreach (DataRow dr in table.Select())
            {
                dr.Delete();
            }
        }
    }
}
