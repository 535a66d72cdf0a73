/*
 * Wraps the single result string of an image cut call; it stays null until setResult runs.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class ImageCutObject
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
