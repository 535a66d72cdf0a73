using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Security;
using System.Xml;
using System.Security.Cryptography;
using System.Text;
using CefSharp;
using TorveRex.Bizlogic.Common;
using TorveRex.Bizlogic.global;

namespace TorveRex.Bizlogic
{
    /// <summary>Common helpers of the client.</summary>
    public class ComFunction
    {
        /// <summary>Word 文档可转为 PDF；宿主在不能转换时关掉</summary>
        public static bool CanWord2PDF = true;

        /// <summary>Replaces the characters a file name may not hold with "_".</summary>
        public static string ReplaceFileName(string fileName)
        {
            foreach (char c in Path.GetInvalidFileNameChars())
                fileName = fileName.Replace(c, '_');
            return fileName.Replace('\\', '_').Replace('/', '_');
        }

        /// <summary>Deletes a folder with its contents; a missing folder is fine.</summary>
        public static void DeleteFolder(string path)
        {
            if (Directory.Exists(path))
                Directory.Delete(path, true);
        }

        /// <summary>初始化浏览器控件（只做一次）</summary>
        public static void InitializeCef()
        {
            if (!Cef.IsInitialized)
                Cef.Initialize(new CefSettings());
        }

        /// <summary>Shows a driver problem; with runTool the area's detection tool is started when installed.</summary>
        public static void DoDetection(string message, bool runTool)
        {
            MsgBoxA.ShowError(message);
            if (!runTool)
                return;
            ZtbDetectionProxy proxy = new ZtbDetectionProxy();
            if (proxy.IsSupportDetection(BasicDB.Instance.AreaAliasName))
                proxy.DoDetection();
        }

        /// <summary>"key=value;key=value" to a map; empty text gives an empty map.</summary>
        public static Dictionary<string, string> GetMapVal(string text)
        {
            Dictionary<string, string> map = new Dictionary<string, string>();
            foreach (string pair in (text ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0)
                    map[pair.Substring(0, eq).Trim()] = pair.Substring(eq + 1).Trim();
            }
            return map;
        }

        /// <summary>Opens the address in the system's browser.</summary>
        public static void CallWebBrowserRun(string url)
        {
            System.Diagnostics.Process.Start(url);
        }

        /// <summary>
        /// Calls an operation of a SOAP web service (the member service at WebServiceIP): the service's WSDL gives its
        /// namespace and the operation's parameter names, the arguments go in that order in a SOAP 1.1 request, and the
        /// text of &lt;methodName&gt;Result comes back. HTTP errors and faults throw.
        /// </summary>
        public static object InvokeWebService(string url, string className, string methodName, object[] args)
        {
            XmlDocument wsdl = new XmlDocument();
            using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
                wsdl.LoadXml(client.DownloadString(url + "?wsdl"));
            XmlNamespaceManager ns = new XmlNamespaceManager(wsdl.NameTable);
            ns.AddNamespace("s", "http://www.w3.org/2001/XMLSchema");
            string target = wsdl.DocumentElement.GetAttribute("targetNamespace");
            XmlNodeList names = wsdl.SelectNodes("//s:element[@name='" + methodName + "']/s:complexType/s:sequence/s:element/@name", ns);
            StringBuilder body = new StringBuilder();
            for (int i = 0; i < names.Count && i < (args ?? new object[0]).Length; i++)
                body.Append("<" + names[i].Value + ">" + SecurityElement.Escape(Convert.ToString(args[i])) + "</" + names[i].Value + ">");
            string envelope = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + "<" + methodName + " xmlns=\"" + target + "\">" + body + "</" + methodName + "></soap:Body></soap:Envelope>";
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";
            request.Headers.Add("SOAPAction", "\"" + target.TrimEnd('/') + "/" + methodName + "\"");
            byte[] bytes = Encoding.UTF8.GetBytes(envelope);
            using (Stream stream = request.GetRequestStream())
                stream.Write(bytes, 0, bytes.Length);
            XmlDocument reply = new XmlDocument();
            try
            {
                using (WebResponse response = request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                    reply.Load(stream);
            }
            catch (WebException ex) when (ex.Response != null)
            {
                using (Stream stream = ex.Response.GetResponseStream())
                    reply.Load(stream);
                throw new Exception(reply.SelectSingleNode("//*[local-name()='faultstring']")?.InnerText ?? ex.Message, ex);
            }
            XmlNode result = reply.SelectSingleNode("//*[local-name()='" + methodName + "Result']");
            return result == null ? "" : result.InnerText;
        }

