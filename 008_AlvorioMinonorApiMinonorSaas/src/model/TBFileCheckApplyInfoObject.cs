/*
 * Holds four strings for one file check apply record: applyguid, filename, checkstatus and
 * applydate. Each is private with a getter and setter, and all start null.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class TBFileCheckApplyInfoObject
    {
        private string applyguid;

        private string filename;

        private string checkstatus;

        /// <summary>
        /// The date is kept as text. Its format is not parsed or checked, so comparing two values
        /// compares strings.
        /// </summary>
        private string applydate;

        public string getApplyguid()
        {
            return applyguid;
        }

        public void setApplyguid(string applyguid)
        {
            this.applyguid = applyguid;
        }

        public string getFilename()
        {
            return filename;
        }

        public void setFilename(string filename)
        {
            this.filename = filename;
        }

        public string getCheckstatus()
        {
            return checkstatus;
        }

        public void setCheckstatus(string checkstatus)
        {
            this.checkstatus = checkstatus;
        }

        public string getApplydate()
        {
            return applydate;
        }

        public void setApplydate(string applydate)
        {
            this.applydate = applydate;
        }
    }
}
