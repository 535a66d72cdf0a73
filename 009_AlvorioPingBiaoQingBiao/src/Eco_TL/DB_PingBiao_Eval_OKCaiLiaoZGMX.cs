/*
 * Compares each bidder's provisional-material entries (暂估材料) for one unit project with the zbs
 * entries under the same dictionary key, and records every difference as a row for
 * PingBiao_Eval_OtherAccordCheck. The public CheckItem overloads fill lstZBs once per section and
 * lstTBs once per bidder, both keyed by unit project number, before handing on to the base class.
 * The protected unit-project check reads from these caches and calls GetItems itself only for a
 * unit project that is not in them. Each unit-project check fills one DataTable from BeginInsert
 * through InsertError_OtherItem and bulk-saves it at the end, with the QingBiaoCfgTL flags
 * choosing which checks run.
 */
namespace Alvorio.PingBiao.QingBiao.Eco_TL {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.OracleClient;
    using Alvorio.PingBiao.QingBiao;
    using Alvorio.PingBiao.QingBiao.Entity;
    /// <summary>
    /// 暂估材料审核
    /// </summary>
    public class DB_PingBiao_Eval_OKCaiLiaoZGMX : QingBiaoBase {
        protected string tableName = "";
        protected string fieldList = "";
        /// <summary>
        /// The outer key is the unit project number; the inner key is the item key on which zbs and
        /// tbs entries are matched.
        /// </summary>
        public Dictionary<string,Dictionary<string,Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_CaiLiaoZGMX>> lstZBs = null;  //单位工程编号
        /// <summary>
        /// Replaced on every per-bidder CheckItem call, so it only ever holds the entries of the
        /// bidder being checked.
        /// </summary>
        public Dictionary<string,Dictionary<string,Alvorio.PingBiao.QingBiao.Entity.PingBiao_TB_CaiLiaoZGMX>> lstTBs = null; 
        public DB_PingBiao_Eval_OKCaiLiaoZGMX() {
            this.tableName = "PingBiao_Eval_OtherAccordCheck";
            // These 17 names are in the same order as the values InsertError_OtherItem puts into
            // each row, and the same list goes to BeginInsert and to the bulk save, so a column
            // change must be made in all three places together.
            this.fieldList = "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,XH,ItemName,ErrorContent,RightContent,ErrorNum,TiaoZhengTotal,TiaoZhengType,ISTiaoZheng,TiaoZhengRemark,ErrorDescription,ErrorType";
        }

        public override void CheckItem(string BiaoDuanGuid) {
            // Loading the whole section here lets each unit project be taken from lstZBs instead
            // of being fetched one by one.
            lstZBs = new Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_CaiLiaoZGMX(this).GetItems(BiaoDuanGuid);
            base.CheckItem(BiaoDuanGuid);
        }

        public override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName) {
            // An lstZBs that is already loaded is kept, so only the bidder's own tbs entries are
            // fetched again on each call.
            if (lstZBs == null) lstZBs = new Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_CaiLiaoZGMX(this).GetItems(BiaoDuanGuid);
            lstTBs = new Alvorio.PingBiao.QingBiao.Entity.PingBiao_TB_CaiLiaoZGMX(this).GetItems(BiaoDuanGuid, DanWeiGuid);
            base.CheckItem(BiaoDuanGuid,DanWeiGuid, DanWeiName);
        }


        Dictionary<string, Dictionary<string, Dictionary<string, Alvorio.PingBiao.QingBiao.Entity.PingBiao_TB_CaiLiaoZGMX>>> tblsts = null;
        Dictionary<string, Dictionary<string, Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_CaiLiaoZGMX>> zblsts = null;
      
        /// <summary>
        /// Filled by StartCheck or by the first unit-project check and then kept, so later unit
        /// projects do not reload it.
        /// </summary>
        Dictionary<string, Dictionary<string, System.Collections.Hashtable>> ResourcePriceInfo = null;
        /// <summary>
        /// Reads the inherited BiaoDuanGuid member rather than a parameter, so that member must be
        /// set before this is called.
        /// </summary>
        public void StartCheck() {
            DataView GCInfo = GetAllCanYuChuBuPSDanWei(BiaoDuanGuid);
            DataView GUInfo = SelectDWGC(BiaoDuanGuid,"ZB001");
            ResourcePriceInfo = Load_ResourceCaiLiaoPrice(BiaoDuanGuid);
            tblsts = new Alvorio.PingBiao.QingBiao.Entity.PingBiao_TB_CaiLiaoZGMX(this).GetItems(BiaoDuanGuid);
            zblsts = new Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_CaiLiaoZGMX(this).GetItems(BiaoDuanGuid);
        }

