/*
 * Holds one award record for a unit in plain fields, each set and read through its own accessor
 * pair with no checks or conversion. The two dates use DateTime and the rest are strings.
 */
using System;

namespace Alvorio.Minonor.Api.MinonorSaas.chain.domain
{
    /// <summary>
    /// No constructor is declared, so the string fields of a new instance are null until their
    /// setters run.
    /// </summary>
    public class ChainAwardInfo
    {
        private string UNIT_CODE;
        private string AWARDNAME;
        private string AWARDGRADE;
        private string AWARDDEPARTMENT;
        /// <summary>
        /// A DateTime is a value, so this field is never null. If it is never set, it reads as
        /// DateTime.MinValue, which callers must tell apart from a real date.
        /// </summary>
        private DateTime AWARDDATE;
        private string AWARD_PROJECT;
        /// <summary>
        /// Like AWARDDATE, reads as DateTime.MinValue until setDATA_TIMESTAMP runs.
        /// </summary>
        private DateTime DATA_TIMESTAMP;
        /// <summary>
        /// A free string; nothing in this class limits which values it takes.
        /// </summary>
        private string JIANGCHENGTYPE; 

        public  string getUNIT_CODE()
        {
            return UNIT_CODE;
        }
        public  void setUNIT_CODE(string uNIT_CODE)
        {
            UNIT_CODE = uNIT_CODE;
        }
        public  string getAWARDNAME()
        {
            return AWARDNAME;
        }
        public  void setAWARDNAME(string aWARDNAME)
        {
            AWARDNAME = aWARDNAME;
        }
        public  string getAWARDGRADE()
        {
            return AWARDGRADE;
        }
        public  void setAWARDGRADE(string aWARDGRADE)
        {
            AWARDGRADE = aWARDGRADE;
        }
        public  string getAWARDDEPARTMENT()
        {
            return AWARDDEPARTMENT;
        }
        public  void setAWARDDEPARTMENT(string aWARDDEPARTMENT)
        {
            AWARDDEPARTMENT = aWARDDEPARTMENT;
        }
        public  DateTime getAWARDDATE()
        {
            return AWARDDATE;
        }
        public  void setAWARDDATE(DateTime aWARDDATE)
        {
            AWARDDATE = aWARDDATE;
        }
        public  string getAWARD_PROJECT()
        {
            return AWARD_PROJECT;
        }
        public  void setAWARD_PROJECT(string aWARD_PROJECT)
        {
            AWARD_PROJECT = aWARD_PROJECT;
        }
        public  DateTime getDATA_TIMESTAMP()
        {
            return DATA_TIMESTAMP;
        }
        public  void setDATA_TIMESTAMP(DateTime dATA_TIMESTAMP)
        {
            DATA_TIMESTAMP = dATA_TIMESTAMP;
        }

        public string getJIANGCHENGTYPE()
        {
            return JIANGCHENGTYPE;
        }

        public void setJIANGCHENGTYPE(string jIANGCHENGTYPE)
        {
            JIANGCHENGTYPE = jIANGCHENGTYPE;
        }
    }
}
