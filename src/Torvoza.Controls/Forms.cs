/*
 * Pop-up windows for the bill screens. SelectForm shows FilterTable in a read-only grid, narrows
 * it by text typed against FilterFieldID, returns the chosen row in DataRowReturn on OK or
 * double-click, and gives focus back to the control that held it when it closes.
 * FormFilterTableGoods replaces the local filter with a goods search on each text change,
 * GridViewerForm only displays a table, and FormWaiting is a progress window advanced one step per
 * call. Properties must be set before the form loads, since OnLoad builds the columns and applies
 * the starting filter text.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Torvoza.Core;

namespace Torvoza.Controls
{
    /// <summary>
    /// 从表中选一行：按 FilterFieldID 过滤，双击或确定返回 DataRowReturn
    /// </summary>
    public class SelectForm : Form
    {
        protected readonly TextBox txtFilter = new TextBox();
        protected readonly Label lblFilter = new Label();
        protected readonly DataGridView grid = new DataGridView();
        protected readonly Button btnOK = new Button();
        private readonly Button btnCancel = new Button();
        /// <summary>
        /// The control that held focus in another form when this one loaded; it is focused again on
        /// close.
        /// </summary>
        private Control _returnFocus;

        public SelectForm()
        {
            Width = 640;
            Height = 420;
            StartPosition = FormStartPosition.CenterParent;
            // In each container the Fill control is added before the edge-docked ones, so the
            // edges are laid out first and the Fill control takes the space left.
            Panel top = new Panel { Dock = DockStyle.Top, Height = 28 };
            lblFilter.Dock = DockStyle.Left;
            lblFilter.AutoSize = true;
            txtFilter.Dock = DockStyle.Fill;
            top.Controls.Add(txtFilter);
            top.Controls.Add(lblFilter);
            FlowLayoutPanel bottom = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, FlowDirection = FlowDirection.RightToLeft };
            btnOK.Text = "确定";
            btnCancel.Text = "取消";
            // Cancel closes through its DialogResult; OK has none and closes only when
            // ReturnCurrentRow sets one, so with no current row the form stays open.
            btnCancel.DialogResult = DialogResult.Cancel;
            bottom.Controls.Add(btnCancel);
            bottom.Controls.Add(btnOK);
            grid.Dock = DockStyle.Fill;
            grid.ReadOnly = true;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            // Columns come only from ShowTable, not from the bound table.
            grid.AutoGenerateColumns = false;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.MultiSelect = false;
            Controls.Add(grid);
            Controls.Add(top);
            Controls.Add(bottom);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            btnOK.Click += delegate { ReturnCurrentRow(); };
            grid.CellDoubleClick += delegate(object sender, DataGridViewCellEventArgs e)
            {
                // Header double-clicks have RowIndex -1 and are ignored.
                if (e.RowIndex >= 0)
                {
                    ReturnCurrentRow();
                }
            };
            txtFilter.TextChanged += delegate { OnFilterTextChanged(txtFilter.Text.Trim()); };
        }

        public string FilterFieldID { get; set; }
        public string FilterTagID { get; set; }
        public string FilterValueID { get; set; }
        public DataTable FilterTable { get; set; }
        public string[] FieldCaptionList { get; set; }
        public string[] FieldList { get; set; }
        public DataRow DataRowReturn { get; private set; }

        protected override void OnLoad(EventArgs e)
        {
            // Taken before base.OnLoad, while the calling form still has focus: start at the open
            // form that contains focus and walk down to the control that has it; if the chain
            // breaks it ends null and no focus is restored.
            _returnFocus = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form != this && form.ContainsFocus);
            while (_returnFocus != null && !_returnFocus.Focused)
            {
                _returnFocus = _returnFocus.Controls.Cast<Control>().FirstOrDefault(control => control.ContainsFocus);
            }
            base.OnLoad(e);
            lblFilter.Text = FilterTagID;
            ShowTable();
            // Set after ShowTable so that, when this changes the text, the TextChanged handler
            // filters the newly bound view; FilterValueID preloads the search text.
            txtFilter.Text = FilterValueID ?? "";
            // The filter row is hidden when there is no field to filter on.
            txtFilter.Parent.Visible = !string.IsNullOrEmpty(FilterFieldID);
        }

        /// <summary>
        /// 按 FieldList 与 FieldCaptionList 显示 FilterTable 的列，没有 FieldList 时显示全部列
        /// </summary>
        protected void ShowTable()
        {
            // Columns are cleared on each call, so reloading, as FormFilterTableGoods does after
            // each search, does not duplicate them.
            grid.Columns.Clear();
            if (FilterTable == null)
            {
                grid.DataSource = null;
                return;
            }
            string[] fields = FieldList ?? FilterTable.Columns.Cast<DataColumn>().Select(column => column.ColumnName).ToArray();
            for (int i = 0; i < fields.Length; i++)
            {
                DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
                column.DataPropertyName = fields[i];
                column.Name = fields[i];
                // Captions match fields by position; where FieldCaptionList is missing or shorter,
                // the field name is the header.
                column.HeaderText = FieldCaptionList != null && i < FieldCaptionList.Length ? FieldCaptionList[i] : fields[i];
                grid.Columns.Add(column);
            }
            // A new DataView each time, so any earlier RowFilter is dropped.
            grid.DataSource = new DataView(FilterTable);
        }

        /// <summary>
        /// Mono leaves the focus nowhere when a dialog closes; give it back to the control that had it, as Windows does
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            if (_returnFocus != null && !_returnFocus.IsDisposed)
            {
                _returnFocus.Focus();
            }
        }

        protected virtual void OnFilterTextChanged(string text)
        {
            DataView view = grid.DataSource as DataView;
            if (view != null && !string.IsNullOrEmpty(FilterFieldID))
            {
                // The typed text is matched anywhere in the column, read as text. Quotes are
                // doubled and wildcard characters bracketed, with "[" escaped before "%" and "*"
                // because their escapes add brackets; e.g. typing 50% gives LIKE '%50[%]%'.
                view.RowFilter = text == "" ? "" : string.Format("CONVERT([{0}], 'System.String') LIKE '%{1}%'", FilterFieldID,
                    text.Replace("'", "''").Replace("[", "[[]").Replace("%", "[%]").Replace("*", "[*]"));
            }
        }

        private void ReturnCurrentRow()
        {
            if (grid.CurrentRow == null || grid.CurrentRow.DataBoundItem == null)
            {
                return;
            }
            // Grid rows are DataRowViews over FilterTable, so the underlying DataRow is returned.
            DataRowReturn = ((DataRowView)grid.CurrentRow.DataBoundItem).Row;
            DialogResult = DialogResult.OK;
        }
    }

    /// <summary>
    /// 货品查找：按货号或助记码查货品资料，DataRowReturn 的 GoodsID 是所选货号
    /// </summary>
    public class FormFilterTableGoods : SelectForm
    {
        public FormFilterTableGoods()
        {
            // Setting a filter field makes the filter row visible; the override below searches the
            // goods data instead of filtering.
            FilterFieldID = "GoodsID";
            FieldList = new[] { "GoodsID", "Goods_Name", "ZhuJiMa", "Size_Class", "DpPrice" };
            FieldCaptionList = new[] { "货号", "货品名称", "助记码", "尺码组", "吊牌价" };
        }

        /// <summary>
        /// 调用窗体的标识
        /// </summary>
        public string FormID { get; set; }

        protected override void OnFilterTextChanged(string text)
        {
            // Each text change runs a new search, and clearing the text empties the grid.
            FilterTable = text == "" ? null : Torvoza.Fgs.Agent.Goods.Search(text);
            if (FilterTable != null)
            {
                // The search's Goods_No column is renamed so FieldList finds it and callers can
                // read GoodsID from DataRowReturn.
                FilterTable.Columns["Goods_No"].ColumnName = "GoodsID";
            }
            ShowTable();
        }
    }

    /// <summary>
    /// 显示一个表；FieldListStrings 与 FieldCaptionListStrings 以逗号分隔
    /// </summary>
    public class GridViewerForm : SelectForm
    {
        public GridViewerForm(DataTable table)
        {
            // No FilterFieldID is set, so the filter row is hidden and typing filters nothing.
            FilterTable = table;
            // Runs after the base OK handler, so OK closes the window with OK even when no row is
            // current.
            btnOK.Click += delegate { DialogResult = DialogResult.OK; };
        }

        public string FieldCaptionListStrings
        {
            get { return FieldCaptionList == null ? "" : string.Join(",", FieldCaptionList); }
            // Split keeps spaces, e.g. "a, b" gives "a" and " b".
            set { FieldCaptionList = value.Split(','); }
        }

        public string FieldListStrings
        {
            get { return FieldList == null ? "" : string.Join(",", FieldList); }
            set { FieldList = value.Split(','); }
        }
    }

    /// <summary>
    /// 批量处理时的进度窗口
    /// </summary>
    public class FormWaiting : Form
    {
        private readonly ProgressBar _progressBar = new ProgressBar();

        public FormWaiting()
        {
            Text = "请稍候...";
            Width = 360;
            Height = 80;
            StartPosition = FormStartPosition.CenterScreen;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            _progressBar.Dock = DockStyle.Fill;
            Controls.Add(_progressBar);
        }

        /// <summary>
        /// Set before stepping; the bar starts at 0.
        /// </summary>
        public int ProgressBarLength
        {
            get { return _progressBar.Maximum; }
            set { _progressBar.Maximum = value; }
        }

        public void SetProgressValue()
        {
            // Clamped at Maximum, e.g. with ProgressBarLength 3, successive calls give 1, 2, 3, 3.
            _progressBar.Value = Math.Min(_progressBar.Maximum, _progressBar.Value + 1);
            // Repaints at once, since a UI thread busy with the batch may not process paint
            // messages between steps.
            _progressBar.Refresh();
        }
    }
}
