/*
 * A dialog for entering one goods line's quantities as a grid with a row per color and a column
 * per size, plus an optional read-only panel of usable stock. The constructor builds the
 * Quantities table from the given rows and wires the grid, whose DataBindingComplete handler sets
 * the captions and decides which cells are editable. Every cell change, every paste and the OK
 * button recompute each row's Quantity from its size columns. UsableStockTable, IsWarehouse and
 * AllowPaste must be set before the form is shown, since OnLoad and OnKeyDown read them.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Torvoza.Core;

namespace Torvoza.Controls
{
    /// <summary>
    /// 一个货品行的尺码数量：一行一个颜色，一列一个尺码；可附带可用库存
    /// </summary>
    public class SizeDetailForm : Form
    {
        private readonly DataGridView _grid = new DataGridView();
        private readonly DataGridView _stockGrid = new DataGridView();
        /// <summary>
        /// Number of size columns S1..Sn, taken from the row count of sizes.
        /// </summary>
        private readonly int _sizeCount;
        private readonly bool _readOnly;

        public SizeDetailForm(string goodsNo, DataTable sizes, DataRow[] sizeRows, bool readOnly)
        {
            Text = "尺码明细 " + goodsNo;
            Width = 640;
            Height = 360;
            StartPosition = FormStartPosition.CenterParent;
            // Lets the form see Ctrl+V in OnKeyDown before the focused grid does.
            KeyPreview = true;
            _readOnly = readOnly;
            _sizeCount = sizes.Rows.Count;
            Quantities = new DataTable("Quantities");
            Quantities.Columns.Add("ColorID", typeof(string));
            Quantities.Columns.Add("Color", typeof(string));
            for (int i = 1; i <= _sizeCount; i++)
            {
                Quantities.Columns.Add("S" + i, typeof(int));
            }
            Quantities.Columns.Add("Quantity", typeof(int));
            // Copies matching columns from each source row, and any column the source rows lack
            // starts as 0, so a source without S4 gives S4 = 0.
            foreach (DataRow drSize in sizeRows)
            {
                DataRow dr = Quantities.NewRow();
                foreach (DataColumn column in Quantities.Columns)
                {
                    dr[column] = drSize.Table.Columns.Contains(column.ColumnName) ? drSize[column.ColumnName] : 0;
                }
                Quantities.Rows.Add(dr);
            }

            _grid.Dock = DockStyle.Fill;
            _grid.AllowUserToAddRows = false;
            _grid.AllowUserToDeleteRows = false;
            _grid.DataSource = Quantities;
            _grid.DataBindingComplete += delegate
            {
                _grid.Columns["ColorID"].Visible = false;
                _grid.Columns["Color"].HeaderText = "颜色";
                _grid.Columns["Quantity"].HeaderText = "数量";
                foreach (DataRow drSizeName in sizes.Rows)
                {
                    // Size headers follow SizeIndex, so a size with SizeIndex 3 and name L
                    // captions column S3. An index with no matching column is skipped.
                    DataGridViewColumn column = _grid.Columns["S" + ConvertService.ConvertToInt(drSizeName["SizeIndex"])];
                    if (column != null)
                    {
                        column.HeaderText = ConvertService.ConvertToString(drSizeName["Size_Name"]);
                    }
                }
                foreach (DataGridViewColumn column in _grid.Columns)
                {
                    // Only the size columns, whose names begin with S, can be edited, and none of
                    // them when the form is read-only. Quantity is computed, never typed.
                    column.ReadOnly = _readOnly || !column.Name.StartsWith("S");
                }
            };
            // Keeps Quantity in step with each edited cell.
            _grid.CellValueChanged += delegate { SumQuantities(); };
            _stockGrid.Dock = DockStyle.Bottom;
            _stockGrid.Height = 120;
            _stockGrid.ReadOnly = true;
            _stockGrid.AllowUserToAddRows = false;
            _stockGrid.Visible = false;

            FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, FlowDirection = FlowDirection.RightToLeft };
            Button btnCancel = new Button { Text = readOnly ? "关闭" : "取消", DialogResult = DialogResult.Cancel };
            Button btnOK = new Button { Text = "确定", Visible = !readOnly };
            btnOK.Click += delegate
            {
                // Commits the cell still being edited so its value is in Quantities before the
                // totals are recomputed and the form closes with OK.
                _grid.EndEdit();
                SumQuantities();
                DialogResult = DialogResult.OK;
            };
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOK);
            Controls.Add(_grid);
            Controls.Add(_stockGrid);
            Controls.Add(buttons);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        /// <summary>
        /// 录入的数量：ColorID、Color、S1..Sn、Quantity
        /// </summary>
        public DataTable Quantities { get; private set; }

        /// <summary>
        /// 可用库存按仓库分行显示，否则按颜色合计
        /// </summary>
        public bool IsWarehouse { get; set; }

        /// <summary>
        /// Rows of usable stock read in OnLoad: ColorID, S1..Sn, and Warehouse_No when IsWarehouse
        /// is set. Any size column it lacks counts as 0.
        /// </summary>
        public DataTable UsableStockTable { get; set; }

        /// <summary>
        /// 允许 Ctrl+V 粘贴以制表符分隔的数量
        /// </summary>
        public bool AllowPaste { get; set; }

        /// <summary>
        /// Recomputes each row's Quantity as the sum of its size columns, treating empty cells as
        /// 0, so S1 = 2, S2 = 3 and an empty S3 give 5. Only totals that differ are written.
        /// </summary>
        private void SumQuantities()
        {
            foreach (DataRow dr in Quantities.Rows)
            {
                int sum = 0;
                for (int i = 1; i <= _sizeCount; i++)
                {
                    sum += ConvertService.ConvertToInt(dr["S" + i]);
                }
                if (ConvertService.ConvertToInt(dr["Quantity"]) != sum)
                {
                    dr["Quantity"] = sum;
                }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Without stock data the lower grid stays hidden.
            if (UsableStockTable == null)
            {
                return;
            }
            DataTable stock = new DataTable("UsableStock");
            stock.Columns.Add("仓库");
            stock.Columns.Add("颜色");
            for (int i = 1; i <= _sizeCount; i++)
            {
                // Stock size columns take the size names from the quantity grid's headers when
                // that column exists, else the plain S name.
                stock.Columns.Add(_grid.Columns.Contains("S" + i) ? _grid.Columns["S" + i].HeaderText : "S" + i, typeof(int));
            }
            // Rows are grouped by color, and also by warehouse when IsWarehouse is set. With it
            // off the warehouse key is empty, so color 01 with S1 = 4 in one warehouse and 6 in
            // another becomes one row with S1 = 10.
            foreach (var group in UsableStockTable.Select().GroupBy(dr => new
            {
                Warehouse = IsWarehouse ? ConvertService.ConvertToString(dr["Warehouse_No"]).Trim() : "",
                ColorID = ConvertService.ConvertToString(dr["ColorID"]).Trim()
            }))
            {
                // The color name comes from the matching Quantities row and falls back to the
                // ColorID when the goods line has no such color.
                DataRow drColor = Quantities.Select().FirstOrDefault(dr => ConvertService.ConvertToString(dr["ColorID"]).Trim() == group.Key.ColorID);
                DataRow drStock = stock.NewRow();
                drStock[0] = group.Key.Warehouse;
                drStock[1] = drColor == null ? group.Key.ColorID : drColor["Color"];
                for (int i = 1; i <= _sizeCount; i++)
                {
                    drStock[i + 1] = group.Sum(dr => dr.Table.Columns.Contains("S" + i) ? ConvertService.ConvertToInt(dr["S" + i]) : 0);
                }
                stock.Rows.Add(drStock);
            }
            _stockGrid.DataSource = stock;
            _stockGrid.Visible = true;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Pasting needs AllowPaste, an editable form, a current cell and text on the
            // clipboard; otherwise the key is left to the grid.
            if (e.Control && e.KeyCode == Keys.V && AllowPaste && !_readOnly && _grid.CurrentCell != null && Clipboard.ContainsText())
            {
                // Lines fill rows downward and tab-separated values fill columns rightward from
                // the current cell. Pasting 1 tab 2, then 3 tab 4, at S2 of the first row sets S2
                // = 1 and S3 = 2 there, and S2 = 3 and S3 = 4 in the next row. Empty lines are
                // dropped, and values past the last row or column are ignored.
                string[] lines = Clipboard.GetText().Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                for (int row = 0; row < lines.Length && _grid.CurrentCell.RowIndex + row < Quantities.Rows.Count; row++)
                {
                    string[] cells = lines[row].Split('\t');
                    for (int cell = 0; cell < cells.Length; cell++)
                    {
                        if (_grid.CurrentCell.ColumnIndex + cell >= _grid.Columns.Count)
                        {
                            break;
                        }
                        DataGridViewColumn column = _grid.Columns[_grid.CurrentCell.ColumnIndex + cell];
                        int quantity;
                        // Values that land on read-only columns, or that do not parse as whole
                        // numbers, are skipped and leave the cell unchanged.
                        if (!column.ReadOnly && int.TryParse(cells[cell].Trim(), out quantity))
                        {
                            Quantities.Rows[_grid.CurrentCell.RowIndex + row][column.Name] = quantity;
                        }
                    }
                }
                SumQuantities();
                // Stops further handling of the key once the paste has been applied and summed.
                e.Handled = true;
            }
        }
    }
}
