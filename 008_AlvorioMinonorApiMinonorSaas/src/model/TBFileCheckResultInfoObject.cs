/*
 * Holds a check point name and guid with an abnormal content value, all as private strings with
 * get and set pairs.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class TBFileCheckResultInfoObject
    {
        private string checkpointname;

        private string checkpointguid;

        /// <summary>
        /// The field name starts with a capital letter, so the setter can assign it without "this."
        /// because the parameter name differs in case.
        /// </summary>
        private string Abnormalcontentlist;

        public string getCheckpointname()
        {
            return checkpointname;
        }

        public void setCheckpointname(string checkpointname)
        {
            this.checkpointname = checkpointname;
        }

        public string getCheckpointguid()
        {
            return checkpointguid;
        }

        public void setCheckpointguid(string checkpointguid)
        {
            this.checkpointguid = checkpointguid;
        }

        public string getAbnormalcontentlist()
        {
            return Abnormalcontentlist;
        }

        public void setAbnormalcontentlist(string abnormalcontentlist)
        {
            Abnormalcontentlist = abnormalcontentlist;
        }
    }
}
