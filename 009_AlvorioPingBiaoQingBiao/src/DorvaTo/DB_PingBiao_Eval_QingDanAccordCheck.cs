/*
 * Compares each bidder's bill items with the tender's for one BiaoDuanGuid and stores every
 * mismatch as a row in a result table whose name depends on the database type. Init fixes that
 * table and its column list. The section-level CheckItem caches the tender lists, and the
 * per-bidder overload loads that bidder's lists. The per-DanWeiGCNo overload then compares the two
 * lists item by item and runs the structure checks and the supplementary-list check. Findings are
 * collected into a DataTable through InsertError_QingDanItem and bulk-saved once per check, while
 * ischecked keeps each structure check to one run per bidder on an instance.
 */
using System;
using System.Collections.Generic;
using Alvorio.PingBiao.QingBiao.Entity;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data;
using System.Data.Common;
using System.Collections.ObjectModel;

namespace Alvorio.PingBiao.QingBiao.DorvaTo
{
    /// <summary>
    /// 清标CheckItem的子类
    /// </summary>
    public class DB_PingBiao_Eval_QingDanAccordCheck : QingBiaoBase
    {
        /// <summary>
        /// 保存清标中检查出的错误信息的表名
        /// </summary>
        protected string tableName = "";
        /// <summary>
        /// 保存清标中检查出的错误信息的字段列表
        /// </summary>
        protected string fieldList = "";
        /// <summary>
        /// 校验清单来源项目的清单名称、项目特征
        /// 1：校验清单名称及项目特征
        /// 0：只校验清单名称
        /// </summary>
        protected string IsCheckQingDanMC = "1";
        /// <summary>
        /// 1:为校验清单项目特征
        /// 0：为不校验清单项目特征
        /// </summary>
        protected string IsCheckQingDanTZ = "1";

         #region 定义变量
        /// <summary>
        /// Tender and bid caches keyed first by DanWeiGCNo, then by item key; the inner
        /// dictionaries are what the comparison loops and GetTiaoZhengJE look items up in.
        /// </summary>
        protected Dictionary<string, Dictionary<string, PingBiao_ZB_QingDanItem>> lstZBs = null;
        protected Dictionary<string, Dictionary<string, PingBiao_TB_QingDanItem>> lstTBs = null;
        /// <summary>
        /// The two BT caches are filled only when QingBiaoCfgTD.QingDanBTValidCheck is on;
        /// otherwise they stay null and CheckItemBT falls back to empty dictionaries.
        /// </summary>
        protected Dictionary<string, Dictionary<string, PingBiao_ZB_QingDanBTItem>> lstZBBTs = null;
        protected Dictionary<string, Dictionary<string, PingBiao_TB_QingDanBTItem>> lstTBBTs = null;
        #endregion
        /// <summary>
        /// 只筛选一次
        /// </summary>
        protected Collection<string> ischecked = new Collection<string>();
        public DB_PingBiao_Eval_QingDanAccordCheck()
            : base()
        {
        }
        /// <summary>
        /// 根据数据库类型确定表名
        /// </summary>
        /// <param name="BiaoDuanGuid"></param>
        /// <param name="db"></param>
        /// <param name="conn"></param>
        public override void Init(string BiaoDuanGuid, Database db, DbConnection conn)
        {
            // The result table name depends on IsOracle, so every later insert, bulk save and
            // reset follows whichever name is chosen here.
            base.Init(BiaoDuanGuid, db, conn);
            //根据数据库类型确定表名
            if (IsOracle())
                tableName = "PB_Eval_QingDanAccordCheck";
            else
                tableName = "PingBiao_Eval_QingDanAccordCheck";
            // The column order here must match the value array built in InsertError_QingDanItem,
            // because rows are added by position and bulk-saved with this same list.
            fieldList = "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,QingDanNO,QingDanName,ErrorContent,RightContent,ErrorNum,TiaoZhengTotal,ISTiaoZheng,TiaoZhengType,TiaoZhengRemark,ErrorType,RowID_QingDanItem";
        }
        /// <summary>
        /// 子类重写该方法，处理清标过程
        /// </summary>
        /// <param name="BiaoDuanGuid"></param>
        public override void CheckItem(string BiaoDuanGuid)
        {
            #region 加载清单数据
            //加载清单数据
            lstZBs = new PingBiao_ZB_QingDanItem(this).GetItems(BiaoDuanGuid);

            //加载清单数据
            if (QingBiaoCfgTD.QingDanBTValidCheck)
            {
                // Loading the tender lists once per section means the per-bidder overload finds
                // them non-null and skips reloading them for every bidder.
                lstZBBTs = new PingBiao_ZB_QingDanBTItem(this).GetItems(BiaoDuanGuid);
            }

            #endregion

            // The caches are filled before base.CheckItem runs, so any later per-bidder calls
            // reuse them.
            base.CheckItem(BiaoDuanGuid);
        }
        /// <summary>
        /// Per-bidder step: tender lists are loaded only if still null, while the bidder's own
        /// lists are reloaded every time and replace the previous bidder's data.
        /// </summary>
        public override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            long startticks;
            startticks = GetStartTick();
            if (lstZBs == null)
                lstZBs = new PingBiao_ZB_QingDanItem(this).GetItems(BiaoDuanGuid);
            #region 加载清单数据
            //加载清单数据
            if (QingBiaoCfgTD.QingDanBTValidCheck)
            {
                // The tender BT list is loaded only once, but the bid BT list below is reloaded
                // for each DanWeiGuid.
                if (lstZBBTs == null)
                    lstZBBTs = new PingBiao_ZB_QingDanBTItem(this).GetItems(BiaoDuanGuid);
                lstTBBTs = new PingBiao_TB_QingDanBTItem(this).GetItems(BiaoDuanGuid, DanWeiGuid);
            }
            #endregion

