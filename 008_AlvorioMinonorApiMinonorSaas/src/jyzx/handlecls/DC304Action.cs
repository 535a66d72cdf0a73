/*
 * Produces an EnterpriseObject from one response page whose items each carry a ChainAwardInfo
 * record plus attachments. The totals are read from "custom". The encrypted "list" there is
 * decrypted with appSecret and iv and parsed as an array. Each element's "data" is deserialized,
 * and its "attachlist" is mapped by the inherited getAttachListObject.
 */
using Alvorio.Minonor.Api.MinonorSaas.chain.domain;
using Alvorio.Minonor.Api.MinonorSaas.domain;
using Alvorio.Minonor.Api.MinonorSaas.model;
using Alvorio.Minonor.Api.MinonorSaas.util;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Alvorio.Minonor.Api.MinonorSaas.jyzx.handlecls
{
    public class DC304Action : DCBaseAction
    {
        public override EnterpriseObject getEnterpriseObject(JObject obj, string appSecret,string iv)
        {
            EnterpriseObject enterpriseObject = new EnterpriseObject();

            JObject listObj = JObject.Parse(obj["custom"].ToString());

            string totalcount = listObj["totalcount"].ToString();
            string totalpage = listObj["totalpage"].ToString();
            enterpriseObject.setTotalCount(totalcount);
            enterpriseObject.setTotalPage(totalpage);

            // Decryption comes after the totals are stored. If it fails, or if its output is not
            // array text, the exception leaves the method without returning anything.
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
                    ChainAwardInfo chainAwardInfo = JsonUtil.jsonToObject<ChainAwardInfo>(dataObj.ToString());
                    enterpriseListItem.setAwardInfo(chainAwardInfo);

                    // "attachlist" is re-parsed from text. If its value is not a JSON array,
                    // JArray.Parse throws and the page fails.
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
