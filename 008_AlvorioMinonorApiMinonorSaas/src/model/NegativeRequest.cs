/*
 * Extends BaseRequest with a template name, a model code and an extension field for a
 * negative-list request. The platform and file values are handed on to the base class.
 */
using System;

namespace Alvorio.Minonor.Api.MinonorSaas.model
{

    /**
	 * 负面清单请求对象
	 * 
	 */
    public class NegativeRequest : BaseRequest {

        //模板名称
        private String templatename;
        //模板编号
        private String modelcode;
        //扩展字段
        private String extinfo;

        public NegativeRequest() {
        }

        /**
* @param platformcode  平台唯一编码
* @param datarowguid   标段唯一标识
* @param filename      文件名称
* @param filetype      文件类型
* @param industrytype  行业类型
* @param filestream    文件流
* @param templatename  模板名称
*/
        public NegativeRequest(String platformcode, String datarowguid, String filename, String filetype, String industrytype, String filestream, String templatename, String filepath) : base(platformcode,datarowguid,filename,filetype,industrytype,filestream,filepath) {
            // Only templatename is kept here, while filepath, last in the parameter list, goes to
            // the base constructor with the other six values. modelcode and extinfo stay null
            // unless their setters are called.
            this.templatename = templatename;
        }

        public String getTemplatename() {
            return templatename;
        }

        public void setTemplatename(String templatename) {
            this.templatename = templatename;
        }


        public String getModelcode() {
            return modelcode;
        }

        public void setModelcode(String modelcode) {
            this.modelcode = modelcode;
        }

        public String getExtinfo() {
            return extinfo;
        }

        public void setExtinfo(String extinfo) {
            this.extinfo = extinfo;
        }
    }
}
