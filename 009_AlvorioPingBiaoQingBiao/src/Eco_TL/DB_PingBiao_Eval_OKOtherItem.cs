/*
 * Checks one bidder's other-item figures for a unit project against the tender: the provisional
 * sum and the professional-works provisional estimate. For each figure, one bidder row and one
 * tender row are read through config-supplied query text, and their TotalPrice values are
 * compared. A difference becomes an error row whose amount is tender minus bid. Rows go into the
 * same table and columns as the day-work check and are saved in bulk. The reset methods delete
 * this section's rows from that shared table.
 */
using System;
using System.Data;
using System.Web;
using System.Collections.Generic;

using Alvorio.PingBiao.QingBiao.Entity;

namespace Alvorio.PingBiao.QingBiao.Eco_TL
{
    public class DB_PingBiao_Eval_OKOtherItem : QingBiaoBase
    {
        protected string tableName = "";
        protected string fieldList = "";

        /// <summary>
        /// These are the same table and column list as DB_PingBiao_Eval_OKJiRiGMX, so both checks
        /// write rows in the same shape.
        /// </summary>
        public DB_PingBiao_Eval_OKOtherItem()
        {
            tableName = "PingBiao_Eval_OtherAccordCheck";
            fieldList = "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,XH,ItemName,ErrorContent,RightContent,ErrorNum,TiaoZhengTotal,TiaoZhengType,ISTiaoZheng,TiaoZhengRemark,ErrorDescription,ErrorType";
        }


