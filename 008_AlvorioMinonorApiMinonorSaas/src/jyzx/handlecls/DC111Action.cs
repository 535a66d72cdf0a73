/*
 * Converts one response page into an EnterpriseObject with one entry per decrypted element, each
 * holding a ChainQualiPersonBase record and its attachments. The totals come straight from
 * "custom". The "list" there is decrypted with appSecret and iv, parsed as a JSON array, and
 * walked in order, and attachment mapping is left to the inherited getAttachListObject.
 */
using Alvorio.Minonor.Api.MinonorSaas.chain.domain;
using Alvorio.Minonor.Api.MinonorSaas.domain;
using Alvorio.Minonor.Api.MinonorSaas.model;
using Alvorio.Minonor.Api.MinonorSaas.util;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Alvorio.Minonor.Api.MinonorSaas.jyzx.handlecls
{
    public class DC111Action : DCBaseAction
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
                    // A fresh EnterpriseList is created for each element, so three decrypted
                    // elements give three entries in the same order.
                    EnterpriseList enterpriseListItem = new EnterpriseList();

                    // Each element is re-parsed from its text as a JObject. An element that is not
                    // a JSON object makes Parse throw, which ends the whole call.
                    JObject itemObj = JObject.Parse(listArray[i].ToString());

                    JObject dataObj = JObject.Parse(itemObj["data"].ToString());
                    ChainQualiPersonBase chainQualiPersonBase = JsonUtil.jsonToObject<ChainQualiPersonBase>(dataObj.ToString());
                    enterpriseListItem.setQualiPerson(chainQualiPersonBase);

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
