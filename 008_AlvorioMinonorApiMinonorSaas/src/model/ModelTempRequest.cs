using System;

namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    /**
	 * 核验请求对象
	 * 
	 */
     public class ModelTempRequest : BaseRequest {


        /**
		 *  模板名称
		 */
        private String modeltempname;

        /// <summary>
        /// The parameterless constructor leaves every field null, including the ones held by
        /// BaseRequest.
        /// </summary>
        public ModelTempRequest() {
        }

        /**
         * 构造方法
         * @param platformcode   平台唯一编码
         * @param datarowguid    标段唯一标识
         * @param filename       文件名称
         * @param filetype       文件类型
         * @param industrytype   行业类型
         * @param filestream     文件流
         * @param modeltempname  模板名称
         */
        public ModelTempRequest(String platformcode, String datarowguid, String filename, String filetype, String industrytype, String filestream, String modeltempname,String filepath) : base(platformcode,datarowguid,filename,filetype,industrytype,filestream,filepath){
            // Only the template name is kept here; the other seven arguments, filepath among them,
            // go to BaseRequest in the order listed.
            this.modeltempname = modeltempname;
        }
        public String getModeltempname() {
            return modeltempname;
        }

        public void setModeltempname(String modeltempname) {
            this.modeltempname = modeltempname;
        }
    }
}
