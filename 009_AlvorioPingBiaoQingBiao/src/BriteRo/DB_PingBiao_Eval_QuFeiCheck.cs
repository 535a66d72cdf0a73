/*
 * Checks one kind of fee item for each bidder's sub-project and stores one result row per fee
 * item. CheckItem walks the fee-item list and, for each item, takes the tender rate from
 * GetZBFeiLv, the bid amount from GetTouBiaoPriced, and the base and rate from GetQuFeiJS and
 * GetFeiLv. It multiplies the base by the tender rate and compares the product with the bid amount
 * to two decimals. Lookups share lazily loaded DataView caches that live as long as the instance.
 * GetTouBiaoPriced must run before GetQuFeiJS and GetFeiLv for a given fee type, because only it
 * fills the views those two filter.
 */
using System;
using Alvorio.PingBiao.QingBiao;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Transactions;
using System.Reflection;

namespace Alvorio.PingBiao.QingBiao.BriteRo
{
    /// <summary>
    /// Overrides the base check hooks CheckItem and QingBiao_Reset. Inherited helpers run the
    /// queries and buffer the bulk inserts.
    /// </summary>
    public class DB_PingBiao_Eval_QuFeiCheck : QingBiaoBase
    {
        /// <summary>
        /// tableName and fieldList are set once in the constructor and shared by BeginInsert, the
        /// bulk save and InsertError_QuFei. The column order in fieldList fixes the order of values
        /// in each inserted row.
        /// </summary>
        protected string tableName = "";
        protected string fieldList = "";


        /// <summary>
        /// Filled once per instance by GetGuiFeiList, then reused by every later GetZBFeiLv and
        /// CheckItem call.
        /// </summary>
        protected DataView GuiFeiListDv = null;//规费缩略表信息
        /// <summary>
        /// Loaded by GetZBFeiLv on its first call only; later calls reuse it whatever BiaoDuanGuid
        /// they pass.
        /// </summary>
        protected DataView dvGuiFeiProjectSet = null;//规费工程设置表

        /// <summary>
        /// 规费清单
        /// </summary>
        public DataView FeiYongWjDv = null;

        #region 费用计算书

        /// <summary>
        /// 费用计算书
        /// </summary>
        public DataView OtherItemDV = null;//核查计算书工程
        /// <summary>
        /// Same table as OtherItemDV but only the Xmlb, Js, DanWeiGCNo and DanWeiGuid columns;
        /// GetQuFeiJS reads the base amount from it for type "2" items.
        /// </summary>
        public DataView QuFeiJSDv = null;//其他项目计算书信息
        #endregion

        /// <summary>
        /// 核查规费
        /// </summary>
        public DB_PingBiao_Eval_QuFeiCheck()
        {
            // fieldList has 16 columns, and InsertError_QuFei builds its value array in the same
            // order.
            tableName = "PingBiao_Eval_QuFeiCheck";
            fieldList = "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,QuFeiName,FeiyongxLb,"
            + "QuFeiJS,FeiLv,TouBiaoPriced,GuiDingFl,CalPrice,FeiYongPrice,IsOK,TiaoZhengPrice";
        }


        /// <summary>
        /// Prefers a fee list supplied by an external type loaded by the factory and falls back to
        /// the database when that type or its result is missing.
        /// </summary>
        protected virtual DataView GetGuiFeiList()
        {
            // A null result means no external type is available, so the database query below is
            // used.
            Type quFeiHandler = this.QingBiaoFactory.GetOutDllType("QDPDFWriterDlg.QuFeiInfo");

            if (quFeiHandler != null)
            {
                // Needs a public parameterless constructor, and the method is invoked with no
                // arguments; a result that is not a DataTable becomes null through "as".
                object quFeiObj = Activator.CreateInstance(quFeiHandler);
                DataTable feiList = quFeiHandler.GetMethod("GetGuiFeiList").Invoke(quFeiObj, new object[] { }) as DataTable;
                if (feiList != null) { return feiList.DefaultView; }
            }
            // The fallback reads only rows with a null biaoduanguid, ordered by GuifeiId.
            return ExecuteDataView("SELECT * FROM PingBiao_Eval_GuiFeiList where biaoduanguid is null Order By GuifeiId asc");
        }

