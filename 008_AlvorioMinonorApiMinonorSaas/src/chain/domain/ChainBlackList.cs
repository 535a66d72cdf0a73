/*
 * Holds one blacklist record for a unit in plain fields whose get and set pairs store and return
 * values unchanged. Its fields are those of ChainAwardInfo plus REMARK, but no base type links the
 * two classes, so moving data between them means copying each field by hand.
 */
using System;

namespace Alvorio.Minonor.Api.MinonorSaas.chain.domain
{
    public class ChainBlackList
    {
        private string UNIT_CODE;
        private string AWARDNAME;
        private string AWARDGRADE;
        private string AWARDDEPARTMENT;
        /// <summary>
        /// Since a DateTime cannot be null, this reads as DateTime.MinValue until setAWARDDATE
        /// runs.
        /// </summary>
        private DateTime AWARDDATE;
        private string AWARD_PROJECT;
        /// <summary>
        /// The only field that ChainAwardInfo lacks; it stays null until setREMARK runs.
        /// </summary>
        private string REMARK;
        /// <summary>
        /// Defaults to DateTime.MinValue. The setter stores whatever DateTime it gets, including
        /// its Kind, without converting it.
        /// </summary>
        private DateTime DATA_TIMESTAMP;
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
        public  string getREMARK()
        {
            return REMARK;
        }
        public  void setREMARK(string rEMARK)
        {
            REMARK = rEMARK;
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
