/*
 * Maps rows of table PingBiao_ZB_MeasureItem onto entities and loads them for a bid section
 * (BiaoDuanGuid). The queries go through the Enterprise Library Database held by the QingBiaoBase
 * passed to the constructor. Every entity built from a row receives that same QingBiaoBase, so it
 * can run further queries itself. One GetItems overload filters by a unit project number and
 * returns rows keyed by OrderNum; the other reads the whole section and nests rows first by
 * DanWeiGcNO, then by OrderNum. Both pick the parameter prefix from the provider factory name,
 * read once with a forward-only reader and keep the first row read for each key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;

namespace Alvorio.PingBiao.QingBiao.Entity
{
   [Serializable]
   public class PingBiao_ZB_MeasureItem
    {

       #region 构造函数
       /// <summary>
       /// Source of the Database used by both GetItems overloads. It is handed unchanged to every
       /// entity they create. If it is null, GetItems fails as soon as it reads qbBase.Db.
       /// </summary>
       private QingBiaoBase qbBase;
       public PingBiao_ZB_MeasureItem(QingBiaoBase qbBase)
       {
           this.qbBase = qbBase;
       }
       #endregion

       #region Model
       /// <summary>
       /// Backing fields for the properties below. GetItems here never fills BelongXiaQuCode,
       /// OperateUserName, OperateDate, Row_ID, YearFlag or RowGuid, so loaded entities keep null,
       /// DateTime.MinValue or 0 in them.
       /// </summary>
       private string _BelongXiaQuCode;
       private string _OperateUserName;
       private DateTime _OperateDate;
       private int _Row_ID;
       private string _YearFlag;
       private string _RowGuid;
       private string _BiaoDuanGuid;
       private string _OrderNum;
       private string _MeasureItemType;
       private string _MeasureItemName;
       private string _Unit;
       private decimal _Quantity;
       private string _DanWeiGcNO;
       private string _DanWeiGCName;
       private string _MeasureItemID;
       private string _Xmtz;
       private string _GCType;
       /// <summary>
       /// 行政区划代码
       /// </summary>
       public string BelongXiaQuCode
       {
           set { _BelongXiaQuCode = value; }
           get { return _BelongXiaQuCode; }
       }
       /// <summary>
       /// 操作人名
       /// </summary>
       public string OperateUserName
       {
           set { _OperateUserName = value; }
           get { return _OperateUserName; }
       }
       /// <summary>
       /// 操作时间
       /// </summary>
       public DateTime OperateDate
       {
           set { _OperateDate = value; }
           get { return _OperateDate; }
       }
       /// <summary>
       /// Row_ID
       /// </summary>
       public int Row_ID
       {
           set { _Row_ID = value; }
           get { return _Row_ID; }
       }
       /// <summary>
       /// 年份标识
       /// </summary>
       public string YearFlag
       {
           set { _YearFlag = value; }
           get { return _YearFlag; }
       }
       /// <summary>
       /// 唯一编码
       /// </summary>
       public string RowGuid
       {
           set { _RowGuid = value; }
           get { return _RowGuid; }
       }
       /// <summary>
       /// 标段唯一编码
       /// </summary>
       public string BiaoDuanGuid
       {
           set { _BiaoDuanGuid = value; }
           get { return _BiaoDuanGuid; }
       }
       /// <summary>
       /// 序号
       /// </summary>
       public string OrderNum
       {
           set { _OrderNum = value; }
           get { return _OrderNum; }
       }
       /// <summary>
       /// 细目类型
       /// </summary>
       public string MeasureItemType
       {
           set { _MeasureItemType = value; }
           get { return _MeasureItemType; }
       }
       /// <summary>
       /// 细目名称
       /// </summary>
       public string MeasureItemName
       {
           set { _MeasureItemName = value; }
           get { return _MeasureItemName; }
       }
       /// <summary>
       /// 计量单位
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
       /// 单位工程编号
       /// </summary>
       public string DanWeiGcNO
       {
           set { _DanWeiGcNO = value; }
           get { return _DanWeiGcNO; }
       }
       /// <summary>
       /// 单位工程名称
       /// </summary>
       public string DanWeiGCName
       {
           set { _DanWeiGCName = value; }
           get { return _DanWeiGCName; }
       }
       /// <summary>
       /// 细目编号
       /// </summary>
       public string MeasureItemID
       {
           set { _MeasureItemID = value; }
           get { return _MeasureItemID; }
       }
       /// <summary>
       /// 消耗量定额编号
       /// </summary>
       public string Xmtz
       {
           set { _Xmtz = value; }
           get { return _Xmtz; }
       }
       /// <summary>
       /// 归属
       /// </summary>
       public string GCType
       {
           set { _GCType = value; }
           get { return _GCType; }
       }

       #endregion Model
       /// <summary>
       /// 根据标段guid和项目ID（单位工程ID）获取细目
       /// </summary>
       /// <returns></returns>
       public Dictionary<string, PingBiao_ZB_MeasureItem> GetItems(string BiaoDuanGuid, string DANWEIGCNO)
       {
           // The result is keyed by OrderNum. When no row matches, an empty dictionary is
           // returned, not null.
           Dictionary<string, PingBiao_ZB_MeasureItem> dict = new Dictionary<string, PingBiao_ZB_MeasureItem>();

           Database db = qbBase.Db;
           string sql = "";

           // DbProviderFactory.ToString() yields the factory's type name. The
           // System.Data.OracleClient provider gets ':' placeholders; every other provider gets
           // the '@' form of the same query. The last condition drops rows whose MeasureItemType
           // is '0'. The 'is null' part is needed because NULL<>'0' is not true in SQL, so rows
           // with no type would otherwise be dropped too.
           if(db.DbProviderFactory.ToString()=="System.Data.OracleClient.OracleClientFactory")

                sql = "SELECT * FROM PingBiao_ZB_MeasureItem WHERE  BiaoDuanGuid=:BiaoDuanGuid AND DANWEIGCNO=:DANWEIGCNO AND (MeasureItemType<>'0' or MeasureItemType is null)";
            else
                sql = "SELECT * FROM PingBiao_ZB_MeasureItem WHERE  BiaoDuanGuid=@BiaoDuanGuid AND DANWEIGCNO=@DANWEIGCNO AND (MeasureItemType<>'0' or MeasureItemType is null)";
            
            System.Data.Common.DbCommand dbc = db.GetSqlStringCommand(sql);
           // A timeout of 0 lets the command run with no time limit. A large section cannot time
           // out, but a stalled query holds the caller until it ends.
           dbc.CommandTimeout = 0;
           // The guid and the unit number are sent as parameters bound to the placeholders above,
           // not spliced into the SQL text.
           db.AddInParameter(dbc, "BiaoDuanGuid", System.Data.DbType.String, BiaoDuanGuid);
           db.AddInParameter(dbc, "DANWEIGCNO", System.Data.DbType.String, DANWEIGCNO);
           // The using block disposes the reader when the loop ends, including when a conversion
           // inside it throws.
           using (IDataReader rdr = db.ExecuteReader(dbc))
           {
               while (rdr.Read())
               {
                   // A new entity is made per row, sharing this object's QingBiaoBase. A text
                   // column holding DBNull is skipped, which leaves its property null.
                   PingBiao_ZB_MeasureItem entity = new PingBiao_ZB_MeasureItem(qbBase);
                   if (!Convert.IsDBNull(rdr["BiaoDuanGuid"]))
                   {
                       entity.BiaoDuanGuid = Convert.ToString(rdr["BiaoDuanGuid"]);
                   }
                   if (!Convert.IsDBNull(rdr["OrderNum"]))
                   {
                       entity.OrderNum = Convert.ToString(rdr["OrderNum"]);
                   }
                   if (!Convert.IsDBNull(rdr["MeasureItemType"]))//细目类型，0细目，1标题行
                   {
                       entity.MeasureItemType = Convert.ToString(rdr["MeasureItemType"]);
                   }
                   if (!Convert.IsDBNull(rdr["MeasureItemName"]))
                   {
                       entity.MeasureItemName = Convert.ToString(rdr["MeasureItemName"]);
                   }
                   if (!Convert.IsDBNull(rdr["Unit"]))
                   {
                       entity.Unit = Convert.ToString(rdr["Unit"]);
                   }
                   if (ComFunction.IsDBNullOrEmpty(rdr["Quantity"]))
                   {
                       entity.Quantity = ComFunction.ToDecimalNew(rdr["Quantity"], decimal.Zero);
                   }
                   if (!Convert.IsDBNull(rdr["DanWeiGcNO"]))
                   {
                       entity.DanWeiGcNO = Convert.ToString(rdr["DanWeiGcNO"]);
                   }
                   if (!Convert.IsDBNull(rdr["DanWeiGCName"]))
                   {
                       entity.DanWeiGCName = Convert.ToString(rdr["DanWeiGCName"]);
                   }
                   if (!Convert.IsDBNull(rdr["MeasureItemID"]))
                   {
                       entity.MeasureItemID = Convert.ToString(rdr["MeasureItemID"]);
                   }
                   if (!Convert.IsDBNull(rdr["Xmtz"]))
                   {
                       entity.Xmtz = Convert.ToString(rdr["Xmtz"]);
                   }
                   if (!Convert.IsDBNull(rdr["GCType"]))
                   {
                       entity.GCType = Convert.ToString(rdr["GCType"]);
                   }
                   try
                   {
                       // Rows are keyed by OrderNum. A second row with the same OrderNum, or a row
                       // whose OrderNum was DBNull (key null), makes Add throw, and the empty
                       // catch drops that row. For example, OrderNum values read as 1, 2, 2 give
                       // two entries. The query has no ORDER BY, so which duplicate survives
                       // follows the order in which the database returns rows.
                       dict.Add(entity.OrderNum, entity);
                   }
                   catch
                   { 
                   }
               }
           }
           // The command is released after the reader has closed, then the filled dictionary is
           // returned.
           dbc.Dispose();
           dbc = null;
           return dict;
       }
       /// <summary>
       /// 根据标段获取
       /// </summary>
       /// <param name="BiaoDuanGuid"></param>
       /// <returns></returns>
       public Dictionary<string, Dictionary<string, PingBiao_ZB_MeasureItem>> GetItems(string BiaoDuanGuid)
       {
           // The outer key is the unit project number and the inner key is OrderNum. A group is
           // created on the first row read for its unit, before that row's entity is added. A unit
           // whose rows all fail to be added therefore still appears, with an empty inner
           // dictionary.
           Dictionary<string, Dictionary<string, PingBiao_ZB_MeasureItem>> dict = new Dictionary<string, Dictionary<string, PingBiao_ZB_MeasureItem>>();

           Database db = qbBase.Db;
           string sql = "";

           // The prefix choice matches the other overload; the OleDb branch and the fallback run
           // the identical '@' query. There is no MeasureItemType filter here, so rows of every
           // type, '0' included, are returned. The column list omits BiaoDuanGuid, which is why
           // each entity takes it from the argument below.
           if (db.DbProviderFactory.ToString() == "System.Data.OracleClient.OracleClientFactory")
               sql = "SELECT OrderNum,MeasureItemType,MeasureItemName,Unit,Quantity,DanWeiGcNO,DanWeiGCName,MeasureItemID,Xmtz,GCType FROM PingBiao_ZB_MeasureItem WHERE  BiaoDuanGuid=:BiaoDuanGuid";
           else if (db.DbProviderFactory.ToString() == "System.Data.OleDb.OleDbFactory")
               sql = "SELECT OrderNum,MeasureItemType,MeasureItemName,Unit,Quantity,DanWeiGcNO,DanWeiGCName,MeasureItemID,Xmtz,GCType FROM PingBiao_ZB_MeasureItem WHERE  BiaoDuanGuid=@BiaoDuanGuid";
           else
               sql = "SELECT OrderNum,MeasureItemType,MeasureItemName,Unit,Quantity,DanWeiGcNO,DanWeiGCName,MeasureItemID,Xmtz,GCType FROM PingBiao_ZB_MeasureItem WHERE  BiaoDuanGuid=@BiaoDuanGuid";
           System.Data.Common.DbCommand dbc = db.GetSqlStringCommand(sql);
           dbc.CommandTimeout = 0;
           db.AddInParameter(dbc, "BiaoDuanGuid", System.Data.DbType.String, BiaoDuanGuid);
           using (IDataReader rdr = db.ExecuteReader(dbc))
           {
               while (rdr.Read())
               {
                   // DBNull.ToString() returns an empty string, so rows with no unit number are
                   // grouped together under the key "".
                   string donweiGCNO = rdr["DANWEIGCNO"].ToString();

                   Dictionary<string, PingBiao_ZB_MeasureItem> tmpdict = null;
                   // This finds or creates the inner dictionary for the row's unit. A new one is
                   // stored in dict at once, so later rows of the same unit land in it.
                   if (dict.ContainsKey(donweiGCNO))
                       tmpdict = dict[donweiGCNO];
                   else
                   {
                       tmpdict = new Dictionary<string, PingBiao_ZB_MeasureItem>();
                       dict.Add(donweiGCNO, tmpdict);
                   }

                   PingBiao_ZB_MeasureItem entity = new PingBiao_ZB_MeasureItem(qbBase);
                   // This is copied from the argument because the SELECT list has no BiaoDuanGuid
                   // column, so every entity in the result carries the requested guid.
                   entity.BiaoDuanGuid = BiaoDuanGuid;
                   if (!Convert.IsDBNull(rdr["OrderNum"]))
                   {
                       entity.OrderNum = Convert.ToString(rdr["OrderNum"]);
                   }
                   if (!Convert.IsDBNull(rdr["MeasureItemType"]))//细目类型，0细目，1标题行
                   {
                       entity.MeasureItemType = Convert.ToString(rdr["MeasureItemType"]);
                   }
                   if (!Convert.IsDBNull(rdr["MeasureItemName"]))
                   {
                       entity.MeasureItemName = Convert.ToString(rdr["MeasureItemName"]);
                   }
                   if (!Convert.IsDBNull(rdr["Unit"]))
                   {
                       entity.Unit = Convert.ToString(rdr["Unit"]);
                   }
                   if (ComFunction.IsDBNullOrEmpty(rdr["Quantity"]))
                   {
                       entity.Quantity = ComFunction.ToDecimalNew(rdr["Quantity"], decimal.Zero);
                   }
                   if (!Convert.IsDBNull(rdr["DanWeiGcNO"]))
                   {
                       entity.DanWeiGcNO = Convert.ToString(rdr["DanWeiGcNO"]);
                   }
                   if (!Convert.IsDBNull(rdr["DanWeiGCName"]))
                   {
                       entity.DanWeiGCName = Convert.ToString(rdr["DanWeiGCName"]);
                   }
                   if (!Convert.IsDBNull(rdr["MeasureItemID"]))
                   {
                       entity.MeasureItemID = Convert.ToString(rdr["MeasureItemID"]);
                   }
                   if (!Convert.IsDBNull(rdr["Xmtz"]))
                   {
                       entity.Xmtz = Convert.ToString(rdr["Xmtz"]);
                   }
                   if (!Convert.IsDBNull(rdr["GCType"]))
                   {
                       entity.GCType = Convert.ToString(rdr["GCType"]);
                   }
                   try
                   {
                       // The first-wins rule of the other overload applies, but per unit. Equal
                       // OrderNum values under different unit numbers are all kept, because each
                       // unit has its own inner dictionary. For example, rows (A, 1), (B, 1), (A,
                       // 1) yield A:{1} and B:{1}, and the third row is dropped.
                       tmpdict.Add(entity.OrderNum, entity);
                   }
                   catch
                   { 
                   }
               }
           }

           // The command is disposed only after the reader's using block has closed the reader.
           dbc.Dispose();
           dbc = null;
           return dict;
       }
    }
}
