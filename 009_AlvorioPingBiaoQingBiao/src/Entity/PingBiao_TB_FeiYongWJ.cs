/*
 * Holds one row of the PingBiao_TB_FeiYongWJ table as get/set properties and loads the rows that
 * match a BiaoDuanGuid and DanWeiGuid. GetItems reads through the Database of the QingBiaoBase
 * given to the constructor. It builds a fresh instance per row with that same QingBiaoBase and
 * nests the rows first by DanWeiGCNO, then by FeiYongXType. A row whose FeiYongXType is null, or
 * already present under its DanWeiGCNO, is left out of the nested result and appended to this
 * instance's col instead. GetRepeatQD hands col back, so it only has content after GetItems has
 * run on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.Common;
using System.Data.OracleClient;
using Microsoft.Practices.EnterpriseLibrary.Data;


namespace Alvorio.PingBiao.QingBiao.Entity
{
    /// <summary>
    /// PingBiao_TB_FeiYongWJ 实体类
    /// </summary>
    [Serializable]
    public class PingBiao_TB_FeiYongWJ
    {
        #region private

        private string _BelongXiaQuCode;
        private string _OperateUserName;
        private DateTime _OperateDate;
        private int _Row_ID;
        private string _YearFlag;
        private string _RowGuid;
        private string _BiaoDuanGuid;
        private string _DanWeiName;
        private string _DanWeiGuid;
        private string _DANWEIGCNO;
        private string _DanWeiGCName;
        private string _OrderNum;
        private string _FeiYongName;
        private decimal _QuFeiJS;
        private decimal _FeiLv;
        private decimal _TotalPrice;
        private string _JsJc;
        private string _FeiYongXType;
        private string _CostCode;

        //控制重复项列表只有一个。
        private bool _isduplicate = false;
        //控制，最好能不用。
        private Collection<PingBiao_TB_FeiYongWJ> col = new Collection<PingBiao_TB_FeiYongWJ>();
        #endregion
        /// <summary>
        /// Supplies the Database that GetItems queries. It is passed on unchanged to every instance
        /// GetItems creates, so all loaded rows share it.
        /// </summary>
        private QingBiaoBase qbBase;
        public PingBiao_TB_FeiYongWJ(QingBiaoBase qbBase)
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
        public string DanWeiName
        {
            get { return _DanWeiName; }
            set { _DanWeiName = value; }
        }
        public string DanWeiGuid
        {
            get { return _DanWeiGuid; }
            set { _DanWeiGuid = value; }
        }
        public string DANWEIGCNO
        {
            get { return _DANWEIGCNO; }
            set { _DANWEIGCNO = value; }
        }
        public string DanWeiGCName
        {
            get { return _DanWeiGCName; }
            set { _DanWeiGCName = value; }
        }
        public string OrderNum
        {
            get { return _OrderNum; }
            set { _OrderNum = value; }
        }
        public string FeiYongName
        {
            get { return _FeiYongName; }
            set { _FeiYongName = value; }
        }
        public decimal QuFeiJS
        {
            get { return _QuFeiJS; }
            set { _QuFeiJS = value; }
        }
        public decimal FeiLv
        {
            get { return _FeiLv; }
            set { _FeiLv = value; }
        }
        public decimal TotalPrice
        {
            get { return _TotalPrice; }
            set { _TotalPrice = value; }
        }
        public string JsJc
        {
            get { return _JsJc; }
            set { _JsJc = value; }
        }
        public string FeiYongXType
        {
            get { return _FeiYongXType; }
            set { _FeiYongXType = value; }
        }
        public string CostCode
        {
            get { return _CostCode; }
            set { _CostCode = value; }
        }

        /// <summary>
        /// Stays false unless GetItems meets a FeiYongXType that is already taken. Then both the
        /// row kept in the nested dictionary and the rejected row get true, so callers can spot
        /// kept rows that had rivals. A row rejected for a null FeiYongXType is flagged too, but no
        /// kept row is touched.
        /// </summary>
        public bool Isduplicate
        {
            get { return _isduplicate; }
            set { _isduplicate = value; }
        }

        /// <summary>
        /// Returns the col field itself, not a copy. It holds every row GetItems rejected on this
        /// instance and is never cleared, so repeated GetItems calls on one instance keep adding to
        /// the same collection.
        /// </summary>
        public Collection<PingBiao_TB_FeiYongWJ> GetRepeatQD()
        {
            return col;
        }

        /// <summary>
        /// 取得聚类库结果Items =单位工程编码 区费计算Item=费用性质
        /// </summary>
        public Dictionary<string, Dictionary<string, PingBiao_TB_FeiYongWJ>> GetItems(string BiaoDuanGuid, string DanWeiGuid)
        {
            // The outer key is the row's DanWeiGCNO text and the inner key its FeiYongXType; an
            // empty dictionary comes back when no row matches.
            Dictionary<string, Dictionary<string, PingBiao_TB_FeiYongWJ>> reItems = new Dictionary<string, Dictionary<string, PingBiao_TB_FeiYongWJ>>();

            Database db = qbBase.Db;
            // When the provider factory's ToString equals the OracleClient factory type name, the
            // text with ':' parameter markers is used; any other provider gets '@' markers. Both
            // texts select the same columns with the same filter.
            string sql = db.DbProviderFactory.ToString() != "System.Data.OracleClient.OracleClientFactory" ?
                @"SELECT OrderNum,FeiYongName,QuFeiJS,FeiLv,TotalPrice,DanWeiGCName,DanWeiGuid,DanWeiName,JsJc,DanWeiGCNO,FeiYongXType,CostCode FROM PingBiao_TB_FeiYongWJ WHERE  BiaoDuanGuid=@BiaoDuanGuid AND DanWeiGuid=@DanWeiGuid "
                : @"SELECT OrderNum,FeiYongName,QuFeiJS,FeiLv,TotalPrice,DanWeiGCName,DanWeiGuid,DanWeiName,JsJc,DanWeiGCNO,FeiYongXType,CostCode FROM PingBiao_TB_FeiYongWJ WHERE  BiaoDuanGuid=:BiaoDuanGuid AND DanWeiGuid=:DanWeiGuid ";
            DbCommand dbCmd = db.GetSqlStringCommand(sql);
            // A CommandTimeout of 0 lets the query run with no time limit.
            dbCmd.CommandTimeout = 0;
            db.AddInParameter(dbCmd, "BiaoDuanGuid", DbType.String, BiaoDuanGuid);
            db.AddInParameter(dbCmd, "DanWeiGuid", DbType.String, DanWeiGuid);

            using (IDataReader dr = db.ExecuteReader(dbCmd))
            {
                while (dr.Read())
                {
                    // A DBNull DanWeiGCNO becomes an empty string here, so all such rows share the
                    // "" group instead of failing.
                    string key = dr["DanWeiGCNO"].ToString();
                    Dictionary<string, PingBiao_TB_FeiYongWJ> temp = null;
                    if (reItems.ContainsKey(key))
                        temp = reItems[key];
                    else
                    {
                        temp = new Dictionary<string, PingBiao_TB_FeiYongWJ>();
                        reItems.Add(key, temp);
                    }
                    PingBiao_TB_FeiYongWJ model = new PingBiao_TB_FeiYongWJ(qbBase);
                    // BiaoDuanGuid is not among the selected columns, so it is copied from the
                    // argument. Any other field whose column is DBNull keeps its default.
                    model.BiaoDuanGuid = BiaoDuanGuid;

                    if (!Convert.IsDBNull(dr["DANWEIGCNO"]))
                    {
                        model.DANWEIGCNO = Convert.ToString(dr["DANWEIGCNO"]);
                    }

                    if (!Convert.IsDBNull(dr["DanWeiGCName"]))
                    {
                        model.DanWeiGCName = Convert.ToString(dr["DanWeiGCName"]);
                    }

                    if (!Convert.IsDBNull(dr["DanWeiName"]))
                    {
                        model.DanWeiName = Convert.ToString(dr["DanWeiName"]);
                    }

                    if (!Convert.IsDBNull(dr["DanWeiGuid"]))
                    {
                        model.DanWeiGuid = Convert.ToString(dr["DanWeiGuid"]);
                    }

                    if (!Convert.IsDBNull(dr["OrderNum"]))
                    {
                        model.OrderNum = Convert.ToString(dr["OrderNum"]);
                    }

                    if (!Convert.IsDBNull(dr["FeiYongName"]))
                    {
                        model.FeiYongName = Convert.ToString(dr["FeiYongName"]);
                    }

                    if (!Convert.IsDBNull(dr["FeiYongXType"]))
                    {
                        model.FeiYongXType = Convert.ToString(dr["FeiYongXType"]);
                    }

                    if (!Convert.IsDBNull(dr["QuFeiJS"]))
                    {
                        model.QuFeiJS = ComFunction.ToDecimalNew(dr["QuFeiJS"], 0);
                    }

                    if (!Convert.IsDBNull(dr["FeiLv"]))
                    {
                        model.FeiLv = ComFunction.ToDecimalNew(dr["FeiLv"], 0);
                    }

                    if (!Convert.IsDBNull(dr["TotalPrice"]))
                    {
                        model.TotalPrice = ComFunction.ToDecimalNew(dr["TotalPrice"], 0);
                    }

                    if (!Convert.IsDBNull(dr["JsJc"]))
                    {
                        model.JsJc = Convert.ToString(dr["JsJc"]);
                    }

                    if (!Convert.IsDBNull(dr["CostCode"]))
                    {
                        model.CostCode = Convert.ToString(dr["CostCode"]);
                    }
                    // Dictionary.Add throws on a repeated key and on a null key, and the catch
                    // turns both cases into a rejected row so the read goes on. Example: rows
                    // (GCNO "01", type "A"), ("01", "B"), ("01", "A") give {"01": {A, B}}. The
                    // third row lands in col, and both A rows get Isduplicate true.
                    try
                    {
                        temp.Add(model.FeiYongXType, model);
                    }
                    catch
                    {
                        col.Add(model);
                        // The guard skips the lookup when the key is null, because indexing with
                        // null would throw; in that case only the rejected row is flagged.
                        if (model.FeiYongXType != null)
                            temp[model.FeiYongXType].Isduplicate = true;
                        model.Isduplicate = true;
                    }
                }
            }
            // The command is disposed here, after the using block has already closed its reader.
            dbCmd.Dispose();
            dbCmd = null;

            return reItems;
        }
    }
}
