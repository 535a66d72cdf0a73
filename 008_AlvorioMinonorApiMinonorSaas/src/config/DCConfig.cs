/*
 * Holds the service addresses and request paths used by the API callers, all as static read-only
 * strings. Most values come from the ebpusaas configuration through ConfigUtil.getConfigValue and
 * fall back to "" when a key is absent. The values that start with "/" are written directly in
 * code. All fields are set once, in declaration order, the first time DCConfig is touched, so the
 * running process does not see later edits to the configuration. An exception in any lookup fails
 * that first access and every access after it.
 */
using Alvorio.Minonor.Api.MinonorSaas.util;
using System;

namespace Alvorio.Minonor.Api.MinonorSaas.config
{
    public class DCConfig
    {
        /// <summary>
        /// Written in code and not read from ebpusaas, so changing it needs a rebuild.
        /// </summary>
        public static readonly int maxHeaderLen = 2097152;

        public static readonly String appKey = "YOUR_APP_KEY";
        /// <summary>
        /// The base address and its test counterpart come from two separate keys, so each can be
        /// set on its own. Both are "" when unset.
        /// </summary>
        public static readonly String WebIP = ConfigUtil.getConfigValue("ebpusaas", "AlvorioDCWebService_URL", "");
        public static readonly String TestWebIP = ConfigUtil.getConfigValue("ebpusaas", "AlvorioDCWebServiceTest_URL", "");

        /// <summary>
        /// The MinonorAssistant addresses are paired the same way, one key each.
        /// </summary>
        public static readonly String JYZWIP = ConfigUtil.getConfigValue("ebpusaas", "MinonorAssistant_URL", "");
        public static readonly String JYZWTestIP = ConfigUtil.getConfigValue("ebpusaas", "MinonorAssistantTest_URL", "");


        /// <summary>
        /// These paths are written in code, unlike the configured entries, so changing one needs a
        /// rebuild.
        /// </summary>
        public static readonly String doOCR = "/checkocr";
        public static readonly String doPDF = "/checkpdf";
        public static readonly String doPDFAsync = "/checkpdfasync";
        public static readonly String doPDFBatchAsync = "/checkpdfbatchasync";
        public static readonly String getPDFAsync = "/getasyncpdfresult";
        /// <summary>
        /// These four are read from keys spelled exactly like the field names, and an unset key
        /// leaves the field as "".
        /// </summary>
        public static readonly String sendApplyForSimilarity = ConfigUtil.getConfigValue("ebpusaas", "sendApplyForSimilarity", "");
        public static readonly String Similarity = ConfigUtil.getConfigValue("ebpusaas", "Similarity", "");
        public static readonly String getClusterNumber = ConfigUtil.getConfigValue("ebpusaas", "getClusterNumber", "");
        public static readonly String getSealByPDF = ConfigUtil.getConfigValue("ebpusaas", "getSealByPDF", "");
        /// <summary>
        /// The negative-check paths are written in code, while the model-template pair below is
        /// configured.
        /// </summary>
        public static readonly String sendApplyForNegative = "/sendapplyfornegative";
        public static readonly String getNegativeInfo = "/getnegativeinfo";
        public static readonly String getCheckInfoForNegative = "/getcheckinfofornegative";

        public static readonly String sendApplyForYSHJNegative = "/sendapplyforyshjnegative";
        public static readonly String getCheckInfoForYSHJNegative = "/getcheckinfoforyshjnegative";
        public static readonly String sendApplyForModelTemp = ConfigUtil.getConfigValue("ebpusaas", "sendApplyForModelTemp", "");
        public static readonly String getCheckInfoForModelTemp = ConfigUtil.getConfigValue("ebpusaas", "getCheckInfoForModelTemp", "");


        /// <summary>
        /// Each of these three reads the ebpusaas key of the same name.
        /// </summary>
        public static readonly String sendApplyForSensitive = ConfigUtil.getConfigValue("ebpusaas", "sendApplyForSensitive", "");
        public static readonly String getCheckInfoForSensitive = ConfigUtil.getConfigValue("ebpusaas", "getCheckInfoForSensitive", "");
        public static readonly String CheckSensitive = ConfigUtil.getConfigValue("ebpusaas", "CheckSensitive", "");

        public static readonly String checkGarbledCode = "/checkgarbledcode";


        /// <summary>
        /// Both read keys of the same name and are "" when missing.
        /// </summary>
        public static readonly String getPBBFXml = ConfigUtil.getConfigValue("ebpusaas", "getPBBFXml", "");
        public static readonly String getPBBFBByKey = ConfigUtil.getConfigValue("ebpusaas", "getPBBFBByKey", "");

        public static readonly String mutualConversionWithPDFAndWord = "/mutualconversionwithpdfandword";
        public static readonly String getConversionPDFOrWord = "/getconversionpdforword";

        /// <summary>
        /// Four paths written in code, each starting with "/".
        /// </summary>
        public static readonly String tbFileCheck = "/tbfilecheck";
        public static readonly String getTBFileCheckList = "/gettbfilechecklist";
        public static readonly String getTBFileCheckPointList = "/gettbfilecheckpointlist";
        public static readonly String getTBFileCheckResult = "/gettbfilecheckresult";


        public static readonly String compareFaceDat = "/comparefacedat";
        public static readonly String getPFDInfo = "/getpfdinfo";
        public static readonly String calFormualData = "/calformualdata";
        public static readonly String getFormualData = "/getformualdata";