            string sql = "SELECT QingDanNO,QingDanName,QingDanType,XiangMuTZ,Unit,Quantity,ZongHeUnitPrice,LaborUnitPrice,MaterialUnitPrice,MachineUnitPrice,OverheadUnitPrice,Profit,RiskUnitPrice,ZongHeTotalPrice,Remark,DanWeiGCNO,DanWeiGCName,DanWeiName,Gcnr,Jsgz,Zcf,Fcf,Zgr,Xh,Zgj FROM PingBiao_TB_QingDanItem WHERE   BiaoDuanGuid='" + BiaoDuanGuid + "' AND DanWeiGuid='" + DanWeiGuid + "' ";

            //基础数据--单位清单
            string Time_QD = GetSpanSecond(startticks);

            startticks = GetStartTick();
            //基础数据--单位清单 按单位工程 Grouping
            lstTBs = new PingBiao_TB_QingDanItem(this).GetItems(BiaoDuanGuid, DanWeiGuid);
            string Time_QDGrouping = GetSpanSecond(startticks);

            startticks = GetStartTick();
            // Control passes to the base class with both caches now set for this bidder.
            base.CheckItem(BiaoDuanGuid, DanWeiGuid, DanWeiName);
            string Time_QingDan = GetSpanSecond(startticks);
        }
        /// <summary>
        /// Compares one DanWeiGCNo for one bidder. Missing tender items are found by key, then
        /// extra bid items, then field differences on matching keys, then duplicates. All rows go
        /// into one table that is saved once, and the optional structure and BT checks follow.
        /// </summary>
        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            // Each call starts a fresh error table so its rows can be written in a single bulk
            // save at the end.
            DataTable dtError = BeginInsert(tableName, fieldList);

            #region 取出招标单项工程清单详细，存入到内存
            //加载评标单项工程标段清单详细
            Dictionary<string,PingBiao_ZB_QingDanItem> tempZBs = null;
            // The cached dictionary is preferred; if this DanWeiGCNo is absent from the cache, or
            // the cache was never loaded, only this unit project's tender items are queried.
            if (lstZBs != null && (lstZBs.ContainsKey(DanWeiGCNo)))
                tempZBs = lstZBs[DanWeiGCNo];
            else tempZBs = new PingBiao_ZB_QingDanItem(this).GetItems(BiaoDuanGuid,DanWeiGCNo);

            Dictionary<string, PingBiao_TB_QingDanItem> tempTBs = null;
            // Same fallback for the bid side, queried by BiaoDuanGuid, DanWeiGCNo and DanWeiGuid.
            if (lstTBs != null && lstTBs.ContainsKey(DanWeiGCNo))
                tempTBs = lstTBs[DanWeiGCNo];
            else tempTBs = new PingBiao_TB_QingDanItem(this).GetItems(BiaoDuanGuid,  DanWeiGCNo, DanWeiGuid);
            #endregion

            //如果招标清单没有出现在投标清单里面则报错
            if (QingBiaoCfgTD.QueQingDan)
            {
                //把招标的和投标的清单对比
                foreach (KeyValuePair<string, PingBiao_ZB_QingDanItem> zb in tempZBs)
                {
                    //如果没有，就调整总合单价
                    if (!tempTBs.ContainsKey(zb.Key))
                    {
                        // A missing item has no bid row, so ErrorContent is empty, RightContent
                        // carries the tender name and the row id is 0. Its adjustment is computed
                        // with type "801".
                        InsertError_QingDanItem(ref dtError, BiaoDuanGuid, zb.Value.DANWEIGCNO, zb.Value.DanWeiGCName, DanWeiGuid, DanWeiName, zb.Value.QingDanNO, zb.Value.QingDanName, "", zb.Value.QingDanName, 1, GetTiaoZhengJE(zb.Value.QingDanNO, DanWeiGCNo, DanWeiGuid, "801", "8", BiaoDuanGuid,tempZBs,tempTBs), "801", "8", 0);
                    }
                }//end循环招标标段 
            }//end是否查询清单缺项

