/*
 * Supplies the attachment mapping shared by the handler classes, plus a default
 * getEnterpriseObject for IDCEnterprise. getAttachListObject walks a JSON array of attachment
 * entries and builds one AttachListObject per entry. Each object holds an AttachInfo built from
 * the entry's "data" and also the raw "attachstream" text.
 */
using Alvorio.Minonor.Api.MinonorSaas.Base;
using Alvorio.Minonor.Api.MinonorSaas.domain;
using Alvorio.Minonor.Api.MinonorSaas.model;
using Alvorio.Minonor.Api.MinonorSaas.util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Alvorio.Minonor.Api.MinonorSaas.jyzx.handlecls
{
    public class DCBaseAction : IDCEnterprise
    {
        public List<AttachListObject> getAttachListObject(JArray attachList)
        {
            List<AttachListObject> attachListObjects = new List<AttachListObject>();
            // A null or empty array returns an empty list, never null, so callers can store the
            // result directly.
            if (attachList != null && attachList.Count > 0)
            {
                for (int i = 0; i < attachList.Count; i++)
                {
                    AttachListObject attachListObject = new AttachListObject();

                    JObject attachObj = JObject.Parse(attachList[i].ToString());

                    AttachInfo attachInfo = new AttachInfo();

                    JObject data = JObject.Parse(attachObj["data"].ToString());

                    // "data" must contain attachguid, attachcode and checkresult. A missing key
                    // makes ToString throw and aborts the whole list.
                    attachInfo.setAttachGuid(data["attachguid"].ToString());
                    attachInfo.setAttachCode(data["attachcode"].ToString());
                    // A checkresult given as an embedded object serializes back to JSON, while a
                    // string token yields its contents. That text is then deserialized into
                    // OCRCheckResult using JsonUtil.fieldSettings(null).
                    string checkresult = data["checkresult"].ToString();
                    OCRCheckResult ocrCheckResult = JsonConvert.DeserializeObject<OCRCheckResult>(checkresult, JsonUtil.fieldSettings(null));
                    attachInfo.setCheckResult(ocrCheckResult);

                    // attachstream is kept as the token's text, with no decoding, and is stored
                    // beside the AttachInfo.
                    string attachstream = attachObj["attachstream"].ToString();

                    attachListObject.setAttachInfo(attachInfo);
                    attachListObject.setAttachstream(attachstream);

                    attachListObjects.Add(attachListObject);
                }
            }
            return attachListObjects;
        }
        
        /// <summary>
        /// The base version returns null; the DC*Action classes each override it.
        /// </summary>
        public virtual EnterpriseObject getEnterpriseObject(JObject obj, string appSecret, string iv)
        {
            return null;
        }
    }
}
