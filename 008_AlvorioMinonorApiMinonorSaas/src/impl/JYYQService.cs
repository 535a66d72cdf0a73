/*
 * Pushes section records, bid-opening results, award dates and section indicators to the gateway,
 * and queries indicators and section scoring items back. The constructor fixes the inherited
 * service and sub-service names. Each method rejects a null request, copies the request's getters
 * into a dictionary under fixed lowercase keys, and posts it to a DCConfig path. It then hands the
 * reply with a fresh header to getFrameHeader. The Add methods return with only that header
 * outcome, while the Get methods, on a success code, also read a data array from custom.
 */
using System;
using Alvorio.Minonor.Api.MinonorSaas.domain;
using System.Collections.Generic;
using Alvorio.Minonor.Api.iface;
using Alvorio.Minonor.Api.MinonorSaas.Base;
using Alvorio.Minonor.Api.MinonorSaas.SaaSEnum;
using Alvorio.Minonor.Api.MinonorSaas.config;
using Newtonsoft.Json.Linq;
using Alvorio.Minonor.Api.MinonorSaas.model;
using Alvorio.Minonor.Api.MinonorSaas.util;

namespace Alvorio.Minonor.Api.MinonorSaas.impl
{
    /// <summary>
    /// 优企E选数据交易服务 
    /// </summary>
    public class JYYQService : DCBaseApi, IJYYQService
    {
        //获取网关平台用户的平台授权码
        private string platformcode;

        /// <summary>
        /// Both map keys must exist, or construction fails before any request is sent.
        /// </summary>
        public JYYQService()
        {
            this.saasServiceName = ServiceName.ServiceNameMap["网关服务名"].ToString();
            this.saasSubServiceName = SubServiceName.SubServiceNameMap["优企E选"].ToString();
        }

        /// <summary>
        /// 添加标段
        /// @Title: AddBiaoDuanInfo
        /// @Description: 交易系统标段信息添加
        /// </summary>        
        /// <param name="request">请求参数格式:BiaoDuanInfoRequest</param>
        /// <returns>返回IDP Saas动态数据交易服务对象：MinonorSaaSObject</returns>
        public MinonorSaaSObject AddBiaoDuanInfo(BiaoDuanInfoRequest request)
        {
            // Sends all nine section fields without local validation, so missing values are posted
            // as they are.
            MinonorSaaSObject idpOjbect = new MinonorSaaSObject();
            if (request == null)
                return setErrorRequest(idpOjbect);
            Dictionary<string, Object> dic = new Dictionary<string, Object>();
            dic.Add("biaoduanguid", request.getBiaoduanguid());
            dic.Add("biaoduanno", request.getBiaoduanno());
            dic.Add("biaoduanname", request.getBiaoduanname());
            dic.Add("fabaono", request.getFabaono());
            dic.Add("fabaoname", request.getFabaoname());
            dic.Add("jianshedanwei", request.getJianshedanwei());
            dic.Add("dailiname", request.getDailiname());
            dic.Add("projectjiaoyitype", request.getProjectjiaoyitype());
            dic.Add("fabaoguid", request.getFabaoguid());
            //3、发送http请求
            String callback = post(DCConfig.getPBbdinfos, dic);
            MinonorSaaSHeader idpheader = new MinonorSaaSHeader();
            // No payload is extracted for this call; the caller learns the outcome from the header
            // the parser writes into idpOjbect.
            JObject header = getFrameHeader(idpOjbect,idpheader, callback);
            return idpOjbect;
        }

