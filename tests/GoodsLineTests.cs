/*
 * Edits the goods lines of an UnSetPackage bill through its two grids and checks the rows that
 * result. A parent line needs a chosen warehouse and a known, unrepeated goods number; it is then
 * filled with name, price and discount and gets size detail rows. Child lines attach to the
 * focused parent, and entering their sizes reprices that parent. Size quantities are typed in a
 * dialog that EnterSizes answers, and each handler is queued in Dialogs before the click that
 * opens the dialog.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Torvoza.Common;
using Torvoza.Controls;
using Xunit;

namespace Tests
{
    public class GoodsLineTests : FormTest
    {
        /// <summary>
        /// Goods numbers are refused until a warehouse is chosen, so the tests that add lines start
        /// here.
        /// </summary>
        private void NewBillInW01()
        {
            Click(ToolbarItems.New);
            Choose("selWarehouse_No", "W01");
        }

        [Fact]
        public void ParentGoodsNumberIsCheckedAndPricedByOption()
        {
            DevGridView parent = View("gvParentGoods");
            Click(ToolbarItems.New);
            // Without a warehouse the goods number is refused and the cell is emptied.
            Type(parent, 0, "Goods_No", "P001");
            Assert.Contains("请选择仓库编号！", Messages);
            Assert.Equal("", parent.GetRowCellValue(0, "Goods_No").ToString());

            Choose("selWarehouse_No", "W01");
            Type(parent, 0, "Goods_No", "P001");
            DataRow line = parent.GetDataRow(0);
            Assert.Equal("套装A", line["Goods_Name"]);
            Assert.Equal(120m, line["UnitPrice"]);
            Assert.Equal(0.6m, line["Discount"]);
            // The new line gets two size detail rows keyed by its line ID.
            Assert.Equal(2, Bill.Tables["UnSetPackageParentDetail"].Select("UnSetPackageParentGoodsID = '" + line["UnSetPackageParentGoodsID"] + "'").Length);

            // P001 fills in at 120 with discount 0.6, so the discount is measured against 200: a
            // price of 100 gives 0.5, and a discount of 0.8 gives 160.
            Type(parent, 0, "UnitPrice", "100");
            Assert.Equal(0.5m, line["Discount"]);
            Type(parent, 0, "Discount", "0.8");
            Assert.Equal(160m, line["UnitPrice"]);
            // An unparseable discount keeps the editor open and leaves the price as it was.
            Type(parent, 0, "Discount", "abc");
            Assert.True(parent.IsEditing);
            parent.HideEditor();
            Assert.Equal(160m, line["UnitPrice"]);

            parent.NewRow();
            TableLayoutPanel panel = Get<TableLayoutPanel>("tableLayoutPanel2");
            panel.PerformLayout();
            Pump();
            // After a layout pass, each goods grid must be taller than half the panel.
            Assert.All(new[] { "dgParentGoods", "dgChildGoods" }, grid => Assert.True(Get<Control>(grid).Height > panel.Height / 2, grid));
            // An unknown number and one already on row 0 are both refused: the editor stays open,
            // and the cell is empty once it closes.
            foreach (string refused in new[] { "NOPE", "P001" })
            {
                Type(parent, 1, "Goods_No", refused);
                Assert.True(parent.IsEditing);
                parent.HideEditor();
                Assert.Equal("", parent.GetRowCellValue(1, "Goods_No").ToString());
            }
            // The price option is read when a number is typed: under value 2, P002 is priced at
            // 210, and under value 4, retyping P001 over row 0 gives 160.
            Sql("UPDATE SystemOption SET OptionValue = '2' WHERE OptionID = 'GetPurchasePriceType'");
            Type(parent, 1, "Goods_No", "P002");
            Assert.Equal(210m, parent.GetDataRow(1)["UnitPrice"]);
            Sql("UPDATE SystemOption SET OptionValue = '4' WHERE OptionID = 'GetPurchasePriceType'");
            Type(parent, 0, "Goods_No", "P002");
            Type(parent, 0, "Goods_No", "P001");
            Assert.Equal(160m, line["UnitPrice"]);
        }

        [Fact]
        public void ChildGoodsAreLinkedToTheFocusedParentWhichTakesTheirPrice()
        {
            DevGridView parent = View("gvParentGoods");
            DevGridView child = View("gvChildGoods");
            NewBillInW01();
            Type(parent, 0, "Goods_No", "P001");
            // Sizes 1 and 1 make the parent quantity 2, which later divides the child totals.
            Dialogs.Enqueue(EnterSizes(1, 1));
            ClickCell(parent, 0, "Quantity", true);
            Assert.Equal(2, parent.GetDataRow(0)["Quantity"]);

            // A child line takes the focused parent's goods number.
            Type(child, 0, "Goods_No", "C001");
            DataRow first = child.GetDataRow(0);
            Assert.Equal("P001", first["ParentGoods_No"]);
            Assert.Equal("上衣", first["Goods_Name"]);
            DataTable usable = null;
            // The handler keeps the size dialog's usable stock table before answering with sizes 2
            // and 2.
            Dialogs.Enqueue(dialog => { usable = ((SizeDetailForm)dialog).UsableStockTable; EnterSizes(2, 2)(dialog); });
            ClickCell(child, 0, "Quantity", true);
            Assert.Equal(4, first["Quantity"]);
            Assert.NotEmpty(usable.Rows);
            // The parent price is the sum of child price times child quantity, divided by the
            // parent quantity: 60 × 4 / 2 = 120.
            Assert.Equal(120m, parent.GetDataRow(0)["UnitPrice"]);

            child.NewRow();
            // C001 is already a child of this parent, so it is refused as a duplicate and the
            // editor is closed by hand.
            Type(child, 1, "Goods_No", "C001");
            Assert.Contains("货号重复", Messages);
            child.HideEditor();
            Type(child, 1, "Goods_No", "C002");
            Dialogs.Enqueue(EnterSizes(2));
            ClickCell(child, 1, "Quantity", true);
            // Adding C002 at 50 with quantity 2 gives (240 + 100) / 2 = 170.
            Assert.Equal((60m * 4 + 50m * 2) / 2, parent.GetDataRow(0)["UnitPrice"]);

            child.NewRow();
            Type(child, 2, "Goods_No", "NOPE");
            Assert.Contains("该货号不存在", Messages);
        }

        [Fact]
        public void FirstChildTypedAfterItsParentKeepsItsGoodsNumber()
        {
            DevGridView parent = View("gvParentGoods");
            DevGridView child = View("gvChildGoods");
            NewBillInW01();
            // Header fields are filled in before the bill is saved.
            Get<TextEdit>("txtManual_ID").Text = "M-T1";
            Choose("selSupply", "S01");
            Type(parent, 0, "Goods_No", "P002");
            // The first child typed right after its parent must keep C003, and a second C003 is
            // still refused.
            Type(child, 0, "Goods_No", "C003");
            Assert.Equal("C003", child.GetDataRow(0)["Goods_No"]);
            child.NewRow();
            Type(child, 1, "Goods_No", "C003");
            Assert.Contains("货号重复", Messages);
            child.HideEditor();

            Dialogs.Enqueue(EnterSizes(1));
            ClickCell(parent, 0, "Quantity", true);
            Dialogs.Enqueue(EnterSizes(1));
            ClickCell(child, 0, "Quantity", true);
            Click(ToolbarItems.Save);
            // After saving, the bill has exactly one child goods row, C003.
            Assert.Equal("C003", Sql("SELECT Goods_No FROM UnSetPackageChildGoods WHERE UnSetPackageID = @p0", Get<TextEdit>("txtUnSetPackageID").Text).Rows.Cast<DataRow>().Single()[0]);
        }

        [Fact]
        public void EnterInAnEmptyGoodsCellOpensTheGoodsSearch()
        {
            DevGridView parent = View("gvParentGoods");
            NewBillInW01();
            Get<DevGridControl>("dgParentGoods").Focus();
            parent.FocusedColumn = parent.Columns["Goods_No"];
            // The handler is queued first but runs only when Enter opens the search; it types a
            // partial number and picks P002.
            Dialogs.Enqueue(dialog =>
            {
                AllControls(dialog).OfType<TextBox>().First().Text = "P00";
                Pick("GoodsID", "P002")(dialog);
            });
            parent.NewRow();
            Type(parent, 1, "Goods_No", "P001");
            parent.FocusedRowHandle = 0;
            // Enter on the empty goods cell of row 0 opens the search, while row 1, already
            // filled, keeps P001.
            Press(parent, Keys.Enter);
            Assert.Equal("套装B", parent.GetDataRow(0)["Goods_Name"]);
            Assert.Equal("P001", parent.GetDataRow(1)["Goods_No"]);
            Assert.Equal(180m, parent.GetDataRow(0)["UnitPrice"]);
        }

        [Fact]
        public void DeletingLinesTakesTheirChildrenAndSizeRows()
        {
            DevGridView parent = View("gvParentGoods");
            DevGridView child = View("gvChildGoods");
            Query();
            Click(ToolbarItems.Edit);
            // In edit mode only these four parent columns accept input, and the ID and DpPrice
            // columns are hidden.
            Assert.Equal(new[] { "Discount", "Explain", "Goods_No", "UnitPrice" }, parent.Columns.Where(c => c.OptionsColumn.AllowEdit).Select(c => c.FieldName).OrderBy(f => f));
            Assert.False(parent.Columns["UnSetPackageParentGoodsID"].Visible || parent.Columns["DpPrice"].Visible);
            Assert.Equal("货号", parent.Columns["Goods_No"].Caption);

            child.FocusedRowHandle = 0;
            string childID = child.GetDataRow(0)["UnSetPackageChildGoodsID"].ToString();
            // Delete on a child row removes it and its size detail rows, leaving the other child.
            Press(child, Keys.Delete);
            Assert.Single(Bill.Tables["UnSetPackageChildGoods"].Select());
            Assert.Empty(Bill.Tables["UnSetPackageChildDetail"].Select("UnSetPackageChildGoodsID = '" + childID + "'"));

            // The focused child row is a blank one of a new parent row, not one being deleted.
            Press(parent, Keys.Down);
            child.NewRow();
            parent.FocusedRowHandle = 0;
            Pump();
            // Deleting parent row 0 removes its children and all their size rows, leaving the
            // blank parent and its blank child.
            Press(parent, Keys.Delete);
            Assert.Equal(new[] { "" }, Bill.Tables["UnSetPackageChildGoods"].Select().Select(dr => dr["ParentGoods_No"].ToString()));
            Assert.Empty(Bill.Tables["UnSetPackageChildDetail"].Select());
            Assert.Equal(1, parent.RowCount);
            Assert.Equal("", parent.GetRowCellValue(0, "Goods_No").ToString());
        }

        [Fact]
        public void SizeEditorOnlyShowsInBrowseMode()
        {
            Query();
            DevGridView parent = View("gvParentGoods");
            bool canConfirm = true;
            // In browse mode the size dialog opens with the confirm button hidden; the handler
            // records that and closes the dialog, so the quantity stays 2.
            Dialogs.Enqueue(dialog => { canConfirm = AllControls(dialog).OfType<Button>().First(b => b.Text == "确定").Visible; dialog.Close(); });
            ClickCell(parent, 0, "Quantity", true);
            Assert.False(canConfirm);
            Assert.Equal(2, parent.GetDataRow(0)["Quantity"]);
        }
    }
}
