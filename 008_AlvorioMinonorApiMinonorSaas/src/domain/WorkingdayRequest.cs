/*
 * Carries a year and a month as strings for a workingday request; neither is parsed or checked.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.domain
{
    public class WorkingdayRequest
    {

        private string Year;
        private string Month;

        /// <summary>
        /// Leaves Year and Month null until the setters run.
        /// </summary>
        public WorkingdayRequest()
        {
        }

        public WorkingdayRequest(string Year, string Month)
        {
            // this is needed here because the parameters share the fields' names; the setters take
            // lower-case names and do not need it.
            this.Year = Year;
            this.Month = Month;
        }

        public string getYear()
        {
            return Year;
        }

        public void setYear(string year)
        {
            Year = year;
        }

        public string getMonth()
        {
            return Month;
        }

        public void setMonth(string month)
        {
            Month = month;
        }
    }
}