        /// <summary>The scoring items without the roots: an item (XH "2") that has sub-items ("2.1") is left out.</summary>
        public static System.Data.DataView FilterRoot(System.Data.DataView dv)
        {
            List<string> roots = new List<string>();
            foreach (System.Data.DataRowView row in dv)
            {
                string xh = row["XH"].ToString();
                if (xh.Contains("."))
                    roots.Add("'" + xh.Substring(0, xh.IndexOf('.')).Replace("'", "''") + "'");
            }
            System.Data.DataView filtered = new System.Data.DataView(dv.Table);
            if (roots.Count > 0)
                filtered.RowFilter = "XH not in (" + string.Join(",", roots) + ")";
            return filtered;
        }

        /// <summary>Value of the page's element with the id (an input's value, else its text); "" when there is none.</summary>
        public static string GetHtmlValue(System.Windows.Forms.HtmlDocument doc, string id)
        {
            System.Windows.Forms.HtmlElement element = doc == null ? null : doc.GetElementById(id);
            if (element == null)
                return "";
            string value = element.GetAttribute("value");
            return string.IsNullOrEmpty(value) ? element.InnerText ?? "" : value;
        }

        /// <summary>Sets the value (an input) or the text of the page's element with the id.</summary>
        public static void SetHtmlValue(System.Windows.Forms.HtmlDocument doc, string id, string value)
        {
            System.Windows.Forms.HtmlElement element = doc == null ? null : doc.GetElementById(id);
            if (element != null)
                SetElement(element, value);
        }

        /// <summary>Sets every element named or identified by id; overwrite false fills only the empty ones.</summary>
        public static void SetHtmlValueMult(System.Windows.Forms.HtmlDocument doc, string id, string value, bool overwrite)
        {
            if (doc == null || doc.All == null)
                return;
            foreach (System.Windows.Forms.HtmlElement element in doc.All)
                if ((element.Id == id || element.Name == id) && (overwrite || GetElementValue(element) == ""))
                    SetElement(element, value);
        }

        /// <summary>The ids of the page's elements.</summary>
        public static IEnumerable<string> GetHtmlAllElemnts(System.Windows.Forms.HtmlDocument doc)
        {
            List<string> ids = new List<string>();
            if (doc != null && doc.All != null)
                foreach (System.Windows.Forms.HtmlElement element in doc.All)
                    if (!string.IsNullOrEmpty(element.Id))
                        ids.Add(element.Id);
            return ids;
        }

        private static string GetElementValue(System.Windows.Forms.HtmlElement element)
        {
            string value = element.GetAttribute("value");
            return string.IsNullOrEmpty(value) ? element.InnerText ?? "" : value;
        }

        private static void SetElement(System.Windows.Forms.HtmlElement element, string value)
        {
            if (element.TagName.Equals("INPUT", StringComparison.OrdinalIgnoreCase) || element.TagName.Equals("TEXTAREA", StringComparison.OrdinalIgnoreCase))
                element.SetAttribute("value", value);
            else
                element.InnerText = value;
        }

