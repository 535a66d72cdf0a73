/*
 * Checks a bidder's provisional-sum (暂列金额) detail lines for one unit project against the tender's
 * lines. Each mismatch becomes a row for PingBiao_Eval_OtherAccordCheck. The public CheckItem
 * overloads cache tender and bid lists in fields and then defer to the base class. The protected
 * overload runs the checks in a fixed order: missing items, extra items, field differences, then
 * duplicates. Each check is switched by a QingBiaoCfgTL flag. Rows are collected through
 * InsertError_OtherItem into the table from BeginInsert, priced by GetTiaoZhengJE, and saved in
 * one bulk write at the end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;

using System.Transactions;
using System.Data.OleDb;
using Alvorio.PingBiao.QingBiao.Entity;

namespace Alvorio.PingBiao.QingBiao.Eco_TL
{
    public class DB_PingBiao_Eval_OKZanLieJEMX : QingBiaoBase
    {
        /// <summary>
        /// Target table and column list, both set by the constructor. The 17 names in fieldList fix
        /// the order of the values InsertError_OtherItem puts into each row, so the two must change
        /// together.
        /// </summary>
        protected string tableName = "";
        protected string fieldList = "";
        /// <summary>
        /// Tender (ZB) and bid (TB) lists cached by the public CheckItem overloads. The protected
        /// overload does not read them, because its locals of the same names hide them.
        /// </summary>
        public Dictionary<string, Dictionary<string, PingBiao_ZB_ZanLieJEMX>> lstZBs = null;
        public Dictionary<string, Dictionary<string, PingBiao_TB_ZanLieJEMX>> lstTBs = null;
        public DB_PingBiao_Eval_OKZanLieJEMX()
        {
            tableName = "PingBiao_Eval_OtherAccordCheck";
            fieldList = "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,XH,ItemName,ErrorContent,RightContent,ErrorNum,TiaoZhengTotal,TiaoZhengType,ISTiaoZheng,TiaoZhengRemark,ErrorDescription,ErrorType";
            
        }
        /// <summary>
        /// Loads the tender list for the whole section before the base pass, so the unit-level
        /// overload can skip reloading it.
        /// </summary>
        public override void CheckItem(string BiaoDuanGuid)
        {
            lstZBs = new PingBiao_ZB_ZanLieJEMX(this).GetItems(BiaoDuanGuid);
            base.CheckItem(BiaoDuanGuid);
        }
        //单位复核时候执行的
        public override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            // Tender data loaded by the one-argument overload is reused here. Bid data is reloaded
            // on every call because it depends on the unit.
            if(lstZBs==null)
                lstZBs = new PingBiao_ZB_ZanLieJEMX(this).GetItems(BiaoDuanGuid);
            lstTBs = new PingBiao_TB_ZanLieJEMX(this).GetItems(BiaoDuanGuid, DanWeiGuid);
            base.CheckItem(BiaoDuanGuid, DanWeiGuid, DanWeiName);
        }
        //暂列金额
        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            // Error rows gather in memory and are saved only by the bulk write at the end. An
            // exception before that point means none of this unit project's rows are written.
            DataTable dtError = BeginInsert(tableName, fieldList);
            //获取投标的暂列金额
            Dictionary<string, PingBiao_TB_ZanLieJEMX> lstTBs = new PingBiao_TB_ZanLieJEMX(this).GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
            //招标的暂列金额
            Dictionary<string, PingBiao_ZB_ZanLieJEMX> lstZBs = new PingBiao_ZB_ZanLieJEMX(this).GetItems(BiaoDuanGuid, DanWeiGCNo);

            //招标暂列金额明细
            List<pars> pList = new List<pars>();
            // The tender query is filtered by these two parameters and ordered by Xh. Its rows
            // serve only to spot item numbers that appear more than once in the tender.
            pList.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            pList.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });
            DataView dv_ZB = base.ExecuteDataView("select * from PingBiao_ZB_ZanLieJEMX where ", " order by Xh", pList);

            if (QingBiaoCfgTL.ZljeQXError)
            {
                //暂列金额明细 缺项错误
                #region =========================缺项错误
                foreach (KeyValuePair<string, PingBiao_ZB_ZanLieJEMX> item in lstZBs)
                {
                    // A tender key with no bid counterpart is a missing item. It gets one error
                    // row with empty error content, the tender name as the right content, ErrorNum
                    // 1, and the full tender amount as the adjustment.
                    if (!lstTBs.ContainsKey(item.Key))
                    {
                        InsertError_OtherItem(ref dtError, BiaoDuanGuid, item.Value.DanWeiGCNO, item.Value.DanWeiGCName, DanWeiGuid, DanWeiName, item.Value.Xh, item.Value.Mc,
                            "", item.Value.Mc, 1, GetTiaoZhengJE(item.Value.Xh, DanWeiGCNo, DanWeiGuid, "缺项目"), "100", "暂列金额", "缺项目", 0);

                    }
                }
                #endregion
            }
            // Each bid item yields at most one field-difference row. Each enabled check that finds
            // a mismatch appends a label, a right value and a wrong value to the three strings.
            foreach (KeyValuePair<string, PingBiao_TB_ZanLieJEMX> item in lstTBs)
            {
                string XH = item.Value.Xh;
                string mc = item.Value.Mc;
                string dw = item.Value.Dw;
                decimal je = ComFunction.ToDecimalNew(item.Value.ZdJe, 0);
                string strErrorDes = "";
                string strErrorRightCon = "";
                string strErrorCon = "";

                #region 开始过滤数据
                // Finds the tender rows with this bid item's XH. If the number appears more than
                // once in the tender, the item is skipped by every remaining check in this loop,
                // so an ambiguous number produces no error.
                DataView drSer = GetFilterDv(dv_ZB, delegate(DataRowView dr){ return object.Equals(dr["XH"], XH);});
                if (drSer.Count > 1)
                {
                    continue;
                }
                #endregion


                // When the extra-item check is off, an item absent from the tender is skipped
                // before the field checks below, which need its tender counterpart.
                if (QingBiaoCfgTL.ZljeDXError) /** 多项  */
                {
                    if (!lstZBs.ContainsKey(item.Key))
                    {
                        // An extra item's adjustment is the negative of its bid amount. It is
                        // recorded with TiaoZhengType "801" and the bid row's own unit-project
                        // number and name.
                        InsertError_OtherItem(ref dtError, BiaoDuanGuid, item.Value.DanWeiGCNO, item.Value.DanWeiGCName, DanWeiGuid, DanWeiName,item.Value.Xh, item.Value.Mc,
                          item.Value.Mc, "", 1, GetTiaoZhengJE(item.Value.Xh, item.Value.DanWeiGCNO, DanWeiGuid, "多项目"), "801", "暂列金额", "多项目", item.Value.Row_ID);
                        continue;
                    }
                }
                if (!lstZBs.ContainsKey(item.Key))
                {
                    continue;
                }
                if (QingBiaoCfgTL.ZljeMcError) /** 名称 */
                {
                    // Names and units are compared after ComFunction.FormatSpecialStr, so any
                    // difference that function normalises away does not count as an error.
                    if (ComFunction.FormatSpecialStr(mc) != ComFunction.FormatSpecialStr(lstZBs[item.Key].Mc))
                    {
                        strErrorDes += "名称,<br/>";
                        strErrorRightCon += "正确名称：" + lstZBs[item.Key].Mc + "~";
                        strErrorCon += "错误名称：" + mc + "~";
                    }
                }
                if (QingBiaoCfgTL.ZljeDWError)/** 单位 */
                {
                    if (ComFunction.FormatSpecialStr(dw) != ComFunction.FormatSpecialStr(lstZBs[item.Key].Dw))
                    {
                        strErrorDes += "单位,<br/>";
                        strErrorRightCon += "正确单位：" + lstZBs[item.Key].Dw + "~";
                        strErrorCon += "错误单位：" + dw + "~";
                    }
                }
                if (QingBiaoCfgTL.ZljeJEError)/** 金额*/
                {
                    // Both amounts go through two-decimal formatting and back to decimal, so they
                    // are compared at two decimal places. The 金额 label added here is what later
                    // makes GetTiaoZhengJE compute a non-zero adjustment.
                    if (ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(je, 2), 0) != ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(lstZBs[item.Key].ZdJe, 2), 0))
                    {
                        strErrorDes += "金额,<br/>";
                        strErrorRightCon += "正确金额：" + ComFunction.FormatXiaoShuCount(ComFunction.ToDecimalNew(lstZBs[item.Key].ZdJe, 0), 2) + "~";
                        strErrorCon += "错误金额：" + ComFunction.FormatXiaoShuCount(je, 2) + "~";
                    }                    
                }
                // Drops the trailing separator. With name and amount both wrong,
                // "名称,<br/>金额,<br/>" becomes "名称,<br/>金额".
                if (strErrorDes.EndsWith(",<br/>"))
                {
                    strErrorDes = strErrorDes.Substring(0, strErrorDes.Length - 6);
                }
                if (strErrorDes != "")
                {
                    // ErrorNum counts the comma-separated parts, so the example above gives 2.
                    // ErrorType is the joined label text itself.
                    InsertError_OtherItem(ref dtError, BiaoDuanGuid, item.Value.DanWeiGCNO, item.Value.DanWeiGCName, DanWeiGuid, DanWeiName, XH, mc,
                         strErrorCon, strErrorRightCon, strErrorDes.Split(',').Length, GetTiaoZhengJE(XH, item.Value.DanWeiGCNO, DanWeiGuid, strErrorDes), "100", "暂列金额", strErrorDes, item.Value.Row_ID);
                }
            }
            // GetItems runs on this instance before GetRepeatQD, and its return value is ignored.
            // Each duplicate gets one row with ErrorType "21", no content, zero adjustment, and
            // the duplicate's own unit identifiers.
            if (QingBiaoCfgTL.ZljeCFError)/** 重复可以录入 */
            {
                //获取重复项目
                PingBiao_TB_ZanLieJEMX item = new PingBiao_TB_ZanLieJEMX(this);
                item.GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
                List<PingBiao_TB_ZanLieJEMX> lstErrorTBits = item.GetRepeatQD();

                foreach (PingBiao_TB_ZanLieJEMX msItem in lstErrorTBits)
                {
                    InsertError_OtherItem(ref dtError, BiaoDuanGuid, msItem.DanWeiGCNO, msItem.DanWeiGCName, msItem.DanWeiGuid, msItem.DanWeiName, msItem.Xh, msItem.Mc, "", "", 1, 0, "100", "暂列金额", "21", 0);
                }
            }
            // One write for every row collected by all the checks above.
            ExecDBSaveTable_SqlBulkCopy(dtError, tableName, 500, fieldList);
        }
        /// <summary>
        /// 插入错误项目
        /// </summary>
        /// <param name="dtError"></param>
        /// <param name="BiaoDuanGuid"></param>
        /// <param name="DanWeiGuid"></param>
        /// <param name="DanWeiName"></param>
        public void InsertError_OtherItem(ref DataTable dtError, string BiaoDuanGuid, string DanWeiGCNo, string DanWeiGCName, string DanWeiGuid, string DanWeiName, string XH,
            string ItemName, string ErrorContent, string RightContent, int ErrorNum, decimal TiaoZhengTotal, string TiaoZhengType, string ErrorDescription, string ErrorType,int RowID_QingDanItem)
        {
            // Removes the single trailing "~" left by the joined right and wrong strings.
            if (!string.IsNullOrEmpty(RightContent) && RightContent.EndsWith("~"))
                RightContent = RightContent.Substring(0, RightContent.Length - 1);
            if (!string.IsNullOrEmpty(ErrorContent) && ErrorContent.EndsWith("~"))
                ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 1);
            // The values follow fieldList order. ISTiaoZheng is always "0" and TiaoZhengRemark is
            // always empty.
            dtError.Rows.Add(new object[] { System.Guid.NewGuid().ToString(),BiaoDuanGuid, DanWeiGCNo, DanWeiGCName, DanWeiGuid, DanWeiName, XH, ItemName, ErrorContent, RightContent, ErrorNum, TiaoZhengTotal, TiaoZhengType, "0", "", ErrorDescription, ErrorType });
        }

        /// <summary>
        /// 新金额-原金额
        /// </summary>
        /// <param name="XH"></param>
        /// <param name="DanWeiGuid"></param>
        /// <returns></returns>
        public decimal GetTiaoZhengJE(string XH, string DanWeiGCNo, string DanWeiGuid, string ErrorType)
        {
            // Computes the adjustment by case: missing gives the tender amount, extra gives minus
            // the bid amount, and an amount mismatch gives tender minus bid. For example, tender
            // 5000 and bid 4800 give 200, and an extra item of 300 gives -300. Lookups use the
            // instance's BiaoDuanGuid rather than a parameter, and an empty query result counts as
            // 0.
            decimal zb_je = 0;
            decimal tb_je = 0;
            if (ErrorType == "缺项目")
            {
                //获取招标金额
                List<pars> p1 = new List<pars>();
                p1.Add(new pars() { name = "BiaoDuanGuid", value = this.BiaoDuanGuid });
                p1.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });
                p1.Add(new pars() { name = "XH", value = XH });
                string zb_str = this.ExecuteToString("select zdje from PingBiao_ZB_ZanLieJEMX where","",p1);
                if (zb_str != "")
                {
                    zb_je = ComFunction.ToDecimalNew(zb_str, 0);
                }
                return zb_je;
            }
            else if (ErrorType == "多项目")
            {
                //获取投标金额
                List<pars> p2 = new List<pars>();
                p2.Add(new pars() { name = "BiaoDuanGuid", value = this.BiaoDuanGuid });
                p2.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });
                p2.Add(new pars() { name = "DanWeiGuid", value = DanWeiGuid });
                p2.Add(new pars() { name = "XH", value = XH });
                string tb_str = this.ExecuteToString("select zdje from PingBiao_TB_ZanLieJEMX where ","",p2);
                if (tb_str != "")
                {
                    tb_je = ComFunction.ToDecimalNew(tb_str, 0);
                }
                return (0 - tb_je);
            }
            else if (ErrorType.IndexOf("金额") != -1)
            {
                List<pars> p3 = new List<pars>();
                p3.Add(new pars() { name = "BiaoDuanGuid", value = this.BiaoDuanGuid });
                p3.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });
                p3.Add(new pars() { name = "XH", value = XH });
                string zb_str = this.ExecuteToString("select zdje from PingBiao_ZB_ZanLieJEMX where ","",p3);
                if (zb_str != "")
                {
                    zb_je = ComFunction.ToDecimalNew(zb_str, 0);
                }
                p3 = new List<pars>();
                p3.Add(new pars() { name = "BiaoDuanGuid", value = this.BiaoDuanGuid });
                p3.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });
                p3.Add(new pars() { name = "DanWeiGuid", value = DanWeiGuid });
                p3.Add(new pars() { name = "XH", value = XH });
                zb_str = this.ExecuteToString("select zdje from PingBiao_TB_ZanLieJEMX where ","",p3);
                if (zb_str != "")
                {
                    tb_je = ComFunction.ToDecimalNew(zb_str, 0);
                }
                return (zb_je - tb_je);
            }
            return 0;
        }
    }
}
