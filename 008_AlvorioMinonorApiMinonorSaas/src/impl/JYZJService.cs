/*
 * Wraps a remote inspection gateway behind one method per operation. Most methods check the
 * request for null, copy its fields into a string-keyed body and run checkParam on the keys that
 * must be present. They then send the body to an endpoint address from DCConfig, using post for
 * plain fields or postEncrypted when a file path or byte payload goes along. The reply goes
 * through getFrameHeader into a header, and on success the frame's "custom" JSON becomes typed
 * result objects on a fresh MinonorSaaSObject. Several operations are submit/fetch pairs that
 * share a key such as datarowguid, datakey, conversionguid or applyguid. The only state kept
 * across calls is what the constructor sets.
 */
using Alvorio.Minonor.Api.MinonorSaas.Base;
using Alvorio.Minonor.Api.MinonorSaas.config;
using Alvorio.Minonor.Api.MinonorSaas.Garbled;
using Alvorio.Minonor.Api.MinonorSaas.model;
using Alvorio.Minonor.Api.MinonorSaas.SaaSEnum;
using Alvorio.Minonor.Api.MinonorSaas.util;
using Alvorio.Minonor.Api.iface;
using Alvorio.Minonor.Api.ztb.api.client.util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;

namespace Alvorio.Minonor.Api.MinonorSaas.impl
{
    /// <summary>
    /// 交易智检服务类
    /// </summary>
    public class JYZJService : DCBaseApi, IJYZJService
    {
        /// <summary>
        /// Platform code of the configured client, read once in the constructor and added to the
        /// body by GetModelTempList, checkBatchSimilarity, getPBBFXML and getPBBFChildXML.
        /// </summary>
        private string platformcode;
        /// <summary>
        /// Fills the inherited service and sub-service names from the lookup maps and caches the
        /// client's platform code, so every later call on this instance uses the values read here.
        /// </summary>
        public JYZJService()
        {
            saasServiceName = ServiceName.ServiceNameMap["网关服务名"].ToString();
            saasSubServiceName = SubServiceName.SubServiceNameMap["交易智检"].ToString();
            platformcode = getMinonorClient().getPlatformcode();

        }

        /// <summary>
        /// 文本敏感性词检测
        /// </summary>
        /// <returns></returns>
        public MinonorSaaSObject checkSensitive(SensitiveRequest request)
        {
            // Runs up to two checks on one body. An optional garbled-text check runs first, and
            // any finding it returns ends the call. Otherwise the sensitive-word check follows,
            // sent to the sync or apply endpoint, either as plain fields or with a file upload.
            MinonorSaaSObject obj = new MinonorSaaSObject();
            // A null request sends nothing; setErrorRequest fills the object that is returned.
            if (request == null)
            {
                return setErrorRequest(obj);
            }
            // These three keys must pass checkParam; a non-empty message from it goes into the
            // header with type "param" and stops the call before any request is sent.
            Dictionary<string, object> paraBody = new Dictionary<string, object>();
            paraBody.Add("datarowguid", request.getDatarowguid());
            paraBody.Add("checktype", request.getChecktype());
            paraBody.Add("checktitle", request.getChecktitle());

            string errMsg = checkParam(paraBody);
            if (!string.IsNullOrEmpty(errMsg))
            {
                obj.setHeader(getHeader(errMsg,"param"));
                return obj;
            }
            // Added after validation, so the file name is optional. It is still sent when null,
            // and its emptiness later picks the plain or the file-upload path.
            paraBody.Add("checkfilename", request.getCheckfilename());
            //1、调用乱码检测服务。
            if (StringUtil.isNotBlank(request.getCheckGarbled()))
            {
                
                // The garbled check works on text only, so it needs checkcontent even if a file
                // name is also given.
                if (StringUtil.isBlank(request.getCheckcontent()))
                {
                    obj.setHeader(getHeader("乱码检测内容参数不能为空！","param"));
                    return obj;
                }
                // checkcontent is added here for the garbled check; the plain-text branch below
                // sets the same key again.
                paraBody.Add("checkcontent", Base64Util.EncodeBase64(request.getCheckcontent(), "utf-8"));
                // ip and mac go in as empty strings. Because the same body is reused, they also
                // travel with the later sensitive-word request whenever this branch ran.
                paraBody.Add("ip", "");
                paraBody.Add("mac", "");
                // The factory picks an implementation from the checkGarbled value. Its raw string
                // reply is then read with the same frame helpers as the service replies.
                string garbledStr = GarbledFactory.getGarbledInstance(request.getCheckGarbled()).checkGarbled(paraBody);
                MinonorSaaSHeader garbledheader = new MinonorSaaSHeader();
                // A separate header is built for the garbled reply; the sensitive request below
                // builds its own header from its own result.
                JObject frameheader = getFrameHeader(obj, garbledheader, garbledStr);
                if (isSuccess(frameheader, garbledheader)) {
                    // "custom" arrives as JSON text and is parsed again; its "checkresult" array
                    // holds one entry per garbled finding.
                    JArray jGarbledArray = JArray.Parse(JObject.Parse(frameheader["custom"].ToString())["checkresult"].ToString());
                    // A non-empty finding list is returned at once, so the sensitive-word check is
                    // skipped. An empty array or a failed reply falls through to the flag test
                    // below.
                    if (jGarbledArray != null && jGarbledArray.Count > 0) {
                        List<GarbledObject> list = new List<GarbledObject>();
                        GarbledObject data = null;
                        for (int i = 0; i < jGarbledArray.Count; i++) {
                            JObject jsonObject = JObject.Parse(jGarbledArray[i].ToString());
                            data = new GarbledObject();
                            data.setValue(getJSONString("value", jsonObject));
                            data.setPosition(getJSONString("position", jsonObject));
                            data.setSentence(getJSONString("sentence", jsonObject));
                            list.Add(data);
                        }
                        obj.setGarbledlst(list);
                        return obj;
                    }
                }
                // With IsOnlyCheckHMF set, the call stops after the garbled check even when that
                // check found nothing or failed, and no sensitive-word request is sent.
                if (request.getIsOnlyCheckHMF() == true) {
                    return obj;
                }
            }

            // isIssync picks between the direct check endpoint and the apply endpoint; the body
            // and parsing that follow are the same for both.
            string soleURL = request.isIssync() ? DCConfig.CheckSensitive : DCConfig.sendApplyForSensitive;
            string result;
            // With no file name the content is Base64-encoded into the body and posted. With a
            // file name, postEncrypted uploads the file from getFilepath, and checkcontent is in
            // the body only if the garbled branch added it.
            if (string.IsNullOrEmpty(request.getCheckfilename()))
            {
                // The indexer is used rather than Add because the garbled branch may already hold
                // this key; Dictionary.Add would throw ArgumentException on the duplicate.
                paraBody["checkcontent"] = Base64Util.EncodeBase64(request.getCheckcontent(), "utf-8");
                result = post(soleURL, paraBody);
            }
            else {
                result = postEncrypted(soleURL, paraBody, request.getFilepath());
            }

            MinonorSaaSHeader header = new MinonorSaaSHeader();
            JObject frame = getFrameHeader(obj, header, result);
            // Success means a non-null frame whose header code equals the value
            // toStringValueReturnEnum gives for the key "成功".
            if (frame != null && toStringValueReturnEnum("成功").Equals(header.getCode()))
            {
                JObject jsonObject = JObject.Parse(frame["custom"].ToString());
                // When "custom" has no "data" key, the sensitive list stays unset and only the
                // header tells the caller the outcome.
                if (jsonObject["data"] != null)
                {
                    JArray array = JArray.Parse(jsonObject["data"].ToString());
                    List<SensitiveObject> list = new List<SensitiveObject>();
                    SensitiveObject data = null;
                    // Each array element becomes one SensitiveObject with the same eight fields
                    // that getSensitiveList reads, kept in reply order.
                    for (int i = 0; i < array.Count; i++)
                    {
                        JObject json = JObject.Parse(array[i].ToString());
                        data = new SensitiveObject();
                        data.setCheckType(getJSONString("checktype", json));
                        data.setContent(getJSONString("content", json));
                        data.setCorrectWord(getJSONString("correctword", json));
                        data.setPosition(getJSONString("position", json));
                        data.setType(getJSONString("type", json));
                        data.setLevel(getJSONString("level", json));
                        data.setSentence(getJSONString("sentence", json));
                        data.setPagenumber(getJSONString("pagenumber", json));
                        list.Add(data);
                    }
                    obj.setSensitivelst(list);
                }
            }
            return obj;
        }

