/*
 * Sends a bidder's operation question to a remote SaaS gateway and returns the reply. The
 * constructor sets the inherited service and sub-service names and then calls init, which loads an
 * SM4 secret and IV from the client configuration. sendGuid encrypts the user id and tip text with
 * that key pair, validates them, posts them to the guide endpoint, and fills a MinonorSaaSObject
 * from the response.
 */
using Alvorio.Minonor.Api.MinonorSaas.model;
using System;
using System.Collections.Generic;

namespace Alvorio.Minonor.Api.MinonorSaas.impl
{
    /// <summary>交易智问接口
    /// </summary>
    public class JYZWService : Alvorio.Minonor.Api.MinonorSaas.Base.DCBaseApi, Alvorio.Minonor.Api.iface.IJYZWService
    {
        /// <summary>
        /// SM4 key and IV used by sendGuid, loaded once by init.
        /// </summary>
        private string appSecret;
        private string iv;

        public JYZWService()
        {       //调用基础类对象中的变量，用于saas服务授权    
            saasServiceName = Alvorio.Minonor.Api.MinonorSaas.SaaSEnum.ServiceName.ServiceNameMap["网关服务名"].ToString();
            saasSubServiceName = Alvorio.Minonor.Api.MinonorSaas.SaaSEnum.SubServiceName.SubServiceNameMap["交易智问"].ToString();
            // A missing secret or IV throws here, so the service cannot be constructed without
            // both.
            init();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void init()
        {
            // The client is only queried while either value is blank, so a repeated call after
            // success does nothing.
            if (Alvorio.Minonor.Api.ztb.api.client.util.StringUtil.isBlank(iv) || Alvorio.Minonor.Api.ztb.api.client.util.StringUtil.isBlank(appSecret))
            {
                var client = getMinonorClient();
                iv = client.getEpaasClientIv();
                appSecret = client.getEpaasClientSecret();
                if (Alvorio.Minonor.Api.ztb.api.client.util.StringUtil.isBlank(iv) || Alvorio.Minonor.Api.ztb.api.client.util.StringUtil.isBlank(appSecret))
                {
                    throw new Alvorio.Minonor.Api.ztb.api.client.exception.ApiClientException("没有获取到配置信息，请检查api-client.xml的配置epaas-client-secret或epaas-client-iv是否正确");
                }
            }
        }

        /// <summary>
        /// 用于帮助办事人（投标人）解答在电子交易系统中的操作问题
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject sendGuid(GuidRequest request)
        {
            MinonorSaaSObject ct = new MinonorSaaSObject();

            // A null request returns an error object before any field is read or encrypted.
            if (request == null)
            {
                return setErrorRequest(ct);
            }

            string userguid = Alvorio.Minonor.Api.MinonorSaas.util.DCCryptoUtil.doSm4EncryptJson(request.getUserguid(), appSecret, iv);
            string tipinfo = Alvorio.Minonor.Api.MinonorSaas.util.DCCryptoUtil.doSm4EncryptJson(request.getTipinfo(), appSecret, iv);

            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("userguid", userguid);
            dic.Add("tipinfo", tipinfo);


            // checkParam checks the encrypted values, and any message it returns ends the call
            // with a "param" header and no post.
            string resultCheckParam = checkParam(dic);
            if (!String.IsNullOrEmpty(resultCheckParam))
            {
                ct.setHeader(getHeader(resultCheckParam, "param"));
                return ct;
            }

            //【1】post请求
            string str = post(Alvorio.Minonor.Api.MinonorSaas.config.DCConfig.Guide, dic);
            MinonorSaaSHeader dcs_head = new MinonorSaaSHeader();

            // The raw response string is parsed into ct, with a fresh header object.
            getFrameHeader(ct, dcs_head, str);

            return ct;
        }

    }
}
