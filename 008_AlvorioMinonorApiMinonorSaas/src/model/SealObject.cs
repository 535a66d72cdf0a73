/*
 * Holds three strings, person_seal, seal and sign, in private fields reached through get and set
 * pairs. All three are null until set, and no value is checked or changed on the way in or out.
 */
using Newtonsoft.Json;

namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class SealObject
    {
        private string person_seal;

        private string seal;

        private string sign;

        public string getPerson_seal()
        {
            return person_seal;
        }

        public void setPerson_seal(string person_seal)
        {
            this.person_seal = person_seal;
        }

        public string getSeal()
        {
            return seal;
        }

        public void setSeal(string seal)
        {
            this.seal = seal;
        }

        public string getSign()
        {
            return sign;
        }

        public void setSign(string sign)
        {
            this.sign = sign;
        }
    }
}
