/*
 * Wraps one url string for a similarity result, null until setUrl is called.
 */
using System;

namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    /**
	 * 相似度对象
	 * 
	 */
    public class SimilarityObject {
        private String url;

        public String getUrl()
        {
            return url;
        }

        public void setUrl(String url)
        {
            this.url = url;
        }
    }
}
