/*
 * Compares a bidder's second-type measure items with the tender's, per unit project and matched by
 * key, and records errors in PingBiao_Eval_MeasureAccordCheck. It finds missing items (priced with
 * GetTiaoZhengJE), name, unit and quantity mismatches coded through ComFunction.GetErrorType, and
 * duplicate items. The public overloads load lstZBs and lstTBs and then call the base class. The
 * protected override loads its own per-project lists, fills a DataTable from BeginInsert and
 * bulk-saves it. Unlike the other-item checks, its rows also carry the bidder item's row ID as a
 * final column.
 */
using System;
using System.Data;
using System.Web;
using System.Collections.Generic;

using Alvorio.PingBiao.QingBiao.Entity;

namespace Alvorio.PingBiao.QingBiao.Eco_TL
{
    public class DB_PingBiao_Eval_OKMeasureItem : QingBiaoBase
    {
        protected string tableName = "";
        protected string fieldList = "";
        /// <summary>
        /// 多标段原始数据
        /// </summary>
        public Dictionary<string, Dictionary<string, PingBiao_ZB_MeasureItem>> lstZBs = null;
        /// <summary>
        /// This is reloaded on every three-argument CheckItem call and holds only the current
        /// bidder's items.
        /// </summary>
        public Dictionary<string, Dictionary<string, PingBiao_TB_MeasureItem>> lstTBs = null;


        /// <summary>
        /// Unlike the day-work and other-item tables, ISTiaoZheng comes before TiaoZhengType here,
        /// and RowID_QingDanItem is the last column. InsertError_Csxm2Item follows this order.
        /// </summary>
        public DB_PingBiao_Eval_OKMeasureItem()
        {
            tableName = "PingBiao_Eval_MeasureAccordCheck";
            fieldList = "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,XH,MeasureItemName,ErrorContent,RightContent,ErrorNum,TiaoZhengTotal,ISTiaoZheng,TiaoZhengType,TiaoZhengRemark,ErrorDescription,ErrorType,RowID_QingDanItem";
        }

        //对标段全依据性检查（不是对投标人）
        public override void CheckItem(string BiaoDuanGuid)
        {
            //准备初始数据
            lstZBs = new PingBiao_ZB_MeasureItem(this).GetItems(BiaoDuanGuid);
            base.CheckItem(BiaoDuanGuid);
        }

        /// <summary>
        /// lstZBs is loaded once and reused for every bidder in the section. lstTBs is fetched
        /// again for each bidder.
        /// </summary>
        public override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            //准备初始数据
            if (lstZBs == null) lstZBs = new PingBiao_ZB_MeasureItem(this).GetItems(BiaoDuanGuid);
            lstTBs = new PingBiao_TB_MeasureItem(this).GetItems(BiaoDuanGuid, DanWeiGuid);
            base.CheckItem(BiaoDuanGuid, DanWeiGuid, DanWeiName);
        }


        /// <summary>
        /// The check runs for one bidder and one unit project, using lists narrowed by unit project
        /// number rather than the class-level dictionaries.
        /// </summary>
        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            DataTable dtError = BeginInsert(tableName, fieldList);

            Dictionary<string, PingBiao_TB_MeasureItem> lstTBMeasureItem = new PingBiao_TB_MeasureItem(this).GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
            Dictionary<string, PingBiao_ZB_MeasureItem> lstZBMeasureItem = new PingBiao_ZB_MeasureItem(this).GetItems(BiaoDuanGuid, DanWeiGCNo);


            //缺项目,重复项目，多余项目
            if (QingBiaoCfgTL.QueCsxm2)
            {
                //投标人漏报措施项目名称
                foreach (var item in lstZBMeasureItem)
                {
                    // A missing item gets an empty ErrorContent, the tender name as RightContent,
                    // ErrorType "8" and row ID 0.
                    if (!lstTBMeasureItem.ContainsKey(item.Key))
                    {
                        // For a missing measure item, the adjustment comes from GetTiaoZhengJE
                        // with type "801", which looks up the highest price bid for it.
                        InsertError_Csxm2Item(ref dtError, BiaoDuanGuid, item.Value.DanWeiGcNO, item.Value.DanWeiGCName, DanWeiGuid, DanWeiName,
                           item.Value.OrderNum, item.Value.MeasureItemName, "", item.Value.MeasureItemName, 1, GetTiaoZhengJE(item.Value.OrderNum, DanWeiGCNo, DanWeiGuid, "801","8"),
                           "801", "措施项目二", "8", 0);
                    }
                }
            }

