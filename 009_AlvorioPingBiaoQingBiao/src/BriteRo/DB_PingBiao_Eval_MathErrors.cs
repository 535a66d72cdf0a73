/*
 * Runs arithmetic consistency checks on bid price data for one tender section, one bidding unit at
 * a time, and stores each mismatch as a row of PingBiao_Eval_MathErrors. The section-level
 * CheckItem walks the units returned by GetAllCanYuChuBuPSDanWei. For each unit, the unit-level
 * CheckItem clears a shared in-memory DataTable, runs MathCheck1 to MathCheck5 and
 * MathCheckTBInfo, and then bulk-copies the table to the database. Each check queries
 * PingBiao_TB_* tables with the section and unit ids, derives a computed amount and a declared
 * amount, and passes both to IsPriceError, whose mode and tolerance come from QingBiaoCfgDL. Every
 * check block runs only when its own QingBiaoCfgDL flag is true, and InsertError_MathError appends
 * rows whose values follow the column order of fieldList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Common;
using System.Web;
using System.Xml.Serialization;

using Microsoft.Practices.EnterpriseLibrary.Data;
namespace Alvorio.PingBiao.QingBiao.BriteRo
{
	/// <summary>
	/// Error checker derived from QingBiaoBase; it accepts the section and unit entry points but
	/// rejects the per-sub-project one.
	/// </summary>
	public class DB_PingBiao_Eval_MathErrors:QingBiaoBase
	{
		/// <summary>
		/// Destination table for both the row buffer created by BeginInsert and the bulk copy.
		/// </summary>
		protected string tableName = "";
		/// <summary>
		/// Comma-separated column list that is handed to both BeginInsert and the bulk copy.
		/// </summary>
		protected string fieldList = "";	
		/// <summary>
		/// Row buffer for the unit being checked. It is created on first use, then cleared and
		/// refilled for each unit, so when it is saved it holds only the current unit's errors.
		/// </summary>
		protected DataTable MethErrorItem = null;
		public DB_PingBiao_Eval_MathErrors ()
		{
			tableName = "PingBiao_Eval_MathErrors";
			// Holds 23 names, and their order fixes the positions in the object array built by
			// InsertError_MathError; adding or reordering a name requires the same change there.
			fieldList = "RowGuid,BiaoDuanGuid,DanWeiGuid,DanWeiName,DanWeiGCName,DanWeiGCNO,Formula,TSXX,ErrorDW,TotalPrice,CalTotalPrice,ISTiaoZheng,ErrorType,TiaoZhengPrice,Name,Unit,Quantity,UnitPrice,LaborUnitPrice,MaterialUnitPrice,MachineUnitPrice,OverheadUnitPrice,Profit";
		}

		/// <summary>
		/// Checks every unit of the section in turn. Each unit's errors are saved before the next
		/// unit starts, because the unit-level overload saves at its end.
		/// </summary>
		public override void CheckItem(string BiaoDuanGuid)
		{
			long start_tick = GetStartTick();
			// Rows must expose DanWeiGuid and DanWeiName columns; an empty view means nothing is
			// checked or saved.
			DataView dv = GetAllCanYuChuBuPSDanWei(BiaoDuanGuid);
			for (int i = 0; i < dv.Count; i++)
			{
				CheckItem(BiaoDuanGuid, dv[i]["DanWeiGuid"].ToString(), dv[i]["DanWeiName"].ToString());
			}
			string msg = "计算错误检查用时：" + GetSpanSecond(start_tick) + "秒   ";
		}

		public override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
		{
			// BeginInsert is called only the first time. Later calls reuse the same table and drop
			// the previous unit's rows, which were already written by the bulk copy at the end of
			// the previous call.
			if (MethErrorItem == null)
			{
				MethErrorItem = BeginInsert(tableName, fieldList);
			}
			else MethErrorItem.Rows.Clear();

			//测试数据是否正确
			MathCheck1(BiaoDuanGuid, DanWeiGuid, DanWeiName);
			// Every check appends to MethErrorItem. MathCheck5 and MathCheckTBInfo also read it:
			// before adding, they skip when a row of their own error type already exists for this
			// unit.
			MathCheck2(BiaoDuanGuid, DanWeiGuid, DanWeiName);
			MathCheck3(BiaoDuanGuid, DanWeiGuid, DanWeiName);
			MathCheck4(BiaoDuanGuid, DanWeiGuid, DanWeiName);
			MathCheck5(BiaoDuanGuid, DanWeiGuid, DanWeiName);
			// MathCheckTBInfo is private, so unlike the other checks a subclass cannot replace it.
			// The save follows it, so every row must be in the buffer by then.
			MathCheckTBInfo(BiaoDuanGuid, DanWeiGuid, DanWeiName);

			//保存数据到服务器
			ExecDBSaveTable_SqlBulkCopy(MethErrorItem, tableName, 500, fieldList);
		}

		/// <summary>
		/// Callback that receives the name and number of one sub-project. The checks pass anonymous
		/// methods that capture their own query results.
		/// </summary>
		public delegate void LoopDanWeiGCFunc(string DanWeiGCName, string DanWeiGCNo);
		/// <summary>
		/// Calls Func once for each row of DanWeiGCNODv, in view order.
		/// </summary>
		public void LoopDanWeiGC(LoopDanWeiGCFunc Func)
		{
			// The sub-project view is loaded only while it is null, using the inherited
			// BiaoDuanGuid rather than a parameter, and is then kept. Nothing in this class resets
			// it, so every later loop, including loops for other units, reuses the same list.
			if (DanWeiGCNODv == null)
				DanWeiGCNODv = SelectDWGC(BiaoDuanGuid, "ZB001");
			foreach (DataRowView dr in DanWeiGCNODv)
			{
				Func(dr["DanWeiGCName"].ToString(), dr["DanWeiGCNo"].ToString());
			}
		}

		/// <summary>
		/// This overload always throws, so callers must use the section or unit overloads for this
		/// checker.
		/// </summary>
		protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
		{
			throw new Exception("计算错误检查不支持分单位工程");
		}


		/// <summary>
		/// 测试分项工程各项费用之和=单位工程总价（20130-19）（20130-20）（20140-21）（20130-12）（20130-13）（20130-23）
		/// </summary>
		/// <param name="BiaoDuanGuid"></param>
		protected virtual void MathCheck1(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
		{
			// Shared by all closures below. Each block overwrites both values before comparing, so
			// nothing carries over between sub-projects or blocks.
			decimal SumTotalPrice = 0, TotalPrice = 0;
			DataView dv = new DataView();
			// Section and unit ids become query parameters. Each SQL string stops at "where", and
			// ExecuteDataView receives the head, the tail and this list separately.
			List<pars> parslist = new List<pars>();
			parslist.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
			parslist.Add(new pars { name = "DanWeiGuid", value = DanWeiGuid });
			// Fee summary per sub-project and fee category, read once and reused by several
			// blocks; totalPrice and zjg are the sums of je_OK and zgj_OK. Each block passes its
			// own config value to GetDvValue2 alongside the sub-project match when it reads this
			// view.
			DataView FywjmxDV = ExecuteDataView("select DanWeiGCNo,fyxlb,sum(je_OK) as totalPrice,sum(zgj_OK) as zjg from PingBiao_TB_FywjMx  where ", " group by DanWeiGCNo,fyxlb", parslist);
			//清单项目合计
			if (QingBiaoCfgDL.JscwXMQDHJError)
			{
				// Computed side: the sum of ZongHeTotalPrice_OK over bill items per sub-project,
				// compared with the matching fee summary total.
				DataView DVQD = ExecuteDataView("select DanWeiGCNo,DanWeiGCName,sum(ZongHeTotalPrice_OK) as sumPrice from PingBiao_TB_QingDanItem  where ", " group by  DanWeiGCNo,DanWeiGCName", parslist);
				LoopDanWeiGC(delegate(string DanWeiGCName, string DanWeiGCNo)
				{
					// Values pass through ComFunction.ToDecimalNew with 0 as the fallback
					// argument.
					SumTotalPrice = ComFunction.ToDecimalNew(GetDvValue2(DVQD, s => Equals(s["DanWeiGCNo"], DanWeiGCNo), "sumPrice"), 0);
					TotalPrice = ComFunction.ToDecimalNew(GetDvValue2(FywjmxDV, s => Equals(s["DanWeiGCNo"], DanWeiGCNo), "totalPrice", JscwXMQDHJErrorConfig), 0);
					if (IsPriceError(SumTotalPrice, TotalPrice))
					{

						// The declared total goes to TotalPrice, the computed sum to
						// CalTotalPrice, and their difference to the adjustment field. For
						// example, items summing to 10250 against a declared 10000 give 250. Name,
						// unit and the seven price fields stay empty or zero because the error is
						// at sub-project level.
						InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价", "专业为：" + DanWeiGCName + "的清单费用总价", "分部分项工程量清单计价表", TotalPrice, SumTotalPrice, "1", "4", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
					}
				});
			}
			//测试措施项目清单费用合计
			if (QingBiaoCfgDL.JscwCSXMQDJJHJError)
			{
				// The measure total is the sum of two sources. The first is narrowed by
				// JscwCSXMQDJJHJErrorConfig1.
				DataView DVCS1 = ExecuteDataView("select DanWeiGCNo,sum(je_OK) as SumTotalPriceCS1 from PingBiao_TB_Csxm1Mx where ", JscwCSXMQDJJHJErrorConfig1 + " group by DanWeiGCNo", parslist);
				// The second query also drops rows whose quantity_ok is null or not above zero, so
				// zero-quantity measure items never add to cs2.
				DataView DVCS2 = ExecuteDataView("select DanWeiGCNo,sum(ZongHeTotalPrice_OK) as SumTotalPriceCS2 from PingBiao_TB_MeasureItem where", "  and quantity_ok is not null and quantity_ok>0 group by DanWeiGCNo", parslist);
				LoopDanWeiGC(delegate(string DanWeiGCName, string DanWeiGCNo)
				{
					decimal cs1 = ComFunction.ToDecimalNew(GetDvValue2(DVCS1, s => Equals(s["DanWeiGCNo"], DanWeiGCNo), "SumTotalPriceCS1"), 0);
					decimal cs2 = ComFunction.ToDecimalNew(GetDvValue2(DVCS2, s => Equals(s["DanWeiGCNo"], DanWeiGCNo), "SumTotalPriceCS2"), 0);
					// For example, 3000 from the first list plus 7000 from the second gives 10000.
					// That figure is compared with the fee summary row read with
					// JscwCSXMQDJJHJErrorConfig2.
					SumTotalPrice = cs1 + cs2;
					TotalPrice = ComFunction.ToDecimalNew(GetDvValue2(FywjmxDV, s => Equals(s["DanWeiGCNo"], DanWeiGCNo), "totalPrice", JscwCSXMQDJJHJErrorConfig2), 0);
					if (IsPriceError(SumTotalPrice, TotalPrice))
					{
						InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价", "专业为：" + DanWeiGCName + "的措施项目清单费用总价", "措施项目清单计价表", TotalPrice, SumTotalPrice, "1", "5", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
					}
				});
			}
			//测试其他项目合计
			if (QingBiaoCfgDL.JscwQTXMHJError)
			{
				// Other items total, filtered by JscwQTXMHJErrorConfig1, against the fee summary
				// read with JscwQTXMHJErrorConfig2.
				DataView DVQT = ExecuteDataView("select DanWeiGCNo,sum(TotalPrice_OK) as SumTotalPrice from PingBiao_TB_OtherItem  where  ", JscwQTXMHJErrorConfig1 + " group by DanWeiGCNo", parslist);
				LoopDanWeiGC(delegate(string DanWeiGCName, string DanWeiGCNo)
				{
					SumTotalPrice = ComFunction.ToDecimalNew(GetDvValue2(DVQT, s => Equals(s["DanWeiGCNo"], DanWeiGCNo), "SumTotalPrice"), 0);
					TotalPrice = ComFunction.ToDecimalNew(GetDvValue2(FywjmxDV, s => Equals(s["DanWeiGCNo"], DanWeiGCNo), "totalPrice", JscwQTXMHJErrorConfig2), 0);
					if (IsPriceError(SumTotalPrice, TotalPrice))
					{
						InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价", "专业为：" + DanWeiGCName + "的其他项目费用总价", "其他项目清单计价表", TotalPrice, SumTotalPrice, "1", "5", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
					}
				});
			}
			//人工费合价
			if (QingBiaoCfgDL.JscwJRGRGError)
			{
				// Day-work labour compares detail line totals (zhhj_OK) with the day-work header
				// amounts (je_OK). The material and machine blocks below query the same two tables
				// with their own config filters and use error types 12 and 13 instead of 11.
				DataView DVRGHJ = ExecuteDataView("select DanWeiGCNo,sum(zhhj_OK) as SumTotalPrice from PingBiao_TB_JiRiGmx   where  ", JscwJRGRGErrorConfig1 + " group by DanWeiGCNo", parslist);
				DataView DVRGBT = ExecuteDataView("select DanWeiGCNo,sum(je_OK) as totalPrice from PingBiao_TB_JiRiGBT   where ", JscwJRGRGErrorConfig2 + " group by DanWeiGCNo", parslist);
				LoopDanWeiGC(delegate(string DanWeiGCName, string DanWeiGCNo)
				{
					SumTotalPrice = ComFunction.ToDecimalNew(GetDvValue2(DVRGHJ, s => Equals(s["DanWeiGCNo"], DanWeiGCNo), "SumTotalPrice"), 0);
					TotalPrice = ComFunction.ToDecimalNew(GetDvValue2(DVRGBT, s => Equals(s["DanWeiGCNo"], DanWeiGCNo), "totalPrice"), 0);
					if (IsPriceError(SumTotalPrice, TotalPrice))
					{
						InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价", "专业为：" + DanWeiGCName + "的计日工项目人工小计", "计日工项目人工小计", TotalPrice, SumTotalPrice, "1", "11", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
					}
				});
			}
			//测试材料费合价
			if (QingBiaoCfgDL.JscwJRGCLError)
			{
				DataView DVCLHJ = ExecuteDataView("select DanWeiGCNo,sum(zhhj_OK) as SumTotalPrice from PingBiao_TB_JiRiGmx   where  ", JscwJRGCLErrorConfig1 + " group by DanWeiGCNo", parslist);
				DataView DVCLBT = ExecuteDataView("select DanWeiGCNo,sum(je_OK) as totalPrice from PingBiao_TB_JiRiGBT   where  ", JscwJRGCLErrorConfig2 + " group by DanWeiGCNo", parslist);
				LoopDanWeiGC(delegate(string DanWeiGCName, string DanWeiGCNo)
				{
					SumTotalPrice = ComFunction.ToDecimalNew(GetDvValue2(DVCLHJ, s => Equals(s["DanWeiGCNo"], DanWeiGCNo), "SumTotalPrice"), 0);
					TotalPrice = ComFunction.ToDecimalNew(GetDvValue2(DVCLBT, s => Equals(s["DanWeiGCNo"], DanWeiGCNo), "totalPrice"), 0);
					if (IsPriceError(SumTotalPrice, TotalPrice))
					{
						InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价", "专业为：" + DanWeiGCName + "的计日工项目材料小计", "计日工项目材料小计", TotalPrice, SumTotalPrice, "1", "12", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
					}
				});
			}
			//计日工机械费合价
			if (QingBiaoCfgDL.JscwJRGJXError)
			{
				DataView DVJXHJ = ExecuteDataView("select DanWeiGCNo,sum(zhhj_OK) as SumTotalPrice from PingBiao_TB_JiRiGmx   where  ", JscwJRGJXErrorConfig1 + " group by DanWeiGCNo", parslist);
				DataView DVJXBT = ExecuteDataView("select DanWeiGCNo,sum(je_OK) as totalPrice from PingBiao_TB_JiRiGBT   where  ", JscwJRGJXErrorConfig2 + " group by DanWeiGCNo", parslist);
				LoopDanWeiGC(delegate(string DanWeiGCName, string DanWeiGCNo)
				{
					SumTotalPrice = ComFunction.ToDecimalNew(GetDvValue2(DVJXHJ, s => Equals(s["DanWeiGCNo"], DanWeiGCNo), "SumTotalPrice"), 0);
					TotalPrice = ComFunction.ToDecimalNew(GetDvValue2(DVJXBT, s => Equals(s["DanWeiGCNo"], DanWeiGCNo), "totalPrice"), 0);
					if (IsPriceError(SumTotalPrice, TotalPrice))
					{
						InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价", "专业为：" + DanWeiGCName + "的计日工项目机械小计", "计日工项目机械小计", TotalPrice, SumTotalPrice, "1", "13", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
					}
				});
			}
			//计日工项目费用总价
			if (QingBiaoCfgDL.JscwJRGXMFYZJError)
			{
				// Here the day-work header sum is the computed side and the OtherItem total is the
				// declared side, one level above the labour, material and machine checks.
				DataView DVJRGZJ = ExecuteDataView(" select DanWeiGCNo,sum(je_OK) as SumTotalPrice from PingBiao_TB_JiRiGBT   where  ", JscwJRGXMFYZJErrorConfig1 + " group by DanWeiGCNo", parslist);
				DataView DVJRGXM = ExecuteDataView(" select DanWeiGCNo,sum(TotalPrice_OK) as totalPrice from PingBiao_TB_OtherItem    where  ", JscwJRGXMFYZJErrorConfig2 + " group by DanWeiGCNo", parslist);
				LoopDanWeiGC(delegate(string DanWeiGCName, string DanWeiGCNo)
				{
					SumTotalPrice = ComFunction.ToDecimalNew(GetDvValue2(DVJRGZJ, s => Equals(s["DanWeiGCNo"], DanWeiGCNo), "SumTotalPrice"), 0);
					TotalPrice = ComFunction.ToDecimalNew(GetDvValue2(DVJRGXM, s => Equals(s["DanWeiGCNo"], DanWeiGCNo), "totalPrice"), 0);
					if (IsPriceError(SumTotalPrice, TotalPrice))
					{
						InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价", "专业为：" + DanWeiGCName + "的计日工项目费用总价", "计日工项目清单计价表", TotalPrice, SumTotalPrice, "1", "14", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
					}
				});
			}
			//总承包服务费项目费用总价
			if (QingBiaoCfgDL.JscwZCBFUFXMQDJJBError)
			{
				// Service fee details are summed with no config filter; only the OtherItem side is
				// narrowed by config.
				DataView DVZCB1 = ExecuteDataView("select DanWeiGCNo,sum(je_OK) as SumTotalPrice from PingBiao_TB_ZongChengBFWFMX  where ", "  group by DanWeiGCNo", parslist);
				DataView DVZCB2 = ExecuteDataView("select DanWeiGCNo,sum(TotalPrice_OK) as totalPrice from PingBiao_TB_OtherItem where ", JscwZCBFUFXMQDJJBErrorConfig + "  group by DanWeiGCNo", parslist);
				LoopDanWeiGC(delegate(string DanWeiGCName, string DanWeiGCNo)
				{
					SumTotalPrice = ComFunction.ToDecimalNew(GetDvValue2(DVZCB1, s => Equals(s["DanWeiGCNo"], DanWeiGCNo), "SumTotalPrice"), 0);
					TotalPrice = ComFunction.ToDecimalNew(GetDvValue2(DVZCB2, s => Equals(s["DanWeiGCNo"], DanWeiGCNo), "totalPrice"), 0);
					if (IsPriceError(SumTotalPrice, TotalPrice))
					{
						InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价", "专业为：" + DanWeiGCName + "的总承包服务费项目费用总价", "总承包服务费项目清单计价表", TotalPrice, SumTotalPrice, "1", "15", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
					}
				});
			}
			//清单暂估价合计
			if (QingBiaoCfgDL.JscwQdzgjError)
			{
				// Provisional amounts in bill items (zgj_OK) are compared with the zjg sum of the
				// fee summary, read with the bill-item config. The measure-item block below
				// mirrors this with the measure config and the same error type 16.
				DataView DvQdzgj = ExecuteDataView(" select DanWeiGCNo,sum(zgj_OK) as SumTotalPrice from PingBiao_TB_QingDanItem   where", "  group by  DanWeiGCNo ", parslist);
				LoopDanWeiGC(delegate(string DanWeiGCName, string DanWeiGCNo)
				{
					SumTotalPrice = ComFunction.ToDecimalNew(GetDvValue2(DvQdzgj, s => Equals(s["DanWeiGCNo"], DanWeiGCNo), "SumTotalPrice"), 0);
					TotalPrice = ComFunction.ToDecimalNew(GetDvValue2(FywjmxDV, s => Equals(s["DanWeiGCNo"], DanWeiGCNo), "zjg", JscwXMQDHJErrorConfig), 0);
					if (IsPriceError(SumTotalPrice, TotalPrice))
					{
						InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价", "专业为：" + DanWeiGCName + "的清单暂估价合计", "清单暂估价合计", TotalPrice, SumTotalPrice, "1", "16", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
					}
				});
			}
			//措施暂估价合计
			if (QingBiaoCfgDL.JscwCszgjError)
			{
				DataView DvQdzgj = ExecuteDataView(" select DanWeiGCNo,sum(zgj_OK) as SumTotalPrice from PingBiao_TB_MeasureItem   where ", " group by  DanWeiGCNo ", parslist);
				LoopDanWeiGC(delegate(string DanWeiGCName, string DanWeiGCNo)
				{
					SumTotalPrice = ComFunction.ToDecimalNew(GetDvValue2(DvQdzgj, s => Equals(s["DanWeiGCNo"], DanWeiGCNo), "SumTotalPrice"), 0);
					TotalPrice = ComFunction.ToDecimalNew(GetDvValue2(FywjmxDV, s => Equals(s["DanWeiGCNo"], DanWeiGCNo), "zjg", JscwCSXMQDJJHJErrorConfig2), 0);
					if (IsPriceError(SumTotalPrice, TotalPrice))
					{
						InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "各项费用分项之和=各项费用总价", "专业为：" + DanWeiGCName + "的措施暂估价合计", "措施暂估价合计", TotalPrice, SumTotalPrice, "1", "16", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
					}
				});
			}
		}


		/// <summary>
		/// 测试各部分是否正确（20130-19）20130-7
		/// </summary>
		/// <param name="BiaoDuanGuid"></param>
		protected virtual void MathCheck2(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
		{
			// One comparison: two sums over the same fee summary table, filtered by two different
			// configs, per sub-project. Unlike MathCheck1, the two locals are declared inside the
			// callback.
			List<pars> parslist = new List<pars>();
			parslist.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
			parslist.Add(new pars { name = "DanWeiGuid", value = DanWeiGuid});

			//单位工程总价
			if (QingBiaoCfgDL.JscwDwgczj)
			{
				DataView DVDanWeiGCZJ1 = ExecuteDataView(" select DanWeiGCNo,sum(je_OK) as SumTotalPrice  from PingBiao_TB_FywjMx   where  ", JscwDwgczjConfig1 + " group by DanWeiGCNo", parslist);
				DataView DVDanWeiGCZJ2 = ExecuteDataView(" select DanWeiGCNo,sum(je_OK) as totalPrice from PingBiao_TB_FywjMx    where  ", JscwDwgczjConfig2 + " group by DanWeiGCNo", parslist);
				LoopDanWeiGC(delegate(string DanWeiGCName, string DanWeiGCNo)
				{
					decimal SumTotalPrice = 0;
					decimal TotalPrice = 0;
					SumTotalPrice = ComFunction.ToDecimalNew(GetDvValue2(DVDanWeiGCZJ1, s => Equals(s["DanWeiGCNo"], DanWeiGCNo), "SumTotalPrice"), 0);
					TotalPrice = ComFunction.ToDecimalNew(GetDvValue2(DVDanWeiGCZJ2, s => Equals(s["DanWeiGCNo"], DanWeiGCNo), "totalPrice"), 0);
					if (IsPriceError(SumTotalPrice, TotalPrice))
					{
						// Reported as error type 7, with the same argument layout as the
						// MathCheck1 rows.
						InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNo, "单位工程各项费用之和=总价", "专业为：" + DanWeiGCName + "的单位工程项目总价", "单位工程费汇总表", TotalPrice, SumTotalPrice, "1", "7", SumTotalPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
					}
				});
			}
		}


		/// <summary>
		/// 测试数据是否正确（20130-18）综合单价*综合工程量=工程总价（20130-5）7（20140-8）3
		/// </summary>
		/// <param name="BiaoDuanGuid"></param>
		protected virtual void MathCheck3(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
		{
			// Row-level checks. Each enabled block walks every row returned for the unit rather
			// than looping per sub-project, and DV is reassigned by each block.
			DataView DV = new DataView();
			decimal SumPrice = 0, TotalPrice = 0;
			List<pars> parslist = new List<pars>();
			parslist.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
			parslist.Add(new pars { name = "DanWeiGuid", value = DanWeiGuid });

			//1.测试清单综合小计
			if (QingBiaoCfgDL.JscwQDZJ)
			{
				StringBuilder q1 = new StringBuilder();
				// The database computes UnitPriceMultQuantity. In SQL, a NULL operand makes the
				// product NULL, which then reaches ToDecimalNew with fallback 0.
				q1.Append(@"select DanWeiGCName, DanWeiGCNo,ZongHeUnitPrice_OK as ZongHeUnitPrice,Quantity_OK as Quantity,(ZongHeUnitPrice_OK*Quantity_OK) as  UnitPriceMultQuantity
                , ZongHeTotalPrice_OK as ZongHeTotalPrice, QingDanNo,QingDanName,Unit from PingBiao_TB_QingDanItem 
                where ");
				DV = ExecuteDataView(q1.ToString(), "", parslist);
				for (int i = 0; i < DV.Count; i++)
				{
					SumPrice = ComFunction.ToDecimalNew(DV[i]["UnitPriceMultQuantity"], 0);
					TotalPrice = ComFunction.ToDecimalNew(DV[i]["ZongHeTotalPrice"], 0);
					if (IsPriceError(SumPrice, TotalPrice))
					{
						// Reports the declared total, the computed product and the difference,
						// with Quantity and ZongHeUnitPrice in the quantity and unit price fields.
						// For example, 12.5 × 80 = 1000 against a stored 1010 gives an adjustment
						// of -10.
						InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, DV[i]["DanWeiGCName"].ToString(), DV[i]["DanWeiGCNo"].ToString(), "综合单价×数量＝总价", "清单错误：编码为：" + DV[i]["QingDanNo"].ToString() ?? "", DV[i]["QingDanNo"].ToString(), TotalPrice, SumPrice, "1", "1", SumPrice - TotalPrice, DV[i]["QingDanName"].ToString(), DV[i]["Unit"].ToString(), ComFunction.ToDecimalNew(DV[i]["Quantity"], 0), ComFunction.ToDecimalNew(DV[i]["ZongHeUnitPrice"], 0), 0, 0, 0, 0, 0);
					}
				}
			}
			//2.测试措施项目(1)
			if (QingBiaoCfgDL.JscwCSXM1JE)
			{
				StringBuilder q2 = new StringBuilder();
				// js_OK is divided by 100.0 in SQL, so the product below is fl × js/100. For
				// example, fl 50000 and js 2 give 1000, which is compared with je.
				q2.Append(@"select DanWeiGCName, DanWeiGCNo,fl_OK as fl,(js_OK/100.0) as Quantity,je_OK as je ,mc ,xh ,js_OK as js from PingBiao_TB_Csxm1Mx 
                         where ");
				DV = ExecuteDataView(q2.ToString(), JscwCSXM1JEConfig, parslist);
				for (int i = 0; i < DV.Count; i++)
				{
					// Unlike the other blocks, the product is taken in C# from the values after
					// conversion.
					SumPrice = ComFunction.ToDecimalNew(DV[i]["fl"], 0) * ComFunction.ToDecimalNew(DV[i]["Quantity"], 0);
					TotalPrice = ComFunction.ToDecimalNew(DV[i]["je"], 0);
					if (IsPriceError(SumPrice, TotalPrice))
					{
						// Here fl goes into the Quantity field, and js (not divided) goes into
						// UnitPrice.
						InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, DV[i]["DanWeiGCName"].ToString(), DV[i]["DanWeiGCNo"].ToString(), "基数×费率＝金额", "措施项目一错误：项目为：" + DV[i]["mc"].ToString() ?? "", DV[i]["mc"].ToString(), TotalPrice, SumPrice, "1", "2", SumPrice - TotalPrice, DV[i]["mc"].ToString(), "", ComFunction.ToDecimalNew(DV[i]["fl"], 0), ComFunction.ToDecimalNew(DV[i]["js"], 0), 0, 0, 0, 0, 0);
					}
				}
			}
			//3.测试措施项目(2)
			if (QingBiaoCfgDL.JscwCSXM2HJ)
			{
				StringBuilder q3 = new StringBuilder();
				// Measure items are checked the same way as bill items, but identified by
				// MeasureItemName and reported as error type 3.
				q3.Append(@" select DanWeiGCName, DanWeiGCNo,ZongHeUnitPrice_OK as ZongHeUnitPrice ,Quantity_OK as Quantity,(ZongHeUnitPrice_OK * Quantity_OK)as UnitPriceMultQuantity,
                         ZongHeTotalPrice_OK as ZongHeTotalPrice,MeasureItemName,ordernum,Unit  from PingBiao_TB_MeasureItem
                         where  ");
				DV = ExecuteDataView(q3.ToString(), "", parslist);
				for (int i = 0; i < DV.Count; i++)
				{
					SumPrice = ComFunction.ToDecimalNew(DV[i]["UnitPriceMultQuantity"], 0);
					TotalPrice = ComFunction.ToDecimalNew(DV[i]["ZongHeTotalPrice"], 0);
					if (IsPriceError(SumPrice, TotalPrice))
					{
						InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, DV[i]["DanWeiGCName"].ToString(), DV[i]["DanWeiGCNo"].ToString(), "综合单价×数量＝总价", "措施项目二错误：名称为：" + DV[i]["MeasureItemName"].ToString() ?? "", DV[i]["MeasureItemName"].ToString(), TotalPrice, SumPrice, "1", "3", SumPrice - TotalPrice, DV[i]["MeasureItemName"].ToString(), DV[i]["Unit"].ToString(), ComFunction.ToDecimalNew(DV[i]["Quantity"], 0), ComFunction.ToDecimalNew(DV[i]["ZongHeUnitPrice"], 0), 0, 0, 0, 0, 0);
					}
				}
			}
			//4.测试计日工项目合价
			if (QingBiaoCfgDL.JscwJRGXMHJ)
			{
				StringBuilder q4 = new StringBuilder();
				// Day-work lines: zhdj_OK × zdsl_OK against zhhj_OK, reported as error type 18
				// with dw as the unit.
				q4.Append(@"select DanWeiGCName, DanWeiGCNo,zhdj_OK as zhdj,zdsl_OK as zdsl,(zhdj_OK*zdsl_OK) as UnitPriceMultQuantity,zhhj_OK as zhhj,mc,xh,dw from PingBiao_TB_JiRiGMX 
                         where  ");
				DV = ExecuteDataView(q4.ToString(), "", parslist);
				for (int i = 0; i < DV.Count; i++)
				{
					SumPrice = ComFunction.ToDecimalNew(DV[i]["UnitPriceMultQuantity"], 0);
					TotalPrice = ComFunction.ToDecimalNew(DV[i]["zhhj"], 0);
					if (IsPriceError(SumPrice, TotalPrice))
					{
						InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, DV[i]["DanWeiGCName"].ToString(), DV[i]["DanWeiGCNo"].ToString(), "综合单价×数量＝总价", "计日工错误：名称为：" + DV[i]["mc"].ToString() ?? "", DV[i]["mc"].ToString(), TotalPrice, SumPrice, "1", "18", SumPrice - TotalPrice, DV[i]["mc"].ToString(), DV[i]["dw"].ToString(), ComFunction.ToDecimalNew(DV[i]["zdsl"], 0), ComFunction.ToDecimalNew(DV[i]["zhdj"], 0), 0, 0, 0, 0, 0);
					}
				}
			}
			//5.测试暂估材料合价
			if (QingBiaoCfgDL.JscwZGJCLHJ)
			{
				StringBuilder q5 = new StringBuilder();
				// Provisional material lines: Dj_OK × sl_OK against hj_OK, reported as error type
				// 19.
				q5.Append(@"select DanWeiGCName, DanWeiGCNo,xh,Dj_OK as dj ,sl_OK as sl,(Dj_OK*sl_OK) as UnitPriceMultQuantity,hj_OK as hj,mc,dw from PingBiao_TB_CaiLiaoZGMX 
                       where  ");
				DV = ExecuteDataView(q5.ToString(), "", parslist);
				for (int i = 0; i < DV.Count; i++)
				{
					SumPrice = ComFunction.ToDecimalNew(DV[i]["UnitPriceMultQuantity"], 0);
					TotalPrice = ComFunction.ToDecimalNew(DV[i]["hj"], 0);
					if (IsPriceError(SumPrice, TotalPrice))
					{
						InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, DV[i]["DanWeiGCName"].ToString(), DV[i]["DanWeiGCNo"].ToString(), "综合单价×数量＝总价", "暂估材料错误：名称为：" + DV[i]["mc"].ToString() ?? "", DV[i]["mc"].ToString(), TotalPrice, SumPrice, "1", "19", SumPrice - TotalPrice, DV[i]["mc"].ToString(), DV[i]["dw"].ToString(), ComFunction.ToDecimalNew(DV[i]["sl"], 0), ComFunction.ToDecimalNew(DV[i]["dj"], 0), 0, 0, 0, 0, 0);
					}
				}
			}
			//6.发包人供应材料合价
			if (QingBiaoCfgDL.JscwJGCLHJ)
			{
				StringBuilder q6 = new StringBuilder();
				// Employer-supplied material lines: dj_OK × sl_OK against hj_OK, reported as error
				// type 20.
				q6.Append(@"select DanWeiGCName, DanWeiGCNo,xh, dj_OK as dj,sl as sl,(dj_OK*sl_OK) as UnitPriceMultQuantity,hj_OK as  hj,mc,dw from PingBiao_TB_FbrgyclMx 
                     where  ");
				DV = ExecuteDataView(q6.ToString(), "", parslist);
				for (int i = 0; i < DV.Count; i++)
				{
					SumPrice = ComFunction.ToDecimalNew(DV[i]["UnitPriceMultQuantity"], 0);
					TotalPrice = ComFunction.ToDecimalNew(DV[i]["hj"], 0);
					if (IsPriceError(SumPrice, TotalPrice))
					{
						InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, DV[i]["DanWeiGCName"].ToString(), DV[i]["DanWeiGCNo"].ToString(), "综合单价×数量＝总价", "甲供材料错误：名称为：" + DV[i]["mc"].ToString() ?? "", DV[i]["mc"].ToString(), TotalPrice, SumPrice, "1", "20", SumPrice - TotalPrice, DV[i]["mc"].ToString(), DV[i]["dw"].ToString(), ComFunction.ToDecimalNew(DV[i]["sl"], 0), ComFunction.ToDecimalNew(DV[i]["dj"], 0), 0, 0, 0, 0, 0);
					}
				}
			}
		}

		/// <summary>
		/// 测试综合单价是否由各项单价费用之和（20130-5）
		/// </summary>
		/// <param name="BiaoDuanGuid"></param>
		protected virtual void MathCheck4(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
		{
			// Checks that each composite unit price equals the sum of its five component prices,
			// row by row.
			decimal SumPrice = 0, TotalPrice = 0;
			DataView DV = new DataView();

			List<pars> parslist = new List<pars>();
			parslist.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
			parslist.Add(new pars { name = "DanWeiGuid", value = DanWeiGuid });
			if (QingBiaoCfgDL.JscwQDZHDJ)
			{
				StringBuilder q1 = new StringBuilder();
				// The five components are added in SQL, where a NULL component makes the whole sum
				// NULL. For example, 40 + 30 + 10 + 8 + 5 = 93 against a ZongHeUnitPrice of 95
				// gives an adjustment of -2.
				q1.Append(@" select DanWeiGCName,DanWeiGCNo,(LaborUnitPrice_OK+MaterialUnitPrice_OK+MachineUnitPrice_OK+OverheadUnitPrice_OK+Profit_OK) as SumPrice,ZongHeUnitPrice_OK as ZongHeUnitPrice,
                        QingDanNo,QingDanName,Unit,LaborUnitPrice_OK as LaborUnitPrice ,MaterialUnitPrice_OK as MaterialUnitPrice,
                        MachineUnitPrice_OK as MachineUnitPrice,OverheadUnitPrice_OK as OverheadUnitPrice,Profit_OK as Profit,Quantity_OK as Quantity from PingBiao_TB_QingDanItem                
                        where ");
				DV = ExecuteDataView(q1.ToString(), "", parslist);
				for (int i = 0; i < DV.Count; i++)
				{
					SumPrice = ComFunction.ToDecimalNew(DV[i]["SumPrice"], 0);
					TotalPrice = ComFunction.ToDecimalNew(DV[i]["ZongHeUnitPrice"], 0);
					if (IsPriceError(SumPrice, TotalPrice))
					{
						// The bill-item error row leaves the five component fields at zero, while
						// the measure-item row below fills them.
						InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, DV[i]["DanWeiGCName"].ToString(), DV[i]["DanWeiGCNo"].ToString(), "人工费+材料费+机械费+管理费+利润＝综合单价", "清单错误：编码为：" + DV[i]["QingDanNo"].ToString() ?? "", DV[i]["QingDanNo"].ToString(), TotalPrice, SumPrice, "1", "8", SumPrice - TotalPrice, DV[i]["QingDanName"].ToString(), DV[i]["Unit"].ToString(), ComFunction.ToDecimalNew(DV[i]["Quantity"], 0), ComFunction.ToDecimalNew(DV[i]["ZongHeUnitPrice"], 0), 0, 0, 0, 0, 0);
					}
				}
			}
			if (QingBiaoCfgDL.JscwCSXMZHDJ)
			{
				StringBuilder q2 = new StringBuilder();
				q2.Append(@" select DanWeiGCName,DanWeiGCNo,(LaborUnitPrice_OK+MaterialUnitPrice_OK+MachineUnitPrice_OK+OverheadUnitPrice_OK+Profit_OK) as SumPrice,
                                    ZongHeUnitPrice,MeasureItemName,Unit,LaborUnitPrice,MaterialUnitPrice,
                                    MachineUnitPrice,OverheadUnitPrice,Quantity,Profit from PingBiao_TB_MeasureItem                
                        where ");
				DV = ExecuteDataView(q2.ToString(), "", parslist);
				for (int i = 0; i < DV.Count; i++)
				{
					SumPrice = ComFunction.ToDecimalNew(DV[i]["SumPrice"], 0);
					TotalPrice = ComFunction.ToDecimalNew(DV[i]["ZongHeUnitPrice"], 0);
					if (IsPriceError(SumPrice, TotalPrice))
					{
						// Error type 9 carries all five component prices, so the stored row shows
						// how the sum was formed.
						InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, DV[i]["DanWeiGCName"].ToString(), DV[i]["DanWeiGCNo"].ToString(), "人工费+材料费+机械费+管理费+利润＝综合单价", "措施项目错误：名称为：" + DV[i]["MeasureItemName"].ToString() ?? "", DV[i]["MeasureItemName"].ToString(), TotalPrice, SumPrice, "1", "9", SumPrice - TotalPrice, DV[i]["MeasureItemName"].ToString(), DV[i]["Unit"].ToString(), ComFunction.ToDecimalNew(DV[i]["Quantity"], 0), ComFunction.ToDecimalNew(DV[i]["ZongHeUnitPrice"], 0), ComFunction.ToDecimalNew(DV[i]["LaborUnitPrice"], 0), ComFunction.ToDecimalNew(DV[i]["MaterialUnitPrice"], 0), ComFunction.ToDecimalNew(DV[i]["MachineUnitPrice"], 0), ComFunction.ToDecimalNew(DV[i]["OverheadUnitPrice"], 0), ComFunction.ToDecimalNew(DV[i]["Profit"], 0));
					}
				}
			}
		}

		/// <summary>
		/// 单项工程总价之和=工程总造价（20140-9）
		/// </summary>
		/// <param name="BiaoDuanGuid"></param>
		protected virtual void MathCheck5(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
		{
			List<pars> parslist = new List<pars>();
			parslist.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
			parslist.Add(new pars { name = "DanWeiGuid", value = DanWeiGuid });
			// One whole-unit comparison rather than one per sub-project.
			if (QingBiaoCfgDL.JscwGCZZJ)
			{
				decimal SumPrice = 0, TotalPrice = 0;
				DataView DV = new DataView();
				// Computed side: the sum of Je_OK over fee summary rows chosen by JscwGCZZJConfig.
				// Declared side: the sum of TouBiaoTotal over detail rows whose OrderNum is not 0.
				SumPrice = ComFunction.ToDecimalNew(ExecuteToString(" select sum(Je_OK) as sumPrice from PingBiao_TB_FywjMx  where ", JscwGCZZJConfig, parslist), 0);
				TotalPrice = ComFunction.ToDecimalNew(ExecuteToString(" select sum(TouBiaoTotal) as TotalPrice from PingBiao_TouBiao_DetailBaoJia  where ", " and OrderNum <> 0", parslist), 0);
				if (IsPriceError(SumPrice, TotalPrice))
				{
					// Adds at most one type-10 row per unit to the buffer. The sub-project name is
					// fixed and the sub-project number is left empty.
					if ((GetFilterDv(MethErrorItem.DefaultView, s => Equals(s["DanWeiGuid"], DanWeiGuid) && Equals(s["ErrorType"], "10"))).Count == 0)
					{
						InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, "单项工程", "", "单位工程总价之和=工程总造价", "单项工程总价", "单项工程费汇总表", TotalPrice, SumPrice, "1", "10", SumPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
					}

				}
			}
		}
		/// <summary>
		/// 工程量清单报价=投标函报价
		/// </summary>
		/// <param name="BiaoDuanGuid"></param>
		/// <param name="DanWeiGuid"></param>
		/// <param name="DanWeiName"></param>
		private void MathCheckTBInfo(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
		{
			List<pars> parslist = new List<pars>();
			parslist.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
			parslist.Add(new pars { name = "DanWeiGuid", value = DanWeiGuid });
			if (QingBiaoCfgDL.QingDanBJYZ)
			{
				decimal SumPrice = 0, TotalPrice = 0;
				DataView DV = new DataView();
				// Computed side: TouBiaoTotal from the opening record. Declared side: the
				// Markvalue of the bookmark with the given name.
				SumPrice = ComFunction.ToDecimalNew(ExecuteToString(" select TouBiaoTotal from pingbiao_kaibiaotoubiao  where ", "", parslist), 0);
				string s = ExecuteToString(" select Markvalue from PingBiao_TBInfoMx  where ", " and BookMarkName='投标总价'", parslist);
				// If there is no bookmark value, no comparison is made at all, rather than
				// comparing against zero.
				if (string.IsNullOrEmpty(s))
				{
					return;
				}
				// The same query runs a second time for the value that is converted.
				TotalPrice = ComFunction.ToDecimalNew(ExecuteToString(" select Markvalue from PingBiao_TBInfoMx  where ", " and BookMarkName='投标总价'", parslist), 0);
				if (IsPriceError(SumPrice, TotalPrice))
				{
					// Same guard as MathCheck5, but for error type 26. The lambda parameter is s1
					// because s is already the local string.
					if ((GetFilterDv(MethErrorItem.DefaultView, s1 => Equals(s1["DanWeiGuid"], DanWeiGuid) && Equals(s1["ErrorType"], "26"))).Count == 0)
					{
						InsertError_MathError(ref MethErrorItem, BiaoDuanGuid, DanWeiGuid, DanWeiName, "单项工程", "", "工程量清单报价=投标函报价", "工程量清单报价不等于投标函报价", "工程量清单报价不等于投标函报价", TotalPrice, SumPrice, "1", "26", SumPrice - TotalPrice, "", "", 0, 0, 0, 0, 0, 0, 0);
					}

				}
			}
		}


		/// <summary>
		/// Returns true when the computed and declared amounts differ by more than
		/// QingBiaoCfgDL.MathCheckData. A difference exactly equal to the tolerance is not an
		/// error.
		/// </summary>
		protected virtual bool IsPriceError(decimal SumTotalPrice, decimal TotalPrice)
		{
			bool boo = false;
			// In mode ChaE, MathCheckData is an absolute amount. For example, 100.5 against 100
			// with a tolerance of 0.1 differs by 0.5 and is an error.
			if (QingBiaoCfgDL.MathCheckMothed == "ChaE")
			{
				if (Math.Abs(SumTotalPrice - TotalPrice) > QingBiaoCfgDL.MathCheckData)
				{
					boo = true;
				}
			}
			else
			{
				// Any other mode is relative to the declared amount: the same pair gives 0.5/100 =
				// 0.005, which is not an error under 0.1. A declared 0 is never an error in this
				// mode, which also avoids dividing by zero.
				if (TotalPrice != 0)
				{
					if (Math.Abs((SumTotalPrice - TotalPrice) / TotalPrice) > QingBiaoCfgDL.MathCheckData)
					{
						boo = true;
					}
				}
			}
			return boo;
		}

		/// <summary>
		/// Leaves RowFilter set on the caller's view, so later reads of that view see only the
		/// matching rows. Returns an empty string when no row matches, otherwise the first match's
		/// field as text.
		/// </summary>
		protected string GetDvValue(DataView dv,string RowFilter,string Field)
		{
			dv.RowFilter = RowFilter;
			if (dv.Count == 0)
				return "";
			return dv[0][Field].ToString();
		}
		/// <summary>
		/// Null, empty text, or text that decimal.TryParse rejects all yield defaultValue. For
		/// example, "12.50" gives 12.50 and "n/a" gives the default. Parsing uses the current
		/// culture.
		/// </summary>
		protected decimal ToDecimal(object str, decimal defaultValue)
		{
			if (str == null) return defaultValue;
			if (str.ToString() == "") return defaultValue;
			decimal val;
			if (!decimal.TryParse(str.ToString(), out val))
				val = defaultValue;
			return val;
		}

		/// <summary>
		/// Restores the previous RowFilter before returning, so the view is left as it was. A null
		/// result means no row matched; a matched DBNull is returned as is.
		/// </summary>
		protected object GetDataViewValue(DataView dv,string RowFilter,string Field)
		{
			string old_RowFilter = dv.RowFilter;
			dv.RowFilter = RowFilter;
			object ret = null;
			if (dv.Count > 0)
				ret = dv[0][Field];
			dv.RowFilter = old_RowFilter;
			return ret;
		}

		/// <summary>
		/// Appends one error row to dtError. Callers pass the declared amount as TotalPrice, the
		/// computed amount as CalTotalPrice, and computed minus declared as TiaoZhengPrice.
		/// </summary>
		public void InsertError_MathError
			(ref DataTable dtError,string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCName, string DanWeiGCNO, string Formula, string TSXX, string ErrorDW, decimal TotalPrice, decimal CalTotalPrice, string ISTiaoZheng, string ErrorType, decimal TiaoZhengPrice, string Name, string Unit, decimal Quantity, decimal UnitPrice, decimal LaborUnitPrice,decimal MaterialUnitPrice,decimal MachineUnitPrice,decimal OverheadUnitPrice,decimal Profit)
		{
			// set the properties
			object[] row ={ Guid.NewGuid().ToString(), BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCName, DanWeiGCNO, Formula, TSXX, ErrorDW, TotalPrice, CalTotalPrice, ISTiaoZheng, ErrorType, TiaoZhengPrice, Name, Unit, Quantity, UnitPrice, LaborUnitPrice, MaterialUnitPrice, MachineUnitPrice, OverheadUnitPrice, Profit };
			// Rows.Add maps the array by column position, so the array order must follow the
			// column order built from fieldList. Every row gets a new Guid as RowGuid and stays in
			// memory until the unit-level CheckItem saves the table.
			dtError.Rows.Add(row);
		}

		/// <summary>
		/// Deletes stored error rows, with only the inherited BiaoDuanGuid in the parameter list;
		/// QingBiao_Reset runs the same statement.
		/// </summary>
		public void DeleteMathErrorsItems()
		{
			List<pars> parslist = new List<pars>();
			parslist.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
			ExecuteNonQuery("delete from PingBiao_Eval_MathErrors where ", "", parslist);
		}

		/// <summary>
		/// Reset hook from the base class, running the same delete as DeleteMathErrorsItems.
		/// </summary>
		public override void QingBiao_Reset()
		{
			List<pars> parslist = new List<pars>();
			parslist.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
			ExecuteNonQuery("delete from PingBiao_Eval_MathErrors where ", "", parslist);
		}
	}
}
