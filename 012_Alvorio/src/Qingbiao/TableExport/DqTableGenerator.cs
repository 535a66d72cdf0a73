/*
 * Builds a one-row table of area bill data from an Access file and returns it as
 * "constructionName|projectName|" followed by the table's JSON. When GetEconGCInfo gives nothing,
 * the base implementation is used instead. For this area, "SBZPdf" conversion is remapped, and
 * CheckQDXML performs no check.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Xml.Serialization;
using Alvorio.ZTB.QingBiao.Common;
using System.Data.SqlClient;
using System.Windows.Forms;
using QingBiaoCore;

namespace QingBiao.TableExport
{
        [AreaIdent("21", "", "", "1", "", "")]
        class DqTableGenerator : ImportCheckBase
        {            
            public override string GenDQTable(string dllPath, string path, string XMType = "")
            {
                #region // 调取地区清单数据

                // A null or empty value falls back to the base implementation before any database
                // is opened.
                string dqCountInfo = ComFunction.GetEconGCInfo();
                if (String.IsNullOrEmpty(dqCountInfo))
                {
                    return base.GenDQTable(dllPath, path, XMType);
                }
                // The returned file path is the data source for the Access 2007 connection below.
                string dqCount =  ComFunction.GetEconTBFile(TBContext.EconType.mdb, path, TBContext.Econ.TB);;
                #endregion   
                string constructionName = "";
                string projectName = "";

                DataTable dt = new DataTable("DqTable");
                dt.Columns.Add(new DataColumn("Code"));
                dt.Columns.Add(new DataColumn("IssueNumber"));
                dt.Columns.Add(new DataColumn("SingleValue"));

                // Only the first '|'-separated part is used, as the dqcode value. Single quotes in
                // it are doubled to keep the SQL literal intact.
                string[] dqCounts = dqCountInfo.Split(new char[] { '|' });
                try
                {
                    // Both names are literal strings assigned before any step that can throw, so
                    // the prefix is always "constructionName|projectName".
                    constructionName = "constructionName";
                    projectName = "projectName";

                    Alvorio.Data.DB db = new Alvorio.Data.DB(Alvorio.Data.Connection.GetConnectionString_Access2007(dqCount, ""), Alvorio.Data.ProviderType.OleDb);
                    string sql = "select * from DqMixTable where dqcode ='" + dqCounts[0].Replace("'", "''") + "' ";
                    DataTable dtTemp = db.ExecuteDataView(sql, null).Table;
                    DataRow dr = dt.NewRow();
                    dr["Code"] = "alldq";
                    // IssueNumber comes from the first row whose dqcode is not "alldq", or is
                    // empty when there is no such row.
                    dtTemp.DefaultView.RowFilter = "dqcode<>'alldq'";
                    if (dtTemp.DefaultView.Count > 0)
                    {
                        dr["IssueNumber"] = dtTemp.DefaultView[0]["DqMixValue"].ToString();
                    }
                    else
                    {
                        dr["IssueNumber"] = "";
                    }
                    dtTemp.DefaultView.RowFilter = "dqcode='alldq'";
                    if (dtTemp.DefaultView.Count > 0)
                    {
                        // SingleValue prefers the "alldq" row's value and falls back to
                        // IssueNumber when that value is empty or the row is missing. For example,
                        // "alldq" with "" and another row with "5" gives "5" for both.
                        dr["SingleValue"] = dtTemp.DefaultView[0]["DqMixValue"].ToString() == "" ? dr["IssueNumber"] : dtTemp.DefaultView[0]["DqMixValue"].ToString();
                    }
                    else
                    {
                        dr["SingleValue"] = dr["IssueNumber"];
                    }
                    dt.Rows.Add(dr);
                    db.CloseConn();
                }
                catch
                {
                }
                // If any step in the try block throws, the exception is discarded and dt is
                // serialized as it stands, possibly with no row.
                return constructionName + "|" + projectName + "|" + Alvorio.ZTB.QingBiao.Common.JSONHelper.JsonSerializer(dt);
            }

            public override void ConvertXML2PDF(object o, Type s, string agreeXML, string modelXml, string xmltag, string filepath, string savePath, string areaName, string flag, string[] param = null)
            {           
                // "SBZPdf" is converted as "QDForREViewForm", and every other flag passes through
                // unchanged.
                if (flag == "SBZPdf")
                {
                    base.ConvertXML2PDF(o, s, agreeXML, modelXml, xmltag, filepath, savePath, areaName, "QDForREViewForm", null);
                    return;
                }
                base.ConvertXML2PDF(o, s, agreeXML, modelXml, xmltag, filepath, savePath, areaName, flag, null);
            }

            public override string CheckQDXML(string o, string s, string excelxmlpath, string xmlpath, string allconfigpath, string adjustxmlpath)
            {
                // For this area, the check always reports no errors.
                return "";
            }
        }
}
