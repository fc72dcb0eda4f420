/*
 * Reads rows of the Stock table into a DataTable named Stock whose quantity columns are int. Both
 * readers build one parameterised SELECT. Values gathers trimmed, distinct, non-blank keys from an
 * optional single value and from the first table of a DataSet. In appends those keys to the shared
 * args list and returns the matching IN clause, and Typed retypes the result. An empty key list
 * becomes IN (NULL), which matches no row, so the result is empty rather than unfiltered.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Torvoza.Fgs.Agent
{
    // 库存：当前库存；可用库存（按仓库、货号、颜色）也取当前库存：本库中没有单据预占库存，未审核单据的数量不扣减
    public static class Stock
    {
        private static readonly string[] Sizes = { "Quantity", "S1", "S2", "S3", "S4", "S5", "S6" };

        public static DataTable GetWarehouseStock(string warehouseNo, DataSet goods)
        {
            // The warehouse is @p0, so In numbers the goods parameters from @p1 on; when goods
            // gives no rows the returned table is empty.
            List<object> args = new List<object> { warehouseNo?.Trim() };
            return Typed(Db.Query("SELECT Warehouse_No, Goods_No, ColorID, " + string.Join(", ", Sizes) + " FROM Stock WHERE Warehouse_No = @p0"
                + " AND Goods_No " + In(args, Values(goods, "Goods_No", null)) + " ORDER BY Goods_No, ColorID", args.ToArray()));
        }

        // 仓库为空时取 warehouses 所列仓库，再空则取用户可用的全部仓库；货品为 goodsNo 及 goods 所列货品
        public static DataTable GetUsableStock(string userID, string warehouseNo, DataSet warehouses, string goodsNo, DataSet goods, string s1, string s2, string s3)
        {
            // userID stays at @p0 even when warehouses are listed, because the UserWarehouse
            // subquery refers to @p0; In numbers every later parameter after it.
            List<object> args = new List<object> { userID ?? "" };
            // A non-blank warehouseNo wins, and the warehouses DataSet is then ignored.
            List<string> list = Values(string.IsNullOrWhiteSpace(warehouseNo) ? warehouses : null, "Warehouse_No", warehouseNo);
            string inWarehouse = list.Count == 0 ? "IN (SELECT Warehouse_No FROM UserWarehouse WHERE User_No = @p0)" : In(args, list);
            string inGoods = In(args, Values(goods, "Goods_No", goodsNo));
            return Typed(Db.Query("SELECT Warehouse_No, Goods_No, ColorID, " + string.Join(", ", Sizes)
                + " FROM Stock WHERE Warehouse_No " + inWarehouse + " AND Goods_No " + inGoods + " ORDER BY Warehouse_No, Goods_No, ColorID", args.ToArray()));
        }

        public static DataSet GetUsableStock(string userID, string warehouseNo, string goodsNo, DataSet goods, string s1, string s2)
        {
            DataSet ds = new DataSet();
            ds.Tables.Add(GetUsableStock(userID, warehouseNo, null, goodsNo, goods, s1, s2, null));
            return ds;
        }

        // first 与 ds 首表某列的不重复非空值
        private static List<string> Values(DataSet ds, string column, string first)
        {
            List<string> values = new List<string> { (first ?? "").Trim() };
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Columns.Contains(column))
            {
                // Only current rows are read, so rows deleted in the DataSet are skipped.
                values.AddRange(ds.Tables[0].Select("", "", DataViewRowState.CurrentRows).Select(r => r[column].ToString().Trim()));
            }
            return values.Where(v => v != "").Distinct().ToList();
        }

        private static string In(List<object> args, List<string> values)
        {
            if (values.Count == 0)
            {
                return "IN (NULL)";
            }
            args.AddRange(values);
            // The names follow the slots just added: with args [user, W1] and values [G1, G2],
            // Count becomes 4 and the clause is IN (@p2, @p3).
            return "IN (" + string.Join(", ", values.Select((v, i) => "@p" + (args.Count - values.Count + i))) + ")";
        }

        // 数量列统一为 int，表名 Stock
        private static DataTable Typed(DataTable source)
        {
            // Clone copies the schema without rows. A column's DataType can only be changed while
            // the table holds no data, so the rows are imported afterwards.
            DataTable table = source.Clone();
            table.TableName = "Stock";
            foreach (string column in Sizes)
            {
                table.Columns[column].DataType = typeof(int);
            }
            foreach (DataRow row in source.Rows)
            {
                table.ImportRow(row);
            }
            return table;
        }
    }
}
