/*
 * Checks a bidder's 措施项目一 rows against the tender's for one unit project and bulk-saves mismatches
 * to the measure check table. Init must run first, because it picks the table name by database
 * type and sets the column list that the reset methods also rely on. The public CheckItem
 * overloads fill the tender and bidder caches and create the error table. The protected override
 * empties that table for each unit project, then records missing items (with an amount from
 * GetTiaoZhengJE), name mismatches and items flagged Isduplicate, and saves only when rows exist.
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
    /// 措施项目单位
    /// </summary>
    public class DB_PingBiao_Eval_OKCsxm1Mx : QingBiaoBase
    {
        /// <summary>
        /// Shared across the unit projects of one bidder. The three-argument CheckItem creates it,
        /// and each five-argument call empties it first, so rows already bulk-saved for an earlier
        /// unit project are not saved again.
        /// </summary>
        protected DataTable dtError_Csxm1Item;
        /// <summary>
        /// Both stay empty until Init runs; the constructor does not set them.
        /// </summary>
        protected string tableName = "";
        protected string fieldList = "";
        /* 缓存数据字典 */
        public Dictionary<string, Dictionary<string, PingBiao_ZB_MeasureItem_Main>> lstZBs = null;
        public Dictionary<string, Dictionary<string, PingBiao_TB_Csxm1Mx>> lstTBs = null;

        public DB_PingBiao_Eval_OKCsxm1Mx()
            : base()
        {
          
        }
        public override void Init(string BiaoDuanGuid, Database db, DbConnection conn)
        {
            base.Init(BiaoDuanGuid, db, conn);
            // Oracle gets the shorter table name; any other database uses the name with the
            // PingBiao_ prefix.
            if(IsOracle()) 
                tableName = "PB_Eval_MeasureAccordCheck";
            else 
                tableName = "PingBiao_Eval_MeasureAccordCheck";
            // Eighteen columns ending in RowID_QingDanItem, with ISTiaoZheng placed before
            // TiaoZhengType; InsertError_Csxm1Item builds its values in exactly this order.
            fieldList = "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,XH,MeasureItemName,ErrorContent,RightContent,ErrorNum,TiaoZhengTotal,ISTiaoZheng,TiaoZhengType,TiaoZhengRemark,ErrorDescription,ErrorType,RowID_QingDanItem";
        }

        public override void CheckItem(string BiaoDuanGuid)
        {
           lstZBs = new PingBiao_ZB_MeasureItem_Main(this).GetItems(BiaoDuanGuid);
           base.CheckItem(BiaoDuanGuid);
        }

        public override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            if(lstZBs==null)  lstZBs = new PingBiao_ZB_MeasureItem_Main(this).GetItems(BiaoDuanGuid);
            // The bidder cache is replaced for this DanWeiGuid; the tender cache is kept if
            // already loaded.
            lstTBs =new PingBiao_TB_Csxm1Mx(this).GetItems(BiaoDuanGuid,DanWeiGuid);
            dtError_Csxm1Item = BeginInsert(tableName, fieldList);
            base.CheckItem(BiaoDuanGuid, DanWeiGuid, DanWeiName);
        }
        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, String DanWeiGCNo, String DanWeiGCName)
        {
            // Covers reaching this override without the three-argument CheckItem having created
            // the table.
            if (dtError_Csxm1Item == null)
                dtError_Csxm1Item = BeginInsert(tableName, fieldList);
            else
                dtError_Csxm1Item.Clear();
            Dictionary<string, PingBiao_ZB_MeasureItem_Main> zaidict = null;
            if (lstZBs == null) lstZBs = new PingBiao_ZB_MeasureItem_Main(this).GetItems(BiaoDuanGuid);
            // A unit project absent from either cache gets an empty dictionary instead of a direct
            // query, so the loops below find nothing on that side.
            if (lstZBs.ContainsKey(DanWeiGCNo))
                zaidict = lstZBs[DanWeiGCNo];
            else zaidict = new Dictionary<string, PingBiao_ZB_MeasureItem_Main>();

            

            Dictionary<string, PingBiao_TB_Csxm1Mx> maidict = null;
            if (lstTBs == null) lstTBs = new PingBiao_TB_Csxm1Mx(this).GetItems(BiaoDuanGuid, DanWeiGuid);
            if (lstTBs.ContainsKey(DanWeiGCNo))
                maidict = lstTBs[DanWeiGCNo];
            else maidict = new Dictionary<string, PingBiao_TB_Csxm1Mx>();
            // With no braces, this switch governs the whole loop. Each tender item the bidder
            // lacks gets TiaoZhengType "801", ErrorType "8" and an amount from GetTiaoZhengJE for
            // that item number and unit project.
            if(QingBiaoCfg.QueCsxm1)
            foreach (KeyValuePair<string, PingBiao_ZB_MeasureItem_Main> kp in zaidict)
            {
                if (!maidict.ContainsKey(kp.Key))
                {
                    InsertError_Csxm1Item(ref dtError_Csxm1Item, BiaoDuanGuid, kp.Value.DanWeiGcNO, kp.Value.DanWeiGCName, DanWeiGuid, DanWeiName, kp.Value.Xh, kp.Value.Mc, "", kp.Value.Mc, 1, GetTiaoZhengJE(kp.Value.Xh,DanWeiGCNo, DanWeiGuid, "801","8"), "801", "措施项目一", "8", 0);
                }
            }
            // The whole comparison loop runs only under this switch. Bidder items without a tender
            // counterpart are skipped without a row, since there is no separate extra-item check
            // here.
            if(QingBiaoCfg.Csxm1MCError)
            foreach (KeyValuePair<string, PingBiao_TB_Csxm1Mx> kp in maidict)
            {
                if (!zaidict.ContainsKey(kp.Key))
                {
                    continue;
                }
                string Xh = kp.Value.Xh;
                string Mc = kp.Value.Mc;
                string ErrorContent = "";
                string RightContent = "";
                string errortype = "";
                if (ComFunction.FormatSpecialStr(Mc) != ComFunction.FormatSpecialStr(zaidict[kp.Key].Mc))
                {
                    ErrorContent += "1,";
                    RightContent += "正确措施项目名称：" + zaidict[kp.Key].Mc + "~";
                    errortype += "错误措施项目名称：" + Mc + "~";
                }
               
                if (ErrorContent != "")
                {
                    // GetErrorType's result must contain a "~" followed by an integer. Part [1] is
                    // converted into ErrorNum and part [0] becomes ErrorType, and the call throws
                    // if either step fails.
                    InsertError_Csxm1Item(ref dtError_Csxm1Item, BiaoDuanGuid, kp.Value.DANWEIGCNO, kp.Value.DanWeiGCName, DanWeiGuid, DanWeiName, Xh, Mc, errortype, RightContent, Convert.ToInt32(ComFunction.GetErrorType(ErrorContent).Split(new char[]{'~'})[1]), 0, "100", "措施项目一", ComFunction.GetErrorType(ErrorContent).Split(new char[]{'~'})[0], kp.Value.Row_ID);
                }
            }
           


            // Relies on the Isduplicate flag already set on the bidder items; each flagged one is
            // recorded with ErrorType "19" and a zero amount.
            if (QingBiaoCfg.Csxm1CFError)
            {       
                foreach (PingBiao_TB_Csxm1Mx mx in maidict.Values)
                {
                    if (mx.Isduplicate)
                    {
                        InsertError_Csxm1Item(ref dtError_Csxm1Item, BiaoDuanGuid, mx.DANWEIGCNO, mx.DanWeiGCName, mx.DanWeiGuid, mx.DanWeiName, mx.Xh, mx.Mc, "", "", 1, decimal.Zero, "100", "措施项目一", "19", mx.Row_ID);
                    }
                }
            } 
            //没有错误数据不调用bluck
            if (dtError_Csxm1Item.Rows.Count > 0)
                ExecDBSaveTable_SqlBulkCopy(dtError_Csxm1Item, tableName, 500, fieldList);
            // maidict is the dictionary held in lstTBs whenever the cache had this unit project,
            // so clearing it empties that cached entry as well.
            maidict.Clear();
            zaidict = null;
            maidict = null;
        }
        /// <summary>
        /// Returns the adjustment amount for a TiaoZhengType. Only "801" and "901" query the
        /// database, and every other type, listed or not, yields zero. Both queries use the
        /// inherited BiaoDuanGuid member, since this method takes none as a parameter.
        /// </summary>
        protected virtual decimal GetTiaoZhengJE(string XH, string DanWeiGCNo, string DanWeiGuid, string TiaoZhengType, string ErrorType)
        {
            decimal JE = new decimal();
            if (TiaoZhengType == "801")
            {
                // For "801" the parameters are xh, BiaoDuanGuid and DanWeiGCNo; DanWeiGuid is left
                // out here, unlike in the "901" branch.
                List<pars> ps = new List<pars>();
                ps.Add(new pars { name = "xh", value = XH });
                ps.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid }); 
                ps.Add(new pars{name="DanWeiGCNo",value=DanWeiGCNo});
                
                string sqlzgcl = ExecuteToString("select max(je) from PingBiao_TB_Csxm1Mx where", "", ps);
                // An empty result leaves JE at zero; otherwise the text is converted through
                // ToDecimalNew with decimal.Zero.
                if (sqlzgcl != "")
                {
                    JE = ComFunction.ToDecimalNew(sqlzgcl, decimal.Zero);
                }
                return JE;
            }
            else if (TiaoZhengType == "802")
            {
                return decimal.Zero;
            }
            else if (TiaoZhengType == "803")
            {
                return decimal.Zero;
            }
            else if (TiaoZhengType == "901")
            {
                List<pars> ps = new List<pars>();
                ps.Add(new pars { name = "xh", value = XH });
                ps.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
                ps.Add(new pars{name="DanWeiGCNo",value=DanWeiGCNo});
                ps.Add(new pars{name="DanWeiGuid",value=DanWeiGuid});
                string sqlzgcl = ExecuteToString("select je from PingBiao_TB_Csxm1Mx where", "", ps);
                if (sqlzgcl != "")
                {
                    JE = ComFunction.ToDecimalNew(sqlzgcl,decimal.Zero);
                }

                // The "901" branch adds DanWeiGuid and returns the negated amount; for example, a
                // je of 150 gives -150.
                return -JE;
            }
            else if (TiaoZhengType == "902")
            {
                return decimal.Zero;
            }
            else if (TiaoZhengType == "100")
            {
                return decimal.Zero;
                
            }
            else
            {
                return decimal.Zero;
            }
        }
        public void InsertError_Csxm1Item(ref DataTable dtError, string BiaoDuanGuid, string DanWeiGCNo, string DanWeiGCName, string DanWeiGuid, string DanWeiName, string XH, string MeasureItemName, string ErrorContent, string RightContent, int ErrorNum, decimal TiaoZhengTotal, string TiaoZhengType, string ErrorDescription, string ErrorType, int RowID_QingDanItem)
        {
            //备注:RightContent和ErrorContent只有最后一个'~'去掉
            if (!string.IsNullOrEmpty(RightContent) && RightContent.EndsWith("~")) RightContent = RightContent.Substring(0, RightContent.Length - 1);
            if (!string.IsNullOrEmpty(ErrorContent) && ErrorContent.EndsWith("~")) ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 1);
            // The value order mirrors fieldList: ISTiaoZheng "0" comes before TiaoZhengType,
            // unlike in the other-item tables, and RowID_QingDanItem is the last value.
            object[] objs = { Guid.NewGuid().ToString(), BiaoDuanGuid, DanWeiGCNo, DanWeiGCName, DanWeiGuid, DanWeiName, XH, MeasureItemName, ErrorContent, RightContent, ErrorNum, TiaoZhengTotal,"0", TiaoZhengType, "", ErrorDescription,ErrorType,RowID_QingDanItem };
            dtError.Rows.Add(objs);
        }
        /// <summary>
        /// Deletes every row for the member BiaoDuanGuid from the table chosen by Init. While
        /// tableName is still empty the statement names no table, so Init must come first.
        /// </summary>
        public void PingBiao_MeasureItemAccordCheck_Reset()
        {
            List<pars> ps = new List<pars>();
            ps.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            this.ExecuteNonQuery("delete from "+tableName+" where", "", ps);
        }

        /// <summary>
        /// The same delete as PingBiao_MeasureItemAccordCheck_Reset, provided as the override of
        /// the base reset.
        /// </summary>
        public override void QingBiao_Reset()
        {
            List<pars> ps = new List<pars>();
            ps.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            this.ExecuteNonQuery("delete from " + tableName + " where", "", ps);
        }
    }
}
