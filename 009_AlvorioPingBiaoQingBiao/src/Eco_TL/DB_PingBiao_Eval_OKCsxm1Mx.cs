/*
 * Checks a bidder's measure items (措施项目一) for one unit project against the zbs measure items with
 * the same key, and writes the findings to PingBiao_Eval_MeasureAccordCheck. The unit-project
 * check loads both dictionaries itself through GetItems. Depending on the QingBiaoCfgTL flags, it
 * then records zbs items the bidder lacks, name mismatches and duplicate entries, each through
 * InsertError_Csxm1Item into one DataTable that is bulk-saved at the end. For a lacking item,
 * GetTiaoZhengJE looks up the amount stored as TiaoZhengTotal, and the two reset methods delete
 * this table's rows for the section.
 */
namespace Alvorio.PingBiao.QingBiao.Eco_TL {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.OracleClient;
    using Alvorio.PingBiao.QingBiao;
    using Alvorio.PingBiao.QingBiao.Entity;
    /// <summary>
    /// 措施项目一审核
    /// </summary>
    public class DB_PingBiao_Eval_OKCsxm1Mx : QingBiaoBase {
        protected string tableName = "";
        protected string fieldList = "";
        public Dictionary<string,Dictionary<string,PingBiao_ZB_MeasureItem_Main>> lstZBs = null;  //单位工程编号
        /// <summary>
        /// Replaced on every per-bidder CheckItem call with that bidder's entries, keyed by unit
        /// project number.
        /// </summary>
        public Dictionary<string, Dictionary<string, Alvorio.PingBiao.QingBiao.Entity.PingBiao_TB_Csxm1Mx>> lstTBs = null; 
        public DB_PingBiao_Eval_OKCsxm1Mx() {
            this.tableName = "PingBiao_Eval_MeasureAccordCheck";
            // These 18 names follow the order of InsertError_Csxm1Item's value array. In this
            // table ISTiaoZheng comes before TiaoZhengType and RowID_QingDanItem is stored, unlike
            // the other accord-check table.
            this.fieldList = "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,XH,MeasureItemName,ErrorContent,RightContent,ErrorNum,TiaoZhengTotal,ISTiaoZheng,TiaoZhengType,TiaoZhengRemark,ErrorDescription,ErrorType,RowID_QingDanItem";
        }

        public override void CheckItem(string BiaoDuanGuid) {
            lstZBs = new PingBiao_ZB_MeasureItem_Main(this).GetItems(BiaoDuanGuid);
            base.CheckItem(BiaoDuanGuid);
        }

        public override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName) {
            // An lstZBs that is already loaded is reused across bidders; lstTBs is always fetched
            // again for the given bidder.
            if (lstZBs == null) lstZBs = new PingBiao_ZB_MeasureItem_Main(this).GetItems(BiaoDuanGuid);
            lstTBs = new Alvorio.PingBiao.QingBiao.Entity.PingBiao_TB_Csxm1Mx(this).GetItems(BiaoDuanGuid, DanWeiGuid);
            base.CheckItem(BiaoDuanGuid, DanWeiGuid, DanWeiName);
        }

