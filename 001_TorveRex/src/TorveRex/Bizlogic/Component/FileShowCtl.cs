/*
 * Displays a document inside a WinForms user control and drives its signing and verifying actions
 * through page script. There are two display paths. Without TBContext.Instance.IsShowH5, a
 * WebBrowser loads a local control page: DocumentCompleted builds object and script markup in
 * CreateCtrContent, injects it, then calls OpenFile. With IsShowH5, ShowFile calls
 * InitChromViewer, which swaps in a CefSharp browser and registers this object as "jsEvent", so
 * page script calls back into afterOpenFile, onSignDown and onDelDown. FileType, _PDFViewMode,
 * strNewFileName, tp and m_PDFShowHelper are shared across these calls. Sign results leave through
 * the AfterSign and AfterDelSign events.
 */
using TorveRex.Bizlogic.@global;
using Alvorio.ZTB.WebControls;
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Reflection;
using System.Collections.Generic;
using CefSharp.WinForms;
using TorveRex.Bizlogic.Common;
using CefSharp;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Linq;
using System.ComponentModel;

namespace TorveRex.Bizlogic.Component
{
    /// <summary>
    /// COM visibility is what lets the Load handler assign this instance to
    /// WebBrowser.ObjectForScripting, so control-page script can call its public methods.
    /// </summary>
    [ComVisible(true)]
    public class FileShowCtl : UserControl
    {
        /// <summary>
        /// Seal IDs that afterOpenFile replays into the page, one epTools.RestoreSeal call each,
        /// once a file reports open. When null, nothing is replayed.
        /// </summary>
        public List<string> signatureInfo = null;
        //PDF展示控件

        public EpDocShowCtl AlvorioPDFControl1;
        /// <summary>
        /// Created lazily by InitPDFShowHelper and kept for the control's life. onInit,
        /// GoToPagePos, afterOpenFile and onSignDown use it without creating it, so
        /// CheckShowCtlType or InitPDFShowHelper must run first.
        /// </summary>
        PDFShowHelper m_PDFShowHelper = null;
        /// <summary>
        /// Holds the path the viewer was actually given: a GUID-named copy or the original.
        /// CopyView overwrites it as a side effect, CloseFile resets it to empty, and onInit passes
        /// it to the open command.
        /// </summary>
        public string strNewFileName = null;        // 文档解密后临时复制文件名
        private System.Windows.Forms.WebBrowser webCtr;
        private ChromiumWebBrowser webbrowser;
        private System.Windows.Forms.Panel ControlPanel;

        /// <summary>
        /// Backs Delay's tick loop. The unsigned subtraction there still gives the right elapsed
        /// time after the tick count wraps.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern uint GetTickCount();
        /// <summary>
        /// Defaults to 6. The code treats modes 5 and 6 alike: signing disabled, no certificate SN
        /// and sign buttons hidden. Mode 7 enables extra sign-time and service branches.
        /// </summary>
        private int _PDFViewMode = 6;
        /// <summary>
        /// Null means not yet built; the BZTCode getter fills it on first read and keeps it.
        /// </summary>
        private string _BZTCode = null;         // 扫码验签信息
        //对H5加签，签章后文件路径签章Dictionary
        public Dictionary<string, object> MapSignedInfo = new Dictionary<string, object>();
        //文档类型，0xml文档1PDF文档2Word文档3Excel文档4Tiff文档
        public string FileType = "1";

        //要展示文件的路径（包括文件名）
        public string FilePathName = "";
        //是否展示文档时复制一个副本，防止文档被修改。仅能通过ShowFile方法设置，直接设置FilePathName属性无效
        public bool CopyNew = false;
        //是否支持手写签名，默认为true
        public bool CanHandSignFile = true;
        //是否显示验证签章，默认为true
        public bool CanVerifySign = true;

        /// <summary>
        /// Nested display type resolved by reflection in CreateCtrContent; until that runs it stays
        /// null, and the CA sign-count paths then return 0.
        /// </summary>
        Type tp = null;
        public string SignMode = "";  //对多个印章进行加签
        //浙政钉控件专用，承载控件类型
        public string ControlType = "";
        /// <summary>
        /// Set true only by the afterOpenFile page callback; SignByPosition and GetCefSignCount
        /// reset it to false, and SignByPosition polls it.
        /// </summary>
        public bool IsFileOpen = false;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// FileType keeps its field default "1" (PDF) with this constructor.
        /// </summary>
        public FileShowCtl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only assigns fields before InitializeComponent. An empty filePathName keeps FilePathName
        /// as "", so the Load handler then opens nothing. A non-empty controlType later overrides
        /// the document control's type in InitAlvorioPDFControl.
        /// </summary>
        public FileShowCtl(string fileType, string filePathName = "", string controlType = "")
        {
            InitSubCtl(fileType);
            if (!string.IsNullOrEmpty(filePathName))
                FilePathName = filePathName;
            ControlType = controlType;
            InitializeComponent();
        }

        private void FileShowCtl_Load(object sender, EventArgs e)
        {
            // Skips all runtime setup inside the designer, where TBContext and BasicDB singletons
            // are not set up.
            if (this.DesignMode)
                return;
            CheckShowCtlType();
            webCtr.ObjectForScripting = this;
            // FileType "6" with a path navigates straight to the file as an absolute URI, with no
            // control injection and no DocumentCompleted handler. A relative path makes the Uri
            // constructor throw UriFormatException.
            if (FileType == "6" && !string.IsNullOrEmpty(FilePathName))
            {
                webCtr.ScriptErrorsSuppressed = true;
                webCtr.Url = new System.Uri(FilePathName, System.UriKind.Absolute);
            }
            else
            {
                // Other types load ControlPage.html from the startup folder; the handler attached
                // here starts the injection and open sequence.
                webCtr.Url = new System.Uri(Application.StartupPath + "\\EpHtml\\ControlPage.html", System.UriKind.Absolute);
                webCtr.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(webBrowser1_DocumentCompleted);
            }
        }

        #region 属性处理

