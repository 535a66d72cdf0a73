/*
 * Checks each bidder's fee amounts per unit project and stores one result row per fee. For each
 * fee in the list, CheckItem reads the rate set for the project (GetZBFeiLv) and the bid's priced
 * amount, base and rate. It then compares the bid amount with base times set rate after rounding
 * both to two decimals. The fee list, project settings and bid tables are loaded once per instance
 * into DataViews and filtered per call. GetTouBiaoPriced must therefore run before GetQuFeiJS and
 * GetFeiLv, which read views it loads. Every row, matching or not, is bulk-copied at the end.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Alvorio.PingBiao.QingBiao.Eco_TL
{
    public class DB_PingBiao_Eval_QuFeiCheck : QingBiaoBase
    {
        #region 数据表列表及字段列表声明
        protected string tableName = "";
        protected string fieldList = "";

        public DB_PingBiao_Eval_QuFeiCheck()
        {
            tableName = "PingBiao_Eval_QuFeiCheck";
            fieldList = "RowGuid,BiaoDuanGuid,"
                + "DanWeiGCNo,DanWeiGCName,"
                + "DanWeiGuid,DanWeiName,QuFeiName,FeiyongxLb,QuFeiJS,FeiLv,TouBiaoPriced,GuiDingFl,CalPrice,FeiYongPrice,IsOK,TiaoZhengPrice";
        }
        #endregion
        protected DataView GuiFeiListDv = null;
        protected System.Data.DataView dvGuiFeiProjectSet = null;
        /// <summary>
        /// Prefers the table returned by a parameterless GetGuiFeiList on a type the factory loads
        /// from outside. When that type is absent or returns no DataTable, it falls back to the
        /// rows with a null biaoduanguid, ordered by GuifeiId.
        /// </summary>
        protected virtual DataView GetGuiFeiList()
        {
            Type tp = this.QingBiaoFactory.GetOutDllType("QDPDFWriterDlg.QuFeiInfo");
            if (tp != null)
            {
                object obj = Activator.CreateInstance(tp);
                System.Data.DataTable dt = tp.GetMethod("GetGuiFeiList").Invoke(obj, new object[] { }) as System.Data.DataTable;
                if (dt != null) return dt.DefaultView;
            }
            return ExecuteDataView("SELECT * FROM PingBiao_Eval_GuiFeiList where biaoduanguid is null Order By GuifeiId asc");
        }
        /// <summary>
        /// Uses the same fallback pattern for the project settings table.
        /// </summary>
        protected virtual DataView GetGuiFeiProjectSet()
        {
            Type tp = this.QingBiaoFactory.GetOutDllType("QDPDFWriterDlg.QuFeiInfo");
            if (tp != null)
            {
                object obj = Activator.CreateInstance(tp);
                System.Data.DataTable dt = tp.GetMethod("GetGuiFeiProjectSet").Invoke(obj, new object[] { }) as System.Data.DataTable;
                if (dt != null) return dt.DefaultView;
            }
            return ExecuteDataView("SELECT * FROM PingBiao_Eval_GuiFeiProjectSet where biaoduanguid is null ");
        }
        public double GetZBFeiLv(string guifeitype,string GuifeiLb,string BiaoDuanGuid, string DanWeiGcNO)
        {
            List<pars> pars = new List<pars>();
            pars.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });

            // Both views are cached on the instance. The filters below go into local views, so
            // the caches stay whole for later calls.
            if (GuiFeiListDv == null)
                GuiFeiListDv = GetGuiFeiList();
            if (dvGuiFeiProjectSet == null)
                dvGuiFeiProjectSet = ExecuteDataView("SELECT  BelongXiaQuCode,OperateUserName,OperateDate,Row_ID,YearFlag,RowGuid,BiaoDuanGuid,DanWeiGcNO,DanWeiGcName,Guifei1,Guifei2,Guifei3,Guifei4,Guifei5,Guifei6,Guifei7,Guifei8,Guifei9,Guifei10,Guifei11,Guifei12,Guifei13,Guifei14,Guifei15,Guifei16,Guifei17,Guifei18,Guifei19,Guifei20,Guifei21 FROM PingBiao_Eval_GuiFeiProjectSet WHERE ", "", pars);

            // Equals on the cell object matches only when the column holds strings equal to the
            // arguments; a numeric column never equals a string argument.
            DataView feeDv = GetFilterDv(GuiFeiListDv, s => s["GuifeiLb"].Equals(GuifeiLb) && s["guifeitype"].Equals(guifeitype));
            DataView projectDv = GetFilterDv(dvGuiFeiProjectSet, s => s["DanWeiGCNo"].Equals(DanWeiGcNO));
            if (feeDv.Count == 0) return 0;
            // The fee's GuiFeiId picks the settings column, so id 3 reads GuiFei3. DataTable
            // column lookup falls back to a case-insensitive match, so this finds Guifei3 from the
            // query above.
            string GuiFeiName = "GuiFei" + feeDv[0]["GuiFeiId"];
            string GuiFeiValue = "";
            if (projectDv.Count > 0 && !string.IsNullOrEmpty(projectDv[0][GuiFeiName].ToString()))
                GuiFeiValue = projectDv[0][GuiFeiName].ToString();
            double dbFL = 0;
            // An empty, missing or non-numeric value leaves the rate at 0, as does a fee absent
            // from the list.
            double.TryParse(GuiFeiValue, out dbFL);
            return dbFL;
        }
        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            if (GuiFeiListDv == null)
                GuiFeiListDv = GetGuiFeiList();
            DataTable dtDBErrors = BeginInsert(tableName, fieldList);
            // Walks the underlying table rows, so a sort or filter on GuiFeiListDv changes neither
            // the order nor the set of fees.
            for (int i = 0; i < GuiFeiListDv.Table.Rows.Count; i++)
            {
                string Name = GuiFeiListDv.Table.Rows[i]["GuifeiName"].ToString();
                string Type = GuiFeiListDv.Table.Rows[i]["GuifeiType"].ToString();
                string LB = GuiFeiListDv.Table.Rows[i]["GuifeiLb"].ToString();
                // GetTouBiaoPriced is called before GetQuFeiJS and GetFeiLv because it loads the
                // cached views they filter.
                double ZBFL = GetZBFeiLv(Type, LB, BiaoDuanGuid, DanWeiGCNo);
                double price = GetTouBiaoPriced(Type, LB, DanWeiGuid, DanWeiGCNo);
                double QuFeiJS = GetQuFeiJS(Type, LB, DanWeiGuid, DanWeiGCNo);
                double FeiLv=   GetFeiLv(Type, LB, DanWeiGuid, DanWeiGCNo);
                double GuiFeiPrice =GetFeiYongPrice(Type, LB, DanWeiGuid, DanWeiGCNo);
                // The calculated fee is base times set rate; for example, base 100000 and rate
                // 0.03 give 3000.
                double Price = GuiFeiPrice * ZBFL;
                decimal dbPrice = ComFunction.ToDecimalNew(price, 0);
                decimal dbGuifeiprice = ComFunction.ToDecimalNew(Price, 0);
                string IsOK = "1";
                double tiaozhengPrice = 0;
                // Both amounts are rounded to two decimals, away from zero, before comparing. For
                // example, bid 2990 against 3000 gives IsOK "0" and an adjustment of 10, which is
                // calculated minus bid.
                if (Math.Round(dbPrice, 2, MidpointRounding.AwayFromZero) != Math.Round(dbGuifeiprice, 2, MidpointRounding.AwayFromZero))
                {
                    IsOK = "0";
                    tiaozhengPrice = Convert.ToDouble(Math.Round(dbGuifeiprice, 2, MidpointRounding.AwayFromZero) - Math.Round(dbPrice, 2, MidpointRounding.AwayFromZero));
                }
                InsertError_QuFei(ref dtDBErrors, BiaoDuanGuid, DanWeiGCNo, DanWeiGCName, DanWeiGuid, DanWeiName, Name,LB, QuFeiJS, FeiLv,  Convert.ToDouble( Math.Round(dbPrice, 2, MidpointRounding.AwayFromZero)), ZBFL, Convert.ToDouble(Math.Round(dbGuifeiprice, 2, MidpointRounding.AwayFromZero)), GuiFeiPrice, IsOK, tiaozhengPrice);

            }
            ExecDBSaveTable_SqlBulkCopy(dtDBErrors, tableName, 500, fieldList);


        }
        /// <summary>
        /// Values fill columns by position in fieldList order. The rounded bid amount goes to
        /// TouBiaoPriced, the set rate to GuiDingFl, the rounded calculated fee to CalPrice and the
        /// base to FeiYongPrice.
        /// </summary>
        public void InsertError_QuFei(ref DataTable dtError, string BiaoDuanGuid,
            string DanWeiGCNo, string DanWeiGCName, string DanWeiGuid, string DanWeiName,string QuFeiName,string FeiyongxLb,double QuFeiJS ,double FeiLv,double TouBiaoPriced,double GuiDingFl, double CalPrice,double FeiYongPrice,string IsOK,double TiaoZhengPrice)
        {

            object[] _values ={ Guid.NewGuid().ToString(), BiaoDuanGuid, DanWeiGCNo, DanWeiGCName,DanWeiGuid, DanWeiName,QuFeiName,FeiyongxLb,QuFeiJS ,FeiLv,TouBiaoPriced,GuiDingFl, CalPrice,FeiYongPrice,IsOK,TiaoZhengPrice};
            dtError.Rows.Add(_values);
        }
        public override void QingBiao_Reset()
        {
            List<pars> pars = new List<pars>();
            pars.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            // Follows the same delete pattern as the other reset: the text ends at WHERE and the
            // section GUID is passed as a parameter.
            ExecuteNonQuery("DELETE FROM PingBiao_Eval_QuFeiCheck WHERE  ", "", pars);
        }
        /// <summary>
        /// The bid fee table, the other-item detail rows and their base column. Each is loaded on
        /// first use for the current section, then reused for later calls on this instance, with
        /// filters picking the rows.
        /// </summary>
        public DataView FeiYongWjDv = null;
        public DataView OtherItemDV = null;
        public DataView QuFeiJSDv = null;
        protected virtual double GetTouBiaoPriced(string GuifeiType, string GuifeiLb, string DanWeiGuid, string DanWeiGCNo)
        {
            List<pars> pars = new List<pars>();
            pars.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });

            double result = 0;
            // Type "1" fees read TotalPrice from the fee table, matched by FeiYongXType, project
            // and bidder. Type "2" fees read Je from the Csxm1Mx details, matched by Xmlb. Any
            // other type gives 0.
            if (GuifeiType == "1")
            {
                if (FeiYongWjDv == null)
                    FeiYongWjDv = ExecuteDataView("SELECT * FROM PingBiao_TB_FeiYongWJ where ", "", pars);
                DataView dv = GetFilterDv(FeiYongWjDv, s => s["FeiYongXType"].Equals(GuifeiLb) && s["DanWeiGCNo"].Equals(DanWeiGCNo) && s["DanWeiGuid"].Equals(DanWeiGuid));
                if (dv.Count > 0)
                {
                    double.TryParse(dv[0]["TotalPrice"].ToString(), out result);

                }

            }
            else if (GuifeiType == "2")
            {
                if (OtherItemDV == null)
                    OtherItemDV = ExecuteDataView("SELECT * FROM PingBiao_TB_Csxm1Mx where ", "", pars);
                // QuFeiJSDv is loaded here, not in GetQuFeiJS, so the base lookup depends on this
                // method having run first.
                if (QuFeiJSDv == null)
                    QuFeiJSDv = ExecuteDataView("SELECT  Xmlb,Js,DanWeiGCNo,DanWeiGuid  FROM PingBiao_TB_Csxm1Mx WHERE   ", "", pars);
                DataView dv = GetFilterDv(OtherItemDV, s => s["Xmlb"].Equals(GuifeiLb) && s["DanWeiGCNo"].Equals(DanWeiGCNo) && s["DanWeiGuid"].Equals(DanWeiGuid));
                if (dv.Count > 0)
                    double.TryParse(dv[0]["Je"].ToString(), out result);
            }
            return result;
        }
        protected virtual double GetQuFeiJS(string GuifeiType, string GuifeiLb, string DanWeiGuid, string DanWeiGCNo)
        {
            double result = 0;
            if (GuifeiType == "1")
            {
                // FeiYongWjDv is not loaded here, so this filter relies on GetTouBiaoPriced having
                // filled it already.
                DataView dv = GetFilterDv(FeiYongWjDv, s => s["FeiYongXType"].Equals(GuifeiLb) && s["DanWeiGCNo"].Equals(DanWeiGCNo) && s["DanWeiGuid"].Equals(DanWeiGuid));
                if (dv.Count > 0)
                {
                    double.TryParse(dv[0]["QuFeiJS"].ToString(), out result);
                }

            }
            else if (GuifeiType == "2")
            {
                DataView dv = GetFilterDv(QuFeiJSDv, s => s["Xmlb"].Equals(GuifeiLb) && s["DanWeiGCNo"].Equals(DanWeiGCNo) && s["DanWeiGuid"].Equals(DanWeiGuid));
                if (dv.Count > 0)
                    double.TryParse(dv[0]["Js"].ToString(), out result);
            }
            return result;
        }
        protected virtual double GetFeiLv(string GuifeiType, string GuifeiLb, string DanWeiGuid, string DanWeiGCNo) 
        {
            double result = 0;
            if (GuifeiType == "1")
            {
                DataView dv = GetFilterDv(FeiYongWjDv, s => s["FeiYongXType"].Equals(GuifeiLb) && s["DanWeiGCNo"].Equals(DanWeiGCNo) && s["DanWeiGuid"].Equals(DanWeiGuid));
                if (dv.Count > 0)
                {
                    double.TryParse(dv[0]["FeiLv"].ToString(), out result);
                    // The stored figure is divided by 100, so 3.5 becomes 0.035.
                    result /= 100;

                }

            }
            else if (GuifeiType == "2")
            {
                double je = 0;
                double js = 0;
                DataView dv = GetFilterDv(OtherItemDV, s => s["Xmlb"].Equals(GuifeiLb) && s["DanWeiGCNo"].Equals(DanWeiGCNo) && s["DanWeiGuid"].Equals(DanWeiGuid));
                if (dv.Count > 0)
                    double.TryParse(dv[0]["Je"].ToString(), out je);
                DataView dv1 = GetFilterDv(QuFeiJSDv, s => s["Xmlb"].Equals(GuifeiLb) && s["DanWeiGCNo"].Equals(DanWeiGCNo) && s["DanWeiGuid"].Equals(DanWeiGuid));
                if (dv1.Count > 0)
                    double.TryParse(dv1[0]["Js"].ToString(), out js);
                // For type "2" the rate is derived as amount over base, for example 3500 / 100000
                // = 0.035. A zero or missing base gives 0 instead of dividing by zero.
                if (js != 0)
                    result = je / js;
                else
                    result = 0;
            }
            return result;
        }
        /// <summary>
        /// The fee price used in CheckItem is the base itself, so the calculated fee is base times
        /// the set rate.
        /// </summary>
        protected virtual double GetFeiYongPrice(string GuifeiType, string GuifeiLb, string DanWeiGuid, string DanWeiGCNo) 
        {
            return GetQuFeiJS(GuifeiType, GuifeiLb, DanWeiGuid, DanWeiGCNo);
        }
    }

}
