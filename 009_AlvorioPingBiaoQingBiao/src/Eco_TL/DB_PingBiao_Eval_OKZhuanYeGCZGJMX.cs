/*
 * Checks a bidder's professional-engineering provisional-estimate (专业工程暂估价) lines for one unit
 * project against the tender's lines. Mismatches become rows for PingBiao_Eval_OtherAccordCheck.
 * The public CheckItem overloads cache tender and bid lists in fields and defer to the base class.
 * The protected overload runs flag-gated checks in order: missing items, extra items, name, work
 * content and amount differences, then duplicates. Rows are built by InsertError_OtherItem, priced
 * by GetTiaoZhengJE, and bulk-saved once at the end. For the bid side, GetTiaoZhengJE reads the
 * je_Ok column, while the amount comparison uses the loaded Je value.
 */
using System;
using System.Collections.Generic;
using System.Data;


using System.Transactions;
using System.Data.OleDb;
using Alvorio.PingBiao.QingBiao.Entity;

namespace Alvorio.PingBiao.QingBiao.Eco_TL
{
    public class DB_PingBiao_Eval_OKZhuanYeGCZGJMX : QingBiaoBase
    {
        /// <summary>
        /// Set by the constructor. The 17 names in fieldList must stay in the same order as the
        /// value array built in InsertError_OtherItem.
        /// </summary>
        protected string tableName = "";
        protected string fieldList = "";
        /// <summary>
        /// Cached by the public CheckItem overloads. The protected overload declares locals with
        /// the same names, so its checks use per-unit-project lists instead of these fields.
        /// </summary>
        public Dictionary<string, Dictionary<string, PingBiao_ZB_ZhuanYeGCZGJ>> lstZBs = null;
        public Dictionary<string, Dictionary<string, PingBiao_TB_ZhuanYeGCZGJMX>> lstTBs = null;
        public DB_PingBiao_Eval_OKZhuanYeGCZGJMX()
        {
            tableName = "PingBiao_Eval_OtherAccordCheck";
            fieldList = "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,XH,ItemName,ErrorContent,RightContent,ErrorNum,TiaoZhengTotal,TiaoZhengType,ISTiaoZheng,TiaoZhengRemark,ErrorDescription,ErrorType";
        }
        /// <summary>
        /// Fills the tender cache for the section before the base pass, so the unit-level overload
        /// finds it already set.
        /// </summary>
        public override void CheckItem(string BiaoDuanGuid)
        {
            lstZBs = new PingBiao_ZB_ZhuanYeGCZGJ(this).GetItems(BiaoDuanGuid);
            base.CheckItem(BiaoDuanGuid);
        }
        //单位复核时候执行的
        public override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            // Tender data is loaded only if no earlier call has set it. Bid data is reloaded for
            // each unit.
            if(lstZBs==null)
                lstZBs = new PingBiao_ZB_ZhuanYeGCZGJ(this).GetItems(BiaoDuanGuid);
            lstTBs = new PingBiao_TB_ZhuanYeGCZGJMX(this).GetItems(BiaoDuanGuid, DanWeiGuid);
            base.CheckItem(BiaoDuanGuid, DanWeiGuid, DanWeiName);
        }
        //专业工程暂估价标段
        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            // Rows stay in memory until the single bulk write at the end of this method. Nothing
            // from this unit project is saved if a check throws first.
            DataTable dtError = BeginInsert(tableName, fieldList);
            //获取投标的暂估价
            Dictionary<string, PingBiao_TB_ZhuanYeGCZGJMX> lstTBs = new PingBiao_TB_ZhuanYeGCZGJMX(this).GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
            //专业工程暂估价
            Dictionary<string, PingBiao_ZB_ZhuanYeGCZGJ> lstZBs = new PingBiao_ZB_ZhuanYeGCZGJ(this).GetItems(BiaoDuanGuid, DanWeiGCNo);

