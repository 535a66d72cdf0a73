/*
 * Shared base for the SaaS API callers. It sends request maps through HttpUtil4Api, parses the
 * JSON replies into a MinonorSaaSHeader attached to a MinonorSaaSObject, and checks inputs before
 * any request. The error texts returned by checkParam, checkImage and checkPDF match names in
 * ReturnEnum exactly, so getByValue can turn them into numeric codes. The header parsers set a
 * code only on failure, and isSuccess compares the header's code with the 成功 code. The two
 * service-name fields are instance state passed to every post. The machine helpers add ip, mac and
 * a file hash to encrypted file uploads.
 */
using Alvorio.Minonor.Api.MinonorSaas.config;
using Alvorio.Minonor.Api.MinonorSaas.model;
using Alvorio.Minonor.Api.MinonorSaas.SaaSEnum;
using Alvorio.Minonor.Api.MinonorSaas.util;
using Alvorio.Minonor.Api.ztb.api.client.config;
using Alvorio.Minonor.Api.ztb.api.client.exception;
using Alvorio.Minonor.Api.ztb.api.client.utils;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

namespace Alvorio.Minonor.Api.MinonorSaas.Base
{
    public class DCBaseApi
    {
        /// <summary>
        /// Allowed image types for checkImage. Matching ignores case, so "TIFF" and "tiff" both
        /// pass.
        /// </summary>
        private static readonly string[] pictypes = new string[]{"jpg","jpeg","png","bmp","TIFF","PNM","WebP" };
        /// <summary>
        /// Template codes accepted by checkImage, and by checkPDF when the PDF mode is "002".
        /// </summary>
        private static readonly string[] clienttypes = new string[] { "A001", "A002", "A003", "A008", "A101", "A102", "A111", "A112", "A202", "A301", "A1101", "ZW001", "ZW002", "ZW003", "ZW004", "ZW005" };
        /// <summary>
        /// The three PDF recognition modes that checkPDF accepts.
        /// </summary>
        private static readonly string[] checktypes = new string[] { "001", "002", "003" };
        /// <summary>
        /// Template codes that checkPDF accepts for modes "001" and "003".
        /// </summary>
        private static readonly string[] pdfclienttypes = new string[] { "P001", "P002", "P003", "P004", "P005", "P006", "P007", "P008", "P009", "P010", "P011", "P012", "P013", "P014", "P015", "P901", "P902", "P903", "P904", "P905", "P906", "P907", "P908", "P909" };


        /// <summary>
        /// Passed unchanged to each HttpUtil4Api call together with saasSubServiceName. Both are
        /// read at call time, so they must be set before posting.
        /// </summary>
        public string saasServiceName;
        public string saasSubServiceName;
        public string post(string url, Dictionary<string, object> sendMap, Stream input, string fileName, bool isEncrypt)
        {
            string rtn = "";
            string data = "";
            try
            {
                data = JsonUtil.objectToJson(sendMap);

                return rtn;
            }
            catch (Exception)
            {
                throw new Exception("调用接口异常,参数：" + data + " 返回值：" + rtn);
            }
        }
        /// <summary>
        /// Sends an in-memory file. The JSON of sendMap is built first only so the error message
        /// can show the parameters. Any failure is rethrown as a plain Exception that carries those
        /// parameters, the reply so far and the inner exception's text.
        /// </summary>
        public string postEncrypted(string url, Dictionary<string, object> sendMap, byte[] input, string fileName)
        {
            string rtn = "";
            string data = "";
            try
            {
                data = JsonUtil.objectToJson(sendMap);
                rtn = HttpUtil4Api.doPostEncrypted(url, sendMap, input, fileName, saasServiceName, saasSubServiceName);
                return rtn;
            }
            catch (Exception x)
            {
                throw new Exception("调用接口异常,参数：" + data + " 返回值：" + rtn + " 异常：" + x);
            }
        }


