/*
 * Holds a time range and a xiaqucode as three plain strings, filled by the constructor or by
 * setters.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class AverageJiaoyiRequest
    {
        private string starttime;
        private string endtime;
        private string xiaqucode;

        public AverageJiaoyiRequest()
        {

        }

        /// <summary>
        /// The times are stored as given, without parsing. Nothing checks their format or that
        /// starttime comes before endtime.
        /// </summary>
        public AverageJiaoyiRequest(string starttime, string endtime, string xiaqucode)
        {
            this.starttime = starttime;
            this.endtime = endtime;
            this.xiaqucode = xiaqucode;
        }

        public string getStarttime()
        {
            return starttime;
        }

        public void setStarttime(string starttime)
        {
            this.starttime = starttime;
        }

        public string getEndtime()
        {
            return endtime;
        }

        public void setEndtime(string endtime)
        {
            this.endtime = endtime;
        }

        public string getXiaqucode()
        {
            return xiaqucode;
        }

        public void setXiaqucode(string xiaqucode)
        {
            this.xiaqucode = xiaqucode;
        }

    }
}