        /// <summary>
        /// 获取敏感词检测信息（同步）
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getSensitiveList(SensitiveRequest request)
        {
            // Fetches the findings stored under a datarowguid, the same key that checkSensitive
            // submits.
            MinonorSaaSObject obj = new MinonorSaaSObject();
            if (request == null)
            {
                return setErrorRequest(obj);
            }
            Dictionary<string, object> paraBody = new Dictionary<string, object>();
            paraBody.Add("datarowguid", request.getDatarowguid());
            string errMsg = checkParam(paraBody);
            if (!string.IsNullOrEmpty(errMsg))
            {
                obj.setHeader(getHeader(errMsg,"param"));
                return obj;
            }
            string result = post( DCConfig.getCheckInfoForSensitive, paraBody);
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            JObject frame = getFrameHeader(obj, header, result);
            // On success "custom" is read as holding a "data" array. Each element maps to a
            // SensitiveObject exactly as in checkSensitive.
            if (frame != null && toStringValueReturnEnum("成功").Equals(header.getCode()))
            {
                JObject custom = JObject.Parse(frame["custom"].ToString());
                JArray array = JArray.Parse(custom["data"].ToString());
                SensitiveObject data = null;
                List<SensitiveObject> list = new List<SensitiveObject>();
                for (int i = 0; i < array.Count; i++) {
                    JObject json = JObject.Parse(array[i].ToString());
                    data = new SensitiveObject();
                    data.setCheckType(getJSONString("checktype",json));
                    data.setContent(getJSONString("content", json));
                    data.setCorrectWord(getJSONString("correctword", json));
                    data.setPosition(getJSONString("position", json));
                    data.setType(getJSONString("type", json));
                    data.setLevel(getJSONString("level", json));
                    data.setSentence(getJSONString("sentence", json));
                    data.setPagenumber(getJSONString("pagenumber", json));
                    list.Add(data);
                }
                obj.setSensitivelst(list);
            }
            return obj;
        }

        /// <summary>
        /// 获取禁限信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getNegativeInfo(NegativeRequest request)
        {
            // Unlike the other fetches, this one sends no field from the request; a non-null
            // request is only the gate to the call.
            MinonorSaaSObject obj = new MinonorSaaSObject();
            if (request == null)
            {
                return setErrorRequest(obj);
            }
            // The body stays empty, so checkParam sees no keys and the post carries no parameters.
            Dictionary<string, object> paraBody = new Dictionary<string, object>();
            string errMsg = checkParam(paraBody);
            if (!string.IsNullOrEmpty(errMsg))
            {
                obj.setHeader(getHeader(errMsg,"param"));
                return obj;
            }
            string result = post(DCConfig.getNegativeInfo, paraBody);
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            JObject frame = getFrameHeader(obj, header, result);
            // The list is created before the success test and set after it, so callers get an
            // empty list rather than an unset one when the call fails.
            List<NegativeInfoObject> list = new List<NegativeInfoObject>();
            if (frame != null && toStringValueReturnEnum("成功").Equals(header.getCode()))
            {
                JObject custom = JObject.Parse(frame["custom"].ToString());
                JArray array = JArray.Parse(custom["data"].ToString());
                NegativeInfoObject data = null;
                // Each element carries a negativeno and a disablecontent value, copied into one
                // NegativeInfoObject.
                for (int i = 0; i < array.Count; i++)
                {
                    JObject json = JObject.Parse(array[i].ToString());
                    data = new NegativeInfoObject();
                    data.setNegativeno(getJSONString("negativeno", json));
                    data.setDisablecontent(getJSONString("disablecontent", json));
                    list.Add(data);
                }

            }
            obj.setNegativeInfolst(list);
            return obj;
        }

        /// <summary>
        /// 禁限检测申请
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject checkNegative(NegativeRequest request)
        {
            // Submits a file for the restricted-content check; results are fetched through
            // getNegativeList, which queries by the same datarowguid key.
            MinonorSaaSObject obj = new MinonorSaaSObject();
            if (request == null)
            {
                return setErrorRequest(obj);
            }
            Dictionary<string, object> paraBody = new Dictionary<string, object>();
            // All four keys must pass checkParam before the file is uploaded.
            paraBody.Add("datarowguid", request.getDatarowguid());
            paraBody.Add("filename", request.getFilename());
            paraBody.Add("filetype", request.getFiletype());
            paraBody.Add("industrytype", request.getIndustrytype());
            string errMsg = checkParam(paraBody);
            if (!string.IsNullOrEmpty(errMsg))
            {
                obj.setHeader(getHeader(errMsg, "param"));
                return obj;
            }
            // templatename is added after validation, so it is optional.
            paraBody.Add("templatename", request.getTemplatename());
            // The file at getFilepath is uploaded along with the body.
            string result = postEncrypted(DCConfig.sendApplyForNegative, paraBody, request.getFilepath());
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // Only the header is taken from the reply; this submit call returns no result list.
            getFrameHeader(obj, header, result);
            return obj;
        }

        /// <summary>
        /// 获取禁限检测信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getNegativeList(NegativeRequest request)
        {
            // Reads the restricted-content findings stored under a datarowguid.
            MinonorSaaSObject obj = new MinonorSaaSObject();
            if (request == null)
            {
                return setErrorRequest(obj);
            }
            Dictionary<string, object> paraBody = new Dictionary<string, object>();
            paraBody.Add("datarowguid", request.getDatarowguid());
            string errMsg = checkParam(paraBody);
            if (!string.IsNullOrEmpty(errMsg))
            {
                obj.setHeader(getHeader(errMsg, "param"));
                return obj;
            }
            string result = post( DCConfig.getCheckInfoForNegative, paraBody);
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            JObject frame = getFrameHeader(obj, header, result);
            if (frame != null && toStringValueReturnEnum("成功").Equals(header.getCode()))
            {
                JObject custom = JObject.Parse(frame["custom"].ToString());
                JArray array = JArray.Parse(custom["data"].ToString());
                NegativeObject data = null;
                List<NegativeObject> list = new List<NegativeObject>();
                // Each element yields negativeno, disablecontentname, abnormalcontent and
                // extendinfo; all are read as strings.
                for (int i = 0; i < array.Count; i++)
                {
                    JObject json = JObject.Parse(array[i].ToString());
                    data = new NegativeObject();
                    data.setNegativeno(getJSONString("negativeno", json));
                    data.setDisablecontentname(getJSONString("disablecontentname", json));
                    data.setAbnormalcontent(getJSONString("abnormalcontent", json));
                    data.setExtendinfo(getJSONString("extendinfo", json));
                    list.Add(data);
                }
                obj.setNegativelst(list);
            }
            return obj;
        }


