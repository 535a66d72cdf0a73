/*
 * Reads the tender-side price rows for equipment, materials, labour and other items of one section
 * from PingBiao_ZB_OtherItem, and maps each row into an instance of this class built with the
 * shared QingBiaoBase. One GetItems overload streams every row of the section through a data
 * reader and nests the results by unit-project number, then by OrderNum. The other overload
 * filters on one project number, loads the rows into a DataTable and returns a flat map keyed by
 * OrderNum. A repeated OrderNum is not just skipped, unlike in PingBiao_TB_OtherItem: the entry
 * already stored is marked through Isduplicate, so callers can see that a number occurred more
 * than once.
 */
using System;
using System.Collections.Generic;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data;
using System.Data.Common;

namespace Alvorio.PingBiao.QingBiao.Entity
{
    /// <summary>
    /// 实体类PingBiao_ZB_OtherItem 。(属性说明自动提取数据库字段的描述信息)
    /// 招标其他人材机价格对比表
    /// </summary>
    [Serializable]
    public class PingBiao_ZB_OtherItem
    {
        /// <summary>
        /// qbBase must be non-null before GetItems is called, because both overloads read qbBase.Db
        /// directly.
        /// </summary>
        public PingBiao_ZB_OtherItem(QingBiaoBase qbBase)
        {
            this.qbBase = qbBase;
        }

        #region Model
        /// <summary>
        /// GetItems does not select the columns for BelongXiaQuCode, OperateUserName, OperateDate,
        /// Row_ID, YearFlag and RowGuid, so on loaded items these keep their default values.
        /// </summary>
        private string _BelongXiaQuCode;
        private string _OperateUserName;
        private DateTime _OperateDate;
        private int _Row_ID;
        private string _YearFlag;
        private string _RowGuid;
        private string _BiaoDuanGuid;
        /// <summary>
        /// OrderNum is the key in the maps built by GetItems, and a repeat within one map sets
        /// Isduplicate on the stored item.
        /// </summary>
        private string _OrderNum;
        private string _OtherItemName;
        private string _OtherItemType;
        private decimal _TotalPrice;
        private string _Remark;
        private string _DW;
        private string _DanWeiGuid;
        private string _DanWeiName;
        private string _GCType;
        /// <summary>
        /// In the one-argument GetItems this column value is the outer grouping key, and in the
        /// two-argument overload it is the SQL filter.
        /// </summary>
        private string _DANWEIGCNO;
        private string _DanWeiGCName;
        /// <summary>
        /// Starts false. GetItems sets it to true on the item already stored when another row with
        /// the same OrderNum arrives in the same map.
        /// </summary>
        private bool _isduplicate = false;

        /// <summary>
        /// The public setter means callers can clear or set the flag after loading, so its value
        /// reflects the load only until someone changes it.
        /// </summary>
        public bool Isduplicate
        {
            get { return _isduplicate; }
            set { _isduplicate = value; }
        }

