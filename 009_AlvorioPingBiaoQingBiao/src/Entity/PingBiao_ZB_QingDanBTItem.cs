/*
 * Loads rows of table PingBiao_ZB_QingDanItem_BiaoTi for one bid section through the Database held
 * by the QingBiaoBase passed to the constructor. It groups them into a dictionary from unit
 * project number to a dictionary from Xh to entity. Each row becomes a new entity sharing that
 * QingBiaoBase, and the section guid is copied from the argument. A DBNull text column leaves its
 * property null. The SQL differs only in its parameter prefix, ':' for the OracleClient provider
 * and '@' otherwise. A repeated or null Xh inside a unit keeps only the first row read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;

namespace Alvorio.PingBiao.QingBiao.Entity
{
   [Serializable]
   public class PingBiao_ZB_QingDanBTItem
    {
       #region 构造函数
       /// <summary>
       /// Supplies the Database for GetItems and is handed to every entity it creates.
       /// </summary>
       private QingBiaoBase qbBase;
       public PingBiao_ZB_QingDanBTItem(QingBiaoBase qbBase)
       {
           this.qbBase = qbBase;
       }
       #endregion

       #region Model
       /// <summary>
       /// Row_ID is filled by GetItems here, unlike in the sibling entities, and stays 0 when the
       /// column is DBNull.
       /// </summary>
       private int _Row_ID;
       private string _Xh;
       private string _Mc;
       private string _Bz;
       private string _BiaoDuanGuid;
       private string _DanWeiGCName;
       private string _DanWeiGCNO;
       private string _QingDanNo;
       private decimal _ZongheTotalPrice;
       private decimal _ZongheUnitPrice;
       private decimal _Quantity;
       private string _Unit;
       /// <summary>
       /// Row_ID
       /// </summary>
       public int Row_ID
       {
           set { _Row_ID = value; }
           get { return _Row_ID; }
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
       /// 备注
       /// </summary>
       public string Bz
       {
           set { _Bz = value; }
           get { return _Bz; }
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
       /// 清单编码
       /// </summary>
       public string QingDanNo
       {
           set { _QingDanNo = value; }
           get { return _QingDanNo; }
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
       /// 单位工程编号
       /// </summary>
       public string DanWeiGCNO
       {
           set { _DanWeiGCNO = value; }
           get { return _DanWeiGCNO; }
       }
       /// <summary>
       /// 综合合价
       /// </summary>
       public decimal ZongheTotalPrice
       {
           set { _ZongheTotalPrice = value; }
           get { return _ZongheTotalPrice; }
       }
       /// <summary>
       /// 综合单价
       /// </summary>
       public decimal ZongheUnitPrice
       {
           set { _ZongheUnitPrice = value; }
           get { return _ZongheUnitPrice; }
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
       /// Unit of measure text. It is set from the Unit column unless that column is DBNull.
       /// </summary>
       public string Unit
       {
           set { _Unit = value; }
           get { return _Unit; }
       }

       #endregion Model
       /// <summary>
       /// 根据标段获取
       /// </summary>
       /// <param name="BiaoDuanGuid"></param>
       /// <returns></returns>
       public Dictionary<string, Dictionary<string, PingBiao_ZB_QingDanBTItem>> GetItems(string BiaoDuanGuid)
       {
           // The outer key is the unit project number and the inner key is Xh. The result is
           // empty, not null, for a section with no rows.
           Dictionary<string, Dictionary<string, PingBiao_ZB_QingDanBTItem>> dict = new Dictionary<string, Dictionary<string, PingBiao_ZB_QingDanBTItem>>();

           Database db = qbBase.Db;
           
           string sql = "";
           // Only the placeholder differs. OracleClient binds ':BiaoDuanGuid', and every other
           // provider gets '@BiaoDuanGuid'.
           if (db.DbProviderFactory.ToString() != "System.Data.OracleClient.OracleClientFactory")
           {
               sql = "SELECT Row_ID,Xh,Mc,Bz,BiaoDuanGuid,DanWeiGCName,DanWeiGCNO,QingDanNo,Quantity,ZongheTotalPrice,ZongheUnitPrice,Unit FROM PingBiao_ZB_QingDanItem_BiaoTi WHERE  BiaoDuanGuid=@BiaoDuanGuid";
           }
           else
           {
               sql = "SELECT Row_ID,Xh,Mc,Bz,BiaoDuanGuid,DanWeiGCName,DanWeiGCNO,QingDanNo,Quantity,ZongheTotalPrice,ZongheUnitPrice,Unit FROM PingBiao_ZB_QingDanItem_BiaoTi WHERE  BiaoDuanGuid=:BiaoDuanGuid";
           }
           
           System.Data.Common.DbCommand dbc = db.GetSqlStringCommand(sql);
           // A timeout of 0 removes the time limit on the query.
           dbc.CommandTimeout = 0;
           db.AddInParameter(dbc, "BiaoDuanGuid", System.Data.DbType.String, BiaoDuanGuid);
           using (IDataReader rdr = db.ExecuteReader(dbc))
           {
               while (rdr.Read())
               {
                   // DBNull.ToString() returns "", so rows with no unit number are grouped under
                   // "".
                   string donweiGCNO = rdr["DanWeiGCNO"].ToString();

                   Dictionary<string, PingBiao_ZB_QingDanBTItem> tmpdict = null;
                   // This finds the unit's dictionary or creates it and stores it in dict at once,
                   // so later rows of the unit join it.
                   if (dict.ContainsKey(donweiGCNO))
                       tmpdict = dict[donweiGCNO];
                   else
                   {
                       tmpdict = new Dictionary<string, PingBiao_ZB_QingDanBTItem>();
                       dict.Add(donweiGCNO, tmpdict);
                   }

                   PingBiao_ZB_QingDanBTItem entity = new PingBiao_ZB_QingDanBTItem(qbBase);
                   // This is taken from the argument; the BiaoDuanGuid column in the SELECT list
                   // is not read.
                   entity.BiaoDuanGuid = BiaoDuanGuid;
                   if (!Convert.IsDBNull(rdr["Row_ID"]))
                   {
                       // Convert.ToInt32 throws on a value that is not numeric or is outside
                       // Int32's range. The using block still closes the reader as the exception
                       // leaves.
                       entity.Row_ID = Convert.ToInt32(rdr["Row_ID"]);
                   }
                   if (!Convert.IsDBNull(rdr["Xh"]))
                   {
                       entity.Xh = Convert.ToString(rdr["Xh"]);
                   }
                   if (!Convert.IsDBNull(rdr["Mc"]))
                   {
                       entity.Mc = Convert.ToString(rdr["Mc"]);
                   }
                   if (ComFunction.IsDBNullOrEmpty(rdr["ZongheTotalPrice"]))
                   {
                       // The column's text is passed with "" replaced by "0", so "" becomes "0"
                       // and "12.50" is passed unchanged. decimal.Zero is the second argument.
                       entity.ZongheTotalPrice = ComFunction.ToDecimalNew(rdr["ZongheTotalPrice"].ToString()==""?"0":rdr["ZongheTotalPrice"].ToString(), decimal.Zero);
                   }
                   if (ComFunction.IsDBNullOrEmpty(rdr["ZongheUnitPrice"]))
                   {
                       entity.ZongheUnitPrice = ComFunction.ToDecimalNew(rdr["ZongheUnitPrice"].ToString() == "" ? "0" : rdr["ZongheUnitPrice"].ToString(), decimal.Zero);
                   }
                   if (!Convert.IsDBNull(rdr["Bz"]))
                   {
                       entity.Bz = Convert.ToString(rdr["Bz"]);
                   }
                   if (!Convert.IsDBNull(rdr["DanWeiGCNO"]))
                   {
                       entity.DanWeiGCNO = Convert.ToString(rdr["DanWeiGCNO"]);
                   }
                   if (!Convert.IsDBNull(rdr["DanWeiGCName"]))
                   {
                       entity.DanWeiGCName = Convert.ToString(rdr["DanWeiGCName"]);
                   }
                   if (ComFunction.IsDBNullOrEmpty(rdr["Quantity"]))
                   {
                       entity.Quantity = ComFunction.ToDecimalNew(rdr["Quantity"].ToString() == "" ? "0" : rdr["Quantity"].ToString(), decimal.Zero);
                   }
                   if (!Convert.IsDBNull(rdr["Unit"]))
                   {
                       entity.Unit = Convert.ToString(rdr["Unit"]);
                   }
                   try
                   {
                       // Within one unit a repeated Xh, or a null Xh from a DBNull column, makes
                       // Add throw, and the empty catch drops the row, so the first row read wins.
                       // For example, rows (A, 1), (A, 1), (B, 1) yield A:{1} and B:{1}.
                       tmpdict.Add(entity.Xh, entity);
                   }
                   catch
                   { 
                   }
               }
           }

           // The command is disposed after the reader has been closed by its using block.
           dbc.Dispose();
           dbc = null;
           return dict;
       }
    }
}
