/*
 * Covers new-bill entry: the empty bill that New opens, and filling the header and lines from a
 * packing bill picked or typed in the packing-bill editor. It also checks that Cancel asks before
 * discarding. ClerkTests runs the same flow as user U002, who lacks some rights the default user
 * holds. Dialog answers come from the harness queues; any confirmation left unqueued is answered
 * Yes.
 */
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using Torvoza.Common;
using Xunit;

namespace Tests
{
    public class NewBillTests : FormTest
    {
        [Fact]
        public void NewOpensAnEmptyBillForEntry()
        {
            Click(ToolbarItems.New);
            Assert.Equal(1, Get<XtraTabControl>("xtraTabControl1").SelectedTabPageIndex);
            // Until the bill is saved, the ID box shows this placeholder text.
            Assert.Equal("新增状态", Get<TextEdit>("txtUnSetPackageID").Text);
            Assert.Equal(Torvoza.Fgs.Agent.Generic.GetServerDate().Date, Get<DateEdit>("deDate").DateTime);
            Assert.False(Get<CheckEdit>("chkPosted").Checked);
            // Each goods grid starts with one empty row to type into.
            Assert.Equal(1, View("gvParentGoods").RowCount);
            Assert.Equal(1, View("gvChildGoods").RowCount);
            // No userID is passed, so the user at construction (U001) is the operator.
            Assert.StartsWith("U001", Get<ToolbarManager>("_BarManager").GetBarItem(StatusbarItems.Operator).Caption);
            Assert.True(Button(ToolbarItems.Save).Enabled && Button(ToolbarItems.Cancel).Enabled);
            Assert.False(Button(ToolbarItems.New).Enabled || Button(ToolbarItems.Edit).Enabled || Button(ToolbarItems.Delete).Enabled || Button(ToolbarItems.Post).Enabled);
            Assert.False(Get<DateEdit>("deDate").Properties.ReadOnly);
        }

        [Fact]
        public void PickedPackingBillFillsTheHeaderAndCopiesItsLines()
        {
            Click(ToolbarItems.New);
            string[] captions = null;
            Dialogs.Enqueue(dialog =>
            {
                // Records each list column as header=property before picking, so the test can
                // check the picker's columns.
                captions = AllControls(dialog).OfType<DataGridView>().First().Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText + "=" + c.DataPropertyName).ToArray();
                Pick("SetPackageID", "SP261201001")(dialog);
            });
            ButtonEdit packingBill = Get<ButtonEdit>("btnSetPackageID");
            packingBill.PerformClick(packingBill.Properties.Buttons[0]);
            Pump();
            Assert.Contains("日期=Pack_Date", captions);
            // The confirmation for copying lines appeared and got the default Yes, so the lines
            // below were copied.
            Assert.Contains("请确认是否取明细？", Messages);
            Assert.Equal("包装单一", Get<MemoEdit>("txtRemark").Text);
            Assert.Equal("M-SP1", Get<TextEdit>("txtManual_ID").Text);
            Assert.Equal("W01", Get<Torvoza.Controls.SelectControl>("selWarehouse_No").Value);
            Assert.Equal("S01", Get<Torvoza.Controls.SelectControl>("selSupply").Value);
            // The picked packing bill gives two parent goods, three child goods, four parent size
            // rows and six child size rows.
            Assert.Equal(new[] { "P001", "P002" }, Bill.Tables["UnSetPackageParentGoods"].Select().Select(dr => dr["Goods_No"].ToString()).OrderBy(no => no));
            Assert.Equal(3, Bill.Tables["UnSetPackageChildGoods"].Select().Length);
            Assert.Equal(4, Bill.Tables["UnSetPackageParentDetail"].Select().Length);
            Assert.Equal(6, Bill.Tables["UnSetPackageChildDetail"].Select().Length);

            // Clearing the packing bill and validating empties the copied lines again.
            packingBill.Text = "";
            Form.ValidateChildren();
            Assert.Empty(Bill.Tables["UnSetPackageParentGoods"].Select());
            Assert.Empty(Bill.Tables["UnSetPackageChildDetail"].Select());
        }

