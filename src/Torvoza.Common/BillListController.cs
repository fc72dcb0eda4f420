/*
 * Loads a bill's list through a query class that the bill names, and shares the resulting table
 * between the bill and its report control, optionally with a leading checkbox column.
 * BillGridViewControler then makes that checkbox the only editable column of the grid.
 * BillListAddNewRow appends a saved bill to the same table, and DropTempData disposes it.
 */
using System;
using System.Data;
using System.Reflection;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using Torvoza.Report.Core;

namespace Torvoza.Common
{
    /// <summary>
    /// 单据列表：按单据给出的程序集与类名执行查询，结果显示在列表并作为单据的 DataSource
    /// </summary>
    public class BillListController
    {
        public FormBillNormalEx Bill { get; set; }
        public ReportControl ReportControl { get; set; }

        /// <summary>
        /// 在结果前加勾选列 "Select"
        /// </summary>
        public bool IsAddSelectField { get; set; }

        public void Query(DataSet filter)
        {
            // The type must exist, since GetType is told to throw otherwise. It must also have a
            // public parameterless constructor and a public Query(DataSet) method returning
            // DataTable, as UnSetPackageFind does.
            Type findType = Assembly.Load(Bill.FindReportDll).GetType(Bill.FindReportModuleID, true);
            object find = Activator.CreateInstance(findType);
            DataTable table = (DataTable)findType.GetMethod("Query", new[] { typeof(DataSet) }).Invoke(find, new object[] { filter });
            if (IsAddSelectField && !table.Columns.Contains("Select"))
            {
                DataColumn column = table.Columns.Add("Select", typeof(bool));
                column.DefaultValue = false;
                column.SetOrdinal(0);
                // DefaultValue covers only rows added later, so existing rows are set here one by
                // one. AcceptChanges then keeps them from showing as modified.
                foreach (DataRow dr in table.Rows)
                {
                    dr["Select"] = false;
                }
                table.AcceptChanges();
            }
            Bill.DataSource = table;
            ReportControl.DataSource = table;
        }

        /// <summary>
        /// 新单据加为列表的一行，只设存在的列；还没有列表时返回 null
        /// </summary>
        public DataTable BillListAddNewRow(DataTable table, string billID, string idField, string[] columns, object[] values)
        {
            if (table == null)
            {
                return null;
            }
            DataRow dr = table.NewRow();
            if (table.Columns.Contains(idField))
            {
                dr[idField] = billID;
            }
            // values is read by the same index as columns, so it must be at least as long; column
            // names the table lacks are skipped.
            for (int i = 0; i < columns.Length; i++)
            {
                if (table.Columns.Contains(columns[i]))
                {
                    dr[columns[i]] = values[i] ?? DBNull.Value;
                }
            }
            table.Rows.Add(dr);
            return table;
        }

        /// <summary>
        /// 释放列表查询的数据
        /// </summary>
        public void DropTempData()
        {
            if (Bill != null && Bill.DataSource != null)
            {
                Bill.DataSource.Dispose();
                // Cleared so that a later call, like one made before any list exists, does
                // nothing.
                Bill.DataSource = null;
            }
        }
    }

    /// <summary>
    /// 单据列表表格：只有勾选列可编辑
    /// </summary>
    public class BillGridViewControler
    {
        private GridView _billListView;

        public GridView BillListView
        {
            get { return _billListView; }
            set
            {
                _billListView = value;
                _billListView.OptionsBehavior.Editable = true;
                // The rule is applied again whenever the grid gets a new data source, because its
                // columns, including Select, change with it.
                _billListView.GridControl.DataSourceChanged += delegate { SetSelectColumnEdit(); };
                SetSelectColumnEdit();
            }
        }

        private void SetSelectColumnEdit()
        {
            foreach (GridColumn column in _billListView.Columns)
            {
                column.OptionsColumn.AllowEdit = column.FieldName == "Select";
            }
        }
    }
}
