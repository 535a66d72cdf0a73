/*
 * Builds a signed request that describes the locally installed component DLL and its per-area
 * copies, posts it to a platform endpoint, and applies returned upgrade packages. GetPostUrlParams
 * collects the file version and recorded silence id of the root DLL and of each subfolder copy,
 * serializes them to JSON and signs the fields with GetSign. PostUrl encrypts the serialized
 * request through a method loaded by reflection from WinLibAssembly and deserializes the reply.
 * DownloadAndRecordFile downloads and unzips a package, overwrites the matching DLL, records its
 * silence id in ZTBSilenceID.ini under the key GetPostUrlParams reads, and refreshes its hash in
 * PlatformDLLCheck.xml.
 */
using QuaroNex.Entity;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using AlvorioWinLib.Common;

namespace QuaroNex.Bizlogic
{
    public class PostUrlHelper
    {
        /// <summary>
        /// 通用组件动态库加载
        /// </summary>
        public Assembly WinLibAssembly;

        /// <summary>
        /// 组件APPKey
        /// </summary>
        protected string AppKey;
        /// <summary>
        /// 组件APPSecret
        /// </summary>
        protected string AppSecret;

        /// <summary>
        /// 组件平台提交签名公钥
        /// </summary>
        private string pubk;

        /// <summary>
        /// 获取请求URL的参数实体类
        /// </summary>
        /// <param name="map">通用组件本地存储的信息字典</param>
        /// <param name="econAssemblyName">通用组件DLL文件名称</param>
        /// <param name="econAssemblyPath">通用组件DLL文件绝对路径</param>
        /// <returns></returns>
        public ComponentInfo GetPostUrlParams(Dictionary<string, string> map, string econAssemblyName, string econAssemblyPath)
        {
            // Indexing throws KeyNotFoundException if map lacks any of these three keys.
            string platformCode = map["platformCode"];
            string curQDDLLGuid = map["curQDDLLGuid"];
            string curQDDLLName = map["curQDDLLName"];
            ComponentInfo paras = new ComponentInfo();
            paras.appkey = this.AppKey;
            // This is local time to the millisecond as 17 digits, year first; the same string is
            // both sent and signed.
            paras.timestamp = (DateTime.Now).ToString("yyyyMMddHHmmssfff"); 
            paras.platformcode = platformCode;
            CurQDDllInfo curQDDLLInfo = new CurQDDllInfo();
            curQDDLLInfo.prefectureGuid = curQDDLLGuid;
            curQDDLLInfo.prefectureName = curQDDLLName;
            List<DllInfo> dllInfos = new List<DllInfo>();
            // The root DLL is reported only if it sits directly in econAssemblyPath; otherwise
            // DllInfo stays an empty list. Its silence id key is just the file name.
            if (File.Exists(econAssemblyPath + "\\" + econAssemblyName))
            {
                DllInfo dll = new DllInfo();
                dll.DllName = econAssemblyName;
                dll.DllVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(econAssemblyPath + "\\" + econAssemblyName).FileVersion;
                dll.DllSilenceid = GetIniSilenceId(econAssemblyName);
                dllInfos.Add(dll);
            }
            curQDDLLInfo.DllInfo = dllInfos;
            List<AreasInfo> areasInfos = new List<AreasInfo>();
            // Each immediate subfolder is treated as an area named after the folder; deeper
            // folders are not scanned.
            string[] dirs = Directory.GetDirectories(econAssemblyPath, "*", SearchOption.TopDirectoryOnly);
            foreach (string dir in dirs)
            {
                AreasInfo area = new AreasInfo();
                area.areaCode = Path.GetFileName(dir);
                List<DllInfo> dllInfo = new List<DllInfo>();
                // An area is added only when its folder holds the DLL, so folders without it leave
                // no entry.
                if (File.Exists(dir + "\\" + econAssemblyName))
                {
                    DllInfo dll = new DllInfo();
                    dll.DllName = econAssemblyName;
                    dll.DllVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(dir + "\\" + econAssemblyName).FileVersion;
                    // The key has the form "areaCode\name", which is the same key
                    // DownloadAndRecordFile writes for an area package.
                    dll.DllSilenceid = GetIniSilenceId(area.areaCode + "\\" + econAssemblyName);
                    dllInfo.Add(dll);
                    area.DllInfo = dllInfo;
                    areasInfos.Add(area);
                }
            }
            curQDDLLInfo.areasInfo = areasInfos;
            // The nested info is sent as a JSON string, and this exact string is what gets signed
            // below, so it must be produced before the signature dictionary is filled.
            paras.curQDDLLInfo = JsonConvert.SerializeObject(curQDDLLInfo);
            // 签名
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic["appkey"] = paras.appkey;
            dic["timestamp"] = paras.timestamp;
            dic["platformCode"] = paras.platformcode;
            dic["curQDDLLInfo"] = paras.curQDDLLInfo;
            // The sign field is not part of the data it signs. The key "platformCode" differs in
            // casing from the property, and the dictionary spelling is what enters the signature
            // string.
            paras.sign = GetSign(dic);
            return paras;
        }

