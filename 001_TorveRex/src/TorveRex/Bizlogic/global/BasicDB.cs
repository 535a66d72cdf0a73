/*
 * Keeps the application's configuration in one lazily created shared instance, read mainly from
 * the Frame_Config table of a local SQLite file. Each value there is stored encrypted and is
 * decrypted with Trip3DES, using its own setting name as the key. InitDB must run first: it opens
 * the connection kept in db, which is null until then, and caches many settings into properties.
 * The properties further down instead call Setting on each read, so they query the file again
 * every time. Area lookups use an XML resource turned into a DataView rather than the database,
 * and most query methods close the connection in a finally block after each call.
 */
using System;
using System.Linq;
using System.Data;
using Alvorio.Data;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using RalroTec.Properties;
using TorveRex.Bizlogic.Common;

namespace TorveRex.Bizlogic.global
{
    public class BasicDB
    {
        /// <summary>
        /// Created on the first read of Instance and reused afterwards, so every caller shares the
        /// same cached settings and connection.
        /// </summary>
        private static BasicDB m_instance;

        /// <summary>
        /// Connection to the configuration file. InitDB replaces it, and every query method below
        /// dereferences it without a null check, so calling them before InitDB fails.
        /// </summary>
        private DB db = null;
        /// <summary>
        /// Starts at 195 and is overwritten by InitDB, which also uses "195" as the fallback when
        /// BZT_CAType is not stored.
        /// </summary>
        private int m_BZT_CAType = 195;


        public string T_Hide_HandSign { get; set; }
        public string T_SHOW_QUrl { get; set; }
        private BasicDB()
        { }

        public static BasicDB Instance
        {
            get
            {
                if (m_instance == null)
                    m_instance = new BasicDB();
                return m_instance;
            }
        }
        /// <summary>
        /// 文件过滤器
        /// </summary>
        public string FileFilter { get; set; }
        public string PdfDisplayCode { get; set; }
        public string PdfOpenType { get; set; }

        public int BZT_CAType { get { return m_BZT_CAType; } set { m_BZT_CAType = value; } }
        public string BZT_PdfOpenType { get; set; }


        /// <summary>
        /// Stored values for OrgIWebNetMode and BZT_IWebNetMode; their getters can still report
        /// true when these are false.
        /// </summary>
        private bool m_OrgIWebNetMode=false;
        private bool m_BZT_IWebNetMode=false;


        public string OrgPdfOpenType { get; private set; }//迅捷PDF控件打开方式

        public string EBUS_PdfOpenType { get; set; } //e办通PDF控件打开方式

        /// <summary>
        /// 软件区域
        /// </summary>
        public string SoftWareArea { get; set; }
        /// <summary>
        /// 经济标文件过滤器
        /// </summary>
        public string EconZBFileFilter { get; set; }
        /// <summary>
        /// 经济标商签章文件过滤器
        /// </summary>
        public string EconTBFileFilter { get; set; }
        /// <summary>
        /// CAD打开驱动地址
        /// </summary>
        public string T_CADDriver_Url { get; set; }
        /// <summary>
        /// CAD打开方式-默认1-本地打开,2-远程打开
        /// </summary>
        public string CADType { get; set; }


        public string WebServiceIP { get; set; }

        public string ShowZhiLiaoIP { get; private set; }

        public string HuiYuanIP { get; private set; }

        public int Bid_CAType { get; set; }
        public string AreaAliasName { get; private set; }
        public string IsShowPBBF { get; private set; }
        public string WordToPdfUrl { get; private set; }
        public string MP_ServerURL { get; private set; }
        public string AppKey { get; private set; }
        public string AppSecret { get; private set; }
        public string MP_ActiveCodeURL { get; private set; }
        public string XiaQuCode { get; private set; }
        public bool IsSMAlgorithm { get; private set; }

        public string ViewHtmlURL { get; private set; }

        public string T_SHOW_Devtools { get; private set; }

        public int WebServiceTimeout { get; private set; }

