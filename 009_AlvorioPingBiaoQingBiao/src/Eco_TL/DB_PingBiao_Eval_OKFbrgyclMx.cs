/*
 * Compares a bidder's owner-supplied material entries (甲供材料) for one unit project with the zbs
 * entries under the same key, and writes each difference as a row for
 * PingBiao_Eval_OtherAccordCheck. The unit-project check loads both dictionaries itself through
 * GetItems, then reports zbs entries the bidder lacks and bidder entries with no zbs match. For
 * matched entries it reports name, specification, unit and price mismatches, and it also reports
 * duplicates. All rows collect in one DataTable through InsertError_OtherItem and are bulk-saved
 * once at the end.
 */
namespace Alvorio.PingBiao.QingBiao.Eco_TL {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.OracleClient;
    using Alvorio.PingBiao.QingBiao;
    using Alvorio.PingBiao.QingBiao.Entity;
    /// <summary>
    /// 甲供材料审核
    /// </summary>
    public class DB_PingBiao_Eval_OKFbrgyclMx : QingBiaoBase {
        protected string tableName = "";
        protected string fieldList = "";
        public Dictionary<string,Dictionary<string,Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_JiaGongCL>> lstZBs = null;  //单位工程编号
        /// <summary>
        /// Replaced on every per-bidder CheckItem call; outer key is the unit project number.
        /// </summary>
        public Dictionary<string, Dictionary<string, Alvorio.PingBiao.QingBiao.Entity.PingBiao_TB_FbrgyclMx>> lstTBs = null; 
        public DB_PingBiao_Eval_OKFbrgyclMx() {
            this.tableName = "PingBiao_Eval_OtherAccordCheck";
            // These 17 names follow the order of InsertError_OtherItem's value array and are
            // shared with BeginInsert and the bulk save, so they must change together.
            this.fieldList = "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,XH,ItemName,ErrorContent,RightContent,ErrorNum,TiaoZhengTotal,TiaoZhengType,ISTiaoZheng,TiaoZhengRemark,ErrorDescription,ErrorType";
        }

        public override void CheckItem(string BiaoDuanGuid) {
            lstZBs = new Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_JiaGongCL(this).GetItems(BiaoDuanGuid);
            base.CheckItem(BiaoDuanGuid);
        }

        public override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName) {
            // An lstZBs that is already loaded is reused; lstTBs is fetched again for each bidder.
            if (lstZBs == null) lstZBs = new Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_JiaGongCL(this).GetItems(BiaoDuanGuid);
            lstTBs = new Alvorio.PingBiao.QingBiao.Entity.PingBiao_TB_FbrgyclMx(this).GetItems(BiaoDuanGuid, DanWeiGuid);
            base.CheckItem(BiaoDuanGuid,DanWeiGuid, DanWeiName);
        }

