/*
 * Compares a bidder's other-item amounts against the tender's for each unit project and records
 * every mismatch as a row in PingBiao_Eval_OtherAccordCheck. The three-argument CheckItem loads
 * four sets of rows: bidder and tender provisional-sum rows, and bidder and tender
 * professional-works estimate rows. It groups each set into per-unit tables keyed by DANWEIGCNO
 * and then calls the base CheckItem. The five-argument CheckItem takes the rows for one unit
 * number from those four dictionaries, compares the first row's TotalPrice on each side, and
 * bulk-saves any error rows built through InsertError_OtherItem. The dictionaries and
 * dtError_OtherItem are shared fields, so the five-argument overload depends on the three-argument
 * one having filled them first.
 */
using System;
using System.Data;
using System.Web;
using System.Collections.Generic;
using Alvorio.PingBiao.QingBiao.Entity;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
namespace Alvorio.PingBiao.QingBiao.Eco
{
    /// <summary>
    /// 工作量清单及其他项目清单符合性验证(其他项目清单验证根据省厅判断异常处理使用新方法)
    /// </summary>	
    public class DB_PingBiao_Eval_OKOtherItem : QingBiaoBase
    {
        /// <summary>
        /// 投标暂列类别验证
        /// </summary>
        protected Dictionary<string, DataTable> lstPBOtherItemZLDv = null;
        /// <summary>
        /// 投标专业工程暂估价验证
        /// </summary>
        protected Dictionary<string, DataTable> lstPBOtherItemZYGCZGJDv = null;
        /// <summary>
        /// 招标暂列类别验证
        /// </summary>
        protected Dictionary<string, DataTable> lstZBOtherItemZLDv = null;
        /// <summary>
        /// 招标专业工程暂估价验证
        /// </summary>
        protected Dictionary<string, DataTable> lstZBOtherItemZYGCZGJDv = null;

        /// <summary>
        /// 插入数据错误表
        /// </summary>
        protected DataTable dtError_OtherItem = null;
        /// <summary>
        /// 验证数据表名
        /// </summary>
        protected string tableName = "";
        /// <summary>
        /// 验证数据表字段列表
        /// </summary>
        protected string fieldList = "";

        /// <summary>
        /// Sets the target table and column list that are passed to BeginInsert and to the bulk
        /// save, so they must describe the same columns the value array in InsertError_OtherItem
        /// fills.
        /// </summary>
        public DB_PingBiao_Eval_OKOtherItem()
        {
            tableName = "PingBiao_Eval_OtherAccordCheck"; //验证表名称	
            // Seventeen columns, matching the seventeen positional values InsertError_OtherItem
            // adds per row; adding or reordering one here means changing that array in the same
            // way.
            fieldList = "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,XH,ItemName,ErrorContent,RightContent,ErrorNum,TiaoZhengTotal,TiaoZhengType,ISTiaoZheng,TiaoZhengRemark,ErrorDescription,ErrorType";
        }

        /// <summary>
        /// 根据标段Guid当前循环的主单位进行判断
        /// </summary>
        /// <param name="BiaoDuanGuid">投标标段</param>
        public override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            // Bidder rows are selected per section and per bidder, so both parameters go in; the
            // tender queries further down rebuild this list with the section only.
            List<pars> qlist = new List<pars>();
            qlist.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            qlist.Add(new pars() { name = "DanWeiGuid", value = DanWeiGuid });

