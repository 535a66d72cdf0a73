/*
 * Produces an EnterpriseObject from one response page in which each item carries a
 * ChainEnterpriseFinance record plus attachments. The page totals are read from "custom". Its
 * "list" is decrypted with appSecret and iv into a JSON array. Every element then contributes its
 * "data" record and its "attachlist", and the inherited getAttachListObject turns the attachlist
 * into attachment objects.
 */
using Alvorio.Minonor.Api.MinonorSaas.chain.domain;
using Alvorio.Minonor.Api.MinonorSaas.domain;
using Alvorio.Minonor.Api.MinonorSaas.model;
using Alvorio.Minonor.Api.MinonorSaas.util;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Alvorio.Minonor.Api.MinonorSaas.jyzx.handlecls
{
    public class DC120Action : DCBaseAction
    {
        public override EnterpriseObject getEnterpriseObject(JObject obj, string appSecret,string iv)
        {
            EnterpriseObject enterpriseObject = new EnterpriseObject();

            JObject listObj = JObject.Parse(obj["custom"].ToString());

            string totalcount = listObj["totalcount"].ToString();
            string totalpage = listObj["totalpage"].ToString();
            enterpriseObject.setTotalCount(totalcount);
            enterpriseObject.setTotalPage(totalpage);

            string list = DCCryptoUtil.getSm4decrypt(listObj["list"].ToString(),appSecret,iv);
            JArray listArray = JArray.Parse(list);
            if (listArray != null && listArray.Count > 0)
            {
                List<EnterpriseList> enterpriseLists = new List<EnterpriseList>();
                for (int i = 0; i < listArray.Count; i++)
                {
                    EnterpriseList enterpriseListItem = new EnterpriseList();

                    JObject itemObj = JObject.Parse(listArray[i].ToString());

                    JObject dataObj = JObject.Parse(itemObj["data"].ToString());
                    // The "data" object is turned back into a JSON string because
                    // JsonUtil.jsonToObject is called with text, not with a token.
                    ChainEnterpriseFinance chainEnterpriseFinance = JsonUtil.jsonToObject<ChainEnterpriseFinance>(dataObj.ToString());
                    enterpriseListItem.setEnterpriseFinance(chainEnterpriseFinance);

                    // Every element must have an "attachlist" key holding a JSON array. An empty
                    // array still yields an empty attachment list rather than null.
                    JArray attachList = JArray.Parse(itemObj["attachlist"].ToString());

                    enterpriseListItem.setAttachListObjects(getAttachListObject(attachList));
                    enterpriseLists.Add(enterpriseListItem);
                }
                enterpriseObject.setEnterpriseLists(enterpriseLists);
            }
            return enterpriseObject;
        }
    }
}
