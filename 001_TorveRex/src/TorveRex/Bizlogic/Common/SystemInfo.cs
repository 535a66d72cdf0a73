/*
 * Gathers facts about the machine and installed software. It finds which Word or WPS suite is
 * installed and where, decides whether Office-based editing and file types are offered, and tests
 * whether an Access file opens with a password. It also produces diagnostic strings such as the
 * Windows product name, MAC addresses, the MDAC version and a hashed listing of program files.
 * Word detection probes registry keys from newest to oldest and returns at the first key whose
 * Path holds an existing WINWORD.exe. GetOfficeVersion, IsAllowEdit, GetSupportOfficePrefx and
 * GetFilter all build on that probe.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.Management;

using TorveRex.Bizlogic.Common;
using TorveRex.Bizlogic.global;

using Microsoft.Win32;


namespace TorveRex.Bizlogic.Common {
    public class SystemInfo {
        /// <summary>
        /// 返回当前office版本
        /// </summary>
        /// <returns></returns>
        public static string GetOfficeVersion() {
            try {


                // Word is checked before WPS. The Word code gets a prefix, so "10" becomes
                // "Office2010", while WPS gives "WPSOffice" because GetInstallWPSVersion returns
                // only "Office" or "". Any exception is logged and yields "".
                string ver = GetInstallWordVersion();
                if (!string.IsNullOrEmpty(ver)) return "Office20" + ver;

                ver = GetInstallWPSVersion();
                if (!string.IsNullOrEmpty(ver)) return "WPS" + ver;
            }
            catch (Exception ex) {
                Golobal.Log.Error("获取当前Office版本出错", ex);
            }
            return "";
        }

        public static bool IsAllowEdit() {
            // Editing needs both ComFunction.CanWord2PDF and a detected suite other than
            // Office2003; "WPSOffice" passes.
            if (!ComFunction.CanWord2PDF) {
                return false;
            }
            else {
                string version = GetOfficeVersion();
                if (string.IsNullOrEmpty(version) || version == "Office2003")
                    return false;
                else
                    return true;
            }
        }

        public static string AllowEditMsg() {
            string msg = "";
            // The message is empty when editing is allowed, so "" means no warning is needed.
            if (!IsAllowEdit())
                msg = "您的Office版本不支持此功能,请升级至Office2007或以上版本";
            return msg;
        }


        /// <summary>
        /// 查看当前office的版本
        /// </summary>
        /// <returns></returns>
        public static string GetInstallWordVersion() {
            string[] result = GetInstallWordFilePathAndVersion();
            // Both wrappers rerun the full registry probe. Index 0 is the version code and index 1
            // is the full WINWORD.exe path, and both are "" when nothing is found.
            return result[0];
        }

        public static string GetInstallWordPath() {
            string[] result = GetInstallWordFilePathAndVersion();
            return result[1];
        }

        /// <summary>
        /// 已安装word的版本及路径
        /// </summary>
        /// <returns>分别为版本号、路径</returns>
        public static string[] GetInstallWordFilePathAndVersion() {
            // Each probe appends "WINWORD.exe" to the key's Path value, so Path must end with a
            // directory separator. A missing Path value tests the empty string, which never exists
            // as a file, and the probe moves on.
            RegistryKey hklm = Registry.LocalMachine;

            #region 2016

            // The current user's key is checked first. The Wow6432Node machine key is read only
            // when the user key is absent, not when the user key exists without a valid path.
            RegistryKey key16CU = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Office\\16.0\\Word");
            if (key16CU != null) {
                if (File.Exists(key16CU.GetValue("Path") == null ? "" : key16CU.GetValue("Path").ToString() + "WINWORD.exe")) {
                    return new string[] { "13", key16CU.GetValue("Path").ToString() + "WINWORD.exe" };
                }
            }
            else
            {
                key16CU = hklm.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\Office\16.0\Word\InstallRoot\");
                if (key16CU != null)
                {
                    if (File.Exists(key16CU.GetValue("Path") == null ? "" : key16CU.GetValue("Path").ToString() + "WINWORD.exe")) {
                        return new string[] { "13", key16CU.GetValue("Path").ToString() + "WINWORD.exe" };
                    }
                }
            }

            #endregion

            #region 2013

            RegistryKey key13CU = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Office\\15.0\\Word");
            if (key13CU != null) {
                if (File.Exists(key13CU.GetValue("Path") == null ? "" : key13CU.GetValue("Path").ToString() + "WINWORD.exe")) {
                    return new string[] { "13", key13CU.GetValue("Path").ToString() + "WINWORD.exe" };
                }
            }
            else
            {
                key13CU = hklm.OpenSubKey(@"SOFTWARE\Wow6432Node\Microsoft\Office\15.0\Word\InstallRoot\");
                if (key13CU != null)
                {
                    if (File.Exists(key13CU.GetValue("Path") == null ? "" : key13CU.GetValue("Path").ToString() + "WINWORD.exe")) {
                        return new string[] { "13", key13CU.GetValue("Path").ToString() + "WINWORD.exe" };
                    }
                }
            }

            #endregion

            #region 2010

            // For the 14.0, 12.0 and 11.0 keys, only the machine-wide key is read, without the
            // Wow6432Node view.
            RegistryKey key10 = hklm.OpenSubKey(@"SOFTWARE\Microsoft\Office\14.0\Word\InstallRoot\");
            if (key10 != null) {
                if (File.Exists(key10.GetValue("Path") == null ? "" : key10.GetValue("Path").ToString() + "WINWORD.exe")) {
                    return new string[] { "10", key10.GetValue("Path").ToString() + "WINWORD.exe" };
                }
            }
            #endregion

            #region 2007

            RegistryKey key07 = hklm.OpenSubKey(@"SOFTWARE\Microsoft\Office\12.0\Word\InstallRoot\");

            if (key07 != null) {
                if (File.Exists(key07.GetValue("Path") == null ? "" : key07.GetValue("Path").ToString() + "WINWORD.exe")) {
                    return new string[] { "07", key07.GetValue("Path").ToString() + "WINWORD.exe" };
                }
            }

            #endregion

            #region 2003

            RegistryKey key03 = hklm.OpenSubKey(@"SOFTWARE\Microsoft\Office\11.0\Word\InstallRoot\");
            if (key03 != null) {
                if (File.Exists(key03.GetValue("Path") == null ? "" : key03.GetValue("Path").ToString() + "WINWORD.exe")) {
                    return new string[] { "03", key03.GetValue("Path").ToString() + "WINWORD.exe" };
                }
            }
            #endregion

            #region 新格式注册表键值

            // As a last resort, the App Paths entry for Winword.exe is read and the version is
            // taken from the install folder's last segment. For example, a Path ending
            // "\Office14\" is trimmed to "Office14", lower-cased and stripped of "office" to give
            // "14", which maps to "10". Segments not listed in the switch are returned as they
            // stand.
            RegistryKey keyNew = hklm.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\Winword.exe\");
            if (keyNew != null) {
                if (File.Exists(keyNew.GetValue("Path") == null ? "" : keyNew.GetValue("Path").ToString() + "WINWORD.exe")) {
                    string version = "10";
                    try {
                        string path = keyNew.GetValue("Path").ToString().TrimEnd('\\');
                        version = path.Substring(path.LastIndexOf("\\") + 1).ToLower().Replace("office", "");
                        switch (version) {
                            case "16":
                                version = "16";
                                break;
                            case "15":
                                version = "13";
                                break;
                            case "14":
                                version = "10";
                                break;
                            case "12":
                                version = "07";
                                break;
                            case "11":
                                version = "03";
                                break;
                        }
                    }
                    catch
                    {
                    }
                    return new string[] { version, keyNew.GetValue("Path").ToString() + "WINWORD.exe" };
                }
            }
            
            #endregion
            
            // Both entries empty means no Word install was found.
            return new string[] { "", "" };
        }

        /// <summary>
        /// 查看当前wps的版本
        /// </summary>
        /// <returns></returns>
        public static string GetInstallWPSVersion() {
            RegistryKey hklm = Registry.LocalMachine;
            // WPS counts as installed when the machine-wide common key, or failing that the
            // current user's, exists and has at least one subkey. No version number is read.
            RegistryKey key = hklm.OpenSubKey(@"SOFTWARE\Kingsoft\Office\6.0\common\");
            if (key == null || key.SubKeyCount == 0) {
                key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Kingsoft\\Office\\6.0\\common\\");
            }
            if (key == null || key.SubKeyCount == 0) {
                return "";
            }
            return "Office";
        }

        /// <summary>
        /// 根据office返回支持的文件类型
        /// </summary>
        /// <returns></returns>
        public static string GetSupportOfficePrefx() {
            // Returns the doc, docx, xls and xlsx wildcards only for the 2007, 2010, 2013 or 2016
            // codes, or for any WPS result. Anything else yields "", including unmapped App Paths
            // folders.
            if (!ComFunction.CanWord2PDF) {
                return "";
            }
            string version = GetOfficeVersion();
            if (string.IsNullOrEmpty(version) || version == "Office2003")
                return "";
            else if (version == "Office2010" || version == "Office2007" || version == "Office2013" ||version== "Office2016")
                return "*.doc;*.docx;*.xls;*.xlsx;";
            else if (version.StartsWith("WPS"))
                return "*.doc;*.docx;*.xls;*.xlsx;";
            return "";
        }

        public static string GetFilter(string otherFilter) {
            string fileter = GetSupportOfficePrefx() + otherFilter;
            // Builds a file-dialog filter from a display part and a pattern part. For example,
            // otherFilter "*.pdf;" with Office supported gives the label with
            // "(*.doc,*.docx,*.xls,*.xlsx,*.pdf,)" and then the pattern
            // "*.doc;*.docx;*.xls;*.xlsx;*.pdf;".
            return "支持文件类型(" + fileter.Replace(";", ",") + ")|" + fileter;
        }

        /// <summary>
        /// 是否保存为PDf
        /// </summary>
        /// <returns></returns>
        public static bool IsWordSaveAsPdf() {
            // This checks Word alone, unlike GetOfficeVersion, so a machine with only WPS returns
            // false.
            string version = GetInstallWordVersion();
            if (string.IsNullOrEmpty(version) || version == "03")
                return false;
            return true;
        }

        /// <summary>
        /// 判断是否加密的access，在注册表中查看
        /// </summary>
        /// <param name="TestAccess"></param>
        /// <returns></returns>
        public static bool IsRegedAccdb(string TestAccess, string passWord) {
            RegistryKey hklm = Registry.LocalMachine;
            // The test runs only when the ACE 12.0 OLE DB provider class is registered. Otherwise
            // it returns false without touching the file.
            RegistryKey key03 = hklm.OpenSubKey(@"SOFTWARE\Classes\Microsoft.ACE.OLEDB.12.0\");
            if (key03 != null)//这个key不存在，不要试验了。
            {
                OleDbConnection objConnection = null;
                try {
                    OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder();
                    builder.Provider = "Microsoft.ACE.OLEDB.12.0";
                    builder.DataSource = TestAccess;
                    builder["Jet OLEDB:Database Password"] = passWord;
                    string myConnection = builder.ConnectionString;
                    objConnection = new OleDbConnection();
                    
                    objConnection.ConnectionString = myConnection;
                    // Reaching the end means the file opened with this password. An
                    // InvalidOperationException gives false, while other exception types propagate
                    // after the connection is closed.
                    objConnection.Open();
                    
                } catch (InvalidOperationException)//现在会报这个异常   ADODB.Connection1.4
                {
                    return false;
                }
                finally {
                    if (objConnection != null)
                        objConnection.Close();
                }
                return true;//如果没有注册，这里是不能跑的
            }
            else {
                return false;
            }
        }

        /// <summary>
        /// CA的类型，现在有四种
        /// </summary>
        /// <returns></returns>
        public static string GetCAType() {

            var appKey = BasicDB.Instance;

            string text = "";
            // Codes 1 to 3 map to fixed names, and any other value is returned as its number, so 4
            // gives "4".
            switch (appKey.Bid_CAType) {
                case 1:
                    text = "LNCA";
                    break;
                case 2:
                    text = "CFCA";
                    break;
                case 3:
                    text = "JSCA";
                    break;
                default:
                    text = appKey.Bid_CAType.ToString();
                    break;
            }
            return text;
        }

        /// <summary>
        /// 服务url
        /// </summary>
        /// <returns></returns>
        public static string GetTBFileServiceUrl() {
            var appKey = BasicDB.Instance;

            return appKey.WebServiceIP;
        }

        /// <summary>
        /// 会员系统URL
        /// </summary>
        /// <returns></returns>
        public static string GetTBHySystemUrl() {
            var appKey = BasicDB.Instance;

            return appKey.HuiYuanIP;
        }

        /// <summary>
        /// 服务url
        /// </summary>
        /// <returns></returns>
        public static string GetTBZhiLiaoUrl() {
            var appKey = BasicDB.Instance;

            return appKey.ShowZhiLiaoIP;
        }

        /// <summary>
        ///产品名称
        /// </summary>
        /// <returns></returns>
        public static string GetProductName() {
            RegistryKey hklm = Registry.LocalMachine;
            string productName = "";
            string currentBuild = "";
            try {
                RegistryKey winKey = hklm.OpenSubKey(@"Software\Microsoft\Windows NT\CurrentVersion");
                // A missing key or value throws here and is rethrown. On success the result is the
                // product name followed by the build number in parentheses.
                productName = winKey.GetValue("ProductName").ToString();
                currentBuild = winKey.GetValue("CurrentBuild").ToString();
            }
            catch (Exception ex) {
                productName = "";
                throw ex;
            }
            return productName + "(" + currentBuild + ")";
        }

        /// <summary>
        /// MAC地址
        /// </summary>
        /// <returns></returns>
        public static string GetMac() {
            string strMac = string.Empty;
            try {
                ManagementClass MC;
                MC = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection Nic_Collection = MC.GetInstances();
                foreach (ManagementObject Nic_Object in Nic_Collection) {
                    // Only IP-enabled adapters contribute, and each address is followed by three
                    // spaces, so the result ends with that separator. With no such adapter the
                    // result is "".
                    if ((bool)Nic_Object["IPEnabled"] == true) {
                        strMac = strMac + Nic_Object["MacAddress"].ToString() + "   ";
                    }
                }
            }
            catch (Exception ex) {
                strMac = "";
                throw ex;
            }
            return strMac;
        }

        /// <summary>
        /// 获得文件版本信息
        /// </summary>
        /// <returns></returns>
        public static string GetComponent(string dllPath, string[] ExpPath) {
            // Lists every file below dllPath recursively and skips any whose relative name
            // contains one of the ExpPath substrings. Each line holds the relative name, a "(file
            // version)" for .dll files, ":" and the file hash, or a space when hashing fails. The
            // MD5 of the whole listing is then prepended as the first line. For example, dllPath
            // "C:\app\" and file "C:\app\x\a.dll" give the name "x\a.dll". A missing folder makes
            // GetFiles throw.
            DirectoryInfo folder = new DirectoryInfo(dllPath);
            if (folder == null)
                return "";
            string[] flat = Directory.GetFiles(dllPath, "*.*", SearchOption.AllDirectories);
            string component = "";

            foreach (string fileName in flat)
            {
                string shortName = fileName.Substring(dllPath.Length);
                bool isExceptFile = false;
                foreach (string filter in ExpPath)
                {
                    if (shortName.Contains(filter))
                    {
                        isExceptFile = true;
                        break;
                    }
                }
                if (isExceptFile)
                {
                    continue;
                }
                component += shortName;
                if (shortName.ToLower().EndsWith(".dll"))
                {
                    component += "(" + FileVersionInfo.GetVersionInfo(fileName).FileVersion + ")";
                }
                component += ":";
                try
                {
                    component += FileOpi.HashFile(fileName);
                }
                catch
                {
                    component += " ";
                }
                component += "\r\n";
            }
            string fileMd5 = ComFunction.GetMD5(component);
            component = "所有文件的md5:" + fileMd5 + "\r\n" + component;
            GC.Collect();
            return component;
        }
        /// <summary>
        /// MDac版本
        /// </summary>
        /// <returns></returns>
        public static string GetMDAC() {
            RegistryKey hklm = Registry.LocalMachine;

            string version = "";
            try {
                RegistryKey mdacKey = hklm.OpenSubKey(@"Software\Microsoft\DataAccess");
                // A missing key or value is caught and gives "".
                version = mdacKey.GetValue("Version").ToString();
            }
            catch {
                version = "";
            }
            return version;
        }

        /// <summary>
        /// 当前软件可用的交易模板
        /// </summary>
        /// <returns></returns>
        public static string GetUseTemplateCode() {
            string templateList =null;
            // Appends each row's FBCode followed by CRLF. Since null plus a string is that string,
            // the first row starts the text, and an empty view returns null rather than "".
            DataView view = BasicDB.Instance.OpenFBList();
            foreach (DataRowView row in view) {
                templateList += row["FBCode"]?.ToString() + "\r\n";
            }

            return templateList;
        }
    }
}
