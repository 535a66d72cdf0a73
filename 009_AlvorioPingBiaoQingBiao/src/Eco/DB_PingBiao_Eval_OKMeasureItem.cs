/*
 * Compares one bid section's tender-side measure items (lstZBs) with each bidder's measure items
 * (lstTBs), per unit-project number and item key, and saves mismatches to a measure check table.
 * Init must run first, since it sets the table name by database type and the column list that
 * BeginInsert and the bulk save use. The public CheckItem overloads cache the tender lists for the
 * section and the bidder's lists per bidder; the protected overload then reports missing items
 * with an adjustment amount, name/unit/quantity differences and items marked duplicate.
 * GetTiaoZhengJE works out the adjustment, caching the section's maximum item prices on first use.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;

namespace Alvorio.PingBiao.QingBiao.Eco
{
    /// <summary>
    /// 措施项目质疑
    /// </summary>
    [Serializable]
    public class DB_PingBiao_Eval_OKMeasureItem : QingBiaoBase
    {
        /// <summary>
        /// Rows buffered for the current unit project; created by BeginInsert and cleared before
        /// each unit project.
        /// </summary>
        protected DataTable dtError_Csxm2Item;
        protected string tableName = "";
        protected string fieldList = "";

        /// <summary>
        /// Tender items by unit-project number, then item key; kept across bidders.
        /// </summary>
        public Dictionary<string, Dictionary<string, Entity.PingBiao_ZB_MeasureItem>> lstZBs = null;
        /// <summary>
        /// The current bidder's items, same shape as lstZBs; replaced for each bidder and also read
        /// by GetTiaoZhengJE for type "901".
        /// </summary>
        public Dictionary<string, Dictionary<string, Entity.PingBiao_TB_MeasureItem>> lstTBs = null;
        /// <summary>
        /// Cache of the largest zonghetotalprice per unit-project number and order number, filled
        /// on the first "801" lookup and then kept for the life of the instance.
        /// </summary>
        public Dictionary<string, Dictionary<string, decimal>> dicMaxZongHePrice = null;

        public DB_PingBiao_Eval_OKMeasureItem()
        {

        }

        /// <summary>
        /// Table name and column list stay empty until this runs, so it has to come before any
        /// CheckItem call.
        /// </summary>
        public override void Init(string BiaoDuanGuid, Database db, DbConnection conn)
        {
            base.Init(BiaoDuanGuid, db, conn);
            // An Oracle database gets the table name PB_Eval_MeasureAccordCheck; other databases
            // get PingBiao_Eval_MeasureAccordCheck.
            if (IsOracle())
                tableName = "PB_Eval_MeasureAccordCheck";
            else
                tableName = "PingBiao_Eval_MeasureAccordCheck";

            // These 18 columns must match the order of the array in InsertError_Csxm2Item;
            // ISTiaoZheng comes before TiaoZhengType here.
            fieldList =
                "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid," +
                "DanWeiName,XH,MeasureItemName,ErrorContent,RightContent,ErrorNum,TiaoZhengTotal," +
                "ISTiaoZheng,TiaoZhengType,TiaoZhengRemark,ErrorDescription,ErrorType,RowID_QingDanItem";
        }


        /// <summary>
        /// Loads the tender lists once so every bidder in the section is checked against the same
        /// data.
        /// </summary>
        public override void CheckItem(string BiaoDuanGuid)
        {
            lstZBs = new Entity.PingBiao_ZB_MeasureItem(this).GetItems(BiaoDuanGuid);

            base.CheckItem(BiaoDuanGuid);
        }

        public override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            if (lstZBs == null)
                lstZBs = new Entity.PingBiao_ZB_MeasureItem(this).GetItems(BiaoDuanGuid);

            // Replaced for each bidder so one bidder's items never leak into the next bidder's
            // check.
            lstTBs = new Entity.PingBiao_TB_MeasureItem(this).GetItems(BiaoDuanGuid, DanWeiGuid);

            dtError_Csxm2Item = BeginInsert(tableName, fieldList);
            base.CheckItem(BiaoDuanGuid, DanWeiGuid, DanWeiName);
        }

        /// <summary>
        /// 检查的内容方法
        /// </summary>
        /// <param name="BiaoDuanGuid"></param>
        /// <param name="DanWeiGuid"></param>
        /// <param name="DanWeiName"></param>
        /// <param name="DanWeiGCNo"></param>
        /// <param name="DanWeiGCName"></param>
        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo,
                                          string DanWeiGCName)
        {
            // Clearing prevents rows already saved for the previous unit project from being saved
            // again.
            if (dtError_Csxm2Item == null)
                dtError_Csxm2Item = BeginInsert(tableName, fieldList);
            else
                dtError_Csxm2Item.Clear();

            Dictionary<string, Entity.PingBiao_ZB_MeasureItem> lstZB;
            if (lstZBs == null)
                lstZBs = new Entity.PingBiao_ZB_MeasureItem(this).GetItems(BiaoDuanGuid);
            // An absent unit project gives an empty dictionary, so the loops below do nothing for
            // it.
            if (lstZBs.ContainsKey(DanWeiGCNo))
                lstZB = lstZBs[DanWeiGCNo];
            else lstZB = new Dictionary<string, Entity.PingBiao_ZB_MeasureItem>();

            Dictionary<string, Entity.PingBiao_TB_MeasureItem> lstTB;
            if (lstTBs == null)
                lstTBs = new Entity.PingBiao_TB_MeasureItem(this).GetItems(BiaoDuanGuid, DanWeiGuid);
            if (lstTBs.ContainsKey(DanWeiGCNo))
                lstTB = lstTBs[DanWeiGCNo];
            else lstTB = new Dictionary<string, Entity.PingBiao_TB_MeasureItem>();

            #region  措施项目二漏项
            // Each tender item with no bidder key is reported as missing; its adjustment comes
            // from GetTiaoZhengJE with type "801", the largest price recorded for that order
            // number in this unit project.
            if (QingBiaoCfg.QueCsxm2)
            {
                foreach (KeyValuePair<string, Entity.PingBiao_ZB_MeasureItem> pairZB in lstZB)
                {
                    if (!lstTB.ContainsKey(pairZB.Key))
                    {
                        InsertError_Csxm2Item(ref dtError_Csxm2Item, BiaoDuanGuid, pairZB.Value.DanWeiGcNO,
                                                   pairZB.Value.DanWeiGCName,
                                                   DanWeiGuid, DanWeiName, pairZB.Value.OrderNum, pairZB.Value.MeasureItemName, "",
                                                   pairZB.Value.MeasureItemName, 1, GetTiaoZhengJE(pairZB.Value.OrderNum, DanWeiGCNo, DanWeiGuid, "801", "8"),
                                                   "801", "措施项目二",
                                                   "8", 0);
                    }

                }
            }
            #endregion

            #region 措施项目二名称错误

            // The name, unit and quantity checks all run only when Csxm2MCError is set; each
            // mismatch adds a code to errorList.
            if (QingBiaoCfg.Csxm2MCError)
            {
                foreach (KeyValuePair<string, Entity.PingBiao_TB_MeasureItem> pairTB in lstTB)
                {
                    // Extra bidder items have no tender counterpart to compare with, so they are
                    // skipped here.
                    if (!lstZB.ContainsKey(pairTB.Key)) continue;

                    string orderNum = pairTB.Value.OrderNum;
                    string measureItemName = pairTB.Value.MeasureItemName;
                    string errorList = "";
                    string errorContent = "";
                    string rightContent = "";

                    // Names and units go through FormatSpecialStr on both sides, so only
                    // differences that survive it are reported.
                    if (ComFunction.FormatSpecialStr(measureItemName) !=
                        ComFunction.FormatSpecialStr(lstZB[pairTB.Key].MeasureItemName))
                    {
                        errorList += "1,";
                        rightContent += "正确名称：" + lstZB[pairTB.Key].MeasureItemName + "~";
                        errorContent += "错误名称：" + measureItemName + "~";
                    }
                    if (ComFunction.FormatSpecialStr(pairTB.Value.Unit) !=
                        ComFunction.FormatSpecialStr(lstZB[pairTB.Key].Unit))
                    {
                        errorList += "3,";
                        rightContent += "正确单位：" + lstZB[pairTB.Key].Unit + "~";
                        errorContent += "错误单位：" + pairTB.Value.Unit + "~";
                    }
                    // Quantities are compared exactly, with no rounding.
                    if (pairTB.Value.Quantity != lstZB[pairTB.Key].Quantity)
                    {
                        errorList += "4,";
                        rightContent += "正确数量：" + ComFunction.GetQuantity(lstZB[pairTB.Key].Quantity.ToString()) + "~";
                        errorContent += "错误数量：" + ComFunction.GetQuantity(pairTB.Value.Quantity.ToString());
                    }
                    if (errorList != "")
                    {
                        // GetErrorType turns a code list such as "1,3," into "type~count"; the
                        // part after "~" becomes ErrorNum and the part before it becomes
                        // ErrorType.
                        InsertError_Csxm2Item(ref dtError_Csxm2Item, BiaoDuanGuid, pairTB.Value.DANWEIGCNO,
                                              pairTB.Value.DanWeiGCName,
                                              DanWeiGuid, DanWeiName, orderNum, measureItemName,
                                              errorContent, rightContent,
                                              Convert.ToInt32(ComFunction.GetErrorType(errorList).Split('~')[1]), 0,
                                              "100", "措施项目二",
                                              ComFunction.GetErrorType(errorList).Split('~')[0], pairTB.Value.Row_ID);
                    }
                }
            }
            #endregion

            #region 措施项目二重复

            if (QingBiaoCfg.Csxm2CFError)
            {
                // Duplicates come from the Isduplicate flag already set on each loaded bidder
                // item; each row takes the bidder guid and name from the item.
                foreach (Entity.PingBiao_TB_MeasureItem itemTB in lstTB.Values)
                {
                    if (itemTB.Isduplicate)
                    {
                        InsertError_Csxm2Item(ref dtError_Csxm2Item, BiaoDuanGuid, itemTB.DANWEIGCNO,
                                              itemTB.DanWeiGCName, itemTB.DanWeiGuid,
                                              itemTB.DanWeiName, itemTB.OrderNum, itemTB.MeasureItemName
                                              , "", "", 1, 0,
                                              "100", "措施项目二", "20",
                                              itemTB.Row_ID);
                    }
                }
            }

            #endregion
            // The table is written only when it holds at least one row.
            if (dtError_Csxm2Item.Rows.Count > 0)
                ExecDBSaveTable_SqlBulkCopy(dtError_Csxm2Item, tableName, 500, fieldList);

            // Only the bidder's list is cleared; the tender's cached list stays for the next bidder.
            lstZB = null;
            // lstTB is the same dictionary object as the entry in lstTBs, so clearing it also
            // empties that entry.
            lstTB.Clear();
            lstTB = null;
        }

        /// <summary>
        /// Returns the adjustment for one item by TiaoZhengType: "801" gives the largest price
        /// found, "901" gives the bidder's own price negated, and every other type gives 0.
        /// </summary>
        public decimal GetTiaoZhengJE(string OrderNum, string DanWeiGCNo, string DanWeiGuid, string TiaoZhengType, string ErrorType)
        {
            decimal ret = 0;
            if (TiaoZhengType == "801")
            {
                #region 错漏项
                // The grouped query runs once per instance; later "801" calls read only from the
                // cache.
                if (dicMaxZongHePrice == null)
                {
                    dicMaxZongHePrice = new Dictionary<string, Dictionary<string, decimal>>();

                    List<pars> mPars = new List<pars>();
                    mPars.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });

                    // Grouping by DanWeiGcNo and OrderNum makes each pair unique, so the Add calls
                    // below cannot meet the same key twice.
                    DataView dvZongHePrice = ExecuteDataView("SELECT DanWeiGcNo,OrderNum,MAX(zonghetotalprice) as ZHTotalPrice FROM PingBiao_TB_MeasureItem WHERE ",
                                       " GROUP BY DanWeiGcNo,OrderNum", mPars);

                    foreach (DataRowView drv in dvZongHePrice)
                    {
                        string danweigcno = drv["DanWeiGcNo"].ToString();
                        if (!dicMaxZongHePrice.ContainsKey(danweigcno))
                        {
                            dicMaxZongHePrice.Add(danweigcno, new Dictionary<string, decimal>());
                        }
                        dicMaxZongHePrice[danweigcno].Add(drv["OrderNum"].ToString(), ComFunction.ToDecimalNew(drv["ZHTotalPrice"].ToString(), 0));
                    }
                }
                // A pair missing from the cache falls back to a direct max query with OrderNum,
                // BiaoDuanGuid and DanWeiGCNo parameters.
                if (dicMaxZongHePrice.ContainsKey(DanWeiGCNo) && dicMaxZongHePrice[DanWeiGCNo].ContainsKey(OrderNum))
                {
                    ret = dicMaxZongHePrice[DanWeiGCNo][OrderNum];
                }
                else
                {
                    List<pars> mPars = new List<pars>();
                    mPars.Add(new pars() { name = "OrderNum", value = OrderNum });
                    mPars.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
                    mPars.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });
                    string zonghetotalprice =
                        ExecuteToString("select max(zonghetotalprice) from PingBiao_TB_MeasureItem where ", "",
                                        mPars);
                    // An empty result leaves ret at 0.
                    if (zonghetotalprice != "")
                    {
                        ret = ComFunction.ToDecimalNew(zonghetotalprice, 0);
                    }
                }
                return ret;
                #endregion
            }
            else if (TiaoZhengType == "802")
            {
                #region 增项部分
                return decimal.Zero;
                #endregion
            }
            else if (TiaoZhengType == "803")
            {
                #region 未知项目
                return decimal.Zero;
                #endregion
            }
            else if (TiaoZhengType == "901")
            {
                #region 多项目
                // Reads the current bidder's cached item first and queries only when it is not
                // there.
                if (lstTBs.ContainsKey(DanWeiGCNo) && lstTBs[DanWeiGCNo].ContainsKey(OrderNum))
                {
                    ret = lstTBs[DanWeiGCNo][OrderNum].ZongHeTotalPrice;
                }
                else
                {
                    List<pars> mPars = new List<pars>();
                    mPars.Add(new pars() { name = "OrderNum", value = OrderNum });
                    mPars.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
                    mPars.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });
                    mPars.Add(new pars() { name = "DanWeiGuid", value = DanWeiGuid });
                    string zonghetotalprice =
                        ExecuteToString("select zonghetotalprice from PingBiao_TB_MeasureItem where", "",
                                        mPars);
                    if (zonghetotalprice != "")
                    {
                        ret = ComFunction.ToDecimalNew(zonghetotalprice, 0);
                    }
                }
                // Returned negated: a price of 1200 gives −1200.
                return -ret;
                #endregion
            }
            else if (TiaoZhengType == "902")
            {
                #region 其他类型
                return decimal.Zero;
                #endregion
            }
            else if (TiaoZhengType == "100")
            {
                #region 简单附加错误
                return decimal.Zero;
                #endregion
            }
            return 0;
        }

        /// <summary>
        /// Adds one mismatch row to dtError with a new Guid, ISTiaoZheng "0", an empty
        /// TiaoZhengRemark and the bidder item's row id.
        /// </summary>
        public void InsertError_Csxm2Item(ref DataTable dtError, string BiaoDuanGuid, string DanWeiGCNo,
                                        string DanWeiGCName,
                                        string DanWeiGuid, string DanWeiName, string XH, string MeasureItemName,
                                        string ErrorContent,
                                        string RightContent, int ErrorNum, decimal TiaoZhengTotal,
                                        string TiaoZhengType, string ErrorDescription, string ErrorType,
                                        int RowID_QingDanItem)
        {

            // One trailing "~" left by the callers' "a~b~" style is removed from each content text
            // before the row is stored.
            if (!string.IsNullOrEmpty(RightContent) && RightContent.EndsWith("~"))
                RightContent = RightContent.Substring(0, RightContent.Length - 1);
            if (!string.IsNullOrEmpty(ErrorContent) && ErrorContent.EndsWith("~"))
                ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 1);

            object[] vvv = new object[]{Guid.NewGuid().ToString(),BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,
                                    DanWeiName,XH,MeasureItemName,ErrorContent,RightContent,
                ErrorNum,TiaoZhengTotal,"0",TiaoZhengType,"", ErrorDescription,ErrorType,RowID_QingDanItem
                };

            dtError.Rows.Add(vvv);
        }


    }
}
