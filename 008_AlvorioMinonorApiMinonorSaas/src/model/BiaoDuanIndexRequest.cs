/*
 * Pairs two strings, biaoduaninfo and indicators, set either through the constructor or through
 * setters.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class BiaoDuanIndexRequest
    {
        private string biaoduaninfo;
        private string indicators;

        public BiaoDuanIndexRequest()
        {

        }
        /// <summary>
        /// Both values are stored verbatim. Any structure inside biaoduaninfo or indicators is not
        /// parsed or checked here.
        /// </summary>
        public BiaoDuanIndexRequest(string biaoduaninfo, string indicators)
        {
            this.biaoduaninfo = biaoduaninfo;
            this.indicators = indicators;
        }

        public string getBiaoduaninfo()
        {
            return biaoduaninfo;
        }

        public void setBiaoduaninfo(string biaoduaninfo)
        {
            this.biaoduaninfo = biaoduaninfo;
        }

        public string getIndicators()
        {
            return indicators;
        }

        public void setIndicators(string indicators)
        {
            this.indicators = indicators;
        }
    }
}
