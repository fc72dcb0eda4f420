/*
 * Tests the list tab: the toolbar state on start, how each filter control narrows the query, and
 * how focusing a listed row loads that bill. They also cover opening linked master records from a
 * list cell and from a link label. Each test queries the seeded bills and reads back the rows
 * bound to the form's DataSource.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using Torvoza.Common;
using Torvoza.Controls;
using Torvoza.Eip;
using Torvoza.Report.Core;
using Xunit;

namespace Tests
{
    public class ListTests : FormTest
    {
        private string[] ListedBills()
        {
            // Returns the 单号 value of each row in the form's list DataSource.
            return Form.DataSource.Select().Select(dr => dr["单号"].ToString()).ToArray();
        }

        [Fact]
        public void StartShowsToolbarAndEachFilterConditionNarrowsTheQuery()
        {
            Assert.Equal(0, Get<XtraTabControl>("xtraTabControl1").SelectedTabPageIndex);
            foreach (ToolbarItems hidden in new[] { ToolbarItems.Copy, ToolbarItems.Export, ToolbarItems.Import, ToolbarItems.NavFirst })
            {
                Assert.Equal(BarItemVisibility.Never, Button(hidden).Visibility);
            }
            Assert.True(Button(ToolbarItems.New).Enabled && Button(ToolbarItems.Post).Enabled);
            Assert.False(Button(ToolbarItems.Save).Enabled || Button(ToolbarItems.Cancel).Enabled);
            Assert.Equal("操作员:", Get<ToolbarManager>("_BarManager").GetBarItem(StatusbarItems.OperatorLabel).Caption);

            Query();
            // With no filter set, the query lists all three seeded bills.
            Assert.Equal(new[] { "UP261205001", "UP261206002", "UP261207003" }, ListedBills());
            // Column 0 is Select, the tick column that SaveTests clicks before posting.
            Assert.Equal("Select", Form.DataSource.Columns[0].ColumnName);

            UnSetPackageFilter filter = Get<UnSetPackageFilter>("UnSetPackageFilter1");
            SelectControl[] selects = AllControls(filter).OfType<SelectControl>().ToArray();
            // The first selector of the filter opens a picker, so the pick is queued before its
            // button is clicked.
            Dialogs.Enqueue(Pick("Warehouse_No", "W02"));
            selects[0].PerformClick(selects[0].Properties.Buttons[0]);
            Query();
            Assert.Equal(new[] { "UP261206002", "UP261207003" }, ListedBills());
            // Single also checks that the filter holds exactly one combo box; index 2 keeps only
            // the last bill.
            AllControls(filter).OfType<ComboBox>().Single().SelectedIndex = 2;
            Query();
            Assert.Equal(new[] { "UP261207003" }, ListedBills());

            // Clears the warehouse and resets the combo, so the date range below is the only
            // condition.
            selects[0].Value = "";
            AllControls(filter).OfType<ComboBox>().Single().SelectedIndex = 0;
            DateEdit[] dates = AllControls(filter).OfType<DateEdit>().ToArray();
            // A one-day range of 2026-12-06 matches only UP261206002, whose ID carries 261206 in
            // the yyMMdd part that SaveTests checks for new IDs.
            dates[0].EditValue = new System.DateTime(2026, 12, 6);
            dates[1].EditValue = new System.DateTime(2026, 12, 6);
            Query();
            Assert.Equal(new[] { "UP261206002" }, ListedBills());
            dates[0].EditValue = null;
            dates[1].EditValue = null;
            // The one TextEdit that is not a ButtonEdit takes part of a bill number; 1205 matches
            // only UP261205001.
            AllControls(filter).OfType<TextEdit>().Single(t => !(t is ButtonEdit)).Text = "1205";
            Query();
            Assert.Equal(new[] { "UP261205001" }, ListedBills());
            selects[1].Text = "S02";
            // Setting IsModified makes ValidateChildren run the selector's validation on the typed
            // text, as leaving the control would.
            selects[1].IsModified = true;
            filter.ValidateChildren();
            Query();
            Assert.Empty(ListedBills());
        }

        [Fact]
        public void FocusedListRowShowsTheBillAndLinksOpenRecords()
        {
            Query();
            ReportControl list = Get<ReportControl>("reportControl1");
            // Row 1 is UP261206002, which is posted, at warehouse W02.
            list.GridView.FocusedRowHandle = 1;
            Pump();
            Assert.Equal("UP261206002", Get<TextEdit>("txtUnSetPackageID").Text);
            Assert.Equal("W02", Get<SelectControl>("selWarehouse_No").Value);
            Assert.True(Get<CheckEdit>("chkPosted").Checked);
            Assert.Equal("P001", View("gvParentGoods").GetRowCellValue(0, "Goods_No"));
            Assert.Equal(new[] { "C001", "C002" }, Enumerable.Range(0, View("gvChildGoods").RowCount)
                .Select(row => View("gvChildGoods").GetRowCellValue(row, "Goods_No").ToString()).OrderBy(no => no));
            Assert.Equal(2, View("gvParentSizeDetail").RowCount);
            ToolbarManager bar = Get<ToolbarManager>("_BarManager");
            Assert.Equal("U001/管理员", bar.GetBarItem(StatusbarItems.Operator).Caption);
            Assert.Equal("U001/管理员", bar.GetBarItem(StatusbarItems.PostOperator).Caption);
            // A posted bill cannot be edited, deleted or posted again.
            Assert.False(Button(ToolbarItems.Edit).Enabled || Button(ToolbarItems.Delete).Enabled || Button(ToolbarItems.Post).Enabled);

            DataTable opened = null;
            // The viewer is a modal dialog, so its action is queued before the click; the action
            // keeps its FilterTable and closes it.
            Dialogs.Enqueue(dialog => { opened = ((GridViewerForm)dialog).FilterTable; dialog.Close(); });
            ClickCell(list.GridView, 0, "仓库编号");
            Assert.Equal("总仓", opened.Rows[0]["Warehouse_Na"]);
            Dialogs.Enqueue(dialog => { opened = ((GridViewerForm)dialog).FilterTable; dialog.Close(); });
            // OnLinkClicked is protected, so it is called through reflection with the link label's
            // first link.
            typeof(LinkLabel).GetMethod("OnLinkClicked", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(Get<LinkLabel>("linkLabel3"), new object[] { new LinkLabelLinkClickedEventArgs(Get<LinkLabel>("linkLabel3").Links[0]) });
            Pump();
            Assert.Equal("一号供应商", opened.Rows[0]["Supply_Na"]);
        }
    }
}
