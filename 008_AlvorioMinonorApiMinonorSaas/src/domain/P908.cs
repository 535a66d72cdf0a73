/*
 * Carries three yes/no flags plus an isImage flag for a document of this model, all false until
 * set.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.domain
{
    public class P908 : PDFModel
    {
        private bool companycommit;
        private bool leadercommit;
        private bool sealinfo;

        /// <summary>
        /// Because the field is named isImage, its getter becomes isIsImage. P909 has the same
        /// field and accessor pair, stored separately.
        /// </summary>
        private bool isImage;

        public bool isCompanycommit()
        {
            return companycommit;
        }

        public void setCompanycommit(bool companycommit)
        {
            this.companycommit = companycommit;
        }

        public bool isLeadercommit()
        {
            return leadercommit;
        }

        public void setLeadercommit(bool leadercommit)
        {
            this.leadercommit = leadercommit;
        }

        public bool isSealinfo()
        {
            return sealinfo;
        }

        public void setSealinfo(bool sealinfo)
        {
            this.sealinfo = sealinfo;
        }

        public bool isIsImage()
        {
            return isImage;
        }

        public void setIsImage(bool isImage)
        {
            this.isImage = isImage;
        }
    }
}
