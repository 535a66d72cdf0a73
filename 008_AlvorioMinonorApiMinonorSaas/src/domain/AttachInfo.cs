/*
 * Holds an attachment's guid, its code and its OCRCheckResult. The setters store whatever they are
 * given without checks, so each part stays null until it is set.
 */
using System;

namespace Alvorio.Minonor.Api.MinonorSaas.domain
{
    public class AttachInfo
    {
        private String attachGuid;
        private String attachCode;
        /// <summary>
        /// OCRCheckResult carries its own attachGuid and attachCode, and nothing here keeps them
        /// equal to this object's pair.
        /// </summary>
        private OCRCheckResult checkResult;

        public string getAttachGuid()
        {
            return attachGuid;
        }

        public void setAttachGuid(string attachGuid)
        {
            this.attachGuid = attachGuid;
        }

        public string getAttachCode()
        {
            return attachCode;
        }

        public void setAttachCode(string attachCode)
        {
            this.attachCode = attachCode;
        }

        public OCRCheckResult getCheckResult()
        {
            return checkResult;
        }

        public void setCheckResult(OCRCheckResult checkResult)
        {
            this.checkResult = checkResult;
        }
    }
}
