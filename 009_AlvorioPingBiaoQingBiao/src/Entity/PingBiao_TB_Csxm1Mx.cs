/*
 * Loads the measure-item-one detail rows of one bid section and one bidder from the check database
 * and groups them, first by unit project number and then by Xh. One instance serves as the loader:
 * it holds qbBase and the repeat list col, and each row it reads becomes a new instance sharing
 * that qbBase. Within a unit project, a row whose Xh is already present goes into col instead of
 * the dictionary, and GetRepeatQD returns that list. col is only ever appended to, so repeats
 * found by earlier GetItems calls on the same instance stay in it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace Alvorio.PingBiao.QingBiao.Entity
{
    /// <summary>
    /// 投标措施项目一明细 (one row of PingBiao_TB_Csxm1Mx), keyed by Xh like PingBiao_ZB_MeasureItem_Main.
    /// </summary>
    [Serializable]
    public class PingBiao_TB_Csxm1Mx
    {
        public PingBiao_TB_Csxm1Mx(QingBiaoBase qbBase)
        {
            this.qbBase = qbBase;
        }
        /// <summary>
        /// Supplies the database and the SQL adaptation for Load; a null qbBase throws at the first
        /// Load.
        /// </summary>
        private QingBiaoBase qbBase;
        /// <summary>
        /// Rows whose Xh repeats within one unit project; filled by GetItems.
        /// </summary>
        private List<PingBiao_TB_Csxm1Mx> col = new List<PingBiao_TB_Csxm1Mx>();

        /// <summary>
        /// Set on both rows of a repeated Xh: the one kept in the dictionary and the one moved to
        /// col.
        /// </summary>
        public bool Isduplicate { get; set; }
        public int Row_ID { get; set; }
        public string Xh { get; set; }
        public string Mc { get; set; }
        public string DANWEIGCNO { get; set; }
        public string DanWeiGCName { get; set; }
        public string DanWeiGuid { get; set; }
        public string DanWeiName { get; set; }

        /// <summary>
        /// 获取所有重复项
        /// </summary>
        public List<PingBiao_TB_Csxm1Mx> GetRepeatQD()
        {
            // The same list instance is returned each time, so later loads keep adding to what the
            // caller holds.
            return col;
        }

        /// <summary>
        /// 获取一个单位工程的明细（按序号）
        /// </summary>
        public Dictionary<string, PingBiao_TB_Csxm1Mx> GetItems(string BiaoDuanGuid, string DanWeiGCNO, string DanWeiGuid)
        {
            // The unit project number filters the query, so the result holds that key at most.
            // DanWeiGCNO must not be null here: Load would then drop the filter, and
            // ContainsKey(null) throws.
            Dictionary<string, Dictionary<string, PingBiao_TB_Csxm1Mx>> items = Load(BiaoDuanGuid, DanWeiGCNO, DanWeiGuid);
            // No rows give an empty dictionary, never null.
            return items.ContainsKey(DanWeiGCNO) ? items[DanWeiGCNO] : new Dictionary<string, PingBiao_TB_Csxm1Mx>();
        }

        /// <summary>
        /// 获取单位的明细（按单位工程编号、序号）
        /// </summary>
        public Dictionary<string, Dictionary<string, PingBiao_TB_Csxm1Mx>> GetItems(string BiaoDuanGuid, string DanWeiGuid)
        {
            // A null unit project number leaves the condition out, so every unit project of the
            // bidder is returned.
            return Load(BiaoDuanGuid, null, DanWeiGuid);
        }

        private Dictionary<string, Dictionary<string, PingBiao_TB_Csxm1Mx>> Load(string BiaoDuanGuid, string DanWeiGCNO, string DanWeiGuid)
        {
            Dictionary<string, Dictionary<string, PingBiao_TB_Csxm1Mx>> danWeiGCItems = new Dictionary<string, Dictionary<string, PingBiao_TB_Csxm1Mx>>();
            Database db = qbBase.Db;
            // The DanWeiGCNo condition is appended only when a number is given, and the matching
            // parameter at 225 is added under the same test; the two must change together.
            string strSql = "SELECT Row_ID,Xh,Mc,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName FROM PingBiao_TB_Csxm1Mx WHERE BiaoDuanGuid=@BiaoDuanGuid AND DanWeiGuid=@DanWeiGuid" +
                (DanWeiGCNO == null ? "" : " AND DanWeiGCNo=@DanWeiGCNO");
            DbCommand cmd = db.GetSqlStringCommand(qbBase.replaceSqlByDatabase(strSql));
            // A timeout of 0 lets the command run without a time limit.
            cmd.CommandTimeout = 0;
            db.AddInParameter(cmd, "BiaoDuanGuid", DbType.String, BiaoDuanGuid);
            db.AddInParameter(cmd, "DanWeiGuid", DbType.String, DanWeiGuid);
            if (DanWeiGCNO != null) db.AddInParameter(cmd, "DanWeiGCNO", DbType.String, DanWeiGCNO);
            using (IDataReader reader = db.ExecuteReader(cmd))
            {
                while (reader.Read())
                {
                    PingBiao_TB_Csxm1Mx item = new PingBiao_TB_Csxm1Mx(qbBase);
                    // A DBNull column leaves the property at its default (0 or null).
                    if (!Convert.IsDBNull(reader["Row_ID"])) item.Row_ID = Convert.ToInt32(reader["Row_ID"]);
                    if (!Convert.IsDBNull(reader["Xh"])) item.Xh = Convert.ToString(reader["Xh"]);
                    if (!Convert.IsDBNull(reader["Mc"])) item.Mc = Convert.ToString(reader["Mc"]);
                    // DanWeiGCNo is read without a DBNull check; Convert.ToString turns DBNull
                    // into "", so rows without a number group under the key "".
                    item.DANWEIGCNO = Convert.ToString(reader["DanWeiGCNo"]);
                    if (!Convert.IsDBNull(reader["DanWeiGCName"])) item.DanWeiGCName = Convert.ToString(reader["DanWeiGCName"]);
                    if (!Convert.IsDBNull(reader["DanWeiGuid"])) item.DanWeiGuid = Convert.ToString(reader["DanWeiGuid"]);
                    if (!Convert.IsDBNull(reader["DanWeiName"])) item.DanWeiName = Convert.ToString(reader["DanWeiName"]);
                    Dictionary<string, PingBiao_TB_Csxm1Mx> itemDic;
                    // Example: rows in unit projects "01", "01" and "02" create the inner
                    // dictionaries "01" and "02", and the second "01" row reuses the first one.
                    if (!danWeiGCItems.TryGetValue(item.DANWEIGCNO, out itemDic))
                    {
                        itemDic = new Dictionary<string, PingBiao_TB_Csxm1Mx>();
                        danWeiGCItems.Add(item.DANWEIGCNO, itemDic);
                    }
                    // A repeated Xh stays out of the dictionary and goes to the repeat list; both rows are flagged.
                    if (itemDic.ContainsKey(item.Xh ?? ""))
                    {
                        // Example: Xh "1", "2", "1" in one unit project keep the first "1" and "2"
                        // in the dictionary. The second "1" goes to col, and both "1" rows are
                        // flagged. A null Xh is keyed as "", so two null Xh rows also count as a
                        // repeat.
                        col.Add(item);
                        itemDic[item.Xh ?? ""].Isduplicate = true;
                        item.Isduplicate = true;
                    }
                    else
                        itemDic.Add(item.Xh ?? "", item);
                }
            }
            cmd.Dispose();
            // The outer key is the unit project number, the inner key the Xh ("" for null).
            return danWeiGCItems;
        }
    }
}