        /// <summary>
        /// 单位工程检查
        /// </summary>
        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName) {
            DataTable dt = this.BeginInsert(tableName, fieldList);

            Dictionary<string, PingBiao_ZB_MeasureItem_Main> zbs = new PingBiao_ZB_MeasureItem_Main(this).GetItems(BiaoDuanGuid, DanWeiGCNo);
            Dictionary<string, Entity.PingBiao_TB_Csxm1Mx> tbs = new Alvorio.PingBiao.QingBiao.Entity.PingBiao_TB_Csxm1Mx(this).GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
            ///缺项-标底有，标书木有
            if (QingBiaoCfgTL.QueCsxm1) {
                foreach(KeyValuePair<string,PingBiao_ZB_MeasureItem_Main> p in zbs) {
                    if (!tbs.ContainsKey(p.Key)) {
                        // A lacking item is written with adjustment type "801" and error type "8",
                        // and its TiaoZhengTotal is whatever GetTiaoZhengJE returns for "801".
                        InsertError_Csxm1Item(ref dt, BiaoDuanGuid, p.Value.DanWeiGcNO, p.Value.DanWeiGCName, DanWeiGuid, DanWeiName, p.Value.Xh, p.Value.Mc,"", p.Value.Mc, 1, GetTiaoZhengJE(p.Value.Xh, DanWeiGCNo, DanWeiGuid, "801", "8"), "801", "措施项目一", "8", 0);//错误描述类型
                    }
                }
            }
            if (QingBiaoCfgTL.Csxm1MCError) {
                // There is no extra-item row in this check: a tbs key absent from zbs is skipped,
                // and with the flag off no tbs entry is compared at all.
                foreach(KeyValuePair<string,Alvorio.PingBiao.QingBiao.Entity.PingBiao_TB_Csxm1Mx> p in tbs) {
                    if (!zbs.ContainsKey(p.Key)) {
                        continue;
                    }

                    string tb_hm = p.Value.Xh;
                    string mc = p.Value.Mc;
                    string errType = "";
                    string rightcontent = "";
                    string errcontent = "";
                    if (ComFunction.FormatSpecialStr(mc) != ComFunction.FormatSpecialStr(zbs[p.Key].Mc)) {
                        // The code "1," marks a name mismatch, and GetErrorType turns it into the
                        // stored type and count.
                        errType += "1,";
                        rightcontent += "正确措施项目名称：" + zbs[p.Key].Mc + "~";
                        errcontent += "错误措施项目名称：" + mc + "~";
                    }
                    if (errType != "") {
                        {
                            // GetErrorType's result must have at least two "~"-separated parts,
                            // with an integer second part for ErrorNum and the type first;
                            // otherwise the indexing or Convert.ToInt32 throws.
                            InsertError_Csxm1Item(ref dt, BiaoDuanGuid, p.Value.DANWEIGCNO, p.Value.DanWeiGCName, DanWeiGuid, DanWeiName, tb_hm, mc, errcontent, rightcontent, Convert.ToInt32(ComFunction.GetErrorType(errType).Split('~')[1]), 0, "100", "措施项目一", ComFunction.GetErrorType(errType).Split('~')[0], p.Value.Row_ID);//错误描述类型
                        }
                    }
                
                }
            }
            ///重复清单检查
            if (QingBiaoCfgTL.Csxm1CFError) {
                Alvorio.PingBiao.QingBiao.Entity.PingBiao_TB_Csxm1Mx tbsLJGC = new Alvorio.PingBiao.QingBiao.Entity.PingBiao_TB_Csxm1Mx(this);
                // GetRepeatQD takes no arguments and reads what GetItems loaded into this same
                // instance, so GetItems has to run first.
                tbsLJGC.GetItems(BiaoDuanGuid, DanWeiGCNo,DanWeiGuid);
                List<Alvorio.PingBiao.QingBiao.Entity.PingBiao_TB_Csxm1Mx> repeats = tbsLJGC.GetRepeatQD();
                foreach (Alvorio.PingBiao.QingBiao.Entity.PingBiao_TB_Csxm1Mx r in repeats) {
                    // Duplicates are written with adjustment type "100" and error type "19", using
                    // the bidder and unit project taken from each duplicate entry.
                    InsertError_Csxm1Item(ref dt, BiaoDuanGuid, r.DANWEIGCNO, r.DanWeiGCName, r.DanWeiGuid, r.DanWeiName, r.Xh, r.Mc, "","",1, 0, "100", "措施项目一", "19", r.Row_ID);//清单重复19
                }
            }
            ExecDBSaveTable_SqlBulkCopy(dt, tableName, 500, fieldList);
        }
        /// <summary>
        /// Only types "801" and "901" query an amount; every other type, known or not, gives 0.
        /// BiaoDuanGuid here is the inherited member, so it must already be set on the instance.
        /// </summary>
        protected virtual decimal GetTiaoZhengJE(string XH, string DanWeiGCNo, string DanWeiGuid, string TiaoZhengType, string ErrorType) {
            decimal je = 0;
            if (TiaoZhengType == "801") {
                    List<pars> lst = new List<pars>();
                    lst.Add(new pars() { name = "xh", value = XH });
                    lst.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
                    lst.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });
                    // No DanWeiGuid is passed for "801", unlike "901", so the query takes the max
                    // je over every row for this xh in the section and unit project. An empty
                    // result keeps 0.
                    string tmpje = ExecuteToString("select max(je) from PingBiao_TB_Csxm1Mx where", "", lst);
                    if (tmpje != "") {
                        je = ComFunction.ToDecimalNew(tmpje, 0);
                    }
                return je;
            } else if (TiaoZhengType == "802") {
                return 0;
            } else if (TiaoZhengType == "803") {
                return 0;
            }else if (TiaoZhengType == "901") {
                List<pars> lst = new List<pars>();
                lst.Add(new pars() { name = "xh", value = XH });
                lst.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
                lst.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });
                lst.Add(new pars() { name = "DanWeiGuid", value = DanWeiGuid });
                // For "901" the bidder's own je is returned negated; a result of "1200" gives
                // -1200.
                string tmpje = ExecuteToString("select je from PingBiao_TB_Csxm1Mx where", "", lst);
                if (tmpje != "") {
                    je = ComFunction.ToDecimalNew(tmpje, 0);
                }
                return -je;
            } else if (TiaoZhengType == "902") {
                return 0;
            } else if (TiaoZhengType == "100") {
                return 0;
            }
            else return 0;
        }
        protected void InsertError_Csxm1Item(ref DataTable dtError, string BiaoDuanGuid, string DanWeiGCNo, string DanWeiGCName, string DanWeiGuid, string DanWeiName, string XH, string MeasureItemName, string ErrorContent, string RightContent, int ErrorNum, Decimal TiaoZhengTotal, string TiaoZhengType, string ErrorDescription, string ErrorType,int RowID_QingDanItem) {
            // Only one trailing "~" is removed, so inner "~" separators between parts stay in the
            // stored text.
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
                MeasureItemName,
                ErrorContent,
                RightContent,
                ErrorNum,
                TiaoZhengTotal,
                "0", //ISTiaoZheng
                TiaoZhengType,
                "",
                ErrorDescription,
                ErrorType,
                RowID_QingDanItem
            };
            dtError.Rows.Add(o);
        }

        /// <summary>
        /// The checks only add rows, so this delete is what clears a section's earlier measure
        /// results. It reads the inherited BiaoDuanGuid, which must be set beforehand.
        /// </summary>
        public void PingBiao_MeasureItemAccordCheck_Reset() {
            List<pars> lst = new List<pars>();
            lst.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            this.ExecuteNonQuery("delete from PingBiao_Eval_MeasureAccordCheck where ", "", lst);
        }

        /// <summary>
        /// Runs the same delete as PingBiao_MeasureItemAccordCheck_Reset through the base class's
        /// reset hook.
        /// </summary>
        public override void QingBiao_Reset() {
            List<pars> lst = new List<pars>();
            lst.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            this.ExecuteNonQuery("delete from PingBiao_Eval_MeasureAccordCheck where ", "", lst);
        }
    }
}
