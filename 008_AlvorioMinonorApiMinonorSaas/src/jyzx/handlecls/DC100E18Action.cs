/*
 * Builds an EnterpriseObject from one response page, where each item carries a
 * ChainLeaglPersonBaseE18 record and its attachments. The "custom" object supplies the page totals
 * and an encrypted "list". That list is decrypted with appSecret and iv and parsed as a JSON
 * array. Each element's "data" and "attachlist" are then mapped in array order, and the
 * attachments go through the inherited getAttachListObject.
 */
using Alvorio.Minonor.Api.MinonorSaas.chain.domain;
using Alvorio.Minonor.Api.MinonorSaas.domain;
using Alvorio.Minonor.Api.MinonorSaas.model;
using Alvorio.Minonor.Api.MinonorSaas.util;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Alvorio.Minonor.Api.MinonorSaas.jyzx.handlecls
{
    public class DC100E18Action : DCBaseAction
    { 
         public override EnterpriseObject getEnterpriseObject(JObject obj, string appSecret,string iv)
        {
            EnterpriseObject enterpriseObject = new EnterpriseObject();

            JObject listObj = JObject.Parse(obj["custom"].ToString());

            // totalcount and totalpage are copied as text without parsing, so "25" stays "25". If
            // either key is missing, ToString throws before any decryption happens.
            string totalcount = listObj["totalcount"].ToString();
            string totalpage = listObj["totalpage"].ToString();
            enterpriseObject.setTotalCount(totalcount);
            enterpriseObject.setTotalPage(totalpage);

            string list = DCCryptoUtil.getSm4decrypt(listObj["list"].ToString(),appSecret,iv);
            JArray listArray = JArray.Parse(list);
            // If the decrypted array is empty, for example "[]", setEnterpriseLists is never
            // called and the returned object holds only the two totals.
            if (listArray != null && listArray.Count > 0)
            {
                List<EnterpriseList> enterpriseLists = new List<EnterpriseList>();
                for (int i = 0; i < listArray.Count; i++)
                {
                    EnterpriseList enterpriseListItem = new EnterpriseList();

                    JObject itemObj = JObject.Parse(listArray[i].ToString());

                    JObject dataObj = JObject.Parse(itemObj["data"].ToString());
                    ChainLeaglPersonBaseE18 chainLeaglPersonBaseE18 = JsonUtil.jsonToObject<ChainLeaglPersonBaseE18>(dataObj.ToString());
                    enterpriseListItem.setLeaglPersonBaseE18(chainLeaglPersonBaseE18);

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
