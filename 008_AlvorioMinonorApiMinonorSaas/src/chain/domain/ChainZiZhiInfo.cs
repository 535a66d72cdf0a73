/*
 * Carries one ChainZiZhiInfo record: unit code and name, the QUAL_* type, certificate number and
 * level, and several DateTime fields. Like the achievement record, it keeps everything in private
 * fields behind get/set methods. JsonUtil's field resolver is what maps it to and from JSON, using
 * the field names as member names.
 */
using System;

namespace Alvorio.Minonor.Api.MinonorSaas.chain.domain
{
    /// <summary>
    /// This class has no public properties, so ObjectUtil.ObjectToMap returns an empty dictionary
    /// for it.
    /// </summary>
    public class ChainZiZhiInfo
    {
        private string UNIT_CODE;
        private string UNIT_NAME;
        private string QUAL_TYPE;
        private string QUAL_CERT_NO;
        private string QUAL_LEVEL;
        /// <summary>
        /// This is DateTime.MinValue when never set. A record without this value in its JSON cannot
        /// be told apart from one that holds MinValue.
        /// </summary>
        private DateTime DEADLINEDATE;
        /// <summary>
        /// This is a string, not a bool, so whatever text the source sends is kept without
        /// checking.
        /// </summary>
        private string ISMAIN;
        private string KECHENGDANYEWU;
        /// <summary>
        /// This is a string rather than System.Guid, so no format check is made on it.
        /// </summary>
        private string ZIZHIGUID;
        private string FAZHENGJIGUAN;
        /// <summary>
        /// Has the same MinValue default as the other dates, and it is read through any date format
        /// passed to JsonUtil.
        /// </summary>
        private DateTime FAZHENGDATE;
        private DateTime DATA_TIMESTAMP;

        public string getUNIT_CODE()
        {
            return UNIT_CODE;
        }

        public void setUNIT_CODE(string uNIT_CODE)
        {
            UNIT_CODE = uNIT_CODE;
        }

        public string getUNIT_NAME()
        {
            return UNIT_NAME;
        }

        public void setUNIT_NAME(string uNIT_NAME)
        {
            UNIT_NAME = uNIT_NAME;
        }

        public string getQUAL_TYPE()
        {
            return QUAL_TYPE;
        }

        public void setQUAL_TYPE(string qUAL_TYPE)
        {
            QUAL_TYPE = qUAL_TYPE;
        }

        public string getQUAL_CERT_NO()
        {
            return QUAL_CERT_NO;
        }

        public void setQUAL_CERT_NO(string qUAL_CERT_NO)
        {
            QUAL_CERT_NO = qUAL_CERT_NO;
        }

        public string getQUAL_LEVEL()
        {
            return QUAL_LEVEL;
        }

        public void setQUAL_LEVEL(string qUAL_LEVEL)
        {
            QUAL_LEVEL = qUAL_LEVEL;
        }

        /// <summary>
        /// Returns DateTime.MinValue if the value was never assigned.
        /// </summary>
        public DateTime getDEADLINEDATE()
        {
            return DEADLINEDATE;
        }

        public void setDEADLINEDATE(DateTime dEADLINEDATE)
        {
            DEADLINEDATE = dEADLINEDATE;
        }

        public string getISMAIN()
        {
            return ISMAIN;
        }

        public void setISMAIN(string iSMAIN)
        {
            ISMAIN = iSMAIN;
        }

        public string getKECHENGDANYEWU()
        {
            return KECHENGDANYEWU;
        }

        public void setKECHENGDANYEWU(string kECHENGDANYEWU)
        {
            KECHENGDANYEWU = kECHENGDANYEWU;
        }

        public string getZIZHIGUID()
        {
            return ZIZHIGUID;
        }

        public void setZIZHIGUID(string zIZHIGUID)
        {
            ZIZHIGUID = zIZHIGUID;
        }

        public DateTime getDATA_TIMESTAMP()
        {
            return DATA_TIMESTAMP;
        }

        public void setDATA_TIMESTAMP(DateTime dATA_TIMESTAMP)
        {
            DATA_TIMESTAMP = dATA_TIMESTAMP;
        }

        public string getFAZHENGJIGUAN()
        {
            return FAZHENGJIGUAN;
        }

        public void setFAZHENGJIGUAN(string fAZHENGJIGUAN)
        {
            FAZHENGJIGUAN = fAZHENGJIGUAN;
        }

        public DateTime getFAZHENGDATE()
        {
            return FAZHENGDATE;
        }

        public void setFAZHENGDATE(DateTime fAZHENGDATE)
        {
            FAZHENGDATE = fAZHENGDATE;
        }

    }
}
