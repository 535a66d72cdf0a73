/*
 * Holds one credit-evaluation record for a legal entity as five strings, each read and written
 * through a get and set pair with no parsing or checks.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.chain.domain
{
    public class ChainCreditEvaluation
    {
        private string LEGAL_CODE;
        /// <summary>
        /// Unlike the DateTime fields in ChainAwardInfo and ChainCertInfo, this date is a string.
        /// It can be null or empty, and any parsing falls to the caller.
        /// </summary>
        private string EVALUATION_DATE;
        private string EVALUATION_AGENCY;
        private string EVALUATION_RESULT;
        /// <summary>
        /// Kept as text; nothing here converts it or limits its value.
        /// </summary>
        private string COMPLY_CREDIT;

        public  string getLEGAL_CODE()
        {
            return LEGAL_CODE;
        }
        public  void setLEGAL_CODE(string lEGAL_CODE)
        {
            LEGAL_CODE = lEGAL_CODE;
        }
        public  string getEVALUATION_DATE()
        {
            return EVALUATION_DATE;
        }
        public  void setEVALUATION_DATE(string eVALUATION_DATE)
        {
            EVALUATION_DATE = eVALUATION_DATE;
        }
        public  string getEVALUATION_AGENCY()
        {
            return EVALUATION_AGENCY;
        }
        public  void setEVALUATION_AGENCY(string eVALUATION_AGENCY)
        {
            EVALUATION_AGENCY = eVALUATION_AGENCY;
        }
        public  string getEVALUATION_RESULT()
        {
            return EVALUATION_RESULT;
        }
        public  void setEVALUATION_RESULT(string eVALUATION_RESULT)
        {
            EVALUATION_RESULT = eVALUATION_RESULT;
        }
        public  string getCOMPLY_CREDIT()
        {
            return COMPLY_CREDIT;
        }
        public  void setCOMPLY_CREDIT(string cOMPLY_CREDIT)
        {
            COMPLY_CREDIT = cOMPLY_CREDIT;
        }
    }
}
