/*
 * Runs or resets the bid-cleaning checks of one bid section for a project type. Each public call
 * builds a new QingBiaoFactory from its arguments. GetChecks then picks the rule configuration by
 * XMType and lists the checks whose switch is on, in a fixed order, always ending with
 * ExternCheck. QingBiaoReset calls QingBiao_Reset on every listed check. CheckItem runs them for
 * one bidder, raising processEvent before each check and once more at the end.
 */
using System.Collections.Generic;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace Alvorio.PingBiao.QingBiao
{
    /// <summary>
    /// 清标进度：步骤名称、单位名称、单位工程名称、百分比
    /// </summary>
    public delegate void QBProcessHandle(string StepName, string DWName, string DWGCName, int process);

    /// <summary>
    /// Entry point the client loads by reflection: runs the checks that QingBiaoFactory picks for the
    /// project type (XMType) on a filled check database, one module after another, each only when its
    /// module switch in the rule configuration is on.
    /// </summary>
    public class QingBiaoHelper
    {
        /// <summary>
        /// Null while no one subscribes; every raise first checks for that.
        /// </summary>
        public event QBProcessHandle processEvent;

        /// <summary>
        /// 清除标段的清标结果
        /// </summary>
        public void QingBiaoReset(string BiaoDuanGuid, Database db, DbConnection conn, string DQInfo, string XMType)
        {
            // No factory is kept between calls; each call's checks see only its own arguments.
            QingBiaoFactory factory = new QingBiaoFactory(BiaoDuanGuid, db, conn, DQInfo, XMType);
            foreach (KeyValuePair<string, QingBiaoBase> check in GetChecks(factory, XMType))
                check.Value.QingBiao_Reset();
            // ExternCheck is always in the list, so after its QingBiao_Reset in the loop it also
            // gets this separate Reset call.
            factory.DB_PingBiao_Eval_ExternCheck.Reset();
        }

        /// <summary>
        /// 对一个投标单位进行清标
        /// </summary>
        public void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, Database db, DbConnection conn, string DQInfo, string XMType)
        {
            QingBiaoFactory factory = new QingBiaoFactory(BiaoDuanGuid, db, conn, DQInfo, XMType);
            List<KeyValuePair<string, QingBiaoBase>> checks = GetChecks(factory, XMType);
            for (int i = 0; i < checks.Count; i++)
            {
                // Progress uses integer division of the index: 4 checks report 0, 25, 50 and 75,
                // and 3 checks report 0, 33 and 66. The percentage is raised before the check
                // runs.
                if (processEvent != null) processEvent(checks[i].Key, DanWeiName, "", i * 100 / checks.Count);
                checks[i].Value.CheckItem(BiaoDuanGuid, DanWeiGuid, DanWeiName);
            }
            // The closing "完成" event reports 100 even when an earlier step reported less.
            if (processEvent != null) processEvent("完成", DanWeiName, "", 100);
        }

        /// <summary>
        /// The checks whose module switch is on, in the configuration the project type's checks read.
        /// </summary>
        private List<KeyValuePair<string, QingBiaoBase>> GetChecks(QingBiaoFactory f, string XMType)
        {
            // "5", "6" and "7" select the TD, TL and DL configurations; any other value, null
            // included, uses QingBiaoCfg. The cast gives the chained conditional one common type.
            IQingBiaoCfg cfg = XMType == "5" ? f.QingBiaoCfgTD : XMType == "6" ? f.QingBiaoCfgTL : XMType == "7" ? (IQingBiaoCfg)f.QingBiaoCfgDL : f.QingBiaoCfg;
            List<KeyValuePair<string, QingBiaoBase>> checks = new List<KeyValuePair<string, QingBiaoBase>>();
            // The order of these additions is the order checks run and the order progress is
            // reported in.
            if (cfg.QingDanValidCheck) checks.Add(new KeyValuePair<string, QingBiaoBase>("清单合规性检查", f.DB_PingBiao_Eval_QingDanAccordCheck));
            if (cfg.Csxm1ValidCheck) checks.Add(new KeyValuePair<string, QingBiaoBase>("措施项目一检查", f.DB_PingBiao_Eval_OKCsxm1Mx));
            if (cfg.Csxm2ValidCheck) checks.Add(new KeyValuePair<string, QingBiaoBase>("措施项目二检查", f.DB_PingBiao_Eval_OKMeasureItem));
            if (cfg.QtxmValidCheck) checks.Add(new KeyValuePair<string, QingBiaoBase>("其他项目检查", f.DB_PingBiao_Eval_OKOtherItem));
            if (cfg.ZljeValidCheck) checks.Add(new KeyValuePair<string, QingBiaoBase>("暂列金额明细检查", f.DB_PingBiao_Eval_OKZanLieJEMX));
            if (cfg.ZgclValidCheck) checks.Add(new KeyValuePair<string, QingBiaoBase>("材料暂估单价检查", f.DB_PingBiao_Eval_OKCaiLiaoZGMX));
            if (cfg.ZygczgjValidCheck) checks.Add(new KeyValuePair<string, QingBiaoBase>("专业工程暂估价检查", f.DB_PingBiao_Eval_OKZhuanYeGCZGJMX));
            if (cfg.JrgValidCheck) checks.Add(new KeyValuePair<string, QingBiaoBase>("计日工检查", f.DB_PingBiao_Eval_OKJiRiGMX));
            if (cfg.JgclValidCheck) checks.Add(new KeyValuePair<string, QingBiaoBase>("发包人供应材料检查", f.DB_PingBiao_Eval_OKFbrgyclMx));
            if (cfg.QuFeiCheck) checks.Add(new KeyValuePair<string, QingBiaoBase>("取费检查", f.DB_PingBiao_Eval_QuFeiCheck));
            if (cfg.JscwValidCheck) checks.Add(new KeyValuePair<string, QingBiaoBase>("计算错误检查", f.DB_PingBiao_Eval_MathErrors));
            // Added with no switch, so the list is never empty and CheckItem never divides by
            // zero.
            checks.Add(new KeyValuePair<string, QingBiaoBase>("外部检查", f.DB_PingBiao_Eval_ExternCheck));
            return checks;
        }
    }
}
