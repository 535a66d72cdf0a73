/*
 * Represents one row of the PingBiao_TB_MeasureItem table and loads such rows through the Database
 * exposed by a QingBiaoBase. Both GetItems overloads build a parameterized SELECT whose
 * placeholder style depends on the provider factory. They copy each row into a new instance that
 * shares the caller's QingBiaoBase and key the results by OrderNum. A row whose OrderNum is
 * already present in its dictionary, or is null, stays out of the dictionary and is appended to
 * this instance's private col list, which GetRepeatQD returns. GetRepeatQD therefore reports only
 * rows found by earlier GetItems calls on the same instance, and nothing in this class ever clears
 * that list.
 */
using System;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using System.Collections.ObjectModel;
using System.Collections.Generic;
namespace Alvorio.PingBiao.QingBiao.Entity
{
    /// <summary>
    /// The type is marked serializable, so binary serialization writes every instance field,
    /// including qbBase and the duplicate list col, not only the column values.
    /// </summary>
    [Serializable]
    public class PingBiao_TB_MeasureItem
    {

        #region Constructor Logic

        /// <summary>
        /// Set to true by GetItems on both rows involved in an OrderNum clash: the row that stayed
        /// in the dictionary and the later row that went into col.
        /// </summary>
        public bool Isduplicate
        {
            get
            {
                return _isduplicate;
            }
            set
            {
                _isduplicate = value;
            }
        }
        /// <summary>
        /// Starts false, so a loaded item is treated as unique until a later row with the same
        /// OrderNum is read into the same dictionary.
        /// </summary>
        private bool _isduplicate = false;

        /// <summary>
        /// Receives every row that GetItems could not add to its dictionary. Each instance has its
        /// own list, so duplicates go to the list of the instance whose GetItems ran, not to the
        /// lists of the items it creates. Calls only add to it, so two loads on one instance leave
        /// both loads' rejects here.
        /// </summary>
        private Collection<PingBiao_TB_MeasureItem> col = new Collection<PingBiao_TB_MeasureItem>();

        #endregion
        #region Constructor
        /// <summary>
        /// The QingBiaoBase is stored, not checked. GetItems reads qbBase.Db, so an instance built
        /// with null can hold values but fails with a NullReferenceException when it loads.
        /// </summary>
        public PingBiao_TB_MeasureItem(QingBiaoBase qbBase)
        {
            this.qbBase = qbBase;
        }
        #endregion
        /// <summary>
        /// The source of the Database used by GetItems. It is also handed to every item created
        /// from a row, so loaded items can run their own queries against the same database.
        /// </summary>
        private QingBiaoBase qbBase;
        #region DataHandling

        #region rowVale of table

        /// <summary>
        /// BelongXiaQuCode, OperateUserName, OperateDate, YearFlag and RowGuid are not filled by
        /// either GetItems overload. On loaded items they stay null, or DateTime.MinValue for
        /// OperateDate, unless a caller sets them.
        /// </summary>
        private string _BelongXiaQuCode;
        public string BelongXiaQuCode
        {
            get
            {
                return _BelongXiaQuCode;
            }
            set
            {
                _BelongXiaQuCode = value;
            }
        }

        private string _OperateUserName;
        public string OperateUserName
        {
            get
            {
                return _OperateUserName;
            }
            set
            {
                _OperateUserName = value;
            }
        }

        private DateTime _OperateDate;
        public DateTime OperateDate
        {
            get
            {
                return _OperateDate;
            }
            set
            {
                _OperateDate = value;
            }
        }

        /// <summary>
        /// Copied with Convert.ToInt32 only when the column is not DBNull. Otherwise it stays 0.
        /// </summary>
        private int _Row_ID;
        public int Row_ID
        {
            get
            {
                return _Row_ID;
            }
            set
            {
                _Row_ID = value;
            }
        }

        private string _YearFlag;
        public string YearFlag
        {
            get
            {
                return _YearFlag;
            }
            set
            {
                _YearFlag = value;
            }
        }

        private string _RowGuid;
        public string RowGuid
        {
            get
            {
                return _RowGuid;
            }
            set
            {
                _RowGuid = value;
            }
        }

        /// <summary>
        /// The first overload reads this from the BiaoDuanGuid column. The second does not select
        /// that column and copies in its BiaoDuanGuid argument instead, so both overloads give
        /// items the same value for a matched row.
        /// </summary>
        private string _BiaoDuanGuid;
        public string BiaoDuanGuid
        {
            get
            {
                return _BiaoDuanGuid;
            }
            set
            {
                _BiaoDuanGuid = value;
            }
        }