            // This one flag controls the whole name, unit and quantity comparison, not only the
            // name check.
            if (QingBiaoCfgTL.Csxm2MCError)
            {
                //=========单纯的清单检验规则 名称/单位/数量 且停采用综合单价法
                foreach (var item in lstTBMeasureItem)
                {
                    if (!lstZBMeasureItem.ContainsKey(item.Key))
                    { 
                        // Bidder items with no tender key are skipped. This method does not report
                        // extra items.
                        continue;
                    }

                    //投标人报数和清序单中序号相同的项目
                    string tbxh = item.Value.OrderNum;
                    string tbmc = item.Value.MeasureItemName;
                    // ErrorTypes collects one comma-ended code per mismatch: "1," for name, "3,"
                    // for unit, "4," for quantity. With name and quantity both wrong, it is
                    // "1,4,".
                    string ErrorTypes = ""; string zbmc = "";string tbmc2="";
                    if (ComFunction.FormatSpecialStr(tbmc) != ComFunction.FormatSpecialStr(lstZBMeasureItem[item.Key].MeasureItemName))
                    {
                        ErrorTypes += "1,";
                        zbmc += "正确名称：" + lstZBMeasureItem[item.Key].MeasureItemName + "~";
                        tbmc2 += "错误名称：" + tbmc + "~";
                    }

                    // Units are normalised with FormatSpecialStr on both sides, the same way as
                    // names.
                    if (ComFunction.FormatSpecialStr(item.Value.Unit) != ComFunction.FormatSpecialStr(lstZBMeasureItem[item.Key].Unit))
                    {
                        ErrorTypes += "3,";
                        zbmc += "正确单位：" + lstZBMeasureItem[item.Key].Unit + "~";
                        tbmc2 += "错误单位：" + item.Value.Unit + "~";
                    }

                    // Quantities are compared directly, with no rounding. GetQuantity is used only
                    // to format the text that is shown.
                    if (item.Value.Quantity != lstZBMeasureItem[item.Key].Quantity)
                    {
                        ErrorTypes += "4,";
                        zbmc += "正确数量：" + ComFunction.GetQuantity(lstZBMeasureItem[item.Key].Quantity.ToString()) + "~";
                        tbmc2 += "错误数量：" + ComFunction.GetQuantity(item.Value.Quantity.ToString());
                    }

                    if (ErrorTypes != "")
                    {
                        // The result of GetErrorType is split on '~'. Part 1 must convert to an
                        // int for ErrorNum, or Convert.ToInt32 throws. Part 0 becomes ErrorType.
                        InsertError_Csxm2Item(ref dtError, BiaoDuanGuid, item.Value.DANWEIGCNO, item.Value.DanWeiGCName, DanWeiGuid, DanWeiName,
                            tbxh, tbmc, tbmc2, zbmc, Convert.ToInt32(ComFunction.GetErrorType(ErrorTypes).Split(new char[] { '~' })[1]), 0m,
                           "100", "措施项目二", ComFunction.GetErrorType(ErrorTypes).Split(new char[] { '~' })[0], item.Value.Row_ID);
                    }
                }
            }

            //重复的
            if (QingBiaoCfgTL.Csxm2CFError)
            {
                // GetItems loads data into this instance before GetRepeatQD reads from it, and its
                // return value is not used. Keep the two calls in this order.
                PingBiao_TB_MeasureItem m2 = new PingBiao_TB_MeasureItem(this);
                m2.GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
                //主观条款检查--清单中的项目编码重复
                foreach (PingBiao_TB_MeasureItem z in m2.GetRepeatQD())
                {
                    // Duplicate rows use ErrorType "20" and keep the repeated item's own Row_ID
                    // and bidder fields.
                    InsertError_Csxm2Item(ref dtError, BiaoDuanGuid, z.DANWEIGCNO, z.DanWeiGCName, z.DanWeiGuid, z.DanWeiName,
                        z.OrderNum, z.MeasureItemName, "", "", 1, decimal.Zero,
                        "100", "措施项目二", "20", z.Row_ID);
                }
            }


