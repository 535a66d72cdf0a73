/*
 * Holds a batch similarity request: a section identifier, an industry value, the joined chapter
 * list and a list of DanWeiInfo entries for the supplier files.
 */
using System;
using System.Collections.Generic;
using Alvorio.Minonor.Api.MinonorSaas.domain;

namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    /**
	 * 相似度请求对象
	 */
    public class SimilarityBatchRequest {
        //标段唯一标识，唯一即可
        private String biaoduanguid;
        //行业类型，静态值传shuili或者dianli
        private String sim;
        //章节数组长度以及顺序必须保持一致章节1+ — + 章节2+ — + 章节3+
        private String para_sim;
        //相似度文件集合 供应商rowguid 供应商名称 章节数组 文件路径
        private List<DanWeiInfo> danweiinfos;

        /// <summary>
        /// The empty constructor leaves all four values null, including danweiinfos, so callers
        /// must set the list before adding to it.
        /// </summary>
        public SimilarityBatchRequest() {
        }

        /**
         * 构造方法
         * @param biaoduanguid    标段唯一标识，唯一即可
         * @param sim             行业类型，静态值传shuili或者dianli
         * @param para_sim        章节数组长度以及顺序必须保持一致章节1+ — + 章节2+ — + 章节3+
         * @param danweiinfos     相似度文件集合 供应商rowguid 供应商名称 章节数组 文件路径
         */
        public SimilarityBatchRequest(String biaoduanguid, String sim, String para_sim, List<DanWeiInfo> danweiinfos) {
            // danweiinfos is stored by reference, not copied, so entries added later to the
            // caller's list also appear in this request.
            this.biaoduanguid = biaoduanguid;
            this.sim = sim;
            this.para_sim = para_sim;
            this.danweiinfos = danweiinfos;
        }

        public String getBiaoduanguid() {
            return biaoduanguid;
        }

        public void setBiaoduanguid(String biaoduanguid) {
            this.biaoduanguid = biaoduanguid;
        }

        public List<DanWeiInfo> getDanweiinfos()
        {
            return danweiinfos;
        }

        public void setDanweiinfos(List<DanWeiInfo> danweiinfos)
        {
            this.danweiinfos = danweiinfos;
        }

        public string getSim()
        {
            return sim;
        }

        public void setSim(string sim)
        {
            this.sim = sim;
        }

        /// <summary>
        /// para_sim stays one joined string; this class does not split it or compare its chapter
        /// count with the chapter arrays inside danweiinfos.
        /// </summary>
        public string getPara_sim()
        {
            return para_sim;
        }

        public void setPara_sim(string para_sim)
        {
            this.para_sim = para_sim;
        }


      
    }
}
