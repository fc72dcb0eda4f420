/*
 * Builds and runs the unpack-bill list query from a filter DataSet, in the Query(DataSet) shape
 * that BillListController calls by reflection. Each filter row that has a non-blank value and an
 * allowed field becomes one AND-ed WHERE clause bound to one positional parameter. The __UserNo
 * pseudo-field limits rows to that user's warehouses. Bill headers are joined to warehouse,
 * supplier and user names and to per-bill goods totals, and the result is ordered by bill ID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Torvoza.Fgs.Agent;

namespace Torvoza.Fgs.DAL
{
    /// <summary>
    /// 撤组单列表查询：filter.Tables[0] 每行一个条件（FieldName, FieldValue, Operator）
    /// </summary>
    public class UnSetPackageFind
    {
        /// <summary>
        /// Only these names are ever joined into the SQL text; FieldName rows with any other name
        /// are skipped.
        /// </summary>
        private static readonly string[] Fields = { "UnSetPackageID", "UnPack_Date", "Manual_ID", "SetPackageID", "Warehouse_No", "Supply_No", "Posted" };
        private static readonly string[] Operators = { "=", "like", ">=", "<=" };

        public DataTable Query(DataSet filter)
        {
            List<string> where = new List<string>();
            List<object> args = new List<object>();
            DataTable conditions = filter != null && filter.Tables.Count > 0 ? filter.Tables[0] : new DataTable();
            foreach (DataRow row in conditions.Rows)
            {
                string field = Convert.ToString(row["FieldName"]).Trim();
                string value = Convert.ToString(row["FieldValue"]).Trim();
                string op = conditions.Columns.Contains("Operator") ? Convert.ToString(row["Operator"]).Trim().ToLowerInvariant() : "";
                // && binds tighter than ||, so a row is skipped when its value is blank, or when
                // its field is neither __UserNo nor in Fields.
                if (value == "" || field != "__UserNo" && !Fields.Contains(field))
                {
                    continue;
                }
                // A blank Operator means =; any text outside Operators throws.
                if (!Operators.Contains(op = op == "" ? "=" : op))
                {
                    throw new ArgumentException("Unknown filter operator: " + op);
                }
                // Each kept row adds exactly one argument, so args.Count names the next parameter:
                // @p0 first, then @p1, and so on.
                string p = "@p" + args.Count;
                if (field == "__UserNo")
                {
                    where.Add("h.Warehouse_No IN (SELECT Warehouse_No FROM UserWarehouse WHERE User_No = " + p + ")");
                    args.Add(value);
                    continue;
                }
                where.Add("h." + field + (op == "like" ? " LIKE CONCAT('%', " + p + ", '%')" : " " + op + " " + p));
                DateTime date;
                if (op == "like")
                {
                    // Backslash is doubled first, so the backslashes added before % and _ are not
                    // escaped a second time.
                    args.Add(value.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_"));
                }
                else if (field == "UnPack_Date" && DateTime.TryParse(value, out date))
                {
                    // A date that does not parse falls through to the final else and is passed as
                    // text.
                    args.Add(date.Date);
                }
                else if (field == "Posted")
                {
                    // Only 1 or true, in any case, counts as posted; every other text filters for
                    // 0.
                    args.Add(value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase) ? 1 : 0);
                }
                else
                {
                    args.Add(value);
                }
            }
            // Grouping the goods lines per bill keeps one row per header. IFNULL shows 0 totals
            // for bills with no lines, and shows the stored user code when no Users row matches
            // it.
            string sql = "SELECT h.UnSetPackageID AS 单号, h.UnPack_Date AS 日期, h.Manual_ID AS 手工单号, h.SetPackageID AS 包装单号,"
                + " h.Warehouse_No AS 仓库编号, w.Warehouse_Na AS 仓库名称, h.Supply_No AS 供应商编号, s.Supply_Abv AS 供应商简称,"
                + " CAST(IFNULL(g.Quantity, 0) AS SIGNED) AS 数量, IFNULL(g.Amount, 0) AS 采购额, IFNULL(g.DpAmount, 0) AS 吊牌额,"
                + " h.Remark AS 备注, h.Posted AS 审核, IFNULL(p.User_Name, h.PostUser) AS 审核人, h.PostedDate AS 审核日期,"
                + " IFNULL(o.User_Name, h.Operator) AS 操作员, h.Input_Date AS 录入日期"
                + " FROM UnSetPackage h LEFT JOIN Warehouse w ON w.Warehouse_No = h.Warehouse_No LEFT JOIN Supply s ON s.Supply_No = h.Supply_No"
                + " LEFT JOIN (SELECT UnSetPackageID, SUM(Quantity) AS Quantity, SUM(UnitPrice * Quantity) AS Amount, SUM(DpPrice * Quantity) AS DpAmount"
                + " FROM UnSetPackageParentGoods GROUP BY UnSetPackageID) g ON g.UnSetPackageID = h.UnSetPackageID"
                + " LEFT JOIN Users p ON p.User_No = h.PostUser LEFT JOIN Users o ON o.User_No = h.Operator"
                + (where.Count > 0 ? " WHERE " + string.Join(" AND ", where) : "") + " ORDER BY h.UnSetPackageID";
            DataTable table = Db.Query(sql, args.ToArray());
            table.TableName = "UnSetPackage";
            return table;
        }
    }
}
