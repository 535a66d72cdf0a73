/*
 * Carries two strings for a file-check application. The setters store them as given, with no
 * format or length check, so an empty or malformed code passes through unchanged. It shares the
 * field name danweiname with DanWeiInfo, but the two are not linked.
 */
using System;

namespace Alvorio.Minonor.Api.MinonorSaas.domain
{
    public class TBFileCheckApplyExtInfo
    {

        // 单位名称
        private String danweiname;

        // 统一社会信用代码
        private String unifiedsocialcreditcode;

        public string getDanweiname()
        {
            return danweiname;
        }

        public void setDanweiname(string danweiname)
        {
            this.danweiname = danweiname;
        }

        public string getUnifiedsocialcreditcode()
        {
            return unifiedsocialcreditcode;
        }

        public void setUnifiedsocialcreditcode(string unifiedsocialcreditcode)
        {
            this.unifiedsocialcreditcode = unifiedsocialcreditcode;
        }
    }
}
