/*
 * Pairs a legal entity's code with one disclosure text. Both are strings that stay null until
 * their setters run and are returned exactly as stored.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.chain.domain
{
    public class ChainInfoDisclosure
    {
        private string LEGAL_CODE;
        private string INFORMATION_DISCLOSURE;

        public  string getLEGAL_CODE()
        {
            return LEGAL_CODE;
        }
        public  void setLEGAL_CODE(string lEGAL_CODE)
        {
            LEGAL_CODE = lEGAL_CODE;
        }
        public  string getINFORMATION_DISCLOSURE()
        {
            return INFORMATION_DISCLOSURE;
        }
        public  void setINFORMATION_DISCLOSURE(string iNFORMATION_DISCLOSURE)
        {
            INFORMATION_DISCLOSURE = iNFORMATION_DISCLOSURE;
        }
    }
}