        /// <summary>
        /// 请求自研平台接口
        /// </summary>
        /// <param name="restUrl">组件自研平台提供的restful接口域名前缀</param>
        /// <param name="interfaceName">调用的自研平台接口名称前缀，如queryDllVersions</param>
        /// <param name="methodName">调用的自研平台接口名称后缀，如get</param>
        /// <param name="paras">请求参数</param>
        /// <returns></returns>
        public ComponentReturnInfo PostUrl(string restUrl, string interfaceName, string methodName, ComponentInfo paras)
        {
            // Both settings are process-wide, so they also govern later ServicePointManager
            // connections in the process, not just this one.
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            // restUrl is joined to interfaceName with no separator, so any trailing '/' must
            // already be in restUrl. For example, "queryDllVersions" and "get" give restUrl +
            // "queryDllVersions/get".
            string complatUrl = restUrl + interfaceName + "/" + methodName;
            try
            {
                WebClient client = new WebClient();
                client.Headers["Content-Type"] = "application/json;charset=UTF-8";
                client.Encoding = Encoding.UTF8;
                string paraS = JsonConvert.SerializeObject(paras);
                // The JSON request and pubk are passed to a static method found by name in
                // WinLibAssembly. Its string result, not the plain JSON, becomes the POST body.
                string str = WinLibAssembly.GetType("Gmcc.Gc.Encryption.util.HttpsUtil").GetMethod("HttpsRSAUtil").Invoke(null, new object[] { paraS, pubk }).ToString();
                string responseText = client.UploadString(complatUrl, "POST", str);
                client.Dispose();
                client = null;
                return JsonConvert.DeserializeObject<ComponentReturnInfo>(responseText);
            }
            catch (Exception)
            {
                // Any failure, whether from reflection, the network or JSON parsing, reaches the
                // caller only as null.
                return null;
            }
        }

        /// <summary>
        /// 解压文件
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public string GetUnZipFile(string url, string assemblyName)
        {
            // The package is downloaded into its own new folder and unzipped into that same
            // folder.
            string downFilePath = DownLoadUrlFile(url);
            string unzipStartupPath = Path.GetDirectoryName(downFilePath);
            Alvorio.ZTB.QingBiao.Common.ZipFile zipFile = new Alvorio.ZTB.QingBiao.Common.ZipFile();
            zipFile.UnZipFile(downFilePath, unzipStartupPath, "");
            // Only the top level of the unzip folder is checked; returning "" tells
            // DownloadAndRecordFile that the package lacked the DLL.
            if (File.Exists(unzipStartupPath + "\\" + assemblyName))
            {
                return unzipStartupPath + "\\" + assemblyName;
            }
            return "";
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="url"></param>
        public string DownLoadUrlFile(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return "";
            }
            // A new GUID folder for each download keeps repeated downloads of the same file name
            // from colliding.
            string decompressedFileSavePath = System.Windows.Forms.Application.StartupPath + "\\WebDownloadFile\\" + Guid.NewGuid().ToString() + "\\";
            // The saved name is the text after the last '/', so ".../pkg/update.zip" gives
            // "update.zip"; a url with no '/' uses the whole string.
            string downloadFilePath = decompressedFileSavePath + url.Substring(url.LastIndexOf('/') + 1);
            DirectoryOpi.Exists(decompressedFileSavePath, true);
            HttpClient httpClient = new HttpClient();
            Uri address = new Uri(Uri.EscapeUriString(url));
            // This blocks on the async download, and a failed request surfaces as an
            // AggregateException from Result.
            byte[] urlContents = httpClient.GetByteArrayAsync(address).Result;
            System.IO.File.WriteAllBytes(downloadFilePath, urlContents);
            return downloadFilePath;
        }