        /// <summary>
        /// 远洗红黑禁限检测申请
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject checkYSHJNegative(NegativeRequest request)
        {
            // Same submit pattern as checkNegative, but with a smaller required set and its own
            // endpoint.
            MinonorSaaSObject obj = new MinonorSaaSObject();
            if (request == null)
            {
                return setErrorRequest(obj);
            }
            Dictionary<string, object> paraBody = new Dictionary<string, object>();
            // Only datarowguid, filename and industrytype are required here; filetype is optional
            // in this variant, unlike in checkNegative.
            paraBody.Add("datarowguid", request.getDatarowguid());
            paraBody.Add("filename", request.getFilename());
            paraBody.Add("industrytype", request.getIndustrytype());
            string errMsg = checkParam(paraBody);
            if (!string.IsNullOrEmpty(errMsg))
            {
                obj.setHeader(getHeader(errMsg, "param"));
                return obj;
            }
            // filetype, modelcode and extinfo are added after validation, so they are optional and
            // are sent even when null.
            paraBody.Add("filetype", request.getFiletype());
            paraBody.Add("modelcode", request.getModelcode());
            paraBody.Add("extinfo", request.getExtinfo());
            string result = postEncrypted(DCConfig.sendApplyForYSHJNegative, paraBody, request.getFilepath());
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // As with the other submit calls, only the header is filled; getYSHJNegativeList
            // fetches the results by datarowguid.
            getFrameHeader(obj, header, result);
            return obj;
        }

        /// <summary>
        /// 获取远洗红黑禁限检测信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getYSHJNegativeList(NegativeRequest request)
        {
            // Fetches the YSHJ findings for a datarowguid, with a richer record per item than
            // getNegativeList.
            MinonorSaaSObject obj = new MinonorSaaSObject();
            if (request == null)
            {
                return setErrorRequest(obj);
            }
            Dictionary<string, object> paraBody = new Dictionary<string, object>();
            paraBody.Add("datarowguid", request.getDatarowguid());
            string errMsg = checkParam(paraBody);
            if (!string.IsNullOrEmpty(errMsg))
            {
                obj.setHeader(getHeader(errMsg, "param"));
                return obj;
            }
            string result = post(DCConfig.getCheckInfoForYSHJNegative, paraBody);
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            JObject frame = getFrameHeader(obj, header, result);
            if (frame != null && toStringValueReturnEnum("成功").Equals(header.getCode()))
            {
                JObject custom = JObject.Parse(frame["custom"].ToString());
                JArray array = JArray.Parse(custom["data"].ToString());
                NegativeYSHJObject data = null;
                List<NegativeYSHJObject> list = new List<NegativeYSHJObject>();
                // Each element fills eleven string fields of NegativeYSHJObject, including the
                // chapter title, law and judgment basis fields.
                for (int i = 0; i < array.Count; i++)
                {
                    JObject json = JObject.Parse(array[i].ToString());
                    data = new NegativeYSHJObject();
                    data.setNegativeno(getJSONString("negativeno", json));
                    data.setChaptertitle(getJSONString("chaptertitle", json));
                    data.setDisablecontentname(getJSONString("disablecontentname", json));
                    data.setAbnormalcontent(getJSONString("abnormalcontent", json));
                    data.setExtendinfo(getJSONString("extendinfo", json));
                    data.setBlock(getJSONString("block", json));
                    data.setOriginals(getJSONString("originals", json));
                    data.setExplanation(getJSONString("explanation", json));
                    data.setLaw_basis(getJSONString("law_basis", json));
                    data.setFocus(getJSONString("focus", json));
                    data.setJudgment_basis(getJSONString("judgment_basis", json));
                    list.Add(data);
                }
                obj.setNegativeYSHJlst(list);
            }
            return obj;
        }


        /// <summary>
        /// 模板文件检测接口
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject CheckModelTemp(ModelTempRequest request)
        {
            // Submits a file for the template check; GetModelTempList reads the result by
            // datarowguid.
            MinonorSaaSObject obj = new MinonorSaaSObject();
            if (request == null)
            {
                return setErrorRequest(obj);
            }
            Dictionary<string, object> paraBody = new Dictionary<string, object>();
            // All five keys are required. The value from getModeltempname goes under the key
            // "modeltempcode".
            paraBody.Add("datarowguid", request.getDatarowguid());
            paraBody.Add("filename", request.getFilename());
            paraBody.Add("filetype", request.getFiletype());
            paraBody.Add("industrytype", request.getIndustrytype());
            paraBody.Add("modeltempcode", request.getModeltempname());
            string errMsg = checkParam(paraBody);
            if (!string.IsNullOrEmpty(errMsg))
            {
                obj.setHeader(getHeader(errMsg, "param"));
                return obj;
            }
            // The file at getFilepath is uploaded; only the header is read from the reply.
            string result = postEncrypted(DCConfig.sendApplyForModelTemp, paraBody, request.getFilepath());
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            getFrameHeader(obj, header, result);
            return obj;
        }

        /// <summary>
        /// 获取模板文件检测结果
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject GetModelTempList(SensitiveRequest request)
        {
            // Takes a SensitiveRequest but reads only its datarowguid; the cached platform code is
            // sent alongside it.
            MinonorSaaSObject obj = new MinonorSaaSObject();
            if (request == null)
            {
                return setErrorRequest(obj);
            }
            Dictionary<string, object> paraBody = new Dictionary<string, object>();
            // platformcode is the configured client's, set in the constructor.
            paraBody.Add("platformcode", platformcode);
            paraBody.Add("datarowguid", request.getDatarowguid());
            string errMsg = checkParam(paraBody);
            if (!string.IsNullOrEmpty(errMsg))
            {
                obj.setHeader(getHeader(errMsg, "param"));
                return obj;
            }
            string result = post( DCConfig.getCheckInfoForModelTemp, paraBody);
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // This method reads the reply with the three-argument getHeader overload; the success
            // test below still reads the code from the header object passed in.
            JObject frame = getHeader(obj, header, result);
            if (frame != null && toStringValueReturnEnum("成功").Equals(header.getCode()))
            {
                JObject custom = JObject.Parse(frame["custom"].ToString());
                List<ModelTempObject> list = new List<ModelTempObject>();
                // The reply holds a single "url", so the result list always has exactly one entry
                // on success.
                ModelTempObject data = new ModelTempObject();
                data.setUrl(JsonUtil.getString(custom, "url"));
                list.Add(data);
                obj.setModeltemplst(list);
            }
            return obj;
        }

        /// <summary>
        /// OCR图片识别
        /// </summary>
        /// <returns></returns>
        public MinonorSaaSObject checkOcr(OcrCheckRequest request)
        {
            // Two stages of checks run before anything is sent: checkParam on the required keys,
            // then checkImage on the pictype and templatetype pair.
            MinonorSaaSObject obj = new MinonorSaaSObject();
            if (request == null)
            {
                return setErrorRequest(obj);
            }
            Dictionary<string, object> paraBody = new Dictionary<string, object>();
            // pictype and templatetype are the only required inputs.
            paraBody.Add("pictype", request.getPictype());
            paraBody.Add("templatetype", request.getTemplatetype());
            string errMsg = checkParam(paraBody);
            if (!string.IsNullOrEmpty(errMsg))
            {
                obj.setHeader(getHeader(errMsg, "param"));
                return obj;
            }
            // checkImage returns an empty message when the pair is accepted; any other message
            // becomes the header at the else branch, and nothing is posted.
            string msg = checkImage(request.getPictype(), request.getTemplatetype());
            if (string.IsNullOrEmpty(msg))
            {
                // fileurl is optional and is sent alongside the uploaded file from getFilepath.
                paraBody.Add("fileurl", request.getFileurl());
                string result = postEncrypted(DCConfig.doOCR, paraBody, request.getFilepath());
                MinonorSaaSHeader header = new MinonorSaaSHeader();
                JObject frame = getFrameHeader(obj, header, result);
                if (frame != null && toStringValueReturnEnum("成功").Equals(header.getCode()))
                {
                    JObject custom = JObject.Parse(frame["custom"].ToString());
                    // scanfileinfo is kept as the raw string read from "custom" and is not parsed
                    // further.
                    string scanfileinfo = JsonUtil.getString(custom, "scanfileinfo");
                    OcrCheckObject data = new OcrCheckObject();
                    data.setScanfileinfo(scanfileinfo);
                    obj.setOcrCheckObject(data);
                }
            }
            else
            {
                // Unlike checkParam errors, which use the type "param", the checkImage message is
                // put in a header built with an empty type string.
                MinonorSaaSHeader customHeader = getHeader(msg, "");
                obj.setHeader(customHeader);
            }
            return obj;
        }

