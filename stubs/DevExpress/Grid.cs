// Stand-in for the DevExpress WinForms library, written for this project from its callers
// (the form and the Torvoza framework); it is not the vendor's code. The grid: a DataGridView
// in virtual mode shows the rows; the view keeps focus, selection and its own cell editor.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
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
            Controls.Add(Grid);
            Controls.Add(Footer);
            Disposed += (s, e) => errors.Dispose();
        }

        public event EventHandler DataSourceChanged;

        public List<BaseView> ViewCollection { get; } = new List<BaseView>();

        public BaseView MainView
        {
            get => mainView;
            set
            {
                mainView = value;
                Grid.View = value as GridView;
                if (value != null)
                {
                    value.GridControl = this;
                    value.SetDataSource(dataSource);
                }
            }
        }

        public object DataSource
        {
            get => dataSource;
            set
            {
                dataSource = value;
                mainView?.SetDataSource(value);
                DataSourceChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public override bool Focused => ContainsFocus;

        internal GridBox Grid { get; } = new GridBox { Dock = DockStyle.Fill };

        internal Label Footer { get; } = new Label { Dock = DockStyle.Bottom, Height = 20, Visible = false, BorderStyle = BorderStyle.FixedSingle };

        public void BeginInit() => SuspendLayout();

        public void EndInit() => ResumeLayout();

        protected override void OnLeave(EventArgs e)
        {
            (mainView as GridView)?.PostEditor();
            base.OnLeave(e);
        }

        internal void ShowError(Control control, string text) => errors.SetError(control, text);
    }

    internal sealed class GridBox : DataGridView
    {
        public GridBox()
        {
            VirtualMode = true;
            ReadOnly = true;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AutoGenerateColumns = false;
            EditMode = DataGridViewEditMode.EditProgrammatically;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            MultiSelect = false;
            StandardTab = true;
            CellValueNeeded += (s, e) => View?.OnCellValueNeeded(e);
            CellFormatting += (s, e) => View?.OnCellFormatting(e);
            CurrentCellChanged += (s, e) => View?.OnGridCurrentCellChanged();
            CellMouseClick += (s, e) => View?.OnGridCellClick(e);
            CellMouseDoubleClick += (s, e) => View?.OnGridCellDoubleClick(e);
            Scroll += (s, e) => View?.PlaceEditor();
            ColumnWidthChanged += (s, e) => View?.PlaceEditor();
        }

        public GridView View { get; set; }

        protected override bool IsInputKey(Keys keyData)
        {
            Keys key = keyData & Keys.KeyCode;
            return key == Keys.Enter || key == Keys.Escape || base.IsInputKey(keyData);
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
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public enum ShowButtonModeEnum { Default, ShowAlways }

    public enum ShowFilterPanelMode { Default, Never }

    public abstract class BaseView : Component, ISupportInitialize
    {
        private GridControl gridControl;

        public string Name { get; set; } = "";

        public GridControl GridControl
        {
            get => gridControl;
            set
            {
                gridControl = value;
                if (value != null && value.MainView != this)
                {
                    value.MainView = this;
                }
            }
        }

        /// <summary>
        /// Both bodies are empty in this stub, so nothing is deferred between them, whereas in
        /// DevExpress they bracket initialization and hold back view updates until EndInit.
        /// </summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        internal abstract void SetDataSource(object dataSource);
    }

    /// <summary>
    /// In this stub the arguments carry nothing, unlike DevExpress, where they give the previous
    /// and the new focused row handles.
    /// </summary>
    public class FocusedRowChangedEventArgs : EventArgs
    {
    }

    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

    /// <summary>
    /// These arguments carry only the column and the value; DevExpress also gives the row handle of
    /// the changed cell.
    /// </summary>
    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(GridColumn column, object value)
        {
            Column = column;
            Value = value;
        }

        public GridColumn Column { get; }
        public object Value { get; }
    }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);
}

