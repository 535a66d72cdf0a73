/*
 * Asks the remote service for an IP address through the first configured API client. It joins the
 * client's service URL with the IP path and signs a fresh token from the client id and secret. It
 * then posts the platform code and token as a params= body. On a success code it copies the ip
 * value found under custom, then data, into the returned object.
 */
using System;
using Alvorio.Minonor.Api.iface;
using System.Collections.Generic;
using Alvorio.Minonor.Api.MinonorSaas.util;
using Alvorio.Minonor.Api.MinonorSaas.config;
using Alvorio.Minonor.Api.MinonorSaas.domain;
using Alvorio.Minonor.Api.MinonorSaas.Base;
using Newtonsoft.Json.Linq;
using Alvorio.Minonor.Api.MinonorSaas.SaaSEnum;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;
using Alvorio.Minonor.Api.ztb.api.client.config;
using Alvorio.Minonor.Api.ztb.api.client.utils;

namespace Alvorio.Minonor.Api.MinonorSaas.impl
{
    /// <summary>
    /// 通用服务
    /// </summary>
    class CommonService : DCBaseApi,IComminService
    {
        /// <summary>
        /// 获取IP地址
        /// </summary>
        public MinonorSaaSObject getIPAddress()
        {
            MinonorSaaSObject obj = new MinonorSaaSObject();
            // Only the first configured client is used.
            ApiClientProperties.Client client = HttpUtil4Api.getApiClientProperties().getClients()[0];
            string url = client.getServiceUrl().TrimEnd('/') + DCConfig.getIPAddress;
            string token = TokenUtil.createToken(client.getEpaasClientId(), client.getEpaasClientSecret(), null);
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("platformcode", client.getPlatformcode());
            param.Add("token", token);
			// The date format only shapes DateTime values, and both current parameters are
			// strings.
			IsoDateTimeConverter timeConverter = new IsoDateTimeConverter();
			timeConverter.DateTimeFormat = "yyyy-MM-dd";
            string paramString = JsonConvert.SerializeObject(param, timeConverter);
            // The JSON follows params= as it is, without URL encoding.
            paramString = "params=" + paramString;

            string callback =  HttpClientUtil.HttpPost(url, paramString);
            MinonorSaaSHeader header1=new MinonorSaaSHeader();
            JObject jsom = getHeader(obj,header1,callback);
            if (jsom != null && toStringValueReturnEnum("成功").Equals(header1.getCode()))
            {
                // A reply lacking custom or data makes this indexing or parse throw.
                JObject returnsOjson = JObject.Parse(jsom["custom"].ToString());
                JObject ipJsonResult = JObject.Parse(returnsOjson["data"].ToString());
                IDPIPAddressResultObject idpipAddressObject = new IDPIPAddressResultObject();
                idpipAddressObject.setIPAddress(getJSONString("ip", ipJsonResult));
                obj.setIDPIPAddressResultObject(idpipAddressObject);
            }
            return obj;
        }

       
    }
}
