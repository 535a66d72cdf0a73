/*
 * Compares one bid section's tender-side day-work items (lstZBs) with each bidder's items
 * (lstTBs), per unit-project number and item key, and saves each mismatch as a row in
 * PingBiao_Eval_OtherAccordCheck. The public CheckItem overloads load the tender lists once per
 * section and the bidder's lists once per bidder, then hand on to the base class. The protected
 * overload compares one unit project: missing, extra, renamed, re-united or re-quantified items,
 * plus repeats, each switched on by a QingBiaoCfg flag. Rows gather in a shared DataTable that is
 * cleared before each unit project and bulk-saved at its end.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace Alvorio.PingBiao.QingBiao.Eco
{
    /// <summary>
    /// 计日工明细质疑
    /// </summary>
    [Serializable]
    public class DB_PingBiao_Eval_OKJiRiGMX : QingBiaoBase
    {
        /// <summary>
        /// Rows waiting to be saved for the current unit project; its columns come from BeginInsert
        /// with fieldList, and it is reused and cleared rather than rebuilt for each unit project.
        /// </summary>
        protected DataTable dtError_OtherItem;
        /// <summary>表名</summary>
        protected string tableName = "";
        /// <summary>插入错误时的字段列表</summary>
        protected string fieldList = "";

        /// <summary>
        /// Tender items keyed first by unit-project number, then by item key; they are kept across
        /// bidders and reloaded only by CheckItem(BiaoDuanGuid) or when null.
        /// </summary>
        public Dictionary<string, Dictionary<string, Entity.PingBiao_ZB_JiRiGMX>> lstZBs = null;
        /// <summary>
        /// The current bidder's items, shaped like lstZBs; each call of the three-argument
        /// CheckItem replaces them.
        /// </summary>
        public Dictionary<string, Dictionary<string, Entity.PingBiao_TB_JiRiGMX>> lstTBs = null;


        public DB_PingBiao_Eval_OKJiRiGMX()
        {
            // fieldList order must match the object array built in InsertError_OtherItem, 17
            // columns in the same order, or values land in the wrong columns.
            tableName = "PingBiao_Eval_OtherAccordCheck";
            fieldList = "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid," +
                        "DanWeiName,XH,ItemName,ErrorContent,RightContent,ErrorNum," +
                        "TiaoZhengTotal,TiaoZhengType,ISTiaoZheng,TiaoZhengRemark,ErrorDescription,ErrorType";
        }

        /// <summary>
        /// Loads the tender lists before the base run so every bidder is compared against the same
        /// cached data.
        /// </summary>
        public override void CheckItem(string BiaoDuanGuid)
        {
            lstZBs = new Entity.PingBiao_ZB_JiRiGMX(this).GetItems(BiaoDuanGuid);

            base.CheckItem(BiaoDuanGuid);
        }

        /// <summary>
        /// The tender list is loaded only when still null; the bidder's list is loaded for each bidder.
        /// </summary>
        public override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            if (lstZBs == null)
                lstZBs = new Entity.PingBiao_ZB_JiRiGMX(this).GetItems(BiaoDuanGuid);

            // Reloaded for every bidder, so the previous bidder's items never reach this bidder's
            // comparison.
            lstTBs = new Entity.PingBiao_TB_JiRiGMX(this).GetItems(BiaoDuanGuid, DanWeiGuid);

            dtError_OtherItem = BeginInsert(tableName, fieldList);
            base.CheckItem(BiaoDuanGuid, DanWeiGuid, DanWeiName);
        }

        /// <summary>
        /// 检查的内容方法
        /// </summary>
        /// <param name="BiaoDuanGuid"></param>
        /// <param name="DanWeiGuid"></param>
        /// <param name="DanWeiName"></param>
        /// <param name="DanWeiGCNo"></param>
        /// <param name="DanWeiGCName"></param>
        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo,
                                          string DanWeiGCName)
        {
            // Clearing drops rows already bulk-saved for the previous unit project, so they are
            // not inserted twice.
            if (dtError_OtherItem == null)
                dtError_OtherItem = BeginInsert(tableName, fieldList);
            else
                dtError_OtherItem.Clear();

            Dictionary<string, Entity.PingBiao_ZB_JiRiGMX> lstZB;
            // Falls back to loading here, so this overload still works when it is reached without
            // the public overloads having filled the lists.
            if (lstZBs == null)
                lstZBs = new Entity.PingBiao_ZB_JiRiGMX(this).GetItems(BiaoDuanGuid);
            // A unit project missing on one side becomes an empty dictionary, so the loops below
            // just find nothing to compare.
            if (lstZBs.ContainsKey(DanWeiGCNo))
                lstZB = lstZBs[DanWeiGCNo];
            else lstZB = new Dictionary<string, Entity.PingBiao_ZB_JiRiGMX>();

            Dictionary<string, Entity.PingBiao_TB_JiRiGMX> lstTB;
            if (lstTBs == null)
                lstTBs = new Entity.PingBiao_TB_JiRiGMX(this).GetItems(BiaoDuanGuid, DanWeiGuid);
            if (lstTBs.ContainsKey(DanWeiGCNo))
                lstTB = lstTBs[DanWeiGCNo];
            else lstTB = new Dictionary<string, Entity.PingBiao_TB_JiRiGMX>();

            // Tender items with no matching bidder key are reported as missing, with ErrorNum 1,
            // adjustment 0, empty error text and the tender name as the right content.
            if (QingBiaoCfg.JrgQueXiang)
            {
                foreach (KeyValuePair<string, Entity.PingBiao_ZB_JiRiGMX> pairZB in lstZB)
                {
                    if (!lstTB.ContainsKey(pairZB.Key))
                    {
                        InsertError_OtherItem(ref dtError_OtherItem, BiaoDuanGuid, pairZB.Value.DanWeiGCNO,
                                                   pairZB.Value.DanWeiGCName,
                                                   DanWeiGuid, DanWeiName, pairZB.Value.Xh, pairZB.Value.Mc, "",
                                                   pairZB.Value.Mc, 1, 0,
                                                   "100", "计日工",
                                                   "计日工缺项目", 0);
                    }

                }
            }
            string xh = string.Empty;
            string errorContent = string.Empty;
            string rightContent = string.Empty;
            string errorDescription = string.Empty;
            string zdMC = string.Empty;
            decimal zdSL = 0;
            decimal zdZHDJ = 0;
            string zdDw = string.Empty;
            foreach (KeyValuePair<string, Entity.PingBiao_TB_JiRiGMX> pairTB in lstTB)
            {
                xh = pairTB.Value.Xh;
                zdMC = pairTB.Value.Mc;
                // Quantity and unit price fall back to 0 when they cannot be read as decimals.
                zdSL = ComFunction.ToDecimalNew(pairTB.Value.ZdSl, 0);
                zdZHDJ = ComFunction.ToDecimalNew(pairTB.Value.Zhdj, 0);
                zdDw = pairTB.Value.Dw;

                // These strings are declared outside the loop, so they are reset here; without
                // this, one item's messages would carry over into the next.
                errorContent = "";
                rightContent = "";
                errorDescription = "";

                // Bidder keys absent from the tender list are extra items, reported only when
                // JrgDuoXiang is set, with the bidder's own row id.
                if (!lstZB.ContainsKey(pairTB.Key))
                {
                    if (QingBiaoCfg.JrgDuoXiang)
                    {
                        InsertError_OtherItem(ref dtError_OtherItem, BiaoDuanGuid, pairTB.Value.DanWeiGCNO,
                                      pairTB.Value.DanWeiGCName,
                                       DanWeiGuid, DanWeiName, xh, zdMC, pairTB.Value.Mc, "", 1, 0,
                                       "901", "计日工",
                                       "计日工多项目", pairTB.Value.Row_ID);
                    }
                }
                else
                {
                    if (QingBiaoCfg.JrgMcError)
                    {
                        // Both names go through FormatSpecialStr before comparing, so only
                        // differences that survive it count as errors.
                        if (ComFunction.FormatSpecialStr(zdMC) != ComFunction.FormatSpecialStr(lstZB[pairTB.Key].Mc))
                        {
                            errorDescription += "名称错误,\r\n";
                            rightContent += "正确名称：" + lstZB[pairTB.Key].Mc + "~";
                            errorContent += "错误名称：" + zdMC + "~";
                        }
                    }

                    if (QingBiaoCfg.JrgDwError)
                    {
                        if (ComFunction.FormatSpecialStr(zdDw) != ComFunction.FormatSpecialStr(lstZB[pairTB.Key].Dw))
                        {
                            errorDescription += "单位错误,\r\n";
                            rightContent += "正确单位：" + lstZB[pairTB.Key].Dw + "~";
                            errorContent += "错误单位：" + zdDw + "~";
                        }
                    }

                    if (QingBiaoCfg.JrgSLError)
                    {

                        // Both quantities are formatted to 2 decimals with FormatXiaoShuCount and
                        // read back before comparing, so the test is on those formatted values.
                        if (ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(zdSL, 2), 0) !=
                            ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(lstZB[pairTB.Key].ZdSl, 2), 0))
                        {
                            errorDescription += "数量错误,\r\n";
                            rightContent += "正确数量：" +
                                            ComFunction.FormatXiaoShuCount(
                                                ComFunction.ToDecimalNew(lstZB[pairTB.Key].ZdSl, 0), 2) + "~";
                            errorContent += "错误数量：" + ComFunction.FormatXiaoShuCount(zdSL, 2) + "~";
                        }
                    }
                    // Each fragment ends in ",\r\n", so removing 3 characters drops the last comma
                    // and line break: "名称错误,\r\n单位错误,\r\n" becomes "名称错误,\r\n单位错误".
                    if (errorDescription.EndsWith("\r\n"))
                    {
                        errorDescription = errorDescription.Substring(0, errorDescription.Length - 3);
                    }
                    if (!string.IsNullOrEmpty(errorDescription))
                    {
                        errorDescription = "计日工" + errorDescription;
                    }


                    if (errorDescription != "")
                    {
                        decimal tiaoZhengTotal = 0;
                        // The adjustment is set only when a quantity error was found: unit price
                        // times (tender quantity minus bidder quantity), for example 50 × (10 − 8)
                        // = 100.
                        if (errorDescription.IndexOf("数量") != -1)
                        {
                            tiaoZhengTotal = zdZHDJ * (ComFunction.ToDecimalNew(lstZB[pairTB.Key].ZdSl, 0) - zdSL);
                        }


                        // ErrorNum counts the comma-separated fragments: two errors give one comma
                        // left, so Split(',') yields 2; the built description is passed as
                        // ErrorType.
                        InsertError_OtherItem(ref dtError_OtherItem, BiaoDuanGuid, pairTB.Value.DanWeiGCNO,
                                      pairTB.Value.DanWeiGCName,
                                      DanWeiGuid, DanWeiName, xh, zdMC, errorContent, rightContent, errorDescription.Split(',').Length, tiaoZhengTotal,
                                      "100", "计日工",
                                      errorDescription, pairTB.Value.Row_ID);
                    }

                }
            }

            // A fresh entity is loaded for just this unit project and bidder, and GetRepeatQD
            // supplies the repeated items; each row takes the bidder guid and name from the item
            // itself.
            if (QingBiaoCfg.JrgCFError)
            {
                Entity.PingBiao_TB_JiRiGMX jrgmxTB = new Entity.PingBiao_TB_JiRiGMX(this);

                jrgmxTB.GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
                foreach (Entity.PingBiao_TB_JiRiGMX csxmTB in jrgmxTB.GetRepeatQD())
                {
                    InsertError_OtherItem(ref dtError_OtherItem, BiaoDuanGuid, csxmTB.DanWeiGCNO,
                                      csxmTB.DanWeiGCName, csxmTB.DanWeiGuid,
                                      csxmTB.DanWeiName, csxmTB.Xh, csxmTB.Mc, "", "", 1, 0,
                                      "100", "计日工", "计日工重复",
                                      0);
                }
            }

            // Nothing is written when no mismatch was found.
            if (dtError_OtherItem.Rows.Count > 0)
                ExecDBSaveTable_SqlBulkCopy(dtError_OtherItem, tableName, 500, fieldList);

            // Only the bidder's list is cleared; the tender's cached list stays for the next bidder.
            lstZB = null;
            // lstTB is the same dictionary object held inside lstTBs, so clearing it also empties
            // that entry in lstTBs.
            lstTB.Clear();
            lstTB = null;

        }

        /// <summary>
        /// Adds one row to dtError for a mismatch, giving it a new Guid, ISTiaoZheng "0" and an
        /// empty TiaoZhengRemark.
        /// </summary>
        public void InsertError_OtherItem(ref DataTable dtError, string BiaoDuanGuid, string DanWeiGCNo,
                                        string DanWeiGCName,
                                        string DanWeiGuid, string DanWeiName, string XH, string ItemName,
                                        string ErrorContent,
                                        string RightContent, int ErrorNum, decimal TiaoZhengTotal,
                                        string TiaoZhengType, string ErrorDescription, string ErrorType,
                                        int RowID_QingDanItem)
        {

            // Callers build content as "a~b~", so one trailing "~" is removed from each text:
            // "错误名称：x~" becomes "错误名称：x".
            if (!string.IsNullOrEmpty(RightContent) && RightContent.EndsWith("~"))
                RightContent = RightContent.Substring(0, RightContent.Length - 1);
            if (!string.IsNullOrEmpty(ErrorContent) && ErrorContent.EndsWith("~"))
                ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 1);

            object[] vvv = new object[]{Guid.NewGuid().ToString(),BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,
                                    DanWeiName,XH,ItemName,ErrorContent,RightContent,
                ErrorNum,TiaoZhengTotal,TiaoZhengType,"0","",ErrorDescription,ErrorType
                };

            dtError.Rows.Add(vvv);
        }

    }
}
