/*
 * Holds enterprisename, unitorgnum and errormsg as public strings that also have get and set
 * accessors.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class IDPQxbBasicinfoObject
    {
        public string enterprisename;

        public string unitorgnum;

        /// <summary>
        /// errormsg is stored alongside the other two fields. The class does not tie them together,
        /// so any combination may be set.
        /// </summary>
        public string errormsg;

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

        public string getErrormsg()
        {
            return errormsg;
        }

        public void setErrormsg(string errormsg)
        {
            this.errormsg = errormsg;
        }
    }
}
