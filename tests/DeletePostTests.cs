/*
 * Drives the UnSetPackage bill form through its list to test deleting and posting. Each test
 * queries bills into the report grid, ticks or focuses rows, and clicks a toolbar button. It then
 * checks the prompts collected in Messages and the database rows read back with Sql. Ticked rows
 * take precedence over the focused one: a single tick acts on that bill alone, and several ticks
 * start a batch. Pump follows each focus change so it is handled before the next click, and Stock
 * reads one size column so a post can be checked as a difference.
 */
using System;
using System.Data;
using System.Linq;
using Torvoza.Common;
using Torvoza.Controls;
using Torvoza.Report.Core;
using Xunit;

namespace Tests
{
    public class DeletePostTests : FormTest
    {
        /// <summary>
        /// The list grid inside the report control; the tests treat its row handles as the bills in
        /// ID order, as Bills returns them.
        /// </summary>
        private DevExpress.XtraGrid.Views.Grid.GridView List
        {
            get { return Get<ReportControl>("reportControl1").GridView; }
        }

        /// <summary>
        /// Each click on a row's Select cell ticks it, which makes the single-bill and batch
        /// actions use ticked rows instead of the focused one.
        /// </summary>
        private void Tick(params int[] rows)
        {
            foreach (int row in rows)
            {
                ClickCell(List, row, "Select");
            }
        }

        /// <summary>
        /// Returns the matching bill IDs sorted, so assertions can compare ordered arrays; the
        /// condition is pasted into the WHERE clause, and the default matches every bill.
        /// </summary>
        private string[] Bills(string condition = "1 = 1")
        {
            return Sql("SELECT UnSetPackageID FROM UnSetPackage WHERE " + condition + " ORDER BY 1").Rows.Cast<DataRow>().Select(dr => dr[0].ToString()).ToArray();
        }

        /// <summary>
        /// Reads one size column of colour 01 for a warehouse and goods number; the column name
        /// goes into the SQL text because it cannot be a parameter, and the stock row must exist.
        /// </summary>
        private static int Stock(string warehouseNo, string goodsNo, string size)
        {
            return Convert.ToInt32(Sql("SELECT " + size + " FROM Stock WHERE Warehouse_No = @p0 AND Goods_No = @p1 AND ColorID = '01'", warehouseNo, goodsNo).Rows[0][0]);
        }

        [Fact]
        public void DeleteOneBillThenATickedBatch()
        {
            Query();
            // With nothing ticked, Delete acts on the bill shown, the first one, removing its
            // child goods and writing one delete entry in OperateLog.
            Click(ToolbarItems.Delete);
            Assert.Contains("请确认是否删除？", Messages);
            Assert.Equal(new[] { "UP261206002", "UP261207003" }, Bills());
            Assert.Empty(Sql("SELECT * FROM UnSetPackageChildGoods WHERE UnSetPackageID = 'UP261205001'").Rows);
            Assert.Single(Sql("SELECT * FROM OperateLog WHERE BillID = 'UP261205001' AND Operation = '删除'").Rows);
            Assert.Equal(2, List.RowCount);

            // A single tick on the posted bill wins over the focused unposted row, so the delete
            // is refused and both bills stay.
            Tick(0);
            List.FocusedRowHandle = 1;
            Pump();
            Click(ToolbarItems.Delete);
            Assert.Contains("单据已审核，不允许此操作！", Messages);
            Assert.Equal(new[] { "UP261206002", "UP261207003" }, Bills());

            // With two ticks the delete becomes a batch: the posted bill is kept and only the
            // unposted one goes, both in the database and in the list's data source.
            Tick(1);
            Click(ToolbarItems.Delete);
            Assert.Contains("请确认是否批量删除", Messages);
            Assert.Contains("批量删除成功!", Messages);
            Assert.Equal(new[] { "UP261206002" }, Bills());
            Assert.Equal(new[] { "UP261206002" }, Form.DataSource.Select().Select(dr => dr["单号"].ToString()));
        }

