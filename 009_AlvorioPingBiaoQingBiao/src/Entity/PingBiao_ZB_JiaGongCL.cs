/*
 * Loads rows of the PingBiao_ZB_JiaGongCL table into objects of the same class, keyed by Clbh. An
 * instance built with a QingBiaoBase acts as a loader: each GetItems overload takes qbBase.Db,
 * chooses "@" or ":" placeholders from the provider factory, and reads the rows. For each row it
 * creates a new instance sharing that qbBase and copies in the non-null columns. One overload
 * groups a whole BiaoDuanGuid by DanWeiGCNO and then Clbh. The other returns one DanWeiGCNO's rows
 * keyed by Clbh. When two rows share a key, the first row read is kept and the later ones are
 * dropped without any record.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Alvorio.PingBiao.QingBiao;
using System.Transactions;
using System.Data.OracleClient;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace Alvorio.PingBiao.QingBiao.Entity
{
    /// <summary>
    /// Each instance holds one row and can also load more rows through qbBase. Loaded objects never
    /// get BelongXiaQuCode, OperateUserName, OperateDate, Row_ID, YearFlag or RowGuid, so these
    /// stay at their defaults: null, DateTime.MinValue and 0.
    /// </summary>
    [Serializable]
    public class PingBiao_ZB_JiaGongCL
    {
        //字段名：BelongXiaQuCode    变量名：_BelongXiaQuCode
        private string _BelongXiaQuCode;
        //字段名：OperateUserName    变量名：_OperateUserName
        private string _OperateUserName;
        //字段名：OperateDate    变量名：_OperateDate
        private DateTime _OperateDate;
        //字段名：Row_ID    变量名：_Row_ID
        private int _Row_ID;
        //字段名：YearFlag    变量名：_YearFlag
        private string _YearFlag;
        //字段名：RowGuid    变量名：_RowGuid
        private string _RowGuid;
        //字段名：BiaoDuanGuid    变量名：_BiaoDuanGuid
        private string _BiaoDuanGuid;
        //字段名：Mc    变量名：_Mc
        private string _Mc;
        //字段名：DanWeiGCName    变量名：_DanWeiGCName
        private string _DanWeiGCName;
        //字段名：Xh    变量名：_Xh
        private string _Xh;
        //字段名：RcjId    变量名：_RcjId
        private string _RcjId;
        //字段名：Clbh    变量名：_Clbh
        private string _Clbh;
        //字段名：Ggxh    变量名：_Ggxh
        private string _Ggxh;
        //字段名：Dw    变量名：_Dw
        private string _Dw;
        //字段名：Dj    变量名：_Dj
        private decimal _Dj;
        //字段名：Hj    变量名：_Hj
        private decimal _Hj;
        //字段名：Sl    变量名：_Sl
        private decimal _Sl;
        //字段名：Bz    变量名：_Bz
        private string _Bz;
        //字段名：DanWeiGCNO    变量名：_DanWeiGCNO
        private string _DanWeiGCNO;
        //字段名：GCType    变量名：_GCType
        private string _GCType;
        /// <summary>
        /// 行政区划代码
        /// </summary>
        public string BelongXiaQuCode
        {
            set
            {
                _BelongXiaQuCode=value;
            }
            get
            {
                return _BelongXiaQuCode;
            }
        }
        ///<summary>
        /// 经办人姓名
        /// </summary>
        public string OperateUserName
        {
            set
            {
                _OperateUserName=value;
            }
            get
            {
                return _OperateUserName;
            }
        }
        ///<summary>
        /// 经办日期
        /// </summary>
        public DateTime OperateDate
        {
            set
            {
                _OperateDate=value;
            }
            get
            {
                return _OperateDate;
            }
        }
        ///<summary>
        /// 行号
        /// </summary>
        public int Row_ID
        {
            set
            {
                _Row_ID=value;
            }
            get
            {
                return _Row_ID;
            }
        }
        ///<summary>
        /// 年份标识
        /// </summary>
        public string YearFlag
        {
            set
            {
                _YearFlag=value;
            }
            get
            {
                return _YearFlag;
            }
        }
        ///<summary>
        /// 行标识
        /// </summary>
        public string RowGuid
        {
            set
            {
                _RowGuid=value;
            }
            get
            {
                return _RowGuid;
            }
        }
        ///<summary>
        /// 标段标识
        /// </summary>
        public string BiaoDuanGuid
        {
            set
            {
                _BiaoDuanGuid=value;
            }
            get
            {
                return _BiaoDuanGuid;
            }
        }
        ///<summary>
        /// 名称
        /// </summary>
        public string Mc
        {
            set
            {
                _Mc=value;
            }
            get
            {
                return _Mc;
            }
        }
        ///<summary>
        /// 单项/单位名称
        /// </summary>
        public string DanWeiGCName
        {
            set
            {
                _DanWeiGCName=value;
            }
            get
            {
                return _DanWeiGCName;
            }
        }
        ///<summary>
        /// 序号
        /// </summary>
        public string Xh
        {
            set
            {
                _Xh=value;
            }
            get
            {
                return _Xh;
            }
        }
        ///<summary>
        /// 人材机标准
        /// </summary>
        public string RcjId
        {
            set
            {
                _RcjId=value;
            }
            get
            {
                return _RcjId;
            }
        }
        ///<summary>
        /// 材料编号
        /// </summary>
        public string Clbh
        {
            set
            {
                _Clbh=value;
            }
            get
            {
                return _Clbh;
            }
        }
        ///<summary>
        /// 规格型号
        /// </summary>
        public string Ggxh
        {
            set
            {
                _Ggxh=value;
            }
            get
            {
                return _Ggxh;
            }
        }
        ///<summary>
        /// 单位
        /// </summary>
        public string Dw
        {
            set
            {
                _Dw=value;
            }
            get
            {
                return _Dw;
            }
        }
        ///<summary>
        /// 单价
        /// </summary>
        public decimal Dj
        {
            set
            {
                _Dj=value;
            }
            get
            {
                return _Dj;
            }
        }
        ///<summary>
        /// 合价
        /// </summary>
        public decimal Hj
        {
            set
            {
                _Hj=value;
            }
            get
            {
                return _Hj;
            }
        }
        ///<summary>
        /// 数量
        /// </summary>
        public decimal Sl
        {
            set
            {
                _Sl=value;
            }
            get
            {
                return _Sl;
            }
        }
        ///<summary>
        /// 备注
        /// </summary>
        public string Bz
        {
            set
            {
                _Bz=value;
            }
            get
            {
                return _Bz;
            }
        }
        ///<summary>
        /// 单项/单位工程编号
        /// </summary>
        public string DanWeiGCNO
        {
            set
            {
                _DanWeiGCNO=value;
            }
            get
            {
                return _DanWeiGCNO;
            }
        }
        ///<summary>
        /// 工程类型
        /// </summary>
        public string GCType
        {
            set
            {
                _GCType=value;
            }
            get
            {
                return _GCType;
            }
        }
        /// <summary>
        /// The Database source for GetItems. It is handed unchanged to every row object created,
        /// and it is only dereferenced when GetItems reads qbBase.Db.
        /// </summary>
        QingBiaoBase qbBase;
        /// <summary>
        /// This is the only constructor, so every row object also needs a QingBiaoBase.
        /// </summary>
        public PingBiao_ZB_JiaGongCL(QingBiaoBase qbBase)
        {
            this.qbBase = qbBase;
        }

        /// <summary>
        /// 获取标段下所有的甲供材料，按单位工程编号分组
        /// </summary>
        /// <param name="BiaoDuanGuid">标段主键</param>
        /// <returns></returns>
        public Dictionary<string, Dictionary<string, PingBiao_ZB_JiaGongCL>> GetItems(string BiaoDuanGuid)
        {
            // The outer key is DanWeiGCNO and the inner key is Clbh, so one Clbh can appear once
            // in each DanWeiGCNO group.
            Dictionary<string, Dictionary<string, PingBiao_ZB_JiaGongCL>> ht = new Dictionary<string, Dictionary<string, PingBiao_ZB_JiaGongCL>>();
            Database db = qbBase.Db;
            // The explicit column list leaves out BiaoDuanGuid, so the parameter value is stored
            // on each object below.
            string strSql = @"SELECT Mc,DanWeiGCName,Xh,RcjId,Clbh,Ggxh,Dw,Dj,Hj,Sl,Bz,DanWeiGCNO,GCType FROM PingBiao_ZB_JiaGongCL WHERE  BiaoDuanGuid=@BiaoDuanGuid";
            //如果是Oracle ，把@前缀改为 “：”
            if (db.DbProviderFactory.ToString() == "System.Data.OracleClient.OracleClientFactory")
            {
                // Chosen only when the factory's ToString() equals the OracleClient factory type
                // name. Every other provider keeps the "@" text.
                strSql = @"SELECT Mc,DanWeiGCName,Xh,RcjId,Clbh,Ggxh,Dw,Dj,Hj,Sl,Bz,DanWeiGCNO,GCType FROM PingBiao_ZB_JiaGongCL WHERE  BiaoDuanGuid=:BiaoDuanGuid";
            }
         
            System.Data.Common.DbCommand dbc = db.GetSqlStringCommand(strSql);
            // A timeout of 0 means the query is never cut off by the command timeout.
            dbc.CommandTimeout = 0;
            db.AddInParameter(dbc, "BiaoDuanGuid", System.Data.DbType.String, BiaoDuanGuid);
            using (System.Data.IDataReader dr = db.ExecuteReader(dbc))
            {
                while (dr.Read())
                {
                    // The key is taken with ToString() without a null check. All rows with a
                    // DB-null DanWeiGCNO share the one key DBNull.ToString() returns, while their
                    // DanWeiGCNO property stays null.
                    string dwgcno = dr["DanWeiGCNO"].ToString();
                    Dictionary<string, PingBiao_ZB_JiaGongCL> htItem = null;
                    // Each inner dictionary is created on first sight of its DanWeiGCNO and reused
                    // after that. Example: rows (A,C1), (B,C1), (A,C1) give ht["A"] holding the
                    // first row and ht["B"] holding the second. The third row is dropped by the
                    // catch below.
                    if (ht.ContainsKey(dwgcno))
                        htItem = (Dictionary<string, PingBiao_ZB_JiaGongCL>)ht[dwgcno];
                    else
                    {
                        htItem = new Dictionary<string, PingBiao_ZB_JiaGongCL>();
                        ht.Add(dwgcno, htItem);
                    }
                    PingBiao_ZB_JiaGongCL PingBiao_ZB_JiaGongCL = new PingBiao_ZB_JiaGongCL(qbBase);
                    // This is set from the argument because BiaoDuanGuid is not one of the
                    // selected columns.
                    PingBiao_ZB_JiaGongCL.BiaoDuanGuid = BiaoDuanGuid;
                    // Each string copy is guarded by Convert.IsDBNull, so a DB-null column leaves
                    // its property null.
                    if (!Convert.IsDBNull(dr["Mc"]))
                    {
                        PingBiao_ZB_JiaGongCL.Mc = Convert.ToString(dr["Mc"]);
                    }
                    if (!Convert.IsDBNull(dr["DanWeiGCName"]))
                    {
                        PingBiao_ZB_JiaGongCL.DanWeiGCName = Convert.ToString(dr["DanWeiGCName"]);
                    }
                    if (!Convert.IsDBNull(dr["Xh"]))
                    {
                        PingBiao_ZB_JiaGongCL.Xh = Convert.ToString(dr["Xh"]);
                    }
                    if (!Convert.IsDBNull(dr["RcjId"]))
                    {
                        PingBiao_ZB_JiaGongCL.RcjId = Convert.ToString(dr["RcjId"]);
                    }
                    if (!Convert.IsDBNull(dr["Clbh"]))
                    {
                        PingBiao_ZB_JiaGongCL.Clbh = Convert.ToString(dr["Clbh"]);
                    }
                    if (!Convert.IsDBNull(dr["Ggxh"]))
                    {
                        PingBiao_ZB_JiaGongCL.Ggxh = Convert.ToString(dr["Ggxh"]);
                    }
                    if (!Convert.IsDBNull(dr["Dw"]))
                    {
                        PingBiao_ZB_JiaGongCL.Dw = Convert.ToString(dr["Dw"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["Dj"]))
                        PingBiao_ZB_JiaGongCL.Dj = ComFunction.ToDecimalNew(dr["Dj"], 0);
                    if (ComFunction.IsDBNullOrEmpty(dr["Hj"]))
                        PingBiao_ZB_JiaGongCL.Hj = ComFunction.ToDecimalNew(dr["Hj"], 0);
                    if (ComFunction.IsDBNullOrEmpty(dr["Sl"]))
                        PingBiao_ZB_JiaGongCL.Sl = ComFunction.ToDecimalNew(dr["Sl"], 0);
                    if (!Convert.IsDBNull(dr["Bz"]))
                    {
                        PingBiao_ZB_JiaGongCL.Bz = Convert.ToString(dr["Bz"]);
                    }
                    // The property copy checks for null, unlike the group key read at the top of
                    // the loop from the same column.
                    if (!Convert.IsDBNull(dr["DanWeiGCNO"]))
                    {
                        PingBiao_ZB_JiaGongCL.DanWeiGCNO = Convert.ToString(dr["DanWeiGCNO"]);
                    }
                    if (!Convert.IsDBNull(dr["GCType"]))
                    {
                        PingBiao_ZB_JiaGongCL.GCType = Convert.ToString(dr["GCType"]);
                    }
                    try
                    {
                        // Add throws on a Clbh already present in this group, or on a null Clbh.
                        // The empty catch drops that row. Unlike PingBiao_TB_ZhuanYeGCZGJMX, no
                        // list keeps the rejected rows, so the first row read for each Clbh is the
                        // one that stays.
                        htItem.Add(PingBiao_ZB_JiaGongCL.Clbh, PingBiao_ZB_JiaGongCL);
                    }
                    catch (Exception e)
                    {
                    }

                }
            }
            // The command is disposed after the using block has closed the reader.
            dbc.Dispose();
            dbc = null;
            // One entry per distinct DanWeiGCNO found, and an empty dictionary when the
            // BiaoDuanGuid has no rows.
            return ht;
        }


        #region 根据单位工程编号读取数据
        /// <summary>
        /// 根据工程编号获取所有的需要获取的信息
        /// 返回Dictionary循环序号为材料编号的
        /// </summary>
        /// <param name="BiaoDuanGuid"></param>
        /// <param name="DanWeiGCNO"></param>
        /// <returns></returns>
        public Dictionary<string, PingBiao_ZB_JiaGongCL> GetItems(string BiaoDuanGuid, string DanWeiGCNO)
        {
            // Covers a single DanWeiGCNO, so the result is flat and keyed only by Clbh, with the
            // default ordinal string comparison.
            Dictionary<string, PingBiao_ZB_JiaGongCL> ht = new Dictionary<string, PingBiao_ZB_JiaGongCL>();
            Database db = qbBase.Db;

            // SELECT * returns every column, including BiaoDuanGuid, which this overload copies
            // from the row.
            string strSql = @"SELECT * FROM PingBiao_ZB_JiaGongCL WHERE  BiaoDuanGuid=@BiaoDuanGuid AND DanWeiGCNO=@DanWeiGCNO ";
            //如果是Oracle ，把@前缀改为 “：”
            if (db.DbProviderFactory.ToString() == "System.Data.OracleClient.OracleClientFactory")
            {
                // Chosen by the same provider type-name check as the other overload. Any other
                // factory keeps the "@" placeholders.
                strSql = @"SELECT * FROM PingBiao_ZB_JiaGongCL WHERE  BiaoDuanGuid=:BiaoDuanGuid AND DanWeiGCNO=:DanWeiGCNO ";
            }
            System.Data.Common.DbCommand dbc = db.GetSqlStringCommand(strSql);
            dbc.CommandTimeout = 0;
            db.AddInParameter(dbc, "BiaoDuanGuid", System.Data.DbType.String, BiaoDuanGuid);
            // Both names must match the placeholder names in strSql, in both the "@" and ":"
            // versions.
            db.AddInParameter(dbc, "DanWeiGCNO", System.Data.DbType.String, DanWeiGCNO);
            // The using block closes the reader even if a conversion throws while building a row.
            using (System.Data.IDataReader dr = db.ExecuteReader(dbc))
            {
                while (dr.Read())
                {
                    PingBiao_ZB_JiaGongCL PingBiao_ZB_JiaGongCL = new PingBiao_ZB_JiaGongCL(qbBase);

                    // BiaoDuanGuid comes from the row here, not from the argument, and stays null
                    // only if the stored column is DB null.
                    if (!Convert.IsDBNull(dr["BiaoDuanGuid"]))
                    {
                        PingBiao_ZB_JiaGongCL.BiaoDuanGuid = Convert.ToString(dr["BiaoDuanGuid"]);
                    }
                    if (!Convert.IsDBNull(dr["Mc"]))
                    {
                        PingBiao_ZB_JiaGongCL.Mc = Convert.ToString(dr["Mc"]);
                    }
                    if (!Convert.IsDBNull(dr["DanWeiGCName"]))
                    {
                        PingBiao_ZB_JiaGongCL.DanWeiGCName = Convert.ToString(dr["DanWeiGCName"]);
                    }
                    if (!Convert.IsDBNull(dr["Xh"]))
                    {
                        PingBiao_ZB_JiaGongCL.Xh = Convert.ToString(dr["Xh"]);
                    }
                    if (!Convert.IsDBNull(dr["RcjId"]))
                    {
                        PingBiao_ZB_JiaGongCL.RcjId = Convert.ToString(dr["RcjId"]);
                    }
                    if (!Convert.IsDBNull(dr["Clbh"]))
                    {
                        PingBiao_ZB_JiaGongCL.Clbh = Convert.ToString(dr["Clbh"]);
                    }
                    if (!Convert.IsDBNull(dr["Ggxh"]))
                    {
                        PingBiao_ZB_JiaGongCL.Ggxh = Convert.ToString(dr["Ggxh"]);
                    }
                    if (!Convert.IsDBNull(dr["Dw"]))
                    {
                        PingBiao_ZB_JiaGongCL.Dw = Convert.ToString(dr["Dw"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["Dj"]))
                        PingBiao_ZB_JiaGongCL.Dj = ComFunction.ToDecimalNew(dr["Dj"], 0);
                    if (ComFunction.IsDBNullOrEmpty(dr["Hj"]))
                        PingBiao_ZB_JiaGongCL.Hj = ComFunction.ToDecimalNew(dr["Hj"], 0);
                    if (ComFunction.IsDBNullOrEmpty(dr["Sl"]))
                        PingBiao_ZB_JiaGongCL.Sl = ComFunction.ToDecimalNew(dr["Sl"], 0);
                    if (!Convert.IsDBNull(dr["Bz"]))
                    {
                        PingBiao_ZB_JiaGongCL.Bz = Convert.ToString(dr["Bz"]);
                    }
                    if (!Convert.IsDBNull(dr["DanWeiGCNO"]))
                    {
                        PingBiao_ZB_JiaGongCL.DanWeiGCNO = Convert.ToString(dr["DanWeiGCNO"]);
                    }
                    if (!Convert.IsDBNull(dr["GCType"]))
                    {
                        PingBiao_ZB_JiaGongCL.GCType = Convert.ToString(dr["GCType"]);
                    }
                    try
                    {
                        // A duplicate or null Clbh makes Add throw, and the empty catch drops the
                        // row. For example, rows with Clbh "C1", "C2", "C1" give two entries
                        // holding the first two rows.
                        ht.Add(PingBiao_ZB_JiaGongCL.Clbh,PingBiao_ZB_JiaGongCL);
                    }
                    catch (Exception e)
                    {
                    }

                }
            }
            dbc.Dispose();
            dbc = null;
            // If nothing matches, the result is an empty dictionary, never null.
            return ht;
        }
        #endregion
    }
}
