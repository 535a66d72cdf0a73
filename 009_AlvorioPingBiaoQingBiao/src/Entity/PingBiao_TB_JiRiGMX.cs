/*
 * Holds one row of the PingBiao_TB_JiRiGMX table as get/set properties, including paired fields
 * with an _OK suffix. It loads matching rows through the Database of the QingBiaoBase passed to
 * the constructor. One GetItems overload filters by BiaoDuanGuid, DanWeiGCNO and DanWeiGuid and
 * returns a flat dictionary keyed by Xh. The other drops the DanWeiGCNO filter and nests rows by
 * DanWeiGCNO, then by Xh. Both build a fresh instance per row with the same QingBiaoBase and push
 * rows whose Xh is null or repeated into this instance's one col list, which GetRepeatQD exposes,
 * so it reflects every call made on the instance so far.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;


namespace Alvorio.PingBiao.QingBiao.Entity
{
    /// <summary>
    /// PingBiao_TB_JiRiGMX 实体类
    /// </summary>
    [Serializable]
    public class PingBiao_TB_JiRiGMX
    {
        #region private

        private string _BelongXiaQuCode;
        private string _OperateUserName;
        private DateTime _OperateDate;
        private int _Row_ID;
        private string _YearFlag;
        private string _RowGuid;
        private string _BiaoDuanGuid;
        private string _Mc;
        private string _Dw;
        private decimal _ZdSl;
        private decimal _Zhdj;
        private decimal _Zhhj;
        private string _DanWeiGuid;
        private string _DanWeiName;
        private string _Xh;
        private string _DanWeiGCNO;
        private string _DanWeiGCName;
        private string _Lb;
        private string _ISValidCheckTZ;
        private string _DuoQueX;
        private string _ISMathErrCheckTZ;
        private string _Mc_OK;
        private decimal _ZdSl_OK;
        private decimal _Zhdj_OK;
        private decimal _Zhhj_OK;
        private string _ISBiaoDi;
        private string _GCType;

        //控制，最好能不用。
        private List<PingBiao_TB_JiRiGMX> col = new List<PingBiao_TB_JiRiGMX>();
        #endregion
        /// <summary>
        /// Gives both GetItems overloads their Database and is handed to every row instance they
        /// create.
        /// </summary>
        private QingBiaoBase qbBase;

        /// <summary>
        /// The QingBiaoBase is stored as given. Both GetItems overloads dereference its Db, so an
        /// instance built with null can carry data but cannot load any.
        /// </summary>
        public PingBiao_TB_JiRiGMX(QingBiaoBase qbBase)
        {
            this.qbBase = qbBase;
        }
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
        public string BiaoDuanGuid
        {
            get { return _BiaoDuanGuid; }
            set { _BiaoDuanGuid = value; }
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
        public decimal ZdSl
        {
            get { return _ZdSl; }
            set { _ZdSl = value; }
        }
        public decimal Zhdj
        {
            get { return _Zhdj; }
            set { _Zhdj = value; }
        }
        public decimal Zhhj
        {
            get { return _Zhhj; }
            set { _Zhhj = value; }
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
        public string Xh
        {
            get { return _Xh; }
            set { _Xh = value; }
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
        public string Lb
        {
            get { return _Lb; }
            set { _Lb = value; }
        }
        public string ISValidCheckTZ
        {
            get { return _ISValidCheckTZ; }
            set { _ISValidCheckTZ = value; }
        }
        public string DuoQueX
        {
            get { return _DuoQueX; }
            set { _DuoQueX = value; }
        }
        public string ISMathErrCheckTZ
        {
            get { return _ISMathErrCheckTZ; }
            set { _ISMathErrCheckTZ = value; }
        }
        public string Mc_OK
        {
            get { return _Mc_OK; }
            set { _Mc_OK = value; }
        }
        public decimal ZdSl_OK
        {
            get { return _ZdSl_OK; }
            set { _ZdSl_OK = value; }
        }
        public decimal Zhdj_OK
        {
            get { return _Zhdj_OK; }
            set { _Zhdj_OK = value; }
        }
        public decimal Zhhj_OK
        {
            get { return _Zhhj_OK; }
            set { _Zhhj_OK = value; }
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
        /// <summary>
        /// Returns the col list itself, not a copy. Both GetItems overloads add to it the rows
        /// whose Xh was null or already taken, and nothing here clears it, so entries pile up
        /// across calls on one instance.
        /// </summary>
        public List<PingBiao_TB_JiRiGMX> GetRepeatQD()
        {
            return col;
        }


        /// <summary>
        /// 取得聚类库结果
        /// </summary>
        public Dictionary<string, PingBiao_TB_JiRiGMX> GetItems(string BiaoDuanGuid, string DanWeiGCNO, string DanWeiGuid)
        {
            // Keyed by Xh only; an empty dictionary is returned when no row matches.
            Dictionary<string, PingBiao_TB_JiRiGMX> reItems = new Dictionary<string, PingBiao_TB_JiRiGMX>();

            Database db = qbBase.Db;
            // Chooses ':' parameter markers when the provider factory's ToString equals the
            // OracleClient factory type name, and '@' otherwise. Because the query uses SELECT *,
            // every column read below must exist in the table or the indexer throws.
            string sql = db.DbProviderFactory.ToString() != "System.Data.OracleClient.OracleClientFactory" ?
                @"SELECT * FROM PingBiao_TB_JiRiGMX WHERE  BiaoDuanGuid=@BiaoDuanGuid AND DanWeiGCNO=@DanWeiGCNO AND DanWeiGuid=@DanWeiGuid "
                : @"SELECT * FROM PingBiao_TB_JiRiGMX WHERE  BiaoDuanGuid=:BiaoDuanGuid AND DanWeiGCNO=:DanWeiGCNO AND DanWeiGuid=:DanWeiGuid ";
            DbCommand dbCmd = db.GetSqlStringCommand(sql);
            // 0 removes the command time limit, so a slow query waits instead of timing out.
            dbCmd.CommandTimeout = 0;
            db.AddInParameter(dbCmd, "BiaoDuanGuid", DbType.String, BiaoDuanGuid);
            db.AddInParameter(dbCmd, "DanWeiGCNO", DbType.String, DanWeiGCNO);
            db.AddInParameter(dbCmd, "DanWeiGuid", DbType.String, DanWeiGuid);

            // The using block closes the reader even when a row's mapping throws; an exception
            // from a column read is not caught and ends the whole load.
            using (IDataReader dr = db.ExecuteReader(dbCmd))
            {
                while (dr.Read())
                {
                    // Each row gets a new instance that shares qbBase. That instance's own col
                    // stays empty; only the instance running GetItems collects rejects.
                    PingBiao_TB_JiRiGMX model = new PingBiao_TB_JiRiGMX(qbBase);

                    // Unlike the nested overload, this one reads BiaoDuanGuid from the row,
                    // because SELECT * returns it. String fields whose column is DBNull keep their
                    // null default.
                    if (!Convert.IsDBNull(dr["BiaoDuanGuid"]))
                    {
                        model.BiaoDuanGuid = Convert.ToString(dr["BiaoDuanGuid"]);
                    }

                    if (!Convert.IsDBNull(dr["Mc"]))
                    {
                        model.Mc = Convert.ToString(dr["Mc"]);
                    }

                    if (!Convert.IsDBNull(dr["Dw"]))
                    {
                        model.Dw = Convert.ToString(dr["Dw"]);
                    }

                    if (ComFunction.IsDBNullOrEmpty(dr["ZdSl"]))
                    {
                        model.ZdSl = ComFunction.ToDecimalNew(dr["ZdSl"], 0);
                    }

                    if (ComFunction.IsDBNullOrEmpty(dr["Zhdj"]))
                    {
                        model.Zhdj = ComFunction.ToDecimalNew(dr["Zhdj"], 0);
                    }

                    if (ComFunction.IsDBNullOrEmpty(dr["Zhhj"]))
                    {
                        model.Zhhj = ComFunction.ToDecimalNew(dr["Zhhj"], 0);
                    }

                    if (!Convert.IsDBNull(dr["DanWeiGuid"]))
                    {
                        model.DanWeiGuid = Convert.ToString(dr["DanWeiGuid"]);
                    }

                    if (!Convert.IsDBNull(dr["DanWeiName"]))
                    {
                        model.DanWeiName = Convert.ToString(dr["DanWeiName"]);
                    }

                    if (!Convert.IsDBNull(dr["Xh"]))
                    {
                        model.Xh = Convert.ToString(dr["Xh"]);
                    }

                    if (!Convert.IsDBNull(dr["DanWeiGCNO"]))
                    {
                        model.DanWeiGCNO = Convert.ToString(dr["DanWeiGCNO"]);
                    }

                    if (!Convert.IsDBNull(dr["DanWeiGCName"]))
                    {
                        model.DanWeiGCName = Convert.ToString(dr["DanWeiGCName"]);
                    }

                    if (!Convert.IsDBNull(dr["Lb"]))
                    {
                        model.Lb = Convert.ToString(dr["Lb"]);
                    }

                    if (!Convert.IsDBNull(dr["ISValidCheckTZ"]))
                    {
                        model.ISValidCheckTZ = Convert.ToString(dr["ISValidCheckTZ"]);
                    }

                    if (!Convert.IsDBNull(dr["DuoQueX"]))
                    {
                        model.DuoQueX = Convert.ToString(dr["DuoQueX"]);
                    }

                    if (!Convert.IsDBNull(dr["ISMathErrCheckTZ"]))
                    {
                        model.ISMathErrCheckTZ = Convert.ToString(dr["ISMathErrCheckTZ"]);
                    }

                    if (!Convert.IsDBNull(dr["Mc_OK"]))
                    {
                        model.Mc_OK = Convert.ToString(dr["Mc_OK"]);
                    }

                    if (ComFunction.IsDBNullOrEmpty(dr["ZdSl_OK"]))
                    {
                        model.ZdSl_OK = ComFunction.ToDecimalNew(dr["ZdSl_OK"], 0);
                    }

                    if (ComFunction.IsDBNullOrEmpty(dr["Zhdj_OK"]))
                    {
                        model.Zhdj_OK = ComFunction.ToDecimalNew(dr["Zhdj_OK"], 0);
                    }

                    if (ComFunction.IsDBNullOrEmpty(dr["Zhhj_OK"]))
                    {
                        model.Zhhj_OK = ComFunction.ToDecimalNew(dr["Zhhj_OK"], 0);
                    }

                    if (!Convert.IsDBNull(dr["ISBiaoDi"]))
                    {
                        model.ISBiaoDi = Convert.ToString(dr["ISBiaoDi"]);
                    }

                    if (!Convert.IsDBNull(dr["GCType"]))
                    {
                        model.GCType = Convert.ToString(dr["GCType"]);
                    }
                    // Dictionary.Add throws for a repeated or null Xh, and the catch keeps the
                    // loop going, so the first row seen with a given Xh wins. Example: Xh values
                    // "1", "2", "1" yield {"1", "2"}, and the third row, not the first, is added
                    // to col.
                    try
                    {
                        reItems.Add(model.Xh, model);
                    }
                    catch
                    {
                        // The rejected row keeps all its loaded fields. No flag is set on it or on
                        // the row already stored under that Xh.
                        col.Add(model);
                    }
                }
            }
            // The command is disposed after the using block has closed its reader; setting it to
            // null only clears the local.
            dbCmd.Dispose();
            dbCmd = null;

            return reItems;
        }

        /// <summary>
        /// 取得聚类库结果Items =单位工程编码
        /// </summary>
        public Dictionary<string, Dictionary<string, PingBiao_TB_JiRiGMX>> GetItems(string BiaoDuanGuid, string DanWeiGuid)
        {
            // The outer key is the row's DanWeiGCNO text and the inner key its Xh.
            Dictionary<string, Dictionary<string, PingBiao_TB_JiRiGMX>> reItems = new Dictionary<string, Dictionary<string, PingBiao_TB_JiRiGMX>>();

            Database db = qbBase.Db;
            // Same provider check as the flat overload, but with an explicit column list and no
            // DanWeiGCNO filter, so one query brings back every DanWeiGCNO for the DanWeiGuid.
            string sql = db.DbProviderFactory.ToString() != "System.Data.OracleClient.OracleClientFactory" ?
                @"SELECT Mc,Dw,ZdSl,Zhdj,Zhhj,DanWeiGuid,DanWeiName,Xh,DanWeiGCNO,DanWeiGCName,Lb,ISValidCheckTZ,DuoQueX,ISMathErrCheckTZ,Mc_OK,ZdSl_OK,Zhdj_OK,Zhhj_OK,ISBiaoDi,GCType FROM PingBiao_TB_JiRiGMX WHERE  BiaoDuanGuid=@BiaoDuanGuid AND DanWeiGuid=@DanWeiGuid "
                : @"SELECT Mc,Dw,ZdSl,Zhdj,Zhhj,DanWeiGuid,DanWeiName,Xh,DanWeiGCNO,DanWeiGCName,Lb,ISValidCheckTZ,DuoQueX,ISMathErrCheckTZ,Mc_OK,ZdSl_OK,Zhdj_OK,Zhhj_OK,ISBiaoDi,GCType FROM PingBiao_TB_JiRiGMX WHERE  BiaoDuanGuid=:BiaoDuanGuid AND DanWeiGuid=:DanWeiGuid ";
            DbCommand dbCmd = db.GetSqlStringCommand(sql);
            dbCmd.CommandTimeout = 0;
            db.AddInParameter(dbCmd, "BiaoDuanGuid", DbType.String, BiaoDuanGuid);
            db.AddInParameter(dbCmd, "DanWeiGuid", DbType.String, DanWeiGuid);

            using (IDataReader dr = db.ExecuteReader(dbCmd))
            {
                while (dr.Read())
                {
                    // A DBNull DanWeiGCNO becomes "" and groups all such rows under one empty key,
                    // while the model's own DanWeiGCNO stays null for those rows.
                    string key = dr["DanWeiGCNO"].ToString();
                    Dictionary<string, PingBiao_TB_JiRiGMX> temp = null;
                    // The inner dictionary is created the first time a DanWeiGCNO appears and
                    // reused after that. It can stay empty when every row under that key was
                    // rejected for a null Xh.
                    if (reItems.ContainsKey(key))
                        temp = reItems[key];
                    else
                    {
                        temp = new Dictionary<string, PingBiao_TB_JiRiGMX>();
                        reItems.Add(key, temp);
                    }
                    PingBiao_TB_JiRiGMX model = new PingBiao_TB_JiRiGMX(qbBase);
                    // BiaoDuanGuid is not among the selected columns, so it is copied from the
                    // argument rather than read from dr, where the reader has no such column.
                    model.BiaoDuanGuid = BiaoDuanGuid;

                    if (!Convert.IsDBNull(dr["Mc"]))
                    {
                        model.Mc = Convert.ToString(dr["Mc"]);
                    }

                    if (!Convert.IsDBNull(dr["Dw"]))
                    {
                        model.Dw = Convert.ToString(dr["Dw"]);
                    }

                    if (ComFunction.IsDBNullOrEmpty(dr["ZdSl"]))
                    {
                        model.ZdSl = ComFunction.ToDecimalNew(dr["ZdSl"], 0);
                    }

                    if (ComFunction.IsDBNullOrEmpty(dr["Zhdj"]))
                    {
                        model.Zhdj = ComFunction.ToDecimalNew(dr["Zhdj"], 0);
                    }

                    if (ComFunction.IsDBNullOrEmpty(dr["Zhhj"]))
                    {
                        model.Zhhj = ComFunction.ToDecimalNew(dr["Zhhj"], 0);
                    }

                    if (!Convert.IsDBNull(dr["DanWeiGuid"]))
                    {
                        model.DanWeiGuid = Convert.ToString(dr["DanWeiGuid"]);
                    }

                    if (!Convert.IsDBNull(dr["DanWeiName"]))
                    {
                        model.DanWeiName = Convert.ToString(dr["DanWeiName"]);
                    }

                    if (!Convert.IsDBNull(dr["Xh"]))
                    {
                        model.Xh = Convert.ToString(dr["Xh"]);
                    }

                    if (!Convert.IsDBNull(dr["DanWeiGCNO"]))
                    {
                        model.DanWeiGCNO = Convert.ToString(dr["DanWeiGCNO"]);
                    }

                    if (!Convert.IsDBNull(dr["DanWeiGCName"]))
                    {
                        model.DanWeiGCName = Convert.ToString(dr["DanWeiGCName"]);
                    }

                    if (!Convert.IsDBNull(dr["Lb"]))
                    {
                        model.Lb = Convert.ToString(dr["Lb"]);
                    }

                    if (!Convert.IsDBNull(dr["ISValidCheckTZ"]))
                    {
                        model.ISValidCheckTZ = Convert.ToString(dr["ISValidCheckTZ"]);
                    }

                    if (!Convert.IsDBNull(dr["DuoQueX"]))
                    {
                        model.DuoQueX = Convert.ToString(dr["DuoQueX"]);
                    }

                    if (!Convert.IsDBNull(dr["ISMathErrCheckTZ"]))
                    {
                        model.ISMathErrCheckTZ = Convert.ToString(dr["ISMathErrCheckTZ"]);
                    }

                    if (!Convert.IsDBNull(dr["Mc_OK"]))
                    {
                        model.Mc_OK = Convert.ToString(dr["Mc_OK"]);
                    }

                    if (ComFunction.IsDBNullOrEmpty(dr["ZdSl_OK"]))
                    {
                        model.ZdSl_OK = ComFunction.ToDecimalNew(dr["ZdSl_OK"], 0);
                    }

                    if (ComFunction.IsDBNullOrEmpty(dr["Zhdj_OK"]))
                    {
                        model.Zhdj_OK = ComFunction.ToDecimalNew(dr["Zhdj_OK"], 0);
                    }

                    if (ComFunction.IsDBNullOrEmpty(dr["Zhhj_OK"]))
                    {
                        model.Zhhj_OK = ComFunction.ToDecimalNew(dr["Zhhj_OK"], 0);
                    }

                    if (!Convert.IsDBNull(dr["ISBiaoDi"]))
                    {
                        model.ISBiaoDi = Convert.ToString(dr["ISBiaoDi"]);
                    }

                    if (!Convert.IsDBNull(dr["GCType"]))
                    {
                        model.GCType = Convert.ToString(dr["GCType"]);
                    }
                    // Duplicates are judged per DanWeiGCNO, so the same Xh under two different
                    // DanWeiGCNO keys is kept in both. Example: rows (GCNO "A", Xh "1"), ("A",
                    // "2"), ("B", "1"), ("A", "1") give {A: {1, 2}, B: {1}}, and only the fourth
                    // row goes to col.
                    try
                    {
                        temp.Add(model.Xh, model);
                    }
                    catch
                    {
                        // This is the same col list the flat overload fills, so after both
                        // overloads run on one instance it holds the rejects of both.
                        col.Add(model);
                    }
                }
            }
            // Disposed after the using block has already closed the reader.
            dbCmd.Dispose();
            dbCmd = null;

            return reItems;
        }
    }
}
