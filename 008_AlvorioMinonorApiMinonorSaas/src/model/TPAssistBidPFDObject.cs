/*
 * Holds an enable string and a Newtonsoft JArray of pfdinfo tokens, exposed through get and set
 * pairs. The setter keeps the JArray reference it is given, and both fields start null.
 */
using Newtonsoft.Json.Linq;

namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class TPAssistBidPFDObject
    {
        private string enable;
        private JArray pfdinfo;
        public string getEnable()
        {
            return enable;
        }
        public void setEnable(string enable)
        {
            this.enable = enable;
        }
        public JArray getPFDInfo()
        {
            return pfdinfo;
        }
        public void setPFDInfo(JArray pfdinfo)
        {
            this.pfdinfo = pfdinfo;
        }
    }
}
