/*
 * Compares the TB provisional-sum total (暂列金额) and specialty-engineering provisional price
 * (专业工程暂估价) with the ZB figures for a unit project, and records each difference as a row in
 * PingBiao_Eval_OtherAccordCheck. The protected CheckItem reads four views of the other-item
 * tables and compares the first row of each TB/ZB pair. Any mismatch goes to
 * InsertError_OtherItem, and one bulk copy saves the rows. The two reset methods clear the
 * section's rows from that same table, which the day-work check also writes to.
 */
using System;
using System.Collections.Generic;
using System.Data;


namespace Alvorio.PingBiao.QingBiao.BriteRo
{
    /// <summary>
    /// 表名：PingBiao_Eval_OtherAccordCheck 一般为工程名+业务名，用_连接起来，如：PingBiao_Eval_MeasureItem
    /// 功能概述:其他项目差错检查逻辑处理
    /// </summary>
    /// 
    public class DB_PingBiao_Eval_OKOtherItem:QingBiaoBase
    {
        protected string tableName = "";
        /// <summary>
        /// Set in the constructor; the fieldList order must match the value array in
        /// InsertError_OtherItem.
        /// </summary>
        protected string fieldList = "";

        public DB_PingBiao_Eval_OKOtherItem()
        {
            tableName = "PingBiao_Eval_OtherAccordCheck";

            fieldList =
                "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName," +
                "XH,ItemName,ErrorContent,RightContent,ErrorNum,TiaoZhengTotal,TiaoZhengType," +
                "ISTiaoZheng,TiaoZhengRemark,ErrorDescription,ErrorType";

        }

        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            System.Data.DataTable dtError = BeginInsert(tableName, fieldList);

