/*
 * Holds one page of EnterpriseList entries with totalCount and totalPage, which are kept as
 * strings rather than numbers.
 */
using Alvorio.Minonor.Api.MinonorSaas.domain;
using System.Collections.Generic;

namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class EnterpriseObject
    {
        /// <summary>
        /// Strings, so a consumer must parse them before arithmetic, and nothing checks they match
        /// the list.
        /// </summary>
        private string totalCount;
        private string totalPage;
        private List<EnterpriseList> EnterpriseLists;

        public string getTotalCount()
        {
            return totalCount;
        }

        public void setTotalCount(string totalCount)
        {
            this.totalCount = totalCount;
        }

        public string getTotalPage()
        {
            return totalPage;
        }

        public void setTotalPage(string totalPage)
        {
            this.totalPage = totalPage;
        }

        public List<EnterpriseList> getEnterpriseLists()
        {
            return EnterpriseLists;
        }

        /// <summary>
        /// Assigns without this. because the field's capitalized name differs from the parameter's.
        /// </summary>
        public void setEnterpriseLists(List<EnterpriseList> enterpriseLists)
        {
            EnterpriseLists = enterpriseLists;
        }

    }
}
