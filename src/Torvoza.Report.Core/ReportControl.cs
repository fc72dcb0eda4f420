/*
 * Fills a user control with a DevExpress GridControl showing one GridView, and exposes that view
 * and its DataTable data source. It re-raises the view's focused-row changes as its own
 * FocusedRowChanged event, with this control as sender. The remaining properties only store values
 * for callers.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

namespace Torvoza.Report.Core
{
    /// <summary>
    /// 查询结果表格
    /// </summary>
    public class ReportControl : UserControl
    {
        public delegate void FocusedRowChangedEvent(object sender, EventArgs e);

        /// <summary>
        /// 结果表格的当前行改变
        /// </summary>
        public event FocusedRowChangedEvent FocusedRowChanged;

        private readonly GridControl _gridControl = new GridControl();
        private readonly GridView _gridView = new GridView();

        public ReportControl()
        {
            _gridView.Name = "gvReport";
            _gridControl.Dock = DockStyle.Fill;
            _gridControl.MainView = _gridView;
            _gridView.GridControl = _gridControl;
            // The original DevExpress event arguments are passed on unchanged, typed as EventArgs,
            // while the sender becomes this control instead of the view.
            _gridView.FocusedRowChanged += delegate(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
            {
                if (FocusedRowChanged != null)
                {
                    FocusedRowChanged(this, e);
                }
            };
            Controls.Add(_gridControl);
        }

        public GridView GridView
        {
            get { return _gridView; }
        }

        public DataTable DataSource
        {
            // Gives null when the grid's source is anything other than a DataTable.
            get { return _gridControl.DataSource as DataTable; }
            set { _gridControl.DataSource = value; }
        }

        public string ColorIDFieldName { get; set; }
        public Color EvenRowColor { get; set; }
        public Color OddRowColor { get; set; }
        public FilterPopupMode FilterPopupMode { get; set; }
        public bool HideRemoveColumn { get; set; }
        public bool ShowColumnChooser { get; set; }
    }
}