        /// <summary>
        /// 添加开标结果
        /// @Title: AddKpbResult
        /// @Description: 添加开标结果
        /// </summary>        
        /// <param name="request">请求参数格式:KpbResultRequest</param>
        /// <returns>返回IDP Saas动态数据交易服务对象：MinonorSaaSObject</returns>
        public MinonorSaaSObject AddKpbResult(KpbResultRequest request)
        {
            // Posts eight bid-opening fields, keyed to the section by biaoduanguid, with no
            // checkParam step.
            MinonorSaaSObject idpOjbect = new MinonorSaaSObject();
            if (request == null)
                return setErrorRequest(idpOjbect);
            Dictionary<string, Object> dic = new Dictionary<string, Object>();
            dic.Add("biaoduanguid", request.getBiaoduanguid());
            dic.Add("pbstartdate", request.getPbstartdate());
            dic.Add("pbenddate", request.getPbenddate());
            dic.Add("pbaddress", request.getPbaddress());
            dic.Add("pingbiaotype", request.getPingbiaotype());
            dic.Add("zbkzj", request.getZbkzj());
            dic.Add("pbcontent", request.getPbcontent());
            dic.Add("danweiname", request.getDanweiname());
            //3、发送http请求
            String callback = post(DCConfig.getPBKaiBiaoResult, dic);
            MinonorSaaSHeader idpheader = new MinonorSaaSHeader();
            // As with AddBiaoDuanInfo, only the header outcome is returned.
            JObject header = getFrameHeader(idpOjbect,idpheader, callback);
            return idpOjbect;
        }

        /// <summary>
        /// 添加定标日期
        /// @Title: AddDingBiaoDate
        /// @Description: 添加定标日期
        /// </summary>        
        /// <param name="request">请求参数格式:DingBiaoDateRequest</param>
        /// <returns>返回IDP Saas动态数据交易服务对象：MinonorSaaSObject</returns>
        public MinonorSaaSObject AddDingBiaoDate(DingBiaoDateRequest request)
        {
            MinonorSaaSObject idpOjbect = new MinonorSaaSObject();
            if (request == null)
                return setErrorRequest(idpOjbect);
            Dictionary<string, Object> dic = new Dictionary<string, Object>();
            // This uses the same biaoduanguid key as the other Add methods.
            dic.Add("biaoduanguid", request.getBiaoduanguid());
            dic.Add("dbdate", request.getDbdate());
            //3、发送http请求
            String callback = post(DCConfig.getDBDate, dic);
            MinonorSaaSHeader idpheader = new MinonorSaaSHeader();
            JObject header = getFrameHeader(idpOjbect,idpheader, callback);
            return idpOjbect;
        }

        /// <summary>
        /// 获取指标
        /// @Title: GetIndex
        /// @Description: 获取指标
        /// </summary>       
        /// <param name="request">请求参数格式:IndexRequest</param>
        /// <returns>返回IDP Saas动态数据交易服务对象：MinonorSaaSObject</returns>
        public MinonorSaaSObject GetIndex(IndexRequest request)
        {
            // Fetches indicators filtered by isproject and maps each element of the data array to
            // an IndexObject.
            MinonorSaaSObject idpOjbect = new MinonorSaaSObject();
            if (request == null)
                return setErrorRequest(idpOjbect);
            Dictionary<string, Object> dic = new Dictionary<string, Object>();
            dic.Add("isproject", request.getIsproject());
            //3、发送http请求
            String callback = post(DCConfig.getIndex, dic);
            MinonorSaaSHeader idpheader = new MinonorSaaSHeader();
            JObject header = getFrameHeader(idpOjbect,idpheader, callback);
            if (header != null && toStringValueReturnEnum("成功").Equals(idpheader.getCode()))
            {
                JObject returnsOjson = JObject.Parse(header["custom"].ToString());
                // An absent or empty data value attaches an empty list and returns, so in that
                // case callers see a list rather than nothing.
                string data = JsonUtil.getString(returnsOjson,"data");
                List<IndexObject> list = new List<IndexObject>();
                if (string.IsNullOrEmpty(data)) {
                    idpOjbect.setIndexInfos(list);
                    return idpOjbect;
                }
                // data is reparsed from returnsOjson rather than from the string above, and it
                // must be a JSON array or JArray.Parse throws.
                JArray asJArray = JArray.Parse(returnsOjson["data"].ToString());
                IndexObject indexObject = null;
                for (int i = 0; i < asJArray.Count; i++)
                {
                    JObject zbJO = JObject.Parse(asJArray[i].ToString());
                    indexObject = new IndexObject();
                    indexObject.setRowguid(getJSONString("rowguid", zbJO));
                    indexObject.setGroupguid(getJSONString("groupguid", zbJO));
                    indexObject.setDatano(getJSONString("datano", zbJO));
                    indexObject.setIsable(getJSONString("isable", zbJO));
                    indexObject.setItem_text(getJSONString("item_text", zbJO));
                    indexObject.setFormulalevelnewfullname(getJSONString("formulalevelnewfullname", zbJO));
                    indexObject.setIsproject(getJSONString("isproject", zbJO));
                    indexObject.setLevelitem_code(getJSONString("levelitem_code", zbJO));
                    indexObject.setParentcode(getJSONString("parentcode", zbJO));
                    // year must be integer text; an empty or non-numeric year throws
                    // FormatException and abandons the whole list.
                    indexObject.setYear(int.Parse(getJSONString("year", zbJO)));
                    indexObject.setItem_code(getJSONString("item_code", zbJO));
                    indexObject.setItemlevel(getJSONString("itemlevel", zbJO));
                    list.Add(indexObject);
                }
                // The list is attached only after every element has been converted.
                idpOjbect.setIndexInfos(list);
            }

            return idpOjbect;
        }

