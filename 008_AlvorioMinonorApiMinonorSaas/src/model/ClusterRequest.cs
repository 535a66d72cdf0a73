/*
 * Carries three string criteria for a cluster query, platcode, danweiname and unitorgnum, set
 * either all at once by the three-argument constructor or one by one through setters.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class ClusterRequest
    {
        private string platcode;
        private string danweiname;
        private string unitorgnum;
        /// <summary>
        /// Leaves all three strings null, for filling in afterwards through the setters.
        /// </summary>
        public ClusterRequest() { }

        /// <summary>
        /// All three parameters are strings, so swapped arguments compile silently; order matters.
        /// </summary>
        public ClusterRequest(string platcode, string danweiname, string unitorgnum)
        {
            this.platcode = platcode;
            this.danweiname = danweiname;
            this.unitorgnum = unitorgnum;

        }

        public string getPlatcode()
        {
            return platcode;
        }

        public void setPlatcode(string platcode)
        {
            this.platcode = platcode;
        }

        public string getDanweiname()
        {
            return danweiname;
        }

        public void setDanweiname(string danweiname)
        {
            this.danweiname = danweiname;
        }

        public string getUnitorgnum()
        {
            return unitorgnum;
        }

        public void setUnitorgnum(string unitorgnum)
        {
            this.unitorgnum = unitorgnum;
        }
    }
}
