/*
 * Carries the eight string values of a KpbResult submission, biaoduanguid, pbstartdate, pbenddate,
 * pbaddress, pingbiaotype, zbkzj, pbcontent and danweiname, set together through the
 * eight-argument constructor or one by one through setters, with no validation.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class KpbResultRequest
    {
        private string biaoduanguid;
        /// <summary>
        /// pbstartdate and pbenddate are strings, so no date format or start-before-end order is
        /// enforced here.
        /// </summary>
        private string pbstartdate;
        private string pbenddate;
        private string pbaddress;
        private string pingbiaotype;
        /// <summary>
        /// zbkzj is a string, not a number, so any numeric parsing and its culture rules fall to
        /// the consumer.
        /// </summary>
        private string zbkzj;
        private string pbcontent;
        private string danweiname;
        /// <summary>
        /// Leaves all eight fields null.
        /// </summary>
        public KpbResultRequest() { }
        /// <summary>
        /// Every parameter is a string, so swapping two arguments, for example pbstartdate and
        /// pbenddate, compiles silently and stores them in the wrong fields; keep the declared
        /// order.
        /// </summary>
        public KpbResultRequest (string biaoduanguid, string pbstartdate, string pbenddate, string pbaddress,string pingbiaotype,string zbkzj,string pbcontent,string danweiname)
        {
            this.biaoduanguid = biaoduanguid;
            this.pbstartdate = pbstartdate;
            this.pbenddate = pbenddate;
            this.pbaddress = pbaddress;
            this.pingbiaotype = pingbiaotype;
            this.zbkzj = zbkzj;
            this.pbcontent = pbcontent;
            this.danweiname = danweiname;
        }

        public string getBiaoduanguid()
        {
            return biaoduanguid;
        }

        /// <summary>
        /// Setters overwrite without checks; passing null clears the field.
        /// </summary>
        public void setBiaoduanguid(string biaoduanguid)
        {
            this.biaoduanguid = biaoduanguid;
        }

        public string getPbstartdate()
        {
            return pbstartdate;
        }

        public void setPbstartdate(string pbstartdate)
        {
            this.pbstartdate = pbstartdate;
        }

        public string getPbenddate()
        {
            return pbenddate;
        }

        public void setPbenddate(string pbenddate)
        {
            this.pbenddate = pbenddate;
        }

        public string getPbaddress()
        {
            return pbaddress;
        }

        public void setPbaddress(string pbaddress)
        {
            this.pbaddress = pbaddress;
        }

        public string getPingbiaotype()
        {
            return pingbiaotype;
        }

        public void setPingbiaotype(string pingbiaotype)
        {
            this.pingbiaotype = pingbiaotype;
        }

        public string getZbkzj()
        {
            return zbkzj;
        }

        public void setZbkzj(string zbkzj)
        {
            this.zbkzj = zbkzj;
        }

        public string getPbcontent()
        {
            return pbcontent;
        }

        public void setPbcontent(string pbcontent)
        {
            this.pbcontent = pbcontent;
        }

        public string getDanweiname()
        {
            return danweiname;
        }

        public void setDanweiname(string danweiname)
        {
            this.danweiname = danweiname;
        }

    }
}