            // Each query result is split by unit number: the first row seen for a DANWEIGCNO
            // creates an empty clone of the result schema, and every row is copied column by
            // column into its unit's table in query order, so row [0] of each table is that unit's
            // first row.
            lstPBOtherItemZLDv = new Dictionary<string, DataTable>();
            DataTable dtpbQTXMZL = ExecuteDataView("SELECT Row_ID,DANWEIGCNO,DanWeiGCName,OrderNum,OtherItemName,TotalPrice FROM PingBiao_TB_OtherItem WHERE ", PBOtherItemZLConfig + " ", qlist).Table;
            foreach (DataRow row in dtpbQTXMZL.Rows)
            {
                // Keys come from ToString, so a DBNull unit number is grouped under the empty
                // string.
                if (!lstPBOtherItemZLDv.ContainsKey(row["DANWEIGCNO"].ToString()))
                    lstPBOtherItemZLDv.Add(row["DANWEIGCNO"].ToString(), dtpbQTXMZL.Clone());
                DataRow rowp = lstPBOtherItemZLDv[row["DANWEIGCNO"].ToString()].NewRow();
                foreach (DataColumn c in dtpbQTXMZL.Columns)
                {
                    rowp[c.ColumnName] = row[c.ColumnName];
                }
                lstPBOtherItemZLDv[row["DANWEIGCNO"].ToString()].Rows.Add(rowp);
            }

            // Same grouping for the professional-works estimate rows, selected by
            // PBOtherItemZYConfig instead of PBOtherItemZLConfig.
            lstPBOtherItemZYGCZGJDv = new Dictionary<string, DataTable>();
            DataTable dtpbQTXMZY = ExecuteDataView("SELECT Row_ID,DANWEIGCNO,DanWeiGCName,OrderNum,OtherItemName,TotalPrice FROM PingBiao_TB_OtherItem WHERE ", PBOtherItemZYConfig + " ", qlist).Table;
            foreach (DataRow row in dtpbQTXMZY.Rows)
            {
                if (!lstPBOtherItemZYGCZGJDv.ContainsKey(row["DANWEIGCNO"].ToString()))
                    lstPBOtherItemZYGCZGJDv.Add(row["DANWEIGCNO"].ToString(), dtpbQTXMZY.Clone());
                DataRow rowp = lstPBOtherItemZYGCZGJDv[row["DANWEIGCNO"].ToString()].NewRow();
                foreach (DataColumn c in dtpbQTXMZY.Columns)
                {
                    rowp[c.ColumnName] = row[c.ColumnName];
                }
                lstPBOtherItemZYGCZGJDv[row["DANWEIGCNO"].ToString()].Rows.Add(rowp);
            }

            // Tender rows are not tied to a bidder, so the list holds the section only; both
            // tender queries read PingBiao_ZB_OtherItem with the same two config conditions used
            // on the bidder side.
            qlist = new List<pars>();
            qlist.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            lstZBOtherItemZLDv = new Dictionary<string, DataTable>();
            DataTable dtzbQTXMZL = ExecuteDataView("SELECT Row_ID,DANWEIGCNO,DanWeiGCName,OrderNum,OtherItemName,TotalPrice FROM PingBiao_ZB_OtherItem WHERE ", PBOtherItemZLConfig + " ", qlist).Table;
            foreach (DataRow row in dtzbQTXMZL.Rows)
            {
                if (!lstZBOtherItemZLDv.ContainsKey(row["DANWEIGCNO"].ToString()))
                    lstZBOtherItemZLDv.Add(row["DANWEIGCNO"].ToString(), dtzbQTXMZL.Clone());
                DataRow rowp = lstZBOtherItemZLDv[row["DANWEIGCNO"].ToString()].NewRow();
                foreach (DataColumn c in dtzbQTXMZL.Columns)
                {
                    rowp[c.ColumnName] = row[c.ColumnName];
                }
                lstZBOtherItemZLDv[row["DANWEIGCNO"].ToString()].Rows.Add(rowp);
            }
            lstZBOtherItemZYGCZGJDv = new Dictionary<string, DataTable>();
            DataTable dtzbQTXMZY = ExecuteDataView("SELECT Row_ID,DANWEIGCNO,DanWeiGCName,OrderNum,OtherItemName,TotalPrice FROM PingBiao_ZB_OtherItem WHERE ", PBOtherItemZYConfig + " ", qlist).Table;
            foreach (DataRow row in dtzbQTXMZY.Rows)
            {
                if (!lstZBOtherItemZYGCZGJDv.ContainsKey(row["DANWEIGCNO"].ToString()))
                    lstZBOtherItemZYGCZGJDv.Add(row["DANWEIGCNO"].ToString(), dtzbQTXMZY.Clone());
                DataRow rowp = lstZBOtherItemZYGCZGJDv[row["DANWEIGCNO"].ToString()].NewRow();
                foreach (DataColumn c in dtzbQTXMZY.Columns)
                {
                    rowp[c.ColumnName] = row[c.ColumnName];
                }
                lstZBOtherItemZYGCZGJDv[row["DANWEIGCNO"].ToString()].Rows.Add(rowp);
            }

