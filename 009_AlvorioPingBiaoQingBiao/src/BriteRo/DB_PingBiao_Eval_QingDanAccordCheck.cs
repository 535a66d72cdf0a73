/*
 * Compares a bidder's TB bill items with the section's ZB bill items for each DanWeiGCNo and
 * stores every discrepancy as a row in a check-result table. The public CheckItem overloads load
 * and cache the ZB items for the whole BiaoDuanGuid and the TB items for one DanWeiGuid, then call
 * the base class. The protected per-DanWeiGCNo overload reads those caches and finds missing,
 * extra, mismatched and duplicate items. It prices each finding through GetTiaoZhengJE, buffers
 * rows with InsertError_QingDanItem and bulk-saves them. Optional checks of DanWeiGC lists,
 * DanXiangGC lists, Parent_No values and the BT item lists follow, each switched by a
 * QingBiaoCfgDL flag and each saving its own buffer.
 */
namespace Alvorio.PingBiao.QingBiao.BriteRo
{
    using Microsoft.Practices.EnterpriseLibrary.Data;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Data;
    using System.Data.Common;
    using Alvorio.PingBiao.QingBiao.Entity;

    /// <summary>
    /// Caches filled by the public CheckItem overloads are read by the protected overload, so Init
    /// must run first to set tableName and fieldList for BeginInsert and the bulk saves.
    /// </summary>
    public class DB_PingBiao_Eval_QingDanAccordCheck : QingBiaoBase
    {
        /// <summary>
        /// Both stay empty until Init runs; every check method passes them to BeginInsert and
        /// ExecDBSaveTable_SqlBulkCopy.
        /// </summary>
        protected string tableName = "";
        protected string fieldList = "";
        /// <summary>
        /// Only the exact value "1" enables the name and XiangMuTZ comparisons; any other value
        /// skips them even when the matching QingBiaoCfgDL flag is on.
        /// </summary>
        protected string IsCheckQingDanMC = "1";
        protected string IsCheckQingDanTZ = "1";
        /// <summary>
        /// The outer key is DanWeiGCNo. GetTiaoZhengJE looks items up by QingDanNO, so a price
        /// adjustment is found only when the inner keys equal that number.
        /// </summary>
        protected Dictionary<string, Dictionary<string, PingBiao_ZB_QingDanItem>> lstZBs = null;
        /// <summary>
        /// Replaced on every three-argument CheckItem call, so it only ever holds the current
        /// DanWeiGuid's items.
        /// </summary>
        protected Dictionary<string, Dictionary<string, PingBiao_TB_QingDanItem>> lstTBs = null;
        protected Dictionary<string, Dictionary<string, PingBiao_ZB_QingDanBTItem>> lstZBBTs = null;
        protected Dictionary<string, Dictionary<string, PingBiao_TB_QingDanBTItem>> lstTBBTs = null;

        /// <summary>
        /// Keys are DanWeiGuid, or DanWeiGuid plus a suffix, one per structural check. Nothing in
        /// this class removes them, so each of those checks runs at most once per DanWeiGuid for
        /// the life of the instance, even though it is reached once per DanWeiGCNo.
        /// </summary>
        protected Collection<string> ischecked = new Collection<string>();
        public DB_PingBiao_Eval_QingDanAccordCheck()
        {
        }

        public override void Init(string BiaoDuanGuid, Database db, DbConnection conn)
        {
            base.Init(BiaoDuanGuid, db, conn);
            // The table name depends on the database type; IsOracle comes from the base class.
            if (IsOracle())
                tableName = "PB_Eval_QingDanAccordCheck";
            else
                tableName = "PingBiao_Eval_QingDanAccordCheck";
            // The order and count (17 columns) must match the object array built in
            // InsertError_QingDanItem, because rows are added by position.
            fieldList = "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,QingDanNO,QingDanName,ErrorContent,RightContent,ErrorNum,TiaoZhengTotal,ISTiaoZheng,TiaoZhengType,TiaoZhengRemark,ErrorType,RowID_QingDanItem";
        }

