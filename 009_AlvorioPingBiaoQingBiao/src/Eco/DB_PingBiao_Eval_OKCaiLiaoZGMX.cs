/*
 * Compares a bidder's provisional-material rows with the tender's for one unit project and writes
 * each mismatch found by the enabled checks as a row in PingBiao_Eval_OtherAccordCheck. The
 * one-argument CheckItem fills the tender cache for the whole section, and the three-argument one
 * loads the current bidder's rows; both then hand on to the base class. The protected
 * five-argument override takes the dictionaries for its unit project number from those caches, or
 * queries directly when a cache lacks that project. It collects mismatches through
 * InsertError_OtherItem into a table from BeginInsert and sends them in one bulk save, with a
 * QingBiaoCfg switch for each kind of check.
 */
using System;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using Alvorio.PingBiao.QingBiao.Entity;

namespace Alvorio.PingBiao.QingBiao.Eco
{
    /// <summary>
    /// 暂估材料
    /// </summary>
    public class DB_PingBiao_Eval_OKCaiLiaoZGMX : QingBiaoBase
    {
        /// <summary>
        /// Target table and its column list. Rows are added positionally, so the column order must
        /// match the value array built in InsertError_OtherItem.
        /// </summary>
        protected string tableName = "";
        protected string fieldList = "";
        /* 缓存数据字典 */
        public Dictionary<string, Dictionary<string, PingBiao_ZB_CaiLiaoZGMX>> lstZBs = null;
        /// <summary>
        /// Bidder-side cache with the same key layout, replaced each time the three-argument
        /// CheckItem runs.
        /// </summary>
        public Dictionary<string, Dictionary<string, PingBiao_TB_CaiLiaoZGMX>> lstTBs = null;

        private Dictionary<string, Dictionary<string, Dictionary<string, PingBiao_TB_CaiLiaoZGMX>>> tblsts = null;
        private Dictionary<string, Dictionary<string, PingBiao_ZB_CaiLiaoZGMX>> zblsts = null;
        Dictionary<string, Dictionary<string, System.Collections.Hashtable>> ResourcePriceInfo = null;

        public DB_PingBiao_Eval_OKCaiLiaoZGMX()
        {
            tableName = "PingBiao_Eval_OtherAccordCheck";
            // Seventeen columns; InsertError_OtherItem supplies exactly seventeen values in this
            // order.
            fieldList = "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,XH,ItemName,ErrorContent,RightContent,ErrorNum,TiaoZhengTotal,TiaoZhengType,ISTiaoZheng,TiaoZhengRemark,ErrorDescription,ErrorType";
        }
        public override void CheckItem(string BiaoDuanGuid)
        {
            // Loaded before the base call, so the tender items are already cached for any
            // per-unit-project check that follows.
            lstZBs = new PingBiao_ZB_CaiLiaoZGMX(this).GetItems(BiaoDuanGuid);
            base.CheckItem(BiaoDuanGuid);
        }
            
