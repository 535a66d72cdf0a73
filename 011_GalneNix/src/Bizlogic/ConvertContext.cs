using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using AlvorioWinLib.Common;
using System.Xml;
using System.Configuration;
using System.Resources;
using System.Runtime.InteropServices;
using System.Data;
using System.Data.OleDb;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Alvorio;
using Alvorio.ZTB.Core;
using GalneNix;

using System.Data.Common;
using System.Diagnostics;
using System.Text.RegularExpressions;
using ICSharpCode.SharpZipLib.Zip;
using System.Collections;//引用这个命名空间
namespace GalneNix.Bizlogic
{
    /// <summary>
    /// 上下文
    /// </summary>
    public class ConvertContext
    {
        
        /// <summary>
        /// Slot for the shared singleton. Both CreateInstance overloads overwrite it on every call,
        /// so a second call replaces the object that earlier callers got through Instance; the
        /// Instance getter fills it only while it is still null.
        /// </summary>
        protected static ConvertContext m_Instance;
        /// <summary>
        /// Cache for FormTypelst: null until the first read, after which the dictionary built by
        /// GetFormTypelst is reused for the life of the object.
        /// </summary>
        Dictionary<string, Type> m_Typelst = null;
        /// <summary>
        /// Null means the region DLL has not been searched for yet; "" means the search ran and
        /// found nothing. ResourceM tests for "" to choose the built-in resources, and setting this
        /// back to null makes the getter search again.
        /// </summary>
        string m_ExtDllFile = null;

        /// <summary>
        /// Same convention as m_ExtDllFile: null triggers a search on the next read, and "" records
        /// that no writer DLL was found.
        /// </summary>
        string m_QDPDFWriterDllPath = null;

        /// <summary>
        /// Created lazily by ResourceM. The region constructor resets it to null so that resources
        /// come from the newly chosen extension assembly.
        /// </summary>
        ResourceManager m_ResourceM = null;



        /// <summary>
        /// Cached XML configuration texts. A null field is refilled from ResourceM on the next
        /// read, so assigning null through the property is how a reload is forced.
        /// </summary>
        string m_TableInfo = null;
        string m_TableInfoXSD = null;
        string m_TableStructXSD = null;

        /// <summary>
        /// Backing field for SysType. The property setter also rewrites DanWeiGuid and DanWeiName,
        /// which a direct write to this field would skip.
        /// </summary>
        string m_SysType = null;

        public string area = "";
        /// <summary>
        /// Location of the history-list database in the program folder, used by GetHistoryProject,
        /// DeleteDataFromHSDB and AddDataToHSDB; the project file itself comes from
        /// CurrentProjectFilePath.
        /// </summary>
        string pListFilePath = "";
        /// <summary>
        /// Sets the starting values: project type "1", section type "1", area code "00" and fixed
        /// section and unit identifiers. DanWeiGuid and DanWeiName start as "ZB001", the values the
        /// SysType setter assigns for "1", although m_SysType stays null until SysType is set, and
        /// any later SysType assignment overwrites them.
        /// </summary>
        public ConvertContext()
        {
            pListFilePath = Application.StartupPath + "\\pList.mdb";
            ProjectType = "1";
            BiaoDuanType = "1";
            DQInfo = "00";
            BiaoDuanGuid = "BiaoDuanGuid";
            DanWeiGuid = "ZB001";
            DanWeiName = "ZB001";
            #region 基础库
            BasicDBPath = Application.StartupPath + "\\BasicDB\\ZJOpenGC.accdb";
            PassWord = "ACCDB_PASSWORD";
            // Each of the three app settings below is decrypted with Trip3DES, using its own label
            // as the key. A missing or empty setting is passed through unchanged, so the property
            // ends up null or "".
            string clsKey = "PDF打开方式";
            string clsJiami = System.Configuration.ConfigurationManager.AppSettings["PDFType"];
            if (!string.IsNullOrEmpty(clsJiami))
            {
                clsJiami = new Trip3DES().DecryptString(clsJiami, clsKey);
            }
            PDFType = clsJiami;
            clsKey = "PDF显示码";
            clsJiami = System.Configuration.ConfigurationManager.AppSettings["FoxitReaderKey"];
            if (!string.IsNullOrEmpty(clsJiami))
            {
                clsJiami = new Trip3DES().DecryptString(clsJiami, clsKey);
            }
            FoxitReaderKey = clsJiami;

            string cls0Key = "是否经过测试";
            string cls0Jiami = System.Configuration.ConfigurationManager.AppSettings["IsZhengShi"];
            if (!string.IsNullOrEmpty(cls0Jiami))
            {
                cls0Jiami = new Trip3DES().DecryptString(cls0Jiami, cls0Key);
            }
            IsZhengShi = cls0Jiami;
            #endregion 基础库


        }
        /// <summary>
        /// Region-specific construction: after the defaults run, both DLL paths point into the
        /// folder named by diqu under the program folder. For example, diqu "X" gives
        /// "&lt;StartupPath&gt;\X\ObraVan.dll". This skips the recursive search the getters would
        /// otherwise do with the DiQu app setting.
        /// </summary>
        public ConvertContext(string diqu)
            : this()
        {
            QDPDFWriterDllPath = Application.StartupPath + "\\" + diqu + "\\QDPDFWriterDlg.dll";
            ExtDllFile = Application.StartupPath + "\\" + diqu + "\\ObraVan.dll";
            // Clearing the resource manager, then setting each XML text to null and reading it
            // back, makes the lazy getters reload TableInfo, TableInfoXSD and TableStructXSD at
            // once from the assembly at ExtDllFile, falling back to built-in resources key by key.
            // If no DLL exists at that path, Assembly.LoadFile throws inside this constructor.
            ResourceM = null;
            TableInfo = null;
            string s1 = TableInfo;
            TableInfoXSD = null;
            string s3 = TableInfoXSD;
            TableStructXSD = null;
            string s2 = TableStructXSD;
        }
        #region 输出 excel 的指针

        /// <summary>
        /// Returns the 1-based position in dt of the column whose header is ColHeadName, or 0 when
        /// nothing matches. A name of the form "Group*Sub" is resolved through two header levels. A
        /// plain name is matched among headers with ShowLength&gt;0 and then mapped through dt's
        /// first row, which holds each data column's header Col number as text. When several
        /// headers match, the last one wins.
        /// </summary>
        public virtual int GetColIndex(string ColHeadName, DataTable dt, DataView HeaderTbl)
        {
            int ShowColIndex = 0;
            int RealColIndex = 0;
            int ShowStart = 0;
            int ShowLength = 0;
            // This copy is taken before HeaderTbl.RowFilter changes, so it reflects the caller's
            // filter on entry and can be refiltered on its own while HeaderTbl is being
            // enumerated.
            DataView VHeaderTbl = new DataView(HeaderTbl.ToTable());
            if (ColHeadName.Contains("*"))
            {
                // This filter stays on the caller's DataView after return, and so does
                // "ShowLength>0" in the other branch.
                HeaderTbl.RowFilter = "Row>1";
                foreach (DataRowView drv in HeaderTbl)
                {
                    if (drv["CellName"].ToString().Trim().Equals(ColHeadName.Split('*')[0]))
                    {
                        ShowStart = int.Parse(drv["Col"].ToString());
                        ShowLength = int.Parse(drv["Colspan"].ToString());
                        // Example: a group header "Price" with Col 5 and Colspan 3 gives the
                        // filter "Row=1 and Col>=5 and Col<=7", so only sub-headers under that
                        // span are searched. In this branch the sub-header's own Col is returned
                        // directly, without the mapping through dt's first row that the plain-name
                        // branch does.
                        VHeaderTbl.RowFilter = "Row=1 and Col>=" + ShowStart + " and Col<=" + (ShowStart + ShowLength - 1);
                        foreach (DataRowView vdrv in VHeaderTbl)
                        {
                            if (vdrv["CellName"].ToString().Trim().Equals(ColHeadName.Split('*')[1]))
                            {
                                RealColIndex = int.Parse(vdrv["Col"].ToString());
                            }
                        }
                    }

                }
            }
            else
            {
                HeaderTbl.RowFilter = "ShowLength>0";
                foreach (DataRowView drv in HeaderTbl)
                {
                    if (drv["CellName"].ToString().Trim().Equals(ColHeadName))
                    {
                        ShowColIndex = int.Parse(drv["Col"].ToString());
                    }
                }
                // The header was not found, so no column search is done.
                if (ShowColIndex == 0)
                {
                    return 0;
                }
                // Example: if the header Col is 7 and dt.Rows[0] holds "1", "3", "7", the match is
                // at index 2 and the result is 3. dt needs at least one row here, because Rows[0]
                // is read for each column.
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    if (dt.Rows[0][i].ToString() == ShowColIndex.ToString())
                    {
                        RealColIndex = i + 1;

                    }
                }
            }
            return RealColIndex;
        }

        #endregion

        #region 单例


        /// <summary>
        /// Picks the concrete context type. The first file matching "&lt;DiQu&gt;\ObraVan.dll"
        /// anywhere under the program folder, with DiQu taken from app settings, is loaded and
        /// searched for "ObraVan.ConvertContext". If that type exists it is created with its
        /// parameterless constructor and cast with as, so a type that does not derive from
        /// ConvertContext leaves the singleton null. Without the file or the type, the base class
        /// is used. The result is also stored as the singleton.
        /// </summary>
        public static ConvertContext CreateInstance()
        {


            Type type = null;
            //加载目录下的所有文件
            string[] fileList = System.IO.Directory.GetFiles(Application.StartupPath, System.Configuration.ConfigurationManager.AppSettings["DiQu"] + "\\ObraVan.dll", SearchOption.AllDirectories);
            if ((fileList.Length >= 1) && (System.IO.File.Exists(fileList[0])))//获取该路径的目录中的文件名
            {
                Assembly assembly = Assembly.LoadFile(fileList[0]);
                string typeName = "ObraVan.ConvertContext";
                type = assembly.GetType(typeName);
            }
            if (type != null)
            {

                m_Instance = Activator.CreateInstance(type) as ConvertContext;
            }
            else m_Instance = new ConvertContext();
            return m_Instance;
        }
        /// <summary>
        /// Same selection as the parameterless overload, but for an explicit region folder. The
        /// found type is created with Activator.CreateInstance(type, diqu), so it needs a public
        /// constructor that takes one string; the fallback is ConvertContext(diqu).
        /// </summary>
        public static ConvertContext CreateInstance(string diqu)
        {
            Type type = null;
            //加载目录下的所有文件
            string[] fileList = System.IO.Directory.GetFiles(Application.StartupPath, diqu + "\\ObraVan.dll", SearchOption.AllDirectories);
            if ((fileList.Length >= 1) && (System.IO.File.Exists(fileList[0])))//获取该路径的目录中的文件名
            {
                Assembly assembly = Assembly.LoadFile(fileList[0]);
                string typeName = "ObraVan.ConvertContext";
                type = assembly.GetType(typeName);
            }
            if (type != null)
            {

                m_Instance = Activator.CreateInstance(type, diqu) as ConvertContext;
            }
            else m_Instance = new ConvertContext(diqu);
            return m_Instance;
        }
        /// <summary>
        /// Lazy singleton: the first read without an earlier CreateInstance call builds the context
        /// for the region named in app settings.
        /// </summary>
        public static ConvertContext Instance
        {
            get
            {
                if (m_Instance == null)
                    m_Instance = CreateInstance();
                return m_Instance;
            }
            set
            {

            }
        }
        #endregion 单例
        #region 加载窗体对象
        /// <summary>
        /// Read-through cache. The list is built once and not rebuilt, even if ExtDllFile changes
        /// later.
        /// </summary>
        public Dictionary<string, Type> FormTypelst
        {
            get
            {
                if (m_Typelst == null)
                    m_Typelst = GetFormTypelst();
                return m_Typelst;
            }

        }
        /// <summary>
        /// Builds a type-name map from the region assembly first and GalneNix.dll second. Keys are
        /// short type names and the first one seen is kept, so a region type shadows a core type
        /// with the same Name, and same-named types in different namespaces collide. Paths that do
        /// not exist, including "" for a missing region DLL, are skipped, and types named Resources
        /// are left out.
        /// </summary>
        public Dictionary<string, Type> GetFormTypelst()
        {
            Dictionary<string, Type> lst = new Dictionary<string, Type>();
            string[] filePaths = { ExtDllFile, Application.StartupPath + "\\GalneNix.dll" };
            foreach (string asmPath in filePaths)
            {
                if (!File.Exists(asmPath))
                    continue;
                Assembly assembly = null;
                assembly = Assembly.LoadFrom(asmPath);



                Type[] types = assembly.GetTypes();
                foreach (Type type in types)
                {
                    if (type.Name.Equals("Resources"))
                        continue;
                    if (!lst.ContainsKey(type.Name))
                        lst.Add(type.Name, type);

                    // Pumps the message loop for each type, so the window keeps repainting while
                    // large assemblies are scanned.
                    Application.DoEvents();
                }
            }
            return lst;
        }
        /// <summary>
        /// Returns the first match of "&lt;DiQu&gt;\ObraVan.dll" under the program folder,
        /// searching subfolders, or "" when there is none. The result is cached until the property
        /// is set again.
        /// </summary>
        public string ExtDllFile
        {
            get
            {
                if (m_ExtDllFile == null)
                {
                    //加载目录下的所有文件
                    string[] fileList = System.IO.Directory.GetFiles(Application.StartupPath, System.Configuration.ConfigurationManager.AppSettings["DiQu"] + "\\ObraVan.dll", SearchOption.AllDirectories);
                    if (fileList.Length < 1)
                        m_ExtDllFile = "";
                    else
                        m_ExtDllFile = fileList[0];
                }
                return m_ExtDllFile;
            }
            set
            {
                m_ExtDllFile = value;
            }
        }
        /// <summary>
        /// Same lookup for "&lt;DiQu&gt;\QDPDFWriterDlg.dll". The reflection-based methods below
        /// (conversion, export, import, checks) load the writer assembly from this path, so an
        /// empty result makes those calls fail at the load step.
        /// </summary>
        public string QDPDFWriterDllPath
        {
            get
            {
                if (m_QDPDFWriterDllPath == null)
                {
                    //加载目录下的所有文件
                    string[] fileList = System.IO.Directory.GetFiles(Application.StartupPath, System.Configuration.ConfigurationManager.AppSettings["DiQu"] + "\\QDPDFWriterDlg.dll", SearchOption.AllDirectories);
                    if (fileList.Length < 1)
                        m_QDPDFWriterDllPath = "";
                    else
                        m_QDPDFWriterDllPath = fileList[0];
                }
                return m_QDPDFWriterDllPath;
            }
            set
            {
                m_QDPDFWriterDllPath = value;
            }
        }
        #endregion 加载窗体对象
        #region 获取配置资源文件
        /// <summary>
        /// Chooses the resource source. A non-empty ExtDllFile is loaded and read with base name
        /// "ObraVan.Properties.Resources"; otherwise GalneNix.dll is read with
        /// "GalneNix.Properties.Resources". The region path is not checked for existence, so a path
        /// that is set but missing throws here.
        /// </summary>
        public ResourceManager ResourceM
        {
            get
            {
                if (m_ResourceM == null)
                {

                    if (ExtDllFile != "")
                    {
                        Assembly assembly = Assembly.LoadFile(ExtDllFile);
                        m_ResourceM = new ResourceManager("ObraVan.Properties.Resources", assembly);

                    }
                    else
                    {
                        Assembly assembly = Assembly.LoadFile(Application.StartupPath + "\\GalneNix.dll");
                        m_ResourceM = new ResourceManager("GalneNix.Properties.Resources", assembly);
                    }
                }
                return m_ResourceM;
            }
            set
            {
                m_ResourceM = value;
            }
        }
        /// <summary>
        /// The region value comes first: a null or empty "TableInfo" string from ResourceM falls
        /// back to the resource compiled into this assembly, so a region DLL only needs to carry
        /// the keys it overrides. The two XSD properties below follow the same rule.
        /// </summary>
        public string TableInfo
        {
            get
            {
                if (m_TableInfo == null)
                {
                    m_TableInfo = ResourceM.GetString("TableInfo");
                    if (string.IsNullOrEmpty(m_TableInfo))
                        m_TableInfo = GalneNix.Properties.Resources.TableInfo;
                }
                return m_TableInfo;
            }
            set
            {
                m_TableInfo = value;
            }
        }
        public string TableInfoXSD
        {
            get
            {
                if (m_TableInfoXSD == null)
                {
                    m_TableInfoXSD = ResourceM.GetString("TableInfoXSD");
                    if (string.IsNullOrEmpty(m_TableInfoXSD))
                        m_TableInfoXSD = GalneNix.Properties.Resources.TableInfoXSD;
                }
                return m_TableInfoXSD;
            }
            set
            {
                m_TableInfoXSD = value;
            }
        }
        public string TableStructXSD
        {
            get
            {
                if (m_TableStructXSD == null)
                {
                    m_TableStructXSD = ResourceM.GetString("TableStructXSD");
                    if (string.IsNullOrEmpty(m_TableStructXSD))
                        m_TableStructXSD = GalneNix.Properties.Resources.TableStructXSD;
                }
                return m_TableStructXSD;
            }
            set
            {
                m_TableStructXSD = value;
            }
        }

