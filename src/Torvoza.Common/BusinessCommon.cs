/*
 * Gathers helpers that the bill forms share: localized message boxes, date and posting checks
 * against closing dates, grid lookup and editability, warehouse and supplier pick lists, goods and
 * size detail rows, price rounding, stock options and filter DataSets. The goods-row path starts
 * in BillGoodsNoValidatingEditor, which checks a typed goods number and lets subscribers veto it.
 * It continues into BillInitGoodsDetailRow, which numbers the row and rebuilds its size rows.
 * BillShowDetail keeps the size grid filtered to the focused goods row. GetFilterDataSet and
 * AddFilter build the filter table that UnSetPackageFind reads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Torvoza.Controls;
using Torvoza.Core;
using Torvoza.Fgs.Agent;

namespace Torvoza.Common
{
    /// <summary>
    /// 单据的公共业务：提示、日期检查、列表、货品行、价格、库存、过滤条件
    /// </summary>
    public class BusinessCommon
    {
        /// <summary>
        /// Remembers the focus handler that BillShowDetail attached to each goods view, so a
        /// repeated call can detach it before adding a new one. The weak table does not keep a view
        /// alive.
        /// </summary>
        private static readonly ConditionalWeakTable<GridView, FocusedRowChangedEventHandler> DetailLinks = new ConditionalWeakTable<GridView, FocusedRowChangedEventHandler>();
        /// <summary>
        /// Indexed by operatorType in AddFilter; the texts match the operators that
        /// UnSetPackageFind accepts.
        /// </summary>
        private static readonly string[] FilterOperators = { "=", "like", ">=", "<=" };

        /// <summary>
        /// 货号通过检查、填入货品行之前触发，订阅者可置 Cancel 拒绝该货号
        /// </summary>
        public event EventHandler<CommonCustomerEventArgs> BillGoodsNoValidatingEditorEvent;

        #region 提示
        public static void ShowMessage(string message, string caption)
        {
            // An empty caption falls back to the localized message title.
            XtraMessageBox.Show(message, string.IsNullOrEmpty(caption) ? LanguageManager.GetLanguage("Common", "Message", "提示") : caption,
                MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static string GetExceptionMessage(string message)
        {
            // Keeps only the first line, trimmed: Timeout followed by a newline and trace text
            // gives Timeout, and null gives an empty string.
            return (message ?? "").Split('\n')[0].Trim();
        }
        #endregion

        #region 日期与审核
        /// <summary>
        /// 仓库的库存尚未日结到该日
        /// </summary>
        public static bool BillCheckWareStockDate(DateTime billDate, string warehouseNo)
        {
            DateTime? closedDate = Warehouse.GetStockClosedDate(warehouseNo);
            // Time parts are dropped and the bill day must be strictly after the closed day, so a
            // bill dated on the closing day itself returns false. When there is no closing date
            // the result is true.
            return closedDate == null || billDate.Date > closedDate.Value.Date;
        }

        /// <summary>
        /// 单据日期须在供应商最后结帐日之后，否则提示
        /// </summary>
        public static bool IsBillMaxSupplyAccountDate(DateTime billDate, string supplyNo)
        {
            DateTime? accountDate = Supply.GetAccountDate(supplyNo);
            // The same strict comparison applies: a bill dated on the last account day is refused.
            if (accountDate != null && billDate.Date <= accountDate.Value.Date)
            {
                ShowMessage(string.Format(LanguageManager.GetLanguage("Common", "BillDateNotAfterAccountDate", "单据日期必须大于供应商的最后结帐日期[{0:yyyy-MM-dd}]！"), accountDate.Value), "");
                return false;
            }
            return true;
        }

        public static void SetModi_OperatorAndDate(DataRow drMain)
        {
            drMain["ModifyOperator"] = GlobalObject.UserID;
            // Uses the server's date rather than the local clock; drMain must have both columns.
            drMain["ModifyDate"] = Generic.GetServerDate();
        }

        public static void RecordOperateLogData(short logType, string fileName, string moduleName, string operation, string billID, string remark)
        {
            OperateLog.Record(logType, GlobalObject.UserID, fileName, moduleName, operation, billID, remark);
        }

        /// <summary>
        /// 已审核时返回 false；quiet 为 false 时提示
        /// </summary>
        public static bool BillCheckIsPosed(string table, string idField, string billID, bool quiet)
        {
            // true means not yet posted, so callers read the result as permission to go on; billID
            // is trimmed before the lookup.
            if (Generic.IsPosted(table, idField, billID.Trim()))
            {
                if (!quiet)
                {
                    ShowMessage(LanguageManager.GetLanguage("Common", "BillIsPosted", "单据已审核，不允许此操作！"), "");
                }
                return false;
            }
            return true;
        }
        #endregion

        #region 列表与表格
        private static int FindRowHandle(GridView view, string field, string value)
        {
            // A linear scan over the view's row handles that compares trimmed text. The first
            // match wins, and a null value matches a blank cell.
            for (int handle = 0; handle < view.RowCount; handle++)
            {
                if (ConvertService.ConvertToString(view.GetRowCellValue(handle, field)).Trim() == (value ?? "").Trim())
                {
                    return handle;
                }
            }
            return DevExpress.XtraGrid.GridControl.InvalidRowHandle;
        }

        public static void SetGirdViewFocusRow(GridView view, string field, string value)
        {
            int handle = FindRowHandle(view, field, value);
            // Focus stays where it was when nothing matches.
            if (view.IsValidRowHandle(handle))
            {
                view.FocusedRowHandle = handle;
            }
        }

        public static void DeleteListRow(GridView view, string field, string value)
        {
            // Deletes only the first row that matches.
            view.DeleteRow(FindRowHandle(view, field, value));
        }

        /// <summary>
        /// fields 中的列可编辑；onlyThese 为真时其余列不可编辑
        /// </summary>
        public static void GridViewSetColumnsEdit(GridView view, string[] fields, bool onlyThese)
        {
            foreach (GridColumn column in view.Columns)
            {
                // When onlyThese is false, columns that are not in fields keep whatever AllowEdit
                // they already had.
                if (fields.Contains(column.FieldName))
                {
                    column.OptionsColumn.AllowEdit = true;
                }
                else if (onlyThese)
                {
                    column.OptionsColumn.AllowEdit = false;
                }
            }
        }

        public static void UpdateCurrentGridRow(GridView view)
        {
            // Commits the focused row's pending edit to the bound data.
            view.UpdateCurrentRow();
        }

        /// <summary>
        /// 尺码表格只显示货品表格当前行的尺码行
        /// </summary>
        public static void BillShowDetail(GridView goodsView, GridView sizeView, string detailIDField)
        {
            FocusedRowChangedEventHandler handler;
            if (DetailLinks.TryGetValue(goodsView, out handler))
            {
                // Detaching the old handler first keeps repeated calls from stacking handlers on
                // the same goods view.
                goodsView.FocusedRowChanged -= handler;
                DetailLinks.Remove(goodsView);
            }
            handler = delegate
            {
                string detailID = ConvertService.ConvertToString(goodsView.GetFocusedRowCellValue(detailIDField)).Trim();
                // Single quotes are doubled to suit the filter syntax. With field DetailID and
                // value 0003, the filter is DetailID = '0003'.
                sizeView.ActiveFilterString = string.Format("{0} = '{1}'", detailIDField, detailID.Replace("'", "''"));
            };
            goodsView.FocusedRowChanged += handler;
            DetailLinks.Add(goodsView, handler);
            // Runs once now, so the size grid matches the current row before focus ever changes;
            // the handler ignores its arguments.
            handler(goodsView, null);
        }

        #endregion

        #region 仓库与供应商
        /// <summary>
        /// 用户的仓库；isCheckRight 时只要可编辑的；warehouseNo 不空时只要该仓库
        /// </summary>
        public static DataTable GetWarehouseList(string userID, bool isCheckRight, string warehouseNo)
        {
            DataTable table = Warehouse.GetList(userID);
            // Select() returns an array snapshot, so rows can be removed during the loop.
            // Rows.Remove drops them outright rather than marking them deleted.
            foreach (DataRow dr in table.Select())
            {
                string no = ConvertService.ConvertToString(dr["Warehouse_No"]).Trim();
                // A row is removed when isCheckRight is set and the user may not edit that
                // warehouse, or when a warehouseNo is given and the row's number differs from it.
                if ((isCheckRight && !Rights.CanEditWarehouse(userID, no)) || (!string.IsNullOrEmpty(warehouseNo) && no != warehouseNo.Trim()))
                {
                    table.Rows.Remove(dr);
                }
            }
            table.TableName = "Warehouse";
            return table;
        }

        /// <summary>
        /// 供应商不分用户，全部可用；supplyNo 不空时只要该供应商
        /// </summary>
        public static DataTable GetSupplierList(string userID, bool isCheckRight, string supplyNo)
        {
            DataTable table = Supply.GetList();
            if (!string.IsNullOrEmpty(supplyNo))
            {
                // Uses the same snapshot removal as GetWarehouseList, matching on the trimmed
                // Supply_No.
                foreach (DataRow dr in table.Select())
                {
                    if (ConvertService.ConvertToString(dr["Supply_No"]).Trim() != supplyNo.Trim())
                    {
                        table.Rows.Remove(dr);
                    }
                }
            }
            table.TableName = "Supply";
            return table;
        }

        public static void InitSelectWarehouse(string userID, bool isCheckRight, string warehouseNo, SelectControl select, DataTable table)
        {
            select.ValueMember = "Warehouse_No";
            select.DisplayMember = "Warehouse_Na";
            // A table passed in is bound as it is, so the user, right and number arguments matter
            // only when table is null.
            select.DataSource = table ?? GetWarehouseList(userID, isCheckRight, warehouseNo);
        }

        public static void InitSelectSupplier(string userID, bool isCheckRight, string supplyNo, SelectControl select, DataTable table)
        {
            select.ValueMember = "Supply_No";
            select.DisplayMember = "Supply_Abv";
            select.DataSource = table ?? GetSupplierList(userID, isCheckRight, supplyNo);
        }
        #endregion

        #region 货品行
        /// <summary>
        /// 输入的货号须在货品资料中且不在本单重复，订阅者可拒绝；通过后填入货品行并生成尺码行
        /// </summary>
        public bool BillGoodsNoValidatingEditor(BaseContainerValidateEditorEventArgs e, GridView view, DataTable goodsTable, DataTable sizeTable,
            string billID, string billIDField, string detailIDField)
        {
            string goodsNo = ConvertService.ConvertToString(e.Value).Trim();
            // A blank entry returns false without setting e.Valid, so the editor does not flag it.
            if (goodsNo == "")
            {
                return false;
            }
            DataTable goods = Goods.Select(goodsNo, null, "Goods_No");
            if (!GenericCommon.IsHasRow(goods))
            {
                e.ErrorText = LanguageManager.GetLanguage("Common", "GoodsNotExist", "该货号不存在");
                e.Valid = false;
                return false;
            }
            DataRow drFocused = view.GetDataRow(view.FocusedRowHandle);
            // From here on, the goods number is the one stored in the first returned goods row,
            // not the typed text.
            goodsNo = ConvertService.ConvertToString(goods.Rows[0]["Goods_No"]).Trim();
            // The focused row is excluded, so entering a row's own goods number again passes. Any
            // other row with the same trimmed number makes the entry fail.
            if (goodsTable.Select().Any(dr => dr != drFocused && ConvertService.ConvertToString(dr["Goods_No"]).Trim() == goodsNo))
            {
                e.ErrorText = LanguageManager.GetLanguage("Common", "sameGoods_no");
                e.Valid = false;
                return false;
            }
            CommonCustomerEventArgs args = new CommonCustomerEventArgs(goodsNo);
            if (BillGoodsNoValidatingEditorEvent != null)
            {
                BillGoodsNoValidatingEditorEvent(this, args);
            }
            // A veto sets no ErrorText, so the editor shows its default error.
            if (args.Cancel)
            {
                e.Valid = false;
                return false;
            }
            e.Value = goodsNo;
            drFocused["Goods_No"] = goodsNo;
            BillInitGoodsDetailRow(goodsNo, drFocused, sizeTable, billIDField, billID, detailIDField, CacheManager.MaxSizeCount);
            return true;
        }

        /// <summary>
        /// 填入货品名称、尺码组与吊牌价，给新行下一个行号，并按货品的每个颜色生成数量为 0 的尺码行
        /// </summary>
        public static void BillInitGoodsDetailRow(string goodsNo, DataRow drGoods, DataTable sizeTable, string billIDField, string billID,
            string detailIDField, int maxSizeCount)
        {
            DataTable goods = Goods.Select(goodsNo, null, "Goods_No,Goods_Name,Size_Class,DpPrice");
            if (!GenericCommon.IsHasRow(goods))
            {
                // Leaves the row as it is when the goods number is not found.
                return;
            }
            foreach (string field in new[] { "Goods_Name", "Size_Class", "DpPrice" })
            {
                if (drGoods.Table.Columns.Contains(field))
                {
                    drGoods[field] = goods.Rows[0][field];
                }
            }
            if (drGoods.Table.Columns.Contains(billIDField))
            {
                drGoods[billIDField] = billID;
            }
            string detailID = ConvertService.ConvertToString(drGoods[detailIDField]).Trim();
            if (detailID == "")
            {
                // The next line number is the largest value of the last four characters of the
                // existing detail IDs, plus one, zero-padded. For example, IDs 0001 and 0003 give
                // 0004, and an empty table gives 0001. IDs shorter than four characters, including
                // this row's blank one, are ignored.
                int lineNo = drGoods.Table.Select().Select(dr => ConvertService.ConvertToString(dr[detailIDField]).Trim())
                    .Where(id => id.Length >= 4).Select(id => ConvertService.ConvertToInt(id.Substring(id.Length - 4))).DefaultIfEmpty(0).Max() + 1;
                detailID = lineNo.ToString("0000");
                drGoods[detailIDField] = detailID;
            }
            // This detail ID's old size rows are deleted first, so changing the goods on an
            // existing row replaces its colors instead of adding to them.
            foreach (DataRow drOld in sizeTable.Select(string.Format("{0} = '{1}'", detailIDField, detailID)))
            {
                drOld.Delete();
            }
            // Adds one size row per color of the goods. Each size column from S1 to maxSizeCount
            // is zeroed only where the table has it.
            foreach (DataRow drColor in Goods.GetColors(goodsNo).Rows)
            {
                DataRow drSize = sizeTable.NewRow();
                drSize[detailIDField] = detailID;
                drSize["ColorID"] = drColor["ColorID"];
                drSize["Color"] = drColor["Color"];
                drSize["Quantity"] = 0;
                for (int i = 1; i <= maxSizeCount; i++)
                {
                    if (sizeTable.Columns.Contains("S" + i))
                    {
                        drSize["S" + i] = 0;
                    }
                }
                sizeTable.Rows.Add(drSize);
            }
            // Keeps the goods total in step with the all-zero size rows.
            drGoods["Quantity"] = 0;
        }

        /// <summary>
        /// 在空的货号格按回车，打开窗体的货品查找（窗体公开的 EnterToGetGoodsIDNew）
        /// </summary>
        public static void BillGoodsDetailKeyDown(GridView view, KeyEventArgs e)
        {
            // Acts only on Enter in the Goods_No column of an editable view.
            if (e.KeyCode != Keys.Enter || view.FocusedColumn == null || view.FocusedColumn.FieldName != "Goods_No" || !view.OptionsBehavior.Editable)
            {
                return;
            }
            // While the cell is being edited, the typed text is not yet in it, so the editor value
            // is read instead.
            object value = view.IsEditing ? view.EditingValue : view.GetFocusedRowCellValue("Goods_No");
            if (ConvertService.ConvertToString(value).Trim() != "")
            {
                return;
            }
            Form form = view.GridControl.FindForm();
            // The method is found by reflection as a public parameterless method; a form without
            // it leaves the key unhandled.
            MethodInfo method = form == null ? null : form.GetType().GetMethod("EnterToGetGoodsIDNew", Type.EmptyTypes);
            if (method != null)
            {
                view.HideEditor();
                // Marked handled so the grid does not also process the Enter.
                e.Handled = true;
                method.Invoke(form, null);
            }
        }
        #endregion

        #region 价格
        public static decimal BillFormatPurchasePriceDecimal(decimal price)
        {
            // Rounds half away from zero to the option's number of decimals: 12.345 with 2 gives
            // 12.35, where banker's rounding would give 12.34.
            return Math.Round(price, ConvertService.ConvertToInt(CacheManager.GetOption("PurchasePriceDecimal")), MidpointRounding.AwayFromZero);
        }

        public static decimal BillFormatPurchaseDiscountDecimal(decimal discount)
        {
            return Math.Round(discount, ConvertService.ConvertToInt(CacheManager.GetOption("PurchaseDiscountDecimal")), MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 价格、折扣、金额列按选项的小数位显示；空的或没有的列略过
        /// </summary>
        public static void BillFormatPurchasePriceDecimal(GridView view, string priceField, string discountField, string moneyField)
        {
            SetNumericFormat(view, priceField, "n" + ConvertService.ConvertToInt(CacheManager.GetOption("PurchasePriceDecimal")));
            SetNumericFormat(view, discountField, "n" + ConvertService.ConvertToInt(CacheManager.GetOption("PurchaseDiscountDecimal")));
            // Money columns always show two decimals, while price and discount use the option
            // values, for example n3.
            SetNumericFormat(view, moneyField, "n2");
        }

        private static void SetNumericFormat(GridView view, string field, string format)
        {
            // A null or empty field name, or a column the view lacks, is skipped.
            GridColumn column = string.IsNullOrEmpty(field) ? null : view.Columns[field];
            if (column != null)
            {
                column.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
                column.DisplayFormat.FormatString = format;
            }
        }

        public static bool BillIsShowDpPrice()
        {
            return CacheManager.GetOption("IsShowDpPrice").Trim() == "1";
        }
        #endregion

        #region 库存
        public static bool WarehouseIsCheckStock(string warehouseNo)
        {
            // Only the option text 1 turns stock checking on.
            return GetWarehouseOption("Ware_CheckStock", warehouseNo) == "1";
        }

        public static string GetWarehouseOption(string optionID, string warehouseNo)
        {
            // A null option becomes an empty string.
            return (Options.GetWarehouseOption(warehouseNo, optionID) ?? "").Trim();
        }

        /// <summary>
        /// 库存查询的参数：单据中的货号，一个一行
        /// </summary>
        public static DataTable ConvertBillGoodsTableParamater(DataTable goodsTable)
        {
            DataTable table = new DataTable("Goods");
            table.Columns.Add("Goods_No", typeof(string));
            // Takes the trimmed goods numbers, drops blanks and keeps each number once.
            foreach (string goodsNo in goodsTable.Select().Select(dr => ConvertService.ConvertToString(dr["Goods_No"]).Trim()).Where(no => no != "").Distinct())
            {
                table.Rows.Add(goodsNo);
            }
            return table;
        }

        public static void BillDetailTableAppendQtyColumn(DataTable sizeTable, int maxSizeCount)
        {
            for (int i = 1; i <= maxSizeCount; i++)
            {
                if (!sizeTable.Columns.Contains("S" + i))
                {
                    // New columns default to 0 for rows added later; existing S columns are left
                    // unchanged.
                    sizeTable.Columns.Add("S" + i, typeof(int)).DefaultValue = 0;
                }
            }
        }
        #endregion

        /// <summary>
        /// 清除从来源单带出的行，并让来源单带入的控件可再编辑
        /// </summary>
        public static void BillResetSelectBill(DataTable goodsTable, DataTable sizeTable, Control[] controls)
        {
            GenericCommon.DataTableDeleteAllRows(goodsTable);
            GenericCommon.DataTableDeleteAllRows(sizeTable);
            // Only ButtonEdit controls in controls are unlocked; other control types are ignored.
            foreach (ButtonEdit edit in controls.OfType<ButtonEdit>())
            {
                GenericCommon.SetButtonEditReadOnly(edit, false);
            }
        }

        #region 过滤条件
        /// <summary>
        /// 第一个表一行一个条件：字段、值、运算符
        /// </summary>
        public static DataSet GetFilterDataSet()
        {
            // The column names are the ones that UnSetPackageFind reads from the first table.
            DataTable table = new DataTable("Filter");
            table.Columns.Add("FieldName", typeof(string));
            table.Columns.Add("FieldValue", typeof(string));
            table.Columns.Add("Operator", typeof(string));
            DataSet dataSet = new DataSet();
            dataSet.Tables.Add(table);
            return dataSet;
        }

        public static void AddFilter(string fieldName, string fieldValue, DataTable filter)
        {
            AddFilter(fieldName, fieldValue, 0, filter);
        }

        /// <summary>
        /// operatorType：0 等于，1 包含，2 大于等于，3 小于等于
        /// </summary>
        public static void AddFilter(string fieldName, string fieldValue, int operatorType, DataTable filter)
        {
            // operatorType must be 0 to 3; any other value makes the array index throw
            // IndexOutOfRangeException.
            filter.Rows.Add(fieldName, fieldValue, FilterOperators[operatorType]);
        }
        #endregion
    }
}