namespace DevExpress.XtraGrid.Views.Grid
{
    /// <summary>
    /// Rows by handle over the view's own DataView of the bound table (a handle is the row's index
    /// in that DataView), with focus, selection, a row filter and a cell editor.
    /// </summary>
    public class GridView : BaseView
    {
        private readonly HashSet<DataRow> selection = new HashSet<DataRow>();
        private DataView view;
        private int focusedRow = GridControl.InvalidRowHandle;
        private DataRow focusedDataRow;
        private GridColumn focusedColumn;
        private string activeFilter = "";
        private string pendingFilter;
        private TextBox editor;
        private DataRow editRow;
        private GridColumn editColumn;
        private bool validating;
        private bool syncing;
        private int mouseDownRow = GridControl.InvalidRowHandle;
        private DateTime editorOpenedByClick = DateTime.MinValue;

        public GridView()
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
                if (target != focusedRow || GetDataRow(target) != focusedDataRow)
                {
                    LeaveEditor();
                    selection.Clear();
                    MoveFocus(target);
                }
            }
        }

        public GridColumn FocusedColumn
        {
            get => focusedColumn;
            set
            {
                if (value != focusedColumn)
                {
                    LeaveEditor();
                    focusedColumn = value;
                    SyncCurrentCell();
                }
            }
        }

        /// <summary>
        /// The string goes straight to DataView.RowFilter, so only ADO.NET expression syntax is
        /// understood here, while DevExpress parses it in its own criteria language.
        /// </summary>
        public string ActiveFilterString
        {
            get => pendingFilter ?? activeFilter;
            set
            {
                pendingFilter = value ?? "";
                ApplyPendingFilter();
            }
        }

        public bool IsEditing => editor != null;

        public object EditingValue
        {
            get => editor == null ? null : ConvertText(editor.Text, editColumn.DataType);
            set
            {
                ShowEditor();
                if (editor != null)
                {
                    editor.Text = EditValues.ToText(value);
                }
            }
        }

        public bool EditingValueModified => editor != null && !EditValues.Same(EditingValue, CellValue(editRow, editColumn));

        private GridBox Grid => GridControl?.MainView == this ? GridControl.Grid : null;

        public bool IsValidRowHandle(int rowHandle) => rowHandle >= 0 && rowHandle < RowCount;

        public DataRow GetDataRow(int rowHandle) => IsValidRowHandle(rowHandle) ? view[rowHandle].Row : null;

        public DataRow GetFocusedDataRow() => GetDataRow(focusedRow);

        public object GetRowCellValue(int rowHandle, string fieldName) => CellValue(GetDataRow(rowHandle), Columns[fieldName]);

        public object GetRowCellValue(int rowHandle, GridColumn column) => CellValue(GetDataRow(rowHandle), column);

        public object GetFocusedRowCellValue(string fieldName) => GetRowCellValue(focusedRow, fieldName);

        public void SetRowCellValue(int rowHandle, string fieldName, object value)
        {
            DataRow row = GetDataRow(rowHandle);
            GridColumn column = Columns[fieldName];
            if (row != null && column != null)
            {
                row[column.FieldName] = value ?? DBNull.Value;
                CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(column, value));
            }
        }

        public string GetRowCellDisplayText(int rowHandle, GridColumn column)
        {
            object value = CellValue(GetDataRow(rowHandle), column);
            if (EditValues.IsEmpty(value) || column.DisplayFormat.FormatType == FormatType.None)
            {
                return EditValues.ToText(value);
            }
            return column.DisplayFormat.Format(value);
        }

        public int[] GetSelectedRows()
        {
            List<int> rows = OptionsSelection.MultiSelect ? selection.Select(IndexOf).Where(index => index >= 0).ToList() : new List<int>();
            if (IsValidRowHandle(focusedRow) && !rows.Contains(focusedRow))
            {
                rows.Add(focusedRow);
            }
            rows.Sort();
            return rows.ToArray();
        }

        public void DeleteRow(int rowHandle)
        {
            DataRow row = GetDataRow(rowHandle);
            if (row != null && row == editRow)
            {
                HideEditor();
            }
            row?.Delete();
        }

        public void AddNewRow()
        {
            if (view == null)
            {
                return;
            }
            LeaveEditor();
            // The new row gets an ordinary handle and is ended at once, so it is committed before
            // the user types anything. In DevExpress it is focused as the new item row, with the
            // handle GridControl.NewItemRowHandle, and stays uncommitted until posted.
            DataRowView item = view.AddNew();
            selection.Clear();
            MoveFocus(IndexOf(item.Row));
            InitNewRow?.Invoke(this, new InitNewRowEventArgs(focusedRow));
            item.EndEdit();
            SyncFocus();
        }

        public void ShowEditor()
        {
            if (editor != null || Grid == null || focusedDataRow == null || !CanEdit(focusedColumn) || focusedColumn.IsBool)
            {
                return;
            }
            editRow = focusedDataRow;
            editColumn = focusedColumn;
            // Every non-bool column is edited in a plain TextBox, whatever its ColumnEdit is.
            // DevExpress opens the editor that the column's repository item defines.
            editor = new InnerTextBox { AutoSize = false, BorderStyle = BorderStyle.FixedSingle, Text = EditValues.ToText(CellValue(editRow, editColumn)), InputKey = key => true };
            editor.KeyDown += OnEditorKeyDown;
            editor.MouseDown += OnEditorMouseDown;
            PlaceEditor();
            GridControl.Controls.Add(editor);
            editor.BringToFront();
            editor.Focus();
            editor.SelectAll();
        }

        /// <summary>
        /// This returns nothing, unlike DevExpress, where PostEditor returns whether the value was
        /// posted.
        /// </summary>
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

        public void HideEditor()
        {
            RemoveEditor();
            if (!validating)
            {
                ApplyPendingFilter();
            }
        }

        public void UpdateCurrentRow()
        {
            PostEditor();
            GetFocusedDataRow()?.EndEdit();
        }

        internal override void SetDataSource(object dataSource)
        {
            RemoveEditor();
            pendingFilter = null;
            if (view != null)
            {
                view.ListChanged -= OnListChanged;
            }
            // Only a DataTable binds here; any other source, such as a list or a binding source,
            // leaves the view empty. DevExpress accepts those sources too.
            DataTable table = dataSource as DataTable;
            view = table == null ? null : new DataView(table);
            if (view != null)
            {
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
            // The columns are rebuilt from the table on every new data source, so captions,
            // widths, visibility and editors set earlier are dropped. DevExpress creates columns
            // automatically only when the view has none and keeps existing ones.
            Columns.Build(table);
            focusedColumn = Columns.Visible.FirstOrDefault();
            selection.Clear();
            BuildGrid();
            MoveFocus(RowCount > 0 ? 0 : GridControl.InvalidRowHandle);
            RefreshFooter();
        }

        internal int IndexOf(DataRow row)
        {
            for (int i = 0; i < RowCount; i++)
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
                ui.DefaultCellStyle.ForeColor = link?.LinkColor ?? Color.Empty;
                ui.DefaultCellStyle.Font = link != null ? new Font(grid.Font, FontStyle.Underline) : null;
            }
            RefreshFooter();
            PlaceEditor();
        }

        internal void RefreshFooter()
        {
            if (GridControl?.MainView != this)
            {
                return;
            }
            List<string> parts = new List<string>();
            // Only Sum summaries are computed, and all of them are joined in one label below the
            // grid. DevExpress also computes the other summary types and shows each one under its
            // own column.
            foreach (GridColumn column in Columns.Visible.Where(c => OptionsView.ShowFooter && c.SummaryItem.SummaryType == SummaryItemType.Sum))
            {
                decimal sum = 0;
                for (int i = 0; i < RowCount; i++)
                {
                    sum += EditValues.TryDecimal(CellValue(view[i].Row, column), out decimal number) ? number : 0;
                }
                parts.Add(column.Caption + ": " + FormatInfo.Apply(column.SummaryItem.DisplayFormat, sum));
            }
            GridControl.Footer.Text = string.Join("    ", parts);
            GridControl.Footer.Visible = parts.Count > 0;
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

        private static object ConvertText(string text, Type type)
        {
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
                return Convert.ChangeType(text.Trim(), type);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                return text;
            }
        }

        private void Commit(DataRow row, GridColumn column, object value, bool fromEditor)
        {
            BaseContainerValidateEditorEventArgs e = new BaseContainerValidateEditorEventArgs(value);
            validating = true;
            try
            {
                ValidatingEditor?.Invoke(this, e);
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
            string error = e.Valid ? null : string.IsNullOrEmpty(e.ErrorText) ? "Invalid value" : e.ErrorText;
            bool changed = !EditValues.Same(row[column.FieldName], e.Value ?? DBNull.Value);
            try
            {
                if (error == null && changed)
                {
                    row[column.FieldName] = e.Value ?? DBNull.Value;
                    row.EndEdit();
                }
            }
            catch (Exception ex) when (ex is ArgumentException || ex is FormatException || ex is InvalidCastException || ex is DataException)
            {
                error = ex.Message;
            }
            if (error != null)
            {
                GridControl.ShowError((Control)editor ?? GridControl, error);
                return;
            }
            GridControl.ShowError(GridControl, "");
            if (fromEditor)
            {
                // The row may have left the view while the handler ran: the filter set meanwhile
                // brings it back, focused, before CellValueChanged.
                RemoveEditor();
                ApplyPendingFilter();
                int index = IndexOf(row);
                if (row != focusedDataRow && index >= 0)
                {
                    MoveFocus(index);
                }
            }
            if (changed)
            {
                CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(column, e.Value));
            }
        }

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
            TextBox closing = editor;
            editor = null;
            editRow = null;
            editColumn = null;
            bool hadFocus = closing.ContainsFocus;
            GridControl.ShowError(closing, "");
            GridControl.Controls.Remove(closing);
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
            if (view != null && view.RowFilter != activeFilter)
            {
                view.RowFilter = activeFilter;
            }
        }

        private void Sync(Action change)
        {
            syncing = true;
            try
            {
                change();
            }
            finally
            {
                syncing = false;
            }
        }

        private void BuildGrid()
        {
            GridBox grid = Grid;
            if (grid == null)
            {
                return;
            }
            Sync(() =>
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
            });
        }

        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            GridBox grid = Grid;
            if (grid != null && grid.Columns.Count > 0 && grid.RowCount != RowCount)
            {
                Sync(() => grid.RowCount = RowCount);
            }
            grid?.Invalidate();
            if (editRow != null && !validating && IndexOf(editRow) < 0)
            {
                RemoveEditor();
            }
            SyncFocus();
            RefreshFooter();
            PlaceEditor();
        }

        private void SyncFocus()
        {
            int index = IndexOf(focusedDataRow);
            if (index < 0)
            {
                index = RowCount == 0 ? GridControl.InvalidRowHandle : Math.Min(Math.Max(focusedRow, 0), RowCount - 1);
            }
            if (index != focusedRow || GetDataRow(index) != focusedDataRow)
            {
                MoveFocus(index);
            }
            else
            {
                SyncCurrentCell();
            }
        }

        private void MoveFocus(int rowHandle)
        {
            focusedRow = rowHandle;
            focusedDataRow = GetDataRow(rowHandle);
            SyncCurrentCell();
            FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs());
        }

        private void SyncCurrentCell()
        {
            GridBox grid = Grid;
            if (grid == null || syncing)
            {
                return;
            }
            GridColumn column = focusedColumn != null && focusedColumn.Visible ? focusedColumn : Columns.Visible.FirstOrDefault();
            DataGridViewCell cell = column != null && focusedRow >= 0 && focusedRow < grid.RowCount && grid.Columns.Count == Columns.Count
                ? grid[column.AbsoluteIndex, focusedRow]
                : null;
            try
            {
                if (cell != grid.CurrentCell)
                {
                    Sync(() => grid.CurrentCell = cell);
                }
            }
            catch (InvalidOperationException)
            {
                // The DataGridView refuses to move its current cell while it lays itself out; the view's focus stands.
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
            Rectangle cell = row >= 0 && row < grid.RowCount && editColumn.Visible ? grid.GetCellDisplayRectangle(editColumn.AbsoluteIndex, row, false) : Rectangle.Empty;
            cell.Offset(grid.Location);
            editor.Bounds = cell;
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

        internal void OnGridKeyDown(KeyEventArgs e)
        {
            KeyDown?.Invoke(this, e);
            if (e.Handled || e.KeyData != Keys.Enter)
            {
                return;
            }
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

        internal void OnGridKeyPress(KeyPressEventArgs e)
        {
            if (char.IsControl(e.KeyChar))
            {
                return;
            }
            ShowEditor();
            if (editor != null)
            {
                editor.Text = e.KeyChar.ToString();
                editor.SelectionStart = 1;
                e.Handled = true;
            }
        }

        internal void OnGridMouseDown() => mouseDownRow = focusedRow;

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
            FocusedRowHandle = e.RowIndex;
            focusedColumn = column;
            UpdateSelection(e.RowIndex);
            RowCellClick?.Invoke(this, new RowCellClickEventArgs(e.RowIndex, column));
            if (editor != null || !CanEdit(column))
            {
                return;
            }
            if (column.IsBool)
            {
                Commit(focusedDataRow, column, !EditValues.ToBool(CellValue(focusedDataRow, column)), false);
            }
            else
            {
                ShowEditor();
                editorOpenedByClick = DateTime.Now;
            }
        }

        private void UpdateSelection(int row)
        {
            Keys modifiers = OptionsSelection.MultiSelect ? Control.ModifierKeys : Keys.None;
            if ((modifiers & Keys.Control) != 0)
            {
                if (IsValidRowHandle(mouseDownRow))
                {
                    selection.Add(GetDataRow(mouseDownRow));
                }
                if (!selection.Remove(GetDataRow(row)))
                {
                    selection.Add(GetDataRow(row));
                }
            }
            else if ((modifiers & Keys.Shift) != 0 && IsValidRowHandle(mouseDownRow))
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
            if (e.RowIndex >= 0 && column != null)
            {
                FocusedRowHandle = e.RowIndex;
                FocusedColumn = column;
                DoubleClick?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>A click in the editor right after the click that opened it is the cell's double click.</summary>
        private void OnEditorMouseDown(object sender, MouseEventArgs e)
        {
            if ((DateTime.Now - editorOpenedByClick).TotalMilliseconds <= SystemInformation.DoubleClickTime)
            {
                editorOpenedByClick = DateTime.MinValue;
                DoubleClick?.Invoke(this, EventArgs.Empty);
            }
        }

        private void OnEditorKeyDown(object sender, KeyEventArgs e)
        {
            KeyDown?.Invoke(this, e);
            if (e.Handled || (e.KeyData != Keys.Enter && e.KeyData != Keys.Escape))
            {
                return;
            }
            e.Handled = true;
            e.SuppressKeyPress = true;
            if (e.KeyData == Keys.Escape)
            {
                HideEditor();
            }
            PostEditor();
            if (editor == null)
            {
                Grid?.Focus();
                if (e.KeyData == Keys.Enter && OptionsNavigation.EnterMoveNextColumn)
                {
                    MoveNextColumn();
                }
            }
        }

        internal void OnCellValueNeeded(DataGridViewCellValueEventArgs e)
        {
            GridColumn column = ColumnAt(e.ColumnIndex);
            if (column != null && IsValidRowHandle(e.RowIndex))
            {
                e.Value = column.IsBool ? (object)EditValues.ToBool(GetRowCellValue(e.RowIndex, column)) : GetRowCellDisplayText(e.RowIndex, column);
            }
        }

        internal void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex != focusedRow && OptionsSelection.MultiSelect && selection.Contains(GetDataRow(e.RowIndex)))
            {
                e.CellStyle.BackColor = Color.LightSteelBlue;
            }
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

    /// <summary>
    /// ShowGroupPanel, ShowGroupedColumns and ShowFilterPanelMode are never read here, so no group
    /// or filter panel is drawn, unlike DevExpress, where the group panel shows by default.
    /// </summary>
    public class GridOptionsView
    {
        public bool ShowFooter { get; set; }
        public bool ShowGroupPanel { get; set; } = true;
        public bool ShowGroupedColumns { get; set; }
        public bool ColumnAutoWidth { get; set; } = true;
        public ShowFilterPanelMode ShowFilterPanelMode { get; set; }
    }

    /// <summary>
    /// Nothing reads these flags. Users can never sort, move, group or filter columns here, while
    /// in DevExpress these flags switch those features on and off.
    /// </summary>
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

    /// <summary>
    /// These arguments carry only the row handle and the column; DevExpress also gives the mouse
    /// button, the click count, the position and the cell value.
    /// </summary>
    public class RowCellClickEventArgs : EventArgs
    {
        public RowCellClickEventArgs(int rowHandle, GridColumn column)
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
    /// <summary>Only here so that the namespace the form's using names exists.</summary>
    public class GridHitInfo
    {
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public enum FilterPopupMode { Default }

    public class GridColumn
    {
        private string caption = "";
        private bool visible = true;
        private int width = 75;
        private RepositoryItem columnEdit;

        internal GridColumn(GridView view, DataColumn data, int index)
        {
            View = view;
            FieldName = data.ColumnName;
            AbsoluteIndex = index;
            Order = index;
            DataType = data.DataType;
            DataReadOnly = data.ReadOnly || data.Expression != "";
            SummaryItem = new GridColumnSummaryItem(view);
        }

        public string FieldName { get; }

        public string Caption
        {
            get => caption == "" ? FieldName : caption;
            set
            {
                caption = value ?? "";
                View.SyncColumns();
            }
        }

        public bool Visible
        {
            get => visible;
            set
            {
                if (value && !visible)
                {
                    Order = View.Columns.Max(c => c.Order) + 1;
                }
                visible = value;
                View.SyncColumns();
            }
        }

        public int VisibleIndex
        {
            get => View.Columns.Visible.ToList().IndexOf(this);
            set
            {
                if (value < 0)
                {
                    Visible = false;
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
                View.SyncColumns();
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
                View.SyncColumns();
            }
        }

        public ShowButtonModeEnum ShowButtonMode { get; set; }

        internal GridView View { get; }
        internal int AbsoluteIndex { get; }
        internal int Order { get; set; }
        internal Type DataType { get; }
        internal bool DataReadOnly { get; }
        internal bool IsBool => DataType == typeof(bool);
    }

    public class OptionsColumn
    {
        public bool AllowEdit { get; set; } = true;
    }

    public class GridColumnSummaryItem
    {
        private readonly GridView view;
        private SummaryItemType summaryType = SummaryItemType.None;

        internal GridColumnSummaryItem(GridView view)
        {
            this.view = view;
        }

        public SummaryItemType SummaryType
        {
            get => summaryType;
            set
            {
                summaryType = value;
                view.RefreshFooter();
            }
        }

        public string DisplayFormat { get; set; } = "";
    }

    /// <summary>
    /// The collection is read-only and only Build fills it, from the table's columns. In DevExpress
    /// columns can also be added or removed in code.
    /// </summary>
    public class GridColumnCollection : ReadOnlyCollection<GridColumn>
    {
        private readonly GridView view;

        internal GridColumnCollection(GridView view)
            : base(new List<GridColumn>())
        {
            this.view = view;
        }

        public GridColumn this[string fieldName] => ColumnByFieldName(fieldName);

        internal IEnumerable<GridColumn> Visible => this.Where(c => c.Visible).OrderBy(c => c.Order);

        public GridColumn ColumnByFieldName(string fieldName) =>
            this.FirstOrDefault(c => c.FieldName == fieldName) ?? this.FirstOrDefault(c => string.Equals(c.FieldName, fieldName, StringComparison.OrdinalIgnoreCase));

        internal void Build(DataTable table)
        {
            Items.Clear();
            for (int i = 0; table != null && i < table.Columns.Count; i++)
            {
                Items.Add(new GridColumn(view, table.Columns[i], i));
            }
        }
    }
}