        [Fact]
        public void UnknownPackingBillIsRefused()
        {
            Click(ToolbarItems.New);
            ButtonEdit packingBill = Get<ButtonEdit>("btnSetPackageID");
            packingBill.Text = "SP999999999";
            // Validation of the typed number shows the not-found message, then clears the text and
            // copies nothing.
            Form.ValidateChildren();
            Assert.Contains("不存在该单号！", Messages);
            Assert.Equal("", packingBill.Text);
            Assert.Empty(Bill.Tables["UnSetPackageParentGoods"].Select());
        }

        [Fact]
        public void CancelDiscardsTheEntryAfterYes()
        {
            // Queried first, so discarding returns to the first listed bill, UP261205001.
            Query();
            Click(ToolbarItems.New);
            Get<TextEdit>("txtManual_ID").Text = "X";
            // The first Cancel gets No and stays in New. The second Cancel gets the default Yes
            // and discards the entry.
            Answers.Enqueue(DialogResult.No);
            Click(ToolbarItems.Cancel);
            Assert.Equal(EditStatus.New, Form.CurrentEditStatus);
            Click(ToolbarItems.Cancel);
            Assert.Contains("数据未保存，是否撤消？", Messages);
            Assert.Equal(EditStatus.Browse, Form.CurrentEditStatus);
            Assert.Equal("UP261205001", Get<TextEdit>("txtUnSetPackageID").Text);
            Assert.Equal("M-UP1", Get<TextEdit>("txtManual_ID").Text);
            Assert.False(Button(ToolbarItems.Save).Enabled);
        }
    }

    public class ClerkTests : FormTest
    {
        /// <summary>
        /// Runs every test in this class as user U002.
        /// </summary>
        public ClerkTests() : base("U002")
        {
        }

        [Fact]
        public void ClerkEntersWithoutDateRightPricesOrCopiedLinesAndCannotChangeAnotherWarehouse()
        {
            Assert.False(Button(ToolbarItems.Delete).Enabled || Button(ToolbarItems.Post).Enabled);
            Query();
            Click(ToolbarItems.Edit);
            // The first listed bill is at warehouse W01, and U002 may not edit that warehouse, so
            // Edit shows a message and the form stays in Browse.
            Assert.Contains("没有仓库[W01]的编辑权限！", Messages);
            Assert.Equal(EditStatus.Browse, Form.CurrentEditStatus);

            Click(ToolbarItems.New);
            Assert.True(Get<DateEdit>("deDate").Properties.ReadOnly);
            // For this user, the date is read-only and the price and money columns are hidden.
            Assert.False(View("gvParentGoods").Columns["UnitPrice"].Visible || View("gvChildGoods").Columns["Money"].Visible);
            ButtonEdit packingBill = Get<ButtonEdit>("btnSetPackageID");
            Dialogs.Enqueue(Pick("SetPackageID", "SP261201001"));
            packingBill.PerformClick(packingBill.Properties.Buttons[0]);
            Pump();
            // While U002 has the UnLoadPuReturnDetail right, picking a packing bill neither asks
            // for nor copies any lines.
            Assert.DoesNotContain("请确认是否取明细？", Messages);
            Assert.Empty(Bill.Tables["UnSetPackageParentGoods"].Select("Goods_No <> ''"));

            // Removing that right row makes the same pick copy both parent lines. Each new test
            // reseeds the database, so other tests still see the row.
            Sql("DELETE FROM UserRight WHERE User_No = 'U002' AND RightName = 'UnLoadPuReturnDetail'");
            Dialogs.Enqueue(Pick("SetPackageID", "SP261201001"));
            packingBill.PerformClick(packingBill.Properties.Buttons[0]);
            Pump();
            Assert.Equal(2, Bill.Tables["UnSetPackageParentGoods"].Select().Length);
            // Cleared so the assert below shows that Save gave exactly one message.
            Messages.Clear();
            Click(ToolbarItems.Save);
            Assert.Equal(new[] { "没有仓库[W01]的编辑权限！" }, Messages);
            Assert.Equal(EditStatus.New, Form.CurrentEditStatus);
        }
    }
}
