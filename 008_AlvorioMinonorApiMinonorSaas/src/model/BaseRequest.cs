/*
 * Groups seven string fields that describe a file and its context. The fields are private and
 * exposed through get and set pairs. The object can be built empty and filled by setters, or built
 * in one step by the seven-argument constructor. Nothing here validates, trims or normalizes a
 * value, so null and empty strings are kept as given.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class BaseRequest
    {
        private string platformcode;
        private string datarowguid;
        private string filename;
        private string filetype;
        private string industrytype;
        /// <summary>
        /// filestream and filepath are independent fields. The class does not require either one,
        /// and does not stop both being set.
        /// </summary>
        private string filestream;
        private string filepath;

        /// <summary>
        /// Every field stays null until its setter runs.
        /// </summary>
        public BaseRequest()
        {

        }

        /// <summary>
        /// Parameters are taken in field declaration order: platformcode first and filepath last.
        /// Because they are all strings, a misordered call compiles and stores values under the
        /// wrong names.
        /// </summary>
        public BaseRequest(string platformcode, string datarowguid, string filename, string filetype, string industrytype, string filestream, string filepath)
        {
            this.platformcode = platformcode;
            this.datarowguid = datarowguid;
            this.filename = filename;
            this.filetype = filetype;
            this.industrytype = industrytype;
            this.filestream = filestream;
            this.filepath = filepath;

        }

        public string getPlatformcode()
        {
            return platformcode;
        }

        public void setPlatformcode(string platformcode)
        {
            this.platformcode = platformcode;
        }

        public string getDatarowguid()
        {
            return datarowguid;
        }

        public void setDatarowguid(string datarowguid)
        {
            this.datarowguid = datarowguid;
        }

        public string getFilename()
        {
            return filename;
        }

        public void setFilename(string filename)
        {
            this.filename = filename;
        }

        public string getFiletype()
        {
            return filetype;
        }

        public void setFiletype(string filetype)
        {
            this.filetype = filetype;
        }

        public string getIndustrytype()
        {
            return industrytype;
        }

        public void setIndustrytype(string industrytype)
        {
            this.industrytype = industrytype;
        }

        public string getFilestream()
        {
            return filestream;
        }

        public void setFilestream(string filestream)
        {
            this.filestream = filestream;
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
