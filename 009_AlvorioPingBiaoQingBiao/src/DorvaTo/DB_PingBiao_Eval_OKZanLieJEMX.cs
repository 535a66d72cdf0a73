/*
 * Compares the provisional-sum detail rows a bidder submitted against the tender list for one
 * section and records each difference in PingBiao_Eval_OtherAccordCheck. The public CheckItem
 * overloads fill the lstZBs and lstTBs fields and then hand on to the base class. The protected
 * five-argument overload loads its own lists for one unit project and runs the checks for missing
 * items, extra items, name, unit, amount and repeated items, each switched by a QingBiaoCfgTD
 * flag. Each finding becomes one row through InsertError_OtherItem, priced by GetTiaoZhengJE, and
 * all rows are written in a single bulk save at the end.
 */
using Alvorio.PingBiao.QingBiao.Entity;
using System;
using System.Collections.Generic;
using System.Data;

namespace Alvorio.PingBiao.QingBiao.DorvaTo
{
    /// <summary>
    /// 暂列金额明细表 校验错误
    /// </summary>
    public class DB_PingBiao_Eval_OKZanLieJEMX : QingBiaoBase
    {
        protected string tableName = "";
        /// <summary>
        /// InsertError_OtherItem builds its value array in exactly this column order, 17 columns,
        /// so the two must be changed together.
        /// </summary>
        protected string fieldList = "";
        /// <summary>
        /// Filled by the public overloads. The protected overload declares locals with the same
        /// names, so its checks read the per-unit-project lists rather than these fields.
        /// </summary>
        public Dictionary<string, Dictionary<string, PingBiao_ZB_ZanLieJEMX>> lstZBs = null;
        public Dictionary<string, Dictionary<string, PingBiao_TB_ZanLieJEMX>> lstTBs = null;

        public DB_PingBiao_Eval_OKZanLieJEMX()
        {
            tableName = "PingBiao_Eval_OtherAccordCheck";
            fieldList = "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,XH,ItemName,ErrorContent,RightContent,ErrorNum,TiaoZhengTotal,TiaoZhengType,ISTiaoZheng,TiaoZhengRemark,ErrorDescription,ErrorType";
        }

        public override void CheckItem(string BiaoDuanGuid)
        {
            // Loads the tender items for the whole section once, so the per-unit overload below
            // finds lstZBs set and does not reload it.
            lstZBs = new PingBiao_ZB_ZanLieJEMX(this).GetItems(BiaoDuanGuid);
            base.CheckItem(BiaoDuanGuid);
        }

        public override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            // Tender items are loaded only if the section-level call has not already done it. Bid
            // items are reloaded on every call because they depend on DanWeiGuid.
            if (lstZBs == null) lstZBs = new PingBiao_ZB_ZanLieJEMX(this).GetItems(BiaoDuanGuid);
            lstTBs = new PingBiao_TB_ZanLieJEMX(this).GetItems(BiaoDuanGuid, DanWeiGuid);
            base.CheckItem(BiaoDuanGuid, DanWeiGuid, DanWeiName);
        }


        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            // Rows are only added to dtError from here on; nothing reaches the table until the
            // bulk save on the last line.
            var dtError = BeginInsert(tableName, fieldList);

