/*
 * Reads goods master data, goods colors, size classes and plan prices, each looked up by trimmed
 * key. Select builds its column list only from a fixed set of Goods columns.
 */
using System;
using System.Data;
using System.Linq;

namespace Torvoza.Fgs.Agent
{
    // 货品资料
    public static class Goods
    {
        private static readonly string[] Columns = { "Goods_No", "Goods_Name", "ZhuJiMa", "Size_Class", "DpPrice", "WholeSalePrice" };

        // 按货号取货品；fields 为逗号分隔的 Goods 字段（空为全部）；不支持附加条件
        public static DataTable Select(string goodsNo, string condition, string fields)
        {
            if (!string.IsNullOrWhiteSpace(condition))
            {
                throw new NotSupportedException("Goods.Select takes no condition.");
            }
            // Empty fields selects every listed column. Otherwise names are split on commas,
            // trimmed and blank ones dropped, so " Goods_No, DpPrice " gives SELECT Goods_No,
            // DpPrice.
            string[] list = string.IsNullOrWhiteSpace(fields) ? Columns : fields.Split(',').Select(f => f.Trim()).Where(f => f != "").ToArray();
            // Any name outside Columns, compared case-sensitively, throws, so only known names
            // reach the SQL text.
            string bad = list.FirstOrDefault(f => !Columns.Contains(f));
            if (bad != null)
            {
                throw new ArgumentException("Unknown goods field: " + bad);
            }
            return BillData.Named("Goods", "SELECT " + string.Join(", ", list) + " FROM Goods WHERE Goods_No = @p0", goodsNo?.Trim());
        }

        // 货号或助记码以 text 开头的货品
        public static DataTable Search(string text) => BillData.Named("Goods", "SELECT Goods_No, Goods_Name, ZhuJiMa, Size_Class, DpPrice FROM Goods"
            + " WHERE Goods_No LIKE @p0 OR ZhuJiMa LIKE @p0 ORDER BY Goods_No", BillData.Like(text) + "%");

        /// <summary>
        /// Colors of a goods item in ColorID order, with their names from Color. Colors without a
        /// Color row are dropped by the inner join.
        /// </summary>
        public static DataTable GetColors(string goodsNo) => Db.Query("SELECT gc.ColorID, c.Color FROM GoodsColor gc JOIN Color c ON c.ColorID = gc.ColorID"
            + " WHERE gc.Goods_No = @p0 ORDER BY gc.ColorID", goodsNo?.Trim());

        /// <summary>
        /// Size names of a size class in SizeIndex order; SizeDetailForm maps each SizeIndex to its
        /// S column.
        /// </summary>
        public static DataTable GetSizes(string sizeClass) =>
            Db.Query("SELECT SizeIndex, Size_Name FROM SizeClass WHERE Size_Class = @p0 ORDER BY SizeIndex", sizeClass?.Trim());
    }

    // 生产计划：加工价、辅料价
    public static class Plan
    {
        public static DataTable SelectPlanByGoodsNo(string goodsNo) =>
            Db.Query("SELECT Goods_No, MachiningPrice, MaterialPrice FROM `Plan` WHERE Goods_No = @p0", goodsNo?.Trim());
    }
}
