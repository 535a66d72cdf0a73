/*
 * Provides the shared base for bid-clearing work. It holds a section GUID, an Enterprise Library
 * database object and one connection, which must be open, and runs all SQL through that connection
 * with helpers that return a DataView, a string, an int or nothing. Init must run first: it stores
 * the section and connection and copies SQL filter fragments from QingBiaoCfg into properties,
 * most of them prefixed with " and " so they can be appended to WHERE clauses. Queries come in
 * three styles: raw text; name=value pairs that the helpers turn into WHERE conditions; and
 * positional values bound as "1", "2", …, with ':' replacing '@' on Oracle. CheckItem walks a
 * section's participating bidders and unit projects down to a per-project hook, and
 * Load_ResourceCaiLiaoPrice turns stored resource XML into nested price lookups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.Common;

using Microsoft.Practices.EnterpriseLibrary.Data;
using System.IO;
using System.Configuration;
using System.Transactions;

namespace Alvorio.PingBiao.QingBiao
{
    /// <summary>
    /// Base type for bid-clearing work. Derived classes can override Init, both public CheckItem
    /// overloads and the per-project hook, SelectDWGC, SelectDXGC and QingBiao_Reset. The query
    /// helpers and dialect checks here are not virtual and are shared by all of them.
    /// </summary>
    public class QingBiaoBase
    {
        #region 静态时间控件
        /// <summary>
        /// 获取程序开始运行时的时钟数
        /// </summary>
        /// <returns></returns>
        public static long GetStartTick()
        {
            // Returns the raw Stopwatch counter, not DateTime ticks. The value only has meaning
            // when passed back to GetSpanSecond, which divides by the same counter's Frequency.
            return System.Diagnostics.Stopwatch.GetTimestamp();
        }

        /// <summary>
        /// 根据从(GetStartTick方法)中获取的值计算从程序开始运行到现在运行的时间
        /// </summary>
        /// <param name="startTick">(GetStartTick方法)的返回值</param>
        /// <returns></returns>
        public static string GetSpanSecond(long startTick)
        {
            // Counts elapsed counter units since startTick, and dividing by Stopwatch.Frequency
            // turns them into seconds. For example, a span of 25,000,000 with a frequency of
            // 10,000,000 gives 2.5, returned as a string formatted for the current culture.
            long tickSpan = System.Diagnostics.Stopwatch.GetTimestamp() - startTick;
            return ((double)tickSpan / (double)System.Diagnostics.Stopwatch.Frequency).ToString();
        }
        #endregion
        /// <summary>
        /// Section GUID set by Init and read by the PBJCalcType, Zgj and Zlje getters. Methods that
        /// take their own BiaoDuanGuid argument ignore this property.
        /// </summary>
        public string BiaoDuanGuid { get; set; }
        /// <summary>
        /// Builds every command and parameter and reveals the provider through its
        /// DbProviderFactory type. It must be set before any helper runs.
        /// </summary>
        public Database Db { get; set; }
        /// <summary>
        /// Every helper command is attached to this connection. ExecuteReader, ExecuteScalar,
        /// ExecuteNonQuery and BeginTransaction all need it open. Its runtime type decides both the
        /// SQLite read path and the bulk-insert branch.
        /// </summary>
        public DbConnection Connection { get; set; }
        /// <summary>
        /// Filled by Init from QingBiaoCfg. It is empty when the config returns an empty string;
        /// otherwise it holds the config text prefixed with " and ", ready to be appended after an
        /// existing WHERE condition.
        /// </summary>
        public string PBOtherItemZLConfig { get; set; }
        public string PBOtherItemZYConfig { get; set; }
        /// <summary>
        /// Unlike most fragments filled by Init, this one, JscwCSXMQDJJHJErrorConfig2 and
        /// JscwQTXMHJErrorConfig2 hold the bare config text without the " and " prefix. Callers
        /// must supply their own connector when appending them.
        /// </summary>
        public string JscwXMQDHJErrorConfig { get; set; }
        public string JscwCSXMQDJJHJErrorConfig1 { get; set; }
        public string JscwCSXMQDJJHJErrorConfig2 { get; set; }
        public string JscwQTXMHJErrorConfig1 { get; set; }
        public string JscwQTXMHJErrorConfig2 { get; set; }
        public string JscwJRGRGErrorConfig1 { get; set; }
        public string JscwJRGRGErrorConfig2 { get; set; }
        public string JscwJRGCLErrorConfig1 { get; set; }
        public string JscwJRGCLErrorConfig2 { get; set; }
        public string JscwJRGJXErrorConfig1 { get; set; }
        public string JscwJRGJXErrorConfig2 { get; set; }
        public string JscwJRGXMFYZJErrorConfig1 { get; set; }
        public string JscwJRGXMFYZJErrorConfig2 { get; set; }
        public string JscwZCBFUFXMQDJJBErrorConfig { get; set; }
        public string JscwDwgczjConfig1 { get; set; }
        public string JscwDwgczjConfig2 { get; set; }
        public string JscwCSXM1JEConfig { get; set; }
        /// <summary>
        /// Of the configuration objects declared here, only QingBiaoCfg is read in this class. Init
        /// calls it before anything else, so it must be assigned before Init.
        /// </summary>
        public QingBiaoConfig QingBiaoCfg { get; set; }
        public QingBiaoConfigJT QingBiaoCfgJT { get; set; }
        public QingBiaoConfigSL QingBiaoCfgSL { get; set; }
        public QingBiaoConfigTL QingBiaoCfgTL { get; set; }
        public QingBiaoConfigTD QingBiaoCfgTD { get; set; }
        public QingBiaoConfigDL QingBiaoCfgDL { get; set; }
        public QingBiaoFactory QingBiaoFactory { get; set; }

        /// <summary>
        /// Filled by Init with the " and "-prefixed text from QingBiaoCfg.JscwGCZZJConfig("1"), or
        /// with an empty string.
        /// </summary>
        public string JscwGCZZJConfig { get; set; }
        /// <summary>
        /// 个性化子地区代号， 与评标系统、工具中一至，一般为市级单位
        /// </summary>
        [System.ComponentModel.Description("个性化子地区代号， 与评标系统、工具中一至，一般为市级单位")]
        public string DQInfo
        {
            get
            {
                // Null and empty both count as unset, so assigning "" or null makes the getter
                // fall back to the SysXiaQuCode app setting again. The setting is looked up on
                // every get rather than copied into the field.
                if (string.IsNullOrEmpty(m_DQInfo))
                    return System.Configuration.ConfigurationManager.AppSettings["SysXiaQuCode"];
                else
                    return m_DQInfo;
            }
            set
            {
                m_DQInfo = value;
            }
        }
        /// <summary>
        /// Starts empty, so DQInfo reports the application setting until a non-empty value is
        /// assigned.
        /// </summary>
        private string m_DQInfo = "";
        /// <summary>
        /// Must be called after QingBiaoCfg is set and before any query helper. It stores the
        /// section, database and connection, then copies each error-condition fragment from the
        /// config. Each config method is called twice, once for the emptiness test and once for the
        /// stored value.
        /// </summary>
        public virtual void Init(string BiaoDuanGuid, Database db, DbConnection conn)
        {
            this.BiaoDuanGuid = BiaoDuanGuid;
            this.Db = db;
            this.Connection = conn;
            // Variant "1" of each config method feeds the first property of a pair and variant "2"
            // the second. A config result such as X=1 is stored as " and X=1", while an empty
            // result leaves the property empty, so appending it changes nothing.
            if (QingBiaoCfg.QtxmZLJEErrorConfig("1") != "")
            {
                this.PBOtherItemZLConfig = " and " + QingBiaoCfg.QtxmZLJEErrorConfig("1");
            }
            else
            {
                this.PBOtherItemZLConfig = "";
            }
            if (QingBiaoCfg.QtxmZYGCZGJErrorConfig("1") != "")
            {
                this.PBOtherItemZYConfig = " and " + QingBiaoCfg.QtxmZYGCZGJErrorConfig("1");
            }
            else
            {
                this.PBOtherItemZYConfig = "";
            }
            if (QingBiaoCfg.JscwXMQDHJErrorConfig("1") != "")
            {
                this.JscwXMQDHJErrorConfig = QingBiaoCfg.JscwXMQDHJErrorConfig("1");
            }
            else
            {
                this.JscwXMQDHJErrorConfig = "";
            }
            if (QingBiaoCfg.JscwCSXMQDJJHJErrorConfig("1") != "")
            {
                this.JscwCSXMQDJJHJErrorConfig1 = " and " + QingBiaoCfg.JscwCSXMQDJJHJErrorConfig("1");
            }
            else
            {
                this.JscwCSXMQDJJHJErrorConfig1 = "";
            }
            // Only this second variant is stored bare, so JscwCSXMQDJJHJErrorConfig1 and
            // JscwCSXMQDJJHJErrorConfig2 differ in form as well as content: the first starts with
            // " and ", the second does not.
            if (QingBiaoCfg.JscwCSXMQDJJHJErrorConfig("2") != "")
            {
                this.JscwCSXMQDJJHJErrorConfig2 = QingBiaoCfg.JscwCSXMQDJJHJErrorConfig("2");
            }
            else
            {
                this.JscwCSXMQDJJHJErrorConfig2 = "";
            }
            if (QingBiaoCfg.JscwQTXMHJErrorConfig("1") != "")
            {
                this.JscwQTXMHJErrorConfig1 = " and " + QingBiaoCfg.JscwQTXMHJErrorConfig("1");
            }
            else
            {
                this.JscwQTXMHJErrorConfig1 = "";
            }
            // As with the previous pair, the second variant is kept without a connector while the
            // first carries " and ".
            if (QingBiaoCfg.JscwQTXMHJErrorConfig("2") != "")
            {
                this.JscwQTXMHJErrorConfig2 = QingBiaoCfg.JscwQTXMHJErrorConfig("2");
            }
            else
            {
                this.JscwQTXMHJErrorConfig2 = "";
            }
            // From here to the end of Init, both variants of every pair, and each single fragment,
            // receive the " and " prefix.
            if (QingBiaoCfg.JscwJRGRGErrorConfig("1") != "")
            {
                this.JscwJRGRGErrorConfig1 = " and " + QingBiaoCfg.JscwJRGRGErrorConfig("1");
            }
            else
            {
                this.JscwJRGRGErrorConfig1 = "";
            }
            if (QingBiaoCfg.JscwJRGRGErrorConfig("2") != "")
            {
                this.JscwJRGRGErrorConfig2 = " and " + QingBiaoCfg.JscwJRGRGErrorConfig("2");
            }
            else
            {
                this.JscwJRGRGErrorConfig2 = "";
            }
            if (QingBiaoCfg.JscwJRGCLErrorConfig("1") != "")
            {
                this.JscwJRGCLErrorConfig1 = " and " + QingBiaoCfg.JscwJRGCLErrorConfig("1");
            }
            else
            {
                this.JscwJRGCLErrorConfig1 = "";
            }
            if (QingBiaoCfg.JscwJRGCLErrorConfig("2") != "")
            {
                this.JscwJRGCLErrorConfig2 = " and " + QingBiaoCfg.JscwJRGCLErrorConfig("2");
            }
            else
            {
                this.JscwJRGCLErrorConfig2 = "";
            }
            if (QingBiaoCfg.JscwJRGJXErrorConfig("1") != "")
            {
                this.JscwJRGJXErrorConfig1 = " and " + QingBiaoCfg.JscwJRGJXErrorConfig("1");
            }
            else
            {
                this.JscwJRGJXErrorConfig1 = "";
            }
            if (QingBiaoCfg.JscwJRGJXErrorConfig("2") != "")
            {
                this.JscwJRGJXErrorConfig2 = " and " + QingBiaoCfg.JscwJRGJXErrorConfig("2");
            }
            else
            {
                this.JscwJRGJXErrorConfig2 = "";
            }
            if (QingBiaoCfg.JscwJRGXMFYZJErrorConfig("1") != "")
            {
                this.JscwJRGXMFYZJErrorConfig1 = " and " + QingBiaoCfg.JscwJRGXMFYZJErrorConfig("1");
            }
            else
            {
                this.JscwJRGXMFYZJErrorConfig1 = "";
            }
            if (QingBiaoCfg.JscwJRGXMFYZJErrorConfig("2") != "")
            {
                this.JscwJRGXMFYZJErrorConfig2 = " and " + QingBiaoCfg.JscwJRGXMFYZJErrorConfig("2");
            }
            else
            {
                this.JscwJRGXMFYZJErrorConfig2 = "";
            }
            if (QingBiaoCfg.JscwZCBFUFXMQDJJBErrorConfig("1") != "")
            {
                this.JscwZCBFUFXMQDJJBErrorConfig = " and " + QingBiaoCfg.JscwZCBFUFXMQDJJBErrorConfig("1");
            }
            else
            {
                this.JscwZCBFUFXMQDJJBErrorConfig = "";
            }
            if (QingBiaoCfg.JscwDwgczjConfig("1") != "")
            {
                this.JscwDwgczjConfig1 = " and " + QingBiaoCfg.JscwDwgczjConfig("1");
            }
            else
            {
                this.JscwDwgczjConfig1 = "";
            }
            if (QingBiaoCfg.JscwDwgczjConfig("2") != "")
            {
                this.JscwDwgczjConfig2 = " and " + QingBiaoCfg.JscwDwgczjConfig("2");
            }
            else
            {
                this.JscwDwgczjConfig2 = "";
            }
            if (QingBiaoCfg.JscwGCZZJConfig("1") != "")
            {
                this.JscwGCZZJConfig = " and " + QingBiaoCfg.JscwGCZZJConfig("1");
            }
            else
            {
                this.JscwGCZZJConfig = "";
            }
            if (QingBiaoCfg.JscwCSXM1JEConfig("1") != "")
            {
                this.JscwCSXM1JEConfig = " and " + QingBiaoCfg.JscwCSXM1JEConfig("1");
            }
            else
            {
                this.JscwCSXM1JEConfig = "";
            }
        }
        /// <summary>
        /// 是否Sqlite数据库
        /// </summary>
        /// <returns></returns>
        public bool IsSqlite()
        {
            // Compares the provider factory's type name, as returned by ToString, with one exact
            // string. Only that factory class reports true; any other provider reports false.
            if (Db.DbProviderFactory.ToString() == "System.Data.SQLite.SQLiteFactory")
                return true;
            else
                return false;
        }

        /// <summary>
        /// 是否Oracle数据库
        /// </summary>
        /// <returns></returns>
        public bool IsOracle()
        {
            // Matches only the System.Data.OracleClient factory by name. The same string test is
            // repeated inline in the name=value helpers and in replaceSqlByDatabase, so a provider
            // change has to be handled in all of them.
            if (Db.DbProviderFactory.ToString() == "System.Data.OracleClient.OracleClientFactory")
                return true;
            else
                return false;
        }

        /// <summary>
        /// 是否Access数据库
        /// </summary>
        /// <returns></returns>
        public bool IsAccess()
        {
            // Detects Access from the connection string rather than the factory. Lower-casing
            // first makes the provider name match in any case, so a Provider entry ending in
            // ACE.OLEDB.12.0 returns true.
            return Connection.ConnectionString.ToLower().Contains("ace.oledb.12.0");
        }

        /// <summary>
        /// DataView按单引号过滤
        /// </summary>
        /// <param name="rowFilter"></param>
        /// <returns></returns>
        public string DvRowFilter(string rowFilter)
        {
            // Doubles each single quote so a value can sit inside a quoted DataView RowFilter
            // literal; for example, O'Neil becomes O''Neil. Only quotes are escaped, no other
            // filter characters.
            return rowFilter.Replace("'", "''");
        }

        #region 获取DataView指定列、行数据
        /// <summary>
        /// 获取DataView指定列、行数据
        /// </summary>
        /// <param name="dv">DataView</param>
        /// <param name="RowFilter">行</param>
        /// <param name="Field">列</param>
        /// <returns></returns>
        protected string GetDvValue2(DataView dv, Predicate<DataRowView> RowFilter, string Field, string RowFilter2 = null)
        {
            // An empty view returns "" at once, before any filtering and whatever RowFilter2
            // holds.
            if (dv.Count == 0)
                return "";
            // Copies the rows into a List so that List.FindAll can apply the Predicate, since
            // DataView has no predicate search of its own.
            List<DataRowView> LstDataRowView = new List<DataRowView>();
            foreach (DataRowView dataRowView in dv)
            {
                LstDataRowView.Add(dataRowView);
            }
            List<DataRowView> dvLst = LstDataRowView.FindAll(RowFilter);
            // Without a second filter, the first predicate match in the view's current order
            // supplies the value, and no match gives "".
            if (RowFilter2 == null)
            {
                if (dvLst.Count == 0)
                    return "";
                return dvLst[0][Field].ToString();
            }
            else
            {
                // ToTable followed by Clear keeps the view's column schema but drops its rows.
                // That leaves an empty table the matched rows can be copied into, so the string
                // filter RowFilter2 can then be applied to them.
                DataTable dtTemp = dv.ToTable();
                dtTemp.Clear();
                foreach (DataRowView dr in dvLst)
                {
                    dtTemp.Rows.Add(dr.Row.ItemArray);
                }
                DataView dvTemp = new DataView(dtTemp);
                dvTemp.RowFilter = RowFilter2;
                if (dvTemp.Count == 0)
                    return "";
                // The first row passing both filters supplies Field. A DBNull value comes back as
                // "" through ToString.
                return dvTemp[0][Field].ToString();
            }

        }

        /// <summary>
        /// 获取条件过滤后的dv
        /// </summary>
        /// <param name="dv"></param>
        /// <param name="RowFilter"></param>
        /// <returns></returns>
        protected DataView GetFilterDv(DataView dv, Predicate<DataRowView> RowFilter)
        {
            // An empty input returns the same view instance. Otherwise the result is a new view
            // over a detached copy, so edits to a non-empty result never reach the source table.
            if (dv.Count == 0)
                return dv;
            List<DataRowView> LstDataRowView = new List<DataRowView>();
            foreach (DataRowView dataRowView in dv)
            {
                LstDataRowView.Add(dataRowView);
            }
            List<DataRowView> dvLst = LstDataRowView.FindAll(RowFilter);
            // Same schema-copy step as in GetDvValue2: the cleared table keeps only its columns
            // and receives each matching row's values in their original order.
            DataTable dtTemp = dv.ToTable();
            dtTemp.Clear();
            foreach (DataRowView dr in dvLst)
            {
                dtTemp.Rows.Add(dr.Row.ItemArray);
            }
            return new DataView(dtTemp);

        }
        #endregion

        #region 执行sql语句，返回DataView
        /// <summary>
        /// 执行sql语句，返回DataView
        /// </summary>
        /// <param name="strSQL">要执行的SQL语句</param>
        /// <returns>DataView</returns>
        public DataView ExecuteDataView(string strSQL)
        {
            // Runs raw text with no parameters and no Oracle placeholder substitution, so the SQL
            // must already suit the connected database.
            DbCommand cmd = Db.GetSqlStringCommand(strSQL);
            cmd.Connection = this.Connection;
            // A timeout of 0 makes ADO.NET wait without limit, so long-running statements are
            // never cut off by the command.
            cmd.CommandTimeout = 0;
            // Recognises the SQLite connection by its type name. For SQLite, the result is read
            // row by row into a DataTable built here instead of going through Db.ExecuteDataView.
            if (Connection.GetType().Name.Equals("SQLiteConnection"))
            {
                DataTable dtResult = new DataTable();
                DbDataReader drResult = cmd.ExecuteReader();
                int coount = drResult.FieldCount;
                for (int i = 0; i < drResult.FieldCount; i++)
                {
                    DataColumn column = new DataColumn();
                    column.ColumnName = drResult.GetName(i);
                    string DataTypeName = drResult.GetDataTypeName(i);
                    // Column types come from the reader's declared type name. TEXT and String
                    // become string, INTEGER becomes int, Int64 and Double become double, and BLOB
                    // becomes byte[]. A type name not listed, such as DATETIME, gives a string
                    // column.
                    if (DataTypeName.Equals("TEXT") || DataTypeName.Equals("String"))
                        column.DataType = typeof(string);
                    else if (DataTypeName.Equals("INTEGER"))
                        column.DataType = typeof(int);
                    else if (DataTypeName.Equals("Int64"))
                        column.DataType = typeof(double);
                    else if (DataTypeName.Equals("BLOB"))
                        column.DataType = typeof(byte[]);
                    else if (DataTypeName.Equals("Double"))
                        column.DataType = typeof(double);
                    else
                        column.DataType = typeof(string);
                    dtResult.Columns.Add(column);

                }
                while (drResult.Read())
                {
                    DataRow row = dtResult.NewRow();
                    for (int i = 0; i < dtResult.Columns.Count; i++)
                    {
                        row[i] = drResult.GetValue(i);

                    }
                    dtResult.Rows.Add(row);
                }
                // AcceptChanges marks the loaded rows Unchanged, as in a freshly filled table, so
                // later RowState checks or adapter updates do not treat them as new inserts.
                dtResult.AcceptChanges();
                // DefaultView exposes all rows unfiltered and unsorted, in the order the reader
                // returned them.
                return dtResult.DefaultView;
            }
            else
                return Db.ExecuteDataView(cmd);
        }



        public DataView ExecuteDataView(string sql, string sqlgdtj, List<pars> pars)
        {
            if (Db.DbProviderFactory.ToString() == "System.Data.OracleClient.OracleClientFactory")
            {
                for (int i = 0; i < pars.Count; i++)
                {
                    if (i > 0)
                        sql += " and";
                    sql = sql + " " + pars[i].name + "=:" + pars[i].name;
                }
            }
            else
            {
                for (int i = 0; i < pars.Count; i++)
                {
                    if (i > 0)
                        sql += " and";
                    sql = sql + " " + pars[i].name + "=@" + pars[i].name;
                }
            }
            sql = sql + " " + sqlgdtj;
            // The text is final before the command is created. replaceSqlByDatabase is not applied
            // because the placeholders were already written in the provider's form.
            DbCommand cmd = Db.GetSqlStringCommand(sql);
            for (int i = 0; i < pars.Count; i++)
            {
                // Each value is bound under the same name used in the text, with the entry's
                // dbtype. The names double as column names in the condition, so they must be
                // columns of the queried table.
                Db.AddInParameter(cmd, pars[i].name, pars[i].dbtype, pars[i].value);

            }
            cmd.Connection = Connection;
            cmd.CommandTimeout = 0;
            // Same SQLite handling as the raw-text overload: a DataTable is built from the
            // reader's type names, accepted and returned as its DefaultView.
            if (Connection.GetType().Name.Equals("SQLiteConnection"))
            {
                DataTable dtResult = new DataTable();
                DbDataReader drResult = cmd.ExecuteReader();
                int coount = drResult.FieldCount;
                for (int i = 0; i < drResult.FieldCount; i++)
                {
                    DataColumn column = new DataColumn();
                    column.ColumnName = drResult.GetName(i);
                    string DataTypeName = drResult.GetDataTypeName(i);
                    if (DataTypeName.Equals("TEXT") || DataTypeName.Equals("String"))
                        column.DataType = typeof(string);
                    else if (DataTypeName.Equals("INTEGER"))
                        column.DataType = typeof(int);
                    else if (DataTypeName.Equals("Int64"))
                        column.DataType = typeof(double);
                    else if (DataTypeName.Equals("BLOB"))
                        column.DataType = typeof(byte[]);
                    else if (DataTypeName.Equals("Double"))
                        column.DataType = typeof(double);
                    else
                        column.DataType = typeof(string);
                    dtResult.Columns.Add(column);

                }
                while (drResult.Read())
                {
                    DataRow row = dtResult.NewRow();
                    for (int i = 0; i < dtResult.Columns.Count; i++)
                    {
                        row[i] = drResult.GetValue(i);

                    }
                    dtResult.Rows.Add(row);
                }
                dtResult.AcceptChanges();
                return dtResult.DefaultView;
            }
            else
                return Db.ExecuteDataView(cmd);
        }

        /// <summary>
        /// Positional form: the SQL already contains its placeholders, and every '@' in it becomes
        /// ':' on Oracle. The values are bound under the names "1", "2", … in list order, and the
        /// name field of each entry is ignored.
        /// </summary>
        public DataView ExecuteDataView(string sql, List<pars> pars)
        {
            sql = replaceSqlByDatabase(sql);
            DbCommand cmd = Db.GetSqlStringCommand(sql);
            for (int i = 0; i < pars.Count; i++)
            {
                // The parameter name is the 1-based index, so the third entry, for example, is
                // bound as "3" with its own dbtype.
                Db.AddInParameter(cmd, (i + 1).ToString(), pars[i].dbtype, pars[i].value);
            }
            cmd.Connection = Connection;
            cmd.CommandTimeout = 0;
            if (Connection.GetType().Name.Equals("SQLiteConnection"))
            {
                DataTable dtResult = new DataTable();
                DbDataReader drResult = cmd.ExecuteReader();
                int coount = drResult.FieldCount;
                for (int i = 0; i < drResult.FieldCount; i++)
                {
                    DataColumn column = new DataColumn();
                    column.ColumnName = drResult.GetName(i);
                    string DataTypeName = drResult.GetDataTypeName(i);
                    if (DataTypeName.Equals("TEXT") || DataTypeName.Equals("String"))
                        column.DataType = typeof(string);
                    else if (DataTypeName.Equals("INTEGER"))
                        column.DataType = typeof(int);
                    else if (DataTypeName.Equals("Int64"))
                        column.DataType = typeof(double);
                    else if (DataTypeName.Equals("BLOB"))
                        column.DataType = typeof(byte[]);
                    else if (DataTypeName.Equals("Double"))
                        column.DataType = typeof(double);
                    else
                        column.DataType = typeof(string);
                    dtResult.Columns.Add(column);

                }
                while (drResult.Read())
                {
                    DataRow row = dtResult.NewRow();
                    for (int i = 0; i < dtResult.Columns.Count; i++)
                    {
                        row[i] = drResult.GetValue(i);

                    }
                    dtResult.Rows.Add(row);
                }
                dtResult.AcceptChanges();
                return dtResult.DefaultView;
            }
            else
                return Db.ExecuteDataView(cmd);
        }

        /// <summary>
        /// Like the positional overload, except that every value is bound as DbType.String and the
        /// text is used unchanged, without Oracle placeholder substitution.
        /// </summary>
        public DataView ExecuteDataViewCsh(string strSQL, List<object> pars)
        {
            DbCommand cmd = Db.GetSqlStringCommand(strSQL);
            for (int i = 0; i < pars.Count; i++)
            {
                Db.AddInParameter(cmd, (i + 1).ToString(), DbType.String, pars[i]);

            }
            cmd.Connection = this.Connection;
            cmd.CommandTimeout = 0;
            if (Connection.GetType().Name.Equals("SQLiteConnection"))
            {
                DataTable dtResult = new DataTable();
                DbDataReader drResult = cmd.ExecuteReader();
                int coount = drResult.FieldCount;
                for (int i = 0; i < drResult.FieldCount; i++)
                {
                    DataColumn column = new DataColumn();
                    column.ColumnName = drResult.GetName(i);
                    string DataTypeName = drResult.GetDataTypeName(i);
                    if (DataTypeName.Equals("TEXT") || DataTypeName.Equals("String"))
                        column.DataType = typeof(string);
                    else if (DataTypeName.Equals("INTEGER"))
                        column.DataType = typeof(int);
                    else if (DataTypeName.Equals("Int64"))
                        column.DataType = typeof(double);
                    else if (DataTypeName.Equals("BLOB"))
                        column.DataType = typeof(byte[]);
                    else if (DataTypeName.Equals("Double"))
                        column.DataType = typeof(double);
                    else
                        column.DataType = typeof(string);
                    dtResult.Columns.Add(column);

                }
                while (drResult.Read())
                {
                    DataRow row = dtResult.NewRow();
                    for (int i = 0; i < dtResult.Columns.Count; i++)
                    {
                        row[i] = drResult.GetValue(i);

                    }
                    dtResult.Rows.Add(row);
                }
                dtResult.AcceptChanges();
                return dtResult.DefaultView;
            }
            else
                return Db.ExecuteDataView(cmd);
        }
        #endregion

        #region 执行sql语句，返回string
        /// <summary>
        /// 执行sql语句，返回string
        /// </summary>
        /// <param name="strSQL">要执行的SQL语句</param>
        /// <returns>string</returns>
        public string ExecuteToString(string strSQL)
        {
            // Starts as "", so a null ExecuteScalar result (no rows) still returns an empty
            // string. A DBNull first column also becomes "" through ToString.
            string retVal = "";
            DbCommand cmd = Db.GetSqlStringCommand(strSQL);
            cmd.Connection = this.Connection;
            cmd.CommandTimeout = 0;
            // Reads only the first column of the first row; all other columns and rows are
            // ignored.
            object str = cmd.ExecuteScalar();
            if (str != null)
                retVal = str.ToString();
            return retVal;

        }
        /// <summary>
        /// Scalar counterpart of the name=value DataView overload. The same WHERE text is generated
        /// from pars, sqlgdtj is appended, and the first column of the first row comes back as a
        /// string.
        /// </summary>
        public string ExecuteToString(string sql, string sqlgdtj, List<pars> pars)
        {
            string retVal = "";
            if (Db.DbProviderFactory.ToString() == "System.Data.OracleClient.OracleClientFactory")
            {
                for (int i = 0; i < pars.Count; i++)
                {
                    if (i > 0)
                        sql += " and";
                    sql = sql + " " + pars[i].name + "=:" + pars[i].name;
                }
            }
            else
            {
                for (int i = 0; i < pars.Count; i++)
                {
                    if (i > 0)
                        sql += " and";
                    sql = sql + " " + pars[i].name + "=@" + pars[i].name;
                }
            }
            sql = sql + " " + sqlgdtj;
            DbCommand cmd = Db.GetSqlStringCommand(sql);
            for (int i = 0; i < pars.Count; i++)
            {
                Db.AddInParameter(cmd, pars[i].name, pars[i].dbtype, pars[i].value);

            }
            cmd.Connection = this.Connection;
            cmd.CommandTimeout = 0;
            object str = cmd.ExecuteScalar();
            if (str != null)
                retVal = str.ToString();
            return retVal;

        }

        /// <summary>
        /// The highest unit price bid for a bill item in the section and unit project, 0 when no
        /// bidder has it: the price at which an item missing from a bid ("801") is added.
        /// </summary>
        public decimal GetMaxBidUnitPrice(string BiaoDuanGuid, string DanWeiGCNo, string QingDanNo)
        {
            // Matches on section, unit project number and bill item number only, so the maximum is
            // taken across all bidders' rows. The generated text is "select max(ZongHeUnitPrice)
            // from PingBiao_TB_QingDanItem where  BiaoDuanGuid=@BiaoDuanGuid and
            // DanWeiGCNo=@DanWeiGCNo and QingDanNo=@QingDanNo". With no matching rows, max returns
            // NULL, ExecuteToString turns it into "", and that string goes to
            // ComFunction.ToDecimalNew together with 0.
            List<pars> list = new List<pars>();
            list.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            list.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });
            list.Add(new pars() { name = "QingDanNo", value = QingDanNo });
            return ComFunction.ToDecimalNew(ExecuteToString("select max(ZongHeUnitPrice) from PingBiao_TB_QingDanItem where ", "", list), 0);
        }

        /// <summary>
        /// Positional scalar query: applies the Oracle placeholder swap, binds the values as "1",
        /// "2", … with their dbtype, and returns the first column of the first row as a string, or
        /// "".
        /// </summary>
        public string ExecuteToString(string sql, List<pars> pars)
        {
            string retVal = "";
            sql = replaceSqlByDatabase(sql);
            DbCommand cmd = Db.GetSqlStringCommand(sql);
            for (int i = 0; i < pars.Count; i++)
            {
                Db.AddInParameter(cmd, (i + 1).ToString(), pars[i].dbtype, pars[i].value);
            }
            cmd.Connection = this.Connection;
            cmd.CommandTimeout = 0;
            object str = cmd.ExecuteScalar();
            if (str != null)
                retVal = str.ToString();
            return retVal;

        }

        /// <summary>
        /// Binds the values as strings under positional names and uses the SQL text as given.
        /// </summary>
        public string ExecuteToStringCsh(string strSQL, List<object> pars)
        {
            string retVal = "";
            DbCommand cmd = Db.GetSqlStringCommand(strSQL);
            object str;
            for (int i = 0; i < pars.Count; i++)
            {
                Db.AddInParameter(cmd, (i + 1).ToString(), DbType.String, pars[i]);
            }
            cmd.Connection = this.Connection;
            cmd.CommandTimeout = 0;
            str = cmd.ExecuteScalar();
            if (str != null)
                retVal = str.ToString();
            return retVal;
        }

        #endregion

        #region 执行sql语句，返回int
        /// <summary>
        /// Generates the same name=value WHERE text as the other overloads. int.TryParse leaves
        /// retVal at 0 when parsing fails, so NULL, no rows, a decimal such as "12.5" and numbers
        /// outside the int range all return 0, while "42" returns 42.
        /// </summary>
        public int ExecuteToInt(string sql, string sqlgdtj, List<pars> pars)
        {
            int retVal = 0;
            if (Db.DbProviderFactory.ToString() == "System.Data.OracleClient.OracleClientFactory")
            {
                for (int i = 0; i < pars.Count; i++)
                {
                    if (i > 0)
                        sql += " and";
                    sql = sql + " " + pars[i].name + "=:" + pars[i].name;
                }
            }
            else
            {
                for (int i = 0; i < pars.Count; i++)
                {
                    if (i > 0)
                        sql += " and";
                    sql = sql + " " + pars[i].name + "=@" + pars[i].name;
                }
            }
            sql = sql + " " + sqlgdtj;
            DbCommand cmd = Db.GetSqlStringCommand(sql);
            for (int i = 0; i < pars.Count; i++)
            {
                Db.AddInParameter(cmd, pars[i].name, pars[i].dbtype, pars[i].value);

            }
            cmd.Connection = this.Connection;
            cmd.CommandTimeout = 0;
            object str = cmd.ExecuteScalar();
            if (str != null)
                int.TryParse(str.ToString(), out retVal);
            return retVal;

        }

        /// <summary>
        /// Positional version of the int query. The same 0 fallback applies to NULL, empty and
        /// non-integer results.
        /// </summary>
        public int ExecuteToInt(string sql, List<pars> pars)
        {
            int retVal = 0;
            sql = replaceSqlByDatabase(sql);
            DbCommand cmd = Db.GetSqlStringCommand(sql);
            object str;
            for (int i = 0; i < pars.Count; i++)
            {
                Db.AddInParameter(cmd, (i + 1).ToString(), pars[i].dbtype, pars[i].value);
            }
            cmd.Connection = this.Connection;
            cmd.CommandTimeout = 0;
            str = cmd.ExecuteScalar();
            if (str != null)
                int.TryParse(str.ToString(), out retVal);
            return retVal;

        }
        /// <summary>
        /// Raw-text int query with no parameters and no placeholder substitution. A count of 7
        /// returns 7, and anything int.TryParse rejects returns 0.
        /// </summary>
        public int ExecuteToInt(string strSQL)
        {
            int retVal = 0;
            DbCommand cmd = Db.GetSqlStringCommand(strSQL);
            cmd.Connection = this.Connection;
            cmd.CommandTimeout = 0;
            object str = cmd.ExecuteScalar();
            if (str != null)
                int.TryParse(str.ToString(), out retVal);
            return retVal;
        }
        #endregion

        #region 执行sql语句，无返回值
        /// <summary>
        /// Generates the same name=value WHERE text as the query overloads, so "DELETE FROM T
        /// WHERE" plus its pars entries becomes a condition-bound statement. The affected row count
        /// is discarded.
        /// </summary>
        public void ExecuteNonQuery(string sql, string sqlgdtj, List<pars> pars)
        {
            if (Db.DbProviderFactory.ToString() == "System.Data.OracleClient.OracleClientFactory")
            {
                for (int i = 0; i < pars.Count; i++)
                {
                    if (i > 0)
                        sql += " and";
                    sql = sql + " " + pars[i].name + "=:" + pars[i].name;
                }
            }
            else
            {
                for (int i = 0; i < pars.Count; i++)
                {
                    if (i > 0)
                        sql += " and";
                    sql = sql + " " + pars[i].name + "=@" + pars[i].name;
                }
            }
            sql = sql + " " + sqlgdtj;
            DbCommand cmd = Db.GetSqlStringCommand(sql);
            for (int i = 0; i < pars.Count; i++)
            {
                Db.AddInParameter(cmd, pars[i].name, pars[i].dbtype, pars[i].value);

            }
            cmd.Connection = this.Connection;
            cmd.CommandTimeout = 0;
            cmd.ExecuteNonQuery();

        }

        /// <summary>
        /// Positional non-query: applies the Oracle placeholder swap and names the parameters "1",
        /// "2", …. The affected row count is not returned.
        /// </summary>
        public void ExecuteNonQuery(string sql, List<pars> pars)
        {
            sql = replaceSqlByDatabase(sql);
            DbCommand cmd = Db.GetSqlStringCommand(sql);
            for (int i = 0; i < pars.Count; i++)
            {
                Db.AddInParameter(cmd, (i + 1).ToString(), pars[i].dbtype, pars[i].value);
            }
            cmd.Connection = this.Connection;
            cmd.CommandTimeout = 0;
            cmd.ExecuteNonQuery();

        }

        /// <summary>
        /// Executes the text as given, with no parameters and no timeout limit.
        /// </summary>
        public void ExecuteNonQuery(string strSQL)
        {
            DbCommand cmd = Db.GetSqlStringCommand(strSQL);
            cmd.Connection = this.Connection;
            cmd.CommandTimeout = 0;
            cmd.ExecuteNonQuery();
        }
        #endregion

        #region 针对oracle替换sql中的占位符@
        /// <summary>
        /// 针对oracle替换sql中的占位符@
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public string replaceSqlByDatabase(string sql)
        {
            // Only the OracleClient factory triggers the rewrite, which replaces every '@' in the
            // text with ':', including any inside string literals. For example,
            // "BiaoDuanGuid=@BiaoDuanGuid" becomes "BiaoDuanGuid=:BiaoDuanGuid". Other providers
            // get the text back unchanged.
            if (Db.DbProviderFactory.ToString() == "System.Data.OracleClient.OracleClientFactory")
                return sql.Replace("@", ":");
            else
                return sql;
        }
        #endregion
        /// <summary>
        /// pars参数
        /// </summary>
        /// <param name="paras"></param>
        /// <param name="BiaoDuanGuid"></param>
        public void AddParas(ref List<pars> paras, string BiaoDuanGuid)
        {
            // Replaces the caller's list outright rather than appending to it, so anything already
            // in it is dropped. The single entry has no name, which suits the positional overloads
            // that ignore names.
            paras = new List<pars>();
            paras.Add(new pars { value = BiaoDuanGuid });
        }
        /// <summary>
        /// Creates named entries for the name=value overloads. Their order fixes the order of the
        /// generated conditions, with BiaoDuanGuid first.
        /// </summary>
        public void AddParas(ref List<pars> paras, string BiaoDuanGuid, string DanWeiGuid)
        {
            paras = new List<pars>();
            paras.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            paras.Add(new pars { name = "DanWeiGuid", value = DanWeiGuid });
        }
        /// <summary>
        /// The three names become both column names and parameter names in the generated WHERE
        /// text, so DanweiGcNo is matched against the table exactly as written here.
        /// </summary>
        public void AddParas(ref List<pars> paras, string BiaoDuanGuid, string DanWeiGuid, string DanweiGcNo)
        {
            paras = new List<pars>();
            paras.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            paras.Add(new pars { name = "DanWeiGuid", value = DanWeiGuid });
            paras.Add(new pars { name = "DanweiGcNo", value = DanweiGcNo });
        }
        /// <summary>
        /// pars参数
        /// </summary>
        /// <param name="parameters"></param>
        public List<pars> AddParas(List<object> parameters)
        {
            // Wraps each object as an unnamed entry, in the same order, for the positional
            // overloads where the index becomes the parameter name. An empty input gives an empty
            // list.
            List<pars> parameters2 = new List<pars>();
            foreach (object str in parameters)
                parameters2.Add(new pars { value = str });
            return parameters2;
        }
        public List<pars> AddParas(params object[] args)
        {
            // Same as the List overload but takes the values inline: AddParas(guid, "1") yields
            // two unnamed entries, bound as "1" and "2".
            List<pars> parameters = new List<pars>();
            foreach (object str in args)
                parameters.Add(new pars { value = str });
            return parameters;
        }

        /// <summary>
        /// Returns an empty DataTable whose columns are exactly the listed fields, in list order,
        /// with the table's own schema, ready to receive rows before an insert.
        /// </summary>
        public DataTable BeginInsert(string tableName, string fieldList)
        {
            //创建数据库连接

            DbConnection conn = Db.CreateConnection();

            //创建指令查询要插入的字段

            DbCommand oWriteCommand = Db.GetSqlStringCommand("select * from " + tableName + " where 1=2");

            oWriteCommand.CommandTimeout = 0;

            string strFieldNames = "";

            // The where 1=2 condition returns no rows, so this first query fetches only the
            // table's full column schema.
            DataTable o = Db.ExecuteDataSet(oWriteCommand).Tables[0];

            // fieldList is split on commas without trimming, so entries must not contain spaces. A
            // name not found in the schema makes Columns[field] return null, and the ColumnName
            // access then throws.
            foreach (string field in fieldList.Split(','))

            {

                // Column lookup by name falls back to a case-insensitive match, so the second
                // query uses the table's own spelling. A request for "danweiguid" is written as
                // "DanWeiGuid" if that is the column's name.
                strFieldNames += o.Columns[field].ColumnName + ",";

            }

            strFieldNames = strFieldNames.TrimEnd(',');

            // The second schema-only query narrows the result to the requested columns, giving an
            // empty table with their database types.
            oWriteCommand = Db.GetSqlStringCommand("select " + strFieldNames + " from " + tableName + " where 1=2");


            oWriteCommand.CommandTimeout = 0;

            return Db.ExecuteDataSet(oWriteCommand).Tables[0];
        }

        /// <summary>
        /// 使用SqlBulkCopy加批量入库数据库方法开发
        /// </summary>
        /// <param name="dtSource">要入库的DataTable内存内保存的数据</param>
        /// <param name="tableName">要插入到的数据库表名</param>
        /// <param name="batchSize">批处理记录数</param>
        /// <returns></returns>
        public void ExecDBSaveTable_SqlBulkCopy(DataTable dtSource, string tableName, int batchSize,string fields)
        {
            // Chooses the insert strategy from the connection's runtime type: SqlBulkCopy for SQL
            // Server, a DataAdapter with a command builder for OleDb and Oracle, and a DataAdapter
            // with a generated or hand-built INSERT for SQLite. Any other connection type writes
            // nothing.
            if (Connection is System.Data.SqlClient.SqlConnection)
            {
                // The scope creates an ambient transaction and the shared connection is enlisted
                // in it explicitly. The bulk copy commits only when Complete runs before disposal;
                // an exception from WriteToServer leaves the scope uncompleted and the copy is
                // rolled back.
                using (TransactionScope tx = new TransactionScope())
                {
                    Connection.EnlistTransaction(System.Transactions.Transaction.Current);
                    using (System.Data.SqlClient.SqlBulkCopy sqlbulkcopyInst = new System.Data.SqlClient.SqlBulkCopy((System.Data.SqlClient.SqlConnection)Connection))
                    {
                        sqlbulkcopyInst.DestinationTableName = tableName;

                        // Rows are sent 800 per batch, with a 100-second timeout for the
                        // operation.
                        sqlbulkcopyInst.BatchSize = 800;
                        sqlbulkcopyInst.BulkCopyTimeout = 100;

                        // A null or empty source skips the copy, but the scope still completes, so
                        // the call succeeds without writing anything.
                        if (dtSource != null && dtSource.Rows.Count != 0)
                        {
                            //使用SqlBulkCopy对内存中的DataTable内的数据插入到数据库
                            for (int i = 0; i < dtSource.Columns.Count; i++)
                            {
                                // Columns are mapped by identical name, so every column of
                                // dtSource must exist under the same name in the destination
                                // table. Destination columns missing from dtSource receive no
                                // value from the copy.
                                sqlbulkcopyInst.ColumnMappings.Add(dtSource.Columns[i].ColumnName, dtSource.Columns[i].ColumnName);
                            }
                            try
                            {
                                sqlbulkcopyInst.WriteToServer(dtSource);
                            }
                            catch (Exception ex)
                            {
                                throw ex;
                            }
                        }
                        tx.Complete();
                    }
                }
            }
            else if (Connection is System.Data.OleDb.OleDbConnection)
            {
                // BeginTransaction needs the shared connection open. If anything below throws, the
                // transaction is disposed without a commit, so the inserts are rolled back
                // together.
                using (DbTransaction trans = Connection.BeginTransaction())
                {
                // The 1<>1 condition returns no rows. The select only tells the command builder
                // which table and columns the INSERT should cover, so fields must name columns of
                // tableName.
                string strSQL = "select " + fields + " from " + tableName + " where 1<>1";
                DbCommand cmd = Db.GetSqlStringCommand(strSQL);
                cmd.CommandTimeout = Int32.MaxValue;
                cmd.Transaction = trans;
                cmd.Connection = Connection;
                DbDataAdapter da = Db.GetDataAdapter();
                da.SelectCommand = cmd;
                System.Data.OleDb.OleDbCommandBuilder myCB = new System.Data.OleDb.OleDbCommandBuilder();
                myCB.DataAdapter = da as System.Data.OleDb.OleDbDataAdapter;
                // GetInsertCommand derives the INSERT statement from the columns returned by the
                // adapter's select, so it covers exactly the listed fields.
                da.InsertCommand = (DbCommand)myCB.GetInsertCommand();
                da.SelectCommand.Transaction = trans;
                da.InsertCommand.Transaction = trans;
                // UpdateRowSource.None stops the adapter from mapping any output values back into
                // each row after its insert.
                da.InsertCommand.UpdatedRowSource = UpdateRowSource.None;
                // Rows are copied into a clone through NewRow and Rows.Add, so each one is in the
                // Added state. DataAdapter.Update issues INSERTs only for Added rows, and rows of
                // dtSource could be Unchanged, for example after AcceptChanges.
                DataTable dt = dtSource.Clone();
                foreach (DataRow sour in dtSource.Rows)
                {
                    DataRow row = dt.NewRow();
                    row.ItemArray = sour.ItemArray;
                    dt.Rows.Add(row);
                }
                da.Update(dt);
                // Commits only after Update has sent every row, so either all rows of dtSource are
                // stored or, if an exception occurs, none are.
                trans.Commit();
                }
            }
            else if (Connection is System.Data.OracleClient.OracleConnection)
            {
                // Same adapter path as the OleDb branch, with the OracleClient command builder
                // producing the INSERT.
                using (DbTransaction trans = Connection.BeginTransaction())
                {
                string strSQL = "select " + fields + " from " + tableName + " where 1<>1";
                DbCommand cmd = Db.GetSqlStringCommand(strSQL);
                cmd.CommandTimeout = Int32.MaxValue;
                cmd.Transaction = trans;
                cmd.Connection = Connection;
                DbDataAdapter da = Db.GetDataAdapter();
                da.SelectCommand = cmd;
                System.Data.OracleClient.OracleCommandBuilder myCB = new System.Data.OracleClient.OracleCommandBuilder();
                myCB.DataAdapter = da as System.Data.OracleClient.OracleDataAdapter;
                da.InsertCommand = (DbCommand)myCB.GetInsertCommand();
                da.SelectCommand.Transaction = trans;
                da.InsertCommand.Transaction = trans;
                da.InsertCommand.UpdatedRowSource = UpdateRowSource.None;
                DataTable dt = dtSource.Clone();
                foreach (DataRow sour in dtSource.Rows)
                {
                    DataRow row = dt.NewRow();
                    row.ItemArray = sour.ItemArray;
                    dt.Rows.Add(row);
                }
                da.Update(dt);
                trans.Commit();
                }
            }
            else if (Connection.GetType().Name.Equals("SQLiteConnection"))
            {
                // SQLite path: the provider factory supplies the command builder, so no SQLite
                // type is referenced directly here.
                using (DbTransaction trans = Connection.BeginTransaction())
                {
                    string strSQL = "select " + fields + " from " + tableName + " where 1<>1";
                    DbCommand cmd = Db.GetSqlStringCommand(strSQL);
                    cmd.CommandTimeout = Int32.MaxValue;
                    cmd.Transaction = trans;
                    cmd.Connection = Connection;
                    DbDataAdapter da = Db.GetDataAdapter();
                    da.SelectCommand = cmd;
                    DbCommandBuilder myCB = Db.DbProviderFactory.CreateCommandBuilder();
                    myCB.DataAdapter = da;


                    // If the builder cannot produce an INSERT, any exception is caught and the
                    // command is built by hand from GetInsertCmd. It gets one input parameter per
                    // field, and each parameter's SourceColumn tells the adapter which row value
                    // to bind for every insert.
                    try
                    {
                        da.InsertCommand = myCB.GetInsertCommand();
                    }
                    catch
                    {
                        DbCommand insertCommand = Connection.CreateCommand();
                        insertCommand.CommandText = GetInsertCmd(tableName, fields);
                        insertCommand.CommandTimeout = Int32.MaxValue;
                        insertCommand.Transaction = trans;
                        insertCommand.Connection = Connection;
                        foreach (string field in fields.Split(','))
                        {
                            IDataParameter param = cmd.CreateParameter();
                            param.ParameterName = field;
                            // Parameter types follow the source column: int gives Int32, decimal
                            // gives Decimal, and every other type, including double and DateTime,
                            // is sent as String.
                            if (dtSource.Columns[field].DataType == typeof(int))
                                param.DbType = DbType.Int32;
                            else if (dtSource.Columns[field].DataType == typeof(decimal))
                                param.DbType = DbType.Decimal;
                            else
                                param.DbType = DbType.String;
                            param.Direction = System.Data.ParameterDirection.Input;
                            param.SourceColumn = dtSource.Columns[field].ColumnName;
                            insertCommand.Parameters.Add(param);
                        }
                        da.InsertCommand = insertCommand;
                    }


                    da.SelectCommand.Transaction = trans;
                    da.InsertCommand.Transaction = trans;
                    da.InsertCommand.UpdatedRowSource = UpdateRowSource.None;
                    // As in the other adapter branches, a clone with freshly added rows puts every
                    // row in the Added state, so Update inserts all of them within the
                    // transaction.
                    DataTable dt = dtSource.Clone();
                    foreach (DataRow sour in dtSource.Rows)
                    {
                        DataRow row = dt.NewRow();
                        row.ItemArray = sour.ItemArray;
                        dt.Rows.Add(row);
                    }
                    da.Update(dt);
                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="sTableName"></param>
        /// <param name="sFiled"></param>
        /// <returns></returns>
        protected static string GetInsertCmd(string sTableName, string sFiled)
        {
            // Builds a parameterised INSERT with bracketed identifiers. For table T and fields "A,
            // B" it returns "INSERT INTO [T] ([A], [B]) VALUES (@A, @B)".
            StringBuilder sbSql = new StringBuilder();
            StringBuilder sbFiled = new StringBuilder();
            StringBuilder sbValue = new StringBuilder();

            int i = 1;

            string[] fields = sFiled.Split(',');

            foreach (string key in fields)
            {
                sbFiled.AppendFormat("[{0}]", key.Trim());
                sbValue.AppendFormat("@{0}", key.Trim());
                // The counter i is 1-based, so a separator follows every field except the last,
                // and a single field yields "([A]) VALUES (@A)".
                if (i < fields.Length)
                {
                    sbFiled.Append(", ");
                    sbValue.Append(", ");
                }
                ++i;
            }
            sbSql.AppendFormat("INSERT INTO [{0}] ({1}) VALUES ({2})", sTableName, sbFiled.ToString(), sbValue.ToString());

            return sbSql.ToString();
        }

        /// <summary>
        /// 根据标段 筛选的单位信息
        /// </summary>
        /// <param name="BiaoDuanGuid"></param>
        /// <returns></returns>
        public DataView GetAllDanWei(string BiaoDuanGuid)
        {
            // Returns all bid-opening records of the section in Row_ID order, whether or not they
            // take part in review. The text uses '@' and is converted for Oracle.
            string sql = "SELECT * FROM PingBiao_KaibiaoTouBiao " +
                       "WHERE " +
                       " BiaoDuanGuid=@BiaoDuanGuid " +
                       " order by Row_ID asc";
            sql = replaceSqlByDatabase(sql);
            DbCommand cmd = Db.GetSqlStringCommand(sql);
            Db.AddInParameter(cmd, "BiaoDuanGuid", DbType.String, BiaoDuanGuid);
            return Db.ExecuteDataView(cmd);
        }

        public DataView GetAllCanYuChuBuPSDanWei(string BiaoDuanGuid)
        {
            // Returns only bidders with IsCanYuPb='1'. AnBiaoNo is returned a second time, as
            // AnBiaoName, ahead of all the table's columns.
            string sql = "SELECT AnBiaoNo AS AnBiaoName,* FROM PingBiao_KaibiaoTouBiao " +
                      "WHERE" +
                       " BiaoDuanGuid=@BiaoDuanGuid and IsCanYuPb='1'" +
                       " order by Row_ID ";
            // Oracle does not allow an unqualified * alongside another select item, so its text
            // names the table in PingBiao_KaibiaoTouBiao.* and uses the :BiaoDuanGuid placeholder
            // directly.
            if (IsOracle())
            {
                sql = "SELECT AnBiaoNo AS AnBiaoName,PingBiao_KaibiaoTouBiao.* FROM PingBiao_KaibiaoTouBiao " +
                      "WHERE" +
                       " BiaoDuanGuid=:BiaoDuanGuid " +
                       " and IsCanYuPb='1'" +
                       " order by Row_ID ";
            }
            DbCommand cmd = Db.GetSqlStringCommand(sql);
            Db.AddInParameter(cmd, "BiaoDuanGuid", DbType.String, BiaoDuanGuid);
            return Db.ExecuteDataView(cmd);
        }

        /// <summary>
        ///  获取通过初步评审的单位
        /// </summary>
        /// <param name="BiaoDuanGuid"></param>
        public DataView SelectPassRecord(string BiaoDuanGuid, string IsFeiBiao)
        {
            // Both values are matched exactly, so passing "0" for IsFeiBiao returns only records
            // whose IsFeiBiao column equals "0". The query has no ordering clause.
            List<pars> ldp = new List<pars>();
            ldp.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            ldp.Add(new pars { name = "IsFeiBiao", value = IsFeiBiao });
            return this.ExecuteDataView(@"SELECT  * FROM PingBiao_KaibiaoTouBiao WHERE ", "", ldp);
        }
        /// <summary>
        /// 获取通过初步评审的单位
        /// </summary>
        /// <param name="BiaoDuanGuid"></param>
        public DataView SelectPassRecord(string BiaoDuanGuid)
        {
            // Returns only records with ISNextPass='1', ordered by Row_ID. The qualified star
            // works in both dialects, so swapping '@' for ':' is the only Oracle change.
            string sql = "SELECT AnBiaoNo AS AnBiaoName,PingBiao_KaibiaoTouBiao.* FROM PingBiao_KaibiaoTouBiao WHERE " +
                     " BiaoDuanGuid=@BiaoDuanGuid AND ISNextPass ='1' order by Row_ID";
            sql = replaceSqlByDatabase(sql);
            DbCommand cmd = Db.GetSqlStringCommand(sql);
            Db.AddInParameter(cmd, "BiaoDuanGuid", DbType.String, BiaoDuanGuid);
            return Db.ExecuteDataView(cmd);
        }
        /// <summary>
        /// 函数名：CheckItem
        /// 功能描述：指标检查
        /// </summary>
        public virtual void CheckItem(string BiaoDuanGuid)
        {
            // Walks the participating bidders from GetAllCanYuChuBuPSDanWei in Row_ID order and
            // runs the per-bidder check for each, passing its DanWeiGuid and DanWeiName.
            DataView dvwPassRecord = this.GetAllCanYuChuBuPSDanWei(BiaoDuanGuid);
            for (int i = 0; i < dvwPassRecord.Count; i++)
            {
                this.CheckItem(BiaoDuanGuid, dvwPassRecord[i]["DanWeiGuid"].ToString(), dvwPassRecord[i]["DanWeiName"].ToString());
            }
        }
        /// <summary>
        /// 函数名：CheckItem
        /// 功能描述：指标检查
        /// </summary>
        public virtual void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            // Loads the unit-project list once, from SelectDWGC with DanWeiGuid ZB001, and keeps
            // it in DanWeiGCNODv. Later calls reuse it, even for another section, until something
            // sets the field back to null.
            if (DanWeiGCNODv == null)
                DanWeiGCNODv = this.SelectDWGC(BiaoDuanGuid, "ZB001");
            for (int i = 0; i < DanWeiGCNODv.Count; i++)
            {

                // Each bidder is checked once per unit project, so the five-argument hook is
                // called bidders × projects times; for example, 3 bidders and 4 projects give 12
                // calls.
                this.CheckItem(BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCNODv[i]["DanWeiGCNo"].ToString(), DanWeiGCNODv[i]["DanWeiGCName"].ToString());
            }
        }
        /// <summary>
        /// 函数名：CheckItem
        /// 功能描述：指标检查
        /// </summary>
        protected virtual void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {

        }
        /// <summary>
        /// Caches the unit-project list read by the three-argument CheckItem. It is protected so
        /// derived classes can fill or clear it.
        /// </summary>
        protected DataView DanWeiGCNODv = null;
        protected DataView DXGCDv = null;
        /// <summary>
        /// 根据条件查询数据库返回DataView
        /// </summary>
        /// <param name="BiaoDuanGuid"></param>
        /// <param name="DanWeiGuid"></param>
        /// <returns></returns>
        public virtual DataView SelectDWGC(string BiaoDuanGuid, string DanWeiGuid)
        {
            // Generates "SELECT * FROM PingBiao_ZB_DanWeiGC WHERE BiaoDuanGuid=@BiaoDuanGuid and
            // DanWeiGuid=@DanWeiGuid and GCType='2'", so only that party's GCType 2 rows come
            // back. SelectDXGC runs the same query for GCType 1.
            List<pars> pInfo = new List<pars>();
            pInfo.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            pInfo.Add(new pars { name = "DanWeiGuid", value = DanWeiGuid });
            string sql = "SELECT * FROM PingBiao_ZB_DanWeiGC WHERE";
            return this.ExecuteDataView(sql, "and GCType='2'", pInfo);
        }


        /// <summary>
        /// 根据条件查询业主项目
        /// </summary>
        /// <param name="BiaoDuanGuid"></param>
        /// <param name="GcType"></param>
        /// <returns></returns>
        public DataView SelectZhaoBiaoDWGC(string BiaoDuanGuid, string GcType)
        {
            // Filters by the given GcType and fixes DanWeiGuid to ZB001 through the appended tail,
            // giving "... WHERE BiaoDuanGuid=@BiaoDuanGuid and GcType=@GcType And
            // DanWeiGuid='ZB001'".
            List<pars> pInfo = new List<pars>();
            pInfo.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            pInfo.Add(new pars { name = "GcType", value = GcType });
            string sql = "SELECT * FROM PingBiao_ZB_DanWeiGC WHERE";
            return this.ExecuteDataView(sql, "And DanWeiGuid='ZB001'", pInfo);
        }

        /// <summary>
        /// 根据条件查询数据库返回DataView
        /// </summary>
        /// <param name="BiaoDuanGuid"></param>
        /// <param name="DanWeiGuid"></param>
        /// <returns></returns>
        public virtual DataView SelectDXGC(string BiaoDuanGuid, string DanWeiGuid)
        {
            List<pars> pInfo = new List<pars>();
            pInfo.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            pInfo.Add(new pars { name = "DanWeiGuid", value = DanWeiGuid });
            string sql = "SELECT * FROM PingBiao_ZB_DanWeiGC WHERE";
            return this.ExecuteDataView(sql, "and GCType='1'", pInfo);
        }

        /// <summary>
        /// 评标价计算方式（0：最终报价 1：投标价/最终报价）
        /// </summary>
        public string PBJCalcType
        {
            get
            {
                // Each read runs a new query for the section held in the BiaoDuanGuid property, so
                // Init must have run first. A section without a parameter row yields "".
                List<pars> pInfo = new List<pars>();
                pInfo.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
                string sql = "SELECT PBJCalcType FROM PingBiao_Parameter WHERE";
                return this.ExecuteToString(sql, "", pInfo);
            }
        }

        /// <summary>
        /// 暂估价合计
        /// </summary>
        public string Zgj
        {
            get
            {
                // Queries PingBiao_Parameter afresh on every access, using the BiaoDuanGuid
                // property, and returns the value as text; no row gives "".
                List<pars> pInfo = new List<pars>();
                pInfo.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
                string sql = "SELECT Zgj FROM PingBiao_Parameter WHERE ";
                return this.ExecuteToString(sql, "", pInfo);
            }
        }
        /// <summary>
        /// 暂列金额合计
        /// </summary>
        public string Zlje
        {
            get
            {
                // Same per-access lookup as Zgj, reading the Zlje column of the section's
                // parameter row.
                List<pars> pInfo = new List<pars>();
                pInfo.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
                string sql = "SELECT Zlje FROM PingBiao_Parameter WHERE";
                return this.ExecuteToString(sql, "", pInfo);
            }
        }
        public DataView TBResourceDv_Jgcl = null;
        /// <summary>
        /// Leaves all state unset. The configuration objects must be assigned and Init called
        /// before any query helper is used.
        /// </summary>
        public QingBiaoBase()
        {

        }
        /// <summary>
        /// 加载投标人材料入库（单位标段，材料id为键，材料单价为值）
        /// </summary>
        /// <returns></returns>
        protected Dictionary<string, Dictionary<string, Hashtable>> Load_ResourceCaiLiaoPrice(string BiaoDuanGuid)
        {
            // The result maps DanWeiGuid to unit project number to a Hashtable from ResourceId to
            // ResourceUnitPrice. For example, a Row with ResourceId R1 and price 12.5 for unit
            // project 01 of bidder D1 ends up as retVal["D1"]["01"]["R1"] = "12.5".
            Dictionary<string, Dictionary<string, Hashtable>> retVal = new Dictionary<string, Dictionary<string, Hashtable>>();
            // This Frame_Config flag decides where the unit project number comes from. Only the
            // exact text "1" selects the mode that reads DanWeiGCNo from the JSGC_PB_EcoFile
            // record; any other value, or a missing row, uses the DanWeiGCNO attribute on each XML
            // Row.
            string sqlEcoFile = "select ConfigValue from  Frame_Config where ConfigName='是否启用新JSGC_PB_EcoFile导入模式'";
            string UsedEcoFile = ExecuteToString(sqlEcoFile);
            #region ACCESS，Oracle，Sqlite数据库
            // The condition reduces to IsAccess() || IsOracle() || IsSqlite(). Those databases
            // parse the XML here in .NET, while any other provider shreds it in SQL with CROSS
            // APPLY.
            if (!(!IsAccess() && !IsOracle()) || IsSqlite())
            {
                if (UsedEcoFile != "1")
                {
                    List<pars> ldp = new List<pars>();
                    ldp.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
                    string sql = "SELECT DanWeiGuid,RcjhzMXContent FROM JSGC_PB_EcoFile where ";
                    DataView dv = this.ExecuteDataView(sql, "", ldp);
                    foreach (DataRowView drvEco in dv)
                    {
                        byte[] bRcjhzMXContent = null;
                        // The blob is read with an as cast, so a NULL or non-binary column gives
                        // null. That record is then skipped, just like an empty array.
                        if (dv.Count > 0) bRcjhzMXContent = drvEco["RcjhzMXContent"] as byte[];
                        if (bRcjhzMXContent == null || bRcjhzMXContent.Length == 0)
                        { }
                        else
                        {
                            System.Xml.XmlDocument rcjhzMxContentDoc = new System.Xml.XmlDocument();
                            // Clearing XmlResolver stops the document from fetching external DTDs
                            // or entities while it loads.
                            rcjhzMxContentDoc.XmlResolver = null;
                            MemoryStream memory = new MemoryStream(bRcjhzMXContent);
                            rcjhzMxContentDoc.Load(memory);
                            // descendant::Row finds Row elements at any depth, so the root
                            // element's name does not matter on this path.
                            System.Xml.XmlNodeList nodes = rcjhzMxContentDoc.SelectNodes("descendant::Row");
                            foreach (System.Xml.XmlNode node in nodes)
                            {
                                string DanWeiGuid = drvEco["DanWeiGuid"].ToString();
                                Dictionary<string, Hashtable> UDanWeiGCNO = null;
                                if (retVal.ContainsKey(DanWeiGuid))
                                    UDanWeiGCNO = retVal[DanWeiGuid];
                                else
                                {
                                    UDanWeiGCNO = new Dictionary<string, Hashtable>();
                                    retVal.Add(DanWeiGuid, UDanWeiGCNO);
                                }
                                // Every Row must carry DanWeiGCNO, ResourceId and
                                // ResourceUnitPrice attributes. A missing one makes
                                // Attributes[...] return null, and the .Value access then throws.
                                string DanWeiGCNO = node.Attributes["DanWeiGCNO"].Value;

                                Hashtable htResource = null;
                                if (UDanWeiGCNO.ContainsKey(DanWeiGCNO))
                                    htResource = UDanWeiGCNO[DanWeiGCNO];
                                else
                                {
                                    htResource = new Hashtable();
                                    UDanWeiGCNO.Add(DanWeiGCNO, htResource);
                                }

                                // The first price seen for a ResourceId within a bidder's unit
                                // project wins. Later duplicates, from this blob or from another
                                // record for the same pair, are ignored.
                                if (!htResource.ContainsKey(node.Attributes["ResourceId"].Value))
                                {
                                    htResource.Add(node.Attributes["ResourceId"].Value, node.Attributes["ResourceUnitPrice"].Value);
                                }
                            }
                        }
                    }
                }
                else
                {
                    List<pars> ldp = new List<pars>();
                    ldp.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
                    string sql = "SELECT DanWeiGuid,RcjhzMXContent,DanWeiGCNo FROM JSGC_PB_EcoFile where";
                    DataView dv = this.ExecuteDataView(sql, "", ldp);
                    foreach (DataRowView drvEco in dv)
                    {
                        byte[] bRcjhzMXContent = null;
                        if (dv.Count > 0) bRcjhzMXContent = drvEco["RcjhzMXContent"] as byte[];
                        if (bRcjhzMXContent == null || bRcjhzMXContent.Length == 0)
                        { }
                        else
                        {
                            System.Xml.XmlDocument rcjhzMxContentDoc = new System.Xml.XmlDocument();
                            rcjhzMxContentDoc.XmlResolver = null;
                            MemoryStream memory = new MemoryStream(bRcjhzMXContent);
                            rcjhzMxContentDoc.Load(memory);
                            System.Xml.XmlNodeList nodes = rcjhzMxContentDoc.SelectNodes("descendant::Row");
                            foreach (System.Xml.XmlNode node in nodes)
                            {
                                string DanWeiGuid = drvEco["DanWeiGuid"].ToString();
                                Dictionary<string, Hashtable> UDanWeiGCNO = null;
                                if (retVal.ContainsKey(DanWeiGuid))
                                    UDanWeiGCNO = retVal[DanWeiGuid];
                                else
                                {
                                    UDanWeiGCNO = new Dictionary<string, Hashtable>();
                                    retVal.Add(DanWeiGuid, UDanWeiGCNO);
                                }
                                // In this mode the unit project number comes from the record's
                                // DanWeiGCNo column, so all Rows of one blob land in the same
                                // inner table.
                                string DanWeiGCNO = drvEco["DanWeiGCNo"].ToString();

                                Hashtable htResource = null;
                                if (UDanWeiGCNO.ContainsKey(DanWeiGCNO))
                                    htResource = UDanWeiGCNO[DanWeiGCNO];
                                else
                                {
                                    htResource = new Hashtable();
                                    UDanWeiGCNO.Add(DanWeiGCNO, htResource);
                                }

                                if (!htResource.ContainsKey(node.Attributes["ResourceId"].Value))
                                {
                                    htResource.Add(node.Attributes["ResourceId"].Value, node.Attributes["ResourceUnitPrice"].Value);
                                }
                            }
                        }
                    }
                }
            }
            #endregion
            #region 非ACCESS，非Oracle数据库
            else
            {

                string sql = "";
                List<pars> ldp = new List<pars>();
                ldp.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
                if (UsedEcoFile != "1")
                {
                    // The xml type's nodes() method turns each Row under /PingBiao_TB_Resource
                    // into a result row, and value() reads its attributes as varchar. The database
                    // does the parsing and returns one flat row per resource.
                    sql = "SELECT RowGuid,BiaoDuanGuid,DanWeiGuid,'0' ISBiaoDi,'2' GCType,nref.value('@ResourceType','varchar(100)') ResuurceType,nref.value('@ResourceId','varchar(100)') ResourceId,nref.value('@ResourceNO','varchar(100)') ResourceNO,nref.value('@ResourceName','varchar(100)') ResourceName,nref.value('@ResourceTypeName','varchar(1000)') ResourceTypeName,nref.value('@GuiGeXH','varchar(100)') GuiGeXH,nref.value('@Unit','varchar(100)') Unit,nref.value('@ResourceDingePrice','varchar(100)') ResourceDingePrice,nref.value('@ResourceUnitPrice','varchar(100)') ResourceUnitPrice,nref.value('@ChangDi','varchar(100)') ChangDi,nref.value('@GongHuoCS','varchar(100)')  GongHuoCS,nref.value('@DanWeiGCNO','varchar(100)') DanWeiGCNo,nref.value('@DanWeiGCName','varchar(100)') DanWeiGCName,nref.value('@Sl','varchar(100)') Sl,nref.value('@ResourceTotalPrice','varchar(100)') ResourcePrice,nref.value('@Zdjbz','varchar(100)') Zdjbz,nref.value('@ZcBz','varchar(100)') ZcBz, nref.value('@ZyclBz','varchar(100)') ZyclBz " +
                          "FROM JSGC_PB_EcoFile " +
                          "CROSS APPLY RcjhzMXContent.nodes('/PingBiao_TB_Resource/Row')AS R(nref)" +
                          "where ";
                }
                else
                {
                    // This mode reads DanWeiGCNo and DanWeiGCName from the record's columns and
                    // expects the Rows under /RcjhzMxContent instead. Rows under any other root
                    // produce no result rows.
                    sql = "SELECT RowGuid,BiaoDuanGuid,DanWeiGuid,'0' ISBiaoDi,'2' GCType,DanWeiGCNo,DanWeiGCName,nref.value('@ResourceType','varchar(100)') ResuurceType,nref.value('@ResourceId','varchar(100)') ResourceId,nref.value('@ResourceNO','varchar(100)') ResourceNO,nref.value('@ResourceName','varchar(100)') ResourceName,nref.value('@ResourceTypeName','varchar(1000)') ResourceTypeName,nref.value('@GuiGeXH','varchar(100)') GuiGeXH,nref.value('@Unit','varchar(100)') Unit,nref.value('@ResourceDingePrice','varchar(100)') ResourceDingePrice,nref.value('@ResourceUnitPrice','varchar(100)') ResourceUnitPrice,nref.value('@ChangDi','varchar(100)') ChangDi,nref.value('@GongHuoCS','varchar(100)')  GongHuoCS,nref.value('@Sl','varchar(100)') Sl,nref.value('@ResourceTotalPrice','varchar(100)') ResourcePrice,nref.value('@Zdjbz','varchar(100)') Zdjbz,nref.value('@ZcBz','varchar(100)') ZcBz, nref.value('@ZyclBz','varchar(100)') ZyclBz " +
                         "FROM JSGC_PB_EcoFile " +
                         "CROSS APPLY RcjhzMXContent.nodes('/RcjhzMxContent/Row')AS R(nref)" +
                         "where ";
                }
                // The generated text ends with "where  BiaoDuanGuid=@BiaoDuanGuid", so only this
                // section's files are shredded.
                DataView dvJgcl = this.ExecuteDataView(sql, "", ldp);
                foreach (DataRowView drvJgcl in dvJgcl)
                {
                    string DanWeiGuid = drvJgcl["DanWeiGuid"].ToString();
                    Dictionary<string, Hashtable> UDanWeiGCNO = null;
                    if (retVal.ContainsKey(DanWeiGuid))
                        UDanWeiGCNO = retVal[DanWeiGuid];
                    else
                    {
                        UDanWeiGCNO = new Dictionary<string, Hashtable>();
                        retVal.Add(DanWeiGuid, UDanWeiGCNO);
                    }
                    string dwgcNo = drvJgcl["DanWeiGCNo"].ToString();

                    Hashtable htResource = null;
                    if (UDanWeiGCNO.ContainsKey(dwgcNo))
                        htResource = UDanWeiGCNO[dwgcNo];
                    else
                    {
                        htResource = new Hashtable();
                        UDanWeiGCNO.Add(dwgcNo, htResource);
                    }

                    // Keys and values are the view's column objects. As on the XML path, the first
                    // ResourceId per bidder and unit project is kept and later duplicates are
                    // skipped.
                    if (!htResource.ContainsKey(drvJgcl["ResourceId"]))
                    {
                        htResource.Add(drvJgcl["ResourceId"], drvJgcl["ResourceUnitPrice"]);
                    }
                }
            }
            #endregion
            // A section with no files or no Rows returns an empty dictionary, never null.
            return retVal;
        }

        /// <summary>
        /// 重新生成评标报价，取清标前的数据
        /// </summary>
        public virtual void QingBiao_Reset()
        {
            
        }
    }
}