        /// <summary>
        /// 获取工程设置表
        /// </summary>
        /// <returns></returns>
        protected virtual DataView GetGuiFeiProjectSet()
        {
            // Follows the same external-type-then-database pattern as GetGuiFeiList, calling
            // GetGuiFeiProjectSet instead.
            Type quFeiHandler = this.QingBiaoFactory.GetOutDllType("QDPDFWriterDlg.QuFeiInfo");

            if (quFeiHandler != null)
            {
                object quFeiObj = Activator.CreateInstance(quFeiHandler);
                DataTable feiList = quFeiHandler.GetMethod("GetGuiFeiProjectSet").Invoke(quFeiObj, new object[] { }) as DataTable;
                if (feiList != null) { return feiList.DefaultView; }
            }

            // The fallback reads only rows with a null biaoduanguid.
            return ExecuteDataView("SELECT * FROM PingBiao_Eval_GuiFeiProjectSet where biaoduanguid is null ");
        }

        /// <summary>
        /// 获取招标库费率
        /// </summary>
        /// <param name="guifeitype"></param>
        /// <param name="GuifeiLb"></param>
        /// <param name="BiaoDuanGuid"></param>
        /// <param name="DanWeiGcNO"></param>
        /// <returns></returns>
        public double GetZBFeiLv(string guifeitype, string GuifeiLb, string BiaoDuanGuid, string DanWeiGcNO)
        {
            // The condition text passed to the queries ends at WHERE and is completed from this
            // parameter list by the inherited ExecuteDataView.
            List<pars> parms = new List<pars>();
            parms.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });

            if (GuiFeiListDv == null)
                GuiFeiListDv = GetGuiFeiList();
            // Guifei1 to Guifei21 hold one rate per fee item, and the item's GuiFeiId picks which
            // column applies.
            if (dvGuiFeiProjectSet == null)
                dvGuiFeiProjectSet = ExecuteDataView("SELECT "
            + " BelongXiaQuCode,OperateUserName,OperateDate,Row_ID,YearFlag,RowGuid,BiaoDuanGuid,DanWeiGcNO,DanWeiGcName,"
            + "Guifei1,Guifei2,Guifei3,Guifei4,Guifei5,Guifei6,Guifei7,Guifei8,Guifei9,Guifei10,Guifei11,Guifei12,Guifei13,Guifei14,Guifei15,Guifei16,Guifei17,Guifei18,Guifei19,Guifei20,Guifei21 "
            + " FROM PingBiao_Eval_GuiFeiProjectSet WHERE ", "", parms);






            //如果费用列表里有的话那么返回，如果没有的话返回0
            DataView feiListDv = GetFilterDv(GuiFeiListDv, s => Equals(s["GuifeiLb"], GuifeiLb) && Equals(s["guifeitype"], guifeitype));

            // Like the line above, the project-setting rows for this DanWeiGCNo are filtered into a
            // local view, so the cache keeps every sub-project for later calls.
            DataView projectSetDv = GetFilterDv(dvGuiFeiProjectSet, s => Equals(s["DanWeiGCNo"], DanWeiGcNO));



            // A fee item that isn't in the list yields a tender rate of 0.
            if (feiListDv.Count == 0)
                return 0;

            // For example, a GuiFeiId of 3 reads column GuiFei3 from the first project-setting row
            // of the sub-project.
            string fieldName = "GuiFei" + feiListDv[0]["GuiFeiId"];
            string feilv = "";
            // With no setting row or an empty cell, feilv stays empty and the parse below leaves
            // 0.
            if (projectSetDv.Count > 0 && string.IsNullOrEmpty(projectSetDv[0][fieldName].ToString()) == false)
                feilv = projectSetDv[0][fieldName].ToString();



            // Text that doesn't parse also gives 0, so this method never throws on bad rate text.
            double retD = 0;
            double.TryParse(feilv, out retD);

