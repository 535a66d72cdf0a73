/*
 * Checks each bidder's provisional-sum detail items against the tender's for each unit project,
 * and records missing, extra, mismatched and repeated items in PingBiao_Eval_OtherAccordCheck. The
 * tender items in lstZBs and a map of tender serial numbers that occur more than once are loaded
 * once and then reused. The bidder's items in lstTBs are reloaded for each bidder by the
 * three-argument CheckItem before it calls the base. The five-argument CheckItem compares one
 * unit's two dictionaries by key, builds error rows through InsertError_OtherItem, takes
 * adjustment amounts from GetTiaoZhengJE, and bulk-saves that unit's rows.
 */
using System;
using System.Data;
using System.Web;
using System.Collections.Generic;
using Alvorio.PingBiao.QingBiao.Entity;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace Alvorio.PingBiao.QingBiao.Eco
{
    /// <summary>
    /// 工作量清单及其他项目清单符合性验证
    /// </summary>	
    public class DB_PingBiao_Eval_OKZanLieJEMX : QingBiaoBase
    {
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
        /// 重复暂列项目判断  键值为项目编号即序号&&是否重复项目
        /// </summary>
        protected Dictionary<string, Dictionary<string, bool>> dicZBZanLieJEMXDv = null;

        /// <summary>
        /// Uses the same check table and column list as DB_PingBiao_Eval_OKOtherItem, so both
        /// classes write rows of one shape into one table.
        /// </summary>
        public DB_PingBiao_Eval_OKZanLieJEMX()
        {
            tableName = "PingBiao_Eval_OtherAccordCheck"; //验证表名称	
            // Seventeen columns, matching the positional array built in InsertError_OtherItem.
            fieldList = "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,XH,ItemName,ErrorContent,RightContent,ErrorNum,TiaoZhengTotal,TiaoZhengType,ISTiaoZheng,TiaoZhengRemark,ErrorDescription,ErrorType";
        }

        #region 得到招标清单和投标清单
        /// <summary>
        /// 招标列表清单
        /// </summary>
        public Dictionary<string, Dictionary<string, PingBiao_ZB_ZanLieJEMX>> lstZBs = null;

        /// <summary>
        /// 投标列表清单
        /// </summary>
        public Dictionary<string, Dictionary<string, PingBiao_TB_ZanLieJEMX>> lstTBs = null;

        #endregion

        #region override
        /// <summary>
        /// 根据标段Guid
        /// </summary>
        /// <param name="BiaoDuanGuid">投标标段</param>
        public override void CheckItem(string BiaoDuanGuid)
        {
            // Loads the tender list once for the whole section before the base runs, so the
            // per-bidder overload finds it already set and does not reload it.
            lstZBs = new PingBiao_ZB_ZanLieJEMX(this).GetItems(BiaoDuanGuid);

            base.CheckItem(BiaoDuanGuid);
        }

        /// <summary>
        /// 根据标段Guid当前循环的主单位进行判断
        /// </summary>
        /// <param name="BiaoDuanGuid">投标标段</param>
        public override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            // The tender list is loaded when the outer overload ran without loading it; the
            // bidder's list is loaded for each bidder.
            if (lstZBs == null)
                lstZBs = new PingBiao_ZB_ZanLieJEMX(this).GetItems(BiaoDuanGuid);
            // The bidder list is replaced on every call, which discards the previous bidder's
            // items.
            lstTBs = new PingBiao_TB_ZanLieJEMX(this).GetItems(BiaoDuanGuid, DanWeiGuid);

            #region 重复暂列项目
            // Built only while the field is null, so it reflects the section of the first call and
            // is reused for every later bidder handled by this instance.
            if (dicZBZanLieJEMXDv == null)
            {
                dicZBZanLieJEMXDv = new Dictionary<string, Dictionary<string, bool>>();
                List<pars> qlist = new List<pars>();
                qlist.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
                // Counts tender rows per unit and serial number, and a count above 1 marks that
                // serial number as repeated. Example: two tender rows with the same Xh in one unit
                // give NUM 2 and the entry true.
                DataView dvRepeatZL = ExecuteDataView("select DanWeiGCNo,Xh,COUNT(*) AS NUM from PingBiao_ZB_ZanLieJEMX where", " GROUP BY DanWeiGCNo,Xh", qlist);
                foreach (DataRowView row in dvRepeatZL)
                {
                    if (!dicZBZanLieJEMXDv.ContainsKey(row["DanWeiGCNo"].ToString()))
                        dicZBZanLieJEMXDv.Add(row["DanWeiGCNo"].ToString(), new Dictionary<string, bool>());
                    // GROUP BY yields each (DanWeiGCNo, Xh) pair once, which this Add relies on,
                    // as Dictionary.Add throws on a repeated key.
                    dicZBZanLieJEMXDv[row["DanWeiGCNo"].ToString()].Add(row["Xh"].ToString(), int.Parse(row["NUM"].ToString()) > 1);
                }

            }
            #endregion
            // Prepared before the base call so the per-unit overload only has to clear it.
            dtError_OtherItem = BeginInsert(tableName, fieldList);
            base.CheckItem(BiaoDuanGuid, DanWeiGuid, DanWeiName);

        }

        /// <summary>
        /// 检查数据
        /// </summary>
        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            // Clearing drops rows already saved for the previous unit, so each bulk save writes
            // only this unit's errors.
            if (dtError_OtherItem == null)
                dtError_OtherItem = BeginInsert(tableName, fieldList);
            else
                dtError_OtherItem.Clear();

            Dictionary<string, PingBiao_ZB_ZanLieJEMX> itemDicZB = null;
            // A unit that is absent from either list is treated as having no items on that side.
            if (lstZBs == null)
                lstZBs = new PingBiao_ZB_ZanLieJEMX(this).GetItems(BiaoDuanGuid);
            if (lstZBs.ContainsKey(DanWeiGCNo))
                itemDicZB = lstZBs[DanWeiGCNo];
            else
                itemDicZB = new Dictionary<string, PingBiao_ZB_ZanLieJEMX>();

            Dictionary<string, PingBiao_TB_ZanLieJEMX> itemDicTB = null;
            if (lstTBs == null)
                lstTBs = new PingBiao_TB_ZanLieJEMX(this).GetItems(BiaoDuanGuid, DanWeiGuid);
            if (lstTBs.ContainsKey(DanWeiGCNo))
                itemDicTB = lstTBs[DanWeiGCNo];
            else
                itemDicTB = new Dictionary<string, PingBiao_TB_ZanLieJEMX>();

            #region 缺少暂列项目
            // Every tender key the bidder lacks becomes a missing-item error. It has empty error
            // content, the tender name as correct content, and the tender amount as the
            // adjustment.
            if (QingBiaoCfg.ZljeQXError)
            {
                foreach (KeyValuePair<string, PingBiao_ZB_ZanLieJEMX> kvp in itemDicZB)
                {
                    if (!itemDicTB.ContainsKey(kvp.Key))
                    {
                        InsertError_OtherItem(ref dtError_OtherItem, BiaoDuanGuid, kvp.Value.DanWeiGCNO, kvp.Value.DanWeiGCName, DanWeiGuid, DanWeiName, kvp.Value.Xh, kvp.Value.Mc,
                           "",
                           kvp.Value.Mc,
                           1,
                           GetTiaoZhengJE(kvp.Value.Xh, DanWeiGCNo, DanWeiGuid, "缺项目"),
                           "100", "暂列金额", "暂列金额缺项目", 0);
                    }
                }
            }
            #endregion
            // Each bidder item is checked in this order: a repeated tender serial number, whether
            // it is extra, and then name, unit and amount mismatches, with the last three combined
            // into one error row.
            foreach (KeyValuePair<string, PingBiao_TB_ZanLieJEMX> kvp in itemDicTB)
            {
                string pbXH = kvp.Value.Xh;   //特征序号
                string pbMC = kvp.Value.Mc;//名称
                string pbDW = kvp.Value.Dw;//单位
                decimal pbZdJe = ComFunction.ToDecimalNew(kvp.Value.ZdJe, 0);//金额

                #region Error

                string Flag = "";
                string RightContent = "";
                string ErrorContent = "";
                // Items whose serial number is repeated in the tender for this unit are skipped
                // without any comparison; the lookup uses the item's Xh, not the dictionary key.
                if (dicZBZanLieJEMXDv != null && dicZBZanLieJEMXDv.ContainsKey(DanWeiGCNo) && dicZBZanLieJEMXDv[DanWeiGCNo].ContainsKey(pbXH))
                {
                    if (dicZBZanLieJEMXDv[DanWeiGCNo][pbXH])
                        continue;
                }

                #region 多余项目

                // An extra bidder item is recorded with its name as error content, empty correct
                // content, type 801 and the negated bidder amount as adjustment.
                if (QingBiaoCfg.ZljeDXError)
                {
                    if (!itemDicZB.ContainsKey(kvp.Key))
                    {
                        InsertError_OtherItem(ref dtError_OtherItem, BiaoDuanGuid, kvp.Value.DanWeiGCNO, kvp.Value.DanWeiGCName, DanWeiGuid, DanWeiName, kvp.Value.Xh, kvp.Value.Mc,
                           kvp.Value.Mc,
                           "",
                           1,
                           GetTiaoZhengJE(kvp.Value.Xh, kvp.Value.DanWeiGCNO, DanWeiGuid, "多项目"),
                           "801", "暂列金额", "暂列金额多项目", kvp.Value.Row_ID);
                        continue;
                    }
                }
                #endregion
                if (!itemDicZB.ContainsKey(kvp.Key))
                    continue;

                #region 名称

                // These three checks index itemDicZB[kvp.Key] directly; an extra item never
                // reaches them, as it is skipped above whether or not ZljeDXError is on.
                if (QingBiaoCfg.ZljeMcError)
                {
                    // Names are compared after FormatSpecialStr is applied to both sides, so only
                    // differences that remain after it count.
                    if (ComFunction.FormatSpecialStr(pbMC) != ComFunction.FormatSpecialStr(itemDicZB[kvp.Key].Mc))
                    {
                        Flag += "名称错误,<br/>";
                        RightContent = RightContent + "正确名称：" + itemDicZB[kvp.Key].Mc + "~";
                        ErrorContent = ErrorContent + "错误名称：" + pbMC + "~";
                    }
                }
                #endregion
                #region 单位

                if (QingBiaoCfg.ZljeDWError)
                {
                    if (ComFunction.FormatSpecialStr(pbDW) != ComFunction.FormatSpecialStr(itemDicZB[kvp.Key].Dw))
                    {
                        Flag += "单位错误,<br/>";
                        RightContent = RightContent + "正确单位：" + itemDicZB[kvp.Key].Dw + "~";
                        ErrorContent = ErrorContent + "错误单位：" + pbDW + "~";
                    }
                }
                #endregion
                #region 金额

                if (QingBiaoCfg.ZljeJEError)
                {
                    // Amounts are compared after both are formatted to two decimals and converted
                    // back, so digits past the second decimal do not count.
                    if (ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(pbZdJe, 2), 0) != ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(itemDicZB[kvp.Key].ZdJe, 2), 0))
                    {
                        Flag += "金额错误,<br/>";
                        RightContent = RightContent + "正确金额：" + ComFunction.FormatXiaoShuCount(ComFunction.ToDecimalNew(itemDicZB[kvp.Key].ZdJe, 0), 2) + "~";
                        ErrorContent = ErrorContent + "错误金额：" + ComFunction.FormatXiaoShuCount(pbZdJe, 2) + "~";
                    }
                }
                #endregion

                // Each failed part adds its label plus ",<br/>", then the final six-character
                // separator is cut and the "暂列金额" prefix added. Example: a wrong name and a wrong
                // amount give "暂列金额名称错误,<br/>金额错误", which splits on ',' into 2 parts, so ErrorNum
                // is 2.
                if (Flag.EndsWith(",<br/>"))
                {
                    Flag = Flag.Substring(0, Flag.Length - 6);
                }
                if (!string.IsNullOrEmpty(Flag))
                {
                    Flag = "暂列金额" + Flag;
                }
                if (Flag != "")
                {
                    // Flag always contains 金额 through its prefix, so GetTiaoZhengJE takes its
                    // difference branch here, and even a name-only or unit-only mismatch gets
                    // tender minus bidder amount as its adjustment.
                    InsertError_OtherItem(ref dtError_OtherItem, BiaoDuanGuid, kvp.Value.DanWeiGCNO, kvp.Value.DanWeiGCName, DanWeiGuid, DanWeiName, kvp.Value.Xh, kvp.Value.Mc,
                        ErrorContent, RightContent, Flag.Split(',').Length,
                        GetTiaoZhengJE(kvp.Value.Xh, kvp.Value.DanWeiGCNO, DanWeiGuid, Flag),
                        "100", "暂列金额", Flag, kvp.Value.Row_ID);
                }

                #endregion
            }

            #region 重复暂列项目
            // Repeated items come from a new bidder-side loader filled for this unit and bidder;
            // each gets its own bidder and unit fields, empty contents and a zero adjustment.
            if (QingBiaoCfg.ZljeCFError)
            {
                PingBiao_TB_ZanLieJEMX dbJEMX = new PingBiao_TB_ZanLieJEMX(this);
                dbJEMX.GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);

                foreach (var item in dbJEMX.GetRepeatQD())
                {
                    InsertError_OtherItem(ref dtError_OtherItem, BiaoDuanGuid, item.DanWeiGCNO, item.DanWeiGCName, item.DanWeiGuid, item.DanWeiName, item.Xh, item.Mc,
                        "",
                        "",
                        1,
                        0m,
                        "100", "暂列金额", "暂列金额重复", 0);
                }
            }
            #endregion

            // Rows are saved, in batches of 500, only when at least one check failed.
            if (dtError_OtherItem.Rows.Count > 0)
                ExecDBSaveTable_SqlBulkCopy(dtError_OtherItem, tableName, 500, fieldList);


            // Only the bidder's list is cleared; the tender's cached list stays for the next bidder.
            itemDicTB.Clear();

            // The Clear above empties the same dictionary that lstTBs holds for this unit when one
            // was found there; setting the locals to null only drops the references.
            itemDicTB = null;
            itemDicZB = null;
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
            // Removes the single ~ left after the last joined part, so "错误名称：A~错误单位：B~" becomes
            // "错误名称：A~错误单位：B".
            if (!string.IsNullOrEmpty(RightContent) && RightContent.EndsWith("~"))
                RightContent = RightContent.Substring(0, RightContent.Length - 1);
            if (!string.IsNullOrEmpty(ErrorContent) && ErrorContent.EndsWith("~"))
                ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 1);
            // Positional values following fieldList; each row gets a fresh Guid and starts as not
            // adjusted with an empty remark.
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

        /// <summary>
        /// 获得错误项对应的调整总价
        /// </summary>
        /// <param name="XH">序号</param>
        /// <param name="DanWeiGCNo">单位工程编号</param>
        /// <param name="DanWeiGuid">投标单位Guid</param>
        /// <param name="ErrorType">错误类型</param>
        /// <returns></returns>
        public decimal GetTiaoZhengJE(string XH, string DanWeiGCNo, string DanWeiGuid, string ErrorType)
        {
            // Returns the tender amount for 缺项目, the negated bidder amount for 多项目, tender minus
            // bidder for any other type containing 金额, and 0 otherwise; an empty query result
            // leaves that amount at 0.
            decimal ZdJE = 0;
            decimal TBZdJE = 0;

            #region 由于金额不统一造成的，需要进行调整
            if (ErrorType == "缺项目")///取招标单位总价
            {
                // The Oracle client provider takes :n placeholders and the others take @n, chosen
                // by the provider factory's type name; the list supplies values in placeholder
                // order.
                string strSql = Db.DbProviderFactory.ToString() != "System.Data.OracleClient.OracleClientFactory" ? "select zdje from PingBiao_ZB_ZanLieJEMX where BiaoDuanGuid=@1 and DanWeiGCNo=@2 and XH=@3" : "select zdje from PingBiao_ZB_ZanLieJEMX where BiaoDuanGuid=:1 and DanWeiGCNo=:2 and XH=:3";

                List<object> qlist = new List<object>();
                qlist.Add(BiaoDuanGuid);
                qlist.Add(DanWeiGCNo);
                qlist.Add(XH);
                // The tender amount is looked up by section, unit and serial number only, since
                // this query has no bidder column.
                string ZdJEStr = ExecuteToStringCsh(strSql, qlist);
                if (ZdJEStr != "")
                {
                    ZdJE = ComFunction.ToDecimalNew(ZdJEStr, 0);
                }
                return ZdJE;
            }
            else if (ErrorType == "多项目")///取投标单位总价
            {
                string strSql = Db.DbProviderFactory.ToString() != "System.Data.OracleClient.OracleClientFactory" ? "select zdje from PingBiao_TB_ZanLieJEMX where BiaoDuanGuid=@1 and DanWeiGCNo=@2 and DanWeiGuid=@3 and XH=@4" : "select zdje from PingBiao_TB_ZanLieJEMX where BiaoDuanGuid=:1 and DanWeiGCNo=:2 and DanWeiGuid=:3 and XH=:4";

                List<object> qlist = new List<object>();
                qlist.Add(BiaoDuanGuid);
                qlist.Add(DanWeiGCNo);
                qlist.Add(DanWeiGuid);
                qlist.Add(XH);
                string ZdJEStr = ExecuteToStringCsh(strSql, qlist);
                if (ZdJEStr != "")
                {
                    TBZdJE = ComFunction.ToDecimalNew(ZdJEStr, 0);
                }

                // Negated so the extra item's amount is taken off the bid. Example: an extra item
                // of 3000 returns -3000.
                return -TBZdJE;
            }
            else if (ErrorType.IndexOf("金额") > -1)///两者之差
            {
                string strSql = Db.DbProviderFactory.ToString() != "System.Data.OracleClient.OracleClientFactory" ? "select zdje from PingBiao_ZB_ZanLieJEMX where BiaoDuanGuid=@1 and DanWeiGCNo=@2 and XH=@3" : "select zdje from PingBiao_ZB_ZanLieJEMX where BiaoDuanGuid=:1 and DanWeiGCNo=:2 and XH=:3";

                List<object> qlist = new List<object>();
                qlist.Add(BiaoDuanGuid);
                qlist.Add(DanWeiGCNo);
                qlist.Add(XH);
                string ZdJEStr = ExecuteToStringCsh(strSql, qlist);
                if (ZdJEStr != "")
                {
                    ZdJE = ComFunction.ToDecimalNew(ZdJEStr, 0);
                }

                // The second lookup reads the bidder's amount for the same serial number. Example:
                // tender 50000 and bidder 45000 return 5000.
                strSql = Db.DbProviderFactory.ToString() != "System.Data.OracleClient.OracleClientFactory" ? "select zdje from PingBiao_TB_ZanLieJEMX where BiaoDuanGuid=@1 and DanWeiGCNo=@2 and DanWeiGuid=@3 and XH=@4" : "select zdje from PingBiao_TB_ZanLieJEMX where BiaoDuanGuid=:1 and DanWeiGCNo=:2 and DanWeiGuid=:3 and XH=:4";

                qlist = new List<object>();
                qlist.Add(BiaoDuanGuid);
                qlist.Add(DanWeiGCNo);
                qlist.Add(DanWeiGuid);
                qlist.Add(XH);
                ZdJEStr = ExecuteToStringCsh(strSql, qlist);
                if (ZdJEStr != "")
                {
                    TBZdJE = ComFunction.ToDecimalNew(ZdJEStr, 0);
                }

                return ZdJE - TBZdJE;
            }
            #endregion
            // Error types that match none of the three branches get no adjustment.
            return 0;

        }
        #endregion

    }
}
