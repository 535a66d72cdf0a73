/*
 * Maps rows of the PingBiao_ZB_ZhuanYeGCZGJ table to objects and loads them by section. A
 * QingBiaoBase is passed in at construction, and its Db is the Enterprise Library Database that
 * both GetItems overloads query. Each overload picks a parameter marker from the provider, runs a
 * parameterized SELECT and builds one instance per row. Those instances share the loader's
 * QingBiaoBase and get only the non-null columns. One overload filters by section and unit and
 * returns a dictionary keyed by Xh. The other returns the whole section, keyed first by unit
 * number and then by Xh.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.Common;
using System.Collections.Generic;
using Microsoft.Practices.EnterpriseLibrary.Data;


namespace Alvorio.PingBiao.QingBiao.Entity
{
	/// <summary>
	/// 实体类PingBiao_ZB_ZhuanYeGCZGJ 。(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	public class PingBiao_ZB_ZhuanYeGCZGJ
	{
		/// <summary>
		/// The given QingBiaoBase is the only route to the database. A null value surfaces as a
		/// NullReferenceException once a GetItems overload reads qbBase.Db.
		/// </summary>
		public PingBiao_ZB_ZhuanYeGCZGJ(QingBiaoBase qbBase)
		{
            this.qbBase = qbBase;
		}
        #region Model

        /// <summary>
        /// Backing fields for the properties below. The loaders do not select or copy the
        /// BelongXiaQuCode, OperateUserName, OperateDate, Row_ID, YearFlag or RowGuid columns, so
        /// these stay null, DateTime.MinValue or 0 on loaded objects.
        /// </summary>
        private string _BelongXiaQuCode;
        private string _OperateUserName;
        private DateTime _OperateDate;
        private int _Row_ID;
        private string _YearFlag;
        private string _RowGuid;
        private string _Xh;
        private string _Mc;
        private string _Gcnr;
        /// <summary>
        /// Stays at the decimal default 0 unless a loader assigns it.
        /// </summary>
        private decimal _Je;
        private string _Bz;
        private string _BiaoDuanGuid;
        private string _DanWeiGCName;
        private string _DanWeiGCNO;
        private string _GCType;
        /// <summary>
        /// 所属区划代码
        /// </summary>
        public string BelongXiaQuCode
        {
            set { _BelongXiaQuCode = value; }
            get { return _BelongXiaQuCode; }
        }
        /// <summary>
        /// 填写用户
        /// </summary>
        public string OperateUserName
        {
            set { _OperateUserName = value; }
            get { return _OperateUserName; }
        }
        /// <summary>
        /// 填写时间
        /// </summary>
        public DateTime OperateDate
        {
            set { _OperateDate = value; }
            get { return _OperateDate; }
        }
        public int Row_ID
        {
            set { _Row_ID = value; }
            get { return _Row_ID; }
        }
        /// <summary>
        /// 业务年度
        /// </summary>
        public string YearFlag
        {
            set { _YearFlag = value; }
            get { return _YearFlag; }
        }
        /// <summary>
        /// 标段GUID
        /// </summary>
        public string RowGuid
        {
            set { _RowGuid = value; }
            get { return _RowGuid; }
        }
        /// <summary>
        /// 序号
        /// </summary>
        public string Xh
        {
            set { _Xh = value; }
            get { return _Xh; }
        }
        /// <summary>
        /// 名称
        /// </summary>
        public string Mc
        {
            set { _Mc = value; }
            get { return _Mc; }
        }
        /// <summary>
        /// 工程内容
        /// </summary>
        public string Gcnr
        {
            set { _Gcnr = value; }
            get { return _Gcnr; }
        }
        /// <summary>
        /// 金额
        /// </summary>
        public decimal Je
        {
            set { _Je = value; }
            get { return _Je; }
        }
        /// <summary>
        /// 备注
        /// </summary>
        public string Bz
        {
            set { _Bz = value; }
            get { return _Bz; }
        }
        /// <summary>
        /// 标段GUID
        /// </summary>
        public string BiaoDuanGuid
        {
            set { _BiaoDuanGuid = value; }
            get { return _BiaoDuanGuid; }
        }
        /// <summary>
        /// 单位工程名称
        /// </summary>
        public string DanWeiGCName
        {
            set { _DanWeiGCName = value; }
            get { return _DanWeiGCName; }
        }
        /// <summary>
        /// 单位工程编号
        /// </summary>
        public string DanWeiGCNO
        {
            set { _DanWeiGCNO = value; }
            get { return _DanWeiGCNO; }
        }
        /// <summary>
        /// 表头类型
        /// </summary>
        public string GCType
        {
            set { _GCType = value; }
            get { return _GCType; }
        }
        #endregion Model
        #region  获取数据库数据
        /// <summary>
        /// Loads one unit of one section and keys each row by Xh. When nothing matches, an empty
        /// dictionary is returned.
        /// </summary>
        public Dictionary<string, PingBiao_ZB_ZhuanYeGCZGJ> GetItems(string BiaoDuanGuid,string DanWeiGCNO)
        {
            Dictionary<string, PingBiao_ZB_ZhuanYeGCZGJ> dictionary = new Dictionary<string, PingBiao_ZB_ZhuanYeGCZGJ>();
            Database db = qbBase.Db;
            string q = "";
            // The Oracle client expects :name parameters and other providers get @name. The choice
            // compares the factory's type name as a plain string.
            if (db.DbProviderFactory.ToString() == "System.Data.OracleClient.OracleClientFactory")
                q = "SELECT * FROM PingBiao_ZB_ZhuanYeGCZGJ WHERE  BiaoDuanGuid=:BiaoDuanGuid AND DanWeiGCNO=:DanWeiGCNO ";
            else
                q = "SELECT * FROM PingBiao_ZB_ZhuanYeGCZGJ WHERE  BiaoDuanGuid=@BiaoDuanGuid AND DanWeiGCNO=@DanWeiGCNO ";
            DbCommand dbCommand = db.GetSqlStringCommand(q);
            // A CommandTimeout of 0 removes the time limit, so the call waits as long as the query
            // runs.
            dbCommand.CommandTimeout = 0;
            db.AddInParameter(dbCommand, "BiaoDuanGuid", DbType.String, BiaoDuanGuid);
            db.AddInParameter(dbCommand, "DanWeiGCNO", DbType.String, DanWeiGCNO);
            using (IDataReader reader = db.ExecuteReader(dbCommand))
            {
                while (reader.Read())
                {
                    // Every row creates a fresh instance with the same qbBase. A column holding
                    // DBNull is not copied, so its property keeps its default.
                    PingBiao_ZB_ZhuanYeGCZGJ model = new PingBiao_ZB_ZhuanYeGCZGJ(qbBase);
                    if (!Convert.IsDBNull(reader["Xh"]))
                    {
                        model.Xh = Convert.ToString(reader["Xh"]);
                    }
                    if (!Convert.IsDBNull(reader["Mc"]))
                    {
                        model.Mc = Convert.ToString(reader["Mc"]);
                    }
                    if (!Convert.IsDBNull(reader["Gcnr"]))
                    {
                        model.Gcnr = Convert.ToString(reader["Gcnr"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(reader["Je"]))
                    {
                        model.Je = ComFunction.ToDecimalNew(reader["Je"], 0);
                    }
                    if (!Convert.IsDBNull(reader["Bz"]))
                    {
                        model.Bz = Convert.ToString(reader["Bz"]);
                    }
                    if (!Convert.IsDBNull(reader["BiaoDuanGuid"]))
                    {
                        model.BiaoDuanGuid = Convert.ToString(reader["BiaoDuanGuid"]);
                    }
                    if (!Convert.IsDBNull(reader["DanWeiGCName"]))
                    {
                        model.DanWeiGCName = Convert.ToString(reader["DanWeiGCName"]);
                    }
                    if (!Convert.IsDBNull(reader["DanWeiGCNO"]))
                    {
                        model.DanWeiGCNO = Convert.ToString(reader["DanWeiGCNO"]);
                    }
                    if (!Convert.IsDBNull(reader["GCType"]))
                    {
                        model.GCType = Convert.ToString(reader["GCType"]);
                    }
                    // Dictionary.Add throws on a repeated or null key, and the empty catch skips
                    // that row. Rows with the same Xh keep only the first one read, and a row
                    // whose Xh is DBNull is left out. Example: Xh values 3, 3, 4 give the keys 3
                    // and 4.
                    try
                    {
                        dictionary.Add(model.Xh, model);
                    }
                    catch
                    {
                    }
                }
            }
            // The reader was closed by the using block above, so the command is released after it.
            dbCommand.Dispose();
            dbCommand = null;
            return dictionary;
        }
        /// <summary>
        /// Loads a whole section, grouped by unit number and then by Xh. Example: rows (U1,1),
        /// (U2,1), (U1,2) give {U1:{1,2}, U2:{1}}.
        /// </summary>
        public Dictionary<string, Dictionary<string, PingBiao_ZB_ZhuanYeGCZGJ>> GetItems(string BiaoDuanGuid)
        {
            Dictionary<string, Dictionary<string, PingBiao_ZB_ZhuanYeGCZGJ>> dictionary = new Dictionary<string, Dictionary<string, PingBiao_ZB_ZhuanYeGCZGJ>>();
            Database db = qbBase.Db;
            string q = "";
            // The OleDb branch and the fallback produce the same @-style text, and the Oracle
            // client alone differs.
            if (db.DbProviderFactory.ToString() == "System.Data.OracleClient.OracleClientFactory")
                q = "SELECT Xh,Mc,Gcnr,Je,Bz,DanWeiGCName,DanWeiGCNO,GCType FROM PingBiao_ZB_ZhuanYeGCZGJ WHERE  BiaoDuanGuid=:BiaoDuanGuid";
            else if (db.DbProviderFactory.ToString() == "System.Data.OleDb.OleDbFactory")
                q = "SELECT Xh,Mc,Gcnr,Je,Bz,DanWeiGCName,DanWeiGCNO,GCType FROM PingBiao_ZB_ZhuanYeGCZGJ WHERE  BiaoDuanGuid=@BiaoDuanGuid";
            else
                q = "SELECT Xh,Mc,Gcnr,Je,Bz,DanWeiGCName,DanWeiGCNO,GCType FROM PingBiao_ZB_ZhuanYeGCZGJ WHERE  BiaoDuanGuid=@BiaoDuanGuid";
            DbCommand dbCommand = db.GetSqlStringCommand(q);
            dbCommand.CommandTimeout = 0;
            db.AddInParameter(dbCommand, "BiaoDuanGuid", DbType.String, BiaoDuanGuid);
            using (IDataReader reader = db.ExecuteReader(dbCommand))
            {
                while (reader.Read())
                {
                    // A DBNull unit number turns into an empty string through DBNull.ToString(),
                    // so such rows share the group key "".
                    string DanWeiGCNO = reader["DANWEIGCNO"].ToString();
                    Dictionary<string, PingBiao_ZB_ZhuanYeGCZGJ> cols = null;
                    // The group for a unit is added before the row is built. If every row of that
                    // unit is later rejected, the group remains as an empty dictionary.
                    if (dictionary.ContainsKey(DanWeiGCNO))
                        cols = dictionary[DanWeiGCNO];
                    else
                    {
                        cols = new Dictionary<string, PingBiao_ZB_ZhuanYeGCZGJ>();
                        dictionary.Add(DanWeiGCNO, cols);
                    }
                    PingBiao_ZB_ZhuanYeGCZGJ model = new PingBiao_ZB_ZhuanYeGCZGJ(qbBase);
                    if (!Convert.IsDBNull(reader["Xh"]))
                    {
                        model.Xh = Convert.ToString(reader["Xh"]);
                    }
                    if (!Convert.IsDBNull(reader["Mc"]))
                    {
                        model.Mc = Convert.ToString(reader["Mc"]);
                    }
                    if (!Convert.IsDBNull(reader["Gcnr"]))
                    {
                        model.Gcnr = Convert.ToString(reader["Gcnr"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(reader["Je"]))
                    {
                        model.Je = ComFunction.ToDecimalNew(reader["Je"], 0);
                    }
                    if (!Convert.IsDBNull(reader["Bz"]))
                    {
                        model.Bz = Convert.ToString(reader["Bz"]);
                    }
                    // The SELECT list omits BiaoDuanGuid, so every object gets the GUID that was
                    // passed in.
                    model.BiaoDuanGuid = BiaoDuanGuid;
                    if (!Convert.IsDBNull(reader["DanWeiGCName"]))
                    {
                        model.DanWeiGCName = Convert.ToString(reader["DanWeiGCName"]);
                    }
                    if (!Convert.IsDBNull(reader["DanWeiGCNO"]))
                    {
                        model.DanWeiGCNO = Convert.ToString(reader["DanWeiGCNO"]);
                    }
                    if (!Convert.IsDBNull(reader["GCType"]))
                    {
                        model.GCType = Convert.ToString(reader["GCType"]);
                    }
                    // Duplicate and null Xh values are dropped per unit here. Each unit has its
                    // own dictionary, so the same Xh under two units yields two entries.
                    try
                    {
                        cols.Add(model.Xh, model);
                    }
                    catch
                    {
                    }
                }
            }
            dbCommand.Dispose();
            dbCommand = null;
            return dictionary;
        }


        #endregion  获取数据库数据
        /// <summary>
        /// Passed to each instance that GetItems creates. Both overloads take their Database only
        /// from its Db.
        /// </summary>
        QingBiaoBase qbBase;
    }
}
