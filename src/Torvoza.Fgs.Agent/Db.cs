/*
 * Runs MySQL commands through MySqlConnector, opening a fresh connection for each call to Query,
 * Execute, Scalar or InTransaction. Run builds the connection from ConnectionString and hands the
 * work delegate a Tx that wraps one shared command. Execute and InTransaction run inside a
 * transaction that commits when the delegate returns. Tx binds arguments as @p0, @p1 in order, and
 * Name checks identifiers before callers splice them into SQL.
 */
using System;
using System.Configuration;
using System.Data;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace Torvoza.Fgs.Agent
{
    // 数据库访问：参数按 @p0, @p1 ... 绑定，null 写作 DBNull；写操作在一个事务中
    public static class Db
    {
        private static string connectionString;

        // 默认取 App.config 的连接串 "Torvoza"
        public static string ConnectionString
        {
            // Read from App.config once and then cached; a value set explicitly wins. A missing
            // entry throws ConfigurationErrorsException on first use.
            get => connectionString ?? (connectionString = (ConfigurationManager.ConnectionStrings["Torvoza"]
                ?? throw new ConfigurationErrorsException("App.config has no connection string named \"Torvoza\".")).ConnectionString);
            set => connectionString = value;
        }

        public static DataTable Query(string sql, params object[] args) => Run(tx => tx.Query(sql, args), false);

        public static int Execute(string sql, params object[] args) => Run(tx => tx.Execute(sql, args), true);

        public static object Scalar(string sql, params object[] args) => Run(tx => tx.Scalar(sql, args), false);

        public static T InTransaction<T>(Func<Tx, T> work) => Run(work, true);

        /// <summary>
        /// Several Tx calls inside work share one connection and transaction, so they commit or
        /// fail together.
        /// </summary>
        public static void InTransaction(Action<Tx> work) => Run<object>(tx => { work(tx); return null; }, true);

        // 调用方给的表名、字段名只许字母、数字、下划线
        public static string Name(string name)
        {
            if (name == null || !Regex.IsMatch(name, "^[A-Za-z_0-9]+$"))
            {
                throw new ArgumentException("Invalid identifier: " + name);
            }
            return name;
        }

        private static T Run<T>(Func<Tx, T> work, bool transaction)
        {
            MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder(ConnectionString)
            {
                AllowZeroDateTime = false, ConvertZeroDateTime = true, TreatTinyAsBoolean = true
            };
            using (MySqlConnection connection = new MySqlConnection(builder.ConnectionString))
            using (MySqlCommand command = connection.CreateCommand())
            {
                connection.Open();
                if (!transaction)
                {
                    // Query and Scalar run without a transaction.
                    return work(new Tx(command));
                }
                using (MySqlTransaction tr = connection.BeginTransaction())
                {
                    command.Transaction = tr;
                    T result = work(new Tx(command));
                    // Commit is reached only when work returns. If it throws, disposing the
                    // uncommitted transaction rolls it back and the exception propagates.
                    tr.Commit();
                    return result;
                }
            }
        }
    }

    // 一个连接（及其事务）上的命令；Scalar 的 DBNull 得 null
    public sealed class Tx
    {
        /// <summary>
        /// Shared by every call on this Tx. It is usable only inside the work delegate, because Run
        /// disposes the connection afterwards.
        /// </summary>
        private readonly MySqlCommand command;

        internal Tx(MySqlCommand command)
        {
            this.command = command;
        }

        public DataTable Query(string sql, params object[] args)
        {
            DataTable table = new DataTable();
            using (MySqlDataAdapter adapter = new MySqlDataAdapter(Prepare(sql, args)))
            {
                adapter.Fill(table);
            }
            return table;
        }

        public int Execute(string sql, params object[] args) => Prepare(sql, args).ExecuteNonQuery();

        public object Scalar(string sql, params object[] args)
        {
            object value = Prepare(sql, args).ExecuteScalar();
            // ExecuteScalar gives null when there are no rows, and a NULL column value is mapped
            // to null too, so callers only test for null.
            return value == DBNull.Value ? null : value;
        }

        private MySqlCommand Prepare(string sql, object[] args)
        {
            command.CommandText = sql;
            // Clearing the previous parameters lets the same command run several statements in
            // turn. Null arguments are sent as DBNull.
            command.Parameters.Clear();
            for (int i = 0; args != null && i < args.Length; i++)
            {
                command.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
            }
            return command;
        }
    }
}