        #endregion

        #region 可配置项目
        /// <summary>
        /// Path of the project Access file. The project-data methods build their connection from
        /// it, or from Instance's copy, so it has to be set before any of them run.
        /// </summary>
        public string CurrentProjectFilePath { get; set; }



        /// <summary>
        /// Section key. It starts as the literal text "BiaoDuanGuid", is written into inserted rows
        /// and is used in where clauses, so rows written before it is reassigned carry that literal
        /// text.
        /// </summary>
        public string BiaoDuanGuid { get; set; }
        public string BiaoDuanNo { get; set; }

        public string BiaoDuanName { get; set; }

        public string JianSheDanWei { get; set; }

        public string DanWeiGuid { get; set; }
        public string DanWeiName { get; set; }

        public string ProjectType { get; set; }

        public string BiaoDuanType { get; set; }

        /// <summary>
        /// "1" sets the unit identity to "ZB001"; any other value, including null, sets "TB001".
        /// Elsewhere, "1" also selects the ZB configuration and "2" adds a DanWeiGuid column during
        /// imports. A value such as "3" therefore gets TB identities and the TB configuration, but
        /// no DanWeiGuid column.
        /// </summary>
        public string SysType
        {
            get { return m_SysType; }
            set
            {
                if (value == "1")//招标
                {
                    DanWeiGuid = "ZB001";
                    DanWeiName = "ZB001";
                }
                else
                {
                    DanWeiGuid = "TB001";
                    DanWeiName = "TB001";
                }
                m_SysType = value;
            }
        }

        /// <summary>
        /// Area code, "00" by default. It selects the DQInfo element by AreaCode in TableInfo and
        /// is passed to the XSD check, which is skipped when the code is empty.
        /// </summary>
        public string DQInfo { get; set; }


        /// <summary>
        /// 招标验证文件后缀                
        /// </summary>
        public string HouZhuizb { get; set; }
        /// <summary>
        /// 投标验证文件后缀                
        /// </summary>
        public string HouZhuitb { get; set; }
        /// <summary>
        /// 控制验证文件后缀                
        /// </summary>
        public string HouZhuikz { get; set; }
        /// <summary>
        /// 清单类型  
        /// 1：投标           
        /// 2、控制价格
        /// </summary>
        public int QDType { get; set; }
        /// <summary>
        /// 保存清单EXCEL路径    
        /// </summary>
        public string SaveQDPath { get; set; }
        /// <summary>
        /// 是否是通过招投标工具启动
        /// </summary>
        public bool IsFromZTBTool { get; set; }

        /// <summary>
        /// 当前软件的PDF查看码
        /// </summary>
        public string FoxitReaderKey { get; set; }

        /// <summary>
        /// QDk的打开方式 2:FoxitReader 1:Reader;0:Explorer
        /// </summary>
        public string PDFType { get; set; }

        /// <summary>
        /// 是否授权
        /// </summary>
        public string IsZhengShi { get; set; }

        /// <summary>
        /// BasicDB文件路径
        /// </summary>
        public string BasicDBPath { get; set; }

        /// <summary>
        /// 获取清单文件路径
        /// </summary>
        public string QingBiaoFilePath { get; set; }
        /// <summary>
        /// 微软库文件路径
        /// </summary>
        public string MicrosoftFilePath { get; set; }
        /// <summary>
        /// 打开ACCDB密码
        /// </summary>
        public string PassWord { get; set; }

        /// <summary>
        /// Cached handle to the data library, loaded from the program folder. The first read also
        /// sets MicrosoftFilePath.
        /// </summary>
        Assembly _assDataLib = null;
        public Assembly assDataLib
        {
            get
            {
                if (_assDataLib == null)
                {
                    MicrosoftFilePath = Application.StartupPath + "\\Microsoft.Practices.EnterpriseLibrary.Data.dll";
                    _assDataLib = Assembly.LoadFrom(MicrosoftFilePath);
                }
                return _assDataLib;
            }
        }
        Type _typeDatabase = null;
        /// <summary>
        /// Looked up by full name in that assembly. GetType returns null when the type is absent,
        /// and a null result is looked up again on the next read.
        /// </summary>
        public Type typeDatabase
        {
            get
            {
                if (_typeDatabase == null)
                    _typeDatabase = assDataLib.GetType("Microsoft.Practices.EnterpriseLibrary.Data.Database");
                return _typeDatabase;
            }
        }
        #endregion
        #region 对导入项目资源库的操


        /// <summary>
        /// Lists every entry of the pgList table in the history database, opened with an empty
        /// password.
        /// </summary>
        public DataView GetHistoryProject()
        {
            DB db = new DB(Common.GetConnStr(pListFilePath, ""), DB.ProviderType.Access2007);
            string sql = "select * from pgList";
            DataView dv = db.ExecuteDataView(sql);
            db.CloseConn();
            return dv;
        }

        /// <summary>
        /// Deletes by numeric id and returns true whether or not a row matched.
        /// </summary>
        public bool DeleteDataFromHSDB(int ID)
        {
            DB db = new DB(Common.GetConnStr(pListFilePath, ""), DB.ProviderType.Access2007);
            string sql = "DELETE FROM pgList WHERE id = " + ID;
            db.ExecuteNonQuery(sql);
            db.CloseConn();
            return true;
        }

        /// <summary>
        /// Removes all history entries with this path. A null path is sent as "", so it only
        /// matches empty paths. Returns true without checking the row count.
        /// </summary>
        public bool DeleteDataFromHSDB(string strPath)
        {
            DB db = new DB(Common.GetConnStr(pListFilePath, ""), DB.ProviderType.Access2007);
            string sql = "DELETE FROM pgList WHERE projectFilePath = @projectFilePath";
            DbCommand cmd = db.CreateCommand(sql);
            cmd.Parameters.AddWithValue("@projectFilePath", strPath ?? "");
            cmd.ExecuteNonQuery();
            cmd.Dispose();
            return true;
        }

        /// <summary>
        /// Adds a history entry after removing any entry with the same path, so entries added here
        /// leave each project path listed once. Returns the affected row count, normally 1. OleDb
        /// binds parameters by position, not by name, so the Add calls must stay in the same order
        /// as the placeholders in the values list.
        /// </summary>
        public int AddDataToHSDB(string Xmbh, string Xmmc, string ProjectFilePath, string Domain)
        {
            DeleteDataFromHSDB(ProjectFilePath);
            DB db = new DB(Common.GetConnStr(pListFilePath, ""), DB.ProviderType.Access2007);
            string sql = "insert into pgList(";
            string sql1 = "";
            sql += "xmbh";
            sql1 += "@xmbh";
            sql += ",xmmc";
            sql1 += ",@xmmc";
            sql += ",projectFilePath";
            sql1 += ",@projectFilePath";
            sql += ",[Domain]";
            sql1 += ",@Domain";
            sql += ")values(" + sql1 + ")";
            DbCommand cmd = db.CreateCommand(sql);
            cmd.Parameters.Add("@xmbh", OleDbType.VarChar);
            cmd.Parameters.Add("@xmmc", OleDbType.VarChar);
            cmd.Parameters.Add("@projectFilePath", OleDbType.VarChar);
            cmd.Parameters.Add("@Domain", OleDbType.VarChar);
            cmd.Parameters["@xmbh"].Value = Xmbh;
            cmd.Parameters["@xmmc"].Value = Xmmc;
            cmd.Parameters["@projectFilePath"].Value = ProjectFilePath;
            cmd.Parameters["@Domain"].Value = Domain;
            int n = cmd.ExecuteNonQuery();
            cmd.Dispose();
            db.CloseConn();
            return n;
        }
        /// <summary>
        /// Parses TableInfo on each call and returns the SysName attribute of the DQInfo element
        /// whose AreaCode equals DQInfo, or "" when there is no such element.
        /// </summary>
        public string GetAreaName()
        {
            string result = "";
            XmlDocument xdoc = new XmlDocument();
            xdoc.LoadXml(TableInfo);
            XmlNode node = xdoc.SelectSingleNode("//ConvertConfig/DQInfo[@AreaCode='" + DQInfo + "']");
            if (node == null)
                return "";
            return node.Attributes["SysName"].Value;
        }
        /// <summary>
        /// Builds the window title from the area name and the Version app setting, with one of
        /// three fixed prefixes. SysType "1" selects the tendering title; otherwise QDType 1
        /// selects the bid title and any other QDType the control-price title. Example: SysType
        /// "2", QDType 2 and area "A" give the control-price prefix, then "(A)", then the version.
        /// </summary>
        public virtual string GetSysName()
        {
            string result = GetAreaName();
            if (SysType == "1")
                result = "新点招标清单转换工具(" + result + ")" + ConfigurationManager.AppSettings["Version"];
            else
            {
                if (QDType == 1)
                {
                     result = "新点投标清单转换工具(" + result + ")" + ConfigurationManager.AppSettings["Version"]; 
                }
                else
                {
                    result = "新点控制价清单转换工具(" + result + ")" + ConfigurationManager.AppSettings["Version"];
                }
                
            }
            return result;
        }
        /// <summary>
        /// Same title, without the version suffix.
        /// </summary>
        public virtual string GetSysName1()
        {
            string result = GetAreaName();
            if (SysType == "1")
                result = "新点招标清单转换工具(" + result + ")" ;
            else
            {
                if (QDType == 1)
                {
                    result = "新点投标清单转换工具(" + result + ")" ;
                }
                else
                {
                    result = "新点控制价清单转换工具(" + result + ")";
                }

            }
            return result;
        }
        /// <summary>
        /// Returns the EnableType attribute of the current area's DQInfo element, or "" when the
        /// area is not configured.
        /// </summary>
        public virtual string GetSupportType()
        {
            string result = "";
            XmlDocument xdoc = new XmlDocument();
            xdoc.LoadXml(TableInfo);
            System.Xml.XmlNode node = xdoc.SelectSingleNode("//ConvertConfig/DQInfo[@AreaCode='" + DQInfo + "']");
            if (node == null)
                return "";
            return node.Attributes["EnableType"].Value;
        }

