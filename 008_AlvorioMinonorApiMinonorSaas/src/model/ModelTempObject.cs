/*
 * Holds one template-content result as five independent string fields: url, chaptertitle,
 * modeltempcontent, filecontent and action. Each is read and written only through its own get and
 * set pair, and nothing is validated or derived.
 */
using System;

namespace Alvorio.Minonor.Api.MinonorSaas.model
{

    /**
	 * 模板内容对象
	 * 
	 */
    public class ModelTempObject {

        //url
        private String url;
        //章节标题
        private String chaptertitle;
        //模板内容
        private String modeltempcontent;
        //原文内容
        private String filecontent;
        //类型
        private String action;

        public String getChaptertitle() {
            return chaptertitle;
        }

        public void setChaptertitle(String chaptertitle) {
            this.chaptertitle = chaptertitle;
        }

        public String getModeltempcontent() {
            return modeltempcontent;
        }

        public void setModeltempcontent(String modeltempcontent) {
            this.modeltempcontent = modeltempcontent;
        }

        public String getFilecontent() {
            return filecontent;
        }

        public void setFilecontent(String filecontent) {
            this.filecontent = filecontent;
        }

        public String getAction() {
            return action;
        }

        public void setAction(String action) {
            this.action = action;
        }

        /// <summary>
        /// The parameterless constructor leaves every field null until a setter runs, so readers
        /// must handle null for any value not yet set.
        /// </summary>
        public ModelTempObject() {
        }

        public String getUrl() {
            return url;
        }

        public void setUrl(String url) {
            this.url = url;
        }
    }
}
