/*
 * Checks one bidder's provisional-material detail rows against the reference rows of the same bid
 * section and project. Every difference becomes an error row, and the rows are bulk-saved to the
 * shared other-items check table. The one-argument CheckItem preloads reference rows for the whole
 * section, and the three-argument overload adds the bidder's rows; both then pass control to the
 * base class. The five-argument overload does the per-project comparison and falls back to a
 * direct query when a project number is missing from the preloaded dictionaries. Each kind of
 * check is switched on or off by a QingBiaoCfgDL flag, and all rows for one call collect in a
 * single DataTable that is written at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Alvorio.PingBiao.QingBiao.Entity;

namespace Alvorio.PingBiao.QingBiao.BriteRo
{
    /// <summary> 
    /// ETS与ERP数据一致性_暂估材料明细
    /// </summary>
    public class DB_PingBiao_Eval_OKCaiLiaoZGMX : QingBiaoBase
    {
        /// <summary>
        /// Target table and column list for BeginInsert and the bulk copy. The column order here
        /// must match the value order that InsertError_OtherItem builds, or values land in the
        /// wrong columns.
        /// </summary>
        protected string tableName = "";
        protected string fieldList = "";
        /// <summary>
        /// 暂估材料明细表
        /// </summary>
        public Dictionary<string, Dictionary<string, PingBiao_ZB_CaiLiaoZGMX>> lstZBs = null;
        /// <summary>
        /// 暂估材料明细表
        /// </summary>
        public Dictionary<string, Dictionary<string, PingBiao_TB_CaiLiaoZGMX>> lstTBs = null;

        Dictionary<string, Dictionary<string, Dictionary<string, PingBiao_TB_CaiLiaoZGMX>>> tblsts = null;
        Dictionary<string, Dictionary<string, PingBiao_ZB_CaiLiaoZGMX>> zblsts = null;
        /// <summary>
        /// 主材使用费用字段（暂时不实现）
        /// </summary>
        private Dictionary<string, Dictionary<string, Hashtable>> ResourcePriceInfo = null;
        public DB_PingBiao_Eval_OKCaiLiaoZGMX()
        {
            // The table name is fixed in the constructor, so this checker writes to the same table
            // whatever the database type. The measure-item checker instead picks its table in
            // Init.
            tableName = "PingBiao_Eval_OtherAccordCheck";
            fieldList = "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName," +
                        "XH,ItemName,ErrorContent,RightContent,ErrorNum,TiaoZhengTotal," +
                        "TiaoZhengType,ISTiaoZheng,TiaoZhengRemark,ErrorDescription,ErrorType";
        }
        #region 暂估价支持
        /// <summary>
        /// 进行数据一致性检查
        /// </summary>
        /// <param name="BiaoDuanGuid">标段Guid</param>
        public override void CheckItem(string BiaoDuanGuid)
        {
            #region 初始化清标所需要的数据
            // Always reloads the section's reference rows, keyed first by project number and then
            // by item key, so the three-argument overload finds them already present.
            lstZBs = new PingBiao_ZB_CaiLiaoZGMX(this).GetItems(BiaoDuanGuid);
            #endregion
            base.CheckItem(BiaoDuanGuid);
        }
        /// <summary>
        /// 进行数据一致性检查
        /// </summary>
        /// <param name="BiaoDuanGuid">标段Guid</param>
        /// <param name="DanWeiGuid">投标单位Guid</param>
        /// <param name="DanWeiName">投标单位名称</param>
        public override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            #region 初始化清标所需要的数据
            // Reuses the reference dictionary if it is already filled. The bidder's rows are
            // reloaded on every call for the given unit, so one unit's rows never stand in for
            // another's.
            if (lstZBs == null)
                lstZBs = new PingBiao_ZB_CaiLiaoZGMX(this).GetItems(BiaoDuanGuid);
            //获取单位的审核数据 
            lstTBs = new PingBiao_TB_CaiLiaoZGMX(this).GetItems(BiaoDuanGuid, DanWeiGuid);
            #endregion
            base.CheckItem(BiaoDuanGuid, DanWeiGuid, DanWeiName);
        }

        /// <summary>
        /// 预加载标段下的审核数据
        /// </summary>
        public void StartCheck()
        {
            // BiaoDuanGuid here is the base-class member, not a parameter, so it must already be
            // set before this method runs.
            DataView dvDanWei = this.GetAllCanYuChuBuPSDanWei(BiaoDuanGuid);
            DataView dvDanWeiGC = this.SelectDWGC(BiaoDuanGuid, "ZB001");
            ResourcePriceInfo = this.Load_ResourceCaiLiaoPrice(BiaoDuanGuid);
            tblsts = new PingBiao_TB_CaiLiaoZGMX(this).GetItems(BiaoDuanGuid);
            zblsts = new PingBiao_ZB_CaiLiaoZGMX(this).GetItems(BiaoDuanGuid);
        }

        /// <summary>
        /// 一个单位进行检查
        /// </summary>
        /// <param name="BiaoDuanGuid">标段Guid</param>
        /// <param name="DanWeiGuid">单位Guid</param>
        /// <param name="DanWeiName">单位名称</param>
        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            // Price info is loaded on the first per-project call if StartCheck has not loaded it
            // already.
            if (ResourcePriceInfo == null)
            {
                ResourcePriceInfo = this.Load_ResourceCaiLiaoPrice(BiaoDuanGuid);
            }
            // Starts an empty error table shaped by tableName and fieldList. Every check below
            // appends to this same table.
            DataTable dt = this.BeginInsert(tableName, this.fieldList);
            Dictionary<string, Entity.PingBiao_ZB_CaiLiaoZGMX> dictZBitem = null;
            // Uses the preloaded slice for this project when present and otherwise queries just
            // this project. The bidder dictionary below follows the same pattern, so a direct call
            // without the outer overloads still works.
            if (lstZBs != null && lstZBs.ContainsKey(DanWeiGCNo))
                dictZBitem = lstZBs[DanWeiGCNo];
            else
                dictZBitem = new PingBiao_ZB_CaiLiaoZGMX(this).GetItems(BiaoDuanGuid, DanWeiGCNo);

            Dictionary<string, Entity.PingBiao_TB_CaiLiaoZGMX> dictTBitem = null;
            if (lstTBs != null && lstTBs.ContainsKey(DanWeiGCNo))
                dictTBitem = lstTBs[DanWeiGCNo];
            else
                dictTBitem = new PingBiao_TB_CaiLiaoZGMX(this).GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);

            #region 审核缺项情况(不需要校验)
            // Missing items: each reference key with no bidder row gives one error with the
            // reference name as correct content. Row id 0 is passed because there is no bidder row
            // to point to.
            if (QingBiaoCfgDL.ZgclQueXiang)
            {
                foreach (var k in dictZBitem)
                {
                    if (!dictTBitem.ContainsKey(k.Key))//没找到说明缺项
                    {
                        this.InsertError_OtherItem(ref dt, BiaoDuanGuid, k.Value.DanWeiGCNO, k.Value.DanWeiGCName, DanWeiGuid, DanWeiName,
                             k.Value.Clbh, k.Value.Mc, "", k.Value.Mc, 1, 0, "000", "暂估材料", "缺项目", 0);
                    }
                }
            }
            #endregion
            #region 材料明细审核多项情况(不需要校验)
            ///多项可以找到“行ID” 方便定位
            foreach (var k in dictTBitem)
            {
                string xh = k.Value.Xh;
                string clbh = k.Value.Clbh;//材料编号
                string rcjid = k.Value.RcjId;//人材机ID
                string mc = k.Value.Mc;//名称
                string ggxh = k.Value.Ggxh;//规格型号
                string dw = k.Value.Dw;//单位
                decimal dj = k.Value.Dj;//单价
                // Per-row accumulators. errortype collects field labels, each ending in ',<br/>'.
                // zc collects correct values and qjz collects the bidder's values, each piece
                // ending in '~'.
                string errortype = "";
                string zc = "";
                string qjz = "";

                #region 材料明细多项情况（不需要校验）
                // Extra items: a bidder key absent from the reference gets one error carrying its
                // Row_ID. The loop then moves on, since there is nothing to compare the row with.
                if (QingBiaoCfgDL.ZgclDuoXiang)
                {
                    if (!dictZBitem.ContainsKey(k.Key))//没找到说明多项
                    {
                        this.InsertError_OtherItem(ref dt, BiaoDuanGuid, k.Value.DanWeiGCNO, k.Value.DanWeiGCName, DanWeiGuid, DanWeiName,
                          k.Value.Clbh, k.Value.Mc, "", "", 1, 0, "000", "暂估材料", "多项目", k.Value.Row_ID);
                        continue;
                    }
                }
                #endregion
                // Needed when the extra-item flag is off. Unmatched bidder rows are then dropped
                // with no error row at all.
                if (!dictZBitem.ContainsKey(k.Key))
                    continue;
                #region 其他字段审核

                #region 措施名称审核
                // Names are compared after FormatSpecialStr has processed both sides, so only
                // differences that survive it count as errors.
                if (QingBiaoCfgDL.ZgclMcError)
                {
                    // An unmatched key never reaches this indexer, because items absent from the
                    // reference list are skipped above whether or not the extra-item check is on.
                    if (ComFunction.FormatSpecialStr(mc) != ComFunction.FormatSpecialStr(dictZBitem[k.Key].Mc))
                    {
                        errortype += "名称,<br/>";
                        zc = zc + "正确措施项目名称：" + dictZBitem[k.Key].Mc + "~";
                        qjz = qjz + "错误措施项目名称：" + mc + "~";
                    }
                }
                #endregion
                #region 规格型号审核
                if (QingBiaoCfgDL.ZgclGEXHError)
                {
                    if (ComFunction.FormatSpecialStr(ggxh) != ComFunction.FormatSpecialStr(dictZBitem[k.Key].Ggxh))
                    {
                        errortype += "规格型号,<br/>";
                        zc = zc + "正确规格型号：" + dictZBitem[k.Key].Ggxh + "~";
                        qjz = qjz + "错误规格型号：" + ggxh + "~";
                    }
                }
                #endregion
                #region 单位审核
                if (QingBiaoCfgDL.ZgclDWError)
                {
                    if (ComFunction.FormatSpecialStr(dw) != ComFunction.FormatSpecialStr(dictZBitem[k.Key].Dw))
                    {
                        errortype += "单位,<br/>";
                        zc = zc + "正确单位：" + dictZBitem[k.Key].Dw + "~";
                        qjz = qjz + "错误单位：" + dw + "~";
                    }
                }
                #endregion
                #region 单价审核
                if (QingBiaoCfgDL.ZgclDJError)
                {
                    // Both prices are formatted with 2 as the FormatXiaoShuCount argument and
                    // converted back to decimal before comparing, so the two sides go through
                    // identical two-place handling. The correct price shown in zc is formatted the
                    // same way.
                    if (ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(dj, 2), 0) != ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(dictZBitem[k.Key].Dj, 2), 0))
                    {
                        errortype += "单价,<br/>";
                        zc = zc + "正确单价：" + ComFunction.FormatXiaoShuCount(ComFunction.ToDecimalNew(dictZBitem[k.Key].Dj, 0), 2) + "~";
                        qjz = qjz + "错误单价：" + ComFunction.FormatXiaoShuCount(dj, 2) + "~";
                    }
                }
                #endregion
                // Drops the final six-character ',<br/>'. For example, 'name,<br/>price,<br/>'
                // becomes 'name,<br/>price'.
                if (errortype.EndsWith(",<br/>"))
                {
                    errortype = errortype.Substring(0, errortype.Length - 6);
                }
                if (errortype != "")
                {
                    // ErrorNum is the number of comma-separated parts: 'name,<br/>price' splits
                    // into two, so one row reports two errors. The label text itself is stored as
                    // ErrorType.
                    this.InsertError_OtherItem(ref dt, BiaoDuanGuid, k.Value.DanWeiGCNO, k.Value.DanWeiGCName, DanWeiGuid, DanWeiName,
                    k.Value.Clbh, k.Value.Mc, qjz, zc, errortype.Split(',').Length, 0, "000", "暂估材料", errortype, k.Value.Row_ID);
                }
                #endregion
            }
            #endregion
            #region 账号重复审核
            // A fresh loader is used here. GetItems fills that instance and its return value is
            // not needed; GetRepeatQD then yields the repeated rows, each recorded with type
            // '100', error type '22' and the row's own unit fields.
            if (QingBiaoCfgDL.ZgclCFError)
            {
                PingBiao_TB_CaiLiaoZGMX clb = new PingBiao_TB_CaiLiaoZGMX(this);
                clb.GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
                foreach (var row in clb.GetRepeatQD())
                {
                    this.InsertError_OtherItem(ref dt, BiaoDuanGuid, row.DanWeiGCNO, row.DanWeiGCName, row.DanWeiGuid, row.DanWeiName,
                            row.Clbh, row.Mc, "", "", 1, 0, "100", "暂估材料", "22", row.Row_ID);
                }
            }
            #endregion

            // Nothing reaches the database before this call. All rows collected above go out in
            // one bulk copy with the table, 500 and the column list.
            this.ExecDBSaveTable_SqlBulkCopy(dt, this.tableName, 500, this.fieldList);
        }
        #endregion

        #region 插入其他项目表

        /// <summary>
        /// 插入错误表（清单项目表）
        /// <param name="dvError">错误表</param>
        /// <param name="BiaoDuanGuid">标段Guid</param>
        /// <param name="DanWeiName">单位名称</param>
        /// <param name="ErrorNum">错误数量</param>
        /// <param name="TiaoZhengTotal">调整金额</param>
        /// <param name="TiaoZhengType">调整类型（数据修改1;重新计算2;错误提示3;）参考通用字段（取b_Comm_BiaoGeErrorDefine）</param>
        /// <param name="ErrorDescription">错误说明（没有经过转换）用于解释审核的结果</param>
        /// <param name="ErrorType">错误类型（参考通用字段）</param>
        /// </summary>
        public void InsertError_OtherItem(ref DataTable dtError, string BiaoDuanGuid, string DanWeiGCNo, string DanWeiGCName, string DanWeiGuid, string DanWeiName,
           string XH, string ItemName, string ErrorContent, string RightContent, int ErrorNum, decimal TiaoZhengTotal, string TiaoZhengType, string ErrorDescription, string ErrorType, int RowID_QingDanItem)
        {
            // Callers end each piece with '~', so one trailing '~' is removed here. Null or empty
            // content is left as is.
            if (!string.IsNullOrEmpty(RightContent)
                && RightContent.EndsWith("~"))
                RightContent = RightContent.Substring(0, RightContent.Length - 1);
            if (!string.IsNullOrEmpty(ErrorContent)
                && ErrorContent.EndsWith("~"))
                ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 1);
            // Values follow the fieldList order: a new Guid for RowGuid, then the inputs, with
            // ISTiaoZheng fixed at '0' and TiaoZhengRemark empty.
            object[] objs = new object[] { Guid.NewGuid().ToString(), BiaoDuanGuid, DanWeiGCNo, DanWeiGCName,DanWeiGuid, DanWeiName, XH, ItemName, ErrorContent,RightContent, ErrorNum,
                TiaoZhengTotal, TiaoZhengType, "0", "", ErrorDescription, ErrorType};
            dtError.Rows.Add(objs);
        }
        #endregion
    }
}
