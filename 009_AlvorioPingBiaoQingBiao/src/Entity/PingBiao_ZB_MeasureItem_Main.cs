/*
 * Maps rows of table PingBiao_ZB_MeasureItem_Main onto entities. Each entity receives the
 * QingBiaoBase given to this object's constructor, whose Database runs the queries. GetItems with
 * a section guid and a unit number returns a dictionary keyed by Xh. GetItems with only the
 * section guid groups every row of the section by DanWeiGcNO, then by Xh. The parameter prefix
 * depends on the provider factory name, rows are read once with a forward-only reader, and a
 * repeated Xh keeps only the first row read for that key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;

namespace Alvorio.PingBiao.QingBiao.Entity
{
   [Serializable]
   public class PingBiao_ZB_MeasureItem_Main
    {

       #region 构造函数
       /// <summary>
       /// Source of the Database for both queries. It is passed unchanged to every entity that
       /// GetItems builds, and qbBase.Db must be reachable before either overload runs.
       /// </summary>
       private QingBiaoBase qbBase;
       public PingBiao_ZB_MeasureItem_Main(QingBiaoBase qbBase)
       {
           this.qbBase = qbBase;
       }
       #endregion

       #region Model
       /// <summary>
       /// GetItems never fills BelongXiaQuCode, OperateUserName, OperateDate, Row_ID, YearFlag or
       /// RowGuid. Loaded entities hold null, DateTime.MinValue or 0 there.
       /// </summary>
       private string _BelongXiaQuCode;
       private string _OperateUserName;
       private DateTime _OperateDate;
       private int _Row_ID;
       private string _YearFlag;
       private string _RowGuid;
       private string _BiaoDuanGuid;
       private string _GCType;
       private string _Xh;
       private string _Mc;
       private string _DanWeiGcNO;
       private string _DanWeiGCName;
       private string _Jsjc;
       private decimal _Fl;
       private string _Xmlb;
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
       /// 归属
       /// </summary>
       public string GCType
       {
           set { _GCType = value; }
           get { return _GCType; }
       }
       /// <summary>
       /// 序号
       /// </summary>
       public string Xh
       {
           set { _Xh = value; }
           get { return _Xh; }
       }
       /// <summary>
       /// 名称
       /// </summary>
       public string Mc
       {
           set { _Mc = value; }
           get { return _Mc; }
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
       /// 计算基础
       /// </summary>
       public string Jsjc
       {
           set { _Jsjc = value; }
           get { return _Jsjc; }
       }
       /// <summary>
       /// 费率
       /// </summary>
       public decimal Fl
       {
           set { _Fl = value; }
           get { return _Fl; }
       }
       /// <summary>
       /// 项目类别
       /// </summary>
       public string Xmlb
       {
           set { _Xmlb = value; }
           get { return _Xmlb; }
       }

       #endregion Model
       /// <summary>
       /// 根据标段guid和项目ID（单位工程ID）获取细目
       /// </summary>
       /// <returns></returns>
       public Dictionary<string, PingBiao_ZB_MeasureItem_Main> GetItems(string BiaoDuanGuid, string DANWEIGCNO)
       {
           // The result is keyed by Xh. It is empty, not null, when nothing matches.
           Dictionary<string, PingBiao_ZB_MeasureItem_Main> dict = new Dictionary<string, PingBiao_ZB_MeasureItem_Main>();

           Database db = qbBase.Db;
           string sql = "";
           // Any provider that is not OracleClient gets '@' placeholders and the test xh<>''.
           // Oracle gets ':' placeholders and xh is not null. Both versions keep only rows that
           // have a Xh: Oracle stores an empty string as NULL, and on other databases NULL<>'' is
           // not true, so NULL Xh rows are excluded there as well.
           if (db.DbProviderFactory.ToString() != "System.Data.OracleClient.OracleClientFactory")
               sql = "SELECT * FROM PingBiao_ZB_MeasureItem_Main WHERE  BiaoDuanGuid=@BiaoDuanGuid AND DANWEIGCNO=@DANWEIGCNO AND xh<>''";
           else
               sql = "SELECT * FROM PingBiao_ZB_MeasureItem_Main WHERE  BiaoDuanGuid=:BiaoDuanGuid AND DANWEIGCNO=:DANWEIGCNO AND xh is not null";

           System.Data.Common.DbCommand dbc = db.GetSqlStringCommand(sql);
           // A timeout of 0 means the command waits without limit for the database.
           dbc.CommandTimeout = 0;
           // Both filter values go in as parameters matching the placeholders chosen above.
           db.AddInParameter(dbc, "BiaoDuanGuid", System.Data.DbType.String, BiaoDuanGuid);
           db.AddInParameter(dbc, "DANWEIGCNO", System.Data.DbType.String, DANWEIGCNO);
           using (IDataReader rdr = db.ExecuteReader(dbc))
           {
               while (rdr.Read())
               {
                   // A fresh entity is built per row and shares this QingBiaoBase. Text columns
                   // holding DBNull are skipped and stay null.
                   PingBiao_ZB_MeasureItem_Main entity = new PingBiao_ZB_MeasureItem_Main(qbBase);
                   if (!Convert.IsDBNull(rdr["BiaoDuanGuid"]))
                   {
                       entity.BiaoDuanGuid = Convert.ToString(rdr["BiaoDuanGuid"]);
                   }
                   if (!Convert.IsDBNull(rdr["GCType"]))
                   {
                       entity.GCType = Convert.ToString(rdr["GCType"]);
                   }
                   if (!Convert.IsDBNull(rdr["Xh"]))
                   {
                       entity.Xh = Convert.ToString(rdr["Xh"]);
                   }
                   if (!Convert.IsDBNull(rdr["Mc"]))
                   {
                       entity.Mc = Convert.ToString(rdr["Mc"]);
                   }
                   if (!Convert.IsDBNull(rdr["DanWeiGcNO"]))
                   {
                       entity.DanWeiGcNO = Convert.ToString(rdr["DanWeiGcNO"]);
                   }
                   if (!Convert.IsDBNull(rdr["DanWeiGCName"]))
                   {
                       entity.DanWeiGCName = Convert.ToString(rdr["DanWeiGCName"]);
                   }
                   if (!Convert.IsDBNull(rdr["Jsjc"]))
                   {
                       entity.Jsjc = Convert.ToString(rdr["Jsjc"]);
                   }
                   if (ComFunction.IsDBNullOrEmpty(rdr["Fl"]))
                   {
                       entity.Fl = ComFunction.ToDecimalNew(rdr["Fl"], decimal.Zero);
                   }
                   if (!Convert.IsDBNull(rdr["Xmlb"]))
                   {
                       entity.Xmlb = Convert.ToString(rdr["Xmlb"]);
                   }
                   try
                   {
                       // The WHERE clause already removes missing Xh values, so Add can throw only
                       // on a repeated Xh. The empty catch then keeps the earlier row. For
                       // example, Xh values 1, 1.1, 1 produce two entries, and the second 1 is
                       // dropped.
                       dict.Add(entity.Xh, entity);
                   }
                   catch
                   { 
                   }
               }
           }
           // The command is disposed after the reader's using block has closed the reader.
           dbc.Dispose();
           dbc = null;
           return dict;
       }
       /// <summary>
       /// 根据标段获取
       /// </summary>
       /// <param name="BiaoDuanGuid"></param>
       /// <returns></returns>
       public Dictionary<string, Dictionary<string, PingBiao_ZB_MeasureItem_Main>> GetItems(string BiaoDuanGuid)
       {
           // The outer key is the unit project number and the inner key is Xh. A group is added on
           // the first row of its unit, even if that row's entity is then rejected.
           Dictionary<string, Dictionary<string, PingBiao_ZB_MeasureItem_Main>> dict = new Dictionary<string, Dictionary<string, PingBiao_ZB_MeasureItem_Main>>();

           Database db = qbBase.Db;
           string sql = "";

           // The OleDb branch and the fallback run the same '@' query, and Oracle uses ':'. Unlike
           // the other overload there is no Xh filter. A row with a DBNull Xh reaches Add with a
           // null key and is dropped by the catch. An empty Xh is kept under the key "".
           if (db.DbProviderFactory.ToString() == "System.Data.OracleClient.OracleClientFactory")
               sql = "SELECT GCType,Xh,Mc,DanWeiGcNO,DanWeiGCName,Jsjc,Fl,Xmlb FROM PingBiao_ZB_MeasureItem_Main WHERE  BiaoDuanGuid=:BiaoDuanGuid";
           else if (db.DbProviderFactory.ToString() == "System.Data.OleDb.OleDbFactory")
               sql = "SELECT GCType,Xh,Mc,DanWeiGcNO,DanWeiGCName,Jsjc,Fl,Xmlb FROM PingBiao_ZB_MeasureItem_Main WHERE  BiaoDuanGuid=@BiaoDuanGuid";
           else
               sql = "SELECT GCType,Xh,Mc,DanWeiGcNO,DanWeiGCName,Jsjc,Fl,Xmlb FROM PingBiao_ZB_MeasureItem_Main WHERE  BiaoDuanGuid=@BiaoDuanGuid";
           System.Data.Common.DbCommand dbc = db.GetSqlStringCommand(sql);
           dbc.CommandTimeout = 0;
           db.AddInParameter(dbc, "BiaoDuanGuid", System.Data.DbType.String, BiaoDuanGuid);
           using (IDataReader rdr = db.ExecuteReader(dbc))
           {
               while (rdr.Read())
               {
                   // DBNull.ToString() gives "", so rows without a unit number share the group "".
                   string donweiGCNO = rdr["DANWEIGCNO"].ToString();

                   Dictionary<string, PingBiao_ZB_MeasureItem_Main> tmpdict = null;
                   // This finds the unit's inner dictionary or creates it and stores it
                   // immediately, so the next row of that unit reuses it.
                   if (dict.ContainsKey(donweiGCNO))
                       tmpdict = dict[donweiGCNO];
                   else
                   {
                       tmpdict = new Dictionary<string, PingBiao_ZB_MeasureItem_Main>();
                       dict.Add(donweiGCNO, tmpdict);
                   }

                   PingBiao_ZB_MeasureItem_Main entity = new PingBiao_ZB_MeasureItem_Main(qbBase);
                   // This is set from the argument because BiaoDuanGuid is not in the SELECT list.
                   entity.BiaoDuanGuid = BiaoDuanGuid;
                   if (!Convert.IsDBNull(rdr["GCType"]))
                   {
                       entity.GCType = Convert.ToString(rdr["GCType"]);
                   }
                   if (!Convert.IsDBNull(rdr["Xh"]))
                   {
                       entity.Xh = Convert.ToString(rdr["Xh"]);
                   }
                   if (!Convert.IsDBNull(rdr["Mc"]))
                   {
                       entity.Mc = Convert.ToString(rdr["Mc"]);
                   }
                   if (!Convert.IsDBNull(rdr["DanWeiGcNO"]))
                   {
                       entity.DanWeiGcNO = Convert.ToString(rdr["DanWeiGcNO"]);
                   }
                   if (!Convert.IsDBNull(rdr["DanWeiGCName"]))
                   {
                       entity.DanWeiGCName = Convert.ToString(rdr["DanWeiGCName"]);
                   }
                   if (!Convert.IsDBNull(rdr["Jsjc"]))
                   {
                       entity.Jsjc = Convert.ToString(rdr["Jsjc"]);
                   }
                   if (ComFunction.IsDBNullOrEmpty(rdr["Fl"]))
                   {
                       entity.Fl = ComFunction.ToDecimalNew(rdr["Fl"], decimal.Zero);
                   }
                   if (!Convert.IsDBNull(rdr["Xmlb"]))
                   {
                       entity.Xmlb = Convert.ToString(rdr["Xmlb"]);
                   }
                   try
                   {
                       // First row wins per unit and Xh. The same Xh under two different units
                       // gives two entries, one in each inner dictionary.
                       tmpdict.Add(entity.Xh, entity);
                   }
                   catch
                   { 
                   }
               }
           }

           // The command is released last, after the reader has closed.
           dbc.Dispose();
           dbc = null;
           return dict;
       }
    }
}
