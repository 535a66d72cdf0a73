/*
 * Checks one DanWeiGuid's TB measure items (措施项目二) against the ZB list for each unit project, and
 * records the mismatches it finds as rows in the MeasureAccordCheck table. Init must run first,
 * because tableName and fieldList stay empty after construction. The public CheckItem overloads
 * fill lstZBs and lstTBs and then defer to the base class. The protected override compares
 * per-project dictionaries by key for missing items, differing name, unit or quantity, and flagged
 * duplicates, with each check gated by a QingBiaoCfgDL flag. GetTiaoZhengJE prices missing items
 * from the TB table, InsertError_Csxm2Item builds each row, and one bulk copy saves them.
 */
using System.Collections.Generic;
using System;
using System.Data;
using Alvorio.PingBiao.QingBiao.Entity;

namespace Alvorio.PingBiao.QingBiao.BriteRo
{
    /// <summary>
    /// 表名：PingBiao_Eval_MeasureAccordCheck
    /// 功能概述:措施项目二差错检查逻辑处理
    /// </summary>
    /// 
    public class DB_PingBiao_Eval_OKMeasureItem:QingBiaoBase
    {
        /// <summary>
        /// Empty until Init sets them; the fieldList order must match the value array in
        /// InsertError_Csxm2Item, which here ends with RowID_QingDanItem.
        /// </summary>
        protected string tableName = "";
        protected string fieldList = "";
        /// <summary>
        /// Filled by the public CheckItem overloads: lstZBs per section, lstTBs per section and
        /// DanWeiGuid.
        /// </summary>
        public Dictionary<string, Dictionary<string, PingBiao_ZB_MeasureItem>> lstZBs = null;
        public Dictionary<string, Dictionary<string, PingBiao_TB_MeasureItem>> lstTBs = null;
        public DB_PingBiao_Eval_OKMeasureItem()
        { 
        }

        public override void  Init(string BiaoDuanGuid, Microsoft.Practices.EnterpriseLibrary.Data.Database db, System.Data.Common.DbConnection conn)
        {
            // Runs base Init first, then chooses the table by IsOracle: PB_Eval_MeasureAccordCheck
            // on Oracle, PingBiao_Eval_MeasureAccordCheck otherwise.
            base.Init(BiaoDuanGuid, db, conn);
            if (IsOracle())
                tableName = "PB_Eval_MeasureAccordCheck";
            else
                tableName = "PingBiao_Eval_MeasureAccordCheck";

            fieldList =
                "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName," +
                "XH,MeasureItemName,ErrorContent,RightContent,ErrorNum,TiaoZhengTotal,ISTiaoZheng,TiaoZhengType," +
                "TiaoZhengRemark,ErrorDescription,ErrorType,RowID_QingDanItem";
        }

        public override void CheckItem(string BiaoDuanGuid)
        {
            // Loads the section's ZB measure items into lstZBs before the base class runs the
            // section check.
            lstZBs = new PingBiao_ZB_MeasureItem(this).GetItems(BiaoDuanGuid);
            base.CheckItem(BiaoDuanGuid);
        }

        public override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            // Loads lstZBs only while it is null; lstTBs is reloaded on every call for the given
            // DanWeiGuid.
            if (lstZBs == null)
                lstZBs = new PingBiao_ZB_MeasureItem(this).GetItems(BiaoDuanGuid);
            lstTBs = new PingBiao_TB_MeasureItem(this).GetItems(BiaoDuanGuid, DanWeiGuid);
            base.CheckItem(BiaoDuanGuid, DanWeiGuid, DanWeiName);
        }

        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        { 
            // Rows added to dtError are saved only by the bulk copy at the end of this method.
            System.Data.DataTable dtError = BeginInsert(tableName, fieldList);

            // Per-project dictionaries matched by key; the TB one is also limited to DanWeiGuid.
            Dictionary<string, PingBiao_TB_MeasureItem> lstTB =
                new PingBiao_TB_MeasureItem(this).GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);

            Dictionary<string, PingBiao_ZB_MeasureItem> lstZB =
                new PingBiao_ZB_MeasureItem(this).GetItems(BiaoDuanGuid, DanWeiGCNo);