        public override void CheckItem(string BiaoDuanGuid)
        {
            // Loads the ZB items once for the whole section before the base call, so the
            // per-DanWeiGCNo checks can reuse them instead of querying each time.
            lstZBs = new PingBiao_ZB_QingDanItem(this).GetItems(BiaoDuanGuid);
            if (QingBiaoCfgDL.QingDanBTValidCheck)
            {
                // The BT lists are loaded only when the BT check is on; otherwise lstZBBTs stays
                // null and CheckItemBT falls back to empty dictionaries.
                lstZBBTs = new PingBiao_ZB_QingDanBTItem(this).GetItems(BiaoDuanGuid);
            }
            base.CheckItem(BiaoDuanGuid);
        }

        public override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            // The ZB caches load only when null, so they stay tied to the first BiaoDuanGuid
            // loaded. One instance should therefore serve one section.
            if (lstZBs == null)
                lstZBs = new PingBiao_ZB_QingDanItem(this).GetItems(BiaoDuanGuid);
            if (QingBiaoCfgDL.QingDanBTValidCheck)
            {
                if (lstZBBTs == null)
                    lstZBBTs = new PingBiao_ZB_QingDanBTItem(this).GetItems(BiaoDuanGuid);
                // The TB-side lists are reloaded for each DanWeiGuid, unlike the ZB lists.
                lstTBBTs = new PingBiao_TB_QingDanBTItem(this).GetItems(BiaoDuanGuid, DanWeiGuid);
            }
            lstTBs = new PingBiao_TB_QingDanItem(this).GetItems(BiaoDuanGuid, DanWeiGuid);
            base.CheckItem(BiaoDuanGuid, DanWeiGuid, DanWeiName);
        }



        /// <summary>
        /// Builds one error buffer for this DanWeiGCNo. It runs the item checks in order: missing,
        /// then extra or mismatched, then duplicates. It saves the buffer, then runs the optional
        /// structural and BT checks.
        /// </summary>
        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            DataTable dtError = BeginInsert(tableName, fieldList);
            Dictionary<string, PingBiao_ZB_QingDanItem> lstZB = null;
            // If the cache is null or lacks this DanWeiGCNo, the items are queried for this
            // DanWeiGCNo alone rather than treated as empty.
            if (lstZBs != null && lstZBs.ContainsKey(DanWeiGCNo))
                lstZB = lstZBs[DanWeiGCNo];
            else
                lstZB = new PingBiao_ZB_QingDanItem(this).GetItems(BiaoDuanGuid, DanWeiGCNo);
            Dictionary<string, PingBiao_TB_QingDanItem> lstTB = null;
            if (lstTBs != null && lstTBs.ContainsKey(DanWeiGCNo))
                lstTB = lstTBs[DanWeiGCNo];
            else
                lstTB = new PingBiao_TB_QingDanItem(this).GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
            if (QingBiaoCfgDL.QueQingDan)
            {
                // Each ZB item with no TB entry under the same key is a missing item. It gets
                // ErrorNum 1, an empty ErrorContent, the ZB name as RightContent, and RowID 0
                // because no TB row exists.
                foreach (KeyValuePair<string, PingBiao_ZB_QingDanItem> kv in lstZB)
                {
                    if (!lstTB.ContainsKey(kv.Key))
                    {
                        InsertError_QingDanItem(ref dtError, BiaoDuanGuid, kv.Value.DANWEIGCNO, kv.Value.DanWeiGCName, DanWeiGuid, DanWeiName, kv.Value.QingDanNO, kv.Value.QingDanName, "", kv.Value.QingDanName, 1, GetTiaoZhengJE(kv.Value.QingDanNO, DanWeiGCNo, DanWeiGuid, "801", "8", BiaoDuanGuid, lstZB, lstTB), "801", "8", 0);
                    }
                }
            }

