/*
 * Holds one xmlcontent string for a form, set by the one-argument constructor or setXmlcontent and
 * returned unchanged by getXmlcontent. The empty constructor leaves it null.
 */
using System;

namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    /**
	 * 表单
	 * 
	 */
    public class PBBFXmlObject {
        private String xmlcontent;

        public PBBFXmlObject() {
        }

        /**
         * 构造方法
         * @param xmlcontent xml内容
         */
        public PBBFXmlObject(String xmlcontent) {
            this.xmlcontent = xmlcontent;
        }

        public String getXmlcontent() {
            return xmlcontent;
        }

        public void setXmlcontent(String xmlcontent) {
            this.xmlcontent = xmlcontent;
        }
    }
}
