/*
 * Carries one phone string, set by the constructor or the setter. It is stored unchanged, with no
 * format check.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class IDPPhoneAreaRequest
    {
        private string phone;
        public IDPPhoneAreaRequest()
        {

        }
        public IDPPhoneAreaRequest(string phone)
        {
            this.phone = phone;
        }

        public string getPhone()
        {
            return phone;
        }

        public void setPhone(string phone)
        {
            this.phone = phone;
        }
    }
}