        /// <summary>
        /// Each call builds and saves its own error table for one bidder and one unit project.
        /// </summary>
        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            DataTable dtError = BeginInsert(tableName, fieldList);

 
            #region  其他项目
            List<pars> pars2 = new List<pars>();
            pars2.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            pars2.Add(new pars() { name = "DanWeiGuid", value = DanWeiGuid });
            pars2.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });

            // The config strings go in ExecuteDataView's second argument, after the generated
            // where clause. tb1 selects the row used for the provisional sum and tb2 the row used
            // for the professional-works estimate.
            string tb1 = PBOtherItemZLConfig;string tb2 = PBOtherItemZYConfig;

            DataView dvTJ = this.ExecuteDataView("select * from PingBiao_TB_OtherItem where ", tb1, pars2);
            DataView dvTZ = this.ExecuteDataView("select * from PingBiao_TB_OtherItem where ", tb2, pars2);


            // The filter is rebuilt without DanWeiGuid so the same two query texts can run against
            // the tender table.
            pars2 = new List<pars>();
            pars2.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            pars2.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });
            DataView dvTJ2 = this.ExecuteDataView("select * from PingBiao_ZB_OtherItem where ", tb1, pars2);
            DataView dvTZ2 = this.ExecuteDataView("select * from PingBiao_ZB_OtherItem where ", tb2, pars2);


            #region 暂列金额错误
            //判断其他项目的暂列金额是否错误
            if (QingBiaoCfgTL.QtxmZLJEError)
            {
                // Only the first row of each view is compared. If either side has no row, no check
                // is made.
                if (dvTJ.Count > 0 && dvTJ2.Count > 0)
                {
                    // An empty TotalPrice counts as 0 before comparing.
                    decimal tbdj = string.IsNullOrEmpty(Convert.ToString(dvTJ[0]["TotalPrice"])) ? 0 : ComFunction.ToDecimalNew(dvTJ[0]["TotalPrice"], 0.00m);
                    decimal zbdj = string.IsNullOrEmpty(Convert.ToString(dvTJ2[0]["TotalPrice"])) ? 0 : ComFunction.ToDecimalNew(dvTJ2[0]["TotalPrice"], 0.00m);
                    if (tbdj != zbdj)
                    {
                        // The adjustment is tender minus bid: tender 100000 and bid 80000 give
                        // 20000, and a bid that is too high gives a negative value.
                        InsertError_OtherItem(ref dtError, BiaoDuanGuid, dvTJ[0]["DanWeiGCNo"].ToString(), dvTJ[0]["DanWeiGCName"].ToString(), DanWeiGuid, DanWeiName,
                          dvTJ[0]["OrderNum"].ToString(), dvTJ[0]["OtherItemName"].ToString(), "错误暂列金额：" + ComFunction.FormatXiaoShuCount(tbdj, 2), "正确暂列金额：" + ComFunction.FormatXiaoShuCount(zbdj, 2), 1, zbdj - tbdj,
                           "100", "其他项目", "暂列金额", Convert.ToInt32(dvTJ[0]["Row_ID"]));
                    }
                }
            }
            #endregion


            #region 专业工程暂估价错误
            // Both the flag and the presence of rows on both sides are needed before this
            // comparison runs.
            if (QingBiaoCfgTL.QtxmZYGCZGJError)
            {

            
            //判断其他项目的专业工程暂估价（总价措施项目费）是否错误
            if (dvTZ.Count > 0 && dvTZ2.Count > 0)
            {
                // Empty prices become "0" as text and are converted to decimal for both the
                // comparison and the adjustment.
                string tbdj = string.IsNullOrEmpty(dvTZ[0]["TotalPrice"].ToString()) ? "0" : dvTZ[0]["TotalPrice"].ToString();
                string zbdj = string.IsNullOrEmpty(dvTZ2[0]["TotalPrice"].ToString()) ? "0" : dvTZ2[0]["TotalPrice"].ToString();
                if (ComFunction.ToDecimalNew(tbdj, 0.00m) != ComFunction.ToDecimalNew(zbdj, 0.00m))
                {
                    InsertError_OtherItem(ref dtError, BiaoDuanGuid, dvTZ[0]["DanWeiGCNo"].ToString(), dvTZ[0]["DanWeiGCName"].ToString(), DanWeiGuid, DanWeiName,
                      dvTZ[0]["OrderNum"].ToString(), dvTZ[0]["OtherItemName"].ToString(), "错误专业工程暂估价：" + ComFunction.FormatXiaoShuCount(ComFunction.ToDecimalNew(tbdj, 0.00m), 2), "正确专业工程暂估价：" + ComFunction.FormatXiaoShuCount(ComFunction.ToDecimalNew(zbdj, 0.00m), 2), 1, ComFunction.ToDecimalNew(zbdj, 0.00m) - ComFunction.ToDecimalNew(tbdj, 0.00m),
                       "100", "其他项目", "专业工程暂估价", Convert.ToInt32(dvTZ[0]["Row_ID"]));
                }
            }
            #endregion
            }
            #endregion


            // One bulk save writes every row gathered for this bidder and unit project.
            ExecDBSaveTable_SqlBulkCopy(dtError, tableName, 500, fieldList);
        }



        #region 其他项目错误

        /// <summary>
        /// Row values follow fieldList: a new GUID as RowGuid, ISTiaoZheng "0" and an empty
        /// TiaoZhengRemark. One trailing "~" is removed from each text.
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
        #endregion

        /// <summary>
        /// This deletes every row for the instance's BiaoDuanGuid in the shared table, so day-work
        /// error rows are removed as well.
        /// </summary>
        public void PingBiao_OtherAccordCheck_Reset()
        {
            List<pars> pars = new List<pars>();
            pars.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            ExecuteNonQuery("delete from PingBiao_Eval_OtherAccordCheck where ", "", pars);
        }
        /// <summary>
        /// It clears the same rows as PingBiao_OtherAccordCheck_Reset, including those written by
        /// the day-work check.
        /// </summary>
        public override void QingBiao_Reset()
        {
            List<pars> pars = new List<pars>();
            pars.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            ExecuteNonQuery("delete from PingBiao_Eval_OtherAccordCheck where ", "", pars);
        }
      
    }
}
