/*
 * Reads one bidder's price rows for equipment, materials, labour and other items from
 * PingBiao_TB_OtherItem for a given section, and turns each row into an instance of this class.
 * The constructor takes a QingBiaoBase whose Db both GetItems overloads query, and every item they
 * build is given that same QingBiaoBase. Both overloads select the same columns and map them the
 * same way. The two-argument overload nests the results by unit-project number and then by
 * OrderNum. The three-argument overload filters on one project number in SQL and returns a flat
 * map keyed by OrderNum. Both choose ':' or '@' placeholders depending on whether the provider
 * factory is the Oracle client factory.
 */
using System;
using System.Collections.Generic;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data;
using System.Data.Common;

namespace Alvorio.PingBiao.QingBiao.Entity 
{
	/// <summary>
	/// 实体类PingBiao_TB_OtherItem 。(属性说明自动提取数据库字段的描述信息)
	/// 招标其他人材机价格对比表
	/// </summary>
	[Serializable]
	public class PingBiao_TB_OtherItem
	{
		/// <summary>
		/// qdbase must be non-null before GetItems is called, because both overloads read qdbase.Db
		/// without checking it.
		/// </summary>
		public PingBiao_TB_OtherItem(QingBiaoBase qdbase)
		{this.qdbase = qdbase;}

		#region Model
		/// <summary>
		/// GetItems never fills BelongXiaQuCode, OperateUserName, OperateDate, Row_ID, YearFlag or
		/// RowGuid, since their columns are not in its SELECT, so loaded items keep the default
		/// values for these.
		/// </summary>
		private string _BelongXiaQuCode;
		private string _OperateUserName;
		private DateTime _OperateDate;
		private int _Row_ID;
		private string _YearFlag;
		private string _RowGuid;
		private string _BiaoDuanGuid;
		/// <summary>
		/// OrderNum is the key of each inner map that GetItems builds, so a row is kept only if its
		/// OrderNum is non-null and not already present in its group.
		/// </summary>
		private string _OrderNum;
		private string _OtherItemName;
		private string _OtherItemType;
		private decimal _TotalPrice;
		private string _Remark;
		/// <summary>
		/// In the two-argument GetItems the column behind this field is also the outer grouping
		/// key, read as text.
		/// </summary>
		private string _DanWeiGCNo;
		private string _DanWeiGCName;
		private string _DanWeiGuid;
		private string _DanWeiName;
		private string _OtherItemType_MX;
		private string _DW;
		private decimal _TotalPrice_OK;
		private string _ISValidCheckTZ;
		private string _ISBiaoDi;
		private string _GCType;
		/// <summary>
		/// Provides the Database for both GetItems overloads and is passed on unchanged to every
		/// item they create.
		/// </summary>
		private QingBiaoBase qdbase;

