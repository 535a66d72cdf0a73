/*
 * Loads rows of the PingBiao_TB_FbrgyclMx table into objects of the same class and indexes them in
 * nested dictionaries. A loader instance is built around a QingBiaoBase that supplies the
 * database, and then one of the three GetItems overloads is called. Each overload runs a
 * parameterised SELECT, adjusting the parameter prefix for the Oracle client, and maps each row to
 * a new object. It files that object under its Clbh value. Rows whose Clbh cannot be added,
 * because it is a duplicate in the same bucket or is null, go to the loader's col list, which
 * GetRepeatQD returns afterwards.
 */
namespace Alvorio.PingBiao.QingBiao.Entity
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Data.Common;

    /// <summary>
    /// One row of the table, and also the loader for its rows. Each property mirrors a column read
    /// by GetItems, and each decimal property stays 0 unless its column value is assigned.
    /// </summary>
    [Serializable]
    public class PingBiao_TB_FbrgyclMx
    {
        private string _BelongXiaQuCode;
        private string _OperateUserName;
        private DateTime _OperateDate;
        private int _Row_ID;
        private string _YearFlag;
        private string _RowGuid;
        private string _Bz;
        private string _DanWeiGCName;
        private string _DanWeiName;
        private string _DanWeiGuid;
        private string _Xh;
        private string _RcjId;
        private string _Clbh;
        private string _Mc;
        private string _Ggxh;
        private string _Dw;
        private decimal _Sl;
        private decimal _Dj;
        private decimal _Hj;
        private string _BiaoDuanGuid;
        private string _DanWeiGCNO;
        private string _DuoQueX;
        private string _ISValidCheckTZ;
        private string _Is_Error_TZ;
        private string _Dw_OK;
        private decimal _Dj_OK;
        private string _ISBiaoDi;
        private string _GCType;
        private string _Mc_OK;
        private string _Ggxh_OK;
        /// <summary>
        /// Supplies the Db used by every query; it is passed on to each row object the loaders
        /// create, so those objects can act as loaders too.
        /// </summary>
        private QingBiaoBase qbBase;
        /// <summary>
        /// Collects the rows that the dictionary Add rejected. The list lives for the life of the
        /// instance and no shown code clears it, so rejects from several GetItems calls on one
        /// instance pile up in the same list.
        /// </summary>
        private List<PingBiao_TB_FbrgyclMx> col = new List<PingBiao_TB_FbrgyclMx>();

        /// <summary>
        /// qbBase is stored as given, with no check; a null only fails later, when GetItems reads
        /// qbBase.Db.
        /// </summary>
        public PingBiao_TB_FbrgyclMx(QingBiaoBase qbBase)
        {
            this.qbBase = qbBase;
        }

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
        public string Bz
        {
            get { return _Bz; }
            set { _Bz = value; }
        }
        public string DanWeiGCName
        {
            get { return _DanWeiGCName; }
            set { _DanWeiGCName = value; }
        }
        public string DanWeiName
        {
            get { return _DanWeiName; }
            set { _DanWeiName = value; }
        }
        public string DanWeiGuid
        {
            get { return _DanWeiGuid; }
            set { _DanWeiGuid = value; }
        }
        public string Xh
        {
            get { return _Xh; }
            set { _Xh = value; }
        }
        public string RcjId
        {
            get { return _RcjId; }
            set { _RcjId = value; }
        }
        public string Clbh
        {
            get { return _Clbh; }
            set { _Clbh = value; }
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
        public string BiaoDuanGuid
        {
            get { return _BiaoDuanGuid; }
            set { _BiaoDuanGuid = value; }
        }
        public string DanWeiGCNO
        {
            get { return _DanWeiGCNO; }
            set { _DanWeiGCNO = value; }
        }
        public string DuoQueX
        {
            get { return _DuoQueX; }
            set { _DuoQueX = value; }
        }
        public string ISValidCheckTZ
        {
            get { return _ISValidCheckTZ; }
            set { _ISValidCheckTZ = value; }
        }
        public string Is_Error_TZ
        {
            get { return _Is_Error_TZ; }
            set { _Is_Error_TZ = value; }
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
        public string ISBiaoDi
        {
            get { return _ISBiaoDi; }
            set { _ISBiaoDi = value; }
        }
        public string GCType
        {
            get { return _GCType; }
            set { _GCType = value; }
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

        /// <summary>
        /// Returns the live col list, not a copy, so it only holds something after a GetItems call
        /// on this same instance. Changes the caller makes to the list are seen by later calls.
        /// </summary>
        public List<PingBiao_TB_FbrgyclMx> GetRepeatQD()
        {
            return col; 
        }

        /// <summary>
        /// Loads every row of one BiaoDuanGuid and nests them as DanWeiGuid → DanWeiGCNO → Clbh →
        /// row. For example, rows (G1,N1,C1), (G1,N1,C2) and (G1,N2,C1) give ht["G1"]["N1"] with
        /// keys C1 and C2, and ht["G1"]["N2"] with key C1. A fourth row (G1,N1,C1) is not in ht but
        /// in col. An empty result set returns an empty outer dictionary, not null.
        /// </summary>
        public Dictionary<string, Dictionary<string, Dictionary<string, PingBiao_TB_FbrgyclMx>>> GetItems(string BiaoDuanGuid)
        {
            Dictionary<string, Dictionary<string, Dictionary<string, PingBiao_TB_FbrgyclMx>>> ht = new Dictionary<string, Dictionary<string, Dictionary<string, PingBiao_TB_FbrgyclMx>>>();
            var db = qbBase.Db;
            // SELECT * means the mapping below reads columns by name. If the table loses one of
            // those columns, the indexer throws at run time rather than leaving the field unset.
            string sqlCmd = "SELECT * FROM PingBiao_TB_FbrgyclMx WHERE  BiaoDuanGuid=@BiaoDuanGuid ";
            // The provider is picked by comparing the factory's type name as a string. Only the
            // System.Data.OracleClient factory gets the ":" prefix; any other provider gets "@".
            if (db.DbProviderFactory.ToString() == "System.Data.OracleClient.OracleClientFactory")
            {
                sqlCmd = "SELECT * FROM PingBiao_TB_FbrgyclMx WHERE  BiaoDuanGuid=:BiaoDuanGuid ";
            }
            // A CommandTimeout of 0 lets the query run with no time limit, so a slow query for a
            // large section blocks the caller rather than failing.
            DbCommand dbCommand = db.GetSqlStringCommand(sqlCmd);
            dbCommand.CommandTimeout = 0;
            // The parameter name has no prefix; the Db helper's AddInParameter is relied on to
            // bind it to either the "@" or the ":" form in the SQL text.
            db.AddInParameter(dbCommand, "BiaoDuanGuid", System.Data.DbType.String, BiaoDuanGuid);
            // The using block closes the reader even if the mapping throws; the command is
            // disposed separately after the loop.
            using (IDataReader reader =db.ExecuteReader(dbCommand))
            {
                while (reader.Read())
                {
                    // The grouping keys come from ToString on the raw column values, so a DBNull
                    // DanWeiGuid or DanWeiGCNO groups under the empty string instead of throwing.
                    string DanWeiGuid = reader["DanWeiGuid"].ToString();
                    string DanWeiGCNO = reader["DanWeiGCNO"].ToString();
                    // Get-or-create for the second level: the first row seen for a DanWeiGuid
                    // creates its inner dictionary, and later rows reuse it.
                    Dictionary<string, Dictionary<string, PingBiao_TB_FbrgyclMx>> ht2 = null;
                    if (ht.ContainsKey(DanWeiGuid))
                        ht2 = ht[DanWeiGuid];
                    else
                    {
                        ht2 = new Dictionary<string, Dictionary<string, PingBiao_TB_FbrgyclMx>>();
                        ht.Add(DanWeiGuid, ht2);
                    }
                    // Same get-or-create for the DanWeiGCNO level inside the chosen DanWeiGuid
                    // bucket, so keys only have to be unique within their parent.
                    Dictionary<string, PingBiao_TB_FbrgyclMx> ht3 = null;
                    if (ht2.ContainsKey(DanWeiGCNO))
                    {
                        ht3 = ht2[DanWeiGCNO];
                    }
                    else
                    {
                        ht3 = new Dictionary<string, PingBiao_TB_FbrgyclMx>();
                        ht2.Add(DanWeiGCNO, ht3);
                    }
                    // Each row becomes a fresh object sharing the loader's qbBase. The new object
                    // has its own empty col, so its rejects never mix with the loader's.
                    PingBiao_TB_FbrgyclMx tBase = new PingBiao_TB_FbrgyclMx(qbBase);
                    // String columns are copied only when not DBNull, so a NULL in the database
                    // leaves the property null rather than an empty string.
                    if (!Convert.IsDBNull(reader["Bz"]))
                    {
                        tBase.Bz = Convert.ToString(reader["Bz"]);
                    }
                    if (!Convert.IsDBNull(reader["DanWeiGCName"]))
                    {
                        tBase.DanWeiGCName = Convert.ToString(reader["DanWeiGCName"]);
                    }
                    if (!Convert.IsDBNull(reader["DanWeiName"]))
                    {
                        tBase.DanWeiName = Convert.ToString(reader["DanWeiName"]);
                    }
                    if (!Convert.IsDBNull(reader["DanWeiGuid"]))
                    {
                        tBase.DanWeiGuid = Convert.ToString(reader["DanWeiGuid"]);
                    }
                    if (!Convert.IsDBNull(reader["Xh"]))
                    {
                        tBase.Xh = Convert.ToString(reader["Xh"]);
                    }
                    if (!Convert.IsDBNull(reader["RcjId"]))
                    {
                        tBase.RcjId = Convert.ToString(reader["RcjId"]);
                    }
                    if (!Convert.IsDBNull(reader["Clbh"]))
                    {
                        tBase.Clbh = Convert.ToString(reader["Clbh"]);
                    }
                    if (!Convert.IsDBNull(reader["Mc"]))
                    {
                        tBase.Mc = Convert.ToString(reader["Mc"]);
                    }
                    if (!Convert.IsDBNull(reader["Ggxh"]))
                    {
                        tBase.Ggxh = Convert.ToString(reader["Ggxh"]);
                    }
                    if (!Convert.IsDBNull(reader["Dw"]))
                    {
                        tBase.Dw = Convert.ToString(reader["Dw"]);
                    }
                    // The decimal columns go through the ComFunction helpers. The value is
                    // assigned only when IsDBNullOrEmpty returns true for it; otherwise Sl keeps
                    // its default of 0. The same pattern holds for Dj, Hj and Dj_OK.
                    if (ComFunction.IsDBNullOrEmpty(reader["Sl"]))
                    {
                        tBase.Sl = ComFunction.ToDecimalNew(reader["Sl"],0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(reader["Dj"]))
                    {
                        tBase.Dj = ComFunction.ToDecimalNew(reader["Dj"],0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(reader["Hj"]))
                    {
                        tBase.Hj = ComFunction.ToDecimalNew(reader["Hj"],0);
                    }
                    if (!Convert.IsDBNull(reader["BiaoDuanGuid"]))
                    {
                        tBase.BiaoDuanGuid = Convert.ToString(reader["BiaoDuanGuid"]);
                    }
                    // DanWeiGCNO on the object is set from the column only when it is not DBNull,
                    // while the dictionary key above was already built from the same column via
                    // ToString. A NULL value therefore gives key "" but a null property.
                    if (!Convert.IsDBNull(reader["DanWeiGCNO"]))
                    {
                        tBase.DanWeiGCNO = Convert.ToString(reader["DanWeiGCNO"]);
                    }
                    if (!Convert.IsDBNull(reader["DuoQueX"]))
                    {
                        tBase.DuoQueX = Convert.ToString(reader["DuoQueX"]);
                    }
                    if (!Convert.IsDBNull(reader["ISValidCheckTZ"]))
                    {
                        tBase.ISValidCheckTZ = Convert.ToString(reader["ISValidCheckTZ"]);
                    }
                    if (!Convert.IsDBNull(reader["Is_Error_TZ"]))
                    {
                        tBase.Is_Error_TZ = Convert.ToString(reader["Is_Error_TZ"]);
                    }
                    if (!Convert.IsDBNull(reader["Dw_OK"]))
                    {
                        tBase.Dw_OK = Convert.ToString(reader["Dw_OK"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(reader["Dj_OK"]))
                    {
                        tBase.Dj_OK = ComFunction.ToDecimalNew(reader["Dj_OK"],0);
                    }
                    if (!Convert.IsDBNull(reader["ISBiaoDi"]))
                    {
                        tBase.ISBiaoDi = Convert.ToString(reader["ISBiaoDi"]);
                    }
                    if (!Convert.IsDBNull(reader["GCType"]))
                    {
                        tBase.GCType = Convert.ToString(reader["GCType"]);
                    }
                    if (!Convert.IsDBNull(reader["Mc_OK"]))
                    {
                        tBase.Mc_OK = Convert.ToString(reader["Mc_OK"]);
                    }
                    if (!Convert.IsDBNull(reader["Ggxh_OK"]))
                    {
                        tBase.Ggxh_OK = Convert.ToString(reader["Ggxh_OK"]);
                    }
                    // Clbh is the innermost key. Dictionary.Add throws ArgumentException for a
                    // Clbh already in this bucket, and ArgumentNullException when Clbh stayed null
                    // because the column was DBNull. The bare catch handles both.
                    try
                    {
                        ht3.Add(tBase.Clbh, tBase);
                    }
                    catch
                    {
                        // The first row with a given Clbh wins its dictionary slot; each later
                        // duplicate, and every null-Clbh row, is kept here instead of being
                        // dropped. Callers read them through GetRepeatQD.
                        col.Add(tBase);
                    }
                }
            }
            // Disposed only on the normal path after the reader is closed; setting the local to
            // null has no effect beyond the method.
            dbCommand.Dispose();
            dbCommand = null;
            return ht;
        }

        /// <summary>
        /// Narrows the query to one BiaoDuanGuid, DanWeiGCNO and DanWeiGuid and returns a flat Clbh
        /// → row dictionary, with no grouping step. The mapping and the duplicate and null-key
        /// handling match the first overload, and rejects go to the same col list.
        /// </summary>
        public Dictionary<string, PingBiao_TB_FbrgyclMx> GetItems(string BiaoDuanGuid, string DanWeiGCNO, string DanWeiGuid)
        {
            Dictionary<string, PingBiao_TB_FbrgyclMx> ht = new Dictionary<string, PingBiao_TB_FbrgyclMx>();
            var db = qbBase.Db;
            // All three filters are bound as strings. Unlike the grouped overloads, the key
            // columns need not be read back, because every returned row already matches the
            // arguments.
            string sqlCmd = "SELECT * FROM PingBiao_TB_FbrgyclMx WHERE  BiaoDuanGuid=@BiaoDuanGuid AND DanWeiGCNO=@DanWeiGCNO AND DanWeiGuid=@DanWeiGuid ";
            if (db.DbProviderFactory.ToString() == "System.Data.OracleClient.OracleClientFactory")
            {
                sqlCmd = "SELECT * FROM PingBiao_TB_FbrgyclMx WHERE  BiaoDuanGuid=:BiaoDuanGuid AND DanWeiGCNO=:DanWeiGCNO AND DanWeiGuid=:DanWeiGuid ";
            }
            DbCommand dbCommand = db.GetSqlStringCommand(sqlCmd);
            dbCommand.CommandTimeout = 0;
            db.AddInParameter(dbCommand, "BiaoDuanGuid", System.Data.DbType.String, BiaoDuanGuid);
            db.AddInParameter(dbCommand, "DanWeiGCNO", System.Data.DbType.String, DanWeiGCNO);
            db.AddInParameter(dbCommand, "DanWeiGuid", System.Data.DbType.String, DanWeiGuid);
            // Every row matched all three filters, so the only key still in play is Clbh.
            using (IDataReader reader = db.ExecuteReader(dbCommand))
            {
                while (reader.Read())
                {
                    // Mapping is column for column the same as in the first overload, including
                    // the decimal handling through ComFunction.
                    PingBiao_TB_FbrgyclMx tBase = new PingBiao_TB_FbrgyclMx(qbBase);
                    if (!Convert.IsDBNull(reader["Bz"]))
                    {
                        tBase.Bz = Convert.ToString(reader["Bz"]);
                    }
                    if (!Convert.IsDBNull(reader["DanWeiGCName"]))
                    {
                        tBase.DanWeiGCName = Convert.ToString(reader["DanWeiGCName"]);
                    }
                    if (!Convert.IsDBNull(reader["DanWeiName"]))
                    {
                        tBase.DanWeiName = Convert.ToString(reader["DanWeiName"]);
                    }
                    if (!Convert.IsDBNull(reader["DanWeiGuid"]))
                    {
                        tBase.DanWeiGuid = Convert.ToString(reader["DanWeiGuid"]);
                    }
                    if (!Convert.IsDBNull(reader["Xh"]))
                    {
                        tBase.Xh = Convert.ToString(reader["Xh"]);
                    }
                    if (!Convert.IsDBNull(reader["RcjId"]))
                    {
                        tBase.RcjId = Convert.ToString(reader["RcjId"]);
                    }
                    if (!Convert.IsDBNull(reader["Clbh"]))
                    {
                        tBase.Clbh = Convert.ToString(reader["Clbh"]);
                    }
                    if (!Convert.IsDBNull(reader["Mc"]))
                    {
                        tBase.Mc = Convert.ToString(reader["Mc"]);
                    }
                    if (!Convert.IsDBNull(reader["Ggxh"]))
                    {
                        tBase.Ggxh = Convert.ToString(reader["Ggxh"]);
                    }
                    if (!Convert.IsDBNull(reader["Dw"]))
                    {
                        tBase.Dw = Convert.ToString(reader["Dw"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(reader["Sl"]))
                    {
                        tBase.Sl = ComFunction.ToDecimalNew(reader["Sl"],0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(reader["Dj"]))
                    {
                        tBase.Dj = ComFunction.ToDecimalNew(reader["Dj"],0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(reader["Hj"]))
                    {
                        tBase.Hj = ComFunction.ToDecimalNew(reader["Hj"],0);
                    }
                    if (!Convert.IsDBNull(reader["BiaoDuanGuid"]))
                    {
                        tBase.BiaoDuanGuid = Convert.ToString(reader["BiaoDuanGuid"]);
                    }
                    if (!Convert.IsDBNull(reader["DanWeiGCNO"]))
                    {
                        tBase.DanWeiGCNO = Convert.ToString(reader["DanWeiGCNO"]);
                    }
                    if (!Convert.IsDBNull(reader["DuoQueX"]))
                    {
                        tBase.DuoQueX = Convert.ToString(reader["DuoQueX"]);
                    }
                    if (!Convert.IsDBNull(reader["ISValidCheckTZ"]))
                    {
                        tBase.ISValidCheckTZ = Convert.ToString(reader["ISValidCheckTZ"]);
                    }
                    if (!Convert.IsDBNull(reader["Is_Error_TZ"]))
                    {
                        tBase.Is_Error_TZ = Convert.ToString(reader["Is_Error_TZ"]);
                    }
                    if (!Convert.IsDBNull(reader["Dw_OK"]))
                    {
                        tBase.Dw_OK = Convert.ToString(reader["Dw_OK"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(reader["Dj_OK"]))
                    {
                        tBase.Dj_OK = ComFunction.ToDecimalNew(reader["Dj_OK"],0);
                    }
                    if (!Convert.IsDBNull(reader["ISBiaoDi"]))
                    {
                        tBase.ISBiaoDi = Convert.ToString(reader["ISBiaoDi"]);
                    }
                    if (!Convert.IsDBNull(reader["GCType"]))
                    {
                        tBase.GCType = Convert.ToString(reader["GCType"]);
                    }
                    if (!Convert.IsDBNull(reader["Mc_OK"]))
                    {
                        tBase.Mc_OK = Convert.ToString(reader["Mc_OK"]);
                    }
                    if (!Convert.IsDBNull(reader["Ggxh_OK"]))
                    {
                        tBase.Ggxh_OK = Convert.ToString(reader["Ggxh_OK"]);
                    }
                    // With the single-level dictionary, two rows of the same unit and GCNO sharing
                    // a Clbh are enough to send the second one to col. A NULL Clbh also lands
                    // there, through ArgumentNullException.
                    try
                    {
                        ht.Add(tBase.Clbh, tBase);
                    }
                    catch
                    {
                        col.Add(tBase);
                    }
                }
            }
            dbCommand.Dispose();
            dbCommand = null;
            return ht;
        }

        /// <summary>
        /// Loads one BiaoDuanGuid and DanWeiGuid and groups them as DanWeiGCNO → Clbh → row, which
        /// is the middle two levels of the first overload. Rejected rows go to the same col list as
        /// in the other loaders.
        /// </summary>
        public Dictionary<string, Dictionary<string, PingBiao_TB_FbrgyclMx>> GetItems(string BiaoDuanGuid, string DanWeiGuid)
        {
            Dictionary<string, Dictionary<string, PingBiao_TB_FbrgyclMx>> ht = new Dictionary<string, Dictionary<string, PingBiao_TB_FbrgyclMx>>();
            var db = qbBase.Db;
            // Lists its columns explicitly and leaves out BiaoDuanGuid, so that column cannot be
            // read from the reader below. Asking the reader for it by name would throw.
            string sqlCmd = "SELECT Bz,DanWeiGCName,DanWeiName,DanWeiGuid,Xh,RcjId,Clbh,Mc,Ggxh,Dw,Sl,Dj,Hj,DanWeiGCNO,DuoQueX,ISValidCheckTZ,Is_Error_TZ,Dw_OK,Dj_OK,ISBiaoDi,GCType,Mc_OK,Ggxh_OK FROM PingBiao_TB_FbrgyclMx WHERE  BiaoDuanGuid=@BiaoDuanGuid AND DanWeiGuid=@DanWeiGuid ";
            if (db.DbProviderFactory.ToString() == "System.Data.OracleClient.OracleClientFactory")
            {
                sqlCmd = "SELECT Bz,DanWeiGCName,DanWeiName,DanWeiGuid,Xh,RcjId,Clbh,Mc,Ggxh,Dw,Sl,Dj,Hj,DanWeiGCNO,DuoQueX,ISValidCheckTZ,Is_Error_TZ,Dw_OK,Dj_OK,ISBiaoDi,GCType,Mc_OK,Ggxh_OK FROM PingBiao_TB_FbrgyclMx WHERE  BiaoDuanGuid=:BiaoDuanGuid AND DanWeiGuid=:DanWeiGuid ";
            }
            DbCommand dbCommand = db.GetSqlStringCommand(sqlCmd);
            dbCommand.CommandTimeout = 0;
            db.AddInParameter(dbCommand, "BiaoDuanGuid", System.Data.DbType.String, BiaoDuanGuid);
            db.AddInParameter(dbCommand, "DanWeiGuid", System.Data.DbType.String, DanWeiGuid);
            using (IDataReader reader = db.ExecuteReader(dbCommand))
            {
                while (reader.Read())
                {
                    // The DBNull-to-empty-string behaviour of ToString applies here too, so rows
                    // with a NULL DanWeiGCNO share the "" bucket.
                    string DanWeiGCNO = reader["DanWeiGCNO"].ToString();
                    // Get-or-create for the DanWeiGCNO bucket: the first row for a number creates
                    // the inner dictionary, and later rows with that number reuse it.
                    Dictionary<string, PingBiao_TB_FbrgyclMx> ht2 = null;
                    if (ht.ContainsKey(DanWeiGCNO))
                        ht2 = ht[DanWeiGCNO];
                    else
                    {
                        ht2 = new Dictionary<string, PingBiao_TB_FbrgyclMx>();
                        ht.Add(DanWeiGCNO, ht2);
                    }
                    // A new row object sharing the loader's qbBase, filled with the same NULL and
                    // decimal rules as in the first overload.
                    PingBiao_TB_FbrgyclMx tBase = new PingBiao_TB_FbrgyclMx(qbBase);
                    if (!Convert.IsDBNull(reader["Bz"]))
                    {
                        tBase.Bz = Convert.ToString(reader["Bz"]);
                    }
                    if (!Convert.IsDBNull(reader["DanWeiGCName"]))
                    {
                        tBase.DanWeiGCName = Convert.ToString(reader["DanWeiGCName"]);
                    }
                    if (!Convert.IsDBNull(reader["DanWeiName"]))
                    {
                        tBase.DanWeiName = Convert.ToString(reader["DanWeiName"]);
                    }
                    if (!Convert.IsDBNull(reader["DanWeiGuid"]))
                    {
                        tBase.DanWeiGuid = Convert.ToString(reader["DanWeiGuid"]);
                    }
                    if (!Convert.IsDBNull(reader["Xh"]))
                    {
                        tBase.Xh = Convert.ToString(reader["Xh"]);
                    }
                    if (!Convert.IsDBNull(reader["RcjId"]))
                    {
                        tBase.RcjId = Convert.ToString(reader["RcjId"]);
                    }
                    if (!Convert.IsDBNull(reader["Clbh"]))
                    {
                        tBase.Clbh = Convert.ToString(reader["Clbh"]);
                    }
                    if (!Convert.IsDBNull(reader["Mc"]))
                    {
                        tBase.Mc = Convert.ToString(reader["Mc"]);
                    }
                    if (!Convert.IsDBNull(reader["Ggxh"]))
                    {
                        tBase.Ggxh = Convert.ToString(reader["Ggxh"]);
                    }
                    if (!Convert.IsDBNull(reader["Dw"]))
                    {
                        tBase.Dw = Convert.ToString(reader["Dw"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(reader["Sl"]))
                    {
                        tBase.Sl = ComFunction.ToDecimalNew(reader["Sl"],0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(reader["Dj"]))
                    {
                        tBase.Dj = ComFunction.ToDecimalNew(reader["Dj"],0);
                    }
                    if (ComFunction.IsDBNullOrEmpty(reader["Hj"]))
                    {
                        tBase.Hj = ComFunction.ToDecimalNew(reader["Hj"],0);
                    }
                    // BiaoDuanGuid is copied from the argument rather than read, since the SELECT
                    // does not return it. The WHERE clause ensures every row has this value
                    // anyway.
                    tBase.BiaoDuanGuid = BiaoDuanGuid;
                    if (!Convert.IsDBNull(reader["DanWeiGCNO"]))
                    {
                        tBase.DanWeiGCNO = Convert.ToString(reader["DanWeiGCNO"]);
                    }
                    if (!Convert.IsDBNull(reader["DuoQueX"]))
                    {
                        tBase.DuoQueX = Convert.ToString(reader["DuoQueX"]);
                    }
                    if (!Convert.IsDBNull(reader["ISValidCheckTZ"]))
                    {
                        tBase.ISValidCheckTZ = Convert.ToString(reader["ISValidCheckTZ"]);
                    }
                    if (!Convert.IsDBNull(reader["Is_Error_TZ"]))
                    {
                        tBase.Is_Error_TZ = Convert.ToString(reader["Is_Error_TZ"]);
                    }
                    if (!Convert.IsDBNull(reader["Dw_OK"]))
                    {
                        tBase.Dw_OK = Convert.ToString(reader["Dw_OK"]);
                    }
                    if (ComFunction.IsDBNullOrEmpty(reader["Dj_OK"]))
                    {
                        tBase.Dj_OK = ComFunction.ToDecimalNew(reader["Dj_OK"],0);
                    }
                    if (!Convert.IsDBNull(reader["ISBiaoDi"]))
                    {
                        tBase.ISBiaoDi = Convert.ToString(reader["ISBiaoDi"]);
                    }
                    if (!Convert.IsDBNull(reader["GCType"]))
                    {
                        tBase.GCType = Convert.ToString(reader["GCType"]);
                    }
                    if (!Convert.IsDBNull(reader["Mc_OK"]))
                    {
                        tBase.Mc_OK = Convert.ToString(reader["Mc_OK"]);
                    }
                    if (!Convert.IsDBNull(reader["Ggxh_OK"]))
                    {
                        tBase.Ggxh_OK = Convert.ToString(reader["Ggxh_OK"]);
                    }
                    // Duplicate Clbh values within one DanWeiGCNO bucket, and null Clbh values,
                    // fall into the catch. Equal Clbh values under different GCNO numbers are both
                    // kept.
                    try
                    {
                        ht2.Add(tBase.Clbh, tBase);
                    }
                    catch
                    {
                        col.Add(tBase);
                    }
                }
            }
            // As in the other overloads, the command is released only when reading and mapping
            // finished without an exception.
            dbCommand.Dispose();
            dbCommand = null;
            return ht;
        }

    }
}