        /// <summary>
        /// 单位工程检查
        /// </summary>
        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName) {
            DataTable dt = this.BeginInsert(tableName, fieldList);

            Dictionary<string, Entity.PingBiao_TB_FbrgyclMx> tbs = new Alvorio.PingBiao.QingBiao.Entity.PingBiao_TB_FbrgyclMx(this).GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
            Dictionary<string, Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_JiaGongCL> zbs = new Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_JiaGongCL(this).GetItems(BiaoDuanGuid, DanWeiGCNo);
            ///缺项-标底有，标书木有
            if (QingBiaoCfgTL.JgclQueXiang) {
                foreach (KeyValuePair<string, Alvorio.PingBiao.QingBiao.Entity.PingBiao_ZB_JiaGongCL> p in zbs) {
                    if (!tbs.ContainsKey(p.Key)) {
                        // A zbs key with no tbs entry gives a "缺项目" row carrying the zbs name as
                        // the right content, ErrorNum 1 and row id 0.
                        InsertError_OtherItem(ref dt, BiaoDuanGuid, p.Value.DanWeiGCNO, p.Value.DanWeiGCName, DanWeiGuid, DanWeiName, p.Value.Clbh, p.Value.Mc, "", p.Value.Mc, 1, 0, "000", "甲供材料", "缺项目", 0);//错误描述类型
                    }
                }
            }
           
            // These working values are declared once outside the loop, so each is reassigned at
            // the top of every iteration before use.
            string xh = "";
            string clbh = "";
            string rcjid = "";
            string mc = "";
            string ggxh = "";
            string dw = "";
            decimal dj = 0;
            string errType = "";
            string rightcontent = "";
            string errcontent = "";
            foreach (KeyValuePair<string, Alvorio.PingBiao.QingBiao.Entity.PingBiao_TB_FbrgyclMx> p in tbs) {
                xh = p.Value.Xh;
                clbh = p.Value.Clbh;
                rcjid = p.Value.RcjId;
                mc = p.Value.Mc;
                ggxh = p.Value.Ggxh;
                dw = p.Value.Dw;
                // Dj goes through ToDecimalNew with fallback 0, so a value it cannot convert is
                // compared as zero.
                dj = ComFunction.ToDecimalNew(p.Value.Dj,0);
                errType = "";
                rightcontent = "";
                errcontent = "";
                //多项多余标底
                if (QingBiaoCfgTL.JgclDuoXiang) {
                    if (!zbs.ContainsKey(p.Key)) {
                        // Unlike the provisional-material check, an extra entry stores its own
                        // name as the error content. The continue skips the field checks that
                        // index zbs[p.Key].
                        InsertError_OtherItem(ref dt, BiaoDuanGuid, p.Value.DanWeiGCNO, p.Value.DanWeiGCName, DanWeiGuid, DanWeiName, clbh, mc, p.Value.Mc, "", 1, 0, "000", "甲供材料", "多项目", p.Value.Row_ID);//错误描述类型
                        continue;
                    }
                }
                // With JgclDuoXiang off, an unmatched entry is dropped here, so the zbs[p.Key]
                // lookups below never miss.
                if (!zbs.ContainsKey(p.Key)) continue;
                ///名称错
                if (QingBiaoCfgTL.JgclMcError) {
                    // Names, specifications and units are compared only after FormatSpecialStr, so
                    // any difference that function removes is not reported.
                    if (ComFunction.FormatSpecialStr(mc) != ComFunction.FormatSpecialStr(zbs[p.Key].Mc)) {
                        errType += "名称,\r\n";
                        rightcontent += "正确名称：" + zbs[p.Key].Mc + "~";
                        errcontent += "错误名称：" + mc + "~";
                    }
                }
                ///规格型号错
                if (QingBiaoCfgTL.JgclGGXHError) {
                    if (ComFunction.FormatSpecialStr(ggxh) != ComFunction.FormatSpecialStr(zbs[p.Key].Ggxh)) {
                        errType += "规格型号,\r\n";
                        rightcontent += "正确规格型号：" + zbs[p.Key].Ggxh + "~";
                        errcontent += "错误规格型号：" + ggxh + "~";
                    }
                }
                ///单位错
                if (QingBiaoCfgTL.JgclDWError) {
                    if (ComFunction.FormatSpecialStr(dw) != ComFunction.FormatSpecialStr(zbs[p.Key].Dw)) {
                        errType += "单位,\r\n";
                        rightcontent += "正确单位：" + zbs[p.Key].Dw + "~";
                        errcontent += "错误单位：" + dw + "~";
                    }
                }
                ///单价错
                if (QingBiaoCfgTL.JgclDJError) {
                    // Both prices go through FormatXiaoShuCount with 2 and back to decimal before
                    // comparing, so only the formatted values must match.
                    if (ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(dj, 2),0) != ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(zbs[p.Key].Dj, 2),0)) {
                        errType += "单价,\r\n";
                        rightcontent += "正确单价：" + ComFunction.FormatXiaoShuCount(ComFunction.ToDecimalNew(zbs[p.Key].Dj, 0), 2) + "~";
                        errcontent += "错误单价：" + ComFunction.FormatXiaoShuCount(dj, 2) + "~";
                    }
                }
                // Dropping the final ",\r\n" (3 characters) makes the comma split count the
                // mismatched fields: "名称,\r\n单位" splits into 2 parts, giving ErrorNum 2.
                if (errType.EndsWith(",\r\n")) {
                    errType = errType.Substring(0, errType.Length - 3);
                }
                if (errType != "") {
                    InsertError_OtherItem(ref dt, BiaoDuanGuid, p.Value.DanWeiGCNO, p.Value.DanWeiGCName, DanWeiGuid, DanWeiName, clbh, mc, errcontent, rightcontent, errType.Split(',').Length, 0, "000", "甲供材料", errType, p.Value.Row_ID);//错误描述类型
                }
            }
            ///重复清单检查
            if (QingBiaoCfgTL.JgclCFError) {
                Alvorio.PingBiao.QingBiao.Entity.PingBiao_TB_FbrgyclMx tbsLJGC = new Alvorio.PingBiao.QingBiao.Entity.PingBiao_TB_FbrgyclMx(this);
                // GetRepeatQD reads what GetItems loaded into this same instance, so the GetItems
                // call must come first.
                tbsLJGC.GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
                List<Alvorio.PingBiao.QingBiao.Entity.PingBiao_TB_FbrgyclMx> repeats = tbsLJGC.GetRepeatQD();
                foreach (Alvorio.PingBiao.QingBiao.Entity.PingBiao_TB_FbrgyclMx r in repeats) {
                    // Duplicates are written with adjustment type "100" and error type "25", using
                    // the bidder and unit project taken from each duplicate entry.
                    InsertError_OtherItem(ref dt, BiaoDuanGuid, r.DanWeiGCNO, r.DanWeiGCName, r.DanWeiGuid, r.DanWeiName, r.Clbh, r.Mc, "", "", 1, 0, "100", "甲供材料", "25", r.Row_ID);//清单重复25
                }
            }
            ExecDBSaveTable_SqlBulkCopy(dt, tableName, 500, fieldList);
        }
        public void InsertError_OtherItem(ref DataTable dtError, string BiaoDuanGuid, string DanWeiGCNo, string DanWeiGCName, string DanWeiGuid, string DanWeiName, string XH, string ItemName, string ErrorContent, string RightContent, int ErrorNum, decimal TiaoZhengTotal, string TiaoZhengType, string ErrorDescription, string ErrorType,int RowID_QingDanItem) {
            // One trailing "~" is trimmed from each content string; the inner separators stay.
            if (!string.IsNullOrEmpty(RightContent) && RightContent.EndsWith("~")) RightContent = RightContent.Substring(0, RightContent.Length - 1);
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
