/*
 * Carries four yes/no flags for a document of this model. Each starts false and changes only
 * through its own setter, independent of the others.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.domain
{
    public class P902 : PDFModel
    {
        private bool hasachievement;
        private bool hasfinance;
        private bool toubiaovalidate;
        /// <summary>
        /// money holds only true or false, not an amount.
        /// </summary>
        private bool money;

        /// <summary>
        /// These flags are reached only after casting a PDFModel to P902, since the base declares
        /// nothing.
        /// </summary>
        public bool isHasachievement()
        {
            return hasachievement;
        }

        public void setHasachievement(bool hasachievement)
        {
            this.hasachievement = hasachievement;
        }

        public bool isHasfinance()
        {
            return hasfinance;
        }

        public void setHasfinance(bool hasfinance)
        {
            this.hasfinance = hasfinance;
        }

        public bool isToubiaovalidate()
        {
            return toubiaovalidate;
        }

        public void setToubiaovalidate(bool toubiaovalidate)
        {
            this.toubiaovalidate = toubiaovalidate;
        }

        public bool isMoney()
        {
            return money;
        }

        public void setMoney(bool money)
        {
            this.money = money;
        }
    }
}