            // TB views are filtered by section, DanWeiGuid and unit project.
            List<pars> paras = new List<pars>();
            paras.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            paras.Add(new pars() { name = "DanWeiGuid", value = DanWeiGuid });
            paras.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });

            // Both TB views read the same table and differ only in the clause passed as the second
            // argument.
            DataView dv_TBzl = ExecuteDataView("select * from PingBiao_TB_OtherItem where ", PBOtherItemZLConfig, paras);
            DataView dv_TBzy = ExecuteDataView("select * from PingBiao_TB_OtherItem where ", PBOtherItemZYConfig, paras);


            // A new list, so the ZB queries carry no DanWeiGuid filter.
            paras = new List<pars>();
            paras.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            paras.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });

            DataView dv_ZBzl = ExecuteDataView("select * from PingBiao_ZB_OtherItem where ", PBOtherItemZLConfig, paras);
            DataView dv_ZBzy = ExecuteDataView("select * from PingBiao_ZB_OtherItem where ", PBOtherItemZYConfig, paras);

            #region 招标

            if (QingBiaoCfgDL.QtxmZLJEError)
            {
                // A row is needed on both sides; if either view is empty, nothing is logged. Only
                // row 0 of each view is compared.
                if (dv_TBzl.Count > 0 && dv_ZBzl.Count > 0)
                {                   
                    // An empty TotalPrice counts as 0.
                    decimal tBPriceSum = string.IsNullOrEmpty(Convert.ToString(dv_TBzl[0]["TotalPrice"])) ? 0 : ComFunction.ToDecimalNew(dv_TBzl[0]["TotalPrice"], 0);
                    decimal zBPriceSum = string.IsNullOrEmpty(Convert.ToString(dv_ZBzl[0]["TotalPrice"])) ? 0 : ComFunction.ToDecimalNew(dv_ZBzl[0]["TotalPrice"], 0);
                    if (tBPriceSum != zBPriceSum)
                    {
                        // The adjustment is ZB minus TB: TB 10000 against ZB 12000 gives +2000,
                        // and a TB total above ZB gives a negative amount.
                        InsertError_OtherItem(ref dtError, BiaoDuanGuid, dv_TBzl[0]["DanWeiGCNo"].ToString(), dv_TBzl[0]["DanWeiGCName"].ToString(), DanWeiGuid, DanWeiName,
                                                dv_TBzl[0]["OrderNum"].ToString(), dv_TBzl[0]["OtherItemName"].ToString(), "错误暂列金额：" + ComFunction.FormatXiaoShuCount(tBPriceSum, 2), "正确暂列金额：" + ComFunction.FormatXiaoShuCount(zBPriceSum, 2), 1, zBPriceSum - tBPriceSum, "100", "其他项目", "暂列金额", Convert.ToInt32(dv_TBzl[0]["Row_ID"]));
                    }
                }
            }


            if (QingBiaoCfgDL.QtxmZYGCZGJError)
            {
                if (dv_TBzy.Count > 0 && dv_ZBzy.Count > 0)
                {
                    // The same check for the 专业工程暂估价 views, with totals kept as strings and
                    // converted at each use.
                    string TBPriceSum = string.IsNullOrEmpty(dv_TBzy[0]["TotalPrice"].ToString()) ? "0" : dv_TBzy[0]["TotalPrice"].ToString();
                    string ZBPriceSum = string.IsNullOrEmpty(dv_ZBzy[0]["TotalPrice"].ToString()) ? "0" : dv_ZBzy[0]["TotalPrice"].ToString();
                    if (ComFunction.ToDecimalNew(TBPriceSum, 0) != ComFunction.ToDecimalNew(ZBPriceSum, 0))
                    {
                        InsertError_OtherItem(ref dtError, BiaoDuanGuid, dv_TBzy[0]["DanWeiGCNo"].ToString(), dv_TBzy[0]["DanWeiGCName"].ToString(), DanWeiGuid, DanWeiName,
                                                dv_TBzy[0]["OrderNum"].ToString(), dv_TBzy[0]["OtherItemName"].ToString(), "错误专业工程暂估价：" + ComFunction.FormatXiaoShuCount(ComFunction.ToDecimalNew(TBPriceSum, 0), 2), "正确专业工程暂估价：" + ComFunction.FormatXiaoShuCount(ComFunction.ToDecimalNew(ZBPriceSum, 0), 2), 1, ComFunction.ToDecimalNew(ZBPriceSum, 0) - ComFunction.ToDecimalNew(TBPriceSum, 0), "100", "其他项目", "专业工程暂估价", Convert.ToInt32(dv_TBzy[0]["Row_ID"]));

                    }
                }
            }

            #endregion

            // Saves the collected rows to PingBiao_Eval_OtherAccordCheck.
            ExecDBSaveTable_SqlBulkCopy(dtError, tableName, 500, fieldList);

            
        }

        /// <summary>
        /// 插入一条错误数据
        /// </summary>
        public void InsertError_OtherItem(ref System.Data.DataTable dtError, string BiaoDuanGuid,
                                          string DanWeiGCNo, string DanWeiGCName, string DanWeiGuid,
                                          string DanWeiName, string XH, string ItemName,
                                          string ErrorContent, string RightContent, int ErrorNum, decimal TiaoZhengTotal,
                                          string TiaoZhengType, string ErrorDescription, string ErrorType, int RowID_QingDanItem)
        {
            // Drops one trailing "~" from each text and keeps the inner ones as separators.
            if (!string.IsNullOrEmpty(RightContent) && RightContent.EndsWith("~"))
                RightContent = RightContent.Substring(0, RightContent.Length - 1);
            if (!string.IsNullOrEmpty(ErrorContent) && ErrorContent.EndsWith("~"))
                ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 1);

            // Values follow fieldList order: a fresh RowGuid, ISTiaoZheng "0" and an empty
            // TiaoZhengRemark.
            object[] objNew = { Guid.NewGuid().ToString(), BiaoDuanGuid, DanWeiGCNo,
                                DanWeiGCName, DanWeiGuid, DanWeiName, XH,ItemName, ErrorContent, RightContent,
                                ErrorNum, TiaoZhengTotal, TiaoZhengType, "0", "", ErrorDescription, ErrorType};

            dtError.Rows.Add(objNew);
        }

        public void PingBiao_OtherAccordCheck_Reset()
        {
            // Deletes every row of the instance's BiaoDuanGuid from
            // PingBiao_Eval_OtherAccordCheck, including rows written by the day-work check, which
            // shares this table.
            List<pars> paras = new List<pars>();
            paras.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });

            ExecuteNonQuery("delete from PingBiao_Eval_OtherAccordCheck where ", "", paras);

        }

        public override void QingBiao_Reset()
        {
            // Runs the same delete as PingBiao_OtherAccordCheck_Reset, as the override of
            // QingBiao_Reset.
            List<pars> paras = new List<pars>();
            paras.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });

            ExecuteNonQuery("delete from PingBiao_Eval_OtherAccordCheck where ", "", paras); 
        }

    }

}
