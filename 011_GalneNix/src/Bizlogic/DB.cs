/*
 * Holds one open database connection and runs SQL text on it without callers knowing the provider.
 * The constructor opens the connection that matches the chosen ProviderType. Each public Execute
 * method switches on DBProviderType to a per-provider helper, which builds a command on that
 * connection and runs it. The three Access kinds all go through the SQLite factory and the ADO.NET
 * base types, while Oracle and SQL Server use their own client classes. Calls belong between
 * construction and CloseConn, since nearly every helper reuses the connection opened by the
 * constructor. The schema and table-list methods assemble catalog queries, quoting names with
 * SQL_Encode, and DBParameters adds SQLite parameters through OleDb-style calls.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.Common;
using System.Data.SQLite;
using System.Data.SqlClient;
using System.Data.OracleClient;

namespace GalneNix.Bizlogic
{
    /// <summary>
    /// The Access kinds (Access2007, OleDb, JET_OLEDB) open the project file as a SQLite database here, through the
    /// ADO.NET base types; Mono has no OleDb.
    /// One instance holds a single open connection for the provider chosen at construction; only
    /// the field for that provider is ever set, the other two stay null.
    /// </summary>
    public class DB
    {

        /// <summary>
        /// Access2007, OleDb and JET_OLEDB share one branch in every switch of this class, so they
        /// behave identically; SqlClient and OracleClient each have their own connection class.
        /// </summary>
        public enum ProviderType { SqlClient, OracleClient, Access2007, OleDb, JET_OLEDB };

        /// <summary>
        /// Set only for the three Access kinds; CreateCommand and GetTableSchema_Access read it
        /// directly and therefore need an instance built with one of those kinds.
        /// </summary>
        public DbConnection connection_oledb;
        /// <summary>
        /// Static, so all instances share it; it creates both the connection and the data adapter
        /// for the Access kinds, which keeps the two on the same provider.
        /// </summary>
        static readonly DbProviderFactory factory_oledb = SQLiteFactory.Instance;
        OracleConnection connection_oracle;
        SqlConnection connection_sql;

        /// <summary>
        /// Stored exactly as passed; GetTableSchema_Oracle reads it back later to open a second
        /// Oracle connection.
        /// </summary>
        string m_ConnectionString;
        /// <summary>
        /// Assigning a new value after construction leaves the already open connection unchanged
        /// and affects only later readers such as GetTableSchema_Oracle.
        /// </summary>
        public string ConnectionString
        {
            get { return m_ConnectionString; }
            set { m_ConnectionString = value; }
        }

        ProviderType m_providertype;
        /// <summary>
        /// Every method dispatches on this value, not on which connection field is set, so changing
        /// it after construction sends calls to a helper whose connection field is still null.
        /// </summary>
        public ProviderType DBProviderType
        {
            get { return m_providertype; }
            set { m_providertype = value; }
        }

        /// <summary>
        /// The connection opens immediately, so a bad connection string or an unreachable server
        /// makes the constructor throw. A value outside the five enum members opens nothing and
        /// leaves all three connection fields null.
        /// </summary>
        public DB(string _ConnectionString, ProviderType _ProviderType)
        {
            ConnectionString = _ConnectionString;
            DBProviderType = _ProviderType;
            switch (DBProviderType)
            {
                case ProviderType.Access2007:
                case ProviderType.OleDb:
                case ProviderType.JET_OLEDB:
                    // The factory is SQLite's, so the connection string has to be one that the
                    // SQLite connection accepts, whichever Access kind was named.
                    connection_oledb = factory_oledb.CreateConnection();
                    connection_oledb.ConnectionString = _ConnectionString;
                    connection_oledb.Open();
                    break;
                case ProviderType.OracleClient:
                    connection_oracle = new OracleConnection(_ConnectionString);
                    connection_oracle.Open();
                    break;
                case ProviderType.SqlClient:
                    connection_sql = new SqlConnection(_ConnectionString);
                    connection_sql.Open();
                    break;
            }

        }

        /// <summary>
        /// 关闭当前数据库连接
        /// </summary>
        public void CloseConn()
        {
            // Any exception from Close is swallowed, including one from a null connection field,
            // so CloseConn never throws. The connection object is only closed here and can be
            // reopened by the client classes.
            try
            {
                switch (DBProviderType)
                {
                    case ProviderType.Access2007:
                    case ProviderType.OleDb:
                    case ProviderType.JET_OLEDB:
                        connection_oledb.Close();
                        break;
                    case ProviderType.OracleClient:
                        connection_oracle.Close();
                        break;
                    case ProviderType.SqlClient:
                        connection_sql.Close();
                        break;
                }
            }
            catch
            { }
        }




        #region Access数据处理

        /// <summary>
        /// A command on the Access (here SQLite) connection; its parameters are added through DBParameters.
        /// </summary>
        public DbCommand CreateCommand(string SQLString)
        {
            // The command runs on the connection the constructor already opened and carries no
            // transaction.
            DbCommand cmd = connection_oledb.CreateCommand();
            cmd.CommandText = SQLString;
            return cmd;
        }

        /// <summary>
        /// 为AccessDB 数据库执行数据库操作
        /// </summary>
        /// <param name="SQLString">Insert,Update,Delete类型SQL语句</param>
        /// <returns>影响的行数</returns>
        internal int ExecuteNoQuery_Access(string SQLString)
        {
            // The using block disposes the command once it has run. A DbException comes back out
            // as a plain Exception that carries only the message, so callers cannot catch
            // DbException from this path.
            using (DbCommand cmd = CreateCommand(SQLString))
            {
                try
                {
                    return cmd.ExecuteNonQuery();
                }
                catch (DbException ex)
                {
                    throw new Exception(ex.Message);
                }
            }
        }

        /// <summary>
        /// Fill stores the rows under the name "ds", and the first table in the DataSet is returned
        /// as a view. Fill leaves an already open connection open, so the instance connection stays
        /// usable afterwards.
        /// </summary>
        internal DataView ExecuteDataView_Access(string strSql)
        {
            DataSet ds = new DataSet();
            try
            {
                DbDataAdapter cmruter = factory_oledb.CreateDataAdapter();
                cmruter.SelectCommand = CreateCommand(strSql);
                cmruter.Fill(ds, "ds");
            }
            catch (DbException ex)
            {
                throw new Exception(ex.Message);
            }
            return ds.Tables[0].DefaultView;
        }

        /// <summary>
        /// ExecuteScalar yields the first column of the first row. Convert.ToInt32 turns null (no
        /// rows) into 0 and throws on DBNull, and that exception is not a DbException, so it
        /// escapes unwrapped. A SQLite COUNT(*) of 5 arrives as Int64 5 and becomes 5; a value
        /// beyond the Int32 range throws OverflowException.
        /// </summary>
        internal int ExecuteToInt_Access(string strSql)
        {
            try
            {
                DbCommand cmdselect = CreateCommand(strSql);
                object val = cmdselect.ExecuteScalar();
                return Convert.ToInt32(val);
            }
            catch (DbException ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Convert.ToString returns an empty string both when there are no rows (null) and for a
        /// SQL NULL (DBNull), so callers cannot tell those two apart from an empty text value.
        /// </summary>
        internal string ExecuteToString_Access(string strSql)
        {
            try
            {
                DbCommand cmdselect = CreateCommand(strSql);
                object val = cmdselect.ExecuteScalar();
                return Convert.ToString(val);
            }
            catch (DbException ex)
            {
                throw new Exception(ex.Message);
            }
        }

        #endregion


        #region Oracle数据处理
        /// <summary>
        /// Unlike the Access helpers, this one does not wrap exceptions, so an OracleException
        /// reaches the caller unchanged.
        /// </summary>
        internal DataView ExecuteDataView_Oracle(string strSql)
        {
            OracleDataAdapter adapter = new OracleDataAdapter(strSql, connection_oracle);
            DataTable dt = new DataTable("ORA");
            adapter.Fill(dt);
            return dt.DefaultView;
        }

        /// <summary>
        /// Follows the same conversion rules as ExecuteToInt_Access: no rows gives 0, and NULL or
        /// an out-of-range number throws.
        /// </summary>
        internal int ExecuteToInt_Oracle(string strSql)
        {
            OracleCommand cmdselect = new OracleCommand(strSql, connection_oracle);
            object val = cmdselect.ExecuteScalar();
            return Convert.ToInt32(val);
        }

        internal string ExecuteToString_Oracle(string strSql)
        {
            OracleCommand cmdselect = new OracleCommand(strSql, connection_oracle);
            object val = cmdselect.ExecuteScalar();
            return Convert.ToString(val);
        }

        /// <summary>
        /// With a null trans the statement runs outside any explicit transaction. Otherwise the
        /// transaction has to have been begun on this same Oracle connection, as ADO.NET requires.
        /// </summary>
        internal void Execute_Trans_Oracle(string strSql, OracleTransaction trans)
        {
            OracleCommand cmd = new OracleCommand();
            cmd.Connection = connection_oracle;
            cmd.CommandText = strSql;
            if (trans != null)
                cmd.Transaction = trans;
            cmd.ExecuteNonQuery();
        }
        #endregion



        #region SQL数据处理
        /// <summary>
        /// Behaves like Execute_Trans_Oracle: the statement enlists in trans only when it is
        /// non-null, and the affected-row count is discarded.
        /// </summary>
        internal void Execute_Trans_SQL(string strSql, SqlTransaction trans)
        {
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = connection_sql;
            cmd.CommandText = strSql;
            if (trans != null)
                cmd.Transaction = trans;
            cmd.ExecuteNonQuery();
        }

        internal DataView ExecuteDataView_SQL(string strSql)
        {
            SqlDataAdapter cmruter = new SqlDataAdapter(strSql, connection_sql);
            // Sets a limit of 600 seconds (ten minutes) instead of the 30-second default, but only
            // for this query path; the scalar and non-query SQL Server commands keep the default.
            cmruter.SelectCommand.CommandTimeout = 600;
            DataTable dt = new DataTable();
            cmruter.Fill(dt);
            return dt.DefaultView;
        }

        internal int ExecuteToInt_SQL(string strSql)
        {
            SqlCommand cmdselect = new SqlCommand(strSql, connection_sql);
            object val = cmdselect.ExecuteScalar();
            return Convert.ToInt32(val);
        }

        internal string ExecuteToString_SQL(string strSql)
        {
            SqlCommand cmdselect = new SqlCommand(strSql, connection_sql);
            object val = cmdselect.ExecuteScalar();
            return Convert.ToString(val);
        }

        #endregion


        #region 封装共有操作方法
        /// <summary>
        /// 在当前连接下直接执行SQL语句
        /// <remarks>连接模式由构造函数初始化后连接开始到调用CloseConn()为止属于同一数据库模式</remarks>
        /// </summary>
        /// <param name="strSql">SQL语句</param>
        /// <returns>DataView of result</returns>
        public DataView ExecuteDataView(string strSql)
        {
            // The default branch can be reached only with a provider value cast from outside the
            // enum; it returns null instead of throwing.
            switch (DBProviderType)
            {
                case ProviderType.Access2007:
                case ProviderType.OleDb:
                case ProviderType.JET_OLEDB:
                    return ExecuteDataView_Access(strSql);
                case ProviderType.OracleClient:
                    return ExecuteDataView_Oracle(strSql);
                case ProviderType.SqlClient:
                    return ExecuteDataView_SQL(strSql);
                default:
                    return null;
            }
        }


        /// <summary>
        /// 在当前连接下直接执行SQL语句
        /// <remarks>连接模式由构造函数初始化后连接开始到调用CloseConn()为止属于同一数据库模式</remarks>
        /// </summary>
        /// <param name="strSql">SQL语句</param>
        /// <returns>查询首行首列对应的Integer</returns>
        public int ExecuteToInt(string strSql)
        {
            // For a value outside the enum this returns 0, which looks the same as a real zero
            // result.
            switch (DBProviderType)
            {
                case ProviderType.Access2007:
                case ProviderType.OleDb:
                case ProviderType.JET_OLEDB:
                    return ExecuteToInt_Access(strSql);
                case ProviderType.OracleClient:
                    return ExecuteToInt_Oracle(strSql);
                case ProviderType.SqlClient:
                    return ExecuteToInt_SQL(strSql);
                default:
                    return 0;
            }
        }


        /// <summary>
        /// 在当前连接下直接执行SQL语句
        /// <remarks>连接模式由构造函数初始化后连接开始到调用CloseConn()为止属于同一数据库模式</remarks>
        /// </summary>
        /// <param name="strSql">SQL语句</param>
        /// <returns>查询首行首列对应的String</returns>
        public string ExecuteToString(string strSql)
        {
            switch (DBProviderType)
            {
                case ProviderType.Access2007:
                case ProviderType.OleDb:
                case ProviderType.JET_OLEDB:
                    return ExecuteToString_Access(strSql);
                case ProviderType.OracleClient:
                    return ExecuteToString_Oracle(strSql);
                case ProviderType.SqlClient:
                    return ExecuteToString_SQL(strSql);
                default:
                    return null;
            }
        }


        /// <summary>
        /// The row count from ExecuteNoQuery_Access is discarded. The Oracle and SQL Server
        /// branches build their commands inline with no transaction, and their exceptions propagate
        /// unwrapped.
        /// </summary>
        public void ExecuteNonQuery(string strSql)
        {
            switch (DBProviderType)
            {
                case ProviderType.Access2007:
                case ProviderType.OleDb:
                case ProviderType.JET_OLEDB:
                    ExecuteNoQuery_Access(strSql);
                    break;
                case ProviderType.OracleClient:
                    OracleCommand cmd = new OracleCommand(strSql, connection_oracle);
                    cmd.ExecuteNonQuery();
                    break;
                case ProviderType.SqlClient:
                    SqlCommand cmd_sql = new SqlCommand(strSql, connection_sql);
                    cmd_sql.ExecuteNonQuery();
                    break;
            }
        }
        #endregion



        #region 获取指定表的Schema Info
        /// <summary>
        /// Sql Server 数据库获取模式
        /// </summary>
        /// <param name="strTableName">模式名称</param>
        /// <returns>sql server 已连接过的模式对应的table对象</returns>
        public DataView GetTableSchema_SQL(string strTableName)
        {
            // Joins the legacy catalog views syscolumns and systypes and orders by colid so that
            // columns come back in declaration order; xprec and xscale carry precision and scale.
            // An unknown name makes OBJECT_ID return NULL, which yields no rows. A name such as
            // O'Neil is embedded as 'O''Neil'.
            string strSql = "	SELECT syscolumns.name as ColumnName, systypes.name AS DataType, syscolumns.length as ColumnLength,syscolumns.isnullable as AllowNull,syscolumns.xprec,syscolumns.xscale FROM syscolumns INNER JOIN systypes ON syscolumns.xusertype = systypes.xusertype WHERE syscolumns.id = OBJECT_ID('" + SQL_Encode(strTableName) + "') ORDER BY syscolumns.colid";
            return ExecuteDataView_SQL(strSql);
        }


        /// <summary>
        /// Sybase 数据库获取模式
        /// </summary>
        /// <param name="strTableName">模式名称</param>
        /// <returns>Sybase 模式对应的table对象</returns>
        public DataView GetTableSchema_Sybase(string strTableName)
        {
            return null;
        }


        /// <summary>
        /// Access 数据库获取模式
        /// </summary>
        /// <param name="strTableName">模式名称</param>
        /// <returns>Access 已连接过的模式对应的table对象</returns>
        public DataView GetTableSchema_Access(string strTableName)
        {
            // The restriction values are positional, and only the table-name slot is filled; the
            // null slots match anything.
            DataTable dt = connection_oledb.GetSchema("Columns", new string[] { null, null, strTableName, null });
            return dt.DefaultView;
        }

        /// <summary>
        /// Oracle 数据库获取模式
        /// </summary>
        /// <param name="strTableName">模式名称</param>
        /// <returns>Oracle 模式对应的table对象</returns>
        public DataView GetTableSchema_Oracle(string strLoginID, string strTableName)
        {
            // The clause "where 1=1" lets each optional filter be appended as " and ...". An empty
            // string skips a filter, but null is not treated as empty: it reaches SQL_Encode,
            // where Replace throws.
            string sql = "select TABLE_NAME,COLUMN_NAME as ColumnName,DATA_LENGTH as ColumnLength,DATA_TYPE as DataType,DATA_SCALE as ColumnScale,DATA_PRECISION,NULLABLE,COLUMN_ID from ALL_TAB_COLUMNS where 1=1 ";
            if (strLoginID != "")
            {
                sql += " and OWNER='" + SQL_Encode(strLoginID) + "'";
            }
            if (strTableName != "")
            {
                sql += " and TABLE_NAME='" + SQL_Encode(strTableName) + "'";
            }
            // This uses a fresh connection built from ConnectionString rather than
            // connection_oracle; Fill opens the closed connection and closes it again afterwards.
            OracleConnection conn = new OracleConnection(this.ConnectionString);
            OracleDataAdapter adapter = new OracleDataAdapter(sql, conn);
            DataTable dt = new DataTable("ORA");
            adapter.Fill(dt);
            return dt.DefaultView;

        }
        #endregion






        #region 其他公共方法

        public DataView ListAllTables_SQL(string strConnctionString)
        {
            return ExecuteDataView_SQL("select name,id from sysobjects where xtype='u' or xtype='V'  and status>=0 order by name");

        }

        /// <summary>
        /// 返回所有表和视图
        /// </summary>
        /// <returns></returns>
        public DataView ListAllTables_Oracle(string strConnectionString, string OWNER)
        {
            // Tables and views are combined with UNION under the shared column alias name.
            // Wrapping them in an outer select lets a single ORDER BY sort the combined rows, and
            // UNION also drops duplicate OWNER/name pairs. An empty OWNER lists every owner
            // visible to the login.
            string strSql = "select * from (select OWNER,TABLE_NAME as name from ALL_TABLES where 1=1 ";

            if (OWNER != "")
            {
                strSql += " and OWNER='" + SQL_Encode(OWNER) + "' ";
            }
            strSql += " union ";
            strSql += "select OWNER,View_NAME as name from all_views where 1=1 ";

            if (OWNER != "")
            {
                strSql += " and OWNER='" + SQL_Encode(OWNER) + "' ";
            }

            strSql += ") order by name";
            return this.ExecuteDataView_Oracle(strSql);
        }



        /// <summary>
        /// 生成一个带Oracle RowNum的select语句
        /// <remarks>用名为RowNum</remarks>
        /// </summary>
        /// <param name="strSql">原始SQL</param>
        /// <param name="topRows">前多少行数据（0-全部，n-前n行）</param>
        /// <returns></returns>
        public string Generate_Top_Select_Oracle(string strSql, int topRows)
        {
            // Wrapping the query in a subquery makes RowNum count the final rows, so any ORDER BY
            // inside strSql applies before the cut. For example, "select * from T" with 5 becomes
            // "select * from (select * from T) where RowNum<=5". A value of 0 returns strSql
            // unchanged, and a negative value yields a query that returns no rows.
            string newSQL;
            if (topRows == 0)
                newSQL = strSql;
            else
                newSQL = "select * from (" + strSql + ") where RowNum<=" + topRows;
            return newSQL;
        }




        #endregion


        #region 防SQL注入

        public string SQL_Encode(string strParam)
        {
            // Doubles each single quote so the value can sit inside a '...' literal (O'Neil
            // becomes O''Neil); no other character is changed, and a null argument throws.
            return strParam.Replace("'", "''");
        }
        #endregion
    }

    /// <summary>
    /// The OleDb-style parameter calls of the callers on the ADO.NET base collection: Add(name, OleDbType) and
    /// AddWithValue(name, value).
    /// </summary>
    public static class DBParameters
    {
        public static DbParameter Add(this DbParameterCollection parameters, string name, OleDbType type)
        {
            // The value starts as DBNull for the caller to set later. Setting DbType afterwards
            // overrides the type inferred from DBNull: Decimal and Binary map across, and every
            // other OleDbType, for example Integer, becomes String.
            DbParameter p = AddWithValue(parameters, name, DBNull.Value);
            p.DbType = type == OleDbType.Decimal ? DbType.Decimal : type == OleDbType.Binary ? DbType.Binary : DbType.String;
            return p;
        }

        /// <summary>
        /// Always builds a SQLiteParameter, which matches the commands that CreateCommand makes on
        /// the SQLite connection. The parameter is added before it is returned, so callers can set
        /// Value on the result directly.
        /// </summary>
        public static DbParameter AddWithValue(this DbParameterCollection parameters, string name, object value)
        {
            // "?" is OleDb's positional marker: such a parameter goes unnamed and binds by its place.
            DbParameter p = new SQLiteParameter(name == "?" ? null : name, value);
            parameters.Add(p);
            return p;
        }
    }
}
