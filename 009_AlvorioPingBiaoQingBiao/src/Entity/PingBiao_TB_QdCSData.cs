/*
 * Loads the parameter rows of PingBiao_TB_QdCSData for one BiaoDuanGuid and DanWeiGuid pair,
 * keeping only rows whose CanShuNeedQB is '1'. It groups them as nested dictionaries: the outer
 * key is DanWeiGcNo and the inner key is CanShuName. An instance built with a QingBiaoBase is both
 * a row and the loader. GetItems takes its Database from qbBase and passes the same qbBase to
 * every item it creates. The SQL text is chosen by comparing the provider factory's type name:
 * Oracle gets ':' placeholders and every other provider gets '@'.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;// Database

using Alvorio.PingBiao.QingBiao;

namespace Alvorio.PingBiao.QingBiao.Entity
{
    /// <summary>
    /// 清单参数数据表，对应 PingBiao_TB_QdCSData 表
    /// </summary>
    [Serializable()]
    public class PingBiao_TB_QdCSData
    {

        /// <summary>
        /// qbBase is only stored here. A null qbBase surfaces later, as a NullReferenceException
        /// when GetItems reads qbBase.Db.
        /// </summary>
        public PingBiao_TB_QdCSData(QingBiaoBase qbBase)
        {
            this.qbBase = qbBase;
        }

        #region 属性...

        /// <summary>
        /// This field and Row_ID, YearFlag, RowGuid, OperateUserName and OperateDate are not in
        /// GetItems' column list. On loaded items they keep their defaults: null strings, 0 for
        /// Row_ID and DateTime.MinValue for OperateDate.
        /// </summary>
        private string _BelongXiaQuCode;
        /// <summary>
        /// 获取或设置 数据所属行政区划
        /// </summary>
        public string BelongXiaQuCode
        {
            get { return _BelongXiaQuCode; }
            set { _BelongXiaQuCode = value; }
        }

        private string _OperateUserName;
        /// <summary>
        /// 获取或设置 操作用户名
        /// </summary>
        public string OperateUserName
        {
            get { return _OperateUserName; }
            set { _OperateUserName = value; }
        }

        private DateTime _OperateDate;
        /// <summary>
        /// 获取或设置 操作时间
        /// </summary>
        public DateTime OperateDate
        {
            get { return _OperateDate; }
            set { _OperateDate = value; }
        }

        private int _Row_ID;
        /// <summary>
        /// 获取或设置 主键
        /// </summary>
        public int Row_ID
        {
            get { return _Row_ID; }
            set { _Row_ID = value; }
        }

        private string _YearFlag;
        /// <summary>
        /// 获取或设置 年份
        /// </summary>
        public string YearFlag
        {
            get { return _YearFlag; }
            set { _YearFlag = value; }
        }

        private string _RowGuid;
        /// <summary>
        /// 获取或设置 标段RowGuid
        /// </summary>
        public string RowGuid
        {
            get { return _RowGuid; }
            set { _RowGuid = value; }
        }

        private string _BiaoDuanGuid;
        /// <summary>
        /// 获取或设置 标段guid
        /// </summary>
        public string BiaoDuanGuid
        {
            get { return _BiaoDuanGuid; }
            set { _BiaoDuanGuid = value; }
        }

        private string _BookMarkName;
        /// <summary>
        /// 获取或设置 清标模板书签名
        /// </summary>
        public string BookMarkName
        {
            get { return _BookMarkName; }
            set { _BookMarkName = value; }
        }

        private string _DanWeiName;
        /// <summary>
        /// 获取或设置 投标人名称
        /// </summary>
        public string DanWeiName
        {
            get { return _DanWeiName; }
            set { _DanWeiName = value; }
        }

        private string _DanWeiGcName;
        /// <summary>
        /// 获取或设置 单位工程名称
        /// </summary>
        public string DanWeiGcName
        {
            get { return _DanWeiGcName; }
            set { _DanWeiGcName = value; }
        }

        private string _DanWeiGcNo;
        /// <summary>
        /// 获取或设置 单位工程编号
        /// </summary>
        public string DanWeiGcNo
        {
            get { return _DanWeiGcNo; }
            set { _DanWeiGcNo = value; }
        }

        /// <summary>
        /// Read with Convert.ToInt32, so a non-numeric database value throws inside GetItems. A
        /// NULL column leaves it at 0.
        /// </summary>
        private int _CanShuNumber;
        /// <summary>
        /// 获取或设置 参数名称序号
        /// </summary>
        public int CanShuNumber
        {
            get { return _CanShuNumber; }
            set { _CanShuNumber = value; }
        }

        private string _CanShuData;
        /// <summary>
        /// 获取或设置 参数数值
        /// </summary>
        public string CanShuData
        {
            get { return _CanShuData; }
            set { _CanShuData = value; }
        }

        private string _BeiZhu;
        /// <summary>
        /// 获取或设置 备注
        /// </summary>
        public string BeiZhu
        {
            get { return _BeiZhu; }
            set { _BeiZhu = value; }
        }

        /// <summary>
        /// Unlike BiaoDuanGuid, GetItems reads this from the row rather than copying the argument.
        /// Because of the WHERE clause, it always equals the DanWeiGuid that was passed in.
        /// </summary>
        private string _DanWeiGuid;
        /// <summary>
        /// 获取或设置 投标文件guid
        /// </summary>
        public string DanWeiGuid
        {
            get { return _DanWeiGuid; }
            set { _DanWeiGuid = value; }
        }

        private string _CanShuName;
        /// <summary>
        /// 获取或设置 参数名称
        /// </summary>
        public string CanShuName
        {
            get { return _CanShuName; }
            set { _CanShuName = value; }
        }

        /// <summary>
        /// The query filters on CanShuNeedQB='1', so every item returned by GetItems carries "1"
        /// here.
        /// </summary>
        private string _CanShuNeedQB;
        /// <summary>
        /// 获取或设置 生成模板书签参数
        /// </summary>
        public string CanShuNeedQB
        {
            get { return _CanShuNeedQB; }
            set { _CanShuNeedQB = value; }
        }
        #endregion

        /// <summary>
        /// Shared by reference with every item GetItems creates, so those items can run GetItems
        /// against the same database.
        /// </summary>
        private QingBiaoBase qbBase;

        /// <summary>
        /// 获取所有清单参数数据，注意：这里返回的是字典列表！
        /// </summary>
        /// <param name="BiaoDuanGuid">标段guid</param>
        /// <param name="DanWeiGuid">投标文件guid</param>
        /// <returns>投标报价单位单位工程编号索引号的清单参数数据项集合</returns>
        public Dictionary<string, Dictionary<string, PingBiao_TB_QdCSData>> GetItems(string BiaoDuanGuid,string DanWeiGuid)
        {
            // The outer key is DanWeiGcNo and the inner key is CanShuName, for example
            // dicItems["01"]["X"] for parameter X of unit 01. An empty outer dictionary is
            // returned when no row matches.
            Dictionary<string, Dictionary<string, PingBiao_TB_QdCSData>> dicItems
                = new Dictionary<string, Dictionary<string, PingBiao_TB_QdCSData>>();

            Microsoft.Practices.EnterpriseLibrary.Data.Database db = this.qbBase.Db;
            string strSql;
            // The Oracle client expects ':name' placeholders and the other providers expect
            // '@name'. The check is an exact match on the factory's type name, so any other
            // factory takes the '@' branch.
            if (db.DbProviderFactory.ToString() == "System.Data.OracleClient.OracleClientFactory")
            {
                strSql = "SELECT BookMarkName,"
                    + "DanWeiName,"
                    + "DanWeiGcName,"
                    + "DanWeiGcNo,"
                    + "CanShuNumber,"
                    + "CanShuData,"
                    + "BeiZhu,"
                    + "DanWeiGuid,"
                    + "CanShuName,"
                    + "CanShuNeedQB FROM PingBiao_TB_QdCSData WHERE "
                    + " BiaoDuanGuid=:BiaoDuanGuid "
                    + " AND DanWeiGuid=:DanWeiGuid "
                    + "and CanShuNeedQB='1'";
            }
            else
            {
                strSql = "SELECT BookMarkName,"
                    + "DanWeiName,"
                    + "DanWeiGcName,"
                    + "DanWeiGcNo,"
                    + "CanShuNumber,"
                    + "CanShuData,"
                    + "BeiZhu,"
                    + "DanWeiGuid,"
                    + "CanShuName,"
                    + "CanShuNeedQB FROM PingBiao_TB_QdCSData WHERE "
                    + " BiaoDuanGuid=@BiaoDuanGuid "
                    + " AND DanWeiGuid=@DanWeiGuid "
                    + "and CanShuNeedQB='1'";
            }



            DbCommand dbCommand = db.GetSqlStringCommand(strSql);

            // In ADO.NET a CommandTimeout of 0 means the command waits without limit.
            dbCommand.CommandTimeout = 0;

            // Both SQL branches use the same parameter names, so one set of AddInParameter calls
            // serves either provider.
            db.AddInParameter(dbCommand, "BiaoDuanGuid", DbType.String, BiaoDuanGuid);
            db.AddInParameter(dbCommand, "DanWeiGuid", DbType.String, DanWeiGuid);


            // The using block closes the reader even if a conversion throws mid-loop. dbCommand is
            // disposed further down only when the loop completes normally.
            using (IDataReader dataReader = db.ExecuteReader(dbCommand))
            {
                while (dataReader.Read())
                {
                    // The grouping key is taken with ToString on the raw value, not through the
                    // DBNull-guarded property below.
                    string _DanWeiGCNO = dataReader["DanWeiGCNO"].ToString();
                

                    Dictionary<string, PingBiao_TB_QdCSData> columItems = null;

                    // The group is created before the item is added, so a group can end up empty
                    // if its only row is rejected by the Add below.
                    if (dicItems.ContainsKey(_DanWeiGCNO))
                        columItems = dicItems[_DanWeiGCNO];
                    else
                    {
                        columItems = new Dictionary<string, PingBiao_TB_QdCSData>();
                        dicItems.Add(_DanWeiGCNO, columItems);
                    }

                    PingBiao_TB_QdCSData item = new PingBiao_TB_QdCSData(this.qbBase);
                    // BiaoDuanGuid is not selected, so it is copied from the argument.
                    item.BiaoDuanGuid = BiaoDuanGuid;

                    // Each column is guarded by IsDBNull. A NULL leaves that property at its
                    // default (null, or 0 for CanShuNumber).
                    if (!Convert.IsDBNull(dataReader["BookMarkName"]))
                    {
                        item.BookMarkName = Convert.ToString(dataReader["BookMarkName"]);
                    }

                    if (!Convert.IsDBNull(dataReader["DanWeiName"]))
                    {
                        item.DanWeiName = Convert.ToString(dataReader["DanWeiName"]);
                    }

                    if (!Convert.IsDBNull(dataReader["DanWeiGcName"]))
                    {
                        item.DanWeiGcName = Convert.ToString(dataReader["DanWeiGcName"]);
                    }

                    if (!Convert.IsDBNull(dataReader["DanWeiGcNo"]))
                    {
                        item.DanWeiGcNo = Convert.ToString(dataReader["DanWeiGcNo"]);
                    }

                    if (!Convert.IsDBNull(dataReader["CanShuNumber"]))
                    {
                        item.CanShuNumber = Convert.ToInt32(dataReader["CanShuNumber"]);
                    }

                    if (!Convert.IsDBNull(dataReader["CanShuData"]))
                    {
                        item.CanShuData = Convert.ToString(dataReader["CanShuData"]);
                    }

                    if (!Convert.IsDBNull(dataReader["BeiZhu"]))
                    {
                        item.BeiZhu = Convert.ToString(dataReader["BeiZhu"]);
                    }

                    if (!Convert.IsDBNull(dataReader["DanWeiGuid"]))
                    {
                        item.DanWeiGuid = Convert.ToString(dataReader["DanWeiGuid"]);
                    }

                    if (!Convert.IsDBNull(dataReader["CanShuName"]))
                    {
                        item.CanShuName = Convert.ToString(dataReader["CanShuName"]);
                    }

                    if (!Convert.IsDBNull(dataReader["CanShuNeedQB"]))
                    {
                        item.CanShuNeedQB = Convert.ToString(dataReader["CanShuNeedQB"]);
                    }

                  
                    // Add throws on a repeated or null CanShuName, and the empty catch discards
                    // that row. Example: two rows with DanWeiGcNo "01" and CanShuName "X" keep the
                    // first one read and drop the second. A row with a NULL CanShuName is never
                    // stored.
                    try
                    {
                        columItems.Add(item.CanShuName, item);
                    }
                    catch { }
                }
            }

            // The command is disposed only after the reader's using block has closed the reader.
            dbCommand.Dispose();
            dbCommand = null;

            return dicItems;
        }
    }
}
