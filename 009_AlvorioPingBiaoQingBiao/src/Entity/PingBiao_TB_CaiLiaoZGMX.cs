/*
 * Maps rows of the PingBiao_TB_CaiLiaoZGMX table to objects of this same class, and loads them for
 * one BiaoDuanGuid at three grouping depths. Each GetItems overload builds a parameterized SELECT
 * whose placeholder prefix depends on the provider behind qbBase.Db. It reads every matching row
 * into a fresh instance that shares the caller's qbBase, and files that instance under its Clbh
 * inside dictionaries keyed by DanWeiGuid and/or DanWeiGCNO. A row that cannot be added to its
 * innermost dictionary is appended instead to the calling instance's col list, which GetRepeatQD
 * returns. Call GetItems before GetRepeatQD on the same instance, because col is filled only as a
 * side effect of loading and is never cleared between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Collections.ObjectModel;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Xml.XPath;
namespace Alvorio.PingBiao.QingBiao.Entity
{
    /// <summary>
    /// 类PingBiao_TB_CaiLiaoZGMX
    /// 表PingBiao_TB_CaiLiaoZGMX 的实体类 
    /// </summary>
    [Serializable]
    public class PingBiao_TB_CaiLiaoZGMX
    {
        /// <summary>
        /// Backing fields for the public properties. The loaders fill them only from columns that
        /// pass their null checks, so a skipped string stays null and a skipped decimal stays 0.
        /// </summary>
        private string _BelongXiaQuCode;
        /// <summary>
        /// None of the GetItems overloads set BelongXiaQuCode, OperateUserName, OperateDate,
        /// Row_ID, YearFlag or RowGuid. On loaded objects these stay null, DateTime.MinValue and 0,
        /// even in the SELECT * overload.
        /// </summary>
        private string _OperateUserName;
        private DateTime _OperateDate;
        private int _Row_ID;
        private string _YearFlag;
        private string _RowGuid;
        private string _Xh;
        private string _Mc;
        private string _Ggxh;
        private string _Dw;
        /// <summary>
        /// Sl, Dj and Hj, together with Hj_OK and Dj_OK further down, are the only decimal columns,
        /// and they are loaded through ComFunction rather than through Convert.IsDBNull.
        /// </summary>
        private decimal _Sl;
        private decimal _Dj;
        private decimal _Hj;
        private string _Bz;
        private string _BiaoDuanGuid;
        private string _DanWeiGuid;
        private string _DanWeiName;
        private string _DanWeiGCNO;
        private string _RcjId;
        private string _Clbh;
        private string _DanWeiGCName;
        /// <summary>
        /// Hj_OK, Mc_OK, Ggxh_OK, Dw_OK and Dj_OK are read from like-named columns next to Hj, Mc,
        /// Ggxh, Dw and Dj. Nothing in this class derives one set from the other.
        /// </summary>
        private decimal _Hj_OK;
        private string _ISBiaoDi;
        private string _DuoQueX;
        private string _ISMathErrCheckTZ;
        private string _GCType;
        private string _ISValidCheckTZ;
        private string _Mc_OK;
        private string _Ggxh_OK;
        private string _Dw_OK;
        private decimal _Dj_OK;
        /// <summary>
        /// Collects rows that GetItems could not add to their innermost dictionary: a later row
        /// with a Clbh already present in the same group, or a row whose Clbh is null. The list
        /// belongs to the instance that ran GetItems and grows across calls.
        /// </summary>
        private List<PingBiao_TB_CaiLiaoZGMX> col = new List<PingBiao_TB_CaiLiaoZGMX>();
        /// <summary>
        /// Supplies the Enterprise Library Database that every GetItems overload queries, and is
        /// handed on to each loaded object. If it is null, GetItems throws NullReferenceException
        /// at qbBase.Db.
        /// </summary>
        private QingBiaoBase qbBase = null;
        /// <summary>
        /// This is the only constructor, so every instance, including each one built per row,
        /// carries a QingBiaoBase reference. The reference is stored without any check.
        /// </summary>
        public PingBiao_TB_CaiLiaoZGMX(QingBiaoBase qbBase)
        {
            this.qbBase = qbBase;
        }
        /// <summary>
        /// The properties below are plain get/set wrappers with no validation or conversion, so any
        /// value, including null, is stored as given.
        /// </summary>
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
        public string Xh
        {
            get { return _Xh; }
            set { _Xh = value; }
        }
        public string Mc
        {
            get { return _Mc; }
            set { _Mc = value; }
        }
        public string Ggxh
        {
            get { return _Ggxh; }
            set { _Ggxh = value; }
        }
        public string Dw
        {
            get { return _Dw; }
            set { _Dw = value; }
        }
        /// <summary>
        /// Sl, Dj and Hj are each loaded on their own; no loader compares Hj with Sl multiplied by
        /// Dj.
        /// </summary>
        public decimal Sl
        {
            get { return _Sl; }
            set { _Sl = value; }
        }
        public decimal Dj
        {
            get { return _Dj; }
            set { _Dj = value; }
        }
        public decimal Hj
        {
            get { return _Hj; }
            set { _Hj = value; }
        }
        public string Bz
        {
            get { return _Bz; }
            set { _Bz = value; }
        }
        /// <summary>
        /// The first and third overloads copy this from the method argument, because their SELECT
        /// lists leave out the BiaoDuanGuid column. The second overload reads it from the row.
        /// </summary>
        public string BiaoDuanGuid
        {
            get { return _BiaoDuanGuid; }
            set { _BiaoDuanGuid = value; }
        }
        public string DanWeiGuid
        {
            get { return _DanWeiGuid; }
            set { _DanWeiGuid = value; }
        }
        public string DanWeiName
        {
            get { return _DanWeiName; }
            set { _DanWeiName = value; }
        }
        /// <summary>
        /// Middle grouping key in the first and third overloads; rows with a NULL value here are
        /// grouped under the empty string.
        /// </summary>
        public string DanWeiGCNO
        {
            get { return _DanWeiGCNO; }
            set { _DanWeiGCNO = value; }
        }
        public string RcjId
        {
            get { return _RcjId; }
            set { _RcjId = value; }
        }
        /// <summary>
        /// Key of the innermost dictionary in every GetItems result, so its value decides which
        /// rows count as repeats and end up in col.
        /// </summary>
        public string Clbh
        {
            get { return _Clbh; }
            set { _Clbh = value; }
        }
        public string DanWeiGCName
        {
            get { return _DanWeiGCName; }
            set { _DanWeiGCName = value; }
        }
        public decimal Hj_OK
        {
            get { return _Hj_OK; }
            set { _Hj_OK = value; }
        }
        public string ISBiaoDi
        {
            get { return _ISBiaoDi; }
            set { _ISBiaoDi = value; }
        }
        public string DuoQueX
        {
            get { return _DuoQueX; }
            set { _DuoQueX = value; }
        }
        public string ISMathErrCheckTZ
        {
            get { return _ISMathErrCheckTZ; }
            set { _ISMathErrCheckTZ = value; }
        }
        public string GCType
        {
            get { return _GCType; }
            set { _GCType = value; }
        }
        public string ISValidCheckTZ
        {
            get { return _ISValidCheckTZ; }
            set { _ISValidCheckTZ = value; }
        }
        public string Mc_OK
        {
            get { return _Mc_OK; }
            set { _Mc_OK = value; }
        }
        public string Ggxh_OK
        {
            get { return _Ggxh_OK; }
            set { _Ggxh_OK = value; }
        }
        public string Dw_OK
        {
            get { return _Dw_OK; }
            set { _Dw_OK = value; }
        }
        public decimal Dj_OK
        {
            get { return _Dj_OK; }
            set { _Dj_OK = value; }
        }

        /// <summary>
        /// Returns the live col list, not a copy. It holds, in read order, the repeat rows from
        /// every GetItems call made on this instance so far, and it is empty before the first call.
        /// </summary>
        public List<PingBiao_TB_CaiLiaoZGMX> GetRepeatQD()
        {
            return col;
        }

        /// <summary>
        /// 根据标段GUID得到该标段的所有材料
        /// </summary>
        /// <param name="BiaoDuanGuid">标段GUID</param>
        /// <returns></returns>
        public Dictionary<string, Dictionary<string, Dictionary<string, PingBiao_TB_CaiLiaoZGMX>>> GetItems(string BiaoDuanGuid)
        {
            //======以单位工程的DanWeiGCNO为key,value再以一个单位工程唯一，而DanWeiGCNO保持了唯一性----在工程中计价软件中的汇总中包含了多个单位的单位工程，但是单位不一样的情况下单位工程名称会一样,依据此判断决定在上传的时候保存DanWeiGCNO---
            Dictionary<string, Dictionary<string, Dictionary<string, PingBiao_TB_CaiLiaoZGMX>>> dic = new Dictionary<string, Dictionary<string, Dictionary<string, PingBiao_TB_CaiLiaoZGMX>>>();
            // Result shape is DanWeiGuid → DanWeiGCNO → Clbh → row. Every row of the BiaoDuanGuid
            // lands in exactly one innermost slot or in col.
            Database db1;
            db1 = qbBase.Db;
            string sb;
            // OracleClient binds variables with a colon prefix, while the other providers here
            // take @. The factory's type name selects the SQL text, and any factory whose name
            // differs from that exact string gets the @ form.
            if (db1.DbProviderFactory.ToString() != "System.Data.OracleClient.OracleClientFactory")
                sb = "SELECT Xh,Mc,Ggxh,Dw,Sl,Dj,Hj,Bz,DanWeiGuid,DanWeiName,DanWeiGCNO,RcjId,Clbh,DanWeiGCName,Hj_OK,ISBiaoDi,DuoQueX,ISMathErrCheckTZ,GCType,ISValidCheckTZ,Mc_OK,Ggxh_OK,Dw_OK,Dj_OK FROM PingBiao_TB_CaiLiaoZGMX WHERE  BiaoDuanGuid=@BiaoDuanGuid ";
            else
                sb = "SELECT Xh,Mc,Ggxh,Dw,Sl,Dj,Hj,Bz,DanWeiGuid,DanWeiName,DanWeiGCNO,RcjId,Clbh,DanWeiGCName,Hj_OK,ISBiaoDi,DuoQueX,ISMathErrCheckTZ,GCType,ISValidCheckTZ,Mc_OK,Ggxh_OK,Dw_OK,Dj_OK FROM PingBiao_TB_CaiLiaoZGMX WHERE  BiaoDuanGuid=:BiaoDuanGuid ";
            System.Data.Common.DbCommand dbCommand = db1.GetSqlStringCommand(sb);
            // A CommandTimeout of 0 removes the time limit, so a large BiaoDuanGuid is read to the
            // end however long the query runs.
            dbCommand.CommandTimeout = 0;
            // The parameter is added under its bare name, which matches the text after the prefix
            // in both SQL variants.
            db1.AddInParameter(dbCommand, "BiaoDuanGuid", DbType.String, BiaoDuanGuid);
            using (IDataReader dr = db1.ExecuteReader(dbCommand))
            {
                // Rows are handled in reader order, and that order decides which of two same-Clbh
                // rows stays in the dictionary and which goes to col. The SQL has no ORDER BY, so
                // the database chooses that order.
                while (dr.Read())
                {
                    // DBNull.ToString() yields an empty string, so a row with NULL DanWeiGCNO or
                    // DanWeiGuid is still grouped, under "", instead of failing.
                    string key2 = dr["DanWeiGCNO"].ToString();
                    string key = dr["DanWeiGuid"].ToString();
                    Dictionary<string, Dictionary<string, PingBiao_TB_CaiLiaoZGMX>> tbdic = null;
                    // Get-or-create the per-DanWeiGuid map: the first row for a DanWeiGuid creates
                    // it, and later rows reuse the same instance.
                    if (dic.ContainsKey(key))
                        tbdic = dic[key];
                    else
                    {
                        tbdic = new Dictionary<string, Dictionary<string, PingBiao_TB_CaiLiaoZGMX>>();
                        dic.Add(key, tbdic);
                    }
                    Dictionary<string, PingBiao_TB_CaiLiaoZGMX> tmpdic = null;
                    // The same get-or-create step one level down, keyed by DanWeiGCNO inside the
                    // current DanWeiGuid.
                    if (tbdic.ContainsKey(key2))
                        tmpdic = tbdic[key2];
                    else
                    {
                        tmpdic = new Dictionary<string, PingBiao_TB_CaiLiaoZGMX>();
                        tbdic.Add(key2, tmpdic);
                    }
                    // Each row gets a new instance sharing qbBase. Its own col stays empty,
                    // because only the instance running this loop collects repeats.
                    PingBiao_TB_CaiLiaoZGMX CaiLiaoZGMX = new PingBiao_TB_CaiLiaoZGMX(qbBase);
                    // String columns are copied only when they are not DBNull, which leaves the
                    // property null for NULL columns instead of setting it to an empty string.
                    if (!Convert.IsDBNull(dr["Xh"]))
                    {
                        CaiLiaoZGMX.Xh = Convert.ToString(dr["Xh"]);
                    }
                    if (!Convert.IsDBNull(dr["Mc"]))
                    {
                        CaiLiaoZGMX.Mc = Convert.ToString(dr["Mc"]);
                    }
                    if (!Convert.IsDBNull(dr["Ggxh"]))
                    {
                        CaiLiaoZGMX.Ggxh = Convert.ToString(dr["Ggxh"]);
                    }
                    if (!Convert.IsDBNull(dr["Dw"]))
                    {
                        CaiLiaoZGMX.Dw = Convert.ToString(dr["Dw"]);
                    }
                    // Decimal columns are assigned only when ComFunction.IsDBNullOrEmpty returns
                    // true, using ComFunction.ToDecimalNew with a second argument of 0. When the
                    // check returns false, the property keeps decimal's default of 0.
                    if (ComFunction.IsDBNullOrEmpty(dr["Sl"]))
                    {
                        CaiLiaoZGMX.Sl = ComFunction.ToDecimalNew(dr["Sl"], 0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["Dj"]))
                    {
                        CaiLiaoZGMX.Dj = ComFunction.ToDecimalNew(dr["Dj"], 0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["Hj"]))
                    {
                        CaiLiaoZGMX.Hj = ComFunction.ToDecimalNew(dr["Hj"], 0);
                    }
                    if (!Convert.IsDBNull(dr["Bz"]))
                    {
                        CaiLiaoZGMX.Bz = Convert.ToString(dr["Bz"]);
                    }
                    CaiLiaoZGMX.BiaoDuanGuid = BiaoDuanGuid;

                    if (!Convert.IsDBNull(dr["DanWeiGuid"]))
                    {
                        CaiLiaoZGMX.DanWeiGuid = Convert.ToString(dr["DanWeiGuid"]);
                    }
                    if (!Convert.IsDBNull(dr["DanWeiName"]))
                    {
                        CaiLiaoZGMX.DanWeiName = Convert.ToString(dr["DanWeiName"]);
                    }
                    if (!Convert.IsDBNull(dr["DanWeiGCNO"]))
                    {
                        CaiLiaoZGMX.DanWeiGCNO = Convert.ToString(dr["DanWeiGCNO"]);
                    }
                    if (!Convert.IsDBNull(dr["RcjId"]))
                    {
                        CaiLiaoZGMX.RcjId = Convert.ToString(dr["RcjId"]);
                    }
                    if (!Convert.IsDBNull(dr["Clbh"]))
                    {
                        CaiLiaoZGMX.Clbh = Convert.ToString(dr["Clbh"]);
                    }
                    if (!Convert.IsDBNull(dr["DanWeiGCName"]))
                    {
                        CaiLiaoZGMX.DanWeiGCName = Convert.ToString(dr["DanWeiGCName"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["Hj_OK"]))
                    {
                        CaiLiaoZGMX.Hj_OK = ComFunction.ToDecimalNew(dr["Hj_OK"], 0);
                    }
                    if (!Convert.IsDBNull(dr["ISBiaoDi"]))
                    {
                        CaiLiaoZGMX.ISBiaoDi = Convert.ToString(dr["ISBiaoDi"]);
                    }
                    if (!Convert.IsDBNull(dr["DuoQueX"]))
                    {
                        CaiLiaoZGMX.DuoQueX = Convert.ToString(dr["DuoQueX"]);
                    }
                    if (!Convert.IsDBNull(dr["ISMathErrCheckTZ"]))
                    {
                        CaiLiaoZGMX.ISMathErrCheckTZ = Convert.ToString(dr["ISMathErrCheckTZ"]);
                    }
                    if (!Convert.IsDBNull(dr["GCType"]))
                    {
                        CaiLiaoZGMX.GCType = Convert.ToString(dr["GCType"]);
                    }
                    if (!Convert.IsDBNull(dr["ISValidCheckTZ"]))
                    {
                        CaiLiaoZGMX.ISValidCheckTZ = Convert.ToString(dr["ISValidCheckTZ"]);
                    }
                    if (!Convert.IsDBNull(dr["Mc_OK"]))
                    {
                        CaiLiaoZGMX.Mc_OK = Convert.ToString(dr["Mc_OK"]);
                    }
                    if (!Convert.IsDBNull(dr["Ggxh_OK"]))
                    {
                        CaiLiaoZGMX.Ggxh_OK = Convert.ToString(dr["Ggxh_OK"]);
                    }
                    if (!Convert.IsDBNull(dr["Dw_OK"]))
                    {
                        CaiLiaoZGMX.Dw_OK = Convert.ToString(dr["Dw_OK"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["Dj_OK"]))
                    {
                        CaiLiaoZGMX.Dj_OK = ComFunction.ToDecimalNew(dr["Dj_OK"], 0);
                    }

                    // Add throws when this Clbh is already in the current DanWeiGuid/DanWeiGCNO
                    // group, or when Clbh is null. The bare catch takes either case, and any other
                    // exception, and moves the row to col. Example: rows A/1/C01 then A/1/C01
                    // leave the first in dic["A"]["1"]["C01"] and the second in col, while A/2/C01
                    // is kept because it falls in another group.
                    try
                    {
                        tmpdic.Add(CaiLiaoZGMX.Clbh, CaiLiaoZGMX);
                    }
                    catch
                    {
                        col.Add(CaiLiaoZGMX);
                    }

                }
            }
            // Runs after the using block has closed the reader, so the command is disposed only
            // once no reader depends on it.
            dbCommand.Dispose();
            dbCommand = null;
            // An unknown BiaoDuanGuid yields an empty outer dictionary, never null.
            return dic;
        }

        /// <summary>
        /// 根据标段GUID得到该标段的所有材料
        /// </summary>
        /// <param name="BiaoDuanGuid">标段GUID</param>
        /// <returns></returns>
        public Dictionary<string, PingBiao_TB_CaiLiaoZGMX> GetItems(string BiaoDuanGuid, string DanWeiGCNO, string DanWeiGuid)
        {
            // Flat Clbh → row map. Rows must match all three arguments, so only one
            // DanWeiGuid/DanWeiGCNO group is read and no nesting is needed.
            Dictionary<string, PingBiao_TB_CaiLiaoZGMX> dic = new Dictionary<string, PingBiao_TB_CaiLiaoZGMX>();
            Database db1;
            db1 = qbBase.Db;
            string sb;
            // Same provider test as the other overloads; all three placeholders take the chosen
            // prefix.
            if (db1.DbProviderFactory.ToString() != "System.Data.OracleClient.OracleClientFactory")
                sb = "SELECT * FROM PingBiao_TB_CaiLiaoZGMX WHERE  BiaoDuanGuid=@BiaoDuanGuid AND DanWeiGCNO=@DanWeiGCNO AND DanWeiGuid=@DanWeiGuid ";
            else
                sb = "SELECT * FROM PingBiao_TB_CaiLiaoZGMX WHERE  BiaoDuanGuid=:BiaoDuanGuid AND DanWeiGCNO=:DanWeiGCNO AND DanWeiGuid=:DanWeiGuid ";
            // SELECT * returns every column, but only the names looked up below are copied into
            // the object.
            System.Data.Common.DbCommand dbCommand = db1.GetSqlStringCommand(sb);
            dbCommand.CommandTimeout = 0;
            db1.AddInParameter(dbCommand, "BiaoDuanGuid", DbType.String, BiaoDuanGuid);
            db1.AddInParameter(dbCommand, "DanWeiGCNO", DbType.String, DanWeiGCNO);
            db1.AddInParameter(dbCommand, "DanWeiGuid", DbType.String, DanWeiGuid);
            using (IDataReader dr = db1.ExecuteReader(dbCommand))
            {
                // Reader order again decides which same-Clbh row is kept and which goes to col.
                while (dr.Read())
                {
                    // Fresh per-row instance with its own empty col; repeats are gathered only on
                    // the instance running this query.
                    PingBiao_TB_CaiLiaoZGMX CaiLiaoZGMX = new PingBiao_TB_CaiLiaoZGMX(qbBase);
                    if (!Convert.IsDBNull(dr["Xh"]))
                    {
                        CaiLiaoZGMX.Xh = Convert.ToString(dr["Xh"]);
                    }
                    if (!Convert.IsDBNull(dr["Mc"]))
                    {
                        CaiLiaoZGMX.Mc = Convert.ToString(dr["Mc"]);
                    }
                    if (!Convert.IsDBNull(dr["Ggxh"]))
                    {
                        CaiLiaoZGMX.Ggxh = Convert.ToString(dr["Ggxh"]);
                    }
                    if (!Convert.IsDBNull(dr["Dw"]))
                    {
                        CaiLiaoZGMX.Dw = Convert.ToString(dr["Dw"]);
                    }
                    // The same ComFunction condition as in the first overload governs Sl, Dj, Hj,
                    // Hj_OK and Dj_OK here.
                    if (ComFunction.IsDBNullOrEmpty(dr["Sl"]))
                    {
                        CaiLiaoZGMX.Sl = ComFunction.ToDecimalNew(dr["Sl"], 0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["Dj"]))
                    {
                        CaiLiaoZGMX.Dj = ComFunction.ToDecimalNew(dr["Dj"], 0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["Hj"]))
                    {
                        CaiLiaoZGMX.Hj = ComFunction.ToDecimalNew(dr["Hj"], 0);
                    }
                    if (!Convert.IsDBNull(dr["Bz"]))
                    {
                        CaiLiaoZGMX.Bz = Convert.ToString(dr["Bz"]);
                    }
                    // Unlike the other two overloads, BiaoDuanGuid is read from the row, because
                    // SELECT * includes it. It is the value that passed the WHERE filter.
                    if (!Convert.IsDBNull(dr["BiaoDuanGuid"]))
                    {
                        CaiLiaoZGMX.BiaoDuanGuid = Convert.ToString(dr["BiaoDuanGuid"]);
                    }
                    if (!Convert.IsDBNull(dr["DanWeiGuid"]))
                    {
                        CaiLiaoZGMX.DanWeiGuid = Convert.ToString(dr["DanWeiGuid"]);
                    }
                    if (!Convert.IsDBNull(dr["DanWeiName"]))
                    {
                        CaiLiaoZGMX.DanWeiName = Convert.ToString(dr["DanWeiName"]);
                    }
                    if (!Convert.IsDBNull(dr["DanWeiGCNO"]))
                    {
                        CaiLiaoZGMX.DanWeiGCNO = Convert.ToString(dr["DanWeiGCNO"]);
                    }
                    if (!Convert.IsDBNull(dr["RcjId"]))
                    {
                        CaiLiaoZGMX.RcjId = Convert.ToString(dr["RcjId"]);
                    }
                    if (!Convert.IsDBNull(dr["Clbh"]))
                    {
                        CaiLiaoZGMX.Clbh = Convert.ToString(dr["Clbh"]);
                    }
                    if (!Convert.IsDBNull(dr["DanWeiGCName"]))
                    {
                        CaiLiaoZGMX.DanWeiGCName = Convert.ToString(dr["DanWeiGCName"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["Hj_OK"]))
                    {
                        CaiLiaoZGMX.Hj_OK = ComFunction.ToDecimalNew(dr["Hj_OK"], 0);
                    }
                    if (!Convert.IsDBNull(dr["ISBiaoDi"]))
                    {
                        CaiLiaoZGMX.ISBiaoDi = Convert.ToString(dr["ISBiaoDi"]);
                    }
                    if (!Convert.IsDBNull(dr["DuoQueX"]))
                    {
                        CaiLiaoZGMX.DuoQueX = Convert.ToString(dr["DuoQueX"]);
                    }
                    if (!Convert.IsDBNull(dr["ISMathErrCheckTZ"]))
                    {
                        CaiLiaoZGMX.ISMathErrCheckTZ = Convert.ToString(dr["ISMathErrCheckTZ"]);
                    }
                    if (!Convert.IsDBNull(dr["GCType"]))
                    {
                        CaiLiaoZGMX.GCType = Convert.ToString(dr["GCType"]);
                    }
                    if (!Convert.IsDBNull(dr["ISValidCheckTZ"]))
                    {
                        CaiLiaoZGMX.ISValidCheckTZ = Convert.ToString(dr["ISValidCheckTZ"]);
                    }
                    if (!Convert.IsDBNull(dr["Mc_OK"]))
                    {
                        CaiLiaoZGMX.Mc_OK = Convert.ToString(dr["Mc_OK"]);
                    }
                    if (!Convert.IsDBNull(dr["Ggxh_OK"]))
                    {
                        CaiLiaoZGMX.Ggxh_OK = Convert.ToString(dr["Ggxh_OK"]);
                    }
                    if (!Convert.IsDBNull(dr["Dw_OK"]))
                    {
                        CaiLiaoZGMX.Dw_OK = Convert.ToString(dr["Dw_OK"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["Dj_OK"]))
                    {
                        CaiLiaoZGMX.Dj_OK = ComFunction.ToDecimalNew(dr["Dj_OK"], 0);
                    }

                    // Clbh is the only key here, so a second row with the same Clbh in this
                    // DanWeiGCNO/DanWeiGuid pair, or any row with a null Clbh, goes to col.
                    try
                    {
                        dic.Add(CaiLiaoZGMX.Clbh, CaiLiaoZGMX);
                    }
                    catch
                    {
                        col.Add(CaiLiaoZGMX);
                    }

                }
            }
            // The command is disposed after the reader has been closed by the using block.
            dbCommand.Dispose();
            dbCommand = null;
            // Returns an empty dictionary when no row matches all three arguments.
            return dic;
        }

        /// <summary>
        /// 根据标段GUID得到该标段的所有材料
        /// </summary>
        /// <param name="BiaoDuanGuid">标段GUID</param>
        /// <returns></returns>
        public Dictionary<string, Dictionary<string, PingBiao_TB_CaiLiaoZGMX>> GetItems(string BiaoDuanGuid, string DanWeiGuid)
        {
            //======以单位工程的DanWeiGCNO为key,value再以一个单位工程唯一，而DanWeiGCNO保持了唯一性----在工程中计价软件中的汇总中包含了多个单位的单位工程，但是单位不一样的情况下单位工程名称会一样,依据此判断决定在上传的时候保存DanWeiGCNO---
            Dictionary<string, Dictionary<string, PingBiao_TB_CaiLiaoZGMX>> dic = new Dictionary<string, Dictionary<string, PingBiao_TB_CaiLiaoZGMX>>();
            // Result shape is DanWeiGCNO → Clbh → row for a single DanWeiGuid, which is one branch
            // of what the first overload builds.
            Database db1;
            db1 = qbBase.Db;
            string sb;
            // The placeholder prefix is chosen by the same factory-name test, for both
            // BiaoDuanGuid and DanWeiGuid.
            if (db1.DbProviderFactory.ToString() != "System.Data.OracleClient.OracleClientFactory")
                sb = "SELECT Xh,Mc,Ggxh,Dw,Sl,Dj,Hj,Bz,DanWeiGuid,DanWeiName,DanWeiGCNO,RcjId,Clbh,DanWeiGCName,Hj_OK,ISBiaoDi,DuoQueX,ISMathErrCheckTZ,GCType,ISValidCheckTZ,Mc_OK,Ggxh_OK,Dw_OK,Dj_OK FROM PingBiao_TB_CaiLiaoZGMX WHERE  BiaoDuanGuid=@BiaoDuanGuid AND DanWeiGuid=@DanWeiGuid ";
            else
                sb = "SELECT Xh,Mc,Ggxh,Dw,Sl,Dj,Hj,Bz,DanWeiGuid,DanWeiName,DanWeiGCNO,RcjId,Clbh,DanWeiGCName,Hj_OK,ISBiaoDi,DuoQueX,ISMathErrCheckTZ,GCType,ISValidCheckTZ,Mc_OK,Ggxh_OK,Dw_OK,Dj_OK FROM PingBiao_TB_CaiLiaoZGMX WHERE  BiaoDuanGuid=:BiaoDuanGuid AND DanWeiGuid=:DanWeiGuid ";
            System.Data.Common.DbCommand dbCommand = db1.GetSqlStringCommand(sb);
            // No command time limit, as in the other overloads.
            dbCommand.CommandTimeout = 0;
            db1.AddInParameter(dbCommand, "BiaoDuanGuid", DbType.String, BiaoDuanGuid);
            db1.AddInParameter(dbCommand, "DanWeiGuid", DbType.String, DanWeiGuid);
            using (IDataReader dr = db1.ExecuteReader(dbCommand))
            {
                // Processing order follows the reader, with no ORDER BY in the SQL.
                while (dr.Read())
                {
                    // A NULL DanWeiGCNO becomes "" through DBNull.ToString(), so all such rows
                    // share one group.
                    string key2 = dr["DanWeiGCNO"].ToString();
                    Dictionary<string, PingBiao_TB_CaiLiaoZGMX> tmpdic = null;
                    // Get-or-create the per-DanWeiGCNO map; later rows with the same DanWeiGCNO
                    // reuse it.
                    if (dic.ContainsKey(key2))
                        tmpdic = dic[key2];
                    else
                    {
                        tmpdic = new Dictionary<string, PingBiao_TB_CaiLiaoZGMX>();
                        dic.Add(key2, tmpdic);
                    }
                    // Per-row object carrying the caller's qbBase.
                    PingBiao_TB_CaiLiaoZGMX CaiLiaoZGMX = new PingBiao_TB_CaiLiaoZGMX(qbBase);
                    if (!Convert.IsDBNull(dr["Xh"]))
                    {
                        CaiLiaoZGMX.Xh = Convert.ToString(dr["Xh"]);
                    }
                    if (!Convert.IsDBNull(dr["Mc"]))
                    {
                        CaiLiaoZGMX.Mc = Convert.ToString(dr["Mc"]);
                    }
                    if (!Convert.IsDBNull(dr["Ggxh"]))
                    {
                        CaiLiaoZGMX.Ggxh = Convert.ToString(dr["Ggxh"]);
                    }
                    if (!Convert.IsDBNull(dr["Dw"]))
                    {
                        CaiLiaoZGMX.Dw = Convert.ToString(dr["Dw"]);
                    }
                    // Decimal columns follow the same ComFunction condition as the other
                    // overloads.
                    if (ComFunction.IsDBNullOrEmpty(dr["Sl"]))
                    {
                        CaiLiaoZGMX.Sl = ComFunction.ToDecimalNew(dr["Sl"], 0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["Dj"]))
                    {
                        CaiLiaoZGMX.Dj = ComFunction.ToDecimalNew(dr["Dj"], 0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["Hj"]))
                    {
                        CaiLiaoZGMX.Hj = ComFunction.ToDecimalNew(dr["Hj"], 0);
                    }
                    if (!Convert.IsDBNull(dr["Bz"]))
                    {
                        CaiLiaoZGMX.Bz = Convert.ToString(dr["Bz"]);
                    }
                    // Taken from the argument, because this SELECT list does not include
                    // BiaoDuanGuid.
                    CaiLiaoZGMX.BiaoDuanGuid = BiaoDuanGuid;
                    if (!Convert.IsDBNull(dr["DanWeiGuid"]))
                    {
                        CaiLiaoZGMX.DanWeiGuid = Convert.ToString(dr["DanWeiGuid"]);
                    }
                    if (!Convert.IsDBNull(dr["DanWeiName"]))
                    {
                        CaiLiaoZGMX.DanWeiName = Convert.ToString(dr["DanWeiName"]);
                    }
                    if (!Convert.IsDBNull(dr["DanWeiGCNO"]))
                    {
                        CaiLiaoZGMX.DanWeiGCNO = Convert.ToString(dr["DanWeiGCNO"]);
                    }
                    if (!Convert.IsDBNull(dr["RcjId"]))
                    {
                        CaiLiaoZGMX.RcjId = Convert.ToString(dr["RcjId"]);
                    }
                    if (!Convert.IsDBNull(dr["Clbh"]))
                    {
                        CaiLiaoZGMX.Clbh = Convert.ToString(dr["Clbh"]);
                    }
                    if (!Convert.IsDBNull(dr["DanWeiGCName"]))
                    {
                        CaiLiaoZGMX.DanWeiGCName = Convert.ToString(dr["DanWeiGCName"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["Hj_OK"]))
                    {
                        CaiLiaoZGMX.Hj_OK = ComFunction.ToDecimalNew(dr["Hj_OK"], 0);
                    }
                    if (!Convert.IsDBNull(dr["ISBiaoDi"]))
                    {
                        CaiLiaoZGMX.ISBiaoDi = Convert.ToString(dr["ISBiaoDi"]);
                    }
                    if (!Convert.IsDBNull(dr["DuoQueX"]))
                    {
                        CaiLiaoZGMX.DuoQueX = Convert.ToString(dr["DuoQueX"]);
                    }
                    if (!Convert.IsDBNull(dr["ISMathErrCheckTZ"]))
                    {
                        CaiLiaoZGMX.ISMathErrCheckTZ = Convert.ToString(dr["ISMathErrCheckTZ"]);
                    }
                    if (!Convert.IsDBNull(dr["GCType"]))
                    {
                        CaiLiaoZGMX.GCType = Convert.ToString(dr["GCType"]);
                    }
                    if (!Convert.IsDBNull(dr["ISValidCheckTZ"]))
                    {
                        CaiLiaoZGMX.ISValidCheckTZ = Convert.ToString(dr["ISValidCheckTZ"]);
                    }
                    if (!Convert.IsDBNull(dr["Mc_OK"]))
                    {
                        CaiLiaoZGMX.Mc_OK = Convert.ToString(dr["Mc_OK"]);
                    }
                    if (!Convert.IsDBNull(dr["Ggxh_OK"]))
                    {
                        CaiLiaoZGMX.Ggxh_OK = Convert.ToString(dr["Ggxh_OK"]);
                    }
                    if (!Convert.IsDBNull(dr["Dw_OK"]))
                    {
                        CaiLiaoZGMX.Dw_OK = Convert.ToString(dr["Dw_OK"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(dr["Dj_OK"]))
                    {
                        CaiLiaoZGMX.Dj_OK = ComFunction.ToDecimalNew(dr["Dj_OK"], 0);
                    }

                    // Repeats are detected per DanWeiGCNO group. The same Clbh under two different
                    // DanWeiGCNO values is kept twice, but two rows with it under one DanWeiGCNO
                    // send the later row to col.
                    try
                    {
                        tmpdic.Add(CaiLiaoZGMX.Clbh, CaiLiaoZGMX);
                    }
                    catch
                    {
                        col.Add(CaiLiaoZGMX);
                    }

                }
            }
            // The command is disposed after the reader has been closed.
            dbCommand.Dispose();
            dbCommand = null;
            // Empty outer dictionary when the DanWeiGuid has no rows in this BiaoDuanGuid.
            return dic;
        }

    }
}