        /// <summary>
        /// Writes the number into BeiZhu of every row in PingBiao_BiaoDuan; there is no section
        /// filter.
        /// </summary>
        public void UpdateQDType(int QDType)
        {
            DB db = new DB(Common.GetConnStr(CurrentProjectFilePath, ""), DB.ProviderType.Access2007);
            string sql = "update PingBiao_BiaoDuan set [BeiZhu]='" + QDType + "'";
            db.ExecuteNonQuery(sql);
            db.CloseConn();
        }
        /// <summary>
        /// Stores QD in b1 of the bid rows for the current section; null is stored as "".
        /// </summary>
        public void UpdateQD(string QD)
        {
            DB db = new DB(Common.GetConnStr(CurrentProjectFilePath, ""), DB.ProviderType.Access2007);
            string sql = "update PingBiao_KaiBiaoTouBiao set [b1]=@b1 where BiaoDuanGuid  = @BiaoDuanGuid";
            DbCommand cmd = db.CreateCommand(sql);
            cmd.Parameters.AddWithValue("@b1", QD ?? "");
            cmd.Parameters.AddWithValue("@BiaoDuanGuid", BiaoDuanGuid ?? "");
            cmd.ExecuteNonQuery();
            cmd.Dispose();
            db.CloseConn();
        }
        public void UpdateData(string strSql)
        {
            DB db = new DB(Common.GetConnStr(CurrentProjectFilePath, ""), DB.ProviderType.Access2007);
            strSql += " where BiaoDuanGuid  = @BiaoDuanGuid";
            DbCommand cmd = db.CreateCommand(strSql);
            cmd.Parameters.AddWithValue("@BiaoDuanGuid", BiaoDuanGuid ?? "");
            cmd.ExecuteNonQuery();
            cmd.Dispose();
            db.CloseConn();
        }
        /// <summary>
        /// Appends a filter on section, unit, unit-project name and unit-project number to the
        /// caller's select. The values are written into the text as quoted literals, so strSql must
        /// end at a point where a where clause can follow.
        /// </summary>
        public DataView GetData(string strSql, string DanWeiGCNo, string DanWeiGCName)
        {
            DB db = new DB(Common.GetConnStr(CurrentProjectFilePath, ""), DB.ProviderType.Access2007);
            strSql += " where BiaoDuanGuid  = '" + BiaoDuanGuid + "' and DanWeiGuid='" + DanWeiGuid + "' and DanWeiGCName='" + DanWeiGCName + "' and DanWeiGCNo='" + DanWeiGCNo + "'";
            DataView dv = db.ExecuteDataView_Access(strSql);
            db.CloseConn();
            return dv;
        }
        /// <summary>
        /// 获取配置节点表头
        /// </summary>
        /// <returns></returns>
        public DataView GetForTabInfo()
        {
            // Resolves the Config element for the current area, ZB or TB (from the singleton's
            // SysType), and ProjectType. A refArea attribute redirects once to the same Config
            // under another area; the target is not checked for a further refArea. Each child
            // Table element becomes one row shaped by TableInfoXSD. Null means the area has no
            // such Config.
            XmlDocument xdoc = new XmlDocument();
            xdoc.LoadXml(TableInfo);
            // Reads Instance.SysType, not this object's own value, so on a context other than the
            // singleton the type still comes from the singleton.
            string SXInfo = Instance.SysType == "1" ? "ZB" : "TB";

            XmlNode node = xdoc.SelectSingleNode("//ConvertConfig/DQInfo[@AreaCode='" + DQInfo + "']/Config[@Type='" + SXInfo + "' and @ProjectType='" + ProjectType + "']");
            if (node == null)
                return null;
            if (node.Attributes["refArea"] != null)
            {
                string refArea = node.Attributes["refArea"].Value;
                node = xdoc.SelectSingleNode("//ConvertConfig/DQInfo[@AreaCode='" + refArea + "']/Config[@Type='" + SXInfo + "' and @ProjectType='" + ProjectType + "']");
            }
            return GetTableByXMLNode(node, TableInfoXSD);
        }
        /// <summary>
        /// Uses the same Config resolution, then keeps only the Table element with this TableGuid.
        /// ImportNode with deep false copies just its attributes into a temporary Config wrapper,
        /// so GetTableByXMLNode yields exactly one row describing the table. Returns null when
        /// either the Config or the Table is missing.
        /// </summary>
        public DataView GetTableInfo(string TableGuid)
        {
            XmlDocument xdoc = new XmlDocument();
            xdoc.LoadXml(TableInfo);
            string SXInfo = Instance.SysType == "1" ? "ZB" : "TB";

            XmlNode node = xdoc.SelectSingleNode("//ConvertConfig/DQInfo[@AreaCode='" + DQInfo + "']/Config[@Type='" + SXInfo + "' and @ProjectType='" + ProjectType + "']");
            if (node == null)
                return null;
            if (node.Attributes["refArea"] != null)
            {
                string refArea = node.Attributes["refArea"].Value;
                node = xdoc.SelectSingleNode("//ConvertConfig/DQInfo[@AreaCode='" + refArea + "']/Config[@Type='" + SXInfo + "' and @ProjectType='" + ProjectType + "']");
            }
            node = node.SelectSingleNode("Table[@TableGuid='" + TableGuid + "']");
            if (node == null)
                return null;
            XmlNode Nodetmp = xdoc.CreateElement("Config");
            Nodetmp.AppendChild(xdoc.ImportNode(node, false));
            return GetTableByXMLNode(Nodetmp, TableInfoXSD);
        }
        /// <summary>
        /// Same as the one-argument overload, except that the caller gives ZTBType ("ZB" or "TB")
        /// instead of it being derived from SysType.
        /// </summary>
        public DataView GetTableInfo(string TableGuid, string ZTBType)
        {
            XmlDocument xdoc = new XmlDocument();
            xdoc.LoadXml(TableInfo);

            XmlNode node = xdoc.SelectSingleNode("//ConvertConfig/DQInfo[@AreaCode='" + DQInfo + "']/Config[@Type='" + ZTBType + "' and @ProjectType='" + ProjectType + "']");
            if (node == null)
                return null; ;
            if (node.Attributes["refArea"] != null)
            {
                string refArea = node.Attributes["refArea"].Value;
                node = xdoc.SelectSingleNode("//ConvertConfig/DQInfo[@AreaCode='" + refArea + "']/Config[@Type='" + ZTBType + "' and @ProjectType='" + ProjectType + "']");
            }
            node = node.SelectSingleNode("Table[@TableGuid='" + TableGuid + "']");
            if (node == null)
                return null;
            XmlNode Nodetmp = xdoc.CreateElement("Config");
            Nodetmp.AppendChild(xdoc.ImportNode(node, false));
            return GetTableByXMLNode(Nodetmp, TableInfoXSD);
        }
        /// <summary>
        /// 获取配置节点表头
        /// </summary>
        /// <returns></returns>
        public DataView GetTableHeaderInfo(string TableGuid)
        {
            // Returns the header-cell children of the chosen Table element as rows shaped by
            // TableStructXSD. Returns null when the Config or the Table is missing, or when the
            // table has no child nodes.
            XmlDocument xdoc = new XmlDocument();
            xdoc.LoadXml(TableInfo);
            string SXInfo = Instance.SysType == "1" ? "ZB" : "TB";

            XmlNode node = xdoc.SelectSingleNode("//ConvertConfig/DQInfo[@AreaCode='" + DQInfo + "']/Config[@Type='" + SXInfo + "' and @ProjectType='" + ProjectType + "']");
            if (node == null)
                return null; ;
            if (node.Attributes["refArea"] != null)
            {
                string refArea = node.Attributes["refArea"].Value;
                node = xdoc.SelectSingleNode("//ConvertConfig/DQInfo[@AreaCode='" + refArea + "']/Config[@Type='" + SXInfo + "' and @ProjectType='" + ProjectType + "']");
            }
            node = node.SelectSingleNode("Table[@TableGuid='" + TableGuid + "']");
            if (node == null || node.ChildNodes.Count == 0)
                return null; ;
            return GetTableByXMLNode(node, TableStructXSD);
        }
        /// <summary>
        /// 获取配置节点表头
        /// </summary>
        /// <returns></returns>
        public DataView GetTableHeaderInfo(string TableGuid, string ZTBType)
        {
            // Same as the overload above, using the caller's ZTBType.
            XmlDocument xdoc = new XmlDocument();
            xdoc.LoadXml(TableInfo);

            XmlNode node = xdoc.SelectSingleNode("//ConvertConfig/DQInfo[@AreaCode='" + DQInfo + "']/Config[@Type='" + ZTBType + "' and @ProjectType='" + ProjectType + "']");
            if (node == null)
                return null; ;
            if (node.Attributes["refArea"] != null)
            {
                string refArea = node.Attributes["refArea"].Value;
                node = xdoc.SelectSingleNode("//ConvertConfig/DQInfo[@AreaCode='" + refArea + "']/Config[@Type='" + ZTBType + "' and @ProjectType='" + ProjectType + "']");
            }
            node = node.SelectSingleNode("Table[@TableGuid='" + TableGuid + "']");
            if (node == null || node.ChildNodes.Count == 0)
                return null; ;
            return GetTableByXMLNode(node, TableStructXSD);
        }

        /// <summary>
        /// Turns each child of QDConfig into a row of a table whose columns come from the XSD text.
        /// Each column receives the attribute of the same name, or "" when the node lacks it.
        /// Example: with columns CellName, Col and Row, a child with CellName="Qty" Col="4" gives
        /// the row ("Qty", "4", ""). Returns the table's default view, unfiltered.
        /// </summary>
        private DataView GetTableByXMLNode(XmlNode QDConfig, string tblXSD)
        {
            DataTable dt = new DataTable();
            dt.ReadXmlSchema(new MemoryStream(Encoding.UTF8.GetBytes(tblXSD)));
            foreach (XmlNode node in QDConfig.ChildNodes)
            {
                DataRow dr = dt.NewRow();
                foreach (DataColumn dc in dt.Columns)
                {
                    if (node.Attributes[dc.ColumnName] != null)
                        dr[dc] = node.Attributes[dc.ColumnName].Value;
                    else
                        dr[dc] = "";
                }
                dt.Rows.Add(dr);
            }
            return dt.DefaultView;
        }


        /// <summary>
        ///  获取标段信息
        /// </summary>
        /// <returns></returns>
        public DataView GetBiaoDuanInfo()
        {
            return GetBiaoDuanInfo(CurrentProjectFilePath);
        }
        /// <summary>
        /// Reads every section row from the given project file, which need not be the current one;
        /// the parameterless overload passes CurrentProjectFilePath.
        /// </summary>
        public DataView GetBiaoDuanInfo(string projectPath)
        {
            DB db = new DB(Common.GetConnStr(projectPath, ""), DB.ProviderType.Access2007);
            string sql = "select * from PingBiao_BiaoDuan";
            DataView dv = db.ExecuteDataView(sql);
            db.CloseConn();
            return dv;
        }

        /// <summary>
        /// 获取投标信息
        /// </summary>
        /// <returns></returns>
        public DataView GetTouBiaoInfo()
        {
            // Returns all bid rows of the current project file, without a section filter.
            DB db = new DB(Common.GetConnStr(CurrentProjectFilePath, ""), DB.ProviderType.Access2007);
            string sql = "select * from PingBiao_KaiBiaoTouBiao";
            DataView dv = db.ExecuteDataView(sql);
            db.CloseConn();
            return dv;
        }


        /// <summary>
        /// Keeps the number, name and builder in the matching properties, then inserts a section
        /// row keyed by the current BiaoDuanGuid. Parameters are added in placeholder order because
        /// OleDb binds them by position.
        /// </summary>
        public void addDataToDB(string Xmbh, string Xmmc, string JianSheDanWei, string Domain)
        {
            this.BiaoDuanNo = Xmbh;
            this.BiaoDuanName = Xmmc;
            this.JianSheDanWei = JianSheDanWei;
            DB db = new DB(Common.GetConnStr(CurrentProjectFilePath, ""), DB.ProviderType.Access2007);
            string sql = "insert into PingBiao_BiaoDuan(";
            string sql1 = "";
            sql += "BiaoDuanGuid";
            sql1 += "@BiaoDuanGuid";
            sql += ",BiaoDuanNo";
            sql1 += ",@BiaoDuanNo";
            sql += ",BiaoDuanName";
            sql1 += ",@BiaoDuanName";
            sql += ",JianSheDanWei";
            sql1 += ",@JianSheDanWei";
            sql += ",[Domain]";
            sql1 += ",@Domain";
            sql += ")values(" + sql1 + ")";
            DbCommand cmd = db.CreateCommand(sql);
            cmd.Parameters.Add("@BiaoDuanGuid", OleDbType.VarChar);
            cmd.Parameters.Add("@BiaoDuanNo", OleDbType.VarChar);
            cmd.Parameters.Add("@BiaoDuanName", OleDbType.VarChar);
            cmd.Parameters.Add("@JianSheDanWei", OleDbType.VarChar);
            cmd.Parameters.Add("@Domain", OleDbType.VarChar);
            cmd.Parameters["@BiaoDuanGuid"].Value = BiaoDuanGuid;
            cmd.Parameters["@BiaoDuanNo"].Value = Xmbh;
            cmd.Parameters["@BiaoDuanName"].Value = Xmmc;
            cmd.Parameters["@JianSheDanWei"].Value = JianSheDanWei;
            cmd.Parameters["@Domain"].Value = Domain;
            cmd.ExecuteNonQuery();
            cmd.Dispose();
            db.CloseConn();
        }
        /// <summary>
        /// Sets Domain on every section row; null becomes "".
        /// </summary>
        public void UpdateDomain(string Domain)
        {
            DB db = new DB(Common.GetConnStr(CurrentProjectFilePath, ""), DB.ProviderType.Access2007);
            string sql = "update PingBiao_BiaoDuan set [Domain]=@Domain";
            DbCommand cmd = db.CreateCommand(sql);
            cmd.Parameters.AddWithValue("@Domain", Domain ?? "");
            cmd.ExecuteNonQuery();
            cmd.Dispose();
            db.CloseConn();
        }
        /// <summary>
        /// Updates the current section's row. Unlike addDataToDB, it leaves the BiaoDuanNo,
        /// BiaoDuanName and JianSheDanWei properties unchanged.
        /// </summary>
        public void updateDataToDB(string Xmbh, string Xmmc, string JianSheDanWei)
        {

            DB db = new DB(Common.GetConnStr(CurrentProjectFilePath, ""), DB.ProviderType.Access2007);

            string sql = "Update  PingBiao_BiaoDuan set BiaoDuanNo = @BiaoDuanNo" +
                ", BiaoDuanName = @BiaoDuanName" +
                ", JianSheDanWei = @JianSheDanWei" +
                " where BiaoDuanGuid = @BiaoDuanGuid";
            DbCommand cmd = db.CreateCommand(sql);
            cmd.Parameters.AddWithValue("@BiaoDuanNo", Xmbh ?? "");
            cmd.Parameters.AddWithValue("@BiaoDuanName", Xmmc ?? "");
            cmd.Parameters.AddWithValue("@JianSheDanWei", JianSheDanWei ?? "");
            cmd.Parameters.AddWithValue("@BiaoDuanGuid", BiaoDuanGuid ?? "");
            cmd.ExecuteNonQuery();
            cmd.Dispose();
        }



