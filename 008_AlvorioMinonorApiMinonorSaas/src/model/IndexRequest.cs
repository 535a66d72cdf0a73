/*
 * Carries one isproject string for an index query; the parameterless constructor leaves it null
 * for setIsproject to fill.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class IndexRequest
    {
        private string isproject;
        public IndexRequest() { }

        public IndexRequest(string isproject) 
        {
            this.isproject = isproject;
        }

        public string getIsproject()
        {
            return isproject;
        }

        public void setIsproject(string isproject)
        {
            this.isproject = isproject;
        }
    }
}
