/*
 * Checks a bidder's 甲供材料 rows against the tender's for one unit project and writes mismatches to
 * PingBiao_Eval_OtherAccordCheck. The one-argument CheckItem reloads the tender cache, and the
 * three-argument one loads this bidder's rows and creates the error table. The protected override
 * does the per-unit-project work: missing items, extra items, field comparisons on matched keys
 * and duplicates, each behind its own QingBiaoCfg switch. The error table is a field that is
 * emptied for each unit project and bulk-saved only when it has rows.
 */
using System;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using Alvorio.PingBiao.QingBiao.Entity;

namespace Alvorio.PingBiao.QingBiao.Eco
{
    /// <summary>
    /// 发包人供应材料
    /// </summary>
    public class DB_PingBiao_Eval_OKFbrgyclMx : QingBiaoBase
    {
        /// <summary>
        /// Shared by all unit projects of one bidder. It is cleared at the start of each protected
        /// CheckItem call, so earlier rows, already saved, are not saved twice.
        /// </summary>
        protected DataTable dtError_OtherItem;
        protected string tableName = "";
        protected string fieldList = "";
        /* 缓存数据字典 */
        public Dictionary<string, Dictionary<string, PingBiao_ZB_JiaGongCL>> lstZBs = null;
        /// <summary>
        /// Replaced for each bidder by the three-argument CheckItem.
        /// </summary>
        public Dictionary<string, Dictionary<string, PingBiao_TB_FbrgyclMx>> lstTBs = null;

        public DB_PingBiao_Eval_OKFbrgyclMx()
            : base()
        {
            tableName = "PingBiao_Eval_OtherAccordCheck";
            // Seventeen columns matching the value order in InsertError_OtherItem.
            fieldList = "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,XH,ItemName,ErrorContent,RightContent,ErrorNum,TiaoZhengTotal,TiaoZhengType,ISTiaoZheng,TiaoZhengRemark,ErrorDescription,ErrorType";
        }
        public override void CheckItem(string BiaoDuanGuid)
        {
            lstZBs = new PingBiao_ZB_JiaGongCL(this).GetItems(BiaoDuanGuid);
            base.CheckItem(BiaoDuanGuid);
        }
        
