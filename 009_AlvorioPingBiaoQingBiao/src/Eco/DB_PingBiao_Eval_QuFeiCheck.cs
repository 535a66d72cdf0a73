/*
 * Checks each bidding unit's statutory fee items. For every fee type in the fee list, it reads the
 * unit's bid amount, fee base and rate from cached views and recomputes the amount as base times
 * rate. It then compares the rounded amounts, and the unit's rate against the tenderer's rate from
 * the project settings. CheckItem drives the work. For each item, GetTouBiaoPriced must run before
 * GetQuFeiJS and GetFeiLv, because only it loads FeiYongWjDv, OtherItemDV and QuFeiJSDv. Views
 * load once per instance and are reused across units. Result rows are bulk-saved per unit and
 * deleted for the section by QingBiao_Reset.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Alvorio.PingBiao.QingBiao.Eco
{
    public class DB_PingBiao_Eval_QuFeiCheck : QingBiaoBase
    {
        /// <summary>
        /// Target table and column list for result rows. The fieldList order must match the rowData
        /// array built in InsertError_QuFei, because rows are added by position.
        /// </summary>
        protected string tableName = "";
        protected string fieldList = "";

        /// <summary>
        /// Fee type list and per-project fee rate settings, loaded on first use and kept for the
        /// life of the instance.
        /// </summary>
        protected DataView GuiFeiListDv = null;
        protected DataView dvGuiFeiProjectSet = null;

        /// <summary>
        /// Result buffer shared by every CheckItem call; it is created once through BeginInsert and
        /// then cleared rather than recreated.
        /// </summary>
        protected DataTable dtError_QuFeiItem = null;

        /// <summary>
        /// Cached source rows for the section: FeiYongWjDv serves type 1 fees, while OtherItemDV
        /// and QuFeiJSDv serve type 2 fees. Only GetTouBiaoPriced fills them.
        /// </summary>
        public DataView FeiYongWjDv = null;
        public DataView OtherItemDV = null;
        public DataView QuFeiJSDv = null;

        public DB_PingBiao_Eval_QuFeiCheck()
        {
            tableName = "PingBiao_Eval_QuFeiCheck";
            fieldList = "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,QuFeiName,FeiyongxLb,QuFeiJS,FeiLv,TouBiaoPriced,GuiDingFl,CalPrice,FeiYongPrice,IsOK,TiaoZhengPrice";
        }

        /// <summary>
        /// 取得规费类型
        /// </summary>
        protected virtual DataView GetGuiFeiList()
        {
            // Prefers fee types from an external type, when it resolves and its GetGuiFeiList
            // returns a DataTable. Otherwise it falls back to default rows whose biaoduanguid is
            // null.
            Type typeUC = QingBiaoFactory.GetOutDllType("QDPDFWriterDlg.QuFeiInfo");
            if (typeUC != null)
            {
                object UC = Activator.CreateInstance(typeUC);
                DataTable dt = typeUC.GetMethod("GetGuiFeiList").Invoke(UC, new object[] { }) as DataTable;
                if (dt != null) return dt.DefaultView;
            }
            return ExecuteDataView("SELECT * FROM PingBiao_Eval_GuiFeiList where biaoduanguid is null Order By GuifeiId asc");
        }

        /// <summary>
        /// 取得规费设置
        /// </summary>
        protected virtual DataView GetGuiFeiProjectSet()
        {
            // Same external-first lookup as GetGuiFeiList, falling back to settings rows with a
            // null biaoduanguid.
            Type typeUC = QingBiaoFactory.GetOutDllType("QDPDFWriterDlg.QuFeiInfo");
            if (typeUC != null)
            {
                object UC = Activator.CreateInstance(typeUC);
                DataTable dt = typeUC.GetMethod("GetGuiFeiProjectSet").Invoke(UC, new object[] { }) as DataTable;
                if (dt != null) return dt.DefaultView;
            }
            return ExecuteDataView("SELECT * FROM PingBiao_Eval_GuiFeiProjectSet where biaoduanguid is null ");

        }

        /// <summary>
        /// 取得招标人发包费率
        /// </summary>
        /// <param name="BiaoDuanGuid"></param>
        /// <returns></returns>
        public double GetZBFeiLv(string guifeitype, string GuifeiLb, string BiaoDuanGuid, string DanWeiGcNO)
        {
            // The query parameter comes from the guid passed in, not from the instance field.
            List<pars> pas = new List<pars>();
            pas.Add(new pars
            {
                name = "BiaoDuanGuid",
                value = BiaoDuanGuid
            });

            // Both views load only on first use, so later calls reuse the rows fetched with the
            // first guid passed.
            if (GuiFeiListDv == null)
                GuiFeiListDv = GetGuiFeiList();
            if (dvGuiFeiProjectSet == null)
                dvGuiFeiProjectSet = ExecuteDataView("SELECT  BelongXiaQuCode,OperateUserName,OperateDate,Row_ID,YearFlag,RowGuid,BiaoDuanGuid,DanWeiGcNO,DanWeiGcName,Guifei1,Guifei2,Guifei3,Guifei4,Guifei5,Guifei6,Guifei7,Guifei8,Guifei9,Guifei10,Guifei11,Guifei12,Guifei13,Guifei14,Guifei15,Guifei16,Guifei17,Guifei18,Guifei19,Guifei20,Guifei21 FROM PingBiao_Eval_GuiFeiProjectSet WHERE ", "", pas);


            // Picks the fee type row matching both category and type, and the settings rows for
            // the unit project number.
            DataView dv = GetFilterDv(GuiFeiListDv, delegate(DataRowView s)
            {
                return Object.Equals(s["GuifeiLb"], GuifeiLb) && Object.Equals(s["guifeitype"], guifeitype);
            });

            DataView dv1 = GetFilterDv(dvGuiFeiProjectSet, delegate(DataRowView s)
            {
                return Object.Equals(s["DanWeiGCNo"], DanWeiGcNO);
            });
            // An unknown fee type yields a tenderer rate of 0.
            if (dv.Count == 0) return 0;
            // The rate column follows the fee id: GuiFeiId 3 selects GuiFei3, one of the Guifei1
            // to Guifei21 columns loaded above.
            string ColName = "GuiFei" + dv[0]["GuiFeiId"];
            string fl = "";
            // A missing settings row or an empty cell leaves fl empty; TryParse then gives 0, as
            // it does for any non-numeric text.
            if (dv1.Count > 0 && !string.IsNullOrEmpty(dv1[0][ColName].ToString()))
                fl = dv1[0][ColName].ToString();
            double zbfeilv = 0;
            double.TryParse(fl, out zbfeilv);
            return zbfeilv;

        }

        /// <summary>
        /// Builds one result row per fee type for the given unit and saves them together at the
        /// end.
        /// </summary>
        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            if (GuiFeiListDv == null)
                GuiFeiListDv = GetGuiFeiList();

            // Clearing the reused table stops the previous unit's rows from being saved again.
            if (dtError_QuFeiItem == null)
                dtError_QuFeiItem = BeginInsert(tableName, fieldList);
            else
                dtError_QuFeiItem.Clear();

            // Walks the underlying table's rows, so a sort or filter set on the view does not
            // change the order.
            for (int i = 0; i < GuiFeiListDv.Table.Rows.Count; i++)
            {
                //规费类型名称
                string GuifeiName = GuiFeiListDv.Table.Rows[i]["GuifeiName"].ToString();
                //规费类型(1、项目文件 2、工程类别)
                string GuifeiType = GuiFeiListDv.Table.Rows[i]["GuifeiType"].ToString();
                //项目
                string GuifeiLb = GuiFeiListDv.Table.Rows[i]["GuifeiLb"].ToString();
                //提供的招标人发包费率
                double zbfeilv = GetZBFeiLv(GuifeiType, GuifeiLb, BiaoDuanGuid, DanWeiGCNo);
                //当前单位投报价
                double TouBiaoPriced = GetTouBiaoPriced(GuifeiType, GuifeiLb, DanWeiGuid, DanWeiGCNo);
                //取费基数
                double QuFeiJS = GetQuFeiJS(GuifeiType, GuifeiLb, DanWeiGuid, DanWeiGCNo);
                //费率
                double FeiLv = GetFeiLv(GuifeiType, GuifeiLb, DanWeiGuid, DanWeiGCNo);
                //规定费额
                double feiyongprice = GetFeiYongPrice(GuifeiType, GuifeiLb, DanWeiGuid, DanWeiGCNo);

                //计算金额
                double calPrice = feiyongprice * FeiLv;

                decimal index1 = ComFunction.ToDecimalNew(TouBiaoPriced, 0);
                decimal index2 = ComFunction.ToDecimalNew(calPrice, 0);
                string isok = "1";
                double diff = 0;
                // Amounts are compared after rounding to two decimals away from zero. For example,
                // a bid of 100.005 rounds to 100.01 and a computed 100.004 rounds to 100.00. The
                // item then fails, and diff is computed minus bid: 100.00 - 100.01 = -0.01.
                if (Math.Round(index1, 2, MidpointRounding.AwayFromZero) != Math.Round(index2, 2, MidpointRounding.AwayFromZero))
                {
                    isok = "0";
                    diff = Convert.ToDouble(Math.Round(index2, 2, MidpointRounding.AwayFromZero) - Math.Round(index1, 2, MidpointRounding.AwayFromZero));
                }
                // A rate that differs from the tenderer's rate also fails the item but leaves diff
                // as it is. So diff is nonzero only when the amounts differ.
                if (ComFunction.ToDecimalNew(FeiLv, 0) != ComFunction.ToDecimalNew(zbfeilv, 0))
                {
                    isok = "0";
                }

                // The stored bid and computed amounts are the rounded values; GuiDingFl receives
                // the tenderer's rate and FeiyongxLb the fee category.
                InsertError_QuFei(ref dtError_QuFeiItem, BiaoDuanGuid, DanWeiGCNo, DanWeiGCName, DanWeiGuid, DanWeiName,
                    GuifeiName, GuifeiLb, QuFeiJS, FeiLv,
                    Convert.ToDouble(Math.Round(index1, 2, MidpointRounding.AwayFromZero)),
                    zbfeilv,
                    Convert.ToDouble(Math.Round(index2, 2, MidpointRounding.AwayFromZero)),
                    feiyongprice, isok, diff);
            }
            // Skips the database write when no fee types produced rows.
            if (dtError_QuFeiItem.Rows.Count > 0)
            {
                ExecDBSaveTable_SqlBulkCopy(dtError_QuFeiItem, tableName, 500, fieldList);
            }
        }


        /// <summary>
        /// 插入数据方法错误项
        /// </summary>
        /// <param name="dtError"></param>
        /// <param name="BiaoDuanGuid">标段Guid</param>
        /// <param name="DanWeiGCNo"></param>
        /// <param name="DanWeiGCName"></param>
        /// <param name="DanWeiGuid">单位Guid</param>
        /// <param name="DanWeiName">单位名称</param>
        /// <param name="QuFeiName">规费名称</param>
        /// <param name="FeiyongxLb">规费类别</param>
        /// <param name="QuFeiJS">取费基数</param>
        /// <param name="FeiLv">费率</param>
        /// <param name="TouBiaoPriced"></param>
        /// <param name="GuiDingFl">规定费率</param>
        /// <param name="CalPrice">计算金额</param>
        /// <param name="FeiYongPrice">规定费额</param>
        /// <param name="IsOK">是否符合规定</param>
        /// <param name="TiaoZhengPrice">偏差金额</param>
        public void InsertError_QuFei(ref DataTable dtError, string BiaoDuanGuid, string DanWeiGCNo, string DanWeiGCName, string DanWeiGuid, string DanWeiName,
            string QuFeiName, string FeiyongxLb, double QuFeiJS, double FeiLv,

            double TouBiaoPriced,
            double GuiDingFl,
            double CalPrice,
            double FeiYongPrice,
            string IsOK,
            double TiaoZhengPrice)
        {
            // Values go in by position: RowGuid is a fresh guid, and the rest follow fieldList
            // order, so adding or moving a column means changing both.
            object[] rowData ={   
                         Guid.NewGuid().ToString(),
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
            dtError.Rows.Add(rowData);
        }
        /// <summary>
        /// Removes the section's saved result rows by passing the instance's section guid as the
        /// BiaoDuanGuid parameter.
        /// </summary>
        public override void QingBiao_Reset()
        {
            List<pars> pas = new List<pars>();
            pas.Add(new pars
            {
                name = "BiaoDuanGuid",
                value = BiaoDuanGuid
            });

            ExecuteNonQuery("DELETE FROM PingBiao_Eval_QuFeiCheck WHERE", "", pas);
        }


        /// <summary>
        /// Reads the unit's bid amount for one fee. Type 1 takes TotalPrice from the fee file rows,
        /// and type 2 takes Je from the measure item rows. Any other type, a missing row or a
        /// non-numeric value gives 0. It also loads the views that GetQuFeiJS and GetFeiLv read.
        /// </summary>
        protected virtual double GetTouBiaoPriced(string GuifeiType, string GuifeiLb, string DanWeiGuid, string DanWeiGCNo)
        {
            double TouBiaoPriced = 0;
            if (GuifeiType == "1")
            {
                List<pars> pas = new List<pars>();
                pas.Add(new pars
                {
                    name = "BiaoDuanGuid",
                    value = BiaoDuanGuid
                });

                // Loaded once with the instance's section guid, then filtered in memory for each
                // fee, unit project and unit.
                if (FeiYongWjDv == null)
                    FeiYongWjDv = ExecuteDataView("SELECT * FROM PingBiao_TB_FeiYongWJ where", "", pas);
                DataView dv1 = GetFilterDv(FeiYongWjDv, delegate(DataRowView s)
                {
                    return Object.Equals(s["FeiYongXType"], GuifeiLb) && Object.Equals(s["DanWeiGCNo"], DanWeiGCNo) && Object.Equals(s["DanWeiGuid"], DanWeiGuid);
                });

                if (dv1.Count > 0)
                {
                    double.TryParse(dv1[0]["TotalPrice"].ToString(), out TouBiaoPriced);                   
                }
            }
            else if (GuifeiType == "2")
            {
                List<pars> pas = new List<pars>();
                pas.Add(new pars
                {
                    name = "BiaoDuanGuid",
                    value = BiaoDuanGuid
                });

                // Two views over the same table: OtherItemDV keeps every column for the amount and
                // rate, and QuFeiJSDv keeps only the columns GetQuFeiJS needs.
                if (OtherItemDV == null)
                    OtherItemDV = ExecuteDataView("SELECT * FROM PingBiao_TB_Csxm1Mx where", "", pas);
                pas = new List<pars>();
                pas.Add(new pars
                {
                    name = "BiaoDuanGuid",
                    value = BiaoDuanGuid
                });

                if (QuFeiJSDv == null)
                    QuFeiJSDv = ExecuteDataView("SELECT  Xmlb,Js,DanWeiGCNo,DanWeiGuid  FROM PingBiao_TB_Csxm1Mx WHERE", "", pas);

                DataView dv2 = GetFilterDv(OtherItemDV, delegate(DataRowView s)
                {
                    return Object.Equals(s["Xmlb"], GuifeiLb) && Object.Equals(s["DanWeiGCNo"], DanWeiGCNo) && Object.Equals(s["DanWeiGuid"], DanWeiGuid);
                });
                if (dv2.Count > 0)
                    double.TryParse(dv2[0]["Je"].ToString(), out TouBiaoPriced);
            }
            return TouBiaoPriced;
        }

        /// <summary>
        /// Fee base for one item: type 1 reads QuFeiJS from the fee file rows, and type 2 reads Js
        /// from QuFeiJSDv. It returns 0 when nothing matches and needs GetTouBiaoPriced to have
        /// loaded the views first.
        /// </summary>
        protected virtual double GetQuFeiJS(string GuifeiType, string GuifeiLb, string DanWeiGuid, string DanWeiGCNo)
        {
            double QuFeiJS = 0;
            if (GuifeiType == "1")
            {
                DataView dv1 = GetFilterDv(FeiYongWjDv, delegate(DataRowView s)
               {
                   return Object.Equals(s["FeiYongXType"], GuifeiLb) && Object.Equals(s["DanWeiGCNo"], DanWeiGCNo) && Object.Equals(s["DanWeiGuid"], DanWeiGuid);
               });
                if (dv1.Count > 0)
                {
                    double.TryParse(dv1[0]["QuFeiJS"].ToString(), out QuFeiJS);
                }
            }
            else if (GuifeiType == "2")
            {
                DataView dv2 = GetFilterDv(QuFeiJSDv, delegate(DataRowView s)
                {
                    return Object.Equals(s["Xmlb"], GuifeiLb) && Object.Equals(s["DanWeiGCNo"], DanWeiGCNo) && Object.Equals(s["DanWeiGuid"], DanWeiGuid);
                });
                if (dv2.Count > 0)
                    double.TryParse(dv2[0]["Js"].ToString(), out QuFeiJS);
            }
            return QuFeiJS;
        }

        /// <summary>
        /// Returns the rate as a fraction, so a stored 3.5 becomes 0.035. Type 1 reads FeiLv and
        /// type 2 reads Fl.
        /// </summary>
        protected virtual double GetFeiLv(string GuifeiType, string GuifeiLb, string DanWeiGuid, string DanWeiGCNo)
        {
            double FeiLv = 0;
            if (GuifeiType == "1")
            {
                DataView dv1 = GetFilterDv(FeiYongWjDv, delegate(DataRowView s)
                {
                    return Object.Equals(s["FeiYongXType"], GuifeiLb) && Object.Equals(s["DanWeiGCNo"], DanWeiGCNo) && Object.Equals(s["DanWeiGuid"], DanWeiGuid);
                });
                if (dv1.Count > 0)
                {
                    double.TryParse(dv1[0]["FeiLv"].ToString(), out FeiLv);
                    FeiLv /= 100;
                }
            }
            else if (GuifeiType == "2")
            {
                DataView dv2 = GetFilterDv(OtherItemDV, delegate(DataRowView s)
                {
                    return Object.Equals(s["Xmlb"], GuifeiLb) && Object.Equals(s["DanWeiGCNo"], DanWeiGCNo) && Object.Equals(s["DanWeiGuid"], DanWeiGuid);
                });

                if (dv2.Count > 0)
                    double.TryParse(dv2[0]["Fl"].ToString(), out FeiLv);
                // Dividing when no row matched still leaves 0 at 0.
                FeiLv /= 100;
            }
            return FeiLv;
        }

        /// <summary>
        /// The fee amount is the fee base itself, so CheckItem's computed price is base times rate:
        /// a base of 20000 at 0.035 gives 700.
        /// </summary>
        protected virtual double GetFeiYongPrice(string GuifeiType, string GuifeiLb, string DanWeiGuid, string DanWeiGCNo)
        {
            return GetQuFeiJS(GuifeiType, GuifeiLb, DanWeiGuid, DanWeiGCNo);
        }

    }
}