        /// <summary>
        /// Splits the view by its Table column and saves each group. Example: rows tagged A, B, A
        /// give the list [A, B]; the filter "Table='A'" then passes two rows to AddDVToDB, and
        /// "Table='B'" passes one. The last filter stays on dv afterwards.
        /// </summary>
        public void addXMInfoToDB(DataView dv)
        {
            List<string> lsttbl = new List<string>();
            for (int i = 0; i < dv.Count; i++)
            {
                string tbl = dv[i]["Table"].ToString();
                if (!lsttbl.Contains(tbl))
                {
                    lsttbl.Add(tbl);
                }
            }
            for (int i = 0; i < lsttbl.Count; i++)
            {
                dv.RowFilter = "Table='" + lsttbl[i].ToString() + "'";
                AddDVToDB(dv);
            }
        }
        /// <summary>
        /// An empty view is ignored. If the target table has no rows at all, from any section, a
        /// new row is inserted. Otherwise the current section's row is updated, which changes
        /// nothing when that section has no row yet.
        /// </summary>
        public void AddDVToDB(DataView dv)
        {
            if (dv.Count > 0)
            {
                string strTBLName = dv[0]["Table"].ToString();
                DataView dvtmp = GetTableView(strTBLName);
                if (dvtmp.Count <= 0)
                {
                    insertDVToDB(dv);
                }
                else
                {
                    updateDVToDB(dv);
                }
            }
        }
        public void insertDVToDB(DataView dv)
        {
            DB db = new DB(Common.GetConnStr(CurrentProjectFilePath, ""), DB.ProviderType.Access2007);
            string strTBLName = dv[0]["Table"].ToString();
            string sql = "insert into " + strTBLName + "(";
            string sql1 = "";
            sql += "BiaoDuanGuid";
            sql1 += "@BiaoDuanGuid";
            for (int i = 0; i < dv.Count; i++)
            {
                sql += ", " + dv[i]["Field"].ToString();
                sql1 += ",@" + dv[i]["Field"];
            }
            sql += ")values(" + sql1 + ")";
            DbCommand cmd = db.CreateCommand(sql);
            cmd.Parameters.Add("@BiaoDuanGuid", OleDbType.VarChar);
            for (int i = 0; i < dv.Count; i++)
            {
                cmd.Parameters.Add("@" + dv[i]["Field"].ToString().Trim(), OleDbType.VarChar);
            }
            cmd.Parameters["@BiaoDuanGuid"].Value = BiaoDuanGuid;
            for (int i = 0; i < dv.Count; i++)
            {
                {
                    cmd.Parameters["@" + dv[i]["Field"].ToString().Trim()].Value = dv[i]["Value"].ToString();
                }
            }
            cmd.ExecuteNonQuery();
            cmd.Dispose();
            db.CloseConn();
        }
        public void updateDVToDB(DataView dv)
        {
            DB db = new DB(Common.GetConnStr(CurrentProjectFilePath, ""), DB.ProviderType.Access2007);
            string strTBLName = dv[0]["Table"].ToString();
            string sql = "update  " + strTBLName + " set ";
            DbCommand cmd = db.CreateCommand("");
            for (int i = 0; i < dv.Count; i++)
            {
                sql += dv[i]["Field"].ToString() + " = @V" + i + " , ";
                cmd.Parameters.AddWithValue("@V" + i, dv[i]["Value"].ToString());
            }
            sql = sql.TrimEnd().TrimEnd(',');
            sql = sql + " where BiaoDuanGuid  = @BiaoDuanGuid";
            cmd.Parameters.AddWithValue("@BiaoDuanGuid", BiaoDuanGuid ?? "");
            cmd.CommandText = sql;
            cmd.ExecuteNonQuery();
            cmd.Dispose();
        }
        /// <summary>
        /// Returns all rows of TableName from the current project, for every section.
        /// </summary>
        public DataView GetTableView(string TableName)
        {
            DB db = new DB(Common.GetConnStr(CurrentProjectFilePath, ""), DB.ProviderType.Access2007);
            string sql = "select * from " + TableName;
            return db.ExecuteDataView(sql);
        }




