/*
 * Converts one response page into an EnterpriseObject in which each item holds a
 * ChainUnitAchievements record and attachments. The totals come as text from "custom". Its "list"
 * is decrypted with appSecret and iv and parsed as a JSON array. Elements are processed in order,
 * with attachments passed to the inherited getAttachListObject.
 */
using System.Collections.Generic;
using Alvorio.Minonor.Api.MinonorSaas.chain.domain;
using Alvorio.Minonor.Api.MinonorSaas.domain;
using Alvorio.Minonor.Api.MinonorSaas.model;
using Alvorio.Minonor.Api.MinonorSaas.util;
using Newtonsoft.Json.Linq;

namespace Alvorio.Minonor.Api.MinonorSaas.jyzx.handlecls
{
    public class DC399Action : DCBaseAction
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
                    // The "data" object is serialized back to JSON text for JsonUtil.jsonToObject.
                    // The resulting record is stored through setUnitAchievement.
                    ChainUnitAchievements chainUnitAchievements = JsonUtil.jsonToObject<ChainUnitAchievements>(dataObj.ToString());
                    enterpriseListItem.setUnitAchievement(chainUnitAchievements);

                    JArray attachList = JArray.Parse(itemObj["attachlist"].ToString());

                    enterpriseListItem.setAttachListObjects(getAttachListObject(attachList));
                    // One entry is added per decrypted element. Four elements give four entries,
                    // and an exception in any element discards the whole result.
                    enterpriseLists.Add(enterpriseListItem);
                }
                enterpriseObject.setEnterpriseLists(enterpriseLists);
            }
            return enterpriseObject;
        }
    }
}