        /// <summary>
        /// PDF文件检测
        /// </summary>
        /// <returns></returns>
        public MinonorSaaSObject checkPDF(PDFCheckRequest request)
        {
            // Synchronous PDF check: it validates the three type fields, checks them together,
            // then uploads the file and returns the recognition data.
            MinonorSaaSObject obj = new MinonorSaaSObject();
            if (request == null)
            {
                return setErrorRequest(obj);
            }
            // The three values are kept in locals because they serve both the required-key check
            // and the combined check below.
            string templatetype = request.getTemplatetype();
            string filetype = request.getFiletype();
            string checktype = request.getChecktype();
            Dictionary<string, object> paraBody = new Dictionary<string, object>();
            paraBody.Add("checktype", checktype);
            paraBody.Add("filetype", filetype);
            paraBody.Add("templatetype", templatetype);
            string errMsg = checkParam(paraBody);
            if (!string.IsNullOrEmpty(errMsg))
            {
                obj.setHeader(getHeader(errMsg, "param"));
                return obj;
            }
            // This three-string call resolves to the inherited checkPDF overload, not recursively
            // to this method, because the argument types differ. An empty return means the
            // combination is accepted.
            string msg = checkPDF(templatetype, filetype, checktype);
            if (string.IsNullOrEmpty(msg))
            {
                // The checkseal flag is sent as "1" when true and as an empty string when false.
                paraBody.Add("checkseal", request.getCheckseal() ? "1" : "");
                paraBody.Add("contain", request.getContains());
                // The value from getPdfmodel is sent under the key "condition".
                paraBody.Add("condition", request.getPdfmodel());
                paraBody.Add("fileurl", request.getFileurl());
                string result = postEncrypted(DCConfig.doPDF, paraBody, request.getFilepath());
                MinonorSaaSHeader header = new MinonorSaaSHeader();
                JObject frame = getFrameHeader(obj, header, result);
                if (frame != null && toStringValueReturnEnum("成功").Equals(header.getCode()))
                {
                    JObject custom = JObject.Parse(frame["custom"].ToString());
                    // "data" is stored as its JSON text through ToString, so an object or array
                    // reply reaches the caller as a string.
                    object scanfileinfo = custom["data"];
                    PDFCheckObject data = new PDFCheckObject();
                    data.setScanfileinfo(scanfileinfo.ToString());
                    obj.setPdfCheckObject(data);
                }
            }
            else
            {
                MinonorSaaSHeader customHeader = getHeader(msg, "");
                obj.setHeader(customHeader);
            }
            return obj;
        }

        /// <summary>
        /// PDF异步文件检测
        /// </summary>
        /// <returns></returns>
        public MinonorSaaSObject checkPDFAsync(PDFCheckRequest request)
        {
            // Asynchronous form of checkPDF. It also requires a datakey, and getAsyncPDFResult
            // later fetches the result by templatetype and datakey.
            MinonorSaaSObject obj = new MinonorSaaSObject();
            if (request == null)
            {
                return setErrorRequest(obj);
            }
            string templatetype = request.getTemplatetype();
            string filetype = request.getFiletype();
            string checktype = request.getChecktype();
            Dictionary<string, object> paraBody = new Dictionary<string, object>();
            paraBody.Add("checktype", checktype);
            paraBody.Add("filetype", filetype);
            paraBody.Add("templatetype", templatetype);
            // datakey is required here but not in checkPDF; it is the handle the later fetch uses.
            paraBody.Add("datakey", request.getDatakey());
            string errMsg = checkParam(paraBody);
            if (!string.IsNullOrEmpty(errMsg))
            {
                obj.setHeader(getHeader(errMsg, "param"));
                return obj;
            }
            string msg = checkPDF(templatetype, filetype, checktype);
            if (string.IsNullOrEmpty(msg))
            {
                paraBody.Add("checkseal", request.getCheckseal() ? "1" : "");
                paraBody.Add("contain", request.getContains());
                paraBody.Add("condition", request.getPdfmodel());
                // A null fileurl is replaced with an empty string; checkPDF sends it as is.
                paraBody.Add("fileurl", request.getFileurl() == null ? "" : request.getFileurl());
                string result = postEncrypted(DCConfig.doPDFAsync, paraBody, request.getFilepath());
                MinonorSaaSHeader header = new MinonorSaaSHeader();
                // Only the header is read; the recognition data comes from getAsyncPDFResult.
                getFrameHeader(obj, header, result);
            }
            else
            {
                obj.setHeader(getHeader(msg, ""));
            }
            return obj;
        }


