/*
 * Checks a bidder's priced bill data for arithmetic mismatches and turns each mismatch into a row
 * for PingBiao_Eval_MathErrors. For one unit project, the protected five-argument CheckItem gets a
 * buffer table from BeginInsert. It then runs MathCheck1 to MathCheck5 and MathCheckTBInfo in that
 * order, and writes the buffer with one bulk copy in batches of 500. Each check compares a
 * computed figure with a reported one through IsPriceError and, when they differ too much, appends
 * a row through InsertError_MathError. Every check has its own QingBiaoCfgTL switch, and the
 * tolerance mode and limit come from the same configuration. The two bidder-wide checks run once
 * per bidder per instance, guarded by GUID collections that live as long as the object.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SqlClient;
namespace Alvorio.PingBiao.QingBiao.Eco_TL
{
    /// <summary>
    /// An instance can serve many unit projects in turn. MethErrorItem is replaced at the start of
    /// each one, while ischecked and ischeckedTBInfo keep growing, so the checks in MathCheck5 and
    /// MathCheckTBInfo run at most once per DanWeiGuid for the life of the object.
    /// </summary>
    public class DB_PingBiao_Eval_MathErrors : QingBiaoBase
    {
        #region 私有变量
        /// <summary>
        /// 表名
        /// </summary>
        protected string tableName = "";
        /// <summary>
        /// 字段列表
        /// </summary>
        protected string fieldList = "";
        /// <summary>
        /// 记录投标人的符合对象
        /// </summary>
        protected DataTable MethErrorItem = null;
        /// <summary>
        /// DanWeiGuid values already handled by MathCheck5. A GUID is added before the totals are
        /// compared, so a bidder whose totals match is also skipped on its later unit projects. It
        /// is protected, so an override of MathCheck5 can use the same guard.
        /// </summary>
        protected Collection<string> ischecked = new Collection<string>();
        /// <summary>
        /// Same once-per-bidder guard for MathCheckTBInfo, private like that method. Neither
        /// DeleteMathErrorsItems nor QingBiao_Reset clears it or ischecked.
        /// </summary>
        private Collection<string> ischeckedTBInfo = new Collection<string>();
        #endregion
        /// <summary>
        /// 初始化相关数据
        /// </summary>
        public DB_PingBiao_Eval_MathErrors()
        {
            //与数据库相关
            this.tableName = "PingBiao_Eval_MathErrors";
            // These 23 column names are in the same order as the object array built in
            // InsertError_MathError. Rows are added by position, so adding, removing or moving a
            // column means changing both lists together. The same string goes to BeginInsert and
            // to the bulk copy.
            this.fieldList = "RowGuid,BiaoDuanGuid,DanWeiGuid,DanWeiName,DanWeiGCName,DanWeiGCNO,Formula,TSXX,ErrorDW,TotalPrice,CalTotalPrice,ISTiaoZheng,ErrorType,TiaoZhengPrice,Name,Unit,Quantity,UnitPrice,LaborUnitPrice,MaterialUnitPrice,MachineUnitPrice,OverheadUnitPrice,Profit";
        }
        /// <summary>
        /// Adds nothing to the base implementation; the checks of this class sit in the protected
        /// five-argument overload.
        /// </summary>
        public override void CheckItem(string BiaoDuanGuid)
        {
            base.CheckItem(BiaoDuanGuid);
        }
        /// <summary>
        /// Likewise a plain pass-through to the base for a single bidder.
        /// </summary>
        public override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            base.CheckItem(BiaoDuanGuid, DanWeiGuid, DanWeiName);
        }
        /// <summary>
        /// 检查项目
        /// </summary>
        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            //开始插入
            MethErrorItem = base.BeginInsert(tableName, fieldList);
            //一各项费用分项之和=各项费用总价；
            MathCheck1(BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCNo, DanWeiGCName);
            //二各项费用单价复核
            MathCheck2(BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCNo, DanWeiGCName);
            //三 数量X单价＝合价
            MathCheck3(BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCNo, DanWeiGCName);
            //四  人工费单价+材料费单价+机械费单价+管理费单价+利润＝综合单价
            MathCheck4(BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCNo, DanWeiGCName);
            //五 单位工程总价之和=工程总造价
            MathCheck5(BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCNo, DanWeiGCName);
            //六 工程量清单报价=投标函报价
            MathCheckTBInfo(BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCNo, DanWeiGCName);

            //批量插入
            ExecDBSaveTable_SqlBulkCopy(MethErrorItem, tableName, 500, fieldList);
        }
        /// <summary>
        /// 一各项费用分项之和=各项费用总价
        /// </summary>
        protected virtual void MathCheck1(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            // Every enabled block below assigns both totals before comparing them, so no value
            // from one check carries into the next.
            decimal SumTotalPrice = 0;
            decimal TotalPrice = 0;
            // The same three values scope every query in this method: bid section, bidder and unit
            // project number.
            List<pars> listpars = new List<pars>();
            listpars.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            listpars.Add(new pars { name = "DanWeiGuid", value = DanWeiGuid });
            listpars.Add(new pars { name = "DanWeiGCNo", value = DanWeiGCNo });
            //设计文件费用分项汇总
            DataView dv = base.ExecuteDataView("select fyxlb,sum(je_OK) as totalPrice,sum(zgj_OK) as zjg from PingBiao_TB_FywjMx  where ", " group by fyxlb", listpars);
            //1 各项费用分项之和=各项费用总价；分部分项工程量清单计价表
            if (QingBiaoCfgTL.JscwXMQDHJError)
            {
                // Sub-item bill: the sum of the line totals in PingBiao_TB_QingDanItem is the
                // computed side. The reported side is taken from the fee-file view dv.
                SumTotalPrice = ComFunction.ToDecimalNew(base.ExecuteToString(" select sum(ZongHeTotalPrice_OK) as sumPrice from PingBiao_TB_QingDanItem  where  ", "", listpars), 0);
                // dv has one row per fee category fyxlb, with summed amounts as totalPrice and
                // summed provisional prices as zjg. GetDataViewValue narrows it with a configured
                // row filter and returns null when no category matches, with 0 passed to
                // ToDecimalNew as the fallback.
                TotalPrice = ComFunction.ToDecimalNew(GetDataViewValue(dv, JscwXMQDHJErrorConfig, "totalPrice"), 0);
                // The computed sum goes first and the reported total second; in ratio mode the
                // reported total is the denominator.
                if (IsPriceError(SumTotalPrice, TotalPrice))
                {
                    // The row stores the reported total as TotalPrice, the computed sum as
                    // CalTotalPrice, and computed minus reported as TiaoZhengPrice. For example, a
                    // sum of 10500 against a reported 10000 stores 500. "4" is this check's
                    // ErrorType.
                    InsertError_MathError(ref MethErrorItem, BiaoDuanGuid,
                        DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价",
                         "专业为：" + DanWeiGCName + "的清单费用总价", "分部分项工程量清单计价表", TotalPrice, SumTotalPrice, "1",
                        "4", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                }
            }
            //2 各项费用分项之和=各项费用总价；措施项目清单计价表
            if (QingBiaoCfgTL.JscwCSXMQDJJHJError)
            {
                // The measures total is split over two tables. Rate-based items come from
                // PingBiao_TB_Csxm1Mx, filtered by a configured suffix.
                decimal SumTotalPriceCS1 = ComFunction.ToDecimalNew(base.ExecuteToString("select sum(je_OK) as SumTotalPriceCS1 from PingBiao_TB_Csxm1Mx where ", JscwCSXMQDJJHJErrorConfig1, listpars), 0);
                // Priced measure items count only when quantity_ok is present and above zero;
                // other rows are left out of this sum.
                decimal SumTotalPriceCS2 = ComFunction.ToDecimalNew(base.ExecuteToString("select sum(ZongHeTotalPrice_OK) as SumTotalPriceCS2 from PingBiao_TB_MeasureItem where ", "  and quantity_ok is not null and quantity_ok>0", listpars), 0);
                // For example, 3000 from rate-based items and 7000 from priced items give 10000,
                // compared with the measures fee-category row.
                SumTotalPrice = SumTotalPriceCS1 + SumTotalPriceCS2;
                // The second measures filter picks the fee-category row; MathCheck1's last block
                // reuses this filter for the provisional price.
                TotalPrice = ComFunction.ToDecimalNew(GetDataViewValue(dv, JscwCSXMQDJJHJErrorConfig2, "totalPrice"), 0);
                if (IsPriceError(SumTotalPrice, TotalPrice))
                {
                    // ErrorType "5" is also written by the other-items check below; the TSXX and
                    // ErrorDW texts tell the two apart.
                    InsertError_MathError(ref MethErrorItem,
                        BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价",
                        "专业为：" + DanWeiGCName + "的措施项目清单费用总价", "措施项目清单计价表", TotalPrice, SumTotalPrice, "1", "5", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                }
            }
            //3 各项费用分项之和=各项费用总价；其他项目清单计价表
            if (QingBiaoCfgTL.JscwQTXMHJError)
            {
                // Other items: the summed TotalPrice_OK of the rows chosen by the first configured
                // suffix against the fee-category row chosen by the second.
                SumTotalPrice = ComFunction.ToDecimalNew(base.ExecuteToString("select sum(TotalPrice_OK) as SumTotalPrice from PingBiao_TB_OtherItem  where ", JscwQTXMHJErrorConfig1, listpars), 0);
                TotalPrice = ComFunction.ToDecimalNew(GetDataViewValue(dv, JscwQTXMHJErrorConfig2, "totalPrice"), 0);
                if (IsPriceError(SumTotalPrice, TotalPrice))
                {
                    InsertError_MathError(ref MethErrorItem,
                        BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价",
                        "专业为：" + DanWeiGCName + "的其他项目费用总价", "其他项目清单计价表", TotalPrice, SumTotalPrice, "1", "5", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                }
            }
            //4 各项费用分项之和=各项费用总价；11计日工表计日工项目人工小计
            if (QingBiaoCfgTL.JscwJRGRGError)
            {
                // Day-work labour subtotal: summed detail totals from PingBiao_TB_JiRiGmx against
                // summed header amounts from PingBiao_TB_JiRiGBT. The labour, material and machine
                // checks run the same two queries and differ only in their configured suffixes and
                // in ErrorType codes 11, 12 and 13.
                SumTotalPrice = ComFunction.ToDecimalNew(base.ExecuteToString("select sum(zhhj_OK) as SumTotalPrice from PingBiao_TB_JiRiGmx   where ", JscwJRGRGErrorConfig1, listpars), 0);
                TotalPrice = ComFunction.ToDecimalNew(base.ExecuteToString("select sum(je_OK) as totalPrice from PingBiao_TB_JiRiGBT   where ", JscwJRGRGErrorConfig2, listpars), 0);
                if (IsPriceError(SumTotalPrice, TotalPrice))
                {
                    InsertError_MathError(ref MethErrorItem,
                        BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价",
                        "专业为：" + DanWeiGCName + "的计日工项目人工小计", "计日工项目人工小计", TotalPrice, SumTotalPrice, "1", "11", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                }
            }
            //5 各项费用分项之和=各项费用总价；12计日工表计日工项目材料小计
            if (QingBiaoCfgTL.JscwJRGCLError)
            {
                // Material subtotal. Same queries as the labour check, with the material suffixes.
                SumTotalPrice = ComFunction.ToDecimalNew(base.ExecuteToString("select sum(zhhj_OK) as SumTotalPrice from PingBiao_TB_JiRiGmx   where ", JscwJRGCLErrorConfig1, listpars), 0);
                TotalPrice = ComFunction.ToDecimalNew(base.ExecuteToString("select sum(je_OK) as totalPrice from PingBiao_TB_JiRiGBT   where ", JscwJRGCLErrorConfig2, listpars), 0);
                if (IsPriceError(SumTotalPrice, TotalPrice))
                {
                    InsertError_MathError(ref MethErrorItem,
                        BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价",
                        "专业为：" + DanWeiGCName + "的计日工项目材料小计", "计日工项目材料小计", TotalPrice, SumTotalPrice, "1", "12", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                }
            }
            //6 各项费用分项之和=各项费用总价；13计日工表计日工项目机械小计
            if (QingBiaoCfgTL.JscwJRGJXError)
            {
                // Machine subtotal. Same queries again, with the machine suffixes.
                SumTotalPrice = ComFunction.ToDecimalNew(base.ExecuteToString("select sum(zhhj_OK) as SumTotalPrice from PingBiao_TB_JiRiGmx   where ", JscwJRGJXErrorConfig1, listpars), 0);
                TotalPrice = ComFunction.ToDecimalNew(base.ExecuteToString("select sum(je_OK) as totalPrice from PingBiao_TB_JiRiGBT   where ", JscwJRGJXErrorConfig2, listpars), 0);
                if (IsPriceError(SumTotalPrice, TotalPrice))
                {
                    InsertError_MathError(ref MethErrorItem,
                        BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价",
                        "专业为：" + DanWeiGCName + "的计日工项目机械小计", "计日工项目机械小计", TotalPrice, SumTotalPrice, "1", "13", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                }
            }
            //7 各项费用分项之和=各项费用总价；14计日工表计日工项目费用总价
            if (QingBiaoCfgTL.JscwJRGXMFYZJError)
            {
                // Day-work grand total: all header amounts summed, against TotalPrice_OK of the
                // other-items row chosen by the suffix. That value is read without sum().
                SumTotalPrice = ComFunction.ToDecimalNew(base.ExecuteToString(" select sum(je_OK) as SumTotalPrice from PingBiao_TB_JiRiGBT   where ", JscwJRGXMFYZJErrorConfig1, listpars), 0);
                TotalPrice = ComFunction.ToDecimalNew(base.ExecuteToString(" select TotalPrice_OK as totalPrice from PingBiao_TB_OtherItem    where ", JscwJRGXMFYZJErrorConfig2, listpars), 0);
                if (IsPriceError(SumTotalPrice, TotalPrice))
                {
                    InsertError_MathError(ref MethErrorItem,
                        BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价",
                        "专业为：" + DanWeiGCName + "的计日工项目费用总价", "计日工项目清单计价表", TotalPrice, SumTotalPrice, "1", "14", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                }
            }
            //8 各项费用分项之和=各项费用总价；15 总承包服务费项目清单计价表
            if (QingBiaoCfgTL.JscwZCBFUFXMQDJJBError)
            {
                // General contractor service fee: all detail amounts for the unit project, with no
                // extra suffix, against the other-items row picked by the configured suffix.
                SumTotalPrice = ComFunction.ToDecimalNew(base.ExecuteToString("select sum(je_OK) as SumTotalPrice from PingBiao_TB_ZongChengBFWFMX  where ", "", listpars), 0);
                TotalPrice = ComFunction.ToDecimalNew(base.ExecuteToString("select TotalPrice_OK as totalPrice from PingBiao_TB_OtherItem where ", JscwZCBFUFXMQDJJBErrorConfig, listpars), 0);
                if (IsPriceError(SumTotalPrice, TotalPrice))
                {
                    InsertError_MathError(ref MethErrorItem,
                        BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价",
                            "专业为：" + DanWeiGCName + "的总承包服务费项目费用总价", "总承包服务费项目清单计价表", TotalPrice, SumTotalPrice, "1", "15", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                }
            }
            //9 各项费用分项之和=各项费用总价：16
            if (QingBiaoCfgTL.JscwQdzgjError)
            {
                // Provisional prices in the sub-item bill: summed zgj_OK against the zjg column of
                // the same fee-category row the first check read totalPrice from.
                SumTotalPrice = ComFunction.ToDecimalNew(base.ExecuteToString(" select sum(zgj_OK) as SumTotalPrice from PingBiao_TB_QingDanItem   where ", "", listpars), 0);
                TotalPrice = ComFunction.ToDecimalNew(GetDataViewValue(dv, JscwXMQDHJErrorConfig, "zjg"), 0);
                if (IsPriceError(SumTotalPrice, TotalPrice))
                {
                    InsertError_MathError(ref MethErrorItem,
                        BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价",
                            "专业为：" + DanWeiGCName + "的清单暂估价合计", "清单暂估价合计", TotalPrice, SumTotalPrice, "1",
                        "16", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                }
            }
            //10 各项费用分项之和=各项费用总价：16
            if (QingBiaoCfgTL.JscwCszgjError)
            {
                // Provisional prices in measures, against zjg of the measures fee-category row.
                // ErrorType "16" is shared with the previous block and told apart by the message
                // text.
                SumTotalPrice = ComFunction.ToDecimalNew(base.ExecuteToString(" select sum(zgj_OK) as SumTotalPrice from PingBiao_TB_MeasureItem   where ", "", listpars), 0);
                TotalPrice = ComFunction.ToDecimalNew(GetDataViewValue(dv, JscwCSXMQDJJHJErrorConfig2, "zjg"), 0);
                if (IsPriceError(SumTotalPrice, TotalPrice))
                {
                    InsertError_MathError(ref MethErrorItem,
                        BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价",
                            "专业为：" + DanWeiGCName + "的措施暂估价合计", "措施暂估价合计", TotalPrice, SumTotalPrice, "1",
                        "16", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                }
            }
        }
        /// <summary>
        /// 二各项费用单价复核
        /// </summary>
        protected virtual void MathCheck2(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            // DanWeiGCNo is passed here, so both sums cover only the current unit project of the bidder.
            List<pars> listpars = new List<pars>();
            listpars.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            listpars.Add(new pars { name = "DanWeiGuid", value = DanWeiGuid });
            listpars.Add(new pars { name = "DanWeiGCNo", value = DanWeiGCNo });
            //单位工程违反各项费用总计
            if (QingBiaoCfgTL.JscwDwgczj)
            {
                // Both sums read PingBiao_TB_FywjMx. The two configured suffixes select the two
                // row sets being compared, and the second sum is the reference for IsPriceError.
                decimal SumTotalPrice = 0;
                decimal TotalPrice = 0;
                SumTotalPrice = ComFunction.ToDecimalNew(base.ExecuteToString(" select sum(je_OK) as SumTotalPrice  from PingBiao_TB_FywjMx   where ", JscwDwgczjConfig1, listpars), 0);
                TotalPrice = ComFunction.ToDecimalNew(base.ExecuteToString(" select sum(je_OK) as totalPrice from PingBiao_TB_FywjMx    where ", JscwDwgczjConfig2, listpars), 0);
                if (IsPriceError(SumTotalPrice, TotalPrice))
                {
                    // ErrorType "7", recorded against the unit project summary table.
                    InsertError_MathError(ref MethErrorItem, BiaoDuanGuid,
                        DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "单位工程各项费用之和=总价",
                            "专业为：" + DanWeiGCName + "的单位工程项目总价", "单位工程费汇总表", TotalPrice, SumTotalPrice, "1", "7", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                }
            }
        }

        /// <summary>
        /// 三 数量X单价＝合价
        /// </summary>
        protected virtual void MathCheck3(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            // Each enabled block below replaces dv with its own query result, so nothing from one
            // block is seen by the next.
            DataView dv = new DataView();
            decimal SumTotalPrice = 0;
            decimal TotalPrice = 0;
            // Scoped to bid section, bidder and unit project, like MathCheck1.
            List<pars> listpars = new List<pars>();
            listpars.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            listpars.Add(new pars { name = "DanWeiGuid", value = DanWeiGuid });
            listpars.Add(new pars { name = "DanWeiGCNo", value = DanWeiGCNo });

            //1 清单工程量×全费用综合单价＝合价
            if (QingBiaoCfgTL.JscwQDZJ)
            {
                StringBuilder str = new StringBuilder();
                // The product is computed in SQL for each row. Under standard SQL, a null price or
                // quantity makes UnitPriceMultQuantity null.
                str.Append(@"select ZongHeUnitPrice_OK as ZongHeUnitPrice,Quantity_OK as Quantity,(ZongHeUnitPrice_OK*Quantity_OK) as  UnitPriceMultQuantity
                , ZongHeTotalPrice_OK as ZongHeTotalPrice, QingDanNo,QingDanName,Unit from PingBiao_TB_QingDanItem 
                where ");
                dv = base.ExecuteDataView(str.ToString(), "", listpars);
                // One comparison per bill line and at most one error row for it; an empty result
                // adds nothing.
                for (int i = 0; i < dv.Count; i++)
                {
                    SumTotalPrice = ComFunction.ToDecimalNew(dv[i]["UnitPriceMultQuantity"], 0);
                    TotalPrice = ComFunction.ToDecimalNew(dv[i]["ZongHeTotalPrice"], 0);
                    if (IsPriceError(SumTotalPrice, TotalPrice))
                    {
                        // ErrorType "1". The bill code goes into both the message and ErrorDW, and
                        // the row also carries the name, unit, quantity and unit price.
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid,
                            DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "综合单价×数量＝总价",
                                   "清单错误：编码为：" + dv[i]["QingDanNo"].ToString() + "", dv[i]["QingDanNo"].ToString(), TotalPrice, SumTotalPrice, "1",
                                   "1", SumTotalPrice - TotalPrice, dv[i]["QingDanName"].ToString(), dv[i]["Unit"].ToString(), ComFunction.ToDecimalNew(dv[i]["Quantity"], 0),
                                   ComFunction.ToDecimalNew(dv[i]["ZongHeUnitPrice"], 0), 0, 0, 0, 0, 0);
                    }
                }
            }
            //2.1 措施项目费用：基数×费率＝金额
            if (QingBiaoCfgTL.JscwCSXM1JE)
            {
                StringBuilder str = new StringBuilder();
                // Dividing js_OK by 100.0 makes the rate fl_OK act as a percentage. The decimal
                // literal keeps SQL Server from integer division when js_OK is an integer column.
                str.Append(@"select fl_OK as fl,(js_OK/100.0) as Quantity,je_OK as je ,mc ,xh ,js_OK as js from PingBiao_TB_Csxm1Mx 
                         where ");
                dv = base.ExecuteDataView(str.ToString(), JscwCSXM1JEConfig, listpars);
                for (int i = 0; i < dv.Count; i++)
                {
                    // Unlike the other loops, the product is formed in C#. For example, base
                    // 200000 becomes 2000 and, times rate 2.5, gives 5000, which is compared with
                    // je.
                    SumTotalPrice = ComFunction.ToDecimalNew(dv[i]["fl"], 0) * ComFunction.ToDecimalNew(dv[i]["Quantity"], 0);
                    TotalPrice = ComFunction.ToDecimalNew(dv[i]["je"], 0);
                    if (IsPriceError(SumTotalPrice, TotalPrice))
                    {
                        // ErrorType "2". The Quantity slot receives the rate fl, and the UnitPrice
                        // slot the raw base js, not the divided value.
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid,
                             DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "基数×费率＝金额",
                             "措施项目一错误：项目为：" + dv[i]["mc"].ToString() + "", dv[i]["mc"].ToString(), TotalPrice, SumTotalPrice, "1",
                             "2", SumTotalPrice - TotalPrice, dv[i]["mc"].ToString(), "", ComFunction.ToDecimalNew(dv[i]["fl"], 0), ComFunction.ToDecimalNew(dv[i]["js"], 0), 0, 0, 0, 0, 0);

                    }
                }
            }
            //2.2 综合单价×数量＝总价
            if (QingBiaoCfgTL.JscwCSXM2HJ)
            {
                StringBuilder str = new StringBuilder();
                // Measure items priced by quantity: the same unit price × quantity = total rule as
                // the bill lines, computed in SQL per row.
                str.Append(@" select ZongHeUnitPrice_OK as ZongHeUnitPrice ,Quantity_OK as Quantity,(ZongHeUnitPrice_OK * Quantity_OK)as UnitPriceMultQuantity,
                         ZongHeTotalPrice_OK as ZongHeTotalPrice,MeasureItemName,ordernum,Unit  from PingBiao_TB_MeasureItem
                         where ");
                dv = base.ExecuteDataView(str.ToString(), "", listpars);
                for (int i = 0; i < dv.Count; i++)
                {
                    SumTotalPrice = ComFunction.ToDecimalNew(dv[i]["UnitPriceMultQuantity"], 0);
                    TotalPrice = ComFunction.ToDecimalNew(dv[i]["ZongHeTotalPrice"], 0);
                    if (IsPriceError(SumTotalPrice, TotalPrice))
                    {
                        // ErrorType "3". The measure name fills the message, ErrorDW and Name.
                        InsertError_MathError(ref MethErrorItem,
                             BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "综合单价×数量＝总价",
                             "措施项目二错误：名称为：" + dv[i]["MeasureItemName"].ToString() + "", dv[i]["MeasureItemName"].ToString(), TotalPrice, SumTotalPrice, "1",
                             "3", SumTotalPrice - TotalPrice, dv[i]["MeasureItemName"].ToString(), dv[i]["Unit"].ToString(), ComFunction.ToDecimalNew(dv[i]["Quantity"], 0),
                             ComFunction.ToDecimalNew(dv[i]["ZongHeUnitPrice"], 0), 0, 0, 0, 0, 0);
                    }
                }
            }

            //3计日工Ｘ数量＝合价错误计
            if (QingBiaoCfgTL.JscwJRGXMHJ)
            {
                StringBuilder str = new StringBuilder();
                // Day-work detail rows: zhdj_OK × zdsl_OK against zhhj_OK. Mismatches are stored
                // with ErrorType "18".
                str.Append(@"select zhdj_OK as zhdj,zdsl_OK as zdsl,(zhdj_OK*zdsl_OK) as UnitPriceMultQuantity,zhhj_OK as zhhj,mc,xh,dw from PingBiao_TB_JiRiGMX 
                         where ");
                dv = base.ExecuteDataView(str.ToString(), "", listpars);
                for (int i = 0; i < dv.Count; i++)
                {
                    SumTotalPrice = ComFunction.ToDecimalNew(dv[i]["UnitPriceMultQuantity"], 0);
                    TotalPrice = ComFunction.ToDecimalNew(dv[i]["zhhj"], 0);
                    if (IsPriceError(SumTotalPrice, TotalPrice))
                    {
                        InsertError_MathError(ref MethErrorItem,
                            BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "综合单价×数量＝总价",
                            "计日工错误：名称为：" + dv[i]["mc"].ToString() + "", dv[i]["mc"].ToString(), TotalPrice, SumTotalPrice, "1", "18", SumTotalPrice - TotalPrice,
                            dv[i]["mc"].ToString(), dv[i]["dw"].ToString(), ComFunction.ToDecimalNew(dv[i]["zdsl"], 0), ComFunction.ToDecimalNew(dv[i]["zhdj"], 0), 0, 0, 0, 0, 0);
                    }
                }
            }
            //4暂估材料Ｘ数量＝合价错误计
            if (QingBiaoCfgTL.JscwZGJCLHJ)
            {
                StringBuilder str = new StringBuilder();
                // Provisional material rows: Dj_OK × sl_OK against hj_OK. Mismatches are stored
                // with ErrorType "19".
                str.Append(@"select xh,Dj_OK as dj ,sl_OK as sl,(Dj_OK*sl_OK) as UnitPriceMultQuantity,hj_OK as hj,mc,dw from PingBiao_TB_CaiLiaoZGMX 
                       where ");
                dv = base.ExecuteDataView(str.ToString(), "", listpars);
                for (int i = 0; i < dv.Count; i++)
                {
                    SumTotalPrice = ComFunction.ToDecimalNew(dv[i]["UnitPriceMultQuantity"], 0);
                    TotalPrice = ComFunction.ToDecimalNew(dv[i]["hj"], 0);
                    if (IsPriceError(SumTotalPrice, TotalPrice))
                    {
                        InsertError_MathError(ref MethErrorItem,
                            BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "综合单价×数量＝总价",
                            "暂估材料错误：名称为：" + dv[i]["mc"].ToString() + "", dv[i]["mc"].ToString(), TotalPrice, SumTotalPrice, "1", "19", SumTotalPrice - TotalPrice,
                                   dv[i]["mc"].ToString(), dv[i]["dw"].ToString(), ComFunction.ToDecimalNew(dv[i]["sl"], 0), ComFunction.ToDecimalNew(dv[i]["dj"], 0), 0, 0, 0, 0, 0);
                    }
                }
            }
            //5甲供材料Ｘ数量＝合价错误计
            if (QingBiaoCfgTL.JscwJGCLHJ)
            {
                StringBuilder str = new StringBuilder();
                // Owner-supplied material rows, same rule. Mismatches are stored with ErrorType
                // "20".
                str.Append(@"select xh, dj_OK as dj,sl as sl,(dj_OK*sl_OK) as UnitPriceMultQuantity,hj_OK as  hj,mc,dw from PingBiao_TB_FbrgyclMx 
                     where ");
                dv = base.ExecuteDataView(str.ToString(), "", listpars);
                for (int i = 0; i < dv.Count; i++)
                {
                    SumTotalPrice = ComFunction.ToDecimalNew(dv[i]["UnitPriceMultQuantity"], 0);
                    TotalPrice = ComFunction.ToDecimalNew(dv[i]["hj"], 0);
                    if (IsPriceError(SumTotalPrice, TotalPrice))
                    {
                        InsertError_MathError(ref MethErrorItem,
                            BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "综合单价×数量＝总价",
                            "甲供材料错误：名称为：" + dv[i]["mc"].ToString() + "", dv[i]["mc"].ToString(), TotalPrice, SumTotalPrice, "1", "20", SumTotalPrice - TotalPrice,
                            dv[i]["mc"].ToString(), dv[i]["dw"].ToString(), ComFunction.ToDecimalNew(dv[i]["sl"], 0), ComFunction.ToDecimalNew(dv[i]["dj"], 0), 0, 0, 0, 0, 0);
                    }
                }
            }
        }

        /// <summary>
        ///  四  人工费单价+材料费单价+机械费单价+管理费单价+利润＝综合单价
        /// </summary>
        protected virtual void MathCheck4(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            decimal SumPrice = 0;
            decimal ZongHeUnitPrice = 0;
            DataView dv = new DataView();
            // Scoped to bid section, bidder and unit project.
            List<pars> listpars = new List<pars>();
            listpars.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            listpars.Add(new pars { name = "DanWeiGuid", value = DanWeiGuid });
            listpars.Add(new pars { name = "DanWeiGCNo", value = DanWeiGCNo });
            //1各项费用分项之和=各项费用总价；分部分项工程量清单计价表(7)
            if (QingBiaoCfgTL.JscwQDZHDJ)
            {
                StringBuilder str = new StringBuilder();
                // Five unit-price components are summed in SQL. For example, 40 + 30 + 10 + 8 + 12
                // = 100 against a ZongHeUnitPrice_OK of 100 gives no error. Under standard SQL, a
                // null component makes SumPrice null.
                str.Append(@" select (LaborUnitPrice_OK+MaterialUnitPrice_OK+MachineUnitPrice_OK+OverheadUnitPrice_OK+Profit_OK) as SumPrice,ZongHeUnitPrice_OK as ZongHeUnitPrice,
                        QingDanNo,QingDanName,Unit,LaborUnitPrice_OK as LaborUnitPrice ,MaterialUnitPrice_OK as MaterialUnitPrice,
                        MachineUnitPrice_OK as MachineUnitPrice,OverheadUnitPrice_OK as OverheadUnitPrice,Profit_OK as Profit,Quantity_OK as Quantity from PingBiao_TB_QingDanItem                
                        where ");
                dv = base.ExecuteDataView(str.ToString(), "", listpars);
                for (int i = 0; i < dv.Count; i++)
                {
                    SumPrice = ComFunction.ToDecimalNew(dv[i]["SumPrice"], 0);
                    ZongHeUnitPrice = ComFunction.ToDecimalNew(dv[i]["ZongHeUnitPrice"], 0);
                    // This compares unit prices, not totals, so in ratio mode the tolerance is
                    // relative to the stated unit price.
                    if (IsPriceError(SumPrice, ZongHeUnitPrice))
                    {
                        // ErrorType "8". The five component slots are passed as zero here, while
                        // the measures version below fills them in.
                        InsertError_MathError(ref MethErrorItem,
                            BiaoDuanGuid,
                        DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "人工费+材料费+机械费+管理费+利润＝综合单价",
                        "清单错误：编码为：" + dv[i]["QingDanNo"].ToString() + "", dv[i]["QingDanNo"].ToString(), ZongHeUnitPrice, SumPrice, "1", "8", SumPrice - ZongHeUnitPrice, dv[i]["QingDanName"].ToString(), dv[i]["Unit"].ToString()
                        , ComFunction.ToDecimalNew(dv[i]["Quantity"], 0), ComFunction.ToDecimalNew(dv[i]["ZongHeUnitPrice"], 0), 0, 0, 0, 0, 0);
                    }
                }
            }
            //2 各项费用分项之和=各项费用总价；措施项目清单计价表(7 措施项目二错误)
            if (QingBiaoCfgTL.JscwCSXMZHDJ)
            {
                StringBuilder str = new StringBuilder();
                // Same five-component rule for measure items.
                str.Append(@" select (LaborUnitPrice_OK+MaterialUnitPrice_OK+MachineUnitPrice_OK+OverheadUnitPrice_OK+Profit_OK) as SumPrice,
                                    ZongHeUnitPrice,DanWeiGCNo,DanWeiGCName,MeasureItemName,Unit,LaborUnitPrice,MaterialUnitPrice,
                                    MachineUnitPrice,OverheadUnitPrice,Quantity,Profit from PingBiao_TB_MeasureItem                
                        where ");
                dv = base.ExecuteDataView(str.ToString(), "", listpars);
                for (int i = 0; i < dv.Count; i++)
                {
                    SumPrice = ComFunction.ToDecimalNew(dv[i]["SumPrice"], 0);
                    ZongHeUnitPrice = ComFunction.ToDecimalNew(dv[i]["ZongHeUnitPrice"], 0);
                    if (IsPriceError(SumPrice, ZongHeUnitPrice))
                    {
                        // ErrorType "9". Each component value read from the row is copied into the
                        // error row, together with quantity and unit price.
                        InsertError_MathError(ref MethErrorItem,
                           BiaoDuanGuid,
                        DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "人工费+材料费+机械费+管理费+利润＝综合单价",
                        "措施项目错误：名称为：" + dv[i]["MeasureItemName"].ToString() + "", dv[i]["MeasureItemName"].ToString(), ZongHeUnitPrice, SumPrice, "1", "9", SumPrice - ZongHeUnitPrice, dv[i]["MeasureItemName"].ToString(), dv[i]["Unit"].ToString()
                        , ComFunction.ToDecimalNew(dv[i]["Quantity"], 0), ComFunction.ToDecimalNew(dv[i]["ZongHeUnitPrice"], 0), ComFunction.ToDecimalNew(dv[i]["LaborUnitPrice"], 0)
                         , ComFunction.ToDecimalNew(dv[i]["MaterialUnitPrice"], 0), ComFunction.ToDecimalNew(dv[i]["MachineUnitPrice"], 0), ComFunction.ToDecimalNew(dv[i]["OverheadUnitPrice"], 0), ComFunction.ToDecimalNew(dv[i]["Profit"], 0));
                    }
                }
            }
        }

        /// <summary>
        ///五 各项费用分项之和=各项费用总价；单项工程费汇总表（10）
        /// </summary>
        protected virtual void MathCheck5(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            // DanWeiGCNo is not in this list, so both sums span every unit project of the bidder.
            List<pars> listpars = new List<pars>();
            listpars.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            listpars.Add(new pars { name = "DanWeiGuid", value = DanWeiGuid });

            if (QingBiaoCfgTL.JscwGCZZJ)
            {
                // Runs once per bidder per instance. The GUID is recorded before any query, so a
                // later unit project of the same bidder returns here at once.
                if (ischecked.Contains(DanWeiGuid)) return;
                ischecked.Add(DanWeiGuid);
                decimal SumPrice = 0;
                decimal TotalPrice = 0;
                DataView dv = new DataView();
                // Fee-file amounts for the whole bidder, narrowed by the configured suffix.
                SumPrice = ComFunction.ToDecimalNew(base.ExecuteToString(" select sum(Je_OK) as sumPrice from PingBiao_TB_FywjMx  where ", JscwGCZZJConfig, listpars), 0);
                // Bid detail totals for the bidder, excluding rows whose OrderNum is 0.
                TotalPrice = ComFunction.ToDecimalNew(base.ExecuteToString(" select sum(TouBiaoTotal) as TotalPrice from PingBiao_TouBiao_DetailBaoJia  where ", " and OrderNum <> 0", listpars), 0);
                if (IsPriceError(SumPrice,TotalPrice))
                {
                    // Second guard: no row is added when the current buffer already holds an
                    // ErrorType "10" row for this DanWeiGuid, as found by applying the predicate
                    // to the buffer's default view.
                    if (GetFilterDv(this.MethErrorItem.DefaultView, s => object.Equals(s["DanWeiGuid"], DanWeiGuid) && object.Equals(s["ErrorType"], "10")).Count == 0)
                    {
                        // Recorded at bid level, with the fixed text 单项工程 as DanWeiGCName and an
                        // empty unit project number.
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid,
                        DanWeiGuid, DanWeiName, "单项工程", "", "单位工程总价之和=工程总造价",
                        "单项工程总价", "单项工程费汇总表", TotalPrice, SumPrice, "1", "10", SumPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
                    }
                }
            }
        }
        /// <summary>
        /// 六 工程量清单报价=投标函报价
        /// </summary>
        private void MathCheckTBInfo(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            List<pars> listpars = new List<pars>();
            listpars.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            // Like MathCheck5, scoped to the bidder only.
            listpars.Add(new pars { name = "DanWeiGuid", value = DanWeiGuid });

            if (QingBiaoCfgTL.QingDanBJYZ)
            {
                // Marks the bidder before reading anything, so even a bidder with no bid-letter
                // value is not looked at again by this instance.
                if (ischeckedTBInfo.Contains(DanWeiGuid)) return;
                ischeckedTBInfo.Add(DanWeiGuid);
                decimal TouBiaoTotal = 0;
                decimal MarkValue = 0;
                DataView dv = new DataView();
                // Total taken from the bid opening record.
                TouBiaoTotal = ComFunction.ToDecimalNew(base.ExecuteToString(" select TouBiaoTotal from pingbiao_kaibiaotoubiao  where ", "", listpars), 0);
                // The bid-letter value is first read as text, so that a missing or empty bookmark
                // ends the check without an error row.
                string bookValue =base.ExecuteToString(" select Markvalue from PingBiao_TBInfoMx  where ", " and BookMarkName='投标总价'", listpars);
                if(string.IsNullOrEmpty(bookValue))
                {
                    return;
                }
                // The same query runs again, this time converted to decimal with 0 as the
                // fallback.
                MarkValue = ComFunction.ToDecimalNew(base.ExecuteToString(" select Markvalue from PingBiao_TBInfoMx  where ", " and BookMarkName='投标总价'", listpars), 0);
                // The price-list total is the computed side and the bid-letter value the
                // reference, so in ratio mode the difference is divided by MarkValue.
                if (IsPriceError(TouBiaoTotal,MarkValue))
                {
                    if (GetFilterDv(this.MethErrorItem.DefaultView, s => object.Equals(s["DanWeiGuid"], DanWeiGuid) && object.Equals(s["ErrorType"], "26")).Count == 0)
                    {
                        // ErrorType "26". TotalPrice holds MarkValue and TiaoZhengPrice is
                        // TouBiaoTotal minus MarkValue; for example, 1002000 against 1000000
                        // stores 2000.
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid,
                        DanWeiGuid, DanWeiName, "单项工程", "", "工程量清单报价=投标函报价",
                        "工程量清单报价不等于投标函报价", "工程量清单报价不等于投标函报价", MarkValue, TouBiaoTotal, "1", "26", TouBiaoTotal - MarkValue, "", "", 0, 0, 0, 0, 0, 0, 0);
                    }
                }
            }
        }
        /// <summary>
        /// 判断是否符合错误
        /// </summary>
        /// <param name="SumTotalPrice"></param>
        /// <param name="TotalPrice"></param>
        protected virtual bool IsPriceError(decimal SumTotalPrice, decimal TotalPrice)
        {
            bool Result = false;
            // The mode string must equal ChaE exactly. Any other value, null included, selects the
            // ratio test.
            if (QingBiaoCfgTL.MathCheckMothed == "ChaE")
            {
                // Absolute test. With MathCheckData 1, 1000.50 against 1000 differs by 0.50 and
                // passes. A difference exactly equal to the limit also passes, because the test is
                // strictly greater.
                if (Math.Abs(SumTotalPrice - TotalPrice) > QingBiaoCfgTL.MathCheckData)
                {
                    Result = true;
                }
            }
            else
            {
                // A zero reference skips the ratio test, which also avoids a decimal
                // DivideByZeroException. Any computed value against a reported 0 is therefore
                // never flagged in this mode.
                if (TotalPrice != 0)
                {
                    // With MathCheckData 0.01, 1020 against 1000 gives 0.02 and is flagged; 1005
                    // gives 0.005 and is not.
                    if (Math.Abs((SumTotalPrice - TotalPrice) / TotalPrice) > QingBiaoCfgTL.MathCheckData)
                    {
                        Result = true;
                    }
                }
            }
            return Result;
        }
        /// <summary>
        /// Returns defaultValue for null, for an object whose text is empty (DBNull.Value
        /// included), and for text Decimal.TryParse rejects. Parsing follows the current culture's
        /// number format.
        /// </summary>
        protected decimal ToDecimal(object str, decimal defaultValue)
        {
            if (str == null) return defaultValue;
            if (str.ToString() == "") return defaultValue;
            decimal result = 0;
            if (!Decimal.TryParse(str.ToString(), out result)) result = defaultValue;
            return result;
        }

        protected object GetDataViewValue(DataView dv, string RowFilter, string Field)
        {
            // The caller's filter is saved and restored, so one view can be queried many times
            // with different filters, as MathCheck1 does with its fee-category view.
            string tmp = dv.RowFilter;
            dv.RowFilter = RowFilter;
            object v = null;
            // Only the first matching row is read; if no row matches, the result is null.
            if (dv.Count > 0) v = dv[0][Field];
            dv.RowFilter = tmp;
            return v;
        }

        /// <summary>
        /// 插入数学检查错误数据
        /// </summary>
        public void InsertError_MathError(ref DataTable dtError, string BiaoDuanGuid,
            string DanWeiGuid, string DanWeiName, string DanWeiGCName, string DanWeiGCNO, string Formula, string TSXX, string ErrorDW, decimal TotalPrice, decimal CalTotalPrice,
            string ISTiaoZheng, string ErrorType, decimal TiaoZhengPrice, string Name, string Unit, decimal Quantity, decimal UnitPrice, decimal LaborUnitPrice, decimal MaterialUnitPrice, decimal MachineUnitPrice,
            decimal OverheadUnitPrice, decimal Profit)
        {
            // Each row gets a new GUID string as RowGuid. The array follows fieldList order,
            // because DataRowCollection.Add(object[]) assigns values by column position.
            object[] objs = new object[] {
                        Guid.NewGuid().ToString(), 
                        BiaoDuanGuid,  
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
            dtError.Rows.Add(objs);
        }

        /// <summary>
        /// 删除项目数学错误数据
        /// </summary>
        public void DeleteMathErrorsItems()
        {
            // Removes the stored error rows of the bid section held in the base BiaoDuanGuid
            // member. The in-memory buffer and the two checked-GUID sets stay as they are.
            List<pars> listpars = new List<pars>();
            listpars.Add(new pars { name = "BiaoDuanGuid", value = this.BiaoDuanGuid });
            base.ExecuteNonQuery("delete from PingBiao_Eval_MathErrors where ", "", listpars);
        }



        /// <summary>
        /// 清标重置，清空
        /// </summary>
        public override void QingBiao_Reset()
        {
            // Runs the same delete as DeleteMathErrorsItems, as the reset override.
            List<pars> listpars = new List<pars>();
            listpars.Add(new pars { name = "BiaoDuanGuid", value = this.BiaoDuanGuid });
            base.ExecuteNonQuery("delete from PingBiao_Eval_MathErrors where ", "", listpars);
        }
    }
}
