/*
 * Checks each bidder's bill of quantities against the tender's for one section and writes the
 * mismatches it finds as rows in a single result table, whose name Init picks by database type.
 * Tender items are loaded into nested dictionaries keyed by unit project number and then item key,
 * and they are kept across bidders. Each bidder's items are reloaded for that bidder. The
 * five-argument CheckItem compares one unit project, collects rows in a DataTable shaped by
 * BeginInsert and bulk-saves them in batches of 500. Flags on QingBiaoCfg switch each check on or
 * off, and GetTiaoZhengJE turns an error into an adjustment amount.
 */
namespace Alvorio.PingBiao.QingBiao.Eco
{
    using System.Data;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Alvorio.PingBiao.QingBiao.Entity;
    using Microsoft.Practices.EnterpriseLibrary.Data;
    using System.Data.Common;

    /// <summary>
    /// The tender dictionaries and ischecked keep their contents between bidders. Only the
    /// one-argument CheckItem reloads lstZBs and lstZBBTs, while the three-argument overload
    /// replaces the bidder dictionaries each time it runs.
    /// </summary>
    public class DB_PingBiao_Eval_QingDanAccordCheck : QingBiaoBase
    {
        /// <summary>
        /// 存储所有清单项错误的datatable
        /// </summary>
        protected DataTable dtError_QingDanItem;

        /// <summary>
        /// Stays empty until Init runs, so every insert, bulk save and reset depends on Init having
        /// been called first.
        /// </summary>
        protected string tableName = "";
        /// <summary>
        /// The 17 column names must stay in the same order as the object array built in
        /// InsertError_QingDanItem, because that array becomes the row positionally.
        /// </summary>
        protected string fieldList = "";
        ///// <summary>
        ///// 根据清单名称判断
        ///// </summary>
        protected string IsCheckQingDanMC = "1";
        ///// <summary>
        ///// 根据项目特征判断
        ///// </summary>
        protected string IsCheckQingDanTZ = "1";
        ///// <summary>
        ///// 招标清单
        ///// </summary>
        protected Dictionary<string, Dictionary<string, PingBiao_ZB_QingDanItem>> lstZBs = null;
        ///// <summary>
        ///// 投标清单
        ///// </summary>
        protected Dictionary<string, Dictionary<string, PingBiao_TB_QingDanItem>> lstTBs = null;
        ///// <summary>
        ///// 招标清单标题
        ///// </summary>
        protected Dictionary<string, Dictionary<string, PingBiao_ZB_QingDanBTItem>> lstZBBTs = null;
        ///// <summary>
        ///// 投标清单标题
        ///// </summary>
        protected Dictionary<string, Dictionary<string, PingBiao_TB_QingDanBTItem>> lstTBBTs = null;
        /// <summary>
        /// Holds DanWeiGuid keys, plain or with a suffix, so that each unit and single project
        /// structure check runs at most once per bidder for this instance, however many unit
        /// projects call it.
        /// </summary>
        protected Collection<string> ischecked = new Collection<string>();

        public DB_PingBiao_Eval_QingDanAccordCheck()
        {
        }

        /// <summary>
        /// The base Init runs first so that IsOracle can answer from the connection state it sets
        /// up, and the table name is then chosen to match that database.
        /// </summary>
        public override void Init(string BiaoDuanGuid, Database db, DbConnection conn)
        {
            base.Init(BiaoDuanGuid, db,conn);
            if (IsOracle())
                tableName = "PB_Eval_QingDanAccordCheck";
            else
                tableName = "PingBiao_Eval_QingDanAccordCheck";
            fieldList = "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,QingDanNO,QingDanName,ErrorContent,RightContent,ErrorNum,TiaoZhengTotal,ISTiaoZheng,TiaoZhengType,TiaoZhengRemark,ErrorType,RowID_QingDanItem";
        }

        /// <summary>
        /// Section-level entry: it preloads the tender items, and the tender titles when title
        /// checking is on, before handing control to the base class. It does not load any bidder
        /// data.
        /// </summary>
        public override void CheckItem(string BiaoDuanGuid)
        {
            lstZBs = new PingBiao_ZB_QingDanItem(this).GetItems(BiaoDuanGuid);
            if (QingBiaoCfg.QingDanBTValidCheck)
            {
                lstZBBTs = new PingBiao_ZB_QingDanBTItem(this).GetItems(BiaoDuanGuid);
            }
            base.CheckItem(BiaoDuanGuid);
        }

