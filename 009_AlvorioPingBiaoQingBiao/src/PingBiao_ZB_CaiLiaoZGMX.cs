/*
 * Maps rows of the PingBiao_ZB_CaiLiaoZGMX table to objects of this class and loads them, filtered
 * by BiaoDuanGuid, through the database that the QingBiaoBase given to the constructor supplies.
 * An instance serves both as a row record and as the loader. GetItems runs a parameterized SELECT,
 * copies the columns it reads into a fresh instance that shares the same QingBiaoBase, and files
 * it in a dictionary keyed by Clbh. The one-argument overload groups a whole section by
 * DanWeiGCNO, while the two-argument overload returns one unit's flat map. A row whose key repeats
 * within a map, or is null, is silently left out, so the first row read wins.
 */
using System;namespace Alvorio.PingBiao.QingBiao.Entity {

    
    [Serializable()]
    public class PingBiao_ZB_CaiLiaoZGMX
    {
        /// <summary>
        /// Source of the Db object and of the IsOracle check used by GetItems, and handed unchanged
        /// to every item GetItems creates, so a loaded item can run GetItems too; a null value
        /// makes GetItems fail at qbBase.Db.
        /// </summary>
        private QingBiaoBase qbBase;
        /// <summary>
        /// Takes no row data; all column properties start at their defaults (null strings, 0
        /// numbers, DateTime.MinValue) until something sets them.
        /// </summary>
        public PingBiao_ZB_CaiLiaoZGMX(QingBiaoBase qbBase)
        {
            this.qbBase=qbBase;
        }
        /// <summary>
        /// 项目区划
        /// </summary>
        private string _BelongXiaQuCode;
        /// <summary>
        /// Neither GetItems copies a value into this or the five properties after it through
        /// RowGuid; they keep their defaults unless a caller sets them.
        /// </summary>
        public string BelongXiaQuCode
        {
           get{ return _BelongXiaQuCode;}
           set{ _BelongXiaQuCode=value;}
        }
        /// <summary>
        /// 操作人
        /// </summary>
        private string _OperateUserName;
        public string OperateUserName
        {
           get{ return _OperateUserName;}
           set{ _OperateUserName=value;}
        }
        /// <summary>
        /// 操作日期
        /// </summary>
        private DateTime _OperateDate;
        public DateTime OperateDate
        {
           get{ return _OperateDate;}
           set{ _OperateDate=value;}
        }
        /// <summary>
        /// 行号
        /// </summary>
        private int _Row_ID;
        public int Row_ID
        {
           get{ return _Row_ID;}
           set{ _Row_ID=value;}
        }
        /// <summary>
        /// 年份
        /// </summary>
        private string _YearFlag;
        public string YearFlag
        {
           get{ return _YearFlag;}
           set{ _YearFlag=value;}
        }
        /// <summary>
        /// RowGuid
        /// </summary>
        private string _RowGuid;
        public string RowGuid
        {
           get{ return _RowGuid;}
           set{ _RowGuid=value;}
        }
        /// <summary>
        /// 序号
        /// </summary>
        private string _Xh;
        public string Xh
        {
           get{ return _Xh;}
           set{ _Xh=value;}
        }
        /// <summary>
        /// 子目名称
        /// </summary>
        private string _Mc;
        public string Mc
        {
           get{ return _Mc;}
           set{ _Mc=value;}
        }
        /// <summary>
        /// 规格型号
        /// </summary>
        private string _Ggxh;
        public string Ggxh
        {
           get{ return _Ggxh;}
           set{ _Ggxh=value;}
        }
        /// <summary>
        /// 单位
        /// </summary>
        private string _Dw;
        public string Dw
        {
           get{ return _Dw;}
           set{ _Dw=value;}
        }
        /// <summary>
        /// 数量
        /// </summary>
        private decimal _Sl;
        public decimal Sl
        {
           get{ return _Sl;}
           set{ _Sl=value;}
        }
        /// <summary>
        /// 材料编码
        /// </summary>
        private string _Clbh;
        /// <summary>
        /// Key of the inner dictionaries in both GetItems; when the column is null this stays null
        /// and Dictionary.Add rejects the row, so such rows never appear in the results.
        /// </summary>
        public string Clbh {
            get {
                return _Clbh;
            }
            set
            {
                _Clbh = value;
            }
        }
        /// <summary>
        /// 单价
        /// </summary>
        private decimal _Dj;
        public decimal Dj
        {
           get{ return _Dj;}
           set{ _Dj=value;}
        }
        /// <summary>
        /// 合价
        /// </summary>
        private decimal _Hj;
        /// <summary>
        /// Loaded as stored, like Sl and Dj; nothing in this class computes it from them, so the
        /// three agree only if the stored data does.
        /// </summary>
        public decimal Hj
        {
           get{ return _Hj;}
           set{ _Hj=value;}
        }
        /// <summary>
        /// 备注
        /// </summary>
        private string _Bz;
        public string Bz
        {
           get{ return _Bz;}
           set{ _Bz=value;}
        }
        /// <summary>
        /// 标段GUID
        /// </summary>
        private string _BiaoDuanGuid;
        /// <summary>
        /// The section filter: the one-argument GetItems copies it from its argument, the
        /// two-argument one reads it from the row's own column.
        /// </summary>
        public string BiaoDuanGuid
        {
           get{ return _BiaoDuanGuid;}
           set{ _BiaoDuanGuid=value;}
        }
        /// <summary>
        /// 单位工程编号
        /// </summary>
        private string _DanWeiGCNO;
        /// <summary>
        /// Outer key of the one-argument GetItems result; the two-argument overload filters on it
        /// instead.
        /// </summary>
        public string DanWeiGCNO
        {
           get{ return _DanWeiGCNO;}
           set{ _DanWeiGCNO=value;}
        }
        /// <summary>
        /// 单位工程名称
        /// </summary>
        private string _DanWeiGCName;
        public string DanWeiGCName
        {
           get{ return _DanWeiGCName;}
           set{ _DanWeiGCName=value;}
        }
        /// <summary>
        /// 人材机指引Id
        /// </summary>
        private string _RcjId;
        public string RcjId
        {
           get{ return _RcjId;}
           set{ _RcjId=value;}
        }
        /// <summary>
        /// 单位工程/建设其他类型
        /// </summary>
        private string _GCType;
        public string GCType
        {
           get{ return _GCType;}
           set{ _GCType=value;}
        }
        
        

        #region 扩展方法
        /// <summary>
        /// Loads every row of the given section and returns them grouped, with the row's DanWeiGCNO
        /// as outer key and Clbh as inner key. For example rows (01, C1), (01, C1), (02, C7) give
        /// {01: {C1: first row}, 02: {C7: its row}}, and the second C1 row is dropped. A section
        /// with no rows gives an empty dictionary.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, PingBiao_ZB_CaiLiaoZGMX>> GetItems(string BiaoDuanGuid)
        {
            global::System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, PingBiao_ZB_CaiLiaoZGMX>> dt = new global::System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, PingBiao_ZB_CaiLiaoZGMX>>();
            global::Microsoft.Practices.EnterpriseLibrary.Data.Database db = qbBase.Db;
            // Oracle takes ':' parameter markers and the other providers '@'; the parameter is
            // added by its bare name below for either text.
            string strWhere_sql = qbBase.IsOracle()
                ? "SELECT Xh,Mc,Ggxh,Dw,Sl,Dj,Hj,Bz,DanWeiGCNO,DanWeiGCName,Clbh,RcjId,GCType FROM PingBiao_ZB_CaiLiaoZGMX WHERE  BiaoDuanGuid=:BiaoDuanGuid"
                : "SELECT Xh,Mc,Ggxh,Dw,Sl,Dj,Hj,Bz,DanWeiGCNO,DanWeiGCName,Clbh,RcjId,GCType FROM PingBiao_ZB_CaiLiaoZGMX WHERE  BiaoDuanGuid=@BiaoDuanGuid";
            global::System.Data.Common.DbCommand dbCommand = db.GetSqlStringCommand(strWhere_sql);
            // A CommandTimeout of 0 lets the command wait without limit, so a large section is not
            // cut off by a timeout, but a stalled query also holds the caller.
            dbCommand.CommandTimeout = 0;
            db.AddInParameter(dbCommand, "BiaoDuanGuid", global::System.Data.DbType.String, BiaoDuanGuid);
            using (System.Data.IDataReader dr = db.ExecuteReader(dbCommand))
            {
                while (dr.Read())
                {
                    global::Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_CaiLiaoZGMX dataItem = new global::Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_CaiLiaoZGMX(qbBase);
                    // The group key is read before any null check, so rows with a null DanWeiGCNO
                    // all land in one shared group while their DanWeiGCNO property stays null.
                    string strKeys = dr["DanWeiGCNO"].ToString();
                    global::System.Collections.Generic.Dictionary<string, global::Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_CaiLiaoZGMX> dicItems = null;
                    // Finds or creates the group for this key; the group is stored before the
                    // row's own Add, so a group can exist yet stay empty if all its rows are
                    // dropped below.
                    if (dt.ContainsKey(strKeys))
                    {
                        dicItems = dt[strKeys];
                    }
                    else
                    {
                        dicItems = new global::System.Collections.Generic.Dictionary<string, global::Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_CaiLiaoZGMX>();
                        dt.Add(strKeys,dicItems);
                    }
                    if (!Convert.IsDBNull(dr["Xh"]))
                    {
                        dataItem.Xh = Convert.ToString(dr["Xh"]);
                    }
                    if (!Convert.IsDBNull(dr["Mc"]))
                    {
                        dataItem.Mc = Convert.ToString(dr["Mc"]);
                    }
                    if (!Convert.IsDBNull(dr["Ggxh"]))
                    {
                        dataItem.Ggxh = Convert.ToString(dr["Ggxh"]);
                    }
                    if (!Convert.IsDBNull(dr["Dw"]))
                    {
                        dataItem.Dw = Convert.ToString(dr["Dw"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["Sl"]))
                    {
                        dataItem.Sl = ComFunction.ToDecimalNew(dr["Sl"], decimal.Zero);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["Dj"]))
                    {
                        dataItem.Dj = ComFunction.ToDecimalNew(dr["Dj"], decimal.Zero);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["Hj"]))
                    {
                        dataItem.Hj = ComFunction.ToDecimalNew(dr["Hj"], decimal.Zero);
                    }
                    if (!Convert.IsDBNull(dr["Bz"]))
                    {
                        dataItem.Bz = Convert.ToString(dr["Bz"]);
                    }
                    // The query does not select BiaoDuanGuid, so the item gets the argument
                    // instead.
                    dataItem.BiaoDuanGuid = BiaoDuanGuid;
                    if (!Convert.IsDBNull(dr["DanWeiGCNO"]))
                    {
                        dataItem.DanWeiGCNO = Convert.ToString(dr["DanWeiGCNO"]);
                    }
                    if (!Convert.IsDBNull(dr["DanWeiGCName"]))
                    {
                        dataItem.DanWeiGCName = Convert.ToString(dr["DanWeiGCName"]);
                    }
                    
                    if (!Convert.IsDBNull(dr["Clbh"]))
                    {
                        dataItem.Clbh = Convert.ToString(dr["Clbh"]);
                    }
                    if (!Convert.IsDBNull(dr["RcjId"]))
                    {
                        dataItem.RcjId = Convert.ToString(dr["RcjId"]);
                    }
                    if (!Convert.IsDBNull(dr["GCType"]))
                    {
                        dataItem.GCType = Convert.ToString(dr["GCType"]);
                    }
                    // Dictionary.Add throws on a Clbh already in this group or on a null Clbh; the
                    // empty catch discards that row and keeps the first one read, so the result
                    // can hold fewer items than the query returned.
                    try
                    {
                        dicItems.Add(dataItem.Clbh,dataItem);
                    }
                    catch (Exception ex) { 
                    
                    }
                }
                // The command is disposed by hand before returning; the reader is closed by the
                // using block when the return leaves it.
                dbCommand.Dispose();
                dbCommand = null;
                return dt;
            }
        }

        /// <summary>
        /// Loads one unit within one section as a flat dictionary keyed by Clbh, with the same
        /// first-row-wins handling of repeated or null Clbh values as the grouped overload. It uses
        /// SELECT *, so every column read below must exist in the table.
        /// </summary>
        public global::System.Collections.Generic.Dictionary<string, global::Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_CaiLiaoZGMX> GetItems(string BiaoDuanGuid, string DanWeiGCNO)
        {
            global::System.Collections.Generic.Dictionary<string, global::Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_CaiLiaoZGMX> dt = new global::System.Collections.Generic.Dictionary<string, global::Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_CaiLiaoZGMX>();
            global::Microsoft.Practices.EnterpriseLibrary.Data.Database db = qbBase.Db;

            // Here the dialect is chosen by comparing the provider factory's ToString text with
            // the System.Data.OracleClient factory type name, not by qbBase.IsOracle; only that
            // provider gets ':' markers and every other factory gets '@'.
            string strWhere_sql = db.DbProviderFactory.ToString() == "System.Data.OracleClient.OracleClientFactory"
                ? "SELECT * FROM PingBiao_ZB_CaiLiaoZGMX WHERE  BiaoDuanGuid=:BiaoDuanGuid AND DanWeiGCNO=:DanWeiGCNO "
                : "SELECT * FROM PingBiao_ZB_CaiLiaoZGMX WHERE  BiaoDuanGuid=@BiaoDuanGuid AND DanWeiGCNO=@DanWeiGCNO ";
            global::System.Data.Common.DbCommand dbCommand = db.GetSqlStringCommand(strWhere_sql);
            dbCommand.CommandTimeout = 0;
            db.AddInParameter(dbCommand, "BiaoDuanGuid", global::System.Data.DbType.String, BiaoDuanGuid);
            db.AddInParameter(dbCommand, "DanWeiGCNO", global::System.Data.DbType.String, DanWeiGCNO);
            using (System.Data.IDataReader dr = db.ExecuteReader(dbCommand))
            {
                while (dr.Read())
                {
                    // Each row becomes a new item sharing this object's qbBase.
                    global::Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_CaiLiaoZGMX dataItem = new global::Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_CaiLiaoZGMX(qbBase);
                    if (!Convert.IsDBNull(dr["Xh"]))
                    {
                        dataItem.Xh = Convert.ToString(dr["Xh"]);
                    }
                    if (!Convert.IsDBNull(dr["Mc"]))
                    {
                        dataItem.Mc = Convert.ToString(dr["Mc"]);
                    }
                    if (!Convert.IsDBNull(dr["Ggxh"]))
                    {
                        dataItem.Ggxh = Convert.ToString(dr["Ggxh"]);
                    }
                    if (!Convert.IsDBNull(dr["Dw"]))
                    {
                        dataItem.Dw = Convert.ToString(dr["Dw"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["Sl"]))
                    {
                        dataItem.Sl = ComFunction.ToDecimalNew(dr["Sl"], decimal.Zero);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["Dj"]))
                    {
                        dataItem.Dj = ComFunction.ToDecimalNew(dr["Dj"], decimal.Zero);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["Hj"]))
                    {
                        dataItem.Hj = ComFunction.ToDecimalNew(dr["Hj"], decimal.Zero);
                    }
                    if (!Convert.IsDBNull(dr["Bz"]))
                    {
                        dataItem.Bz = Convert.ToString(dr["Bz"]);
                    }
                    // Unlike the grouped overload, BiaoDuanGuid is read from the row, which SELECT
                    // * makes available.
                    if (!Convert.IsDBNull(dr["BiaoDuanGuid"]))
                    {
                        dataItem.BiaoDuanGuid = Convert.ToString(dr["BiaoDuanGuid"]);
                    }
                    if (!Convert.IsDBNull(dr["DanWeiGCNO"]))
                    {
                        dataItem.DanWeiGCNO = Convert.ToString(dr["DanWeiGCNO"]);
                    }
                    if (!Convert.IsDBNull(dr["DanWeiGCName"]))
                    {
                        dataItem.DanWeiGCName = Convert.ToString(dr["DanWeiGCName"]);
                    }
                   
                    if (!Convert.IsDBNull(dr["Clbh"]))
                    {
                        dataItem.Clbh = Convert.ToString(dr["Clbh"]);
                    }
                    if (!Convert.IsDBNull(dr["RcjId"]))
                    {
                        dataItem.RcjId = Convert.ToString(dr["RcjId"]);
                    }
                    if (!Convert.IsDBNull(dr["GCType"]))
                    {
                        dataItem.GCType = Convert.ToString(dr["GCType"]);
                    }
                    // A repeated or null Clbh makes Add throw and the row is dropped; the earlier
                    // item with that key stays.
                    try
                    {
                        dt.Add(dataItem.Clbh,dataItem);
                    }
                    catch (Exception ex) { }
                }
                dbCommand.Dispose();
                dbCommand = null;
                return dt;
            }
        }
        #endregion

    }
}