        /// <summary>
        /// PDF异步文件检测(批量)
        /// </summary>
        /// <returns></returns>
        public MinonorSaaSObject checkPDFBatchAsync(List<PDFCheckRequest> requests)
        {
            // Sends many asynchronous PDF checks, grouping them into batches by the total length
            // of their file streams. A failed batch adds one message per item, and all messages
            // are joined into the header at the end.
            MinonorSaaSObject obj = new MinonorSaaSObject();
            // One header is shared by every batch post and by the final error summary.
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            if (requests == null)
            {
                // Only a null list is rejected here; an empty list sends nothing and returns the
                // bare object.
                return setErrorRequest(obj);
            }
            
            Dictionary<string, object> paraBody = new Dictionary<string, object>();
            List<Dictionary<string, object>> condition = new List<Dictionary<string, object>>();
            Dictionary<string, object> param = null;
            List<string> errMsgs = new List<string>();
            // Length budget for one batch, measured in characters of getFilestream before URL
            // encoding and reset after each flush.
            int HttpHeaderLen = DCConfig.maxHeaderLen;
            foreach (PDFCheckRequest request in requests)
            {
                string templatetype = request.getTemplatetype();
                string filetype = request.getFiletype();
                string checktype = request.getChecktype();
                // A null stream counts as length zero toward the budget.
                string filestream = request.getFilestream() ?? "";
                param = new Dictionary<string, object>();
                param.Add("checktype", checktype);
                param.Add("filetype", filetype);
                param.Add("templatetype", templatetype);
                param.Add("datakey", request.getDatakey());
                string errMsg = checkParam(param);
                // A validation or checkPDF failure returns at once, but any batches already
                // flushed in this loop have been posted by then.
                if (!string.IsNullOrEmpty(errMsg))
                {
                    obj.setHeader(getHeader(errMsg, "param"));
                    return obj;
                }
                string msg = checkPDF(templatetype, filetype, checktype);
                if (string.IsNullOrEmpty(msg))
                {
                    param.Add("checkseal", request.getCheckseal() ? "1" : "");
                    param.Add("contain", request.getContains());
                    param.Add("condition", request.getPdfmodel());
                    param.Add("fileurl", request.getFileurl());
                    // The stream is URL-encoded for transport, while the budget below subtracts
                    // the length of the raw value.
                    param.Add("filestream", HttpUtility.UrlEncode(request.getFilestream()));
                    // Worked example with a budget of 100 and streams of 40, 50 and 30: the budget
                    // goes 60, then 10, and both items join the batch. The third drops it to -20
                    // and triggers a flush of the first two, and the budget restarts at 100 - 30 =
                    // 70 with the third item in a new batch.
                    HttpHeaderLen -= filestream.Length;
                    // An empty batch accepts an item even when that item alone exceeds the budget,
                    // so a single oversized stream is still sent on its own.
                    if (condition.Count == 0 || HttpHeaderLen>0)
                    {
                        condition.Add(param);
                    }
                    else
                    {
                        // The same condition list object is placed in the body and posted; it is
                        // cleared only after post returns, and the current item then starts the
                        // next batch.
                        paraBody["condition"] = condition;
                        string result = post(DCConfig.doPDFBatchAsync, paraBody);
                        JObject frame = getFrameHeader(obj, header, result, false);
                        if (!isSuccess(frame, header))
                        {
                            foreach (Dictionary<string, object> m in condition)
                            {
                                errMsgs.Add("datakey:" + m["datakey"]?.ToString() + ",templatetype:" + m["templatetype"]?.ToString() + "申请PDF识别失败");
                            }
                        }
                        // The next batch starts with the current item already counted, which is
                        // why the budget resets to the maximum minus this stream's length rather
                        // than the full maximum.
                        condition.Clear();
                        HttpHeaderLen = DCConfig.maxHeaderLen - filestream.Length;
                        condition.Add(param);
                    }    
                }
                else
                {
                    obj.setHeader(getHeader(msg, ""));
                    return obj;
                }  
            }
            // Items left over after the loop are sent as a final batch, with the same failure
            // recording as in the loop.
            if (condition.Count != 0)
            {
                paraBody["condition"] = condition;
                string result = post(DCConfig.doPDFBatchAsync, paraBody);
                JObject frame = getFrameHeader(obj, header, result, false);
                if (!isSuccess(frame, header))
                {
                    foreach (Dictionary<string, object> m in condition)
                    {
                        errMsgs.Add("datakey:" + m["datakey"]?.ToString() + ",templatetype:" + m["templatetype"]?.ToString() + "申请PDF识别失败");
                    }
                }
            }
            // When any batch failed, the shared header is overwritten with code "0" and a
            // comma-joined message naming each failed datakey and templatetype.
            if (errMsgs.Count!=0)
            {
                header.setCode("0");
                header.setText(string.Join(",", errMsgs));
                obj.setHeader(header);
            }
            return obj;
        }


        /// <summary>
        /// 获取文件检测结果信息,针对checkPDFAsync异步接口
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getAsyncPDFResult(PDFCheckRequest request)
        {
            // Fetches the result of checkPDFAsync for one templatetype and datakey pair.
            MinonorSaaSObject obj = new MinonorSaaSObject();
            if (request == null)
            {
                return setErrorRequest(obj);
            }
            string templatetype = request.getTemplatetype();
            Dictionary<string, object> param = new Dictionary<string, object>();
            // Both keys are required and make up the whole body.
            param.Add("templatetype", templatetype);
            param.Add("datakey", request.getDatakey());
            string errMsg = checkParam(param);
            if (!string.IsNullOrEmpty(errMsg))
            {
                obj.setHeader(getHeader(errMsg, "param"));
                return obj;
            }
            string result = post(DCConfig.getPDFAsync, param);
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            JObject frame = getFrameHeader(obj, header, result);
            if (isSuccess(frame, header))
            {
                PDFCheckObject data = new PDFCheckObject();
                // The whole "custom" value is stored as a string and not parsed into fields.
                data.setScanfileinfo(getJSONString("custom", frame));
                obj.setPdfCheckObject(data);
            }
            return obj;
        }



        /// <summary>
        /// 相似度校验申请
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject checkBatchSimilarity(SimilarityBatchRequest request)
        {
            // Two-step call. The gateway is asked for an integration address, then the serialized
            // request is posted straight to that address plus the DCConfig.Similarity path.
            MinonorSaaSObject obj = new MinonorSaaSObject();
            if (request == null)
            {
                return setErrorRequest(obj);
            }
            // This body only feeds checkParam, so platformcode and biaoduanguid must be present.
            // The first request then sends platformcode alone.
            Dictionary<string, object> paraBody = new Dictionary<string, object>();
            paraBody.Add("platformcode", platformcode);
            paraBody.Add("biaoduanguid", request.getBiaoduanguid());
            string errMsg = checkParam(paraBody);
            if (!string.IsNullOrEmpty(errMsg))
            {
                obj.setHeader(getHeader(errMsg, "param"));
                return obj;
            }
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("platformcode", platformcode);
            string result = post(DCConfig.sendApplyForSimilarity, param);
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            JObject frame = getFrameHeader(obj, header, result);
            if (frame != null && toStringValueReturnEnum("成功").Equals(header.getCode()))
            {
                object s = frame["custom"];
                JObject jsonObject = JObject.Parse(s.ToString());
                // Without "integrationurl" in the reply, the second step is skipped and the header
                // from the first call is what the caller sees.
                if (jsonObject["integrationurl"] != null)
                {
                    string integrationurl = (jsonObject["integrationurl"]).ToString();
                    // The address is written back into the request before serialization, so the
                    // second call carries it in para_sim along with every other request field.
                    request.setPara_sim(integrationurl);
                    // This post goes through HttpClientUtil rather than the base post, and its
                    // reply is read by getFrameHeaderByEpass into the same header.
                    string simresulta = HttpClientUtil.postBody(integrationurl + DCConfig.Similarity, JsonUtil.objectToJson(request));
                    //处理结果
                    getFrameHeaderByEpass(obj, header, simresulta);                   
                }
            }
            return obj;
        }


        /// <summary>
        /// 获取一致性数量申请
        /// </summary>
        /// <returns></returns>
        public MinonorSaaSObject getClusterNumber(ClusterRequest request)
        {
            // Asks for a count tied to a platform code, organization number and unit name, all
            // three required.
            MinonorSaaSObject obj = new MinonorSaaSObject();
            if (request == null)
            {
                return setErrorRequest(obj);
            }
            Dictionary<string, object> paraBody = new Dictionary<string, object>();
            paraBody.Add("platcode", request.getPlatcode());
            paraBody.Add("unitorgnum", request.getUnitorgnum());
            paraBody.Add("danweiname", request.getDanweiname());
            string errMsg = checkParam(paraBody);
            if (!string.IsNullOrEmpty(errMsg))
            {
                obj.setHeader(getHeader(errMsg, "param"));
                return obj;
            }
            string result = post(DCConfig.getClusterNumber, paraBody);
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            JObject frame = getFrameHeader(obj, header, result);
            if (frame != null && toStringValueReturnEnum("成功").Equals(header.getCode()))
            {
                JObject custom = JObject.Parse(frame["custom"].ToString());
                // The null-conditional index guards against a reply without "number". The
                // ClusterObject is set only when the key exists.
                if (custom?["number"] != null)
                {
                    // Value<int> converts the token to int, so a number that is missing a
                    // conversion to int raises an exception here.
                    int number = custom.Value<int>("number");
                    ClusterObject data = new ClusterObject();
                    data.setNumber(number);
                    obj.setClusterObject(data);
                }
            }
            return obj;
        }

