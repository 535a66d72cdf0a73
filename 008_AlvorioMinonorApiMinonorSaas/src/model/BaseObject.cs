/*
 * Holds two strings: an expiry value and a remaining-time value. They can be set through the
 * two-argument constructor or through setters.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class BaseObject
    {
        private string termofvalidity;	// 有效期（到期时间）

        private string leave;// 剩余时间
        /// <summary>
        /// Leaves both fields null.
        /// </summary>
        public BaseObject()
        {
        }

        /// <summary>
        /// Both values are stored as text, and leave is not computed from termofvalidity here. A
        /// caller must keep the two consistent.
        /// </summary>
        public BaseObject(string termofvalidity, string leave)
        {
            this.termofvalidity = termofvalidity;
            this.leave = leave;

        }

        public string getTermofvalidity()
        {
            return termofvalidity;
        }

        public void setTermofvalidity(string termofvalidity)
        {
            this.termofvalidity = termofvalidity;
        }

        public string getLeave()
        {
            return leave;
        }

        public void setLeave(string leave)
        {
            this.leave = leave;
        }
    }
}
