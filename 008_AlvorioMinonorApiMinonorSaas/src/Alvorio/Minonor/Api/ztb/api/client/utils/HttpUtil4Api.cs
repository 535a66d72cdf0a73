/*
 * Sends JSON requests, optionally with a file, to services configured in resources/api-client.xml.
 * On first use of the class, the static constructor loads that file through getApiClientProperties
 * and registers each client's id and secret in TokenUtils' shared map. It also indexes clients by
 * service-name together with their sub-service URL prefixes. Each doPost or doPostEncrypted call
 * then resolves a client, fills missing payload defaults from it and builds the URL from
 * service-url, sub-service prefix and apiUrl. It then gets fresh headers from createHeaderMap,
 * which may call ssotoken against ePaaS, before handing off to HttpUtil.
 */
using Alvorio.Minonor.Api.MinonorSaas.util;
using Alvorio.Minonor.Api.ztb.api.client.config;
using Alvorio.Minonor.Api.ztb.api.client.exception;
using Alvorio.Minonor.Api.ztb.api.client.token;
using Alvorio.Minonor.Api.ztb.api.client.util;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Alvorio.Minonor.Api.ztb.api.client.utils
{
    public class HttpUtil4Api
    {
        /// <summary>
        /// Maps service-name to its client config. It is filled once in the static constructor and
        /// read by every request method; if it is empty, no clients were loaded, and each request
        /// method rejects the call up front.
        /// </summary>
        private static Dictionary<String, ApiClientProperties.Client> clientMap;
        /**
         * key: serviceName + subServiceName
         * value: 子服务url前缀，如"/afficheservice/"
         */
        private static Dictionary<String, Dictionary<String, String>> subServicePrefixCache;

        /// <summary>
        /// Cached result of getApiClientProperties; once it is non-null, the XML is not read again.
        /// The request methods take the first client from its list when no service name is given.
        /// </summary>
        private static ApiClientProperties apiClientProperties;

        /// <summary>
        /// Runs once, before any static member is first used. A failure here, such as a missing
        /// file, bad XML or a duplicate key, surfaces as a TypeInitializationException on that
        /// first use, and later uses in the same app domain fail the same way.
        /// </summary>
        static HttpUtil4Api()
        {
            clientMap = new Dictionary<String, ApiClientProperties.Client>();
            subServicePrefixCache = new Dictionary<String, Dictionary<String, String>>();
            apiClientProperties = getApiClientProperties();
            if (apiClientProperties == null)
            {
                return;
            }
            List<ApiClientProperties.Client> clientConfigs = apiClientProperties.getClients();
            foreach (var item in clientConfigs)
            {
                // Dictionary.Add throws on a repeated key, so two clients that share a client-id
                // or a service-name abort initialization. Registering the secret here lets
                // TokenUtils.createToken(appKey) find it without being handed the secret.
                TokenUtils.getMap().Add(item.getClientId(), item.getClientSecret());
                clientMap.Add(item.getServiceName(), item);
                Dictionary<String, String> subServicePrefixMap = new Dictionary<String, String>();
                // Every client gets an entry, even with no sub-services, so the lookup by service
                // name in the request methods finds a map, possibly an empty one.
                subServicePrefixCache.Add(item.getServiceName(), subServicePrefixMap);
                List<ApiClientProperties.Client.SubService> subServiceConfigs = item.getSubServices();
                // Null only for a Client whose subServices was never set; the XML loader below
                // always sets a list. Sub-service names must be unique within one client, or Add
                // throws.
                if (subServiceConfigs != null)
                {
                    foreach(var subService in subServiceConfigs)
                    {
                        subServicePrefixMap.Add(subService.getName(), subService.getUrlPrefix());
                    }
                }
            }
        }

        /**
     * 获取api-client配置
     *
     * @return
     */
        public static ApiClientProperties getApiClientProperties()
        {
            // Lazy load: only the first call reads the file, and later calls return the cached
            // object.
            if (apiClientProperties == null)
            {
                try
                {
                    apiClientProperties = new ApiClientProperties();
                    XmlDocument xml = new XmlDocument();
                    // The path is resolved against the app domain's base directory, so the file
                    // must sit under resources/ beside the application.
                    String confXmlFilePath = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, "resources/api-client.xml");
                    xml.Load(confXmlFilePath);
                    // Each client element under ztb-api-client/clients becomes one Client, in
                    // document order. That order decides which client counts as first.
                    XmlNodeList clientNodes = xml.SelectNodes("/ztb-api-client/clients/client");
                    List<ApiClientProperties.Client> clients = new List<ApiClientProperties.Client>();
                    foreach (XmlNode item in clientNodes)
                    {
                        ApiClientProperties.Client client = new ApiClientProperties.Client();
                        // The element indexer returns null for a missing child, so each element
                        // read here, up to and including platformcode, is required. A missing one
                        // throws NullReferenceException, which the catch below turns into an
                        // ApiClientException.
                        client.setServiceUrl(item["service-url"].InnerText);
                        client.setServiceName(item["service-name"].InnerText);
                        client.setClientId(item["client-id"].InnerText);
                        client.setClientSecret(item["client-secret"].InnerText);
                        client.setEpaasClientId(item["epaas-client-id"].InnerText);
                        client.setEpaasClientSecret(item["epaas-client-secret"].InnerText);
                        client.setEpaasClientIv(item["epaas-client-iv"].InnerText);
                        client.setEpaasUrl(item["epaas-url"].InnerText);
                        client.setPlatformcode(item["platformcode"].InnerText);
                        // These elements are optional. A missing one becomes an empty string,
                        // which is still sent as the value of the matching payload key.
                        client.setSystemtype(item["systemtype"]!=null? item["systemtype"].InnerText : "");
                        client.setAppname(item["appname"] != null ? item["appname"].InnerText : "");
                        client.setProjectname(item["projectname"] != null ? item["projectname"].InnerText : "");
                        client.setProductname(item["productname"] != null ? item["productname"].InnerText : "");
                        client.setAreaname(item["areaname"] != null ? item["areaname"].InnerText : "");
                        client.setBuname(item["buname"] != null ? item["buname"].InnerText : "");
                        clients.Add(client);

                        List<ApiClientProperties.Client.SubService> subService = new List<ApiClientProperties.Client.SubService>();
                        // Each sub-service element under sub-services needs both a name and a
                        // url-prefix attribute. A missing attribute throws and fails the whole
                        // load.
                        XmlNodeList subServiceNodes = item.SelectNodes("sub-services/sub-service");
                        foreach (XmlNode subNode in subServiceNodes) {
                            ApiClientProperties.Client.SubService sub = new ApiClientProperties.Client.SubService();
                            sub.setName(subNode.Attributes["name"].Value);
                            sub.setUrlPrefix(subNode.Attributes["url-prefix"].Value);
                            subService.Add(sub);
                        }
                        // Set even when empty, so subServices is never null for clients loaded
                        // here.
                        client.setSubServices(subService);
                    }
                    apiClientProperties.setClients(clients);
                }
                catch (Exception ex)
                {
                    // Any failure, including a missing file, is rethrown as ApiClientException
                    // with the original exception's text embedded in the message.
                    throw new ApiClientException("api-client.xml配置初始化失败！异常："+ex);
                }
            }
            return apiClientProperties;
        }

        /// <summary>
        /// Builds the auth headers for one request: ClientAuthToken always, plus Authorization when
        /// the client has an epaas-url. It runs on every request, so with ePaaS configured, each
        /// call also makes a token request.
        /// </summary>
        private static Dictionary<String, String> createHeaderMap(ApiClientProperties.Client client)
        {
            Dictionary<String, String> headerMap = new Dictionary<String, String>();
            // These two checks sit outside the try, so they reach the caller as
            // ApiClientException. Every failure inside the try, including the ePaaS checks, is
            // rewrapped as a plain Exception with the original as InnerException.
            if (String.IsNullOrEmpty(client.getClientId()))
            {
                throw new ApiClientException("api-client.xml配置：client-id失败，检查配置文件是否正确！");
            }
            if (String.IsNullOrEmpty(client.getClientSecret()))
            {
                throw new ApiClientException("api-client.xml配置：client-secret失败，检查配置文件是否正确！");
            }
            try
            {
                headerMap.Add("ClientAuthToken", TokenUtil.createToken(client.getClientId(), client.getClientSecret(), null));
                // An empty epaas-url skips ePaaS entirely. A non-empty one makes epaas-client-id
                // and epaas-client-secret mandatory.
                if (!String.IsNullOrEmpty(client.getEpaasUrl()))
                {    //若为对接标准版的对象
                    if (String.IsNullOrEmpty(client.getEpaasClientId()))
                    {
                        throw new ApiClientException("api-client.xml配置：epaas-client-id失败，检查配置文件是否正确！");
                    }
                    if (String.IsNullOrEmpty(client.getEpaasClientSecret()))
                    {
                        throw new ApiClientException("api-client.xml配置：epaas-client-secret失败，检查配置文件是否正确！");
                    }
                    String epaasToken = ssotoken(client.getEpaasClientId(), client.getEpaasClientSecret(), client.getEpaasUrl());
                    // A null or empty token counts as failure even when ssotoken itself did not
                    // throw.
                    if (String.IsNullOrEmpty(epaasToken))
                    {
                        throw new ApiClientException("ePaaS的token获取失败，有可能是epaas服务/业务服务关闭或epaas-url配置错误");
                    }
                    headerMap.Add("Authorization", epaasToken);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("生成ClientAuthToken出错", ex);
            }
            return headerMap;
        }

        /**
     *
     * @param apiUrl 请求资源URL，如/rest/afficheapiservice/getAffiche
     * @param para
     * @param serviceName api-client.xml里配置的service-name
     * @param subServiceName api-client.xml里的sub-services下的某个sub-service
     * @return
     */
        public static String doPost(String apiUrl, Dictionary<String, Object> para, String serviceName, String subServiceName)
        {
            // Rejects the call when the XML held no client elements. Passing this check also
            // guarantees that the first-client fallback below finds an entry.
            if (clientMap.Count == 0)
            {
                throw new ApiClientException("api-client.xml配置获取失败，检查配置文件是否正确！");
            }
            ApiClientProperties.Client clientProperties = null;
            if (StringUtil.isBlank(serviceName))
            {    //如果没设置serviceName则取配置中的第1个client
                foreach (var item in apiClientProperties.getClients())
                {
                    clientProperties = item;
                    break;
                }
            }
            else
            {
                if (!clientMap.ContainsKey(serviceName))
                {
                    throw new ApiClientException("service-name错误，请检查调用HttpUtil4Api的代码和api-client.xml正确与否");
                }
                clientMap.TryGetValue(serviceName, out clientProperties);
            }
            // Defaults are added only for keys the caller did not supply, so caller values win.
            // The caller's dictionary is changed in place, so reusing it for another service keeps
            // this client's values.
            if (!para.ContainsKey("platformcode"))
            {
                para.Add("platformcode", clientProperties.getPlatformcode());
            }
            if (!para.ContainsKey("systemtype"))
            {
                para.Add("systemtype", clientProperties.getSystemtype());
            }
            if (!para.ContainsKey("appname"))
            {
                para.Add("appname", clientProperties.getAppname());
            }
            if (!para.ContainsKey("projectname"))
            {
                para.Add("projectname", clientProperties.getProjectname());
            }
            if (!para.ContainsKey("productname"))
            {
                para.Add("productname", clientProperties.getProductname());
            }
            if (!para.ContainsKey("areaname"))
            {
                para.Add("areaname", clientProperties.getAreaname());
            }
            if (!para.ContainsKey("buname"))
            {
                para.Add("buname", clientProperties.getBuname());
            }

            Dictionary<String, String> map = new Dictionary<String, String>();
            // Replaces the placeholder dictionary with this client's sub-service map through the
            // out parameter.
            subServicePrefixCache.TryGetValue(clientProperties.getServiceName(), out map);
            String subServicePrefix = "";
            // With no subServiceName, or with a name not configured for this client, the prefix
            // stays empty or null and becomes "/".
            if (map != null && subServiceName != null)
            {
                map.TryGetValue(subServiceName, out subServicePrefix);
            }
            // Normalises the prefix to exactly one trailing slash; for example, "/afficheservice"
            // and "/afficheservice/" both give "/afficheservice/".
            subServicePrefix = String.IsNullOrEmpty(subServicePrefix) ? "/" : subServicePrefix.TrimEnd('/') + "/";

            // Example: service-url "base/app/", prefix "/afficheservice/" and apiUrl
            // "/rest/afficheapiservice/getAffiche" give
            // "base/app/afficheservice/rest/afficheapiservice/getAffiche". Without a sub-service,
            // the result is "base/app/rest/afficheapiservice/getAffiche".
            String url = clientProperties.getServiceUrl().TrimEnd('/') + subServicePrefix + apiUrl.TrimStart('/');
            // The whole para map, defaults included, becomes the JSON body, using the serializer
            // settings that JsonUtil builds from the pattern yyyy-MM-dd.
            String json = JsonConvert.SerializeObject(para, JsonUtil.fieldSettings("yyyy-MM-dd"));
            // Headers are built last, after the URL and body, so a token failure aborts the call
            // before HttpUtil is reached.
            Dictionary<String, String> headerMap = createHeaderMap(clientProperties);
            return HttpUtil.doHttp(url, headerMap, json);
        }

        /// <summary>
        /// Uses the same client resolution, payload defaults, URL building and headers as doPost.
        /// Only the transport differs: the file at filepath goes with the JSON through
        /// HttpUtil.doHttp_octet_stream.
        /// </summary>
        public static String doPostEncrypted(String apiUrl, Dictionary<String, Object> para, String filepath, String serviceName, String subServiceName)
        {
            if (clientMap.Count==0)
            {
                throw new ApiClientException("api-client.xml配置获取失败，检查配置文件是否正确！");
            }
            ApiClientProperties.Client clientProperties = null;
            if (StringUtil.isBlank(serviceName))
            {    //如果没设置serviceName则取配置中的第1个client
                foreach (var item in apiClientProperties.getClients())
                {
                    clientProperties = item;
                    break;
                }
            }
            else
            {
                if (!clientMap.ContainsKey(serviceName))
                {
                    throw new ApiClientException("service-name错误，请检查调用HttpUtil4Api的代码和api-client.xml正确与否");
                }
                clientMap.TryGetValue(serviceName, out clientProperties);
            }
            if (!para.ContainsKey("platformcode"))
            {
                para.Add("platformcode", clientProperties.getPlatformcode());
            }
            if (!para.ContainsKey("systemtype"))
            {
                para.Add("systemtype", clientProperties.getSystemtype());
            }
            if (!para.ContainsKey("appname"))
            {
                para.Add("appname", clientProperties.getAppname());
            }
            if (!para.ContainsKey("projectname"))
            {
                para.Add("projectname", clientProperties.getProjectname());
            }
            if (!para.ContainsKey("productname"))
            {
                para.Add("productname", clientProperties.getProductname());
            }
            if (!para.ContainsKey("areaname"))
            {
                para.Add("areaname", clientProperties.getAreaname());
            }
            if (!para.ContainsKey("buname"))
            {
                para.Add("buname", clientProperties.getBuname());
            }

            Dictionary<String, String> map = new Dictionary<String, String>();
            subServicePrefixCache.TryGetValue(clientProperties.getServiceName(), out map);
            String subServicePrefix = "";
            if (map != null && subServiceName != null)
            {
                map.TryGetValue(subServiceName, out subServicePrefix);
            }
            subServicePrefix = String.IsNullOrEmpty(subServicePrefix) ? "/" : subServicePrefix.TrimEnd('/') + "/";

            String url = clientProperties.getServiceUrl().TrimEnd('/') + subServicePrefix + apiUrl.TrimStart('/');
            String json = JsonConvert.SerializeObject(para, JsonUtil.fieldSettings("yyyy-MM-dd"));
            Dictionary<String, String> headerMap = createHeaderMap(clientProperties);
            return HttpUtil.doHttp_octet_stream(url, headerMap, filepath, json);
        }

        /**
     *
     * @param para 参数
     * @param input 文件输入流
     * @param fileName 文件名
     * @param serviceName
     * @param subServiceName
     * @return
     */
        public static String doPostEncrypted(String apiUrl, Dictionary<String, Object> para, byte[] input, String fileName, String serviceName, String subServiceName)
        {
            // Overload that takes the file as bytes plus a name instead of a path. Every step
            // before the final HttpUtil.upload call matches doPost.
            if (clientMap.Count == 0)
            {
                throw new ApiClientException("api-client.xml配置获取失败，检查配置文件是否正确！");
            }
            ApiClientProperties.Client clientProperties = null;
            if (StringUtil.isBlank(serviceName))
            {    //如果没设置serviceName则取配置中的第1个client
                foreach (var item in apiClientProperties.getClients())
                {
                    clientProperties = item;
                    break;
                }
            }
            else
            {
                if (!clientMap.ContainsKey(serviceName))
                {
                    throw new ApiClientException("service-name错误，请检查调用HttpUtil4Api的代码和api-client.xml正确与否");
                }
                clientMap.TryGetValue(serviceName, out clientProperties);
            }
            if (!para.ContainsKey("platformcode"))
            {
                para.Add("platformcode", clientProperties.getPlatformcode());
            }
            if (!para.ContainsKey("systemtype"))
            {
                para.Add("systemtype", clientProperties.getSystemtype());
            }
            if (!para.ContainsKey("appname"))
            {
                para.Add("appname", clientProperties.getAppname());
            }
            if (!para.ContainsKey("projectname"))
            {
                para.Add("projectname", clientProperties.getProjectname());
            }
            if (!para.ContainsKey("productname"))
            {
                para.Add("productname", clientProperties.getProductname());
            }
            if (!para.ContainsKey("areaname"))
            {
                para.Add("areaname", clientProperties.getAreaname());
            }
            if (!para.ContainsKey("buname"))
            {
                para.Add("buname", clientProperties.getBuname());
            }

            Dictionary<String, String> map = new Dictionary<string, string>();
            subServicePrefixCache.TryGetValue(clientProperties.getServiceName(), out map);
            String subServicePrefix = "";
            if (map != null && subServiceName != null)
            {
                map.TryGetValue(subServiceName, out subServicePrefix);
            }
            subServicePrefix = String.IsNullOrEmpty(subServicePrefix) ? "/" : subServicePrefix.TrimEnd('/') + "/";

            String url = clientProperties.getServiceUrl().TrimEnd('/') + subServicePrefix + apiUrl.TrimStart('/');
            String json = JsonConvert.SerializeObject(para, JsonUtil.fieldSettings("yyyy-MM-dd"));
            Dictionary<String, String> headerMap = createHeaderMap(clientProperties);
            return HttpUtil.upload(url, headerMap, input, fileName, json);
        }

        /**
    *
    *
    * @param client_id
    * @param client_secret
    * @param url
    * @return
    */
        public static String ssotoken(String client_id, String client_secret, String url)
        {
            // Body for an OAuth2 client-credentials grant, with the id and secret placed as given.
            String paramstr = "client_id=" + client_id + "&client_secret=" + client_secret + "&grant_type=client_credentials";
            String resultStr = "";
            // Makes sure there is one trailing slash so the token path can be appended directly;
            // for example, "base/epaas" becomes "base/epaas/oauth2/token".
            if (!url.EndsWith("/"))
            {
                url += "/";
            }
            // URLs containing MinonorCloud or MinonorExcellent use the rest/oauth2/token path; all
            // others use oauth2/token.
            if (!url.Contains("MinonorCloud") && !url.Contains("MinonorExcellent"))
            { //标准版
                resultStr = url + "oauth2/token";
            }
            else
            {
                resultStr = url + "rest/oauth2/token";
            }

            string result;
            try
            {
                // Retries once: if the first call throws, it is repeated. An exception from the
                // retry propagates unwrapped, and a retry response without "access_token" is
                // rethrown with the first exception as InnerException.
                result = HttpClientUtil.postBodyToken(resultStr, paramstr);
            }
            catch (Exception e)
            {
                //再重试1次
                result = HttpClientUtil.postBodyToken(resultStr, paramstr);
                if (!result.Contains("access_token"))
                {
                    throw new Exception("SSOtoken异常", e);
                }
            }

            // Expects the token nested under a "custom" property; for example,
            // {"custom":{"access_token":"abc"}} returns abc. Re-parsing custom's text works
            // whether it is a nested object or a string holding JSON. A missing custom or
            // access_token property throws when its null is dereferenced.
            JObject json = JObject.Parse(result.ToString());
            JObject json2 = JObject.Parse(json["custom"].ToString());
            return json2["access_token"].ToString();
        }


    }
}
