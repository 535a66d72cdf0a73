/*
 * Holds one JSGC contract record as public fields, mostly strings, with bid_amount and
 * contract_price typed as object. Each get/set pair reads or writes its field directly with no
 * checks, so direct field access and the methods behave the same.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class JSGCContractObject
    {
        /// <summary>
        /// Public fields let a serializer or caller set values without the setters, which add
        /// nothing beyond assignment.
        /// </summary>
        public string rowguid;
        public string projectcode;
        public string projectname;
        public string bid_section_code;
        public string bid_section_name;
        public string bidder_name;
        public string bidder_code;
        /// <summary>
        /// bid_amount and contract_price are object, so they hold whatever the producer supplies,
        /// such as a boxed number or a string; check the runtime type before comparing or adding
        /// them.
        /// </summary>
        public object bid_amount;
        public object contract_price;
        /// <summary>
        /// A string, so no date format is enforced and comparisons order by text.
        /// </summary>
        public string contract_sign_time;
        /// <summary>
        /// inserttime is likewise text, never parsed in this class.
        /// </summary>
        public string inserttime;
        public string regioncode;
        public string datakey;

        public string getRowguid()
        {
            return rowguid;
        }

        public void setRowguid(string rowguid)
        {
            this.rowguid = rowguid;
        }

        public string getProjectcode()
        {
            return projectcode;
        }

        public void setProjectcode(string projectcode)
        {
            this.projectcode = projectcode;
        }

        public string getProjectname()
        {
            return projectname;
        }

        public void setProjectname(string projectname)
        {
            this.projectname = projectname;
        }

        public string getBid_section_code()
        {
            return bid_section_code;
        }

        public void setBid_section_code(string bid_section_code)
        {
            this.bid_section_code = bid_section_code;
        }

        public string getBid_section_name()
        {
            return bid_section_name;
        }

        public void setBid_section_name(string bid_section_name)
        {
            this.bid_section_name = bid_section_name;
        }

        public string getBidder_name()
        {
            return bidder_name;
        }

        public void setBidder_name(string bidder_name)
        {
            this.bidder_name = bidder_name;
        }

        public string getBidder_code()
        {
            return bidder_code;
        }

        public void setBidder_code(string bidder_code)
        {
            this.bidder_code = bidder_code;
        }

        /// <summary>
        /// Returns the stored object unconverted; arithmetic needs a cast or Convert call that fits
        /// its actual runtime type.
        /// </summary>
        public object getBid_amount()
        {
            return bid_amount;
        }

        /// <summary>
        /// Accepts any object, including null, with no numeric check.
        /// </summary>
        public void setBid_amount(object bid_amount)
        {
            this.bid_amount = bid_amount;
        }

        public object getContract_price()
        {
            return contract_price;
        }

        /// <summary>
        /// Like setBid_amount, stores any object; bid_amount and contract_price are never compared
        /// or kept in step here.
        /// </summary>
        public void setContract_price(object contract_price)
        {
            this.contract_price = contract_price;
        }

        public string getContract_sign_time()
        {
            return contract_sign_time;
        }

        public void setContract_sign_time(string contract_sign_time)
        {
            this.contract_sign_time = contract_sign_time;
        }

        public string getInserttime()
        {
            return inserttime;
        }

        public void setInserttime(string inserttime)
        {
            this.inserttime = inserttime;
        }

        public string getRegioncode()
        {
            return regioncode;
        }

        public void setRegioncode(string regioncode)
        {
            this.regioncode = regioncode;
        }

        public string getDatakey()
        {
            return datakey;
        }

        public void setDatakey(string datakey)
        {
            this.datakey = datakey;
        }

    }
}