        /// <summary>
        /// H5提示签章方式-1-H5方式，2-打开本地图片方式，3-Pdf方式
        /// </summary>
        public string T_H5_SignTip { get; private set; }

        /// <summary>
        /// 兼容IWebSign模式
        /// </summary>
        public bool IWebNetMode { get; private set; }
        public string SignMode { get; set; }
        public string BZT_SignMode { get; set; }
        public bool H5BatchSign { get; private set; }
        public bool H5SaveAsButton { get; private set; }

        /// <summary>
        /// IWebNetMode acts as an override: when it is true this returns true whatever was read for
        /// OrgIWebNetMode, and only when it is false does the stored flag decide. BZT_IWebNetMode
        /// below follows the same rule.
        /// </summary>
        public bool OrgIWebNetMode
        {
            get { return IWebNetMode ? true : m_OrgIWebNetMode; }
            private set { m_OrgIWebNetMode = value; }
        }
        public bool BZT_IWebNetMode
        {
            get { return IWebNetMode ? true : m_BZT_IWebNetMode; }
            private set { m_BZT_IWebNetMode = value; }
        }
       

        public bool IsSetSignTime { get; private set; }
        public string SwitchSignMode { get; private set; }
        public string H5CommonSetButton { get; private set; }
        public bool CanOpenCloseFile { get; private set; }
        public bool IsZhongZhaoProject { get; private set; }
        public string ZZ_TradingSystemCode { get; set; }
        public string ZZ_ServiceUrl { get; set; }
        public string ZZ_ClientId { get; set; }
        public string ZZ_ClientSecret { get; set; }
        public string ZZ_SignatureSecret { get; set; }
        public string ZZ_CallBackRequestUrl { get; set; }
        public string InitH5PdfOpenType { get; set; }
        public bool EnableCallEdgeFirst { get; set; }//启用调用edge
        public bool IsEnableGZT { get; set; }
        public string GZTXiaQuCode { get; set; }//工作台访问区域编码
        /// <summary>
        /// 磁盘最小空间，单位G
        /// </summary>
        public long MinDiskSize
        {
            get
            {
                // Read from the application config file on every access. A missing or empty
                // MinDiskSize gives 1; otherwise the text goes through Convert.ToInt32, so a
                // non-numeric value throws here.
                if (string.IsNullOrEmpty(AlvorioWinLib.Common.AppSetting.ConfigGetValue("MinDiskSize")))
                    return 1;
                else
                    return Convert.ToInt32(AlvorioWinLib.Common.AppSetting.ConfigGetValue("MinDiskSize"));
            }
        }

        public bool ForceUseWsdlUrl { get; set; }