            return retD;
        }
        /// <summary>
        /// 核查一个单位指定标段的投标文件
        /// </summary>
        /// <param name="BiaoDuanGuid"></param>
        /// <param name="DanWeiGuid"></param>
        /// <param name="DanWeiName"></param>
        /// <param name="DanWeiGCNo"></param>
        /// <param name="DanWeiGCName"></param>
        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            // CheckItem can run before GetZBFeiLv, so the fee list is loaded here too.
            if (GuiFeiListDv == null)
                GuiFeiListDv = GetGuiFeiList();


            // Rows gather in memory and reach the database only in the single bulk save after the
            // loop.
            DataTable dtError = BeginInsert(tableName, fieldList);
            // This loops over the underlying table, not the view, so it covers every fee item.
            for (int i = 0; i < GuiFeiListDv.Table.Rows.Count; i++)
            {
                string QuFeiName = GuiFeiListDv.Table.Rows[i]["GuifeiName"].ToString();
                string guifeitype = GuiFeiListDv.Table.Rows[i]["GuifeiType"].ToString();
                string GuifeiLb = GuiFeiListDv.Table.Rows[i]["GuifeiLb"].ToString();


                // GuiDingFl is the rate set by the tender side.
                double GuiDingFl = GetZBFeiLv(guifeitype,GuifeiLb, BiaoDuanGuid, DanWeiGCNo);
                // This call must come before GetQuFeiJS and GetFeiLv, because it loads the cached
                // views they filter.
                double TouBiaoPriced = GetTouBiaoPriced(guifeitype,GuifeiLb, DanWeiGuid, DanWeiGCNo);




                // GetFeiYongPrice returns this same base amount, so CalPrice is the base times the
                // tender rate.
                double QuFeiJS = GetQuFeiJS(guifeitype, GuifeiLb, DanWeiGuid, DanWeiGCNo);
                double FeiLv = GetFeiLv(guifeitype, GuifeiLb, DanWeiGuid, DanWeiGCNo);
                double FeiYongPrice = GetFeiYongPrice(guifeitype, GuifeiLb, DanWeiGuid, DanWeiGCNo);

               // For example, a base of 2000 and a tender rate of 0.03 give 60.
               double   CalPrice = FeiYongPrice * GuiDingFl;



                decimal tbPrice = ComFunction.ToDecimalNew(TouBiaoPriced, 0);
                decimal calPrice = ComFunction.ToDecimalNew(CalPrice, 0);

                string IsOK = "1";
                double TiaoZhengPrice = 0;
                // Both amounts are rounded half away from zero to two places before comparing. For
                // example, 100.004 becomes 100.00 and 100.006 becomes 100.01, so they differ.
                if (Math.Round(tbPrice, 2, MidpointRounding.AwayFromZero) != Math.Round(calPrice, 2, MidpointRounding.AwayFromZero))
                {
                    IsOK = "0";
                    // TiaoZhengPrice is the calculated amount minus the bid amount, so in the
                    // example above it is 0.01, and it stays 0 when the two match.
                    TiaoZhengPrice = Convert.ToDouble(Math.Round(calPrice, 2, MidpointRounding.AwayFromZero) - Math.Round(tbPrice, 2, MidpointRounding.AwayFromZero));
                }


                // GuifeiLb is passed in as FeiyongxLb. The stored bid and calculated amounts are
                // the rounded values used in the comparison.
                InsertError_QuFei(ref dtError, BiaoDuanGuid, DanWeiGCNo, DanWeiGCName,
                    DanWeiGuid, DanWeiName, QuFeiName, GuifeiLb, QuFeiJS, FeiLv, Convert.ToDouble(Math.Round(tbPrice, 2, MidpointRounding.AwayFromZero)), GuiDingFl,
                    Convert.ToDouble(Math.Round(calPrice, 2, MidpointRounding.AwayFromZero)), FeiYongPrice, IsOK, TiaoZhengPrice);
            }
            // Writes all rows for this bidder and sub-project in batches of 500.
            ExecDBSaveTable_SqlBulkCopy(dtError, tableName, 500, fieldList);

        }


        public void InsertError_QuFei(ref DataTable dtError, string BiaoDuanGuid, string DanWeiGCNo, string DanWeiGCName,
            string DanWeiGuid, string DanWeiName, string QuFeiName, string FeiyongxLb, double QuFeiJS,
            double FeiLv, double TouBiaoPriced, double GuiDingFl, double CalPrice, double FeiYongPrice, string IsOK, double TiaoZhengPrice)
        {
            // Each row gets a fresh RowGuid, and the values follow fieldList order. Changing one
            // without the other would misplace values in the DataTable created by BeginInsert.
            object[] paraValues = {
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
                                      TouBiaoPriced ,
                                      GuiDingFl,
                                      CalPrice ,
                                      FeiYongPrice ,
                                      IsOK ,
                                      TiaoZhengPrice   
                                  };
            dtError.Rows.Add(paraValues);
        }

        /// <summary>
        /// 清空数据
        /// </summary>
        public override void QingBiao_Reset()
        {
            // Removes every stored result for the current BiaoDuanGuid, taken from the inherited
            // property.
            ExecuteNonQuery("DELETE FROM PingBiao_Eval_QuFeiCheck WHERE", "", new List<pars> { new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid } });
        }

        /// <summary>
        /// 投标文件价格
        /// </summary>
        /// <param name="GuifeiType"></param>
        /// <param name="GuifeiLb"></param>
        /// <param name="DanWeiGuid"></param>
        /// <param name="DanWeiGCNo"></param>
        /// <returns></returns>
        protected virtual double GetTouBiaoPriced(string GuifeiType,string GuifeiLb, string DanWeiGuid, string DanWeiGCNo)
        {
            List<pars> parms = new List<pars>();
            parms.Add(new pars { name = "BiaoDuanGuid", value = BiaoDuanGuid });

            double TouBiaoPriced = 0;
            // Type "1" items are read from the FeiYongWJ table and type "2" items from the Csxm1Mx
            // table. Any other type returns 0.
            if (GuifeiType == "1")
            {
                //规费缩略表
                if (FeiYongWjDv == null)
                    FeiYongWjDv = ExecuteDataView("SELECT * FROM PingBiao_TB_FeiYongWJ where", "", parms);
                // Matches on the item category, the sub-project number and the bidder, and uses
                // only the first match.
                DataView tempDv = GetFilterDv(FeiYongWjDv, s => Equals(s["FeiYongXType"], GuifeiLb) && Equals(s["DanWeiGCNo"], DanWeiGCNo) && Equals(s["DanWeiGuid"], DanWeiGuid));
                if (tempDv.Count > 0)
                {
                    // TotalPrice is the bid amount, and a missing or unparsable value leaves 0.
                    double.TryParse(tempDv[0]["TotalPrice"].ToString(), out TouBiaoPriced);
                }
            }
            else if (GuifeiType == "2")
            {
                //核查投标文件其他项目详细信息
                if (OtherItemDV == null)
                    OtherItemDV = ExecuteDataView("SELECT * FROM PingBiao_TB_Csxm1Mx where ", "", parms);


                // Loaded together with OtherItemDV because GetQuFeiJS filters QuFeiJSDv for type
                // "2" items.
                if (QuFeiJSDv == null)
                    QuFeiJSDv = ExecuteDataView("SELECT  Xmlb,Js,DanWeiGCNo,DanWeiGuid  FROM PingBiao_TB_Csxm1Mx WHERE   ", "", parms);
                // For type "2" the bid amount comes from column Je.
                DataView tempDv = GetFilterDv(OtherItemDV, s => Equals(s["Xmlb"], GuifeiLb) && Equals(s["DanWeiGCNo"], DanWeiGCNo) && Equals(s["DanWeiGuid"], DanWeiGuid));
                if (tempDv.Count > 0)
                    double.TryParse(tempDv[0]["Je"].ToString(), out TouBiaoPriced);
            }
            return TouBiaoPriced;
        }

        /// <summary>
        /// 取费基数
        /// </summary>
        /// <param name="GuifeiType"></param>
        /// <param name="GuifeiLb"></param>
        /// <param name="DanWeiGuid"></param>
        /// <param name="DanWeiGCNo"></param>
        /// <returns></returns>
        protected virtual double GetQuFeiJS(string GuifeiType, string GuifeiLb, string DanWeiGuid, string DanWeiGCNo)
        {
            // Reads FeiYongWjDv or QuFeiJSDv without loading them, so it relies on
            // GetTouBiaoPriced having run first for the same type.
            double QuFeiJS = 0;
            if (GuifeiType == "1")
            {
                //规费缩略表
                DataView feiYong = GetFilterDv(FeiYongWjDv, s => Equals(s["FeiYongXType"], GuifeiLb) && Equals(s["DanWeiGCNo"], DanWeiGCNo) && Equals(s["DanWeiGuid"], DanWeiGuid));
                // No match or unparsable text leaves a base of 0.
                if (feiYong.Count > 0)
                {
                    double.TryParse(feiYong[0]["QuFeiJS"].ToString(), out QuFeiJS);
                }
            }

            else if (GuifeiType == "2")
            {
                // Uses the Js column of the slimmer view.
                DataView tempDv = GetFilterDv(QuFeiJSDv, s => Equals(s["Xmlb"], GuifeiLb) && Equals(s["DanWeiGCNo"], DanWeiGCNo) && Equals(s["DanWeiGuid"], DanWeiGuid));
                if (tempDv.Count > 0)
                    double.TryParse(tempDv[0]["Js"].ToString(), out QuFeiJS);
            }

            return QuFeiJS;
        }
        /// <summary>
        /// 核查单位费率取值是否准确
        /// </summary>
        /// <param name="GuifeiType"></param>
        /// <param name="GuifeiLb"></param>
        /// <param name="DanWeiGuid"></param>
        /// <param name="DanWeiGCNo"></param>
        /// <returns></returns>
        protected virtual double GetFeiLv(string GuifeiType, string GuifeiLb, string DanWeiGuid, string DanWeiGCNo)
        {
            // Like GetQuFeiJS, this depends on views already loaded by GetTouBiaoPriced.
            double FeiLv = 0;
            if (GuifeiType == "1")
            {
                //规费缩略表
                DataView feiYong = GetFilterDv(FeiYongWjDv, s => Equals(s["FeiYongXType"], GuifeiLb) && Equals(s["DanWeiGCNo"], DanWeiGCNo) && Equals(s["DanWeiGuid"], DanWeiGuid));
                if (feiYong.Count > 0)
                {

                    double.TryParse(feiYong[0]["FeiLv"].ToString(), out FeiLv);

                    // The stored rate is a percentage, so 5 becomes 0.05.
                    FeiLv = FeiLv / 100;//数据需要除以100
                }
            }
            else if (GuifeiType == "2")
            {
                // Type "2" rates come from column Fl of the full Csxm1Mx view.
                DataView tempDv = GetFilterDv(OtherItemDV, s => Equals(s["Xmlb"], GuifeiLb) && Equals(s["DanWeiGCNo"], DanWeiGCNo) && Equals(s["DanWeiGuid"], DanWeiGuid));
                if (tempDv.Count > 0)
                    double.TryParse(tempDv[0]["Fl"].ToString(), out FeiLv);

                // Runs even when nothing matched, and 0 / 100 is still 0.
                FeiLv = FeiLv / 100;//数据需要除以100
            }
            return FeiLv;
        }
        /// <summary>
        /// 获取费用金额
        /// </summary>
        /// <param name="GuifeiType"></param>
        /// <param name="GuifeiLb"></param>
        /// <param name="DanWeiGuid"></param>
        /// <param name="DanWeiGCNo"></param>
        /// <returns></returns>
        protected virtual double GetFeiYongPrice(string GuifeiType,string GuifeiLb, string DanWeiGuid, string DanWeiGCNo)
        {
            // The fee amount used for the recalculation is the same base amount that GetQuFeiJS
            // returns.
            return GetQuFeiJS(GuifeiType, GuifeiLb, DanWeiGuid, DanWeiGCNo);
        }


    }
}
