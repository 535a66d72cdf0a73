/*
 * Holds two strings, biaoduanno and indicators, for a ledger score request, each with a get and
 * set pair.
 */
using System;

namespace Alvorio.Minonor.Api.MinonorSaas.model
{

    /**
	 * 台账请求对象
	 * 
	 */
    public class YqScoreRequest {

        private String biaoduanno;
        private String indicators;

        public YqScoreRequest() {
        }
        /// <summary>
        /// The two-argument constructor copies both strings in order; the empty one leaves them
        /// null.
        /// </summary>
        public YqScoreRequest(String biaoduanno, String indicators) {
            this.biaoduanno = biaoduanno;
            this.indicators = indicators;
        }

        public String getBiaoduanno() {
            return biaoduanno;
        }

        public void setBiaoduanno(String biaoduanno) {
            this.biaoduanno = biaoduanno;
        }

        public String getIndicators() {
            return indicators;
        }

        public void setIndicators(String indicators) {
            this.indicators = indicators;
        }
    }
}
