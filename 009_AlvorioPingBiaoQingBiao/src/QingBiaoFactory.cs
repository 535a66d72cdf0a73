/*
 * Builds the bid-clearing check objects for one bid section and hands them out, picking each
 * object's class by ProjectType. The constructor works out where an optional QDPDFWriterDlg.dll
 * lives, stores the section GUID, database, connection, DQInfo and ProjectType, and creates and
 * initializes six configuration objects. Each check property asks GetOutDllType for a fully
 * qualified type name, first from the static QDassembly and then from the DLL. If it gets a type,
 * it instantiates it; if the lookup or the cast fails, it creates a built-in class instead. Every
 * object returned passes through InitQingBiaoBase, which gives it the shared configs, this factory
 * and DQInfo and then calls its Init. Most branches cache their object in a private field, but the
 * empty-module branches build a fresh QingBiaoBase on every read.
 */
using System;
using System.Linq;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using System.Reflection;
using Alvorio.PingBiao.QingBiao.Eco;

namespace Alvorio.PingBiao.QingBiao
{
    /// <summary>
    /// One instance serves one bid section and one ProjectType. All check objects it creates share
    /// its six config objects, its database and connection, and the DLL location fixed at
    /// construction.
    /// </summary>
    public class QingBiaoFactory
    {
        /// <summary>
        /// This constructor takes no fallback DLL path, so the external DLL is looked for only in
        /// the web bin folder or beside this assembly. conn must not be null, because its
        /// ConnectionString is read for every config. BiaoDuanGuid, db and conn are only stored
        /// here and reach each check later through InitQingBiaoBase.
        /// </summary>
        public QingBiaoFactory(string BiaoDuanGuid, Database db, DbConnection conn, string DQInfo, string ProjectType)
        {
            // ProjectType is set here and nowhere else in the shown code. Every cached check below
            // is therefore built for this one project type, and the shared cache fields never mix
            // objects from different branches.
            this.BiaoDuanGuid = BiaoDuanGuid;
            this.db = db;
            this.conn = conn;
            this.DQInfo = DQInfo;
            this.ProjectType = ProjectType;
            // Inside a web request the DLL is expected in the application's bin folder. MapPath
            // turns the virtual ~/bin into a physical folder, and the file name is appended with a
            // forward slash.
            if (System.Web.HttpContext.Current != null)
                this.dllPath = System.Web.HttpContext.Current.Server.MapPath("~/bin") + "/QDPDFWriterDlg.dll";
            else
            {
                // Assembly.Location gives the full file path of that assembly; its folder is kept.
                String currentPath = this.GetType().Assembly.Location;
                // Only the directory part is kept, so the DLL is looked for in the folder that
                // holds the assembly defining this object's runtime type.
                currentPath = System.IO.Path.GetDirectoryName(currentPath);
                // Path.Combine adds the directory separator. For example, a folder C:\app\bin
                // gives C:\app\bin\QDPDFWriterDlg.dll.
                this.dllPath = System.IO.Path.Combine(currentPath, "QDPDFWriterDlg.dll");
            }
            // An empty dllPath means no external DLL. GetOutDllType then skips Assembly.LoadFile
            // and returns null unless QDassembly has the type, so each property falls back to its
            // built-in class.
            if (!System.IO.File.Exists(this.dllPath))
                this.dllPath = "";

            // The flag is true when the lowercased connection string contains ace.oledb.12.0.
            // Lowercasing makes the match case-insensitive, so Provider=Microsoft.ACE.OLEDB.12.0
            // also matches. The same test is repeated for each of the six configs, and a null conn
            // throws here before any config exists.
            QingBiaoCfg = new QingBiaoConfig(conn.ConnectionString.ToLower().Contains("ace.oledb.12.0"), DQInfo);
            // Init runs right after construction, so the config is ready before any check object
            // receives it through InitQingBiaoBase.
            QingBiaoCfg.Init();

            // The JT config gets the same provider flag and DQInfo as the base config. All six
            // configs are built whatever ProjectType is.
            QingBiaoCfgJT = new QingBiaoConfigJT(conn.ConnectionString.ToLower().Contains("ace.oledb.12.0"), DQInfo);
            QingBiaoCfgJT.Init();

            // The SL config is built and initialized in the same two steps.
            QingBiaoCfgSL = new QingBiaoConfigSL(conn.ConnectionString.ToLower().Contains("ace.oledb.12.0"), DQInfo);
            QingBiaoCfgSL.Init();

            // The TL config follows the same pattern.
            QingBiaoCfgTL = new QingBiaoConfigTL(conn.ConnectionString.ToLower().Contains("ace.oledb.12.0"), DQInfo);
            QingBiaoCfgTL.Init();

            // The TD config follows the same pattern.
            QingBiaoCfgTD = new QingBiaoConfigTD(conn.ConnectionString.ToLower().Contains("ace.oledb.12.0"), DQInfo);
            QingBiaoCfgTD.Init();

            // The DL config is the last one. Once its Init returns, all six config properties are
            // set and ready to pass to checks.
            QingBiaoCfgDL = new QingBiaoConfigDL(conn.ConnectionString.ToLower().Contains("ace.oledb.12.0"), DQInfo);
            QingBiaoCfgDL.Init();

        }
        /// <summary>
        /// Same setup as the other constructor, with two differences. assmblyPath is a fallback
        /// full path to the DLL, tried only outside a web request when no DLL sits beside this
        /// assembly. The resolved dllPath is also passed as the first argument to every config.
        /// </summary>
        public QingBiaoFactory(string assmblyPath, string BiaoDuanGuid, Database db, DbConnection conn, string DQInfo,string ProjectType )
        {
            this.BiaoDuanGuid = BiaoDuanGuid;
            this.db = db;
            this.conn = conn;
            this.DQInfo = DQInfo;
            this.ProjectType = ProjectType;
            // In a web request assmblyPath is never consulted. Only the bin folder path is tried,
            // and it is cleared below if the file is missing.
            if (System.Web.HttpContext.Current != null)
                this.dllPath = System.Web.HttpContext.Current.Server.MapPath("~/bin") + "/QDPDFWriterDlg.dll";
            else
            {
                String currentPath = this.GetType().Assembly.Location;
                currentPath = System.IO.Path.GetDirectoryName(currentPath);
                this.dllPath = System.IO.Path.Combine(currentPath, "QDPDFWriterDlg.dll");
                // Outside the web, a missing DLL beside this assembly is replaced by the caller's
                // assmblyPath. For example, if the assembly folder lacks the DLL and assmblyPath
                // is D:\tools\QDPDFWriterDlg.dll, dllPath takes that value and is checked again on
                // the next step.
                if (!System.IO.File.Exists(this.dllPath))
                    this.dllPath = assmblyPath;
            }
            // The existence test runs again on the final candidate. A missing or null assmblyPath
            // leaves dllPath empty, because File.Exists returns false for both.
            if (!System.IO.File.Exists(this.dllPath))
                this.dllPath = "";

            // Each config receives dllPath first. It may be the empty string when no DLL file was
            // found.
            QingBiaoCfg = new QingBiaoConfig(dllPath, conn.ConnectionString.ToLower().Contains("ace.oledb.12.0"), DQInfo);
            QingBiaoCfg.Init();

            QingBiaoCfgJT = new QingBiaoConfigJT(dllPath, conn.ConnectionString.ToLower().Contains("ace.oledb.12.0"), DQInfo);
            QingBiaoCfgJT.Init();

            QingBiaoCfgSL = new QingBiaoConfigSL(dllPath, conn.ConnectionString.ToLower().Contains("ace.oledb.12.0"), DQInfo);
            QingBiaoCfgSL.Init();

            QingBiaoCfgTL = new QingBiaoConfigTL(dllPath, conn.ConnectionString.ToLower().Contains("ace.oledb.12.0"), DQInfo);
            QingBiaoCfgTL.Init();

            QingBiaoCfgTD = new QingBiaoConfigTD(dllPath, conn.ConnectionString.ToLower().Contains("ace.oledb.12.0"), DQInfo);
            QingBiaoCfgTD.Init();

            QingBiaoCfgDL = new QingBiaoConfigDL(dllPath, conn.ConnectionString.ToLower().Contains("ace.oledb.12.0"), DQInfo);
            QingBiaoCfgDL.Init();

        }
        /// <summary>
        /// InitQingBiaoBase assigns these six properties to each check only when that check is
        /// created. A value set through these public setters later reaches only checks created
        /// afterwards, not ones already cached.
        /// </summary>
        public QingBiaoConfig QingBiaoCfg { get; set; }
        public QingBiaoConfigJT QingBiaoCfgJT { get; set; }
        public QingBiaoConfigSL QingBiaoCfgSL { get; set; }
        public QingBiaoConfigTL QingBiaoCfgTL { get; set; }
        public QingBiaoConfigTD QingBiaoCfgTD { get; set; }
        public QingBiaoConfigDL QingBiaoCfgDL { get; set; }
        /// <summary>
        /// Turns a fully qualified type name into a Type from an external assembly, or returns
        /// null. Callers treat null as the signal to construct their built-in class.
        /// </summary>
        public System.Type GetOutDllType(string TypeName)
        {
            // QDassembly is public and static, so code outside this class can set it once for
            // every factory. When set, it is searched before dllPath.
            if (QDassembly != null)
            {
                // Assembly.GetType with just a name returns null rather than throwing when the
                // type is absent. That lets a miss here fall through to the dllPath search.
                Type objType = QDassembly.GetType(TypeName);
                if (objType != null)
                    return objType;
            }
            // dllPath is empty when the constructor found no DLL file.
            if (!string.IsNullOrEmpty(this.dllPath))
            {
                // LoadFile runs on each call that reaches this point, that is, each time a
                // property builds an uncached object and QDassembly is null or lacks the name. The
                // loaded assembly isn't stored in QDassembly. A file that exists but isn't a
                // loadable assembly makes this call throw.
                Assembly dllAssembly = Assembly.LoadFile(this.dllPath);
                // A null from this lookup is returned as it is, with no further fallback in this
                // method.
                Type objType = dllAssembly.GetType(TypeName);
                return objType;
            }
            // Reached when QDassembly didn't provide the type and no DLL path is set.
            return null;
        }
        /// <summary>
        /// 清标复核 清单呀合规性检查 完成
        /// </summary>
        public QingBiaoBase DB_PingBiao_Eval_QingDanAccordCheck
        {
            // All seven listed ProjectType values and the else branch cache into the same field;
            // only the namespace differs. Trace for "6": GetOutDllType is asked for
            // QDPDFWriterDlg.QingBiao.Eco_TL.DB_PingBiao_Eval_QingDanAccordCheck. If neither
            // QDassembly nor the DLL has it, new Eco_TL.DB_PingBiao_Eval_QingDanAccordCheck() is
            // created and initialized once. That object is returned on this read and every later
            // one.
            get
            {
                // The comparisons are ordinal string equality. Values such as " 1", "01" or null
                // match no branch and take the else branch, which here uses the same names as "1".
                if (ProjectType == "1")//工程
                {
                    #region 工程
                    // The object is created only while the field is null. Later reads go straight
                    // to the return, so InitQingBiaoBase runs once for this object.
                    if (iDB_PingBiao_Eval_QingDanAccordCheck == null)
                    {
                        // For "1" the external name has no sub-namespace, matching the built-in
                        // class in this factory's own namespace.
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.DB_PingBiao_Eval_QingDanAccordCheck");
                        // CreateInstance needs a public parameterless constructor. The as-cast
                        // gives null when the loaded type isn't a QingBiaoBase, and that null
                        // triggers the built-in fallback just below.
                        if (objType != null)
                            iDB_PingBiao_Eval_QingDanAccordCheck = Activator.CreateInstance(objType) as QingBiaoBase;
                        // The compiled-in class is used when no external type was found or the
                        // instance wasn't a QingBiaoBase.
                        if (iDB_PingBiao_Eval_QingDanAccordCheck == null)
                            iDB_PingBiao_Eval_QingDanAccordCheck = new DB_PingBiao_Eval_QingDanAccordCheck();
                        // Initialization happens before the object is returned, so callers always
                        // get an object whose configs, factory link, DQInfo and Init call are
                        // already in place.
                        InitQingBiaoBase(iDB_PingBiao_Eval_QingDanAccordCheck);
                    }
                    return iDB_PingBiao_Eval_QingDanAccordCheck;
                    #endregion
                }
                else if (ProjectType == "2")//交通
                {
                    #region 交通
                    // "2" uses Eco_JT both in the external lookup name and in the built-in
                    // fallback.
                    if (iDB_PingBiao_Eval_QingDanAccordCheck == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.Eco_JT.DB_PingBiao_Eval_QingDanAccordCheck");
                        if (objType != null)
                            iDB_PingBiao_Eval_QingDanAccordCheck = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_QingDanAccordCheck == null)
                            iDB_PingBiao_Eval_QingDanAccordCheck = new Eco_JT.DB_PingBiao_Eval_QingDanAccordCheck();
                        InitQingBiaoBase(iDB_PingBiao_Eval_QingDanAccordCheck);
                    }
                    return iDB_PingBiao_Eval_QingDanAccordCheck;
                    #endregion
                }
                else if (ProjectType == "3")//水利
                {
                    #region 水利
                    // "3" uses Eco_SL for both names.
                    if (iDB_PingBiao_Eval_QingDanAccordCheck == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.Eco_SL.DB_PingBiao_Eval_QingDanAccordCheck");
                        if (objType != null)
                            iDB_PingBiao_Eval_QingDanAccordCheck = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_QingDanAccordCheck == null)
                            iDB_PingBiao_Eval_QingDanAccordCheck = new Eco_SL.DB_PingBiao_Eval_QingDanAccordCheck();
                        InitQingBiaoBase(iDB_PingBiao_Eval_QingDanAccordCheck);
                    }
                    return iDB_PingBiao_Eval_QingDanAccordCheck;
                    #endregion
                }
                else if (ProjectType == "4")//房建
                {
                    #region 房建
                    // "4" uses Eco_H here. Among the properties that switch on ProjectType, this
                    // is the only one where "4" gets its own class instead of an empty module.
                    if (iDB_PingBiao_Eval_QingDanAccordCheck == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.Eco_H.DB_PingBiao_Eval_QingDanAccordCheck");
                        if (objType != null)
                            iDB_PingBiao_Eval_QingDanAccordCheck = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_QingDanAccordCheck == null)
                            iDB_PingBiao_Eval_QingDanAccordCheck = new Eco_H.DB_PingBiao_Eval_QingDanAccordCheck();
                        InitQingBiaoBase(iDB_PingBiao_Eval_QingDanAccordCheck);
                    }
                    return iDB_PingBiao_Eval_QingDanAccordCheck;
                    #endregion
                }
                else if (ProjectType == "5")//土地
                {
                    #region 土地
                    // "5" uses DorvaTo for both names, the same pattern as the other sub-namespace
                    // branches.
                    if (iDB_PingBiao_Eval_QingDanAccordCheck == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.DorvaTo.DB_PingBiao_Eval_QingDanAccordCheck");
                        if (objType != null)
                            iDB_PingBiao_Eval_QingDanAccordCheck = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_QingDanAccordCheck == null)
                            iDB_PingBiao_Eval_QingDanAccordCheck = new DorvaTo.DB_PingBiao_Eval_QingDanAccordCheck();
                        InitQingBiaoBase(iDB_PingBiao_Eval_QingDanAccordCheck);
                    }
                    return iDB_PingBiao_Eval_QingDanAccordCheck;
                    #endregion
                }
                else if (ProjectType == "6")//铁路
                {
                    #region 铁路
                    // "6" uses Eco_TL for both names.
                    if (iDB_PingBiao_Eval_QingDanAccordCheck == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.Eco_TL.DB_PingBiao_Eval_QingDanAccordCheck");
                        if (objType != null)
                            iDB_PingBiao_Eval_QingDanAccordCheck = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_QingDanAccordCheck == null)
                            iDB_PingBiao_Eval_QingDanAccordCheck = new Eco_TL.DB_PingBiao_Eval_QingDanAccordCheck();
                        InitQingBiaoBase(iDB_PingBiao_Eval_QingDanAccordCheck);
                    }
                    return iDB_PingBiao_Eval_QingDanAccordCheck;
                    #endregion
                }
                else if (ProjectType == "7")//电力
                {

                    #region 电力
                    // "7" uses BriteRo for both names.
                    if (iDB_PingBiao_Eval_QingDanAccordCheck == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.BriteRo.DB_PingBiao_Eval_QingDanAccordCheck");
                        if (objType != null)
                            iDB_PingBiao_Eval_QingDanAccordCheck = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_QingDanAccordCheck == null)
                            iDB_PingBiao_Eval_QingDanAccordCheck = new BriteRo.DB_PingBiao_Eval_QingDanAccordCheck();
                        InitQingBiaoBase(iDB_PingBiao_Eval_QingDanAccordCheck);
                    }
                    return iDB_PingBiao_Eval_QingDanAccordCheck;
                    #endregion

                }
                else
                {
                    #region 其它
                    // The fallback branch repeats the "1" lookup and built-in class exactly. It
                    // still caches into the shared field.
                    if (iDB_PingBiao_Eval_QingDanAccordCheck == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.DB_PingBiao_Eval_QingDanAccordCheck");
                        if (objType != null)
                            iDB_PingBiao_Eval_QingDanAccordCheck = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_QingDanAccordCheck == null)
                            iDB_PingBiao_Eval_QingDanAccordCheck = new DB_PingBiao_Eval_QingDanAccordCheck();
                        InitQingBiaoBase(iDB_PingBiao_Eval_QingDanAccordCheck);
                    }
                    return iDB_PingBiao_Eval_QingDanAccordCheck;
                    #endregion
                }
            }
        }
        /// <summary>
        /// 清标复核 合价检查
        /// </summary>
        public QingBiaoBase DB_PingBiao_Eval_OKCsxm1Mx
        {
            // Real implementations exist for "1", "5", "6", "7" and the else branch; "2", "3" and
            // "4" return empty modules. Trace for "7" with QDassembly null and the DLL present:
            // the DLL is loaded and searched for
            // QDPDFWriterDlg.QingBiao.BriteRo.DB_PingBiao_Eval_OKCsxm1Mx. If that type is there
            // and derives from QingBiaoBase, it is instantiated and cached. Otherwise new
            // BriteRo.DB_PingBiao_Eval_OKCsxm1Mx() is cached.
            get
            {
                if (ProjectType == "1")//工程
                {
                    #region 工程
                    // This cache field is shared with the "5", "6", "7" and else branches. Because
                    // ProjectType doesn't change, it only ever holds this branch's object.
                    if (iDB_PingBiao_Eval_OKCsxm1Mx == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.DB_PingBiao_Eval_OKCsxm1Mx");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKCsxm1Mx = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKCsxm1Mx == null)
                            iDB_PingBiao_Eval_OKCsxm1Mx = new DB_PingBiao_Eval_OKCsxm1Mx();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKCsxm1Mx);
                    }
                    return iDB_PingBiao_Eval_OKCsxm1Mx;
                    #endregion
                }
                else if (ProjectType == "2")//交通
                {
                    // A plain QingBiaoBase is built and initialized on every read and never
                    // stored. Two reads return two different objects, each running Init again with
                    // the same section GUID, database and connection, and the cache field stays
                    // null.
                    QingBiaoBase qb = new QingBiaoBase();
                    InitQingBiaoBase(qb);//空模块
                    return qb;
                }
                else if (ProjectType == "3")//水利
                {
                    // Same uncached empty module as "2": a new object and a new Init on each read.
                    QingBiaoBase qb = new QingBiaoBase();
                    InitQingBiaoBase(qb);//空模块
                    return qb;
                }
                else if (ProjectType == "4")//房建
                {
                    // "4" also returns an uncached empty module for this check.
                    QingBiaoBase qb = new QingBiaoBase();
                    InitQingBiaoBase(qb);//空模块
                    return qb;
                }
                else if (ProjectType == "5")//土地
                {
                    #region 土地
                    // "5" resolves the DorvaTo class, external first and built-in second, and
                    // caches it.
                    if (iDB_PingBiao_Eval_OKCsxm1Mx == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.DorvaTo.DB_PingBiao_Eval_OKCsxm1Mx");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKCsxm1Mx = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKCsxm1Mx == null)
                            iDB_PingBiao_Eval_OKCsxm1Mx = new DorvaTo.DB_PingBiao_Eval_OKCsxm1Mx();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKCsxm1Mx);
                    }
                    return iDB_PingBiao_Eval_OKCsxm1Mx;
                    #endregion
                }
                else if (ProjectType == "6")//铁路
                {
                    #region 铁路
                    // "6" resolves the Eco_TL class and caches it.
                    if (iDB_PingBiao_Eval_OKCsxm1Mx == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.Eco_TL.DB_PingBiao_Eval_OKCsxm1Mx");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKCsxm1Mx = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKCsxm1Mx == null)
                            iDB_PingBiao_Eval_OKCsxm1Mx = new Eco_TL.DB_PingBiao_Eval_OKCsxm1Mx();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKCsxm1Mx);
                    }
                    return iDB_PingBiao_Eval_OKCsxm1Mx;
                    #endregion
                }
                else if (ProjectType == "7")//电力
                {
                    #region 电力
                    // "7" resolves the BriteRo class and caches it.
                    if (iDB_PingBiao_Eval_OKCsxm1Mx == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.BriteRo.DB_PingBiao_Eval_OKCsxm1Mx");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKCsxm1Mx = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKCsxm1Mx == null)
                            iDB_PingBiao_Eval_OKCsxm1Mx = new BriteRo.DB_PingBiao_Eval_OKCsxm1Mx();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKCsxm1Mx);
                    }
                    return iDB_PingBiao_Eval_OKCsxm1Mx;
                    #endregion
                }
                else
                {
                    #region 其它
                    // The fallback branch uses the same type name as "1", so an unknown
                    // ProjectType behaves like "1" for this check.
                    if (iDB_PingBiao_Eval_OKCsxm1Mx == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.DB_PingBiao_Eval_OKCsxm1Mx");
                        // Here the cast targets Eco.DB_PingBiao_Eval_OKCsxm1Mx instead of
                        // QingBiaoBase. An external type must derive from that class to be kept;
                        // any other type gives null and the built-in class is created instead.
                        if (objType != null)
                            iDB_PingBiao_Eval_OKCsxm1Mx = Activator.CreateInstance(objType) as Eco.DB_PingBiao_Eval_OKCsxm1Mx;
                        if (iDB_PingBiao_Eval_OKCsxm1Mx == null)
                            iDB_PingBiao_Eval_OKCsxm1Mx = new DB_PingBiao_Eval_OKCsxm1Mx();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKCsxm1Mx);
                    }
                    return iDB_PingBiao_Eval_OKCsxm1Mx;
                    #endregion
                }
            }
        }
        /// <summary>
        /// 清标复核 计量工程量偏差 审核
        /// </summary>
        public QingBiaoBase DB_PingBiao_Eval_OKMeasureItem
        {
            // This property has the same branch layout as the one above: real classes for "1",
            // "5", "6", "7" and else, and empty modules for "2", "3" and "4". Trace for "1" with
            // no DLL and QDassembly null: GetOutDllType returns null, objType stays null, the
            // field is still null, so new DB_PingBiao_Eval_OKMeasureItem() is created, initialized
            // and cached.
            get
            {
                if (ProjectType == "1")//工程
                {
                    #region 工程
                    // The object is created once and reused for every later read on this factory.
                    if (iDB_PingBiao_Eval_OKMeasureItem == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.DB_PingBiao_Eval_OKMeasureItem");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKMeasureItem = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKMeasureItem == null)
                            iDB_PingBiao_Eval_OKMeasureItem = new DB_PingBiao_Eval_OKMeasureItem();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKMeasureItem);
                    }
                    return iDB_PingBiao_Eval_OKMeasureItem;
                    #endregion
                }
                else if (ProjectType == "2")//交通
                {
                    // Empty module, rebuilt and re-initialized on each read and not cached.
                    QingBiaoBase qb = new QingBiaoBase();
                    InitQingBiaoBase(qb);//空模块
                    return qb;
                }
                else if (ProjectType == "3")//水利
                {
                    // Same uncached empty module for "3".
                    QingBiaoBase qb = new QingBiaoBase();
                    InitQingBiaoBase(qb);//空模块
                    return qb;
                }
                else if (ProjectType == "4")//房建
                {
                    // Same uncached empty module for "4".
                    QingBiaoBase qb = new QingBiaoBase();
                    InitQingBiaoBase(qb);//空模块
                    return qb;
                }
                else if (ProjectType == "5")//土地
                {
                    #region 土地
                    // DorvaTo class for "5", external first and built-in second, then cached.
                    if (iDB_PingBiao_Eval_OKMeasureItem == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.DorvaTo.DB_PingBiao_Eval_OKMeasureItem");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKMeasureItem = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKMeasureItem == null)
                            iDB_PingBiao_Eval_OKMeasureItem = new DorvaTo.DB_PingBiao_Eval_OKMeasureItem();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKMeasureItem);
                    }
                    return iDB_PingBiao_Eval_OKMeasureItem;
                    #endregion
                }
                else if (ProjectType == "6")//铁路
                {
                    #region 铁路
                    // Eco_TL class for "6", then cached.
                    if (iDB_PingBiao_Eval_OKMeasureItem == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.Eco_TL.DB_PingBiao_Eval_OKMeasureItem");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKMeasureItem = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKMeasureItem == null)
                            iDB_PingBiao_Eval_OKMeasureItem = new Eco_TL.DB_PingBiao_Eval_OKMeasureItem();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKMeasureItem);
                    }
                    return iDB_PingBiao_Eval_OKMeasureItem;
                    #endregion
                }
                else if (ProjectType == "7")//电力
                {
                    #region 电力
                    // BriteRo class for "7", then cached.
                    if (iDB_PingBiao_Eval_OKMeasureItem == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.BriteRo.DB_PingBiao_Eval_OKMeasureItem");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKMeasureItem = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKMeasureItem == null)
                            iDB_PingBiao_Eval_OKMeasureItem = new BriteRo.DB_PingBiao_Eval_OKMeasureItem();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKMeasureItem);
                    }
                    return iDB_PingBiao_Eval_OKMeasureItem;
                    #endregion
                }
                else
                {
                    #region 其它
                    // The fallback branch matches "1" here, and its cast is to QingBiaoBase as in
                    // the other branches.
                    if (iDB_PingBiao_Eval_OKMeasureItem == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.DB_PingBiao_Eval_OKMeasureItem");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKMeasureItem = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKMeasureItem == null)
                            iDB_PingBiao_Eval_OKMeasureItem = new DB_PingBiao_Eval_OKMeasureItem();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKMeasureItem);
                    }
                    return iDB_PingBiao_Eval_OKMeasureItem;
                    #endregion
                }
            }
        }
        /// <summary>
        /// 清标复核 暂估价类科目检查
        /// </summary>
        public QingBiaoBase DB_PingBiao_Eval_OKOtherItem
        {
            // Branch layout: real classes for "1", "5", "6", "7" and else; plain empty modules for
            // "2", "3" and "4". Only the cached branches reuse their object across reads; the
            // empty-module branches return a new object each time.
            get
            {
                if (ProjectType == "1")//工程
                {
                    #region 工程
                    // Created on the first read, then returned as-is.
                    if (iDB_PingBiao_Eval_OKOtherItem == null)
                    {
                        // For "1" and else the name has no sub-namespace. A type with this exact
                        // full name in QDassembly or the DLL takes precedence over the built-in
                        // one.
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.DB_PingBiao_Eval_OKOtherItem");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKOtherItem = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKOtherItem == null)
                            iDB_PingBiao_Eval_OKOtherItem = new DB_PingBiao_Eval_OKOtherItem();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKOtherItem);
                    }
                    return iDB_PingBiao_Eval_OKOtherItem;
                    #endregion
                }
                else if (ProjectType == "2")//交通
                {
                    // Empty module, not cached.
                    QingBiaoBase qb = new QingBiaoBase();
                    InitQingBiaoBase(qb);//空模块
                    return qb;
                }
                else if (ProjectType == "3")//水利
                {
                    // Empty module, not cached.
                    QingBiaoBase qb = new QingBiaoBase();
                    InitQingBiaoBase(qb);//空模块
                    return qb;
                }
                else if (ProjectType == "4")//房建
                {
                    // Empty module, not cached.
                    QingBiaoBase qb = new QingBiaoBase();
                    InitQingBiaoBase(qb);//空模块
                    return qb;
                }
                else if (ProjectType == "5")//土地
                {
                    #region 土地
                    // "5" resolves through the DorvaTo names and caches the result.
                    if (iDB_PingBiao_Eval_OKOtherItem == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.DorvaTo.DB_PingBiao_Eval_OKOtherItem");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKOtherItem = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKOtherItem == null)
                            iDB_PingBiao_Eval_OKOtherItem = new DorvaTo.DB_PingBiao_Eval_OKOtherItem();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKOtherItem);
                    }
                    return iDB_PingBiao_Eval_OKOtherItem;
                    #endregion
                }
                else if (ProjectType == "6")//铁路
                {
                    #region 铁路
                    // "6" resolves through the Eco_TL names and caches the result.
                    if (iDB_PingBiao_Eval_OKOtherItem == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.Eco_TL.DB_PingBiao_Eval_OKOtherItem");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKOtherItem = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKOtherItem == null)
                            iDB_PingBiao_Eval_OKOtherItem = new Eco_TL.DB_PingBiao_Eval_OKOtherItem();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKOtherItem);
                    }
                    return iDB_PingBiao_Eval_OKOtherItem;
                    #endregion
                }
                else if (ProjectType == "7")//电力
                {
                    #region 电力
                    // "7" resolves through the BriteRo names and caches the result.
                    if (iDB_PingBiao_Eval_OKOtherItem == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.BriteRo.DB_PingBiao_Eval_OKOtherItem");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKOtherItem = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKOtherItem == null)
                            iDB_PingBiao_Eval_OKOtherItem = new BriteRo.DB_PingBiao_Eval_OKOtherItem();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKOtherItem);
                    }
                    return iDB_PingBiao_Eval_OKOtherItem;
                    #endregion
                }
                else
                {
                    #region 其它
                    // Unknown ProjectType values land here and get the same object as "1".
                    if (iDB_PingBiao_Eval_OKOtherItem == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.DB_PingBiao_Eval_OKOtherItem");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKOtherItem = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKOtherItem == null)
                            iDB_PingBiao_Eval_OKOtherItem = new DB_PingBiao_Eval_OKOtherItem();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKOtherItem);
                    }
                    return iDB_PingBiao_Eval_OKOtherItem;
                    #endregion
                }
            }
        }
        /// <summary>
        /// 清标复核 暂列金额明细审核
        /// </summary>
        public QingBiaoBase DB_PingBiao_Eval_OKZanLieJEMX
        {
            // This property differs from its neighbours. "2" and "3" both look for the external
            // type Eco_JT.DB_PingBiao_Eval_ZanDingAccordCheck, and when it is absent they fall
            // back to a plain QingBiaoBase that is still cached. "4" gets an uncached empty
            // module. "1", "5", "6", "7" and else use dedicated classes.
            get
            {
                if (ProjectType == "1")//工程
                {
                    #region 工程
                    // Created on the first read and cached.
                    if (iDB_PingBiao_Eval_OKZanLieJEMX == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.DB_PingBiao_Eval_OKZanLieJEMX");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKZanLieJEMX = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKZanLieJEMX == null)
                            iDB_PingBiao_Eval_OKZanLieJEMX = new DB_PingBiao_Eval_OKZanLieJEMX();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKZanLieJEMX);
                    }
                    return iDB_PingBiao_Eval_OKZanLieJEMX;
                    #endregion
                }
                else if (ProjectType == "2")//交通
                {
                    // Trace for "2" with no DLL: GetOutDllType returns null and the field stays
                    // null, so a plain QingBiaoBase is created, stored and initialized once.
                    // Unlike the empty-module branches, later reads return that same object.
                    if (iDB_PingBiao_Eval_OKZanLieJEMX == null)
                    {
                        // The external name here is a ZanDingAccordCheck class under Eco_JT, not
                        // an OKZanLieJEMX class.
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.Eco_JT.DB_PingBiao_Eval_ZanDingAccordCheck");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKZanLieJEMX = Activator.CreateInstance(objType) as QingBiaoBase;
                        // No dedicated built-in class exists for this branch, so the base type
                        // itself is the fallback.
                        if (iDB_PingBiao_Eval_OKZanLieJEMX == null)
                            iDB_PingBiao_Eval_OKZanLieJEMX = new QingBiaoBase();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKZanLieJEMX);
                    }
                    return iDB_PingBiao_Eval_OKZanLieJEMX;
                }
                else if (ProjectType == "3")//水利
                {
                    // "3" goes through exactly the same lookup as "2", including the Eco_JT type
                    // name, and caches the result in the same way.
                    if (iDB_PingBiao_Eval_OKZanLieJEMX == null)
                    {
                        // Same Eco_JT name as the "2" branch, so a DLL type under that name serves
                        // both project types.
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.Eco_JT.DB_PingBiao_Eval_ZanDingAccordCheck");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKZanLieJEMX = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKZanLieJEMX == null)
                            iDB_PingBiao_Eval_OKZanLieJEMX = new QingBiaoBase();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKZanLieJEMX);
                    }
                    return iDB_PingBiao_Eval_OKZanLieJEMX;
                }
                else if (ProjectType == "4")//房建
                {
                    // "4" gets an uncached empty module, rebuilt on every read.
                    QingBiaoBase qb = new QingBiaoBase();
                    InitQingBiaoBase(qb);//空模块
                    return qb;
                }
                else if (ProjectType == "5")//土地
                {
                    #region 土地
                    // DorvaTo class for "5", cached.
                    if (iDB_PingBiao_Eval_OKZanLieJEMX == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.DorvaTo.DB_PingBiao_Eval_OKZanLieJEMX");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKZanLieJEMX = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKZanLieJEMX == null)
                            iDB_PingBiao_Eval_OKZanLieJEMX = new DorvaTo.DB_PingBiao_Eval_OKZanLieJEMX();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKZanLieJEMX);
                    }
                    return iDB_PingBiao_Eval_OKZanLieJEMX;
                    #endregion
                }
                else if (ProjectType == "6")//铁路
                {
                    #region 铁路
                    // Eco_TL class for "6", cached.
                    if (iDB_PingBiao_Eval_OKZanLieJEMX == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.Eco_TL.DB_PingBiao_Eval_OKZanLieJEMX");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKZanLieJEMX = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKZanLieJEMX == null)
                            iDB_PingBiao_Eval_OKZanLieJEMX = new Eco_TL.DB_PingBiao_Eval_OKZanLieJEMX();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKZanLieJEMX);
                    }
                    return iDB_PingBiao_Eval_OKZanLieJEMX;
                    #endregion
                }
                else if (ProjectType == "7")//电力
                {
                    #region 电力
                    // BriteRo class for "7", cached.
                    if (iDB_PingBiao_Eval_OKZanLieJEMX == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.BriteRo.DB_PingBiao_Eval_OKZanLieJEMX");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKZanLieJEMX = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKZanLieJEMX == null)
                            iDB_PingBiao_Eval_OKZanLieJEMX = new BriteRo.DB_PingBiao_Eval_OKZanLieJEMX();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKZanLieJEMX);
                    }
                    return iDB_PingBiao_Eval_OKZanLieJEMX;
                    #endregion
                }
                else
                {
                    #region 其它
                    // The fallback branch uses the "1" names.
                    if (iDB_PingBiao_Eval_OKZanLieJEMX == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.DB_PingBiao_Eval_OKZanLieJEMX");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKZanLieJEMX = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKZanLieJEMX == null)
                            iDB_PingBiao_Eval_OKZanLieJEMX = new DB_PingBiao_Eval_OKZanLieJEMX();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKZanLieJEMX);
                    }
                    return iDB_PingBiao_Eval_OKZanLieJEMX;
                    #endregion
                }
            }
        }
        /// <summary>
        /// 清标复核 材料暂估单价明细质量审核
        /// </summary>
        public QingBiaoBase DB_PingBiao_Eval_OKCaiLiaoZGMX
        {
            // Branch layout: real classes for "1", "5", "6", "7" and else; uncached empty modules
            // for "2", "3" and "4". Example for "5" when QDassembly already contains
            // QDPDFWriterDlg.QingBiao.DorvaTo.DB_PingBiao_Eval_OKCaiLiaoZGMX: the DLL on disk is
            // never loaded, and that type's instance is initialized and cached.
            get
            {
                if (ProjectType == "1")//工程
                {
                    #region 工程
                    // Created once per factory, then reused.
                    if (iDB_PingBiao_Eval_OKCaiLiaoZGMX == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.DB_PingBiao_Eval_OKCaiLiaoZGMX");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKCaiLiaoZGMX = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKCaiLiaoZGMX == null)
                            iDB_PingBiao_Eval_OKCaiLiaoZGMX = new DB_PingBiao_Eval_OKCaiLiaoZGMX();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKCaiLiaoZGMX);
                    }
                    return iDB_PingBiao_Eval_OKCaiLiaoZGMX;
                    #endregion
                }
                else if (ProjectType == "2")//交通
                {
                    // Empty module, new on each read.
                    QingBiaoBase qb = new QingBiaoBase();
                    InitQingBiaoBase(qb);//空模块
                    return qb;
                }
                else if (ProjectType == "3")//水利
                {
                    // Empty module, new on each read.
                    QingBiaoBase qb = new QingBiaoBase();
                    InitQingBiaoBase(qb);//空模块
                    return qb;
                }
                else if (ProjectType == "4")//房建
                {
                    // Empty module, new on each read.
                    QingBiaoBase qb = new QingBiaoBase();
                    InitQingBiaoBase(qb);//空模块
                    return qb;
                }
                else if (ProjectType == "5")//土地
                {
                    #region 土地
                    // DorvaTo class for "5", cached.
                    if (iDB_PingBiao_Eval_OKCaiLiaoZGMX == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.DorvaTo.DB_PingBiao_Eval_OKCaiLiaoZGMX");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKCaiLiaoZGMX = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKCaiLiaoZGMX == null)
                            iDB_PingBiao_Eval_OKCaiLiaoZGMX = new DorvaTo.DB_PingBiao_Eval_OKCaiLiaoZGMX();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKCaiLiaoZGMX);
                    }
                    return iDB_PingBiao_Eval_OKCaiLiaoZGMX;
                    #endregion
                }
                else if (ProjectType == "6")//铁路
                {
                    #region 铁路
                    // Eco_TL class for "6", cached.
                    if (iDB_PingBiao_Eval_OKCaiLiaoZGMX == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.Eco_TL.DB_PingBiao_Eval_OKCaiLiaoZGMX");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKCaiLiaoZGMX = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKCaiLiaoZGMX == null)
                            iDB_PingBiao_Eval_OKCaiLiaoZGMX = new Eco_TL.DB_PingBiao_Eval_OKCaiLiaoZGMX();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKCaiLiaoZGMX);
                    }
                    return iDB_PingBiao_Eval_OKCaiLiaoZGMX;
                    #endregion
                }
                else if (ProjectType == "7")//电力
                {
                    #region 电力
                    // BriteRo class for "7", cached.
                    if (iDB_PingBiao_Eval_OKCaiLiaoZGMX == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.BriteRo.DB_PingBiao_Eval_OKCaiLiaoZGMX");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKCaiLiaoZGMX = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKCaiLiaoZGMX == null)
                            iDB_PingBiao_Eval_OKCaiLiaoZGMX = new BriteRo.DB_PingBiao_Eval_OKCaiLiaoZGMX();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKCaiLiaoZGMX);
                    }
                    return iDB_PingBiao_Eval_OKCaiLiaoZGMX;
                    #endregion
                }
                else
                {
                    #region 其它
                    // The fallback branch uses the "1" names, so an unlisted ProjectType gets the
                    // root-namespace class.
                    if (iDB_PingBiao_Eval_OKCaiLiaoZGMX == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.DB_PingBiao_Eval_OKCaiLiaoZGMX");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKCaiLiaoZGMX = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKCaiLiaoZGMX == null)
                            iDB_PingBiao_Eval_OKCaiLiaoZGMX = new DB_PingBiao_Eval_OKCaiLiaoZGMX();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKCaiLiaoZGMX);
                    }
                    return iDB_PingBiao_Eval_OKCaiLiaoZGMX;
                    #endregion
                }
            }
        }
        /// <summary>
        /// 清标复核 专业工程暂估价明细核查
        /// </summary>
        public QingBiaoBase DB_PingBiao_Eval_OKZhuanYeGCZGJMX
        {
            // Branch layout matches the other detail checks: cached real classes for "1", "5",
            // "6", "7" and else, and uncached empty modules for "2", "3" and "4".
            get
            {
                if (ProjectType == "1")//工程
                {
                    #region 工程
                    // The first read creates and initializes the object; later reads only return
                    // it.
                    if (iDB_PingBiao_Eval_OKZhuanYeGCZGJMX == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.DB_PingBiao_Eval_OKZhuanYeGCZGJMX");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKZhuanYeGCZGJMX = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKZhuanYeGCZGJMX == null)
                            iDB_PingBiao_Eval_OKZhuanYeGCZGJMX = new DB_PingBiao_Eval_OKZhuanYeGCZGJMX();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKZhuanYeGCZGJMX);
                    }
                    return iDB_PingBiao_Eval_OKZhuanYeGCZGJMX;
                    #endregion
                }
                else if (ProjectType == "2")//交通
                {
                    // Empty module, not cached.
                    QingBiaoBase qb = new QingBiaoBase();
                    InitQingBiaoBase(qb);//空模块
                    return qb;
                }
                else if (ProjectType == "3")//水利
                {
                    // Empty module, not cached.
                    QingBiaoBase qb = new QingBiaoBase();
                    InitQingBiaoBase(qb);//空模块
                    return qb;
                }
                else if (ProjectType == "4")//房建
                {
                    // Empty module, not cached.
                    QingBiaoBase qb = new QingBiaoBase();
                    InitQingBiaoBase(qb);//空模块
                    return qb;
                }
                else if (ProjectType == "5")//土地
                {
                    #region 土地
                    // DorvaTo class for "5", cached.
                    if (iDB_PingBiao_Eval_OKZhuanYeGCZGJMX == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.DorvaTo.DB_PingBiao_Eval_OKZhuanYeGCZGJMX");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKZhuanYeGCZGJMX = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKZhuanYeGCZGJMX == null)
                            iDB_PingBiao_Eval_OKZhuanYeGCZGJMX = new DorvaTo.DB_PingBiao_Eval_OKZhuanYeGCZGJMX();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKZhuanYeGCZGJMX);
                    }
                    return iDB_PingBiao_Eval_OKZhuanYeGCZGJMX;
                    #endregion
                }
                else if (ProjectType == "6")//铁路
                {
                    #region 铁路
                    // Eco_TL class for "6", cached.
                    if (iDB_PingBiao_Eval_OKZhuanYeGCZGJMX == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.Eco_TL.DB_PingBiao_Eval_OKZhuanYeGCZGJMX");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKZhuanYeGCZGJMX = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKZhuanYeGCZGJMX == null)
                            iDB_PingBiao_Eval_OKZhuanYeGCZGJMX = new Eco_TL.DB_PingBiao_Eval_OKZhuanYeGCZGJMX();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKZhuanYeGCZGJMX);
                    }
                    return iDB_PingBiao_Eval_OKZhuanYeGCZGJMX;
                    #endregion
                }
                else if (ProjectType == "7")//电力
                {
                    #region 电力
                    // BriteRo class for "7", cached.
                    if (iDB_PingBiao_Eval_OKZhuanYeGCZGJMX == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.BriteRo.DB_PingBiao_Eval_OKZhuanYeGCZGJMX");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKZhuanYeGCZGJMX = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKZhuanYeGCZGJMX == null)
                            iDB_PingBiao_Eval_OKZhuanYeGCZGJMX = new BriteRo.DB_PingBiao_Eval_OKZhuanYeGCZGJMX();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKZhuanYeGCZGJMX);
                    }
                    return iDB_PingBiao_Eval_OKZhuanYeGCZGJMX;
                    #endregion
                }
                else
                {
                    #region 其它
                    // Same names as "1".
                    if (iDB_PingBiao_Eval_OKZhuanYeGCZGJMX == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.DB_PingBiao_Eval_OKZhuanYeGCZGJMX");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKZhuanYeGCZGJMX = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKZhuanYeGCZGJMX == null)
                            iDB_PingBiao_Eval_OKZhuanYeGCZGJMX = new DB_PingBiao_Eval_OKZhuanYeGCZGJMX();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKZhuanYeGCZGJMX);
                    }
                    return iDB_PingBiao_Eval_OKZhuanYeGCZGJMX;
                    #endregion
                }
            }
        }
        /// <summary>
        /// 清标复核 计日工明细项审核
        /// </summary>
        public QingBiaoBase DB_PingBiao_Eval_OKJiRiGMX
        {
            // Same branch layout: cached real classes for "1", "5", "6", "7" and else; uncached
            // empty modules for "2", "3" and "4". If the external type exists but lacks a public
            // parameterless constructor, CreateInstance throws, and no built-in fallback happens
            // for that read.
            get
            {
                if (ProjectType == "1")//工程
                {
                    #region 工程
                    // Created once and cached for the life of this factory.
                    if (iDB_PingBiao_Eval_OKJiRiGMX == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.DB_PingBiao_Eval_OKJiRiGMX");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKJiRiGMX = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKJiRiGMX == null)
                            iDB_PingBiao_Eval_OKJiRiGMX = new DB_PingBiao_Eval_OKJiRiGMX();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKJiRiGMX);
                    }
                    return iDB_PingBiao_Eval_OKJiRiGMX;
                    #endregion
                }
                else if (ProjectType == "2")//交通
                {
                    // Empty module, not cached.
                    QingBiaoBase qb = new QingBiaoBase();
                    InitQingBiaoBase(qb);//空模块
                    return qb;
                }
                else if (ProjectType == "3")//水利
                {
                    // Empty module, not cached.
                    QingBiaoBase qb = new QingBiaoBase();
                    InitQingBiaoBase(qb);//空模块
                    return qb;
                }
                else if (ProjectType == "4")//房建
                {
                    // Empty module, not cached.
                    QingBiaoBase qb = new QingBiaoBase();
                    InitQingBiaoBase(qb);//空模块
                    return qb;
                }
                else if (ProjectType == "5")//土地
                {
                    #region 土地
                    // DorvaTo class for "5", cached.
                    if (iDB_PingBiao_Eval_OKJiRiGMX == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.DorvaTo.DB_PingBiao_Eval_OKJiRiGMX");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKJiRiGMX = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKJiRiGMX == null)
                            iDB_PingBiao_Eval_OKJiRiGMX = new DorvaTo.DB_PingBiao_Eval_OKJiRiGMX();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKJiRiGMX);
                    }
                    return iDB_PingBiao_Eval_OKJiRiGMX;
                    #endregion
                }
                else if (ProjectType == "6")//铁路
                {
                    #region 铁路
                    // Eco_TL class for "6", cached.
                    if (iDB_PingBiao_Eval_OKJiRiGMX == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.Eco_TL.DB_PingBiao_Eval_OKJiRiGMX");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKJiRiGMX = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKJiRiGMX == null)
                            iDB_PingBiao_Eval_OKJiRiGMX = new Eco_TL.DB_PingBiao_Eval_OKJiRiGMX();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKJiRiGMX);
                    }
                    return iDB_PingBiao_Eval_OKJiRiGMX;
                    #endregion
                }
                else if (ProjectType == "7")//电力
                {
                    #region 电力
                    // BriteRo class for "7", cached.
                    if (iDB_PingBiao_Eval_OKJiRiGMX == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.BriteRo.DB_PingBiao_Eval_OKJiRiGMX");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKJiRiGMX = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKJiRiGMX == null)
                            iDB_PingBiao_Eval_OKJiRiGMX = new BriteRo.DB_PingBiao_Eval_OKJiRiGMX();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKJiRiGMX);
                    }
                    return iDB_PingBiao_Eval_OKJiRiGMX;
                    #endregion
                }
                else
                {
                    #region 其它
                    // Same names as "1".
                    if (iDB_PingBiao_Eval_OKJiRiGMX == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.DB_PingBiao_Eval_OKJiRiGMX");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKJiRiGMX = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKJiRiGMX == null)
                            iDB_PingBiao_Eval_OKJiRiGMX = new DB_PingBiao_Eval_OKJiRiGMX();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKJiRiGMX);
                    }
                    return iDB_PingBiao_Eval_OKJiRiGMX;
                    #endregion
                }
            }
        }
        /// <summary>
        ///  清标复核 发包人供应材料明细质量审核
        /// </summary>
        public QingBiaoBase DB_PingBiao_Eval_OKFbrgyclMx
        {
            // Same branch layout: cached real classes for "1", "5", "6", "7" and else; uncached
            // empty modules for "2", "3" and "4".
            get
            {
                if (ProjectType == "1")//工程
                {
                    #region 工程
                    // Created once and cached.
                    if (iDB_PingBiao_Eval_OKFbrgyclMx == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.DB_PingBiao_Eval_OKFbrgyclMx");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKFbrgyclMx = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKFbrgyclMx == null)
                            iDB_PingBiao_Eval_OKFbrgyclMx = new DB_PingBiao_Eval_OKFbrgyclMx();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKFbrgyclMx);
                    }
                    return iDB_PingBiao_Eval_OKFbrgyclMx;
                    #endregion
                }
                else if (ProjectType == "2")//交通
                {
                    // Empty module, not cached.
                    QingBiaoBase qb = new QingBiaoBase();
                    InitQingBiaoBase(qb);//空模块
                    return qb;
                }
                else if (ProjectType == "3")//水利
                {
                    // Empty module, not cached.
                    QingBiaoBase qb = new QingBiaoBase();
                    InitQingBiaoBase(qb);//空模块
                    return qb;
                }
                else if (ProjectType == "4")//房建
                {
                    // Empty module, not cached.
                    QingBiaoBase qb = new QingBiaoBase();
                    InitQingBiaoBase(qb);//空模块
                    return qb;
                }
                else if (ProjectType == "5")//土地
                {
                    #region 土地
                    // DorvaTo class for "5", cached.
                    if (iDB_PingBiao_Eval_OKFbrgyclMx == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.DorvaTo.DB_PingBiao_Eval_OKFbrgyclMx");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKFbrgyclMx = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKFbrgyclMx == null)
                            iDB_PingBiao_Eval_OKFbrgyclMx = new DorvaTo.DB_PingBiao_Eval_OKFbrgyclMx();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKFbrgyclMx);
                    }
                    return iDB_PingBiao_Eval_OKFbrgyclMx;
                    #endregion
                }
                else if (ProjectType == "6")//铁路
                {
                    #region 铁路
                    // Eco_TL class for "6", cached.
                    if (iDB_PingBiao_Eval_OKFbrgyclMx == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.Eco_TL.DB_PingBiao_Eval_OKFbrgyclMx");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKFbrgyclMx = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKFbrgyclMx == null)
                            iDB_PingBiao_Eval_OKFbrgyclMx = new Eco_TL.DB_PingBiao_Eval_OKFbrgyclMx();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKFbrgyclMx);
                    }
                    return iDB_PingBiao_Eval_OKFbrgyclMx;
                    #endregion
                }
                else if (ProjectType == "7")//电力
                {
                    #region 电力
                    // BriteRo class for "7", cached.
                    if (iDB_PingBiao_Eval_OKFbrgyclMx == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.BriteRo.DB_PingBiao_Eval_OKFbrgyclMx");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKFbrgyclMx = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKFbrgyclMx == null)
                            iDB_PingBiao_Eval_OKFbrgyclMx = new BriteRo.DB_PingBiao_Eval_OKFbrgyclMx();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKFbrgyclMx);
                    }
                    return iDB_PingBiao_Eval_OKFbrgyclMx;
                    #endregion
                }
                else
                {
                    #region 其它
                    // Same names as "1".
                    if (iDB_PingBiao_Eval_OKFbrgyclMx == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.DB_PingBiao_Eval_OKFbrgyclMx");
                        if (objType != null)
                            iDB_PingBiao_Eval_OKFbrgyclMx = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_OKFbrgyclMx == null)
                            iDB_PingBiao_Eval_OKFbrgyclMx = new DB_PingBiao_Eval_OKFbrgyclMx();
                        InitQingBiaoBase(iDB_PingBiao_Eval_OKFbrgyclMx);
                    }
                    return iDB_PingBiao_Eval_OKFbrgyclMx;
                    #endregion
                }
            }
        }
        /// <summary>
        /// 清标复核 前后报名总报价复核
        /// </summary>
        public QingBiaoBase DB_PingBiao_Eval_QuFeiCheck
        {
            // Same branch layout: cached real classes for "1", "5", "6", "7" and else; uncached
            // empty modules for "2", "3" and "4". Each cached object gets InitQingBiaoBase exactly
            // once, when it is first created.
            get
            {
                if (ProjectType == "1")//工程
                {
                    #region 工程
                    // Created once and cached.
                    if (iDB_PingBiao_Eval_QuFeiCheck == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.DB_PingBiao_Eval_QuFeiCheck");
                        if (objType != null)
                            iDB_PingBiao_Eval_QuFeiCheck = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_QuFeiCheck == null)
                            iDB_PingBiao_Eval_QuFeiCheck = new DB_PingBiao_Eval_QuFeiCheck();
                        InitQingBiaoBase(iDB_PingBiao_Eval_QuFeiCheck);
                    }
                    return iDB_PingBiao_Eval_QuFeiCheck;
                    #endregion
                }
                else if (ProjectType == "2")//交通
                {
                    // Empty module, not cached.
                    QingBiaoBase qb = new QingBiaoBase();
                    InitQingBiaoBase(qb);//空模块
                    return qb;
                }
                else if (ProjectType == "3")//水利
                {
                    // Empty module, not cached.
                    QingBiaoBase qb = new QingBiaoBase();
                    InitQingBiaoBase(qb);//空模块
                    return qb;
                }
                else if (ProjectType == "4")//房建
                {
                    // Empty module, not cached.
                    QingBiaoBase qb = new QingBiaoBase();
                    InitQingBiaoBase(qb);//空模块
                    return qb;
                }
                else if (ProjectType == "5")//土地
                {
                    #region 土地
                    // DorvaTo class for "5", cached.
                    if (iDB_PingBiao_Eval_QuFeiCheck == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.DorvaTo.DB_PingBiao_Eval_QuFeiCheck");
                        if (objType != null)
                            iDB_PingBiao_Eval_QuFeiCheck = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_QuFeiCheck == null)
                            iDB_PingBiao_Eval_QuFeiCheck = new DorvaTo.DB_PingBiao_Eval_QuFeiCheck();
                        InitQingBiaoBase(iDB_PingBiao_Eval_QuFeiCheck);
                    }
                    return iDB_PingBiao_Eval_QuFeiCheck;
                    #endregion
                }
                else if (ProjectType == "6")//铁路
                {
                    #region 铁路
                    // Eco_TL class for "6", cached.
                    if (iDB_PingBiao_Eval_QuFeiCheck == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.Eco_TL.DB_PingBiao_Eval_QuFeiCheck");
                        if (objType != null)
                            iDB_PingBiao_Eval_QuFeiCheck = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_QuFeiCheck == null)
                            iDB_PingBiao_Eval_QuFeiCheck = new Eco_TL.DB_PingBiao_Eval_QuFeiCheck();
                        InitQingBiaoBase(iDB_PingBiao_Eval_QuFeiCheck);
                    }
                    return iDB_PingBiao_Eval_QuFeiCheck;
                    #endregion
                }
                else if (ProjectType == "7")//电力
                {
                    #region 电力
                    // BriteRo class for "7", cached.
                    if (iDB_PingBiao_Eval_QuFeiCheck == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.BriteRo.DB_PingBiao_Eval_QuFeiCheck");
                        if (objType != null)
                            iDB_PingBiao_Eval_QuFeiCheck = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_QuFeiCheck == null)
                            iDB_PingBiao_Eval_QuFeiCheck = new BriteRo.DB_PingBiao_Eval_QuFeiCheck();
                        InitQingBiaoBase(iDB_PingBiao_Eval_QuFeiCheck);
                    }
                    return iDB_PingBiao_Eval_QuFeiCheck;
                    #endregion
                }
                else
                {
                    #region 其它
                    // Same names as "1".
                    if (iDB_PingBiao_Eval_QuFeiCheck == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.DB_PingBiao_Eval_QuFeiCheck");
                        if (objType != null)
                            iDB_PingBiao_Eval_QuFeiCheck = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_QuFeiCheck == null)
                            iDB_PingBiao_Eval_QuFeiCheck = new DB_PingBiao_Eval_QuFeiCheck();
                        InitQingBiaoBase(iDB_PingBiao_Eval_QuFeiCheck);
                    }
                    return iDB_PingBiao_Eval_QuFeiCheck;
                    #endregion
                }
            }
        }
        /// <summary>
        /// 清标复核 数学错误核查
        /// </summary>
        public QingBiaoBase DB_PingBiao_Eval_MathErrors
        {
            // Real, cached classes exist for "1", "2", "3", "5", "6", "7" and else; only "4"
            // returns an empty module. Trace for "3": the name
            // QDPDFWriterDlg.QingBiao.Eco_SL.DB_PingBiao_Eval_MathErrors is tried externally, and
            // on a miss new Eco_SL.DB_PingBiao_Eval_MathErrors() is cached and initialized.
            get
            {
                if (ProjectType == "1")//工程
                {
                    #region 工程
                    // Created once and cached.
                    if (iDB_PingBiao_Eval_MathErrors == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.DB_PingBiao_Eval_MathErrors");
                        if (objType != null)
                            iDB_PingBiao_Eval_MathErrors = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_MathErrors == null)
                            iDB_PingBiao_Eval_MathErrors = new DB_PingBiao_Eval_MathErrors();
                        InitQingBiaoBase(iDB_PingBiao_Eval_MathErrors);
                    }
                    return iDB_PingBiao_Eval_MathErrors;
                    #endregion
                }
                else if (ProjectType == "2")//交通
                {
                    #region 交通
                    // "2" has its own Eco_JT class here, cached like the others.
                    if (iDB_PingBiao_Eval_MathErrors == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.Eco_JT.DB_PingBiao_Eval_MathErrors");
                        if (objType != null)
                            iDB_PingBiao_Eval_MathErrors = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_MathErrors == null)
                            iDB_PingBiao_Eval_MathErrors = new Eco_JT.DB_PingBiao_Eval_MathErrors();
                        InitQingBiaoBase(iDB_PingBiao_Eval_MathErrors);
                    }
                    return iDB_PingBiao_Eval_MathErrors;
                    #endregion
                }
                else if (ProjectType == "3")//水利
                {
                    #region 水利
                    // "3" has its own Eco_SL class here, cached.
                    if (iDB_PingBiao_Eval_MathErrors == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.Eco_SL.DB_PingBiao_Eval_MathErrors");
                        if (objType != null)
                            iDB_PingBiao_Eval_MathErrors = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_MathErrors == null)
                            iDB_PingBiao_Eval_MathErrors = new Eco_SL.DB_PingBiao_Eval_MathErrors();
                        InitQingBiaoBase(iDB_PingBiao_Eval_MathErrors);
                    }
                    return iDB_PingBiao_Eval_MathErrors;
                    #endregion
                }
                else if (ProjectType == "4")//房建
                {
                    // "4" is the one empty module in this property, rebuilt on every read.
                    QingBiaoBase qb = new QingBiaoBase();
                    InitQingBiaoBase(qb);//空模块
                    return qb;
                }
                else if (ProjectType == "5")//土地
                {
                    #region 土地
                    // DorvaTo class for "5", cached.
                    if (iDB_PingBiao_Eval_MathErrors == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.DorvaTo.DB_PingBiao_Eval_MathErrors");
                        if (objType != null)
                            iDB_PingBiao_Eval_MathErrors = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_MathErrors == null)
                            iDB_PingBiao_Eval_MathErrors = new DorvaTo.DB_PingBiao_Eval_MathErrors();
                        InitQingBiaoBase(iDB_PingBiao_Eval_MathErrors);
                    }
                    return iDB_PingBiao_Eval_MathErrors;
                    #endregion
                }
                else if (ProjectType == "6")//铁路
                {
                    #region 铁路
                    // Eco_TL class for "6", cached.
                    if (iDB_PingBiao_Eval_MathErrors == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.Eco_TL.DB_PingBiao_Eval_MathErrors");
                        if (objType != null)
                            iDB_PingBiao_Eval_MathErrors = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_MathErrors == null)
                            iDB_PingBiao_Eval_MathErrors = new Eco_TL.DB_PingBiao_Eval_MathErrors();
                        InitQingBiaoBase(iDB_PingBiao_Eval_MathErrors);
                    }
                    return iDB_PingBiao_Eval_MathErrors;
                    #endregion
                }
                else if (ProjectType == "7")//电力
                {
                    #region 电力
                    // BriteRo class for "7", cached.
                    if (iDB_PingBiao_Eval_MathErrors == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.BriteRo.DB_PingBiao_Eval_MathErrors");
                        if (objType != null)
                            iDB_PingBiao_Eval_MathErrors = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_MathErrors == null)
                            iDB_PingBiao_Eval_MathErrors = new BriteRo.DB_PingBiao_Eval_MathErrors();
                        InitQingBiaoBase(iDB_PingBiao_Eval_MathErrors);
                    }
                    return iDB_PingBiao_Eval_MathErrors;
                    #endregion
                }
                else
                {
                    #region 其它
                    // Same names as "1".
                    if (iDB_PingBiao_Eval_MathErrors == null)
                    {
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.DB_PingBiao_Eval_MathErrors");
                        if (objType != null)
                            iDB_PingBiao_Eval_MathErrors = Activator.CreateInstance(objType) as QingBiaoBase;
                        if (iDB_PingBiao_Eval_MathErrors == null)
                            iDB_PingBiao_Eval_MathErrors = new DB_PingBiao_Eval_MathErrors();
                        InitQingBiaoBase(iDB_PingBiao_Eval_MathErrors);
                    }
                    return iDB_PingBiao_Eval_MathErrors;
                    #endregion
                }
            }
        }

        /// <summary>
        /// 清标复核外部检查
        /// </summary>
        public Eco.DB_PingBiao_Eval_ExternCheck DB_PingBiao_Eval_ExternCheck
        {
            // Unlike the switch properties above, the cache is checked first and ProjectType
            // matters only for the external lookup. Every project type shares one built-in
            // fallback class, and the result is cached and initialized once.
            get
            {
                if (iDB_PingBiao_Eval_ExternCheck == null)
                {
                    // Only "1" consults QDassembly and the DLL; every other ProjectType goes
                    // straight to the built-in class.
                    if (ProjectType == "1")
                    {
                        // The external type must derive from Eco.DB_PingBiao_Eval_ExternCheck to
                        // survive the cast below; otherwise the field stays null.
                        Type objType = GetOutDllType("QDPDFWriterDlg.QingBiao.DB_PingBiao_Eval_ExternCheck");
                        if (objType != null)
                            iDB_PingBiao_Eval_ExternCheck = Activator.CreateInstance(objType) as Eco.DB_PingBiao_Eval_ExternCheck;
                    }
                    // This fallback covers a failed "1" lookup and all other project types.
                    if (iDB_PingBiao_Eval_ExternCheck == null)
                        iDB_PingBiao_Eval_ExternCheck = new Eco.DB_PingBiao_Eval_ExternCheck();
                    // The object is passed to InitQingBiaoBase like every other check, so it
                    // receives the same configs, factory link and DQInfo.
                    InitQingBiaoBase(iDB_PingBiao_Eval_ExternCheck);
                }
                // Later reads return the cached instance without re-checking ProjectType.
                return iDB_PingBiao_Eval_ExternCheck;
            }
        }
        //清标复核 清单呀合规性检查 实体
        QingBiaoBase iDB_PingBiao_Eval_QingDanAccordCheck;
        //清标复核 合价检查 实体
        QingBiaoBase iDB_PingBiao_Eval_OKCsxm1Mx;
        //清标复核 计量工程量偏差 实体
        QingBiaoBase iDB_PingBiao_Eval_OKMeasureItem;
        //清标复核 暂估价类科目检查 实体
        QingBiaoBase iDB_PingBiao_Eval_OKOtherItem;
        //清标复核 暂列金额明细项审核 实体
        QingBiaoBase iDB_PingBiao_Eval_OKZanLieJEMX;
        //清标复核 材料暂估单价明细检查 实体
        QingBiaoBase iDB_PingBiao_Eval_OKCaiLiaoZGMX;
        //清标复核 专业工程暂估价明细核查 实体
        QingBiaoBase iDB_PingBiao_Eval_OKZhuanYeGCZGJMX;
        //清标复核 计日工明细项审核 实体
        QingBiaoBase iDB_PingBiao_Eval_OKJiRiGMX;
        //清标复核 发包人供应材料明细质量审核
        QingBiaoBase iDB_PingBiao_Eval_OKFbrgyclMx;
        //清标复核 前后轮报名总报价复核
        QingBiaoBase iDB_PingBiao_Eval_QuFeiCheck;
        //清标复核 数学错误核查
        QingBiaoBase iDB_PingBiao_Eval_MathErrors;
        //清标复核外部检查
        DB_PingBiao_Eval_ExternCheck iDB_PingBiao_Eval_ExternCheck;
        //外加载的DLL类
        public static Assembly QDassembly = null;
        //外加载的DLL路径
        string dllPath = "";
        //保存当前标段GUID的地方
        string BiaoDuanGuid = "";
        //数据库保存的地方
        Database db = null;
        //数据连接
        DbConnection conn = null;
        //地区
        string DQInfo = "";

        /// <summary>
        /// ProjectType picks the branch in every switch property above. "1" through "7" each have a
        /// branch, and any other value, null included, takes the else branch. The match is exact
        /// and ordinal, so padded or zero-prefixed strings fall to else.
        /// </summary>
        string ProjectType = "";
        /// <summary>
        /// 对实体进行初始化赋值
        /// </summary>
        /// <param name="QingBiaoBase"></param>
        private void InitQingBiaoBase(QingBiaoBase QingBiaoBase)
        {
            // All six configs are assigned whatever ProjectType is, so every check sees the same
            // config set this factory built.
            QingBiaoBase.QingBiaoCfg = this.QingBiaoCfg;
            QingBiaoBase.QingBiaoCfgJT = this.QingBiaoCfgJT;
            QingBiaoBase.QingBiaoCfgSL = this.QingBiaoCfgSL;
            QingBiaoBase.QingBiaoCfgTL = this.QingBiaoCfgTL;
            QingBiaoBase.QingBiaoCfgTD = this.QingBiaoCfgTD;
            QingBiaoBase.QingBiaoCfgDL = this.QingBiaoCfgDL;
            // The back-reference gives the check access to this factory's public members, such as
            // the other check properties and GetOutDllType.
            QingBiaoBase.QingBiaoFactory = this;
            QingBiaoBase.DQInfo = this.DQInfo;
            // Init runs last, after the configs, factory link and DQInfo are assigned, so anything
            // Init reads from those properties is already set. It receives the stored section
            // GUID, database and connection.
            QingBiaoBase.Init(BiaoDuanGuid, db, conn);
        }
    }
}