        public override void CheckItem(string BiaoDuanGuid,string DanWeiGuid,string DanWeiName)
        {
            // The tender cache is loaded only when null, so one built by the one-argument
            // CheckItem is reused. The bidder cache is always replaced because it is keyed to this
            // DanWeiGuid.
            if (lstZBs == null) lstZBs = new PingBiao_ZB_CaiLiaoZGMX(this).GetItems(BiaoDuanGuid);
            lstTBs = new PingBiao_TB_CaiLiaoZGMX(this).GetItems(BiaoDuanGuid, DanWeiGuid);
            base.CheckItem(BiaoDuanGuid, DanWeiGuid, DanWeiName);
        }
        public void StartCheck()
        {
            DataView dvPSDanWei = GetAllCanYuChuBuPSDanWei(BiaoDuanGuid);
            DataView DWGC = SelectDWGC(BiaoDuanGuid, "ZB001");
            ResourcePriceInfo = Load_ResourceCaiLiaoPrice(BiaoDuanGuid);
            tblsts = new PingBiao_TB_CaiLiaoZGMX(this).GetItems(BiaoDuanGuid);
            zblsts = new PingBiao_ZB_CaiLiaoZGMX(this).GetItems(BiaoDuanGuid);
        }
        /// <summary>
        /// 检查数据导入数据表
        /// </summary>
        /// <param name="BiaoDuanGuid"></param>
        /// <param name="DanWeiGuid"></param>
        /// <param name="DanWeiName"></param>
        /// <param name="DanWeiGCNo"></param>
        /// <param name="DanWeiGCName"></param>
        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, String DanWeiGCNo, String DanWeiGCName)
        {
            // A fresh error table for each unit project; every row added below goes out in the
            // single bulk save at the end.
            DataTable dtError_OtherItem = BeginInsert(tableName, fieldList);
            Dictionary<string, PingBiao_ZB_CaiLiaoZGMX> zaidict = null;
            // The cache is used when it holds this unit project; otherwise the tender items are
            // queried for this project alone. The bidder items below follow the same pattern, with
            // DanWeiGuid added.
            if (lstZBs != null && lstZBs.ContainsKey(DanWeiGCNo))
                zaidict = lstZBs[DanWeiGCNo];
            else
                zaidict = new PingBiao_ZB_CaiLiaoZGMX(this).GetItems(BiaoDuanGuid, DanWeiGCNo);
            Dictionary<string, PingBiao_TB_CaiLiaoZGMX> maidict = null;
            if (lstTBs != null && lstTBs.ContainsKey(DanWeiGCNo))
                maidict = lstTBs[DanWeiGCNo];
            else
                maidict = new PingBiao_TB_CaiLiaoZGMX(this).GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
            // Missing items: each tender key the bidder lacks gives one row with ErrorNum 1, an
            // empty ErrorContent, the tender name as RightContent and row id 0, since there is no
            // bidder row to point to.
            if (QingBiaoCfg.ZgclQueXiang)
            {
                foreach (KeyValuePair<string, PingBiao_ZB_CaiLiaoZGMX> kp in zaidict)
                {
                    if (!maidict.ContainsKey(kp.Key))
                    {
                        InsertError_OtherItem(ref dtError_OtherItem, BiaoDuanGuid, kp.Value.DanWeiGCNO, kp.Value.DanWeiGCName, DanWeiGuid, DanWeiName, kp.Value.Clbh, kp.Value.Mc, "", kp.Value.Mc, 1, decimal.Zero, "000", "暂估材料", "暂估材料缺项目", 0);
                    }
                }
            }

            foreach (KeyValuePair<string, PingBiao_TB_CaiLiaoZGMX> kp in maidict)
            { 
                string XH = kp.Value.Xh;
                String Clbh = kp.Value.Clbh;
                
                string rcj_id = kp.Value.RcjId;
                string Mc = kp.Value.Mc;
                string GGXH = kp.Value.Ggxh;
                string Dw = kp.Value.Dw;
                decimal Dj = kp.Value.Dj;
                string ErrorContent = "";
                string RightContent = "";
                string errortype = "";

                // Extra items: a bidder key absent from the tender is recorded with the bidder
                // name as ErrorContent and then skipped. With this switch off, the check just
                // below still skips it, so the field comparisons further down only run on keys
                // present on both sides.
                if (QingBiaoCfg.ZgclDuoXiang)
                {
                    if (!zaidict.ContainsKey(kp.Key))
                    {
                        InsertError_OtherItem(ref dtError_OtherItem, BiaoDuanGuid, kp.Value.DanWeiGCNO, kp.Value.DanWeiGCName, DanWeiGuid, DanWeiName, kp.Value.Clbh, kp.Value.Mc, kp.Value.Mc, "", 1, decimal.Zero, "000", "暂估材料", "暂估材料多项目", kp.Value.Row_ID);
                        continue;
                    }
                }
                if (!zaidict.ContainsKey(kp.Key))
                    continue;

                // Each enabled field check appends a label ending in ",<br/>" to ErrorContent, and
                // a text ending in "~" to RightContent (tender value) and errortype (bidder
                // value). Both sides go through ComFunction.FormatSpecialStr first, so only
                // differences that remain after it count.
                if (QingBiaoCfg.ZgclMcError)
                {
                    if (ComFunction.FormatSpecialStr(Mc) != ComFunction.FormatSpecialStr(zaidict[kp.Key].Mc))
                    {
                        ErrorContent += "名称错误,<br/>";
                        RightContent += "正确名称：" + zaidict[kp.Key].Mc + "~";
                        errortype += "错误名称：" + Mc + "~";
                    }
                }


                if (QingBiaoCfg.ZgclGEXHError)
                {
                    if (ComFunction.FormatSpecialStr(GGXH) != ComFunction.FormatSpecialStr(zaidict[kp.Key].Ggxh))
                    {
                        ErrorContent += "规格型号错误,<br/>";
                        RightContent += "正确规格型号：" + zaidict[kp.Key].Ggxh + "~";
                        errortype += "错误规格型号：" + GGXH + "~";
                    }
                }
                if (QingBiaoCfg.ZgclDWError)
                {
                    if (ComFunction.FormatSpecialStr(Dw) != ComFunction.FormatSpecialStr(zaidict[kp.Key].Dw))
                    {
                        ErrorContent += "单位错误,<br/>";
                        RightContent += "正确单位：" + zaidict[kp.Key].Dw + "~";
                        errortype += "错误单位：" + Dw + "~";

                    }
                }
                if (QingBiaoCfg.ZgclDJError)
                {
                    // Both prices go through FormatXiaoShuCount with 2 and back through
                    // ToDecimalNew before comparing. The comparison is therefore made on that
                    // two-place form rather than the raw values, and the row texts show the same
                    // form.
                    if (ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(Dj, 2), decimal.Zero) != ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(zaidict[kp.Key].Dj, 2), decimal.Zero))
                    {
                        ErrorContent += "单价错误,<br/>";
                        RightContent += "正确单价：" + ComFunction.FormatXiaoShuCount(ComFunction.ToDecimalNew(zaidict[kp.Key].Dj,decimal.Zero), 2) + "~";
                        errortype += "错误单价：" + ComFunction.FormatXiaoShuCount(Dj, 2) + "~";
                    }
                }
                // Removes the trailing six-character ",<br/>" so the comma count equals the number
                // of failed checks. Example: a wrong name and a wrong unit give
                // "名称错误,<br/>单位错误,<br/>", trimmed to "名称错误,<br/>单位错误" and prefixed to
                // "暂估材料名称错误,<br/>单位错误". Splitting that on ',' gives 2, which becomes ErrorNum.
                if (ErrorContent.EndsWith(",<br/>"))
                {
                    ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 6);
                }
                if (!string.IsNullOrEmpty(ErrorContent))
                {
                    ErrorContent = "暂估材料" + ErrorContent;
                }
                if (ErrorContent != "")
                {
                    // Argument order matters here: errortype (the bidder's wrong values) fills the
                    // ErrorContent column, and the combined label fills the ErrorType column.
                    InsertError_OtherItem(ref dtError_OtherItem, BiaoDuanGuid, kp.Value.DanWeiGCNO, kp.Value.DanWeiGCName, DanWeiGuid, DanWeiName, kp.Value.Clbh, kp.Value.Mc, errortype, RightContent, ErrorContent.Split(new char[]{','}).Length, decimal.Zero, "000", "暂估材料", ErrorContent, kp.Value.Row_ID);
                }
            }




            // Duplicate check: a new bidder entity runs GetItems for this unit project and bidder,
            // ignoring its return value, and GetRepeatQD is then read from that same instance.
            // Each item it yields is recorded with TiaoZhengType "100", unlike the "000" used by
            // the other rows here.
            if (QingBiaoCfg.ZgclCFError)
            {
                PingBiao_TB_CaiLiaoZGMX tbzgcl = new PingBiao_TB_CaiLiaoZGMX(this);
                tbzgcl.GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
                foreach (PingBiao_TB_CaiLiaoZGMX item in tbzgcl.GetRepeatQD())
                {
                    InsertError_OtherItem(ref dtError_OtherItem, BiaoDuanGuid, item.DanWeiGCNO, item.DanWeiGCName, item.DanWeiGuid, item.DanWeiName, item.Clbh, item.Mc, "", "", 1, decimal.Zero, "100", "暂估材料", "暂估材料重复", item.Row_ID);
                }
            }
            // Sends all rows for this unit project in one bulk copy, using the same column list as
            // BeginInsert.
            ExecDBSaveTable_SqlBulkCopy(dtError_OtherItem, tableName, 500, fieldList);
            // The bidder's dictionary is cleared after the save; the tender's cached one stays for
            // the next bidder.
            maidict.Clear();
            zaidict = null;
            maidict = null;
        }
        /// <summary>
        /// Builds one error-table row from the arguments. The value array lines up with fieldList:
        /// a new GUID as RowGuid, ISTiaoZheng fixed at "0" and an empty TiaoZhengRemark.
        /// </summary>
        public void InsertError_OtherItem(ref DataTable dtError, string BiaoDuanGuid, string DanWeiGCNo, string DanWeiGCName, string DanWeiGuid, string DanWeiName, string XH, string ItemName, string ErrorContent, string RightContent, int ErrorNum, decimal TiaoZhengTotal, string TiaoZhengType, string ErrorDescription, string ErrorType, int RowID_QingDanItem)
        {
            //备注:RightContent和ErrorContent只有最后一个'~'去掉
            if (!string.IsNullOrEmpty(RightContent) && RightContent.EndsWith("~")) RightContent = RightContent.Substring(0, RightContent.Length - 1);
            // The same trimming applies to ErrorContent, which here carries errortype texts:
            // "错误名称：B~错误单位：t~" becomes "错误名称：B~错误单位：t".
            if (!string.IsNullOrEmpty(ErrorContent) && ErrorContent.EndsWith("~")) ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 1);
            object[] objs = { Guid.NewGuid().ToString(), BiaoDuanGuid, DanWeiGCNo, DanWeiGCName, DanWeiGuid, DanWeiName, XH, ItemName, ErrorContent, RightContent, ErrorNum, TiaoZhengTotal, TiaoZhengType, "0", "", ErrorDescription, ErrorType };
            dtError.Rows.Add(objs);
        }
    }
}
