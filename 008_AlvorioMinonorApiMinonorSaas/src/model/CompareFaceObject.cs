/*
 * Holds one string, result, through a getter and setter. It is null until set.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class CompareFaceObject
    {
        private string result;

        public string getResult()
        {
            return result;
        }

        public void setResult(string result)
        {
            this.result = result;
        }
    }
}
