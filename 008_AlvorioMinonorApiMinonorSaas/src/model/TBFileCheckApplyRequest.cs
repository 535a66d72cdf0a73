/*
 * Describes a file check apply request: five strings for the file and how it is supplied, plus a
 * TBFileCheckApplyExtInfo object for extra details. The using brings that type in from the domain
 * namespace. All fields start null and are filled through setters, and no value is checked.
 */
using Alvorio.Minonor.Api.MinonorSaas.domain;

namespace Alvorio.Minonor.Api.MinonorSaas.model
{
    public class TBFileCheckApplyRequest
    {
        private string fileguid;
        private string filename;
        private string filetype;
        private string uploadtype;
        private string url;
        /// <summary>
        /// The setter stores the reference that is passed in, so later changes to that
        /// TBFileCheckApplyExtInfo object by the caller show up here.
        /// </summary>
        private TBFileCheckApplyExtInfo extinfo;

        /// <summary>
        /// Leaves every field, including extinfo, null.
        /// </summary>
        public TBFileCheckApplyRequest()
        {
        }

        public string getFileguid()
        {
            return fileguid;
        }

        public void setFileguid(string fileguid)
        {
            this.fileguid = fileguid;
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

        public string getUploadtype()
        {
            return uploadtype;
        }

        public void setUploadtype(string uploadtype)
        {
            this.uploadtype = uploadtype;
        }

        public string getUrl()
        {
            return url;
        }

        public void setUrl(string url)
        {
            this.url = url;
        }

        public TBFileCheckApplyExtInfo getExtinfo()
        {
            return extinfo;
        }

        public void setExtinfo(TBFileCheckApplyExtInfo extinfo)
        {
            this.extinfo = extinfo;
        }
    }
}
