/*
 * Wraps one string, data, through a getter and setter. It stays null until set.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class TPAssistBidCalObject
    {
        private string data;

        public string getData()
        {
            return data;
        }

        public void setData(string data)
        {
            this.data = data;
        }
    }
}