        /// <summary>
        /// 拉取评标报告XML
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getPBBFXML(PBBFXmlRequest request)
        {
            // Fetches report XML by pbbfno for the cached platform code.
            MinonorSaaSObject obj = new MinonorSaaSObject();
            if (request == null)
            {
                return setErrorRequest(obj);
            }
            Dictionary<string, object> paraBody = new Dictionary<string, object>();
            paraBody.Add("platformcode", platformcode);
            paraBody.Add("pbbfno", request.getPbbfno());
            string errMsg = checkParam(paraBody);
            if (!string.IsNullOrEmpty(errMsg))
            {
                obj.setHeader(getHeader(errMsg, "param"));
                return obj;
            }
            string result = post(DCConfig.getPBBFXml, paraBody);
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            JObject frame = getFrameHeader(obj, header, result);
            if (frame != null && toStringValueReturnEnum("成功").Equals(header.getCode()))
            {
                JObject custom = JObject.Parse(frame["custom"].ToString());               
                // xmlcontent is stored as raw text; a missing key leaves the result object unset.
                if (custom?["xmlcontent"] != null)
                {
                    string xmlcontent = ( custom["xmlcontent"]).ToString();
                    PBBFXmlObject data = new PBBFXmlObject();
                    data.setXmlcontent(xmlcontent);
                    obj.setPBBFXmlObject(data);
                }
            }
            return obj;
        }

        /// <summary>
        /// 查询逐专家下评标报告
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getPBBFChildXML(PBBFChildXmlRequest request)
        {
            // Like getPBBFXML, but also needs a keyname and can take an optional condition map.
            MinonorSaaSObject obj = new MinonorSaaSObject();
            if (request == null)
            {
                return setErrorRequest(obj);
            }
            Dictionary<string, object> paraBody = new Dictionary<string, object>();
            paraBody.Add("platformcode", platformcode);
            paraBody.Add("pbbfno", request.getPbbfno());
            paraBody.Add("keyname", request.getKeyname());
            string errMsg = checkParam(paraBody);
            if (!string.IsNullOrEmpty(errMsg))
            {
                obj.setHeader(getHeader(errMsg, "param"));
                return obj;
            }
            // conditionmap is sent only when non-empty, so the key is absent from the body rather
            // than blank.
            if (!string.IsNullOrEmpty(request.getConditionmap()))
            {
                paraBody.Add("conditionmap", request.getConditionmap());
            }
            string result = post(DCConfig.getPBBFBByKey, paraBody);
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            JObject frame = getFrameHeader(obj, header, result);
            if (frame != null && toStringValueReturnEnum("成功").Equals(header.getCode()))
            {
                JObject custom = JObject.Parse(frame["custom"].ToString());
                if (custom?["list"] != null)
                {
                    // The "list" value is passed on as a parsed JArray and not mapped into typed
                    // items.
                    JArray list = JArray.Parse(custom["list"].ToString());
                    PBBFChildXmlObject data = new PBBFChildXmlObject();
                    data.setList(list);
                    obj.setPBBFChildXmlObject(data);
                }
            }
            return obj;
        }
        



        /// <summary>
        /// 通过pdf文件获取印章信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getSealByPDF(SealRequest request)
        {
            // Builds the body from every property of the request through ObjectUtil.ObjectToMap
            // and calls no checkParam, so no field is required here.
            MinonorSaaSObject obj = new MinonorSaaSObject();
            if (request == null)
            {
                return setErrorRequest(obj);
            }
            Dictionary<string, object> paraBody = ObjectUtil.ObjectToMap(request);
            string result = post(DCConfig.getSealByPDF, paraBody);
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            JObject frame = getFrameHeader(obj, header, result);
            if (frame != null && toStringValueReturnEnum("成功").Equals(header.getCode()))
            {
                JObject custom = JObject.Parse(frame["custom"].ToString());
                SealObject data = new SealObject();
                // seal, person_seal and sign are each read from "custom" as strings.
                data.setSeal(getString("seal", custom));
                data.setPerson_seal(getString("person_seal", custom));
                data.setSign(getString("sign", custom));
                obj.setSealObject(data);
            }
            return obj;                
        }

        /// <summary>
        /// 文档互转
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject mutualConversionWithPDFAndWord(MutualConversionWithPDFAndWordRequest request)
        {
            // Starts a document conversion. The file is either uploaded from a local path or left
            // for the service to download from fileurl.
            MinonorSaaSObject obj = new MinonorSaaSObject();
            if (request == null)
            {
                return setErrorRequest(obj);
            }
            Dictionary<string, object> paraBody = new Dictionary<string, object>();
            // conversionguid is required; getConversionPDFOrWord later queries by it.
            paraBody.Add("conversionguid", request.getConversionguid());
            paraBody.Add("conversiontype", request.getConversiontype());
            paraBody.Add("filetype", request.getFiletype());
            string errMsg = checkParam(paraBody);
            if (!string.IsNullOrEmpty(errMsg))
            {
                obj.setHeader(getHeader(errMsg, "param"));
                return obj;
            }
            string result = "";
            #region 新增url下载支持
            string fileurl = request.getFileurl();
            // With no fileurl, the file at getFilepath is uploaded. With a fileurl, only that
            // address is sent as a body field and no file goes along.
            if (string.IsNullOrEmpty(fileurl))
            {
                result = postEncrypted(DCConfig.mutualConversionWithPDFAndWord, paraBody, request.getFilepath());
            }
            else
            {
                paraBody.Add("fileurl", fileurl);
                result = post(DCConfig.mutualConversionWithPDFAndWord, paraBody);
            }
            #endregion
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            // Only the header is read; the download address comes from getConversionPDFOrWord.
            getFrameHeader(obj, header, result);
            return obj;
        }

        /// <summary>
        /// 获取异步文档互转下载信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getConversionPDFOrWord(MutualConversionWithPDFAndWordRequest request)
        {
            // Fetches the download address of a conversion started by
            // mutualConversionWithPDFAndWord, keyed by conversionguid.
            MinonorSaaSObject obj = new MinonorSaaSObject();
            if (request == null)
            {
                return setErrorRequest(obj);
            }
            Dictionary<string, object> paraBody = new Dictionary<string, object>();
            paraBody.Add("conversionguid", request.getConversionguid());
            string errMsg = checkParam(paraBody);
            if (!string.IsNullOrEmpty(errMsg))
            {
                obj.setHeader(getHeader(errMsg, "param"));
                return obj;
            }
            string result = post(DCConfig.getConversionPDFOrWord, paraBody);
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            JObject frame = getFrameHeader(obj, header, result);
            if (isSuccess(frame, header))
            {
                JObject custom = JObject.Parse(frame["custom"].ToString());
                ConversionPDFOrWordObject data = new ConversionPDFOrWordObject();
                // downloadurl is the only field taken from "custom".
                data.setDownloadurl(getString("downloadurl", custom));
                obj.setConversionPDFOrWordObject(data);
            }
            return obj;
        }
        /// <summary>
        /// 招投标文件检测系统申请交易智检接口
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject tbFileCheck(TBFileCheckApplyRequest request)
        {
            // Submits a bid file for inspection; the reply's applyguid is the key used by
            // getTBFileCheckPointList and getTBFileCheckResult.
            MinonorSaaSObject obj = new MinonorSaaSObject();
            if (request == null)
            {
                return setErrorRequest(obj);
            }
            // All four keys below, and the extinfo added next, pass through checkParam.
            Dictionary<string, object> paraBody = new Dictionary<string, object>
            {
                {"fileguid",request.getFileguid()},
                {"filename",request.getFilename()},
                {"filetype",request.getFiletype()},
                {"uploadtype",request.getUploadtype()}
            };

            // The unit name and credit code are packed into a JObject and sent as its JSON text
            // under "extinfo". getExtinfo is read twice, so it must not be null.
            JObject extinfo = new JObject();
            extinfo["danweiname"] = request.getExtinfo().getDanweiname();
            extinfo["unifiedsocialcreditcode"] = request.getExtinfo().getUnifiedsocialcreditcode();
            paraBody.Add("extinfo", extinfo.ToString());

            string errMsg = checkParam(paraBody);
            if (StringUtil.isNotBlank(errMsg))
            {
                obj.setHeader(getHeader(errMsg, "param"));
                return obj;
            }
            // When the upload type matches neither map value, no request is sent and the empty
            // result goes to getFrameHeader as is.
            string result = "";
            // For the "附件路径" upload type, getUrl is used as the file path that postEncrypted
            // uploads.
            if (SaaSEnum.UploadType.UploadTypeMap["附件路径"].ToString().Equals(request.getUploadtype()))
            {
                if (StringUtil.isBlank(request.getUrl()))
                {
                    obj.setHeader(getHeader("附件路径参数不能为空！", "param"));
                    return obj;
                }               
                result = postEncrypted(DCConfig.tbFileCheck, paraBody, request.getUrl());
            }
            // For the "下载地址" upload type, the address is sent as the "url" field and no file is
            // uploaded.
            if (SaaSEnum.UploadType.UploadTypeMap["下载地址"].ToString().Equals(request.getUploadtype()))
            {
                if (StringUtil.isBlank(request.getUrl()))
                {
                    obj.setHeader(getHeader("附件下载地址参数不能为空！", "param"));
                    return obj;
                }
                paraBody.Add("url", request.getUrl());
                result = post(DCConfig.tbFileCheck, paraBody);
            }
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            JObject frame = getFrameHeader(obj, header, result);
            // On success only "applyguid" is read, into a single TBFileCheckApplyInfoObject.
            if (isSuccess(frame, header))
            {
                JObject custom = JObject.Parse(frame["custom"].ToString());
                TBFileCheckApplyInfoObject data = new TBFileCheckApplyInfoObject();
                data.setApplyguid(getString("applyguid", custom));
                obj.setTbFileCheckApplyInfoObject(data);
            }
            return obj;
        }

