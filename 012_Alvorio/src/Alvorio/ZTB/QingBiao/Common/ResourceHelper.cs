/*
 * Reads text entries from the resource table of a separately loaded assembly, building each key
 * from a fixed prefix plus the caller's locator and returning an empty string whenever anything
 * fails. LoadAssembly finds that assembly beside the running executable, or under BinPathQD when
 * the static IsMockQD flag is on, so both statics must be set before any lookup. TBContext holds
 * per-instance settings for a list session alongside those shared statics. Its QDHandAreaPath
 * probes the disk for a folder assembled from Area, XSDCheckArea and the AlvoRioQD.infor fields,
 * and GetQBInfo uses whether that folder was found to choose its key prefix.
 */
using Alvorio.ZTB.QingBiao;
namespace Alvorio.ZTB.QingBiao.Common {
/// <summary>
/// 资源操作类
/// </summary>
public class ResourceHelper
{
    /// <summary>
    /// 获取清单定位节点描述
    /// </summary>
    /// <param name="DQInfo"></param>
    /// <returns></returns>
    public static string GetQDInfo(string DQInfo)
    {
        // Every failure is caught and turned into an empty string; a null assembly from
        // LoadAssembly makes the ResourceManager constructor throw, which lands here too.
        try
        {
            // For DQInfo "A1" the key is "QD_A1"; a null DQInfo gives just "QD_".
            string key = "QD_" + DQInfo;
            // The assembly is loaded again on every call, and its name comes from the string table
            // lookup.
            System.Reflection.Assembly a = LoadAssembly(StringLookup.StringTable.k9XH1AqvL6(32206));
            // The base name must match the embedded resources name inside the loaded assembly, not
            // this assembly's.
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager("Alvorio.ZTB.QingBiao.Properties.Resources", a);
            object o = rm.GetObject(key);

            // GetObject returns null for a key that is not in the table, which becomes ""; a
            // string resource comes back unchanged, and any other object gives its ToString text.
            return (o == null ? "" : o.ToString());
        }
        catch
        {
            return "";
        }
    }

    /// <summary>
    /// 获取清单定位信息Hashtable对象
    /// </summary>
    /// <param name="DQInfo"></param>
    /// <returns></returns>
    public static string GetQDHashTable(string DQInfo)
    {
        try
        {
            // Same steps as GetQDInfo with the prefix "QDHashTable_", so "A1" looks up
            // "QDHashTable_A1".
            string key = "QDHashTable_" + DQInfo;
            System.Reflection.Assembly a = LoadAssembly(StringLookup.StringTable.k9XH1AqvL6(32206));
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager("Alvorio.ZTB.QingBiao.Properties.Resources", a);
            object o = rm.GetObject(key);

            return (o == null ? "" : o.ToString());
        }
        catch
        {
            return "";
        }
    }

    /// <summary>
    /// 获取清标定位信息字符串
    /// </summary>
    /// <param name="DQInfo"></param>
    /// <returns></returns>
    public static string GetQBInfo(string DQInfo)
    {
        try
        {
            string key = "";
            // Reading QDHandAreaPath on the shared AlvoRioQD.context checks the disk on each call,
            // so the chosen prefix can change between calls if that folder appears or is emptied.
            if (!string.IsNullOrEmpty( AlvoRioQD.context.QDHandAreaPath))
            {
                // A usable area folder was found, so "A1" becomes "QB_A1".
                key ="QB_" + DQInfo;
            }
            else
            {
                // No usable area folder, so "A1" becomes "QBDefault_A1".
                key = "QBDefault_" +DQInfo;
            }
            System.Reflection.Assembly a = LoadAssembly(StringLookup.StringTable.k9XH1AqvL6(32206));
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager("Alvorio.ZTB.QingBiao.Properties.Resources", a);
            object o = rm.GetObject(key);

            return (o == null ? "" : o.ToString());
        }
        catch
        {
            return "";

        }
    }

