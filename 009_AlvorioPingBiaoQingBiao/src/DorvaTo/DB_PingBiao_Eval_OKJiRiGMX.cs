/*
 * Compares the PingBiao_TB_JiRiGMX records of one DanWeiGuid against the PingBiao_ZB_JiRiGMX
 * records for the same BiaoDuanGuid and DanWeiGCNo, matching them by dictionary key, and records
 * each difference as a row for PingBiao_Eval_OtherAccordCheck. The public CheckItem overloads load
 * section-wide dictionaries and then hand control to the base class. The protected five-argument
 * override does the per-unit comparison. It runs its checks in a fixed order, each behind a
 * QingBiaoCfgTD flag: ZB keys missing from TB, TB keys absent from ZB, name and quantity
 * differences on shared keys, then repeated TB entries. All rows gather in one DataTable and are
 * bulk-saved once at the end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Alvorio.PingBiao.QingBiao.Entity;
using Microsoft.Practices.EnterpriseLibrary.Data;
namespace Alvorio.PingBiao.QingBiao.DorvaTo
{
    public class DB_PingBiao_Eval_OKJiRiGMX : QingBiaoBase
    {
        protected string tableName = "";
        protected string fieldList = "";
        /// <summary>
        /// The one-argument CheckItem always reloads lstZBs, while the three-argument one loads it
        /// only when it is still null, so one instance reuses it across calls.
        /// </summary>
        public Dictionary<string, Dictionary<string, PingBiao_ZB_JiRiGMX>> lstZBs = null;
        public Dictionary<string, Dictionary<string, PingBiao_TB_JiRiGMX>> lstTBs = null;
        public DB_PingBiao_Eval_OKJiRiGMX()
        {
            // The 17 names in fieldList line up, in the same order, with the values array built in
            // InsertError_OtherItem, so a column added or moved here must be mirrored there.
            tableName = "PingBiao_Eval_OtherAccordCheck";
            fieldList = "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,XH,ItemName,ErrorContent,RightContent,ErrorNum,TiaoZhengTotal,TiaoZhengType,ISTiaoZheng,TiaoZhengRemark,ErrorDescription,ErrorType";
        }

        public override void CheckItem(string BiaoDuanGuid)
        {
            // Reloads lstZBs on every call, replacing whatever an earlier section left behind,
            // before the base class continues.
            lstZBs = new PingBiao_ZB_JiRiGMX(this).GetItems(BiaoDuanGuid);
            base.CheckItem(BiaoDuanGuid);
        }
        /// <summary>
        /// 计日工符合性检查主方法
        /// </summary>
        public override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            // Loads lstZBs only when no earlier call has, so repeated calls on one instance share
            // the first section's ZB data; lstTBs is reloaded for each DanWeiGuid.
            if (lstZBs == null) lstZBs = new PingBiao_ZB_JiRiGMX(this).GetItems(BiaoDuanGuid);
            lstTBs = new PingBiao_TB_JiRiGMX(this).GetItems(BiaoDuanGuid, DanWeiGuid);
            base.CheckItem(BiaoDuanGuid, DanWeiGuid, DanWeiName);
        }

        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            // dtError gathers every error row for this unit, and nothing reaches the database
            // until the bulk save at the end.
            DataTable dtError = BeginInsert(tableName, fieldList);
            //投标记录
            Dictionary<string, PingBiao_TB_JiRiGMX> tbitems = new PingBiao_TB_JiRiGMX(this).GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
            //招标记录
            Dictionary<string, PingBiao_ZB_JiRiGMX> zbitems = new PingBiao_ZB_JiRiGMX(this).GetItems(BiaoDuanGuid, DanWeiGCNo);
            List<pars> lstpars = new List<pars>();
            lstpars.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            lstpars.Add(new pars { name = "DanWeiGCNo", value = DanWeiGCNo });
            DataView zbdv = ExecuteDataView("select * from PingBiao_ZB_JiRiGMX where ", " order by xh", lstpars);

            //漏项
            if (QingBiaoCfgTD.JrgQueXiang)
            {
                // Each ZB key with no TB counterpart yields one row. Its RightContent is the ZB
                // name and its ErrorContent is empty, with ErrorNum 1, adjustment 0 and type
                // "100". Its row id is 0 because no TB row exists.
                foreach (KeyValuePair<string, PingBiao_ZB_JiRiGMX> qitem in zbitems)
                {
                    if (!tbitems.ContainsKey(qitem.Key))
                    {
                        InsertError_OtherItem(ref dtError, BiaoDuanGuid, qitem.Value.DanWeiGCNO, qitem.Value.DanWeiGCName, DanWeiGuid, DanWeiName, qitem.Value.Xh, qitem.Value.Mc, "", qitem.Value.Mc, 1, 0, "100", "计日工", "缺项目", 0);
                    }
                }
            }

            //多项
            string XH = "";
            string Mc_Right = "";
            string ErrorContent = "";
            string RightContent = "";
            string ErrorDescription = "";
            string ErrorType = "";
            decimal SL = 0;
            decimal DJ = 0;
            foreach (KeyValuePair<string, PingBiao_TB_JiRiGMX> qitem in tbitems)
            {
                XH = qitem.Value.Xh;
                Mc_Right = qitem.Value.Mc;
                // Quantity and unit price of the TB item, converted with 0 as the second argument;
                // DJ is used only for the quantity adjustment below.
                SL = ComFunction.ToDecimalNew(qitem.Value.ZdSl, 0);
                DJ = ComFunction.ToDecimalNew(qitem.Value.Zhdj, 0);
                ErrorDescription = "";
                RightContent = "";
                ErrorContent = "";
                if (!zbitems.ContainsKey(qitem.Key))
                {
                    // A TB key unknown to the ZB side is reported as type "901", with the TB name
                    // in ErrorContent and the TB Row_ID, but only when JrgDuoXiang is set. Such
                    // items then skip the name and quantity checks.
                    if (QingBiaoCfgTD.JrgDuoXiang) InsertError_OtherItem(ref dtError, BiaoDuanGuid, qitem.Value.DanWeiGCNO, qitem.Value.DanWeiGCName, DanWeiGuid, DanWeiName, XH, Mc_Right, qitem.Value.Mc, "", 1, 0, "901", "计日工", "多项目", qitem.Value.Row_ID);
                }
                else
                {
                    //名称检查
                    if (QingBiaoCfgTD.JrgMcError)
                    {
                        // Both names go through FormatSpecialStr before comparing, so differences
                        // that this function removes are not reported.
                        if (ComFunction.FormatSpecialStr(Mc_Right) != ComFunction.FormatSpecialStr(zbitems[qitem.Key].Mc))
                        {
                            ErrorDescription = ErrorDescription + "名称,\r\n";
                            RightContent = RightContent + "正确名称：" + zbitems[qitem.Key].Mc + "~";
                            ErrorContent = ErrorContent + "错误名称：" + Mc_Right + "~";
                        }
                    }
                    if (QingBiaoCfgTD.JrgSLError)
                    {
                        //数量检查
                        if (ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(SL, 2), 0) != ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(zbitems[qitem.Key].ZdSl, 2), 0))
                        {
                            ErrorDescription = ErrorDescription + "数量,\r\n";
                            RightContent = RightContent + "正确数量：" + ComFunction.FormatXiaoShuCount(ComFunction.ToDecimalNew(zbitems[qitem.Key].ZdSl, 0), 2) + "~";
                            ErrorContent = ErrorContent + "错误数量：" + ComFunction.FormatXiaoShuCount(SL, 2) + "~";
                        }
                    }

                    // The final comma and line break are removed, so ErrorDescription's split
                    // count below equals the number of errors.
                    if (ErrorDescription.EndsWith(",\r\n"))
                    {
                        ErrorDescription = ErrorDescription.Substring(0, ErrorDescription.Length - 3);
                    }
                    if (ErrorDescription != "")
                    {
                        decimal zhdj = 0;
                        if (ErrorDescription.IndexOf("数量") != -1)
                        {
                            // The adjustment is the TB unit price times the ZB quantity minus the
                            // TB quantity, using the unformatted SL. For DJ 50, ZB 10 and TB 8 it
                            // is 50 × 2 = 100. A name-only error leaves it at 0.
                            zhdj = DJ * (ComFunction.ToDecimalNew(zbitems[qitem.Key].ZdSl, 0) - SL);
                        }
                        // ErrorNum counts the comma-separated parts, so "名称,\r\n数量" gives 2 and a
                        // single error gives 1. The argument order puts "计日工" into the
                        // ErrorDescription column and the combined description into ErrorType.
                        InsertError_OtherItem(ref dtError, BiaoDuanGuid, qitem.Value.DanWeiGCNO, qitem.Value.DanWeiGCName, DanWeiGuid, DanWeiName, XH, Mc_Right, ErrorContent, RightContent, ErrorDescription.Split(',').Length, zhdj, "100", "计日工", ErrorDescription, qitem.Value.Row_ID);
                    }
                }
            }

            //重复
            if (QingBiaoCfgTD.JrgCFError)
            {
                PingBiao_TB_JiRiGMX tbjrg = new PingBiao_TB_JiRiGMX(this);
                // GetItems runs on this separate instance before GetRepeatQD is called on it, and
                // the dictionary it returns is not kept.
                tbjrg.GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);

                List<PingBiao_TB_JiRiGMX> reps = tbjrg.GetRepeatQD();

                foreach (PingBiao_TB_JiRiGMX item in reps)
                {
                    // Repeated entries use the item's own DanWeiGuid and DanWeiName rather than
                    // the method's, with ErrorType "24" and row id 0.
                    InsertError_OtherItem(ref dtError, BiaoDuanGuid, item.DanWeiGCNO, item.DanWeiGCName, item.DanWeiGuid, item.DanWeiName, item.Xh, item.Mc, "", "", 1,0, "100", "计日工", "24", 0);
                }
            }

            // This is the only write for the unit, so if any check above throws, none of this
            // unit's rows are saved.
            ExecDBSaveTable_SqlBulkCopy(dtError, tableName, 500, fieldList);
        }

        /// <summary>
        /// Adds one row to dtError without touching the database. RowID_QingDanItem is accepted but
        /// is not among the stored values, because fieldList has no such column here.
        /// </summary>
        public void InsertError_OtherItem(
            ref DataTable dtError,
            string BiaoDuanGuid,
            string DanWeiGCNo,
            string DanWeiGCName,
            string DanWeiGuid,
            string DanWeiName,
            string XH,
            string ItemName,
            string ErrorContent,
            string RightContent,
            int ErrorNum,
            decimal TiaoZhengTotal,
             string TiaoZhengType,
            string ErrorDescription,
            string ErrorType,
            int RowID_QingDanItem)
        {

            // Only one trailing "~" is removed, so "正确名称：A~正确数量：10.00~" keeps its inner separator
            // and becomes "正确名称：A~正确数量：10.00".
            if (!string.IsNullOrEmpty(RightContent) && RightContent.EndsWith("~"))
                RightContent = RightContent.Substring(0, RightContent.Length - 1);

            if (!string.IsNullOrEmpty(ErrorContent) && ErrorContent.EndsWith("~"))
                ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 1);

            // A fresh Guid becomes RowGuid, and ISTiaoZheng and TiaoZhengRemark are always "0" and
            // "".
            object[] vals = new object[] { 
                Guid.NewGuid().ToString(),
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
                "0",
                "",
                ErrorDescription,
                ErrorType
            };
            dtError.Rows.Add(vals);
        }
    }
}