        /// <summary>
        /// Provides the Database that both GetItems overloads query, and every item they build
        /// receives this same instance.
        /// </summary>
        private QingBiaoBase qbBase;
        /// <summary>
        /// 表示行所属的县级行政区划代码<br></br>
        ///</summary>
        public string BelongXiaQuCode
        {
            set { _BelongXiaQuCode = value; }
            get { return _BelongXiaQuCode; }
        }
        /// <summary>
        /// 表示操作员<br></br>
        ///</summary>
        public string OperateUserName
        {
            set { _OperateUserName = value; }
            get { return _OperateUserName; }
        }
        /// <summary>
        /// 表示操作时间<br></br>
        ///</summary>
        public DateTime OperateDate
        {
            set { _OperateDate = value; }
            get { return _OperateDate; }
        }
        /// <summary>
        /// 表示记录ID<br></br>
        ///</summary>
        public int Row_ID
        {
            set { _Row_ID = value; }
            get { return _Row_ID; }
        }
        /// <summary>
        /// 表示业务的年度标记<br></br>
        ///</summary>
        public string YearFlag
        {
            set { _YearFlag = value; }
            get { return _YearFlag; }
        }
        /// <summary>
        /// 表示记录唯一编号<br></br>
        ///</summary>
        public string RowGuid
        {
            set { _RowGuid = value; }
            get { return _RowGuid; }
        }
        /// <summary>
        /// 表示标段的编号<br></br>
        ///</summary>
        public string BiaoDuanGuid
        {
            set { _BiaoDuanGuid = value; }
            get { return _BiaoDuanGuid; }
        }
        /// <summary>
        /// 表示序号<br></br>
        ///</summary>
        public string OrderNum
        {
            set { _OrderNum = value; }
            get { return _OrderNum; }
        }
        /// <summary>
        /// 表示名称<br></br>
        ///</summary>
        public string OtherItemName
        {
            set { _OtherItemName = value; }
            get { return _OtherItemName; }
        }
        /// <summary>
        /// 表示类别
        /// 0-设备
        /// 1-材料
        /// 2-人工
        /// 3-其他<br></br>
        ///</summary>
        public string OtherItemType
        {
            set { _OtherItemType = value; }
            get { return _OtherItemType; }
        }
        /// <summary>
        /// 表示总价<br></br>
        ///</summary>
        public decimal TotalPrice
        {
            set { _TotalPrice = value; }
            get { return _TotalPrice; }
        }
        /// <summary>
        /// 表示备注<br></br>
        ///</summary>
        public string Remark
        {
            set { _Remark = value; }
            get { return _Remark; }
        }
        /// <summary>
        /// 表示设计单位工程编号.<br></br>
        ///</summary>
        public string DANWEIGCNO
        {
            set { _DANWEIGCNO = value; }
            get { return _DANWEIGCNO; }
        }
        /// <summary>
        /// 表示单位工程名称.<br></br>
        ///</summary>
        public string DanWeiGCName
        {
            set { _DanWeiGCName = value; }
            get { return _DanWeiGCName; }
        }
        /// <summary>
        /// 表示单位<br></br>
        ///</summary>
        public string DW
        {
            set { _DW = value; }
            get { return _DW; }
        }
        /// <summary>
        /// 表示当前工程是哪个单位提交的材料
        /// 不管编辑材料的人的单位是谁,如果是野蛮上传,则提交的数据为业主,如果代编,则提交的数据为提交人之前的单位
        /// </summary>
        public string DanWeiGuid
        {
            set { _DanWeiGuid = value; }
            get { return _DanWeiGuid; }
        }
        /// <summary>
        /// 表示投标单位名称
        /// 不管编辑材料的人的单位是谁,如果是野蛮上传,则提交的数据为业主,如果代编,则提交的数据为提交人之前的单位
        /// </summary>
        public string DanWeiName
        {
            set { _DanWeiName = value; }
            get { return _DanWeiName; }
        }
        /// <summary>
        /// 表示类别
        /// 土建,水厂,管道,[安装两个取值]
        /// </summary>
        public string GCType
        {
            set { _GCType = value; }
            get { return _GCType; }
        }
        #endregion Model