		/// <summary>
		/// 表示行所属的县级行政区划代码<br></br>
		///</summary>
		public string BelongXiaQuCode
		{
			set{ _BelongXiaQuCode=value;}
			get{return _BelongXiaQuCode;}
		}
		/// <summary>
		/// 表示操作员<br></br>
		///</summary>
		public string OperateUserName
		{
			set{ _OperateUserName=value;}
			get{return _OperateUserName;}
		}
		/// <summary>
		/// 表示操作时间<br></br>
		///</summary>
		public DateTime OperateDate
		{
			set{ _OperateDate=value;}
			get{return _OperateDate;}
		}
		/// <summary>
		/// 表示记录ID<br></br>
		///</summary>
		public int Row_ID
		{
			set{ _Row_ID=value;}
			get{return _Row_ID;}
		}
		/// <summary>
		/// 表示业务的年度标记<br></br>
		///</summary>
		public string YearFlag
		{
			set{ _YearFlag=value;}
			get{return _YearFlag;}
		}
		/// <summary>
		/// 表示记录唯一编号<br></br>
		///</summary>
		public string RowGuid
		{
			set{ _RowGuid=value;}
			get{return _RowGuid;}
		}
		/// <summary>
		/// 表示标段的编号<br></br>
		///</summary>
		public string BiaoDuanGuid
		{
			set{ _BiaoDuanGuid=value;}
			get{return _BiaoDuanGuid;}
		}
		/// <summary>
		/// 表示序号<br></br>
		///</summary>
		public string OrderNum
		{
			set{ _OrderNum=value;}
			get{return _OrderNum;}
		}
		/// <summary>
		/// 表示名称<br></br>
		///</summary>
		public string OtherItemName
		{
			set{ _OtherItemName=value;}
			get{return _OtherItemName;}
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
			set{ _OtherItemType=value;}
			get{return _OtherItemType;}
		}
		/// <summary>
		/// 表示总价<br></br>
		///</summary>
		public decimal TotalPrice
		{
			set{ _TotalPrice=value;}
			get{return _TotalPrice;}
		}
		/// <summary>
		/// 表示备注<br></br>
		///</summary>
		public string Remark
		{
			set{ _Remark=value;}
			get{return _Remark;}
		}
		/// <summary>
		/// 表示招标时的单位工程编号.<br></br>
		///</summary>
		public string DanWeiGCNo
		{
			set{ _DanWeiGCNo=value;}
			get{return _DanWeiGCNo;}
		}
		/// <summary>
		/// 表示投标时的单位工程名称.<br></br>
		///</summary>
		public string DanWeiGCName
		{
			set{ _DanWeiGCName=value;}
			get{return _DanWeiGCName;}
		}
		/// <summary>
		/// 表示投标单位的唯一标识<br></br>
		///</summary>
		public string DanWeiGuid
		{
			set{ _DanWeiGuid=value;}
			get{return _DanWeiGuid;}
		}
		/// <summary>
		/// 表示投标单位名称<br></br>
		///</summary>
		public string DanWeiName
		{
			set{ _DanWeiName=value;}
			get{return _DanWeiName;}
		}
		/// <summary>
		/// 表示35,36,37,38,升级版的类别<br></br>
		///</summary>
		public string OtherItemType_MX
		{
			set{ _OtherItemType_MX=value;}
			get{return _OtherItemType_MX;}
		}
		/// <summary>
		/// 表示单位<br></br>
		///</summary>
		public string DW
		{
			set{ _DW=value;}
			get{return _DW;}
		}
		/// <summary>
		/// 表示最终总价<br></br>
		///</summary>
		public decimal TotalPrice_OK
		{
			set{ _TotalPrice_OK=value;}
			get{return _TotalPrice_OK;}
		}
		/// <summary>
		/// 表示投标或者招标上传的数据是否合法
		/// 0-否
		/// 1-是<br></br>
		///</summary>
		public string ISValidCheckTZ
		{
			set{ _ISValidCheckTZ=value;}
			get{return _ISValidCheckTZ;}
		}
		/// <summary>
		/// 表示是否有中标标识
		/// 0-无中标标识
		/// 1-有中标标识<br></br>
		///</summary>
		public string ISBiaoDi
		{
			set{ _ISBiaoDi=value;}
			get{return _ISBiaoDi;}
		}
		/// <summary>
		/// 表示单位工程类型<br></br>
		///</summary>
		public string GCType
		{
			set{ _GCType=value;}
			get{return _GCType;}
		}
		#endregion Model

