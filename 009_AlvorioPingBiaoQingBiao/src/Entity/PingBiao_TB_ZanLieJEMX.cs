/*
 * Loads rows of the PingBiao_TB_ZanLieJEMX table for one section and unit into memory, using this
 * same class as the row type. An instance holds a QingBiaoBase and runs parameterized queries
 * through its Db. Each query picks colon or at-sign parameter markers by provider and copies the
 * non-null columns onto a fresh instance per row. One GetItems overload returns rows keyed by Xh;
 * the other groups them by DanWeiGCNO first and then by Xh. Rows whose Xh cannot be added as a key
 * go into a private list that GetRepeatQD returns, so GetRepeatQD reflects only loads already run
 * through the same instance.
 */
using System;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using System.Collections.ObjectModel;
using System.Collections.Generic;
namespace Alvorio.PingBiao.QingBiao.Entity
{
    /// <summary>
    /// Because of the Serializable mark, binary serialization also walks qbBase and col, so those
    /// must hold serializable types for serialization to succeed.
    /// </summary>
    [Serializable]
    public class PingBiao_TB_ZanLieJEMX
    {
        //QingBiaoBase作为参数传递进来
        public PingBiao_TB_ZanLieJEMX(QingBiaoBase qbBase)
        {
            // GetItems reads qbBase.Db on every call, so an instance built with a null
            // QingBiaoBase fails at the first query rather than here.
            this.qbBase = qbBase;
        }
        /// <summary>
        /// Every row object created by GetItems receives this same QingBiaoBase, so objects loaded
        /// from a result can run further queries against the same database.
        /// </summary>
        private QingBiaoBase qbBase;
        /// <summary>
        /// Both GetItems overloads only add to this list. Rejected rows therefore pile up across
        /// calls on one instance, while each row object created inside GetItems starts with its own
        /// empty list.
        /// </summary>
        private List<PingBiao_TB_ZanLieJEMX> col = new List<PingBiao_TB_ZanLieJEMX>();

        /// <summary>
        /// Backing fields for the row columns. GetItems never maps BelongXiaQuCode,
        /// OperateUserName, OperateDate, Row_ID, YearFlag or RowGuid, so on loaded objects these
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
        /// ZdJe and ZdJe_OK are decimals, so they read as 0 whenever GetItems does not assign them.
        /// </summary>
        private decimal _ZdJe;
        private string _Bz;
        private string _BiaoDuanGuid;
        private string _DanWeiGuid;
        private string _DanWeiName;
        private string _DanWeiGCNO;
        private string _DanWeiGCName;
        private decimal _ZdJe_OK;
        private string _ISBiaoDi;
        private string _GCType;
        private string _ISValidCheckTZ;
        private string _Mc_OK;
        private string _Dw_OK;
        private string _DuoQueX;


        public string BelongXiaQuCode
        {
            get { return _BelongXiaQuCode; }
            set { _BelongXiaQuCode = value; }
        }
        public string OperateUserName
        {
            get { return _OperateUserName; }
            set { _OperateUserName = value; }
        }
        public DateTime OperateDate
        {
            get { return _OperateDate; }
            set { _OperateDate = value; }
        }
        public int Row_ID
        {
            get { return _Row_ID; }
            set { _Row_ID = value; }
        }
        public string YearFlag
        {
            get { return _YearFlag; }
            set { _YearFlag = value; }
        }
        public string RowGuid
        {
            get { return _RowGuid; }
            set { _RowGuid = value; }
        }
        public string Xh
        {
            get { return _Xh; }
            set { _Xh = value; }
        }
        public string Mc
        {
            get { return _Mc; }
            set { _Mc = value; }
        }
        public string Dw
        {
            get { return _Dw; }
            set { _Dw = value; }
        }
        public decimal ZdJe
        {
            get { return _ZdJe; }
            set { _ZdJe = value; }
        }
        public string Bz
        {
            get { return _Bz; }
            set { _Bz = value; }
        }
        public string BiaoDuanGuid
        {
            get { return _BiaoDuanGuid; }
            set { _BiaoDuanGuid = value; }
        }
        public string DanWeiGuid
        {
            get { return _DanWeiGuid; }
            set { _DanWeiGuid = value; }
        }
        public string DanWeiName
        {
            get { return _DanWeiName; }
            set { _DanWeiName = value; }
        }
        public string DanWeiGCNO
        {
            get { return _DanWeiGCNO; }
            set { _DanWeiGCNO = value; }
        }
        public string DanWeiGCName
        {
            get { return _DanWeiGCName; }
            set { _DanWeiGCName = value; }
        }
        public decimal ZdJe_OK
        {
            get { return _ZdJe_OK; }
            set { _ZdJe_OK = value; }
        }
        public string ISBiaoDi
        {
            get { return _ISBiaoDi; }
            set { _ISBiaoDi = value; }
        }
        public string GCType
        {
            get { return _GCType; }
            set { _GCType = value; }
        }
        public string ISValidCheckTZ
        {
            get { return _ISValidCheckTZ; }
            set { _ISValidCheckTZ = value; }
        }
        public string Mc_OK
        {
            get { return _Mc_OK; }
            set { _Mc_OK = value; }
        }
        public string Dw_OK
        {
            get { return _Dw_OK; }
            set { _Dw_OK = value; }
        }
        public string DuoQueX
        {
            get { return _DuoQueX; }
            set { _DuoQueX = value; }
        }


