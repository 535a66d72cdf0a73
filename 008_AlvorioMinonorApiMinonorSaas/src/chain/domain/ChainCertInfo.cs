/*
 * Holds one certificate record keyed by LEGAL_CODE: string fields, two DateTime fields and a type
 * string. Each sits behind a get and set pair that stores and returns the value unchanged.
 */
using System;

namespace Alvorio.Minonor.Api.MinonorSaas.chain.domain
{
    public class ChainCertInfo
    {
        private string LEGAL_CODE;
        private string LEGAL_NAME;
        private string CERT_NAME;
        private string CERT_NO;
        private string CERT_USE_DEP;
        /// <summary>
        /// CERT_USE_DATE and CERT_END_DATE are set separately and never compared here, so their
        /// order is whatever the caller supplies. Either one reads as DateTime.MinValue if it was
        /// never set.
        /// </summary>
        private DateTime CERT_USE_DATE;
        private DateTime CERT_END_DATE;
        /// <summary>
        /// A plain string with no fixed set of values in this class; it stays null until
        /// setDANWEITYPE runs.
        /// </summary>
        private string DANWEITYPE;

        public  string getLEGAL_CODE()
        {
            return LEGAL_CODE;
        }
        public  void setLEGAL_CODE(string lEGAL_CODE)
        {
            LEGAL_CODE = lEGAL_CODE;
        }
        public  string getLEGAL_NAME()
        {
            return LEGAL_NAME;
        }
        public  void setLEGAL_NAME(string lEGAL_NAME)
        {
            LEGAL_NAME = lEGAL_NAME;
        }
        public  string getCERT_NAME()
        {
            return CERT_NAME;
        }
        public  void setCERT_NAME(string cERT_NAME)
        {
            CERT_NAME = cERT_NAME;
        }
        public  string getCERT_NO()
        {
            return CERT_NO;
        }
        public  void setCERT_NO(string cERT_NO)
        {
            CERT_NO = cERT_NO;
        }
        public  string getCERT_USE_DEP()
        {
            return CERT_USE_DEP;
        }
        public  void setCERT_USE_DEP(string cERT_USE_DEP)
        {
            CERT_USE_DEP = cERT_USE_DEP;
        }
        public  DateTime getCERT_USE_DATE()
        {
            return CERT_USE_DATE;
        }
        public  void setCERT_USE_DATE(DateTime cERT_USE_DATE)
        {
            CERT_USE_DATE = cERT_USE_DATE;
        }
        public  DateTime getCERT_END_DATE()
        {
            return CERT_END_DATE;
        }
        public  void setCERT_END_DATE(DateTime cERT_END_DATE)
        {
            CERT_END_DATE = cERT_END_DATE;
        }
        public string getDANWEITYPE()
        {
            return DANWEITYPE;
        }

        /// <summary>
        /// Overwrites any earlier value, and null is accepted and stored as is.
        /// </summary>
        public void setDANWEITYPE(string dANWEITYPE)
        {
            DANWEITYPE = dANWEITYPE;
        }
    }
}