        /// <summary> 添加单位工程
        /// 
        /// </summary>
        /// <param name="Xmbh"></param>
        /// <param name="Xmmc"></param>
        public virtual void AddGCToDB(string Xmbh, string Xmmc, string zy, string Parent_No)
        {
            DB db = new DB(Common.GetConnStr(CurrentProjectFilePath, ""), DB.ProviderType.Access2007);
            string sql = "insert into PingBiao_ZB_DanWeiGC(";
            string sql1 = "";
            sql += "BiaoDuanGuid";
            sql1 += "@BiaoDuanGuid";
            sql += ",DanWeiGuid";
            sql1 += ",@DanWeiGuid";
            sql += ",DanWeiName";
            sql1 += ",@DanWeiName";
            sql += ",DanWeiGCNO";
            sql1 += ",@DanWeiGCNO";
            sql += ",DanWeiGCName";
            sql1 += ",@DanWeiGCName";
            sql += ",SpecialtyName";
            sql1 += ",@SpecialtyName";
            sql += ",Parent_No";
            sql1 += ",@Parent_No";
            sql += ")values(" + sql1 + ")";
            DbCommand cmd = db.CreateCommand(sql);
            cmd.Parameters.Add("@BiaoDuanGuid", OleDbType.VarChar);
            cmd.Parameters.Add("@DanWeiGuid", OleDbType.VarChar);
            cmd.Parameters.Add("@DanWeiName", OleDbType.VarChar);
            cmd.Parameters.Add("@DanWeiGCNO", OleDbType.VarChar);
            cmd.Parameters.Add("@DanWeiGCName", OleDbType.VarChar);
            cmd.Parameters.Add("@SpecialtyName", OleDbType.VarChar);
            cmd.Parameters.Add("@Parent_No", OleDbType.VarChar);

            cmd.Parameters["@BiaoDuanGuid"].Value = BiaoDuanGuid;
            cmd.Parameters["@DanWeiGuid"].Value = DanWeiGuid;
            cmd.Parameters["@DanWeiName"].Value = DanWeiName;
            cmd.Parameters["@DanWeiGCNO"].Value = Xmbh;
            cmd.Parameters["@DanWeiGCName"].Value = Xmmc;
            cmd.Parameters["@SpecialtyName"].Value = zy;
            cmd.Parameters["@Parent_No"].Value = Parent_No;//单项ID
            cmd.ExecuteNonQuery();
            cmd.Dispose();
            db.CloseConn();
        }
        /// <summary>
        /// Deletes every unit-project row in the project file, across all sections.
        /// </summary>
        public virtual void ClearDWGC()
        {
            DB db = new DB(Common.GetConnStr(CurrentProjectFilePath, ""), DB.ProviderType.Access2007);
            string sql = "delete from  PingBiao_ZB_DanWeiGC ";
            db.ExecuteNonQuery(sql);
            db.CloseConn();
        }
        public DataView GetXmInfoFromDB()
        {

            DB db = new DB(Common.GetConnStr(CurrentProjectFilePath, ""), DB.ProviderType.Access2007);
            string sql = "select * from PingBiao_BiaoDuan ";
            DataView dv = db.ExecuteDataView(sql);
            db.CloseConn();
            return dv;
        }
        /// <summary>
        /// where is appended verbatim, so it must bring its own where keyword, for example " where
        /// DanWeiGCNo='01'", or be empty to list all rows.
        /// </summary>
        public DataView GetGCFromDB(string where)
        {

            DB db = new DB(Common.GetConnStr(CurrentProjectFilePath, ""), DB.ProviderType.Access2007);
            string sql = "select * from PingBiao_ZB_DanWeiGC ";

            sql += where;
            DataView dv = db.ExecuteDataView(sql);
            db.CloseConn();
            return dv;
        }
        #endregion
        #region Excel数据的导入
        /// <summary>
        /// 将EXCEL的数据导入项目文件
        /// </summary>
        /// <param name="dt">EXCEL的数据</param>
        /// <param name="HeaderTbl">表头说明</param>
        /// <param name="TableName">表名</param>
        /// <param name="BiaoDuanGuid">标段Guid</param>
        /// <param name="DanWeiGuid">单位工程Guid</param>
        /// <param name="DanWeiGCNo">单位工程编码</param>
        /// <param name="DanWeiGCName">单位工程名称</param>
        /// <param name="ErrorInfo">错误信息</param>
        /// <returns>0:成功</returns>
        public virtual int ImportTable(DataTable dt, DataTable HeaderTbl, string TableName, string BiaoDuanGuid, string DanWeiGuid, string DanWeiGCNo, string DanWeiGCName, out string ErrorInfo,out int Count)
        {
            // dt is the sheet, with columns F1, F2, … and a flag column FF; its first row carries
            // the header Col numbers. Each HeaderTbl row gives FieldName (one target column per
            // table, comma-separated), Col, FieldType ("1" for numeric) and Row. The method
            // returns the number of rows inserted across all target tables. Count counts cells
            // that could not be read, and ErrorInfo collects distinct error messages.
            int rowsum = 0;
            string strupdate = "";
            ErrorInfo = "";
            Count = 0;
            int ErrorCount = 0;
            DB db = new DB(Common.GetConnStr(Instance.CurrentProjectFilePath, ""), DB.ProviderType.Access2007);
            // Each comma entry is either a table name or "flag:table". Example "3:T_A,T_B": T_A
            // receives only sheet rows whose FF is "3", while T_B receives every row with a usable
            // flag. Empty entries are skipped.
            for (int Ti = 0; Ti < TableName.Split(',').Length; Ti++)
            {
                if (string.IsNullOrEmpty(TableName.Split(',')[Ti]))
                    continue;
                string ATableName = TableName.Split(',')[Ti];
                string PTableName = "";
                if (TableName.Split(',')[Ti].Split(':').Length > 1)
                {
                    ATableName = TableName.Split(',')[Ti].Split(':')[1];
                    PTableName = TableName.Split(',')[Ti].Split(':')[0];
                }
                DataView dv = HeaderTbl.DefaultView;
                // The filter is set on HeaderTbl's shared DefaultView, so the caller still sees it
                // after return.
                dv.RowFilter = "FieldName is not null and FieldName<>''";
                string sql = "insert into " + ATableName + "(";
                string sql1 = "";
                foreach (DataRowView drv in dv)
                {
                    // Index Ti picks this table's column name. For example, FieldName "QDBH,Code"
                    // maps to QDBH for the first table and Code for the second; a missing or empty
                    // entry leaves the header out of this table.
                    string[] strFields = drv["FieldName"].ToString().Split(',');
                    if (strFields.Length <= Ti || string.IsNullOrEmpty(strFields[Ti]))
                        continue;
                    // getcol turns the header's Col into a parameter suffix. A matched sheet
                    // column k becomes "@Fk", a non-numeric Col is used as it is, and an unmatched
                    // numeric Col yields "", which skips the header.
                    string dtcol = getcol(dt, drv);
                    if (dtcol != "")
                    {
                        sql += strFields[Ti] + ",";
                        sql1 += "@F" + dtcol + ",";
                    }
                }
                // The fixed key columns follow the mapped ones; DanWeiGuid is added only when
                // SysType is "2".
                sql += "BiaoDuanGuid";
                sql1 += "@BiaoDuanGuid";
                if (SysType == "2")
                {
                    sql += ",DanWeiGuid";
                    sql1 += ",@DanWeiGuid";
                }
                sql += ",DanWeiGCNo";
                sql1 += ",@DanWeiGCNo";
                sql += ",DanWeiGCName";
                sql1 += ",@DanWeiGCName";
                sql += ")values(" + sql1 + ")";
                DbCommand cmd = db.CreateCommand(sql);

                // Parameters are added in the same order as the placeholders, because OleDb binds
                // by position. The type follows FieldType: Decimal for "1", VarChar otherwise.
                foreach (DataRowView drv in dv)
                {
                    string[] strFields = drv["FieldName"].ToString().Split(',');
                    if (strFields.Length <= Ti || string.IsNullOrEmpty(strFields[Ti]))
                        continue;
                    string dtcol = getcol(dt, drv);
                    if (cmd.Parameters.Contains("@F" + dtcol))
                        continue;
                    if (dtcol != "")
                    {
                        if (drv["FieldType"].ToString() == "1")
                            cmd.Parameters.Add("@F" + dtcol, OleDbType.Decimal);
                        else
                            cmd.Parameters.Add("@F" + dtcol, OleDbType.VarChar);
                    }

                }
                cmd.Parameters.Add("@BiaoDuanGuid", OleDbType.WChar);
                if (SysType == "2")
                    cmd.Parameters.Add("@DanWeiGuid", OleDbType.WChar);
                cmd.Parameters.Add("@DanWeiGCNo", OleDbType.WChar);
                cmd.Parameters.Add("@DanWeiGCName", OleDbType.WChar);
                foreach (DataRow dr in dt.Rows)
                {



                    // Rows whose flag is "-1" or empty are not imported.
                    if (dr["FF"].ToString() == "-1" || dr["FF"].ToString() == "")
                    {
                        continue;
                    }
                    if (!string.IsNullOrEmpty(PTableName))
                    {
                        // The FF text for other costs outside the project cost is compared as "8".
                        // The next step rewrites it to "8" in dt itself, so a later table entry
                        // and the stored FF value both see "8".
                        if (!(dr["FF"].ToString() == "其他费用（不在工程造价内）" ? "8" : dr["FF"].ToString()).Equals(PTableName))
                            continue;
                    }
                    if (dr["FF"].ToString() == "其他费用（不在工程造价内）")
                    {
                        dr["FF"] = "8";
                    }
                    //如果是人工和措施项目
                    if (((TableName == "PingBiao_TB_QingDanItem" || TableName == "PingBiao_ZB_QingDanItem") && (dr["FF"].ToString() == "3" || dr["FF"].ToString() == "4")) && Instance.ProjectType == "1")
                    {
                        string delStrSql = "", insertIntoMeasureSql = "";
                        if (TableName == "PingBiao_ZB_QingDanItem")
                        {
                            delStrSql = "delete from PingBiao_ZB_MeasureItem where BiaoDuanGuid=@BiaoDuanGuid and DanWeiGcNO=@DanWeiGcNO and DanWeiGCName=@DanWeiGCName and MeasureItemID=@MeasureItemID";
                            insertIntoMeasureSql = "insert into  PingBiao_ZB_MeasureItem (OrderNum,MeasureItemID,MeasureItemName,Xmtz,GCType,Unit,Quantity,HJBHF,AQSGF,Bz,Hlb,SummaryFlag,BiaoDuanGuid,DanWeiGcNO,DanWeiGCName) values (";
                        }
                        else
                        {
                            delStrSql = "delete from PingBiao_TB_MeasureItem where BiaoDuanGuid=@BiaoDuanGuid and DanWeiGcNO=@DanWeiGcNO and DanWeiGCName=@DanWeiGCName  and MeasureItemId=@MeasureItemID";
                            insertIntoMeasureSql = "insert into  PingBiao_TB_MeasureItem (OrderNum,MeasureItemId,MeasureItemName,Xmtz,GCType,Unit,Quantity,ZongHeUnitPrice,ZongHeTotalPrice,Bz,Hlb,SummaryFlag,BiaoDuanGuid,DANWEIGCNO,DanWeiGuid,DanWeiGCName) values (";
                        }
                        DbCommand cmdmeasure = db.CreateCommand("");
                        // Header rows with Row 1 supply the values in view order, and they must
                        // line up with the fixed column list in insertIntoMeasureSql. This filter
                        // replaces the earlier one on the shared view.
                        dv.RowFilter = "Row =1";
                        int curindex = 1;
                        foreach (DataRowView drv in dv)
                        {
                            string dtcol = getcol(dt, drv);
                            object measureValue;
                            // Text fields (FieldType "0") default to "" when unmapped; other
                            // fields default to "0" when unmapped or blank.
                            if (drv["FieldType"].ToString() == "0")
                            {
                                if (dtcol == "")
                                {
                                    measureValue = "";
                                }
                                else
                                    measureValue = dr["F" + dtcol].ToString();
                            }
                            else
                            {
                                if (dtcol == "")
                                {
                                    measureValue = "0";
                                }
                                else
                                    measureValue = (dr["F" + dtcol].ToString() == "" ? "0" : dr["F" + dtcol].ToString());
                            }
                            insertIntoMeasureSql += "@P" + curindex;
                            cmdmeasure.Parameters.AddWithValue("@P" + curindex, measureValue);
                            // A comma follows each placeholder except the last. With three header
                            // rows the text becomes "@P1,@P2,@P3", followed by the key
                            // placeholders.
                            if (curindex < dv.Count)
                            {
                                insertIntoMeasureSql += ",";
                            }
                            curindex++;
                        }
                        insertIntoMeasureSql += ",@BiaoDuanGuid";
                        cmdmeasure.Parameters.AddWithValue("@BiaoDuanGuid", BiaoDuanGuid ?? "");
                        insertIntoMeasureSql += ",@DanWeiGCNo";
                        cmdmeasure.Parameters.AddWithValue("@DanWeiGCNo", DanWeiGCNo ?? "");
                        // Only the TB measure table lists DanWeiGuid, between DANWEIGCNO and
                        // DanWeiGCName, so it is added here in that same position.
                        if (TableName != "PingBiao_ZB_QingDanItem")
                        {
                            insertIntoMeasureSql += ",@DanWeiGuid";
                            cmdmeasure.Parameters.AddWithValue("@DanWeiGuid", DanWeiGuid ?? "");
                        }
                        insertIntoMeasureSql += ",@DanWeiGCName";
                        cmdmeasure.Parameters.AddWithValue("@DanWeiGCName", DanWeiGCName ?? "");
                        insertIntoMeasureSql += ")";
                        DbCommand cmdtmp = db.CreateCommand(delStrSql);
                        cmdtmp.Parameters.AddWithValue("@BiaoDuanGuid", BiaoDuanGuid ?? "");
                        cmdtmp.Parameters.AddWithValue("@DanWeiGcNO", DanWeiGCNo ?? "");
                        cmdtmp.Parameters.AddWithValue("@DanWeiGCName", DanWeiGCName ?? "");
                        cmdtmp.Parameters.AddWithValue("@MeasureItemID", dr["F2"].ToString());
                        cmdtmp.ExecuteNonQuery();
                        cmdmeasure.CommandText = insertIntoMeasureSql;
                        cmdmeasure.ExecuteNonQuery();
                        continue;
                    }
                    // In the quota table for project type "1", a row flagged "1" is a list item.
                    // Its prices F7 to F12, with blanks sent as "0", are written onto the
                    // PingBiao_TB_QingDanItem rows whose QingDanNO equals its F2. That number is
                    // remembered for the quota rows that follow.
                    if (TableName == "PingBiao_TB_QingDanItemDEZJ" && dr["FF"].ToString() == "1" && Instance.ProjectType == "1")
                    {
                        strupdate = dr["F2"].ToString();
                        string updatesql = "update PingBiao_TB_QingDanItem set ";
                        updatesql += "LaborUnitPrice=@LaborUnitPrice";
                        updatesql += ",MaterialUnitPrice=@MaterialUnitPrice";
                        updatesql += ",MachineUnitPrice=@MachineUnitPrice";
                        updatesql += ",EquipmentRate=@EquipmentRate";
                        updatesql += ",RestRate=@RestRate";
                        updatesql += ",LawfeeRate=@LawfeeRate";
                        updatesql += " where QingDanNO=@QingDanNO";
                        DbCommand cmdmeasure = db.CreateCommand(updatesql);
                        cmdmeasure.Parameters.AddWithValue("@LaborUnitPrice", dr["F7"].ToString().Trim() == "" ? "0" : dr["F7"].ToString());
                        cmdmeasure.Parameters.AddWithValue("@MaterialUnitPrice", dr["F8"].ToString().Trim() == "" ? "0" : dr["F8"].ToString());
                        cmdmeasure.Parameters.AddWithValue("@MachineUnitPrice", dr["F9"].ToString().Trim() == "" ? "0" : dr["F9"].ToString());
                        cmdmeasure.Parameters.AddWithValue("@EquipmentRate", dr["F10"].ToString().Trim() == "" ? "0" : dr["F10"].ToString());
                        cmdmeasure.Parameters.AddWithValue("@RestRate", dr["F11"].ToString().Trim() == "" ? "0" : dr["F11"].ToString());
                        cmdmeasure.Parameters.AddWithValue("@LawfeeRate", dr["F12"].ToString().Trim() == "" ? "0" : dr["F12"].ToString());
                        cmdmeasure.Parameters.AddWithValue("@QingDanNO", strupdate);
                        cmdmeasure.ExecuteNonQuery();
                        continue;
                    }
                    if (TableName == "PingBiao_TB_QingDanItemDEZJ" && dr["FF"].ToString() == "2" && Instance.ProjectType == "1")
                    {
                        // Rows flagged "2" inherit the last remembered list number in F2 and get
                        // F1 = rows inserted so far + 1; after 4 successful inserts, F1 becomes 5.
                        // Before any "1" row has been seen, F2 becomes "".
                        dr["F2"] = strupdate;
                        dr["F1"] = rowsum + 1;
                    }
                    try
                    {
                        // Fills parameters in placeholder order. Key placeholders take the section
                        // and unit values, and "@F_xyz" stores the literal "xyz". "@FAName" reads
                        // the sheet column "Name". Any other "@Fk" reads the column "Fk"; a
                        // missing column adds one to Count and stores "".
                        foreach (string s in sql1.Split(','))
                        {
                            DbParameter para = cmd.Parameters[s];
                            object value = null;
                            if (s == "@BiaoDuanGuid")
                                value = BiaoDuanGuid;
                            else if (s == "@DanWeiGuid")
                                value = DanWeiGuid;
                            else if (s == "@DanWeiGCNo")
                                value = DanWeiGCNo;
                            else if (s == "@DanWeiGCName")
                                value = DanWeiGCName;
                            else if (s.StartsWith("@F_"))
                            {
                                value = s.Substring(3);
                            }
                            else
                            {
                                if (s.StartsWith("@FA"))
                                {
                                    value = dr[s.Substring(3, s.Length - 3)].ToString();
                                }
                                else
                                {
                                    try
                                    {
                                        value = dr[s.TrimStart('@')];
                                    }
                                    catch (Exception)
                                    {
                                        value = "";
                                        Count++;
                                    }
                                }
                                // For numeric parameters, text that does not parse as a decimal
                                // becomes 0: "12.5" stays as it is and "n/a" becomes 0. The value
                                // finally stored is the trimmed string.
                                if (para.DbType == DbType.Decimal)
                                {
                                    decimal d = 0.0M;
                                    if (!decimal.TryParse(value.ToString(), out d))//只是转换错误
                                        value = 0;
                                }

                            }
                            para.Value = value.ToString().Trim();
                        }
                        // A failed insert is counted and its message appended once; rowsum counts
                        // successes only.
                        cmd.ExecuteNonQuery();
                        rowsum++;
                    }
                    catch (Exception ex)
                    {
                        ErrorCount++;
                        if (!ErrorInfo.Contains(ex.Message))
                            ErrorInfo += ex.Message;
                    }
                }
            }

            // Example: three failures sharing one message give "3条出错:" followed by that message.
            if (ErrorCount > 0)
                ErrorInfo = ErrorCount + "条出错:" + ErrorInfo;
            db.CloseConn();
            return rowsum;
        }

        /// <summary>
        /// Maps a header's Col to a sheet column suffix. "F" and other non-numeric values return
        /// the Col text itself, so "F" leads to the flag column FF. A numeric Col returns the
        /// 1-based index of the first dt column whose first-row value equals it, or "" when none
        /// does or dt has no columns. Example: Col "7" with first row "1", "3", "7" gives "3".
        /// </summary>
        protected string getcol(DataTable dt, DataRowView drv)
        {
            string dtcol = "";
            for (int dtReIndex = 0; dtReIndex < dt.Columns.Count; dtReIndex++)
            {
                if (drv["Col"].ToString() == "F")
                {
                    dtcol = "F";
                }
                if (!IsInteger(drv["Col"].ToString()))
                {
                    dtcol = drv["Col"].ToString();
                }
                else if (dt.Rows[0][dtReIndex].ToString() == drv["Col"].ToString())
                {
                    if (dtcol == "")
                    {
                        dtcol = (dtReIndex + 1).ToString();
                    }
                }
            }
            return dtcol;
        }

        /// <summary>
        /// Returns true only for a non-empty string of Char.IsNumber characters: "12" is true,
        /// while "", "-1" and "1.5" are false. Char.IsNumber also accepts other Unicode numeric
        /// characters, not just 0 to 9.
        /// </summary>
        public bool IsInteger(string strIn)
        {
            bool bSuccess = true;
            if (strIn == "")
            {
                bSuccess = false;
            }
            else
            {
                foreach (char c in strIn)
                {
                    if (Char.IsNumber(c))
                    {
                        continue;
                    }
                    else
                    {
                        bSuccess = false;
                        break;
                    }
                }
            }
            return bSuccess;
        }
        /// <summary>
        /// 将Pdf文件导入项目文件
        /// </summary>
        /// <param name="strPdfPath">PDF存放的指针</param>
        /// <param name="TableName">表名</param>
        /// <param name="TableGuid">表Guid</param>
        /// <param name="BiaoDuanGuid">标段Guid</param>
        /// <param name="DanWeiGuid">单位工程Guid</param>
        /// <param name="DanWeiGCNo">单位工程编码</param>
        /// <param name="DanWeiGCName">单位工程名称</param>
        /// <param name="ErrorInfo">错误信息</param>
        /// <returns></returns>
        public int ImportPDF(string strPdfPath, string TableName, string TableGuid, string BiaoDuanGuid, string DanWeiGuid, string DanWeiGCNo, string DanWeiGCName, out string ErrorInfo)
        {
            // Inserts the PDF's bytes once per target table, together with TableGuid, an empty
            // PdfPath and the section and unit keys; DanWeiGuid is included only when SysType is
            // "2". The file is read again for each table. Returns the number of inserts that
            // succeeded, and failures go into ErrorInfo as in ImportTable.
            int rowsum = 0;
            ErrorInfo = "";
            int ErrorCount = 0;
            DB db = new DB(Common.GetConnStr(Instance.CurrentProjectFilePath, ""), DB.ProviderType.Access2007);

            for (int Ti = 0; Ti < TableName.Split(',').Length; Ti++)
            {
                if (string.IsNullOrEmpty(TableName.Split(',')[Ti]))
                    continue;
                string ATableName = TableName.Split(',')[Ti];
                string PTableName = "";
                if (TableName.Split(',')[Ti].Split(':').Length > 1)
                {
                    ATableName = TableName.Split(',')[Ti].Split(':')[1];
                    PTableName = TableName.Split(',')[Ti].Split(':')[0];
                }
                string sql = "insert into " + ATableName + "(TableGuid,BinFile,PdfPath,";
                string sql1 = "@TableGuid,@BinFile,@PdfPath,";

                sql += "BiaoDuanGuid";
                sql1 += "@BiaoDuanGuid";
                if (SysType == "2")
                {
                    sql += ",DanWeiGuid";
                    sql1 += ",@DanWeiGuid";
                }
                sql += ",DanWeiGCNo";
                sql1 += ",@DanWeiGCNo";
                sql += ",DanWeiGCName";
                sql1 += ",@DanWeiGCName";
                sql += ")values(" + sql1 + ")";
                DbCommand cmd = db.CreateCommand(sql);

                cmd.Parameters.Add("@TableGuid", OleDbType.WChar);
                cmd.Parameters.Add("@BinFile", OleDbType.Binary);
                cmd.Parameters.Add("@PdfPath", OleDbType.WChar);

                cmd.Parameters.Add("@BiaoDuanGuid", OleDbType.WChar);
                if (SysType == "2")
                    cmd.Parameters.Add("@DanWeiGuid", OleDbType.WChar);
                cmd.Parameters.Add("@DanWeiGCNo", OleDbType.WChar);
                cmd.Parameters.Add("@DanWeiGCName", OleDbType.WChar);

                try
                {
                    foreach (string s in sql1.Split(','))
                    {
                        DbParameter para = cmd.Parameters[s];
                        object value = null;
                        if (s == "@BiaoDuanGuid")
                            value = BiaoDuanGuid;
                        else if (s == "@DanWeiGuid")
                            value = DanWeiGuid;
                        else if (s == "@DanWeiGCNo")
                            value = DanWeiGCNo;
                        else if (s == "@DanWeiGCName")
                            value = DanWeiGCName;
                        else if (s == "@TableGuid")
                            value = TableGuid;
                        else if (s == "@PdfPath")
                            value = "";

                        else if (s == "@BinFile")
                            value = File.ReadAllBytes(strPdfPath);
                        else if (s.StartsWith("@F_"))
                        {
                            value = s.Substring(3);
                        }
                        para.Value = value;
                    }
                    cmd.ExecuteNonQuery();
                    rowsum++;
                }
                catch (Exception ex)
                {
                    ErrorCount++;
                    if (!ErrorInfo.Contains(ex.Message))
                        ErrorInfo += ex.Message;
                }
            }
            if (ErrorCount > 0)
                ErrorInfo = ErrorCount + "条出错:" + ErrorInfo;
            db.CloseConn();
            return rowsum;
        }