        public override void CheckItem(string BiaoDuanGuid, string DanWeiGuid,string DanWeiName)
        {
            // Reuses the tender cache if present; the bidder cache is always rebuilt for this
            // DanWeiGuid.
            if (lstZBs == null) lstZBs = new PingBiao_ZB_JiaGongCL(this).GetItems(BiaoDuanGuid);
            lstTBs = new PingBiao_TB_FbrgyclMx(this).GetItems(BiaoDuanGuid, DanWeiGuid);
            dtError_OtherItem = BeginInsert(tableName, fieldList);
            base.CheckItem(BiaoDuanGuid, DanWeiGuid, DanWeiName);
        }
        /// <summary>
        /// 检查数据导入数据表
        /// </summary>
        /// <param name="BiaoDuanGuid"></param>
        /// <param name="DanWeiGuid"></param>
        /// <param name="DanWeiName"></param>
        /// <param name="DanWeiGCNo"></param>
        /// <param name="DanWeiGCName"></param>
        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, String DanWeiGCNo, String DanWeiGCName)
        {
            if (dtError_OtherItem == null)
                dtError_OtherItem = BeginInsert(tableName, fieldList);
            else
                dtError_OtherItem.Clear();
            Dictionary<string, PingBiao_ZB_JiaGongCL> zaidict = null;
            if (lstZBs == null)  lstZBs = new PingBiao_ZB_JiaGongCL(this).GetItems(BiaoDuanGuid);
            // A unit project absent from a cache gets an empty dictionary rather than a direct
            // query, so that side contributes no items.
            if (lstZBs.ContainsKey(DanWeiGCNo))
                zaidict = lstZBs[DanWeiGCNo];
            else
                zaidict = new Dictionary<string, PingBiao_ZB_JiaGongCL>();
            Dictionary<string, PingBiao_TB_FbrgyclMx> maidict = null;
            if (lstTBs == null) lstTBs = new PingBiao_TB_FbrgyclMx(this).GetItems(BiaoDuanGuid, DanWeiGuid);
            if (lstTBs.ContainsKey(DanWeiGCNo))
                maidict = lstTBs[DanWeiGCNo];
            else 
                maidict = new Dictionary<string, PingBiao_TB_FbrgyclMx>();
            // Each tender key missing on the bidder side gives a row with the tender name as
            // RightContent, ErrorNum 1 and row id 0.
            if (QingBiaoCfg.JgclQueXiang)
            {
                foreach (KeyValuePair<string, PingBiao_ZB_JiaGongCL> kp in zaidict)
                {
                    if (!maidict.ContainsKey(kp.Key))
                    {
                        InsertError_OtherItem(ref dtError_OtherItem, BiaoDuanGuid, kp.Value.DanWeiGCNO, kp.Value.DanWeiGCName, DanWeiGuid, DanWeiName, kp.Value.Clbh, kp.Value.Mc, "", kp.Value.Mc, 1, decimal.Zero, "000", "甲供材料", "甲供材料缺项目", 0);
                    }
                }
            }

            // Declared once outside the loop. The three message strings are reset at the top of
            // each iteration, otherwise labels from one material would carry into the next.
            string XH="";
            String Clbh="";

            string rcj_id="";
            string Mc="";
            string GGXH="";
            string Dw="";
            decimal Dj=decimal.Zero;
            string ErrorContent="";
            string RightContent="";
            string errortype="";
            foreach (KeyValuePair<string, PingBiao_TB_FbrgyclMx> kp in maidict)
            { 
                XH = kp.Value.Xh;
                Clbh = kp.Value.Clbh;
                
                rcj_id = kp.Value.RcjId;
                Mc = kp.Value.Mc;
                GGXH = kp.Value.Ggxh;
                Dw = kp.Value.Dw;
                Dj = ComFunction.ToDecimalNew(kp.Value.Dj, decimal.Zero);
                ErrorContent = "";
                RightContent = "";
                errortype = "";

                // Extra bidder items are recorded and skipped. With the switch off, the check
                // right after still skips them, so the field comparisons only see keys present on
                // both sides.
                if (QingBiaoCfg.JgclDuoXiang)
                {
                    if (!zaidict.ContainsKey(kp.Key))
                    {
                        InsertError_OtherItem(ref dtError_OtherItem, BiaoDuanGuid, kp.Value.DanWeiGCNO, kp.Value.DanWeiGCName, DanWeiGuid, DanWeiName, Clbh, Mc, kp.Value.Mc, "", 1, decimal.Zero, "000", "甲供材料", "甲供材料多项目", kp.Value.Row_ID);
                        continue;
                    }
                }
                if (!zaidict.ContainsKey(kp.Key))
                    continue;

                // Labels here end in ",\r\n" rather than ",<br/>". RightContent collects tender
                // values and errortype collects bidder values, each followed by "~".
                if (QingBiaoCfg.JgclMcError)
                {
                    if (ComFunction.FormatSpecialStr(Mc) != ComFunction.FormatSpecialStr(zaidict[kp.Key].Mc))
                    {
                        ErrorContent += "名称错误,\r\n";
                        RightContent += "正确名称：" + zaidict[kp.Key].Mc + "~";
                        errortype += "错误名称：" + Mc + "~";
                    }
                }

                if (QingBiaoCfg.JgclGGXHError)
                {
                    if (ComFunction.FormatSpecialStr(GGXH) != ComFunction.FormatSpecialStr(zaidict[kp.Key].Ggxh))
                    {
                        ErrorContent += "规格型号错误,\r\n";
                        RightContent += "正确规格型号：" + zaidict[kp.Key].Ggxh + "~";
                        errortype += "错误规格型号：" + GGXH + "~";
                    }
                }
                if (QingBiaoCfg.JgclDWError)
                {
                    if (ComFunction.FormatSpecialStr(Dw) != ComFunction.FormatSpecialStr(zaidict[kp.Key].Dw))
                    {
                        ErrorContent += "单位错误,\r\n";
                        RightContent += "正确单位：" + zaidict[kp.Key].Dw + "~";
                        errortype += "错误单位：" + Dw + "~";

                    }
                }
                // Both prices are compared after FormatXiaoShuCount with 2 and conversion back
                // through ToDecimalNew.
                if (QingBiaoCfg.JgclDJError)
                {
                    if (ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(Dj, 2), decimal.Zero) != ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(zaidict[kp.Key].Dj, 2), decimal.Zero))
                    {
                        ErrorContent += "单价错误,\r\n";
                        RightContent += "正确单价：" + ComFunction.FormatXiaoShuCount(ComFunction.ToDecimalNew(zaidict[kp.Key].Dj,decimal.Zero), 2) + "~";
                        errortype += "错误单价：" + ComFunction.FormatXiaoShuCount(Dj, 2) + "~";
                    }
                }

