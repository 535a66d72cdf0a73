/*
 * Pairs a negative-list entry number with its forbidden content as two private strings. Both are
 * set only through their setters, and a new instance holds null in both until then.
 */
using System;


namespace Alvorio.Minonor.Api.MinonorSaas.model
{

	/**
	 * 负面清单对象
	 * 
	 */
	public class NegativeInfoObject {

        //禁止的内容编号
        private String negativeno;
        //禁止的内容
        private String disablecontent;

        public String getNegativeno() {
            return negativeno;
        }

        public void setNegativeno(String negativeno) {
            this.negativeno = negativeno;
        }

        public String getDisablecontent() {
            return disablecontent;
        }

        public void setDisablecontent(String disablecontent) {
            this.disablecontent = disablecontent;
        }

        public NegativeInfoObject() {
        }
    }
}
