/*
 * Holds one person record of seventeen string fields and five DateTime fields, exposed only
 * through get/set pairs with no constructor or validation; the using directive supplies DateTime.
 * String fields start null. The DateTime fields are value types and start at DateTime.MinValue, so
 * an unset date cannot be told apart from a stored MinValue. Each setter replaces one field, and
 * nothing is derived from the others.
 */
using System;

namespace Alvorio.Minonor.Api.MinonorSaas.chain.domain
{
    /// <summary>
    /// Not related by inheritance to the legal-person classes. UNIT_CODE and UNIT_NAME are free
    /// text, and nothing here matches them to any LEGAL_CODE or LEGAL_NAME.
    /// </summary>
    public class ChainQualiPersonBase
    {
        private string ID_CARD;
        private string ID_CARD_TYPE;
        private string PERSON_NAME;
        private string GENDER;
        /// <summary>
        /// BIRTHDATE is a non-nullable DateTime, so a record whose birth date was never set reads
        /// back as DateTime.MinValue (year 1). Age or range calculations must exclude that value
        /// explicitly.
        /// </summary>
        private DateTime BIRTHDATE;
        private string REGION_CODE;
        private string PERSON_EDU;
        private string PERSON_PHONE;
        private string UNIT_CODE;
        private string UNIT_NAME;
        private string ON_JOB;
        private string JOB;
        private string TECH_TITLE;
        private string ZIYEZIGE;
        private DateTime WORK_START_DATE;
        private string WORKING_EXPERIENCE;
        private DateTime STARTDATE;
        private string GRADUATEINSTITUTIONS;
        private DateTime GRADUATEDATE;
        private string QUAL_TYPE;
        /// <summary>
        /// DATA_TIMESTAMP is a DateTime here but a string in ChainLeaglPersonBase. The setter keeps
        /// the argument's Kind as passed, so no time-zone conversion happens in this class.
        /// </summary>
        private DateTime DATA_TIMESTAMP;
        private string QUALIFICATION;

        public string getID_CARD() {
	        return ID_CARD;
        }

        public void setID_CARD(string iD_CARD) {
	        ID_CARD = iD_CARD;
        }

        public string getID_CARD_TYPE() {
	        return ID_CARD_TYPE;
        }

        public void setID_CARD_TYPE(string iD_CARD_TYPE) {
	        ID_CARD_TYPE = iD_CARD_TYPE;
        }

        public string getPERSON_NAME() {
	        return PERSON_NAME;
        }

        public void setPERSON_NAME(string pERSON_NAME) {
	        PERSON_NAME = pERSON_NAME;
        }

        public string getGENDER() {
	        return GENDER;
        }

        public void setGENDER(string gENDER) {
	        GENDER = gENDER;
        }

        /// <summary>
        /// DateTime is a struct, so this getter and the other date getters hand back a copy of the
        /// stored value.
        /// </summary>
        public DateTime getBIRTHDATE() {
	        return BIRTHDATE;
        }

        /// <summary>
        /// The parameter type rules out null, so a missing date has to be represented by some
        /// DateTime value before calling. No check rejects any value.
        /// </summary>
        public void setBIRTHDATE(DateTime bIRTHDATE) {
	        BIRTHDATE = bIRTHDATE;
        }

        public string getREGION_CODE() {
	        return REGION_CODE;
        }

        public void setREGION_CODE(string rEGION_CODE) {
	        REGION_CODE = rEGION_CODE;
        }

        public string getPERSON_EDU() {
	        return PERSON_EDU;
        }

        public void setPERSON_EDU(string pERSON_EDU) {
	        PERSON_EDU = pERSON_EDU;
        }

        public string getPERSON_PHONE() {
	        return PERSON_PHONE;
        }

        public void setPERSON_PHONE(string pERSON_PHONE) {
	        PERSON_PHONE = pERSON_PHONE;
        }

        public string getUNIT_CODE() {
	        return UNIT_CODE;
        }

        public void setUNIT_CODE(string uNIT_CODE) {
	        UNIT_CODE = uNIT_CODE;
        }

        public string getUNIT_NAME() {
	        return UNIT_NAME;
        }

        public void setUNIT_NAME(string uNIT_NAME) {
	        UNIT_NAME = uNIT_NAME;
        }

        public string getON_JOB() {
	        return ON_JOB;
        }

        public void setON_JOB(string oN_JOB) {
	        ON_JOB = oN_JOB;
        }

        public string getJOB() {
	        return JOB;
        }

        public void setJOB(string jOB) {
	        JOB = jOB;
        }

        public string getTECH_TITLE() {
	        return TECH_TITLE;
        }

        public void setTECH_TITLE(string tECH_TITLE) {
	        TECH_TITLE = tECH_TITLE;
        }

        public string getZIYEZIGE() {
	        return ZIYEZIGE;
        }

        public void setZIYEZIGE(string zIYEZIGE) {
	        ZIYEZIGE = zIYEZIGE;
        }

        /// <summary>
        /// WORK_START_DATE, STARTDATE and GRADUATEDATE are set independently with no ordering
        /// check. A work start before graduation, or any other sequence, is stored as given.
        /// </summary>
        public DateTime getWORK_START_DATE() {
	        return WORK_START_DATE;
        }

        public void setWORK_START_DATE(DateTime wORK_START_DATE) {
	        WORK_START_DATE = wORK_START_DATE;
        }

        public string getWORKING_EXPERIENCE() {
	        return WORKING_EXPERIENCE;
        }

        /// <summary>
        /// WORKING_EXPERIENCE is text and is not computed from WORK_START_DATE. Changing the date
        /// leaves it unchanged, so the two can disagree.
        /// </summary>
        public void setWORKING_EXPERIENCE(string wORKING_EXPERIENCE) {
	        WORKING_EXPERIENCE = wORKING_EXPERIENCE;
        }

        public DateTime getSTARTDATE() {
	        return STARTDATE;
        }

        public void setSTARTDATE(DateTime sTARTDATE) {
	        STARTDATE = sTARTDATE;
        }

        public string getGRADUATEINSTITUTIONS() {
	        return GRADUATEINSTITUTIONS;
        }

        public void setGRADUATEINSTITUTIONS(string gRADUATEINSTITUTIONS) {
	        GRADUATEINSTITUTIONS = gRADUATEINSTITUTIONS;
        }

        public DateTime getGRADUATEDATE() {
	        return GRADUATEDATE;
        }

        public void setGRADUATEDATE(DateTime gRADUATEDATE) {
	        GRADUATEDATE = gRADUATEDATE;
        }

        public string getQUAL_TYPE() {
	        return QUAL_TYPE;
        }

        public void setQUAL_TYPE(string qUAL_TYPE) {
	        QUAL_TYPE = qUAL_TYPE;
        }

        public DateTime getDATA_TIMESTAMP() {
	        return DATA_TIMESTAMP;
        }

        public void setDATA_TIMESTAMP(DateTime dATA_TIMESTAMP) {
	        DATA_TIMESTAMP = dATA_TIMESTAMP;
        }

        public string getQUALIFICATION() {
	        return QUALIFICATION;
        }

        /// <summary>
        /// QUALIFICATION and QUAL_TYPE are separate fields, and setting one never updates the
        /// other.
        /// </summary>
        public void setQUALIFICATION(string qUALIFICATION) {
	        QUALIFICATION = qUALIFICATION;
        }
    }
}
