/*
 * Small helpers over Db: whether a bill is posted, and the database server's current time.
 * BillData reads a bill's header, parent and child goods lines and their size details into one
 * DataSet. BillData.Named runs a query through Db.Query and names the result so the DataSet can be
 * addressed by table name. Like escapes text for use in LIKE patterns.
 */
using System;
using System.Data;

namespace Torvoza.Fgs.Agent
{
    public static class Generic
    {
        // 单据是否已审核；单据不存在时为 false
        public static bool IsPosted(string table, string idField, string id) =>
            Convert.ToBoolean(Db.Scalar("SELECT Posted FROM `" + Db.Name(table) + "` WHERE `" + Db.Name(idField) + "` = @p0", id?.Trim()));

        /// <summary>
        /// Uses the database clock rather than the local one.
        /// </summary>
        public static DateTime GetServerDate() => Convert.ToDateTime(Db.Scalar("SELECT NOW()"));
    }

    // 撤组单、包装单共用的读取：表头，母件、子件及其尺码行
    internal static class BillData
    {
        internal static DataSet Select(string bill, string id)
        {
            id = (id ?? "").Trim();
            // The m join reads ModifyOperator only for UnSetPackage. For other bills it points at
            // PostUser, and its name is not selected.
            string key = bill + "ID", modify = bill == "UnSetPackage" ? "ModifyOperator" : "PostUser";
            DataSet ds = new DataSet();
            ds.Tables.Add(Named(bill, "SELECT h.*, w.Warehouse_Na, s.Supply_Abv, o.User_Name AS OperatorName"
                + (bill == "UnSetPackage" ? ", m.User_Name AS ModifyUserName" : "") + ", p.User_Name AS PostUserName FROM " + bill + " h"
                + " LEFT JOIN Warehouse w ON w.Warehouse_No = h.Warehouse_No LEFT JOIN Supply s ON s.Supply_No = h.Supply_No"
                + " LEFT JOIN Users o ON o.User_No = h.Operator LEFT JOIN Users m ON m.User_No = h." + modify
                + " LEFT JOIN Users p ON p.User_No = h.PostUser WHERE h." + key + " = @p0", id));
            // Adds four tables after the header; for SetPackage these are SetPackageParentGoods,
            // SetPackageParentDetail, SetPackageChildGoods and SetPackageChildDetail. Child lines
            // also carry ParentGoods_No.
            foreach (string kind in new[] { "Parent", "Child" })
            {
                string goods = bill + kind + "Goods", lineID = goods + "ID";
                ds.Tables.Add(Named(goods, "SELECT g." + key + ", g." + lineID + (kind == "Child" ? ", g.ParentGoods_No" : "")
                    + ", g.Goods_No, m.Goods_Name, g.Size_Class, g.Quantity, g.DpPrice, g.UnitPrice, g.Discount, g.`Explain`"
                    + " FROM " + goods + " g LEFT JOIN Goods m ON m.Goods_No = g.Goods_No WHERE g." + key + " = @p0 ORDER BY g." + lineID, id));
                // Detail rows reach the bill through their goods line, one row per line and color,
                // with sizes S1 to S6.
                ds.Tables.Add(Named(bill + kind + "Detail", "SELECT d." + lineID + ", d.ColorID, c.Color, d.Quantity, d.S1, d.S2, d.S3, d.S4, d.S5, d.S6"
                    + " FROM " + bill + kind + "Detail d JOIN " + goods + " g ON g." + lineID + " = d." + lineID
                    + " LEFT JOIN Color c ON c.ColorID = d.ColorID WHERE g." + key + " = @p0 ORDER BY d." + lineID + ", d.ColorID", id));
            }
            return ds;
        }

        internal static DataTable Named(string name, string sql, params object[] args)
        {
            // Each call opens its own connection, so the tables of one bill are read by separate
            // queries.
            DataTable table = Db.Query(sql, args);
            table.TableName = name;
            return table;
        }

        // LIKE 模式中的字面文本
        internal static string Like(string text) => (text ?? "").Trim().Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_");
    }
}
