/*
 * Checks one bidder's bill items for one unit against the reference bill items and stores the
 * findings in PingBiao_Eval_QingDanAccordCheck. CheckItem loads both item sets and calls
 * StartCheck with an empty parent code. StartCheck walks the item tree one level per call: it
 * reports reference items missing from the bid, bid items absent from the reference, and name,
 * unit or quantity differences for matched items, then recurses into each matched item's children.
 * Each StartCheck call keeps its own error table and saves it when it ends, so rows are written
 * level by level.
 */
using System;
using System.Data;
using System.Web;
using Alvorio.PingBiao.QingBiao.Entity;
using System.Collections.Generic;

namespace Alvorio.PingBiao.QingBiao.Eco_JT
{
    public class DB_PingBiao_Eval_QingDanAccordCheck : QingBiaoBase
    {
        protected string tableName = "";
        protected string fieldList = "";
        /// <summary>
        /// Sets the target table and the twelve columns that InsertError_QingDanItem fills in
        /// order.
        /// </summary>
        public DB_PingBiao_Eval_QingDanAccordCheck()
        {
            tableName = "PingBiao_Eval_QingDanAccordCheck";
            fieldList = "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,QingDanNO,QingDanName,ErrorContent,RightContent,ErrorNum,ErrorType";
        }

        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            List<pars> searchlist = new List<pars>();
            searchlist.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            searchlist.Add(new pars() { name = "DanWeiGuid", value = DanWeiGuid });
            searchlist.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });

            // Bid items are narrowed to this bidder and unit, while the reference items below are
            // narrowed only to the unit.
            DataView DvTB = ExecuteDataView("select * from PingBiao_TB_QingDanItem where", "", searchlist);

            searchlist = new List<pars>();
            searchlist.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
            searchlist.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });

            DataView DvZB = ExecuteDataView("select * from PingBiao_ZB_QingDanItem where ", "", searchlist);

            // The empty parent code starts at the top level: only rows whose Parent_Qdbm equals ""
            // match, since object.Equals does not treat DBNull as equal to "".
            StartCheck(DvZB, DvTB, BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCNo, DanWeiGCName, "");

        }

        public void StartCheck(DataView dvZB, DataView dvTB, string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName, string ParentQingDanNo)
        {
            // Every call, recursive ones included, gets its own buffer, which it saves at its own
            // end.
            DataTable DtError = BeginInsert(tableName, fieldList);

            //检查缺漏清单项
            if (QingBiaoCfgJT.QueQingDan)
            {
                foreach (DataRow drZB in GetFilterDv(dvZB, delegate(System.Data.DataRowView s) { return object.Equals(s["Parent_Qdbm"], ParentQingDanNo); })
                    .Table.Rows)
                {
                    string QingDanNo = drZB["QingDanNO"].ToString();
                    DataView DvTBItem = GetFilterDv(dvTB, delegate(System.Data.DataRowView s) { return object.Equals(s["Parent_Qdbm"], ParentQingDanNo) && object.Equals(s["QingDanNo"], QingDanNo); });
                    if (DvTBItem.Count == 0)
                    {
                        // ErrorContent stays empty and RightContent carries the reference name;
                        // GetErrorType("801") supplies the type in part [0] and the count in part
                        // [1].
                        InsertError_QingDanItem(ref DtError, BiaoDuanGuid, DanWeiGCNo, DanWeiGCName, DanWeiGuid, DanWeiName, QingDanNo, drZB["QingDanName"].ToString(), "", drZB["QingDanName"].ToString(), ComFunction.GetErrorType("801").Split('~')[1], ComFunction.GetErrorType("801").Split('~')[0]);
                    }
                }
            }

            for (int iRow = 0; iRow < dvTB.Count; iRow++)
            {
                // Like the missing check, only the bid items directly under ParentQingDanNo belong to this level.
                if (!object.Equals(dvTB[iRow]["Parent_Qdbm"], ParentQingDanNo)) continue;
                string QingDanNo = dvTB[iRow]["QingDanNO"].ToString();
                DataView dvZBItem = GetFilterDv(dvZB
                    , delegate(System.Data.DataRowView s) { return object.Equals(s["Parent_Qdbm"], ParentQingDanNo) && object.Equals(s["QingDanNo"], QingDanNo); });

                if (dvZBItem.Count == 0)
                {
                    // This switch is read from QingBiaoCfg, while the missing and duplicate checks
                    // read QingBiaoCfgJT.
                    if (QingBiaoCfg.DuoQingDan)
                    {
                        InsertError_QingDanItem(ref DtError, BiaoDuanGuid, dvTB[iRow]["DanWeiGCNO"].ToString(), dvTB[iRow]["DanWeiGCName"].ToString(), DanWeiGuid, DanWeiName, QingDanNo, dvTB[iRow]["QingDanName"].ToString(), dvTB[iRow]["QingDanName"].ToString(), "", ComFunction.GetErrorType("901").Split('~')[1], ComFunction.GetErrorType("901").Split('~')[0]);
                    }
                }
                else
                {
                    string QdMC = dvTB[iRow]["QingDanName"].ToString();
                    string DW = dvTB[iRow]["Unit"].ToString();
                    // Both quantities pass through ComFunction.GetQuantity before the text
                    // comparison.
                    string Quantity = ComFunction.GetQuantity(dvTB[iRow]["Quantity"].ToString());

                    string ErrorType = "";
                    string ErrorContent = "";
                    string RightContent = "";

                    // Names and units are compared after ComFunction.FormatSpecialStr on both
                    // sides; each difference appends its code, e.g. a name and quantity difference
                    // gives "1,4,", plus one "~"-ended text entry.
                    if (ComFunction.FormatSpecialStr(QdMC) != ComFunction.FormatSpecialStr(dvZBItem[0]["QingDanName"].ToString()))
                    {
                        ErrorType += "1,";

                        ErrorContent += "清单项目名称：" + dvZBItem[0]["QingDanName"] + "~";
                        RightContent += "清单项目名称：" + QdMC + "~";
                    }
                    if (ComFunction.FormatSpecialStr(DW) != ComFunction.FormatSpecialStr(dvZBItem[0]["Unit"].ToString()))
                    {
                        ErrorType += "3,";
                        ErrorContent += "清单单位：" + dvZBItem[0]["Unit"].ToString() + "~";
                        RightContent += "清单单位：" + DW + "~";
                    }
                    if (Quantity != ComFunction.GetQuantity(dvZBItem[0]["Quantity"].ToString()))
                    {
                        ErrorType += "4,";
                        ErrorContent += "清单数量：" + ComFunction.GetQuantity(dvZBItem[0]["Quantity"].ToString()) + "~";
                        RightContent += "清单数量：" + Quantity + "~";
                    }

                    if (ErrorType != "")
                    {
                        // The locals are passed crosswise, so the stored ErrorContent receives the
                        // bid's texts and RightContent the reference texts.
                        InsertError_QingDanItem(ref DtError, BiaoDuanGuid, DanWeiGCNo, DanWeiGCName, DanWeiGuid, DanWeiName, QingDanNo, QdMC, RightContent, ErrorContent, ComFunction.GetErrorType(ErrorType).Split('~')[1], ComFunction.GetErrorType(ErrorType).Split('~')[0]);
                    }
                    // The bid item's own code becomes the next parent, so only matched items are
                    // descended and children of extra bid items are never checked.
                    StartCheck(dvZB, dvTB, BiaoDuanGuid, DanWeiGuid, DanWeiName, DanWeiGCNo, DanWeiGCName, dvTB[iRow]["QingDanNo"].ToString());
                }
            }

            //清单编码重复 (once, at the top level; the recursion would repeat it per level)
            if (QingBiaoCfgJT.QingDanCFError && ParentQingDanNo == "")
            {               
                PingBiao_TB_QingDanItem tbentity = new PingBiao_TB_QingDanItem(this);
                // Loads this bidder's items for the unit into the entity, from which GetRepeatQD
                // returns the items with a repeated code; each gets one row.
                tbentity.GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
                List<PingBiao_TB_QingDanItem> lst=tbentity.GetRepeatQD();
                foreach (PingBiao_TB_QingDanItem entity in lst)
                {
                    InsertError_QingDanItem(ref DtError, BiaoDuanGuid, DanWeiGCNo, DanWeiGCName, DanWeiGuid, DanWeiName, entity.QingDanNO, entity.QingDanName, entity.QingDanName, "", ComFunction.GetErrorType("100").Split('~')[1], ComFunction.GetErrorType("100").Split('~')[0]);
                }
            }
            // Saves this level's rows before control returns to the caller, which saves its own
            // rows afterwards.
            ExecDBSaveTable_SqlBulkCopy(DtError, tableName, 500, fieldList);
        }

        protected void InsertError_QingDanItem(ref DataTable dtError, string BiaoDuanGuid, string DanWeiGCNo, string DanWeiGCName, string DanWeiGuid, string DanWeiName, string QingDanNO, string QingDanName, string ErrorContent, string RightContent, string ErrorNum, string ErrorType)
        {
            // Trims one trailing "~" from each text, then adds twelve values in fieldList order;
            // ErrorNum arrives as text.
            if (!string.IsNullOrEmpty(RightContent) && RightContent.EndsWith("~"))
                RightContent = RightContent.Substring(0, RightContent.Length - 1);
            if (!string.IsNullOrEmpty(ErrorContent) && ErrorContent.EndsWith("~"))
                ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 1);
            object[] objArr ={
                                Guid.NewGuid().ToString(),
                                BiaoDuanGuid,
                                DanWeiGCNo,
                                DanWeiGCName,
                                DanWeiGuid,
                                DanWeiName,
                                QingDanNO,
                                QingDanName,
                                ErrorContent,
                                RightContent,
                                ErrorNum,
                                ErrorType 
                            };

            dtError.Rows.Add(objArr);
        }

        /// <summary>
        /// 重置方法!!!
        /// </summary>
        public override void QingBiao_Reset()
        {
            List<pars> searchlist = new List<pars>();
            searchlist.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
          // Deletes every check row for the section in the BiaoDuanGuid member, across all bidders
          // and units, as this override has no parameter.
          ExecuteNonQuery("delete from PingBiao_Eval_QingDanAccordCheck where",  "",searchlist);          
        }
    }
}