            // A missing item is charged the highest total price quoted under that order number in
            // the section and project, as found by GetTiaoZhengJE with type "801".
            if (QingBiaoCfgDL.QueCsxm2)
            {
                foreach (KeyValuePair<string, PingBiao_ZB_MeasureItem> item in lstZB)
                {
                    // A missing ZB key gets ErrorType "8", TiaoZhengType "801", RowID 0 and the ZB
                    // name as RightContent.
                    if (!lstTB.ContainsKey(item.Key))
                    {                       
                        InsertError_Csxm2Item(ref dtError, BiaoDuanGuid, item.Value.DanWeiGcNO, item.Value.DanWeiGCName, DanWeiGuid, DanWeiName,
                                              item.Value.OrderNum, item.Value.MeasureItemName, "", item.Value.MeasureItemName, 1, GetTiaoZhengJE(item.Value.OrderNum, DanWeiGCNo, DanWeiGuid, "801", "8"), "801", "措施项目二", "8", 0);
                    }
                }
            }

            if (QingBiaoCfgDL.Csxm2MCError)
            {
                // Only keys present on both sides are compared in this loop.
                foreach (KeyValuePair<string, PingBiao_TB_MeasureItem> item in lstTB)
                {
                    if (!lstZB.ContainsKey(item.Key))
                    { 
                    }
                    else
                    {
                        string measureItemNO = item.Value.OrderNum;
                        string MeasureItemName = item.Value.MeasureItemName;
                        string ErrorType = "";
                        string RightContent = "";
                        string ErrorContent = "";

                        // Each differing field appends a code ("1," for name, "3," for unit, "4,"
                        // for quantity) to ErrorType, and adds a "~"-terminated text to each side.
                        if (ComFunction.FormatSpecialStr(MeasureItemName) != ComFunction.FormatSpecialStr(lstZB[item.Key].MeasureItemName))
                        {
                            ErrorType += "1,";

                            //错误
                            RightContent += "正确名称：" + lstZB[item.Key].MeasureItemName + "~";
                            ErrorContent += "错误名称：" + MeasureItemName + "~";

                        }

                        if ((ComFunction.FormatSpecialStr(item.Value.Unit) != ComFunction.FormatSpecialStr(lstZB[item.Key].Unit)))
                        {
                            ErrorType += "3,";

                            RightContent += "正确单位：" + lstZB[item.Key].Unit + "~";
                            ErrorContent += "错误单位：" + item.Value.Unit + "~";

                        }

                        // Quantity is compared directly, without the normalisation used for name
                        // and unit; GetQuantity formats it only for the message text.
                        if (item.Value.Quantity != lstZB[item.Key].Quantity)
                        {
                            ErrorType += "4,";

                            RightContent += "正确数量：" + ComFunction.GetQuantity(lstZB[item.Key].Quantity.ToString()) + "~";
                            ErrorContent += "错误数量：" + ComFunction.GetQuantity(item.Value.Quantity.ToString());

                        }

                        if (ErrorType != "")
                        {
                            // GetErrorType turns the code list into a "~"-separated pair. Part 0
                            // is stored as ErrorType and part 1 is parsed as ErrorNum, so it must
                            // be an integer string or Convert.ToInt32 throws.
                            InsertError_Csxm2Item(ref dtError, BiaoDuanGuid, item.Value.DANWEIGCNO, item.Value.DanWeiGCName, DanWeiGuid, DanWeiName,
                                                  measureItemNO, MeasureItemName, ErrorContent, RightContent, Convert.ToInt32(ComFunction.GetErrorType(ErrorType).Split('~')[1]), 0, "100", "措施项目二", ComFunction.GetErrorType(ErrorType).Split('~')[0], item.Value.Row_ID);
                        }
                    }
                }
            }

            if (QingBiaoCfgDL.Csxm2CFError)
            {                
                foreach (PingBiao_TB_MeasureItem item in lstTB.Values)
                {
                    // Isduplicate is read from each loaded TB item. Flagged items get ErrorType
                    // "20" with the item's own unit fields and Row_ID.
                    if (item.Isduplicate)
                    {   
                        InsertError_Csxm2Item(ref dtError, BiaoDuanGuid, item.DANWEIGCNO, item.DanWeiGCName, item.DanWeiGuid, item.DanWeiName,
                                              item.OrderNum, item.MeasureItemName, "", "", 1, 0, "100", "措施项目二", "20", item.Row_ID);
                    }

                }
            }



