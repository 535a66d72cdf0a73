/*
 * Connects a local HTTP service to a pluggable certificate authority (CA) object and a PDF seal
 * object, both held on the shared iWebContext singleton. InitCaType reads startup parameters to
 * choose those implementations. HandleRequest then takes a parsed TBFileCAQuery, dispatches on
 * qrcodetype, calls the current Cabase or static AlvoRioCA helpers, and writes the results back
 * into the same request object. Seal, seal-info and PIN operations run on a dedicated STA thread
 * through RuninSTAThread. ParseInput, GenResponse, IsVaildateRequest and InitLog4netCfg cover body
 * reading, JSON responses, caller filtering and logging; cross-request state lives in the static
 * fields intCaType and strOSignInfo and in iWebContext.Instance.
 */
using AlvorioCaDotNet;
using AlvorioCaDotNet.TBFile;
using TorveRex;
using EpSignature;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using Nancy;
using Nancy.Responses;
using Nancy.Session;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net;
using System;
using System.IO;
using System.Data;
using System.Text;
using Image = System.Drawing.Image;
using System.Threading;
using log4net.Util;
using TorveRex.Bizlogic.global;

namespace TorveRex.Bizlogic
{
    /// <summary>
    /// Every member is static except HandleRequest, which is virtual, so a subclass can change
    /// dispatch while all state stays shared.
    /// </summary>
    public   class WebNetBiz
    {
        /// <summary>
        /// Named after the declaring type. It also receives every message the CA object raises
        /// through Cabase_LogInfo.
        /// </summary>
        public static ILog EpCALogger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Stays 999 until InitCaType or a "CAType" request sets it. The CAInit and VerifyData
        /// cases pass it to CAInit.
        /// </summary>
        public static int intCaType = 999;
        /// <summary>
        /// IsVaildateRequest compares addresses to these entries by exact string match, so only the
        /// IPv4 loopback text is accepted.
        /// </summary>
        private static string[] ALLOW_HOST = new string[] { "127.0.0.1" };
        /// <summary>
        /// Holds the last SetOFDSignMode settings for all requests and handler instances. It is
        /// null until the first SetOFDSignMode.
        /// </summary>
        public static string strOSignInfo;
        /// <summary>
        /// Call this after Dic_Param is filled. Each key is optional, and a non-numeric CAType
        /// makes int.Parse throw before any CA object is created.
        /// </summary>
        public static void InitCaType()
        {
            if (iWebContext.Instance.Dic_Param.ContainsKey("CAType"))
            {
                EpCALogger.InfoFormat("HttpServer init CaType is {0}", iWebContext.Instance.Dic_Param["CAType"]);
                intCaType = int.Parse(iWebContext.Instance.Dic_Param["CAType"]);
                iWebContext.Instance.Cabase = AlvoRioCA.GetCAInstance(intCaType);
                iWebContext.Instance.Cabase.LogInfo += Cabase_LogInfo;
            }
            if (iWebContext.Instance.Dic_Param.ContainsKey("PDFType"))
            {
                EpCALogger.InfoFormat("HttpServer init PDFType is {0}", iWebContext.Instance.Dic_Param["PDFType"]);
                // A '+' in a reflection type name marks a nested type, so PDFType "X" gives the
                // class PDFX nested in EpDocShowCtl.
                string classname = "Alvorio.ZTB.WebControls.EpDocShowCtl+PDF" + iWebContext.Instance.Dic_Param["PDFType"];
                System.Reflection.Assembly assembly = System.Reflection.Assembly.Load("AlvorioCaDotNet");  //指定类型所在的程序集           
                Type type = assembly.GetType(classname);  //此类型对象为：Alvorio.ZTB.WebControls.EpDocShowCtl+PDFAlvorioCA
                // GetType returns null for an unknown name, and PDFBase then keeps whatever value
                // it already had.
                if(type != null)
                    iWebContext.Instance.PDFBase = Activator.CreateInstance(type) as Alvorio.ZTB.WebControls.EpDocShowCtl.IPdf;
            }
        }

