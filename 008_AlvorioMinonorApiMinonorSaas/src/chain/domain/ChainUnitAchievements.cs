/*
 * Carries one ChainUnitAchievements record: unit and tender section identifiers, amounts, trade
 * type, currency and several dates. All state lives in private fields that are reached only
 * through paired get/set methods, with no properties and no logic. Because the fields are private,
 * JsonUtil's field resolver is what lets Json.NET read and write them. Each JSON member is named
 * exactly as its field, such as "UNIT_CODE" or "ZHONGBIAODATE".
 */
using System;

namespace Alvorio.Minonor.Api.MinonorSaas.chain.domain
{
    /// <summary>
    /// ObjectUtil.ObjectToMap reads public properties only, and this class declares none, so that
    /// helper yields an empty map for it. Convert this class through JsonUtil instead.
    /// </summary>
    public class ChainUnitAchievements
    {

        private string UNIT_CODE;
        private string UNIT_NAME;
        private string SECTION_NO;
        private string BID_SECTION_CODE;
        private string SECTION_NAME;
        private string TENDER_NO;
        private string TENDER_NAME;
        private string PNAME;
        private string ISNOWNOTIN;
        private string ISGETMONEYONTIME;
        /// <summary>
        /// This is a double, so it is 0 when never set or when it is missing from incoming JSON.
        /// That case cannot be told apart from a real zero.
        /// </summary>
        private double MARGIN_RECEIVE_TIME;
        /// <summary>
        /// Amounts such as this one, TBPRICE and CONTRACT_PRICE are kept as strings. No numeric
        /// parsing, validation or rounding happens in this class.
        /// </summary>
        private string BID_AMOUNT;
        private string TRADE_TYPE;
        private string CURRENCY;
        private string MONEY_UNIT;
        /// <summary>
        /// The DateTime fields are value types that default to DateTime.MinValue. When serialised
        /// with JsonUtil.objectToJson's default format, an unset date appears as "0001-01-01
        /// 00:00:00".
        /// </summary>
        private DateTime CONTRACT_SIGN_DATE;
        private DateTime HETONGCOMPLETEDATE;
        private DateTime ZHONGBIAODATE;
        /// <summary>
        /// When a date format is passed to JsonUtil, this field and the other DateTime fields are
        /// read through that format's converter, so incoming text must follow it.
        /// </summary>
        private DateTime DATA_TIMESTAMP;
        private string TBPRICE;
        private string SOURCE;
        private string ID;
        /// <summary>
        /// Unlike the DateTime fields, this one is a string. The date converter leaves it alone,
        /// and whatever text arrives is kept as it is.
        /// </summary>
        private string AUDITDATE;
        private string CONTRACT_PRICE;
        private string PRICE_UNIT;
        private string OTHER_MONEY_UNIT;
        /// <summary>
        /// This field is a string, so no count or size check is applied to it.
        /// </summary>
        private string BIAODUANSIZE;

        public string getUNIT_CODE()
        {
            return UNIT_CODE;
        }

        public void setUNIT_CODE(string uNIT_CODE)
        {
            UNIT_CODE = uNIT_CODE;
        }

        public string getUNIT_NAME()
        {
            return UNIT_NAME;
        }

        public void setUNIT_NAME(string uNIT_NAME)
        {
            UNIT_NAME = uNIT_NAME;
        }

        public string getSECTION_NO()
        {
            return SECTION_NO;
        }

        public void setSECTION_NO(string sECTION_NO)
        {
            SECTION_NO = sECTION_NO;
        }

        public string getBID_SECTION_CODE()
        {
            return BID_SECTION_CODE;
        }

        public void setBID_SECTION_CODE(string bID_SECTION_CODE)
        {
            BID_SECTION_CODE = bID_SECTION_CODE;
        }

        public string getSECTION_NAME()
        {
            return SECTION_NAME;
        }

        public void setSECTION_NAME(string sECTION_NAME)
        {
            SECTION_NAME = sECTION_NAME;
        }

        public string getTENDER_NO()
        {
            return TENDER_NO;
        }

        public void setTENDER_NO(string tENDER_NO)
        {
            TENDER_NO = tENDER_NO;
        }

        public string getTENDER_NAME()
        {
            return TENDER_NAME;
        }

        public void setTENDER_NAME(string tENDER_NAME)
        {
            TENDER_NAME = tENDER_NAME;
        }

        public string getPNAME()
        {
            return PNAME;
        }

        public void setPNAME(string pNAME)
        {
            PNAME = pNAME;
        }

        public string getISNOWNOTIN()
        {
            return ISNOWNOTIN;
        }

        public void setISNOWNOTIN(string iSNOWNOTIN)
        {
            ISNOWNOTIN = iSNOWNOTIN;
        }

        public string getISGETMONEYONTIME()
        {
            return ISGETMONEYONTIME;
        }

