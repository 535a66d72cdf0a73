/*
 * Holds one DanWei basic record as a flat set of fields, almost all strings, with reg_capital
 * typed as object. Every field is public and also has a get/set pair that reads or writes it
 * directly with no checks, so the two access routes are interchangeable. toString joins every
 * field into one bracketed line.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class DanWeiBasicObject
    {
        /// <summary>
        /// Being public, this and every other field can be filled by a serializer or caller without
        /// going through the setters below.
        /// </summary>
        public string rowguid;
        public string legal_name;
        public string legal_code;
        public string industrytype;
        public string industryname;
        public string region_code;
        public string legal_address;
        /// <summary>
        /// establish_date, certificate_date and zhucedate are plain strings, so no date format is
        /// enforced and sorting or comparing them orders by text, not by time.
        /// </summary>
        public string establish_date;
        public string certificate_date;
        public string zhucedate;
        public string legal_represent;
        public string legal_mobile;
        public string legal_idcard;
        public string area;
        /// <summary>
        /// Typed as object, so it keeps whatever value the producer supplies, such as a boxed
        /// number or a string; a reader must check its runtime type before arithmetic.
        /// </summary>
        public object reg_capital;
        /// <summary>
        /// Like the other dates here, a string with no format enforced.
        /// </summary>
        public string license_end_date;
        public string xukefanwei;
        /// <summary>
        /// country_region and country_region_name, like companytypecode and companytypename below
        /// and industrytype with industryname above, are stored separately; setting one never
        /// updates its partner.
        /// </summary>
        public string country_region;
        public string country_region_name;
        public string registrar;
        public string companytypecode;
        public string companytypename;
        /// <summary>
        /// Also held as text; this class never parses it.
        /// </summary>
        public string inserttime;
        public string datakey;

        public string getRowguid()
        {
            return rowguid;
        }

        /// <summary>
        /// Setters here overwrite without checking for null, duplicates or format, so the last call
        /// wins.
        /// </summary>
        public void setRowguid(string rowguid)
        {
            this.rowguid = rowguid;
        }

        public string getLegal_name()
        {
            return legal_name;
        }

        public void setLegal_name(string legal_name)
        {
            this.legal_name = legal_name;
        }

        public string getLegal_code()
        {
            return legal_code;
        }

        public void setLegal_code(string legal_code)
        {
            this.legal_code = legal_code;
        }

        public string getIndustrytype()
        {
            return industrytype;
        }

        public void setIndustrytype(string industrytype)
        {
            this.industrytype = industrytype;
        }

        public string getIndustryname()
        {
            return industryname;
        }

        public void setIndustryname(string industryname)
        {
            this.industryname = industryname;
        }

        public string getRegion_code()
        {
            return region_code;
        }

        public void setRegion_code(string region_code)
        {
            this.region_code = region_code;
        }

        public string getLegal_address()
        {
            return legal_address;
        }

        public void setLegal_address(string legal_address)
        {
            this.legal_address = legal_address;
        }

        public string getEstablish_date()
        {
            return establish_date;
        }

        public void setEstablish_date(string establish_date)
        {
            this.establish_date = establish_date;
        }

        public string getCertificate_date()
        {
            return certificate_date;
        }

        public void setCertificate_date(string certificate_date)
        {
            this.certificate_date = certificate_date;
        }

        public string getZhucedate()
        {
            return zhucedate;
        }

        public void setZhucedate(string zhucedate)
        {
            this.zhucedate = zhucedate;
        }

        public string getLegal_represent()
        {
            return legal_represent;
        }

        public void setLegal_represent(string legal_represent)
        {
            this.legal_represent = legal_represent;
        }

        public string getLegal_mobile()
        {
            return legal_mobile;
        }

        public void setLegal_mobile(string legal_mobile)
        {
            this.legal_mobile = legal_mobile;
        }

        public string getLegal_idcard()
        {
            return legal_idcard;
        }

        public void setLegal_idcard(string legal_idcard)
        {
            this.legal_idcard = legal_idcard;
        }

        public string getArea()
        {
            return area;
        }

        public void setArea(string area)
        {
            this.area = area;
        }

        /// <summary>
        /// Returns the stored object unconverted; a caller expecting a decimal or double must cast
        /// or convert it and handle other runtime types.
        /// </summary>
        public object getReg_capital()
        {
            return reg_capital;
        }

        /// <summary>
        /// Accepts any object, including null, without checking that it holds a number.
        /// </summary>
        public void setReg_capital(object reg_capital)
        {
            this.reg_capital = reg_capital;
        }

        public string getLicense_end_date()
        {
            return license_end_date;
        }

        public void setLicense_end_date(string license_end_date)
        {
            this.license_end_date = license_end_date;
        }

        public string getXukefanwei()
        {
            return xukefanwei;
        }

        public void setXukefanwei(string xukefanwei)
        {
            this.xukefanwei = xukefanwei;
        }

        public string getCountry_region()
        {
            return country_region;
        }

        public void setCountry_region(string country_region)
        {
            this.country_region = country_region;
        }

        public string getCountry_region_name()
        {
            return country_region_name;
        }

        public void setCountry_region_name(string country_region_name)
        {
            this.country_region_name = country_region_name;
        }

        public string getRegistrar()
        {
            return registrar;
        }

        public void setRegistrar(string registrar)
        {
            this.registrar = registrar;
        }

        public string getCompanytypecode()
        {
            return companytypecode;
        }

        public void setCompanytypecode(string companytypecode)
        {
            this.companytypecode = companytypecode;
        }

        public string getCompanytypename()
        {
            return companytypename;
        }

        public void setCompanytypename(string companytypename)
        {
            this.companytypename = companytypename;
        }

        public string getInserttime()
        {
            return inserttime;
        }

        public void setInserttime(string inserttime)
        {
            this.inserttime = inserttime;
        }

        public string getDatakey()
        {
            return datakey;
        }

        public void setDatakey(string datakey)
        {
            this.datakey = datakey;
        }

        /// <summary>
        /// A plain method named toString, not an override of object.ToString, so string
        /// interpolation or Console.WriteLine on this object still prints only the type name; call
        /// toString explicitly to get the field dump.
        /// </summary>
        public string toString()
        {
            // String concatenation turns a null field into empty text and calls ToString on
            // reg_capital, so with rowguid "a1", legal_name null and reg_capital 5000 the result
            // starts "DanWeiBasicObject [rowguid=a1, legal_name=, legal_code=" and later contains
            // "reg_capital=5000".
            return "DanWeiBasicObject [rowguid=" + rowguid + ", legal_name=" + legal_name + ", legal_code=" + legal_code + ", industrytype="
                    + industrytype + ", industryname=" + industryname + ", region_code=" + region_code + ", legal_address=" + legal_address
                    + ", establish_date=" + establish_date + ", certificate_date=" + certificate_date + ", zhucedate=" + zhucedate
                    + ", legal_represent=" + legal_represent + ", legal_mobile=" + legal_mobile + ", legal_idcard=" + legal_idcard + ", area="
                    + area + ", reg_capital=" + reg_capital + ", license_end_date=" + license_end_date + ", xukefanwei=" + xukefanwei
                    + ", country_region=" + country_region + ", country_region_name=" + country_region_name + ", registrar=" + registrar
                    + ", companytypecode=" + companytypecode + ", companytypename=" + companytypename + ", inserttime=" + inserttime + ", datakey="
                    + datakey + "]";
        }

    }
}