        public void InitDB()
        {
            // Looks for the database first in the BasicDB folder next to the startup folder, then
            // in a BasicDB folder inside it. If neither exists, the method throws before touching
            // the current connection.
            string dbfilePath = Application.StartupPath + @"\..\BasicDB\ZJOpenGC.db3";
            if (!File.Exists(dbfilePath))
            {
                dbfilePath = Application.StartupPath + @"\BasicDB\ZJOpenGC.db3";
            }
            if (!File.Exists(dbfilePath))
            {
                throw new Exception("未找到数据库文件");
            }
            // Closes any connection left from an earlier call, since ReloadBasinInfo reruns this
            // method on the same instance.
            db?.CloseConn();
            db = new DB(dbfilePath, "AlvorioBZBTB", ProviderType.Sqlite);

            try
            {
                #region
                string fileFilter = db.ExecuteToString("select ConfigValue from Frame_Config where ConfigName='FileFilter'");
                // An empty FileFilter falls back to SoftWareAreaPrefix, decrypted with its own
                // name as key and given a leading dot; for example, a decrypted prefix "abc" gives
                // FileFilter ".abc".
                if (string.IsNullOrEmpty(fileFilter))
                {
                    fileFilter = db.ExecuteToString("select ConfigValue from Frame_Config where ConfigName='SoftWareAreaPrefix'");
                    FileFilter = "." + DecryptString(fileFilter.ToString(), "SoftWareAreaPrefix");
                }
                else
                    FileFilter = DecryptString(fileFilter.ToString(), "FileFilter");
                //投标保证金CA类型
                fileFilter = db.ExecuteToString("select ConfigValue from Frame_Config where ConfigName='Bid_CA类型'");
                // This value must be stored and must decrypt to an integer. DecryptString returns
                // "" when the row is absent, and int.Parse("") throws, so InitDB then fails with
                // 读取配置库失败.
                Bid_CAType = int.Parse(DecryptString(fileFilter, "Bid_CA类型"));

                //PDF显示码
                fileFilter = db.ExecuteToString("select ConfigValue from Frame_Config where ConfigName='PDF显示码'");
                PdfDisplayCode = DecryptString(fileFilter, "PDF显示码");

                //PDF打开方式
                fileFilter = db.ExecuteToString("select ConfigValue from Frame_Config where ConfigName='PDF打开方式'");
                // OrgPdfOpenType keeps the value as read, while PdfOpenType has a public setter
                // and can be reassigned by callers.
                OrgPdfOpenType = PdfOpenType = DecryptString(fileFilter, "PDF打开方式");

                //用户CA类型 默认195
                fileFilter = db.ExecuteToString("select ConfigValue from Frame_Config where ConfigName='BZT_CAType'");
                BZT_CAType = int.Parse(DecryptString(fileFilter, "BZT_CAType", "195"));

                fileFilter = db.ExecuteToString("select ConfigValue from Frame_Config where ConfigName='BZT_PdfOpenType'");
                BZT_PdfOpenType = DecryptString(fileFilter, "BZT_PdfOpenType", "195");

                //当前软件区域
                fileFilter = db.ExecuteToString("select ConfigValue from Frame_Config where ConfigName='SoftWareArea'");
                SoftWareArea = DecryptString(fileFilter, "SoftWareArea");

                fileFilter = db.ExecuteToString("select ConfigValue from Frame_Config where ConfigName='EconZBFileFilter'");
                // Unlike the settings read through DecryptString, these two are assigned only when
                // a value is stored. On a repeat call an empty row therefore leaves the previous
                // value in place instead of resetting it.
                if (!string.IsNullOrEmpty(fileFilter))
                    EconZBFileFilter = new AlvorioWinLib.Common.Trip3DES().DecryptString(fileFilter, "EconZBFileFilter");

                fileFilter = db.ExecuteToString("select ConfigValue from Frame_Config where ConfigName='EconTBFileFilter'");
                if (!string.IsNullOrEmpty(fileFilter))
                    EconTBFileFilter = new AlvorioWinLib.Common.Trip3DES().DecryptString(fileFilter, "EconTBFileFilter");

                fileFilter = db.ExecuteToString("select ConfigValue from Frame_Config where ConfigName='CADType'");
                CADType = DecryptString(fileFilter, "CADType", "1");

                fileFilter = db.ExecuteToString("select ConfigValue from Frame_Config where ConfigName='AreaAliasName'");
                AreaAliasName = DecryptString(fileFilter, "AreaAliasName");

                fileFilter = db.ExecuteToString("select ConfigValue from Frame_Config where ConfigName='IsShowPBBF'");
                IsShowPBBF = DecryptString(fileFilter, "IsShowPBBF");

                fileFilter = db.ExecuteToString("select ConfigValue from Frame_Config where ConfigName='WordToPdfUrl'");
                WordToPdfUrl = DecryptString(fileFilter, "WordToPdfUrl");

                fileFilter = db.ExecuteToString("select ConfigValue from Frame_Config where ConfigName='ViewHtmlURL'");
                ViewHtmlURL = DecryptString(fileFilter, "ViewHtmlURL");

                fileFilter = db.ExecuteToString("select ConfigValue from Frame_Config where ConfigName='IWebNetMode'");
                // The boolean settings here are true only when the decrypted text is exactly "1";
                // any other value or a missing row gives false.
                IWebNetMode = DecryptString(fileFilter, "IWebNetMode") == "1";

                fileFilter = db.ExecuteToString("select ConfigValue from Frame_Config where ConfigName='SignMode'");
                SignMode = DecryptString(fileFilter, "SignMode");

                fileFilter = db.ExecuteToString("select ConfigValue from Frame_Config where ConfigName='BZT_SignMode'");
                BZT_SignMode = DecryptString(fileFilter, "BZT_SignMode");

                fileFilter = db.ExecuteToString("select ConfigValue from Frame_Config where ConfigName='OrgIWebNetMode'");
                OrgIWebNetMode = DecryptString(fileFilter, "OrgIWebNetMode") == "1";

                fileFilter = db.ExecuteToString("select ConfigValue from Frame_Config where ConfigName='BZT_IWebNetMode'");
                BZT_IWebNetMode = DecryptString(fileFilter, "BZT_IWebNetMode") == "1";

                fileFilter = db.ExecuteToString("select ConfigValue from Frame_Config where ConfigName='IsSetSignTime'");
                IsSetSignTime = DecryptString(fileFilter, "IsSetSignTime") == "1";

                fileFilter = db.ExecuteToString("select ConfigValue from Frame_Config where ConfigName='SwitchSignMode'");
                SwitchSignMode = DecryptString(fileFilter, "SwitchSignMode");

                fileFilter = db.ExecuteToString("select ConfigValue from Frame_Config where ConfigName='H5CommonSetButton'");
                H5CommonSetButton = DecryptString(fileFilter, "H5CommonSetButton");

                fileFilter = db.ExecuteToString("select ConfigValue from Frame_Config where ConfigName='CanOpenCloseFile'");
                CanOpenCloseFile = DecryptString(fileFilter, "CanOpenCloseFile") == "1";
                fileFilter = db.ExecuteToString("select ConfigValue from Frame_Config where ConfigName='IsZhongZhaoProject'");
                IsZhongZhaoProject = DecryptString(fileFilter, "IsZhongZhaoProject")=="1";
                fileFilter = db.ExecuteToString("select ConfigValue from Frame_Config where ConfigName='InitH5PdfOpenType'");
                InitH5PdfOpenType = DecryptString(fileFilter, "InitH5PdfOpenType");
                fileFilter = db.ExecuteToString("select ConfigValue from Frame_Config where ConfigName='EnableCallEdgeFirst'");
                EnableCallEdgeFirst = DecryptString(fileFilter, "EnableCallEdgeFirst") == "1";
                WebServiceIP = Setting("WebServiceIP");
                ShowZhiLiaoIP = Setting("ShowZhiLiaoIP");
                XSDCheckArea = Setting("XSDCheckArea");
                #endregion
                //软件区域文件夹
                DirectoryOpi.Exists(Application.StartupPath + "\\" + SoftWareArea, true);
            }
            catch (Exception ex)
            {
                // Any failure in the reads above, including a missing required number, is rethrown
                // with this message and the original exception as InnerException. Properties
                // assigned before the failure keep their new values.
                throw new Exception("读取配置库失败", ex);
            }
            finally
            {
                // Closes the connection but keeps the DB object in db, which the methods below go
                // on using.
                db.CloseConn();
            }

        }
        /// <summary>
        /// 根据区域获取看标工具的guid
        /// </summary>
        /// <param name="AreaName"></param>
        /// <returns></returns>
        public static string GetDetectionToolCodeByAreaName(string AreaName)
        {
            // Builds the area list afresh from the XML resource. A single quote in the name is
            // doubled so the RowFilter expression stays valid (a'b becomes a''b), and a null name
            // is treated as empty.
            DataView dvArea = GetdvAreaSouse();
            string escapedAreaName = (AreaName ?? "").Replace("'", "''");
            dvArea.RowFilter = "AreaSmallName='" + escapedAreaName + "'";
            // The short name is tried first and the full name only when it matches nothing. With
            // several matches the first row in resource order wins, and no match returns "".
            if (dvArea.Count == 0) dvArea.RowFilter = "AreaName='" + escapedAreaName + "'";
            if (dvArea.Count == 0)
                return "";
            else
                return dvArea[0]["DetectionToolCode"].ToString();
        }

