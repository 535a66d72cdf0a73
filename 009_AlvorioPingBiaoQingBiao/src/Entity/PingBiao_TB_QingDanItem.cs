/*
 * Holds one row of table PingBiao_TB_QingDanItem as plain fields, and loads such rows through the
 * Enterprise Library Database that the injected QingBiaoBase exposes as Db. Both GetItems
 * overloads pick the Oracle or the @ form of their query and read each row into a new item that
 * shares the same QingBiaoBase. They key each item by QingDanNO, and the two-argument form adds an
 * outer level keyed by DanWeiGCNO. A row whose key cannot be added is flagged Isduplicate, left
 * out of the result and appended to this instance's col list. GetRepeatQD returns that list, so it
 * only reflects GetItems calls made earlier on the same object.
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
    /// PingBiao_TB_QingDanItem  业务实体类
    /// </summary>
    [Serializable]
    public class PingBiao_TB_QingDanItem
    {
        #region Model
        /// <summary>
        /// Operator and region data, like Row_ID, YearFlag and RowGuid below, is carried as plain
        /// state that neither GetItems overload reads or fills. Loaded items keep null, 0 or
        /// DateTime.MinValue there.
        /// </summary>
        private string _BelongXiaQuCode;
        private string _OperateUserName;
        private DateTime _OperateDate;
		private int _Row_ID;
        /// <summary>
        /// 年度标识
        /// </summary>
        private string _YearFlag;
        private string _RowGuid;
        /// <summary>
        /// 标段Guid
        /// </summary>
        private string _BiaoDuanGuid;
        /// <summary>
        /// 清单编号
        /// </summary>
        private string _QingDanNO;
        private string _QingDanName;
        /// <summary>
        /// 清单类型
        /// </summary>
        private int _QingDanType;
        /// <summary>
        /// 清单工程量项目特征
        /// </summary>
        private string _XiangMuTZ;
        /// <summary>
        /// 单位
        /// </summary>
        private string _Unit;
        /// <summary>
        /// 工程量
        /// </summary>
        private decimal _Quantity;
        /// <summary>
        /// 综合单价
        /// </summary>
        private decimal _ZongHeUnitPrice;
        /// <summary>
        /// 工日单价
        /// </summary>
        private decimal _LaborUnitPrice;
        /// <summary>
        /// 材料单价
        /// </summary>
        private decimal _MaterialUnitPrice;
        /// <summary>
        /// 施工机具使用费单价
        /// </summary>
        private decimal _MachineUnitPrice;
        /// <summary>
        /// 管理费单价
        /// </summary>
        private decimal _OverheadUnitPrice;
        /// <summary>
        /// 利润
        /// </summary>
        private decimal _Profit;
        /// <summary>
        /// 风险单价
        /// </summary>
        private decimal _RiskUnitPrice;
        /// <summary>
        /// 综合合价
        /// </summary>
        private decimal _ZongHeTotalPrice;
        /// <summary>
        /// 备注
        /// </summary>
        private string _Remark;
        /// <summary>
        /// 单项工程编号
        /// </summary>
        private string _DanWeiGCNO;
        /// <summary>
        /// 单项工程名称
        /// </summary>
        private string _DanWeiGCName;
        /// <summary>
        /// 单位工程Guid
        /// </summary>
        private string _DanWeiGuid;
        /// <summary>
        /// 单位工程名称
        /// </summary>
        private string _DanWeiName;
        /// <summary>
        /// 工程内容
        /// </summary>
        private string _Gcnr;
        /// <summary>
        /// 计算规则
        /// </summary>
        private string _Jsgz;
        /// <summary>
        /// 直接费
        /// </summary>
        private decimal _Zcf;
        /// <summary>
        /// 企业管理费
        /// </summary>
        private decimal _Fcf;
        /// <summary>
        /// 总工日
        /// </summary>
        private decimal _Zgr;
        /// <summary>
        /// 序号
        /// </summary>
        private string _Xh;
        /// <summary>
        /// Filled from column Zgj by both GetItems overloads, under the same ComFunction test as
        /// the other decimal columns.
        /// </summary>
        private decimal _Zgj;
        /// <summary>
        /// Supplies the Database (qdbase.Db) that both GetItems overloads query. Every item they
        /// build is given this same instance, so a loaded item can run GetItems itself.
        /// </summary>
        QingBiaoBase qdbase;
        /// <summary>
        /// Set true during GetItems when a row's QingDanNO collides inside its dictionary. Both the
        /// entry already stored and the rejected row get it. A row with a NULL QingDanNO is also
        /// flagged, because its failed Add lands in the same catch.
        /// </summary>
        public bool Isduplicate
        {
            get { return _isduplicate; }
            set { _isduplicate = value; }
        }
        bool _isduplicate = false;
        /// <summary>
        /// Rows that GetItems could not add to its dictionary, appended by both overloads and
        /// handed out by GetRepeatQD. Nothing here clears it, so repeated GetItems calls on one
        /// instance keep adding to it. Items created inside GetItems each get their own empty list.
        /// </summary>
        List<PingBiao_TB_QingDanItem> col = new List<PingBiao_TB_QingDanItem>();
        #endregion Model

        /// <summary>
        /// qdbase is stored without a check, but both GetItems overloads read qdbase.Db first, so
        /// it must be non-null before either is called.
        /// </summary>
        public PingBiao_TB_QingDanItem(QingBiaoBase qdbase)
        {
            this.qdbase = qdbase;
        }

        #region  Method

        /// <summary>
        /// The properties are plain get/set wrappers over the fields above, with no validation or
        /// change tracking.
        /// </summary>
        public string BelongXiaQuCode
        {
            set { _BelongXiaQuCode = value; }
            get { return _BelongXiaQuCode; }
        }
        public string OperateUserName
        {
            set { _OperateUserName = value; }
            get { return _OperateUserName; }
        }
        public DateTime OperateDate
        {
            set { _OperateDate = value; }
            get { return _OperateDate; }
        }
		public int Row_ID
		{
			set{ _Row_ID=value;}
			get{return _Row_ID;}
		}
        /// <summary>
        /// 年度标识
        /// </summary>
        public string YearFlag
        {
            set { _YearFlag = value; }
            get { return _YearFlag; }
        }
        public string RowGuid
        {
            set { _RowGuid = value; }
            get { return _RowGuid; }
        }
        /// <summary>
        /// 标段Guid
        /// </summary>
        public string BiaoDuanGuid
        {
            set { _BiaoDuanGuid = value; }
            get { return _BiaoDuanGuid; }
        }
        /// <summary>
        /// 清单编号
        /// </summary>
        public string QingDanNO
        {
            set { _QingDanNO = value; }
            get { return _QingDanNO; }
        }
        public string QingDanName
        {
            set { _QingDanName = value; }
            get { return _QingDanName; }
        }
        /// <summary>
        /// 清单类型
        /// </summary>
        public int QingDanType
        {
            set { _QingDanType = value; }
            get { return _QingDanType; }
        }
        /// <summary>
        /// 清单工程量项目特征
        /// </summary>
        public string XiangMuTZ
        {
            set { _XiangMuTZ = value; }
            get { return _XiangMuTZ; }
        }
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            set { _Unit = value; }
            get { return _Unit; }
        }
        /// <summary>
        /// 工程量
        /// </summary>
        public decimal Quantity
        {
            set { _Quantity = value; }
            get { return _Quantity; }
        }
        /// <summary>
        /// 综合单价
        /// </summary>
        public decimal ZongHeUnitPrice
        {
            set { _ZongHeUnitPrice = value; }
            get { return _ZongHeUnitPrice; }
        }
        /// <summary>
        /// 工日单价
        /// </summary>
        public decimal LaborUnitPrice
        {
            set { _LaborUnitPrice = value; }
            get { return _LaborUnitPrice; }
        }
        /// <summary>
        /// 材料单价
        /// </summary>
        public decimal MaterialUnitPrice
        {
            set { _MaterialUnitPrice = value; }
            get { return _MaterialUnitPrice; }
        }
        /// <summary>
        /// 施工机具使用费单价
        /// </summary>
        public decimal MachineUnitPrice
        {
            set { _MachineUnitPrice = value; }
            get { return _MachineUnitPrice; }
        }
        /// <summary>
        /// 管理费单价
        /// </summary>
        public decimal OverheadUnitPrice
        {
            set { _OverheadUnitPrice = value; }
            get { return _OverheadUnitPrice; }
        }
        /// <summary>
        /// 利润
        /// </summary>
        public decimal Profit
        {
            set { _Profit = value; }
            get { return _Profit; }
        }
        /// <summary>
        /// 风险单价
        /// </summary>
        public decimal RiskUnitPrice
        {
            set { _RiskUnitPrice = value; }
            get { return _RiskUnitPrice; }
        }
        /// <summary>
        /// 综合合价
        /// </summary>
        public decimal ZongHeTotalPrice
        {
            set { _ZongHeTotalPrice = value; }
            get { return _ZongHeTotalPrice; }
        }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            set { _Remark = value; }
            get { return _Remark; }
        }
        /// <summary>
        /// 单项工程编号
        /// </summary>
        public string DanWeiGCNO
        {
            set { _DanWeiGCNO = value; }
            get { return _DanWeiGCNO; }
        }
        /// <summary>
        /// 单项工程名称
        /// </summary>
        public string DanWeiGCName
        {
            set { _DanWeiGCName = value; }
            get { return _DanWeiGCName; }
        }
        /// <summary>
        /// 单位工程Guid
        /// </summary>
        public string DanWeiGuid
        {
            set { _DanWeiGuid = value; }
            get { return _DanWeiGuid; }
        }
        /// <summary>
        /// 单位工程名称
        /// </summary>
        public string DanWeiName
        {
            set { _DanWeiName = value; }
            get { return _DanWeiName; }
        }
        /// <summary>
        /// 工程内容
        /// </summary>
        public string Gcnr
        {
            set { _Gcnr = value; }
            get { return _Gcnr; }
        }
        /// <summary>
        /// 计算规则
        /// </summary>
        public string Jsgz
        {
            set { _Jsgz = value; }
            get { return _Jsgz; }
        }
        /// <summary>
        /// 直接费
        /// </summary>
        public decimal Zcf
        {
            set { _Zcf = value; }
            get { return _Zcf; }
        }
        /// <summary>
        /// 企业管理费
        /// </summary>
        public decimal Fcf
        {
            set { _Fcf = value; }
            get { return _Fcf; }
        }
        /// <summary>
        /// 总工日
        /// </summary>
        public decimal Zgr
        {
            set { _Zgr = value; }
            get { return _Zgr; }
        }
        /// <summary>
        /// 序号
        /// </summary>
        public string Xh
        {
            set { _Xh = value; }
            get { return _Xh; }
        }
        public decimal Zgj
        {
            set { _Zgj = value; }
            get { return _Zgj; }
        }

        /// <summary>
        /// 获取标段下所有清单
        /// </summary>
        /// <param name="BiaoDuanGuid">标段Guid</param>
        /// <param name="DanWeiGuid">单位工程Guid</param>
        public Dictionary<string, Dictionary<string, PingBiao_TB_QingDanItem>> GetItems(string BiaoDuanGuid,string DanWeiGuid)
        {
            // The result maps DanWeiGCNO to an inner map of QingDanNO to item. Example: rows (GC1,
            // Q1), (GC1, Q2) and (GC2, Q1) give two outer keys, GC1 holding Q1 and Q2 and GC2
            // holding Q1. The same QingDanNO under different DanWeiGCNO values is therefore not a
            // collision.
            Dictionary<string, Dictionary<string, PingBiao_TB_QingDanItem>> array = new Dictionary<string, Dictionary<string, PingBiao_TB_QingDanItem>>();
            Database database = qdbase.Db;
            // The provider is found by comparing the factory's ToString with the
            // System.Data.OracleClient factory type name. That provider gets :name placeholders
            // and any other factory gets @name. The column list leaves out BiaoDuanGuid and
            // DanWeiGuid, which are taken from the arguments instead.
            string strSql = database.DbProviderFactory.ToString() == "System.Data.OracleClient.OracleClientFactory" ? "SELECT QingDanNO,QingDanName,QingDanType,XiangMuTZ,Unit,Quantity,ZongHeUnitPrice,LaborUnitPrice,MaterialUnitPrice,MachineUnitPrice,OverheadUnitPrice,Profit,RiskUnitPrice,ZongHeTotalPrice,Remark,DanWeiGCNO,DanWeiGCName,DanWeiName,Gcnr,Jsgz,Zcf,Fcf,Zgr,Xh,Zgj FROM PingBiao_TB_QingDanItem WHERE  BiaoDuanGuid=:BiaoDuanGuid AND DanWeiGuid=:DanWeiGuid " : "SELECT QingDanNO,QingDanName,QingDanType,XiangMuTZ,Unit,Quantity,ZongHeUnitPrice,LaborUnitPrice,MaterialUnitPrice,MachineUnitPrice,OverheadUnitPrice,Profit,RiskUnitPrice,ZongHeTotalPrice,Remark,DanWeiGCNO,DanWeiGCName,DanWeiName,Gcnr,Jsgz,Zcf,Fcf,Zgr,Xh,Zgj FROM PingBiao_TB_QingDanItem WHERE  BiaoDuanGuid=@BiaoDuanGuid AND DanWeiGuid=@DanWeiGuid ";
            DbCommand cmd = database.GetSqlStringCommand(strSql);
            // A CommandTimeout of 0 removes the time limit, so a slow query blocks the caller
            // rather than failing with a timeout.
            cmd.CommandTimeout = 0;
            // These bare names must match the :name or @name placeholders in strSql, so renaming
            // only one side breaks the binding.
            database.AddInParameter(cmd, "BiaoDuanGuid", DbType.String, BiaoDuanGuid);
            database.AddInParameter(cmd, "DanWeiGuid", DbType.String, DanWeiGuid);
            // The using block closes the reader after the last row or on an exception from the
            // loop.
            using (IDataReader dr = database.ExecuteReader(cmd))
            {
                while (dr.Read())
                {
                    // The group key is read with ToString rather than the DBNull check used
                    // elsewhere. Rows with a NULL DanWeiGCNO therefore share one group under an
                    // empty string, while their model.DanWeiGCNO below stays null.
                    string item_DanWeiGCNO = dr["DanWeiGCNO"].ToString();
                    Dictionary<string, PingBiao_TB_QingDanItem> item = null;
                    // Creates each DanWeiGCNO group the first time it is seen and reuses it for
                    // later rows of that group.
                    if (array.ContainsKey(item_DanWeiGCNO))
                        item = array[item_DanWeiGCNO];
                    else
                    {
                        item = new Dictionary<string, PingBiao_TB_QingDanItem>();
                        array.Add(item_DanWeiGCNO, item);
                    }
                    // Each row becomes a new item with the same qdbase. Fields whose column is
                    // NULL keep their defaults: null for strings, 0 for QingDanType and the
                    // decimals.
                    PingBiao_TB_QingDanItem model = new PingBiao_TB_QingDanItem(this.qdbase);
                    // BiaoDuanGuid, and DanWeiGuid further down, are copied from the arguments,
                    // because the query does not select them and the WHERE clause already ties
                    // every row to them.
                    model.BiaoDuanGuid = BiaoDuanGuid;
                    if (!Convert.IsDBNull(dr["QingDanNO"]))
                    {
                        model.QingDanNO = Convert.ToString(dr["QingDanNO"]);
                    }
                    if (!Convert.IsDBNull(dr["QingDanName"]))
                    {
                        model.QingDanName = Convert.ToString(dr["QingDanName"]);
                    }
                    // Convert.ToInt32 throws on a value it cannot convert, and nothing here
                    // catches that, so the exception ends the whole load.
                    if (!Convert.IsDBNull(dr["QingDanType"]))
                    {
                        model.QingDanType = Convert.ToInt32(dr["QingDanType"]);
                    }
                    if (!Convert.IsDBNull(dr["XiangMuTZ"]))
                    {
                        model.XiangMuTZ = Convert.ToString(dr["XiangMuTZ"]);
                    }
                    if (!Convert.IsDBNull(dr["Unit"]))
                    {
                        model.Unit = Convert.ToString(dr["Unit"]);
                    }
                    // Unlike the string columns, each decimal column is read only when
                    // ComFunction.IsDBNullOrEmpty returns true for it. When it returns false, the
                    // property keeps 0. The same test guards every decimal column in both
                    // overloads.
                    if (ComFunction.IsDBNullOrEmpty(dr["Quantity"]))
                    {
                        model.Quantity = ComFunction.ToDecimalNew(dr["Quantity"], 0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["ZongHeUnitPrice"]))
                    {
                        model.ZongHeUnitPrice = ComFunction.ToDecimalNew(dr["ZongHeUnitPrice"], 0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["LaborUnitPrice"]))
                    {
                        model.LaborUnitPrice = ComFunction.ToDecimalNew(dr["LaborUnitPrice"], 0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["MaterialUnitPrice"]))
                    {
                        model.MaterialUnitPrice = ComFunction.ToDecimalNew(dr["MaterialUnitPrice"], 0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["MachineUnitPrice"]))
                    {
                        model.MachineUnitPrice = ComFunction.ToDecimalNew(dr["MachineUnitPrice"], 0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["OverheadUnitPrice"]))
                    {
                        model.OverheadUnitPrice = ComFunction.ToDecimalNew(dr["OverheadUnitPrice"], 0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["Profit"]))
                    {
                        model.Profit = ComFunction.ToDecimalNew(dr["Profit"], 0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["RiskUnitPrice"]))
                    {
                        model.RiskUnitPrice = ComFunction.ToDecimalNew(dr["RiskUnitPrice"], 0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["ZongHeTotalPrice"]))
                    {
                        model.ZongHeTotalPrice = ComFunction.ToDecimalNew(dr["ZongHeTotalPrice"], 0);
                    }
                    if (!Convert.IsDBNull(dr["Remark"]))
                    {
                        model.Remark = Convert.ToString(dr["Remark"]);
                    }
                    if (!Convert.IsDBNull(dr["DanWeiGCNO"]))
                    {
                        model.DanWeiGCNO = Convert.ToString(dr["DanWeiGCNO"]);
                    }
                    if (!Convert.IsDBNull(dr["DanWeiGCName"]))
                    {
                        model.DanWeiGCName = Convert.ToString(dr["DanWeiGCName"]);
                    }
                    model.DanWeiGuid = DanWeiGuid;
                    if (!Convert.IsDBNull(dr["DanWeiName"]))
                    {
                        model.DanWeiName = Convert.ToString(dr["DanWeiName"]);
                    }
                    if (!Convert.IsDBNull(dr["Gcnr"]))
                    {
                        model.Gcnr = Convert.ToString(dr["Gcnr"]);
                    }
                    if (!Convert.IsDBNull(dr["Jsgz"]))
                    {
                        model.Jsgz = Convert.ToString(dr["Jsgz"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["Zcf"]))
                    {
                        model.Zcf = ComFunction.ToDecimalNew(dr["Zcf"], 0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["Fcf"]))
                    {
                        model.Fcf = ComFunction.ToDecimalNew(dr["Fcf"], 0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["Zgr"]))
                    {
                        model.Zgr = ComFunction.ToDecimalNew(dr["Zgr"], 0);
                    }
                    if (!Convert.IsDBNull(dr["Xh"]))
                    {
                        model.Xh = Convert.ToString(dr["Xh"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["Zgj"]))
                    {
                        model.Zgj = ComFunction.ToDecimalNew(dr["Zgj"], 0);
                    }
                    try
                    {
                        // Dictionary.Add throws both on a key already in this DanWeiGCNO group and
                        // on a null QingDanNO, and either failure sends the row to the catch. The
                        // first row read for a QingDanNO is therefore the one kept.
                        item.Add(model.QingDanNO, model); //存在跨标段重复的清单，暂时解决
                    }
                    catch
                    {
                        // The null check stops the indexer, which would throw again on a null key,
                        // from escaping the catch and aborting the load. For a real collision it
                        // flags the entry already stored.
                        if(model.QingDanNO != null)
                            item[model.QingDanNO].Isduplicate = true;
                        // The rejected row is flagged too and kept only in col, so callers see it
                        // through GetRepeatQD and not in the returned map. Example: two Q1 rows in
                        // group GC1 leave one Q1 entry with Isduplicate true and one flagged row
                        // in col.
                        model.Isduplicate = true;
                        col.Add(model);
                    }
                }
            }
            cmd.Dispose();
            cmd = null;
            // An empty result is an empty outer map, never null.
            return array;
        }
        /// <summary>
        /// 获取标段下所有清单
        /// </summary>
        /// <param name="BiaoDuanGuid">标段Guid</param>
        /// <param name="DanWeiGCNO">单项工程编号</param>
        /// <param name="DanWeiGuid">单位工程Guid</param>
        public Dictionary<string, PingBiao_TB_QingDanItem> GetItems(string BiaoDuanGuid, string DanWeiGCNO, string DanWeiGuid)
        {
            // A flat map keyed by QingDanNO for a single DanWeiGCNO group. Collisions are handled
            // as in the grouped overload.
            Dictionary<string, PingBiao_TB_QingDanItem> array = new Dictionary<string, PingBiao_TB_QingDanItem>();
            Database database = qdbase.Db;
            // Unlike the grouped overload, this selects every column and also filters on
            // DanWeiGCNO. Each column name read below must exist in the table, or the reader's
            // indexer throws.
            string strSql = database.DbProviderFactory.ToString() == "System.Data.OracleClient.OracleClientFactory" ? "SELECT * FROM PingBiao_TB_QingDanItem WHERE  BiaoDuanGuid=:BiaoDuanGuid AND DanWeiGCNO=:DanWeiGCNO AND DanWeiGuid=:DanWeiGuid " : "SELECT * FROM PingBiao_TB_QingDanItem WHERE  BiaoDuanGuid=@BiaoDuanGuid AND DanWeiGCNO=@DanWeiGCNO AND DanWeiGuid=@DanWeiGuid ";
            DbCommand cmd = database.GetSqlStringCommand(strSql);
            cmd.CommandTimeout = 0;
            database.AddInParameter(cmd, "BiaoDuanGuid", DbType.String, BiaoDuanGuid);
            // NULL = x is never true in SQL, so rows whose DanWeiGCNO is NULL are not matched by
            // this filter, whatever value is passed.
            database.AddInParameter(cmd, "DanWeiGCNO", DbType.String, DanWeiGCNO);
            database.AddInParameter(cmd, "DanWeiGuid", DbType.String, DanWeiGuid);
            using (IDataReader dr = database.ExecuteReader(cmd))
            {
                while (dr.Read())
                {
                    PingBiao_TB_QingDanItem model = new PingBiao_TB_QingDanItem(this.qdbase);
                    // BiaoDuanGuid and DanWeiGuid are read from the row here, not copied from the
                    // arguments as in the grouped overload.
                    if(!Convert.IsDBNull(dr["BiaoDuanGuid"]))
                    {
                        model.BiaoDuanGuid = Convert.ToString(dr["BiaoDuanGuid"]);
                    }
                    if (!Convert.IsDBNull(dr["QingDanNO"]))
                    {
                        model.QingDanNO = Convert.ToString(dr["QingDanNO"]);
                    }
                    if (!Convert.IsDBNull(dr["QingDanName"]))
                    {
                        model.QingDanName = Convert.ToString(dr["QingDanName"]);
                    }
                    if (!Convert.IsDBNull(dr["QingDanType"]))
                    {
                        model.QingDanType = Convert.ToInt32(dr["QingDanType"]);
                    }
                    if (!Convert.IsDBNull(dr["XiangMuTZ"]))
                    {
                        model.XiangMuTZ = Convert.ToString(dr["XiangMuTZ"]);
                    }
                    if (!Convert.IsDBNull(dr["Unit"]))
                    {
                        model.Unit = Convert.ToString(dr["Unit"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["Quantity"]))
                    {
                        model.Quantity = ComFunction.ToDecimalNew(dr["Quantity"], 0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["ZongHeUnitPrice"]))
                    {
                        model.ZongHeUnitPrice = ComFunction.ToDecimalNew(dr["ZongHeUnitPrice"], 0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["LaborUnitPrice"]))
                    {
                        model.LaborUnitPrice = ComFunction.ToDecimalNew(dr["LaborUnitPrice"], 0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["MaterialUnitPrice"]))
                    {
                        model.MaterialUnitPrice = ComFunction.ToDecimalNew(dr["MaterialUnitPrice"], 0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["MachineUnitPrice"]))
                    {
                        model.MachineUnitPrice = ComFunction.ToDecimalNew(dr["MachineUnitPrice"], 0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["OverheadUnitPrice"]))
                    {
                        model.OverheadUnitPrice = ComFunction.ToDecimalNew(dr["OverheadUnitPrice"], 0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["Profit"]))
                    {
                        model.Profit = ComFunction.ToDecimalNew(dr["Profit"], 0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["RiskUnitPrice"]))
                    {
                        model.RiskUnitPrice = ComFunction.ToDecimalNew(dr["RiskUnitPrice"], 0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["ZongHeTotalPrice"]))
                    {
                        model.ZongHeTotalPrice = ComFunction.ToDecimalNew(dr["ZongHeTotalPrice"], 0);
                    }
                    if (!Convert.IsDBNull(dr["Remark"]))
                    {
                        model.Remark = Convert.ToString(dr["Remark"]);
                    }
                    if (!Convert.IsDBNull(dr["DanWeiGCNO"]))
                    {
                        model.DanWeiGCNO = Convert.ToString(dr["DanWeiGCNO"]);
                    }
                    if (!Convert.IsDBNull(dr["DanWeiGCName"]))
                    {
                        model.DanWeiGCName = Convert.ToString(dr["DanWeiGCName"]);
                    }
                    if (!Convert.IsDBNull(dr["DanWeiGuid"]))
                    {
                        model.DanWeiGuid = Convert.ToString(dr["DanWeiGuid"]);
                    }
                    if (!Convert.IsDBNull(dr["DanWeiName"]))
                    {
                        model.DanWeiName = Convert.ToString(dr["DanWeiName"]);
                    }
                    if (!Convert.IsDBNull(dr["Gcnr"]))
                    {
                        model.Gcnr = Convert.ToString(dr["Gcnr"]);
                    }
                    if (!Convert.IsDBNull(dr["Jsgz"]))
                    {
                        model.Jsgz = Convert.ToString(dr["Jsgz"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["Zcf"]))
                    {
                        model.Zcf = ComFunction.ToDecimalNew(dr["Zcf"], 0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["Fcf"]))
                    {
                        model.Fcf = ComFunction.ToDecimalNew(dr["Fcf"], 0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["Zgr"]))
                    {
                        model.Zgr = ComFunction.ToDecimalNew(dr["Zgr"], 0);
                    }
                    if (!Convert.IsDBNull(dr["Xh"]))
                    {
                        model.Xh = Convert.ToString(dr["Xh"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["Zgj"]))
                    {
                        model.Zgj = ComFunction.ToDecimalNew(dr["Zgj"], 0);
                    }

                    // Collisions are checked across the whole group passed in, and the first row
                    // read per QingDanNO wins. Neither query has an ORDER BY, so which row comes
                    // first follows the reader's order.
                    try
                    {
                        array.Add(model.QingDanNO, model); //存在跨标段重复的清单，暂时解决
                    }
                    catch
                    {
                        // Same guard as in the grouped overload: a null QingDanNO has no stored
                        // entry to flag.
                        if (model.QingDanNO != null)
                            array[model.QingDanNO].Isduplicate = true;
                        model.Isduplicate = true;
                        // Appends to the same col list as the grouped overload, so calling both on
                        // one instance mixes their rejected rows.
                        col.Add(model);
                    }
                }
            }
            cmd.Dispose();
            cmd = null;
            // Returns an empty map when no row matches.
            return array;
        }
        /// <summary>
        /// Returns the live col list, not a copy, so later GetItems calls and changes made by the
        /// caller both show through it. It stays empty until a GetItems call on this same instance
        /// rejects a row.
        /// </summary>
        public List<PingBiao_TB_QingDanItem> GetRepeatQD()
        {
            return col;
        }
        #endregion  Method
    }
}
