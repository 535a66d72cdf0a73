/*
 * Carries one string, abilitytype, through a getter and setter. It stays null until set.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class IDPStatisticsRequest
    {
        private string abilitytype;

        public string getAbilitytype()
        {
            return abilitytype;
        }

        public void setAbilitytype(string abilitytype)
        {
            this.abilitytype = abilitytype;
        }
    }
}