        /// <summary>
        /// Per-bidder entry: it fills lstTBs and lstTBBTs for this bidder so that the five-argument
        /// overload compares against this bidder's data and not the previous one's.
        /// </summary>
        public override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            // The tender list loads only while it is still null; the bidder's list loads for each bidder.
            if (lstZBs == null) lstZBs = new PingBiao_ZB_QingDanItem(this).GetItems(BiaoDuanGuid);
            // Reloaded without a null check because the previous bidder's dictionary would
            // otherwise still be in place.
            lstTBs = new PingBiao_TB_QingDanItem(this).GetItems(BiaoDuanGuid, DanWeiGuid);

            if (QingBiaoCfg.QingDanBTValidCheck)
            {
                if (lstZBBTs == null) lstZBBTs = new PingBiao_ZB_QingDanBTItem(this).GetItems(BiaoDuanGuid);
                lstTBBTs = new PingBiao_TB_QingDanBTItem(this).GetItems(BiaoDuanGuid, DanWeiGuid);
            }

            //需要插入的清单错误
            dtError_QingDanItem = BeginInsert(tableName, fieldList);
            

            // The result table is prepared before the base call so that the per-unit-project
            // overload finds it non-null and only clears it.
            base.CheckItem(BiaoDuanGuid, DanWeiGuid, DanWeiName);
        }

        /// <summary>
        /// Compares one unit project of one bidder. It reports missing items, extra items, field
        /// mismatches and duplicates, saves them, then runs the optional structure and title
        /// checks.
        /// </summary>
        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            // Clearing matters because the previous unit project's rows were already bulk-saved,
            // and keeping them would write them a second time.
            if (dtError_QingDanItem == null)
                dtError_QingDanItem = BeginInsert(tableName, fieldList);
            else
                dtError_QingDanItem.Clear();

            Dictionary<string, PingBiao_ZB_QingDanItem> zbs = null;
            if (lstZBs == null) lstZBs = new PingBiao_ZB_QingDanItem(this).GetItems(BiaoDuanGuid);
            // A unit project the tender lacks yields an empty dictionary, so every bidder item
            // under it counts as extra (901) rather than causing a lookup failure.
            if (lstZBs.ContainsKey(DanWeiGCNo))
                zbs = lstZBs[DanWeiGCNo];
            else
                zbs = new Dictionary<string, PingBiao_ZB_QingDanItem>();
            Dictionary<string, PingBiao_TB_QingDanItem> tbs = null;
            // This fallback load runs only when this overload is reached with lstTBs never filled
            // for the current instance.
            if (lstTBs == null) lstTBs = new PingBiao_TB_QingDanItem(this).GetItems(BiaoDuanGuid, DanWeiGuid);
            if (lstTBs.ContainsKey(DanWeiGCNo))
                tbs = lstTBs[DanWeiGCNo];
            else
                tbs = new Dictionary<string, PingBiao_TB_QingDanItem>();
            //投标单位清单缺项处理
            if (QingBiaoCfg.QueQingDan)
            {
                // Each tender key the bidder lacks gives one "801" row with an empty ErrorContent.
                // The tender name goes into RightContent, and the row id is 0 because no bidder
                // row exists.
                foreach (var key in zbs)
                {
                    if (!tbs.ContainsKey(key.Key))
                    {
                        InsertError_QingDanItem(ref dtError_QingDanItem, BiaoDuanGuid, key.Value.DANWEIGCNO, key.Value.DanWeiGCName, DanWeiGuid, DanWeiName, key.Value.QingDanNO, key.Value.QingDanName, "", key.Value.QingDanName, 1, GetTiaoZhengJE(key.Value.QingDanNO, DanWeiGCNo, DanWeiGuid, "801", "8", BiaoDuanGuid, zbs, tbs), "801", "8",0);
                    }
                }
            }

