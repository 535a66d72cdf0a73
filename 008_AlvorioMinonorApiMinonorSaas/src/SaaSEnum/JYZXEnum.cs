/*
 * Maps Chinese category labels to chain code strings in one public static dictionary, filled once
 * by the static constructor before first access.
 */
using System.Collections.Generic;

namespace Alvorio.Minonor.Api.MinonorSaas.SaaSEnum
{
    public static class JYZXEnum
    {
        public static Dictionary<string, string> JYZXEnummap;
        static JYZXEnum()
        {
            // Dictionary.Add throws on a repeated key, so adding a duplicate label here would make
            // the type fail to initialize.
            JYZXEnummap = new Dictionary<string, string>();

            // This group maps to codes numbered Chain5.., plus ChainA11.
            JYZXEnummap.Add("招标公告与资格预审公告", "Chain503");
            JYZXEnummap.Add("中标结果公告", "Chain513");
            JYZXEnummap.Add("采购资格预审公告", "Chain551");
            JYZXEnummap.Add("政府采购变更事项变更公告", "Chain552");
            JYZXEnummap.Add("政府采购中标成交结果公告", "Chain553");
            JYZXEnummap.Add("建设工程变更公告", "ChainA11");
            JYZXEnummap.Add("中标候选人公示", "Chain511");

            // Labels ending in 产权 map to codes that start with ChainC.
            JYZXEnummap.Add("交易公告产权", "ChainC02");
            JYZXEnummap.Add("澄清公告产权交易", "ChainC03");
            JYZXEnummap.Add("成交公示产权交易", "ChainC04");
            
            // Labels ending in 国土资源 map to codes that start with ChainD.
            JYZXEnummap.Add("交易公告国土资源", "ChainD02");
            JYZXEnummap.Add("变更公告国土资源", "ChainD03");
            JYZXEnummap.Add("成交公告国土资源", "ChainD04");
        }
    }
}