        /// <summary>
        /// 控件模式（编辑模式/查看模式）
        /// </summary>
        public int PDFViewMode
        {
            get { return _PDFViewMode; }
            set { _PDFViewMode = value; }
        }

        /// <summary>
        /// 编辑状态下需要加入的扫码验签参数
        /// </summary>
        public string BZTCode
        {
            get
            {
                // Built once, on the first read where the context exists; later reads return the
                // cached JSON even if the certificate changes, unless the setter replaces it.
                if (_BZTCode == null && TBContext.Instance != null)
                {
                    //扫码验签可用参数
                    Dictionary<string, string> mapAttrs = TBContext.Instance.CAContext.CAParamInstance();
                    //SN
                    mapAttrs["dognum"] = TBContext.Instance.CAContext.GetCertSN();
                    // 证书持有人单位全名，默认为空。suppliersname   单位名称
                    mapAttrs["danweiname"] = TBContext.Instance.CAContext.GetCertUnitName();
                    //unitorgnum   证书持有人单位组织机构代码，默认为空。非必填
                    mapAttrs["unitorgnum"] = TBContext.Instance.CAContext.GetUnitOrgNum();
                    // Renames MP_ActiveCodeURL to MP_ServerURL in the serialized map; if
                    // CAParamInstance has no MP_ActiveCodeURL entry, the indexer throws
                    // KeyNotFoundException.
                    mapAttrs["MP_ServerURL"] = mapAttrs["MP_ActiveCodeURL"];
                    mapAttrs.Remove("MP_ActiveCodeURL");
                    _BZTCode = JSONHelper.JsonSerializer(mapAttrs);
                }

                return _BZTCode;
            }
            set { _BZTCode = value; }
        }

        #endregion

        #region 方法处理
        /// <summary>
        /// 对FileType赋值，但不设置展示文件，一般用于预览文件而不展示
        /// </summary>
        /// <param name="fileType"></param>
        public void InitSubCtl(string fileType)
        {
            FileType = fileType;
        }

        /// <summary>
        /// 初始化CefSharp控件
        /// </summary>
        public void InitChromViewer()
        {
            // CEF must be initialized before any ChromiumWebBrowser is constructed.
            ComFunction.InitializeCef();
            // With no ViewHtmlURL the generic viewer page is loaded without a file; the file is
            // opened later by onInit through GetOpenFileCmd(strNewFileName).
            if (string.IsNullOrEmpty(BasicDB.Instance.ViewHtmlURL))
                webbrowser = new ChromiumWebBrowser((string.Format("{0}/generic/web/viewer.html", TBContext.Instance.PDFBaseUrl)));
            else
            {
                strNewFileName = CopyNew ? CopyView(FilePathName) : FilePathName;
                // The path goes into the query string with backslashes turned to forward slashes
                // and no URL encoding, e.g. C:\doc\a.pdf becomes ?filepath=C:/doc/a.pdf.
                webbrowser = new ChromiumWebBrowser(BasicDB.Instance.ViewHtmlURL + "?filepath=" + strNewFileName.Replace(@"\", "/"));
            }
            // Clearing removes webCtr and ControlPanel as well; RefreshControl re-adds webCtr if
            // the legacy path is needed again.
            this.Controls.Clear();
            AddChromiumWebBrowser();
        }

        /// <summary>
        /// 添加CefSharp控件到窗体
        /// </summary>
        private void AddChromiumWebBrowser()
        {
            // Re-enters itself on the UI thread, since child controls must be added on the thread
            // that owns this control.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() =>
                {
                    AddChromiumWebBrowser();
                }));
            }
            else if (webbrowser != null && !webbrowser.IsDisposed)
            {
                webbrowser.Dock = DockStyle.Fill;
                this.Controls.Add(webbrowser);
                if (webbrowser != null && !webbrowser.IsDisposed)
                    webbrowser.RegisterJsObject("jsEvent", this, null);
                if (webbrowser != null && !webbrowser.IsDisposed)
                    webbrowser.DownloadHandler = new MyDownLoadFile();
                if (webbrowser != null && !webbrowser.IsDisposed)
                    webbrowser.LifeSpanHandler = new CefLifeSpanHandler();
                // The F12/F5 keyboard handler is installed only when T_SHOW_Devtools is "1".
                if (BasicDB.Instance.T_SHOW_Devtools == "1")
                    webbrowser.KeyboardHandler = new CEFKeyBoardHander();
            }
        }

        // 打开文件
        public void ShowFile(string filePathName, bool copyNew = false)
        {
            // Delegates with no sign-node map, so nothing is recorded in MapSignedInfo.
            ShowFile(filePathName, null, copyNew);
        }

        public void ShowFile(string filePathName, Dictionary<string, string> mapSignNode, bool copyNew = false)
        {
            CheckShowCtlType();
            FilePathName = filePathName;
            CopyNew = copyNew;
            if (TBContext.Instance.IsShowH5)
            {
                //CopyView;为了让页面控件隔离,否则CopyNew指定为FALSE
                CopyNew = string.IsNullOrEmpty(BasicDB.Instance.ViewHtmlURL) && CopyNew;

                strNewFileName = CopyNew ? CopyView(FilePathName) : FilePathName;
                // The node map is recorded only for a copy, keyed by the copy's file name without
                // directory, and gains a "FilePath" entry; onSignDown looks it up after the helper
                // maps the signed path. Dictionary.Add throws on a duplicate key, which GUID names
                // avoid.
                if (mapSignNode != null && CopyNew)
                {
                    mapSignNode.Add("FilePath", strNewFileName);
                    MapSignedInfo.Add(Path.GetFileName(strNewFileName), mapSignNode);
                }
                // For the configured QG CA type in mode 7, an external service gets both the
                // original and the shown path and no Chromium viewer is created here.
                if (TBContext.Instance.CAContext.GetRecognitionInfo("catype").Equals(TBContext.Instance.QGCAType)
                    && _PDFViewMode == 7)
                {
                    ZhongZhaoServiceHelper zhongZhaoServiceHelper = new ZhongZhaoServiceHelper();
                    zhongZhaoServiceHelper.StartZhongZhaoService(FilePathName, strNewFileName);
                }
                else
                    InitChromViewer();
            }
            else
                OpenFile(FilePathName, CopyNew);
        }