        private string _MeasureItemID;
        public string MeasureItemID
        {
            get
            {
                return _MeasureItemID;
            }
            set
            {
                _MeasureItemID = value;
            }
        }

        /// <summary>
        /// The key of the dictionaries that GetItems returns. Two rows with the same OrderNum in
        /// one result set cannot both be keys, and a null OrderNum cannot be a key at all. Either
        /// case sends the row to the duplicate list.
        /// </summary>
        private string _OrderNum;
        public string OrderNum
        {
            get
            {
                return _OrderNum;
            }
            set
            {
                _OrderNum = value;
            }
        }

        private string _MeasureItemType;
        public string MeasureItemType
        {
            get
            {
                return _MeasureItemType;
            }
            set
            {
                _MeasureItemType = value;
            }
        }

        private string _Unit;
        public string Unit
        {
            get
            {
                return _Unit;
            }
            set
            {
                _Unit = value;
            }
        }

        /// <summary>
        /// The decimal columns below, from Quantity on, are loaded through the ComFunction helpers
        /// with 0 as the second argument. A field those lines do not assign keeps the decimal
        /// default of 0m.
        /// </summary>
        private decimal _Quantity;
        public decimal Quantity
        {
            get
            {
                return _Quantity;
            }
            set
            {
                _Quantity = value;
            }
        }

        private decimal _ZongHeUnitPrice;
        public decimal ZongHeUnitPrice
        {
            get
            {
                return _ZongHeUnitPrice;
            }
            set
            {
                _ZongHeUnitPrice = value;
            }
        }

        private decimal _LaborUnitPrice;
        public decimal LaborUnitPrice
        {
            get
            {
                return _LaborUnitPrice;
            }
            set
            {
                _LaborUnitPrice = value;
            }
        }

        private decimal _MaterialUnitPrice;
        public decimal MaterialUnitPrice
        {
            get
            {
                return _MaterialUnitPrice;
            }
            set
            {
                _MaterialUnitPrice = value;
            }
        }

        private decimal _MachineUnitPrice;
        public decimal MachineUnitPrice
        {
            get
            {
                return _MachineUnitPrice;
            }
            set
            {
                _MachineUnitPrice = value;
            }
        }

        private decimal _OverheadUnitPrice;
        public decimal OverheadUnitPrice
        {
            get
            {
                return _OverheadUnitPrice;
            }
            set
            {
                _OverheadUnitPrice = value;
            }
        }

        private decimal _Profit;
        public decimal Profit
        {
            get
            {
                return _Profit;
            }
            set
            {
                _Profit = value;
            }
        }

        private decimal _RiskUnitPrice;
        public decimal RiskUnitPrice
        {
            get
            {
                return _RiskUnitPrice;
            }
            set
            {
                _RiskUnitPrice = value;
            }
        }

        private decimal _ZongHeTotalPrice;
        public decimal ZongHeTotalPrice
        {
            get
            {
                return _ZongHeTotalPrice;
            }
            set
            {
                _ZongHeTotalPrice = value;
            }
        }

        /// <summary>
        /// The second GetItems overload groups its result by this unit-project code. It reads the
        /// grouping key straight from the reader, not from this property.
        /// </summary>
        private string _DANWEIGCNO;
        public string DANWEIGCNO
        {
            get
            {
                return _DANWEIGCNO;
            }
            set
            {
                _DANWEIGCNO = value;
            }
        }

        private string _DanWeiGCName;
        public string DanWeiGCName
        {
            get
            {
                return _DanWeiGCName;
            }
            set
            {
                _DanWeiGCName = value;
            }
        }

        private string _DanWeiGuid;
        public string DanWeiGuid
        {
            get
            {
                return _DanWeiGuid;
            }
            set
            {
                _DanWeiGuid = value;
            }
        }

        private string _DanWeiName;
        public string DanWeiName
        {
            get
            {
                return _DanWeiName;
            }
            set
            {
                _DanWeiName = value;
            }
        }

        private decimal _QuFeiJS;
        public decimal QuFeiJS
        {
            get
            {
                return _QuFeiJS;
            }
            set
            {
                _QuFeiJS = value;
            }
        }

        private decimal _FeiLv;
        public decimal FeiLv
        {
            get
            {
                return _FeiLv;
            }
            set
            {
                _FeiLv = value;
            }
        }

        private string _Gcnr;
        public string Gcnr
        {
            get
            {
                return _Gcnr;
            }
            set
            {
                _Gcnr = value;
            }
        }

        private decimal _Zcf;
        public decimal Zcf
        {
            get
            {
                return _Zcf;
            }
            set
            {
                _Zcf = value;
            }
        }

