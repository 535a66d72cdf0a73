/*
 * Carries creditcode, danweitype and datatype together with an attachlist of string entries for a
 * DelSpaceAttach call, set through the four-argument constructor or individually through setters.
 */
using System.Collections.Generic;

namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class DelSpaceAttachRequest
    {
        private string creditcode;
        private string danweitype;
        private string datatype;
        /// <summary>
        /// An empty or null list is accepted as is; no duplicate or content check happens here.
        /// </summary>
        private List<string> attachlist;

        /// <summary>
        /// Leaves every field null.
        /// </summary>
        public DelSpaceAttachRequest() { }
        /// <summary>
        /// Keeps the caller's list reference, so changing that list afterwards also changes this
        /// request; the three leading string arguments must stay in order.
        /// </summary>
        public DelSpaceAttachRequest(string creditcode, string danweitype, string datatype, List<string> attachlist)
        {
            this.creditcode = creditcode;
            this.danweitype = danweitype;
            this.datatype = datatype;
            this.attachlist = attachlist;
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

        public List<string> getAttachlist()
        {
            return attachlist;
        }

        public void setAttachlist(List<string> attachlist)
        {
            this.attachlist = attachlist;
        }
    }
}
