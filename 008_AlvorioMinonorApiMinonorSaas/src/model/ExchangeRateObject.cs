/*
 * Holds one exchange-rate entry of Hbbm, ZSJ and FBDate as public fields with matching get/set
 * methods.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class ExchangeRateObject
    {
        public string Hbbm;
        /// <summary>
        /// A double that defaults to 0.0 when unset, so a missing value is indistinguishable from
        /// zero.
        /// </summary>
        public double ZSJ;
        public string FBDate;

        public string getHbbm()
        {
            return Hbbm;
        }

        public void setHbbm(string Hbbm)
        {
            this.Hbbm = Hbbm;
        }

        public double getZSJ()
        {
            return ZSJ;
        }

        public void setZSJ(double ZSJ)
        {
            this.ZSJ = ZSJ;
        }

        public string getFBDate()
        {
            return FBDate;
        }
        public void setFBDate(string FBDate)
        {
            this.FBDate = FBDate;
        }


    }
}
