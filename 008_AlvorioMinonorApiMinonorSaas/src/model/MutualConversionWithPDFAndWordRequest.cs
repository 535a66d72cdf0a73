/*
 * Describes one file conversion with five private strings reached through get and set pairs.
 * Values are not validated, so any conversiontype or filetype text is accepted and all fields
 * start null.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class MutualConversionWithPDFAndWordRequest
    {
        private string conversionguid;
        private string conversiontype;
        private string filetype;
        /// <summary>
        /// fileurl and filepath are stored separately. The class does not decide which one is used,
        /// and it allows both or neither.
        /// </summary>
        private string fileurl;
        private string filepath;

        public string getConversionguid()
        {
            return conversionguid;
        }

        public void setConversionguid(string conversionguid)
        {
            this.conversionguid = conversionguid;
        }

        public string getConversiontype()
        {
            return conversiontype;
        }

        public void setConversiontype(string conversiontype)
        {
            this.conversiontype = conversiontype;
        }

        public string getFiletype()
        {
            return filetype;
        }

        public void setFiletype(string filetype)
        {
            this.filetype = filetype;
        }

        public string getFileurl()
        {
            return fileurl;
        }

        public void setFileurl(string fileurl)
        {
            this.fileurl = fileurl;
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
