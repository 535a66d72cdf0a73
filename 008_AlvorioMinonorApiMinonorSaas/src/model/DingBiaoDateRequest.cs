/*
 * Pairs biaoduanguid with a dbdate for a DingBiaoDate call, filled through the two-argument
 * constructor or the setters.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class DingBiaoDateRequest
    {
        private string biaoduanguid;
        /// <summary>
        /// Held as a string, so no date format is checked; the consumer must parse it.
        /// </summary>
        private string dbdate;

        public DingBiaoDateRequest() { }
        public DingBiaoDateRequest(string biaoduanguid, string dbdate)
        {
            this.biaoduanguid = biaoduanguid;
            this.dbdate = dbdate;

        }

        public string getBiaoduanguid()
        {
            return biaoduanguid;
        }

        public void setBiaoduanguid(string biaoduanguid)
        {
            this.biaoduanguid = biaoduanguid;
        }

        public string getDbdate()
        {
            return dbdate;
        }

        public void setDbdate(string dbdate)
        {
            this.dbdate = dbdate;
        }


    }
}
