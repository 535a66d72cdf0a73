/*
 * Wraps calls to a remote gateway sub-service for trading data. Each public method turns a request
 * object into a string-keyed parameter dictionary, runs checkParam over the entries that must be
 * present, posts to an endpoint named on DCConfig, and hands the raw reply to a base-class header
 * reader. Only when that reader returns a parsed JObject and the header code equals the success
 * value is the "custom" body mapped into domain objects on the returned MinonorSaaSObject. The
 * constructor calls init, which loads appSecret and iv once; every EnterpriseFactory parser
 * receives them. The announcement methods at the end delegate to getGonggaoList or
 * getGonggaoDetail with a type code.
 */
using Alvorio.Minonor.Api.MinonorSaas.Base;
using Alvorio.Minonor.Api.MinonorSaas.config;
using Alvorio.Minonor.Api.MinonorSaas.domain;
using Alvorio.Minonor.Api.MinonorSaas.model;
using Alvorio.Minonor.Api.MinonorSaas.SaaSEnum;
using Alvorio.Minonor.Api.MinonorSaas.util;
using Alvorio.Minonor.Api.iface;
using Alvorio.Minonor.Api.ztb.api.client.config;
using Alvorio.Minonor.Api.ztb.api.client.exception;
using Alvorio.Minonor.Api.ztb.api.client.util;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Alvorio.Minonor.Api.MinonorSaas.impl
{
    /// <summary>
    /// Client for the trading-data gateway. Every public call returns an MinonorSaaSObject instead of
    /// throwing for bad input: a null request or a missing required parameter comes back as a
    /// header-only result, and the body is parsed only when the response header carries the success
    /// code.
    /// </summary>
    public class JYZXService : DCBaseApi, IJYZXService
    {
        /// <summary>
        /// Filled by init from the client configuration. Every get method that uses an
        /// EnterpriseFactory parser passes it, together with iv, to that parser; outside init
        /// nothing else in this class reads it.
        /// </summary>
        private string appSecret;
        /// <summary>
        /// Set alongside appSecret in init. The constructor calls init, which throws if either
        /// value is still blank, so any instance that was built holds non-blank values for both.
        /// </summary>
        private string iv;

        /// <summary>
        /// Looks up the service and sub-service names by their Chinese keys in the SaaSEnum maps,
        /// then runs init. A failed lookup or a failed init propagates out of the constructor, so
        /// no instance is created.
        /// </summary>
        public JYZXService()
        {
            // saasServiceName and saasSubServiceName are not declared in this class, so they
            // belong to DCBaseApi. Both are assigned before init runs.
            saasServiceName = SaaSEnum.ServiceName.ServiceNameMap["网关服务名"].ToString();
            saasSubServiceName = SaaSEnum.SubServiceName.SubServiceNameMap["交易智信"].ToString();
            init();
        }
        /// <summary>
        /// Loads the two values only when at least one is blank, so calling it again after a
        /// successful load does nothing. Both come from the client object returned by
        /// getMinonorClient. If either is still blank, it throws ApiClientException, so a
        /// configuration gap surfaces when the service is built rather than at the first request.
        /// </summary>
        public void init()
        {
            if (StringUtil.isBlank(iv) || StringUtil.isBlank(appSecret))
            {
                // Both values are read from this one client object and overwrite whichever of the
                // two was already set.
                ApiClientProperties.Client minonorClient = getMinonorClient();
                iv = minonorClient.getEpaasClientIv();
                appSecret = minonorClient.getEpaasClientSecret();
                // Checked again after the load; a blank value here means the configuration itself
                // lacks that entry.
                if (StringUtil.isBlank(iv) || StringUtil.isBlank(appSecret))
                {
                    // The message points to the epaas-client-secret and epaas-client-iv entries of
                    // api-client.xml.
                    throw new ApiClientException("没有获取到配置信息，请检查api-client.xml的配置epaas-client-secret或epaas-client-iv是否正确");
                }
            }
        }

        /// <summary>
        /// 获取单位信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject GetChainDanWei(ChainRequest request)
        {
            // Created before any check, so every exit path, including the error returns, hands
            // back a MinonorSaaSObject rather than null.
            MinonorSaaSObject result = new MinonorSaaSObject();
            // A null request never reaches the network: setErrorRequest prepares the error result
            // and its return value is passed straight back.
            if (request == null)
            {
                return setErrorRequest(result);
            }

            //请求参数拼接
            Dictionary<string, object> param = new Dictionary<string, object>();
            // conditionMap and gridMap are both added before checkParam, so this query treats both
            // as required; their values are sent exactly as the request returns them.
            param.Add("conditionMap", request.getConditionMap());
            param.Add("gridMap", request.getGridMap());

            // A non-empty string from checkParam marks a failed check. That text goes to the
            // two-argument getHeader with the "param" tag to build the error header, and the
            // method returns without posting.
            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }

            //接口请求
            string respStr = post(DCConfig.getChainDanWei, param);

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // getFrameHeader receives the result and the fresh header together with the raw reply.
            // Its JObject return is null-checked on the next line before the body is touched.
            JObject jsonObject = getFrameHeader(result, header, respStr);

            // Both conditions are needed. A null JObject means there is nothing to read; a code
            // other than the success value means the body is skipped, and the result goes back
            // without a unit list. On the success path custom and custom.data must both exist: a
            // missing key makes the indexer yield null, and the ToString call then throws
            // NullReferenceException.
            if (jsonObject != null && DCBaseApi.toStringValueReturnEnum("成功").Equals(header.getCode()))
            {
                //对报文体进行转换
                JObject content = JObject.Parse(jsonObject["custom"].ToString());
                //解析响应报文是否携带数据
                JArray jSONArray = JArray.Parse(content["data"].ToString());
                // Declared outside the loop but given a fresh object on each pass, so every list
                // entry is a separate instance.
                DanWeiBasicObject danweibasic = null;
                List<DanWeiBasicObject> lst = new List<DanWeiBasicObject>();
                // Walks the data array in order. An empty array leaves lst empty, and that empty
                // list, not null, is what gets stored on the result.
                for (int i = 0; i < jSONArray.Count; i++)
                {
                    // Each element is turned back into text and parsed as an object. An element
                    // that is not a JSON object makes JObject.Parse throw, and the whole call
                    // fails.
                    JObject item = JObject.Parse(jSONArray[i].ToString());
                    danweibasic = new DanWeiBasicObject();
                    // Keys are looked up exactly as spelled in these calls. Most text fields go
                    // through getJSONString. certificate_date uses getString and reg_capital uses
                    // getObject, so those two setters receive whatever those helpers return.
                    danweibasic.setArea(getJSONString("area", item));
                    danweibasic.setCertificate_date(getString("certificate_date", item));
                    danweibasic.setCompanytypecode(getJSONString("companytypecode", item));
                    danweibasic.setCompanytypename(getJSONString("companytypename", item));
                    danweibasic.setCountry_region(getJSONString("country_region", item));
                    danweibasic.setCountry_region_name(getJSONString("country_region_name", item));
                    danweibasic.setEstablish_date(getJSONString("establish_date", item));
                    danweibasic.setIndustryname(getJSONString("industryname", item));
                    danweibasic.setIndustrytype(getJSONString("industrytype", item));
                    danweibasic.setLegal_address(getJSONString("legal_address", item));
                    danweibasic.setLegal_code(getJSONString("legal_code", item));
                    danweibasic.setLegal_idcard(getJSONString("legal_idcard", item));
                    danweibasic.setLegal_mobile(getJSONString("legal_mobile", item));
                    danweibasic.setLegal_name(getJSONString("legal_name", item));
                    danweibasic.setLegal_represent(getJSONString("legal_represent", item));
                    danweibasic.setLicense_end_date(getJSONString("license_end_date", item));
                    danweibasic.setReg_capital(getObject("reg_capital", item));
                    danweibasic.setRegion_code(getJSONString("region_code", item));
                    danweibasic.setRegistrar(getJSONString("registrar", item));
                    danweibasic.setRowguid(getJSONString("rowguid", item));
                    danweibasic.setXukefanwei(getJSONString("xukefanwei", item));
                    danweibasic.setZhucedate(getJSONString("zhucedate", item));
                    danweibasic.setInserttime(getJSONString("inserttime", item));
                    danweibasic.setDatakey(getJSONString("datakey", item));
                    lst.Add(danweibasic);
                }
                // The list is attached only on the success path, after every element has been
                // mapped.
                result.setDanweibasiclst(lst);
            }
            return result;
        }

        /// <summary>
        /// 获取建设工程单位中标
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainJSGCZhongBiao(ChainRequest request)
        {
            // Follows the same validate, post and map sequence as GetChainDanWei, but posts to the
            // getChainJSGCZhongBiao endpoint and builds JSGCDanWeiZhongBiaoObject entries.
            MinonorSaaSObject result = new MinonorSaaSObject();
            // A null request returns the setErrorRequest result at once, without a post.
            if (request == null)
            {
                return setErrorRequest(result);
            }

            //请求参数拼接
            Dictionary<string, object> param = new Dictionary<string, object>();
            // Both maps sit in the dictionary when checkParam runs, so either one missing stops
            // the call.
            param.Add("conditionMap", request.getConditionMap());
            param.Add("gridMap", request.getGridMap());

            // A failed check turns into a param error header, and no request is sent.
            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }

            //接口请求
            string respStr = post(DCConfig.getChainJSGCZhongBiao, param);

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // The header is read before the body. The null check on the next line protects against
            // a reply that could not be turned into a JObject.
            JObject jsonObject = getFrameHeader(result, header, respStr);

            // Entries come from custom.data. A non-success code leaves the bid list unset on the
            // result.
            if (jsonObject != null && DCBaseApi.toStringValueReturnEnum("成功").Equals(header.getCode()))
            {
                //对报文体进行转换
                JObject content = JObject.Parse(jsonObject["custom"].ToString());
                //解析响应报文是否携带数据
                JArray jSONArray = JArray.Parse(content["data"].ToString());
                // A new object is assigned on each pass, so each list entry is independent.
                JSGCDanWeiZhongBiaoObject jsgcObject = null;
                List<JSGCDanWeiZhongBiaoObject> lst = new List<JSGCDanWeiZhongBiaoObject>();
                // One object per array element, in array order; an empty array stores an empty
                // list.
                for (int i = 0; i < jSONArray.Count; i++)
                {
                    // The re-parse requires each element to be a JSON object; anything else throws
                    // and aborts the call.
                    JObject item = JObject.Parse(jSONArray[i].ToString());
                    jsgcObject = new JSGCDanWeiZhongBiaoObject();
                    jsgcObject.setAddress(getJSONString("adress", item));
                    jsgcObject.setApprovalnumber(getJSONString("approvalnumber", item));
                    // bid_amount and, below, limite_time are read with getObject, so their setters
                    // receive non-string values.
                    jsgcObject.setBid_amount(getObject("bid_amount", item));
                    jsgcObject.setBid_section_code(getJSONString("bid_section_code", item));
                    jsgcObject.setBid_section_name(getJSONString("bid_section_name", item));
                    jsgcObject.setContributionscale(getJSONString("contributionscale", item));
                    jsgcObject.setFund_source(getJSONString("fund_source", item));
                    jsgcObject.setLimite_time(getObject("limite_time", item));
                    jsgcObject.setNoticeenddate(getJSONString("noticeenddate", item));
                    jsgcObject.setProjectjiaoyitype(getJSONString("projectjiaoyitype", item));
                    jsgcObject.setProjectcode(getJSONString("projectcode", item));
                    jsgcObject.setProjectname(getJSONString("projectname", item));
                    jsgcObject.setRegion_code(getJSONString("region_code", item));
                    jsgcObject.setRegion_name(getJSONString("region_name", item));
                    jsgcObject.setRowguid(getJSONString("rowguid", item));
                    jsgcObject.setTender_code(getJSONString("tender_code", item));
                    jsgcObject.setTenderer_name(getJSONString("tenderer_name", item));
                    jsgcObject.setUrl(getJSONString("url", item));
                    jsgcObject.setWin_bidder_code(getJSONString("win_bidder_code", item));
                    jsgcObject.setWin_bidder_name(getJSONString("win_bidder_name", item));
                    jsgcObject.setInserttime(getJSONString("inserttime", item));
                    jsgcObject.setSectionclassifycode(getJSONString("sectionclassifycode", item));
                    // From notice_send_time onward the fields are read with getString instead of
                    // getJSONString, so these setters receive what that helper yields.
                    jsgcObject.setNotice_send_time(getString("notice_send_time", item));
                    jsgcObject.setDatakey(getString("datakey", item));
                    jsgcObject.setWinningbidinfo(getString("winningbidinfo", item));
                    jsgcObject.setProjectjytype(getString("projectjytype", item));
                    jsgcObject.setTender_agency_name(getString("tender_agency_name", item));
                    jsgcObject.setTender_agency_code(getString("tender_agency_code", item));
                    lst.Add(jsgcObject);
                }
                // Stored only when the header reported success and every element parsed.
                result.setJsgcdwzblst(lst);
            }
            return result;
        }

        /// <summary>
        /// 建设工程合同备案接口
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainJSGCContract(ChainRequest request)
        {
            // Same flow as the other chain queries: both maps are required, the endpoint is
            // getChainJSGCContract, and each element of custom.data becomes a JSGCContractObject.
            MinonorSaaSObject result = new MinonorSaaSObject();
            if (request == null)
            {
                // A null request short-circuits to the setErrorRequest result.
                return setErrorRequest(result);
            }

            //请求参数拼接
            Dictionary<string, object> param = new Dictionary<string, object>();
            // Added before the check, so both maps are required here as well.
            param.Add("conditionMap", request.getConditionMap());
            param.Add("gridMap", request.getGridMap());

            // A non-empty return stops the call with a param error header built from that text.
            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }

            //接口请求
            string respStr = post(DCConfig.getChainJSGCContract, param);

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // The parsed reply, or null, from the header reader decides whether the body is read.
            JObject jsonObject = getFrameHeader(result, header, respStr);

            // The contract list is built only when the reply parsed and the code matches the
            // success value.
            if (jsonObject != null && DCBaseApi.toStringValueReturnEnum("成功").Equals(header.getCode()))
            {
                //对报文体进行转换
                JObject content = JObject.Parse(jsonObject["custom"].ToString());
                //解析响应报文是否携带数据
                JArray jSONArray = JArray.Parse(content["data"].ToString());
                // A fresh object is created for each element inside the loop.
                JSGCContractObject jsgcObject = null;
                List<JSGCContractObject> lst = new List<JSGCContractObject>();
                // An empty data array yields an empty contract list, not a missing one.
                for (int i = 0; i < jSONArray.Count; i++)
                {
                    JObject item = JObject.Parse(jSONArray[i].ToString());
                    jsgcObject = new JSGCContractObject();
                    // bid_amount and contract_price go through getObject; every other field here
                    // is read with getJSONString.
                    jsgcObject.setBid_amount(getObject("bid_amount", item));
                    jsgcObject.setBid_section_code(getJSONString("bid_section_code", item));
                    jsgcObject.setBid_section_name(getJSONString("bid_section_name", item));
                    jsgcObject.setBidder_code(getJSONString("bidder_code", item));
                    jsgcObject.setBidder_name(getJSONString("bidder_name", item));
                    jsgcObject.setContract_price(getObject("contract_price", item));
                    jsgcObject.setContract_sign_time(getJSONString("contract_sign_time", item));
                    jsgcObject.setProjectcode(getJSONString("projectcode", item));
                    jsgcObject.setProjectname(getJSONString("projectname", item));
                    jsgcObject.setRowguid(getJSONString("rowguid", item));
                    jsgcObject.setInserttime(getJSONString("inserttime", item));
                    jsgcObject.setRegioncode(getJSONString("regioncode", item));
                    jsgcObject.setDatakey(getJSONString("datakey", item));
                    lst.Add(jsgcObject);
                }
                // Set only on the success path.
                result.setJsgccontractlst(lst);
            }
            return result;
        }

        /// <summary>
        /// 获取政府采购单位中标公示
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainZFCGZhongBiao(ChainRequest request)
        {
            // Same flow against getChainZFCGZhongBiao. Each element of custom.data becomes a
            // ZFCGDanWeiZhongBiaoObject.
            MinonorSaaSObject result = new MinonorSaaSObject();
            if (request == null)
            {
                // A null request ends here with the setErrorRequest result.
                return setErrorRequest(result);
            }

            //请求参数拼接
            Dictionary<string, object> param = new Dictionary<string, object>();
            // conditionMap and gridMap are both checked, so both are required for this query.
            param.Add("conditionMap", request.getConditionMap());
            param.Add("gridMap", request.getGridMap());

            // The method stops before posting when checkParam reports a problem.
            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }

            //接口请求
            string respStr = post(DCConfig.getChainZFCGZhongBiao, param);

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // The header reader gets the result, the header and the raw reply; its return gates
            // body parsing.
            JObject jsonObject = getFrameHeader(result, header, respStr);

            // Only a parsed reply with the success code leads to the element mapping below.
            if (jsonObject != null && DCBaseApi.toStringValueReturnEnum("成功").Equals(header.getCode()))
            {
                //对报文体进行转换
                JObject content = JObject.Parse(jsonObject["custom"].ToString());
                //解析响应报文是否携带数据
                JArray jSONArray = JArray.Parse(content["data"].ToString());
                ZFCGDanWeiZhongBiaoObject zfcgObject = null;
                List<ZFCGDanWeiZhongBiaoObject> lst = new List<ZFCGDanWeiZhongBiaoObject>();
                // One entry per array element, in order; an empty array stores an empty list.
                for (int i = 0; i < jSONArray.Count; i++)
                {
                    JObject item = JObject.Parse(jSONArray[i].ToString());
                    zfcgObject = new ZFCGDanWeiZhongBiaoObject();
                    zfcgObject.setAddress(getJSONString("address", item));
                    zfcgObject.setApprovalnumber(getJSONString("approvalnumber", item));
                    zfcgObject.setContributionscale(getJSONString("contributionscale", item));
                    zfcgObject.setFund_source(getJSONString("fund_source", item));
                    // limite_time and win_bid_price go through getObject; the remaining fields use
                    // getJSONString.
                    zfcgObject.setLimite_time(getObject("limite_time", item));
                    zfcgObject.setProjectjiaoyitype(getJSONString("projectjiaoyitype", item));
                    zfcgObject.setPublicityendtime(getJSONString("publicityendtime", item));
                    zfcgObject.setPurchase_project_code(getJSONString("purchase_project_code", item));
                    zfcgObject.setPurchase_project_name(getJSONString("purchase_project_name", item));
                    zfcgObject.setPurchase_section_name(getJSONString("purchase_section_name", item));
                    zfcgObject.setPurchase_section_code(getJSONString("purchase_section_code", item));
                    zfcgObject.setPurchaser_code(getJSONString("purchaser_code", item));
                    zfcgObject.setPurchaser_name(getJSONString("purchaser_name", item));
                    zfcgObject.setRegion_code(getJSONString("region_code", item));
                    zfcgObject.setRegion_name(getJSONString("region_name", item));
                    zfcgObject.setRowguid(getJSONString("rowguid", item));
                    zfcgObject.setUrl(getJSONString("url", item));
                    zfcgObject.setWin_bid_price(getObject("win_bid_price", item));
                    zfcgObject.setWinningbidder_code(getJSONString("winningbidder_code", item));
                    zfcgObject.setWinningbidder_name(getJSONString("winningbidder_name", item));
                    zfcgObject.setInserttime(getJSONString("inserttime", item));
                    zfcgObject.setDatakey(getJSONString("datakey", item));
                    zfcgObject.setWin_bid_bulletin_start_time(getJSONString("win_bid_bulletin_start_time", item));
                    zfcgObject.setWinningbidinfo(getJSONString("winningbidinfo", item));
                    zfcgObject.setPurchaser_agency_name(getJSONString("purchaser_agency_name", item));
                    zfcgObject.setPurchaser_agency_code(getJSONString("purchaser_agency_code", item));
                    lst.Add(zfcgObject);
                }
                // The list is attached only after the loop completes without an exception.
                result.setZfcgdwzblst(lst);
            }
            return result;
        }

        /// <summary>
        /// Sends attachment metadata with a file. Five dictionary entries are required by
        /// checkParam; postEncrypted then sends them to AddSpaceAttach together with
        /// request.getFilepath(). The file path is not in the checked dictionary, so checkParam
        /// does not check it. Only the reply header is evaluated, and no body is mapped onto the
        /// result.
        /// </summary>
        public MinonorSaaSObject addAttachInfo(AddSpaceAttachRequest request)
        {
            MinonorSaaSObject result = new MinonorSaaSObject();
            if (request == null)
            {
                // A null request returns the setErrorRequest result without touching the file path
                // or the network.
                return setErrorRequest(result);
            }

            //请求参数拼接
            Dictionary<string, object> param = new Dictionary<string, object>();
            // All five entries are added before checkParam, so each one is required.
            param.Add("creditcode", request.getCreditcode()); //统一社会信用代码
            param.Add("danweitype", request.getDanweitype()); //单位类型
            param.Add("attachcode", request.getAttachcode()); //附件编码
            param.Add("attachname", request.getAttachname());//附件名称
            param.Add("datatype", request.getDatatype());//附件类型

            // A failed check returns a param error header; no upload is attempted.
            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }

            //接口请求
            string respStr = postEncrypted(DCConfig.AddSpaceAttach, param, request.getFilepath());

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // The JObject return is discarded: this call matters only for what it does with result
            // and header.
            getFrameHeader(result, header, respStr);

            return result;
        }

        /// <summary>
        /// Deletes attachments by posting creditcode, danweitype, datatype and the attachment list
        /// to DelSpaceAttach with the plain post, not postEncrypted. All four are required, and
        /// only the reply header is read back.
        /// </summary>
        public MinonorSaaSObject delAttachInfo(DelSpaceAttachRequest request)
        {
            MinonorSaaSObject result = new MinonorSaaSObject();
            if (request == null)
            {
                // A null request short-circuits to the setErrorRequest result.
                return setErrorRequest(result);
            }

            //请求参数拼接
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("creditcode", request.getCreditcode()); //统一社会信用代码
            param.Add("danweitype", request.getDanweitype()); //单位类型
            param.Add("datatype", request.getDatatype());//资料类型
            // attachlist is added as the request returns it and is checked like the other three
            // entries.
            param.Add("attachlist", request.getAttachlist());//附件列表

            // Any failed entry stops the call before the post.
            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }

            //接口请求
            string respStr = post(DCConfig.DelSpaceAttach, param);

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // Only the header outcome matters here; the parsed reply is not used.
            getFrameHeader(result, header, respStr);

            return result;
        }

        /// <summary>
        /// Looks up source information for a target table. targettable is required and targetfield
        /// is optional. On success each element of custom.list becomes a TracingSourceObject with
        /// its sourcelist deserialized in one step.
        /// </summary>
        public MinonorSaaSObject getTracingSource(TracingSourceRequest request)
        {
            MinonorSaaSObject result = new MinonorSaaSObject();
            if (request == null)
            {
                // A null request returns the setErrorRequest result.
                return setErrorRequest(result);
            }

            //请求参数拼接
            Dictionary<string, object> param = new Dictionary<string, object>();
            // When checkParam runs, only targettable is in the dictionary, so it is the only
            // required value.
            param.Add("targettable", request.getTargettable());//目标表英文名称

            // A missing targettable ends the call with a param error header.
            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }

            // Added after the check, so targetfield is optional; the key is still sent when the
            // request returns null for it.
            param.Add("targetfield", request.getTargetfield());//目标字段英文名称（非必填）

            //接口请求
            string respStr = post(DCConfig.GetTracingSource, param);

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // The header reader's return gates body parsing, as in the chain queries.
            JObject jsonObject = getFrameHeader(result, header, respStr);

            // Body parsing starts only for a parsed reply with the success code.
            if (jsonObject != null && DCBaseApi.toStringValueReturnEnum("成功").Equals(header.getCode()))
            {
                //对报文体进行转换
                JObject content = JObject.Parse(jsonObject["custom"].ToString());
                //解析响应报文是否携带数据
                JArray jSONArray = JArray.Parse(content["list"].ToString());
                TracingSourceObject tracingSourceObject = null;
                List<TracingSourceObject> lst = new List<TracingSourceObject>();
                // One TracingSourceObject per list element; an empty list stores an empty
                // collection.
                for (int i = 0; i < jSONArray.Count; i++)
                {
                    JObject item = JObject.Parse(jSONArray[i].ToString());
                    tracingSourceObject = new TracingSourceObject();
                    tracingSourceObject.setTargetfield(getJSONString("targetfield", item));
                    // sourcelist is handed whole to JsonUtil.jsonToList with an explicit date
                    // pattern and becomes TracingSourceInfo items. If an element has no sourcelist
                    // key, the indexer returns null and ToString throws.
                    List<TracingSourceInfo> sourceInfos = JsonUtil.jsonToList<domain.TracingSourceInfo>(item["sourcelist"].ToString(), "yyyy-MM-dd hh:mm:ss");
                    tracingSourceObject.setSourceInfos(sourceInfos);
                    lst.Add(tracingSourceObject);
                }
                // Attached only after every element has been converted.
                result.setTracingSourcelst(lst);
            }
            return result;
        }

        /// <summary>
        /// Queries the GetSpaceBaseInfo endpoint for the datatype stored under "企业基本信息". Only
        /// creditcode and datatype are required. On success the whole parsed reply goes, with
        /// appSecret and iv, to the parser that EnterpriseFactory returns for "DC100Action".
        /// </summary>
        public MinonorSaaSObject getDanWeiBasicInfo(EnterpriseRequest request)
        {
            MinonorSaaSObject result = new MinonorSaaSObject();
            if (request == null)
            {
                // A null request returns the setErrorRequest result.
                return setErrorRequest(result);
            }

            //请求参数拼接
            Dictionary<string, object> param = new Dictionary<string, object>();
            // creditcode comes from getCreditCode; the set methods read a differently cased
            // getCreditcode from their own request type.
            param.Add("creditcode", request.getCreditCode());
            // datatype comes from the DataNoEnum map, not from the request, so callers cannot
            // change it. A missing map key fails before checkParam runs.
            param.Add("datatype", SaaSEnum.DataNoEnum.DataNoEnummap["企业基本信息"].ToString());

            // At this point the dictionary holds only creditcode and datatype, so a missing credit
            // code is what normally trips this check.
            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }

            // Added after checkParam, so danweitype and both maps are optional for this query and
            // are sent as returned.
            param.Add("danweitype", request.getDanweiType());
            param.Add("conditionMap", request.getConditionMap());
            param.Add("gridMap", request.getGridMap());

            //接口请求
            string respStr = post(DCConfig.GetSpaceBaseInfo, param);

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // This method reads the header with getFrameHeader; the other GetSpaceBaseInfo queries
            // below use the three-argument getHeader. The success test after it is the same.
            JObject jsonObject = getFrameHeader(result, header, respStr);
            if (jsonObject != null && DCBaseApi.toStringValueReturnEnum("成功").Equals(header.getCode()))
            {

                // The factory key selects the parser that turns the reply into an
                // EnterpriseObject; each get method below passes its own key.
                IDCEnterprise instance = EnterpriseFactory.getInstance("DC100Action");
                //对报文体进行转换
                EnterpriseObject minonorObject = instance.getEnterpriseObject(jsonObject, appSecret, iv);
                // Set only on the success path; otherwise no EnterpriseObject is attached.
                result.setEnterpriseObject(minonorObject);
            }
            return result;
        }

        /// <summary>
        /// Writes a record of the "企业基本信息" datatype to setSpaceBaseInfo. creditcode, datatype,
        /// rowguid and data are all checked, and only the reply header is read back.
        /// </summary>
        public MinonorSaaSObject setDanWeiBasicInfo(SetEnterpriseRequest request)
        {
            MinonorSaaSObject result = new MinonorSaaSObject();
            if (request == null)
            {
                // A null request returns the setErrorRequest result.
                return setErrorRequest(result);
            }

            //请求参数拼接
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("creditcode", request.getCreditcode());
            param.Add("datatype", SaaSEnum.DataNoEnum.DataNoEnummap["企业基本信息"].ToString());
            // rowguid and data go through the same check as creditcode before anything is posted.
            param.Add("rowguid", request.getRowguid());
            param.Add("data", request.getData());

            // A failed check returns a param error header, and nothing is written.
            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }


            //接口请求
            string respStr = post(DCConfig.setSpaceBaseInfo, param);

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // The parsed reply is not used; no body is mapped for a write.
            getFrameHeader(result, header, respStr);

            return result;
        }

        /// <summary>
        /// Same write path as setDanWeiBasicInfo; only the datatype key, "招标人扩展信息", differs. Every
        /// set method in this class posts to setSpaceBaseInfo, and the datatype is the only value
        /// that differs among them.
        /// </summary>
        public MinonorSaaSObject setZbrExtendInfo(SetEnterpriseRequest request)
        {
            MinonorSaaSObject result = new MinonorSaaSObject();
            if (request == null)
            {
                // A null request ends the call here.
                return setErrorRequest(result);
            }

            //请求参数拼接
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("creditcode", request.getCreditcode());
            // This key matches the one getZbrExtendInfo reads with, so the read and write methods
            // refer to the same datatype.
            param.Add("datatype", SaaSEnum.DataNoEnum.DataNoEnummap["招标人扩展信息"].ToString());
            param.Add("rowguid", request.getRowguid());
            param.Add("data", request.getData());

            // All four entries must pass the check before the post.
            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }


            //接口请求
            string respStr = post(DCConfig.setSpaceBaseInfo, param);

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // Only the header outcome is produced.
            getFrameHeader(result, header, respStr);

            return result;
        }

        /// <summary>
        /// Reads the "企业资质" datatype and parses it with the "DC103Action" parser. Unlike
        /// getDanWeiBasicInfo, danweitype is added before checkParam, so it is required here.
        /// </summary>
        public MinonorSaaSObject getZiZhiInfo(EnterpriseRequest request)
        {
            MinonorSaaSObject result = new MinonorSaaSObject();
            if (request == null)
            {
                // A null request returns the setErrorRequest result.
                return setErrorRequest(result);
            }

            //请求参数拼接
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("creditcode", request.getCreditCode());
            param.Add("datatype", SaaSEnum.DataNoEnum.DataNoEnummap["企业资质"].ToString());
            // Because this line comes before checkParam, a missing danweitype ends the call with a
            // param error.
            param.Add("danweitype", request.getDanweiType());

            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }

            // The two maps stay optional for every GetSpaceBaseInfo query.
            param.Add("conditionMap", request.getConditionMap());
            param.Add("gridMap", request.getGridMap());

            //接口请求
            string respStr = post(DCConfig.GetSpaceBaseInfo, param);

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // The three-argument getHeader takes the same arguments as getFrameHeader and returns
            // the parsed reply. It is a different overload from the two-argument getHeader that
            // builds parameter error headers.
            JObject jsonObject = getHeader(result, header, respStr);
            if (jsonObject != null && DCBaseApi.toStringValueReturnEnum("成功").Equals(header.getCode()))
            {

                // "DC103Action" is the parser key paired with this datatype.
                IDCEnterprise instance = EnterpriseFactory.getInstance("DC103Action");
                //对报文体进行转换
                EnterpriseObject minonorObject = instance.getEnterpriseObject(jsonObject, appSecret, iv);
                // Set only when the reply parsed and reported success.
                result.setEnterpriseObject(minonorObject);
            }
            return result;
        }

        /// <summary>
        /// Writes a record of the "企业资质" datatype, the same key getZiZhiInfo reads with. All four
        /// entries are required.
        /// </summary>
        public MinonorSaaSObject setZiZhiInfo(SetEnterpriseRequest request)
        {
            MinonorSaaSObject result = new MinonorSaaSObject();
            if (request == null)
            {
                // A null request short-circuits.
                return setErrorRequest(result);
            }

            //请求参数拼接
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("creditcode", request.getCreditcode());
            param.Add("datatype", SaaSEnum.DataNoEnum.DataNoEnummap["企业资质"].ToString());
            param.Add("rowguid", request.getRowguid());
            param.Add("data", request.getData());

            // Stops before posting when any of the four entries fails the check.
            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }


            //接口请求
            string respStr = post(DCConfig.setSpaceBaseInfo, param);

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // Only the header outcome is recorded; the reply body is ignored.
            getFrameHeader(result, header, respStr);

            return result;
        }

        /// <summary>
        /// Reads the "从业人员" datatype and parses it with the "DC111Action" parser. creditcode,
        /// datatype and danweitype are required; the maps are optional.
        /// </summary>
        public MinonorSaaSObject getZhiYeZiGeInfo(EnterpriseRequest request)
        {
            MinonorSaaSObject result = new MinonorSaaSObject();
            if (request == null)
            {
                // A null request returns the setErrorRequest result.
                return setErrorRequest(result);
            }

            //请求参数拼接
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("creditcode", request.getCreditCode());
            param.Add("datatype", SaaSEnum.DataNoEnum.DataNoEnummap["从业人员"].ToString());
            // Before the check, so danweitype is required.
            param.Add("danweitype", request.getDanweiType());

            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }

            // After the check, so both maps are optional and are sent as returned.
            param.Add("conditionMap", request.getConditionMap());
            param.Add("gridMap", request.getGridMap());

            //接口请求
            string respStr = post(DCConfig.GetSpaceBaseInfo, param);

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // The returned JObject is null when the header step could not produce one, and the
            // body is then skipped.
            JObject jsonObject = getHeader(result, header, respStr);
            if (jsonObject != null && DCBaseApi.toStringValueReturnEnum("成功").Equals(header.getCode()))
            {

                // Parser key paired with the "从业人员" datatype.
                IDCEnterprise instance = EnterpriseFactory.getInstance("DC111Action");
                //对报文体进行转换
                EnterpriseObject minonorObject = instance.getEnterpriseObject(jsonObject, appSecret, iv);
                result.setEnterpriseObject(minonorObject);
            }
            return result;
        }

        /// <summary>
        /// Writes a record of the "从业人员" datatype through setSpaceBaseInfo; creditcode, rowguid and
        /// data are all required.
        /// </summary>
        public MinonorSaaSObject setZhiYeZiGeInfo(SetEnterpriseRequest request)
        {
            MinonorSaaSObject result = new MinonorSaaSObject();
            if (request == null)
            {
                // A null request short-circuits.
                return setErrorRequest(result);
            }

            //请求参数拼接
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("creditcode", request.getCreditcode());
            param.Add("datatype", SaaSEnum.DataNoEnum.DataNoEnummap["从业人员"].ToString());
            param.Add("rowguid", request.getRowguid());
            param.Add("data", request.getData());

            // Any failed entry returns a param error header without a post.
            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }


            //接口请求
            string respStr = post(DCConfig.setSpaceBaseInfo, param);

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // Only the header outcome is recorded.
            getFrameHeader(result, header, respStr);
            return result;
        }

        /// <summary>
        /// Reads the "企业财务" datatype and parses it with the "DC120Action" parser. The required and
        /// optional parameters match the other GetSpaceBaseInfo queries.
        /// </summary>
        public MinonorSaaSObject getCaiWuReportInfo(EnterpriseRequest request)
        {
            MinonorSaaSObject result = new MinonorSaaSObject();
            if (request == null)
            {
                // A null request returns the setErrorRequest result.
                return setErrorRequest(result);
            }

            //请求参数拼接
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("creditcode", request.getCreditCode());
            param.Add("datatype", SaaSEnum.DataNoEnum.DataNoEnummap["企业财务"].ToString());
            // danweitype is checked, so it must be supplied.
            param.Add("danweitype", request.getDanweiType());

            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }

            // The two maps are added only after validation.
            param.Add("conditionMap", request.getConditionMap());
            param.Add("gridMap", request.getGridMap());

            //接口请求
            string respStr = post(DCConfig.GetSpaceBaseInfo, param);

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // The parsed reply gates the parser call below.
            JObject jsonObject = getHeader(result, header, respStr);
            if (jsonObject != null && DCBaseApi.toStringValueReturnEnum("成功").Equals(header.getCode()))
            {

                // Parser key paired with the "企业财务" datatype.
                IDCEnterprise instance = EnterpriseFactory.getInstance("DC120Action");
                //对报文体进行转换
                EnterpriseObject minonorObject = instance.getEnterpriseObject(jsonObject, appSecret, iv);
                result.setEnterpriseObject(minonorObject);
            }
            return result;
        }

        /// <summary>
        /// Writes a record of the "企业财务" datatype; all four entries are required.
        /// </summary>
        public MinonorSaaSObject setCaiWuReportInfo(SetEnterpriseRequest request)
        {
            MinonorSaaSObject result = new MinonorSaaSObject();
            if (request == null)
            {
                // A null request short-circuits.
                return setErrorRequest(result);
            }

            //请求参数拼接
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("creditcode", request.getCreditcode());
            param.Add("datatype", SaaSEnum.DataNoEnum.DataNoEnummap["企业财务"].ToString());
            param.Add("rowguid", request.getRowguid());
            param.Add("data", request.getData());

            // The write is skipped when the check fails.
            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }


            //接口请求
            string respStr = post(DCConfig.setSpaceBaseInfo, param);

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // No body is mapped for this write.
            getFrameHeader(result, header, respStr);
            return result;
        }

        /// <summary>
        /// Reads the "信息披露" datatype and parses it with the "DC121Action" parser.
        /// </summary>
        public MinonorSaaSObject getBianGengSQInfo(EnterpriseRequest request)
        {
            MinonorSaaSObject result = new MinonorSaaSObject();
            if (request == null)
            {
                // A null request returns the setErrorRequest result.
                return setErrorRequest(result);
            }

            //请求参数拼接
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("creditcode", request.getCreditCode());
            param.Add("datatype", SaaSEnum.DataNoEnum.DataNoEnummap["信息披露"].ToString());
            // Required because it is added before checkParam.
            param.Add("danweitype", request.getDanweiType());

            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }

            // The maps are optional filters.
            param.Add("conditionMap", request.getConditionMap());
            param.Add("gridMap", request.getGridMap());

            //接口请求
            string respStr = post(DCConfig.GetSpaceBaseInfo, param);

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // The parser call below runs only for a parsed reply with the success code.
            JObject jsonObject = getHeader(result, header, respStr);
            if (jsonObject != null && DCBaseApi.toStringValueReturnEnum("成功").Equals(header.getCode()))
            {

                // Parser key paired with the "信息披露" datatype.
                IDCEnterprise instance = EnterpriseFactory.getInstance("DC121Action");
                //对报文体进行转换
                EnterpriseObject minonorObject = instance.getEnterpriseObject(jsonObject, appSecret, iv);
                result.setEnterpriseObject(minonorObject);
            }
            return result;
        }

        /// <summary>
        /// Writes a record of the "信息披露" datatype through setSpaceBaseInfo.
        /// </summary>
        public MinonorSaaSObject setBianGengSQInfo(SetEnterpriseRequest request)
        {
            MinonorSaaSObject result = new MinonorSaaSObject();
            if (request == null)
            {
                // A null request short-circuits.
                return setErrorRequest(result);
            }

            //请求参数拼接
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("creditcode", request.getCreditcode());
            param.Add("datatype", SaaSEnum.DataNoEnum.DataNoEnummap["信息披露"].ToString());
            param.Add("rowguid", request.getRowguid());
            param.Add("data", request.getData());

            // All four entries must pass the check before the post.
            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }


            //接口请求
            string respStr = post(DCConfig.setSpaceBaseInfo, param);

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // Only the header outcome is recorded.
            getFrameHeader(result, header, respStr);
            return result;
        }

        /// <summary>
        /// Reads the "信用评价" datatype and parses it with the "DC122Action" parser.
        /// </summary>
        public MinonorSaaSObject getEvaluateInfo(EnterpriseRequest request)
        {
            MinonorSaaSObject result = new MinonorSaaSObject();
            if (request == null)
            {
                // A null request returns the setErrorRequest result.
                return setErrorRequest(result);
            }

            //请求参数拼接
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("creditcode", request.getCreditCode());
            param.Add("datatype", SaaSEnum.DataNoEnum.DataNoEnummap["信用评价"].ToString());
            // danweitype is checked along with creditcode and datatype.
            param.Add("danweitype", request.getDanweiType());

            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }

            // Optional maps, added after validation.
            param.Add("conditionMap", request.getConditionMap());
            param.Add("gridMap", request.getGridMap());

            //接口请求
            string respStr = post(DCConfig.GetSpaceBaseInfo, param);

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // The returned JObject gates body parsing.
            JObject jsonObject = getHeader(result, header, respStr);
            if (jsonObject != null && DCBaseApi.toStringValueReturnEnum("成功").Equals(header.getCode()))
            {

                // Parser key paired with the "信用评价" datatype.
                IDCEnterprise instance = EnterpriseFactory.getInstance("DC122Action");
                //对报文体进行转换
                EnterpriseObject minonorObject = instance.getEnterpriseObject(jsonObject, appSecret, iv);
                result.setEnterpriseObject(minonorObject);
            }
            return result;
        }

        /// <summary>
        /// Writes a record of the "信用评价" datatype; all four entries are required.
        /// </summary>
        public MinonorSaaSObject setEvaluateInfo(SetEnterpriseRequest request)
        {
            MinonorSaaSObject result = new MinonorSaaSObject();
            if (request == null)
            {
                // A null request short-circuits.
                return setErrorRequest(result);
            }

            //请求参数拼接
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("creditcode", request.getCreditcode());
            param.Add("datatype", SaaSEnum.DataNoEnum.DataNoEnummap["信用评价"].ToString());
            param.Add("rowguid", request.getRowguid());
            param.Add("data", request.getData());

            // A failed check returns before the post.
            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }


            //接口请求
            string respStr = post(DCConfig.setSpaceBaseInfo, param);

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // Only the header outcome is recorded.
            getFrameHeader(result, header, respStr);
            return result;
        }

        /// <summary>
        /// Reads the "人员奖惩记录" datatype and parses it with the "DC123Action" parser.
        /// </summary>
        public MinonorSaaSObject getPeopleBlackInfo(EnterpriseRequest request)
        {
            MinonorSaaSObject result = new MinonorSaaSObject();
            if (request == null)
            {
                // A null request returns the setErrorRequest result.
                return setErrorRequest(result);
            }

            //请求参数拼接
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("creditcode", request.getCreditCode());
            param.Add("datatype", SaaSEnum.DataNoEnum.DataNoEnummap["人员奖惩记录"].ToString());
            // Required, because it is added before checkParam.
            param.Add("danweitype", request.getDanweiType());

            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }

            // Optional maps, sent after validation.
            param.Add("conditionMap", request.getConditionMap());
            param.Add("gridMap", request.getGridMap());

            //接口请求
            string respStr = post(DCConfig.GetSpaceBaseInfo, param);

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // The parsed reply gates the parser call.
            JObject jsonObject = getHeader(result, header, respStr);
            if (jsonObject != null && DCBaseApi.toStringValueReturnEnum("成功").Equals(header.getCode()))
            {

                // Parser key paired with the "人员奖惩记录" datatype.
                IDCEnterprise instance = EnterpriseFactory.getInstance("DC123Action");
                //对报文体进行转换
                EnterpriseObject minonorObject = instance.getEnterpriseObject(jsonObject, appSecret, iv);
                result.setEnterpriseObject(minonorObject);
            }
            return result;
        }

        /// <summary>
        /// Writes a record of the "人员奖惩记录" datatype through setSpaceBaseInfo.
        /// </summary>
        public MinonorSaaSObject setPeopleBlackInfo(SetEnterpriseRequest request)
        {
            MinonorSaaSObject result = new MinonorSaaSObject();
            if (request == null)
            {
                // A null request short-circuits.
                return setErrorRequest(result);
            }

            //请求参数拼接
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("creditcode", request.getCreditcode());
            param.Add("datatype", SaaSEnum.DataNoEnum.DataNoEnummap["人员奖惩记录"].ToString());
            param.Add("rowguid", request.getRowguid());
            param.Add("data", request.getData());

            // All four entries must pass before anything is sent.
            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }


            //接口请求
            string respStr = post(DCConfig.setSpaceBaseInfo, param);

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // Only the header outcome is recorded.
            getFrameHeader(result, header, respStr);
            return result;
        }

        /// <summary>
        /// Reads the "投标人证书信息" datatype and parses it with the "DC150Action" parser.
        /// </summary>
        public MinonorSaaSObject getZhengShuInfo(EnterpriseRequest request)
        {
            MinonorSaaSObject result = new MinonorSaaSObject();
            if (request == null)
            {
                // A null request returns the setErrorRequest result.
                return setErrorRequest(result);
            }

            //请求参数拼接
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("creditcode", request.getCreditCode());
            param.Add("datatype", SaaSEnum.DataNoEnum.DataNoEnummap["投标人证书信息"].ToString());
            // danweitype is part of the checked set.
            param.Add("danweitype", request.getDanweiType());

            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }

            // Optional maps, added after validation.
            param.Add("conditionMap", request.getConditionMap());
            param.Add("gridMap", request.getGridMap());

            //接口请求
            string respStr = post(DCConfig.GetSpaceBaseInfo, param);

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // The returned JObject gates body parsing.
            JObject jsonObject = getHeader(result, header, respStr);
            if (jsonObject != null && DCBaseApi.toStringValueReturnEnum("成功").Equals(header.getCode()))
            {

                // Parser key paired with the "投标人证书信息" datatype.
                IDCEnterprise instance = EnterpriseFactory.getInstance("DC150Action");
                //对报文体进行转换
                EnterpriseObject minonorObject = instance.getEnterpriseObject(jsonObject, appSecret, iv);
                result.setEnterpriseObject(minonorObject);
            }
            return result;
        }

        /// <summary>
        /// Writes a record of the "投标人证书信息" datatype; all four entries are required.
        /// </summary>
        public MinonorSaaSObject setZhengShuInfo(SetEnterpriseRequest request)
        {
            MinonorSaaSObject result = new MinonorSaaSObject();
            if (request == null)
            {
                // A null request short-circuits.
                return setErrorRequest(result);
            }

            //请求参数拼接
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("creditcode", request.getCreditcode());
            param.Add("datatype", SaaSEnum.DataNoEnum.DataNoEnummap["投标人证书信息"].ToString());
            param.Add("rowguid", request.getRowguid());
            param.Add("data", request.getData());

            // A failed check returns a param error header without posting.
            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }


            //接口请求
            string respStr = post(DCConfig.setSpaceBaseInfo, param);

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // Only the header outcome is recorded.
            getFrameHeader(result, header, respStr);
            return result;
        }

        /// <summary>
        /// Reads the "黑名单信息" datatype and parses it with the "DC302Action" parser.
        /// </summary>
        public MinonorSaaSObject getBlackList(EnterpriseRequest request)
        {
            MinonorSaaSObject result = new MinonorSaaSObject();
            if (request == null)
            {
                // A null request returns the setErrorRequest result.
                return setErrorRequest(result);
            }

            //请求参数拼接
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("creditcode", request.getCreditCode());
            param.Add("datatype", SaaSEnum.DataNoEnum.DataNoEnummap["黑名单信息"].ToString());
            // Checked, so it must be supplied.
            param.Add("danweitype", request.getDanweiType());

            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }

            // Optional maps, added after validation.
            param.Add("conditionMap", request.getConditionMap());
            param.Add("gridMap", request.getGridMap());

            //接口请求
            string respStr = post(DCConfig.GetSpaceBaseInfo, param);

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // The parsed reply gates the parser call.
            JObject jsonObject = getHeader(result, header, respStr);
            if (jsonObject != null && DCBaseApi.toStringValueReturnEnum("成功").Equals(header.getCode()))
            {

                // Parser key paired with the "黑名单信息" datatype.
                IDCEnterprise instance = EnterpriseFactory.getInstance("DC302Action");
                //对报文体进行转换
                EnterpriseObject minonorObject = instance.getEnterpriseObject(jsonObject, appSecret, iv);
                result.setEnterpriseObject(minonorObject);
            }
            return result;
        }

        /// <summary>
        /// Writes a record of the "黑名单信息" datatype through setSpaceBaseInfo.
        /// </summary>
        public MinonorSaaSObject setBlackList(SetEnterpriseRequest request)
        {
            MinonorSaaSObject result = new MinonorSaaSObject();
            if (request == null)
            {
                // A null request short-circuits.
                return setErrorRequest(result);
            }

            //请求参数拼接
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("creditcode", request.getCreditcode());
            param.Add("datatype", SaaSEnum.DataNoEnum.DataNoEnummap["黑名单信息"].ToString());
            param.Add("rowguid", request.getRowguid());
            param.Add("data", request.getData());

            // All four entries must pass the check.
            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }


            //接口请求
            string respStr = post(DCConfig.setSpaceBaseInfo, param);

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // Only the header outcome is recorded.
            getFrameHeader(result, header, respStr);
            return result;
        }

        /// <summary>
        /// Reads the datatype stored under "企业奖励" and parses it with the "DC304Action" parser; the
        /// key comes from the map as written here.
        /// </summary>
        public MinonorSaaSObject getUnitBlackInfo(EnterpriseRequest request)
        {
            MinonorSaaSObject result = new MinonorSaaSObject();
            if (request == null)
            {
                // A null request returns the setErrorRequest result.
                return setErrorRequest(result);
            }

            //请求参数拼接
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("creditcode", request.getCreditCode());
            param.Add("datatype", SaaSEnum.DataNoEnum.DataNoEnummap["企业奖励"].ToString());
            // danweitype is part of the checked set.
            param.Add("danweitype", request.getDanweiType());

            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }

            // Optional maps, sent after validation.
            param.Add("conditionMap", request.getConditionMap());
            param.Add("gridMap", request.getGridMap());

            //接口请求
            string respStr = post(DCConfig.GetSpaceBaseInfo, param);

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // The returned JObject gates body parsing.
            JObject jsonObject = getHeader(result, header, respStr);
            if (jsonObject != null && DCBaseApi.toStringValueReturnEnum("成功").Equals(header.getCode()))
            {

                // Parser key used together with the "企业奖励" datatype.
                IDCEnterprise instance = EnterpriseFactory.getInstance("DC304Action");
                //对报文体进行转换
                EnterpriseObject minonorObject = instance.getEnterpriseObject(jsonObject, appSecret, iv);
                result.setEnterpriseObject(minonorObject);
            }
            return result;
        }

        /// <summary>
        /// Writes a record under the "企业奖励" datatype, the same key getUnitBlackInfo reads with.
        /// </summary>
        public MinonorSaaSObject setUnitBlackInfo(SetEnterpriseRequest request)
        {
            MinonorSaaSObject result = new MinonorSaaSObject();
            if (request == null)
            {
                // A null request short-circuits.
                return setErrorRequest(result);
            }

            //请求参数拼接
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("creditcode", request.getCreditcode());
            param.Add("datatype", SaaSEnum.DataNoEnum.DataNoEnummap["企业奖励"].ToString());
            param.Add("rowguid", request.getRowguid());
            param.Add("data", request.getData());

            // A failed check returns before posting.
            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }


            //接口请求
            string respStr = post(DCConfig.setSpaceBaseInfo, param);

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // Only the header outcome is recorded.
            getFrameHeader(result, header, respStr);
            return result;
        }

        /// <summary>
        /// Reads the "单位业绩" datatype and parses it with the "DC399Action" parser.
        /// </summary>
        public MinonorSaaSObject getYeJiInfo(EnterpriseRequest request)
        {
            MinonorSaaSObject result = new MinonorSaaSObject();
            if (request == null)
            {
                // A null request returns the setErrorRequest result.
                return setErrorRequest(result);
            }

            //请求参数拼接
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("creditcode", request.getCreditCode());
            param.Add("datatype", SaaSEnum.DataNoEnum.DataNoEnummap["单位业绩"].ToString());
            // Required, because it is added before checkParam.
            param.Add("danweitype", request.getDanweiType());

            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }

            // Optional maps, added after validation.
            param.Add("conditionMap", request.getConditionMap());
            param.Add("gridMap", request.getGridMap());

            //接口请求
            string respStr = post(DCConfig.GetSpaceBaseInfo, param);

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // The parsed reply gates the parser call.
            JObject jsonObject = getHeader(result, header, respStr);
            if (jsonObject != null && DCBaseApi.toStringValueReturnEnum("成功").Equals(header.getCode()))
            {

                // Parser key paired with the "单位业绩" datatype.
                IDCEnterprise instance = EnterpriseFactory.getInstance("DC399Action");
                //对报文体进行转换
                EnterpriseObject minonorObject = instance.getEnterpriseObject(jsonObject, appSecret, iv);
                result.setEnterpriseObject(minonorObject);
            }
            return result;
        }

        /// <summary>
        /// Writes a record of the "单位业绩" datatype through setSpaceBaseInfo.
        /// </summary>
        public MinonorSaaSObject setYeJiInfo(SetEnterpriseRequest request)
        {
            MinonorSaaSObject result = new MinonorSaaSObject();
            if (request == null)
            {
                // A null request short-circuits.
                return setErrorRequest(result);
            }

            //请求参数拼接
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("creditcode", request.getCreditcode());
            param.Add("datatype", SaaSEnum.DataNoEnum.DataNoEnummap["单位业绩"].ToString());
            param.Add("rowguid", request.getRowguid());
            param.Add("data", request.getData());

            // All four entries must pass the check.
            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }


            //接口请求
            string respStr = post(DCConfig.setSpaceBaseInfo, param);

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // Only the header outcome is recorded.
            getFrameHeader(result, header, respStr);
            return result;
        }

        /// <summary>
        /// Reads the "招标人扩展信息" datatype that setZbrExtendInfo writes, and parses it with the
        /// "DC100E11Action" parser.
        /// </summary>
        public MinonorSaaSObject getZbrExtendInfo(EnterpriseRequest request)
        {
            MinonorSaaSObject result = new MinonorSaaSObject();
            if (request == null)
            {
                // A null request returns the setErrorRequest result.
                return setErrorRequest(result);
            }

            //请求参数拼接
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("creditcode", request.getCreditCode());
            param.Add("datatype", SaaSEnum.DataNoEnum.DataNoEnummap["招标人扩展信息"].ToString());
            // danweitype is checked, so it must be supplied.
            param.Add("danweitype", request.getDanweiType());

            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }

            // Optional maps, sent after validation.
            param.Add("conditionMap", request.getConditionMap());
            param.Add("gridMap", request.getGridMap());

            //接口请求
            string respStr = post(DCConfig.GetSpaceBaseInfo, param);

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // The returned JObject gates body parsing.
            JObject jsonObject = getHeader(result, header, respStr);
            if (jsonObject != null && DCBaseApi.toStringValueReturnEnum("成功").Equals(header.getCode()))
            {

                // Parser key paired with the "招标人扩展信息" datatype.
                IDCEnterprise instance = EnterpriseFactory.getInstance("DC100E11Action");
                //对报文体进行转换
                EnterpriseObject minonorObject = instance.getEnterpriseObject(jsonObject, appSecret, iv);
                result.setEnterpriseObject(minonorObject);
            }
            return result;
        }

        /// <summary>
        /// Reads the "投标人扩展信息" datatype and parses it with the "DC100E13Action" parser.
        /// </summary>
        public MinonorSaaSObject getTbrExtendInfo(EnterpriseRequest request)
        {
            MinonorSaaSObject result = new MinonorSaaSObject();
            if (request == null)
            {
                // A null request returns the setErrorRequest result.
                return setErrorRequest(result);
            }

            //请求参数拼接
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("creditcode", request.getCreditCode());
            param.Add("datatype", SaaSEnum.DataNoEnum.DataNoEnummap["投标人扩展信息"].ToString());
            // Part of the checked set.
            param.Add("danweitype", request.getDanweiType());

            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }

            // Optional maps, added after validation.
            param.Add("conditionMap", request.getConditionMap());
            param.Add("gridMap", request.getGridMap());

            //接口请求
            string respStr = post(DCConfig.GetSpaceBaseInfo, param);

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // The parsed reply gates the parser call.
            JObject jsonObject = getHeader(result, header, respStr);
            if (jsonObject != null && DCBaseApi.toStringValueReturnEnum("成功").Equals(header.getCode()))
            {

                // Parser key paired with the "投标人扩展信息" datatype.
                IDCEnterprise instance = EnterpriseFactory.getInstance("DC100E13Action");
                //对报文体进行转换
                EnterpriseObject minonorObject = instance.getEnterpriseObject(jsonObject, appSecret, iv);
                result.setEnterpriseObject(minonorObject);
            }
            return result;
        }

        /// <summary>
        /// Writes a record of the "投标人扩展信息" datatype, the same key getTbrExtendInfo reads with.
        /// </summary>
        public MinonorSaaSObject setTbrExtendInfo(SetEnterpriseRequest request)
        {
            MinonorSaaSObject result = new MinonorSaaSObject();
            if (request == null)
            {
                // A null request short-circuits.
                return setErrorRequest(result);
            }

            //请求参数拼接
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("creditcode", request.getCreditcode());
            param.Add("datatype", SaaSEnum.DataNoEnum.DataNoEnummap["投标人扩展信息"].ToString());
            param.Add("rowguid", request.getRowguid());
            param.Add("data", request.getData());

            // A failed check returns before posting.
            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }


            //接口请求
            string respStr = post(DCConfig.setSpaceBaseInfo, param);

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // Only the header outcome is recorded.
            getFrameHeader(result, header, respStr);
            return result;
        }

        /// <summary>
        /// Reads the "代理扩展信息" datatype and parses it with the "DC100E18Action" parser.
        /// </summary>
        public MinonorSaaSObject getZbdlExtendInfo(EnterpriseRequest request)
        {
            MinonorSaaSObject result = new MinonorSaaSObject();
            if (request == null)
            {
                // A null request returns the setErrorRequest result.
                return setErrorRequest(result);
            }

            //请求参数拼接
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("creditcode", request.getCreditCode());
            param.Add("datatype", SaaSEnum.DataNoEnum.DataNoEnummap["代理扩展信息"].ToString());
            // danweitype is checked along with the other two.
            param.Add("danweitype", request.getDanweiType());

            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }

            // Optional maps, sent after validation.
            param.Add("conditionMap", request.getConditionMap());
            param.Add("gridMap", request.getGridMap());

            //接口请求
            string respStr = post(DCConfig.GetSpaceBaseInfo, param);

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // The returned JObject gates body parsing.
            JObject jsonObject = getHeader(result, header, respStr);
            if (jsonObject != null && DCBaseApi.toStringValueReturnEnum("成功").Equals(header.getCode()))
            {

                // Parser key paired with the "代理扩展信息" datatype.
                IDCEnterprise instance = EnterpriseFactory.getInstance("DC100E18Action");
                //对报文体进行转换
                EnterpriseObject minonorObject = instance.getEnterpriseObject(jsonObject, appSecret, iv);
                result.setEnterpriseObject(minonorObject);
            }
            return result;
        }

        /// <summary>
        /// Writes a record of the "代理扩展信息" datatype through setSpaceBaseInfo.
        /// </summary>
        public MinonorSaaSObject setZbdlExtendInfo(SetEnterpriseRequest request)
        {
            MinonorSaaSObject result = new MinonorSaaSObject();
            if (request == null)
            {
                // A null request short-circuits.
                return setErrorRequest(result);
            }

            //请求参数拼接
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("creditcode", request.getCreditcode());
            param.Add("datatype", SaaSEnum.DataNoEnum.DataNoEnummap["代理扩展信息"].ToString());
            param.Add("rowguid", request.getRowguid());
            param.Add("data", request.getData());

            // All four entries must pass the check.
            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }


            //接口请求
            string respStr = post(DCConfig.setSpaceBaseInfo, param);

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // Only the header outcome is recorded.
            getFrameHeader(result, header, respStr);
            return result;
        }

        /// <summary>
        /// Asks the getAverageJiaoyiTime endpoint for an average over a time span and area.
        /// starttime, endtime and xiaqucode are all required; no format or ordering check on the
        /// two times happens here. On success custom.averagetime is wrapped in an
        /// AverageJiaoyiObject.
        /// </summary>
        public MinonorSaaSObject getAverageJiaoyiTime(AverageJiaoyiRequest request)
        {
            MinonorSaaSObject result = new MinonorSaaSObject();
            if (request == null)
            {
                // A null request returns the setErrorRequest result.
                return setErrorRequest(result);
            }

            //请求参数拼接
            Dictionary<string, object> param = new Dictionary<string, object>();
            // All three values are added before checkParam, so each is required.
            param.Add("starttime", request.getStarttime());
            param.Add("endtime", request.getEndtime());
            param.Add("xiaqucode", request.getXiaqucode());

            // A failed check returns a param error header without posting.
            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }


            //接口请求
            string respStr = post(DCConfig.getAverageJiaoyiTime, param);

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // The three-argument getHeader returns the parsed reply, or null, which gates the body
            // read.
            JObject jsonObject = getHeader(result, header, respStr);

            if (jsonObject != null && DCBaseApi.toStringValueReturnEnum("成功").Equals(header.getCode()))
            {
                // custom must be present; without it the indexer yields null and ToString throws.
                JObject content = JObject.Parse(jsonObject["custom"].ToString());
                //解析响应报文是否携带数据
                string averagetime = content["averagetime"].ToString();
                // averagetime is kept as the text of the JSON value; no numeric parsing is done
                // here.
                AverageJiaoyiObject aae = new AverageJiaoyiObject();
                aae.setAveragetime(averagetime);

                // Attached only on the success path.
                result.setAverageJiaoyiObject(aae);
            }
            return result;
        }

        /// <summary>
        /// 根据公告类型获取公告列表
        /// </summary>
        /// <param name="request">查询条件</param>
        /// <param name="datano">公告類型編碼</param>
        /// <returns></returns>
        public MinonorSaaSObject getGonggaoList(ChainAnnRequest request, string datano)
        {
            // Starts at zero and is replaced from the reply's totalcount only on the success path.
            int totalCount = 0;
            MinonorSaaSObject result = new MinonorSaaSObject();
            if (request == null)
            {
                // A null request returns the setErrorRequest result before any paging value is
                // read.
                return setErrorRequest(result);
            }

            //请求参数拼接
            Dictionary<string, object> param = new Dictionary<string, object>();
            // platformcodesearch, datano, pageindex and pagesize are all in the dictionary when
            // checkParam runs, so all four are required.
            param.Add("platformcodesearch", request.getPlatformcodesearch());
            param.Add("datano", datano);//信息来源表名！！

            // The paging values are checked here, and pagesize is read again below for the page
            // total.
            param.Add("pageindex", request.getPageindex());//页码
            param.Add("pagesize", request.getPagesize());//条数

            // A failed check returns a param error header; none of the optional filters is added.
            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }

            //非必填参数！！
            if (!string.IsNullOrEmpty(request.getGonggaotitle()))
            {
                // The title filter is sent only when non-empty, so a blank title means no title
                // filter at all.
                param.Add("gonggaotitle", request.getGonggaotitle());//标题
            }

            request.getPublicstarttime();
            // The two publication-time bounds are added after the check without any test. They are
            // optional, but both keys are always present and carry whatever the request returns.
            param.Add("publicstarttime", request.getPublicstarttime());//发布时间起
            request.getPublicendtime();
            param.Add("publicendtime", request.getPublicendtime());//发布时间止
            // areacode follows the title rule and is left out when null or empty.
            if (!string.IsNullOrEmpty(request.getAreacode()))
            {
                param.Add("areacode", request.getAreacode());
            }

            //接口请求
            string respStr = post(DCConfig.getAnnouncement, param);

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // The parsed reply, or null, decides whether the body is read.
            JObject jsonObject = getHeader(result, header, respStr);
            // Same success test as in the other methods, here with the fully qualified class name.
            if (jsonObject != null && Alvorio.Minonor.Api.MinonorSaas.Base.DCBaseApi.toStringValueReturnEnum("成功").Equals(header.getCode()))
            {
                // Created on every success path, even for an empty page, so a successful reply
                // always yields a ChainAnnObject carrying count and page total.
                ChainAnnObject chainAnnObject = new ChainAnnObject();
                JObject json = JObject.Parse(jsonObject["custom"].ToString());
                List<GongGaoInfo> ggInfos = new List<GongGaoInfo>();
                // custom.gonggao holds the items of the requested page; custom.totalcount holds
                // the overall count.
                JArray jSONArray = JArray.Parse(json["gonggao"].ToString());
                // Int32.Parse on the JSON text: a value that is not an integer throws
                // FormatException, and one beyond the int range throws OverflowException.
                totalCount = Int32.Parse(json["totalcount"].ToString());
                // When the array is empty, setGonggao is never called, so the gonggao list keeps
                // whatever ChainAnnObject starts with.
                if (jSONArray != null && jSONArray.Count > 0)
                {
                    // Any failure while mapping items, including a malformed publicdate, is
                    // rethrown as a plain Exception whose message contains the original
                    // exception's text, so one bad item fails the whole page.
                    try
                    {
                        for (int i = 0; i < jSONArray.Count; i++)
                        {
                            JObject item = JObject.Parse(jSONArray[i].ToString());
                            GongGaoInfo gn = new GongGaoInfo();
                            gn.setAreacode(getJSONString("areacode", item));
                            gn.setGonggaoguid(getJSONString("gonggaoguid", item));
                            gn.setGonggaotitle(getJSONString("gonggaotitle", item));
                            gn.setOriginaldate(getJSONString("originaldate", item));
                            // publicdate must match the pattern exactly, with a 24-hour clock: two
                            // in the afternoon must appear as 14:00:00. originaldate is passed
                            // through as text.
                            gn.setPublicdate(DateTime.ParseExact(item["publicdate"].ToString(), "yyyy-MM-dd HH:mm:ss", CultureInfo.CurrentCulture));
                            ggInfos.Add(gn);
                        }
                    }
                    catch (Exception e)
                    {
                        // The original exception survives only as text in the message, not as an
                        // inner exception.
                        throw new Exception(" 异常：" + e);
                    }
                    // Set only when at least one item was mapped.
                    chainAnnObject.setGonggao(ggInfos);
                }
                // The overall count, not the size of this page, is stored.
                chainAnnObject.setTotalcount(totalCount);
                // The page total is a ceiling division. With totalCount 45 and pagesize 20, 45 %
                // 20 = 5, so the total is 45 / 20 + 1 = 3; totalCount 40 gives exactly 2, and
                // totalCount 0 gives 0. A pagesize of 0 here makes the modulo throw
                // DivideByZeroException.
                int pagesize = request.getPagesize();
                //总页数
                if (totalCount % pagesize == 0)
                    chainAnnObject.setTotalpage(totalCount / pagesize);
                else
                    chainAnnObject.setTotalpage((totalCount / pagesize) + 1);

                // Attached only on the success path; a failed header leaves no announcement object
                // on the result.
                result.setChainAnnObject(chainAnnObject);
            }
            return result;

        }
        /// <summary>
        /// 获取公告详情
        /// </summary>
        /// <param name="request">公告guid</param>
        /// <param name="datano">公告类型编码</param>
        /// <returns></returns>
        public MinonorSaaSObject getGonggaoDetail(ChainAnnDetailRequest request, string datano)
        {
            // Created first so every exit returns this object.
            MinonorSaaSObject result = new MinonorSaaSObject();
            if (request == null)
            {
                // A null request returns the setErrorRequest result.
                return setErrorRequest(result);
            }

            // datano and gonggaoguid are the only parameters, and checkParam requires both.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("datano", datano);
            param.Add("gonggaoguid", request.getGonggaoguid());

            // A failed check returns a param error header without posting.
            string nullValue = checkParam(param);
            if (!string.IsNullOrEmpty(nullValue))
            {
                result.setHeader(getHeader(nullValue, "param"));
                return result;
            }


            //接口请求
            string respStr = post(DCConfig.getAnnouncementDetail, param);

            //对响应的报文头转成对象
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // The three-argument getHeader return gates body parsing.
            JObject jsonObject = getHeader(result, header, respStr);
            if (jsonObject != null && Alvorio.Minonor.Api.MinonorSaas.Base.DCBaseApi.toStringValueReturnEnum("成功").Equals(header.getCode()))
            {
                // The detail fields sit directly under custom, not inside an array as in the list
                // call.
                JObject json = JObject.Parse(jsonObject["custom"].ToString());
                ChainAnnDetailObject chainAnnDetailObject = new ChainAnnDetailObject();
                // Title, content, original date and area code are copied as text through
                // getJSONString.
                chainAnnDetailObject.setGonggaotitle(getJSONString("gonggaotitle", json));
                chainAnnDetailObject.setGonggaocontent(getJSONString("gonggaocontent", json));
                chainAnnDetailObject.setOriginaldate(getJSONString("originaldate", json));
                chainAnnDetailObject.setAreacode(getJSONString("areacode", json));
                // Only publicdate is parsed strictly. A value outside the "yyyy-MM-dd HH:mm:ss"
                // form, or a missing key whose null indexer result fails on ToString, is rethrown
                // wrapped in a plain Exception.
                try
                {
                    chainAnnDetailObject.setPublicdate(DateTime.ParseExact(json["publicdate"].ToString(), "yyyy-MM-dd HH:mm:ss", CultureInfo.CurrentCulture));
                }
                catch (Exception e)
                {
                    throw new Exception(" 异常：" + e);
                }

                // Attached only when the reply parsed, reported success and its publicdate parsed.
                result.setChainAnnDetailObject(chainAnnDetailObject);
            }
            return result;
        }
        /// <summary>
        /// 招标公告与资格预审公告
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainTenderAnnQuaInqueryAnn(ChainAnnRequest request)
        {
            // Lists announcements of the "招标公告与资格预审公告" type by passing that JYZXEnum code as
            // datano; every list and detail wrapper below follows this pattern.
            return getGonggaoList(request, Alvorio.Minonor.Api.MinonorSaas.SaaSEnum.JYZXEnum.JYZXEnummap["招标公告与资格预审公告"].ToString());
        }
        /// <summary>
        /// 招标公告与资格预审公告详情获取
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainTenderAnnQuaInqueryAnnDetail(ChainAnnDetailRequest request)
        {
            // Uses the same type code as the list call above, so a gonggaoguid taken from that
            // list is looked up under the matching datano.
            return getGonggaoDetail(request, Alvorio.Minonor.Api.MinonorSaas.SaaSEnum.JYZXEnum.JYZXEnummap["招标公告与资格预审公告"].ToString());
        }
        /// <summary>
        /// 中标结果公告获取
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainWinResultAnn(ChainAnnRequest request)
        {
            // List call for the "中标结果公告" type code.
            return getGonggaoList(request, Alvorio.Minonor.Api.MinonorSaas.SaaSEnum.JYZXEnum.JYZXEnummap["中标结果公告"].ToString());
        }
        /// <summary>
        /// 中标结果公告详情获取
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainWinResultAnnDetail(ChainAnnDetailRequest request)
        {
            // Detail call with the same "中标结果公告" code as its list counterpart.
            return getGonggaoDetail(request, Alvorio.Minonor.Api.MinonorSaas.SaaSEnum.JYZXEnum.JYZXEnummap["中标结果公告"].ToString());
        }
        /// <summary>
        /// 采购资格预审公告获取
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainPurchaseQualiInqueryAnn(ChainAnnRequest request)
        {
            // List call for the "采购资格预审公告" type code.
            return getGonggaoList(request, Alvorio.Minonor.Api.MinonorSaas.SaaSEnum.JYZXEnum.JYZXEnummap["采购资格预审公告"].ToString());
        }
        /// <summary>
        /// 采购资格预审公告详情获取
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainPurchaseQualiInqueryAnnDetail(ChainAnnDetailRequest request)
        {
            // Detail call sharing the "采购资格预审公告" code with its list call.
            return getGonggaoDetail(request, Alvorio.Minonor.Api.MinonorSaas.SaaSEnum.JYZXEnum.JYZXEnummap["采购资格预审公告"].ToString());
        }
        /// <summary>
        /// 政府采购中标成交结果公告获取
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainBidDealAnn(ChainAnnRequest request)
        {
            // List call for the "政府采购中标成交结果公告" type code.
            return getGonggaoList(request, Alvorio.Minonor.Api.MinonorSaas.SaaSEnum.JYZXEnum.JYZXEnummap["政府采购中标成交结果公告"].ToString());
        }
        /// <summary>
        /// 政府采购中标成交结果公告详情获取
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainBidDealAnnDetail(ChainAnnDetailRequest request)
        {
            // Detail call using the same "政府采购中标成交结果公告" code.
            return getGonggaoDetail(request, Alvorio.Minonor.Api.MinonorSaas.SaaSEnum.JYZXEnum.JYZXEnummap["政府采购中标成交结果公告"].ToString());
        }
        /// <summary>
        /// 建设工程变更公告
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainJsgcAnnChange(ChainAnnRequest request)
        {
            // List call for the "建设工程变更公告" type code.
            return getGonggaoList(request, Alvorio.Minonor.Api.MinonorSaas.SaaSEnum.JYZXEnum.JYZXEnummap["建设工程变更公告"].ToString());
        }
        /// <summary>
        /// 建设工程变更公告详情获取
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainJsgcAnnChangeDetail(ChainAnnDetailRequest request)
        {
            // Detail call paired with the "建设工程变更公告" list.
            return getGonggaoDetail(request, Alvorio.Minonor.Api.MinonorSaas.SaaSEnum.JYZXEnum.JYZXEnummap["建设工程变更公告"].ToString());
        }
        /// <summary>
        /// 获取政府采购变更事项变更公告
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainZfcgAnnChange(ChainAnnRequest request)
        {
            // List call for the "政府采购变更事项变更公告" type code.
            return getGonggaoList(request, Alvorio.Minonor.Api.MinonorSaas.SaaSEnum.JYZXEnum.JYZXEnummap["政府采购变更事项变更公告"].ToString());
        }
        /// <summary>
        /// 政府采购变更事项变更公告详情获取
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainZfcgAnnChangeDetail(ChainAnnDetailRequest request)
        {
            // Detail call using the same "政府采购变更事项变更公告" code.
            return getGonggaoDetail(request, Alvorio.Minonor.Api.MinonorSaas.SaaSEnum.JYZXEnum.JYZXEnummap["政府采购变更事项变更公告"].ToString());
        }
        /// <summary>
        /// 中标候选人公示
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainTenderCandidateAnn(ChainAnnRequest request)
        {
            // List call for the "中标候选人公示" type code.
            return getGonggaoList(request, Alvorio.Minonor.Api.MinonorSaas.SaaSEnum.JYZXEnum.JYZXEnummap["中标候选人公示"].ToString());
        }
        /// <summary>
        /// 中标候选人公示详情获取
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainTenderCandidateAnnDetail(ChainAnnDetailRequest request)
        {
            // Detail call paired with the "中标候选人公示" list.
            return getGonggaoDetail(request, Alvorio.Minonor.Api.MinonorSaas.SaaSEnum.JYZXEnum.JYZXEnummap["中标候选人公示"].ToString());
        }
        /// <summary>
        /// 产权交易公告
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainCqTradeAnn(ChainAnnRequest request)
        {
            // List call whose map key is "交易公告产权", written in a different order from the method's
            // own summary.
            return getGonggaoList(request, Alvorio.Minonor.Api.MinonorSaas.SaaSEnum.JYZXEnum.JYZXEnummap["交易公告产权"].ToString());
        }
        /// <summary>
        /// 产权交易公告详情获取接口
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainCqTradeAnnDetail(ChainAnnDetailRequest request)
        {
            // Detail call using the same "交易公告产权" key as its list call.
            return getGonggaoDetail(request, Alvorio.Minonor.Api.MinonorSaas.SaaSEnum.JYZXEnum.JYZXEnummap["交易公告产权"].ToString());
        }
        /// <summary>
        /// 产权交易澄清公告
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainCqClarifyAnn(ChainAnnRequest request)
        {
            // List call for the "澄清公告产权交易" key.
            return getGonggaoList(request, Alvorio.Minonor.Api.MinonorSaas.SaaSEnum.JYZXEnum.JYZXEnummap["澄清公告产权交易"].ToString());
        }
        /// <summary>
        /// 产权交易澄清公告详情获取接口
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainCqClarifyAnnDetail(ChainAnnDetailRequest request)
        {
            // Detail call sharing the "澄清公告产权交易" key.
            return getGonggaoDetail(request, Alvorio.Minonor.Api.MinonorSaas.SaaSEnum.JYZXEnum.JYZXEnummap["澄清公告产权交易"].ToString());
        }
        /// <summary>
        /// 产权成交结果公告
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainCqWinAnn(ChainAnnRequest request)
        {
            // List call for the "成交公示产权交易" key.
            return getGonggaoList(request, Alvorio.Minonor.Api.MinonorSaas.SaaSEnum.JYZXEnum.JYZXEnummap["成交公示产权交易"].ToString());
        }
        /// <summary>
        /// 产权交易成交公告详情获取接口
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainCqWinAnnDetail(ChainAnnDetailRequest request)
        {
            // Detail call using the same "成交公示产权交易" key.
            return getGonggaoDetail(request, Alvorio.Minonor.Api.MinonorSaas.SaaSEnum.JYZXEnum.JYZXEnummap["成交公示产权交易"].ToString());
        }
        /// <summary>
        /// 国土交易公告
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainGtAnn(ChainAnnRequest request)
        {
            // List call for the "交易公告国土资源" key.
            return getGonggaoList(request, Alvorio.Minonor.Api.MinonorSaas.SaaSEnum.JYZXEnum.JYZXEnummap["交易公告国土资源"].ToString());
        }
        /// <summary>
        /// 详情获取接口
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainGtAnnDetail(ChainAnnDetailRequest request)
        {
            // Detail call paired with the "交易公告国土资源" list.
            return getGonggaoDetail(request, Alvorio.Minonor.Api.MinonorSaas.SaaSEnum.JYZXEnum.JYZXEnummap["交易公告国土资源"].ToString());
        }
        /// <summary>
        /// 国土变更公告
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainGtBgAnn(ChainAnnRequest request)
        {
            // List call for the "变更公告国土资源" key.
            return getGonggaoList(request, Alvorio.Minonor.Api.MinonorSaas.SaaSEnum.JYZXEnum.JYZXEnummap["变更公告国土资源"].ToString());
        }
        /// <summary>
        /// 详情获取接口
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainGtBgAnnDetail(ChainAnnDetailRequest request)
        {
            // Detail call sharing the "变更公告国土资源" key.
            return getGonggaoDetail(request, Alvorio.Minonor.Api.MinonorSaas.SaaSEnum.JYZXEnum.JYZXEnummap["变更公告国土资源"].ToString());
        }
        /// <summary>
        /// 国土成交公告
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainGtWinAnn(ChainAnnRequest request)
        {
            // List call for the "成交公告国土资源" key.
            return getGonggaoList(request, Alvorio.Minonor.Api.MinonorSaas.SaaSEnum.JYZXEnum.JYZXEnummap["成交公告国土资源"].ToString());
        }
        /// <summary>
        /// 详情获取接口
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainGtWinAnnDetail(ChainAnnDetailRequest request)
        {
            // Detail call using the same "成交公告国土资源" key as its list call.
            return getGonggaoDetail(request, Alvorio.Minonor.Api.MinonorSaas.SaaSEnum.JYZXEnum.JYZXEnummap["成交公告国土资源"].ToString());
        }
    }
}