        /// <summary>
        /// 按附件GUID查询该附件下的检测过程信息（适配招投标定制版服务）
        /// </summary>
        /// <returns></returns>
        public MinonorSaaSObject getTBFileCheckList(TBFileCheckApplyRequest request)
        {
            // Lists the inspection requests made for one fileguid.
            MinonorSaaSObject obj = new MinonorSaaSObject();
            if (request == null)
            {
                return setErrorRequest(obj);
            }
            Dictionary<string, object> paraBody = new Dictionary<string, object>
            {
                {"fileguid",request.getFileguid()}
            };
            string errMsg = checkParam(paraBody);
            if (StringUtil.isNotBlank(errMsg))
            {
                obj.setHeader(getHeader(errMsg, "param"));
                return obj;
            }
            string result = post(DCConfig.getTBFileCheckList, paraBody);
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            JObject frame = getFrameHeader(obj, header, result);
            if (isSuccess(frame, header))
            {
                JObject custom = JObject.Parse(frame["custom"].ToString());
                // Without "data", the list stays unset even though the header reports success.
                if (custom["data"] != null)
                {
                    JArray array = JArray.Parse(custom["data"].ToString());
                    TBFileCheckApplyInfoObject data;
                    List<TBFileCheckApplyInfoObject> list = new List<TBFileCheckApplyInfoObject>();
                    // Each element yields applyguid, applydate, filename and checkstatus.
                    for (int i = 0; i < array.Count; i++)
                    {
                        JObject json = JObject.Parse(array[i].ToString());
                        data = new TBFileCheckApplyInfoObject();
                        data.setApplyguid(getString("applyguid", json));
                        data.setApplydate(getString("applydate", json));
                        data.setFilename(getString("filename", json));
                        data.setCheckstatus(getString("checkstatus", json));
                        list.Add(data);
                    }
                    obj.setTbFileCheckApplyInfoObjects(list);
                }
            }
            return obj;
        }

        /// <summary>
        /// 按批次GUID查询招投标检测点信息（适配招投标定制版服务）
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getTBFileCheckPointList(TBFileCheckPointRequest request)
        {
            // Lists the check points for one applyguid, the key returned by tbFileCheck.
            MinonorSaaSObject obj = new MinonorSaaSObject();
            if (request == null)
            {
                return setErrorRequest(obj);
            }
            Dictionary<string, object> paraBody = new Dictionary<string, object>
            {
                {"applyguid",request.getApplyguid()}
            };
            string errMsg = checkParam(paraBody);
            if (StringUtil.isNotBlank(errMsg))
            {
                obj.setHeader(getHeader(errMsg, "param"));
                return obj;
            }
            string result = post(DCConfig.getTBFileCheckPointList, paraBody);
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            JObject frame = getFrameHeader(obj, header, result);
            if (isSuccess(frame, header))
            {
                JObject custom = JObject.Parse(frame["custom"].ToString());
                if (custom["data"] != null)
                {
                    JArray array = JArray.Parse(custom["data"].ToString());
                    // One container per reply holds the point list plus the applyguid and
                    // platformcode read from the outer "custom" object.
                    TBFileCheckPointListObject data = new TBFileCheckPointListObject();
                    TBFileCheckPointInfoObject list;
                    List<TBFileCheckPointInfoObject> dataList = new List<TBFileCheckPointInfoObject>();
                    // Each element yields a check point's guid, name and status.
                    for (int i = 0; i < array.Count; i++)
                    {
                        JObject json = JObject.Parse(array[i].ToString());
                        list = new TBFileCheckPointInfoObject();
                        list.setCheckpointguid(getString("checkpointguid", json));
                        list.setCheckpointname(getString("checkpointname", json));
                        list.setCheckstatus(getString("checkstatus", json));
                        dataList.Add(list);
                    }
                    data.setApplyguid(getString("applyguid", custom));
                    data.setPlatformcode(getString("platformcode", custom));
                    data.setCheckPointInfoObjects(dataList);
                    obj.setTbFileCheckPointListObject(data);
                }
            }
            return obj;
        }

        /// <summary>
        /// 拉取交易智检招投标定制版检测结果
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getTBFileCheckResult(TBFileCheckResultRequest request)
        {
            // Reads the check results for one applyguid, optionally narrowed to a single check
            // point.
            MinonorSaaSObject obj = new MinonorSaaSObject();
            if (request == null)
            {
                return setErrorRequest(obj);
            }
            Dictionary<string, object> paraBody = new Dictionary<string, object>
            {
                {"applyguid",request.getApplyguid()}
            };
            string errMsg = checkParam(paraBody);
            if (StringUtil.isNotBlank(errMsg))
            {
                obj.setHeader(getHeader(errMsg, "param"));
                return obj;
            }
            // checkpointguid is added after validation, so it is optional and is sent even when
            // null.
            paraBody.Add("checkpointguid", request.getCheckpointguid());
            string result = post(DCConfig.getTBFileCheckResult, paraBody);
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            JObject frame = getFrameHeader(obj, header, result);
            if (isSuccess(frame, header))
            {
                JObject custom = JObject.Parse(frame["custom"].ToString());
                if (custom["data"] != null)
                {
                    JArray array = JArray.Parse(custom["data"].ToString());
                    TBFileCheckResultListObject data = new TBFileCheckResultListObject();
                    TBFileCheckResultInfoObject list = null;
                    List<TBFileCheckResultInfoObject> dataList = new List<TBFileCheckResultInfoObject>();
                    for (int i = 0; i < array.Count; i++)
                    {
                        JObject json = JObject.Parse(array[i].ToString());
                        list = new TBFileCheckResultInfoObject();
                        list.setCheckpointname(getString("checkpointname", json));
                        list.setCheckpointguid(getString("checkpointguid", json));
                        // abnormalcontentlist is kept as a string and not parsed further.
                        list.setAbnormalcontentlist(getString("abnormalcontentlist", json));
                        dataList.Add(list);
                    }
                    data.setApplyguid(getString("applyguid", custom));
                    data.setPlatformcode(getString("platformcode", custom));
                    data.setCheckResultInfoObjects(dataList);
                    obj.setTbFileCheckResultListObject(data);
                }
            }
            return obj;
        }