        /// <summary>
        /// 单位工程检查
        /// </summary>
        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName) {
            if (ResourcePriceInfo == null)
            {
                ResourcePriceInfo = Load_ResourceCaiLiaoPrice(BiaoDuanGuid);
            }
            // Every error row for this unit project collects in this one table, which is written
            // only at the end; a throw partway through therefore saves nothing for the unit
            // project.
            DataTable dt = this.BeginInsert(tableName, fieldList);

            Dictionary<string, Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_CaiLiaoZGMX> zbs = null;
            // Falls back to fetching this unit project's entries when the cache was never filled
            // or lacks this unit project number.
            if (lstZBs != null && lstZBs.ContainsKey(DanWeiGCNo))
                zbs = lstZBs[DanWeiGCNo];
            else 
                zbs = new Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_CaiLiaoZGMX(this).GetItems(BiaoDuanGuid, DanWeiGCNo);

            Dictionary<string, Alvorio.PingBiao.QingBiao.Entity.PingBiao_TB_CaiLiaoZGMX> tbs = null;
            if (lstTBs != null && lstTBs.ContainsKey(DanWeiGCNo))
                tbs = lstTBs[DanWeiGCNo];
            else
                tbs = new Alvorio.PingBiao.QingBiao.Entity.PingBiao_TB_CaiLiaoZGMX(this).GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
            ///缺项-标底有，标书木有
            if (QingBiaoCfgTL.ZgclQueXiang) {
                // A zbs key with no tbs entry gives a "缺项目" row that carries the zbs name as the
                // right content, ErrorNum 1, no adjustment and row id 0.
                foreach(KeyValuePair<string, Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_CaiLiaoZGMX> p in zbs) {
                    if (!tbs.ContainsKey(p.Key)) {
                        InsertError_OtherItem(ref dt, BiaoDuanGuid, p.Value.DanWeiGCNO, p.Value.DanWeiGCName, DanWeiGuid, DanWeiName, p.Value.Clbh, p.Value.Mc, "", p.Value.Mc, 1, 0, "000", "暂估材料", "缺项目", 0);//错误描述类型
                    }
                }
            }

            // Each matched entry yields at most one row, which sums up every field that differs.
            foreach (KeyValuePair<string,Alvorio.PingBiao.QingBiao.Entity.PingBiao_TB_CaiLiaoZGMX> p in tbs) {
                string tb_hm = p.Value.Xh;
                string clbh = p.Value.Clbh;
                string rcjid = p.Value.RcjId;
                string mc = p.Value.Mc;
                string ggxh = p.Value.Ggxh;
                string dw = p.Value.Dw;
                decimal dj = p.Value.Dj;
                // The three accumulators start empty for each entry. Each failed field check
                // appends to all three, with rightcontent and errcontent parts joined by "~".
                string errType = "";
                string rightcontent = "";
                string errcontent = "";
                //多项多余标底
                if (QingBiaoCfgTL.ZgclDuoXiang) {
                    // An extra bid entry gets its own row, and the loop then skips to the next
                    // entry. With this flag off an unmatched key is skipped before the checks
                    // below, which index zbs[p.Key] directly.
                    if (!zbs.ContainsKey(p.Key)) {
                        InsertError_OtherItem(ref dt, BiaoDuanGuid, p.Value.DanWeiGCNO, p.Value.DanWeiGCName, DanWeiGuid, DanWeiName, p.Value.Clbh, p.Value.Mc, "", "", 1, 0, "000", "暂估材料", "多项目", p.Value.Row_ID);//错误描述类型
                        continue;
                    }
                }
                if (!zbs.ContainsKey(p.Key)) continue;
                ///名称错
                if(QingBiaoCfgTL.ZgclMcError){
                    // Both names pass through FormatSpecialStr before comparing, so any difference
                    // that function removes is not reported.
                    if (ComFunction.FormatSpecialStr(mc) != ComFunction.FormatSpecialStr(zbs[p.Key].Mc)) {
                        errType += "名称,<br/>";
                        rightcontent += "正确措施项目名称：" + zbs[p.Key].Mc + "~";
                        errcontent += "错误措施项目名称：" + mc + "~";
                    }
                }
                ///规格型号错
                if (QingBiaoCfgTL.ZgclGEXHError) {
                    if (ComFunction.FormatSpecialStr(ggxh) != ComFunction.FormatSpecialStr(zbs[p.Key].Ggxh)) {
                        errType += "规格型号,<br/>";
                        rightcontent += "正确规格型号：" + zbs[p.Key].Ggxh + "~";
                        errcontent += "错误规格型号：" + ggxh + "~";
                    }
                }
                ///单位错
                if (QingBiaoCfgTL.ZgclDWError) {
                    if (ComFunction.FormatSpecialStr(dw) != ComFunction.FormatSpecialStr(zbs[p.Key].Dw)) {
                        errType += "单位,<br/>";
                        rightcontent += "正确单位：" + zbs[p.Key].Dw + "~";
                        errcontent += "错误单位：" + dw + "~";
                    }
                }
                ///单价错
                if (QingBiaoCfgTL.ZgclDJError) {
                    // Both prices go through FormatXiaoShuCount with 2 and back through
                    // ToDecimalNew, falling back to zero, so only the formatted values are
                    // compared.
                    if (ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(dj, 2), decimal.Zero) != ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(zbs[p.Key].Dj, 2), decimal.Zero)) {
                        errType += "单价,<br/>";
                        rightcontent += "正确单价：" + ComFunction.FormatXiaoShuCount(ComFunction.ToDecimalNew(zbs[p.Key].Dj, decimal.Zero), 2) + "~";
                        errcontent += "错误单价：" + ComFunction.FormatXiaoShuCount(dj, 2) + "~";
                    }
                }
                // Removing the last ",<br/>" (6 characters) makes the comma count come out right
                // below. For example, "名称,<br/>单价,<br/>" becomes "名称,<br/>单价", which splits on ','
                // into 2 parts.
                if (errType.EndsWith(",<br/>")) {
                    errType = errType.Substring(0, errType.Length - 6);
                }
                if(errType != "") {
                    // The ErrorNum passed here is the number of mismatched fields, taken from the
                    // split shown above.
                    InsertError_OtherItem(ref dt, BiaoDuanGuid, p.Value.DanWeiGCNO, p.Value.DanWeiGCName, DanWeiGuid, DanWeiName, p.Value.Clbh, p.Value.Mc, errcontent, rightcontent, errType.Split(',').Length, 0, "000", "暂估材料", errType, p.Value.Row_ID);//错误描述类型
                }
            }
            ///重复清单检查
            if (QingBiaoCfgTL.ZgclCFError) {
                // GetRepeatQD takes no arguments and works from what GetItems loaded into this
                // same instance, so the two calls must stay together and in this order; GetItems'
                // return value is not needed.
                Alvorio.PingBiao.QingBiao.Entity.PingBiao_TB_CaiLiaoZGMX tbsLJGC = new Alvorio.PingBiao.QingBiao.Entity.PingBiao_TB_CaiLiaoZGMX(this);
                tbsLJGC.GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
                List<Alvorio.PingBiao.QingBiao.Entity.PingBiao_TB_CaiLiaoZGMX> repeats = tbsLJGC.GetRepeatQD();
                foreach (Alvorio.PingBiao.QingBiao.Entity.PingBiao_TB_CaiLiaoZGMX r in repeats) {
                    // Duplicate rows take the bidder and unit project from the duplicate entry
                    // itself, with adjustment type "100" and error type "22".
                    InsertError_OtherItem(ref dt, BiaoDuanGuid, r.DanWeiGCNO, r.DanWeiGCName, r.DanWeiGuid, r.DanWeiName, r.Clbh, r.Mc, "", "", 1, 0, "100", "暂估材料", "22", r.Row_ID);//清单重复22
                }
            }
            ExecDBSaveTable_SqlBulkCopy(dt, tableName, 500, fieldList);
        }
        public void InsertError_OtherItem(ref DataTable dtError, string BiaoDuanGuid, string DanWeiGCNo, string DanWeiGCName, string DanWeiGuid, string DanWeiName, string XH, string ItemName, string ErrorContent, string RightContent, int ErrorNum, decimal TiaoZhengTotal, string TiaoZhengType, string ErrorDescription, string ErrorType,int RowID_QingDanItem) {
            // Only one trailing "~" is dropped, so "正确单位：m~正确单价：1.00~" becomes "正确单位：m~正确单价：1.00"
            // and keeps the inner separator.
            if (!string.IsNullOrEmpty(RightContent) && RightContent.EndsWith("~")) RightContent = RightContent.Substring(0,RightContent.Length-1);
            if (!string.IsNullOrEmpty(ErrorContent) && ErrorContent.EndsWith("~")) ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 1);
            // A fresh Guid keys each row, ISTiaoZheng is always "0" and TiaoZhengRemark is empty.
            object[] o = new object[] { System.Guid.NewGuid().ToString(),
                BiaoDuanGuid,
                DanWeiGCNo,
                DanWeiGCName,
                DanWeiGuid,
                DanWeiName,
                XH,
                ItemName,
                ErrorContent,
                RightContent,
                ErrorNum,
                TiaoZhengTotal,
                TiaoZhengType,
                "0", //ISTiaoZheng
                "",
                ErrorDescription,
                ErrorType
            };
            dtError.Rows.Add(o);
        }
    }
}
