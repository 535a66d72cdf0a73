/*
 * Compares one unit's TB 专业工程暂估价 items with the ZB items for the same project and records each
 * difference as a row of PingBiao_Eval_OtherAccordCheck. The public CheckItem overloads fill
 * lstZBs and lstTBs before calling the base class. The protected five-argument overload checks in
 * a fixed order: ZB items missing on the TB side, TB items with no ZB match, name, 工程内容 and amount
 * mismatches on shared keys, and then TB duplicates. Rows are built by InsertError_OtherItem into
 * one DataTable, GetTiaoZhengJE supplies the adjustment amounts, and the whole table is bulk-saved
 * once at the end; each check has its own QingBiaoCfgDL switch.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Collections.Generic;
using Alvorio.PingBiao.QingBiao.Entity;

namespace Alvorio.PingBiao.QingBiao.BriteRo
{
    /// <summary>
    /// 核对专业工程暂估价表清单(体系中的)
    /// </summary>
    public class DB_PingBiao_Eval_OKZhuanYeGCZGJMX : QingBiaoBase
    {
        /// <summary>
        /// Set in the constructor. The 17 columns in fieldList must keep the same order as the
        /// object array in InsertError_OtherItem, because rows are added by position.
        /// </summary>
        protected string tableName = "";
        protected string fieldList = "";
        /// <summary>
        /// Filled by the public CheckItem overloads; the protected five-argument overload loads its
        /// own dictionaries and does not read these fields.
        /// </summary>
        public Dictionary<string, Dictionary<string, Entity.PingBiao_ZB_ZhuanYeGCZGJ>> lstZBs = null;
        public Dictionary<string, Dictionary<string, Entity.PingBiao_TB_ZhuanYeGCZGJMX>> lstTBs = null;
        public DB_PingBiao_Eval_OKZhuanYeGCZGJMX()
        {
            this.tableName = "PingBiao_Eval_OtherAccordCheck";
            this.fieldList = "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,XH,ItemName,ErrorContent,RightContent,ErrorNum,TiaoZhengTotal,TiaoZhengType,ISTiaoZheng,TiaoZhengRemark,ErrorDescription,ErrorType";
        }

        public override void CheckItem(string BiaoDuanGuid)
        {
            // Always reloads lstZBs for the given BiaoDuanGuid before the base call.
            lstZBs = new Entity.PingBiao_ZB_ZhuanYeGCZGJ(this).GetItems(BiaoDuanGuid);
            
            base.CheckItem(BiaoDuanGuid);
        }
        public override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            // Loads the ZB items only while lstZBs is null; after that, later calls on this
            // instance reuse them.
            if (lstZBs == null)
                lstZBs = new Entity.PingBiao_ZB_ZhuanYeGCZGJ(this).GetItems(BiaoDuanGuid);

            // TB items depend on the unit, so they are reloaded on every call.
            lstTBs = new Entity.PingBiao_TB_ZhuanYeGCZGJMX(this).GetItems(BiaoDuanGuid, DanWeiGuid);
            base.CheckItem(BiaoDuanGuid, DanWeiGuid, DanWeiName);
        }
        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName,string DanWeiGCNo,string DanWeiGCName)
        {
            // Every error row for this project gathers here until the single bulk save at the end.
            DataTable dtOKError = BeginInsert(tableName, fieldList);
            
                // Both dictionaries share their keys, so ContainsKey on one side tells whether the
                // other side has the item.
                Dictionary<string, Entity.PingBiao_TB_ZhuanYeGCZGJMX> dic_TBs = new Entity.PingBiao_TB_ZhuanYeGCZGJMX(this).GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
                Dictionary<string, Entity.PingBiao_ZB_ZhuanYeGCZGJ> dic_ZBs = new Entity.PingBiao_ZB_ZhuanYeGCZGJ(this).GetItems(BiaoDuanGuid, DanWeiGCNo);

                List<pars> listparm = new List<pars>();
                
                listparm.Add(new pars{name = "BiaoDuanGuid", value = BiaoDuanGuid });
                listparm.Add(new pars { name = "DanWeiGCNo", value = DanWeiGCNo });

                // ZB rows ordered by xh are used only for the duplicate-XH test; the query text
                // stops at "where", and listparm is passed with it.
                DataView dv_Zb = this.ExecuteDataView("select * from PingBiao_ZB_ZhuanYeGCZGJ where", " order by xh",listparm);

                #region 缺项目
                if (QingBiaoCfgDL.ZygczgjQueXiang)
                {
                    foreach (KeyValuePair<string, Entity.PingBiao_ZB_ZhuanYeGCZGJ> pair in dic_ZBs)
                    {
                        if (!dic_TBs.ContainsKey(pair.Key))
                        {
                             // A missing item gets empty ErrorContent, the ZB name as
                             // RightContent, one error, the ZB je as a positive adjustment, and
                             // RowID 0.
                             InsertError_OtherItem(ref dtOKError, BiaoDuanGuid, 
                                 pair.Value.DanWeiGCNO, pair.Value.DanWeiGCName, DanWeiGuid, DanWeiName,
                                pair.Value.Xh, pair.Value.Mc, "", pair.Value.Mc, 1, 
                                GetTiaoZhengJE(pair.Value.Xh,pair.Value.DanWeiGCNO,DanWeiGuid,"缺项目"), "100", "专业工程暂估价", "缺项目",0);
                        }
                    }
                }
                #endregion

                #region 多项目和错项目
                // These are declared once, outside the loop; ErrorTypes and both remarks are reset
                // at the top of each pass, so findings never carry over to the next item.
                string XH = "";

                string ErrorTypes = "";

                string ErrorRemark = "";
                string RightRemark = "";

                string strGcNR = "";
                string strMC = "";
                decimal strJE = 0;

                foreach (KeyValuePair<string, Entity.PingBiao_TB_ZhuanYeGCZGJMX> pair in dic_TBs)
                {
                    XH = pair.Value.Xh;
                    strMC = pair.Value.Mc;
                    strGcNR = pair.Value.Gcnr;
                    // The comparison uses the TB Je field, while GetTiaoZhengJE reads column je_Ok
                    // for the TB side.
                    strJE = ComFunction.ToDecimalNew(pair.Value.Je, 0);
                    ErrorTypes = "";
                    RightRemark = "";
                    ErrorRemark = "";

                    // Matches ZB rows on the TB item's XH, not on the dictionary key.
                    DataView _dvRepeat = GetFilterDv(dv_Zb,new Predicate<DataRowView>(
                        delegate(DataRowView s) { return object.Equals(s["XH"], XH); }));

                    //这里，认定 有重复项目，暂时先不作错误报出，确认体系项目重复
                    if (_dvRepeat.Count > 1)
                    {
                        // Skips only this item; the remaining items are still checked and the bulk
                        // save at the end is still reached for this unit.
                        continue;
                    }

                    #region 多项目 错项目
                    if (QingBiaoCfgDL.ZygczgjDuoXiang)
                    {
                        // An extra item is reported with TiaoZhengType "901" and the negated TB
                        // je_Ok as its adjustment; continue skips the field checks.
                        if (!dic_ZBs.ContainsKey(pair.Key))
                        {
                            //多项目 错项目
                            InsertError_OtherItem(ref dtOKError, BiaoDuanGuid, 
                                pair.Value.DanWeiGCNO, pair.Value.DanWeiGCName, DanWeiGuid, DanWeiName,
                                XH, strMC, pair.Value.Mc, "", 1, GetTiaoZhengJE(XH,pair.Value.DanWeiGCNO,DanWeiGuid,"多项目"), "901",
                                "专业工程暂估价", "多项目", pair.Value.Row_ID);
                            continue;
                        }
                    }
                    #endregion

                    // Needed even when ZygczgjDuoXiang is off, because the checks below index
                    // dic_ZBs[pair.Key], which would throw KeyNotFoundException for an unknown
                    // key.
                    if (!dic_ZBs.ContainsKey(pair.Key)) continue;

                    #region 名称
                    if (QingBiaoCfgDL.ZygczgjMCError)
                    {
                        // Names are compared after FormatSpecialStr on both sides.
                        if (ComFunction.FormatSpecialStr(strMC) != ComFunction.FormatSpecialStr(dic_ZBs[pair.Key].Mc))
                        {
                            ErrorTypes += "名称,<br/>";
                            RightRemark = RightRemark + "正确名称：" + dic_ZBs[pair.Key].Mc + "~";
                            ErrorRemark = ErrorRemark + "错误名称：" + strMC + "~";
                        }
                    }
                    #endregion

                    #region 工程内容
                    if (QingBiaoCfgDL.ZygczgjGCMRError)
                    {
                        // 工程内容 is compared on Gcnr with the same FormatSpecialStr normalization as
                        // the name.
                        if (ComFunction.FormatSpecialStr(strGcNR) != ComFunction.FormatSpecialStr(dic_ZBs[pair.Key].Gcnr))
                        {
                            ErrorTypes += "工程内容,<br/>";
                            RightRemark = RightRemark + "正确工程内容：" + dic_ZBs[pair.Key].Gcnr + "~";
                            ErrorRemark = ErrorRemark + "错误工程内容：" + strGcNR + "~";
                        }
                    }
                    #endregion

                    #region 金额
                    if (QingBiaoCfgDL.ZygczgjJEError)
                    {
                        // Both amounts pass through FormatXiaoShuCount with 2 and then
                        // ToDecimalNew before comparing.
                        if (ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(strJE, 2), 0) != ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(dic_ZBs[pair.Key].Je, 2), 0))
                        {
                            ErrorTypes += "金额,<br/>";
                            RightRemark = RightRemark + "正确金额：" + ComFunction.FormatXiaoShuCount(ComFunction.ToDecimalNew(dic_ZBs[pair.Key].Je, 0), 2) + "~";
                            ErrorRemark = ErrorRemark + "错误金额：" + ComFunction.FormatXiaoShuCount(strJE, 2) + "~";
                        }
                    }
                    #endregion
                    // The test is for "<br/>", but 6 characters are removed, which is the length
                    // of ",<br/>". Every append ends that way, so the comma goes too: "名称,<br/>"
                    // becomes "名称".
                    if (ErrorTypes.EndsWith("<br/>"))
                    {
                        ErrorTypes = ErrorTypes.Substring(0, ErrorTypes.Length - 6);
                    }

                    #region 错误记录
                    if (ErrorTypes != "")
                    {
                        // ErrorNum is the comma-split count: "名称,<br/>工程内容,<br/>金额" gives 3.
                        // GetTiaoZhengJE gets the whole string and only uses it to look for 金额.
                        InsertError_OtherItem(ref dtOKError, BiaoDuanGuid, 
                            pair.Value.DanWeiGCNO, pair.Value.DanWeiGCName, DanWeiGuid, DanWeiName,
                            XH, strMC, ErrorRemark, RightRemark, ErrorTypes.Split(',').Length, 
                            GetTiaoZhengJE(XH,pair.Value.DanWeiGCNO,DanWeiGuid,ErrorTypes), "100", "专业工程暂估价", ErrorTypes, pair.Value.Row_ID);
                    }
                    #endregion
                }
                #endregion

                #region 重复项目
                if (QingBiaoCfgDL.ZygczgjCFError)
                {
                    Entity.PingBiao_TB_ZhuanYeGCZGJMX td_ZhuanYeGCZGJMX = new Entity.PingBiao_TB_ZhuanYeGCZGJMX(this);
                    // GetItems must load this instance before GetRepeatQD is called on it; its
                    // returned dictionary is not kept.
                    td_ZhuanYeGCZGJMX.GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
                    foreach (Entity.PingBiao_TB_ZhuanYeGCZGJMX model in td_ZhuanYeGCZGJMX.GetRepeatQD())
                    {
                        // Duplicates are recorded with no content, a zero adjustment and ErrorType
                        // "23".
                        InsertError_OtherItem(ref dtOKError, BiaoDuanGuid, model.DanWeiGCNO, model.DanWeiGCName, model.DanWeiGuid, model.DanWeiName, model.Xh, model.Mc, "", "", 1, 0, "100", "专业工程暂估价", "23", 0);
                    }
                }
                #endregion

            // A single write at the end, so an exception earlier in the method leaves none of this
            // project's rows saved.
            this.ExecDBSaveTable_SqlBulkCopy(dtOKError, tableName, 500, fieldList);

        }

        #region 其他函数

        public void InsertError_OtherItem(ref DataTable dtError, string BiaoDuanGuid,
            string DanWeiGCNo, string DanWeiGCName, string DanWeiGuid, string DanWeiName,
            string XH, string ItemName, string ErrorContent, string RightContent, int ErrorNum, decimal TiaoZhengTotal, string TiaoZhengType, string ErrorDescription, string ErrorType, int RowID_QingDanItem)
        {
            // Only the final "~" is cut, so the inner "~" separators between findings remain.
            if (!string.IsNullOrEmpty(RightContent) && RightContent.EndsWith("~")) RightContent = RightContent.Substring(0, RightContent.Length - 1);
            if (!string.IsNullOrEmpty(ErrorContent) && ErrorContent.EndsWith("~")) ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 1);
            // Values follow fieldList order: a new GUID as RowGuid, fixed ISTiaoZheng "0" and
            // empty TiaoZhengRemark, and the rest from the arguments.
            object[] obj ={ System.Guid.NewGuid().ToString(), BiaoDuanGuid,
                            DanWeiGCNo, DanWeiGCName, DanWeiGuid, DanWeiName,
                            XH, ItemName, ErrorContent, RightContent, ErrorNum, TiaoZhengTotal, TiaoZhengType,
                            "0", "", ErrorDescription, ErrorType };
            dtError.Rows.Add(obj);
        }
        /// <summary>
        /// Works out an adjustment from the ZB column je and the TB column je_Ok; an empty query
        /// result counts as 0.
        /// </summary>
        public decimal GetTiaoZhengJE(string XH, string DanWeiGCNo, string DanWeiGuid, string ErrorType)
        {
            decimal _TiaoZhengTotal = 0;
            decimal _BiddingTotal = 0;

            if (ErrorType == "缺项目")
            {
                List<pars> listparm = new List<pars>();
                
                // BiaoDuanGuid is not a parameter of this method, so it resolves to the instance
                // member.
                listparm.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
                listparm.Add(new pars { name = "DanWeiGCNo", value = DanWeiGCNo });
                listparm.Add(new pars { name = "XH", value = XH });
                // For a missing item, the ZB je is returned as a positive adjustment.
                string hjJineStr = this.ExecuteToString("select je from PingBiao_ZB_ZhuanYeGCZGJ where ", "", listparm);
                if (hjJineStr != "")
                {
                    _TiaoZhengTotal = ComFunction.ToDecimalNew(hjJineStr, 0);
                }
                return _TiaoZhengTotal;
            }
            else if (ErrorType == "多项目")
            {
                // For an extra item, the TB je_Ok is returned negated: 500 gives -500.
                List<pars> listparm = new List<pars>();
                listparm.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
                listparm.Add(new pars { name = "DanWeiGCNo", value = DanWeiGCNo });
                listparm.Add(new pars { name = "DanWeiGuid", value = DanWeiGuid });
                listparm.Add(new pars { name = "XH", value = XH });
                string hjJineStr = this.ExecuteToString("select je_Ok from PingBiao_TB_ZhuanYeGCZGJMX where ", "", listparm);

                if (hjJineStr != "")
                {
                    _BiddingTotal = ComFunction.ToDecimalNew(hjJineStr, 0);
                }
                return -_BiddingTotal;
            }
            else //错项目
            {                
                // For combined field errors, an adjustment exists only if 金额 is among them: ZB je
                // 1200 and TB je_Ok 1000 give 200. Otherwise the result is 0.
                if (ErrorType.IndexOf("金额") != -1)
                {
                    List<pars> listparm = new List<pars>();
                    listparm.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
                    listparm.Add(new pars { name = "DanWeiGCNo", value = DanWeiGCNo });                    
                    listparm.Add(new pars { name = "XH", value = XH });
                    listparm.Add(new pars { name = "DanWeiGuid", value = DanWeiGuid });

                    // The TB amount is read before the ZB amount; each result goes into its own
                    // variable, so this order does not change the result.
                    string hjJineStr = this.ExecuteToString("select je_Ok from PingBiao_TB_ZhuanYeGCZGJMX where ", "", listparm);
                    if (hjJineStr != "")
                    {
                        _BiddingTotal = ComFunction.ToDecimalNew(hjJineStr, 0);
                    }

                    listparm = new List<pars>();
                    listparm.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
                    listparm.Add(new pars { name = "DanWeiGCNo", value = DanWeiGCNo });
                    listparm.Add(new pars { name = "XH", value = XH });
                    hjJineStr = this.ExecuteToString("select je from PingBiao_ZB_ZhuanYeGCZGJ where ", "", listparm);
                    if (hjJineStr != "")
                    {
                        _TiaoZhengTotal = ComFunction.ToDecimalNew(hjJineStr, 0);
                    }
                    return _TiaoZhengTotal - _BiddingTotal;
                }
                else return 0;
            }
        }
        #endregion
    }
}
