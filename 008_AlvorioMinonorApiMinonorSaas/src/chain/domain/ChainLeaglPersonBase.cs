/*
 * Holds one legal-entity record as fifty-four private string fields, each read and written only
 * through its own get/set method pair. There is no constructor, validation, parsing or derived
 * value. The only state is those fields: setters may be called in any order and any number of
 * times, each replacing just its own field, and a getter returns whatever the last setter stored.
 * Dates, amounts, counts, percentages and pass/fail style flags are all kept as text, and this
 * class converts none of them to typed values.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.chain.domain
{
    /// <summary>
    /// Has no base class other than object and does not override Equals or GetHashCode. Two
    /// instances filled with identical values therefore still compare unequal and hash differently,
    /// so content equality has to be checked field by field.
    /// </summary>
    public class ChainLeaglPersonBase
    {
        /// <summary>
        /// No field has an initializer and no constructor assigns one. On a new instance every
        /// getter returns null, not an empty string, until the matching setter runs, so code
        /// reading an unset field must handle null.
        /// </summary>
        private string LEGAL_NAME;
        private string LEGAL_CODE;
        private string LEGAL_ROLE;
        private string LICENSE_NO;
        /// <summary>
        /// This value is plain text, like CERTIFICATE_DATE, ESTABLISH_DATE, END_DATE, CHECK_DATE
        /// and UPDATED_DATE. No format is required, and empty or malformed text is stored as given.
        /// String comparison orders these values character by character, which matches calendar
        /// order only if every value shares one fixed-width format.
        /// </summary>
        private string LICENSE_END_DATE;
        private string CERTIFICATE_DATE;
        private string CERTIFICATE_AUTHORITY;
        private string XUKEFANWEI;
        private string LEGAL_REPRESENT;
        private string LEGAL_IDCARD;
        private string LEGAL_TYPE;
        private string REGION_CODE;
        private string AREA;
        private string ZHUCEADDRESS;
        private string COUNTRY_REGION;
        /// <summary>
        /// REG_CAPITAL, REG_CAP_CURRENCY and REG_UNIT are independent fields, as are REGIST_CAPI
        /// and REC_CAP below. Setting one never changes another, and no arithmetic or consistency
        /// check ties an amount to a currency or unit.
        /// </summary>
        private string REG_CAPITAL;
        private string REG_CAP_CURRENCY;
        private string REG_UNIT;
        private string LEGAL_CONTACT;
        private string LEGAL_CONTACT_PHONE;
        private string BAOZHENGJINBANK;
        private string BAOZHENGJINACCOUNT;
        private string SBR_NAME;
        private string SBR_IDCARD;
        private string SBR_MOBLIE;
        private string COMPANYDES;
        private string EMAIL;
        private string COMPANYPHONE;
        private string LOCALFAX;
        private string PLATFORM_CODE;
        /// <summary>
        /// This is a string here, while ChainQualiPersonBase stores a field of the same name as
        /// DateTime. Moving a value between the two classes needs an explicit parse or format step,
        /// and a null here has no counterpart in that non-nullable DateTime.
        /// </summary>
        private string DATA_TIMESTAMP;
        private string ESTABLISH_DATE;
        private string LEGAL_ADDRESS;
        /// <summary>
        /// PEOPLE_NUM and STOCKHOLDER_NUM are counts held as text, so ordinal string comparison
        /// misorders them. Comparing "9" with "10" looks at '9' against '1' first and puts "9"
        /// after "10". They must be parsed to integers before sorting or summing.
        /// </summary>
        private string PEOPLE_NUM;
        private string STOCKHOLDER_NUM;
        private string STOCKHOLDER_TYPE;
        private string STOCKHOLDER;
        /// <summary>
        /// No range check applies, so values such as "150" or "abc" are stored unchanged. Any
        /// percent sign or decimal separator stays part of the text.
        /// </summary>
        private string PERCENTAGE;
        /// <summary>
        /// The five ISPASS fields are strings, not booleans. No value is mapped to true or false
        /// here and any text is accepted, while null stays distinct from every text value, so
        /// readers face at least three states.
        /// </summary>
        private string ISPASSQUALITY;
        private string ISPASSHEALTH;
        private string ISPASSAMBIENT;
        private string ISPASSINFOSECURITY;
        private string ISPASSITSERVER;
        private string KEY_NO;
        private string OPER_KEY_NO;
        private string REGIST_CAPI;
        private string REC_CAP;
        private string STATUS;
        private string END_DATE;
        private string NO;
        private string ECON_KIND;
        private string CHECK_DATE;
        private string UPDATED_DATE;
        private string COMPANYTYPENAME;

        /// <summary>
        /// Every getter in the class returns the stored reference directly. Because .NET strings
        /// are immutable, a caller cannot change this object through the returned value, only
        /// through the matching setter.
        /// </summary>
        public string getLEGAL_NAME() {
	        return LEGAL_NAME;
        }

        /// <summary>
        /// Every setter overwrites its field with the argument as given, with no trimming, length
        /// limit or null check, so null, empty and whitespace-only values are all stored. The
        /// parameter differs from the field only in the case of its first letter, so the assignment
        /// needs no this qualifier.
        /// </summary>
        public void setLEGAL_NAME(string lEGAL_NAME) {
	        LEGAL_NAME = lEGAL_NAME;
        }

        public string getLEGAL_CODE() {
	        return LEGAL_CODE;
        }

        public void setLEGAL_CODE(string lEGAL_CODE) {
	        LEGAL_CODE = lEGAL_CODE;
        }

        public string getLEGAL_ROLE() {
	        return LEGAL_ROLE;
        }

        public void setLEGAL_ROLE(string lEGAL_ROLE) {
	        LEGAL_ROLE = lEGAL_ROLE;
        }

        public string getLICENSE_NO() {
	        return LICENSE_NO;
        }

        public void setLICENSE_NO(string lICENSE_NO) {
	        LICENSE_NO = lICENSE_NO;
        }

        public string getLICENSE_END_DATE() {
	        return LICENSE_END_DATE;
        }

        public void setLICENSE_END_DATE(string lICENSE_END_DATE) {
	        LICENSE_END_DATE = lICENSE_END_DATE;
        }

        public string getCERTIFICATE_DATE() {
	        return CERTIFICATE_DATE;
        }

        public void setCERTIFICATE_DATE(string cERTIFICATE_DATE) {
	        CERTIFICATE_DATE = cERTIFICATE_DATE;
        }

        public string getCERTIFICATE_AUTHORITY() {
	        return CERTIFICATE_AUTHORITY;
        }

        public void setCERTIFICATE_AUTHORITY(string cERTIFICATE_AUTHORITY) {
	        CERTIFICATE_AUTHORITY = cERTIFICATE_AUTHORITY;
        }

        public string getXUKEFANWEI() {
	        return XUKEFANWEI;
        }

        public void setXUKEFANWEI(string xUKEFANWEI) {
	        XUKEFANWEI = xUKEFANWEI;
        }

        public string getLEGAL_REPRESENT() {
	        return LEGAL_REPRESENT;
        }

        public void setLEGAL_REPRESENT(string lEGAL_REPRESENT) {
	        LEGAL_REPRESENT = lEGAL_REPRESENT;
        }

        public string getLEGAL_IDCARD() {
	        return LEGAL_IDCARD;
        }

        public void setLEGAL_IDCARD(string lEGAL_IDCARD) {
	        LEGAL_IDCARD = lEGAL_IDCARD;
        }

        public string getLEGAL_TYPE() {
	        return LEGAL_TYPE;
        }

        public void setLEGAL_TYPE(string lEGAL_TYPE) {
	        LEGAL_TYPE = lEGAL_TYPE;
        }

        public string getREGION_CODE() {
	        return REGION_CODE;
        }

        public void setREGION_CODE(string rEGION_CODE) {
	        REGION_CODE = rEGION_CODE;
        }

        public string getAREA() {
	        return AREA;
        }

        public void setAREA(string aREA) {
	        AREA = aREA;
        }

        public string getZHUCEADDRESS() {
	        return ZHUCEADDRESS;
        }

        public void setZHUCEADDRESS(string zHUCEADDRESS) {
	        ZHUCEADDRESS = zHUCEADDRESS;
        }

        public string getCOUNTRY_REGION() {
	        return COUNTRY_REGION;
        }

        public void setCOUNTRY_REGION(string cOUNTRY_REGION) {
	        COUNTRY_REGION = cOUNTRY_REGION;
        }

        public string getREG_CAPITAL() {
	        return REG_CAPITAL;
        }

        public void setREG_CAPITAL(string rEG_CAPITAL) {
	        REG_CAPITAL = rEG_CAPITAL;
        }

        public string getREG_CAP_CURRENCY() {
	        return REG_CAP_CURRENCY;
        }

        public void setREG_CAP_CURRENCY(string rEG_CAP_CURRENCY) {
	        REG_CAP_CURRENCY = rEG_CAP_CURRENCY;
        }

        public string getREG_UNIT() {
	        return REG_UNIT;
        }

        public void setREG_UNIT(string rEG_UNIT) {
	        REG_UNIT = rEG_UNIT;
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

        public string getBAOZHENGJINBANK() {
	        return BAOZHENGJINBANK;
        }

        public void setBAOZHENGJINBANK(string bAOZHENGJINBANK) {
	        BAOZHENGJINBANK = bAOZHENGJINBANK;
        }

        public string getBAOZHENGJINACCOUNT() {
	        return BAOZHENGJINACCOUNT;
        }

        public void setBAOZHENGJINACCOUNT(string bAOZHENGJINACCOUNT) {
	        BAOZHENGJINACCOUNT = bAOZHENGJINACCOUNT;
        }

        public string getSBR_NAME() {
	        return SBR_NAME;
        }

        public void setSBR_NAME(string sBR_NAME) {
	        SBR_NAME = sBR_NAME;
        }

        public string getSBR_IDCARD() {
	        return SBR_IDCARD;
        }

        public void setSBR_IDCARD(string sBR_IDCARD) {
	        SBR_IDCARD = sBR_IDCARD;
        }

        public string getSBR_MOBLIE() {
	        return SBR_MOBLIE;
        }

        public void setSBR_MOBLIE(string sBR_MOBLIE) {
	        SBR_MOBLIE = sBR_MOBLIE;
        }

        public string getCOMPANYDES() {
	        return COMPANYDES;
        }

        public void setCOMPANYDES(string cOMPANYDES) {
	        COMPANYDES = cOMPANYDES;
        }

        public string getEMAIL() {
	        return EMAIL;
        }

        public void setEMAIL(string eMAIL) {
	        EMAIL = eMAIL;
        }

        public string getCOMPANYPHONE() {
	        return COMPANYPHONE;
        }

        public void setCOMPANYPHONE(string cOMPANYPHONE) {
	        COMPANYPHONE = cOMPANYPHONE;
        }

        public string getLOCALFAX() {
	        return LOCALFAX;
        }

        public void setLOCALFAX(string lOCALFAX) {
	        LOCALFAX = lOCALFAX;
        }

        public string getPLATFORM_CODE() {
	        return PLATFORM_CODE;
        }

        public void setPLATFORM_CODE(string pLATFORM_CODE) {
	        PLATFORM_CODE = pLATFORM_CODE;
        }

        public string getDATA_TIMESTAMP() {
	        return DATA_TIMESTAMP;
        }

        public void setDATA_TIMESTAMP(string dATA_TIMESTAMP) {
	        DATA_TIMESTAMP = dATA_TIMESTAMP;
        }

        public string getESTABLISH_DATE() {
	        return ESTABLISH_DATE;
        }

        public void setESTABLISH_DATE(string eSTABLISH_DATE) {
	        ESTABLISH_DATE = eSTABLISH_DATE;
        }

        public string getLEGAL_ADDRESS() {
	        return LEGAL_ADDRESS;
        }

        public void setLEGAL_ADDRESS(string lEGAL_ADDRESS) {
	        LEGAL_ADDRESS = lEGAL_ADDRESS;
        }

        public string getPEOPLE_NUM() {
	        return PEOPLE_NUM;
        }

        public void setPEOPLE_NUM(string pEOPLE_NUM) {
	        PEOPLE_NUM = pEOPLE_NUM;
        }

        public string getSTOCKHOLDER_NUM() {
	        return STOCKHOLDER_NUM;
        }

        public void setSTOCKHOLDER_NUM(string sTOCKHOLDER_NUM) {
	        STOCKHOLDER_NUM = sTOCKHOLDER_NUM;
        }

        public string getSTOCKHOLDER_TYPE() {
	        return STOCKHOLDER_TYPE;
        }

        public void setSTOCKHOLDER_TYPE(string sTOCKHOLDER_TYPE) {
	        STOCKHOLDER_TYPE = sTOCKHOLDER_TYPE;
        }

        public string getSTOCKHOLDER() {
	        return STOCKHOLDER;
        }

        public void setSTOCKHOLDER(string sTOCKHOLDER) {
	        STOCKHOLDER = sTOCKHOLDER;
        }

        public string getPERCENTAGE() {
	        return PERCENTAGE;
        }

        public void setPERCENTAGE(string pERCENTAGE) {
	        PERCENTAGE = pERCENTAGE;
        }

        public string getISPASSQUALITY() {
	        return ISPASSQUALITY;
        }

        public void setISPASSQUALITY(string iSPASSQUALITY) {
	        ISPASSQUALITY = iSPASSQUALITY;
        }

        public string getISPASSHEALTH() {
	        return ISPASSHEALTH;
        }

        public void setISPASSHEALTH(string iSPASSHEALTH) {
	        ISPASSHEALTH = iSPASSHEALTH;
        }

        public string getISPASSAMBIENT() {
	        return ISPASSAMBIENT;
        }

        public void setISPASSAMBIENT(string iSPASSAMBIENT) {
	        ISPASSAMBIENT = iSPASSAMBIENT;
        }

        public string getISPASSINFOSECURITY() {
	        return ISPASSINFOSECURITY;
        }

        public void setISPASSINFOSECURITY(string iSPASSINFOSECURITY) {
	        ISPASSINFOSECURITY = iSPASSINFOSECURITY;
        }

        public string getISPASSITSERVER() {
	        return ISPASSITSERVER;
        }

        public void setISPASSITSERVER(string iSPASSITSERVER) {
	        ISPASSITSERVER = iSPASSITSERVER;
        }

        public string getKEY_NO() {
	        return KEY_NO;
        }

        public void setKEY_NO(string kEY_NO) {
	        KEY_NO = kEY_NO;
        }

        /// <summary>
        /// KEY_NO and OPER_KEY_NO are separate fields with no link enforced between them. Setting
        /// one leaves the other as it was, including null.
        /// </summary>
        public string getOPER_KEY_NO() {
	        return OPER_KEY_NO;
        }

        public void setOPER_KEY_NO(string oPER_KEY_NO) {
	        OPER_KEY_NO = oPER_KEY_NO;
        }

        public string getREGIST_CAPI() {
	        return REGIST_CAPI;
        }

        public void setREGIST_CAPI(string rEGIST_CAPI) {
	        REGIST_CAPI = rEGIST_CAPI;
        }

        public string getREC_CAP() {
	        return REC_CAP;
        }

        public void setREC_CAP(string rEC_CAP) {
	        REC_CAP = rEC_CAP;
        }

        public string getSTATUS() {
	        return STATUS;
        }

        /// <summary>
        /// STATUS accepts any text and the class defines no allowed set of values. Comparisons
        /// against expected codes must therefore account for case, spacing and null.
        /// </summary>
        public void setSTATUS(string sTATUS) {
	        STATUS = sTATUS;
        }

        public string getEND_DATE() {
	        return END_DATE;
        }

        public void setEND_DATE(string eND_DATE) {
	        END_DATE = eND_DATE;
        }

        public string getNO() {
	        return NO;
        }

        public void setNO(string nO) {
	        NO = nO;
        }

        public string getECON_KIND() {
	        return ECON_KIND;
        }

        public void setECON_KIND(string eCON_KIND) {
	        ECON_KIND = eCON_KIND;
        }

        public string getCHECK_DATE() {
	        return CHECK_DATE;
        }

        public void setCHECK_DATE(string cHECK_DATE) {
	        CHECK_DATE = cHECK_DATE;
        }

        public string getUPDATED_DATE() {
	        return UPDATED_DATE;
        }

        public void setUPDATED_DATE(string uPDATED_DATE) {
	        UPDATED_DATE = uPDATED_DATE;
        }

        public string getCOMPANYTYPENAME() {
	        return COMPANYTYPENAME;
        }

        /// <summary>
        /// The last setter follows the same overwrite-only pattern. Adding a field means adding a
        /// private field plus a matching get/set pair like these.
        /// </summary>
        public void setCOMPANYTYPENAME(string cOMPANYTYPENAME) {
	        COMPANYTYPENAME = cOMPANYTYPENAME;
        } 
    }
}
