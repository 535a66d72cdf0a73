using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using TorveRex.Bizlogic.Entities;
using TorveRex.Bizlogic.global;

namespace TorveRex.Bizlogic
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

        /// <summary>
        /// Finds a type by full name in the loaded assemblies (the region plug-ins among them); null when none has it.
        /// </summary>
        public Type GetExtType(string typeName)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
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
            if (type == null || !typeof(T).IsAssignableFrom(type))
                type = typeof(T);
            return (T)Activator.CreateInstance(type, args);
        }
    }
}