            // All rows for this bidder and unit project are saved in one call with the same table
            // and field list that BeginInsert used.
            ExecDBSaveTable_SqlBulkCopy(dtError, tableName, 500, fieldList);
        }
     
        #region 错误调整总金额
        /// <summary>
        /// 固定为：总价综费用扣减数
        /// </summary>
        public decimal GetTiaoZhengJE(string OrderNum, string DanWeiGCNo, string DanWeiGuid, string TiaoZhengType, string ErrorType)
        {
            decimal i = 0m;
            if (TiaoZhengType == "801")//漏报项目
            {
                // BiaoDuanGuid here is the instance's own value, not a parameter, so the lookup
                // covers all bidders of the current section.
                List<pars> pars = new List<pars>();
                pars.Add(new pars() { name = "OrderNum", value = OrderNum });
                pars.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
                pars.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });
                // The value is the largest total price any bidder of the section stored for this
                // order number. An empty result leaves the amount at 0.
                string tb = ExecuteToString("select max(zonghetotalprice) from PingBiao_TB_MeasureItem where ", "", pars);
                // An empty result means no value was stored, so the amount stays 0.
                if (tb != "")
                {
                    i = ComFunction.ToDecimalNew(tb, 0m);
                }
                return i;
            }
            if (TiaoZhengType == "802")//名称，单位错误项目
            {
                return 0m;
            }
            if (TiaoZhengType == "803")//特征错误项目
            {
                return 0m;
            }
            //误报项目
            if (TiaoZhengType == "901")
            {
                //取该投标人报价
                List<pars> pars = new List<pars>();
                // The "901" lookup is narrowed to one bidder's item by order number, bidder and
                // unit project.
                pars.Add(new pars() { name = "OrderNum", value = OrderNum });
                pars.Add(new pars() { name = "DanWeiGuid", value = DanWeiGuid });
                pars.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });
                pars.Add(new pars() { name = "DanWeiGuid", value = DanWeiGuid });
                string tb = ExecuteToString("select zonghetotalprice from PingBiao_TB_MeasureItem where ", "", pars);
                if (tb != "")
                {
                    i = ComFunction.ToDecimalNew(tb, 0m);
                }
                // The price is negated, so removing an extra item lowers the total. A stored price
                // of 1200 returns -1200.
                return -i;
            }
            if (TiaoZhengType == "902")//误报项目，增加规则中的数据
            {
                return 0m;
            }
            if (TiaoZhengType == "100") //其他级其他费用
            {
                return 0m;
            }

            return 0m;
        }
        #endregion

        /// <summary>
        /// Builds a row in this table's fieldList order: "0" for ISTiaoZheng comes before
        /// TiaoZhengType, an empty TiaoZhengRemark follows it, and RowID_QingDanItem is the last
        /// value. One trailing "~" is removed from each text.
        /// </summary>
        public void InsertError_Csxm2Item(ref DataTable dtError, string BiaoDuanGuid, string DanWeiGCNo, string DanWeiGCName, string DanWeiGuid,
            string DanWeiName, string XH, string MeasureItemName, string ErrorContent, string RightContent, int ErrorNum,
            decimal TiaoZhengTotal, string TiaoZhengType, string ErrorDescription, string ErrorType, int RowID_QingDanItem)
        {
            if (!string.IsNullOrEmpty(RightContent) && RightContent.EndsWith("~")) RightContent = RightContent.Substring(0, RightContent.Length - 1);
            if (!string.IsNullOrEmpty(ErrorContent) && ErrorContent.EndsWith("~")) ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 1);
            object[] dataArr = { Guid.NewGuid().ToString(), BiaoDuanGuid, DanWeiGCNo, DanWeiGCName, DanWeiGuid, DanWeiName, 
                          XH, MeasureItemName, ErrorContent, RightContent, ErrorNum, TiaoZhengTotal,
                          "0",TiaoZhengType, "", ErrorDescription, ErrorType, RowID_QingDanItem };
            dtError.Rows.Add(dataArr);
        }
    }
}
