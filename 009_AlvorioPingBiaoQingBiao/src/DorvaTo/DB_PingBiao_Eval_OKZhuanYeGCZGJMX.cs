/*
 * Compares the professional-engineering provisional-estimate detail rows a bidder submitted
 * against the tender list for one section and records each difference in
 * PingBiao_Eval_OtherAccordCheck. The public CheckItem overloads fill lstZBs and lstTBs before
 * calling the base class. The protected overload then checks one unit project for missing items,
 * extra items, name, engineering content, amount and repeated items, each gated by a Zygczgj flag
 * in QingBiaoCfgTD. Findings go through InsertError_OtherItem, adjustments come from
 * GetTiaoZhengJE, and the rows are saved in bulk once at the end.
 */
using Alvorio.PingBiao.QingBiao.Entity;
using System;
using System.Collections.Generic;
using System.Data;

namespace Alvorio.PingBiao.QingBiao.DorvaTo
{
    /// <summary>
    /// 专业工程暂估价明细表 校验错误
    /// td不考虑顺序问题
    /// </summary>
    public class DB_PingBiao_Eval_OKZhuanYeGCZGJMX : QingBiaoBase
    {
        protected string tableName = "";
        /// <summary>
        /// Each row built by InsertError_OtherItem follows this column order, so the two must
        /// match.
        /// </summary>
        protected string fieldList = "";
        public Dictionary<string, Dictionary<string, PingBiao_ZB_ZhuanYeGCZGJ>> lstZBs = null;
        /// <summary>
        /// Set by the public overloads. The protected overload shadows both names with locals, so
        /// these fields are not read by its checks.
        /// </summary>
        public Dictionary<string, Dictionary<string, PingBiao_TB_ZhuanYeGCZGJMX>> lstTBs = null;

        public DB_PingBiao_Eval_OKZhuanYeGCZGJMX()
        {
            tableName = "PingBiao_Eval_OtherAccordCheck";
            fieldList = "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,XH,ItemName,ErrorContent,RightContent,ErrorNum,TiaoZhengTotal,TiaoZhengType,ISTiaoZheng,TiaoZhengRemark,ErrorDescription,ErrorType";
        }

        public override void CheckItem(string BiaoDuanGuid)
        {
            // Section-wide tender items are loaded once here, so the three-argument overload can
            // skip reloading them.
            lstZBs = new PingBiao_ZB_ZhuanYeGCZGJ(this).GetItems(BiaoDuanGuid);
            base.CheckItem(BiaoDuanGuid);
        }

        public override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            if (lstZBs == null) lstZBs = new PingBiao_ZB_ZhuanYeGCZGJ(this).GetItems(BiaoDuanGuid);
            // Bid items depend on DanWeiGuid, so they are fetched again for each unit, while
            // tender items are kept.
            lstTBs = new PingBiao_TB_ZhuanYeGCZGJMX(this).GetItems(BiaoDuanGuid, DanWeiGuid);
            base.CheckItem(BiaoDuanGuid, DanWeiGuid, DanWeiName);
        }

        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            // Error rows gather in memory until the save at the end of the method.
            var dtError = BeginInsert(tableName, fieldList);

