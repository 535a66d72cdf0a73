/*
 * Compares two kinds of PingBiao_TB_OtherItem rows for one DanWeiGuid and DanWeiGCNo with the
 * matching PingBiao_ZB_OtherItem rows; PBOtherItemZLConfig and PBOtherItemZYConfig select the two
 * kinds. For each kind, only the first row's TotalPrice on each side is compared. A mismatch
 * becomes a row whose adjustment is the ZB value minus the TB value. Rows are bulk-saved into
 * PingBiao_Eval_OtherAccordCheck, which DB_PingBiao_Eval_OKJiRiGMX also writes, and the reset
 * methods delete the section's rows there.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Alvorio.PingBiao.QingBiao.Entity;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace Alvorio.PingBiao.QingBiao.DorvaTo
{
    public class DB_PingBiao_Eval_OKOtherItem : QingBiaoBase
    {
        protected string tableName = "";
        protected string fieldList = "";

        public DB_PingBiao_Eval_OKOtherItem()
        {
            // The table and columns are fixed here, with no Oracle-specific name. The 17 names
            // match the values array in InsertError_OtherItem position by position.
            tableName = "PingBiao_Eval_OtherAccordCheck";
            fieldList = "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,XH,ItemName,ErrorContent,RightContent,ErrorNum,TiaoZhengTotal,TiaoZhengType,ISTiaoZheng,TiaoZhengRemark,ErrorDescription,ErrorType";
        }

        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            DataTable dtError = BeginInsert(tableName, fieldList);
            // The TB queries get BiaoDuanGuid, DanWeiGuid and DanWeiGCNo; the list is rebuilt
            // below without DanWeiGuid for the ZB side.
            List<pars> lstpars = new List<pars>();
            lstpars.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            lstpars.Add(new pars { name = "DanWeiGuid", value = DanWeiGuid });
            lstpars.Add(new pars { name = "DanWeiGCNo", value = DanWeiGCNo });
            DataView tb_dtZL = ExecuteDataView("select * from PingBiao_TB_OtherItem where ", PBOtherItemZLConfig, lstpars);

            // Uses the same parameters as the query above and differs only in the second argument.
            DataView tb_dtZY = ExecuteDataView("select * from PingBiao_TB_OtherItem where ", PBOtherItemZYConfig, lstpars);
            lstpars = new List<pars>();
            lstpars.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            lstpars.Add(new pars { name = "DanWeiGCNo", value = DanWeiGCNo });
            DataView zb_dtZL = ExecuteDataView("select * from PingBiao_ZB_OtherItem where ", PBOtherItemZLConfig, lstpars);

            DataView zb_dtZY = ExecuteDataView("select * from PingBiao_ZB_OtherItem where ", PBOtherItemZYConfig, lstpars);

            //暂列金额检查
            if (QingBiaoCfgTD.QtxmZLJEError)
            {
                // Both sides need at least one row, and only row 0 is compared. A side with no row
                // skips the check, and extra rows are ignored.
                if (tb_dtZL.Count > 0 && zb_dtZL.Count > 0)
                {
                    // A null or empty TotalPrice counts as 0, since Convert.ToString gives "" for
                    // DBNull. With TB 9000 and ZB 10000, the row records an adjustment of 1000.
                    decimal tb_tp = string.IsNullOrEmpty(Convert.ToString(tb_dtZL[0]["TotalPrice"])) ? 0 : ComFunction.ToDecimalNew(tb_dtZL[0]["TotalPrice"], decimal.Zero);
                    decimal zb_tp = string.IsNullOrEmpty(Convert.ToString(zb_dtZL[0]["TotalPrice"])) ? 0 : ComFunction.ToDecimalNew(zb_dtZL[0]["TotalPrice"], decimal.Zero);
                    if (tb_tp != zb_tp)
                    {
                        // Convert.ToInt32 on Row_ID throws if that column is null, and then
                        // nothing for this unit is saved.
                        InsertError_OtherItem(ref dtError, BiaoDuanGuid, tb_dtZL[0]["DanWeiGCNo"].ToString(), tb_dtZL[0]["DanWeiGCName"].ToString(), DanWeiGuid, DanWeiName, tb_dtZL[0]["OrderNum"].ToString(), tb_dtZL[0]["OtherItemName"].ToString(), "错误暂列金额：" + ComFunction.FormatXiaoShuCount(tb_tp, 2), "正确暂列金额：" + ComFunction.FormatXiaoShuCount(zb_tp, 2), 1, zb_tp - tb_tp, "100", "其他项目", "暂列金额", Convert.ToInt32(tb_dtZL[0]["Row_ID"]));
                    }
                }
            }
            if (QingBiaoCfgTD.QtxmZYGCZGJError)
            {
                //专业工程暂估价检查
                if (tb_dtZY.Count > 0 && zb_dtZY.Count > 0)
                {
                    // Applies the same empty-to-zero rule to the text before parsing. Both sides
                    // then go through ToDecimalNew, and ZB minus TB becomes the adjustment.
                    string tb_je = string.IsNullOrEmpty(tb_dtZY[0]["TotalPrice"].ToString()) ? "0" : tb_dtZY[0]["TotalPrice"].ToString();
                    string zb_je = string.IsNullOrEmpty(zb_dtZY[0]["TotalPrice"].ToString()) ? "0" : zb_dtZY[0]["TotalPrice"].ToString();
                    if (ComFunction.ToDecimalNew(tb_je, decimal.Zero) != ComFunction.ToDecimalNew(zb_je, decimal.Zero))
                    {
                        InsertError_OtherItem(ref dtError, BiaoDuanGuid, tb_dtZY[0]["DanWeiGCNo"].ToString(), tb_dtZY[0]["DanWeiGCName"].ToString(), DanWeiGuid, DanWeiName, tb_dtZY[0]["OrderNum"].ToString(), tb_dtZY[0]["OtherItemName"].ToString(), "错误专业工程暂估价：" + ComFunction.FormatXiaoShuCount(ComFunction.ToDecimalNew(tb_je, decimal.Zero), 2), "正确专业工程暂估价：" + ComFunction.FormatXiaoShuCount(ComFunction.ToDecimalNew(zb_je, decimal.Zero), 2), 1, ComFunction.ToDecimalNew(zb_je, decimal.Zero) - ComFunction.ToDecimalNew(tb_je, decimal.Zero), "100", "其他项目", "专业工程暂估价", Convert.ToInt32(tb_dtZY[0]["Row_ID"]));
                    }
                }
            }

            ExecDBSaveTable_SqlBulkCopy(dtError, tableName, 500, fieldList);
        }

        /// <summary>
        /// Only adds a row to dtError. RowID_QingDanItem is accepted but not stored, as fieldList
        /// has no such column.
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

            // Removes one trailing "~" from each content string; the single-value strings built
            // above carry none, so they pass through unchanged.
            if (!string.IsNullOrEmpty(RightContent) && RightContent.EndsWith("~"))
                RightContent = RightContent.Substring(0, RightContent.Length - 1);

            if (!string.IsNullOrEmpty(ErrorContent) && ErrorContent.EndsWith("~"))
                ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 1);

            // RowGuid is a new Guid, ISTiaoZheng is "0" and TiaoZhengRemark is "".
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



        /// <summary>
        /// 删除标段下的检查结果
        /// </summary>
        public void PingBiao_OtherAccordCheck_Reset()
        {
            // Uses the instance's BiaoDuanGuid, so it deletes every row of the section in
            // PingBiao_Eval_OtherAccordCheck, including rows written by
            // DB_PingBiao_Eval_OKJiRiGMX.
            List<pars> lstpars = new List<pars>();
            lstpars.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });

            ExecuteNonQuery("delete from PingBiao_Eval_OtherAccordCheck where ", "", lstpars);
        }

        /// <summary>
        /// Overrides the base reset and issues the same delete as PingBiao_OtherAccordCheck_Reset.
        /// </summary>
        public override void QingBiao_Reset()
        {
            List<pars> lstpars = new List<pars>();
            lstpars.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            ExecuteNonQuery("delete from PingBiao_Eval_OtherAccordCheck where ", "",lstpars);
        }
        
    }
}
