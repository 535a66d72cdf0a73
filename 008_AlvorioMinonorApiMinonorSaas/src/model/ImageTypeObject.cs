/*
 * Wraps the single result string of an image type call; it stays null until setResult runs.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class ImageTypeObject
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