        /// <summary>
        /// 取出投标方提交的工程之外的人材机数据
        /// </summary>
        /// <param name="BiaoDuanGuid"></param>
        /// <param name="DanWeiGuid"></param>
        /// <returns></returns>
        public Dictionary<string, Dictionary<string, PingBiao_TB_OtherItem>> GetItems(string BiaoDuanGuid, string DanWeiGuid)
        {
            // The outer key is the unit-project number and the inner key is OrderNum. When no rows
            // match, an empty outer map is returned, not null.
            Dictionary<string, Dictionary<string, PingBiao_TB_OtherItem>> gcItemDic =
                new Dictionary<string, Dictionary<string, PingBiao_TB_OtherItem>>();
          
            Database db = qdbase.Db;

            // The provider is detected by comparing the factory's type name as text. Any provider
            // other than the Oracle client, SQL Server and OLE DB included, gets '@' placeholders.
            string strSql = (db.DbProviderFactory.ToString() != "System.Data.OracleClient.OracleClientFactory")
                ? "SELECT OrderNum,OtherItemName,OtherItemType,TotalPrice,Remark,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,OtherItemType_MX,DW,TotalPrice_OK,ISValidCheckTZ,ISBiaoDi,GCType FROM PingBiao_TB_OtherItem WHERE  BiaoDuanGuid=@BiaoDuanGuid AND DanWeiGuid=@DanWeiGuid "
                : "SELECT OrderNum,OtherItemName,OtherItemType,TotalPrice,Remark,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,OtherItemType_MX,DW,TotalPrice_OK,ISValidCheckTZ,ISBiaoDi,GCType FROM PingBiao_TB_OtherItem WHERE  BiaoDuanGuid=:BiaoDuanGuid AND DanWeiGuid=:DanWeiGuid ";
            
            DbCommand dbcmd = db.GetSqlStringCommand(strSql);

            // A CommandTimeout of 0 means ADO.NET waits without limit, so a slow query blocks the
            // caller instead of timing out.
            dbcmd.CommandTimeout = 0;

           db.AddInParameter(dbcmd, "BiaoDuanGuid", DbType.String,BiaoDuanGuid);
           db.AddInParameter(dbcmd, "DanWeiGuid", DbType.String, DanWeiGuid);

            // The using block closes the reader before the command is disposed further down.
            using (IDataReader reader = db.ExecuteReader(dbcmd))
            {
                while (reader.Read())
                {
                    // For a null column DBNull.ToString() yields an empty string, so rows without
                    // a project number are grouped under the key "" instead of causing an error.
                    string dwGcNo = reader["DanWeiGCNO"].ToString();
                    Dictionary<string, PingBiao_TB_OtherItem> gcDic = null;
                    // The first row seen for a project number creates that number's inner map, and
                    // later rows reuse it. For example, rows numbered 01, 01, 02 give two outer
                    // entries holding two items and one item.
                    if (gcItemDic.ContainsKey(dwGcNo)) gcDic = gcItemDic[dwGcNo];
                    else
                    {
                        gcDic = new Dictionary<string, PingBiao_TB_OtherItem>();
                        gcItemDic.Add(dwGcNo, gcDic);
                    }

                
                    // Each row becomes a new entity that shares qdbase. BiaoDuanGuid is copied
                    // from the argument because that column is not selected.
                    PingBiao_TB_OtherItem temp = new PingBiao_TB_OtherItem(qdbase);
                    temp.BiaoDuanGuid = BiaoDuanGuid;
                    // Each column is copied only when it is not DBNull, so a null column leaves
                    // its string property null.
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
                    // Unlike the grouping key read above, a DBNull project number leaves this
                    // property null rather than "".
                    if (!Convert.IsDBNull(reader["DanWeiGCNo"]))
                    {
                        temp.DanWeiGCNo = Convert.ToString(reader["DanWeiGCNo"]);
                    }
                    if (!Convert.IsDBNull(reader["DanWeiGCName"]))
                    {
                        temp.DanWeiGCName = Convert.ToString(reader["DanWeiGCName"]);
                    }
                    if (!Convert.IsDBNull(reader["OtherItemType_MX"]))
                    {
                        temp.OtherItemType_MX = Convert.ToString(reader["OtherItemType_MX"]);
                    }
                    if (!Convert.IsDBNull(reader["DW"]))
                    {
                        temp.DW = Convert.ToString(reader["DW"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(reader["TotalPrice_OK"]))
                    {
                        temp.TotalPrice_OK = ComFunction.ToDecimalNew(reader["TotalPrice_OK"], decimal.Zero);
                    }
                    if (!Convert.IsDBNull(reader["ISValidCheckTZ"]))
                    {
                        temp.ISValidCheckTZ = Convert.ToString(reader["ISValidCheckTZ"]);
                    }
                    if (!Convert.IsDBNull(reader["ISBiaoDi"]))
                    {
                        temp.ISBiaoDi = Convert.ToString(reader["ISBiaoDi"]);
                    }
                    if(!Convert.IsDBNull(reader["GCType"]))
                    {
                        temp.GCType = Convert.ToString(reader["GCType"]);
                    }
                    // Add throws on an OrderNum already present in this group, and on a null
                    // OrderNum. The empty catch drops such a row, so the first row read for each
                    // OrderNum is the one kept. For example, two rows with OrderNum 3 under
                    // project 01 leave only the first in the result.
                    try
                    {
                        gcDic.Add(temp.OrderNum, temp);
                    }
                    catch
                    { }
                }
            }

            dbcmd.Dispose(); dbcmd = null;

            return gcItemDic;
        }


        /// <summary>
        /// 取出投标方提交的工程之外的人材机数据
        /// </summary>
        /// <param name="BiaoDuanGuid"></param>
        /// <param name="DanWeiGuid"></param>
        /// <returns></returns>
        public Dictionary<string, PingBiao_TB_OtherItem> GetItems(string BiaoDuanGuid, string DanWeiGCNO,string DanWeiGuid)
        {
            // The map is flat and keyed by OrderNum, because the project number is already fixed
            // by the DanWeiGCNO condition in the WHERE clause.
            Dictionary<string, PingBiao_TB_OtherItem> gcItemDic =
                new Dictionary<string, PingBiao_TB_OtherItem>();

            Database db = qdbase.Db;

            // This uses the same Oracle-or-'@' placeholder choice as the grouped overload, plus a
            // filter on DanWeiGCNO.
            string strSql = (db.DbProviderFactory.ToString() != "System.Data.OracleClient.OracleClientFactory")
                ? "SELECT OrderNum,OtherItemName,OtherItemType,TotalPrice,Remark,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,OtherItemType_MX,DW,TotalPrice_OK,ISValidCheckTZ,ISBiaoDi,GCType FROM PingBiao_TB_OtherItem WHERE  BiaoDuanGuid=@BiaoDuanGuid AND DanWeiGuid=@DanWeiGuid AND DanWeiGCNO=@DanWeiGCNO"
                : "SELECT OrderNum,OtherItemName,OtherItemType,TotalPrice,Remark,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,OtherItemType_MX,DW,TotalPrice_OK,ISValidCheckTZ,ISBiaoDi,GCType FROM PingBiao_TB_OtherItem WHERE  BiaoDuanGuid=:BiaoDuanGuid AND DanWeiGuid=:DanWeiGuid AND DanWeiGCNO=:DanWeiGCNO";

            DbCommand dbcmd = db.GetSqlStringCommand(strSql);

            dbcmd.CommandTimeout = 0;

            db.AddInParameter(dbcmd, "BiaoDuanGuid", DbType.String, BiaoDuanGuid);
            db.AddInParameter(dbcmd, "DanWeiGCNO", DbType.String, DanWeiGCNO);
            db.AddInParameter(dbcmd, "DanWeiGuid", DbType.String, DanWeiGuid);

            // Rows are streamed through the reader, and the using block closes it before the
            // command is disposed.
            using (IDataReader reader = db.ExecuteReader(dbcmd))
            {
                while (reader.Read())
                {
                    // Each row is mapped field by field exactly as in the grouped overload, and
                    // BiaoDuanGuid again comes from the argument.
                    PingBiao_TB_OtherItem temp = new PingBiao_TB_OtherItem(qdbase);
                    temp.BiaoDuanGuid = BiaoDuanGuid;
                    if (!Convert.IsDBNull(reader["OrderNum"]))
                    {
                        // A null OrderNum leaves this property null, and the Add below then
                        // throws, so that row is not returned.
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
                    if (!Convert.IsDBNull(reader["DanWeiGCNo"]))
                    {
                        temp.DanWeiGCNo = Convert.ToString(reader["DanWeiGCNo"]);
                    }
                    if (!Convert.IsDBNull(reader["DanWeiGCName"]))
                    {
                        temp.DanWeiGCName = Convert.ToString(reader["DanWeiGCName"]);
                    }
                    if (!Convert.IsDBNull(reader["OtherItemType_MX"]))
                    {
                        temp.OtherItemType_MX = Convert.ToString(reader["OtherItemType_MX"]);
                    }
                    if (!Convert.IsDBNull(reader["DW"]))
                    {
                        temp.DW = Convert.ToString(reader["DW"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(reader["TotalPrice_OK"]))
                    {
                        temp.TotalPrice_OK = ComFunction.ToDecimalNew(reader["TotalPrice_OK"], decimal.Zero);
                    }
                    if (!Convert.IsDBNull(reader["ISValidCheckTZ"]))
                    {
                        temp.ISValidCheckTZ = Convert.ToString(reader["ISValidCheckTZ"]);
                    }
                    if (!Convert.IsDBNull(reader["ISBiaoDi"]))
                    {
                        temp.ISBiaoDi = Convert.ToString(reader["ISBiaoDi"]);
                    }
                    if (!Convert.IsDBNull(reader["GCType"]))
                    {
                        temp.GCType = Convert.ToString(reader["GCType"]);
                    }
                    // Duplicate or null OrderNum rows are dropped silently, as in the grouped
                    // overload, so the first row read for each OrderNum wins.
                    try
                    {
                        gcItemDic.Add(temp.OrderNum, temp);
                    }
                    catch
                    { }
                }
            }

            dbcmd.Dispose(); dbcmd = null;

            // When no rows match the three filters, the returned map is empty, not null.
            return gcItemDic;
        }
    }
}
