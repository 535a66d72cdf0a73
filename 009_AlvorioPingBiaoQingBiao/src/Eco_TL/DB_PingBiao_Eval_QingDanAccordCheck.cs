/*
 * Checks a bid's bill of quantities against the tender's bill for consistency and stores one
 * result row per finding. The public CheckItem overloads preload the tender items for the section
 * and the bid items for one bidder into dictionaries keyed by unit-project number, then pass on to
 * the base class. The per-project override reuses those caches, or queries just one project when
 * its key is absent. Findings are missing items (801), extra items (901), name, feature, unit or
 * quantity mismatches (100) and repeated items, each with an amount from GetTiaoZhengJE. Rows
 * collect in the DataTable from BeginInsert and are written by one bulk copy at the end of each
 * project.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Alvorio.PingBiao.QingBiao.Eco_TL
{
    public class DB_PingBiao_Eval_QingDanAccordCheck : QingBiaoBase
    {
        #region 数据表列表及字段列表声明
        /// <summary>
        /// These hold the target table and its comma-separated column list. The constructor fills
        /// both, and InsertError_QingDanItem adds values in exactly this column order.
        /// </summary>
        protected string tableName = "";
        protected string fieldList = "";

        public DB_PingBiao_Eval_QingDanAccordCheck()
        {
            tableName = "PingBiao_Eval_QingDanAccordCheck";
            fieldList = "RowGuid,BiaoDuanGuid,"
                + "DanWeiGCNo,DanWeiGCName,"
                + "DanWeiGuid,DanWeiName,QingDanNO,QingDanName,"
                + "ErrorContent,RightContent,"
                + "ErrorNum,TiaoZhengTotal,ISTiaoZheng,TiaoZhengType,TiaoZhengRemark,"
                + "ErrorType,RowID_QingDanItem";
        }

        /// <summary>
        /// Set to "1" to compare item names and features. Any other value skips those checks even
        /// when the matching QingBiaoCfgTL flag is on. Units and quantities have no such switch.
        /// </summary>
        protected string IsCheckQingDanMC = "1";
        protected string IsCheckQingDanTZ = "1";
        #endregion

        #region 清单一致性
        public override void CheckItem(string BiaoDuanGuid)
        {
            // Always reloads the tender items for the whole section. The three-argument overload
            // then reuses them while they are set.
            lstZBs =
                new Entity.PingBiao_ZB_QingDanItem(this).GetItems(BiaoDuanGuid);
            base.CheckItem(BiaoDuanGuid);
        }

        public override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            // Tender items are fetched only if not yet cached, while bid items are reloaded on
            // every call because they depend on DanWeiGuid.
            if (lstZBs == null) lstZBs =
                    new Entity.PingBiao_ZB_QingDanItem(this).GetItems(BiaoDuanGuid);
            lstTBs =
                new Entity.PingBiao_TB_QingDanItem(this).GetItems(BiaoDuanGuid, DanWeiGuid);
            base.CheckItem(BiaoDuanGuid, DanWeiGuid, DanWeiName);
        }

        /// <summary>
        /// The outer key is the unit-project number (DanWeiGCNo) and the inner key identifies a
        /// bill item. An item counts as missing or extra when its inner key is absent on the other
        /// side.
        /// </summary>
        protected Dictionary<string, Dictionary<string, Entity.PingBiao_ZB_QingDanItem>> lstZBs = null;
        protected Dictionary<string, Dictionary<string, Entity.PingBiao_TB_QingDanItem>> lstTBs = null;
        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            // This buffers the project's findings; nothing reaches the database until the bulk
            // copy at the end.
            DataTable dtDBErrors = BeginInsert(tableName, fieldList);
            Dictionary<string, Entity.PingBiao_ZB_QingDanItem> lstZBs_gc =
                null;
            // When the cache is null or lacks this project, only this project's items are queried.
            if (lstZBs != null && lstZBs.ContainsKey(DanWeiGCNo))
                lstZBs_gc = lstZBs[DanWeiGCNo];
            else
                lstZBs_gc =
                    new Entity.PingBiao_ZB_QingDanItem(this).GetItems(BiaoDuanGuid, DanWeiGCNo);
            Dictionary<string, Entity.PingBiao_TB_QingDanItem> lstTBs_gc =
                null;
            if (lstTBs != null && lstTBs.ContainsKey(DanWeiGCNo))
                lstTBs_gc = lstTBs[DanWeiGCNo];
            else
                lstTBs_gc =
                    new Entity.PingBiao_TB_QingDanItem(this).GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
            // Missing items: each tender item whose key is absent from the bid gets one row. Its
            // error content is empty and its right content is the tender name.
            if (QingBiaoCfgTL.QueQingDan)
            {
                foreach (KeyValuePair<string, Entity.PingBiao_ZB_QingDanItem> item_zb in lstZBs_gc)
                {
                    if (!lstTBs_gc.ContainsKey(item_zb.Key))
                    {
                        InsertError_QingDanItem(ref dtDBErrors, BiaoDuanGuid, item_zb.Value.DANWEIGCNO, item_zb.Value.DanWeiGCName, DanWeiGuid, DanWeiName, item_zb.Value.QingDanNO, item_zb.Value.QingDanName, "", item_zb.Value.QingDanName, 1, GetTiaoZhengJE(item_zb.Value.QingDanNO, DanWeiGCNo, DanWeiGuid, "801", "8", BiaoDuanGuid, lstZBs_gc, lstTBs_gc), "801", "8", 0);
                    }
                }
            }
            // Each bid item is either extra (no tender key) or compared field by field with the
            // tender item under the same key.
            foreach (KeyValuePair<string, Entity.PingBiao_TB_QingDanItem> item_tb in lstTBs_gc)
            {
                string _1025Code = item_tb.Value.QingDanNO;
                string _qingdanmc = item_tb.Value.QingDanName;
                string _xmtz = item_tb.Value.XiangMuTZ;
                string _unit = item_tb.Value.Unit;
                string _shul = ComFunction.GetQuantity(item_tb.Value.Quantity.ToString());
                string _errortype = "";
                string _rightcontent = "";
                string _errorcontent = "";
                if (!lstZBs_gc.ContainsKey(item_tb.Key))
                {
                    if (QingBiaoCfgTL.DuoQingDan)
                    {
                        InsertError_QingDanItem(ref dtDBErrors, BiaoDuanGuid, item_tb.Value.DanWeiGCNO, item_tb.Value.DanWeiGCName, DanWeiGuid, DanWeiName, _1025Code, _qingdanmc, _qingdanmc, "", 1, GetTiaoZhengJE(_1025Code, DanWeiGCNo, DanWeiGuid, "901", "9", BiaoDuanGuid, lstZBs_gc, lstTBs_gc), "901", "9", item_tb.Value.Row_ID);
                    }
                }
                else
                {
                    // Codes 1 to 4 collect in _errortype, so a name and unit mismatch gives
                    // "1,3,". The matching texts collect as '~'-terminated parts, and the trailing
                    // '~' is cut off on insert.
                    if (IsCheckQingDanMC == "1")
                    {
                        if (QingBiaoCfgTL.QingDanMcError)
                    {
                        // FormatSpecialStr is applied to both sides, so only differences that
                        // remain after it count as mismatches.
                        if (ComFunction.FormatSpecialStr(_qingdanmc) != ComFunction.FormatSpecialStr(lstZBs_gc[item_tb.Key].QingDanName))
                        {
                            _errortype += "1,";
                            _rightcontent = _rightcontent + "正确清单名称：" + lstZBs_gc[item_tb.Key].QingDanName + "~";
                            _errorcontent = _errorcontent + "错误清单名称：" + _qingdanmc + "~";
                        }
                    }
                    }
                    if (IsCheckQingDanTZ == "1")
                    {
                        if (QingBiaoCfgTL.QingDanXMTZError)
                    {
                        if (ComFunction.FormatSpecialStr(_xmtz) != ComFunction.FormatSpecialStr(lstZBs_gc[item_tb.Key].XiangMuTZ))
                        {
                            _errortype += "2,";
                            _rightcontent = _rightcontent + "正确项目特征：" + lstZBs_gc[item_tb.Key].XiangMuTZ + "~";
                            _errorcontent = _errorcontent + "错误项目特征：" + _xmtz + "~";
                        }
                    }  
                    }
                    if (QingBiaoCfgTL.QingDanDwError)
                    {
                        if (ComFunction.FormatSpecialStr(_unit) != ComFunction.FormatSpecialStr(lstZBs_gc[item_tb.Key].Unit))
                        {
                            _errortype += "3,";
                            _rightcontent = _rightcontent + "正确清单单位：" + lstZBs_gc[item_tb.Key].Unit + "~";
                            _errorcontent = _errorcontent + "错误清单单位：" + _unit + "~";
                        }
                    }
                    if (QingBiaoCfgTL.QingDanSlError)
                    {
                        // Quantities are compared as the strings GetQuantity makes from both
                        // values, not as decimals.
                        if (_shul != ComFunction.GetQuantity(lstZBs_gc[item_tb.Key].Quantity.ToString()))
                        {
                            _errortype += "4,";
                            _rightcontent = _rightcontent + "正确清单数量：" + ComFunction.GetQuantity(lstZBs_gc[item_tb.Key].Quantity.ToString()) + "~";
                            _errorcontent = _errorcontent + "错误清单数量：" + _shul + "~";
                        }
                    }
                    // ComFunction.GetErrorType turns the collected codes into a '~'-separated
                    // string. Part 0 becomes both the stored error type and the case used by
                    // GetTiaoZhengJE. Part 1 is parsed as ErrorNum, so it must be numeric or
                    // Convert.ToInt32 throws.
                    if (_errortype != "")
                    {
                        InsertError_QingDanItem(ref dtDBErrors, BiaoDuanGuid, DanWeiGCNo, item_tb.Value.DanWeiGCName, DanWeiGuid, DanWeiName, _1025Code, _qingdanmc, _errorcontent, _rightcontent, Convert.ToInt32(ComFunction.GetErrorType(_errortype).Split(new char[] { '~' })[1]), GetTiaoZhengJE(_1025Code, DanWeiGCNo, DanWeiGuid, "100", ComFunction.GetErrorType(_errortype).Split(new char[] { '~' })[0], BiaoDuanGuid, lstZBs_gc, lstTBs_gc), "100", ComFunction.GetErrorType(_errortype).Split(new char[] { '~' })[0], item_tb.Value.Row_ID);
                    }
                }
            }

            // Repeated items come from a fresh bid-item query for this project and bidder, not
            // from the cached dictionary. Each is stored with ErrorNum 1, a zero amount and the
            // type derived from code "18".
            if (QingBiaoCfgTL.QingDanCFError)
            {
                Entity.PingBiao_TB_QingDanItem itemsTB = new Entity.PingBiao_TB_QingDanItem(this);
                itemsTB.GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
                List<Entity.PingBiao_TB_QingDanItem> RepeatQDItems = itemsTB.GetRepeatQD();
                foreach (Entity.PingBiao_TB_QingDanItem item in RepeatQDItems)
                {
                    InsertError_QingDanItem(ref dtDBErrors, BiaoDuanGuid, item.DanWeiGCNO, item.DanWeiGCName, item.DanWeiGuid, item.DanWeiName, item.QingDanNO, item.QingDanName, "", "", 1, 0, "100", ComFunction.GetErrorType("18").Split(new char[] { '~' })[0], item.Row_ID);
                }
            }
            // Writes all buffered findings in batches of 500 rows, using the same column list.
            ExecDBSaveTable_SqlBulkCopy(dtDBErrors, tableName, 500, fieldList);
        }
        /// <summary>
        /// Computes the adjustment amount, where the bid unit price is taken from the bid list.
        /// For a missing item (801) the amount is the highest unit price bid for it in the section
        /// times the tender quantity. For an extra item (901) the amount is minus the unit price
        /// times the bid quantity. For a mismatch (100) with a listed error type, the amount is price
        /// × (tender qty − bid qty). For example, 50 × (10 − 8) = 100.
        /// </summary>
        protected virtual decimal GetTiaoZhengJE(string QingDanNo, string DanWeiGCNo, string DanWeiGuid, string TiaoZhengType, string ErrorType, string BiaoDuanGuid, Dictionary<string, Entity.PingBiao_ZB_QingDanItem> lstZB, Dictionary<string, Entity.PingBiao_TB_QingDanItem> lstTB)
        {
            decimal _price = 0;
            decimal _slZb = 0;
            decimal _slTb = 0;
            // An item absent from a list leaves its price or quantity at 0. A missing item (801)
            // is never in the bid list, so its unit price comes from GetMaxBidUnitPrice instead.
            if (lstTB.ContainsKey(QingDanNo)) _price = lstTB[QingDanNo].ZongHeUnitPrice;
            if (lstZB.ContainsKey(QingDanNo)) _slZb = lstZB[QingDanNo].Quantity;
            if (lstTB.ContainsKey(QingDanNo)) _slTb = lstTB[QingDanNo].Quantity;

            if (TiaoZhengType == "801")
            {
                return GetMaxBidUnitPrice(BiaoDuanGuid, DanWeiGCNo, QingDanNo) * _slZb;
            }
            else if (TiaoZhengType == "802")
            {
                // Types 802, 803 and 902, and any unknown type, yield no adjustment.
                return 0;
            }
            else if (TiaoZhengType == "803")
            {
                return 0;
            }
            else if (TiaoZhengType == "901")
            {
                // For example, price 20 and bid quantity 5 give -100.
                return -_price * _slTb;
            }
            else if (TiaoZhengType == "902")
            {
                return 0;
            }
            else if (TiaoZhengType == "100")
            {
                // Error types outside this list give 0, even when the item is present in both
                // lists.
                if (ErrorType == "1" || ErrorType == "3" || ErrorType == "4" || ErrorType == "7" || ErrorType == "10" || ErrorType == "12" || ErrorType == "13" || ErrorType == "16")
                {
                    return _price * (_slZb - _slTb);
                }
                else
                    return 0;
            }
            else
                return 0;
        }
        /// <summary>
        /// Deletes this class's result rows for the current section. The SQL text ends at where,
        /// the second argument is empty, and the section GUID is passed only in the parameter list.
        /// QingBiao_Reset runs the same statement.
        /// </summary>
        public virtual void PingBiao_QingDanItemAccordCheck_Reset()
        {
            List<pars> pars = new List<pars>();
            pars.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            ExecuteNonQuery("delete from PingBiao_Eval_QingDanAccordCheck where", "", pars);
        }
        public override void QingBiao_Reset()
        {
            List<pars> pars = new List<pars>();
            pars.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            ExecuteNonQuery("delete from PingBiao_Eval_QingDanAccordCheck where", "", pars);
        }
        protected void InsertError_QingDanItem(ref DataTable dtError, string BiaoDuanGuid,
            string DanWeiGCNo, string DanWeiGCName, string DanWeiGuid, string DanWeiName, string QingDanNo, string QingDanName,
            string ErrorContent, string RightContent, int ErrorNum, decimal TiaoZhengTotal, string TiaoZhengType, string ErrorType,int RowID_QingDanItem)
        {
            // Only one trailing '~' is removed, so "A~B~" is stored as "A~B".
            if (!string.IsNullOrEmpty(RightContent) && RightContent.EndsWith("~")) RightContent = RightContent.Substring(0, RightContent.Length - 1);
            if (!string.IsNullOrEmpty(ErrorContent) && ErrorContent.EndsWith("~")) ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 1);

            // Values fill columns by position and follow fieldList, with ISTiaoZheng always "1"
            // and TiaoZhengRemark empty. A new field must be added at the same position in both.
            object[] _values ={ Guid.NewGuid().ToString(), BiaoDuanGuid,
                DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,QingDanNo, QingDanName,ErrorContent,RightContent,ErrorNum,TiaoZhengTotal,"1",TiaoZhengType,"",ErrorType,RowID_QingDanItem};
            dtError.Rows.Add(_values);
        }
        #endregion

        /// <summary>
        /// Returns the adjustment-method code items whose ItemValue starts with 9, with 8, or, for
        /// any other number, with 1. This is a different method from the ComFunction.GetErrorType
        /// used above.
        /// </summary>
        public DataView GetErrorType(string ErrorType)
        {
            DataView dataview;
            // Convert.ToInt16 throws on text that is not a whole number in the Int16 range. A null
            // string converts to 0 and takes the default branch.
            switch (Convert.ToInt16(ErrorType))
            {
                case 9:
                    // Oracle needs substr where the other dialect uses substring; the filters are
                    // otherwise identical.
                    if (!IsOracle())
                    {
                        dataview = ExecuteDataView("select * from VIEW_CodeMain_CodeItems where codename='符合性检查_调整方式' and substring(ItemValue,1,1)='9'");
                    }
                    else
                    {
                        dataview = ExecuteDataView("select * from VIEW_CodeMain_CodeItems where codename='符合性检查_调整方式' and substr(ItemValue,1,1)='9'");
                    }
                    break;
                case 8:
                    if (!IsOracle())
                    {
                        dataview = ExecuteDataView("select * from VIEW_CodeMain_CodeItems where codename='符合性检查_调整方式' and substring(ItemValue,1,1)='8'");
                    }
                    else
                    {
                        dataview = ExecuteDataView("select * from VIEW_CodeMain_CodeItems where codename='符合性检查_调整方式' and substr(ItemValue,1,1)='8'");
                    }
                    break;
                default:
                    if (!IsOracle())
                    {
                        dataview = ExecuteDataView("select * from VIEW_CodeMain_CodeItems where codename='符合性检查_调整方式' and substring(ItemValue,1,1)='1'");
                    }
                    else
                    {
                        dataview = ExecuteDataView("select * from VIEW_CodeMain_CodeItems where codename='符合性检查_调整方式' and substr(ItemValue,1,1)='1'");
                    }
                    break;
            }
            return dataview;
        }
    }
}
