/*
 * Carries one applyguid string through a getter and setter. It stays null until set.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class TBFileCheckPointRequest
    {
        private string applyguid;
        public string getApplyguid()
        {
            return applyguid;
        }

        public void setApplyguid(string applyguid)
        {
            this.applyguid = applyguid;
        }
    }
}
