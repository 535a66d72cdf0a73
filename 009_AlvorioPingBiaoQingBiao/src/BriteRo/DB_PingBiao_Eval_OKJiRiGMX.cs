/*
 * Checks the day-work (计日工) items of one DanWeiGuid's TB list against the ZB list for each unit
 * project, and records each mismatch it finds as a row in PingBiao_Eval_OtherAccordCheck. The
 * public CheckItem overloads fill the lstZBs and lstTBs fields and then hand control to the base
 * class. The protected five-argument override loads its own per-project ZB and TB dictionaries and
 * pairs the two sides by key. Each check runs only when its QingBiaoCfgDL flag is on.
 * InsertError_OtherItem collects the errors in a DataTable, and one bulk copy writes them at the
 * end.
 */
using System.Collections.Generic;
using System;
using System.Data;
using Alvorio.PingBiao.QingBiao.Entity;

namespace Alvorio.PingBiao.QingBiao.BriteRo
{
    /// <summary>
    /// 表名：PingBiao_Eval_OtherAccordCheck
    /// 功能概述:计日工差错检查逻辑处理
    /// </summary>
    /// 
    public class DB_PingBiao_Eval_OKJiRiGMX:QingBiaoBase
    {
        protected string tableName = "";
        /// <summary>
        /// Column list passed both to BeginInsert and to the bulk copy; its order must match the
        /// value array built in InsertError_OtherItem.
        /// </summary>
        protected string fieldList = "";
        /// <summary>
        /// Filled by the public CheckItem overloads: lstZBs per section, lstTBs per section and
        /// DanWeiGuid.
        /// </summary>
        public Dictionary<string, Dictionary<string, PingBiao_ZB_JiRiGMX>> lstZBs = null;
        public Dictionary<string, Dictionary<string, PingBiao_TB_JiRiGMX>> lstTBs = null;
        public DB_PingBiao_Eval_OKJiRiGMX()
        {
                tableName = "PingBiao_Eval_OtherAccordCheck";

                fieldList =
                    "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName," +
                    "XH,ItemName,ErrorContent,RightContent,ErrorNum,TiaoZhengTotal,TiaoZhengType," +
                    "ISTiaoZheng,TiaoZhengRemark,ErrorDescription,ErrorType";

        }

        /// <summary>
        /// Loads the ZB items of the whole section into lstZBs before the base class runs the
        /// section check.
        /// </summary>
        public override void CheckItem(string BiaoDuanGuid)
        {
            lstZBs =  new PingBiao_ZB_JiRiGMX(this).GetItems(BiaoDuanGuid);
            base.CheckItem(BiaoDuanGuid);
        }

        /// <summary>
        /// Loads lstZBs only while it is null, so an earlier load is kept; lstTBs is reloaded on
        /// every call for the given DanWeiGuid.
        /// </summary>
        public override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            if (lstZBs == null)
                lstZBs = new PingBiao_ZB_JiRiGMX(this).GetItems(BiaoDuanGuid);
            lstTBs = new PingBiao_TB_JiRiGMX(this).GetItems(BiaoDuanGuid, DanWeiGuid);
            base.CheckItem(BiaoDuanGuid, DanWeiGuid, DanWeiName);
        }

        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        { 
            // Rows added to dtError are saved only by the bulk copy at the end of this method.
            System.Data.DataTable dtError = BeginInsert(tableName, fieldList);

            // Both dictionaries are limited to this unit project (DanWeiGCNo), and the TB one also
            // to DanWeiGuid; items are matched by key alone.
            Dictionary<string, PingBiao_TB_JiRiGMX> lstTB =
                new PingBiao_TB_JiRiGMX(this).GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);