            //招标专业工程暂估价子目
            List<pars> pList = new List<pars>();
            pList.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            pList.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });
            // The tender rows are filtered by section and unit-project number. They are used only
            // to detect repeated XH values in the loop below.
            DataView dv_ZB = base.ExecuteDataView("select * from PingBiao_ZB_ZhuanYeGCZGJ where", " order by xh", pList);


            if (QingBiaoCfgTL.ZygczgjQueXiang )
            {
                #region ========================缺项错误
                //专业工程暂估价明细 缺项错误
                foreach (KeyValuePair<string, PingBiao_ZB_ZhuanYeGCZGJ> item in lstZBs)
                {
                    // A missing item gets ErrorNum 1, empty error content, and the tender name as
                    // the right content. Its adjustment is the tender's je for that XH, looked up
                    // with the tender row's own unit-project number.
                    if (!lstTBs.ContainsKey(item.Key))
                    {
                        InsertError_OtherItem(ref dtError, BiaoDuanGuid, item.Value.DanWeiGCNO, item.Value.DanWeiGCName, DanWeiGuid, DanWeiName, item.Value.Xh, item.Value.Mc,
                            "", item.Value.Mc, 1, GetTiaoZhengJE(item.Value.Xh, item.Value.DanWeiGCNO,DanWeiGuid, "缺项目"), "100", "专业工程暂估价", "缺项目", 0);
                    }
                }
                #endregion
            }
            // Declared once outside the loop. The three error strings are cleared at the top of
            // each pass so no labels leak from one item to the next.
            string XH = "";
            string msName = "";
            string strErrorDes = "";
            string strErrorRightCon = "";
            string strErrorCon = "";
            string msValue = "";
            decimal msJE = 0;
            foreach (KeyValuePair<string, PingBiao_TB_ZhuanYeGCZGJMX> item in lstTBs)
            {
                XH = item.Value.Xh;
                msName = item.Value.Mc;
                msValue = item.Value.Gcnr;
                msJE = ComFunction.ToDecimalNew(item.Value.Je, 0);

                strErrorDes = "";
                strErrorRightCon = "";
                strErrorCon = "";

                #region 开始过滤数据
                // Finds the tender rows sharing this item's XH. A number that appears more than
                // once in the tender stops all remaining checks for the item, so it produces no
                // error row in this loop.
                DataView drSer = GetFilterDv(dv_ZB, delegate(DataRowView dr){ return object.Equals(dr["XH"], XH);});
                if (drSer.Count > 1)
                {
                    continue;
                }
                #endregion

                if (QingBiaoCfgTL.ZygczgjDuoXiang )
                {
                    // When this check is off, an item absent from the tender is skipped below
                    // without an error.
                    if (!lstZBs.ContainsKey(item.Key))
                    {
                        // An extra item is recorded with TiaoZhengType "901". Its adjustment is
                        // the negative of the bid's je_Ok. The continue keeps it out of the field
                        // comparisons, which need a tender counterpart.
                        InsertError_OtherItem(ref dtError, BiaoDuanGuid, item.Value.DanWeiGCNO, item.Value.DanWeiGCName, DanWeiGuid, DanWeiName,  XH, msName,
                          item.Value.Mc, "", 1, GetTiaoZhengJE(XH, item.Value.DanWeiGCNO, DanWeiGuid, "多项目"), "901", "专业工程暂估价", "多项目", item.Value.Row_ID);
                        continue;
                    }
                }
                if (!lstZBs.ContainsKey(item.Key))
                    continue;
                if (QingBiaoCfgTL.ZygczgjMCError ) /** 名称 */
                {
                    // Text fields are compared only after ComFunction.FormatSpecialStr.
                    // Differences that this normalisation removes are ignored.
                    if (ComFunction.FormatSpecialStr(msName) != ComFunction.FormatSpecialStr(lstZBs[item.Key].Mc))
                    {
                        strErrorDes += "名称,<br/>";
                        strErrorRightCon += "正确名称：" + lstZBs[item.Key].Mc + "~";
                        strErrorCon += "错误名称：" + msName + "~";
                    }
                }
                if (QingBiaoCfgTL.ZygczgjGCMRError ) /** 工程内容 */
                {
                    // Work content (Gcnr) is checked after the name, so its label always comes
                    // second in the combined description.
                    if (ComFunction.FormatSpecialStr(msValue) != ComFunction.FormatSpecialStr(lstZBs[item.Key].Gcnr))
                    {
                        strErrorDes += "工程内容,<br/>";
                        strErrorRightCon += "正确工程内容：" + lstZBs[item.Key].Gcnr + "~";
                        strErrorCon += "错误工程内容：" + msValue + "~";
                    }
                }
                if (QingBiaoCfgTL.ZygczgjJEError) /** 金额*/
                {
                    // Both sides are formatted to two decimals and converted back before
                    // comparing. For example, if both format to 1200.00 there is no error. The 金额
                    // label is what triggers a price adjustment.
                    if (ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(msJE, 2), 0) != ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(lstZBs[item.Key].Je, 2), 0))
                    {
                        strErrorDes += "金额,<br/>";
                        strErrorRightCon += "正确金额：" + ComFunction.FormatXiaoShuCount(ComFunction.ToDecimalNew(lstZBs[item.Key].Je, 0), 2) + "~";
                        strErrorCon += "错误金额：" + ComFunction.FormatXiaoShuCount(msJE, 2) + "~";
                    }                    
                }
                // Removes six characters, which is the comma plus "<br/>". For example,
                // "名称,<br/>工程内容,<br/>" becomes "名称,<br/>工程内容".
                if (strErrorDes.EndsWith("<br/>"))
                {
                    strErrorDes = strErrorDes.Substring(0, strErrorDes.Length - 6);
                }
                if (strErrorDes != "")
                {
                    // ErrorNum counts the comma-separated parts, so the example gives 2. Without
                    // 金额 in the label text, the adjustment passed is 0.
                    InsertError_OtherItem(ref dtError, BiaoDuanGuid, item.Value.DanWeiGCNO, item.Value.DanWeiGCName, DanWeiGuid, DanWeiName,XH, msName,
                       strErrorCon, strErrorRightCon, strErrorDes.Split(',').Length, GetTiaoZhengJE(XH, item.Value.DanWeiGCNO, DanWeiGuid, strErrorDes), "100", "专业工程暂估价", strErrorDes, item.Value.Row_ID);
                }
            }

            #region ========================重复错误
            // GetItems fills this instance before GetRepeatQD is read, and its returned dictionary
            // is ignored. Each duplicate becomes a row with ErrorType "23", no content and zero
            // adjustment.
            if (QingBiaoCfgTL.ZygczgjCFError ) /** 重复可以录入 */
            {
                //获取重复项目
                PingBiao_TB_ZhuanYeGCZGJMX item = new PingBiao_TB_ZhuanYeGCZGJMX(this);
                item.GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
                List<PingBiao_TB_ZhuanYeGCZGJMX> lstErrorTBits = item.GetRepeatQD();
                foreach (PingBiao_TB_ZhuanYeGCZGJMX msItem in lstErrorTBits)
                {
                    InsertError_OtherItem(ref dtError, BiaoDuanGuid, msItem.DanWeiGCNO, msItem.DanWeiGCName, msItem.DanWeiGuid, msItem.DanWeiName, msItem.Xh, msItem.Mc, "", "", 1, 0, "100", "专业工程暂估价", "23", 0);
                }
            }
            #endregion
            // Single save of all rows gathered for this unit project.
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
            string ItemName, string ErrorContent, string RightContent, int ErrorNum, decimal TiaoZhengTotal, string TiaoZhengType, string ErrorDescription, string ErrorType, int RowID_QingDanItem)
        {
            // Trims one trailing "~" from each joined string. Empty or null values are passed
            // through unchanged.
            if (!string.IsNullOrEmpty(RightContent) && RightContent.EndsWith("~"))
                RightContent = RightContent.Substring(0, RightContent.Length - 1);
            if (!string.IsNullOrEmpty(ErrorContent) && ErrorContent.EndsWith("~"))
                ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 1);
            // The array must match fieldList position by position. A fresh GUID keys each row,
            // ISTiaoZheng is "0" and TiaoZhengRemark is empty.
            dtError.Rows.Add(new object[] { System.Guid.NewGuid().ToString(), BiaoDuanGuid, DanWeiGCNo, DanWeiGCName, DanWeiGuid, DanWeiName, XH, ItemName, ErrorContent, RightContent, ErrorNum, TiaoZhengTotal, TiaoZhengType, "0", "", ErrorDescription, ErrorType });
        }

        /// <summary>
        /// 新金额-原金额
        /// </summary>
        /// <param name="XH"></param>
        /// <param name="DanWeiGuid"></param>
        /// <returns></returns>
        public decimal GetTiaoZhengJE(string XH, string DanWeiGCNo, string DanWeiGuid, string ErrorType)
        {
            // Missing gives the tender je, extra gives minus the bid je_Ok, and an amount mismatch
            // gives tender je minus bid je_Ok. For example, je 8000 and je_Ok 7500 give 500. An
            // empty lookup result counts as 0, and any other label returns 0. Every lookup uses
            // the instance's BiaoDuanGuid.
            decimal zb_je = 0;
            decimal tb_je = 0;
            if (ErrorType == "缺项目")
            {
                List<pars> p1 = new List<pars>();
                p1.Add(new pars() { name = "BiaoDuanGuid", value = this.BiaoDuanGuid });
                p1.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });
                p1.Add(new pars() { name = "XH", value = XH });
                string zb_str = this.ExecuteToString("select je from PingBiao_ZB_ZhuanYeGCZGJ where ","",p1);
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
                string tb_str = this.ExecuteToString("select je_Ok from PingBiao_TB_ZhuanYeGCZGJMX where ","", p2);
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
                p3.Add(new pars() { name = "DanWeiGuid", value = DanWeiGuid });
                // The bid lookup here filters on DanWeiGuid as well, while the tender lookup below
                // uses only section, unit project and XH.
                string tb_str = this.ExecuteToString("select je_Ok from PingBiao_TB_ZhuanYeGCZGJMX where ","",p3);
                if (tb_str != "")
                {
                    tb_je = ComFunction.ToDecimalNew(tb_str, 0);
                }
                p3 = new List<pars>();
                p3.Add(new pars() { name = "BiaoDuanGuid", value = this.BiaoDuanGuid });
                p3.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });
                p3.Add(new pars() { name = "XH", value = XH });
                string zb_str = this.ExecuteToString("select je from PingBiao_ZB_ZhuanYeGCZGJ where ","", p3);
                if (zb_str != "")
                {
                    zb_je = ComFunction.ToDecimalNew(zb_str, 0);
                }
                
                return (zb_je - tb_je);
            }
            return 0;
        }
    }
}
