/*
 * Builds an HTML summary table page from the TBYiLanBiao table once the WebBrowser has finished
 * loading. For each database row it adds a table row through the page's InsertRow script and puts
 * the stored value into that row's input. It then writes the same "sys_" project fields used by
 * the other load handlers and runs InitPage and AddHeightList. Only after that does it record
 * every element's value in values and set isLoadComplete. Because the snapshot is taken last, it
 * already contains the inserted rows and the project values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TorveRex.Bizlogic;
using TorveRex.Bizlogic.Common;

namespace TorveRex.UI.RenbeZa
{
    /// <summary>
    /// 加载方法
    /// </summary>
    [TBUI("9", true)]
    [TBUI("19", true)]
    public class TBYLBFrm : UI.WordShow.TBYLBFrm
    {
        protected override void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Frame loads raise this event too, so only the top document's event is handled, and
            // only once the whole document is complete.
            if (e.Url.ToString() != webBrowser1.Url.ToString())
            {
                return;
            }
            if (webBrowser1.ReadyState != WebBrowserReadyState.Complete)
            {
                return;
            }
            // Every row of TBYiLanBiao is read into the inherited dv. Rows are added in the order
            // the query returns them.
            dv = TBContext.ProjectFileInfo.ExecuteDataView("select * from TBYiLanBiao");
            foreach (DataRowView row in dv)
            {
                // InsertRow gets the name, ID and unit, plus true when Type is "0". The row must
                // exist before the next line can address its input. For example, ID 5 gives an
                // element named "text5".
                webBrowser1.Document.InvokeScript("InsertRow", new object[] { Convertstr(row["MC"]), Convertstr(row["ID"]), Convertstr(row["DW"]), (row["Type"].ToString() == "0") });
                ComFunction.SetHtmlValue(webBrowser1.Document, "text" + row["ID"].ToString(), row["Value"].ToString());
            }
            string xiangmumc = "";
            xiangmumc = new GainXiangMuBM().getXiangMuMC(TBContext.ProjectFileInfo.PbzbPath);
            string biaoduanmc = "";
            biaoduanmc = new GainXiangMuBM().getBiaoDuanMC(TBContext.ProjectFileInfo.PbzbPath);
            if (!string.IsNullOrEmpty(xiangmumc))
            {
                ComFunction.SetHtmlValueMult(webBrowser1.Document, "sys_ProjectName", xiangmumc, true);
            }
            else
            {
                // When the name from the PbzbPath file is empty, the project's XiangMuMC is used.
                ComFunction.SetHtmlValueMult(webBrowser1.Document, "sys_ProjectName", TBContext.ProjectFileInfo.CurrentProject.XiangMuMC, false);
            }
            ComFunction.SetHtmlValueMult(webBrowser1.Document, "sys_ProjectNo", TBContext.ProjectFileInfo.CurrentProject.GCBH, false);
            ComFunction.SetHtmlValueMult(webBrowser1.Document, "sys_ZBRName", TBContext.ProjectFileInfo.CurrentProject.ZBDL, true);
            ComFunction.SetHtmlValueMult(webBrowser1.Document, "sys_JSDW", TBContext.ProjectFileInfo.CurrentProject.JSDW, false);
            if (!string.IsNullOrEmpty(biaoduanmc))
            {
                ComFunction.SetHtmlValueMult(webBrowser1.Document, "sys_BiaoDuanName", biaoduanmc, true);
            }
            else
            {
                ComFunction.SetHtmlValueMult(webBrowser1.Document, "sys_BiaoDuanName", TBContext.ProjectFileInfo.CurrentProject.GCMC, false);
            }
            // The lookup runs only when TBDW is empty. After a lookup that found no name, TBDW
            // holds "none", so later loads skip the certificate query.
            if (string.IsNullOrEmpty(TBContext.TBDW))
            {
                try
                {
                    CaCerInfo certinfo = new ZtbCaExternalProxy().GetCertInfo(TBContext.BasicDB.Bid_CAType, TBContext.BasicDB.Bid_KeyType, "GetCertUnitName", null);
                    TBContext.TBDW = certinfo.CertUnitName;
                    if (string.IsNullOrEmpty(TBContext.TBDW))
                    {
                        TBContext.TBDW = "none";
                    }
                }
                catch
                {
                    // 不影响后续操作，因此忽略异常
                }
            }
            // TBDW is written here whatever its value, including "none" or an empty value left
            // after a failed lookup.
            ComFunction.SetHtmlValueMult(webBrowser1.Document, "sys_TBDW", TBContext.TBDW, false);
            ComFunction.SetHtmlValueMult(webBrowser1.Document, "sys_BiaoDuanNo", TBContext.ProjectFileInfo.CurrentProject.GCBH, false);
            webBrowser1.Document.InvokeScript("InitPage");
            if(!isOnPrint)
            {
                webBrowser1.Document.InvokeScript("AddHeightList");
            }
            // The snapshot is taken after the rows, the "sys_" values and the page scripts. When a
            // key repeats, the first value is kept.
            values = new Dictionary<string, string>();
            foreach (string key in ComFunction.GetHtmlAllElemnts(webBrowser1.Document))
            {
                string value = ComFunction.GetHtmlValue(webBrowser1.Document, key);
                if (!values.ContainsKey(key))
                {
                    values.Add(key, value);
                }
            }
            isLoadComplete = true;

        }
        
    }
}
