/*
 * Maps rows of the PingBiao_ZB_JiRiGMX table to objects of this class and loads them through the
 * database that the QingBiaoBase given to the constructor supplies. Each GetItems call builds a
 * parameterized SELECT whose marker style depends on the provider factory, reads rows one by one,
 * copies the columns it reads into a fresh instance sharing the same QingBiaoBase, and keys it by
 * Xh. The two-argument overload returns one unit's items in a flat map; the one-argument overload
 * returns a whole section grouped by DanWeiGCNO. A repeated or null Xh within a map loses to the
 * first row read.
 */
using System;namespace Alvorio.PingBiao.QingBiao.Entity {

    
    [Serializable()]
    public class PingBiao_ZB_JiRiGMX
    {
        /// <summary>
        /// Supplies Db to both GetItems and is passed to every item they create; a null value makes
        /// GetItems fail at qbBase.Db.
        /// </summary>
        private QingBiaoBase qbBase;
        public PingBiao_ZB_JiRiGMX(QingBiaoBase qbBase)
        {
            this.qbBase = qbBase;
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
        /// <summary>
        /// Key of the dictionaries both GetItems build; a null Xh leaves this null and
        /// Dictionary.Add rejects the row, so it is left out of the results.
        /// </summary>
        public string Xh
        {
           get{ return _Xh;}
           set{ _Xh=value;}
        }
        /// <summary>
        /// 名称
        /// </summary>
        private string _Mc;
        public string Mc
        {
           get{ return _Mc;}
           set{ _Mc=value;}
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
        /// 综合单价
        /// </summary>
        private decimal _Zhdj;
        public decimal Zhdj
        {
           get{ return _Zhdj;}
           set{ _Zhdj=value;}
        }
        /// <summary>
        /// 综合合价
        /// </summary>
        private decimal _Zhhj;
        /// <summary>
        /// Loaded as stored, like ZdSl and Zhdj; nothing in this class derives it from them.
        /// </summary>
        public decimal Zhhj
        {
            get { return _Zhhj; }
            set { _Zhhj = value; }
        }
        /// <summary>
        /// 组对数量
        /// </summary>
        private decimal _ZdSl;
        public decimal ZdSl
        {
           get{ return _ZdSl;}
           set{ _ZdSl=value;}
        }
        /// <summary>
        /// BiaoDuanGuid
        /// </summary>
        private string _BiaoDuanGuid;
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
        /// DanWeiGCName
        /// </summary>
        private string _DanWeiGCName;
        public string DanWeiGCName
        {
           get{ return _DanWeiGCName;}
           set{ _DanWeiGCName=value;}
        }
        /// <summary>
        /// 单位工程/建设其他
        /// </summary>
        private string _GCType;
        public string GCType
        {
           get{ return _GCType;}
           set{ _GCType=value;}
        }

        #region 扩展方法
        /// <summary>
        /// Returns the rows of one unit within one section keyed by Xh; an unmatched pair of
        /// arguments gives an empty dictionary. It uses SELECT *, so every column read below must
        /// exist in the table.
        /// </summary>
        public global::System.Collections.Generic.Dictionary<string, global::Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_JiRiGMX> GetItems(string BiaoDuanGuid, string DanWeiGCNO)
        {
            global::System.Collections.Generic.Dictionary<string, global::Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_JiRiGMX> dt = new global::System.Collections.Generic.Dictionary<string, global::Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_JiRiGMX>();
            global::Microsoft.Practices.EnterpriseLibrary.Data.Database db = qbBase.Db;

            // Only a provider factory whose ToString text is the System.Data.OracleClient factory
            // type name gets ':' markers; all other providers get '@'.
            string strWhere_sql = db.DbProviderFactory.ToString() == "System.Data.OracleClient.OracleClientFactory"
                ? "SELECT * FROM PingBiao_ZB_JiRiGMX WHERE  BiaoDuanGuid=:BiaoDuanGuid AND DanWeiGCNO=:DanWeiGCNO "
                : "SELECT * FROM PingBiao_ZB_JiRiGMX WHERE  BiaoDuanGuid=@BiaoDuanGuid AND DanWeiGCNO=@DanWeiGCNO ";
            global::System.Data.Common.DbCommand dbCommand = db.GetSqlStringCommand(strWhere_sql);
            // A CommandTimeout of 0 lets the query run without a time limit.
            dbCommand.CommandTimeout = 0;
            db.AddInParameter(dbCommand, "BiaoDuanGuid", global::System.Data.DbType.String, BiaoDuanGuid);
            db.AddInParameter(dbCommand, "DanWeiGCNO", global::System.Data.DbType.String, DanWeiGCNO);
            using (System.Data.IDataReader dr = db.ExecuteReader(dbCommand))
            {
                while (dr.Read())
                {
                    global::Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_JiRiGMX dataItem = new global::Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_JiRiGMX(qbBase);
                    if (!Convert.IsDBNull(dr["Xh"]))
                    {
                        dataItem.Xh = Convert.ToString(dr["Xh"]);
                    }
                    if (!Convert.IsDBNull(dr["Mc"]))
                    {
                        dataItem.Mc = Convert.ToString(dr["Mc"]);
                    }
                    if (!Convert.IsDBNull(dr["Dw"]))
                    {
                        dataItem.Dw = Convert.ToString(dr["Dw"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["ZdSl"]))
                    {
                        dataItem.ZdSl = ComFunction.ToDecimalNew(dr["ZdSl"], decimal.Zero);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["Zhdj"]))
                    {
                        dataItem.Zhdj = ComFunction.ToDecimalNew(dr["Zhdj"], decimal.Zero);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["Zhhj"]))
                    {
                        dataItem.Zhhj = ComFunction.ToDecimalNew(dr["Zhhj"], decimal.Zero);
                    }
                    // Read from the row here, while the one-argument overload copies it from its
                    // argument.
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
                    if (!Convert.IsDBNull(dr["GCType"]))
                    {
                        dataItem.GCType = Convert.ToString(dr["GCType"]);
                    }
                    // Dictionary.Add throws on an Xh already present or on a null Xh; the empty
                    // catch drops that row, so for rows numbered 1, 2, 2 the result holds two
                    // items and the first row numbered 2 is kept.
                    try
                    {
                        dt.Add(dataItem.Xh,dataItem);
                    }
                    catch (Exception ex) { 
                    
                    }
                }
                // The command is disposed by hand; the reader closes when the return leaves the
                // using block.
                dbCommand.Dispose();
                dbCommand = null;
                return dt;
            }
        }
        /// <summary>
        /// Loads all rows of a section grouped by DanWeiGCNO, each group keyed by Xh. For rows (U1,
        /// 1), (U1, 2), (U2, 1) the result is {U1: {1, 2}, U2: {1}}; the same Xh may recur across
        /// groups but not within one.
        /// </summary>
        public global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.Dictionary<string, global::Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_JiRiGMX>> GetItems(string BiaoDuanGuid)
        {
            global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.Dictionary<string, global::Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_JiRiGMX>> dt = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.Dictionary<string, global::Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_JiRiGMX>>();
            global::Microsoft.Practices.EnterpriseLibrary.Data.Database db = qbBase.Db;
            string strWhere_sql = "";
            // Three provider cases are tested, but the OleDb branch and the fallback produce the
            // same '@' text, so only the System.Data.OracleClient factory changes the statement.
            if (db.DbProviderFactory.ToString() == "System.Data.OracleClient.OracleClientFactory") strWhere_sql = "SELECT Xh,Mc,Dw,ZdSl,Zhdj,Zhhj,DanWeiGCNO,DanWeiGCName,GCType FROM PingBiao_ZB_JiRiGMX WHERE  BiaoDuanGuid=:BiaoDuanGuid";
            else if (db.DbProviderFactory.ToString() == "System.Data.OleDb.OleDbFactory") strWhere_sql = "SELECT Xh,Mc,Dw,ZdSl,Zhdj,Zhhj,DanWeiGCNO,DanWeiGCName,GCType FROM PingBiao_ZB_JiRiGMX WHERE  BiaoDuanGuid=@BiaoDuanGuid";
            else strWhere_sql = "SELECT Xh,Mc,Dw,ZdSl,Zhdj,Zhhj,DanWeiGCNO,DanWeiGCName,GCType FROM PingBiao_ZB_JiRiGMX WHERE  BiaoDuanGuid=@BiaoDuanGuid";
            global::System.Data.Common.DbCommand dbCommand = db.GetSqlStringCommand(strWhere_sql);
            dbCommand.CommandTimeout = 0;
            db.AddInParameter(dbCommand, "BiaoDuanGuid", global::System.Data.DbType.String, BiaoDuanGuid);
            using (System.Data.IDataReader dr = db.ExecuteReader(dbCommand))
            {
                while (dr.Read())
                {
                    // The group key is read before any null check, so rows with a null DanWeiGCNO
                    // share one group while their DanWeiGCNO property stays null.
                    string key = dr["DANWEIGCNO"].ToString();
                    global::System.Collections.Generic.Dictionary<string, global::Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_JiRiGMX> dictionary = null;
                    // The group is created and stored before the row is built, so it stays in the
                    // result even if every row in it is later dropped.
                    if (dt.ContainsKey(key)) dictionary = dt[key];
                    else
                    {
                        dictionary = new global::System.Collections.Generic.Dictionary<string, global::Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_JiRiGMX>();
                        dt.Add(key, dictionary);
                    }
                    global::Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_JiRiGMX entity = new global::Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_JiRiGMX(qbBase);
                    if (!Convert.IsDBNull(dr["Xh"]))
                    {
                        entity.Xh = Convert.ToString(dr["Xh"]);
                    }
                    if (!Convert.IsDBNull(dr["Mc"]))
                    {
                        entity.Mc = Convert.ToString(dr["Mc"]);
                    }
                    if (!Convert.IsDBNull(dr["Dw"]))
                    {
                        entity.Dw = Convert.ToString(dr["Dw"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["ZdSl"]))
                    {
                        entity.ZdSl = ComFunction.ToDecimalNew(dr["ZdSl"], decimal.Zero);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["Zhdj"]))
                    {
                        entity.Zhdj = ComFunction.ToDecimalNew(dr["Zhdj"], decimal.Zero);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["Zhhj"]))
                    {
                        entity.Zhhj = ComFunction.ToDecimalNew(dr["Zhhj"], decimal.Zero);
                    }
                    // BiaoDuanGuid is not in the column list, so the argument is copied in.
                    entity.BiaoDuanGuid = BiaoDuanGuid;
                    if (!Convert.IsDBNull(dr["DanWeiGCNO"]))
                    {
                        entity.DanWeiGCNO = Convert.ToString(dr["DanWeiGCNO"]);
                    }
                    if (!Convert.IsDBNull(dr["DanWeiGCName"]))
                    {
                        entity.DanWeiGCName = Convert.ToString(dr["DanWeiGCName"]);
                    }
                    if (!Convert.IsDBNull(dr["GCType"]))
                    {
                        entity.GCType = Convert.ToString(dr["GCType"]);
                    }
                    // A repeated or null Xh within this group makes Add throw; the empty catch
                    // keeps the first item and drops the rest.
                    try
                    {
                        dictionary.Add(entity.Xh, entity);
                    }
                    catch (Exception ex) { 
                    }
                }
            }
            // Returned after the using block, so the reader is already closed when the caller sees
            // the result.
            return dt;
        }
        #endregion

    }
}
