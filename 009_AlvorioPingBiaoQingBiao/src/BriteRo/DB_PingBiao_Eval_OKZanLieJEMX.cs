/*
 * Compares one unit's TB 暂列金额 items with the ZB items for the same project and writes each
 * mismatch as a row of PingBiao_Eval_OtherAccordCheck. The public CheckItem overloads fill lstZBs
 * (and lstTBs) before calling the base class. The protected five-argument overload does the
 * per-project work: it loads both sides with a shared key, reports ZB keys missing from TB, TB
 * keys absent from ZB, name, unit or amount differences on shared keys, and then TB duplicates.
 * Each finding goes through InsertError_OtherItem into one DataTable, GetTiaoZhengJE supplies its
 * adjustment amount, and the table is bulk-saved once at the end; each check has its own
 * QingBiaoCfgDL switch.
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
    /// 核对暂列金额明细表清单(体系中的)
    /// </summary>
    public class DB_PingBiao_Eval_OKZanLieJEMX : QingBiaoBase
    {
        /// <summary>
        /// Both are set in the constructor. The 17 columns in fieldList must keep the same order as
        /// the object array built in InsertError_OtherItem, because rows are added by position.
        /// </summary>
        protected string tableName = "";
        protected string fieldList = "";
        /// <summary>
        /// Filled by the public CheckItem overloads; the protected five-argument overload loads its
        /// own dictionaries and does not read these fields.
        /// </summary>
        public Dictionary<string, Dictionary<string, Entity.PingBiao_ZB_ZanLieJEMX>> lstZBs = null;
        public Dictionary<string, Dictionary<string, Entity.PingBiao_TB_ZanLieJEMX>> lstTBs = null;
        public DB_PingBiao_Eval_OKZanLieJEMX()
        {
            this.tableName = "PingBiao_Eval_OtherAccordCheck";
            this.fieldList = "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,XH,ItemName,ErrorContent,RightContent,ErrorNum,TiaoZhengTotal,TiaoZhengType,ISTiaoZheng,TiaoZhengRemark,ErrorDescription,ErrorType";
        }

        public override void CheckItem(string BiaoDuanGuid)
        {
            // Always reloads lstZBs for the given BiaoDuanGuid before the base call runs.
            lstZBs = new Entity.PingBiao_ZB_ZanLieJEMX(this).GetItems(BiaoDuanGuid);
            base.CheckItem(BiaoDuanGuid);
        }
        public override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            // Loads the ZB items only while lstZBs is still null; once set, later calls on this
            // instance reuse them.
            if (lstZBs == null)
                lstZBs = new Entity.PingBiao_ZB_ZanLieJEMX(this).GetItems(BiaoDuanGuid);

            // TB items depend on the unit, so they are reloaded on every call.
            lstTBs = new Entity.PingBiao_TB_ZanLieJEMX(this).GetItems(BiaoDuanGuid, DanWeiGuid);
            base.CheckItem(BiaoDuanGuid, DanWeiGuid, DanWeiName);
        }
       
        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            // One DataTable collects every error row for this project; nothing reaches the
            // database until the bulk save at the end.
            DataTable dtOKError = BeginInsert(tableName, fieldList);

            // Both dictionaries are keyed alike, so ContainsKey on one side tells whether the
            // other side has the same item.
            Dictionary<string, Entity.PingBiao_TB_ZanLieJEMX> dic_TBs = new Entity.PingBiao_TB_ZanLieJEMX(this).GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
            Dictionary<string, Entity.PingBiao_ZB_ZanLieJEMX> dic_ZBs = new Entity.PingBiao_ZB_ZanLieJEMX(this).GetItems(BiaoDuanGuid, DanWeiGCNo);

            List<pars> listparm = new List<pars>();
            listparm.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            listparm.Add(new pars { name = "DanWeiGCNo", value = DanWeiGCNo });

            // Full ZB rows ordered by Xh are used only for the duplicate-XH test below; the query
            // text stops at "where", and the two parameters are passed with it.
            DataView dv_Zb = this.ExecuteDataView("select * from PingBiao_ZB_ZanLieJEMX where ", " order by Xh", listparm);

            #region 缺项目
            if (QingBiaoCfgDL.ZljeQXError)
            {
                foreach (KeyValuePair<string, Entity.PingBiao_ZB_ZanLieJEMX> pair in dic_ZBs)
                {
                    if (!dic_TBs.ContainsKey(pair.Key))
                    {
                        // A missing item is reported with empty ErrorContent, the ZB name as
                        // RightContent, one error, the full ZB amount as adjustment and RowID 0,
                        // since no TB row exists.
                        InsertError_OtherItem(ref dtOKError, BiaoDuanGuid, pair.Value.DanWeiGCNO, pair.Value.DanWeiGCName, DanWeiGuid, DanWeiName, pair.Value.Xh, pair.Value.Mc, "", pair.Value.Mc, 1, this.GetTiaoZhengJE(pair.Value.Xh, DanWeiGCNo, DanWeiGuid, "缺项目"), "100", "暂列金额", "缺项目", 0);
                    }
                }
            }
            #endregion

            #region 多项目和错项目
            foreach (KeyValuePair<string, Entity.PingBiao_TB_ZanLieJEMX> pair in dic_TBs)
            {
                string XH = pair.Value.Xh;

                // ErrorTypes and both remarks are declared inside the loop, so each item starts
                // with empty text.
                string ErrorTypes = "";

                string ErrorRemark = "";
                string RightRemark = "";

                string strDW = pair.Value.Dw;
                string strMC = pair.Value.Mc;
                decimal hjDecJE = ComFunction.ToDecimalNew(pair.Value.ZdJe, 0);

                // Matches ZB rows on the TB item's XH, not on the dictionary key.
                DataView _dvRepeat = GetFilterDv(dv_Zb, new Predicate<DataRowView>(
                    delegate(DataRowView s) { return object.Equals(s["XH"], XH); }));

                //这里，认定 有重复项目，暂时先不作错误报出，确认体系项目重复
                if (_dvRepeat.Count > 1)
                {
                    // Skips only this item; the remaining items are still checked and the bulk
                    // save at the end is still reached for this unit.
                    continue;
                }

                #region 错项目
                if (QingBiaoCfgDL.ZljeDXError)
                {
                    if (!dic_ZBs.ContainsKey(pair.Key))
                    {
                        // An extra item carries the TB name as ErrorContent and an empty
                        // RightContent, has TiaoZhengType "801" and a negated TB amount; continue
                        // skips the field checks.
                        InsertError_OtherItem(ref dtOKError, BiaoDuanGuid, pair.Value.DanWeiGCNO, pair.Value.DanWeiGCName, DanWeiGuid, DanWeiName, pair.Value.Xh, pair.Value.Mc, pair.Value.Mc, "", 1, this.GetTiaoZhengJE(pair.Value.Xh, pair.Value.DanWeiGCNO, DanWeiGuid, "多项目"), "801", "暂列金额", "多项目", pair.Value.Row_ID);
                        continue;
                    }
                }
                #endregion
                // Needed even when ZljeDXError is off, because the field checks index
                // dic_ZBs[pair.Key], which would throw KeyNotFoundException for a key the ZB side
                // lacks.
                if (!dic_ZBs.ContainsKey(pair.Key)) continue;

                #region 名称
                if (QingBiaoCfgDL.ZljeMcError)
                {
                    // Both names pass through FormatSpecialStr before comparing, so differences
                    // that it removes are not reported.
                    if (ComFunction.FormatSpecialStr(strMC) != ComFunction.FormatSpecialStr(dic_ZBs[pair.Key].Mc))
                    {
                        ErrorTypes += "名称,<br/>";
                        // Each finding appends "label：value~"; InsertError_OtherItem later cuts
                        // only the final "~", leaving "~" as the separator between findings.
                        RightRemark = RightRemark + "正确名称：" + dic_ZBs[pair.Key].Mc + "~";
                        ErrorRemark = ErrorRemark + "错误名称：" + strMC + "~";
                    }
                }
                #endregion

                #region 单位
                if (QingBiaoCfgDL.ZljeDWError)
                {
                    if (ComFunction.FormatSpecialStr(strDW) != ComFunction.FormatSpecialStr(dic_ZBs[pair.Key].Dw))
                    {
                        ErrorTypes += "单位,<br/>";
                        RightRemark = RightRemark + "正确单位：" + dic_ZBs[pair.Key].Dw + "~";
                        ErrorRemark = ErrorRemark + "错误单位：" + strDW + "~";
                    }
                }
                #endregion

                #region 金额
                if (QingBiaoCfgDL.ZljeJEError)
                {
                    // Both amounts pass through FormatXiaoShuCount with 2 and then ToDecimalNew,
                    // so they are compared in that normalized form rather than raw.
                    if (ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(hjDecJE, 2), 0) != ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(dic_ZBs[pair.Key].ZdJe, 2), 0))
                    {
                        ErrorTypes += "金额,<br/>";
                        RightRemark = RightRemark + "正确金额：" + ComFunction.FormatXiaoShuCount(ComFunction.ToDecimalNew(dic_ZBs[pair.Key].ZdJe, 0), 2) + "~";
                        ErrorRemark = ErrorRemark + "错误金额：" + ComFunction.FormatXiaoShuCount(hjDecJE, 2) + "~";
                    }
                }
                #endregion

                // Every append ends with ",<br/>", which is 6 characters; cutting the last one
                // turns "名称,<br/>金额,<br/>" into "名称,<br/>金额".
                if (ErrorTypes.EndsWith(",<br/>"))
                {
                    ErrorTypes = ErrorTypes.Substring(0, ErrorTypes.Length - 6);
                }

                if (ErrorTypes != "")
                {
                    // ErrorNum counts the findings by splitting on commas: "名称,<br/>单位,<br/>金额"
                    // gives 3. The combined string also goes to GetTiaoZhengJE, which returns a
                    // nonzero adjustment only when it contains 金额.
                    InsertError_OtherItem(ref dtOKError, BiaoDuanGuid, pair.Value.DanWeiGCNO, pair.Value.DanWeiGCName, DanWeiGuid, DanWeiName, XH, strMC, ErrorRemark, RightRemark, ErrorTypes.Split(',').Length, this.GetTiaoZhengJE(XH, pair.Value.DanWeiGCNO, DanWeiGuid, ErrorTypes), "100", "暂列金额", ErrorTypes, pair.Value.Row_ID);
                }
            }
            #endregion

            #region 重复项目
            if (QingBiaoCfgDL.ZljeCFError)
            {
                Entity.PingBiao_TB_ZanLieJEMX td_ZanLieJE = new Entity.PingBiao_TB_ZanLieJEMX(this);
                // The instance is loaded with GetItems before GetRepeatQD is called on it; the
                // dictionary that GetItems returns is not kept.
                td_ZanLieJE.GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
                foreach (Entity.PingBiao_TB_ZanLieJEMX model in td_ZanLieJE.GetRepeatQD())
                {
                    // Duplicate rows carry no content, a zero adjustment and ErrorType "21", and
                    // take their unit fields from each model.
                    InsertError_OtherItem(ref dtOKError, BiaoDuanGuid, model.DanWeiGCNO, model.DanWeiGCName, model.DanWeiGuid, model.DanWeiName, model.Xh, model.Mc, "", "", 1, 0, "100", "暂列金额", "21", 0);
                }
            }
            #endregion

            // All rows for this project are written in one call, so if an exception stops the
            // method earlier, none of them are saved.
            this.ExecDBSaveTable_SqlBulkCopy(dtOKError, tableName, 500, fieldList);
        }
        #region 其他函数
        public void InsertError_OtherItem(ref DataTable dtError, string BiaoDuanGuid,
            string DanWeiGCNo, string DanWeiGCName, string DanWeiGuid, string DanWeiName,
            string XH, string ItemName, string ErrorContent, string RightContent, int ErrorNum, decimal TiaoZhengTotal, string TiaoZhengType, string ErrorDescription, string ErrorType, int RowID_QingDanItem)
        {
            // Only one trailing "~" is cut: "正确名称：A~正确单位：B~" becomes "正确名称：A~正确单位：B".
            if (!string.IsNullOrEmpty(RightContent) && RightContent.EndsWith("~")) RightContent = RightContent.Substring(0, RightContent.Length - 1);
            if (!string.IsNullOrEmpty(ErrorContent) && ErrorContent.EndsWith("~")) ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 1);
            // Values follow fieldList order. RowGuid is a fresh GUID, ISTiaoZheng "0" and
            // TiaoZhengRemark "" are fixed, and the rest come from the arguments.
            object[] obj ={ System.Guid.NewGuid().ToString(), BiaoDuanGuid,
                            DanWeiGCNo, DanWeiGCName, DanWeiGuid, DanWeiName,
                            XH, ItemName, ErrorContent, RightContent, ErrorNum, TiaoZhengTotal, TiaoZhengType,
                            "0", "", ErrorDescription, ErrorType };
            dtError.Rows.Add(obj);
        }
        /// <summary>
        /// Works out one finding's adjustment from the ZB zdje and/or the TB zdje; an empty query
        /// result counts as 0.
        /// </summary>
        public decimal GetTiaoZhengJE(string XH, string DanWeiGCNo, string DanWeiGuid, string ErrorType)
        {
            decimal _TiaoZhengTotal = 0;
            decimal _BiddingTotal = 0;

            // For a missing item, the full ZB amount is returned as a positive adjustment.
            // BiaoDuanGuid here is read from this.BiaoDuanGuid, because the method has no such
            // parameter.
            if (ErrorType == "缺项目")
            {
                List<pars> listparm = new List<pars>();                
                listparm.Add(new pars { name = "BiaoDuanGuid", value = this.BiaoDuanGuid });
                listparm.Add(new pars { name = "DanWeiGCNo", value = DanWeiGCNo });
                listparm.Add(new pars { name = "XH", value = XH });
                string hjJineStr = this.ExecuteToString("select zdje from PingBiao_ZB_ZanLieJEMX where", "", listparm);
                if (hjJineStr != "")
                {
                    _TiaoZhengTotal = ComFunction.ToDecimalNew(hjJineStr, 0);
                }
                return _TiaoZhengTotal;
            }
            else if (ErrorType == "多项目")
            {
                // For an extra item, the TB amount is returned negated: 300 gives -300.
                List<pars> listparm = new List<pars>();                
                listparm.Add(new pars { name = "BiaoDuanGuid", value = this.BiaoDuanGuid });
                listparm.Add(new pars { name = "DanWeiGCNo", value = DanWeiGCNo });
                listparm.Add(new pars { name = "DanWeiGuid", value = DanWeiGuid });
                listparm.Add(new pars { name = "XH", value = XH });
                string hjJineStr = this.ExecuteToString("select zdje from PingBiao_TB_ZanLieJEMX where ", "", listparm);
                if (hjJineStr != "")
                {
                    _BiddingTotal = ComFunction.ToDecimalNew(hjJineStr, 0);
                }
                return -_BiddingTotal;
            }
            else //错项目
            {
                // Any other ErrorType is a combined field-error string. Only when it includes 金额
                // is an adjustment computed, as ZB minus TB: 1000 and 950 give 50. Name or unit
                // errors alone give 0.
                if (ErrorType.IndexOf("金额") != -1)
                {
                    List<pars> listparm = new List<pars>();
                    listparm.Add(new pars { name = "BiaoDuanGuid", value = this.BiaoDuanGuid });
                    listparm.Add(new pars { name = "DanWeiGCNo", value = DanWeiGCNo });
                    listparm.Add(new pars { name = "XH", value = XH });
                    string hjJineStr = this.ExecuteToString("select zdje from PingBiao_ZB_ZanLieJEMX where ", "", listparm);
                    if (hjJineStr != "")
                    {
                        _TiaoZhengTotal = ComFunction.ToDecimalNew(hjJineStr, 0);
                    }

                    listparm = new List<pars>();
                    listparm.Add(new pars { name = "BiaoDuanGuid", value = this.BiaoDuanGuid });
                    listparm.Add(new pars { name = "DanWeiGCNo", value = DanWeiGCNo });
                    listparm.Add(new pars { name = "DanWeiGuid", value = DanWeiGuid });
                    listparm.Add(new pars { name = "XH", value = XH });
                    hjJineStr = this.ExecuteToString("select zdje from PingBiao_TB_ZanLieJEMX where ", "", listparm);
                    if (hjJineStr != "")
                    {
                        _BiddingTotal = ComFunction.ToDecimalNew(hjJineStr, 0);
                    }
                    return _TiaoZhengTotal - _BiddingTotal;
                }
                else return 0;
            }
        }
        #endregion
    }
}
