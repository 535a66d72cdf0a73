/*
 * Builds an EnterpriseObject from one response page, with each item carrying a
 * ChainCreditEvaluation record and its attachments. "custom" provides the totals and an encrypted
 * "list". That list is decrypted with appSecret and iv, parsed as a JSON array, and processed
 * element by element, and attachments are handed to the inherited getAttachListObject.
 */
using Alvorio.Minonor.Api.MinonorSaas.chain.domain;
using Alvorio.Minonor.Api.MinonorSaas.domain;
using Alvorio.Minonor.Api.MinonorSaas.model;
using Alvorio.Minonor.Api.MinonorSaas.util;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Alvorio.Minonor.Api.MinonorSaas.jyzx.handlecls
{
    public class DC122Action : DCBaseAction
    {
        public override EnterpriseObject getEnterpriseObject(JObject obj, string appSecret,string iv)
        {
            EnterpriseObject enterpriseObject = new EnterpriseObject();

            // The whole page hangs off the "custom" key. Its value is re-parsed from text, so it
            // must be a JSON object or Parse throws.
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
                    ChainCreditEvaluation chainCreditEvaluation = JsonUtil.jsonToObject<ChainCreditEvaluation>(dataObj.ToString());
                    enterpriseListItem.setEvaluation(chainCreditEvaluation);

                    JArray attachList = JArray.Parse(itemObj["attachlist"].ToString());

                    enterpriseListItem.setAttachListObjects(getAttachListObject(attachList));
                    // Items are appended in the order of the decrypted array, so element 0 becomes
                    // the first entry and the order is kept for the caller.
                    enterpriseLists.Add(enterpriseListItem);
                }
                enterpriseObject.setEnterpriseLists(enterpriseLists);
            }
            return enterpriseObject;
        }
    }
}
