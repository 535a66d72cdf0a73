/*
 * Maps rows of the PingBiao_ZB_QingDanItem table to in-memory items and reads them back for one
 * BiaoDuanGuid. Each instance holds a QingBiaoBase whose Db property supplies the Enterprise
 * Library Database, and the query methods pass that same base to every item they build. Both
 * GetItems overloads choose SQL text by comparing the provider factory's type name, bind the
 * filter values as parameters, then copy column values into new items keyed by QingDanNO. The
 * one-argument overload streams a data reader and groups items by DANWEIGCNO into nested
 * dictionaries. The two-argument overload fills a DataTable for a single DANWEIGCNO and returns a
 * flat dictionary.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
 
 namespace Alvorio.PingBiao.QingBiao.Entity {
// PingBiao_ZB_QingDanItem
    [Serializable]
    public class PingBiao_ZB_QingDanItem {
        
        
          #region 属性
  
              /// <summary>
              /// Backing fields for the public properties below; a string field stays null when the
              /// query methods find its column DBNull, because they skip the assignment rather than
              /// store an empty string.
              /// </summary>
              private string _BelongXiaQuCode;
              private string _OperateUserName;
              private DateTime _OperateDate;
              private int _Row_ID;
              private string _YearFlag;
              private string _RowGuid;
              private string _BiaoDuanGuid;
              private string _QingDanNO;
              ///<summary>
              /// 清单将项目名称
              ///</summary>
              private string _QingDanName;
              ///<summary>
              /// 清单列项目特征
              ///</summary>
              private string _XiangMuTZ;
              ///<summary>
              /// 单位
              ///</summary>
              private string _Unit;
              ///<summary>
              /// 工程量
              ///</summary>
              private decimal _Quantity;
              ///<summary>
              /// 综合单价
              ///</summary>
              private decimal _ZongheUnitPrice;
              ///<summary>
              /// 合价
              ///</summary>
              private decimal _ZongheTotalPrice;
              ///<summary>
              /// 备注
              ///</summary>
              private string _Remark;
              ///<summary>
              ///清单类型，LVL1,LVL2,LVL3
              ///</summary>
              private string _QingDanType;
              ///<summary>
              /// 所属单位工程
              ///</summary>
              private string _DANWEIGCNO;
              ///<summary>
              /// 所属单位工程
              ///</summary>
              private string _DanWeiGCName;
              /// <summary>
              /// Held as a string even though the fallback (SQL Server style) query in the grouping
              /// overload wraps it in ISNULL(Zgj,0), so a null column there arrives as the number 0
              /// and is stored as "0".
              /// </summary>
              private string _Zgj;
  
              #endregion

        /// <summary>
        /// Source of the Database used by both GetItems overloads; a null passed to the constructor
        /// is not rejected and only fails when a query method reads qbBase.Db.
        /// </summary>
        private QingBiaoBase qbBase;

        /// <summary>
        /// Items created by GetItems receive this same base object, so they can run queries against
        /// the same database.
        /// </summary>
        public PingBiao_ZB_QingDanItem(QingBiaoBase qbBase) {
            this.qbBase = qbBase;
        }
          #region 属性

          public string BelongXiaQuCode
          {
              get { return _BelongXiaQuCode; }
              set { _BelongXiaQuCode = value; }
          }

          public string OperateUserName
          {
              get { return _OperateUserName; }
              set { _OperateUserName = value; }
          }

          public DateTime OperateDate
          {
              get { return _OperateDate; }
              set { _OperateDate = value; }
          }

          public int Row_ID
          {
              get { return _Row_ID; }
              set { _Row_ID = value; }
          }

          public string YearFlag
          {
              get { return _YearFlag; }
              set { _YearFlag = value; }
          }

          public string RowGuid
          {
              get { return _RowGuid; }
              set { _RowGuid = value; }
          }

          public string BiaoDuanGuid
          {
              get { return _BiaoDuanGuid; }
              set { _BiaoDuanGuid = value; }
          }

          public string QingDanNO
          {
              get { return _QingDanNO; }
              set { _QingDanNO = value; }
          }

          ///<summary>
          /// 清单将项目名称
          ///</summary>
          public string QingDanName
          {
              get { return _QingDanName; }
              set { _QingDanName = value; }
          }

          ///<summary>
          /// 清单列项目特征
          ///</summary>
          public string XiangMuTZ
          {
              get { return _XiangMuTZ; }
              set { _XiangMuTZ = value; }
          }

          ///<summary>
          /// 单位
          ///</summary>
          public string Unit
          {
              get { return _Unit; }
              set { _Unit = value; }
          }

          ///<summary>
          /// 工程量
          ///</summary>
          public decimal Quantity
          {
              get { return _Quantity; }
              set { _Quantity = value; }
          }

          ///<summary>
          /// 综合单价
          ///</summary>
          public decimal ZongheUnitPrice
          {
              get { return _ZongheUnitPrice; }
              set { _ZongheUnitPrice = value; }
          }

          ///<summary>
          /// 合价
          ///</summary>
          public decimal ZongheTotalPrice
          {
              get { return _ZongheTotalPrice; }
              set { _ZongheTotalPrice = value; }
          }

          ///<summary>
          /// 备注
          ///</summary>
          public string Remark
          {
              get { return _Remark; }
              set { _Remark = value; }
          }

          ///<summary>
          ///清单类型，LVL1,LVL2,LVL3
          ///</summary>
          public string QingDanType
          {
              get { return _QingDanType; }
              set { _QingDanType = value; }
          }

          ///<summary>
          /// 所属单位工程
          ///</summary>
          public string DANWEIGCNO
          {
              get { return _DANWEIGCNO; }
              set { _DANWEIGCNO = value; }
          }

          ///<summary>
          /// 所属单位工程
          ///</summary>
          public string DanWeiGCName
          {
              get { return _DanWeiGCName; }
              set { _DanWeiGCName = value; }
          }

          public string Zgj
          {
              get { return _Zgj; }
              set { _Zgj = value; }
          }

          #endregion

        /// <summary>
        /// Returns every item of one BiaoDuanGuid, grouped first by DANWEIGCNO and then keyed by
        /// QingDanNO, e.g. rows (A,001),(A,002),(B,001) give {A:{001,002}, B:{001}}; an empty
        /// result set yields an empty outer dictionary.
        /// </summary>
        public Dictionary<string,Dictionary<string,PingBiao_ZB_QingDanItem>> GetItems(string BiaoDuanGuid) {
             Dictionary<string, Dictionary<string, PingBiao_ZB_QingDanItem>> items = new Dictionary<string, Dictionary<string, PingBiao_ZB_QingDanItem>>();
             Database db = qbBase.Db;
			 string sqlstring = "";
             // The provider is detected from the factory's ToString text: Oracle needs the :name
             // parameter form, OleDb and SQLite use @name with plain Zgj, and any other provider
             // gets ISNULL(Zgj,0).
             if (db.DbProviderFactory.ToString() == "System.Data.OracleClient.OracleClientFactory")
                sqlstring = @"SELECT QingDanNO,QingDanName,XiangMuTZ,Unit,Quantity,ZongheUnitPrice,ZongheTotalPrice,Remark,QingDanType,DANWEIGCNO,DanWeiGCName,Zgj FROM PingBiao_ZB_QingDanItem WHERE  BiaoDuanGuid=:BiaoDuanGuid";
             else if (db.DbProviderFactory.ToString() == "System.Data.OleDb.OleDbFactory")
                sqlstring = @"SELECT QingDanNO,QingDanName,XiangMuTZ,Unit,Quantity,ZongheUnitPrice,ZongheTotalPrice,Remark,QingDanType,DANWEIGCNO,DanWeiGCName,Zgj as Zgj FROM PingBiao_ZB_QingDanItem WHERE  BiaoDuanGuid=@BiaoDuanGuid";
             else if (db.DbProviderFactory.ToString() == "System.Data.SQLite.SQLiteFactory")
                sqlstring = @"SELECT QingDanNO,QingDanName,XiangMuTZ,Unit,Quantity,ZongheUnitPrice,ZongheTotalPrice,Remark,QingDanType,DANWEIGCNO,DanWeiGCName,Zgj as Zgj FROM PingBiao_ZB_QingDanItem WHERE  BiaoDuanGuid=@BiaoDuanGuid";
             else
                sqlstring = @"SELECT QingDanNO,QingDanName,XiangMuTZ,Unit,Quantity,ZongheUnitPrice,ZongheTotalPrice,Remark,QingDanType,DANWEIGCNO,DanWeiGCName,ISNULL(Zgj,0) as Zgj FROM PingBiao_ZB_QingDanItem WHERE  BiaoDuanGuid=@BiaoDuanGuid";
			DbCommand cmd = db.GetSqlStringCommand(sqlstring);
			// A timeout of 0 lets the query run without a time limit, so large tenders are not cut
			// off by the provider's default timeout.
			cmd.CommandTimeout = 0;
			// The value is sent as a parameter rather than spliced into the SQL text, so quotes in
			// BiaoDuanGuid cannot change the statement.
			db.AddInParameter(cmd, "BiaoDuanGuid", DbType.String, BiaoDuanGuid);
			// The using block closes the reader before the command is disposed below, which is the
			// order ADO.NET expects.
			using (IDataReader reader = db.ExecuteReader(cmd))
			{
				while (reader.Read())
				{
                    // A DBNull unit-project number becomes "" through ToString, so rows without
                    // DANWEIGCNO are grouped under the empty-string key instead of failing.
                    string dwgcno = reader["DANWEIGCNO"].ToString();
                    Dictionary<string,PingBiao_ZB_QingDanItem> childItems=null;
                    // Find-or-create the inner dictionary so each distinct DANWEIGCNO gets exactly
                    // one group, created on its first row.
                    if (items.ContainsKey(dwgcno))
                        childItems = items[dwgcno];
                    else
                    {
                        childItems = new Dictionary<string, PingBiao_ZB_QingDanItem>();
                        items.Add(dwgcno, childItems);
                    }
					PingBiao_ZB_QingDanItem item = new PingBiao_ZB_QingDanItem(qbBase);
					// Taken from the argument because this query does not select the BiaoDuanGuid
					// column.
					item.BiaoDuanGuid = BiaoDuanGuid;
				// Each text column is copied only when it is not DBNull; otherwise the property
				// keeps its null default.
				if (!Convert.IsDBNull(reader["QingDanNO"]))
				{
					item.QingDanNO = Convert.ToString(reader["QingDanNO"]);
				}
				if (!Convert.IsDBNull(reader["QingDanName"]))
				{
					item.QingDanName = Convert.ToString(reader["QingDanName"]);
				}
				if (!Convert.IsDBNull(reader["XiangMuTZ"]))
				{
					item.XiangMuTZ = Convert.ToString(reader["XiangMuTZ"]);
				}
				if (!Convert.IsDBNull(reader["Unit"]))
				{
					item.Unit = Convert.ToString(reader["Unit"]);
				}
				if (ComFunction.IsDBNullOrEmpty(reader["Quantity"]))
				{
					item.Quantity = ComFunction.ToDecimalNew(reader["Quantity"],0);
				}
				if (ComFunction.IsDBNullOrEmpty(reader["ZongheUnitPrice"]))
				{
					item.ZongheUnitPrice = ComFunction.ToDecimalNew(reader["ZongheUnitPrice"],0);
				}
				if (ComFunction.IsDBNullOrEmpty(reader["ZongheTotalPrice"]))
				{
					item.ZongheTotalPrice = ComFunction.ToDecimalNew(reader["ZongheTotalPrice"],0);
				}
				if (!Convert.IsDBNull(reader["Remark"]))
				{
					item.Remark = Convert.ToString(reader["Remark"]);
				}
				if (!Convert.IsDBNull(reader["QingDanType"]))
				{
					item.QingDanType = Convert.ToString(reader["QingDanType"]);
				}
				if (!Convert.IsDBNull(reader["DANWEIGCNO"]))
				{
					item.DANWEIGCNO = Convert.ToString(reader["DANWEIGCNO"]);
				}
				if (!Convert.IsDBNull(reader["DanWeiGCName"]))
				{
					item.DanWeiGCName = Convert.ToString(reader["DanWeiGCName"]);
				}
				if (!Convert.IsDBNull(reader["Zgj"]))
				{
					item.Zgj = Convert.ToString(reader["Zgj"]);
				}
                    // A second row with the same QingDanNO in the same group, or a null QingDanNO,
                    // makes Add throw; the exception is swallowed, so the first row stays and the
                    // later row is dropped silently.
                    try
                    {
                        childItems.Add(item.QingDanNO, item);
                    }
                    catch { }
				}
			}
			// Releases the command once the reader is closed; clearing the local has no further
			// effect since it goes out of scope on return.
			cmd.Dispose();
			cmd = null;
			return items;
		}

        /// <summary>
        /// Returns the items of one BiaoDuanGuid restricted to one DANWEIGCNO, keyed by QingDanNO,
        /// without the outer grouping level; no match yields an empty dictionary.
        /// </summary>
        public Dictionary<string, PingBiao_ZB_QingDanItem> GetItems(string BiaoDuanGuid,string DANWEIGCNO)
        {
            Dictionary<string, PingBiao_ZB_QingDanItem> items = new Dictionary<string, PingBiao_ZB_QingDanItem>();
            Database db = qbBase.Db;
            string sqlstring = "";
            // Same provider detection as the grouping overload, with both filters bound by name;
            // SQLite uses IFNULL where the fallback uses ISNULL, and Zgj is never copied into
            // items here, so their Zgj stays null.
            if (db.DbProviderFactory.ToString() == "System.Data.OracleClient.OracleClientFactory")
                sqlstring = @"SELECT BiaoDuanGuid,QingDanNO,QingDanName,XiangMuTZ,Unit,Quantity,ZongheUnitPrice,ZongheTotalPrice,Remark,QingDanType,DANWEIGCNO,DanWeiGCName FROM PingBiao_ZB_QingDanItem WHERE  BiaoDuanGuid=:BiaoDuanGuid  AND DANWEIGCNO=:DANWEIGCNO";
            else if (db.DbProviderFactory.ToString() == "System.Data.OleDb.OleDbFactory")
                sqlstring = @"SELECT BiaoDuanGuid,QingDanNO,QingDanName,XiangMuTZ,Unit,Quantity,ZongheUnitPrice,ZongheTotalPrice,Remark,QingDanType,DANWEIGCNO,DanWeiGCName,Zgj as Zgj FROM PingBiao_ZB_QingDanItem WHERE  BiaoDuanGuid=@BiaoDuanGuid  AND DANWEIGCNO=@DANWEIGCNO";
            else if (db.DbProviderFactory.ToString() == "System.Data.SQLite.SQLiteFactory")
                sqlstring = @"SELECT BiaoDuanGuid,QingDanNO,QingDanName,XiangMuTZ,Unit,Quantity,ZongheUnitPrice,ZongheTotalPrice,Remark,QingDanType,DANWEIGCNO,DanWeiGCName,IFNULL(Zgj,0) as Zgj FROM PingBiao_ZB_QingDanItem WHERE  BiaoDuanGuid=@BiaoDuanGuid  AND DANWEIGCNO=@DANWEIGCNO";
            else
                sqlstring = @"SELECT BiaoDuanGuid,QingDanNO,QingDanName,XiangMuTZ,Unit,Quantity,ZongheUnitPrice,ZongheTotalPrice,Remark,QingDanType,DANWEIGCNO,DanWeiGCName,ISNULL(Zgj,0) as Zgj FROM PingBiao_ZB_QingDanItem WHERE  BiaoDuanGuid=@BiaoDuanGuid  AND DANWEIGCNO=@DANWEIGCNO";
            DbCommand cmd = db.GetSqlStringCommand(sqlstring);            
            cmd.CommandTimeout = 0;
            db.AddInParameter(cmd, "BiaoDuanGuid", DbType.String, BiaoDuanGuid);
            db.AddInParameter(cmd, "DANWEIGCNO", DbType.String, DANWEIGCNO);                        
            // The whole result is buffered into a DataTable before the loop, so no reader stays
            // open while items are built; the loop variable is a DataRow despite its name.
            System.Data.DataTable dt=db.ExecuteDataView(cmd).Table;
            foreach (DataRow reader in dt.Rows)
            {
                    PingBiao_ZB_QingDanItem item = new PingBiao_ZB_QingDanItem(qbBase);
                    // Unlike the grouping overload, BiaoDuanGuid comes from the selected column,
                    // so it keeps the stored value rather than the argument.
                    if (!Convert.IsDBNull(reader["BiaoDuanGuid"]))
                    {
                        item.BiaoDuanGuid = Convert.ToString(reader["BiaoDuanGuid"]);
                    }
                    if (!Convert.IsDBNull(reader["QingDanNO"]))
                    {
                        item.QingDanNO = Convert.ToString(reader["QingDanNO"]);
                    }
                    if (!Convert.IsDBNull(reader["QingDanName"]))
                    {
                        item.QingDanName = Convert.ToString(reader["QingDanName"]);
                    }
                    if (!Convert.IsDBNull(reader["XiangMuTZ"]))
                    {
                        item.XiangMuTZ = Convert.ToString(reader["XiangMuTZ"]);
                    }
                    if (!Convert.IsDBNull(reader["Unit"]))
                    {
                        item.Unit = Convert.ToString(reader["Unit"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(reader["Quantity"]))
                    {
                        item.Quantity = ComFunction.ToDecimalNew(reader["Quantity"], 0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(reader["ZongheUnitPrice"]))
                    {
                        item.ZongheUnitPrice = ComFunction.ToDecimalNew(reader["ZongheUnitPrice"], 0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(reader["ZongheTotalPrice"]))
                    {
                        item.ZongheTotalPrice = ComFunction.ToDecimalNew(reader["ZongheTotalPrice"], 0);
                    }
                    if (!Convert.IsDBNull(reader["Remark"]))
                    {
                        item.Remark = Convert.ToString(reader["Remark"]);
                    }
                    if (!Convert.IsDBNull(reader["QingDanType"]))
                    {
                        item.QingDanType = Convert.ToString(reader["QingDanType"]);
                    }
                    if (!Convert.IsDBNull(reader["DANWEIGCNO"]))
                    {
                        item.DANWEIGCNO = Convert.ToString(reader["DANWEIGCNO"]);
                    }
                    if (!Convert.IsDBNull(reader["DanWeiGCName"]))
                    {
                        item.DanWeiGCName = Convert.ToString(reader["DanWeiGCName"]);
                    }
                    // Duplicate or null QingDanNO values are dropped the same way as in the
                    // grouping overload: the first row with a given number wins.
                    try
                    {
                        items.Add(item.QingDanNO, item);
                    }
                    catch { }
            }
            // Only the command needs disposing here, since the DataTable was fully filled before
            // the loop.
            cmd.Dispose();
            cmd = null;
            return items;
        }
	}
}
