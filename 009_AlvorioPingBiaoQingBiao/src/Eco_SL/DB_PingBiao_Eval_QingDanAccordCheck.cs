/*
 * Compares a bidder's bill items for one unit project with the tender's bill and records each
 * discrepancy in one error table. Both lists are dictionaries keyed the same way, taken from the
 * per-project caches lstZBs and lstTBs when present and loaded otherwise. The code reports tender
 * items missing from the bid and bid items absent from the tender. For matched items it reports
 * differences in name, features, unit and quantity, then adds repeated bid items before one bulk
 * save. Each check is switched by a QingBiaoCfg flag, and the name and feature checks also need
 * IsCheckQingDanMC or IsCheckQingDanTZ set to "1".
 */
using System;
using System.Collections.Generic;
using Alvorio.PingBiao.QingBiao.Eco;
using System.Data;
using Alvorio.PingBiao.QingBiao.Entity;

namespace Alvorio.PingBiao.QingBiao.Eco_SL
{
    public class DB_PingBiao_Eval_QingDanAccordCheck : Eco.DB_PingBiao_Eval_QingDanAccordCheck
    {
        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            DataTable dtError = BeginInsert(tableName, fieldList);

            //获取对应的招标清单表、投标清单表
            Dictionary<string, PingBiao_ZB_QingDanItem> dicZbQD = null;
            // The cache is used only when it exists and holds this DanWeiGCNo; otherwise the
            // tender items are read for this section and project.
            if (lstZBs != null&&lstZBs.ContainsKey(DanWeiGCNo))
                dicZbQD = lstZBs[DanWeiGCNo];
            else
                dicZbQD = new PingBiao_ZB_QingDanItem(this).GetItems(BiaoDuanGuid, DanWeiGCNo);
            Dictionary<string, PingBiao_TB_QingDanItem> dicTbQD = null;
            // Same lookup for the bid items; the load path also passes DanWeiGuid.
            if (lstTBs != null && lstTBs.ContainsKey(DanWeiGCNo))
                dicTbQD = lstTBs[DanWeiGCNo];
            else
                dicTbQD = new PingBiao_TB_QingDanItem(this).GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);

            if (QingBiaoCfg.QueQingDan)//错漏项
            {
                foreach (KeyValuePair<string, PingBiao_ZB_QingDanItem> item in dicZbQD)
                {
                    // A tender key without a bid counterpart is a missing item, recorded with
                    // codes 801 and 8 and the tender item's project number and name.
                    if (!dicTbQD.ContainsKey(item.Key))
                    {
                        InsertError_QingDanItem(ref dtError, BiaoDuanGuid, item.Value.DANWEIGCNO, item.Value.DanWeiGCName, DanWeiGuid, DanWeiName,
                            item.Value.QingDanNO, item.Value.QingDanName, "", item.Value.QingDanName,
                            1, GetTiaoZhengJE(item.Value.QingDanNO, DanWeiGCNo, DanWeiGuid, "801", "8", BiaoDuanGuid, dicZbQD, dicTbQD), "801", "8", 0);
                    }
                }
            }

