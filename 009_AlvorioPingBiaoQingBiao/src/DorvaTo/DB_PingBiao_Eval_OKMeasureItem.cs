/*
 * Compares one unit's PingBiao_TB_MeasureItem records with the PingBiao_ZB_MeasureItem records of
 * the same BiaoDuanGuid and DanWeiGCNo, matching them by dictionary key, and bulk-saves each
 * difference into a check table. Init must run before any check, because only Init sets tableName
 * and fieldList. It picks PB_Eval_MeasureAccordCheck when IsOracle() holds and
 * PingBiao_Eval_MeasureAccordCheck otherwise. The public CheckItem overloads load section-wide
 * dictionaries and defer to the base class. The protected override reports ZB items missing from
 * TB with an amount from GetTiaoZhengJE, then name, unit and quantity mismatches, then TB items
 * flagged Isduplicate, each step behind its own QingBiaoCfgTD flag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Alvorio.PingBiao.QingBiao.Entity;
using Microsoft.Practices.EnterpriseLibrary.Data;
namespace Alvorio.PingBiao.QingBiao.DorvaTo
{
    public class DB_PingBiao_Eval_OKMeasureItem : QingBiaoBase
    {
        protected string tableName = "";
        protected string fieldList="";
        public Dictionary<string, Dictionary<string, PingBiao_ZB_MeasureItem>> lstZBs = null;
        public Dictionary<string, Dictionary<string, PingBiao_TB_MeasureItem>> lstTBs = null;
        /// <summary>
        /// Leaves tableName and fieldList empty; only Init fills them.
        /// </summary>
        public DB_PingBiao_Eval_OKMeasureItem()
        {
        }

        public override void Init(string BiaoDuanGuid, Database db,System.Data.Common.DbConnection conn)
        {
            // The base class is initialised first, and only afterwards does IsOracle() choose
            // between the two table names.
            base.Init(BiaoDuanGuid, db, conn);
            if (IsOracle())
                tableName = "PB_Eval_MeasureAccordCheck";
            else
                tableName = "PingBiao_Eval_MeasureAccordCheck";

            // Unlike the fieldList for PingBiao_Eval_OtherAccordCheck, this list ends with
            // RowID_QingDanItem and puts ISTiaoZheng before TiaoZhengType. InsertError_Csxm2Item
            // builds its 18 values in exactly this order.
            fieldList = "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,XH,MeasureItemName,ErrorContent,RightContent,ErrorNum,TiaoZhengTotal,ISTiaoZheng,TiaoZhengType,TiaoZhengRemark,ErrorDescription,ErrorType,RowID_QingDanItem";
        }
        /// <summary>
        ///  措施项目符合检查 招标措施
        /// </summary>
        public override void CheckItem(string BiaoDuanGuid)
        {
            // Reloads lstZBs on each call before the base class continues.
            lstZBs = new PingBiao_ZB_MeasureItem(this).GetItems(BiaoDuanGuid);    
            base.CheckItem(BiaoDuanGuid);
        }

        /// <summary>
        /// 措施项目符合检查 投标措施
        /// </summary>
        public override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            // Loads lstZBs only if no earlier call has, so one instance keeps the first section's
            // ZB data; lstTBs is reloaded for each DanWeiGuid.
            if (lstZBs == null) lstZBs = new PingBiao_ZB_MeasureItem(this).GetItems(BiaoDuanGuid);
            lstTBs = new PingBiao_TB_MeasureItem(this).GetItems(BiaoDuanGuid, DanWeiGuid);
            base.CheckItem(BiaoDuanGuid, DanWeiGuid, DanWeiName);
        }

        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            // Collects every error row for this unit, and they reach the database only through the
            // bulk save at the end.
            DataTable dtError = BeginInsert(tableName, fieldList);
            //投标记录
            Dictionary<string, PingBiao_TB_MeasureItem> tbitems = new PingBiao_TB_MeasureItem(this).GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
            //招标记录
            Dictionary<string, PingBiao_ZB_MeasureItem> zbitems = new PingBiao_ZB_MeasureItem(this).GetItems(BiaoDuanGuid, DanWeiGCNo);

            //[缺措施2]
            if (QingBiaoCfgTD.QueCsxm2)
            {
                foreach (KeyValuePair<string, PingBiao_ZB_MeasureItem> qitem in zbitems)
                {
                    if (!tbitems.ContainsKey(qitem.Key))
                    {
                        // A ZB item absent from the TB side gets type "801" with ErrorType "8".
                        // Its adjustment is looked up by OrderNum through GetTiaoZhengJE, which
                        // runs one query per missing item.
                        InsertError_Csxm2Item(ref dtError, BiaoDuanGuid, qitem.Value.DanWeiGcNO, qitem.Value.DanWeiGCName, DanWeiGuid, DanWeiName, qitem.Value.OrderNum, qitem.Value.MeasureItemName, "", qitem.Value.MeasureItemName, 1, GetTiaoZhengJE(qitem.Value.OrderNum, DanWeiGCNo, DanWeiGuid, "801", "8"), "801", "措施项目二", "8", 0);
                    }
                }
            }
            if (QingBiaoCfgTD.Csxm2MCError)
            {

                foreach (KeyValuePair<string, PingBiao_TB_MeasureItem> qitem in tbitems)
                {
                    // TB keys unknown to the ZB side are skipped here, and this class has no
                    // separate extra-item check, so this loop does not report them.
                    if (!zbitems.ContainsKey(qitem.Key)) { continue; }
                    string XH = qitem.Value.OrderNum;
                    string Mc_Right = qitem.Value.MeasureItemName;
                    string Edition_Error = "";
                    string ErrorContent = "";
                    string RightContent = "";
                    // Name and unit are compared after FormatSpecialStr on both sides, while
                    // quantity is compared as stored, without it.
                    if (ComFunction.FormatSpecialStr(Mc_Right) != ComFunction.FormatSpecialStr(zbitems[qitem.Key].MeasureItemName))
                    {
                        // Edition_Error collects one code per mismatch: "1," for name, "3," for
                        // unit and "4," for quantity. A name and quantity mismatch gives "1,4,".
                        Edition_Error += "1,";
                        RightContent += "正确名称：" + zbitems[qitem.Key].MeasureItemName + "~";
                        ErrorContent += "错误名称：" + Mc_Right + "~";
                    }
                    if (ComFunction.FormatSpecialStr(qitem.Value.Unit) != ComFunction.FormatSpecialStr(zbitems[qitem.Key].Unit))
                    {
                        Edition_Error += "3,";
                        RightContent += "正确单位：" + zbitems[qitem.Key].Unit + "~";
                        ErrorContent += "错误单位：" + qitem.Value.Unit + "~";
                    }
                    if (qitem.Value.Quantity != zbitems[qitem.Key].Quantity)
                    {
                        Edition_Error += "4,";
                        RightContent += "正确数量：" + ComFunction.GetQuantity(zbitems[qitem.Key].Quantity.ToString()) + "~";
                        ErrorContent += "错误数量：" + ComFunction.GetQuantity(qitem.Value.Quantity.ToString());
                    }
                    if (Edition_Error != "")
                    {
                        // The string returned by GetErrorType is split on "~". Part 0 becomes
                        // ErrorType and part 1, parsed as an integer, becomes ErrorNum. The amount
                        // is 0 and TiaoZhengType is "100" whatever mismatched.
                        InsertError_Csxm2Item(ref dtError, BiaoDuanGuid, qitem.Value.DANWEIGCNO, qitem.Value.DanWeiGCName, DanWeiGuid, DanWeiName, XH, Mc_Right, ErrorContent, RightContent, Convert.ToInt32(ComFunction.GetErrorType(Edition_Error).Split('~')[1]), 0, "100", "措施项目二", ComFunction.GetErrorType(Edition_Error).Split('~')[0], qitem.Value.Row_ID);
                    }
                }
            }
            
            //[重复措施_2]
            if (QingBiaoCfgTD.Csxm2CFError)
            {
                // Duplicates depend only on each TB item's Isduplicate flag, and no comparison is
                // done here. Each flagged item gives ErrorType "20" with its own DanWeiGuid and
                // DanWeiName.
                foreach (PingBiao_TB_MeasureItem item in tbitems.Values)
                {
                    if (item.Isduplicate)
                    {
                        InsertError_Csxm2Item(ref dtError, BiaoDuanGuid, item.DANWEIGCNO, item.DanWeiGCName, item.DanWeiGuid, item.DanWeiName, item.OrderNum, item.MeasureItemName, "", "", 1, 0, "100", "措施项目二", "20",item.Row_ID);
                    }
                }
            }

            // This is the only write for the unit, so an exception in any earlier step leaves all
            // of this unit's rows unsaved.
            ExecDBSaveTable_SqlBulkCopy(dtError,tableName,500, fieldList);
        }

        /// <summary>
        /// Returns the adjustment amount by type. "801" gives the largest zonghetotalprice among
        /// the section's bidder measure items of that number. "901" gives the matching price
        /// negated. Every other type gives 0. An empty query result gives 0.
        /// </summary>
        public decimal GetTiaoZhengJE(string OrderNum, string DanWeiGCNo, string DanWeiGuid, string TiaoZhengType, string ErrorType)
        {
            decimal d = 0;

            if (TiaoZhengType == "801")
            {
                List<pars> lstpars = new List<pars>();
                lstpars.Add(new pars { name = "OrderNum", value = OrderNum });
                lstpars.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
                lstpars.Add(new pars { name = "DanWeiGCNo", value = DanWeiGCNo });

                // The parameters are OrderNum, the instance's BiaoDuanGuid (not a method
                // parameter) and DanWeiGCNo, with no DanWeiGuid, so the maximum spans every DanWei
                // in that unit. For prices 800, 1200 and 950 it returns 1200.
                string t = ExecuteToString("select max(zonghetotalprice) from PingBiao_TB_MeasureItem where ", "", lstpars);

                if (t != "")
                {
                    d = ComFunction.ToDecimalNew(t, 0);
                }
                return d;

            }
            else if (TiaoZhengType == "802")
            {
                return 0;
            }
            else if (TiaoZhengType == "803")
            {
                return 0;
            }
            else if (TiaoZhengType == "901")
            {
                List<pars> lstpars = new List<pars>();
                lstpars.Add(new pars { name = "OrderNum", value = OrderNum });
                lstpars.Add(new pars { name = "DanWeiGuid", value = DanWeiGuid });
                lstpars.Add(new pars { name = "DanWeiGCNo", value = DanWeiGCNo });
                lstpars.Add(new pars { name = "DanWeiGuid", value = DanWeiGuid });
                string t = ExecuteToString("select zonghetotalprice from PingBiao_TB_MeasureItem where ", "", lstpars);


                if (t != "")
                {
                    d = ComFunction.ToDecimalNew(t, 0);
                }

                return 0 - d;
            }
            else if (TiaoZhengType == "902")
            {
                return 0;
            }
            else if (TiaoZhengType == "100")
            {
                return 0;
            }
            return 0;
        }

        /// <summary>
        /// Appends one row to dtError and never touches the database; unlike the OtherItem helpers
        /// it stores RowID_QingDanItem as its last value.
        /// </summary>
        public void InsertError_Csxm2Item(
            ref DataTable dtError,
           string BiaoDuanGuid,
            string DanWeiGCNo,
            string DanWeiGCName,
            string DanWeiGuid,
            string DanWeiName,
            string XH,
            string MeasureItemName,
            string ErrorContent,
            string RightContent,
            int ErrorNum,
            decimal TiaoZhengTotal, 
            string TiaoZhengType,
            string ErrorDescription,
            string ErrorType,
            int RowID_QingDanItem)
        {
            // Strips a single trailing "~", so "正确名称：A~正确单位：m~" becomes "正确名称：A~正确单位：m" with the
            // inner separator kept.
            if (!string.IsNullOrEmpty(RightContent) && RightContent.EndsWith("~"))
                RightContent = RightContent.Substring(0, RightContent.Length - 1);

            if (!string.IsNullOrEmpty(ErrorContent) && ErrorContent.EndsWith("~"))
                ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 1);

            // RowGuid is a new Guid per row, ISTiaoZheng is always "0" and TiaoZhengRemark is "",
            // placed to match fieldList's order.
            object[] vals = new object[] { 
                Guid.NewGuid().ToString(),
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
                "0",
                TiaoZhengType,
                "",
                ErrorDescription,
                ErrorType,
                RowID_QingDanItem
            };
            dtError.Rows.Add(vals);
        }
    }
}
