/*
 * Handles a desktop client's file work: packing a project into a password-protected zip,
 * registering file-type associations under HKEY_CLASSES_ROOT, recording an install stamp, fetching
 * component DLLs and exchanging a JSON message file. The three dictionary-driven methods return a
 * two-item list whose first entry is "N" on success and "Y" on failure, with the second holding a
 * code or message. InstallFile loads the configuration field before calling the private
 * registration helpers, which all read it. RegFile sets IsRegFile, and InstallFile checks it
 * afterwards to decide whether to tell the shell that associations changed.
 */
using System;
using System.Configuration;
using Microsoft.Win32;
using QuaroNex.Bizlogic;
using System.Reflection;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Globalization;
using log4net;
using System.IO;
using System.Windows.Forms;
using QuaroNex.Entity;
using System.Text;
using AlvorioWinLib.Common;
using ZipFile = Alvorio.ZTB.QingBiao.Common.ZipFile;
using JSONHelper = Alvorio.ZTB.QingBiao.Common.JSONHelper;
using InteraInfo = Alvorio.ZTB.QingBiao.Common.InteraInfo;

namespace QuaroNex
{
    public class Functions
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(Functions).GetType());
        /// <summary>
        /// Set to true by RegFile only when it actually rewrites an extension or ProgID key.
        /// Nothing here resets it, so once set it stays true for later InstallFile calls on the
        /// same instance.
        /// </summary>
        private bool IsRegFile = false;
        /// <summary>
        /// Loaded by InstallFile from appPath's exe config and null before that. GetProjectFilter,
        /// GetProjectRegName, RegFile and PersonalRegFileByAreaAliasName all read it.
        /// </summary>
        private Configuration configuration;

        //系统层面刷新程序图标缓存
        [DllImport("shell32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern void SHChangeNotify(uint wEventId, uint uFlags, IntPtr dwItem1, IntPtr dwItem2);

        /// <summary>
        /// These are passed to SHChangeNotify. SHCNE_ASSOCCHANGED with SHCNF_FLUSH makes Explorer
        /// reload file-type icons, and the call returns only after the notification has been
        /// handled.
        /// </summary>
        public const uint SHCNE_ASSOCCHANGED = 0x8000000;
        public const uint SHCNF_IDLIST = 0x0000;
        public const uint SHCNF_FLUSH = 0x1000;
        /// <summary>
        /// Requires the keys DestinationFile, SourceFile, TempFolder and OpenFileTempName. A
        /// missing key throws KeyNotFoundException before any file is touched.
        /// </summary>
        public List<string> SaveProject(Dictionary<string, string> map)
        {
            string DestinationFilePath = map["DestinationFile"];
            string SourceFilePath = map["SourceFile"];
            string GlobalTempFolder = map["TempFolder"];
            string OpenDialogFileTemp = map["OpenFileTempName"];
            DirectoryOpi.TruncateDirPath(GlobalTempFolder, true);//用于创建临时文件夹
            //生成新的etb文件
            string NewSourceFilePath = GlobalTempFolder + "\\" + Path.GetExtension(SourceFilePath); //用于生成新的模板文件
            // The copy is named only by the source's extension. For SourceFile C:\a\proj.etb and
            // TempFolder C:\t, the copy is C:\t\.etb.
            FileOpi.Copy(SourceFilePath, NewSourceFilePath, true);

            // The zip is built inside the OpenFileTempName folder. For D:\open, it is
            // D:\open\.zip.
            string DestinationFilePath_tmp = OpenDialogFileTemp + "\\" + ".zip"; //用于生成新的压缩包
            try
            {
                // If deleting the old zip throws, for example because it is locked, the code
                // switches to tmp2-.zip. An exception while deleting that fallback is not caught
                // here.
                FileOpi.Delete(DestinationFilePath_tmp);//删除原有的压缩文件
            }
            catch (Exception)
            {
                //删除失败则重命名该压缩包
                DestinationFilePath_tmp = OpenDialogFileTemp + "\\" + "tmp2-" + ".zip";//临时生成的压缩文件
                FileOpi.Delete(DestinationFilePath_tmp);//临时生成的压缩文件
            }
            // Copies the User folder into the temp folder, so both paths handed to MakeZipFile sit
            // under the temp root passed as its first argument.
            DirectoryOpi.Copy(OpenDialogFileTemp + "\\" + "User", GlobalTempFolder, true);
            ZipFile zipfile = new ZipFile();
            zipfile.MakeZipFile(GlobalTempFolder + "\\", new string[] { NewSourceFilePath, GlobalTempFolder + "\\" + "User" }, DestinationFilePath_tmp, 0, "ZIP_PASSWORD_PLACEHOLDER", "", true, true); //生成压缩包
            DirectoryOpi.TruncateDirPath(GlobalTempFolder, false);//用于删除临时文件夹
                                                                                //计算原始dest文件的散列   
            string DestinationMD5 = FileOpi.HashFile(DestinationFilePath_tmp);//用于计算指定MD5字符串
            // The zip is copied next to the destination with "tmp" appended (proj.etbp becomes
            // proj.etbptmp). The copy's hash is then compared with the original's, so a damaged
            // copy is caught before the real destination is touched. A mismatch returns "Y" with
            // code 0x0018 and leaves the existing destination in place.
            FileOpi.Copy(DestinationFilePath_tmp, DestinationFilePath + "tmp", true);
            string DestinationMD5Temp = FileOpi.HashFile(DestinationFilePath + "tmp");//计算拷贝文件的MD5值
            if (DestinationMD5Temp != DestinationMD5)
            {
                logger.Error("设置保存地址【E:\\temp\\test.etbp]的MD5,原值：" + DestinationMD5 + ";现值：" + DestinationMD5Temp);
                return new List<string> { "Y", "0x0018" }; //文件拷贝出现异常！
            }
            /* 删除目标文件失败 */
            try
            {
                FileOpi.Delete(DestinationFilePath);//删除原有的压缩文件
                // Waits up to 50 × 100 ms, about 5 seconds, for the deleted destination to
                // disappear. File.Move throws if the target still exists.
                for (int index = 1; File.Exists(DestinationFilePath) && index <= 50; index++)
                { Thread.Sleep(100); }
                // The move puts the new content in place. If this or any delete in the block
                // throws, the method returns "Y" with the message, and any file not yet moved or
                // deleted stays where it is.
                File.Move(DestinationFilePath + "tmp", DestinationFilePath);
                FileOpi.Delete(DestinationFilePath_tmp);//删除压缩文件
                FileOpi.Delete(NewSourceFilePath);//删除临时对话框文件/////
            }
            catch (Exception ex)
            {
                logger.Error("文件转移，删除源文件[" + DestinationFilePath + "]失败:" + ex);
                return new List<string> { "Y", "文件转移，删除源文件[" + DestinationFilePath + "]失败:" };
            }

            string ResultFlag = "";

            // On success the second entry is empty.
            return new List<string> { "N", ResultFlag };

        }
        //安装Etbp到电脑
        public List<string> InstallFile(Dictionary<string, string> map)
        {
            // The keys validFormat, OpenFileFilter, fileView, appPath and all six icon keys must
            // be present, or KeyNotFoundException is thrown.
            string validFormat = map["validFormat"];
            string openFileFilter = map["OpenFileFilter"];
            string fileView = map["fileView"];
            string appPath = map["appPath"];
            string ztbzbIcon = map["ztbzbIcon"];
            string ztbdyIcon = map["ztbdyIcon"];
            string ztbbdIcon = map["ztbbdIcon"];
            string ztbTbIcon = map["ztbTbIcon"];
            string ztbNTbIcon = map["ztbNTbIcon"];
            string ztbEtbpIcon = map["ztbEtbpIcon"];
            // OpenExeConfiguration reads appPath's .config file. This must happen before any
            // registration call, because every RegFile path reads the configuration.
            configuration = ConfigurationManager.OpenExeConfiguration(appPath);//读取客户端配置文件

            // The install stamp is written before registration. An exception thrown here escapes
            // InstallFile, so no associations are registered.
            RecordGuidAndInstallationTime();

            // validFormat and OpenFileFilter are parallel ★-separated lists. "A★B" with ".x★.y"
            // registers alias A with filter .x and alias B with .y. OpenFileFilter needs at least
            // as many parts as validFormat, or indexing throws.
            if (validFormat.Contains("★"))
            {
                string[] aliasnames = validFormat.Split('★');
                string[] fileviews = openFileFilter.Split('★');
                for (int i = 0; i < aliasnames.Length; i++)
                {
                    RegFileByAreaAliasName(aliasnames[i], fileviews[i], fileView, appPath, ztbzbIcon, ztbdyIcon
                        , ztbbdIcon, ztbTbIcon, ztbNTbIcon, ztbEtbpIcon);
                }
            }
            else
            {
                RegFileByAreaAliasName(validFormat, openFileFilter, fileView, appPath, ztbzbIcon, ztbdyIcon
                    , ztbbdIcon, ztbTbIcon, ztbNTbIcon, ztbEtbpIcon);
            }

            //刷新桌面更新Etbp图标为ETBP自定义
            if (IsRegFile && Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                // The refresh is skipped when every key was already current, because IsRegFile is
                // then still false.
                SHChangeNotify(SHCNE_ASSOCCHANGED, SHCNF_FLUSH, IntPtr.Zero, IntPtr.Zero);
            }
            string ResultFlag = "";

            // Returns "N" even if individual registrations failed, because RegFile only logs its
            // errors.
            return new List<string> { "N", ResultFlag };
        }


        //根据AreaAliasName注册文件
        private void RegFileByAreaAliasName(string AreaAliasName, string FileFilter, string FileViewPath, string EXEPath, string ZBIcon, string DYIcon,
            string BDIcon, string TBIcon, string nTBIcon, string EtbpIcon)
        {
            ////开发专家
            RegFile(FileFilter + ".eptlc", AreaAliasName + "_Eptlc", ZBIcon, FileViewPath);
            // FileFilter is a prefix, not a full extension. With filter ".abc" and alias A, the
            // extension key ".abc.eptlcs" is pointed at ProgID "A_Eptlcs". FileViewPath becomes
            // the open command.
            RegFile(FileFilter + ".eptlcs", AreaAliasName + "_Eptlcs", ZBIcon, FileViewPath);
            RegFile(FileFilter + ".bepoint3", AreaAliasName + "_Bepoint3", ZBIcon, FileViewPath);
            RegFile(FileFilter + ".btline3", AreaAliasName + "_Btline3", DYIcon, FileViewPath);
            RegFile(FileFilter + ".btline3s", AreaAliasName + "_Btline3s", DYIcon, FileViewPath);
            RegFile(FileFilter + ".bpbduty", AreaAliasName + "_bpbduty", BDIcon, FileViewPath);

            //Eplan客户端
            string projectFilter = GetProjectFilter();
            string projectRegName = GetProjectRegName(projectFilter);
            // Project files open with EXEPath rather than FileViewPath.
            RegFile(projectFilter, AreaAliasName + projectRegName, EtbpIcon, EXEPath);
            // Both calls share one extension key, so this call repoints it from the alias-prefixed
            // ProgID to the bare one. On later runs, RegFile's project check sees the bare name
            // and leaves the extension alone for the alias-prefixed call. Both ProgID keys still
            // get an icon and an open command.
            RegFile(projectFilter, projectRegName, EtbpIcon, EXEPath);
            //终端排号
            RegFile(FileFilter + ".btline5pro", AreaAliasName + "_Btline5ProTdpLable", TBIcon, FileViewPath);
            // .btline5s shares the ProgID registered for .btline5pro on the line above.
            RegFile(FileFilter + ".btline5s", AreaAliasName + "_Btline5ProTdpLable", TBIcon, FileViewPath);
            // Replace only has an effect when FileFilter contains ".btline5pro": "x.btline5pro"
            // becomes "x.btline5prosys.btline5pro". Otherwise this targets the same key and ProgID
            // as the first .btline5pro call, and RegFile finds them current.
            RegFile(FileFilter.Replace(".btline5pro", ".btline5prosys") + ".btline5pro", AreaAliasName + "_Btline5ProTdpLable"
                , TBIcon, FileViewPath);

            // When FileFilter lacks ".btline5pro", this uses the same extension key as the plain
            // .btline5pro call but a different ProgID. The extension therefore ends up pointing at
            // _Btline5ProCDTdpLable. The next call does the same for .btline5s with
            // _Btline5SCDTdpLable.
            RegFile(FileFilter.Replace(".btline5pro", ".epline5pro") + ".btline5pro", AreaAliasName + "_Btline5ProCDTdpLable"
                , nTBIcon, FileViewPath);
            RegFile(FileFilter.Replace(".btline5pro", ".epline5pro") + ".btline5s", AreaAliasName + "_Btline5SCDTdpLable"
                , nTBIcon, FileViewPath);

            //公式设置保存路路径与文件图标路径
            PersonalRegFileByAreaAliasName(AreaAliasName, FileFilter, FileViewPath, EXEPath, ZBIcon, DYIcon,
            BDIcon, TBIcon, nTBIcon, EtbpIcon);
        }

        //根据AreaAliasName个性化注册文件
        private void PersonalRegFileByAreaAliasName(string AreaAliasName, string FileFilter, string FileViewPath, string EXEPath, string ZBIcon, string DYIcon,
            string BDIcon, string TBIcon, string nTBIcon, string EtbpIcon)
        {
            // Each appSetting present in the config adds registrations, and each absent one is
            // skipped. These calls run after the fixed ones, so an extension registered both ways
            // ends up with the ProgID set here.
            if (configuration.AppSettings.Settings["Eptlc"] != null)//开发专家
            {
                // Here the setting's value is a list of extensions, and the ProgID name is fixed.
                RegFileByAppSettings(configuration.AppSettings.Settings["Eptlc"].Value, AreaAliasName + "_Eptlc", ZBIcon, FileViewPath);
            }
            if (configuration.AppSettings.Settings["Btline3"] != null)
            {
                RegFileByAppSettings(configuration.AppSettings.Settings["Btline3"].Value, AreaAliasName + "_Btline3", DYIcon, FileViewPath);
            }
            if (configuration.AppSettings.Settings["Eptlcs"] != null)
            {
                RegFileByAppSettings(configuration.AppSettings.Settings["Eptlcs"].Value, AreaAliasName + "_Eptlcs", ZBIcon, FileViewPath);
            }
            if (configuration.AppSettings.Settings["Btline3s"] != null)
            {
                RegFileByAppSettings(configuration.AppSettings.Settings["Btline3s"].Value, AreaAliasName + "_Btline3s", DYIcon, FileViewPath);
            }
            if (configuration.AppSettings.Settings["Bepoint3"] != null)
            {
                RegFileByAppSettings(configuration.AppSettings.Settings["Bepoint3"].Value, AreaAliasName + "_bpbduty", BDIcon, FileViewPath);
            }
            if (configuration.AppSettings.Settings["Btline5pro"] != null)
            {
                RegFileByAppSettings(configuration.AppSettings.Settings["Btline5pro"].Value, AreaAliasName + "_Btline5ProTdpLable", TBIcon, FileViewPath);
            }
            if (configuration.AppSettings.Settings["Btline5s"] != null)//终端排号
            {
                // In this group the setting's value is instead appended to the alias to form the
                // ProgID, and the extension is built from FileFilter. With alias A and value "_X",
                // FileFilter + ".eptlcs" is pointed at "A_X".
                RegFileByAppSettings(FileFilter + ".eptlcs", AreaAliasName + configuration.AppSettings.Settings["Btline5s"].Value, ZBIcon, FileViewPath);
            }
            if (configuration.AppSettings.Settings["Btline5prosys"] != null)//终端排号
            {
                RegFileByAppSettings(FileFilter + ".btline3", AreaAliasName + configuration.AppSettings.Settings["Btline5prosys"].Value, DYIcon, FileViewPath);
            }
            if (configuration.AppSettings.Settings["Btline5pro"] != null)//终端排号
            {
                // Btline5pro is read twice: once above as an extension list, and here as a ProgID
                // suffix.
                RegFileByAppSettings(FileFilter + ".btline5s", AreaAliasName + configuration.AppSettings.Settings["Btline5pro"].Value, TBIcon, FileViewPath);
            }
            if (configuration.AppSettings.Settings["Btline5proTY"] != null)//终端排号
            {
                RegFileByAppSettings(configuration.AppSettings.Settings["Btline5proTY"].Value, AreaAliasName + "_Btline5SCDTdpLable", nTBIcon, FileViewPath);
            }
            if (configuration.AppSettings.Settings["Btline5prosysTY"] != null)//终端排号
            {
                RegFileByAppSettings(configuration.AppSettings.Settings["Btline5prosysTY"].Value, AreaAliasName + "_Btline5ProCDTdpLable", nTBIcon, FileViewPath);
            }
            if (configuration.AppSettings.Settings["Btline5sTY"] != null)//终端排号
            {
                RegFileByAppSettings(FileFilter.Replace(".btline5pro", ".epline5pro") + ".btline5s", AreaAliasName + configuration.AppSettings.Settings["Btline5sTY"].Value, nTBIcon, FileViewPath);
            }
        }

        //添加映射
        private void RegFile(string prefx, string Name, string Icon, string ExePath)
        {
            try
            {
                // prefx is the extension key and Name is the ProgID key under HKEY_CLASSES_ROOT.
                // Both are opened writable. An exception while opening falls to the outer catch
                // and is only logged.
                RegistryKey pRegKeyCheck = Registry.ClassesRoot.OpenSubKey(prefx, true);
                RegistryKey pRegKey = Registry.ClassesRoot.OpenSubKey(Name, true);
                // When true, the extension key is deleted and recreated so that its default value
                // names this ProgID.
                bool IsExecExtFlag = true;
                if (pRegKeyCheck != null)
                {
                    try
                    {
                        string projectFilter = GetProjectFilter();
                        string projectRegName = GetProjectRegName(projectFilter);
                        // A missing default value makes ToString throw. The inner catch logs it
                        // and leaves the flag true, so the extension gets rewritten.
                        string projectDefaultValue = pRegKeyCheck.GetValue("").ToString();
                        if (projectDefaultValue.Equals(Name))
                        {
                            IsExecExtFlag = false;
                        }
                        else if (prefx.ToLower().Equals(projectFilter.ToLower()))
                        {
                            //EPLAN项目已注册并且不是自定义项目文件时直接返回
                            if (Name.Contains(projectRegName) && projectDefaultValue.Equals(projectRegName))
                            {
                                IsExecExtFlag = false;
                            }
                            // GetProjectRegName maps both .eplprj and .eprj to ".eplProject". So
                            // an extension already owned by ".eplProject" is kept from any ProgID
                            // containing that name, even when ProjectRegName is configured
                            // differently.
                            if (Name.Contains(GetProjectRegName(".eplprj")) && projectDefaultValue.Equals(GetProjectRegName(".eprj")))
                            {
                                IsExecExtFlag = false;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.Error("指定映射关系查询失败:", ex);
                    }
                }
                // When true, the ProgID key is deleted and rebuilt with the icon and open command.
                bool IsExecShellFlag = true;
                if (pRegKey != null)
                {
                    try
                    {
                        // A missing DefaultIcon or shell\open\command subkey throws here. The flag
                        // stays true and the key is rebuilt.
                        string DefaultIcon = pRegKey.OpenSubKey("DefaultIcon", true).GetValue("").ToString();
                        string Command = pRegKey.OpenSubKey("shell\\open\\command", true).GetValue("").ToString();
                        // The command must match exactly, in the form C:\app\x.exe "%1", to count
                        // as current.
                        if (DefaultIcon.Equals(Icon) && Command.Equals(ExePath + " \"%1\""))
                        {
                            IsExecShellFlag = false;
                        }
                        // A non-empty DefaultIcon setting keeps any existing ProgID key unchanged,
                        // whatever it contains. It has no effect when the key does not exist yet.
                        if (configuration.AppSettings.Settings["DefaultIcon"] != null && !string.IsNullOrEmpty(configuration.AppSettings.Settings["DefaultIcon"].Value))
                        {
                            IsExecShellFlag = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.Error("自定义映射查询失败:", ex);
                    }
                }
                // Returns before IsRegFile is set, so unchanged keys don't trigger a shell
                // refresh.
                if (!IsExecExtFlag && !IsExecShellFlag)
                {
                    return;
                }
                if (IsExecExtFlag)
                {
                    if (pRegKeyCheck != null)
                    {
                        // DeleteSubKeyTree removes the whole existing key and its subkeys. Only
                        // the default value is written back.
                        Registry.ClassesRoot.DeleteSubKeyTree(prefx);
                    }
                    pRegKeyCheck = Registry.ClassesRoot.CreateSubKey(prefx);
                    pRegKeyCheck.SetValue("", Name);
                }
                if (IsExecShellFlag)
                {
                    if (pRegKey != null)
                    {
                        Registry.ClassesRoot.DeleteSubKeyTree(Name);
                    }
                    pRegKey = Registry.ClassesRoot.CreateSubKey(Name);
                    // The ProgID's default value, its display name, is the ProgID string itself.
                    pRegKey.SetValue("", Name);
                    pRegKey.CreateSubKey("DefaultIcon").SetValue("", Icon);
                    // With an empty ExePath, the ProgID gets an icon but no open command.
                    if (!string.IsNullOrEmpty(ExePath))
                    {
                        pRegKey.CreateSubKey("shell").CreateSubKey("open").CreateSubKey("command")
                        .SetValue("", ExePath + " \"%1\"");
                    }
                }
                IsRegFile = true;
            }
            catch (Exception ex)
            {
                logger.Error("自定义映射关系失败:", ex);
            }
        }

        //根据特定值注册文件
        private void RegFileByAppSettings(string AppSettings, string Name, string Icon, string ExePath)
        {
            // A null or empty setting registers nothing. A value like ".a;.b" registers each part
            // under Name, and a value without ';' is used as a single extension.
            if (!string.IsNullOrEmpty(AppSettings))
            {
                if (AppSettings.Contains(";"))
                {
                    string[] Suffixes = AppSettings.Split(new char[] { ';' });
                    foreach (string Suffix in Suffixes)
                    {
                        RegFile(Suffix, Name, Icon, ExePath);
                    }
                }
                else
                {
                    RegFile(AppSettings, Name, Icon, ExePath);
                }
            }
        }

        //获取ProjectRegName
        private string GetProjectRegName(string projectFilter)
        {
            // An empty argument falls back to the configured filter. Matching ignores case, so
            // ".EPRJ" and ".eplprj" both give ".eplProject". Any other filter, for example
            // ".myprj", uses a non-empty ProjectRegName setting if there is one, and ".eplprj"
            // otherwise.
            if (string.IsNullOrEmpty(projectFilter)) { projectFilter = GetProjectFilter(); }
            switch (projectFilter.ToLower())
            {
                case ".eprj": return ".eplProject";
                case ".eplprj": return ".eplProject";
                default:
                    if (configuration.AppSettings.Settings["ProjectRegName"] != null
                        && !string.IsNullOrEmpty(configuration.AppSettings.Settings["ProjectRegName"].Value))
                    {
                        return configuration.AppSettings.Settings["ProjectRegName"].Value;
                    }
                    return ".eplprj";
            }
        }

        //获取ProjectFilter
        private string GetProjectFilter()
        {
            // ".eplprj" applies only when the setting is absent. A present but empty setting
            // returns an empty string.
            string projectFilter = ".eplprj";
            if (configuration.AppSettings.Settings["ProjectFilter"] != null)
            {
                projectFilter = configuration.AppSettings.Settings["ProjectFilter"].Value;
            }
            return projectFilter;
        }

        //创建本组件授权时长/安装时间
        private void RecordGuidAndInstallationTime()
        {
            // Expects the parent key under Licenses to exist already. OpenSubKey returns null for
            // a missing key, and the next line would then throw out of InstallFile.
            RegistryKey pRegKey = Registry.ClassesRoot.OpenSubKey(@"Licenses\3ba222ce-19be-4fbf-a96e-e9d902082b3a", true);
            RegistryKey guidKey = pRegKey.OpenSubKey("{CE6A110C-8A31-4B42-AA18-AACEBBB9776F}", true);
            if (guidKey == null)
            {
                // The first run stores the current time in invariant yyyy/MM/dd HH:mm:ss form,
                // plus a new GUID saved as its string form. Later runs keep that time and only add
                // a GUID if the value is missing.
                guidKey = pRegKey.CreateSubKey("{CE6A110C-8A31-4B42-AA18-AACEBBB9776F}");
                guidKey.SetValue("", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo));
                guidKey.SetValue("_sn_5fdd", Guid.NewGuid());
            }
            else
            {
                if (guidKey.GetValue("_sn_5fdd") == null)
                {
                    guidKey.SetValue("_sn_5fdd", Guid.NewGuid());
                }
            }
        }

        //静默下载插件及DLL
        public List<string> SilentDownLoadAssembly(Dictionary<string, string> map)
        {
            // SilentId and QueryToken must be in the map. The whole map is also passed on to
            // GetPostUrlParams.
            string SilentIds = map["SilentId"];
            string QueryToken = map["QueryToken"];
            string contentType = "application/json; charset=utf-8";
            string eToken = "YOUR_TOKEN_PLACEHOLDER";
            try
            {
                string appKeyName = "obnolix_com_AppToken";
                // With SilentId "7", this is StartupPath\TemporaryDownloadPath7_.dll.
                string dllFolderPath = Path.Combine(Application.StartupPath, "TemporaryDownloadPath" + SilentIds + "_" + ".dll");
                PostUrlHelper posthelp = new PostUrlHelper();
                // LoadFile throws if that DLL is missing from the startup folder. The catch below
                // then returns "Y" with the exception text.
                posthelp.WinLibAssembly = Assembly.LoadFile(Path.Combine(Application.StartupPath, "obnolix_com_mz__jl__vc" + ".dll"));
                ComponentInfo componentInfo = posthelp.GetPostUrlParams(map, appKeyName, dllFolderPath);
                ComponentReturnInfo result = posthelp.PostUrl(QueryToken, eToken, contentType, componentInfo);
                // Any result code other than "N" returns "Y" with an empty message, and nothing is
                // downloaded.
                if (result.code != "N") { return new List<string> { "Y", "" }; }
                foreach (DllReturnInfo dllReturnInfo in result.data.DllInfo)
                {
                    // Entries not tied to an area are downloaded with an empty area code. Area
                    // entries follow, each tagged with its areaCode. An exception stops the
                    // remaining downloads.
                    posthelp.DownloadAndRecordFile(dllReturnInfo.packageurl, appKeyName, dllFolderPath, dllReturnInfo.DllSilenceid, "");
                }
                foreach (AreasReturnInfo areasReturnInfo in result.data.areasInfo)
                {
                    foreach (DllReturnInfo dllReturnInfo in areasReturnInfo.DllInfo)
                    {
                        posthelp.DownloadAndRecordFile(dllReturnInfo.packageurl, appKeyName, dllFolderPath, dllReturnInfo.DllSilenceid, areasReturnInfo.areaCode);
                    }
                }
            }
            catch (Exception ex)
            {
                return new List<string> { "Y", ex.ToString() };
            }
            return new List<string> { "N", "" };
        }
        //读取日志
        public string read_Msg(string logFilePath)
        {
            // Reads intInfo.json, the file send_Msg writes, as UTF-8. An empty path or a missing
            // file returns "".
            if (string.IsNullOrEmpty(logFilePath) || !File.Exists(logFilePath + "/intInfo.json"))
            {
                return "";
            }
            else
            {
               return File.ReadAllText(logFilePath + "/intInfo.json", Encoding.UTF8);
            }
        }

        //写日志
        public void send_Msg(InteraInfo intinfo)
        {
            // An empty LogFilePath writes nothing. Otherwise the serialized object replaces the
            // whole file, and a null intinfo throws.
            if (string.IsNullOrEmpty(intinfo.LogFilePath))
            {
                return;
            }
            else 
            {
                File.WriteAllText(intinfo.LogFilePath + "/intInfo.json", JSONHelper.JsonSerializer(intinfo), Encoding.UTF8);
            }
        }
    }
}