        /// <summary>
        /// 获取清单数据
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="where"></param>
        /// <param name="HeaderTbl">表头</param>
        /// <param name="DanWeiGCNo">单位工程编码</param>
        /// <returns></returns>
        public DataView GetProjectData(string TableName, string where, DataTable HeaderTbl, string DanWeiGCNo)
        {
            // Builds one select per target table and joins them with union, so identical rows from
            // different tables collapse. For header FieldName "QDBH,Code" and tables "T1,T2", T1
            // contributes "QDBH as QDBH_Code" and T2 contributes "Code as QDBH_Code". A single
            // name equal to the column stays plain, and a missing entry becomes "'' as alias".
            // Rows are filtered by section, by unit when SysType is "2", by unit-project number
            // and by the optional where.
            DB db = new DB(Common.GetConnStr(Instance.CurrentProjectFilePath, ""), DB.ProviderType.Access2007);
            ArrayList lstArrayList = new ArrayList();
            string sql = "";
            string[] tblarry = TableName.Split(',');
            for (int i = 0; i < tblarry.Length; i++)
            {
                string ATableName = "";
                if (tblarry[i].Split(':').Length > 1)
                {
                    ATableName = tblarry[i].Split(':')[1];
                }
                else
                    ATableName = tblarry[i];
                if (!string.IsNullOrEmpty(sql))
                    sql += " union ";
                string Field = "";
                foreach (DataRow dr in HeaderTbl.Rows)
                {
                    string colname = dr["FieldName"].ToString();
                    if (dr["Fieldtype"].ToString() == "1")
                    {

                        if (!string.IsNullOrEmpty(colname) && !lstArrayList.Contains(colname))
                            lstArrayList.Add(colname);
                    }
                    string strTabname = dr["FieldName"].ToString();
                    if (string.IsNullOrEmpty(colname))
                        continue;
                    string[] strTabArray = strTabname.Split(',');

                    if (i >= strTabArray.Length || string.IsNullOrEmpty(strTabArray[i]))
                        Field += "'' as " + colname.Replace(",", "_") + ",";
                    else
                    {
                        if (colname.Equals(strTabArray[i]))//可以替换
                            Field += colname + ",";
                        else
                            Field += strTabArray[i] + " as " + colname.Replace(",", "_") + ",";
                    }
                }
                Field = Field.TrimEnd(',');
                sql += "select " + Field + " from  " + ATableName
                    + " where BiaoDuanGuid='" + BiaoDuanGuid + "'";
                if (SysType == "2")
                    sql += " and DanWeiGuid='" + DanWeiGuid + "'";
                sql += " and DanWeiGCNo='" + DanWeiGCNo + "'";
                if (!string.IsNullOrEmpty(where))
                    sql += " and " + where;
                // An order by Row_ID is added only when a single table is queried; a union query
                // gets no order by.
                if (i == tblarry.Length - 1 && !sql.Contains("union"))
                {
                    sql += " Order by  Row_ID ";
                }


            }
            DataView dv = db.ExecuteDataView(sql);
            // Numeric columns (Fieldtype "1") are normalised after reading: unparsable text or
            // zero becomes 0, and anything else becomes the double's default string.
            foreach (DataRowView drv in dv)
            {
                foreach (string str in lstArrayList)
                {
                    string strcol = str.Replace(",", "_");
                    double value = 0.0;
                    if (!double.TryParse(drv[strcol].ToString(), out value))//只是转换错误
                        value = 0;
                    if (value == 0.0)
                        drv[strcol] = 0;
                    else
                        drv[strcol] = value.ToString();
                }
            }
            db.CloseConn();
            return dv;
        }
        /// <summary>
        /// 获取清单数据
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="where"></param>
        /// <param name="HeaderTbl">表头</param>
        /// <param name="DanWeiGCNo">单位工程编码</param>
        /// <returns></returns>
        public DataView GetProjectData(string TableName, string where, DataTable HeaderTbl, string DanWeiGCNo, string ZTBType)
        {
            // Same query as the overload above, except that the DanWeiGuid filter depends on
            // ZTBType being "TB" rather than on SysType.
            DB db = new DB(Common.GetConnStr(Instance.CurrentProjectFilePath, ""), DB.ProviderType.Access2007);
            ArrayList lstArrayList = new ArrayList();
            string sql = "";
            string[] tblarry = TableName.Split(',');
            for (int i = 0; i < tblarry.Length; i++)
            {
                string ATableName = "";
                if (tblarry[i].Split(':').Length > 1)
                {
                    ATableName = tblarry[i].Split(':')[1];
                }
                else
                    ATableName = tblarry[i];
                if (!string.IsNullOrEmpty(sql))
                    sql += " union ";
                string Field = "";
                foreach (DataRow dr in HeaderTbl.Rows)
                {
                    string colname = dr["FieldName"].ToString();
                    if (dr["Fieldtype"].ToString() == "1")
                    {

                        if (!string.IsNullOrEmpty(colname) && !lstArrayList.Contains(colname))
                            lstArrayList.Add(colname);
                    }
                    string strTabname = dr["FieldName"].ToString();
                    if (string.IsNullOrEmpty(colname))
                        continue;
                    string[] strTabArray = strTabname.Split(',');

                    if (i >= strTabArray.Length || string.IsNullOrEmpty(strTabArray[i]))
                        Field += "'' as " + colname.Replace(",", "_") + ",";
                    else
                    {
                        if (colname.Equals(strTabArray[i]))//可以替换
                            Field += colname + ",";
                        else
                            Field += strTabArray[i] + " as " + colname.Replace(",", "_") + ",";
                    }
                }
                Field = Field.TrimEnd(',');
                sql += "select " + Field + " from  " + ATableName
                    + " where BiaoDuanGuid='" + BiaoDuanGuid + "'";
                if (ZTBType == "TB")
                    sql += " and DanWeiGuid='" + DanWeiGuid + "'";
                sql += " and DanWeiGCNo='" + DanWeiGCNo + "'";
                if (!string.IsNullOrEmpty(where))
                    sql += " and " + where;
                if (i == tblarry.Length - 1 && !sql.Contains("union"))
                {
                    sql += " Order by  Row_ID ";
                }


            }
            DataView dv = db.ExecuteDataView(sql);
            foreach (DataRowView drv in dv)
            {
                foreach (string str in lstArrayList)
                {
                    string strcol = str.Replace(",", "_");
                    double value = 0.0;
                    if (!double.TryParse(drv[strcol].ToString(), out value))//只是转换错误
                        value = 0;
                    // Numbers are rounded to three decimals and trailing zeros dropped: 12.5 gives
                    // "12.500" and then "12.5", 3 gives "3", and 0.0004 gives "0".
                    if (value == 0.0)
                        drv[strcol] = 0;
                    else
                        drv[strcol] = value.ToString("f3").TrimEnd('0').TrimEnd('.');
                }
            }
            db.CloseConn();
            return dv;
        }
        /// <summary>
        /// PDF数据
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="TableGuid"></param>
        /// <param name="DanWeiGCNo"></param>
        /// <returns></returns>
        public string GetPDFData(string TableName, string TableGuid, string DanWeiGCNo)
        {
            // Reads the stored PDF for a table GUID and unit number and writes it to a new
            // GUID-named file under tmp in the current directory, returning that path. Returns ""
            // when no row is found or the bytes are empty.
            DB db = new DB(Common.GetConnStr(Instance.CurrentProjectFilePath, ""), DB.ProviderType.Access2007);

            string sql = "select BinFile,PdfPath from " + TableName + " where TableGuid='" + TableGuid + "' and DanWeiGCNO='" + DanWeiGCNo + "'";
            DbCommand cmd = db.CreateCommand(sql);
            cmd.ExecuteNonQuery();
            db.CloseConn();
            DataView dv = db.ExecuteDataView(sql);
            if (dv.Count == 0)
                return "";
            byte[] bts = dv[0]["BinFile"] as byte[];
            if (bts == null || bts.Length == 0)
                return "";



            string strXMLPath = System.Environment.CurrentDirectory + "/tmp/";

            if (!Directory.Exists(strXMLPath))
                Directory.CreateDirectory(strXMLPath);
            string xmlName1 = strXMLPath + Guid.NewGuid() + ".pdf";
            try
            {
                if (System.IO.File.Exists(xmlName1))
                    System.IO.File.Delete(xmlName1);
            }
            catch
            {
                return xmlName1;
            }
            System.IO.File.WriteAllBytes(xmlName1, bts);
            return xmlName1;
        }
        /// <summary>
        /// 清除数据
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="DanWeiGCNo"></param>
        public void ClearData(string TableName, string DanWeiGCNo, string where)
        {

            // Entries may be "flag:table", and the part after the colon is used, so "3:T_A,T_B"
            // clears T_A and T_B. Rows are removed by unit-project number plus the optional where,
            // across all sections.
            DB db = new DB(Common.GetConnStr(CurrentProjectFilePath, ""), DB.ProviderType.Access2007);
            foreach (string tbl in TableName.Split(','))
            {
                string PTableName = "";
                if (tbl.Split(':').Length > 1)
                {
                    PTableName = tbl.Split(':')[1];
                }
                else
                    PTableName = tbl;


                if (string.IsNullOrEmpty(PTableName))
                    continue;
                string sql = "DELETE FROM  " + PTableName + " Where DanWeiGCNo = @DanWeiGCNo";
                if (!string.IsNullOrEmpty(where))
                    sql += " and " + where;
                DbCommand cmd = db.CreateCommand(sql);
                cmd.Parameters.AddWithValue("@DanWeiGCNo", DanWeiGCNo ?? "");
                cmd.ExecuteNonQuery();
                cmd.Dispose();
            }
            db.CloseConn();
        }
        /// <summary>
        /// 清除数据
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="DanWeiGCName"></param>
        public void ClearDataxm(string TableName, string DanWeiGCName, string where)
        {

            // Same as ClearData, but matching on DanWeiGCName.
            DB db = new DB(Common.GetConnStr(CurrentProjectFilePath, ""), DB.ProviderType.Access2007);
            foreach (string tbl in TableName.Split(','))
            {
                string PTableName = "";
                if (tbl.Split(':').Length > 1)
                {
                    PTableName = tbl.Split(':')[1];
                }
                else
                    PTableName = tbl;


                if (string.IsNullOrEmpty(PTableName))
                    continue;
                string sql = "DELETE FROM  " + PTableName + " Where DanWeiGCName = @DanWeiGCName";
                if (!string.IsNullOrEmpty(where))
                    sql += " and " + where;
                DbCommand cmd = db.CreateCommand(sql);
                cmd.Parameters.AddWithValue("@DanWeiGCName", DanWeiGCName ?? "");
                cmd.ExecuteNonQuery();
                cmd.Dispose();
            }
            db.CloseConn();
        }
        /// <summary>
        /// 是否支持单项工程
        /// </summary>
        public bool SupportDXGC()
        {
            // Each of these three helpers loads the writer DLL, creates QDPDFWriterDlg.QingDanInfo
            // and casts it to QingDanInfo. A missing type, or one that is not a QingDanInfo, makes
            // the call fail.
            Assembly writerDll = Assembly.LoadFile(QDPDFWriterDllPath);
            Type type = writerDll.GetType("QDPDFWriterDlg.QingDanInfo");
            QingDanInfo qdInfo = Activator.CreateInstance(type) as QingDanInfo;
            return qdInfo.SupportDXGC(ProjectType);
        }
        /// <summary>
        /// 获取当前地区编码
        /// </summary>
        public string GetCurrentAreaCode()
        {
            // Asks the writer DLL's QingDanInfo for the area code it was built for.
            Assembly writerDll = Assembly.LoadFile(QDPDFWriterDllPath);
            Type type = writerDll.GetType("QDPDFWriterDlg.QingDanInfo");
            QingDanInfo qdInfo = Activator.CreateInstance(type) as QingDanInfo;
            return qdInfo.GetCurrentAreaCode();
        }
        /// <summary>
        /// 获取清单的项目类型
        /// </summary>
        public string GetQDProjectType(byte[] bts)
        {
            // Hands the raw list-file bytes to QingDanInfo, which reads the project type from
            // them.
            Assembly writerDll = Assembly.LoadFile(QDPDFWriterDllPath);
            Type type = writerDll.GetType("QDPDFWriterDlg.QingDanInfo");
            QingDanInfo qdInfo = Activator.CreateInstance(type) as QingDanInfo;
            return qdInfo.GetQDProjectType(bts);
        }
        /// <summary>
        /// 导出清单数据
        /// </summary>
        public byte[] ExortEco()
        {
            // Exports through the writer DLL, using an ACE OLE DB connection string to the
            // singleton's project file. SysType "1" uses ZBExport with the section GUID only. Any
            // other value uses TBExport, sets its IsTB property (when present) to QDType == 1, and
            // also passes the unit GUID.
            string connString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + Instance.CurrentProjectFilePath + ";Persist Security Info=True";
            Assembly writerDll = Assembly.LoadFile(QDPDFWriterDllPath);
            if (SysType == "1")
            {
                Type type = writerDll.GetType("QDPDFWriterDlg.QDExport.ZBExport");
                ZBExportBase zbExport = Activator.CreateInstance(type) as ZBExportBase;
                return zbExport.ExortEco(connString, Instance.BiaoDuanGuid, ProjectType, "1");
            }
            else
            {
                Type type = writerDll.GetType("QDPDFWriterDlg.QDExport.TBExport");
                TBExportBase tbExport = Activator.CreateInstance(type) as TBExportBase;
                PropertyInfo pIsTB = type.GetProperty("IsTB");
                if (pIsTB != null)
                    pIsTB.SetValue(tbExport, Instance.QDType == 1, null);
                return tbExport.ExortEco(connString, Instance.BiaoDuanGuid, Instance.DanWeiGuid, ProjectType, "1");
            }
        }
        /// <summary>
        /// 导入ZBQD.XML
        /// </summary>
        /// <param name="ZBQDXML"></param>
        /// <param name="ConnStr"></param>
        public virtual void importEco(string ZBQDXML, string ConnStr)
        {
            // Runs the writer DLL's importer by reflection on one open connection. DQInfo is set
            // to "", DelInfo clears the section's data, and then ImportEco reads the XML file's
            // bytes with the singleton's project and section types. Both methods are looked up by
            // exact parameter types, so a signature change in the DLL makes GetMethod return null.
            Database db = DatabaseFactory.CreateDatabase(ConnStr, "System.Data.OleDb");

            DbConnection conn = db.CreateConnection();
            conn.Open();


            Assembly writerDll = Assembly.LoadFile(QDPDFWriterDllPath);
            Type importType = writerDll.GetType("QingDanImport.ZBImport");

            object importer = Activator.CreateInstance(importType);
            PropertyInfo pDQInfo = importType.GetProperty("DQInfo");
            pDQInfo.SetValue(importer, "", null);
            //清空项目信息
            MethodInfo delInfo = importType.GetMethod("DelInfo", new Type[] { typeof(string), typeof(Database), typeof(DbConnection) });
            delInfo.Invoke(importer, new object[] { BiaoDuanGuid, db, conn });
            MethodInfo import = importType.GetMethod("ImportEco", new Type[] { typeof(string), typeof(byte[]), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
            import.Invoke(importer, new object[] { BiaoDuanGuid, File.ReadAllBytes(ZBQDXML), db, conn, Instance.ProjectType, Instance.BiaoDuanType });
            conn.Close();
        }
        #endregion


        #region"更新数据标志 地区信息，滨海行政区划导

        /// <summary>
        /// Stores the value in B1 of every section row.
        /// </summary>
        public void UpdateDQInfo(string DQInfo)
        {
            DB db = new DB(Common.GetConnStr(CurrentProjectFilePath, ""), DB.ProviderType.Access2007);
            string sql = "update PingBiao_BiaoDuan set B1=@B1";
            DbCommand cmd = db.CreateCommand(sql);
            cmd.Parameters.AddWithValue("@B1", DQInfo ?? "");
            cmd.ExecuteNonQuery();
            cmd.Dispose();
            db.CloseConn();
        }


        /// <summary>
        /// Stores the value in B2 of every section row; null is sent as "".
        /// </summary>
        public void Updateversion(string DQInfo)
        {
            DB db = new DB(Common.GetConnStr(CurrentProjectFilePath, ""), DB.ProviderType.Access2007);
            string sql = "update PingBiao_BiaoDuan set B2=@B2";
            DbCommand cmd = db.CreateCommand(sql);
            cmd.Parameters.AddWithValue("@B2", DQInfo ?? "");
            cmd.ExecuteNonQuery();
            cmd.Dispose();
            db.CloseConn();
        }
        /// <summary>
        /// Returns the B1 value of PingBiao_BiaoDuan, the column UpdateDQInfo writes, as one
        /// string.
        /// </summary>
        public string selectversion()
        {
            string result = "";
            DB db = new DB(Common.GetConnStr(CurrentProjectFilePath, ""), DB.ProviderType.Access2007);
            string sql = "select B1  from  PingBiao_BiaoDuan";
            result = db.ExecuteToString(sql);
            db.CloseConn();
            return result;
        }
        public virtual void ConvertToPDF(string SaveQDPath, string outPDFPath)
        {
            // Converts the list Excel at SaveQDPath into a PDF at outPDFPath through
            // QDPDFWriterDlg.QDPDFCreate. A tmp folder under the program folder is created first,
            // and ExcelQD and GenZHQDFX are switched on when the type has them. The mode passed is
            // "TB" for SysType "2" with QDType 1, "BD" for SysType "2" otherwise, and "ZB" for
            // every other SysType.
            Assembly writerDll = Assembly.LoadFile(QDPDFWriterDllPath);
            Type type = writerDll.GetType("QDPDFWriterDlg.QDPDFCreate");
            string tmpPdfPath = Application.StartupPath + "\\tmp";
            if (!System.IO.Directory.Exists(tmpPdfPath))
                System.IO.Directory.CreateDirectory(tmpPdfPath);
           
            object pdfCreate = Activator.CreateInstance(type);
            PropertyInfo pExcelQD = type.GetProperty("ExcelQD");
            if (pExcelQD != null)
                pExcelQD.SetValue(pdfCreate, true, null);
            PropertyInfo pGenZHQDFX = type.GetProperty("GenZHQDFX");
            if (pGenZHQDFX != null)
                pGenZHQDFX.SetValue(pdfCreate, true, null);

            // The method is looked up by eight string parameters. The calls below pass, in order:
            // the mode, the list path, two empty strings, the output path, the project type, the
            // section type and one more empty string.
            MethodInfo convertQDPDF = type.GetMethod("ConvertQDPDF", new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string),typeof(string),typeof(string),typeof(string) });
  
            if (SysType == "2")
            {
                if (Instance.QDType == 1)
                {
                    convertQDPDF.Invoke(pdfCreate, new object[] { "TB", SaveQDPath, "", "", outPDFPath, Instance.ProjectType, Instance.BiaoDuanType,"" });
                }
                else
                {
                    convertQDPDF.Invoke(pdfCreate, new object[] { "BD", SaveQDPath, "", "", outPDFPath, Instance.ProjectType, Instance.BiaoDuanType ,""});
                }
            }
            else
            {
                convertQDPDF.Invoke(pdfCreate, new object[] { "ZB", SaveQDPath, "", "", outPDFPath, Instance.ProjectType, Instance.BiaoDuanType,"" });
            }
           

        }


