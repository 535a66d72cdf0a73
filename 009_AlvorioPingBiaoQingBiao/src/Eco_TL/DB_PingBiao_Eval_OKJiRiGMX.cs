/*
 * Compares a bidder's day-work list against the tender's day-work list for one unit project and
 * stores each difference as an error row. Items are matched by dictionary key: tender keys the
 * bidder lacks become missing-item rows, bidder keys the tender lacks become extra-item rows, and
 * matched keys are checked for name and quantity. The public CheckItem overloads fill lstZBs and
 * lstTBs before calling the base class. The protected five-argument override loads its own lists
 * by unit project number, gathers error rows in a DataTable from BeginInsert, and saves them all
 * at once at the end. Flags on QingBiaoCfgTL switch each kind of check on or off.
 */
using System;
using System.Data;
using System.Web;
using System.Collections.Generic;

using Alvorio.PingBiao.QingBiao.Entity;

namespace Alvorio.PingBiao.QingBiao.Eco_TL
{
    public class DB_PingBiao_Eval_OKJiRiGMX : QingBiaoBase
    {
        /// <summary>
        /// Both are set by the constructor. The column order in fieldList must match the value
        /// order that InsertError_OtherItem puts into each row.
        /// </summary>
        protected string tableName = "";
        protected string fieldList = "";

        /// <summary>
        /// 多标段原始数据
        /// </summary>
        public Dictionary<string, Dictionary<string, PingBiao_ZB_JiRiGMX>> lstZBs = null;
        /// <summary>
        /// The three-argument CheckItem replaces this on every call, so it holds only the most
        /// recently checked bidder.
        /// </summary>
        public Dictionary<string, Dictionary<string, PingBiao_TB_JiRiGMX>> lstTBs = null;
 

        /// <summary>
        /// The target table and column list are the same as in DB_PingBiao_Eval_OKOtherItem. Rows
        /// from both checks go into one table and are told apart by ErrorDescription ("计日工" here).
        /// </summary>
        public DB_PingBiao_Eval_OKJiRiGMX()
        {
            tableName = "PingBiao_Eval_OtherAccordCheck";
            fieldList = "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,XH,ItemName,ErrorContent,RightContent,ErrorNum,TiaoZhengTotal,TiaoZhengType,ISTiaoZheng,TiaoZhengRemark,ErrorDescription,ErrorType";
        }

        //对标段全依据性检查（不是对投标人）
        public override void CheckItem(string BiaoDuanGuid)
        {
            //准备初始数据
            lstZBs = new PingBiao_ZB_JiRiGMX(this).GetItems(BiaoDuanGuid);
            // lstZBs is filled before the base call, so code that runs from the base class already
            // has the section's tender data.
            base.CheckItem(BiaoDuanGuid);
        }

        /// <summary>
        /// The tender data is loaded only if lstZBs is still null, so one load is reused for every
        /// bidder in the section. The bidder data is reloaded on each call.
        /// </summary>
        public override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            //准备初始数据
            if (lstZBs == null) lstZBs = new PingBiao_ZB_JiRiGMX(this).GetItems(BiaoDuanGuid);
            lstTBs = new PingBiao_TB_JiRiGMX(this).GetItems(BiaoDuanGuid, DanWeiGuid);
            base.CheckItem(BiaoDuanGuid, DanWeiGuid, DanWeiName);
        }

 
        /// <summary>
        /// Each run builds, fills and saves its own error table, so no rows carry over from one
        /// unit project or bidder to the next.
        /// </summary>
        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            DataTable dtError = BeginInsert(tableName, fieldList);

            // Both lists are narrowed to the unit project number, and the bidder list also to the
            // bidder. The checks below use these lists, not the class-level dictionaries.
            Dictionary<string, PingBiao_TB_JiRiGMX> lstTBJiRiGMX = new PingBiao_TB_JiRiGMX(this).GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
            Dictionary<string, PingBiao_ZB_JiRiGMX> lstZBJiRiGMX = new PingBiao_ZB_JiRiGMX(this).GetItems(BiaoDuanGuid, DanWeiGCNo);

            //===============================================================================

