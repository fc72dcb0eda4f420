/*
 * Read-only queries over set-package bills: a filtered list of posted bills with their total
 * parent quantity, and a full bill through BillData.Select.
 */
using System.Data;

namespace Torvoza.Fgs.Agent
{
    // 组合商品包装单（只读）
    public static class SetPackage
    {
        // 已审核的包装单；仓库、单号为空时不按其过滤
        public static DataSet GetSetPackageList(string warehouseNo, string setPackageID)
        {
            DataSet ds = new DataSet();
            // Each filter is skipped when its argument is blank, since '' makes @p0 = '' true.
            // Quantity sums the bill's parent goods lines and is 0 when it has none.
            ds.Tables.Add(BillData.Named("SetPackage", "SELECT h.SetPackageID, h.Warehouse_No, w.Warehouse_Na, h.Supply_No, s.Supply_Abv, h.Pack_Date, h.Manual_ID, h.Posted,"
                + " CAST(IFNULL((SELECT SUM(g.Quantity) FROM SetPackageParentGoods g WHERE g.SetPackageID = h.SetPackageID), 0) AS SIGNED) AS Quantity, h.Remark"
                + " FROM SetPackage h LEFT JOIN Warehouse w ON w.Warehouse_No = h.Warehouse_No LEFT JOIN Supply s ON s.Supply_No = h.Supply_No"
                + " WHERE h.Posted = 1 AND (@p0 = '' OR h.Warehouse_No = @p0) AND (@p1 = '' OR h.SetPackageID = @p1) ORDER BY h.SetPackageID",
                (warehouseNo ?? "").Trim(), (setPackageID ?? "").Trim()));
            return ds;
        }

        /// <summary>
        /// Unlike the list, this does not filter on Posted, so it also returns bills that are not
        /// yet posted.
        /// </summary>
        public static DataSet SelectByID(string id) => BillData.Select("SetPackage", id);
    }
}
