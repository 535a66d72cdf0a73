/*
 * Describes a request with several guid strings, a datakey, two assessment data strings and an
 * untyped list of assessitemcode values. All fields are private, reached through get and set
 * pairs, and null until set. Nothing here validates or links the guids to each other.
 */
using System.Collections;

namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class TPAssistBidCalRequest
    {
        private string datakey;

        private string projectguid;

        private string bidsectionguid;

        private string tenderguid;

        /// <summary>
        /// ArrayList holds object elements, so the compiler does not check the item type. Items
        /// must be cast when read. The setter keeps the caller's list, so later changes to it are
        /// visible here.
        /// </summary>
        private ArrayList assessitemcode;

        /// <summary>
        /// Both assessment data values are kept as raw strings. Any structure inside them is not
        /// parsed here.
        /// </summary>
        private string assessstructuredata;

        private string assessatomevaldata;

        public string getDatakey()
        {
            return datakey;
        }

        public void setDatakey(string datakey)
        {
            this.datakey = datakey;
        }

        public string getProjectguid()
        {
            return projectguid;
        }

        public void setProjectguid(string projectguid)
        {
            this.projectguid = projectguid;
        }

        public string getBidsectionguid()
        {
            return bidsectionguid;
        }

        public void setBidsectionguid(string bidsectionguid)
        {
            this.bidsectionguid = bidsectionguid;
        }

        public string getTenderguid()
        {
            return tenderguid;
        }

        public void setTenderguid(string tenderguid)
        {
            this.tenderguid = tenderguid;
        }

        public ArrayList getAssessitemcode()
        {
            return assessitemcode;
        }

        public void setAssessitemcode(ArrayList assessitemcode)
        {
            this.assessitemcode = assessitemcode;
        }

        public string getAssessstructuredata()
        {
            return assessstructuredata;
        }

        public void setAssessstructuredata(string assessstructuredata)
        {
            this.assessstructuredata = assessstructuredata;
        }

        public string getAssessatomevaldata()
        {
            return assessatomevaldata;
        }

        public void setAssessatomevaldata(string assessatomevaldata)
        {
            this.assessatomevaldata = assessatomevaldata;
        }

    }
}
