/*
 * Holds one finance note for a legal entity: a code, a year kept as a string, and a remark, each
 * stored and returned unchanged by its accessors.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.chain.domain
{
    public class ChainEnterpriseFinance
    {
        private string LEGAL_CODE;
        /// <summary>
        /// YEAR is text, so sorting or arithmetic on it needs parsing first.
        /// </summary>
        private string YEAR;
        private string REMARK;

        public  string getLEGAL_CODE()
        {
            return LEGAL_CODE;
        }
        public  void setLEGAL_CODE(string lEGAL_CODE)
        {
            LEGAL_CODE = lEGAL_CODE;
        }
        public  string getYEAR()
        {
            return YEAR;
        }
        public  void setYEAR(string yEAR)
        {
            YEAR = yEAR;
        }
        public  string getREMARK()
        {
            return REMARK;
        }
        public  void setREMARK(string rEMARK)
        {
            REMARK = rEMARK;
        }
    }
}