        //在线辅导
        public static readonly String Guide = ConfigUtil.getConfigValue("ebpusaas", "Guide", "");


        /// <summary>
        /// Each of these four reads the key named like the field.
        /// </summary>
        public static readonly String getChainDanWei = ConfigUtil.getConfigValue("ebpusaas", "getChainDanWei", "");
        public static readonly String getChainJSGCZhongBiao = ConfigUtil.getConfigValue("ebpusaas", "getChainJSGCZhongBiao", "");
        public static readonly String getChainJSGCContract = ConfigUtil.getConfigValue("ebpusaas", "getChainJSGCContract", "");
        public static readonly String getChainZFCGZhongBiao = ConfigUtil.getConfigValue("ebpusaas", "getChainZFCGZhongBiao", "");

        /// <summary>
        /// The key spellings follow the fields exactly, including the lowercase first letter of
        /// setSpaceBaseInfo next to GetSpaceBaseInfo.
        /// </summary>
        public static readonly String DelSpaceAttach = ConfigUtil.getConfigValue("ebpusaas", "DelSpaceAttach", "");
        public static readonly String AddSpaceAttach = ConfigUtil.getConfigValue("ebpusaas", "AddSpaceAttach", "");
        public static readonly String GetTracingSource = ConfigUtil.getConfigValue("ebpusaas", "GetTracingSource", "");
        public static readonly String GetSpaceBaseInfo = ConfigUtil.getConfigValue("ebpusaas", "GetSpaceBaseInfo", "");
        public static readonly String setSpaceBaseInfo = ConfigUtil.getConfigValue("ebpusaas", "setSpaceBaseInfo", "");

        /// <summary>
        /// The ini key is the all-lowercase getaveragejiaoyitime, not the field's spelling.
        /// </summary>
        public static readonly String getAverageJiaoyiTime = ConfigUtil.getConfigValue("ebpusaas", "getaveragejiaoyitime", "");


        public static readonly String getAnnouncement = ConfigUtil.getConfigValue("ebpusaas", "getAnnouncement", "");
        public static readonly String getAnnouncementDetail = ConfigUtil.getConfigValue("ebpusaas", "getAnnouncementDetail", "");

        /// <summary>
        /// These three fields add a _URL suffix that their keys lack, so the ini entries to set are
        /// getWorkingDay, getWorkingDay_Year and getWorkingDay_YearAndMonth.
        /// </summary>
        public static readonly String getWorkingDay_URL = ConfigUtil.getConfigValue("ebpusaas", "getWorkingDay", "");
        public static readonly String getWorkingDay_Year_URL = ConfigUtil.getConfigValue("ebpusaas", "getWorkingDay_Year", "");
        public static readonly String getWorkingDay_YearAndMonth_URL = ConfigUtil.getConfigValue("ebpusaas", "getWorkingDay_YearAndMonth", "");
        /// <summary>
        /// From here through getPBKaiBiaoResult, each key matches its field name.
        /// </summary>
        public static readonly String getExchangeRate = ConfigUtil.getConfigValue("ebpusaas", "getExchangeRate", "");
        public static readonly String getPhoneArea = ConfigUtil.getConfigValue("ebpusaas", "getPhoneArea", "");
        public static readonly String getBankHanghao = ConfigUtil.getConfigValue("ebpusaas", "getBankHanghao", "");
        public static readonly String getStatisticsInfo = ConfigUtil.getConfigValue("ebpusaas", "getStatisticsInfo", "");

        public static readonly String getEnterpriseinfo = ConfigUtil.getConfigValue("ebpusaas", "getEnterpriseinfo", "");
        public static readonly String getIPAddress = ConfigUtil.getConfigValue("ebpusaas", "getIPAddress", "");
        public static readonly String getPBbdinfos = ConfigUtil.getConfigValue("ebpusaas", "getPBbdinfos", "");
        public static readonly String getPBKaiBiaoResult = ConfigUtil.getConfigValue("ebpusaas", "getPBKaiBiaoResult", "");


        /// <summary>
        /// Read the same way, each from the key of the same name.
        /// </summary>
        public static readonly String getDBDate = ConfigUtil.getConfigValue("ebpusaas", "getDBDate", "");
        public static readonly String getIndex = ConfigUtil.getConfigValue("ebpusaas", "getIndex", "");
        public static readonly String getYQScore = ConfigUtil.getConfigValue("ebpusaas", "getYQScore", "");
        public static readonly String getBiaoDuanIndex = ConfigUtil.getConfigValue("ebpusaas", "getBiaoDuanIndex", "");
        /// <summary>
        /// Kept as text and "" when unset, so any on or off meaning has to be parsed by whatever
        /// reads it.
        /// </summary>
        public static readonly String isOpenLog = ConfigUtil.getConfigValue("ebpusaas", "isOpenLog", "");

        /// <summary>
        /// Written in code. ActiveIpHost, just after it, is the only configured value here with a
        /// non-empty default.
        /// </summary>
        public static readonly String getZbKeyInfoFile = "/getzbkeyinfofile";

        /// <summary>
        /// host:port that GetActiveIp connects to in order to learn this machine's outgoing address.
        /// </summary>
        public static readonly String activeIpHost = ConfigUtil.getConfigValue("ebpusaas", "ActiveIpHost", "www.baidu.com:80");



    }
}
