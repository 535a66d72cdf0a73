/*
 * Checks bidders' first-category measure items against the reference list for each bid section and
 * project. Missing-item, name-mismatch and duplicate errors are bulk-copied into a measure check
 * table. Init must run first: it calls the base Init, picks the table name by database type and
 * sets the column list, and the checks and both reset methods depend on these. The outer CheckItem
 * overloads preload section-wide dictionaries and delegate to the base class, while the
 * per-project overload queries its own reference and bidder rows. GetTiaoZhengJE supplies the
 * adjustment amount stored with a missing item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using Alvorio.PingBiao.QingBiao.Entity;

namespace Alvorio.PingBiao.QingBiao.BriteRo
{
    /// <summary> 
    /// ETS与ERP数据一致性_措施项目一明细
    /// </summary>
    public class DB_PingBiao_Eval_OKCsxm1Mx : QingBiaoBase
    {
        /// <summary>
        /// Both values stay empty until Init sets them, so Init must be called before any check or
        /// reset.
        /// </summary>
        protected string tableName = "";
        protected string fieldList = "";

        public DB_PingBiao_Eval_OKCsxm1Mx()
        {
        }
        public override void Init(string BiaoDuanGuid, Database db, DbConnection conn)
        {
            base.Init(BiaoDuanGuid, db, conn);
            // The Oracle table name differs from the one used on other databases; the column list
            // is the same for both.
            if (this.IsOracle())
                tableName = "PB_Eval_MeasureAccordCheck";  
            else
            tableName = "PingBiao_Eval_MeasureAccordCheck";
            // This list includes RowID_QingDanItem and puts ISTiaoZheng before TiaoZhengType,
            // unlike the other-items checkers. InsertError_Csxm1Item builds its values in this
            // same order.
            fieldList = "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName," +
                        "XH,MeasureItemName,ErrorContent,RightContent,ErrorNum,TiaoZhengTotal," +
                        "ISTiaoZheng,TiaoZhengType,TiaoZhengRemark,ErrorDescription,ErrorType,RowID_QingDanItem";
        }
        /// <summary>
        /// 措施项目1明细表
        /// </summary>
        public Dictionary<string, Dictionary<string, Entity.PingBiao_ZB_MeasureItem_Main>> lstZBs = null;
        /// <summary>
        /// 措施项目1明细表
        /// </summary>
        public Dictionary<string, Dictionary<string, Entity.PingBiao_TB_Csxm1Mx>> lstTBs = null;
        #region 措施项目1支持
        /// <summary>
        /// 进行数据一致性检查
        /// </summary>
        /// <param name="BiaoDuanGuid">标段Guid</param>
        public override void CheckItem(string BiaoDuanGuid)
        {
            #region 初始化清标所需要的数据
            //获取标段下措施项目1的审核数据 
            lstZBs = new PingBiao_ZB_MeasureItem_Main(this).GetItems(BiaoDuanGuid);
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
            // Reuses the reference rows loaded by the one-argument overload if present. Bidder
            // rows are always reloaded for the current unit.
            if (lstZBs == null)
                lstZBs = new PingBiao_ZB_MeasureItem_Main(this).GetItems(BiaoDuanGuid);
            //获取单位的审核数据 
            lstTBs = new PingBiao_TB_Csxm1Mx(this).GetItems(BiaoDuanGuid, DanWeiGuid);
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
            // Both sides are queried here for the single project, whatever the outer overloads
            // preloaded into lstZBs and lstTBs.
            DataTable dt = this.BeginInsert(tableName, this.fieldList);
            Dictionary<string, Entity.PingBiao_ZB_MeasureItem_Main> dictZBitem = new PingBiao_ZB_MeasureItem_Main(this).GetItems(BiaoDuanGuid, DanWeiGCNo);
            Dictionary<string, Entity.PingBiao_TB_Csxm1Mx> dictTBitem = new PingBiao_TB_Csxm1Mx(this).GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);

            #region 审核缺项情况
            // Missing items: each reference key with no bidder row records one error of type
            // '801'. Its adjustment amount comes from GetTiaoZhengJE, and row id 0 is passed
            // because no bidder row exists.
            if (QingBiaoCfgDL.QueCsxm1)
            {
                foreach (var k in dictZBitem)
                {
                    if (!dictTBitem.ContainsKey(k.Key))//没找到说明缺项
                    {
                        this.InsertError_Csxm1Item(ref dt, BiaoDuanGuid, k.Value.DanWeiGcNO, k.Value.DanWeiGCName, DanWeiGuid, DanWeiName,
                             k.Value.Xh, k.Value.Mc, "", k.Value.Mc, 1, this.GetTiaoZhengJE(k.Value.Xh,DanWeiGCNo,DanWeiGuid,"801","8"), "801", "措施项目一", "8", 0);
                    }
                }
            }
            #endregion
            #region 措施项目名称审核
            if (QingBiaoCfgDL.Csxm1MCError)
            {
                foreach (var k in dictTBitem)
                {
                    // This checker has no extra-item error. A bidder row whose key is absent from
                    // the reference is skipped without a record.
                    if (!dictZBitem.ContainsKey(k.Key))//没找到说明多项
                    {
                        continue;
                    }

                    string xh = k.Value.Xh;
                    string mc = k.Value.Mc;
                    string she = "";
                    string zc = "";
                    string qjz = "";
                    if (ComFunction.FormatSpecialStr(mc) != ComFunction.FormatSpecialStr(dictZBitem[k.Key].Mc))
                    {
                        // she collects error codes, each followed by a comma. Only code '1', for
                        // the name, is added here.
                        she += "1,";
                        zc = zc + "正确措施项目名称：" + dictZBitem[k.Key].Mc + "~";
                        qjz = qjz + "错误措施项目名称：" + mc + "~";
                    }
                    if (she != "")
                    {
                        // GetErrorType turns the code list into a '~'-separated string. Its first
                        // part becomes ErrorType and its second part is parsed as the integer
                        // ErrorNum; it is called once for each part.
                        this.InsertError_Csxm1Item(ref dt, BiaoDuanGuid, k.Value.DANWEIGCNO, k.Value.DanWeiGCName, DanWeiGuid, DanWeiName,
                        xh, mc, qjz, zc, Convert.ToInt32(ComFunction.GetErrorType(she).Split('~')[1]), 0, "100", "措施项目一", (ComFunction.GetErrorType(she).Split('~')[0]), k.Value.Row_ID);
                    }
                }
            }
            #endregion
            #region 账号重复审核
            if (QingBiaoCfgDL.Csxm1CFError)
            {
                foreach (var k in dictTBitem.Values)
                {
                    // Duplicate detection relies on the Isduplicate flag already set on each
                    // loaded bidder row. Each flagged row becomes an error of type '19' carrying
                    // that row's own unit fields.
                    if (k.Isduplicate)
                    {
                        this.InsertError_Csxm1Item(ref dt, BiaoDuanGuid, k.DANWEIGCNO, k.DanWeiGCName, k.DanWeiGuid, k.DanWeiName,
                                k.Xh, k.Mc, "", "", 1, 0, "100", "措施项目一", "19", k.Row_ID);
                    }
                }
            }
            #endregion

            // All rows gathered above are written in this single bulk copy.
            this.ExecDBSaveTable_SqlBulkCopy(dt, this.tableName, 500, this.fieldList);
        }
        /// <summary>
        /// 获取调整费用
        /// </summary>
        /// <param name="XH">序号</param>
        /// <param name="DanWeiGCNo">工程Guid</param>
        /// <param name="DanWeiGuid">单位Guid</param>
        /// <param name="TiaoZhengType">调整类型（数据修改1;重新计算2;错误提示3;）参考通用字段（取b_Comm_BiaoGeErrorDefine）</param>
        /// <returns>调整金额</returns>
        protected virtual decimal GetTiaoZhengJE(string XH,string DanWeiGCNo, string DanWeiGuid, string TiaoZhengType,string ErrorType)
        {
            // Starts at 0, which is also what every type other than '801' and '901' returns.
            decimal Tiaozhengbaojia = 0;
            // '801' (missing item): the largest je among bidder rows, queried with sequence
            // number, section and project as parameters but no unit. For example, stored amounts
            // of 800 and 1200 give 1200. An empty result leaves 0.
            if (TiaoZhengType == "801")//添加明细
            {
                List<pars> lstParam = new List<pars>();
                lstParam.Add(new pars { name = "xh", value = XH });
                // BiaoDuanGuid is the base-class member, not a parameter of this method.
                lstParam.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
                lstParam.Add(new pars { name = "DanWeiGCNo", value = DanWeiGCNo });
                string baojia = ExecuteToString("select max(je) from PingBiao_TB_Csxm1Mx where ", "", lstParam);
                if (baojia != "")
                {
                    Tiaozhengbaojia = ComFunction.ToDecimalNew(baojia, 0);
                }
                return  Tiaozhengbaojia;
            }
            else if (TiaoZhengType == "802")//数量错误
            {
                return 0;
            }
            else if (TiaoZhengType == "803")//工程量错误
            {
                return 0;
            }
            else if (TiaoZhengType == "901")//清单项目多报
            {
                // '901' (extra item): reads this unit's own je for the sequence number and returns
                // it negated, so 300 yields -300.
                List<pars> lstParam = new List<pars>();
                lstParam.Add(new pars { name = "xh", value = XH });
                lstParam.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
                lstParam.Add(new pars { name = "DanWeiGCNo", value = DanWeiGCNo });
                lstParam.Add(new pars { name = "DanWeiGuid", value = DanWeiGuid });
                string baojia = ExecuteToString("select je from PingBiao_TB_Csxm1Mx where ", "", lstParam);
                if (baojia != "")
                {
                    Tiaozhengbaojia = ComFunction.ToDecimalNew(baojia, 0);
                }
                return -Tiaozhengbaojia;
            }
            else if (TiaoZhengType == "902")//工程量错误
            {
                return 0;
            }
            else if (TiaoZhengType == "100")//人工费错误
            {
                return 0;
            }
            else return 0;
        }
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
        protected void InsertError_Csxm1Item(ref DataTable dtError, string BiaoDuanGuid, string DanWeiGCNo, string DanWeiGCName, string DanWeiGuid, string DanWeiName,
           string XH, string MeasureItemName, string ErrorContent, string RightContent, int ErrorNum, decimal TiaoZhengTotal, string TiaoZhengType, string ErrorDescription, string ErrorType, int RowID_QingDanItem)
        {
            // Removes one trailing '~' left by the callers' concatenation. Empty or null content
            // is left unchanged.
            if (!string.IsNullOrEmpty(RightContent)
                && RightContent.EndsWith("~"))
                RightContent = RightContent.Substring(0, RightContent.Length - 1);
            if (!string.IsNullOrEmpty(ErrorContent)
                && ErrorContent.EndsWith("~"))
                ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 1);
            // Eighteen values in fieldList order, ending with the bidder row id. ISTiaoZheng is
            // fixed at '0' and TiaoZhengRemark is empty.
            object[] objs = new object[] { Guid.NewGuid().ToString(), BiaoDuanGuid,DanWeiGCNo,DanWeiGCName, DanWeiGuid, DanWeiName, XH, 
                MeasureItemName, ErrorContent, RightContent, ErrorNum,TiaoZhengTotal,"0", TiaoZhengType, "", ErrorDescription, ErrorType, RowID_QingDanItem };
            dtError.Rows.Add(objs);
        }
        #endregion

        #region 措施项目一重置
        /// <summary>
        /// 措施项目一审核重置
        /// </summary>
        public void PingBiao_MeasureItemAccordCheck_Reset()
        {
            // Deletes every stored result row for the current section from tableName. The table
            // name comes from Init and the section id from the base class.
            List<pars> lstParam = new List<pars>();
            lstParam.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            ExecuteNonQuery("delete from " + tableName + " where ", "", lstParam);
        }
        /// <summary>
        /// 清标重置
        /// </summary>
        public override void QingBiao_Reset()
        {
            // Runs the same delete as the method above, reached through the base class's reset
            // override.
            List<pars> lstParam = new List<pars>();
            lstParam.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            ExecuteNonQuery("delete from " + tableName + " where ", "", lstParam);
        }
        #endregion
    }
}