        /// <summary>
        /// Parses the embedded Area XML on each call into a new table whose columns are all
        /// strings. Each ArrayOfArea/Area element becomes one row, and a missing child element
        /// gives "". Because the view belongs to a new table, one caller's RowFilter does not
        /// affect other callers.
        /// </summary>
        public static DataView GetdvAreaSouse()
        {
            DataTable dtArea = new DataTable();
            dtArea.Columns.Add("AreaSmallName");
            dtArea.Columns.Add("AreaCode");
            dtArea.Columns.Add("AreaBM");
            dtArea.Columns.Add("AreaName");
            dtArea.Columns.Add("PlatFormGuid");
            dtArea.Columns.Add("DetectionToolCode");
            dtArea.Columns.Add("TelPhone");

            XmlDocument xd = new XmlDocument();

            xd.LoadXml(Resources.Area);


            XmlNodeList xxList = xd.SelectNodes("ArrayOfArea/Area");
            foreach (XmlNode xn in xxList)
            {
                DataRow dr = dtArea.NewRow();

                dr["AreaSmallName"] = GetNodeValue(xn, "AreaSmallName");
                dr["AreaCode"] = GetNodeValue(xn, "AreaCode");
                dr["AreaName"] = GetNodeValue(xn, "AreaName");
                dr["PlatFormGuid"] = GetNodeValue(xn, "PlatFormGuid");
                dr["AreaBM"] = GetNodeValue(xn, "AreaBM");
                dr["DetectionToolCode"] = GetNodeValue(xn, "DetectionToolCode");
                dr["TelPhone"] = GetNodeValue(xn, "TelPhone");
                dtArea.Rows.Add(dr);
            }
            return dtArea.DefaultView;
        }

