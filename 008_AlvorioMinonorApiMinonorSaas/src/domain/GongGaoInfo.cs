/*
 * Holds one gonggao record's guid, title, two dates and areacode, each stored as given with no
 * checks.
 */
using System;

namespace Alvorio.Minonor.Api.MinonorSaas.domain
{
    public class GongGaoInfo
    {
        private String gonggaoguid;

        private String gonggaotitle;

        /// <summary>
        /// This is a DateTime, so when it was never set it reads as DateTime.MinValue rather than
        /// null.
        /// </summary>
        private DateTime publicdate;

        /// <summary>
        /// A separate string that nothing parses or keeps in line with publicdate.
        /// </summary>
        private String originaldate;
        private String areacode;


        public String getGonggaoguid() { return gonggaoguid; }

        public void setGonggaoguid(string gonggaoguid) { this.gonggaoguid = gonggaoguid; }

        public string getGonggaotitle() { return gonggaotitle; }

        public void setGonggaotitle(string gonggaotitle) { this.gonggaotitle = gonggaotitle; }

        public DateTime getPublicdate() { return publicdate; }

        public void setPublicdate(DateTime publicdate) { this.publicdate = publicdate; }

        public string getOriginaldate() { return originaldate; }

        public void setOriginaldate(string originaldate) { this.originaldate = originaldate; }

        public string getAreacode() { return areacode; }

        public void setAreacode(string areacode) { this.areacode = areacode; }
    }
}