        /// <summary>
        /// 生成PDF展示控件的对象脚本和JavaScript脚本
        /// </summary>
        /// <param name="ObjContent"></param>
        /// <param name="JSContent"></param>
        public void CreateCtrContent(out string ObjContent, out string JSContent)
        {
            // Pumps pending messages and pauses briefly so webCtr's size is settled before it is
            // read into the markup.
            System.Windows.Forms.Application.DoEvents();
            System.Threading.Thread.Sleep(100);
            // A fresh control object on each call; its ID "PDFCtr" names the generated script
            // class, instance and element ("PDFCtr_obj").
            AlvorioPDFControl1 = new EpDocShowCtl();
            AlvorioPDFControl1.ID = "PDFCtr";

            ObjContent = "";
            JSContent = "";

            // FileType "1" gets the full PDF setup; "2" and "3" both map to Word; "4" and "7" to
            // Tiff; "5" to Xml; "6" to Jpg. "8" only emits a div sized to webCtr, and any other
            // value leaves the defaults.
            if (FileType == "1")
            {
                AlvorioPDFControl1.DocumentType = EpDocShowCtl.DocType.PDF;
                AlvorioPDFControl1.ControlType = BasicDB.Instance.PdfOpenType;
                AlvorioPDFControl1.RegisterKey = BasicDB.Instance.PdfDisplayCode;
                AlvorioPDFControl1.CanOpenCloseFile = false;
                AlvorioPDFControl1.CanVerifySign = CanVerifySign;
                AlvorioPDFControl1.CanPrintFile = true;
                if (_PDFViewMode == 5 || _PDFViewMode == 6)  //提取或者查看状态
                {
                    AlvorioPDFControl1.CanHandSignFile = false;
                    AlvorioPDFControl1.CanSignFile = false;
                }
                else
                {
                    AlvorioPDFControl1.CanHandSignFile = true;
                    AlvorioPDFControl1.CanSignFile = true;
                }

                InitAlvorioPDFControl();
            }
            else if (FileType == "2")
            {
                AlvorioPDFControl1.DocumentType = EpDocShowCtl.DocType.Word;
            }
            else if (FileType == "3")
            {
                AlvorioPDFControl1.DocumentType = EpDocShowCtl.DocType.Word;
            }
            else if (FileType == "4")
            {
                AlvorioPDFControl1.DocumentType = EpDocShowCtl.DocType.Tiff;
            }
            else if (FileType == "5")
            {
                AlvorioPDFControl1.DocumentType = EpDocShowCtl.DocType.Xml;
            }
            else if (FileType == "6")
            {
                AlvorioPDFControl1.DocumentType = EpDocShowCtl.DocType.Jpg;
            }
            else if (FileType == "7")
            {
                AlvorioPDFControl1.DocumentType = EpDocShowCtl.DocType.Tiff;
            }
            else if (FileType == "8")
            {
                ObjContent = "<div id=\"canvas3d\" style=\"height: "+ webCtr.Size.Height+ "px; width: " + webCtr.Size.Width + "px\"></div>";
            }

            // When the helper claims this type, the method stops with ObjContent still empty
            // (except for "8"), and DocumentCompleted then injects nothing and opens nothing.
            if (m_PDFShowHelper.SetCtlType(FileType, AlvorioPDFControl1.ControlType))
                return;
            Assembly assembly = Assembly.Load("AlvorioCaDotNet");
            // The nested type name joins DocumentType and ControlType, e.g. PDF with control type
            // "X" looks up "Alvorio.ZTB.WebControls.EpDocShowCtl+PDFX" in the loaded assembly.
            tp = assembly.GetType("Alvorio.ZTB.WebControls.EpDocShowCtl+" + AlvorioPDFControl1.DocumentType.ToString() + AlvorioPDFControl1.ControlType);
            if (tp == null)
                throw new Exception("未实现控件为" + AlvorioPDFControl1.DocumentType.ToString() + AlvorioPDFControl1.ControlType + "的展示控件。");
            EpDocShowCtl.IDoc idoc = Activator.CreateInstance(tp) as EpDocShowCtl.IDoc;

            StringBuilder ObjScript = new StringBuilder();
            ObjScript.Append(idoc.CreateObjScript(AlvorioPDFControl1, webCtr.Size.Width, webCtr.Size.Height));

            ObjContent = ObjScript.ToString();
            StringBuilder JavaScript = new StringBuilder();
            JavaScript.Append(idoc.CreateJSObject());
            String FileID = AlvorioPDFControl1.ID;
            String FileObjID = FileID + "_obj";
            // Builds a constructor function PDFCtrClass whose Init, OpenFile and CloseFile methods
            // wrap the snippets from the display type; the page calls these through the global
            // instance.
            JavaScript.Append("\r\n<script>function " + FileID + "Class(){\r\n var obj=document.getElementById('" + FileObjID + "');\r\n ");
            JavaScript.Append(FileID + "Class.prototype.Init=function (param) { " + idoc.InitScript(AlvorioPDFControl1) + "};");
            JavaScript.Append(FileID + "Class.prototype.OpenFile=function (url,param1) { " + idoc.OpenScript() + "};");
            JavaScript.Append(FileID + "Class.prototype.CloseFile=function () { " + idoc.CloseScript() + "};");
            string jsscript = idoc.FunctionScript(AlvorioPDFControl1);
            JavaScript.Append(jsscript);
            // Adds an empty ResizePage when FunctionScript did not define one, so page code can
            // call ResizePage on every display type.
            if (!jsscript.Contains("Class.prototype.ResizePage"))
                JavaScript.Append(FileID + "Class.prototype.ResizePage=function () { };");
            // Closes the constructor and creates the global var PDFCtr that page script uses.
            JavaScript.Append("};\r\nvar " + FileID + "= new " + FileID + "Class();</script>");

            JSContent = JavaScript.ToString();
        }

