// Stand-in for the DevExpress WinForms library, written for this project from its callers
// (the form and the Torvoza framework); it is not the vendor's code. The grid: a DataGridView
// in virtual mode shows the rows; the view keeps focus, selection and its own cell editor.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid
{
    public class GridControl : UserControl, ISupportInitialize
    {
        public const int InvalidRowHandle = int.MinValue;

        private readonly ErrorProvider errors = new ErrorProvider { BlinkStyle = ErrorBlinkStyle.NeverBlink };
        private BaseView mainView;
        private object dataSource;

        public GridControl()
        {
            Grid = new GridBox { Dock = DockStyle.Fill };
            Footer = new Label { Dock = DockStyle.Bottom, Height = 20, Visible = false, TextAlign = ContentAlignment.MiddleLeft, BorderStyle = BorderStyle.FixedSingle };
            Controls.Add(Grid);
            Controls.Add(Footer);
            ViewCollection = new ViewRepositoryCollection();
        }

        public event EventHandler DataSourceChanged;

        public ViewRepositoryCollection ViewCollection { get; }

        public BaseView MainView
        {
            get => mainView;
            set
            {
                if (mainView == value)
                {
                    return;
                }
                mainView = value;
                Grid.View = value as ColumnView;
                if (value != null)
                {
                    if (!ViewCollection.Contains(value))
                    {
                        ViewCollection.Add(value);
                    }
                    value.GridControl = this;
                    value.SetDataSource(dataSource);
                }
            }
        }

        /// <summary>A DataTable or DataView; every assignment rebinds the main view and raises DataSourceChanged.</summary>
        public object DataSource
        {
            get => dataSource;
            set
            {
                dataSource = value;
                mainView?.SetDataSource(value);
                OnDataSourceChanged(EventArgs.Empty);
            }
        }

        public override bool Focused => ContainsFocus;

        internal GridBox Grid { get; }

        internal Label Footer { get; }

        public void BeginInit() => SuspendLayout();

        public void EndInit() => ResumeLayout();

        protected virtual void OnDataSourceChanged(EventArgs e) => DataSourceChanged?.Invoke(this, e);

        protected override void OnLeave(EventArgs e)
        {
            (mainView as ColumnView)?.PostEditor();
            base.OnLeave(e);
        }

        internal void ShowError(Control control, string text) => errors.SetError(control, text ?? "");

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                errors.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    public class ViewRepositoryCollection : Collection<BaseView>
    {
        public void AddRange(BaseView[] views)
        {
            foreach (BaseView view in views)
            {
                if (!Contains(view))
                {
                    Add(view);
                }
            }
        }
    }

    /// <summary>The display: read only, virtual mode; keys and clicks go to the view.</summary>
    internal sealed class GridBox : DataGridView
    {
        public GridBox()
        {
            VirtualMode = true;
            ReadOnly = true;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToResizeRows = false;
            AutoGenerateColumns = false;
            EditMode = DataGridViewEditMode.EditProgrammatically;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            MultiSelect = false;
            RowHeadersWidth = 20;
            StandardTab = true;
            BackgroundColor = SystemColors.Window;
        }

        public ColumnView View { get; set; }

        protected override bool IsInputKey(Keys keyData)
        {
            Keys key = keyData & Keys.KeyCode;
            return key == Keys.Enter || key == Keys.Escape || key == Keys.F2 || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            View?.OnGridKeyDown(e);
            if (!e.Handled)
            {
                base.OnKeyDown(e);
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            View?.OnGridKeyPress(e);
            if (!e.Handled)
            {
                base.OnKeyPress(e);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            View?.OnGridMouseDown();
            base.OnMouseDown(e);
        }

        protected override void OnCellValueNeeded(DataGridViewCellValueEventArgs e)
        {
            base.OnCellValueNeeded(e);
            View?.OnCellValueNeeded(e);
        }

        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            base.OnCellFormatting(e);
            View?.OnCellFormatting(e);
        }

        protected override void OnCurrentCellChanged(EventArgs e)
        {
            base.OnCurrentCellChanged(e);
            View?.OnGridCurrentCellChanged();
        }

        protected override void OnCellMouseClick(DataGridViewCellMouseEventArgs e)
        {
            base.OnCellMouseClick(e);
            View?.OnGridCellClick(e);
        }

        protected override void OnCellMouseDoubleClick(DataGridViewCellMouseEventArgs e)
        {
            base.OnCellMouseDoubleClick(e);
            View?.OnGridCellDoubleClick(e);
        }

        protected override void OnScroll(ScrollEventArgs e)
        {
            base.OnScroll(e);
            View?.PlaceEditor();
        }

        protected override void OnColumnWidthChanged(DataGridViewColumnEventArgs e)
        {
            base.OnColumnWidthChanged(e);
            View?.PlaceEditor();
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public enum ShowButtonModeEnum { Default, ShowAlways, ShowForFocusedRow, ShowForFocusedCell, ShowOnlyInEditor }

    public enum ShowFilterPanelMode { Default, ShowAlways, Never }

    public abstract class BaseView : Component, ISupportInitialize
    {
        private GridControl gridControl;

        public string Name { get; set; } = "";

        public GridControl GridControl
        {
            get => gridControl;
            set
            {
                if (gridControl == value)
                {
                    return;
                }
                gridControl = value;
                if (value != null && value.MainView != this)
                {
                    value.MainView = this;
                }
            }
        }

        protected bool IsInitializing { get; private set; }

        public virtual void BeginInit() => IsInitializing = true;

        public virtual void EndInit() => IsInitializing = false;

        internal abstract void SetDataSource(object dataSource);
    }

    /// <summary>
    /// Rows by handle over the view's own DataView of the bound table (a handle is the row's index
    /// in that DataView), with focus, selection, a row filter and a cell editor.
    /// </summary>
    public class ColumnView : BaseView
    {
        private DataTable table;
        private DataView view;
        private int focusedRow = GridControl.InvalidRowHandle;
        private DataRow focusedDataRow;
        private GridColumn focusedColumn;
        private readonly HashSet<DataRow> selection = new HashSet<DataRow>();
        private string sourceFilter = "";
        private string activeFilter = "";
        private string pendingFilter;
        private Control editor;
        private DataRow editRow;
        private GridColumn editColumn;
        private bool validating;
        private bool syncing;
        private int mouseDownRow = GridControl.InvalidRowHandle;
        private DateTime editorOpenedByClick = DateTime.MinValue;

        public ColumnView()
        {
            Columns = new GridColumnCollection(this);
        }

        public event FocusedRowChangedEventHandler FocusedRowChanged;

        public event CellValueChangedEventHandler CellValueChanged;

        public event BaseContainerValidateEditorEventHandler ValidatingEditor;

        public event InitNewRowEventHandler InitNewRow;

        public event KeyEventHandler KeyDown;

        public event EventHandler DoubleClick;

        public event RowCellClickEventHandler RowCellClick;

        public GridColumnCollection Columns { get; }
        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
        public GridOptionsNavigation OptionsNavigation { get; } = new GridOptionsNavigation();
        public GridOptionsMenu OptionsMenu { get; } = new GridOptionsMenu();

        public int RowCount => view?.Count ?? 0;

        public int FocusedRowHandle
        {
            get => focusedRow;
            set
            {
                int target = RowCount == 0 || value < 0 ? GridControl.InvalidRowHandle : Math.Min(value, RowCount - 1);
                if (target == focusedRow && GetDataRow(target) == focusedDataRow)
                {
                    return;
                }
                LeaveEditor();
                selection.Clear();
                MoveFocus(target);
            }
        }

        public GridColumn FocusedColumn
        {
            get => focusedColumn;
            set
            {
                if (value == focusedColumn)
                {
                    return;
                }
                LeaveEditor();
                focusedColumn = value;
                SyncCurrentCell();
            }
        }

        /// <summary>A row filter in DataView syntax; while an editor is open it applies once the edit ends.</summary>
        public string ActiveFilterString
        {
            get => pendingFilter ?? activeFilter;
            set
            {
                value = value ?? "";
                if (value == ActiveFilterString)
                {
                    return;
                }
                if (editor != null)
                {
                    pendingFilter = value;
                    return;
                }
                pendingFilter = null;
                activeFilter = value;
                ApplyFilter();
            }
        }

        public bool IsEditing => editor != null;

        /// <summary>The open editor's value, converted to the column's type where possible.</summary>
        public object EditingValue
        {
            get
            {
                if (editor is CheckBox check)
                {
                    return check.Checked;
                }
                return editor != null ? ConvertText(editor.Text, editColumn) : null;
            }
            set
            {
                ShowEditor();
                if (editor is CheckBox check)
                {
                    check.Checked = EditValues.ToBool(value);
                }
                else if (editor != null)
                {
                    editor.Text = EditText(value);
                }
            }
        }

        public bool EditingValueModified => editor != null && !EditValues.Same(EditingValue, CellValue(editRow, editColumn));

        private GridBox Grid => GridControl?.MainView == this ? GridControl.Grid : null;

        public bool IsValidRowHandle(int rowHandle) => view != null && rowHandle >= 0 && rowHandle < view.Count;

        public DataRow GetDataRow(int rowHandle) => IsValidRowHandle(rowHandle) ? view[rowHandle].Row : null;

        public DataRow GetFocusedDataRow() => GetDataRow(focusedRow);

        public object GetRowCellValue(int rowHandle, string fieldName) => CellValue(GetDataRow(rowHandle), Columns[fieldName]);

        public object GetRowCellValue(int rowHandle, GridColumn column) => CellValue(GetDataRow(rowHandle), column);

        public object GetFocusedRowCellValue(string fieldName) => GetRowCellValue(focusedRow, fieldName);

        public void SetRowCellValue(int rowHandle, string fieldName, object value) => SetRowCellValue(rowHandle, Columns[fieldName], value);

        public void SetRowCellValue(int rowHandle, GridColumn column, object value)
        {
            DataRow row = GetDataRow(rowHandle);
            if (row == null || column == null)
            {
                return;
            }
            row[column.FieldName] = value ?? DBNull.Value;
            OnCellValueChanged(new CellValueChangedEventArgs(rowHandle, column, value));
        }

        /// <summary>The cell's text as shown: the column's DisplayFormat, dates as yyyy-MM-dd; "" for an invalid handle.</summary>
        public virtual string GetRowCellDisplayText(int rowHandle, GridColumn column)
        {
            object value = CellValue(GetDataRow(rowHandle), column);
            if (EditValues.IsEmpty(value))
            {
                return "";
            }
            if (column.DisplayFormat.FormatType != FormatType.None && !string.IsNullOrEmpty(column.DisplayFormat.FormatString))
            {
                return column.DisplayFormat.Format(value);
            }
            if (value is DateTime date)
            {
                return date.ToString(date.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        /// <summary>The selected rows' handles, sorted; the focused row is always among them.</summary>
        public int[] GetSelectedRows()
        {
            List<int> rows = new List<int>();
            if (OptionsSelection.MultiSelect)
            {
                rows.AddRange(selection.Select(IndexOf).Where(index => index >= 0));
            }
            if (IsValidRowHandle(focusedRow) && !rows.Contains(focusedRow))
            {
                rows.Add(focusedRow);
            }
            rows.Sort();
            return rows.ToArray();
        }

        public void SelectRow(int rowHandle)
        {
            if (IsValidRowHandle(rowHandle))
            {
                selection.Add(GetDataRow(rowHandle));
                Grid?.Invalidate();
            }
        }

        public void ClearSelection()
        {
            selection.Clear();
            Grid?.Invalidate();
        }

        public void DeleteRow(int rowHandle)
        {
            DataRow row = GetDataRow(rowHandle);
            if (row == null)
            {
                return;
            }
            if (editRow == row)
            {
                HideEditor();
            }
            selection.Remove(row);
            row.Delete();
        }

        /// <summary>Adds a row to the table, raises InitNewRow for it and focuses it.</summary>
        public void AddNewRow()
        {
            if (view == null)
            {
                return;
            }
            LeaveEditor();
            DataRowView item = view.AddNew();
            selection.Clear();
            MoveFocus(IndexOf(item.Row));
            OnInitNewRow(new InitNewRowEventArgs(focusedRow));
            item.EndEdit();
            SyncFocus();
        }

        /// <summary>Opens the editor on the focused cell when the view and the column allow editing.</summary>
        public void ShowEditor()
        {
            GridBox grid = Grid;
            if (editor != null || grid == null || focusedDataRow == null || !CanEdit(focusedColumn))
            {
                return;
            }
            editRow = focusedDataRow;
            editColumn = focusedColumn;
            object value = CellValue(editRow, editColumn);
            if (editColumn.IsBool)
            {
                editor = new CheckBox { Checked = EditValues.ToBool(value), CheckAlign = ContentAlignment.MiddleCenter, BackColor = SystemColors.Window };
            }
            else
            {
                editor = new InnerTextBox { AutoSize = false, BorderStyle = BorderStyle.FixedSingle, Text = EditText(value), InputKey = key => true };
            }
            editor.KeyDown += OnEditorKeyDown;
            editor.MouseDown += OnEditorMouseDown;
            PlaceEditor();
            GridControl.Controls.Add(editor);
            editor.BringToFront();
            editor.Focus();
            (editor as TextBox)?.SelectAll();
        }

        /// <summary>Validates and writes the editor's value (ValidatingEditor, then CellValueChanged).</summary>
        public void PostEditor()
        {
            if (editor == null || validating)
            {
                return;
            }
            try
            {
                Commit(editRow, editColumn, EditingValue, true);
            }
            finally
            {
                ApplyPendingFilter();
            }
        }

        public void CloseEditor() => PostEditor();

        public void HideEditor()
        {
            if (editor == null)
            {
                return;
            }
            RemoveEditor();
            if (!validating)
            {
                ApplyPendingFilter();
            }
        }

        /// <summary>Posts the editor and ends the focused row's edit so expression columns recompute.</summary>
        public void UpdateCurrentRow()
        {
            PostEditor();
            DataRow row = GetFocusedDataRow();
            if (row != null && row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached)
            {
                row.EndEdit();
            }
        }

        protected virtual void OnFocusedRowChanged(FocusedRowChangedEventArgs e) => FocusedRowChanged?.Invoke(this, e);

        protected virtual void OnCellValueChanged(CellValueChangedEventArgs e) => CellValueChanged?.Invoke(this, e);

        protected virtual void OnValidatingEditor(BaseContainerValidateEditorEventArgs e) => ValidatingEditor?.Invoke(this, e);

        protected virtual void OnInitNewRow(InitNewRowEventArgs e) => InitNewRow?.Invoke(this, e);

        protected virtual void OnKeyDown(KeyEventArgs e) => KeyDown?.Invoke(this, e);

        protected virtual void OnDoubleClick(EventArgs e) => DoubleClick?.Invoke(this, e);

        protected virtual void OnRowCellClick(RowCellClickEventArgs e) => RowCellClick?.Invoke(this, e);

        internal override void SetDataSource(object dataSource)
        {
            RemoveEditor();
            pendingFilter = null;
            if (view != null)
            {
                view.ListChanged -= OnListChanged;
            }
            DataView source = dataSource as DataView;
            table = source != null ? source.Table : dataSource as DataTable;
            view = null;
            if (table != null)
            {
                sourceFilter = source?.RowFilter ?? "";
                view = new DataView(table, "", source?.Sort ?? "", DataViewRowState.CurrentRows);
                try
                {
                    ApplyFilter();
                }
                catch (Exception ex) when (ex is EvaluateException || ex is SyntaxErrorException)
                {
                    activeFilter = "";
                    ApplyFilter();
                }
                view.ListChanged += OnListChanged;
            }
            Columns.Build(table);
            focusedColumn = Columns.Visible.FirstOrDefault();
            selection.Clear();
            BuildGrid();
            int previous = focusedRow;
            focusedRow = RowCount > 0 ? 0 : GridControl.InvalidRowHandle;
            focusedDataRow = GetDataRow(focusedRow);
            SyncCurrentCell();
            RefreshFooter();
            OnFocusedRowChanged(new FocusedRowChangedEventArgs(previous, focusedRow));
        }

        internal int IndexOf(DataRow row)
        {
            for (int i = 0; view != null && row != null && i < view.Count; i++)
            {
                if (view[i].Row == row)
                {
                    return i;
                }
            }
            return -1;
        }

        internal void SyncColumns()
        {
            GridBox grid = Grid;
            if (grid == null || grid.Columns.Count != Columns.Count)
            {
                return;
            }
            int display = 0;
            foreach (GridColumn column in Columns.Visible.Concat(Columns.Where(c => !c.Visible)))
            {
                DataGridViewColumn ui = grid.Columns[column.AbsoluteIndex];
                ui.HeaderText = column.Caption;
                ui.Visible = column.Visible;
                ui.Width = column.Width;
                ui.DisplayIndex = display++;
                RepositoryItemHyperLinkEdit link = column.ColumnEdit as RepositoryItemHyperLinkEdit;
                ui.DefaultCellStyle.ForeColor = link != null ? link.LinkColor : Color.Empty;
                ui.DefaultCellStyle.Font = link != null ? new Font(grid.Font, FontStyle.Underline) : null;
            }
            RefreshFooter();
            PlaceEditor();
        }

        internal void RefreshFooter()
        {
            GridControl control = GridControl;
            if (control == null || control.MainView != this)
            {
                return;
            }
            List<string> parts = new List<string>();
            if (OptionsView.ShowFooter)
            {
                foreach (GridColumn column in Columns.Visible.Where(c => c.SummaryItem.SummaryType != SummaryItemType.None))
                {
                    parts.Add(column.Caption + ": " + column.SummaryItem.Format(Summary(column)));
                }
            }
            control.Footer.Text = string.Join("    ", parts);
            control.Footer.Visible = parts.Count > 0;
        }

        private object Summary(GridColumn column)
        {
            string field = column.SummaryItem.FieldName;
            List<decimal> values = new List<decimal>();
            for (int i = 0; table != null && table.Columns.Contains(field) && i < view.Count; i++)
            {
                object value = view[i].Row[field];
                if (!EditValues.IsEmpty(value) && decimal.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out decimal number))
                {
                    values.Add(number);
                }
            }
            return column.SummaryItem.SummaryType == SummaryItemType.Count ? RowCount : (object)values.Sum();
        }

        private static object CellValue(DataRow row, GridColumn column)
        {
            if (row == null || column == null || row.RowState == DataRowState.Deleted || !row.Table.Columns.Contains(column.FieldName))
            {
                return null;
            }
            return row[column.FieldName];
        }

        private bool CanEdit(GridColumn column) => column != null && OptionsBehavior.Editable && column.OptionsColumn.AllowEdit && !column.DataReadOnly;

        /// <summary>Text to value: empty gives DBNull (a string column keeps ""), text that does not convert stays text.</summary>
        private static object ConvertText(string text, GridColumn column)
        {
            Type type = column?.DataType ?? typeof(string);
            if (type == typeof(string))
            {
                return text;
            }
            if (text.Trim().Length == 0)
            {
                return DBNull.Value;
            }
            try
            {
                if (type == typeof(bool))
                {
                    return EditValues.ToBool(text.Trim());
                }
                return Convert.ChangeType(text.Trim(), type, CultureInfo.CurrentCulture);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                return text;
            }
        }

        private static string EditText(object value)
        {
            if (EditValues.IsEmpty(value))
            {
                return "";
            }
            if (value is DateTime date)
            {
                return date.ToString(date.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        /// <summary>The commit pipeline of the editor and of bool cells: validate, write, raise CellValueChanged.</summary>
        private void Commit(DataRow row, GridColumn column, object value, bool fromEditor)
        {
            BaseContainerValidateEditorEventArgs e = new BaseContainerValidateEditorEventArgs(value);
            validating = true;
            try
            {
                OnValidatingEditor(e);
            }
            finally
            {
                validating = false;
            }
            if (fromEditor && editor == null)
            {
                return;
            }
            if (row.RowState == DataRowState.Deleted || row.RowState == DataRowState.Detached)
            {
                RemoveEditor();
                return;
            }
            if (!e.Valid)
            {
                GridControl?.ShowError(editor ?? (Control)GridControl, string.IsNullOrEmpty(e.ErrorText) ? "Invalid value" : e.ErrorText);
                return;
            }
            object newValue = e.Value ?? DBNull.Value;
            bool changed = !EditValues.Same(row[column.FieldName], newValue);
            if (changed)
            {
                try
                {
                    row[column.FieldName] = newValue;
                    row.EndEdit();
                }
                catch (Exception ex) when (ex is ArgumentException || ex is FormatException || ex is InvalidCastException || ex is DataException)
                {
                    GridControl?.ShowError(editor ?? (Control)GridControl, ex.Message);
                    return;
                }
            }
            GridControl?.ShowError(GridControl, "");
            if (fromEditor)
            {
                RemoveEditor();
            }
            if (changed)
            {
                OnCellValueChanged(new CellValueChangedEventArgs(IndexOf(row), column, e.Value));
            }
        }

        /// <summary>Before focus moves from code: post the editor, and drop it when its value is refused.</summary>
        private void LeaveEditor()
        {
            PostEditor();
            HideEditor();
        }

        private void RemoveEditor()
        {
            if (editor == null)
            {
                return;
            }
            Control closing = editor;
            editor = null;
            editRow = null;
            editColumn = null;
            bool hadFocus = closing.ContainsFocus;
            GridControl?.ShowError(closing, "");
            closing.Parent?.Controls.Remove(closing);
            closing.Dispose();
            if (hadFocus)
            {
                Grid?.Focus();
            }
        }

        private void ApplyPendingFilter()
        {
            if (pendingFilter != null && editor == null)
            {
                activeFilter = pendingFilter;
                pendingFilter = null;
                ApplyFilter();
            }
        }

        private void ApplyFilter()
        {
            if (view == null)
            {
                return;
            }
            string filter = string.Join(" and ", new[] { sourceFilter, activeFilter }.Where(f => !string.IsNullOrWhiteSpace(f)).Select(f => "(" + f + ")"));
            if (view.RowFilter != filter)
            {
                view.RowFilter = filter;
            }
        }

        private void BuildGrid()
        {
            GridBox grid = Grid;
            if (grid == null)
            {
                return;
            }
            syncing = true;
            try
            {
                grid.RowCount = 0;
                grid.Columns.Clear();
                foreach (GridColumn column in Columns)
                {
                    DataGridViewColumn ui = column.IsBool ? (DataGridViewColumn)new DataGridViewCheckBoxColumn() : new DataGridViewTextBoxColumn();
                    ui.Name = column.FieldName;
                    ui.SortMode = DataGridViewColumnSortMode.NotSortable;
                    grid.Columns.Add(ui);
                }
                grid.AutoSizeColumnsMode = OptionsView.ColumnAutoWidth ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
                SyncColumns();
                if (grid.Columns.Count > 0)
                {
                    grid.RowCount = RowCount;
                }
            }
            finally
            {
                syncing = false;
            }
        }

        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            GridBox grid = Grid;
            if (grid != null && grid.Columns.Count > 0 && grid.RowCount != RowCount)
            {
                syncing = true;
                try
                {
                    grid.RowCount = RowCount;
                }
                finally
                {
                    syncing = false;
                }
            }
            grid?.Invalidate();
            if (editRow != null && IndexOf(editRow) < 0)
            {
                RemoveEditor();
            }
            SyncFocus();
            RefreshFooter();
            PlaceEditor();
        }

        /// <summary>After the rows changed: keep the focused DataRow if it is still shown, else the nearest row.</summary>
        private void SyncFocus()
        {
            int previous = focusedRow;
            DataRow oldRow = focusedDataRow;
            int index = IndexOf(oldRow);
            if (index < 0)
            {
                index = RowCount == 0 ? GridControl.InvalidRowHandle : Math.Min(Math.Max(previous, 0), RowCount - 1);
            }
            focusedRow = index;
            focusedDataRow = GetDataRow(index);
            SyncCurrentCell();
            if (previous != focusedRow || oldRow != focusedDataRow)
            {
                OnFocusedRowChanged(new FocusedRowChangedEventArgs(previous, focusedRow));
            }
        }

        private void MoveFocus(int rowHandle)
        {
            int previous = focusedRow;
            focusedRow = rowHandle;
            focusedDataRow = GetDataRow(rowHandle);
            SyncCurrentCell();
            OnFocusedRowChanged(new FocusedRowChangedEventArgs(previous, rowHandle));
        }

        private void SyncCurrentCell()
        {
            GridBox grid = Grid;
            if (grid == null || syncing)
            {
                return;
            }
            syncing = true;
            try
            {
                GridColumn column = focusedColumn != null && focusedColumn.Visible ? focusedColumn : Columns.Visible.FirstOrDefault();
                if (column != null && focusedRow >= 0 && focusedRow < grid.RowCount && grid.Columns.Count == Columns.Count)
                {
                    grid.CurrentCell = grid[column.AbsoluteIndex, focusedRow];
                }
                else if (grid.CurrentCell != null)
                {
                    grid.CurrentCell = null;
                }
            }
            catch (InvalidOperationException)
            {
                // The DataGridView refuses to move its current cell while it lays itself out; the view's focus stands.
            }
            finally
            {
                syncing = false;
            }
            grid.Invalidate();
        }

        internal void PlaceEditor()
        {
            GridBox grid = Grid;
            if (editor == null || grid == null)
            {
                return;
            }
            int row = IndexOf(editRow);
            Rectangle cell = row >= 0 && row < grid.RowCount && editColumn.Visible
                ? grid.GetCellDisplayRectangle(editColumn.AbsoluteIndex, row, false)
                : Rectangle.Empty;
            editor.Bounds = new Rectangle(grid.Left + cell.X, grid.Top + cell.Y, cell.Width, cell.Height);
        }

        private GridColumn ColumnAt(int index) => index >= 0 && index < Columns.Count ? Columns[index] : null;

        private void MoveNextColumn()
        {
            List<GridColumn> visible = Columns.Visible.ToList();
            int index = visible.IndexOf(focusedColumn);
            if (index >= 0 && index + 1 < visible.Count)
            {
                FocusedColumn = visible[index + 1];
            }
            else if (visible.Count > 0 && focusedRow + 1 < RowCount)
            {
                FocusedColumn = visible[0];
                FocusedRowHandle = focusedRow + 1;
            }
        }

        private void ToggleBool(GridColumn column)
        {
            if (focusedDataRow != null)
            {
                Commit(focusedDataRow, column, !EditValues.ToBool(CellValue(focusedDataRow, column)), false);
            }
        }

        internal void OnGridKeyDown(KeyEventArgs e)
        {
            OnKeyDown(e);
            if (e.Handled)
            {
                return;
            }
            if (e.KeyData == Keys.F2)
            {
                ShowEditor();
                e.Handled = true;
            }
            else if (e.KeyData == Keys.Enter)
            {
                e.Handled = true;
                if (OptionsNavigation.EnterMoveNextColumn)
                {
                    MoveNextColumn();
                }
                else
                {
                    ShowEditor();
                }
            }
            else if (e.KeyData == Keys.Space && focusedColumn != null && focusedColumn.IsBool && CanEdit(focusedColumn))
            {
                e.Handled = true;
                ToggleBool(focusedColumn);
            }
        }

        internal void OnGridKeyPress(KeyPressEventArgs e)
        {
            if (char.IsControl(e.KeyChar) || focusedColumn == null || focusedColumn.IsBool)
            {
                return;
            }
            ShowEditor();
            if (editor is TextBox box)
            {
                box.Text = e.KeyChar.ToString();
                box.SelectionStart = box.Text.Length;
                e.Handled = true;
            }
        }

        internal void OnGridMouseDown() => mouseDownRow = focusedRow;

        /// <summary>The user moved the DataGridView's current cell: post the editor first, and stay when it is refused.</summary>
        internal void OnGridCurrentCellChanged()
        {
            GridBox grid = Grid;
            if (syncing || grid?.CurrentCell == null)
            {
                return;
            }
            int row = grid.CurrentCell.RowIndex;
            GridColumn column = ColumnAt(grid.CurrentCell.ColumnIndex);
            if (editor != null && (row != focusedRow || column != focusedColumn))
            {
                PostEditor();
                if (editor != null)
                {
                    SyncCurrentCell();
                    return;
                }
            }
            focusedColumn = column;
            if (row != focusedRow || GetDataRow(row) != focusedDataRow)
            {
                if (Control.MouseButtons == MouseButtons.None && (Control.ModifierKeys & Keys.Shift) == 0)
                {
                    selection.Clear();
                }
                MoveFocus(row);
            }
        }

        internal void OnGridCellClick(DataGridViewCellMouseEventArgs e)
        {
            GridColumn column = ColumnAt(e.ColumnIndex);
            if (e.RowIndex < 0 || column == null || e.Button != MouseButtons.Left)
            {
                return;
            }
            if (e.RowIndex != focusedRow)
            {
                FocusedRowHandle = e.RowIndex;
            }
            focusedColumn = column;
            UpdateSelection(e.RowIndex);
            OnRowCellClick(new RowCellClickEventArgs(new MouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta), e.RowIndex, column));
            if (editor == null && CanEdit(column))
            {
                if (column.IsBool)
                {
                    ToggleBool(column);
                }
                else
                {
                    ShowEditor();
                    editorOpenedByClick = DateTime.Now;
                }
            }
        }

        private void UpdateSelection(int row)
        {
            Keys modifiers = Control.ModifierKeys;
            if (OptionsSelection.MultiSelect && (modifiers & Keys.Control) != 0)
            {
                if (IsValidRowHandle(mouseDownRow))
                {
                    selection.Add(GetDataRow(mouseDownRow));
                }
                DataRow clicked = GetDataRow(row);
                if (!selection.Remove(clicked))
                {
                    selection.Add(clicked);
                }
            }
            else if (OptionsSelection.MultiSelect && (modifiers & Keys.Shift) != 0 && IsValidRowHandle(mouseDownRow))
            {
                for (int i = Math.Min(row, mouseDownRow); i <= Math.Max(row, mouseDownRow); i++)
                {
                    selection.Add(GetDataRow(i));
                }
            }
            else
            {
                selection.Clear();
            }
            Grid?.Invalidate();
        }

        internal void OnGridCellDoubleClick(DataGridViewCellMouseEventArgs e)
        {
            GridColumn column = ColumnAt(e.ColumnIndex);
            if (e.RowIndex < 0 || column == null)
            {
                return;
            }
            FocusedRowHandle = e.RowIndex;
            FocusedColumn = column;
            OnDoubleClick(EventArgs.Empty);
        }

        /// <summary>A click in the editor right after the click that opened it is the cell's double click.</summary>
        private void OnEditorMouseDown(object sender, MouseEventArgs e)
        {
            if ((DateTime.Now - editorOpenedByClick).TotalMilliseconds <= SystemInformation.DoubleClickTime)
            {
                editorOpenedByClick = DateTime.MinValue;
                OnDoubleClick(EventArgs.Empty);
            }
        }

        private void OnEditorKeyDown(object sender, KeyEventArgs e)
        {
            OnKeyDown(e);
            if (e.Handled)
            {
                return;
            }
            if (e.KeyData == Keys.Enter || e.KeyData == Keys.Up || e.KeyData == Keys.Down)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                PostEditor();
                if (editor == null)
                {
                    Grid?.Focus();
                    if (e.KeyData == Keys.Enter && OptionsNavigation.EnterMoveNextColumn)
                    {
                        MoveNextColumn();
                    }
                    else if (e.KeyData != Keys.Enter)
                    {
                        FocusedRowHandle = Math.Max(0, focusedRow + (e.KeyData == Keys.Up ? -1 : 1));
                    }
                }
            }
            else if (e.KeyData == Keys.Escape)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                HideEditor();
                Grid?.Focus();
            }
        }

        internal void OnCellValueNeeded(DataGridViewCellValueEventArgs e)
        {
            GridColumn column = ColumnAt(e.ColumnIndex);
            if (column == null || !IsValidRowHandle(e.RowIndex))
            {
                return;
            }
            e.Value = column.IsBool ? (object)EditValues.ToBool(GetRowCellValue(e.RowIndex, column)) : GetRowCellDisplayText(e.RowIndex, column);
        }

        internal void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex != focusedRow && OptionsSelection.MultiSelect && selection.Contains(GetDataRow(e.RowIndex)))
            {
                e.CellStyle.BackColor = Color.LightSteelBlue;
            }
        }
    }

    public class FocusedRowChangedEventArgs : EventArgs
    {
        public FocusedRowChangedEventArgs(int prevFocusedRowHandle, int focusedRowHandle)
        {
            PrevFocusedRowHandle = prevFocusedRowHandle;
            FocusedRowHandle = focusedRowHandle;
        }

        public int PrevFocusedRowHandle { get; }
        public int FocusedRowHandle { get; }
    }

    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(int rowHandle, GridColumn column, object value)
        {
            RowHandle = rowHandle;
            Column = column;
            Value = value;
        }

        public int RowHandle { get; }
        public GridColumn Column { get; }
        public object Value { get; }
    }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public class GridView : ColumnView
    {
        /// <summary>Where a point (in the GridControl's client coordinates) falls.</summary>
        public GridHitInfo CalcHitInfo(Point point)
        {
            GridBox grid = GridControl?.Grid;
            if (grid == null || grid.Columns.Count != Columns.Count)
            {
                return new GridHitInfo(point, GridControl.InvalidRowHandle, null);
            }
            DataGridView.HitTestInfo hit = grid.HitTest(point.X - grid.Left, point.Y - grid.Top);
            return new GridHitInfo(point, hit.RowIndex >= 0 ? hit.RowIndex : GridControl.InvalidRowHandle, hit.ColumnIndex >= 0 ? Columns[hit.ColumnIndex] : null);
        }
    }

    public class GridOptionsBehavior
    {
        public bool Editable { get; set; } = true;
        public EditorShowMode EditorShowMode { get; set; }
    }

    public class GridOptionsSelection
    {
        public bool MultiSelect { get; set; }
        public bool InvertSelection { get; set; }
    }

    public class GridOptionsView
    {
        public bool ShowFooter { get; set; }
        public bool ShowGroupPanel { get; set; } = true;
        public bool ShowGroupedColumns { get; set; }
        public bool ColumnAutoWidth { get; set; } = true;
        public ShowFilterPanelMode ShowFilterPanelMode { get; set; }
    }

    public class GridOptionsCustomization
    {
        public bool AllowQuickHideColumns { get; set; } = true;
        public bool AllowColumnMoving { get; set; } = true;
        public bool AllowGroup { get; set; } = true;
        public bool AllowSort { get; set; } = true;
        public bool AllowFilter { get; set; } = true;
    }

    public class GridOptionsNavigation
    {
        public bool AutoFocusNewRow { get; set; }
        public bool EnterMoveNextColumn { get; set; }
    }

    public class GridOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
    }

    public class InitNewRowEventArgs : EventArgs
    {
        public InitNewRowEventArgs(int rowHandle)
        {
            RowHandle = rowHandle;
        }

        public int RowHandle { get; }
    }

    public delegate void InitNewRowEventHandler(object sender, InitNewRowEventArgs e);

    public class RowCellClickEventArgs : MouseEventArgs
    {
        public RowCellClickEventArgs(MouseEventArgs e, int rowHandle, GridColumn column)
            : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
        {
            RowHandle = rowHandle;
            Column = column;
        }

        public int RowHandle { get; }
        public GridColumn Column { get; }
    }

    public delegate void RowCellClickEventHandler(object sender, RowCellClickEventArgs e);
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public class GridHitInfo
    {
        public GridHitInfo(Point hitPoint, int rowHandle, GridColumn column)
        {
            HitPoint = hitPoint;
            RowHandle = rowHandle;
            Column = column;
        }

        public Point HitPoint { get; }
        public int RowHandle { get; }
        public GridColumn Column { get; }

        public bool InRow => RowHandle != GridControl.InvalidRowHandle;

        public bool InRowCell => InRow && Column != null;
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public enum FilterPopupMode { Default, List, CheckedList, Date, DateSmart, DateAlt, Excel }

    /// <summary>One column of a view, made from a DataColumn of the bound table.</summary>
    public class GridColumn
    {
        private string caption = "";
        private bool visible = true;
        private int width = 75;
        private RepositoryItem columnEdit;

        public GridColumn()
        {
            SummaryItem = new GridColumnSummaryItem(this);
        }

        public string FieldName { get; set; } = "";

        public string Caption
        {
            get => string.IsNullOrEmpty(caption) ? FieldName : caption;
            set
            {
                caption = value ?? "";
                View?.SyncColumns();
            }
        }

        public bool Visible
        {
            get => visible;
            set
            {
                if (value && !visible && View != null)
                {
                    Order = View.Columns.Max(c => c.Order) + 1;
                }
                visible = value;
                View?.SyncColumns();
            }
        }

        /// <summary>The place among the visible columns; -1 when hidden. Setting -1 hides the column.</summary>
        public int VisibleIndex
        {
            get => View == null ? (visible ? Order : -1) : View.Columns.Visible.ToList().IndexOf(this);
            set
            {
                if (value < 0)
                {
                    Visible = false;
                    return;
                }
                if (View == null)
                {
                    visible = true;
                    Order = value;
                    return;
                }
                List<GridColumn> order = View.Columns.Visible.Where(c => c != this).ToList();
                order.Insert(Math.Min(value, order.Count), this);
                order.AddRange(View.Columns.Where(c => !c.Visible && c != this).OrderBy(c => c.Order));
                for (int i = 0; i < order.Count; i++)
                {
                    order[i].Order = i;
                }
                visible = true;
                View.SyncColumns();
            }
        }

        public int Width
        {
            get => width;
            set
            {
                width = value;
                View?.SyncColumns();
            }
        }

        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public GridColumnSummaryItem SummaryItem { get; }
        public FormatInfo DisplayFormat { get; } = new FormatInfo();

        public RepositoryItem ColumnEdit
        {
            get => columnEdit;
            set
            {
                columnEdit = value;
                View?.SyncColumns();
            }
        }

        public ShowButtonModeEnum ShowButtonMode { get; set; }
        public ColumnView View { get; internal set; }
        public int AbsoluteIndex { get; internal set; }

        internal int Order { get; set; }

        internal Type DataType { get; set; } = typeof(string);

        internal bool DataReadOnly { get; set; }

        internal bool IsBool => DataType == typeof(bool);
    }

    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
    }

    public class GridColumnSummaryItem
    {
        private readonly GridColumn column;
        private SummaryItemType summaryType = SummaryItemType.None;
        private string fieldName = "";

        internal GridColumnSummaryItem(GridColumn column)
        {
            this.column = column;
        }

        public SummaryItemType SummaryType
        {
            get => summaryType;
            set
            {
                summaryType = value;
                column.View?.RefreshFooter();
            }
        }

        public string DisplayFormat { get; set; } = "";

        public string FieldName
        {
            get => string.IsNullOrEmpty(fieldName) ? column.FieldName : fieldName;
            set => fieldName = value ?? "";
        }

        internal string Format(object value)
        {
            if (value == null)
            {
                return "";
            }
            if (string.IsNullOrEmpty(DisplayFormat))
            {
                return Convert.ToString(value, CultureInfo.CurrentCulture);
            }
            return DisplayFormat.Contains("{0") ? string.Format(DisplayFormat, value) : ((IFormattable)value).ToString(DisplayFormat, null);
        }
    }

    public class GridColumnCollection : IEnumerable<GridColumn>
    {
        private readonly ColumnView view;
        private readonly List<GridColumn> items = new List<GridColumn>();

        internal GridColumnCollection(ColumnView view)
        {
            this.view = view;
        }

        public int Count => items.Count;

        public GridColumn this[int index] => items[index];

        public GridColumn this[string fieldName] => ColumnByFieldName(fieldName);

        internal IEnumerable<GridColumn> Visible => items.Where(c => c.Visible).OrderBy(c => c.Order);

        public GridColumn ColumnByFieldName(string fieldName) =>
            items.Find(c => c.FieldName == fieldName) ?? items.Find(c => string.Equals(c.FieldName, fieldName, StringComparison.OrdinalIgnoreCase));

        public IEnumerator<GridColumn> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal void Build(DataTable table)
        {
            items.Clear();
            for (int i = 0; table != null && i < table.Columns.Count; i++)
            {
                DataColumn data = table.Columns[i];
                items.Add(new GridColumn
                {
                    FieldName = data.ColumnName,
                    AbsoluteIndex = i,
                    Order = i,
                    DataType = data.DataType,
                    DataReadOnly = data.ReadOnly || !string.IsNullOrEmpty(data.Expression),
                    View = view
                });
            }
        }
    }
}
