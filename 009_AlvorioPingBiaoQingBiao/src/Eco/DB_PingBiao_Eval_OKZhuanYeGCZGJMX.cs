/*
 * Compares a tender section's professional engineering provisional estimate items with each
 * bidder's submitted detail items, unit project by unit project, and saves the mismatches as rows
 * of PingBiao_Eval_OtherAccordCheck. The tender items are cached in lstZBs, the bidder's items are
 * reloaded into lstTBs for each bidder, and a section-wide map flags sequence numbers that the
 * tender repeats within a unit project. The three-argument CheckItem prepares this state and hands
 * off to the base class. The five-argument overload is the per-unit-project step: it runs the
 * missing, extra, attribute and duplicate checks, fills a reused DataTable through
 * InsertError_OtherItem, and bulk-saves it. GetTiaoZhengJE supplies each error's adjustment amount
 * from fresh queries.
 */
using System;
using System.Data;
using System.Collections.Generic;
namespace Alvorio.PingBiao.QingBiao.Eco
{
    /// <summary>
    /// 结束标需要存到表中的专业工程暂估价的明细合计错误
    /// </summary>
    public class DB_PingBiao_Eval_OKZhuanYeGCZGJMX : QingBiaoBase
    {
        /// <summary>
        /// Error rows for the current bidder, created by BeginInsert with the columns in fieldList.
        /// The one table object is reused: it is cleared before each unit project and bulk-saved at
        /// the end of it.
        /// </summary>
        protected DataTable dtError_OtherItem;

        /// <summary>
        /// 结束标需要存到表中的专业工程暂估价的明细合计错误，第一级主关键字是单位工程NO，二级主关键字是序，表示单位工程下有序编码的子鸿细有几个
        /// </summary>
        protected Dictionary<string, Dictionary<string, bool>> dicZBZhuanYeGCZGJMXDv;

        /// <summary>
        /// Target table and its comma-separated column list; InsertError_OtherItem builds its value
        /// arrays in exactly this column order.
        /// </summary>
        protected string tableName = "";
        protected string fieldList = "";
        /// <summary>
        /// Tender items grouped first by unit project number, then by an item key that is matched
        /// against the inner key of lstTBs.
        /// </summary>
        public Dictionary<string, Dictionary<string, Entity.PingBiao_ZB_ZhuanYeGCZGJ>> lstZBs = null;//专业工程暂估价
        /// <summary>
        /// Reloaded for each bidder in the three-argument CheckItem, so it holds only the current
        /// bidder's items.
        /// </summary>
        public Dictionary<string, Dictionary<string, Entity.PingBiao_TB_ZhuanYeGCZGJMX>> lstTBs = null;//专业工程暂估价明细



        public DB_PingBiao_Eval_OKZhuanYeGCZGJMX()
        {
            tableName = "PingBiao_Eval_OtherAccordCheck";
            fieldList = "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,XH,ItemName,ErrorContent,RightContent,ErrorNum,TiaoZhengTotal,TiaoZhengType,ISTiaoZheng,TiaoZhengRemark,ErrorDescription,ErrorType";
        }

        public override void CheckItem(string BiaoDuanGuid)
        {
            // The section-level entry point always reloads the tender items, replacing any cached
            // from an earlier section, before the base class takes over.
            lstZBs = new Entity.PingBiao_ZB_ZhuanYeGCZGJ(this).GetItems(BiaoDuanGuid);
            base.CheckItem(BiaoDuanGuid);
        }

        /// <summary>
        /// 校验项目
        /// </summary>
        /// <param name="BiaoDuanGuid"></param>
        /// <param name="DanWeiGuid"></param>
        /// <param name="DanWeiName"></param>
        public override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            // The tender cache is loaded only while it is still null; the bidder's list is loaded
            // for each bidder.
            if (lstZBs == null)
                lstZBs = new Entity.PingBiao_ZB_ZhuanYeGCZGJ(this).GetItems(BiaoDuanGuid);
            lstTBs = new Entity.PingBiao_TB_ZhuanYeGCZGJMX(this).GetItems(BiaoDuanGuid, DanWeiGuid);

