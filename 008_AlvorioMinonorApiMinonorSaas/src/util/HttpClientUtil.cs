/*
 * Sends HTTP POST requests and returns the response body as a string. The postBody overloads add
 * methodtype and access_token to the caller's map and serialise it with JsonUtil. They all end in
 * postBody(string, string), which fixes the URL scheme, sends JSON over HTTP/1.0 and reads the
 * reply through HttpRequest. postBodyToken and HttpPost send their string as form-urlencoded
 * content. Several paths set ServicePointManager properties, which apply to the whole process and
 * so to later requests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Alvorio.Minonor.Api.MinonorSaas.SaaSEnum;
using Newtonsoft.Json;

namespace Alvorio.Minonor.Api.MinonorSaas.util
{
    public class HttpClientUtil
    {
        /// <summary>
        /// 发送 POST 请求
        /// </summary>
        /// <param name="actionUrl">接口地址</param>
        /// <param name="token">访问令牌</param>
        /// <param name="methodtype">方法类型</param>
        /// <param name="sendMap">发送业务参数，该业务参数生成JSON字符串</param>
        /// <returns></returns>
        public static string postBody(string actionUrl, string token, string methodtype, Dictionary<String, Object> sendMap)
        {
            // These entries are added to the caller's dictionary, so the map is changed after the
            // call. Dictionary.Add throws ArgumentException if methodtype or access_token is
            // already there, for example when the same map is posted twice.
            sendMap.Add("methodtype", methodtype);
            sendMap.Add("access_token", token);
            return postBody(actionUrl, JsonUtil.objectToJson(sendMap));
        }
        public static string postBody(string actionUrl, string token , Dictionary<String, Object> sendMap)
        {
            // Like the overload above, this changes the caller's map and throws if access_token is
            // already present.
            sendMap.Add("access_token", token);
            return postBody(actionUrl, JsonUtil.objectToJson(sendMap));
        }
        public static string postBody(string actionUrl, Dictionary<String, Object> sendMap)
        {
            // Sends the map as it is, with no token added.
            return postBody(actionUrl, JsonUtil.objectToJson(sendMap));
        }

        public static string postBody(string actionUrl, string json)
        {
            // Must run before WebRequest.Create, because the scheme it may add decides what kind
            // of request is created.
            UrlCheck(ref actionUrl);
            byte[] data = Encoding.UTF8.GetBytes(json);
            HttpWebRequest request = WebRequest.Create(actionUrl) as HttpWebRequest;
            request.Method = "POST";
            // Every request sent through this path uses HTTP/1.0.
            request.ProtocolVersion = HttpVersion.Version10;
            request.ContentLength = data.Length;
            request.ContentType = "application/json;charset=utf-8";
            // Both the overall wait and the read/write wait are 60 seconds. A timeout surfaces as
            // a WebException.
            request.Timeout = 60 * 1000;
            request.ReadWriteTimeout = 60 * 1000;
            try
            {
                // 写入POST数据流
                using (Stream stream = request.GetRequestStream())
                {
                    // 写入数据
                    stream.Write(data, 0, data.Length);
                }

                // GetResponse inside HttpRequest throws WebException for error status codes, so
                // only successful replies return text.
                return HttpRequest(request);
            }
            catch (WebException ex)
            {
                throw ex;
            }
        }
        public static string postBodyToken(string actionUrl, string json)
        {
            string resultJson = "";
            HttpWebRequest webRequest = WebRequest.Create(actionUrl) as HttpWebRequest;
            // The https check ignores case. For https it sets TLS 1.2 only, for the whole process
            // and not just this request.
            if (actionUrl.StartsWith("https", StringComparison.OrdinalIgnoreCase))
            {
                webRequest.ProtocolVersion = HttpVersion.Version11;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                webRequest.KeepAlive = false;
                ServicePointManager.CheckCertificateRevocationList = false; ;
                ServicePointManager.DefaultConnectionLimit = 100;
                ServicePointManager.Expect100Continue = true;

            }
            webRequest.Method = "POST";
            webRequest.AllowAutoRedirect = true;
            // The timeout here is 20 seconds, unlike postBody's 60, and ReadWriteTimeout keeps its
            // default.
            webRequest.Timeout = 20000;
            // The body is sent as form-encoded whatever the json argument holds.
            webRequest.ContentType = "application/x-www-form-urlencoded";
            webRequest.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 5.2; .NET CLR 1.1.4322; .NET CLR 2.0.50727)";
            webRequest.Accept = "*/*";
            byte[] data = Encoding.UTF8.GetBytes(json);
            webRequest.ContentLength = data.Length;

            //POST  请求数据
            using (Stream stream = webRequest.GetRequestStream())
            {
                // 写入数据
                stream.Write(data, 0, data.Length);
                stream.Close();
            }

            // An error status throws WebException here, before any body is read.
            HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();
            Stream responseStream = webResponse.GetResponseStream();
            using (StreamReader streamReader = new StreamReader(responseStream, Encoding.UTF8))
            {
                 resultJson = streamReader.ReadToEnd();
            }
            responseStream.Close();
            return resultJson;
        }


        /// <summary>
        /// 发送 POST 请求
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        static string HttpRequest(WebRequest request)
        {
            // The as-cast gives null only for a response that is not HTTP. In that case the caller
            // receives null.
            var response = request.GetResponse() as HttpWebResponse;
            if (response == null) return null;

            var responseContent = string.Empty;

            // StreamReader reads as UTF-8 by default and ignores any charset the server declares.
            using (var sr = new StreamReader(response.GetResponseStream()))
            {
                responseContent = sr.ReadToEnd();
            }

            return responseContent;
        }

        static void UrlCheck(ref string url)
        {
            if (!url.StartsWith("http://") && !url.StartsWith("https://")) url = "http://" + url;
            if (url.StartsWith("https://"))
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            }
        }
        public static string HttpPost(string url, string postString)
        {
            // Before every call, this switches the process to TLS 1.2 only, allows 100 connections
            // per host and turns on Expect100Continue.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            ServicePointManager.DefaultConnectionLimit = 100;
            ServicePointManager.Expect100Continue = true;
            // No timeout is set, so WebRequest's default timeouts apply.
            WebRequest webrequest = System.Net.WebRequest.Create(url);

            webrequest.Method = "POST";
            byte[] postData = Encoding.UTF8.GetBytes(postString);
            webrequest.ContentType = "application/x-www-form-urlencoded";

            webrequest.ContentLength = postData.Length;
            Stream sm = webrequest.GetRequestStream();
            sm.Write(postData, 0, postData.Length);
            sm.Close();

            WebResponse webresponse = webrequest.GetResponse();
            sm = webresponse.GetResponseStream();
            StreamReader msReader = new StreamReader(sm);
            String result = msReader.ReadToEnd();
            msReader.Close();
            sm.Close();
            webresponse.Close();

            return result;
        }





    }
}
