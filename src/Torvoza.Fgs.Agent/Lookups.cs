/*
 * Lookups over Db for options, rights, language text, grid layouts, required fields, warehouses
 * and suppliers, plus the operation log insert. Each call opens its own connection.
 * OperateLog.Record is the only method that writes, and it runs in its own transaction. Missing
 * rows give an empty string, false, null or an empty list, depending on the method.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Torvoza.Fgs.Agent
{
    // 系统参数、仓库参数；没有时为 ""
    public static class Options
    {
        /// <summary>
        /// Convert.ToString turns the null from a missing option into an empty string.
        /// </summary>
        public static string GetSystemOption(string id) =>
            Convert.ToString(Db.Scalar("SELECT OptionValue FROM SystemOption WHERE OptionID = @p0", id));

        public static string GetWarehouseOption(string warehouseNo, string id) =>
            Convert.ToString(Db.Scalar("SELECT OptionValue FROM WarehouseOption WHERE Warehouse_No = @p0 AND OptionID = @p1", warehouseNo?.Trim(), id));
    }

    public static class Rights
    {
        // 用户在模块中可用的工具栏项目（New, Edit ...）
        public static List<string> GetModuleItems(string userID, string moduleID) =>
            Strings(Db.Query("SELECT ItemName FROM ModuleRight WHERE User_No = @p0 AND ModuleID = @p1 ORDER BY ItemName", userID, moduleID));

        /// <summary>
        /// Any matching row grants the right; no row gives null and so false.
        /// </summary>
        public static bool HasRight(string userID, string rightName) =>
            Db.Scalar("SELECT 1 FROM UserRight WHERE User_No = @p0 AND RightName = @p1", userID, rightName) != null;

        /// <summary>
        /// A missing UserWarehouse row gives null, which converts to false.
        /// </summary>
        public static bool CanEditWarehouse(string userID, string warehouseNo) =>
            Convert.ToBoolean(Db.Scalar("SELECT CanEdit FROM UserWarehouse WHERE User_No = @p0 AND Warehouse_No = @p1", userID, warehouseNo?.Trim()));

        /// <summary>
        /// Reads the first column of each row as a string, with DBNull becoming an empty string.
        /// </summary>
        internal static List<string> Strings(DataTable table) => table.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[0])).ToList();
    }

    public static class Language
    {
        // 模块的语言文本；没有时为 null
        public static string Get(string moduleID, string key) =>
            (string)Db.Scalar("SELECT TextValue FROM LanguageText WHERE ModuleID = @p0 AND TextKey = @p1", moduleID, key);
    }

    public static class Layout
    {
        // 用户保存的表格布局：FieldName, VisibleIndex, Width, Visible
        public static DataTable Get(string formName, string userID, string viewName) =>
            Db.Query("SELECT FieldName, VisibleIndex, Width, Visible FROM GridLayout WHERE FormName = @p0 AND User_No = @p1 AND ViewName = @p2"
                + " ORDER BY VisibleIndex, FieldName", formName, userID, viewName);
    }

    public static class RequiredFields
    {
        public static List<string> Get(string tableName) =>
            Rights.Strings(Db.Query("SELECT FieldName FROM RequiredField WHERE TableName = @p0 ORDER BY FieldName", tableName));
    }

    public static class OperateLog
    {
        public static void Record(short logType, string userID, string fileName, string moduleName, string operation, string billID, string remark)
        {
            Db.Execute("INSERT INTO OperateLog (User_No, LogTime, LogType, FileName, ModuleName, Operation, BillID, Remark)"
                + " VALUES (@p0, NOW(), @p1, @p2, @p3, @p4, @p5, @p6)", userID, logType, fileName, moduleName, operation, billID, remark);
        }
    }

    public static class Warehouse
    {
        // 用户可用的仓库（表名 Warehouse）
        public static DataTable GetList(string userID) => BillData.Named("Warehouse", "SELECT w.Warehouse_No, w.Warehouse_Na FROM Warehouse w"
            + " JOIN UserWarehouse u ON u.Warehouse_No = w.Warehouse_No AND u.User_No = @p0 ORDER BY w.Warehouse_No", userID);

        /// <summary>
        /// SELECT * returns every Warehouse column in a table named Warehouse.
        /// </summary>
        public static DataTable SelectByID(string no) => BillData.Named("Warehouse", "SELECT * FROM Warehouse WHERE Warehouse_No = @p0", no?.Trim());

        /// <summary>
        /// No row or a NULL date gives null, and a zero date reads as DateTime.MinValue because of
        /// the connection settings in Db.Run.
        /// </summary>
        public static DateTime? GetStockClosedDate(string no) =>
            (DateTime?)Db.Scalar("SELECT StockClosedDate FROM Warehouse WHERE Warehouse_No = @p0", no?.Trim());
    }

    public static class Supply
    {
        /// <summary>
        /// Suppliers in Supply_No order, in a table named Supply.
        /// </summary>
        public static DataTable GetList() => BillData.Named("Supply", "SELECT Supply_No, Supply_Abv, Supply_Na FROM Supply ORDER BY Supply_No");

        public static DataTable SelectByID(string no) => BillData.Named("Supply", "SELECT * FROM Supply WHERE Supply_No = @p0", no?.Trim());

        /// <summary>
        /// Follows the same null rules as the warehouse closing date.
        /// </summary>
        public static DateTime? GetAccountDate(string no) => (DateTime?)Db.Scalar("SELECT AccountDate FROM Supply WHERE Supply_No = @p0", no?.Trim());
    }
}
