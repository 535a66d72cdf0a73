/*
 * Collects the paging and filter values for a ChainAnn list query: pageindex and pagesize, a
 * gonggaotitle text, a publicstarttime to publicendtime window, an areacode and a
 * platformcodesearch value. Every setter stores its value as given, so any range checks belong to
 * the code that consumes the request.
 */
using Alvorio.Minonor.Api.MinonorSaas.domain;
using Alvorio.Minonor.Api.MinonorSaas.util;
using System;

namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class ChainAnnRequest
    {
        /// <summary>
        /// No range check is made here, so 0, negative values or a zero pagesize are all accepted
        /// and left to the consumer.
        /// </summary>
        private int pageindex;
        private int pagesize;
        private String gonggaotitle;
        /// <summary>
        /// Both bounds are DateTime values that default to DateTime.MinValue when unset, and
        /// nothing enforces publicstarttime being before publicendtime.
        /// </summary>
        private DateTime publicstarttime;
        private DateTime publicendtime;
        private String areacode;
        private String platformcodesearch;

        public int getPageindex()
        {
            return pageindex;
        }

        public void setPageindex(int pageindex)
        {
            this.pageindex = pageindex;
        }

        public int getPagesize()
        {
            return pagesize;
        }

        public void setPagesize(int pagesize)
        {
            this.pagesize = pagesize;
        }

        public String getGonggaotitle()
        {
            return gonggaotitle;
        }

        public void setGonggaotitle(String gonggaotitle)
        {
            this.gonggaotitle = gonggaotitle;
        }

        public DateTime getPublicstarttime()
        {
            return publicstarttime;
        }

        public void setPublicstarttime(DateTime publicstarttime)
        {
            this.publicstarttime = publicstarttime;
        }

        public DateTime getPublicendtime()
        {
            return publicendtime;
        }

        public void setPublicendtime(DateTime publicendtime)
        {
            this.publicendtime = publicendtime;
        }

        public String getAreacode()
        {
            return areacode;
        }

        public void setAreacode(String areacode)
        {
            this.areacode = areacode;
        }

        public String getPlatformcodesearch()
        {
            return platformcodesearch;
        }

        public void setPlatformcodesearch(String platformcodesearch)
        {
            this.platformcodesearch = platformcodesearch;
        }
    }
}
