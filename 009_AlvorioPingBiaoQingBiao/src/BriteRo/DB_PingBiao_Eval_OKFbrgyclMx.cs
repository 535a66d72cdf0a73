/*
 * Compares a bidder's subcontracted labour, material and equipment detail rows with the reference
 * rows of the same section and project. Missing, extra, field-mismatch and duplicate errors are
 * written to the shared other-items check table. The flow matches the provisional-material
 * checker: the outer CheckItem overloads preload section-wide dictionaries and call the base
 * class. The per-project overload collects error rows in one DataTable and bulk-copies them at the
 * end. It always queries both sides afresh, separates field labels with a line break, and flags
 * duplicates with error type '25'.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Alvorio.PingBiao.QingBiao.Entity;

namespace Alvorio.PingBiao.QingBiao.BriteRo
{
    /// <summary> 
    /// ETS与ERP数据一致性_分包人工、材料/设备明细
    /// </summary>
    public class DB_PingBiao_Eval_OKFbrgyclMx : QingBiaoBase
    {
        /// <summary>
        /// Table and columns used by BeginInsert and the bulk copy. Their order must match the
        /// values built in InsertError_OtherItem.
        /// </summary>
        protected string tableName = "";
        protected string fieldList = "";
        /// <summary>
        /// 人工材料设备明细表
        /// </summary>
        public Dictionary<string, Dictionary<string, PingBiao_ZB_JiaGongCL>> lstZBs = null;
        /// <summary>
        /// 人工材料设备明细表
        /// </summary>
        public Dictionary<string, Dictionary<string, PingBiao_TB_FbrgyclMx>> lstTBs = null;
        public DB_PingBiao_Eval_OKFbrgyclMx()
        {
            // The table name is fixed here, so results share a table with the other non-measure
            // checkers.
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
            // Reloads the section's reference rows every time, keyed by project number and then
            // item key.
            lstZBs = new PingBiao_ZB_JiaGongCL(this).GetItems(BiaoDuanGuid);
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
            // Keeps an already loaded reference dictionary. The bidder rows are reloaded for each
            // unit passed in.
            if (lstZBs == null)
                lstZBs = new PingBiao_ZB_JiaGongCL(this).GetItems(BiaoDuanGuid);
            //获取单位的审核数据 
            lstTBs = new PingBiao_TB_FbrgyclMx(this).GetItems(BiaoDuanGuid, DanWeiGuid);
            #endregion
            base.CheckItem(BiaoDuanGuid, DanWeiGuid, DanWeiName);
        }

        /// <summary>
        /// 一个单位进行检查
        /// </summary>
        /// <param name="BiaoDuanGuid">标段Guid</param>
        /// <param name="DanWeiGuid">单位Guid</param>
        /// <param name="DanWeiName">单位名称</param>
        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            DataTable dt = this.BeginInsert(tableName, this.fieldList);
            // Both dictionaries are queried for this project only. The section-wide lstZBs and
            // lstTBs are not read here.
            Dictionary<string, Entity.PingBiao_TB_FbrgyclMx> dictTBitem = new PingBiao_TB_FbrgyclMx(this).GetItems(BiaoDuanGuid,DanWeiGCNo, DanWeiGuid);
            Dictionary<string, Entity.PingBiao_ZB_JiaGongCL> dictZBitem = new PingBiao_ZB_JiaGongCL(this).GetItems(BiaoDuanGuid, DanWeiGCNo);
           
            #region 审核缺项情况（不需要校验）
            // Missing items: a reference key with no bidder row yields one error with the
            // reference name as correct content and row id 0.
            if (QingBiaoCfgDL.JgclQueXiang)
            {
                foreach (var k in dictZBitem)
                {
                    if (!dictTBitem.ContainsKey(k.Key))//没找到说明缺项
                    {
                        this.InsertError_OtherItem(ref dt, BiaoDuanGuid, k.Value.DanWeiGCNO, k.Value.DanWeiGCName, DanWeiGuid, DanWeiName,
                             k.Value.Clbh, k.Value.Mc, "", k.Value.Mc, 1, 0, "000", "甲供材料", "缺项目", 0);
                    }
                }
            }
            #endregion
            #region 人工材料设备明细审核多项情况（不需要校验）
            ///多项可以找到“行ID” 方便定位
            string xh = "";
            // These locals are declared outside the loop but are all reassigned at the top of each
            // iteration.
            string clbh = "";//编号
            string rcjid = "";//人材机ID
            string mc = "";//名称
            string ggxh = "";//规格型号
            string dw = "";//单位
            decimal dj = 0;//单价
            string errortype = "";
            string zc = "";
            string qjz = "";
            foreach (var k in dictTBitem)
            {
                xh = k.Value.Xh;
                clbh = k.Value.Clbh;//材料编号
                rcjid = k.Value.RcjId;//人材机ID
                mc = k.Value.Mc;//名称
                ggxh = k.Value.Ggxh;//规格型号
                dw = k.Value.Dw;//单位
                // The price goes through ToDecimalNew with 0 as its second argument before the
                // two-place comparison below.
                dj = ComFunction.ToDecimalNew(k.Value.Dj, 0);//单价
                // Clearing these for every row is required. Otherwise labels from an earlier row
                // would be reported again and inflate ErrorNum.
                errortype = "";
                zc = "";
                qjz = "";

                #region 人工材料设备明细多项情况（不需要校验）
                if (QingBiaoCfgDL.JgclDuoXiang)
                {
                    if (!dictZBitem.ContainsKey(k.Key))//没找到说明多项
                    {
                        // Extra items record the bidder's own name as ErrorContent and carry its
                        // Row_ID, then skip the field checks.
                        this.InsertError_OtherItem(ref dt, BiaoDuanGuid, k.Value.DanWeiGCNO, k.Value.DanWeiGCName, DanWeiGuid, DanWeiName,
                          clbh, mc, k.Value.Mc, "", 1, 0, "000", "甲供材料", "多项目", k.Value.Row_ID);
                        continue;
                    }
                }
                #endregion
                // Still required when the extra-item flag is off, so unmatched rows never reach
                // the dictZBitem indexers.
                if (!dictZBitem.ContainsKey(k.Key))
                    continue;
                #region 其他字段审核

                #region 措施名称审核
                if (QingBiaoCfgDL.JgclMcError)
                {
                    if (ComFunction.FormatSpecialStr(mc) != ComFunction.FormatSpecialStr(dictZBitem[k.Key].Mc))
                    {
                        // Labels here end with ',\r\n', a line break instead of the '<br/>' used
                        // by the provisional-material checker.
                        errortype += "名称,\r\n";
                        zc = zc + "正确名称：" + dictZBitem[k.Key].Mc + "~";
                        qjz = qjz + "错误名称：" + mc + "~";
                    }
                }
                #endregion
                #region 规格型号审核
                if (QingBiaoCfgDL.JgclGGXHError)
                {
                    if (ComFunction.FormatSpecialStr(ggxh) != ComFunction.FormatSpecialStr(dictZBitem[k.Key].Ggxh))
                    {
                        errortype += "规格型号,\r\n";
                        zc = zc + "正确规格型号：" + dictZBitem[k.Key].Ggxh + "~";
                        qjz = qjz + "错误规格型号：" + ggxh + "~";
                    }
                }
                #endregion
                #region 单位审核
                if (QingBiaoCfgDL.JgclDWError)
                {
                    if (ComFunction.FormatSpecialStr(dw) != ComFunction.FormatSpecialStr(dictZBitem[k.Key].Dw))
                    {
                        errortype += "单位,\r\n";
                        zc = zc + "正确单位：" + dictZBitem[k.Key].Dw + "~";
                        qjz = qjz + "错误单位：" + dw + "~";
                    }
                }
                #endregion
                #region 单价审核
                if (QingBiaoCfgDL.JgclDJError)
                {
                    // Both prices are formatted with 2 as the FormatXiaoShuCount argument and
                    // converted back before comparing, so both sides receive identical two-place
                    // handling.
                    if (ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(dj, 2), 0) != ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(dictZBitem[k.Key].Dj, 2), 0))
                    {
                        errortype += "单价,\r\n";
                        zc = zc + "正确单价：" + ComFunction.FormatXiaoShuCount(ComFunction.ToDecimalNew(dictZBitem[k.Key].Dj, 0), 2) + "~";
                        qjz = qjz + "错误单价：" + ComFunction.FormatXiaoShuCount(dj, 2) + "~";
                    }
                }
                #endregion
                // Removes the trailing three-character ',\r\n'. For example, 'name,\r\nunit,\r\n'
                // becomes 'name,\r\nunit', which splits on ',' into two parts and gives ErrorNum
                // 2.
                if (errortype.EndsWith(",\r\n"))
                {
                    errortype = errortype.Substring(0, errortype.Length - 3);
                }
                if (errortype != "")
                {
                    this.InsertError_OtherItem(ref dt, BiaoDuanGuid, k.Value.DanWeiGCNO, k.Value.DanWeiGCName, DanWeiGuid, DanWeiName,
                    clbh, mc, qjz, zc, errortype.Split(',').Length, 0, "000", "甲供材料", errortype, k.Value.Row_ID);
                }
                #endregion
            }
            #endregion
            #region 账号重复审核
            if (QingBiaoCfgDL.JgclCFError)
            {
                // A fresh loader is filled by GetItems, and GetRepeatQD then yields its repeated
                // rows. Each is stored with type '100' and error type '25', using the row's own
                // unit fields.
                PingBiao_TB_FbrgyclMx clb = new PingBiao_TB_FbrgyclMx(this);
                clb.GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
                foreach (var row in clb.GetRepeatQD())
                {
                    this.InsertError_OtherItem(ref dt, BiaoDuanGuid, row.DanWeiGCNO, row.DanWeiGCName, row.DanWeiGuid, row.DanWeiName,
                            row.Clbh, row.Mc, "", "", 1, 0, "100", "甲供材料", "25", row.Row_ID);
                }
            }
            #endregion

            // All error rows for this project are written here in one bulk copy.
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
        public void InsertError_OtherItem(ref DataTable dtError, string BiaoDuanGuid, string DanWeiGCNo, string DanWeiGCName,string DanWeiGuid, string DanWeiName,
           string XH, string ItemName, string ErrorContent,string RightContent, int ErrorNum, decimal TiaoZhengTotal, string TiaoZhengType, string ErrorDescription, string ErrorType, int RowID_QingDanItem)
        {
            // Removes one trailing '~' from each content string. Null or empty values are left
            // untouched.
            if (!string.IsNullOrEmpty(RightContent)
                && RightContent.EndsWith("~"))
                RightContent = RightContent.Substring(0, RightContent.Length - 1);
            if (!string.IsNullOrEmpty(ErrorContent)
                && ErrorContent.EndsWith("~"))
                ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 1);
            // Seventeen values in fieldList order. RowGuid is a new Guid, ISTiaoZheng is fixed at
            // '0' and TiaoZhengRemark is empty.
            object[] objs = new object[] { Guid.NewGuid().ToString(), BiaoDuanGuid,DanWeiGCNo,DanWeiGCName, DanWeiGuid, DanWeiName, XH,
                        ItemName, ErrorContent,RightContent, ErrorNum,TiaoZhengTotal, TiaoZhengType, "0", "", ErrorDescription, ErrorType};
            dtError.Rows.Add(objs);
        }
        #endregion
    }
}