            // Shared keys let item.Key find a bid item's tender counterpart.
            var lstTBs = new PingBiao_TB_ZhuanYeGCZGJMX(this).GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
            var lstZBs = new PingBiao_ZB_ZhuanYeGCZGJ(this).GetItems(BiaoDuanGuid, DanWeiGCNo);
            var pars1 = new List<pars>();
            pars1.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            pars1.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });
            // Used only to detect sequence numbers repeated in the tender list.
            var dv = ExecuteDataView("select * from PingBiao_ZB_ZhuanYeGCZGJ where", " order by xh", pars1);

            //0缺项
            if (QingBiaoCfgTD.ZygczgjQueXiang)
            {
                foreach (var item in lstZBs)
                {
                    if (!lstTBs.ContainsKey(item.Key))
                    {
                        // A tender key with no bid item gives a 缺项目 row whose adjustment is the
                        // tender je.
                        InsertError_OtherItem(ref dtError, BiaoDuanGuid, item.Value.DanWeiGCNO, item.Value.DanWeiGCName,
                            DanWeiGuid, DanWeiName, item.Value.Xh, item.Value.Mc,
                            "", item.Value.Mc, 1, GetTiaoZhengJE(item.Value.Xh, item.Value.DanWeiGCNO,DanWeiGuid,"缺项目"), "100", "专业工程暂估价", "缺项目", 0);
                    }
                }
            }

            // These are declared outside the loop and reset at the start of each pass. Without
            // that reset, labels and contents from one item would carry into the next.
            string XH = "";
            string name = "";
            string gcnr = "";
            decimal je = 0;
            string errortype = "";
            string RightContent = "";
            string ErrorContent = "";
            foreach (var item in lstTBs)
            {
                XH = item.Value.Xh;
                name = item.Value.Mc;
                gcnr = item.Value.Gcnr;
                je = ComFunction.ToDecimalNew(item.Value.Je, 0);
                errortype = "";
                RightContent = "";
                ErrorContent = "";

                // Tender rows are matched on the XH column by object.Equals against the bid item's
                // Xh.
                var findDV = GetFilterDv(dv, s => object.Equals(s["XH"], XH));
                // A repeated sequence number in the tender list skips only this item.
                if (findDV.Count > 1)
                {
                    continue;
                }

                //1多项
                if (QingBiaoCfgTD.ZygczgjDuoXiang)
                {
                    // An unmatched bid item is logged as 多项目 with TiaoZhengType 901, and its
                    // adjustment is minus the bid je_Ok. The loop then skips it.
                    if (!lstZBs.ContainsKey(item.Key))
                    {
                        InsertError_OtherItem(ref dtError, BiaoDuanGuid, item.Value.DanWeiGCNO, item.Value.DanWeiGCName,
                              DanWeiGuid, DanWeiName, XH, name,
                              item.Value.Mc, "", 1, GetTiaoZhengJE(XH, item.Value.DanWeiGCNO,DanWeiGuid ,"多项目"), "901", "专业工程暂估价", "多项目", item.Value.Row_ID);

                        continue;
                    }
                }
                // This guard still applies when the extra-item check is off, because the indexing
                // below throws for a key that is not present.
                if (!lstZBs.ContainsKey(item.Key)) continue;
                //2名称
                if (QingBiaoCfgTD.ZygczgjMCError)
                {
                    // Text fields are compared after FormatSpecialStr on both sides. A mismatch
                    // adds a label and a "~"-ended part to the content strings.
                    if (ComFunction.FormatSpecialStr(name) != ComFunction.FormatSpecialStr(lstZBs[item.Key].Mc))
                    {
                        errortype += "名称,<br/>";
                        RightContent += "正确名称：" + lstZBs[item.Key].Mc + "~";
                        ErrorContent += "错误名称：" + name + "~";
                    }

                }
                //3工程内容
                if (QingBiaoCfgTD.ZygczgjGCMRError)
                {
                    // This checks engineering content where the provisional-sum table checks the
                    // unit.
                    if (ComFunction.FormatSpecialStr(gcnr) != ComFunction.FormatSpecialStr(lstZBs[item.Key].Gcnr))
                    {
                        errortype += "工程内容,<br/>";
                        RightContent += "正确工程内容：" + lstZBs[item.Key].Gcnr + "~";
                        ErrorContent += "错误工程内容：" + gcnr + "~";
                    }
                }
                //4金额
                if (QingBiaoCfgTD.ZygczgjJEError)
                {
                    // Amounts are compared only after both have been formatted with
                    // FormatXiaoShuCount to 2 and parsed back.
                    if (ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(je, 2), 0) != ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(lstZBs[item.Key].Je, 2), 0))
                    {
                        errortype += "金额,<br/>";
                        RightContent += "正确金额：" + ComFunction.FormatXiaoShuCount(ComFunction.ToDecimalNew(lstZBs[item.Key].Je, 0), 2) + "~";
                        ErrorContent += "错误金额：" + ComFunction.FormatXiaoShuCount(je, 2) + "~";
                    }
                }
                // The test is for "<br/>", but six characters are cut, which also removes the
                // comma that always comes before it. So "工程内容,<br/>" becomes "工程内容".
                if (errortype.EndsWith("<br/>")) errortype = errortype.Substring(0, errortype.Length - 6);
                if (errortype != "")
                {
                    // ErrorNum is the number of comma-separated labels, so "名称,<br/>金额" gives 2.
                    // The adjustment is non-zero only when the labels include 金额.
                    InsertError_OtherItem(ref dtError, BiaoDuanGuid, item.Value.DanWeiGCNO, item.Value.DanWeiGCName,
                        DanWeiGuid, DanWeiName, XH, name,
                        ErrorContent, RightContent, errortype.Split(',').Length, GetTiaoZhengJE(XH, item.Value.DanWeiGCNO, DanWeiGuid, errortype), "100", "专业工程暂估价", errortype, item.Value.Row_ID);
                }
            }

            //5重复
            if (QingBiaoCfgTD.ZygczgjCFError)
            {
                // Filling a new loader with GetItems comes first so that GetRepeatQD can return
                // the repeated bid items. Each one is logged with ErrorType "23" and no
                // adjustment.
                var TBItem = new PingBiao_TB_ZhuanYeGCZGJMX(this);
                TBItem.GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);

                var ltbs = TBItem.GetRepeatQD();
                foreach (var item in ltbs)
                {
                    InsertError_OtherItem(ref dtError, BiaoDuanGuid, item.DanWeiGCNO, item.DanWeiGCName,
                     item.DanWeiGuid, item.DanWeiName, item.Xh, item.Mc, "", "", 1, 0, "100", "专业工程暂估价", "23", 0);
                }
            }
            // Single write of every row gathered for this unit project.
            ExecDBSaveTable_SqlBulkCopy(dtError, tableName, 500, fieldList);
        }

        public void InsertError_OtherItem(ref DataTable dtError, string BiaoDuanGuid,
       string DanWeiGCNo, string DanWeiGCName, string DanWeiGuid, string DanWeiName, string XH, string ItemName,
       string ErrorContent, string RightContent, int ErrorNum, decimal TiaoZhengTotal, string TiaoZhengType, string ErrorDescription, string ErrorType, int RowID_QingDanItem)
        {
            // Removes the trailing "~" so stored contents end with their last part.
            if (!string.IsNullOrEmpty(RightContent) && RightContent.EndsWith("~")) RightContent = RightContent.Substring(0, RightContent.Length - 1);
            if (!string.IsNullOrEmpty(ErrorContent) && ErrorContent.EndsWith("~")) ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 1);
            // Values follow fieldList positions. A new GUID is the RowGuid, ISTiaoZheng is "0" and
            // TiaoZhengRemark is empty.
            object[] insertvalue = new object[]{
                Guid.NewGuid().ToString(),
                BiaoDuanGuid, DanWeiGCNo, DanWeiGCName, DanWeiGuid , DanWeiName,
                XH, ItemName, ErrorContent, RightContent, ErrorNum,
                TiaoZhengTotal, TiaoZhengType, "0", "", ErrorDescription, ErrorType};
            dtError.Rows.Add(insertvalue);
        }

        /// <summary>
        /// A missing item returns the tender je. An extra item returns minus the bidder's je_Ok. An amount
        /// mismatch returns the tender je minus the bidder je_Ok, so 5000 against 4500 gives 500.
        /// Any other type returns 0.
        /// </summary>
        public decimal GetTiaoZhengJE(string XH, string DanWeiGCNo, string DanWeiGuid, string ErrorType)
        {
            decimal zljeok = 0, zljebek = 0;
            if (ErrorType == "缺项目")
            {
                var pars2 = new List<pars>();
                // BiaoDuanGuid here is the inherited member, since the method takes no such
                // parameter.
                pars2.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
                pars2.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });
                pars2.Add(new pars() { name = "XH", value = XH });
                var strZLJE = ExecuteToString("select je from PingBiao_ZB_ZhuanYeGCZGJ where ", "", pars2);
                // An empty result keeps the amount at 0.
                if (strZLJE != "")
                {
                    zljeok = ComFunction.ToDecimalNew(strZLJE, 0);
                }
                return zljeok;
            }
            else if (ErrorType == "多项目")
            {
                var pars2 = new List<pars>();
                pars2.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
                pars2.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });
                pars2.Add(new pars() { name = "DanWeiGuid", value = DanWeiGuid });
                pars2.Add(new pars() { name = "XH", value = XH });
                // Adjustments read the bid table's je_Ok column, while the checks above compare
                // Je.
                var strZLJE = ExecuteToString("select je_Ok from PingBiao_TB_ZhuanYeGCZGJMX where ", "", pars2);
                if (strZLJE != "")
                {
                    zljebek = ComFunction.ToDecimalNew(strZLJE, 0);
                }
                return -zljebek;
            }
            else if (ErrorType.IndexOf("金额") != -1)
            {
                // Reads the bid je_Ok first and then the tender je. The order does not change the
                // result, which is tender minus bid.
                var pars2 = new List<pars>();
                pars2.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
                pars2.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });
                pars2.Add(new pars() { name = "XH", value = XH });
                pars2.Add(new pars() { name = "DanWeiGuid", value = DanWeiGuid });
                var strZLJE = ExecuteToString("select je_Ok from PingBiao_TB_ZhuanYeGCZGJMX where ", "", pars2);
                if (strZLJE != "")
                {
                    zljebek = ComFunction.ToDecimalNew(strZLJE, 0);
                }

                pars2 = new List<pars>();
                pars2.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
                pars2.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });
                pars2.Add(new pars() { name = "XH", value = XH });
                strZLJE = ExecuteToString("select je from PingBiao_ZB_ZhuanYeGCZGJ where ", "", pars2);
                if (strZLJE != "")
                {
                    zljeok = ComFunction.ToDecimalNew(strZLJE, 0);
                }
                return zljeok - zljebek;
            }
            else
            {
                // Labels without 金额 and any other type give 0.
                return 0;
            }
        }

    }
}