            foreach (KeyValuePair<string, PingBiao_TB_QingDanItem> kv in lstTB)
            {
                string QingDanNo = kv.Value.QingDanNO;
                string QingDanName = kv.Value.QingDanName;
                string XiangMuTZ = kv.Value.XiangMuTZ;
                string Unit = kv.Value.Unit;
                // Quantities are normalised by GetQuantity and compared as strings, so two values
                // match only if their formatted text is equal.
                string Quantity = ComFunction.GetQuantity(kv.Value.Quantity.ToString());
                string strErrorType = "";
                string RightContent = "";
                string ErrorContent = "";

                // A TB key absent from the ZB set is an extra item. It is priced negatively by
                // GetTiaoZhengJE under type 901.
                if (!lstZB.ContainsKey(kv.Key))
                {
                    if (QingBiaoCfgDL.DuoQingDan)
                    {
                        InsertError_QingDanItem(ref dtError, BiaoDuanGuid, kv.Value.DanWeiGCNO, kv.Value.DanWeiGCName, DanWeiGuid, DanWeiName, QingDanNo, QingDanName, QingDanName, "", 1, GetTiaoZhengJE(QingDanNo, DanWeiGCNo, DanWeiGuid, "901", "9", BiaoDuanGuid, lstZB, lstTB), "901", "9", kv.Value.Row_ID);
                    }
                }
                else
                {
                    if (IsCheckQingDanMC == "1")
                    {
                        if (QingBiaoCfgDL.QingDanMcError)
                        {
                            // Both sides pass through FormatSpecialStr before comparing, so only
                            // differences that survive that normalisation count.
                            if (ComFunction.FormatSpecialStr(QingDanName) != ComFunction.FormatSpecialStr(lstZB[kv.Key].QingDanName))
                            {
                                // Each failed field appends its code and a "~"-terminated text. A
                                // name and unit mismatch, for example, gives strErrorType "1,3,"
                                // and two "~"-separated entries in each content string.
                                strErrorType = strErrorType + "1,";
                                RightContent = RightContent + "正确清单名称：" + lstZB[kv.Key].QingDanName + "~";
                                ErrorContent = ErrorContent + "错误清单名称：" + QingDanName + "~";
                            }
                        }
                    }
                    if (IsCheckQingDanTZ == "1")
                    {
                        if (QingBiaoCfgDL.QingDanXMTZError)
                        {
                            if (ComFunction.FormatSpecialStr(XiangMuTZ) != ComFunction.FormatSpecialStr(lstZB[kv.Key].XiangMuTZ))
                            {
                                strErrorType = strErrorType + "2,";
                                RightContent = RightContent + "正确项目特征：" + lstZB[kv.Key].XiangMuTZ + "~";
                                ErrorContent = ErrorContent + "错误项目特征：" + XiangMuTZ + "~";
                            }
                        }
                    }

                    if (QingBiaoCfgDL.QingDanDwError)
                    {
                        if (ComFunction.FormatSpecialStr(Unit) != ComFunction.FormatSpecialStr(lstZB[kv.Key].Unit))
                        {
                            strErrorType = strErrorType + "3,";
                            RightContent = RightContent + "正确清单单位：" + lstZB[kv.Key].Unit + "~";
                            ErrorContent = ErrorContent + "错误清单单位：" + Unit + "~";
                        }
                    }
                    if (QingBiaoCfgDL.QingDanSlError)
                    {
                        if (Quantity != ComFunction.GetQuantity(lstZB[kv.Key].Quantity.ToString()))
                        {
                            strErrorType = strErrorType + "4,";
                            RightContent = RightContent + "正确清单数量：" + ComFunction.GetQuantity(lstZB[kv.Key].Quantity.ToString()) + "~";
                            ErrorContent = ErrorContent + "错误清单数量：" + Quantity + "~";
                        }
                    }

                    // One row covers all field mismatches of an item. The result of GetErrorType
                    // is split on "~": part 0 becomes ErrorType and the adjustment key, and part 1
                    // is parsed as ErrorNum. Convert.ToInt32 throws if part 1 is not numeric.
                    if (strErrorType != "")
                    {
                        InsertError_QingDanItem(ref dtError, BiaoDuanGuid, DanWeiGCNo, kv.Value.DanWeiGCName, DanWeiGuid, DanWeiName, QingDanNo, QingDanName, ErrorContent, RightContent, Convert.ToInt32(ComFunction.GetErrorType(strErrorType).Split('~')[1]), GetTiaoZhengJE(QingDanNo, DanWeiGCNo, DanWeiGuid, "100", ComFunction.GetErrorType(strErrorType).Split('~')[0], BiaoDuanGuid, lstZB, lstTB), "100", ComFunction.GetErrorType(strErrorType).Split('~')[0], kv.Value.Row_ID);
                    }
                }
            }
            if (QingBiaoCfgDL.QingDanCFError)
            {
                // Relies on the Isduplicate flag set by the item loader. Duplicates get no price
                // adjustment, and their ErrorType comes from the "18" code.
                foreach (PingBiao_TB_QingDanItem item in lstTB.Values)
                {
                    if (item.Isduplicate)
                    {
                        InsertError_QingDanItem(ref dtError, BiaoDuanGuid, item.DanWeiGCNO, item.DanWeiGCName, item.DanWeiGuid, item.DanWeiName, item.QingDanNO, item.QingDanName, "", "", 1, 0M,
                            "100", ComFunction.GetErrorType("18").Split('~')[0], item.Row_ID);
                    }
                }
            }
            // This buffer is saved before the structural checks below, which each build and save
            // their own buffer.
            ExecDBSaveTable_SqlBulkCopy(dtError, tableName, 500, fieldList);

