/*
 * Holds one JSGC DanWei ZhongBiao record: twenty-four public fields, mostly strings with
 * bid_amount and limite_time typed as object, followed by four private String fields. Each field
 * has a get/set pair that reads or writes it with no checks. toString concatenates all
 * twenty-eight fields into one bracketed line.
 */
using System;

namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class JSGCDanWeiZhongBiaoObject
    {

        /// <summary>
        /// Public, so a serializer or caller can assign it, and the twenty-three other public
        /// fields, directly; the setters below add nothing beyond assignment.
        /// </summary>
        public string rowguid;
        public string projectcode;
        public string projectname;
        public string bid_section_code;
        public string bid_section_name;
        /// <summary>
        /// win_bidder_name and win_bidder_code are stored independently; nothing checks that a name
        /// matches its code.
        /// </summary>
        public string win_bidder_name;
        public string win_bidder_code;
        /// <summary>
        /// noticeenddate and notice_send_time are strings, so no date format is enforced and
        /// comparing them orders by text, not by time.
        /// </summary>
        public string noticeenddate;
        /// <summary>
        /// Typed as object, so it holds whatever the producer supplies, such as a boxed number or a
        /// string; check its runtime type before arithmetic.
        /// </summary>
        public object bid_amount;
        /// <summary>
        /// url is a plain string; no format or reachability check happens here.
        /// </summary>
        public string url;
        /// <summary>
        /// projectjiaoyitype is a separate field from the private projectjytype below; setting one
        /// never updates the other.
        /// </summary>
        public string projectjiaoyitype;
        /// <summary>
        /// tenderer_name and tender_code, like tender_agency_name and tender_agency_code below, are
        /// separate strings with no link enforced between them.
        /// </summary>
        public string tenderer_name;
        public string tender_code;
        /// <summary>
        /// region_code and region_name are likewise kept apart; setting one never changes the
        /// other.
        /// </summary>
        public string region_code;
        public string region_name;
        public string address;
        /// <summary>
        /// Also object, holding any runtime type; nothing here converts it to a number or duration.
        /// </summary>
        public object limite_time;
        public string approvalnumber;
        public string fund_source;
        public string contributionscale;
        public string inserttime;
        public string sectionclassifycode;
        public string datakey;
        public string notice_send_time;
        /// <summary>
        /// These four private String fields, unlike the public ones above, can be reached only
        /// through their get/set methods, so anything that reads or writes public fields alone will
        /// not see them.
        /// </summary>
        private String winningbidinfo;
        private String projectjytype;
        private String tender_agency_name;
        private String tender_agency_code;
    
          
        public string getRowguid() {
            return rowguid;
        }
        
        /// <summary>
        /// Setters in this class overwrite silently, so the last value assigned wins and null
        /// clears the field.
        /// </summary>
        public  void setRowguid(string rowguid) {
            this.rowguid = rowguid;
        }
        
        public string getProjectcode() {
            return projectcode;
        }
        
        public  void setProjectcode(string projectcode) {
            this.projectcode = projectcode;
        }
        
        public string getProjectname() {
            return projectname;
        }
        
        public  void setProjectname(string projectname) {
            this.projectname = projectname;
        }
        
        public string getBid_section_code() {
            return bid_section_code;
        }
        
        public  void setBid_section_code(string bid_section_code) {
            this.bid_section_code = bid_section_code;
        }
        
        public string getBid_section_name() {
            return bid_section_name;
        }
        
        public  void setBid_section_name(string bid_section_name) {
            this.bid_section_name = bid_section_name;
        }
        
        public string getWin_bidder_name() {
            return win_bidder_name;
        }
        
        public  void setWin_bidder_name(string win_bidder_name) {
            this.win_bidder_name = win_bidder_name;
        }
        
        public string getWin_bidder_code() {
            return win_bidder_code;
        }
        
        public  void setWin_bidder_code(string win_bidder_code) {
            this.win_bidder_code = win_bidder_code;
        }
        
        public string getNoticeenddate() {
            return noticeenddate;
        }
        
        public  void setNoticeenddate(string noticeenddate) {
            this.noticeenddate = noticeenddate;
        }
        
        /// <summary>
        /// Returns the stored object unconverted; a caller needs a cast or Convert call that
        /// matches its runtime type.
        /// </summary>
        public object getBid_amount() {
            return bid_amount;
        }
        
        /// <summary>
        /// Accepts any object, including null, without a numeric check.
        /// </summary>
        public  void setBid_amount(object bid_amount) {
            this.bid_amount = bid_amount;
        }
        
        public string getUrl() {
            return url;
        }
        
        public  void setUrl(string url) {
            this.url = url;
        }
        
        public string getProjectjiaoyitype() {
            return projectjiaoyitype;
        }
        
        public  void setProjectjiaoyitype(string projectjiaoyitype) {
            this.projectjiaoyitype = projectjiaoyitype;
        }
        
        public string getTenderer_name() {
            return tenderer_name;
        }
        
        public  void setTenderer_name(string tenderer_name) {
            this.tenderer_name = tenderer_name;
        }
        
        public string getTender_code() {
            return tender_code;
        }
        
        public  void setTender_code(string tender_code) {
            this.tender_code = tender_code;
        }
        
        public string getRegion_code() {
            return region_code;
        }
        
        public  void setRegion_code(string region_code) {
            this.region_code = region_code;
        }
        
        public string getRegion_name() {
            return region_name;
        }
        
        public  void setRegion_name(string region_name) {
            this.region_name = region_name;
        }
        
        public string getAddress() {
            return address;
        }
        
        public  void setAddress(string address) {
            this.address = address;
        }
        
        /// <summary>
        /// Like getBid_amount, hands back the raw object, so the caller handles its runtime type.
        /// </summary>
        public object getLimite_time() {
            return limite_time;
        }
        
        public  void setLimite_time(object limite_time) {
            this.limite_time = limite_time;
        }
        
        public string getApprovalnumber() {
            return approvalnumber;
        }
        
        public  void setApprovalnumber(string approvalnumber) {
            this.approvalnumber = approvalnumber;
        }
        
        public string getFund_source() {
            return fund_source;
        }
        
        public  void setFund_source(string fund_source) {
            this.fund_source = fund_source;
        }
        
        public string getContributionscale() {
            return contributionscale;
        }
        
        public  void setContributionscale(string contributionscale) {
            this.contributionscale = contributionscale;
        }
        
        public string getInserttime() {
            return inserttime;
        }
        
        public  void setInserttime(string inserttime) {
            this.inserttime = inserttime;
        }
        
        public string getSectionclassifycode() {
            return sectionclassifycode;
        }
        
        public  void setSectionclassifycode(string sectionclassifycode) {
            this.sectionclassifycode = sectionclassifycode;
        }
        
        public string getDatakey() {
            return datakey;
        }
        
        public  void setDatakey(string datakey) {
            this.datakey = datakey;
        }
        
        public string getNotice_send_time() {
            return notice_send_time;
        }
        
        public  void setNotice_send_time(string notice_send_time) {
            this.notice_send_time = notice_send_time;
        }
        
      
        public String getWinningbidinfo() {
            return winningbidinfo;
        }
        
        /// <summary>
        /// Sets one of the private fields, the only way to fill winningbidinfo from outside the
        /// class.
        /// </summary>
        public  void setWinningbidinfo(String winningbidinfo) {
            this.winningbidinfo = winningbidinfo;
        }
        
        public String getProjectjytype() {
            return projectjytype;
        }
        
        public  void setProjectjytype(String projectjytype) {
            this.projectjytype = projectjytype;
        }
        
        public String getTender_agency_name() {
            return tender_agency_name;
        }
        
        public  void setTender_agency_name(String tender_agency_name) {
            this.tender_agency_name = tender_agency_name;
        }
        
        public String getTender_agency_code() {
            return tender_agency_code;
        }
        
        public  void setTender_agency_code(String tender_agency_code) {
            this.tender_agency_code = tender_agency_code;
        }
        
        /// <summary>
        /// A plain method, not an override of object.ToString, so interpolation or
        /// Console.WriteLine on this object still prints only the type name; call it explicitly for
        /// the field dump.
        /// </summary>
        public string toString() {
            // Concatenation renders null fields as empty text and calls ToString on the object
            // fields, so with rowguid "r1", projectname null and bid_amount 1200 the output starts
            // "JSGCDanWeiZhongBiaoObject [rowguid=r1, projectcode=" and later contains
            // "projectname=, " and "bid_amount=1200".
            return "JSGCDanWeiZhongBiaoObject [rowguid=" + rowguid + ", projectcode=" + projectcode + ", projectname=" + projectname
                    + ", bid_section_code=" + bid_section_code + ", bid_section_name=" + bid_section_name + ", win_bidder_name=" + win_bidder_name
                    + ", win_bidder_code=" + win_bidder_code + ", noticeenddate=" + noticeenddate + ", bid_amount=" + bid_amount + ", url=" + url
                    + ", projectjiaoyitype=" + projectjiaoyitype + ", tenderer_name=" + tenderer_name + ", tender_code=" + tender_code
                    + ", region_code=" + region_code + ", region_name=" + region_name + ", address=" + address + ", limite_time=" + limite_time
                    + ", approvalnumber=" + approvalnumber + ", fund_source=" + fund_source + ", contributionscale=" + contributionscale
                    + ", inserttime=" + inserttime + ", sectionclassifycode=" + sectionclassifycode + ", datakey=" + datakey + ", notice_send_time="
                    + notice_send_time + ", winningbidinfo=" + winningbidinfo + ", projectjytype=" + projectjytype + ", tender_agency_name="
                    + tender_agency_name + ", tender_agency_code=" + tender_agency_code + "]";
        }

    }
}