        /// <summary>A Word document: an OLE compound file (.doc) or a zip holding word/document.xml (.docx).</summary>
        public static bool IsWord(byte[] bytes)
        {
            if (bytes == null || bytes.Length < 8)
                return false;
            if (bytes[0] == 0xD0 && bytes[1] == 0xCF && bytes[2] == 0x11 && bytes[3] == 0xE0)
                return true;
            if (bytes[0] != (byte)'P' || bytes[1] != (byte)'K')
                return false;
            try
            {
                using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(new MemoryStream(bytes)))
                    return zip.GetEntry("word/document.xml") != null;
            }
            catch (Exception) { return false; }
        }

        public static bool IsWord(string fileName)
        {
            return File.Exists(fileName) && IsWord(File.ReadAllBytes(fileName));
        }

        /// <summary>The extension a Word document's content asks for (.doc or .docx), else the file's own.</summary>
        public static string GetDocprefx(string fileName)
        {
            if (!IsWord(fileName))
                return Path.GetExtension(fileName);
            byte[] head = new byte[2];
            using (FileStream fs = File.OpenRead(fileName))
                fs.Read(head, 0, 2);
            return head[0] == (byte)'P' ? ".docx" : ".doc";
        }

        /// <summary>A DotZLib file (the zlib header after the 4-byte length), as the bill library checks it.</summary>
        public static bool IsZlibFile(string fileName)
        {
            return Alvorio.ZTB.QingBiao.Common.ComFunction.IsZlibFile(fileName);
        }

        /// <summary>Escapes the text for XML (the bid's file list).</summary>
        public static string ReplaceZhunYiFileName(string text)
        {
            return SecurityElement.Escape(text ?? "");
        }

        /// <summary>Doubles the quotes of a value put into SQL text.</summary>
        public static string ReplaceSql(string text)
        {
            return (text ?? "").Replace("'", "''");
        }

        /// <summary>True when the name holds a character a file name or the client's lists may not hold.</summary>
        public static bool IsExitOtherChar(string name)
        {
            return (name ?? "").IndexOfAny(Path.GetInvalidFileNameChars().Concat(new[] { '\\', '/', '\'', '★' }).ToArray()) >= 0;
        }

