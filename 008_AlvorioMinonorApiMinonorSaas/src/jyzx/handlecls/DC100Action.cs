/*
 * Turns one paged response into an EnterpriseObject. The paging counters come from the custom
 * block, and the list inside it is decrypted with appSecret and iv into a JSON array. Each array
 * entry becomes an EnterpriseList that pairs its data block, mapped to ChainLeaglPersonBase, with
 * its converted attachlist.
 */
using System;
using Alvorio.Minonor.Api.MinonorSaas.domain;
using Alvorio.Minonor.Api.MinonorSaas.util;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using Alvorio.Minonor.Api.MinonorSaas.chain.domain;
using Alvorio.Minonor.Api.MinonorSaas.model;

namespace Alvorio.Minonor.Api.MinonorSaas.jyzx.handlecls
{
    public class DC100Action : DCBaseAction
    { 
        public override EnterpriseObject getEnterpriseObject(JObject obj, String appSecret, String iv) {
            EnterpriseObject enterpriseObject = new EnterpriseObject();
            // Parsing the ToString text accepts custom either as a nested object or as a JSON
            // string, because a string token prints its raw text. A missing custom, totalcount,
            // totalpage or list key throws on ToString.
            JObject customJson = JObject.Parse(obj["custom"].ToString());
            String totalcount = customJson["totalcount"].ToString();
            enterpriseObject.setTotalCount(totalcount);
            String totalpage = customJson["totalpage"].ToString();
            enterpriseObject.setTotalPage(totalpage);
            String dataLists = DCCryptoUtil.getSm4decrypt(customJson["list"].ToString(), appSecret, iv);
            JArray data = JArray.Parse(dataLists);
            // On an empty array setEnterpriseLists is never called, so the result carries the two
            // counters and whatever initial list value EnterpriseObject has.
            if (data != null && data.Count > 0)
            {
                List<EnterpriseList> enterpriseLists = new List<EnterpriseList>();
                for (int i = 0; i < data.Count; i++)
                {
                    EnterpriseList enterpriseList = new EnterpriseList();
                    //子集   单位投标人
                    JObject entjson = JObject.Parse(data[i].ToString());
                    JObject jyjson = JObject.Parse(entjson["data"].ToString());
                    ChainLeaglPersonBase chainLeaglPersonBase = JsonUtil.jsonToObject<ChainLeaglPersonBase>(jyjson.ToString());
                    //投标人基础信息
                    enterpriseList.setLeaglPersonBase(chainLeaglPersonBase);
                    //根据不同的type 区分对应的子情类型列表
                    JArray attachListJson = JArray.Parse(entjson["attachlist"].ToString());

                    // Attachment conversion is left to the inherited getAttachListObject, one call
                    // per entry.
                    enterpriseList.setAttachListObjects(getAttachListObject(attachListJson));

                    enterpriseLists.Add(enterpriseList);
                }
                enterpriseObject.setEnterpriseLists(enterpriseLists);
            }
            return enterpriseObject;
        }
    }
}
