/*
 * Maps rows of the PingBiao_ZB_QdCSData table to objects of this class and loads them through the
 * database that the QingBiaoBase given to the constructor supplies. GetItems reads only those rows
 * of one section whose CanShuNeedQB is '1' and copies the columns it reads into fresh instances
 * sharing the same QingBiaoBase. It groups them by unit number, with each group keyed by
 * CanShuName. A repeated or null CanShuName within a group is dropped in favour of the first row
 * read.
 */
using System;namespace Alvorio.PingBiao.QingBiao.Entity {

    
    [Serializable()]
    public class PingBiao_ZB_QdCSData
    {
        /// <summary>
        /// Supplies Db to GetItems and is passed to every item it creates; a null value makes
        /// GetItems fail at qbBase.Db.
        /// </summary>
        private QingBiaoBase qbBase;
        public PingBiao_ZB_QdCSData(QingBiaoBase qbBase)
        {
            this.qbBase = qbBase;
        }
        /// <summary>
        /// 项目区划
        /// </summary>
        private string _BelongXiaQuCode;
        /// <summary>
        /// GetItems copies no value into this or the five properties after it through RowGuid; they
        /// keep their defaults unless a caller sets them.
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
        /// 标段GUID
        /// </summary>
        private string _BiaoDuanGuid;
        public string BiaoDuanGuid
        {
           get{ return _BiaoDuanGuid;}
           set{ _BiaoDuanGuid=value;}
        }
        /// <summary>
        /// 书签名称
        /// </summary>
        private string _BookMarkName;
        public string BookMarkName
        {
           get{ return _BookMarkName;}
           set{ _BookMarkName=value;}
        }
        /// <summary>
        /// 单位工程名称
        /// </summary>
        private string _DanWeiGcName;
        public string DanWeiGcName
        {
           get{ return _DanWeiGcName;}
           set{ _DanWeiGcName=value;}
        }
        /// <summary>
        /// 单位工程编号
        /// </summary>
        private string _DanWeiGcNo;
        public string DanWeiGcNo
        {
           get{ return _DanWeiGcNo;}
           set{ _DanWeiGcNo=value;}
        }
        /// <summary>
        /// 参数个数
        /// </summary>
        private int _CanShuNumber;
        /// <summary>
        /// Filled with Convert.ToInt32, so a stored value outside the Int32 range, or text that
        /// does not parse as a number, makes GetItems throw rather than skip the row.
        /// </summary>
        public int CanShuNumber
        {
           get{ return _CanShuNumber;}
           set{ _CanShuNumber=value;}
        }
        /// <summary>
        /// 参数详细
        /// </summary>
        private string _CanShuData;
        public string CanShuData
        {
           get{ return _CanShuData;}
           set{ _CanShuData=value;}
        }
        /// <summary>
        /// 备注
        /// </summary>
        private string _BeiZhu;
        public string BeiZhu
        {
           get{ return _BeiZhu;}
           set{ _BeiZhu=value;}
        }
        /// <summary>
        /// 参数名称
        /// </summary>
        private string _CanShuName;
        /// <summary>
        /// Inner key of the GetItems result; a null name leaves this null and the row is dropped.
        /// </summary>
        public string CanShuName
        {
           get{ return _CanShuName;}
           set{ _CanShuName=value;}
        }
        /// <summary>
        /// 清标是否需要参数
        /// </summary>
        private string _CanShuNeedQB;
        /// <summary>
        /// GetItems fetches only rows where this column equals '1', so every item it returns holds
        /// '1' here.
        /// </summary>
        public string CanShuNeedQB
        {
           get{ return _CanShuNeedQB;}
           set{ _CanShuNeedQB=value;}
        }
        

        #region 扩展方法
        /// <summary>
        /// Returns the section's rows grouped by DanWeiGcNo, each group keyed by CanShuName. For
        /// rows (A, p1), (A, p1), (B, p1) the result is {A: {p1}, B: {p1}}: the second A row is
        /// dropped, while the same name may recur in another group.
        /// </summary>
        public global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.Dictionary<string,global::Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_QdCSData>> GetItems(string BiaoDuanGuid)
        {
            global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.Dictionary<string, global::Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_QdCSData>> dt = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.Dictionary<string,global::Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_QdCSData>>();
            global::Microsoft.Practices.EnterpriseLibrary.Data.Database db = qbBase.Db;

            // The CanShuNeedQB='1' filter is literal SQL text, so rows flagged otherwise never
            // reach the loop and only the section is a parameter; the marker is ':' only for the
            // System.Data.OracleClient factory and '@' for every other.
            string strWhere_sql = db.DbProviderFactory.ToString() == "System.Data.OracleClient.OracleClientFactory"
                ? "SELECT BookMarkName,DanWeiGcName,DanWeiGcNo,CanShuNumber,CanShuData,BeiZhu,CanShuName,CanShuNeedQB FROM PingBiao_ZB_QdCSData WHERE  BiaoDuanGuid=:BiaoDuanGuid and CanShuNeedQB='1'"
                : "SELECT BookMarkName,DanWeiGcName,DanWeiGcNo,CanShuNumber,CanShuData,BeiZhu,CanShuName,CanShuNeedQB FROM PingBiao_ZB_QdCSData WHERE  BiaoDuanGuid=@BiaoDuanGuid and CanShuNeedQB='1'";
            global::System.Data.Common.DbCommand dbCommand = db.GetSqlStringCommand(strWhere_sql);
            dbCommand.CommandTimeout = 0;
            db.AddInParameter(dbCommand, "BiaoDuanGuid", global::System.Data.DbType.String, BiaoDuanGuid);
            using (System.Data.IDataReader dr = db.ExecuteReader(dbCommand))
            {
                while (dr.Read())
                {
                    // The group key is read before any null check, so rows with a null unit number
                    // share one group while their DanWeiGcNo property stays null.
                    string key = dr["DANWEIGCNO"].ToString();
                    global::System.Collections.Generic.Dictionary<string, global::Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_QdCSData> dictionary = null;
                    // The group is stored before the row is built, so it remains in the result
                    // even if all its rows are dropped below.
                    if (dt.ContainsKey(key)) dictionary=dt[key];
                    else
                    {
                        dictionary = new global::System.Collections.Generic.Dictionary<string, global::Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_QdCSData>();
                        dt.Add(key, dictionary);
                    }
                    global::Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_QdCSData dataItem = new global::Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_QdCSData(qbBase);
                    // BiaoDuanGuid is not selected, so the argument is copied into each item.
                    dataItem.BiaoDuanGuid = BiaoDuanGuid;
                    if (!Convert.IsDBNull(dr["BookMarkName"]))
                    {
                        dataItem.BookMarkName = Convert.ToString(dr["BookMarkName"]);
                    }
                    if (!Convert.IsDBNull(dr["DanWeiGcName"]))
                    {
                        dataItem.DanWeiGcName = Convert.ToString(dr["DanWeiGcName"]);
                    }
                    if (!Convert.IsDBNull(dr["DanWeiGcNo"]))
                    {
                        dataItem.DanWeiGcNo = Convert.ToString(dr["DanWeiGcNo"]);
                    }
                    // This conversion runs outside the try below, so a failure ends the whole
                    // call, with the reader closed by the using block.
                    if (!Convert.IsDBNull(dr["CanShuNumber"]))
                    {
                        dataItem.CanShuNumber = Convert.ToInt32(dr["CanShuNumber"]);
                    }
                    if (!Convert.IsDBNull(dr["CanShuData"]))
                    {
                        dataItem.CanShuData = Convert.ToString(dr["CanShuData"]);
                    }
                    if (!Convert.IsDBNull(dr["BeiZhu"]))
                    {
                        dataItem.BeiZhu = Convert.ToString(dr["BeiZhu"]);
                    }
                    if (!Convert.IsDBNull(dr["CanShuName"]))
                    {
                        dataItem.CanShuName = Convert.ToString(dr["CanShuName"]);
                    }
                    if (!Convert.IsDBNull(dr["CanShuNeedQB"]))
                    {
                        dataItem.CanShuNeedQB = Convert.ToString(dr["CanShuNeedQB"]);
                    }
                    // Dictionary.Add throws on a CanShuName already in this group or on a null
                    // one; the empty catch drops that row and the first one read stays.
                    try
                    {
                        dictionary.Add(dataItem.CanShuName,dataItem);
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
        #endregion

    }
}
