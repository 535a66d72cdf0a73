using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TorveRex.Bizlogic.global;

namespace TorveRex.Bizlogic.Common
{
    /// <summary>
    /// Decides whether a document opens in the H5 (browser) viewer and builds the viewer's script commands
    /// (the page's epTools object). Regions subclass it as TorveRex.Bizlogic.&lt;area&gt;.PDFShowHelper.
    /// </summary>
    public class PDFShowHelper
    {
        /// <summary>PDF 打开方式中用 H5 控件的类型（设置 InitH5PdfOpenType，逗号分隔）</summary>
        protected List<string> H5PdfTypeList
        {
            get { return (BasicDB.Instance.InitH5PdfOpenType ?? "").Split(',').Select(t => t.Trim()).Where(t => t != "").ToList(); }
        }

        /// <summary>
        /// Sets TBContext.IsShowH5 for this document: a PDF (file type "1") whose control type (the configured
        /// PDF open type when none is given) opens in the browser viewer. True when the H5 viewer shows it.
        /// </summary>
        public virtual bool SetCtlType(string fileType, string controlType)
        {
            string type = string.IsNullOrEmpty(controlType) ? BasicDB.Instance.PdfOpenType : controlType;
            TBContext.Instance.IsShowH5 = fileType == "1" && IsCefPdfType(type ?? "");
            return TBContext.Instance.IsShowH5;
        }

        public virtual bool IsCefPdfType(string currentPdfType)
        {
            return currentPdfType.Equals(TBContext.Instance.EMPCAType) || currentPdfType.Equals(TBContext.Instance.EMPPdfType)
                || H5PdfTypeList.Contains(currentPdfType);
        }

        /// <summary>True when the viewer's afterOpenFile should run onInit itself.</summary>
        public virtual bool IsOnInit()
        {
            return false;
        }

        /// <summary>
        /// Local file path to its address on the local web interface (isToUrl), or such an address back to the
        /// local path; files are served from the root path.
        /// </summary>
        public string SwitchPath(string path, bool isToUrl)
        {
            string root = Path.GetFullPath(TBContext.Instance.ROOT_PATH).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (isToUrl)
            {
                string full = Path.GetFullPath(path);
                string relative = full.StartsWith(root, StringComparison.OrdinalIgnoreCase) ? full.Substring(root.Length) : full;
                return TBContext.Instance.PDFBaseUrl + "/" + string.Join("/", relative.Split(Path.DirectorySeparatorChar).Select(Uri.EscapeDataString));
            }
            string local = Uri.UnescapeDataString(path.Substring(TBContext.Instance.PDFBaseUrl.Length).TrimStart('/'));
            return Path.Combine(root, local.Replace('/', Path.DirectorySeparatorChar));
        }

        /// <summary>The MapSignedInfo key (file name) of the path the viewer reports after signing.</summary>
        public string GetRealSignedPDFPath(string filepath)
        {
            return Path.GetFileName(Uri.UnescapeDataString(filepath ?? "").Replace('/', Path.DirectorySeparatorChar));
        }

        public string GetInitCmd(string certSN, string signMode, string signTip)
        {
            return "epTools.Init('" + Js(certSN) + "','" + Js(signMode) + "','" + Js(signTip) + "')";
        }

        public string GetOpenFileCmd(string fileName)
        {
            return "epTools.OpenFile('" + Js(SwitchPath(fileName, true)) + "')";
        }

        public string CloseFile() { return "epTools.CloseFile()"; }

        public string GoToPagePosCmd(int index) { return "epTools.GoToPage(" + index + ")"; }

        public string GetVScrollLocationCmd() { return "epTools.GetVScrollLocation()"; }

        public string HideSignButton() { return "epTools.HideSignButton()"; }

        public string ShowToolBarButton(string buttonId, string visible)
        {
            return "epTools.ShowToolBarButton('" + Js(buttonId) + "'," + (visible == "true" ? "true" : "false") + ")";
        }

        public string SetNoVerifySign() { return "epTools.SetVerifySign(false)"; }

        public string PositionSign(int page, float x, float y, string pwd, string signatureIndex)
        {
            return "epTools.PositionSign(" + page + "," + x.ToString(System.Globalization.CultureInfo.InvariantCulture) + ","
                + y.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",'" + Js(pwd) + "','" + Js(signatureIndex) + "')";
        }

        private static string Js(string text)
        {
            return (text ?? "").Replace("\\", "\\\\").Replace("'", "\\'");
        }
    }
}
