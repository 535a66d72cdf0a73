/*
 * Carries four independent yes/no flags for a document of this model. Each stays false until its
 * setter is called, and no setter touches another flag.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.domain
{
    public class P906 : PDFModel
    {
        private bool fareninfo;
        private bool weituoinfo;
        private bool idcardinfo;
        /// <summary>
        /// sealinfo has the same accessor names as in P904, P905, P908 and P909 but is stored
        /// separately in each.
        /// </summary>
        private bool sealinfo;

        public bool isFareninfo()
        {
            return fareninfo;
        }

        public void setFareninfo(bool fareninfo)
        {
            this.fareninfo = fareninfo;
        }

        public bool isWeituoinfo()
        {
            return weituoinfo;
        }

        public void setWeituoinfo(bool weituoinfo)
        {
            this.weituoinfo = weituoinfo;
        }

        public bool isIdcardinfo()
        {
            return idcardinfo;
        }

        public void setIdcardinfo(bool idcardinfo)
        {
            this.idcardinfo = idcardinfo;
        }

        public bool isSealinfo()
        {
            return sealinfo;
        }

        public void setSealinfo(bool sealinfo)
        {
            this.sealinfo = sealinfo;
        }
    }
}