        /// <summary>
        /// 获取标段评分项
        /// @Title: GetYqScore
        /// @Description: 获取标段评分项
        /// </summary>       
        /// <param name="request">请求参数格式:YqScoreRequest</param>
        /// <returns>返回IDP Saas动态数据交易服务对象：MinonorSaaSObject</returns>
        public MinonorSaaSObject GetYqScore(YqScoreRequest request)
        {
            // Fetches scoring items for a section number and a set of indicators, and keeps each
            // item as raw JSON.
            MinonorSaaSObject idpOjbect = new MinonorSaaSObject();
            if (request == null)
                return setErrorRequest(idpOjbect);
            Dictionary<string, Object> dic = new Dictionary<string, Object>();
            dic.Add("indicators", request.getIndicators());
            dic.Add("biaoduanno", request.getBiaoduanno());
            //3、发送http请求
            String callback = post(DCConfig.getYQScore, dic);
            MinonorSaaSHeader idpheader = new MinonorSaaSHeader();
            JObject header = getFrameHeader(idpOjbect,idpheader, callback);
            if (header != null && toStringValueReturnEnum("成功").Equals(idpheader.getCode()))
            {
                JObject returnsOjson = JObject.Parse(header["custom"].ToString());
                string data = JsonUtil.getString(returnsOjson, "data");
                List<JObject> list = new List<JObject>();
                if (string.IsNullOrEmpty(data)) {
                    // Empty or missing data attaches an empty list, matching GetIndex.
                    idpOjbect.setScorelist(list);
                    return idpOjbect;
                }
                JArray asJArray = JArray.Parse(returnsOjson["data"].ToString());
                for (int i = 0; i < asJArray.Count; i++)
                {
                    // Items are not mapped to a domain type, so callers read their fields by name.
                    JObject zbJO = JObject.Parse(asJArray[i].ToString());
                    list.Add(zbJO);
                }
                idpOjbect.setScorelist(list);
            }

            return idpOjbect;
        }

        /// <summary>
        /// 添加标段指标
        /// @Title: AddBiaoDuanIndex
        /// @Description: 交易系统标段指标添加
        /// </summary>        
        /// <param name="request">请求参数格式:BiaoDuanIndexRequest</param>
        /// <returns>返回IDP Saas动态数据交易服务对象：MinonorSaaSObject</returns>
        public MinonorSaaSObject AddBiaoDuanIndex(BiaoDuanIndexRequest request)
        {
            // Sends the section info and its indicators as two entries, leaving the serialisation
            // of these nested values to post.
            MinonorSaaSObject idpOjbect = new MinonorSaaSObject();
            if (request == null)
                return setErrorRequest(idpOjbect);
            Dictionary<string, Object> dic = new Dictionary<string, Object>();
            dic.Add("biaoduaninfo", request.getBiaoduaninfo());
            dic.Add("indicators", request.getIndicators());
            //3、发送http请求
            String callback = post(DCConfig.getBiaoDuanIndex, dic);
            MinonorSaaSHeader idpheader = new MinonorSaaSHeader();
            // Only the header outcome is returned.
            JObject header = getFrameHeader(idpOjbect, idpheader, callback);
            return idpOjbect;
        }
    }
}