            //如果投标清单没有出现在招标清单里面则报错
            foreach (KeyValuePair<string, PingBiao_TB_QingDanItem> tb in tempTBs)
            {
                // The fields are copied out first so the comparisons below read plain locals; the
                // quantity is normalised to text by ComFunction.GetQuantity.
                PingBiao_TB_QingDanItem item = tb.Value;
                string qdNO = item.QingDanNO;
                string qdName = item.QingDanName;
                string qdTZ = item.XiangMuTZ;
                string qdDW = item.Unit;
                string qdSL = ComFunction.GetQuantity(item.Quantity.ToString());
                string Errornum = "";
                string right = "";
                string wrong = "";

                // A bid key absent from the tender dictionary is an extra item; otherwise the
                // fields of the two items with that key are compared.
                if (!tempZBs.ContainsKey(tb.Key))
                {
                    // Extra items are reported only when DuoQingDan is on. The bid name goes in
                    // ErrorContent, and the adjustment is computed with type "901".
                    if (QingBiaoCfgTD.DuoQingDan)
                    {
                        //在ZB中没有，是多报的情况
                        InsertError_QingDanItem(ref dtError, BiaoDuanGuid, item.DanWeiGCNO, item.DanWeiGCName, DanWeiGuid, DanWeiName, qdNO, qdName, qdName, "", 1, GetTiaoZhengJE(qdNO, DanWeiGCNo, DanWeiGuid, "901", "9", BiaoDuanGuid,tempZBs,tempTBs), "901", "9", item.Row_ID);
                    }
                }
                else
                {
                    #region 多出和错项的清单名称，特征，清单数量，项目名称数量单价
                    //多出和错项的清单名称，特征，清单数量，项目名称数量单价
                    //出现了ID，检查是否有清单错报的情况

                    //清单名称
                    if (IsCheckQingDanMC == "1")
                    {
                        // The name is compared only when both IsCheckQingDanMC is "1" and
                        // QingDanMcError is set.
                        if (QingBiaoCfgTD.QingDanMcError)
                        {
                            // Both names pass through ComFunction.FormatSpecialStr before
                            // comparing, so any difference it normalises away is not reported.
                            // Each mismatch appends its code to Errornum and a "~"-terminated part
                            // to right and wrong.
                            if (ComFunction.FormatSpecialStr(qdName) != ComFunction.FormatSpecialStr(tempZBs[tb.Key].QingDanName))
                            {
                                Errornum += "1,";
                                right = right + "正确清单名称：" + tempZBs[tb.Key].QingDanName + "~";
                                wrong = wrong + "错误清单名称：" + qdName + "~";
                            }
                        }
                    }

                    // The feature check likewise needs both IsCheckQingDanTZ and QingDanXMTZError.
                    if (IsCheckQingDanTZ == "1")
                    {
                        //清单特征
                        if (QingBiaoCfgTD.QingDanXMTZError)
                        {
                            if (ComFunction.FormatSpecialStr(qdTZ) != ComFunction.FormatSpecialStr(tempZBs[tb.Key].XiangMuTZ))
                            {
                                Errornum += "2,";
                                right = right + "正确项目特征：" + tempZBs[tb.Key].XiangMuTZ + "~";
                                wrong = wrong + "错误项目特征：" + qdTZ + "~";
                            }
                        }
                    }

                    //清单单位
                    if (QingBiaoCfgTD.QingDanDwError)
                    {
                        // The unit check depends only on the config flag; there is no field switch
                        // for it.
                        if (ComFunction.FormatSpecialStr(qdDW) != ComFunction.FormatSpecialStr(tempZBs[tb.Key].Unit))
                        {
                            Errornum += "3,";
                            right = right + "正确清单单位：" + tempZBs[tb.Key].Unit + "~";
                            wrong = wrong + "错误清单单位：" + qdDW + "~";
                        }
                    }

                    //清单数量
                    if (QingBiaoCfgTD.QingDanSlError)
                    {
                        // Quantities are compared as GetQuantity strings on both sides, so the
                        // result depends on how that helper formats a decimal.
                        if (qdSL != ComFunction.GetQuantity(tempZBs[tb.Key].Quantity.ToString()))
                        {
                            Errornum += "4,";
                            right = right + "正确清单数量：" + ComFunction.GetQuantity(tempZBs[tb.Key].Quantity.ToString()) + "~";
                            wrong = wrong + "错误清单数量：" + qdSL + "~";
                        }
                    }
                    #endregion

                    // Only one row is written per bid item, however many fields differ. For
                    // example, if name and unit both differ, Errornum is "1,3," and right is
                    // "正确清单名称：…~正确清单单位：…~".
                    if (Errornum != "")
                    {
                        // ComFunction.GetErrorType turns the code list into a "~"-separated pair.
                        // Part [1] is parsed into ErrorNum and part [0] becomes ErrorType, which
                        // is also passed to GetTiaoZhengJE with type "100".
                        InsertError_QingDanItem(ref dtError, BiaoDuanGuid, DanWeiGCNo, item.DanWeiGCName, DanWeiGuid, DanWeiName, qdNO, qdName, wrong, right, Convert.ToInt32(ComFunction.GetErrorType(Errornum).Split(new char[] { '~' })[1]), GetTiaoZhengJE(qdNO, DanWeiGCNo, DanWeiGuid, "100", ComFunction.GetErrorType(Errornum).Split(new char[] { '~' })[0], BiaoDuanGuid,tempZBs,tempTBs), "100", ComFunction.GetErrorType(Errornum).Split(new char[] { '~' })[0], item.Row_ID);
                    }
                }
            }//end循环投标标段