            //初始化一级：单位工程编号二级：序 1代表有多个子所以 item存在
            if (dicZBZhuanYeGCZGJMXDv == null)
            {
                // Built only on the first call, so the flags stay as computed for the first
                // section this instance checks.
                dicZBZhuanYeGCZGJMXDv = new Dictionary<string, Dictionary<string, bool>>();
                var list = new List<pars>();
                list.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
                // Counts tender rows per unit project number and sequence number. GROUP BY yields
                // one row per pair, so the inner Add below meets no repeated sequence number.
                // Example: two tender rows with DanWeiGCNo 01 and Xh 3 give NUM 2, stored as true.
                var dv = ExecuteDataView("SELECT DanWeiGCNo,Xh,COUNT(*) AS NUM from PingBiao_ZB_ZhuanYeGCZGJ where", " GROUP BY DanWeiGCNo,Xh", list);
                foreach (DataRowView drv in dv)
                {
                    if (!dicZBZhuanYeGCZGJMXDv.ContainsKey(drv["DanWeiGCNo"].ToString()))
                    {
                        dicZBZhuanYeGCZGJMXDv.Add(drv["DanWeiGCNo"].ToString(), new Dictionary<string, bool>());
                    }
                    dicZBZhuanYeGCZGJMXDv[drv["DanWeiGCNo"].ToString()].Add(drv["Xh"].ToString(), int.Parse(drv["NUM"].ToString()) > 1);
                }
            }
            // A fresh error table for this bidder is created before the base class runs the
            // per-unit-project checks.
            dtError_OtherItem = BeginInsert(tableName, fieldList);
            base.CheckItem(BiaoDuanGuid, DanWeiGuid, DanWeiName);
        }

        /// <summary>
        /// 具体的子类实现本方法进行工程量清单的校验
        /// </summary>
        /// <param name="BiaoDuanGuid"></param>
        /// <param name="DanWeiGuid"></param>
        /// <param name="DanWeiName"></param>
        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            // Rows of the previous unit project were already saved at the end of the last call, so
            // the table is emptied to keep them from being written twice.
            if (dtError_OtherItem == null)
                dtError_OtherItem = BeginInsert(tableName, fieldList);
            else
                dtError_OtherItem.Clear();

            Dictionary<string, Entity.PingBiao_ZB_ZhuanYeGCZGJ> dicZBZhuanYeGCZGJ = null;
            if (lstZBs == null)
                lstZBs = new Entity.PingBiao_ZB_ZhuanYeGCZGJ(this).GetItems(BiaoDuanGuid);
            // A unit project absent from either side gets an empty dictionary, so the loops below
            // do nothing for that side. If the bidder lacks the unit project entirely, each tender
            // item is reported missing when that check is on.
            if (lstZBs.ContainsKey(DanWeiGCNo))
                dicZBZhuanYeGCZGJ = lstZBs[DanWeiGCNo];
            else
                dicZBZhuanYeGCZGJ = new Dictionary<string, Entity.PingBiao_ZB_ZhuanYeGCZGJ>();

            Dictionary<string, Entity.PingBiao_TB_ZhuanYeGCZGJMX> dicZBZhuanYeGCZGJMX = null;
            if (lstTBs == null)
                lstTBs = new Entity.PingBiao_TB_ZhuanYeGCZGJMX(this).GetItems(BiaoDuanGuid, DanWeiGuid);
            if (lstTBs.ContainsKey(DanWeiGCNo))
                dicZBZhuanYeGCZGJMX = lstTBs[DanWeiGCNo];
            else
                dicZBZhuanYeGCZGJMX = new Dictionary<string, Entity.PingBiao_TB_ZhuanYeGCZGJMX>();

            //初始化字符串变量，放在循环外
            string XH = "", ErrorContent = "", ErrorDescription = "", RightContent = "", ItemName = "", ItemGCNR = "";
            decimal ItemJE = 0;

            #region 缺项目的错误校验
            // Missing items: each tender item key with no bidder item of the same key gives one
            // error. The tender name is recorded as the right content and the tender amount as the
            // adjustment.
            if (QingBiaoCfg.ZygczgjQueXiang)
            {
                foreach (var item1 in dicZBZhuanYeGCZGJ)
                {
                    if (!dicZBZhuanYeGCZGJMX.ContainsKey(item1.Key))
                    {
                        //存在缺项目的错误
                        InsertError_OtherItem(ref dtError_OtherItem, BiaoDuanGuid, item1.Value.DanWeiGCNO, item1.Value.DanWeiGCName, DanWeiGuid, DanWeiName,
                            item1.Value.Xh, item1.Value.Mc, "", item1.Value.Mc, 1, GetTiaoZhengJE(item1.Value.Xh, item1.Value.DanWeiGCNO, DanWeiGuid, "缺项目"), "100", "专业工程暂估价", "专业工程暂估价缺项目", 0);
                    }
                }
            }
            #endregion