            List<pars> parsTB = new List<pars>();
            parsTB.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            parsTB.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });

            DataView dvTB = this.ExecuteDataView("select * from PingBiao_ZB_JiRiGMX where ", " order by xh", parsTB);


            //缺项目,重复项目，多余项目
            if (QingBiaoCfgTL.JrgQueXiang)
            {
                //投标人漏报项目名称
                foreach (var item in lstZBJiRiGMX)
                {
                    // A missing item is stored with an empty ErrorContent, the tender name as
                    // RightContent, an ErrorNum of 1, an adjustment of 0 and a row ID of 0.
                    if (!lstTBJiRiGMX.ContainsKey(item.Key))
                    {
                        InsertError_OtherItem(ref dtError, BiaoDuanGuid, item.Value.DanWeiGCNO, item.Value.DanWeiGCName, DanWeiGuid, DanWeiName,
                            item.Value.Xh, item.Value.Mc, "", item.Value.Mc, 1, 0m,
                            "100", "计日工", "缺项目", 0);
                    }
                }
            }

            //正常情况下，投标人报的数据和数字清序单的数据需要是完全一样的
            string mc = "";string tbbh = "";string tbmc = "";
            // These accumulators are declared once outside the loop and cleared for each item at
            // the reset below.
            string zbmc = "";string tbcw = "";
            decimal tbsl = 0; decimal tbdj = 0;
            foreach (var item in lstTBJiRiGMX)
            {
                tbbh = item.Value.Xh;
                tbmc = item.Value.Mc;
                // Quantity and unit price are converted once per item, so the quantity comparison
                // and the adjustment amount both use the same values.
                tbsl = ComFunction.ToDecimalNew(item.Value.ZdSl, 0);
                tbdj = ComFunction.ToDecimalNew(item.Value.Zhdj, 0);
                         
                // Without this reset, labels and texts from the previous item would be added to
                // the current item's row.
                mc = "";zbmc = "";tbcw = "";
                // A bidder item with no matching tender key is only reported (when JrgDuoXiang is
                // on). It gets no name or quantity comparison.
                if (!lstZBJiRiGMX.ContainsKey(item.Key))
                {
                    if (QingBiaoCfgTL.JrgDuoXiang)
                    {
                        // An extra item keeps the bidder's name as ErrorContent, has an empty
                        // RightContent and uses TiaoZhengType "901".
                        InsertError_OtherItem(ref dtError, BiaoDuanGuid, item.Value.DanWeiGCNO, item.Value.DanWeiGCName, DanWeiGuid, DanWeiName,
                            tbbh, tbmc, item.Value.Mc, "", 1, 0m,
                             "901", "计日工", "多项目", item.Value.Row_ID);
                    }
                }
                else
                {
                    //名称不符
                    if (QingBiaoCfgTL.JrgMcError)
                    {
                        // FormatSpecialStr is applied to both names, so only differences that
                        // remain after it count as a name mismatch.
                        if (ComFunction.FormatSpecialStr(tbmc) != ComFunction.FormatSpecialStr(lstZBJiRiGMX[item.Key].Mc))
                        {
                            // mc collects the labels. zbmc and tbcw collect fragments that each
                            // end in "~", and InsertError_OtherItem cuts off the last "~".
                            mc += "名称,\r\n";
                            zbmc += "正确名称：" + lstZBJiRiGMX[item.Key].Mc + "~";
                            tbcw += "错误名称：" + tbmc + "~";
                        }
                    }

                    //数量不符
                    if (QingBiaoCfgTL.JrgSLError)
                    {
                        // Both quantities go through FormatXiaoShuCount with 2 and back to decimal
                        // before they are compared.
                        if (ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(tbsl, 2), 0) != ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(lstZBJiRiGMX[item.Key].ZdSl, 2), 0))
                        {
                            mc += "数量,\r\n";
                            zbmc += "正确数量：" + ComFunction.FormatXiaoShuCount(ComFunction.ToDecimalNew(lstZBJiRiGMX[item.Key].ZdSl, 0), 2) + "~";
                            tbcw += "错误数量：" + ComFunction.FormatXiaoShuCount(tbsl,2) + "~";
                        }
                    }

                    // This drops the trailing comma and line break after the last label, so
                    // "名称,\r\n数量,\r\n" becomes "名称,\r\n数量".
                    if (mc.EndsWith(",\r\n"))//删除多余的
                    {
                        mc = mc.Substring(0, mc.Length - 3);
                    }


                    // A non-empty mc means at least one check failed, so there is one combined row
                    // per item, not one row per mismatch.
                    if (mc != "")
                    {
                        decimal zhlv = 0m;
                        // The amount is set only when a quantity mismatch was found. A name-only
                        // error keeps 0.
                        if (mc.IndexOf("数量") != -1)
                        {
                            // The amount is the bidder's unit price times (tender quantity minus
                            // bid quantity). Example: price 50, tender 10, bid 8 gives 50 × 2 =
                            // 100. It is negative when the bidder quoted too much.
                            zhlv = tbdj * (ComFunction.ToDecimalNew(lstZBJiRiGMX[item.Key].ZdSl, 0.00m) - tbsl);
                        }
                        // Splitting on ',' gives one part per label, so with both errors present
                        // ErrorNum becomes 2.
                        InsertError_OtherItem(ref dtError, BiaoDuanGuid, item.Value.DanWeiGCNO, item.Value.DanWeiGCName, DanWeiGuid, DanWeiName,
                            tbbh, tbmc, tbcw, zbmc, mc.Split(new char[] { ',' }).Length, zhlv,
                            "100", "计日工", mc, item.Value.Row_ID);
                    }
                }
            }

            //重复的
            if (QingBiaoCfgTL.JrgCFError)
            {
                // GetItems is called on the same instance before GetRepeatQD reads from it, and
                // its return value is not used. Keep this call before the loop.
                PingBiao_TB_JiRiGMX tbbH = new PingBiao_TB_JiRiGMX(this);
                tbbH.GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
                //主观条款检查--清单中的项目编码重复
                foreach (PingBiao_TB_JiRiGMX tbbhh in tbbH.GetRepeatQD())
                {
                    // Duplicate rows take unit project and bidder fields from the repeated item
                    // itself, with ErrorType "24" and row ID 0.
                    InsertError_OtherItem(ref dtError, BiaoDuanGuid, tbbhh.DanWeiGCNO, tbbhh.DanWeiGCName, tbbhh.DanWeiGuid, tbbhh.DanWeiName,
                        tbbhh.Xh, tbbhh.Mc, "", "", 1, 0m,
                        "100", "计日工", "24", 0);
                }

            }


            // All rows collected for this unit project are written to tableName in one call. The
            // call passes 500 and the same field list as BeginInsert.
            ExecDBSaveTable_SqlBulkCopy(dtError, tableName, 500, fieldList);
        }

        /// <summary>
        /// Builds a row in fieldList order: a new GUID as RowGuid, ISTiaoZheng "0" and an empty
        /// TiaoZhengRemark. One trailing "~" is removed from each text, so "正确名称：A~正确数量：10.00~"
        /// becomes "正确名称：A~正确数量：10.00".
        /// </summary>
        public void InsertError_OtherItem(ref DataTable dtError, string BiaoDuanGuid, string DanWeiGCNo, string DanWeiGCName, string DanWeiGuid,
            string DanWeiName, string XH, string ItemName, string ErrorContent, string RightContent, int ErrorNum,
            decimal TiaoZhengTotal, string TiaoZhengType, string ErrorDescription, string ErrorType, int RowID_QingDanItem)
        {
            if (!string.IsNullOrEmpty(RightContent) && RightContent.EndsWith("~")) RightContent = RightContent.Substring(0, RightContent.Length - 1);
            if (!string.IsNullOrEmpty(ErrorContent) && ErrorContent.EndsWith("~")) ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 1);
            object[] dataArr = { Guid.NewGuid().ToString(), BiaoDuanGuid, DanWeiGCNo, DanWeiGCName, DanWeiGuid, DanWeiName, 
                          XH, ItemName, ErrorContent, RightContent, ErrorNum, TiaoZhengTotal,
                          TiaoZhengType, "0", "", ErrorDescription, ErrorType };
            dtError.Rows.Add(dataArr);
        }

    }
}
