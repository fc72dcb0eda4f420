/*
 * Tests saving: a new bill entered through the UI is checked row by row in the database, then
 * posted from the list. An edited bill keeps its ID, and the checks that refuse a save fire in a
 * fixed order. EnterBill and EnterLine fill the form the way a user would. Refusal saves, asserts
 * that the form stayed in New, and returns the messages joined by |. Database state is read and
 * arranged with Sql.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Torvoza.Common;
using Torvoza.Controls;
using Torvoza.Report.Core;
using Xunit;

namespace Tests
{
    public class SaveTests : FormTest
    {
        /// <summary>
        /// Opens a new bill, sets manual ID M-NEW, picks the warehouse and supplier, then enters
        /// one line in row 0 of each goods grid.
        /// </summary>
        private void EnterBill(string warehouseNo, string supplyNo, string parentGoods, int[] parentSizes, string childGoods, int[] childSizes)
        {
            Click(ToolbarItems.New);
            Get<TextEdit>("txtManual_ID").Text = "M-NEW";
            Choose("selWarehouse_No", warehouseNo);
            Choose("selSupply", supplyNo);
            EnterLine(View("gvParentGoods"), parentGoods, parentSizes);
            EnterLine(View("gvChildGoods"), childGoods, childSizes);
        }

        private void EnterLine(DevGridView view, string goodsNo, int[] sizes)
        {
            Type(view, 0, "Goods_No", goodsNo);
            // The size editor opens on a double click of Quantity, so its sizes are queued before
            // the click.
            Dialogs.Enqueue(EnterSizes(sizes));
            ClickCell(view, 0, "Quantity", true);
        }

        private string Refusal()
        {
            Messages.Clear();
            Click(ToolbarItems.Save);
            Assert.Equal(EditStatus.New, Form.CurrentEditStatus);
            // A single message returns as is; two messages A and B return as A|B.
            return string.Join("|", Messages);
        }

        [Fact]
        public void NewBillIsSavedListedAndReadBack()
        {
            Query();
            // Parent sizes 1 and 1 give a parent quantity of 2. Child sizes 2 and 2 give a child
            // quantity of 4.
            EnterBill("W01", "S01", "P001", new[] { 1, 1 }, "C001", new[] { 2, 2 });
            Click(ToolbarItems.Save);
            string id = Get<TextEdit>("txtUnSetPackageID").Text;
            // New IDs are UP plus the server date as yyMMdd plus a three-digit sequence, 001 for
            // the first bill of that day.
            Assert.Equal("UP" + Torvoza.Fgs.Agent.Generic.GetServerDate().ToString("yyMMdd") + "001", id);
            Assert.Equal(EditStatus.Browse, Form.CurrentEditStatus);
            Assert.Equal(id, Get<ReportControl>("reportControl1").GridView.GetFocusedRowCellValue("单号"));
            Assert.Equal("管理员", Bill.Tables["UnSetPackage"].Rows[0]["OperatorName"]);
            DataRow header = Sql("SELECT * FROM UnSetPackage WHERE UnSetPackageID = @p0", id).Rows[0];
            Assert.Equal(new object[] { "M-NEW", "W01", "S01", "U001", false }, new[] { header["Manual_ID"], header["Warehouse_No"], header["Supply_No"], header["Operator"], header["Posted"] });
            DataRow parent = Sql("SELECT * FROM UnSetPackageParentGoods WHERE UnSetPackageID = @p0", id).Rows.Cast<DataRow>().Single();
            // Line IDs append a four-digit line number to the bill ID, so the first parent line is
            // the bill ID followed by 0001.
            Assert.Equal(new object[] { id + "0001", "P001", 2, 120m }, new[] { parent["UnSetPackageParentGoodsID"], parent["Goods_No"], parent["Quantity"], parent["UnitPrice"] });
            DataRow size = Sql("SELECT * FROM UnSetPackageParentDetail WHERE UnSetPackageParentGoodsID = @p0", id + "0001").Rows.Cast<DataRow>().Single();
            // The sizes land on colour 01, the first colour, because EnterSizes writes to the
            // first row of the size editor.
            Assert.Equal(new object[] { "01", 1, 1, 2 }, new[] { size["ColorID"], size["S1"], size["S2"], size["Quantity"] });
            DataRow child = Sql("SELECT * FROM UnSetPackageChildGoods WHERE UnSetPackageID = @p0", id).Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "C001", "P001", 4 }, new[] { child["Goods_No"], child["ParentGoods_No"], child["Quantity"] });
            Assert.Single(Sql("SELECT * FROM UnSetPackageChildDetail WHERE UnSetPackageChildGoodsID = @p0", id + "0001").Rows);
            Assert.Single(Sql("SELECT * FROM OperateLog WHERE BillID = @p0 AND Operation = '保存'", id).Rows);

            // Its new list row, ticked without querying again, posts with the bill's date.
            DevExpress.XtraGrid.Views.Grid.GridView list = Get<ReportControl>("reportControl1").GridView;
            // The saved bill's row is the last row of the list; the Select cell is ticked with a
            // single click.
            ClickCell(list, list.RowCount - 1, "Select");
            Click(ToolbarItems.Post);
            Assert.Equal(true, Sql("SELECT Posted FROM UnSetPackage WHERE UnSetPackageID = @p0", id).Rows[0][0]);
        }

        [Fact]
        public void EditedBillKeepsItsIDAndRecordsTheChange()
        {
            // Adds a second parent line, P002, to the seeded bill UP261205001, so there is a line
            // to delete.
            Sql("INSERT INTO UnSetPackageParentGoods (UnSetPackageID, UnSetPackageParentGoodsID, Goods_No, Size_Class, Quantity) VALUES ('UP261205001', 'UP2612050010002', 'P002', 'C1', 1)");
            Query();
            Click(ToolbarItems.Edit);
            Assert.Equal(EditStatus.Modify, Form.CurrentEditStatus);
            Get<TextEdit>("txtManual_ID").Text = "M-CHG";
            // Row 1 is the inserted P002 line, which the Delete key removes before saving.
            View("gvParentGoods").FocusedRowHandle = 1;
            Press(View("gvParentGoods"), Keys.Delete);
            Click(ToolbarItems.Save);
            Assert.Equal(new object[] { "P001" }, Sql("SELECT Goods_No FROM UnSetPackageParentGoods WHERE UnSetPackageID = 'UP261205001'").Rows.Cast<DataRow>().Select(dr => dr[0]));
            DataRow header = Sql("SELECT * FROM UnSetPackage WHERE UnSetPackageID = 'UP261205001'").Rows[0];
            Assert.Equal(new object[] { "M-CHG", "U001" }, new[] { header["Manual_ID"], header["ModifyOperator"] });
            Assert.NotEqual(System.DBNull.Value, header["ModifyDate"]);
            // The seeded bill's two child lines are still there after the parent line is deleted.
            Assert.Equal(2, Sql("SELECT * FROM UnSetPackageChildGoods WHERE UnSetPackageID = 'UP261205001'").Rows.Count);
            Assert.Equal("U001/管理员", Get<ToolbarManager>("_BarManager").GetBarItem(StatusbarItems.ModifyOperator).Caption);
            Assert.Equal(EditStatus.Browse, Form.CurrentEditStatus);

            // Marks the bill posted in the database only; Edit still refuses it with the posted
            // message.
            Sql("UPDATE UnSetPackage SET Posted = 1 WHERE UnSetPackageID = 'UP261205001'");
            Click(ToolbarItems.Edit);
            Assert.Contains("单据已审核，不允许此操作！", Messages);
            Assert.Equal(EditStatus.Browse, Form.CurrentEditStatus);
            Form.Close();
            // After closing, the form's list DataSource is null. Dispose closes the form again
            // afterwards.
            Assert.Null(Form.DataSource);
        }

        [Fact]
        public void SaveIsRefusedInTheCodesOrder()
        {
            Click(ToolbarItems.New);
            Assert.Equal("*手工单号", Get<System.Windows.Forms.Label>("label3").Text);
            Assert.Equal("手工单号不能为空！", Refusal());
            Get<TextEdit>("txtManual_ID").Text = "M-NEW";
            Assert.Equal("仓库为空，不允许保存。", Refusal());
            Choose("selWarehouse_No", "W01");
            Assert.Equal("供应商为空，不允许保存。", Refusal());
            Choose("selSupply", "S02");
            // Supplier S02 is refused with a closing-date message, so the supplier is switched
            // back to S01.
            Assert.Contains("最后结帐日期", Refusal());
            Choose("selSupply", "S01");
            Type(View("gvParentGoods"), 0, "Goods_No", "P001");
            Assert.Equal("组合商品[P001]数量为0,请检查!", Refusal());
            // Parent quantity 3 against child quantity 2 gives the message that the parent is
            // larger than the child.
            Dialogs.Enqueue(EnterSizes(3));
            ClickCell(View("gvParentGoods"), 0, "Quantity", true);
            EnterLine(View("gvChildGoods"), "C001", new[] { 2 });
            Assert.Equal("组合商品[P001]数量不应大于子商品的数量,请检查!", Refusal());
            // Quantity 11 on both lines passes the parent-to-child check but fails the stock check
            // for W01.
            Dialogs.Enqueue(EnterSizes(11));
            ClickCell(View("gvParentGoods"), 0, "Quantity", true);
            Dialogs.Enqueue(EnterSizes(11));
            ClickCell(View("gvChildGoods"), 0, "Quantity", true);
            Assert.Equal("仓库[W01]库存不足", Refusal());

            // Cancel's confirmation gets the default Yes, so the entry is discarded before the
            // next one.
            Click(ToolbarItems.Cancel);
            // Sizes 0, 0, 11 put the 11 in S3 for both lines, and the stock check fails for W02.
            EnterBill("W02", "S01", "P002", new[] { 0, 0, 11 }, "C003", new[] { 0, 0, 11 });
            Assert.Equal("仓库[W02]库存不足", Refusal());
            // The table still holds only the three seeded bills, so none of the refused saves
            // wrote a bill.
            Assert.Equal(3, Sql("SELECT * FROM UnSetPackage").Rows.Count);
        }
    }
}