                // Drops the trailing three-character ",\r\n". Example: a wrong spec and a wrong
                // price give "规格型号错误,\r\n单价错误,\r\n", which becomes "规格型号错误,\r\n单价错误" and then
                // "甲供材料规格型号错误,\r\n单价错误". That splits on ',' into 2 parts, so ErrorNum is 2.
                if (ErrorContent.EndsWith(",\r\n"))
                {
                    ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 3);
                }

                if (!string.IsNullOrEmpty(ErrorContent))
                {
                    ErrorContent = "甲供材料" + ErrorContent;
                }


                if (ErrorContent != "")
                {
                    // errortype goes to the ErrorContent column and the combined label goes to
                    // ErrorType.
                    InsertError_OtherItem(ref dtError_OtherItem, BiaoDuanGuid, kp.Value.DanWeiGCNO, kp.Value.DanWeiGCName, DanWeiGuid, DanWeiName, Clbh, Mc, errortype, RightContent, ErrorContent.Split(new char[]{','}).Length, decimal.Zero, "000", "甲供材料", ErrorContent, kp.Value.Row_ID);
                }
            }


            // A separate bidder entity loads this unit project's rows through GetItems, with its
            // return value unused, before GetRepeatQD is read from it. Each item it yields becomes
            // a "甲供材料重复" row with TiaoZhengType "100".
            if (QingBiaoCfg.JgclCFError)
            {
                PingBiao_TB_FbrgyclMx tbjgcl = new PingBiao_TB_FbrgyclMx(this);
                tbjgcl.GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
                foreach (PingBiao_TB_FbrgyclMx item in tbjgcl.GetRepeatQD())
                {
                    InsertError_OtherItem(ref dtError_OtherItem, BiaoDuanGuid, item.DanWeiGCNO, item.DanWeiGCName, item.DanWeiGuid, item.DanWeiName, item.Clbh, item.Mc, "", "", 1, decimal.Zero, "100", "甲供材料", "甲供材料重复", item.Row_ID);
                }
            }
            // The bulk save is skipped when no check produced a row.
            if (dtError_OtherItem.Rows.Count > 0)
                ExecDBSaveTable_SqlBulkCopy(dtError_OtherItem, tableName, 500, fieldList);
            // When maidict came from lstTBs, this empties that cached entry too.
            maidict.Clear();
            zaidict = null;
            maidict = null;
        }
        /// <summary>
        /// Adds one positional row: a new GUID, the arguments in fieldList order, ISTiaoZheng "0"
        /// and an empty TiaoZhengRemark. The final "~" of each text is removed first.
        /// </summary>
        public void InsertError_OtherItem(ref DataTable dtError, string BiaoDuanGuid, string DanWeiGCNo, string DanWeiGCName, string DanWeiGuid, string DanWeiName, string XH, string ItemName, string ErrorContent, string RightContent, int ErrorNum, decimal TiaoZhengTotal, string TiaoZhengType, string ErrorDescription, string ErrorType, int RowID_QingDanItem)
        {
            //备注:RightContent和ErrorContent只有最后一个'~'去掉
            if (!string.IsNullOrEmpty(RightContent) && RightContent.EndsWith("~")) RightContent = RightContent.Substring(0, RightContent.Length - 1);
            // For example, "错误名称：B~错误单位：t~" becomes "错误名称：B~错误单位：t".
            if (!string.IsNullOrEmpty(ErrorContent) && ErrorContent.EndsWith("~")) ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 1);
            object[] objs = { Guid.NewGuid().ToString(), BiaoDuanGuid, DanWeiGCNo, DanWeiGCName, DanWeiGuid, DanWeiName, XH, ItemName, ErrorContent, RightContent, ErrorNum, TiaoZhengTotal, TiaoZhengType, "0", "", ErrorDescription, ErrorType};
            dtError.Rows.Add(objs);
        }
    }
}
