/*
 * Describes one negative-list match as plain strings with get and set pairs: the entry number, the
 * chapter title where it was found, the forbidden content name, the matched text and an extension
 * field.
 */
using System;


namespace Alvorio.Minonor.Api.MinonorSaas.model
{

    /**
	 * 负面清单对象
	 * 
	 */
    public class NegativeObject {

        //禁止的内容编号
        private String negativeno;
        //章节标题
        private String chaptertitle;
        //禁止的内容
        private String disablecontentname;
        //匹配到的禁止的内容
        private String abnormalcontent;
        //扩展字段
        private String extendinfo;


        public String getNegativeno() {
            return negativeno;
        }

        public void setNegativeno(String negativeno) {
            this.negativeno = negativeno;
        }


        public String getChaptertitle() {
            return chaptertitle;
        }

        public void setChaptertitle(String chaptertitle) {
            this.chaptertitle = chaptertitle;
        }

        public String getDisablecontentname() {
            return disablecontentname;
        }

        public void setDisablecontentname(String disablecontentname) {
            this.disablecontentname = disablecontentname;
        }

        public String getAbnormalcontent() {
            return abnormalcontent;
        }

        public void setAbnormalcontent(String abnormalcontent) {
            this.abnormalcontent = abnormalcontent;
        }

        public String getExtendinfo() {
            return extendinfo;
        }

        public void setExtendinfo(String extendinfo) {
            this.extendinfo = extendinfo;
        }

        /// <summary>
        /// Only a parameterless constructor exists, so each of the five fields starts null and must
        /// be filled by its setter. No setter checks or trims its input.
        /// </summary>
        public NegativeObject() {
        }
    }
}
