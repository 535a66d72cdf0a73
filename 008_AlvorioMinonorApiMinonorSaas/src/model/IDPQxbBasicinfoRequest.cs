/*
 * Carries two private strings, enterprisename and unitorgnum, through get and set pairs. Neither
 * is required or checked, so either may stay null.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class IDPQxbBasicinfoRequest
    {
        private string enterprisename;

        private string unitorgnum;

        public string getEnterprisename()
        {
            return enterprisename;
        }

        public void setEnterprisename(string enterprisename)
        {
            this.enterprisename = enterprisename;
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