        /// <summary>
        /// 取出招标数据
        /// </summary>
        /// <param name="BiaoDuanGuid"></param>
        /// <returns></returns>
        public Dictionary<string, Dictionary<string, PingBiao_ZB_OtherItem>> GetItems(string BiaoDuanGuid)
        {
            // 单位工程编号为键.
            Dictionary<string, Dictionary<string, PingBiao_ZB_OtherItem>> gcItemDic =
                new Dictionary<string, Dictionary<string, PingBiao_ZB_OtherItem>>();

            // Db is taken from the QingBiaoBase supplied to the constructor.
            Database db = qbBase.Db;

            // There are three branches, but the OleDb branch and the default branch build
            // identical text, so only the Oracle client factory gets ':' placeholders.
            string strSql = "";
            if (db.DbProviderFactory.ToString() == "System.Data.OracleClient.OracleClientFactory")
                strSql = "SELECT OrderNum,OtherItemName,OtherItemType,TotalPrice,Remark,DANWEIGCNO,DanWeiGCName,DW,DanWeiGuid,DanWeiName,GCType FROM PingBiao_ZB_OtherItem WHERE  BiaoDuanGuid=:BiaoDuanGuid";
            else if (db.DbProviderFactory.ToString() == "System.Data.OleDb.OleDbFactory")
                strSql = "SELECT OrderNum,OtherItemName,OtherItemType,TotalPrice,Remark,DANWEIGCNO,DanWeiGCName,DW,DanWeiGuid,DanWeiName,GCType FROM PingBiao_ZB_OtherItem WHERE  BiaoDuanGuid=@BiaoDuanGuid";
            else
                strSql = "SELECT OrderNum,OtherItemName,OtherItemType,TotalPrice,Remark,DANWEIGCNO,DanWeiGCName,DW,DanWeiGuid,DanWeiName,GCType FROM PingBiao_ZB_OtherItem WHERE  BiaoDuanGuid=@BiaoDuanGuid";
            DbCommand dbcmd= db.GetSqlStringCommand(strSql);

            // A timeout of 0 lets the query run with no time limit.
            dbcmd.CommandTimeout = 0;

            db.AddInParameter(dbcmd, "BiaoDuanGuid", DbType.String, BiaoDuanGuid);

            // The using block releases the reader before dbcmd is disposed after the loop.
            using (IDataReader reader = db.ExecuteReader(dbcmd))
            {
                while (reader.Read())
                {
                    //如gcNo=02开挖,里面存储着开挖里面的所有其他项信息
                    string gcNo = reader["DANWEIGCNO"].ToString();
                    // gcNo above comes from DBNull.ToString() when the column is null, which gives
                    // "", so such rows share one group. This variable holds that group's inner
                    // map, created the first time the number is seen.
                    Dictionary<string, PingBiao_ZB_OtherItem> gcDic = null;

                    if (gcItemDic.ContainsKey(gcNo))
                        gcDic = gcItemDic[gcNo];
                    else
                    {
                        gcDic = new Dictionary<string, PingBiao_ZB_OtherItem>();
                        gcItemDic.Add(gcNo, gcDic);
                    }

                    // A fresh entity is built per row and shares qbBase. BiaoDuanGuid comes from
                    // the argument, not from the row.
                    PingBiao_ZB_OtherItem temp = new PingBiao_ZB_OtherItem(qbBase);
                    temp.BiaoDuanGuid = BiaoDuanGuid;
                    // Columns are copied only when they are not DBNull, so null columns leave
                    // string properties null.
                    if (!Convert.IsDBNull(reader["OrderNum"]))
                    {
                        temp.OrderNum = Convert.ToString(reader["OrderNum"]);
                    }
                    if (!Convert.IsDBNull(reader["OtherItemName"]))
                    {
                        temp.OtherItemName = Convert.ToString(reader["OtherItemName"]);
                    }
                    if (!Convert.IsDBNull(reader["OtherItemType"]))
                    {
                        temp.OtherItemType = Convert.ToString(reader["OtherItemType"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(reader["TotalPrice"]))
                    {
                        temp.TotalPrice = ComFunction.ToDecimalNew(reader["TotalPrice"], decimal.Zero);
                    }
                    if (!Convert.IsDBNull(reader["Remark"]))
                    {
                        temp.Remark = Convert.ToString(reader["Remark"]);
                    }
                    // If the column is DBNull this property stays null, even though the row was
                    // grouped under "".
                    if (!Convert.IsDBNull(reader["DANWEIGCNO"]))
                    {
                        temp.DANWEIGCNO = Convert.ToString(reader["DANWEIGCNO"]);
                    }
                    if (!Convert.IsDBNull(reader["DanWeiGCName"]))
                    {
                        temp.DanWeiGCName = Convert.ToString(reader["DanWeiGCName"]);
                    }
                    if (!Convert.IsDBNull(reader["DW"]))
                    {
                        temp.DW = Convert.ToString(reader["DW"]);
                    }
                    // The query filters only on BiaoDuanGuid, so DanWeiGuid and DanWeiName are
                    // read from each row and can differ between items.
                    if (!Convert.IsDBNull(reader["DanWeiGuid"]))
                    {
                        temp.DanWeiGuid=Convert.ToString(reader["DanWeiGuid"]);
                    }
                    if (!Convert.IsDBNull(reader["DanWeiName"]))
                    {
                        temp.DanWeiName = Convert.ToString(reader["DanWeiName"]);
                    }
                    if(!Convert.IsDBNull(reader["GCType"]))
                    {
                        temp.GCType = Convert.ToString(reader["GCType"]);
                    }
                    // Add throws ArgumentException when the group already holds this OrderNum, and
                    // ArgumentNullException when OrderNum is null.
                    try
                    {
                        gcDic.Add(temp.OrderNum, temp);
                    }
                    catch {
                        // The null check stops the indexer from being called with a null key,
                        // which would itself throw. Trace: rows with OrderNum 5, then 5 again, in
                        // group 02 store the first row, the second Add fails, the stored item's
                        // Isduplicate becomes true, and the second row is not kept.
                        if (temp.OrderNum != null)
                            gcDic[temp.OrderNum].Isduplicate = true;
                        temp.Isduplicate = true;
                    }
                }
            }

            dbcmd.Dispose();
            dbcmd = null;

            return gcItemDic;
        }

        /// <summary>
        /// 取出招标数据
        /// </summary>
        /// <param name="BiaoDuanGuid"></param>
        /// <returns></returns>
        public Dictionary<string, PingBiao_ZB_OtherItem> GetItems(string BiaoDuanGuid,string DANWEIGCNO)
        {
            // 单位工程编号为键.
            Dictionary<string, PingBiao_ZB_OtherItem> gcItemDic =
                new Dictionary<string, PingBiao_ZB_OtherItem>();

            // The returned map is keyed by OrderNum, because DANWEIGCNO is fixed by the WHERE
            // clause.
            Database db = qbBase.Db;

            string strSql = "";
            // This follows the same placeholder rule as the grouped overload: ':' for the Oracle
            // client factory, '@' for everything else.
            if (db.DbProviderFactory.ToString() == "System.Data.OracleClient.OracleClientFactory")
                strSql = "SELECT OrderNum,OtherItemName,OtherItemType,TotalPrice,Remark,DANWEIGCNO,DanWeiGCName,DW,DanWeiGuid,DanWeiName,GCType FROM PingBiao_ZB_OtherItem WHERE  BiaoDuanGuid=:BiaoDuanGuid and DANWEIGCNO=:DANWEIGCNO";
            else if (db.DbProviderFactory.ToString() == "System.Data.OleDb.OleDbFactory")
                strSql = "SELECT OrderNum,OtherItemName,OtherItemType,TotalPrice,Remark,DANWEIGCNO,DanWeiGCName,DW,DanWeiGuid,DanWeiName,GCType FROM PingBiao_ZB_OtherItem WHERE  BiaoDuanGuid=@BiaoDuanGuid and DANWEIGCNO=@DANWEIGCNO";
            else
                strSql = "SELECT OrderNum,OtherItemName,OtherItemType,TotalPrice,Remark,DANWEIGCNO,DanWeiGCName,DW,DanWeiGuid,DanWeiName,GCType FROM PingBiao_ZB_OtherItem WHERE  BiaoDuanGuid=@BiaoDuanGuid and DANWEIGCNO=@DANWEIGCNO";
            DbCommand dbcmd = db.GetSqlStringCommand(strSql);

            dbcmd.CommandTimeout = 0;

            db.AddInParameter(dbcmd, "BiaoDuanGuid", DbType.String, BiaoDuanGuid);
            // The parameters are added in the same order as their placeholders appear in the SQL
            // text.
            db.AddInParameter(dbcmd, "DANWEIGCNO", DbType.String, DANWEIGCNO);
            

            // The whole result is loaded into a DataTable first and the loop walks its Rows. The
            // loop variable named reader is a DataRow, not a data reader.
            DataTable dt = db.ExecuteDataView(dbcmd).Table;

            foreach (DataRow reader in dt.Rows)
            {
                // Each row is mapped field by field as in the grouped overload, including the
                // DBNull checks that leave missing strings null.
                PingBiao_ZB_OtherItem temp = new PingBiao_ZB_OtherItem(qbBase);
                temp.BiaoDuanGuid = BiaoDuanGuid;
                if (!Convert.IsDBNull(reader["OrderNum"]))
                {
                    temp.OrderNum = Convert.ToString(reader["OrderNum"]);
                }
                if (!Convert.IsDBNull(reader["OtherItemName"]))
                {
                    temp.OtherItemName = Convert.ToString(reader["OtherItemName"]);
                }
                if (!Convert.IsDBNull(reader["OtherItemType"]))
                {
                    temp.OtherItemType = Convert.ToString(reader["OtherItemType"]);
                }
                if (ComFunction.IsDBNullOrEmpty(reader["TotalPrice"]))
                {
                    temp.TotalPrice = ComFunction.ToDecimalNew(reader["TotalPrice"], decimal.Zero);
                }
                if (!Convert.IsDBNull(reader["Remark"]))
                {
                    temp.Remark = Convert.ToString(reader["Remark"]);
                }
                if (!Convert.IsDBNull(reader["DANWEIGCNO"]))
                {
                    temp.DANWEIGCNO = Convert.ToString(reader["DANWEIGCNO"]);
                }
                if (!Convert.IsDBNull(reader["DanWeiGCName"]))
                {
                    temp.DanWeiGCName = Convert.ToString(reader["DanWeiGCName"]);
                }
                if (!Convert.IsDBNull(reader["DW"]))
                {
                    temp.DW = Convert.ToString(reader["DW"]);
                }
                if (!Convert.IsDBNull(reader["DanWeiGuid"]))
                {
                    temp.DanWeiGuid = Convert.ToString(reader["DanWeiGuid"]);
                }
                if (!Convert.IsDBNull(reader["DanWeiName"]))
                {
                    temp.DanWeiName = Convert.ToString(reader["DanWeiName"]);
                }
                if (!Convert.IsDBNull(reader["GCType"]))
                {
                    temp.GCType = Convert.ToString(reader["GCType"]);
                }
                // A repeated OrderNum marks the entry already stored as a duplicate and discards
                // the new row, and a null OrderNum row is discarded without marking anything.
                try
                {
                    gcItemDic.Add(temp.OrderNum, temp);
                }
                catch
                {
                    // This guard keeps a null key away from the indexer, which would throw a
                    // second time inside the catch.
                    if (temp.OrderNum != null)
                        gcItemDic[temp.OrderNum].Isduplicate = true;
                    temp.Isduplicate = true;
                }
            }

            dbcmd.Dispose();
            dbcmd = null;

            // When no rows match, an empty map is returned, not null.
            return gcItemDic;
        }
    }
}
