/*
 * Holds the client's process-wide state in one lazily created instance: folder paths built from
 * the startup folder, flags and values set by other code, progress events and per-area service
 * objects. Those objects come from GetExtType<T>, which looks in the loaded assemblies for a class
 * named after the current Area and falls back to the base class, so a region plug-in replaces
 * behaviour just by defining a derived type with that name. Most objects are created on first
 * access and cached. ProjectFileInfo is rebuilt whenever Area changes, while CAContext and
 * BiaoShuManage keep the first instance made.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using TorveRex.Bizlogic.Common;
using TorveRex.Bizlogic.Entities;
using TorveRex.Bizlogic.global;

namespace TorveRex.Bizlogic.global
{
    /// <summary>
    /// The client's shared context: working folders, the local web address, the CA context, view flags and
    /// the region's own classes, which are found by name ("TorveRex.Bizlogic." + area + "." + class).
    /// </summary>
    public class TBContext
    {
        private static TBContext m_instance;
        private static Dictionary<string, MsgCodeInfo> m_msgCodeList;
        private TBCABase m_CAContext;

        public static TBContext Instance
        {
            get
            {
                // Created on first access; every later access returns the same object.
                if (m_instance == null)
                    m_instance = new TBContext();
                return m_instance;
            }
        }

        /// <summary>
        /// The coded messages of MsgTips, read once from the MsgCodeList.xml shipped in this assembly.
        /// </summary>
        public static Dictionary<string, MsgCodeInfo> MsgCodeList
        {
            get
            {
                if (m_msgCodeList == null)
                {
                    // The embedded XML list is deserialised on first access and keyed by MsgCode;
                    // ToDictionary throws if two messages share a code.
                    using (Stream stream = typeof(TBContext).Assembly.GetManifestResourceStream("TorveRex.Bizlogic.MsgCodeList.xml"))
                        m_msgCodeList = ((List<MsgCodeInfo>)new XmlSerializer(typeof(List<MsgCodeInfo>)).Deserialize(stream)).ToDictionary(m => m.MsgCode);
                }
                return m_msgCodeList;
            }
        }

        /// <summary>程序根目录，本地网页服务的静态文件从这里取</summary>
        public string ROOT_PATH { get { return Application.StartupPath; } }

        /// <summary>PDF 展示目录（相对根目录），网页地址为 PDFBaseUrl/PDF_SPACE/...</summary>
        public string PDF_SPACE { get { return "PDFSpace"; } }

        /// <summary>临时文件目录（相对根目录），网页地址为 PDFBaseUrl/TEMP_SPACE/...</summary>
        public string TEMP_SPACE { get { return "TempSpace"; } }

        /// <summary>当前区域，即区域文件夹名</summary>
        public string Area { get { return BasicDB.Instance.SoftWareArea; } }

        /// <summary>本地网页服务地址，只在本机</summary>
        public string PDFBaseUrl { get; set; } = "http://127.0.0.1:" + (AlvorioWinLib.Common.AppSetting.ConfigGetValue("iWebNetPort") ?? "18081");

        /// <summary>扫码（移动证书）的 CA 类型与 PDF 控件类型</summary>
        public string EMPCAType { get { return BasicDB.Instance.BZT_CAType.ToString(); } }
        /// <summary>
        /// Read from BasicDB on every access, like EMPCAType and Area, so it follows any change
        /// there.
        /// </summary>
        public string EMPPdfType { get { return BasicDB.Instance.BZT_PdfOpenType; } }

        /// <summary>全国互认 CA 类型，由区域设置；空表示没有</summary>
        public string QGCAType { get; set; } = "";

        /// <summary>当前文档是否用 H5（浏览器）控件展示，由 PDFShowHelper.SetCtlType 设置</summary>
        public bool IsShowH5 { get; set; }

        /// <summary>是否扫码登录</summary>
        public bool IsScanCode { get; set; }

        /// <summary>最近一次签章返回的印章信息</summary>
        public string SignatureInfo { get; set; }

        /// <summary>CA 上下文：区域有自己的 TBCABase 时用区域的</summary>
        public TBCABase CAContext
        {
            get
            {
                if (m_CAContext == null)
                    m_CAContext = GetExtType<TBCABase>("TorveRex.Bizlogic." + Area + ".TBCABase", null);
                return m_CAContext;
            }
        }

        public enum OCType { Clinet, Project, EpoinAllOne, EpoinTB }

        /// <summary>技术文件的制作方式</summary>
        public enum TechMakeType { MakeTree, LoadContent }

        /// <summary>
        /// Handler shape shared by InitProcessBar and DoProcess.
        /// </summary>
        public delegate void ProcessHandler(object sender, ProcessEventArgs e);

        /// <summary>进度条：开始、推进、结束</summary>
        public event ProcessHandler InitProcessBar;
        /// <summary>
        /// FireDoProcess raises this with a fixed 0–100 range. ProcessEnd, raised by
        /// FireProcessEnd, carries no data.
        /// </summary>
        public event ProcessHandler DoProcess;
        public event EventHandler ProcessEnd;

        /// <summary>
        /// Caches behind the lazy properties below; m_ProjectFileInfoArea records the Area the
        /// cached ProjectFileInfo was built for.
        /// </summary>
        private ProjectFileInfo m_ProjectFileInfo;
        private string m_ProjectFileInfoArea;
        private BiaoShuManage m_BiaoShuManage;
        private QDContext m_QDContext;

        public BasicDB BasicDB { get { return BasicDB.Instance; } }

        /// <summary>当前工程：区域有自己的 ProjectFileInfo 时用区域的</summary>
        public ProjectFileInfo ProjectFileInfo
        {
            get
            {
                // Rebuilt when Area differs from the recorded one: switching from area X to Y
                // makes the next read create TorveRex.Bizlogic.Y.ProjectFileInfo, or the base
                // class if Y has none, and drops the old object.
                if (m_ProjectFileInfo == null || m_ProjectFileInfoArea != Area)
                {
                    // Null args means the chosen type's parameterless constructor is used.
                    m_ProjectFileInfo = GetExtType<ProjectFileInfo>("TorveRex.Bizlogic." + Area + ".ProjectFileInfo", null);
                    m_ProjectFileInfoArea = Area;
                }
                return m_ProjectFileInfo;
            }
        }

        /// <summary>标书生成：区域有自己的 BiaoShuManage 时用区域的</summary>
        public BiaoShuManage BiaoShuManage
        {
            get
            {
                // This context is passed as the only constructor argument, so a region's
                // BiaoShuManage needs a constructor that takes a TBContext.
                if (m_BiaoShuManage == null)
                    m_BiaoShuManage = GetExtType<BiaoShuManage>("TorveRex.Bizlogic." + Area + ".BiaoShuManage", new object[] { this });
                return m_BiaoShuManage;
            }
        }

        /// <summary>清单（012 的 AlvoRioQD）</summary>
        public QDContext QDContext { get { return m_QDContext ?? (m_QDContext = new QDContext(this)); } }

        public AlvorioAllOneContext AlvorioAllOneContext { get; } = new AlvorioAllOneContext();

        public CondtionContext CondtionContext { get; } = new CondtionContext();

        public FileOpi FileOpi { get; } = new FileOpi();

        public ZipFile ZipFile { get { return ZipFile.Instance; } }

        /// <summary>工程文件与招标文件的路径</summary>
        public string ProjectFilePathName { get; set; }
        public string ZbFilePathName { get; set; }

        /// <summary>当前工程所属地区（招标文件的 AreaName）</summary>
        public string DQInfo
        {
            // Empty rather than null when no project is loaded or its AreaName is null.
            get { return ProjectFileInfo.CurrentProject == null ? "" : ProjectFileInfo.CurrentProject.AreaName ?? ""; }
        }

        /// <summary>投标单位（CA 证书单位）</summary>
        public string TBDW { get; set; } = "";
        public bool IsHaveCAZhengShu { get; set; }
        public bool IsOpened { get; set; }
        /// <summary>
        /// Starts true, unlike the other flags here, which start false.
        /// </summary>
        public bool IsNoZGYS { get; set; } = true;
        public bool CanExpQD { get; set; }
        public OCType OpenModel { get; set; } = OCType.Clinet;
        /// <summary>从一体机打开时由一体机给出的工程 Guid</summary>
        public string CreateGuid { get; set; }
        public string ZBPlatFormCode { get; set; }
        public BasicDB.CAModeSelected IsSelectedEntity { get; set; } = BasicDB.CAModeSelected.Unkown;

        private Dictionary<string, Type> m_FormTypelst;

        /// <summary>
        /// 界面编号（模块代码或填写材料的 DisplayType）到界面类型：已载入的程序集中标有 [TBUI] 的类，区域的（IsArea）优先
        /// </summary>
        public Dictionary<string, Type> FormTypelst
        {
            get
            {
                // The map is also rescanned while it is empty, so a scan that found nothing is
                // repeated on every access. Only assemblies loaded by then are seen.
                if (m_FormTypelst == null || m_FormTypelst.Count == 0)
                {
                    m_FormTypelst = new Dictionary<string, Type>();
                    foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        Type[] types;
                        // Dynamic assemblies are skipped. When some types fail to load, the types
                        // that did load are still scanned.
                        try { types = assembly.IsDynamic ? new Type[0] : assembly.GetTypes(); }
                        catch (System.Reflection.ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
                        // An area screen always takes its key, while a base screen only fills a
                        // key that is still free. With a base class and an area class both keyed
                        // M_NewFile, the area class wins in either scan order; between two area
                        // classes, the later one scanned wins.
                        foreach (Type type in types)
                            foreach (TBUIAttribute ui in type.GetCustomAttributes(typeof(TBUIAttribute), false))
                                if (ui.IsArea || !m_FormTypelst.ContainsKey(ui.Key))
                                    m_FormTypelst[ui.Key] = type;
                    }
                }
                return m_FormTypelst;
            }
        }

        /// <summary>工作目录：工程在 TemplatePath 下解开，文件存于 saveData，临时文件在 tmp</summary>
        public string TemplatePath { get { return Application.StartupPath + "\\Template\\Project"; } }
        /// <summary>
        /// These paths end in a backslash while TemplatePath does not, so callers append names
        /// directly to them.
        /// </summary>
        public string TemplateSavaPath { get { return TemplatePath + "\\saveData\\"; } }
        public string TemplateTmpPath { get { return TemplatePath + "\\tmp\\"; } }
        public string TemplateTmpKBPath { get { return TemplatePath + "\\tmpKB"; } }
        public string TemplateTechDocPath { get { return TemplateSavaPath + "Tech\\"; } }
        /// <summary>打开工程时解包的目录</summary>
        public string FileTmpPath { get { return Application.StartupPath + "\\Template\\OpenFile"; } }

        public string GetTemplatePath() { return TemplatePath; }

        /// <summary>复制空的工程库（BasicDB\Project.db3，构建时由 Project.sql 生成）</summary>
        public void CopyTemplateDB(string fileName)
        {
            DirectoryOpi.Exists(Path.GetDirectoryName(fileName), true);
            // Overwrites any file already at fileName with the empty project database.
            File.Copy(Application.StartupPath + "\\BasicDB\\Project.db3", fileName, true);
        }

        /// <summary>把区域的网页样式（&lt;区域&gt;\Style）复制到临时目录，供 HTML 表单使用</summary>
        public void CopyTempCtyle()
        {
            DirectoryOpi.Exists(TemplateTmpPath, true);
            string style = Application.StartupPath + "\\" + Area + "\\Style";
            // The style folder is optional; without it nothing is copied.
            if (Directory.Exists(style))
                DirectoryOpi.Copy(style, TemplateTmpPath, true);
        }

        /// <summary>扫码（移动证书）CA 类型</summary>
        public bool IsEMPCAType(string caType)
        {
            // The QGCAType test is skipped while QGCAType is empty, so an empty caType cannot
            // match it.
            return caType == EMPCAType || (QGCAType != "" && caType == QGCAType);
        }

        public void FireInitProcessBar(string name, int min, int max, ProcessEventArgs.SowType type = ProcessEventArgs.SowType.Normal, bool canCancel = true)
        {
            // The bar starts at its minimum value.
            InitProcessBar?.Invoke(this, new ProcessEventArgs(name, min, max, min, type, canCancel));
        }

        public void FireDoProcess(string name, decimal value)
        {
            // The (int) cast drops the fraction: 42.9 becomes 42.
            DoProcess?.Invoke(this, new ProcessEventArgs(name, 0, 100, (int)value, ProcessEventArgs.SowType.Normal, true));
        }

        public void FireProcessEnd()
        {
            ProcessEnd?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Finds a type by full name in the loaded assemblies (the region plug-ins among them); null when none has it.
        /// </summary>
        public Type GetExtType(string typeName)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                // GetType with false returns null instead of throwing when the name is absent.
                // Dynamic assemblies are skipped, and the first assembly in load order that has
                // the name wins.
                Type type = assembly.IsDynamic ? null : assembly.GetType(typeName, false);
                if (type != null)
                    return type;
            }
            return null;
        }

        /// <summary>
        /// Creates the region's class named typeName when it exists and derives from T, else T itself.
        /// </summary>
        public T GetExtType<T>(string typeName, object[] args)
        {
            Type type = GetExtType(typeName);
            // A found type that does not derive from T is ignored, and T itself is created
            // instead.
            if (type == null || !typeof(T).IsAssignableFrom(type))
                type = typeof(T);
            // args must fit a constructor of whichever type was chosen, or Activator throws
            // MissingMethodException. Example: with Area X, the name TorveRex.Bizlogic.X.TBCABase
            // creates that class if it derives from TBCABase, and a plain TBCABase otherwise.
            return (T)Activator.CreateInstance(type, args);
        }
    }
}
