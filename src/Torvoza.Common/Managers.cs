/*
 * Static front ends to the agent services: module toolbar rights and named rights for the current
 * user, saved grid layouts, translated text and system options. The rights checks take the user
 * from GlobalObject.UserID, so it must be set before they run. LanguageManager supplies every
 * message and caption in these files, falling back to the built-in text when no translation is
 * found, and to the key itself when no text is given either.
 */
using System.Collections.Generic;
using System.Data;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using Torvoza.Core;
using Torvoza.Fgs.Agent;

namespace Torvoza.Common
{
    /// <summary>
    /// 模块按钮权限与命名权限
    /// </summary>
    public static class AccessRightManager
    {
        /// <summary>
        /// Only these six buttons depend on module rights; NavFirst, Copy, Export and Import are
        /// never disabled by SetAccessRight.
        /// </summary>
        private static readonly ToolbarItems[] ModuleItems = { ToolbarItems.New, ToolbarItems.Edit, ToolbarItems.Delete, ToolbarItems.Save, ToolbarItems.Cancel, ToolbarItems.Post };

        public static void SetAccessRight(ToolbarManager toolbar, string moduleID)
        {
            // Rights are compared with the enum member names, e.g. "Post" must be in the list for
            // the Post button to stay usable.
            List<string> allowed = Rights.GetModuleItems(GlobalObject.UserID, moduleID);
            foreach (ToolbarItems item in ModuleItems)
            {
                if (!allowed.Contains(item.ToString()))
                {
                    // The item is recorded even if its button does not exist yet, so this works
                    // before or after InitToolbarNormal.
                    toolbar.SetNoRight(item);
                }
            }
        }

        public static bool IsHaveRight(string rightName)
        {
            return Rights.HasRight(GlobalObject.UserID, rightName);
        }
    }

    /// <summary>
    /// 用户保存的表格布局（列顺序、宽度、显示）
    /// </summary>
    public static class PropertisManager
    {
        public static void GetGridViewPropertis(string formName, string userID, GridView view, string viewName)
        {
            // Each stored row sets position, width and visibility; rows naming a column the view
            // does not have are skipped.
            foreach (DataRow dr in Layout.Get(formName, userID, viewName).Rows)
            {
                GridColumn column = view.Columns[ConvertService.ConvertToString(dr["FieldName"])];
                if (column == null)
                {
                    continue;
                }
                column.VisibleIndex = ConvertService.ConvertToInt(dr["VisibleIndex"]);
                column.Width = ConvertService.ConvertToInt(dr["Width"]);
                // Visible is applied after VisibleIndex, so a stored false hides the column
                // whatever index was set.
                column.Visible = ConvertService.ConvertToBool(dr["Visible"]);
            }
        }
    }

    /// <summary>
    /// 多语言文字：按模块与键取，没有时用给定的默认文字，再没有用键本身
    /// </summary>
    public static class LanguageManager
    {
        public static string GetLanguage(string moduleID, string key)
        {
            return GetLanguage(moduleID, key, null);
        }

        public static string GetLanguage(string moduleID, string key, string defaultText)
        {
            // Null module or key is passed on as empty text; a null result means no translation,
            // e.g. GetLanguage(m, "Qty") with no default then returns "Qty".
            string text = Language.Get(moduleID ?? "", key ?? "");
            if (text != null)
            {
                return text;
            }
            return string.IsNullOrEmpty(defaultText) ? key : defaultText;
        }

        public static void GridViewSetCaption(GridView view, string moduleID, Dictionary<string, string> captions, bool useDefaultCaption)
        {
            foreach (KeyValuePair<string, string> caption in captions)
            {
                GridColumn column = view.Columns[caption.Key];
                if (column != null)
                {
                    // With useDefaultCaption false a missing translation leaves the key, not the
                    // dictionary value, as the caption; keys with no matching column are skipped.
                    column.Caption = GetLanguage(moduleID, caption.Key, useDefaultCaption ? caption.Value : null);
                }
            }
        }
    }

    /// <summary>
    /// 系统选项
    /// </summary>
    public static class CacheManager
    {
        public static int MaxSizeCount
        {
            // A missing option reaches ConvertToInt as empty text.
            get { return ConvertService.ConvertToInt(GetOption("MaxSizeCount")); }
        }

        public static string GetOption(string optionID)
        {
            // Returns empty text instead of null, so callers can trim or compare the result
            // directly.
            return Options.GetSystemOption(optionID) ?? "";
        }
    }
}