        //主键重复的清单
        public List<PingBiao_TB_ZanLieJEMX> GetRepeatQD()
        {
            // Returns the live list rather than a copy, so a caller's changes to it show up in
            // later calls and later loads show up in the caller's reference.
            return col;
        }
        //根据指定条件获取核算对象
        public Dictionary<string, PingBiao_TB_ZanLieJEMX> GetItems(string BiaoDuanGuid, string DanWeiGCNO, string DanWeiGuid)
        {
            // Rows are keyed by Xh, so the dictionary holds at most one row per Xh. An empty
            // dictionary means no rows matched the three arguments.
            Dictionary<string, PingBiao_TB_ZanLieJEMX> dic = new Dictionary<string, PingBiao_TB_ZanLieJEMX>();
            Database db = qbBase.Db;
            // The provider factory's type name decides the parameter marker: the Oracle client
            // gets the colon form, and every other provider gets the at-sign form. The parameter
            // names added below carry no marker, so the same three AddInParameter calls serve both
            // texts.
            string sql = (db.DbProviderFactory.ToString() == "System.Data.OracleClient.OracleClientFactory") ? "SELECT * FROM PingBiao_TB_ZanLieJEMX WHERE  BiaoDuanGuid=:BiaoDuanGuid AND DanWeiGCNO=:DanWeiGCNO AND DanWeiGuid=:DanWeiGuid " : "SELECT * FROM PingBiao_TB_ZanLieJEMX WHERE  BiaoDuanGuid=@BiaoDuanGuid AND DanWeiGCNO=@DanWeiGCNO AND DanWeiGuid=@DanWeiGuid ";
            DbCommand dbc = db.GetSqlStringCommand(sql);
            // A CommandTimeout of 0 means the command waits with no time limit for the query to
            // finish.
            dbc.CommandTimeout = 0;
            // All three filters are bound as string parameters, so their values never become part
            // of the SQL text.
            db.AddInParameter(dbc, "BiaoDuanGuid", DbType.String, BiaoDuanGuid);
            db.AddInParameter(dbc, "DanWeiGCNO", DbType.String, DanWeiGCNO);
            db.AddInParameter(dbc, "DanWeiGuid", DbType.String, DanWeiGuid);

            using (IDataReader dr = db.ExecuteReader(dbc))
            {
                while (dr.Read())
                {
                    // Each row gets its own instance, built with the same qbBase as this one.
                    PingBiao_TB_ZanLieJEMX obj = new PingBiao_TB_ZanLieJEMX(qbBase);

                    // Each column is assigned only when it is not DBNull. A null column therefore
                    // leaves the property at its default, for example a null Mc stays null rather
                    // than becoming an empty string.
                    if (!Convert.IsDBNull(dr["Xh"]))
                    {
                        obj.Xh = Convert.ToString(dr["Xh"]);
                    }
                    if (!Convert.IsDBNull(dr["Mc"]))
                    {
                        obj.Mc = Convert.ToString(dr["Mc"]);
                    }
                    if (!Convert.IsDBNull(dr["Dw"]))
                    {
                        obj.Dw = Convert.ToString(dr["Dw"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["ZdJe"]))
                    {
                        obj.ZdJe = ComFunction.ToDecimalNew(dr["ZdJe"],0);
                    }
                    if (!Convert.IsDBNull(dr["Bz"]))
                    {
                        obj.Bz = Convert.ToString(dr["Bz"]);
                    }
                    // SELECT * returns BiaoDuanGuid, so this overload copies it from the row,
                    // whereas the two-argument overload fills it from its argument.
                    if (!Convert.IsDBNull(dr["BiaoDuanGuid"]))
                    {
                        obj.BiaoDuanGuid = Convert.ToString(dr["BiaoDuanGuid"]);
                    }
                    if (!Convert.IsDBNull(dr["DanWeiGuid"]))
                    {
                        obj.DanWeiGuid = Convert.ToString(dr["DanWeiGuid"]);
                    }
                    if (!Convert.IsDBNull(dr["DanWeiName"]))
                    {
                        obj.DanWeiName = Convert.ToString(dr["DanWeiName"]);
                    }

                    if (!Convert.IsDBNull(dr["DanWeiGCNO"]))
                    {
                        obj.DanWeiGCNO = Convert.ToString(dr["DanWeiGCNO"]);
                    }
                    if (!Convert.IsDBNull(dr["DanWeiGCName"]))
                    {
                        obj.DanWeiGCName = Convert.ToString(dr["DanWeiGCName"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["ZdJe_OK"]))
                    {
                        obj.ZdJe_OK = ComFunction.ToDecimalNew(dr["ZdJe_OK"],0);
                    }
                    if (!Convert.IsDBNull(dr["ISBiaoDi"]))
                    {
                        obj.ISBiaoDi = Convert.ToString(dr["ISBiaoDi"]);
                    }
                    if (!Convert.IsDBNull(dr["GCType"]))
                    {
                        obj.GCType = Convert.ToString(dr["GCType"]);
                    }
                    if (!Convert.IsDBNull(dr["ISValidCheckTZ"]))
                    {
                        obj.ISValidCheckTZ = Convert.ToString(dr["ISValidCheckTZ"]);
                    }
                    if (!Convert.IsDBNull(dr["Mc_OK"]))
                    {
                        obj.Mc_OK = Convert.ToString(dr["Mc_OK"]);
                    }
                    if (!Convert.IsDBNull(dr["Dw_OK"]))
                    {
                        obj.Dw_OK = Convert.ToString(dr["Dw_OK"]);
                    }
                    if (!Convert.IsDBNull(dr["DuoQueX"]))
                    {
                        obj.DuoQueX = Convert.ToString(dr["DuoQueX"]);
                    }

                    // Dictionary.Add throws on a duplicate key and also on a null key. That covers
                    // both a repeated Xh and a row whose Xh column was DBNull. In either case the
                    // row goes to col instead of the result. For example, with rows Xh "1", "2",
                    // "1" the result holds the first two and col gets the third.
                    try
                    {
                        dic.Add(obj.Xh, obj);
                    }
                    catch
                    {
                        col.Add(obj);
                    }
                }
            }
            dbc.Dispose();
            dbc = null;
            // The reader is closed when the using block ends, so the command is disposed only
            // after all rows have been read.
            return dic;
        }
        //根据指定条件获取核算对象
        public Dictionary<string, Dictionary<string, PingBiao_TB_ZanLieJEMX>> GetItems(string BiaoDuanGuid, string DanWeiGuid)
        {
            // Outer key is DanWeiGCNO and inner key is Xh, so one call returns every project
            // number of a unit within the section.
            Dictionary<string, Dictionary<string, PingBiao_TB_ZanLieJEMX>> dic = new Dictionary<string, Dictionary<string, PingBiao_TB_ZanLieJEMX>>();
            Database db = qbBase.Db;
            // The column list leaves out BiaoDuanGuid, which is why the loop assigns it from the
            // argument instead of reading it from the reader.
            string sql = (db.DbProviderFactory.ToString() == "System.Data.OracleClient.OracleClientFactory") ? "SELECT Xh,Mc,Dw,ZdJe,Bz,DanWeiGuid,DanWeiName,DanWeiGCNO,DanWeiGCName,ZdJe_OK,ISBiaoDi,GCType,ISValidCheckTZ,Mc_OK,Dw_OK,DuoQueX FROM PingBiao_TB_ZanLieJEMX WHERE  BiaoDuanGuid=:BiaoDuanGuid AND DanWeiGuid=:DanWeiGuid " : "SELECT Xh,Mc,Dw,ZdJe,Bz,DanWeiGuid,DanWeiName,DanWeiGCNO,DanWeiGCName,ZdJe_OK,ISBiaoDi,GCType,ISValidCheckTZ,Mc_OK,Dw_OK,DuoQueX FROM PingBiao_TB_ZanLieJEMX WHERE  BiaoDuanGuid=@BiaoDuanGuid AND DanWeiGuid=@DanWeiGuid ";
            DbCommand dbc = db.GetSqlStringCommand(sql);
            dbc.CommandTimeout = 0;
            db.AddInParameter(dbc, "BiaoDuanGuid", DbType.String, BiaoDuanGuid);
            db.AddInParameter(dbc, "DanWeiGuid", DbType.String, DanWeiGuid);

            using (IDataReader dr = db.ExecuteReader(dbc))
            {
                while (dr.Read())
                {
                    // DBNull.ToString() returns an empty string, so rows with a null DanWeiGCNO
                    // are grouped under the key "".
                    string gcNo = dr["DanWeiGCNO"].ToString();
                    Dictionary<string, PingBiao_TB_ZanLieJEMX> dic_gc = null;
                    // Get-or-create of the inner dictionary. Rows sharing a project number land in
                    // one dictionary whatever order the reader returns them in.
                    if (dic.ContainsKey(gcNo))
                        dic_gc = dic[gcNo];
                    else
                    {
                        dic_gc = new Dictionary<string, PingBiao_TB_ZanLieJEMX>();
                        dic.Add(gcNo, dic_gc);
                    }

                    // Same per-row mapping as the three-argument overload, reading only the
                    // columns named in the select list.
                    PingBiao_TB_ZanLieJEMX obj = new PingBiao_TB_ZanLieJEMX(qbBase);
                    if (!Convert.IsDBNull(dr["Xh"]))
                    {
                        obj.Xh = Convert.ToString(dr["Xh"]);
                    }
                    if (!Convert.IsDBNull(dr["Mc"]))
                    {
                        obj.Mc = Convert.ToString(dr["Mc"]);
                    }
                    if (!Convert.IsDBNull(dr["Dw"]))
                    {
                        obj.Dw = Convert.ToString(dr["Dw"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["ZdJe"]))
                    {
                        obj.ZdJe = ComFunction.ToDecimalNew(dr["ZdJe"], 0);
                    }
                    if (!Convert.IsDBNull(dr["Bz"]))
                    {
                        obj.Bz = Convert.ToString(dr["Bz"]);
                    }
                    // Every object here takes BiaoDuanGuid from the argument, because that column
                    // is not selected.
                    obj.BiaoDuanGuid = BiaoDuanGuid;
                    if (!Convert.IsDBNull(dr["DanWeiGuid"]))
                    {
                        obj.DanWeiGuid = Convert.ToString(dr["DanWeiGuid"]);
                    }
                    if (!Convert.IsDBNull(dr["DanWeiName"]))
                    {
                        obj.DanWeiName = Convert.ToString(dr["DanWeiName"]);
                    }

                    // If DanWeiGCNO is DBNull the property stays null, even though the row was
                    // filed under the key "" above.
                    if (!Convert.IsDBNull(dr["DanWeiGCNO"]))
                    {
                        obj.DanWeiGCNO = Convert.ToString(dr["DanWeiGCNO"]);
                    }
                    if (!Convert.IsDBNull(dr["DanWeiGCName"]))
                    {
                        obj.DanWeiGCName = Convert.ToString(dr["DanWeiGCName"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["ZdJe_OK"]))
                    {
                        obj.ZdJe_OK = ComFunction.ToDecimalNew(dr["ZdJe_OK"], 0);
                    }
                    if (!Convert.IsDBNull(dr["ISBiaoDi"]))
                    {
                        obj.ISBiaoDi = Convert.ToString(dr["ISBiaoDi"]);
                    }
                    if (!Convert.IsDBNull(dr["GCType"]))
                    {
                        obj.GCType = Convert.ToString(dr["GCType"]);
                    }
                    if (!Convert.IsDBNull(dr["ISValidCheckTZ"]))
                    {
                        obj.ISValidCheckTZ = Convert.ToString(dr["ISValidCheckTZ"]);
                    }
                    if (!Convert.IsDBNull(dr["Mc_OK"]))
                    {
                        obj.Mc_OK = Convert.ToString(dr["Mc_OK"]);
                    }
                    if (!Convert.IsDBNull(dr["Dw_OK"]))
                    {
                        obj.Dw_OK = Convert.ToString(dr["Dw_OK"]);
                    }
                    if (!Convert.IsDBNull(dr["DuoQueX"]))
                    {
                        obj.DuoQueX = Convert.ToString(dr["DuoQueX"]);
                    }

                    // Uniqueness of Xh is checked only within one project number. Rows (GC1, "1"),
                    // (GC2, "1") both fit, while a second (GC1, "1") or a row with a null Xh goes
                    // to col.
                    try
                    {
                        dic_gc.Add(obj.Xh, obj);
                    }
                    catch
                    {
                        col.Add(obj);
                    }
                }
            }
            dbc.Dispose();
            dbc = null;
            // A project number's inner dictionary is created before its row is added, so it can
            // stay empty when every row for that number was sent to col.
            return dic;
        }
    }
}