            foreach (KeyValuePair<string, PingBiao_TB_QingDanItem> item in dicTbQD)
            {
                string TBqdbm = item.Value.QingDanNO;
                string TBqdmc = item.Value.QingDanName;
                string TBxmtz = item.Value.XiangMuTZ;
                string TBdw = item.Value.Unit;
                string TBsl = ComFunction.GetQuantity(item.Value.Quantity.ToString());

                // nErrorType collects codes such as '1,' and '3,', while yield and ErrorQD collect
                // the expected and the bid text, each part closed by '~'.
                string nErrorType = "";
                string yield = "";
                string ErrorQD = "";

                // A bid key the tender lacks is an extra item; it is recorded only when DuoQingDan
                // is on, and the matched-item checks are skipped for it.
                if (!dicZbQD.ContainsKey(item.Key))//多项
                {
                    if (QingBiaoCfg.DuoQingDan)
                    {
                        InsertError_QingDanItem(ref dtError, BiaoDuanGuid, item.Value.DanWeiGCNO, item.Value.DanWeiGCName, DanWeiGuid, DanWeiName,
                            TBqdbm, TBqdmc, TBqdmc, "",
                            1, GetTiaoZhengJE(TBqdbm, DanWeiGCNo, DanWeiGuid, "901", "9", BiaoDuanGuid, dicZbQD, dicTbQD), "901", "9", item.Value.Row_ID);
                    }
                }
                else
                {
                    if (IsCheckQingDanMC == "1")
                    {
                        if (QingBiaoCfg.QingDanMcError)
                        {
                            // FormatSpecialStr is applied to both sides, so differences it removes
                            // are not reported.
                            if (ComFunction.FormatSpecialStr(TBqdmc) !=
                                ComFunction.FormatSpecialStr(dicZbQD[item.Key].QingDanName))
                            {
                                nErrorType += "1,";
                                yield += "正确清单名称：" + dicZbQD[item.Key].QingDanName + "~";
                                ErrorQD += "错误清单名称：" + TBqdmc + "~";
                            }
                        }
                    }
                    if (IsCheckQingDanTZ == "1")
                    {
                        if (QingBiaoCfg.QingDanXMTZError)
                        {
                            if (ComFunction.FormatSpecialStr(TBxmtz) !=
                                ComFunction.FormatSpecialStr(dicZbQD[item.Key].XiangMuTZ))
                            {
                                nErrorType += "2,";
                                yield += "正确项目特征：" + dicZbQD[item.Key].XiangMuTZ + "~";
                                ErrorQD += "错误项目特征：" + TBxmtz + "~";
                            }
                        }
                    }

                    if (QingBiaoCfg.QingDanDwError)
                    {
                        if (ComFunction.FormatSpecialStr(TBdw) !=
                            ComFunction.FormatSpecialStr(dicZbQD[item.Key].Unit))
                        {
                            nErrorType += "3,";
                            yield += "正确清单单位：" + dicZbQD[item.Key].Unit + "~";
                            ErrorQD += "错误清单单位：" + TBdw + "~";
                        }
                    }
                    if (QingBiaoCfg.QingDanSlError)
                    {
                        // Quantities are compared as strings after both pass through GetQuantity,
                        // so values that format alike count as equal.
                        if (TBsl !=
                            ComFunction.GetQuantity(dicZbQD[item.Key].Quantity.ToString()))
                        {
                            nErrorType += "4,";
                            yield += "正确清单数量：" + ComFunction.GetQuantity(dicZbQD[item.Key].Quantity.ToString()) + "~";
                            ErrorQD += "错误清单数量：" + TBsl + "~";

                        }
                    }
                    // Example: a wrong name and unit give nErrorType '1,3,' and one row holding
                    // both messages; GetErrorType turns the code string into two '~'-separated
                    // parts, the first used as the error type and the second converted to an int.
                    if (nErrorType != "")
                    {
                        InsertError_QingDanItem(ref dtError, BiaoDuanGuid, DanWeiGCNo, item.Value.DanWeiGCName, DanWeiGuid, DanWeiName,
                         TBqdbm, TBqdmc, ErrorQD, yield, Convert.ToInt32(ComFunction.GetErrorType(nErrorType).Split('~')[1]), GetTiaoZhengJE(TBqdbm, DanWeiGCNo, DanWeiGuid, "100", ComFunction.GetErrorType(nErrorType).Split('~')[0], BiaoDuanGuid, dicZbQD, dicTbQD), "100", ComFunction.GetErrorType(nErrorType).Split('~')[0]
                         , item.Value.Row_ID);
                    }
                }
            }
            //重复项
            if (QingBiaoCfg.QingDanCFError)
            {
                // The repeat check loads the bid items afresh instead of using the dictionary
                // above, and GetRepeatQD yields the repeated entries with their own bidder fields.
                PingBiao_TB_QingDanItem pingTbItem = new PingBiao_TB_QingDanItem(this);
                pingTbItem.GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
                foreach (var item in pingTbItem.GetRepeatQD())
                {
                    // Repeated items are recorded with type 100, the subtype derived from code
                    // '18', and a zero adjustment amount.
                    InsertError_QingDanItem(ref dtError, BiaoDuanGuid, item.DanWeiGCNO, item.DanWeiGCName, item.DanWeiGuid,  item.DanWeiName,
                      item.QingDanNO, item.QingDanName, "", "",
                      1, 0, "100",
                      ComFunction.GetErrorType("18").Split('~')[0], item.Row_ID);
                }
            }

            //写入数据库
            ExecDBSaveTable_SqlBulkCopy(dtError, tableName,500,fieldList);
        }
    }
}
