/*
 * Builds the query-condition panel for the unpacking bill list and turns its entries into a filter
 * DataSet. The constructor lays six caption and editor pairs into a two-row table. OnLoad fills
 * the warehouse and supplier pickers for the current user at run time. GetFilter adds one
 * condition per filled field to a table from BusinessCommon, appends the rows of dtFilter, and
 * keeps the result in FilterData.
 */
using System;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Torvoza.Common;
using Torvoza.Controls;

namespace Torvoza.Eip
{
    /// <summary>
    /// 撤组单列表的查询条件：日期范围、单号、仓库、供应商、审核
    /// </summary>
    public class UnSetPackageFilter : XtraUserControl
    {
        private readonly DateEdit deDateFrom = new DateEdit();
        private readonly DateEdit deDateTo = new DateEdit();
        private readonly TextEdit txtBillID = new TextEdit();
        private readonly SelectControl selWarehouse = new SelectControl();
        private readonly SelectControl selSupply = new SelectControl();
        private readonly ComboBox cboPosted = new ComboBox();

        public UnSetPackageFilter()
        {
            // Each label and each editor takes a cell, so the six fields need twelve cells: three
            // fields per row across six columns, in the order of the AddField calls below.
            TableLayoutPanel panel = new TableLayoutPanel { Dock = DockStyle.Top, Height = 60, ColumnCount = 6, RowCount = 2 };
            panel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            panel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            cboPosted.DropDownStyle = ComboBoxStyle.DropDownList;
            // The item index is used by GetFilter: 0 adds no condition, 1 means posted and 2 means
            // not posted.
            cboPosted.Items.AddRange(new object[] { "全部", "已审核", "未审核" });
            cboPosted.SelectedIndex = 0;
            foreach (SelectControl select in new[] { selWarehouse, selSupply })
            {
                select.Separator = "/";
                select.Properties.Buttons.Add(new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis));
            }
            AddField(panel, "日期从", deDateFrom);
            AddField(panel, "到", deDateTo);
            AddField(panel, "单号", txtBillID);
            AddField(panel, "仓库", selWarehouse);
            AddField(panel, "供应商", selSupply);
            AddField(panel, "审核", cboPosted);
            Controls.Add(panel);
        }

        private static void AddField(TableLayoutPanel panel, string caption, Control control)
        {
            panel.Controls.Add(new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Right });
            control.Dock = DockStyle.Fill;
            // The caption doubles as the control's name.
            control.Name = caption;
            panel.Controls.Add(control);
        }

        /// <summary>
        /// 另加的条件，与 GetFilter 的条件同样的列
        /// </summary>
        public DataTable dtFilter { get; set; }

        /// <summary>
        /// 最近一次 GetFilter 得到的条件
        /// </summary>
        public DataSet FilterData { get; set; }

        public string ModuleID { get; set; }
        public string UserID { get; set; }
        public bool EnableIXtraResizeableControlInterfaceProxy { get; set; }

        private string CurrentUserID
        {
            // An empty UserID falls back to the signed-in user in GlobalObject.UserID.
            get { return string.IsNullOrEmpty(UserID) ? GlobalObject.UserID : UserID; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Skipped in the designer, where no user or database is available for loading the
            // pickers.
            if (!DesignMode)
            {
                BusinessCommon.InitSelectWarehouse(CurrentUserID, false, null, selWarehouse, null);
                BusinessCommon.InitSelectSupplier(CurrentUserID, false, null, selSupply, null);
            }
        }

        public DataSet GetFilter()
        {
            DataSet filter = BusinessCommon.GetFilterDataSet();
            DataTable table = filter.Tables[0];
            // The user condition is always added, even when no field is filled.
            BusinessCommon.AddFilter("__UserNo", CurrentUserID, table);
            // A null EditValue means no date was entered; only the date part of an entered value
            // is sent, as yyyy-MM-dd.
            if (deDateFrom.EditValue != null)
            {
                BusinessCommon.AddFilter("UnPack_Date", deDateFrom.DateTime.ToString("yyyy-MM-dd"), 2, table);
            }
            if (deDateTo.EditValue != null)
            {
                BusinessCommon.AddFilter("UnPack_Date", deDateTo.DateTime.ToString("yyyy-MM-dd"), 3, table);
            }
            BusinessCommon.AddFilter("UnSetPackageID", txtBillID.Text.Trim(), 1, table);
            BusinessCommon.AddFilter("Warehouse_No", selWarehouse.Value, table);
            BusinessCommon.AddFilter("Supply_No", selSupply.Value, table);
            // Index 1 gives Posted = "1" and index 2 gives "0".
            if (cboPosted.SelectedIndex > 0)
            {
                BusinessCommon.AddFilter("Posted", cboPosted.SelectedIndex == 1 ? "1" : "0", table);
            }
            if (dtFilter != null)
            {
                foreach (DataRow dr in dtFilter.Rows)
                {
                    table.ImportRow(dr);
                }
            }
            // Each call replaces the previous FilterData.
            FilterData = filter;
            return filter;
        }
    }
}