            // The error table is prepared before the base call so the per-unit overload finds it
            // non-null and only clears it.
            dtError_OtherItem = BeginInsert(tableName, fieldList);
            // All four dictionaries must be filled at this point, as the five-argument overload
            // reads them without null checks.
            base.CheckItem(BiaoDuanGuid, DanWeiGuid, DanWeiName);

            // Only the bidder groups are released after the run; the tender groups stay referenced
            // until the next call rebuilds them.
            lstPBOtherItemZLDv.Clear();
            lstPBOtherItemZYGCZGJDv.Clear();
            lstPBOtherItemZLDv = null;
            lstPBOtherItemZYGCZGJDv = null;
        }

        /// <summary>
        /// Handles one unit number: picks that unit's rows from the four groups, runs the enabled
        /// comparisons and saves the errors found for this unit only.
        /// </summary>
        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            // Clearing instead of recreating drops rows already bulk-saved for the previous unit,
            // so each save writes only this unit's errors.
            if (dtError_OtherItem == null)
                dtError_OtherItem = BeginInsert(tableName, fieldList);
            else
                dtError_OtherItem.Clear();
            // A unit with no rows on one side gets an empty DataView whose Count is 0, so the
            // comparisons below are skipped instead of failing on a missing key.
            DataView dvPBQTXMZLDv;
            if (lstPBOtherItemZLDv.ContainsKey(DanWeiGCNo))
                dvPBQTXMZLDv = lstPBOtherItemZLDv[DanWeiGCNo].DefaultView;
            else
                dvPBQTXMZLDv = new DataView();
            DataView dvPBQTXMZYGCZGJ;
            if (lstPBOtherItemZYGCZGJDv.ContainsKey(DanWeiGCNo))
                dvPBQTXMZYGCZGJ = lstPBOtherItemZYGCZGJDv[DanWeiGCNo].DefaultView;
            else
                dvPBQTXMZYGCZGJ = new DataView();
            DataView dvZBQTXMZLDv;
            if (lstZBOtherItemZLDv.ContainsKey(DanWeiGCNo))
                dvZBQTXMZLDv = lstZBOtherItemZLDv[DanWeiGCNo].DefaultView;
            else
                dvZBQTXMZLDv = new DataView();
            DataView dvZBQTXMZYGCZGJ;
            if (lstZBOtherItemZYGCZGJDv.ContainsKey(DanWeiGCNo))
                dvZBQTXMZYGCZGJ = lstZBOtherItemZYGCZGJDv[DanWeiGCNo].DefaultView;
            else
                dvZBQTXMZYGCZGJ = new DataView();

            #region 比对暂列类别金额是否不相同