        private decimal _Fcf;
        public decimal Fcf
        {
            get
            {
                return _Fcf;
            }
            set
            {
                _Fcf = value;
            }
        }

        private string _Jsgz;
        public string Jsgz
        {
            get
            {
                return _Jsgz;
            }
            set
            {
                _Jsgz = value;
            }
        }

        private string _MeasureItemName;
        public string MeasureItemName
        {
            get
            {
                return _MeasureItemName;
            }
            set
            {
                _MeasureItemName = value;
            }
        }

        private decimal _Zgj;
        public decimal Zgj
        {
            get
            {
                return _Zgj;
            }
            set
            {
                _Zgj = value;
            }
        }

        private decimal _Zgr;
        public decimal Zgr
        {
            get
            {
                return _Zgr;
            }
            set
            {
                _Zgr = value;
            }
        }

        private string _Xmtz;
        public string Xmtz
        {
            get
            {
                return _Xmtz;
            }
            set
            {
                _Xmtz = value;
            }
        }

        private string _ISBiaoDi;
        public string ISBiaoDi
        {
            get
            {
                return _ISBiaoDi;
            }
            set
            {
                _ISBiaoDi = value;
            }
        }

        /// <summary>
        /// The _OK fields sit next to ZongHeUnitPrice, ZongHeTotalPrice and MeasureItemName and are
        /// loaded the same way as those columns. Nothing in this class relates one to the other.
        /// </summary>
        private decimal _ZongHeUnitPrice_OK;
        public decimal ZongHeUnitPrice_OK
        {
            get
            {
                return _ZongHeUnitPrice_OK;
            }
            set
            {
                _ZongHeUnitPrice_OK = value;
            }
        }

        private decimal _ZongHeTotalPrice_OK;
        public decimal ZongHeTotalPrice_OK
        {
            get
            {
                return _ZongHeTotalPrice_OK;
            }
            set
            {
                _ZongHeTotalPrice_OK = value;
            }
        }

        private string _ISValidCheckTZ;
        public string ISValidCheckTZ
        {
            get
            {
                return _ISValidCheckTZ;
            }
            set
            {
                _ISValidCheckTZ = value;
            }
        }

        private string _ISMathErrCheckTZ;

       public string ISMathErrCheckTZ
       {
           get
           {
               return _ISMathErrCheckTZ;
           }
           set
           {
               _ISMathErrCheckTZ = value;
           }
       }

        private string _GCType;
        public string GCType
        {
            get
            {
                return _GCType;
            }
            set
            {
                _GCType = value;
            }
        }

        private string _DuoQueX;
        public string DuoQueX
        {
            get
            {
                return _DuoQueX;
            }
            set
            {
                _DuoQueX = value;
            }
        }

