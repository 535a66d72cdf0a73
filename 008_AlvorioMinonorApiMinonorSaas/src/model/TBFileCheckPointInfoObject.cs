/*
 * Holds one check point's name, status and guid as private strings with get and set pairs. All are
 * null until set.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class TBFileCheckPointInfoObject
    {
        private string checkpointname;

        private string checkstatus;

        /// <summary>
        /// The same field name, checkpointguid, appears in TBFileCheckResultRequest and
        /// TBFileCheckResultInfoObject.
        /// </summary>
        private string checkpointguid;

        public string getCheckpointname()
        {
            return checkpointname;
        }

        public void setCheckpointname(string checkpointname)
        {
            this.checkpointname = checkpointname;
        }

        public string getCheckstatus()
        {
            return checkstatus;
        }

        public void setCheckstatus(string checkstatus)
        {
            this.checkstatus = checkstatus;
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