            // Saves the collected rows to the table chosen in Init.
            ExecDBSaveTable_SqlBulkCopy(dtError, tableName, 500, fieldList);

        }
       
        /// <summary>
        /// Returns the adjustment amount for a TiaoZhengType. "801" gives the highest TB
        /// zonghetotalprice for OrderNum in this section and unit project. "901" gives the negated
        /// TB zonghetotalprice for OrderNum, unit project and DanWeiGuid. Every other type gives 0.
        /// </summary>
        public decimal GetTiaoZhengJE(string OrderNum, string DanWeiGCNo, string DanWeiGuid,
                                      string TiaoZhengType, string ErrorType)
        {
            decimal priceSum;
            priceSum = 0;
            if (TiaoZhengType == "801")//调增
            {
                List<pars> paras = new List<pars>();
                paras.Add(new pars() { name = "OrderNum", value = OrderNum });
                // BiaoDuanGuid here is the instance member, because the method takes no section
                // parameter.
                paras.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
                paras.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });

                string strPrice = ExecuteToString("select max(zonghetotalprice) from PingBiao_TB_MeasureItem where ", "", paras);              

                // An empty result leaves the amount at 0.
                if (strPrice != "")
                {
                    // For example, "1200.50" gives 1200.50.
                    priceSum = ComFunction.ToDecimalNew(strPrice.ToString(), 0);
                }
                return priceSum;
            }
            else if (TiaoZhengType == "802")//调增主措施费
            {
                return 0;
            }
            else if (TiaoZhengType == "803")//调增其他措施费
            {
                return 0;
            }
            else if (TiaoZhengType == "901")//调减疑似
            {
                List<pars> paras = new List<pars>();
                paras.Add(new pars() { name = "OrderNum", value = OrderNum });
                paras.Add(new pars() { name = "DanWeiGuid", value = DanWeiGuid });
                paras.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });
                paras.Add(new pars() { name = "DanWeiGuid", value = DanWeiGuid });

                string strPrice = ExecuteToString("select zonghetotalprice from PingBiao_TB_MeasureItem where ", "", paras);

                if (strPrice != "")
                {
                    priceSum = ComFunction.ToDecimalNew(strPrice.ToString(), 0);
                }
                // Returned negated, so a price of 1200.50 yields −1200.50.
                return -priceSum;
            }
            else if (TiaoZhengType == "902")//调减主措施费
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
        ///措施项目2 差错保存
        /// </summary>
        public void InsertError_Csxm2Item(ref System.Data.DataTable dtError, string BiaoDuanGuid,
                                          string DanWeiGCNo, string DanWeiGCName, string DanWeiGuid,
                                          string DanWeiName, string XH, string MeasureItemName,
                                          string ErrorContent, string RightContent, int ErrorNum, decimal TiaoZhengTotal,
                                          string TiaoZhengType, string ErrorDescription, string ErrorType, int RowID_QingDanItem)
        {
            // Drops one trailing "~" from each text and keeps the inner ones as separators.
            if (!string.IsNullOrEmpty(RightContent) && RightContent.EndsWith("~"))
                RightContent = RightContent.Substring(0, RightContent.Length - 1);
            if (!string.IsNullOrEmpty(ErrorContent) && ErrorContent.EndsWith("~"))
                ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 1);

            // Order follows this class's fieldList: ISTiaoZheng "0" comes before TiaoZhengType,
            // unlike the OtherAccordCheck layout, and RowID_QingDanItem is last.
            object[] objNew = { Guid.NewGuid().ToString(), BiaoDuanGuid, DanWeiGCNo,
                                DanWeiGCName, DanWeiGuid, DanWeiName, XH,MeasureItemName, ErrorContent, RightContent,
                                ErrorNum,TiaoZhengTotal, "0",TiaoZhengType, "", ErrorDescription, ErrorType, RowID_QingDanItem };

            dtError.Rows.Add(objNew);
        }

    }
}
