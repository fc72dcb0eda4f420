/*
 * Saves, deletes and posts unpacking bills together with their parent and child goods lines and
 * the size detail rows of those lines, each inside one Db.InTransaction transaction. Lock reads
 * the header's Posted flag with FOR UPDATE first, so a posted bill is not changed and two edits of
 * one bill wait for each other. Save writes the header, then inserts all lines again through
 * InsertLines, which builds each line ID from the bill ID. DeleteLines and the detail clean-up
 * find detail rows by the first 11 characters of the line ID, which is the length of a bill ID.
 * Post moves stock through MoveStock, which upserts grouped quantities into Stock.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;

namespace Torvoza.Fgs.Agent
{
    // 组合商品拆分单（撤组单）
    public static class UnSetPackage
    {
        private static readonly string[] Sizes = { "Quantity", "S1", "S2", "S3", "S4", "S5", "S6" };
        /// <summary>
        /// These are the goods-line columns written after each line's key columns; Sizes lists the
        /// quantity columns of the detail rows.
        /// </summary>
        private static readonly string[] Goods = { "Goods_No", "Size_Class", "Quantity", "DpPrice", "UnitPrice", "Discount", "Explain" };

        public static DataSet SelectByID(string id) => BillData.Select("UnSetPackage", id);

        // 新单取单号 UP + yyMMdd + 3 位流水；明细全部重写，明细单号 = 单号 + 行号后 4 位
        public static string Save(DataSet ds, bool isModify, string billID, string userID)
        {
            // Falls back to the first table when no table is named UnSetPackage.
            DataTable main = ds.Tables["UnSetPackage"] ?? ds.Tables[0];
            if (main.Rows.Count == 0 || main.Rows[0].RowState == DataRowState.Deleted)
            {
                throw new Exception("单据没有表头数据！");
            }
            DataRow h = main.Rows[0];
            object date = Value(h, "UnPack_Date");
            // Only the date part of a DateTime is stored, and a null date becomes CURDATE() in
            // SQL. Slots @p0 to @p6 serve both the UPDATE and the INSERT, and slot 7 receives the
            // bill ID once it is known.
            object[] args = { date is DateTime ? ((DateTime)date).Date : date, Value(h, "Manual_ID"), Value(h, "SetPackageID"),
                Value(h, "Warehouse_No"), Value(h, "Supply_No"), Value(h, "Remark"), userID, null };
            return Db.InTransaction(tx =>
            {
                string id = (billID ?? "").Trim();
                if (isModify)
                {
                    // Throws when the bill is missing or already posted, before any row is
                    // changed.
                    Lock(tx, id, true);
                    args[7] = id;
                    tx.Execute("UPDATE UnSetPackage SET UnPack_Date = IFNULL(@p0, CURDATE()), Manual_ID = @p1, SetPackageID = @p2, Warehouse_No = @p3,"
                        + " Supply_No = @p4, Remark = @p5, ModifyOperator = @p6, ModifyDate = NOW() WHERE UnSetPackageID = @p7", args);
                    // The old lines are removed first, because every line is inserted again from
                    // the DataSet below.
                    DeleteLines(tx, id);
                }
                else
                {
                    // The date prefix comes from the database clock, not from the client's clock.
                    string prefix = "UP" + Convert.ToDateTime(tx.Scalar("SELECT NOW()")).ToString("yyMMdd", CultureInfo.InvariantCulture);
                    // FOR UPDATE holds the matching rows until the transaction ends. Substring(8)
                    // skips the 8-character prefix: for a last ID ending in 007 it yields 007, so
                    // the new ID ends in 008. When there is no last ID, or its tail can't be
                    // parsed, numbering starts at 001.
                    object last = tx.Scalar("SELECT MAX(UnSetPackageID) FROM UnSetPackage WHERE UnSetPackageID LIKE @p0 FOR UPDATE", prefix + "%");
                    int number = 0;
                    if (last != null)
                    {
                        int.TryParse(last.ToString().Substring(8), out number);
                    }
                    // Three digits allow 999 bills per prefix; the 1000th throws, which rolls the
                    // transaction back.
                    if (++number > 999)
                    {
                        throw new Exception("当日单号已用完！");
                    }
                    args[7] = id = prefix + number.ToString("000", CultureInfo.InvariantCulture);
                    tx.Execute("INSERT INTO UnSetPackage (UnPack_Date, Manual_ID, SetPackageID, Warehouse_No, Supply_No, Remark, Operator, UnSetPackageID,"
                        + " Posted, Input_Date) VALUES (IFNULL(@p0, CURDATE()), @p1, @p2, @p3, @p4, @p5, @p6, @p7, 0, NOW())", args);
                }
                foreach (string kind in new[] { "Parent", "Child" })
                {
                    string lineID = "UnSetPackage" + kind + "GoodsID";
                    // Child lines also carry ParentGoods_No.
                    string[] head = kind == "Child" ? new[] { "UnSetPackageID", lineID, "ParentGoods_No" } : new[] { "UnSetPackageID", lineID };
                    // Goods lines receive the bill ID in UnSetPackageID, and both goods and detail
                    // rows get their line ID rebuilt from it.
                    InsertLines(tx, ds.Tables["UnSetPackage" + kind + "Goods"], lineID, head.Concat(Goods).ToArray(), id);
                    InsertLines(tx, ds.Tables["UnSetPackage" + kind + "Detail"], lineID, new[] { lineID, "ColorID" }.Concat(Sizes).ToArray(), id);
                    // 尺码行只保存仍有货品行的
                    tx.Execute("DELETE d FROM UnSetPackage" + kind + "Detail d LEFT JOIN UnSetPackage" + kind + "Goods g ON g." + lineID + " = d." + lineID
                        + " WHERE LEFT(d." + lineID + ", 11) = @p0 AND g." + lineID + " IS NULL", id);
                }
                return id;
            });
        }

        // 来源包装单已被另一张已审核的撤组单拆分时返回那张单的单号，否则 ""
        public static string GetTransferredBillID(string billID) => Convert.ToString(Db.Scalar("SELECT o.UnSetPackageID FROM UnSetPackage h"
            + " JOIN UnSetPackage o ON o.SetPackageID = h.SetPackageID AND o.UnSetPackageID <> h.UnSetPackageID AND o.Posted = 1"
            + " WHERE h.UnSetPackageID = @p0 AND h.SetPackageID <> '' ORDER BY o.UnSetPackageID LIMIT 1", billID?.Trim()));

        public static void DeleteByID(string id, string userID)
        {
            id = (id ?? "").Trim();
            Db.InTransaction(tx =>
            {
                // A missing bill is skipped without error, but a posted one still throws.
                if (Lock(tx, id, false))
                {
                    DeleteLines(tx, id);
                    tx.Execute("DELETE FROM UnSetPackage WHERE UnSetPackageID = @p0", id);
                }
            });
        }

        // 审核：母件从单据仓库出库，子件入库，并标记已审核
        public static void Post(string id, string userID)
        {
            id = (id ?? "").Trim();
            Db.InTransaction(tx =>
            {
                // Locking first makes a second post of the same bill throw, since this transaction
                // sets Posted to 1 at its end.
                Lock(tx, id, true);
                // Parent quantities are subtracted from the bill's warehouse, and child quantities
                // are added to it.
                MoveStock(tx, "Parent", id, -1);
                MoveStock(tx, "Child", id, 1);
                tx.Execute("UPDATE UnSetPackage SET Posted = 1, PostUser = @p1, PostedDate = NOW() WHERE UnSetPackageID = @p0", id, userID);
            });
        }

        // 锁定单据，已审核时抛出；返回单据是否存在（mustExist 时不存在也抛出）
        private static bool Lock(Tx tx, string id, bool mustExist)
        {
            object posted = tx.Scalar("SELECT Posted FROM UnSetPackage WHERE UnSetPackageID = @p0 FOR UPDATE", id);
            if (posted == null && mustExist)
            {
                throw new Exception("单据 " + id + " 不存在！");
            }
            if (posted != null && Convert.ToBoolean(posted))
            {
                throw new Exception("单据 " + id + " 已审核，不能修改、删除或再审核！");
            }
            return posted != null;
        }

        private static void DeleteLines(Tx tx, string id)
        {
            foreach (string kind in new[] { "Parent", "Child" })
            {
                // Detail rows are matched by the first 11 characters of their line ID, which is
                // the bill ID, because every line ID starts with it.
                tx.Execute("DELETE FROM UnSetPackage" + kind + "Detail WHERE LEFT(UnSetPackage" + kind + "GoodsID, 11) = @p0", id);
                tx.Execute("DELETE FROM UnSetPackage" + kind + "Goods WHERE UnSetPackageID = @p0", id);
            }
        }

        private static void InsertLines(Tx tx, DataTable table, string idField, string[] columns, string id)
        {
            if (table == null)
            {
                return;
            }
            // Parameters are numbered by column position, so values[i] below binds to columns[i].
            string sql = "INSERT INTO " + table.TableName + " (`" + string.Join("`, `", columns) + "`) VALUES ("
                + string.Join(", ", columns.Select((c, i) => "@p" + i)) + ")";
            // Rows deleted in the DataSet are not written.
            foreach (DataRow row in table.Select("", "", DataViewRowState.CurrentRows))
            {
                object[] values = columns.Select(c => Value(row, c)).ToArray();
                for (int i = 0; i < columns.Length; i++)
                {
                    if (columns[i] == "UnSetPackageID")
                    {
                        values[i] = id;
                    }
                    else if (columns[i] == idField)
                    {
                        string lineNo = Convert.ToString(values[i]).Trim();
                        values[i] = id + (lineNo.Length > 4 ? lineNo.Substring(lineNo.Length - 4) : lineNo.PadLeft(4, '0'));
                    }
                    else if (values[i] == null && (columns[i] == "Quantity" || columns[i].Length == 2 && columns[i][0] == 'S'))
                    {
                        values[i] = 0;
                    }
                }
                tx.Execute(sql, values);
            }
        }

        private static void MoveStock(Tx tx, string kind, string id, int sign)
        {
            string goods = "UnSetPackage" + kind + "Goods", lineID = goods + "ID";
            // The sign is passed as @p1: detail S1 values of 2 and 3, summed with sign -1, give
            // -5.
            string sums = string.Join(", ", Sizes.Select(c => "@p1 * SUM(d." + c + ") AS " + c));
            string update = string.Join(", ", Sizes.Select(c => c + " = Stock." + c + " + VALUES(" + c + ")"));
            // When a grouped row collides with an existing Stock key, ON DUPLICATE KEY UPDATE adds
            // its quantities to that row. Otherwise the row is inserted, so parent goods not yet
            // in stock get a row with negative quantities.
            tx.Execute("INSERT INTO Stock (Warehouse_No, Goods_No, ColorID, " + string.Join(", ", Sizes) + ") SELECT * FROM (SELECT h.Warehouse_No, g.Goods_No, d.ColorID, " + sums
                + " FROM UnSetPackage h JOIN " + goods + " g ON g.UnSetPackageID = h.UnSetPackageID JOIN UnSetPackage" + kind + "Detail d ON d." + lineID + " = g." + lineID
                + " WHERE h.UnSetPackageID = @p0 GROUP BY h.Warehouse_No, g.Goods_No, d.ColorID) x ON DUPLICATE KEY UPDATE " + update, id, sign);
        }

        /// <summary>
        /// Gives null for a column the table lacks and for a DBNull value, so optional columns read
        /// as null.
        /// </summary>
        private static object Value(DataRow row, string column) =>
            row.Table.Columns.Contains(column) && row[column] != DBNull.Value ? row[column] : null;
    }
}