        /// <summary>
        /// Failures are wrapped as a new Exception. The inner exception appears only in the message
        /// text, not as InnerException.
        /// </summary>
        public string post(string url, Dictionary<string, object> sendMap)
        {
            string rtn = "";
            try
            {
                rtn = HttpUtil4Api.doPost(url, sendMap, saasServiceName, saasSubServiceName);
                return rtn;
            }
            catch (Exception x)
            {
                throw new Exception("调用接口异常,参数：" + sendMap + " 返回值：" + rtn + " 异常：" + x);
            }
        }
        /// <summary>
        /// Adds ip, mac and filehash to the caller's own map before sending, so the map stays
        /// changed after the call. Dictionary.Add throws if any of these keys already exists, so
        /// passing the same map in twice fails.
        /// </summary>
        public string postEncrypted(string url, Dictionary<string, object> sendMap, string filepath)
        {
            string rtn = "";
            try
            {
                // Each of these helpers returns "" instead of throwing, so a missing IP, MAC or
                // hash is sent as an empty value.
                sendMap.Add("ip", GetActiveIp());
                sendMap.Add("mac", GetMACAddr());
                sendMap.Add("filehash", GetFileMD5(filepath));
                rtn = HttpUtil4Api.doPostEncrypted(url, sendMap, filepath, saasServiceName, saasSubServiceName);
                // A null or empty reply triggers exactly one more attempt. The second reply is
                // returned as it is.
                if (string.IsNullOrEmpty(rtn))
                    {
                    rtn = HttpUtil4Api.doPostEncrypted(url, sendMap, filepath, saasServiceName, saasSubServiceName);
                    }
                return rtn;
            }
            catch (Exception x)
            {
                throw new Exception("调用接口异常,参数：" + sendMap + " 返回值：" + rtn + " 异常：" + x);
            }
        }

        /// <summary>
        /// Same send-and-retry-once as postEncrypted, but it adds no keys, so it accepts a map that
        /// already holds ip, mac and filehash.
        /// </summary>
        public string repostEncrypted(string url, Dictionary<string, object> sendMap, string filepath)
        {
            string rtn = "";
            try
            {
                rtn = HttpUtil4Api.doPostEncrypted(url, sendMap, filepath, saasServiceName, saasSubServiceName);
                if (string.IsNullOrEmpty(rtn))
                {
                    rtn = HttpUtil4Api.doPostEncrypted(url, sendMap, filepath, saasServiceName, saasSubServiceName);
                }

                return rtn;
            }
            catch (Exception x)
            {
                throw new Exception("调用接口异常,参数：" + sendMap + " 返回值：" + rtn + " 异常：" + x);
            }
        }
        /// <summary>
        /// Returns the first listed extension that the name ends with, matched case-sensitively.
        /// For example, "a.PDF" gives "" and "b.docx" gives ".docx". A null name throws.
        /// </summary>
        public string getFileType(string fileName)
        {
            string[] types = new string[] { ".jpg", ".png", ".txt", ".doc", ".docx", ".xlsx", ".xls",".pdf" };
            foreach (string type in types)
            {
                if (fileName.EndsWith(type))
                {
                    return type;
                }
            }
            return "";
        }

        /// <summary>
        /// Returns "" both for a null object and for a missing key; otherwise it returns the
        /// token's text.
        /// </summary>
        public string getJSONString(string key, JObject json)
        {
            string rtnVal = "";
            if (json?[key] != null)
            {
                rtnVal = json[key].ToString();
            }
            return rtnVal;
        }

        public string getString(string key, JObject json)
        {
            return JsonUtil.getString(json,key);
        }

        /// <summary>
        /// Returns the JToken when the property exists, but the string "" when the property or the
        /// object is absent, so callers can get either type back.
        /// </summary>
        public object getObject(string key, JObject json)
        {
            object rtnVal = "";
            if (json != null && json.Property(key) != null)
            {
                rtnVal = json[key];
            }
            return rtnVal;
        }

        /// <summary>
        /// Parses a reply of the form {status:{code,text}}. Any code other than "1" is a failure,
        /// and its text is mapped to a three-digit ReturnEnum code: text "缺少参数" gives "010", and
        /// unknown text gives "0". A missing status or code throws, and the exception is wrapped
        /// with the raw reply.
        /// </summary>
        public JObject getHeader(MinonorSaaSObject saas, MinonorSaaSHeader header, string rtn)
        {
            JObject json = null;
            try
            {
                json = JObject.Parse(rtn);
                // status is parsed again from its text, so it must be a JSON object. A string or
                // array value ends up in the catch.
                JObject status = JObject.Parse(json["status"].ToString());
                if (!"1".Equals(status["code"].ToString()))
                {
                    string str = status["text"]?.ToString();
                    header.setCode(getByValue<ReturnEnum>(str, "D3", "0"));
                    header.setText(str);
                }
                // On success the header is attached unchanged and keeps whatever code it already
                // held.
                saas.setHeader(header);
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("解析接口返回值异常, 返回值: {0}, 异常信息：{1}", rtn, e));
            }
            return json;
        }
        public JObject getFrameHeader(MinonorSaaSObject saas, MinonorSaaSHeader header, string rtn)
        {
            return getFrameHeader(saas, header, rtn, true);
        }
        /// <summary>
        /// Unlike getHeader, only a status code of exactly "0" counts as failure. Any other code,
        /// "2" for example, leaves the header as it was.
        /// </summary>
        public JObject getFrameHeader(MinonorSaaSObject saas, MinonorSaaSHeader header, string rtn,bool isThrowException)
        {
            JObject json = null;
            try
            {
                json = JObject.Parse(rtn);
                JObject status = JObject.Parse(json["status"].ToString());
                if ("0".Equals(status["code"].ToString()))
                {
                    string str = status["text"]?.ToString();
                    header.setCode(getByValue<ReturnEnum>(str, "D3", "0"));
                    header.setText(str);
                }
                saas.setHeader(header);
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("解析接口返回值异常, 返回值: {0}, 异常信息：{1}", rtn, e));
            }