        public string GetAllFileFilter(string[] endFilter)
        {
            // Builds a semicolon-terminated list of wildcard patterns, first from FileFilter and
            // then from every non-empty FileSuffix in DQBasicInfo, with one pattern per entry of
            // endFilter.
            string BidFilter = FileFilter;
            string allFileFilter = "";
            foreach (string endF in endFilter)
            {
                // TF and SF get an ".n" prefix, with the first character dropped when the filter
                // contains a dot; other endings are appended directly after the filter. For
                // example, FileFilter ".abc" with endFilter {"TF", "ZF"} gives
                // "*.nabcTF;*.abcZF;".
                if (endF.Equals("TF") || endF.Equals("SF"))
                {
                    string prefix = BidFilter.Contains(".") ? BidFilter.Substring(1) : BidFilter;
                    allFileFilter += "*.n" + prefix + endF + ";";
                }
                else
                    allFileFilter += "*" + BidFilter + endF + ";";
            }
            // When DQBasicInfo cannot be read, GetFileSuffixs returns an empty view, so only the
            // FileFilter patterns are returned.
            DataView dvSuffix = GetFileSuffixs();
            foreach (DataRowView drv in dvSuffix)
            {
                if (!string.IsNullOrEmpty(drv["FileSuffix"].ToString()))
                {
                    BidFilter = drv["FileSuffix"].ToString();
                    foreach (string endF in endFilter)
                    {
                        if (endF.Equals("TF") || endF.Equals("SF"))
                        {
                            string prefix = BidFilter.Contains(".") ? BidFilter.Substring(1) : BidFilter;
                            allFileFilter += "*.n" + prefix + endF + ";";
                        }
                        else
                            allFileFilter += "*" + BidFilter + endF + ";";
                    }
                }
            }
            return allFileFilter;
        }

