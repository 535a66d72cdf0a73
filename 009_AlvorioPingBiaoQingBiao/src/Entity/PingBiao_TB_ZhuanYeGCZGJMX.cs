/*
 * Loads rows of the PingBiao_TB_ZhuanYeGCZGJMX table into objects of the same class. An instance
 * built with a QingBiaoBase acts as a loader: each GetItems overload takes its Database from
 * qbBase.Db, picks "@" or ":" parameter placeholders from the provider factory, and runs the
 * query. For every row it creates a new instance sharing the same qbBase and copies in the
 * non-null columns. One overload returns the rows of one DanWeiGCNO keyed by Xh. The other groups
 * all rows of a BiaoDuanGuid and DanWeiGuid pair by DanWeiGCNO and then by Xh. Rows that cannot be
 * keyed build up in the loader's col list, which GetRepeatQD returns after the loads.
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
using System.Collections.ObjectModel;
using System.Transactions;
using System.Data.OracleClient;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace Alvorio.PingBiao.QingBiao.Entity
{
    /// <summary>
    /// Each instance is both one row's data and, through qbBase, a loader for more rows. GetItems
    /// never fills BelongXiaQuCode, OperateUserName, OperateDate, Row_ID, YearFlag or RowGuid, so
    /// on loaded objects these keep their defaults: null, DateTime.MinValue and 0.
    /// </summary>
    [Serializable]
    public class PingBiao_TB_ZhuanYeGCZGJMX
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
        //字段名：Mc    变量名：_Mc
        private string _Mc;
        //字段名：Je    变量名：_Je
        private decimal _Je;
        //字段名：Bz    变量名：_Bz
        private string _Bz;
        //字段名：BiaoDuanGuid    变量名：_BiaoDuanGuid
        private string _BiaoDuanGuid;
        //字段名：DanWeiGuid    变量名：_DanWeiGuid
        private string _DanWeiGuid;
        //字段名：DanWeiName    变量名：_DanWeiName
        private string _DanWeiName;
        //字段名：DanWeiGCNO    变量名：_DanWeiGCNO
        private string _DanWeiGCNO;
        //字段名：DanWeiGCName    变量名：_DanWeiGCName
        private string _DanWeiGCName;
        //字段名：Xh    变量名：_Xh
        private string _Xh;
        //字段名：Gcnr    变量名：_Gcnr
        private string _Gcnr;
        //字段名：GCType    变量名：_GCType
        private string _GCType;
        //字段名：Mc_OK    变量名：_Mc_OK
        private string _Mc_OK;
        //字段名：Gcnr_OK    变量名：_Gcnr_OK
        private string _Gcnr_OK;
        //字段名：Je_OK    变量名：_Je_OK
        private string _Je_OK;
        //字段名：ISBiaoDi    变量名：_ISBiaoDi
        private string _ISBiaoDi;
        //字段名：ISValidCheckTZ    变量名：_ISValidCheckTZ
        private string _ISValidCheckTZ;
        //字段名：DuoQueX    变量名：_DuoQueX
        private string _DuoQueX;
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
        /// 金额
        /// </summary>
        public decimal Je
        {
            set
            {
                _Je=value;
            }
            get
            {
                return _Je;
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
        /// 单位标识
        /// </summary>
        public string DanWeiGuid
        {
            set
            {
                _DanWeiGuid=value;
            }
            get
            {
                return _DanWeiGuid;
            }
        }
        ///<summary>
        /// 单位名称
        /// </summary>
        public string DanWeiName
        {
            set
            {
                _DanWeiName=value;
            }
            get
            {
                return _DanWeiName;
            }
        }
        ///<summary>
        /// 单位/单项工程编号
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
        /// 单位/单项工程名称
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
        /// 工程内容
        /// </summary>
        public string Gcnr
        {
            set
            {
                _Gcnr=value;
            }
            get
            {
                return _Gcnr;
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
        ///<summary>
        /// 工程名称到底有没有更改
        /// </summary>
        public string Mc_OK
        {
            set
            {
                _Mc_OK=value;
            }
            get
            {
                return _Mc_OK;
            }
        }
        ///<summary>
        /// 工作内容到底有没有更改
        /// </summary>
        public string Gcnr_OK
        {
            set
            {
                _Gcnr_OK=value;
            }
            get
            {
                return _Gcnr_OK;
            }
        }
        /// <summary>
        /// Read as a plain string from the Je_OK column, like Mc_OK and Gcnr_OK, and left null when
        /// that column is DB null.
        /// </summary>
        public string Je_OK
        {
            set
            {
                _Je_OK=value;
            }
            get
            {
                return _Je_OK;
            }
        }
        ///<summary>
        /// 是否是标底数据(1-是)
        /// </summary>
        public string ISBiaoDi
        {
            set
            {
                _ISBiaoDi=value;
            }
            get
            {
                return _ISBiaoDi;
            }
        }
        ///<summary>
        /// 是否合格(清单与图纸相关校验)，1-合格，0-不合格
        /// </summary>
        public string ISValidCheckTZ
        {
            set
            {
                _ISValidCheckTZ=value;
            }
            get
            {
                return _ISValidCheckTZ;
            }
        }
        ///<summary>
        /// 在清单基本信息完备情况下且完成全部表格信息更新情况下，该清单定级的多缺项标识
        /// </summary>
        public string DuoQueX
        {
            set
            {
                _DuoQueX=value;
            }
            get
            {
                return _DuoQueX;
            }

        }
        /// <summary>
        /// The source of the Database for GetItems. It is passed unchanged to every instance
        /// GetItems creates, so a loaded object can itself act as a loader. A null qbBase only
        /// fails when GetItems reads qbBase.Db.
        /// </summary>
        QingBiaoBase qbBase;
        /// <summary>
        /// This is the class's only constructor, so even the instances built for single rows need a
        /// QingBiaoBase.
        /// </summary>
        public PingBiao_TB_ZhuanYeGCZGJMX(QingBiaoBase qbBase)
        {
            this.qbBase = qbBase;
        }

        /// <summary>
        /// Holds the rows that GetItems could not add to its result dictionaries, in read order.
        /// The list belongs to the loader instance and is never cleared, so it gathers rejects from
        /// every GetItems call made on that instance, from both overloads.
        /// </summary>
        List<PingBiao_TB_ZhuanYeGCZGJMX> col = new List<PingBiao_TB_ZhuanYeGCZGJMX>();
        /// <summary>
        /// Returns the live list, not a copy, so later GetItems calls keep adding to what the
        /// caller holds. It is empty until GetItems has met a duplicate or null Xh.
        /// </summary>
        public List<PingBiao_TB_ZhuanYeGCZGJMX> GetRepeatQD()
        {
            return col;
        }

        /// <summary>
        /// 根据标段标识、单项、单位工程编号、单位标识 从数据库中读取数据，存放在 Dictionary中。
        /// </summary>
        /// <param name="BiaoDuanGuid"></param>
        /// <param name="DanWeiGCNO"></param>
        /// <param name="DanWeiGuid"></param>
        /// <returns></returns>
        public Dictionary<string,PingBiao_TB_ZhuanYeGCZGJMX> GetItems(string BiaoDuanGuid, string DanWeiGCNO,string DanWeiGuid)
        {
            // The key is Xh, compared by the default ordinal string comparer, so "1" and "01" are
            // separate entries.
            Dictionary<string, PingBiao_TB_ZhuanYeGCZGJMX> ht = new Dictionary<string, PingBiao_TB_ZhuanYeGCZGJMX>();
            Database db = qbBase.Db;

            // The default text uses "@" placeholders. SELECT * returns every column, but only the
            // columns named below are copied into the object.
            string strSql = @"SELECT * FROM PingBiao_TB_ZhuanYeGCZGJMX WHERE  BiaoDuanGuid=@BiaoDuanGuid AND DanWeiGCNO=@DanWeiGCNO AND DanWeiGuid=@DanWeiGuid ";
            //如果是Oracle ，把@前缀改为 “：”
            if (db.DbProviderFactory.ToString() == "System.Data.OracleClient.OracleClientFactory")
            {
                // The provider is detected by comparing the factory's ToString() with the
                // OracleClient factory type name. Any other factory keeps the "@" text.
                strSql = @"SELECT * FROM PingBiao_TB_ZhuanYeGCZGJMX WHERE  BiaoDuanGuid=:BiaoDuanGuid AND DanWeiGCNO=:DanWeiGCNO AND DanWeiGuid=:DanWeiGuid ";
            }
            System.Data.Common.DbCommand dbc = db.GetSqlStringCommand(strSql);
            // A timeout of 0 means no limit, so a large query is not cut off at the ADO.NET
            // default of 30 seconds.
            dbc.CommandTimeout = 0;
            // The parameter names carry no prefix and must match the placeholder names in both
            // versions of strSql.
            db.AddInParameter(dbc, "BiaoDuanGuid", System.Data.DbType.String, BiaoDuanGuid);
            db.AddInParameter(dbc, "DanWeiGCNO", System.Data.DbType.String, DanWeiGCNO);
            db.AddInParameter(dbc, "DanWeiGuid", System.Data.DbType.String, DanWeiGuid);
            // The using block closes the reader even if a row conversion throws.
            using (System.Data.IDataReader dr = db.ExecuteReader(dbc))
            {
                while (dr.Read())
                {
                    // A fresh object per row, sharing this loader's qbBase. Any string column that
                    // is DB null leaves its property null.
                    PingBiao_TB_ZhuanYeGCZGJMX PingBiao_TB_ZhuanYeGCZGJMX = new PingBiao_TB_ZhuanYeGCZGJMX(qbBase);
                    // Each copy is guarded by Convert.IsDBNull, so a DB null never reaches
                    // Convert.ToString and the property keeps its default.
                    if (!Convert.IsDBNull(dr["Mc"]))
                    {
                        PingBiao_TB_ZhuanYeGCZGJMX.Mc = Convert.ToString(dr["Mc"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["Je"]))
                        PingBiao_TB_ZhuanYeGCZGJMX.Je = ComFunction.ToDecimalNew(dr["Je"], 0);
                    if (!Convert.IsDBNull(dr["Bz"]))
                    {
                        PingBiao_TB_ZhuanYeGCZGJMX.Bz = Convert.ToString(dr["Bz"]);
                    }
                    // Here BiaoDuanGuid, DanWeiGuid and DanWeiGCNO are read back from the row
                    // itself, so they hold the stored values that matched the query parameters.
                    if (!Convert.IsDBNull(dr["BiaoDuanGuid"]))
                    {
                        PingBiao_TB_ZhuanYeGCZGJMX.BiaoDuanGuid = Convert.ToString(dr["BiaoDuanGuid"]);
                    }
                    if (!Convert.IsDBNull(dr["DanWeiGuid"]))
                    {
                        PingBiao_TB_ZhuanYeGCZGJMX.DanWeiGuid = Convert.ToString(dr["DanWeiGuid"]);
                    }
                    if (!Convert.IsDBNull(dr["DanWeiName"]))
                    {
                        PingBiao_TB_ZhuanYeGCZGJMX.DanWeiName = Convert.ToString(dr["DanWeiName"]);
                    }
                    if (!Convert.IsDBNull(dr["DanWeiGCNO"]))
                    {
                        PingBiao_TB_ZhuanYeGCZGJMX.DanWeiGCNO = Convert.ToString(dr["DanWeiGCNO"]);
                    }
                    if (!Convert.IsDBNull(dr["DanWeiGCName"]))
                    {
                        PingBiao_TB_ZhuanYeGCZGJMX.DanWeiGCName = Convert.ToString(dr["DanWeiGCName"]);
                    }
                    if (!Convert.IsDBNull(dr["Xh"]))
                    {
                        PingBiao_TB_ZhuanYeGCZGJMX.Xh = Convert.ToString(dr["Xh"]);
                    }
                    if (!Convert.IsDBNull(dr["Gcnr"]))
                    {
                        PingBiao_TB_ZhuanYeGCZGJMX.Gcnr = Convert.ToString(dr["Gcnr"]);
                    }
                    if (!Convert.IsDBNull(dr["GCType"]))
                    {
                        PingBiao_TB_ZhuanYeGCZGJMX.GCType = Convert.ToString(dr["GCType"]);
                    }
                    if (!Convert.IsDBNull(dr["Mc_OK"]))
                    {
                        PingBiao_TB_ZhuanYeGCZGJMX.Mc_OK = Convert.ToString(dr["Mc_OK"]);
                    }
                    if (!Convert.IsDBNull(dr["Gcnr_OK"]))
                    {
                        PingBiao_TB_ZhuanYeGCZGJMX.Gcnr_OK = Convert.ToString(dr["Gcnr_OK"]);
                    }
                    if (!Convert.IsDBNull(dr["Je_OK"]))
                    {
                        PingBiao_TB_ZhuanYeGCZGJMX.Je_OK = Convert.ToString(dr["Je_OK"]);
                    }
                    if (!Convert.IsDBNull(dr["ISBiaoDi"]))
                    {
                        PingBiao_TB_ZhuanYeGCZGJMX.ISBiaoDi = Convert.ToString(dr["ISBiaoDi"]);
                    }
					if (!Convert.IsDBNull(dr["ISValidCheckTZ"]))
                    {
                        PingBiao_TB_ZhuanYeGCZGJMX.ISValidCheckTZ = Convert.ToString(dr["ISValidCheckTZ"]);
                    }
                    if (!Convert.IsDBNull(dr["DuoQueX"]))
                    {
                        PingBiao_TB_ZhuanYeGCZGJMX.DuoQueX = Convert.ToString(dr["DuoQueX"]);
                    }
                    try
                    {
                        // Dictionary.Add throws ArgumentException when Xh is already a key, and
                        // ArgumentNullException when Xh stayed null. The catch handles both by
                        // moving the row to col. Example: rows read with Xh "1", "2", "1" give ht
                        // the keys "1" and "2", holding the first two rows, while the third row
                        // goes into col.
                        ht.Add(PingBiao_TB_ZhuanYeGCZGJMX.Xh, PingBiao_TB_ZhuanYeGCZGJMX);
                    }
                    catch (Exception e)
                    {
                        col.Add(PingBiao_TB_ZhuanYeGCZGJMX);
                    }
                    
                }
            }
            // The command is disposed only after the reader has been closed by the using block.
            dbc.Dispose();
            dbc = null;
            // If no row matches, the result is an empty dictionary, never null.
            return ht;
        }

        /// <summary>
        /// 获取标段下某单位的所有明细，按单位工程编号分组
        /// </summary>
        /// <param name="BiaoDuanGuid">标段主键</param>
        /// <param name="DanWeiGuid">单位标识</param>
        /// <returns></returns>
        public Dictionary<string,Dictionary<string,PingBiao_TB_ZhuanYeGCZGJMX>> GetItems(string BiaoDuanGuid, string DanWeiGuid)
        {
            // The outer key is DanWeiGCNO and the inner key is Xh, so the same Xh may appear once
            // in each DanWeiGCNO group.
            Dictionary<string, Dictionary<string,PingBiao_TB_ZhuanYeGCZGJMX>> ht = new Dictionary<string, Dictionary<string, PingBiao_TB_ZhuanYeGCZGJMX>>();
            Database db = qbBase.Db;
            // This column list is explicit and leaves out BiaoDuanGuid, so that property is set
            // from the parameter further down.
            string strSql = @"SELECT Mc,Je,Bz,DanWeiGuid,DanWeiName,DanWeiGCName,DanWeiGCNO,DanWeiGCName,Xh,Gcnr,GCType,Mc_OK,Gcnr_OK,Je_OK,ISBiaoDi,ISValidCheckTZ,DuoQueX FROM PingBiao_TB_ZhuanYeGCZGJMX WHERE  BiaoDuanGuid=@BiaoDuanGuid AND DanWeiGuid=@DanWeiGuid ";
            //如果是Oracle ，把@前缀改为 “：”
            if (db.DbProviderFactory.ToString() == "System.Data.OracleClient.OracleClientFactory")
            {
                strSql = @"SELECT Mc,Je,Bz,DanWeiGuid,DanWeiName,DanWeiGCName,DanWeiGCNO,DanWeiGCName,Xh,Gcnr,GCType,Mc_OK,Gcnr_OK,Je_OK,ISBiaoDi,ISValidCheckTZ,DuoQueX FROM PingBiao_TB_ZhuanYeGCZGJMX WHERE  BiaoDuanGuid=:BiaoDuanGuid AND DanWeiGuid=:DanWeiGuid ";
            }
            System.Data.Common.DbCommand dbc = db.GetSqlStringCommand(strSql);
            // A timeout of 0 removes the command time limit, as in the other overload.
            dbc.CommandTimeout = 0;
            db.AddInParameter(dbc, "BiaoDuanGuid", System.Data.DbType.String, BiaoDuanGuid);
            db.AddInParameter(dbc, "DanWeiGuid", System.Data.DbType.String, DanWeiGuid);
            // The reader is disposed by the using block, even if building an object throws.
            using (System.Data.IDataReader dr = db.ExecuteReader(dbc))
            {
                while (dr.Read())
                {
                    // The group key is taken with ToString() before any null check. All rows whose
                    // DanWeiGCNO is DB null therefore share the one key that DBNull.ToString()
                    // returns, while those objects' DanWeiGCNO property stays null.
                    string dwgcno = dr["DanWeiGCNO"].ToString();
                    Dictionary<string, PingBiao_TB_ZhuanYeGCZGJMX> htItem = null;

                    // An inner dictionary is created the first time a DanWeiGCNO is seen and
                    // reused after that, so only numbers that have rows get a group. Example: rows
                    // (A,1), (B,1), (A,2), (A,1) give ht["A"] with keys 1 and 2 and ht["B"] with
                    // key 1. The last (A,1) row goes to col.
                    if (ht.ContainsKey(dwgcno))
                        htItem = ht[dwgcno];
                    else
                    {
                        htItem = new Dictionary<string, PingBiao_TB_ZhuanYeGCZGJMX>();
                        ht.Add(dwgcno, htItem);
                    }

                    PingBiao_TB_ZhuanYeGCZGJMX PingBiao_TB_ZhuanYeGCZGJMX = new PingBiao_TB_ZhuanYeGCZGJMX(qbBase);

                    if (!Convert.IsDBNull(dr["Mc"]))
                    {
                        PingBiao_TB_ZhuanYeGCZGJMX.Mc = Convert.ToString(dr["Mc"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["Je"]))
                        PingBiao_TB_ZhuanYeGCZGJMX.Je = ComFunction.ToDecimalNew(dr["Je"], 0);
                    if (!Convert.IsDBNull(dr["Bz"]))
                    {
                        PingBiao_TB_ZhuanYeGCZGJMX.Bz = Convert.ToString(dr["Bz"]);
                    }
                    // BiaoDuanGuid is not in the SELECT list, so reading dr["BiaoDuanGuid"] would
                    // fail. The parameter value is stored instead.
                    PingBiao_TB_ZhuanYeGCZGJMX.BiaoDuanGuid = BiaoDuanGuid;
                    if (!Convert.IsDBNull(dr["DanWeiGuid"]))
                    {
                        PingBiao_TB_ZhuanYeGCZGJMX.DanWeiGuid = Convert.ToString(dr["DanWeiGuid"]);
                    }
                    if (!Convert.IsDBNull(dr["DanWeiName"]))
                    {
                        PingBiao_TB_ZhuanYeGCZGJMX.DanWeiName = Convert.ToString(dr["DanWeiName"]);
                    }
                    // The property copy keeps the null check, even though the group key above was
                    // already taken from the same column.
                    if (!Convert.IsDBNull(dr["DanWeiGCNO"]))
                    {
                        PingBiao_TB_ZhuanYeGCZGJMX.DanWeiGCNO = Convert.ToString(dr["DanWeiGCNO"]);
                    }
                    if (!Convert.IsDBNull(dr["DanWeiGCName"]))
                    {
                        PingBiao_TB_ZhuanYeGCZGJMX.DanWeiGCName = Convert.ToString(dr["DanWeiGCName"]);
                    }
                    if (!Convert.IsDBNull(dr["Xh"]))
                    {
                        PingBiao_TB_ZhuanYeGCZGJMX.Xh = Convert.ToString(dr["Xh"]);
                    }
                    if (!Convert.IsDBNull(dr["Gcnr"]))
                    {
                        PingBiao_TB_ZhuanYeGCZGJMX.Gcnr = Convert.ToString(dr["Gcnr"]);
                    }
                    if (!Convert.IsDBNull(dr["GCType"]))
                    {
                        PingBiao_TB_ZhuanYeGCZGJMX.GCType = Convert.ToString(dr["GCType"]);
                    }
                    if (!Convert.IsDBNull(dr["Mc_OK"]))
                    {
                        PingBiao_TB_ZhuanYeGCZGJMX.Mc_OK = Convert.ToString(dr["Mc_OK"]);
                    }
                    if (!Convert.IsDBNull(dr["Gcnr_OK"]))
                    {
                        PingBiao_TB_ZhuanYeGCZGJMX.Gcnr_OK = Convert.ToString(dr["Gcnr_OK"]);
                    }
                    if (!Convert.IsDBNull(dr["Je_OK"]))
                    {
                        PingBiao_TB_ZhuanYeGCZGJMX.Je_OK = Convert.ToString(dr["Je_OK"]);
                    }
                    if (!Convert.IsDBNull(dr["ISBiaoDi"]))
                    {
                        PingBiao_TB_ZhuanYeGCZGJMX.ISBiaoDi = Convert.ToString(dr["ISBiaoDi"]);
                    }
                    if (!Convert.IsDBNull(dr["ISValidCheckTZ"]))
                    {
                        PingBiao_TB_ZhuanYeGCZGJMX.ISValidCheckTZ = Convert.ToString(dr["ISValidCheckTZ"]);
                    }
                    if (!Convert.IsDBNull(dr["DuoQueX"]))
                    {
                        PingBiao_TB_ZhuanYeGCZGJMX.DuoQueX = Convert.ToString(dr["DuoQueX"]);
                    }
                    try
                    {
                        // A duplicate Xh within the same DanWeiGCNO group, or a null Xh, makes Add
                        // throw. The row then goes to the same col list the other overload uses.
                        htItem.Add(PingBiao_TB_ZhuanYeGCZGJMX.Xh, PingBiao_TB_ZhuanYeGCZGJMX);
                    }
                    catch (Exception e)
                    {
                        col.Add(PingBiao_TB_ZhuanYeGCZGJMX);
                    }
                }
            }
            // The command is disposed after the reader is closed, then the local is cleared.
            dbc.Dispose();
            dbc = null;
            // The result holds one entry per distinct DanWeiGCNO found. It is empty, not null,
            // when nothing matches.
            return ht;
        }
    }

}
