/*
 * Carries three strings for marking a unit as viewed: the credit code, a row identifier and
 * free-form data, each with a get and set pair.
 */
using System;

namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    /**
	 * 设置单位已查看对象
	 * 
	 */
    public class SetEnterpriseRequest {
        //统一 社会信用代码
        private String creditcode;
        //唯一标识
        private String rowguid;
        //自定制数据
        private String data;

        public SetEnterpriseRequest() {
        }

        /**
         * 构造方法   
         * @param creditcode   统一 社会信用代码
         * @param rowguid      唯一标识
         * @param data         自定制数据
         */
        public SetEnterpriseRequest(String creditcode, String rowguid, String data) {
            // Values are copied as given in creditcode, rowguid, data order. The empty constructor
            // leaves all three null, and none is checked for format.
            this.creditcode = creditcode;
            this.rowguid = rowguid;
            this.data = data;
        }

        public String getCreditcode() {
            return creditcode;
        }

        public void setCreditcode(String creditcode) {
            this.creditcode = creditcode;
        }

        public String getRowguid() {
            return rowguid;
        }

        public void setRowguid(String rowguid) {
            this.rowguid = rowguid;
        }

        public String getData() {
            return data;
        }

        public void setData(String data) {
            this.data = data;
        }
    }
}