        public DataView GetFileSuffixs()
        {
            try
            {
                DataView dv = null;
                // Any query failure is swallowed, and an empty DataView without columns is
                // returned instead.
                dv = db.ExecuteDataView("select SoftWareName,FileSuffix from DQBasicInfo");
                return dv;
            }
            catch { return new DataView(); }
            finally
            {
                db.CloseConn();
            }
        }
        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="val"></param>
        /// <param name="Key"></param>
        /// <param name="DefaultVal"></param>
        /// <returns></returns>
        private string DecryptString(object val, string Key, string DefaultVal="")
        {
            // Null or empty input returns DefaultVal as given, without decryption; anything else
            // is decrypted with the setting name as key.
            if (val == null) return DefaultVal;
            else if (string.IsNullOrEmpty(val.ToString())) return DefaultVal;
            else 
                return new AlvorioWinLib.Common.Trip3DES().DecryptString(val.ToString(), Key);
        }
        private static string GetNodeValue(XmlNode node, string NodeName)
        {
            if (node == null)
                return "";
            // Matches child element names case-insensitively and returns the text of the first
            // match; a null node or no match gives "".
            foreach (XmlNode childNode in node.ChildNodes)
            {
                if (childNode.Name.ToLower().Equals(NodeName.ToLower()))
                    return childNode.InnerText;
            }
            return "";
        }
        /// <summary>A setting of Frame_Config (decrypted with its name as key); def when it is not stored.</summary>
        public string Setting(string name, string def = "")
        {
            // Single quotes in the name are doubled before it goes into the SQL text. Any
            // exception, from the query or from decryption, returns def, as does a value that is
            // not stored, and the connection is closed after each call.
            try { return DecryptString(db.ExecuteToString("select ConfigValue from Frame_Config where ConfigName='" + name.Replace("'", "''") + "'"), name, def); }
            catch { return def; }
            finally { db.CloseConn(); }
        }

        /// <summary>
        /// True only when the stored value decrypts to exactly "1"; missing, unreadable or other
        /// values give false.
        /// </summary>
        private bool Flag(string name) { return Setting(name) == "1"; }

        private int Number(string name, int def)
        {
            int n;
            // Falls back to def when the setting is missing or not an integer; for example,
            // Number("FileSize", 50) returns 50 when FileSize is not stored.
            return int.TryParse(Setting(name), out n) ? n : def;
        }

        /// <summary>CA 的使用方式</summary>
        public enum EpCAModeType { EpCAMode_CA, EpCAMode_NoCA, FileMode }

        /// <summary>用户选择的方式（有无 CA）</summary>
        public enum CAModeSelected { Unkown, None, CAMode, NotCAMode }