            return json;
        }

        /// <summary>
        /// Handles flat replies with top-level code and error fields. Code "0" marks a failure, and
        /// error becomes the header text. Because code is read with the null-conditional operator,
        /// a missing code is not a failure.
        /// </summary>
        public JObject getHeaderByEpass(MinonorSaaSObject saas, MinonorSaaSHeader header, string rtn)
        {
            JObject json = null;
            try
            {
                json = JObject.Parse(rtn);
                if ("0".Equals(json["code"]?.ToString()))
                {
                    string str = json["error"]?.ToString();
                    header.setCode(getByValue<ReturnEnum>(str, "D3", "0"));
                    header.setText(str);
                }
                saas.setHeader(header);
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("解析接口返回值异常, 返回值: {0}, 异常信息：{1}", rtn, e));
            }
            return json;
        }
        /// <summary>
        /// Same steps and result as getHeaderByEpass.
        /// </summary>
        public JObject getFrameHeaderByEpass(MinonorSaaSObject saas, MinonorSaaSHeader header, string rtn)
        {
            JObject json = null;
            try
            {
                json = JObject.Parse(rtn);
                if ("0".Equals(json["code"]?.ToString()))
                {
                    string str = json["error"]?.ToString();
                    header.setCode(getByValue<ReturnEnum>(str,"D3","0"));
                    header.setText(str);
                }
                saas.setHeader(header);
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("解析接口返回值异常, 返回值: {0}, 异常信息：{1}", rtn, e));
            }

            return json;
        }
        /// <summary>
        /// Builds a new header whose code is not padded. Type "param" always gives "10", whatever
        /// the text. Any other type gives the text's ReturnEnum value, or "" when the text is not
        /// an enum name.
        /// </summary>
        public MinonorSaaSHeader getHeader(string text, string type)
        {
            MinonorSaaSHeader resultHeader = new MinonorSaaSHeader();
            if ("param".Equals(type))
            {
                resultHeader.setCode(getByValue<ReturnEnum>("缺少参数","",""));
            }
            else
            {
                resultHeader.setCode(getByValue<ReturnEnum>(text, "", ""));
            }
            resultHeader.setText(text);
            return resultHeader;
        }


        /// <summary>
        /// Checks the picture type before the template. Returns "" when both values are allowed;
        /// otherwise it returns the first failing message, which is a ReturnEnum name (image type
        /// 6, template 7).
        /// </summary>
        public string checkImage(string pictype, string clienttype)
        {
            try
            {
                bool pictypeflag = false;
                foreach (string type in pictypes)
                {
                    if (type.Equals(pictype, StringComparison.OrdinalIgnoreCase))
                    {
                        pictypeflag = true;
                        break;
                    }
                }
                if (!pictypeflag)
                {
                    return "非法的图片类型";
                }
                bool clienttypeflag = false;
                foreach (string type in clienttypes)
                {
                    if (type.Equals(clienttype, StringComparison.OrdinalIgnoreCase))
                    {
                        clienttypeflag = true;
                        break;
                    }
                }
                if (!clienttypeflag)
                {
                    return "非法的模板类型";
                }
                return "";
            }
            catch (Exception e)
            {
                throw new Exception("图片校验异常，pictype：" + pictype, e);
            }
        }

        /// <summary>
        /// Checks run in this order: file type, then mode, then template. The method returns the
        /// first failing message, each a ReturnEnum name (4, 12 or 7), or "" when all pass.
        /// </summary>
        public string checkPDF(string templatetype, string filetype, string checktype)
        {
            if (!"pdf".Equals(filetype, StringComparison.OrdinalIgnoreCase))
            {
                return "非法的附件类型";
            }
            bool checktypeflag = false;
            foreach (string type in checktypes)
            {
                if (type.Equals(checktype, StringComparison.OrdinalIgnoreCase))
                {
                    checktypeflag = true;
                    break;
                }
            }
            if (!checktypeflag)
            {
                return "不支持的PDF文件识别模式";
            }
            bool clienttypeflag = false;
            // Mode "002" checks templatetype against the image template list; modes "001" and
            // "003" check it against the PDF list. So "A001" passes only with "002", and "P001"
            // passes only with the other two modes.
            if ("002".Equals(checktype))
            {
                foreach (string type in clienttypes)
                {
                    if (type.Equals(templatetype, StringComparison.OrdinalIgnoreCase))
                    {
                        clienttypeflag = true;
                        break;
                    }
                }
            }
            else
            {
                foreach (string type in pdfclienttypes)
                {
                    if (type.Equals(templatetype, StringComparison.OrdinalIgnoreCase))
                    {
                        clienttypeflag = true;
                        break;
                    }
                }
            }
            if (!clienttypeflag)
            {
                return "非法的模板类型";
            }
            return "";
        }

        /// <summary>
        /// Marks the object as a missing-parameter failure with code "10", and returns the same
        /// instance.
        /// </summary>
        public MinonorSaaSObject setErrorRequest(MinonorSaaSObject saas)
        {
            saas.setHeader(getHeader("request参数不能为空", "param"));
            return saas;
        }
        
        /// <summary>
        /// Lists every key whose value is null or renders as empty, joined by ";" with no trailing
        /// separator. Missing a and b gives "缺少参数:a;缺少参数:b", and nothing missing gives "". A null
        /// map throws.
        /// </summary>
        public string checkParam(Dictionary<string, object> paramMap)
        {
            StringBuilder errText = new StringBuilder();
            foreach (var item in paramMap)
            {
                if (item.Value == null || string.IsNullOrEmpty(item.Value.ToString()))
                {
                    errText.Append("缺少参数:" + item.Key + ";");
                }
            }
            string text = errText.ToString();
            return string.IsNullOrEmpty(text) ? "" : text.Substring(0, text.Length - 1);
        }

        /// <summary>
        /// Copies the four request values into a map. Null values are kept, so running checkParam
        /// on the map reports them.
        /// </summary>
        public Dictionary<string, object> getEnterpriseParams(EnterpriseRequest request)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("creditcode", request.getCreditCode());
            param.Add("danweitype", request.getDanweiType());
            param.Add("conditionMap", request.getConditionMap());
            param.Add("gridMap", request.getGridMap());
            return param;
        }

        /// <summary>
        /// True only when the reply parsed and the header code equals "200", the unformatted value
        /// of 成功. The parsers leave the code alone on success, so the code the header held before
        /// parsing decides the result.
        /// </summary>
        public bool isSuccess(JObject obj, MinonorSaaSHeader header)
        {
            return (obj != null && getByValue<ReturnEnum>("成功","","").Equals(header.getCode()));
        }
        
        /// <summary>
        /// Wraps the UTF-8 bytes of the text in a MemoryStream. Null input throws, and that
        /// exception is wrapped.
        /// </summary>
        public Stream getInputStream(string input)
        {
            try
            {
                return new MemoryStream(Encoding.UTF8.GetBytes(input));
            }
            catch (Exception e)
            {
                throw new Exception("文本转流异常", e);
            }
        }

        /// <summary>
        /// Looks up text among the enum's member names, matching exactly and case-sensitively, and
        /// returns the member's number. An enum's hash code is its underlying integer, so for
        /// ReturnEnum "缺少参数" gives "10", or "010" with format "D3". If nothing matches, defautValue
        /// is returned.
        /// </summary>
        public static string getByValue<T>(string text, string format = "", string defautValue = "")
        {
            foreach (string name in Enum.GetNames(typeof(T)))
            {
                if (name.Equals(text))
                {
                    int hashCode = Enum.Parse(typeof(T), name).GetHashCode();
                    return string.IsNullOrEmpty(format) ? hashCode.ToString() : hashCode.ToString(format);
                }
            }
            return defautValue;
        }

        /// <summary>
        /// 返回的错误代码是 枚举的字符串类型
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static string toStringValueReturnEnum(string param)
        {
            // Enum.Parse ignores case, also accepts numeric text, and throws for an unknown name.
            // The result is left-padded to three digits: 8 gives "008", 10 gives "010" and 200
            // gives "200".
            string intValue = (int)Enum.Parse(typeof(ReturnEnum), param, true)+ "";
            if (string.IsNullOrEmpty(intValue))
            {
                return "";
            }else if (intValue.Length == 1)
            {
                return "00" + intValue;
            }else if (intValue.Length == 2)
            {
                return "0" + intValue;
            }else
            {
                return intValue + "";
            }
        }

        /// <summary>
        /// Returns the first client whose service name equals the gateway name in
        /// ServiceName.ServiceNameMap. If the properties are missing or no client matches, it
        /// throws ApiClientException.
        /// </summary>
        public static ApiClientProperties.Client getMinonorClient()
        {
            ApiClientProperties properties = HttpUtil4Api.getApiClientProperties();
            if (properties == null)
            {
                throw new ApiClientException("没有获取到配置信息，请检查api-client.xml的配置是否正确");
            }
            List<ApiClientProperties.Client> clienList = properties.getClients();
            foreach (ApiClientProperties.Client client in clienList)
            {
                if (ServiceName.ServiceNameMap["网关服务名"].ToString().Equals(client.getServiceName()))
                {
                    return client;
                }
            }
            throw new ApiClientException("没有获取到能力平台配置信息，请检查api-client.xml的配置是否正确");
        }


        /// <summary>
        /// Opens a TCP connection to DCConfig.activeIpHost and returns the local address the OS
        /// picked for that route, which is the interface that reaches that host. Any failure
        /// returns "", including a value without ":port" or a port that does not parse.
        /// </summary>
        public string GetActiveIp()
        {
            try
            {
                TcpClient tcpClient = new TcpClient();
                //ActiveIpHost（ebpusaas.ini）为目标网络的一个地址，只要能联网访问就行
                //但是需要注意：如果需要获取到通外网的IP地址，千万不要设置内网的地址！
                string[] hostPort = DCConfig.activeIpHost.Split(':');
                tcpClient.Connect(hostPort[0], int.Parse(hostPort[1]));
                string strLocalIp = ((System.Net.IPEndPoint)tcpClient.Client.LocalEndPoint).Address.ToString();
                tcpClient.Close();
                return strLocalIp;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Asks WMI for adapter configurations and takes the MAC of the first IP-enabled adapter
        /// returned, with colons turned into hyphens. For example, "00:1A:2B:3C:4D:5E" becomes
        /// "00-1A-2B-3C-4D-5E". Any failure, including WMI being unavailable, returns "".
        /// </summary>
        public string GetMACAddr()
        {
            try
            {
                string mac = "";
                ManagementClass mc;
                mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {

                    if ((bool)mo["IPEnabled"] == true)
                    {
                        mac =mo["MacAddress"].ToString().Replace(":","-");
                        break;
                    }
                }
                return mac;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Returns the file's MD5 as 32 lowercase hex characters. A missing file or any read error
        /// returns "". The hash is also written to the console.
        /// </summary>
        public string GetFileMD5(string fileName)
        {
            string fileMd5 = string.Empty;
            try
            {
                if (System.IO.File.Exists(fileName))
                {
                    using (FileStream fs = new System.IO.FileStream(fileName, FileMode.Open, FileAccess.Read))
                    {
                        MD5 md5 = MD5.Create();
                        byte[] hash = md5.ComputeHash(fs);

                        md5.Clear();
                        StringBuilder sb = new StringBuilder();
                        for (int i = 0; i < hash.Length; i++)
                        {
                            // The "x2" format keeps the leading zero, so byte 0x0A becomes "0a".
                            sb.Append(hash[i].ToString("x2"));
                        }
                        fileMd5 = sb.ToString();
                    }

                }
                Console.WriteLine(fileMd5);
                return fileMd5;

            }
            catch
            {
                return fileMd5;
            }
        }
        /// <summary>
        /// A non-null custom object supplies termofvalidity and leave through getString. A null one
        /// gives a default BaseObject, so saas gets a BaseObject either way.
        /// </summary>
        public void setBaseData(MinonorSaaSObject saas, JObject custom)
        {
            if (custom != null)
            {
                BaseObject baseData = new BaseObject(getString("termofvalidity", custom), getString("leave", custom));
                saas.setBaseObject(baseData);
            }
            else
            {
                saas.setBaseObject(new BaseObject());
            }
        }


    }
}
