/*
 * Holds seven string values for an attachment request in private fields that are reached only
 * through Java-style get and set pairs. Nothing is validated or trimmed, so null, empty or
 * malformed values pass through unchanged. There are two ways to fill an object: the full
 * constructor, or the default constructor followed by setters.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class AddSpaceAttachRequest
    {
        private string creditcode;
        private string danweitype;
        private string datatype;
        private string attachcode;
        private string attachname;
        /// <summary>
        /// The code keeps attachstream and filepath separately. It does not check that either one
        /// is set, or that only one is.
        /// </summary>
        private string attachstream;
        private string filepath;

        /// <summary>
        /// Leaves every field null until a setter fills it in.
        /// </summary>
        public AddSpaceAttachRequest()
        {

        }

        /// <summary>
        /// Arguments are assigned in the order the fields are declared. All seven are strings, so
        /// swapping two arguments still compiles and silently stores values in the wrong fields.
        /// </summary>
        public AddSpaceAttachRequest(string creditcode, string danweitype, string datatype, string attachcode, string attachname, string attachstream, string filepath)
        {
            this.creditcode = creditcode;
            this.danweitype = danweitype;
            this.datatype = datatype;
            this.attachcode = attachcode;
            this.attachname = attachname;
            this.attachstream = attachstream;
            this.filepath = filepath;
        }

        public string getCreditcode()
        {
            return creditcode;
        }

        public void setCreditcode(string creditcode)
        {
            this.creditcode = creditcode;
        }

        public string getDanweitype()
        {
            return danweitype;
        }

        public void setDanweitype(string danweitype)
        {
            this.danweitype = danweitype;
        }

        public string getDatatype()
        {
            return datatype;
        }

        public void setDatatype(string datatype)
        {
            this.datatype = datatype;
        }

        public string getAttachcode()
        {
            return attachcode;
        }

        public void setAttachcode(string attachcode)
        {
            this.attachcode = attachcode;
        }

        public string getAttachname()
        {
            return attachname;
        }

        public void setAttachname(string attachname)
        {
            this.attachname = attachname;
        }

        public string getAttachstream()
        {
            return attachstream;
        }

        public void setAttachstream(string attachstream)
        {
            this.attachstream = attachstream;
        }

        public string getFilepath()
        {
            return filepath;
        }

        public void setFilepath(string filepath)
        {
            this.filepath = filepath;
        }
    }
}
