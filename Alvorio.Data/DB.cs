/*
 * Wraps one ADO.NET DbConnection that is opened in the constructor. The provider chooses
 * SqlClient, OracleClient or SQLite, and every other kind is opened as a SQLite file. All query
 * helpers go through Command, which reopens the connection when it is not open and attaches the
 * parameters. InsertBatch writes a DataTable row by row inside one transaction. Connection builds
 * OLE DB connection strings for Access files from a path and password.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.SQLite;
using System.Text.RegularExpressions;

namespace Alvorio.Data
{
    /// <summary>
    /// SQLite has the same value as Sqlite, so the switch case for Sqlite covers both names.
    /// </summary>
    public enum ProviderType { SqlClient, OracleClient, OleDb, Jet4_0, Access2007, Sqlite, SQLite = Sqlite }

    /// <summary>
    /// 连接字符串
    /// </summary>
    public class Connection
    {
        public static string GetConnectionString_Access2007(string path, string password)
        {
            return "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + path + ";Jet OLEDB:Database Password=" + password + ";";
        }

        public static string GetConnectionString_Jet4_0(string path, string password)
        {
            return "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + path + ";Jet OLEDB:Database Password=" + password + ";";
        }
    }

    /// <summary>
    /// One instance holds one open connection of the provider chosen at construction.
    /// Mono has no OleDb: the Access kinds (OleDb, Jet4_0, Access2007) open their "Data Source" file as a SQLite
    /// database, and SQLite files carry no password here (SQLite's Linux build has no encryption).
    /// </summary>
    public class DB
    {
        private readonly DbConnection conn;

        public ProviderType DBProviderType { get; private set; }

        public string ConnectionString { get; private set; }

        public DB(string connectionString, ProviderType providerType)
        {
            ConnectionString = connectionString;
            DBProviderType = providerType;
            switch (providerType)
            {
                case ProviderType.SqlClient:
                    conn = new SqlConnection(connectionString);
                    break;
                case ProviderType.OracleClient:
#pragma warning disable 618
                    conn = new System.Data.OracleClient.OracleConnection(connectionString);
#pragma warning restore 618
                    break;
                case ProviderType.Sqlite:
                    conn = new SQLiteConnection(connectionString);
                    break;
                default:
                    // Handles OleDb, Jet4_0 and Access2007. The path is taken from "Data Source="
                    // up to the next semicolon and trimmed, so "Provider=X;Data
                    // Source=C:\a.mdb;Jet OLEDB:..." gives C:\a.mdb and every other key is
                    // dropped. Without a match the whole string is used as the path.
                    Match file = Regex.Match(connectionString, @"Data Source\s*=\s*([^;]+)", RegexOptions.IgnoreCase);
                    conn = new SQLiteConnection("Data Source=" + (file.Success ? file.Groups[1].Value.Trim() : connectionString) + ";Version=3;");
                    break;
            }
            // Opening here means a bad path or connection string fails at construction.
            conn.Open();
        }

        /// <summary>按数据库文件路径和密码打开</summary>
        public DB(string path, string password, ProviderType providerType)
            : this(providerType == ProviderType.Sqlite ? "Data Source=" + path + ";Version=3;"
                  : Connection.GetConnectionString_Access2007(path, password), providerType)
        {
        }

        /// <summary>关闭当前数据库连接</summary>
        public void CloseConn()
        {
            // Errors on closing are swallowed. A later call through Command reopens the
            // connection.
            try { conn.Close(); }
            catch { }
        }

        public int ExecuteNonQuery(string sql, DbParameter[] parameters = null)
        {
            using (DbCommand cmd = Command(sql, parameters))
                return cmd.ExecuteNonQuery();
        }

        public DataView ExecuteDataView(string sql, DbParameter[] parameters = null)
        {
            using (DbCommand cmd = Command(sql, parameters))
            using (DbDataReader reader = cmd.ExecuteReader())
            {
                DataTable dt = new DataTable("ds");
                dt.Load(reader);
                // The table is fully loaded before the reader is disposed, so the returned view
                // stays usable afterwards.
                return dt.DefaultView;
            }
        }

        /// <summary>首行首列转为整数（无行时为 0）</summary>
        public int ExecuteToInt(string sql, DbParameter[] parameters = null)
        {
            // No row gives a null scalar, which converts to 0. A DBNull value throws
            // InvalidCastException instead.
            using (DbCommand cmd = Command(sql, parameters))
                return Convert.ToInt32(cmd.ExecuteScalar());
        }

        /// <summary>首行首列转为字符串（无行时为空串）</summary>
        public string ExecuteToString(string sql, DbParameter[] parameters = null)
        {
            // Both a null scalar and DBNull convert to the empty string.
            using (DbCommand cmd = Command(sql, parameters))
                return Convert.ToString(cmd.ExecuteScalar());
        }

        /// <summary>把 DataTable 的全部行按列名插入表 tableName（一个事务）</summary>
        public void InsertBatch(string tableName, DataTable data)
        {
            // An empty table returns before any transaction is started.
            if (data.Rows.Count == 0) return;
            string[] cols = new string[data.Columns.Count];
            string[] names = new string[data.Columns.Count];
            for (int i = 0; i < cols.Length; i++)
            {
                // For columns A and B of table T, the command text becomes insert into [T]
                // ([A],[B]) values (@p0,@p1).
                cols[i] = "[" + data.Columns[i].ColumnName + "]";
                names[i] = "@p" + i;
            }
            string sql = "insert into [" + tableName + "] (" + string.Join(",", cols) + ") values (" + string.Join(",", names) + ")";
            // A failing row throws before Commit. The transaction is then disposed uncommitted,
            // which rolls back the rows already inserted.
            using (DbTransaction trans = conn.BeginTransaction())
            {
                foreach (DataRow row in data.Rows)
                {
                    // Each row gets a new command that carries the transaction and its own
                    // parameter objects.
                    using (DbCommand cmd = Command(sql, null))
                    {
                        cmd.Transaction = trans;
                        for (int i = 0; i < names.Length; i++)
                        {
                            DbParameter p = cmd.CreateParameter();
                            p.ParameterName = names[i];
                            p.Value = data.Columns[i].AutoIncrement ? DBNull.Value : row[i]; // the database numbers its own keys
                            cmd.Parameters.Add(p);
                        }
                        cmd.ExecuteNonQuery();
                    }
                }
                trans.Commit();
            }
        }

        private DbCommand Command(string sql, DbParameter[] parameters)
        {
            // This reopens the connection after CloseConn, so DB stays usable after it is closed.
            if (conn.State != ConnectionState.Open) conn.Open();
            DbCommand cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            if (parameters != null) cmd.Parameters.AddRange(parameters);
            return cmd;
        }
    }
}