        private string _MeasureItemName_OK;
        public string MeasureItemName_OK
        {
            get
            {
                return _MeasureItemName_OK;
            }
            set
            {
                _MeasureItemName_OK = value;
            }
        }
        #endregion
        /// <summary>
        /// 获取所有重复清单项
        /// </summary>
        /// <returns></returns>
        public Collection<PingBiao_TB_MeasureItem> GetRepeatQD()
        {           
            // Returns the list object itself, not a copy. Changes the caller makes to it show up
            // in later calls, and GetItems keeps appending to the same object.
            return col;
        }
        /// <summary>
        /// 获取清单数据
        /// </summary>
        /// <param name="BiaoDuanGuid">标段Guid</param>
        /// <param name="DanWeiGCNO">单位工程编码</param>
        /// <param name="DanWeiGuid">单位工程Guid</param>
        /// <returns></returns>
        public Dictionary<string, PingBiao_TB_MeasureItem> GetItems(string BiaoDuanGuid, string DanWeiGCNO, string DanWeiGuid)
        {
            // Holds at most one item per OrderNum. Clashing rows are recorded in col and never
            // overwrite the first entry.
            Dictionary<string, PingBiao_TB_MeasureItem> itemDic = new Dictionary<string, PingBiao_TB_MeasureItem>();
            // The database comes from the QingBiaoBase given to the constructor, so this method
            // works only on an instance built with a usable qbBase.
            Database db = qbBase.Db;
            string strSql;
            // The factory's ToString result is compared with the Oracle client factory's full type
            // name. Only that provider gets ':' placeholders, and every other provider, such as
            // SQL Server, gets '@'. A different Oracle provider would have a different type name
            // and fall through to the '@' form.
            if (db.DbProviderFactory.ToString() == "System.Data.OracleClient.OracleClientFactory")
            {
                strSql = "SELECT * FROM PingBiao_TB_MeasureItem WHERE  BiaoDuanGuid=:BiaoDuanGuid AND " +
                                            "DanWeiGCNO=:DanWeiGCNO AND DanWeiGuid=:DanWeiGuid ";
            }
            else
            {
                strSql = "SELECT * FROM PingBiao_TB_MeasureItem WHERE  BiaoDuanGuid=@BiaoDuanGuid AND " +
                                                              "DanWeiGCNO=@DanWeiGCNO AND DanWeiGuid=@DanWeiGuid ";
            }
            // The three filter values are bound as parameters and not spliced into the SQL text.
            // Quotes in a GUID or code string therefore cannot change the statement.
            DbCommand cmd = db.GetSqlStringCommand(strSql);
            // In ADO.NET a CommandTimeout of 0 means no limit, so a large bid section waits for
            // the query however long it runs instead of failing after the default timeout.
            cmd.CommandTimeout = 0;
            // Parameter names are given without a prefix. The same three calls serve both SQL
            // forms chosen above.
            db.AddInParameter(cmd, "BiaoDuanGuid", DbType.String, BiaoDuanGuid);
            db.AddInParameter(cmd, "DanWeiGCNO", DbType.String, DanWeiGCNO);
            db.AddInParameter(cmd, "DanWeiGuid", DbType.String, DanWeiGuid);
            // The reader is disposed when the loop ends or throws, and that frees the connection
            // the query used.
            using (IDataReader reader = db.ExecuteReader(cmd))
            {
                while (reader.Read())
                {
                    // Each row becomes a new instance sharing this qbBase. Its own col stays
                    // empty, because duplicates are recorded only on the instance running the
                    // query.
                    PingBiao_TB_MeasureItem item = new PingBiao_TB_MeasureItem(qbBase);
					// Every string column is copied only when it is not DBNull. A NULL in the
					// database therefore leaves the property null, not an empty string.
					if (!Convert.IsDBNull(reader["Row_ID"])) item.Row_ID = Convert.ToInt32(reader["Row_ID"]);
					if (!Convert.IsDBNull(reader["BiaoDuanGuid"])) item.BiaoDuanGuid = Convert.ToString(reader["BiaoDuanGuid"]);
					if (!Convert.IsDBNull(reader["BiaoDuanGuid"])) item.BiaoDuanGuid = Convert.ToString(reader["BiaoDuanGuid"]);
					if (!Convert.IsDBNull(reader["MeasureItemID"])) item.MeasureItemID = Convert.ToString(reader["MeasureItemID"]);
					if (!Convert.IsDBNull(reader["OrderNum"])) item.OrderNum = Convert.ToString(reader["OrderNum"]);
					if (!Convert.IsDBNull(reader["MeasureItemType"])) item.MeasureItemType = Convert.ToString(reader["MeasureItemType"]);
					if (!Convert.IsDBNull(reader["Unit"])) item.Unit = Convert.ToString(reader["Unit"]);
					// From here on, numeric columns go through ComFunction.IsDBNullOrEmpty and
					// ComFunction.ToDecimalNew with 0 as the second argument, whereas the string
					// columns use plain DBNull checks.
					if (ComFunction.IsDBNullOrEmpty(reader["Quantity"])) item.Quantity = ComFunction.ToDecimalNew(reader["Quantity"], 0);
					if (ComFunction.IsDBNullOrEmpty(reader["ZongHeUnitPrice"])) item.ZongHeUnitPrice = ComFunction.ToDecimalNew(reader["ZongHeUnitPrice"], 0);
					if (ComFunction.IsDBNullOrEmpty(reader["LaborUnitPrice"])) item.LaborUnitPrice = ComFunction.ToDecimalNew(reader["LaborUnitPrice"], 0);
					if (ComFunction.IsDBNullOrEmpty(reader["MaterialUnitPrice"])) item.MaterialUnitPrice = ComFunction.ToDecimalNew(reader["MaterialUnitPrice"], 0);
					if (ComFunction.IsDBNullOrEmpty(reader["MachineUnitPrice"])) item.MachineUnitPrice = ComFunction.ToDecimalNew(reader["MachineUnitPrice"], 0);
					if (ComFunction.IsDBNullOrEmpty(reader["OverheadUnitPrice"])) item.OverheadUnitPrice = ComFunction.ToDecimalNew(reader["OverheadUnitPrice"], 0);
					if (ComFunction.IsDBNullOrEmpty(reader["Profit"])) item.Profit = ComFunction.ToDecimalNew(reader["Profit"], 0);
					if (ComFunction.IsDBNullOrEmpty(reader["RiskUnitPrice"])) item.RiskUnitPrice = ComFunction.ToDecimalNew(reader["RiskUnitPrice"], 0);
					if (ComFunction.IsDBNullOrEmpty(reader["ZongHeTotalPrice"])) item.ZongHeTotalPrice = ComFunction.ToDecimalNew(reader["ZongHeTotalPrice"], 0);
					// The unit-project fields are filled from the row even though the query
					// already filters on DanWeiGCNO and DanWeiGuid. Every returned item therefore
					// carries the values it matched.
					if (!Convert.IsDBNull(reader["DANWEIGCNO"])) item.DANWEIGCNO = Convert.ToString(reader["DANWEIGCNO"]);
					if (!Convert.IsDBNull(reader["DanWeiGCName"])) item.DanWeiGCName = Convert.ToString(reader["DanWeiGCName"]);
					if (!Convert.IsDBNull(reader["DanWeiGuid"])) item.DanWeiGuid = Convert.ToString(reader["DanWeiGuid"]);
					if (!Convert.IsDBNull(reader["DanWeiName"])) item.DanWeiName = Convert.ToString(reader["DanWeiName"]);
					if (ComFunction.IsDBNullOrEmpty(reader["QuFeiJS"])) item.QuFeiJS = ComFunction.ToDecimalNew(reader["QuFeiJS"], 0);
					if (ComFunction.IsDBNullOrEmpty(reader["FeiLv"])) item.FeiLv = ComFunction.ToDecimalNew(reader["FeiLv"], 0);
					if (!Convert.IsDBNull(reader["Gcnr"])) item.Gcnr = Convert.ToString(reader["Gcnr"]);
					if (ComFunction.IsDBNullOrEmpty(reader["Zcf"])) item.Zcf = ComFunction.ToDecimalNew(reader["Zcf"], 0);
					if (ComFunction.IsDBNullOrEmpty(reader["Fcf"])) item.Fcf = ComFunction.ToDecimalNew(reader["Fcf"], 0);
					if (!Convert.IsDBNull(reader["Jsgz"])) item.Jsgz = Convert.ToString(reader["Jsgz"]);
					if (!Convert.IsDBNull(reader["MeasureItemName"])) item.MeasureItemName = Convert.ToString(reader["MeasureItemName"]);
					if (ComFunction.IsDBNullOrEmpty(reader["Zgj"])) item.Zgj = ComFunction.ToDecimalNew(reader["Zgj"], 0);
					if (ComFunction.IsDBNullOrEmpty(reader["Zgr"])) item.Zgr = ComFunction.ToDecimalNew(reader["Zgr"], 0);
					if (!Convert.IsDBNull(reader["Xmtz"])) item.Xmtz = Convert.ToString(reader["Xmtz"]);
					if (!Convert.IsDBNull(reader["ISBiaoDi"])) item.ISBiaoDi = Convert.ToString(reader["ISBiaoDi"]);
					if (ComFunction.IsDBNullOrEmpty(reader["ZongHeUnitPrice_OK"])) item.ZongHeUnitPrice_OK = ComFunction.ToDecimalNew(reader["ZongHeUnitPrice_OK"], 0);
					if (ComFunction.IsDBNullOrEmpty(reader["ZongHeTotalPrice_OK"])) item.ZongHeTotalPrice_OK = ComFunction.ToDecimalNew(reader["ZongHeTotalPrice_OK"], 0);
					if (!Convert.IsDBNull(reader["ISValidCheckTZ"])) item.ISValidCheckTZ = Convert.ToString(reader["ISValidCheckTZ"]);
					if (!Convert.IsDBNull(reader["ISMathErrCheckTZ"])) item.ISMathErrCheckTZ = Convert.ToString(reader["ISMathErrCheckTZ"]);
					if (!Convert.IsDBNull(reader["GCType"])) item.GCType = Convert.ToString(reader["GCType"]);
					if (!Convert.IsDBNull(reader["DuoQueX"])) item.DuoQueX = Convert.ToString(reader["DuoQueX"]);
					if (!Convert.IsDBNull(reader["MeasureItemName_OK"])) item.MeasureItemName_OK = Convert.ToString(reader["MeasureItemName_OK"]);

                    // The dictionary's Add is what detects clashes. It throws ArgumentException
                    // for a key already present and ArgumentNullException for a null key, and the
                    // catch below handles both the same way.
                    try
                    {
                        // Example: rows with OrderNum "A", "B", "A" in that order give a
                        // dictionary with keys "A" and "B". The first "A" item stays in the
                        // dictionary with Isduplicate true, and the third row ends up only in col,
                        // also flagged.
                        itemDic.Add(item.OrderNum, item);
                    }
                    catch
                    {
                        // The rejected row is kept in col so GetRepeatQD can report it, even
                        // though it is absent from the returned dictionary.
                        col.Add(item);
                        // The null test is needed because a row with null OrderNum also lands in
                        // this catch, and indexing the dictionary with null would throw an
                        // exception outside the handler. For a repeated key, it flags the item
                        // that was stored first.
                        if (item.OrderNum != null) itemDic[item.OrderNum].Isduplicate = true;
                        // Both items in a clash carry the flag, so callers walking the dictionary
                        // can tell which kept entries also have a rejected twin in col.
                        item.Isduplicate = true;
                    }
                }
            }
            // The command is disposed only after the using block has closed the reader, so the
            // reader never outlives its command.
            cmd.Dispose();
            cmd = null;
            return itemDic;
        }

