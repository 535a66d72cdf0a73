/*
 * Maps rows of the PingBiao_ZB_ZanLieJEMX table to objects and loads them for a section. Each
 * instance holds a QingBiaoBase, whose Db supplies the Enterprise Library Database that both
 * GetItems overloads query. The overloads build provider-specific SQL, with colon parameters for
 * the Oracle client and @ parameters otherwise. They read the rows and copy the non-null columns
 * into new instances that share the same QingBiaoBase. The two-argument overload returns one
 * unit's rows keyed by Xh, and the one-argument overload returns the whole section keyed first by
 * DanWeiGCNO and then by Xh. Any instance can act as the loader, because the query methods use
 * only qbBase and their arguments.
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
	/// 实体类PingBiao_ZB_ZanLieJEMX 。(属性说明自动提取数据库字段的描述信息)
	/// </summary>
	[Serializable]
	public class PingBiao_ZB_ZanLieJEMX
	{
		/// <summary>
		/// qbBase is kept so that GetItems can reach its Db. Passing null here makes both loaders
		/// throw a NullReferenceException when they read qbBase.Db.
		/// </summary>
		public PingBiao_ZB_ZanLieJEMX(QingBiaoBase qbBase)
		{
            this.qbBase = qbBase;
		}
        #region Model

        /// <summary>
        /// Backing fields for the properties below. GetItems never reads the BelongXiaQuCode,
        /// OperateUserName, OperateDate, Row_ID, YearFlag or RowGuid columns, so loaded instances
        /// keep their defaults: null, DateTime.MinValue and 0.
        /// </summary>
        private string _BelongXiaQuCode;
        private string _OperateUserName;
        private DateTime _OperateDate;
        private int _Row_ID;
        private string _YearFlag;
        private string _RowGuid;
        private string _Xh;
        private string _Mc;
        private string _Dw;
        /// <summary>
        /// Holds the decimal default 0 unless a loader assigns it.
        /// </summary>
        private decimal _ZdJe;
        private string _Bz;
        private string _BiaoDuanGuid;
        private string _DanWeiGCNO;
        private string _DanWeiGCName;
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
        /// 单位
        /// </summary>
        public string Dw
        {
            set { _Dw = value; }
            get { return _Dw; }
        }
        /// <summary>
        /// 总发包价
        /// </summary>
        public decimal ZdJe
        {
            set { _ZdJe = value; }
            get { return _ZdJe; }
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
        /// 单位工程编号
        /// </summary>
        public string DanWeiGCNO
        {
            set { _DanWeiGCNO = value; }
            get { return _DanWeiGCNO; }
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
        /// Loads the rows that match both a section GUID and a unit number, keyed by Xh. When no
        /// row matches, the result is an empty dictionary, not null.
        /// </summary>
        public Dictionary<string, PingBiao_ZB_ZanLieJEMX> GetItems(string BiaoDuanGuid,string DanWeiGCNO)
        {
            Dictionary<string, PingBiao_ZB_ZanLieJEMX> dictionary = new Dictionary<string, PingBiao_ZB_ZanLieJEMX>();
            Database db = qbBase.Db;
            string q = "";
            // The type name of the provider factory chooses the parameter marker. The Oracle
            // client binds :name, and any other provider gets @name. The parameters below are
            // added by bare name in both cases.
            if (db.DbProviderFactory.ToString() == "System.Data.OracleClient.OracleClientFactory")
                q = "SELECT * FROM PingBiao_ZB_ZanLieJEMX WHERE  BiaoDuanGuid=:BiaoDuanGuid AND DanWeiGCNO=:DanWeiGCNO";
            else
                q = "SELECT * FROM PingBiao_ZB_ZanLieJEMX WHERE  BiaoDuanGuid=@BiaoDuanGuid AND DanWeiGCNO=@DanWeiGCNO";
            DbCommand dbCommand = db.GetSqlStringCommand(q);
            // A timeout of 0 lets the command wait without limit, so a slow query blocks the
            // caller instead of timing out.
            dbCommand.CommandTimeout = 0;
            db.AddInParameter(dbCommand, "BiaoDuanGuid", DbType.String, BiaoDuanGuid);
            db.AddInParameter(dbCommand, "DanWeiGCNO", DbType.String, DanWeiGCNO);
            using (IDataReader reader = db.ExecuteReader(dbCommand))
            {
                while (reader.Read())
                {
                    // Each row becomes a new instance that shares this loader's qbBase. A DBNull
                    // column is skipped and leaves its property at the default, which is null for
                    // strings.
                    PingBiao_ZB_ZanLieJEMX model = new PingBiao_ZB_ZanLieJEMX(qbBase);
                    if (!Convert.IsDBNull(reader["Xh"]))
                    {
                        model.Xh = Convert.ToString(reader["Xh"]);
                    }
                    if (!Convert.IsDBNull(reader["Mc"]))
                    {
                        model.Mc = Convert.ToString(reader["Mc"]);
                    }
                    if (!Convert.IsDBNull(reader["Dw"]))
                    {
                        model.Dw = Convert.ToString(reader["Dw"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(reader["ZdJe"]))
                    {
                        model.ZdJe = ComFunction.ToDecimalNew(reader["ZdJe"], 0);
                    }
                    if (!Convert.IsDBNull(reader["Bz"]))
                    {
                        model.Bz = Convert.ToString(reader["Bz"]);
                    }
                    if (!Convert.IsDBNull(reader["BiaoDuanGuid"]))
                    {
                        model.BiaoDuanGuid = Convert.ToString(reader["BiaoDuanGuid"]);
                    }
                    if (!Convert.IsDBNull(reader["DanWeiGCNO"]))
                    {
                        model.DanWeiGCNO = Convert.ToString(reader["DanWeiGCNO"]);
                    }
                    if (!Convert.IsDBNull(reader["DanWeiGCName"]))
                    {
                        model.DanWeiGCName = Convert.ToString(reader["DanWeiGCName"]);
                    }
                    if (!Convert.IsDBNull(reader["GCType"]))
                    {
                        model.GCType = Convert.ToString(reader["GCType"]);
                    }
                    // Dictionary.Add throws on a duplicate or null key, and the empty catch
                    // discards that row. When Xh repeats, the first row read wins, and a row whose
                    // Xh is DBNull is dropped. Example: Xh values 1, 2, 1 give two entries, and
                    // the second 1 is lost.
                    try
                    {
                        dictionary.Add(model.Xh, model);
                    }
                    catch
                    {
                    }
                }
            }
            // The using block has already closed the reader, so the command is disposed after it.
            dbCommand.Dispose();
            dbCommand = null;
            return dictionary;
        }

        /// <summary>
        /// Loads every row of a section and nests them by unit number, then by Xh. Example: rows
        /// (A,1), (A,2), (B,1) give {A:{1,2}, B:{1}}.
        /// </summary>
        public Dictionary<string, Dictionary<string, PingBiao_ZB_ZanLieJEMX>> GetItems(string BiaoDuanGuid)
        {
            Dictionary<string, Dictionary<string, PingBiao_ZB_ZanLieJEMX>> dictionary = new Dictionary<string, Dictionary<string, PingBiao_ZB_ZanLieJEMX>>();
            Database db = qbBase.Db;
            string q = "";
            // The OleDb branch and the default branch build identical text, so only the Oracle
            // client gets colon markers.
            if (db.DbProviderFactory.ToString() == "System.Data.OracleClient.OracleClientFactory")
                q = "SELECT Xh,Mc,Dw,ZdJe,Bz,DanWeiGCNO,DanWeiGCName,GCType FROM PingBiao_ZB_ZanLieJEMX WHERE  BiaoDuanGuid=:BiaoDuanGuid";
            else if (db.DbProviderFactory.ToString() == "System.Data.OleDb.OleDbFactory")
                q = "SELECT Xh,Mc,Dw,ZdJe,Bz,DanWeiGCNO,DanWeiGCName,GCType FROM PingBiao_ZB_ZanLieJEMX WHERE  BiaoDuanGuid=@BiaoDuanGuid";
            else
                q = "SELECT Xh,Mc,Dw,ZdJe,Bz,DanWeiGCNO,DanWeiGCName,GCType FROM PingBiao_ZB_ZanLieJEMX WHERE  BiaoDuanGuid=@BiaoDuanGuid";
            DbCommand dbCommand = db.GetSqlStringCommand(q);
            dbCommand.CommandTimeout = 0;
            db.AddInParameter(dbCommand, "BiaoDuanGuid", DbType.String, BiaoDuanGuid);
            using (IDataReader reader = db.ExecuteReader(dbCommand))
            {
                while (reader.Read())
                {
                    // DBNull.ToString() returns an empty string, so rows without a unit number are
                    // grouped under the key "".
                    string DanWeiGCNO = reader["DANWEIGCNO"].ToString();
                    Dictionary<string, PingBiao_ZB_ZanLieJEMX> cols = null;
                    // The inner dictionary is created and registered before the row is parsed. A
                    // unit whose every row is dropped below therefore still appears, with an empty
                    // dictionary.
                    if (dictionary.ContainsKey(DanWeiGCNO))
                        cols = dictionary[DanWeiGCNO];
                    else
                    {
                        cols = new Dictionary<string, PingBiao_ZB_ZanLieJEMX>();
                        dictionary.Add(DanWeiGCNO, cols);
                    }
                    PingBiao_ZB_ZanLieJEMX model = new PingBiao_ZB_ZanLieJEMX(qbBase);
                    if (!Convert.IsDBNull(reader["Xh"]))
                    {
                        model.Xh = Convert.ToString(reader["Xh"]);
                    }
                    if (!Convert.IsDBNull(reader["Mc"]))
                    {
                        model.Mc = Convert.ToString(reader["Mc"]);
                    }
                    if (!Convert.IsDBNull(reader["Dw"]))
                    {
                        model.Dw = Convert.ToString(reader["Dw"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(reader["ZdJe"]))
                    {
                        model.ZdJe = ComFunction.ToDecimalNew(reader["ZdJe"],0);
                    }
                    if (!Convert.IsDBNull(reader["Bz"]))
                    {
                        model.Bz = Convert.ToString(reader["Bz"]);
                    }
                    // BiaoDuanGuid is not in the SELECT list, so it is taken from the argument
                    // rather than from the row.
                    model.BiaoDuanGuid = BiaoDuanGuid;
                    if (!Convert.IsDBNull(reader["DanWeiGCNO"]))
                    {
                        model.DanWeiGCNO = Convert.ToString(reader["DanWeiGCNO"]);
                    }
                    if (!Convert.IsDBNull(reader["DanWeiGCName"]))
                    {
                        model.DanWeiGCName = Convert.ToString(reader["DanWeiGCName"]);
                    }
                    if (!Convert.IsDBNull(reader["GCType"]))
                    {
                        model.GCType = Convert.ToString(reader["GCType"]);
                    }
                    // Within one unit, a duplicate or null Xh drops the row, as in the other
                    // overload. Equal Xh values under different units are all kept, because each
                    // unit has its own dictionary.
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
        /// Shared with every instance that GetItems builds. Its Db is the only database source
        /// these methods use.
        /// </summary>
        QingBiaoBase qbBase;
    }
}
