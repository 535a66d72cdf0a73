/*
 * Holds the detail fields of one ChainAnn record behind get/set method pairs instead of C#
 * properties. Each setter stores its argument as given, with no validation, so null and empty
 * strings pass through unchanged.
 */
using Alvorio.Minonor.Api.MinonorSaas.domain;
using System;

namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class ChainAnnDetailObject
    {
        private String gonggaotitle;
        private String gonggaocontent;
        /// <summary>
        /// DateTime is a value type, so an object whose setPublicdate is never called reports
        /// DateTime.MinValue here rather than null.
        /// </summary>
        private DateTime publicdate;
        /// <summary>
        /// Kept as an unparsed string beside publicdate; nothing in this class relates the two.
        /// </summary>
        private String originaldate;
        private String areacode;

        public  String getGonggaotitle()
        {
            return gonggaotitle;
        }

        public  void setGonggaotitle(String gonggaotitle)
        {
            this.gonggaotitle = gonggaotitle;
        }

        public String getGonggaocontent()
        {
            return gonggaocontent;
        }

        public  void setGonggaocontent(String gonggaocontent)
        {
            this.gonggaocontent = gonggaocontent;
        }

        public DateTime getPublicdate()
        {
            return publicdate;
        }

        public  void setPublicdate(DateTime publicdate)
        {
            this.publicdate = publicdate;
        }

        public String getOriginaldate()
        {
            return originaldate;
        }

        public  void setOriginaldate(String originaldate)
        {
            this.originaldate = originaldate;
        }

        public  String getAreacode()
        {
            return areacode;
        }

        public  void setAreacode(String areacode)
        {
            this.areacode = areacode;
        }
    }
}
