/*
 * Reads one response page into an EnterpriseObject whose items each hold a ChainInfoDisclosure
 * record and attachments. Totals are taken as text from "custom". The encrypted "list" is
 * decrypted with appSecret and iv and parsed as an array. For each element, its "data" is
 * deserialized and its "attachlist" is mapped by the inherited getAttachListObject.
 */
using System.Collections.Generic;
using Alvorio.Minonor.Api.MinonorSaas.chain.domain;
using Alvorio.Minonor.Api.MinonorSaas.domain;
using Alvorio.Minonor.Api.MinonorSaas.model;
using Alvorio.Minonor.Api.MinonorSaas.util;
using Newtonsoft.Json.Linq;


namespace Alvorio.Minonor.Api.MinonorSaas.jyzx.handlecls
{
    public class DC121Action : DCBaseAction
    { 
        public override EnterpriseObject getEnterpriseObject(JObject obj, string appSecret,string iv)
        {
            EnterpriseObject enterpriseObject = new EnterpriseObject();

            JObject listObj = JObject.Parse(obj["custom"].ToString());

            string totalcount = listObj["totalcount"].ToString();
            string totalpage = listObj["totalpage"].ToString();
            enterpriseObject.setTotalCount(totalcount);
            enterpriseObject.setTotalPage(totalpage);

            // appSecret and iv are passed unchanged to DCCryptoUtil.getSm4decrypt. The decrypted
            // text must be a JSON array, or JArray.Parse throws.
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
                    ChainInfoDisclosure chainInfoDisclosure = JsonUtil.jsonToObject<ChainInfoDisclosure>(dataObj.ToString());
                    enterpriseListItem.setDisclosure(chainInfoDisclosure);

                    JArray attachList = JArray.Parse(itemObj["attachlist"].ToString());

                    enterpriseListItem.setAttachListObjects(getAttachListObject(attachList));
                    enterpriseLists.Add(enterpriseListItem);
                }
                // The list is assigned once, after every element has been mapped. If the array is
                // empty, no list is assigned and the object keeps only its totals.
                enterpriseObject.setEnterpriseLists(enterpriseLists);
            }
            return enterpriseObject;
        }
    }
}
