/*
 * Runs gateway queries for workdays, exchange rates, phone areas, bank numbers, statistics,
 * enterprise details and the caller's IP address. The constructor fixes the inherited service and
 * sub-service names and caches the platform code. Past the null and validation checks, each query
 * builds a parameter dictionary, posts it to an endpoint path from DCConfig, and hands the reply
 * with a fresh MinonorSaaSHeader to a header parser. Only when that header's code matches the
 * success value is the custom section turned into domain objects on the returned
 * MinonorSaaSObject. Otherwise the payload fields stay unset, so callers must check the header
 * code before reading them.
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
    /// 交易IDP服务 
    /// </summary>
    public class JYIDPService : DCBaseApi, IJYIDPService
    {

        //获取网关平台用户的平台授权码
        private string platformcode;

        /// <summary>
        /// Both map lookups must find their keys, or construction fails before any call can be
        /// made.
        /// </summary>
        public JYIDPService()
        {
            this.saasServiceName = ServiceName.ServiceNameMap["网关服务名"].ToString();
            this.saasSubServiceName = SubServiceName.SubServiceNameMap["统一发布"].ToString();
            // The platform code is read once here and getBankHanghao sends this cached string, so
            // an existing instance does not pick up a later change to the client configuration.
            this.platformcode = getMinonorClient().getPlatformcode();
        }

        /// <summary>
        /// 获取工作日信息
        /// @Title: getWorkingDay
        /// @Description: 通过时间区间查询工作信息,支持的时间区间最大范围为1年
        /// @param: @return
        /// @return: MinonorSaaSObject（状态码、消息、自定义数据）
        /// @throws
        /// </summary>        
        /// <param name="request">请求参数格式:WorkingdayRequest</param>
        /// <returns>返回IDP Saas动态数据交易服务对象：MinonorSaaSObject</returns>
        public MinonorSaaSObject getWorkingDay(WorkingdayRequest request)
        {
            // Queries workday flags over a date range, up to one year per the method's own
            // description; the result list holds one WorkingdayObject per returned element, in the
            // reply's order.
            MinonorSaaSObject idpOjbect = new MinonorSaaSObject();
            if (request == null)
                return setErrorRequest(idpOjbect);
            Dictionary<string, Object> dic = new Dictionary<string, Object>();
            //2、校验必填字段 
            string checkResult = checkParam(dic);
            // A non-empty checkParam message becomes a header tagged "param", and the method
            // returns before any HTTP request is made.
            if (!string.IsNullOrEmpty(checkResult))
            {
                idpOjbect.setHeader(getHeader(checkResult, "param"));
                return idpOjbect;
            }
            //3、发送http请求
            String callback = post(DCConfig.getWorkingDay_URL, dic);
            MinonorSaaSHeader idpheader = new MinonorSaaSHeader();
            // The empty header object is handed to the parser so the success test below can read
            // the code set from callback.
            JObject header = getFrameHeader(idpOjbect,idpheader, callback);
            // A null parse result or any non-success code skips extraction and leaves the workday
            // list unset.
            if (header != null && toStringValueReturnEnum("成功").Equals(idpheader.getCode())) {
                JObject returnsOjson = JObject.Parse(header["custom"].ToString());
                // Without a UserArea property the method returns with only the header filled.
                if (returnsOjson.Property("UserArea") == null || returnsOjson.Property("UserArea").ToString() == "[]")
                {
                    return idpOjbect;
                }
                // Each element is reparsed from its text, so an element that is not a JSON object
                // makes JObject.Parse throw.
                JArray asJArray = JArray.Parse(returnsOjson["UserArea"].ToString());
                WorkingdayObject pbObject = null;
                List<WorkingdayObject> wdobjlist = new List<WorkingdayObject>();
                for (int i = 0; i < asJArray.Count; i++) {
                    JObject wdJO = JObject.Parse(asJArray[i].ToString());
                    pbObject = new WorkingdayObject();
                    pbObject.setwDate(getJSONString("wdate", wdJO));
                    // The flag's text must be an integer: 1 gives 1, while a value such as true
                    // makes int.Parse throw FormatException and abandons the whole call.
                    pbObject.setIsWeekend(int.Parse(getObject("isweekend", wdJO).ToString()));
                    pbObject.setIsWorkingday(int.Parse(getObject("isworkingday", wdJO).ToString()));
                    wdobjlist.Add(pbObject);
                }
                // The list is attached only after every element has parsed, so a failure partway
                // through the loop never leaves a partial list on the result.
                idpOjbect.setWorkingdayInfos(wdobjlist);
            }

            return idpOjbect;
        }

        /// <summary>
        /// 获取工作日信息
        /// @Title: getWorkingDay_Year
        /// @Description: 通过年度获取工作信息
        /// @param: @param year 年度，格式：YYYY
        /// @param: @return
        /// @return: MinonorSaaSObject（状态码、消息、自定义数据）
        /// @throws
        /// </summary>        
        /// <param name="request">请求参数格式:WorkingdayRequest</param>
        /// <returns>返回IDP Saas动态数据交易服务对象：MinonorSaaSObject</returns>
        public MinonorSaaSObject getWorkingDay_Year(WorkingdayRequest request)
        {
            // Follows the same flow as getWorkingDay, narrowed to one year, with the reply parsed
            // by getFrameHeader and read from UserArea in the same way.
            MinonorSaaSObject idpOjbect = new MinonorSaaSObject();
            if (request == null)
                return setErrorRequest(idpOjbect);
            Dictionary<string, Object> dic = new Dictionary<string, Object>();
            // The year goes under key Year and is the entry checkParam inspects before anything is
            // posted.
            dic.Add("Year", request.getYear());
            //2、校验必填字段 
            string checkResult = checkParam(dic);
            if (!string.IsNullOrEmpty(checkResult))
            {
                idpOjbect.setHeader(getHeader(checkResult, "param"));
                return idpOjbect;
            }
            //3、发送http请求
            String callback = post(DCConfig.getWorkingDay_Year_URL, dic);
            MinonorSaaSHeader idpheader = new MinonorSaaSHeader();
            JObject header = getFrameHeader(idpOjbect,idpheader,callback);
            // Only a success code leads into the UserArea parsing; with any other code the result
            // carries the header alone.
            if (header != null && toStringValueReturnEnum("成功").Equals(idpheader.getCode()))
            {
                JObject returnsOjson = JObject.Parse(header["custom"].ToString());
                if (returnsOjson.Property("UserArea") == null || returnsOjson.Property("UserArea").ToString() == "[]")
                {
                    return idpOjbect;
                }
                JArray asJArray = JArray.Parse(returnsOjson["UserArea"].ToString());
                WorkingdayObject pbObject = null;
                List<WorkingdayObject> wdobjlist = new List<WorkingdayObject>();
                for (int i = 0; i < asJArray.Count; i++)
                {
                    JObject wdJO = JObject.Parse(asJArray[i].ToString());
                    pbObject = new WorkingdayObject();
                    pbObject.setwDate(getJSONString("wdate", wdJO));
                    // The same integer rule as getWorkingDay applies: non-integer flag text throws
                    // FormatException.
                    pbObject.setIsWeekend(int.Parse(getObject("isweekend", wdJO).ToString()));
                    pbObject.setIsWorkingday(int.Parse(getObject("isworkingday", wdJO).ToString()));
                    wdobjlist.Add(pbObject);
                }
                idpOjbect.setWorkingdayInfos(wdobjlist);
            }

            return idpOjbect;
        }

        /// <summary>
        /// 获取工作日信息
        /// @Title: getWorkingDay_YearAndMonth
        /// @Description:  通过年月获取工作信息
        /// @param: @param year 年度，格式：YYYY
        /// @param: @return
        /// @return: MinonorSaaSObject（状态码、消息、自定义数据）
        /// @throws
        /// </summary>        
        /// <param name="request">请求参数格式:WorkingdayRequest</param>
        /// <returns>返回IDP Saas动态数据交易服务对象：MinonorSaaSObject</returns>
        public MinonorSaaSObject getWorkingDay_YearAndMonth(WorkingdayRequest request)
        {
            // Works like getWorkingDay_Year with an added Month entry, so checkParam sees both
            // parts before the post.
            MinonorSaaSObject idpOjbect = new MinonorSaaSObject();
            if (request == null)
                return setErrorRequest(idpOjbect);
            Dictionary<string, Object> dic = new Dictionary<string, Object>();
            dic.Add("Year", request.getYear());
            // Month sits beside Year in the same dictionary, so checkParam and post receive both
            // together.
            dic.Add("Month", request.getMonth());
            //2、校验必填字段 
            string checkResult = checkParam(dic);
            if (!string.IsNullOrEmpty(checkResult))
            {
                idpOjbect.setHeader(getHeader(checkResult, "param"));
                return idpOjbect;
            }
            //3、发送http请求
            String callback = post(DCConfig.getWorkingDay_YearAndMonth_URL, dic);
            MinonorSaaSHeader idpheader = new MinonorSaaSHeader();
            // This method parses with getHeader while the other two workday queries use
            // getFrameHeader, so a change to reply handling must be weighed against both helpers
            // to keep the three consistent.
            JObject header = getHeader(idpOjbect,idpheader, callback);
            if (header != null && toStringValueReturnEnum("成功").Equals(idpheader.getCode()))
            {
                JObject returnsOjson = JObject.Parse(header["custom"].ToString());
                if (returnsOjson.Property("UserArea") == null || returnsOjson.Property("UserArea").ToString() == "[]")
                {
                    return idpOjbect;
                }
                // The UserArea array is converted exactly as in the other workday queries.
                JArray asJArray = JArray.Parse(returnsOjson["UserArea"].ToString());
                WorkingdayObject pbObject = null;
                List<WorkingdayObject> wdobjlist = new List<WorkingdayObject>();
                for (int i = 0; i < asJArray.Count; i++)
                {
                    JObject wdJO = JObject.Parse(asJArray[i].ToString());
                    pbObject = new WorkingdayObject();
                    pbObject.setwDate(getJSONString("wdate", wdJO));
                    pbObject.setIsWeekend(int.Parse(getObject("isweekend", wdJO).ToString()));
                    pbObject.setIsWorkingday(int.Parse(getObject("isworkingday", wdJO).ToString()));
                    wdobjlist.Add(pbObject);
                }
                idpOjbect.setWorkingdayInfos(wdobjlist);
            }
            return idpOjbect;
        }

        /// <summary>
        /// 获取汇企通外币汇率
        /// @Title: getExchangeRate
        /// @Description:  获取汇企通外币汇率
        /// @param: @return
        /// @return: MinonorSaaSObject（状态码、消息、自定义数据）
        /// @throws
        /// </summary>        
        /// <param name="request">请求参数格式:ExchangeRateRequest</param>
        /// <returns>返回IDP Saas动态数据交易服务对象：MinonorSaaSObject</returns>
        public MinonorSaaSObject getExchangeRate(ExchangeRateRequest request)
        {
            // Fetches exchange rates, and each UserArea element becomes one ExchangeRateObject
            // holding hbbm, zsj and fbdate.
            MinonorSaaSObject idpOjbect = new MinonorSaaSObject();
            if (request == null)
                return setErrorRequest(idpOjbect);
            Dictionary<string, Object> dic = new Dictionary<string, Object>();
            //2、校验必填字段 
            string checkResult = checkParam(dic);
            // A validation failure returns early with a "param" header, as in the workday queries.
            if (!string.IsNullOrEmpty(checkResult))
            {
                idpOjbect.setHeader(getHeader(checkResult, "param"));
                return idpOjbect;
            }
            //3、发送http请求
            String callback = post(DCConfig.getExchangeRate, dic);
            MinonorSaaSHeader idpheader = new MinonorSaaSHeader();
            JObject header = getHeader(idpOjbect,idpheader, callback);
            // Rates are parsed only on a success code; otherwise the rate list stays unset.
            if (header != null && toStringValueReturnEnum("成功").Equals(idpheader.getCode()))
            {
                JObject returnsOjson = JObject.Parse(header["custom"].ToString());
                if (returnsOjson.Property("UserArea") == null || returnsOjson.Property("UserArea").ToString() == "[]")
                {
                    return idpOjbect;
                }
                JArray asJArray = JArray.Parse(returnsOjson["UserArea"].ToString());
                ExchangeRateObject exchangeRateObject = null;
                List<ExchangeRateObject> erobjlist = new List<ExchangeRateObject>();
                for (int i = 0; i < asJArray.Count; i++)
                {
                    JObject erJO = JObject.Parse(asJArray[i].ToString());
                    exchangeRateObject = new ExchangeRateObject();
                    exchangeRateObject.setHbbm(getJSONString("hbbm", erJO));
                    // zsj is parsed with the current culture, so "6.85" reads as 6.85 only where
                    // the decimal separator is a dot, and non-numeric text throws FormatException.
                    exchangeRateObject.setZSJ(double.Parse( getObject("zsj", erJO).ToString()));
                    exchangeRateObject.setFBDate(getJSONString("fbdate", erJO));
                    erobjlist.Add(exchangeRateObject);
                }
                // The list is attached only after every row has parsed.
                idpOjbect.setExchangeRateInfos(erobjlist);
            }
            return idpOjbect;
        }

        /// <summary>
        /// 获取手机归属地
        /// @Title: getPhoneArea
        /// @Description:  获取手机归属地
        /// @param: @return
        /// @return: MinonorSaaSObject（状态码、消息、自定义数据）
        /// @throws
        /// </summary>        
        /// <param name="request">请求参数格式:IDPPhoneAreaRequest</param>
        /// <returns>返回IDP Saas动态数据交易服务对象：MinonorSaaSObject</returns>

        public MinonorSaaSObject getPhoneArea(IDPPhoneAreaRequest request)
        {
            // Looks up the area for a phone number. Unlike the list queries, this one skips
            // checkParam and reads its fields straight from custom.
            MinonorSaaSObject idpOjbect = new MinonorSaaSObject();
            if (request == null)
                return setErrorRequest(idpOjbect);
            Dictionary<string, Object> dic = new Dictionary<string, Object>();
            //2、校验必填字段 
            dic.Add("phone", request.getPhone());
            //3、发送http请求
            String callback = post(DCConfig.getPhoneArea, dic);
            MinonorSaaSHeader idpheader = new MinonorSaaSHeader();
            JObject header = getHeader(idpOjbect,idpheader, callback);
            if (header != null && toStringValueReturnEnum("成功").Equals(idpheader.getCode()))
            {
                // The six area fields sit directly under custom, not inside UserArea, and
                // getJSONString supplies each one by name.
                JObject returnsOjson = JObject.Parse(header["custom"].ToString());
                IDPPhoneAreaObject pa = new IDPPhoneAreaObject();
                pa.setCity(getJSONString("city", returnsOjson));
                pa.setAreacode(getJSONString("areacode", returnsOjson));
                pa.setCard(getJSONString("card", returnsOjson));
                pa.setCompany(getJSONString("company", returnsOjson));
                pa.setProvince(getJSONString("province", returnsOjson));
                pa.setZip(getJSONString("zip", returnsOjson));
                idpOjbect.setIdpphoneAreaObject(pa);
            }
            return idpOjbect;
        }

        /// <summary>
        /// 获取银行行号(通过开户行名称，模糊查询)
        /// @Title: getBankHanghao
        /// @Description: 获取银行行号(通过开户行名称，模糊查询) 
        /// @param: @return
        /// @return: MinonorSaaSObject（状态码、消息、自定义数据）
        /// @throws
        /// </summary>        
        /// <param name="request">请求参数格式:IDPBidinfoAwardinfoRequest</param>
        /// <returns>返回IDP Saas动态数据交易服务对象：MinonorSaaSObject</returns>
        public MinonorSaaSObject getBankHanghao(IDPBidinfoAwardinfoRequest request)
        {
            // Looks up a bank number by bank name, a fuzzy match per the method description; only
            // getBankname is used from the request object.
            MinonorSaaSObject idpOjbect = new MinonorSaaSObject();
            if (request == null)
                return setErrorRequest(idpOjbect);
            Dictionary<string, Object> dic = new Dictionary<string, Object>();

            //2、校验必填字段 
            dic.Add("platformcode", platformcode);
            // The cached platform code is sent alongside the name, and this is the only query in
            // the class that sends it.
            dic.Add("bankname", request.getBankname());
            //3、发送http请求
            String callback = post(DCConfig.getBankHanghao, dic);
            MinonorSaaSHeader idpheader = new MinonorSaaSHeader();
            JObject header = getHeader(idpOjbect,idpheader, callback);
            if (header != null && toStringValueReturnEnum("成功").Equals(idpheader.getCode()))
            {
                // One hanghao value is read directly from custom, so the result holds a single
                // number rather than a list of matches.
                JObject returnsOjson = JObject.Parse(header["custom"].ToString());
                IDPBidinfoAwardinfoObject baiObject = new IDPBidinfoAwardinfoObject();
                baiObject.setHanghao(getJSONString("hanghao", returnsOjson));
                idpOjbect.setBidinfoAwardinfoObject(baiObject);
            }
            return idpOjbect;
        }

        /// <summary>
        /// 获取审计信息
        /// @Title: getStatisticalRes
        /// @Description: 获取审计信息
        /// @param: @return
        /// @return: MinonorSaaSObject（状态码、消息、自定义数据）
        /// @throws
        /// </summary>        
        /// <param name="request">请求参数格式:IDPStatisticsRequest</param>
        /// <returns>返回IDP Saas动态数据交易服务对象：MinonorSaaSObject</returns>
        public MinonorSaaSObject getStatisticalRes(IDPStatisticsRequest request)
        {
            // Returns usage statistics for one abilitytype as five figures read from custom.
            MinonorSaaSObject idpOjbect = new MinonorSaaSObject();
            if (request == null)
                return setErrorRequest(idpOjbect);
            Dictionary<string, Object> dic = new Dictionary<string, Object>();

            //2、校验必填字段 
            dic.Add("abilitytype", request.getAbilitytype());
            //3、发送http请求
            String callback = post(DCConfig.getStatisticsInfo, dic);
            MinonorSaaSHeader idpheader = new MinonorSaaSHeader();
            JObject header = getHeader(idpOjbect,idpheader, callback);
            if (header != null && toStringValueReturnEnum("成功").Equals(idpheader.getCode()))
            {
                JObject returnsOjson = JObject.Parse(header["custom"].ToString());
                IDPStatisticsObject abilityObject = new IDPStatisticsObject();
                // The figures stay as text, so callers compare or convert them themselves.
                abilityObject.setAbilityNum(getJSONString("abilityNum", returnsOjson));
                abilityObject.setTotalUsed(getJSONString("totalUsed", returnsOjson));
                abilityObject.setAbilityFrequency(getJSONString("abilityFrequency", returnsOjson));
                abilityObject.setPlatformNum(getJSONString("platformNum", returnsOjson));
                abilityObject.setUsedPerDay(getJSONString("usedPerDay", returnsOjson));
                idpOjbect.setiDPStatisticsObject(abilityObject);
            }
            return idpOjbect;
        }
         
        /// <summary>
        /// 获取企业基本信息
        /// @Title: getEnterpriseinfo
        /// @Description: 获取企业基本信息
        /// @param: @return
        /// @return: MinonorSaaSObject（状态码、消息、自定义数据）
        /// @throws
        /// </summary>        
        /// <param name="request">请求参数格式:IDPQxbBasicinfoRequest</param>
        /// <returns>返回IDP Saas动态数据交易服务对象：MinonorSaaSObject</returns>
        public MinonorSaaSObject getEnterpriseinfo(IDPQxbBasicinfoRequest request)
        {
            // Looks up basic enterprise information by name and organisation number, and both
            // entries are sent even when one of them is empty.
            MinonorSaaSObject idpOjbect = new MinonorSaaSObject();
            if (request == null)
                return setErrorRequest(idpOjbect);
            Dictionary<string, Object> dic = new Dictionary<string, Object>();

            //2、校验必填字段 
            dic.Add("enterprisename", request.getEnterprisename());
            dic.Add("unitorgnum", request.getUnitorgnum());         
            //3、发送http请求
            String callback = post(DCConfig.getEnterpriseinfo, dic);
            MinonorSaaSHeader idpheader = new MinonorSaaSHeader();
            JObject header = getHeader(idpOjbect,idpheader, callback);
            if (header != null && toStringValueReturnEnum("成功").Equals(idpheader.getCode()))
            {
                JObject returnsOjson = JObject.Parse(header["custom"].ToString());
                IDPQxbBasicinfoObject baiObject = new IDPQxbBasicinfoObject();
                baiObject.setEnterprisename(getJSONString("enterprisename", returnsOjson));
                baiObject.setUnitorgnum(getJSONString("unitorgnum", returnsOjson));
                // errormsg comes from the payload, so a success-coded reply can still carry a
                // service message here; callers reading the result need to check both.
                baiObject.setErrormsg(getJSONString("errormsg", returnsOjson));
                idpOjbect.setIdpQxbBasicinfoObject(baiObject);
            }
            return idpOjbect;
        }

        /// <summary>
        /// 获取IP地址
        /// @Title: getIPAddress
        /// @Description: 获取IP地址
        /// @param: @return
        /// @return: MinonorSaaSObject（状态码、消息、自定义数据）
        /// @throws
        /// </summary>        
        /// <returns>返回IDP Saas动态数据交易服务对象：MinonorSaaSObject</returns>
        public MinonorSaaSObject getIPAddress()
        {
            // Asks the gateway for the caller's IP address with no request object and an empty
            // parameter dictionary, so there is no null check or validation step.
            MinonorSaaSObject idpOjbect = new MinonorSaaSObject();
            Dictionary<string, Object> dic = new Dictionary<string, Object>();

            //3、发送http请求
            String callback = post(DCConfig.getIPAddress, dic);
            MinonorSaaSHeader idpheader = new MinonorSaaSHeader();
            JObject header = getHeader(idpOjbect,idpheader, callback);
            if (header != null && toStringValueReturnEnum("成功").Equals(idpheader.getCode()))
            {
                JObject returnsOjson = JObject.Parse(header["custom"].ToString());
                IDPIPAddressResultObject idpipAddressObject = new IDPIPAddressResultObject();
                // The value is read from the key ipaddress directly under custom, whereas
                // CommonService.getIPAddress reads ip under custom, then data.
                idpipAddressObject.setIPAddress(getJSONString("ipaddress", returnsOjson));
                idpOjbect.setIDPIPAddressResultObject(idpipAddressObject);
            }
            return idpOjbect;
        }
    }
}
