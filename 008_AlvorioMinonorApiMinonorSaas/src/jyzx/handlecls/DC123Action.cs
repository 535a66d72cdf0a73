/*
 * Turns one response page into an EnterpriseObject whose items each hold a ChainPunishinfoPerson
 * record plus attachments. The totals are read as text from "custom". Its "list" is decrypted with
 * appSecret and iv and parsed as an array. Each element's "data" is deserialized, and its
 * "attachlist" goes through the inherited getAttachListObject.
 */
using Alvorio.Minonor.Api.MinonorSaas.chain.domain;
using Alvorio.Minonor.Api.MinonorSaas.domain;
using Alvorio.Minonor.Api.MinonorSaas.model;
using Alvorio.Minonor.Api.MinonorSaas.util;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Alvorio.Minonor.Api.MinonorSaas.jyzx.handlecls
{
    public class DC123Action : DCBaseAction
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
                // The list is created only when the decrypted array has elements. An array of 2
                // yields a list of 2 entries, and "[]" leaves the list unset.
                List<EnterpriseList> enterpriseLists = new List<EnterpriseList>();
                for (int i = 0; i < listArray.Count; i++)
                {
                    EnterpriseList enterpriseListItem = new EnterpriseList();

                    JObject itemObj = JObject.Parse(listArray[i].ToString());

                    // Every element must have a "data" key holding a JSON object. A missing key
                    // makes ToString throw and aborts the entire page.
                    JObject dataObj = JObject.Parse(itemObj["data"].ToString());
                    ChainPunishinfoPerson chainPunishinfoPerson = JsonUtil.jsonToObject<ChainPunishinfoPerson>(dataObj.ToString());
                    enterpriseListItem.setPunishInfoPerson(chainPunishinfoPerson);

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
