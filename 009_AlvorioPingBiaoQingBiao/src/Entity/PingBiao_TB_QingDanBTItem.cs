/*
 * Loads bill-of-quantities comparison rows from PingBiao_TB_QdFb and indexes them by Xh. One
 * overload groups them under DanWeiGCNO for a BiaoDuanGuid/DanWeiGuid pair; the other returns one
 * flat dictionary for a single DanWeiGCNO. An instance built with a QingBiaoBase acts as both a
 * row and the query object, taking its Database from qbBase. It picks ':' or '@' placeholders from
 * the provider factory's type name. Rows whose Xh repeats within one dictionary, or is null, are
 * flagged through Isduplicate, and the rejected ones are appended to the calling instance's col.
 * GetRepeatQD returns col, so it only reports something after GetItems has run on that same
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Collections.ObjectModel;

using Microsoft.Practices.EnterpriseLibrary.Data;// Database

// 对应PingBiao_TB_QdFb表
namespace Alvorio.PingBiao.QingBiao.Entity
{
    /// <summary>
    /// 评标工程量清单对比数据表，对应 PingBiao_TB_QdFb 表
    /// </summary>
    [Serializable()]
    public class PingBiao_TB_QingDanBTItem
    {
        /// <summary>
        /// Set to true both on the first item kept for a repeated Xh and on every later item
        /// rejected for that Xh. Items with a unique Xh keep false.
        /// </summary>
        public bool Isduplicate
        {
            get { return _isduplicate; }
            set { _isduplicate = value; }
        }

        private bool _isduplicate = false;

        /// <summary>
        /// Filled by the GetItems calls made on this instance, not by the items they create, which
        /// each get their own empty collection. Nothing in the class clears it, so repeated calls
        /// on one instance keep appending.
        /// </summary>
        Collection<PingBiao_TB_QingDanBTItem> col = new Collection<PingBiao_TB_QingDanBTItem>();

        /// <summary>
        /// qbBase is only stored here. A null value fails later, when GetItems reads qbBase.Db.
        /// </summary>
        public PingBiao_TB_QingDanBTItem(QingBiaoBase qbBase)
        {
            this.qbBase = qbBase;
        }

        #region 属性...

       

        /// <summary>
        /// Unlike the parameter entity, this value is filled from the table, because the queries
        /// use SELECT *.
        /// </summary>
        private int _Row_ID;
        public int Row_ID
        {
            get { return _Row_ID; }
            set { _Row_ID = value; }
        }


        private string _Xh;
        /// <summary>
        /// 获取或设置 序号
        /// </summary>
        public string Xh
        {
            get { return _Xh; }
            set { _Xh = value; }
        }

        private string _Mc;
        /// <summary>
        /// 获取或设置 名称
        /// </summary>
        public string Mc
        {
            get { return _Mc; }
            set { _Mc = value; }
        }

        private string _Bz;
        /// <summary>
        /// 获取或设置 备注
        /// </summary>
        public string Bz
        {
            get { return _Bz; }
            set { _Bz = value; }
        }

        private string _BiaoDuanGuid;
        /// <summary>
        /// 获取或设置 询询标段Id
        /// </summary>
        public string BiaoDuanGuid
        {
            get { return _BiaoDuanGuid; }
            set { _BiaoDuanGuid = value; }
        }

        private string _DanWeiName;

        /// <summary>
        /// 获取或设置 报价单位名称
        /// </summary>
        public string DanWeiName
        {
            get {return _DanWeiName; }
            set {_DanWeiName = value; }          
        }

           
        private string _DanWeiGuid;
        /// <summary>
        /// 获取或设置 报价单位Id
        /// </summary>
        public string DanWeiGuid
        {
            get { return _DanWeiGuid; }
            set { _DanWeiGuid = value; }
        }

        private string _DanWeiGCName;
        /// <summary>
        /// 获取或设置 单位工程名称
        /// </summary>
        public string DanWeiGCName
        {
            get { return _DanWeiGCName; }
            set { _DanWeiGCName = value; }
        }

        private decimal _Je;
        /// <summary>
        /// 获取或设置 金额
        /// </summary>
        public decimal Je
        {
            get { return _Je; }
            set { _Je = value; }
        }

        private string _DanWeiGCNO;
        /// <summary>
        /// 获取或设置 单位工程编号索引号
        /// </summary>
        public string DanWeiGCNO
        {
            get { return _DanWeiGCNO; }
            set { _DanWeiGCNO = value; }
        }

        private decimal _ZGJ;
        public decimal ZGJ
        {
            get { return _ZGJ; }
            set { _ZGJ = value; }
        }

        private decimal _Quantity;
        public decimal Quantity
        {
            get { return _Quantity; }
            set { _Quantity = value; }
        }

        private string _Unit;
        public string Unit
        {
            get { return _Unit; }
            set { _Unit = value; }
        }

        /// <summary>
        /// Only the two-argument GetItems reads ZongheTotalPrice and ZongheUnitPrice. Items from
        /// the three-argument overload keep 0 in both.
        /// </summary>
        private decimal _ZongheTotalPrice;
        public decimal ZongheTotalPrice
        {
            get { return _ZongheTotalPrice; }
            set { _ZongheTotalPrice = value; }
        }

        private decimal _ZongheUnitPrice;
        public decimal ZongheUnitPrice
        {
            get { return _ZongheUnitPrice; }
            set { _ZongheUnitPrice = value; }
        }
        #endregion

        /// <summary>
        /// Passed on to every item GetItems creates, so those items query the same database.
        /// </summary>
        private QingBiaoBase qbBase;

        /// <summary>
        /// 获取读取过程中序号重复的清单数据
        /// </summary>
        /// <returns>序号重复的清单数据项集合</returns>
        public Collection<PingBiao_TB_QingDanBTItem> GetRepeatQD()
        {
            return col;
        }
        /// <summary>
        /// 获取所有清单比较数据
        /// </summary>
        /// <param name="BiaoDuanGuid">询询标段Id</param>
        /// <returns>投标报价单位单位工程编号索引号的清单对比数据项集合</returns>
        public Dictionary<string, Dictionary<string, PingBiao_TB_QingDanBTItem>> GetItems(string BiaoDuanGuid ,string DanWeiGuid)
        {
            // The outer key is DanWeiGCNO and the inner key is Xh, for example
            // dicItems["01"]["1.2"].
            Dictionary<string, Dictionary<string, PingBiao_TB_QingDanBTItem>> dicItems
                = new Dictionary<string, Dictionary<string, PingBiao_TB_QingDanBTItem>>();

            Microsoft.Practices.EnterpriseLibrary.Data.Database db = this.qbBase.Db;
            string strSql;
            // An exact match on the factory type name selects Oracle's ':' placeholders. Any other
            // factory gets '@'.
            if (db.DbProviderFactory.ToString() == "System.Data.OracleClient.OracleClientFactory")
            {
                strSql = "SELECT * FROM PingBiao_TB_QdFb WHERE "
                    + " BiaoDuanGuid=:BiaoDuanGuid "
                    + " AND DanWeiGuid=:DanWeiGuid ";
            }
            else
            {
                strSql = "SELECT * FROM PingBiao_TB_QdFb WHERE "
                    + " BiaoDuanGuid=@BiaoDuanGuid "
                    + " AND DanWeiGuid=@DanWeiGuid ";
            }



            DbCommand dbCommand = db.GetSqlStringCommand(strSql);

            // A CommandTimeout of 0 lets the query run without a time limit.
            dbCommand.CommandTimeout = 0;

            db.AddInParameter(dbCommand, "BiaoDuanGuid", DbType.String, BiaoDuanGuid);
            db.AddInParameter(dbCommand, "DanWeiGuid", DbType.String, DanWeiGuid);

            

            // The using block closes the reader even when a row conversion throws. The command is
            // disposed below only on normal completion.
            using (IDataReader dataReader = db.ExecuteReader(dbCommand))
            {
                while (dataReader.Read())
                {
                    // The grouping key comes from ToString on the raw value, while the DanWeiGCNO
                    // property below is set only when the column is not DBNull.
                    string _DanWeiGCNO = dataReader["DanWeiGCNO"].ToString();


                    Dictionary<string, PingBiao_TB_QingDanBTItem> columItems = null;

                    // The group is created before the Add. A DanWeiGCNO whose rows are all
                    // rejected still appears, with an empty inner dictionary.
                    if (dicItems.ContainsKey(_DanWeiGCNO))
                        columItems = dicItems[_DanWeiGCNO];
                    else
                    {
                        columItems = new Dictionary<string, PingBiao_TB_QingDanBTItem>();
                        dicItems.Add(_DanWeiGCNO, columItems);
                    }

                    // BiaoDuanGuid and DanWeiGuid are copied from the arguments, which the WHERE
                    // clause makes equal to the row's own values.
                    PingBiao_TB_QingDanBTItem item = new PingBiao_TB_QingDanBTItem(this.qbBase);
                    item.BiaoDuanGuid = BiaoDuanGuid;
                    item.DanWeiGuid = DanWeiGuid;


                    // Text and integer columns are guarded by IsDBNull. A NULL leaves the property
                    // at null or 0.
                    if (!Convert.IsDBNull(dataReader["Row_ID"]))
                    {
                        item.Row_ID = Convert.ToInt32(dataReader["Row_ID"]);
                    }
                    if (!Convert.IsDBNull(dataReader["Xh"]))
                    {
                        item.Xh = Convert.ToString(dataReader["Xh"]);
                    }
                    if (!Convert.IsDBNull(dataReader["Mc"]))
                    {
                        item.Mc = Convert.ToString(dataReader["Mc"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dataReader["ZongheTotalPrice"]))
                    {
                        item.ZongheTotalPrice = ComFunction.ToDecimalNew(dataReader["ZongheTotalPrice"], 0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dataReader["ZongheUnitPrice"]))
                    {
                        item.ZongheUnitPrice = ComFunction.ToDecimalNew(dataReader["ZongheUnitPrice"], 0);
                    }
                    if (!Convert.IsDBNull(dataReader["Bz"]))
                    {
                        item.Bz = Convert.ToString(dataReader["Bz"]);
                    }
                    if (!Convert.IsDBNull(dataReader["DanWeiName"]))
                    {
                        item.DanWeiName = Convert.ToString(dataReader["DanWeiName"]);
                    }
                    if (!Convert.IsDBNull(dataReader["DanWeiGCNO"]))
                    {
                        item.DanWeiGCNO = Convert.ToString(dataReader["DanWeiGCNO"]);
                    }
                    if (!Convert.IsDBNull(dataReader["DanWeiGCName"]))
                    {
                        item.DanWeiGCName = Convert.ToString(dataReader["DanWeiGCName"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dataReader["Je"]))
                    {
                        item.Je = ComFunction.ToDecimalNew(dataReader["Je"], 0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dataReader["ZGJ"]))
                    {
                        item.ZGJ = ComFunction.ToDecimalNew(dataReader["ZGJ"], 0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dataReader["Quantity"]))
                    {
                        item.Quantity = ComFunction.ToDecimalNew(dataReader["Quantity"], 0);
                    }
                    if (!Convert.IsDBNull(dataReader["Unit"]))
                    {
                        item.Unit = Convert.ToString(dataReader["Unit"]);
                    }

                    // Example: Xh "1.2" appears three times under DanWeiGCNO "01". The dictionary
                    // keeps the first row and flags it, while the second and third are flagged and
                    // go into col. The kept first row never enters col, so GetRepeatQD's count is
                    // the rejected rows only.
                    try
                    {
                        columItems.Add(item.Xh, item);
                    }
                    catch
                    {
                        
                        // A null Xh makes Add throw ArgumentNullException; the guard keeps the
                        // indexer from throwing again out of the catch block.
                        if (item.Xh != null)
                            columItems[item.Xh].Isduplicate = true;
                        // The rejected item is flagged whether the cause was a repeated Xh or a
                        // null one.
                        item.Isduplicate = true;
                        col.Add(item);
                    }
                }
            }

            // Disposed after the reader is closed, so the command is not disposed while the reader
            // still uses it.
            dbCommand.Dispose();
            dbCommand = null;

            // Items outside the returned dictionaries are reachable only through GetRepeatQD.
            return dicItems;
        }




        /// <summary>
        /// 获取指定单位工程的清单比较数据
        /// </summary>
        /// <param name="BiaoDuanGuid">询询标段Id</param>
        /// <returns>序号索引的清单对比数据项集合</returns>
        public Dictionary<string, PingBiao_TB_QingDanBTItem>
            GetItems(string BiaoDuanGuid, string DanWeiGCNO, string DanWeiGuid)
        {
            // A flat dictionary keyed by Xh. Because the query fixes one DanWeiGCNO, Xh values
            // only collide within that unit.
            Dictionary<string, PingBiao_TB_QingDanBTItem> dicItems
                = new Dictionary<string, PingBiao_TB_QingDanBTItem>();

            Microsoft.Practices.EnterpriseLibrary.Data.Database db = this.qbBase.Db;
            string strSql;
            if (db.DbProviderFactory.ToString() == "System.Data.OracleClient.OracleClientFactory")
            {
                // Each appended piece starts with a space, so the joined WHERE clause keeps its
                // tokens apart.
                strSql = "SELECT * FROM PingBiao_TB_QdFb WHERE "
                    + " BiaoDuanGuid=:BiaoDuanGuid "                
                    + " AND DanWeiGCNO=:DanWeiGCNO"
                    + " AND DanWeiGuid=:DanWeiGuid ";
            }
            else
            {
                strSql = "SELECT * FROM PingBiao_TB_QdFb WHERE "
                    + " BiaoDuanGuid=@BiaoDuanGuid "                
                    + " AND DanWeiGCNO=@DanWeiGCNO"
                    + " AND DanWeiGuid=@DanWeiGuid ";
            }



            DbCommand dbCommand = db.GetSqlStringCommand(strSql);

            dbCommand.CommandTimeout = 0;

            db.AddInParameter(dbCommand, "BiaoDuanGuid", DbType.String, BiaoDuanGuid);
            db.AddInParameter(dbCommand, "DanWeiGCNO", DbType.String, DanWeiGCNO);
            // Parameters are added by name, so their order here need not follow the placeholders
            // in the SQL.
            db.AddInParameter(dbCommand, "DanWeiGuid", DbType.String, DanWeiGuid);


            using (IDataReader dataReader = db.ExecuteReader(dbCommand))
            {
                while (dataReader.Read())
                {
                    

                    // This loop reads the same columns as the two-argument overload, except
                    // ZongheTotalPrice and ZongheUnitPrice.
                    PingBiao_TB_QingDanBTItem item = new PingBiao_TB_QingDanBTItem(this.qbBase);
                    item.BiaoDuanGuid = BiaoDuanGuid;
                    item.DanWeiGuid = DanWeiGuid;

                    if (!Convert.IsDBNull(dataReader["Row_ID"]))
                    {
                        item.Row_ID = Convert.ToInt32(dataReader["Row_ID"]);
                    }
                    if (!Convert.IsDBNull(dataReader["Xh"]))
                    {
                        item.Xh = Convert.ToString(dataReader["Xh"]);
                    }
                    
                    if (!Convert.IsDBNull(dataReader["Mc"]))
                    {
                        item.Mc = Convert.ToString(dataReader["Mc"]);
                    }
                    if (!Convert.IsDBNull(dataReader["Bz"]))
                    {
                        item.Bz = Convert.ToString(dataReader["Bz"]);
                    }
                    if (!Convert.IsDBNull(dataReader["DanWeiName"]))
                    {
                        item.DanWeiName = Convert.ToString(dataReader["DanWeiName"]);
                    }
                    if (!Convert.IsDBNull(dataReader["DanWeiGCNO"]))
                    {
                        item.DanWeiGCNO = Convert.ToString(dataReader["DanWeiGCNO"]);
                    }
                    if (!Convert.IsDBNull(dataReader["DanWeiGCName"]))
                    {
                        item.DanWeiGCName = Convert.ToString(dataReader["DanWeiGCName"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dataReader["Je"]))
                    {
                        item.Je = ComFunction.ToDecimalNew(dataReader["Je"], 0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dataReader["ZGJ"]))
                    {
                        item.ZGJ = ComFunction.ToDecimalNew(dataReader["ZGJ"], 0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dataReader["Quantity"]))
                    {
                        item.Quantity = ComFunction.ToDecimalNew(dataReader["Quantity"], 0);
                    }
                    if (!Convert.IsDBNull(dataReader["Unit"]))
                    {
                        item.Unit = Convert.ToString(dataReader["Unit"]);
                    }

                    // Same duplicate rule as the grouped overload: the first item for an Xh stays
                    // and is flagged, and later or null-Xh items are flagged and appended to this
                    // instance's col.
                    try
                    {
                        dicItems.Add(item.Xh, item);
                    }
                    catch
                    {
                        if (item.Xh != null)
                            dicItems[item.Xh].Isduplicate = true;
                        item.Isduplicate = true;
                        col.Add(item);
                    }
                }
            }

            dbCommand.Dispose();
            dbCommand = null;

            // Returns an empty dictionary when no row matches the three filters.
            return dicItems;
        }
    }
}
