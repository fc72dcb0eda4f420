/*
 * Holds bill helpers that work with controls or across several tables: a transfer check before
 * posting, cleanup of size and barcode rows when goods rows go, a stock shortage check shown in a
 * grid dialog, and the size entry dialog. A goods row is tied to its size and barcode rows by the
 * detail ID in detailIDField. Each method finds a goods row's size rows by filtering on that ID.
 * OpenSizeDetailForm raises OpenSizeDetailFormEvent so a form can adjust the dialog before it
 * shows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid;
using Torvoza.Controls;
using Torvoza.Core;
using Torvoza.Fgs.Agent;

namespace Torvoza.Common
{
    /// <summary>
    /// 单据中与控件相关的公共业务：审核前的转单检查、删除货品行、库存检查、尺码录入
    /// </summary>
    public class BusinessControlComm
    {
        /// <summary>
        /// 尺码录入窗口允许粘贴
        /// </summary>
        public bool isPaste;

        /// <summary>
        /// 尺码录入窗口显示之前触发，Value 是该窗口
        /// </summary>
        public event EventHandler<CommonCustomerEventArgs> OpenSizeDetailFormEvent;

        /// <summary>
        /// 检查单据是否已转到他单：撤组单的包装单已被另一张已审核的撤组单拆分时不让审核，msg 说明原因
        /// </summary>
        public static bool OpenMultiplePostOperatForm(string moduleID, string billID, out string msg)
        {
            msg = "";
            // Only the WUnSetPackage module is checked; any other module passes with an empty msg.
            string otherBillID = moduleID == "WUnSetPackage" ? UnSetPackage.GetTransferredBillID(billID) : "";
            if (otherBillID != "")
            {
                msg = string.Format(LanguageManager.GetLanguage("Common", "BillTransferred", "单据[{0}]的来源单已转到单据[{1}]，不允许审核！"), billID, otherBillID);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 删除货品表格选中行的尺码行（没有表格时不删），以及已没有货品行的尺码行
        /// </summary>
        public static void BillDeteteGoodsDetail(DataTable goodsTable, DataTable sizeTable, string detailIDField, GridView goodsView, GridView sizeView, DataTable barcodeTable)
        {
            // A null goodsView gives an empty set, so only size and barcode rows with no goods row
            // are removed.
            HashSet<string> deleting = new HashSet<string>((goodsView?.GetSelectedRows() ?? new int[0]).Select(handle => goodsView.GetDataRow(handle))
                .Where(dr => dr != null).Select(dr => ConvertService.ConvertToString(dr[detailIDField]).Trim()));
            // Select() skips goods rows already deleted, so their size rows go too. For example,
            // goods IDs 0001, 0002 and 0003 with 0002 selected leave size rows only for 0001 and
            // 0003. The goods rows themselves are not deleted by this method.
            HashSet<string> remaining = new HashSet<string>(goodsTable.Select().Select(dr => ConvertService.ConvertToString(dr[detailIDField]).Trim()));
            remaining.ExceptWith(deleting);
            foreach (DataTable table in new[] { sizeTable, barcodeTable }.Where(t => t != null))
            {
                foreach (DataRow dr in table.Select())
                {
                    if (!remaining.Contains(ConvertService.ConvertToString(dr[detailIDField]).Trim()))
                    {
                        dr.Delete();
                    }
                }
            }
        }

        /// <summary>
        /// 每个尺码的数量不得超过库存，否则列出短缺并返回 false（isOnlyWarn 时只列出）
        /// </summary>
        public static bool CheckStock(DataTable stock, DataTable goodsTable, DataTable sizeTable, string detailIDField, bool isPost, bool isOnlyWarn, string warehouseNo)
        {
            // Columns are untyped; each row is one goods number, color and size that is short of
            // stock.
            DataTable shortage = new DataTable("Shortage");
            foreach (string column in new[] { "Goods_No", "Color", "Size", "BillQuantity", "StockQuantity" })
            {
                shortage.Columns.Add(column);
            }
            foreach (DataRow drGoods in goodsTable.Select())
            {
                string goodsNo = ConvertService.ConvertToString(drGoods["Goods_No"]).Trim();
                string detailID = ConvertService.ConvertToString(drGoods[detailIDField]).Trim();
                DataTable sizes = Goods.GetSizes(ConvertService.ConvertToString(drGoods["Size_Class"]));
                foreach (DataRow drSize in sizeTable.Select(string.Format("{0} = '{1}'", detailIDField, detailID.Replace("'", "''"))))
                {
                    string colorID = ConvertService.ConvertToString(drSize["ColorID"]).Trim();
                    // Stock is matched by goods number and color. No match, or no stock table at
                    // all, counts as zero.
                    DataRow drStock = stock == null ? null : stock.Select().FirstOrDefault(dr => ConvertService.ConvertToString(dr["Goods_No"]).Trim() == goodsNo
                        && ConvertService.ConvertToString(dr["ColorID"]).Trim() == colorID);
                    // Walks S1, S2 and onward until the size table has no next column.
                    for (int i = 1; sizeTable.Columns.Contains("S" + i); i++)
                    {
                        int billQuantity = ConvertService.ConvertToInt(drSize["S" + i]);
                        int stockQuantity = drStock == null || !drStock.Table.Columns.Contains("S" + i) ? 0 : ConvertService.ConvertToInt(drStock["S" + i]);
                        if (billQuantity > stockQuantity)
                        {
                            // The size caption comes from the size-class row whose SizeIndex
                            // equals i, and falls back to S plus the index.
                            DataRow drName = sizes.Select().FirstOrDefault(dr => ConvertService.ConvertToInt(dr["SizeIndex"]) == i);
                            shortage.Rows.Add(goodsNo, drSize["Color"], drName == null ? "S" + i : drName["Size_Name"], billQuantity, stockQuantity);
                        }
                    }
                }
            }
            if (shortage.Rows.Count == 0)
            {
                return true;
            }
            GridViewerForm form = new GridViewerForm(shortage);
            form.Text = string.Format(LanguageManager.GetLanguage("Common", isPost ? "PostStockShortage" : "StockShortage", isPost ? "仓库[{0}]库存不足，不允许审核" : "仓库[{0}]库存不足"), warehouseNo);
            form.FieldCaptionListStrings = "货号,颜色,尺码,单据数量,库存数量";
            form.FieldListStrings = "Goods_No,Color,Size,BillQuantity,StockQuantity";
            form.ShowDialog();
            // After the modal list closes, a true isOnlyWarn lets the caller continue, and false
            // blocks it.
            return isOnlyWarn;
        }

        /// <summary>
        /// 打开当前货品行的尺码录入窗口；确定后把各尺码数量写回尺码行，货品行数量为尺码行数量之和
        /// </summary>
        public bool OpenSizeDetailForm(GridView goodsView, GridView sizeView, DataTable sizeTable, EditStatus status, string detailIDField)
        {
            DataRow drGoods = goodsView.GetFocusedDataRow();
            if (drGoods == null || ConvertService.ConvertToString(drGoods["Goods_No"]).Trim() == "")
            {
                return false;
            }
            string detailID = ConvertService.ConvertToString(drGoods[detailIDField]).Trim();
            DataRow[] sizeRows = sizeTable.Select(string.Format("{0} = '{1}'", detailIDField, detailID.Replace("'", "''")));
            // In Browse status the dialog is read-only, and the method returns false whatever the
            // user clicks.
            bool readOnly = status == EditStatus.Browse;
            using (SizeDetailForm form = new SizeDetailForm(ConvertService.ConvertToString(drGoods["Goods_No"]).Trim(),
                Goods.GetSizes(ConvertService.ConvertToString(drGoods["Size_Class"])), sizeRows, readOnly))
            {
                // isPaste is copied to the dialog before subscribers see it, so an event handler
                // can override AllowPaste.
                form.AllowPaste = isPaste;
                if (OpenSizeDetailFormEvent != null)
                {
                    OpenSizeDetailFormEvent(this, new CommonCustomerEventArgs(form));
                }
                if (form.ShowDialog() != DialogResult.OK || readOnly)
                {
                    return false;
                }
                for (int row = 0; row < sizeRows.Length; row++)
                {
                    // Edited rows are read by position, so form.Quantities must keep the order of
                    // the sizeRows passed in.
                    DataRow drEdited = form.Quantities.Rows[row];
                    for (int i = 1; form.Quantities.Columns.Contains("S" + i); i++)
                    {
                        sizeRows[row]["S" + i] = ConvertService.ConvertToInt(drEdited["S" + i]);
                    }
                    sizeRows[row]["Quantity"] = drEdited["Quantity"];
                }
                // The goods quantity becomes the sum of the Quantity values of its size rows.
                drGoods["Quantity"] = sizeRows.Sum(dr => ConvertService.ConvertToInt(dr["Quantity"]));
            }
            return true;
        }
    }
}