        /// <summary>软件（工程库）版本，如 1.0</summary>
        public string BanBenHao { get { return Setting("BanBenHao", "1.0"); } }
        /// <summary>
        /// Like BanBenHao above and the properties below, this holds no cache. Each read calls
        /// Setting and runs a query against the configuration file, so all of them need InitDB to
        /// have run.
        /// </summary>
        public string DataFileVersion { get { return Setting("DataFileVersion", "V1.0"); } }
        /// <summary>投标工程文件的扩展名</summary>
        public string ExtendFileName { get { return Setting("ExtendFileName", ".n" + (FileFilter ?? "").TrimStart('.') + "TF"); } }
        /// <summary>
        /// ExtendFileName above defaults to FileFilter, with leading dots trimmed, placed between
        /// ".n" and "TF". ".abc" gives ".nabcTF", and a null FileFilter gives ".nTF".
        /// </summary>
        public int Bid_KeyType { get { return Number("Bid_KeyType", 0); } }
        /// <summary>
        /// Falls back to Bid_CAType, which InitDB loaded, when EBUS_CAType is missing or not
        /// numeric.
        /// </summary>
        public int EBUS_CAType { get { return Number("EBUS_CAType", Bid_CAType); } }
        /// <summary>
        /// The cast does not check range, so a stored number other than 0, 1 or 2 yields a value
        /// matching none of the named EpCAModeType members; a missing value gives EpCAMode_CA.
        /// </summary>
        public EpCAModeType CAModeType { get { return (EpCAModeType)Number("CAModeType", 0); } }
        public string BZT_AppName { get { return Setting("BZT_AppName"); } }
        public string BZT_AppUrl { get { return Setting("BZT_AppUrl"); } }
        public string BZT_CreateTip { get { return Setting("BZT_CreateTip"); } }
        public string CA_CreateTip { get { return Setting("CA_CreateTip"); } }
        /// <summary>加密级别：2 及以上时招标文件必须带加密证书</summary>
        public int JiaMi { get { return Number("JiaMi", 0); } }
        /// <summary>单个文件大小上限（M）</summary>
        public int FileSize { get { return Number("FileSize", 50); } }
        /// <summary>投标文件个数：2 时另生成电子光盘文件</summary>
        public string TBFileCount { get { return Setting("TBFileCount", "1"); } }
        public string TBFileUploadIP { get { return Setting("TBFileUploadIP"); } }
        /// <summary>清单校验的区域代码（打开清单时可按清单版本改）</summary>
        public string XSDCheckArea { get; set; }
        public string IsCopyFromTBFile { get { return Setting("IsCopyFromTBFile"); } }
        /// <summary>会员登录方式：0 登录名，1 CA 证书，2 二者皆可</summary>
        public string IsNeedCADogNum { get { return Setting("IsNeedCADogNum", "1"); } }
        public string IsNeedTBRCertInfo { get { return Setting("IsNeedTBRCertInfo"); } }
        public string IsShowRecord { get { return Setting("IsShowRecord"); } }
        public bool Bid_TB_NeedFilterRoot { get { return Flag("Bid_TB_NeedFilterRoot"); } }
        /// <summary>
        /// Unlike the Flag-based properties, this one and IsSpliteQB default to "1", so a missing
        /// row reads as true.
        /// </summary>
        public bool Bid_TB_NeedUseMapUrl { get { return Setting("Bid_TB_NeedUseMapUrl", "1") == "1"; } }
        public bool BrouseLoadBasicInfo { get { return Flag("BrouseLoadBasicInfo"); } }
        public bool CentralizedConfiguration { get { return Flag("CentralizedConfiguration"); } }
        public bool CheckNetZiLiao { get { return Flag("CheckNetZiLiao"); } }
        public bool IsNeedRelate { get { return Flag("IsNeedRelate"); } }
        public bool IsNeedShowPageNum { get { return Flag("IsNeedShowPageNum"); } }
        public bool IsSpliteQB { get { return Setting("IsSpliteQB", "1") == "1"; } }
        public bool IsUseEpReadFile { get { return Flag("IsUseEpReadFile"); } }
        public bool TechQB { get { return Flag("TechQB"); } }

        /// <summary>导入材料的文件过滤器（打开文件对话框用）</summary>
        public string GetFileFilter(string useZBTempCode, string displayType)
        {
            // The key is built from displayType, so displayType "2" reads FileFilter_2. When that
            // key is not stored, the PDF and Word filter is returned.
            return Setting("FileFilter_" + displayType, "PDF文件(*.pdf)|*.pdf|Word文档(*.doc;*.docx)|*.doc;*.docx");
        }

        /// <summary>导入材料的大小上限（M）</summary>
        public int GetFileSizeLimit(string useZBTempCode, string displayType, string fileCatalog)
        {
            // Uses a two-level fallback: FileSize_ plus displayType first, then FileSize, which
            // itself defaults to 50.
            return Number("FileSize_" + displayType, FileSize);
        }

        /// <summary>开标一览表的项目（KaiBiaoInfo：KeyName、Attribute ...），按区域、标段类型（或范本）与项目类型</summary>
        public DataView GetKaiBiaoInfo(string area, string dqInfo, string typeKey, string xmType)
        {
            try
            {
                // Rows whose Area, DQ or XMType is empty match any value, while TypeKey must match
                // exactly. Null dqInfo, typeKey and xmType are passed as "", and since there is no
                // catch, query errors reach the caller.
                return db.ExecuteDataView("select * from KaiBiaoInfo where (Area=@p0 or Area='') and (DQ=@p1 or DQ='') and TypeKey=@p2 and (XMType=@p3 or XMType='') order by ID",
                    new System.Data.Common.DbParameter[] { new System.Data.SQLite.SQLiteParameter("@p0", area), new System.Data.SQLite.SQLiteParameter("@p1", dqInfo ?? ""),
                        new System.Data.SQLite.SQLiteParameter("@p2", typeKey ?? ""), new System.Data.SQLite.SQLiteParameter("@p3", xmType ?? "") });
            }
            finally { db.CloseConn(); }
        }