            // Both lists use the same keys, so ContainsKey on item.Key pairs a bid item with its
            // tender item.
            var lstTBs = new PingBiao_TB_ZanLieJEMX(this).GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
            var lstZBs = new PingBiao_ZB_ZanLieJEMX(this).GetItems(BiaoDuanGuid, DanWeiGCNo);
            //列表中的序号是唯一的
            var pars1 = new List<pars>();
            pars1.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            pars1.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });
            // These raw tender rows, ordered by Xh, are used only to find sequence numbers that
            // occur more than once.
            var dv = ExecuteDataView("select * from PingBiao_ZB_ZanLieJEMX where ", " order by Xh", pars1);

            //0缺项
            if (QingBiaoCfgTD.ZljeQXError)
            {
                // Each tender key missing from the bid gives a 缺项目 row. Its ErrorContent is empty,
                // the tender name goes in RightContent, the count is 1, the row id is 0, and the
                // adjustment is the tender amount.
                foreach (var item in lstZBs)
                {
                    if (!lstTBs.ContainsKey(item.Key))
                    {
                        InsertError_OtherItem(ref dtError, BiaoDuanGuid, item.Value.DanWeiGCNO, item.Value.DanWeiGCName,
                            DanWeiGuid, DanWeiName, item.Value.Xh, item.Value.Mc,
                            "", item.Value.Mc, 1, GetTiaoZhengJE(item.Value.Xh, DanWeiGCNo, DanWeiGuid,"缺项目"), "100", "暂列金额", "缺项目", 0);
                    }
                }
            }

            foreach (var item in lstTBs)
            {
                string XH = item.Value.Xh;
                string name = item.Value.Mc;
                string danwei = item.Value.Dw;
                decimal je = ComFunction.ToDecimalNew(item.Value.ZdJe, 0);
                string errortype = "";
                string RightContent = "";
                string ErrorContent = "";
                // Matches tender rows whose XH column equals this bid item's XH, using
                // object.Equals on the raw column value.
                var findDV = GetFilterDv(dv, s => object.Equals(s["XH"], XH));
                // If a sequence number appears more than once in the tender list, only this item
                // is skipped.
                if (findDV.Count > 1)
                {
                    continue;
                }

                //1多项
                if (QingBiaoCfgTD.ZljeDXError)
                {
                    // A bid key with no tender counterpart gives a 多项目 row with TiaoZhengType 801
                    // and a negative adjustment. The loop then moves on, because there is nothing
                    // to compare it with.
                    if (!lstZBs.ContainsKey(item.Key))
                    {
                        InsertError_OtherItem(ref dtError, BiaoDuanGuid, item.Value.DanWeiGCNO, item.Value.DanWeiGCName,
                              DanWeiGuid, DanWeiName, item.Value.Xh, item.Value.Mc,
                              item.Value.Mc, "", 1, GetTiaoZhengJE(item.Value.Xh, item.Value.DanWeiGCNO, DanWeiGuid,"多项目"), "801", "暂列金额", "多项目", item.Value.Row_ID);
                        continue; ;
                    }
                }
                // This also skips unmatched items when the extra-item check is off. Every check
                // below indexes lstZBs[item.Key], which would throw without this guard.
                if (!lstZBs.ContainsKey(item.Key)) continue;
                //2名称
                if (QingBiaoCfgTD.ZljeMcError)
                {
                    // Both sides pass through FormatSpecialStr before they are compared. Each
                    // failed check adds a label ending in ",<br/>" to errortype and a part ending
                    // in "~" to each content string.
                    if (ComFunction.FormatSpecialStr(name) != ComFunction.FormatSpecialStr(lstZBs[item.Key].Mc))
                    {
                        errortype += "名称,<br/>";
                        RightContent += "正确名称：" + lstZBs[item.Key].Mc + "~";
                        ErrorContent += "错误名称：" + name + "~";
                    }
                }
                //3单位
                if (QingBiaoCfgTD.ZljeDWError)
                {
                    if (ComFunction.FormatSpecialStr(danwei) != ComFunction.FormatSpecialStr(lstZBs[item.Key].Dw))
                    {
                        errortype += "单位,<br/>";
                        RightContent += "正确单位：" + lstZBs[item.Key].Dw + "~";
                        ErrorContent += "错误单位：" + danwei + "~";
                    }
                }
                //4金额
                if (QingBiaoCfgTD.ZljeJEError)
                {
                    // Both amounts go through FormatXiaoShuCount with 2 and are parsed back, so
                    // the comparison is made on the formatted values, not the raw decimals.
                    if (ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(je, 2), 0) != ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(lstZBs[item.Key].ZdJe, 2), 0))
                    {
                        errortype += "金额,<br/>";
                        RightContent += "正确金额：" + ComFunction.FormatXiaoShuCount(ComFunction.ToDecimalNew(lstZBs[item.Key].ZdJe, 0), 2) + "~";
                        ErrorContent += "错误金额：" + ComFunction.FormatXiaoShuCount(je, 2) + "~";
                    }

                }

                // Cuts the last six characters, ",<br/>". For example, "名称,<br/>金额,<br/>" becomes
                // "名称,<br/>金额".
                if (errortype.EndsWith(",<br/>")) errortype = errortype.Substring(0, errortype.Length - 6);
                if (errortype != "")
                {
                    // ErrorNum counts the labels: "名称,<br/>金额" splits at its comma into 2 parts.
                    // The full label string goes to GetTiaoZhengJE, which returns an amount only
                    // when the string contains 金额 and 0 otherwise.
                    InsertError_OtherItem(ref dtError, BiaoDuanGuid, item.Value.DanWeiGCNO, item.Value.DanWeiGCName,
                        DanWeiGuid, DanWeiName, XH, name,
                        ErrorContent, RightContent, errortype.Split(',').Length, GetTiaoZhengJE(XH, item.Value.DanWeiGCNO, DanWeiGuid, errortype), "100", "暂列金额", errortype, item.Value.Row_ID);
                }
            }
            //5重复
            if (QingBiaoCfgTD.ZljeCFError)
            {
                // A fresh loader is filled by GetItems so that GetRepeatQD can report the repeated
                // bid items. Each one is logged with ErrorType "21", empty contents and a zero
                // adjustment.
                var TBItem = new PingBiao_TB_ZanLieJEMX(this);
                TBItem.GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
                var ltbs = TBItem.GetRepeatQD();
                foreach (var item in ltbs)
                {
                    InsertError_OtherItem(ref dtError, BiaoDuanGuid, item.DanWeiGCNO, item.DanWeiGCName,
                       item.DanWeiGuid, item.DanWeiName, item.Xh, item.Mc,
                       "", "", 1, 0, "100", "暂列金额", "21", 0);
                }
            }
            // Saves all rows gathered for this unit project in one call, after every check has
            // run.
            ExecDBSaveTable_SqlBulkCopy(dtError, tableName, 500, fieldList);
        }

        /// <summary>
        /// Appends one error row to dtError. The RowGuid is a new GUID, ISTiaoZheng is "0" and
        /// TiaoZhengRemark is empty.
        /// </summary>
        public void InsertError_OtherItem(ref DataTable dtError, string BiaoDuanGuid,
        string DanWeiGCNo, string DanWeiGCName, string DanWeiGuid, string DanWeiName, string XH, string ItemName,
        string ErrorContent, string RightContent, int ErrorNum, decimal TiaoZhengTotal, string TiaoZhengType, string ErrorDescription, string ErrorType, int RowID_QingDanItem)
        {
            // Removes the one separator left after the last part, so "正确名称：A~正确单位：B~" is stored as
            // "正确名称：A~正确单位：B".
            if (!string.IsNullOrEmpty(RightContent) && RightContent.EndsWith("~")) RightContent = RightContent.Substring(0, RightContent.Length - 1);
            if (!string.IsNullOrEmpty(ErrorContent) && ErrorContent.EndsWith("~")) ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 1);
            // Position in this array decides the column, following fieldList.
            object[] insertvalue = new object[]{
                Guid.NewGuid().ToString(),
                BiaoDuanGuid, DanWeiGCNo, DanWeiGCName, DanWeiGuid , DanWeiName,
                XH, ItemName, ErrorContent, RightContent, ErrorNum,
                TiaoZhengTotal, TiaoZhengType, "0", "", ErrorDescription, ErrorType};
            dtError.Rows.Add(insertvalue);
        }

        /// <summary>
        /// Works out the adjustment for one item. A missing item returns the tender zdje and an
        /// extra item returns minus the bid zdje. An amount error returns tender minus bid, so 5000
        /// against 4800 gives 200. Any other type returns 0.
        /// </summary>
        public decimal GetTiaoZhengJE(string XH, string DanWeiGCNo, string DanWeiGuid, string ErrorType)
        {
            decimal zljeok = 0, zljebek = 0;
            if (ErrorType == "缺项目")
            {
                var pars2 = new List<pars>();
                // This BiaoDuanGuid is not a parameter, so it is the member inherited from the
                // base class, not the section passed to CheckItem.
                pars2.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
                pars2.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });
                pars2.Add(new pars() { name = "XH", value = XH });
                var strZLJE = ExecuteToString("select zdje from PingBiao_ZB_ZanLieJEMX where", "", pars2);
                // An empty result leaves the amount at 0.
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
                var strZLJE = ExecuteToString("select zdje from PingBiao_TB_ZanLieJEMX where ", "", pars2);
                if (strZLJE != "")
                {
                    zljebek = ComFunction.ToDecimalNew(strZLJE, 0);
                }
                // Negated because the extra item's amount has to come off.
                return -zljebek;
            }
            else if (ErrorType.IndexOf("金额") != -1)
            {
                // Unlike the first two branches, this one matches any label string containing 金额,
                // such as "名称,<br/>金额".
                var pars2 = new List<pars>();
                pars2.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
                pars2.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });
                pars2.Add(new pars() { name = "XH", value = XH });
                var strZLJE = ExecuteToString("select zdje from PingBiao_ZB_ZanLieJEMX where ", "", pars2);
                if (strZLJE != "")
                {
                    zljeok = ComFunction.ToDecimalNew(strZLJE, 0);
                }
                pars2 = new List<pars>();
                pars2.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
                pars2.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });
                pars2.Add(new pars() { name = "DanWeiGuid", value = DanWeiGuid });
                pars2.Add(new pars() { name = "XH", value = XH });
                strZLJE = ExecuteToString("select zdje from PingBiao_TB_ZanLieJEMX where ", "", pars2);
                if (strZLJE != "")
                {
                    zljebek = ComFunction.ToDecimalNew(strZLJE, 0);
                }
                return zljeok - zljebek;
            }
            else
            {
                // Name-only and unit-only errors and other labels carry no adjustment.
                return 0;
            }
        }
    }
}