            //找出投标文件中清单显示与招标文件显示不一致
            foreach (var key in tbs)
            {
                string qingDanNo = key.Value.QingDanNO;
                string qingDanName = key.Value.QingDanName;
                string check_xiangmuTZ = key.Value.XiangMuTZ;
                string check_Unit = key.Value.Unit;
                // Both quantities go through GetQuantity and are compared as strings, so the
                // formatting that GetQuantity applies decides what counts as equal.
                string check_QingDanSL = ComFunction.GetQuantity(key.Value.Quantity.ToString());
                string str = "";//错误类型
                string str_Right = "";//正确的清单信息
                string str_Error = "";//错误的清单信息

                // Bidder keys absent from the tender are reported as extra (901) with the bidder's
                // name as ErrorContent; the field checks below are skipped for them.
                if (!zbs.ContainsKey(key.Key))
                {
                    if (QingBiaoCfg.DuoQingDan)
                    {
                        InsertError_QingDanItem(ref dtError_QingDanItem, BiaoDuanGuid, key.Value.DanWeiGCNO, key.Value.DanWeiGCName, DanWeiGuid, DanWeiName, qingDanNo, qingDanName, qingDanName, "", 1, GetTiaoZhengJE(qingDanNo, DanWeiGCNo, DanWeiGuid, "901", "9", BiaoDuanGuid, zbs, tbs), "901", "9", key.Value.Row_ID);
                    }
                }
                else
                {
                    // Each enabled mismatch appends its code and one "~"-terminated text to each
                    // side. For example, a name and unit mismatch gives str "1,3," and two entries
                    // in each text.
                    if (IsCheckQingDanMC == "1")
                    {
                        if (QingBiaoCfg.QingDanMcError)
                        {
                            // FormatSpecialStr is applied to both sides before comparing, so
                            // differences it normalises away are not reported.
                            if (ComFunction.FormatSpecialStr(qingDanName) != ComFunction.FormatSpecialStr(zbs[key.Key].QingDanName))
                            {
                                str += "1,";
                                str_Right = str_Right + "正确清单名称：" + zbs[key.Key].QingDanName + "~";
                                str_Error = str_Error + "错误清单名称：" + qingDanName + "~";
                            }
                        }
                    }
                    if (IsCheckQingDanTZ == "1")
                    {
                        if (QingBiaoCfg.QingDanXMTZError)
                        {
                            //添加项目特征错误
                            if (ComFunction.FormatSpecialStr(check_xiangmuTZ) != ComFunction.FormatSpecialStr(zbs[key.Key].XiangMuTZ))
                            {
                                str += "2,";
                                str_Right = str_Right + "正确项目特征：" + zbs[key.Key].XiangMuTZ + "~";
                                str_Error = str_Error + "错误项目特征：" + check_xiangmuTZ + "~";
                            }
                        }
                    }
                    if (QingBiaoCfg.QingDanDwError)
                    {
                        if (ComFunction.FormatSpecialStr(check_Unit) != ComFunction.FormatSpecialStr(zbs[key.Key].Unit))
                        {
                            str += "3,";
                            str_Right = str_Right + "正确清单单位：" + zbs[key.Key].Unit + "~";
                            str_Error = str_Error + "错误清单单位：" + check_Unit + "~";
                        }
                    }
                    if (QingBiaoCfg.QingDanSlError)
                    {
                        // The tender quantity gets the same GetQuantity formatting as
                        // check_QingDanSL, so both strings come from the same conversion.
                        if (check_QingDanSL != ComFunction.GetQuantity(zbs[key.Key].Quantity.ToString()))
                        {
                            str += "4,";
                            str_Right = str_Right + "正确清单数量：" + ComFunction.GetQuantity((zbs[key.Key].Quantity).ToString()) + "~";
                            str_Error = str_Error + "错误清单数量：" + check_QingDanSL + "~";
                        }
                    }

                    //=====================插入错误信息
                    if (str != "")
                    {
                        
                        // ComFunction.GetErrorType(str) returns text split on "~": part 0 becomes
                        // ErrorType and the adjustment code, and part 1 is parsed as ErrorNum. The
                        // call is evaluated three times with the same str.
                        InsertError_QingDanItem(ref dtError_QingDanItem, BiaoDuanGuid, DanWeiGCNo, key.Value.DanWeiGCName, DanWeiGuid, DanWeiName, qingDanNo, qingDanName, str_Error, str_Right, Convert.ToInt32(ComFunction.GetErrorType(str).Split('~')[1]), GetTiaoZhengJE(qingDanNo, DanWeiGCNo, DanWeiGuid, "100", ComFunction.GetErrorType(str).Split('~')[0], BiaoDuanGuid, zbs, tbs), "100", ComFunction.GetErrorType(str).Split('~')[0], key.Value.Row_ID);
                    }
                }
            }
            //清单重复项处理
            if (QingBiaoCfg.QingDanCFError)
            {
                // The duplicate check reads the Isduplicate flag on each bidder item on its own,
                // so one item can get both a mismatch row and a duplicate row.
                foreach (PingBiao_TB_QingDanItem clDuanQingDan in tbs.Values)
                {
                    if (clDuanQingDan.Isduplicate)
                    {
                        // The adjustment amount is fixed at 0, and the error type comes from
                        // ComFunction.GetErrorType with the literal "18".
                        InsertError_QingDanItem(ref dtError_QingDanItem, BiaoDuanGuid,
                            clDuanQingDan.DanWeiGCNO, clDuanQingDan.DanWeiGCName, clDuanQingDan.DanWeiGuid, clDuanQingDan.DanWeiName,
                           clDuanQingDan.QingDanNO, clDuanQingDan.QingDanName, "",
                           "", 1, 0, "100", ComFunction.GetErrorType("18").Split('~')[0],clDuanQingDan.Row_ID);
                    }
                }
            }
            // The bulk save is skipped when nothing was found, so a clean unit project makes no
            // database call here.
            if (dtError_QingDanItem.Rows.Count > 0)
                ExecDBSaveTable_SqlBulkCopy(dtError_QingDanItem, tableName,500, fieldList);

