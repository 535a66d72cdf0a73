/*
 * Holds a nine-field legal-entity record as strings behind get/set pairs, with no constructor or
 * checks, so every field reads null until it is set. Seven of its field names also appear in
 * ChainLeaglPersonBase, while DANWEITYPE and INDUSTRYNAME are absent there.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.chain.domain
{
    /// <summary>
    /// Does not derive from ChainLeaglPersonBase, so an instance cannot be passed where that type
    /// is expected. Values move between the two only by copying each field through its getter and
    /// setter.
    /// </summary>
    public class ChainLeaglPersonBaseE11
    {
        private string LEGAL_NAME;
        private string LEGAL_CODE;
        private string ZHUCEADDRESS;
        private string LEGAL_CONTACT;
        private string LEGAL_CONTACT_PHONE;
        private string SBR_NAME;
        private string SBR_MOBLIE;
        /// <summary>
        /// DANWEITYPE and INDUSTRYNAME are free text, and nothing here limits them to a list of
        /// values.
        /// </summary>
        private string DANWEITYPE;
        private string INDUSTRYNAME;

        public string getLEGAL_NAME() {
	        return LEGAL_NAME;
        }
        public void setLEGAL_NAME(string lEGAL_NAME) {
	        LEGAL_NAME = lEGAL_NAME;
        }
        public string getLEGAL_CODE() {
	        return LEGAL_CODE;
        }
        public void setLEGAL_CODE(string lEGAL_CODE) {
	        LEGAL_CODE = lEGAL_CODE;
        }
        public string getZHUCEADDRESS() {
	        return ZHUCEADDRESS;
        }
        public void setZHUCEADDRESS(string zHUCEADDRESS) {
	        ZHUCEADDRESS = zHUCEADDRESS;
        }
        public string getLEGAL_CONTACT() {
	        return LEGAL_CONTACT;
        }
        public void setLEGAL_CONTACT(string lEGAL_CONTACT) {
	        LEGAL_CONTACT = lEGAL_CONTACT;
        }
        public string getLEGAL_CONTACT_PHONE() {
	        return LEGAL_CONTACT_PHONE;
        }
        public void setLEGAL_CONTACT_PHONE(string lEGAL_CONTACT_PHONE) {
	        LEGAL_CONTACT_PHONE = lEGAL_CONTACT_PHONE;
        }
        public string getSBR_NAME() {
	        return SBR_NAME;
        }
        public void setSBR_NAME(string sBR_NAME) {
	        SBR_NAME = sBR_NAME;
        }
        public string getSBR_MOBLIE() {
	        return SBR_MOBLIE;
        }
        public void setSBR_MOBLIE(string sBR_MOBLIE) {
	        SBR_MOBLIE = sBR_MOBLIE;
        }
        public string getDANWEITYPE() {
	        return DANWEITYPE;
        }
        public void setDANWEITYPE(string dANWEITYPE) {
	        DANWEITYPE = dANWEITYPE;
        }
        public string getINDUSTRYNAME() {
	        return INDUSTRYNAME;
        }
        public void setINDUSTRYNAME(string iNDUSTRYNAME) {
	        INDUSTRYNAME = iNDUSTRYNAME;
        }
    }
}
