/*
 * Records the outcome of a check on one attachment of one danwei: who checked it, when, and three
 * separate status strings. The setters store values as given, with no validation and no link
 * between fields, so any mix of statuses can be held. AttachInfo embeds one of these but keeps its
 * own guid and code.
 */
using System;

namespace Alvorio.Minonor.Api.MinonorSaas.domain
{
    public class OCRCheckResult
    {
        /// <summary>
        /// These three ids are not checked against the owning AttachInfo, so a caller who wants
        /// them to match must set both.
        /// </summary>
        private String danWeiGuid;
        private String attachCode;
        private String attachGuid;
        //检测结果
        private String checkResult;
        //审核人
        private String checkUserName;
        //审核人uuid
        private String checkUserGuid;
        //审核时间
        private DateTime checkDate;
        //审查结果
        private String checkStatus;
        //复核状态
        private String finalCheckStatus;

        public string getDanWeiGuid()
        {
            return danWeiGuid;
        }

        public void setDanWeiGuid(string danWeiGuid)
        {
            this.danWeiGuid = danWeiGuid;
        }

        public string getAttachCode()
        {
            return attachCode;
        }

        public void setAttachCode(string attachCode)
        {
            this.attachCode = attachCode;
        }

        public string getAttachGuid()
        {
            return attachGuid;
        }

        public void setAttachGuid(string attachGuid)
        {
            this.attachGuid = attachGuid;
        }

        public string getCheckResult()
        {
            return checkResult;
        }

        public void setCheckResult(string checkResult)
        {
            this.checkResult = checkResult;
        }

        public string getCheckUserName()
        {
            return checkUserName;
        }

        public void setCheckUserName(string checkUserName)
        {
            this.checkUserName = checkUserName;
        }

        public string getCheckUserGuid()
        {
            return checkUserGuid;
        }

        public void setCheckUserGuid(string checkUserGuid)
        {
            this.checkUserGuid = checkUserGuid;
        }

        /// <summary>
        /// checkDate is a DateTime, so an unset value reads as DateTime.MinValue, not null. Test
        /// for that before treating it as a real time.
        /// </summary>
        public DateTime getCheckDate()
        {
            return checkDate;
        }

        public void setCheckDate(DateTime checkDate)
        {
            this.checkDate = checkDate;
        }

        public string getCheckStatus()
        {
            return checkStatus;
        }

        public void setCheckStatus(string checkStatus)
        {
            this.checkStatus = checkStatus;
        }

        /// <summary>
        /// finalCheckStatus is set on its own; setting checkStatus or checkResult does not change
        /// it.
        /// </summary>
        public string getFinalCheckStatus()
        {
            return finalCheckStatus;
        }

        public void setFinalCheckStatus(string finalCheckStatus)
        {
            this.finalCheckStatus = finalCheckStatus;
        }
    }
}