    /// <summary>
    /// 获取模块Assembly
    /// </summary>
    /// <param name="AssemblyName"></param>
    /// <returns></returns>
    public static System.Reflection.Assembly LoadAssembly(string AssemblyName)
    {
        System.Reflection.Assembly assembly;
        try
        {
            // The folder is the executable path cut at its last backslash; a path with no
            // backslash makes Substring throw, and the caller then gets null.
            string path = System.Windows.Forms.Application.ExecutablePath;
            string soft = path.Substring(0, path.LastIndexOf('\\'));
            // In mock mode BinPathQD replaces the executable folder entirely.
            if (TBContext.IsMockQD)
            {
                soft = TBContext.BinPathQD;
            }

            // A name that contains a dot is loaded as a .dll straight away, with no existence
            // check.
            if (AssemblyName.Contains(".")) 
            {
                // The folder and name are joined with a dot: folder "C:\App" and name "X.Y" give
                // "C:\App.X.Y.dll".
                assembly = System.Reflection.Assembly.LoadFile(soft + "." + AssemblyName + ".dll");
            }
            else
            {
                // A name without a dot is probed as .dll first, then .exe; if neither exists, the
                // bare path goes to LoadFile, which throws.
                string psth=soft + "." + AssemblyName;
                if(System.IO.File.Exists(psth + ".dll"))
                {
                    psth+=".dll";
                }
                else if(System.IO.File.Exists(psth + ".exe"))
                {
                    psth+=".exe";
                }
                assembly = System.Reflection.Assembly.LoadFile(psth);
            }
        }
        catch (System.Exception)
        {
            // Callers receive null rather than an exception for any load failure.
            assembly = null;
        }
        return assembly;
    }
}
    
    /// <summary>
/// 清单上下文信息
/// </summary>
public class TBContext
{
    /// <summary>
    /// QD is -1 and the other three members run from 0 to 2.
    /// </summary>
    public enum Econ
    {
        QD = -1,
        ZB = 0,
        TB = 1,
        BD = 2

    }
    /// <summary>
    /// 清单的来源（传给外部检查程序的 tendergroup_qd）
    /// </summary>
    public static class QDFrom
    {
        /// <summary>
        /// The value passed on as the list source when the list comes from the server.
        /// </summary>
        public const string SERVER = "SERVER";
    }
    /// <summary>
    /// 作用于链尾类EpointWebQD的GetFilePath
    /// </summary>
    private string _templatepath;

    public string TemplatePath
    {
        get { return _templatepath; }
        set { _templatepath = value; }
    }
    private string _templatesavapath;

    public string TemplateSavaPath
    {
        get {
            // Rebuilt from TemplatePath on each read; a null TemplatePath yields just
            // "\TemplateData\Out\".
            _templatesavapath = TemplatePath + "\\TemplateData\\Out\\";
            return _templatesavapath;
        }
    }
    private string _templatetmppath;

    public string TemplateTmpPath
    {
        get
        {
            // Appends ".tmp\" directly to TemplatePath, so "C:\T" gives "C:\T.tmp\".
            _templatetmppath = TemplatePath + ".tmp\\";
            // DirectoryOpi.Exists is called with this path on every read, before the path is
            // returned.
            Alvorio.Common.DirectoryOpi.Exists(_templatetmppath, true);
            return _templatetmppath;
        }

    }

    public string QDHandAreaPath
    {
        get 
        {
            // The most specific candidate ends in the area name; each part is joined with a dot
            // after the startup path from GetApplicationStartupPath.
            string path = GetApplicationStartupPath() + "." + Area + ".json.XSD.CheckFile." + XSDCheckArea + ".BiaoDuanType." + AlvoRioQD.infor.XMType + ".BiaoDuanType." +AlvoRioQD.infor.BiaoDuanType + "." + AlvoRioQD.infor.AreaName;
            if(!System.IO.Directory.Exists(path))
            { //取上个级别路径
                // Falls back to the same path without the trailing area name.
                path = GetApplicationStartupPath() + "." + Area + ".json.XSD.CheckFile." + XSDCheckArea + ".BiaoDuanType." + AlvoRioQD.infor.XMType + ".BiaoDuanType." +AlvoRioQD.infor.BiaoDuanType;
            }
            if(!System.IO.Directory.Exists(path))
            {
                  // Returns "" when neither candidate folder exists.
                  return "";
            }
            // GetFiles counts only files directly in the folder, so a folder holding only
            // subfolders also yields "".
            if(System.IO.Directory.GetFiles(path).Length==0)
            {
                return "";
            }
            return path;
        }
    }
    private string _area;
    /// <summary>
    /// 业务源
    /// </summary>
    public string Area
    {
        get { return _area; }
        set { _area = value; }
    }
    private string _xsdcheckarea;
    /// <summary>
    /// 业务源
    /// </summary>
    public string XSDCheckArea
    {
        get { return _xsdcheckarea; }
        set { _xsdcheckarea = value; }
    }

