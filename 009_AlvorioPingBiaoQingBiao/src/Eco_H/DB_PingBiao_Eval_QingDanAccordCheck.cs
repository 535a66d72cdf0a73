/*
 * Recomputes the parameter accord check for one bid section. CheckItem deletes the section's
 * earlier result rows and loads the reference parameters per unit number into lstZBs. It then
 * compares every row of SelectPassRecord (a DanWeiGuid and DanWeiName each) against every distinct
 * reference unit number in QingDan_ValidCheck. Each finding becomes a row in the dtError buffer
 * through InsertError, which bulk-copies to PingBiao_Eval_QingDanAccordCheck whenever 100 rows are
 * buffered; EndInsert writes the rest. BeginInsert must run before any InsertError, because
 * dtError is only created there.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Data.SqlClient;
using System.Collections.Generic;
using Alvorio.PingBiao.QingBiao.Entity;

namespace Alvorio.PingBiao.QingBiao.Eco_H
{
    public class DB_PingBiao_Eval_QingDanAccordCheck : QingBiaoBase
    {
        public override void CheckItem(string BiaoDuanGuid)
        {
            // Creates the empty dtError buffer that every later InsertError writes into, so it has
            // to come before the comparisons.
            BeginInsert();

            List<pars> searchlist = new List<pars>();
            searchlist.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            // Removes earlier results for this section first, so a rerun does not add a second set
            // of rows.
            ExecuteNonQuery("delete from PingBiao_Eval_QingDanAccordCheck where", "", searchlist);

            // Reference data grouped as unit number, then parameter key, then item;
            // QingDan_ValidCheck reads this field, so it must be filled before the loop.
            lstZBs = new PingBiao_ZB_QdCSData(this).GetItems(BiaoDuanGuid);
            DataView dvPassRecord = SelectPassRecord(BiaoDuanGuid);
            // Unit numbers come only from the reference table, so a unit found only in bid data is
            // never compared.
            DataView dvZBDanWei = ExecuteDataView("SELECT DISTINCT (DanWeiGcNo)  FROM PingBiao_ZB_QdCSData where", "", searchlist);
            for (int i = 0; i < dvPassRecord.Count; i++)
            {
                // Loaded once per passed record and reused for every unit number of the inner
                // loop.
                Dictionary<string, Dictionary<string, PingBiao_TB_QdCSData>> lstPBs = new PingBiao_TB_QdCSData(this).GetItems(BiaoDuanGuid, dvPassRecord[i]["DanWeiGuid"].ToString());
                for (int j = 0; j < dvZBDanWei.Count; j++)
                {
                    // A record without data for a unit keeps this empty dictionary, so every
                    // reference parameter of that unit is then reported as missing.
                    Dictionary<string, PingBiao_TB_QdCSData> lstPB = new Dictionary<string, PingBiao_TB_QdCSData>();
                    if (lstPBs.ContainsKey(dvZBDanWei[j]["DanWeiGCNo"].ToString()))
                        lstPB = lstPBs[dvZBDanWei[j]["DanWeiGCNo"].ToString()];
                    QingDan_ValidCheck(BiaoDuanGuid, dvZBDanWei[j]["DanWeiGCNo"].ToString(), dvPassRecord[i]["DanWeiGuid"].ToString(), dvPassRecord[i]["DanWeiName"].ToString(), lstPB);
                }
            }
            // Writes the rows left since the last 100-row flush; without it they would never reach
            // the database.
            EndInsert();
        }

        /// <summary>
        /// 清单合法性比较
        /// </summary>
        /// <param name="BiaoDuanGuid"></param>
        /// <param name="DanWeiGCNo"></param>
        /// <param name="DanWeiGuid"></param>
        /// <param name="DanWeiName"></param>
        /// <param name="lstPB">投标数据</param>
        public void QingDan_ValidCheck(string BiaoDuanGuid, string DanWeiGCNo, string DanWeiGuid, string DanWeiName, Dictionary<string, PingBiao_TB_QdCSData> lstPB)
        {
            // An unknown unit number gives an empty reference set, so nothing at all is reported
            // for that unit.
            Dictionary<string, PingBiao_ZB_QdCSData> lstZB = null;
            if (lstZBs.ContainsKey(DanWeiGCNo))
                lstZB = lstZBs[DanWeiGCNo];
            else
                lstZB = new Dictionary<string, PingBiao_ZB_QdCSData>();

            string CoNum = "";
            string ErrorType = "";
            string ErrorContent = "";
            string RightContent = "";

            // Each reference parameter absent from the bid becomes a row with ErrorNum 1, amount
            // 0, TiaoZhengType "100" and ErrorType "8"; the parameter number and name fill the
            // QingDanNo and QingDanName columns, and Row_ID points at the reference item.
            foreach (var item in lstZB)
            {
                if (!lstPB.ContainsKey(item.Key))
                {
                    InsertError(BiaoDuanGuid, DanWeiGCNo, item.Value.DanWeiGcName, DanWeiGuid, DanWeiName, Convert.ToString(item.Value.CanShuNumber), item.Value.CanShuName, "", "",1,0, "100", "8", item.Value.Row_ID);
                }
            }

            foreach (var item in lstPB)
            {
                // Bid parameters with no reference counterpart are skipped, so no row is written
                // for extras.
                if (!lstZB.ContainsKey(item.Key))
                    continue;
                CoNum = item.Value.CanShuData.ToString();
                // Reset per item because the comparison below appends with +=; otherwise texts
                // would carry over between items.
                ErrorType = "";
                ErrorContent = "";
                RightContent = "";
                // Compared as ToString text, not numerically.
                if (CoNum != lstZB[item.Key].CanShuData.ToString())
                {
                    ErrorType += "4,";
                     RightContent += "正确参数值：" + lstZB[item.Key].CanShuData.ToString() + "~";
                    ErrorContent += "错误参数值：" + CoNum + "~";
                }
                if (ErrorType != "")
                {
                    // ComFunction.GetErrorType turns the code list, here "4,", into a "type~count"
                    // string: part [0] goes to ErrorType and part [1] to ErrorNum.
                    InsertError(BiaoDuanGuid, DanWeiGCNo, item.Value.DanWeiGcName, DanWeiGuid, DanWeiName, Convert.ToString(item.Value.CanShuNumber), item.Value.CanShuName, ErrorContent, RightContent, Convert.ToInt32(ComFunction.GetErrorType(ErrorType).Split('~')[1]), 0, "100", ComFunction.GetErrorType(ErrorType).Split('~')[0], item.Value.Row_ID);
                }
            }
        }

        public void BeginInsert()
        {
            // Calling this again replaces the buffer and drops any rows not yet flushed.
            dtError = BeginInsert(tableName, fieldList);
        }
        /// <summary>
        /// 方法集成继续累加向数据集写入 
        /// </summary>
        public void CommonData()
        {
            // Only writes when rows exist, so an empty flush makes no database call.
            if (dtError.Rows.Count > 0)
                ExecDBSaveTable_SqlBulkCopy(dtError, tableName, 500, fieldList);
            // Clearing after the save stops the next flush from sending the same rows again.
            dtError.Clear();
        }
        /// <summary>
        /// 向数据集结束写入 
        /// </summary>
        public void EndInsert()
        {
            CommonData();
        }


        public void InsertError(string BiaoDuanGuid, string DanWeiGCNo, string DanWeiGCName, string DanWeiGuid, string DanWeiName, string QingDanNo, string QingDanName, string ErrorContent, string RightContent, int ErrorNum, decimal TiaoZhengTotal, string TiaoZhengType, string ErrorType,int RowID_QingDanItem)
        {
            // Drops the one trailing "~" left by the accumulating separator, e.g. "正确参数值：5~"
            // becomes "正确参数值：5"; inner separators stay.
            if (!string.IsNullOrEmpty(RightContent) && RightContent.EndsWith("~"))
                RightContent = RightContent.Substring(0, RightContent.Length - 1);
            if (!string.IsNullOrEmpty(ErrorContent) && ErrorContent.EndsWith("~"))
                ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 1);


            // The value order must match fieldList. The
            // fifth-from-last and third-from-last values are always "1" and "".
            object[] objArr ={
                                Guid.NewGuid().ToString(),
                                BiaoDuanGuid,
                                DanWeiGCNo,
                                DanWeiGCName,
                                DanWeiGuid,
                                DanWeiName,
                                QingDanNo,
                                QingDanName,
                                ErrorContent,
                                RightContent,
                                ErrorNum,
                                TiaoZhengTotal,
                                "1",
                                TiaoZhengType,
                                "",
                                ErrorType,
                                RowID_QingDanItem 
                            };

            dtError.Rows.Add(objArr);
            // Flushing at 100 keeps the buffer to at most 100 rows between writes.
            if (dtError.Rows.Count >= 100)
                CommonData();
        }

        /// <summary>
        /// 获取调整金额
        /// </summary>
        /// <param name="QingDanNo"></param>
        /// <param name="DanWeiGCNo"></param>
        /// <param name="DanWeiGuid"></param>
        /// <param name="TiaoZhengType"></param>
        /// <param name="ErrorType"></param>
        /// <param name="BiaoDuanGuid"></param>
        /// <param name="lstZB"></param>
        /// <param name="lstTB"></param>
        /// <returns></returns>
        private decimal GetTiaoZhengJE(string QingDanNo, string DanWeiGCNo, string DanWeiGuid, string TiaoZhengType, string ErrorType, string BiaoDuanGuid, Dictionary<string, PingBiao_ZB_QingDanItem> lstZB, Dictionary<string, PingBiao_TB_QingDanItem> lstTB)
        {
            // p is the bid unit price, gcl_zb the reference quantity and gcl_dw the bid quantity,
            // each looked up by QingDanNo.
            decimal p = 0;
            decimal gcl_zb = 0;
            decimal gcl_dw = 0;

            // A code missing from either list leaves that factor at 0, and the amount then becomes
            // 0. A missing item ("801") is priced at the highest unit price bid for it instead.
            if (lstTB.ContainsKey(QingDanNo)) p = lstTB[QingDanNo].ZongHeUnitPrice;
            if (lstZB.ContainsKey(QingDanNo)) gcl_zb = lstZB[QingDanNo].Quantity;
            if (lstTB.ContainsKey(QingDanNo)) gcl_dw = lstTB[QingDanNo].Quantity;
            // Example with unit price 12.5, reference quantity 10 and bid quantity 8: "801" gives
            // 125 when 12.5 is the highest bid, "901" gives -100, and "100" with a listed error
            // type gives 12.5 × (10 − 8) = 25.
            if (TiaoZhengType == "801")  //缺清单项
            {
                return GetMaxBidUnitPrice(BiaoDuanGuid, DanWeiGCNo, QingDanNo) * gcl_zb;
            }
            else if (TiaoZhengType == "802")  //缺清单节
            {
                return 0;
            }
            else if (TiaoZhengType == "803")  //漏标
            {
                return 0;
            }
            else if (TiaoZhengType == "901")  //多清单项
            {
                return -p * gcl_dw;
            }
            else if (TiaoZhengType == "902")  //多清单节
            {
                return 0;
            }
            else if (TiaoZhengType == "100")  //小于控制价
            {
                // Only these error codes earn the quantity-difference amount; any other code under
                // "100" gives 0.
                if (   ErrorType == "1" || ErrorType == "3" || ErrorType == "4" || ErrorType == "7" || ErrorType == "10" || ErrorType == "12" || ErrorType == "13" || ErrorType=="16")
                {
                    return p * (gcl_zb - gcl_dw);
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                // Any TiaoZhengType not listed above gives 0.
                return 0;
            }
        }
        /// <summary>
        /// Selects the adjustment-method code rows whose ItemValue starts with the matching digit:
        /// 9 and 8 get their own group, and every other number, e.g. 4, falls to the "1" group. A
        /// null string converts to 0 and also takes the default branch, while non-numeric text
        /// makes Convert.ToInt16 throw.
        /// </summary>
        public DataView GetErrorType(string ErrorType)
        {
            DataView dv;
            switch (Convert.ToInt16(ErrorType))
            {
                case 9:
                    dv = ExecuteDataView("select * from VIEW_CodeMain_CodeItems where codename='符合性检查_调整方式' and substring(ItemValue,1,1)='9'");
                    break;
                case 8:
                    dv = ExecuteDataView("select * from VIEW_CodeMain_CodeItems where codename='符合性检查_调整方式' and substring(ItemValue,1,1)='8'");
                    break;
                default:
                    dv = ExecuteDataView("select * from VIEW_CodeMain_CodeItems where codename='符合性检查_调整方式' and substring(ItemValue,1,1)='1'");
                    break;
            }
            return dv;
        }

        /// <summary>
        /// 重置方法!!!
        /// </summary>
        public void PingBiao_QingDanItemAccordCheck_Reset(string BiaoDuanGuid)
        {
            List<pars> searchlist = new List<pars>();
            searchlist.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
           // Removes the section's check rows, then the bid items flagged DuoQueX=1, and only then
           // copies each original column back into its _OK counterpart and clears DuoQueX on rows
           // with IS_Accord_TZ=1; deleting first means flagged rows are removed rather than
           // restored.
           ExecuteNonQuery("delete from PingBiao_Eval_QingDanAccordCheck where",  "",searchlist);          

            ExecuteNonQuery("delete from PingBiao_TB_QingDanItem where ", " and DuoQueX=1", searchlist);              
            ExecuteNonQuery("Update PingBiao_TB_QingDanItem set QingDanName_OK=QingDanName,"+
                        "\tXiangMuTZ_OK =XiangMuTZ,"+
                        "Unit_OK =Unit,"+
                        " Quantity_OK =Quantity,"+
                        "ZongHeUnitPrice_OK =ZongHeUnitPrice ,"+
                         "ZongHeTotalPrice_OK = ZongHeTotalPrice,"+             
                        "DuoQueX =0 Where ", "and IS_Accord_TZ=1", searchlist);
        }

        /// <summary>
        /// Null until CheckItem fills it; calling QingDan_ValidCheck before that fails on the
        /// ContainsKey call.
        /// </summary>
        protected Dictionary<string, Dictionary<string, PingBiao_ZB_QdCSData>> lstZBs = null;

        /// <summary>
        /// Row buffer shared by InsertError, CommonData and EndInsert; its columns follow
        /// fieldList.
        /// </summary>
        DataTable dtError;
        protected string tableName = "PingBiao_Eval_QingDanAccordCheck";
        /// <summary>
        /// Seventeen columns, in the same order InsertError builds its value array.
        /// </summary>
        protected string fieldList = "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,QingDanNO,QingDanName,ErrorContent,RightContent,ErrorNum,TiaoZhengTotal,ISTiaoZheng,TiaoZhengType,TiaoZhengRemark,ErrorType,RowID_QingDanItem";
    }
}
