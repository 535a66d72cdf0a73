/*
 * Runs the math checks for one bidder across all of its unit projects and writes the findings in
 * one bulk copy. CheckItem reuses the shared MethErrorItem table, emptying it first, then runs up
 * to three config-gated checks. The first compares unit price times quantity with each item total,
 * and the second compares the per-project sum of item totals with the sum of fee details. Through
 * MathCheck5, the third compares the grand sum of items with the declared bid total plus zdjef.
 * Every comparison goes through IsPriceError, and each failure becomes a row through
 * InsertError_MathError.
 */
using Alvorio.PingBiao.QingBiao.Entity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Alvorio.PingBiao.QingBiao.Eco_SL
{
    /// <summary>
    /// 数学计算校核
    /// </summary>
    public class DB_PingBiao_Eval_MathErrors : Eco.DB_PingBiao_Eval_MathErrors
    {
        public override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            // The table is created on the first call and emptied on later ones, so rows of a
            // previous bidder are not saved again.
            if (MethErrorItem == null)
                MethErrorItem = BeginInsert(tableName, fieldList);
            else
                MethErrorItem.Rows.Clear();
            // Only section and bidder are filtered, so every query here spans all unit projects of
            // the bidder.
            var pars = new List<pars>();
            pars.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            pars.Add(new pars { name = "DanWeiGuid", value = DanWeiGuid });

            //分部分项工程量清单计价表 清单合价计算 综合单价×数量=总价
            if (QingBiaoCfg.JscwQDZJ)
            {
                DataView dv = new DataView();
                decimal zhhj, zj;
                zhhj = 0;
                zj = 0;
                var Sql = new StringBuilder();
                // The product is not rounded, so 3.333 × 3 = 9.999 against a stored 10.00 leaves a
                // gap of 0.001 for the threshold test.
                Sql.Append(@"select DanWeiGCName, DanWeiGCNo,ZongHeUnitPrice_OK as ZongHeUnitPrice,Quantity_OK as Quantity,(ZongHeUnitPrice_OK*Quantity_OK) as  UnitPriceMultQuantity
                , ZongHeTotalPrice_OK as ZongHeTotalPrice, QingDanNo,QingDanName,Unit from PingBiao_TB_QingDanItem 
                where");
                dv = ExecuteDataView(Sql.ToString(), "", pars);
                for (int i = 0; i < dv.Count; i++)
                {
                    zhhj = ComFunction.ToDecimalNew(dv[i]["UnitPriceMultQuantity"], 0);
                    zj = ComFunction.ToDecimalNew(dv[i]["ZongHeTotalPrice"], 0);
                    if (IsPriceError(zhhj, zj))
                    {
                        // Project name and number come from each row, because the query covers all
                        // unit projects of the bidder.
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName,
                        dv[i]["DanWeiGCName"].ToString(),
                        dv[i]["DanWeiGCNo"].ToString(),
                        "综合单价×数量＝总价",
                        "清单错误：编码为：" + dv[i]["QingDanNo"].ToString(),
                        dv[i]["QingDanNo"].ToString(),
                        zj, zhhj, "1", "1",
                        zhhj - zj,
                        dv[i]["QingDanName"].ToString(),
                        dv[i]["Unit"].ToString(),
                        ComFunction.ToDecimalNew(dv[i]["Quantity"], 0),
                        ComFunction.ToDecimalNew(dv[i]["ZongHeUnitPrice"], 0),
                        0,
                        0,
                        0,
                        0,
                        0);
                    }
                }
            }

            //分部分项工程量清单计价表 各类费用的合价 各项费用分项汇总
            if (QingBiaoCfg.JscwXMQDHJError)
            {
                decimal SumTotalPrice, TotalPrice;
                SumTotalPrice = 0;
                TotalPrice = 0;
                // Fee detail amounts je_OK are summed per unit project and fee category fyxlb.
                var fywjmxDV = ExecuteDataView("select DanWeiGCNo,fyxlb,sum(je_OK) as totalPrice,sum(zgj_OK) as zjg from PingBiao_TB_FywjMx where ", " group by DanWeiGCNo,fyxlb", pars);
                // Item totals are summed per unit project, giving one sumPrice for each
                // DanWeiGCNo.
                var dv = ExecuteDataView("select DanWeiGCNo,DanWeiGCName,sum(ZongHeTotalPrice_OK) as sumPrice from PingBiao_TB_QingDanItem where", " group by  DanWeiGCNo,DanWeiGCName", pars);
                // The callback receives a project name and number and looks up both sums by
                // DanWeiGCNo; SumTotalPrice and TotalPrice are captured and overwritten on each
                // call.
                LoopDanWeiGC((DanWeiGCName, DanWeiGCNo) =>
                {
                    //各项费用汇总
                    SumTotalPrice = ComFunction.ToDecimalNew(GetDvValue2(dv, s => Object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "sumPrice", null), 0);
                    //各项费用分项
                    TotalPrice = ComFunction.ToDecimalNew(GetDvValue2(fywjmxDV, s => Object.Equals(s["DanWeiGCNo"], DanWeiGCNo), "totalPrice", JscwXMQDHJErrorConfig), 0);
                    // The fee-detail sum is the divisor in ratio mode, and the row stores it as
                    // TotalPrice with the difference item sum minus fee sum.
                    if (IsPriceError(SumTotalPrice, TotalPrice))
                    {
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName,
                            DanWeiGCName,
                            DanWeiGCNo,
                            "各项费用分项之和=各项费用总价",
                            "专业为：" + DanWeiGCName + "的清单费用总价",
                            "分部分项工程量清单计价表",
                            TotalPrice, SumTotalPrice, "1", "4",
                            SumTotalPrice - TotalPrice,
                            "",
                            "",
                            0,
                            0,
                            0,
                            0,
                            0,
                            0,
                            0); 
                    }
                });
            }

            //数学校核 单项工程分组计算
            MathCheck5(BiaoDuanGuid, DanWeiGuid, DanWeiName);
            //写入数据库
            ExecDBSaveTable_SqlBulkCopy(MethErrorItem, tableName,500,fieldList);
        }

        /// <summary>
        /// 单项工程汇总价=工程项目总价
        /// </summary>
        /// <param name="BiaoDuanGuid"></param>
        /// <param name="DanWeiGuid"></param>
        /// <param name="DanWeiName"></param>
        protected override void MathCheck5(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            var pars = new List<pars>();
            pars.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            pars.Add(new pars { name = "DanWeiGuid", value = DanWeiGuid });
            // zdjef is added to QingDanTotal before the comparison. Example: items summing to
            // 1,050,000, QingDanTotal 1,000,000 and zdjef 50,000 give equal sides and no error.
            if (QingBiaoCfg.JscwGCZZJ)
            {
                decimal jhzj;
                decimal gczzj;
                jhzj = 0;
                gczzj = 0;
                DataView dv = new DataView();
                jhzj = ComFunction.ToDecimalNew(ExecuteToString(" select sum(ZongHeTotalPrice) as sumPrice from PingBiao_TB_QingDanItem where", "", pars), 0);
                gczzj = ComFunction.ToDecimalNew(ExecuteToString(" select QingDanTotal as TotalPrice from PingBiao_TouBiao_DetailBaoJia where ", "", pars), 0);
                var zdjef = ComFunction.ToDecimalNew(ExecuteToString(" select zdjef from PingBiao_TouBiao_DetailBaoJia where ", "", pars), 0);
                if (IsPriceError(jhzj, gczzj + zdjef))
                {
                    // Keeps at most one type-10 row per bidder in the table, so a second
                    // MathCheck5 call in the same pass adds no duplicate.
                    if (GetFilterDv(MethErrorItem.DefaultView, s => Object.Equals(s["DanWeiGuid"], DanWeiGuid) && Object.Equals(s["ErrorType"], "10")).Count == 0)
                    {
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName,
                        "单项工程",
                        "",
                        "分组工程总价之和=工程总造价",
                        "工程项目总价",
                        "工程项目总价表",
                        gczzj,
                        jhzj, "1", "10",
                        jhzj - gczzj,
                        "",
                        "",
                        0,
                        0,
                        0,
                        0,
                        0,
                        0,
                        0);
                    }
                }
            }
        }
        protected override bool IsPriceError(decimal SumTotalPrice, decimal TotalPrice)
        {
            bool blResult = false;
            // ChaE tests the absolute gap; any other method tests the gap relative to TotalPrice
            // and reports nothing when TotalPrice is zero.
            if (QingBiaoCfg.MathCheckMothed == "ChaE")
            {
                if (Math.Abs(SumTotalPrice - TotalPrice) > QingBiaoCfg.MathCheckData)
                {
                    blResult = true;
                }
            }
            else
            {
                if (TotalPrice != 0)
                {
                    // Example: SumTotalPrice 99 and TotalPrice 100 give |-1/100| = 0.01, an error
                    // only when MathCheckData is below 0.01.
                    if (Math.Abs((SumTotalPrice - TotalPrice) / TotalPrice) > QingBiaoCfg.MathCheckData)
                    {
                        blResult = true;
                    }
                }
            }
            return blResult;
        }
    }
}