        /// <summary>
        /// 下载dll升级包，替换dll并记录静默ID
        /// </summary>
        /// <param name="packageUrl"></param>
        public void DownloadAndRecordFile(string packageUrl, string econAssemblyName, string econAssemblyPath, string silenceId, string areaCode = "")
        {
            string unzipFilePath = GetUnZipFile(packageUrl, econAssemblyName);
            if (string.IsNullOrEmpty(unzipFilePath))
            {
                return;
            }
            // An empty areaCode targets the root DLL; otherwise the copy in the area subfolder is
            // overwritten.
            string econAssemblyFilePath = string.IsNullOrEmpty(areaCode) ? econAssemblyPath + "\\" + econAssemblyName : econAssemblyPath + "\\" + areaCode + "\\" + econAssemblyName;
            File.Copy(unzipFilePath, econAssemblyFilePath, true);
            //记录文件名称、静默ID
            string keyName = string.IsNullOrEmpty(areaCode) ? econAssemblyName : areaCode + "\\" + econAssemblyName;
            // The key has the same form GetPostUrlParams reads, so the next request reports this
            // silence id.
            RecordIniSilenceId(keyName, silenceId);
            // This runs after the copy because it hashes the file now on disk.
            EditCheckVersion(econAssemblyFilePath);
        }

        /// <summary>
        /// 记录dll文件静默id
        /// </summary>
        /// <param name="keyName"></param>
        /// <param name="silenceId"></param>
        public void RecordIniSilenceId(string keyName, string silenceId)
        {
            string path = Path.Combine(System.Windows.Forms.Application.StartupPath, "ZTBSilenceID.ini");
            if (!File.Exists(path))
            {
                // An empty file is created first so the Ini class always has a file to open.
                File.WriteAllText(path, "");
            }
            QuaroNex.Profile.Ini opIni = new QuaroNex.Profile.Ini(path);
            string[] keys = opIni.GetEntryNames("SECTION");
            if (keys == null)
            {
                opIni.SetValue("SECTION", keyName, silenceId);
                return;
            }
            foreach (string key in keys)
            {
                // The match is case-sensitive. An existing entry is removed before the value is
                // set, so only one value per key remains.
                if (key.Equals(keyName))
                {
                    opIni.RemoveEntry("SECTION", key);
                    break;
                }
            }
            opIni.SetValue("SECTION", keyName, silenceId);
        }

        /// <summary>
        /// 获取dll文件静默id
        /// </summary>
        /// <param name="keyName"></param>
        /// <returns></returns>
        public string GetIniSilenceId(string keyName)
        {
            string path = Path.Combine(System.Windows.Forms.Application.StartupPath, "ZTBSilenceID.ini");
            if (!File.Exists(path))
            {
                // "0" is the default silence id when the ini file is missing or the key has no
                // value.
                return "0";
            }
            QuaroNex.Profile.Ini opIni = new QuaroNex.Profile.Ini(path);
            string value = opIni.GetValue("SECTION", keyName).ToString();
            if (string.IsNullOrEmpty(value))
            {
                value = "0";
            }
            return value;
        }