            #region 其他错误
            //判断是否存在多项目错误
            XH = "";
            ErrorContent = "";
            ErrorDescription = "";
            RightContent = "";
            ItemName = "";
            ItemGCNR = "";
            ItemJE = 0;
            // Each bidder item is checked in turn: first whether the tender has it at all, then
            // name, work content and amount. The messages are reset per item so nothing carries
            // over from the previous one.
            foreach (var item in dicZBZhuanYeGCZGJMX)
            {
                XH = item.Value.Xh;
                ItemName = item.Value.Mc;
                ItemGCNR = item.Value.Gcnr;//工程内容
                ItemJE = ComFunction.ToDecimalNew(item.Value.Je, 0);
                ErrorContent = "";
                ErrorDescription = "";
                RightContent = "";

                // Items whose sequence number the tender repeats within this unit project skip
                // every check below; the missing-item check above applies no such exclusion.
                if (dicZBZhuanYeGCZGJMXDv != null && dicZBZhuanYeGCZGJMXDv.ContainsKey(DanWeiGCNo) && dicZBZhuanYeGCZGJMXDv[DanWeiGCNo].ContainsKey(XH))
                {
                    if (dicZBZhuanYeGCZGJMXDv[DanWeiGCNo][XH])
                        continue;//有多个值存在并且是子所以，这个时候不进行此种校验
                }
                // Extra items: a bidder item key absent from the tender is reported with type 901.
                // Its adjustment is the negation of the bidder's approved amount.
                if (QingBiaoCfg.ZygczgjDuoXiang)
                {
                    if (!dicZBZhuanYeGCZGJ.ContainsKey(item.Key))
                    {
                        //存在多项目的错误
                        InsertError_OtherItem(ref dtError_OtherItem, BiaoDuanGuid, item.Value.DanWeiGCNO, item.Value.DanWeiGCName, DanWeiGuid, DanWeiName,
                            XH, ItemName, item.Value.Mc, "", 1, GetTiaoZhengJE(XH, item.Value.DanWeiGCNO, DanWeiGuid, "多项目"), "901", "专业工程暂估价", "专业工程暂估价多项目", item.Value.Row_ID);
                        continue;//直接进行下一个，不进行下面其它属性的校验了
                    }
                }
                // With the extra-item check switched off, an item unknown to the tender is still
                // skipped. The attribute checks below index the tender dictionary by this key and
                // would throw KeyNotFoundException on a missing one.
                if (!dicZBZhuanYeGCZGJ.ContainsKey(item.Key))
                    continue;

                if (QingBiaoCfg.ZygczgjMCError)
                {
                    // Both names pass through FormatSpecialStr before comparing, so only
                    // differences that survive that normalisation count.
                    if (ComFunction.FormatSpecialStr(ItemName) != ComFunction.FormatSpecialStr(dicZBZhuanYeGCZGJ[item.Key].Mc))
                    {
                        ErrorContent += "名称错误,<br/>";
                        RightContent += "正确名称：" + dicZBZhuanYeGCZGJ[item.Key].Mc + "~";
                        ErrorDescription += "错误名称：" + ItemName + "~";
                    }
                }

                if (QingBiaoCfg.ZygczgjGCMRError)
                {
                    if (ComFunction.FormatSpecialStr(ItemGCNR) != ComFunction.FormatSpecialStr(dicZBZhuanYeGCZGJ[item.Key].Gcnr))
                    {
                        ErrorContent += "工程内容错误,<br/>";
                        RightContent += "正确工程内容：" + dicZBZhuanYeGCZGJ[item.Key].Gcnr + "~";
                        ErrorDescription += "错误工程内容：" + ItemGCNR + "~";
                    }
                }

                // Both amounts are formatted to two decimals and converted back before comparing,
                // so values that format to the same two-decimal text count as equal.
                if (QingBiaoCfg.ZygczgjJEError)
                {
                    if (ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(ItemJE, 2), 0) != ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(dicZBZhuanYeGCZGJ[item.Key].Je, 2), 0))
                    {
                        ErrorContent += "金额错误,<br/>";
                        RightContent += "正确金额：" + ComFunction.FormatXiaoShuCount(ComFunction.ToDecimalNew(dicZBZhuanYeGCZGJ[item.Key].Je, 0), 2) + "~";
                        ErrorDescription += "错误金额：" + ComFunction.FormatXiaoShuCount(ItemJE, 2) + "~";

                    }
                }

                // Each message ends with a comma plus <br/>, six characters in all, so this drops
                // the last separator. Example: "名称错误,<br/>金额错误,<br/>" becomes "名称错误,<br/>金额错误".
                if (ErrorContent.EndsWith("<br/>"))
                {
                    ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 6);
                }

                if (!string.IsNullOrEmpty(ErrorContent))
                {
                    ErrorContent = "专业工程暂估价" + ErrorContent;
                }

                if (ErrorContent != "")
                {
                    // ErrorNum is the number of comma-separated parts, one per failed check, so
                    // the example above gives 2. The full message goes to GetTiaoZhengJE, which
                    // computes an adjustment only when it contains 金额. Arguments are positional:
                    // the bidder-side description lands in the ErrorContent column and the summary
                    // message in ErrorType.
                    InsertError_OtherItem(ref dtError_OtherItem, BiaoDuanGuid, item.Value.DanWeiGCNO, item.Value.DanWeiGCName, DanWeiGuid, DanWeiName,
                        XH, ItemName, ErrorDescription, RightContent, ErrorContent.Split(',').Length, GetTiaoZhengJE(XH, item.Value.DanWeiGCNO, DanWeiGuid, ErrorContent), "100", "专业工程暂估价", ErrorContent, item.Value.Row_ID);
                }

            }
            #endregion

            #region 专业工程暂估价重复
            // Duplicates come from a separate query scoped to this unit project and bidder. Each
            // repeated row is reported with a zero adjustment, using the unit project and bidder
            // values taken from the row itself.
            if (QingBiaoCfg.ZygczgjCFError)
            {
                Entity.PingBiao_TB_ZhuanYeGCZGJMX zhuanyegczgjmx = new Entity.PingBiao_TB_ZhuanYeGCZGJMX(this);
                zhuanyegczgjmx.GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
                List<Alvorio.PingBiao.QingBiao.Entity.PingBiao_TB_ZhuanYeGCZGJMX> dtCF = zhuanyegczgjmx.GetRepeatQD();
                //遍历判断重复行数据
                foreach (Alvorio.PingBiao.QingBiao.Entity.PingBiao_TB_ZhuanYeGCZGJMX drCF in dtCF)
                {
                    //存在重复的错误
                    InsertError_OtherItem(ref dtError_OtherItem, BiaoDuanGuid, drCF.DanWeiGCNO, drCF.DanWeiGCName, drCF.DanWeiGuid, drCF.DanWeiName,
                        drCF.Xh, drCF.Mc, "", "", 1, 0, "100", "专业工程暂估价", "专业工程暂估价重复", 0);
                }
            }

            #endregion

            // Nothing is written when the unit project produced no errors.
            if (dtError_OtherItem.Rows.Count > 0)
                ExecDBSaveTable_SqlBulkCopy(dtError_OtherItem, tableName, 500, fieldList);

            // The bidder's dictionary is emptied and both are released once this unit project is finished.
            dicZBZhuanYeGCZGJMX.Clear();
            dicZBZhuanYeGCZGJ = null;
            dicZBZhuanYeGCZGJMX = null;
        }

        public void InsertError_OtherItem(ref DataTable dtError, string BiaoDuanGuid, string DanWeiGCNo, string DanWeiGCName, string DanWeiGuid, string DanWeiName, string XH, string ItemName, string ErrorContent, string RightContent, int ErrorNum, decimal TiaoZhengTotal, string TiaoZhengType, string ErrorDescription, string ErrorType, int RowID_QingDanItem)
        {
            // Callers join several messages with ~, so one trailing ~ is removed. Example:
            // "正确名称：A~正确金额：100.00~" becomes "正确名称：A~正确金额：100.00".
            if (!string.IsNullOrEmpty(RightContent) && RightContent.EndsWith("~"))
                RightContent = RightContent.Substring(0, RightContent.Length - 1);

            if (!string.IsNullOrEmpty(ErrorContent) && ErrorContent.EndsWith("~"))
                ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 1);

            // Values are positional and must follow fieldList's column order. Each row gets a new
            // GUID, ISTiaoZheng starts as "0" and TiaoZhengRemark is left empty.
            object[] obj = new object[]
            {
                System.Guid.NewGuid().ToString(),//RowGuid
                BiaoDuanGuid,//BiaoDuanGuid
                DanWeiGCNo,//DanWeiGCNo
                DanWeiGCName,//DanWeiGCName
                DanWeiGuid,//DanWeiGuid
                DanWeiName,//DanWeiName
                XH,//XH,
                ItemName,//ItemName
                ErrorContent,//ErrorContent
                RightContent,//RightContent
                ErrorNum,//,//ErrorNum
                TiaoZhengTotal,//TiaoZhengTotal
                TiaoZhengType,//TiaoZhengType
                "0",//ISTiaoZheng
                "",//TiaoZhengRemark,
                ErrorDescription,//ErrorDescription
                ErrorType//ErrorType
            };
            dtError.Rows.Add(obj);
        }

        /// <summary>
        /// 调整金额=暂列金额-专业工程暂估价合计
        /// </summary>
        /// <param name="XH"></param>
        /// <param name="DanWeiGCNo"></param>
        /// <param name="DanWeiGuid"></param>
        public decimal GetTiaoZhengJE(string XH, string DanWeiGCNo, string DanWeiGuid, string ErrorType)
        {
            decimal ZHJE = 0;
            decimal MXHJ = 0;
            // The section key used in these queries is read from the instance, not passed in. The
            // error type selects the formula: 缺项目 returns the tender amount and 多项目 the negated
            // bidder approved amount. A message containing 金额 returns the tender amount minus the
            // bidder approved amount, and anything else returns 0.
            if (ErrorType == "缺项目")
            {
                List<pars> list = new List<pars>();
                list.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
                list.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });
                list.Add(new pars() { name = "XH", value = XH });
                string je = ExecuteToString("select je from PingBiao_ZB_ZhuanYeGCZGJ where ", "", list);
                // An empty query result leaves the amount at 0.
                if (je != "")
                {
                    ZHJE = ComFunction.ToDecimalNew(je, 0);
                }
                return ZHJE;
            }
            else if (ErrorType == "多项目")
            {
                List<pars> list = new List<pars>();
                list.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
                list.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });
                list.Add(new pars() { name = "DanWeiGuid", value = DanWeiGuid });
                list.Add(new pars() { name = "XH", value = XH });
                string je = ExecuteToString("select je_Ok from PingBiao_TB_ZhuanYeGCZGJMX where ", "", list);
                if (je != "")
                {
                    MXHJ = ComFunction.ToDecimalNew(je, 0);
                }
                return -MXHJ;
            }
            else
            {
                if (ErrorType.IndexOf("金额") != -1)
                {
                    List<pars> list = new List<pars>();
                    list.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
                    list.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });
                    list.Add(new pars() { name = "DanWeiGuid", value = DanWeiGuid });
                    list.Add(new pars() { name = "XH", value = XH });
                    string je = ExecuteToString("select je_Ok from PingBiao_TB_ZhuanYeGCZGJMX where ", "", list);
                    if (je != "")
                    {
                        MXHJ = ComFunction.ToDecimalNew(je, 0);
                    }

                    list = new List<pars>();
                    list.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
                    list.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });
                    list.Add(new pars() { name = "XH", value = XH });
                    je = ExecuteToString("select je from PingBiao_ZB_ZhuanYeGCZGJ where ", "", list);
                    if (je != "")
                    {
                        ZHJE = ComFunction.ToDecimalNew(je, 0);
                    }
                    // Example: tender je 10000 and bidder je_Ok 9500 give 500. An empty result on
                    // either side counts as 0, so a bidder value of 9500 alone gives -9500.
                    return ZHJE - MXHJ;
                }
            }
            return 0;
        }
    }
}
