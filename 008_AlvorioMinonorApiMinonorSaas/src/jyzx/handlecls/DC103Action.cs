/*
 * Maps one response page into an EnterpriseObject whose items each hold a ChainZiZhiInfo record
 * plus attachments. The steps run in a fixed order: read the totals from "custom", decrypt its
 * "list" with appSecret and iv, and parse that as an array. Each element's "data" is then
 * deserialized, and its "attachlist" is passed to the inherited getAttachListObject.
 */
using Alvorio.Minonor.Api.MinonorSaas.chain.domain;
using Alvorio.Minonor.Api.MinonorSaas.domain;
using Alvorio.Minonor.Api.MinonorSaas.model;
using Alvorio.Minonor.Api.MinonorSaas.util;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Alvorio.Minonor.Api.MinonorSaas.jyzx.handlecls
{
    public class DC103Action : DCBaseAction
    {
        public override EnterpriseObject getEnterpriseObject(JObject obj, string appSecret,string iv)
        {
            EnterpriseObject enterpriseObject = new EnterpriseObject();

            // obj must contain a "custom" key whose text is a JSON object. If the key is missing,
            // the indexer yields null and ToString throws a NullReferenceException.
            JObject listObj = JObject.Parse(obj["custom"].ToString());

            string totalcount = listObj["totalcount"].ToString();
            string totalpage = listObj["totalpage"].ToString();
            enterpriseObject.setTotalCount(totalcount);
            enterpriseObject.setTotalPage(totalpage);

            // Decryption runs only after the totals are stored. A failure here or in parsing
            // propagates out of the method, so the caller never receives a partly filled object.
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
                    ChainZiZhiInfo chainZiZhiInfo = JsonUtil.jsonToObject<ChainZiZhiInfo>(dataObj.ToString());
                    enterpriseListItem.setZizhi(chainZiZhiInfo);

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