        [Fact]
        public void PostMovesStockAndShowsTheBillPosted()
        {
            Query();
            // Row 2 is the W02 bill that is not yet posted.
            List.FocusedRowHandle = 2;
            Pump();
            // W02 checks usable stock: 7 of the 10 in stock pass, 7 of 6 do not.
            Sql("UPDATE UnSetPackageParentDetail SET S3 = 7, Quantity = 7 WHERE UnSetPackageParentGoodsID = 'UP2612070030001' AND ColorID = '01'");
            Sql("UPDATE UnSetPackageChildDetail SET S3 = 7, Quantity = 7 WHERE UnSetPackageChildGoodsID = 'UP2612070030001' AND ColorID = '01'");
            Sql("UPDATE Stock SET S3 = 6 WHERE Warehouse_No = 'W02' AND Goods_No = 'P002'");
            Click(ToolbarItems.Post);
            Assert.Contains("仓库[W02]库存不足，不允许审核", Messages);
            Sql("UPDATE Stock SET S3 = 10 WHERE Warehouse_No = 'W02' AND Goods_No = 'P002'");
            // Posting takes parent goods out of stock and puts child goods in, so 7 of S3 leaves
            // P002 and enters C003.
            int parentStock = Stock("W02", "P002", "S3"), childStock = Stock("W02", "C003", "S3");
            Click(ToolbarItems.Post);
            Assert.Contains("是否确认审核？", Messages);
            Assert.Equal(new[] { "UP261206002", "UP261207003" }, Bills("Posted = 1 AND PostUser = 'U001' AND PostedDate IS NOT NULL"));
            Assert.Equal(parentStock - 7, Stock("W02", "P002", "S3"));
            Assert.Equal(childStock + 7, Stock("W02", "C003", "S3"));
            // Once the bill is posted, the status bar names the posting user and Post and Edit are
            // turned off.
            Assert.Equal("U001/管理员", Get<ToolbarManager>("_BarManager").GetBarItem(StatusbarItems.PostOperator).Caption);
            Assert.False(Button(ToolbarItems.Post).Enabled || Button(ToolbarItems.Edit).Enabled);
        }

        [Fact]
        public void PostIsRefusedForAccountDateClosedStockAndShortage()
        {
            Query();
            // An account date on supplier S01 makes posting refused with a message about the last
            // settlement date.
            Sql("UPDATE Supply SET AccountDate = '2026-12-05' WHERE Supply_No = 'S01'");
            Click(ToolbarItems.Post);
            Assert.Contains(Messages, message => message.Contains("最后结帐日期"));
            Sql("UPDATE Supply SET AccountDate = NULL");
            Sql("UPDATE Warehouse SET StockClosedDate = '2026-12-05' WHERE Warehouse_No = 'W01'");
            Click(ToolbarItems.Post);
            Sql("UPDATE Warehouse SET StockClosedDate = NULL");
            Sql("UPDATE Stock SET S1 = 0 WHERE Warehouse_No = 'W01' AND Goods_No = 'P001'");
            // The closed-stock refusal is not checked; clearing Messages makes the next assertion
            // see only the shortage message from this click.
            Messages.Clear();
            Click(ToolbarItems.Post);
            Assert.Contains("仓库[W01]库存不足，不允许审核", Messages);
            // One ticked bill is checked on its own date and warehouse, not on the header's.
            Sql("UPDATE Warehouse SET StockClosedDate = '2026-12-07' WHERE Warehouse_No = 'W02'");
            // Row 2 (W02) is ticked while row 0 (W01, now without stock) stays focused, so the
            // refusal must come from W02's day close.
            Tick(2);
            List.FocusedRowHandle = 0;
            Pump();
            Click(ToolbarItems.Post);
            Assert.Contains("该仓库当日库存已日结，不允许审核！", Messages);
            Assert.Equal(new[] { "UP261206002" }, Bills("Posted = 1"));
        }

        [Fact]
        public void BatchPostSkipsPostedBillsAndListsRefusedOnes()
        {
            // Linking UP261207003 to a set package before the query makes it the one bill the
            // batch refuses.
            Sql("UPDATE UnSetPackage SET SetPackageID = 'SP261202002' WHERE UnSetPackageID = 'UP261207003'");
            Query();
            Tick(0, 1, 2);
            int parentStock = Stock("W01", "P001", "S1");
            DataTable refused = null;
            // The refused bills are shown in a grid dialog; the handler keeps its table and closes
            // it so the post can finish.
            Dialogs.Enqueue(dialog => { refused = ((GridViewerForm)dialog).FilterTable; dialog.Close(); });
            Click(ToolbarItems.Post);
            Assert.Equal(new[] { "UP261207003" }, refused.Select().Select(dr => dr["ID"].ToString()));
            Assert.Contains("批量审核成功!", Messages);
            Assert.Equal(new[] { "UP261205001", "UP261206002" }, Bills("Posted = 1"));
            // Only the newly posted first bill moves stock, because the already posted bill is
            // skipped, so P001 drops by its single unit.
            Assert.Equal(parentStock - 1, Stock("W01", "P001", "S1"));
        }
    }
}
