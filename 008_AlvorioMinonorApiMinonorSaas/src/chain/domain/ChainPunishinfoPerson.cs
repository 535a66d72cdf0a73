/*
 * Holds one award-or-punishment entry about a person as fourteen string fields behind get/set
 * pairs, with no constructor, validation or other behaviour. LEGAL_CODE is its only field name
 * shared with the legal-person classes, and nothing here checks that the code matches any such
 * record. Unset fields read back null, and each setter simply replaces one value.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.chain.domain
{
    public class ChainPunishinfoPerson
    {
        private string LEGAL_CODE;
        private string PEOPLE_NAME;
        private string PEOPLE_IDCARD;
        /// <summary>
        /// IS_INPROVINCE and IS_XIANZHIBM are strings rather than booleans. Any text is accepted,
        /// null remains a separate state, and no value is interpreted here.
        /// </summary>
        private string IS_INPROVINCE;
        /// <summary>
        /// AWARD_PUNISH_TYPE and AWARD_PUNISH_TYPE_NAME are set independently, so nothing keeps the
        /// name consistent with the type. Changing one leaves the other as it was.
        /// </summary>
        private string AWARD_PUNISH_TYPE;
        private string AWARD_PUNISH_TYPE_NAME;
        private string IS_XIANZHIBM;
        private string DOCUMENT_CODE;
        private string AWARD_PUNISH_BEGIN_DEPARTMENT;
        /// <summary>
        /// The begin and end dates are text with no format or ordering rule. An end earlier than
        /// the begin, or an end with no begin, is stored without complaint.
        /// </summary>
        private string AWARD_PUNISH_BEGIN_DATE;
        private string AWARD_PUNISH_END_DATE;
        private string AWARD_PUNISH_REASON;
        private string AWARD_PUNISH_CONTENT;
        private string REMARK;

        public string getLEGAL_CODE() {
	        return LEGAL_CODE;
        }

        public void setLEGAL_CODE(string lEGAL_CODE) {
	        LEGAL_CODE = lEGAL_CODE;
        }

        public string getPEOPLE_NAME() {
	        return PEOPLE_NAME;
        }

        public void setPEOPLE_NAME(string pEOPLE_NAME) {
	        PEOPLE_NAME = pEOPLE_NAME;
        }

        public string getPEOPLE_IDCARD() {
	        return PEOPLE_IDCARD;
        }

        public void setPEOPLE_IDCARD(string pEOPLE_IDCARD) {
	        PEOPLE_IDCARD = pEOPLE_IDCARD;
        }

        public string getIS_INPROVINCE() {
	        return IS_INPROVINCE;
        }

        public void setIS_INPROVINCE(string iS_INPROVINCE) {
	        IS_INPROVINCE = iS_INPROVINCE;
        }

        public string getAWARD_PUNISH_TYPE() {
	        return AWARD_PUNISH_TYPE;
        }

        public void setAWARD_PUNISH_TYPE(string aWARD_PUNISH_TYPE) {
	        AWARD_PUNISH_TYPE = aWARD_PUNISH_TYPE;
        }

        public string getAWARD_PUNISH_TYPE_NAME() {
	        return AWARD_PUNISH_TYPE_NAME;
        }

        public void setAWARD_PUNISH_TYPE_NAME(string aWARD_PUNISH_TYPE_NAME) {
	        AWARD_PUNISH_TYPE_NAME = aWARD_PUNISH_TYPE_NAME;
        }

        public string getIS_XIANZHIBM() {
	        return IS_XIANZHIBM;
        }

        public void setIS_XIANZHIBM(string iS_XIANZHIBM) {
	        IS_XIANZHIBM = iS_XIANZHIBM;
        }

        public string getDOCUMENT_CODE() {
	        return DOCUMENT_CODE;
        }

        public void setDOCUMENT_CODE(string dOCUMENT_CODE) {
	        DOCUMENT_CODE = dOCUMENT_CODE;
        }

        public string getAWARD_PUNISH_BEGIN_DEPARTMENT() {
	        return AWARD_PUNISH_BEGIN_DEPARTMENT;
        }

        public void setAWARD_PUNISH_BEGIN_DEPARTMENT(string aWARD_PUNISH_BEGIN_DEPARTMENT) {
	        AWARD_PUNISH_BEGIN_DEPARTMENT = aWARD_PUNISH_BEGIN_DEPARTMENT;
        }

        public string getAWARD_PUNISH_BEGIN_DATE() {
	        return AWARD_PUNISH_BEGIN_DATE;
        }

        public void setAWARD_PUNISH_BEGIN_DATE(string aWARD_PUNISH_BEGIN_DATE) {
	        AWARD_PUNISH_BEGIN_DATE = aWARD_PUNISH_BEGIN_DATE;
        }

        public string getAWARD_PUNISH_END_DATE() {
	        return AWARD_PUNISH_END_DATE;
        }

        public void setAWARD_PUNISH_END_DATE(string aWARD_PUNISH_END_DATE) {
	        AWARD_PUNISH_END_DATE = aWARD_PUNISH_END_DATE;
        }

        public string getAWARD_PUNISH_REASON() {
	        return AWARD_PUNISH_REASON;
        }

        public void setAWARD_PUNISH_REASON(string aWARD_PUNISH_REASON) {
	        AWARD_PUNISH_REASON = aWARD_PUNISH_REASON;
        }

        public string getAWARD_PUNISH_CONTENT() {
	        return AWARD_PUNISH_CONTENT;
        }

        public void setAWARD_PUNISH_CONTENT(string aWARD_PUNISH_CONTENT) {
	        AWARD_PUNISH_CONTENT = aWARD_PUNISH_CONTENT;
        }

        public string getREMARK() {
	        return REMARK;
        }

        /// <summary>
        /// Like every field here, REMARK is overwritten wholesale by its setter. There is no
        /// append, so a second call discards the earlier text.
        /// </summary>
        public void setREMARK(string rEMARK) {
	        REMARK = rEMARK;
        }
    }
}
