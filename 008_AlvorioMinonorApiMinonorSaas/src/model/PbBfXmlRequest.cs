/*
 * Carries a single pbbfno string for a form request, given to the one-argument constructor or
 * setPbbfno. The empty constructor leaves it null.
 */
using System;

namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    /**
	 *
	 *
	 * 表单
	 *
	 *
	 */
    public class PBBFXmlRequest {

        //表单数据关联存储编号 
        private String pbbfno;

        public PBBFXmlRequest() {
        }

        /**
         * 构造方法
         * @param pbbfno 表单数据关联存储编号
         */
        public PBBFXmlRequest(String pbbfno) {
            this.pbbfno = pbbfno;
        }


        public String getPbbfno() {
            return pbbfno;
        }

        public void setPbbfno(String pbbfno) {
            this.pbbfno = pbbfno;
        }
    }
}
