/*
 * Carries an applyguid and a checkpointguid as private strings with get and set pairs. Neither
 * value is required or checked.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class TBFileCheckResultRequest
    {
        private string applyguid;

        private string checkpointguid;

        public string getApplyguid()
        {
            return applyguid;
        }

        public void setApplyguid(string applyguid)
        {
            this.applyguid = applyguid;
        }

        public string getCheckpointguid()
        {
            return checkpointguid;
        }

        public void setCheckpointguid(string checkpointguid)
        {
            this.checkpointguid = checkpointguid;
        }
    }
}