    private string _xsdcheckextarea;
    /// <summary>
    /// checkt和checkth所在的点击
    /// </summary>
    public string XSDCheckExtArea
    {
        get { return _xsdcheckextarea; }
        set { _xsdcheckextarea = value; }
    }
    private string _zbqdversion;
    /// <summary>
    /// 中标清单版本信息，这需要上个节点传过来下个节点去签章，以后需要加在清单里的
    /// </summary>
    public string ZBQDVersion
    {
        get { return _zbqdversion; }
        set { _zbqdversion = value; }
    }

    private string _tbqdversion;
    /// <summary>
    /// 投标单位清单版本
    /// </summary>
    public string TBQDVersion
    {
        get { return _tbqdversion; }
        set { _tbqdversion = value; }
    }
    private string _normalqdversion;
    /// <summary>
    /// 非投标与中标单位的其他清单版本
    /// </summary>
    public string NormalQDVersion
    {
        get { return _normalqdversion; }
        set { _normalqdversion = value; }
    }
    private string _qdversion;
    /// <summary>
    /// 当前清单版本信息
    /// </summary>
    public string QDVersion
    {
        get
        {
            // In mock mode the value last assigned through the setter is returned as is.
            if (IsMockQD)
            {
                return _qdversion;
            }
            // Outside mock mode any assigned value is overwritten: TBQDVersion wins, and
            // ZBQDVersion is used only when TBQDVersion is null or empty.
            _qdversion = TBQDVersion;
            if (string.IsNullOrEmpty(TBQDVersion))
            {
                _qdversion = ZBQDVersion;
            }
            return _qdversion;
        }
        set { _qdversion = value; }
    }
    private string _getversiontype;
    /// <summary>
    /// 获取以上不同的哪种类型的数据清单
    /// </summary>
    public string GetVersionType
    {
        get { return _getversiontype; }
        set { _getversiontype = value; }
    }
    /// <summary>
    /// Stays null until assigned, so readers must check for null.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, string> _qdversiondic = null;
    /// <summary>
    /// 其他清单版本信息
    /// </summary>
    public System.Collections.Generic.Dictionary<string, string> QDVersionDic
    {
        get { return _qdversiondic; }
        set { _qdversiondic = value; }
    }
    private string _qdtype;

    public string QDType
    {
        get { return _qdtype; }
        set { _qdtype = value; }
    }
    private string _softdqinfo;
    /// <summary>
    /// 编辑窗口处理主数据的定位节点
    /// </summary>
    public string SoftDQInfo
    {
        get { return _softdqinfo; }
        set { _softdqinfo = value; }
    }
    private string _tbqdpath;
    /// <summary>
    /// 投标文件处理主数据还有清标的主数据一样的属性
    /// </summary>
    public string TBQDPath
    {
        get { return _tbqdpath; }
        set { _tbqdpath = value; }
    }
    private string _tbqdfilter;
    /// <summary>
    /// 投标清单过滤器
    /// </summary>
    public string TBQDFilter
    {
        get { return _tbqdfilter; }
        set { _tbqdfilter = value; }
    }
    private string _zbdecryptqdpath;

    public string ZBDecryptQDPath
    {
        get { return _zbdecryptqdpath; }
        set { _zbdecryptqdpath = value; }
    }
    private string _customnode;
    /// <summary>
    /// 清单业务定义定位 ，解决清标文件和投标文用到2个清单从数据库读取不同节点
    /// </summary>
    public string CustomNode
    {
        get { return _customnode; }
        set { _customnode = value; }
    }
    /// <summary>
    /// Keyed by a string, each entry holds a list of string-to-string rows; it is null until
    /// assigned.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>> _qbinfo=null;
    public System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>>> QBInfo
    {
        get { return _qbinfo; }
        set { _qbinfo = value; }
    }
    public string DQXMMC {
        get {
            // A new provider is created for each read, and its GetFBNodeByQDHashTable result is
            // returned directly.
            Bootstrap.QDVersionProvider hash = new Bootstrap.QDVersionProvider();
            return hash.GetFBNodeByQDHashTable();
        }
    }
    private string _zbecontype;
    /// <summary>
    /// 当为中标文件时候为“ZB”，投标文件为“TB”
    /// </summary>
    public string ZBEconType
    {
        get { return _zbecontype; }
        set { _zbecontype = value; }
    }
    private string _zbeconfilter;
    /// <summary>
    /// 中标过滤器
    /// </summary>
    public string ZBEconFilter
    {
        get { return _zbeconfilter; }
        set { _zbeconfilter = value; }
    }

