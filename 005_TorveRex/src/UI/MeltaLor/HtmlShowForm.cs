/*
 * Builds the working HTML copy of a node's document when it opens, and later turns that page's
 * filled-in form into static HTML that is converted to PDF. OnPrepareOpen fills the working file
 * at TemplateTmpPath + FileCatalog + ".html" from the first source that yields it: a special-case
 * stored copy, the project's stored file, then an area template. After that it defers to the base
 * class. ConvertToPDF reads the browser body through getBuilder and replaces textarea, input and
 * select controls with spans holding their values. It writes the result to a GUID-named temp file,
 * hands it to the external converter and saves the PDF back to the project. Progress is reported
 * through FireDoProcess at 10, 50, 80 and 100.
 */
using TorveRex.Bizlogic;
using TorveRex.UI.WordShow;
using AlvorioWinLib.Common;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace TorveRex.UI.MeltaLor
{

    /// <summary>
    /// Html显示窗口
    /// </summary>
    [TBUI("22",true)]
    [ComVisibleAttribute(true)] 
    public class HtmlShowForm : TorveRex.UI.WordShow.HtmlShowForm
    {
        #region  窗体事件
        /// <summary>
        /// Each later source is tried only while tempHTMLFile is still missing, so an earlier
        /// source always wins. Returns false, which stops the open, when no template exists.
        /// </summary>
        public override bool OnPrepareOpen()
        {
            string tempHTMLFile = TBContext.TemplateTmpPath + FileCatalog + ".html";
            // Applies only when the template code, node name and project number all equal these
            // exact literals; in every other case the general search below starts at the stored
            // project file.
            if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "NDKCSJ" && OpenNodeName == "勘察设计项目负责人和其他主要勘察设计人员到位承诺书" && TBContext.ProjectFileInfo.CurrentProject.GCBH == "E3509020902800058001001")
            {
                byte[] binary = TBContext.ProjectFileInfo.GetFileBinary(OpenNodeName, FileCatalog, 0, "0");
                if (binary != null && binary.Length > 0)
                {
                    if (File.Exists(tempHTMLFile))
                    {
                        File.Delete(tempHTMLFile);
                    }
                    File.WriteAllBytes(tempHTMLFile, binary);
                    string bStr = File.ReadAllText(tempHTMLFile);
                    Thread.Sleep(500);
                    // The stored copy must contain both sys_FaBaoNO and sys_FaBaoName. If either
                    // count is zero, the copy is deleted and the installed .htm template for this
                    // template code is copied in its place. An empty or null binary skips this
                    // check and leaves any existing working file untouched.
                    int matchCenterNum = Regex.Matches(bStr, "sys_FaBaoNO").Count;
                    int matchCenternummaxNum = Regex.Matches(bStr, "sys_FaBaoName").Count;
                    if (matchCenterNum <= 0 || matchCenternummaxNum <= 0)
                    {
                        File.Delete(tempHTMLFile);
                        if (!File.Exists(tempHTMLFile))
                        {
                            string tempfileall_zts =Application.StartupPath +"\\"+ TBContext.Area + "\\TbWordFile\\" + TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode + "\\勘察设计项目负责人和其他主要勘察设计人员到位承诺书.htm";
                            if (!File.Exists(tempfileall_zts))
                            {
                                MsgBox.ShowError("该结点模板不存在，请与客服人员联系！");
                                return false;
                            }
                            TBContext.FileOpi.Copy(tempfileall_zts, tempHTMLFile, false);
                        }
                    }
                }
            }

            // Copies the project's stored file for the node only when it is not Word content. For
            // Word content tempHTMLFile stays missing and the template search below runs.
            if (!File.Exists(tempHTMLFile))
            {
                string file = TBContext.ProjectFileInfo.GetFile(OpenNodeName, FileCatalog, "0", true, 0);
                if (!ComFunction.IsWord(file))
                {
                    TBContext.FileOpi.Copy(file, tempHTMLFile, true);
                }
            }
            // Looks first in the TbWordFile subfolder named by the project's template code, then
            // directly in TbWordFile, both times for the node name plus .html.
            if (!File.Exists(tempHTMLFile))
            {
                string tempfileall =Application.StartupPath +"\\"+ TBContext.Area + "\\TbWordFile\\" + TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode + "\\" + OpenNodeName + ".html";
                if (!File.Exists(tempfileall))
                {
                    tempfileall = Application.StartupPath + "\\"+TBContext.Area + "\\TbWordFile\\" + OpenNodeName + ".html";
                }
                if (!File.Exists(tempfileall))
                {
                    MsgBox.ShowError("该结点模板不存在，请与客服人服联系！");
                    return false;
                }
                TBContext.FileOpi.Copy(tempfileall, tempHTMLFile, false);
            }
            TBContext.CopyTempCtyle();
           return base.OnPrepareOpen();
        }
        #endregion

        #region 转换成PDF文件
        /// <summary>
        /// Sets isOnPrint and calls OnPrepareClose before reading the page. If the browser has no
        /// body, the working HTML file is reloaded and the loop pumps messages every 100 ms until
        /// isLoadComplete is true.
        /// </summary>
        public override void ConvertToPDF()
        {
            try
            {
                isOnPrint = true;
                OnPrepareClose();
                if (webBrowser1.Document.Body == null)
                {
                    isLoadComplete = false;
                    string doc = TBContext.TemplateTmpPath + FileCatalog + ".html";
                    webBrowser1.Url = new Uri(doc);
                }
                TBContext.FireDoProcess("", 10);
                while (isLoadComplete == false)
                {
                    Application.DoEvents();
                    Thread.Sleep(100);
                }

                if (webBrowser1.Document.Body != null)
                {
                    //将文档编码设置为UTF-8
                    webBrowser1.Document.Encoding = "utf-8";
                    // Returns a full page with a doctype, a head holding the print stylesheet and
                    // scripts, and the body HTML with the number bar and date-picker block
                    // removed.
                    StringBuilder sbHtml = getBuilder("    <link type=\"text/css\" href=\"form_print.css\" rel=\"stylesheet\" />\r\n");
                    string bStr = sbHtml.ToString();
                    //1.文本框textarea
                    bStr = new Regex("</textarea>", RegexOptions.IgnoreCase).Replace(bStr, "</span>");
                    // Only opening tags with at least one attribute match "<textarea ", so a bare
                    // <textarea> keeps its tag while its closing tag still becomes </span>.
                    bStr = new Regex("<textarea [\\s\\S]*?>", RegexOptions.IgnoreCase).Replace(bStr, "<span style='word-warp:break-word;word-break:break-all'>");

                    //2.文本框input
                    Regex rxInput = new Regex(@"<input[\s\S]*?>", RegexOptions.IgnoreCase);
                    // Matches are taken from bStr as it was before the loop. Replace swaps every
                    // identical copy of a tag, so duplicate inputs are converted together.
                    foreach (Match match in rxInput.Matches(bStr))
                    {
                        string strVal = match.Value;
                        string strValue = "";
                        // The quoted form is tried first, then an unquoted form ending at
                        // whitespace or '>'. For example, value=abc> gives "value=abc>", then
                        // "abc>" after the prefix is cut, then abc after trimming. If the value
                        // ends at a space, that space stays in the result.
                        Match mtValue = new Regex(@"value=""[\s\S]*?""", RegexOptions.IgnoreCase).Match(strVal);
                        if (mtValue == null || string.IsNullOrEmpty(mtValue.Value))
                        {
                            mtValue = new Regex(@"value=[\S]*?[\s|>]", RegexOptions.IgnoreCase).Match(strVal);
                        }
                        if (mtValue != null && !string.IsNullOrEmpty(mtValue.Value))
                        {
                            strValue = mtValue.Value.Substring(("value=").Length).TrimStart('"').TrimEnd('"').TrimEnd('>');
                        }

                        // The type attribute is read the same two ways as value and lowercased, so
                        // Hidden and HIDDEN are both caught by the check below.
                        Match mtType = new Regex(@"type=""[\s\S]*?""", RegexOptions.IgnoreCase).Match(strVal);
                        if (mtType == null || string.IsNullOrEmpty(mtType.Value))
                        {
                            mtType = new Regex(@"type=[\S]*?[\s|>]", RegexOptions.IgnoreCase).Match(strVal);
                        }
                        string strType = "";
                        if (mtType != null && !string.IsNullOrEmpty(mtType.Value))
                        {
                            strType = mtType.Value.Substring(("type=").Length).TrimStart('"').TrimEnd('"').TrimEnd('>');
                        }
                        strType = strType.ToLower();
                        // The class attribute is read the same two ways as value and lowercased
                        // for the wdate test.
                        Match mtClass = new Regex(@"class=""[\s\S]*?""", RegexOptions.IgnoreCase).Match(strVal);
                        if (mtClass == null || string.IsNullOrEmpty(mtClass.Value))
                        {
                            mtClass = new Regex(@"class=[\S]*?[\s|>]", RegexOptions.IgnoreCase).Match(strVal);
                        }
                        string stClass = "";
                        if (mtClass != null && !string.IsNullOrEmpty(mtClass.Value))
                        {
                            stClass = mtClass.Value.Substring(("class=").Length).TrimStart('"').TrimEnd('"').TrimEnd('>');
                        }
                        stClass = stClass.ToLower();
                        // An input is swapped for a span only if it has a non-empty value, is not
                        // hidden, and has no class containing wdate. Empty inputs and wdate inputs
                        // stay as controls in the printed page.
                        if (!string.IsNullOrEmpty(strVal) && !string.IsNullOrEmpty(strValue) && !strType.Contains("hidden") &&!stClass.Contains("wdate"))
                        {
                            bStr = bStr.Replace(strVal, @"<span class=""showtxtinfo"" >" + strValue + "</span>");
                        }
                    }
                    //3.下拉框select
                    rxInput = new Regex(@"<SELECT[\s\S]*?</SELECT>", RegexOptions.IgnoreCase);
                    foreach (Match match in rxInput.Matches(bStr))
                    {
                        string strVal = match.Value;

                        // Takes the text after "selected value=" up to the next '>', and otherwise
                        // the first unquoted value= attribute. Selects replaced here no longer
                        // match the second pass.
                        Match mtValue = new Regex(@"(?<=selected\s+value=)[^>]+", RegexOptions.IgnoreCase).Match(strVal);
                        if (mtValue == null || string.IsNullOrEmpty(mtValue.Value))
                        {
                            mtValue = new Regex(@"value=[\S]*?[\s|>]", RegexOptions.IgnoreCase).Match(strVal);
                        }
                        if (mtValue != null && !string.IsNullOrEmpty(mtValue.Value))
                        {
                            bStr = bStr.Replace(strVal, @"<span class=""showtxtinfo"" >" + mtValue.Value + "</span>");
                        }
                    }
                    //3.下拉框select(按选中的OPTION处理)
                    rxInput = new Regex(@"<SELECT[\s\S]*?</SELECT>", RegexOptions.IgnoreCase);
                    foreach (Match match in rxInput.Matches(bStr))
                    {
                        string strVal = match.Value;

                        // The remaining selects use the first <OPTION selected ...>...</OPTION>
                        // block. Only the exact strings "<OPTION selected>" and "</OPTION>" are
                        // removed, so an option tag with more attributes keeps its opening tag
                        // inside the span.
                        Match mtValue = new Regex(@"<OPTION selected[\s\S]*?</OPTION>", RegexOptions.IgnoreCase).Match(strVal);
                        if (mtValue == null || string.IsNullOrEmpty(mtValue.Value))
                        {
                            mtValue = new Regex(@"value=[\S]*?[\s|>]", RegexOptions.IgnoreCase).Match(strVal);
                        }
                        if (mtValue != null && !string.IsNullOrEmpty(mtValue.Value))
                        {
                            string strSelVal=mtValue.Value.Replace("<OPTION selected>","").Replace("</OPTION>","");
                            bStr = bStr.Replace(strVal, @"<span class=""showtxtinfo"" >" + strSelVal + "</span>");
                        }
                    }

                    //4.生成临时文件，将临时文件传为PDF格式
                    string tempFile = TBContext.TemplateTmpPath + Guid.NewGuid().ToString() + ".html";
                    FileStream fs = new FileStream(tempFile, FileMode.CreateNew, FileAccess.Write);
                    byte[] array = Encoding.UTF8.GetBytes(bStr);
                    fs.Write(array, 0, array.Length);
                    fs.Close();
                    PDFFile = TBContext.TemplateTmpPath + FileCatalog + ".pdf";
                    TBContext.FireDoProcess("", 50);
                    //横向打印
                    bool CanLandScape = false;
                    // Landscape output is used only when the body's Landscape attribute is exactly
                    // the string "true".
                    if (webBrowser1.Document.Body.GetAttribute("Landscape") == "true")
                    {
                        CanLandScape = true;
                    }
                    // Any non-empty string from the converter counts as failure. It is shown and
                    // then thrown, so the delete below is skipped and the temp file stays on disk.
                    string errorMsg = new Bizlogic.Common.ZtbFileExternalProxy().ConvertFile2PDF(tempFile,PDFFile, CanLandScape);
                    if (!string.IsNullOrEmpty(errorMsg))
                    {
                        MsgBox.ShowError(errorMsg);
                        throw new Exception(errorMsg);
                    }
                   
                    File.Delete(tempFile);
                }
                else
                {
                    // With no body, the working HTML file is converted as it is, always in
                    // landscape, and a converter error is thrown without a message box.
                    string tempHTMLFile = TBContext.TemplateTmpPath + FileCatalog + ".html";
                    PDFFile = TBContext.TemplateTmpPath + FileCatalog + ".pdf";
                    TBContext.FireDoProcess("", 50);
                    string errorMsg = new Bizlogic.Common.ZtbFileExternalProxy().ConvertFile2PDF(tempHTMLFile, PDFFile, true);
                    if (!string.IsNullOrEmpty(errorMsg))
                    {
                        throw new Exception(errorMsg);
                    }
                }
                // Runs after either branch, so the PDF at PDFFile is stored for this node and
                // catalog once conversion succeeds.
                TBContext.ProjectFileInfo.SavePDF(OpenNodeName, FileCatalog, PDFFile);
                TBContext.FireDoProcess("", 80);
                TBContext.FireDoProcess("", 100);
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }
        /// <summary>
        /// The style string is placed in the head between the meta tag and the two script tags. The
        /// body's OuterHtml follows the head, and the closing &lt;/html&gt; is appended last.
        /// </summary>
        private StringBuilder getBuilder(string style)
        {
            StringBuilder sbHtml = new StringBuilder();
            sbHtml.Append("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Transitional//EN\" \"http://www.w3c.org/TR/1999/REC-html401-19991224/loose.dtd\">\r\n");
            sbHtml.Append("<html xmlns=\"http://www.w3.org/1999/xhtml\">\r\n");
            sbHtml.Append("<head id=\"ctl00_Head1\">\r\n");
            sbHtml.Append("    <meta content=\"text/html; charset=utf-8\" http-equiv=\"Content-Type\">\r\n");
            sbHtml.Append(style);
            sbHtml.Append("    <script type=\"text/javascript\" src=\"dtPicker/WdatePicker.js\"></script>\r\n");
            sbHtml.Append("    <script type=\"text/javascript\" src=\"form.js\"></script>\r\n");
            sbHtml.Append("</head>\r\n");
            string html = webBrowser1.Document.Body.OuterHtml;

            // The match is case-sensitive. If no NumCtrlBar span exists, Value is empty, IndexOf
            // returns 0 and the split rebuilds the same string.
            Match encoderID = Regex.Match(html, @"<SPAN id=NumCtrlBar>[\s\S]*?</SPAN>");
            if (encoderID != null)
            {
                int nStartPos = html.IndexOf(encoderID.Value);
                string s1 = html.Substring(0, nStartPos);
                string s2 = html.Substring(nStartPos + encoderID.Value.Length);
                html = s1 + s2;
            }
            // Position 0 is excluded by the > 0 test. The removed block runs from the nearest
            // "<DIV" before the marker to the next "</DIV>" after it, searched in upper case.
            // Replace then removes every identical copy of that block.
            int index = html.IndexOf("DatePicker.htm");
            if (index > 0)
            {
                int start = html.ToUpper().LastIndexOf("<DIV", index);
                int end = html.ToUpper().IndexOf("</DIV>", index);
                string strDate = html.Substring(start, end - start + "</DIV>".Length);
                html = html.Replace(strDate, "");
            }
            sbHtml.Append(html);
            sbHtml.Append("</html>");
            return sbHtml;
        }
        #endregion

    }
}