            Dictionary<string, PingBiao_ZB_JiRiGMX> lstZB =
                new PingBiao_ZB_JiRiGMX(this).GetItems(BiaoDuanGuid, DanWeiGCNo);
            List<pars> paras = new List<pars>();
            paras.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            paras.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });
            System.Data.DataView dv_ZB = ExecuteDataView("select * from PingBiao_ZB_JiRiGMX where ", " order by xh", paras);

            if (QingBiaoCfgDL.JrgQueXiang)
            {
                foreach (KeyValuePair<string, PingBiao_ZB_JiRiGMX> item in lstZB)
                {
                    // A ZB key absent from TB is logged as a missing item with TiaoZhengType
                    // "100", zero adjustment and RowID 0, with the ZB name as RightContent.
                    if (!lstTB.ContainsKey(item.Key))
                    {
                        InsertError_OtherItem(ref dtError, BiaoDuanGuid, item.Value.DanWeiGCNO, item.Value.DanWeiGCName, DanWeiGuid, DanWeiName,
                                              item.Value.Xh, item.Value.Mc, "", item.Value.Mc, 1, 0, "100", "计日工", "缺项目", 0);
                    }
                }
            }
            //表2有表1无冗余项目
            string XH = "";
            string strRightContent = "";
            string strErrorContent = "";
            string strErrorType = "";
            string ItemName = "";
            decimal ZhandingSl;
            decimal zhdj;

            foreach (KeyValuePair<string, PingBiao_TB_JiRiGMX> item in lstTB)
            {
                XH = item.Value.Xh;
                ItemName = item.Value.Mc;
                ZhandingSl = ComFunction.ToDecimalNew(item.Value.ZdSl, 0);
                zhdj = ComFunction.ToDecimalNew(item.Value.Zhdj, 0);
 
                
                 // Reset for each item so that one item's findings do not carry into the next.
                 strErrorType = "";
                 strRightContent = "";
                 strErrorContent = "";
                if (!lstZB.ContainsKey(item.Key))
                {
                    // An extra TB item is logged with TiaoZhengType "901", zero adjustment and its
                    // own Row_ID.
                    if (QingBiaoCfgDL.JrgDuoXiang)
                    {
                        InsertError_OtherItem(ref dtError, BiaoDuanGuid, item.Value.DanWeiGCNO, item.Value.DanWeiGCName, DanWeiGuid, DanWeiName,
                                              XH, ItemName, item.Value.Mc, "", 1, 0, "901", "计日工", "多项目", item.Value.Row_ID);
                    }            
                }
                else
                {
                    //表2中项目名称和表1不一致
                    
                   

                        if (QingBiaoCfgDL.JrgMcError)
                        {
                            // Names are compared after FormatSpecialStr on both sides, so only
                            // differences that survive that normalisation count.
                            if (ComFunction.FormatSpecialStr(ItemName) != ComFunction.FormatSpecialStr(lstZB[item.Key].Mc))
                            {
                                strErrorType += "名称,\r\n";
                                strRightContent += "正确名称：" + lstZB[item.Key].Mc + "~";
                                strErrorContent += "错误名称：" + ItemName + "~";

                            }
                        }


                        if (QingBiaoCfgDL.JrgSLError)
                        {
                            // Both quantities are formatted to two decimals and parsed back before
                            // comparing, so differences lost in that formatting do not count.
                            if (ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(ZhandingSl, 2), 0) != ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(lstZB[item.Key].ZdSl, 2), 0))
                            {
                                strErrorType += "数量,\r\n";
                                strRightContent += "正确数量：" + ComFunction.FormatXiaoShuCount(ComFunction.ToDecimalNew(lstZB[item.Key].ZdSl, 0), 2) + "~";
                                strErrorContent += "错误数量：" + ComFunction.FormatXiaoShuCount(ZhandingSl, 2) + "~";
                            }
                        }
                        // Drops the trailing comma and line break so the split below does not count
                        // an empty tail segment.
                        if (strErrorType.EndsWith(",\r\n")) 
                        {
                            strErrorType = strErrorType.Substring(0,strErrorType.Length -3);
                        }

                    if (strErrorType != "")
                    {
                        decimal priceSum = 0;
                        if (strErrorType.IndexOf("数量") != -1)
                        {
                            // Adjustment is the TB unit price times the quantity gap. For example,
                            // Zhdj 50, ZB quantity 10 and TB quantity 8 give 50 × (10 − 8) = 100.
                            // A TB quantity above ZB gives a negative amount, and a name-only
                            // error leaves it 0.
                            priceSum = zhdj * (ComFunction.ToDecimalNew(lstZB[item.Key].ZdSl, 0) - ZhandingSl);
                        }
    

                        // ErrorNum counts the comma-separated error kinds: "名称,\r\n数量" splits into
                        // 2, and a single kind gives 1.
                        InsertError_OtherItem(ref dtError, BiaoDuanGuid, item.Value.DanWeiGCNO, item.Value.DanWeiGCName, DanWeiGuid, DanWeiName,
                                              XH, ItemName, strErrorContent, strRightContent, strErrorType.Split(',').Length, priceSum, "100", "计日工", strErrorType, item.Value.Row_ID);
                    }
                }


            }

            if (QingBiaoCfgDL.JrgCFError)
            {
                // GetItems is called on this separate helper before GetRepeatQD. Each repeat is
                // logged with its own unit fields, ErrorType "24" and RowID 0.
                PingBiao_TB_JiRiGMX mdlict = new PingBiao_TB_JiRiGMX(this);
                mdlict.GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
                foreach (var item in mdlict.GetRepeatQD())
                {
                    InsertError_OtherItem(ref dtError, BiaoDuanGuid, item.DanWeiGCNO, item.DanWeiGCName, item.DanWeiGuid, item.DanWeiName,
                                          item.Xh, item.Mc, "", "", 1, 0, "100", "计日工", "24", 0);
                }

           }



            // Writes the collected rows to tableName with the same column list used to build them.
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
            // Drops one trailing "~" from each text and keeps the inner ones as separators:
            // "正确名称：A~正确数量：2.00~" becomes "正确名称：A~正确数量：2.00".
            if (!string.IsNullOrEmpty(RightContent) && RightContent.EndsWith("~"))
                RightContent = RightContent.Substring(0, RightContent.Length - 1);
            if (!string.IsNullOrEmpty(ErrorContent) && ErrorContent.EndsWith("~"))
                ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 1);

            // Values follow fieldList order: a fresh RowGuid, then the given fields, with
            // ISTiaoZheng written as "0" and TiaoZhengRemark empty.
            object[] objNew = { Guid.NewGuid().ToString(), BiaoDuanGuid, DanWeiGCNo,
                                DanWeiGCName, DanWeiGuid, DanWeiName, XH,ItemName, ErrorContent, RightContent,
                                ErrorNum, TiaoZhengTotal, TiaoZhengType, "0", "", ErrorDescription, ErrorType};

            dtError.Rows.Add(objNew);
        }
    }
}