        private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // DocumentCompleted also fires for frames and earlier navigations; only the completed
            // top-level control page continues.
            if (e.Url.ToString() != webCtr.Url.ToString())
                return;

            if (webCtr.ReadyState != WebBrowserReadyState.Complete)
                return;

            CheckShowCtlType();
            string ObjContent = "", JSContent = "";
            CreateCtrContent(out ObjContent, out JSContent);
            // Empty markup means the helper took over, so the page is left as is.
            if (string.IsNullOrEmpty(ObjContent))
                return;
            // Order matters: the markup is inserted before the script that looks up its element,
            // and InitCtr runs only after both are in place.
            webCtr.Document.InvokeScript("InsertObjContent", new object[] { ObjContent });
            webCtr.Document.InvokeScript("InsertJsScript", new object[] { JSContent });

            webCtr.Document.InvokeScript("InitCtr");
            AfterInitControl();

            // Reopens FilePathName with the stored CopyNew flag once the control is ready.
            if (!string.IsNullOrEmpty(FilePathName))
            {
                OpenFile(FilePathName, this.CopyNew);
            }
        }

        // 打开文件
        public void OpenFile(string filepath, bool CopyNew = true)
        {
            // Waits up to 25 × 100 ms = 2.5 s for webCtr to have a Document; if none appears by
            // then, the open request is dropped without error.
            int waiteCount = 0;
            while (waiteCount < 25)
            {
                if (!webCtr.IsDisposed && webCtr.Document != null)
                {
                    break;
                }
                Thread.Sleep(100);
                waiteCount++;
            }
            if (!webCtr.IsDisposed && webCtr.Document != null && webCtr.Document.Body != null)
            {
                // With CopyNew the page opens a GUID-named copy and never the original file.
                strNewFileName = CopyNew ? CopyView(filepath) : filepath;
                object[] args = new object[] { strNewFileName };
                // In that project setup and mode 7, the page's OpenFile also receives the original
                // path as a second argument.
                if (BasicDB.Instance.IsZhongZhaoProject && _PDFViewMode == 7)
                {
                    args = new object[] { strNewFileName, filepath };
                }
                webCtr.Document.InvokeScript("OpenFile", args);
            }
        }

        // 关闭文件，只释放Com和FileObserver，并没有释放控件
        public void CloseFile()
        {
            // Only the field is cleared; any copy made by CopyView stays on disk.
            strNewFileName = "";
            if (!TBContext.Instance.IsShowH5)
            {

                // 如果控件已经释放就不再执行了
                if (!webCtr.IsDisposed && webCtr.Document != null && webCtr.Document.Body != null)
                    webCtr.Document.InvokeScript("CloseFile");
            }
            else
            {
                // The helper is ensured here because CloseFile can be called before any
                // CheckShowCtlType.
                InitPDFShowHelper();
                evalScript(m_PDFShowHelper.CloseFile());
            }
        }

        /// <summary>
        /// 获取PDF文件签章个数
        /// </summary>
        /// <param name="filepath">PDF文件位置（相对路径或者绝对路径）</param>
        /// <returns></returns>
        public int GetSignCount(string filepath, bool IsNeedOpenFile = true)
        {
            // Three branches: Cef types, or background-capable types when the file may be opened,
            // use GetCefSignCount; type "58" uses GetSignCountByPath; the rest use the reflected
            // IPdf type and fall back to page script. For example, type "29" with IsNeedOpenFile
            // false skips the first branch unless the helper counts it as a Cef type.
            CheckShowCtlType();
            if (m_PDFShowHelper.IsCefPdfType(BasicDB.Instance.PdfOpenType) || (IsSupportBackgroundMethod(BasicDB.Instance.PdfOpenType) && IsNeedOpenFile))
            {
                ///CefSharp_获取文档签章数
                return GetCefSignCount(filepath, IsNeedOpenFile);//
            }
            else if (IsBJPDF(BasicDB.Instance.PdfOpenType))
            {
                ///北京OneBox_获取文档签章数
                return GetSignCountByPath(filepath);//
            }
            else
            {
                ///CA_获取文档签章数
                object retVal = 0;
                try
                {
                    // tp is set only by CreateCtrContent; until then this branch reports 0 seals.
                    if (tp == null)
                        return 0;
                    Golobal.Log.Info("检查签章个数-" + filepath);
                    EpDocShowCtl.IPdf idoc = Activator.CreateInstance(tp) as EpDocShowCtl.IPdf;
                    retVal = idoc.GetSealCnt(filepath);
                }
                catch (Exception)
                {
                    // Any failure of the reflected call falls back to the control page, opening
                    // the file first unless the caller says it is already open.
                    if (IsNeedOpenFile)
                        OpenFile(filepath, false);
                    if (webCtr.Document == null)
                        return 0;

                    retVal = webCtr.Document.InvokeScript("GetQzCount");
                }
                // The unboxing cast succeeds only if the result is a boxed int.
                return (int)retVal;
            }
        }

        public int GetCefSignCount(string filepath, bool IsNeedOpenFile = true)
        {
            IsFileOpen = false;
            bool LoadSuccess = true;

            Golobal.Log.Info("检查签章个数-" + filepath);

            // Reports seal presence, not a count: 1 if the PDF has any seal, otherwise 0.
            return EpSignature.epsignature.api.EpSignatureApi.pdfHasSeal(filepath) ? 1 : 0;
        }

        /// <summary>
        /// 定位到指定书签
        /// </summary>
        /// <param name="BookMark"></param>
        public void GoToBookMark(string BookMark)
        {
            // Works only in the legacy path, through the control page's GoToBookMark function.
            webCtr.Document.InvokeScript("GoToBookMark", new object[] { BookMark });
        }

        // 定位到指定页
        public void GoToPagePos(int index)
        {
            // The Chromium path sends a helper-built command; the legacy path calls the page
            // function directly.
            if (TBContext.Instance.IsShowH5)
            {
                evalScript(m_PDFShowHelper.GoToPagePosCmd(index));
            }
            else
            {
                webCtr.Document.InvokeScript("GoToPagePos", new object[] { index });
            }
        }


        /// <summary>
        /// 获取垂直滚动位置
        /// </summary>
        public int GetVScrollLocation()
        {
            // Returns 0 when webCtr has no document or the file is not a PDF (FileType other than
            // "1").
            if (webCtr.Document == null)
                return 0;
            if (!FileType.Equals("1"))
                return 0;
            object VScrollLocation;
            if (TBContext.Instance.IsShowH5)
                VScrollLocation = EvalateScript(m_PDFShowHelper.GetVScrollLocationCmd());
            else
                VScrollLocation = webCtr.Document.InvokeScript("GetVScrollLocation");

            // EvalateScript returns "" when there is no browser or no result, and that maps to 0;
            // otherwise a value such as "120" converts to 120.
            if (string.Empty.Equals(VScrollLocation))
                return 0;
            return Convert.ToInt32(VScrollLocation);
        }

        // 复制到另一个文件
        public string CopyView(string FilePath)
        {
            // The copy lands beside the source with a GUID name, e.g. D:\doc\a.pdf becomes
            // D:\doc\<guid>.pdf. File.Copy throws if the source is missing, and the unique name
            // keeps it from hitting an existing destination.
            FileInfo fileinfo = new FileInfo(FilePath);
            if (!Directory.Exists(fileinfo.DirectoryName))
                Directory.CreateDirectory(fileinfo.DirectoryName);
            strNewFileName = fileinfo.DirectoryName + "\\" + Guid.NewGuid().ToString() + fileinfo.Extension;
            File.Copy(FilePath, strNewFileName);
            return strNewFileName;
        }

        /// <summary>
        /// Does nothing until the legacy page has a document.
        /// </summary>
        public void InitSignatureParameter()
        {
            if (webCtr.Document != null)
                webCtr.Document.InvokeScript("InitSignatureParameter");
        }

        /// <summary>
        /// 触发合成PDF和签章数据接口
        /// </summary>
        public event EventHandler<EventArgs> AfterSign;
        /// <summary>
        /// Raised by DelPDFSign and by the onDelDown page callback.
        /// </summary>
        public event EventHandler<EventArgs> AfterDelSign;

        #endregion

        /// <summary>
        /// 执行合成PDF方法；触发AfterSign事件
        /// </summary>
        public void CombinePDFSign()
        {
            // Raised with this control as sender; onSignDown raises the same event with the stored
            // node map as sender, so handlers cannot assume the sender type.
            if (AfterSign != null)
                AfterSign(this, new EventArgs());
        }

        public void DelPDFSign()
        {
            if (AfterDelSign != null)
                AfterDelSign(this, new EventArgs());
        }

        /// <summary>
        /// 产生异常信息处理
        /// </summary>
        /// <param name="Message"></param>
        public void DoDetection(string Message)
        {
            // Logs the detail, then shows a fixed prompt to check the signing driver with the
            // detection tool.
            Golobal.Log.Error(Message);
            ComFunction.DoDetection(@"驱动未安装正确，请检查检测工具中签章检测是否正常，如不正常，请重装驱动后再试！", false);
        }
        #region 方法处理

        /// <summary>
        /// 重写窗体Dispose方法，解决如果ShowFile后Close方法调用会引起异常退出问题
        /// </summary>
        public new void Dispose()
        {
            // This hides, not overrides, the base Dispose, so it runs only through a
            // FileShowCtl-typed reference. Types "5", "29" and "30" skip disposal entirely.
            if (IsTGPDF(BasicDB.Instance.PdfOpenType))
                return;

            // The Chromium browser is detached, then disposed on a separate STA thread; this
            // branch does not call base.Dispose.
            if (TBContext.Instance.IsShowH5 && webbrowser != null && !webbrowser.IsDisposed)
            {
                this.Controls.Remove(webbrowser);
                var thread = new Thread(() => webbrowser.Dispose());
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
            }
            else
            {
                // The legacy WebBrowser is disposed only if it has loaded a document.
                if (!webCtr.IsDisposed && webCtr.Document != null)
                {
                    webCtr.Dispose();
                }
                if (components != null)
                {
                    components.Dispose();
                }
                base.Dispose(true);
            }
        }
        #endregion

        public void InitPDFShowHelper()
        {
            if (m_PDFShowHelper == null)
            {
                // Looks for an area-specific subclass, e.g. SoftWareArea "X" gives
                // "TorveRex.Bizlogic.X.PDFShowHelper". A found type that is not a PDFShowHelper
                // leaves the field null after the as-cast.
                Type type = TBContext.Instance.GetExtType("TorveRex.Bizlogic." + BasicDB.Instance.SoftWareArea + ".PDFShowHelper");
                if (type == null)
                    m_PDFShowHelper = new PDFShowHelper();
                else
                {
                    m_PDFShowHelper = Activator.CreateInstance(type) as PDFShowHelper;
                }
            }
        }

        public void CheckShowCtlType()
        {
            InitPDFShowHelper();
            // Lets the helper record FileType and ControlType; the bool result, which
            // CreateCtrContent uses to skip markup, is ignored here.
            m_PDFShowHelper.SetCtlType(FileType, ControlType);
        }

        public void RefreshControl()
        {
            // Nothing to refresh until CreateCtrContent has created the document control.
            if (AlvorioPDFControl1 == null)
                return;

            // For the two EMP types only the stored control type follows the current config, and
            // the display is not rebuilt.
            if (BasicDB.Instance.PdfOpenType.Equals(TBContext.Instance.EMPCAType)
                || BasicDB.Instance.PdfOpenType.Equals(TBContext.Instance.EMPPdfType))
            {
                AlvorioPDFControl1.ControlType = BasicDB.Instance.PdfOpenType;
            }
            else
            {
                // An unchanged type needs no rebuild.
                if (AlvorioPDFControl1.ControlType == BasicDB.Instance.PdfOpenType)
                    return;
                // Hides the Chromium browser and brings webCtr back to reload the control page.
                // Injection runs again only if the Load handler had attached DocumentCompleted.
                if (webbrowser != null && !webbrowser.IsDisposed)
                    webbrowser.Visible = false;
                this.Controls.Add(webCtr);
                webCtr.BringToFront();
                webCtr.Url = new System.Uri(Application.StartupPath + "\\EpHtml\\ControlPage.html", System.UriKind.Absolute);
                Application.DoEvents();
            }
        }

        /// <summary>
        /// 初始化H5 PDF控件并打开文件
        /// </summary>
        public void onInit()
        {
            // Modes 5 and 6 pass an empty certificate SN, so the viewer starts without a signer.
            string CertSN = _PDFViewMode == 5
                || _PDFViewMode == 6 ? "" : TBContext.Instance.CAContext.GetCertSN();
            string strInitCmd = m_PDFShowHelper.GetInitCmd(CertSN, SignMode, BasicDB.Instance.T_H5_SignTip);
            evalScript(strInitCmd);
            // View modes also hide the sign buttons and a toolbar button.
            if (_PDFViewMode == 5
                || _PDFViewMode == 6)
            {
                evalScript(m_PDFShowHelper.HideSignButton());
                //文档查看模式-不显示空白PDF
                evalScript(m_PDFShowHelper.ShowToolBarButton("10", "false"));
            }

            // Further toolbar buttons are switched on by BasicDB flags, each identified by the
            // helper's button code.
            if (BasicDB.Instance.H5BatchSign)
                evalScript(m_PDFShowHelper.ShowToolBarButton("330", "true"));

            if (BasicDB.Instance.H5SaveAsButton)
                evalScript(m_PDFShowHelper.ShowToolBarButton("2", "true"));

            // 是否显示验证签章
            if (!CanVerifySign
                || (BasicDB.Instance.PdfOpenType.Equals("156")
                && _PDFViewMode == 6))
                evalScript(m_PDFShowHelper.SetNoVerifySign());

            // Entries of H5CommonSetButton apply in order. A key like "7-12" with value "true"
            // calls ShowToolBarButton("12", "true") only in mode 7, while a key with no dash
            // always applies. A non-numeric mode prefix makes int.Parse throw FormatException.
            Dictionary<string, string> mapSettingPro = ComFunction.GetMapVal(BasicDB.Instance.H5CommonSetButton);
            foreach (KeyValuePair<string, string> item in mapSettingPro)
            {
                if (item.Key.Contains("-"))
                {
                    //指定模式下，生效配置
                    if (_PDFViewMode == int.Parse(item.Key.Split('-')[0]))
                    {
                        evalScript(m_PDFShowHelper.ShowToolBarButton(item.Key.Split('-')[1], item.Value));
                    }
                }
                else
                {
                    evalScript(m_PDFShowHelper.ShowToolBarButton(item.Key, item.Value));
                }
            }

            // The open command goes last, so every toolbar setting is in place before the file
            // loads.
            strInitCmd = m_PDFShowHelper.GetOpenFileCmd(strNewFileName);
            evalScript(strInitCmd);
        }

        #region 福建核心业务部分业务改写
        // 根据XY坐标加签
        // 参数说明：(加签的坐标)X,Y,加签PDF的路径，印章ID
        public string SignPDFByPos(float x, float y, string pdfpath, string nSignatureIndex)
        {
            // Legacy page function; its return value is passed back as a string.
            object retVal = webCtr.Document.InvokeScript("AppendSignByPosNoOpenAllPage", new object[] { x, y, pdfpath, nSignatureIndex });
            return retVal.ToString();
        }

        public string SignByPosWithPWD(int page, float x, float y, string filepath, string nSignatureIndex, string pwd)
        {
            // Opens a fresh copy first, so the signature is applied to the copy and the original
            // is left unchanged.
            OpenFile(filepath, true);
            object retVal = webCtr.Document.InvokeScript("AppendSignByPosWithPWD", new object[] { page, x, y, nSignatureIndex, pwd });
            return retVal.ToString();
        }

        public void SignByPosition(int page, float x, float y, string filepath, string pwd, string nSignatureIndex)
        {
            // Clears the flag before onInit so only an open reported after this call counts.
            IsFileOpen = false;
            strNewFileName = CopyView(filepath);
            this.onInit();

            bool LoadSuccess = false;
            // Polls every 100 ms for up to 1000 tries (about 100 s) for afterOpenFile to set
            // IsFileOpen through the jsEvent callback.
            var t = Task.Run(async delegate
            {
                for (int i = 0; i < 1000; i++)
                {
                    await Task.Delay(100);
                    if (IsFileOpen)
                    {
                        LoadSuccess = true;
                        break;
                    }
                }
                return;
            });
            // Blocks the calling thread until the poll ends; on timeout the position sign is
            // skipped without error.
            t.Wait();
            if (LoadSuccess)
            {
                string strCmd = m_PDFShowHelper.PositionSign(page, x, y, pwd, nSignatureIndex);
                evalScript(strCmd);
            }
        }

        public int GetSealByType(int sealtype, string filepath)
        {
            Object retVal = 0;
            // Opens a fresh copy before asking the legacy page for seals of the given type; the
            // result must be a boxed int.
            OpenFile(filepath, true);
            if (webCtr.Document == null)
                return 0;

            retVal = webCtr.Document.InvokeScript("GetSealByType", new object[] { sealtype });
            return (int)retVal;
        }

        /// <summary>
        /// 调用控件的保存功能
        /// </summary>
        /// <param name="fileName"></param>
        public void Save(string fileName)
        {
            // Calls the control page's Save function with the target file name.
            webCtr.Document.InvokeScript("Save", new object[] { fileName });
        }
        #endregion

        /// <summary>
        /// 获取指定路径文档的签章个数
        /// </summary>
        /// <returns></returns>
        public int GetSignCountByPath(string filepath)
        {
            // Same reflected count as the CA branch of GetSignCount, but the fallback asks the
            // page to count by path without opening the file.
            object retVal = 0;
            try
            {
                if (tp == null)
                    return 0;
                Golobal.Log.Info("检查签章个数-" + filepath);
                EpDocShowCtl.IPdf idoc = Activator.CreateInstance(tp) as EpDocShowCtl.IPdf;
                retVal = idoc.GetSealCnt(filepath);
            }
            catch (Exception)
            {
                if (webCtr.Document == null)
                    return 0;
                retVal = webCtr.Document.InvokeScript("GetQzCountByPath", new object[] { filepath });
            }
            return (int)retVal;
        }

        #region 扩展方法
        /// <summary>
        /// 电子印章BZT获取签署数据
        /// </summary>
        /// <returns></returns>
        public string BZTGetSignData()
        {
            // The three BZT methods call control-page functions and work only in the legacy path.
            object retVal = webCtr.Document.InvokeScript("BZTGetSignData");
            return retVal.ToString();
        }
        public string BZTGetHashSign(string val)
        {
            object retVal = webCtr.Document.InvokeScript("BZTGetHashSign", new object[] { val });
            return retVal.ToString();
        }
        public void SetSignTime()
        {
            webCtr.Document.InvokeScript("SetSignTime");
        }
        #endregion

        #region 承载变量属性
        /// <summary>
        /// 初始化电子签章控件
        /// </summary>
        private void InitAlvorioPDFControl()
        {
            // 统一社会件平台取控件类型配置为BZT_PdfOpenType；
            if (BasicDB.Instance.T_Hide_HandSign == "1")
                AlvorioPDFControl1.CanHandSignFile = false;
            // The scan-code parameter is attached only when scan code is enabled, the helper does
            // not claim the type, and the configured type is one of the two BZT/EBUS types;
            // reading BZTCode builds and caches it.
            if (TBContext.Instance.IsScanCode && !m_PDFShowHelper.SetCtlType(FileType, AlvorioPDFControl1.ControlType))
                if (AlvorioPDFControl1.ControlType == BasicDB.Instance.BZT_PdfOpenType || AlvorioPDFControl1.ControlType == BasicDB.Instance.EBUS_PdfOpenType)
                    AlvorioPDFControl1.BZTCodeParam = BZTCode;
            // The caller's ControlType overrides last, after the BZT check has used the configured
            // type.
            if (!string.IsNullOrEmpty(ControlType))
                AlvorioPDFControl1.ControlType = ControlType;
        }

        /// <summary>
        /// 初始化控件后，执行的操作
        /// </summary>
        private void AfterInitControl()
        {
            // In mode 7 the page's sign time is set when the config asks for it.
            if (BasicDB.Instance.IsSetSignTime && _PDFViewMode == 7)
                SetSignTime();
        }
        #endregion

        #region 忠兆签章验签参数处理
        /// <summary>
        /// 忠兆电子印章批量验签
        /// </summary>
        public void CombinePDFSignByPath(string pdfPath)
        {
            // strNewFileName changes to the given path only when a handler is attached, and
            // handlers read it from there.
            if (AfterSign != null)
            {
                strNewFileName = pdfPath;
                AfterSign(this, new EventArgs());
            }
        }
        #endregion

        #region 先锋创新业务合盖处理
        /// <summary>
        /// Page callback after the viewer opens a file; the helper decides whether onInit must run
        /// here. The empty string is the value returned to script.
        /// </summary>
        public string afterOpenFile(string filepath)
        {
            if (m_PDFShowHelper.IsOnInit())
                this.onInit();

            IsFileOpen = true;
            if (signatureInfo != null)
            {
                foreach (string sealId in signatureInfo)
                {
                    string strCmd = "epTools.RestoreSeal('" + sealId + "')";
                    evalScript(strCmd);
                }
            }
            return "";
        }

        public string onSignDown(string filepath)
        {
            // The helper maps the page's path to the key used in MapSignedInfo; a miss raises
            // AfterSign with a null sender.
            filepath = m_PDFShowHelper.GetRealSignedPDFPath(filepath);
            object strCertInfo;
            this.MapSignedInfo.TryGetValue(filepath, out strCertInfo);
            AfterSign?.Invoke(strCertInfo, null);
            return "";
        }

        public string onDelDown(string filepath)
        {
            if (AfterDelSign != null)
                AfterDelSign(this, null);
            return "";
        }
        #endregion

        #region Cef控件扩展方法
        /// <summary>
        /// CefSharp无返回值函数调用
        /// </summary>
        /// <param name="cmd"></param>
        public void evalScript(string cmd)
        {
            // Fire-and-forget: the result is discarded, and the call is silently skipped until the
            // Chromium browser is initialized.
            if (webbrowser != null && !webbrowser.IsDisposed && webbrowser.IsBrowserInitialized)
            {
                var evaluation = webbrowser.GetBrowser().MainFrame.EvaluateScriptAsync(@cmd);
                evaluation.ContinueWith(t =>
                {
                    if (!t.IsFaulted)
                    {
                        var response = t.Result; // The response object from CefSharp
                    }
                });
            }
        }

        /// <summary>
        /// CefSharp有返回值函数调用
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public string EvalateScript(string cmd)
        {
            if (webbrowser != null && !webbrowser.IsDisposed && webbrowser.IsBrowserInitialized)
            {
                // Blocks until the script finishes; returns "" when there is no ready browser or
                // the result is null.
                var evaluation = webbrowser.GetBrowser().MainFrame.EvaluateScriptAsync(@cmd);
                evaluation.Wait();
                if (evaluation.Result.Result != null)
                {
                    return evaluation.Result.Result.ToString();
                }
            }
            return "";
        }
        #endregion

        #region 逐个点击前，延时函数
        private static void Delay(uint ms)
        {
            uint starttick = GetTickCount();
            // Busy-waits while pumping messages, so the UI keeps handling events during the delay.
            while (GetTickCount() - starttick < ms)
            {
                Application.DoEvents();
            }
        }
        #endregion

        #region 判断解密方式

        public bool IsTGPDF(string PdfOpenType)
        {
            // Types "5", "29" and "30" return true; Dispose skips all cleanup for them.
            if (PdfOpenType == "5" || PdfOpenType == "29" || PdfOpenType == "30")
                return true;
            else
                return false;
        }

        public bool IsBJPDF(string PdfOpenType)
        {
            #region 北京OneBox解密加签
            // Only type "58" returns true; GetSignCount then counts by path.
            if (PdfOpenType == "58")
                return true;
            else
                return false;
            #endregion
        }

        public bool IsHXPDF(string PdfOpenType)
        {
            #region 华夏航信解密加签
            // Only type "65" returns true.
            if (PdfOpenType == "65")
                return true;
            else
                return false;
            #endregion
        }

        public bool IsSupportBackgroundMethod(string PdfOpenType)
        {
            // Only type "29" returns true; GetSignCount uses the Cef counting path for it when the
            // file may be opened.
            if (PdfOpenType == "29")
                return true;
            else
                return false;
        }


        protected override void Dispose(bool disposing)
        {
            // Standard disposal pattern: designer components are released only on explicit
            // disposal, then the base releases child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both children fill the control, and webCtr is added first, so it sits in front of
        /// ControlPanel.
        /// </summary>
        private void InitializeComponent()
        {
            this.webCtr = new System.Windows.Forms.WebBrowser();
            this.ControlPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // webCtr
            // 
            this.webCtr.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webCtr.IsWebBrowserContextMenuEnabled = false;
            this.webCtr.Location = new System.Drawing.Point(0, 0);
            this.webCtr.MinimumSize = new System.Drawing.Size(20, 20);
            this.webCtr.Name = "webCtr";
            this.webCtr.ScriptErrorsSuppressed = false;
            this.webCtr.ScrollBarsEnabled = false;
            this.webCtr.Size = new System.Drawing.Size(391, 356);
            this.webCtr.TabIndex = 0;
            // 
            // ControlPanel
            // 
            this.ControlPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ControlPanel.Location = new System.Drawing.Point(0, 0);
            this.ControlPanel.Name = "ControlPanel";
            this.ControlPanel.Size = new System.Drawing.Size(391, 356);
            this.ControlPanel.TabIndex = 1;
            // 
            // FileShowCtl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.webCtr);
            this.Controls.Add(this.ControlPanel);
            this.Name = "FileShowCtl";
            this.Size = new System.Drawing.Size(391, 356);
            this.Load += new System.EventHandler(this.FileShowCtl_Load);
            this.ResumeLayout(false);

        }
        #endregion
    }

    #region CefKeyboardHandler
    /// <summary>
    /// Installed on the Chromium browser only when T_SHOW_Devtools is "1".
    /// </summary>
    public class CEFKeyBoardHander : IKeyboardHandler
    {
        #region IKeyboardHandler Members
        /// <summary>
        /// Called just before a window event is sent to the renderer.
        /// </summary>
        /// <param name="browserControl">The ChromiumWebBrowser control</param>
        /// <param name="browser">An instance of IBrowser</param>
        /// <param name="type">Key event type</param>
        /// <param name="windowsKeyCode">The Windows key code for the key event</param>
        /// <param name="nativeKeyCode">The native key code for the key event (i.e. MAC_VK for MAC)</param>
        /// <param name="modifiers">Indicates whether the event is considered a "system key" event (see http://msdn.microsoft.com/en-us/library/ms646286(VS.85).aspx for details)</param>
        /// <param name="isSystemKey"><see cref="KeyType"/> flags that represent the KeyEvent event</param>
        /// <returns>
        /// To allow the event to propagate to the renderer process onwards unhandled you
        /// should return false. To indicate that you have processed the key event you should
        /// return true which will stop further processing.
        /// </returns>
        public bool OnKeyEvent(IWebBrowser browserControl, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey)
        {
            // Acts on key release only, and only for codes that are defined Keys values.
            if (type == KeyType.KeyUp && Enum.IsDefined(typeof(Keys), windowsKeyCode))
            {
                // Keys values can be found at http://msdn.microsoft.com/en-us/library/system.windows.forms.keys.aspx
                Keys key = (Keys)windowsKeyCode;
                switch (key)
                {
                    case Keys.F12:
                        browser.ShowDevTools();
                        break;
                    case Keys.F5:
                        // Only an exact Ctrl modifier reloads while ignoring the cache;
                        // Ctrl+Shift+F5 does a normal reload.
                        if (modifiers == CefEventFlags.ControlDown)
                        {
                            browser.Reload(true);
                        }
                        else
                        {
                            browser.Reload(false);
                        }
                        break;
                }
            }


            // Returns false in every case, so key events still reach the page after the shortcuts
            // run.
            return false;
        }

        /// <summary>
        /// Called just before a window event is sent to the renderer.
        /// </summary>
        /// <param name="browserControl">The ChromiumWebBrowser control</param>
        /// <param name="browser">An instance of IBrowser</param>
        /// <param name="type">Key event type</param>
        /// <param name="windowsKeyCode">The Windows key code for the key event</param>
        /// <param name="nativeKeyCode">The native key code for the key event (i.e. MAC_VK for MAC)</param>
        /// <param name="modifiers">Indicates whether the event is considered a "system key" event (see http://msdn.microsoft.com/en-us/library/ms646286(VS.85).aspx for details)</param>
        /// <param name="isSystemKey"><see cref="KeyType"/> flags that represent the KeyEvent event</param>
        /// <param name="isKeyboardShortcut">Set to true if the event was a keyboard shortcut</param>
        /// <returns>
        /// To allow the event to propagate to the renderer process onwards unhandled you
        /// should return false. To indicate that you have processed the key event you should
        /// return true which will stop further processing.
        /// </returns>
        public bool OnPreKeyEvent(IWebBrowser browserControl, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut)
        {
            // Returns false, so no key is consumed before the renderer sees it.
            return false;
        }
        #endregion
    }
    #endregion

}
