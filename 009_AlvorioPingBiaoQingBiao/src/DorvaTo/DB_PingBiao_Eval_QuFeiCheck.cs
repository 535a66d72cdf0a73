/*
 * Checks, for each fee item in the fee list, the amount a bidder entered against a recomputed
 * amount, and writes one result row per item into PingBiao_Eval_QuFeiCheck. CheckItem drives the
 * work for one bidder's sub-project: it loads the fee list, then for each item reads the standard
 * rate, the bid amount, the calculation base and the rate, and compares the bid with base times
 * standard rate to the cent. Looked-up data is held in view fields that are loaded on first use
 * and reused by later items and calls. For each item GetTouBiaoPriced has to run before GetQuFeiJS
 * and GetFeiLv, because it loads the views those two read.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System;
using System.Web;


namespace Alvorio.PingBiao.QingBiao.DorvaTo
{
/// <summary>
	/// This object represents the properties and methods of a QuFee.
	/// </summary>
    public class DB_PingBiao_Eval_QuFeiCheck : QingBiaoBase
    {
        /// <summary>
        /// Target table and its column list. CheckItem builds its batch from them and bulk-saves
        /// with the same list, so the list order must match the value order in InsertError_QuFei.
        /// </summary>
        protected string tableName = "";
        protected string fieldList = "";

        public DB_PingBiao_Eval_QuFeiCheck()
            : base()
        {
            tableName = "PingBiao_Eval_QuFeiCheck";
            fieldList = "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,QuFeiName,FeiyongxLb,QuFeiJS,FeiLv,TouBiaoPriced,GuiDingFl,CalPrice,FeiYongPrice,IsOK,TiaoZhengPrice";
        }

        /// <summary>
        /// Cached fee-list and project-set views. They stay null until first needed and are then
        /// reused by every later call on this instance.
        /// </summary>
        protected System.Data.DataView GuiFeiListDv = null;
        protected System.Data.DataView dvGuiFeiProjectSet = null;
        protected virtual System.Data.DataView GetGuiFeiList()
        {
            // When the external type resolves, its GetGuiFeiList is invoked by reflection on a new
            // instance. Only a null or non-DataTable result falls through to the database query.
            Type tt = QingBiaoFactory.GetOutDllType("QDPDFWriterDlg.QuFeiInfo");
            if (tt != null)
            {
                object p = Activator.CreateInstance(tt);
                DataTable dt = tt.GetMethod("GetGuiFeiList").Invoke(p, new object[] { }) as System.Data.DataTable;
                if (dt != null) return dt.DefaultView;
            }


            //find out the data ..
            string sql = @"SELECT * FROM PingBiao_Eval_GuiFeiList where biaoduanguid is null Order By GuifeiId asc";
            // The fallback reads only rows whose biaoduanguid is null, in GuifeiId order, and
            // CheckItem walks the table in that order.
            return base.ExecuteDataView(sql);
        }

        /// <summary>
        /// Uses the same external-then-database lookup as GetGuiFeiList, for the project-set table.
        /// </summary>
        protected virtual System.Data.DataView GetGuiFeiProjectSet()
        {
            Type tt = QingBiaoFactory.GetOutDllType("QDPDFWriterDlg.QuFeiInfo");
            if (tt != null)
            {
                object p = Activator.CreateInstance(tt);
                DataTable dt = tt.GetMethod("GetGuiFeiProjectSet").Invoke(p, new object[] { }) as System.Data.DataTable;
                if (dt != null) return dt.DefaultView;
            }

            //find out the data ..
            string sql = @"SELECT * FROM PingBiao_Eval_GuiFeiProjectSet where biaoduanguid is null ";
            return base.ExecuteDataView(sql);
        }

        /// <summary>
        /// Returns the standard rate set for one fee item on one sub-project. It returns 0 when the
        /// item is not in the list, the sub-project has no set row, or the cell is empty or not a
        /// number.
        /// </summary>
        public double GetZBFeiLv(string guifeitype, string GuifeiLb, string BiaoDuanGuid, string DanWeiGcNO)
        {
            List<pars> parLoc = new List<pars>();
            parLoc.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            if (GuiFeiListDv == null) GuiFeiListDv = GetGuiFeiList();
            // Loaded once, with the first call's BiaoDuanGuid as parameter. Later calls reuse
            // those rows whatever section they pass.
            if (dvGuiFeiProjectSet == null) dvGuiFeiProjectSet = base.ExecuteDataView(@"SELECT  BelongXiaQuCode,OperateUserName,OperateDate,Row_ID,YearFlag,RowGuid,BiaoDuanGuid,DanWeiGcNO,DanWeiGcName,Guifei1,Guifei2,Guifei3,Guifei4,Guifei5,Guifei6,Guifei7,Guifei8,Guifei9,Guifei10,Guifei11,Guifei12,Guifei13,Guifei14,Guifei15,Guifei16,Guifei17,Guifei18,Guifei19,Guifei20,Guifei21 FROM PingBiao_Eval_GuiFeiProjectSet WHERE ", "", parLoc);
            // The filtered list is kept in a local view, so the cached list stays whole for later
            // calls. CheckItem iterates GuiFeiListDv.Table.Rows, the underlying table.
            DataView dvList = GetFilterDv(GuiFeiListDv, s => object.Equals(s["GuifeiLb"], GuifeiLb) && object.Equals(s["guifeitype"], guifeitype));
            // The project-set view is narrowed by sub-project number into a local view, so the
            // cached set stays whole for later calls.
            DataView dvProjectSet = GetFilterDv(dvGuiFeiProjectSet, s => object.Equals(s["DanWeiGCNo"], DanWeiGcNO));
            if (dvList.Count == 0) return 0;
            // The rate sits in a column named after the item's id, so GuiFeiId 7 selects column
            // GuiFei7. Only the first matching list row and the first set row are used.
            string dc = "GuiFei" + dvList[0]["GuiFeiId"];
            string gdfl = "";
            if (dvProjectSet.Count > 0 && !string.IsNullOrEmpty(dvProjectSet[0][dc].ToString()))
                gdfl = dvProjectSet[0][dc].ToString();
            double gdvalue = 0d;
            // A failed parse leaves gdvalue at 0, so a non-numeric cell reads as rate 0.
            double.TryParse(gdfl, out gdvalue);
            return gdvalue;
        }

        /// <summary>
        /// Builds and saves one result row per fee-list row for a single bidder and sub-project.
        /// </summary>
        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            if (GuiFeiListDv == null) GuiFeiListDv = GetGuiFeiList();
            // BeginInsert supplies the batch table for tableName and fieldList. Rows collect there
            // and reach the database only in the bulk save after the loop.
            DataTable dt = BeginInsert(tableName, fieldList);

            // Walks the underlying table rather than a filtered view, so every loaded fee item is
            // checked.
            for (int i = 0; i < GuiFeiListDv.Table.Rows.Count; i++)
            {
                string QuFeiName = GuiFeiListDv.Table.Rows[i]["GuifeiName"].ToString();
                string guifeitype = GuiFeiListDv.Table.Rows[i]["GuifeiType"].ToString();
                string GuifeiLb = GuiFeiListDv.Table.Rows[i]["GuifeiLb"].ToString();
                double quFeiBiaoZhun = GetZBFeiLv(guifeitype, GuifeiLb, BiaoDuanGuid, DanWeiGCNo);
                // Must come before GetQuFeiJS and GetFeiLv, because for type 1 and 2 items it
                // loads the views those methods filter.
                double TouBiaoPriced = GetTouBiaoPriced(guifeitype, GuifeiLb, DanWeiGuid, DanWeiGCNo);
                double QuFeiJS = GetQuFeiJS(guifeitype, GuifeiLb, DanWeiGuid, DanWeiGCNo);
                double FeiLv = GetFeiLv(guifeitype, GuifeiLb, DanWeiGuid, DanWeiGCNo);
                double FeiYongPrice = GetFeiYongPrice(guifeitype, GuifeiLb, DanWeiGuid, DanWeiGCNo);
                // FeiYongPrice is the calculation base, so the expected amount is base times
                // standard rate: a base of 12000 at rate 0.03 gives 360.
                double CalPrice = FeiYongPrice * quFeiBiaoZhun;
                Decimal ouTouBiaoPriced = ComFunction.ToDecimalNew(TouBiaoPriced, decimal.Zero);
                Decimal CaOPrice = ComFunction.ToDecimalNew(CalPrice, decimal.Zero);
                string isOK = "1";
                double TiaoZhengPrice = 0;
                // Both amounts are rounded to cents with halves going away from zero before they
                // are compared, so 360.004 and 359.995 both become 360.00 and match.
                if (Math.Round(ouTouBiaoPriced, 2, MidpointRounding.AwayFromZero) != Math.Round(CaOPrice, 2, MidpointRounding.AwayFromZero))
                {
                    isOK = "0";
                    // The adjustment is expected minus bid and keeps its sign: expected 360.00
                    // with a bid of 355.50 gives 4.50, and a bid of 365.00 gives -5.00.
                    TiaoZhengPrice = Convert.ToDouble(Math.Round(CaOPrice, 2, MidpointRounding.AwayFromZero) - Math.Round(ouTouBiaoPriced, 2, MidpointRounding.AwayFromZero));
                }
                // The stored bid and calculated amounts are the rounded values, and the standard
                // rate goes into the GuiDingFl column.
                InsertError_QuFei(ref dt, BiaoDuanGuid, DanWeiGCNo, DanWeiGCName, DanWeiGuid, DanWeiName, QuFeiName, GuifeiLb, QuFeiJS, FeiLv, Convert.ToDouble(Math.Round(ouTouBiaoPriced, 2, MidpointRounding.AwayFromZero)), quFeiBiaoZhun, Convert.ToDouble(Math.Round(CaOPrice, 2, MidpointRounding.AwayFromZero)), FeiYongPrice, isOK, TiaoZhengPrice);
            }
            // Writes the whole batch by bulk copy in batches of 500 rows, using the same column
            // list.
            base.ExecDBSaveTable_SqlBulkCopy(dt, tableName, 500, fieldList);
        }

        /// <summary>
        /// Appends one result row, with a new GUID as RowGuid for each call.
        /// </summary>
        public void InsertError_QuFei(ref DataTable dtError, string BiaoDuanGuid, string DanWeiGCNo, string DanWeiGCName, string DanWeiGuid, string DanWeiName, string QuFeiName, string FeiyongxLb, double QuFeiJS, double FeiLv, double TouBiaoPriced, double GuiDingFl, double CalPrice, double FeiYongPrice, string IsOK, double TiaoZhengPrice)
        {
            // Values are matched to columns by position, so this order must stay in step with
            // fieldList.
            object[] rowValues = {
                                     System.Guid.NewGuid().ToString(),
                                     BiaoDuanGuid,
            DanWeiGCNo,
            DanWeiGCName,
                                     DanWeiGuid,
                                     DanWeiName,
                                     QuFeiName,
            FeiyongxLb,
                                     QuFeiJS,
                                     FeiLv,
                                     TouBiaoPriced,
                                     GuiDingFl,
                                     CalPrice,
            FeiYongPrice,
                                     IsOK,
                                     TiaoZhengPrice                                
                                };
            dtError.Rows.Add(rowValues);
        }

        /// <summary>
        /// Deletes the stored check rows for the current BiaoDuanGuid, which is passed as a
        /// parameter rather than joined into the SQL text.
        /// </summary>
        public override void QingBiao_Reset()
        {
            List<pars> parLoc = new List<pars>();
            parLoc.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            base.ExecuteNonQuery("DELETE FROM PingBiao_Eval_QuFeiCheck WHERE", "", parLoc);
        }

        //获取投标文件中的费用
        protected virtual double GetTouBiaoPriced(string GuifeiType, string GuifeiLb, string DanWeiGuid, string DanWeiGCNo)
        {
            // Type 1 items take TotalPrice from the fee-file table and type 2 items take Je from
            // the measure-item table. Any other type, a missing row or an unparsable value gives
            // 0.
            List<pars> parLoc = new List<pars>();
            parLoc.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            double dOut = 0;
            if (GuifeiType == "1")
            {
                // Each view is loaded for the whole section on first use and afterwards only
                // filtered in memory.
                if (FeiYongWjDv == null)
                    FeiYongWjDv = base.ExecuteDataView("SELECT * FROM PingBiao_TB_FeiYongWJ where", "", parLoc);
                // object.Equals matches only when the stored value is a string equal to the
                // argument, so a DBNull or non-string cell never matches.
                DataView dvRows = GetFilterDv(FeiYongWjDv, s => object.Equals(s["FeiYongXType"], GuifeiLb) && object.Equals(s["DanWeiGCNo"], DanWeiGCNo) && object.Equals(s["DanWeiGuid"], DanWeiGuid));
                if (dvRows.Count > 0)
                {
                    double.TryParse(dvRows[0]["TotalPrice"].ToString(), out dOut);
                }
            }
            else if (GuifeiType == "2")
            {
                if (OtherItemDV == null)
                    OtherItemDV = base.ExecuteDataView(@"SELECT * FROM PingBiao_TB_Csxm1Mx where", "", parLoc);
                // Loaded here because GetQuFeiJS reads this view for type 2 items but does not
                // load it itself.
                if (QuFeiJSDv == null)
                    QuFeiJSDv = base.ExecuteDataView(@"SELECT  Xmlb,Js,DanWeiGCNo,DanWeiGuid  FROM PingBiao_TB_Csxm1Mx WHERE  ", "", parLoc);
                DataView dvRows = GetFilterDv(OtherItemDV, s => object.Equals(s["Xmlb"], GuifeiLb) && object.Equals(s["DanWeiGCNo"], DanWeiGCNo) && object.Equals(s["DanWeiGuid"], DanWeiGuid));
                if (dvRows.Count > 0) double.TryParse(dvRows[0]["Je"].ToString(), out dOut);
            }
            return dOut;
        }

        //获取取费基数 
        protected virtual double GetQuFeiJS(string GuifeiType, string GuifeiLb, string DanWeiGuid, string DanWeiGCNo)
        {
            // Reads the calculation base from the views loaded by GetTouBiaoPriced: QuFeiJS for
            // type 1 and Js for type 2. It returns 0 when nothing matches.
            double dOut = 0;
            if (GuifeiType == "1")
            {
                DataView dvRows = GetFilterDv(FeiYongWjDv, s => object.Equals(s["FeiYongXType"], GuifeiLb) && object.Equals(s["DanWeiGCNo"], DanWeiGCNo) && object.Equals(s["DanWeiGuid"], DanWeiGuid));
                if (dvRows.Count > 0)
                {
                    double.TryParse(dvRows[0]["QuFeiJS"].ToString(), out dOut);

                }
            }
            else if (GuifeiType == "2")
            {
                DataView dvRows = GetFilterDv(QuFeiJSDv, s => object.Equals(s["Xmlb"], GuifeiLb) && object.Equals(s["DanWeiGCNo"], DanWeiGCNo) && object.Equals(s["DanWeiGuid"], DanWeiGuid));
                if (dvRows.Count > 0) double.TryParse(dvRows[0]["Js"].ToString(), out dOut);
            }
            return dOut;
        }

        public System.Data.DataView FeiYongWjDv = null;
        public System.Data.DataView OtherItemDV = null;
        public System.Data.DataView QuFeiJSDv = null;
        //获取费率
        protected virtual double GetFeiLv(string GuifeiType, string GuifeiLb, string DanWeiGuid, string DanWeiGCNo)
        {
            double dOut = 0;
            if (GuifeiType == "1")
            {
                DataView dvRows = GetFilterDv(FeiYongWjDv, s => object.Equals(s["FeiYongXType"], GuifeiLb) && object.Equals(s["DanWeiGCNo"], DanWeiGCNo) && object.Equals(s["DanWeiGuid"], DanWeiGuid));
                if (dvRows.Count > 0)
                {
                    double.TryParse(dvRows[0]["FeiLv"].ToString(), out dOut);
                    // Turns the stored percentage into a fraction, so a stored 3.5 returns 0.035.
                    dOut = dOut / 100;
                }
            }
            else if (GuifeiType == "2")
            {
                DataView dvRows = GetFilterDv(OtherItemDV, s => object.Equals(s["Xmlb"], GuifeiLb) && object.Equals(s["DanWeiGCNo"], DanWeiGCNo) && object.Equals(s["DanWeiGuid"], DanWeiGuid));
                if (dvRows.Count > 0) double.TryParse(dvRows[0]["Fl"].ToString(), out dOut);
                // This runs even when no row matched, but dOut is then still 0, so the result
                // stays 0.
                dOut = dOut / 100;
            }
            return dOut;
        }

        //获取取费基数 
        protected virtual double GetFeiYongPrice(string GuifeiType, string GuifeiLb, string DanWeiGuid, string DanWeiGCNo)
        {

            // The fee amount is the calculation base itself, so in CheckItem the expected amount
            // is GetQuFeiJS times the standard rate.
            return GetQuFeiJS(GuifeiType, GuifeiLb, DanWeiGuid, DanWeiGCNo);
        }
    }
}