            // Only the first row on each side is compared, and only when both sides have one; an
            // empty or DBNull TotalPrice counts as 0. Example: bidder 80000 and tender 100000 give
            // one error with adjustment 100000 - 80000 = 20000.
            if (QingBiaoCfg.QtxmZLJEError)
            {
                if (dvPBQTXMZLDv.Count > 0 && dvZBQTXMZLDv.Count > 0)
                {
                    decimal pbZLJE = string.IsNullOrEmpty(Convert.ToString(dvPBQTXMZLDv[0]["TotalPrice"])) ? 0m : ComFunction.ToDecimalNew(dvPBQTXMZLDv[0]["TotalPrice"], 0);
                    decimal zbZLJE = string.IsNullOrEmpty(Convert.ToString(dvZBQTXMZLDv[0]["TotalPrice"])) ? 0m : ComFunction.ToDecimalNew(dvZBQTXMZLDv[0]["TotalPrice"], 0);
                    if (pbZLJE != zbZLJE)
                    {
                        // The error row takes its unit, order number, name and Row_ID from the
                        // bidder row; the adjustment is tender minus bidder, so a negative value
                        // means the bid amount was higher.
                        InsertError_OtherItem(ref dtError_OtherItem, BiaoDuanGuid, dvPBQTXMZLDv[0]["DanWeiGCNo"].ToString(), dvPBQTXMZLDv[0]["DanWeiGCName"].ToString(), DanWeiGuid, DanWeiName, dvPBQTXMZLDv[0]["OrderNum"].ToString(), dvPBQTXMZLDv[0]["OtherItemName"].ToString(),
                            "错误暂列金额：" + ComFunction.FormatXiaoShuCount(pbZLJE, 2),
                            "正确暂列金额：" + ComFunction.FormatXiaoShuCount(zbZLJE, 2),
                            1,
                            zbZLJE - pbZLJE,
                            "100", "其他项目", "暂列金额不同", Convert.ToInt32(dvPBQTXMZLDv[0]["Row_ID"]));
                    }
                }
            }
            #endregion

            #region 比对专业工程暂估价是否不相同

            // Same rule for the professional-works estimate, except that a blank value is replaced
            // by the string "0" before it is converted.
            if (QingBiaoCfg.QtxmZYGCZGJError)
            {
                if (dvPBQTXMZYGCZGJ.Count > 0 && dvZBQTXMZYGCZGJ.Count > 0)
                {
                    string pbZGJ = string.IsNullOrEmpty(dvPBQTXMZYGCZGJ[0]["TotalPrice"].ToString()) ? "0" : dvPBQTXMZYGCZGJ[0]["TotalPrice"].ToString();
                    string zbZGJ = string.IsNullOrEmpty(dvZBQTXMZYGCZGJ[0]["TotalPrice"].ToString()) ? "0" : dvZBQTXMZYGCZGJ[0]["TotalPrice"].ToString();
                    if (ComFunction.ToDecimalNew(pbZGJ, 0) != ComFunction.ToDecimalNew(zbZGJ, 0))
                    { 
                        InsertError_OtherItem(ref dtError_OtherItem, BiaoDuanGuid, dvPBQTXMZYGCZGJ[0]["DanWeiGCNo"].ToString(), dvPBQTXMZYGCZGJ[0]["DanWeiGCName"].ToString(), DanWeiGuid, DanWeiName, dvPBQTXMZYGCZGJ[0]["OrderNum"].ToString(), dvPBQTXMZYGCZGJ[0]["OtherItemName"].ToString(),
                            "错误专业工程暂估价：" + ComFunction.FormatXiaoShuCount(ComFunction.ToDecimalNew(pbZGJ, 0), 2),
                            "正确专业工程暂估价：" + ComFunction.FormatXiaoShuCount(ComFunction.ToDecimalNew(zbZGJ, 0), 2),
                            1,
                            (ComFunction.ToDecimalNew(zbZGJ, 0) - ComFunction.ToDecimalNew(pbZGJ, 0)),
                            "100", "其他项目", "专业工程暂估价不同", Convert.ToInt32(dvPBQTXMZYGCZGJ[0]["Row_ID"]));
                    }

                }
            }
            #endregion

