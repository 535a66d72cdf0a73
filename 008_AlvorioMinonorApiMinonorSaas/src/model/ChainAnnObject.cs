/*
 * Holds one page of GongGaoInfo entries with its totalpage and totalcount, each set independently
 * through its own setter.
 */
using Alvorio.Minonor.Api.MinonorSaas.domain;
using Alvorio.Minonor.Api.MinonorSaas.util;
using System.Collections.Generic;

namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class ChainAnnObject
    {
        /// <summary>
        /// setGonggao keeps the caller's list reference, so later changes to that list show through
        /// getGonggao.
        /// </summary>
        private List<GongGaoInfo> gonggao;
        /// <summary>
        /// Not derived from the list; both counters default to 0 and the caller keeps them
        /// consistent.
        /// </summary>
        private int totalpage;
        private int totalcount;

        public List<GongGaoInfo> getGonggao()
        {
            return gonggao;
        }

        public void setGonggao(List<GongGaoInfo> gonggao)
        {
            this.gonggao = gonggao;
        }

        public int getTotalpage()
        {
            return totalpage;
        }

        public void setTotalpage(int totalpage)
        {
            this.totalpage = totalpage;
        }

        public int getTotalcount()
        {
            return totalcount;
        }

        public void setTotalcount(int totalcount)
        {
            this.totalcount = totalcount;
        }
    }
}
