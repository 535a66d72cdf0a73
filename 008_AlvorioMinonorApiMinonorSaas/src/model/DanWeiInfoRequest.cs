/*
 * Carries creditcode, danweitype and datatype criteria together with first and pagesize paging
 * values and an orderlst of domain.Order entries for a DanWei info query; values are stored as
 * given through the six-argument constructor or the setters.
 */
using Alvorio.Minonor.Api.MinonorSaas.domain;
using System.Collections.Generic;

namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class DanWeiInfoRequest
    {
        private string creditcode;
        private string danweitype;
        private string datatype;
        /// <summary>
        /// first and pagesize are unchecked ints that default to 0; negative or zero values are
        /// stored as passed.
        /// </summary>
        private int first;
        private int pagesize;
        
        /// <summary>
        /// Holds the caller's list reference; null is accepted and left for the consumer to handle.
        /// </summary>
        private List<domain.Order> orderlst;

        /// <summary>
        /// Leaves the strings and list null and both ints 0.
        /// </summary>
        public DanWeiInfoRequest() { }

        /// <summary>
        /// Assigns the list reference rather than a copy, so later edits to the caller's list show
        /// up in this request.
        /// </summary>
        public DanWeiInfoRequest(string creditcode, string danweitype, string datatype, int first, int pagesize,List<domain.Order>orderlst)
        {
            this.creditcode = creditcode;
            this.danweitype = danweitype;
            this.datatype = datatype;
            this.first = first;
            this.pagesize = pagesize;
            this.orderlst = orderlst;
            
        }

        public string getCreditcode()
        {
            return creditcode;
        }

        public void setCreditcode(string creditcode)
        {
            this.creditcode = creditcode;
        }

        public string getDanweitype()
        {
            return danweitype;
        }

        public void setDanweitype(string danweitype)
        {
            this.danweitype = danweitype;
        }

        public string getDatatype()
        {
            return datatype;
        }

        public void setDatatype(string datatype)
        {
            this.datatype = datatype;
        }

        public int getFirst()
        {
            return first;
        }

        public void setFirst(int first)
        {
            this.first = first;
        }

        public int getPagesize()
        {
            return pagesize;
        }

        public void setPagesize(int pagesize)
        {
            this.pagesize = pagesize;
        }

        public List<domain.Order> getOrderlst()
        {
            return orderlst;
        }

        public void setOrderlst(List<domain.Order> orderlst)
        {
            this.orderlst = orderlst;
        }
    }
}
