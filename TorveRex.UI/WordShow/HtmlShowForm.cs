/*
 * Edits a node's form as an HTML page in the browser, working on a copy in the temporary folder.
 * OnPrepareOpen picks that copy from the saved project file or a template, and ShowLoad navigates
 * to it. When the page completes, it is filled with project data and a snapshot of every element's
 * value is taken. OnPrepareClose compares against that snapshot, saves the page back only when
 * something changed, and voids the old PDF. ConvertToPDF saves first, then converts the body with
 * the print stylesheet and stores the result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using TorveRex.Bizlogic;
using TorveRex.Bizlogic.Common;

namespace TorveRex.UI.WordShow
{
    /// <summary>
    /// 网页表单：节点的表单是一个 HTML 文件（工程中保存的，没有时取 TbWordFile 下的模板），复制到临时目录
    /// 后在浏览器中填写；打开时填入工程信息（sys_ 元素），关闭时内容有改动则存回工程并作废旧 PDF；
    /// 转换时把页面（控件换成其值）转成 PDF 存入工程。
    /// </summary>
    [ComVisible(true)]
    public class HtmlShowForm : BaseForm
    {
        protected UserControls.HtmlBrowser webBrowser1;
        protected ToolStrip toolStrip1;
        /// <summary>页面已加载并填好</summary>
        protected bool isLoadComplete;
        /// <summary>为打印（转 PDF）而加载</summary>
        protected bool isOnPrint;
        /// <summary>加载时页面元素的值，用于判断是否修改过</summary>
        protected Dictionary<string, string> values = new Dictionary<string, string>();
        /// <summary>转换后的 PDF</summary>
        protected string PDFFile = "";

        public HtmlShowForm()
        {
            // ObjectForScripting = this requires the class's ComVisible(true) attribute.
            webBrowser1 = new UserControls.HtmlBrowser { Dock = DockStyle.Fill, ScriptErrorsSuppressed = true, ObjectForScripting = this };
            webBrowser1.DocumentCompleted += (s, e) => webBrowser1_DocumentCompleted(s, e);
            ToolStripButton save = new ToolStripButton("保存"), convert = new ToolStripButton("转换为PDF");
            // Saving goes through the same change check as closing, so a click with no edits
            // writes nothing.
            save.Click += (s, e) => OnPrepareClose();
            convert.Click += (s, e) => ConvertWithProgress();
            toolStrip1 = new ToolStrip();
            toolStrip1.Items.AddRange(new ToolStripItem[] { save, convert });
            mainPanel.Controls.Add(webBrowser1);
            mainPanel.Controls.Add(toolStrip1);
        }

        /// <summary>表单的临时文件：模板临时目录\目录编号.html</summary>
        protected string TempHtmlFile { get { return TBContext.TemplateTmpPath + FileCatalog + ".html"; } }

        /// <summary>准备表单的临时文件：工程中保存的文件，没有时用招标模板代码或区域的模板；都没有时不打开</summary>
        public override bool OnPrepareOpen()
        {
            // An existing temporary copy takes precedence over both the project file and the
            // templates.
            string temp = TempHtmlFile;
            if (!File.Exists(temp))
            {
                string file = TBContext.ProjectFileInfo.GetFile(OpenNodeName, FileCatalog, "0", true, 0);
                // Word files saved for this node are not used as the form.
                if (File.Exists(file) && !ComFunction.IsWord(file))
                    TBContext.FileOpi.Copy(file, temp, true);
            }
            if (!File.Exists(temp))
            {
                string dir = Application.StartupPath + "\\" + TBContext.Area + "\\TbWordFile\\";
                // The template-code folder is tried first, then the area's TbWordFile folder
                // itself.
                string template = dir + TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode + "\\" + OpenNodeName + ".html";
                if (!File.Exists(template))
                    template = dir + OpenNodeName + ".html";
                if (!File.Exists(template))
                {
                    AlvorioWinLib.Common.MsgBox.ShowError("该结点模板不存在，请与客服人员联系！");
                    return false;
                }
                TBContext.FileOpi.Copy(template, temp, false);
            }
            TBContext.CopyTempCtyle();
            return true;
        }

        public override void ShowLoad()
        {
            // OnPrepareClose ignores the page until it has been filled again.
            isLoadComplete = false;
            // Setting Url through HtmlBrowser records the requested address, which its Url and
            // ReadyState fall back on when the engine reports none.
            webBrowser1.Url = new Uri(TempHtmlFile);
        }

        /// <summary>主页面加载完成后填入工程信息，记下各元素的值</summary>
        protected virtual void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // DocumentCompleted also fires for frames; only the main page in a complete state is
            // filled.
            if (e.Url.ToString() != webBrowser1.Url.ToString() || webBrowser1.ReadyState != WebBrowserReadyState.Complete)
                return;
            HtmlDocument doc = webBrowser1.Document;
            var project = TBContext.ProjectFileInfo.CurrentProject;
            ComFunction.SetHtmlValueMult(doc, "sys_ProjectName", project.XiangMuMC, true);
            ComFunction.SetHtmlValueMult(doc, "sys_ProjectNo", project.GCBH, false);
            ComFunction.SetHtmlValueMult(doc, "sys_ZBRName", project.ZBDL, true);
            ComFunction.SetHtmlValueMult(doc, "sys_JSDW", project.JSDW, false);
            ComFunction.SetHtmlValueMult(doc, "sys_BiaoDuanName", project.GCMC, true);
            ComFunction.SetHtmlValueMult(doc, "sys_BiaoDuanNo", project.GCBH, false);
            if (!string.IsNullOrEmpty(TBContext.TBDW) && TBContext.TBDW != "none")
                ComFunction.SetHtmlValueMult(doc, "sys_TBDW", TBContext.TBDW, false);
            // Extra project info fills the elements named "sys_" plus each KeyName.
            foreach (DataRowView row in TBContext.ProjectFileInfo.GetProjectInforEx())
                ComFunction.SetHtmlValueMult(doc, "sys_" + row["KeyName"], row["KeyValue"].ToString(), false);
            doc.InvokeScript("InitPage");
            // When the page is loaded for printing, AddHeightList is not run.
            if (!isOnPrint)
                doc.InvokeScript("AddHeightList");
            // The snapshot is taken after filling and scripts run, so these values do not count as
            // user edits.
            values = SnapValues();
            isLoadComplete = true;
        }

        private Dictionary<string, string> SnapValues()
        {
            Dictionary<string, string> snap = new Dictionary<string, string>();
            foreach (string key in ComFunction.GetHtmlAllElemnts(webBrowser1.Document))
                if (!snap.ContainsKey(key))
                    snap.Add(key, ComFunction.GetHtmlValue(webBrowser1.Document, key));
            return snap;
        }

        /// <summary>内容改过时把页面存回工程，旧的 PDF 作废</summary>
        public override bool OnPrepareClose()
        {
            if (!isLoadComplete || webBrowser1.Document == null)
                return true;
            Dictionary<string, string> now = SnapValues();
            // A differing key count already means a change; otherwise each key must exist in the
            // baseline with an equal value. Example: {a:"1"} becoming {a:"2"} counts as changed.
            bool changed = now.Count != values.Count;
            foreach (KeyValuePair<string, string> pair in now)
            {
                string old;
                changed |= !values.TryGetValue(pair.Key, out old) || old != pair.Value;
            }
            if (!changed)
                return true;
            SaveValues();
            // Only the html element's inner markup is kept, wrapped in a bare <html> tag.
            File.WriteAllText(TempHtmlFile, "<html>" + webBrowser1.Document.GetElementsByTagName("html")[0].InnerHtml + "</html>", Encoding.UTF8);
            TBContext.ProjectFileInfo.SaveFile(OpenNodeName, FileCatalog, TempHtmlFile, "0", "");
            TBContext.ProjectFileInfo.DeletePDF(OpenNodeName, FileCatalog);
            // The current values become the new baseline, so a second save without edits does
            // nothing.
            values = now;
            return true;
        }

        /// <summary>保存页面之外要另存的值（如开标一览表的表）</summary>
        protected virtual void SaveValues()
        {
        }

        private void ConvertWithProgress()
        {
            TBContext.FireInitProcessBar("转换PDF", 0, 100, ProcessEventArgs.SowType.Normal, false);
            try
            {
                ConvertToPDF();
                AlvorioWinLib.Common.MsgBox.ShowInformation("转换成功!");
            }
            catch (Exception ex)
            {
                AlvorioWinLib.Common.MsgBox.ShowError("转换失败:" + ex.Message);
            }
            finally
            {
                // The progress bar is ended in finally, so it closes on success and on failure.
                TBContext.FireProcessEnd();
            }
        }

        /// <summary>把表单（浏览器中的页面，没有时为临时文件）转成 PDF 存入工程；body 的 Landscape 为 true 时横向</summary>
        public override void ConvertToPDF()
        {
            // isOnPrint stays true after this call.
            isOnPrint = true;
            // Pending edits are saved first, so the temporary file matches the page when no
            // document is loaded.
            OnPrepareClose();
            string html = TempHtmlFile;
            bool landscape = false;
            if (webBrowser1.Document != null && webBrowser1.Document.Body != null)
            {
                landscape = webBrowser1.Document.Body.GetAttribute("Landscape") == "true";
                html = TBContext.TemplateTmpPath + Guid.NewGuid() + ".html";
                // The linked form_print.css resolves relative to TemplateTmpPath, where this file
                // is written.
                File.WriteAllText(html, "<html><head><meta content=\"text/html; charset=utf-8\" http-equiv=\"Content-Type\"><link type=\"text/css\" href=\"form_print.css\" rel=\"stylesheet\" /></head>"
                    + webBrowser1.Document.Body.OuterHtml + "</html>", Encoding.UTF8);
            }
            PDFFile = TBContext.TemplateTmpPath + FileCatalog + ".pdf";
            TBContext.FireDoProcess("", 50);
            string errorMsg = new ZtbFileExternalProxy().ConvertFile2PDF(html, PDFFile, landscape);
            // Only the GUID-named copy is deleted, never the form's own temporary file.
            if (html != TempHtmlFile)
                File.Delete(html);
            // Raising the error skips SavePDF; ConvertWithProgress reports it.
            if (!string.IsNullOrEmpty(errorMsg))
                throw new Exception(errorMsg);
            TBContext.ProjectFileInfo.SavePDF(OpenNodeName, FileCatalog, PDFFile);
            TBContext.FireDoProcess("", 100);
        }
    }
}
