/*
 * Holds the shared pieces the bill screens build on: the current user ID, enums for edit state,
 * check kind, toolbar buttons and status-bar slots, an event argument a subscriber can cancel, a
 * per-warehouse edit-right check and an error message box. The toolbar and status enums key the
 * lookups in ToolbarManager, and the user ID is what the rights and warehouse checks in
 * Managers.cs and Validator.cs pass to the agent services.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Regent.Common;

namespace Torvoza.Common
{
    /// <summary>
    /// 当前登录信息
    /// </summary>
    public static class GlobalObject
    {
        /// <summary>
        /// Read by AccessRightManager and Validator.ValidateForSave as the user whose rights and
        /// warehouses are checked, so it must be set before those run.
        /// </summary>
        public static string UserID { get; set; }
    }

    /// <summary>
    /// ToolbarManager.SetBarItemStatus treats New and Modify alike, enabling only Save and Cancel;
    /// Browse enables the rest.
    /// </summary>
    public enum EditStatus
    {
        Browse,
        New,
        Modify
    }

    /// <summary>
    /// Only Post makes ValidateForSave require a supplier number; Save skips that check.
    /// </summary>
    public enum ValidatorType
    {
        Save,
        Post
    }

    /// <summary>
    /// Member names double as each button's Name and as the strings matched against module rights,
    /// so renaming a member changes which right it needs.
    /// </summary>
    public enum ToolbarItems
    {
        NavFirst,
        New,
        Edit,
        Delete,
        Save,
        Cancel,
        Post,
        Copy,
        Export,
        Import
    }

    public enum StatusbarItems
    {
        OperatorLabel,
        Operator,
        InputDateLabel,
        InputDate,
        ModifyOperatorLabel,
        ModifyOperator,
        ModifyDateLabel,
        ModifyDate,
        PostOperatorLabel,
        PostOperator,
        PostedDateLabel,
        PostedDate,
        ChargeOperator,
        ChargedDate
    }

    /// <summary>
    /// 通用事件参数：Value 传给订阅者，订阅者可置 Cancel
    /// </summary>
    public class CommonCustomerEventArgs : EventArgs
    {
        public CommonCustomerEventArgs(object value)
        {
            Value = value;
        }

        public object Value { get; set; }
        public bool Cancel { get; set; }
    }

    public static class Utility
    {
        /// <summary>
        /// 用户须能编辑所列的每个仓库（空项略过），否则提示并返回 false
        /// </summary>
        public static bool IsHasRightByEdit(Dictionary<AuthenticationType, string[]> dictionary, string userID)
        {
            string[] warehouses;
            // With no warehouse entry there is nothing to check, so the user passes.
            if (!dictionary.TryGetValue(AuthenticationType.Warehouse, out warehouses))
            {
                return true;
            }
            foreach (string warehouseNo in warehouses)
            {
                // Blank entries are skipped and numbers are trimmed for both the check and the
                // message; the first refused warehouse ends the loop with false.
                if (!string.IsNullOrWhiteSpace(warehouseNo) && !Torvoza.Fgs.Agent.Rights.CanEditWarehouse(userID, warehouseNo.Trim()))
                {
                    BusinessCommon.ShowMessage(string.Format(LanguageManager.GetLanguage("Common", "NoWarehouseEditRight", "没有仓库[{0}]的编辑权限！"), warehouseNo.Trim()), "");
                    return false;
                }
            }
            return true;
        }
    }

    public static class ExceptionHelper
    {
        public static void ShowMessage(string message, string caption, string detail)
        {
            // The two line breaks leave a blank line between the message and the detail.
            XtraMessageBox.Show(message + Environment.NewLine + Environment.NewLine + detail, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
