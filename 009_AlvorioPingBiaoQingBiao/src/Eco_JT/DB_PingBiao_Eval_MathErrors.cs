/*
 * Checks the arithmetic of one bidder's priced bill for one unit project and stores each mismatch
 * as a row for PingBiao_Eval_MathErrors. CheckItem opens an in-memory table through BeginInsert
 * and runs up to two config-gated passes. Each pass compares a stated amount with a recomputed one
 * through IsPriceError and adds a row through InsertError_MathError for each failure. At the end
 * the whole table is bulk-copied in batches of 500. The first pass walks the bill hierarchy from
 * the summary amount down through item levels js 1 to 4, and the second compares each item's unit
 * price times quantity with its total. QingBiao_Reset deletes stored rows for the current
 * BiaoDuanGuid so a new run starts empty.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Alvorio.PingBiao.QingBiao.Eco_JT
{
    /// <summary>
    /// 数学计算校核
    /// </summary>
    public class DB_PingBiao_Eval_MathErrors : QingBiaoBase
    {
        public DB_PingBiao_Eval_MathErrors()
        {
             // Field initializers run before the constructor body, so these values replace the
             // empty strings declared below for every instance.
             tableName = "PingBiao_Eval_MathErrors";
             // These 23 names line up one for one with the value array built in
             // InsertError_MathError, and the same list is given to BeginInsert and to the bulk
             // save.
             fieldList = "RowGuid,BiaoDuanGuid,DanWeiGuid,DanWeiName,DanWeiGCName,DanWeiGCNO,Formula,TSXX,ErrorDW,TotalPrice,CalTotalPrice,ISTiaoZheng,ErrorType,TiaoZhengPrice,Name,Unit,Quantity,UnitPrice,LaborUnitPrice,MaterialUnitPrice,MachineUnitPrice,OverheadUnitPrice,Profit";
        }
        protected string tableName = "";
        protected string fieldList = "";
        /// <summary>
        /// Holds the error rows of one CheckItem call; it is replaced by a fresh table at the start
        /// of each call and written out at its end.
        /// </summary>
        protected DataTable MethErrorItem = null;
        /// <summary>
        /// BiaoDuanGuid, DanWeiGuid and DanWeiGCNo filter the queries, while DanWeiName and
        /// DanWeiGCName are only copied into the error rows.
        /// </summary>
        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid,string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            MethErrorItem = BeginInsert(tableName, fieldList);
            // Hierarchy check: each level's stated total must match the sum of its direct
            // children, starting with the summary amount against the level-1 items.
            if (QingBiaoCfg.JscwXMQDHJError)
            {
                // The three pars entries carry the filter values for the queries below, whose SQL
                // text ends at 'where'; the second ExecuteDataView argument supplies the trailing
                // clause.
                List<pars> pars = new List<pars>();
                pars.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
                pars.Add(new pars { name = "DanWeiGuid", value = DanWeiGuid });
                pars.Add(new pars { name = "DanWeiGCNo", value = DanWeiGCNo });
                //检查清单项目汇总
                DataView xmhzDv = ExecuteDataView("select * from PingBiao_TB_QdFb where ", " and lb='1'", pars);
                // This takes the first summary row with lb='1'; without such a row the level-1
                // comparison is skipped.
                decimal qdfb = xmhzDv.Count > 0 ? ComFunction.ToDecimalNew(xmhzDv[0]["JE"], 0) : 0;
                // All bill items of this unit project are loaded once, ordered by QingDanNo, and
                // every level below is filtered out of this one view.
                DataView DV = ExecuteDataView("select * from PingBiao_TB_QingDanItem where ", " order by QingDanNo", pars);
                // js holds an item's level; the '1' rows are the top entries whose totals should
                // add up to the summary JE.
                DataRow[] Rows = DV.Table.Select("js='1'");
                decimal xmhz = 0;
                for (int i = 0; i < Rows.Length; i++)
                {
                    xmhz += ComFunction.ToDecimalNew(Rows[i]["ZongHeTotalPrice"], 0);
                }
                // Example with method ChaE and MathCheckData 0.1: JE 1000.00 against level-1 rows
                // 600.00 and 399.50 gives xmhz 999.50, the gap 0.50 exceeds 0.1, and the row
                // stores TiaoZhengPrice 999.50 - 1000.00 = -0.50.
                if (xmhzDv.Count > 0 && IsPriceError(qdfb, xmhz))
                {
                    InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName,
                    DanWeiGCName,
                    DanWeiGCNo,
                    "清单项目合计（一级）=清单项明细合计",
                   "清单编码为："+ DV[0]["xh"]+ "的清单费用总价",
                    "分部分项工程量清单计价表",
                    qdfb, xmhz, "0", "4",
                    xmhz - qdfb,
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
                decimal qdmx = 0;
                // Level 2: each js '1' row is compared with the sum of the js '2' rows whose
                // Parent_Qdbm equals its QingDanNo.
                for ( int j = 0; j < Rows.Length; j++)
                {
                    qdmx = ComFunction.ToDecimalNew(Rows[j]["ZongHeTotalPrice"], 0);
                    // Object.Equals compares the boxed column values, so a child matches only when
                    // type and value agree with the parent's QingDanNo.
                    DataView mxDV = GetFilterDv(DV, s => Object.Equals(s["js"], "2") && Object.Equals(s["Parent_Qdbm"], Rows[j]["QingDanNo"]));
                    // A parent without children is skipped, so leaf items never produce an error
                    // at this level.
                    if (mxDV.Count == 0)
                        continue;
                    // xmhz still holds the previous sum and has to be reset for each parent.
                    xmhz = 0;
                    for (int k = 0; k < mxDV.Count; k++)
                    {
                        xmhz += ComFunction.ToDecimalNew(mxDV[k]["ZongHeTotalPrice"], 0);
                    }
                    if (IsPriceError(qdmx, xmhz))
                    {
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName,
                        DanWeiGCName,
                        DanWeiGCNo,
                        "清单项目合计（二级）=清单项明细合计",
                        "清单编码为：" + Rows[j]["QingDanNo"] + "的清单费用总价",
                        "分部分项工程量清单计价表",
                        qdmx, xmhz, "0", "4",
                        xmhz - qdmx,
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

                qdmx = 0;
                // Level 3 repeats the same comparison one step lower: js '2' parents against their
                // js '3' children.
                Rows = DV.Table.Select("js='2'");
                for (int j = 0; j < Rows.Length; j++)
                {
                    qdmx = ComFunction.ToDecimalNew(Rows[j]["ZongHeTotalPrice"], 0);
                    DataView mxDV = GetFilterDv(DV, s => Object.Equals(s["js"], "3") && Object.Equals(s["Parent_Qdbm"], Rows[j]["QingDanNo"]));
                    if (mxDV.Count == 0)//如果下级没有数据
                        continue;

                    xmhz = 0;
                    for (int k = 0; k < mxDV.Count; k++)
                    {
                        xmhz += ComFunction.ToDecimalNew(mxDV[k]["ZongHeTotalPrice"], 0);
                    }
                    if (IsPriceError(qdmx, xmhz))
                    {
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName,
                        DanWeiGCName,
                        DanWeiGCNo,
                        "清单项目合计（三级）=清单项明细合计",
                        "清单编码为：" + Rows[j]["QingDanNo"] + "的清单费用总价",
                        "分部分项工程量清单计价表",
                        qdmx, xmhz, "0", "4",
                        xmhz - qdmx,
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
                qdmx = 0;
                // Level 4 does the same for js '3' parents and js '4' children; no deeper level is
                // checked.
                Rows = DV.Table.Select("js='3'");
                for (int j = 0; j < Rows.Length; j++)
                {
                    qdmx = ComFunction.ToDecimalNew(Rows[j]["ZongHeTotalPrice"], 0);
                    DataView mxDV = GetFilterDv(DV, s => Object.Equals(s["js"], "4") && Object.Equals(s["Parent_Qdbm"], Rows[j]["QingDanNo"]));
                    if (mxDV.Count == 0)//如果下级没有数据
                        continue;
                    xmhz = 0;
                    for (int k = 0; k < mxDV.Count; k++)
                    {
                        xmhz += ComFunction.ToDecimalNew(mxDV[k]["ZongHeTotalPrice"], 0);
                    }
                    if (IsPriceError(qdmx, xmhz))
                    {
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName,
                        DanWeiGCName,
                        DanWeiGCNo,
                        "清单项目合计（四级）=清单项明细合计",
                        "清单编码为：" + Rows[j]["QingDanNo"] + "的清单费用总价",
                        "分部分项工程量清单计价表",
                        qdmx, xmhz, "0", "4",
                        xmhz - qdmx,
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

            // Second pass: each item's unit price times quantity, rounded to two decimals in SQL,
            // against its stored total, both taken from the _OK columns.
            if (QingBiaoCfg.JscwQDZJ)
            {
                DataView dv = new DataView();
                decimal zhhj, zj;
                zhhj = 0;
                zj = 0;
                var Sql =new StringBuilder();
                Sql.Append(@"select ZongHeUnitPrice_OK as ZongHeUnitPrice,Quantity_OK as Quantity,ROUND(ZongHeUnitPrice_OK*Quantity_OK,2) as  UnitPriceMultQuantity
                , ZongHeTotalPrice_OK as ZongHeTotalPrice, QingDanNo,QingDanName,Unit from PingBiao_TB_QingDanItem 
                where ");
                List<pars> pars = new List<pars>();
                pars.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
                pars.Add(new pars { name = "DanWeiGuid", value = DanWeiGuid });
                pars.Add(new pars { name = "DanWeiGCNo", value = DanWeiGCNo });
                dv = ExecuteDataView(Sql.ToString(), "", pars);
                for (int i = 0; i < dv.Count; i++)
                {
                    // Example: unit price 12.50 and quantity 3 give 37.50; a stored total of 37.00
                    // with ChaE threshold 0.1 is recorded with TotalPrice 37.00, CalTotalPrice
                    // 37.50 and TiaoZhengPrice 0.50.
                    zhhj = ComFunction.ToDecimalNew(dv[i]["UnitPriceMultQuantity"], 0);
                    zj = ComFunction.ToDecimalNew(dv[i]["ZongHeTotalPrice"],0);
                    // The stored total is passed second, so in ratio mode the difference is
                    // divided by it.
                    if (IsPriceError(zhhj, zj))
                    {
                        InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName,
                        DanWeiGCName,
                        DanWeiGCNo,
                        "清单项目合价=清单项目单价*数量",
                        "清单错误：编码为：" + dv[i]["QingDanNo"].ToString(),
                        dv[i]["QingDanNo"].ToString(),
                        zj, zhhj, "1", "1",
                        zhhj- zj,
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
            // Writes every collected row in one bulk copy with batch size 500; the table stays
            // empty when no check failed or both flags are off.
            ExecDBSaveTable_SqlBulkCopy(MethErrorItem, tableName,500,fieldList);
        }

        /// <summary>
        /// 比较两个值是否相等
        /// </summary>
        /// <param name="SumTotalPrice"></param>
        /// <param name="TotalPrice"></param>
        protected virtual bool IsPriceError(decimal SumTotalPrice, decimal TotalPrice)
        {
            bool blResult = false;
            // With method ChaE the absolute difference is tested; any other MathCheckMothed value
            // selects the relative test below.
            if (QingBiaoCfg.MathCheckMothed == "ChaE")
            {
                // The comparison is strict, so a difference exactly equal to MathCheckData is not
                // an error.
                if (Math.Abs(SumTotalPrice - TotalPrice) > QingBiaoCfg.MathCheckData)
                {
                    blResult = true;
                }
            }
            else
            {
                // A zero TotalPrice yields no error instead of a division by zero. Example: 102
                // against 100 gives |2/100| = 0.02, flagged only when MathCheckData is below 0.02.
                if (TotalPrice != 0)
                {
                    if (Math.Abs((SumTotalPrice - TotalPrice) / TotalPrice) > QingBiaoCfg.MathCheckData)
                    {
                        blResult = true;
                    }
                }
            }
            return blResult;
        }
        /// <summary>
        /// Returns defaultValue for null, an empty string, or text decimal.TryParse cannot read
        /// under the current culture; otherwise the parsed value.
        /// </summary>
        protected decimal ToDecimal(object str, decimal defaultValue)
        {
            if (str == null)
                return defaultValue;
            //判断当前字符串是否为数字
            if (str.ToString() == "")
                return defaultValue;
            decimal i = 0;
            if (!decimal.TryParse(str.ToString(),out i))
                i = defaultValue;
            return i;
        }
        public void InsertError_MathError(ref DataTable dtError, string BiaoDuanGuid, string DanWeiGuid, string DanWeiName,
            string DanWeiGCName, string DanWeiGCNO, string Formula, string TSXX, string ErrorDW,
            decimal TotalPrice, decimal CalTotalPrice, string ISTiaoZheng, string ErrorType, decimal TiaoZhengPrice,
            string Name, string Unit, decimal Quantity, decimal UnitPrice, decimal LaborUnitPrice, decimal MaterialUnitPrice, decimal MachineUnitPrice, decimal OverheadUnitPrice,
            decimal Profit
            )
        {
            // Values are placed by position, so this order must stay in step with fieldList;
            // RowGuid gets a new Guid per call, so repeated findings stay separate rows.
            object[] temp = new object[] { 
                    System.Guid.NewGuid().ToString(), BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName,DanWeiGCNO, Formula, TSXX , ErrorDW, 
                        TotalPrice, CalTotalPrice, ISTiaoZheng, ErrorType, TiaoZhengPrice 
                        , Name, Unit, Quantity, UnitPrice, LaborUnitPrice, MaterialUnitPrice, MachineUnitPrice, OverheadUnitPrice, Profit
            };
            dtError.Rows.Add(temp);
        }

        /// <summary>
        /// Deletes every stored math error of the current BiaoDuanGuid for all bidders, so results
        /// of an earlier run do not remain beside the new ones.
        /// </summary>
        public override void QingBiao_Reset()
        {
            List<pars> pars = new List<pars>();
            pars.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            //单位
            ExecuteNonQuery("delete from PingBiao_Eval_MathErrors where ", "", pars);
        }
    }
}