    private string _zbeconfilter99;
    /// <summary>
    /// 中标过滤器
    /// </summary>
    public string ZBEconFilter99
    {
        get { return _zbeconfilter99; }
        set { _zbeconfilter99 = value; }
    }
    private string _xmtype;
    /// <summary>
    /// 标段的专业，作为判断表格的标题和内容等的区分条件
    /// </summary>
    public string XMType
    {
        get { return _xmtype; }
        set { _xmtype = value; }
    }
    /// <summary>
    /// Defaults to false.
    /// </summary>
    private bool _ismutipleecon =false;

    /// <summary>
    /// 是否都是EconQD为Econ99的格式
    /// </summary>
    public bool IsMutipleEcon
    {
        get { return _ismutipleecon; }
        set { _ismutipleecon = value; }
    }

    private string _dwgcinfo;
    /// <summary>
    /// 当为中标文件时候为"",投标文件为单位工程课名等
    /// </summary>
    public string DWGCInfo
    {
        get { return _dwgcinfo; }
        set { _dwgcinfo = value; }
    }
    /// <summary>
    /// Defaults to false.
    /// </summary>
    private bool _isctrchoosefile=false;
    /// <summary>
    /// 投标文件选择控制参数，为true默认选择-1（1），为true默认选择-2（2）
    /// </summary>
    public bool IsCtrChooseFile
    {
        get { return _isctrchoosefile; }
        set { _isctrchoosefile = value; }
    }
    private string _multitbqd;
    /// <summary>
    /// 多个投标清单签章展示参数，多投标签章值（信标号）
    /// </summary>
    public string MultiTBQD
    {
        get { return _multitbqd; }
        set { _multitbqd = value; }
    }
    private string _biaoduantypereset;
    /// <summary>
    /// 存储初始化清单的标段专业信息
    /// </summary>
    public string BiaoDuanTypeReset
    {
        get { return _biaoduantypereset; }
        set { _biaoduantypereset = value; }
    }
    
    private string _extinfo;
    /// <summary>
    /// 存储初始化清单的标段专业信息
    /// </summary>
    public string ExtInfo
    {
        get { return _extinfo; }
        set { _extinfo = value; }
    }
    /// <summary>
    /// Static, so one value is shared by every TBContext and read by LoadAssembly and
    /// GetApplicationStartupPath.
    /// </summary>
    private static bool _ismockqd = false;
    /// <summary>
    /// 是否是精简清单工程使用,注意IsMockQD属性跨设备运行方法，如客户端需要先设置IsMockQD为真然后进行相关设置
    /// </summary>
    public static bool IsMockQD
    {
        set { _ismockqd = value;}
        get { return _ismockqd; }
    }
    /// <summary>
    /// Static path that replaces the executable and startup folders whenever IsMockQD is true; it
    /// is null until set.
    /// </summary>
    private static string _binpathqd;
    /// <summary>
    /// 是否是精简清单工程使用
    /// </summary>
    public static string BinPathQD
    {
        set { _binpathqd = value;}
        get { return _binpathqd; }
    }
    /// <summary>
    /// Returns BinPathQD in mock mode, otherwise the Windows Forms startup folder; QDHandAreaPath
    /// builds its probe paths from this.
    /// </summary>
    public static string GetApplicationStartupPath() {
        if (IsMockQD)
        {
            return BinPathQD;
        }
        else
        {
            return System.Windows.Forms.Application.StartupPath;
        
        }
    }
    /// <summary>
    /// Unknown is -1, and the known formats are numbered contiguously from 0 to 21.
    /// </summary>
    public enum EconType
    {
        /// <summary>
        /// Unknown is -1, and the named formats follow as 0 through 21 with no gaps.
        /// </summary>
        Unknown = -1,
        Xml = 0,        //2013之前版本
        DotZLib = 1,
        HNZip = 2,
        mdb = 3,
        OCXZip =4,
        dat=5,
        XJSL5=6,
        SL6=7,
        DotZLib_OCXZip=8,
        Zip=9,
        Mutipule=10,
        GXZip=11,
        SCZip=12,
        Xml_OCXZip=13,//数据标准里的2013版本以上的xml
        Jsslzb=14,
        Yznk=15,//post格式，编解码和加解密是同一个库，返回提示字符串
        DotZLib_Only = 16,
        SL6_Only = 17,
        DotZLib_SL6 = 18,
        COSZIP = 19,
        XJZip = 20,
        ProEconoMicList = 21
    }
}
}