            // Nothing is written when no comparison failed; otherwise the rows are saved in
            // batches of 500.
            if (dtError_OtherItem.Rows.Count > 0)
                ExecDBSaveTable_SqlBulkCopy(dtError_OtherItem, tableName, 500, fieldList);
        }

        /// <summary>
        /// 添加一行验证错误数据
        /// </summary>
        /// <param name="dtError"></param>
        /// <param name="BiaoDuanGuid"></param>
        /// <param name="DanWeiGCNo"></param>
        /// <param name="DanWeiGCName"></param>
        /// <param name="DanWeiGuid"></param>
        /// <param name="DanWeiName"></param>
        /// <param name="XH"></param>
        /// <param name="ItemName"></param>
        /// <param name="ErrorContent"></param>
        /// <param name="RightContent"></param>
        /// <param name="ErrorNum"></param>
        /// <param name="TiaoZhengTotal"></param>
        /// <param name="TiaoZhengType"></param>
        /// <param name="ErrorDescription"></param>
        /// <param name="ErrorType"></param>
        public void InsertError_OtherItem(ref DataTable dtError, string BiaoDuanGuid, string DanWeiGCNo, string DanWeiGCName, string DanWeiGuid, string DanWeiName, string XH, string ItemName,
            string ErrorContent, string RightContent, int ErrorNum, decimal TiaoZhengTotal, string TiaoZhengType, string ErrorDescription, string ErrorType, int RowID_QingDanItem)
        {
            // Strips one trailing ~, the separator left after the last part of a joined message;
            // empty or null content passes through unchanged.
            if (!string.IsNullOrEmpty(RightContent) && RightContent.EndsWith("~"))
                RightContent = RightContent.Substring(0, RightContent.Length - 1);
            if (!string.IsNullOrEmpty(ErrorContent) && ErrorContent.EndsWith("~"))
                ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 1);

            // Values are positional and follow fieldList; each new row gets a fresh Guid and
            // starts as not adjusted ("0") with an empty remark.
            Object[] newRow = new Object[]{
					Guid.NewGuid().ToString(),    //校验表Guid
					BiaoDuanGuid,   //投标标段Guid 
					DanWeiGCNo,     //单位工程编号
					DanWeiGCName,   //单位工程名称
					DanWeiGuid,     //投标单位Guid
					DanWeiName,     //投标单位名称
					XH,             //项目特征序号
					ItemName,       //项目名称
					ErrorContent,    //错误内容
					RightContent,    //正确内容
					ErrorNum,       //错误数量
					TiaoZhengTotal,  //调整合价
					TiaoZhengType,  //调整类型
					"0",		    //是否调整 1已调整 0未调整
					"",				//调整备注
					ErrorDescription,       //错误描述
					ErrorType       //错误类型
					};

            dtError.Rows.Add(newRow);
        }
        #region override

        /// <summary>
        /// 清单符合性验证之其他项目清单验证开始重置，从数据库删除PingBiao_Eval_OtherAccordCheck符合标段Guid为 BiaoDuanGuid 阶段的数据
        /// </summary>
        public void PingBiao_OtherAccordCheck_Reset()
        {
            // Removes every row for this section from PingBiao_Eval_OtherAccordCheck, including
            // rows written by other checks that use the same table; BiaoDuanGuid here is a member,
            // not a parameter.
            List<pars> qlist = new List<pars>();
            qlist.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });

            ExecuteNonQuery("delete from PingBiao_Eval_OtherAccordCheck where ", "", qlist);
        }

        /// <summary>
        /// 清单符合性验证之其他项目清单验证开始重置
        /// </summary>
        public override void QingBiao_Reset()
        {
            // Same delete as PingBiao_OtherAccordCheck_Reset, provided as the override of
            // QingBiao_Reset.
            List<pars> qlist = new List<pars>();
            qlist.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });

            ExecuteNonQuery("delete from PingBiao_Eval_OtherAccordCheck where ", "", qlist);
        }
        #endregion
    }
}