            #region 重复清单
            // The duplicate check relies on the Isduplicate flag already set on the loaded bid
            // items. A duplicate is reported with adjustment 0 even if the same item was reported
            // above.
            if (QingBiaoCfgTD.QingDanCFError)
            {
                //重复清单
                foreach (PingBiao_TB_QingDanItem item in tempTBs.Values)
                {
                    if (item.Isduplicate)
                    {
                        // The row uses the item's own DanWeiGuid and DanWeiName rather than the
                        // method arguments, with ErrorType taken from GetErrorType("18") part [0].
                        InsertError_QingDanItem(ref dtError, BiaoDuanGuid, item.DanWeiGCNO, item.DanWeiGCName, item.DanWeiGuid, item.DanWeiName, item.QingDanNO, item.QingDanName, "", "", 1, 0, "100", ComFunction.GetErrorType("18").Split(new char[] { '~' })[0], item.Row_ID);
                    }
                }
            }
            #endregion
            //批量保存
            ExecDBSaveTable_SqlBulkCopy(dtError, tableName, 500, fieldList);

            // These checks run after this unit project's rows are saved, and each one writes its
            // own batch.
            if (QingBiaoCfgTD.CheckDanWeiGC)
                CheckDanWeiGC(BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCNo, DanWeiGCName);
            if (QingBiaoCfgTD.CheckDanWeiGC_ParentNo)
                CheckDanWeiGC_ParentNo(BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCNo, DanWeiGCName);
            if (QingBiaoCfgTD.CheckDanXiangGC)
                CheckDanXiangGC(BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCNo, DanWeiGCName);
            // CheckItemBT runs under the same flag that loads lstZBBTs and lstTBBTs.
            if (QingBiaoCfgTD.QingDanBTValidCheck)
                CheckItemBT(BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCNo, DanWeiGCName);
        }
        #region Check补充清单
        /// <summary>
        /// 补充清单检查
        /// </summary>
        protected virtual void CheckItemBT(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            DataTable dtError = BeginInsert(tableName, fieldList);
            Dictionary<string, PingBiao_ZB_QingDanBTItem> PingBiao_ZB_QingDanBT = null;
            // Unlike the main list, a missing DanWeiGCNo here yields an empty dictionary instead
            // of a query; if the tender side is empty, every bid BT item counts as extra.
            if (lstZBBTs != null && (lstZBBTs.ContainsKey(DanWeiGCNo)))
                PingBiao_ZB_QingDanBT = lstZBBTs[DanWeiGCNo];
            else PingBiao_ZB_QingDanBT = new Dictionary<string, PingBiao_ZB_QingDanBTItem>();
            Dictionary<string, PingBiao_TB_QingDanBTItem> PingBiao_TB_QingDanBT = null;
            if (lstTBBTs != null && (lstTBBTs.ContainsKey(DanWeiGCNo)))
                PingBiao_TB_QingDanBT = lstTBBTs[DanWeiGCNo];
            else PingBiao_TB_QingDanBT = new Dictionary<string, PingBiao_TB_QingDanBTItem>();

            // Missing BT items use Mc as the name and QingDanNo as the number, with row id 0
            // because no bid row exists.
            if (QingBiaoCfgTD.QueQingDanBT)
            {
                foreach (var drZB in PingBiao_ZB_QingDanBT)
                {
                    if (!PingBiao_TB_QingDanBT.ContainsKey(drZB.Key))
                    {
                        InsertError_QingDanItem(ref dtError, BiaoDuanGuid, drZB.Value.DanWeiGCNO, drZB.Value.DanWeiGCName, DanWeiGuid, DanWeiName, drZB.Value.QingDanNo, drZB.Value.Mc, "", drZB.Value.Mc, 1, 0, "801", "8", 0);
                    }
                }
            }
            foreach (var drTB in PingBiao_TB_QingDanBT)
            {
                // On the bid side, Xh serves as the item number and Mc as the name.
                string qdNO = drTB.Value.Xh;
                string qdName = drTB.Value.Mc;
                string qdDW = drTB.Value.Unit;
                // The quantity is kept as a decimal, unlike the main list, which compares
                // formatted strings.
                decimal qdSL = drTB.Value.Quantity;

                string Errornum = "";
                string right = "";
                string wrong = "";

                // The same key decides between an extra item and a matching item; extras are gated
                // by DuoQingDanBT.
                if (!PingBiao_ZB_QingDanBT.ContainsKey(drTB.Key))
                {
                    if (QingBiaoCfgTD.DuoQingDanBT)
                    {
                        InsertError_QingDanItem(ref dtError, BiaoDuanGuid, drTB.Value.DanWeiGCNO, drTB.Value.DanWeiGCName, DanWeiGuid, DanWeiName, qdNO, qdName, qdName, "", 1, 0, "901", "9", drTB.Value.Row_ID);
                    }
                }
                else
                {
                    #region 多出和错项的清单名称，特征，清单数量，项目名称数量单价
                    //多出和错项的清单名称，特征，清单数量，项目名称数量单价
                    //出现了ID，检查是否有清单错报的情况

                    //清单名称
                    if (QingBiaoCfgTD.QingDanBTMcError)
                    {
                        if (ComFunction.FormatSpecialStr(qdName) != ComFunction.FormatSpecialStr(PingBiao_ZB_QingDanBT[drTB.Key].Mc))
                        {
                            Errornum += "1,";
                            right = right + "正确清单名称：" + PingBiao_ZB_QingDanBT[drTB.Key].Mc + "~";
                            wrong = wrong + "错误清单名称：" + qdName + "~";
                        }
                    }

                    if (QingBiaoCfgTD.QingDanBTDwError)
                    {
                        //清单单位
                        if (ComFunction.FormatSpecialStr(qdDW) != ComFunction.FormatSpecialStr(PingBiao_ZB_QingDanBT[drTB.Key].Unit))
                        {
                            Errornum += "3,";
                            right = right + "正确清单单位：" + PingBiao_ZB_QingDanBT[drTB.Key].Unit + "~";
                            wrong = wrong + "错误清单单位：" + qdDW + "~";
                        }
                    }

                    //清单数量
                    if (QingBiaoCfgTD.QingDanBTSlError)
                    {
                        // Decimal equality ignores trailing zeros, so 10 and 10.00 count as equal;
                        // both values are formatted with GetQuantity only for display.
                        if (qdSL != PingBiao_ZB_QingDanBT[drTB.Key].Quantity)
                        {
                            Errornum += "4,";
                            right = right + "正确清单数量：" + ComFunction.GetQuantity(PingBiao_ZB_QingDanBT[drTB.Key].Quantity.ToString()) + "~";
                            wrong = wrong + "错误清单数量：" + ComFunction.GetQuantity(qdSL.ToString()) + "~";
                        }
                    }
                    #endregion

                    // The error pair is derived exactly as in the main list, but the adjustment is
                    // fixed at 0.
                    if (Errornum != "")
                    {
                        InsertError_QingDanItem(ref dtError, BiaoDuanGuid, DanWeiGCNo, drTB.Value.DanWeiGCName, DanWeiGuid, DanWeiName, qdNO, qdName, wrong, right, Convert.ToInt32(ComFunction.GetErrorType(Errornum).Split(new char[] { '~' })[1]), 0, "100", ComFunction.GetErrorType(Errornum).Split(new char[] { '~' })[0], drTB.Value.Row_ID);
                    }
                }
            }//end循环投标标段
            #region 重复清单
            if (QingBiaoCfgTD.QingDanBTCFError)
            {
                //重复清单
                PingBiao_TB_QingDanBTItem qdBT = new PingBiao_TB_QingDanBTItem(this);
                // The return value is discarded; GetRepeatQD is then read from the same instance,
                // so these two calls must stay on one object and in this order.
                qdBT.GetItems(BiaoDuanGuid,DanWeiGCNo, DanWeiGuid);
                foreach (PingBiao_TB_QingDanBTItem item in qdBT.GetRepeatQD())
                {
                    InsertError_QingDanItem(ref dtError, BiaoDuanGuid, item.DanWeiGCNO, item.DanWeiGCName, item.DanWeiGuid, item.DanWeiName, item.Xh, item.Mc, "", "", 1, 0, "100", ComFunction.GetErrorType("18").Split(new char[] { '~' })[0], item.Row_ID);
                }
            }
            #endregion

            //批量保存
            ExecDBSaveTable_SqlBulkCopy(dtError, tableName, 500, fieldList);
        }
        #endregion

        #region 符合性检查 针对单位工程下的单项工程
        /// <summary>
        /// 单位工程检查
        /// </summary>
        protected virtual void CheckDanWeiGC(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            // The key is DanWeiGuid alone, so the check runs once per bidder even though it is
            // called for every unit project; this class never removes entries from ischecked.
            if (ischecked.Contains(DanWeiGuid)) return;
            ischecked.Add(DanWeiGuid);

            // The tender side is read with the fixed id "ZB001" passed in place of a bidder id.
            DataView dvZBDWGC = SelectDWGC(BiaoDuanGuid, "ZB001");
            DataView dvTBDWGC = SelectDWGC(BiaoDuanGuid, DanWeiGuid);
            DataTable dtError = BeginInsert(tableName, fieldList);
            foreach (DataRowView item in dvZBDWGC)
            {
                // Selects the bid rows whose DanWeiGCNo equals this tender row's; an empty result
                // means the bidder lacks that unit project.
                DataView dvWith = GetFilterDv(dvTBDWGC, it => object.Equals(it["DanWeiGCNo"], item["DanweiGCNo"]));
                if (dvWith.Count == 0)
                {
                    InsertError_QingDanItem(ref dtError, BiaoDuanGuid, item["DanweiGCNo"].ToString(), item["DanWeiGCName"].ToString(), DanWeiGuid, DanWeiName, "", "", "", item["DanWeiGCName"].ToString(), 1, 0, "801", "缺单位工程", 0);
                }
                else
                {
                    // Deletes the first bid row with the matched number from the underlying table.
                    // The break stops the enumeration right after the collection changes.
                    foreach (DataRowView drv in dvTBDWGC)
                    {
                        if (object.Equals(drv["DanweiGCNo"], dvWith[0]["DanweiGCNo"]))
                        {
                            dvTBDWGC.Table.Rows.Remove(drv.Row);
                            break;
                        }
                    }
                }
            }
            // After AcceptChanges, the table holds only bid rows that no tender row matched.
            dvTBDWGC.Table.AcceptChanges();
            // The filter is cleared so the loop below sees every remaining row.
            dvTBDWGC.RowFilter = "";
            // Each leftover row is an extra unit project, with its name placed in ErrorContent.
            foreach (DataRowView item in dvTBDWGC)
            {
                InsertError_QingDanItem(ref dtError, BiaoDuanGuid, item["DanWeiGCNO"].ToString(), item["DanWeiGCName"].ToString(), DanWeiGuid, DanWeiName, "", "", item["DanWeiGCName"].ToString(), "", 1, 0, "901", "多单位工程", 0);
            }
            ExecDBSaveTable_SqlBulkCopy(dtError, tableName, 500, fieldList);
        }
        #endregion

        #region 符合性检查 针对招标文件和投标文件中单项工程、单项工程后面的名称
        /// <summary>
        /// 单项工程检查
        /// </summary>
        protected virtual void CheckDanXiangGC(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            // The "DXGC" suffix keeps this guard separate from CheckDanWeiGC's guard for the same
            // bidder.
            if (ischecked.Contains(DanWeiGuid + "DXGC")) return;
            ischecked.Add(DanWeiGuid + "DXGC");
            // The matching and removal logic is the same as in CheckDanWeiGC, but the tender rows
            // come from SelectZhaoBiaoDWGC with "1" and the bid rows from SelectDXGC.
            DataView dvZBDWGC = SelectZhaoBiaoDWGC(BiaoDuanGuid, "1");
            DataView dvTBDWGC = SelectDXGC(BiaoDuanGuid, DanWeiGuid);
            DataTable dtError = BeginInsert(tableName, fieldList);
            foreach (DataRowView item in dvZBDWGC)
            {
                DataView dvWith = GetFilterDv(dvTBDWGC, it => object.Equals(it["DanWeiGCNo"], item["DanweiGCNo"]));
                if (dvWith.Count == 0)
                {
                    InsertError_QingDanItem(ref dtError, BiaoDuanGuid, item["DanweiGCNo"].ToString(), item["DanWeiGCName"].ToString(), DanWeiGuid, DanWeiName, "", "", "", item["DanWeiGCName"].ToString(), 1, 0, "801", "缺单项工程", 0);
                }
                else
                {
                    foreach (DataRowView drv in dvTBDWGC)
                    {
                        if (object.Equals(drv["DanweiGCNo"], dvWith[0]["DanweiGCNo"]))
                        {
                            dvTBDWGC.Table.Rows.Remove(drv.Row);
                            break;
                        }
                    }
                }
            }
            dvTBDWGC.Table.AcceptChanges();
            dvTBDWGC.RowFilter = "";
            foreach (DataRowView item in dvTBDWGC)
            {
                InsertError_QingDanItem(ref dtError, BiaoDuanGuid, item["DanWeiGCNO"].ToString(), item["DanWeiGCName"].ToString(), DanWeiGuid, DanWeiName, "", "", item["DanWeiGCName"].ToString(), "", 1, 0, "901", "多单项工程", 0);
            }
            ExecDBSaveTable_SqlBulkCopy(dtError, tableName, 500, fieldList);
        }
        #endregion

        #region 符合性检查 针对招标文件和投标文件中单项工程、单项工程后面的父节点
        /// <summary>
        /// 单位工程的父节点检查
        /// </summary>
        protected virtual void CheckDanWeiGC_ParentNo(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            // Runs once per bidder under its own suffixed key.
            if (ischecked.Contains(DanWeiGuid + "DanWeiGC_ParentNo")) return;
            ischecked.Add(DanWeiGuid + "DanWeiGC_ParentNo");

            DataView dvZBDWGC = SelectDWGC(BiaoDuanGuid, "ZB001");
            DataView dvTBDWGC = SelectDWGC(BiaoDuanGuid, DanWeiGuid);

            DataTable dtError = BeginInsert(tableName, fieldList);
            // Each bid row's Parent_No is compared with the Parent_No of the tender row that has
            // the same DanWeiGCNo.
            foreach (DataRowView drv in dvTBDWGC)
            {
                //查在招标中的Parent节点
                string parentNO = GetDvValue2(dvZBDWGC, r => object.Equals(r["DanWeiGCNo"], drv["DanWeiGCNo"]), "Parent_No", null);
                // If the tender has no such row, parentNO is null; the bid value's ToString() is
                // never null, so the row is reported.
                if (drv["Parent_No"].ToString() != parentNO)
                {
                    InsertError_QingDanItem(ref dtError, BiaoDuanGuid, drv["DanWeiGCNO"].ToString(), drv["DanWeiGCName"].ToString(), DanWeiGuid, DanWeiName, "", "", drv["DanWeiGCName"].ToString(), "", 1, 0, "901", drv["DanWeiGCName"].ToString() + "的单项工程不正确", 0);
                }
            }

            ExecDBSaveTable_SqlBulkCopy(dtError, tableName, 500, fieldList);
        }
        #endregion

        #region GetDvValue
        /// <summary>
        /// 得到Dv中的数据
        /// </summary>
        /// <param name="dv"></param>
        /// <param name="RowFilter"></param>
        /// <param name="Field"></param>
        /// <returns></returns>
        protected string GetDvValue(DataView dv, string RowFilter, string Field)
        {
            // The filter stays on the passed view after return, so callers see it filtered. With
            // no match the result is "", otherwise Field from the first row as text.
            dv.RowFilter = RowFilter;
            if (dv.Count == 0) return "";
            return dv[0][Field].ToString();
        }
        #endregion

        #region 获取调整金额
          /// <summary>
          /// Works out the price adjustment for one finding. The unit price comes from the bidder's
          /// item, except for a missing item, and each quantity comes from its own list. A key that
          /// is absent leaves its value at 0. For example, with a bid unit price of 25, a tender
          /// quantity of 10 and a bid quantity of 12, a type "100" finding gives 25 * (10 - 12) = -50.
          /// </summary>
          protected virtual decimal GetTiaoZhengJE(string QingDanNo, string DanWeiGCNo, string DanWeiGuid, string TiaoZhengType, string ErrorType, string BiaoDuanGuid,  Dictionary<string, PingBiao_ZB_QingDanItem> lstZB, Dictionary<string, PingBiao_TB_QingDanItem> lstTB)
        {
            decimal pric, ZB_Quan, TB_Quan;
            pric = 0;
            ZB_Quan = 0;
            TB_Quan = 0;
            if (lstTB.ContainsKey(QingDanNo))
                pric = lstTB[QingDanNo].ZongHeUnitPrice;
            if (lstZB.ContainsKey(QingDanNo))
                ZB_Quan = lstZB[QingDanNo].Quantity;
            if (lstTB.ContainsKey(QingDanNo))
                TB_Quan = lstTB[QingDanNo].Quantity;

            // For "801", the bidder's list has no such item, so the adjustment is the highest unit
            // price bid for it in the section times the tender quantity.
            if (TiaoZhengType == "801")//缺项
                return GetMaxBidUnitPrice(BiaoDuanGuid, DanWeiGCNo, QingDanNo) * ZB_Quan;
            else if (TiaoZhengType == "802")//缺项且用户批准了
                return 0;
            else if (TiaoZhengType == "803")//错项的子节点
                return 0;
            else if (TiaoZhengType == "901")//多项
                return -pric * TB_Quan;
            else if (TiaoZhengType == "902")//多项
                return 0;
            else if (TiaoZhengType == "100")
            {
                // Only type "100" with one of these ErrorType codes yields a nonzero amount. Any
                // other ErrorType, and types "802", "803", "902" or unknown, return 0.
                if (ErrorType == "1" || ErrorType == "3" || ErrorType == "4" || ErrorType == "7" || ErrorType == "10" || ErrorType == "12" || ErrorType == "13" || ErrorType == "16")//错项
                {
                    // A positive result means the tender quantity is larger than the bid quantity;
                    // when both quantities are equal the result is 0.
                    return pric * (ZB_Quan - TB_Quan);
                }
                else
                    return 0;

            }
            else
                return 0;
        }
       
        #endregion


        #region 清除数据

        /// <summary>
        /// 清除保存的个别清标错误数据
        /// </summary>
        public virtual  void PingBiao_QingDanItemAccordCheck_Reset()
        {
            List<pars> parameter = new List<pars>();
            parameter.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            //清除工作表
            ExecuteNonQuery("delete from " + tableName + " where ", "", parameter);
        }

        /// <summary>
        /// 清除保存的合格清标错误数据
        /// </summary>
        public override void QingBiao_Reset()
        {
            List<pars> parameter = new List<pars>();
            parameter.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            //清除工作表
            ExecuteNonQuery("delete from " + tableName + " where ", "", parameter);
        }
        #endregion

        #region 子类重写InsertError
        protected void InsertError_QingDanItem(ref DataTable dtError, string BiaoDuanGuid, string DanWeiGCNo, string DanWeiGCName, string DanWeiGuid, string DanWeiName, string QingDanNo, string QingDanName, string ErrorContent, string RightContent, int ErrorNum, decimal TiaoZhengTotal, string TiaoZhengType, string ErrorType,int RowID_QingDanItem)
        {
            // Removes one trailing "~" left by the builders, so "正确清单单位：m~" is stored as
            // "正确清单单位：m"; null or empty text is stored as given.
            if( !string.IsNullOrEmpty( RightContent ) && RightContent.EndsWith("~"))
                RightContent = RightContent .Substring (  0, RightContent.Length  - 1 );

            if (! string.IsNullOrEmpty( ErrorContent ) && ErrorContent.EndsWith("~")) 
                ErrorContent = ErrorContent.Substring (  0, ErrorContent.Length  - 1 );

            // Builds the row with a new RowGuid, ISTiaoZheng "1" and an empty TiaoZhengRemark, and
            // the order follows fieldList. Rows.Add fills columns by position, so a reordered
            // field breaks the mapping.
            object[] parm = new object[] { Guid.NewGuid().ToString(), BiaoDuanGuid, DanWeiGCNo, DanWeiGCName, DanWeiGuid, DanWeiName, QingDanNo, QingDanName, ErrorContent, RightContent, ErrorNum, TiaoZhengTotal, "1", TiaoZhengType, "",ErrorType,RowID_QingDanItem };
            dtError.Rows.Add(parm);
        }
        #endregion

        /// <summary>
        /// 清标错误类型
        /// </summary>
        /// <param name="ErrorType">清标错误类型</param>
        /// <returns></returns>
        public DataView  GetErrorType(string ErrorType)
        {
            DataView dv;
            // Convert.ToInt16 throws on non-numeric text, while null converts to 0 and falls to
            // the default branch.
            switch (Convert.ToInt16(ErrorType))
            {
                // Each branch selects the code items whose ItemValue begins with a given digit:
                // "9" for 9, "8" for 8 and "1" for anything else. Oracle uses substr and other
                // databases use substring.
                case 9: //缺项
                    if (IsOracle())
                        dv = ExecuteDataView("select * from VIEW_CodeMain_CodeItems where codename='符合性检查_调整方式' and substr(ItemValue,1,1)='9'");
                    else
                        dv = ExecuteDataView("select * from VIEW_CodeMain_CodeItems where codename='符合性检查_调整方式' and substring(ItemValue,1,1)='9'");
                    break;
                case 8://多项
                    if (IsOracle())
                        dv = ExecuteDataView("select * from VIEW_CodeMain_CodeItems where codename='符合性检查_调整方式' and substr(ItemValue,1,1)='8'");
                    else
                        dv = ExecuteDataView("select * from VIEW_CodeMain_CodeItems where codename='符合性检查_调整方式' and substring(ItemValue,1,1)='8'");
                    break;
                default:
                    if (IsOracle())
                        dv = ExecuteDataView("select * from VIEW_CodeMain_CodeItems where codename='符合性检查_调整方式' and substr(ItemValue,1,1)='1'");
                    else
                        dv = ExecuteDataView("select * from VIEW_CodeMain_CodeItems where codename='符合性检查_调整方式' and substring(ItemValue,1,1)='1'");
                    break;
            }
            return dv;
        }

       
    }
}
