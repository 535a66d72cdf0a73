/*
 * Fills a loaded HTML page with project data once the WebBrowser has finished loading it. First it
 * records the page's current element values in the inherited values dictionary. Then it writes
 * project, agency, unit and section values from TBContext into elements named with a "sys_"
 * prefix, followed by extra key/value rows from GetProjectInforEx. It then runs the page scripts
 * InitPage, AddHeightList (skipped while printing) and clearOperBtn, sets isLoadComplete and
 * removes the overlay. The bidder unit name is kept in TBContext.TBDW, where "none" marks a
 * certificate lookup that found no name.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using TorveRex.Bizlogic;
using TorveRex.Bizlogic.Common;

namespace TorveRex.UI.RenbeZa
{
    /// <summary>
    /// 加载方法
    /// </summary>
    [TBUI("22", true)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class HtmlShowForm : UI.WordShow.HtmlShowForm
    {
        protected override void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // DocumentCompleted also fires for frames inside the page, so only the event whose URL
            // matches the browser's own URL is handled.
            if (e.Url.ToString() != webBrowser1.Url.ToString())
            {
                return;
            }
            if (webBrowser1.ReadyState != WebBrowserReadyState.Complete)
            {
                return;
            }
            // The overlay shown here is hidden at the end of this method, after all values and
            // scripts have run.
            base.ShowOpaqueLayer(mainPanel, 125, true, false);
            // The snapshot is taken before any "sys_" value is written, so values holds the page
            // as loaded. When a key repeats, the first value found is kept.
            values = new Dictionary<string, string>();
            foreach (string key in ComFunction.GetHtmlAllElemnts(webBrowser1.Document))
            {
                string value = ComFunction.GetHtmlValue(webBrowser1.Document, key);
                if (!values.ContainsKey(key))
                {
                    values.Add(key, value);
                }
            }
            string xiangmumc = "";
            // Names read from the file at PbzbPath take priority. When they are null or empty, the
            // CurrentProject fields are used instead.
            xiangmumc = new GainXiangMuBM().getXiangMuMC(TBContext.ProjectFileInfo.PbzbPath);
            string biaoduanmc = "";
            biaoduanmc = new GainXiangMuBM().getBiaoDuanMC(TBContext.ProjectFileInfo.PbzbPath);
            if (!string.IsNullOrEmpty(xiangmumc))
            {
                ComFunction.SetHtmlValueMult(webBrowser1.Document, "sys_ProjectName", xiangmumc, true);
            }
            else
            {
                ComFunction.SetHtmlValueMult(webBrowser1.Document, "sys_ProjectName", TBContext.ProjectFileInfo.CurrentProject.XiangMuMC, true);
            }
            // For these template codes the project number comes from XiangMuBM. All other
            // templates use GCBH, which also fills sys_BiaoDuanNo below.
            if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "HTZFCGJZXTPHWL" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "TCDQZFCGJZXTPHWL" ||
                 TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "TCDQZFCGJZXCSHWL" ||
                 TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "TCDQZFCGJZXCSFWL" || 
                 TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "TCDQZFCGJZXTPFWL")
            {
                ComFunction.SetHtmlValueMult(webBrowser1.Document, "sys_ProjectNo", TBContext.ProjectFileInfo.CurrentProject.XiangMuBM, false);
            }
            else
            {
                ComFunction.SetHtmlValueMult(webBrowser1.Document, "sys_ProjectNo", TBContext.ProjectFileInfo.CurrentProject.GCBH, false);
            }
            ComFunction.SetHtmlValueMult(webBrowser1.Document, "sys_ZBRName", TBContext.ProjectFileInfo.CurrentProject.ZBDL, true);
            ComFunction.SetHtmlValueMult(webBrowser1.Document, "sys_JSDW", TBContext.ProjectFileInfo.CurrentProject.JSDW, false);
            if (!string.IsNullOrEmpty(biaoduanmc))
            {
                ComFunction.SetHtmlValueMult(webBrowser1.Document, "sys_BiaoDuanName", biaoduanmc, true);
            }
            else
            {
                ComFunction.SetHtmlValueMult(webBrowser1.Document, "sys_BiaoDuanName", TBContext.ProjectFileInfo.CurrentProject.GCMC, true);
            }
            // The lookup runs again when the name is empty or is the "none" marker from an earlier
            // attempt that found no name.
            if (string.IsNullOrEmpty(TBContext.TBDW) || TBContext.TBDW == "none")
            {
                try
                {
                    CaCerInfo certinfo = new ZtbCaExternalProxy().GetCertInfo(TBContext.BasicDB.Bid_CAType, TBContext.BasicDB.Bid_KeyType, "GetCertUnitName", null);
                    TBContext.TBDW = certinfo.CertUnitName;
                    if (string.IsNullOrEmpty(TBContext.TBDW))
                    {
                        // "none" records that the certificate gave no unit name. If the lookup
                        // throws, TBDW keeps its previous value.
                        TBContext.TBDW = "none";
                    }
                }
                catch
                {
                    // 不影响后续操作，因此忽略异常
                }
            }
            // sys_TBDW is written only when a real unit name is known.
            if (TBContext.TBDW != "none")
            {
                ComFunction.SetHtmlValueMult(webBrowser1.Document, "sys_TBDW", TBContext.TBDW, false);
            }
            ComFunction.SetHtmlValueMult(webBrowser1.Document, "sys_BiaoDuanNo", TBContext.ProjectFileInfo.CurrentProject.GCBH, false);
            foreach (DataRowView row in TBContext.ProjectFileInfo.GetProjectInforEx())
            {
                // Each row's KeyName gets the "sys_" prefix. If two rows map to the same element,
                // the later row's value is the one left on the page.
                ComFunction.SetHtmlValueMult(webBrowser1.Document, "sys_" + row["KeyName"].ToString(), row["KeyValue"].ToString(), false);
            }
            // The scripts run only after every value is in place, so the page initialises with the
            // filled data.
            webBrowser1.Document.InvokeScript("InitPage");
            if(!isOnPrint)
            {
                webBrowser1.Document.InvokeScript("AddHeightList");
            }
            webBrowser1.Document.InvokeScript("clearOperBtn");
            isLoadComplete = true;
            base.HideOpaqueLayer();

        }
    }
}