        /// <summary>
        /// 投标问题人脸识别
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject compareFace(CompareFaceRequest request)
        {
            // Compares two face images, sent either as inline Base64 data or as two URLs; the
            // request is not checked for null here.
            MinonorSaaSObject obj = new MinonorSaaSObject();
            Dictionary<string,object> paraBody = new Dictionary<string,object>();
            string result = "";
            // Inline data is used only when both Base64 images are present. If one is missing, the
            // URL branch runs instead.
            if (StringUtil.isNotBlank(request.getImagebase64a()) && StringUtil.isNotBlank(request.getImagebase64b()))
            {
                JObject json = new JObject();
                json.Add("imagea", request.getImagebase64a());
                json.Add("imageb", request.getImagebase64b());
                // Both images are wrapped in one JSON object, which is then UTF-8 encoded and
                // uploaded as bytes.
                string jsonfilevalue = JsonConvert.SerializeObject(json);

                byte[] bytes = Encoding.UTF8.GetBytes(jsonfilevalue);

                // The body stays empty, and a freshly generated GUID string is passed as the last
                // argument of this byte-array postEncrypted overload.
                result = postEncrypted(DCConfig.compareFaceDat, paraBody, bytes, Guid.NewGuid().ToString());
            }
            else {
                // The URLs are sent as plain fields with no upload; the method does not check them
                // for blank values.
                paraBody.Add("imageurla", request.getImageurla());
                paraBody.Add("imageurlb", request.getImageurlb());
                result = post(DCConfig.compareFaceDat, paraBody);
            }
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            JObject frame = getFrameHeader(obj, header, result);
            if (isSuccess(frame, header))
            {
                JObject custom = JObject.Parse(frame["custom"].ToString());
                // setBaseData receives the parsed "custom" before the comparison result is read
                // from it.
                setBaseData(obj, custom);
                CompareFaceObject data = new CompareFaceObject();
                data.setResult(getString("result", custom));
                obj.setCompareFaceObject(data);
            }
            return obj;
        }
        /// <summary>
        /// 获取预审批复特征
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getPFDInfo(TPAssistBidPFDRequest request)
        {
            // Sends projectguid and assessitemcode with no null check or checkParam, so any
            // missing value is passed through to the body.
            MinonorSaaSObject obj = new MinonorSaaSObject();
            Dictionary<string, object> paraBody = new Dictionary<string, object>();
            paraBody.Add("projectguid", request.getProjectguid());
            paraBody.Add("assessitemcode", request.getAssessitemcode());

            string result = post(DCConfig.getPFDInfo, paraBody);
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            JObject frame = getFrameHeader(obj, header, result);
            if (isSuccess(frame, header))
            {
                JObject custom = JObject.Parse(frame["custom"].ToString());
                setBaseData(obj, custom);
                TPAssistBidPFDObject data = new TPAssistBidPFDObject();
                data.setEnable(getString("enable", custom));
                // "pfd" is parsed as a JArray, so the reply must hold an array under that key.
                data.setPFDInfo(JArray.Parse(custom["pfd"].ToString()));
                obj.setTpassistBidPFDObject(data);
            }
            return obj;
        }
        /// <summary>
        /// 计算预审批复特征值
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject calFormualData(TPAssistBidCalRequest request)
        {
            // All seven keys are required; the datakey sent here is the one getFormualData takes.
            MinonorSaaSObject obj = new MinonorSaaSObject();
            if (request == null)
            {
                return setErrorRequest(obj);
            }
            Dictionary<string, object> paraBody = new Dictionary<string, object>();
            paraBody.Add("datakey", request.getDatakey());
            paraBody.Add("projectguid", request.getProjectguid());
            paraBody.Add("bidsectionguid", request.getBidsectionguid());
            paraBody.Add("tenderguid", request.getTenderguid());
            paraBody.Add("assessstructuredata", request.getAssessstructuredata());
            paraBody.Add("assessatomevaldata", request.getAssessatomevaldata());
            paraBody.Add("assessitemcode", request.getAssessitemcode());
            string errMsg = checkParam(paraBody);
            if (StringUtil.isNotBlank(errMsg))
            {
                obj.setHeader(getHeader(errMsg, "param"));
                return obj;
            }
            string result = post(DCConfig.calFormualData, paraBody);
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            JObject frame = getFrameHeader(obj, header, result);
            if (isSuccess(frame, header))
            {
                JObject custom = JObject.Parse(frame["custom"].ToString());
                TPAssistBidCalObject data = new TPAssistBidCalObject();
                // The whole "custom" object is stored as JSON text and not mapped to fields.
                data.setData(custom.ToString());
                obj.setTpassistBidCalObject(data);
            }
            return obj;
        }
        /// <summary>
        /// 获取计算预审批复特征值
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getFormualData(TPAssistBidCalRequest request)
        {
            // Reads back calculation data by datakey alone, into the same TPAssistBidCalObject
            // type that calFormualData fills.
            MinonorSaaSObject obj = new MinonorSaaSObject();
            if (request == null)
            {
                return setErrorRequest(obj);
            }
            Dictionary<string, object> paraBody = new Dictionary<string, object>();
            paraBody.Add("datakey", request.getDatakey());
            string errMsg = checkParam(paraBody);
            if (StringUtil.isNotBlank(errMsg))
            {
                obj.setHeader(getHeader(errMsg, "param"));
                return obj;
            }
            string result = post(DCConfig.getFormualData, paraBody);
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            JObject frame = getFrameHeader(obj, header, result);
            if (isSuccess(frame, header))
            {
                JObject custom = JObject.Parse(frame["custom"].ToString());
                TPAssistBidCalObject data = new TPAssistBidCalObject();
                // As in calFormualData, the entire "custom" object is kept as a string.
                data.setData(custom.ToString());
                obj.setTpassistBidCalObject(data);
            }
            return obj;
        }
        /// <summary>
        /// 获取执法单位、行业主管、投诉举报专家排名文件相关信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getZbKeyInfoFile(BZExcelRequest request)
        {
            // Fetches file content for one fileguid, which is the only required key.
            MinonorSaaSObject obj = new MinonorSaaSObject();
            if (request == null)
            {
                return setErrorRequest(obj);
            }
            Dictionary<string, object> paraBody = new Dictionary<string, object>();
            paraBody.Add("fileguid", request.getFileguid());
            string errMsg = checkParam(paraBody);
            if (StringUtil.isNotBlank(errMsg))
            {
                obj.setHeader(getHeader(errMsg, "param"));
                return obj;
            }
                string result = post(DCConfig.getZbKeyInfoFile, paraBody);
            MinonorSaaSHeader header = new MinonorSaaSHeader();
            JObject frame = getFrameHeader(obj, header, result);
            if (isSuccess(frame, header))
            {
                // The "custom" value is kept as raw text; unlike most methods here, it is not
                // parsed as JSON first.
                string fileContent = frame["custom"].ToString();
                BZExcelObject data = new BZExcelObject();
                data.setFileContent(fileContent);
                obj.setBZExcelObject(data);
            }
            return obj;                  
        }
    }
}