        /// <summary>
        /// 获取清单数据
        /// </summary>
        /// <param name="BiaoDuanGuid">标段Guid</param>
        /// <param name="DanWeiGuid">单位工程Guid</param>
        /// <returns></returns>
        public Dictionary<string, Dictionary<string, PingBiao_TB_MeasureItem>> GetItems(string BiaoDuanGuid, string DanWeiGuid)
        {
            // The outer key is DanWeiGCNO and the inner dictionaries are keyed by OrderNum.
            // Duplicates are therefore detected per unit-project code. Example: rows (GCNO "1",
            // "A"), (GCNO "2", "A"), (GCNO "1", "A") give two inner dictionaries, one for "1" and
            // one for "2", each holding "A". Only the third row is a duplicate and goes to col.
            Dictionary<string, Dictionary<string, PingBiao_TB_MeasureItem>> danWeiGCItems = new Dictionary<string, Dictionary<string, PingBiao_TB_MeasureItem>>();
            Database db = qbBase.Db;
            string strSql;
            // The same provider test as the three-argument overload picks ':' for the Oracle
            // client factory and '@' for everything else.
            if (db.DbProviderFactory.ToString() == "System.Data.OracleClient.OracleClientFactory")
            {
                // The column list is explicit and leaves out BiaoDuanGuid and the audit columns.
                // The loop below sets BiaoDuanGuid from the argument, and those other columns are
                // not read at all.
                strSql = "SELECT Row_ID,MeasureItemID,OrderNum,MeasureItemType,Unit,Quantity,ZongHeUnitPrice," +
                         "LaborUnitPrice,MaterialUnitPrice,MachineUnitPrice,OverheadUnitPrice,Profit,RiskUnitPrice," +
                         "ZongHeTotalPrice,DanWeiGCNO,DanWeiGCName,DanWeiGuid,DanWeiName,QuFeiJS,FeiLv,Gcnr,Jsgz,Zcf,Fcf,Jsgz,MeasureItemName," +
                         "Zgj,Zgr,Xmtz,ISBiaoDi,ZongHeUnitPrice_OK,ZongHeTotalPrice_OK,ISValidCheckTZ,GCType,DuoQueX,MeasureItemName_OK,ISMathErrCheckTZ FROM PingBiao_TB_MeasureItem WHERE  BiaoDuanGuid=:BiaoDuanGuid AND " +
                                        "DanWeiGuid=:DanWeiGuid ";
            }
            else
            {
                strSql = "SELECT Row_ID,MeasureItemID,OrderNum,MeasureItemType,Unit,Quantity,ZongHeUnitPrice," +
                     "LaborUnitPrice,MaterialUnitPrice,MachineUnitPrice,OverheadUnitPrice,Profit,RiskUnitPrice," +
                     "ZongHeTotalPrice,DanWeiGCNO,DanWeiGCName,DanWeiGuid,DanWeiName,QuFeiJS,FeiLv,Gcnr,Jsgz,Zcf,Fcf,Jsgz,MeasureItemName," +
                     "Zgj,Zgr,Xmtz,ISBiaoDi,ZongHeUnitPrice_OK,ZongHeTotalPrice_OK,ISValidCheckTZ,GCType,DuoQueX,MeasureItemName_OK,ISMathErrCheckTZ FROM PingBiao_TB_MeasureItem WHERE  BiaoDuanGuid=@BiaoDuanGuid AND " +
                                        "DanWeiGuid=@DanWeiGuid ";
            }
            // Only BiaoDuanGuid and DanWeiGuid filter here, so one call returns the rows of every
            // DanWeiGCNO under that unit and bid section.
            DbCommand cmd = db.GetSqlStringCommand(strSql);
            // 0 again disables the command timeout, because this query can return more rows than
            // the per-unit-project overload.
            cmd.CommandTimeout = 0;
            db.AddInParameter(cmd, "BiaoDuanGuid", DbType.String, BiaoDuanGuid);
            db.AddInParameter(cmd, "DanWeiGuid", DbType.String, DanWeiGuid);
            using (IDataReader reader = db.ExecuteReader(cmd))
            {
                while (reader.Read())
                {
                    // DBNull.ToString() returns an empty string, so rows with a NULL DanWeiGCNO
                    // are grouped under the "" key instead of causing an error.
                    string DanWeiGCNO = (reader["DanWeiGCNO"]).ToString();
                    Dictionary<string, PingBiao_TB_MeasureItem> itemDic = null;
                    // The inner dictionary is looked up, or created and registered on the first
                    // row of each code. Rows of one code therefore accumulate in one dictionary
                    // whatever order the database returns them in.
                    if (danWeiGCItems.ContainsKey(DanWeiGCNO))
                        itemDic = danWeiGCItems[DanWeiGCNO];
                    else
                    {
                        // The new inner dictionary is added to the outer map before any item goes
                        // into it, so even a code whose only row is rejected still appears with an
                        // empty dictionary.
                        itemDic = new Dictionary<string, PingBiao_TB_MeasureItem>();
                        danWeiGCItems.Add(DanWeiGCNO, itemDic);
                    }
                    // Built the same way as in the other overload, apart from BiaoDuanGuid, which
                    // is not in this SELECT.
                    PingBiao_TB_MeasureItem item = new PingBiao_TB_MeasureItem(qbBase);
                    if (!Convert.IsDBNull(reader["Row_ID"])) item.Row_ID = Convert.ToInt32(reader["Row_ID"]);
                    // Copied from the argument because the column is not selected. It always
                    // equals the filter value the row matched.
                    item.BiaoDuanGuid = BiaoDuanGuid;
                    if (!Convert.IsDBNull(reader["MeasureItemID"])) item.MeasureItemID = Convert.ToString(reader["MeasureItemID"]);
                    if (!Convert.IsDBNull(reader["OrderNum"])) item.OrderNum = Convert.ToString(reader["OrderNum"]);
                    if (!Convert.IsDBNull(reader["MeasureItemType"])) item.MeasureItemType = Convert.ToString(reader["MeasureItemType"]);
                    if (!Convert.IsDBNull(reader["Unit"])) item.Unit = Convert.ToString(reader["Unit"]);
                    // The numeric columns use the same ComFunction calls as the other overload,
                    // and any field they leave unassigned stays 0m.
                    if (ComFunction.IsDBNullOrEmpty(reader["Quantity"])) item.Quantity = ComFunction.ToDecimalNew(reader["Quantity"], 0);
                    if (ComFunction.IsDBNullOrEmpty(reader["ZongHeUnitPrice"])) item.ZongHeUnitPrice = ComFunction.ToDecimalNew(reader["ZongHeUnitPrice"], 0);
                    if (ComFunction.IsDBNullOrEmpty(reader["LaborUnitPrice"])) item.LaborUnitPrice = ComFunction.ToDecimalNew(reader["LaborUnitPrice"], 0);
                    if (ComFunction.IsDBNullOrEmpty(reader["MaterialUnitPrice"])) item.MaterialUnitPrice = ComFunction.ToDecimalNew(reader["MaterialUnitPrice"], 0);
                    if (ComFunction.IsDBNullOrEmpty(reader["MachineUnitPrice"])) item.MachineUnitPrice = ComFunction.ToDecimalNew(reader["MachineUnitPrice"], 0);
                    if (ComFunction.IsDBNullOrEmpty(reader["OverheadUnitPrice"])) item.OverheadUnitPrice = ComFunction.ToDecimalNew(reader["OverheadUnitPrice"], 0);
                    if (ComFunction.IsDBNullOrEmpty(reader["Profit"])) item.Profit = ComFunction.ToDecimalNew(reader["Profit"], 0);
                    if (ComFunction.IsDBNullOrEmpty(reader["RiskUnitPrice"])) item.RiskUnitPrice = ComFunction.ToDecimalNew(reader["RiskUnitPrice"], 0);
                    if (ComFunction.IsDBNullOrEmpty(reader["ZongHeTotalPrice"])) item.ZongHeTotalPrice = ComFunction.ToDecimalNew(reader["ZongHeTotalPrice"], 0);
                    // DANWEIGCNO is stored on the item as well as used as the outer key. Here a
                    // NULL leaves the property null while the group key is "".
                    if (!Convert.IsDBNull(reader["DANWEIGCNO"])) item.DANWEIGCNO = Convert.ToString(reader["DANWEIGCNO"]);
                    if (!Convert.IsDBNull(reader["DanWeiGCName"])) item.DanWeiGCName = Convert.ToString(reader["DanWeiGCName"]);
                    if (!Convert.IsDBNull(reader["DanWeiGuid"])) item.DanWeiGuid = Convert.ToString(reader["DanWeiGuid"]);
                    if (!Convert.IsDBNull(reader["DanWeiName"])) item.DanWeiName = Convert.ToString(reader["DanWeiName"]);
                    if (ComFunction.IsDBNullOrEmpty(reader["QuFeiJS"])) item.QuFeiJS = ComFunction.ToDecimalNew(reader["QuFeiJS"], 0);
                    if (ComFunction.IsDBNullOrEmpty(reader["FeiLv"])) item.FeiLv = ComFunction.ToDecimalNew(reader["FeiLv"], 0);
                    if (!Convert.IsDBNull(reader["Gcnr"])) item.Gcnr = Convert.ToString(reader["Gcnr"]);
                    if (ComFunction.IsDBNullOrEmpty(reader["Zcf"])) item.Zcf = ComFunction.ToDecimalNew(reader["Zcf"], 0);
                    if (ComFunction.IsDBNullOrEmpty(reader["Fcf"])) item.Fcf = ComFunction.ToDecimalNew(reader["Fcf"], 0);
                    if (!Convert.IsDBNull(reader["Jsgz"])) item.Jsgz = Convert.ToString(reader["Jsgz"]);
                    if (!Convert.IsDBNull(reader["MeasureItemName"])) item.MeasureItemName = Convert.ToString(reader["MeasureItemName"]);
                    if (ComFunction.IsDBNullOrEmpty(reader["Zgj"])) item.Zgj = ComFunction.ToDecimalNew(reader["Zgj"], 0);
                    if (ComFunction.IsDBNullOrEmpty(reader["Zgr"])) item.Zgr = ComFunction.ToDecimalNew(reader["Zgr"], 0);
                    if (!Convert.IsDBNull(reader["Xmtz"])) item.Xmtz = Convert.ToString(reader["Xmtz"]);
                    if (!Convert.IsDBNull(reader["ISBiaoDi"])) item.ISBiaoDi = Convert.ToString(reader["ISBiaoDi"]);
                    if (ComFunction.IsDBNullOrEmpty(reader["ZongHeUnitPrice_OK"])) item.ZongHeUnitPrice_OK = ComFunction.ToDecimalNew(reader["ZongHeUnitPrice_OK"], 0);
                    if (ComFunction.IsDBNullOrEmpty(reader["ZongHeTotalPrice_OK"])) item.ZongHeTotalPrice_OK = ComFunction.ToDecimalNew(reader["ZongHeTotalPrice_OK"], 0);
                    if (!Convert.IsDBNull(reader["ISValidCheckTZ"])) item.ISValidCheckTZ = Convert.ToString(reader["ISValidCheckTZ"]);
                    if (!Convert.IsDBNull(reader["ISMathErrCheckTZ"])) item.ISMathErrCheckTZ = Convert.ToString(reader["ISMathErrCheckTZ"]);
                    if (!Convert.IsDBNull(reader["GCType"])) item.GCType = Convert.ToString(reader["GCType"]);
                    if (!Convert.IsDBNull(reader["DuoQueX"])) item.DuoQueX = Convert.ToString(reader["DuoQueX"]);
                    if (!Convert.IsDBNull(reader["MeasureItemName_OK"])) item.MeasureItemName_OK = Convert.ToString(reader["MeasureItemName_OK"]);

                    // The clash check runs against the inner dictionary for this row's DanWeiGCNO
                    // only. The same OrderNum under two codes is not treated as a duplicate.
                    try
                    {
                        itemDic.Add(item.OrderNum, item);
                    }
                    catch
                    {
                        // All clashes from every code go into the one col list of this instance,
                        // so GetRepeatQD does not say which DanWeiGCNO a rejected row came from
                        // unless the caller reads its DANWEIGCNO property.
                        col.Add(item);
                        // Needed for the null-key case as above. Otherwise it flags the item
                        // already stored under this OrderNum in the same code's dictionary.
                        if (item.OrderNum != null) itemDic[item.OrderNum].Isduplicate = true;
                        item.Isduplicate = true;
                    }
                }
            }
            // Runs after the using block has closed the reader, which is the same order as in the
            // other overload.
            cmd.Dispose();
            cmd = null;
            // The returned map may contain an empty inner dictionary, and its keys include "" when
            // some rows had no DanWeiGCNO.
            return danWeiGCItems;
        }

        #endregion
    }
}