        /// <summary>
        /// 修改PlatformDLLCheck.xml中新下载升级包的文件的dll信息
        /// </summary>
        /// <param name="assemblyPath"></param>
        public void EditCheckVersion(string assemblyPath)
        {
            string path = Path.Combine(System.Windows.Forms.Application.StartupPath, "config\\PlatformDLLCheck.xml");
            try
            {
                XmlDocument document = new XmlDocument();
                document.Load(path);
                XmlNodeList result = document.SelectNodes("dlls/dll");
                foreach (XmlNode xmlNode in result)
                {
                    // Keeps StartupPath up to and including its last separator, which is its
                    // parent folder; for example, "X\App\bin" gives "X\App\". The DLLNAME
                    // attributes are taken relative to this folder.
                    string startupPath = System.Windows.Forms.Application.StartupPath.Substring(0, System.Windows.Forms.Application.StartupPath.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                    string dllRelativelyPath = xmlNode.Attributes["DLLNAME"].Value.ToString();
                    string dllAbsolutePath = startupPath + dllRelativelyPath;
                    // This is a case-sensitive string comparison, so the built path must match
                    // assemblyPath character for character.
                    if ((dllAbsolutePath).Equals(assemblyPath))
                    {
                        string oriDllMd5 = xmlNode.Attributes["CheckVersion"].Value.ToString();
                        // The stored CheckVersion value is compared with the SHA-1 hex of the new
                        // file and replaced when the two differ.
                        string newDllMd5 = HashFile(assemblyPath);
                        if (!oriDllMd5.Equals(newDllMd5))
                        {
                            xmlNode.Attributes["CheckVersion"].Value = newDllMd5;
                        }
                    }
                }
                // The document is saved whether or not any node changed. Any exception, such as a
                // missing file or attribute, is ignored, and then nothing is saved.
                document.Save(path);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns "" for a missing file, otherwise the SHA-1 of its contents as uppercase hex
        /// without dashes; bytes 0xAB 0x01 give "AB01". FileShare.ReadWrite lets it hash a file
        /// that others hold open for writing.
        /// </summary>
        public string HashFile(string strFileName)
        {
            if (!File.Exists(strFileName)) { return ""; }
            string strHashData = "";
            FileStream objFile = null;
            System.Security.Cryptography.SHA1CryptoServiceProvider sha1 = new
            System.Security.Cryptography.SHA1CryptoServiceProvider();
            try
            {
                objFile = new FileStream(strFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                strHashData = BitConverter.ToString(sha1.ComputeHash(objFile)).Replace("-", "");
            }
            catch (System.Exception ex)
            {
                throw new Exception("利用SHA1的HashFile读取文件，产生数据出错---" + ex.Message + "--HashFile方法地址" + strFileName);
            }
            finally
            {
                if (objFile != null)
                    objFile.Close();
            }
            return strHashData;
        }

        /// <summary>
        /// 生成签名
        /// </summary>
        /// <param name="paramsMap">签名所需字典</param>
        /// <returns></returns>
        public string GetSign(Dictionary<string, string> paramsMap)
        {
            // Pairs are sorted by key and joined as "key=value" with '&'. For GetPostUrlParams the
            // order is appkey, curQDDLLInfo, platformCode, timestamp. Values are not escaped.
            string paramsstr = convertTreeMap2String(paramsMap, "&");
            // The secret is appended after the sorted pairs and is never sent itself.
            paramsstr = paramsstr + "&app_secret=" + AppSecret;
            byte[] hashs = SM3Hash(System.Text.Encoding.UTF8.GetBytes(paramsstr));
            StringBuilder stringBuilder = new StringBuilder();
            foreach (byte item in hashs)
            {
                // Each byte becomes two lowercase hex digits, so the signature is twice the digest
                // size in length.
                stringBuilder.Append(byteToHexString(item));
            }
            return stringBuilder.ToString();
        }
        /// <summary>
        /// Takes the high nibble, then the low nibble; 0x3C (60) gives 60&gt;&gt;4 = 3 and
        /// 60&amp;0xF = 12, so the result is "3c".
        /// </summary>
        public string byteToHexString(byte ib)
        {
            char[] Digit = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'a', 'b', 'c', 'd', 'e', 'f' };
            char[] ob = new char[] { Digit[((int)ib >> 4) & 0xF], Digit[ib & 0xF] };
            return new string(ob);
        }
        /// <summary>
        /// Returns "" for an empty dictionary; the separator goes only between pairs, never first
        /// or last.
        /// </summary>
        public string convertTreeMap2String(Dictionary<string, string> treemap, string linkStr)
        {
            string retVal = "";
            foreach (var vc in AsciiDictionary(treemap))
            {
                string key = vc.Key;
                string value = vc.Value;
                if (retVal != "")
                {
                    retVal = retVal + linkStr + key + "=" + value;
                }
                else
                {
                    retVal = retVal + key + "=" + value;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Creates an instance of a type loaded by name from WinLibAssembly and drives it through
        /// dynamic calls. The output buffer is sized from its DigestSize before DoFinal writes into
        /// it.
        /// </summary>
        public byte[] SM3Hash(byte[] srcData)
        {
            dynamic instance = Activator.CreateInstance(WinLibAssembly.GetType("Gmcc.Gc.Encryption.util.SM3Util"));
            instance.Update(srcData, 0, srcData.Length);
            byte[] hash = new byte[instance.DigestSize()];
            instance.DoFinal(hash, 0);
            return hash;
        }

        /// <summary>
        /// 参数排序
        /// </summary>
        public Dictionary<string, string> AsciiDictionary(Dictionary<string, string> sArray)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            string[] sortedKeys = sArray.Keys.ToArray();
            // Ordinal comparison sorts by character code, so uppercase keys come before lowercase
            // ones, for example "Z" before "a".
            Array.Sort(sortedKeys, string.CompareOrdinal);
            foreach (var key in sortedKeys)
            {
                // The result is filled in sorted order, and convertTreeMap2String reads its pairs
                // in the order the dictionary enumerates them.
                string value = sArray[key];
                result.Add(key, value);
            }
            return result;
        }

        private static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            // The server certificate is accepted only when there are no SSL policy errors.
            return errors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Sets the key, secret and public key used by GetSign and PostUrl. WinLibAssembly is not
        /// set here and must be assigned before any signing or posting, because SM3Hash and PostUrl
        /// load types from it.
        /// </summary>
        public PostUrlHelper()
        {
            AppKey = "YOUR_APP_KEY";
            AppSecret = "YOUR_APP_SECRET";
            pubk = "YOUR_PUBLIC_KEY";
        }
    }
}
