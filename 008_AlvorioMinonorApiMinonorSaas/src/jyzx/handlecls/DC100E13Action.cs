/*
 * Turns one paged response into an EnterpriseObject whose entries carry the E13 form of the base
 * record. The paging counters come from custom, and its list is decrypted with appSecret and iv
 * into a JSON array. Each entry becomes an EnterpriseList holding the data block as
 * ChainLeaglPersonBaseE13 plus its converted attachlist.
 */
using System;
using System.Collections.Generic;
using Alvorio.Minonor.Api.MinonorSaas.domain;
using Alvorio.Minonor.Api.MinonorSaas.model;
using Alvorio.Minonor.Api.MinonorSaas.util;
using Newtonsoft.Json.Linq;
using Alvorio.Minonor.Api.MinonorSaas.chain.domain;

namespace Alvorio.Minonor.Api.MinonorSaas.jyzx.handlecls
{
    public class DC100E13Action : DCBaseAction
    {
        public override EnterpriseObject getEnterpriseObject(JObject obj, String appSecret, String iv)
        {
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
            // On an empty array setEnterpriseLists is never called, so the result carries only the
            // two counters.
            if (data != null && data.Count > 0)
            {
                List<EnterpriseList> enterpriseLists = new List<EnterpriseList>();
                for (int i = 0; i < data.Count; i++)
                {
                    EnterpriseList enterpriseList = new EnterpriseList();
                    //子集   单位投标人
                    JObject entjson = JObject.Parse(data[i].ToString());
                    JObject jyjson = JObject.Parse(entjson["data"].ToString());
                    // The data block maps to ChainLeaglPersonBaseE13 and goes through
                    // setLeaglPersonBaseE13, so this method fills the E13 slot rather than the one
                    // setLeaglPersonBase sets.
                    ChainLeaglPersonBaseE13 chainLeaglPersonBase = JsonUtil.jsonToObject<ChainLeaglPersonBaseE13>(jyjson.ToString());
                    //投标人基础信息
                    enterpriseList.setLeaglPersonBaseE13(chainLeaglPersonBase);
                    //根据不同的type 区分对应的子情类型列表
                    JArray attachListJson = JArray.Parse(entjson["attachlist"].ToString());

                    enterpriseList.setAttachListObjects(getAttachListObject(attachListJson));

                    enterpriseLists.Add(enterpriseList);
                }
                enterpriseObject.setEnterpriseLists(enterpriseLists);
            }
            return enterpriseObject;
        }
    }
}