            // These three checks guard themselves with ischecked, so they do their work only on
            // the first DanWeiGCNo of each DanWeiGuid.
            if (QingBiaoCfgDL.CheckDanWeiGC)
                CheckDanWeiGC(BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCNo, DanWeiGCName);
            if(QingBiaoCfgDL.CheckDanWeiGC_ParentNo)
                CheckDanWeiGC_ParentNo(BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCNo, DanWeiGCName);
            if (QingBiaoCfgDL.CheckDanXiangGC)
                CheckDanXiangGC(BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCNo, DanWeiGCName);
            if (QingBiaoCfgDL.QingDanBTValidCheck)
                CheckItemBT(BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCNo, DanWeiGCName);
        }



        /// <summary>
        /// Mirrors the item check for the BT lists, with three differences. There is no XiangMuTZ
        /// comparison, every adjustment is 0, and missing cache entries become empty dictionaries
        /// instead of queries.
        /// </summary>
        protected virtual void CheckItemBT(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            DataTable dtError = BeginInsert(tableName, fieldList);
            Dictionary<string, PingBiao_ZB_QingDanBTItem> lstZBBTsQD = null;
            // An empty ZB dictionary means every TB BT item counts as extra, and an empty TB
            // dictionary means every ZB BT item counts as missing.
            if (lstZBBTs != null && lstZBBTs.ContainsKey(DanWeiGCNo))
                lstZBBTsQD = lstZBBTs[DanWeiGCNo];
            else
                lstZBBTsQD = new Dictionary<string, PingBiao_ZB_QingDanBTItem>();
            Dictionary<string, PingBiao_TB_QingDanBTItem> lstTBBTsQD = null;
            if (lstTBBTs != null && lstTBBTs.ContainsKey(DanWeiGCNo))
                lstTBBTsQD = lstTBBTs[DanWeiGCNo];
            else
                lstTBBTsQD = new Dictionary<string, PingBiao_TB_QingDanBTItem>();
            if (QingBiaoCfgDL.QueQingDanBT)
            {
                foreach (KeyValuePair<string, PingBiao_ZB_QingDanBTItem> kv in lstZBBTsQD)
                {
                    if (!lstTBBTsQD.ContainsKey(kv.Key))
                    {
                        InsertError_QingDanItem(ref dtError, BiaoDuanGuid, kv.Value.DanWeiGCNO, kv.Value.DanWeiGCName, DanWeiGuid, DanWeiName, kv.Value.QingDanNo, kv.Value.Mc, "", kv.Value.Mc, 1, 0, "801", "8", 0);
                    }
                }
            }

            foreach (KeyValuePair<string, PingBiao_TB_QingDanBTItem> kv in lstTBBTsQD)
            {
                string Bh = kv.Value.Xh;
                string Mc = kv.Value.Mc;
                string Dw = kv.Value.Unit;
                decimal Sl = kv.Value.Quantity;
                string strErrorType = "";
                string RightContent = "";
                string ErrorContent = "";

                if (!lstZBBTsQD.ContainsKey(kv.Key))
                {
                    if (QingBiaoCfgDL.DuoQingDanBT)
                    {
                        InsertError_QingDanItem(ref dtError, BiaoDuanGuid, kv.Value.DanWeiGCNO, kv.Value.DanWeiGCName, DanWeiGuid, DanWeiName, Bh, Mc, Mc, "", 1, 0, "901", "9", kv.Value.Row_ID);
                    }
                }
                else
                {
                    if (QingBiaoCfgDL.QingDanBTMcError)
                    {
                        if (ComFunction.FormatSpecialStr(Mc) != ComFunction.FormatSpecialStr(lstZBBTsQD[kv.Key].Mc))
                        {
                            strErrorType = strErrorType + "1,";
                            RightContent = RightContent + "正确清单名称：" + lstZBBTsQD[kv.Key].Mc + "~";
                            ErrorContent = ErrorContent + "错误清单名称：" + Mc + "~";
                        }
                    }

                    if (QingBiaoCfgDL.QingDanBTDwError)
                    {
                        if (ComFunction.FormatSpecialStr(Dw) != ComFunction.FormatSpecialStr(lstZBBTsQD[kv.Key].Unit))
                        {
                            strErrorType = strErrorType + "3,";
                            RightContent = RightContent + "正确清单单位：" + lstZBBTsQD[kv.Key].Unit + "~";
                            ErrorContent = ErrorContent + "错误清单单位：" + Dw + "~";
                        }
                    }
                    if (QingBiaoCfgDL.QingDanBTSlError)
                    {
                        // Compared as decimal values, so 1.0 and 1.00 are equal; GetQuantity is
                        // applied only to the text stored in the row.
                        if (Sl != lstZBBTsQD[kv.Key].Quantity)
                        {
                            strErrorType = strErrorType + "4,";
                            RightContent = RightContent + "正确清单数量：" + ComFunction.GetQuantity(lstZBBTsQD[kv.Key].Quantity.ToString()) + "~";
                            ErrorContent = ErrorContent + "错误清单数量：" + ComFunction.GetQuantity(Sl.ToString()) + "~";
                        }
                    }
                    if (strErrorType != "")
                    {
                        InsertError_QingDanItem(ref dtError, BiaoDuanGuid, DanWeiGCNo, kv.Value.DanWeiGCName, DanWeiGuid, DanWeiName, Bh, Mc, ErrorContent, RightContent, Convert.ToInt32(ComFunction.GetErrorType(strErrorType).Split('~')[1]), 0, "100", ComFunction.GetErrorType(strErrorType).Split('~')[0], kv.Value.Row_ID);
                    }
                }
            }
            if (QingBiaoCfgDL.QingDanBTCFError)
            {
                // A fresh entity is used here, not lstTBBTs. GetItems is called on it first, its
                // return value is discarded, and GetRepeatQD is then read from the same instance,
                // so this call order is kept.
                PingBiao_TB_QingDanBTItem Entity = new PingBiao_TB_QingDanBTItem(this);
                Entity.GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
                foreach (PingBiao_TB_QingDanBTItem item in Entity.GetRepeatQD())
                {
                    InsertError_QingDanItem(ref dtError, BiaoDuanGuid, item.DanWeiGCNO, item.DanWeiGCName, item.DanWeiGuid, item.DanWeiName, item.Xh, item.Mc, "", "", 1,0M,
                        "100", ComFunction.GetErrorType("18").Split('~')[0], item.Row_ID);
                }
            }
            ExecDBSaveTable_SqlBulkCopy(dtError, tableName, 500, fieldList);
        }

        /// <summary>
        /// Matches the DanWeiGC rows of the ZB side against this DanWeiGuid's rows. It pairs each
        /// ZB row with one TB row of the same DanWeiGCNo, reports unpaired ZB rows as missing and
        /// leftover TB rows as extra. ErrorType holds a text label here instead of a code.
        /// </summary>
        protected virtual void CheckDanWeiGC(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            // Stops repeat runs for the same DanWeiGuid, because the caller reaches this once per
            // DanWeiGCNo.
            if (ischecked.Contains(DanWeiGuid))
                return;
            ischecked.Add(DanWeiGuid);
            // The ZB list comes from the same SelectDWGC call, with the fixed key ZB001 in the
            // place of the DanWeiGuid.
            DataView ZBDWGCdv = SelectDWGC(BiaoDuanGuid, "ZB001");
            DataView TBDWGCdv = SelectDWGC(BiaoDuanGuid, DanWeiGuid);
            DataTable dtError = BeginInsert(tableName, fieldList);
            foreach (DataRowView drv in ZBDWGCdv)
            {
                // Any TB row with the same DanWeiGCNo makes the ZB row matched.
                DataView dvnew = GetFilterDv(TBDWGCdv, new Predicate<DataRowView>((DataRowView s) => { return object.Equals(s["DanWeiGCNo"], drv["DanweiGCNo"]); }));
                if (dvnew.Count == 0)
                {
                    InsertError_QingDanItem(ref dtError, BiaoDuanGuid, drv["DanweiGCNo"].ToString(), drv["DanWeiGCName"].ToString(), DanWeiGuid, DanWeiName, "", "", "", drv["DanWeiGCName"].ToString(), 1, 0, "801", "缺单位工程", 0);
                }
                else
                {
                    foreach (DataRowView drvnew in TBDWGCdv)
                    {
                        // Removes only the first TB row with that number. Example: ZB {01,02,03}
                        // and TB {01,02,02,04} give one missing (03), and the leftover TB rows 02
                        // and 04 give two extras.
                        if (object.Equals(drvnew["DanweiGCNo"], dvnew[0]["DanweiGCNo"]))
                        {
                            TBDWGCdv.Table.Rows.Remove(drvnew.Row);
                            // Breaking right after Remove stops the enumeration from going on over
                            // the view whose table was just changed.
                            break;
                        }
                    }
                }
            }
            // Commits the removals and clears any filter left on the view, so the next loop sees
            // exactly the unpaired TB rows.
            TBDWGCdv.Table.AcceptChanges();
            TBDWGCdv.RowFilter = "";
            foreach (DataRowView drv in TBDWGCdv)
            {
                InsertError_QingDanItem(ref dtError, BiaoDuanGuid, drv["DanWeiGCNO"].ToString(), drv["DanWeiGCName"].ToString(), DanWeiGuid, DanWeiName, "", "", drv["DanWeiGCName"].ToString(), "", 1, 0, "901", "多单位工程", 0);
            }
            ExecDBSaveTable_SqlBulkCopy(dtError, tableName, 500, fieldList);
        }

        /// <summary>
        /// Same pairing algorithm as CheckDanWeiGC, applied to DanXiangGC rows, with its own
        /// ischecked key suffix and text labels.
        /// </summary>
        protected virtual void CheckDanXiangGC(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            if (ischecked.Contains(DanWeiGuid + "DXGC"))
                return;
            ischecked.Add(DanWeiGuid + "DXGC");
            // The ZB side comes from SelectZhaoBiaoDWGC with "1", and the TB side comes from
            // SelectDXGC.
            DataView ZBDWGCdv = SelectZhaoBiaoDWGC(BiaoDuanGuid, "1");
            DataView TBDWGCdv = SelectDXGC(BiaoDuanGuid, DanWeiGuid);
            DataTable dtError = BeginInsert(tableName, fieldList);
            foreach (DataRowView drv in ZBDWGCdv)
            {
                DataView dvnew = GetFilterDv(TBDWGCdv, new Predicate<DataRowView>((DataRowView s) => { return object.Equals(s["DanWeiGCNo"], drv["DanweiGCNo"]); }));
                if (dvnew.Count == 0)
                {
                    InsertError_QingDanItem(ref dtError, BiaoDuanGuid, drv["DanweiGCNo"].ToString(), drv["DanWeiGCName"].ToString(), DanWeiGuid, DanWeiName, "", "", "", drv["DanWeiGCName"].ToString(), 1, 0, "801", "缺单项工程", 0);
                }
                else
                {
                    foreach (DataRowView drvnew in TBDWGCdv)
                    {
                        if (object.Equals(drvnew["DanweiGCNo"], dvnew[0]["DanweiGCNo"]))
                        {
                            TBDWGCdv.Table.Rows.Remove(drvnew.Row);
                            break;
                        }
                    }
                }
            }
            TBDWGCdv.Table.AcceptChanges();
            TBDWGCdv.RowFilter = "";
            foreach (DataRowView drv in TBDWGCdv)
            {
                InsertError_QingDanItem(ref dtError, BiaoDuanGuid, drv["DanWeiGCNO"].ToString(), drv["DanWeiGCName"].ToString(), DanWeiGuid, DanWeiName, "", "", drv["DanWeiGCName"].ToString(), "", 1, 0, "901", "多单项工程", 0);
            }
            ExecDBSaveTable_SqlBulkCopy(dtError, tableName, 500, fieldList);

        }

        /// <summary>
        /// For each TB DanWeiGC row, compares its Parent_No with the Parent_No of the ZB row that
        /// has the same DanWeiGCNo. It records a 901 row, whose ErrorType text names the DanWeiGC,
        /// whenever the two differ.
        /// </summary>
        protected virtual void CheckDanWeiGC_ParentNo(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            if (ischecked.Contains(DanWeiGuid + "DanWeiGC_ParentNo"))
                return;
            ischecked.Add(DanWeiGuid + "DanWeiGC_ParentNo");
            DataView ZBDWGCdv = SelectDWGC(BiaoDuanGuid, "ZB001");
            DataView TBDWGCdv = SelectDWGC(BiaoDuanGuid, DanWeiGuid);
            DataTable dtError = BeginInsert(tableName, fieldList);
            foreach (DataRowView drv in TBDWGCdv)
            {
                // Passes null as the fallback to GetDvValue2; it is used when no ZB row matches
                // this DanWeiGCNo.
                string Value = GetDvValue2(ZBDWGCdv, new Predicate<DataRowView>((DataRowView s) => { return object.Equals(s["DanWeiGCNo"], drv["DanWeiGCNo"]); }), "Parent_No", null);
                // The TB value is converted with ToString, so a DBNull Parent_No compares as an
                // empty string.
                if (drv["Parent_No"].ToString() != Value)
                {
                    InsertError_QingDanItem(ref dtError, BiaoDuanGuid, drv["DanWeiGCNO"].ToString(), drv["DanWeiGCName"].ToString(), DanWeiGuid, DanWeiName, "", "", drv["DanWeiGCName"].ToString(), "", 1, 0, "901", drv["DanWeiGCName"].ToString() + "的单项工程不正确", 0);
                }
            }
            ExecDBSaveTable_SqlBulkCopy(dtError, tableName, 500, fieldList);
        }



        protected string GetDvValue(DataView dv, string RowFilter, string Field)
        {
            // Leaves RowFilter set on the caller's view after returning, so later reads of that
            // view see only the filtered rows.
            dv.RowFilter = RowFilter;
            // Returns an empty string when no row passes the filter, and otherwise the field of
            // the first matching row.
            if (dv.Count == 0)
                return "";
            return dv[0][Field].ToString();
        }
        #region///清单错误调整金额计算
        // 获取清单错误调整金额
        protected virtual decimal GetTiaoZhengJE(string QingDanNo, string DanWeiGCNo, string DanWeiGuid, string TiaoZhengType, string ErrorType, string BiaoDuanGuid, Dictionary<string, PingBiao_ZB_QingDanItem> lstZB, Dictionary<string, PingBiao_TB_QingDanItem> lstTB)
        {
            // Each value stays 0 when the item is absent from its list, so a missing side
            // contributes nothing to the product.
            decimal ZHDJ = 0;
            decimal ZBJSL = 0;
            decimal TBJSL = 0;
            if (lstTB.ContainsKey(QingDanNo))
                ZHDJ = lstTB[QingDanNo].ZongHeUnitPrice;

            if (lstZB.ContainsKey(QingDanNo))
                ZBJSL = lstZB[QingDanNo].Quantity;
            if (lstTB.ContainsKey(QingDanNo))
                TBJSL = lstTB[QingDanNo].Quantity;
            // 801 marks an item that is in the tender bill but missing from the bid, and is
            // charged at the tender quantity and the highest unit price bid for it in the section.
            if (TiaoZhengType == "801")
                return GetMaxBidUnitPrice(BiaoDuanGuid, DanWeiGCNo, QingDanNo) * ZBJSL;
            else if (TiaoZhengType == "802")
                return 0;
            else if (TiaoZhengType == "803")
                return 0;
            else if (TiaoZhengType == "901")
                return 0 - ZHDJ * TBJSL;
            else if (TiaoZhengType == "902")
                return 0;
            else if (TiaoZhengType == "100")
            {
                // Only these ErrorType codes are priced, and every other code gives 0. ErrorType
                // here is the code produced by ComFunction.GetErrorType, not the raw "1,3," list.
                if (ErrorType == "1" || ErrorType == "3" || ErrorType == "4" || ErrorType == "7" || ErrorType == "10" || ErrorType == "12" || ErrorType == "13" || ErrorType == "16")
                {
                    // Reprices the quantity difference at the TB unit price. With a unit price of
                    // 25.5, a ZB quantity of 10 and a TB quantity of 8, the result is 25.5 × (10 −
                    // 8) = 51.
                    return ZHDJ * (ZBJSL - TBJSL);
                }
                else
                    return 0;
            }
            else
                return 0;
        }
        #endregion
        #region///Reset方法
        // 符合性检查重置
        public virtual void PingBiao_QingDanItemAccordCheck_Reset()
        {
            // Deletes stored results from tableName, passing BiaoDuanGuid as the only named
            // parameter. Both reset methods issue the same statement.
            List<pars> lstpars = new List<pars>();
            lstpars.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            ExecuteNonQuery("delete from " + tableName + " where ", "", lstpars);
        }
        public override void QingBiao_Reset()
        {
            List<pars> lstpars = new List<pars>();
            lstpars.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            ExecuteNonQuery("delete from " + tableName + " where ", "", lstpars);
        }
        #endregion

        #region///辅助方法
        // 插入错误
        protected void InsertError_QingDanItem(ref DataTable dtError, string BiaoDuanGuid, string DanWeiGCNo, string DanWeiGCName, string DanWeiGuid, string DanWeiName, string QingDanNo, string QingDanName, string ErrorContent, string RightContent, int ErrorNum, decimal TiaoZhengTotal, string TiaoZhengType, string ErrorType, int RowID_QingDanItem)
        {
            // Strips the one trailing "~" left by the accumulation in the check methods, so stored
            // texts end without a separator.
            if (!string.IsNullOrEmpty(RightContent) && RightContent.EndsWith("~"))
                RightContent = RightContent.Substring(0, RightContent.Length - 1);
            if (!string.IsNullOrEmpty(ErrorContent) && ErrorContent.EndsWith("~"))
                ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 1);
            // Values are positional and must follow fieldList exactly. A new RowGuid is made per
            // row, ISTiaoZheng is always "1" and TiaoZhengRemark is always empty.
            object[] currentRow = { Guid.NewGuid().ToString(), BiaoDuanGuid, DanWeiGCNo, DanWeiGCName, DanWeiGuid, DanWeiName, QingDanNo, QingDanName, ErrorContent, RightContent, ErrorNum, TiaoZhengTotal, "1", TiaoZhengType, "", ErrorType, RowID_QingDanItem };
            dtError.Rows.Add(currentRow);
        }
        // 获取清单错误类型DV
        public DataView GetErrorType(string ErrorType)
        {
            DataView dv;
            // Convert.ToInt16 throws on non-numeric input. Codes 9 and 8 select code items whose
            // ItemValue starts with that digit, and every other number selects items starting with
            // 1.
            switch (Convert.ToInt16(ErrorType))

            {
                case 9:
                    // Only the substring function differs between the two SQL dialects; the filter
                    // is the same.
                    if (IsOracle())
                    {
                        dv = ExecuteDataView("select * from VIEW_CodeMain_CodeItems where codename='符合性检查_调整方式' and substr(ItemValue,1,1)='9'");
                    }
                    else
                    {
                        dv = ExecuteDataView("select * from VIEW_CodeMain_CodeItems where codename='符合性检查_调整方式' and substring(ItemValue,1,1)='9'");
                    }
                    break;
                case 8:
                    if (IsOracle())
                    {
                        dv = ExecuteDataView("select * from VIEW_CodeMain_CodeItems where codename='符合性检查_调整方式' and substr(ItemValue,1,1)='8'");
                    }
                    else
                    {
                        dv = ExecuteDataView("select * from VIEW_CodeMain_CodeItems where codename='符合性检查_调整方式' and substring(ItemValue,1,1)='8'");
                    }
                    break;
                default:
                    if (IsOracle())
                    {
                        dv = ExecuteDataView("select * from VIEW_CodeMain_CodeItems where codename='符合性检查_调整方式' and substr(ItemValue,1,1)='1'");
                    }
                    else
                    {
                        dv = ExecuteDataView("select * from VIEW_CodeMain_CodeItems where codename='符合性检查_调整方式' and substring(ItemValue,1,1)='1'");
                    }
                    break;
            }
            return dv;
        }
        #endregion
    }
}