        /// <summary>本软件能打开其文件的其他软件（地区编码 SoftWare）</summary>
        public DataView GetSoftWares()
        {
            // The column is renamed to SoftWare. On failure the returned view still has a SoftWare
            // column, so callers reading it see no rows rather than a missing column.
            try { return db.ExecuteDataView("select SoftWareName as SoftWare, FileSuffix from DQBasicInfo"); }
            catch { return new DataView(new DataTable { Columns = { "SoftWare" } }); }
            finally { db.CloseConn(); }
        }

        /// <summary>各地区软件（DQBasicInfo 的行，列 SoftWareName、FileSuffix）；softWareName 不为空时只取该软件</summary>
        public System.Collections.IList SoftWameAreaInfo(string softWareName)
        {
            // Filters by the name with its single quotes doubled and returns the matching
            // DataRowView objects as a list.
            DataView dv = GetFileSuffixs();
            if (!string.IsNullOrEmpty(softWareName))
                dv.RowFilter = "SoftWareName='" + softWareName.Replace("'", "''") + "'";
            return dv.Cast<DataRowView>().ToList();
        }

        /// <summary>软件区域（或其全称）对应的地区编码（AreaBM）；没有时为空</summary>
        public static string GetSoftWareArea(string area, DataView dvArea)
        {
            // Compares exactly and case-sensitively against both the short and the full name and
            // returns the first match's AreaBM. GetSoftWareName below, by contrast, compares
            // AreaBM ignoring case.
            foreach (DataRowView row in dvArea)
                if (row["AreaSmallName"].ToString() == area || row["AreaName"].ToString() == area)
                    return row["AreaBM"].ToString();
            return "";
        }

        /// <summary>地区编码（AreaBM）对应的软件名称；没有时为空</summary>
        public static string GetSoftWareName(string areaBM, DataView dvArea)
        {
            foreach (DataRowView row in dvArea)
                if (row["AreaBM"].ToString().Equals(areaBM, StringComparison.OrdinalIgnoreCase))
                    return row["AreaName"].ToString();
            return "";
        }

        /// <summary>记录最近打开的工程（同一文件只留最近一次）</summary>
        public void RecordOpenProjectInfo(string gcbh, string fileName)
        {
            try
            {
                // Deleting the earlier row for the same FilePath before inserting keeps one row
                // per file, holding the latest GCBH and time. OpenTime is local time stored as
                // yyyy-MM-dd HH:mm:ss text, and errors are not caught.
                db.ExecuteNonQuery("delete from OpenProjectInfo where FilePath=@p0", new System.Data.Common.DbParameter[] { new System.Data.SQLite.SQLiteParameter("@p0", fileName) });
                db.ExecuteNonQuery("insert into OpenProjectInfo (GCBH, FilePath, OpenTime) values (@p0, @p1, @p2)", new System.Data.Common.DbParameter[] {
                    new System.Data.SQLite.SQLiteParameter("@p0", gcbh), new System.Data.SQLite.SQLiteParameter("@p1", fileName),
                    new System.Data.SQLite.SQLiteParameter("@p2", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")) });
            }
            finally { db.CloseConn(); }
        }

        /// <summary>按工程的地区（与范本）重新读取设置</summary>
        public void ReloadBasinInfo(string dqInfo, string useZBTempCode = "")
        {
            // Reruns InitDB, which closes the current connection, reopens the file and rereads
            // every cached setting. Properties that read through Setting pick up changes on their
            // next read anyway.
            InitDB();
        }

        /// <summary>
        /// 打开工程队列
        /// </summary>
        /// <returns></returns>
        public DataView OpenFBList()
        {
            try
            {
                DataView dv = null;
                // Any query failure returns an empty DataView with no columns.
                dv = db.ExecuteDataView("select * from AllowFBList");
                return dv;
            }
            catch { return new DataView(); }
            finally
            {
            }
        }
    }
}
