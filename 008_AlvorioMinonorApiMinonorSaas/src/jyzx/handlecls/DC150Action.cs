/*
 * Maps one response page into an EnterpriseObject whose items each carry a ChainCertInfo record
 * and its attachments. The totals are copied from "custom". Its "list" is decrypted with appSecret
 * and iv and parsed into an array. Each element then supplies its "data" record and its
 * "attachlist", and the inherited getAttachListObject converts the attachlist.
 */
using Alvorio.Minonor.Api.MinonorSaas.chain.domain;
using Alvorio.Minonor.Api.MinonorSaas.domain;
using Alvorio.Minonor.Api.MinonorSaas.model;
using Alvorio.Minonor.Api.MinonorSaas.util;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Alvorio.Minonor.Api.MinonorSaas.jyzx.handlecls
{
    public class DC150Action : DCBaseAction
    {
        public override EnterpriseObject getEnterpriseObject(JObject obj, string appSecret,string iv)
        {
            EnterpriseObject enterpriseObject = new EnterpriseObject();

            JObject listObj = JObject.Parse(obj["custom"].ToString());

            string totalcount = listObj["totalcount"].ToString();
            string totalpage = listObj["totalpage"].ToString();
            enterpriseObject.setTotalCount(totalcount);
            enterpriseObject.setTotalPage(totalpage);

            // The "list" value is ciphertext that depends on appSecret and iv. The decrypted
            // result must be JSON array text before any item can be read.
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
                    ChainCertInfo chainCertInfo = JsonUtil.jsonToObject<ChainCertInfo>(dataObj.ToString());
                    enterpriseListItem.setCertInfo(chainCertInfo);

                    JArray attachList = JArray.Parse(itemObj["attachlist"].ToString());

                    // Attachments are mapped by the base class, so one attachment entry without
                    // "data" or "attachstream" fails the whole page.
                    enterpriseListItem.setAttachListObjects(getAttachListObject(attachList));
                    enterpriseLists.Add(enterpriseListItem);
                }
                enterpriseObject.setEnterpriseLists(enterpriseLists);
            }
            return enterpriseObject;
        }
    }
}