        /// <summary>
        /// Same delete-then-import sequence as importEco, but the list arrives as bytes and the
        /// connection string is built from CurrentProjectFilePath.
        /// </summary>
        public void ImportZBQD(byte[] ZBQDbts)
        {
            string connString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + CurrentProjectFilePath + ";Persist Security Info=True";
            Database db = DatabaseFactory.CreateDatabase(connString, "System.Data.OleDb");
            DbConnection conn = db.CreateConnection();
            conn.Open();
            Assembly writerDll = Assembly.LoadFile(QDPDFWriterDllPath);
            Type importType = writerDll.GetType("QingDanImport.ZBImport");
            object importer = Activator.CreateInstance(importType);
            PropertyInfo pDQInfo = importType.GetProperty("DQInfo");
            pDQInfo.SetValue(importer, "", null);

            //清空项目信息
            MethodInfo delInfo = importType.GetMethod("DelInfo", new Type[] { typeof(string), typeof(Database), typeof(DbConnection) });
            delInfo.Invoke(importer, new object[] { BiaoDuanGuid, db, conn });
            MethodInfo import = importType.GetMethod("ImportEco", new Type[] { typeof(string), typeof(byte[]), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
            import.Invoke(importer, new object[] { BiaoDuanGuid, ZBQDbts, db, conn, Instance.ProjectType, Instance.BiaoDuanType });
            conn.Close();
        }

        #endregion



        /// <summary>
        /// Replaces an attachment. Rows with this GUID and name and a null ContentType are deleted,
        /// then a row is inserted with the file's bytes and its full path in CliengTag. Rows that
        /// have a ContentType are not touched by the delete.
        /// </summary>
        public virtual void SaveBinFile(string TableGuid, string FilePath, string Name)
        {
            DB db = new DB(Common.GetConnStr(Instance.CurrentProjectFilePath, ""), DB.ProviderType.Access2007);
            DbCommand delCmd = db.CreateCommand("delete from Frame_AttachStorage where AttachGuid=@AttachGuid and AttachFileName=@AttachFileName and ContentType IS Null");
            delCmd.Parameters.AddWithValue("@AttachGuid", TableGuid ?? "");
            delCmd.Parameters.AddWithValue("@AttachFileName", Name ?? "");
            delCmd.ExecuteNonQuery();
            delCmd.Dispose();
            string sql = "insert into Frame_AttachStorage(AttachGuid,AttachFileName,Content,CliengTag)values(@AttachGuid,@AttachFileName,@Content,@CliengTag)";
            string FileName = FilePath.Substring(FilePath.LastIndexOfAny(new char[] { '\\', '/' }));
            FileName = FileName.Substring(0, FileName.LastIndexOf("."));
            DbCommand cmd = db.CreateCommand(sql);
            cmd.Parameters.AddWithValue("AttachGuid", TableGuid);
            cmd.Parameters.AddWithValue("AttachFileName", Name);
            cmd.Parameters.AddWithValue("Content", File.ReadAllBytes(FilePath));
            cmd.Parameters.AddWithValue("CliengTag", FilePath);
            cmd.ExecuteNonQuery();
            db.CloseConn();
        }
        /// <summary>
        /// Deletes every attachment row with this GUID whose ContentType is null.
        /// </summary>
        public void DelBinFile(string TableGuid)
        {
            DB db = new DB(Common.GetConnStr(Instance.CurrentProjectFilePath, ""), DB.ProviderType.Access2007);
            DbCommand cmd = db.CreateCommand("delete from Frame_AttachStorage where AttachGuid=@AttachGuid and ContentType IS Null");
            cmd.Parameters.AddWithValue("@AttachGuid", TableGuid ?? "");
            cmd.ExecuteNonQuery();
            cmd.Dispose();
            db.CloseConn();
        }        
        private void InitFromDB()
        {
            if (File.Exists(BasicDBPath) == false)
                return;
            DB db1 = new DB(Common.GetConnStr(BasicDBPath, PassWord), DB.ProviderType.Access2007);
            string sql = "select ConfigName,ConfigValue from Frame_Config";
            DataView dv = db1.ExecuteDataView(sql);
            db1.CloseConn();
            foreach (DataRowView drv in dv)
            {
                string cfgname = drv["ConfigName"].ToString();
                string cfgvalue = drv["ConfigValue"].ToString();
                cfgvalue = new Trip3DES().DecryptString(cfgvalue, cfgname);
                if (cfgname == "PDF打开方式")
                {
                    PDFType = cfgvalue;
                }
                else if (cfgname == "PDF显示码")
                {
                    FoxitReaderKey = cfgvalue;
                }
            }
        }
        /// <summary>
        /// Validates the list XML only when DQInfo is set, and returns true when it is not. On
        /// failure it shows an error box with at most 300 characters of the result plus "..." (a
        /// 450-character report is cut to its first 300) and returns false.
        /// </summary>
        public bool XSDCheckQD(string XMLPath)
        {
            if (!string.IsNullOrEmpty(DQInfo))
            {
                string strCheckResult = CheckQDXML(XMLPath, DQInfo, ProjectType, BiaoDuanType, "");
                if (!string.IsNullOrEmpty(strCheckResult))
                {
                    if (strCheckResult.Length > 300)
                        strCheckResult = strCheckResult.Substring(0, 300) + "...";
                    MsgBox.ShowError("转换失败:清单XML文件存在问题:\r\n" + strCheckResult);
                    return false;
                }
            }
           
            return true;

        }
        /// <summary>
        /// The check code depends on the mode: "15" for SysType "1", otherwise "16" when QDType is
        /// 1 and "17" when it is not. Each returned line is passed through the writer DLL's
        /// GetXSDCheckDesc when that method exists, and the lines are joined with CRLF. A non-empty
        /// result is prefixed with the type text the check reports and a colon; no findings give
        /// "".
        /// </summary>
        private string CheckQDXML(string XmlFilePath, string clsDiQu, string clsProjectType, string clsBiaoDuanType,string strUseZBTempCode)
        {
            string strBtType = "";
            List<string> lstResult = null;
            if (SysType == "1")//招标
            {
                lstResult = new AlvorioXSDCheck.FileXSDCheck().CheckXSDFile(XmlFilePath, clsDiQu, clsProjectType, clsBiaoDuanType, "15",strUseZBTempCode, "", "", "", out strBtType);
            }
            else
            {
                if (Instance.QDType == 1)
                {
                    lstResult = new AlvorioXSDCheck.FileXSDCheck().CheckXSDFile(XmlFilePath, clsDiQu, clsProjectType, clsBiaoDuanType, "16", strUseZBTempCode, "", "", "", out strBtType);
                }
                else
                {
                    lstResult = new AlvorioXSDCheck.FileXSDCheck().CheckXSDFile(XmlFilePath, clsDiQu, clsProjectType, clsBiaoDuanType, "17", strUseZBTempCode, "", "", "", out strBtType);
                }
            }

            MethodInfo getCheckDesc = GetXSDCheckDescMethod();
            string strResult = "";
            foreach (string s in lstResult)
            {
                string strOutValue = s;
                if (getCheckDesc != null)
                {
                    // Invoked with a null target, so GetXSDCheckDesc must be static. It receives
                    // "TB" and the raw line.
                    strOutValue = getCheckDesc.Invoke(null, new object[] { "TB", strOutValue }).ToString();
                }
                strResult += strOutValue + "\r\n";
            }
            if (strResult != "")
            {
                strResult = strBtType + ":\r\n" + strResult;
            }
            return strResult;
        }
        /// <summary>
        /// 获取清单检查结果文本
        /// </summary>
        private MethodInfo GetXSDCheckDescMethod()
        {
            // Returns GetXSDCheckDesc from QDPDFWriterDlg.QDCheck, or null when that type is
            // absent, in which case the caller keeps the raw messages.
            Assembly asm = Assembly.LoadFile(QDPDFWriterDllPath);
            if (asm == null)
                return null;
            Type checkType = asm.GetType("QDPDFWriterDlg.QDCheck");

            if (checkType == null)
                return null;
            return checkType.GetMethod("GetXSDCheckDesc");
        }
        /// <summary>
        /// Finds values of coloum that occur more than once; the grouping runs over the whole
        /// table, while where only filters the outer rows. Each distinct duplicate gets one message
        /// line, followed by a closing instruction, and the unit's rows are then cleared through
        /// Instance.ClearData with the same where. With no duplicates it returns "".
        /// </summary>
        public virtual string CheckBM(string tablename, string coloum, string BiaoDuanGuid,string DanWeiGuid, string DanWeiGCNo, string DanWeiGCName, string where)
        {
            string strResult = "";
            DB db = new DB(Common.GetConnStr(Instance.CurrentProjectFilePath, ""), DB.ProviderType.Access2007);
            string str = "select * from " + tablename + " where " + coloum + " in (select " + coloum + " from " + tablename + " group by " + coloum + " having count(" + coloum + ") > 1) ";
            if (where.Length > 0)
            {
                str += " and " + where;
            }
            DataView dv = db.ExecuteDataView_Access(str);
            db.CloseConn();
            DataTable dt = dv.ToTable(true, coloum);
            if (dv.Count > 0)
            {
                foreach (DataRowView drv in dt.DefaultView)
                    strResult += "“" + drv[coloum] + "”存在重复项\n";
                strResult += "请将以上重复项进行删除再进行上传！";
                Instance.ClearData(tablename, DanWeiGCNo, where);
             }

            return strResult;
        }

        /// <summary>
        /// Zips the listed files into Zipedfiledname and returns "" on success or an error message.
        /// The target must start with a drive letter such as "C:\" or a "\\server" share; otherwise
        /// that name is deleted and a message returned. Entry names are the file paths with the
        /// first routePath.Length characters cut off: routePath "C:\data\" and file
        /// "C:\data\a\b.txt" give "a\b.txt". On an exception the partial archive is deleted and the
        /// exception passed on.
        /// </summary>
        public static string MakeZipFile(string routePath, ArrayList filenameToZip, string Zipedfiledname, int CompressionLevel, string password, string comment)
        {
            try
            {
                //路径检查
                Regex r = new Regex(@"^(([a-zA-Z]:)|(\\{2}\w+)\$?)(\\(\w[\w   ]*.*))");
                if (r.Match(Zipedfiledname).Success == false)
                {
                    File.Delete(Zipedfiledname);
                    return "压缩文件的路径有误!";
                }
                //定义一新的压缩流
                ZipOutputStream s = new ZipOutputStream(File.Open(Zipedfiledname, FileMode.Create));
                //设置密码
                if (password != null && password.Length > 0)
                {
                    s.Password = password;
                }
                //设置注释
                if (comment != null && comment.Length > 0)
                {
                    s.SetComment(comment);
                }
                // CompressionLevel uses SharpZipLib's 0 to 9 scale, where 0 only stores and 9
                // compresses most.
                s.SetLevel(CompressionLevel);
                //循环每个文件
                foreach (string filePath in filenameToZip)
                {

                    string fileTozip = filePath;
                    Application.DoEvents();
                    FileStream fs = File.OpenRead(fileTozip);
                    // Each entry gets the current time as its date and the source file's length as
                    // its size before any data is written.
                    ZipEntry entry = new ZipEntry(fileTozip.Substring(routePath.Length));
                    //文件变更日期
                    entry.DateTime = DateTime.Now;
                    entry.Size = fs.Length;

                    s.PutNextEntry(entry);
                    if (r.Match(Zipedfiledname).Success == false)
                    {
                        File.Delete(Zipedfiledname);
                        return "压缩文件目标路径不存在!";
                    }

                    byte[] buffer = new byte[2048];
                    int sizeRead = 0;
                    try
                    {
                        do
                        {
                            sizeRead = fs.Read(buffer, 0, buffer.Length);
                            s.Write(buffer, 0, sizeRead);
                        }
                        while (sizeRead > 0);
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                    fs.Flush();
                    fs.Close();
                }
                s.Finish();
                s.Close();
            }
            catch (Exception ex)
            {
                File.Delete(Zipedfiledname);
                throw ex;
            }
            return "";
        }
        private static void CreateZipFile(string filesPath, string zipFilePath)
        {
            if (!Directory.Exists(filesPath))
            {
                Console.WriteLine("Cannot find directory '{0}'", filesPath);
                return;
            }

            try
            {
                List<string> files = new List<string>();
                string[] filess = Directory.GetFiles(filesPath);
                foreach (string file in filess)
                {
                    files.Add(file);
                }
                string[] dirs = Directory.GetDirectories(filesPath);
                foreach (string dir in dirs)
                {
                    string[] Filess = Directory.GetFiles(dir);
                    foreach (string file in Filess)
                    {
                        files.Add(file);
                    }
                }
                //files里包含了所有文件，根目录中的和子文件夹中的
                string folderName = filesPath + "\\";



                using (ZipOutputStream s = new ZipOutputStream(File.Create(zipFilePath)))
                {
                    s.SetLevel(9); //压缩质量和压缩速度的平衡点
                    byte[] buffer = new byte[4096];
                    foreach (string file in files)
                    {
                        ZipEntry entry = new ZipEntry(file.Replace(folderName, string.Empty));//获取压缩文件名
                        entry.DateTime = System.DateTime.Now;
                        s.PutNextEntry(entry);

                        using (FileStream fs = System.IO.File.OpenRead(file))
                        {
                            int sourceBytes;
                            do
                            {
                                sourceBytes = fs.Read(buffer, 0, buffer.Length);
                                s.Write(buffer, 0, sourceBytes);
                            } while (sourceBytes > 0);
                        }
                    }
                    //将文件夹添加到压缩文件中接着将其解压缩的时候才能解压出文件夹
                    foreach (string dir in dirs)
                    {
                        ZipEntry entry = new ZipEntry(dir.Replace(folderName, string.Empty) + "/");//这个地方必须加点东西表示文件夹
                        s.PutNextEntry(entry);
                    }
                    s.Finish();
                    s.Close();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception during processing {0}", ex);
            }
        }

        /// <summary>
        /// Extracts every file, since a null filter allows all extensions.
        /// </summary>
        public static void UnZipFile(string zipFile, string unzipPath, string password = "")
        {
            UnZipFile(zipFile, unzipPath, null, password);
        }


        /// <summary>
        /// 获取施敏剂安标的文件路径
        /// </summary>
        public static string GetSMJFilePath(string FilePath, string PBZBXMl, string FileCatalog)
        {
            // Writes a new XML file with a utf-8 declaration and a root element. The root holds
            // copies of the NetFileBT nodes under /XiangMuInfo/BiaoShu/NetFile whose ZLMC contains
            // FileCatalog; FileCatalog "Tech" matches ZLMC "Tech part 1". Xh is removed from each
            // match before the deep copy. An existing file at FilePath is deleted first, and the
            // path is returned.
            if (File.Exists(FilePath))
            {
                File.Delete(FilePath);
            }
            XmlDocument doc0;
            XmlDocument doc;
            XmlDeclaration xmlDec;
            XmlElement root;
            doc0 = new XmlDocument();
            doc = new XmlDocument();
            xmlDec = doc.CreateXmlDeclaration("1.0", "utf-8", null);
            doc.AppendChild(xmlDec);
            root = doc.CreateElement("root");
            doc.AppendChild(root);
            doc0.Load(PBZBXMl);
            XmlNodeList oldMenu = doc0.SelectNodes("/XiangMuInfo/BiaoShu/NetFile/NetFileBT");
            for (int i = 0; i < oldMenu.Count; i++)
            {
                if (oldMenu[i].Attributes["ZLMC"].Value.ToString().Contains(FileCatalog))
                {
                  // The removal happens only on the source document loaded in memory; PBZBXMl on
                  // disk is not saved.
                  oldMenu[i].Attributes.Remove(oldMenu[i].Attributes["Xh"]);
                  XmlNode newChildMenu = doc.ImportNode(oldMenu[i], true);
                  //添加到根节点"root"下
                  root.AppendChild(newChildMenu);
                }
            }
            doc.Save(FilePath);
            return FilePath;
            
        }
        public static void UnZipFile(string zipFile, string unzipPath, string[] allowFiles, string password)
        {
            // Extracts into unzipPath, creating it and any entry folders. allowFiles lists
            // extensions without the dot, compared case-sensitively, so {"pdf"} keeps "a.pdf" but
            // skips "b.PDF"; null or empty allows all. Entries that resolve outside unzipPath,
            // such as "..\x.txt", are skipped. Any exception switches to UnRar, which extracts
            // next to the archive into a folder named like it without the extension, not into
            // unzipPath.
            if (!Directory.Exists(unzipPath))
            {
                Directory.CreateDirectory(unzipPath);
            }

            ArrayList lstArrayList;
            if (allowFiles == null)
            {
                lstArrayList = new ArrayList();
            }
            else
            {
                lstArrayList = new ArrayList(allowFiles);
            }

            try
            {
                //GB2312.64936
                Encoding encoding = Encoding.GetEncoding("gbk");
                // Entry names are decoded with the GBK code page so Chinese file names come out
                // right. ZipStrings.CodePage is a static setting, so it stays changed for later
                // zip work in the process.
                ZipStrings.CodePage = encoding.CodePage;

                // Full path with exactly one trailing separator, so a sibling folder such as
                // "outX" does not pass the prefix test for "out".
                string basePath = Path.GetFullPath(unzipPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;

                ZipInputStream s = new ZipInputStream(File.OpenRead(zipFile));
                if (!string.IsNullOrEmpty(password))
                    s.Password = password;//设置密码


                ZipEntry theEntry;
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    string entryPath = Path.GetFullPath(unzipPath + Path.DirectorySeparatorChar + theEntry.Name);
                    if (!entryPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                        continue;
                    string directoryName = Path.GetDirectoryName(entryPath);
                    string fileName = Path.GetFileName(theEntry.Name);
                    string extension = Path.GetExtension(theEntry.Name);
                    if (!Directory.Exists(directoryName))
                    {
                        Directory.CreateDirectory(directoryName);
                    }

                    // An entry with no file name is a folder entry and only creates the directory
                    // above.
                    if (fileName != String.Empty)
                    {
                        if (extension.Length > 0)
                            extension = extension.Substring(1);
                        if (lstArrayList != null && lstArrayList.Count > 0)
                        {
                            if (!lstArrayList.Contains(extension))
                                continue;
                        }
                        FileStream streamWriter = File.Create(entryPath);

                        int size = 2048;
                        byte[] data = new byte[2048];
                        while (true)
                        {
                            size = s.Read(data, 0, data.Length);
                            if (size > 0)
                            {
                                streamWriter.Write(data, 0, size);
                            }
                            else
                            {
                                break;
                            }
                        }

                        streamWriter.Close();
                    }
                }
                s.Close();
            }
            catch
            {
                // Example: "C:\in\pack.rar" gives the target "C:\in\pack".
                string extension = Path.GetExtension(zipFile);
                string zippath = Path.GetFullPath(zipFile).Replace(extension, "");
                UnRar(zippath, zipFile);
            }
        }
        /// <summary>
        /// Starts the executable in the program's Driver folder with a hidden window, passing "X"
        /// plus the quoted archive and target paths, and blocks until it exits. Exceptions raised
        /// while starting it are passed on to the caller.
        /// </summary>
        public static void UnRar(string patch, string rarName)
        {
            try
            {
                // 解压命令
                string uncmd = Application.StartupPath + "\\Driver\\WinRAR.exe";
                string unrarArguments = String.Format("X \"" + rarName + "\" \"" + patch + "\"");
                ProcessStartInfo startinfo = new ProcessStartInfo();
                startinfo.FileName = uncmd;
                startinfo.Arguments = unrarArguments;
                startinfo.WindowStyle = ProcessWindowStyle.Hidden;
                //创建进程
                Process myRarProcess = new Process();
                myRarProcess.StartInfo = startinfo;
                myRarProcess.Start();
                myRarProcess.WaitForExit();
                myRarProcess.Close();
            }

            catch (Exception ex)
            {
                throw ex;
            }
        }
    }

}