        /// <summary>True while another program holds the file.</summary>
        public static bool IsFileOpen(string fileName)
        {
            try
            {
                using (File.Open(fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
                return false;
            }
            catch (IOException) { return File.Exists(fileName); }
        }

        /// <summary>Refuses (e.Cancel) a chosen file that another program holds.</summary>
        public static void FileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            System.Windows.Forms.FileDialog dialog = sender as System.Windows.Forms.FileDialog;
            if (dialog == null)
                return;
            foreach (string file in dialog.FileNames)
                if (IsFileOpen(file))
                {
                    MsgBoxA.ShowWarning("文件" + Path.GetFileName(file) + "正被其他程序打开，请先关闭！");
                    e.Cancel = true;
                    return;
                }
        }

        /// <summary>Starts a program (e.g. the file manager on a folder); a program this machine lacks is logged.</summary>
        public static void CallAppExRun(string fileName, string arguments)
        {
            try { System.Diagnostics.Process.Start(fileName, arguments); }
            catch (Exception ex) { Golobal.Log.Error("启动" + fileName + "失败", ex); }
        }

        public static long GetStartTick()
        {
            return System.Diagnostics.Stopwatch.GetTimestamp();
        }

        /// <summary>Seconds since GetStartTick gave start.</summary>
        public static double GetSpanSecond(long start)
        {
            return (System.Diagnostics.Stopwatch.GetTimestamp() - start) / (double)System.Diagnostics.Stopwatch.Frequency;
        }

        /// <summary>SHA-256 of the bytes, lower-case hex.</summary>
        public static string ComputeHashString(byte[] bytes)
        {
            using (SHA256 sha = SHA256.Create())
                return BitConverter.ToString(sha.ComputeHash(bytes)).Replace("-", "").ToLowerInvariant();
        }

        /// <summary>True when the PDF needs a password to open.</summary>
        public static bool CheckPDFHasPassword(string fileName)
        {
            try
            {
                iTextSharp.text.pdf.PdfReader reader = new iTextSharp.text.pdf.PdfReader(fileName);
                bool encrypted = reader.IsEncrypted();
                reader.Close();
                return encrypted;
            }
            catch (iTextSharp.text.exceptions.BadPasswordException) { return true; }
        }

        /// <summary>The targets (URI or file) of the PDF's link annotations; withPage adds "#page" to each.</summary>
        public static List<string> GetPdfLinks(string fileName, bool withPage)
        {
            List<string> links = new List<string>();
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
                return links;
            iTextSharp.text.pdf.PdfReader reader = new iTextSharp.text.pdf.PdfReader(fileName);
            for (int page = 1; page <= reader.NumberOfPages; page++)
            {
                iTextSharp.text.pdf.PdfArray annots = reader.GetPageN(page).GetAsArray(iTextSharp.text.pdf.PdfName.Annots);
                if (annots == null)
                    continue;
                for (int i = 0; i < annots.Size; i++)
                {
                    iTextSharp.text.pdf.PdfDictionary action = annots.GetAsDict(i)?.GetAsDict(iTextSharp.text.pdf.PdfName.A);
                    iTextSharp.text.pdf.PdfObject target = action == null ? null : action.Get(iTextSharp.text.pdf.PdfName.Uri) ?? action.Get(iTextSharp.text.pdf.PdfName.F);
                    if (target != null)
                        links.Add(target.ToString() + (withPage ? "#" + page : ""));
                }
            }
            reader.Close();
            return links;
        }

        /// <summary>
        /// The kind of viewer a file needs (FileShowCtl's FileType): 1 PDF, 2 doc, 3 docx, 4 tiff, 5 xml, 6 picture,
        /// 7 drawing; "" for any other file (offered for download).
        /// </summary>
        public static string GetFileTypeByFileName(string fileName)
        {
            switch (Path.GetExtension(fileName ?? "").ToLowerInvariant())
            {
                case ".pdf": return "1";
                case ".doc": return "2";
                case ".docx": return "3";
                case ".tif": case ".tiff": return "4";
                case ".xml": return "5";
                case ".jpg": case ".jpeg": case ".png": case ".bmp": case ".gif": return "6";
                case ".dwg": case ".dxf": return "7";
                default: return "";
            }
        }

        /// <summary>Checks a bill against the tender's rules (012's AlvoRioQD); "" when it passes.</summary>
        public string CheckQDXML(TBContext context, string xmlPath, string xsdCheckArea, string xmType, string biaoDuanType, string useZBTempCode)
        {
            context.QDContext.Init();
            return Alvorio.ZTB.QingBiao.AlvoRioQD.CheckQDXML(context.DQInfo, xmlPath, xsdCheckArea, xmType, biaoDuanType, useZBTempCode) ?? "";
        }

        /// <summary>Checks the generated bid file: it must be a whole XML document; "" when it is.</summary>
        public static string CheckGenTBXML(TBContext context, string xmlPath, string xsdCheckArea, string xmType, string biaoDuanType, string useZBTempCode = "")
        {
            try
            {
                new XmlDocument().Load(xmlPath);
                return "";
            }
            catch (Exception ex)
            {
                return "投标文件格式有误：" + ex.Message;
            }
        }

        /// <summary>The region's repository (templates, forms: &lt;StartupPath&gt;\&lt;area&gt;) must be there; "" when it is.</summary>
        public static string GetRepositoryFile()
        {
            string path = System.Windows.Forms.Application.StartupPath + "\\" + BasicDB.Instance.SoftWareArea;
            return Directory.Exists(path) ? "" : "未找到区域资源库：" + path;
        }

        /// <summary>MD5 of the text's UTF-8 bytes, lower-case hex.</summary>
        public static string GetMD5(string text)
        {
            using (MD5 md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "").ToLowerInvariant();
        }
    }
}