        public void setISGETMONEYONTIME(string iSGETMONEYONTIME)
        {
            ISGETMONEYONTIME = iSGETMONEYONTIME;
        }

        /// <summary>
        /// Returns 0 when the value was never set.
        /// </summary>
        public double getMARGIN_RECEIVE_TIME()
        {
            return MARGIN_RECEIVE_TIME;
        }

        public void setMARGIN_RECEIVE_TIME(double mARGIN_RECEIVE_TIME)
        {
            MARGIN_RECEIVE_TIME = mARGIN_RECEIVE_TIME;
        }

        public string getBID_AMOUNT()
        {
            return BID_AMOUNT;
        }

        public void setBID_AMOUNT(string bID_AMOUNT)
        {
            BID_AMOUNT = bID_AMOUNT;
        }

        public string getTRADE_TYPE()
        {
            return TRADE_TYPE;
        }

        public void setTRADE_TYPE(string tRADE_TYPE)
        {
            TRADE_TYPE = tRADE_TYPE;
        }

        public string getCURRENCY()
        {
            return CURRENCY;
        }

        public void setCURRENCY(string cURRENCY)
        {
            CURRENCY = cURRENCY;
        }

        public string getMONEY_UNIT()
        {
            return MONEY_UNIT;
        }

        public void setMONEY_UNIT(string mONEY_UNIT)
        {
            MONEY_UNIT = mONEY_UNIT;
        }

        /// <summary>
        /// Returns DateTime.MinValue when the value was never set. Check for that before formatting
        /// or comparing the date.
        /// </summary>
        public DateTime getCONTRACT_SIGN_DATE()
        {
            return CONTRACT_SIGN_DATE;
        }

        public void setCONTRACT_SIGN_DATE(DateTime cONTRACT_SIGN_DATE)
        {
            CONTRACT_SIGN_DATE = cONTRACT_SIGN_DATE;
        }

        public DateTime getHETONGCOMPLETEDATE()
        {
            return HETONGCOMPLETEDATE;
        }

        public void setHETONGCOMPLETEDATE(DateTime hETONGCOMPLETEDATE)
        {
            HETONGCOMPLETEDATE = hETONGCOMPLETEDATE;
        }

        public DateTime getZHONGBIAODATE()
        {
            return ZHONGBIAODATE;
        }

        public void setZHONGBIAODATE(DateTime zHONGBIAODATE)
        {
            ZHONGBIAODATE = zHONGBIAODATE;
        }

        /// <summary>
        /// Has the same DateTime.MinValue default as the other dates, so an absent timestamp looks
        /// like the earliest possible time.
        /// </summary>
        public DateTime getDATA_TIMESTAMP()
        {
            return DATA_TIMESTAMP;
        }

        public void setDATA_TIMESTAMP(DateTime dATA_TIMESTAMP)
        {
            DATA_TIMESTAMP = dATA_TIMESTAMP;
        }

        public string getTBPRICE()
        {
            return TBPRICE;
        }

        public void setTBPRICE(string tBPRICE)
        {
            TBPRICE = tBPRICE;
        }

        public string getSOURCE()
        {
            return SOURCE;
        }

        public void setSOURCE(string sOURCE)
        {
            SOURCE = sOURCE;
        }

        /// <summary>
        /// This is a plain string. Nothing here checks that it is present or unique.
        /// </summary>
        public string getID()
        {
            return ID;
        }

        public void setID(string iD)
        {
            ID = iD;
        }

        public string getAUDITDATE()
        {
            return AUDITDATE;
        }

        /// <summary>
        /// Takes any text, so the setter does not check that the value is a valid date.
        /// </summary>
        public void setAUDITDATE(string aUDITDATE)
        {
            AUDITDATE = aUDITDATE;
        }

        public string getCONTRACT_PRICE()
        {
            return CONTRACT_PRICE;
        }

        public void setCONTRACT_PRICE(string cONTRACT_PRICE)
        {
            CONTRACT_PRICE = cONTRACT_PRICE;
        }

        public string getPRICE_UNIT()
        {
            return PRICE_UNIT;
        }

        public void setPRICE_UNIT(string pRICE_UNIT)
        {
            PRICE_UNIT = pRICE_UNIT;
        }

        public string getOTHER_MONEY_UNIT()
        {
            return OTHER_MONEY_UNIT;
        }

        public void setOTHER_MONEY_UNIT(string oTHER_MONEY_UNIT)
        {
            OTHER_MONEY_UNIT = oTHER_MONEY_UNIT;
        }

        public string getBIAODUANSIZE()
        {
            return BIAODUANSIZE;
        }

        public void setBIAODUANSIZE(string bIAODUANSIZE)
        {
            BIAODUANSIZE = bIAODUANSIZE;
        }

    }
}
