/*
 * Holds one winning-bid record of a procurement project: project and section codes and names,
 * winning bidder, purchaser and agency, region, address, price, times, funding and source data.
 * Most fields are public and also have get and set pairs over the same storage. Three are private
 * and reachable only through their accessors, and two of those start as empty strings instead of
 * null.
 */
using System;

namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class ZFCGDanWeiZhongBiaoObject
    {

        /// <summary>
        /// Public fields and their accessors share one field, so a value written directly, as in
        /// obj.rowguid = "a", is what getRowguid returns, and the reverse.
        /// </summary>
        public String rowguid;
        public String purchase_project_code;
        public String purchase_project_name;
        public String purchase_section_code;
        public String purchase_section_name;
        public String winningbidder_name;
        public String winningbidder_code;
        /// <summary>
        /// publicityendtime, inserttime and win_bid_bulletin_start_time are strings, so no date
        /// format is enforced here and any text is stored as given.
        /// </summary>
        public String publicityendtime;
        /// <summary>
        /// win_bid_price is typed Object, so it can hold a number, a string or null; callers must
        /// test its runtime type before doing arithmetic.
        /// </summary>
        public Object win_bid_price;
        public String url;
        public String projectjiaoyitype;
        public String purchaser_name;
        /// <summary>
        /// The agency name starts as an empty string, so getPurchaser_agency_name returns "" rather
        /// than null on a fresh object. That lasts until a setter replaces it, possibly with null.
        /// </summary>
        private String purchaser_agency_name = "";
        /// <summary>
        /// The agency code likewise defaults to "", and setPurchaser_agency_code accepts null
        /// without restoring that default.
        /// </summary>
        private String purchaser_agency_code = "";
        public String region_code;
        public String region_name;
        public String address;
        /// <summary>
        /// limite_time is also Object, like win_bid_price, so its getter and setter take and return
        /// object and no time type is assumed.
        /// </summary>
        public Object limite_time;
        public String purchaser_code;
        public String approvalnumber;
        public String fund_source;
        public String contributionscale;
        public String inserttime;
        public String datakey;
        public String win_bid_bulletin_start_time;
        /// <summary>
        /// winningbidinfo is private and has no initialiser, so it is null until setWinningbidinfo
        /// runs and can't be written as a field from outside.
        /// </summary>
        private String winningbidinfo;

        public string getRowguid()
        {
            return rowguid;
        }

        public void setRowguid(string rowguid)
        {
            this.rowguid = rowguid;
        }

        public string getPurchase_project_code()
        {
            return purchase_project_code;
        }

        public void setPurchase_project_code(string purchase_project_code)
        {
            this.purchase_project_code = purchase_project_code;
        }

        public string getPurchase_project_name()
        {
            return purchase_project_name;
        }

        public void setPurchase_project_name(string purchase_project_name)
        {
            this.purchase_project_name = purchase_project_name;
        }

        public string getPurchase_section_code()
        {
            return purchase_section_code;
        }

        public void setPurchase_section_code(string purchase_section_code)
        {
            this.purchase_section_code = purchase_section_code;
        }

        public string getPurchase_section_name()
        {
            return purchase_section_name;
        }

        public void setPurchase_section_name(string purchase_section_name)
        {
            this.purchase_section_name = purchase_section_name;
        }

        public string getWinningbidder_name()
        {
            return winningbidder_name;
        }

        public void setWinningbidder_name(string winningbidder_name)
        {
            this.winningbidder_name = winningbidder_name;
        }

        public string getWinningbidder_code()
        {
            return winningbidder_code;
        }

        public void setWinningbidder_code(string winningbidder_code)
        {
            this.winningbidder_code = winningbidder_code;
        }

        public string getPublicityendtime()
        {
            return publicityendtime;
        }

        public void setPublicityendtime(string publicityendtime)
        {
            this.publicityendtime = publicityendtime;
        }

        /// <summary>
        /// Returns the untyped price exactly as stored, with no conversion.
        /// </summary>
        public object getWin_bid_price()
        {
            return win_bid_price;
        }

        /// <summary>
        /// Accepts any object for the price; a decimal, a string like "1200.50" and null are all
        /// stored unchanged.
        /// </summary>
        public void setWin_bid_price(object win_bid_price)
        {
            this.win_bid_price = win_bid_price;
        }

        public string getUrl()
        {
            return url;
        }

        public void setUrl(string url)
        {
            this.url = url;
        }

        public string getProjectjiaoyitype()
        {
            return projectjiaoyitype;
        }

        public void setProjectjiaoyitype(string projectjiaoyitype)
        {
            this.projectjiaoyitype = projectjiaoyitype;
        }

        public string getPurchaser_name()
        {
            return purchaser_name;
        }

        public void setPurchaser_name(string purchaser_name)
        {
            this.purchaser_name = purchaser_name;
        }

        public string getRegion_code()
        {
            return region_code;
        }

        public void setRegion_code(string region_code)
        {
            this.region_code = region_code;
        }

        public string getRegion_name()
        {
            return region_name;
        }

        public void setRegion_name(string region_name)
        {
            this.region_name = region_name;
        }

        public string getAddress()
        {
            return address;
        }

        public void setAddress(string address)
        {
            this.address = address;
        }

        /// <summary>
        /// Returns the untyped time limit as stored.
        /// </summary>
        public object getLimite_time()
        {
            return limite_time;
        }

        public void setLimite_time(object limite_time)
        {
            this.limite_time = limite_time;
        }

        public string getPurchaser_code()
        {
            return purchaser_code;
        }

        public void setPurchaser_code(string purchaser_code)
        {
            this.purchaser_code = purchaser_code;
        }

        public string getApprovalnumber()
        {
            return approvalnumber;
        }

        public void setApprovalnumber(string approvalnumber)
        {
            this.approvalnumber = approvalnumber;
        }

        public string getFund_source()
        {
            return fund_source;
        }

        public void setFund_source(string fund_source)
        {
            this.fund_source = fund_source;
        }

        public string getContributionscale()
        {
            return contributionscale;
        }

        public void setContributionscale(string contributionscale)
        {
            this.contributionscale = contributionscale;
        }

        public string getInserttime()
        {
            return inserttime;
        }

        public void setInserttime(string inserttime)
        {
            this.inserttime = inserttime;
        }

        /// <summary>
        /// datakey is a plain string field with no link to any other member here.
        /// </summary>
        public string getDatakey()
        {
            return datakey;
        }

        public void setDatakey(string datakey)
        {
            this.datakey = datakey;
        }

        public string getWin_bid_bulletin_start_time()
        {
            return win_bid_bulletin_start_time;
        }

        public void setWin_bid_bulletin_start_time(string win_bid_bulletin_start_time)
        {
            this.win_bid_bulletin_start_time = win_bid_bulletin_start_time;
        }

        /// <summary>
        /// This is the only accessor pair for winningbidinfo, and the getter returns null on a new
        /// object.
        /// </summary>
        public string getWinningbidinfo()
        {
            return winningbidinfo;
        }

        public void setWinningbidinfo(string winningbidinfo)
        {
            this.winningbidinfo = winningbidinfo;
        }

        /// <summary>
        /// Unlike the other getters, this one and getPurchaser_agency_code return an empty string,
        /// not null, when nothing has been set.
        /// </summary>
        public string getPurchaser_agency_name()
        {
            return purchaser_agency_name;
        }

        public void setPurchaser_agency_name(string purchaser_agency_name)
        {
            this.purchaser_agency_name = purchaser_agency_name;
        }

        public string getPurchaser_agency_code()
        {
            return purchaser_agency_code;
        }

        /// <summary>
        /// Overwrites the "" default; passing null makes the getter return null from then on.
        /// </summary>
        public void setPurchaser_agency_code(string purchaser_agency_code)
        {
            this.purchaser_agency_code = purchaser_agency_code;
        }
    }
}
