/*
 * Checks the priced figures stored for each DanWei against their own arithmetic and against
 * summary totals, and records each mismatch as a row for PingBiao_Eval_MathErrors.
 * CheckItem(BiaoDuanGuid) walks the DanWei rows returned for the section and calls the per-DanWei
 * overload. That overload reuses one in-memory DataTable, runs MathCheck1 to MathCheck5,
 * MathCheckTBInfo and MathCheckDXGC in that order, and bulk-saves what they collected. Each check
 * is switched on by a QingBiaoCfg flag, reads grouped or row-level figures, decides a mismatch
 * with IsPriceError and appends a record tagged with an ErrorType code through
 * InsertError_MathError. Grouped checks iterate unit projects or single projects through
 * LoopDanWeiGC and LoopDXGC, which cache their lists in inherited fields, and QingBiao_Reset or
 * DeleteMathErrorsItems clear stored results for the section before a new run.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;
using Alvorio.PingBiao.QingBiao;

namespace Alvorio.PingBiao.QingBiao.Eco
{
    /// <summary>
    /// Arithmetic-consistency checker built on QingBiaoBase; it keeps one reusable error table in
    /// MethErrorItem, so each instance should be driven by one caller at a time, with the
    /// per-DanWei CheckItem as the only entry that prepares that table before any MathCheck method
    /// runs.
    /// </summary>
    public class DB_PingBiao_Eval_MathErrors : QingBiaoBase
    {
        /// <summary>
        /// 当前表名
        /// </summary>
        protected string tableName = "";
        /// <summary>
        /// 当前表字段名
        /// </summary>
        protected string fieldList = "";
        /// <summary>
        /// 存储错误项
        /// </summary>
        protected DataTable MethErrorItem = null;

        /// <summary>
        /// Fixes the target table and the column list once; both are handed to BeginInsert to shape
        /// the in-memory table and to ExecDBSaveTable_SqlBulkCopy to write it, so the two must keep
        /// naming the same columns.
        /// </summary>
        public DB_PingBiao_Eval_MathErrors()
        {
            tableName = "PingBiao_Eval_MathErrors";
            // The column order here is the order InsertError_MathError fills its value array in,
            // because DataRowCollection.Add(object[]) assigns values by position; inserting,
            // removing or moving a name here without the same change there shifts every later
            // value into the wrong column.
            fieldList = "RowGuid,BiaoDuanGuid,DanWeiGuid,DanWeiName,DanWeiGCName,DanWeiGCNO,Formula,TSXX,ErrorDW,TotalPrice,CalTotalPrice,ISTiaoZheng,ErrorType,TiaoZhengPrice,Name,Unit,Quantity,UnitPrice,LaborUnitPrice,MaterialUnitPrice,MachineUnitPrice,OverheadUnitPrice,Profit";
        }

        #region 计算错误
        /// <summary>
        /// Section-level entry: looks up the DanWei rows taking part for this BiaoDuanGuid and runs
        /// the full set of checks once per row, so the number of saved batches equals dv.Count and
        /// an empty view saves nothing.
        /// </summary>
        public override void CheckItem(string BiaoDuanGuid)
        {
            long tickstar = QingBiaoBase.GetStartTick();
            // Supplies the DanWeiGuid and DanWeiName columns read in the loop below; each row
            // becomes one call of the three-argument CheckItem.
            DataView dv = GetAllCanYuChuBuPSDanWei(BiaoDuanGuid);
            string elapsed;
            for (int i = 0; i < dv.Count; i++)
            {
                // ToString on the two cells turns a DBNull into an empty string, so a row without
                // a name still runs its checks under an empty DanWeiName.
                CheckItem(BiaoDuanGuid, dv[i]["DanWeiGuid"].ToString(), dv[i]["DanWeiName"].ToString());
            }
            elapsed = "计算错误检查用时：" + QingBiaoBase.GetSpanSecond(tickstar) + "秒   ";
        }
        /// <summary>
        /// Per-DanWei run: collects every mismatch for one DanWeiGuid into MethErrorItem and saves
        /// them together at the end, so a failure part-way leaves that DanWei's batch unsaved while
        /// earlier DanWei batches are already written.
        /// </summary>
        public override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            // The table is built on the first call and only emptied on later calls; clearing is
            // what keeps one DanWei's rows out of the next DanWei's save, and the ErrorType
            // duplicate lookups further down depend on the table holding only the current DanWei's
            // rows.
            if (MethErrorItem == null)
                MethErrorItem = BeginInsert(tableName, fieldList);
            else
                MethErrorItem.Rows.Clear();
            // The order matters: MathCheckDXGC looks for ErrorType 27 that its own first block
            // adds before its second block runs, and MathCheckTBInfo and MathCheck5 look for rows
            // already in the table before adding theirs.
            MathCheck1(BiaoDuanGuid, DanWeiGuid, DanWeiName);
            MathCheck2(BiaoDuanGuid, DanWeiGuid, DanWeiName);
            MathCheck3(BiaoDuanGuid, DanWeiGuid, DanWeiName);
            MathCheck4(BiaoDuanGuid, DanWeiGuid, DanWeiName);
            MathCheck5(BiaoDuanGuid, DanWeiGuid, DanWeiName);
            MathCheckTBInfo(BiaoDuanGuid, DanWeiGuid, DanWeiName);
            MathCheckDXGC(BiaoDuanGuid, DanWeiGuid, DanWeiName);
            // Writes the collected rows in batches of 500 using the same column list the table was
            // built from; with no mismatches the table is empty and there is nothing to write.
            ExecDBSaveTable_SqlBulkCopy(MethErrorItem, tableName, 500, fieldList);
        }
        #region 计算错误实现

        /// <summary>
        /// Callback shape for LoopDanWeiGC: receives one unit project's name and number; the
        /// anonymous methods below capture the DataViews and the running totals of the enclosing
        /// check.
        /// </summary>
        public delegate void LoopDanWeiGCFunc(string DanWeiGCName, string DanWeiGCNo);
        /// <summary>
        /// Same signature as LoopDanWeiGCFunc but kept as a separate type for LoopDXGC, so a
        /// callback written for one loop has to be declared for the other to be passed there.
        /// </summary>
        public delegate void LoopDXGCFunc(string DanWeiGCName, string DanWeiGCNo);

        /// <summary>
        /// 提供委托方程用来批量执行项目开发，请在调用前保证BiaoDuanGuid等属性值为有效值
        /// </summary>
        /// <param name="Func">委托方法</param>
        public void LoopDanWeiGC(LoopDanWeiGCFunc Func)
        {
            // The list is loaded only while DanWeiGCNODv is null, using the inherited BiaoDuanGuid
            // rather than any argument, so after the first load every later DanWei and every later
            // check iterates the same cached unit projects.
            if (DanWeiGCNODv == null)
                DanWeiGCNODv = SelectDWGC(BiaoDuanGuid, "ZB001");
            foreach (DataRowView Drv in DanWeiGCNODv)
            {
                Func(Drv["DanWeiGCName"].ToString(), Drv["DanWeiGCNo"].ToString());
            }
        }
        /// <summary>
        /// 从单项工程判断
        /// </summary>
        /// <param name="Func"></param>
        public void LoopDXGC(LoopDXGCFunc Func)
        {
            // Cached like the unit-project list, but loaded by SelectZhaoBiaoDWGC with "1";
            // MathCheckDXGC matches each row's DanWeiGCNo against Parent_No and DanWeiGCNo totals.
            if (DXGCDv == null)
                DXGCDv = SelectZhaoBiaoDWGC(BiaoDuanGuid, "1");
            foreach (DataRowView Drv in DXGCDv)
            {
                Func(Drv["DanWeiGCName"].ToString(), Drv["DanWeiGCNo"].ToString());
            }
        }
        /// <summary>
        /// This class only works per DanWei, so the overload that narrows to a single unit project
        /// always throws instead of running a partial check.
        /// </summary>
        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            throw new Exception("计算错误检查不支持分单位工程");
        }

        #region MathCheck1
        /// <summary>
        /// Compares detail totals with fee-summary totals per unit project; each flagged block runs
        /// its own queries, then LoopDanWeiGC matches both sides by DanWeiGCNo and records
        /// ErrorType 4, 5, 6, 11, 12, 13, 14, 15, 16 or 17 according to the block.
        /// </summary>
        protected virtual void MathCheck1(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            decimal SumTotalPrice; decimal TotalPrice;
            // These two totals are captured by every anonymous method below and overwritten on
            // each pass, so a value never carries from one unit project or block into the next.
            SumTotalPrice = 0; TotalPrice = 0;
            #region 费用汇总总价=费用汇总各种费用合价
            // 1：费用汇总总价=费用汇总各种费用合价
            string strSql = Db.DbProviderFactory.ToString() != "System.Data.OracleClient.OracleClientFactory" ? @"select DanWeiGCNo,fyxlb,sum(je_OK) as totalPrice,sum(zgj_OK) as zjg from PingBiao_TB_FywjMx
 where BiaoDuanGuid=@1 and DanWeiGuid=@2 group by DanWeiGCNo,fyxlb" : @"select DanWeiGCNo,fyxlb,sum(je_OK) as totalPrice,sum(zgj_OK) as zjg from PingBiao_TB_FywjMx
 where BiaoDuanGuid=:1 and DanWeiGuid=:2 group by DanWeiGCNo,fyxlb";

            // The two values bind to placeholders 1 and 2; the statement text picks @ prefixes, or
            // colon prefixes when the provider factory's type name is the OracleClient factory,
            // the bind style that provider expects.
            List<object> paras = new List<object>(); paras.Add(BiaoDuanGuid); paras.Add(DanWeiGuid);
            // fywjmxDV is grouped by DanWeiGCNo and fyxlb, so one unit project can own several
            // rows; it is queried once and then read by the blocks for ErrorType 4, 5, 6, 16 and
            // 17.
            DataView fywjmxDV = ExecuteDataViewCsh(strSql, paras);
            // List total: the summed ZongHeTotalPrice_OK of the list items per unit project is set
            // against the summary's totalPrice for the same DanWeiGCNo.
            if (QingBiaoCfg.JscwXMQDHJError)
            {
                strSql = Db.DbProviderFactory.ToString() != "System.Data.OracleClient.OracleClientFactory" ? @"select DanWeiGCNo,DanWeiGCName,sum(ZongHeTotalPrice_OK) as sumPrice from PingBiao_TB_QingDanItem 
                 where BiaoDuanGuid=@1 and DanWeiGuid=@2 group by  DanWeiGCNo,DanWeiGCName" : @"select DanWeiGCNo,DanWeiGCName,sum(ZongHeTotalPrice_OK) as sumPrice from PingBiao_TB_QingDanItem 
 where BiaoDuanGuid=:1 and DanWeiGuid=:2 group by  DanWeiGCNo,DanWeiGCName";
                 paras = new List<object>(); paras.Add(BiaoDuanGuid); paras.Add(DanWeiGuid);
                 DataView dv = ExecuteDataViewCsh(strSql, paras);
                LoopDanWeiGC(
                       delegate(string DanWeiGCName, string DanWeiGCNo)
                       {
                           // A unit project with no matching row in dv reaches ToDecimalNew with
                           // whatever GetDvValue2 returns for a miss, and 0 is the fallback
                           // passed, so a missing side is compared as zero.
                           SumTotalPrice = ComFunction.ToDecimalNew(GetDvValue2(dv, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "sumPrice"), 0);
                           // Besides the DanWeiGCNo match, GetDvValue2 here also receives
                           // JscwXMQDHJErrorConfig as a fourth argument when reading totalPrice
                           // from the multi-row fywjmxDV view.
                           TotalPrice = ComFunction.ToDecimalNew(GetDvValue2(fywjmxDV, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "totalPrice", JscwXMQDHJErrorConfig), 0);
                           // The detail sum goes first and the summary total second, so under the
                           // relative method the summary total is the divisor; a zero summary
                           // total is never flagged that way.
                           if (IsPriceError(SumTotalPrice, TotalPrice))
                           {
                               // The summary value lands in TotalPrice, the detail sum in
                               // CalTotalPrice, "1" in ISTiaoZheng and the signed gap in
                               // TiaoZhengPrice; a detail sum of 10500 against a summary of 10000
                               // stores 500.
                               InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价", "专业为：" + DanWeiGCName + "的清单费用总价", "分部分项工程量清单计价表", TotalPrice, SumTotalPrice, "1", "4", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                           }
                       }
                  );
            }
            if (QingBiaoCfg.JscwCSXMQDJJHJError)
            {
                // The config fragment is spliced straight after the second placeholder with no
                // separating space, so it must be empty or begin with whitespace and continue the
                // where clause before group by.
                strSql = Db.DbProviderFactory.ToString() != "System.Data.OracleClient.OracleClientFactory" ? @"select DanWeiGCNo,sum(je_OK) as SumTotalPriceCS1 from PingBiao_TB_Csxm1Mx where BiaoDuanGuid=@1 and DanWeiGuid=@2" + JscwCSXMQDJJHJErrorConfig1 + " group by DanWeiGCNo" : @"select DanWeiGCNo,sum(je_OK) as SumTotalPriceCS1 from PingBiao_TB_Csxm1Mx where BiaoDuanGuid=:1 and DanWeiGuid=:2" + JscwCSXMQDJJHJErrorConfig1 + " group by DanWeiGCNo";
                paras = new List<object>(); paras.Add(BiaoDuanGuid); paras.Add(DanWeiGuid);
                DataView dv1 = ExecuteDataViewCsh(strSql, paras);
                // Only measure items with a non-null quantity_ok enter this second sum, which is
                // added to the first before comparing.
                strSql = Db.DbProviderFactory.ToString() != "System.Data.OracleClient.OracleClientFactory" ? @"select DanWeiGCNo,sum(ZongHeTotalPrice_OK) as SumTotalPriceCS2 from PingBiao_TB_MeasureItem where BiaoDuanGuid=@1 and DanWeiGuid=@2 and quantity_ok is not null  group by DanWeiGCNo" : @"select DanWeiGCNo,sum(ZongHeTotalPrice_OK) as SumTotalPriceCS2 from PingBiao_TB_MeasureItem where BiaoDuanGuid=:1 and DanWeiGuid=:2 and quantity_ok is not null  group by DanWeiGCNo";
                paras = new List<object>(); paras.Add(BiaoDuanGuid); paras.Add(DanWeiGuid);
                DataView dv2 = ExecuteDataViewCsh(strSql, paras);
                LoopDanWeiGC(
                      delegate(string DanWeiGCName, string DanWeiGCNo)
                       {
                           decimal SumTotalPriceCS1 = ComFunction.ToDecimalNew(GetDvValue2(dv1, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "SumTotalPriceCS1"), 0);
                           decimal SumTotalPriceCS2 = ComFunction.ToDecimalNew(GetDvValue2(dv2, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "SumTotalPriceCS2"), 0);
                           // Example: 3000 from the first measure table plus 1200 from the second
                           // gives 4200, compared with the summary total read with
                           // JscwCSXMQDJJHJErrorConfig2.
                           SumTotalPrice = SumTotalPriceCS1 + SumTotalPriceCS2;
                           TotalPrice = ComFunction.ToDecimalNew(GetDvValue2(fywjmxDV, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "totalPrice", JscwCSXMQDJJHJErrorConfig2), 0);
                           if (IsPriceError(SumTotalPrice, TotalPrice))
                           {
                               InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价", "专业为：" + DanWeiGCName + "的措施项目清单费用总价", "措施项目清单计价表", TotalPrice, SumTotalPrice, "1", "5", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                           }
                       }
                  );
            }
            if (QingBiaoCfg.JscwQTXMHJError)
            {
                // Other-item totals per unit project, narrowed by the JscwQTXMHJErrorConfig1
                // fragment, are set against the summary value read with JscwQTXMHJErrorConfig2.
                strSql = Db.DbProviderFactory.ToString() != "System.Data.OracleClient.OracleClientFactory" ? @"select DanWeiGCNo,sum(TotalPrice_OK) as SumTotalPrice from PingBiao_TB_OtherItem 
                 where BiaoDuanGuid=@1 and DanWeiGuid=@2 " + JscwQTXMHJErrorConfig1 + " group by DanWeiGCNo" : @"select DanWeiGCNo,sum(TotalPrice_OK) as SumTotalPrice from PingBiao_TB_OtherItem 
 where BiaoDuanGuid=:1 and DanWeiGuid=:2 " + JscwQTXMHJErrorConfig1 + " group by DanWeiGCNo";

                 paras = new List<object>(); paras.Add(BiaoDuanGuid); paras.Add(DanWeiGuid);
                 DataView dv = ExecuteDataViewCsh(strSql, paras);

                LoopDanWeiGC(
                     delegate(string DanWeiGCName, string DanWeiGCNo)
                     {
                         SumTotalPrice = ComFunction.ToDecimalNew(GetDvValue2(dv, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "SumTotalPrice"), 0);
                         TotalPrice = ComFunction.ToDecimalNew(GetDvValue2(fywjmxDV, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "totalPrice", JscwQTXMHJErrorConfig2), 0);
                         if (IsPriceError(SumTotalPrice, TotalPrice))
                         {
                             InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价", "专业为：" + DanWeiGCName + "的其他项目费用总价", "其他项目清单计价表", TotalPrice, SumTotalPrice, "1", "6", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                         }
                     }
                  );
            }
            if (QingBiaoCfg.JscwJRGRGError)
            {
                // The three blocks for ErrorType 11, 12 and 13 run the same pair of queries on
                // JiRiGmx and JiRiGBT and differ only in the config fragments appended, which
                // decide which rows each subtotal covers.
                strSql = Db.DbProviderFactory.ToString() != "System.Data.OracleClient.OracleClientFactory" ? @"select DanWeiGCNo,sum(zhhj_OK) as SumTotalPrice from PingBiao_TB_JiRiGmx   
                where BiaoDuanGuid=@1 and DanWeiGuid=@2 " + JscwJRGRGErrorConfig1 + " group by DanWeiGCNo" : @"select DanWeiGCNo,sum(zhhj_OK) as SumTotalPrice from PingBiao_TB_JiRiGmx   
where BiaoDuanGuid=:1 and DanWeiGuid=:2 " + JscwJRGRGErrorConfig1 + " group by DanWeiGCNo";
                 paras = new List<object>(); paras.Add(BiaoDuanGuid); paras.Add(DanWeiGuid);
                 DataView dv1 = ExecuteDataViewCsh(strSql, paras);

                 strSql = Db.DbProviderFactory.ToString() != "System.Data.OracleClient.OracleClientFactory" ? @"select DanWeiGCNo,sum(je_OK) as totalPrice from PingBiao_TB_JiRiGBT   
                where BiaoDuanGuid=@1 and DanWeiGuid=@2" + JscwJRGRGErrorConfig2 + " group by DanWeiGCNo" : @"select DanWeiGCNo,sum(je_OK) as totalPrice from PingBiao_TB_JiRiGBT   
where BiaoDuanGuid=:1 and DanWeiGuid=:2" + JscwJRGRGErrorConfig2 + " group by DanWeiGCNo";
                 paras = new List<object>(); paras.Add(BiaoDuanGuid); paras.Add(DanWeiGuid);
                 DataView dv2 = ExecuteDataViewCsh(strSql, paras);

                LoopDanWeiGC(
                       delegate(string DanWeiGCName, string DanWeiGCNo)
                    {
                        // Unlike the blocks above, both sides here come from this block's own
                        // views, so fywjmxDV is not read.
                        SumTotalPrice = ComFunction.ToDecimalNew(GetDvValue2(dv1, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "SumTotalPrice"), 0);
                        TotalPrice = ComFunction.ToDecimalNew(GetDvValue2(dv2, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "totalPrice"), 0);
                        if (IsPriceError(SumTotalPrice, TotalPrice))
                        {
                            InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价", "专业为：" + DanWeiGCName + "的计日工项目人工小计", "计日工项目人工小计", TotalPrice, SumTotalPrice, "1", "11", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                        }
                    }
                   );
            }
            if (QingBiaoCfg.JscwJRGCLError)
            {
                strSql = Db.DbProviderFactory.ToString() != "System.Data.OracleClient.OracleClientFactory" ? @"select DanWeiGCNo,sum(zhhj_OK) as SumTotalPrice from PingBiao_TB_JiRiGmx   
where BiaoDuanGuid=@1 and DanWeiGuid=@2 " + JscwJRGCLErrorConfig1 + " group by DanWeiGCNo" : @"select DanWeiGCNo,sum(zhhj_OK) as SumTotalPrice from PingBiao_TB_JiRiGmx   
where BiaoDuanGuid=:1 and DanWeiGuid=:2 " + JscwJRGCLErrorConfig1 + " group by DanWeiGCNo";
                paras = new List<object>(); paras.Add(BiaoDuanGuid); paras.Add(DanWeiGuid);
                 DataView dv1 = ExecuteDataViewCsh(strSql, paras);

                strSql = Db.DbProviderFactory.ToString() != "System.Data.OracleClient.OracleClientFactory" ? @"select DanWeiGCNo,sum(je_OK) as totalPrice from PingBiao_TB_JiRiGBT   
                where BiaoDuanGuid=@1 and DanWeiGuid=@2 " + JscwJRGCLErrorConfig2 + " group by DanWeiGCNo" : @"select DanWeiGCNo,sum(je_OK) as totalPrice from PingBiao_TB_JiRiGBT   
where BiaoDuanGuid=:1 and DanWeiGuid=:2 " + JscwJRGCLErrorConfig2 + " group by DanWeiGCNo";
                 paras = new List<object>(); paras.Add(BiaoDuanGuid); paras.Add(DanWeiGuid);
                 DataView dv2 = ExecuteDataViewCsh(strSql, paras);

                LoopDanWeiGC(
                       delegate(string DanWeiGCName, string DanWeiGCNo)
                    {
                        SumTotalPrice = ComFunction.ToDecimalNew(GetDvValue2(dv1, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "SumTotalPrice"), 0);
                        TotalPrice = ComFunction.ToDecimalNew(GetDvValue2(dv2, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "totalPrice"), 0);
                        if (IsPriceError(SumTotalPrice, TotalPrice))
                        {
                            InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价", "专业为：" + DanWeiGCName + "的计日工项目材料小计", "计日工项目材料小计", TotalPrice, SumTotalPrice, "1", "12", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                        }
                    }
                   );
            }

            if (QingBiaoCfg.JscwJRGJXError)
            {
                strSql = Db.DbProviderFactory.ToString() != "System.Data.OracleClient.OracleClientFactory" ? @"select DanWeiGCNo,sum(zhhj_OK) as SumTotalPrice from PingBiao_TB_JiRiGmx   
where BiaoDuanGuid=@1 and DanWeiGuid=@2 " + JscwJRGJXErrorConfig1 + " group by DanWeiGCNo" : @"select DanWeiGCNo,sum(zhhj_OK) as SumTotalPrice from PingBiao_TB_JiRiGmx   
where BiaoDuanGuid=:1 and DanWeiGuid=:2 " + JscwJRGJXErrorConfig1 + " group by DanWeiGCNo";
                paras = new List<object>(); paras.Add(BiaoDuanGuid); paras.Add(DanWeiGuid);
                 DataView dv1 = ExecuteDataViewCsh(strSql, paras);

                strSql = Db.DbProviderFactory.ToString() != "System.Data.OracleClient.OracleClientFactory" ? @"select DanWeiGCNo,sum(je_OK) as totalPrice from PingBiao_TB_JiRiGBT   
                where BiaoDuanGuid=@1 and DanWeiGuid=@2 " + JscwJRGJXErrorConfig2 + " group by DanWeiGCNo" : @"select DanWeiGCNo,sum(je_OK) as totalPrice from PingBiao_TB_JiRiGBT   
where BiaoDuanGuid=:1 and DanWeiGuid=:2 " + JscwJRGJXErrorConfig2 + " group by DanWeiGCNo";
                paras = new List<object>(); paras.Add(BiaoDuanGuid); paras.Add(DanWeiGuid);
                DataView dv2 = ExecuteDataViewCsh(strSql, paras);

                LoopDanWeiGC(
                       delegate(string DanWeiGCName, string DanWeiGCNo)
                       {
                           SumTotalPrice = ComFunction.ToDecimalNew(GetDvValue2(dv1, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "SumTotalPrice"), 0);
                           TotalPrice = ComFunction.ToDecimalNew(GetDvValue2(dv2, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "totalPrice"), 0);
                           if (IsPriceError(SumTotalPrice, TotalPrice))
                           {
                               InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价", "专业为：" + DanWeiGCName + "的计日工项目机械小计", "计日工项目机械小计", TotalPrice, SumTotalPrice, "1", "13", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                           }
                       }
                   );
            }

            if (QingBiaoCfg.JscwJRGXMFYZJError)
            {
                // Here the JiRiGBT sum is the detail side and the OtherItem sum, narrowed by its
                // config fragment, is the total it must equal.
                strSql = Db.DbProviderFactory.ToString() != "System.Data.OracleClient.OracleClientFactory" ? @" select DanWeiGCNo,sum(je_OK) as SumTotalPrice from PingBiao_TB_JiRiGBT   
                where BiaoDuanGuid=@1 and DanWeiGuid=@2 " + JscwJRGXMFYZJErrorConfig1 + " group by DanWeiGCNo" : @" select DanWeiGCNo,sum(je_OK) as SumTotalPrice from PingBiao_TB_JiRiGBT   
where BiaoDuanGuid=:1 and DanWeiGuid=:2 " + JscwJRGXMFYZJErrorConfig1 + " group by DanWeiGCNo";
                paras = new List<object>(); paras.Add(BiaoDuanGuid); paras.Add(DanWeiGuid);
                DataView dv1 = ExecuteDataViewCsh(strSql, paras);

                strSql = Db.DbProviderFactory.ToString() != "System.Data.OracleClient.OracleClientFactory" ? @" select DanWeiGCNo,sum(TotalPrice_OK) as totalPrice from PingBiao_TB_OtherItem    
                where BiaoDuanGuid=@1 and DanWeiGuid=@2 " + JscwJRGXMFYZJErrorConfig2 + " group by DanWeiGCNo" : @" select DanWeiGCNo,sum(TotalPrice_OK) as totalPrice from PingBiao_TB_OtherItem    
where BiaoDuanGuid=:1 and DanWeiGuid=:2 " + JscwJRGXMFYZJErrorConfig2 + " group by DanWeiGCNo";
                paras = new List<object>(); paras.Add(BiaoDuanGuid); paras.Add(DanWeiGuid);
                DataView dv2 = ExecuteDataViewCsh(strSql, paras);

                LoopDanWeiGC(
                    delegate(string DanWeiGCName, string DanWeiGCNo)
                    {
                        SumTotalPrice = ComFunction.ToDecimalNew(GetDvValue2(dv1, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "SumTotalPrice"), 0);
                        TotalPrice = ComFunction.ToDecimalNew(GetDvValue2(dv2, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "totalPrice"), 0);
                        if (IsPriceError(SumTotalPrice, TotalPrice))
                        {
                            InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价", "专业为：" + DanWeiGCName + "的计日工项目费用总价", "计日工项目清单计价表", TotalPrice, SumTotalPrice, "1", "14", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                        }
                    }
                   );
            }

            if (QingBiaoCfg.JscwZCBFUFXMQDJJBError)
            {
                // The ZongChengBFWFMX query takes no config fragment, so every row for the DanWei
                // is summed; only the OtherItem side is narrowed.
                strSql = Db.DbProviderFactory.ToString() != "System.Data.OracleClient.OracleClientFactory" ? @"select DanWeiGCNo,sum(je_OK) as SumTotalPrice from PingBiao_TB_ZongChengBFWFMX  
where BiaoDuanGuid=@1 and DanWeiGuid=@2  group by DanWeiGCNo" : @"select DanWeiGCNo,sum(je_OK) as SumTotalPrice from PingBiao_TB_ZongChengBFWFMX  
where BiaoDuanGuid=:1 and DanWeiGuid=:2  group by DanWeiGCNo";
                paras = new List<object>(); paras.Add(BiaoDuanGuid); paras.Add(DanWeiGuid);
                DataView dv1 = ExecuteDataViewCsh(strSql, paras);

                strSql = Db.DbProviderFactory.ToString() != "System.Data.OracleClient.OracleClientFactory" ? @"select DanWeiGCNo,sum(TotalPrice_OK) as totalPrice from PingBiao_TB_OtherItem where BiaoDuanGuid=@1 and DanWeiGuid=@2" + JscwZCBFUFXMQDJJBErrorConfig + "  group by DanWeiGCNo" : @"select DanWeiGCNo,sum(TotalPrice_OK) as totalPrice from PingBiao_TB_OtherItem where BiaoDuanGuid=:1 and DanWeiGuid=:2" + JscwZCBFUFXMQDJJBErrorConfig + "  group by DanWeiGCNo";
                paras = new List<object>(); paras.Add(BiaoDuanGuid); paras.Add(DanWeiGuid);
                DataView dv2 = ExecuteDataViewCsh(strSql, paras);

                LoopDanWeiGC(
                     delegate(string DanWeiGCName, string DanWeiGCNo)
                     {
                         SumTotalPrice = ComFunction.ToDecimalNew(GetDvValue2(dv1, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "SumTotalPrice"), 0);
                         TotalPrice = ComFunction.ToDecimalNew(GetDvValue2(dv2, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "totalPrice"), 0);
                         if (IsPriceError(SumTotalPrice, TotalPrice))
                         {
                             InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价", "专业为：" + DanWeiGCName + "的总承包服务费项目费用总价", "总承包服务费项目清单计价表", TotalPrice, SumTotalPrice, "1", "15", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                         }
                     }
                  );
            }

            if (QingBiaoCfg.JscwQdzgjError)
            {
                // Sums zgj_OK over the list items and compares it with the zjg column of fywjmxDV,
                // again passing JscwXMQDHJErrorConfig as the fourth argument.
                strSql = Db.DbProviderFactory.ToString() != "System.Data.OracleClient.OracleClientFactory" ? @" select DanWeiGCNo,sum(zgj_OK) as SumTotalPrice from PingBiao_TB_QingDanItem   
where BiaoDuanGuid=@1 and DanWeiGuid=@2 group by  DanWeiGCNo " :@" select DanWeiGCNo,sum(zgj_OK) as SumTotalPrice from PingBiao_TB_QingDanItem   
 where BiaoDuanGuid=:1 and DanWeiGuid=:2 group by  DanWeiGCNo ";
                paras = new List<object>(); paras.Add(BiaoDuanGuid); paras.Add(DanWeiGuid);
                DataView dv = ExecuteDataViewCsh(strSql,paras);
                LoopDanWeiGC(
                    delegate(string DanWeiGCName, string DanWeiGCNo)
                    {
                        SumTotalPrice = ComFunction.ToDecimalNew(GetDvValue2(dv, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "SumTotalPrice"), 0);
                        TotalPrice = ComFunction.ToDecimalNew(GetDvValue2(fywjmxDV, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "zjg", JscwXMQDHJErrorConfig), 0);
                        if (IsPriceError(SumTotalPrice, TotalPrice))
                        {
                            InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价", "专业为：" + DanWeiGCName + "的清单暂估价合计", "清单暂估价合计", TotalPrice, SumTotalPrice, "1", "16", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                        }
                    }
                  );
            }

            if (QingBiaoCfg.JscwCszgjError)
            {
                // The measure-item query runs inside the callback, once for each unit project,
                // reassigning the captured strSql and paras; each pass then picks the row whose
                // DanWeiGCNo matches the current unit project.
                LoopDanWeiGC(
                       delegate(string DanWeiGCName, string DanWeiGCNo)
                       {
                            strSql = Db.DbProviderFactory.ToString() != "System.Data.OracleClient.OracleClientFactory" ? @" select DanWeiGCNo,sum(zgj_OK) as SumTotalPrice from PingBiao_TB_MeasureItem   
where BiaoDuanGuid=@1 and DanWeiGuid=@2 group by  DanWeiGCNo " : @" select DanWeiGCNo,sum(zgj_OK) as SumTotalPrice from PingBiao_TB_MeasureItem   
 where BiaoDuanGuid=:1 and DanWeiGuid=:2 group by  DanWeiGCNo ";
                           paras = new List<object>(); paras.Add(BiaoDuanGuid); paras.Add(DanWeiGuid);
                           DataView dv = ExecuteDataViewCsh(strSql, paras);
                           SumTotalPrice = ComFunction.ToDecimalNew(GetDvValue2(dv, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "SumTotalPrice"), 0);
                           // The summary side reads zjg from fywjmxDV with
                           // JscwCSXMQDJJHJErrorConfig2 as the fourth argument.
                           TotalPrice = ComFunction.ToDecimalNew(GetDvValue2(fywjmxDV, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "zjg", JscwCSXMQDJJHJErrorConfig2), 0);
                           if (IsPriceError(SumTotalPrice, TotalPrice))
                           {
                               InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价", "专业为：" + DanWeiGCName + "的措施暂估价合计", "措施暂估价合计", TotalPrice, SumTotalPrice, "1", "17", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                           }
                       }
                  );
            }
            #endregion
        }
        #endregion
        #region MathCheck2
        /// <summary>
        /// One rule, ErrorType 7: per unit project, two sums of FywjMx je_OK that differ only in
        /// their config fragments must agree; both queries run even when the unit-project list is
        /// empty.
        /// </summary>
        protected virtual void MathCheck2(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            // 7：单位工程各项费用之和=总价
            if (QingBiaoCfg.JscwDwgczj)
            {
                string strSql = Db.DbProviderFactory.ToString() != "System.Data.OracleClient.OracleClientFactory" ? @" select DanWeiGCNo,sum(je_OK) as SumTotalPrice  from PingBiao_TB_FywjMx  
  where BiaoDuanGuid=@1 and DanWeiGuid=@2 " + JscwDwgczjConfig1 + " group by DanWeiGCNo" : @" select DanWeiGCNo,sum(je_OK) as SumTotalPrice  from PingBiao_TB_FywjMx  
  where BiaoDuanGuid=:1 and DanWeiGuid=:2 " + JscwDwgczjConfig1 + " group by DanWeiGCNo";
                    List<object> paras = new List<object>(); paras.Add(BiaoDuanGuid); paras.Add(DanWeiGuid);
                    DataView dv1 = ExecuteDataViewCsh(strSql, paras);

                strSql = Db.DbProviderFactory.ToString() != "System.Data.OracleClient.OracleClientFactory" ? @" select DanWeiGCNo,sum(je_OK) as totalPrice from PingBiao_TB_FywjMx   
    where BiaoDuanGuid=@1 and DanWeiGuid=@2 " + JscwDwgczjConfig2 + " group by DanWeiGCNo" : @" select DanWeiGCNo,sum(je_OK) as totalPrice from PingBiao_TB_FywjMx   
    where BiaoDuanGuid=:1 and DanWeiGuid=:2 " + JscwDwgczjConfig2 + " group by DanWeiGCNo";
                    paras = new List<object>(); paras.Add(BiaoDuanGuid); paras.Add(DanWeiGuid);
                    DataView dv2 = ExecuteDataViewCsh(strSql, paras);
                    LoopDanWeiGC(
                        delegate(string DanWeiGCName, string DanWeiGCNo)
                         {
                             // Locals declared inside the callback, so each unit project starts
                             // from zero rather than sharing totals as in MathCheck1.
                             decimal SumTotalPrice = 0; decimal TotalPrice = 0;
                             SumTotalPrice = ComFunction.ToDecimalNew(GetDvValue2(dv1, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "SumTotalPrice"), 0);
                             TotalPrice = ComFunction.ToDecimalNew(GetDvValue2(dv2, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "totalPrice"), 0);
                             if (IsPriceError(SumTotalPrice, TotalPrice))
                             {
                                 InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "单位工程各项费用之和=总价", "专业为：" + DanWeiGCName + "的单位工程项目总价", "单位工程费汇总表", TotalPrice, SumTotalPrice, "1", "7", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                             }
                         }
                    );
            }
        }
        #endregion
        #region MathCheck3
        /// <summary>
        /// Row-level checks where a product must equal a stored amount, with one ErrorType per
        /// source table: 1 list items, 2 and 3 measure items, 18 JiRiGMX, 19 CaiLiaoZGMX, 20
        /// FbrgyclMx.
        /// </summary>
        protected virtual void MathCheck3(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            // 2：单位工程量清单的综合单价×工程量＝合价     
            DataView dv = new DataView();
            // Reused by every block; each row sets both values before the comparison, so nothing
            // carries between rows.
            decimal Price; decimal calPrice;
            if (QingBiaoCfg.JscwQDZJ)
            {
                #region 清单
                // The database computes ZongHeUnitPrice_OK*Quantity_OK; under common SQL rules a
                // null in either factor makes the product null, which ToDecimalNew then turns into
                // the 0 fallback.
                string strSql = Db.DbProviderFactory.ToString() != "System.Data.OracleClient.OracleClientFactory" ? @"select DanWeiGCName, DanWeiGCNo,ZongHeUnitPrice_OK as ZongHeUnitPrice,Quantity_OK as Quantity,(ZongHeUnitPrice_OK*Quantity_OK) as  UnitPriceMultQuantity
                , ZongHeTotalPrice_OK as ZongHeTotalPrice, QingDanNo,QingDanName,Unit from PingBiao_TB_QingDanItem 
                where BiaoDuanGuid=@1 and DanWeiGuid=@2" : @"select DanWeiGCName, DanWeiGCNo,ZongHeUnitPrice_OK as ZongHeUnitPrice,Quantity_OK as Quantity,(ZongHeUnitPrice_OK*Quantity_OK) as  UnitPriceMultQuantity
                , ZongHeTotalPrice_OK as ZongHeTotalPrice, QingDanNo,QingDanName,Unit from PingBiao_TB_QingDanItem 
                where BiaoDuanGuid=:1 and DanWeiGuid=:2";
                    List<object> sqlParas = new List<object>(); sqlParas.Add(BiaoDuanGuid); sqlParas.Add(DanWeiGuid);
                    dv = ExecuteDataViewCsh(strSql, sqlParas);
                for (int i = 0; i < dv.Count; i++)
                {
                    Price = ComFunction.ToDecimalNew(dv[i]["UnitPriceMultQuantity"], 0);
                    calPrice = ComFunction.ToDecimalNew(dv[i]["ZongHeTotalPrice"], 0);
                    // Example: a unit price of 12.5 and a quantity of 40 give 500; a stored total
                    // of 520 is flagged when the limit is below 20 under the absolute method.
                    if (IsPriceError(Price, calPrice))
                    {
                        // Here the stored total goes into TotalPrice and the computed product into
                        // CalTotalPrice, so TiaoZhengPrice is product minus stored, -20 in that
                        // example, and the item code doubles as ErrorDW.
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, dv[i]["DanWeiGCName"].ToString(), dv[i]["DanWeiGCNo"].ToString(), "综合单价×数量＝总价", "清单错误：编码为：" + dv[i]["QingDanNo"].ToString() ?? "", dv[i]["QingDanNo"].ToString(), calPrice, Price, "1", "1", Price - calPrice, dv[i]["QingDanName"].ToString(), dv[i]["Unit"].ToString(), ComFunction.ToDecimalNew(dv[i]["Quantity"], 0), ComFunction.ToDecimalNew(dv[i]["ZongHeUnitPrice"], 0), 0, 0, 0, 0, 0);
                    }
                }
            }
                #endregion
                
            // The remaining queries use named pars for BiaoDuanGuid and DanWeiGuid; their
            // statement text stops at where and ExecuteDataView receives the trailing clause
            // separately.
            List<pars> paras = new List<pars>();
            paras.Add(new pars() { name="BiaoDuanGuid", value=BiaoDuanGuid});
            paras.Add(new pars() { name="DanWeiGuid", value=DanWeiGuid});
            if (QingBiaoCfg.JscwCSXM1JE)
            {
                StringBuilder strSql = new StringBuilder();
            strSql.Append("select DanWeiGCName, DanWeiGCNo,fl_OK as fl,(js_OK/100.0) as Quantity,je_OK as je ,mc ,xh ,js_OK as js from PingBiao_TB_Csxm1Mx \r\n                         where");
                // Only this block passes a config fragment, JscwCSXM1JEConfig, as the trailing
                // clause; the other blocks pass an empty string.
                dv = ExecuteDataView(strSql.ToString(), JscwCSXM1JEConfig, paras);
                for (int i = 0; i < dv.Count; i++)
                {
                    // js_OK is divided by 100.0 in the query, so fl 2000 with js_OK 3 gives 2000 ×
                    // 0.03 = 60, which must match je.
                    Price = ComFunction.ToDecimalNew(dv[i]["fl"], 0) * ComFunction.ToDecimalNew(dv[i]["Quantity"], 0);
                    calPrice = ComFunction.ToDecimalNew(dv[i]["je"], 0);
                    if (IsPriceError(Price, calPrice))
                    {
                        // For this source the Quantity argument receives fl and the UnitPrice
                        // argument receives js, and the measure name fills ErrorDW and Name.
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, dv[i]["DanWeiGCName"].ToString(), dv[i]["DanWeiGCNo"].ToString(), "基数×费率＝金额", "措施项目一错误：项目为：" + dv[i]["mc"].ToString() ?? "", dv[i]["mc"].ToString(), calPrice, Price, "1", "2", Price - calPrice, dv[i]["mc"].ToString(), "",
                            ComFunction.ToDecimalNew(dv[i]["fl"], 0), ComFunction.ToDecimalNew(dv[i]["js"], 0), 0, 0, 0, 0, 0);
                    }
                }
            }

            if (QingBiaoCfg.JscwCSXM2HJ)
            {
                StringBuilder strSql = new StringBuilder();
            strSql.Append(" select DanWeiGCName, DanWeiGCNo,ZongHeUnitPrice_OK as ZongHeUnitPrice ,Quantity_OK as Quantity,(ZongHeUnitPrice_OK * Quantity_OK)as UnitPriceMultQuantity,\r\n                         ZongHeTotalPrice_OK as ZongHeTotalPrice,MeasureItemName,ordernum,Unit  from PingBiao_TB_MeasureItem\r\n                         where");
                // Same product-against-total rule over PingBiao_TB_MeasureItem, with
                // MeasureItemName as the identifying text and ErrorType 3.
                dv = ExecuteDataView(strSql.ToString(), "", paras);
                for (int i = 0; i < dv.Count; i++)
                {
                    Price = ComFunction.ToDecimalNew(dv[i]["UnitPriceMultQuantity"], 0);
                    calPrice = ComFunction.ToDecimalNew(dv[i]["ZongHeTotalPrice"], 0);
                    if (IsPriceError(Price, calPrice))
                    {
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, dv[i]["DanWeiGCName"].ToString(), dv[i]["DanWeiGCNo"].ToString(), "综合单价×数量＝总价", "措施项目二错误：名称为：" + dv[i]["MeasureItemName"].ToString() ?? "", dv[i]["MeasureItemName"].ToString(), calPrice, Price, "1", "3", Price - calPrice, dv[i]["MeasureItemName"].ToString(), dv[i]["Unit"].ToString(), ComFunction.ToDecimalNew(dv[i]["Quantity"], 0), ComFunction.ToDecimalNew(dv[i]["ZongHeUnitPrice"], 0), 0, 0, 0, 0, 0);
                    }
                }
            }

            if (QingBiaoCfg.JscwJRGXMHJ)
            {
                StringBuilder strSql = new StringBuilder();
            strSql.Append("select DanWeiGCName, DanWeiGCNo,zhdj_OK as zhdj,zdsl_OK as zdsl,(zhdj_OK*zdsl_OK) as UnitPriceMultQuantity,zhhj_OK as zhhj,mc,xh,dw from PingBiao_TB_JiRiGMX \r\n                         where");
                // Product zhdj_OK*zdsl_OK against zhhj_OK per JiRiGMX row; zdsl goes into Quantity
                // and zhdj into UnitPrice.
                dv = ExecuteDataView(strSql.ToString(), "", paras);
                for (int i = 0; i < dv.Count; i++)
                {
                    Price = ComFunction.ToDecimalNew(dv[i]["UnitPriceMultQuantity"], 0);
                    calPrice = ComFunction.ToDecimalNew(dv[i]["zhhj"], 0);
                    if (IsPriceError(Price, calPrice))
                    {
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, dv[i]["DanWeiGCName"].ToString(), dv[i]["DanWeiGCNo"].ToString(), "综合单价×数量＝总价", "计日工错误：名称为：" + dv[i]["mc"].ToString() ?? "", dv[i]["mc"].ToString(), calPrice, Price, "1", "18", Price - calPrice, dv[i]["mc"].ToString(), dv[i]["dw"].ToString(), ComFunction.ToDecimalNew(dv[i]["zdsl"], 0), ComFunction.ToDecimalNew(dv[i]["zhdj"], 0), 0, 0, 0, 0, 0);
                    }
                }
            }
            if (QingBiaoCfg.JscwZGJCLHJ)
            {
                StringBuilder strSql = new StringBuilder();
            strSql.Append("select DanWeiGCName, DanWeiGCNo,xh,Dj_OK as dj ,sl_OK as sl,(Dj_OK*sl_OK) as UnitPriceMultQuantity,hj_OK as hj,mc,dw from PingBiao_TB_CaiLiaoZGMX \r\n                       where");
                // Product Dj_OK*sl_OK against hj_OK per CaiLiaoZGMX row, recorded as ErrorType 19.
                dv = ExecuteDataView(strSql.ToString(), "", paras);
                for (int i = 0; i < dv.Count; i++)
                {
                    Price = ComFunction.ToDecimalNew(dv[i]["UnitPriceMultQuantity"], 0);
                    calPrice = ComFunction.ToDecimalNew(dv[i]["hj"], 0);
                    if (IsPriceError(Price, calPrice))
                    {
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, dv[i]["DanWeiGCName"].ToString(), dv[i]["DanWeiGCNo"].ToString(), "综合单价×数量＝总价", "暂估材料错误：名称为：" + dv[i]["mc"].ToString() ?? "", dv[i]["mc"].ToString(), calPrice, Price, "1", "19", Price - calPrice, dv[i]["mc"].ToString(), dv[i]["dw"].ToString(), ComFunction.ToDecimalNew(dv[i]["sl"], 0), ComFunction.ToDecimalNew(dv[i]["dj"], 0), 0, 0, 0, 0, 0);
                    }
                }
            }
            if (QingBiaoCfg.JscwJGCLHJ)
            {
                StringBuilder strSql = new StringBuilder();
            strSql.Append("select DanWeiGCName, DanWeiGCNo,xh, dj_OK as dj,sl as sl,(dj_OK*sl_OK) as UnitPriceMultQuantity,hj_OK as  hj,mc,dw from PingBiao_TB_FbrgyclMx \r\n                     where");
                // The product uses dj_OK and sl_OK while the Quantity recorded comes from the sl
                // column as selected, recorded as ErrorType 20.
                dv = ExecuteDataView(strSql.ToString(), "", paras);
                for (int i = 0; i < dv.Count; i++)
                {
                    Price = ComFunction.ToDecimalNew(dv[i]["UnitPriceMultQuantity"], 0);
                    calPrice = ComFunction.ToDecimalNew(dv[i]["hj"], 0);
                    if (IsPriceError(Price, calPrice))
                    {
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, dv[i]["DanWeiGCName"].ToString(), dv[i]["DanWeiGCNo"].ToString(), "综合单价×数量＝总价", "甲供材料错误：名称为：" + dv[i]["mc"].ToString() ?? "", dv[i]["mc"].ToString(), calPrice, Price, "1", "20", Price - calPrice, dv[i]["mc"].ToString(), dv[i]["dw"].ToString(), ComFunction.ToDecimalNew(dv[i]["sl"], 0), ComFunction.ToDecimalNew(dv[i]["dj"], 0), 0, 0, 0, 0, 0);
                    }
                }
            }
        }
        #endregion
        #region MathCheck4
        /// <summary>
        /// Checks that the five cost components of a unit price add up to the unit price itself,
        /// ErrorType 8 for list items and 9 for measure items.
        /// </summary>
        protected virtual void MathCheck4(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            // 3：人材机管总和＝综合单价
            decimal Prices; decimal calPrices;
            DataView dv = new DataView();

            List<pars> paras = new List<pars>();
            paras.Add(new pars() { name="BiaoDuanGuid", value=BiaoDuanGuid});
            paras.Add(new pars() { name="DanWeiGuid", value=DanWeiGuid});
            if (QingBiaoCfg.JscwQDZHDJ)//清单
            {
                StringBuilder strSql = new StringBuilder();
            // The database adds the five _OK components; a null in any of them makes SumPrice null
            // under common SQL rules, which becomes 0 and is then compared with the unit price.
            strSql.Append(" select DanWeiGCName,DanWeiGCNo,(LaborUnitPrice_OK+MaterialUnitPrice_OK+MachineUnitPrice_OK+OverheadUnitPrice_OK+Profit_OK) as SumPrice,ZongHeUnitPrice_OK as ZongHeUnitPrice,\r\n                        QingDanNo,QingDanName,Unit,LaborUnitPrice_OK as LaborUnitPrice ,MaterialUnitPrice_OK as MaterialUnitPrice,\r\n                        MachineUnitPrice_OK as MachineUnitPrice,OverheadUnitPrice_OK as OverheadUnitPrice,Profit_OK as Profit,Quantity_OK as Quantity from PingBiao_TB_QingDanItem                \r\n                        where");
                dv = ExecuteDataView(strSql.ToString(), "", paras);
                for (int i = 0; i < dv.Count; i++)
                {
                    Prices = ComFunction.ToDecimalNew(dv[i]["SumPrice"], 0);
                    calPrices = ComFunction.ToDecimalNew(dv[i]["ZongHeUnitPrice"], 0);
                    // Example: components 40 + 30 + 10 + 8 + 12 = 100 against a unit price of 100
                    // pass; against 98 they differ by 2 and are flagged when the limit is smaller.
                    if (IsPriceError(Prices, calPrices))
                    {
                        // For list items the component fields of the record are left at 0; only
                        // the quantity and unit price are stored.
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, dv[i]["DanWeiGCName"].ToString(), dv[i]["DanWeiGCNo"].ToString(), "人工费+材料费+机械费+管理费+利润＝综合单价", "清单错误：编码为：" + dv[i]["QingDanNo"].ToString() ?? "", dv[i]["QingDanNo"].ToString(), calPrices, Prices, "1", "8", Prices - calPrices, dv[i]["QingDanName"].ToString(), dv[i]["Unit"].ToString(), ComFunction.ToDecimalNew(dv[i]["Quantity"], 0), ComFunction.ToDecimalNew(dv[i]["ZongHeUnitPrice"], 0), 0, 0, 0, 0, 0);
                    }
                }
            }

            if (QingBiaoCfg.JscwCSXMZHDJ)//措施项目
            {
                StringBuilder strSql = new StringBuilder();
            // This query sums the _OK components but reads ZongHeUnitPrice, Quantity and the
            // components from the columns without the _OK suffix.
            strSql.Append(" select DanWeiGCName, DanWeiGCNo,(LaborUnitPrice_OK+MaterialUnitPrice_OK+MachineUnitPrice_OK+OverheadUnitPrice_OK+Profit_OK) as SumPrice,\r\n                                    ZongHeUnitPrice,MeasureItemName,Unit,LaborUnitPrice,MaterialUnitPrice,\r\n                                    MachineUnitPrice,OverheadUnitPrice,Quantity,Profit from PingBiao_TB_MeasureItem                \r\n                        where");
                dv = ExecuteDataView(strSql.ToString(), "", paras);
                for (int i = 0; i < dv.Count; i++)
                {
                    Prices = ComFunction.ToDecimalNew(dv[i]["SumPrice"], 0);
                    calPrices = ComFunction.ToDecimalNew(dv[i]["ZongHeUnitPrice"], 0);
                    if (IsPriceError(Prices, calPrices))
                    {
                        // Only this call fills LaborUnitPrice through Profit, so a record of
                        // ErrorType 9 carries the components the sum was made from.
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, dv[i]["DanWeiGCName"].ToString(), dv[i]["DanWeiGCNo"].ToString(), "人工费+材料费+机械费+管理费+利润＝综合单价", "措施项目错误：名称为：" + dv[i]["MeasureItemName"].ToString() ?? "", dv[i]["MeasureItemName"].ToString(), calPrices, Prices, "1", "9", Prices - calPrices, dv[i]["MeasureItemName"].ToString(), dv[i]["Unit"].ToString(), ComFunction.ToDecimalNew(dv[i]["Quantity"], 0), ComFunction.ToDecimalNew(dv[i]["ZongHeUnitPrice"], 0), ComFunction.ToDecimalNew(dv[i]["LaborUnitPrice"], 0), ComFunction.ToDecimalNew(dv[i]["MaterialUnitPrice"], 0), ComFunction.ToDecimalNew(dv[i]["MachineUnitPrice"], 0), ComFunction.ToDecimalNew(dv[i]["OverheadUnitPrice"], 0), ComFunction.ToDecimalNew(dv[i]["Profit"], 0));
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// 单项工程额汇总表与报价汇总一致
        /// </summary>
        /// <param name="BiaoDuanGuid"></param>
        /// <param name="DanWeiGuid"></param>
        /// <param name="DanWeiName"></param>
        protected virtual void MathCheckDXGC(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            // Compares single-project totals: block 1 per single project from LoopDXGC (ErrorType
            // 27), block 2 for the whole DanWei (ErrorType 28), and block 2 stays silent when
            // block 1 already recorded a mismatch.
            List<pars> paras = new List<pars>();
            paras.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            paras.Add(new pars() { name = "DanWeiGuid", value = DanWeiGuid });
            if (QingBiaoCfg.JscwDXGC1)
            {
                //计算错误1判断：根据每个子项中的mx项中的汇总总价之和与甲方的汇总相核对
                //两者不一致，则列入计算错误列表中
                DataView dv1 = ExecuteDataView(" select Parent_No,sum(je_OK) as SumTotalPrice  from PingBiao_TB_FywjMx where", JscwDwgczjConfig1 + " group by Parent_No", paras);
                // Only DetailBaoJia rows with OrderNum = 1 are summed here; MathCheckDXGC's second
                // block sets them against the OrderNum = 0 row.
                DataView dv2 = ExecuteDataView(" select DanWeiGCNo,sum(TouBiaoTotal) as TotalPrice from PingBiao_TouBiao_DetailBaoJia where",
                    " and OrderNum = 1 group by DanWeiGCNo", paras);
                LoopDXGC(
                        delegate(string DanWeiGCName, string DanWeiGCNo)
                         {
                             decimal SumTotalPrice = 0; decimal TotalPrice = 0;
                             // The single project's number from LoopDXGC is matched against
                             // Parent_No, so all FywjMx rows under that parent fall into one sum.
                             SumTotalPrice = ComFunction.ToDecimalNew(GetDvValue2(dv1, s => object.Equals(s["Parent_No"], DanWeiGCNo), "SumTotalPrice"), 0);
                             // The query aliases the sum as TotalPrice while this lookup asks for
                             // totalPrice; DataTable column names resolve case-insensitively when
                             // only one column matches, so the lookup finds it.
                             TotalPrice = ComFunction.ToDecimalNew(GetDvValue2(dv2, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "totalPrice"), 0);
                             if (IsPriceError(SumTotalPrice, TotalPrice))
                             {
                                 InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "单位工程金额之和=单位工程的单项工程金额", "专业为：" + DanWeiGCName + "的单项工程项目总价", "单项工程费汇总表", TotalPrice, SumTotalPrice, "1", "27", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                             }
                         }
                        )
                        ;
            }
            if (QingBiaoCfg.JscwDXGC2)
            {
                decimal SumTotalPrice = 0; decimal TotalPrice = 0;
                // Sum of all OrderNum = 1 rows for the DanWei; ExecuteToString presumably yields
                // the first cell, and 0 is the fallback when it is empty.
                SumTotalPrice = ComFunction.ToDecimalNew(ExecuteToString(" select sum(TouBiaoTotal) as TotalPrice from PingBiao_TouBiao_DetailBaoJia where",
                    " and OrderNum = 1", paras), 0);
                // The OrderNum = 0 row is read as the overall total the summed rows must equal.
                TotalPrice = ComFunction.ToDecimalNew(ExecuteToString(" select TouBiaoTotal as TotalPrice from PingBiao_TouBiao_DetailBaoJia where",
                    " and OrderNum = 0", paras), 0);
                if (IsPriceError(SumTotalPrice, TotalPrice))
                {
                    // Requires MethErrorItem to exist, which CheckItem ensures; if any ErrorType
                    // 27 row for this DanWeiGuid is present, the overall mismatch is taken as
                    // already explained and 28 is not added.
                    if (GetFilterDv(MethErrorItem.DefaultView, s => object.Equals(s["DanWeiGuid"], DanWeiGuid) && object.Equals(s["ErrorType"], "27")).Count == 0)
                    {
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, "单项工程", "", "单项工程总价之和=工程总造价", "单项工程总价", "单项工程费汇总表", TotalPrice, SumTotalPrice, "1", "28", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                    }
                }
            }
        }
        /// <summary>
        /// Compares the DanWei's TouBiaoTotal from pingbiao_kaibiaotoubiao with the total written
        /// in the bid letter, recording ErrorType 26 at most once per DanWei.
        /// </summary>
        protected virtual void MathCheckTBInfo(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            List<pars> paras = new List<pars>();
            paras.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            paras.Add(new pars() { name = "DanWeiGuid", value = DanWeiGuid });
            if (QingBiaoCfg.QingDanBJYZ)
            {
                // 26：单位工程投标总价=工程总投标总价
                #region 16、清单费用一致性判断 
                decimal SumTotalPrice = 0; decimal TotalPrice = 0;
                // The empty trailing clause leaves the named parameters as the only filter, and 0
                // is the fallback if no TouBiaoTotal is found.
                SumTotalPrice = ComFunction.ToDecimalNew(ExecuteToString(" select TouBiaoTotal from pingbiao_kaibiaotoubiao where ", "", paras), 0);
                string letterTotal = ExecuteToString(" select Markvalue from PingBiao_TBInfoMx where", "  and (BookMarkName='投标总价' or MarkType='Tbzj')", paras);
                // When no letter total matches either the bookmark name or the Tbzj mark type, the
                // check ends without comparing, so a missing letter value never yields an error.
                if( string.IsNullOrEmpty( letterTotal )) 
                    return ;
                // The same query is read again here and converted with 0 as the fallback; the text
                // checked just above is known to be non-empty at this point.
                TotalPrice = ComFunction.ToDecimalNew(ExecuteToString(" select Markvalue from PingBiao_TBInfoMx where ", " and (BookMarkName='投标总价' or MarkType='Tbzj')", paras), 0);
                if (IsPriceError(SumTotalPrice, TotalPrice))
                {
                    // The lookup scans the current DanWei's rows only, since the table is cleared
                    // per DanWei; it stops a second 26 row for the same DanWeiGuid.
                    if (GetFilterDv(MethErrorItem.DefaultView, s => object.Equals(s["DanWeiGuid"], DanWeiGuid) && object.Equals(s["ErrorType"], "26")).Count == 0)
                    {
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, "单项工程", "", "工程量清单报价=投标函报价", "工程量清单报价不等于投标函报价", "工程量清单报价不等于投标函报价", TotalPrice, SumTotalPrice, "1", "26", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                    }
                }
                #endregion
            }
        }
        #region MathCheck5
        /// <summary>
        /// One rule, ErrorType 10: the FywjMx total narrowed by JscwGCZZJConfig must match the
        /// DetailBaoJia rows for the same DanWei.
        /// </summary>
        protected virtual void MathCheck5(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            List<pars> paras = new List<pars>();
            paras.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            paras.Add(new pars() { name = "DanWeiGuid", value = DanWeiGuid });
            if (QingBiaoCfg.JscwGCZZJ)
            {
                // 10：单项工程造价=投标总价
                decimal SumTotalPrice = 0; decimal TotalPrice = 0;
                // JscwGCZZJConfig is the whole trailing clause here, so it decides which FywjMx
                // rows enter the sum; with an empty value every row for the DanWei counts.
                SumTotalPrice = ComFunction.ToDecimalNew(ExecuteToString(" select sum(Je_OK) as sumPrice from PingBiao_TB_FywjMx where", JscwGCZZJConfig, paras), 0);
                // This compares against the sum of all rows with OrderNum <> 0.
                TotalPrice = ComFunction.ToDecimalNew(ExecuteToString(" select sum(TouBiaoTotal) as TotalPrice from PingBiao_TouBiao_DetailBaoJia where", " and OrderNum <> 0", paras), 0);
                if (IsPriceError(SumTotalPrice, TotalPrice))
                {
                    // Adds ErrorType 10 only if the current DanWei has no such row yet in
                    // MethErrorItem.
                    if (GetFilterDv(MethErrorItem.DefaultView, s => object.Equals(s["DanWeiGuid"], DanWeiGuid) && object.Equals(s["ErrorType"], "10")).Count == 0)
                    {
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, "单项工程", "", "单位工程总价之和=工程总造价", "单项工程总价", "单项工程费汇总表", TotalPrice, SumTotalPrice, "1", "10", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                    }
                }

            }


        }
        #endregion
        /// <summary>
        /// 判断两个值是否在检测内，超过返回True
        /// </summary>
        /// <param name="SumTotalPrice"></param>
        /// <param name="TotalPrice"></param>
        /// <returns></returns>
        protected virtual bool IsPriceError(decimal SumTotalPrice, decimal TotalPrice)
        {
            // Returns true when the pair differs beyond QingBiaoCfg.MathCheckData: with "ChaE",
            // 1000.5 against 1000 and a limit of 0.01 gives 0.5 and is flagged; any other method
            // gives |0.5 / 1000| = 0.0005 and passes.
            bool bb = false;
            //绝对误差
            if (QingBiaoCfg.MathCheckMothed == "ChaE")
            {
                if (Math.Abs(SumTotalPrice - TotalPrice) > QingBiaoCfg.MathCheckData)
                {
                    bb = true;
                }
            }
            //相对误差
            else
            {
                // Under the relative method the second argument is the divisor; when it is 0 the
                // method returns false for any first value, even 500 against 0.
                if (TotalPrice != 0)
                {
                    if (Math.Abs((SumTotalPrice - TotalPrice) / TotalPrice) > QingBiaoCfg.MathCheckData)
                    {
                        bb = true;
                    }
                }
            }

            return bb;
        }
        /// <summary>
        /// 取一个dataview的某字段值
        /// </summary>
        /// <param name="dv"></param>
        /// <param name="RowFilter"></param>
        /// <param name="Field"></param>
        /// <returns></returns>
        protected string GetDvValue(DataView dv, string RowFilter, string Field)
        {
            // The filter is applied to the passed view and left in place, so later reads of the
            // same view see only the filtered rows until the caller resets RowFilter.
            dv.RowFilter = RowFilter;
            if (dv.Count == 0)
                return "";
            else
                return dv[0][Field].ToString();

        }
        /// <summary>
        /// 类型转换
        /// </summary>
        /// <param name="str"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        protected decimal ToDecimal(object str, decimal defaultValue)
        {
            // Null and empty input both return defaultValue without parsing.
            if (str == null)
                return defaultValue;
            else if (str.ToString() == "")
                return defaultValue;
            else
            {
                decimal tmp = 0;
                // With no NumberStyles given, decimal.TryParse uses NumberStyles.Number and the
                // current culture, which rejects exponent notation such as 1.5E3.
                if (!decimal.TryParse(str.ToString(), out tmp))
                {
                    // Only text containing an e is retried with NumberStyles.Float, so 1.5E3
                    // becomes 1500; text that fails both parses, or has no e, yields defaultValue.
                    if (str.ToString().ToLower().Contains("e"))
                    {
                        if (!decimal.TryParse(str.ToString(), System.Globalization.NumberStyles.Float, null, out tmp))
                            tmp = defaultValue;
                    }
                    else
                        tmp = defaultValue;
                }
                return tmp;
            }
        }
        /// <summary>
        /// 根据条件过滤DataView
        /// </summary>
        /// <param name="dv"></param>
        /// <param name="RowFilter"></param>
        /// <param name="Field"></param>
        /// <returns></returns>
        protected object GetDataViewValue(DataView dv, string RowFilter, string Field)
        {
            // Saves the view's current filter and restores it after reading, so unlike GetDvValue
            // the caller's view is left as it was; with no match the result is null.
            string value = dv.RowFilter;
            dv.RowFilter = RowFilter;
            object result = null;
            if (dv.Count > 0)
                result = dv[0][Field];
            dv.RowFilter = value;
            return result;
        }

        /// <summary>
        /// 存储计算错误检查结果
        /// </summary>
        /// <param name="dtError"></param>
        public void InsertError_MathError(ref DataTable dtError, string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCName, string DanWeiGCNO,
            string Formula, string TSXX, string ErrorDW, decimal TotalPrice, decimal CalTotalPrice, string ISTiaoZheng, string ErrorType, decimal TiaoZhengPrice,
            string Name, string Unit, decimal Quantity, decimal UnitPrice, decimal LaborUnitPrice, decimal MaterialUnitPrice, decimal MachineUnitPrice, decimal OverheadUnitPrice, decimal Profit
            )
        {
            // A fresh Guid fills RowGuid, and every other value follows fieldList order because
            // Rows.Add places them by position; adding a column means adding a parameter and an
            // array slot at the same position.
            object[] values = { System.Guid.NewGuid().ToString(), BiaoDuanGuid,
                                        DanWeiGuid,
                                        DanWeiName,
                                        DanWeiGCName,
                                        DanWeiGCNO,
                                        Formula,
                                        TSXX,
                                        ErrorDW,
                                        TotalPrice,
                                        CalTotalPrice,
                                        ISTiaoZheng,
                                        ErrorType,
                                        TiaoZhengPrice,
                                        Name,
                                        Unit,
                                        Quantity,
                                        UnitPrice,
                                        LaborUnitPrice,
                                        MaterialUnitPrice,
                                        MachineUnitPrice,
                                        OverheadUnitPrice,
                                        Profit
                              };
            // dtError must already have the columns built from fieldList; the ref parameter is not
            // reassigned, so rows land in the table the caller passed.
            dtError.Rows.Add(values);
        }
        #endregion
        #endregion
        /// <summary>
        /// 从数据库中删除检查项
        /// </summary>
        public void DeleteMathErrorsItems()
        {
            // Filters only by the inherited BiaoDuanGuid, so results for every DanWei in the
            // section are removed, not just one.
            List<pars> paras = new List<pars>();
            paras.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            // The empty trailing clause leaves the named parameter as the only condition appended
            // after where.
            ExecuteNonQuery("delete from PingBiao_Eval_MathErrors where ", "", paras);
        }

        /// <summary>
        /// 重新检查之前清除原有数据
        /// </summary>
        public override void QingBiao_Reset()
        {
            // Same delete as DeleteMathErrorsItems; CheckItem deletes nothing itself, so this is
            // what clears earlier results before the checks are run again.
            List<pars> paras = new List<pars>();
            paras.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            // Runs against the inherited BiaoDuanGuid, so it must be set before the call or the
            // delete is keyed on whatever value that property holds.
            ExecuteNonQuery("delete from PingBiao_Eval_MathErrors where", "", paras);
        }
    }
}
