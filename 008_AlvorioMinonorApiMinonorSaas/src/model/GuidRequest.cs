/*
 * Pairs userguid with tipinfo, filled through the two-argument constructor or the setters without
 * any checking.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class GuidRequest
    {
        private string userguid;
        private string tipinfo;
        public GuidRequest() { }

        /// <summary>
        /// Both parameters are strings, so passing them in swapped order compiles but stores them
        /// wrongly.
        /// </summary>
        public GuidRequest(string userguid, string tipinfo)
        {
            this.userguid = userguid;
            this.tipinfo = tipinfo;
        }

        public string getUserguid()
        {
            return userguid;
        }

        public void setUserguid(string userguid)
        {
            this.userguid = userguid;
        }

        public string getTipinfo()
        {
            return tipinfo;
        }

        public void setTipinfo(string tipinfo)
        {
            this.tipinfo = tipinfo;
        }
    }
}