        /// <summary>
        /// Maps the CA object's log levels onto the log4net logger; a level outside the four listed
        /// cases is dropped silently.
        /// </summary>
        private static void Cabase_LogInfo(CABase.LogLevel loglevel, string info)
        {
            switch (loglevel)
            {
                case CABase.LogLevel.Debug:
                    EpCALogger.Debug(info);
                    break;
                case CABase.LogLevel.Info:
                    EpCALogger.Info(info);
                    break;
                case CABase.LogLevel.Warn:
                    EpCALogger.Warn(info);
                    break;
                case CABase.LogLevel.Error:
                    EpCALogger.Error(info);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Copies the body in 1024-byte chunks until Read returns 0, so a 2500-byte body takes
        /// reads of 1024, 1024 and 452. The input stream is closed and disposed, so the caller
        /// cannot read it again. The bytes are decoded as UTF-8.
        /// </summary>
        public static string ParseInput(Stream s)
        {
            try
            {
                int n = 0;
                byte[] bytes = new byte[1024];
                MemoryStream ms = new MemoryStream();
                while ((n = s.Read(bytes, 0, 1024)) > 0)
                {
                    ms.Write(bytes, 0, n);
                }
                s.Flush();
                s.Close();
                s.Dispose();
                return Encoding.UTF8.GetString(ms.ToArray());
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Mutates the request in place and returns nothing; a missing body or qrinfo leaves it
        /// untouched. Most cases create certobject only when it is absent, which keeps fields the
        /// caller already set. An unrecognised qrcodetype goes to the default branch, which fills
        /// every certificate field and signs and decrypts every item.
        /// </summary>
        public virtual void HandleRequest(TBFileCAQuery request)
        {
            if (request.body == null || request.body.qrinfo == null)

                return;
            switch (request.body.qrinfo.qrcodetype)
            {

                case "CAType":
                    //切换CA
                    intCaType = int.Parse(request.body.qrinfo.platformcode);
                    if (TBContext.Instance.CAContext.CAType == intCaType)
                    {
                        iWebContext.Instance.Cabase = TBContext.Instance.CAContext.cbase;
                    }
                    else
                    {
                        iWebContext.Instance.Cabase = AlvoRioCA.GetCAInstance(intCaType);
                    }
                    EpCALogger.Info("Change CAType To:" + intCaType);
                    break;
                case "CAInit":
                    // qrstatus becomes "1" only when both init calls return 1. CertInit runs even
                    // if CAInit returned something else.
                    int CaInit = iWebContext.Instance.Cabase.CAInit(intCaType);
                    int CertInit = iWebContext.Instance.Cabase.CertInit(0);
                    if (CaInit == 1 && CertInit == 1)
                        request.body.qrstatus = "1";
                    else
                        request.body.qrstatus = "0";
                    break;
                case "ClientSignCertSN":
                    if (request.body.qrinfo.certobject == null)
                    {
                        request.body.qrinfo.certobject = new CertObject();
                    }
                    request.body.qrinfo.certobject.sn = iWebContext.Instance.Cabase.GetCertSN();
                    break;
                case "ClientSignCertCN":
                    if (request.body.qrinfo.certobject == null)
                    {
                        request.body.qrinfo.certobject = new CertObject();
                    }
                    request.body.qrinfo.certobject.cn = iWebContext.Instance.Cabase.GetCertUnitName();
                    break;
                case "SignCert":
                    if (request.body.qrinfo.certobject == null)
                    {
                        request.body.qrinfo.certobject = new CertObject();
                    }
                    request.body.qrinfo.certobject.signcert = iWebContext.Instance.Cabase.GetCertConext();
                    break;
                case "EncCert":
                    if (request.body.qrinfo.certobject == null)
                    {
                        request.body.qrinfo.certobject = new CertObject();
                    }
                    request.body.qrinfo.certobject.decryptcert = iWebContext.Instance.Cabase.GetCertEncrypt();
                    break;
                case "DeviceNum":
                    if (request.body.qrinfo.certobject == null)
                    {
                        request.body.qrinfo.certobject = new CertObject();
                    }
                    request.body.qrinfo.certobject.devicenum = iWebContext.Instance.Cabase.GetDeviceNum();
                    break;
                case "CertSubjectKeyID":
                    if (request.body.qrinfo.certobject == null)
                    {
                        request.body.qrinfo.certobject = new CertObject();
                    }
                    request.body.qrinfo.certobject.skid = iWebContext.Instance.Cabase.GetCertSKID();
                    break;
                case "QianZhangInfo":
                    // PDFType may list several seal types joined by '@'. For "A@B", A is tried
                    // first on an STA thread, and the loop stops at the first type whose GetSeal
                    // returns true, that is, produces a non-empty image. Each attempt may replace
                    // PDFBase, so a failed loop leaves the last tried type active. With a single
                    // type, the boolean result is not used.
                    string SealType = Convert.ToString(request.body.qrinfo.ext["PDFType"]);
                    if (SealType.Contains("@"))
                    {
                        string[] sealtypelist = SealType.Split('@');
                        for (int i = 0; i < sealtypelist.Length; i++)
                        {
                            if (runinSTAThread(() => GetSeal(sealtypelist[i].ToString(), request)))
                                break;
                        }
                    }
                    else
                    {
                        runinSTAThread(() => GetSeal(SealType, request));
                    }
                    break;
                case "CertYouXiaoQi":
                    if (request.body.qrinfo.certobject == null)
                    {
                        request.body.qrinfo.certobject = new CertObject();
                    }
                    request.body.qrinfo.certobject.yxq = iWebContext.Instance.Cabase.GetCertValidDate();
                    break;
                case "SignData":

                    // Each SignBean's org is signed in place. The signing certificate is returned
                    // alongside so the receiver has the certificate matching the signatures.
                    for (int i = 0; i < request.body.qrinfo.signatureobjects.Count; i++)
                    {
                        SignBean sb = request.body.qrinfo.signatureobjects[i];
                        sb.signed = iWebContext.Instance.Cabase.SignData(sb.org);
                    }
                    if (request.body.qrinfo.certobject == null)
                    {
                        request.body.qrinfo.certobject = new CertObject();
                    }
                    request.body.qrinfo.certobject.signcert = iWebContext.Instance.Cabase.GetCertConext();
                    break;
                case "VerifyData":
                    // Re-initialises the CA with the current intCaType before verifying. Each
                    // DataVerify result is stored in that bean's desc, not in a status field.
                    iWebContext.Instance.Cabase.CAInit(intCaType);
                    for (int i = 0; i < request.body.qrinfo.signatureobjects.Count; i++)
                    {
                        SignBean sb = request.body.qrinfo.signatureobjects[i];
                        sb.desc = iWebContext.Instance.Cabase.DataVerify(sb.org, sb.cert, sb.signed);
                    }
                    break;
                case "Encrypt":
                    if (request.body.qrinfo.certobject == null)
                    {
                        request.body.qrinfo.certobject = new CertObject();
                    }
                    request.body.qrinfo.certobject.decryptcert = iWebContext.Instance.Cabase.GetCertEncrypt();
                    // The encryption certificate is returned first. CertPath is read from ext on
                    // each pass, so every item is encrypted against the same path.
                    for (int i = 0; i < request.body.qrinfo.decryptobjects.Count; i++)
                    {
                        string CertPath = Convert.ToString(request.body.qrinfo.ext["CertPath"]);

                        DecryBean db = request.body.qrinfo.decryptobjects[i];
                        db.encryed = iWebContext.Instance.Cabase.GetEncryptSK(db.org, CertPath);
                    }
                    break;
                case "Decrypt":
                    // The inverse of Encrypt: each bean's encryed value is decrypted into org.
                    for (int i = 0; i < request.body.qrinfo.decryptobjects.Count; i++)
                    {
                        DecryBean db = request.body.qrinfo.decryptobjects[i];
                        db.org = iWebContext.Instance.Cabase.GetDecryptSK(db.encryed);

                    }
                    break;
                case "Bfjg":
                    if (request.body.qrinfo.certobject == null)
                    {
                        request.body.qrinfo.certobject = new CertObject();
                    }
                    // The DN is requested with an empty argument.
                    request.body.qrinfo.certobject.dn = iWebContext.Instance.Cabase.GetCertDN("");
                    break;
                case "CheckPin":
                    // The PIN check runs on an STA thread. Its boolean result, as text, overwrites
                    // the submitted "pwd" entry, so the response carries the outcome in place of
                    // the password.
                    string pwd = request.body.qrinfo.ext["pwd"];
                    string value = runinSTAThread(() => iWebContext.Instance.Cabase.CheckUserPin(pwd).ToString());
                    request.body.qrinfo.ext["pwd"] = value;
                    break;
                case "SetOFDSignMode":
                    // The value is cleared first and then rebuilt from five ext values joined by
                    // '&'. For example, signmode "1", pn "p", certid "c", appkey "k" and appsecret
                    // "s" give "1&p&c&k&s". The result is kept until the next SetOFDSignMode call.
                    strOSignInfo = "";
                    string signmode = Convert.ToString(request.body.qrinfo.ext["signmode"]);
                    string pn = Convert.ToString(request.body.qrinfo.ext["pn"]);
                    string certid = Convert.ToString(request.body.qrinfo.ext["certid"]);
                    string appkey = Convert.ToString(request.body.qrinfo.ext["appkey"]);
                    string appsecret = Convert.ToString(request.body.qrinfo.ext["appsecret"]);
                    strOSignInfo = signmode + "&" + pn + "&" + certid + "&" + appkey + "&" + appsecret;
                    request.body.qrinfo.ext["res"] = "1";
                    break;
                case "GetOFDSignMode":
                    // Returns the stored string as is: null before any SetOFDSignMode, or the last
                    // '&'-joined value.
                    request.body.qrinfo.ext["res"] = strOSignInfo;
                    break;
                case "CheckTempPwd":
                    // "res" is written only on failure: "1000" when no certificate SN is found,
                    // and "2000" when init or SN lookup throws. On success, ext keeps whatever
                    // "res" it already had.
                    try
                    {
                        int certInit = AlvoRioCA.EpCertInit(0);
                        string sn = AlvoRioCA.GetCertSN();
                        if (string.IsNullOrEmpty(sn))
                        {
                            request.body.qrinfo.ext["res"] = "1000";
                        }
                    }
                    catch (Exception ex)
                    {
                        request.body.qrinfo.ext["res"] = "2000";
                    }
                    break;
                case "GetSealInfo":
                    if (request.body.qrinfo.certobject == null)
                    {
                        request.body.qrinfo.certobject = new CertObject();
                    }
                    string sealinfoext = request.body.qrinfo.ext["sealinfoext"].ToString();
                    // Seal info is read on an STA thread using the caller's sealinfoext, and is
                    // returned on certobject rather than in ext.
                    string value1 = RuninSTAThread(() =>iWebContext.Instance.Cabase.GetSealInfo(sealinfoext));
                    request.body.qrinfo.certobject.GetSealInfo = value1;
                    break;
                case "iWebOAMac":
                    // MacMode is passed straight through. The iWebOAMac and Mac cases write to the
                    // same "Mac" key, just as the two IP cases share "Ip".
                    string DiskFlag = request.body.qrinfo.ext["MacMode"];
                    string mmac = AlvoRioCA.GetiWebOAMac(DiskFlag);
                    request.body.qrinfo.ext["Mac"] = mmac;
                    break;
                case "Mac":
                    string DiskFlag1 = request.body.qrinfo.ext["MacMode"];
                    string mmac1 = AlvoRioCA.GetMac(DiskFlag1);
                    request.body.qrinfo.ext["Mac"] = mmac1;
                    break;
                case "iWebOAIp":
                    string mip = AlvoRioCA.GetiWebOAIp();
                    request.body.qrinfo.ext["Ip"] = mip;
                    break;
                case "ActiveIp":
                    string mip1 = AlvoRioCA.GetActiveIp();
                    request.body.qrinfo.ext["Ip"] = mip1;
                    break;
                case "HardID":
                    string mhard = AlvoRioCA.EpGetHardDiskID();
                    request.body.qrinfo.ext["HardID"] = mhard;
                    break;
                case "HostName":
                    string mhost = AlvoRioCA.GetHostName();
                    request.body.qrinfo.ext["HostName"] = mhost;
                    break;
                case "DriverVersion":
                    // DQCode picks which driver's version is reported back under "DriverVersion".
                    string DQCode = request.body.qrinfo.ext["DQCode"];
                    string mVersion = AlvoRioCA.GetDriverVersion(DQCode);
                    request.body.qrinfo.ext["DriverVersion"] = mVersion;
                    break;
                default:
                    // The fallback runs every operation at once. dognum receives the certificate
                    // SN, and signatureobjects and decryptobjects must both be non-null. Any
                    // exception is thrown on to the caller.
                    try
                    {
                        if (request.body.qrinfo.certobject == null)
                        {
                            request.body.qrinfo.certobject = new CertObject();
                        }
                        request.body.qrinfo.certobject.devicenum = iWebContext.Instance.Cabase.GetDeviceNum();
                        request.body.qrinfo.certobject.dognum = iWebContext.Instance.Cabase.GetCertSN();
                        request.body.qrinfo.certobject.signcert = iWebContext.Instance.Cabase.GetCertConext();
                        request.body.qrinfo.certobject.decryptcert = iWebContext.Instance.Cabase.GetCertEncrypt();

                        for (int i = 0; i < request.body.qrinfo.signatureobjects.Count; i++)
                        {
                            SignBean sb = request.body.qrinfo.signatureobjects[i];
                            sb.signed = iWebContext.Instance.Cabase.SignData(sb.org);
                        }
                        for (int i = 0; i < request.body.qrinfo.decryptobjects.Count; i++)
                        {
                            DecryBean db = request.body.qrinfo.decryptobjects[i];
                            db.org = iWebContext.Instance.Cabase.GetDecryptSK(db.encryed);

                        }
                        break;
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }

            }
        }

        /// <summary>
        /// Runs func on a new background STA thread for components that need a single-threaded
        /// apartment. Join blocks the caller until the thread finishes. An exception inside func is
        /// captured and rethrown on the calling thread, otherwise func's return value is returned.
        /// Being a background thread, it does not keep the process alive.
        /// </summary>
        public static T RuninSTAThread<T>(Func<T> func)
        {
            T value = default(T);
            Exception error = null;
            Thread thread = new System.Threading.Thread(()=> {
                try { value = func(); } catch (Exception ex) { error = ex; }
            })
            {
                IsBackground = true
            };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null)
                throw error;
            return value;
        }


        /// <summary>
        /// Selects or keeps a PDF seal implementation for pdftype, then loads the seal end time and
        /// image for the request's LicenseKey into ext. Returns true only when a non-empty image
        /// string was produced, and false when no PDFBase exists. An empty pdftype keeps the
        /// current PDFBase.
        /// </summary>
        public static bool GetSeal(string pdftype, TBFileCAQuery request)
    {
        if (!string.IsNullOrEmpty(pdftype))
        {
            // Matching is by the type name's ending. If the current type is PDFX and pdftype is
            // "X", the existing instance is reused and nothing is reloaded.
            if (iWebContext.Instance.PDFBase != null && iWebContext.Instance.PDFBase.GetType().Name.EndsWith("PDF" + pdftype))
            {
                //如果已经是此类型PDF，不再重新定义
            }
            else
            {
                string classname = "Alvorio.ZTB.WebControls.EpDocShowCtl+PDF" + pdftype;
                System.Reflection.Assembly assembly = System.Reflection.Assembly.Load("AlvorioCaDotNet");  //指定类型所在的程序集           
                Type type = assembly.GetType(classname);  //此类型对象为：Alvorio.ZTB.WebControls.EpDocShowCtl+PDFAlvorioCA
                if (type != null)
                    iWebContext.Instance.PDFBase = Activator.CreateInstance(type) as Alvorio.ZTB.WebControls.EpDocShowCtl.IPdf;
            }
        }
        string strKey = Convert.ToString(request.body.qrinfo.ext["LicenseKey"]);
        // Earlier QZEndTime and Image values are removed so the Add calls below can run on every
        // try of the '@' loop. Image is removed only when QZEndTime is present.
        if (request.body.qrinfo.ext.ContainsKey("QZEndTime"))
        {
            request.body.qrinfo.ext.Remove("QZEndTime");
            request.body.qrinfo.ext.Remove("Image");
        }

        if (iWebContext.Instance.PDFBase != null)
        {
            // The same LicenseKey feeds both calls, and the image is always requested at index 0.
            string QZEndTime = iWebContext.Instance.PDFBase.GetQZEndTime(strKey);
            request.body.qrinfo.ext.Add("QZEndTime", QZEndTime);
            string imgstr =  iWebContext.Instance.PDFBase.GetImgStr(0, strKey);
            request.body.qrinfo.ext.Add("Image", imgstr);
            // An empty image counts as failure; the '@' loop in HandleRequest then moves on to the
            // next seal type.
            if (string.IsNullOrEmpty(imgstr))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        else
            return false;
    }

        /// <summary>
        /// Forwards a string-returning lambda to RuninSTAThread; HandleRequest calls it for PIN
        /// checks.
        /// </summary>
        public static string runinSTAThread( Func<string> func)
        {
            // 在 STA 线程上执行代码逻辑
            return RuninSTAThread(func);
        }

        /// <summary>
        /// Forwards a bool-returning lambda to RuninSTAThread; HandleRequest uses it to try each
        /// seal type.
        /// </summary>
        public static bool runinSTAThread(Func<bool> func)
        {
            // 在 STA 线程上执行代码逻辑
            return RuninSTAThread(func);
        }


        /// <summary>
        /// Builds a 200 JSON response with a wildcard CORS origin. The body is written only when
        /// Nancy invokes Contents. The StreamWriter uses UTF-8 without a byte order mark, and
        /// disposing it also closes the response stream.
        /// </summary>
        public static Nancy.Response GenResponse(string str)
        {
            Nancy.Response r = new Nancy.Response();
            r.Headers.Add("Access-Control-Allow-Origin", "*");
            r.ContentType = "application/json";
            r.StatusCode = Nancy.HttpStatusCode.OK;
            r.Contents = stream =>
            {
                using (StreamWriter writer = new StreamWriter(stream))
                {
                    writer.Write(str);
                    writer.Flush();
                }
            };
            return r;
        }

        public static void IsVaildateRequest(Nancy.Request request)
        {
            bool is_allow = false;
            string ip = request.UserHostAddress.Split(':')[0];
            foreach (var h in ALLOW_HOST)
            {
                if (ip.Equals(h))
                {
                    is_allow = true;
                    break;
                }
            }
            if (!is_allow)
            {
                throw new Exception("access denied.");
            }
        }
        public static void InitLog4netCfg(Level level)
        {
            // Builds a separate log4net repository. log4net rejects a second repository with the
            // same name, so this should run once per process.
            Hierarchy hierarchy = (Hierarchy)LogManager.CreateRepository("Rep_iWebNet");
            RollingFileAppender roller = new RollingFileAppender();
            roller.Name = "App_File_iWebNet";
            roller.AppendToFile = true;
            // With StaticLogFileName false and date rolling, this directory prefix is joined to
            // the DatePattern output. Each day's file is therefore named with the yyyyMMdd date
            // followed by the literal text iWebNet.log.
            roller.File = String.Format("LogFiles/");
            roller.ImmediateFlush = true;//即时更新
            roller.MaxSizeRollBackups = 30;
            roller.StaticLogFileName = false;
            roller.DatePattern = "yyyyMMdd'iWebNet.log'";
            roller.RollingStyle = RollingFileAppender.RollingMode.Date;
            PatternLayout patternLayout = new PatternLayout();
            patternLayout.ConversionPattern = "%d %-5p - %m%n";
            patternLayout.ActivateOptions();
            roller.Layout = patternLayout;
            roller.Encoding = Encoding.UTF8;
            roller.ActivateOptions();

            // This level applies only to the Rep_iWebNet root; the default repository configured
            // below keeps its own root level.
            hierarchy.Root.Level = level;
            hierarchy.Root.AddAppender(roller);
            hierarchy.Configured = true;

            // Adds the same appender to the default repository. Loggers obtained there, such as
            // EpCALogger and myLogger, then write into the same daily file.
            BasicConfigurator.Configure(roller);
            iWebContext.Instance.myLogger = LogManager.GetLogger("Logger");
        }
    }




}
