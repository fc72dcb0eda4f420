/*
 * Marks and checks required bill fields and runs the shared checks before save or post.
 * ItemAddStar finds controls bound to fields that RequiredFields lists for the main table, stars
 * the label to their left and records the caption in RequiredControls;
 * GenericCommon.ValidatControls later calls IsRequiredControl to learn which controls must be
 * filled. ValidateForSave checks the first row of the main table, requires a supplier for post
 * checks and requires the warehouse to be among the current user's warehouses. ValidatorParameters
 * carries the inputs; ValidateForSave reads MainTable, LanguageModuleID, ValidatorType, SupplyNo
 * and WarehouseNo from it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Torvoza.Core;
using Torvoza.Fgs.Agent;

namespace Torvoza.Common
{
    /// <summary>
    /// 保存与审核前的公共检查所需的参数
    /// </summary>
    public class ValidatorParameters
    {
        public string ModuleID { get; set; }
        public Form Form { get; set; }
        public DataSet DsMain { get; set; }
        public string LanguageModuleID { get; set; }
        public string BillDateControlName { get; set; }
        public ValidatorType ValidatorType { get; set; }
        public string BillIDField { get; set; }
        public string BillID { get; set; }
        public string MainTable { get; set; }
        public bool IsJzModify { get; set; }
        public EditStatus CurrentEditStatus { get; set; }
        public string WarehouseNo { get; set; }
        public string SupplyNo { get; set; }
    }

    public static class Validator
    {
        /// <summary>
        /// Keys are held weakly, so an entry disappears with its control and does not keep closed
        /// forms alive; the value is the caption used in the "cannot be empty" message.
        /// </summary>
        private static readonly ConditionalWeakTable<Control, string> RequiredControls = new ConditionalWeakTable<Control, string>();

        /// <summary>
        /// 必填字段的表头控件在标签前加星；控件在绑定到必填字段时才被认出，所以也监听以后加的绑定
        /// </summary>
        public static void ItemAddStar(string mainTable, Form form)
        {
            // The required-field list is fetched once and shared by every handler added below.
            List<string> fields = RequiredFields.Get(mainTable);
            foreach (Control control in AllControls(form))
            {
                Control current = control;
                foreach (Binding binding in current.DataBindings)
                {
                    MarkRequired(current, binding, fields);
                }
                // Bindings added after this call are marked as well; calling ItemAddStar twice
                // adds a second handler per control, which the duplicate check in MarkRequired
                // makes harmless.
                current.DataBindings.CollectionChanged += delegate(object sender, CollectionChangeEventArgs e)
                {
                    if (e.Action == CollectionChangeAction.Add)
                    {
                        MarkRequired(current, (Binding)e.Element, fields);
                    }
                };
            }
        }

        private static IEnumerable<Control> AllControls(Control parent)
        {
            // Depth-first, yielding each control before its children, so controls inside nested
            // containers are reached too.
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in AllControls(child))
                {
                    yield return grandChild;
                }
            }
        }

        private static void MarkRequired(Control control, Binding binding, List<string> fields)
        {
            string caption;
            // Skips fields that are not required and controls already marked, so a control with
            // several bindings gets one star.
            if (!fields.Contains(binding.BindingMemberInfo.BindingField) || RequiredControls.TryGetValue(control, out caption))
            {
                return;
            }
            // The bound field name is the caption when no label is found.
            caption = binding.BindingMemberInfo.BindingField;
            TableLayoutPanel panel = control.Parent as TableLayoutPanel;
            if (panel != null)
            {
                TableLayoutPanelCellPosition position = panel.GetPositionFromControl(control);
                // The label must sit in the cell directly to the left in the same row, e.g. a
                // control at column 2, row 1 looks at column 1, row 1; a control in column 0 has
                // none.
                Control label = position.Column > 0 ? panel.GetControlFromPosition(position.Column - 1, position.Row) : null;
                if (label is Label)
                {
                    // Removing existing stars first keeps the label from showing "**" and keeps
                    // the star out of the stored caption.
                    caption = label.Text.TrimStart('*');
                    label.Text = "*" + caption;
                }
            }
            RequiredControls.Add(control, caption);
        }

        public static bool IsRequiredControl(Control control, out string caption)
        {
            return RequiredControls.TryGetValue(control, out caption);
        }

        /// <summary>
        /// 必填字段有值；审核类检查还要供应商；仓库须是用户可用的仓库
        /// </summary>
        public static bool ValidateForSave(ValidatorParameters parameters, DataTable mainTable)
        {
            // With no row there is nothing to check; returns false without a message.
            if (!GenericCommon.IsHasRow(mainTable))
            {
                return false;
            }
            DataRow drMain = mainTable.Rows[0];
            // Only the first row is checked, and required fields missing from the table are
            // skipped; the first empty one stops the check with its translated name.
            foreach (string field in RequiredFields.Get(parameters.MainTable))
            {
                if (mainTable.Columns.Contains(field) && ConvertService.ConvertToString(drMain[field]).Trim() == "")
                {
                    BusinessCommon.ShowMessage(string.Format(LanguageManager.GetLanguage("Common", "NotAllowEmpty", "{0}不能为空！"),
                        LanguageManager.GetLanguage(parameters.LanguageModuleID, field)), "");
                    return false;
                }
            }
            // Only post checks require a supplier number.
            if (parameters.ValidatorType == ValidatorType.Post && string.IsNullOrWhiteSpace(parameters.SupplyNo))
            {
                BusinessCommon.ShowMessage(LanguageManager.GetLanguage("", "", "供应商为空，不允许保存。"), "");
                return false;
            }
            // The trimmed warehouse number must match a trimmed Warehouse_No in the user's list; a
            // null WarehouseNo compares as empty text and passes only if that list holds a blank
            // number.
            bool isUserWarehouse = Warehouse.GetList(GlobalObject.UserID).Select()
                .Any(dr => ConvertService.ConvertToString(dr["Warehouse_No"]).Trim() == (parameters.WarehouseNo ?? "").Trim());
            if (!isUserWarehouse)
            {
                BusinessCommon.ShowMessage(string.Format(LanguageManager.GetLanguage("Common", "NoWarehouseRight", "没有仓库[{0}]的使用权限！"), parameters.WarehouseNo), "");
                return false;
            }
            return true;
        }
    }
}