            // Only the bidder's list is cleared; the tender's cached list stays for the next bidder.
            tbs.Clear();
            // The tbs.Clear() above acts on the dictionary stored in lstTBs when that key existed,
            // so this unit project's entry in lstTBs is empty afterwards. Nulling the locals
            // affects only this method.
            zbs = null;
            tbs = null;
            //单位工程缺项错项
            if (QingBiaoCfg.CheckDanWeiGC) CheckDanWeiGC(BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCNo, DanWeiGCName);
            //单位工程父编码错误
            if (QingBiaoCfg.CheckDanWeiGC_ParentNo) CheckDanWeiGC_ParentNo(BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCNo, DanWeiGCName);
            //单项工程名称错误
            if (QingBiaoCfg.CheckDanXiangGC) CheckDanXiangGC(BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCNo, DanWeiGCName);

            // The title comparison runs last and writes through its own DataTable, separate from
            // dtError_QingDanItem.
            if (QingBiaoCfg.QingDanBTValidCheck)
                CheckItemBT(BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCNo, DanWeiGCName);
        }

        /// <summary>
        /// Does the same checks for bill titles as for items, but the error types are written as
        /// literal text and every adjustment amount is 0.
        /// </summary>
        protected virtual void CheckItemBT(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            // A new table is created on each call, so title rows never mix with the item rows
            // already saved.
            DataTable dt = BeginInsert(tableName, fieldList);

            Dictionary<string, PingBiao_ZB_QingDanBTItem> zbs = null;
            // The null checks are needed because the title dictionaries are loaded only when
            // QingDanBTValidCheck is on in the loading overloads.
            if (lstZBBTs != null && lstZBBTs.ContainsKey(DanWeiGCNo))
                zbs = lstZBBTs[DanWeiGCNo];
            else
                zbs = new Dictionary<string, PingBiao_ZB_QingDanBTItem>();
            Dictionary<string, PingBiao_TB_QingDanBTItem> tbs = null;
            if (lstTBBTs != null && lstTBBTs.ContainsKey(DanWeiGCNo))
                tbs = lstTBBTs[DanWeiGCNo];
            else
                tbs = new Dictionary<string, PingBiao_TB_QingDanBTItem>();

            if (QingBiaoCfg.QueQingDanBT)
            {
                foreach (var key in zbs)
                {
                    if (!tbs.ContainsKey(key.Key))
                    {
                        // ErrorType here is a fixed text label instead of a numeric code, so
                        // GetTiaoZhengJE is not used for titles.
                        InsertError_QingDanItem(ref dt,
                            BiaoDuanGuid, key.Value.DanWeiGCNO, key.Value.DanWeiGCName, DanWeiGuid, DanWeiName,
                            key.Value.QingDanNo, key.Value.Mc, "", key.Value.Mc, 1, 0, "801", "清单标题缺项目", 0);
                    }
                }
            }

            foreach (var key in tbs)
            {
                string qingDanNo = key.Value.Xh;
                string qingDanName = key.Value.Mc;
                string check_Unit = key.Value.Unit;
                // Title quantities are compared as raw decimals, and GetQuantity is applied only
                // to format the message texts.
                decimal check_QingDanSL = key.Value.Quantity;
                string str = "";//错误类型
                string str_Right = "";//正确的清单信息
                string str_Error = "";//错误的清单信息

                if (!zbs.ContainsKey(key.Key))
                {
                    if (QingBiaoCfg.DuoQingDanBT)
                    {
                        InsertError_QingDanItem(ref dt,
                            BiaoDuanGuid, key.Value.DanWeiGCNO, key.Value.DanWeiGCName, DanWeiGuid, DanWeiName,
                            qingDanNo, qingDanName, qingDanName, "", 1, 0, "901", "清单标题多项目", key.Value.Row_ID);
                    }
                }
                else
                {
                    if (QingBiaoCfg.QingDanBTMcError)
                    {
                        if (ComFunction.FormatSpecialStr(qingDanName) != ComFunction.FormatSpecialStr(zbs[key.Key].Mc))
                        {
                            str += "名称错误,";
                            str_Right = str_Right + "正确清单名称：" + zbs[key.Key].Mc + "~";
                            str_Error = str_Error + "错误清单名称：" + qingDanName + "~";
                        }
                    }
                    if (QingBiaoCfg.QingDanBTDwError)
                    {
                        if (ComFunction.FormatSpecialStr(check_Unit) != ComFunction.FormatSpecialStr(zbs[key.Key].Unit))
                        {
                            str += "单位错误,";
                            str_Right = str_Right + "正确清单单位：" + zbs[key.Key].Unit + "~";
                            str_Error = str_Error + "错误清单单位：" + check_Unit + "~";
                        }
                    }
                    if (QingBiaoCfg.QingDanBTSlError)
                    {
                        if (check_QingDanSL != zbs[key.Key].Quantity)
                        {
                            str += "数量错误,";
                            str_Right = str_Right + "正确清单数量：" + ComFunction.GetQuantity(zbs[key.Key].Quantity.ToString()) + "~";
                            str_Error = str_Error + "错误清单数量：" + ComFunction.GetQuantity(check_QingDanSL.ToString()) + "~";
                        }
                    }
                    // Turns, for example, "名称错误,单位错误," into "清单标题名称错误,单位错误". A str that is empty
                    // stays empty, so no row is written.
                    if (!string.IsNullOrEmpty(str.TrimEnd(',')))
                    {
                        str = "清单标题" + str.TrimEnd(',');
                    }
                    //=====================插入错误信息
                    if (str != "")
                    {
                        // The prefixed str itself is stored as ErrorType, and only ErrorNum is
                        // taken from part 1 of ComFunction.GetErrorType(str).
                        InsertError_QingDanItem(ref dt,
                            BiaoDuanGuid, DanWeiGCNo, key.Value.DanWeiGCName, DanWeiGuid, DanWeiName, qingDanNo, qingDanName,
                            str_Error, str_Right, Convert.ToInt32(ComFunction.GetErrorType(str).Split('~')[1]), 0, "100", str, key.Value.Row_ID);
                    }
                }
            }

            //清单重复项处理
            if (QingBiaoCfg.QingDanBTCFError)
            {
                // Title duplicates come from a new query scoped to this unit project and bidder,
                // not from the cached lstTBBTs.
                PingBiao_TB_QingDanBTItem tbqd = new PingBiao_TB_QingDanBTItem(this);
                tbqd.GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
                foreach (PingBiao_TB_QingDanBTItem clDuanQingDan in tbqd.GetRepeatQD())
                {
                    InsertError_QingDanItem(ref dt,
                        BiaoDuanGuid, clDuanQingDan.DanWeiGCNO, clDuanQingDan.DanWeiGCName, clDuanQingDan.DanWeiGuid, clDuanQingDan.DanWeiName,
                        clDuanQingDan.Xh, clDuanQingDan.Mc, "", "", 1, 0, "100", "清单标题重复",clDuanQingDan.Row_ID);
                }
            }
            // Called whether or not dt has any rows, unlike the item save above.
            ExecDBSaveTable_SqlBulkCopy(dt, tableName, 500, fieldList);

            // As in the item check, this empties the dictionary held inside lstTBBTs for this unit
            // project.
            tbs.Clear();
            zbs = null;
            tbs = null;
        }
        /// <summary>
        /// 单位工程缺项错项
        /// </summary>
        /// <param name="BiaoDuanGuid"></param>
        /// <param name="DanWeiGuid"></param>
        /// <param name="DanWeiName"></param>
        /// <param name="DanWeiGCNo"></param>
        /// <param name="DanWeiGCName"></param>
        protected virtual void CheckDanWeiGC(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            // The guard is keyed by bidder only, so the check covers all of the bidder's unit
            // projects on the first call and returns at once on later ones.
            if (ischecked.Contains(DanWeiGuid)) return;
            ischecked.Add(DanWeiGuid);
            // The first view is read with the literal "ZB001" in the bidder-guid position and
            // serves as the reference side for the comparisons below.
            DataView dvzb =SelectDWGC(BiaoDuanGuid,"ZB001");
            DataView dv = SelectDWGC(BiaoDuanGuid, DanWeiGuid);
            DataTable dt = BeginInsert(tableName, fieldList);
            foreach (DataRowView drv in dv)
            {
                // Bidder rows with no matching tender number are skipped here; they surface as
                // extras in the final loop.
                DataView dv1= GetFilterDv(dvzb, s => object.Equals(s["DanWeiGCNo"] , drv["DanweiGCNo"]));
                if (dv1.Count == 0) { continue; }
                if (dv1[0]["DanWeiGCName"].ToString() != drv["DanWeiGCName"].ToString())
                    InsertError_QingDanItem(ref dt, BiaoDuanGuid, dv1[0]["DanWeiGCNO"].ToString(), dv1[0]["DanWeiGCName"].ToString(), DanWeiGuid, DanWeiName, "", "", drv["DanWeiGCName"].ToString(), dv1[0]["DanWeiGCName"].ToString(), 1, 0, "", "单位工程名称错误", 0);
            }

            // Clears any RowFilter on the view so the next loop walks every reference row.
            dvzb.RowFilter = "";
            foreach (DataRowView drv in dvzb)
            {
                DataView dv1 = GetFilterDv(dv, s => object.Equals(s["DanWeiGCNo"], drv["DanweiGCNo"]));
                if (dv1.Count == 0)
                    InsertError_QingDanItem(ref dt, BiaoDuanGuid, drv["DanweiGCNo"].ToString(), drv["DanWeiGCName"].ToString(), DanWeiGuid, DanWeiName, "", "", "", drv["DanWeiGCName"].ToString(), 1, 0, "801", "缺单位工程", 0);
                else
                {
                    // Removes one bidder row per matched reference row and breaks right after the
                    // removal, so the enumeration of dv never continues on a changed table. With
                    // reference A, B and bidder B, C, this reports A as missing, removes B and
                    // leaves C.
                    foreach (DataRowView drv1 in dv)
                    {
                        if (object.Equals(drv1["DanweiGCNo"], dv1[0]["DanweiGCNo"]))
                        {
                            dv.Table.Rows.Remove(drv1.Row);
                            break;
                        }
                    }
                }
            }
            // Commits the removals so that the rows left in dv are exactly the bidder's unmatched
            // unit projects. A duplicated number leaves its extra copy here.
            dv.Table.AcceptChanges();
            dv.RowFilter = "";
            // Every remaining row becomes a "901" extra-unit-project row with an empty
            // RightContent.
            foreach (DataRowView drv in dv)
            {
                InsertError_QingDanItem(ref dt, BiaoDuanGuid, drv["DanWeiGCNO"].ToString(), drv["DanWeiGCName"].ToString(), DanWeiGuid, DanWeiName, "", "", drv["DanWeiGCName"].ToString(), "", 1, 0, "901", "多单位工程", 0);
            }

            //投标文件存在标段文件不存在此工程量
            ExecDBSaveTable_SqlBulkCopy(dt, tableName, 500, fieldList);
        }
        /// <summary>
        /// 单项工程名称错误
        /// </summary>
        /// <param name="BiaoDuanGuid"></param>
        /// <param name="DanWeiGuid"></param>
        /// <param name="DanWeiName"></param>
        /// <param name="DanWeiGCNo"></param>
        /// <param name="DanWeiGCName"></param>
        protected virtual void CheckDanXiangGC(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            //投标文件存在标段文件不存在此工程量,投标文件不存在标段文件存在的编号
            if (ischecked.Contains(DanWeiGuid + "DXGC")) return;
            // The "DXGC" suffix keeps this guard apart from the unit project guard, which uses the
            // same DanWeiGuid.
            ischecked.Add(DanWeiGuid + "DXGC");
            // Uses the same match-and-remove pattern as CheckDanWeiGC, but with single projects:
            // tender rows come from SelectZhaoBiaoDWGC and bidder rows from SelectDXGC.
            DataView dvzbdw = SelectZhaoBiaoDWGC(BiaoDuanGuid, "1");
            DataView tbGCL = SelectDXGC(BiaoDuanGuid, DanWeiGuid);
            DataTable dt = BeginInsert(tableName, fieldList);
            foreach (DataRowView drv in dvzbdw)
            {
                DataView dv = GetFilterDv(tbGCL,s => object.Equals(s["DanWeiGCNo"] , drv["DanweiGCNo"]));
                if (dv.Count == 0)
                {
                    InsertError_QingDanItem(ref dt, BiaoDuanGuid, drv["DanweiGCNo"].ToString(), drv["DanWeiGCName"].ToString(), DanWeiGuid, DanWeiName, "", "", "", drv["DanWeiGCName"].ToString(), 1, 0, "801", "缺单项工程", 0);
                }
                else
                {
                    foreach (DataRowView drv1 in tbGCL)
                    {
                        if (object.Equals(drv1["DanweiGCNo"], dv[0]["DanweiGCNo"]))
                        {
                            // Deleting the matched bidder row means a number repeated on the
                            // bidder side is matched only once per tender row, so extra copies
                            // remain.
                            tbGCL.Table.Rows.Remove(drv1.Row);
                            break;
                        }
                    }
                }
            }
            tbGCL.Table.AcceptChanges();
            // After the removals, tbGCL holds only bidder single projects with no tender
            // counterpart; each becomes a "901" row.
            tbGCL.RowFilter = "";
            foreach (DataRowView drv in tbGCL)
            {
                InsertError_QingDanItem(ref dt, BiaoDuanGuid, drv["DanWeiGCNO"].ToString(), drv["DanWeiGCName"].ToString(), DanWeiGuid, DanWeiName, "", "", drv["DanWeiGCName"].ToString(), "", 1, 0, "901", "多单项工程", 0);
            }
            ExecDBSaveTable_SqlBulkCopy(dt, tableName, 500, fieldList);
        }
        /// <summary>
        /// 单位工程父编码错误
        /// </summary>
        /// <param name="BiaoDuanGuid"></param>
        /// <param name="DanWeiGuid"></param>
        /// <param name="DanWeiName"></param>
        /// <param name="DanWeiGCName"></param>
        protected virtual void CheckDanWeiGC_ParentNo(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            if (ischecked.Contains(DanWeiGuid + "DanWeiGC_ParentNo")) return;
            // The suffix keeps this guard apart from the other two checks on the same bidder.
            ischecked.Add(DanWeiGuid + "DanWeiGC_ParentNo");
            DataView dvzb = SelectDWGC(BiaoDuanGuid, "ZB001");
            DataView dv = SelectDWGC(BiaoDuanGuid, DanWeiGuid);
            DataTable dt = BeginInsert(tableName, fieldList);
            foreach (DataRowView drv in dv)
            {
                // Looks up the reference row with the same unit project number and reads its
                // Parent_No, passing null as the last argument of GetDvValue2.
                string parentNO = GetDvValue2(dvzb, s => object.Equals(s["DanWeiGCNo"] , drv["DanWeiGCNo"]), "Parent_No", null);
                // The values are compared as strings, so a bidder Parent_No is flagged whenever
                // its text differs from the looked-up value, and the message names the unit
                // project.
                if (drv["Parent_No"].ToString() != parentNO)
                    InsertError_QingDanItem(ref dt, BiaoDuanGuid, drv["DanWeiGCNO"].ToString(), drv["DanWeiGCName"].ToString(), DanWeiGuid, DanWeiName, "", "", drv["DanWeiGCName"].ToString(), "", 1, 0, "901", drv["DanWeiGCName"].ToString() + "的单项工程不正确", 0);
            }
            ExecDBSaveTable_SqlBulkCopy(dt, tableName, 500, fieldList);
        }

        /// <summary>
        /// Sets RowFilter on the caller's view and leaves it set, so the caller sees the filtered
        /// view afterwards. It returns "" when no row matches.
        /// </summary>
        protected string GetDvValue(DataView dv, string RowFilter, string Field)
        {
            dv.RowFilter = RowFilter;
            if (dv.Count == 0) return "";
            return dv[0][Field].ToString();
        }


        /// <summary>
        /// 清标错误类型转调整类型
        /// </summary>
        /// <param name="QingDanNo"></param>
        /// <param name="DanWeiGCNo"></param>
        /// <param name="DanWeiGuid"></param>
        /// <param name="BiaoDuanGuid"></param>
        /// <param name="ErrorType"></param>
        /// <returns></returns>
        protected virtual decimal GetTiaoZhengJE(string QingDanNo, string DanWeiGCNo, string DanWeiGuid, string TiaoZhengType, string ErrorType, string BiaoDuanGuid, Dictionary<string, PingBiao_ZB_QingDanItem> lstZB, Dictionary<string, PingBiao_TB_QingDanItem> lstTB)
        {

            // These values stay zero when QingDanNo is absent from either side, so every formula
            // below yields zero for that side. A missing item ("801") takes the highest unit price
            // bid for it in the section instead of the bidder's.
            decimal je = System.Decimal.Zero;//总合单价
            // Each value is read only when QingDanNo is a key of that dictionary; the lookup uses
            // QingDanNo, not the unit project key.
            decimal ZBsl = System.Decimal.Zero;//招标数量
            decimal TBsl = System.Decimal.Zero;//投标数量

            if (lstTB.ContainsKey(QingDanNo)) je = lstTB[QingDanNo].ZongHeUnitPrice;
            if (lstZB.ContainsKey(QingDanNo)) ZBsl = lstZB[QingDanNo].Quantity;
            if (lstTB.ContainsKey(QingDanNo)) TBsl = lstTB[QingDanNo].Quantity;
            //801.缺清单项，按【招标工程量】填写；
            if (TiaoZhengType == "801")
                return GetMaxBidUnitPrice(BiaoDuanGuid, DanWeiGCNo, QingDanNo) * ZBsl;
            //802.缺特殊项，按【招标工程量】填写；
            if (TiaoZhengType == "802")
                return 0;
            //803.缺细目项，按【招标工程量】填写。
            if (TiaoZhengType == "803")
                return 0;
            //901.多清单项，按【负的投标工程量】填写；
            if (TiaoZhengType == "901")
                return -je * TBsl;
            //902.多特殊项，按【负的投标工程量】填写；
            if (TiaoZhengType == "902")
                return 0;

            //100.有错误，按【差额工程量】填写；
            if (TiaoZhengType == "100")
            {
                // For "100", only the listed error types produce an amount; any other ErrorType
                // gives 0 even though an error row is still written.
                if (ErrorType == "1" || ErrorType == "3" || ErrorType == "4" || ErrorType == "7"|| ErrorType == "10"
                    || ErrorType == "12" || ErrorType == "13"||ErrorType ==  "16")
                {
                    // The difference is priced at the bidder's unit price. For example, price 30,
                    // tender quantity 10 and bid quantity 8 give 30 × 2 = 60, and a bid quantity
                    // above the tender's gives a negative amount. For "901", price 50 and bid
                    // quantity 4 give −200.
                    return je * (ZBsl - TBsl);
                }
                else
                    return 0;
            }
            // Returns 0 for any adjustment type not handled above, including the empty type passed
            // by the structure checks.
            return 0;
        }

        #region 清单重置

        /// <summary>
        /// Deletes this check's rows for the current section: the table follows Init's choice, and
        /// the BiaoDuanGuid value comes from the base state, not a parameter.
        /// </summary>
        public virtual void PingBiao_QingDanItemAccordCheck_Reset()
        {
            pars p1 = new pars();
            p1.name = "BiaoDuanGuid";
            p1.value = BiaoDuanGuid;
            List<pars> lspar = new List<pars>();
            lspar.Add(p1);
            ExecuteNonQuery("delete from " + tableName + " where ","",lspar);
        }

        /// <summary>
        /// 清标重置
        /// </summary>
        public override void QingBiao_Reset()
        {
            // Has the same body as PingBiao_QingDanItemAccordCheck_Reset: it passes the "delete
            // ... where " text, an empty string and a single BiaoDuanGuid parameter to
            // ExecuteNonQuery.
            pars p1 = new pars();
            p1.name = "BiaoDuanGuid";
            p1.value = BiaoDuanGuid;
            List<pars> lspar = new List<pars>();
            lspar.Add(p1);
            ExecuteNonQuery("delete from " + tableName + " where ","",lspar);
        }
        #endregion


        /// <summary>
        /// Adds one row to the caller's table. The ref parameter is never reassigned, so the rows
        /// land in the table the caller already holds.
        /// </summary>
        public void InsertError_QingDanItem(ref DataTable dtError, string BiaoDuanGuid, string DanWeiGCNo, string DanWeiGCName, string DanWeiGuid, string DanWeiName,
                                          string QingDanNo, string QingDanName, string ErrorContent, string RightContent, int ErrorNum, decimal TiaoZhengTotal, string TiaoZhengType, string ErrorType, int RowID_QingDanItem)
        {
            // Removes exactly one trailing "~" left by the accumulation loops, so
            // "正确清单名称：A~正确清单单位：m~" keeps only its inner separator.
            if(!string.IsNullOrEmpty(RightContent) && RightContent.EndsWith("~"))
            RightContent = RightContent.Substring(0, RightContent.Length - 1);
            if (!string.IsNullOrEmpty(ErrorContent) && ErrorContent.EndsWith("~"))
            ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 1);
            // Values follow fieldList positionally: a new GUID as RowGuid, ISTiaoZheng fixed at
            // "1" and an empty TiaoZhengRemark between TiaoZhengType and ErrorType.
            object[] o = { Guid.NewGuid().ToString(), BiaoDuanGuid, DanWeiGCNo, DanWeiGCName, DanWeiGuid,
                                         DanWeiName, QingDanNo, QingDanName,ErrorContent, RightContent ,
                                         ErrorNum, TiaoZhengTotal, "1", TiaoZhengType, "",
                                         ErrorType,RowID_QingDanItem };
            dtError.Rows.Add(o);
        }

        /// <summary>
        /// Picks code items under the adjustment-method code name by the first character of
        /// ItemValue. Convert.ToInt16 throws on non-numeric input, and any number other than 8 or 9
        /// falls to the "1" group.
        /// </summary>
        public DataView GetErrorType(string ErrorType)
        {
            DataView dv;

            switch (Convert.ToInt16(ErrorType))
            {

                case 9:
                    // Oracle needs substr while the other database uses substring; the filter is
                    // otherwise the same in both branches.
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
    }
}
