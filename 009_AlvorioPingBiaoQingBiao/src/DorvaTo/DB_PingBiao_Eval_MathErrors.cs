/*
 * Runs arithmetic consistency checks on a bid section's priced bill data and stores each mismatch
 * as a row of PingBiao_Eval_MathErrors. The one-argument CheckItem walks every participating
 * bidder unit and calls the three-argument CheckItem, which reuses one in-memory error table,
 * clears it, runs MathCheck1 to MathCheck5 and MathCheckTBInfo in turn, then bulk-saves that
 * unit's rows. Each check is switched on by a flag on QingBiaoCfgTD and queries sums or per-row
 * values with BiaoDuanGuid and DanWeiGuid parameters. It compares two figures with IsPriceError
 * and appends a row through InsertError_MathError when they disagree. The sum checks visit each
 * sub-project through LoopDanWeiGC, whose sub-project list is cached on the instance.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;

namespace Alvorio.PingBiao.QingBiao.DorvaTo
{
    /// <summary>
    /// Subclass of QingBiaoBase. LoopDanWeiGC and the delete methods read the inherited
    /// BiaoDuanGuid and DanWeiGCNODv members, while every check query is scoped by the BiaoDuanGuid
    /// and DanWeiGuid arguments passed to CheckItem.
    /// </summary>
    public class DB_PingBiao_Eval_MathErrors : QingBiaoBase
    {
        protected string tableName = "";
        /// <summary>
        /// The column order here is the order InsertError_MathError fills its value array in, and
        /// the bulk save also receives this list, so adding or moving a column means changing both
        /// places together.
        /// </summary>
        protected string fieldList = "";
        /// <summary>
        /// Buffer of error rows for the unit being checked. BeginInsert creates it on the first
        /// unit and it is cleared for each later one, so it holds only the current unit's rows when
        /// saved; MathCheck5 and MathCheckTBInfo also read it back to avoid inserting a duplicate
        /// row.
        /// </summary>
        protected DataTable MethErrorItem = null;
        #region 构造函数

        /// <summary>
        /// Sets the target table and column list that BeginInsert and the bulk save both use.
        /// </summary>
        public DB_PingBiao_Eval_MathErrors()
        {
            tableName = "PingBiao_Eval_MathErrors";
            fieldList = "RowGuid,BiaoDuanGuid,DanWeiGuid,DanWeiName,DanWeiGCName,DanWeiGCNO,Formula,TSXX,ErrorDW,TotalPrice,CalTotalPrice,ISTiaoZheng,ErrorType,TiaoZhengPrice,Name,Unit,Quantity,UnitPrice,LaborUnitPrice,MaterialUnitPrice,MachineUnitPrice,OverheadUnitPrice,Profit";
        }

        #region 方法

        public override void CheckItem(string BiaoDuanGuid)
        {
            // The start tick and GetSpanSecond measure the elapsed seconds of the whole loop over
            // units.
            long StartTicks = GetStartTick();

            // Each row of the participating-unit view supplies the DanWeiGuid and DanWeiName that
            // scope every query for one unit, and units are checked and saved one at a time in
            // view order.
            DataView canyuPSDV = GetAllCanYuChuBuPSDanWei(BiaoDuanGuid);
            for (int i = 0; i < canyuPSDV.Count; i++)
            {
                CheckItem(BiaoDuanGuid, canyuPSDV[i]["DanWeiGuid"].ToString(), canyuPSDV[i]["DanWeiName"].ToString());
            }
            string Message = "计算错误检查用时：" + GetSpanSecond(StartTicks) + "秒   ";
        }

        #endregion  方法

        public override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            // The first call builds the table through BeginInsert, and later calls only clear its
            // rows, so rows already written by the previous unit's bulk save are not written a
            // second time.
            if (MethErrorItem == null)
                MethErrorItem = BeginInsert(tableName, fieldList);
            else
                MethErrorItem.Rows.Clear();
            // All six checks append to MethErrorItem in memory and nothing reaches the database
            // until the bulk save. An exception in any check therefore skips this unit's save and,
            // from the one-argument CheckItem, the remaining units too.
            MathCheck1(BiaoDuanGuid, DanWeiGuid, DanWeiName);
            MathCheck2(BiaoDuanGuid, DanWeiGuid, DanWeiName);
            MathCheck3(BiaoDuanGuid, DanWeiGuid, DanWeiName);
            MathCheck4(BiaoDuanGuid, DanWeiGuid, DanWeiName);
            MathCheck5(BiaoDuanGuid, DanWeiGuid, DanWeiName);
            MathCheckTBInfo(BiaoDuanGuid, DanWeiGuid, DanWeiName);
            // Hands the collected rows, the value 500 and the column list to the inherited
            // bulk-copy helper. An empty table is passed along as well.
            ExecDBSaveTable_SqlBulkCopy(MethErrorItem, tableName, 500, fieldList);
        }

        #endregion 构造函数

        #region 核查判断

        /// <summary>
        /// Callback for LoopDanWeiGC, which receives each sub-project's name first and its number
        /// second.
        /// </summary>
        public delegate void LoopDanWeiGCFunc(string DanWeiGCName, string DanWeiGCNo);

        /// <summary>
        /// Loads the sub-project list once through SelectDWGC using the inherited BiaoDuanGuid
        /// member rather than a parameter, and keeps it in DanWeiGCNODv. Every later call on this
        /// instance, for any unit, reuses that list and passes each row's DanWeiGCName and
        /// DanWeiGCNo to the callback in view order.
        /// </summary>
        public void LoopDanWeiGC(LoopDanWeiGCFunc Func)
        {
            if (DanWeiGCNODv == null)
                DanWeiGCNODv = SelectDWGC(BiaoDuanGuid, "ZB001");//获取汇总表01
            foreach (DataRowView row in DanWeiGCNODv)
            {
                Func(row["DanWeiGCName"].ToString(), row["DanWeiGCNo"].ToString());
            }
        }
        /// <summary>
        /// 计算错误检查
        /// </summary>
        /// <param name="BiaoDuanGuid"></param>
        /// <param name="DanWeiGuid"></param>
        /// <param name="DanWeiName"></param>
        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            // Every check here runs per unit and iterates sub-projects itself, so this overload
            // always throws instead of checking a single sub-project.
            throw new System.Exception("计算错误检查不支持分单位工程");
        }
        /// <summary>
        /// 各项费用分部分项费用合计 与 各项费用总价要吻合
        /// </summary>
        protected virtual void MathCheck1(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            // These two locals are captured by the anonymous delegates below and overwritten for
            // each sub-project, so each comparison sees only the values assigned just before it.
            decimal SumTotalPrice = 0;
            decimal TotalPrice = 0;
            DataView dvTemp = new DataView();

            // The same two named parameters scope every query in this method to one section and
            // one unit.
            List<pars> parameters = new List<pars>();
            parameters.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            parameters.Add(new pars() { name = "DanWeiGuid", value = DanWeiGuid });

            // Fee summary sums for each sub-project and fee type, with je_OK as totalPrice and
            // zgj_OK as zjg. Several sections reuse this one view, and because a sub-project has
            // one row per fyxlb, each section passes its own config text to GetDvValue2 along with
            // the DanWeiGCNo match.
            DataView fywjmxDV = ExecuteDataView("select DanWeiGCNo,fyxlb,sum(je_OK) as totalPrice,sum(zgj_OK) as zjg from PingBiao_TB_FywjMx  where ", " group by DanWeiGCNo,fyxlb", parameters);
            #region 工程项目清单合计

            // Each section is gated by its own flag, and a disabled flag skips that section's
            // queries entirely.
            if (QingBiaoCfgTD.JscwXMQDHJError == true)
            {
                // Sums the list items' total price per sub-project for comparison with the fee
                // summary. For example, items summing to 10000 against a fee total of 9990 give a
                // TiaoZhengPrice of 10, which is the sum minus the total.
                DataView dvHeJi = ExecuteDataView("select DanWeiGCNo,DanWeiGCName,sum(ZongHeTotalPrice_OK) as sumPrice from PingBiao_TB_QingDanItem where", " group by  DanWeiGCNo,DanWeiGCName", parameters);
                LoopDanWeiGC(delegate(string DanWeiGCName, string DanWeiGCNo)
                {
                    SumTotalPrice = ComFunction.ToDecimalNew(GetDvValue2(dvHeJi, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "sumPrice", null), 0);
                    TotalPrice = ComFunction.ToDecimalNew(GetDvValue2(fywjmxDV, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "totalPrice", JscwXMQDHJErrorConfig), 0);
                    if (IsPriceError(SumTotalPrice, TotalPrice))
                    {
                        // The summary figure goes into the TotalPrice column, the recomputed sum
                        // into CalTotalPrice and their difference into TiaoZhengPrice, with
                        // ErrorType 4 marking this check.
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName,
                     DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价",
                     "专业为：" + DanWeiGCName + "的清单费用总价",
                     "分部分项工程量清单计价表",
                     TotalPrice, SumTotalPrice, "1", "4", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                    }
                });
            }
            #endregion
            #region 措施项目一合计与措施项目二合

            if (QingBiaoCfgTD.JscwCSXMQDJJHJError == true)
            {
                // First measure detail sum per sub-project, narrowed by config text placed before
                // the grouping.
                DataView dv1 = ExecuteDataView("select DanWeiGCNo,sum(je_OK) as SumTotalPriceCS1 from PingBiao_TB_Csxm1Mx where ", JscwCSXMQDJJHJErrorConfig1 + " group by DanWeiGCNo", parameters);//措施项目1
                // Only measure items with a positive quantity_ok enter the second sum.
                DataView dv2 = ExecuteDataView("select DanWeiGCNo,sum(ZongHeTotalPrice_OK) as SumTotalPriceCS2 from PingBiao_TB_MeasureItem where ", " and quantity_ok is not null and quantity_ok>0 group by DanWeiGCNo", parameters);
                LoopDanWeiGC(delegate(string DanWeiGCName, string DanWeiGCNo)
                {
                    decimal SumTotalPriceCS1 = 0;
                    decimal SumTotalPriceCS2 = 0;
                    SumTotalPriceCS1 = ComFunction.ToDecimalNew(GetDvValue2(dv1, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "SumTotalPriceCS1", null), 0);
                    SumTotalPriceCS2 = ComFunction.ToDecimalNew(GetDvValue2(dv2, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "SumTotalPriceCS2", null), 0);
                    // Both measure parts are added before the comparison, so 3000 from the first
                    // and 7000 from the second give 10000 to set against the fee total.
                    SumTotalPrice = SumTotalPriceCS1 + SumTotalPriceCS2;///检查公式 ---几部分合计

                    // Matches the sub-project by the string form of the cell instead of
                    // object.Equals, and picks the fee row using the second measure config text.
                    TotalPrice = ComFunction.ToDecimalNew(GetDvValue2(fywjmxDV, s => s["DanWeiGCNo"].ToString() == DanWeiGCNo, "totalPrice", JscwCSXMQDJJHJErrorConfig2), 0);
                    if (IsPriceError(SumTotalPrice, TotalPrice))
                    {
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName,
                        DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价",
                        "专业为：" + DanWeiGCName + "的措施项目清单费用总价",
                        "措施项目清单计价表",
                        TotalPrice, SumTotalPrice, "1", "5", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                    }
                });
            }
            #endregion
            #region 其他项目合计
            if (QingBiaoCfgTD.JscwQTXMHJError == true)
            {
                // Other-item totals filtered by the first config text are compared with the fee
                // summary row chosen by the second config text.
                DataView dv = ExecuteDataView("select DanWeiGCNo,sum(TotalPrice_OK) as SumTotalPrice from PingBiao_TB_OtherItem  where ", JscwQTXMHJErrorConfig1 + " group by DanWeiGCNo", parameters);
                LoopDanWeiGC(delegate(string DanWeiGCName, string DanWeiGCNo)
                {
                    SumTotalPrice = ComFunction.ToDecimalNew(GetDvValue2(dv, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "SumTotalPrice", null), 0);
                    TotalPrice = ComFunction.ToDecimalNew(GetDvValue2(fywjmxDV, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "totalPrice", JscwQTXMHJErrorConfig2), 0);
                    if (IsPriceError(SumTotalPrice, TotalPrice))
                    {
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName,
                    DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价",
                    "专业为：" + DanWeiGCName + "的其他项目费用总价",
                    "其他项目清单计价表",
                    TotalPrice, SumTotalPrice, "1", "5", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                    }
                });
            }

            #endregion
            #region 计日工项目人工小计
            if (QingBiaoCfgTD.JscwJRGRGError == true)
            {
                // The three daywork sections run the same pair of queries, a detail sum of zhhj_OK
                // against a header sum of je_OK. They differ only in the config text appended to
                // each query and in ErrorType 11, 12 or 13.
                DataView dv1 = ExecuteDataView("select DanWeiGCNo,sum(zhhj_OK) as SumTotalPrice from PingBiao_TB_JiRiGmx   where ", JscwJRGRGErrorConfig1 + " group by DanWeiGCNo", parameters);
                DataView dv2 = ExecuteDataView("select DanWeiGCNo,sum(je_OK) as totalPrice from PingBiao_TB_JiRiGBT   where ", JscwJRGRGErrorConfig2 + " group by DanWeiGCNo", parameters);
                LoopDanWeiGC(delegate(string DanWeiGCName, string DanWeiGCNo)
                {
                    SumTotalPrice = ComFunction.ToDecimalNew(GetDvValue2(dv1, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "SumTotalPrice", null), 0);
                    TotalPrice = ComFunction.ToDecimalNew(GetDvValue2(dv2, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "totalPrice", null), 0);
                    if (IsPriceError(SumTotalPrice, TotalPrice))
                    {
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName,
                     DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价",
                     "专业为：" + DanWeiGCName + "的计日工项目人工小计",
                     "计日工项目人工小计",
                     TotalPrice, SumTotalPrice, "1", "11", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                    }
                });
            }

            #endregion
            #region 计日工项目材料小计
            if (QingBiaoCfgTD.JscwJRGCLError == true)
            {
                DataView dv1 = ExecuteDataView("select DanWeiGCNo,sum(zhhj_OK) as SumTotalPrice from PingBiao_TB_JiRiGmx   where ", JscwJRGCLErrorConfig1 + " group by DanWeiGCNo", parameters);
                DataView dv2 = ExecuteDataView("select DanWeiGCNo,sum(je_OK) as totalPrice from PingBiao_TB_JiRiGBT   where  ", JscwJRGCLErrorConfig2 + " group by DanWeiGCNo", parameters);
                LoopDanWeiGC(delegate(string DanWeiGCName, string DanWeiGCNo)
                {
                    SumTotalPrice = ComFunction.ToDecimalNew(GetDvValue2(dv1, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "SumTotalPrice", null), 0);
                    TotalPrice = ComFunction.ToDecimalNew(GetDvValue2(dv2, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "totalPrice", null), 0);
                    if (IsPriceError(SumTotalPrice, TotalPrice))
                    {
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName,
                     DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价",
                     "专业为：" + DanWeiGCName + "的计日工项目材料小计",
                     "计日工项目材料小计",
                     TotalPrice, SumTotalPrice, "1", "12", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                    }
                });
            }
            #endregion
            #region 计日工项目机械小计
            if (QingBiaoCfgTD.JscwJRGJXError == true)
            {
                DataView dv1 = ExecuteDataView("select DanWeiGCNo,sum(zhhj_OK) as SumTotalPrice from PingBiao_TB_JiRiGmx   where ", JscwJRGJXErrorConfig1 + " group by DanWeiGCNo", parameters);
                DataView dv2 = ExecuteDataView("select DanWeiGCNo,sum(je_OK) as totalPrice from PingBiao_TB_JiRiGBT   where ", JscwJRGJXErrorConfig2 + " group by DanWeiGCNo", parameters);
                LoopDanWeiGC(delegate(string DanWeiGCName, string DanWeiGCNo)
                {
                    SumTotalPrice = ComFunction.ToDecimalNew(GetDvValue2(dv1, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "SumTotalPrice", null), 0);
                    TotalPrice = ComFunction.ToDecimalNew(GetDvValue2(dv2, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "totalPrice", null), 0);
                    if (IsPriceError(SumTotalPrice, TotalPrice))
                    {
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName,
                     DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价",
                     "专业为：" + DanWeiGCName + "的计日工项目机械小计",
                     "计日工项目机械小计",
                     TotalPrice, SumTotalPrice, "1", "13", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                    }
                });
            }
            #endregion
            #region 计日工项目费用总价
            if (QingBiaoCfgTD.JscwJRGXMFYZJError == true)
            {
                // Daywork header amounts summed here are compared with the other-item total chosen
                // by config, not with the fee summary view.
                DataView dv1 = ExecuteDataView(" select DanWeiGCNo,sum(je_OK) as SumTotalPrice from PingBiao_TB_JiRiGBT   where  ", JscwJRGXMFYZJErrorConfig1 + " group by DanWeiGCNo", parameters);
                DataView dv2 = ExecuteDataView(" select DanWeiGCNo,sum(TotalPrice_OK) as totalPrice from PingBiao_TB_OtherItem    where  ", JscwJRGXMFYZJErrorConfig2 + " group by DanWeiGCNo", parameters);
                LoopDanWeiGC(delegate(string DanWeiGCName, string DanWeiGCNo)
                {
                    SumTotalPrice = ComFunction.ToDecimalNew(GetDvValue2(dv1, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "SumTotalPrice", null), 0);
                    TotalPrice = ComFunction.ToDecimalNew(GetDvValue2(dv2, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "totalPrice", null), 0);
                    if (IsPriceError(SumTotalPrice, TotalPrice))
                    {
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName,
                  DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价",
                  "专业为：" + DanWeiGCName + "的计日工项目费用总价",
                  "计日工项目清单计价表",
                  TotalPrice, SumTotalPrice, "1", "14", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                    }
                });
            }
            #endregion
            #region 总承包服务费分项清单计价表
            if (QingBiaoCfgTD.JscwZCBFUFXMQDJJBError == true)
            {
                // The general contractor service detail has no config filter; only the other-item
                // side is narrowed, and a mismatch is stored as ErrorType 15.
                DataView dv1 = ExecuteDataView("select DanWeiGCNo,sum(je_OK) as SumTotalPrice from PingBiao_TB_ZongChengBFWFMX  where  ", " group by DanWeiGCNo", parameters);
                DataView dv2 = ExecuteDataView("select DanWeiGCNo,sum(TotalPrice_OK) as totalPrice from PingBiao_TB_OtherItem where ", JscwZCBFUFXMQDJJBErrorConfig + "  group by DanWeiGCNo", parameters);

                LoopDanWeiGC(delegate(string DanWeiGCName, string DanWeiGCNo)
                {
                    SumTotalPrice = ComFunction.ToDecimalNew(GetDvValue2(dv1, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "SumTotalPrice", null), 0);
                    TotalPrice = ComFunction.ToDecimalNew(GetDvValue2(dv2, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "totalPrice", null), 0);
                    if (IsPriceError(SumTotalPrice, TotalPrice))
                    {
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName,
                     DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价",
                     "专业为：" + DanWeiGCName + "的总承包服务费项目费用总价",
                     "总承包服务费项目清单计价表",
                     TotalPrice, SumTotalPrice, "1", "15", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                    }
                });
            }
            #endregion
            #region 清单暂估价合计
            if (QingBiaoCfgTD.JscwQdzgjError == true)
            {
                // Provisional amounts on list items are summed per sub-project and compared with
                // the zjg column of the shared fee summary view.
                DataView dv = ExecuteDataView(" select DanWeiGCNo,sum(zgj_OK) as SumTotalPrice from PingBiao_TB_QingDanItem   where ", " group by  DanWeiGCNo ", parameters);
                LoopDanWeiGC(delegate(string DanWeiGCName, string DanWeiGCNo)
                {
                    SumTotalPrice = ComFunction.ToDecimalNew(GetDvValue2(dv, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "SumTotalPrice", null), 0);
                    TotalPrice = ComFunction.ToDecimalNew(GetDvValue2(fywjmxDV, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "zjg", JscwXMQDHJErrorConfig), 0);
                    if (IsPriceError(SumTotalPrice, TotalPrice))
                    {
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName,
                         DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价",
                         "专业为：" + DanWeiGCName + "的清单暂估价合计",
                         "清单暂估价合计",
                         TotalPrice, SumTotalPrice, "1", "16", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                    }
                });
            }
            #endregion
            #region 措施暂估价合计
            if (QingBiaoCfgTD.JscwCszgjError == true)
            {
                // Provisional amounts on measure items are compared with the same zjg column, but
                // that fee row is picked with the second measure config text.
                DataView dv = ExecuteDataView(" select DanWeiGCNo,sum(zgj_OK) as SumTotalPrice from PingBiao_TB_MeasureItem   where ", " group by  DanWeiGCNo ", parameters);
                LoopDanWeiGC(delegate(string DanWeiGCName, string DanWeiGCNo)
                {
                    SumTotalPrice = ComFunction.ToDecimalNew(GetDvValue2(dv, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "SumTotalPrice", null), 0);
                    TotalPrice = ComFunction.ToDecimalNew(GetDvValue2(fywjmxDV, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "zjg", JscwCSXMQDJJHJErrorConfig2), 0);
                    if (IsPriceError(SumTotalPrice, TotalPrice))
                    {
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName,
                         DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价",
                         "专业为：" + DanWeiGCName + "的措施暂估价合计",
                         "措施暂估价合计",
                         TotalPrice, SumTotalPrice, "1", "16", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                    }
                });
            }
            #endregion
        }

        /// <summary>
        /// 单位工程各项费用合计与总价要吻合
        /// </summary>
        protected virtual void MathCheck2(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            List<pars> parameters = new List<pars>();
            parameters.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            parameters.Add(new pars() { name = "DanWeiGuid", value = DanWeiGuid });
            #region 单位工程造价
            if (QingBiaoCfgTD.JscwDwgczj == true)
            {
                // Both sides come from PingBiao_TB_FywjMx, and the two config texts decide which
                // fee rows make up the part sum and which make up the unit total. For example,
                // parts of 8000 and 2000 against a total row of 10000 pass the check.
                DataView dv1 = ExecuteDataView(" select DanWeiGCNo,sum(je_OK) as SumTotalPrice  from PingBiao_TB_FywjMx   where  ", JscwDwgczjConfig1 + " group by DanWeiGCNo", parameters);
                DataView dv2 = ExecuteDataView(" select DanWeiGCNo,sum(je_OK) as totalPrice from PingBiao_TB_FywjMx    where  ", JscwDwgczjConfig2 + " group by DanWeiGCNo", parameters);

                LoopDanWeiGC(delegate(string DanWeiGCName, string DanWeiGCNo)
                {
                    // These are declared inside the delegate, so no value is shared between
                    // sub-projects here, unlike in MathCheck1.
                    decimal SumTotalPrice = 0;
                    decimal TotalPrice = 0;

                    SumTotalPrice = ComFunction.ToDecimalNew(GetDvValue2(dv1, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "SumTotalPrice", null), 0);
                    TotalPrice = ComFunction.ToDecimalNew(GetDvValue2(dv2, s => object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "totalPrice", null), 0);

                    if (IsPriceError(SumTotalPrice, TotalPrice))
                    {
                        // A mismatch between the fee parts and the unit total is stored as
                        // ErrorType 7.
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName,
                    DanWeiGCName, DanWeiGCNo, "单位工程各项费用之和=总价",
                    "专业为：" + DanWeiGCName + "的单位工程项目总价",
                    "单位工程费汇总表",
                    TotalPrice, SumTotalPrice, "1", "7", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                    }
                });
            }

            #endregion  单位工程造价
        }

        /// <summary>
        /// 各项费用分项数量之间满足公式   基数*费率=金额
        ///                               综合单价 * 工程数量=综合 合价
        /// </summary>
        protected virtual void MathCheck3(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            // dv and the two formula locals are reused by every section below, and each section
            // replaces dv before its loop.
            DataView dv = new DataView();
            decimal Formula1 = 0;
            decimal Formula2 = 0;

            List<pars> parameters = new List<pars>();
            parameters.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            parameters.Add(new pars() { name = "DanWeiGuid", value = DanWeiGuid });

            #region 清单综合合价
            if (QingBiaoCfgTD.JscwQDZJ == true)
            {
                StringBuilder sb = new StringBuilder();
                #region sql
                // The unit price times quantity is computed in the query, so the loop compares
                // that product directly with the stored total for each list row.
                sb.Append(@"select DanWeiGCName, DanWeiGCNo,ZongHeUnitPrice_OK as ZongHeUnitPrice,Quantity_OK as Quantity,(ZongHeUnitPrice_OK*Quantity_OK) as  UnitPriceMultQuantity
                , ZongHeTotalPrice_OK as ZongHeTotalPrice, QingDanNo,QingDanName,Unit from PingBiao_TB_QingDanItem 
                where ");
                #endregion sql
                dv = ExecuteDataView(sb.ToString(), "", parameters);
                // Each failing list item adds its own row, so one unit can receive many ErrorType
                // 1 rows.
                for (int i = 0; i < dv.Count; i++)
                {
                    Formula1 = ComFunction.ToDecimalNew(dv[i]["UnitPriceMultQuantity"], 0);
                    Formula2 = ComFunction.ToDecimalNew(dv[i]["ZongHeTotalPrice"], 0);
                    if (IsPriceError(Formula1, Formula2))
                    {
                        // The recorded total goes into TotalPrice and the product into
                        // CalTotalPrice, so 12.5 × 8 = 100 against a stored 98 gives a
                        // TiaoZhengPrice of 2. The quantity and unit price fill the Quantity and
                        // UnitPrice columns, and the five cost components stay at zero.
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName,
                    dv[i]["DanWeiGCName"].ToString(), dv[i]["DanWeiGCNo"].ToString(), "综合单价×数量＝总价",
                    "清单错误：编码为：" + dv[i]["QingDanNo"].ToString(),
                    dv[i]["QingDanNo"].ToString(),
                    Formula2, Formula1, "1", "1", Formula1 - Formula2, dv[i]["QingDanName"].ToString(), dv[i]["Unit"].ToString(), ComFunction.ToDecimalNew(dv[i]["Quantity"], 0), ComFunction.ToDecimalNew(dv[i]["ZongHeUnitPrice"], 0), 0, 0, 0, 0, 0);
                    }
                }
            }
            #endregion
            #region 措施项目一金额
            if (QingBiaoCfgTD.JscwCSXM1JE == true)
            {
                StringBuilder sb = new StringBuilder();
                #region sql
                // js_OK is divided by 100 in the query, so the check is fl × js / 100 = je. For
                // example, fl 3 and js 200000 give 6000.
                sb.Append(@"select DanWeiGCName, DanWeiGCNo,fl_OK as fl,(js_OK/100.0) as Quantity,je_OK as je ,mc ,xh ,js_OK as js from PingBiao_TB_Csxm1Mx 
                         where ");
                #endregion sql
                dv = ExecuteDataView(sb.ToString(), JscwCSXM1JEConfig, parameters);
                for (int i = 0; i < dv.Count; i++)
                {
                    Formula1 = ComFunction.ToDecimalNew(dv[i]["fl"], 0) * ComFunction.ToDecimalNew(dv[i]["Quantity"], 0);
                    Formula2 = ComFunction.ToDecimalNew(dv[i]["je"], 0);
                    if (IsPriceError(Formula1, Formula2))
                    {
                        // Here the Quantity column receives the rate fl and the UnitPrice column
                        // receives the raw base js rather than the divided value.
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName,
                        dv[i]["DanWeiGCName"].ToString(), dv[i]["DanWeiGCNo"].ToString(), "基数×费率＝金额",
                      "措施项目一错误：项目为：" + dv[i]["mc"].ToString(),
                      dv[i]["mc"].ToString(),
                      Formula2, Formula1, "1", "2", Formula1 - Formula2, dv[i]["mc"].ToString(), "", ComFunction.ToDecimalNew(dv[i]["fl"], 0), ComFunction.ToDecimalNew(dv[i]["js"], 0), 0, 0, 0, 0, 0);
                    }
                }
            }
            #endregion
            #region 措施项目二合计
            if (QingBiaoCfgTD.JscwCSXM2HJ == true)
            {
                StringBuilder sb = new StringBuilder();
                #region sql
                // Measure item rows are checked the same way as list rows, unit price times
                // quantity against the stored total, as ErrorType 3.
                sb.Append(@" select DanWeiGCName, DanWeiGCNo,ZongHeUnitPrice_OK as ZongHeUnitPrice ,Quantity_OK as Quantity,(ZongHeUnitPrice_OK * Quantity_OK)as UnitPriceMultQuantity,
                         ZongHeTotalPrice_OK as ZongHeTotalPrice,MeasureItemName,ordernum,Unit  from PingBiao_TB_MeasureItem
                         where  ");
                #endregion sql
                dv = ExecuteDataView(sb.ToString(), "", parameters);
                for (int i = 0; i < dv.Count; i++)
                {
                    Formula1 = ComFunction.ToDecimalNew(dv[i]["UnitPriceMultQuantity"], 0);
                    Formula2 = ComFunction.ToDecimalNew(dv[i]["ZongHeTotalPrice"], 0);
                    if (IsPriceError(Formula1, Formula2))
                    {

                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName,
                    dv[i]["DanWeiGCName"].ToString(), dv[i]["DanWeiGCNo"].ToString(), "综合单价×数量＝总价",
                    "措施项目二错误：名称为：" + dv[i]["MeasureItemName"].ToString(),
                    dv[i]["MeasureItemName"].ToString(),
                    Formula2, Formula1, "1", "3", Formula1 - Formula2, dv[i]["MeasureItemName"].ToString(), dv[i]["Unit"].ToString(), ComFunction.ToDecimalNew(dv[i]["Quantity"], 0), ComFunction.ToDecimalNew(dv[i]["ZongHeUnitPrice"], 0), 0, 0, 0, 0, 0);
                    }
                }
            }
            #endregion
            #region 计日工费用合计

            if (QingBiaoCfgTD.JscwJRGXMHJ == true)
            {
                StringBuilder sb = new StringBuilder();
                #region sql
                // Each daywork row's zhdj × zdsl is compared with zhhj and flagged as ErrorType
                // 18, with the unit taken from dw.
                sb.Append(@"select DanWeiGCName, DanWeiGCNo,zhdj_OK as zhdj,zdsl_OK as zdsl,(zhdj_OK*zdsl_OK) as UnitPriceMultQuantity,zhhj_OK as zhhj,mc,xh,dw from PingBiao_TB_JiRiGMX 
                         where  ");
                #endregion sql
                dv = ExecuteDataView(sb.ToString(), "", parameters);
                for (int i = 0; i < dv.Count; i++)
                {
                    Formula1 = ComFunction.ToDecimalNew(dv[i]["UnitPriceMultQuantity"], 0);
                    Formula2 = ComFunction.ToDecimalNew(dv[i]["zhhj"], 0);
                    if (IsPriceError(Formula1, Formula2))
                    {
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName,
                    dv[i]["DanWeiGCName"].ToString(), dv[i]["DanWeiGCNo"].ToString(), "综合单价×数量＝总价",
                    "计日工错误：名称为：" + dv[i]["mc"].ToString(),
                     dv[i]["mc"].ToString(),
                    Formula2, Formula1, "1", "18", Formula1 - Formula2, dv[i]["mc"].ToString(), dv[i]["dw"].ToString(), ComFunction.ToDecimalNew(dv[i]["zdsl"], 0), ComFunction.ToDecimalNew(dv[i]["zhdj"], 0), 0, 0, 0, 0, 0);

                    }
                }
            }
            #endregion
            #region 总包自购材料合计

            if (QingBiaoCfgTD.JscwZGJCLHJ == true)
            {
                StringBuilder sb = new StringBuilder();
                #region sql
                // Each self-purchased material row's Dj_OK × sl_OK is compared with hj_OK and
                // flagged as ErrorType 19.
                sb.Append(@"select DanWeiGCName, DanWeiGCNo,xh,Dj_OK as dj ,sl_OK as sl,(Dj_OK*sl_OK) as UnitPriceMultQuantity,hj_OK as hj,mc,dw from PingBiao_TB_CaiLiaoZGMX 
                       where  ");
                #endregion sql
                dv = ExecuteDataView(sb.ToString(), "", parameters);
                for (int i = 0; i < dv.Count; i++)
                {
                    Formula1 = ComFunction.ToDecimalNew(dv[i]["UnitPriceMultQuantity"], 0);
                    Formula2 = ComFunction.ToDecimalNew(dv[i]["hj"], 0);
                    if (IsPriceError(Formula1, Formula2))
                    {
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName,
                    dv[i]["DanWeiGCName"].ToString(), dv[i]["DanWeiGCNo"].ToString(), "综合单价×数量＝总价",
                    "暂估材料错误：名称为：" + dv[i]["mc"].ToString(),
                       dv[i]["mc"].ToString(),
                    Formula2, Formula1, "1", "19", Formula1 - Formula2, dv[i]["mc"].ToString(), dv[i]["dw"].ToString(), ComFunction.ToDecimalNew(dv[i]["sl"], 0), ComFunction.ToDecimalNew(dv[i]["dj"], 0), 0, 0, 0, 0, 0);
                    }
                }
            }
            #endregion
            #region 甲供材料费用合计

            if (QingBiaoCfgTD.JscwJGCLHJ == true)
            {
                StringBuilder sb = new StringBuilder();
                #region sql
                // Each owner-supplied material row's dj_OK × sl_OK is compared with hj_OK and
                // flagged as ErrorType 20.
                sb.Append(@"select DanWeiGCName, DanWeiGCNo,xh, dj_OK as dj,sl as sl,(dj_OK*sl_OK) as UnitPriceMultQuantity,hj_OK as  hj,mc,dw from PingBiao_TB_FbrgyclMx 
                     where  ");
                #endregion sql
                dv = ExecuteDataView(sb.ToString(), "", parameters);
                for (int i = 0; i < dv.Count; i++)
                {
                    Formula1 = ComFunction.ToDecimalNew(dv[i]["UnitPriceMultQuantity"], 0);
                    Formula2 = ComFunction.ToDecimalNew(dv[i]["hj"], 0);
                    if (IsPriceError(Formula1, Formula2))
                    {
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName,
                    dv[i]["DanWeiGCName"].ToString(), dv[i]["DanWeiGCNo"].ToString(), "综合单价×数量＝总价",
                    "甲供材料错误：名称为：" + dv[i]["mc"].ToString(),
                    dv[i]["mc"].ToString(),
                    Formula2, Formula1, "1", "20", Formula1 - Formula2, dv[i]["mc"].ToString(), dv[i]["dw"].ToString(), ComFunction.ToDecimalNew(dv[i]["sl"], 0), ComFunction.ToDecimalNew(dv[i]["dj"], 0), 0, 0, 0, 0, 0);

                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// 各项费用分项数量之间满足公式   基数*费率=金额， 综合单价 = 人工费+材料费+机械费+管理费+利润
        ///                               综合单价 * 工程数量=综合 合价
        /// </summary>
        protected virtual void MathCheck4(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            decimal Formula1 = 0;
            decimal Formula2 = 0;
            DataView dv = new DataView();

            List<pars> parameters = new List<pars>();
            parameters.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            parameters.Add(new pars() { name = "DanWeiGuid", value = DanWeiGuid });

            #region 清单综合单价
            if (QingBiaoCfgTD.JscwQDZHDJ == true)
            {
                StringBuilder sb = new StringBuilder();
                #region sql
                // The five component prices are added in the query and compared with
                // ZongHeUnitPrice_OK for each list row; for example, 10+20+5+3+2 = 40. Under SQL
                // arithmetic, a NULL in any component makes the whole sum NULL.
                sb.Append(@" select DanWeiGCName,DanWeiGCNo,(LaborUnitPrice_OK+MaterialUnitPrice_OK+MachineUnitPrice_OK+OverheadUnitPrice_OK+Profit_OK) as SumPrice,ZongHeUnitPrice_OK as ZongHeUnitPrice,
                        QingDanNo,QingDanName,Unit,LaborUnitPrice_OK as LaborUnitPrice ,MaterialUnitPrice_OK as MaterialUnitPrice,
                        MachineUnitPrice_OK as MachineUnitPrice,OverheadUnitPrice_OK as OverheadUnitPrice,Profit_OK as Profit,Quantity_OK as Quantity from PingBiao_TB_QingDanItem                
                        where ");
                #endregion sql
                dv = ExecuteDataView(sb.ToString(),"",parameters);
                for (int i = 0; i < dv.Count; i++)
                {
                    Formula1 = ComFunction.ToDecimalNew(dv[i]["SumPrice"], 0);
                    Formula2 = ComFunction.ToDecimalNew(dv[i]["ZongHeUnitPrice"], 0);
                    if (IsPriceError(Formula1, Formula2))
                    {
                        // Only the quantity and composite unit price are stored, and the component
                        // columns stay zero for list rows, as ErrorType 8.
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName,
                    dv[i]["DanWeiGCName"].ToString(), dv[i]["DanWeiGCNo"].ToString(), "人工费+材料费+机械费+管理费+利润＝综合单价",
                    "清单错误：编码为：" + dv[i]["QingDanNo"].ToString(),
                    dv[i]["QingDanNo"].ToString(),
                    Formula2, Formula1, "1", "8", Formula1 - Formula2, dv[i]["QingDanName"].ToString(), dv[i]["Unit"].ToString(), ComFunction.ToDecimalNew(dv[i]["Quantity"], 0), ComFunction.ToDecimalNew(dv[i]["ZongHeUnitPrice"], 0), 0, 0, 0, 0, 0);

                    }
                }
            }
            #endregion
            #region 措施项目一、二综合单价

            if (QingBiaoCfgTD.JscwCSXMZHDJ == true)
            {
                StringBuilder sb = new StringBuilder();
                #region sql
                // This applies the same component sum to measure items, but the compared
                // ZongHeUnitPrice and the stored component values are read from the columns
                // without the _OK suffix.
                sb.Append(@" select DanWeiGCName,DanWeiGCNo,(LaborUnitPrice_OK+MaterialUnitPrice_OK+MachineUnitPrice_OK+OverheadUnitPrice_OK+Profit_OK) as SumPrice,
                                    ZongHeUnitPrice,MeasureItemName,Unit,LaborUnitPrice,MaterialUnitPrice,
                                    MachineUnitPrice,OverheadUnitPrice,Quantity,Profit from PingBiao_TB_MeasureItem                
                        where ");
                #endregion sql
                dv = ExecuteDataView(sb.ToString(),"",parameters);
                for (int i = 0; i < dv.Count; i++)
                {
                    Formula1 = ComFunction.ToDecimalNew(dv[i]["SumPrice"], 0);
                    Formula2 = ComFunction.ToDecimalNew(dv[i]["ZongHeUnitPrice"], 0);
                    if (IsPriceError(Formula1, Formula2))
                    {
                        // Unlike the list check, all five component prices are copied into the
                        // error row so that its breakdown is kept, as ErrorType 9.
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName,
                    dv[i]["DanWeiGCName"].ToString(), dv[i]["DanWeiGCNo"].ToString(), "人工费+材料费+机械费+管理费+利润＝综合单价",
                    "措施项目错误：名称为：" + dv[i]["MeasureItemName"].ToString(),
                    dv[i]["MeasureItemName"].ToString(),
                    Formula2, Formula1, "1", "9", Formula1 - Formula2, dv[i]["MeasureItemName"].ToString(), dv[i]["Unit"].ToString(), ComFunction.ToDecimalNew(dv[i]["Quantity"], 0), ComFunction.ToDecimalNew(dv[i]["ZongHeUnitPrice"], 0), ComFunction.ToDecimalNew(dv[i]["LaborUnitPrice"], 0), ComFunction.ToDecimalNew(dv[i]["MaterialUnitPrice"], 0), ComFunction.ToDecimalNew(dv[i]["MachineUnitPrice"], 0), ComFunction.ToDecimalNew(dv[i]["OverheadUnitPrice"], 0), ComFunction.ToDecimalNew(dv[i]["Profit"], 0));
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// 各项费用总价之间满足公式    ∑单位工程造价＝工程总造价
        /// </summary>
        protected virtual void MathCheck5(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            List<pars> parameters = new List<pars>();
            parameters.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            parameters.Add(new pars() { name = "DanWeiGuid", value = DanWeiGuid });
            #region 工程总造价
            if (QingBiaoCfgTD.JscwGCZZJ == true)
            {
                decimal SumPrice = 0;
                decimal TotalPrice = 0;
                DataView dv = new DataView();

                // Fee amounts selected by the JscwGCZZJConfig text are summed over the whole unit
                // rather than per sub-project, so this check produces at most one comparison per
                // unit.
                SumPrice = ComFunction.ToDecimalNew(ExecuteToString(" select sum(Je_OK) as sumPrice from PingBiao_TB_FywjMx  where ", JscwGCZZJConfig, parameters), 0);
                // Only rows with OrderNum other than 0 are read from the bid price detail, and
                // their sum is compared with the summed fee amounts.
                TotalPrice = ComFunction.ToDecimalNew(ExecuteToString(" select sum(TouBiaoTotal) as TotalPrice from PingBiao_TouBiao_DetailBaoJia  where ", " and OrderNum <> 0", parameters), 0);
                if (IsPriceError(SumPrice, TotalPrice))
                {
                    // Skips the insert if MethErrorItem already holds an ErrorType 10 row for this
                    // unit. Because the table is cleared per unit, this allows at most one such
                    // row per save.
                    if (GetFilterDv(MethErrorItem.DefaultView, s => object.Equals(s["DanWeiGuid"], DanWeiGuid) && object.Equals(s["ErrorType"], "10")).Count == 0)
                    {
                        // The sub-project name is the fixed text 单项工程 and the number is empty,
                        // because the comparison spans the whole unit.
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, "单项工程", "", "单位工程总价之和=工程总造价",
                        "单项工程总价", "单项工程费汇总表",
                        TotalPrice, SumPrice, "1", "10",
                        SumPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                    }
                }
            }
            #endregion
        }
        /// <summary>
        /// 预算书数据比对
        /// </summary>
        private void MathCheckTBInfo(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            List<pars> parameters = new List<pars>();
            parameters.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            parameters.Add(new pars() { name = "DanWeiGuid", value = DanWeiGuid });
            #region 投标函费用总价
            if (QingBiaoCfgTD.QingDanBJYZ == true)
            {
                decimal SumPrice = 0;
                decimal TotalPrice = 0;
                DataView dv = new DataView();

                // The opening-record bid total for the unit is compared with the value stored
                // under the 投标总价 bookmark in PingBiao_TBInfoMx.
                SumPrice = ComFunction.ToDecimalNew(ExecuteToString(" select TouBiaoTotal from pingbiao_kaibiaotoubiao  where ", "", parameters), 0);
                string tbbj = ExecuteToString(" select Markvalue from PingBiao_TBInfoMx  where ", " and BookMarkName='投标总价'", parameters);
                // Without a bookmark value the method returns before comparing, so a missing
                // bookmark never produces an error row.
                if (string.IsNullOrEmpty(tbbj))
                {
                    return;
                }
                TotalPrice = ComFunction.ToDecimalNew(ExecuteToString(" select Markvalue from PingBiao_TBInfoMx  where ", " and BookMarkName='投标总价'", parameters), 0);
                if (IsPriceError(SumPrice, TotalPrice))
                {
                    // As in MathCheck5, at most one ErrorType 26 row is kept for this unit in the
                    // current buffer.
                    if (GetFilterDv(MethErrorItem.DefaultView, s => object.Equals(s["DanWeiGuid"], DanWeiGuid) && object.Equals(s["ErrorType"], "26")).Count == 0)
                    {
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, "单项工程", "", "工程量清单报价=投标函报价",
                        "工程量清单报价不等于投标函报价", "工程量清单报价不等于投标函报价",
                        TotalPrice, SumPrice, "1", "26",
                        SumPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                    }
                }
            }
            #endregion
        }

        #region 公用函数

        /// <summary>
        /// 两个值的比较是否出现错误值
        /// </summary>
        protected virtual bool IsPriceError(decimal SumTotalPrice, decimal TotalPrice)
        {
            bool isError = false;
            // MathCheckMothed equal to ChaE selects an absolute tolerance. With MathCheckData 1,
            // 100.5 against 99 differs by 1.5 and is an error, while 99.8 is not. Any other value,
            // including null, selects the ratio branch.
            if (QingBiaoCfgTD.MathCheckMothed == "ChaE")
            {
                if (System.Math.Abs(SumTotalPrice - TotalPrice) > QingBiaoCfgTD.MathCheckData)
                {
                    isError = true;
                }
            }
            else//比率
            {
                // Ratio mode divides by TotalPrice, so a zero total is never reported. For
                // example, 101.5 against 100 with MathCheckData 0.01 gives 0.015 and is an error,
                // while a ratio exactly equal to the threshold is not, since the test is strict.
                if (TotalPrice != 0)

                    if (System.Math.Abs((SumTotalPrice - TotalPrice) / TotalPrice) > QingBiaoCfgTD.MathCheckData)
                    {
                        isError = true;
                    }
            }
            return isError;
        }

        /// <summary>
        /// 获取dataView 中某个字段的值
        /// </summary>
        protected string GetDvValue(DataView dv, string RowFilter, string Field)
        {
            // Leaves RowFilter set on the caller's view after returning, so later reads of that
            // view stay filtered. It returns an empty string when no row matches and the first
            // matching row's value otherwise.
            dv.RowFilter = RowFilter;
            if (dv.Count == 0)
                return "";
            else
                return dv[0][Field].ToString();
        }
        /// <summary>
        /// 转成成数字
        /// </summary>
        protected decimal ToDecimal(object str, decimal defaultValue)
        {
            // Null, empty text and text that decimal.TryParse rejects under the current culture
            // all give defaultValue. For example, "12.5" gives 12.5 and "abc" gives defaultValue.
            if (str == null)
                return defaultValue;
            else if (str.ToString() == "")
                return defaultValue;
            else
            {
                decimal value = 0;
                if (!decimal.TryParse(str.ToString(), out value))
                    value = defaultValue;
                return value;
            }
        }

        protected object GetDataViewValue(DataView dv, string RowFilter, string Field)
        {
            // Saves and restores the view's RowFilter so the caller's filter survives. It returns
            // null when no row matches, or else the raw cell, which may be DBNull.
            string oldrow = dv.RowFilter;
            dv.RowFilter = RowFilter;
            object value = null;
            if (dv.Count > 0)
                value = dv[0][Field];
            dv.RowFilter = oldrow;
            return value;
        }

        /// <summary>
        /// 往Error表添加存的插入方法
        /// </summary>
        public void InsertError_MathError(ref DataTable dtError, string BiaoDuanGuid, string DanWeiGuid, string DanWeiName
            , string DanWeiGCName, string DanWeiGCNO, string Formula, string TSXX, string ErrorDW, decimal TotalPrice
            , decimal CalTotalPrice, string ISTiaoZheng, string ErrorType, decimal TiaoZhengPrice, string Name, string Unit
            , decimal Quantity, decimal UnitPrice, decimal LaborUnitPrice, decimal MaterialUnitPrice, decimal MachineUnitPrice
            , decimal OverheadUnitPrice, decimal Profit)
        {
            // A new GUID is made for every row, so no two error rows share a RowGuid. The values
            // are positional and follow the fieldList order exactly, twenty-three in all.
            object[] obj = {  System.Guid.NewGuid().ToString(),BiaoDuanGuid,DanWeiGuid,DanWeiName,
                                              
            DanWeiGCName, DanWeiGCNO, Formula, TSXX, ErrorDW,TotalPrice
            , CalTotalPrice, ISTiaoZheng, ErrorType, TiaoZhengPrice, Name, Unit
            , Quantity, UnitPrice, LaborUnitPrice, MaterialUnitPrice, MachineUnitPrice
            , OverheadUnitPrice, Profit };
            // DataRowCollection.Add assigns array items to columns by index, so the table's column
            // order must match this array.
            dtError.Rows.Add(obj);
        }

        #endregion 公用函数

        /// <summary>
        /// 删除表数据
        /// </summary>
        public void DeleteMathErrorsItems()
        {
            // Deletes every stored error row for the inherited BiaoDuanGuid member across all
            // units, since only that one parameter is passed.
            List<pars> parameters = new List<pars>();
            parameters.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            ExecuteNonQuery("delete from PingBiao_Eval_MathErrors where ", "", parameters);
        }
        /// <summary>
        /// 删除表数据
        /// </summary>
        public override void QingBiao_Reset()
        {
            // Runs the same delete as DeleteMathErrorsItems, removing every math-error row of the
            // section held in the inherited BiaoDuanGuid member.
            List<pars> parameters = new List<pars>();
            parameters.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            ExecuteNonQuery("delete from PingBiao_Eval_MathErrors where", "", parameters);
        }

        #endregion   核查判断
    }
}
